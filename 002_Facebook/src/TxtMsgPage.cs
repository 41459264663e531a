/*
 * Shows a stack of fading text messages using parallel per-slot arrays, where index 0 is the
 * newest. PopMsg shifts every array down one slot, dropping the last one, then writes the new
 * message at 0 with optional fade-in, sustain, fade-out and colour overrides. Update moves each
 * active slot's alpha through the fade-in, hold and fade-out phases, then hides the slot. The
 * static PopTxtMsg routes calls to the single instance and logs any failure.
 */
using UnityEngine;
using System.Collections;

public class TxtMsgPage : MonoBehaviour
{
	static float FADEIN = 0.1f;
	static float FADEOUT = 1.5f;
	static float SUSTAIN = 5.5f;
	static Color COLOR = Color.red;
	
	public UILabel[] msg;
	private string[] txt;
	private float[] txtTime;
	private float[] txtAlpha;
	private int totalCnt;
	private int activeCnt;
	
	
	private float[] fadein;
	private float[] fadeout;
	private float[] sustain;
	private Color[] color;
	
	private float[] fadeinStep;
	private float[] fadeoutStep;
		
	static TxtMsgPage _inst = null;
	
	void Awake()
	{
		totalCnt = msg.Length;
		txt = new string[totalCnt];
		txtTime = new float[totalCnt];
		txtAlpha = new float[totalCnt];
		
		fadein = new float[totalCnt];
		fadeout = new float[totalCnt];
		sustain = new float[totalCnt];
		fadeinStep = new float[totalCnt];
		fadeoutStep = new float[totalCnt];
		
		color = new Color[totalCnt];
		
		for (int i = 0; i < totalCnt; i++)
		{
			txtAlpha[i] = 0;
			
			fadein[i] = FADEIN;
			fadeout[i] = FADEOUT;
			sustain[i] = SUSTAIN;
			// The step is alpha gained per second. For example, a 0.1-second fade-in gives 10, so
			// alpha reaches 1 after 0.1 seconds.
			fadeinStep[i] = 1.0f / fadein[i];
			fadeoutStep[i] = 1.0f / fadeout[i];
			
			color[i] = COLOR;
			color[i].a = 0;
			msg[i].color = color[i];
			msg[i].gameObject.SetActive(false);
		}
		
		activeCnt = 0;
		
		_inst = this;
	}
	
	void OnDestroy()
	{
		_inst = null;
	}
	
	public static void PopTxtMsg(string _txtMsg, Hashtable _args = null)
	{
		if (_inst != null)
		{
			// The Hashtable values are unboxed with casts, so a value of the wrong boxed type
			// throws. For example, an int 2 for "fadein" throws, and the error is logged here.
			try
			{
				_inst.PopMsg(_txtMsg, _args);
			}
			catch
			{
				MyDebug.Debug.LogError("PopTxtMsg error check args!");
			}
		}
		else
		{
			MyDebug.Debug.LogError("Need a TxtMsgPage instance in the scene!");
		}
	}
	
	private void PopMsg(string _txt, Hashtable _args)
	{
		
		activeCnt++;
		// activeCnt is capped at the slot count, because the oldest message falls off the end once
		// every slot is in use.
		if (activeCnt > totalCnt)
		{
			activeCnt = totalCnt;
		}
		
		for (int i = totalCnt - 1; i > 0; i--)
		{
			txt[i] = txt[i - 1];
			txtTime[i] = txtTime[i - 1];
			txtAlpha[i] = txtAlpha[i - 1];
			fadein[i] = fadein[i - 1];
			fadeout[i] = fadeout[i - 1];
			sustain[i] = sustain[i - 1];
			fadeinStep[i] = fadeinStep[i - 1];
			fadeoutStep[i] = fadeoutStep[i - 1];
			color[i] = color[i - 1];
		}
		
		txt[0] = _txt;
		txtTime[0] = Time.time;
		txtAlpha[0] = 0;
		if (_args == null)
		{
			_args = new Hashtable();
		}
		
		if (_args.Contains("fadein"))
		{
			fadein[0] = (float)_args["fadein"];
		}
		else
		{
			fadein[0] = FADEIN;
		}
		
		if (_args.Contains("fadeout"))
		{
			fadeout[0] = (float)_args["fadeout"];
		}
		else
		{
			fadeout[0] = FADEOUT;
		}
		
		if (_args.Contains("sustain"))
		{
			sustain[0] = (float)_args["sustain"];
		}
		else
		{
			sustain[0] = SUSTAIN;
		}
		
		if (_args.Contains("color"))
		{
			color[0] = (Color)_args["color"];
		}
		else
		{
			color[0] = COLOR;
		}
		
		
		fadein[0] = (fadein[0] < 0)? 0 : fadein[0];
		fadeout[0] = (fadeout[0] < 0)? 0 : fadeout[0];
		
		// A zero duration gives a very large step, so the fade finishes within one frame. Negative
		// durations were clamped to zero just above.
		fadeinStep[0] = (fadein[0] == 0)? 999999 : 1.0f / fadein[0];
		fadeoutStep[0] = (fadeout[0] == 0)? 999999 : 1.0f / fadeout[0];
		
		
		for (int i = 0; i < activeCnt; i++)
		{
			msg[i].text = txt[i];
			msg[i].gameObject.SetActive(true);
		}
	}
	
	
	
	void Update()
	{
		// Messages expire oldest first, so decrementing activeCnt drops the last slot. A newer
		// message that ends early is hidden, and its slot is freed once older ones expire.
		int n = activeCnt;
		for (int i = 0; i < n; i++)
		{
			float time = Time.time - txtTime[i];
			if (time < fadein[i])
			{
				txtAlpha[i] += Time.deltaTime * fadeinStep[i];
			}
			else if (time < fadein[i] + sustain[i])
			{
				txtAlpha[i] = 1;
			}
			else
			{
				txtAlpha[i] -= Time.deltaTime * fadeoutStep[i];
				if (time > fadein[i] + sustain[i] + fadeout[i])
				{
					txtAlpha[i] = 0;
					msg[i].gameObject.SetActive(false);
					if (i == activeCnt - 1)
					{
						activeCnt--;
					}
				}
			}
			
			color[i].a = txtAlpha[i];
			msg[i].color = color[i];
		}
	}
}
