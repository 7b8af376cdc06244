/*
 * Platform hook that schedules notifications, returning ids used later to cancel them, and cancels
 * them by id or all at once.
 */
using System.Collections.Generic;

namespace Infra.Notification
{
    public interface INotificationProcessor
    {
        List<int> ScheduleNotifications(ScheduledNotification[] scheduledNotifications);

        void CancelNotifications();
        void CancelNotifications(List<int> ids);
    }
}
