/*
 * Shows the loading screen. On entering, it stops all music, clears the sound queue and loops the
 * pause music. It spawns a worker bee, which OnUpdate re-positions at its anchor every update, and
 * shows one randomly chosen localized tip. It then starts an endless "Loading" label animation
 * that adds a dot every 0.3 s.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Game;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class LoadingScreen: MenuBaseComponent
    {
        /// <summary>
        /// The count of tip terms; tips are numbered from 1 up to this value.
        /// </summary>
        [SerializeField] private int m_NumberOfTips = 8;
        [SerializeField] Text m_TipLabel = null;
        [SerializeField] private Transform m_WorkerBeePrefab = null;
        [SerializeField] private Transform m_WorkerBeeAnchor = null;
        [SerializeField] private Text m_LoadingLabel = null;

        private float m_UpdateThreshold;
        private Transform m_WorkerBeeInstance;

        public override void OnEnter()
        {
            AudioManager.StopAllSounds(SoundCategory.CategoryType.Music);
            AudioManager.ClearSoundQueue();
            AudioManager.PlaySound(SoundType.Music_Pause, true);

            m_WorkerBeeInstance = Instantiate(m_WorkerBeePrefab);
            // The bee is placed 10 units back along z from the anchor; OnUpdate repeats the same
            // offset so the bee follows the anchor.
            m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - new Vector3(0f, 0f, 10f);

            // The integer overload of Random.Range excludes its maximum, so 8 gives an index from
            // 1 to 8 and terms "LoadingScreen/Tip1" to "LoadingScreen/Tip8".
            int tipIndex = UnityEngine.Random.Range(1, m_NumberOfTips + 1);
            m_TipLabel.text = LocalizationManager.GetTermTranslation("LoadingScreen/Tip" + tipIndex);
            m_UpdateThreshold = 0.2f;

            base.OnEnter();

            // The loop never ends on its own; it runs for as long as this component's coroutines
            // keep running.
            StartCoroutine(AnimateLoadingIndicator());
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - new Vector3(0f, 0f, 10f);
        }

        private System.Collections.IEnumerator AnimateLoadingIndicator()
        {
            while (true)
            {
                string labelStr = ScriptLocalization.LoadingScreen.Loading + " ";
                m_LoadingLabel.text = labelStr;
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.3f));

                // Adds up to five dots 0.3 s apart, so one cycle takes 1.8 s before the label
                // resets to the bare word.
                for(var i = 0; i < 5; i++)
                {
                    labelStr += ".";
                    m_LoadingLabel.text = labelStr;
                    yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.3f));
                }
            }
        }
    }
}
