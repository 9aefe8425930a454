namespace DorneBex.BaF.Units
{
	/// <summary>
	/// A weapon that does not fly: it stays under the support tower that holds it and works on
	/// what is within its radius.
	/// </summary>
	public class SupportWeapon : Weapon
	{
		private float m_Radius;

		/// <summary>
		/// Stays where its tower put it.
		/// </summary>
		protected override void Update()
		{
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}
	}
}
