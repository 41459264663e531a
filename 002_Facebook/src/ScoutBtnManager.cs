/*
 * Plays the star effect on a map city: after a workshop upgrade and after a city is captured. The
 * effect is the city icon's "StarAnim" child, played with the named clip or its default one.
 */
using UnityEngine;

public class ScoutBtnManager
{
    private static ScoutBtnManager _inst = null;
    public static ScoutBtnManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new ScoutBtnManager();
            }
            return _inst;
        }
    }

    public void PlayStarAnim(Transform _cityTrans, string _animName)
    {
        Transform star = _cityTrans.Find("StarAnim");
        if (star == null)
        {
            return;
        }
        star.gameObject.SetActive(true);
        Animation anim = star.GetComponent<Animation>();
        if (anim != null)
        {
            if (string.IsNullOrEmpty(_animName))
            {
                anim.Play();
            }
            else
            {
                anim.Play(_animName);
            }
        }
    }
}
