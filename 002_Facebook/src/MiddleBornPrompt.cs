/*
 * Shows or hides the capture prompt, and while it flickers, fades the alpha of its box and label
 * between 0 and 1. UpdateState ignores repeats of the current state, so the point can call it
 * every frame. Update does the fading.
 */
using UnityEngine;

public class MiddleBornPrompt : MonoBehaviour
{
	/// <summary>
    /// 进贡区底色（白）、框（白）、文字（白）
    /// </summary>
	public PackedSprite ps;
	public UILabel text;

	private PromptState mState;
	private Color boxColor;
	private Color txtColor;
	private float alpha;
	
	private FlickerState fState = FlickerState.None;

	private Transform mTrans;

    /// 闪动方向：淡出或淡入
	enum FlickerState
	{
		None,
		In,
		Out
	}

	void Awake()
	{
		// The starting colours are kept so that later only their alpha changes.
		boxColor = ps.color;

		txtColor = text.color;

		mTrans = transform;
		UpdateState(PromptState.Hide);
	}

	public void UpdateState(PromptState _state)
	{
		// 0 static(aplha成1)
		// 1 flicker (aplha在FlickerState的in&out之间跳)
		// 2 hide

		if (mState == _state)
		{
			return;
		}

		mState = _state;

		if (_state == PromptState.Hide)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			if (_state == PromptState.Static)
			{
				alpha = 1;
				ApplyColor();
			}
			else if (_state == PromptState.Flicker)
			{
				// Flicker starts fully visible and fades out first. At 1 per second, a full
				// out-and-in cycle takes two seconds.
				fState = FlickerState.Out;
				alpha = 1;
			}
		}
	}

	private void ApplyColor()
	{
		boxColor.a = alpha;
		txtColor.a = alpha;
		ps.SetColor(boxColor);
		text.color = txtColor;
	}

    /// 让进贡区“进贡”提示框闪烁
	void Update()
	{
		if(mState == PromptState.Flicker)
		{
			// as On Screen Optimization
			if(fState == FlickerState.In)
			{
				alpha += Time.deltaTime * 1;
				if(alpha >= 1f)
				{
					alpha = 1;
					fState = FlickerState.Out;
				}
				// Alpha keeps advancing while off screen; only the colour write is skipped when
				// IsPointVisable with 50 reports the position unseen.
				if (ScreenInformation.BattlefieldScreen.IsPointVisable(mTrans.position, 50f))
				{
					ApplyColor();
				}
			}else if(fState == FlickerState.Out)
			{
				alpha -= Time.deltaTime * 1;
				if(alpha <= 0)
				{
					alpha = 0;
					fState = FlickerState.In;
				}
				if (ScreenInformation.BattlefieldScreen.IsPointVisable(mTrans.position, 50f))
				{
					ApplyColor();
				}
			}
		}
	}
}
