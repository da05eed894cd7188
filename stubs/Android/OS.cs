// Stand-in of Android's Android.OS: the main thread's Looper and Handler, Bundle, Build and Environment.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS;

/// <summary>
/// A thread running a message queue. MainLooper is the app's UI thread (started by Screen.Launch);
/// its SynchronizationContext posts to it, so the app's awaits come back to it.
/// </summary>
public sealed class Looper : Java.Lang.Object
{
    public static Looper MainLooper { get; internal set; }
    private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
    private readonly Thread _thread;
    private int _busy; // queued, running, or held (a page load)
    private volatile bool _quit;

    internal Looper(Action<Exception> crashed)
    {
        _thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
                try { if (!_quit) action(); }
                catch (Exception e) { crashed(e); } // on a phone the app dies; here Screen.Settle reports it
                finally { Release(); }
        }) {IsBackground = true, Name = "main"};
        _thread.Start();
    }

    internal bool IsCurrent => Thread.CurrentThread == _thread;
    internal bool Idle => Volatile.Read(ref _busy) == 0;
    internal bool Alive => !_quit && _thread.IsAlive;
    internal void Hold() => Interlocked.Increment(ref _busy);
    internal void Release() => Interlocked.Decrement(ref _busy);

    internal void Post(Action action)
    {
        Hold();
        try { _queue.Add(action); }
        catch (InvalidOperationException) { Release(); } // quit: dropped
    }

    /// <summary>Runs action on this thread and waits; its exception goes to the caller.</summary>
    internal void Invoke(Action action)
    {
        if (IsCurrent)
        {
            action();
            return;
        }

        ExceptionDispatchInfo error = null;
        using var done = new ManualResetEventSlim();
        Post(() =>
        {
            try { action(); }
            catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
            finally { done.Set(); }
        });
        while (!done.Wait(100))
            if (!Alive) throw new InvalidOperationException("The main thread has stopped.");
        error?.Throw();
    }

    internal void Quit()
    {
        _quit = true;
        _queue.CompleteAdding();
        if (!IsCurrent) _thread.Join(2000);
    }

    private sealed class UiContext : SynchronizationContext
    {
        private readonly Looper _looper;
        public UiContext(Looper looper) => _looper = looper;
        public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => _looper.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }
}

public class Handler : Java.Lang.Object
{
    private readonly Looper _looper;
    public Handler(Looper looper) => _looper = looper;

    public bool Post(Action action) { _looper.Post(action); return true; }
}

public class Bundle : Java.Lang.Object { }

public enum BuildVersionCodes { M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

public static class Build
{
    public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu; }
}

public static class Environment
{
    public const string MediaMounted = "mounted";
    public static string ExternalStorageState => MediaMounted;
}
