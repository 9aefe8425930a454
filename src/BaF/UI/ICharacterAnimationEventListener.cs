/*
 * Callbacks for when character and speech-box move-in and move-out animations finish.
 */
namespace DorneBex.BaF.UI
{
	public interface ICharacterAnimationEventListener
	{
		void OnCharacterMoveInFinished();
		void OnCharacterMoveOutFinished();
		void OnSpeechBoxMoveInFinished();
		void OnSpeechBoxMoveOutFinished();
	}
}
