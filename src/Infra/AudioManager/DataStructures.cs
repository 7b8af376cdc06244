/*
 * A serializable sound catalog. Each entry maps an id to a category, a Resources-relative clip
 * path and a base volume from 0 to 1.
 */
using System;
using UnityEngine;

namespace Infra.AudioManager
{
    [Serializable]
    public class AudioInfo
    {
        /// <summary>
        /// These strings match the Id and AudioPath field names.
        /// </summary>
        public const string IdName = "Id";
        public const string PathName = "AudioPath";

        public string Id;
        public AudioType Type;

        [AssetPath(typeof(AudioClip), AssetPathAttribute.PathType.ResourcesRelative)]
        public string AudioPath;

        [Range(0, 1)]
        public float Volume = 1f;
    }
    
    [Serializable]
    public class AudioList
    {
        public AudioInfo[] List;
    }
}
