/*
 * ModalDialogType names the kinds of modal dialog; ModalDialogResult names the answer a dialog
 * returns, with Ok as the default value 0.
 */
namespace DorneBex.BaF.UI
{
    public enum ModalDialogType
    {
        Generic = 0, 
        OpenCage = 1,
        ItemPurchaseConfirmation = 2,
		DestroyTower = 3,
		UnlockUpgradeConfirmation = 4,
        SkipTimeConfirmation = 5,	
        ResearchCompleted = 6,
        UnlockPermanentUpgradeConfirmation = 7,
        GenericUnlockConfirmation = 8,
        PrivacyPolicy = 9
    }

    public enum ModalDialogResult
    {
        Ok = 0,
        Yes = 1,
        No = 2,
        Cancel = 3,
		Later =4
    }	
}
