/*
 * Data-binding context for one unit entry, holding a label, a unit code, a level and a boolean
 * flag. Each value lives in a readonly EZData.Property field. A *Property getter hands that field
 * to bindings, and a plain property forwards get and set to its GetValue and SetValue. Writing
 * either way therefore updates the same bound object.
 */
using EZData;
using UnityEngine;

public class UnitItemModel : Context
{

    private readonly EZData.Property<System.String> _privateLabelProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> LabelProperty
    {
        get { return _privateLabelProperty; }
    }

    public System.String Label
    {
        get
        {
            return LabelProperty.GetValue();
        }
        set
        {
            LabelProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateUnitCodeProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> UnitCodeProperty
    {
        get { return _privateUnitCodeProperty; }
    }

    public System.String UnitCode
    {
        get
        {
            return UnitCodeProperty.GetValue();
        }
        set
        {
            UnitCodeProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.Int32> _privateLevelProperty = new EZData.Property<System.Int32>();
    public EZData.Property<System.Int32> LevelProperty
    {
        get { return _privateLevelProperty; }
    }

    public System.Int32 Level
    {
        get
        {
            return LevelProperty.GetValue();
        }
        set
        {
            LevelProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Backs Visiby. Like the other fields it is readonly, so a binding that captured
    /// VisibyProperty keeps pointing at the same Property instance for the life of the model.
    /// </summary>
    private readonly EZData.Property<System.Boolean> _privateVisibyProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> VisibyProperty
    {
        get { return _privateVisibyProperty; }
    }

    public System.Boolean Visiby
    {
        get
        {
            return VisibyProperty.GetValue();
        }
        set
        {
            VisibyProperty.SetValue(value);
        }
    }


}
