/*
 * Static bridge between the OneSignal SDK and the app. Initialize stores a handler and a
 * notification factory, then registers callbacks for received and opened notifications. Each
 * callback asks the factory to build a BaseNotification from the payload and hands it to the
 * handler, marking opened ones with IsOpen. When OneSignal reports the player id and push token,
 * they are kept in static properties and forwarded to the handler. Until Initialize sets a
 * factory, both callbacks drop every notification.
 */
using System;
using System.Collections.Generic;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Core.BL.Notifications;

namespace Core.Utils
{
    public static class PushNotificationManager
    {
        public interface IHandleNotification
        {
            void NotificationReceive(BaseNotification notification);

            void NotificationOpened(BaseNotification notification);

            void OnIdsAvailable(string playerId, string pushToken);
        }

        public static string PlayerID { get; private set; }

        public static string PushToken { get; private set; }

        public static IHandleNotification HandleNotification { get; set; }


        public interface INotificationFactory
        {
            BaseNotification CreateNotification(string title, string body, IDictionary<string, object> extra);
        }


        public static INotificationFactory NotificationFactory { get; set; }

        public static void Initialize(IHandleNotification handleNotification, INotificationFactory notificationFactory,
            string appId)
        {
            // Stored before StartInit so the callbacks registered below find the handler and
            // factory already set.
            HandleNotification = handleNotification;
            NotificationFactory = notificationFactory;
            OneSignal.Current.SetLogLevel(LOG_LEVEL.VERBOSE, LOG_LEVEL.NONE);
            // InFocusDisplaying None keeps OneSignal from showing its own alert while the app is
            // in the foreground, so delivery goes only through the callbacks.
            OneSignal.Current.StartInit(appId)
                .HandleNotificationReceived(HandleNotificationReceived)
                .HandleNotificationOpened(HandleNotificationOpened)
                .InFocusDisplaying(OSInFocusDisplayOption.None)
                .EndInit();
            OneSignal.Current.IdsAvailable(delegate(string playerID, string pushToken)
            {
                Console.WriteLine("------------");
                Console.WriteLine("Player Id: {0}", playerID);
                Console.WriteLine("Push Token: {0}", pushToken);
                Console.WriteLine("------------");
                PlayerID = playerID;
                PushToken = pushToken;
                // The handler may be null; the ids are kept either way.
                HandleNotification?.OnIdsAvailable(playerID, pushToken);
            });
        }

        public static void RegisterIOS()
        {
            OneSignal.Current.RegisterForPushNotifications();
        }

        private static void HandleNotificationReceived(OSNotification result)
        {
            Console.WriteLine("HandleNotificationReceived: {0}", result.payload.body);

            if (NotificationFactory == null)
            {
                Console.WriteLine("NotificationFactory == null ignoring the notification!");
                return;
            }

            // The as cast yields null when the extra data is not a Dictionary, and the factory
            // then receives null extra.
            var payload = result?.payload?.additionalData as Dictionary<string, object>;
            // The body text goes in as both the title and the body.
            var notification =
                NotificationFactory.CreateNotification(result.payload?.body, result.payload?.body, payload);

            if (notification != null)
                HandleNotification?.NotificationReceive(notification);
        }

        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            Console.WriteLine("HandleNotificationOpened: {0}", result.notification.payload.body);
            if (NotificationFactory == null)
            {
                Console.WriteLine("NotificationFactory == null ignoring the notification!");
                return;
            }

            var payload = result.notification?.payload?.additionalData;
            var notification = NotificationFactory.CreateNotification(result.notification.payload?.body,
                result.notification.payload?.body, payload);

            if (notification != null)
            {
                notification.IsOpen = true;
                HandleNotification?.NotificationOpened(notification);
            }
        }
    }
}
