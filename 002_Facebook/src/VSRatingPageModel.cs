/*
 * Root context for the rating page. It holds a title, the bindable tier table, the iron and silver
 * bonus for the player's tier, a description text and a plain Player reference. Back calls the
 * page controller's first-mask click and then its profile click.
 */
using UnityEngine;
using EZData;
using MyDebug;

public class VSRatingPageModel : Context {
							/// <summary>
							/// This is not a bindable Property; VSRatingPageLogic sets it before
							/// binding the view.
							/// </summary>
							public Player Player { get; set; }
					private readonly Property<string> _privateTitleTextProperty = new Property<string>();
public Property<string> TitleTextProperty { get { return _privateTitleTextProperty; } }
public string TitleText { get { return TitleTextProperty.GetValue(); } set { TitleTextProperty.SetValue(value); } }
/// <summary>
/// VSRatingPageLogic appends the rows at Start; this model itself never fills the table.
/// </summary>
private readonly Collection<VSRatingItemModel> _privateVSRatingTable = new Collection<VSRatingItemModel>(false);
public Collection<VSRatingItemModel> VSRatingTable { get { return _privateVSRatingTable; } }
private readonly Property<int> _privateBonusSilverProperty = new Property<int>();
public Property<int> BonusSilverProperty { get { return _privateBonusSilverProperty; } }
public int BonusSilver { get { return BonusSilverProperty.GetValue(); } set { BonusSilverProperty.SetValue(value); } }
private readonly Property<int> _privateBonusIronProperty = new Property<int>();
public Property<int> BonusIronProperty { get { return _privateBonusIronProperty; } }
public int BonusIron { get { return BonusIronProperty.GetValue(); } set { BonusIronProperty.SetValue(value); } }
private readonly Property<string> _privateVSRatingDescProperty = new Property<string>();
public Property<string> VSRatingDescProperty { get { return _privateVSRatingDescProperty; } }
public string VSRatingDesc { get { return VSRatingDescProperty.GetValue(); } set { VSRatingDescProperty.SetValue(value); } }

	public void Back()
	{
		PageController.inst.ClickFirstMask();
		PageController.inst.ClickProfile ();
	}
}
