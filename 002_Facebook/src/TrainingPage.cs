/*
 * Builds and drives the unit-training menu. LoadItems creates one menu item per unit code of the
 * player's country and parents it into the soldier, armor or support grid by category. curCategory
 * is the category asked for and bindCategory the one on screen; Update redraws the title, grid and
 * training slots only when they differ. Messenger events start or cancel training, refresh the
 * title, or reset bindCategory so the next frame rebuilds everything. Training requests pass three
 * checks in order: unit unlocked, free capacity, enough currency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrainingPage : MonoBehaviour
{
	public GameObject sourceTrainingItem;
	public UIScrollView scrollView;
	public UIGrid soldierGrid;
	public UIGrid armorGrid;
	public UIGrid supportGrid;
	public UILabel label_title;
	public UILabel label_trainHint;
	public GameObject rightBtn;
	public GameObject leftBtn;
	
	public AlreadyTrainingItem[] alreadyItems;
	public UITable trainedTable;
	public UILabel label_trainedUnit;
	
	/// <summary>
	/// Length of the training list for the bound category, which can exceed the number of
	/// alreadyItems slots. UpdateTrainHint reads it to pick a hint text.
	/// </summary>
	private int activeTrainedCnt = 0;
	
	private List<TrainingMenuItem> menuItemList = new List<TrainingMenuItem>();
	
	/// <summary>
	/// None means no category has been asked for yet. Start uses that to apply the SOLDIERS default
	/// only if ShowCategory was not called first.
	/// </summary>
	private ArmyCategory curCategory = ArmyCategory.None;
	
	private string preFucosSoldier;
	private string preFucosArmor;
	private string preFucosSupport;
	/// <summary>
	/// Category the screen currently shows. Setting it to None forces Update to redraw on the next
	/// frame.
	/// </summary>
	private ArmyCategory bindCategory = ArmyCategory.None;
	/// <summary>
	/// Unit code from the latest TryToTrainUnit call that got past the empty check.
	/// UseDiamondUpgradeInstead reads it later, when the alert's callback fires.
	/// </summary>
	private string focusUnit;
	
	void Awake()
	{
		// Handlers are removed in OnDestroy with new delegates. Delegates with the same target and
		// method compare equal, so those removals match these registrations.
		Messenger<string>.AddListener("TryToTrainUnit", new Callback<string>(TryToTrainUnit));
		Messenger<string>.AddListener("ReduceTrainingUnit", new Callback<string>(this.OnReduceTrainingUnit));
		Messenger.AddListener("PopulationUpdated", new Callback(this.UpdateTitle));
		Messenger.AddListener("PurchasePushUnit", new Callback(OnPurchasePushUnit));
	}

	// Use this for initialization
	void Start ()
	{
		this.LoadItems();
		
		if (this.curCategory == ArmyCategory.None)
		{
			this.ShowCategory(ArmyCategory.SOLDIERS);
		}
		
		// Waits 0.5 seconds of scaled game time before repositioning the tables and grids a second
		// time.
		StartCoroutine(RepositionAll());
	}
	
	void Update()
	{
		// Comparing the two fields means a ShowCategory call for the category already shown does
		// no redraw.
		if (this.bindCategory != this.curCategory)
		{
			this.bindCategory = this.curCategory;
			
			this.UpdateTitle();
			
			this.UpdateGrid();
		}
	}
	
	void OnDestroy()
	{
		Messenger<string>.RemoveListener("TryToTrainUnit", new Callback<string>(TryToTrainUnit));
		Messenger<string>.RemoveListener("ReduceTrainingUnit", new Callback<string>(this.OnReduceTrainingUnit));
		Messenger.RemoveListener("PopulationUpdated", new Callback(this.UpdateTitle));
		Messenger.RemoveListener("PurchasePushUnit", new Callback(OnPurchasePushUnit));
	}
	
	void OnDisable()
	{
		if (TrainingCamp.Inst.NeedRequestUpdate())
		{
			TrainingCamp.Inst.RequestUpdate();
		}
	}
	
	
	
	IEnumerator RepositionAll()
	{
		yield return new WaitForSeconds(0.5f);
		trainedTable.Reposition();
		soldierGrid.Reposition();
		armorGrid.Reposition();
		supportGrid.Reposition();
	}
	
	private void LoadItems()
	{
		menuItemList.Clear();
		
		// 车间根据所属国家来显示
		Country country = GlobalStateKeeper.Instance.PlayerCountry;
		List<string> unitList = BasicAttrManager.instance.GetCodeList(country);

		int idx = 0;
		foreach (string unitCode in unitList)
		{
			UnitInitAttr unitAttr = BasicAttrManager.instance.GetUnitInitAttr(unitCode);
			if (unitAttr == null)
			{
				continue;
			}
			
			
		
			GameObject item = Instantiate(sourceTrainingItem) as GameObject;
			item.SetActive(true);
			// The zero-padded index keeps the grid's name-sorted order equal to unitList order.
			// For example, index 3 and code X give the name "0003X". Codes without attributes are
			// skipped before idx grows, so the numbering has no gaps.
			item.name = idx.ToString("0000") + unitCode;		// 添加前缀为了grid的排序
			idx++;
			// An item whose category is none of these three gets no grid parent but is still added
			// to menuItemList.
			switch (unitAttr.category)
			{
			case ArmyCategory.SOLDIERS:
				item.transform.parent = soldierGrid.transform;
				break;
			case ArmyCategory.ARMOR:
				item.transform.parent = armorGrid.transform;
				break;
			case ArmyCategory.AIRFORCE:
				item.transform.parent = supportGrid.transform;
				break;
			}
			// Reparenting keeps the world scale and so changes the local scale; this line resets
			// it.
			item.transform.localScale = Vector3.one;
			TrainingMenuItem menuItem = item.GetComponent<TrainingMenuItem>();
			menuItem.BindUnit(unitCode);
			this.menuItemList.Add(menuItem);
		}
		
		this.UpdatePushUnitState();
		
		// 刷新
		this.soldierGrid.Reposition();
		this.armorGrid.Reposition();
		this.supportGrid.Reposition();
	
		NGUITools.MarkParentAsChanged(this.gameObject);
	}
	
	public void ShowCategory(ArmyCategory _category = ArmyCategory.SOLDIERS)
	{
		this.curCategory = _category;
		// Before the first Update has bound a category, only curCategory is stored. After that,
		// Update runs at once so the switch shows in the same frame.
		if (this.bindCategory != ArmyCategory.None)
		{
			this.Update();
		}
		
	}
	
	private void MoveRight()
	{
		// Cycles SOLDIERS, ARMOR, AIRFORCE and back to SOLDIERS; MoveLeft goes the other way. From
		// None, neither one does anything.
		switch (this.curCategory)
		{
		case ArmyCategory.SOLDIERS:
			this.ShowCategory(ArmyCategory.ARMOR);
			break;
		case ArmyCategory.ARMOR:
			this.ShowCategory(ArmyCategory.AIRFORCE);
			break;
		case ArmyCategory.AIRFORCE:
			this.ShowCategory(ArmyCategory.SOLDIERS);
			break;
		}
	}
	
	private void MoveLeft()
	{
		switch (this.curCategory)
		{
		case ArmyCategory.SOLDIERS:
			this.ShowCategory(ArmyCategory.AIRFORCE);
			break;
		case ArmyCategory.ARMOR:
			this.ShowCategory(ArmyCategory.SOLDIERS);
			break;
		case ArmyCategory.AIRFORCE:
			this.ShowCategory(ArmyCategory.ARMOR);
			break;
		}
	}
	
	private void TryToTrainUnit(string _unitCode)
	{
		if (string.IsNullOrEmpty(_unitCode))
		{
			return;
		}
		
		this.focusUnit = _unitCode;
		// 检查兵种是否开启
		ArmySaveData saveData = ArmyManager.Inst.GetArmySaveData(_unitCode);
		if (saveData.Possess == ArmyPossess.Close)
		{
			// 未开启
			// 显示未开启的提示
			UnitPossessCondition possessCond = ArmyManager.Inst.GetPossessCondition(_unitCode);
			int lvMajor = possessCond.GetMajorWorkshopLevel();
			ArmyCategory cate = BasicAttrManager.instance.GetUnitCategory(_unitCode);
			WorkshopType wtypeMajor = Workshop.GetUnitMajorRelativeWorkshop(cate);
			string txt = MonoSingleton<LanguageManager>.inst.GetText("FactoryLevelRequire", 
			                                                          lvMajor, 
			                                                          MonoSingleton<LanguageManager>.inst.GetText(wtypeMajor.ToString()));
			TxtMsgPage.PopTxtMsg(txt);
			return;
		}
		
		UnitInitAttr unitAttr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
		int cntCapacity = TrainingCamp.Inst.GetMaxPopu(unitAttr.category);
		int cntExist = TrainingCamp.Inst.GetExistPopu(unitAttr.category);
		// Free room must cover the unit's population cost. For example, capacity 10, existing 8
		// and popu 3 give 2 < 3, so the request is refused.
		if (cntCapacity - cntExist < unitAttr.popu)
		{
			// 停车位不够了
			// 显示车位已满
			string txt = MonoSingleton<LanguageManager>.inst.GetText("Factory capacity not enough");
			TxtMsgPage.PopTxtMsg(txt);
			return;
		}
		// 检查资源是否足够
		UnitLevelInfo levelInfo = UnitLevelManager.Inst.GetUnitLevelInfo(_unitCode);
		UnitTrainingCost cost = BasicAttrManager.instance.GetUnitTrainingCost(_unitCode, levelInfo.Level);
		// A positive lack is the shortfall. For example, cost 500 against a balance of 300 gives
		// 200, which is then converted and compared with the other currency.
		int lack = cost.gold - Player.Instance.Silver;			// 金币是量比较大的货币
		if (lack > 0)
		{
			// 显示资源不足
			int cost_diamond = Util.GoldToDiamond(lack);
			if (Player.Instance.Gold < cost_diamond)
			{
				Singleton<AlertFor>.inst.AlertForMissingDiamond();
			}
			else
			{
				// Reached only when the converted amount is affordable; the alert gets
				// UseDiamondUpgradeInstead as its callback.
				Singleton<AlertFor>.inst.AlertForMissingResource(lack, 0, UseDiamondUpgradeInstead);
			}
			return;
		}
		
		// 成功训练
		TrainingCamp.Inst.Training(_unitCode);
		this.UpdateTrainingUnitState();
	}
	
	private void UseDiamondUpgradeInstead()
	{
		// Uses the stored focusUnit rather than an argument, because the alert callback takes no
		// parameters.
		UnitLevelInfo info = UnitLevelManager.Inst.GetUnitLevelInfo(focusUnit);
		if (info != null)
		{
			TrainingCamp.Inst.Training(focusUnit);
			UpdateTrainingUnitState();
		}
	}
	
	private void OnReduceTrainingUnit(string _unitCode)
	{
		bool result = TrainingCamp.Inst.ReduceTraining(_unitCode);
		// The slots are refreshed only when TrainingCamp reports that an entry was actually
		// removed.
		if (result)
		{
			this.UpdateTrainingUnitState();
		}
	}
	
	
	private void UpdateTrainingUnitState()
	{
		// 列出建造列表
		
		List<string> listCode = new List<string>();
		List<TrainingInfo> list = TrainingCamp.Inst.GetTrainingList(this.bindCategory);
		foreach (TrainingInfo item in list)
		{
			listCode.Add(item.UnitCode);
		}
		
		this.activeTrainedCnt = listCode.Count;
		
		
		int i = 0;
		
		// Fills slots in list order. With 5 slots and 3 units, slots 0–2 are shown and the second
		// loop hides slots 3–4. With 7 units, only 5 are shown.
		for (i = 0; i < listCode.Count; i++)
		{
			if (i < this.alreadyItems.Length)
			{
				this.alreadyItems[i].Hide(false);
				this.alreadyItems[i].BindUnit(listCode[i]);
			}
		}
		
		for ( ; i < this.alreadyItems.Length; i++)
		{
			this.alreadyItems[i].Hide(true);
		}
		this.trainedTable.Reposition();
		
		
		
		
		this.UpdateTrainHint();
	}
	
	private void OnPurchasePushUnit()
	{
		// 弹出特殊兵种的状态监听
		this.bindCategory = ArmyCategory.None;
	}
	
	private void UpdateGrid()
	{
		GameObject gridTarget = null, gridOther1 = null, gridOther2 = null;
		
		switch (this.bindCategory)
		{
		case ArmyCategory.SOLDIERS:
			gridTarget = this.soldierGrid.gameObject;
			gridOther1 = this.armorGrid.gameObject;
			gridOther2 = this.supportGrid.gameObject;
			break;
		case ArmyCategory.ARMOR:
			gridTarget = this.armorGrid.gameObject;
			gridOther1 = this.soldierGrid.gameObject;
			gridOther2 = this.supportGrid.gameObject;
			break;
		case ArmyCategory.AIRFORCE:
			gridTarget = this.supportGrid.gameObject;
			gridOther1 = this.armorGrid.gameObject;
			gridOther2 = this.soldierGrid.gameObject;
			break;
		}
		
		if ( ! gridTarget.activeSelf)
		{
			gridTarget.SetActive(true);
		}
		gridOther1.SetActive(false);
		gridOther2.SetActive(false);
		
		
		this.UpdatePushUnitState();
		
		this.UpdateTrainingUnitState();
		
		gridTarget.GetComponent<UIGrid>().Reposition();
		
		// Moving by the negated local position brings the scroll view back to its local origin, so
		// each category starts scrolled to the top.
		this.scrollView.MoveRelative(-this.scrollView.transform.localPosition);
	}
	
	private void UpdateTitle()
	{
		string type = MonoSingleton<LanguageManager>.inst.GetText(this.bindCategory.ToString());
		this.label_title.text = MonoSingleton<LanguageManager>.inst.GetText("Train", type.ToUpper());
		// Appends the occupancy as "(existing/max)", for example "(8/10)". The PopulationUpdated
		// message also runs this method.
		this.label_title.text += "(" + TrainingCamp.Inst.GetExistPopu(this.bindCategory) + "/" + TrainingCamp.Inst.GetMaxPopu(this.bindCategory) + ")";
	}
	
	private void UpdateTrainHint()
	{
		// Three outcomes: with units in training, the trained-unit label shows. Otherwise the hint
		// either names the category, if any unit in it is open, or names the city tied to the
		// category's main workshop.
		if (this.activeTrainedCnt == 0)
		{
			this.label_trainedUnit.text = string.Empty;
			int actived = ArmyManager.Inst.GetAllOpenUnitNum(this.bindCategory);
			if (actived > 0)
			{
				string type = MonoSingleton<LanguageManager>.inst.GetText(this.bindCategory.ToString());
				this.label_trainHint.text = MonoSingleton<LanguageManager>.inst.GetText("TrainHint1", type);
			}
			else
			{
				WorkshopType wtype = Workshop.GetUnitMajorRelativeWorkshop(this.bindCategory);
				CityType ctype = DataUtil.WorkshopTypeToCity(wtype);
				string strtype = MonoSingleton<LanguageManager>.inst.GetText(ctype.ToString());
				this.label_trainHint.text = MonoSingleton<LanguageManager>.inst.GetText("TrainHint2", strtype);
			}
		}
		else
		{
			this.label_trainHint.text = string.Empty;
			string type = MonoSingleton<LanguageManager>.inst.GetText(this.bindCategory.ToString());
			this.label_trainedUnit.text = MonoSingleton<LanguageManager>.inst.GetText("TrainedUnit", type);
		}
	}
	
	private void UpdatePushUnitState()
	{
		// 列出特殊兵种状态
		foreach (TrainingMenuItem menuItem in this.menuItemList)
		{
			bool isPushUnit = MonoSingleton<PushUnitManager>.inst.IsPushUnit(menuItem.UnitCode);
			// Only push units are shown or hidden here, by their open state; every other item
			// keeps its current active state.
			if (isPushUnit)
			{
				bool isOpen = ArmyManager.Inst.GetArmyPossess(menuItem.UnitCode) == ArmyPossess.Open;
				menuItem.gameObject.SetActive(isOpen);
			}
		}
	}
}
