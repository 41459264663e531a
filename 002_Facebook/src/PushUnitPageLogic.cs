/*
 * Drives the push-unit offer page. Awake loads the per-unit UI scale table, then binds a
 * RootPushUnit holding a UnitInfoModel and a PushUnitPageModel to the NGUI view. InitPushUnitPage
 * reads the offered unit code from PushUnitManager and fills the unit's name, texture path, scale,
 * price, scale text and display attributes. It runs on Start, on later OnEnable calls and on each
 * "PushUnitUpdate" message while the page is enabled; Update refreshes the countdown every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RootPushUnit : EZData.Context
{
		public RootPushUnit (UnitInfoModel unitInfo, PushUnitPageModel pushUnit)
		{
			this.UnitInfo = unitInfo;
			this.PushUnit = pushUnit;
		}

		public UnitInfoModel UnitInfo { get; set; }

		public PushUnitPageModel PushUnit { get; set; }
}

public class PushUnitPageLogic : MonoBehaviour
{
	public NguiRootContext View;
	
	public RootPushUnit root;

	private bool started;
    public PushUnitPageModel pushUnit = new PushUnitPageModel();
	public UnitInfoModel unitInfo = new UnitInfoModel();

    /// <summary>
    /// Unit code to uniform UI scale, loaded once in Awake from the UnitUIScale resource.
    /// </summary>
    Dictionary<string, float> unitScaleDic = new Dictionary<string, float>();
	
	void Awake()
	{
		if (View == null){
			View = GetComponent<NguiRootContext>();
		}
		if (View == null){
			MyDebug.Debug.LogError("View is null");
			return;
		}

		root = new RootPushUnit(unitInfo, pushUnit);

		View.SetContext(root);

        SetUnitScaleDic();
	}
	
	void OnEnable()
	{
		Messenger.AddListener("PushUnitUpdate", InitPushUnitPage);
        // As in the push-pack page, skips the first OnEnable, which comes before Start, so
        // initialisation runs once in Start.
        if (this.started)
        {
            InitPushUnitPage();
        }
	}

	void OnDisable()
	{
		Messenger.RemoveListener("PushUnitUpdate", InitPushUnitPage);
	}

	void Start()
	{
		this.started = true;
		InitPushUnitPage();
	}
	
	private void InitPushUnitPage()
	{
        string pushUnitCode = MonoSingleton<PushUnitManager>.inst.pushUnitCode;
        if (!string.IsNullOrEmpty(pushUnitCode))
        {
            
            unitInfo.UnitName = MonoSingleton<LanguageManager>.inst.GetText(pushUnitCode);
            // The texture path is "<country>/<code>", so the texture chosen follows the player's
            // current Country.
            unitInfo.UnitTextureName = Player.Instance.Country.ToString() + "/" + pushUnitCode;
            if (unitScaleDic.ContainsKey(pushUnitCode))
            {
                // Codes absent from the table keep scale 1; listed ones scale uniformly, for
                // example 0.8 gives (0.8, 0.8, 0.8).
                unitInfo.UnitTextureScale = Vector3.one * unitScaleDic[pushUnitCode];
            }
            else
            {
                unitInfo.UnitTextureScale = Vector3.one;
            }
            // Throws if the code is not a key of pushUnitPrices; the same holds for pushUnitScales
            // below.
            pushUnit.Price = MonoSingleton<PushUnitManager>.inst.pushUnitPrices[pushUnitCode];
            // Drops the first character of the code; the result is what BuyPushUnit sends to the
            // server.
            pushUnit.UnitCodeWithoutCountry = pushUnitCode.Substring(1);
            pushUnit.PriceText = pushUnit.Price.Totle.ToString();
            pushUnit.Scale = MonoSingleton<LanguageManager>.inst.GetText(MonoSingleton<PushUnitManager>.inst.pushUnitScales[pushUnitCode]);
				if(pushUnit.Scale.Contains("\n")) {
					// Newlines in the localised scale text are removed so it shows on one line.
					pushUnit.Scale = pushUnit.Scale.Replace("\n", string.Empty);
				}
  
			UnitDisplayAttrItemContext.UpdateDisplayAttr(unitInfo.DisplayAttr, pushUnitCode, false);
        }
        else
        {
             // No offered unit: the page closes itself instead of showing an empty offer.
             MonoSingleton<PageController>.inst.ClickFirstMask();
        }
		
	}


    private void SetUnitScaleDic()
    {
        // Cleared first so Add below does not throw on keys left from an earlier load.
        unitScaleDic.Clear();
        string jsonSheetStr = Util.GetRecourceText("UnitUIScale");
        Hashtable scalejson = MiniJsonExtensions.hashtableFromJson(jsonSheetStr);
        foreach (DictionaryEntry entry in scalejson)
        {
            string unitcode = entry.Key.ToString();
            // float.Parse throws on a value that is not a number, which would stop Awake partway.
            float unitscale = float.Parse(entry.Value.ToString());
            unitScaleDic.Add(unitcode, unitscale);
        }
    }

	void Update()
	{
		pushUnit.ExpiresTime = ServersTime.FormatTime(MonoSingleton<PushUnitManager>.inst.leftSeconds);
	}

}
