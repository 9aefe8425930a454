namespace DorneBex.BaF.Hex
{
	/// <summary>
	/// Reasons a tile is blocked, as bits to combine with |.
	/// </summary>
	public static class BlockFlags
	{
		public const int BLOCKED_BY_TERRAIN = 1 << 0;
		public const int BLOCKED_BY_PATH = 1 << 1;
		public const int BLOCKED_BY_HIVE = 1 << 2;
		public const int BLOCKED_BY_FACILITY = 1 << 3;
		public const int BLOCKED_BY_BUILDING = 1 << 4;
	}
}
