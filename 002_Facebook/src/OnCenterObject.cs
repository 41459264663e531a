/*
 * Connects an NGUI center-on-child scroller on this object to messenger events. When centering
 * starts, it broadcasts the centered unit's name and makes it the page's focus unit. When
 * centering finishes, it broadcasts "FinishCenterOnUnit". Left and right button messages move the
 * centering one grid item back or forward. Start recenters once the first frame has ended.
 */
using MyDebug;
using System;
using System.Collections;
using UnityEngine;

public class OnCenterObject : MonoBehaviour
{
	public UICenterOnChild center;

	public UISortedGrid grid;

	private void Awake()
	{
		this.grid = base.GetComponent<UISortedGrid>();
		this.center = base.GetComponent<UICenterOnChild>();
		if (this.center == null)
		{
			// Without the centering component, the method returns before registering any
			// listeners, so the buttons do nothing.
			MyDebug.Debug.LogError("UICenterOnChild is null", base.gameObject);
			return;
		}
		if (this.center != null)
		{
			this.center.onFinished = new SpringPanel.OnFinished(this.OnFinishCenterOn);
			// onStartCenterOn is added to any existing handlers, whereas onFinished is replaced
			// outright.
			this.center.onStartCenterOn = (System.Action)Delegate.Combine(this.center.onStartCenterOn, new System.Action(this.OnFocusUnit));
		}
		Messenger.AddListener("LeftBtnOnClick", new Callback(this.LeftBtnOnClick));
		Messenger.AddListener("RightBtnOnClick", new Callback(this.RightBtnOnClick));
	}

	private void OnDestroy()
	{
		if (this.center != null)
		{
			this.center.onFinished = null;
			this.center.onStartCenterOn = (System.Action)Delegate.Remove(this.center.onStartCenterOn, new System.Action(this.OnFocusUnit));
		}
		Messenger.RemoveListener("LeftBtnOnClick", new Callback(this.LeftBtnOnClick));
		Messenger.RemoveListener("RightBtnOnClick", new Callback(this.RightBtnOnClick));
	}

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		if (this.center != null)
		{
			this.center.Recenter();
		}
	}

	private void OnFocusUnit()
	{
		Messenger<string>.Broadcast("UpdateCurrentUnitCode", this.center.centeredObject.name);
		PageController.SetFocusUnit(this.center.centeredObject.name);
	}

	private void OnFinishCenterOn()
	{
		Messenger<string>.Broadcast("FinishCenterOnUnit", this.center.centeredObject.name);
	}

	private void LeftBtnOnClick()
	{
		// Inactive instances ignore the global button messages.
		if (base.gameObject.activeInHierarchy)
		{
			int num = this.grid.list.IndexOf(this.center.centeredObject);
			// Index 0 cannot go left, and −1 (the centered object is not in the grid) also does
			// nothing. Moving right from −1, however, centers item 0.
			if (num > 0)
			{
				this.center.CenterOn(this.grid.list[num - 1].transform);
			}
		}
	}

	private void RightBtnOnClick()
	{
		if (base.gameObject.activeInHierarchy)
		{
			int num = this.grid.list.IndexOf(this.center.centeredObject);
			if (num < this.grid.list.Count - 1)
			{
				this.center.CenterOn(this.grid.list[num + 1].transform);
			}
		}
	}
}
