using System;

namespace Infra.Notification.iOS
{
    /// <summary>
    /// Basic interface defining the contract between the core API & external dependencies.
    /// </summary>
    public interface IGameNotificationsPlatform
    {
        /// <summary>
        /// Callback fired when a notification is received in the foreground.
        /// Its value is cached and fired as soon as it's registered. Please make sure you
        /// are registering to this callback as soon as parent object is ready.
        /// </summary>
        event Action<IGameNotification> NotificationReceived;

        /// <summary>
        /// Creates a new notification from concrete type.
        /// </summary>
        /// <returns>Notification</returns>
        IGameNotification CreateNotification();

        /// <summary>
        /// Schedules a notification to be displayed at a concrete time with a timezone configured for Android.
        /// </summary>
        /// <param name="gameNotification">Platform Abstracted notification to be schedulded at Android Notification Clock</param>
        void ScheduleNotification(IGameNotification gameNotification);

        /// <summary>
        /// Cancel a notification at a concrete notification clock.
        /// </summary>
        /// <param name="notificationId">Notification Id in the clock to be removed</param>
        void CancelNotification(int notificationId);

        /// <summary>
        /// Dismisses a displayed notification.
        /// </summary>
        /// <param name="notificationId">Notification Id displayed by the status bar to be removed</param>
        void DismissNotification(int notificationId);

        /// <summary>
        /// Cancels all notification scheduled in the Notification clock.
        /// </summary>
        void CancelAllScheduledNotifications();

        /// <summary>
        /// Dismisses all notifications displayed in the status bar.
        /// </summary>
        void DismissAllDisplayedNotifications();

        /// <summary>
        /// Should be called by the game when the application enter in the foreground state.
        /// </summary>
        void OnForeground();

        /// <summary>
        /// Should be called by the game when the application enter in the background state.
        /// </summary>
        void OnBackground();
    }

    /// <summary>
    /// Extension implementation at Unity-level with all the features.
    /// </summary>
    /// <typeparam name="TNotificationType">It is the unity's concrete notification class created to handle extra features.</typeparam>
    public interface IGameNotificationsPlatform<TNotificationType> : IGameNotificationsPlatform where TNotificationType : IGameNotification
    {
        /// <summary>
        /// Creates a new notification from concrete type.
        /// </summary>
        /// <returns>Concrete Notification Type</returns>
        new TNotificationType CreateNotification();

        /// <summary>
        /// Schedules a notification to be displayed at a concrete time with a timezone configured.
        /// </summary>
        /// <param name="notification">Unity notification type to be schedulded at Concrete platform Notification Clock</param>
        void ScheduleNotification(TNotificationType notification);
    }
}
