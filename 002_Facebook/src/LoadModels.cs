/*
 * Fills an NGUI sorted grid with one army category's models, taken from the shared LoadAllModels
 * object, which is found or created in Awake. Init starts InitFromPool, which loads the category
 * if its list is empty and filters the units. It then moves them into the grid and sorts them by
 * their position in allUnits. The init flag blocks overlapping runs, and both OnDisable and the
 * end of the coroutine clear it. Profile updates, and re-enabling after Start, start another run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadModels : MonoBehaviour
{
	public UIRoot root;

	public UISortedGrid grid;

	public UICenterOnChild center;

	public ArmyCategory category;

	private LoadAllModels loadAllModels;

	private bool started;

	private bool init;

	/// <summary>
	/// Short codes, meaning the unit code without its first character.
	/// </summary>
	private List<string> excludeUnits = new List<string>();

	private List<string> allUnits = new List<string>();

	private void Awake()
	{
		using (List<string>.Enumerator enumerator = MonoSingleton<PushUnitManager>.inst.unitCodes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				this.excludeUnits.Add(current.Substring(1));
			}
		}
		// allUnits holds the excluded units first, in PushUnitManager's order, followed by every
		// other short code. That order drives the grid sort.
		this.allUnits.AddRange(this.excludeUnits);
		List<string> allUnitShortCode = BasicAttrManager.instance.GetAllUnitShortCode();
		foreach (string current2 in allUnitShortCode)
		{
			if (!this.excludeUnits.Contains(current2))
			{
				this.allUnits.Add(current2);
			}
		}
		this.loadAllModels = (UnityEngine.Object.FindObjectOfType(typeof(LoadAllModels)) as LoadAllModels);
		if (this.loadAllModels == null)
		{
			this.loadAllModels = new GameObject("LoadAllModels").AddComponent<LoadAllModels>();
		}
	}

	private void Start()
	{
		this.Init();
		this.started = true;
	}

	private void OnEnable()
	{
		Messenger.AddListener("ProfileUpdated", new Callback(this.Init));
		if (this.started)
		{
			this.Init();
		}
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("ProfileUpdated", new Callback(this.Init));
		this.init = false;
	}

	private void Init()
	{
		if (this.init)
		{
			return;
		}
		this.init = true;
		base.StartCoroutine(this.InitFromPool(this.loadAllModels));
	}

	private IEnumerator InitFromPool(LoadAllModels loadAllModels)
	{
		List<GameObject> objs = null;
		if (this.category == ArmyCategory.SOLDIERS)
		{
			// When the shared list is still empty, this waits half a second and then loads the
			// category on demand.
			if (loadAllModels.soldiers.Count == 0)
			{
				yield return new WaitForSeconds(0.5f);
				loadAllModels.LoadGameObjects(loadAllModels.soldierCodes, loadAllModels.soldiers);
			}
			objs = loadAllModels.soldiers;
		}
		else if (this.category == ArmyCategory.ARMOR)
		{
			if (loadAllModels.tanks.Count == 0)
			{
				yield return new WaitForSeconds(0.5f);
				loadAllModels.LoadGameObjects(loadAllModels.tankCodes, loadAllModels.tanks);
			}
			objs = loadAllModels.tanks;
		}
		else if (this.category == ArmyCategory.AIRFORCE)
		{
			if (loadAllModels.supers.Count == 0)
			{
				yield return new WaitForSeconds(0.5f);
				loadAllModels.LoadGameObjects(loadAllModels.superCodes, loadAllModels.supers);
			}
			objs = loadAllModels.supers;
		}
		List<GameObject> sortObjs = new List<GameObject>();
		foreach (GameObject obj in objs)
		{
			string shortCode = obj.name.Substring(1);
			// A unit on the exclude list appears only if ArmyManager reports it open; all other
			// units always appear.
			if (this.excludeUnits.Contains(shortCode))
			{
				if (ArmyManager.Inst.IsOpen(shortCode))
				{
					sortObjs.Add(obj);
				}
			}
			else
			{
				sortObjs.Add(obj);
			}
		}
		// The grid is rebuilt only when the filtered count differs from the number of items the
		// grid holds now.
		if (sortObjs.Count != this.grid.list.Count)
		{
			foreach (GameObject obj2 in sortObjs)
			{
				NGUITools.SetActive(obj2, true);
				// Reparenting takes the model out of the LoadAllModels hierarchy and puts it into
				// this grid.
				obj2.transform.parent = this.grid.transform;
				obj2.transform.localScale = Vector3.one;
				UpdateUnitScaleAndAnim updateUnitScale = obj2.GetComponent<UpdateUnitScaleAndAnim>();
				if (updateUnitScale == null)
				{
					updateUnitScale = obj2.AddComponent<UpdateUnitScaleAndAnim>();
				}
				updateUnitScale.grid = this.grid;
				updateUnitScale.root = this.root;
				BasicUnit unit = obj2.GetComponent<BasicUnit>();
				unit.UnitCode = obj2.name;
				obj2.transform.localPosition = Vector3.zero;
			}
			this.grid.CompareFunc = new Func<GameObject, GameObject, bool>(this.CompareGameObject);
			if (NGUITools.GetActive(this.grid.gameObject))
			{
				this.grid.Reposition();
			}
			else
			{
				this.grid.repositionNow = true;
			}
			this.center.Recenter();
		}
		this.init = false;
	}

	private bool CompareUnitCode(string unitCode1, string unitCode2)
	{
		// Returns true when the first unit's short code appears later in allUnits. Codes not in
		// the list get index −1 and count as earliest.
		return this.allUnits.IndexOf(unitCode1.Substring(1)) > this.allUnits.IndexOf(unitCode2.Substring(1));
	}

	private bool CompareGameObject(GameObject obj1, GameObject obj2)
	{
		return this.CompareUnitCode(obj1.name, obj2.name);
	}
}
