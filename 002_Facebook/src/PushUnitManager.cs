/*
 * Knows the push units (special units sold for diamonds) and the one on offer now, with its price,
 * its scale text and the seconds left on the offer, as the server's profile gives them. When the
 * offer runs out it is withdrawn and the menus are told. On entering the main menu a new offer is
 * shown once by itself.
 */
using System.Collections.Generic;
using UnityEngine;
using LantaTo.MiniJSON;

public class PushUnitManager : MonoSingleton<PushUnitManager>
{
    /// <summary>
    /// Full codes of every push unit of the player's country.
    /// </summary>
    public List<string> unitCodes = new List<string>();
    public Dictionary<string, Price> pushUnitPrices = new Dictionary<string, Price>();
    /// <summary>
    /// Language key of the text naming the offer's size.
    /// </summary>
    public Dictionary<string, string> pushUnitScales = new Dictionary<string, string>();
    /// <summary>
    /// The unit on offer, or empty.
    /// </summary>
    public string pushUnitCode = string.Empty;

    /// <summary>
    /// True when the offer was shown by itself on the last entry to the main menu.
    /// </summary>
    public bool autoPopped;

    private double startTime;
    private double endTime;

    public double leftSeconds
    {
        get { return System.Math.Max(0, endTime - ServersTime.Inst.ServerTime); }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Messenger.AddListener("EnterMainMenu", OnEnterMainMenu);
        InvokeRepeating("CheckExpired", 1f, 1f);
    }

    public override void Release()
    {
        Messenger.RemoveListener("EnterMainMenu", OnEnterMainMenu);
    }

    public bool IsPushUnit(string _unitCode)
    {
        return unitCodes.Contains(_unitCode);
    }

    /// <summary>
    /// {"units":{"GT5":{"price":120,"scale":"PushUnitScale"},...},"code":"GT5","startTime":s,"endTime":s};
    /// an empty code means no offer.
    /// </summary>
    public void Import(string _json)
    {
        unitCodes.Clear();
        pushUnitPrices.Clear();
        pushUnitScales.Clear();
        pushUnitCode = string.Empty;
        Dictionary<string, object> table = string.IsNullOrEmpty(_json) ? null : Json.Deserialize(_json) as Dictionary<string, object>;
        if (table != null)
        {
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)table["units"])
            {
                Dictionary<string, object> unit = (Dictionary<string, object>)kv.Value;
                unitCodes.Add(kv.Key);
                pushUnitPrices[kv.Key] = new Price(int.Parse(unit["price"].ToString()));
                pushUnitScales[kv.Key] = unit["scale"].ToString();
            }
            pushUnitCode = table["code"].ToString();
            startTime = double.Parse(table["startTime"].ToString());
            endTime = double.Parse(table["endTime"].ToString());
        }
        Messenger.Broadcast("PushUnitUpdate");
    }

    /// <summary>
    /// True while the offer has not been shown since it began.
    /// </summary>
    public bool NeedAutoPop()
    {
        if (string.IsNullOrEmpty(pushUnitCode) || TutorialMgr.Inst.IsWork)
        {
            return false;
        }
        string lastPop = PersistentDataHelper.GetValue("LastPushUnitAutoPopTime", "0");
        return double.Parse(lastPop) < startTime;
    }

    private void OnEnterMainMenu()
    {
        autoPopped = NeedAutoPop() && MonoSingleton<PageController>.Exist();
        if (autoPopped)
        {
            MonoSingleton<PageController>.inst.ClickPushUnit(1f);
        }
    }

    private void CheckExpired()
    {
        if (!string.IsNullOrEmpty(pushUnitCode) && leftSeconds <= 0)
        {
            pushUnitCode = string.Empty;
            Messenger.Broadcast("PushUnitUpdate");
        }
    }
}
