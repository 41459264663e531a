/*
 * Controls a capture point where soldiers build a tower. A soldier standing still inside its
 * side's rectangle starts a timed build shown by a MiddleBornBuildBar; leaving, walking out or
 * dying cancels it. Finishing creates a tower unit for the builder's side and binds it here.
 * Messenger events report a dead tower, a dragged point passing over the area and the end of
 * dragging. The point registers with BornPointMgr in Start and removes itself on destroy; Level is
 * 0 when empty and 2 once a tower is bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiddleBornPoint : MonoBehaviour {

	private const int NEARBY_OFFSET = 100;
	public MiddleBornBuildBar mbb;
	
	/// <summary>
	/// Offset from the point to each side's capture rectangle; negated on the right side so the
	/// layout mirrors.
	/// </summary>
	public Vector3 centerpos = new Vector3(120,0,0);
	/// <summary>
	/// Capture rectangle size. With centerpos (120,0,0), the own-side rectangle spans x from
	/// position-170 to position-70 and y within ±60.
	/// </summary>
	private float width = 100;
	private float height = 120;
	public float buildTime = 5;

	public int Level;
	
	private bool isBuilding;
	public TwinkleSprite twinkleSprite;

	private float startTime;
	private BasicUnit myUnit;  // the result
	private BasicUnit buildingUnit;

	private MBPSTATE currentState;
	public PackedSprite coverSprite;
	public MiddleBornPrompt promt;
	public PackedSprite captureSmoke;

	private Vector3 curPromptPos;

	public MBPSTATE CurrentState
	{
		get
		{
			return currentState;
		}
	}

	public bool IsBuilding
	{
		get
		{
			return isBuilding;
		}
	}

    public bool IsInitBuild;  // 一开始就有的建筑
	public int unitLevel;

	// Use this for initialization
	void Start () 
	{
		ShowCoverSprite("NONE");

		// Mirrors the capture offset and the prompt for a player on the right side.
		if(BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
			centerpos = -centerpos;
			Vector3 pos = promt.transform.localPosition;
			pos.x = -pos.x;
			promt.transform.localPosition = pos;
			
			Vector3 eular = promt.transform.localEulerAngles;
			eular.y = 180;
			promt.transform.localEulerAngles = eular;
		}
		
		BornPointMgr.Instance.RegisterBornPoint(this);

		Messenger<string,bool>.AddListener("TowerDeadEvent",TowerDead);
		
		mbb.Cancel();

        // 下一帧调整位置
		StartCoroutine(AutoAdaptPosition());
			
		currentState = MBPSTATE.EMPTY;

		Messenger <Vector3>.AddListener("DragWorldPoint", DragWorldPointDetect);
		Messenger.AddListener("EndDetect" , ExitDetected);

		if(IsInitBuild)
		{
			// Passing false builds the initial tower through OppositeCommander2D.
			BuildTower(false);
		}
	}

	void OnDestroy()
	{
		if (BornPointMgr.Exsits)
		{
			BornPointMgr.Instance.RemoveBornPoint(this);
		}

		Messenger<string,bool>.RemoveListener("TowerDeadEvent",TowerDead);
		Messenger <Vector3>.RemoveListener("DragWorldPoint", DragWorldPointDetect);
		Messenger .RemoveListener("EndDetect" , ExitDetected);

		myUnit = null;
		buildingUnit = null;
	}

	IEnumerator AutoAdaptPosition()
	{
		yield return null;
		transform.position = DataUtil.GetSuitablePos(transform.position);
	}

	void TowerDead(string name,bool _isA)
	{
		// name和敌我都与当前塔一致，说明塔被摧毁
		if (myUnit != null && myUnit.name == name && myUnit.IsA == _isA)
		{
			Level = 0;
			
				// Dropping Level to 0 lets OnTriggerEnter accept a new builder.
				BornPointMgr.Instance.RemoveMiddleBornPoint(this,myUnit.IsA);

				CancelUpgrade();
			
			myUnit = null;
			currentState = MBPSTATE.EMPTY;
			ShowCoverSprite("NONE");
		}
	}

	void OnBuildingComplete()
	{
		// Outside state 32 nothing happens and isBuilding stays true, so Update retries every
		// frame until the state holds.
		if (GlobalStateKeeper.Instance.IsInState(32))
		{
			captureSmoke.PlayAnim(0);
			// The tower goes to the builder's side; BindTowerUnit then ends the build through
			// CancelBuilding.
			BuildTower(buildingUnit.IsA);
			UnitsAudioHelper.PlayClip("middlePointCaputure", transform.position);
		}
	}

	private void BuildTower(bool _isA)
	{
		string unitCode;
		System.Collections.Generic.List<BasicUnit> l = null;
		
		// ---   打造 middlePoint内的Unit Create  ---
		if(_isA)
		{
			// The unit code is the country head code plus C2; the first unit of the returned list
			// becomes the tower.
			unitCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.PlayerCountry) + "C2";  
			l = PlayerCommander2D.Instance.CreateNormalArmy(unitCode, DataUtil.GetVisableZ(transform.position), unitLevel);
		}else
		{
			unitCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.OppositeCountry) + "C2";
			l = OppositeCommander2D.Instance.CreateArmyAtPoint(unitCode, DataUtil.GetVisableZ(transform.position), unitLevel);
		}
		BindTowerUnit(l[0]);
		Messenger<bool>.Broadcast("BuildTower",_isA);
	}
	
	public void BindTowerUnit(BasicUnit _unit)
	{
		myUnit = _unit;

		// For IsOA units, the point's x coordinate and the unit's name are sent over the network
		// as strings.
		if(myUnit.IsOA)
        {
			string arg1;
			string arg2;
			Vector3 vec = this.transform.position;
			arg1 = vec.x.ToString();
			arg2 = _unit.gameObject.name;
    		NetworkManager_F.Instance.SendTowerBind(arg2, arg1);
		}

		BornPointMgr.Instance.AddMiddleBornPoint(this, myUnit.IsA);
		
		if(myUnit.IsA)
        {
			currentState = MBPSTATE.ISA;
			ShowCoverSprite("BLUE");
		}else
        {
			currentState = MBPSTATE.NOTA;
			ShowCoverSprite("RED");
		}

		// Level 2 blocks further captures in OnTriggerEnter until TowerDead resets it.
		Level = 2;
		CancelBuilding();
	}
	
	private void ShowCoverSprite( string _name)
	{
		if(_name.Equals("BLUE"))
        {
			coverSprite.Hide(false);
			coverSprite.PlayAnim(_name);
		}else if(_name.Equals("RED"))
        {
			coverSprite.Hide(false);
			coverSprite.PlayAnim(_name);
		}else
        {
			coverSprite.Hide(true);
		}
	}
	
	// 士兵进入区域后开始占领建塔
	private void OnTriggerEnter(Collider other)
	{
		// Also reached from OnTriggerStay every frame, so a soldier that stops moving inside the
		// area can still start a build later.
		if(isBuilding)
        {
			return;
		}

		// ------ Trigger -----
		if(Level > 1)
        {
			return;
		}

		BasicUnit unit = other.GetComponent<BasicUnit>();

		if(unit != null && unit.Category == ArmyCategory.SOLDIERS)
		{
			if(unit.IsONA)
			{
				return;
			}

            // 移动中的单位不占领
			if(unit.CurState == UnitState.Move)
			{
				return;
			}

            // 我方单位不在区域内
			if(unit.IsA && !IsInArea(unit.transform.position))
			{
				return;
			}
			
            // 敌方单位不在对面区域内
			if(!unit.IsA && !IsEnemyInArea(unit.transform.position))
			{
				return;
			}
			
            // ---- Build Process ----
			if(Level == 0)  // 空点：开始建塔
			{
				// The builder's whole group is flagged as occupying, and the build timer starts
				// now.
				buildingUnit = unit;
				BuildUnitIn();

				startTime = Time.time;
				StartProg(buildTime);

				isBuilding = true;

			}else if(unit.UnitCode.Contains("C1") || unit.UnitCode.Contains("C2"))   // 塔单位
			{
				if(Level == 1)  // 替换当前单位并销毁旧单位
				{
					BasicUnit holdUnit = myUnit;

					myUnit = unit;
					Level = 2;
					
					holdUnit.ForceDestroy(null);

				}else
                {
					unit.ForceDestroy(null);      // 已有塔，销毁新来的单位
				}
			}
		}
	} 
	
	void OnTriggerStay(Collider other)
	{
		if(!isBuilding)  // 未在建塔
		{
			OnTriggerEnter(other);
		}
		else  // 建塔中
		{
			BasicUnit buildingUnit = other.GetComponent<BasicUnit>();
			
			// Only an own-side builder leaving the rectangle is checked here; other builders are
			// cancelled by OnTriggerExit or by dying.
			if (this.buildingUnit != null         // 建塔的我方单位离开区域则取消
				&& buildingUnit == this.buildingUnit
				&& buildingUnit.IsA
				&& !IsInArea(buildingUnit.transform.position))
			{
				CancelBuilding();
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		BasicUnit buildingUnit = other.GetComponent<BasicUnit>();
		
		// Matched by name rather than by reference.
		if (this.buildingUnit != null && buildingUnit != null && this.buildingUnit.name == buildingUnit.name)
		{
			CancelBuilding();
        }
	}
	
	void BuildUnitIn()
	{
		List<BasicUnit> l = GroupManager.Instance.GetGroupMemember(buildingUnit);
		
		foreach(var v in l)
		{
			v.IsOccupying = true;
		}
	}
	
	void BuildUnitOut()
	{
		if (this.buildingUnit != null)
		{
			List<BasicUnit> l = GroupManager.Instance.GetGroupMemember(this.buildingUnit);

			foreach(var v in l)
			{
				v.IsOccupying = false;
			}
		}
	}
	
	void CancelBuilding()
	{
		// Group flags are cleared before the builder is forgotten, since BuildUnitOut needs it.
		isBuilding = false;
		BuildUnitOut();
		buildingUnit = null;
		mbb.Cancel();
	}
	
	public void CancelUpgrade()
	{
		mbb.Cancel();
	}
	
	// buildBar UI  用倒时计时
	public void StartProg(float time ,string anim = "build")
	{
		mbb.BeginBuild(time);
	}
	
	// Update is called once per frame
	void Update () 
	{		
		if(currentState == MBPSTATE.EMPTY)
        {
			// state 0:static 1: flicker 2: hide
			if(isBuilding && buildingUnit != null && buildingUnit.IsA)
            {
				promt.UpdateState(PromptState.Static);
			}else if(isFingerOnArea)
            {
				promt.UpdateState(PromptState.Static);
			}else
            {
				promt.UpdateState(PromptState.Flicker);
			}
		}else
        {
			promt.UpdateState(PromptState.Hide);
		}
		
		if(!isBuilding)
        {
			return;
		}
		
		// Health at or below float.Epsilon counts as killed. A build started at time 10 with
		// buildTime 5 completes on the first frame after 15.
		if(buildingUnit != null && buildingUnit.Health > float.Epsilon)
        {
			if(Time.time - startTime > buildTime)
            {
				OnBuildingComplete();
			}
        }else // 建塔中被杀
			CancelBuilding();
	}
	
	private bool isFingerOnArea;
	
	void EnterDetected()
	{
		twinkleSprite.SetWork(true);
		isFingerOnArea = true;
	}
	
	void ExitDetected()
	{
		twinkleSprite.SetWork(false);
		isFingerOnArea = false;
	}

    /// 是否在检测半径60以内
	public bool IsInBornDetect(Vector3 worldPosition)
    {
        Vector3 thisPos = transform.position;
        thisPos.z = 0;
        worldPosition.z = 0;

		// Distances are compared squared: a point 50 away gives 2500, under 3600, so it counts.
		return (thisPos - worldPosition).sqrMagnitude < 60 * 60 ;
	}

	public Vector3 GetNearbyStandPoint(BattleSite _site)
    {
		// Because centerpos is also negated on the right side, the two sign flips cancel. With the
		// default centerpos, Right always yields position + (120,0,0) and Left yields position -
		// (120,0,0).
		int value = _site == BattleSite.Right ? 1 : -1;

		if(BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
			value = _site == BattleSite.Right ? -1 : 1;
		}

		return transform.position + centerpos * value;
	}

	private void DragWorldPointDetect(Vector3 pos)
    {
		// 拖动点在区域内且该点未被我方占领
		if(pos.x < this.transform.position.x - centerpos.x + 0.5f * width &&
		   pos.x > this.transform.position.x - centerpos.x - 0.5f * width &&
		   pos.y < this.transform.position.y + height * 0.5f &&
		   pos.y > this.transform.position.y - height * 0.5f &&
		   currentState != MBPSTATE.ISA && myUnit == null)
        {
			EnterDetected();
		}else
        {
			ExitDetected();
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green * 0.5f;
		// Draws the own-side capture rectangle centred at position - centerpos.
		Gizmos.DrawCube(this.transform.position-centerpos,new Vector3(width,height,0));
	}

    /// 进贡区塔以左、上下宽高的 区域
	private bool IsInArea(Vector3 pos)
    {
		if(pos.x < this.transform.position.x - centerpos.x + 0.5f * width &&
		   pos.x > this.transform.position.x - centerpos.x - 0.5f * width &&
		   pos.y < this.transform.position.y + height * 0.5f &&
		   pos.y > this.transform.position.y - height * 0.5f)
        {
			return true;
		}else
        {
			return false;
		}
	}

    /// 进贡区塔以左、上下宽高的 的 ***右侧*** 区域
	private bool IsEnemyInArea(Vector3 pos)
    {
		// Mirror of IsInArea, centred at position + centerpos: with (120,0,0), x must lie between
		// position+70 and position+170.
		if(pos.x > this.transform.position.x + centerpos.x - 0.5f * width &&
		   pos.x < this.transform.position.x + centerpos.x + 0.5f * width &&
		   pos.y < this.transform.position.y + height * 0.5f &&
		   pos.y > this.transform.position.y - height * 0.5f)
        {
			return true;
		}else
        {
			return false;
		}
	}
}
