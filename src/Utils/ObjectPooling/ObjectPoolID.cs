/*
 * Names the object pools by category, with None as 0.
 */
namespace DorneBex.Utils.ObjectPooling
{
	public enum ObjectPoolID
	{
		None = 0,
		Enemies = 1,
		Towers = 2,
		Effects = 3,
		Weapons = 4,
		UI = 5,
		General = 6
	}
}
