/*
 * Second scene. It binds a RootLevel1 context, which holds the country and loading models, to the
 * NGUI root view, shows the loading screen and asks the server for user data. The first
 * "ProfileUpdated" broadcast decides whether to switch on the tutorial and then loads Level2
 * asynchronously, feeding the load's progress to the loading bar.
 */
using UnityEngine;
using System.Collections;

public class Level1 : MonoBehaviour
{
    public NguiRootContext View;
    public RootLevel1 root;
    public CountryModel countryModel = new CountryModel();
    public LoadingModel loadingModel = new LoadingModel();
    private bool isLoading = false;

    void Awake()
    {
        if (View == null)
        {
            View = this.GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            return;
        }
    
        root = new RootLevel1(countryModel, loadingModel);
        View.SetContext(root);
    }

    void OnEnable()
    {
        Messenger.AddListener("ProfileUpdated", ProfileUpdated);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("ProfileUpdated", ProfileUpdated);
    }


    void Start()
    {
        loadingModel.LoadingText = LanguageManager.inst.GetText("UpdatingProfile");
        loadingModel.LoadingProgress = 0.1f;
        loadingModel.LoadingTip = Util.GetLoadingTip();
        loadingModel.VersionText = GameController.Instance.Config.current_game_build_version;
        UserWWWService.inst.RPC("getUserData");
    }

    void ProfileUpdated()
    {
        // The flag lets only the first ProfileUpdated start a load; later broadcasts are ignored.
        if (!isLoading)
        {
            isLoading = true;
            StartTutorialOrNot();
            StartCoroutine(LoadLevel());
        }
    }

    IEnumerator LoadLevel()
    {
        loadingModel.LoadingText = LanguageManager.inst.GetText("Loading");
        AsyncOperation asyn = Application.LoadLevelAsync("Level2");
        while (!asyn.isDone)
        {
            // Progress stays at or above the 0.1 set in Start, so the bar doesn't move backwards
            // when loading begins.
            loadingModel.LoadingProgress = Mathf.Clamp(asyn.progress, 0.1f, 1.0f);
            yield return null;
        }
    }

    private void StartTutorialOrNot()
    {
        if (!PersistentDataHelper.IsTriedTutorial() && AirforceWorkshop.Inst.Level == 0 && CityManager.inst.CityDataDic["g1"].isOpen)
        {
            //资源 钻石
            int need_diamond = 0;
            int need_gold = 0;
            int need_iron = 0;

            string unitE1 = Player.Instance.UnitHeadCode + "E1";
            string unitF1 = Player.Instance.UnitHeadCode + "F1";

            int unitE1Level = UnitLevelManager.Inst.GetUnitLevel(unitE1);
            int unitF1Level = UnitLevelManager.Inst.GetUnitLevel(unitF1);

            // At E1 level 1 the E1 training cost is taken at level 2; at any other level it uses
            // the current level.
            int unitE1UpgradeLevel = unitE1Level == 1 ? 2 : unitE1Level;

            UnitUpgradeCost upgradeE1Cost = BasicAttrManager.instance.GetUnitUpgradeCost(unitE1, 1);
            UnitTrainingCost trainingE1Cost = BasicAttrManager.instance.GetUnitTrainingCost(unitE1, unitE1UpgradeLevel);
            UnitTrainingCost trainingF1 = BasicAttrManager.instance.GetUnitTrainingCost(unitF1, unitF1Level);

            WorkshopStageData upgradeF1WorkshopCost = BasicAttrManager.instance.GetAirforceWorkshopStageData(AirforceWorkshop.Inst.Level);

            // With upgrade gold 100, E1 training gold 20 and F1 training gold 50, this gives 100 +
            // 5 * 20 + 50 = 250 before the workshop cost is added.
            need_gold += upgradeE1Cost.gold + trainingE1Cost.gold * 5 + trainingF1.gold * 1;
            need_iron += upgradeE1Cost.iron;
            if (AirforceWorkshop.Inst.Level == 0)
            {
                need_gold += upgradeF1WorkshopCost.upgradeNeedGold;
                need_iron += upgradeF1WorkshopCost.upgradeNeedIron;
            }


            if (unitE1Level == 1)
            {
                need_diamond += Util.SccondToDiamond(upgradeE1Cost.time);
            }


            // Diamonds are checked against Player Gold, gold against Silver and iron against Iron,
            // the same mapping Chest uses. The try is recorded only when the tutorial starts, so a
            // player who can't afford it is checked again the next time this runs.
            if (need_diamond <= Player.Instance.Gold && need_gold <= Player.Instance.Silver && need_iron <= Player.Instance.Iron)
            {
                TutorialMgr.Inst.SetWork(true);
                PersistentDataHelper.RecordTryTutorial();
            }
        }
    }
}
