/*
 * Shows one trained unit as an icon tile with its queued count and level. It polls every frame and
 * repaints a label only when its cached value differs from the source data. BindUnit and Hide set
 * the state and then call Update directly, so the tile redraws without waiting a frame. The reduce
 * handler only broadcasts the unit code for other listeners to act on.
 */
using UnityEngine;

public class AlreadyTrainingItem : MonoBehaviour
{
    public UISprite sprite_unit;
    public UILabel label_cnt;
    public UISprite sprite_bg;
    public UILabel label_lev;
    public GameObject shineSprite;
    private bool isHide = false;
    private string unitCode;
    private string bindUnitCode;
    private TrainingInfo bindTrainingInfo;
    private UnitLevelInfo bindUnitLevelInfo;
    /// <summary>
    /// -1 never equals a real quantity or level, so the first Update after binding always paints
    /// the labels.
    /// </summary>
    private int bindCnt = -1;
    private int bindUnitLevel = -1;
    public AlreadyTrainingItem() { }

    public void BindUnit(string _unitCode)
    {
        unitCode = _unitCode;
        Update();
    }

    public void Hide(bool _isHide)
    {
        isHide = _isHide;
        // Deactivating the object stops Unity calling Update, and the direct call below then
        // returns early; on un-hiding, the tile repaints at once.
        gameObject.SetActive(!_isHide);
        Update();
    }

    private void OnClickReduce()
    {
        Messenger<string>.Broadcast("ReduceTrainingUnit", unitCode);
    }

    private void Update()
    {
        if (isHide)
        {
            return;
        }
        // Switching units resets the cached level and refetches the level info, so the next
        // checks repaint for the new unit.
        if (bindUnitCode != unitCode)
        {
            bindUnitCode = unitCode;
            bindUnitLevel = -1;
            bindUnitLevelInfo = UnitLevelManager.Inst.GetUnitLevelInfo(bindUnitCode);
            UpdateUnitIcon();
        }
        // TrainingCamp.Load makes new entries on each server reply, so the entry is looked up anew.
        bindTrainingInfo = bindUnitCode == null ? null : TrainingCamp.Inst.GetTrainingInfo(bindUnitCode);
        if (bindTrainingInfo != null && bindCnt != bindTrainingInfo.Quantity)
        {
            bindCnt = bindTrainingInfo.Quantity;
            UpdateBindCnt();
            // The level label is refreshed together with the count; UpdateLev reads the level from
            // UnitLevelManager, not from the cached level info.
            UpdateLev();
        }
        if (bindUnitLevelInfo != null && bindUnitLevelInfo.Level != bindUnitLevel)
        {
            bindUnitLevel = bindUnitLevelInfo.Level;
            UpdateLev();
        }
    }

    private void UpdateUnitIcon()
    {
        sprite_unit.spriteName = GUIDataManager.Inst.GetUnitIcon(bindUnitCode);
        
		if(BasicAttrManager.instance.GetUnitCategory(bindUnitCode) == ArmyCategory.AIRFORCE)
		{
			sprite_bg.spriteName = TrainingMenuItem.supportUnitBG;
		}
		else
		{
			sprite_bg.spriteName = TrainingMenuItem.normalUnitBG;
		}
        bool hasShine = MonoSingleton<PushUnitManager>.inst.IsPushUnit(bindUnitCode);
        shineSprite.SetActive(hasShine);
    }

    private void UpdateBindCnt()
    {
        label_cnt.text = "x" + bindCnt;
    }

    private void UpdateLev()
    {
        label_lev.text = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + UnitLevelManager.Inst.GetUnitLevel(bindUnitCode);
    }
}
