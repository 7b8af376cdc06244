/*
 * Wraps one Unity AudioSource and tracks its own play status and elapsed time, so it can detect
 * the end of a non-looping clip and raise PlayFinished. Every frame, Update also sets the output
 * volume to BaseVolume times the product of all attached masks. Coroutines can animate a mask's
 * value along a curve. Clip must be set before playing or assigning CurrentTime, because both read
 * its length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Infra.AudioManager
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourcePlayer : MonoBehaviour
    {
        /// <summary>
        /// Only Playing lets Update advance the tracked time.
        /// </summary>
        private PlayStatus _playStatus;
        
        /// <summary>
        /// Duplicates are allowed, and each copy multiplies the volume again. Example: masks 0.5
        /// and 0.8 with BaseVolume 1 give 0.4.
        /// </summary>
        private List<VolumeMask> _volumeMasks = new List<VolumeMask>();
        private Dictionary<VolumeMask, IEnumerator> _volumeRoutines = new Dictionary<VolumeMask, IEnumerator>();
        private AudioSource _source;
        /// <summary>
        /// Elapsed time is counted from frame deltas, separately from _source.time, and is reset to
        /// zero on stop.
        /// </summary>
        private float _curTime;
        
        public event Action PlayFinished;
        
        public AudioClip Clip
        {
            get => _source.clip;
            set => _source.clip = value;
        }
        
        public bool IsMuted
        {
            get => _source.mute;
            set => _source.mute = value;
        }

        public bool IsLooped
        {
            get => _source.loop;
            set => _source.loop = value;
        }

        public float CurrentTime
        {
            get => _source.time;
            set
            {
                _source.time = Mathf.Clamp(value, 0, _source.clip.length);
                // Example: setting 12 on a 10 second clip stores 10. A playing, non-looped source
                // is then stopped on the next Update.
                _curTime = Mathf.Clamp(value, 0, _source.clip.length);
            }
        }

        public float BaseVolume { get; set; }
        
        public void SafePlay()
        {
            // Play restarts a sound that is already playing, so its tracked time starts again too.
            if (_playStatus == PlayStatus.Playing)
                _curTime = 0;
            _source.Play();
            _playStatus = PlayStatus.Playing;
        }

        /// <summary>
        /// The Paused status stops Update from adding time, so the pause does not count toward the
        /// clip's end.
        /// </summary>
        public void SafePause()
        {
            _source.Pause();
            _playStatus = PlayStatus.Paused;
        }

        public void SafeStop()
        {
            // PlayFinished is raised on every call, whatever the current status.
            Stopping();
        }

        public void AddVolumeMask(VolumeMask volumeMask)
        {
            _volumeMasks.Add(volumeMask);
        }

        public void RemoveVolumeMask(VolumeMask volumeMask)
        {
            _volumeMasks.Remove(volumeMask);
        }

        /// <summary>
        /// An existing entry is removed and re-added with the curve start value. An older routine
        /// for the same mask is stopped, so only the new one writes its value.
        /// </summary>
        public void AddDynamicVolumeMask(VolumeMask volumeMask, AnimationCurve curve, float duration, Action<bool> onEnd = null)
        {
            if (_volumeMasks.Contains(volumeMask))
                RemoveVolumeMask(volumeMask);
            if (_volumeRoutines.TryGetValue(volumeMask, out var olderRoutine))
                StopCoroutine(olderRoutine);

            volumeMask.Value = curve.Evaluate(0);
            AddVolumeMask(volumeMask);
            
            _volumeRoutines[volumeMask] = VolumeRoutine(volumeMask, curve, duration, onEnd);
            StartCoroutine(_volumeRoutines[volumeMask]);
        }

        private void Awake()
        {
            _source = GetComponent<AudioSource>();
            _playStatus = PlayStatus.Stopped;
        }

        private void Update()
        {
            // Looped clips never end by themselves. They finish only through SafeStop.
            if (_playStatus == PlayStatus.Playing && !IsLooped)
            {
                _curTime += Time.deltaTime;

                // Example: a 2 second clip at 60 frames per second reaches its length after about
                // 120 frames.
                if (_curTime >= _source.clip.length)
                    Stopping();
            }

            // Volume is recomputed every frame in any status, so mask changes apply even while
            // paused.
            var volume = 1f;
            
            foreach (var volumeMask in _volumeMasks)
                volume *= volumeMask.Value;
            
            _source.volume = volume * BaseVolume;
        }

        private void Stopping()
        {
            _source.Stop();
            _playStatus = PlayStatus.Stopped;
            _curTime = 0;
            
            // The event fires after the state is reset, so handlers see a stopped player.
            PlayFinished?.Invoke();
        }

        /// <summary>
        /// Example: with duration 2, at time 1 the mask gets curve.Evaluate(0.5). If the mask is
        /// removed, the routine ends early and reports false.
        /// </summary>
        private IEnumerator VolumeRoutine(VolumeMask mult, AnimationCurve curve, float duration, Action<bool> onEnd = null)
        {
            for (var time = 0f; time <= duration; time += Time.deltaTime)
            {
                if (!_volumeMasks.Contains(mult))
                {
                    onEnd?.Invoke(false);
                    yield break;
                }

                mult.Value = curve.Evaluate(time / duration);
                yield return null;
            }

            // The final curve value is written only if the mask is still attached.
            if (_volumeMasks.Contains(mult))
                mult.Value = curve.Evaluate(1);
            
            onEnd?.Invoke(true);
        }
    }
}
