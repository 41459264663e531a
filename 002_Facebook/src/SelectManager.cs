/*
 * Turns a one-finger drag into a movement path for a single ground unit. OnDragEvt filters drag
 * events through the freeze counter and time scale and routes each phase. OnDragBegin picks the
 * unit and resets the drag fields. OnDragMove and OnDragEnd map the finger to a world point
 * through HandleFingerPos and then pick a flat, obstacle-entry or obstacle-exit routine. Those
 * routines produce waypoints about MINDELTA apart and pass each one to CollectPoint, which clamps
 * it to the battle site's x bounds and forwards it to GroupManager, buffering points until the
 * unit has been dragged far enough to move.
 */
using System;
using System.Collections.Generic;
using Soldier.Data;
using UnityEngine;

//use for single select
public class SelectManager : MonoBehaviour {
	/// <summary>
	/// Waypoint spacing in world units. SQRTMINDELTA is its square, so comparisons can use
	/// sqrMagnitude without a square root.
	/// </summary>
	public const float MINDELTA = 30f;
	public const float SQRTMINDELTA = 30f*30f;

	private const int SERACH_SQRT_DIS = 10000;	// sqrt disatance 100
	/// <summary>
	/// A squared value, i.e. 5 world units: points closer than this to the unit's start are
	/// buffered in cachePath rather than sent.
	/// </summary>
	private const int MIN_MOVE_SQRT_DIS = 25;
	
	public Camera gameCam; //The camera used to render the scene

	/// <summary>
	/// Static so other code can ask through IsDraging whether a drag is in progress; Start and
	/// OnDestroy reset it.
	/// </summary>
	private static bool isDraging = false;
	public static bool IsDraging { get { return isDraging; } }
	
	private float			leftBoundX;
	private float			rightBoundX;
	private Queue<Vector3>  cachePath = new Queue<Vector3>();
	/// <summary>
	/// Nesting count from Freeze and UnFreeze. Any value above zero blocks new drag input, and
	/// UnFreeze never takes it below zero.
	/// </summary>
	private int				freeze = 0;

	public static SelectManager Instance = null;

	void Start ()
	{
		if(gameCam == null)
		{
			gameCam = Camera.main;
		}
		
		Instance = this;
		isDraging = false;

		// SwipeOrderHandler
		SwipeOrderHandler.Inst.Active();

		// The x range a path may reach depends on the local side. MINE spans LeftBornPoint to
		// RightAssult, otherwise LeftAssult to RightBornPoint. CollectPoint ends the drag at
		// either limit.
		leftBoundX = (BattleManager.Inst.LocalBattleSite == BattleSite.MINE) ? RoadManager.LeftBornPoint : RoadManager.LeftAssult;
		rightBoundX = (BattleManager.Inst.LocalBattleSite == BattleSite.MINE) ? RoadManager.RightAssult : RoadManager.RightBornPoint;
		if (GameController.isDebugMode())
		{
			gameObject.AddComponent<FightingDebugGUI>();
		}
	}
	
	void OnDestroy()
	{
		isDraging = false;
		Instance = null;
	}
	
	public void Disactive()
	{
		// Disabling the component also runs OnDisable, which unsubscribes from drag events.
		this.enabled = false;
		SwipeOrderHandler.Inst.Disactive();
	}

	public void Freeze()
	{
		++freeze;
	}
	
	public void UnFreeze()
	{
		if(freeze > 0)
		{
			--freeze;
		}
	}

	#region Finger Gestures events

	void OnEnable()
	{
		ExtFingerGestures.OnDragEvt += OnDragEvt;
	}
	
	void OnDisable()
	{
		ExtFingerGestures.OnDragEvt -= OnDragEvt;
	}
	
	// Finger Gestures Events

	void OnDragEvt(DragGesture gesture)
	{
		// While paused, the only event let through is the end of a drag already in progress. The
		// block below then cancels that drag instead of finishing it.
		bool paused = freeze > 0 || Time.timeScale == 0f;
		if(paused && !(isDraging && gesture.Phase == ContinuousGesturePhase.Ended)) { return; }
		
		// A second finger landing during a drag, or a drag ending while paused, cancels it and ends
		// all detection, so a two-finger swipe is never taken as a one-finger drag.
		if((Input.touchCount > 1 || paused) && isDraging)
		{
			DefenceManager.Instance.EndDetect();
			BornPointMgr.Instance.EndDetect();
			Messenger.Broadcast("EndDetect");
			isDraging = false;
			preActiveObstacle = null;
			return;
		}

		switch (gesture.Phase)
		{
			case ContinuousGesturePhase.Started:
				
				this.OnDragBegin(gesture.Position, gesture.StartPosition);
				break;
			case ContinuousGesturePhase.Updated:
				this.OnDragMove(gesture.Position, gesture.DeltaMove);
				break;
			case ContinuousGesturePhase.Ended:
				this.OnDragEnd(gesture.Position);
				break;
		}
	}

	#endregion
	
	void Update()
	{
		// offsetPos fades to zero as waypoints are added, with t = (dragCnt - 1)/10. The grab
		// offset is whole at dragCnt 1, halved at 6 and gone at 11, so the unit catches up to the
		// finger.
		if(offsetPos != Vector3.zero)
		{
			float t = (dragCnt - 1) /10f;
			offsetPos = Vector3.Lerp(orgOffsetPos, Vector3.zero, Mathf.Clamp01(t));
		}
	}

	#region Select Manager Interface

	void OnDragBegin(Vector2 fingerPos, Vector2 startPos)
	{
		if (GlobalStateKeeper.Instance.IsInState(GlobalState.ONSKILLCUT))
		{
			return;
		}

		dragWorldPoint = gameCam.ScreenToWorldPoint(fingerPos);
		
		BasicUnit unit = null;
		// The ray test uses the first touch position and also sets offsetPos. The nearest-unit
		// search runs, with the offset reset, only when the ray finds nothing.
		unit = SearchUnitByRay(startPos);		
		if(unit == null)
		{
			offsetPos = Vector3.zero;
			orgOffsetPos = Vector3.zero;
			unit = SearchUnitNearPos(dragWorldPoint);
		}
		// Only ground units can be dragged. Any other unit, or none, leaves isDraging false, so
		// later phases are ignored.
		if(unit != null && unit is GroundMovableUnit)
		{
			unit.SetSelected(false);
			movableUnit = unit as GroundMovableUnit;
			
			// The new drag replaces the unit's old path.
			GroupManager.Instance.ClearPath(movableUnit);
			
			fingerStartDragWorldPos = dragWorldPoint;
			oriStartDragUnitPos = movableUnit.transform.position;
			
			// preDragWorldPoint is where the next waypoint segment starts. It begins at the
			// road-clamped unit position, which CollectPoint also uses as the start for the 5-unit
			// move test.
			preDragWorldPoint = RoadManager.ClampPoint(movableUnit.transform.position);
			validStartDragUnitPos = preDragWorldPoint;

			dragWorldPoint = movableUnit.transform.position;
			dragCnt = 1;

			ignoreObstacle = ObstacleManager.Instance.GetIgnoreObstacle(movableUnit.UnitCode);
			isDraging = true;
			isMoved = false;
			firstPointValid = false;
			cachePath.Clear();
			Messenger.Broadcast("StartDragMoveUnit");
		}
		else
		{
			isDraging = false;
		}
	}

	void OnDragMove(Vector2 fingerPos, Vector2 delta)
	{
		if(isDraging && movableUnit != null)
		{
			bool r = HandleFingerPos(fingerPos);
			// Nothing happens until the finger has produced a first valid point.
			if(!r) { return; }
			if (movableUnit.Category == ArmyCategory.SOLDIERS)
			{
				DefenceManager.Instance.DetectDefence(dragWorldPoint, BattleManager.Inst.LocalBattleSite);

				Messenger<Vector3>.Broadcast("DragWorldPoint", dragWorldPoint);
			}
			BornPointMgr.Instance.DetectBornPoint(dragWorldPoint);
			ObstaclePolygon obs = ObstacleManager.Instance.DetectObstaclePolygon(dragWorldPoint, ignoreObstacle);
			// Obstacle handling alternates. The first frame inside a polygon only remembers it. A
			// later frame still inside routes to just past the polygon's nearest node, and the
			// first frame outside routes around it to the finger. Both routines clear
			// preActiveObstacle afterwards.
			if(obs != null)
			{
				if(preActiveObstacle == null)
				{
					preActiveObstacle = obs;
				}
				else
				{
					ToInObstacleArea();
				}
			}
			else if(preActiveObstacle != null)
			{
				ToObstacleArea();
			}
			else
			{
				ToFlatArea();
			}
		}
	}
	
	void OnDragEnd(Vector2 fingerPos)
	{
		if(isDraging)
		{
			// isDraging is cleared first, so the OnDragEnd call that CollectPoint makes at the x
			// bounds does nothing when reached from here.
			isDraging = false;
			preActiveObstacle = null;
			if(movableUnit != null)
			{
				bool r = HandleFingerPos(fingerPos);
				if(!r) { return; }

				Defence defence = DefenceManager.Instance.DetectDefence(dragWorldPoint, BattleManager.Inst.LocalBattleSite);
				// A final step is added when the finger ends over a defence or on open ground;
				// ending inside an obstacle adds none.
				if(defence != null)
				{
					EndToDragPoint();
				}
				else
				{
					ObstaclePolygon obs = ObstacleManager.Instance.DetectObstaclePolygon(dragWorldPoint, ignoreObstacle);
					if(obs == null)
					{
						EndToDragPoint();
					}
				}
				
				GroupManager.Instance.ShowCircle(movableUnit);
			}
			DefenceManager.Instance.EndDetect();
			BornPointMgr.Instance.EndDetect();
			Messenger.Broadcast("EndDetect");
		}
	}

	bool HandleFingerPos(Vector2 fingerPos)
	{
		dragWorldPoint = gameCam.ScreenToWorldPoint(fingerPos);
		// Subtracting the offset keeps the unit's grabbed point, not its origin, under the finger.
		dragWorldPoint -= offsetPos;

		// Once one point passes IsFirstValidWayPoint, later points skip the test.
		if(!firstPointValid)
		{
			firstPointValid = IsFirstValidWayPoint(dragWorldPoint);		// abort the first valid point

			if(!firstPointValid)
			{
				return false;
			}
		}

		dragWorldPoint = RoadManager.ClampPoint(dragWorldPoint);
		return true;
	}
	#endregion

	#region handle states
	void ToObstacleArea()
	{
		if(preActiveObstacle == null) return;

		List<Vector3> paths = preActiveObstacle.FindPath(preDragWorldPoint, dragWorldPoint);

		// Starting with last = paths[0] makes the first FillPoints call return only that point;
		// every later segment begins by repeating the previous end.
		Vector3 last = paths[0];

		foreach(Vector3 point in paths)
		{
			List<Vector3> temps = FillPoints(last, point);
			last = point;
			
			foreach(Vector3 temp in temps)
			{
				preDragWorldPoint = temp;
				
				CollectPoint(movableUnit, temp);
			}
		}
				
		preActiveObstacle = null;
	}

	void ToFlatArea()
	{
		Vector3 diff = movableUnit.transform.position-  dragWorldPoint;
		diff.z = 0;

		/*add check */
		ObstaclePolygon obs = ObstacleManager.Instance.DetectObstaclePolygon(dragWorldPoint, ignoreObstacle);
		// A point inside a polygon is only recorded here; the next move handles it as an obstacle.
		if(obs != null)
		{
			preActiveObstacle = obs;
			return;
		}

		preDragWorldPoint.z = dragWorldPoint.z;
		List<Vector3> ps = ObstacleManager.Instance.FindPath(preDragWorldPoint, dragWorldPoint, ignoreObstacle);
		// With only a start and an end the route is straight, so points are emitted every MINDELTA
		// and a remainder of 30 or less is left for the next move. Example: from x 0 to x 75 it
		// collects 30 and 60 and leaves preDragWorldPoint at 60.
		if(ps.Count == 2)	// assume that we can only drag a little step at each time
		{
			Vector3 direc = dragWorldPoint - preDragWorldPoint;
			direc.z = 0;
			Vector3 unitDirec = direc.normalized;
			while(direc.sqrMagnitude > SQRTMINDELTA)
			{
				Vector3 temp = preDragWorldPoint + unitDirec * MINDELTA;	// a new point
				preDragWorldPoint = temp;
				
				dragCnt ++;
				
				CollectPoint(movableUnit, temp);
				direc = dragWorldPoint - preDragWorldPoint;
			}
		}
		else	// if we can't touch the destination, go to the nearest location
		{
			// Otherwise each leg of the returned route is split into MINDELTA steps.
			Vector3 last = ps[0];

			foreach(Vector3 point in ps)
			{
				List<Vector3> temps = FillPoints(last, point);
				
				foreach(Vector3 temp in temps)
				{
					dragCnt ++;
					preDragWorldPoint = temp;
					
					CollectPoint(movableUnit, temp);
				}

				last = point;
			}

		}
	}

	void ToInObstacleArea()
	{
		if(preActiveObstacle == null) return;
		Vector3 temp = Vector3.zero;
		float min = float.MaxValue;
		foreach (Transform item in preActiveObstacle.nodes)
		{
			float tempDis = Vector3.Distance(dragWorldPoint,item.position);
			if ( tempDis< min)
			{
				min = tempDis;
				temp = item.position;
			}
		}
		// The target is pushed 0.1 past the nearest node, away from the finger. With node (10,0)
		// and finger (5,0) it becomes (10.1,0).
		temp += (temp-dragWorldPoint).normalized*0.1f;
		List<Vector3> paths = preActiveObstacle.FindPath(preDragWorldPoint, temp);

		Vector3 last = paths[0];
		
		foreach(Vector3 point in paths)
		{
			List<Vector3> temps = FillPoints(last, point);
			last = point;
			
			foreach(Vector3 i in temps)
			{
				preDragWorldPoint = i;
				
				CollectPoint(movableUnit, i);
			}
		}

		preActiveObstacle = null;
	}
	
	/// <summary>
	/// Routes to the defence's suitable point and collects every returned point when the route has
	/// more than one.
	/// </summary>
	void EndToDragPoint(Defence _defence)
	{
		if(_defence == null) { return; }
		List<Vector3> paths = ObstacleManager.Instance.FindPath(preDragWorldPoint, _defence.GetSuitablePoint(dragWorldPoint), 
			                                       ignoreObstacle);
		preDragWorldPoint = dragWorldPoint;
		
		if(paths.Count > 1)
		{
			foreach(Vector3 point in paths)
			{
				Vector3 p = point;
				
				preDragWorldPoint = p;
				
				CollectPoint(movableUnit, p);
			}
		}
	}

	void EndToDragPoint()
	{
		Vector3 diff = movableUnit.transform.position-  dragWorldPoint;
		diff.z = 0;

		Vector3 direc = dragWorldPoint - preDragWorldPoint;
		direc.z = 0;
		Vector3 unitDirec = direc.normalized;
		
		Vector3 realTarget = dragWorldPoint;
		// When the finger is more than 30 units past the last waypoint, only one MINDELTA step is
		// taken. A gap of 50 gives a point 30 along; a gap of 20 gives the finger point itself.
		if(direc.sqrMagnitude > SQRTMINDELTA)
		{
			realTarget = preDragWorldPoint + unitDirec * MINDELTA;
		}
		
		preDragWorldPoint = realTarget;
		dragCnt ++;
		
		CollectPoint(movableUnit, realTarget);
	}

	#endregion

	/// <summary>
	/// Returns _start, then points every MINDELTA toward _end, then _end, all at _start's z.
	/// Example: 0 to 70 gives 0, 30, 60, 70. Equal points give only _start.
	/// </summary>
	private List<Vector3> FillPoints(Vector3 _start, Vector3 _end)
	{
		_end.z = _start.z;
		
		List<Vector3> point = new List<Vector3>();
		point.Add(_start);
		
		if(_start != _end)
		{
			Vector3 cur = _start;
			
			Vector3 direc = _end - cur;
			Vector3 unitDirec = direc.normalized;
			
			while(direc.sqrMagnitude > SQRTMINDELTA)
			{
				cur += unitDirec * MINDELTA;
				direc = _end - cur;
				
				point.Add(cur);
			}
			
			point.Add(_end);
		}
		
		return point;
	}
	
	//Buffer the path into next valid animation end
	private void CollectPoint(MovableUnit _unit, Vector3 _point)
	{
		bool abort = false;

		// A point beyond the x bounds is clamped and ends the drag at its screen position, so
		// nothing more is collected.
		if(_point.x < leftBoundX)
		{
			_point.x = leftBoundX;
			
			abort = true;
		}
		else if(_point.x > rightBoundX)
		{
			_point.x = rightBoundX;
			
			abort = true;
		}
		
		//Exceed the bound
		if(abort)
		{
			OnDragEnd(gameCam.WorldToScreenPoint(_point));

		}
		else							//Proceed
		{
			if(isMoved)			// in some unit's movement
			{
				GroupManager.Instance.AddPathPoint(movableUnit, _point);
			}
			else				//start to move
			{
				Vector3 moveDelta = validStartDragUnitPos - _point;
				moveDelta.z = 0;
				// Until the dragged unit would move more than 5 units from its start, points queue
				// in order. The first point past that distance flushes the queue to movableUnit's
				// path ahead of itself and sets isMoved, and after that points go straight
				// through.
				if(moveDelta.sqrMagnitude < MIN_MOVE_SQRT_DIS)	//This means the unit need not to move if the player isn't dragging it to far away from itself
				{
					cachePath.Enqueue(_point);
				}
				else
				{
					while(cachePath.Count > 0)
					{
						GroupManager.Instance.AddPathPoint(movableUnit, cachePath.Dequeue());
					}

					GroupManager.Instance.AddPathPoint(movableUnit, _point);
					
					isMoved = true;
				}
			}
		}
	}

	/// <summary>
	/// Picks the nearest MovableUnit within 100 units in the x-y plane, measured as if the unit
	/// stood 20 units higher, so the best match is a touch 20 units above its position. Ties keep
	/// the first unit found, and a grouped unit is swapped for its group leader.
	/// </summary>
	public BasicUnit SearchUnitNearPos(Vector3 _worldPos)
	{
		float minDistance = float.MaxValue;
		float disQrt = float.MaxValue;
		
		Vector3 vec3;
		BasicUnit seletedUnit = null;
		
		Dictionary<string, BasicUnit> units = UnitManager2D.Instance.ObjectPoolA;
		foreach(BasicUnit unit in units.Values)
		{
			if(unit == null) { continue; }
			
			if(unit is MovableUnit)
			{
				vec3 = unit.transform.position - _worldPos;
				vec3.y += 20;
				vec3.z = 0;
				disQrt = vec3.sqrMagnitude;

				if(disQrt > SERACH_SQRT_DIS) { continue; }
				if(disQrt >= minDistance) { continue; }
				minDistance = disQrt;
				
				seletedUnit = unit;
			}
		}
		
		if(seletedUnit != null && seletedUnit.GroupID > 0)
		{
			seletedUnit = GroupManager.Instance.GetGroupLeader(seletedUnit);
		}
		return seletedUnit;
	}

	//hit on model rather than the pic in scene, so, firstly a ray project to the model, then give the model's pic for searching
	public BasicUnit SearchUnitByRay(Vector2 fingerPos)
	{
		Vector3 fingerPos3 = new Vector3(fingerPos.x, fingerPos.y, 0);
		Ray pickRay = gameCam.ScreenPointToRay(fingerPos3);
		
		RaycastHit hit;
		if(Physics.Raycast(pickRay, out hit, 1000, 1 << LayerManager.A_Layer))
		{
			Dictionary<string, BasicUnit> units = UnitManager2D.Instance.ObjectPoolA;
			foreach(BasicUnit unit in units.Values)
			{
				if(unit.transform == hit.collider.transform)
				{
					BasicUnit leaderUnit = GroupManager.Instance.GetGroupLeader(unit);

					// A hit whose group leader is not movable is skipped, and the scan goes on.
					if(!(leaderUnit is MovableUnit))
					{
						continue;
					}

					// The offset between the hit point and the leader is stored for
					// HandleFingerPos and for the fade in Update.
					offsetPos = hit.point - leaderUnit.transform.position;
					offsetPos.z = 0;
					orgOffsetPos = offsetPos;
					
					return leaderUnit;
				}
			}
		}
		
		return null;
	}

	bool VearyNear2D(Vector3 v1, Vector3 v2)
	{
		v1.z = v2.z;
		// Ignores z; a squared limit of 0.0001 is a distance of 0.01.
		if(Vector3.SqrMagnitude(v2 - v1) < 0.0001f)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool IsMiddleX(float _left, float _right, float _x)
	{
		// The product is negative only when _x lies strictly between the bounds. With bounds 0 and
		// 10, x 4 gives -24; x equal to either bound gives 0 and returns false.
		if ( (_left - _x) * (_right - _x) < 0 )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	bool IsFirstValidWayPoint(Vector3 _point)
	{
		// A point is rejected while it is almost on the first touch, or while its x lies between
		// that touch and the unit's original x.
		bool isClose = VearyNear2D(fingerStartDragWorldPos, _point);
		bool isMiddle = IsMiddleX(fingerStartDragWorldPos.x, oriStartDragUnitPos.x, _point.x);
		if(isClose || isMiddle)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	//in-use arguements
	GroundMovableUnit	movableUnit;
	private Vector3	dragWorldPoint;
	private Vector3	preDragWorldPoint;
	/// <summary>
	/// Counts waypoints added by ToFlatArea and EndToDragPoint; Update reads it to fade the offset.
	/// </summary>
	private int		dragCnt = 0;
	private int		ignoreObstacle;						// if a unit can pass through all the obstacles

	/// <summary>
	/// Road-clamped unit position at drag start, used by CollectPoint. oriStartDragUnitPos keeps
	/// the unclamped one for the first-point test.
	/// </summary>
	private Vector3	validStartDragUnitPos;
	private Vector3	oriStartDragUnitPos;
	private Vector3 fingerStartDragWorldPos;				// first valid way-point only, we use 1.worldPoint -> line segmemt, 2.startpos_obj -> line_segment, and some calculation	
	private bool	firstPointValid = false;				// if the way-point is valid

	private bool	isMoved = false;
	private Vector3 offsetPos = Vector3.zero;
	private Vector3 orgOffsetPos = Vector3.zero;

	//ObstaclePolygon
	private ObstaclePolygon preActiveObstacle = null;
}
