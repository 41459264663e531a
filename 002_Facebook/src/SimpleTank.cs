/*
 * Tank variant that drives its Animation clips directly. It adds an engine sound whose volume
 * falls off with distance to the camera and fades between a moving level and a quieter idle level.
 * State hooks start the matching sound before the shared pre-enter step, and IdleProgress and
 * MoveProgress recompute the volume every frame. Death stops the engine, plays the explosion,
 * shakes the camera and schedules EndDie, while DieProgress fades the renderers out over the last
 * second before dieTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyDebug;


public class SimpleTank : General_Tank_2D
{
    private float dieTime ;

    private Renderer[] r;


    #region 音效相关

    /// <summary>
    /// This is a squared distance, 700 units, within which the engine plays at full volume.
    /// </summary>
    private float VolumeDis = 490000;
    /// <summary>
    /// Fade multiplier driven by VolumeFade: it goes to 1 while moving and 0.4 while idle.
    /// </summary>
    private float volumeScale = 1f;

    #endregion

    public SimpleTank() : base()
    {
    }



    public override void ResetMoveDir(UnitDirection _moveDir)
    {
        base.ResetMoveDir(_moveDir);
		// Retreating tanks play the run clip backwards at speed -1.
		_anim["run"].speed = isRetreating ? -1 : 1;
    }

    // Idle
    public override void StartIdle()
    {
        StartIdleSound();
        PreEnterIdle();
        // 方向归零
        ResetDefaultMoveDir();

		_anim.Play("stand");
    }

    public override void IdleProgress()
    {
        SetMoveVolume();
        // While a shot is still animating, the tank does not re-enter attack.
        if (_anim.IsPlaying("fire"))
        {
            return;
        }
        // 若是ONA, 则不进行索敌.
        if (isONA)
            return;

        if (target != null)
        {
            StartAttack(target);
        }
    }

    public override void EndIdle()
    {
    }

    // Move

    /// <summary>
    /// 开始移动接口
    /// </summary>
    public override void StartMove()
    {
        StartMoveSound();
        PreEnterMove();

		_anim["run"].wrapMode = WrapMode.Loop;
		
		_anim.CrossFade("run");

        if (null != moveComponent)
        {
            moveComponent.StartMove();
        }
    }

    public override void MoveProgress()
    {
        SetMoveVolume();
        if (isONA)
            return;

        if (target != null)
        {
            StartAttack(target);
        }
    }


    public override void EndMove()
    {
        StartIdleSound();
        if (null != moveComponent)
        {
            moveComponent.StopMove();
        }

    }

    public override void StartAttack(BasicUnit _tar)
    {
        PreEnterAttack(_tar);
		
		// A fire clip that is already playing is left to finish; any other clip is stopped.
		if (!_anim.IsPlaying("fire")) {
			_anim.Stop();
		}
		_anim["fire"].wrapMode = WrapMode.Once;
    }

    public override void AttackProgress()
    {
        base.AttackProgress();
    }

    public override void EndAttack()
    {
        target = null;
    }

    public override void StartDie()
    {
        StopSound();
        PreEnterDie();

        if (null != moveComponent)
        {
            moveComponent.ClearPath();
        }

        // 播放坦克爆炸音效
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);

        // 播放爆炸特效
        float scale = ExplosionManager.instance.GetExplosionScale(unitCode);
        ExplosionManager.instance.MakeOverExp(_transform.position + Vector3.back, scale);

        InGameCameraControl.Inst.ShakeCamera(5, 0.3f);

        // 停一下别让动画乱跑
        _anim.Stop();
		bool hasPlayDestroyAnim = false;
		// Any exception while checking or playing the clip counts as having no destroy clip, so
		// the 3 s path below still runs.
		try
		{
			if( _anim.AnimationClipExists( "destroy" ) )
			{
				// ClampForever holds the last destroy frame until EndDie runs 5 s later.
				_anim["destroy"].wrapMode = WrapMode.ClampForever;
                _anim.Play("destroy");
                Invoke("EndDie", 5);
				dieTime = Time.time + 5;
                hasPlayDestroyAnim = true;
			} else {
				hasPlayDestroyAnim = false;
			}
		}
		catch
		{
		 	hasPlayDestroyAnim = false; 
		}
		
		// 没有摧毁动画就快点销毁
		if( !hasPlayDestroyAnim )
		{
            // Without the clip, EndDie comes after 3 s and dieTime drives the fade-out in DieProgress.
            Invoke("EndDie", 3);
            dieTime = Time.time + 3;
		}
		// The renderers collected here are the ones DieProgress fades.
		r = gameObject.GetComponentsInChildren<Renderer>();
    }

    public override void DieProgress()
    {
        // The fade covers the final second: alpha is dieTime minus now, so 0.25 s before dieTime
        // gives alpha 0.25.
        if ( Time.time > dieTime - 1 && r != null)
        {
            foreach (Renderer item in r)
            {
                PackedSprite spr = item.GetComponent<PackedSprite>();
                if (spr != null)
                {
					spr.SetColor(new Color(1,1,1,dieTime - Time.time));
                }
                else if (unitColorMgr != null)
                {
                    Color C = unitColorMgr.color;
                    C.a = dieTime - Time.time;
                    unitColorMgr.color = C;
                }
            }
        }
    }

    public override void EndDie()
    {
        PreExitDie();

    }

    #region 音效相关

    protected void SetMoveVolume()
    {
        float _distance = Vector3.SqrMagnitude(audioListenerTransform.position - transform.position);
        float _volume = 1f;
        if (_distance < VolumeDis)
        {
            _volume = 1f;
        }
        else
        {
            // Past 700 units, volume falls off with the inverse square of distance. At 1400 units
            // the squared distance is 1960000, giving 490000/1960000 = 0.25 before maxVolume and
            // volumeScale are applied.
            _volume = VolumeDis /_distance;
        }
        _volume *= maxVolume;
        audioSource.volume = _volume * volumeScale;
    }

    private IEnumerator VolumeFade(float _volumeScale)
    {
        while (Mathf.Abs(_volumeScale - volumeScale) > 0.02f)
        {
            // Each frame closes about 2*deltaTime of the remaining gap, then snaps to the goal
            // once within 0.02.
            volumeScale = Mathf.Lerp(volumeScale, _volumeScale, Time.deltaTime * 2);
            yield return null;
        }
        volumeScale = _volumeScale;
    }

    protected void StartMoveSound()
    {
		if (!GlobalStateKeeper.Instance.IsSoundOn())
			return ;
		if (!audioSource.isPlaying) 
		{
			audioSource.Play();
		}
        // Stopping by name ends any fade still running, so two fades never fight over volumeScale.
        StopCoroutine("VolumeFade");
        StartCoroutine("VolumeFade", 1f);
    }

    protected void StartIdleSound()
    {
		if (!GlobalStateKeeper.Instance.IsSoundOn())
			return ;
		if (!audioSource.isPlaying) 
		{
			audioSource.Play();
		}
        StopCoroutine("VolumeFade");
        StartCoroutine("VolumeFade", 0.4f);
    }
    public void StopSound()
    {
		// With sound off, these methods return without touching the audio source.
		if (!GlobalStateKeeper.Instance.IsSoundOn())
			return ;
		audioSource.Stop();
    }

    #endregion

}
