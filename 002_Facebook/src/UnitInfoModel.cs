/*
 * Bindable description of one unit for offer pages: name, texture path, texture scale and a
 * collection of display attributes. PushUnitPageLogic sets the scalar values, and
 * UnitDisplayAttrItemContext.UpdateDisplayAttr fills DisplayAttr. Each plain accessor reads or
 * writes its EZData Property so the bound view updates.
 */
using UnityEngine;
using EZData;
using System;

[Serializable]
public class UnitInfoModel : Context {
	
	private readonly Property<string> _privateUnitNameProperty = new Property<string>();
	private readonly Property<string> _privateUnitTextureNameProperty = new Property<string>();
	private readonly Property<Vector3> _privateUnitTextureScaleProperty = new Property<Vector3>();

	/// <summary>
	/// The collection object is created once and never replaced, so the view stays bound to it
	/// while its contents are rewritten.
	/// </summary>
	private readonly Collection<UnitDisplayAttrItemContext> _privateDisplayAttr = new Collection<UnitDisplayAttrItemContext>(false);

	public Property<string> UnitNameProperty {
		get { return _privateUnitNameProperty; }
	}

	public string UnitName {
		get { return UnitNameProperty.GetValue(); }
		set { UnitNameProperty.SetValue (value); }
	}

	public Property<string> UnitTextureNameProperty {
		get { return _privateUnitTextureNameProperty; }
	}

	public string UnitTextureName {
		get { return UnitTextureNameProperty.GetValue(); }
		set { UnitTextureNameProperty.SetValue (value); }
	}

	public Property<Vector3> UnitTextureScaleProperty {
		get { return _privateUnitTextureScaleProperty; }
	}

	/// <summary>
	/// Applied as a uniform scale, Vector3.one times the value from the unit scale table, or
	/// Vector3.one when the unit is not listed.
	/// </summary>
	public Vector3 UnitTextureScale {
		get { return UnitTextureScaleProperty.GetValue(); }
		set { UnitTextureScaleProperty.SetValue (value); }
	}

	public Collection<UnitDisplayAttrItemContext> DisplayAttr {
		get { return _privateDisplayAttr; }
	}
}
