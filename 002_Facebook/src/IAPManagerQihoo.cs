using UnityEngine;
using System.Collections;
using Debug = MyDebug.Debug;

public class IAPManagerQihoo : MonoSingleton<IAPManagerQihoo>, IIAP
{
	/// <summary>
	/// Set by the user-info callbacks; the purchase coroutine polls it to wait for a login.
	/// </summary>
	private bool isLogin = false;
	/// <summary>
	/// Read only for the success log in OnPayCompleted.
	/// </summary>
	private string currentProductIdentifier = null;

	private void OnEnable()
	{
		QihooAndroidManager.OnPayCompleted += OnPayCompleted;
	}

	private void OnDisable()
	{
		QihooAndroidManager.OnPayCompleted -= OnPayCompleted;
	}

	/// <summary>
	/// On a successful login, both handlers are removed so that later user-info events do not
	/// re-run them.
	/// </summary>
	private void SetUserInfo(string userInfo)
	{
		isLogin = true;
		QihooAndroidManager.OnGetUserInfoEvent -= SetUserInfo;
		QihooAndroidManager.OnGetUserInfoEventFailed -= SetUserInfoFailed;
	}

	/// <summary>
	/// Stopping the coroutine matters here, because otherwise it would keep polling isLogin every
	/// second with no end.
	/// </summary>
	private void SetUserInfoFailed(string error)
	{
		isLogin = false;
		QihooAndroidManager.OnGetUserInfoEvent -= SetUserInfo;
		QihooAndroidManager.OnGetUserInfoEventFailed -= SetUserInfoFailed;

		StopCoroutine("PurchaseProduct_Real");
	}

	/// <summary>
	/// quantity is ignored. Stopping the previous coroutine first means that only the newest
	/// purchase request keeps running.
	/// </summary>
	public void PurchaseProduct(string productIdentifier, int quantity = 1)
	{
		StopCoroutine("PurchaseProduct_Real");
		StartCoroutine("PurchaseProduct_Real", productIdentifier);
	}

	private IEnumerator PurchaseProduct_Real(string productIdentifier)
	{
		if(!isLogin)
		{
			// The handlers are subscribed only when a login is needed, and they unsubscribe
			// themselves once either of them fires.
			QihooAndroidBinding.Login();

			QihooAndroidManager.OnGetUserInfoEvent += SetUserInfo;
			QihooAndroidManager.OnGetUserInfoEventFailed += SetUserInfoFailed;
		}
		
		while(!isLogin)
		{
			yield return new WaitForSeconds(1.0f);
		}
		 
		currentProductIdentifier = productIdentifier;

		// The 14-digit timestamp plus UserId is cut to 32 characters. For example, a 25-character
		// id gives 39 characters, so only its first 18 characters survive.
		string orderId = System.DateTime.Now.ToString("yyyyMMddHHmmss") + Player.Instance.UserId;
		orderId = orderId.Length > 32 ? orderId.Substring(0, 32) : orderId;

		string iapName = null;
	    string price = "0";
		
		
	    // productOfIAP is checked before productsOfPush. An unknown id logs an error and ends
	    // without any payment call.
	    if (Singleton<IAPProductManager>.inst.productOfIAP.ContainsKey(productIdentifier))
	    {
	        iapName = Singleton<IAPProductManager>.inst.productOfIAP[productIdentifier].packName;    
	        price = Singleton<IAPProductManager>.inst.productOfIAP[productIdentifier].price;
	    }
	    else if (Singleton<IAPProductManager>.inst.productsOfPush.ContainsKey(productIdentifier))
	    {
	        iapName = Singleton<IAPProductManager>.inst.productsOfPush[productIdentifier].packName;
	        price = Singleton<IAPProductManager>.inst.productsOfPush[productIdentifier].price;
	    }
	    else
	    {
	        MyDebug.Debug.LogError("Error productIdentifier 360 ");
			yield break;
	    }
		
	    // The price becomes hundredths as an integer string, so "6.99" gives "699". A non-numeric
	    // price makes float.Parse throw.
	    price = Mathf.RoundToInt(float.Parse(price)*100).ToString()+"";
		
		Hashtable appExtSet = new System.Collections.Hashtable();
		appExtSet.Add("userId", Player.Instance.UserId);
        appExtSet.Add("country", (int)Player.Instance.Country);
        appExtSet.Add("platform", GameController.Instance.Config.platform.ToString());
        appExtSet.Add("version", GameController.Instance.Config.current_game_build_version + "-"
            + MonoSingleton<UserWWWService>.inst.languageVersion
            + "-" + MonoSingleton<UserWWWService>.inst.configVersion);
		appExtSet.Add("deviceId", MonoSingleton<DeviceInfo>.inst.DeviceId.ToString());
		
		// The JSON of user, country, platform, version and device fields travels with the payment
		// as its extension data.
		string appExt = LanExt.MiniJSON.Json.Serialize(appExtSet);
		QihooAndroidBinding.FixedPay(orderId, MonoSingleton<LanguageManager>.inst.GetText(iapName), productIdentifier, Player.Instance.UserAlias, Player.Instance.UserId, price, appExt);
	}
	
	private void OnPayCompleted(string info)
	{
		Hashtable hash = (Hashtable)MiniJSON.jsonDecode(info);
		// "0" refreshes user data from the server, "1" or "-1" shows an alert, and "2" is only
		// logged. Any other code is ignored.
		string code = hash["error_code"].ToString();

		if (code == "0")
		{
			Debug.Log("OnPayCompleted: " + currentProductIdentifier);
			MonoSingleton<UserWWWService>.inst.RPC("getUserData");
		}
		else if (code == "1" || code == "-1")
		{
			Debug.Log("OnPayFailed1:" + info);
			Singleton<AlertFor>.inst.AlertForNothing("ERROR", "Purchase Failed", "OK");
		}
		else if (code == "2")
		{
			Debug.Log("OnPayFailed2:" + info);
		}
	}

	public override void Release(){}
}
