/*
 * Sends scheduled notifications through the Unity Android notification center, all on one
 * high-importance channel. The constructor registers that channel and subscribes a handler that
 * writes each received notification's id, title, body and channel to the trace log.
 * ScheduleNotifications turns each ScheduledNotification into an AndroidNotification, sends it and
 * returns the platform ids. Those ids can later be passed to CancelNotifications(ids), while the
 * parameterless overload clears everything at once.
 */
using System.Collections.Generic;
using Unity.Notifications.Android;
using XLog;

namespace Infra.Notification.Android
{
    public class AndroidNotificationProcessor : INotificationProcessor
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(AndroidNotificationProcessor));

        /// <summary>
        /// Every notification is sent on this one channel, registered in the constructor before any
        /// send.
        /// </summary>
        private const string DefaultChannelId = "com.default.play";

        public AndroidNotificationProcessor()
        {
            Log.Info($"Init notifications channel: {DefaultChannelId}");
            AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel()
                {
                    Id = DefaultChannelId, 
                    Name = "Default Channel",
                    Importance = Importance.High,
                    Description = "Generic notifications"
                });
            // Received notifications are only logged.
            AndroidNotificationCenter.OnNotificationReceived += AndroidNotificationCenterOnOnNotificationReceived;
        }

        /// <summary>
        /// Called by the notification center with the platform id, the notification and its channel
        /// id, and only builds one multi-line trace message from them.
        /// </summary>
        private void AndroidNotificationCenterOnOnNotificationReceived(int id,
            AndroidNotification notification, string channel)
        {
            string message = $"Notification received : {id}\n";
            message += "\n Notification received: ";
            message += "\n .Title: " + notification.Title;
            message += "\n .Body: " + notification.Text;
            message += "\n .Channel: " + channel;
            Log.Trace(message);
        }

        /// <summary>
        /// Returns one id per input, in input order, so an empty array gives an empty list. A null
        /// array or a null Message throws before or during the loop.
        /// </summary>
        public List<int> ScheduleNotifications(ScheduledNotification[] scheduledNotifications)
        {
            var ids = new List<int>();
            foreach (var n in scheduledNotifications)
            {
                var notification = new AndroidNotification();

                notification.Title = n.Message.Title;
                notification.Text = n.Message.Message;
                // Time was already converted to local time by the ScheduledNotification
                // constructor.
                notification.FireTime = n.Time;
                notification.SmallIcon = "icon_0";
                // The repeat interval is copied only when repetition is on, leaving the platform
                // default otherwise.
                if (n.IsRepeated)
                {
                    notification.RepeatInterval = n.RepeatInterval;
                }

                // The returned platform id is what the service stores and later passes to
                // CancelNotifications(ids).
                ids.Add(AndroidNotificationCenter.SendNotification(notification, DefaultChannelId));
            }

            return ids;
        }

        public void CancelNotifications()
        {
            // Removes all of the app's notifications, including any not sent through this class.
            AndroidNotificationCenter.CancelAllNotifications();
        }

        /// <summary>
        /// Cancels each id in turn, so an empty list does nothing.
        /// </summary>
        public void CancelNotifications(List<int> ids)
        {
            foreach (var id in ids)
            {
                AndroidNotificationCenter.CancelNotification(id);
            }
        }
    }
}
