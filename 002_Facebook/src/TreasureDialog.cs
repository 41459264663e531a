/*
 * A pop-up for a gold or iron resource. It is placed at a given position and shows storage
 * capacity, hourly production, a hint and a title, all through EZData bindable properties. Awake
 * stores the instance in a static field and deactivates the object. The static Pop method
 * reactivates it through that field and fills the values. A tap hides it again, except on the
 * frame it opened.
 */
using UnityEngine;

public class TreasureDialog : EZData.MonoBehaviourContext
{
	/// <summary>
	/// Set in Awake even though Awake then deactivates the object, so Pop can still reach the
	/// hidden dialog.
	/// </summary>
	private static TreasureDialog _inst = null;
	
	private bool isActive = false;
	
	private float lastPopTime = 0;
	
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
	public EZData.Property<string> TitleProperty { get { return _privateTitleProperty; } }
	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}
	
	private readonly EZData.Property<string> _privateCapacityTxtProperty = new EZData.Property<string>();
	public EZData.Property<string> CapacityTxtProperty { get { return _privateCapacityTxtProperty; } }
	public string CapacityTxt
	{
		get { return CapacityTxtProperty.GetValue(); }
		set { CapacityTxtProperty.SetValue(value); }
	}
	
	private readonly EZData.Property<int> _privateCapacityProperty = new EZData.Property<int>();
	public EZData.Property<int> CapacityProperty { get { return _privateCapacityProperty; } }
	public int Capacity
	{
		get { return CapacityProperty.GetValue(); }
		set { CapacityProperty.SetValue(value); }
	}
	
	private readonly EZData.Property<string> _privateProductionTxtProperty = new EZData.Property<string>();
	public EZData.Property<string> ProductionTxtProperty { get { return _privateProductionTxtProperty; } }
	public string ProductionTxt
	{
		get { return ProductionTxtProperty.GetValue(); }
		set { ProductionTxtProperty.SetValue(value); }
	}
	
	private readonly EZData.Property<int> _privateProductionProperty = new EZData.Property<int>();
	public EZData.Property<int> ProductionProperty { get { return _privateProductionProperty; } }
	public int Production
	{
		get { return ProductionProperty.GetValue(); }
		set { ProductionProperty.SetValue(value); }
	}
	
	private readonly EZData.Property<string> _privateHintProperty = new EZData.Property<string>();
	public EZData.Property<string> HintProperty { get { return _privateHintProperty; } }
	public string Hint
	{
		get { return HintProperty.GetValue(); }
		set { HintProperty.SetValue(value); }
	}
	
	
	void Awake()
	{
		_inst = this;
		Hide(true);
	}
	
	void OnDestroy()
	{
		// Clears the static field only if it still points to this object, so a newer dialog's
		// registration is kept.
		if (_inst == this)
		{
			_inst = null;
		}
	}
	
	public static void Pop(Treasure _type, Vector3 _position)
	{
		if (_inst != null)
		{
			_inst.InternalPop(_type, _position);
		}
	}
	
	private void InternalPop(Treasure _type, Vector3 _position)
	{
		this.lastPopTime = Time.time;
		this.Hide(false);
		transform.position = _position;
		
		string txt = string.Empty;
		// Capacity is set for every type, but the title, production and hint are filled only for
		// Gold and Iron. For any other type, Hint is set to the empty string and the title and
		// production keep their earlier values.
		this.Capacity = Headquarter.Inst.GetCapacity(_type);
		if (_type == Treasure.Gold)
		{
			txt = MonoSingleton<LanguageManager>.inst.GetText("UpgradeHQToGetMore", MonoSingleton<LanguageManager>.inst.GetText("Gold"));
			this.Title = MonoSingleton<LanguageManager>.inst.GetText("Gold");
			this.Production = Singleton<ResourceManager>.inst.GoldPerHour();
		}
		else if (_type == Treasure.Iron)
		{
			txt = MonoSingleton<LanguageManager>.inst.GetText("UpgradeHQToGetMore", MonoSingleton<LanguageManager>.inst.GetText("Iron"));
			this.Title = MonoSingleton<LanguageManager>.inst.GetText("Iron");
			this.Production = Singleton<ResourceManager>.inst.IronPerHour();
		}
		this.Hint = txt;
		this.CapacityTxt = MonoSingleton<LanguageManager>.inst.GetText("Storage capacity");
		this.ProductionTxt = MonoSingleton<LanguageManager>.inst.GetText("Production per hour");
		
		if (this.animation != null)
		{
			this.animation.Play();
		}
	}
	
	private void Hide(bool _isHide)
	{
		gameObject.SetActive(!_isHide);
		isActive = ! _isHide;
	}
	
	private void OnTap(TapGesture gesture)
	{
		// Ignores a tap that arrives within 0.01 seconds of opening, so the tap that opened the
		// dialog does not close it at once.
		if (Time.time - this.lastPopTime < 0.01f)
		{
			return;
		}
		
		if (this.isActive)
		{
			this.Hide(true);
		}
	}
}
