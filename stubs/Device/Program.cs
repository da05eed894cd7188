// Stand-in of the phone: runs the app on the Android stand-in and plays the person in front of it,
// one command a line on standard input; the screen is printed after each one.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Android.Runtime;
using Newtonsoft.Json.Linq;

namespace Device
{
    /// <summary>
    /// Runs the app in this process with HOME pointed at the given data folder, and with an
    /// in-process loopback backend unless --backend names one. It then plays the user from standard
    /// input, one command a line, and prints the settled screen after each command. Photos come
    /// from files queued with photo, and pushes come from JSON passed to push, not from a camera or
    /// a push service.
    /// </summary>
    public static class Program
    {
        private const string Help = "commands: screen | type ID TEXT | tap ID [N] | back | dialog ok|cancel | hud | photo [PATH] | " +
                                    "deny PERMISSION | push JSON | push-open JSON | background | foreground | wait TEXT | quit";

        public static int Main(string[] args)
        {
            if (args.Length == 0 || args[0].StartsWith("--"))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/Device -- DATA_FOLDER [--backend URL]\n" + Help);
                return 2;
            }
            // The app's private folder, set before any of its code runs: SpecialFolder.Personal is
            // HOME/Documents on .NET ("" when missing).
            var data = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data);
            var at = Array.IndexOf(args, "--backend");
            var backend = at > 0 && at + 1 < args.Length ? args[at + 1].TrimEnd('/') + "/" : null;
            using var server = backend == null ? Backend.BackendServer.Start() : null;
            Core.REST.ApiConstants.BaseUrl = backend ?? server.BaseUrl;
            Console.WriteLine($"app data: {data}\nbackend: {Core.REST.ApiConstants.BaseUrl}\n{Help}");
            Run(() => Screen.Launch(typeof(Droid.Resource).Assembly));
            for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
                if (line.Length > 0) Run(() => Do(line));
            Run(Screen.Quit, false);
            return 0;
        }

        /// <summary>
        /// Runs a step, then (show) prints the settled screen; an error is printed and the console goes on.
        /// </summary>
        private static void Run(Action step, bool show = true)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException or AggregateException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + e.Message);
            }
            if (show) Run(() => { Screen.Settle(); Console.WriteLine("----\n" + Screen.Render()); }, false);
        }

        private static void Do(string line)
        {
            var words = line.Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            var args = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "screen":
                    break;
                case "type" when args.Length > 0:
                    Screen.Type(args[0], args.Length > 1 ? args[1] : "");
                    break;
                case "tap" when args.Length > 0:
                    Screen.Tap(args[0], args.Length > 1 ? int.Parse(args[1]) : 1);
                    break;
                case "back":
                    Screen.Back();
                    break;
                case "dialog" when rest is "ok" or "cancel":
                    Screen.DialogButton(rest == "ok");
                    break;
                case "hud":
                    Screen.TapHud();
                    break;
                case "photo":
                    Plugin.Media.CrossMedia.Queue(rest.Length > 0 ? rest : null);
                    Console.WriteLine(rest.Length > 0 ? "next pick: " + Path.GetFullPath(rest) : "next pick: cancelled");
                    break;
                case "deny" when args.Length > 0:
                    // A field of Android.Manifest.Permission (Camera, ReadExternalStorage, ...) or its value.
                    var name = rest.Contains('.') ? rest : typeof(Android.Manifest.Permission).GetField(rest)?.GetValue(null) as string
                        ?? throw new ArgumentException("unknown permission " + rest);
                    Screen.Invoke(() => Screen.DeniedPermissions.Add(name));
                    Console.WriteLine("denied: " + name);
                    break;
                case "push" or "push-open" when rest.Length > 0:
                    var push = JObject.Parse(rest).ToObject<Dictionary<string, object>>();
                    Com.OneSignal.OneSignal.Current.Deliver(push, words[0] == "push-open");
                    break;
                case "background":
                    Screen.Background();
                    break;
                case "foreground":
                    Screen.Foreground();
                    break;
                case "wait" when rest.Length > 0:
                    Screen.Settle();
                    for (var clock = Stopwatch.StartNew(); !Screen.Render(false).Contains(rest); Screen.Settle(100, 1000))
                        if (clock.Elapsed.TotalSeconds > 20) throw new TimeoutException($"\"{rest}\" did not show in 20 s");
                    break;
                default:
                    throw new ArgumentException($"unknown command or missing argument: {line}\n{Help}");
            }
        }
    }
}
