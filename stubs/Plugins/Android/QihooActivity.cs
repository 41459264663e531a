// Stands in for the Java side of the Qihoo 360 SDK plugin on the game's activity: login signs in
// the local user; pay always answers unpaid (AndroidPhone.QihooPayAnswersPaid is for tests only).
// Answers go through UnitySendMessage to the "QihooAndroidManager" object.
using System.Collections.Generic;

namespace com.unity3d.player
{
    public partial class UnityPlayerActivity
    {
        private const string QihooReceiver = "QihooAndroidManager";

        public void unityCallSdkLogin()
        {
            Dictionary<string, object> user = new Dictionary<string, object>();
            user["id"] = AndroidPhone.Setting("id", "local-player");
            user["name"] = AndroidPhone.Setting("name", "Player");
            UnityPlayer.UnitySendMessage(QihooReceiver, "setUserInfo", MiniJsonCore.Serialize(user));
        }

        public void unityCallSdkFixedPay(string mPayOrderId, string mProductName, string mProductId, string mUserName, string mUserId, string amount, string appExt)
        {
            bool paid = AndroidPhone.QihooPayAnswersPaid;
            AndroidPhone.Show("pay", "360 pay", string.Format("{0} {1} ({2}) order {3}: {4}", mProductName, amount, mProductId, mPayOrderId, paid ? "paid" : "not paid"), null, null);

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["error_code"] = paid ? "0" : "1";
            answer["error_msg"] = paid ? "" : "payment not completed";
            answer["order_id"] = mPayOrderId;
            UnityPlayer.UnitySendMessage(QihooReceiver, "setPayInfo", MiniJsonCore.Serialize(answer));
        }
    }
}
