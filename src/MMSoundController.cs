/*
 * Maps sound-effect kinds to clips and plays them through the SFX channel of SoundManager. One
 * instance fills two lookup tables in Start: kinds with several variants go to a clip array picked
 * from at random on each play, and the rest go to one fixed clip. The static helpers go through
 * that instance, so it must exist and have run Start first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MMSoundController : MonoBehaviour {

	public enum Type{ball_Bounce, ball_Pop, SM_rageSpawn,SM_death,SM_partLost,SM_win,p_Fall,p_Explode};

	public static MMSoundController Instance;

	public AudioClip Bounce;
	public AudioClip Pop;
	public AudioClip Bells;
	public AudioClip[] rageSpawn;
	public AudioClip[] death;
	public AudioClip[] win;
	public AudioClip[] Fall;
	public AudioClip[] Explode;

	public AudioClip MenuWoosh;
	public AudioClip HighScore;
	public AudioClip Tap;
	public AudioClip comboLost;

	Dictionary<MMSoundController.Type, AudioClip[]> IndexedAudioLists = new Dictionary<MMSoundController.Type, AudioClip[]>();
	Dictionary<MMSoundController.Type, AudioClip> IndexedAudioClip = new Dictionary<MMSoundController.Type, AudioClip>();

	void Awake(){

		if (Instance == null) {
			Instance = this;
		}
		else {
			Destroy (this);
		}
	}

	/// <summary>
	/// SM_partLost maps to the Bells clip; PlaySound silently ignores any kind that is in neither
	/// table.
	/// </summary>
	void Start(){

		IndexedAudioClip [Type.ball_Bounce] = Bounce;
		IndexedAudioClip [Type.ball_Pop] = Pop;
		IndexedAudioClip [Type.SM_partLost] = Bells;

		IndexedAudioLists [Type.SM_rageSpawn] = rageSpawn;
		IndexedAudioLists [Type.SM_death] = death;
		IndexedAudioLists [Type.SM_win] = win;
		IndexedAudioLists [Type.p_Fall] = Fall;
		IndexedAudioLists [Type.p_Explode] = Explode;
	}

	public AudioClip getRandomClip( MMSoundController.Type type ){
		return IndexedAudioLists [type].RandomElement();
	}

	public static void PlaySound( MMSoundController.Type type, float vol = 1f, float pitch = 1f){
		// Array kinds are checked before single-clip kinds, so a kind added to both tables would
		// always play from the array.
		if (Instance.IndexedAudioLists.ContainsKey (type))
			SoundManager.Play<SFX> (Instance.getRandomClip(type), vol, pitch);
		else if (Instance.IndexedAudioClip.ContainsKey (type))
			SoundManager.Play<SFX> (Instance.IndexedAudioClip [type], vol, pitch);
	}

	public static void PlaySound( AudioClip clip, float vol = 1f, float pitch = 1f){
			SoundManager.Play<SFX> (clip, vol, pitch);
	}

	public static void SetMasterVolume(float vol){
		SoundManager.SetVolume<SFX> (vol);
	}
}
