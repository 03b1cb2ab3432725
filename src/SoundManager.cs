using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;

/// <summary>
/// class that controls playing of music clips and playing of sound effect clips.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private Dictionary<Type, AudioProcessor> _typeProcessors = new Dictionary<Type, AudioProcessor>();
    private Dictionary<string, AudioCachedClip> _cachedClips = new Dictionary<string, AudioCachedClip>();

    // Current active audio channels
    private List<AudioChannel> _channels = new List<AudioChannel>();

    private static SoundManager _instance = null;

    // Default volumes per audio type, kept across instances
    private static Dictionary<Type, float> _cachedVolume = new Dictionary<Type, float>();


    /// <summary>
    /// Gets the static instance of SoundManager
    /// </summary>
    private static SoundManager Instance()
    {
        // If instance is null, look for SoundManager in the scene
        if (_instance == null)
        {
            _instance = FindObjectOfType<SoundManager>();

            // If still null, create a SoundManager object with the component attached
            if (_instance == null)
            {
                _instance = new GameObject("SoundManager").AddComponent<SoundManager>();
            }

            // Add two audio channels automaticaly
            AddChannel<MU>();
            AddChannel<SFX>();
        }

        return _instance;
    }

    /// <summary>
    /// Fetches a clip from the Unity resources folder and caches it to avoid excess reloading from ROM
    /// </summary>
    private static AudioClip GetClipByName(string name)
    {
        // Determine if this clip has been cached; if so, return the cached clip
        if (Instance()._cachedClips.ContainsKey(name))
        {
            return Instance()._cachedClips[name].clip;
        }

        AudioClip clip = Resources.Load("Sound/"+name) as AudioClip;
        if (clip != null)
        {
            // Cache the clip
            AudioCachedClip cachedClip = new AudioCachedClip();
            cachedClip.clip = clip;
            Instance()._cachedClips[name] = cachedClip;

            return clip;
        }

        Debug.LogWarning("Unable to cache clip " + name + " because the given clip does not exist!");
        return null;
    }

    public static void ClearAudioCache()
    {
        Instance()._cachedClips.Clear();
    }


    public static float LengthOfClipByName(string name)
    {
        AudioClip c = GetClipByName(name);

        if(c != null)
        {
            return c.length;
        }

        return 0f;
    }

    #region Channels


    /// <summary>
    /// Adds an audio channel to the component and assigns the channel a brand new GameObject container.
    /// Type of AudioType cannot be null!
    /// </summary>
    public static AudioChannel AddChannel<T>() where T : AudioType, new()
    {
        // Create new AudioChannel
        AudioChannel channel = new AudioChannel();

        // Add the given channel into this GameObject
        channel.ChannelObject = new GameObject(typeof(T) + " Source");
        channel.ChannelObject.transform.parent = Instance().transform;

        // The timestamp of when the channel was most recently used
        channel.ChannelLastUsed = Time.realtimeSinceStartup;

        // Add the audio source the the shared container
        channel.ChannelSource = channel.ChannelObject.AddComponent<AudioSource>();

        // Assign this channel with an AudioType, so it always plays and destroys clips
        // with whatever its AudioType is, whether it's a a Music, Sound, or something else
        channel.ChannelType = typeof(T);

        // Add the channel to the list of audio channels
        Instance()._channels.Add(channel);

        // Add a processor for this channel if it doesnt already exist
        if (!Instance()._typeProcessors.ContainsKey(channel.ChannelType))
        {
            AudioProcessor p = new AudioProcessor();
            p.Type = new T();
            p.Volume = 1f;
            p.Pitch = 1f;
            p.EffectVolumes.Add("_Default", new EffectVolumeContainer());

            // Load cached default volume
            if (_cachedVolume.ContainsKey(typeof(T)))
            {
                p.Volume = _cachedVolume[typeof(T)];
            }

            Instance()._typeProcessors[channel.ChannelType] = p;
        }

        // Apply pitch and volume
        channel.UpdateVolume();
        channel.UpdatePitch();


        return channel;
    }


    #endregion

    #region Play


    private static void PlayRaw(AudioChannel channel, AudioClip clip, float volume, float pitch, bool loop)
    {
        // Reset clip
        channel.ChannelSource.time = 0f;
        channel.ChannelSource.clip = clip;

        // Adjust to the specified volume and pitch
        channel.SetVolume(volume);
        channel.SetPitch(pitch);

        // Set whether the clip should repeat or not
        channel.ChannelSource.loop = loop;

        // Play clip
        channel.ChannelSource.Play();
    }

    /// <summary>
    /// Plays an audio clip. The clip will play through any available unimportant channel - a channel of the AudioType that isn't already playing anything.
    /// If there are no unimportant channels, either one will spawn, or the most recent channel will clobber to allow it to play. This setting can be changed through the editor.
    /// Returns the length of the clip, in seconds.
    /// </summary>
    public static float Play<T>(AudioClip clip, float volume = 1, float pitch = 1, bool loop = false) where T : AudioType, new()
    {
        if (clip == null)
        {
            Debug.LogWarning("Tried to play non-existent clip");
            return 0;
        }

        // Fetch best audiochannel from its audiotype
        AudioChannel channel = BestChannel<T>();

        // Channel's last used time is now
        channel.ChannelLastUsed = Time.realtimeSinceStartup;

        // Clear the channel's existing queue
        channel.ChannelQueue.Clear();
        channel.TotalDelay = -1;
        channel.CountDelay = 0;

        // If the channel is already using a clip, tell it that its audio clip is now useless
        if (channel.ChannelSource.isPlaying)
        {
            ClipFinished(channel.ChannelType, channel.ChannelSource.clip, channel.ChannelSource);
            channel.ChannelSource.Stop();
        }

        // Play the clip
        PlayRaw(channel, clip, volume, pitch, loop);

        // Tell channel to process the start of the clip
        ClipStarted<T>(clip, channel.ChannelSource);
        // Tell the channel that it was playing a clip
        channel.WasPlaying = true;

        // Return clip length
        return clip.length;
    }


    /// <summary> Plays an audio clip that is in the resources folder.
    /// The clip will play through any available unimportant channel - a channel of the AudioType that isn't already playing anything.
    /// If there are no unimportant channels, either one will spawn, or the most recent channel will clobber to allow it to play. This setting can be changed through the editor.
    /// Returns the length of the clip, in seconds.
    /// </summary>
    public static float Play<T>(string clipName, float volume = 1, float pitch = 1, bool loop = false) where T : AudioType, new()
    {
        AudioClip clip = GetClipByName(clipName);

        if (clip == null)
        {
            Debug.LogWarning("Tried to play non-existant clip: " + clipName);
        }

        return Play<T>(clip, volume, pitch, loop);
    }


    #endregion

    #region Queue


    /// <summary>
    /// Queues an audio clip after a delay.
    /// </summary>
    public static float Queue<T>(AudioClip clip, float volume = 1, float pitch = 1, float delay = 0.3f) where T : AudioType, new()
    {
        if (!IsPlaying<T>())
        {
            return Play<T>(clip, volume, pitch);
        }

        AudioChannel channel = LastChannel<T>();

        if (clip == null)
        {
            Debug.LogWarning("Tried to queue non-existent clip");
            return channel.TimeRemaining();
        }

        // Add it to the queue list
        AudioQueueMember member = new AudioQueueMember();
        member.QueueClip = clip;
        member.Delay = delay;
        member.Volume = volume;
        member.Pitch = pitch;

        channel.ChannelQueue.Enqueue(member);
        return channel.TimeRemaining();
    }

    /// <summary>
    /// Queues a clip within the resources folder after a delay
    /// </summary>
    public static float Queue<T>(string clipName, float volume = 1, float pitch = 1, float delay = 0.3f) where T : AudioType, new()
    {
        AudioClip clip = GetClipByName(clipName);
        if (clip == null)
        {
            Debug.LogWarning("Tried to queue non-existant clip " + clipName);
        }
        return Queue<T>(clip, volume, pitch, delay);
    }

    #endregion

    #region Stop


    /// <summary>
    /// Stops the given audio clip, whatever its AudioType is.
    /// </summary>
    public static void Stop(AudioClip clip)
    {
        // If the given clip was null, warn and return
        if (clip == null)
        {
            Debug.LogWarning("Tried to stop non-existant clip");
            return;
        }

        // Finds all channels playing the given clip
        List<AudioChannel> channels = Channels().Where(n => n.ChannelSource.clip == clip && n.ChannelSource.isPlaying).ToList();


        // Through each channel, stop the audio channel and clear its queue
        channels.ForEach(delegate (AudioChannel channel)
        {
            channel.ChannelSource.Stop();
            channel.ChannelQueue.Clear();

            ClipFinished(channel.ChannelType, clip, channel.ChannelSource);
            channel.WasPlaying = false;
        });
    }


    /// <summary>
    /// Stops the given audio clip that is in the resources folder, whatever its AudioType is.
    /// </summary>
    public static void Stop(string clipName)
    {
        AudioClip clip = GetClipByName(clipName);
        if (clip == null)
        {
            Debug.LogWarning("Tried to stop non-existant clip " + clipName);
        }

        Stop(clip);
    }


    /// <summary>
    /// Stops the given audio clip only if it that channels of type "type" are currently playing it.
    /// </summary>
    public static void Stop<T>(AudioClip clip) where T : AudioType, new()
    {
        if (clip == null)
        {
            Debug.LogWarning("Tried to stop non-existant clip");
            return;
        }

        // Finds all channels with the given AudioType playing the given clip
        List<AudioChannel> channels = Channels<T>().Where(n => n.ChannelSource.clip == clip && n.ChannelSource.isPlaying).ToList();

        // Through each channel, stop the audio channel and clear its queue
        channels.ForEach(channel =>
        {
            channel.ChannelSource.Stop();
            channel.ChannelQueue.Clear();

            ClipFinished<T>(clip, channel.ChannelSource);
            channel.WasPlaying = false;
        });
    }


    /// <summary>
    ///  Stops the given audio clip in the resource folder only if it that channels of type "type" are currently playing it.
    /// </summary>
    public static void Stop<T>(string clipName) where T : AudioType, new()
    {
        AudioClip clip = GetClipByName(clipName);
        if (clip == null)
        {
            Debug.LogWarning("Tried to stop non-existant clip " + clipName);
        }

        Stop<T>(clip);
    }

    /// <summary>
    /// Stops all clips of the given AudioType by instantly stopping all channels of that AudioType.
    /// </summary>
    public static void StopAll<T>() where T : AudioType, new()
    {
        // Stops and clears all channels of the given type
        List<AudioChannel> channels = Channels<T>();
        channels.ForEach(channel =>
        {
            if (channel.ChannelSource.isPlaying)
            {
                ClipFinished<T>(channel.ChannelSource.clip, channel.ChannelSource);
                channel.WasPlaying = false;
            }

            channel.ChannelSource.Stop();
            channel.ChannelQueue.Clear();
        });
    }


    #endregion

    #region Play Checking


    /// <summary>
    /// Returns true if the given clip is playing, whatever AudioType it was played from.
    /// </summary>
    public static bool IsPlaying(AudioClip clip)
    {
        // If given clip is null, warn and return false
        if (clip == null)
        {
            Debug.LogWarning("Tried to check if non-existant clip was playing");
            return false;
        }


        // Determine if any channel of *ANY* clip type is playing the clip 
        return Channels().Find(n => n.ChannelSource.clip == clip && n.ChannelSource.isPlaying) != null;
    }

    /// <summary>
    /// Returns true if the given clip is playing in the resources folder, whatever AudioType it was played from.
    /// </summary>
    public static bool IsPlaying(string clipName)
    {
        AudioClip clip = GetClipByName(clipName);
        if (clip == null)
        {
            Debug.LogWarning("Tried check if non-existant clip " + clipName + " was playing");
        }

        return IsPlaying(clip);
    }



    /// <summary>
    /// Returns true if the given clip is playing through the specified audiostream
    /// </summary>
    public static bool IsPlaying<T>(AudioClip clip) where T : AudioType, new()
    {
        // If given clip is null, warn and return false
        if (clip == null)
        {
            Debug.LogWarning("Tried to check if non-existant clip was playing");
            return false;
        }

        // Determine if any of the channels playing of the given type are playing the clip
        return Channels<T>().Find(n => n.ChannelSource.clip == clip && n.ChannelSource.isPlaying) != null;
    }

    /// <summary>
    /// Returns true if the given clip in the resources folder is playing through the specified audiostream
    /// </summary>
    public static bool IsPlaying<T>(string clipName) where T : AudioType, new()
    {
        AudioClip clip = GetClipByName(clipName);
        if (clip == null)
        {
            Debug.LogWarning("Tried to check if non-existant clip " + clipName + " was playing");
        }

        return IsPlaying<T>(clip);
    }


    /// <summary>
    /// Returns true of any clips of AudioType T are currently playing
    /// </summary>
    public static bool IsPlaying<T>() where T : AudioType, new()
    {
        return Channels<T>().Find(n => n.ChannelSource.isPlaying) != null;
    }


    #endregion

    #region Helperclipinteractions

    /// <summary>
    /// Informs all listeners / settings that the clip has started 
    /// </summary>
    private static void ClipStarted<T>(AudioClip clip, AudioSource source)
    {
        ClipStarted(typeof(T), clip, source);
    }

    /// <summary>
    /// Informs all listeners / settings that the clip has finished
    /// </summary>
    private static void ClipFinished<T>(AudioClip clip, AudioSource source)
    {
        ClipFinished(typeof(T), clip, source);
    }

    private static void ClipDestroyed(Type t, AudioClip clip, AudioSource source)
    {
        Instance()._typeProcessors[t].Type.ClipDestroyed(clip, source, Instance());
    }

    private static void ClipStarted(Type t, AudioClip clip, AudioSource source)
    {
        Instance()._typeProcessors[t].Type.ClipStarted(clip, source, Instance());
    }

    private static void ClipFinished(Type t, AudioClip clip, AudioSource source)
    {
        Instance()._typeProcessors[t].Type.ClipFinished(clip, source, Instance());
    }

    /// <summary>
    /// Informs all listeners / settings that the clip was destroyed (finished or not)
    /// </summary>
    private static void ClipDestroyed<T>(AudioClip clip, AudioSource source)
    {
        ClipDestroyed(typeof(T), clip, source);
    }


    #endregion

    #region Helperchannel misc

    /// <summary>
    /// Returns all channels ordered by least recently used
    /// </summary>
    private static List<AudioChannel> Channels()
    {
        // Return list ordered by least recently used
        List<AudioChannel> channels = new List<AudioChannel>(Instance()._channels);
        channels.Sort((a, b) => a.ChannelLastUsed.CompareTo(b.ChannelLastUsed));
        return channels;

    }

    /// <summary>
    /// Returns all channels of the given type ordered by least recently used
    /// </summary>
    private static List<AudioChannel> Channels<T>() where T : AudioType, new()
    {
        // Find all channels of the matching specific type
        List<AudioChannel> channels = Instance()._channels.FindAll(n => n.ChannelType == typeof(T));

        // Return channels ordered by least recently used
        channels.Sort((a, b) => a.ChannelLastUsed.CompareTo(b.ChannelLastUsed));
        return channels;
    }

    /// <summary>
    /// Returns the amount of channels of the given type.
    /// </summary>
    public static int ChannelsCount<T>() where T : AudioType, new() {
        return Instance()._channels.FindAll(n => n.ChannelType == typeof(T)).Count;
    }

    /// <summary>
    /// Returns all channels that aren't playing anything.
    /// </summary>
    private static List<AudioChannel> FreeChannels()
    {
        return Channels().FindAll(n => !n.ChannelSource.isPlaying);
    }


    /// <summary>
    /// Returns all channels of the given type that aren't playing anything.
    /// </summary>
    private static List<AudioChannel> FreeChannels<T>() where T : AudioType, new()
    {
        Type t = typeof(T);
        return Channels().FindAll(n => n.ChannelType == t && !n.ChannelSource.isPlaying);
    }

    /// <summary>
    /// Fetches the best channel fitting AudioType T
    /// </summary>
    private static AudioChannel BestChannel<T>() where T : AudioType, new()
    {
        List<AudioChannel> freeChannels = FreeChannels<T>();

        // If there are any free channels, return the least recently used free one
        if (freeChannels.Count > 0)
        {
            return freeChannels[0];
        }

        // See if channels should spawn on-demand when there aren't enough free channels
        if (Instance()._typeProcessors[typeof(T)].Type.CanSpawnChannel)
        {
            return AddChannel<T>();
        }

        // See if channels should play over clips when there aren't enough free channels
        List<AudioChannel> channels = Channels<T>();
        if (channels.Count > 0)
        {
            return channels[0];
        }

        // Fail if neither of those things are true
        throw new Exception("Tried to get channel using audio type " + typeof(T) + ", of which no channels exist");
    }


    /// <summary>
    /// Fetches the last channel fitting AudioType T
    /// </summary>
    private static AudioChannel LastChannel<T>() where T : AudioType, new()
    {
        // Pick the previously used 
        List<AudioChannel> channels = Channels<T>();
        channels.Reverse();
        if (channels.Count > 0)
        {
            return channels[0];
        }


        // Fail if there is no channel of this type
        throw new Exception("Tried to get channel using audio type " + typeof(T) + ", of which no channels exist");
    }


    #endregion

    #region Volume and pitch

    /// <summary>
    /// Use volume to change the default volume of each musical channel.
    /// </summary>
    public static void SetVolume<T>(float volume) where T : AudioType, new()
    {
        if(Instance()._typeProcessors.ContainsKey(typeof(T)))
        {
            // Cache default volume
            Instance()._typeProcessors[typeof(T)].Volume = volume;
            _cachedVolume[typeof(T)] = volume;

            // Update all existing channels
            Channels<T>().ForEach(n => n.UpdateVolume());
        }
        else
        {
            throw new Exception("Cannot set the volume of " + typeof(T) + " because no channels of that type exist");
        }


    }


    public static float GetVolume<T>() where T : AudioType, new()
    {
        if (Instance()._typeProcessors.ContainsKey(typeof(T)))
        {
            return Instance()._typeProcessors[typeof(T)].Volume;
        }
        else
        {
            throw new Exception("Cannot get the volume of " + typeof(T) + " because no channels of that type exist");
        }

    }

    public static void FadeVolume<T>(float value, float time, string key = "_Effect") where T : AudioType, new()
    {

        if (Instance()._typeProcessors.ContainsKey(typeof(T)))
        {
            // Create the string if it doesnt already exist
            if (!Instance()._typeProcessors[typeof(T)].EffectVolumes.ContainsKey(key))
            {
                Instance()._typeProcessors[typeof(T)].EffectVolumes.Add(key, new EffectVolumeContainer());
            }

            DOTween.Kill(Instance()._typeProcessors[typeof(T)]);
            DOTween.To(() => Instance()._typeProcessors[typeof(T)].EffectVolumes[key].EffectVolume, x => Instance()._typeProcessors[typeof(T)].EffectVolumes[key].EffectVolume = x, value, time)
                .OnUpdate(() =>
                {
                    // Update all existing channels
                    Channels<T>().ForEach(n => n.UpdateVolume());
                }).SetTarget(Instance()._typeProcessors[typeof(T)]);

        }
        else
        {
            throw new Exception("Cannot fade the volume of " + typeof(T) + " because no channels of that type exist");
        }
    }
    public static void SetEffectVolume<T>(float volume, string key = "_Effect") where T : AudioType, new() {
        if (Instance()._typeProcessors.ContainsKey(typeof(T))) {
            // Create the string if it doesnt already exist
            if (!Instance()._typeProcessors[typeof(T)].EffectVolumes.ContainsKey(key)) {
                Instance()._typeProcessors[typeof(T)].EffectVolumes.Add(key, new EffectVolumeContainer());
            }

            // Set the effect volume of this particular effect volume
            Instance()._typeProcessors[typeof(T)].EffectVolumes[key].EffectVolume = volume;

            // Update all existing channels
            Channels<T>().ForEach(n => n.UpdateVolume());
        }
        else {
            throw new Exception("Cannot set the volume of " + typeof(T) + " because no channels of that type exist");
        }
    }


    public static void SetPitch<T>(float pitch) where T : AudioType, new()
    {
        if (Instance()._typeProcessors.ContainsKey(typeof(T)))
        {

            Instance()._typeProcessors[typeof(T)].Pitch = pitch;

            // Update all existing channels
            Channels<T>().ForEach(n => n.UpdatePitch());
        }
        else
        {
            throw new Exception("Cannot set the pitch of " + typeof(T) + " because no channels of that type exist");
        }

    }

    public static float GetPitch<T>() where T : AudioType, new()
    {
        if (Instance()._typeProcessors.ContainsKey(typeof(T)))
        {
            return Instance()._typeProcessors[typeof(T)].Pitch;
        }
        else
        {
            throw new Exception("Cannot get the pitch of " + typeof(T) + " because no channels of that type exist");
        }
    }


    #endregion

    /// <summary>
    /// Returns the "time remaining" equation of the clip playing the longest time remaining of an audiotype.
    /// </summary>
    public static float GetRemainingTime<T>() where T: AudioType, new() {
        return Channels<T>().Select(n => n.TimeRemaining()).Max();
    }


    public static int GetQueuedClips<T>() where T: AudioType, new() {
        return Channels<T>().Select(n => n.ChannelQueue.Count).Sum();
    }

    #region Mono stuff

    void Update()
    {
        // Each channel has to finish emptying out the current clip 
        // and playing each clip one by one from the queue
        foreach (AudioChannel channel in _channels)
        {
            bool stopped = (!channel.ChannelSource.isPlaying && channel.WasPlaying);
            bool waitEnded = false;


            // Until count delay is equal to total delay, count delays up
            if (channel.CountDelay < channel.TotalDelay)
            {
                channel.CountDelay += Time.deltaTime;

                // If count delay is equal to or greater than total delay,
                // fire off the wait ended to start on the next clip yo!
                if (channel.CountDelay >= channel.TotalDelay)
                {
                    waitEnded = true;
                }
            }

            // If the channel was playing a clip but its stopped
            if (stopped || waitEnded)
            {
                if (stopped)
                {
                    // Fire an alert to engines
                    ClipFinished(channel.ChannelType, channel.ChannelSource.clip, channel.ChannelSource);
                }


                // There's still stuff in the queue, play that
                if (channel.ChannelQueue.Count > 0)
                {
                    // If the delay on the clip is over (or if the natural stop came up before the delay was complete)
                    // immediately play it
                    if (channel.ChannelQueue.Peek().Delay <= 0 || waitEnded)
                    {
                        channel.TotalDelay = -1;
                        channel.CountDelay = 0;

                        // Play the next object in the queue
                        AudioQueueMember member = channel.ChannelQueue.Dequeue();
                        AudioClip newClip = member.QueueClip;
                        channel.ChannelSource.Stop();
                        PlayRaw(channel, newClip, member.Volume, member.Pitch, false);

                        ClipStarted(channel.ChannelType, channel.ChannelSource.clip, channel.ChannelSource);
                    }
                    else
                    {

                        // Otherwise, wait the time the delay has given and play the clip later
                        channel.TotalDelay = channel.ChannelQueue.Peek().Delay;
                        channel.CountDelay = 0;
                    }
                }
            }


            // Update whether the channel is playing or not
            channel.WasPlaying = channel.ChannelSource.isPlaying;
        }
    }

    // Plays an audio clip after time seconds
    IEnumerator PlayIn(float time, AudioChannel channel, AudioClip clip)
    {
        yield return new WaitForSeconds(time);
        channel.ChannelSource.Stop();
        channel.ChannelSource.clip = clip;
        channel.ChannelSource.Play();
        ClipStarted(channel.ChannelType, clip, channel.ChannelSource);
    }

    private void OnDestroy()
    {
        // When the component is destroyed, make sure that it finishes up all its clips before
        // destroying itself
        List<AudioChannel> all = new List<AudioChannel>(_channels);
        foreach(AudioChannel channel in all)
        {
            if (channel.WasPlaying)
            {
                channel.ChannelSource.Stop();
                channel.ChannelQueue.Clear();

                // Finish the clip up
                ClipDestroyed(channel.ChannelType, channel.ChannelSource.clip, channel.ChannelSource);
            }
        }
    }


    #endregion

    #region Audio Channel class
    public class AudioChannel
    {
        public AudioSource ChannelSource;
        public Type ChannelType;
        public float ChannelLastUsed;
        public GameObject ChannelObject;
        public Queue<SoundManager.AudioQueueMember> ChannelQueue = new Queue<SoundManager.AudioQueueMember>();
        public float Volume = 1;
        public float Pitch = 1;
        public bool WasPlaying = false;

        public float CountDelay = 0;
        public float TotalDelay = 0;




        public void SetPitch(float pitch)
        {
            Pitch = pitch;
            UpdatePitch();
        }

        public void SetVolume(float volume)
        {
            Volume = volume;
            UpdateVolume();
        }

        public void UpdatePitch()
        {
            ChannelSource.pitch = Pitch * SoundManager.Instance()._typeProcessors[ChannelType].Pitch;
        }

        public void UpdateVolume()
        {
            ChannelSource.volume = Volume * SoundManager.Instance()._typeProcessors[ChannelType].Volume * SoundManager.Instance()._typeProcessors[ChannelType].EffectVolumes.Min(n => n.Value.EffectVolume);
        }

        /// <summary>
        /// Returns an estimation of how much time is remaining on the audio channel
        /// </summary>
        public float TimeRemaining()
        {
            if (ChannelQueue.Count == 0 && !ChannelSource.isPlaying)
            {
                return 0;
            }


            return Mathf.Max(0, TotalDelay - CountDelay) + (ChannelSource.clip.length - ChannelSource.time) + ChannelQueue.Sum(n => n.Delay + n.QueueClip.length) - 
    new Func<float>(() => CountDelay < TotalDelay ? ChannelQueue.Peek().Delay : 0)();
        }
    }
    #endregion

    #region Audio Queue member class
    public class AudioQueueMember
    {
        public AudioClip QueueClip;
        public float Delay;
        public float Volume = 1;
        public float Pitch = 1;
    }
    #endregion

    #region Audio Cached Clip class
    public class AudioCachedClip
    {
        public AudioClip clip;
    }
    #endregion

    #region Audio Processor class
    public class AudioProcessor
    {
        public AudioType Type;
        public float Volume = 1;
        public float Pitch = 1;
        public Dictionary<string, EffectVolumeContainer> EffectVolumes = new Dictionary<string, EffectVolumeContainer>();
    }
    #endregion

    #region Effect Volume Container class
    public class EffectVolumeContainer
    {
        public float EffectVolume = 1;
    }

    #endregion
}
