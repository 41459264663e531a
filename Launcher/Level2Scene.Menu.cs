// Level2's menu jobs: the main menu's buttons to PageController (unit upgrade, training, own units),
// the insides of the unit, workshop, training, own units and player upgrade popups (the Upgrade
// buttons hidden at their limits), the city info, the map's city icons (MapButton with its
// CityOperate buttons and ScoutButton), the chests with their floating gold and iron, the treasure
// dialog (closed by a tap) and the commander's speech box.
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void MenuJobs(Transform ui)
        {
            var pages = ui.gameObject;
            var menu = ui.Find("Main/MainPanel");
            UiKit.Button(menu, "UpgradeButton", pages, "ClickUnit");
            UiKit.Button(menu, "TrainSoldier", pages, "ClickTrainingSoldier");
            UiKit.Button(menu, "TrainArmor", pages, "ClickTrainingArmor");
            UiKit.Button(menu, "TrainAirforce", pages, "ClickTrainingAirforce");
            UiKit.Button(menu, "OwnUnits", pages, "ClickOwnUnitPop");

            // The popups whose logic is their own view model (MonoBehaviourContext) get a root context.
            var unit = ui.Find("UnitPopup");
            unit.gameObject.AddComponent<NguiRootContext>();
            unit.GetComponent<UnitUpgradeContext>().pushUnitColor = Color.yellow;
            UpgradeButton(unit, "IsWorkshopLimit");
            var workshop = ui.Find("WorkshopUpgradePopup");
            workshop.gameObject.AddComponent<NguiRootContext>();
            UpgradeButton(workshop, "IsHQLimit");
            var cityInfo = UiKit.Make("CityInfo", workshop);
            cityInfo.AddComponent<NguiRootContext>();
            cityInfo.AddComponent<CityInfoPageLogic>();
            ui.Find("TreasureDialog").gameObject.AddComponent<NguiRootContext>();
            ui.Find("TreasureDialog").gameObject.AddComponent<TapRecognizer>();

            Training(ui.Find("TrainingPopup"));
            var own = ui.Find("OwnUnitsPopup").GetComponent<OwnUnitsPage>();
            own.grid = UiKit.Add<UIGrid>("Grid", own.transform);
            own.sourceItem = TrainedItem(own.transform, "Item");
            own.sourceItem.gameObject.SetActive(false);
            var upgrade = ui.Find("PlayerUpgradePopup").GetComponent<PlayerUpgradePage>();
            upgrade.label_level = UiKit.Label(upgrade.transform, "Level");

            Common.CommanderDialog(ui);

            MapIcons(ui.Find("Main/MapPanel/Map"));
            Chests(ui, ui.Find("Main/MapPanel/Map/Chests"));
        }

        /// The popup's Upgrade button, hidden while its page reports the limit flag.
        static void UpgradeButton(Transform popup, string limitFlag)
        {
            Command(popup, "Upgrade", "Upgrade");
            var limit = popup.Find("Upgrade").gameObject.AddComponent<NguiVisibilityBinding>();
            limit.Path = limitFlag;
            limit.Inverted = true;
        }

        /// TrainingPage: the unit template, one grid a category under the scroll view, the arrows, and
        /// the list of units in training (each with its reduce button).
        static void Training(Transform popup)
        {
            var page = popup.GetComponent<TrainingPage>();
            var template = UiKit.Button(popup, "ItemTemplate");
            var item = template.AddComponent<TrainingMenuItem>();
            item.sprite_bg = UiKit.Sprite(template.transform, "Background");
            item.sprite_icon = UiKit.Sprite(template.transform, "Icon");
            item.label_level = UiKit.Label(template.transform, "Level");
            item.label_cost = UiKit.Label(template.transform, "Cost");
            template.SetActive(false);
            page.sourceTrainingItem = template;
            page.scrollView = UiKit.Add<UIScrollView>("Scroll", popup);
            page.soldierGrid = UiKit.Add<UIGrid>("Soldiers", page.scrollView.transform);
            page.armorGrid = UiKit.Add<UIGrid>("Armor", page.scrollView.transform);
            page.supportGrid = UiKit.Add<UIGrid>("Airforce", page.scrollView.transform);
            page.label_title = UiKit.Label(popup, "Title");
            page.label_trainHint = UiKit.Label(popup, "Hint");
            page.label_trainedUnit = UiKit.Label(popup, "TrainedTitle");
            page.rightBtn = UiKit.Button(popup, "Right", popup.gameObject, "MoveRight");
            page.leftBtn = UiKit.Button(popup, "Left", popup.gameObject, "MoveLeft");
            page.trainedTable = UiKit.Add<UITable>("Trained", popup);
            page.alreadyItems = new AlreadyTrainingItem[4];
            for (int i = 0; i < page.alreadyItems.Length; i++)
            {
                page.alreadyItems[i] = TrainedItem(page.trainedTable.transform, "Item" + (i + 1));
            }
        }

        /// A row of trained units (AlreadyTrainingItem) with its "Reduce" button.
        static AlreadyTrainingItem TrainedItem(Transform parent, string name)
        {
            var go = UiKit.Make(name, parent);
            var item = go.AddComponent<AlreadyTrainingItem>();
            item.sprite_bg = UiKit.Sprite(go.transform, "Background");
            item.sprite_unit = UiKit.Sprite(go.transform, "Unit");
            item.label_cnt = UiKit.Label(go.transform, "Count");
            item.label_lev = UiKit.Label(go.transform, "Level");
            item.shineSprite = UiKit.Make("Shine", go.transform);
            UiKit.Button(go.transform, "Reduce", go, "OnClickReduce");
            return item;
        }

        /// One icon a city under "MapIcons" (the headquarters "h", the factories "ARMOR" and "PLANE"
        /// and every city of the profile), with its operation buttons and, for a mission, its scout button.
        static void MapIcons(Transform map)
        {
            var icons = map.Find("MapIcons");
            var ids = new System.Collections.Generic.List<string> { "h", "ARMOR", "PLANE" };
            ids.AddRange(CityManager.inst.CityDataDic.Keys);
            foreach (string id in ids)
            {
                var icon = UiKit.Button(icons, id);
                var button = icon.AddComponent<MapButton>();
                button.operates = new CityOperate[System.Enum.GetValues(typeof(CityOperateType)).Length];
                for (int i = 0; i < button.operates.Length; i++)
                {
                    var operate = UiKit.Button(icon.transform, "Operate" + (i + 1)).AddComponent<CityOperate>();
                    operate.sprite_icon = UiKit.Sprite(operate.transform, "Icon");
                    operate.gameObject.SetActive(false);
                    button.operates[i] = operate;
                }
                // The star ScoutBtnManager shows and plays on a captured city ("Victory") or an
                // upgraded workshop (its default clip, a blank placeholder).
                var star = UiKit.Make("StarAnim", icon.transform);
                star.AddComponent<Animation>().clip = new AnimationClip("Star", 1f);
                UiKit.Sprite(star.transform, "Star", "Star");
                star.SetActive(false);
                if (id.Length > 1 && char.IsDigit(id[1]))
                {
                    button.scout = UiKit.Button(icon.transform, "Scout");
                    button.scout.AddComponent<ScoutButton>().cityId = id;
                }
            }
        }

        /// Each chest button runs its chest's OnChestClicked; PopButton floats the gold and iron up.
        static void Chests(Transform ui, Transform chests)
        {
            chests.gameObject.AddComponent<NguiRootContext>();
            var view = chests.GetComponent<Chests>();
            for (int i = 0; i < view.chests.Length; i++)
            {
                view.chests[i].AddComponent<NguiCommandBinding>().Path = "Chest" + (i + 1) + ".OnChestClicked";
                UiKit.Sprite(view.chests[i].transform, "Icon", "Chest");
            }

            var pop = UiKit.Make("PopButton", ui);
            var button = pop.AddComponent<PopButton>();
            button.uiCamera = view.uiCamera;
            button.mapCamera = view.mapCamera;
            var prefab = UiKit.Make("PopGoldAndIron", pop.transform);
            var floating = prefab.AddComponent<PopGoldAndIron>();
            floating.goldObj = UiKit.Sprite(prefab.transform, "Diamond", "Diamond").gameObject;
            floating.goldText = UiKit.Label(floating.goldObj.transform, "Text");
            floating.silverObj = UiKit.Sprite(prefab.transform, "Gold", "Gold").gameObject;
            floating.silverText = UiKit.Label(floating.silverObj.transform, "Text");
            floating.ironObj = UiKit.Sprite(prefab.transform, "Iron", "Iron").gameObject;
            floating.ironText = UiKit.Label(floating.ironObj.transform, "Text");
            floating.tweenPosition = prefab.AddComponent<TweenPosition>();
            floating.tweenPosition.duration = 1f;
            floating.tweenPosition.enabled = false;
            floating.playTween = prefab.AddComponent<UIPlayTween>();
            floating.playTween.tweenTarget = prefab;
            prefab.SetActive(false);
            button.prefab = prefab;
        }
    }
}
