// Stand-in of the app's REST backend (its in-memory state, loaded from seed.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Backend
{
    /// <summary>
    /// Holds the backend's whole state in memory, read once from seed.json with snake_case names,
    /// and nothing writes it back to the file.
    /// </summary>
    public sealed class User { public int Id, Role; public string Email, Password, Firstname, Lastname, DeviceToken; public long? LastActivity; }

    public sealed class Story { public int Id; public string SummaryStatus; public List<string> Photo = new List<string>(); public long CreatedAt; public long? LastActivityStory; }

    public sealed class Car
    {
        public int Id, OwnerId;
        public string Code, Frame, Model, Status, Photo, UrlPanorama, Description;
        public long CreatedAt;
        public long? LastView360, LastActivityCar;
        public bool Visible = true;
        public List<Story> StoryLine = new List<Story>();
        // Values of BackendState.Counter at the car's last change and last storyline entry.
        public long Version, StoryVersion;
    }

    public sealed class NewsItem { public int Id; public string Title, Photo, Content; public long CreatedAt; }

    public sealed class Company { public int Id; public string Title, Photo, Video, Description; public long CreatedAt; }

    public sealed class Clinic { public int Id; public string Name, Photo, Activity, Address, ActivityTitle; public long CreatedAt; }

    public sealed class BackendState
    {
        public List<User> Users = new List<User>();
        public List<Car> Cars = new List<Car>();
        public List<NewsItem> News = new List<NewsItem>();
        public List<Company> Companies = new List<Company>();
        public List<Clinic> Clinics = new List<Clinic>();
        public Dictionary<string, int> Tokens = new Dictionary<string, int>();
        // token -> car id -> Counter when that caller last loaded the car.
        public Dictionary<string, Dictionary<int, long>> Loaded = new Dictionary<string, Dictionary<int, long>>();
        public long Counter;

        public long Tick() => ++Counter;

        public static BackendState Load(string path) => JsonSerializer.Deserialize<BackendState>(File.ReadAllText(path),
            new JsonSerializerOptions { IncludeFields = true, PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower });
    }
}
