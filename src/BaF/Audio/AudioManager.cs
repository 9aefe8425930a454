using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;

namespace DorneBex.BaF.Audio
{
	/// <summary>
	/// Plays sounds by SoundType through a pool of AudioSourceControllers. It sits on the
	/// persistent engine object. Requests are queued and played at the end of the frame, a type
	/// at most once per frame. Music loops, one track at a time, and follows the scene and the
	/// level's waves. The sound and music settings of the PersistenceManager are honoured: a
	/// disabled category is not played and stops when it is switched off; music comes back when
	/// it is switched on.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		[Serializable]
		public class SoundData
		{
			public SoundType soundType;
			public AudioClip[] clips;
			public float volume = 1.0f;
		}

		private struct SoundRequest
		{
			public SoundType soundType;
			public Vector3 position;
			public bool playRandom;
			public float pitch;
		}

		private static AudioManager g_Instance = null;

		[SerializeField]
		private SoundData[] m_Sounds = new SoundData[0];

		private List<AudioSourceController> m_AudioSources = new List<AudioSourceController>();
		private List<SoundRequest> m_SoundQueue = new List<SoundRequest>();
		private SoundType m_CurrentMusic = SoundType.None;

		private void Awake()
		{
			// A second manager, such as one in a reloaded menu scene, leaves the first in charge.
			if (g_Instance == null)
			{
				g_Instance = this;
			}
			else if (g_Instance != this)
			{
				enabled = false;
			}
		}

		private void OnEnable()
		{
			PersistenceManager.OnSoundSettingChanged -= HandleSoundSettingChanged;
			PersistenceManager.OnSoundSettingChanged += HandleSoundSettingChanged;
			PersistenceManager.OnMusicSettingChanged -= HandleMusicSettingChanged;
			PersistenceManager.OnMusicSettingChanged += HandleMusicSettingChanged;
			Level.OnLevelLoaded -= HandleLevelLoaded;
			Level.OnLevelLoaded += HandleLevelLoaded;
			Level.OnWaveStarted -= HandleWaveStarted;
			Level.OnWaveStarted += HandleWaveStarted;
			Level.OnWaveCompleted -= HandleWaveCompleted;
			Level.OnWaveCompleted += HandleWaveCompleted;
		}

		private void OnDisable()
		{
			PersistenceManager.OnSoundSettingChanged -= HandleSoundSettingChanged;
			PersistenceManager.OnMusicSettingChanged -= HandleMusicSettingChanged;
			Level.OnLevelLoaded -= HandleLevelLoaded;
			Level.OnWaveStarted -= HandleWaveStarted;
			Level.OnWaveCompleted -= HandleWaveCompleted;
		}

		private void Start()
		{
			if (SceneManager.GetActiveScene().name == "menu")
			{
				PlaySound(SoundType.Music_Menu);
			}
		}

		private void OnLevelWasLoaded(int in_Level)
		{
			if (SceneManager.GetActiveScene().name == "menu")
			{
				PlaySound(SoundType.Music_Menu);
			}
		}

		private void LateUpdate()
		{
			List<SoundType> played = new List<SoundType>();
			foreach (SoundRequest request in m_SoundQueue)
			{
				if (!played.Contains(request.soundType))
				{
					played.Add(request.soundType);
					Play(request);
				}
			}
			m_SoundQueue.Clear();
		}

		#region static interface
		public static void PlaySound(SoundType in_SoundType, bool playRandom = false, float pitch = 1.0f)
		{
			PlaySound(in_SoundType, g_Instance != null ? g_Instance.transform.position : Vector3.zero, playRandom, pitch);
		}

		/// <summary>
		/// With playRandom one of the type's clips is picked at random, otherwise the first.
		/// </summary>
		public static void PlaySound(SoundType in_SoundType, Vector3 in_Position, bool playRandom = false, float pitch = 1.0f)
		{
			if (g_Instance == null || in_SoundType == SoundType.None)
			{
				return;
			}
			SoundRequest request = new SoundRequest();
			request.soundType = in_SoundType;
			request.position = in_Position;
			request.playRandom = playRandom;
			request.pitch = pitch;
			g_Instance.m_SoundQueue.Add(request);
		}

		public static void StopAllSounds()
		{
			if (g_Instance == null)
				return;
			foreach (AudioSourceController source in g_Instance.m_AudioSources)
			{
				source.Stop();
			}
			g_Instance.m_CurrentMusic = SoundType.None;
		}

		public static void StopAllSounds(SoundType in_SoundType)
		{
			if (g_Instance == null)
				return;
			foreach (AudioSourceController source in g_Instance.m_AudioSources)
			{
				if (source.soundType == in_SoundType)
				{
					source.Stop();
				}
			}
			if (g_Instance.m_CurrentMusic == in_SoundType)
			{
				g_Instance.m_CurrentMusic = SoundType.None;
			}
		}

		public static void StopAllSounds(SoundCategory.CategoryType in_Category)
		{
			if (g_Instance == null)
				return;
			g_Instance.StopCategory(in_Category);
			if (in_Category == SoundCategory.CategoryType.Music)
			{
				g_Instance.m_CurrentMusic = SoundType.None;
			}
		}

		/// <summary>
		/// Drops the sounds requested this frame that have not been played yet.
		/// </summary>
		public static void ClearSoundQueue()
		{
			if (g_Instance != null)
			{
				g_Instance.m_SoundQueue.Clear();
			}
		}

		public static List<AudioSourceController> GetActiveAudioSourceControllers(SoundCategory.CategoryType in_Category)
		{
			List<AudioSourceController> result = new List<AudioSourceController>();
			if (g_Instance != null)
			{
				foreach (AudioSourceController source in g_Instance.m_AudioSources)
				{
					if (source.isPlaying && source.categoryType == in_Category)
					{
						result.Add(source);
					}
				}
			}
			return result;
		}
		#endregion

		private void Play(SoundRequest in_Request)
		{
			bool isMusic = SoundCategory.GetCategoryType(in_Request.soundType) == SoundCategory.CategoryType.Music;
			if (isMusic)
			{
				// One track at a time: the new one replaces the old, and is remembered so that it
				// can start again when music is switched back on.
				StopCategory(SoundCategory.CategoryType.Music);
				m_CurrentMusic = in_Request.soundType;
				if (!PersistenceManager.IsMusicEnabled())
					return;
			}
			else if (!PersistenceManager.IsSoundEnabled())
			{
				return;
			}

			SoundData data = GetSoundData(in_Request.soundType);
			if (data == null || data.clips == null || data.clips.Length == 0)
			{
				return;
			}
			AudioClip clip = in_Request.playRandom ? data.clips[UnityEngine.Random.Range(0, data.clips.Length)] : data.clips[0];

			AudioSourceController source = GetFreeAudioSource();
			source.transform.position = in_Request.position;
			source.Play(in_Request.soundType, clip, data.volume, in_Request.pitch, isMusic);
		}

		private void StopCategory(SoundCategory.CategoryType in_Category)
		{
			foreach (AudioSourceController source in m_AudioSources)
			{
				if (source.categoryType == in_Category)
				{
					source.Stop();
				}
			}
		}

		private SoundData GetSoundData(SoundType in_SoundType)
		{
			foreach (SoundData data in m_Sounds)
			{
				if (data.soundType == in_SoundType)
				{
					return data;
				}
			}
			return null;
		}

		private AudioSourceController GetFreeAudioSource()
		{
			foreach (AudioSourceController source in m_AudioSources)
			{
				if (!source.isPlaying)
				{
					return source;
				}
			}
			GameObject sourceObject = new GameObject("AudioSource");
			sourceObject.transform.parent = transform;
			sourceObject.AddComponent<AudioSource>();
			AudioSourceController controller = sourceObject.AddComponent<AudioSourceController>();
			m_AudioSources.Add(controller);
			return controller;
		}

		#region event handlers
		private void HandleSoundSettingChanged(bool in_Enabled)
		{
			try
			{
				if (!in_Enabled)
				{
					StopCategory(SoundCategory.CategoryType.Game);
					StopCategory(SoundCategory.CategoryType.Weapon);
					StopCategory(SoundCategory.CategoryType.Enemy);
					StopCategory(SoundCategory.CategoryType.UI);
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleMusicSettingChanged(bool in_Enabled)
		{
			try
			{
				if (!in_Enabled)
				{
					StopCategory(SoundCategory.CategoryType.Music);
				}
				else if (m_CurrentMusic != SoundType.None)
				{
					PlaySound(m_CurrentMusic);
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.HandleException(e);
			}
		}

		private void HandleLevelLoaded()
		{
			PlaySound(SoundType.Music_Ingame_NoWave);
		}

		private void HandleWaveStarted(int in_Wave)
		{
			PlaySound(SoundType.Music_Ingame_Wave);
		}

		private void HandleWaveCompleted(int in_Wave)
		{
			PlaySound(SoundType.Music_Ingame_WaveCompleted);
		}
		#endregion
	}
}
