/*
 * A city icon on the world map, named by its city id. A tap opens the city's operation buttons
 * (CityOperate) and closes those of any other city; moving the map closes them too. What a city
 * offers follows its type: every city shows its info; the headquarters and the factories can be
 * upgraded and train units; the headquarters and captured cities give gold or iron, which is
 * collected by noting the time in CollectionManager (sent with the next server call). The city's
 * ScoutButton, when it has one, is shown while the city's mission is open. After gold or iron is
 * collected it warns when the headquarters' storage can no longer hold what the player has.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapButton : MonoBehaviour
{
    public CityOperate[] operates;
    public GameObject scout;

    private List<CityOperateType> relations = new List<CityOperateType>();
    private bool isOpen = false;

    public string CityId
    {
        get { return gameObject.name; }
    }

    void Awake()
    {
        Messenger<string>.AddListener("MapButtonClick", OnMapButtonClick);
        Messenger.AddListener("ProfileUpdated", Refresh);
    }

    void OnDestroy()
    {
        Messenger<string>.RemoveListener("MapButtonClick", OnMapButtonClick);
        Messenger.RemoveListener("ProfileUpdated", Refresh);
    }

    void Start()
    {
        Refresh();
    }

    void OnClick()
    {
        bool open = !isOpen;
        Messenger<string>.Broadcast("MapButtonClick", gameObject.name);
        ShowOperates(open);
    }

    void OnMapButtonClick(string _name)
    {
        if (_name != gameObject.name)
        {
            ShowOperates(false);
        }
    }

    private void Refresh()
    {
        if (scout != null)
        {
            CityData city = MonoSingleton<CityManager>.inst.GetCityData(CityId);
            scout.SetActive(city != null && city.isOpen && city.active);
        }
        ShowOperates(isOpen);
    }

    private void ShowOperates(bool _open)
    {
        isOpen = _open;
        relations.Clear();
        CityType cityType = MonoSingleton<CityManager>.inst.CurrentCityType(CityId);
        relations.Add(CityOperateType.Info);
        if (cityType == CityType.Home || cityType == CityType.ArmorFactory || cityType == CityType.PlaneFactory)
        {
            relations.Add(CityOperateType.Upgrade);
            relations.Add(CityOperateType.Train);
        }
        LevelAndResource production = Production(cityType);
        if (production != null && production.secondPerGold > 0)
        {
            relations.Add(CityOperateType.CollectGold);
        }
        if (production != null && production.secondPerIron > 0)
        {
            relations.Add(CityOperateType.CollectIron);
        }
        for (int i = 0; i < operates.Length; i++)
        {
            bool shown = _open && i < relations.Count;
            operates[i].gameObject.SetActive(shown);
            if (shown)
            {
                operates[i].SetRelation(this, relations[i]);
            }
        }
    }

    /// <summary>
    /// The home produces at the headquarters level, a city only once captured, at its own level.
    /// </summary>
    private LevelAndResource Production(CityType _cityType)
    {
        if (_cityType == CityType.Home)
        {
            return BasicAttrManager.instance.GetLevelAndResourceStageData(_cityType, Headquarter.Inst.Level);
        }
        CityData city = MonoSingleton<CityManager>.inst.GetCityData(CityId);
        if (city == null || !city.cap)
        {
            return null;
        }
        return BasicAttrManager.instance.GetLevelAndResourceStageData(_cityType, city.lv);
    }

    public void Operate(CityOperateType _operateType)
    {
        PageController pages = PageController.inst;
        CityType cityType = MonoSingleton<CityManager>.inst.CurrentCityType(CityId);
        ShowOperates(false);
        switch (_operateType)
        {
            case CityOperateType.Info:
                PageController.SetFocusCity(cityType, CityId);
                pages.ClickCityInfo();
                if (CityInfoPageLogic.Exist())
                {
                    CityInfoPageLogic.inst.InitCityInfoPage(cityType, CityId);
                }
                break;
            case CityOperateType.Upgrade:
                if (cityType == CityType.Home)
                {
                    pages.ClickUpgradeHeadquarter();
                }
                else if (cityType == CityType.ArmorFactory)
                {
                    pages.ClickUpgradeArmorWorkshop();
                }
                else
                {
                    pages.ClickUpgradeAirforceWorkshop();
                }
                break;
            case CityOperateType.Train:
                if (cityType == CityType.Home)
                {
                    pages.ClickTrainingSoldier();
                }
                else if (cityType == CityType.ArmorFactory)
                {
                    pages.ClickTrainingArmor();
                }
                else
                {
                    pages.ClickTrainingAirforce();
                }
                break;
            case CityOperateType.CollectGold:
            case CityOperateType.CollectIron:
                MonoSingleton<CollectionManager>.inst.collectState[CityId] = ServersTime.Inst.ServerTime;
                break;
        }
    }

    public static void CheckStorageAfterCollect(int _gold, int _iron)
    {
        LanguageManager lm = MonoSingleton<LanguageManager>.inst;
        if (_gold > 0 && Player.Instance.Silver > Headquarter.Inst.GetCapacity(Treasure.Gold))
        {
            TxtMsgPage.PopTxtMsg(lm.GetText("StorageFull", lm.GetText("Gold")));
        }
        if (_iron > 0 && Player.Instance.Iron > Headquarter.Inst.GetCapacity(Treasure.Iron))
        {
            TxtMsgPage.PopTxtMsg(lm.GetText("StorageFull", lm.GetText("Iron")));
        }
    }
}
