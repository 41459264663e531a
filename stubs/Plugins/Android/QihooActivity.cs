// Stands in for the Java side of the Qihoo 360 SDK plugin on the game's activity: the login calls
// show the login screen (Log in signs in the local user, Cancel refuses); pay always answers unpaid
// (AndroidPhone.QihooPayAnswersPaid is for tests only); the SDK's other screens are shown and send
// nothing back (the SDK has no callback for them).
// Answers go through UnitySendMessage to the "QihooAndroidManager" object.
using System.Collections.Generic;

namespace com.unity3d.player
{
    public partial class UnityPlayerActivity
    {
        private const string QihooReceiver = "QihooAndroidManager";

        private bool qihooLandscape;

        /// <summary>The login screen: Log in sends the local user, Cancel the failure.</summary>
        public void unityCallSdkLogin()
        {
            AndroidPhone.Show("login", "360 login", AndroidPhone.Setting("name", "Player"), new string[] { "Log in", "Cancel" },
                delegate(int button, string text)
                {
                    if (button != 0)
                    {
                        UnityPlayer.UnitySendMessage(QihooReceiver, "setUserInfoFailed", "login cancelled");
                        return;
                    }
                    Dictionary<string, object> user = new Dictionary<string, object>();
                    user["id"] = AndroidPhone.Setting("id", "local-player");
                    user["name"] = AndroidPhone.Setting("name", "Player");
                    UnityPlayer.UnitySendMessage(QihooReceiver, "setUserInfo", MiniJsonCore.Serialize(user));
                });
        }

        /// <summary>The phone holds one account: switching, quick and trial play show its login again.</summary>
        public void unityCallSdkSwitchAccount()
        {
            unityCallSdkLogin();
        }

        public void unityCallSdkQuickPlay()
        {
            unityCallSdkLogin();
        }

        public void unityCallSdkTryPlay()
        {
            unityCallSdkLogin();
        }

        public void unityCallSdkFixedPay(string mPayOrderId, string mProductName, string mProductId, string mUserName, string mUserId, string amount, string appExt)
        {
            Pay(mPayOrderId, mProductName, mProductId, amount);
        }

        /// <summary>The player would type the amount; unpaid, none is typed.</summary>
        public void unityCallSdkNotFixedPay(string mPayOrderId, string mProductName, string mProductId, string mUserName, string mUserId)
        {
            Pay(mPayOrderId, mProductName, mProductId, "");
        }

        private void Pay(string mPayOrderId, string mProductName, string mProductId, string amount)
        {
            bool paid = AndroidPhone.QihooPayAnswersPaid;
            AndroidPhone.Show("pay", "360 pay", string.Format("{0} {1} ({2}) order {3}: {4}", mProductName, amount, mProductId, mPayOrderId, paid ? "paid" : "not paid"), null, null);

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["error_code"] = paid ? "0" : "1";
            answer["error_msg"] = paid ? "" : "payment not completed";
            answer["order_id"] = mPayOrderId;
            UnityPlayer.UnitySendMessage(QihooReceiver, "setPayInfo", MiniJsonCore.Serialize(answer));
        }

        public void unityCallSetOrientation(bool isLandscape)
        {
            qihooLandscape = isLandscape;
        }

        public void unityCallSdkRealNameRegister()
        {
            ShowQihoo("Real-name registration");
        }

        public void unityCallSdkAntiAddictionQuery()
        {
            ShowQihoo("Anti-addiction query");
        }

        public void unityCallSdkBBS()
        {
            ShowQihoo("Forum");
        }

        public void unityCallSdkQuit()
        {
            ShowQihoo("Quit");
        }

        public void unityCallSdkTryAccountRegister()
        {
            ShowQihoo("Account registration");
        }

        public void unityCallSdkSelfCheck()
        {
            ShowQihoo("Self check");
        }

        public void unityCallSdkProInfoQuery()
        {
            ShowQihoo("Product info");
        }

        private void ShowQihoo(string title)
        {
            AndroidPhone.Show("360", "360 " + title, qihooLandscape ? "landscape" : "portrait", null, null);
        }
    }
}
