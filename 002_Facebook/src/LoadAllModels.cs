/*
 * Keeps a persistent set of hidden unit model instances for the player's country, grouped into
 * soldiers, tanks and supers, for UI lists to borrow. The object survives scene loads; the first
 * time "Level1" loads, Init fills the code lists and builds every model once. When the profile's
 * country changes, ProfileUpdated destroys the instances and rebuilds only the code lists. The
 * object lists stay empty until a consumer such as LoadModels calls LoadGameObjects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadAllModels : MonoBehaviour
{
	public Country country;

	private bool init;

	public List<GameObject> soldiers = new List<GameObject>();

	public List<GameObject> tanks = new List<GameObject>();

	public List<GameObject> supers = new List<GameObject>();

	public List<string> soldierCodes = new List<string>();

	public List<string> tankCodes = new List<string>();

	public List<string> superCodes = new List<string>();

	private void Awake()
	{
		this.country = Player.Instance.Country;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		Messenger.AddListener("ProfileUpdated", new Callback(this.ProfileUpdated));
	}

	/// <summary>
	/// Each code becomes one instance named after that code, moved to the UI layer and stripped of
	/// its collider and rigidbody. It is parented here and added inactive. The method appends, so
	/// calling it twice for the same list creates duplicates.
	/// </summary>
	public void LoadGameObjects(List<string> unitList, List<GameObject> list)
	{
		using (List<string>.Enumerator enumerator = unitList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				GameObject originalArmy = UnitFactory2D.Instance.GetOriginalArmy(current, Vector3.one, Quaternion.identity);
				originalArmy.name = current;
				NGUITools.SetLayer(originalArmy, LayerMask.NameToLayer("UI"));
				UnityEngine.Object.Destroy(originalArmy.GetComponent<BoxCollider>());
				UnityEngine.Object.Destroy(originalArmy.GetComponent<Rigidbody>());
				originalArmy.AddComponent<KeepUnitAlive>().parent = base.transform;
				originalArmy.transform.parent = base.transform;
				list.Add(originalArmy);
				NGUITools.SetActive(originalArmy, false);
			}
		}
	}

	private void GetAllUnitCode()
	{
		this.soldierCodes.Clear();
		this.superCodes.Clear();
		this.tankCodes.Clear();
		List<string> codeList = BasicAttrManager.instance.GetCodeList(this.country);
		foreach (string current in codeList)
		{
			// The second character of the code decides the group: 'E' for soldiers, 'F' for
			// supers, and anything else for tanks. For example, "GE1" becomes a soldier.
			if (current[1] == 'E')
			{
				this.soldierCodes.Add(current);
			}
			else if (current[1] == 'F')
			{
				this.superCodes.Add(current);
			}
			else
			{
				this.tankCodes.Add(current);
			}
		}
	}

	private void LoadAll()
	{
		this.LoadGameObjects(this.soldierCodes, this.soldiers);
		this.LoadGameObjects(this.tankCodes, this.tanks);
		this.LoadGameObjects(this.superCodes, this.supers);
	}

	private void OnDestroy()
	{
		this.soldiers.Clear();
		this.tanks.Clear();
		this.supers.Clear();
		// A new delegate with the same target and method is equal to the registered one, so this
		// call removes it.
		Messenger.RemoveListener("ProfileUpdated", new Callback(this.ProfileUpdated));
	}

	private void ProfileUpdated()
	{
		if (Player.Instance.Country != this.country)
		{
			this.country = Player.Instance.Country;
			MyDebug.Debug.Log("Profile Updated not this  country");
			foreach (GameObject current in this.soldiers)
			{
				UnityEngine.Object.Destroy(current);
			}
			this.soldiers.Clear();
			this.soldierCodes.Clear();
			foreach (GameObject current2 in this.tanks)
			{
				UnityEngine.Object.Destroy(current2);
			}
			this.tanks.Clear();
			this.tankCodes.Clear();
			foreach (GameObject current3 in this.supers)
			{
				UnityEngine.Object.Destroy(current3);
			}
			this.supers.Clear();
			this.superCodes.Clear();
			this.GetAllUnitCode();
		}
	}

	private void Init()
	{
		// The init flag means models are built at most once while this object lives, even if
		// Level1 loads again.
		if (!this.init)
		{
			this.init = true;
			this.GetAllUnitCode();
			this.LoadAll();
		}
	}

	private IEnumerator OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == "Level1")
		{
			// Yielding a plain value waits one frame before Init runs.
			yield return 2;
			this.Init();
		}
	}
}
