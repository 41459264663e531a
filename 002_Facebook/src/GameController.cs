using UnityEngine;
using Kakera;

public class GameController : MonoBehaviour
{
    public static GameController Instance;

    //Used Only if where is no device line
    public DeviceModel deviceModel;

    /// <summary>
    /// Should be Empty because the launch image defaults to 960x640 for iPhone and 1024x768 for iPad when loading.
    /// and LoadingSceneManager can check if resolution append is "@960x640"
    /// or @1024x768. I did this because of it can increase loading speed.
    /// </summary>
    public string resolutionAppend;

    public enum NetworkMode : int
    {
        None,
        Photon,
        GameCenter,
        Local,
        GooglePlay,
    }

    /// <summary>
    /// Launcher에 있는 Configuration
    /// Launcher로 처음 시작했을때는 미리 configuration을 로딩할 수 있는 여유가 없기 때문에
    /// GameController가 따로 들고 있는다.
    /// </summary>
    public AppConfig Config;

    private NetworkMode _networkMode;

    public static bool IsExsit
    {
        get
        {
            return Instance != null;
        }
    }

    /// <summary>
    /// Throws NullReferenceException when no GameController exists yet; check IsExsit first.
    /// </summary>
    public static AppConfig AppConfig
    {
        get
        {
            return Instance.Config;
        }
    }

    public NetworkMode networkMode
    {
        get { return _networkMode; }
        set { _networkMode = value; }
    }

    public static void RestartGame()
    {
        LoadingUtil.LoadLevel("Restart");
    }

    /// <summary>
    /// The first instance wins; copies in later scenes destroy themselves, so only one controller
    /// survives scene loads.
    /// </summary>
    private void Awake()
    {
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Debug mode is always on.
    /// </summary>
    /// <returns>Always <c>true</c>.</returns>
    public static bool isDebugMode()
    {
        return true;
    }


    bool isLocalServer = true;

    void Start()
    {
        // Runs after Awake, so any mode assigned during Awake is reset to None here.
        _networkMode = NetworkMode.None;

    }
}
