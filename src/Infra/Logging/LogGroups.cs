/*
 * Holds log group name constants; Network is the only one declared.
 */
namespace Infra.Logging
{
    public static class LogGroups
    {
        public const string Network = "Network";
    }
}
