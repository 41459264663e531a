/*
 * Listens for the "MainPanelFocusUnits" message from Awake until OnDestroy and hands each unit
 * code it receives to BindUnit. Removing the listener in OnDestroy keeps the messenger from
 * calling a handler on a destroyed object.
 */
using UnityEngine;

public class ArmyInfoUI : MonoBehaviour
{

    public EZGUI.SpriteText armyNameText;
    public PackedSprite rankSpr;

    public EZGUI.SpriteText[] txt_attrValue;
    public PackedSprite[] ps_attrIcon;
    public EZGUI.UIProgressBar[] proBar_withTech;
    public EZGUI.UIProgressBar[] proBar_noTech;

    public Color normalColor = new Color(1F, 1F, 1F, 1F);
    public Color specialColor = new Color(0F, 196F / 255F, 1F / 255F, 1F);

    void Awake()
    {
        Messenger<string>.AddListener("MainPanelFocusUnits", OnMainPanelFocusUnits);
    }
    void OnDestroy()
    {
        Messenger<string>.RemoveListener("MainPanelFocusUnits", OnMainPanelFocusUnits);
    }

    void BindUnit(string armyCode)
    {

    }

    public void UpdateCapacityUI(int capacity, bool isFull)
    {

    }

    #region Event Handle
    /// <summary>
    /// Runs once for every "MainPanelFocusUnits" message while this object exists.
    /// </summary>
    void OnMainPanelFocusUnits(string _unitCode)
    {
        BindUnit(_unitCode);
    }
    #endregion
}
