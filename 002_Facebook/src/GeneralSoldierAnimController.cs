/*
 * Standard soldier animations on top of the base controller's BoneAnimation: fire, ready, run,
 * dead1, and a looping stand1 with idle variations. Update polls every half second, and once the
 * scheduled time has passed while stand1 plays, it calls Relax. Relax plays stand2 or stand3 once
 * and queues stand1. Both CrossFadeToStand and Relax push the next relax 8 to 15 seconds ahead.
 */
using System;
using UnityEngine;

public class GeneralSoldierAnimController : SoldierAnimationController
{
    /// <summary>
    /// Absolute Time.time of the next relax. A value of 0 means nothing is scheduled yet.
    /// </summary>
    private float nextPlayRelaxTime;
    private float lastSeekRelaxTime;

    public override float Fire()
    {
        boneAnim["fire"].time = 0f;
        boneAnim.Play("fire");
        // Sets the wrap mode of the whole animation, not just the fire clip. The returned clip
        // length lets the caller time the shot.
        boneAnim.wrapMode = WrapMode.ClampForever;

        return boneAnim["fire"].length;
    }

    public override bool IsFiring()
    {
        return boneAnim.IsPlaying("fire");
    }

    public override void CrossFadeToStand()
    {
        boneAnim.Stop();
		        
        string aniName = "stand1";
        boneAnim[aniName].wrapMode = WrapMode.Loop;
        // A random speed between 0.9 and 1.2 keeps soldiers standing together from looping in
        // sync.
        boneAnim[aniName].speed = UnityEngine.Random.Range(0.9f, 1.2f);

        boneAnim.CrossFade(aniName);
        ResetNextPlayRelaxTime();
    }
    
    public override void CrossFadeToRun()
    {
        // Skipped while run is already playing, so repeated calls don't restart the clip.
        if (boneAnim.IsPlaying("run") == false)
        {
            boneAnim.Stop();
            boneAnim["run"].wrapMode = WrapMode.Loop;
            boneAnim.CrossFade("run");
        }
    }

    public override void ReadyToAttack()
    {
        boneAnim.Stop("run");
        boneAnim.Stop("stand1");
        boneAnim.Stop("stand2");
		boneAnim.Stop("stand3");

        // Stand and run clips are stopped regardless, but ready is not cross-faded while fire
        // plays, so a shot in progress is not interrupted.
        if (boneAnim.IsPlaying("fire") == false)
        {
            boneAnim.wrapMode = WrapMode.Once;
            boneAnim["ready"].wrapMode = WrapMode.Once;
            boneAnim["ready"].time = 0f;
            boneAnim.CrossFade("ready");
        }
    }

    public override float DestroyAnim()
    {
        boneAnim["dead1"].wrapMode = WrapMode.Once;
        boneAnim.CrossFade("dead1");

        return boneAnim["dead1"].length;
    }

    public override void StopAllAnim()
    {
        boneAnim.Stop();
    }

    public override void Relax()
    {
        // Relax only starts from the stand1 loop.
        if (boneAnim.IsPlaying("stand1") == false)
        {
            return;
        }
        // In state 64 the visibility test is skipped and the unit counts as on-screen.
        bool inNeedView = GlobalStateKeeper.Instance.IsInState(64);
        bool onScreen = true;
        if (!inNeedView)
        {
            onScreen = ScreenInformation.BattlefieldScreen.IsPointVisable(transform.position, 50);
            
        }
        if (onScreen)
        {
            boneAnim.Stop();

            string targetAniName = "stand2";
            // With random.Next(0,100) < 50, stand3 is picked for 50 of 100 values when that clip
            // exists.
            if (boneAnim.AnimationClipExists("stand3") && random.Next(0, 100) < 50)
            {
                targetAniName = "stand3";
            }
            // A voice clip named after the unit code and the chosen clip, such as code_stand2,
            // plays only for the focused unit in state 64.
            if (inNeedView && PageController.FocusUnit == unit.UnitCode)
            {
                UnitsAudioHelper.PlayeUIClip(unit.UnitCode + "_" + targetAniName);
            }

            boneAnim[targetAniName].wrapMode = WrapMode.Once;
            boneAnim.CrossFade(targetAniName);
            boneAnim["stand1"].wrapMode = WrapMode.Loop;
            boneAnim["stand1"].speed = UnityEngine.Random.Range(0.9f, 1.2f);
            // Queued so that the looping stand1 resumes after the one-shot clip ends.
            boneAnim.CrossFadeQueued("stand1");
        }
        
        // The schedule is pushed forward even when the unit was off-screen and nothing played.
        ResetNextPlayRelaxTime();
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        // 每0.5秒检查一次Relax
        if (Time.time - lastSeekRelaxTime > 0.5f)
        {
            lastSeekRelaxTime = Time.time;

            if (Time.time > GetNextPlayRelaxTime() && boneAnim.IsPlaying("stand1"))
            {
                Relax();
            }
        }
    }

    /// <summary>
    /// 获取下一次放松动作的时间（绝对时间）
    /// </summary>
    private float GetNextPlayRelaxTime()
    {
        // Lazily schedules the first relax on the first poll.
        if (nextPlayRelaxTime == 0f)
        {
            ResetNextPlayRelaxTime();
        }
        return nextPlayRelaxTime;
    }

    /// <summary>
    /// 重置下一次放松动作时间（绝对时间）
    /// </summary>
    private void ResetNextPlayRelaxTime()
    {
        // Delay is in the range [8, 15) seconds. Example: NextDouble 0.5 gives 8 + 3.5, so the
        // next relax comes 11.5 seconds from now.
        float time = 8f + (float)random.NextDouble() * 7f;
        nextPlayRelaxTime = Time.time + time;
    }
}
