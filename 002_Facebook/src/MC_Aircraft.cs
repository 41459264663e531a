/*
 * Flies an aircraft across the battlefield, descending to a fixed cruise height. It uses
 * SendMessage to signal once when the drop point is reached and again when it has flown past the
 * far spawn point, where it retires its unit. StartMove starts a coroutine that waits a frame,
 * derives the time to the drop point from horizontal distance and speed, picks an exit point
 * beyond the spawn point on the flight side, and only then enables the component. Update does the
 * per-frame motion and both checks, and Inactivate resets the flags so the component can be
 * reused.
 */
using UnityEngine;
using System.Collections;

public class MC_Aircraft : MonoBehaviour {
    /// <summary>
    /// The exit point lies this many units beyond the spawn point in the direction of flight.
    /// </summary>
    private const float DISAPEAR_OFFSET = 300;

    private Transform _transform;
    private BasicUnit unit = null;
    private UnitDirection faceDir;
    private float moveSpeed;
    private Vector3 endPoint;
    private bool isMoving;
    private bool isArrived; // 是否已飞行到达投弹位置
    private float tarY = 0;
    private float beforeFireTime = 0;

	void Awake () {
        _transform = transform;
	}


    /// <summary>
    /// 取消激活
    /// </summary>
    public void Inactivate()
    {
        isMoving = false;
        isArrived = false;
        enabled = false;
    }


    /// <summary>
    /// 朝制定点移动
    /// </summary>
    /// <param name="_tarPoint">目标点</param>
	/// <param name="_dir">飞行方向</param>
	public void StartMove(Vector3 _tarPoint, UnitDirection _dir, BasicUnit _unit, float _arriveDistance)
	{
        StartCoroutine(StartMove_Real(_tarPoint, _dir, _unit, _arriveDistance));

        // The shadow child is hidden at once, while the rest of the setup waits for the coroutine.
        Transform shadow = transform.Find("shadow");
        if (shadow != null)
            shadow.gameObject.SetActive(false);
	}

    public IEnumerator StartMove_Real(Vector3 _tarPoint, UnitDirection _dir, BasicUnit _unit, float _arriveDistance)
    {
        // Resumes on a later frame, so the fields below are set after StartMove has returned.
        yield return new WaitForSeconds(0f);
        unit = _unit;
        faceDir = _dir;
        moveSpeed = _unit.Speed;

        // Time to the drop point is the horizontal gap minus the arrive distance, over speed:
        // starting at x 0 with a target at 1000, an arrive distance of 200 and speed 100 gives 8
        // s. A gap already inside the arrive distance fires on the first Update.
        float disX = Mathf.Abs(transform.position.x - _tarPoint.x) - _arriveDistance;
        beforeFireTime = disX / moveSpeed;

        isMoving = true;
	
        if (faceDir == UnitDirection.LEFT)
        {
            endPoint = BornPointMgr.Instance.GetOriBornPoint(BattleSite.Left).transform.position;
            endPoint.x -= DISAPEAR_OFFSET;
        }
        else if (faceDir == UnitDirection.RIGHT)
        {
            endPoint = BornPointMgr.Instance.GetOriBornPoint(BattleSite.Right).transform.position;
            endPoint.x += DISAPEAR_OFFSET;
        }
        else
        {
            MyDebug.Debug.LogError(_dir + " is not a allowed");
        }

        ScreenInformation battlefieldScreen = ScreenInformation.BattlefieldScreen;
        // Cruise height is 85% of the screen height above the view bottom.
        tarY = battlefieldScreen.ViewBottomY + battlefieldScreen.ScreenHeight * 0.85f;

        enabled = true;

        UnitsAudioHelper.PlayClip(_unit.UnitCode, _tarPoint, SoundType.come);
    }


    /// <summary>
    /// 命令结束
    /// </summary>
    private void SteeringComplete()
    {
        // Receivers are notified first, then motion stops, the unit is retired and the component
        // is disabled.
        SendMessage("OnSteeringComplete", SendMessageOptions.DontRequireReceiver);
        isMoving = false;
        unit.Retired();
        Inactivate();
    }


    /// <summary>
    /// 到达目标点
    /// </summary>
    void ArrivedTarPoint()
    {
        isArrived = true;
        SendMessage("OnArrivedTarPoint", SendMessageOptions.DontRequireReceiver);
    }


	void Update () {
		if(!isMoving)
			return;
		// The integer value of the facing enum scales the step along the transform's right axis.
		_transform.Translate(_transform.right * (int)faceDir * moveSpeed * Time.deltaTime, Space.Self);

        // The aircraft only ever descends, at its flight speed, and is clamped so it never ends
        // below the cruise height.
        if(_transform.position.y > tarY)
        {
            _transform.Translate(-_transform.up * moveSpeed * Time.deltaTime, Space.Self);
            if(_transform.position.y < tarY)
            {
                Vector3 tarPos = _transform.position;
                tarPos.y = tarY;
                _transform.position = tarPos;
            }
        }

        // The drop countdown runs in frame time; isArrived makes the drop signal fire only once
        // per flight.
        if(beforeFireTime > 0)
        {
            beforeFireTime -= Time.deltaTime;
        }
        else if(!isArrived)
        {
            ArrivedTarPoint();
        }

		// The flight ends on the first frame the aircraft is past the exit x for its direction.
		if(faceDir == UnitDirection.RIGHT)
		{
			if(_transform.position.x > endPoint.x)
			{
				SteeringComplete();
				return;
			}
		}
		if(faceDir == UnitDirection.LEFT)
		{
			if(_transform.position.x < endPoint.x)
			{
				SteeringComplete();
			}
		}
	}
}
