/*
 * Rebuilds a battle scene's backdrop in one pass through Build. It gathers road pieces under a
 * Construction node, removes the old camera and environment backgrounds, and resets the camera. It
 * then instantiates the environment prefab chosen by the environment field, stretches its
 * Ground_BG sprite across the tiles count and moves the RoadManager markers back to fixed heights.
 * The steps share scene objects looked up by name, so their order matters: later steps find what
 * earlier ones created or left behind.
 */
using UnityEngine;

public class EnvironmentBuilder : MonoBehaviour
{
	/// <summary>
	/// World y positions given to the RoadUp and RoadBottom children in ResetRoadManager.
	/// </summary>
	const int ROAD_UP = 80;
	const int ROAD_BUTTOM = -300;

    // 地表层z=500
	public const int GROUND_Z = 500;
	// 天空层z 低于地表层，故为499
	public const int SKY_Z = 499;

	// 前置装饰层z=300（比地表层Z500更靠近camera，否则会被铁幕隐藏掉）
	public const int ICON_GAUZE_Z = 300;

    /// 地图环境类型
	public enum Environment
	{
		City,
		Country,
		Forest,
		Mountain
	}

	public Environment environment;
	public int tiles = 1;

	/// <summary>
	/// One ground tile's sprite size in world units and in pixels. Widths are multiplied by tiles,
	/// so tiles=3 gives a 3408-unit wide sprite with 3072 pixels of width.
	/// </summary>
	private float groundTexureSourceWidth = 1136f;
	private float groundTexureSourceHeight = 768f;
	private int groundTexureSourcePixelX = 1024;
	private int groundTexureSourcePixelY = 1024;

	/// <summary>
	/// Names of every environment prefab. Instances are renamed to these names so
	/// DestroyOldEnvironmentBackground and BuildGroundTiles can find them with GameObject.Find.
	/// </summary>
	private string[] environments = new string[]{"Environment_City", "Environment_Country", "Environment_Forest", "Environment_Mountain"};

    /// 创建地图背景 （战斗场景载入地图背景细节
	public void Build()
	{
		// Construction runs first so the road children are reparented before their parent objects
		// are destroyed.
		BuildConstruction();
		DestroyManCarmaBG();
		ResetMainCamera();
		// The old environment must be gone before the new one is built, because BuildGroundTiles
		// takes the first instance it finds by name.
		DestroyOldEnvironmentBackground();
		BuildEnvironmentBackground();
		BuildGroundTiles();
		ResetRoadManager();
	}

    /// 创建建筑物节点
	private void BuildConstruction()
	{
		GameObject constructions = GameObject.Find("Construction");
		if (constructions == null)
		{
			constructions = new GameObject("Construction");
		}
		// Reset to the origin whether the node was found or just created.
		constructions.transform.position = Vector3.zero;

		GameObject roads = GameObject.Find("BG/Road");
		if (roads != null)
		{
            // 把Road下所有子节点移到Construction节点
			RemoveAllChildren(roads.transform, constructions.transform);

            // 移走所有子节点后，删掉Road的父节点（没有父节点则删掉Road）
			if (roads.transform.parent != null)
			{
				// DestroyImmediate also removes everything under the parent, so the road children
				// must be moved out before this runs.
				GameObject.DestroyImmediate(roads.transform.parent.gameObject);
			}
			else
			{
				GameObject.DestroyImmediate(roads);
			}
		}

		ResetEffectSpeedArea();
	}

    /// 重定速度影响区的z，铁幕层前置到ICON_GAUZE_Z
	private void ResetEffectSpeedArea()
	{
		// Relies on Construction existing, which BuildConstruction guarantees by calling this
		// last.
		GameObject constructions = GameObject.Find("Construction");
        // 获取所有速度影响区
		EffectSpeedArea[] areas = constructions.GetComponentsInChildren<EffectSpeedArea>();
		foreach (EffectSpeedArea area in areas)
		{
            // 影响区
			Vector3 v = area.transform.position;
			v.z = 0;
			area.transform.position = v;
            // 隔离层
			Transform gauze = area.transform.Find("ps_ironGauze");
			if (gauze != null)
			{
				Vector3 vv = gauze.position;
				vv.z = 0;
				// This writes the area's position again, keeping its own x and y with z=0.
				area.transform.position = v;

				// Setting the gauze's world position after its parent moved puts it at z=300
				// whatever z the parent now has.
				vv.z = ICON_GAUZE_Z;
				gauze.position = vv;
			}
		}
	}

    /// 删除旧的背景
	private void DestroyManCarmaBG()
	{
		GameObject backGround = GameObject.Find("Main Camera/BG");
		if (backGround != null)
		{
			GameObject.DestroyImmediate(backGround);
		}
	}

    /// 放大视野
	private void ResetMainCamera()
	{
		GameObject go = GameObject.Find("Main Camera");
		if (go != null)
		{
			// An orthographic size of 384 shows 768 world units vertically, the same as one ground
			// tile's height. GetComponent assumes a Camera is attached.
			go.transform.position = new Vector3(0f, 0f, -100f);
			Camera c = go.GetComponent<Camera>();
			c.orthographicSize = 384f;
		}
	}

	private void DestroyOldEnvironmentBackground()
	{
		foreach (string name in this.environments)
		{
			GameObject go = GameObject.Find(name);
			if (go != null)
			{
				GameObject.DestroyImmediate(go);
			}
		}
	}

    /// 根据环境类型load并Instantiate环境预制物
	private void BuildEnvironmentBackground()
	{
		// 载入环境预制物
		string path = string.Empty;
		GameObject obj = null;

		switch (environment)
		{
			case Environment.City:
				{
					path = "Environment_City";
					break;
				}
			case Environment.Country:
				{
					path = "Environment_Country";
					break;
				}
			case Environment.Forest:
				{
					path = "Environment_Forest";
					break;
				}
			case Environment.Mountain:
				{
					path = "Environment_Mountain";
					break;
				}
		}

		obj = Resources.Load("Prefab/BattleEnvironment/" + path) as GameObject;
		if (obj != null)
		{
			GameObject go = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			// Instantiate appends "(Clone)" to the name; restoring the prefab name keeps the
			// instance findable through the environments list.
			go.name = obj.name;
		}
		else
		{
			MyDebug.Debug.LogError ("BuildEnvironmentBackground  Failed");
		}
	}

    /// 铺地表上：地形 背景
	private void BuildGroundTiles()
	{
		GameObject go = null;
		foreach (string name in this.environments)
		{
			// Takes the first environment found; after the old ones are destroyed, this is the
			// instance just built.
			go = GameObject.Find(name);
			if (go != null)
			{
				break;
			}
		}

		if (go != null)
		{
			Transform groundBG = go.transform.FindChild("Ground_BG");

            // 铺地，循环setting
			if (groundBG != null)
			{
				Vector3 v = groundBG.transform.position;
				v.z = SKY_Z;
				groundBG.transform.position = v;

				EZGUI.SimpleSprite simpleSprite = groundBG.GetComponent<EZGUI.SimpleSprite>();
				simpleSprite.width = groundTexureSourceWidth * tiles;
				simpleSprite.height = groundTexureSourceHeight;
				simpleSprite.SetPixelDimensions(groundTexureSourcePixelX * tiles, groundTexureSourcePixelY);
				// Awake and Start are invoked again by hand so the sprite is rebuilt with the new
				// size and pixel dimensions.
				simpleSprite.SendMessage("Awake");
				simpleSprite.Start();
			}
		}
	}

    /// 轨道回原点
	private void ResetRoadManager()
	{
		GameObject go = GameObject.Find("RoadManager");
		if (go != null)
		{
			go.transform.position = Vector3.zero;
			// Find searches RoadManager's direct children; a missing child is skipped.
			Transform u = go.transform.Find("RoadUp");
			Transform b = go.transform.Find("RoadBottom");
			if (u != null)
			{
				// Vector3.up * 80 places RoadUp at world (0, 80, 0), which also clears its x and
				// z.
				u.position = Vector3.up * ROAD_UP;
			}

			if (b != null)
			{
				b.position = Vector3.up * ROAD_BUTTOM;
			}
		}
	}

    /// 重置迷雾系统
	private void ResetFogSystem()
	{
		GameObject go = GameObject.Find("FogSystem");
		if (go != null)
		{
			go.transform.position = Vector3.zero;
			EZGUI.SimpleSprite simpleSprite = go.GetComponent<EZGUI.SimpleSprite>();
			// The fog sprite is as wide as the ground but 20 units taller, 788 against 768.
			simpleSprite.width = groundTexureSourceWidth * tiles;
			simpleSprite.height = groundTexureSourceHeight + 20f;
			simpleSprite.SendMessage("Awake");
			simpleSprite.Start();

			FOWSystem s = go.GetComponent<FOWSystem>();
			// The cast applies to the width before the multiplication, so tiles=2 gives 2272.
			s.worldWitdh = (int)groundTexureSourceWidth * tiles;
			s.worldHeight = 736;
		}
	}

	/////////////////////////
	////   Implemnets    ////
	///////////////////////
    // Util 把from所有子节点移到to
	private void RemoveAllChildren(Transform from, Transform to)
	{
		// Reparenting removes the child from from, so index 0 always holds the next remaining
		// child, and the loop ends once none are left.
		while (from.childCount > 0)
		{
			from.GetChild(0).parent = to;
		}
	}
}
