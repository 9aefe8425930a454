/*
 * Plays a scripted two-character conversation and then hands off to another menu. OnEnter places
 * the two start characters on their sides, speaks the first entry and subscribes to
 * CharacterDialog.OnTalkEnded. Each talk-ended event advances m_DialogIndex and speaks the next
 * entry. After the last entry, EndDialog ends and hides both sides and plays the Close animation.
 * It then turns cinema mode off, waits half a second and opens m_NextMenu. m_IsLocaKey decides
 * whether each entry's text is a localization term to translate or literal text to show as is.
 */
using System.Collections;
using DorneBex.BaF.Config;
using I2.Loc;
using UnityEngine;

namespace DorneBex.BaF.UI
{
    public class BeeContinuedMenu : MenuBaseComponent
    {
        [SerializeField]
        private DialogEntity[] m_Dialog;

        [SerializeField]
        private CharacterConfig m_LeftStartCharacter;

        [SerializeField]
        private CharacterConfig m_RightStartCharacter;

        [SerializeField]
        private MenuID m_NextMenu;

        [SerializeField]
        private bool m_IsLocaKey;

        /// <summary>
        /// Position in m_Dialog of the entry being spoken; only HandleOnTalkEnded moves it forward.
        /// </summary>
        private int m_DialogIndex;

        public override void OnEnter()
        {
            base.OnEnter();

            CharacterDialog.StartDialog( null, null );

            CharacterDialog.SetCharacter( CharacterDialog.Side.Left, m_LeftStartCharacter );
            CharacterDialog.Show( CharacterDialog.Side.Left );

            CharacterDialog.SetCharacter( CharacterDialog.Side.Right, m_RightStartCharacter );
            CharacterDialog.Show( CharacterDialog.Side.Right );

            // Reads m_Dialog[m_DialogIndex] directly, so m_Dialog needs at least one entry when
            // the menu opens.
            CharacterDialog.Talk( m_Dialog[m_DialogIndex].m_Side, ( m_IsLocaKey ) ? LocalizationManager.GetTermTranslation( m_Dialog[m_DialogIndex].m_Text, false ) : m_Dialog[m_DialogIndex].m_Text );
            // Removing before adding keeps a single subscription if OnEnter runs twice; two
            // subscriptions would skip one entry on every talk end.
            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;
            CharacterDialog.OnTalkEnded += HandleOnTalkEnded;

            CinemaModeController.CinemaOn(false);
        }

        public override void OnExit()
        {
            base.OnExit();

            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        private IEnumerator EndDialog()
        {
            CharacterDialog.EndTalk( CharacterDialog.Side.Left );
            CharacterDialog.EndTalk( CharacterDialog.Side.Right );

            CharacterDialog.Hide( CharacterDialog.Side.Left );
            CharacterDialog.Hide( CharacterDialog.Side.Right );

            // Unsubscribing here means no further talk-ended event can push the index past the end
            // once the closing sequence has begun.
            CharacterDialog.OnTalkEnded -= HandleOnTalkEnded;

            GetComponent<Animator>().SetTrigger( "Close" );

            GetComponent<Animator>().SetTrigger( "Close" );

            CinemaModeController.CinemaOff();

            // The next menu opens half a second after the Close trigger and cinema mode are
            // switched.
            yield return new WaitForSeconds( 0.5f );

            MenuManager.Instance().OpenMenu( m_NextMenu );
        }

        private void HandleOnTalkEnded( CharacterDialog.Side in_Side )
        {
            m_DialogIndex++;

            // With three entries, the third talk ending raises the index to 3, which equals Length
            // and starts EndDialog instead of speaking.
            if( m_DialogIndex >= m_Dialog.Length )
            {
                StartCoroutine( EndDialog() );
                return;                
            }

            CharacterDialog.Talk( m_Dialog[m_DialogIndex].m_Side, (  m_IsLocaKey ) ? LocalizationManager.GetTermTranslation( m_Dialog[m_DialogIndex].m_Text, false ) : m_Dialog[m_DialogIndex].m_Text );
        }

        /// <summary>
        /// One line of the conversation: the side that speaks and its text, translated or shown
        /// literally depending on m_IsLocaKey.
        /// </summary>
        [System.Serializable]
        public class DialogEntity
        {
            public CharacterConfig m_Character;
            
            public CharacterDialog.Side m_Side;
            
            public string m_Text;
        }
    }
}
