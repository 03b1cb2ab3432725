/*
 * Applies optional music and SFX volumes once at Start through SoundManager, using the MU and SFX
 * audio types.
 */
using UnityEngine;

public class AudioVolumeEditor : MonoBehaviour
{
	public bool SetMusicVolume = false;
	public float MusicVolume = 1;
	public bool SetSFXVolume = false;
	public float SFXVolume = 1;

	void Start ()
	{
		if (SetMusicVolume == true)
		{
			SoundManager.SetVolume<MU>(MusicVolume);
		}

		if (SetSFXVolume == true)
		{
			SoundManager.SetVolume<SFX>(SFXVolume);
		}
	}

	void Update ()
	{
	}
}
public class MU : AudioType 
{
}
public class SFX : AudioType 
{ 
	public override bool CanSpawnChannel
	{
		get
		{
			// SFX reports false once 16 SFX channels are in use.
			return SoundManager.ChannelsCount<SFX>() < 16;
		}
	}
}
