/*
 * Settings model whose SoundOn and MusicOn flags read and write the global state keeper rather
 * than local fields. Each setter also refreshes the matching localized ON/OFF text and sprite
 * visibility, so the bound view stays in step. The click handlers toggle a flag by reading the
 * stored value and writing back its opposite.
 */
using UnityEngine;
using EZData;

public class SettingPageModel : Context {

	/// <summary>
	/// The getter reads the keeper directly, so a change made elsewhere shows here. The text and
	/// sprite properties, however, only update when this setter runs.
	/// </summary>
	public bool SoundOn {
		get{ return GlobalStateKeeper.Instance.IsSoundOn();}
		set{
			GlobalStateKeeper.Instance.SetSoundOn(value);
			this.SoundStateText = value ? LanguageManager.inst.GetText("ON") : LanguageManager.inst.GetText("OFF");
			this.SoundSpriteVisible	= value;
			}
	}

	public bool MusicOn {
		get{ return GlobalStateKeeper.Instance.IsMusicOn();}
		set{
			GlobalStateKeeper.Instance.SetMusicOn(value);
			this.MusicStateText = value ? LanguageManager.inst.GetText("ON") : LanguageManager.inst.GetText("OFF");
			this.MusicSpriteVisible	= value;
			}
	}
	public void OnClickMusic()
	{
		this.MusicOn = !this.MusicOn;
	}
	public void OnClickSound()
	{
		this.SoundOn = !this.SoundOn;
	}

	/// <summary>
	/// These bindable values are derived state. Change them through SoundOn and MusicOn, or through
	/// SettingPageLogic's start-up fill, so they stay in agreement with the stored flags.
	/// </summary>
	private readonly Property<bool> _privateMusicSpriteVisibleProperty = new Property<bool>();
	public Property<bool> MusicSpriteVisibleProperty { get { return _privateMusicSpriteVisibleProperty; } }
	public bool MusicSpriteVisible { get { return MusicSpriteVisibleProperty.GetValue(); } set { MusicSpriteVisibleProperty.SetValue(value); } }

	private readonly Property<bool> _privateSoundSpriteVisibleProperty = new Property<bool>();
	public Property<bool> SoundSpriteVisibleProperty { get { return _privateSoundSpriteVisibleProperty; } }
	public bool SoundSpriteVisible { get { return SoundSpriteVisibleProperty.GetValue(); } set { SoundSpriteVisibleProperty.SetValue(value); } }

	private readonly Property<string> _privateMusicStateTextProperty = new Property<string>();
	public Property<string> MusicStateTextProperty { get { return _privateMusicStateTextProperty; } }
	public string MusicStateText { get { return MusicStateTextProperty.GetValue(); } set { MusicStateTextProperty.SetValue(value); } }

	private readonly Property<string> _privateSoundStateTextProperty = new Property<string>();
	public Property<string> SoundStateTextProperty { get { return _privateSoundStateTextProperty; } }
	public string SoundStateText { get { return SoundStateTextProperty.GetValue(); } set { SoundStateTextProperty.SetValue(value); } }

	}
