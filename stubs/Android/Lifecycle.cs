// Stand-in of AndroidX's process lifecycle (Android.Arch.Lifecycle): OnStart/OnStop observers as the app comes to the front and leaves it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;

namespace Android.Arch.Lifecycle;

public interface ILifecycleObserver { }

public interface ILifecycleOwner { Lifecycle Lifecycle { get; } }

public class Lifecycle : Java.Lang.Object
{
    private readonly List<ILifecycleObserver> _observers = new List<ILifecycleObserver>();

    /// <summary>
    /// Only start and stop are marked and dispatched here, whereas Android's Lifecycle.Event also
    /// has create, resume, pause and destroy.
    /// </summary>
    public sealed class Event
    {
        [AttributeUsage(AttributeTargets.Method)]
        public sealed class OnStartAttribute : Attribute { }

        [AttributeUsage(AttributeTargets.Method)]
        public sealed class OnStopAttribute : Attribute { }
    }

    /// <summary>An observer added while the app is in front gets OnStart at once.</summary>
    public void AddObserver(ILifecycleObserver observer)
    {
        lock (_observers) _observers.Add(observer);
        if (Am.Front) Call(observer, typeof(Event.OnStartAttribute));
    }

    public void RemoveObserver(ILifecycleObserver observer) { lock (_observers) _observers.Remove(observer); }
    internal void Clear() { lock (_observers) _observers.Clear(); }

    internal void Dispatch(bool start)
    {
        ILifecycleObserver[] all;
        lock (_observers) all = _observers.ToArray();
        foreach (var o in all) Call(o, start ? typeof(Event.OnStartAttribute) : typeof(Event.OnStopAttribute));
    }

    private static void Call(ILifecycleObserver o, Type mark)
    {
        foreach (var m in o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.IsDefined(mark)))
            m.Invoke(o, null);
    }
}

public sealed class ProcessLifecycleOwner : Java.Lang.Object, ILifecycleOwner
{
    internal static readonly ProcessLifecycleOwner Owner = new ProcessLifecycleOwner();
    public static ILifecycleOwner Get() => Owner;
    public Lifecycle Lifecycle { get; } = new Lifecycle();
}
