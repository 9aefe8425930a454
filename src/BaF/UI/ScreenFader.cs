using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace DorneBex.BaF.UI
{
	/// <summary>
	/// A full-screen cover that fades out (to covered) and in (to clear) in unscaled time. Kept
	/// across scene loads (its canvas is), it clears by itself once a new scene is loaded.
	/// </summary>
	public class ScreenFader : PrivateSingleton<ScreenFader>
	{
		public delegate void DelegateFadeComplete();

		/// <summary>
		/// Raised a frame or more after the fade was asked for, so subscribing right after the call
		/// still catches it.
		/// </summary>
		public static event DelegateFadeComplete OnFadeComplete;

		[SerializeField]
		private Image m_Image;

		[SerializeField]
		private float m_FadeTime = 0.5f;

		/// <summary>
		/// 0 is clear, 1 is covered.
		/// </summary>
		private float m_Alpha;
		private float m_TargetAlpha;
		private bool m_IsFading;

		/// <summary>
		/// Asking again while the same fade runs changes nothing.
		/// </summary>
		public static void FadeOut()
		{
			Fade(1.0f);
		}

		public static void FadeIn()
		{
			Fade(0.0f);
		}

		private static void Fade(float in_TargetAlpha)
		{
			ScreenFader fader = Instance;
			if (fader == null)
			{
				fader = new GameObject("ScreenFader").AddComponent<ScreenFader>();
				DontDestroyOnLoad(fader.gameObject);
			}

			if (fader.m_IsFading && fader.m_TargetAlpha == in_TargetAlpha)
			{
				return;
			}

			fader.m_TargetAlpha = in_TargetAlpha;
			fader.m_IsFading = true;
		}

		private void Awake()
		{
			UpdateImage();
		}

		private void Update()
		{
			if (!m_IsFading)
			{
				return;
			}

			float step = (m_FadeTime > 0.0f) ? Time.unscaledDeltaTime / m_FadeTime : 1.0f;
			m_Alpha = (m_TargetAlpha > m_Alpha) ? Mathf.Min(m_Alpha + step, m_TargetAlpha) : Mathf.Max(m_Alpha - step, m_TargetAlpha);
			UpdateImage();

			if (m_Alpha == m_TargetAlpha)
			{
				m_IsFading = false;
				if (OnFadeComplete != null)
				{
					OnFadeComplete();
				}
			}
		}

		private void OnLevelWasLoaded(int in_Level)
		{
			FadeIn();
		}

		private void UpdateImage()
		{
			if (m_Image != null)
			{
				Color color = m_Image.color;
				color.a = m_Alpha;
				m_Image.color = color;
				m_Image.enabled = m_Alpha > 0.0f;
			}
		}
	}
}
