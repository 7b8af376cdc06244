/*
 * Holds the notification setting in memory, loading it from local storage once and saving it on
 * every change.
 */
using Infra.Notification;
using Infra.Core;

namespace ColorGarden.GameSettings
{
    public class GameSettingsHandler : INotificationSettingsHandler
    {
        public const string NotificationDisabled = "GameSettings_NotificationDisabled";

        private readonly ILocalStorage _localStorage;

        public bool IsNotificationsEnabled { get; private set; }

        public GameSettingsHandler(ILocalStorage localStorage)
        {
            _localStorage = localStorage;
            // The key stores the inverse, so a stored false means enabled.
            IsNotificationsEnabled = !_localStorage.GetData<bool>(NotificationDisabled);
        }

        public void SetNotificationsState(bool isEnabled)
        {
            IsNotificationsEnabled = isEnabled;
            // Negated to match that inverted key.
            _localStorage.SetData(NotificationDisabled, !isEnabled);
        }
    }
}
