/*
 * Loads the main-menu music clip and its volume in Awake. In Start it plays the clip looped, with
 * an optional FadeMusic fade-in, if the music setting is on. SetMusicOn messages then start or
 * stop it.
 */
using UnityEngine;

public class UIBackgroundMusic : MonoBehaviour
{
	public AudioSource bgMusic;
	
	void Awake()
	{
		string itemName = "MainMenuBgMusic";
		bgMusic.clip = UnitsAudioHelper.GetAudioClip(itemName);
		bgMusic.volume = UnitsAudioHelper.GetAudioVolume(itemName);
		Messenger<bool>.AddListener("SetMusicOn", new Callback<bool>(this.OnSetMusic));
	}
	
	void OnDestroy()
	{
		Messenger<bool>.RemoveListener("SetMusicOn", new Callback<bool>(this.OnSetMusic));
	}
	
	void Start()
	{
		if (GlobalStateKeeper.Instance.IsMusicOn())
		{
			this.bgMusic.loop = true;
			FadeMusic fadeMusic = this.bgMusic.gameObject.GetComponent<FadeMusic>();
			if (fadeMusic != null)
			{
				fadeMusic.FadeIn(this.bgMusic.volume);
			}
			bgMusic.Play();
		}
	}
	
	void OnSetMusic(bool _isOn)
	{
		// Loop is set here as well, because Start skips setting it when music was off at launch.
		this.bgMusic.loop = true;
		if (_isOn)
		{
			// 开启背景音乐
			bgMusic.Play();
		}
		else
		{
			bgMusic.Stop();
		}
	}
}
