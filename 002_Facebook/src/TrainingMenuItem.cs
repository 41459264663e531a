/*
 * One unit on the training page: its icon, background by kind of unit, level and training cost.
 * A tap asks the training page to train one more of it.
 */
using UnityEngine;

public class TrainingMenuItem : MonoBehaviour
{
    public const string normalUnitBG = "UnitBg";
    public const string supportUnitBG = "SupportUnitBg";
    public const string unitDarkBgName = "UnitDarkBg";

    public UISprite sprite_icon;
    public UISprite sprite_bg;
    public UILabel label_level;
    public UILabel label_cost;

    private string unitCode;
    public string UnitCode { get { return unitCode; } }

    public void BindUnit(string _unitCode)
    {
        unitCode = _unitCode;
        Refresh();
    }

    /// <summary>
    /// Level and cost follow unit upgrades while the page is up.
    /// </summary>
    void OnEnable()
    {
        if (!string.IsNullOrEmpty(unitCode))
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        sprite_icon.spriteName = GUIDataManager.Inst.GetUnitIcon(unitCode);
        bool isSupport = BasicAttrManager.instance.GetUnitCategory(unitCode) == ArmyCategory.AIRFORCE;
        sprite_bg.spriteName = isSupport ? supportUnitBG : normalUnitBG;
        int level = UnitLevelManager.Inst.GetUnitLevel(unitCode);
        label_level.text = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + level;
        label_cost.text = BasicAttrManager.instance.GetUnitTrainingCost(unitCode, level).gold.ToString();
    }

    void OnClick()
    {
        Messenger<string>.Broadcast("TryToTrainUnit", unitCode);
    }
}
