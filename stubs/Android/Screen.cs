// Stand-in of the phone's screen and touch (for the device runner and the tests): launches the app, renders the front activity as text, taps, types, presses back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Arch.Lifecycle;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Text.Method;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Android.Runtime;

public static class Screen
{
    internal static readonly List<string> Toasts = new List<string>(); // touched on the main thread only
    private static Exception _crash;

    /// <summary>Permission names denied to the next requests.</summary>
    public static HashSet<string> DeniedPermissions { get; } = new HashSet<string>();

    /// <summary>Set by the AndHUD stand-in: the HUD's text (null: none) and what tapping it does.</summary>
    public static string Hud { get; set; }

    public static Action HudTap { get; set; }
    public static Activity Current => Am.Top;

    public static IReadOnlyList<Activity> Stack { get { lock (Am.Stack) return Am.Stack.ToArray(); } }

    /// <summary>Starts the main thread, creates the app's [Application] and runs its OnCreate, then
    /// starts the MainLauncher activity. A running app is quit first.</summary>
    public static Application Launch(Assembly app)
    {
        Quit();
        (Res.App, Hud, HudTap, _crash) = (app, null, null, null);
        Toasts.Clear();
        ProcessLifecycleOwner.Owner.Lifecycle.Clear();
        Looper.MainLooper = new Looper(e => Interlocked.CompareExchange(ref _crash, e, null));
        var types = app.GetTypes();
        var appType = types.FirstOrDefault(t => t.IsSubclassOf(typeof(Application)) && t.IsDefined(typeof(ApplicationAttribute)));
        var main = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                   ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");
        Command(() =>
        {
            Am.App = appType == null ? new Application() : (Application) Activator.CreateInstance(appType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] {IntPtr.Zero, JniHandleOwnership.DoNotTransfer}, null);
            Am.App.OnCreate();
            Am.App.StartActivity(new Intent(Am.App, main));
        });
        return Am.App;
    }

    /// <summary>Stops the main thread; the activities are dropped without callbacks, as a killed process.</summary>
    public static void Quit()
    {
        Looper.MainLooper?.Quit();
        Am.Reset();
    }

    public static void Post(Action action) => Looper.MainLooper.Post(action);
    public static void Invoke(Action action) => Looper.MainLooper.Invoke(action);

    // Pool threads busy when the last command began: more than that is the app's work in flight.
    private static int _idleBusy;

    private static int Busy()
    {
        ThreadPool.GetAvailableThreads(out var available, out _);
        ThreadPool.GetMaxThreads(out var max, out _);
        return max - available;
    }

    private static void Command(Action action)
    {
        _idleBusy = Busy();
        Invoke(action);
    }

    /// <summary>Waits until the main queue is empty, no work of the app waits or runs on the pool, and the screen has not changed for quietMs (maxMs
    /// at most). An exception that the app threw on the main thread meanwhile is thrown here.</summary>
    public static void Settle(int quietMs = 300, int maxMs = 20000)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        string last = null;
        long since = 0;
        while (clock.ElapsedMilliseconds < maxMs && _crash == null)
        {
            var now = Looper.MainLooper?.Idle != false && ThreadPool.PendingWorkItemCount == 0 && Busy() <= _idleBusy
                ? Snap(false) : null;
            if (now == null || now != last) (last, since) = (now, clock.ElapsedMilliseconds);
            else if (clock.ElapsedMilliseconds - since >= quietMs) break;
            Thread.Sleep(20);
        }

        var crash = Interlocked.Exchange(ref _crash, null);
        if (crash != null) throw new InvalidOperationException("The app crashed on the main thread: " + crash.Message, crash);
    }

    /// <summary>The front activity's name; each view with an id: `id type "text"` (or hint:"..."),
    /// gone/invisible, image:WHAT; open dialogs; the HUD; the toasts since the last Render that cleared them.</summary>
    public static string Render(bool clearToasts = true) => Snap(clearToasts);

    private static string Snap(bool clear)
    {
        var s = new StringBuilder();
        void Draw()
        {
            var a = Am.Top;
            s.AppendLine(a == null ? "(no activity)" : a.GetType().Name + (Am.Front ? "" : " (background)"));
            if (a?.Content != null) Walk(a.Content, null, s);
            a?.Dialogs.ForEach(d => s.AppendLine(d.Describe()));
            if (Hud != null) s.AppendLine("hud: " + Hud);
            Toasts.ForEach(t => s.AppendLine("toast: " + t));
            if (clear) Toasts.Clear();
        }

        if (Looper.MainLooper?.Alive == true) Invoke(Draw);
        else Draw();
        return s.ToString();
    }

    private static void Walk(View v, string hidden, StringBuilder s)
    {
        if (hidden != "gone") hidden = v.Visibility switch {ViewStates.Gone => "gone", ViewStates.Invisible => "invisible", _ => hidden};
        if (Res.Name("Id", v.Id, false) is string name)
        {
            s.Append(name).Append(' ').Append(v.GetType().Name);
            if (v is TextView t)
            {
                var text = t.TransformationMethod is PasswordTransformationMethod ? new string('•', t.Text.Length) : t.Text;
                s.Append(text == "" && !string.IsNullOrEmpty(t.Hint) ? $" hint:\"{t.Hint}\"" : $" \"{text}\"".Replace("\n", "\\n"));
            }

            if (v is WebView w && w.Url != null) s.Append($" \"{w.Url}\"");
            if (hidden != null) s.Append(' ').Append(hidden);
            if (v is ImageView i && i.Showing != null) s.Append(" image:").Append(i.Showing);
            s.AppendLine();
        }

        if (v is ViewGroup g)
            for (var k = 0; k < g.ChildCount; k++)
                Walk(g.GetChildAt(k), hidden, s);
    }

    /// <summary>The nth (1-based) visible view with that id name on the front activity.</summary>
    private static View Find(string id, int n)
    {
        var a = Am.Top ?? throw new InvalidOperationException("No activity is on the screen.");
        if (a.Dialogs.Count > 0) throw new InvalidOperationException("A dialog covers the screen: " + a.Dialogs[^1].Describe());
        var found = new List<View>();
        void Collect(View v)
        {
            if (v.Visibility != ViewStates.Visible) return;
            if (Res.Name("Id", v.Id, false) == id) found.Add(v);
            for (var k = 0; k < (v as ViewGroup)?.ChildCount; k++) Collect(((ViewGroup) v).GetChildAt(k));
        }

        if (a.Content != null) Collect(a.Content);
        return n > 0 && found.Count >= n ? found[n - 1]
            : throw new InvalidOperationException($"No visible view '{id}'{(n > 1 ? $" number {n}" : "")} on {a.GetType().Name} ({found.Count} found).");
    }

    public static void Type(string id, string text) => Command(() =>
        (Find(id, 1) as TextView ?? throw new InvalidOperationException($"'{id}' is no text field.")).Text = text);

    public static void Tap(string id, int n = 1) => Command(() => Find(id, n).Tap());

    /// <summary>The back key: closes a cancelable open dialog, else calls the front activity's OnBackPressed.</summary>
    public static void Back() => Command(() =>
    {
        var a = Am.Top ?? throw new InvalidOperationException("No activity is on the screen.");
        if (a.Dialogs.Count == 0) a.OnBackPressed();
        else if (a.Dialogs[^1].Cancelable) a.Dialogs.RemoveAt(a.Dialogs.Count - 1);
    });

    public static void DialogButton(bool ok) => Command(() => (Am.Top?.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("No dialog is open.")).Press(ok));
    public static void Background() => Command(Am.ToBack);
    public static void Foreground() => Command(Am.ToFront);
    public static void TapHud() => Command(() => (HudTap ?? throw new InvalidOperationException("No HUD to tap."))());
}
