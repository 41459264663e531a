/*
 * Sets the UI camera's orthographic size on Awake: 320 for the IPHONE4 display model and 384 for
 * every other model.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
public class UICameraSetting : MonoBehaviour
{
    private void Awake()
    {
        if (GameController.Instance.deviceModel == DisplayModel.IPHONE4)
        {
            base.camera.orthographicSize = 320f;
        }
        else
        {
            base.camera.orthographicSize = 384f;
        }
    }
}
