// Stand-in of AndHUD (AndroidHUD): the progress, success and error HUD, recorded for the screen.
using System;
using System.Threading;
using Android.Content;
using Android.Runtime;

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear, Black }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        private readonly object _lock = new object();
        private int _shown;
        private Timer _timer;

        public void Show(Context context, string status, int progress, MaskType maskType, TimeSpan? timeout = null) =>
            Set(status ?? "", timeout, null);

        public void ShowSuccess(Context context, string status, MaskType maskType, TimeSpan? timeout = null) =>
            Set(status ?? "", timeout, null);

        /// <summary>
        /// Tapping the HUD runs clickCallback.
        /// </summary>
        public void ShowError(Context context, string status, MaskType maskType, TimeSpan? timeout = null,
            Action clickCallback = null, Action cancelCallback = null) =>
            Set(status ?? "", timeout, clickCallback);

        public void Dismiss(Context context = null) => Set(null, null, null);

        /// <summary>
        /// Shows (text not null) or hides the HUD on the main thread, in call order; a timeout hides
        /// this one later unless another replaced it by then.
        /// </summary>
        private void Set(string text, TimeSpan? timeout, Action tap)
        {
            lock (_lock)
            {
                var shown = ++_shown;
                _timer?.Dispose();
                _timer = timeout == null ? null : new Timer(_ =>
                {
                    lock (_lock)
                        if (shown == _shown) Set(null, null, null);
                }, null, TimeSpan.FromMilliseconds(Math.Clamp(timeout.Value.TotalMilliseconds, 0, int.MaxValue)), Timeout.InfiniteTimeSpan);
                Screen.Post(() =>
                {
                    Screen.Hud = text;
                    Screen.HudTap = tap;
                });
            }
        }
    }
}
