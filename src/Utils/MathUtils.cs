using System.Globalization;

namespace DorneBex.Utils
{
	public static class MathUtils
	{
		/// <summary>
		/// The number with thousands separators, for example 12345 gives "12,345".
		/// </summary>
		public static string GetNumberStringWithSeparators(int in_Number)
		{
			return in_Number.ToString("#,0", CultureInfo.InvariantCulture);
		}
	}
}
