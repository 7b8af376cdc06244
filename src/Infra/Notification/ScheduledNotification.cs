/*
 * Pairs a message with a local delivery time and an optional repeat interval; the service sorts by
 * Time and logs with ToString.
 */
using System;

namespace Infra.Notification
{
    public class ScheduledNotification
    {
        public readonly LocalNotificationMessage Message;
        public DateTime Time;
        public bool IsRepeated { get; set; }

        private TimeSpan _repeatInterval = TimeSpan.Zero;
        public TimeSpan RepeatInterval {
            get => _repeatInterval;
            set
            {
                // IsRepeated follows the interval: any positive span sets it true, and zero or
                // negative sets it false.
                IsRepeated = value > TimeSpan.Zero;
                _repeatInterval = value;
            }
        }

        public ScheduledNotification(LocalNotificationMessage message, DateTime time)
        {
            Message = message;
            // ToLocalTime converts UTC values, treats Unspecified ones as UTC, and leaves Local
            // ones unchanged.
            Time = time.ToLocalTime();
        }

        public override string ToString()
        {
            return $"Local notification: {Message.Title}: {Message.Message}, starting time: { Time:G}";
        }
    }
}
