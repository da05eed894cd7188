/*
 * Receives push notifications and turns them into navigation. The constructor registers this
 * instance with PushNotificationManager and as an observer of the whole process's lifecycle, whose
 * start and stop events keep IsBackground current. Received and opened notifications are posted to
 * the main thread, filtered by foreground state and user type, then mapped to an activity intent.
 * In the background the activity is started directly; in the foreground a dialog asks the user
 * first.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Arch.Lifecycle;
using Core;
using Core.BL.Notifications;
using Core.Resource.Page;
using Core.Utils;
using Int.Core.Network;
using Com.OneSignal;
using Java.Interop;
using static Android.Arch.Lifecycle.Lifecycle;
using Plugin.CurrentActivity;
using Droid.Page.My;
using Droid.Page.News;
using static Core.Constans;

namespace Droid.Notification
{
    public class NotificationHandler : Java.Lang.Object, ILifecycleObserver, PushNotificationManager.IHandleNotification
    {
        public const string TAG = "NotificationHandler";

        /// <summary>
        /// Starts as true until the process lifecycle reports a start; it reflects the app as a
        /// whole, not a single activity.
        /// </summary>
        public bool IsBackground { get; private set; } = true;

        private readonly Handler _mainHandler;
        private PropertyChangedEventHandler _loginUserHandler;

        public NotificationHandler() {
            PushNotificationManager.Initialize(this, new NotificationFactory(), OneSignalAppId);
            ProcessLifecycleOwner.Get().Lifecycle.AddObserver(this);
            _mainHandler = new Handler(Looper.MainLooper);
        }

        /// <summary>
        /// Falls back to the application context when no activity is current, for example when a
        /// notification is opened while the app is in the background.
        /// </summary>
        public Context Context => CrossCurrentActivity.Current.Activity ?? CrossCurrentActivity.Current.AppContext;

        /// <summary>
        /// Unregisters from the process lifecycle so the owner stops calling this instance after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) 
                ProcessLifecycleOwner.Get().Lifecycle.RemoveObserver(this);
            base.Dispose(disposing);
        }

        /// <summary>
        /// Export makes the method callable from Java, so the lifecycle library can invoke it for
        /// the matching event.
        /// </summary>
        [Event.OnStop, Export]
        public void OnStop() {
            IsBackground = true;
        }

        [Event.OnStart, Export]
        public void OnStart() {
           IsBackground = false;
        }

        /// <summary>
        /// Notifications that arrive while the app is in the background produce no in-app action
        /// here.
        /// </summary>
        public void NotificationReceive(BaseNotification notification) {
            if (IsBackground) return;
            _mainHandler.Post(() => NotificationOpenedCallback(notification));
        }

        /// <summary>
        /// Opened notifications are posted in any state, and the callback lets them through even in
        /// the background.
        /// </summary>
        public void NotificationOpened(BaseNotification notification) {
            _mainHandler.Post(() => NotificationOpenedCallback(notification));
        }

        /// <summary>
        /// The player id, not pushToken, is stored both as the notification token and as the device
        /// id.
        /// </summary>
        public void OnIdsAvailable(string playerId, string pushToken) {
            DeviceInfo.InsertNotificationToken(playerId);
            AppData.Instance.SaveDeviceId(playerId);
        }

        
        private void StartActivity(Intent intent) {
            Context.StartActivity(intent);
        }

        private void NotificationOpenedCallback(BaseNotification notification) {
            // Drops null notifications, and also drops notifications that were not opened while
            // the app is in the background.
            if (notification == null || (!notification.IsOpen && IsBackground)) return;
            // Guests get no navigation from pushes; owners and admins do.
            if(AppData.Instance.UserTypeLogin != TypeApplication.Guest) ManageNotification(notification);
        }

        private void ManageNotification(BaseNotification notification) {
            var handler = new Handler(Looper.MainLooper);
            handler.Post(() => {
                // A null intent means the notification type has no target screen, so nothing
                // happens.
                var (intent, flags) = CreateIntent(notification, Context);
                if (intent == null) return;

                intent.AddFlags(flags);
                // In the background only opened notifications reach this point, so the screen
                // opens directly; in the foreground a dialog with the notification's title and
                // message asks before opening it.
                if (IsBackground) {
                    StartActivity(intent);
                } else {
                    ShowNotificationDialog(notification, intent, Context);
                }
            });
        }

        private static void ShowNotificationDialog(BaseNotification notification, Intent intent, Context context) {
            // Built on the current activity rather than Context because a dialog needs an activity
            // window; this runs only in the foreground, when an activity is current.
            var alert = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity)
                .SetTitle(notification.Title)
                .SetMessage(notification.Message)
                .SetNegativeButton(RPopup.Cancel, (sender, e) => { })
                .SetPositiveButton(RPopup.Ok, (sender, e) => { context.StartActivity(intent); })
                .Create();
            alert.Show();
        }

        private static (Intent, ActivityFlags) CreateIntent(BaseNotification notification, Context context) {
            Intent intent = null;
            // NewTask allows starting from the application context, and SingleTop reuses the
            // target if it is already on top.
            var flags = ActivityFlags.SingleTop | ActivityFlags.NewTask;

            switch (notification.Type) {
                // Each case sets FromNotification and passes the parsed id under its own extra
                // key; a type with no case returns a null intent.
                case TypeNotification.News:
                    AppData.Instance.FromNotification = true;
                    // A non-numeric Id leaves newsId at 0, so the screen opens with id 0 rather
                    // than failing.
                    int.TryParse(((SimpleNotification)notification).Id, out var newsId);
                    intent = new Intent(context, typeof(NewsDetails));
                    intent.PutExtra("news_id", newsId);
                    break;
                case TypeNotification.Storyline:
                    AppData.Instance.FromNotification = true;
                    int.TryParse(((SimpleNotification) notification).Id, out var storylineCarId);
                    intent = new Intent(context, typeof(MyCarDetails));
                    intent.PutExtra("carid_storyLine", storylineCarId);
                    break;
                case TypeNotification.Car:
                    AppData.Instance.FromNotification = true;
                    int.TryParse(((SimpleNotification) notification).Id, out var carId);
                    // Admins land on the admin car list and everyone else on their own car list,
                    // both with the same car_id extra.
                    intent = AppData.Instance.UserTypeLogin == TypeApplication.Admin ? new Intent(context, typeof(CarListAdmin)) : new Intent(context, typeof(MyCarList));
                    intent.PutExtra("car_id", carId);
                    break;
            }

            return (intent, flags);
        }
    }
}
