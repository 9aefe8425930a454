using DorneBex.BaF.Audio;
using UnityEngine;

namespace DorneBex.BaF.Units
{
    public class WorkerBeeVoice : MonoBehaviour
    {
        private readonly float PITCH = 1.0f;
        /// <summary>
        /// Chosen once per bee in Awake (the engine's random may not run in a field initialiser),
        /// so each bee keeps one pitch between 1.1 and 1.5 for all its sounds.
        /// </summary>
        private float m_PitchOffset;

        private void Awake()
        {
            m_PitchOffset = Random.Range(0.1f, 0.5f);
        }

        public void PlaySelectSound()
        {
            AudioManager.PlaySound(SoundType.Game_BeeSelect, playRandom: false, pitch: GetPitch());
        }

        public void PlayReleaseSound()
        {
            AudioManager.PlaySound(SoundType.Game_BeeRelease, playRandom: false, pitch: GetPitch());
        }

        public void PlayReleaseFailSound()
        {
            AudioManager.PlaySound(SoundType.Game_BeeReleaseFail, playRandom: false, pitch: GetPitch());
        }

        private float GetPitch()
        {
            return PITCH + m_PitchOffset;
        }
    }
}
