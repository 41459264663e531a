using UnityEngine;

/// <summary>
/// 苏系车辆 II级 BA-11中型装甲车
/// </summary>
public class BA11 : SDKFZ {
}
