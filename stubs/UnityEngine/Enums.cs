// Stand-ins for the UnityEngine enums the scripts use (Unity's numeric values).
namespace UnityEngine
{
    /// <summary>
    /// Only the keys listed here exist, so a script naming any other Unity key will not compile
    /// against this stub.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha5 = 53,
        A = 97,
        B = 98,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        P = 112,
        S = 115,
        T = 116,
        W = 119,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        Default = 0,
        ClampForever = 8
    }

    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum RuntimePlatform
    {
        Android = 11
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        BoldAndItalic = 3
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        High = 4
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0
    }
}
