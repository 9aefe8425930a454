using UnityEngine;

namespace DorneBex.BaF.Audio
{
	/// <summary>
	/// One AudioSource of the AudioManager, remembering what it plays and its own volume, so that
	/// a temporary volume (the music ducked by the pause menu) can be undone.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioSourceController : MonoBehaviour
	{
		private AudioSource m_AudioSource;
		private SoundType m_SoundType = SoundType.None;
		private float m_OriginalVolume = 1.0f;

		public void Play(SoundType in_SoundType, AudioClip in_Clip, float in_Volume, float in_Pitch, bool in_Loop)
		{
			m_SoundType = in_SoundType;
			m_OriginalVolume = in_Volume;
			audioSource.clip = in_Clip;
			audioSource.volume = in_Volume;
			audioSource.pitch = in_Pitch;
			audioSource.loop = in_Loop;
			audioSource.Play();
		}

		public void Stop()
		{
			audioSource.Stop();
		}

		public void SetTemporaryVolume(float in_Volume)
		{
			audioSource.volume = in_Volume;
		}

		public void RestoreOriginalVolume()
		{
			audioSource.volume = m_OriginalVolume;
		}

		public SoundType soundType
		{
			get { return m_SoundType; }
		}

		public SoundCategory.CategoryType categoryType
		{
			get { return SoundCategory.GetCategoryType(m_SoundType); }
		}

		public bool isPlaying
		{
			get { return audioSource.isPlaying; }
		}

		private AudioSource audioSource
		{
			get
			{
				if (m_AudioSource == null)
				{
					m_AudioSource = GetComponent<AudioSource>();
				}
				return m_AudioSource;
			}
		}
	}
}
