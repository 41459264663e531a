/*
 * One slot of the build bar: it shows a unit's icon, remaining count, level and a background that
 * darkens once stock is spent, and it turns clicks into deployments. Normal units are spawned in
 * one go by a coroutine at fixed intervals. Support units only take focus here and are placed
 * later by BuildSupport, when BuildBarControl handles a tap on the battlefield. Every deployment
 * goes through the ExpeditionaryUnitManager counts, and IsCanBuild gates it on freeze, emptiness,
 * stock and the Game state.
 */
using UnityEngine;
using System.Collections;

public class BuildItem : MonoBehaviour
{
    private const float AUTO_BUILD_INTERVAL = 0.3f;
    /// <summary>
    /// Seconds between consecutive spawns in BuildAllNormal.
    /// </summary>
    public const float BUILD_INTERVAL = 0.4f;
    private bool freeze = false;
    private bool isEmpty = false;
    private string unitCode;
    private bool isSupport = false;
    public UILabel label_sum;
    public UILabel label_level;
    public UISprite sprite_icon;
    public UISprite sprite_bg;
    public UISprite sprite_focus;
    private bool isBuiding = false;

    public bool IsSupprt
    {
        get { return isSupport; }
    }

    public string UnitCode
    {
        get { return unitCode; }
    }

    void Awake()
    {
        Messenger.AddListener("GlobalStateUpdate", OnGlobalStateUpdate);
        Messenger<string>.AddListener("UseUnit", OnUseUnit);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("GlobalStateUpdate", OnGlobalStateUpdate);
        Messenger<string>.RemoveListener("UseUnit", OnUseUnit);
    }

    public void Init(string _unitCode)
    {
        // A null or empty code makes a blank slot: visuals hidden, collider off, and isEmpty makes
        // IsCanBuild always false.
        if (string.IsNullOrEmpty(_unitCode))
        {
            isEmpty = true;
            Disactive();
        }
        else
        {
            isEmpty = false;
            unitCode = _unitCode;
            isSupport = DataUtil.IsSupport(unitCode);
            sprite_icon.spriteName = GUIDataManager.Inst.GetUnitIcon(unitCode);
            // Reused to fill the count label with the alive count before any UseUnit broadcast
            // arrives.
            OnUseUnit(unitCode);
            label_level.text = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + UnitLevelManager.Inst.GetUnitLevel(unitCode);
            RefreshBGSprite();
            RefreshFocusSprite();
        }
    }

    public void BuildSupport(Vector3 _targetPos)
    {
        if (IsCanBuild())
        {
			// During this tutorial step the stock is not spent, so the support is placed without
			// using it up.
			if(TutorialMgr.Inst.IsWork && TutorialMgr.Inst.CurProccess == TutorialProccess.P_2_08_WaitEnemyHurtByAirforce)
			{
				
			}
			else
			{
				// IncreaseUsedUnit broadcasts UseUnit, which makes OnUseUnit update this item's
				// count label.
				ExpeditionaryUnitManager.Inst.DecreaseCanUseUnitNum(unitCode);
				ExpeditionaryUnitManager.Inst.IncreaseUsedUnit(unitCode);
			}
			
            Vector3 targetPos = _targetPos;
            targetPos.z = 0f;
            // z is zeroed so the spawn point lies on the z = 0 plane before RoadManager clamps it.
            targetPos = RoadManager.ClampPoint(targetPos);
            PlayerCommander2D.Instance.CreateSupportArmy(unitCode, targetPos, ExpeditionaryUnitManager.Inst.GetCurUnitLevel(unitCode));
            PlayerCommander2D.Instance.AddPlayerKillLeveNum(unitCode);
            RefreshBGSprite();
            if (ExpeditionaryUnitManager.Inst.GetCanUseUnitNum(unitCode) < 1)
            {
                // With the stock used up, the bar drops focus, so further taps no longer place
                // this support.
                BuildBarControl.Inst.FocusBuildItem(null);
            }
        }
    }

    private void BuildNormal()
    {
        PlayerCommander2D.Instance.CreateNormalArmy(unitCode, false, ExpeditionaryUnitManager.Inst.GetCurUnitLevel(unitCode));
        // Only the can-use count drops here; the used count, and so the alive count on the label,
        // stays unchanged.
        ExpeditionaryUnitManager.Inst.DecreaseCanUseUnitNum(unitCode);
        RefreshBGSprite();
        if (ExpeditionaryUnitManager.Inst.GetCanUseUnitNum(unitCode) < 1)
        {
            BuildBarControl.Inst.FocusBuildItem(null);
        }
    }

    private IEnumerator BuildAllNormal()
    {
        // The flag keeps repeated clicks from starting a second spawning loop on top of a running
        // one.
        if (isBuiding)
        {
            yield break;
        }
        isBuiding = true;
        // Example: with 5 left, units spawn at 0, 0.4, 0.8, 1.2 and 1.6 s, and the loop ends at
        // 2.0 s when the count reads 0.
        while (ExpeditionaryUnitManager.Inst.GetCanUseUnitNum(unitCode) > 0)
        {
            BuildNormal();
            yield return new WaitForSeconds(BUILD_INTERVAL);
        }
    }

    private void Disactive()
    {
        sprite_icon.gameObject.SetActive(false);
        sprite_focus.gameObject.SetActive(false);
        RefreshBGSprite();
        label_sum.gameObject.SetActive(false);
        label_level.gameObject.SetActive(false);
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    void OnClick()
    {
        // While preparing to move, outside the tutorial, a click only focuses the item, so the tap
        // handler can open the info dialog.
        if (!TutorialMgr.Inst.IsWork && GlobalStateKeeper.Instance.IsInState(GlobalState.PrepareMove))
        {
            BuildBarControl.Inst.FocusBuildItem(this);
            return;
        }
        if (IsCanBuild())
        {
            // A second click on the focused support item cancels the pending placement, except in
            // the tutorial step that waits for it.
            if (BuildBarControl.Inst.FocusItem == this && isSupport)
            {
				if(TutorialMgr.Inst.IsWork && TutorialMgr.Inst.CurProccess == TutorialProccess.P_2_08_WaitEnemyHurtByAirforce)
				{
					
				}
				else
				{
					BuildBarControl.Inst.FocusBuildItem(null);
				}
            }
            else
            {
                BuildBarControl.Inst.FocusBuildItem(this);
                // Normal units deploy at once; support units stay focused until a battlefield tap
                // calls BuildSupport.
                if (!isSupport)
                {
                    PlayAnim();
                    StartCoroutine(BuildAllNormal());
                }
            }
        }
    }

    public void SetFreeze(bool _freeze)
    {
        freeze = _freeze;
    }

    public bool IsCanBuild()
    {
        if (freeze || isEmpty)
        {
            return false;
        }
        if (ExpeditionaryUnitManager.Inst.GetCanUseUnitNum(unitCode) < 1)
        {
            return false;
        }
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.Game))
        {
            return false;
        }
        return true;
    }

    public void RefreshFocusSprite()
    {
        if (!isEmpty)
        {
            if (BuildBarControl.Inst.FocusItem == this)
            {
                sprite_focus.gameObject.SetActive(true);
            }
            else
            {
                sprite_focus.gameObject.SetActive(false);
            }
        }
    }

    private void RefreshBGSprite()
    {
        if (isEmpty)
        {
            sprite_bg.spriteName = "hei_kuang";
        }
        else
        {
            if (GlobalStateKeeper.Instance.IsInState(GlobalState.PrepareMove))
            {
                sprite_bg.spriteName = TrainingMenuItem.unitDarkBgName;
            }
            else
            {
                bool darkBg = false;
                int canUseNum = ExpeditionaryUnitManager.Inst.GetCanUseUnitNum(unitCode);
                if (isSupport)
                {
                    // Support slots darken only when empty, normal slots as soon as one is spent:
                    // a start of 5 with 4 left is already dark.
                    darkBg = canUseNum < 1;
                }
                else
                {
                    int initNum = ExpeditionaryUnitManager.Inst.GetInitUnitNum(unitCode);
                    if (canUseNum < initNum)
                    {
                        darkBg = true;
                    }
                }
                if (darkBg)
                {
                    sprite_bg.spriteName = TrainingMenuItem.unitDarkBgName;
                }
                else
                {
                    if (isSupport)
                    {
                        sprite_bg.spriteName = TrainingMenuItem.supportUnitBG;
                    }
                    else
                    {
                        sprite_bg.spriteName = TrainingMenuItem.normalUnitBG;
                    }
                }
            }
        }
    }

    private void OnGlobalStateUpdate()
    {
        RefreshBGSprite();
    }

    private void OnUseUnit(string _unitCode)
    {
        if (_unitCode == unitCode)
        {
            label_sum.text = "x" + ExpeditionaryUnitManager.Inst.GetAliveUnitNum(unitCode);
            PlayAnim();
        }
    }

    private void PlayAnim()
    {
        // The animation plays only in battle, and only when a legacy Animation component is
        // attached.
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.Game) && animation != null)
        {
            animation.Play();
        }
    }
}
