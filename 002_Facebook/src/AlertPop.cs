/*
 * Single shared data context for the alert popup, reached through the lazily created inst.
 * Bindable Properties hold the title, message and button texts, plus three flags that select one
 * of four layouts: one button, one button with a sprite in it, one button with a sprite beside the
 * message, or two buttons. Each SetUp variant writes all three flags, translates its texts through
 * LanguageManager and stores its click actions. The button handlers set buttonClicked and then run
 * the matching action. The _Coroutine variants show the alert and yield each frame until
 * buttonClicked becomes true, which AlertPopLogic also triggers when it is disabled.
 */
using EZData;
using MyDebug;
using System.Collections;
using System.Collections.Generic;
public class AlertPop : Context
{

    /// <summary>
    /// Created on the first read of inst; AlertPopLogic binds this same instance to the view.
    /// </summary>
    private static AlertPop _Instance = null;
    public static AlertPop inst
    {
        get
        {
            if (_Instance == null)
                _Instance = new AlertPop();
            return _Instance;
        }
    }
    public AlertPop() { }

    /// <summary>
    /// Holds the translated title; every SetUp variant overwrites it.
    /// </summary>
    private readonly EZData.Property<string> _privateTitleTextProperty = new EZData.Property<string>();
    /// <summary>
    /// The TitleText.
    /// </summary>
    public EZData.Property<string> TitleTextProperty
    {
        get
        {
            return _privateTitleTextProperty;
        }
    }

    /// <summary>
    /// The TitleText.
    /// </summary>
    public string TitleText
    {
        get
        {
            return TitleTextProperty.GetValue();
        }
        set
        {
            TitleTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateMsgTextProperty = new EZData.Property<string>();
    /// <summary>
    /// The MsgText.
    /// </summary>
    public EZData.Property<string> MsgTextProperty
    {
        get
        {
            return _privateMsgTextProperty;
        }
    }

    /// <summary>
    /// The MsgText.
    /// </summary>
    public string MsgText
    {
        get
        {
            return MsgTextProperty.GetValue();
        }
        set
        {
            MsgTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Written only by SetUpWithMessageSprite; other variants leave the previous value in place.
    /// </summary>
    private readonly EZData.Property<string> _privateSpriteNameProperty = new EZData.Property<string>();
    /// <summary>
    /// The SpriteName.
    /// </summary>
    public EZData.Property<string> SpriteNameProperty
    {
        get
        {
            return _privateSpriteNameProperty;
        }
    }

    /// <summary>
    /// The SpriteName.
    /// </summary>
    public string SpriteName
    {
        get
        {
            return SpriteNameProperty.GetValue();
        }
        set
        {
            SpriteNameProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateButtonTextProperty = new EZData.Property<string>();
    /// <summary>
    /// The ButtonText.
    /// </summary>
    public EZData.Property<string> ButtonTextProperty
    {
        get
        {
            return _privateButtonTextProperty;
        }
    }

    /// <summary>
    /// The ButtonText.
    /// </summary>
    public string ButtonText
    {
        get
        {
            return ButtonTextProperty.GetValue();
        }
        set
        {
            ButtonTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Written only by SetUpWithButtonSprite; other variants leave the previous value in place.
    /// </summary>
    private readonly EZData.Property<string> _privateSpriteNameInButtonProperty = new EZData.Property<string>();
    /// <summary>
    /// The SpriteNameInButton.
    /// </summary>
    public EZData.Property<string> SpriteNameInButtonProperty
    {
        get
        {
            return _privateSpriteNameInButtonProperty;
        }
    }

    /// <summary>
    /// The SpriteNameInButton.
    /// </summary>
    public string SpriteNameInButton
    {
        get
        {
            return SpriteNameInButtonProperty.GetValue();
        }
        set
        {
            SpriteNameInButtonProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Button1Text and Button2Text are written only by the two-button SetUp, which pairs them with
    /// callback1 and callback2.
    /// </summary>
    private readonly EZData.Property<string> _privateButton1TextProperty = new EZData.Property<string>();
    /// <summary>
    /// The Button1Text.
    /// </summary>
    public EZData.Property<string> Button1TextProperty
    {
        get
        {
            return _privateButton1TextProperty;
        }
    }

    /// <summary>
    /// The Button1Text.
    /// </summary>
    public string Button1Text
    {
        get
        {
            return Button1TextProperty.GetValue();
        }
        set
        {
            Button1TextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateButton2TextProperty = new EZData.Property<string>();
    /// <summary>
    /// The Button2Text.
    /// </summary>
    public EZData.Property<string> Button2TextProperty
    {
        get
        {
            return _privateButton2TextProperty;
        }
    }

    /// <summary>
    /// The Button2Text.
    /// </summary>
    public string Button2Text
    {
        get
        {
            return Button2TextProperty.GetValue();
        }
        set
        {
            Button2TextProperty.SetValue(value);
        }
    }

    ///<summary>
    ///The IsMessageWithSprite.
    ///</summary>
    private readonly EZData.Property<bool> _privateIsMessageWithSpriteProperty = new EZData.Property<bool>();
    /// <summary>
    /// The IsMessageWithSprite.
    /// </summary>
    public EZData.Property<bool> IsMessageWithSpriteProperty
    {
        get
        {
            return _privateIsMessageWithSpriteProperty;
        }
    }

    /// <summary>
    /// The IsMessageWithSprite.
    /// </summary>
    public bool IsMessageWithSprite
    {
        get
        {
            return IsMessageWithSpriteProperty.GetValue();
        }
        set
        {
            IsMessageWithSpriteProperty.SetValue(value);
        }
    }

    ///<summary>
    ///The IsTwoButtons.
    ///</summary>
    private readonly EZData.Property<bool> _privateIsTwoButtonsProperty = new EZData.Property<bool>();
    /// <summary>
    /// The IsTwoButtons.
    /// </summary>
    public EZData.Property<bool> IsTwoButtonsProperty
    {
        get
        {
            return _privateIsTwoButtonsProperty;
        }
    }

    /// <summary>
    /// The IsTwoButtons.
    /// </summary>
    public bool IsTwoButtons
    {
        get
        {
            return IsTwoButtonsProperty.GetValue();
        }
        set
        {
            IsTwoButtonsProperty.SetValue(value);
        }
    }




    ///<summary>
    ///The IsSpriteInButton.
    ///</summary>
    private readonly EZData.Property<bool> _privateIsSpriteInButtonProperty = new EZData.Property<bool>();
    /// <summary>
    /// The IsSpriteInButton.
    /// </summary>
    public EZData.Property<bool> IsSpriteInButtonProperty
    {
        get
        {
            return _privateIsSpriteInButtonProperty;
        }
    }

    /// <summary>
    /// The IsSpriteInButton.
    /// </summary>
    public bool IsSpriteInButton
    {
        get
        {
            return IsSpriteInButtonProperty.GetValue();
        }
        set
        {
            IsSpriteInButtonProperty.SetValue(value);
        }
    }

    public string ErrorCode
    {
        get;
        set;
    }

    public void OnButtonClicked()
    {

        // Set before the action runs, so a waiting coroutine is released even if the action
        // throws.
        buttonClicked = true;
        // A null action is allowed; the click then only marks the alert as answered.
        if (callback != null)
            callback();
    }

    public void OnButton1Clicked()
    {

        buttonClicked = true;
        if (callback1 != null)
            callback1();
    }

    public void OnButton2Clicked()
    {
        buttonClicked = true;
        if (callback2 != null)
            callback2();
    }

    /// <summary>
    /// The one-button variants write only callback, and the two-button variant writes only
    /// callback1 and callback2. Actions stay stored after they run.
    /// </summary>
    private System.Action callback;
    private System.Action callback1;
    private System.Action callback2;

    /// <summary>
    /// Public so AlertPopLogic can set it on disable; only the _Coroutine variants reset it to
    /// false.
    /// </summary>
    public bool buttonClicked = false;

    public void SetUp(string titleText, string msgText, string buttonText, System.Action callback = null)
    {
        // Every variant writes all three flags, so the layout used by the previous alert is
        // switched off.
        IsTwoButtons = false;
        IsSpriteInButton = false;
        IsMessageWithSprite = false;
        TitleText = LanguageManager.inst.GetText(titleText);
        // Every text argument goes through GetText, including already translated messages and the
        // numeric button texts passed in by AlertFor.
        MsgText = LanguageManager.inst.GetText(msgText);

        ButtonText = LanguageManager.inst.GetText(buttonText);
        this.callback = callback;
    }

    public void SetUpWithMessageSprite(string titleText, string msgText, string buttonText, string spriteName, System.Action callback = null)
    {
        IsTwoButtons = false;
        IsSpriteInButton = false;
        IsMessageWithSprite = true;
        TitleText = LanguageManager.inst.GetText(titleText);
        MsgText = LanguageManager.inst.GetText(msgText);
        ButtonText = LanguageManager.inst.GetText(buttonText);
        // The sprite name is stored untranslated.
        SpriteName = spriteName;
        this.callback = callback;
    }

    public void SetUpWithButtonSprite(string titleText, string msgText, string buttonText, string spriteNameInButton, System.Action callback = null)
    {

        IsTwoButtons = false;
        IsSpriteInButton = true;
        IsMessageWithSprite = false;
        TitleText = LanguageManager.inst.GetText(titleText);
        MsgText = LanguageManager.inst.GetText(msgText);
        ButtonText = LanguageManager.inst.GetText(buttonText);
        SpriteNameInButton = spriteNameInButton;
        this.callback = callback;
    }

    public void SetUp(string titleText, string msgText, string button1Text, string button2Text, System.Action callback1, System.Action callback2)
    {
        IsTwoButtons = true;
        IsSpriteInButton = false;
        IsMessageWithSprite = false;
        TitleText = LanguageManager.inst.GetText(titleText);
        MsgText = LanguageManager.inst.GetText(msgText);
        Button1Text = LanguageManager.inst.GetText(button1Text);
        Button2Text = LanguageManager.inst.GetText(button2Text);
        this.callback1 = callback1;
        this.callback2 = callback2;
    }

    /// <summary>
    /// SetUp runs first and the flag is reset afterwards, so a click left over from an earlier
    /// alert does not end this wait. The loop then yields one frame at a time until a button
    /// handler or AlertPopLogic.OnDisable sets the flag.
    /// </summary>
    public IEnumerator Setup_Coroutine(string titleText, string msgText, string buttonText, System.Action callback = null)
    {
        SetUp(titleText, msgText, buttonText, callback);
        buttonClicked = false;
        while (!buttonClicked)
        {
            yield return null;
        }
    }

    public IEnumerator SetUpWithMessageSprite_Coroutine(string titleText, string msgText, string buttonText, string spriteName, System.Action callback = null)
    {
        SetUpWithMessageSprite(titleText, msgText, buttonText, spriteName, callback);
        buttonClicked = false;
        while (!buttonClicked)
        {
            yield return null;
        }
    }

    public IEnumerator SetUpWithButtonSprite_Coroutine(string titleText, string msgText, string buttonText, string spriteNameInButton, System.Action callback = null)
    {
        SetUpWithButtonSprite(titleText, msgText, buttonText, spriteNameInButton, callback);
        buttonClicked = false;
        while (!buttonClicked)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Same wait as the one-button version; either button or disabling the popup ends it.
    /// </summary>
    public IEnumerator Setup_Coroutine(string titleText, string msgText, string button1Text, string button2Text, System.Action callback1, System.Action callback2)
    {
        SetUp(titleText, msgText, button1Text, button2Text, callback1, callback2);
        buttonClicked = false;
        while (!buttonClicked)
        {
            yield return null;
        }
    }
}
