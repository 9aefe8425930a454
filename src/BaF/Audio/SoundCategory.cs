namespace DorneBex.BaF.Audio
{
	/// <summary>
	/// The categories of sounds, following the value ranges of SoundType.
	/// </summary>
	public class SoundCategory
	{
		public enum CategoryType
		{
			Game,
			Weapon,
			Enemy,
			UI,
			Music
		}

		/// <summary>
		/// Game below 1000, Weapon from 1000, Enemy from 2000, UI from 3000, Music from 4000.
		/// </summary>
		public static CategoryType GetCategoryType(SoundType in_SoundType)
		{
			int value = (int)in_SoundType;
			if (value >= 4000)
				return CategoryType.Music;
			if (value >= 3000)
				return CategoryType.UI;
			if (value >= 2000)
				return CategoryType.Enemy;
			if (value >= 1000)
				return CategoryType.Weapon;
			return CategoryType.Game;
		}
	}
}
