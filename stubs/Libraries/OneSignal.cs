// Stand-in of the OneSignal push SDK: the calls the app makes, and Deliver, by which the device
// console or a test hands the app a push, received in front or opened from the tray.
using System;
using System.Collections.Generic;
using System.IO;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal.Abstractions
{
    public enum LOG_LEVEL
    {
        NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE
    }

    public enum OSInFocusDisplayOption
    {
        None, InAppAlert, Notification
    }

    public class OSNotificationPayload
    {
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
    }
}

namespace Com.OneSignal
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        private Action<OSNotification> _received;
        private Action<OSNotificationOpenedResult> _opened;

        public void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
        {
        }

        public Builder StartInit(string appId) => new Builder(this);

        /// <summary>
        /// The player id is made once and kept in the app's private folder.
        /// </summary>
        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "onesignal-player-id");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
            callback(File.ReadAllText(file), "push-token-" + File.ReadAllText(file));
        }

        public void RegisterForPushNotifications()
        {
        }

        /// <summary>
        /// A push arrives: received (app in front or not) or opened from the tray. additionalData's
        /// "contents" is the title shown.
        /// </summary>
        public void Deliver(Dictionary<string, object> additionalData, bool opened)
        {
            var notification = new OSNotification
            {
                payload = new OSNotificationPayload
                {
                    body = additionalData.TryGetValue("contents", out var title) ? title?.ToString() : "",
                    additionalData = additionalData
                }
            };
            if (opened) _opened?.Invoke(new OSNotificationOpenedResult {notification = notification});
            else _received?.Invoke(notification);
        }

        public class Builder
        {
            private readonly OneSignal _owner;

            internal Builder(OneSignal owner)
            {
                _owner = owner;
            }

            public Builder HandleNotificationReceived(Action<OSNotification> handler)
            {
                _owner._received = handler;
                return this;
            }

            public Builder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler)
            {
                _owner._opened = handler;
                return this;
            }

            public Builder InFocusDisplaying(OSInFocusDisplayOption option) => this;

            public void EndInit()
            {
            }
        }
    }
}
