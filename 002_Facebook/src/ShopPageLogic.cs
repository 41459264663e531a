/*
 * Binds a shop model to the view. At Start it builds one entry for each product known to the IAP
 * product manager, then starts a coroutine on the table with index 0.
 */
using UnityEngine;
using EZData;
using MyDebug;
using Purchasing;
using Debug = MyDebug.Debug;

public class ShopPageLogic : MonoBehaviour
{

		public NguiRootContext View;
		public ShopModel root = new ShopModel();

		// Use this for initialization
		void Awake ()
		{
				if (View == null) {
						View = GetComponent<NguiRootContext> ();
				}
				if (View == null) {
						Debug.LogError ("View is null");
						return;
				}
				View.SetContext (root);
		}

		void Start ()
		{
				InitShopPage ();
		}

		void InitShopPage ()
		{
				foreach (IAPProductManager.IAPProduct product in Singleton<IAPProductManager>.inst.productOfIAP.Values)
				{
					ShopItem item = new ShopItem();
					// For Dutch, the localized currency text goes after the localized price, for
					// example "4.99" then "$"; other languages put it before.
					if (LanguageManager.inst.language == SupportedLanguage.Dutch)
					{
						item.Price = LanguageManager.inst.GetText(product.price) + LanguageManager.inst.GetText("$");
					}
					else
					{
						item.Price = LanguageManager.inst.GetText("$") + LanguageManager.inst.GetText(product.price);
					}
					item.Gold = product.gold;
					item.PackName = product.packName;
					// PackName keeps the raw key, while Name holds its localized text.
					item.Name = LanguageManager.inst.GetText(product.packName);
					item.productId = product.productId;
					root.ShopTable.Add(item);
				}
				StartCoroutine (root.ShopTable.CenterItem (0, 0.2f));
		}
}
