// Level2's PvP entry: the main menu's PvP button (PageController.ClickPvpPop), the entry fee popup
// (PvpAlertPopupLogic: message, cost, OK), the matching page (PvpPageLogic: progress, the opponent's
// card, cancel) and the persistent room manager (PhotonNetworkRoomManager with its PhotonView).
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void PvpPopups(Transform ui)
        {
            UiKit.Button(ui.Find("Main/MainPanel"), "PvpButton", ui.gameObject, "ClickPvpPop");

            var alert = ui.Find("PvpAlertPopup");
            UiKit.Label(alert, "Message");
            var cost = UiKit.Make("Cost", alert);
            UiKit.Label(cost.transform, "CostVal");
            alert.GetComponent<PvpAlertPopupLogic>().costObj = cost;
            UiKit.Button(alert, "Ok", alert.gameObject, "OnClickOk");

            // The opponent's card is its own root context; it shows once a player (or the robot) is found.
            var matching = ui.Find("PvpMatchingPopup");
            var page = matching.GetComponent<PvpPageLogic>();
            page.matchInfo = UiKit.Make("MatchInfo", matching);
            UiKit.Label(page.matchInfo.transform, "Matching");
            var enemy = UiKit.Make("EnemyInfo", matching);
            enemy.AddComponent<NguiRootContext>();
            page.enemyInfo = enemy.AddComponent<PvpPlayerInfoLogic>();
            page.enemyInfo.View = enemy.GetComponent<NguiRootContext>();
            enemy.SetActive(false);
            UiKit.Button(matching, "Cancel", matching.gameObject, "OnCancelClick");

            // Kept over scene loads (it marks itself DontDestroyOnLoad), so made once.
            if (Object.FindObjectOfType(typeof(PhotonNetworkRoomManager)) == null)
            {
                var rooms = new GameObject("PhotonNetworkRoomManager");
                rooms.AddComponent<PhotonView>();
                rooms.AddComponent<PhotonNetworkRoomManager>();
            }
        }
    }
}
