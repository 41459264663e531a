/*
 * Spawns a pooled resource popup whenever a "PopGoldAndIron" message arrives, placing it under
 * this object at the UI point that matches a map world position.
 */
using UnityEngine;

public class PopButton : MonoBehaviour {
    public Camera uiCamera;
    public Camera mapCamera;

    public GameObject prefab;

    void Awake() {
        Messenger<Vector3, int, int, int>.AddListener("PopGoldAndIron", PopGoldAndIron);
    }

    void OnDestroy() {
        Messenger<Vector3, int, int, int>.RemoveListener("PopGoldAndIron", PopGoldAndIron);
    }

    void PopGoldAndIron(Vector3 position, int gold, int silver, int iron) {
        GameObject go = ObjectPoolManager.createPooled(prefab);
        go.transform.parent = transform;
        // Converts through screen space: the map camera turns the point into pixels, and the UI
        // camera turns those pixels into its world space.
        go.transform.position = uiCamera.ScreenToWorldPoint(mapCamera.WorldToScreenPoint(position));
        go.transform.localScale = Vector3.one;
        var component = go.GetComponent<PopGoldAndIron>();
        component.Init(gold, silver, iron); 
    }
}
