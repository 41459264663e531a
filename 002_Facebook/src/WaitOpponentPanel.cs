/*
 * Hides its GameObject on Start and schedules its destruction two seconds later. Wait polls once
 * per frame, adding frame time to waitTime, until GlobalStateKeeper reports OP_ENTER_MAP, then
 * does the same.
 */
using UnityEngine;
using System.Collections;

public class WaitOpponentPanel : MonoBehaviour
{
    private const int MAX_WAIT_TIME = 30;
    private float waitTime;
    void Start()
    {
        OnBringOut();
    }

    IEnumerator Wait()
    {
        while (!GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EnumOperationState.OP_ENTER_MAP))
        {
            yield return null;
            waitTime += Time.deltaTime;
        }
    
        OnBringOut();
    }

    void OnBringOut()
    {
        NGUITools.SetActive(gameObject, false);
        // The two-second delay passed to Destroy applies after the object has already been hidden.
        Destroy(gameObject, 2);
    }
}
