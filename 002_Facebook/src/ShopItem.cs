/*
 * One shop entry for the view. The price, gold amount, pack key and display name are bindable
 * properties, while productId is a plain string used only when buying.
 */
using UnityEngine;
using EZData;
using Purchasing;

public class ShopItem : Context {
	
	public string productId { get; set; }
					
					private readonly Property<string> _privatePriceProperty = new Property<string>();
public Property<string> PriceProperty { get { return _privatePriceProperty; } }
public string Price { get { return PriceProperty.GetValue(); } set { PriceProperty.SetValue(value); } }
private readonly Property<int> _privateGoldProperty = new Property<int>();
public Property<int> GoldProperty { get { return _privateGoldProperty; } }
public int Gold { get { return GoldProperty.GetValue(); } set { GoldProperty.SetValue(value); } }
private readonly Property<string> _privatePackNameProperty = new Property<string>();
public Property<string> PackNameProperty { get { return _privatePackNameProperty; } }
public string PackName { get { return PackNameProperty.GetValue(); } set { PackNameProperty.SetValue(value); } }
private readonly Property<string> _privateNameProperty = new Property<string>();
public Property<string> NameProperty { get { return _privateNameProperty; } }
public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }
/// <summary>
/// Each call creates a new IAP wrapper and requests a purchase of quantity 1 of productId.
/// productId must already be set, as ShopPageLogic does when it builds the item.
/// </summary>
public void Buy()
	{
		IAP iap = new IAP();
		iap.iap.PurchaseProduct(productId, 1);
	}
}
