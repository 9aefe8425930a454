// Stand-in for Unity's AnimationCurve, Keyframe and WrapMode: a curve through keys, Hermite
// interpolated with each key's tangents, clamped before the first key and wrapped after the last.
using System;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	[Serializable]
	public struct Keyframe
	{
		[SerializeField] private float m_Time;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_InTangent;
		[SerializeField] private float m_OutTangent;

		public Keyframe(float in_Time, float in_Value) : this(in_Time, in_Value, 0f, 0f)
		{
		}

		public Keyframe(float in_Time, float in_Value, float in_InTangent, float in_OutTangent)
		{
			m_Time = in_Time;
			m_Value = in_Value;
			m_InTangent = in_InTangent;
			m_OutTangent = in_OutTangent;
		}

		public float time { get { return m_Time; } set { m_Time = value; } }
		public float value { get { return m_Value; } set { m_Value = value; } }
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Keys;
		[SerializeField] private WrapMode m_PostWrapMode = WrapMode.ClampForever;

		public AnimationCurve() : this(new Keyframe[0])
		{
		}

		public AnimationCurve(params Keyframe[] in_Keys)
		{
			keys = in_Keys;
		}

		// A copy of the keys, sorted by time.
		public Keyframe[] keys
		{
			get
			{
				return (Keyframe[])m_Keys.Clone();
			}
			set
			{
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (in_A, in_B) => in_A.time.CompareTo(in_B.time));
			}
		}

		// What happens after the last key: Loop and PingPong repeat the curve, the rest hold the last value.
		public WrapMode postWrapMode
		{
			get
			{
				return m_PostWrapMode;
			}
			set
			{
				m_PostWrapMode = value;
			}
		}

		public float Evaluate(float in_Time)
		{
			Keyframe[] keyframes = m_Keys ?? new Keyframe[0];
			if (keyframes.Length == 0)
			{
				return 0f;
			}
			Keyframe first = keyframes[0];
			Keyframe last = keyframes[keyframes.Length - 1];
			float time = in_Time;
			if (time > last.time)
			{
				float length = last.time - first.time;
				if (m_PostWrapMode == WrapMode.Loop && length > 0f)
				{
					time = first.time + Mathf.Repeat(time - first.time, length);
				}
				else if (m_PostWrapMode == WrapMode.PingPong && length > 0f)
				{
					time = first.time + Mathf.PingPong(time - first.time, length);
				}
				else
				{
					return last.value;
				}
			}
			if (time <= first.time)
			{
				return first.value;
			}
			int index = 0;
			while (index < keyframes.Length - 2 && time > keyframes[index + 1].time)
			{
				++index;
			}
			return Hermite(keyframes[index], keyframes[index + 1], time);
		}

		private static float Hermite(Keyframe in_From, Keyframe in_To, float in_Time)
		{
			float span = in_To.time - in_From.time;
			// An infinite tangent makes a step: the value holds until the next key.
			if (span <= 0f || float.IsInfinity(in_From.outTangent) || float.IsInfinity(in_To.inTangent))
			{
				return in_From.value;
			}
			float t = (in_Time - in_From.time) / span;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * in_From.value
				+ (t3 - 2f * t2 + t) * in_From.outTangent * span
				+ (-2f * t3 + 3f * t2) * in_To.value
				+ (t3 - t2) * in_To.inTangent * span;
		}
	}
}
