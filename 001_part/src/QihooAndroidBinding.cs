/*
 * Forwards game requests to the account and payment SDK by calling named Java methods on the
 * current Android activity. The static constructor captures that activity once, on first use of
 * the class, and every public method checks the platform first, so off Android nothing happens.
 * All methods return void, and results come back later through QihooAndroidManager's events.
 */
using UnityEngine;

public class QihooAndroidBinding
{
	/// <summary>
	/// Holds the current Unity activity. It stays null off Android, which is why every method
	/// checks the platform before using it.
	/// </summary>
	private static AndroidJavaObject _plugin;

	static QihooAndroidBinding()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}

		// The class handle is disposed when this block ends, but the activity object it returned
		// is kept in the field for all later calls.
		using (AndroidJavaClass tUnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			_plugin = tUnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
		
	}
	
	//设置当前是否为横屏
	//参数 isLandscape, 是否为横屏.
	public static void SetOrientation(bool isLandscape)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		// The Java method is looked up by name only when this call runs, so a misspelled or
		// renamed method fails at run time, not at build time.
		_plugin.Call("unityCallSetOrientation", isLandscape);
	}

	//360账号 环境依赖检查
	public static void SelfCheck()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkSelfCheck");
	}
    
	//账号环境检查成功的情况下，执行后续（初始化）操作
	public static void ProInfoQuery()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkProInfoQuery");
	}
	
	//账号中心方法：登陆
	public static void Login()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkLogin");
	}

	//账号中心方法：切换账号
	public static void SwitchAccount()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkSwitchAccount");
	}

	//账号中心方法：支付
	public static void FixedPay(string mPayOrderId, string mProductName, string mProductId, string mUserName, string mUserId, string amount, string appExt)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		// All seven arguments are strings, including the amount, and are sent in this exact order,
		// which must match the Java method's parameters.
		_plugin.Call("unityCallSdkFixedPay", 
		             mPayOrderId, mProductName, mProductId, mUserName, mUserId, amount, appExt);
	}
    
	//账号中心方法：不定额支付
	public static void NotFixedPay(string mPayOrderId, string mProductName, string mProductId, string mUserName, string mUserId)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		// This works like the fixed payment but sends no amount or extra data. The five strings
		// keep the same order as above.
		_plugin.Call("unityCallSdkNotFixedPay", 
		             mPayOrderId, mProductName, mProductId, mUserName, mUserId);
	}

	//账号中心方法：实名注册
	public static void RealNameRegister()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkRealNameRegister");
	}

	//账号中心方法：查询防沉迷
	public static void AntiAddictionQuery()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkAntiAddictionQuery");
	}
	
	//账号中心方法：进入论坛
	public static void BBS()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkBBS");
	}

	//账号中心方法：退出游戏
	public static void Quit()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkQuit");
	}
    
	//账号中心方法：快速登陆
	public static void QuickPlay()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkQuickPlay");
	}
    
	//账号中心方法：试玩登陆
	public static void TryPlay()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkTryPlay");
	}
    
	//账号中心方法：绑定账号
	public static void TryAccountRegister()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		
		_plugin.Call("unityCallSdkTryAccountRegister");
	}
}
