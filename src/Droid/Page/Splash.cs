using Android.App;
using Android.OS;
using Core;

namespace Droid.Page
{
    /// <summary>
    /// The first screen: AppData.SplashLoad picks the next one from the stored user.
    /// </summary>
    [Activity(Label = "Splash", MainLauncher = true, NoHistory = true)]
    public class Splash : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AppData.Instance.SplashLoad(() => RunOnUiThread(() => StartActivity(typeof(Dashboard))),
                () => RunOnUiThread(() => StartActivity(typeof(Login))),
                () => RunOnUiThread(() => StartActivity(typeof(My.CarListAdmin))));
        }
    }
}
