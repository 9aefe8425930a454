using DorneBex.BaF.Game;
using DorneBex.BaF.Hex;

namespace DorneBex.BaF.Units
{
	/// <summary>
	/// The bees' hive, a scene object tagged "Hive". Its range trigger reports the enemies that
	/// reach it (Level takes their honey), and its tile is blocked for buildings and pollination.
	/// </summary>
	public class BeeHive : Building
	{
		private static BeeHive g_Instance = null;

		/// <summary>
		/// Found lazily, because Level.Awake places the hive before this object's Awake may have run.
		/// </summary>
		public static BeeHive Instance()
		{
			if (g_Instance == null)
			{
				g_Instance = FindObjectOfType<BeeHive>();
			}
			return g_Instance;
		}

		protected override void OnDestroyed()
		{
			if (g_Instance == this)
			{
				g_Instance = null;
			}
			base.OnDestroyed();
		}

		public override AxialCoords coords
		{
			get
			{
				return m_Coords;
			}
			set
			{
				base.coords = value;
				Level.Instance().GetHexGrid().AddBlockFlags(m_Coords, BlockFlags.BLOCKED_BY_HIVE);
			}
		}
	}
}
