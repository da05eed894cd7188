/*
 * Sign-in screen built on BasePage's hooks: views are looked up, styled, given localized text and
 * wired to click handlers, which RemoveHandlerViews detaches again. On login, the entered
 * credentials and the device's notification token go to AppData.Instance.Login. Success routes by
 * the user type AppData then holds, and failure shows the local error message. Skipping signs in
 * as a guest, and the activity is kept out of history, so navigating back does not return here.
 */
using Android.App;
using Android.Text.Method;
using Android.Widget;
using Core;
using Core.BL;
using Int.Droid.Extensions;
using Int.Core.Application.Exception;
using Int.Core.Extensions;
using Int.Core.Network;
using System;
using Core.Resource.Page.Translate.Login;
using Core.REST;
using static Core.Constans;
using Core.Utils;
using Droid.Page.My;

namespace Droid.Page
{
    [Activity(Label = "Login", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, NoHistory = true)]
    public class Login : BasePage
    {
        private TextView _error;
        private EditText _email;
        private EditText _password;
        private Button _login;
        private Button _skip;
        private TextView _forgotPass;

        protected override int LayoutResource => Resource.Layout.Login;

        protected override void FindViews()
        {
            _email = FindViewById<EditText>(Resource.Id.tv_user);
            _password = FindViewById<EditText>(Resource.Id.tv_password);
            _error = FindViewById<TextView>(Resource.Id.tv_error);
            _login = FindViewById<Button>(Resource.Id.bt_login);
            _skip = FindViewById<Button>(Resource.Id.bt_skip);
            _forgotPass = FindViewById<TextView>(Resource.Id.tv_forgotpass);
        }

        protected override void InitViews()
        {
            _email.SetFont(Core.Fonts.QuicksandBold);
            _password.SetFont(Core.Fonts.QuicksandBold);
            _error.SetFont(Core.Fonts.QuicksandBold);
            _login.SetFont(Core.Fonts.QuicksandBold);
            _skip.SetFont(Core.Fonts.QuicksandBold);
            _forgotPass.SetFont(Core.Fonts.QuicksandRegular);

            _password.TransformationMethod = new PasswordTransformationMethod();

            // Shows the outcome of an earlier internet or server failure recorded in
            // AppData.Response; any other value hides the error while keeping its space in the
            // layout.
            switch (AppData.Instance.Response)
            {
                case ResponseLocal.Internet:
                    _error.Text = Core.Resource.Page.RErrors.Internet;
                    _error.Visibility = Android.Views.ViewStates.Visible;
                    break;
                case ResponseLocal.Server:
                    _error.Text = Core.Resource.Page.RErrors.Server;
                    _error.Visibility = Android.Views.ViewStates.Visible;
                    break;
                default:
                    _error.Visibility = Android.Views.ViewStates.Invisible;
                    break;
            }
        }

        protected override void HandlerViews()
        {
            _login.Click += _login_Click;
            _skip.Click += _skip_Click;
            _forgotPass.Click += _forgotPass_Click;
        }

        protected override void RemoveHandlerViews()
        {
            _login.Click -= _login_Click;
            _skip.Click -= _skip_Click;
            _forgotPass.Click -= _forgotPass_Click;
        }

        protected override void TranslateViews()
        {
            _email.Hint = RLogin.Email.ToUpperFirst();
            _password.Hint = RLogin.Password.ToUpperFirst();
            _login.Text = RLogin.LoginButton;
            _skip.Text = RLogin.SkipButton;
            _forgotPass.Text = RLogin.Forgot;
        }
        
        /// <summary>
        /// Sets the guest type before navigating; NotificationHandler reads this type and gives
        /// guests no push navigation.
        /// </summary>
        private void _skip_Click(object sender, EventArgs e)
        {
            AppData.Instance.UserTypeLogin = TypeApplication.Guest;
            GoToActivity<Dashboard>();
        }

        private void _login_Click(object sender, EventArgs e)
        {
            var email = _email.Text;
            var password = _password.Text;

            // Blank or whitespace-only fields stop here with a generic message, before the
            // progress dialog or the network call.
            if (string.IsNullOrWhiteSpace(email) ||
                string.IsNullOrWhiteSpace(password))
            {
                _error.Text = Core.Resource.Page.RErrors.MessageError;
                _error.Visibility = Android.Views.ViewStates.Visible;
                return;
            }

            _error.Visibility = Android.Views.ViewStates.Invisible;

            // The progress dialog is dismissed in the error path below.
            ShowDialog();
            // Sends the device's current notification token along with the credentials.
            var userModel = new UserModel
            {
                Email = email,
                Password = password,
                DeviceId = DeviceInfo.Current.NotificationToken
            };

            // On success, navigation follows the user type AppData holds after login, and Response
            // is reset to Ok so a later InitViews takes the branch that hides the error.
            AppData.Instance.Login(userModel, () =>
            {
                GoLogin(AppData.Instance.UserTypeLogin);
                AppData.Instance.Response = ResponseLocal.Ok;
                RunOnUiThread(() =>
                {
                    _error.Visibility = Android.Views.ViewStates.Invisible;
                });
            }, obj =>
            {
                // Failure handling runs on the UI thread; the exception callback passed to
                // OnResponse dismisses the dialog and shows the first item of LocalError.
                RunOnUiThread(() => obj.OnResponse(null, exception =>
                {
                    DismissDialog();
                    _error.Text = obj.LocalError.Item1;
                    _error.Visibility = Android.Views.ViewStates.Visible;
                }));
            });
        }

        private void _forgotPass_Click(object sender, EventArgs e)
        {
            GoToActivity<ResetPassword>();
        }
        
        /// <summary>
        /// Admins go to the admin car list; regular logins and every other type go to the
        /// dashboard.
        /// </summary>
        private void GoLogin(TypeApplication typeLoading)
        {
            switch (typeLoading)
            {
                case TypeApplication.Login: GoToActivity<Dashboard>(); break;
                case TypeApplication.Admin: GoToActivity<CarListAdmin>(); break;
                default: GoToActivity<Dashboard>(); break;
            }
        }
    }
}
