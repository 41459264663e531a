/*
 * Binding model for the post-fight reward page. It holds time, VS points, XP, gold, iron and title
 * as strings, plus a title colour, a no-casualties text and a flag for a PVP hint. Each value has
 * a Property getter for NGUI binding and a plain getter and setter that go through it.
 */
using UnityEngine;

public class GameRewardContext : EZData.Context
{
	/// <summary>
	/// These values are stored as strings, so callers must format numbers before assigning them.
	/// </summary>
	readonly EZData.Property<string> _privateTimeProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privateVsPointProperty = new EZData.Property<string>();
	readonly EZData.Property<string> _privateXpProperty = new EZData.Property<string>();
	readonly EZData.Property<string> _privateGoldProperty = new EZData.Property<string>();
	readonly EZData.Property<string> _privateIronProperty = new EZData.Property<string>();
	readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
	
	readonly EZData.Property<Color> _privateTitleColorProperty = new EZData.Property<Color>();
	readonly EZData.Property<string> _privateNoCasualtiesProperty = new EZData.Property<string>();	
	readonly EZData.Property<bool> _privateShowPvpHintProperty = new EZData.Property<bool>();
		
	public GameRewardContext()
	{
	}
	
	public EZData.Property<string> TimeProperty {
		get { return _privateTimeProperty; }
	}

		public EZData.Property<string> VsPointProperty {
			get { return _privateVsPointProperty; }
		}
	
		/// <summary>
		/// Inside this class, Time refers to this string property, so Unity's clock must be written
		/// out as UnityEngine.Time here.
		/// </summary>
		public string Time {
		get { return TimeProperty.GetValue(); }
		set { TimeProperty.SetValue(value);  }
	}

		public string VsPoint {
			get { return VsPointProperty.GetValue(); }
			set { VsPointProperty.SetValue(value);  }
		}
	
	public EZData.Property<string> XpProperty {
		get { return _privateXpProperty; }
	}
	
	public string Xp {
		get { return XpProperty.GetValue(); }
		set { XpProperty.SetValue(value);  }
	}
	
	public EZData.Property<string> GoldProperty {
		get { return _privateGoldProperty; }
	}
	
	public string Gold {
		get { return GoldProperty.GetValue(); }
		set { GoldProperty.SetValue(value);  }
	}
	
	public EZData.Property<string> IronProperty {
		get { return _privateIronProperty; }
	}
	
	public string Iron {
		get { return IronProperty.GetValue(); }
		set { IronProperty.SetValue(value);  }
	}
	
	public EZData.Property<string> TitleProperty {
		get { return _privateTitleProperty; }
	}
	
	public string Title {
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value);  }
	}
	
	public EZData.Property<Color> TitleColorProperty {
		get { return _privateTitleColorProperty; }
	}
	
	public Color TitleColor {
		get { return TitleColorProperty.GetValue(); }
		set { TitleColorProperty.SetValue(value); }
	}
	
	public EZData.Property<string> NoCasualtiesProperty {
		get { return _privateNoCasualtiesProperty; }
	}
	
	/// <summary>
	/// NoCasualties is a string, not a flag, so it is bound as text rather than as a visibility
	/// switch.
	/// </summary>
	public string NoCasualties {
		get { return NoCasualtiesProperty.GetValue(); }
		set { NoCasualtiesProperty.SetValue(value); }
	}
	
	public EZData.Property<bool> ShowPvpHintProperty {
		get { return _privateShowPvpHintProperty; }
	}
	
	public bool ShowPvpHint {
		get { return ShowPvpHintProperty.GetValue(); }
		set { ShowPvpHintProperty.SetValue(value); }
	}
}
