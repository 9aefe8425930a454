/*
 * Names the kinds of bee movement a script sequence uses.
 */
namespace DorneBex.BaF.ScriptSequence
{
	////////////////////////////////////////////////////////////////////////////////
	//
	public enum BeeMovementType
	{
		None,
		Tower,
		Cage,
		Hextile,
		OutOfTower
	}
}
