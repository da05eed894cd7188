/*
 * Builds and sends every backend HTTP call the app makes, with one public method per endpoint,
 * each funneling into the private Request helper. Request creates a fresh RestSharp client on
 * BaseUrl plus the endpoint path. It adds a bearer token from the first stored login unless the
 * service type is Login, attaches any body under the given media type, and runs the call
 * synchronously. Callers receive the raw IRestResponse, which RequestFactory.ExecuteRequest can
 * turn into a typed result.
 */
using System.Linq;
using System.Net.Sockets;
using Int.Core.Network;
using Int.Core.Network.Singleton;
using RestSharp;

namespace Core.REST
{
    public sealed class RestCalls : ApiBase<RestCalls>
    {
        /// <summary>
        /// Reports whether the connect attempt finishes within 3000 ms; an exception while creating
        /// or connecting the socket returns false.
        /// </summary>
        public static bool IsOnline()
        {
            try
            {
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    var result = s.BeginConnect("www.google.com", 80, null, null);

                    bool success = result.AsyncWaitHandle.WaitOne(3000, true);
                    if (!success)
                    {
                        // NOT available

                        return false;
                    }

                    // available
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The JSON is assembled by hand, and JsonConvert.ToString quotes and escapes each value,
        /// so an email containing a double quote still yields valid JSON. The default Login service
        /// type sends this call without a bearer header.
        /// </summary>
        public IRestResponse Login(Core.BL.Contract.IUser login)
        {
            var body = "{\"email\":" + Newtonsoft.Json.JsonConvert.ToString(login.Email) +
                       ",\"password\":" + Newtonsoft.Json.JsonConvert.ToString(login.Password) + ",\"device_token\":" + Newtonsoft.Json.JsonConvert.ToString(login.DeviceId) +
                       "}";
            return Request(ApiConstants.Login, Method.POST, body, ApiConstants.MediaTypeJson);
        }

        public IRestResponse ViewStoryline(int storyLineId)
        {
            // Fills the {0} placeholder, so id 12 gives "api/storyline/viewed/12".
            var endPoint = string.Format(ApiConstants.ViewStoryline, storyLineId);

            // Empty content and an empty media type mean Request adds neither a body nor a
            // content-type header.
            return Request(endPoint, Method.GET, "", typeService: ServiceType.ViewStoryline);
        }

        public IRestResponse ViewPanorama(int carId)
        {
            var endPoint = string.Format(ApiConstants.ViewPanorama, carId);

            return Request(endPoint, Method.GET, "", typeService: ServiceType.ViewPanorama);
        }

        public IRestResponse ViewCar(int carId)
        {
            var endPoint = string.Format(ApiConstants.ViewCar, carId);

            return Request(endPoint, Method.GET, "", typeService: ServiceType.ViewCar);
        }

        public IRestResponse Recovery(Core.BL.Contract.IUser login)
        {
            var body = "{\"email\":" + Newtonsoft.Json.JsonConvert.ToString(login.Email) + "}";
            return Request(ApiConstants.Recovery, Method.POST, body, ApiConstants.MediaTypeJson, typeService: ServiceType.Recovery);
        }

        public IRestResponse AddCar(Core.BL.Contract.ICar car)
        {
            var body = "{\"code\":" + Newtonsoft.Json.JsonConvert.ToString(car.Code) + "}";
            return Request(ApiConstants.AddCar, Method.POST, body, ApiConstants.MediaTypeJson, typeService: ServiceType.AddCar);
        }

        public IRestResponse AddStoryline(Core.BL.Car.StoryLineServer storyline)
        {
            return Request(ApiConstants.AddStoryline, Method.POST, Newtonsoft.Json.JsonConvert.SerializeObject(storyline),
                ApiConstants.MediaTypeJson, typeService: ServiceType.AddStoryline);
        }

        /// <summary>
        /// The id is appended to the slash-terminated path, so 7 gives "api/cars/7". The JSON
        /// content-type header is still sent even though there is no body.
        /// </summary>
        public IRestResponse DeleteCar(int idCar) => Request(ApiConstants.DeleteCar + idCar, Method.DELETE, "", ApiConstants.MediaTypeJson,
            typeService: ServiceType.DeleteCar);

        /// <summary>
        /// Uses ServiceType.Login, so Request adds no authorization header to this call.
        /// </summary>
        public IRestResponse GetCompanyCollection() =>
            Request(ApiConstants.GetCompanyCollection, Method.GET, typeService: ServiceType.Login);

        public IRestResponse GetCarCollection() => Request(ApiConstants.GetCarCollection, Method.GET, typeService: ServiceType.Car);

        public IRestResponse GetNewsCollection() =>
            Request(ApiConstants.GetNewsCollection, Method.GET, typeService: ServiceType.Login);

        public IRestResponse GetClientCollection() =>
            Request(ApiConstants.GetClientCollection, Method.GET, typeService: ServiceType.Login);

        public IRestResponse GetUsersCollection() => Request(ApiConstants.GetUsers, Method.GET, typeService: ServiceType.Users);

        public IRestResponse GetCar(int id) => Request(ApiConstants.GetCar + id, Method.GET, typeService: ServiceType.Car);

        /// <summary>
        /// Each Check call POSTs to its path with the id appended and sends no body.
        /// </summary>
        public IRestResponse CheckNews(int id) => Request(ApiConstants.CheckNews + id, Method.POST, typeService: ServiceType.News);

        public IRestResponse CheckClinics(int id) => Request(ApiConstants.CheckClinics + id, Method.POST,
            typeService: ServiceType.Client);

        public IRestResponse CheckCars(int id) => Request(ApiConstants.CheckCar + id, Method.POST, typeService: ServiceType.Car);

        public IRestResponse CheckStoryline(int id) => Request(ApiConstants.CheckStoryline + id, Method.POST, typeService: ServiceType.Car);

        /// <summary>
        /// The defaults give an unauthenticated GET with no body. typePar selects where the content
        /// goes and stays RequestBody unless a caller passes another value.
        /// </summary>
        static IRestResponse Request(string url, Method method = Method.GET, string content = "",
            string typeMedia = "",
            ParameterType typePar = ParameterType.RequestBody, ServiceType typeService = ServiceType.Login)
        {
            var client = new RestClient(ApiConstants.BaseUrl + url);
            var request = new RestRequest(method);
            request.AddHeader("cache-control", "no-cache");

            if (typeService != ServiceType.Login)
                request.AddHeader("authorization", "Bearer " + Singleton<AppData>.Instance.GetLogin.FirstOrDefault()?.Token);

            if (!string.IsNullOrEmpty(content))
                request.AddParameter(typeMedia, content, typePar);

            if (!string.IsNullOrEmpty(typeMedia))
                request.AddHeader("content-type", typeMedia);
            // Execute blocks until the reply arrives and reports transport failures through
            // ErrorMessage instead of throwing.
            return client.Execute(request);
        }
    }
}
