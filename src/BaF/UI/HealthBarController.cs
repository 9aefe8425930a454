using DorneBex.BaF.Units;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A pooled health bar that follows its unit's anchor (the unit itself without one) and fills with the unit's health.
	/// </summary>
	public class HealthBarController : MonoBehaviour
	{
		[SerializeField]
		private Image m_FillImage;

		private Unit m_Unit;
		private Transform m_Anchor;

		public Transform anchor
		{
			set { m_Anchor = value; }
		}

		public void Initialise(Unit in_Unit)
		{
			m_Unit = in_Unit;
		}

		private void LateUpdate()
		{
			if (m_Unit == null)
			{
				return;
			}

			transform.position = (m_Anchor != null) ? m_Anchor.position : m_Unit.transform.position;

			float maxHealthPoints = m_Unit.unitData.maxHealthPoints;
			if (m_FillImage != null && maxHealthPoints > 0.0f)
			{
				m_FillImage.fillAmount = Mathf.Clamp01(m_Unit.unitData.healthPoints / maxHealthPoints);
			}
		}
	}
}
