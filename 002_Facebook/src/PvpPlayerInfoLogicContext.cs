/*
 * Holds the display data for one player panel as bindable values. Each public value reads and
 * writes an EZData Property, so a view bound to this context can pick up changes. A Player
 * reference is kept alongside these values but is not bound.
 */
using UnityEngine;
using EZData;

public class PvpPlayerInfoLogicContext : Context {
					
					/// <summary>
					/// Only stores the player; every display value keeps its Property's initial
					/// value until it is set.
					/// </summary>
					public PvpPlayerInfoLogicContext(Player player)
					{
						Player = player;
					}
					
					private readonly Property<string> _privateAliasProperty = new Property<string>();
public Property<string> AliasProperty { get { return _privateAliasProperty; } }
public string Alias { get { return AliasProperty.GetValue(); } set { AliasProperty.SetValue(value); } }
/// <summary>
/// Level is stored as text, so the caller converts the number before setting it.
/// </summary>
private readonly Property<string> _privateLevelProperty = new Property<string>();
public Property<string> LevelProperty { get { return _privateLevelProperty; } }
public string Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }
private readonly Property<string> _privateMedalNameProperty = new Property<string>();
public Property<string> MedalNameProperty { get { return _privateMedalNameProperty; } }
public string MedalName { get { return MedalNameProperty.GetValue(); } set { MedalNameProperty.SetValue(value); } }
private readonly Property<int> _privateRankCreditProperty = new Property<int>();
public Property<int> RankCreditProperty { get { return _privateRankCreditProperty; } }
public int RankCredit { get { return RankCreditProperty.GetValue(); } set { RankCreditProperty.SetValue(value); } }
private readonly Property<string> _privateCountryProperty = new Property<string>();
public Property<string> CountryProperty { get { return _privateCountryProperty; } }
public string Country { get { return CountryProperty.GetValue(); } set { CountryProperty.SetValue(value); } }
/// <summary>
/// This is a plain auto-property with no Property behind it, unlike the bindable values above.
/// </summary>
public Player Player { get; set; }
}
