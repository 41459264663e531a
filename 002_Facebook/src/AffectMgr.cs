/*
 * The small state icons above a unit's health bar: attack raised, in defence, being healed. Each
 * icon is shown or hidden on its own; the isHide flags tell what is shown now (all hidden at
 * first).
 */
using UnityEngine;

public class AffectMgr : MonoBehaviour
{
    public GameObject atkIcon;
    public GameObject defIcon;
    public GameObject healIcon;

    public bool isHideAtk = true;
    public bool isHideDef = true;
    public bool isHideHeal = true;

    void Awake()
    {
        HideAtk(true);
        HideDef(true);
        HideHeal(true);
    }

    public void HideAtk(bool _hide)
    {
        isHideAtk = _hide;
        SetIcon(atkIcon, _hide);
    }

    public void HideDef(bool _hide)
    {
        isHideDef = _hide;
        SetIcon(defIcon, _hide);
    }

    public void HideHeal(bool _hide)
    {
        isHideHeal = _hide;
        SetIcon(healIcon, _hide);
    }

    void SetIcon(GameObject _icon, bool _hide)
    {
        if (_icon != null)
        {
            _icon.SetActive(!_hide);
        }
    }
}
