/*
 * Resolves sound ids against a catalog, loads each clip from Resources and asks AudioContainer for
 * a new player of the sound's category. Each play is tracked as a token in a shared active list.
 * Stop, pause, resume, mask and mute requests find tokens by id or by tag and go through one
 * dispatcher. A token leaves the list only when its player raises PlayFinished. That handler also
 * destroys the player object and unloads the clip once no other active sound uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Infra.AudioManager
{    
    public class AudioManager: IAudioManager, IViewAudioManager
    {
        private enum SoundAction
        {
            Stop,
            Pause,
            Resume,
            Mute,
            AddVolumeMask,
            RemoveVolumeMask,
            AddDynamicVolumeMask
        }
        
        private readonly AudioContainer _audioContainer;
        private readonly AudioInfo[] _soundsData;
        /// <summary>
        /// Holds the sounds started by PlaySound until their player finishes. Id and tag lookups
        /// search only this list, so a finished sound can no longer be paused or masked.
        /// </summary>
        private readonly List<AudioPlayToken> _activeSounds;

        /// <summary>
        /// These flags are written only through MuteAudioType and are read when a new player
        /// starts, so new sounds follow their category's current mute state.
        /// </summary>
        private bool _isSfxMuted;
        private bool _isMusicMuted;

        public bool IsSfxMuted
        {
            get => _isSfxMuted;
            // Mutes or unmutes every active sound-effect player and stores the flag for later
            // plays, even when the value is unchanged.
            set => MuteAudioType(AudioType.Sfx, value);
        }

        public bool IsMusicMuted
        {
            get => _isMusicMuted;
            set => MuteAudioType(AudioType.Music, value);
        }

        public AudioManager(AudioContainer audioContainer, AudioList audioList)
        {
            _audioContainer = audioContainer;
            _soundsData = audioList.List;
            _activeSounds = new List<AudioPlayToken>();
        }

        public void PlaySound(string soundId, string soundTag = "",
            PlayType playType = PlayType.Independent, bool isLooped = false)
        {
            Debug.Log($"AudioManager. Try play sound {soundId} with tag {soundTag} and play type {playType}");
            // When several catalog entries share an id, the first one wins.
            var soundInfo = _soundsData.FirstOrDefault(info => info.Id == soundId);
            
            // CheckPlayPosibility can stop an earlier instance as a side effect, before the clip
            // is known to load.
            if (soundInfo == null || !CheckPlayPosibility(soundId, playType))
            {
                Debug.Log($"AudioManager. Sound {soundId} not found or impossible to play sound");
                return;
            }

            // A source is made only for a loaded clip, so a missing clip leaves no untracked object.
            var soundClip = LoadAudioClip(soundInfo.Id);
            var source = soundClip == null ? null : _audioContainer.GetSource(soundInfo.Type);

            if (soundClip == null || source == null)
            {
                Debug.Log($"AudioManager. Sound {soundId} not loaded");
                return;
            }

            source.gameObject.name = $"AudioPlayerSource ({soundId} [{soundTag}])";

            source.Clip = soundClip;
            source.IsLooped = isLooped;
            source.BaseVolume = soundInfo.Volume;
            // The per-category flag is applied at creation, because MuteAudioType only reaches
            // sounds already in the active list.
            source.IsMuted = soundInfo.Type == AudioType.Sfx ? _isSfxMuted : _isMusicMuted;

            var sound = new AudioPlayToken
            {
                Info = soundInfo,
                Player = source,
                Tag = soundTag
            };

            // The token is registered before SafePlay, so a stop raised during play can already
            // find it and remove it.
            _activeSounds.Add(sound);

            source.PlayFinished += () => PlayingFinished(sound);
            source.SafePlay();
        }

        public void StopSounds(string soundIdOrTag, bool isTag = false)
        {
            Debug.Log($"AudioManager. Stop sound {soundIdOrTag}. Tag = {isTag}");
            // The loop works on a copy of the matches, because stopping a player raises
            // PlayFinished, and that removes its token from _activeSounds.
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            SoundsAction(finderSounds, SoundAction.Stop);
        }

        public void PauseSounds(string soundIdOrTag, bool isTag = false)
        {
            // Paused sounds stay in the active list, because only PlayFinished removes them.
            Debug.Log($"AudioManager. Pause sound {soundIdOrTag}. Tag = {isTag}");
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            SoundsAction(finderSounds, SoundAction.Pause);
        }

        public void ResumeSounds(string soundIdOrTag, bool isTag = false)
        {
            Debug.Log($"AudioManager. Resume sound {soundIdOrTag}. Tag = {isTag}");
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            // Resume goes through SafePlay. A paused player keeps its tracked time there, so its
            // end is still detected from where it paused.
            SoundsAction(finderSounds, SoundAction.Resume);
        }

        public void AddVolumeMask(string soundIdOrTag, VolumeMask mask, bool isTag = false)
        {
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            // One mask instance can be shared by every matched sound, and each player multiplies
            // its volume by the mask's Value.
            SoundsAction(finderSounds, SoundAction.AddVolumeMask, mask);
        }

        public void RemoveVolumeMask(string soundIdOrTag, VolumeMask mask, bool isTag = false)
        {
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            SoundsAction(finderSounds, SoundAction.RemoveVolumeMask, mask);
        }

        public void AddDynamicVolumeMask(string soundIdOrTag, VolumeMask mask,
            AnimationCurve curve, float duration, bool isTag = false)
        {
            var finderSounds = isTag
                ? _activeSounds.FindAll(sound => sound.Tag == soundIdOrTag).ToArray()
                : _activeSounds.FindAll(sound => sound.Info.Id == soundIdOrTag).ToArray();

            // The curve, duration and mask are passed positionally. SoundsAction casts them back
            // in this order.
            SoundsAction(finderSounds, SoundAction.AddDynamicVolumeMask, mask, curve, duration);
        }

        public void ChangeCurrentTime(string soundId, float value)
        {
            // Only the first active sound with this id is moved, and tags are not searched.
            var sound = _activeSounds.FirstOrDefault(active => active.Info.Id == soundId);

            if (sound == null)
                return;

            sound.Player.CurrentTime = value;
        }

        private void MuteAudioType(AudioType audioType, bool isMuted)
        {
            var finderSounds = _activeSounds.FindAll(sound => sound.Info.Type == audioType).ToArray();

            SoundsAction(finderSounds, SoundAction.Mute, isMuted);

            switch (audioType)
            {
                case AudioType.Music:
                    _isMusicMuted = isMuted;
                    break;
                case AudioType.Sfx:
                    _isSfxMuted = isMuted;
                    break;
            }
        }

        /// <summary>
        /// args are read by position and cast per action: Mute needs a bool; the mask actions need
        /// a VolumeMask, and the dynamic mask also needs an AnimationCurve and a float. Other types
        /// throw an invalid cast.
        /// </summary>
        private void SoundsAction(AudioPlayToken[] sounds, SoundAction action, params object[] args)
        {
            foreach (var sound in sounds)
            {
                switch (action)
                {
                    case SoundAction.Stop:
                        sound.Player.SafeStop();
                        break;

                    case SoundAction.Pause:
                        sound.Player.SafePause();
                        break;

                    case SoundAction.Resume:
                        sound.Player.SafePlay();
                        break;

                    case SoundAction.Mute:
                        sound.Player.IsMuted = (bool) args[0];
                        break;

                    case SoundAction.AddVolumeMask:
                        sound.Player.AddVolumeMask((VolumeMask) args[0]);
                        break;

                    case SoundAction.RemoveVolumeMask:
                        sound.Player.RemoveVolumeMask((VolumeMask) args[0]);
                        break;

                    case SoundAction.AddDynamicVolumeMask:
                        sound.Player.AddDynamicVolumeMask((VolumeMask) args[0], (AnimationCurve) args[1], (float) args[2]);
                        break;
                }
            }
        }

        /// <summary>
        /// Cases: with no active instance, the sound plays. With StopAndPlay, the first active
        /// instance is stopped (its PlayFinished removes it) and the new one plays. IfNotPlaying
        /// refuses while one is active. Independent plays another copy alongside.
        /// </summary>
        private bool CheckPlayPosibility(string soundId, PlayType playType)
        {
            var existingSound = _activeSounds.FirstOrDefault(sound => sound.Info.Id == soundId);

            if (existingSound != null && playType == PlayType.StopAndPlay)
                existingSound.Player.SafeStop();

            return existingSound == null || playType != PlayType.IfNotPlaying;
        }

        private AudioClip LoadAudioClip(string soundId)
        {
            var soundInfo = _soundsData.FirstOrDefault(info => info.Id == soundId);

            // AudioPath is relative to a Resources folder. A missing asset gives null, and
            // PlaySound then skips the sound.
            if (soundInfo != null) return Resources.Load<AudioClip>(soundInfo.AudioPath);
            return null;
        }

        private void PlayingFinished(AudioPlayToken sound)
        {
            // The token is removed before the clip check, so the finishing sound does not count as
            // a remaining user of its clip.
            _activeSounds.Remove(sound);

            var clip = sound.Player.Clip;
            UnityEngine.Object.Destroy(sound.Player.gameObject);
            // The clip is unloaded only when no other active sound still uses it.
            if (_activeSounds.All(active => active.Player.Clip != clip))
                Resources.UnloadAsset(clip);
        }
    }
}
