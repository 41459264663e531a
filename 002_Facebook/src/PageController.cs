/*
 * Shows and hides the menu's popups over two overlay layers: a black first mask for large popups
 * and a light second mask for small ones. Each Click method brings in a mask, finds its popup by
 * menu object name on first use, plays its tween forward and records it in currentLarge,
 * currentSmall or currentAuto. Clicking a mask plays the recorded popup backward and hides that
 * mask. Only one mask is visible at a time, and the enable flags let the other mask reappear when
 * the top one is hidden. Static focus fields carry the chosen unit and city into the unit and
 * workshop popups.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MaskController))]
public class PageController : MonoSingleton<PageController>
{
    /// <summary>
    /// 黑色遮罩
    /// </summary>
    public PageTween firstMask;

    /// <summary>
    /// 半透明浅色遮罩
    /// </summary>
    public PageTween secondMask;

    /// <summary>
    /// 黑色遮罩上的按钮
    /// </summary>
    public Mask first;

    /// <summary>
    /// 半透明浅色遮罩上的按钮
    /// </summary>
    public Mask second;
    
    #region ===大型弹出页面(几乎充满屏幕)===
    /// <summary>
    /// 警告对话框
    /// </summary>
    public PageTween alertPop;

    /// <summary>
    /// 成就弹框
    /// </summary>
    public PageTween achievementPop;

    /// <summary>
    /// 成就解锁
    /// </summary>
    public GameObject achievementUnlock;

    /// <summary>
    /// 兵种详情面板
    /// </summary>
    public PageTween unitPop;

    /// <summary>
    /// 选择国家弹框
    /// </summary>
    public PageTween countryPop;

    /// <summary>
    /// 首页注册登入弹框
    /// </summary>
    public PageTween loginOrRegisterPop;

    /// <summary>
    /// 训练弹框
    /// </summary>
    public PageTween trainingPop;

    /// <summary>
    /// 工厂等级详情
    /// </summary>
    public PageTween workshopPop;

    /// <summary>
    /// 设置弹出框
    /// </summary>
    public PageTween settingPop;

    /// <summary>
    /// 玩家个人信息弹出框
    /// </summary>
    public PageTween profilePop;

    /// <summary>
    /// 已拥有军队弹出框
    /// </summary>
    public PageTween ownUnitPop;

    /// <summary>
    /// VSRating介绍弹出框
    /// </summary>
    public PageTween vsRatingPop;
    
    /// <summary>
    /// 新手指导弹出框
    /// </summary>
    public PageTween tutorialDialog;

    /// <summary>
    /// Pvp入场提示弹出框
    /// </summary>
    public PageTween pvpPop;

    /// <summary>
    /// Pvp匹配弹出框
    /// </summary>
    public PageTween pvpMatchingPop;

    /// <summary>
    /// 改名弹出框
    /// </summary>
    public PageTween changeNamePop;

    /// <summary>
    /// 排行榜
    /// </summary>
    public PageTween leaderboardPop;

    /// <summary>
    /// 每日登陆弹出框
    /// </summary>
    public PageTween dailyBounsPop;

    /// <summary>
    /// 推荐兵种
    /// </summary>
    public PageTween pushUnitPop;

    /// <summary>
    /// 推荐礼包
    /// </summary>
    public PageTween pushPackPop;

    /// <summary>
    /// 推荐钻石
    /// </summary>
    public PageTween pushPackDiamondpop;

    /// <summary>
    /// 消息框
    /// </summary>
    public PageTween messageBox;

    #endregion
    #region ===小型弹出页面===
    /// <summary>
    /// 额外奖励弹框
    /// </summary>
    public PageTween extraRewardPop;

    /// <summary>
    /// 商城弹出框
    /// </summary>
    public PageTween shopPop;
    #endregion
    #region ===当前正在弹出的页面===
    /// <summary>
    /// 当前正在弹出的大型页面(除了全屏打开页面)
    /// </summary>
    public PageTween currentLarge;

    /// <summary>
    /// 当前正在弹出的小型页面
    /// </summary>
    public PageTween currentSmall;

    /// <summary>
    /// 当前正在弹出的自动页面
    /// </summary>
    public PageTween currentAuto;


    #endregion

    #region fields
    /// <summary>
    /// Record which masks have been requested, not which one is visible. For example, with settings
    /// open, secondMaskEnable is true; opening achievements hides the second mask on screen, and
    /// clicking the first mask brings it back because the flag is still true.
    /// </summary>
    private bool firstMaskEnable = false;
    private bool secondMaskEnable = false;
    public GameObject playButton;
    #endregion

    /// <summary>
    /// Static, so callers can set the focus through SetFocusUnit or SetFocusCity before any popup
    /// opens, and the values persist across instances.
    /// </summary>
    private static WorkshopType focusWorkshop;
    private static CityType focusCity;
    private static string focusUnit;
    private static string focusCityName;
    /// <summary>
    /// Guards the wait mask so repeated BringWaitForEndMask calls apply it once, and
    /// BringOutWaitForEndMask only hides a mask this pair brought in.
    /// </summary>
    private bool isWaitForEndMaskBringIn;

    public static string FocusUnit
    {
        get { return focusUnit; }
    }

    public static void SetFocusUnit(string _unitCode)
    {
        focusUnit = _unitCode;
    }

    /// <summary>
    /// Maps the city to the workshop shown by ClickCityInfo: Home becomes Headquarter, ArmorFactory
    /// becomes Armor, PlaneFactory becomes Airforce, and any other city type becomes
    /// WorkshopType.None.
    /// </summary>
    public static void SetFocusCity(CityType _cityType, string _cityName)
    {
        focusCityName = _cityName;

        focusCity = _cityType;

        switch (focusCity)
        {
            case CityType.Home:
                {
                    focusWorkshop = WorkshopType.Headquarter;
                    break;
                }
            case CityType.ArmorFactory:
                {
                    focusWorkshop = WorkshopType.Armor;
                    break;
                }
            case CityType.PlaneFactory:
                {
                    focusWorkshop = WorkshopType.Airforce;
                    break;
                }
            default:
                {
                    focusWorkshop = WorkshopType.None;
                    break;
                }
        }
    }

    #region propertys
    /// <summary>
    /// The four accessors below fall back to finding the mask objects by name when the inspector
    /// field is empty, and cache the result in that field.
    /// </summary>
    PageTween FirstMask
    {
        get
        {
            if (firstMask == null)
            {
                firstMask = Util.FindMenuGameObject("FirstMask").GetComponent<PageTween>();
            }
            return firstMask;
        }
    }

    PageTween SecondMask
    {
        get
        {
            if (secondMask == null)
            {
                secondMask = Util.FindMenuGameObject("SecondMask").GetComponent<PageTween>();
            }
            return secondMask;
        }
    }

    Mask First
    {
        get
        {
            if (first == null)
            {
                first = Util.FindMenuGameObject("FirstMask").GetComponentInChildren<Mask>();
            }
            return first;
        }
    }

    Mask Second
    {
        get
        {
            if (second == null)
            {
                second = Util.FindMenuGameObject("SecondMask").GetComponentInChildren<Mask>();
            }
            return second;
        }
    }
    #endregion

    #region public methods
    /// <summary>
    /// 点击黑色遮罩
    /// </summary>
    public void ClickFirstMask()
    {
        // If no Mask can be found, the click is ignored and no popup is closed.
        if (First == null)
        {
            return;
        }

        // Unblocks first, so a blocking mask set for an earlier popup does not carry over to the
        // next one.
        First.Block = false;

        // An auto popup is closed before any large popup. The mask stays up if a large popup is
        // still open beneath it, and the method returns so one click closes one layer.
        if (currentAuto != null)
        {
            currentAuto.Play(false);
            currentAuto = null;

            if (currentLarge == null)
            {
                BringOutFirstMask();
            }
            return;
        }

        if (currentLarge != null)
        {
            currentLarge.Play(false);
            currentLarge = null;
        }

        // currentLarge is null at this point on every path, so the first mask is always brought
        // out here.
        if (currentLarge == null)
        {
            BringOutFirstMask();
        }
    }

    /// <summary>
    /// 点击浅色遮罩
    /// </summary>
    public void ClickSecondMask()
    {
        if (Second == null)
        {
            return;
        }

        // Only one small popup is tracked, so one click closes it and always hides the second
        // mask.
        Second.Block = false;

        if (currentSmall != null)
        {
            // Extra reward should finish before popup close
            if (currentSmall == extraRewardPop)
            {
                extraRewardPop.GetComponent<ExtraRewardLogic>().OnBringOut();
            }

            currentSmall.Play(false);
            currentSmall = null;
        }
        if (currentSmall == null)
        {
            BringOutSecondMask();
        }
    }

    /// <summary>
    /// 出现黑色遮罩
    /// </summary>
    private void BringInFirstMask()
    {
        // Hides the second mask on screen but leaves secondMaskEnable set, so BringOutFirstMask
        // can restore it.
        FirstMask.Play(true);
        firstMaskEnable = true;

        SecondMask.Play(false);

    }

    /// <summary>
    /// 隐藏黑色遮罩
    /// </summary>
    private void BringOutFirstMask()
    {
        // Restores the second mask only if it was requested earlier, otherwise makes sure both are
        // hidden.
        FirstMask.Play(false);
        firstMaskEnable = false;

        if (secondMaskEnable)
        {
            SecondMask.Play(true);
        }
        else
        {
            SecondMask.Play(false);
        }
    }

    /// <summary>
    /// 出现浅色遮罩
    /// </summary>
    private void BringInSecondMask()
    {
        // Mirror of BringInFirstMask: firstMaskEnable is kept so BringOutSecondMask can show the
        // first mask again.
        SecondMask.Play(true);
        secondMaskEnable = true;

        FirstMask.Play(false);

    }

    /// <summary>
    /// 隐藏浅色遮罩
    /// </summary>
    private void BringOutSecondMask()
    {
        SecondMask.Play(false);
        secondMaskEnable = false;

        if (firstMaskEnable)
        {
            FirstMask.Play(true);
        }
        else
        {
            FirstMask.Play(false);
        }
    }

    /// <summary>
    /// 出现浅色遮罩
    /// </summary>
    public void BringInSecondMaskForBlockInput()
    {
        // Block is set before the mask plays, so the mask is never visible in a non-blocking
        // state.
        Second.Block = true;
        BringInSecondMask();
    }

    /// <summary>
    /// 出现黑色遮罩
    /// </summary>
    public void BringInFirstMaskForBlockInput()
    {
        First.Block = true;
        BringInFirstMask();
    }

    /// <param name="block">设为true,当前弹出框不允许玩家通过点击遮罩取消</param>
    public void ClickAlertPop(bool block = false)
    {
        // Closes any open small popup first, which also hides the second mask and clears its
        // block. Then the requested block value is applied and the mask is brought back for the
        // alert.
        ClickSecondMask();
        Second.Block = block;
        BringInSecondMask();

        if (alertPop == null)
        {
            alertPop = Util.FindMenuGameObject("AlertPopup").GetComponent<PageTween>(); ;
        }
        alertPop.Play(true);
        currentSmall = alertPop;
    }

    /// <summary>
    /// 显示额外奖励
    /// </summary>
    public void ClickExtraRewardPop()
    {
        // Does not close an existing small popup; currentSmall now points at the extra reward
        // popup, so the next second-mask click closes only it.
        BringInSecondMask();

        if (extraRewardPop == null)
        {
            extraRewardPop = Util.FindMenuGameObject("ExtraRewardPopup").GetComponent<PageTween>();
        }
        extraRewardPop.Play(true);
        currentSmall = extraRewardPop;
    }

    public void ClickCountryPop()
    {
        // Uses the blocking variant, so First.Block stays true until ClickFirstMask clears it.
        BringInFirstMaskForBlockInput();

        if (countryPop == null)
        {
            countryPop = Util.FindMenuGameObject("CountryPopup").GetComponent<PageTween>();
        }
        countryPop.Play(true);
        currentLarge = countryPop;
    }

    /// <summary>
    /// 显示注册登陆界面
    /// </summary>
    public void ClickLoginOrRegister()
    {
        BringInFirstMaskForBlockInput();

        if (loginOrRegisterPop == null)
        {
            loginOrRegisterPop = Util.FindMenuGameObject("LoginOrRegisterPopup").GetComponent<PageTween>();
        }
        loginOrRegisterPop.Play(true);
        currentLarge = loginOrRegisterPop;
    }


    public void ClickAchievementUnlock()
    {
        if (achievementUnlock == null)
        {
            achievementUnlock = Util.FindMenuGameObject("AchievementUnlock");
        }
        // Only activates the object: no mask is shown and no current popup field changes, so mask
        // clicks do not hide it.
        NGUITools.SetActive(achievementUnlock, true);
    }

    public void ClickAchievement()
    {
        BringInFirstMask();

        if (achievementPop == null)
        {
            achievementPop = Util.FindMenuGameObject("AchievementPopup").GetComponent<PageTween>();
        }
        achievementPop.Play(true);
        currentLarge = achievementPop;
    }

    public void BringInMessageBox(MessageContents messageContents)
    {
        if (messageBox == null)
        {
            messageBox = Util.FindMenuGameObject("MessageBox").GetComponent<PageTween>();
        }

        // Content is set before the tween plays. The message box is not recorded in any current
        // popup field, so it is closed only through BringOutMessageBox.
        MessageBox.inst.Init(messageContents);
        messageBox.Play(true);
    }

    public void BringOutMessageBox()
    {
        // Does nothing if the message box was never opened, since the field is then still null.
        if (messageBox != null)
        {
            messageBox.Play(false);
        }
    }

    /// <summary>
    /// 点击兵种
    /// </summary>
    public void ClickUnit()
    {
        // The lock check runs before the level check, so a locked unit shows the lock note rather
        // than the max-level note. Either failed check pops a text message and returns before any
        // mask appears.
        if (CheckUnitLocked())
        {
            return;
        }

        if (CheckUnitMaxLevel())
        {
            return;
        }

        BringInFirstMask();

        if (unitPop == null)
        {
            unitPop = Util.FindMenuGameObject("UnitPopup").GetComponent<PageTween>();
        }

        UnitUpgradeContext view = unitPop.gameObject.GetComponent<UnitUpgradeContext>();
        // Shows focusUnit, so SetFocusUnit must have been called with the chosen unit before this.
        view.SetViewModel(focusUnit, PageType.Upgrade, false);

        unitPop.Play(true);
        currentLarge = unitPop;
    }

    public void ClickUnitInfo(bool _withBackBtn)
    {
        // Unlike ClickUnit, no lock or level checks run, so details open for any focused unit.
        BringInFirstMask();

        if (unitPop == null)
        {
            unitPop = Util.FindMenuGameObject("UnitPopup").GetComponent<PageTween>();
        }

        UnitUpgradeContext view = unitPop.gameObject.GetComponent<UnitUpgradeContext>();
        view.SetViewModel(focusUnit, PageType.Detail, _withBackBtn);

        unitPop.Play(true);
        currentLarge = unitPop;
    }

    /// <summary>
    /// 检测兵种是否解锁
    /// </summary>
    /// <returns>true表示未解锁</returns>
    private bool CheckUnitLocked()
    {
        // 如果未解锁
        if (ArmyManager.Inst.GetArmyPossess(focusUnit) != ArmyPossess.Open)
        {
            // Reads the workshop requirement for level 1 of the unit and names that workshop and
            // its required level in the note.
            const int level = 1;
            var unitCond = BasicAttrManager.instance.GetUnitLevelLimitCond(focusUnit, level);
            string txt = string.Empty;
            // Any other workshop type leaves txt empty, but it is still popped and the method
            // still returns true.
            switch (unitCond.workshopType)
            {
                case WorkshopType.Headquarter:
                    txt = LanguageManager.inst.GetText("UnitLockedNote", new object[] { LanguageManager.inst.GetText("Home"), unitCond.workshopLevel });
                    break;
                case WorkshopType.Armor:
                    txt = LanguageManager.inst.GetText("UnitLockedNote", new object[] { LanguageManager.inst.GetText("ArmorFactory"), unitCond.workshopLevel });
                    break;
                case WorkshopType.Airforce:
                    txt = LanguageManager.inst.GetText("UnitLockedNote", new object[] { LanguageManager.inst.GetText("PlaneFactory"), unitCond.workshopLevel });
                    break;
            }
            TxtMsgPage.PopTxtMsg(txt);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检测兵种是否已经最高级
    /// </summary>
    /// <returns>true表示已经最高级</returns>
    private bool CheckUnitMaxLevel()
    {
        // Same cap of 12 as MainPageLogic.Init; for example, level 12 pops the message and returns
        // true, while level 11 returns false.
        const int maxLevel = 12;
        var unitLevel = UnitLevelManager.Inst.GetUnitLevel(focusUnit);
        if (unitLevel >= maxLevel)
        {
            string txt = LanguageManager.inst.GetText("Unit is already at maximum level");
            TxtMsgPage.PopTxtMsg(txt);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 弹出设置框
    /// </summary>
    public void ClickSetting()
    {
        // Uses the non-blocking light mask and replaces currentSmall without closing a previous
        // small popup.
        BringInSecondMask();

        if (settingPop == null)
        {
            settingPop = Util.FindMenuGameObject("SettingPopup").GetComponent<PageTween>();
        }
        settingPop.Play(true);
        currentSmall = settingPop;
    }

    /// <summary>
    /// 点击个人信息
    /// </summary>
    public void ClickProfile()
    {
        BringInFirstMask();

        if (profilePop == null)
        {
            profilePop = Util.FindMenuGameObject("ProfilePopup").GetComponent<PageTween>();
        }
        profilePop.Play(true);
        currentLarge = profilePop;
    }

    /// <summary>
    /// 点击VSRating说明文字
    /// </summary>
    public void ClickVSRating()
    {
        BringInFirstMask();

        if (vsRatingPop == null)
        {
            vsRatingPop = Util.FindMenuGameObject("VSRatingPopup").GetComponent<PageTween>();
        }
        vsRatingPop.Play(true);
        currentLarge = vsRatingPop;
    }

    //点击pvp入场功能，PVP入场提示界面
    public void ClickPvpPop()
    {
        BringInFirstMask();

        if (pvpPop == null)
        {
            pvpPop = Util.FindMenuGameObject("PvpAlertPopup").GetComponent<PageTween>();
        }
        pvpPop.Play(true);
        currentLarge = pvpPop;
        // Init runs after the tween starts, and the popup is closed as a large popup through the
        // first mask.
        pvpPop.GetComponent<PvpAlertPopupLogic>().Init();
    }

    //pvp匹配画面
    public void ClickPvpMatchingPop()
    {        
        BringInFirstMaskForBlockInput();
        // pvpMatchingPop has no name lookup fallback, so it must be assigned on the component
        // before this is called.
        var logic = pvpMatchingPop.GetComponent<PvpPageLogic>();
        pvpMatchingPop.Play(true);
        logic.Init();
        currentLarge = pvpMatchingPop;
    }

    /// <summary>
    /// 点击改名
    /// </summary>
    public void ClickChangeName()
    {
        BringInSecondMaskForBlockInput();
        // The rename is recorded as soon as the popup is requested, before it is shown.
        PlayerEtcetera.Inst.RecordChangeName();

        if (changeNamePop == null)
        {
            changeNamePop = Util.FindMenuGameObject("ChangeNamePopup").GetComponent<PageTween>(); ;
        }
        changeNamePop.Play(true);
        currentSmall = changeNamePop;
    }

    /// <summary>
    /// 点击排行榜
    /// </summary>
    public void ClickLeaderboard()
    {
        BringInFirstMask();

        if (leaderboardPop == null)
        {
            leaderboardPop = Util.FindMenuGameObject("LeaderboardPopup").GetComponent<PageTween>();
        }
        leaderboardPop.Play(true);
        currentLarge = leaderboardPop;
    }

    /// <summary>
    /// 点击每日登陆
    /// </summary>
    public void ClickDailyBouns(float delayTime = 0)
    {
        // Closes any small popup and second mask, then shows a blocking first mask at once, so
        // taps during the delay do not dismiss anything.
        ClickSecondMask();
        BringInFirstMaskForBlockInput();
        StartCoroutine(ClickDailyBouns_Coroutine(delayTime));
    }

    /// <summary>
    /// With no yield before it, a delay of 0 or less runs the whole body synchronously inside
    /// StartCoroutine.
    /// </summary>
    private IEnumerator ClickDailyBouns_Coroutine(float delayTime)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        if (dailyBounsPop == null)
        {
            dailyBounsPop = Util.FindMenuGameObject("DailyBounsPopup").GetComponent<PageTween>();
        }
        dailyBounsPop.Play(true);
        // Stored as currentAuto, so the next first-mask click closes this popup before any large
        // one.
        currentAuto = dailyBounsPop;
        // The block is lifted only once the popup is on screen, so from then on a mask tap can
        // close it.
        First.Block = false;
    }

    /// <summary>
    /// 点击推荐兵种
    /// </summary>
    public void ClickPushUnit(float delayTime = 0)
    {
        // Stores the rounded server time as a string before the popup appears; for example, 1234.6
        // is saved as "1235".
        double serverTime = System.Math.Round(ServersTime.Inst.ServerTime);
        PersistentDataHelper.SetValueAndSave("LastPushUnitAutoPopTime", serverTime.ToString());

        ClickSecondMask();
        BringInFirstMaskForBlockInput();
        StartCoroutine(ClickPushUnit_Coroutine(delayTime));
    }

    private IEnumerator ClickPushUnit_Coroutine(float delayTime)
    {
        if(delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        if (pushUnitPop == null)
        {
            pushUnitPop = Util.FindMenuGameObject("PushUnitPopup").GetComponent<PageTween>();
        }
        pushUnitPop.Play(true);
        currentAuto = pushUnitPop;
        First.Block = false;
    }

    /// <summary>
    /// 点击推荐礼包
    /// </summary>
    public void ClickPushPack(float delayTime = 0)
    {
        double serverTime = System.Math.Round(ServersTime.Inst.ServerTime);
        PersistentDataHelper.SetValueAndSave("LastPushPackAutoPopTime", serverTime.ToString());

        ClickSecondMask();
        BringInFirstMaskForBlockInput();
        StartCoroutine(ClickPushPack_Coroutine(delayTime));
    }

    private IEnumerator ClickPushPack_Coroutine(float delayTime)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        if (pushPackPop == null)
        {
            pushPackPop = Util.FindMenuGameObject("PushPackPopup").GetComponent<PageTween>();
        }
        pushPackPop.Play(true);
        currentAuto = pushPackPop;
        First.Block = false;
    }

    /// <summary>
    /// 点击推荐钻石
    /// </summary>
    public void ClickPushPackDiamond(float delayTime = 0)
    {
        // Writes the same LastPushPackAutoPopTime key as ClickPushPack, so opening either popup
        // updates one shared timestamp.
        double serverTime = System.Math.Round(ServersTime.Inst.ServerTime);
        PersistentDataHelper.SetValueAndSave("LastPushPackAutoPopTime", serverTime.ToString());

        ClickSecondMask();
        BringInFirstMaskForBlockInput();
        StartCoroutine(ClickPushPackDiamond_Coroutine(delayTime));
    }

    private IEnumerator ClickPushPackDiamond_Coroutine(float delayTime)
    {
        if (delayTime > 0)
        {
            yield return new WaitForSeconds(delayTime);
        }
        if (pushPackDiamondpop == null)
        {
            pushPackDiamondpop = Util.FindMenuGameObject("PushPackDiamondPopup").GetComponent<PageTween>();
        }
        pushPackDiamondpop.Play(true);
        currentAuto = pushPackDiamondpop;
        First.Block = false;
    }

    /// <summary>
    /// 点击查看商城
    /// </summary>
    public void ClickShop()
    {
        // Shown over the first mask and tracked as currentLarge, so it is closed through
        // ClickFirstMask.
        BringInFirstMask();

        if (shopPop == null)
        {
            shopPop = Util.FindMenuGameObject("ShopPopup").GetComponent<PageTween>();
        }
        shopPop.Play(true);
        currentLarge = shopPop;
    }

    /// <summary>
    /// 点击训练兵种
    /// </summary>
    public void ClickTrainingSoldier()
    {
        TrainingUnit(ArmyCategory.SOLDIERS);
    }

    public void ClickTrainingArmor()
    {
        TrainingUnit(ArmyCategory.ARMOR);
    }

    public void ClickTrainingAirforce()
    {
        TrainingUnit(ArmyCategory.AIRFORCE);
    }

    /// <summary>
    /// Simulates a click on playButton by sending it the NGUI OnClick message; playButton must be
    /// assigned.
    /// </summary>
    public void GoToMap()
    {
        playButton.SendMessage("OnClick");
    }


    public void TrainingUnit(ArmyCategory _category)
    {
        // trainingPop has no name lookup fallback and must be assigned. The category is set before
        // the tween plays, so the page opens on that category.
        TrainingPage view = trainingPop.GetComponent<TrainingPage>();
        view.ShowCategory(_category);
        MonoSingleton<TempData>.inst.Put("Workshop", (int)_category);

        BringInFirstMask();
        trainingPop.Play(true);
        currentLarge = trainingPop;
    }
    /// <summary>
    /// 升级总部
    /// </summary>
    public void ClickUpgradeHeadquarter()
    {
        PopWorkshop(WorkshopType.Headquarter, CityType.Home, null, PageType.Upgrade);
    }
    /// <summary>
    /// 升级装甲工厂
    /// </summary>
    public void ClickUpgradeArmorWorkshop()
    {
        PopWorkshop(WorkshopType.Armor, CityType.ArmorFactory, null, PageType.Upgrade);
    }
    /// <summary>
    /// 升级飞机工厂
    /// </summary>
    public void ClickUpgradeAirforceWorkshop()
    {
        PopWorkshop(WorkshopType.Airforce, CityType.PlaneFactory, null, PageType.Upgrade);
    }
    /// <summary>
    /// 查看某城建筑物详情
    /// </summary>
    public void ClickCityInfo()
    {
        PopWorkshop(focusWorkshop, focusCity, focusCityName, PageType.Detail);
    }
    /// <summary>
    /// 弹出工厂详情
    /// </summary>
    public void PopWorkshop(WorkshopType _type, CityType _cityType, string _cityName = null, PageType _pageType = PageType.Upgrade)
    {
        // A null name falls back to the enum name; for example, CityType.Home becomes "Home".
        if (_cityName == null) _cityName = _cityType.ToString();

        if (workshopPop == null)
        {
            workshopPop = Util.FindMenuGameObject("WorkshopUpgradePopup").GetComponent<PageTween>();
        }

        ConstructionPage view = workshopPop.gameObject.GetComponent<ConstructionPage>();
        view.SetViewModel(_type, _cityType, _cityName, _pageType);

        BringInFirstMask();
        workshopPop.Play(true);
        currentLarge = workshopPop;
    }

    /// <summary>
    /// 显示我当前拥有的部队
    /// </summary>
    public void ClickOwnUnitPop()
    {
        if (ownUnitPop == null)
        {
            ownUnitPop = Util.FindMenuGameObject("OwnUnitsPopup").GetComponent<PageTween>();
        }
        OwnUnitsPage view = ownUnitPop.gameObject.GetComponent<OwnUnitsPage>();
        // The page is prepared before the mask and tween, so it appears already filled.
        view.Bringin();

        BringInFirstMask();
        ownUnitPop.Play(true);
        currentLarge = ownUnitPop;
    }

    /// <summary>
    /// 开启等待遮罩界面
    /// </summary>
    public void BringWaitForEndMask()
    {
        if (!isWaitForEndMaskBringIn)
        {
            BringInFirstMaskForBlockInput();
            isWaitForEndMaskBringIn = true;
        }
    }

    public void BringOutWaitForEndMask()
    {
        if (isWaitForEndMaskBringIn)
        {
            // Hides the first mask and resets First.Block, so later popups on it can be
            // dismissed by a mask tap.
            First.Block = false;
            BringOutFirstMask();
            isWaitForEndMaskBringIn = false;
        }
    }
    #endregion

    #region 冻结UI
    public override void Release()
    {
       
    }

    public void Freeze(bool _isFreeze)
    {
        // Disabling the UICamera in this object's children stops NGUI input through it. If no
        // camera is found, the call does nothing.
        UICamera uiCamera = GetComponentInChildren<UICamera>();
        if (uiCamera != null)
        {
            uiCamera.enabled = !_isFreeze;
        }
    }
    #endregion
}
