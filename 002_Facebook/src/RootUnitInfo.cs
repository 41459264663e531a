/*
 * Bindable root context for the unit info page. It wraps a UnitInfoModel and adds bindable
 * InfoText and BackVisiby values.
 */
using UnityEngine;
using EZData;
using MyDebug;

public class RootUnitInfo : Context
{
    public RootUnitInfo(UnitInfoModel unitInfo)
    {
        UnitInfo = unitInfo;
    }
    public UnitInfoModel UnitInfo { get; set; }

    private readonly Property<string> _privateInfoTextProperty = new Property<string>();
    public Property<string> InfoTextProperty
    {
        get { return this._privateInfoTextProperty; }
    }
    public string InfoText
    {
        get { return this.InfoTextProperty.GetValue(); }
        set { this.InfoTextProperty.SetValue(value); }
    }

    private readonly Property<bool> _privateBackVisibyProperty = new Property<bool>();
    public Property<bool> BackVisibyProperty
    {
        get { return this._privateBackVisibyProperty; }
    }
    public bool BackVisiby
    {
        get { return this.BackVisibyProperty.GetValue(); }
        set { this.BackVisibyProperty.SetValue(value); }
    }

    /// <summary>
    /// Closes the page through ClickFirstMask, then opens the training page for the workshop
    /// category stored in TempData.
    /// </summary>
    public void Back()
    {
        PageController.inst.ClickFirstMask();
        // The stored "Workshop" value must be a boxed int. An unboxing cast from any other type
        // throws InvalidCastException.
        PageController.inst.TrainingUnit((ArmyCategory)((int)TempData.inst.Get("Workshop")));
    }
}
