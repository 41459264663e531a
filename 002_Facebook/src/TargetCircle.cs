/*
 * Displays one to three target marker sprites stacked vertically at a point and animates them.
 * Showing grows their size from the current scale to full at 4 per second. Hiding shrinks them and
 * returns the object to the pool at zero. While shown, their alpha pulses between 1 and 0.2.
 * Update does nothing until SetCircleNum has set a count above zero.
 */
using UnityEngine;

public class TargetCircle : MonoBehaviour
{
	public PackedSprite[] tarSprs;
	private int num = 0;
	private bool isShowing = false;
	private bool isHide = true;
	private float scale = 1;
	private float alpha = 1;

	public void ShowAt(int _circleNum, Vector3 zeroPos)
	{
		Show();
		SetCircleNum(_circleNum, zeroPos);
	}

	void Show()
	{
		SetHide(false);
	}

	public void Hide()
	{
		SetHide(true);
	}

	void SetHide(bool _hide)
	{
		isHide = _hide;
	}

	public void SetCircleNum(int _circleNum, Vector3 zeroPos)
	{
		zeroPos = DataUtil.GetVisableZ(zeroPos);
		transform.position = zeroPos;
		num = _circleNum;

		// The first _circleNum sprites are activated, and the switch below places them and turns
		// off the rest: 10 units apart for two sprites, 20 for three.
		for(int i = 0; i < _circleNum; i++)
		{
			tarSprs[i].gameObject.SetActive(true);
		}

		switch(_circleNum)
		{
			case 1:
				tarSprs[0].transform.position = zeroPos;
				tarSprs[1].gameObject.SetActive(false);
				tarSprs[2].gameObject.SetActive(false);
				break;
			case 2:
				tarSprs[0].transform.position = zeroPos + new Vector3(0, 10, 0);
				tarSprs[1].transform.position = zeroPos + new Vector3(0, -10, 0);
				tarSprs[2].gameObject.SetActive(false);
				break;
			case 3:
				tarSprs[0].transform.position = zeroPos + new Vector3(0, 20, 0);
				tarSprs[1].transform.position = zeroPos;
				tarSprs[2].transform.position = zeroPos + new Vector3(0, -20, 0);
				break;
		}
	}

	void Update()
	{
		if(num <= 0) { return; }

		if(isHide)
		{
			if(scale > 0)
			{
				// At 4 per second a full shrink from 1 takes 0.25 s.
				scale -= Time.deltaTime * 4f;
				scale = (scale < 0) ? 0 : scale;

				for(int i = 0; i < num; i++)
				{
					tarSprs[i].SetSize(40f * scale, 20f * scale);
				}
			}
			else
			{
				ObjectPoolManager.destroyPooled(gameObject);
				return;
			}
		}
		else
		{
			if(scale < 1)
			{
				scale += Time.deltaTime * 4f;
				scale = (scale > 1) ? 1 : scale;

				for(int i = 0; i < num; i++)
				{
					tarSprs[i].SetSize(40f * scale, 20f * scale);
				}
			}
		}

		if(!isHide)
		{
			// isShowing false means fading down. Reaching 0.2 flips it to fading up at 1.5 per
			// second, and reaching 1 flips it back, so each half of the pulse takes about 0.53 s.
			if(!isShowing && alpha > 0.2f)
			{
				alpha -= Time.deltaTime * 1.5f;
				if(alpha < 0.2f)
				{
					alpha = 0.2f;
					isShowing = true;
				}

				for(int i = 0; i < num; i++)
				{					
					tarSprs[i].SetColor(new Color(1, 1, 1, alpha));
				}
			}
			else if(isShowing && alpha < 1f)
			{
				alpha += Time.deltaTime * 1.5f;
				if(alpha > 1f)
				{
					alpha = 1f;
					isShowing = false;
				}

				for(int i = 0; i < num; i++)
				{					
					tarSprs[i].SetColor(new Color(1, 1, 1, alpha));
				}
			}
		}
	}
}
