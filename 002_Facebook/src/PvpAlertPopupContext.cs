/*
 * Bindable context for the PvP entry popup: message text, cost value, button title and the colour
 * of the cost text. PvpAlertPopupLogic sets every value in Init, and the view reads them through
 * the Property getters. Each plain accessor reads or writes the matching Property.
 */
using UnityEngine;
using EZData;

public class PvpAlertPopupContext : Context {
	private readonly Property<string> _privateMessageProperty = new Property<string>();

	private readonly Property<string> _privateCostValProperty = new Property<string>();

	private readonly Property<string> _privateButtonTitleProperty = new Property<string>();

	/// <summary>
	/// Set to red when the player cannot afford the cost and black otherwise.
	/// </summary>
	private readonly Property<Color> _privateTextColorProperty = new Property<Color>();

	public Property<string>
		MessageProperty
	{
		get { return this._privateMessageProperty; }
	}
	public string Message
	{
		get { return this.MessageProperty.GetValue(); }
		set { this.MessageProperty.SetValue(value); }
	}
	public Property<string>
		CostValProperty
	{
		get { return this._privateCostValProperty; }
	}
	public string CostVal
	{
		get { return this.CostValProperty.GetValue(); }
		set { this.CostValProperty.SetValue(value); }
	}
	public Property<string>
		ButtonTitleProperty
	{
		get { return this._privateButtonTitleProperty; }
	}
	public string ButtonTitle
	{
		get { return this.ButtonTitleProperty.GetValue(); }
		set { this.ButtonTitleProperty.SetValue(value); }
	}
	public Property<Color>
		TextColorProperty
	{
		get { return this._privateTextColorProperty; }
	}
	public Color TextColor
	{
		get { return this.TextColorProperty.GetValue(); }
		set { this.TextColorProperty.SetValue(value); }
	}
}
