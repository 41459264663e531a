/*
 * Collects gameplay and purchase analytics events and hands each one to a single SendEvent helper.
 * Awake publishes the instance through a static field and fixes the platform tag. Start subscribes
 * to the receipt-validation message, schedules a launch event three seconds later and installs a
 * log callback. OnDestroy removes the subscription and the callback, so the component must live
 * only as long as those hooks should stay active.
 */
using UnityEngine;
using System;
using System.Collections;

public class Analytics : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so any caller must wait until Awake has run or it sees null; a second instance
	/// would overwrite it.
	/// </summary>
	public	static	Analytics		
		_inst;
	
	/// <summary>
	/// platform is appended after "IAP_", which gives categories such as "IAP_ANDROID".
	/// </summary>
	private	string		
		trackId	= string.Empty,
		platform = string.Empty;
	
	void	Awake()
	{
		_inst = this;
		// Hard-coded, so IAP categories carry the Android tag whatever device runs the build.
		this.platform = "ANDROID";
	}
	
	// Use this for initialization
	void Start ()
	{
		// The matching RemoveListener in OnDestroy must use the same message name and handler, or
		// the messenger keeps a reference to a destroyed component.
		Messenger<string>.AddListener("ValidationReceiptSuccess", OnValidationReceiptSuccess);
		// Delays the launch event by 3 seconds; the coroutine stops if this component is destroyed
		// first.
		StartCoroutine(SendEvent_Launch(3.0f));
		// Routes Unity log messages to HandleLog; OnDestroy passes null to unregister it.
		Application.RegisterLogCallback(HandleLog);
	}
	
	/// <summary>
	/// Only exception-type log entries are processed; every other log type falls through untouched.
	/// </summary>
	private	void	HandleLog(string logString, string stackTrace, LogType logType)
	{
		if(logType == LogType.Exception)
		{
			if (logString.Contains(":"))
			{
				// Keeps only the text before the first colon, so "NullReferenceException: Object
				// reference" becomes "NullReferenceException".
				logString = logString.Substring(0, logString.IndexOf(":"));
			}
			string label = logString + "@" + stackTrace;

			// Caps the "message@stack" label at 99 characters.
			if (label.Length > 99)
			{
				label = label.Substring(0, 99);
			}
		}
	}
	
	void OnDestroy()
	{
		Messenger<string>.RemoveListener("ValidationReceiptSuccess", OnValidationReceiptSuccess);
		Application.RegisterLogCallback(null);
	}

	#region Helpers

    private void SendEvent(string category, string action, string buttonName, long aValue)
    {
    }

	private	void	SendPlayerEvent(string eventType, string eventName)
	{
		// The label combines the player's id and country with an underscore, and the value is
		// fixed at 1.
		SendEvent(eventType, eventName, Player.Instance.UserId + "_" + Player.Instance.Country.ToString(), 1);
	}

	private	void	OnValidationReceiptSuccess(string productId)
	{
		// The validated product id becomes the label, so each purchase is grouped under its
		// product.
		SendEvent("IAP_" + platform, "Success_Buy", productId, 0);
	}

	#endregion

	#region Launch

	/// <summary>
	/// Public and returning IEnumerator, so it only waits if it is started with StartCoroutine, as
	/// Start does.
	/// </summary>
	public	IEnumerator	SendEvent_Launch(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		SendEvent("Launch", "Android", SystemInfo.deviceModel, 0);
	}
	#endregion

	#region IAP

	/// <summary>
	/// These IAP page and intent events use the device model as their label.
	/// </summary>
	public	void	SendEvent_OpenStagePushPage()
	{
		SendEvent("IAP_" + platform, "OpenPage_BuyStagePush", SystemInfo.deviceModel, 0);
	}

	public	void	SendEvent_IntentBuyStagePush()
	{
		SendEvent("IAP_" + platform, "Intent_BuyStagePush", SystemInfo.deviceModel, 0);
	}
	
	public	void	SendEvent_OpenCrystalPushPage()
	{
		SendEvent("IAP_" + platform, "OpenPage_BuyCrystalPush", SystemInfo.deviceModel, 0);
	}

	#endregion

	/// <summary>
	/// Gameplay events share the "ACTION" category and differ by action name.
	/// </summary>
	public	void	SendEvent_StartGame(string gameType)
	{
		SendEvent("ACTION", "GameType", gameType, 0);
	}

	public	void	SendEvent_LastCompleteMission(string mission)//This is lastCompleteMission
	{
		SendEvent("ACTION", "LastCompleteMission", "Mission_" + mission, 0);
	}
	#region Player

	public	void	SetCustomDimension_Country(string Country)
	{
	}

	public	void	SetCustomDimension_SwitchCountry(string str)
	{
	}

	public	void	SetCustomDimension_GameMode(string str)
	{
		
	}

	public	void	SetCustomDimension_MaxLevelEquip(string str)
	{
	}

	public	void	SetCustomDimension_Level(int level)//not string type
	{
	}

	public	void	SetCustomDimension_EndlessWave(int wave)
	{
	}

	public	void	SetCustomDimension_VSPount(int point)
	{
	}

	public	void	SendTransaction(string transactionId, long orderTotal, string productSKU, string productName, long productPrice, string productCategory)
	{
	}

	#endregion
}
