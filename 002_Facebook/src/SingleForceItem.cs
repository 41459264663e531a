/*
 * EZData context for one unit entry in a force list. Display values such as sprite names, level
 * and count live in Property<T> fields with plain accessors, and a click handler reports which
 * unit was clicked.
 */
using UnityEngine;
using EZData;

public class SingleForceItem : Context
{
    /// <summary>
    /// Each readonly Property&lt;T&gt; is paired with a public accessor that goes through GetValue
    /// and SetValue, so every read and write uses the same Property instance.
    /// </summary>
    private readonly Property<string> _privateIconNameProperty = new Property<string> ();

    public Property<string> IconNameProperty { get { return _privateIconNameProperty; } }

    public string IconName {
        get { return IconNameProperty.GetValue (); }
        set { IconNameProperty.SetValue (value); }
    }

    private readonly Property<int> _privateLevelProperty = new Property<int> ();

    public Property<int> LevelProperty { get { return _privateLevelProperty; } }

    public int Level {
        get { return LevelProperty.GetValue (); }
        set { LevelProperty.SetValue (value); }
    }

    private readonly Property<int> _privateCountProperty = new Property<int> ();

    public Property<int> CountProperty { get { return _privateCountProperty; } }

    public int Count {
        get { return CountProperty.GetValue (); }
        set { CountProperty.SetValue (value); }
    }

    private readonly Property<string> _privateBgSpriteNameProperty = new Property<string> ();

    public Property<string> BgSpriteNameProperty { get { return _privateBgSpriteNameProperty; } }

    public string BgSpriteName {
        get { return BgSpriteNameProperty.GetValue (); }
        set { BgSpriteNameProperty.SetValue (value); }
    }

    private readonly Property<string> _privateUnitCodeProperty = new Property<string> ();

    public Property<string> UnitCodeProperty { get { return _privateUnitCodeProperty; } }

    public string UnitCode {
        get { return UnitCodeProperty.GetValue (); }
        set { UnitCodeProperty.SetValue (value); }
    }

    private readonly Property<bool> _privateShineProperty = new Property<bool> ();

    public Property<bool> ShineProperty { get { return _privateShineProperty; } }

    public bool Shine {
        get { return ShineProperty.GetValue (); }
        set { ShineProperty.SetValue (value); }
    }

    /// <summary>
    /// Broadcasts the ClickSingleForceItem message with this item's UnitCode and the object
    /// UICamera currently has selected. How the click is handled is left to the listeners of that
    /// message.
    /// </summary>
    public void OnClickEvent ()
    {
        Messenger<string, GameObject>.Broadcast ("ClickSingleForceItem", UnitCode, UICamera.selectedObject);
    }

}
