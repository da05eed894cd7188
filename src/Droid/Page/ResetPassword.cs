/*
 * Handles the forgot-password screen. Send checks that the email is not blank, shows the wait
 * dialog and calls the recovery request on a pool thread. On the UI thread it then toasts the
 * server message, or the local error text when the message is null, and goes to Login in every
 * case. Back also leads to Login rather than simply finishing.
 */
using System;
using System.Threading;
using Android.App;
using Android.Widget;
using Core.BL;
using Core.Resource.Page;
using Core.REST;
using Core.REST.Builder;
using Core.REST.Server;
using Int.Core.Network.Singleton;

namespace Droid.Page
{
    /// <summary>
    /// Sends a password recovery for an email, shows the server's reply and goes back to Login.
    /// </summary>
    [Activity(Label = "ResetPassword", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ResetPassword : BasePage
    {
        private EditText _email;
        private Button _send;

        protected override int LayoutResource => Resource.Layout.ResetPassword;

        protected override void FindViews()
        {
            _email = FindViewById<EditText>(Resource.Id.tv_user);
            _send = FindViewById<Button>(Resource.Id.bt_send);
        }

        protected override void InitViews()
        {
        }

        protected override void TranslateViews()
        {
        }

        protected override void HandlerViews() => _send.Click += Send_Click;

        protected override void RemoveHandlerViews() => _send.Click -= Send_Click;

        public override void OnBackPressed()
        {
            // Login is started explicitly, and ClearTop returns to it if it is already on the back
            // stack.
            GoToActivity<Login>();
            Finish();
        }

        private void Send_Click(object sender, EventArgs e)
        {
            var email = _email.Text;
            // A blank or whitespace-only email stops here before any request is made or any dialog
            // is shown.
            if (string.IsNullOrWhiteSpace(email))
            {
                Toast.MakeText(this, RErrors.MessageError, ToastLength.Short).Show();
                return;
            }

            // The dialog is not dismissed in this method. It closes when Finish destroys the
            // activity and BasePage.OnDestroy calls DismissDialog.
            ShowDialog();
            ThreadPool.QueueUserWorkItem(state =>
            {
                // ExecuteRequest blocks, so it runs on the thread pool and keeps the UI thread
                // free.
                var response = RequestFactory.ExecuteRequest<MResponse<object>>(
                    Singleton<RestCalls>.Instance.Recovery(new UserModel {Email = email}));
                RunOnUiThread(() =>
                {
                    // Message is null when the server sent none, and LocalError's text is shown
                    // instead.
                    Toast.MakeText(this, response.Message ?? response.LocalError.Item1, ToastLength.Long).Show();
                    // The screen goes to Login whether the request succeeded or failed.
                    GoToActivity<Login>();
                    Finish();
                });
            });
        }
    }
}
