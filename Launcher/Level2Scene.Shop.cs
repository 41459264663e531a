// Level2's shop and offers: the main menu's shop button (PageController.ClickShop), the shop's pack
// list (one row a ShopModel item, each with its Buy button) and the buy buttons of the push unit and
// push pack popups. The popups' values show as their root contexts' data.
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void ShopPopups(Transform ui)
        {
            UiKit.Button(ui.Find("Main/MainPanel"), "ShopButton", ui.gameObject, "ClickShop");

            // The shop: a clipped scroll view sized by ShopScrollViewSize; its grid makes a row of the
            // template for each item of ShopTable.
            var shop = ui.Find("ShopPopup");
            var list = UiKit.Make("List", shop);
            list.AddComponent<UIPanel>();
            list.AddComponent<UIScrollView>();
            list.AddComponent<ShopScrollViewSize>();
            var grid = UiKit.Make("Grid", list.transform);
            grid.AddComponent<UIGrid>().cellWidth = 300f;
            grid.AddComponent<UICenterOnChild>();
            var rows = grid.AddComponent<NguiItemsSourceBinding>();
            rows.Path = "ShopTable";
            var row = UiKit.Make("Pack", shop);
            Command(row.transform, "Buy", "Buy");
            row.SetActive(false);
            rows._itemTemplate = row;

            Command(ui.Find("PushUnitPopup"), "Buy", "PushUnit.BuyPushUnit");
            Command(ui.Find("PushPackPopup"), "Buy", "Buy");
            Command(ui.Find("PushPackDiamondPopup"), "Buy", "Buy");
        }

        /// A button bound to a command of the data context above it.
        static void Command(Transform parent, string name, string path)
        {
            UiKit.Button(parent, name).AddComponent<NguiCommandBinding>().Path = path;
        }
    }
}
