using UnityEngine;

/// <summary>
/// Animates one bunker gun: a short recoil on firing, slow idle sweeps and clamped aiming at a
/// target. The Update loop eases both the rotation and the recoil offset back toward their targets
/// over time.
/// </summary>
public class BunkerAnim : MonoBehaviour {
    public UnitDirection direction;
    public Transform gunTrans;
    bool isIdle;
    public float rotateSpeed = 3;
    Quaternion targetRot;
    Transform mTrans;
    Vector3 gunInitLocalPos;

    void Awake() {
        mTrans = transform;
        gunInitLocalPos = gunTrans.localPosition;
    }

    /// <summary>
    /// A gun that is shown again starts level, so no old aim carries over.
    /// </summary>
    public void Hide(bool _hide) {
        gameObject.SetActive(!_hide);
        if (!_hide) { mTrans.rotation = Quaternion.identity; }
    }

    /// <summary>
    /// Kicks the barrel 15 units backward along local x; the direction depends on the facing side.
    /// Update then pulls it back.
    /// </summary>
    public void FireAnim() {
        Vector3 tmpV = gunInitLocalPos;
        tmpV.x += direction == UnitDirection.LEFT ? 15 : -15;
        gunTrans.localPosition = tmpV;
    }

    /// <summary>
    /// Any earlier sweep schedule is cancelled. Idle starts from the current rotation so there is
    /// no sudden jump, and the first sweep comes after a random 5 to 10 seconds, then every 10
    /// seconds.
    /// </summary>
    public void SetIdle(bool _idle) {
        CancelInvoke("RotateIdle");
        isIdle = _idle;
        if (_idle) {
            targetRot = transform.rotation;
            InvokeRepeating("RotateIdle", Random.Range(5f, 10f), 10f);
        }
    }

    /// <summary>
    /// 加农炮朝上或者朝下
    /// </summary>
    int UpperOrLower() {
        // A z angle between 5 and 90 counts as -1 and one between 270 and 355 counts as 1, before
        // the sign is flipped for a right-facing gun.
        int _reta = 0;//0 -放平 1-抬头  -1-低头  
        float curAngle = transform.eulerAngles.z;
        if (curAngle > 5f && curAngle < 90) {
            _reta = -1;
        } else if (curAngle > 270 && curAngle < 355) {
            _reta = 1;
        } else {
            _reta = 0;
        }
        if (direction == UnitDirection.RIGHT) {
            _reta = -_reta;
        }
        return _reta;
    }

    /// <summary>
    /// A level gun turns to -20 or +20 degrees, picked by whether the frame number is even or odd;
    /// a tilted gun returns to level.
    /// </summary>
    void RotateIdle() {
        int tmpV = UpperOrLower();
        if (tmpV == 0) {
            int[] tmpDegree = { -20, 20 };
            int idx = Time.frameCount % 2;
            Vector3 tmpRot = Vector3.forward * tmpDegree[idx];
            targetRot = Quaternion.Euler(tmpRot);
        } else {
            targetRot = Quaternion.identity;
        }
    }

    public void AimTarget(Vector3 tarPos) {
        // The angle is shifted by 180 for a left-facing gun, then brought into 0 to 360. Left
        // allows 0 to 60 and 348 to 360, and right allows 0 to 12 and 300 to 360. For example, a
        // right-facing gun with its target at 45 degrees is held at 12.
        float degree = Mathf.Atan2(tarPos.y - mTrans.position.y, tarPos.x - mTrans.position.x);
        degree *= Mathf.Rad2Deg;
        if (direction == UnitDirection.LEFT) {
            degree += 180;
        }
        while (degree < 0) {
            degree += 360;
        }
        degree = degree % 360;
        if (direction == UnitDirection.LEFT) {
            if (degree > 60 && degree <= 180) {
                degree = 60;
            } else if (degree < 348 && degree > 180) {
                degree = 348;
            }
        } else {
            if (degree > 12 && degree <= 180) {
                degree = 12;
            } else if (degree < 300 && degree > 180) {
                degree = 300;
            }
        }
        Quaternion tarRot = Quaternion.AngleAxis(degree, mTrans.forward);
        mTrans.rotation = Quaternion.Lerp(mTrans.rotation, tarRot, Time.deltaTime * rotateSpeed);
    }

    void Update() {
        if (isIdle) {
            mTrans.rotation = Quaternion.Lerp(mTrans.rotation, targetRot, Time.deltaTime * rotateSpeed);
        }
        // The barrel eases back only while it is more than 1 unit from its rest position.
        if (Mathf.Abs(gunTrans.localPosition.x - gunInitLocalPos.x) > 1) {
            gunTrans.localPosition = Vector3.Lerp(gunTrans.localPosition, gunInitLocalPos, Time.deltaTime * 15);
        }
    }
}
