/*
 * Caches the world-space size of a camera's view so that other code can convert screen drags to
 * world distances and test horizontal visibility. One shared instance is created on first access
 * to BattlefieldScreen. UpdateCamera must run before the derived values or the camera-based
 * methods are used, and Clear drops the camera references again.
 */
using MyDebug;
using UnityEngine;

/// <summary>
/// 用来存屏幕信息之类的东西，如果存储位置等
/// 现在只映射x轴
/// </summary>
public class ScreenInformation
{
    private float worldToScreenRatioX;          // 世界坐标和屏幕坐标的对应关系(用来滑动场景平移)
    public float WorldToScreenRatioX
    {
        get { return worldToScreenRatioX; }
    }

    private float screenWidth;
    public float ScreenWidth
    {
        get { return screenWidth; }
    }

    private float screenHeight;
    public float ScreenHeight
    {
        get { return screenHeight; }
    }

    private float viewTopY;
    public float ViewTopY
    {
        get {
            return viewTopY;
        }
    }

    private float viewBottomY;
    public float ViewBottomY
    {
        get
        {
            return viewBottomY;
        }
    }

    private Camera camera;
    public Camera Camera { get { return camera; } }
    private Transform camTrans;


    /// <summary>
    /// 战场屏幕管理类
    /// </summary>
    private static ScreenInformation _screenInformation;
    public static ScreenInformation BattlefieldScreen
    {
        get
        {
            if (_screenInformation == null)
            {
                _screenInformation = new ScreenInformation();
            }

            return _screenInformation;
        }
    }


    /// <summary>
    /// 更新摄像机
    /// </summary>
    /// <param name="_camera"></param>
    public void UpdateCamera(Camera _camera)
    {
        camera = _camera;
        camTrans = camera.transform;

        // Screen point (0,0) is the bottom-left corner, so ltScreenPos gives the view's left and
        // bottom edges and rbScreenPos its right and top edges.
        Vector3 ltScreenPos = camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 rbScreenPos = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // World units per pixel along x; e.g. a view 960 units wide on a 1920-pixel screen gives
        // 0.5, so a 100-pixel drag pans 50 units.
        worldToScreenRatioX = Mathf.Abs(rbScreenPos.x - ltScreenPos.x) / Screen.width;
        screenWidth = Mathf.Abs(rbScreenPos.x - ltScreenPos.x);
        screenHeight = Mathf.Abs(rbScreenPos.y - ltScreenPos.y);

        viewTopY = rbScreenPos.y;
        viewBottomY = ltScreenPos.y;
    }

    /// <summary>
    /// 屏幕坐标到世界坐标的转换
    /// </summary>
    /// <param name="_screenPoint"></param>
    /// <returns></returns>
    public Vector3 ScreenToWorldPoint(Vector3 _screenPoint)
    {
        return camera.ScreenToWorldPoint(_screenPoint);
    }

    /// <summary>
    /// 这个坐标是否在屏幕上可见
    /// </summary>
    /// <param name="_worldPos"></param>
    /// <returns></returns>
    public bool IsPointVisable(Vector3 _worldPos)
    {
        return IsPointVisable(_worldPos, 0.0f);
    }

    /// <summary>
    /// 这个坐标是否在屏幕上可见
    /// </summary>
    /// <param name="_worldPos"></param>
    /// <param name="_offsetX"></param>
    /// <returns></returns>
    public bool IsPointVisable(Vector3 _worldPos, float _offsetX)
    {
        // Only x is compared: a point is visible when it lies within half the view width of the
        // camera's x, widened on both sides by _offsetX.
        if (Mathf.Abs(camTrans.position.x - _worldPos.x) > screenWidth * 0.5f + _offsetX)
        {
            return false;
        }

        return true;
    }


    public void LogInfo()
    {
        MyDebug.Debug.Log("cameraPos :"+camTrans.position+"  ScreenWidth:" + screenWidth + " ScreenHeight:" + screenHeight);
    }

    public void Clear()
    {
        camera = null;
        camTrans = null;
    }
}
