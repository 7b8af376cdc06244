/*
 * Links one play's catalog entry, its player and its caller's tag.
 */
namespace Infra.AudioManager
{
    public class AudioPlayToken
    {
        public AudioInfo Info { get; set; }
        public AudioSourcePlayer Player { get; set; }
        public string Tag { get; set; }
    }
}
