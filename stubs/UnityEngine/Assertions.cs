// Stand-in for UnityEngine.Assertions. The game only imports the namespace and calls nothing from
// it, so it holds only the exception a failed engine assertion throws.
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception
	{
		public AssertionException(string in_Message, string in_UserMessage)
			: base(in_UserMessage == null ? in_Message : in_UserMessage + "\n" + in_Message)
		{
		}
	}
}
