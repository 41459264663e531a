/*
 * Drives the unit info page. Each time the page initializes, it reads the current unit code and
 * back-button flag from TempData. Unity calls OnEnable before Start on the first activation, so
 * the started flag makes that first run happen in Start. OnEnable then refreshes the page on every
 * later re-enable.
 */
using UnityEngine;
using MyDebug;
using EZData;

public class UnitInfoPageLogic : MonoBehaviour
{
    public NguiRootContext View;
    public RootUnitInfo root;
    private bool started = false;
    public UnitInfoModel unitInfo = new UnitInfoModel();

    void Awake()
    {
        if (View == null)
        {
            View = gameObject.GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            return;
        }

        root = new RootUnitInfo(unitInfo);
        View.SetContext(root);
    }

    void OnEnable()
    {
        if (started)
        {
            InitUnitInfoPage();
        }
    }

    void Start()
    {
        started = true;
        InitUnitInfoPage();
    }

    void InitUnitInfoPage()
    {
        // The unit code is read on every initialization, so the page reflects whatever was stored
        // before it was enabled.
        string unitCode = (string)TempData.inst.Get("UnitCode");
        unitInfo.UnitName = LanguageManager.inst.GetText(unitCode);
        // The texture path is the player's country name, then "/", then the unit code.
        unitInfo.UnitTextureName = Player.Instance.Country.ToString() + "/" + unitCode;
        unitInfo.UnitTextureScale = new Vector3(1, 1, 1);

        root.InfoText = LanguageManager.inst.GetText(unitCode + "Info");
        // "HaveBackButton" must be stored as a bool. A missing or differently typed value throws
        // when it is unboxed.
        root.BackVisiby = (bool)TempData.inst.Get("HaveBackButton");

        UnitDisplayAttrItemContext.UpdateDisplayAttr(unitInfo.DisplayAttr, unitCode, false);
    }
}
