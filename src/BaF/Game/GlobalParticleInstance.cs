using UnityEngine;

namespace DorneBex.BaF.Game
{
	/// <summary>
	/// A handle to a particle effect placed in the level (such as the fog over a honeydew tile),
	/// which its owner starts and stops.
	/// </summary>
	public class GlobalParticleInstance : MonoBehaviour
	{
		[SerializeField]
		private ParticleSystem m_ParticleSystem;

		public void Play()
		{
			if (particles != null)
			{
				particles.Play();
			}
		}

		public void Stop()
		{
			if (particles != null)
			{
				particles.Stop();
			}
		}

		private ParticleSystem particles
		{
			get
			{
				if (m_ParticleSystem == null)
				{
					m_ParticleSystem = GetComponentInChildren<ParticleSystem>();
				}
				return m_ParticleSystem;
			}
		}
	}
}
