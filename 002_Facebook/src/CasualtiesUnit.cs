/*
 * Fills one casualty row: the unit code names the sprite, count and localized level become label
 * text, and sun is active only when PushUnitManager lists that unit code.
 */
using UnityEngine;

public class CasualtiesUnit : MonoBehaviour {
	
	public UISprite spr_army;
	public UILabel lb_count;
	public UILabel lb_level;
	
	public GameObject sun;//推送背景图片
	
	
	public void Init(string unitCode , int count){

		spr_army.spriteName = unitCode;
		
		lb_count.text = count +string.Empty;

		

		
		lb_level.text = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + UnitLevelManager.Inst.GetUnitLevel(unitCode);

		
		
		NGUITools.SetActive(sun, MonoSingleton<PushUnitManager>.inst.unitCodes.Contains(unitCode));
		
	}
	
}
