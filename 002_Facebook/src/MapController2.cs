/*
 * Pans and zooms a map through a perspective camera, zooming by field of view instead of
 * orthographic size. Start places the camera so that a 60° view shows half the map height, sets
 * the UIRoot's manual height to match, and starts at the midpoint field of view. Drags move the
 * map directly and pinches change fieldOfView. LateUpdate applies the field of view, recomputes
 * the visible area, eases the map toward targetPosition and then pushes it back inside its edges.
 * MoveToFocus aims the camera at a map icon and eases the field of view for focusTime seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyDebug;

public class MapController2 : MonoBehaviour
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
    private float mapHeigh;

    /**
     * 地图开始时的焦点对象，对准该对象的中心位置显示
     */
    public Transform focusObject;

    /// <summary>
    /// 缩放比例 默认60为100%
    /// </summary>
    private float fieldOfView = 60;
    /// <summary>
    /// Field-of-view change in degrees per unit of pinch delta per second.
    /// </summary>
    public float scaleSpeed = 10;

    /// <summary>
    /// A pinch may go 5° below the minimum (to 25°); after the pinch ends, LateUpdate springs it
    /// back toward 30.
    /// </summary>
    public int minFieldOfView = 30;
    public int maxFieldOfView = 60;

    /// <summary>
    /// 移动速度
    /// </summary>
    public float baseMoveSpeed = 10;
    /// <summary>
    /// 聚焦到指定位置的时间
    /// </summary>
    public float focusTime = 2;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the most recently awakened instance wins.
    /// </summary>
    public static MapController2 _inst;
    public static MapController2 Inst {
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
    /// Map edges in the parent's space; LateUpdate compares them with the half view size to keep
    /// the view on the map.
    /// </summary>
    float Ymax {
        get {
            return map.localPosition.y + mapHeigh / 2;
        }
    }

    float Ymin {
        get {            
            return map.localPosition.y - mapHeigh / 2;
        }
    }

    float Xmax {
        get {
            return map.localPosition.x + mapWidth / 2;
        }
    }

    float Xmin {
        get {
            return map.localPosition.x - mapWidth / 2;
            
        }
        
    }

    void Awake() {
        _inst = this;
        if (mapCamera == null) {
            mapCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("Map"));
        }
        if (uiCamera == null) {
            uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        }
    }

    void Start() {
        mapWidth = mapTexture.localSize.x;
        mapHeigh = mapTexture.localSize.y;

        //map height is double ui setting
        root.manualHeight = (int)(mapHeigh / 2);
        //compute fiexd camera position
        cameraLocalPosition.z = -mapHeigh / 2 / 2 / Mathf.Tan(30f / 180 * Mathf.PI);
        // The depth is −(mapHeigh / 4) / tan(30°), so a 60° field of view shows exactly half the
        // map height. Example: a map 2048 high puts the camera at about −886.8.
        mapCamera.transform.localPosition = cameraLocalPosition;
        //set middle field of view
        mapCamera.fieldOfView = (maxFieldOfView + minFieldOfView) / 2;
        fieldOfView = mapCamera.fieldOfView;
        moveSpeed = baseMoveSpeed * fieldOfView / maxFieldOfView;
        CalculateViewSize();
        if (focusObject != null) {
            MoveToFocus(focusObject, 40);
        }
    }

    void OnDestroy() {
        _inst = null;
    }

    void OnEnable()
    {
        FingerGestures.OnGestureEvent += FingerGestures_OnGestureEvent;
        
    }

    void OnDisable()
    {
        FingerGestures.OnGestureEvent -= FingerGestures_OnGestureEvent;
    }

    void FingerGestures_OnGestureEvent(Gesture gesture)
    {
        // Unlike the drag handling with exclusion flags, drags and pinches are both processed here
        // even when they arrive together; a pinch end only sets pinchEnd.
        if (gesture is DragGesture)
        {
            DragGesture dragGesture = (DragGesture)gesture;
            if (dragGesture.Phase == ContinuousGesturePhase.Updated)
                FingerGestures_OnDragMove(dragGesture.Position, dragGesture.DeltaMove);
            else if (dragGesture.Phase == ContinuousGesturePhase.Ended)
                FingerGestures_OnDragEnd(dragGesture.Position);
        }
        else if (gesture is PinchGesture)
        {
            PinchGesture pinchGesture = (PinchGesture)gesture;
            if (pinchGesture.Phase == ContinuousGesturePhase.Updated)
                FingerGestures_OnPinchMove(pinchGesture.Fingers[0].Position, pinchGesture.Fingers[1].Position, pinchGesture.Delta);
            else if (((PinchGesture)gesture).Phase == ContinuousGesturePhase.Ended)
                FingerGestures_OnPinchEnd(pinchGesture.Fingers[0].Position, pinchGesture.Fingers[1].Position);
        }
    }

    /// <summary>
    /// 向外缩放为正，向内为负数
    /// </summary>
    /// <param name="fingerPos1">Finger pos1.</param>
    /// <param name="fingerPos2">Finger pos2.</param>
    /// <param name="delta">Delta.</param>
    void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta){
        pinchEnd = false;
        // A positive delta narrows the field of view and zooms in; moveSpeed then shrinks in
        // proportion, so flings travel less when zoomed in.
        fieldOfView += -Time.deltaTime * scaleSpeed * delta;
        fieldOfView = Mathf.Clamp(fieldOfView, minFieldOfView - 5, maxFieldOfView);
        moveSpeed = baseMoveSpeed * fieldOfView / maxFieldOfView;
    }
    void FingerGestures_OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2) {
        pinchEnd = true;  
    }

    /// <summary>
    /// 左滑为正，右滑为负
    /// </summary>
    /// <param name="fingerPos">Finger position.</param>
    /// <param name="delta">Delta.</param>
    void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta) {
        if (HitInUILayer(fingerPos)) {
            return;
        }
        
        // Converts pixel deltas to map units with the ratio of view size to screen size.
        delta.x *= viewWidth / Screen.width;
        delta.y *= viewHeigh / Screen.height;

        // The last frame's delta is kept for the fling at drag end.
        dragDelta = new Vector3(delta.x, delta.y, 0);
        targetPosition = map.localPosition + dragDelta;

        targetPosition = ClampTargetPosition(targetPosition);
        map.localPosition = targetPosition;
    }
    private float moveSpeed;
    private Vector3 dragDelta;

    private Vector3 targetPosition;

    /// <summary>
    /// The fling adds the last drag delta times moveSpeed. Example: a 12-unit delta at moveSpeed
    /// 7.5 moves the target 90 units.
    /// </summary>
    void FingerGestures_OnDragEnd(Vector2 fingerPos) {
        if (HitInUILayer(fingerPos)) {
            return;
        }
        
        // Flick inertia reuses the last drag delta scaled by moveSpeed. moveSpeed is set at start
        // and updated on each pinch.
        targetPosition += dragDelta * moveSpeed;
        
        targetPosition = ClampTargetPosition(targetPosition);
    }

    public float endScaleSpringSpeed = 5;
    public float scaleSpringSpeed = 5;
    public float moveSpringSpeed = 8;
    public bool pinchEnd = false;
    void LateUpdate() {
        // Springs the field of view back toward the minimum after a pinch ends, while it is more
        // than 0.1° below.
        if (pinchEnd && fieldOfView < minFieldOfView && Mathf.Abs(fieldOfView - minFieldOfView) > 0.1f) {
            fieldOfView = Mathf.Lerp(fieldOfView, minFieldOfView, endScaleSpringSpeed * Time.deltaTime);
        }
        if (mapCamera.fieldOfView != fieldOfView) {
            // The field of view is applied at once here; only the spring-back and focus coroutine
            // ease it.
            mapCamera.fieldOfView = fieldOfView;
            CalculateViewSize();
        }

        // Eases the map toward the target, then corrects any edge that has entered the view.
        // Example: a view 1024 high on a map 2048 high keeps y within ±512.
        map.localPosition = Vector3.Lerp(map.localPosition, targetPosition, moveSpringSpeed * Time.deltaTime);
        mapLocalPosition = map.localPosition;
        if (viewHeigh / 2 > Ymax) {
            mapLocalPosition.y = viewHeigh / 2 - mapHeigh / 2;
        }

        if (-viewHeigh / 2 < Ymin) {
            mapLocalPosition.y = -viewHeigh / 2 + mapHeigh / 2;
        }

        if (-viewWidth / 2 < Xmin) {
            mapLocalPosition.x = -viewWidth / 2 + mapWidth / 2;
        }

        if (viewWidth / 2 > Xmax) {
            mapLocalPosition.x = viewWidth / 2 - mapWidth / 2;
        }

        map.localPosition = mapLocalPosition;
    }
    float viewHeigh;
    float viewWidth;
    /// <summary>
    /// The visible height at the camera's distance is 2 × distance × tan(fov / 2), and the width
    /// follows the screen aspect; both are rounded.
    /// </summary>
    void CalculateViewSize() {
        //视野高度是变化的
        viewHeigh = Mathf.Tan(mapCamera.fieldOfView / 2 * Mathf.PI / 180) * Mathf.Abs(cameraLocalPosition.z) * 2;
        //视野宽度比例等于设备比例
        viewWidth = viewHeigh / Screen.height * Screen.width;

        viewHeigh = Mathf.Round(viewHeigh);
        viewWidth = Mathf.Round(viewWidth);
    }

    /// <summary>
    /// Logs the layer name of every hit, then returns true only for the "UI" layer.
    /// </summary>
    bool HitInUILayer(Vector2 fingerPos) {
        Ray ray = uiCamera.ScreenPointToRay(fingerPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            MyDebug.Debug.Log(LayerMask.LayerToName(hit.collider.gameObject.layer));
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
    public void MoveToFocus(Transform focusTransform, float fieldOfView = 40) {
        
        // The icon's position in camera space is subtracted from the map offset, which moves the
        // icon onto the camera's axis; the clamp then zeroes z and keeps the view on the map.
        Vector3 localPosition = mapCamera.transform.InverseTransformPoint(focusTransform.position);
        targetPosition = map.localPosition - localPosition;
        targetPosition = ClampTargetPosition(targetPosition);
        pinchEnd = true;

        // The requested field of view is clamped to 25–60 before it is eased.
        fieldOfView = Mathf.Clamp(fieldOfView, minFieldOfView - 5, maxFieldOfView);
        StartCoroutine(LerpFieldOfView(fieldOfView));
    }

    /// <summary>
    /// Runs for focusTime seconds (2 by default), each frame closing the fraction 5 ×
    /// Time.deltaTime of the gap. Example: from 45 to 40 at a 0.02-second frame, each step covers
    /// 10% of what remains.
    /// </summary>
    IEnumerator LerpFieldOfView(float fieldOfView) {
        float time = focusTime;
        while (time > 0) {
            this.fieldOfView = Mathf.Lerp(this.fieldOfView, fieldOfView, endScaleSpringSpeed * Time.deltaTime);
            yield return null;
            time -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Clamps x and y so the view rectangle stays inside the map, and zeroes z.
    /// </summary>
    private Vector3 ClampTargetPosition(Vector3 targetPosition) {
        targetPosition.z = 0;
        targetPosition.x = Mathf.Clamp(targetPosition.x, viewWidth / 2 - mapWidth / 2, -viewWidth / 2 + mapWidth / 2);
        targetPosition.y = Mathf.Clamp(targetPosition.y, viewHeigh / 2 - mapHeigh / 2, -viewHeigh / 2 + mapHeigh / 2);

        return targetPosition;
    }
    #region Tutorial Methods


    /// <summary>
    /// Types not listed leave the icon name empty.
    /// </summary>
    public void FocusWorkshop(WorkshopType _type) {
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
        
        FocusMapIcon(_cityName);
    }

    /// <summary>
    /// Looks for the icon named "g" plus the id, for example "g7".
    /// </summary>
    public void FucosNormalMission(int _id) {
        string missionName = "g" + _id;
        
        FocusMapIcon(missionName);
    }
    
    /// <summary>
    /// Focuses at 40°, and does nothing when no icon of that name exists.
    /// </summary>
    void FocusMapIcon(string _iconName) {
        
        Transform missionTrans = transform.Find("MapIcons/" + _iconName);
        if (missionTrans) {
            MoveToFocus(missionTrans, 40);
        }
    }
    #endregion
}
