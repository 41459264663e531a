/*
 * Skill button panel for a unit. SetUp binds the owning unit and shows the buttons, and for IsA
 * owners it polls every 0.5 seconds to dim them while the build detector reports an obstruction.
 * Tapping a button casts the skill named by that button's GameObject, unless the detector blocks
 * it, a cast is already flagged, or a mine skill finds the player's mines full.
 */
using UnityEngine;
using EZGUI;

public class SkillMgr : MonoBehaviour
{
    
    public UIButton[] buttons;

    public buildDetector bd;

    /// <summary>
    /// Set when a cast starts. Nothing here clears it, so it blocks further casts and colour
    /// refreshes until it is changed from outside.
    /// </summary>
    public bool IsCasting;

    private BasicUnit ownUnit = null;

    // Use this for initialization
    void Start()
    {
        //同步创建按钮的委托
        foreach (UIButton tmp in buttons)
        {
            tmp.AddInputDelegate(OnSkillButton);
        }
        IsCasting = false;

	//不是本地玩家的基地或者在罐头战斗状态，则隐藏技能按钮
        if (GlobalStateKeeper.Instance.IsInState(64) 
			|| GlobalStateKeeper.Instance.IsInState(4096) 
			|| ownUnit == null || !ownUnit.IsA)
        {
            foreach (UIButton btn in buttons)
            {
                btn.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        foreach (UIButton tmp in buttons)
        {
            // Removes the delegates added in Start.
            tmp.RemoveInputDelegate(OnSkillButton);
        }
        ownUnit = null;
    }



    private void OnSkillButton(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The tapped button's object name is the skill id passed to CastSkill.
            string skill = ptr.targetObj.name;
            if (skill == "mine" && MineManager.Inst.IsPlayerMineFull())
			{
               return ;
			}
            if (CanCast())
            {

                ownUnit.SetSelected(false);
                ownUnit.CastSkill(ptr.targetObj.name);
                IsCasting = true;
            }
        }
    }

    public void SetUp(BasicUnit _bu)
    {
        ownUnit = _bu;
        ShowBtn();
        if (_bu.IsA)
        {
            // Cancelling first keeps repeated SetUp calls from stacking several refresh loops.
            CancelInvoke("RefreshBtnState");
            InvokeRepeating("RefreshBtnState", 0f, 0.5f);
        }
    }

    void HideBtn()
    {
        foreach (var subTarget in buttons)
        {
            subTarget.Hide(true);
        }
    }

    void ShowBtn()
    {
        foreach (var subTarget in buttons)
        {
            subTarget.Hide(false);
        }
    }

    public void HideRing()
    {
        HideBtn();
    }

    public void SetColor(Color c)
    {
        foreach (UIButton item in buttons)
        {
            item.SetColor(c);
        }
    }

    bool CanBuild()
    {
        // Building, and so casting, is allowed only while the detector reports nothing.
        return !bd.IsDetected;
    }

    void RefreshBtnState()
    {

        if (IsCasting)
        {
            return;
        }
        if (CanBuild())
        {
            SetColor(new Color(1f, 1f, 1f, 1f));
        }
        else
        {
            // Blocked buttons drop to 20% alpha.
            SetColor(new Color(1f, 1f, 1f, 0.2f));
        }
    }


    bool CanCast()
    {
        return CanBuild() && !IsCasting;
    }
}
