// Stand-in of Plugin.CurrentActivity: follows the app's activities to know the one in front.
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
        public static CurrentActivityImplementation Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        private Application _application;

        /// <summary>
        /// The activity last created, started or resumed; null once it is destroyed.
        /// </summary>
        public Activity Activity { get; set; }

        public Context AppContext => _application;

        public void Init(Application application)
        {
            if (_application == application) return;
            _application = application;
            application.RegisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;

        public void OnActivityStarted(Activity activity) => Activity = activity;

        public void OnActivityResumed(Activity activity) => Activity = activity;

        public void OnActivityPaused(Activity activity) { }

        public void OnActivityStopped(Activity activity) { }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }

        public void OnActivityDestroyed(Activity activity)
        {
            if (Activity == activity) Activity = null;
        }
    }
}
