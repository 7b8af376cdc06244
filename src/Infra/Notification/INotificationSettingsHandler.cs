/*
 * Reports and changes whether notifications are enabled; scheduling is skipped when this is false.
 */
namespace Infra.Notification
{
    public interface INotificationSettingsHandler
    {
        bool IsNotificationsEnabled { get; }
        void SetNotificationsState(bool isEnabled);
    }
}
