// Stand-in of Android's Android.App: activities and their back stack on the main thread, the application, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string Label { get; set; }
    public string Theme { get; set; }
    public bool MainLauncher { get; set; }
    public bool NoHistory { get; set; }
    public ScreenOrientation ScreenOrientation { get; set; }
    public ConfigChanges ConfigurationChanges { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute { }

public class Application : Context
{
    internal readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();
    protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }
    internal Application() { }
    public virtual void OnCreate() { }
    public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Add(callback);

    public interface IActivityLifecycleCallbacks
    {
        void OnActivityCreated(Activity activity, Bundle savedInstanceState);
        void OnActivityStarted(Activity activity);
        void OnActivityResumed(Activity activity);
        void OnActivityPaused(Activity activity);
        void OnActivityStopped(Activity activity);
        void OnActivitySaveInstanceState(Activity activity, Bundle outState);
        void OnActivityDestroyed(Activity activity);
    }
}

public class Activity : Context
{
    internal int State; // 0 new or destroyed, 1 created, 2 started, 3 resumed
    internal bool Finishing, Destroyed;
    internal View Content;
    internal readonly List<Dialog> Dialogs = new List<Dialog>();
    public Intent Intent { get; set; }
    public LayoutInflater LayoutInflater => new LayoutInflater(this);
    /// <summary>
    /// Overrides here need not call their base method, whereas Android throws
    /// SuperNotCalledException when an OnCreate, OnStart, OnResume, OnPause, OnStop or OnDestroy
    /// override skips it.
    /// </summary>
    protected internal virtual void OnCreate(Bundle savedInstanceState) { }
    protected internal virtual void OnStart() { }
    protected internal virtual void OnResume() { }
    protected internal virtual void OnPause() { }
    protected internal virtual void OnStop() { }
    protected internal virtual void OnDestroy() { }
    protected internal virtual void OnNewIntent(Intent intent) { }
    public virtual void OnBackPressed() => Finish();
    public virtual void OnLowMemory() { }

    /// <summary>Queued like StartActivity, so an activity started just before is on top first.</summary>
    public void Finish()
    {
        if (!Finishing) Looper.MainLooper.Post(() => Am.Finish(this));
        Finishing = true;
    }

    public void SetContentView(int layoutResID) => Content = LayoutInflater.Inflate(layoutResID, null);
    public T FindViewById<T>(int id) where T : View => (T) Content?.Find(id);

    public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrent) action(); else Looper.MainLooper.Post(action); }

    /// <summary>Granted unless Screen.DeniedPermissions names it; answered later on the main thread.</summary>
    public void RequestPermissions(string[] permissions, int requestCode)
    {
        // No prompt is shown and the activity is not paused, whereas on Android the user answers a
        // system dialog that pauses the activity.
        var results = permissions.Select(p => Screen.DeniedPermissions.Contains(p) ? Permission.Denied : Permission.Granted).ToArray();
        lock (Am.Granted) Am.Granted.UnionWith(permissions.Where((p, i) => results[i] == Permission.Granted));
        Looper.MainLooper.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
    }

    public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    /// <summary>
    /// This is always false here, whereas Android returns true once the user has denied the
    /// permission without asking not to be asked again.
    /// </summary>
    public bool ShouldShowRequestPermissionRationale(string permission) => false;
}

/// <summary>The activity manager: the back stack and the lifecycle steps, on the main thread.</summary>
internal static class Am
{
    internal static Application App;
    internal static readonly List<Activity> Stack = new List<Activity>();
    internal static readonly HashSet<string> Granted = new HashSet<string>();
    internal static bool Front;

    internal static Activity Top { get { lock (Stack) return Stack.LastOrDefault(); } }

    internal static void Reset()
    {
        lock (Stack) Stack.Clear();
        lock (Granted) Granted.Clear();
        (Front, App) = (false, null);
    }

    internal static Permission Check(string p) { lock (Granted) return Granted.Contains(p) && !Screen.DeniedPermissions.Contains(p) ? Permission.Granted : Permission.Denied; }

    internal static void Start(Intent intent) => Looper.MainLooper.Post(() =>
    {
        var top = Top;
        Activity target;
        lock (Stack) target = (intent.Flags & ActivityFlags.ClearTop) != 0 ? Stack.LastOrDefault(a => a.GetType() == intent.Component) : null;
        if (target != null)
        {
            // ClearTop: the screens above it close, and it is made anew unless SingleTop keeps it.
            while (Top != target) Kill(Top);
            if ((intent.Flags & ActivityFlags.SingleTop) == 0) Kill(target);
            top = Top;
        }

        if (top?.GetType() == intent.Component && (intent.Flags & ActivityFlags.SingleTop) != 0)
        {
            Move(top, Math.Min(top.State, 2));
            top.OnNewIntent(intent);
            Move(top, 3);
            return;
        }

        if (top != null) Move(top, Math.Min(top.State, 2));
        var activity = (Activity) Activator.CreateInstance(intent.Component);
        activity.Intent = intent;
        lock (Stack) Stack.Add(activity);
        Move(activity, 3);
        if (top == null || top.Destroyed) return;
        Move(top, 1);
        if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Kill(top);
    });

    internal static void Finish(Activity a)
    {
        if (a.Destroyed) return;
        var wasTop = a == Top;
        Kill(a);
        if (wasTop && Front && Top != null) Move(Top, 3);
        else if (Top == null) ToBack();
    }

    private static void Kill(Activity a)
    {
        Move(a, 0);
        (a.Finishing, a.Destroyed) = (true, true);
        a.Dialogs.Clear();
        lock (Stack) Stack.Remove(a);
    }

    internal static void ToBack()
    {
        if (!Front) return;
        if (Top != null) Move(Top, 1);
        Front = false;
        ProcessLifecycleOwner.Owner.Lifecycle.Dispatch(false);
    }

    internal static void ToFront() { if (!Front && Top != null) Move(Top, 3); }

    /// <summary>Steps the activity's lifecycle up or down to state `to`, telling the app's callbacks.</summary>
    private static void Move(Activity a, int to)
    {
        var cbs = App?.Callbacks.ToArray() ?? new Application.IActivityLifecycleCallbacks[0];
        void Tell(Action<Application.IActivityLifecycleCallbacks> call) => Array.ForEach(cbs, call);
        while (a.State != to)
            switch (a.State < to ? ++a.State : -a.State--)
            {
                case 1: a.OnCreate(null); Tell(c => c.OnActivityCreated(a, null)); break;
                case 2: a.OnStart(); Tell(c => c.OnActivityStarted(a)); if (!Front) ProcessLifecycleOwner.Owner.Lifecycle.Dispatch(Front = true); break;
                case 3: a.OnResume(); Tell(c => c.OnActivityResumed(a)); break;
                case -3: a.OnPause(); Tell(c => c.OnActivityPaused(a)); break;
                case -2: a.OnStop(); Tell(c => c.OnActivityStopped(a)); break;
                default: a.OnDestroy(); Tell(c => c.OnActivityDestroyed(a)); break;
            }
    }
}

/// <summary>Shown on its activity (gone with it), where Screen.Render lists it.</summary>
public class Dialog : Java.Lang.Object
{
    private readonly Activity _owner;
    internal string Title, Message;
    internal (string Text, EventHandler<DialogClickEventArgs> Handler) Positive, Negative;
    internal bool Cancelable = true;
    /// <summary>
    /// This throws at construction for a context that is not an activity, whereas Android builds
    /// such a dialog and fails only when Show adds its window.
    /// </summary>
    public Dialog(Context context) => _owner = context as Activity ?? throw new InvalidOperationException("A dialog needs an activity, not " + context);
    public void SetCancelable(bool flag) => Cancelable = flag;
    /// <summary>
    /// A dialog shown on a destroyed activity is silently dropped here, whereas Android throws a
    /// BadTokenException.
    /// </summary>
    public void Show() => _owner.RunOnUiThread(() => { if (!_owner.Destroyed && !_owner.Dialogs.Contains(this)) _owner.Dialogs.Add(this); });
    public void Dismiss() => _owner.RunOnUiThread(() => _owner.Dialogs.Remove(this));

    internal void Press(bool positive)
    {
        var (text, handler) = positive ? Positive : Negative;
        if (text == null) throw new InvalidOperationException($"The dialog has no {(positive ? "positive" : "negative")} button.");
        handler?.Invoke(this, new DialogClickEventArgs(positive ? -1 : -2));
        Dismiss();
    }

    internal string Describe() => "dialog: " + string.Join(" / ", new[] {Title, Message}.Where(s => !string.IsNullOrEmpty(s))) +
                                  (Positive.Text == null && Negative.Text == null ? "" : $" [{Negative.Text}|{Positive.Text}]");
}

public class AlertDialog : Dialog
{
    public AlertDialog(Context context) : base(context) { }
    public void SetMessage(string message) => Message = message;

    public class Builder : Java.Lang.Object
    {
        private readonly AlertDialog _dialog;
        public Builder(Context context) => _dialog = new AlertDialog(context);

        private Builder Set(Action<AlertDialog> set) { set(_dialog); return this; }

        public Builder SetTitle(string title) => Set(d => d.Title = title);
        public Builder SetMessage(string message) => Set(d => d.Message = message);
        public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(d => d.Positive = (text, handler));
        public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Set(d => d.Negative = (text, handler));
        /// <summary>
        /// This returns the same dialog on every call, whereas Android's Builder.Create makes a new
        /// dialog each time.
        /// </summary>
        public AlertDialog Create() => _dialog;
    }
}

public class ProgressDialog : AlertDialog
{
    public ProgressDialog(Context context) : base(context) { }
}
