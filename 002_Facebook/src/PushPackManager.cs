/*
 * Knows the push pack (a store pack offered for a while) on offer now and the seconds left, as the
 * server's profile gives them. The push packs are the store's push products in table order; the last
 * one is the diamond pack. When the offer runs out it is withdrawn and the menus are told. On
 * entering the main menu a new offer is shown once by itself, unless a push unit is shown first.
 */
using System.Collections.Generic;
using UnityEngine;
using LantaTo.MiniJSON;

public class PushPackManager : MonoSingleton<PushPackManager>
{
    public List<string> ids = new List<string>();
    /// <summary>
    /// The pack on offer, or empty.
    /// </summary>
    public string pushPackId = string.Empty;

    private double startTime;
    private double endTime;

    public double leftSeconds
    {
        get { return System.Math.Max(0, endTime - ServersTime.Inst.ServerTime); }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        ids.AddRange(Singleton<IAPProductManager>.inst.productsOfPush.Keys);
        Messenger.AddListener("EnterMainMenu", OnEnterMainMenu);
        InvokeRepeating("CheckExpired", 1f, 1f);
    }

    public override void Release()
    {
        Messenger.RemoveListener("EnterMainMenu", OnEnterMainMenu);
    }

    /// <summary>
    /// {"id":"productId","startTime":s,"endTime":s}; an empty id means no offer.
    /// </summary>
    public void Import(string _json)
    {
        pushPackId = string.Empty;
        Dictionary<string, object> table = string.IsNullOrEmpty(_json) ? null : Json.Deserialize(_json) as Dictionary<string, object>;
        if (table != null)
        {
            pushPackId = table["id"].ToString();
            startTime = double.Parse(table["startTime"].ToString());
            endTime = double.Parse(table["endTime"].ToString());
        }
        Messenger.Broadcast("PushPackUpdate");
    }

    private void OnEnterMainMenu()
    {
        if (string.IsNullOrEmpty(pushPackId) || TutorialMgr.Inst.IsWork || PushUnitManager.inst.NeedAutoPop()
            || PushUnitManager.inst.autoPopped
            || !MonoSingleton<PageController>.Exist())
        {
            return;
        }
        string lastPop = PersistentDataHelper.GetValue("LastPushPackAutoPopTime", "0");
        if (double.Parse(lastPop) < startTime)
        {
            if (ids.IndexOf(pushPackId) == ids.Count - 1)
            {
                MonoSingleton<PageController>.inst.ClickPushPackDiamond(1f);
            }
            else
            {
                MonoSingleton<PageController>.inst.ClickPushPack(1f);
            }
        }
    }

    private void CheckExpired()
    {
        if (!string.IsNullOrEmpty(pushPackId) && leftSeconds <= 0)
        {
            pushPackId = string.Empty;
            Messenger.Broadcast("PushPackUpdate");
        }
    }
}
