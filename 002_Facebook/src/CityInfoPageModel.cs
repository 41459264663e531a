/*
 * View model for the city info page. Each value lives in an EZData Property, which is exposed in
 * two ways: as the Property object, for binding, and as a plain get/set wrapper that reads and
 * writes that same Property. The two collections are readonly, so bindings always see the same
 * instances, and CityInfoPageLogic fills them in place.
 */
using UnityEngine;
using EZData;

public class CityInfoPageModel : Context
{
	private readonly Property<string> _privateTitleTextProperty = new Property<string>();

	public Property<string> TitleTextProperty
	{
		get { return this._privateTitleTextProperty; }
	}

	/// <summary>
	/// CityInfoPageLogic stores the localized text for the city type here. SpriteName gets the raw
	/// enum name.
	/// </summary>
	public string TitleText
	{
		get { return this.TitleTextProperty.GetValue(); }
		set { this.TitleTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSpriteNameProperty = new Property<string>();

	public Property<string> SpriteNameProperty
	{
		get { return this._privateSpriteNameProperty; }
	}

	public string SpriteName
	{
		get { return this.SpriteNameProperty.GetValue(); }
		set { this.SpriteNameProperty.SetValue(value); }
	}

	private readonly Property<int> _privateLevelProperty = new Property<int>();

	public Property<int> LevelProperty
	{
		get { return this._privateLevelProperty; }
	}

	public int Level
	{
		get { return this.LevelProperty.GetValue(); }
		set { this.LevelProperty.SetValue(value); }
	}

	private readonly Property<int> _privatePopulationProperty = new Property<int>();

	public Property<int> PopulationProperty
	{
		get { return this._privatePopulationProperty; }
	}

	/// <summary>
	/// Taken from the workshop's Popu. This value is not updated when no workshop is found.
	/// </summary>
	public int Population
	{
		get { return this.PopulationProperty.GetValue(); }
		set { this.PopulationProperty.SetValue(value); }
	}

	private readonly Property<string> _privateCityInfoProperty = new Property<string>();

	public Property<string> CityInfoProperty
	{
		get { return this._privateCityInfoProperty; }
	}

	public string CityInfo
	{
		get { return this.CityInfoProperty.GetValue(); }
		set { this.CityInfoProperty.SetValue(value); }
	}
	
	/// <summary>
	/// Rows are grown but never removed. Rows that are not used are hidden through each row's
	/// Visiby flag.
	/// </summary>
	private readonly EZData.Collection<UnitItemModel> _privateCityTable = new EZData.Collection<UnitItemModel>(false);

	public EZData.Collection<UnitItemModel> CityTable
	{
		get { return this._privateCityTable; }
	}

	private readonly Property<bool> _privateShowTableProperty = new Property<bool>();

	public Property<bool> ShowTableProperty
	{
		get { return this._privateShowTableProperty; }
	}

	/// <summary>
	/// CityInfoPageLogic sets this to false when there is no training list for the workshop.
	/// </summary>
	public bool ShowTable
	{
		get { return this.ShowTableProperty.GetValue(); }
		set { this.ShowTableProperty.SetValue(value); }
	}

	/// <summary>
	/// Filled by ConstructionDisplayAttrItemContext.UpdateDisplayAttr for the current workshop and
	/// city.
	/// </summary>
	private readonly EZData.Collection<ConstructionDisplayAttrItemContext> _privateDisplayAttr = new EZData.Collection<ConstructionDisplayAttrItemContext>(false);
	public EZData.Collection<ConstructionDisplayAttrItemContext> DisplayAttr
	{
		get { return this._privateDisplayAttr; }
	}
}
