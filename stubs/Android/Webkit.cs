// Stand-in of Android's Android.Webkit: a WebView that fetches its page over HTTP and reports to its clients.
using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit;

public class WebSettings : Java.Lang.Object
{
    /// <summary>
    /// Only stored in this stub: no page script ever runs, whatever this is set to.
    /// </summary>
    public bool JavaScriptEnabled { get; set; }
}

public interface IWebResourceRequest
{
    Android.Net.Uri Url { get; }
}

public class WebResourceError : Java.Lang.Object
{
    internal WebResourceError(string description) => Description = description;
    public string Description { get; }
}

public class WebViewClient : Java.Lang.Object
{
    public virtual void OnPageFinished(WebView view, string url) { }
    public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error) { }
}

public class WebChromeClient : Java.Lang.Object
{
    public virtual void OnReceivedTitle(WebView view, string title) { }
}

/// <summary>
/// LoadUrl fetches the page on a worker; then, on the main thread, a failure or an HTTP error
/// status goes to the client's OnReceivedError, success to its OnPageFinished and to the chrome
/// client's OnReceivedTitle (the page's title). "about:blank" loads nothing.
/// </summary>
public class WebView : View
{
    private static readonly HttpClient Http = new HttpClient {Timeout = TimeSpan.FromSeconds(15)};
    private WebViewClient _client = new WebViewClient();
    private WebChromeClient _chrome = new WebChromeClient();
    private int _loads;
    private bool _destroyed;
    public WebView(Context context) : base(context) { }
    public WebSettings Settings { get; } = new WebSettings();
    public string Url { get; private set; }
    public void SetWebViewClient(WebViewClient client) => _client = client;
    public void SetWebChromeClient(WebChromeClient client) => _chrome = client;
    public void Destroy() => _destroyed = true;

    public void LoadUrl(string url)
    {
        Url = url;
        var load = ++_loads;
        // Here "about:blank" fires no callbacks at all, unlike Android, which still calls
        // OnPageFinished for it.
        if (_destroyed || url == "about:blank") return;
        var main = Looper.MainLooper;
        main.Hold();
        Task.Run(async () =>
        {
            string error = null, title = url;
            try
            {
                using var reply = await Http.GetAsync(url);
                var page = await reply.Content.ReadAsStringAsync();
                if (!reply.IsSuccessStatusCode) error = $"HTTP {(int) reply.StatusCode} {reply.ReasonPhrase}";
                var m = Regex.Match(page, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (m.Success) title = WebUtility.HtmlDecode(m.Groups[1].Value.Trim());
            }
            catch (Exception e)
            {
                error = e.Message;
            }

            main.Post(() =>
            {
                if (_destroyed || load != _loads) return;
                // An HTTP error status reaches OnReceivedError in this stub, unlike Android, which
                // reports it through OnReceivedHttpError and keeps OnReceivedError for failed
                // connections.
                if (error != null) _client.OnReceivedError(this, new Request {Url = Android.Net.Uri.Parse(url)}, new WebResourceError(error));
                else
                {
                    _client.OnPageFinished(this, url);
                    _chrome.OnReceivedTitle(this, title);
                }
            });
            main.Release();
        });
    }

    private sealed class Request : IWebResourceRequest
    {
        public Android.Net.Uri Url { get; set; }
    }
}
