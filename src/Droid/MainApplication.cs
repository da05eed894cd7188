using System;
using Android.App;
using Android.Runtime;
using Droid.Notification;
using Plugin.CurrentActivity;

namespace Droid
{
    /// <summary>
    /// Created before the first screen: tracks the activity in front and starts push.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public NotificationHandler NotificationHandler { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            CrossCurrentActivity.Current.Init(this);
            NotificationHandler = new NotificationHandler();
        }
    }
}
