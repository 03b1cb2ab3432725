// Stand-in for Unity's audio and Resources: no sound device; a source sounds for its clip's
// length in game time. Resources reads the Resources folder shipped beside the game's code.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Only name and length are kept; channels, frequency and samples are not stored and
            // stream is ignored, unlike Unity's clip, which exposes them.
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public float time { get { return playing ? Time.time - startedAt : 0; } set { startedAt = Time.time - value; } }
        /// <summary>
        /// Pitch does not change how long a clip sounds here, unlike Unity, where playback speed
        /// follows pitch.
        /// </summary>
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); } }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>A .wav file loads as an AudioClip of its length; other files are not read here.</summary>
        static Object LoadFile(string file)
        {
            if (!file.EndsWith(".wav")) return null;
            var b = File.ReadAllBytes(file);
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), bits = BitConverter.ToInt16(b, 34);
            int data = BitConverter.ToInt32(b, 40);
            return AudioClip.Create(Path.GetFileNameWithoutExtension(file), data / (channels * bits / 8), channels, rate, false);
        }

        public static Object Load(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : LoadFile(file);
        }

        public static Object[] LoadAll(string path)
        {
            var dir = Path.Combine(Root, path);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(LoadFile).Where(o => o != null).ToArray() : new Object[0];
        }
    }
}
