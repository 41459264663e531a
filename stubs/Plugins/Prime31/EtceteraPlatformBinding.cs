// Stands in for the Etcetera plugin binding (Prime31-style native alert): the alert is shown on the
// phone (AndroidPhone.Shown); pressing its button is sent, as the plugin does, to its manager object
// "EtceteraManager" (this game has none, so the press goes unheard).
public static class EtceteraPlatformBinding
{
    public static void ShowAlertWithTitleMessageAndButton(string title, string message, string button)
    {
        AndroidPhone.Show("alert", title, message, new string[] { button },
            delegate(int pressed, string text)
            {
                com.unity3d.player.UnityPlayer.UnitySendMessage("EtceteraManager", "alertViewClickedButton", button);
            });
    }
}
