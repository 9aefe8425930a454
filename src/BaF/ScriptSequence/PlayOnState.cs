namespace DorneBex.BaF.ScriptSequence
{
	/// <summary>
	/// The lasting end of a level's base sequence: it never finishes, allows every interaction and
	/// can be interrupted, so the player plays on and tutorials run on top of it.
	/// </summary>
	public class PlayOnState : BaseState
	{
	}
}
