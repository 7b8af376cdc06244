// Stand-in for Unity's audio and resource loading (AudioSource, AudioClip, Resources): plain state,
// no sound. Resources.Load reads "<path>.wav" under Host.ResourcesPath and takes the clip's length
// from the WAV header; it hands back the same clip for the same file until UnloadAsset unloads it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }
    }

    public enum AudioDataLoadState
    {
        Unloaded,
        Loaded
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public AudioDataLoadState loadState { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();

        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(Host.ResourcesPath, path + ".wav");
            if (typeof(T) != typeof(AudioClip) || !File.Exists(file))
                return null;

            if (!Clips.TryGetValue(file, out var clip))
                Clips[file] = clip = new AudioClip { name = Path.GetFileName(path), length = WavLength(File.ReadAllBytes(file)) };
            clip.loadState = AudioDataLoadState.Loaded;
            return clip as T;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is AudioClip clip)
                clip.loadState = AudioDataLoadState.Unloaded;
        }

        /// <summary>Seconds of sound: the data chunk's size over the fmt chunk's byte rate.</summary>
        private static float WavLength(byte[] wav)
        {
            int byteRate = 0, dataSize = 0;
            for (var chunk = 12; chunk + 8 <= wav.Length; chunk += 8 + BitConverter.ToInt32(wav, chunk + 4))
            {
                var id = System.Text.Encoding.ASCII.GetString(wav, chunk, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(wav, chunk + 16);
                else if (id == "data")
                    dataSize = BitConverter.ToInt32(wav, chunk + 4);
            }

            return byteRate == 0 ? 0 : (float) dataSize / byteRate;
        }
    }
}
