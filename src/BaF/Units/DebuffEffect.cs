namespace DorneBex.BaF.Units
{
	/// <summary>
	/// An effect a weapon leaves on an enemy for a while: fire burns armour, poison eats health
	/// (value per second), and a slow-down multiplies the speed by value.
	/// </summary>
	public class DebuffEffect
	{
		public enum EffectType
		{
			OverTimeArmorReduction,
			OverTimeHealthReduction,
			SlowDown
		}

		public EffectType effectType;
		public float value;
		public float duration;

		public DebuffEffect(EffectType in_EffectType, float in_Value, float in_Duration)
		{
			effectType = in_EffectType;
			value = in_Value;
			duration = in_Duration;
		}
	}
}
