/*
 * Hands out a new AudioSourcePlayer, on its own child object, for each play request. Music and
 * sound-effect players are kept under two containers that Awake creates. Before each new player is
 * made, the oldest players over that category's configured maximum are stopped.
 */
using UnityEngine;

namespace Infra.AudioManager
{
    public class AudioContainer : MonoBehaviour
    {
        [Header("Configuration")]
        [SerializeField] private int SfxSourcesMax;
        [SerializeField] private int MusicSourcesMax;

        private Transform _sfxContainer;
        private Transform _musicContainer;

        private void Awake()
        {
            _sfxContainer = new GameObject("SfxContainer").transform;
            _musicContainer = new GameObject("MusicContainer").transform;

            _sfxContainer.SetParent(transform);
            _musicContainer.SetParent(transform);
        }

        public AudioSourcePlayer GetSource(AudioType audioType)
        {
            switch (audioType)
            {
                case AudioType.Music:
                    return GetSource(_musicContainer, MusicSourcesMax);
                case AudioType.Sfx:
                    return GetSource(_sfxContainer, SfxSourcesMax);
            }

            // An AudioType with no case here returns null, and PlaySound then reports the sound as
            // not loaded.
            return null;
        }

        private AudioSourcePlayer GetSource(Transform container, int maxCount)
        {
            var sources = container.GetComponentsInChildren<AudioSourcePlayer>();
            // Example: with a maximum of 3 and 5 existing players, excesses is 2, so the first two
            // found are stopped. A negative value stops none, and the count leaves out the player
            // about to be made.
            var excesses = sources.Length - maxCount;

            for (int i = 0; i < excesses; i++)
                sources[i].SafeStop();

            var sourcePlayer = new GameObject();

            sourcePlayer.transform.SetParent(container);

            return sourcePlayer.AddComponent<AudioSourcePlayer>();
        }
    }
}
