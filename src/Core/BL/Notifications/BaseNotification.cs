/*
 * Notification shapes built by NotificationFactory; SimpleNotification adds the id of the news
 * item, car or storyline it refers to.
 */
using System;

namespace Core.BL.Notifications
{
    public class SimpleNotification : BaseNotification
    {
        public string Id { get; set; }
    }

    public abstract class BaseNotification
    {
        public int Type { get; set; }
        public string Logo { get; set; }
        public string Title { get; set; }

        public string Message { get; set; }

        public bool IsOpen { get; set; }
    }
}
