/*
 * ScriptableObject holding named string keys, each empty until set on the asset.
 */
using UnityEngine;

public class Keys : ScriptableObject{
    public string tokenKey = string.Empty;
    public string profileKey = string.Empty;
    public string countryKey = string.Empty;
    public string iapKey = string.Empty;
    public string serverKey = string.Empty;

    public string fileKey = string.Empty; //use for download
}
