/*
 * An anti-air unit whose attack start stops the run and stand clips, then plays its ready clip
 * forward against air targets and backward against all others.
 */
using UnityEngine;

public class FLAK : GunRotatableTank {

    protected override string GetGunTransName() 
    {
        return "gun";
    }

	public override void StartAttack(BasicUnit _tar)
	{
		PreEnterAttack(_tar);
		if(_anim.IsPlaying ("run")) {
			_anim.Stop("run");
		}
		
		if(_anim.IsPlaying ("stand")) {
			_anim.Stop("stand");
		}
		
		if(_tar != null) {
			if(target.Category == ArmyCategory.AIRFORCE) {
				// Forward play jumps to the clip's end if it has already advanced, so a raised gun
				// stays raised; otherwise it starts from 0.
				_anim["ready"].time =  _anim["ready"].time > 0 ? _anim["ready"].length : 0;
				_anim["ready"].speed = 1;
				_anim.Play("ready");
			}else {
				_anim["ready"].time =  _anim["ready"].time < _anim["ready"].length ? _anim["ready"].time : _anim["ready"].length;
				_anim["ready"].speed = -1;
				_anim.Play("ready");
			}
		}
		
		_anim["fire"].wrapMode = WrapMode.Once;
	}
}
