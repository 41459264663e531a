/*
 * Pauses this object's legacy Animation while its bound unit stands still off-screen, and resumes
 * it otherwise, checking every frame. BindUnit supplies the unit and the screen margin. Update
 * reads the unit whenever global state 64 is off, so BindUnit has to run before then. The
 * component removes itself in the "RecordPNG" scene.
 */
using UnityEngine;

public class AnimEnableControl : MonoBehaviour {
    private BasicUnit unit;
    private Animation anim;
    private Transform mTrans;
    /// <summary>
    /// Margin passed to IsPointVisable. BindUnit sets it to 50 for soldiers and 100 for every other
    /// category.
    /// </summary>
    private int offset = 100;
	// Use this for initialization
	void Awake () {

        mTrans = transform;
        anim = gameObject.GetComponent<Animation>();

        if (Application.loadedLevelName == "RecordPNG")
        {
            GameObject.Destroy(this);
        }
    }

    public void BindUnit(BasicUnit _unit)
    {
        unit = _unit;
        if (_unit.Category == ArmyCategory.SOLDIERS)
        {
            offset = 50;
        }
        else
        { 
            offset = 100;
        }
    }
	// Update is called once per frame
	void Update () {
        // While state 64 is on or the unit IsONA, nothing changes, and the enabled flag keeps
        // whatever value it last had.
        if (!GlobalStateKeeper.Instance.IsInState(64) && !unit.IsONA)
        {
            bool onScreen = ScreenInformation.BattlefieldScreen.IsPointVisable(mTrans.position, offset);
            // Only a unit that is both off-screen and in Stand is paused. A moving or attacking
            // unit keeps animating off-screen.
            if (onScreen == false && unit.CurState == UnitState.Stand)
            {
                if (anim.enabled == true)
                {
                    anim.enabled = false;
                }
            }
            else
            {
                if (anim.enabled == false)
                {
                    anim.enabled = true;
                }
            }
        }
	}
}
