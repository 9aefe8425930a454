/*
 * Comparison kinds: equal, not equal, greater and lower.
 */
namespace DorneBex.BaF.ScriptSequence
{
	////////////////////////////////////////////////////////////////////////////////
	//
	public enum ValidateFunction
	{
		Equal,
		NonEqual,
		Greater,
		Lower
	}
}
