namespace DorneBex.BaF.Game
{
	/// <summary>
	/// The resource types a field tile, a unit or the player's stock can hold.
	/// </summary>
	public static class FieldResource
	{
		/// <summary>
		/// Serialized by value in assets, so new values go at the end.
		/// </summary>
		public enum ResourceType
		{
			None,
			Nectar,
			Pollen,
			Water,
			HoneyDew
		}

		private static readonly ResourceType[] g_Types = new ResourceType[]
		{
			ResourceType.Nectar,
			ResourceType.Pollen,
			ResourceType.Water,
			ResourceType.HoneyDew
		};

		/// <summary>
		/// Every real resource type, without None. A copy is returned, so callers may change it.
		/// </summary>
		public static ResourceType[] GetTypes()
		{
			return (ResourceType[])g_Types.Clone();
		}
	}
}
