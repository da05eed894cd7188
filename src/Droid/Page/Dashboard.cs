/*
 * Runs the main menu as a BasePage: the three menu entries are found and given the bold font, and
 * each click opens another screen through GoToActivity, which clears the screens above an existing
 * copy. The cars entry is hidden unless the stored login type is TypeApplication.Login. Logout
 * clears the app data and starts over at Splash.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using Core;
using Droid.Page.My;
using Droid.Page.News;
using Int.Droid.Extensions;
using static Core.Constans;

namespace Droid.Page
{
    /// <summary>
    /// The menu of owners and guests: the news, an owner's cars, and logout.
    /// </summary>
    [Activity(Label = "Dashboard", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Dashboard : BasePage
    {
        private TextView _news, _cars, _logout;

        protected override int LayoutResource => Resource.Layout.Dashboard;

        protected override void FindViews()
        {
            _news = FindViewById<TextView>(Resource.Id.menu_news);
            _cars = FindViewById<TextView>(Resource.Id.menu_cars);
            _logout = FindViewById<TextView>(Resource.Id.menu_logout);
        }

        protected override void InitViews()
        {
            _news.SetFont(Core.Fonts.QuicksandBold);
            _cars.SetFont(Core.Fonts.QuicksandBold);
            _logout.SetFont(Core.Fonts.QuicksandBold);
            // This only ever sets Gone and never sets Visible. Because InitViews runs again on
            // OnNewIntent, an entry that was hidden stays hidden for the life of the activity.
            if (AppData.Instance.UserTypeLogin != TypeApplication.Login) _cars.Visibility = ViewStates.Gone;
        }

        protected override void TranslateViews()
        {
        }

        protected override void HandlerViews()
        {
            _news.Click += News_Click;
            _cars.Click += Cars_Click;
            _logout.Click += Logout_Click;
        }

        protected override void RemoveHandlerViews()
        {
            _news.Click -= News_Click;
            _cars.Click -= Cars_Click;
            _logout.Click -= Logout_Click;
        }

        private void News_Click(object sender, EventArgs e) => GoToActivity<NewsList>();

        private void Cars_Click(object sender, EventArgs e) => GoToActivity<MyCarList>();

        private void Logout_Click(object sender, EventArgs e)
        {
            // Data is cleared before Splash starts, so SplashLoad chooses the next screen without
            // the old user. Finish then closes the menu itself.
            AppData.Instance.ClearAllData();
            GoToActivity<Splash>();
            Finish();
        }
    }
}
