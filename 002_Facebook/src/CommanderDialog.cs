/*
 * The commander's speech box (menu and battle): shows a line of text with the face of the
 * country's commander (none for Country.NONE) until the player taps it, which runs the given
 * action (usually BringOut). The face stands on the left for one's own commander and on the right
 * for the enemy's. Ready-made lines announce a newly open unit and the start and the win of a
 * boss mission (language keys UnlockUnitWarn, BossStart_<mission>, BossWin_<mission>).
 */
using UnityEngine;

public class CommanderDialog : MonoBehaviour
{
    public GameObject panel;
    public UILabel textLabel;
    public UISprite faceSprite;

    private static CommanderDialog _inst;
    public static CommanderDialog Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(CommanderDialog)) as CommanderDialog;
            }
            return _inst;
        }
    }

    public static bool Exist
    {
        get { return Inst != null; }
    }

    private bool isFocus;
    private Callback onTap;
    private float faceX;

    public bool IsFocus
    {
        get { return isFocus; }
    }

    void Awake()
    {
        _inst = this;
        faceX = Mathf.Abs(faceSprite.transform.localPosition.x);
        panel.SetActive(false);
    }

    void OnDestroy()
    {
        if (_inst == this)
        {
            _inst = null;
        }
    }

    public void BringIn(string _text, Callback _onTap, Country _country, bool _faceRight)
    {
        onTap = _onTap;
        textLabel.text = _text;
        if (_country == Country.NONE)
        {
            faceSprite.gameObject.SetActive(false);
        }
        else
        {
            faceSprite.gameObject.SetActive(true);
            faceSprite.spriteName = _country + "Commander";
        }
        Vector3 facePos = faceSprite.transform.localPosition;
        facePos.x = _faceRight ? faceX : -faceX;
        faceSprite.transform.localPosition = facePos;
        isFocus = true;
        panel.SetActive(true);
    }

    public void BringOut()
    {
        isFocus = false;
        onTap = null;
        panel.SetActive(false);
    }

    /// <summary>NGUI click on the dialog.</summary>
    void OnClick()
    {
        if (!isFocus)
        {
            return;
        }
        if (onTap != null)
        {
            onTap();
        }
        else
        {
            BringOut();
        }
    }

    public void WarnUnlockUnit(string _unitCode)
    {
        LanguageManager lm = MonoSingleton<LanguageManager>.inst;
        BringIn(lm.GetText("UnlockUnitWarn", lm.GetText(Player.Instance.UnitHeadCode + _unitCode)), BringOut, GlobalStateKeeper.Instance.PlayerCountry, false);
    }

    public void WarnStartBossDialog(string _missionID)
    {
        BringIn(MonoSingleton<LanguageManager>.inst.GetText("BossStart_" + _missionID), BringOut, GlobalStateKeeper.Instance.OppositeCountry, true);
    }

    public void WarnWinBossDialog(string _missionID)
    {
        BringIn(MonoSingleton<LanguageManager>.inst.GetText("BossWin_" + _missionID), BringOut, GlobalStateKeeper.Instance.PlayerCountry, false);
    }
}
