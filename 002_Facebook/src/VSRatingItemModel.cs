/*
 * One row of the rating table. It holds the medal name and sprite, a background tint, the credit
 * range as text, and a flag marking the player's own tier. Each value sits in a bindable Property,
 * so the bound row view reflects updates.
 */
using UnityEngine;
using EZData;

public class VSRatingItemModel : Context {
					private readonly Property<string> _privateMedalNameProperty = new Property<string>();
public Property<string> MedalNameProperty { get { return _privateMedalNameProperty; } }
public string MedalName { get { return MedalNameProperty.GetValue(); } set { MedalNameProperty.SetValue(value); } }
private readonly Property<string> _privateSpriteNameProperty = new Property<string>();
public Property<string> SpriteNameProperty { get { return _privateSpriteNameProperty; } }
public string SpriteName { get { return SpriteNameProperty.GetValue(); } set { SpriteNameProperty.SetValue(value); } }
private readonly Property<Color> _privateBackgroundColorProperty = new Property<Color>();
public Property<Color> BackgroundColorProperty { get { return _privateBackgroundColorProperty; } }
public Color BackgroundColor { get { return BackgroundColorProperty.GetValue(); } set { BackgroundColorProperty.SetValue(value); } }
/// <summary>
/// Min and max are strings and may carry NGUI colour tags; VSRatingPageLogic writes the open-ended
/// top tier that way.
/// </summary>
private readonly Property<string> _privateMinValueProperty = new Property<string>();
public Property<string> MinValueProperty { get { return _privateMinValueProperty; } }
public string MinValue { get { return MinValueProperty.GetValue(); } set { MinValueProperty.SetValue(value); } }
private readonly Property<string> _privateMaxValueProperty = new Property<string>();
public Property<string> MaxValueProperty { get { return _privateMaxValueProperty; } }
public string MaxValue { get { return MaxValueProperty.GetValue(); } set { MaxValueProperty.SetValue(value); } }
/// <summary>
/// VSRatingPageLogic sets this to true only for the tier whose range contains the player's rank
/// credit.
/// </summary>
private readonly Property<bool> _privateIsCurrentLevelProperty = new Property<bool>();
public Property<bool> IsCurrentLevelProperty { get { return _privateIsCurrentLevelProperty; } }
public bool IsCurrentLevel { get { return IsCurrentLevelProperty.GetValue(); } set { IsCurrentLevelProperty.SetValue(value); } }
}
