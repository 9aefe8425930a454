/*
 * Shows on the attached Text the average frame rate over each completed window of 60 frames,
 * reading 0.00 until the first window ends.
 */
namespace DorneBex.BaF.UI {
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(UnityEngine.UI.Text))]
	public class FPS : MonoBehaviour {
		private int m_MeasuredFrameCount = 60;

		private float m_FPS;
		private float m_FrameRateSum;
		private int m_CurrentFrameCount;

		private Text m_Label;

		void Start() {
			m_Label = GetComponent<UnityEngine.UI.Text> ();
			m_Label.text = m_FPS.ToString ("F2") + " fps";
		}

		void Update() {
			// Dividing timeScale by the scaled delta cancels time scaling; 0.02 s frames add 50
			// each.
			m_FrameRateSum += Time.timeScale / Time.deltaTime;
			m_CurrentFrameCount++;

			if(m_CurrentFrameCount == m_MeasuredFrameCount) {
				m_FPS = m_FrameRateSum / m_MeasuredFrameCount;
				m_CurrentFrameCount = 0;
				m_FrameRateSum = 0;
			}

			m_Label.text = m_FPS.ToString ("F2") + " fps";
		}
	}
}
