/*
 * A component that holds an IViewAudioManager reference on a GameObject, for other code to set and
 * read.
 */
using UnityEngine;

namespace Infra.AudioManager
{
    public class ViewAudioLink : MonoBehaviour
    {
        public IViewAudioManager ViewAudioManager { get; set; }
    }
}
