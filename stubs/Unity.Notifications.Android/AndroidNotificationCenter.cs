// Stand-in for the phone's notification centre (Unity's Android notifications package): it keeps
// the registered channels and the pending notifications, hands out a new id for each one sent, and
// shows both read-only for the example and the tests. Nothing is shown on a screen.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        None,
        Low,
        Default,
        High
    }

    public class AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Importance Importance { get; set; }
        public string Description { get; set; }
    }

    public class AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
        public string SmallIcon { get; set; }
        public TimeSpan? RepeatInterval { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly Dictionary<string, AndroidNotificationChannel> ChannelsById =
            new Dictionary<string, AndroidNotificationChannel>();
        private static readonly Dictionary<int, AndroidNotification> PendingById =
            new Dictionary<int, AndroidNotification>();
        private static int _lastId;

        public static event Action<int, AndroidNotification, string> OnNotificationReceived;

        public static IReadOnlyDictionary<string, AndroidNotificationChannel> Channels => ChannelsById;
        public static IReadOnlyDictionary<int, AndroidNotification> Pending => PendingById;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            ChannelsById[channel.Id] = channel;
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            if (!ChannelsById.ContainsKey(channelId))
                throw new InvalidOperationException($"No notification channel {channelId}");

            PendingById[++_lastId] = notification;
            return _lastId;
        }

        public static void CancelNotification(int id)
        {
            PendingById.Remove(id);
        }

        public static void CancelAllNotifications()
        {
            PendingById.Clear();
        }
    }
}
