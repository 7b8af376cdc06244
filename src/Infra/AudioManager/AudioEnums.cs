/*
 * Sound categories, rules for replaying a sound that is already active, and a player's playback
 * state.
 */
namespace Infra.AudioManager
{
    public enum AudioType
    {
        Music,
        Sfx
    }
    
    public enum PlayType
    {
        StopAndPlay,
        IfNotPlaying,
        Independent
    }
    
    public enum PlayStatus
    {
        Playing,
        Paused,
        Stopped
    }
}
