/*
 * Exposes Block as the inverse of the enabled flag of its CloseMyself component.
 */
using UnityEngine;

public class Mask : MonoBehaviour
{
    public CloseMyself cm;

    public bool Block
    {
        get
        {
            return !cm.enabled;
        }
        set
        {
            cm.enabled = !value;
        }
    }
}
