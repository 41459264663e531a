/*
 * Keyboard hooks for trying out game features during play. Each frame Update runs the speed-up
 * hook: while 5 is held, Time.timeScale is raised to the timeScale field, and on release the
 * earlier scale comes back. The other Test_ methods each poll a key and call the fight, tutorial,
 * scene-loading, state and animation systems through their singletons and the serialized unit.
 */
using UnityEngine;
using SmoothMoves;

public class KeyEventTester : MonoBehaviour
{
	public int testValue = 10;
	public float timeScale = 2;
	public BoneAnimation anim;
	public GeneralSoldierAnimController animCon;
	public string animName;
	public BasicUnit unit;

	// Use this for initialization
	void Start () {
	}

	void SynPoint() {

	}
	
	// Update is called once per frame
	void Update () {
		Test_SpeedUp();
	}

	void Test_DrawPathLineAnim()
	{
		if (Input.GetKeyDown(KeyCode.G))
		{
			GameObject go = Instantiate(Resources.Load("Prefab/Tutorial/DrawPathLineAnim")) as GameObject;
			DrawPathLineAnim dpla = go.GetComponent<DrawPathLineAnim>();
			// Builds an L-shaped path: the object's position, then 500 units to the right of it,
			// then 500 units above it.
			Vector3[] points = new Vector3[] {
				transform.position,
				transform.position + Vector3.right * 500,
				transform.position + Vector3.up*500
			};
			dpla.DrawPointPath(points);
		}
	}

	void Test_TutorialDialog()
	{
		if (Input.GetKey(KeyCode.T) && Input.GetKeyDown(KeyCode.I))
		{
			CommanderDialog.Inst.BringIn("TestBringin tutorial dialog", CommanderDialog.Inst.BringOut, Country.NONE, false);
		}
	}

	void Test_BattlePausePanel()
	{
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			Messenger<bool>.Broadcast("RemoteFightingPaused", true);
		}
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			Messenger<bool>.Broadcast("RemoteFightingPaused", false);
		}
	}

	void Test_GameEnd()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			FightingManager.Inst.EndFight();
			// Ends the fight first and then requests the finish with FightResult.Planish after a 5
			// second delay.
			FightingManager.Inst.FinishGameDelay(FightResult.Planish, 5f);
		}
	}

	void Test_SwitchScene()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			LoadingUtil._inst.LoadScene("Level2");
		}
	}

	void Test_ShowGameState()
	{
		if (Input.GetKeyDown(KeyCode.G))
		{
			MyDebug.Debug.LogError(GlobalStateKeeper.Instance.StateToString());
		}
	}

	void Test_ResetGameGameTime()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
			MyDebug.Debug.LogError("Test_ResetGameGameTime >>>>>>> " + testValue);
			FightTimeKeeper.Inst.ResetGameTime(testValue);
		}
	}

	void Test_PlayAnim()
	{
		if (Input.GetKeyDown(KeyCode.T))
		{
			MyDebug.Debug.LogWarning("Test_PlayAnim" + Time.time);
			unit.PlayModelAnim(true, false);
		}
	}

	void Test_GainAchievement()
	{
		if (Input.GetKeyDown(KeyCode.P))
		{
		}
	}

	/// <summary>
	/// Holds the scale in effect when 5 went down, so release returns to that scale and not to 1.
	/// For example, with scale 1 and timeScale 2, holding 5 runs at 2x and releasing restores 1.
	/// </summary>
	float preTimeScale;
	/// <summary>
	/// 按5键加速游戏进度
	/// </summary>
	void Test_SpeedUp()
	{
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			preTimeScale = Time.timeScale;
			Time.timeScale = timeScale;
		}
		if (Input.GetKeyUp(KeyCode.Alpha5))
		{
			Time.timeScale = preTimeScale;
		}
		
	}
}
