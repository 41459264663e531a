/*
 * A unit that attaches a MedicComponent with range EtceteraValue.fixRange and lays a mine after
 * standing still for a set time. CastSkill records the start time in buildTime, and Update polls
 * it each frame, creating the mine at buildPos once EtceteraValue.buildMineTime has passed.
 * Moving, dying, re-initialising and pooling all reset buildTime to -1, so an interrupted build
 * never completes.
 */
using UnityEngine;

public class ENGINEERING : SimpleTank {
	public Transform buildPos;
	/// <summary>
	/// -1 means no build is in progress; any other value is the Time.time at which the build began.
	/// </summary>
	public float buildTime = -1;
	private Vector3 pointPos;

	private MedicComponent mc;

	protected override string GetGunTransName() 
	{
		return "body";
	}

	public override void Regression()
	{
		base.Regression();
		buildTime = -1;
    }

	protected override void InitCompleted()
	{
		base.InitCompleted();

		// The component is added only the first time and is reused when a pooled unit is
		// initialised again.
		if (mc == null) {
			mc = gameObject.AddComponent<MedicComponent>();
			mc.SetRange(EtceteraValue.fixRange);
		}
        mc.Init(this);

        ResetBuildState();
    }

	public override void StartMove()
	{
		ResetBuildState();
		base.StartMove();
	}

	public override void MoveProgress()
	{
		ResetBuildState();
		base.MoveProgress();
	}

	public override void StartDie()
	{
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);
        ResetBuildState();
        mc.OnUnitDie();
        base.StartDie();
	}

	public override void SetSelected(bool _isSelected) 
	{
		isSelected = _isSelected;
		ClearPath();
		StopMove();
	}

    protected override void Update()
    {
        base.Update();
		if (buildTime != -1) 
		{
			float _dis = Time.time - buildTime;
			if (_dis > EtceteraValue.buildMineTime)
			{
				MineManager.Inst.CreateMine(DataUtil.GetVisableZ(buildPos.position), Quaternion.identity, 800, true);
				ResetBuildState();
				StartIdle();
			}
		}
    }

	private void ResetBuildState()
	{
		buildTime = -1;
	}

	public override void CastSkill(string name)
	{
        buildTime = Time.time;
        EndMove();
        _anim.Stop();
    }
    
	protected override void GunFire()
	{
		if (!ScreenInformation.BattlefieldScreen.IsPointVisable(myFirePos.position, 50))
		{
			return;
		}
        PackedSprite _applySprite = ExplosionManager.instance.MakeExpEffect(ExplosionType.Z1FIRE, myFirePos.position, Quaternion.identity, 1);
		if (_applySprite != null && 
			BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right)
		{
			_applySprite.transform.Rotate(0, 180, 0);
        }
    }
}
