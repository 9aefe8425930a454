/*
 * Builds and animates the level selection map. On entering, it gathers the LevelAnchorData
 * components under the menu and creates one hidden level button per anchor, parented to that
 * anchor. It then fades in the anchors' path images while revealing the buttons one per frame, and
 * shows the total star count. Back, from Escape or the button, runs the reverse: paths fade out,
 * buttons move out from last to first, and the main menu opens. Both animations share m_Exiting as
 * a guard, so back presses are ignored until the path fade-in ends and after a move-out has begun.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils;

namespace DorneBex.BaF.UI
{
    public class LevelSelectionMenu: MenuBaseComponent 
    {
        // Private properties

        [SerializeField] private LevelButton m_LevelButtonPrefab = null;
        [SerializeField] private Text m_StarCountLabel = null;
        
        /// <summary>
        /// Filled in hierarchy order by GetComponentsInChildren; m_LevelButtons[i] belongs to
        /// m_LevelButtonAnchors[i].
        /// </summary>
        private LevelAnchorData[] m_LevelButtonAnchors;
        private LevelButton[] m_LevelButtons;
        /// <summary>
        /// True from the start of the move-in until the path fade-in completes, and from the start
        /// of the move-out onward; OnBackPressed does nothing while it is true.
        /// </summary>
        private bool m_Exiting;

        public override void OnEnter()
        {
            base.OnEnter();

            // The anchors are queried again on every enter, and a new set of buttons is built from
            // them.
            m_LevelButtonAnchors = GetComponentsInChildren<LevelAnchorData>();

            // Must run before AnimateMoveIn, which loops over m_LevelButtons.
            CreateButtons();

            StartCoroutine(AnimateMoveIn());

            m_StarCountLabel.text = PersistenceManager.GetTotalStarCount().ToString();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnBackPressed();
            }
        }

        private System.Collections.IEnumerator AnimateMoveIn()
        {
            // Set here and cleared only at the end of AnimatePathFadeIn, so a back press during
            // the entry animation is ignored.
            m_Exiting = true;

            // The path fade is not awaited; buttons begin appearing 0.2 s into its 0.7 s run.
            StartCoroutine(AnimatePathFadeIn());
            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.2f));

            for (int i = 0; i < m_LevelButtons.Length; i++)
            {
                m_LevelButtons[i].gameObject.SetActive(true);
                m_LevelButtons[i].MoveIn();
                // Buttons are activated one per frame, in anchor order.
                yield return new WaitForEndOfFrame();
            }
        }

        private System.Collections.IEnumerator AnimateMoveOut()
        {
            // Never cleared on this path, so further back presses cannot start a second move-out.
            m_Exiting = true;

            StartCoroutine(AnimatePathFadeOut());

            // Buttons leave in reverse order, 0.02 s apart; ten buttons take about 0.2 s, followed
            // by a 0.4 s pause before the main menu opens.
            for (int i = m_LevelButtons.Length - 1; i >= 0; i--)
            {
                m_LevelButtons[i].MoveOut();
                yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.02f));
            }

            yield return StartCoroutine(TimeUtils.WaitForSecondsUnscaled(0.4f));

            MenuManager.Instance().OpenMenu(MenuID.MainMenu);
        }

        private System.Collections.IEnumerator AnimatePathFadeIn()
        {
            float duration = 0.7f;
            float elapsedTime = 0f;
            // The loop stops on the first frame after the duration is exceeded; the alpha is
            // clamped, so the final written value is 1.
            while (elapsedTime <= duration)
            {
                elapsedTime += Time.unscaledDeltaTime;

                for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
                {
                    // Anchors without a path image are skipped.
                    if (m_LevelButtonAnchors[i] != null && m_LevelButtonAnchors[i].pathImage != null)
                    {
                        Color col = m_LevelButtonAnchors[i].pathImage.color;
                        col.a = Mathf.Clamp01(elapsedTime / duration);
                        m_LevelButtonAnchors[i].pathImage.color = col;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            // This is the only place the guard is released.
            m_Exiting = false;
        }

        private System.Collections.IEnumerator AnimatePathFadeOut()
        {
            float duration = 0.5f;
            float elapsedTime = 0f;
            while (elapsedTime <= duration)
            {
                elapsedTime += Time.unscaledDeltaTime;

                for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
                {
                    if (m_LevelButtonAnchors[i] != null && m_LevelButtonAnchors[i].pathImage != null)
                    {
                        Color col = m_LevelButtonAnchors[i].pathImage.color;
                        // Mirrors the fade-in: the alpha falls from 1 toward 0 over 0.5 s of
                        // unscaled time.
                        col.a = 1f - Mathf.Clamp01(elapsedTime / duration);
                        m_LevelButtonAnchors[i].pathImage.color = col;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
        }

        private void CreateButtons()
        {
            m_LevelButtons = new LevelButton[m_LevelButtonAnchors.Length];

            for (int i = 0; i < m_LevelButtonAnchors.Length; i++)
            {
                m_LevelButtons[i] = CreateButton(i);
            }
        }

        private LevelButton CreateButton(int in_AnchorIndex)
        {
            // An index outside the anchor array yields null; CreateButtons only passes indices
            // inside it.
            if (in_AnchorIndex >= 0 && in_AnchorIndex < m_LevelButtonAnchors.Length)
            {
                LevelFile levelFile = m_LevelButtonAnchors[in_AnchorIndex].levelFile;
                LevelButton levelButtonInstance = Instantiate(m_LevelButtonPrefab);
                // Kept inactive until AnimateMoveIn turns it on.
                levelButtonInstance.gameObject.SetActive(false);
                levelButtonInstance.transform.SetParent(m_LevelButtonAnchors[in_AnchorIndex].buttonAnchor);
                // SetParent keeps the world position by default, so the local position and scale
                // are reset to sit the button exactly on its anchor.
                levelButtonInstance.transform.localPosition = Vector3.zero;
                levelButtonInstance.transform.localScale = Vector3.one;
                
                levelButtonInstance.Initialise(levelFile, m_LevelButtonAnchors[in_AnchorIndex].pathImage);

                return levelButtonInstance;
            }

            return null;
        }
            
        public void OnBackPressed()
        {
            try
            {
                // Only the guard decides whether a move-out starts; exceptions go to the shared
                // handler.
                if (!m_Exiting)
                {
                    StartCoroutine(AnimateMoveOut());
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }

        public void OnCloseAnimationFinished()
        {
            try
            {
                // Opens the main menu straight away, the same target AnimateMoveOut reaches at its
                // end.
                MenuManager.Instance().OpenMenu(MenuID.MainMenu);
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleException(e);
            }
        }
    }
}
