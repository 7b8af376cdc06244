/*
 * Splits audio control into a full manager API, a narrower play-and-stop view that AudioManager
 * also implements, a setter-only requester for passing that view out, and settings flags.
 */
using UnityEngine;

namespace Infra.AudioManager
{
    public interface IAudioSettingsHandler
    {
        public bool IsSfxEnabled { get; set; }

        public bool IsMusicEnabled { get; set; }
    }
    
    public interface IAudioManager
    {
        void PlaySound(string soundId, string soundTag = "", PlayType playType = PlayType.Independent, bool isLooped = false);
        void StopSounds(string soundIdOrTag, bool isTag = false);
        
        void PauseSounds(string soundIdOrTag, bool isTag = false);
        void ResumeSounds(string soundIdOrTag, bool isTag = false);
        
        void AddVolumeMask(string soundIdOrTag, VolumeMask mask, bool isTag = false);
        void RemoveVolumeMask(string soundIdOrTag, VolumeMask mask, bool isTag = false);
        void AddDynamicVolumeMask(string soundIdOrTag, VolumeMask mask, AnimationCurve curve, float duration, bool isTag = false);
        /// <summary>
        /// This method takes a sound id only, never a tag.
        /// </summary>
        void ChangeCurrentTime(string soundId, float value);
        
        bool IsSfxMuted { get; set; }
        
        bool IsMusicMuted { get; set; }
    }

    /// <summary>
    /// Only playing and stopping are exposed, so code holding this view cannot pause, mask or mute
    /// sounds.
    /// </summary>
    public interface IViewAudioManager
    {
        void PlaySound(string soundId, string soundTag = "", PlayType playType = PlayType.Independent, bool isLooped = false);
        void StopSounds(string soundIdOrTag, bool isTag = false);
    }

    public interface IViewAudioRequester
    {
        IViewAudioManager ViewAudioManager { set; }
    }
}
