/*
 * Platform-neutral notification fields; the nullable id, badge and delivery time let
 * implementations tell unset values apart, and Scheduled is read-only.
 */
using System;

namespace Infra.Notification.iOS
{
    public interface IGameNotification
    {
        int? Id { get; set; }

        string Title { get; set; }

        string Body { get; set; }

        string Subtitle { get; set; }

        string Group { get; set; }

        int? BadgeNumber { get; set; }

        DateTime? DeliveryTime { get; set; }

        bool Scheduled { get; }

        string SmallIcon { get; set; }

        string LargeIcon { get; set; }

    }
}
