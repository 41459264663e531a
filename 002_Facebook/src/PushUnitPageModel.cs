/*
 * Bindable model for the push-unit offer page, filled by PushUnitPageLogic. It holds countdown,
 * price and scale texts as EZData Properties, plus a Price object and a trimmed unit code that are
 * not bound. BuyPushUnit checks affordability with Player.CanBuy and either sends the purchase RPC
 * and broadcasts "PurchasePushUnit" or shows the missing-diamond alert.
 */
using UnityEngine;
using EZData;
using System;

[Serializable]
public class PushUnitPageModel : Context {

    /// <summary>
    /// Set on the first affordable purchase; nothing in this class clears it, so later calls on the
    /// same instance return at once.
    /// </summary>
    private bool inPurchase;
	
	private readonly Property<string> _privateExpiresTimeProperty = new Property<string>();
    private readonly Property<string> _privatePriceTextProperty = new Property<string>();
    private readonly Property<string> _privateScaleProperty = new Property<string>();
	
	public Property<string> ExpiresTimeProperty {
		get { return _privateExpiresTimeProperty; }
	}
	
	public string ExpiresTime {
		get { return ExpiresTimeProperty.GetValue(); }
		set { ExpiresTimeProperty.SetValue (value); }
	}

	/// <summary>
	/// The cost checked by CanBuy; PriceText holds its Totle as a string for display.
	/// </summary>
	public Price Price {
		get;
		set;
	}

    
	public Property<string> PriceTextProperty {
		get { return _privatePriceTextProperty; }
	}
	
	public string PriceText {
		get { return PriceTextProperty.GetValue(); }
		set { PriceTextProperty.SetValue (value); }
	}
	
	public Property<string> ScaleProperty {
		get { return _privateScaleProperty; }
	}
	
	public string Scale {
		get { return ScaleProperty.GetValue(); }
		set { ScaleProperty.SetValue (value); }
	}

    public string UnitCodeWithoutCountry {
        get;
        set;
    }

    public void BuyPushUnit()
    {

        if(inPurchase)
        {
            return;
        }
        if(Player.Instance.CanBuy(this.Price) && !inPurchase)
		{
            inPurchase = true;
			MonoSingleton<UserWWWService>.inst.RPC("PurchasePushUnit", UnitCodeWithoutCountry);
			Messenger.Broadcast("PurchasePushUnit");
		}
		else
		{
	        Singleton<AlertFor>.inst.AlertForMissingDiamond ();
		}

	}
}
