/*
 * Drives the battlefield camera's sideways movement by moving the camera's parent transform. A
 * one-finger drag pans it, and after release the last drag delta keeps it coasting while it slows
 * down. A camera pushed past the computed bounds is eased back each frame. Start passes the
 * born-point x values to RoadManager, then derives the pan bounds from the road bounds and the
 * visible width held in the shared ScreenInformation.BattlefieldScreen. Drag callbacks only set
 * isDraging and deltaDrag and translate; LateUpdate turns these into inertia and border messages,
 * while Update lets a bound or focused target pull the camera.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Battlefield Camera (In Game Camera)
/// </summary>
[RequireComponent(typeof(Camera))]
public class InGameCameraControl : MonoBehaviour
{
    /// <summary>
    /// Used as the Lerp fraction in BackMoveToRight and BackMoveToLeft, so each frame closes 5% of
    /// the overshoot plus a 2-unit margin; e.g. 40 units past the bound moves 0.05 * 42 = 2.1
    /// units.
    /// </summary>
    private const float AUTO_MOVE_BACK_SPEED = 0.05f;    // 摄像机退回边界的最大速度
    private const float OUTSIDE_SPEED = 0.5f;            // 摄像机在边界外的时候的移动速度
    /// <summary>
    /// How far past a fixed bound a drag may carry the camera; DoTranslate drops any step that
    /// would end beyond this.
    /// </summary>
    private const float MAX_OFFSET = 500.0f;
    /// <summary>
    /// Update uses this as the arrival tolerance on x, not as a speed.
    /// </summary>
    private const float MOVE_SPEED = 1f;                //摄像机最大可移动速度
    private const float SKY_OFFSET = 7.5f;              //轨道上方偏移

    private Transform myTransform;

    /// <summary>
    /// Parent of the camera. All panning, bounds checks and CurPosition use this transform, leaving
    /// the camera's own local position free for ShakeCamera.
    /// </summary>
    private Transform cameraMover;

    /// <summary>
    /// Toggled when the projection is mirrored for the right-side player; DoTranslate negates drag
    /// x while it is set, so a swipe still follows the finger on screen.
    /// </summary>
    private bool isReversed;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so IsExsit reports whether a live instance exists.
    /// </summary>
    public static InGameCameraControl Inst;
    public Vector3 CurPosition
    {
        get { 
            return cameraMover.position;
        }
    }

    private bool isDraging = false;
    private Vector3 deltaDrag;
    /// <summary>
    /// Real-time stamps, so dragTime keeps counting even when Time.timeScale is changed.
    /// </summary>
    private float startTime;
    private float deltaTime;
    private float dragTime;         // 拖动了多长时间了

    /// <summary>
    /// Freeze increments this and UnFreeze decrements it but never below zero, so nested Freeze
    /// calls each need their own UnFreeze.
    /// </summary>
    private int freeze = 0;         // 摄像机冻结次数 <= 0的的情况下是可以拖动的

    /// <summary>
    /// When set, Update pulls the camera toward this transform's x; FollowType.Focus clears it on
    /// arrival, FollowType.Bind keeps following.
    /// </summary>
    private Transform bindTarget;
    private FollowType followType;

    private ScreenInformation battlefieldScreen;



    private Transform bornPointLeft;
    private Transform bornPointRight;
    /// <summary>
    /// Allowed range for cameraMover's x: the road bounds inset by half the visible width. The
    /// 80/-80 values apply only until ReCacalculateBound runs in Start.
    /// </summary>
    private int fixedRightBound = 80;
    private int fixedLeftBound = -80;

    private bool isGameEnded = false;

    /// <summary>
    /// 摄像机控制是否存在
    /// </summary>
    public static bool IsExsit
    {
        get { return Inst != null; }
    }

    void Awake()
    {
        myTransform = transform;
        cameraMover = myTransform.parent;

        camera.backgroundColor = Color.black;

        Inst = this;

        battlefieldScreen = ScreenInformation.BattlefieldScreen;

        Messenger.AddListener("GameStartEvent", OnGameStart);
    }

    void Start()
    {
        // Both born-point objects must exist in the scene; their x positions define the road
        // bounds that ReCacalculateBound reads below.
        bornPointLeft = GameObject.Find("BornPoint_left").transform;
        bornPointRight = GameObject.Find("BornPoint_right").transform;

        RoadManager.SetLeftBornPoint(bornPointLeft.position.x);
        RoadManager.SetRightBornPoint(bornPointRight.position.x);

        isDraging = false;

        HealthBarManager.Instance.SetCamera(camera);

        Messenger.AddListener("GameEndEvent", OnGameEnd);

        // The right-side player gets a horizontally mirrored projection.
        if (BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
            ReverseCamera();
        }

        HealthBarManager.Instance.SetCamera(camera);

        // Must come after SetLeftBornPoint and SetRightBornPoint, because the bounds derive from
        // RoadManager.LeftBound and RightBound.
        ReCacalculateBound();

        AudioManager.Inst.BindCamera(myTransform);

        // Begin at the local player's own end: the right side starts at fixedRightBound, the
        // others at fixedLeftBound.
        Vector3 startCamPos = cameraMover.position;
        if (BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
            startCamPos.x = fixedRightBound;
        }
        else
        {
            startCamPos.x = fixedLeftBound;
        }
        cameraMover.position = startCamPos;

        // Removed again in OnDestroy.
        ExtFingerGestures.OnDragEvt += OnDragEvt;
        ExtFingerGestures.OnTapEvt += OnTapEvt;

        StartCoroutine(_StartMusicDelay());

        Messenger.Broadcast("EnterBattlefield");
    }

    /// <summary>
    /// Waits one second of scaled time before Music, which only plays anything in the edit-preview
    /// state.
    /// </summary>
    IEnumerator _StartMusicDelay()
    {
        yield return new WaitForSeconds(1f);
        Music();
    }

    /// <summary>
    /// Editor-only markers at the road's left and right bounds.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawCube(new Vector3(RoadManager.RightBound, transform.position.y, transform.position.z), new Vector3(10, 1000, 10));
        Gizmos.DrawCube(new Vector3(RoadManager.LeftBound, transform.position.y, transform.position.z), new Vector3(10, 1000, 10));
    }

    void OnDestroy()
    {
        ExtFingerGestures.OnDragEvt -= OnDragEvt;
        ExtFingerGestures.OnTapEvt -= OnTapEvt;

        // The shared ScreenInformation instance outlives this component, so its camera references
        // are dropped here.
        battlefieldScreen.Clear();

        Messenger.RemoveListener("GameStartEvent", OnGameStart);
        Messenger.RemoveListener("GameEndEvent", OnGameEnd);

        Inst = null;
    }

    /// <summary>
    /// 重新计算边界
    /// </summary>
    private void ReCacalculateBound()
    {
        // Refreshes the visible world width. Each road bound is moved in by half of it. E.g. road
        // bounds -500 and 500 with a width of 300 give fixedLeftBound -350 and fixedRightBound
        // 350.
        battlefieldScreen.UpdateCamera(camera);

        fixedLeftBound = (int)RoadManager.LeftBound + (int)(battlefieldScreen.ScreenWidth * 0.5f);
        fixedRightBound = (int)RoadManager.RightBound - (int)(battlefieldScreen.ScreenWidth * 0.5f);
    }

    /// <summary>
    /// 摄像机反向
    /// </summary>
    void ReverseCamera()
    {
        // Resetting first means the mirror below multiplies the default projection rather than one
        // already mirrored.
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        if (BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
            // Scaling x by -1 mirrors the rendered image horizontally.
            camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
            isReversed = !isReversed;
        }
    }

    /// <summary>
    /// A tap on the active area stops inertia scrolling by zeroing smoothDragDelta; it is ignored
    /// while units are dragged or the camera itself is being dragged.
    /// </summary>
    private void OnTapEvt(TapGesture gesture)
    {
        if (SelectManager.IsDraging)
        {
            return;
        }

        if (isDraging)
        {
            return;
        }

        if (this.IsOnActiveArea(gesture.Position))
        {
            smoothDragDelta = Vector3.zero;
        }
    }

    private void OnDragEvt(DragGesture gesture)
    {
        // While frozen or paused no pan happens, but an Ended phase still clears isDraging so a
        // drag begun before the freeze does not stay active.
        if (freeze > 0 || Time.timeScale == 0f)
        {
            if (gesture.Phase == ContinuousGesturePhase.Ended)
            {
                isDraging = false;
            }
            return;
        }

        // Multi-touch cancels the pan; only a single finger moves the camera.
        if (gesture.Fingers.Count != 1 || Input.touchCount > 1)
        {
            isDraging = false;
            return;
        }

        switch (gesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                OnDragBegin(gesture.Position, gesture.StartPosition);
                break;
            case ContinuousGesturePhase.Updated:
                OnDragMove(gesture.Position, gesture.DeltaMove);
                break;
            case ContinuousGesturePhase.Ended:
                OnDragEnd(gesture.Position);
                break;
        }
    }

    /// <summary>
    /// 一堆乱七八糟的判断~~~好绕有木有
    /// </summary>
    /// <param name="fingerPos">当前位置</param>
    /// <param name="startPos">手指按下的时候开始的位置</param>
    private void OnDragBegin(Vector2 fingerPos, Vector2 startPos)
    {
        // A drag that starts on a unit, or near a unit at the finger's world position, is left to
        // unit selection. Otherwise camera dragging begins, but only when the start point lies
        // above RoadBottomY.
        if (SelectManager.IsDraging)
        {
            return;
        }

        bool canBlock = false;

        if (SelectManager.Instance != null)
        {
            if (SelectManager.Instance.SearchUnitByRay(startPos) != null)
            {
                canBlock = true;
            }

            if (!canBlock && SelectManager.Instance.gameCam != null)
            {
                Vector3 worldPos = SelectManager.Instance.gameCam.ScreenToWorldPoint(fingerPos);

                if (SelectManager.Instance.SearchUnitNearPos(worldPos) != null)
                {
                    canBlock = true;
                }
            }
        }

        if (canBlock)
        {
            return;
        }

        if (this.IsOnActiveArea(startPos))
        {
            isDraging = true;
            // Any coasting from an earlier fling stops as soon as a new drag begins.
            smoothDragDelta = Vector3.zero;
        }
     }

    /// <summary>
    /// Each update translates by the finger's screen delta. Leaving the active area, game end or a
    /// unit drag ends the pan for the rest of the gesture, since isDraging is only set again in
    /// OnDragBegin.
    /// </summary>
    private void OnDragMove(Vector2 fingerPos, Vector2 delta)
    {
        // "mover the camera"的情况 && 不是在镜头或者部队移动中

        if (!isGameEnded
            && !SelectManager.IsDraging)
        {
            if (isDraging)
            {
                if (this.IsOnActiveArea(fingerPos))
                {
                    // Kept for LateUpdate, which samples it as the inertia velocity.
                    deltaDrag = delta;

                    DoTranslate(deltaDrag);
                }
                else
                {
                    isDraging = false;
                }
            }
            else
            {
                isDraging = false;
            }

        }
        else
        {
            isDraging = false;
        }
    }

    private void OnDragEnd(Vector2 fingerPos)
    {
        isDraging = false;
    }

    /// <summary>
    /// Follows bindTarget: the target x is clamped to the fixed bounds, then the camera covers half
    /// the remaining distance each frame, e.g. from 0 toward 100 it goes 50, 75, 87.5.
    /// </summary>
    void Update()
    {
        if (bindTarget != null)
        {
            bool arrive = false;

            float xValue = bindTarget.position.x;

            if (xValue < fixedLeftBound)
            {
                xValue = fixedLeftBound;
            }
            else if (xValue > fixedRightBound)
            {
                xValue = fixedRightBound;
            }

            Vector3 p = cameraMover.position;

            // Arrival is measured before this frame's step, so Focus releases the target on the
            // first frame that starts within MOVE_SPEED of it.
            if (Mathf.Abs(p.x - xValue) < MOVE_SPEED)
            {
                arrive = true;
            }

            p.x = Mathf.Lerp(p.x, xValue, 0.5f);

            cameraMover.position = p;

            if (followType == FollowType.Focus && arrive)
            {
                bindTarget = null;
            }
        }
    }



    /// <summary>
    /// Velocity carried into inertia: the latest sampled drag delta, applied and decayed in
    /// LateUpdate after release.
    /// </summary>
    Vector3 smoothDragDelta = Vector3.zero;
    int dragCacheCnt = 200;
    int dragDeltaCnt = 0;               // 有多少个缓冲小余总缓冲数，但是我就小余缓冲数而已
    float dragThreshold = 1.0f;           // 如果这个拖动之间这么小那么就忽略这个滑动
    float dragInterval = 0.05f;         // 多长时间不拖动就记录为停止拖动

    Vector3 averageDragDelta = Vector3.zero;
    float dragScrollDecelCoef = 0.4f;   // 这个道理和下面一样
    float autoScrollDecelCoef = 0.06f;  // 用来计算滑动的可以减速度（自动滑动的情况下）

    void LateUpdate()
    {
        // Real time is used so drag sampling does not depend on Time.timeScale.
        deltaTime = Time.realtimeSinceStartup - startTime;
        startTime = Time.realtimeSinceStartup;

        if (isDraging) // 在滑动中时
        {
            dragTime += deltaTime;

            // dragTime is not reset while dragging, so once it passes dragInterval a sample is
            // taken every frame.
            if (dragTime > dragInterval)
            {
                dragDeltaCnt++;

                if (deltaDrag.sqrMagnitude < dragThreshold)
                {
                    averageDragDelta -= averageDragDelta * dragScrollDecelCoef;
                }
                else if (dragDeltaCnt < dragCacheCnt)
                {
                    // Running mean over the samples so far; once dragCacheCnt is reached, the
                    // branch below switches to an exponential average weighted 1/dragCacheCnt.
                    averageDragDelta = (averageDragDelta * dragDeltaCnt + deltaDrag) / (dragDeltaCnt + 1);
                }
                else
                {
                    averageDragDelta = (averageDragDelta * (dragCacheCnt - 1) + deltaDrag) / dragCacheCnt;
                }

                // Inertia uses only the latest delta, not the average; a delta whose squared
                // length is under dragThreshold (1) counts as stopped and leaves no inertia.
                smoothDragDelta = deltaDrag;

                if (smoothDragDelta.sqrMagnitude < dragThreshold)
                {
                    smoothDragDelta = Vector3.zero;
                }
            }
        }
        else // 不在滑动中的时候
        {
            // Sample state resets after release so the next drag starts fresh.
            averageDragDelta = Vector3.zero;
            dragTime = 0;
            dragDeltaCnt = 0;

            // Past the left bound the camera is eased right and inertia is cancelled;
            // arrivedBorder makes the ArrivedBorder message fire once per arrival rather than
            // every frame.
            if (NeedMoveRight())
            {
                if (arrivedBorder != -1)
                {
                    arrivedBorder = -1;
                    Messenger<BattleSite>.Broadcast("ArrivedBorder", BattleSite.Left);
                }

                smoothDragDelta = Vector3.zero;
                BackMoveToRight();
            }
            else if (NeedMoveLeft())
            {

                if (arrivedBorder != 1)
                {
                    arrivedBorder = 1;
                    Messenger<BattleSite>.Broadcast("ArrivedBorder", BattleSite.Right);
                }
                
                smoothDragDelta = Vector3.zero;
                BackMoveToLeft();
            }
            else
            {
                // Back within bounds: resetting the flag lets a later overshoot broadcast again.
                arrivedBorder = 0;
                // 自动滚动的情况下
                if (smoothDragDelta.sqrMagnitude > 0.1f)
                {
                    // 惯性滚动
                    DoTranslate(smoothDragDelta);
                    // Each frame keeps 94% of the velocity, and coasting stops once the squared
                    // length is 0.1 or less; e.g. a 10-unit delta stops after about 56 frames.
                    smoothDragDelta -= smoothDragDelta * autoScrollDecelCoef;
                }
            }

        }
    }

    bool NeedMoveRight()
    {
        return cameraMover.position.x < fixedLeftBound;
    }

    bool NeedMoveLeft()
    {
        return cameraMover.position.x > fixedRightBound;
    }

    Vector3 curPos;
    int arrivedBorder = 0;      // -1左边， 1右边

    /// <summary>
    /// 将摄像机拉回边界
    /// </summary>
    void BackMoveToRight()
    {
        curPos = cameraMover.position;

        // The extra 2 units aim past the bound, so the shrinking 5% steps end up crossing it
        // rather than only approaching it.
        float delt = fixedLeftBound - curPos.x + 2.0f;

        curPos.x += Mathf.Lerp(0f, delt, AUTO_MOVE_BACK_SPEED);

        cameraMover.position = curPos;
    }

    /// <summary>
    /// 将摄像机拉回边界
    /// </summary>
    void BackMoveToLeft()
    {
        curPos = cameraMover.position;

        float delt = curPos.x - fixedRightBound + 2.0f;

        curPos.x -= Mathf.Lerp(0f, delt, AUTO_MOVE_BACK_SPEED);

        cameraMover.position = curPos;
    }

    /// <summary>
    /// 执行移动
    /// </summary>
    /// <param name="_deltaPos"></param>
    void DoTranslate(Vector3 _deltaPos)
    {
        // Converts a screen-pixel delta to world units through WorldToScreenRatioX and negates it,
        // so dragging right moves the camera left and the scene follows the finger.
        if (isReversed)
        {
            _deltaPos.x = -_deltaPos.x;
        }

        _deltaPos.z = 0;
        _deltaPos.y = 0;

        _deltaPos.x = _deltaPos.x * -1.0f * battlefieldScreen.WorldToScreenRatioX;

        // A step ending past a fixed bound is halved, and dropped if it would end more than
        // MAX_OFFSET beyond. E.g. at x = 340 with bound 350, a 30-unit step becomes 15 and lands
        // at 355.
        if (cameraMover.position.x + _deltaPos.x > fixedRightBound)
        {
            _deltaPos.x *= 0.5f;

            if (cameraMover.position.x + _deltaPos.x > fixedRightBound + MAX_OFFSET)
            {
                _deltaPos.x = 0;
            }
                
        }
        else if (cameraMover.position.x + _deltaPos.x < fixedLeftBound)
        {
            _deltaPos.x *= 0.5f;

            if (cameraMover.position.x + _deltaPos.x < fixedLeftBound - MAX_OFFSET)
            {
                _deltaPos.x = 0;
            }
        }

        // Space.World keeps the move along world x regardless of the parent's rotation.
        cameraMover.Translate(_deltaPos, Space.World);
    }

    /// <summary>
    /// 让摄像机抖动
    /// </summary>
    /// <param name="strength">力量参数</param>
    /// <param name="timeLast">持续时间</param>
    public void ShakeCamera(float strength, float timeLast)
    {
        // Shakes the camera's local position, so it does not disturb cameraMover's pan position.
        iTween.ShakePosition(gameObject, iTween.Hash(
            "amount", strength * Vector3.one,
            "islocal", true,
            "time", timeLast
            ));
    }

    /// <summary>
    /// True when the screen point maps above RoadBottomY in world space; touches below the road's
    /// bottom edge neither start nor continue a pan.
    /// </summary>
    public bool IsOnActiveArea(Vector3 _posOnScreen)
    {
        if (camera.ScreenToWorldPoint(_posOnScreen).y > RoadManager.RoadBottomY)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 冻结摄像机
    /// </summary>
	public void Freeze() { freeze++; }

    /// <summary>
    /// 解除冻结摄像机
    /// </summary>
	public void UnFreeze() { if (freeze > 0) freeze--; }

    /// <summary>
    /// 绑定摄像机到目标
    /// </summary>
    /// <param name="_target"></param>
    public void BindTarget(Transform _target)
    {
        // With Bind the camera keeps following each frame until another target is set.
        bindTarget = _target;
        followType = FollowType.Bind;
    }

    /// <summary>
    /// 聚焦摄像头
    /// </summary>
    /// <param name="_target"></param>
    public void FocusTaget(Transform _target)
    {
        bindTarget = _target;
        followType = FollowType.Focus;
    }

    private enum FollowType
    {
        Bind,
        Focus
    }



    void Music()
    {
        if (!GlobalStateKeeper.Instance.IsMusicOn()) return;

        if (GlobalStateKeeper.Instance.IsInState(GameState.EditBattlePreview))
        {
            PlayMusic("PreviewBattleMusic", 3f);
        }
    }

    private Transform FindBattleMusicTrans()
    {
        // Reuses a child named BattleMusic, otherwise instantiates the prefab as a child. Repeated
        // PlayMusic calls therefore share one AudioSource, which PlayMusic expects the prefab to
        // carry.
        Transform bgm = transform.Find("BattleMusic");
        if (bgm == null)
        {
            GameObject go = Resources.Load("Prefab/Audio/BattleMusic") as GameObject;
            GameObject battleMusic = Instantiate(go) as GameObject;
            battleMusic.name = "BattleMusic";
            battleMusic.transform.parent = myTransform;
            battleMusic.transform.localPosition = Vector3.zero;
            bgm = battleMusic.transform;
        }

        return bgm;
    }

    private void PlayMusic(string _clipId, float _fadeDuration)
    {
        Transform battleMusic = FindBattleMusicTrans();

        AudioSource source = battleMusic.GetComponent<AudioSource>();
        source.clip = UnitsAudioHelper.GetAudioClip(_clipId);
        float volume = UnitsAudioHelper.GetAudioVolume(_clipId);
        source.volume = volume;
        // FadeMusic is optional; without it the clip starts directly at its configured volume.
        FadeMusic fm = battleMusic.GetComponent<FadeMusic>();
        if (fm != null)
        {
            fm.duration = _fadeDuration;
            fm.FadeIn(volume);
        }
        source.Play();
        source.loop = true;
    }

    void OnGameStart()
    {
        if (!GlobalStateKeeper.Instance.IsMusicOn()) return;

        string[] cmusic = { "BattleFieldMusic1", "BattleFieldMusic2" };
        // Frame-count parity picks one of the two tracks.
        int isUnit = Time.frameCount % 2;
        string _clipId = cmusic[isUnit];

        PlayMusic(_clipId, 0.5f);
    }

    void OnGameEnd()
    {
        isGameEnded = true;
    }


}
