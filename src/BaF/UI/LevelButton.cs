/*
 * Drives one level button on the map. Initialise works out whether the level is locked, unlocked
 * or completed from the saved progress, then sets the label, sprite, stars, honeydew fill and path
 * colour to match. MoveIn and MoveOut play the map animations, and the last reachable level also
 * gets a worker bee model. The bee is hidden while any menu is open and shown again when a menu
 * closes. Update keeps the honeydew fill in step with the level's refill countdown.
 */
using DorneBex.BaF.Units;
using DorneBex.Utils;
using UnityEngine;
using UnityEngine.UI;
using DorneBex.Utils.SystemTime;
using DorneBex.BaF.Game;
using DorneBex.BaF.Persistence;
using DorneBex.Utils.ObjectPooling;

namespace DorneBex.BaF.UI
{
    public class LevelButton : MonoBehaviour
    {
        /// <summary>
        /// public enums
        /// </summary>
        public enum State
        {
            Unlocked, Locked, UnlockedCompleted
        }

        /// <summary>
        /// private members
        /// </summary>
        [SerializeField]
        private int m_LevelIndex;

        [SerializeField]
        private Text m_Label;

        [SerializeField]
        private Image m_Image;

        [SerializeField]
        private Image m_HoneyDewFill;

        [SerializeField]
        private Image m_HoneyDewFillBackground;

        [SerializeField]
        private Sprite m_UnlockedSprite;

        [SerializeField]
        private Sprite m_LockedSprite;

        [SerializeField]
        private Color m_PathUnlockedColor;

        [SerializeField]
        private Color m_PathLockedColor;

        [SerializeField]
        private Color m_PathNoLevelYetColor;

        [SerializeField]
        private Transform m_WorkerBeePrefab;

        [SerializeField]
        private Transform m_WorkerBeeAnchor;

        [SerializeField]
        private Image[] m_Stars;

        [SerializeField]
        private GameObject m_StarsRoot;

        /// <summary>
        /// Null means no level has been given yet; MoveIn, MoveOut and the locked-state logic all
        /// treat that as an empty slot.
        /// </summary>
        private LevelFile m_LevelFile;

        /// <summary>
        /// Set only by ShowLevelHoneyDewFill when a countdown is active; Update reads it every
        /// frame.
        /// </summary>
        private Countdown m_Countdown;

        /// <summary>
        /// Non-null only while a bee is shown or hidden by an open menu; OnMenuClosed uses this to
        /// decide whether to bring the bee back.
        /// </summary>
        private Transform m_WorkerBeeInstance;

        private State m_State = State.Locked;

        private void Update()
        {
            // The fill is advanced only while it is visible, so levels without honeydew never read
            // the countdown.
            if (m_Countdown != null && m_HoneyDewFill.enabled)
            {
                m_HoneyDewFill.fillAmount = m_Countdown.GetNormalizedTimeFill();
            }
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            // Returning to the app reloads the countdown, because the refill time may have passed
            // while the app was unfocused.
            if (m_HoneyDewFill.enabled)
            {
                ShowLevelHoneyDewFill();
            }
        }

        /// <summary>
        /// Unity life cycle hooks
        /// </summary>
        private void OnEnable()
        {
            // Unsubscribing first means enabling the button again does not add a second handler
            // for the same menu events.
            MenuManager.OnMenuOpened -= OnMenuOpened;
            MenuManager.OnMenuOpened += OnMenuOpened;
            MenuManager.OnMenuClosed -= OnMenuClosed;
            MenuManager.OnMenuClosed += OnMenuClosed;
        }

        private void OnDisable()
        {
            if (m_WorkerBeeInstance != null)
            {
                // The reference is cleared so the next ShowWorkerBee creates a fresh instance
                // instead of reusing one that was given back.
                ObjectPool.Despawn(m_WorkerBeeInstance.gameObject);
                m_WorkerBeeInstance = null;
            }

            MenuManager.OnMenuOpened -= OnMenuOpened;
            MenuManager.OnMenuClosed -= OnMenuClosed;
        }

        /// <summary>
        /// public methods
        /// </summary>
        public void Initialise(LevelFile in_LevelFile, Image in_PathImage)
        {
            // The state starts as Locked and is only raised below, so a null level file stays
            // Locked.
            m_State = State.Locked;

            // Stars are hidden for the level with id "IntroLevel" and shown for all others,
            // including a null level.
            m_StarsRoot.SetActive((in_LevelFile != null && in_LevelFile.id == "IntroLevel") ? false : true);

            if (in_LevelFile != null)
            {
                if (PersistenceManager.IsLevelCompleted(in_LevelFile.id) == true)
                {
                    m_State = State.UnlockedCompleted;
                }
                else 
                {
                    // The start level is always unlocked, even though it has no completed
                    // predecessor.
                    if (in_LevelFile == LevelManager.Instance.startLevel)
                    {
                        m_State = State.Unlocked;
                    }
                    else
                    {
                        // Any one completed predecessor unlocks the level, so on a branching map a
                        // level opens as soon as one incoming path is finished.
                        for (int i = 0; i < in_LevelFile.predecessors.Length; i++)
                        {
                            if (PersistenceManager.IsLevelCompleted(in_LevelFile.predecessors[i].id) == true)
                            {
                                m_State = State.Unlocked;
                                break;
                            }
                        }
                    }
                }
            }

            // store level file
            m_LevelFile = in_LevelFile;

            // get and store level index
            m_LevelIndex = LevelManager.Instance.GetLevelIndex(m_LevelFile) + 1;

            // set path color
            if (in_PathImage != null)
            {
                // The unlocked colour is the default; a locked level overrides it below, and a
                // missing level overrides it after the switch.
                in_PathImage.color = m_PathUnlockedColor;
            }

            // set button state
            switch (m_State)
            {
                // completed level
                case State.UnlockedCompleted:
                    m_Label.text = m_LevelIndex.ToString();
                    ShowLevelHoneyDewFill();
                    UpdateStars();
                    break;

                // unlocked level
                case State.Unlocked:
                    m_Label.text = m_LevelIndex.ToString();
                    m_Image.sprite = m_UnlockedSprite;
                    break;

                // currently locked level
                case State.Locked:
                    m_Image.sprite = m_LockedSprite;
                    m_Label.text = string.Empty;
                    GetComponent<Button>().interactable = false;
                    m_StarsRoot.SetActive(false);

                    // set path color
                    if (in_PathImage != null)
                    {
                        in_PathImage.color = m_PathLockedColor;
                    }
                    break;
            }

            // Whichever colour was chosen, alpha is then set to zero, so the path image is
            // invisible after Initialise while its RGB still records the state.
            if (in_PathImage != null)
            {
                // used to indicate that no level has been set yet
                if (m_LevelFile == null)
                {
                    // set path color
                    in_PathImage.color = m_PathNoLevelYetColor;
                }

                // hide the current tower anchor path image (arrow)
                Color col = in_PathImage.color;
                col.a = 0.0f;
                in_PathImage.color = col;
            }
        }

        private void UpdateStars()
        {
            // The loop runs at least once because of Mathf.Max(1, stars), so a completed level
            // with 0 saved stars still shows one star; counts above m_Stars.Length are capped by
            // the index check.
            LevelCompletionData completionData;
            PersistenceManager.GetLevelCompletionData(m_LevelFile.id, out completionData);
            for (int i = 0; i < Mathf.Max(1, completionData.stars); i++)
            {
                if (i < m_Stars.Length)
                {
                    m_Stars[i].gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// The Animator takes the trigger plus two bools, so the move-in clip can differ for
        /// unlocked and completed levels.
        /// </summary>
        public void MoveIn()
        {
            if (m_LevelFile != null)
            {
                GetComponent<Animator>().SetTrigger("MoveIn");
                GetComponent<Animator>().SetBool("IsUnlocked", m_State == State.Unlocked || m_State == State.UnlockedCompleted);
                GetComponent<Animator>().SetBool("IsCompleted", m_State == State.UnlockedCompleted);

                // if level is last level of map, show worker bee on top
                if (m_State == State.Unlocked || (m_State == State.UnlockedCompleted && m_LevelFile.successors.Length == 0))
                {
                    // Invoke calls the method by its string name, so renaming ShowWorkerBee
                    // silently stops the bee from appearing; the 0.5 s delay lets the move-in
                    // animation play first.
                    Invoke("ShowWorkerBee", 0.5f);
                }
            }
        }

        public void MoveOut()
        {
            if (m_LevelFile != null)
            {
                GetComponent<Animator>().SetTrigger("MoveOut");

                if (m_WorkerBeeInstance != null)
                {
                    ObjectPool.Despawn(m_WorkerBeeInstance.gameObject);
                    m_WorkerBeeInstance = null;
                }
            }
        }

        /// <summary>
        /// private methods
        /// </summary>
        private void ShowLevelHoneyDewFill ()
        {
            // Both images are hidden first, so a level with zero honeydew ends with no fill shown
            // at all.
            m_HoneyDewFill.enabled = false;
            m_HoneyDewFillBackground.enabled = false;

            // only show if there is an amount of honeydew available for this level
            if (m_LevelFile.config.honeyDewAmount > 0)
            {
                m_HoneyDewFill.enabled = true;
                m_HoneyDewFillBackground.enabled = true;

                // check if honeydew regeneration countdown is still running
                if (Countdown.IsLevelCountdownActive(m_LevelFile) == true)
                {
                    m_Countdown = Countdown.LoadLevelFileCountdown(m_LevelFile);
                    if (m_Countdown != null)
                    {
                        // show the current honeydew refill
                        if (m_Countdown.GetRemainingSeconds() > 0)
                        {
                            m_HoneyDewFill.fillAmount = m_Countdown.GetNormalizedTimeFill();
                        }
                    }
                    else
                    {
                        // countdown can't be loaded, show full fill level
                        m_HoneyDewFill.fillAmount = 1.0f;
                    }
                }
                else
                {
                    m_HoneyDewFill.fillAmount = 1.0f;
                }
            }
        }

        private void ShowWorkerBee()
        {
            // note that the method gets called by invoke on the last unlocked level
            if (m_WorkerBeeInstance == null)
            {
                // The bee is created only once; later calls just reactivate the existing instance
                // and place it again.
                m_WorkerBeeInstance = Instantiate(m_WorkerBeePrefab);
            }
            else
            {
                m_WorkerBeeInstance.gameObject.SetActive(true);
            }
            // The bee sits 10 units lower on z than its anchor, with a fixed scale and rotation.
            m_WorkerBeeInstance.position = m_WorkerBeeAnchor.position - new Vector3(0, 0, 10);

            m_WorkerBeeInstance.localScale = Vector3.one;
            m_WorkerBeeInstance.localRotation = Quaternion.Euler(9, 133, 353);

            // make the worker bee idle
            m_WorkerBeeInstance.GetComponentInChildren<Animator>().SetTrigger("Idle");
        }

        private void HideLevelHoneyDewFill()
        {
            m_HoneyDewFill.enabled = false;
            m_HoneyDewFillBackground.enabled = false;
        }

        /// <summary>
        /// delegate methods
        /// </summary>
        public void OnClick()
        {
            if (m_State != State.Locked)
            {
                // open final menu, that will disable the button itself when opened if everything was successful
                if (LevelManager.Instance.GetLevelIndex(m_LevelFile) > 10 && PersistenceManager.IsLevelPackageUnlocked() == false)
                {
                    PurchaseLevelPackMenu purchaseMenu = MenuManager.Instance().OpenMenu(MenuID.PurchaseLevelPack) as PurchaseLevelPackMenu;
                }
                else
                {
                    LevelPreviewMenu levelPreviewMenu = MenuManager.Instance().OpenMenu(MenuID.LevelPreview) as LevelPreviewMenu;
                    // The preview menu gets the level file straight after opening, so it must not
                    // need it during its own opening call.
                    levelPreviewMenu.levelFile = m_LevelFile;
                }
            }
        }

        private void OnMenuClosed(MenuID in_MenuID)
        {
            if (m_WorkerBeeInstance != null)
            {
                // Only a bee that already exists is shown again, so levels that never had a bee do
                // not spawn one when a menu closes.
                ShowWorkerBee();
            }
        }

        private void OnMenuOpened(MenuID in_MenuID)
        {
            if (m_WorkerBeeInstance != null)
            {
                // The bee is only deactivated, not given back, so OnMenuClosed can show the same
                // instance again.
                m_WorkerBeeInstance.gameObject.SetActive(false);
            }
        }
    }
}
