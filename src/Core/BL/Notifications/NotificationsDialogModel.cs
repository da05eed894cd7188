/*
 * Holds a title and a message, nothing more.
 */
namespace Core.BL.Notifications
{
    public class NotificationsDialogModel 
    {
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
