/*
 * Base for units that move. It holds the MoveComponent2D reference, offers empty virtual path
 * hooks for subclasses, and uses LateUpdate to keep the transform on the position that
 * DataUtil.GetSuitablePos allows.
 */
using UnityEngine;

public class MovableUnit : GeneralUnit
{
    protected MoveComponent2D moveComponent;

    public MovableUnit()
    {
    }
    private void LateUpdate()
    {
        if (isInited)
        {
            curPosition = DataUtil.GetSuitablePos(_transform.position);

            // curPosition is refreshed after Update has moved the unit. The transform is written
            // back only when the adjusted position actually differs.
            if (Vector3.SqrMagnitude(_transform.position - curPosition) > float.Epsilon)
            {
                _transform.position = curPosition;
            }
        }
    }

    public virtual void StopMove()
    {
    }

    public virtual void AddPathPoint(Vector3 _point)
    {
    }

    //停留转一圈画个圈
    public virtual void ShowCircle(int num)
    {
    }

    public virtual void SetPathPoints(Vector3[] _points)
    {
    }

    public virtual bool IsRetreatPoint(Vector3 _to)
    {
        return true;
    }


    public virtual void ClearPath()
    {
    }


    protected virtual void OnPathArrive()
    {
    }

    public virtual bool IsOnTheWay()
    {
        return false;
    }

	public void SetPosition(Vector3 _point){
		curPosition = _transform.position = DataUtil.GetSuitablePos(_point);
	}

	public virtual Vector3 GetNextWayPoint()
	{
		return _transform.position;
	}
	
	public virtual void SetNextWayPoint(Vector3 _nextPoint)
	{
	}
	
	protected virtual void TarOutAtkRangeWhenAtk()
	{
	}
	
	protected virtual void TarDestroyWhenAtk()
	{
	}

    public override void Regression()
    {
        base.Regression();

        if (null != moveComponent)
        {
            moveComponent.Inactivate();
        }
    }
}
