/*
 * Shared tag strings passed as soundTag, so a group of sounds can be stopped or paused together.
 */
namespace Infra.AudioManager
{
    public static class AudioTags
    {
        public const string TileBuilder = "TileBuilder";
        public const string Popup = "Popup";
    }
}
