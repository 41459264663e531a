/*
 * Steers the object toward targetTrans and detours around colliders. Each frame it moves forward;
 * a collision turns it sideways into RightAvoid, where it probes its left side and turns left into
 * LeftBack once that side is open. LeftBack lasts until the leftward distance exceeds the summed
 * sideways distance, and then TurnNormal faces the target again.
 */
using UnityEngine;

public class DetectDirection : MonoBehaviour {

	private int detectLayerMask;
	private MoveState moveState;
	private float rightMoveDis;
	private float leftMoveDis;
	private Vector3 preRightTurnPoint;
	private Vector3 preLeftTurnPoint;
	private float radius = 0.5f;
	private float moveSpeed = 1;
	public Transform targetTrans;

	// Use this for initialization
	void Start () {
		detectLayerMask = 1 << LayerManager.Collider_Layer;
		TurnNormal();	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
		switch(moveState)
		{
			case MoveState.Normal:
				break;
			case MoveState.RightAvoid:
				float dis = DetectWay(-transform.right);
				// DetectWay returns a squared distance, so the threshold is squared too. With
				// radius 0.5 the left side must be open for more than 1 unit. No hit returns
				// float.MaxValue, which always turns left.
				if(dis > radius * 2 * (radius * 2)) TurnLeft();
				break;
			case MoveState.LeftBack:
				float leftMove = (transform.position - preLeftTurnPoint).magnitude;
				if(leftMoveDis + leftMove > rightMoveDis) TurnNormal();
				break;
			default:
				break;
		}

	}

	void TurnLeft()
	{
		preLeftTurnPoint = transform.position;
		moveState = MoveState.LeftBack;
		transform.Rotate(new Vector3(0, -90, 0));
		// The sideways leg is closed here. The rotation above does not move the object, so its
		// position still marks where that leg ended.
		rightMoveDis += (transform.position - preRightTurnPoint).magnitude;
		
		
	}

	void TurnRight(Vector3 _dir)
	{
		if(moveState == MoveState.RightAvoid)
		{
			rightMoveDis += (transform.position - preRightTurnPoint).magnitude;
		}
		else if(moveState == MoveState.LeftBack)
		{
			leftMoveDis += (transform.position - preLeftTurnPoint).magnitude;
		}
		moveState = MoveState.RightAvoid;
		// _dir is the right perpendicular of the direction to the contact, so the obstacle stays
		// on the left, where RightAvoid probes.
		transform.forward = _dir;
		preRightTurnPoint = transform.position;
		
	}

	void TurnNormal()
	{
		rightMoveDis = leftMoveDis = 0;
		Vector3 pointToTarget = targetTrans.position - transform.position;
		// Flattening y keeps the object level when the target is higher or lower.
		pointToTarget.y = 0;
		transform.forward = pointToTarget;

	}

	/// <summary>
	/// Casts three parallel rays along _direct, from the centre and from radius to each side. It
	/// returns the smallest squared hit distance, or float.MaxValue if none hits within 100 units.
	/// </summary>
	float DetectWay(Vector3 _direct)
	{
		Vector3 cur = transform.position;
		Vector3 rightVert = GenerateRightVertVector(_direct);
		rightVert.Normalize();
		Vector3 right = cur + rightVert * radius;
		Vector3 left = cur - rightVert * radius;
		float length = 100;
	
		RaycastHit hit;
		float min = float.MaxValue;
		if(Physics.Raycast(cur  , _direct, out hit, length, detectLayerMask))
		{
			float dis = (hit.point - cur).sqrMagnitude;
			min = dis< min? dis: min;

		}
		if(Physics.Raycast(right, _direct, out hit, length, detectLayerMask))
		{
			float dis = (hit.point - right).sqrMagnitude;
			min = dis< min? dis: min;
			
		}
		if(Physics.Raycast(left , _direct, out hit, length, detectLayerMask))
		{
			float dis = (hit.point - left).sqrMagnitude;
			min = dis< min? dis: min;
		}
		
		return min;
	}

	public static Vector3 GenerateRightVertVector(Vector3 _sourceVec)//只考虑xz plane
	{
		// For forward (0,0,1) this gives (1,0,0), the right-hand direction; y is kept.
		Vector3 retVec = new Vector3(_sourceVec.z, _sourceVec.y, -_sourceVec.x);
		return retVec;
	}
		
	public static Vector3 GenerateLeftVertVector(Vector3 _sourceVec)//只考虑xz plane
	{
		Vector3 retVec = new Vector3(-_sourceVec.z, _sourceVec.y, _sourceVec.x);
		return retVec;
	}

	void OnCollisionEnter(Collision collision)
	{
		MyDebug.Debug.Log("AAAAAAAAAAAA" + Time.time);
		ContactPoint contact = collision.contacts[0];
		Vector3 normal = contact.point - transform.position;
		normal.y = 0;

		normal = GenerateRightVertVector(normal);
		TurnRight(normal);
	}
}
