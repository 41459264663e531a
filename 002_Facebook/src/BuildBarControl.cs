/*
 * Builds and runs the in-battle bar of unit buttons. After a short delay it sizes the clip panel
 * to the screen, then fills a grid with one BuildItem per deployable unit, padded with blank
 * slots, and tracks which item has focus. Focus changes are broadcast, and every item repaints its
 * focus frame. Screen taps are handled at the end of the frame, so an item click in that frame can
 * first record tempBuildItem. The tap then either drops a focused support weapon on the
 * battlefield or, while preparing to move, opens or hides the unit info dialog beside the tapped
 * item.
 */
using EZData;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildBarControl : MonoBehaviour
{
    public GameObject sourceItemObj;
    public UIGrid grid;
    public UISprite spriteBg;
    public UIPanel panel;
    public BuildItemDialog buidItemDialog;
    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy; BuildItem reaches the bar through Inst,
    /// so it is null before Awake and after the bar is destroyed.
    /// </summary>
    private static BuildBarControl _inst = null;
    private BuildItem focusItem = null;
    /// <summary>
    /// Item picked by the latest click, kept only until the end-of-frame tap handler or a drag
    /// start clears it; it decides whether the info dialog is shown.
    /// </summary>
    private BuildItem tempBuildItem = null;
    private List<BuildItem> itemsList = new List<BuildItem>();
    private List<string> unitList = new List<string>();
	
    public BuildBarControl() { }

    public static BuildBarControl Inst
    {
        get { return _inst; }
    }

    public BuildItem FocusItem
    {
        get { return focusItem; }
    }

    void Awake()
    {
        _inst = this;
        if (itemsList.Count > 0)
        {
            itemsList.Clear();
        }
        Messenger.AddListener("GameEndEvent", OnGameEnd);
        Messenger.AddListener("GameStartEvent", OnGameStart);
        Messenger.AddListener("StartDragMoveUnit", FocusNull);
        Messenger<BattlefieldSwipeRecognizer.SwipeDirection>.AddListener("TwoFingerSwipe", OnTwoFingerSwipeEvt);
        ExtFingerGestures.OnTapEvt += OnTapScreen;
        ExtFingerGestures.OnDragEvt += OnDragScreen;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);      //waiting camera init
        AdjustBuildBarPanelClipSize();
        // AdjustBuildBarPanelClipSize fills unitList, so it has to run before _Init reads it.
        StartCoroutine(_Init());
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("GameEndEvent", OnGameEnd);
        Messenger.RemoveListener("GameStartEvent", OnGameStart);
        Messenger.RemoveListener("StartDragMoveUnit", FocusNull);
        Messenger<BattlefieldSwipeRecognizer.SwipeDirection>.RemoveListener("TwoFingerSwipe", OnTwoFingerSwipeEvt);
        ExtFingerGestures.OnTapEvt -= OnTapScreen;
        ExtFingerGestures.OnDragEvt -= OnDragScreen;
        _inst = null;
    }

    void OnTwoFingerSwipeEvt(BattlefieldSwipeRecognizer.SwipeDirection _direction)
    {
        if (TutorialMgr.Inst.IsWork)
            return;
        FocusNull();
    }

    void FocusNull()
    {
        if (TutorialMgr.Inst.IsWork)
            return;
        FocusBuildItem(null);
    }

    Camera UICamera()
    {
        return transform.root.FindChild("UICamera").GetComponent<Camera>();
    }

    void AdjustBuildBarPanelClipSize()
    {
        Camera uiCamera = UICamera();
        Vector3 bottomLeft = uiCamera.ScreenToWorldPoint(Vector3.zero);
        Vector3 topRight = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        float screenWidth = Mathf.Abs(topRight.x - bottomLeft.x);
        // Dividing by the camera's world scale turns the world width back into UI local units, the
        // units used by the sprite and clip widths.
        screenWidth = screenWidth / uiCamera.transform.lossyScale.x;
        spriteBg.width = ((int)screenWidth);
        int offsetX = 30;
        float maxWidth = screenWidth - offsetX * 2;
        Vector4 clipRegion = panel.baseClipRegion;
        clipRegion.z = maxWidth;
        panel.baseClipRegion = clipRegion;
        float gripWidth = grid.cellWidth;
        // Example: a screen 1136 local units wide gives a 1076 clip width; with 100-unit cells, 10
        // slots fit.
        int maxShowNum = Mathf.FloorToInt(maxWidth / gripWidth);
        unitList = ExpeditionaryUnitManager.Inst.GetCanUseUnitList();
        Vector3 gridLocalPos = grid.transform.localPosition;
        if (unitList.Count > maxShowNum)
        {
            // When there are more units than slots, the first cell sits at the clip's left edge so
            // the row can run past it; with width 1076 and 100-unit cells, x is -538 + 50 = -488.
            gridLocalPos.x = -maxWidth * 0.5f + gripWidth * 0.5f;
        }
        else
        {
            int offsetCnt = unitList.Count;
            for (int index = offsetCnt; index < maxShowNum; index++)
            {
                // When there are fewer units, blanks fill the row and it is centred; 10 slots of
                // 100 give x = -500 + 50 = -450.
                unitList.Add(string.Empty);
            }
            float adjustWidth = gripWidth * maxShowNum;
            gridLocalPos.x = -(adjustWidth * 0.5f) + gripWidth * 0.5f;
        }
        grid.transform.localPosition = gridLocalPos;
    }

    IEnumerator _Init()
    {
        yield return null;
        for (int i = 0; i < unitList.Count; i++)
        {
            InsertItem(unitList[i]);
        }
        grid.Reposition();
    }

    BuildItem InsertItem(string _unitCode)
    {
        GameObject itemObj = Instantiate(sourceItemObj) as GameObject;
        // Blank slots keep 99 in their object name, while real units use a two-digit sort index,
        // so names compare in the same order as the indices up to 99.
        int index = 99;     //blank
        if (string.IsNullOrEmpty(_unitCode))
        {
            itemObj.name = index + "_Empty";
        }
        else
        {
            index = BasicAttrManager.instance.GetSortIndex(_unitCode);
            itemObj.name = index.ToString("00") + '_' + _unitCode;
        }
        itemObj.SetActive(true);
        itemObj.transform.parent = grid.transform;
        itemObj.transform.localScale = Vector3.one;
        itemObj.transform.localPosition = Vector3.zero;
        BuildItem item = itemObj.GetComponent<BuildItem>();
        item.Init(_unitCode);
        itemsList.Add(item);
        return item;
    }

    /// <summary>
    /// Linear scan returning the first item with that unit code, or null; blank slots keep a null
    /// code.
    /// </summary>
    public BuildItem FindBuildItem(string _unitCode)
    {
        BuildItem buildItem = null;
        foreach (BuildItem item in itemsList)
        {
            if (item.UnitCode == _unitCode)
            {
                buildItem = item;
                break;
            }
        }
        return buildItem;
    }

    public void FocusBuildItem(BuildItem _focusItem)
    {
        focusItem = _focusItem;
        tempBuildItem = _focusItem;
        // Listeners hear the change first; then every item, including blanks, which ignore it,
        // redraws its focus frame against FocusItem.
        Messenger<BuildItem>.Broadcast("FocusBuildItem", _focusItem);
        if (itemsList != null)
        {
            for (int index = 0; index < itemsList.Count; index++)
            {
                itemsList[index].RefreshFocusSprite();
            }
        }
    }

    private void OnGameEnd()
    {
        if (itemsList != null)
        {
            for (int index = 0; index < itemsList.Count; index++)
            {
                // Frozen items report IsCanBuild as false, so no unit can be deployed once the
                // game ends.
                itemsList[index].SetFreeze(true);
            }
        }
    }

    private void OnGameStart()
    {
        FocusBuildItem(null);
        buidItemDialog.Hide();
    }

    void OnTapScreen(TapGesture gesture)
    {
        StartCoroutine(_OnTapScreen(gesture));
    }

    void OnDragScreen(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            tempBuildItem = null;
            if (GlobalStateKeeper.Instance.IsInState(GlobalState.PrepareMove))
            {
                buidItemDialog.Hide();
            }
        }
    }
	
    IEnumerator _OnTapScreen(TapGesture gesture)
    {
        // Deferring to the end of the frame lets a BuildItem click from this tap set tempBuildItem
        // before it is read below.
        yield return new WaitForEndOfFrame();
        if (Camera.main != null)
        {
            Vector3 tapPos = Camera.main.ScreenToWorldPoint(gesture.Position);
            if (focusItem != null && focusItem.IsSupprt && focusItem.IsCanBuild())
            {
                // An offset of 0 means the tap is a valid weapon row and the support is built
                // there; a positive offset shows the invalid-location message; a negative one is
                // ignored.
                int offset = RoadManager.SupportWeapon_Y(tapPos.y);
                if (offset == 0)
                {
                    focusItem.BuildSupport(tapPos);
                }
                else if (offset > 0)
                {
                    string msg = MonoSingleton<LanguageManager>.inst.GetText("InvalidLocationForWeapon");
                    TxtMsgPage.PopTxtMsg(msg, null);
                }
            }
        }
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.PrepareMove))
        {
            if (tempBuildItem != null)
            {
                Camera uiCamera = buidItemDialog.transform.root.GetComponentInChildren<Camera>();
                Vector3 viewPort = uiCamera.WorldToViewportPoint(tempBuildItem.transform.position);
                // An item past 80% of the viewport width, for example at x = 0.85, gets the
                // reversed dialog; the dialog is anchored 64 units above the item.
                bool reverse = viewPort.x > 0.8f ? true : false;
                buidItemDialog.Show(tempBuildItem.transform, Vector3.up * (10 + 54), tempBuildItem.UnitCode, reverse);
            }
            else
            {
                buidItemDialog.Hide();
            }
        }
        // Cleared so that a later tap hitting no item hides the dialog instead of reopening it.
        tempBuildItem = null;
    }
}
