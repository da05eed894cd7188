// Stand-in of the app's REST backend (ASP.NET Core minimal API on loopback, the endpoints of src/Core/REST).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;

namespace Backend
{
    /// <summary>
    /// Serves the app's REST endpoints with ASP.NET Core on a loopback port from an in-memory
    /// BackendState read from seed.json, so logins, hidden cars, storyline entries and uploaded
    /// photos last only as long as this instance, and uploads go to a temporary folder that Dispose
    /// deletes. Each request runs under a lock on the state, and every endpoint except login,
    /// recovery, company, news and clinics needs a Bearer token from login. Update checks for a car
    /// compare its Version or StoryVersion with the counter saved when the same token last loaded
    /// that car.
    /// </summary>
    public sealed class BackendServer : IDisposable
    {
        sealed class Q
        {
            public HttpContext C;
            public JsonElement B;
            public User U;
            public string T;
            public int Id => int.Parse((string)C.Request.RouteValues["id"]);
            public bool Admin => U.Role == 1;
            public string Str(string n) => B.ValueKind == JsonValueKind.Object && B.TryGetProperty(n, out var v)
                ? v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Number ? v.GetRawText() : null
                : null;
        }

        readonly WebApplication app;
        bool disposed;
        readonly string uploads = Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid().ToString("N"));

        public string BaseUrl { get; }
        public BackendState State { get; }

        public static BackendServer Start(string url = "http://127.0.0.1:0") => new BackendServer(url);

        BackendServer(string url)
        {
            if (!new Uri(url).IsLoopback) throw new ArgumentException("The backend binds only to loopback.", nameof(url));
            var dir = Path.Combine(AppContext.BaseDirectory, "Backend");
            State = BackendState.Load(Path.Combine(dir, "seed.json"));
            Directory.CreateDirectory(uploads);
            var b = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0], ContentRootPath = dir });
            b.Logging.ClearProviders();
            app = b.Build();
            app.Urls.Add(url);
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(dir, "wwwroot")) });
            app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploads), RequestPath = "/uploads" });
            Routes();
            app.StartAsync().GetAwaiter().GetResult();
            BaseUrl = app.Urls.First().TrimEnd('/') + "/";
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            try { Directory.Delete(uploads, true); } catch (IOException) { }
        }

        BackendState S => State;
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static string T(long? t) => t?.ToString();
        // Serialized at once, inside the state lock.
        static IResult Json(object o, int code = 200) => Results.Text(JsonSerializer.Serialize(o), "application/json", null, code);
        static IResult Data(object d) => Json(new { data = d });
        static IResult Ok(string m) => Json(new { message = m });
        static IResult Err(int code, string m) => Json(new { message = m, errors = new[] { new[] { m } } }, code);
        static string Abs(HttpContext c, string p) => p == null || p.Contains("://") ? p : $"{c.Request.Scheme}://{c.Request.Host}/{p.TrimStart('/')}";

        void Map(string verb, string path, Func<Q, IResult> f, bool open = false) =>
            app.MapMethods(path, new[] { verb }, async (HttpContext c) =>
            {
                var q = new Q { C = c };
                if (verb == "POST")
                    try { q.B = (await JsonDocument.ParseAsync(c.Request.Body)).RootElement; } catch (JsonException) { }
                string h = c.Request.Headers.Authorization;
                q.T = h != null && h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : null;
                lock (S)
                {
                    q.U = q.T != null && S.Tokens.TryGetValue(q.T, out var id) ? S.Users.Find(u => u.Id == id) : null;
                    return open || q.U != null ? f(q) : Err(401, "Not logged in: send a valid token (Authorization: Bearer TOKEN).");
                }
            });

        Car Mine(Q q, Func<Car, bool> match) => S.Cars.FirstOrDefault(x => match(x) && (q.Admin || x.OwnerId == q.U.Id));

        object CarOut(Q q, Car x)
        {
            var o = q.Admin ? S.Users.Find(u => u.Id == x.OwnerId) : null;
            var c = q.C;
            return new
            {
                id = x.Id, code = x.Code, frame = x.Frame, model = x.Model, status = x.Status, photo = Abs(c, x.Photo),
                url_panorama = Abs(c, x.UrlPanorama), last_view_360 = T(x.LastView360), last_activity_car = T(x.LastActivityCar),
                created_at = T(x.CreatedAt), description = x.Description, firstname = o?.Firstname, lastname = o?.Lastname,
                storyLine = x.StoryLine.Select(s => new
                {
                    id = s.Id, summary_status = s.SummaryStatus, car_id = x.Id, photo = s.Photo.Select(p => Abs(c, p)).ToList(),
                    created_at = T(s.CreatedAt), last_activity_story = T(s.LastActivityStory)
                }).ToList(),
                visible = x.Visible
            };
        }

        object Load(Q q, Car x)
        {
            if (!S.Loaded.TryGetValue(q.T, out var seen)) S.Loaded[q.T] = seen = new Dictionary<int, long>();
            seen[x.Id] = S.Counter;
            return CarOut(q, x);
        }

        IResult Touch(Q q, Car x, Action mark)
        {
            if (x == null) return Err(404, "No such car or storyline entry on your account.");
            mark();
            x.Version = S.Tick();
            return Ok("Marked as viewed.");
        }

        void Routes()
        {
            Map("POST", "api/auth/login", q =>
            {
                var u = S.Users.Find(x => string.Equals(x.Email, q.Str("email")?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (u == null || u.Password != q.Str("password")) return Err(404, "Wrong email or password.");
                // Tokens are random and kept until the server stops; a second login to the same
                // account adds another token and leaves the first one valid.
                var t = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
                S.Tokens[t] = u.Id;
                u.DeviceToken = q.Str("device_token") ?? u.DeviceToken;
                u.LastActivity = Now;
                return Json(new { token = t, role = u.Role });
            }, true);
            Map("POST", "api/auth/recovery", q =>
            {
                var u = S.Users.Find(x => string.Equals(x.Email, q.Str("email")?.Trim(), StringComparison.OrdinalIgnoreCase));
                // Only answers with a message; nothing is sent to the address.
                return u == null ? Err(404, "No account uses this email.") : Ok($"Password reset instructions were sent to {u.Email}.");
            }, true);
            Map("GET", "api/company", q => Data(S.Companies.Select(x => new
            { id = x.Id, title = x.Title, photo = Abs(q.C, x.Photo), video = Abs(q.C, x.Video), description = x.Description, created_at = T(x.CreatedAt) })), true);
            Map("GET", "api/news", q => Data(S.News.Select(x => new
            { id = x.Id, title = x.Title, photo = Abs(q.C, x.Photo), content = x.Content, created_at = T(x.CreatedAt) })), true);
            Map("GET", "api/clinics", q => Data(S.Clinics.Select(x => new
            {
                id = x.Id, name = x.Name, photo = Abs(q.C, x.Photo), activity = x.Activity, address = x.Address,
                created_at = T(x.CreatedAt), activity_title = x.ActivityTitle
            })), true);

            Map("GET", "api/cars", q => Data(S.Cars.Where(x => q.Admin || x.OwnerId == q.U.Id).Select(x => Load(q, x)).ToList()));
            Map("GET", "api/cars/{id:int}", q =>
            {
                var x = Mine(q, c => c.Id == q.Id);
                return x == null ? Err(404, "No such car on your account.") : Data(new[] { Load(q, x) });
            });
            Map("POST", "api/cars", q =>
            {
                var code = q.Str("code")?.Trim();
                var x = S.Cars.Find(c => c.OwnerId == q.U.Id && string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));
                if (x == null) return Err(404, "No car with this code on your account.");
                x.Visible = true;
                x.Version = S.Tick();
                return Data(new[] { CarOut(q, x) });
            });
            Map("DELETE", "api/cars/{id:int}", q =>
            {
                var x = Mine(q, c => c.Id == q.Id);
                if (x == null) return Err(404, "No such car on your account.");
                x.Visible = false;
                x.Version = S.Tick();
                return Ok("Car hidden.");
            });
            Map("GET", "api/cars/car_viewed/{id:int}", q => { var x = Mine(q, c => c.Id == q.Id); return Touch(q, x, () => x.LastActivityCar = Now); });
            Map("GET", "api/cars/panorama_viewed/{id:int}", q => { var x = Mine(q, c => c.Id == q.Id); return Touch(q, x, () => x.LastView360 = Now); });
            Map("GET", "api/storyline/viewed/{id:int}", q =>
            {
                var x = Mine(q, c => c.StoryLine.Any(s => s.Id == q.Id));
                return Touch(q, x, () => x.StoryLine.Find(s => s.Id == q.Id).LastActivityStory = Now);
            });

            Map("POST", "api/auth/tobeupdate/{kind}/{id:int}", q =>
            {
                var kind = (string)q.C.Request.RouteValues["kind"];
                // For news and clinics, any item whose id is higher than the one sent counts as an
                // update, whatever the caller has loaded.
                if (kind == "news") return Json(new { status = S.News.Any(n => n.Id > q.Id) });
                if (kind == "clinics") return Json(new { status = S.Clinics.Any(n => n.Id > q.Id) });
                if (kind != "cars" && kind != "storyline") return Err(404, "Unknown kind: " + kind + ".");
                // The app sends its newest storyline entry's id here, so storyline/{id} takes that or a car id.
                var x = (kind == "storyline" ? Mine(q, c => c.StoryLine.Any(s => s.Id == q.Id)) : null) ?? Mine(q, c => c.Id == q.Id);
                long seen = 0;
                if (x != null && S.Loaded.TryGetValue(q.T, out var m)) m.TryGetValue(x.Id, out seen);
                return Json(new { status = x != null && (kind == "cars" ? x.Version : x.StoryVersion) > seen });
            });

            Map("POST", "api/storyline/add", q =>
            {
                if (!q.Admin) return Err(403, "Only an administrator can add storyline entries.");
                var x = int.TryParse(q.Str("car_id"), out var id) ? S.Cars.Find(c => c.Id == id) : null;
                if (x == null) return Err(404, "No car with this id.");
                var files = new List<byte[]>();
                if (q.B.ValueKind == JsonValueKind.Object && q.B.TryGetProperty("data", out var d) && d.ValueKind == JsonValueKind.Array)
                    foreach (var f in d.EnumerateArray())
                    {
                        var s = f.ValueKind == JsonValueKind.Object && f.TryGetProperty("file", out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
                        try { files.Add(Convert.FromBase64String(s.Substring(s.IndexOf(',') + 1))); }
                        catch (FormatException) { return Err(400, "A photo is not valid base64."); }
                    }
                var entry = new Story { Id = S.Cars.SelectMany(c => c.StoryLine).Select(s => s.Id).DefaultIfEmpty(0).Max() + 1, SummaryStatus = q.Str("summary_status"), CreatedAt = Now };
                foreach (var bytes in files)
                {
                    var name = Guid.NewGuid().ToString("N") + ".jpg";
                    File.WriteAllBytes(Path.Combine(uploads, name), bytes);
                    entry.Photo.Add("uploads/" + name);
                }
                x.StoryLine.Add(entry);
                x.Version = x.StoryVersion = S.Tick();
                return Results.NoContent();
            });

            Map("GET", "api/users", q => q.Admin
                ? Data(S.Users.Select(u => new { id = u.Id, email = u.Email, firstname = u.Firstname, lastname = u.Lastname, last_activity = T(u.LastActivity) }).ToList())
                : Err(403, "Only an administrator can list users."));
        }
    }
}
