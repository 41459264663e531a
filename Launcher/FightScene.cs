// The battle: FightUIScene (the battle UI, its loader and clock) and the battlefield scenes that
// BattleSceneLoader adds (g1, SingleMission, NetMission, a boss mission's own id), with the
// project's real components; art is a blank placeholder.
using UnityEngine;

namespace Launcher
{
    /// <summary>
    /// Register maps scene names to these builders. Each builder creates GameObjects, adds the
    /// project's components and fills their fields in code, so whatever a field is set to here is
    /// what that component starts with.
    /// </summary>
    public static class FightScene
    {
        /// <summary>
        /// Each of these ids gets a battlefield with a capture point; every other battle scene
        /// below gets one without.
        /// </summary>
        static readonly string[] BossMissions = { "b1", "b2", "b3", "b4", "b5", "b6", "b7" };

        public static void Register()
        {
            // Prefabs.Register runs before any scene builder is mapped, on each call to Register.
            Prefabs.Register();
            EngineHost.RegisterScene(LoadingUtil.FIGHT_UI_SCENE, Build);
            // g1, SingleMission and the online scene build the same field; the mission's own data
            // is read inside Battlefield, not from the scene name.
            EngineHost.RegisterScene("g1", () => Battlefield(false));
            EngineHost.RegisterScene("SingleMission", () => Battlefield(false));
            EngineHost.RegisterScene(LoadingUtil.ONLINE_SCENE, () => Battlefield(false));
            // The lambda ignores the loop variable, so every boss id gets the same builder. Which
            // boss is fought comes from CityManager's current mission when the scene is built.
            foreach (string mission in BossMissions) EngineHost.RegisterScene(mission, () => Battlefield(true));
        }

        /// FightUIScene: preview, battle panel with the build bar, retreat, the end pages.
        public static void Build()
        {
            var root = UiKit.Root("FightUI");
            var uiCamera = root.transform.Find("Camera");
            // The rename happens before Common.Pages is called, so the mask setup finds a camera
            // named UICamera below the root.
            uiCamera.name = "UICamera";
            uiCamera.GetComponent<Camera>().orthographicSize = 1f;
            Transform ui = root.transform;
            UiKit.Make("LoadingUtil", ui).AddComponent<LoadingUtil>();
            UiKit.Make("BattleSceneLoader", ui).AddComponent<BattleSceneLoader>();
            UiKit.Make("FightTimeKeeper", ui).AddComponent<FightTimeKeeper>();
            var pages = Common.Pages(ui);
            // These overwrite the Masks that Common.Pages took from each popup's "Button" child.
            // Index 0 needs at least one Mask under the popup; MaskPopup adds exactly one, so both
            // lookups give the same component. The true argument includes inactive children, so
            // the Mask is found even while its popup is hidden.
            pages.first = pages.firstMask.GetComponentsInChildren<Mask>(true)[0];
            pages.second = pages.secondMask.GetComponentsInChildren<Mask>(true)[0];
            Common.TxtMsg(ui);
            Common.AlertPopup(ui);
            Common.MessageBox(ui);

            var inGame = UiKit.Make("InGameUI", ui);
            // The NguiRootContext is added first so that InGameUI.View can be bound to it on the
            // next lines. The same order is used for every popup with a logic component below.
            inGame.AddComponent<NguiRootContext>();
            var logic = inGame.AddComponent<InGameUI>();
            logic.View = inGame.GetComponent<NguiRootContext>();
            logic.enemyNameLabel = UiKit.Label(inGame.transform, "EnemyName");
            // The flag is a child of the enemy name label, so it moves and hides with that label.
            logic.flagSprite = UiKit.Sprite(logic.enemyNameLabel.transform, "Flag");

            // An online battle skips the preview: InGameUI.Start attacks at once through the panel,
            // which must be awake (active, scaled to nothing) to hear LoadingCompleted.
            bool online = CityManager.inst.GetCurrentMissionBriefInfo().cityType == CityType.PVP;
            // For a PVP mission, online is true and the preview is built active but scaled to
            // nothing. For any other city type, the preview is built the default way and is shown
            // later by its tween.
            var preview = UiKit.Popup(inGame.transform, "PreviewPanel", online);
            logic.previewPanelTween = preview.GetComponent<UIPlayTween>();
            var previewLogic = preview.AddComponent<GamePreviewPanel>();
            previewLogic.unitInfoPrefab = UnitInfo(ui);
            // These buttons send their messages to the preview object itself, which carries
            // GamePreviewPanel. Retreat, Confirm and Cancel below send theirs to InGameUI.
            UiKit.Button(preview.transform, "Attack", preview, "OnClick_Attack");
            UiKit.Button(preview.transform, "Map", preview, "OnClick_Map");

            var battle = UiKit.Popup(inGame.transform, "BattlePanel");
            logic.inBattlePanelTween = battle.GetComponent<UIPlayTween>();
            UiKit.Button(battle.transform, "Retreat", inGame, "OnClick_Retreat");
            BuildBar(battle.transform);

            var retreat = UiKit.Popup(inGame.transform, "ConfirmRetreat");
            logic.confirmRetreatTween = retreat.GetComponent<UIPlayTween>();
            UiKit.Label(retreat.transform, "Question", "Retreat?");
            UiKit.Button(retreat.transform, "Confirm", inGame, "Confirm_Retreat");
            UiKit.Button(retreat.transform, "Cancel", inGame, "Cancel_Retreat");

            // The pages are passed in so that GameEnd can register the extra reward popup with
            // PageController.
            GameEnd(ui, pages);

            var readyGo = UiKit.Make("ReadyGoDialog", ui);
            var ready = readyGo.AddComponent<ReadyGoDialog>();
            ready.panel = UiKit.Make("Panel", readyGo.transform);
            ready.label = UiKit.Label(ready.panel.transform, "Label");

            Common.CommanderDialog(ui);
        }

        /// The unit info panel the preview copies (parked out of sight).
        static GameObject UnitInfo(Transform ui)
        {
            var info = UiKit.Make("UnitInfo", ui);
            // At y 5000 the template sits outside the UI camera's view; the preview uses copies of
            // it, not this object.
            info.transform.position = new Vector3(0, 5000, 0);
            var panel = info.AddComponent<UnitInfoPanel>();
            panel.unitNameLabel = UiKit.Label(info.transform, "Name");
            panel.lvLabel = UiKit.Label(info.transform, "Level");
            panel.attackLabel = UiKit.Label(info.transform, "AttackName");
            panel.hpLabel = UiKit.Label(info.transform, "HpName");
            panel.distanceLabel = UiKit.Label(info.transform, "RangeName");
            panel.attackVal = UiKit.Label(info.transform, "Attack");
            panel.hpVal = UiKit.Label(info.transform, "Hp");
            panel.distanceVal = UiKit.Label(info.transform, "Range");
            return info;
        }

        /// The bar of deployable units: one BuildItem per unit the player takes to battle.
        static void BuildBar(Transform parent)
        {
            var bar = UiKit.Make("BuildBar", parent);
            var control = bar.AddComponent<BuildBarControl>();
            control.panel = bar.AddComponent<UIPanel>();
            control.spriteBg = UiKit.Sprite(bar.transform, "Background", "BuildBarBg");
            var grid = UiKit.Add<UIGrid>("Grid", bar.transform);
            // A cell width of 100 spaces the copied BuildItems 100 units apart along the grid.
            grid.cellWidth = 100;
            control.grid = grid;

            var item = UiKit.Button(bar.transform, "Item");
            var buildItem = item.AddComponent<BuildItem>();
            buildItem.sprite_bg = UiKit.Sprite(item.transform, "Bg");
            buildItem.sprite_icon = UiKit.Sprite(item.transform, "Icon");
            buildItem.sprite_focus = UiKit.Sprite(item.transform, "Focus", "Focus");
            buildItem.label_sum = UiKit.Label(item.transform, "Sum");
            buildItem.label_level = UiKit.Label(item.transform, "Level");
            // The template item is deactivated so it never shows in the bar itself.
            // BuildBarControl receives it as sourceItemObj to make the per-unit items.
            item.SetActive(false);
            control.sourceItemObj = item;

            var itemDialog = UiKit.Make("BuildItemDialog", bar.transform);
            var stats = itemDialog.AddComponent<BuildItemDialog>();
            stats.leftDialog = UiKit.Make("Left", itemDialog.transform);
            stats.rightDialog = UiKit.Make("Right", itemDialog.transform);
            control.buidItemDialog = stats;
        }

        /// The end of the battle: the result title, the reward page and the extra reward popup.
        static void GameEnd(Transform ui, PageController pages)
        {
            var end = UiKit.Make("GameEnd", ui);
            var controller = end.AddComponent<GameEndController>();
            // Title colours by result: yellow for a win, red for a loss, white for a tie.
            controller.titleColor_win = Color.yellow;
            controller.titleColor_lose = Color.red;
            controller.titleColor_tie = Color.white;

            // The true argument works as it does for the MessageBox: the popup is active but
            // scaled to nothing, so its components wake when the scene is built, not when it first
            // shows. GameReward and ExtraRewardPopup are built the same way.
            var before = UiKit.Popup(end.transform, "BeforeEnd", true);
            before.AddComponent<NguiRootContext>();
            var beforeLogic = before.AddComponent<BeforeEndLogic>();
            beforeLogic.View = before.GetComponent<NguiRootContext>();
            beforeLogic.title = UiKit.Label(before.transform, "Title").gameObject;
            beforeLogic.tweenScale = before.GetComponent<TweenScale>();
            // Every end-page tween is given Vector3.one, the full scale of the element it grows.
            beforeLogic.titleTween = UiKit.Tween(before.transform, "Conditions", Vector3.one);
            beforeLogic.smallSpritePlayTween = UiKit.Tween(before.transform, "SmallSprite", Vector3.one);
            beforeLogic.starTweens = new[] { UiKit.Tween(before.transform, "Star1", Vector3.one), UiKit.Tween(before.transform, "Star2", Vector3.one), UiKit.Tween(before.transform, "Star3", Vector3.one) };
            beforeLogic.winStar = UiKit.Make("WinStar", before.transform).AddComponent<ParticleSystem>();
            controller.beforeEndLogic = beforeLogic;

            var reward = UiKit.Popup(end.transform, "GameReward", true);
            reward.AddComponent<NguiRootContext>();
            var rewardLogic = reward.AddComponent<GameRewardUI>();
            rewardLogic.View = reward.GetComponent<NguiRootContext>();
            rewardLogic.uiPlayTween = reward.GetComponent<UIPlayTween>();
            // The casualty cell the grid copies: blank until Init fills a copy; the sun marks a push unit.
            var lost = UiKit.Make("LostUnit", reward.transform).AddComponent<CasualtiesUnit>();
            lost.spr_army = UiKit.Sprite(lost.transform, "Army");
            lost.lb_count = UiKit.Label(lost.transform, "Count");
            lost.lb_level = UiKit.Label(lost.transform, "Level");
            lost.sun = UiKit.Sprite(lost.transform, "Sun", "Sun").gameObject;
            // The sun starts hidden in the template; each copy turns it on only for a push unit.
            lost.sun.SetActive(false);
            rewardLogic.lostUnitPrefab = lost.gameObject;
            rewardLogic.lostGrid = UiKit.Add<UIGrid>("LostGrid", reward.transform);
            rewardLogic.infoGrid = UiKit.Add<UIGrid>("InfoGrid", reward.transform);
            // VsPoint is parented under the info grid, so the grid lays it out with the other info
            // rows.
            rewardLogic.vsPointInfo = UiKit.Make("VsPoint", rewardLogic.infoGrid.transform);
            rewardLogic.timeStar = UiKit.Make("TimeStar", reward.transform).AddComponent<ParticleSystem>();
            rewardLogic.xpStar = UiKit.Make("XpStar", reward.transform).AddComponent<ParticleSystem>();
            rewardLogic.goldStar = UiKit.Make("GoldStar", reward.transform).AddComponent<ParticleSystem>();
            rewardLogic.ironStar = UiKit.Make("IronStar", reward.transform).AddComponent<ParticleSystem>();
            rewardLogic.vsPointStar = UiKit.Make("VsPointStar", reward.transform).AddComponent<ParticleSystem>();
            rewardLogic.timeTween = UiKit.Tween(reward.transform, "TimeTween", Vector3.one);
            rewardLogic.xpTween = UiKit.Tween(reward.transform, "XpTween", Vector3.one);
            rewardLogic.goldTween = UiKit.Tween(reward.transform, "GoldTween", Vector3.one);
            rewardLogic.ironTween = UiKit.Tween(reward.transform, "IronTween", Vector3.one);
            rewardLogic.vsPointTween = UiKit.Tween(reward.transform, "VsPointTween", Vector3.one);
            UiKit.Button(reward.transform, "Map", reward, "OnClick_Map");
            controller.gameRewardUI = rewardLogic;

            // Unlike the other end pages, this popup hangs from the UI root, not from GameEnd.
            var extra = UiKit.Popup(ui, "ExtraRewardPopup", true);
            extra.AddComponent<NguiRootContext>();
            var extraLogic = extra.AddComponent<ExtraRewardLogic>();
            extraLogic.View = extra.GetComponent<NguiRootContext>();
            controller.extraRewardLogic = extraLogic;
            pages.extraRewardPop = extra.GetComponent<PageTween>();
        }

        /// A battlefield: the mission's config, the two born points, the road, the camera, the
        /// environment, the enemy commander, the drag and swipe orders; a boss field has a capture
        /// point in the middle.
        static void Battlefield(bool withCapturePoint)
        {
            // The mission is read once, when the field is built; the config keeps copies of its id
            // and level.
            MissionBriefInfo mission = CityManager.inst.GetCurrentMissionBriefInfo();
            var config = new GameObject("BattleUnitsConfig").AddComponent<BattleUnitsConfig>();
            config.missionId = mission.missionID;
            config.missionLevel = mission.missionLevel;

            // The born points mirror each other at x -1000 and x 1000, both at y -100. The left
            // point belongs to BattleSite.Left.
            BornPoint("BornPoint_left", BattleSite.Left, -1000f);
            BornPoint("BornPoint_right", BattleSite.Right, 1000f);

            var road = new GameObject("RoadManager");
            var roads = road.AddComponent<RoadManager>();
            roads.roadUp = UiKit.Make("RoadUp", road.transform).transform;
            roads.roadBottom = UiKit.Make("RoadBottom", road.transform).transform;

            var mover = new GameObject("CameraMover");
            var cameraObject = UiKit.Make("Main Camera", mover.transform);
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            // An orthographic size of 384 shows 768 world units from the bottom of the view to the
            // top.
            camera.orthographicSize = 384f;
            cameraObject.AddComponent<InGameCameraControl>();

            var environment = new GameObject("EnvironmentBuilder").AddComponent<EnvironmentBuilder>();
            // The environment kind is set before Build runs.
            environment.environment = EnvironmentBuilder.Environment.Country;
            environment.Build();

            if (withCapturePoint) CapturePoint();

            new GameObject("OppositeCommander2D").AddComponent<OppositeCommander2D>();
            // SelectManager is given the battlefield camera, not the UI camera, for turning
            // touches into positions on the field.
            new GameObject("SelectManager").AddComponent<SelectManager>().gameCam = camera;
            new GameObject("BattlefieldSwipeRecognizer").AddComponent<BattlefieldSwipeRecognizer>();
        }

        static void BornPoint(string name, BattleSite site, float x)
        {
            var point = new GameObject(name);
            point.transform.position = new Vector3(x, -100f, 0f);
            // Inside this class, the name BornPoint refers to the method above, so global:: is
            // needed to reach the component type.
            point.AddComponent<global::BornPoint>().battleSite = site;
        }

        /// MiddleBornPoint: an idle soldier standing there builds the side's stronghold.
        static void CapturePoint()
        {
            var go = new GameObject("MiddleBornPoint");
            go.tag = "MiddleBornPoint";
            // The capture point stands at x 0, halfway between the born points at -1000 and 1000,
            // on the same y of -100.
            go.transform.position = new Vector3(0f, -100f, 0f);
            var point = go.AddComponent<MiddleBornPoint>();
            var twinkle = UiKit.Make("Twinkle", go.transform);
            // PackedSprite must be added before TwinkleSprite. TwinkleSprite.Awake reads the
            // PackedSprite on its own object and hides it, and it would find none if the order
            // were reversed.
            twinkle.AddComponent<PackedSprite>();
            point.twinkleSprite = twinkle.AddComponent<TwinkleSprite>();
            point.coverSprite = UiKit.Make("Cover", go.transform).AddComponent<PackedSprite>();
            point.captureSmoke = UiKit.Make("CaptureSmoke", go.transform).AddComponent<PackedSprite>();
            var area = go.AddComponent<BoxCollider>();
            // As a trigger, the 340 by 120 by 100 box lets units walk through it while their
            // overlap with the point is still reported.
            area.isTrigger = true;
            area.size = new Vector3(340f, 120f, 100f);
            var bar = UiKit.Make("BuildBar", go.transform);
            point.mbb = bar.AddComponent<MiddleBornBuildBar>();
            // The stronghold's build progress is drawn with an EZGUI progress bar, with a
            // PackedSprite behind it.
            point.mbb.bar = UiKit.Make("Bar", bar.transform).AddComponent<EZGUI.UIProgressBar>();
            point.mbb.backPs = UiKit.Make("Back", bar.transform).AddComponent<PackedSprite>();
            var prompt = UiKit.Make("Prompt", go.transform);
            point.promt = prompt.AddComponent<MiddleBornPrompt>();
            point.promt.ps = prompt.AddComponent<PackedSprite>();
            point.promt.text = UiKit.Label(prompt.transform, "Text");
        }
    }
}
