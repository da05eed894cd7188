/*
 * Feeds push payloads to OneSignal.Current.Deliver and checks the screen they lead to. The opened
 * flag separates a tap on the notification from a push that only arrives. The data string holds a
 * brace-wrapped key=id pair that NotificationFactory turns into a type and an id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Runtime;
using Com.OneSignal;
using Core.BL.Notifications;
using Core.Utils;
using Newtonsoft.Json;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Push notifications from delivery to the screen they open.
    /// </summary>
    public class PushTests : ScreenFixture
    {
        /// <summary>
        /// Deserialises the payload into the dictionary Deliver takes and runs it through Run, so
        /// the result is the settled screen dump.
        /// </summary>
        private static string Push(string json, bool opened) => Run(() =>
            OneSignal.Current.Deliver(JsonConvert.DeserializeObject<Dictionary<string, object>>(json), opened));

        [Fact]
        public void LoginSendsThePlayerIdAsDeviceToken()
        {
            LogIn("owner@example.com", "owner");

            Assert.False(string.IsNullOrEmpty(PushNotificationManager.PlayerID));
            // The PlayerID set during login reaches the server as the user's DeviceToken.
            Assert.Equal(PushNotificationManager.PlayerID, Server.State.Users.Single(u => u.Email == "owner@example.com").DeviceToken);
        }

        [Fact]
        public void AReceivedPushAsksFirstThenOpensTheCarReloaded()
        {
            LogIn("owner@example.com", "owner");
            // The model is renamed on the server after login, so the new name shows only if
            // opening the car reloads it.
            Server.State.Cars.Single(c => c.Id == 1).Model = "Roadster GT II";
            const string push = "{\"contents\":\"New step\",\"data\":\"{carid_storyLine=1}\"}";

            Assert.Contains("dialog: New step / ", Push(push, false));
            // Declining the dialog keeps the Dashboard and removes the dialog. The same push
            // accepted next time opens the car, with MyCarList beneath it.
            var stayed = Run(() => Screen.DialogButton(false));
            Assert.Equal("Dashboard", Title(stayed));
            Assert.DoesNotContain("dialog:", stayed);

            Push(push, false);
            var details = Run(() => Screen.DialogButton(true));
            Assert.Equal("MyCarDetails", Title(details));
            Assert.Equal("l_myCar_model TextView \"Roadster GT II\"", Line(details, "l_myCar_model"));
            Assert.Equal("MyCarList", Title(Run(Screen.Back)));
        }

        [Theory]
        [InlineData("admin@admin.com", "admin", "{car_id=2}", "CarListAdmin")]
        [InlineData("owner@example.com", "owner", "{news_id=2}", "NewsDetails")]
        public void AnOpenedPushStartsItsScreenAtOnce(string email, string password, string data, string expected)
        {
            // The admin first leaves CarListAdmin for a car's details, so landing on CarListAdmin
            // afterwards must come from the push.
            if (Title(LogIn(email, password)) == "CarListAdmin") Run(() => Screen.Tap("pager_page", 1));
            Run(Screen.Background);

            // The doubled braces in the interpolated string produce, for example,
            // {"contents":"Update","data":"{car_id=2}"}.
            var screen = Push($"{{\"contents\":\"Update\",\"data\":\"{data}\"}}", true);

            Assert.Equal(expected, Title(screen));
            Assert.DoesNotContain("dialog:", screen);
            if (expected == "NewsDetails") Assert.Equal("news_title TextView \"Winter check-up\"", Line(screen, "news_title"));
            else Assert.Equal(2, App.CurrentCarModel.IdCar);
        }

        [Theory]
        [InlineData("{news_id=2}", "{news_id=1}", "news_title TextView \"New paint booth\"")]
        [InlineData("{carid_storyLine=1}", "{carid_storyLine=3}", "l_myCar_model TextView \"Touring Wagon\"")]
        public void APushAboutTheScreenInFrontShowsThePushedItem(string first, string second, string expected)
        {
            LogIn("owner@example.com", "owner");
            Push($"{{\"contents\":\"First\",\"data\":\"{first}\"}}", false);
            var title = Title(Run(() => Screen.DialogButton(true)));

            Push($"{{\"contents\":\"Second\",\"data\":\"{second}\"}}", false);
            var screen = Run(() => Screen.DialogButton(true));

            Assert.Equal(title, Title(screen));
            // Splitting the expected line at its first space gives the view id, for example
            // news_title.
            Assert.Equal(expected, Line(screen, expected.Split(' ')[0]));
        }

        [Fact]
        public void APushAboutACarTurnsTheAdminsListInFrontToIt()
        {
            LogIn("admin@admin.com", "admin");

            Push("{\"contents\":\"Coupe\",\"data\":\"{car_id=2}\"}", false);
            Run(() => Screen.DialogButton(true));

            // Reads the non-public Pager property of InfoListBase by reflection to see which car
            // the admin's list is turned to.
            var pager = (Int.Droid.Controllers.PagerAnimated.AnimatedPager<Core.BL.Car.CarModel>) typeof(Droid.Page.InfoListBase<Core.BL.Car.CarModel>)
                .GetProperty("Pager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Screen.Current);
            Assert.Equal(App.CarCollections.ToList().FindIndex(c => c.IdCar == 2), pager.CurrentItem);
            Assert.Equal(2, App.CurrentCarModel.IdCar);
            // FromNotification is false again once the push has been handled.
            Assert.False(App.FromNotification);
        }

        [Fact]
        public void GuestsAndUnopenedPushesInTheBackgroundGetNoNavigation()
        {
            LogIn("owner@example.com", "owner");
            Run(Screen.Background);
            // An unopened push to a backgrounded app only changes nothing; the title keeps its "
            // (background)" suffix.
            Assert.Equal("Dashboard (background)", Title(Push("{\"contents\":\"News\",\"data\":\"{news_id=1}\"}", false)));
            Run(Screen.Foreground);
            Run(() => Screen.Tap("menu_logout"));

            Run(() => Screen.Tap("bt_skip"));
            // As a guest the title line is followed directly by the menu_news line, so no dialog
            // was rendered. Even an opened push leaves the guest on the Dashboard.
            Assert.Equal("Dashboard\n", Push("{\"contents\":\"News\",\"data\":\"{news_id=1}\"}", false).Split("menu_news")[0]);
            Assert.DoesNotContain("dialog:", Screen.Render());
            Assert.Equal("Dashboard", Title(Push("{\"contents\":\"News\",\"data\":\"{news_id=1}\"}", true)));
        }

        [Fact]
        public void PayloadsAreParsedIntoTheirTypeAndId()
        {
            // Builds the dictionary as Deliver receives it. Each key maps to its type, for example
            // {car_id=3} to (Car, "3"), and an unparseable payload becomes General with a null Id.
            SimpleNotification Parse(string data) => (SimpleNotification) NotificationFactory.FromDictionary(
                new Dictionary<string, object> {{"contents", "Title"}, {"data", data}});

            Assert.Equal((TypeNotification.News, "5", "Title"), (Parse("{news_id=5}").Type, Parse("{news_id=5}").Id, Parse("{news_id=5}").Title));
            Assert.Equal((TypeNotification.Storyline, "7"), (Parse("{carid_storyLine=7}").Type, Parse("{carid_storyLine=7}").Id));
            Assert.Equal((TypeNotification.Car, "3"), (Parse("{car_id=3}").Type, Parse("{car_id=3}").Id));
            Assert.Equal((TypeNotification.General, null), (Parse("not a payload").Type, Parse("not a payload").Id));
        }
    }
}
