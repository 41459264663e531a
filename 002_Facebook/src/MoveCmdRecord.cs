/*
 * Holds one swipe move order: the unit it went to, the Time.time it was issued and its direction,
 * with get and set access to each. SwipeOrderHandler drops a record once MIN_INTERVAL seconds pass
 * or the direction changes.
 */
using UnityEngine;

public class MoveCmdRecord
{
	#region Constants

	public const float MIN_INTERVAL = 2f;		// 记录间的最小间隔

	#endregion

	#region Methods

	public MoveCmdRecord(GroundMovableUnit unit, float lastMoveTime, UnitDirection lastMoveDir)
	{
		this.unit = unit;
		this.lastMoveTime = lastMoveTime;
		this.lastMoveDir = lastMoveDir;
	}

	#endregion

	#region Properties

	public GroundMovableUnit Unit
	{
		get { return unit; }
		set { unit = value; }
	}

	public float LastMoveTime
	{
		get { return lastMoveTime; }
		set { lastMoveTime = value; }
	}

	public UnitDirection LastMoveDir
	{
		get { return lastMoveDir; }
		set { lastMoveDir = value; }
	}

	#endregion

	#region Fields

	private GroundMovableUnit unit;

	private float lastMoveTime;

	private UnitDirection lastMoveDir;

	#endregion
}
