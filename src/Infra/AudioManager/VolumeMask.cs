/*
 * A mutable volume factor that is compared by reference, so the same instance must be passed to
 * remove it.
 */
namespace Infra.AudioManager
{
    public class VolumeMask
    {
        public float Value { get; set; }
    }
}
