/*
 * Makes an object hop by offsetting its local height from where it started, using an animation
 * curve sampled over the time elapsed.
 */
using UnityEngine;

namespace DorneBex.BaF.Units
{
public class FleaJump : MonoBehaviour 
{
	[SerializeField] private Transform			m_Transform;
	[SerializeField] private AnimationCurve		m_JumpCurve;

	float m_StartY = 0f;
	float m_Time = 0f;

	void Start()
	{
		// The start height is cached, so the curve's values act as offsets from that height rather
		// than absolute positions.
		m_StartY = m_Transform.localPosition.y;
		// PingPong makes the curve play back and forth after its last key, so the jump keeps
		// repeating as m_Time grows.
		m_JumpCurve.postWrapMode = WrapMode.PingPong;
	}

	void Update ()
	{
		m_Time += Time.deltaTime;

		Vector3 newPosition = m_Transform.localPosition;
		newPosition.y = m_StartY + m_JumpCurve.Evaluate( m_Time );

		m_Transform.localPosition = newPosition;
	}
}
}
