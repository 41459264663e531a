/*
 * Runs the pre-battle preview of a mission. A tap is raycast into the scene to show or hide a
 * shared info panel for the unit, mine, spawn point, fort or obstacle that was hit. The attack
 * button starts the battle once loading is complete, and the map button loads the Level2 scene.
 * Loading counts as complete after the LoadingCompleted message, or at Start if the game has run
 * under 3 seconds, which also skips the troop check.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GamePreviewPanel : MonoBehaviour {
	
	
	public GameObject unitInfoPrefab;
	[HideInInspector]
	public UnitInfoPanel unitInfoPanel;
	[HideInInspector]
	public Transform unitInfo ;
	
	/// <summary>
	/// The object whose info is currently shown. Tapping it again hides the panel instead of
	/// reopening it.
	/// </summary>
	Transform lastShowUnit = null;
	bool tapUnitAvaliable;
	bool isDebug = false;
	bool isClickAttack = false;

	bool isUnitInfoShow = false;
	bool isLoadingCompleted = false;

	void Awake ()
	{		

		Messenger.AddListener("LoadingCompleted",LoadingCompleted);
	}
	
	void Start () {
		// A Start within 3 s of launch counts as debug: loading is treated as done, and
		// OnClick_Attack no longer requires trained troops.
		if(Time.time < 3)
		{
			isDebug = true;
			isLoadingCompleted = true;
		}
		ExtFingerGestures.OnTapEvt += OnTapUnit;
		
		// One info panel instance is reused for every tap. It starts at (0, 5000, 0) and is hidden
		// by scaling it to zero.
		unitInfo = (Object.Instantiate(unitInfoPrefab) as GameObject).transform;
		unitInfo.position = new Vector3(0, 5000, 0);
		unitInfoPanel = unitInfo.GetComponent<UnitInfoPanel>();
		
		tapUnitAvaliable = true;
	}
	
	void OnDestroy()
	{
		ExtFingerGestures.OnTapEvt -= OnTapUnit;


		Messenger.RemoveListener("LoadingCompleted",LoadingCompleted);
	}
	
	#region
	public void OnClick_Attack(){		
		if(!isDebug)
		{
			// Needs at least one soldier or armor unit; otherwise the TrainFirst message is shown
			// and nothing starts.
			var soliderNum = TrainingCamp.Inst.GetExistPopu(ArmyCategory.SOLDIERS);
			var armorNum = TrainingCamp.Inst.GetExistPopu(ArmyCategory.ARMOR);
			
			if(soliderNum+armorNum<1)
			{
				var str = MonoSingleton<LanguageManager>.inst.GetText("TrainFirst");
				TxtMsgPage.PopTxtMsg(str,null);
				return;
			}
		}
		
		// isClickAttack stops repeated taps from starting the coroutine twice. It is never reset,
		// because the coroutine ends by destroying this component.
		if(!isClickAttack)
		{
			isClickAttack = true;
			
			StartCoroutine("OnClick_Attack_real");
		}
	}
	
	/// <summary>
	/// Waits for loading, switches the game state, shows the battle panel, then destroys the info
	/// panel and finally this component. Its OnDestroy removes the tap and loading listeners.
	/// </summary>
	IEnumerator OnClick_Attack_real()
	{
		while(!isLoadingCompleted)
		{
			yield return null;
		}
		
		StartBattle();
		
		MonoSingleton<InGameUI>.inst.BringInBattlePanel();		

		if(unitInfo != null)
			Object.Destroy(unitInfo.gameObject);
		
		Object.Destroy(this);
	}

	public void OnClick_Map()
	{
		if(!isLoadingCompleted)
			return;

		Messenger.Broadcast("FadeOutMusic");
		MonoSingleton<CityManager>.inst.Timing();
		
		LoadingUtil._inst.LoadScene("Level2");
	}
	
	
	void StartBattle ()
	{
		GlobalStateKeeper.Instance.ExitState(8192);
		GlobalStateKeeper.Instance.EnterState(1);
		
		tapUnitAvaliable = false;
	}
	#endregion

	
	void OnTapUnit(TapGesture gesture)
	{		
		// Taps are ignored after StartBattle and while there is no main camera.
		if(!tapUnitAvaliable || Camera.main == null) return;

		RaycastHit hit;
		// The ray starts at z = -1000 and runs 2000 units along +z, so it reaches colliders
		// between z -1000 and 1000 on the three masked layers.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(gesture.Position);
		worldPos.z = -1000;
		int layermask = (1<<LayerManager.A_Layer) | (1<<LayerManager.B_Layer) | (1<<LayerManager.Ground_Layer);
		if (Physics.Raycast(worldPos, Vector3.forward, out hit, 2000, layermask)){
			
			Transform transform = hit.collider.transform;
			UnitsAudioHelper.PlayeUIClip("SelectBuilding");
			
			// Checks run in a fixed order: BasicUnit, Mine, MiddleBornPoint, Fort, then named
			// obstacles. The first match handles the tap, and tapping the same object again hides
			// the panel.
			BasicUnit basicUnit = transform.GetComponent<BasicUnit>();
			if(basicUnit != null){
				if(lastShowUnit != basicUnit.transform){
					ShowUnitInfo(basicUnit);
				}
				else{
					UnShowUnitInfo();
				}
				
				return;
			}
			
			Mine mine = transform.GetComponent<Mine>();
			if(mine != null){
				if(lastShowUnit != mine.transform){
					isUnitInfoShow = true;
					unitInfoPanel.Init(mine);
					lastShowUnit = mine.transform;
					isUnitInfoShow = true;
				}
				else{
					UnShowUnitInfo();
				}
				return;
			}
			
			if(transform.tag == "MiddleBornPoint"){
				// The tag sits on the collider, but the MiddleBornPoint component is on its
				// parent. If the parent has no such component, the tap falls through to the Fort
				// and obstacle checks.
				MiddleBornPoint mbp = transform.parent.GetComponent<MiddleBornPoint>();
				if(mbp != null){
					if(lastShowUnit != mbp.transform){
						unitInfoPanel.Init(mbp);
						lastShowUnit = mbp.transform;
						isUnitInfoShow = true;
					}
					else{
						UnShowUnitInfo();
					}
					return;
				}				
			}

		
			Fort fort 	= transform.GetComponent<Fort>();
			if(fort != null){
				if(lastShowUnit != transform){
					unitInfoPanel.Init(fort);
					lastShowUnit = transform;
					isUnitInfoShow = true;
				}
				else{
					UnShowUnitInfo();
				}
				return;
			}

			string transformTag = transform.transform.name;

			// Obstacles are recognised by GameObject name, not by tag.
			if((transformTag == "Unit_E")||(transformTag == "Unit_O")||(transformTag == "Unit_S")){

				ShowObstacleType type = ShowObstacleType.none;
				switch(transformTag){
				case "Unit_E":
					type = ShowObstacleType.EffectSpeedArea;
					break;
				case "Unit_O":
					type = ShowObstacleType.ObstacleBox;
					break;
				case "Unit_S":
					type = ShowObstacleType.SandBags;
					break;
				}
				
				if(type != ShowObstacleType.none &&  lastShowUnit != transform)
				{
					unitInfoPanel.Init(transform, type);		
					lastShowUnit = transform;
					isUnitInfoShow = true;
				}else{
					UnShowUnitInfo();
				}
				
				return;
			}
			
			////非建筑物，取消显示 unitInfo
			UnShowUnitInfo();
		}
		else{
			//非建筑物，取消显示 unitInfo
			UnShowUnitInfo();
		}
	}

	


	/// <summary>
	/// Places the panel at the unit's position with z -80 and computes the value passed in as dps.
	/// Unit codes are matched by substring: E3 uses the medic recover rate plus the MdcSpd upgrade,
	/// S1 the repair rate plus FixSpd, and all others (damage + Damage upgrade) × atkFreq. Example:
	/// damage 10, upgrade 2 and atkFreq 1.5 give 18; for an H1 code with bulletNum 3 this becomes
	/// 6.
	/// </summary>
	void ShowUnitInfo(BasicUnit basicUnit)
	{
		lastShowUnit = basicUnit.transform;
		
		Transform transform = basicUnit.transform;
		Vector3 pos = transform.position;
		pos.z = -80;
		unitInfo.transform.position = pos;
		unitInfo.transform.localScale = Vector3.one;
		isUnitInfoShow = true;
		float dps = 0;
		if(basicUnit.UnitCode.Contains("E3"))
		{
			UnitUpgradeAttr unitUgDic = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(basicUnit.UnitCode, basicUnit.Level);
			dps = EtceteraValue.medicRecoverRate + unitUgDic.GetAttrVal(UnitAttrType.MdcSpd);
		}
		else if(basicUnit.UnitCode.Contains("S1"))
		{
			UnitUpgradeAttr unitUgDic = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(basicUnit.UnitCode, basicUnit.Level);
			dps = EtceteraValue.repairRecoverRate + unitUgDic.GetAttrVal(UnitAttrType.FixSpd);
		}
		else
		{
			UnitUpgradeAttr unitUgDic = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(basicUnit.UnitCode, basicUnit.Level);
			UnitInitAttr unitIniAttr = basicUnit.InitAttr;
			dps = (unitIniAttr.damage + unitUgDic.GetAttrVal(UnitAttrType.Damage)) * unitIniAttr.atkFreq;

			if(basicUnit.UnitCode.Contains("H1"))//火箭导弹，显示的不是 m_ini.damage，而是m_ini.damage /m_ini.bulletnum ...
				dps /= unitIniAttr.bulletNum;
		}
		
		unitInfoPanel.Init(basicUnit.UnitCode, basicUnit.Level, dps, basicUnit.Health, basicUnit.FixedAtkRange, basicUnit.IsA);
		
	}
	
	/// <summary>
	/// Does nothing unless the panel is shown. Hiding clears lastShowUnit, so the next tap on any
	/// object shows the panel again.
	/// </summary>
	void UnShowUnitInfo()
	{
		if(unitInfo != null && isUnitInfoShow)
		{
			unitInfo.localScale = Vector3.zero;
			isUnitInfoShow = false;
			lastShowUnit = null;
		}
	}



	void LoadingCompleted()
	{
		isLoadingCompleted  =true;
	}
}
