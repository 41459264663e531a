/*
 * Root shop context that exposes a bindable collection of shop entries.
 */
using UnityEngine;
using EZData;


public class ShopModel : Context {
					
					private readonly Collection<ShopItem> _privateShopTable = new Collection<ShopItem>(false);
public Collection<ShopItem> ShopTable { get { return _privateShopTable; } }
}
