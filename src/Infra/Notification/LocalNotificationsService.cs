/*
 * Schedules local notifications while the app is away and cancels them when it returns. On focus
 * loss or quit it first cancels anything pending. Then, if notifications are enabled, it gathers
 * entries from every scheduler, sorts them by time, passes them to the processor and saves the
 * returned ids in local storage. On focus restore it cancels the saved ids, clears the saved list
 * and asks the processor to cancel everything. Initialize adds three event subscriptions and
 * Dispose removes the same three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Infra.Core;
using Infra.Observers;
using XLog;

namespace Infra.Notification
{
    public class LocalNotificationsService : ILocalNotificationsService, IDisposable, IService
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(LocalNotificationsService));

        /// <summary>
        /// Resolves to "LocalNotificationsService_NotificationIdsKey"; the saved id list lets a
        /// later cancel reach notifications scheduled by an earlier call.
        /// </summary>
        private const string NotificationIdsKey = nameof(LocalNotificationsService) + "_" + nameof(NotificationIdsKey);

        private readonly ILocalStorage _localStorage;
        private readonly INotificationProcessor _notificationProcessor;
        private readonly List<ILocalNotificationScheduler> _notificationSchedulers;
        private readonly INotificationSettingsHandler _notificationSettings;
        private readonly ApplicationEvents _applicationEvents;

        public LocalNotificationsService(ILocalStorage localStorage,
            INotificationProcessor notificationProcessor, 
            List<ILocalNotificationScheduler> notificationSchedulers,
            INotificationSettingsHandler notificationSettings, ApplicationEvents applicationEvents)
        {
            _localStorage = localStorage;
            _notificationProcessor = notificationProcessor;
            _notificationSchedulers = notificationSchedulers;
            _notificationSettings = notificationSettings;
            _applicationEvents = applicationEvents;
        }

        public Task Initialize(CancellationToken stopToken)
        {
            _applicationEvents.FocusRestore += ApplicationEventsOnFocusRestore; 
            _applicationEvents.FocusLost += ApplicationEventsOnFocusLost;
            // Quitting reuses the focus-lost handler, so notifications are also scheduled on exit.
            _applicationEvents.ApplicationQuitting += ApplicationEventsOnFocusLost;
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _applicationEvents.FocusRestore -= ApplicationEventsOnFocusRestore;
            _applicationEvents.FocusLost -= ApplicationEventsOnFocusLost;
            _applicationEvents.ApplicationQuitting -= ApplicationEventsOnFocusLost;
        }

        private void ApplicationEventsOnFocusLost()
        {
            Log.Info("Scheduled notifications: ApplicationEventsOnFocusLost");
            ScheduleNotification();
        }

        private void ApplicationEventsOnFocusRestore()
        {
            Log.Info("Scheduled notifications: ApplicationEventsOnFocusRestore");
            CancelNotifications();
        }

        /// <summary>
        /// Cancels the saved ids first and then always calls cancel-all; when storage returns null,
        /// only cancel-all runs.
        /// </summary>
        private void CancelNotifications()
        {
            var notificationIds = _localStorage.GetData<List<int>>(NotificationIdsKey);
            if (notificationIds != null)
            {
                Log.Info($"Cancel notifications: {string.Join(", ", notificationIds)} ");
                _notificationProcessor.CancelNotifications(notificationIds);
                // Storing an empty list keeps the same ids from being cancelled again on the next
                // call.
                _localStorage.SetData(NotificationIdsKey, new List<int>());
            }

            _notificationProcessor.CancelNotifications();
        }

        private void ScheduleNotification()
        {
            // Cancelling first stops repeated focus-loss events from stacking duplicates, and it
            // still clears old notifications when scheduling is disabled.
            CancelNotifications();

            if (!_notificationSettings.IsNotificationsEnabled)
            {
                return;
            }

            var notifications = new List<ScheduledNotification>();
            foreach (var scheduler in _notificationSchedulers)
            {
                var schedulerNotifications = scheduler.GetNotifications();
                // A scheduler may return null, which is skipped so AddRange does not throw.
                if (schedulerNotifications != null)
                {
                    notifications.AddRange(schedulerNotifications);
                }
            }

            // Orders entries earliest first, so an 18:00 entry goes before a 20:00 one whichever
            // scheduler produced it.
            notifications.Sort((x, y) => x.Time.CompareTo(y.Time));

            Log.Info("Scheduled notifications: " + Environment.NewLine +
                     string.Concat(notifications.Select(x => x + Environment.NewLine).ToList()));

            var notificationIds = _notificationProcessor.ScheduleNotifications(notifications.ToArray());

            Log.Info($"Save notifications: {string.Join(", ", notificationIds)}");

            // Saving exactly these ids lets the next focus restore cancel them.
            _localStorage.SetData(NotificationIdsKey, notificationIds);
        }
    }
}
