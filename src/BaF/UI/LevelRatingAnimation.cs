/*
 * Runs the end-of-level rating screen. Start reads the honey dew harvested in the level and the
 * stored total, saves the new total right away, fills the target labels from the level file, and
 * then starts one coroutine. That coroutine awards a first star unconditionally. It then counts up
 * the remaining honey pots and the play time, awarding a star for each criterion that is met. All
 * waits run in unscaled time. Stars are revealed through one shared index, so the second image
 * lights for whichever extra star is earned first. If the honey dew feature is unlocked, the
 * harvested amount is finally ticked over into the displayed total.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Config;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class LevelRatingAnimation: MonoBehaviour
    {
        [SerializeField] private Text m_PlayTimeLabel = null;
        [SerializeField] private Text m_StarPlayTimeLabel = null;
        [SerializeField] private Text m_HoneyPotsLabel = null;     
        [SerializeField] private Text m_StarHoneyPotsLabel = null;
        [SerializeField] private Text m_TotalHoneyDewLabel = null;
        [SerializeField] private Text m_HarvestedHoneyDewLabel = null;
        /// <summary>
        /// Seconds between honey dew ticks; each tick moves 1, 7 or 15 units depending on how much
        /// is left.
        /// </summary>
        [SerializeField] private float m_StepDelay = 0.1f;
        [SerializeField] private Animator m_HoneyDewAnimator = null;
        /// <summary>
        /// Images revealed in array order by AddStar, one per awarded star.
        /// </summary>
        [SerializeField] private Image[] m_Stars = null;

        // Private properties
        private int m_TotalHoneyDew;
        /// <summary>
        /// Counted down to zero by AnimateHoneyDewBalance while m_TotalHoneyDew counts up; these
        /// two fields only drive the labels.
        /// </summary>
        private int m_HarvestedHoneyDew;
        /// <summary>
        /// Index of the next star image to show; every AddStar call advances it, whichever
        /// criterion awarded the star.
        /// </summary>
        private int m_StarIndex;
        private LevelFile m_LevelFile;

        private void Start()
        {
            // The cast drops any fractional part of the resource amount.
            m_HarvestedHoneyDew = (int)Level.Instance().GetResources().GetAvailableResources(FieldResource.ResourceType.HoneyDew);

            m_TotalHoneyDew = PersistenceManager.GetHoneyDewAmount();
            UpdateLabels();
            // The "+N" label is hidden when nothing was harvested, so a zero harvest never shows
            // "+0".
            m_HarvestedHoneyDewLabel.enabled = m_HarvestedHoneyDew != 0;

            // The sum is stored before any animation runs, so the saved balance does not depend on
            // the count-up finishing.
            PersistenceManager.SetHoneyDewAmount(m_TotalHoneyDew + m_HarvestedHoneyDew);

            m_LevelFile = Level.Instance().CurrentLevelFile;

            // The target is shown as minimum pots over starting pots, e.g. a minimum of 3 with 5
            // starting pots gives "3/5".
            m_StarHoneyPotsLabel.text = m_LevelFile.ratingCriteria.minRemainingHoneyPots + "/" + m_LevelFile.config.inititialHealthPoints;
            m_StarPlayTimeLabel.text = TimeUtils.GetFormattedTime(m_LevelFile.ratingCriteria.maxPlayTime);

            // Both counters start from zero and are counted up by the coroutine.
            m_HoneyPotsLabel.text = "0/" + m_LevelFile.config.inititialHealthPoints;
            m_PlayTimeLabel.text = "00:00";
            m_StarIndex = 0;
            if (Level.Instance() != null)
            {
                StartCoroutine(AnimateLevelRating());                
            }
        }

        private void UpdateLabels()
        {
            m_HarvestedHoneyDewLabel.text = "+" + MathUtils.GetNumberStringWithSeparators(m_HarvestedHoneyDew);
            m_TotalHoneyDewLabel.text = MathUtils.GetNumberStringWithSeparators(m_TotalHoneyDew);
        }

        private System.Collections.IEnumerator AnimateLevelRating()
        {
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(1.5f));
            
            // stars
            yield return StartCoroutine(AddStar());
            // The AddStar just above is not tied to any criterion, so finishing the level always
            // lights the first star.
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            // HoneyPots
            yield return StartCoroutine(AnimateHoneyPots());
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            //PlayTime
            yield return StartCoroutine(AnimatePlayTime());
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            // HoneyDew
            if(PersistenceManager.IsFeatureUnlocked(FeatureType.HoneyDew))
            {
                // Runs only when the feature is unlocked; otherwise the stored total still grew in
                // Start, but the labels never animate.
                yield return StartCoroutine(AnimateHoneyDewBalance());
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));
            }
        }

        private System.Collections.IEnumerator AnimateHoneyPots()
        {
            int maxHoneyPots = m_LevelFile.config.inititialHealthPoints;
            int remainingHoneyPots = Level.Instance().currentHealthPoints;

            // The upper bound is inclusive, so 3 remaining pots out of 5 shows 0/5, 1/5, 2/5 and
            // 3/5, which takes four 0.05 s steps.
            for (int i = 0; i <= remainingHoneyPots; i++)
            {
                m_HoneyPotsLabel.text = i + "/" + maxHoneyPots;

                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.05f));
            }

            // Reaching exactly the minimum also earns the star.
            if (remainingHoneyPots >= m_LevelFile.ratingCriteria.minRemainingHoneyPots)
            {
                // This call is not awaited, but AddStar activates the image before its first
                // yield, so the star appears at once.
                StartCoroutine(AddStar());
            }

            yield return null;
        }

        private System.Collections.IEnumerator AnimatePlayTime()
        {
            int playTime = Level.Instance().playTime;
            int seconds = 0;

            m_PlayTimeLabel.text = TimeUtils.GetFormattedTime(seconds);

            while (seconds < playTime)
            {
                int delta = playTime - seconds;
                int step = 1;

                // The step shrinks as the counter nears the real time: 15 while more than 90 s
                // remain, 10 above 30, 5 above 10, otherwise 1. For example, 100 s goes 15, 25, 35
                // … 65, 75, 80, 85, 90, 91 … 100.
                if (delta > 10)
                    step = 5;
                if (delta > 30)
                    step = 10;
                if (delta > 90)
                    step = 15;

                seconds += step;
                // The clamp makes the last shown value the exact play time instead of overshooting
                // it.
                seconds = Mathf.Min(seconds, playTime);

                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.05f));

                m_PlayTimeLabel.text = TimeUtils.GetFormattedTime(seconds);
            }

            // Equal to the maximum still earns the star.
            if (playTime <= m_LevelFile.ratingCriteria.maxPlayTime)
            {
                StartCoroutine(AddStar());
            }

            yield return null;
        }

        private System.Collections.IEnumerator AddStar()
        {
            // Awards beyond the number of images still advance the index but show nothing.
            if (m_StarIndex < m_Stars.Length)
            {
                m_Stars[m_StarIndex].gameObject.SetActive(true);
            }
            m_StarIndex++;
            yield return null;
        }

        private System.Collections.IEnumerator AnimateHoneyDewBalance()
        {
            m_HoneyDewAnimator.SetTrigger("Show");
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.75f));

            if(m_HarvestedHoneyDew > 0)
            {
                while (m_HarvestedHoneyDew > 0)
                {
                    int step = 1;

                    // Transfers 15 per tick above 100, 7 above 30, otherwise 1. For example, 120
                    // becomes 105, then 90, then 83 and keeps dropping by 7 until 30 or less
                    // remains.
                    if (m_HarvestedHoneyDew > 30)
                        step = 7;
                    if (m_HarvestedHoneyDew > 100)
                        step = 15;

                    m_TotalHoneyDew += step;
                    m_HarvestedHoneyDew -= step;

                    UpdateLabels();
                    AudioManager.PlaySound(SoundType.UI_SingleTick);
                    yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(m_StepDelay));
                }

                // Once everything has been transferred, the "+" label is hidden.
                m_HarvestedHoneyDewLabel.enabled = false;
            }

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.5f));

            AudioManager.PlaySound(SoundType.UI_SpendHoneyDew);
            m_HoneyDewAnimator.SetTrigger("Hide");
        }

        public void OnHoneyDewShowAnimationFinished()
        {
            // Hook for done HoneyDew log animation

        }
    }
}
