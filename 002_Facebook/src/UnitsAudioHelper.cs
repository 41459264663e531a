/*
 * Plays the game's sounds when sound is on: unit sounds at their place in the battle (the clip of
 * the unit's short code and the kind of sound, e.g. "E1_fire"), named effect sounds, and menu
 * sounds. Clips come from Resources/Audio/<id>; each clip's volume from the AudioVolume table
 * ({"id":volume}), full volume when it has none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UnitsAudioHelper
{
    private static Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
    private static Hashtable volumes = null;

    public static void PlayClip(string _unitCode, Vector3 _position, SoundType _soundType)
    {
        PlayClip(DataUtil.GetUnitShortCode(_unitCode) + "_" + _soundType, _position);
    }

    public static void PlayClip(string _clipId, Vector3 _position)
    {
        if (!GlobalStateKeeper.Instance.IsSoundOn())
        {
            return;
        }
        AudioClip clip = GetAudioClip(_clipId);
        if (clip == null)
        {
            return;
        }
        // A one-shot source at the sound's place, removed once the clip has played.
        GameObject go = new GameObject("Sound_" + _clipId);
        go.transform.position = _position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = GetAudioVolume(_clipId);
        source.Play();
        Object.Destroy(go, clip.length);
    }

    /// <summary>
    /// Menu sounds play where the listener is.
    /// </summary>
    public static void PlayeUIClip(string _clipId)
    {
        PlayClip(_clipId, AudioManager.Inst.transform.position);
    }

    public static AudioClip GetAudioClip(string _clipId)
    {
        AudioClip clip = null;
        if (!clips.TryGetValue(_clipId, out clip))
        {
            clip = Resources.Load("Audio/" + _clipId) as AudioClip;
            clips[_clipId] = clip;
        }
        return clip;
    }

    public static AudioClip GetButtonAudioClip(string _clipId)
    {
        return GetAudioClip(_clipId);
    }

    public static float GetAudioVolume(string _clipId)
    {
        if (volumes == null)
        {
            string text = Util.GetRecourceText("AudioVolume");
            volumes = text == null ? null : MiniJsonExtensions.hashtableFromJson(text);
            if (volumes == null)
            {
                volumes = new Hashtable();
            }
        }
        return volumes.ContainsKey(_clipId) ? float.Parse(volumes[_clipId].ToString()) : 1f;
    }
}
