/*
 * Holds a notification's fixed title and text, plus a settable integer id.
 */
namespace Infra.Notification
{
    public class LocalNotificationMessage
    {
        public readonly string Title;
        public readonly string Message;

        public LocalNotificationMessage(string title, string message)
        {
            Title = title;
            Message = message;
        }

        /// <summary>
        /// Unlike the readonly text, this can be assigned after construction.
        /// </summary>
        public int Id { get; set; }
    }
}
