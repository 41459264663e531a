/*
 * Scales a unit model in the grid by its horizontal distance from the UI root's centre, and plays
 * or stops its model animation depending on whether the unit is open. Each frame the scale falls
 * linearly, from 1.5×oriScale at the centre to 1×oriScale one cell width away, and stays there
 * beyond that. The animation state is checked every second and on enable. When this unit finishes
 * being centered and was not already focused, an open unit plays its animation again.
 */
using System;
using UnityEngine;

public class UpdateUnitScaleAndAnim : MonoBehaviour
{
	public UIRoot root;

	public UISortedGrid grid;

	private string unitName;

	private BasicUnit unit;

	private bool isFocus;

	private Transform myTransform;

	private float k;

	private float b;

	private float multiple = 1.5f;

	private float oriScale = 1f;

	private int animState = -1;

	private void Awake()
	{
		this.myTransform = base.transform;
		this.unitName = base.transform.name;
		// Names without an 'E' start at 0.7 of full size.
		if (!this.unitName.Contains("E"))
		{
			this.oriScale = 0.7f;
		}
	}

	private void Start()
	{
		this.b = this.multiple;
		// Line through (0, 1.5) and (cellWidth, 1). With a cell width of 200, k = −0.0025, so an
		// item 100 units off centre gets a factor of 1.25.
		this.k = (1f - this.b) / this.grid.cellWidth;
		this.unit = base.gameObject.GetComponent<BasicUnit>();
		base.InvokeRepeating("CheckAnim", 1f, 1f);
	}

	private void Update()
	{
		float num = Mathf.Abs(Mathf.Round(this.root.transform.InverseTransformPoint(this.myTransform.position).x));
		num = Mathf.Clamp(num, 0f, this.grid.cellWidth);
		float num2 = this.k * num + this.b;
		Vector3 b = Vector3.one * this.oriScale * num2;
		// The threshold is the smallest positive float, so any real change in scale is applied.
		if (Vector3.SqrMagnitude(this.myTransform.localScale - b) > 1.401298E-45f)
		{
			this.myTransform.localScale = b;
		}
	}

	private void OnEnable()
	{
		Messenger<string>.AddListener("FinishCenterOnUnit", new Callback<string>(this.OnFinishFocusUnit));
		// Resetting animState makes the CheckAnim call on enable always apply the current state.
		this.animState = -1;
		this.CheckAnim();
	}

	private void OnDisable()
	{
		Messenger<string>.RemoveListener("FinishCenterOnUnit", new Callback<string>(this.OnFinishFocusUnit));
	}

	private void OnFinishFocusUnit(string _unitCode)
	{
		if (_unitCode == base.gameObject.name)
		{
			// Replays only on a new focus and only after the first 2 s of the level.
			if (!this.isFocus && Time.timeSinceLevelLoad > 2f && ArmyManager.Inst.GetArmyPossess(this.unit.UnitCode) == ArmyPossess.Open)
			{
				this.unit.PlayModelAnim(true, true);
			}
			this.isFocus = true;
		}
		else
		{
			this.isFocus = false;
		}
	}

	private void CheckAnim()
	{
		if (this.unit == null)
		{
			return;
		}
		int num = -1;
		if (ArmyManager.Inst.GetArmyPossess(this.unit.UnitCode) == ArmyPossess.Open)
		{
			num = 1;
		}
		else
		{
			// A locked unit is stopped on every check, not only when its state changes.
			this.unit.PlayModelAnim(false, false);
			num = 0;
		}
		if (num != this.animState)
		{
			this.animState = num;
			bool flag = (num != 1) ? false : true;
			this.unit.PlayModelAnim(flag, false);
		}
	}
}
