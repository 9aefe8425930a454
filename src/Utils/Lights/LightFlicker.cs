/*
 * Drives the light's intensity each frame from Perlin noise, walking the noise x coordinate
 * forward and mapping the sample into the range between the minimum and maximum intensity.
 */
using UnityEngine;

namespace DorneBex.Utils.Lights
{
	/// <summary>
	/// Script to make light flicker.
	/// </summary>
	[RequireComponent(typeof(Light))]
	public class LightFlicker : MonoBehaviour
	{
		[SerializeField]
		private float m_MaxIntensity		= 1.0f;

		[SerializeField]
		private float m_MinIntensity		= 0.0f;

		[SerializeField]
		private float m_FlickerSpeed		= 1.0f;

		private Light m_Light;

		private float m_NoiseParamX;

		private float m_NoiseParamY;

		private void Start()
		{
			m_Light = GetComponent<Light>();
		}

		// Update is called once per frame
		private void Update()
		{
			// Scaled time times the speed, so a higher speed flickers faster and the flicker halts
			// while timeScale is zero; Lerp clamps the noise sample to 0..1.
			m_NoiseParamX += Time.deltaTime * m_FlickerSpeed;
			m_Light.intensity = Mathf.Lerp(m_MinIntensity, m_MaxIntensity, Mathf.PerlinNoise(m_NoiseParamX, m_NoiseParamY));
		}
	}
}
