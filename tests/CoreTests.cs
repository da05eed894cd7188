using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Core.BL.Car;
using Int.Core.Network;
using Newtonsoft.Json.Linq;
using Xunit;
using static Core.Constans;

namespace Tests
{
    /// <summary>
    /// The Core layer's jobs through AppData, as the screens call it, against the backend stand-in.
    /// </summary>
    public class CoreTests : AppFixture
    {
        /// <summary>
        /// A short byte payload used as the file of each FileFoto; only its round trip matters,
        /// since the upload test compares the bytes served back with these.
        /// </summary>
        private static readonly string Jpeg = Convert.ToBase64String(new byte[] {0xFF, 0xD8, 0xFF, 0xD9});

        [Fact]
        public void OwnerLoginStoresTokenAndLoadsOwnCars()
        {
            // Login yields "finish" from the success callback or "error: " plus the message, so a
            // failed login shows its message in the assertion.
            Assert.Equal("finish", Login("owner@example.com", "owner"));

            Assert.Equal(TypeApplication.Login, App.UserTypeLogin);
            Assert.False(string.IsNullOrEmpty(App.GetLogin.Single().Token));
            // The owner sees three cars and the admin four (see the admin test), and an owner's
            // cars carry no FirstName.
            Assert.Equal(3, App.CarCollections.Count);
            Assert.All(App.CarCollections, car => Assert.Null(car.FirstName));
            Assert.NotEmpty(App.NewsCollections);
            Assert.Empty(App.AllUsersCollections);
        }

        [Fact]
        public void AdminLoginLoadsEveryCarAndTheUsers()
        {
            Assert.Equal("finish", Login("admin@admin.com", "admin"));

            Assert.Equal(TypeApplication.Admin, App.UserTypeLogin);
            Assert.Equal(4, App.CarCollections.Count);
            Assert.All(App.CarCollections, car => Assert.True(car.IsAdmin));
            Assert.Contains(App.AllUsersCollections, u => u.Email == "owner@example.com");
        }

        [Fact]
        public void APasswordWithAQuoteAndABackslashLogsIn()
        {
            // The stored password is changed first, so the login only succeeds if the quote and
            // backslash reach the server intact.
            Server.State.Users.Single(u => u.Email == "owner@example.com").Password = "own\"er\\";

            Assert.Equal("finish", Login("owner@example.com", "own\"er\\"));
        }

        [Fact]
        public void WrongPasswordReportsTheServersMessageOnce()
        {
            var calls = 0;
            // The success callback faults the task, so a wrong login that still succeeds fails the
            // test instead of passing silently.
            var error = Await<IResponseService>(done => App.Login(new Core.BL.UserModel {Email = "owner@example.com", Password = "bad"},
                () => done.TrySetException(new Exception("logged in")),
                obj => { calls++; done.TrySetResult(obj); }));
            // Gives a second error callback time to arrive before calls is checked, so 1 proves
            // the error is reported only once.
            System.Threading.Thread.Sleep(300);

            Assert.Equal(1, calls);
            Assert.Equal(ErrorType.ApiCallBackServer, error.LocalError.Item2);
            Assert.Contains("password", error.LocalError.Item1, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(TypeApplication.Guest, App.UserTypeLogin);
        }

        [Theory]
        [InlineData(null, null, "login")]
        [InlineData("owner@example.com", "owner", "dashboard")]
        [InlineData("admin@admin.com", "admin", "admin")]
        public void SplashLoadPicksTheScreenOfTheStoredUser(string email, string password, string expected)
        {
            // The null row logs nobody in, so SplashLoad must choose its second callback, the one
            // for the login screen.
            if (email != null) Assert.Equal("finish", Login(email, password));

            var screen = Await<string>(done => App.SplashLoad(() => done.TrySetResult("dashboard"),
                () => done.TrySetResult("login"), () => done.TrySetResult("admin")));

            Assert.Equal(expected, screen);
        }

        [Fact]
        public void HidingACarKeepsTheOrderAndHidesItOnTheServer()
        {
            Login("owner@example.com", "owner");
            var before = App.CarCollections.Select(c => c.IdCar).ToList();

            var response = App.HideCar(before[1]);

            Assert.True(response.IsSuccessful);
            // Hiding keeps every car in CarCollections in its order, and only VisibleCars drops
            // it: ids a, b, c become a, c.
            Assert.Equal(before, App.CarCollections.Select(c => c.IdCar));
            Assert.Equal(new[] {before[0], before[2]}, App.VisibleCars.Select(c => c.IdCar));
            App.ReloadCars(() => { });
            Assert.False(App.CarCollections.Single(c => c.IdCar == before[1]).Visible);
        }

        [Fact]
        public void CheckForStorylineRefreshesTheCurrentCarAfterANewEntry()
        {
            Login("owner@example.com", "owner");
            var car = App.CarCollections.First();
            App.CurrentCarModel = car;
            // No entry has been added since login, so the first check reports nothing new.
            Assert.False(App.CheckForStoryline(car.IdCar));

            using (var http = new HttpClient {BaseAddress = new Uri(Server.BaseUrl)})
            {
                // Adds the entry outside the app, as the admin, through a raw HttpClient with a
                // bearer token, and expects 204.
                var login = http.PostAsync("api/auth/login", Json(new {email = "admin@admin.com", password = "admin"})).Result;
                var token = JObject.Parse(login.Content.ReadAsStringAsync().Result)["token"].ToString();
                http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                var add = http.PostAsync("api/storyline/add", Json(new StoryLineServer
                    {car_id = car.IdCar.ToString(), summary_status = "Wheels changed", data = new[] {new FileFoto {file = Jpeg}}})).Result;
                Assert.Equal(HttpStatusCode.NoContent, add.StatusCode);
            }

            Assert.True(App.CheckForStoryline(car.IdCar));
            // car is the object from before the check. Its count plus one can only equal the
            // current one if CurrentCarModel was replaced by a newly loaded car.
            Assert.Equal(car.StoryLine.Count + 1, App.CurrentCarModel.StoryLine.Count);
            Assert.Contains(App.CurrentCarModel.StoryLine, s => s.SummaryStatus == "Wheels changed");
            // A second check after the refresh is false again, so a new entry is reported only
            // once.
            Assert.False(App.CheckForStoryline(car.IdCar));
        }

        [Fact]
        public void SendStorylineStoresTheEntryAndItsPhoto()
        {
            Login("admin@admin.com", "admin");
            var car = App.CarCollections.Last();

            var response = App.SendStoryline(new StoryLineServer
                {car_id = car.IdCar.ToString(), summary_status = "Oil changed", data = new[] {new FileFoto {file = Jpeg}}});

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            App.ReloadCars(() => { });
            var entry = App.CarCollections.Single(c => c.IdCar == car.IdCar).StoryLine.Single(s => s.SummaryStatus == "Oil changed");
            // This HttpClient has no BaseAddress, so the Photo URL held in the app's model must be
            // absolute.
            using (var http = new HttpClient())
                Assert.Equal(Convert.FromBase64String(Jpeg), http.GetByteArrayAsync(entry.Photo.Single()).Result);
        }

        /// <summary>
        /// Serialises an anonymous or model object with Newtonsoft into a UTF-8 application/json
        /// body.
        /// </summary>
        private static StringContent Json(object body) =>
            new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
    }
}
