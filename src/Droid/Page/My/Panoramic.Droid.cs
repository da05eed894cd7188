/*
 * Android screen that shows the current car's 360-degree panorama in a JavaScript-enabled WebView,
 * using the car and session type held by the AppData singleton. FindViews fills the view fields
 * that the other overrides use, so it has to run first. Admins see a last-viewed timestamp, and
 * logged-in users have the panorama marked as viewed. On older Android versions, MyWebChromeClient
 * hides the view when a page title looks like an error. OnDestroy tears the WebView down.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Droid.Adapter;
using Core;
using Core.Extensions;
using Int.Core.Network.Singleton;
using Com.Bumptech.Glide;
using Int.Droid.Extensions;

namespace Droid.Page.My
{
    /// <summary>
    /// Declaring orientation, layout and size changes lets the activity handle rotation itself
    /// instead of being recreated, so the panorama is not reloaded.
    /// </summary>
    [Activity(Label = "Panoramic", Theme = "@android:style/Theme.Light.NoTitleBar", ScreenOrientation = ScreenOrientation.Unspecified, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class Panoramic : BasePage
    {
        WebView _webView360;
        RelativeLayout _arrowBack;
        LinearLayout _llLastViewContainer;
        TextView _lblLastView;
        protected override int LayoutResource => Resource.Layout.Page_MyPanoramic;
        protected override void FindViews()
        {
            _webView360 = FindViewById<WebView>(Resource.Id.webView360);
            _arrowBack = FindViewById<RelativeLayout>(Resource.Id.llArrowBack);
            _llLastViewContainer = FindViewById<LinearLayout>(Resource.Id.llLastViewContainer);
            _lblLastView = FindViewById<TextView>(Resource.Id.lblLastView);
        }
        protected override void HandlerViews()
        {
            _arrowBack.Click += ArrowBack_Click;
        }

        protected override void RemoveHandlerViews()
        {
            _arrowBack.Click -= ArrowBack_Click;
        }

        protected override void InitViews()
        {
            var currentCar = AppData.Instance.CurrentCarModel;
            // Only admins keep the last-viewed row, but the label text below is still filled for
            // everyone.
            if (AppData.Instance.UserTypeLogin != Constans.TypeApplication.Admin)
                _llLastViewContainer.Visibility = ViewStates.Gone;

            // With no current car, the null-conditional chain yields null, so the label ends with
            // nothing after the colon.
            _lblLastView.Text = $"{Core.Resource.Page.RAdmin.LastViewed}: {currentCar?.LastView360.DateFromEpochSeconds()}";
            _lblLastView.SetFont(Fonts.AldrichRegular);

            var url = currentCar?.Panorama360;
            // A null car and a missing panorama URL both end here: a toast is shown, the WebView
            // is hidden, and nothing is marked as viewed.
            if (string.IsNullOrEmpty(url))
            {
                Toast.MakeText(this, Core.Resource.Page.RMyCarDescription.Load360Error, ToastLength.Long).Show();
                _webView360.Visibility = ViewStates.Gone;
            }
            else
            {
                _webView360.Settings.JavaScriptEnabled = true;
                _webView360.SetWebViewClient(new MyWebViewClient(this, url));
                _webView360.SetWebChromeClient(new MyWebChromeClient(this));
                _webView360.LoadUrl(url);

                // Only regular logged-in users mark the panorama as viewed; guests and admins do
                // not. currentCar is non-null here because its URL was non-empty, and the call
                // runs off the UI thread.
                if (AppData.Instance.UserTypeLogin == Constans.TypeApplication.Login)
                {
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        AppData.Instance.MarkPanoramaAsViewed(currentCar.IdCar);
                    });
                }
            }
        }
        protected override void TranslateViews()
        {
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Loading a blank page first stops the loaded panorama before the WebView is destroyed
            // and released.
            _webView360?.LoadUrl("about:blank");
            _webView360?.Destroy();
            _webView360 = null;
            GC.Collect();
        }
        void ArrowBack_Click(object sender, EventArgs e)
        {
            GoToBackActivity();
        }
    }
    public class MyWebChromeClient : WebChromeClient
    {
        Context context;
        public MyWebChromeClient(Context context)
        {
            this.context = context;
        }
        public override void OnReceivedTitle(WebView view, string title)
        {
            base.OnReceivedTitle(view, title);
            // Title checks run only below API 23 (Marshmallow); on newer versions this override
            // adds nothing to the base call.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                if (title.Contains("404") || title.Contains("500") || title.ToLowerInvariant().Contains("error"))
                {
                    view.Visibility = ViewStates.Gone;
                    Toast.MakeText(context, Core.Resource.Page.RMyCarDescription.Load360Error, ToastLength.Long).Show();
                }
            }
        }
    }
}
