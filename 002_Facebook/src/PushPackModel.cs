/*
 * Bindable model for the push-pack offer page: gold, silver and iron amounts, title, remaining
 * time, price text and scale text, each exposed both as an EZData Property for the view and as a
 * plain accessor. PushPackPageLogic fills every field, including the product id, and Buy starts a
 * store purchase of that id.
 */
using UnityEngine;
using EZData;
using System;

[Serializable]
public class PushPackModel : Context {
	
	private readonly Property<int> _privateGoldProperty = new Property<int>();
	private readonly Property<int> _privateSilverProperty = new Property<int>();
	private readonly Property<int> _privateIronProperty = new Property<int>();
	private readonly Property<string> _privateTitleTextProperty = new Property<string>();
	private readonly Property<string> _privateExpiresTimeProperty = new Property<string>();
    private readonly Property<string> _privatePriceProperty = new Property<string>();
    private readonly Property<string> _privateScaleProperty = new Property<string>();

	
	public Property<int> GoldProperty {
		get { return _privateGoldProperty; }
	}

	public int Gold {
		get { return GoldProperty.GetValue(); }
		set { GoldProperty.SetValue (value); }
	}

	public Property<int> SilverProperty {
		get { return _privateSilverProperty; }
	}

	public int Silver {
		get { return SilverProperty.GetValue(); }
		set { SilverProperty.SetValue (value); }
	}

	public Property<int> IronProperty {
		get { return _privateIronProperty; }
	}

	public int Iron {
		get { return IronProperty.GetValue(); }
		set { IronProperty.SetValue (value); }
	}

	public Property<string> TitleTextProperty {
		get { return _privateTitleTextProperty; }
	}

	public string TitleText {
		get { return TitleTextProperty.GetValue(); }
		set { TitleTextProperty.SetValue (value); }
	}

	public Property<string> ExpiresTimeProperty {
		get { return _privateExpiresTimeProperty; }
	}
	
	public string ExpiresTime {
		get { return ExpiresTimeProperty.GetValue(); }
		set { ExpiresTimeProperty.SetValue (value); }
	}
	
	public Property<string> PriceProperty {
		get { return _privatePriceProperty; }
	}
	
	public string Price {
		get { return PriceProperty.GetValue(); }
		set { PriceProperty.SetValue (value); }
	}
	
	public Property<string> ScaleProperty {
		get { return _privateScaleProperty; }
	}
	
	public string Scale {
		get { return ScaleProperty.GetValue(); }
		set { ScaleProperty.SetValue (value); }
	}

    /// <summary>
    /// A plain auto-property rather than a Property, so the view does not bind to it; it holds the
    /// store product id set by PushPackPageLogic.
    /// </summary>
    public string id { get; set; }

    /// <summary>
    /// Uses whatever id was last assigned; it must be set by InitPushPackPage before the buy button
    /// is used.
    /// </summary>
    public void Buy()
    {
        new IAP().iap.PurchaseProduct(id, 1);
    }
}
