/*
 * Drives SoundManager, MMSoundController, ButtonSound and AudioVolumeEditor in the shared scene
 * and checks which AudioSources play by clip name. It covers per-type volume, pitch and fades, the
 * channel limits, and queued clips that wait out their delay. MuteTests instead runs a separate
 * process and reads the saved _AudioMuted value.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

[Collection("scene")]
public class SoundTests
{
    /// <summary>
    /// The sample count is 44100 times seconds at 44100 Hz, mono, so the default clip lasts 10 s.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 10) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }
    static bool Sounding(string name) { return Engine.Find<AudioSource>().Any(a => a.isPlaying && a.clip.name == name); }

    [Fact]
    public void GameSoundsPlayByType_OnPanelChanges_OnAMissAfterACombo_AndOnANewBest()
    {
        ToMain();
        MMSoundController.PlaySound(MMSoundController.Type.SM_death);
        // A death plays one of three clips, so any of them passes.
        Assert.True(Sounding("Death1") || Sounding("Death2") || Sounding("Death3"));
        MMSoundController.PlaySound(MMSoundController.Type.SM_partLost);
        Assert.True(SoundManager.IsPlaying(MMSoundController.Instance.Bells));
        Do("click GoToHelp", "wait 0.4");
        Assert.True(Sounding("MenuWoosh"));

        NewRound();
        Smash(2);
        // After two smashes, a tap 0.6 s later is expected to break the combo and play ComboLost.
        Do("wait 0.6", "tap 640 700");
        Assert.True(Sounding("ComboLost"));
        // Resetting BestGame makes the lost round expected to count as a new best.
        UserData.BestGame = 0;
        LoseRound();
        Assert.True(Sounding("HighScore"));
    }

    [Fact]
    public void ButtonsPlayTheirClip_OrTheButtonTouchResource()
    {
        ToMain();
        // Stopping every effect first ensures that ButtonTouch is found only if this click played
        // it.
        SoundManager.StopAll<SFX>();
        Do("click GoToHelp");
        Assert.True(Sounding("ButtonTouch"));
        Do("wait 1");
        var sound = Engine.Find<ButtonSound>().Single(b => b.name == "GoToMain");
        sound.clip = Clip("Click");
        Do("click GoToMain");
        // The clip is cleared again right after the click, so the button returns to the default
        // resource for later tests.
        sound.clip = null;
        Assert.True(Sounding("Click"));
    }

    [Fact]
    public void TheVolumeEditorSetsTheVolumesItsFlagsName()
    {
        ToMain();
        var editor = new GameObject("volumes").AddComponent<AudioVolumeEditor>();
        // Only the music flag is set, so SFXVolume 0.2 is ignored and the effect volume stays 1.
        editor.SetMusicVolume = true;
        editor.MusicVolume = 0.3f;
        editor.SFXVolume = 0.2f;
        Host.Run("wait 0.1");
        Assert.Equal(0.3f, SoundManager.GetVolume<MU>());
        Assert.Equal(1f, SoundManager.GetVolume<SFX>());
        // Restores the shared music volume for the other tests in the collection.
        SoundManager.SetVolume<MU>(1);
        Object.Destroy(editor.gameObject);
    }

    [Fact]
    public void SoundManagerPlaysStopsAndReportsClipsByClipNameAndType()
    {
        ToMain();
        AudioClip a = Clip("A", 1), b = Clip("B", 1);
        Assert.Equal(1f, SoundManager.Play<SFX>(a));
        Assert.True(SoundManager.IsPlaying(a) && SoundManager.IsPlaying<SFX>(a) && SoundManager.IsPlaying<SFX>() && !SoundManager.IsPlaying<MU>(a));
        SoundManager.Stop(a);
        Assert.False(SoundManager.IsPlaying(a));
        SoundManager.Play<MU>(b);
        // Stopping under a different type leaves the clip playing, while the untyped Stop halts it
        // regardless of type.
        SoundManager.Stop<SFX>(b);
        Assert.True(SoundManager.IsPlaying(b));
        SoundManager.Stop<MU>(b);
        Assert.False(SoundManager.IsPlaying(b));

        Assert.Equal(0.1f, SoundManager.LengthOfClipByName("ButtonTouch"), 3);
        SoundManager.Play<SFX>("ButtonTouch");
        Assert.True(SoundManager.IsPlaying("ButtonTouch") && SoundManager.IsPlaying<SFX>("ButtonTouch"));
        SoundManager.Stop("ButtonTouch");
        Assert.False(SoundManager.IsPlaying("ButtonTouch"));
        SoundManager.Play<MU>("ButtonTouch");
        SoundManager.Stop<MU>("ButtonTouch");
        Assert.False(SoundManager.IsPlaying<MU>());
        SoundManager.Play<SFX>("ButtonTouch");
        SoundManager.ClearAudioCache();
        Assert.False(SoundManager.IsPlaying("ButtonTouch"), "a new load is a new clip");
        SoundManager.Play<SFX>(a);
        SoundManager.StopAll<SFX>();
        Assert.False(SoundManager.IsPlaying<SFX>());

        SoundManager.SetVolume<MU>(0.5f);
        SoundManager.SetPitch<MU>(2);
        // Volume is the group volume 0.5 times the play volume 0.5, giving 0.25. Pitch is the play
        // pitch 0.5 against group pitch 2, giving 1.
        SoundManager.Play<MU>(Clip("M"), 0.5f, 0.5f);
        var source = Engine.Find<AudioSource>().Single(s => s.isPlaying && s.clip.name == "M");
        Assert.Equal(0.25f, source.volume);
        Assert.Equal(1f, source.pitch);
        Assert.Equal(2f, SoundManager.GetPitch<MU>());
        // An effect volume of 0.5 halves the source to 0.125 without changing GetVolume.
        SoundManager.SetEffectVolume<MU>(0.5f);
        Assert.Equal(0.125f, source.volume);
        // The fade goes back to 1 over 1 s. Midway the source sits near 0.1875, inside 0.13–0.24,
        // and by 1.1 s it is back at 0.25.
        SoundManager.FadeVolume<MU>(1, 1);
        Host.Run("wait 0.5");
        Assert.InRange(source.volume, 0.13f, 0.24f);
        Host.Run("wait 0.6");
        Assert.Equal(0.25f, source.volume, 3);
        // The second fade replaces the first, so after 2.1 s the volume sits at 0.25 rather than
        // fading to 0.
        SoundManager.FadeVolume<MU>(0, 2);
        SoundManager.FadeVolume<MU>(1, 0.5f);
        Host.Run("wait 2.1");
        Assert.Equal(0.25f, source.volume, 3);
        Assert.Equal(0.5f, SoundManager.GetVolume<MU>());
        SoundManager.SetVolume<MU>(1);
        SoundManager.SetPitch<MU>(1);
        SoundManager.StopAll<MU>();
        // Nothing is playing, so the queued clip starts immediately with its pitch of 1.5.
        SoundManager.Queue<MU>(Clip("Q"), 1, 1.5f);
        Assert.Equal(1.5f, Engine.Find<AudioSource>().Single(s => s.isPlaying && s.clip.name == "Q").pitch);
        SoundManager.StopAll<MU>();
    }

    [Fact]
    public void SfxSpawnsUpTo16Channels_ThenTakesOverTheLeastRecentlyUsed_MusicHasOne_AQueueWaitsItsDelay()
    {
        ToMain();
        Host.Run("wait 1");
        SoundManager.StopAll<SFX>();
        // Playing one clip after StopAll reuses a stopped channel, so the count stays the same.
        int channels = SoundManager.ChannelsCount<SFX>();
        SoundManager.Play<SFX>(Clip("free"));
        Assert.Equal(channels, SoundManager.ChannelsCount<SFX>());
        SoundManager.StopAll<SFX>();

        var clips = Enumerable.Range(0, 17).Select(i => Clip("c" + i)).ToArray();
        // The 0.04 s gaps give every channel a distinct last-use time. The 17th clip then takes
        // over c0's channel, the oldest one.
        foreach (var c in clips.Take(16)) { SoundManager.Play<SFX>(c); Host.Run("wait 0.04"); }
        Assert.Equal(16, SoundManager.ChannelsCount<SFX>());
        Assert.True(clips.Take(16).All(SoundManager.IsPlaying));
        SoundManager.Play<SFX>(clips[16]);
        Assert.Equal(16, SoundManager.ChannelsCount<SFX>());
        Assert.False(SoundManager.IsPlaying(clips[0]));
        Assert.True(SoundManager.IsPlaying(clips[16]));

        AudioClip m1 = Clip("m1"), m2 = Clip("m2");
        // A second Play on the single channel replaces m1.
        SoundManager.Play<MU>(m1);
        SoundManager.Play<MU>(m2);
        Assert.Equal(1, SoundManager.ChannelsCount<MU>());
        Assert.False(SoundManager.IsPlaying(m1));
        SoundManager.StopAll<MU>();

        SoundManager.StopAll<SFX>();
        Host.Run("wait 0.04");
        AudioClip first = Clip("first", 0.5f), next = Clip("next", 1);
        SoundManager.Play<SFX>(first);
        SoundManager.Queue<SFX>(next, 1, 1, 0.3f);
        Assert.Equal(1, SoundManager.GetQueuedClips<SFX>());
        // The remaining time is 0.5 s for "first", plus the 0.3 s delay, plus 1 s for "next",
        // giving 1.8. At 0.7 s "next" has not started, and by 1.0 s it has.
        Assert.Equal(1.8f, SoundManager.GetRemainingTime<SFX>(), 3);
        Host.Run("wait 0.7");
        Assert.False(SoundManager.IsPlaying(next));
        Host.Run("wait 0.3");
        Assert.True(SoundManager.IsPlaying(next));
        Assert.Equal(0, SoundManager.GetQueuedClips<SFX>());

        SoundManager.Play<MU>(first);
        SoundManager.Queue<MU>(next, 1, 1, 0.3f);
        Host.Run("wait 0.6");
        AudioClip played = Clip("played", 1);
        SoundManager.Play<MU>(played);
        // Playing directly leaves only "played"'s 1 s, so the earlier queued clip no longer
        // counts.
        Assert.Equal(1f, SoundManager.GetRemainingTime<MU>(), 3);
        SoundManager.Queue<MU>(Clip("later"), 1, 1, 0.3f);
        Host.Run("wait 0.5");
        Assert.True(SoundManager.IsPlaying(played), "the queued clip waits for the one playing");
        SoundManager.StopAll<MU>();
    }
}

public class MuteTests
{
    [Fact]
    public void ToggleAudioMutesAndSavesIt_TheNextStartKeepsIt_ASecondClickUndoesIt()
    {
        var prefs = HostProcess.NewPrefs();
        // A fresh prefs file starts unmuted. One click shows the off sprite and saves _AudioMuted
        // as 1.
        var output = HostProcess.Run("click ToggleAudio\nlook\n", prefs);
        Assert.Contains("image ToggleAudio AudioOff_Sprite", output);
        Assert.Contains("sound ButtonTouch 0", output);
        Assert.Contains("_AudioMuted\t1", File.ReadAllText(prefs));

        // The first look shows the saved mute carried over, and the click turns it back on.
        output = HostProcess.Run("look\nclick ToggleAudio\nlook\n", prefs);
        Assert.Contains("image ToggleAudio AudioOff_Sprite", output);
        Assert.Contains("image ToggleAudio AudioOn_Sprite", output);
        Assert.Contains("sound ButtonTouch 1", output);
        Assert.Contains("_AudioMuted\t0", File.ReadAllText(prefs));
    }
}
