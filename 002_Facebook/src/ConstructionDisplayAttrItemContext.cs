/*
 * Holds one attribute row's data-bound state: icon name, attribute name, value, added value and an
 * active flag. Each value lives in a readonly EZData Property created with the object. The plain
 * accessors read and write through that Property, and the matching XxxProperty accessor hands out
 * the Property object itself so other code can bind to it. The row-filling logic sets these values
 * and toggles Active to show or hide rows.
 */
using UnityEngine;
using EZData;

public partial class ConstructionDisplayAttrItemContext : global::EZData.Context
{
  readonly global::EZData.Property<string> _privateIconNameProperty = new global::EZData.Property<string>();
  readonly global::EZData.Property<string> _privateAttrNameProperty = new global::EZData.Property<string>();
  readonly global::EZData.Property<string> _privateAttrValProperty = new global::EZData.Property<string>();
  readonly global::EZData.Property<string> _privateAttrAddValProperty = new global::EZData.Property<string>();
  /// <summary>
  /// Active is switched off instead of removing the row, so hidden rows can be refilled by a later
  /// update.
  /// </summary>
  readonly global::EZData.Property<bool> _privateActiveProperty = new global::EZData.Property<bool>();

  public ConstructionDisplayAttrItemContext () : base()
  {
  }

  public EZData.Property<string> IconNameProperty { get { return _privateIconNameProperty; } }
  // icon name
  public string IconName {
    get {
      return IconNameProperty.GetValue ();
    }
    set {
      IconNameProperty.SetValue (value);
    }
  }

  public EZData.Property<string> AttrNameProperty { get { return _privateAttrNameProperty; } }
  // attribute name
  public string AttrName {
    get {
      return AttrNameProperty.GetValue ();
    }
    set {
      AttrNameProperty.SetValue (value);
    }
  }

  public EZData.Property<string> AttrValProperty { get { return _privateAttrValProperty; } }
  // attribute val
  public string AttrVal {
    get {
      return AttrValProperty.GetValue ();
    }
    set {
      AttrValProperty.SetValue (value);
    }
  }

  public EZData.Property<string> AttrAddValProperty { get { return _privateAttrAddValProperty; } }
  // attribute add val
  public string AttrAddVal {
    get {
      return AttrAddValProperty.GetValue ();
    }
    set {
      AttrAddValProperty.SetValue (value);
    }
  }

  public EZData.Property<bool> ActiveProperty { get { return _privateActiveProperty; } }
  // active
  public bool Active {
    get {
      return ActiveProperty.GetValue ();
    }
    set {
      ActiveProperty.SetValue (value);
    }
  }
}
