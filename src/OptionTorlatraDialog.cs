using UnityEngine;

/// <summary>
/// Unlinks the Torlatra account by clearing the account type and both stored codes.
/// </summary>
public class OptionTorlatraDialog : OptionContentDialog
{
    protected override void OnSelectPositive(IUIObject obj)
    {
        PlayerPrefs.DeleteKey("ACCOUNT_TYPE");
        PlayerPrefs.DeleteKey("E_CODE");
        PlayerPrefs.DeleteKey("P_CODE");

        SystemConfirmDialog.ShowMessage("SYSTEM_MESSAGE_RESET_ACCOUNT_TYPE");
    }
}
