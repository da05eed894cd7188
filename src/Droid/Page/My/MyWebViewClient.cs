using Android.Content;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Droid.Page.My
{
    /// <summary>
    /// From Android 23 on, a failed load of the panorama hides the web view and shows the load
    /// error, as MyWebChromeClient does below 23.
    /// </summary>
    public class MyWebViewClient : WebViewClient
    {
        private readonly Context _context;

        public MyWebViewClient(Context context, string url)
        {
            _context = context;
        }

        public override void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
            base.OnReceivedError(view, request, error);
            if (Build.VERSION.SdkInt < BuildVersionCodes.M) return;
            view.Visibility = ViewStates.Gone;
            Toast.MakeText(_context, Core.Resource.Page.RMyCarDescription.Load360Error, ToastLength.Long).Show();
        }
    }
}
