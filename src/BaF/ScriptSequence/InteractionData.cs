namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// Details of a player interaction that script states check, such as the camera's cumulative
	/// drag distance.
	/// </summary>
	public class InteractionData
	{
		public float fValue;
	}
}
