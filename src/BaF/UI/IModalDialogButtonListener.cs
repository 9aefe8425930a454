/*
 * Lets modal dialog buttons register and deregister themselves with a listener.
 */
namespace DorneBex.BaF.UI
{
	public interface IModalDialogButtonListener
	{
		void RegisterButton(ModalDialogButton in_Button);
		void DeregisterButton(ModalDialogButton in_Button);
	}
}
