/*
 * Holds two soldier materials in a singleton that persists across scene loads. Instance is the
 * most recently awakened component and is null before any Awake.
 */
using UnityEngine;


public class UnitMaterialManager : MonoBehaviour
{
    public Material mat_soldierDefault;
    public Material mat_soldierDE;
	// Use this for initialization
	void Awake () {
        _inst = this;
        DontDestroyOnLoad( gameObject );
	}

    static UnitMaterialManager _inst = null;
    public static UnitMaterialManager Instance
    {
        get { return _inst; }
    }
}
