/*
 * Editor helper run from the Execute context-menu entry. It moves every child under the MapIcons
 * object that has the same name, then deletes this panel.
 */
using UnityEngine;
using System.Collections.Generic;
using MyDebug;
using Debug = MyDebug.Debug;

public class MapWarnArrowPanel : MonoBehaviour
{

    [ContextMenu("Execute")]
    void DispatchChildren ()
    {
        int _childCount = transform.childCount;
        // Children are copied into a list first, because reparenting removes them from this
        // transform and would shift GetChild indices.
        List<Transform> _childTFList = new List<Transform> ();

        for (int i = 0; i < _childCount; i++) {
            _childTFList.Add (transform.GetChild (i));
        }

        try {
            string _mapIconsPath = "UI Root (3D)/Panel/MapController/MapIcons/";
            foreach (var _childTrans in _childTFList) {
                string _newParentName = _mapIconsPath + _childTrans.gameObject.name;
                Debug.LogWarning (_newParentName);
                Transform _newParTrans = GameObject.Find (_newParentName).transform;
                _childTrans.parent = _newParTrans;
            }
            Debug.LogWarning ("DispatchChildren Success!");
            DestroyImmediate (gameObject);

        } catch {
            foreach (var _childTrans in _childTFList) {
                _childTrans.transform.parent = transform;
            }
            Debug.LogError ("DispatchChildren Error!");
        }

    }
}
