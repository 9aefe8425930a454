using DorneBex.BaF.Units;
using UnityEngine;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// The pooled icon over a tower that tells why it is idle: no worker bee mounted, or not enough
	/// nectar.
	/// </summary>
	public class StatusIconController : MonoBehaviour
	{
		[SerializeField]
		private GameObject m_NoWorkerBeeIcon;

		[SerializeField]
		private GameObject m_NoNectarIcon;

		private Tower m_Tower;
		private float m_YPosition;
		private float m_Distance;

		/// <summary>
		/// The icon floats in_YPosition above the tower and in_Distance towards the camera.
		/// </summary>
		public void Initialise(Tower in_Tower, float in_YPosition, float in_Distance)
		{
			m_Tower = in_Tower;
			m_YPosition = in_YPosition;
			m_Distance = in_Distance;
			LateUpdate();
		}

		private void LateUpdate()
		{
			if (m_Tower == null)
			{
				return;
			}

			Vector3 position = m_Tower.transform.position + Vector3.up * m_YPosition;
			if (Camera.main != null)
			{
				position -= Camera.main.transform.forward * m_Distance;
			}
			transform.position = position;

			m_NoWorkerBeeIcon.SetActive(!m_Tower.isMounted);
			m_NoNectarIcon.SetActive(m_Tower.isMounted && !m_Tower.hasEnoughNectar);
		}
	}
}
