/*
 * No-op processor: scheduling returns an empty id list, so the service saves no ids, and both
 * cancel calls do nothing.
 */
using System.Collections.Generic;

namespace Infra.Notification
{
    public class NotificationProcessorStub : INotificationProcessor
    {
        public List<int> ScheduleNotifications(ScheduledNotification[] scheduledNotifications)
        {
            return new List<int>();
        }

        public void CancelNotifications()
        {
        }

        public void CancelNotifications(List<int> ids)
        {
        }
    }
}
