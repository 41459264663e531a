/*
 * Pans and zooms a map seen through an orthographic camera, driven by FingerGestures drags and
 * pinches. Gesture handlers change the wanted zoom (orthographicSize) and the wanted map offset
 * (targetPosition), and drags also move the map at once. LateUpdate then eases the camera size and
 * the map position toward those values and keeps the camera's local x and y at the negation of the
 * map's. ClampTargetPosition keeps the visible area inside the map texture. MoveToFocus animates
 * both targets to centre a transform and stores the result in the static Scout fields, which Start
 * reads back after the "LoadingCompleted" message to restore the view. Gestures are dropped after
 * a "ScoutMission" message or while IgnoreFinger(true) is in effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyDebug;

public class MapController : MonoBehaviour
{
    public Camera mapCamera;
    public Camera uiCamera;
    private Vector3 cameraLocalPosition;
    public UIRoot root;
    public UITexture mapTexture;
    public Vector3 mapLocalPosition;

    public Transform map;
    ///area size of the map
    private float mapWidth;
    private float mapHeight;

    /// <summary>
    /// Half the map texture size, set in Start. ClampTargetPosition combines these with the half
    /// view size to bound the map offset, so they must be set before the first clamp.
    /// </summary>
    private float halfMapWidth;
    private float halfMapHeight;

    /// <summary>
    /// Set through IgnoreFinger; while true, every gesture event returns before any handling.
    /// </summary>
    private bool ignoreFinger = false;

    /**
     * 地图开始时的焦点对象，对准该对象的中心位置显示
     */
    public Transform focusObject;

    /// <summary>
    /// 缩放比例 默认1
    /// </summary>
    public float orthographicSize = 1;
    /// <summary>
    /// Zoom change per unit of pinch delta per second; the sign is flipped in the pinch handlers,
    /// so spreading the fingers lowers the size and zooms in.
    /// </summary>
    float scaleSpeed = 0.1f;

    /// <summary>
    /// Zoom limits. A pinch may go 0.1 below the minimum (to 0.5), and LateUpdate springs it back
    /// to 0.6 after the pinch ends. MoveToFocus clamps strictly to 0.6–1.2.
    /// </summary>
    float minOrthographicSize = 0.6f;
    float maxOrthographicSize = 1.2f;

    Vector2 lastPinchPosition = Vector3.zero;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float baseMoveSpeed = 10;
    /// <summary>
    /// Scales the fling speed measured at drag end into extra distance added to targetPosition.
    /// </summary>
    float dragMoveSpeedRate = 0.1f;
    /// <summary>
    /// 聚焦到指定位置的时间
    /// </summary>
    public float focusTime = 3;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Inst and Exist read it. Only one instance is tracked,
    /// and the most recently awakened one wins.
    /// </summary>
    public static MapController _inst;
    public static MapController Inst {
        get {              
            return _inst;
        }
    }

    public static bool Exist {
        get {
            return _inst != null;
        }
    }

    /// <summary>
    /// Being static, these keep their values across scene loads. MoveToFocus writes the size and
    /// the position, and Start takes the scout path only when the size is non-zero and the name is
    /// non-empty.
    /// </summary>
    public static float ScoutOrthographicSize = 0;
    public static Vector3 ScoutMapLocalPosition = Vector3.zero;
    public static string ScoutFocusName = string.Empty;
    /// <summary>
    /// Set by the "LoadingCompleted" message; the scout path in Start polls it once per frame
    /// before focusing an icon.
    /// </summary>
    private bool isLoadComplete;
    /// <summary>
    /// Set by the "ScoutMission" message and never cleared in this class, so from then on every
    /// gesture is ignored.
    /// </summary>
    private bool isScout;
    /// <summary>
    /// True while LerpOrthographicSize runs; it stops LateUpdate's spring-back from fighting the
    /// focus animation.
    /// </summary>
    private bool movingToFocus;

    /// <summary>
    /// The map's top, bottom, right and left edges in its parent's space: its local position plus
    /// or minus half its size.
    /// </summary>
    float Ymax {
        get {
            return map.localPosition.y + halfMapHeight;
        }
    }

    float Ymin {
        get {            
            return map.localPosition.y - halfMapHeight;
        }
    }

    float Xmax {
        get {
            return map.localPosition.x + halfMapWidth;
        }
    }

    float Xmin {
        get {
            return map.localPosition.x - halfMapWidth;
            
        }

    }

    public void IgnoreFinger(bool _ignore) {
        ignoreFinger = _ignore;
    }

    /// <summary>
    /// Falls back to the camera rendering the "Map" or "UI" layer when none is assigned; the two
    /// message listeners are removed again in OnDestroy.
    /// </summary>
    void Awake() {
        _inst = this;
        if (mapCamera == null) {
            mapCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Map"));
        }
        if (uiCamera == null) {
            uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        }
        Messenger.AddListener("LoadingCompleted", LoadingCompleted);
        Messenger.AddListener("ScoutMission", ScoutMission);
    }

    /// <summary>
    /// Unity runs Start as a coroutine because it returns IEnumerator, so the scout branch can wait
    /// frame by frame for loading to finish.
    /// </summary>
    IEnumerator Start() {
        //get area width and height
        mapWidth = mapTexture.localSize.x;
        mapHeight = mapTexture.localSize.y;

        halfMapWidth = mapWidth / 2;
        halfMapHeight = mapHeight / 2;

        
        // Must run before any clamping, because the half view sizes are zero until it does.
        CalculateViewSize();

        if (focusObject != null) {
            // With no saved scout state, the camera starts fully zoomed out at 1.2 and animates to
            // the focus object at 0.5, which MoveToFocus raises to 0.6. Otherwise the saved offset
            // is restored at size 0.5, and the saved icon is focused once loading completes.
            if (ScoutOrthographicSize == 0 || ScoutFocusName == string.Empty)
            {
                mapCamera.orthographicSize = maxOrthographicSize;
                orthographicSize = maxOrthographicSize;

                MoveToFocus(focusObject, 0.5f);
            }
            else
            {
                // targetPosition is set as well as the map, so LateUpdate does not ease the map
                // back to an older target.
                targetPosition = ScoutMapLocalPosition;
                map.localPosition = new Vector3(targetPosition.x, targetPosition.y, map.localPosition.z);
                SetMapCameraLocalPosition(-targetPosition);

                //scout 下，任务界面所在的区块，是缩小的 
                mapCamera.orthographicSize = minOrthographicSize - 0.1f;
                orthographicSize = minOrthographicSize - 0.1f;

                while (!isLoadComplete)
                {
                    yield return null;
                }
                // Focuses the saved icon at the saved size; that size is clamped again to 0.6–1.2
                // inside MoveToFocus.
                FocusMapIcon(ScoutFocusName, ScoutOrthographicSize);

                StartCoroutine(PlayCompleteStarAnim());
            }
        }
    }

    /// <summary>
    /// Replaces only x and y, keeping the camera's depth; callers pass the negated map offset.
    /// </summary>
    void SetMapCameraLocalPosition(Vector3 targetPos) {
        mapCamera.transform.localPosition = new Vector3(targetPos.x, targetPos.y, mapCamera.transform.localPosition.z);
    }

    /// <summary>
    /// After half a second, looks up the current mission city. When its data exists and its cap
    /// flag is set, it plays the "Victory" star animation on the city's icon and the "CaptureCity"
    /// sound; a missing icon skips both.
    /// </summary>
    IEnumerator PlayCompleteStarAnim() {
        yield return new WaitForSeconds(0.5f);
        var selectCity = CityManager.inst.currentMissionId;
        var type = CityManager.inst.CurrentCityType( selectCity);
        CityData city = CityManager.inst.GetCityData( selectCity);
     
        if ( city != null && city.cap) {
            var cityTrans = FindCityTrans(selectCity);
            if (cityTrans != null) {
                ScoutBtnManager.Inst.PlayStarAnim(cityTrans, "Victory");
                UnitsAudioHelper.PlayeUIClip("CaptureCity");
            }
        }
    }

    void OnDestroy() {
        Messenger.RemoveListener("LoadingCompleted", LoadingCompleted);
        Messenger.RemoveListener("ScoutMission", ScoutMission);
        _inst = null;
    }

    void LoadingCompleted() {
        isLoadComplete = true; 
    }

    /// <summary>
    /// Subscribing only while enabled means a disabled controller receives no gestures; OnDisable
    /// removes the handler again.
    /// </summary>
    void OnEnable()
    {
        FingerGestures.OnGestureEvent += FingerGestures_OnGestureEvent;
    }

    void OnDisable()
    {
        FingerGestures.OnGestureEvent -= FingerGestures_OnGestureEvent;
    }

    void ScoutMission() {
        isScout = true;
    }

    /// <summary>
    /// Only the Updated and Ended phases are handled. A drag is ignored while a pinch is active and
    /// a pinch while a drag is active; each flag is set on Updated and cleared on Ended.
    /// </summary>
    void FingerGestures_OnGestureEvent(Gesture gesture)
    {
        if(isScout) {
            return;
        }

        if (ignoreFinger) {
            return;
        }

        if ( gesture is DragGesture) {
            if (isInPinch) {
                return;
            }
            DragGesture dragGesture = (DragGesture)gesture;
            if (dragGesture.Phase == ContinuousGesturePhase.Updated)
            {
                FingerGestures_OnDragMove(dragGesture);
            }
            else if (dragGesture.Phase == ContinuousGesturePhase.Ended)
            {
                FingerGestures_OnDragEnd(dragGesture);
            }
        }
        else if (gesture is PinchGesture) {
            if (isInDrag) {
                return;
            }
            PinchGesture pinchGesture = (PinchGesture)gesture;
            if (pinchGesture.Phase == ContinuousGesturePhase.Updated)
            {
                FingerGestures_OnPinchMove(pinchGesture);
            }
            else if (((PinchGesture)gesture).Phase == ContinuousGesturePhase.Ended) {
                FingerGestures_OnPinchEnd(pinchGesture);
            }
        }
    }

    bool isInPinch = false;
    bool isInDrag = false;

    /// <summary>
    /// Marks a pinch as active, so drag events are ignored until it ends, then forwards the pinch
    /// delta to the zoom logic.
    /// </summary>
    void FingerGestures_OnPinchMove(PinchGesture pinch) {
        isInPinch = true;
        FingerGestures_OnPinchMove(pinch.Fingers[0].Position, pinch.Fingers[1].Position, pinch.Delta);
        if (lastPinchPosition != Vector2.zero) {
            Vector2 delta = pinch.Position - lastPinchPosition;
            FingerGestures_OnDragMove(pinch.Position, delta);
            lastPinchPosition = pinch.Position;
        }
    }
    void FingerGestures_OnPinchEnd(PinchGesture pinch) {
        isInPinch = false;
        FingerGestures_OnPinchEnd(pinch.Fingers[0].Position, pinch.Fingers[1].Position, pinch.Delta);
        if (lastPinchPosition != Vector2.zero) {
            Vector2 delta = pinch.Position - lastPinchPosition;
            FingerGestures_OnDragEnd(pinch.Position, delta);
            lastPinchPosition = pinch.Position;
        }
    }
    float lastFingerDis;
    /// <summary>
    /// Pans with the drag. When the drag has two fingers it also zooms from the change in their
    /// distance. A lastFingerDis of 0 marks the first two-finger frame, so that frame's delta is 0.
    /// Example: a distance of 100 then 120 gives a delta of 20.
    /// </summary>
    void FingerGestures_OnDragMove(DragGesture drag) {
        isInDrag = true;
        FingerGestures_OnDragMove(drag.Position, drag.DeltaMove);
        if (drag.Fingers.Count > 1) {
            float fingerDis = Vector2.Distance(drag.Fingers[0].Position, drag.Fingers[1].Position);
            if (lastFingerDis == 0) {
                lastFingerDis = fingerDis;
            }
            float delta = fingerDis - lastFingerDis;
            FingerGestures_OnPinchMove(drag.Fingers[0].Position, drag.Fingers[1].Position, delta);
            lastFingerDis = fingerDis;
        }
    }

    /// <summary>
    /// Resetting lastFingerDis to 0 makes the next two-finger drag start without a jump.
    /// </summary>
    void FingerGestures_OnDragEnd(DragGesture drag) {
        isInDrag = false;
        FingerGestures_OnDragEnd(drag.Position, drag.DeltaMove);

        if (drag.Fingers.Count > 1) {
            float fingerDis = Vector2.Distance(drag.Fingers[0].Position, drag.Fingers[1].Position);
            float delta = fingerDis - lastFingerDis;
            FingerGestures_OnPinchEnd(drag.Fingers[0].Position, drag.Fingers[1].Position, delta);
            lastFingerDis = 0;
        }
    }
    /// <summary>
    /// 向外缩放为正，向内为负数
    /// </summary>
    /// <param name="fingerPos1">Finger position1.</param>
    /// <param name="fingerPos2">Finger position2.</param>
    /// <param name="delta">Delta.</param>
    void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
        // Zooming is disabled while the tutorial is running.
        if (TutorialMgr.Inst.IsWork) {
            return;
        }
        pinchEnd = false;
        // Example: delta 30 with Time.deltaTime 0.02 gives 0.02 × 0.1 × 30 = 0.06, so the size
        // drops by 0.06 and the view zooms in.
        orthographicSize += -Time.deltaTime * scaleSpeed * delta;
        orthographicSize = Mathf.Clamp(orthographicSize, minOrthographicSize - 0.1f, maxOrthographicSize);

        // Each zoom step broadcasts "MapButtonClick" with this object's name.
        Messenger<string>.Broadcast("MapButtonClick", gameObject.name);
    }
    void FingerGestures_OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2, float delta) {
        if (TutorialMgr.Inst.IsWork) {
            return;
        }
        // Setting pinchEnd lets LateUpdate spring a size below 0.6 back up. The final delta is
        // weighted three times as much as during the move.
        pinchEnd = true;
        orthographicSize += -Time.deltaTime * scaleSpeed * delta * 3f;
        orthographicSize = Mathf.Clamp(orthographicSize, minOrthographicSize - 0.1f, maxOrthographicSize);
    }

    /// <summary>
    /// 左滑为正，右滑为负
    /// </summary>
    /// <param name="fingerPos">Finger position.</param>
    /// <param name="delta">Delta.</param>
    void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta) {
        // A drag that starts over a collider on the UI layer does not pan the map.
        if (HitInUILayer(fingerPos)) {
            return;
        }
        
        // Converts the pixel delta into map units. Example: size 1 on a 1280-pixel-high screen
        // gives a view 640 units high, so scaleY is 0.5 and a 100-pixel drag moves the map 50
        // units.
        delta.x *= scaleX;
        delta.y *= scaleY;
        //移动到delta的这个地方去，负的
        Vector3 tempVec = new Vector3(delta.x, delta.y, 0);
        targetPosition = map.localPosition + tempVec;

        targetPosition = ClampTargetPosition(targetPosition);
        // The drag is applied at once and copied to targetPosition, so LateUpdate's easing has
        // nothing left to do until the fling at drag end.
        map.localPosition = targetPosition;
        mapCamera.transform.localPosition = new Vector3(-map.localPosition.x, -map.localPosition.y, mapCamera.transform.localPosition.z);

        if ( !TutorialMgr.Inst.IsWork) {
            Messenger<string>.Broadcast("MapButtonClick", gameObject.name);
        }
    }

    /// <summary>
    /// The map offset that LateUpdate eases toward. Drags, Start and LerpOrthographicSize write it,
    /// and it is clamped again each frame, since zooming changes the allowed range.
    /// </summary>
    private Vector3 targetPosition;
    /// <summary>
    /// The last drag delta.
    /// </summary>
    private Vector3 lastDragDelta;

    void FingerGestures_OnDragEnd(Vector2 fingerPos, Vector2 dragDelta) {
        if (HitInUILayer(fingerPos)) {
            return;
        }
   
        dragDelta.x *= scaleX;
        dragDelta.y *= scaleY;
        // Fling speed in map units per second, taken from the final frame's delta.
        float speed = Mathf.Sqrt(dragDelta.sqrMagnitude) / Time.deltaTime;
        // Example: a 20-unit delta at Time.deltaTime 0.02 gives speed 1000, pushing the target 100
        // units further along the drag. A zero delta normalizes to zero, so it adds nothing.
        targetPosition += (new Vector3(dragDelta.normalized.x, dragDelta.normalized.y, 0))
             * speed * (dragMoveSpeedRate);
        targetPosition = ClampTargetPosition(targetPosition);
    }

    /// <summary>
    /// endScaleSpringSpeed drives the spring-back, and three times its value drives camera size
    /// easing; moveSpringSpeed drives map position easing.
    /// </summary>
    public float endScaleSpringSpeed = 5;
    public float moveSpringSpeed = 8;
    bool pinchEnd = false;
    void LateUpdate() {
        // Springs the size back toward the minimum only after a pinch ended, only outside a focus
        // animation, and only while the size is more than 0.01 below the minimum.
        if (pinchEnd && !movingToFocus && orthographicSize < minOrthographicSize &&
            Mathf.Abs(orthographicSize - minOrthographicSize) > 0.01f) {
            orthographicSize = Mathf.Lerp(orthographicSize, minOrthographicSize, endScaleSpringSpeed * Time.deltaTime);
        }
        if (mapCamera.orthographicSize != orthographicSize) {
            // Each frame closes the fraction 15 × Time.deltaTime of the size gap. The view size is
            // recomputed every time, because the clamp bounds and drag scales depend on it.
            mapCamera.orthographicSize = Mathf.Lerp(mapCamera.orthographicSize, orthographicSize, endScaleSpringSpeed * Time.deltaTime * 3);
            CalculateViewSize();
        }

        // The target is clamped before easing and the result clamped again, since the view size
        // may have just changed.
        Vector3 tempLocalPos = Vector3.Lerp(map.localPosition, ClampTargetPosition(targetPosition), moveSpringSpeed * Time.deltaTime);

        tempLocalPos = ClampTargetPosition(tempLocalPos);

        // The map and camera are written only when the position actually moves; the camera stays
        // at the negated map offset.
        if (Vector3.SqrMagnitude(map.localPosition - tempLocalPos) > float.Epsilon)
        {
            map.localPosition = tempLocalPos;
            mapCamera.transform.localPosition = new Vector3(-map.localPosition.x, -map.localPosition.y, mapCamera.transform.localPosition.z);
        }
    }
    float viewHeight;
    float viewWidth;
    float halfViewWidth;
    float halfViewHeight;
    float scaleY = 0;
    float scaleX = 0;
    /// <summary>
    /// The view height in map units is the camera size times 640, and the width follows the screen
    /// aspect; both are rounded. Example: size 0.6 on 1920×1080 gives 384 by 683, so scaleX ≈ 0.356
    /// and scaleY ≈ 0.356.
    /// </summary>
    void CalculateViewSize() {
        viewHeight = mapCamera.orthographicSize * 640;
        viewWidth = viewHeight / Screen.height * Screen.width;

        viewHeight = Mathf.Round(viewHeight);
        viewWidth = Mathf.Round(viewWidth);

        scaleX = viewWidth / Screen.width;
        scaleY = viewHeight / Screen.height;

        halfViewHeight = viewHeight * 0.5f;
        halfViewWidth = viewWidth * 0.5f;
    }

    /// <summary>
    /// Casts a ray from the UI camera through the finger position and returns true only when the
    /// nearest collider hit is on the "UI" layer.
    /// </summary>
    bool HitInUILayer(Vector2 fingerPos) {
        Ray ray = uiCamera.ScreenPointToRay(fingerPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UI")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Moves to focus.
    /// </summary>
    /// <param name="focusTransform">Focus transform.</param>
    public void MoveToFocus(Transform focusTransform, float orthographicSize = 0.5f) {
        // Works on the world position of the transform, so the transform is read once at call time
        // and not followed afterward.
        MoveToFocus(focusTransform.position, orthographicSize);
    }

    void MoveToFocus(Vector3 position, float orthographicSize) {
        // Records the camera's current size, not the requested size, as the saved scout size.
        ScoutOrthographicSize = mapCamera.orthographicSize;
        Vector3 localPosition = transform.InverseTransformPoint(position);
        // The target offset is the negation of the point's position in this object's local space;
        // LateUpdate clamps it later.
        Vector3 targetPosition = -localPosition;
        ScoutMapLocalPosition = targetPosition;
        pinchEnd = true;
        movingToFocus = true;
        orthographicSize = Mathf.Clamp(orthographicSize, minOrthographicSize, maxOrthographicSize);
        StopCoroutine("LerpOrthographicSize");
        Hashtable table = new Hashtable();
        table.Add("oSize", orthographicSize);
        table.Add("tgtPos", targetPosition);
        
        StartCoroutine("LerpOrthographicSize", table);
    }

    /// <summary>
    /// Interpolates the size and the target offset linearly from their current values over a fixed
    /// 0.7 seconds, then clears movingToFocus so the spring-back can resume.
    /// </summary>
    IEnumerator LerpOrthographicSize(Hashtable table) {
        float orthographicSize = (float)table["oSize"];
        Vector3 targetPosition = (Vector3)table["tgtPos"];
        float time = 0.7f;
        float orgOrthographicSize = this.orthographicSize;
        Vector3 orgTargetPosition = this.targetPosition;
        float runTime = 0;
        while (runTime < time) {
            this.orthographicSize = Mathf.Lerp(orgOrthographicSize, orthographicSize, runTime / time);
            this.targetPosition = Vector3.Lerp(orgTargetPosition, targetPosition, runTime / time);
            yield return null;
            runTime += Time.deltaTime;
        }
        movingToFocus = false;
    }

    /// <summary>
    /// Keeps the view rectangle inside the map: x stays in [halfView − halfMap, halfMap −
    /// halfView]. Example: a map 2000 wide with a view 683 wide limits x to ±658.5. z is always
    /// forced to 0.
    /// </summary>
    private Vector3 ClampTargetPosition(Vector3 targetPosition) {
        targetPosition.z = 0;
        targetPosition.x = Mathf.Clamp(targetPosition.x, halfViewWidth - halfMapWidth, -halfViewWidth + halfMapWidth);
        targetPosition.y = Mathf.Clamp(targetPosition.y, halfViewHeight - halfMapHeight, -halfViewHeight + halfMapHeight);

        return targetPosition;
    }
    #region Tutorial Methods


    /// <summary>
    /// Types not listed in GetCityName produce an empty icon name.
    /// </summary>
    public void FocusWorkshop(WorkshopType _type) {
        FocusMapIcon(GetCityName( _type));
    }

    /// <summary>
    /// The icon name is "g" followed by the id, so id 12 looks for "g12".
    /// </summary>
    public void FucosNormalMission(int _id) {
        string missionName = "g" + _id;
        FocusMapIcon(missionName);
    }

    /// <summary>
    /// Both overloads do nothing when no icon of that name exists. This one focuses at 0.5, which
    /// is raised to 0.6.
    /// </summary>
    void FocusMapIcon(string _iconName) {
        
        Transform missionTrans = FindCityTrans(_iconName);
        
        if (missionTrans) {
            MoveToFocus(missionTrans, 0.5f);
        }
    }
    void FocusMapIcon(string _iconName, float size) {
        
        Transform missionTrans = FindCityTrans(_iconName);
        
        if (missionTrans) {
            MoveToFocus(missionTrans, size);
        }
    }
    /// <summary>
    /// Looks for the name as a child of this object's "MapIcons" child and returns null when it is
    /// missing.
    /// </summary>
    public Transform FindCityTrans(string _cityName) {
        var cityTrans = transform.Find("MapIcons/" + _cityName);
        return cityTrans;
    }

    /// <summary>
    /// Static, so other code can get icon names without an instance; any other type returns an
    /// empty string.
    /// </summary>
    public static string GetCityName(WorkshopType _type) {
        string _cityName = string.Empty;
        switch (_type) {
            case WorkshopType.Headquarter:
                _cityName = "h";
                break;
            case WorkshopType.Armor:
                _cityName = "ARMOR";
                break;
            case WorkshopType.Airforce:
                _cityName = "PLANE";
                break;
        }

        return _cityName;
    }
    #endregion
}
