/*
 * Creates a settings model and binds it to the view, which is either assigned or found on this
 * object. At Start it fills the localized ON/OFF labels and the sprite visibility flags from the
 * stored sound and music state.
 */
using UnityEngine;
using EZData;
using MyDebug;
using Debug = MyDebug.Debug;

public class SettingPageLogic : MonoBehaviour {

	public NguiRootContext View;
	private SettingPageModel root;
	// Use this for initialization
	void Awake () {
		if (View == null)
		{
			this.View = GetComponent<NguiRootContext>();
		}
		if (View == null)
		{
			Debug.LogError("View is null");
			return;
		}
		this.root = new SettingPageModel();
		this.View.SetContext(root);
	}
	void Start()
	{
		InitSettingPage ();
	}
	void InitSettingPage()
	{
		root.SoundStateText = root.SoundOn ? LanguageManager.inst.GetText ("ON") : LanguageManager.inst.GetText ("OFF");
		root.MusicStateText = root.MusicOn ? LanguageManager.inst.GetText ("ON") : LanguageManager.inst.GetText ("OFF");
		root.SoundSpriteVisible = root.SoundOn;
		root.MusicSpriteVisible = root.MusicOn;
	}
}
