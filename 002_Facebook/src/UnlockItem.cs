/*
 * UnlockItemData carries one unlock entry. UnlockItem.Unlock turns an entry into a title and an
 * icon. Unit entries get the player's country head code prepared before the icon lookup. Other
 * entries, such as the workshop names from UnlockItemGrid, use their code directly.
 */
using UnityEngine;

public class UnlockItemData
{
    public bool isNew;
    public bool isUnit;
    public int level;
    public string code;
    public UnlockItemData(bool isNew, bool isUnit, int level, string code)
    {
        this.isNew = isNew;
        this.isUnit = isUnit;
        this.level = level;
        this.code = code;
    }
}

public class UnlockItem : MonoBehaviour
{
    public UILabel label_title;
    public UISprite sprite_icon;


    public void Unlock(UnlockItemData _data)
    {
        if (_data.isNew)
        {
            label_title.text = LanguageManager.inst.GetText("New");
        }
        else
        {
            // Level 5, for example, produces the localized "Lv." text followed by "5".
            label_title.text = LanguageManager.inst.GetText("Lv.") + _data.level;
        }
        if (_data.isUnit)
        {
            // Unit entries hold short codes, and the full code is built by prefixing the country
            // head code.
            string unitCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.PlayerCountry) + _data.code;
            sprite_icon.spriteName = GUIDataManager.Inst.GetUnitIcon(unitCode);
        }
        else
        {
            sprite_icon.spriteName = GUIDataManager.Inst.GetUnitIcon(_data.code);
        }
    }
}
