using System;
using System.Linq;
using Android.Runtime;
using Core.Resource.Page;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the app on the Android stand-in and drives it as the device console does.
    /// </summary>
    public abstract class ScreenFixture : AppFixture
    {
        /// <summary>
        /// Quits the app and clears DeniedPermissions before the server stops, so the next test
        /// starts a new app with no denied permissions.
        /// </summary>
        public override void Dispose()
        {
            Screen.Quit();
            Screen.DeniedPermissions.Clear();
            base.Dispose();
        }

        protected static string Run(Action command)
        {
            // Settle comes before Render, so the dump shows the state after the command's work has
            // finished.
            command();
            Screen.Settle();
            return Screen.Render();
        }

        protected static string Start() => Run(() => Screen.Launch(typeof(Droid.Resource).Assembly));

        protected static string Restart()
        {
            // Quitting first makes the next Launch start cold, so only the login stored in the
            // data folder decides the first screen.
            Screen.Quit();
            return Start();
        }

        protected static string LogIn(string email, string password)
        {
            Start();
            Screen.Type("tv_user", email);
            Screen.Type("tv_password", password);
            return Run(() => Screen.Tap("bt_login"));
        }

        /// <summary>
        /// Only the first line is kept, so "Dashboard (background)" keeps its suffix.
        /// </summary>
        protected static string Title(string screen) => screen.Split('\n')[0].Trim();

        /// <summary>
        /// The id must be followed by a space, so tv_day does not match a longer id. First throws
        /// when no line matches, and trailing whitespace is trimmed.
        /// </summary>
        protected static string Line(string screen, string id) => screen.Split('\n').First(line => line.StartsWith(id + " ")).TrimEnd();

        /// <summary>
        /// Uses the same id-plus-space rule; for example, the number of pager_page lines is the
        /// number of pages.
        /// </summary>
        protected static int Count(string screen, string id) => screen.Split('\n').Count(line => line.StartsWith(id + " "));
    }

    /// <summary>
    /// The app's screens, against the backend stand-in.
    /// </summary>
    public class ScreenTests : ScreenFixture
    {
        [Theory]
        [InlineData(null, null, "Login")]
        [InlineData("owner@example.com", "owner", "Dashboard")]
        [InlineData("admin@admin.com", "admin", "CarListAdmin")]
        public void StartOpensTheScreenOfTheStoredUser(string email, string password, string expected)
        {
            Assert.Equal(expected, Title(email == null ? Start() : LogIn(email, password)));

            // After a restart the app must open the same screen, which shows that the login
            // survives in the data folder.
            Assert.Equal(expected, Title(Restart()));
        }

        [Fact]
        public void StartWithTheBackendDownShowsTheNoInternetBanner()
        {
            // The server is stopped before the app starts, so the first request fails.
            Server.Dispose();

            var screen = Start();

            Assert.Equal("Login", Title(screen));
            // Carriage returns are stripped so the match needs the message followed directly by a
            // newline.
            Assert.Contains($"tv_error TextView \"{RErrors.Internet}\"\n", screen.Replace("\r", ""));
        }

        [Fact]
        public void LoginChecksItsFieldsAndShowsTheServersMessage()
        {
            Start();
            // With both fields empty, MessageError is shown before any request.
            var empty = Run(() => Screen.Tap("bt_login"));
            Assert.Contains($"tv_error TextView \"{RErrors.MessageError}\"", empty);
            Screen.Type("tv_user", "owner@example.com");
            Screen.Type("tv_password", "wrong");

            var wrong = Run(() => Screen.Tap("bt_login"));

            Assert.Equal("Login", Title(wrong));
            // The server's text appears in tv_error and not as a dialog.
            Assert.Contains("tv_error TextView \"Wrong email or password.\"", wrong);
            Assert.DoesNotContain("dialog:", wrong);
        }

        [Fact]
        public void SkipLandsAGuestOnTheDashboardWithoutCars()
        {
            Start();

            var screen = Run(() => Screen.Tap("bt_skip"));

            Assert.Equal("Dashboard", Title(screen));
            Assert.Contains("menu_cars TextView \"My cars\" gone", screen);
        }

        [Fact]
        public void ForgotPasswordSendsTheRecoveryAndReturnsToLogin()
        {
            Start();
            // The first visit is left with Back, which returns to Login; the second tap opens
            // ResetPassword. Sending with an empty field only raises a toast.
            Run(() => Screen.Tap("tv_forgotpass"));
            Assert.Equal("Login", Title(Run(Screen.Back)));
            Assert.Equal("ResetPassword", Title(Run(() => Screen.Tap("tv_forgotpass"))));
            Assert.Contains($"toast: {RErrors.MessageError}", Run(() => Screen.Tap("bt_send")));
            Screen.Type("tv_user", "owner@example.com");

            var screen = Run(() => Screen.Tap("bt_send"));

            Assert.Equal("Login", Title(screen));
            Assert.Contains("toast: Password reset instructions were sent to owner@example.com.", screen);
        }

        [Fact]
        public void DashboardOpensTheNewsAndLogsOut()
        {
            LogIn("owner@example.com", "owner");

            var news = Run(() => Screen.Tap("menu_news"));
            Assert.Equal("NewsList", Title(news));
            Assert.Equal(3, Count(news, "pager_page"));
            Assert.Contains("page_readMore TextView \"READ MORE\"", news);
            var details = Run(() => Screen.Tap("pager_page", 2));
            Assert.Equal("NewsDetails", Title(details));
            Assert.Contains("news_title TextView \"Winter check-up\"", details);
            Run(Screen.Back);
            // Two Backs are needed: NewsDetails to NewsList, then to Dashboard.
            Assert.Equal("Dashboard", Title(Run(Screen.Back)));

            Assert.Equal("Login", Title(Run(() => Screen.Tap("menu_logout"))));
            // Logging out empties both the stored login and the cars, and a guest still sees all
            // three news pages.
            Assert.Empty(App.GetLogin);
            Assert.Empty(App.CarCollections);
            Run(() => Screen.Tap("bt_skip"));
            Assert.Equal(3, Count(Run(() => Screen.Tap("menu_news")), "pager_page"));
        }

        [Fact]
        public void MyCarListSearchesHidesAndOpensACar()
        {
            LogIn("owner@example.com", "owner");
            Assert.Equal(3, Count(Run(() => Screen.Tap("menu_cars")), "pager_page"));
            // Upper-case WAGON finds "Touring Wagon", so the search ignores case. A second tap on
            // c_btnAdd brings all three cars back.
            Screen.Type("c_edFrame", "WAGON");
            var found = Run(() => Screen.Tap("c_btnAdd"));
            Assert.Equal(1, Count(found, "pager_page"));
            Assert.Contains("page_title TextView \"Touring Wagon\"", found);
            Assert.Equal(3, Count(Run(() => Screen.Tap("c_btnAdd")), "pager_page"));

            // Deleting page 2 hides Coupe Sport on the server, and it stays hidden after a
            // restart.
            var hidden = Run(() => Screen.Tap("page_delete", 2));
            Assert.Equal(2, Count(hidden, "pager_page"));
            Assert.DoesNotContain("Coupe Sport", hidden);
            Assert.False(Server.State.Cars.Single(c => c.Model == "Coupe Sport").Visible);

            Restart();
            var again = Run(() => Screen.Tap("menu_cars"));
            Assert.Equal(2, Count(again, "pager_page"));
            Assert.Equal("MyCarDetails", Title(Run(() => Screen.Tap("pager_page", 1))));
        }

        [Fact]
        public void MyCarDetailsShowsTheTimelineGalleryAndPanoramaAndMarksThemViewed()
        {
            LogIn("owner@example.com", "owner");
            Run(() => Screen.Tap("menu_cars"));
            var car = Server.State.Cars.Single(c => c.Model == "Roadster GT");

            var details = Run(() => Screen.Tap("pager_page", 3));
            Assert.Equal("MyCarDetails", Title(details));
            Assert.Contains("l_myCar_model TextView \"Roadster GT\"", details);
            // One tv_day line per entry, and the first line shows the last entry, so the timeline
            // lists the newest entry first.
            Assert.Equal(car.StoryLine.Count, Count(details, "tv_day"));
            Assert.StartsWith($"tv_day TextView \"{car.StoryLine.Last().SummaryStatus}\"", Line(details, "tv_day"));
            Assert.Contains("iv_image_type ImageView image:icon_gears", details);
            Assert.NotNull(car.LastActivityCar);

            // Opening the gallery and the panorama each stamp the server: LastActivityStory on the
            // entry and LastView360 on the car.
            var gallery = Run(() => Screen.Tap("iv_image", 1));
            Assert.Equal("Gallery", Title(gallery));
            Assert.Equal(car.StoryLine.Last().Photo.Count, Count(gallery, "gallery_photo"));
            Assert.NotNull(car.StoryLine.Last().LastActivityStory);
            Run(Screen.Back);

            var panorama = Run(() => Screen.Tap("Rl_360"));
            Assert.Equal($"webView360 WebView \"{Server.BaseUrl}panorama/car1.html\"", Line(panorama, "webView360"));
            Assert.NotNull(car.LastView360);
            Run(Screen.Back);

            Assert.Equal("Dashboard", Title(Run(() => Screen.Tap("buttonHome"))));
            // Back from the Dashboard leaves the app, which renders "(no activity)".
            Assert.Equal("(no activity)", Title(Run(Screen.Back)));
        }

        [Fact]
        public void APanoramaThatFailsOrIsMissingShowsTheLoadError()
        {
            // Roadster GT is pointed at a page the server does not have, so the web view is hidden
            // and Load360Error is toasted.
            Server.State.Cars.Single(c => c.Model == "Roadster GT").UrlPanorama = "panorama/missing.html";
            LogIn("owner@example.com", "owner");
            Run(() => Screen.Tap("menu_cars"));

            Run(() => Screen.Tap("pager_page", 3));
            var failed = Run(() => Screen.Tap("Rl_360"));
            Assert.EndsWith(" gone", Line(failed, "webView360"));
            Assert.Contains($"toast: {RMyCarDescription.Load360Error}", failed);
            Run(Screen.Back);
            // Two Backs lead from the panorama through the details back to MyCarList.
            Run(Screen.Back);

            // The same result is expected for the car on page 2.
            Run(() => Screen.Tap("pager_page", 2));
            var missing = Run(() => Screen.Tap("Rl_360"));
            Assert.Contains("webView360 WebView gone", missing);
            Assert.Contains($"toast: {RMyCarDescription.Load360Error}", missing);
        }

        [Fact]
        public void AdminCarListShowsOwnersSearchesOpensCarsAndUsers()
        {
            var list = LogIn("admin@admin.com", "admin");
            Assert.Equal(4, Count(list, "pager_page"));
            // The admin list shows owner names in upper case, and the search for "maria" finds one
            // car.
            Assert.Contains("page_name TextView \"MARIA LOPEZ\"", list);
            Screen.Type("field_search", "maria");
            Assert.Equal(1, Count(Run(() => Screen.Tap("button_search_car_list")), "pager_page"));

            var details = Run(() => Screen.Tap("pager_page", 1));
            Assert.Equal("MyCarDetails", Title(details));
            // For the admin, buttonHome shows btn_add on the details screen, but on CarListAdmin
            // it logs out (see the end of this test).
            Assert.Contains("buttonHome ImageView image:btn_add", details);
            Assert.Contains($"lblCarLastAccess TextView \"{RAdmin.LastViewed}: ", details);
            Assert.Contains($"tv_lastActivity TextView \"{RAdmin.LastViewed}:", details);
            Run(Screen.Back);

            var users = Run(() => Screen.Tap("buttonUsers"));
            Assert.Equal("Users", Title(users));
            // There is one updateUser_email line per user the server holds.
            Assert.Equal(Server.State.Users.Count, Count(users, "updateUser_email"));
            Assert.Contains($"updateUser_lastAccess TextView \"{RAdmin.LastActivity}: ", users);
            Run(Screen.Back);

            Assert.Equal("Login", Title(Run(() => Screen.Tap("buttonHome"))));
            Assert.Empty(App.GetLogin);
        }
    }
}
