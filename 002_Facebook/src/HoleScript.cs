/*
 * Shows a pooled hole sprite at 0.8 alpha, holds it for standTime, fades it out over dieTime, then
 * returns it to the pool.
 */
using UnityEngine;

public class HoleScript : MonoBehaviour {
	private PackedSprite mySpr;
	private float dieTime = 3.0f;
	private float standTime = 5.0f;
	private float curDieTime = 0.0f;
	private float curStandTime = 0.0f;
	private float alpha;
	private Color col;

	private float lerpV = 0.0f;
	public void Init(float width, float height){
		curDieTime = dieTime;
		curStandTime = standTime;
		//position
		Vector3 tmpV = transform.position;
		tmpV.z = 50.0f;
		transform.position = tmpV;
		//size
		mySpr = gameObject.GetComponent<PackedSprite>();
		mySpr.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.8f));
		alpha = 0.8f;
		lerpV = 0.0f;
		mySpr.PlayAnim(Random.Range(0, 1));
		mySpr.SetSize(width, height);
		
		// Clears any SelfDestroy scheduled by an earlier Init on a reused object, so only the new
		// one fires, after 8 seconds.
		CancelInvoke();
		Invoke("SelfDestroy", dieTime + standTime);
	}
	
	void Update()
	{
		if(curStandTime >=0.0f){
			curStandTime -= Time.deltaTime;
		}else if(curDieTime >= 0.0f){
			
			curDieTime -= Time.deltaTime;
			// lerpV reaches 1 after dieTime seconds, so alpha falls from 0.8 to 0 over 3 seconds.
			lerpV += Time.deltaTime / dieTime;
			alpha = Mathf.Lerp(0.8f, 0.0f, lerpV);
			col = mySpr.Color;
			col.a = alpha;
			mySpr.Color = col;
		}
	}
	
	void SelfDestroy()
	{
		ObjectPoolManager.destroyPooled(this.gameObject);
	}
}
