/*
 * Drives the loading screen. Start binds a LoadingModel to the NGUI view, adjusts global state for
 * the scene named in LoadingUtil.toLoadScene, and starts a coroutine that loads that scene
 * additively. Battle scenes also preload bullets and explosions and wait for a BattleSceneLoader,
 * with the bar split 20 percent for the scene and 80 percent for the battle. Other scenes get a
 * simulated bar from Update. When loading ends, the coroutine destroys this object and broadcasts
 * LoadingCompleted.
 */
using UnityEngine;

/// <summary>
/// Data context handed to the view so its bindings can reach the loading model.
/// </summary>
public class RootLoading : EZData.Context
{
    public RootLoading(LoadingModel loading)
    {
        Loading = loading;
    }

    public LoadingModel Loading { get; set; }
}

/// <summary>
/// 载入界面
/// </summary>
public class Loading : MonoBehaviour
{
    /// 载入状态摄像机
	public LoadingCamera loadingCamera;

	private float loadingProgress;
	private bool isLoadBattleScene;
	public LoadingModel loadingModel = new LoadingModel();
	public NguiRootContext View;
	public RootLoading root;

	#region MONOBEHAVIOUR

	private void Awake()
	{
		if (View == null)
		{
			View = GetComponent<NguiRootContext>();
		}

		if (View == null)
		{
			MyDebug.Debug.LogError("View is null");
			return;
		}

		root = new RootLoading(loadingModel);
		View.SetContext(root);

		// Paired with the ExitState of the same value in OnDestroy.
		GlobalStateKeeper.Instance.EnterState(16384);
	}

	private void OnDestroy()
	{
		GlobalStateKeeper.Instance.ExitState(16384);   // deinit - 载入进度界面
	}

	private void Start()
	{
		loadingModel.LoadingTip = Util.GetLoadingTip();
		loadingModel.LoadingText = LanguageManager.inst.GetText("Loading");
		loadingModel.VersionText = GameController.Instance.Config.current_game_build_version;

        // 清空单位池
		UnitFactory2D.Instance.ClearUnitPool();

        GlobalStateKeeper.Instance.ExitState(4096);
		
        // 如若跳去Level2，重置状态
		if (LoadingUtil.toLoadScene == "Level2")
		{
			GlobalStateKeeper.Instance.ResetState();
			GlobalStateKeeper.Instance.EnterState(64);
			CityManager.inst.AutoGotoMap = true;
		}
		else
		{
			GlobalStateKeeper.Instance.ExitState(64);
		}

        // 如若跳去战斗场景
		isLoadBattleScene = LoadingUtil.toLoadScene == "FightUIScene";
		StartCoroutine(_Load(LoadingUtil.toLoadScene));

		loadingModel.LoadingProgress = 0f;
		loadingProgress = 0f;
	}

    // 非战斗 进度条增加模拟载入进度
	private void Update()
	{
		if (!isLoadBattleScene)
		{
			if (loadingModel.LoadingProgress < 0.7f)
			{
				// At 10 per second the bar passes 0.7 within about a tenth of a second, then holds
				// until loadFinished jumps it to 1.
				loadingModel.LoadingProgress += Time.deltaTime*10;
			}

			if (loadFinished)
			{
				loadingModel.LoadingProgress = 1f;
			}

			if (loadingModel.LoadingProgress > 1f)
			{
				loadingModel.LoadingProgress = 1f;
			}
		}
	}

	#endregion

    /// 加载coroutine 载入场景（战斗场景还要载入战场），完成后广播Messenger事件"LoadingCompleted"
	private System.Collections.IEnumerator _Load(string _toLoadScene)
	{
		if (!isLoadBattleScene)
		{
			GlobalStateKeeper.Instance.ExitState(1);
		}

		if (isLoadBattleScene)
		{
            #region Bulk Loading
			CityType cityType = CityType.Null;
			cityType = CityManager.inst.CurrentCityType(CityManager.inst.currentMissionId); 
			if (cityType == CityType.Boss || cityType == CityType.IronMine || cityType == CityType.Enemy
				|| cityType == CityType.SuperBoss)
			{
                // 初始化地表（按关卡等级）
				TerrainManager.inst.Init(CityManager.inst.GetMissionLevel(CityManager.inst.currentMissionId));
			}
			BulletMgr2D.instance.InitPrefabs();  // 装载所有子弹类型
			ExplosionManager.instance.InitPrefabs();
            #endregion
		}

        // 异步载入场景
		AsyncOperation asyn = Application.LoadLevelAdditiveAsync(_toLoadScene);
		while (!asyn.isDone)
		{
            #region Bulk Loading
			if (isLoadBattleScene)
			{
				// Scene loading fills only the first fifth of the bar; for example, progress 0.5
				// shows 0.1.
				loadingProgress = asyn.progress * 0.2f;
                // 进度条
				loadingModel.LoadingProgress = loadingProgress;
			}
            #endregion

			yield return null;
		}

        // 场景载入完成后，等待战场载入完成
		if (isLoadBattleScene)
		{
            #region Bulk Loading
			// Assumes the loaded battle scene contains a BattleSceneLoader.
			BattleSceneLoader battleSceneLoader = FindObjectOfType(typeof(BattleSceneLoader)) as BattleSceneLoader;
			while(!battleSceneLoader.IsDone)
			{
				// Maps loader progress onto the remaining 80 percent: 0.5 gives 0.2 + 0.4 = 0.6.
				loadingProgress = 0.2f + battleSceneLoader.Progress * 0.8f;
                // 进度条
				loadingModel.LoadingProgress = loadingProgress;
				yield return null;
			}
            #endregion
		}

		if (isLoadBattleScene)
		{
            // 本地战斗与联机战斗进入不同状态
			if (GlobalStateKeeper.Instance.IsInState(2))
			{
				GlobalStateKeeper.Instance.EnterState(1);
			}
			else
			{
				GlobalStateKeeper.Instance.EnterState(8192);
			}
		}

		loadFinished = true;
		// Destroy is deferred to the end of the frame, so the broadcast below still runs.
		Destroy(gameObject);
		Messenger.Broadcast("LoadingCompleted");
	}

	private bool loadFinished;
}
