/*
 * Holds the name of the scene to load next and offers two ways to switch: through the Level3
 * loading scene after a half-second delay, or directly.
 */
using UnityEngine;
using System.Collections;

public class LoadingUtil : MonoBehaviour
{
	public static LoadingUtil _inst;

	public const string ONLINE_SCENE     = "NetMission";
	public const string FIGHT_UI_SCENE   = "FightUIScene";

	public static string toLoadScene = string.Empty;

	private void Awake()
	{
		_inst = this;
	}

	private void OnDestroy()
	{
		_inst = null;
	}

    /// 延迟加载Level3（载入界面）
	public void LoadScene(string _toLoadScene)
	{
		Messenger.Broadcast("PreLoadLevel");
		toLoadScene = _toLoadScene;
		// Incoming Photon messages stay paused across the scene change.
		PhotonNetwork.isMessageQueueRunning = false;
		// A repeated call restarts the delay instead of queuing a second load.
		StopAllCoroutines();
		StartCoroutine(LoadLevelDelay());
	}

	private IEnumerator LoadLevelDelay()
	{
		yield return new WaitForSeconds(0.5f);

		Application.LoadLevel("Level3");
	}

    /// 切场景准备
	public static void LoadLevel(string _toLoadScene)
	{
		Messenger.Broadcast("PreLoadLevel");
		toLoadScene = _toLoadScene;

		if (_toLoadScene == "Level1")
		{
			// 重置所有状态
			GlobalStateKeeper.Instance.ResetState();
		}
		else if (_toLoadScene == "Level2")
		{
			GlobalStateKeeper.Instance.ResetState();
			GlobalStateKeeper.Instance.EnterState(64);
		}

		Application.LoadLevel(_toLoadScene);
	}
}
