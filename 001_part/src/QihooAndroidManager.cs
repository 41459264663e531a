/*
 * Passes SDK results to game code by raising static events from three string callbacks on a
 * GameObject that survives scene changes.
 */
using UnityEngine;
using System;

public class QihooAndroidManager : MonoBehaviour
{
	//获取用户信息回调函数	
	public static event Action<string> OnGetUserInfoEvent;
	//获取用户信息失败回调函数	
	public static event Action<string> OnGetUserInfoEventFailed;
	//支付回调函数
	public static event Action<string> OnPayCompleted;   
	
    void Awake()
    {
        // Keeps this receiver alive across scene loads, so callbacks still find it.
        DontDestroyOnLoad(gameObject);
    }
	
	//用户信息回调函数
	void setUserInfo(string userInfo)
	{
		// With no subscribers the event is null, and this check skips the call that would
		// otherwise throw.
		if(OnGetUserInfoEvent != null)
		{           	
			OnGetUserInfoEvent(userInfo);
		}
	}
	
	//获取用户信息失败回调函数	
	void setUserInfoFailed(string error)
	{
		if(OnGetUserInfoEventFailed != null)
		{           	
			OnGetUserInfoEventFailed(error);
		}
	}
	
	//支付回调函数
	void setPayInfo(string payInfo)
	{
		if(OnPayCompleted != null)
		{           	
			OnPayCompleted(payInfo);
		}
	}
}
