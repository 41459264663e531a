/*
 * Base class for combat units. It holds identity and side flags, health, speed, attack and buff
 * values, leader and group links, and network sync timestamps, and exposes most of them through
 * plain properties. Nearly all behaviour methods are empty virtuals or return fixed defaults, so
 * subclasses supply movement, combat, healing and rendering. The base contributes only a few real
 * calculations: the state-based scan range, attack-ratio bonuses and mine counting. Awake caches
 * the transform and Start sets isStarted. Regression returns the fields it lists to their starting
 * values so a pooled unit can be initialised again.
 */
using UnityEngine;

public class BasicUnit : MonoBehaviour, SearchAble
{
	/// <summary>
	/// Extra attack range per unit state, indexed by the integer value of UnitState.
	/// CalcSqrtScanRange adds the entry for curState to fixedAtkRange. A state whose value is 4 or
	/// more has no entry, so it gets no bonus and only logs an error.
	/// </summary>
	private static readonly float[] STATE_ADD_ATK_RANGE = new float[] {
		2f, 0, 2, 0
	};

	public const float START_MOVE_DELAY = 0.01f;
	/// <summary>
	/// The _transform.
	/// </summary>
	protected Transform _transform;
	
	/// <summary>
	/// The is started.
	/// </summary>
	protected bool isStarted;
	
	/// <summary>
	/// The is inited.
	/// </summary>
	protected bool isInited;

	/// <summary>
	/// The manual setted.
	/// </summary>
	protected bool manualSetted;

	/// <summary>
	/// The is ready.
	/// </summary>
	protected bool isReady;

	/// <summary>
	/// The type of the destroy.
	/// </summary>
	protected DestroyType destroyType;

	/// <summary>
	/// The code of the unit
	/// </summary>
	protected string unitCode;

	/// <summary>
	/// 攻击者是不是 A 国（正确布局的国家）
	/// </summary>
	protected bool isA;     

	/// <summary>
	/// 攻击者是不是 ONA 国（原始国家，否定 A 国）
	/// </summary>
	protected bool isONA;   

	/// <summary>
	/// 攻击者是不是 OA 国（原始国家，肯定 A 国）
	/// </summary>
	protected bool isOA;   

	/// <summary>
	/// 类别，兵种
	/// </summary>
	protected ArmyCategory category;

	/// <summary>
	/// 冷兵器等级
	/// </summary>
	protected int level;

	/// <summary>
	/// 游戏中等级
	/// </summary>
	protected int inGameLevel;

	/// <summary>
	/// 游戏中命中
	/// </summary>
	protected int inGameHit;

	/// <summary>
	/// 当前士兵的移动速度
	/// </summary>
	protected float speed;

	/// <summary>
	/// 当前单位的移动速度
	/// </summary>
	protected float normalSpeed;    // 当前单位的移动速度


	/// <summary>
	/// 当前士兵的暴击几率
	/// </summary>
	protected int criRate; 

	/// <summary>
	/// 当前士兵的闪避几率
	/// </summary>
	protected float avoidRate;

	/// <summary>
	/// 额外护甲
	/// </summary>
	protected int extraProtect;

	/// <summary>
	/// 单位出场时的初始属性
	/// </summary>
	protected UnitInitAttr initAttr;

	/// <summary>
	/// 攻击者属性
	/// </summary>
	protected AttackerInfo2D attackerInfo;

	/// <summary>
	/// 攻击时间间隔
	/// </summary>
	protected float attackInterval;

	/// <summary>
	/// 固定攻击速度
	/// </summary>
	protected float fixedAPT;

	/// <summary>
	/// 固定攻击范围
	/// </summary>
	protected float fixedAtkRange;

	/// <summary>
	/// The last attack time.
	/// </summary>
	protected float lastAttackTime;

	/// <summary>
	/// The cur move direction.
	/// </summary>
	protected UnitDirection curMoveDirection;

	/// <summary>
	/// The face direction.
	/// </summary>
	protected UnitDirection faceDirection;

	/// <summary>
	/// The is retreating.
	/// </summary>
	protected bool isRetreating;

	/// <summary>
	/// The add atk ratio.
	/// </summary>
	protected int[] atkAddRatio = new int[4];

	/// <summary>
	/// The _is selected.
	/// </summary>
	protected bool isSelected;

	/// <summary>
	/// The is show path.
	/// </summary>
	protected bool isShowPath;

	/// <summary>
	/// The cur state.
	/// </summary>
	protected UnitState curState;

	/// <summary>
	/// The pre state.
	/// </summary>
	protected UnitState preState;
	
	/// <summary>
	/// The atk record.
	/// </summary>
	protected AttackerRecord atkRecord = new AttackerRecord();

	/// <summary>
	/// The sweep mine.
	/// </summary>
	protected int sweepMine;

	/// <summary>
	/// Count of mines the unit can still sweep. TriggerMine counts it down and Regression sets it
	/// back to 0.
	/// </summary>
	public int SweepMine {
		get {
			return sweepMine;
		}
		set {
			sweepMine = value;
		}
	}

	/// <summary>
	/// Triggers the mine.
	/// </summary>
	/// <returns>The mine.</returns>
	public virtual int TriggerMine() {
		// Post-decrement returns the count before it drops. With 2 left this returns 2 and leaves
		// 1; at 0 it returns 0 and leaves -1, since the count can go below zero.
		return sweepMine--;
	}
	

	/// <summary>
	/// The target.
	/// </summary>
	protected BasicUnit target;

	/// <summary>
	/// The last search time.
	/// </summary>
	protected float lastSearchTime;

	/// <summary>
	/// The last confirm target time.
	/// </summary>
	protected float lastConfirmTargetTime;

	/// <summary>
	/// Gets or sets the state of the cur.
	/// </summary>
	/// <value>The state of the cur.</value>
	public UnitState CurState {
		get {
			return curState;
		}
		// Plain assignment: preState is not updated here, so callers that need the previous state
		// must set PreState themselves.
		set {
			curState = value;
		}
	}

	/// <summary>
	/// Gets or sets the state of the pre.
	/// </summary>
	/// <value>The state of the pre.</value>
	public UnitState PreState
	{
		get
		{
			return preState;
		}
		set
		{
			// Plain storage: the base class never copies curState into it, and Regression leaves
			// it as it is.
			preState = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="BasicUnit"/> is A.
	/// </summary>
	/// <value><c>true</c> if is A; otherwise, <c>false</c>.</value>
	public bool IsA {
		get {
			return isA;
		}
		set {
			isA = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this instance is O.
	/// </summary>
	/// <value><c>true</c> if this instance is O; otherwise, <c>false</c>.</value>
	public bool IsOA {
		get {
			return isOA;
		}
		set {
			isOA = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this instance is ONA.
	/// </summary>
	/// <value><c>true</c> if this instance is ONA; otherwise, <c>false</c>.</value>
	public bool IsONA {
		get {
			return isONA;
		}
		set {
			isONA = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is ready.
	/// </summary>
	/// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
	public bool IsReady {
		get {
			return isReady;
		}
	}

	/// <summary>
	/// Gets the type of the destroy.
	/// </summary>
	/// <value>The type of the destroy.</value>
	public DestroyType DestroyType {
		get {
			return destroyType;
		}
	}

	/// <summary>
	/// Gets or sets冷兵器等级.
	/// </summary>
	/// <value>The cold weapon equip.</value>
	public int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	/// <summary>
	/// Gets or sets the health.
	/// </summary>
	/// <value>The health.</value>
	public float Health {
		get {
			return health;
		}
		set {
			// Every write through this setter stamps lastHpChangeTime with the current game time,
			// even when the value does not change. Writing the health field directly, as
			// Regression does, skips the stamp.
			lastHpChangeTime = Time.time;
			health = value;
		}
	}

	/// <summary>
	/// Starts at -1, and Regression restores -1, so a reused unit returns to the same starting
	/// value.
	/// </summary>
	protected float health = -1;
	
	/// <summary>
	/// Gets or sets the max health.
	/// </summary>
	/// <value>The max health.</value>
	public float MaxHealth {
		get {
			return maxHealth;
		}
		set {
			maxHealth = value;
		}
	}

	/// <summary>
	/// Same -1 starting value as health, also restored by Regression.
	/// </summary>
	protected float maxHealth = -1;

	/// <summary>
	/// Gets or sets the speed.
	/// </summary>
	/// <value>The speed.</value>
	public float NormalSpeed {
		get {
			return normalSpeed;
		}
		set {
			normalSpeed = value;
			// Setting the normal speed also overwrites the current speed, so any rate already
			// applied to speed is lost. For example, with speed 6 and normalSpeed 4, setting
			// NormalSpeed to 5 makes both 5.
			speed = normalSpeed;
		}
	}

	/// <summary>
	/// Read-only here: speed changes through NormalSpeed, Regression or subclass code.
	/// </summary>
	public float Speed {
		get {
			return speed;
		}
	}
	
	/// <summary>
	/// Sets the speed rate.
	/// </summary>
	public virtual void SetSpeedRate() {
	}

	/// <summary>
	/// Gets or sets the CRI rate.
	/// </summary>
	/// <value>The CRI rate.</value>
	public int CriRate {
		get {
			return criRate;
		}
		set {
			criRate = value;
		}
	}

	/// <summary>
	/// Gets or sets the avoid rate.
	/// </summary>
	/// <value>The avoid rate.</value>
	public float AvoidRate {
		get {
			return avoidRate;
		}
		set {
			avoidRate = value;
		}
	}

	/// <summary>
	/// Gets or sets the extra protect.
	/// </summary>
	/// <value>The extra protect.</value>
	public int ExtraProtect {
		get {
			return extraProtect;
		}
		set {
			extraProtect = value;
		}
	}

	/// <summary>
	/// Gets or sets the add atk ratio.
	/// </summary>
	/// <value>The add atk ratio.</value>
	public int[] AtkAddRatio {
		get {
			return atkAddRatio;
		}
		set {
			// The getter and setter hand out the array itself, not a copy. A caller that writes
			// into the returned array changes this unit's ratios. An array set here needs a slot
			// for every ArmyCategory value that AddAtkRatio(int, ArmyCategory) may receive.
			atkAddRatio = value;
		}
	}

	/// <summary>
	/// Gets the attacker info.
	/// </summary>
	/// <value>The attacker info.</value>
	public AttackerInfo2D AttackerInfo {
		get {
			return attackerInfo;
		}
	}

	/// <summary>
	/// Gets or sets the init attribute.
	/// </summary>
	/// <value>The init attribute.</value>
	public UnitInitAttr InitAttr {
		get {
			return initAttr;
		}
		set {
			initAttr = value;
		}
	}

	/// <summary>
	/// Gets or sets the cur move direction.
	/// </summary>
	/// <value>The cur move direction.</value>
	public UnitDirection CurMoveDirection {
		get {
			return curMoveDirection;
		}
		set {
			curMoveDirection = value;
		}
	}

	/// <summary>
	/// Gets the face direction.
	/// </summary>
	/// <value>The face direction.</value>
	public UnitDirection FaceDirection {
		get {
			return faceDirection;
		}
	}

	/// <summary>
	/// Gets or sets the category.
	/// </summary>
	/// <value>The category.</value>
	public ArmyCategory Category {
		get {
			return category;
		}
		set {
			category = value;
		}
	}

	/// <summary>
	/// Gets or sets the attack interval.
	/// </summary>
	/// <value>The attack interval.</value>
	public float AttackInterval {
		get {
			return attackInterval;
		}
		set {
			attackInterval = value;
		}
	}

	/// <summary>
	/// Gets or sets the fixed APT.
	/// </summary>
	/// <value>The fixed APT.</value>
	public float FixedAPT {
		get {
			return fixedAPT;
		}
		set {
			fixedAPT = value;
		}
	}

	/// <summary>
	/// Gets or sets the fixed atk range.
	/// </summary>
	/// <value>The fixed atk range.</value>
	public float FixedAtkRange {
		get {
			return fixedAtkRange;
		}
		set {
			fixedAtkRange = value;
		}
	}

	/// <summary>
	/// The health bar.
	/// </summary>
	protected HealthBar2D healthBar;

	/// <summary>
	/// Gets or sets the health bar.
	/// </summary>
	/// <value>The health bar.</value>
	public HealthBar2D HealthBar {
		get {
			return healthBar;
		}
		set {
			healthBar = value;
		}
	}

	/// <summary>
	/// The _affect mgr.
	/// </summary>
	protected AffectMgr _affectMgr;
	
	/// <summary>
	/// Gets or sets the affect mgr.
	/// </summary>
	/// <value>The affect mgr.</value>
	public AffectMgr affectMgr{
		get {
			return _affectMgr;
		}
		set {
			_affectMgr = value;
		}
	}

	protected bool isInFog;
	
	/// <summary>
	/// Gets a value indicating whether this instance is in fog.
	/// </summary>
	/// <value><c>true</c> if this instance is in fog; otherwise, <c>false</c>.</value>
	public bool IsInFog
	{
		get
		{
			return isInFog;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="BasicUnit"/> is selected.
	/// </summary>
	/// <value><c>true</c> if is selected; otherwise, <c>false</c>.</value>
	public bool IsSelected {
		get {
			return isSelected;
		}
		set {
			isSelected = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is show path.
	/// </summary>
	/// <value><c>true</c> if this instance is show path; otherwise, <c>false</c>.</value>
	public bool IsShowPath {
		get {
			return isShowPath;
		}
	}

	/// <summary>
	/// Gets or sets the code of the unit.
	/// </summary>
	/// <value>The code of the unit.</value>
	public string UnitCode {
		get {
			return unitCode;
		}
		set {
			unitCode = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this unit is manual setted.
	/// </summary>
	/// <value><c>true</c> if manual setted; otherwise, <c>false</c>.</value>
	public bool ManualSetted {
		get {
			return manualSetted;
		}
		set {
			manualSetted = value;
		}
	}

	/// <summary>
	/// The group I.
	/// </summary>
	protected int groupID = -1;
	
	/// <summary>
	/// Gets or sets the group I.
	/// </summary>
	/// <value>The group I.</value>
	public int GroupID
	{
		get
		{
			return groupID;
		}
		set
		{
			groupID = value;
		}
	}
	
	/// <summary>
	/// The index.
	/// </summary>
	protected int index;
	
	/// <summary>
	/// Gets or sets the index.
	/// </summary>
	/// <value>The index.</value>
	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}
	
	/// <summary>
	/// The original leader.
	/// </summary>
	protected bool originalLeader;

	/// <summary>
	/// Gets or sets a value indicating whether this instance is original leader.
	/// </summary>
	/// <value><c>true</c> if this instance is original leader; otherwise, <c>false</c>.</value>
	public bool OriginalLeader {
		get {
			return originalLeader;
		}
		set {
			originalLeader = value;
		}
	}
	
	/// <summary>
	/// The leader.
	/// </summary>
	protected Transform leaderTrans;
	
	/// <summary>
	/// Gets or sets the leader.
	/// </summary>
	/// <value>The leader.</value>
	public Transform LeaderTrans
	{
		get
		{
			return leaderTrans;
		}
		set
		{
			leaderTrans = value;
			
			// Keeps leaderUnit in step with leaderTrans. The component is looked up once here, so
			// a transform without a BasicUnit leaves leaderUnit null while leaderTrans is set.
			if (leaderTrans != null)
			{
				leaderUnit = leaderTrans.GetComponent<BasicUnit>();
			}
			else
			{
				leaderUnit = null;
			}
		}
	}
	
	/// <summary>
	/// The leader unit.
	/// </summary>
	protected BasicUnit leaderUnit;

	/// <summary>
	/// Gets the atk record.
	/// </summary>
	/// <value>The atk record.</value>
	public AttackerRecord AtkRecord {
		get {
			return atkRecord;
		}
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake() {
		// Caches the transform for this class and subclasses; _transform stays null until Awake
		// has run.
		_transform = transform;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start() {
		// Regression clears this flag again when the unit is reused.
		isStarted = true;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update() {
	}

	/// <summary>
	/// The is occupying.
	/// </summary>
	protected bool isOccupying;

	/// <summary>
	/// Gets or sets a value indicating whether this instance is occupying.
	/// </summary>
	/// <value><c>true</c> if this instance is occupying; otherwise, <c>false</c>.</value>
	public bool IsOccupying {
		get {
			return isOccupying;
		}
		set {
			isOccupying = value;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is retreating.
	/// </summary>
	/// <value><c>true</c> if this instance is retreating; otherwise, <c>false</c>.</value>
	public bool IsRetreating {
		get {
			return isRetreating;
		}
	}

	/// <summary>
	/// The is hide.
	/// </summary>
	protected bool isHide;

	/// <summary>
	/// Gets a value indicating whether this instance is hide.
	/// </summary>
	/// <value><c>true</c> if this instance is hide; otherwise, <c>false</c>.</value>
	public bool IsHide {
		get {
			return isHide;
		}
	}

	/// <summary>
	/// The is in defence.
	/// </summary>
	protected bool isInDefence;

	/// <summary>
	/// Gets a value indicating whether this instance is in defence.
	/// </summary>
	/// <value><c>true</c> if this instance is in defence; otherwise, <c>false</c>.</value>
	public bool IsInDefence {
		get {
			return isInDefence;
		}
	}

	/// <summary>
	/// The is healing.
	/// </summary>
	protected bool isHealing;

	/// <summary>
	/// Gets a value indicating whether this instance is healing.
	/// </summary>
	/// <value><c>true</c> if this instance is healing; otherwise, <c>false</c>.</value>
	public bool IsHealing {
		get {
			return isHealing;
		}
	}

	/// <summary>
	/// The medic value.
	/// </summary>
	protected int medicValue;

	/// <summary>
	/// The medic interval.
	/// </summary>
	protected float medicInterval;

	/// <summary>
	/// The is power up.
	/// </summary>
	protected bool isPowerUp;

	/// <summary>
	/// Gets a value indicating whether this instance is power up.
	/// </summary>
	/// <value><c>true</c> if this instance is power up; otherwise, <c>false</c>.</value>
	public bool IsPowerUp {
		get {
			return isPowerUp;
		}
	}

	/// <summary>
	/// The on fire time.
	/// </summary>
	protected float onFireTime;

	/// <summary>
	/// The fire value.
	/// </summary>
	protected float fireValue;

	/// <summary>
	/// The alpha timer.
	/// </summary>
	protected float alphaTimer = -1;

	/// <summary>
	/// The alpha time.
	/// </summary>
	protected float alphaTime = 1;

	/// <summary>
	/// The dest alpha.
	/// </summary>
	protected float destAlpha = 1;

	/// <summary>
	/// The src alpha.
	/// </summary>
	protected float srcAlpha = 1;

	/// <summary>
	/// Gets the renderers.
	/// </summary>
	protected virtual void GetRenderers() {
	}

	/// <summary>
	/// Sets the alpha.
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	/// <param name="time">Time.</param>
	public virtual void SetAlpha(float alpha) {
	}

	/// <summary>
	/// 将透明度变化为指定值
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	/// <param name="time">Time.</param>
	public virtual void AlphaTo(float _destAlpha, float time) {
	}

	/// <summary>
	/// 透明度直接从test.x过渡到目标区域
	/// </summary>
	/// <param name="_srcAlpha">_src alpha.</param>
	/// <param name="_destAlpha">_dest alpha.</param>
	/// <param name="time">Time.</param>
	public virtual void AlphaFromTo(float _srcAlpha, float _destAlpha, float time) {
	}
	
	/// <summary>
	/// Turns the normal speed.
	/// </summary>
	public virtual void TurnNormalSpeed() {
	}
	
	/// <summary>
	/// Speeds up.
	/// </summary>
	/// <param name="_rate">_rate.</param>
	public virtual void SpeedUp(float _rate) {
	}
	
	/// <summary>
	/// Speeds down.
	/// </summary>
	/// <param name="_rate">_rate.</param>
	public virtual void SpeedDown(float _rate) {
	}
	
	/// <summary>
	/// Resets the face dir.
	/// </summary>
	/// <param name="_faceDir">_face dir.</param>
	public virtual void ResetFaceDir(UnitDirection _faceDir) {
	}
	
	/// <summary>
	/// Resets the move dir.
	/// </summary>
	/// <param name="_moveDir">_move dir.</param>
	public virtual void ResetMoveDir(UnitDirection _moveDir) {
	}
	
	/// <summary>
	/// Resets the default move dir.
	/// </summary>
	protected virtual void ResetDefaultMoveDir() {
	}
	
	/// <summary>
	/// Determines whether this instance is faced point the specified _point.
	/// </summary>
	/// <returns><c>true</c> if this instance is faced point the specified _point; otherwise, <c>false</c>.</returns>
	/// <param name="_point">_point.</param>
	protected virtual bool IsFacedPoint(Vector3 _point) {
		// Base answer: every point counts as faced until a subclass overrides this.
		return true;
	}
	
	/// <summary>
	/// Inits the unit.
	/// </summary>
	/// <param name="_unitCode">Unit code.</param>
	public void SetUnitCode(string _unitCode) {
		// Stores only the code; unlike Init, it leaves isInited unchanged.
		unitCode = _unitCode;
	}
	
	/// <summary>
	/// Inits the unit.
	/// </summary>
	/// <param name="_unitCode">Unit code.</param>
	/// <param name="_isA">If set to <c>true</c> is a.</param>
	/// <param name="_level">Level.</param>
	public virtual void Init(string _unitCode, bool _isA, int _level) {
		// The base only marks the unit as inited and ignores its arguments; Regression clears the
		// flag.
		isInited = true;
	}

	/// <summary>
	/// Init the specified _unitCode, _isA, _level and _targetPoint.
	/// </summary>
	/// <param name="_unitCode">Unit code.</param>
	/// <param name="_isA">If set to <c>true</c> is a.</param>
	/// <param name="_level">Level.</param>
	/// <param name="_targetPoint">Target point.</param>
	public virtual void Init(string _unitCode, bool _isA, int _level, Vector3 _targetPoint) {
		// Same as the three-argument overload: the target point is ignored in the base and only
		// isInited is set.
		isInited = true;
	}

	/// <summary>
	/// Inits the completed.
	/// </summary>
	protected virtual void InitCompleted() {
	}
	
	/// <summary>
	/// Bind the health bar.
	/// </summary>
	/// <param name="_healthBar">Health bar.</param>
	public virtual void BindHealthBar(HealthBar2D _healthBar){
	}
	
	/// <summary>
	/// Be the attack.
	/// </summary>
	/// <param name="_attack">Attack.</param>
	/// <param name="_attackerCode">Attacker code.</param>
	public virtual void BeAttack(float _attack, string _attackerCode) {
	}
	
	/// <summary>
	/// Be the attack.
	/// </summary>
	/// <param name="_attacker">Attacker.</param>
	public virtual void BeAttack(AttackerInfo2D _attacker, float _mul) {
	}
	
	/// <summary>
	/// Be the attack.
	/// </summary>
	/// <param name="_attacker">Attacker.</param>
	public virtual void BeAttack(AttackerInfo2D _attacker) {
	}

	public virtual void CastSkill(string name) {

	}
	
	/// <summary>
	/// Internals the destroy.
	/// </summary>
	protected virtual void InternalDestroy() {
	}
	
	/// <summary>
	/// The last hp change time.
	/// </summary>
	protected float lastHpChangeTime;

	/// <summary>
	/// Gets the last hp change time.
	/// </summary>
	/// <value>The last hp change time.</value>
	public float LastHpChangeTime 
	{
		get 
		{
			// Time.time of the last write through the Health setter, or 0 after Regression.
			return lastHpChangeTime;
		}
	}

	/// <summary>
	/// Remotes the syn health.
	/// </summary>
	/// <param name="_healthValue">Health value.</param>
	/// <param name="_timestamp">Timestamp.</param>
	public virtual void RemoteSynHealth(float _healthValue, double _timestamp) {
	}
	
	/// <summary>
	/// Forces the destroy.
	/// </summary>
	public virtual void ForceDestroy(string killerCode) {
	}

	/// <summary>
	/// The last received syn state timestamp.
	/// </summary>
	protected float lastReceivedSynStateTimestamp;

	/// <summary>
	/// Gets or sets the last received syn state timestamp.
	/// </summary>
	/// <value>The last received syn state timestamp.</value>
	public float LastReceivedSynStateTimestamp {
		get {
			return lastReceivedSynStateTimestamp;
		}
		set {
			lastReceivedSynStateTimestamp = value;
		}
	}
	
	/// <summary>
	/// The last received syn position timestamp.
	/// </summary>
	protected float lastReceivedSynPosTimestamp;

	/// <summary>
	/// Gets the last received syn position timestamp.
	/// </summary>
	/// <value>The last received syn position timestamp.</value>
	public float LastReceivedSynPosTimestamp{
		get {
			return lastReceivedSynPosTimestamp;
		}
	}

	/// <summary>
	/// Sets the last received syn position timestamp.
	/// </summary>
	/// <param name="_timestamp">Timestamp.</param>
	public void SetLastReceivedSynPosTimestamp(float _timestamp) {
		// LastReceivedSynPosTimestamp has no setter, so code outside the class changes the stored
		// position timestamp through this method. Regression resets it to 0.
		lastReceivedSynPosTimestamp = _timestamp;
	}
	
	/// <summary>
	/// Retired this instance.
	/// </summary>
	public virtual void Retired() {
	}

	/// <summary>
	/// Determines whether this instance is target in attack range the specified _targetUnit.
	/// </summary>
	/// <returns><c>true</c> if this instance is target in attack range the specified _targetUnit; otherwise, <c>false</c>.</returns>
	/// <param name="_targetUnit">Target.</param>
	public virtual bool IsTargetInAttackRange(BasicUnit _targetUnit) {
		// Base default: no target counts as in range until a subclass overrides this.
		return false;
	}
	
	/// <summary>
	/// Updates the target.
	/// </summary>
	/// <param name="_targetUnit">Target unit.</param>
	public virtual void UpdateTarget(BasicUnit _targetUnit) {
	}
	
	/// <summary>
	/// 附近有多少个敌人
	/// </summary>
	/// <returns>The enemy cnt.</returns>
	public virtual int NearEnemyCnt() {
		// Base default reports no nearby enemies.
		return 0;
	}

	/// <summary>
	/// Sets the selected.
	/// </summary>
	/// <param name="_isSelected">Is selected.</param>
	public virtual void SetSelected(bool _isSelected) {
		// Virtual entry point for selection. The IsSelected setter writes the same field directly
		// without calling this method, so overrides run only when SetSelected itself is used.
		isSelected = _isSelected;
	}
	
	/// <summary>
	/// Calculates the sqrt scan range.
	/// </summary>
	/// <returns>The sqrt scan range.</returns>
	protected float CalcSqrtScanRange() {
		// Starts from the fixed attack range and adds the bonus for the current state. For
		// example, fixedAtkRange 3 in the state with integer value 0 gives 3 + 2 = 5.
		float range = fixedAtkRange;

		// A state value outside the array bounds throws IndexOutOfRangeException. The catch logs
		// the state and keeps the unmodified range, so an unconfigured state still yields a
		// result.
		try {
			range += STATE_ADD_ATK_RANGE[(int) curState];
		}catch {
			MyDebug.Debug.LogError(curState + "   not config add atttack range!");
		}
		
		// Returns the square of the range, not its root, so 5 becomes 25.
		return range * range;
	}
	
	/// <summary>
	/// 是不是需要搜索攻击目标
	/// </summary>
	/// <returns><c>true</c> if this instance is need search; otherwise, <c>false</c>.</returns>
	public virtual bool IsNeedSearch() {
		// Base default is false, so the base class never asks for a target search.
		return false;
	}
	
	/// <summary>
	/// Searchs the target.
	/// </summary>
	/// <returns>The target.</returns>
	public virtual BasicUnit SearchTarget() {
		// Base default finds nothing and returns null.
		return null;
	}

	/// <summary>
	/// Adds the atk ratio.
	/// </summary>
	/// <param name="addValue">Add value.</param>
	public void AddAtkRatio(int addValue) {
		// Adds the same amount to every slot, whatever the array length; a negative addValue
		// lowers all ratios.
		for (int i = 0; i < atkAddRatio.Length; i++) {
			atkAddRatio[i] += addValue;
		}
	}
	
	/// <summary>
	/// Adds the atk ratio.
	/// </summary>
	/// <param name="addValue">Add value.</param>
	/// <param name="_category">_category.</param>
	public void AddAtkRatio(int addValue, ArmyCategory _category) {
		// Uses the category's integer value as the slot index. With the default four-slot array, a
		// value of 4 or more throws IndexOutOfRangeException.
		atkAddRatio[(int) _category] += addValue;
	}

	/// <summary>
	/// 隐藏
	/// </summary>
	public virtual void Hide(bool _isHide) {
	}

	/// <summary>
	/// Enters the defence.
	/// </summary>
	public virtual void EnterDefence() {
		// Only the flag changes in the base; IsInDefence reports it and Regression clears it.
		isInDefence = true;
	}

	/// <summary>
	/// Exits the defence.
	/// </summary>
	public virtual void ExitDefence() {
		isInDefence = false;
	}

	/// <summary>
	/// Ins the heal.
	/// </summary>
	/// <param name="_medicValue">Medic value.</param>
	/// <param name="_medicInterval">Medic interval.</param>
	public virtual void InHeal(int _medicValue, float _medicInterval) {
	}

	/// <summary>
	/// Outs the heal.
	/// </summary>
	public virtual void OutHeal() {
	}

	/// <summary>
	/// Inserts the super heal.
	/// </summary>
	/// <param name="_medicValue">Medic value.</param>
	public virtual void InSuperHeal(float _medicValue) {
	}

	/// <summary>
	/// Outs the super heal.
	/// </summary>
	public virtual void OutSuperHeal() {
	}
	
	/// <summary>
	/// Ins the power up.
	/// </summary>
	/// <param name="_powerUpValue">Power up value.</param>
	public virtual void InPowerUp(float _powerUpValue) {
	}
	
	/// <summary>
	/// Outs the power up.
	/// </summary>
	public virtual void OutPowerUp() {
	}
	
	/// <summary>
	/// Ins the power up by super.
	/// </summary>
	/// <param name="_powerUpValue">Power up value.</param>
	/// <param name="_time">Time.</param>
	public virtual void InPowerUpBySuper(float _powerUpValue, float _time) {
	}
	
	/// <summary>
	/// On the fire.
	/// </summary>
	/// <param name="_fireValue">Fire value.</param>
	public virtual void OnFire(float _fireValue) {
	}
	
	/// <summary>
	/// Outs the fire.
	/// </summary>
	public virtual void OutFire() {
	}
	
	/// <summary>
	/// Resets the size.
	/// </summary>
	/// <param name="_size">Size.</param>
	public virtual void ResetSize(Vector3 _size) {
	}

	/// <summary>
	/// Plays the model animation.
	/// </summary>
	/// <param name="isPlay">Is play.</param>
	/// <param name="relax">Relax.</param>
	public virtual void PlayModelAnim(bool isPlay, bool relax) {
	}

	/// <summary>
	/// Updates the renderer for fog visibility.
	/// </summary>
	/// <param name="isVisible">Is visible.</param>
	public virtual void FogRendererUpdate(bool isVisible) {
	}
	
	/// <summary>
	/// Regression this instance.
	/// </summary>
	public virtual void Regression() {
		// Puts the unit back to its starting values so a reused instance can go through Init
		// again, starting with the lifecycle flags so it reads as not started, not inited and not
		// ready.
		isStarted = false;
		isInited = false;
		isReady = false;
		manualSetted = false;
		
		isA = false;
		isONA = false;
		isOA = false;
		level = 0;
		inGameLevel = 0;
		inGameHit = 0;
		
		// Fields are written directly here, so the Health setter does not stamp lastHpChangeTime;
		// that time is zeroed further down instead.
		health = -1;
		maxHealth = -1;

		// Both speeds are zeroed together, matching what setting NormalSpeed to 0 would do.
		speed = 0f;
		normalSpeed = 0f;
		criRate = 0;
		avoidRate = 0f;
		extraProtect = 0;
		
		// initAttr is cleared, so a reused unit has no initial attributes until InitAttr is set
		// again.
		initAttr = null;
		
		// A fresh array and a fresh AttackerRecord replace the old ones. References that other
		// code still holds to the previous objects keep their contents but no longer belong to
		// this unit.
		atkAddRatio = new int[4];
		
		// AttackerInfo has only a getter, so after this null the attacker data comes back only
		// through subclass code.
		attackerInfo = null;
		attackInterval = 0;
		fixedAPT = 0;
		fixedAtkRange = 0;
		lastAttackTime = 0;
		atkRecord = new AttackerRecord();
		
		// Both the move and face directions return to UnitDirection.INIT.
		curMoveDirection = UnitDirection.INIT;
		faceDirection = UnitDirection.INIT;
		isRetreating = false;
		
		isOccupying = false;
		
		isSelected = false;
		isShowPath = false;

		sweepMine = 0;

		// Target, leader and health bar links are dropped so the reused unit holds no references
		// to objects from its previous use.
		target = null;
		lastSearchTime = 0f;
		lastConfirmTargetTime = 0f;
		
		// groupID goes back to -1, the same value as its field initializer.
		groupID = -1;
		index = 0;
		originalLeader = false;
		// leaderTrans and leaderUnit are cleared together, just as setting LeaderTrans to null
		// would do.
		leaderTrans = null;
		leaderUnit = null;
		
		healthBar = null;
		
		isInFog = false;
		isHide = false;
		
		isInDefence = false;
		
		isHealing = false;
		medicValue = 0;

		onFireTime = 0f;
		fireValue = 0f;
		
		// Fields not assigned here keep the values from the unit's previous use. These include
		// unitCode, category, destroyType, curState, preState, _affectMgr, isPowerUp,
		// medicInterval and the alpha fields.
		lastReceivedSynStateTimestamp = 0;
		lastHpChangeTime = 0f;
		lastReceivedSynPosTimestamp = 0;
	}
}
