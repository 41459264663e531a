/*
 * Fills a data-bound city info page from a city type and a city name. Awake creates the
 * CityInfoPageModel and binds it to the NguiRootContext, so Awake must have run before
 * InitCityInfoPage. If no NguiRootContext is found, root stays null. InitCityInfoPage maps the
 * city type to a workshop type and reads that workshop's level, population and training list. It
 * then resizes the reusable unit table and refreshes the attribute list.
 */
using UnityEngine;
using System.Collections.Generic;
using MyDebug;
using EZData;

public class CityInfoPageLogic : MonoSingleton<CityInfoPageLogic>
{
	public NguiRootContext View;
    private CityInfoPageModel root;
	

	void Awake()
	{
        if (View == null)
        {
            View = gameObject.GetComponent<NguiRootContext>();
        }

		if (View == null)
		{
			MyDebug.Debug.LogError("View is null");
			return;
		}

        root = new CityInfoPageModel();
		View.SetContext(root);
	}

    public void InitCityInfoPage(CityType cityType, string cityName)
    {
        List<TrainingInfo> tInfo = null;

        root.TitleText = LanguageManager.inst.GetText(cityType.ToString());
        root.SpriteName = cityType.ToString();
        root.ShowTable = true;

        // Home, ArmorFactory and PlaneFactory map to workshops. Any other city type keeps None,
        // and None is still passed to both lookups below.
        WorkshopType workshopType = WorkshopType.None;
        if(cityType == CityType.Home)
        {
            workshopType = WorkshopType.Headquarter;
        }
        if (cityType == CityType.ArmorFactory)
        {
            workshopType = WorkshopType.Armor;
        }
        if (cityType == CityType.PlaneFactory)
        {
            workshopType = WorkshopType.Airforce;
        }

        Workshop workshop = Workshop.GetWorkShopInst(workshopType);
        tInfo = TrainingCamp.Inst.GetTrainingList(workshopType);       
        
        // With no workshop, Level and Population keep the values left by the previous call.
        if(workshop != null)
        {         
            root.Level = workshop.Level;
            root.Population = workshop.Popu;
           
        }

        root.CityInfo = LanguageManager.inst.GetText(cityName + "Info");

        if (tInfo == null)
        {
            root.ShowTable = false;
        }
        else
        {
            root.ShowTable = true;
            // Table rows are reused across calls and only ever added. If the table has 2 rows and
            // the list has 5 entries, 3 rows are added. If the table has 5 rows and the list has
            // 3, the count is negative, nothing is added, and rows 3 and 4 are hidden below.
            int delta = root.CityTable.Count;
            //创建足够数量的Model
            for (int i = 0; i < tInfo.Count - delta; i++)
            {               
                UnitItemModel model = new UnitItemModel();
                root.CityTable.Add(model);
            }

            for (int i = 0; i < tInfo.Count; i++)
            {
                UnitItemModel model = root.CityTable.GetItem(i);
                model.UnitCode = tInfo[i].UnitCode;
                model.Label = tInfo[i].Quantity.ToString();
                model.Visiby = true;
            }

            // Hides the leftover rows from earlier, longer lists instead of removing them.
            for (int i = tInfo.Count; i < root.CityTable.Count; i++)
            {
                UnitItemModel model = root.CityTable.GetItem(i);
                model.Visiby = false;
            }

            // Reposition runs after the visibility changes, so hidden rows do not leave gaps.
            root.CityTable.Reposition();
        }

        ConstructionDisplayAttrItemContext.UpdateDisplayAttr(root.DisplayAttr, workshopType, cityType, cityName, false);
    }

	public override void Release()
	{
	}
}
