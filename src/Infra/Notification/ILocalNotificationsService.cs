/*
 * Declares an interface for local notification services that has no members.
 */
namespace Infra.Notification
{
    public interface ILocalNotificationsService
    {
    }
}
