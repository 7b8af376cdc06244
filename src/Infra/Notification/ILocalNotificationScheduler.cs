/*
 * Lets each notification source supply the notifications it wants scheduled; a null return is
 * tolerated.
 */
using System.Collections.Generic;

namespace Infra.Notification
{
    public interface ILocalNotificationScheduler
    {
        List<ScheduledNotification> GetNotifications();
    }
}
