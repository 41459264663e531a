// Level2: the main menu (MainPageLogic with the unit carousel, PlayButton, the world map) and every
// popup PageController opens. Later parts add their popups' insides in their own files through the
// partial methods below (each finds its popup with Util.FindMenuGameObject or ui.Find).
using System.Collections.Generic;
using UnityEngine;

namespace Launcher
{
    public static partial class Level2Scene
    {
        static partial void MenuJobs(Transform ui);
        static partial void ShopPopups(Transform ui);
        static partial void SocialPopups(Transform ui);
        static partial void PvpPopups(Transform ui);
        static partial void Extras(Transform ui);

        public static void Build()
        {
            var root = UiKit.Root("UI");
            var ui = root.transform;
            var pages = Common.Pages(ui);
            UiKit.Make("LoadingUtil", ui).AddComponent<LoadingUtil>();
            // The battle's commander (with its FightingManager) that a mission start needs; it stays.
            new GameObject("PlayerCommander2D").AddComponent<PlayerCommander2D>();

            // "Main": the main page's root context (RootMain: MainPage, Player) over the menu and the map.
            var main = UiKit.Make("Main", ui);
            main.AddComponent<NguiRootContext>();
            var logic = main.AddComponent<MainPageLogic>();
            logic.View = main.GetComponent<NguiRootContext>();
            logic.pushUnitColor = Color.yellow;
            var menu = UiKit.Make("MainPanel", main.transform);
            var map = UiKit.Make("MapPanel", main.transform);

            // The carousel: one grid a category under a scroll view; the soldiers show first.
            var units = UiKit.Make("Units", menu.transform);
            units.AddComponent<UIPanel>();
            units.AddComponent<UIScrollView>();
            var soldiers = Carousel(root, units.transform, "Soldiers", ArmyCategory.SOLDIERS);
            var armor = Carousel(root, units.transform, "Armor", ArmyCategory.ARMOR);
            var airforce = Carousel(root, units.transform, "Airforce", ArmyCategory.AIRFORCE);
            armor.SetActive(false);
            airforce.SetActive(false);
            UiKit.Button(menu.transform, "LeftButton", main, "LeftBtnOnClick");
            UiKit.Button(menu.transform, "RightButton", main, "RightBtnOnClick");

            // PlayButton opens the map; Back returns to the menu with the last category
            // (ArmyCategoryToggle sets the first object Back activates). Each also runs its
            // MainPage command.
            var play = UiKit.Button(menu.transform, "PlayButton");
            Toggle(play, new[] { map }, new[] { menu });
            play.AddComponent<NguiCommandBinding>().Path = "MainPage.ClickPlay";
            pages.playButton = play;
            var back = UiKit.Button(map.transform, "Back");
            var backObjects = Toggle(back, new[] { soldiers, menu }, new[] { map });
            back.AddComponent<NguiCommandBinding>().Path = "MainPage.ClickBack";
            Tab(menu.transform, "SoldierTab", soldiers, new[] { armor, airforce }, backObjects, "MainPage.OnClickSoldier");
            Tab(menu.transform, "ArmorTab", armor, new[] { soldiers, airforce }, backObjects, "MainPage.OnClickArmor");
            Tab(menu.transform, "AirforceTab", airforce, new[] { soldiers, armor }, backObjects, "MainPage.OnClickSupport");

            // The world map: MapController moves its own transform ("MapIcons/<city>" below it)
            // under the map camera; the chests sit on it.
            var mapCamera = UiKit.Make("MapCamera", map.transform);
            mapCamera.layer = LayerMask.NameToLayer("Map");
            var camera = mapCamera.AddComponent<Camera>();
            camera.orthographic = true;
            camera.cullingMask = 1 << LayerMask.NameToLayer("Map");
            var world = UiKit.Make("Map", map.transform);
            world.layer = mapCamera.layer;
            var texture = UiKit.Add<UITexture>("MapTexture", world.transform);
            texture.width = 2048;
            texture.height = 1536;
            var icons = UiKit.Make("MapIcons", world.transform);
            var controller = world.AddComponent<MapController>();
            controller.mapCamera = camera;
            controller.uiCamera = ui.GetComponentInChildren<Camera>();
            controller.root = root;
            controller.mapTexture = texture;
            controller.map = world.transform;
            controller.focusObject = icons.transform;
            var chestsObject = UiKit.Make("Chests", world.transform);
            var chests = chestsObject.AddComponent<Chests>();
            chests.uiCamera = controller.uiCamera;
            chests.mapCamera = camera;
            for (int i = 0; i < chests.chests.Length; i++) chests.chests[i] = UiKit.Button(chestsObject.transform, "Chest" + (i + 1));
            map.SetActive(false);

            UiKit.Add<TreasureDialog>("TreasureDialog", ui);
            Common.TxtMsg(ui);
            Common.AlertPopup(ui);
            Common.MessageBox(ui);
            Popups(ui, pages);

            MenuJobs(ui);
            ShopPopups(ui);
            SocialPopups(ui);
            PvpPopups(ui);
            Extras(ui);
        }

        /// A category grid of unit models (children named by unit code), centred by OnCenterObject.
        static GameObject Carousel(UIRoot root, Transform parent, string name, ArmyCategory category)
        {
            var go = UiKit.Make(name, parent);
            var grid = go.AddComponent<UISortedGrid>();
            grid.list = new List<GameObject>();
            var center = go.AddComponent<UICenterOnChild>();
            go.AddComponent<OnCenterObject>();
            var models = go.AddComponent<LoadModels>();
            models.root = root;
            models.grid = grid;
            models.center = center;
            models.category = category;
            return go;
        }

        static UIButtonGameObjects Toggle(GameObject button, GameObject[] activate, GameObject[] deactivate)
        {
            var toggle = button.AddComponent<UIButtonGameObjects>();
            toggle.activate = new List<GameObject>(activate);
            toggle.deactivate = new List<GameObject>(deactivate);
            return toggle;
        }

        static void Tab(Transform parent, string name, GameObject grid, GameObject[] others, UIButtonGameObjects back, string command)
        {
            var tab = UiKit.Button(parent, name);
            Toggle(tab, new[] { grid }, others);
            tab.AddComponent<NguiCommandBinding>().Path = command;
            var category = tab.AddComponent<ArmyCategoryToggle>();
            category.bgo = back;
            category.go = grid;
        }

        /// Every popup PageController opens, with its logic component (and root context where the
        /// logic binds one); empty until the part that uses it fills it in.
        static void Popups(Transform ui, PageController pages)
        {
            Popup<UnitUpgradeContext>(ui, "UnitPopup", false);
            Popup<ConstructionPage>(ui, "WorkshopUpgradePopup", false);
            Popup<OwnUnitsPage>(ui, "OwnUnitsPopup", false);
            Popup<PlayerUpgradePage>(ui, "PlayerUpgradePopup", false);
            pages.trainingPop = Popup<TrainingPage>(ui, "TrainingPopup", false).GetComponent<PageTween>();
            Popup<AchievementPageLogic>(ui, "AchievementPopup", true);
            Popup<SettingPageLogic>(ui, "SettingPopup", true);
            Popup<ProfilePageLogic>(ui, "ProfilePopup", true);
            Popup<ChangeNamePageLogic>(ui, "ChangeNamePopup", true);
            Popup<LeaderboardPageLogic>(ui, "LeaderboardPopup", true);
            Popup<LoginOrRegisterPageLogic>(ui, "LoginOrRegisterPopup", true);
            Popup<VSRatingPageLogic>(ui, "VSRatingPopup", true);
            var pvpAlert = Popup<PvpAlertPopupLogic>(ui, "PvpAlertPopup", true);
            pvpAlert.View = pvpAlert.GetComponent<NguiRootContext>();
            var matching = Popup<PvpPageLogic>(ui, "PvpMatchingPopup", true);
            matching.View = matching.GetComponent<NguiRootContext>();
            pages.pvpMatchingPop = matching.GetComponent<PageTween>();
            Popup<ShopPageLogic>(ui, "ShopPopup", true);
            Popup<PushUnitPageLogic>(ui, "PushUnitPopup", true);
            Popup<PushPackPageLogic>(ui, "PushPackPopup", true);
            Popup<PushPackPageLogic>(ui, "PushPackDiamondPopup", true);
            var extra = Popup<ExtraRewardLogic>(ui, "ExtraRewardPopup", true);
            extra.View = extra.GetComponent<NguiRootContext>();
            UiKit.Popup(ui, "DailyBounsPopup");
            var unlock = UiKit.Make("AchievementUnlock", ui);
            unlock.AddComponent<AchievementUnlock>();
            unlock.SetActive(false);
        }

        static T Popup<T>(Transform ui, string name, bool withView) where T : Component
        {
            var popup = UiKit.Popup(ui, name);
            if (withView) popup.AddComponent<NguiRootContext>();
            return popup.AddComponent<T>();
        }
    }
}
