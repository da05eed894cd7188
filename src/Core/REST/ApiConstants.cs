/*
 * Server address and endpoint paths used by RestCalls, which appends each path to BaseUrl. A path
 * ending in a slash takes an id appended directly, so CheckCar with id 5 becomes
 * "api/auth/tobeupdate/cars/5". Paths containing {0} are filled with string.Format.
 */
namespace Core.REST
{
    public static class ApiConstants
    {
        public const string MediaType = "application/x-www-form-urlencoded";
        public const string MediaTypeJson = "application/json";

        /// <summary>
        /// A static field rather than a const, so it can be reassigned at run time, and every
        /// request built afterwards uses the new value.
        /// </summary>
        public static string BaseUrl = "https://app.backend.example/";

        public static string Login = "api/auth/login";
        
        public static string GetCompanyCollection = "api/company";

        public static string GetCarCollection = "api/cars";
        public static string CheckCar = "api/auth/tobeupdate/cars/";

        public static string GetNewsCollection = "api/news";
        public static string CheckNews = "api/auth/tobeupdate/news/";

        public static string GetClientCollection = "api/clinics";
        public static string CheckClinics = "api/auth/tobeupdate/clinics/";
        
        public static string CheckStoryline = "api/auth/tobeupdate/storyline/";
        public static string ViewStoryline = "api/storyline/viewed/{0}";
        public static string ViewCar = "api/cars/car_viewed/{0}";
        public static string ViewPanorama = "api/cars/panorama_viewed/{0}";
        public static string GetCar = "api/cars/";

        public static string Recovery = "api/auth/recovery";

        /// <summary>
        /// Same path as GetCarCollection; RestCalls tells them apart by sending POST here and GET
        /// there.
        /// </summary>
        public static string AddCar = "api/cars";
        public static string DeleteCar = "api/cars/";

        public static string AddStoryline = "api/storyline/add";

        public static string GetUsers = "api/users";
    }
}
