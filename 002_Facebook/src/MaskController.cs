/*
 * Finds the FirstMask and SecondMask menu objects when they are not assigned. Once, in Awake, it
 * registers OnFirstFinished and OnSecondFinished on each mask's UIPlayTween onFinished list, so
 * they run every time that mask's tween ends.
 */
using UnityEngine;
/// <summary>
/// 遮罩控制器
/// </summary>
public class MaskController : MonoBehaviour
{
    public GameObject firstMask;
    public GameObject secondMask;

    void Awake()
    {
        if (firstMask == null)
        {
            firstMask = Util.FindMenuGameObject("FirstMask");
        }

        if (secondMask == null)
        {
            secondMask = Util.FindMenuGameObject("SecondMask");
        }

        // 消失时间永不会有变化，所以只添加一次委托是OK的
        EventDelegate.Add(firstMask.GetComponent<UIPlayTween>().onFinished, OnFirstFinished);
        EventDelegate.Add(secondMask.GetComponent<UIPlayTween>().onFinished, OnSecondFinished);
    }

    public void OnFirstFinished()
    {
    }

    public void OnSecondFinished()
    {
    }
}
