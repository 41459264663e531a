/*
 * A gun-rotating unit with a custom idle. When it enters idle and the opposing side has no units
 * left, it plays its ready clip backward from its current time, clamped to the clip length, and
 * hands that time to StartIdle_delay. Otherwise it simply cross-fades to the stand clip.
 */
using UnityEngine;

public class M40 : GunRotatableTank
{
    protected override string GetGunTransName() 
    {
        return "paoguan";
    }

    public override void StartIdle()
    {
        PreEnterIdle();
        ResetDefaultMoveDir();
        int otherSideSoldierNum = isA ? UnitManager2D.Instance.UnitListB.Count : UnitManager2D.Instance.UnitListA.Count;
        if (otherSideSoldierNum == 0)
        {
            _anim["ready"].time = _anim["ready"].time < _anim["ready"].length ? _anim["ready"].time : _anim["ready"].length;
            _anim["ready"].speed = -1;
            _anim.Play("ready");
            StartCoroutine(StartIdle_delay(_anim["ready"].time));
            return;
        }
        _anim.CrossFade("stand");
    }
}
