/*
 * Acts as the app's central data layer. It wraps local repositories for users, companies, cars,
 * news, clients and all users, and fills them from REST calls reached through
 * Singleton<RestCalls>. Startup flows (SplashLoad, Login, DebugMode) run ReleaseMode or
 * LoadSharedData, which log in, refill local tables and report each server response to a caller
 * callback. The logged-in user is the User row with Id 0, and UserTypeLogin, Welcome and the login
 * flows read that row afresh each time. Car screens share CurrentCarModel and PhotoGallery, and
 * CarCollections presents cars in reverse of stored order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Net;
using Core.BL;
using Core.BL.Car;
using Core.BL.Contract;
using Core.Repository.Server;
using Core.REST;
using Core.REST.Builder;
using Core.REST.Server;
using Int.Core.Application.Exception;
using Int.Core.Data.Repository.ContractRepository;
using Int.Core.Network;
using Int.Core.Network.Singleton;
using Newtonsoft.Json;
using static Core.Constans;

namespace Core
{
    public class AppData : ApiBase<AppData>
    {
        public string Email => "info@company.example";

        /// <summary>
        /// Set by SplashLoad only when a startup response fails: Internet for a network error,
        /// Server for any other error.
        /// </summary>
        public ResponseLocal Response { get; set; }
        public string DeviceId { get; set; }

        /// <summary>
        /// Returns false for guests, for admins (role 1) and when no user row exists. For a
        /// logged-in user, the first read finds FirstTime unset, stores FirstTime = true and
        /// returns false, and every later read returns true. Reading this property therefore writes
        /// to the stored user.
        /// </summary>
        public bool Welcome
        {
            get
            {
                if (UserTypeLogin != TypeApplication.Login
                    || User.FindBy(x => x.Id == 0).FirstOrDefault() == null) return false;

                if (User.FindBy(x => x.Id == 0).FirstOrDefault()?.FirstTime == true) return true;

                FirstTimeAdd();
                return false;
            }
        }

        private void FirstTimeAdd()
        {
            var userAdd = User.FindBy(x => x.Id == 0).FirstOrDefault();
            if (userAdd == null) return;

            userAdd.FirstTime = true;
            User.Add(userAdd);
        }

        private TypeApplication _userTypeLogin;
        /// <summary>
        /// Recomputed from the stored user on every read. No row gives Guest, role 1 gives Admin,
        /// and role 2 or any other role gives Login. The result overwrites the backing field, so a
        /// value assigned through the setter lasts only until the next read.
        /// </summary>
        public TypeApplication UserTypeLogin
        {
            get
            {
                var user = User.FindBy(x => x.Id == 0).FirstOrDefault();

                _userTypeLogin = user == null ? TypeApplication.Guest : TypeApplication.Login;
                if (user == null) return _userTypeLogin;

                switch (user.Role)
                {
                    case 1:
                        _userTypeLogin = TypeApplication.Admin;
                        break;
                    case 2:
                        _userTypeLogin = TypeApplication.Login;
                        break;
                }

                return _userTypeLogin;
            }

            set => _userTypeLogin = value;
        }

        #region Repository

        /// <summary>
        /// Each repository property builds a new repository object on every access.
        /// </summary>
        public IRepository<UserModel> User => new UserRepository();

        public IRepository<CompanyModel> Company => new CompanyRepository();

        public IRepository<CarModel> Car => new CarRepository();

        public IRepository<NewsModel> News => new NewsRepository();

        public IRepository<ClientModel> Client => new ClientRepository();

        public IRepository<GeneralUserModel> AllUsers => new AllUsersRepository();

        #endregion

        #region Login

        /// <summary>
        /// Returns the rows with Id 0, the slot every flow here uses for the logged-in user.
        /// </summary>
        public IList<UserModel> GetLogin => User.FindBy(x => x.Id == 0).ToList();

        /// <summary>
        /// Runs the login request through RequestFactory and waits for its result. On success, a
        /// blank or whitespace token leaves storage untouched; otherwise the reply's token and role
        /// are copied onto the passed user, which is then saved, so later reads of UserTypeLogin
        /// see the new role. The callback gets the response in every case.
        /// </summary>
        public void LoginToServer(UserModel user, Action<IResponseService> callback)
        {
            MResponse<IToken> response = RequestFactory.ExecuteRequest<MResponse<IToken>>(Singleton<RestCalls>.Instance.Login(user));

            response.OnResponse(() =>
            {
                if (string.IsNullOrWhiteSpace(response.Token)) return;

                user.Token = response.Token;
                user.Role = response.Role;
                User.Add(user);
            }, exception =>
            {
                var error = exception.Message;
            });

            callback(response);
        }

        /// <summary>
        /// These three calls only notify the server; the reply is not read and nothing local
        /// changes.
        /// </summary>
        public void MarkStorylineAsViewed(int storylineId)
        {
            Singleton<RestCalls>.Instance.ViewStoryline(storylineId);
        }
        
        public void MarkCarAsViewed(int carId)
        {
            Singleton<RestCalls>.Instance.ViewCar(carId);
        }

        public void MarkPanoramaAsViewed(int carId)
        {
            Singleton<RestCalls>.Instance.ViewPanorama(carId);
        }

        #endregion

        #region Company

        public IList<CompanyModel> CompanyCollections => Company.FetchAll();

        public IList<CompanyModel> CompanyFindBy(int id)
        {
            return Company.FindBy(x => x.Id == id).ToList();
        }

        /// <summary>
        /// Stores the fetched companies only on success, but the callback receives the response
        /// either way so the caller decides whether to go on; the other Get...Collection methods
        /// follow the same pattern.
        /// </summary>
        private void GetCompanyCollection(Action<IResponseService> callback)
        {
            MResponse<List<CompanyModel>> response = RequestFactory.ExecuteRequest<MResponse<List<CompanyModel>>>(Singleton<RestCalls>.Instance.GetCompanyCollection());

            response.OnResponse(() => { Company.Add(response.Data); });

            callback(response);
        }

        #endregion

        #region Car

        public IList<Android.Net.Uri> UriCollectionDroid { get; set; }

        /// <summary>
        /// Filtered from CarCollections, so it keeps the reversed order.
        /// </summary>
        public IList<CarModel> VisibleCars => CarCollections.Where(x => x.Visible).ToList();
        
        public CarModel CurrentCarModel { get; set; }

        /// <summary>
        /// Returns stored cars in reverse of stored order, or an empty list when the repository
        /// returns null; stored A, B, C reads as C, B, A. Code that writes back a list taken from
        /// here reverses it first, as GetCar and HideOrShowCarLocal do.
        /// </summary>
        public IList<CarModel> CarCollections => Car.FetchAll() == null ? 
            new List<CarModel>() : Car.FetchAll().Reverse().ToList();

        public void SaveModelCar(CarModel model) => Car.Add(model);

        public IList<CarModel> CarFindBy(int id)
        {
            return Car.FindBy(x => x.Id == id).ToList();
        }

        /// <summary>
        /// Same null guard and reversal as CarCollections, over the user list that
        /// GetUsersCollection sorts before storing.
        /// </summary>
        public IList<GeneralUserModel> AllUsersCollections => AllUsers.FetchAll() == null ? 
            new List<GeneralUserModel>() : AllUsers.FetchAll().Reverse().ToList();
        
        private void GetCarCollection(Action<IResponseService> callback)
        {
            MResponse<List<CarModel>> response = RequestFactory.ExecuteRequest<MResponse<List<CarModel>>>(Singleton<RestCalls>.Instance.GetCarCollection());
            response.OnResponse(() => { Car.Add(response.Data); });
            callback(response);
        }
        
        private void GetUsersCollection(Action<IResponseService> callback)
        {
            MResponse<List<GeneralUserModel>> response = RequestFactory.ExecuteRequest<MResponse<List<GeneralUserModel>>>(Singleton<RestCalls>.Instance.GetUsersCollection());
            
            response.OnResponse(() =>
            {
                // List.Sort uses GeneralUserModel's default comparison, and throws if that type
                // offers none.
                response.Data.Sort();
                AllUsers.Add(response.Data);
            });
            
            callback(response);
        }

        /// <summary>
        /// Refreshes the current car from the server, keyed by CurrentCarModel.IdCar, so
        /// CurrentCarModel must be set first. On any local error storage is left as is. Otherwise
        /// the old entry is dropped, the fetched cars are appended, and the list is reversed back
        /// into stored order before saving. Example: stored A, B, C reads as C, B, A; refreshing B
        /// gives C, A, B', saved as B', A, C.
        /// </summary>
        public void GetCar(int id)
        {
            var carId = CurrentCarModel.IdCar;
            
            MResponse<List<CarModel>> response = 
                RequestFactory.ExecuteRequest<MResponse<List<CarModel>>>(Singleton<RestCalls>.Instance.GetCar(carId));

            if (response.LocalError.Item2 != ErrorType.NoError)  return;

            var list = CarCollections.ToList();
            // When no car has that IdCar, FirstOrDefault gives null, nothing is removed, and the
            // fetched car is simply added.
            list.Remove(list.FirstOrDefault(x => x.IdCar == carId));
            list.AddRange(response.Data);
            list.Reverse();
            
            Car.Add(list);

            // Re-read from storage so CurrentCarModel points at the refreshed object, or is null
            // if the reply held no car with that IdCar.
            CurrentCarModel = CarCollections.FirstOrDefault(x => x.IdCar == carId);
        }

        /// <summary>
        /// Only a completed response whose status is true triggers a full car reload; any other
        /// outcome returns silently.
        /// </summary>
        public void CheckForCars(int id)
        {
            var rs = Singleton<RestCalls>.Instance.CheckCars(id);
            if (rs.ResponseStatus != global::RestSharp.ResponseStatus.Completed) return;
            
            var result = JsonConvert.DeserializeObject<StatusModel>(rs.Content);
            if (result.status)
            {
                ReloadCars(() => { });
            }
        }
        
        /// <summary>
        /// Same check, but a true status refreshes only the current car through GetCar. The status
        /// is returned, and false also covers a request that did not complete.
        /// </summary>
        public bool CheckForStoryline(int id)
        {
            var rs = Singleton<RestCalls>.Instance.CheckStoryline(id);
            if (rs.ResponseStatus != global::RestSharp.ResponseStatus.Completed) return false;

            var result = JsonConvert.DeserializeObject<StatusModel>(rs.Content);
            bool status = result.status;
            
            if (status)
            {
                GetCar(id);
            }
            
            return status;
        }

        public global::RestSharp.IRestResponse SendStoryline(StoryLineServer storyline) => 
            Singleton<RestCalls>.Instance.AddStoryline(storyline);

        /// <summary>
        /// Finds the car whose IdCar equals the current car's Id and returns its storylines, or
        /// null when none matches.
        /// </summary>
        public IList<StoryLineModel> StoryLineFindBy()
        {
            var result = CarCollections.FirstOrDefault(x => x.IdCar == CurrentCarModel.Id)?.StoryLine;
            result?.Reverse();
            return result;
        }

        /// <summary>
        /// Points PhotoGallery at the photos of the storyline at position and returns the first
        /// photo. If there is no such storyline, the previous gallery is kept, so the result can
        /// come from an earlier storyline; an empty gallery gives null.
        /// </summary>
        public string CarImageStoryLineGroup(int position)
        {
            var result = StoryLineFindBy()?.ElementAtOrDefault(position);
            if (result != null) PhotoGallery = result.Photo;
            return PhotoGallery.FirstOrDefault();
        }

        /// <summary>
        /// The local Visible flag is cleared before the server call and stays cleared whatever the
        /// reply; ShowCar does the same with Visible set and AddCar.
        /// </summary>
        public global::RestSharp.IRestResponse HideCar(int idCar)
        {
            HideOrShowCarLocal(idCar);
            return Singleton<RestCalls>.Instance.DeleteCar(idCar);
        }
        
        /// <summary>
        /// Rebuilds the whole list with only the matching car's Visible changed and writes it back.
        /// The list is built in CarCollections order, the reverse of stored order, so it is
        /// reversed again to be written back in stored order.
        /// </summary>
        private void HideOrShowCarLocal(int idCar, bool visibility = false)
        {
            IList<CarModel> copyList = new List<CarModel>();

            for (int i = 0; i < CarCollections.ToList().Count; i++)
            {
                CarModel model = CarCollections.ToList()[i];

                if (model.IdCar == idCar)
                {
                    model.Visible = visibility;
                    copyList.Add(model);
                }
                else copyList.Add(model);
            }

            Car.Add(copyList.Reverse());
        }

        public global::RestSharp.IRestResponse ShowCar(ICar carCode)
        {
            HideOrShowCarLocal(carCode.Id, true);
            return Singleton<RestCalls>.Instance.AddCar(carCode);
        }

        /// <summary>
        /// Compares codes case-insensitively with invariant culture; returns null when no car has
        /// the code.
        /// </summary>
        public CarModel ExistCar(string code) => 
            CarCollections.FirstOrDefault(x => string.Equals(x.Code, code, StringComparison.InvariantCultureIgnoreCase));

        #endregion

        #region News

        public NewsModel CurrentNewsModel { get; set; }
        
        public IList<NewsModel> NewsCollections => News.FetchAll().Reverse().ToList();

        public IList<NewsModel> NewsFindBy(int id)
        {
            return News.FindBy(x => x.Id == id).ToList();
        }

        private void GetNewsCollection(Action<IResponseService> callback)
        {
            MResponse<List<NewsModel>> response = RequestFactory.ExecuteRequest<MResponse<List<NewsModel>>>(Singleton<RestCalls>.Instance.GetNewsCollection());
            
            response.OnResponse(() => { News.Add(response.Data); });
            
            callback(response);
        }

        /// <summary>
        /// Same completed-and-true check as CheckForCars, but reloads news; the response status is
        /// also written to the console.
        /// </summary>
        public void CheckForNews(int id)
        {
            var rs = Singleton<RestCalls>.Instance.CheckNews(id);
            System.Console.WriteLine(rs.ResponseStatus);
            if (rs.ResponseStatus != global::RestSharp.ResponseStatus.Completed) return;
            
            var result = JsonConvert.DeserializeObject<StatusModel>(rs.Content);
            if (result.status)
            {
                ReloadNews(() => { });
            }
        }

        /// <summary>
        /// A true status reloads the Client table through ReloadClinics.
        /// </summary>
        public void CheckForClinics(int id)
        {
            var rs = Singleton<RestCalls>.Instance.CheckClinics(id);
            if (rs.ResponseStatus != global::RestSharp.ResponseStatus.Completed) return;
            
            var result = JsonConvert.DeserializeObject<StatusModel>(rs.Content);
            if (result.status)
            {
                ReloadClinics(() => { });
            }
        }

        #endregion

        #region Client

        public ClientModel CurrentClientModel { get; set; }

        public IList<ClientModel> ClientCollections => Client.FetchAll();

        public IList<ClientModel> ClientFindBy(int id)
        {
            return Client.FindBy(x => x.Id == id).ToList();
        }

        private void GetClientCollection(Action<IResponseService> callback)
        {
            MResponse<List<ClientModel>> response = RequestFactory.ExecuteRequest<MResponse<List<ClientModel>>>(Singleton<RestCalls>.Instance.GetClientCollection());

            response.OnResponse(() => { Client.Add(response.Data); });

            callback(response);
        }

        #endregion

        /// <summary>
        /// Loads the shared data first. Only for a plain logged-in user (not Guest or Admin) does
        /// it then log in with fixed credentials. A successful login also fetches cars, so the
        /// callback receives the login response and, on success, the cars response.
        /// </summary>
        public void DebugMode(Action<IResponseService> callback,
            Action start,
            Action<ErrorType> finish)
        {
            LoadSharedData(callback, start, finish);

            if (UserTypeLogin != TypeApplication.Login) return;

            LoginToServer(new UserModel { Email = "admin@admin.com", Password = "admin" },
                obj =>
                {
                    obj.OnResponse(() => { GetCarCollection(carsResponse => { callback(carsResponse); }); });
                    
                    callback(obj);
                });
        }

        public StoryLineServer StorylineToSend { get; set; } = new StoryLineServer();
        public bool StorylineAdded = false;
        
        public bool GalleryLocal { get; set; } = true;
        /// <summary>
        /// Starts empty and is replaced by CarImageStoryLineGroup.
        /// </summary>
        public IList<string> PhotoGallery { get; set; } = new List<string>();
    
        /// <summary>
        /// For Login or Admin, logs in with a copy of the stored user's email, password, first-time
        /// flag, device id and type, or with the passed user when none is stored. On login success
        /// it wipes cars, news, clients and companies, reloads shared data, fetches cars and, for
        /// an admin role, all users; each response goes to callback. finish is called once with
        /// only the login request's error, so later fetch failures surface only through callback.
        /// Any other type skips login and passes start and finish to LoadSharedData.
        /// </summary>
        public void ReleaseMode(Action<IResponseService> callback,
            Action start,
            Action<ErrorType> finish,
            UserModel user = null,
            TypeApplication typeLogin = TypeApplication.Guest)
        {
            if (typeLogin == TypeApplication.Login || typeLogin == TypeApplication.Admin)
            {
                var login = User.FindBy(x => x.Id == 0).FirstOrDefault();
                var model = login == null ? user : new UserModel
                {
                    Email = login.Email,
                    Password = login.Password,
                    FirstTime = login.FirstTime,
                    DeviceId = login.DeviceId,
                    Type = login.Type
                };
                LoginToServer(model,
                    obj =>
                    {
                        obj.OnResponse(() =>
                        {
                            // Runs after LoginToServer has saved the user, and the User table is
                            // not cleared, so the login survives.
                            ClearPartialData();
                            // afterLoad is left out here; finish below reports the login result
                            // instead.
                            LoadSharedData(callback, start);
                            GetCarCollection(carsResponse => { callback(carsResponse); });
                            if (UserTypeLogin == TypeApplication.Admin) GetUsersCollection(usersResponse => { callback(usersResponse); });
                            callback(obj);
                        }, e => callback(obj));
                        finish(obj.LocalError.Item2);
                    });
            }
            else LoadSharedData(callback, start, finish);
        }

        /// <summary>
        /// Fetches companies, then news, then clients, each step starting only when the previous
        /// one succeeded, so one failure stops the rest. error keeps the failing step's error; the
        /// client step copies its reply's error even on success. When the handlers run
        /// synchronously, callback gets the client reply before news and news before company, since
        /// each is sent after its nested steps return.
        /// </summary>
        private void LoadSharedData(Action<IResponseService> callback,
            Action beforeLoad = null,
            Action<ErrorType> afterLoad = null)
        {
            beforeLoad?.Invoke();
            ErrorType error = ErrorType.NoError;
            GetCompanyCollection(companyResponse =>
            {
                companyResponse.OnResponse(() =>
                {
                    GetNewsCollection(newsResponse =>
                    {
                        newsResponse.OnResponse(() => GetClientCollection(clientResponse => { error = clientResponse.LocalError.Item2; callback(clientResponse); }),
                            e => error = newsResponse.LocalError.Item2);
                        callback(newsResponse);
                    });
                }, e => error = companyResponse.LocalError.Item2);

                callback(companyResponse);
            });

            // Called after the whole chain with the error of the step that failed, or NoError.
            afterLoad?.Invoke(error);
        }

        /// <summary>
        /// Also removes the stored user, so UserTypeLogin reads as Guest afterwards.
        /// </summary>
        public void ClearAllData()
        {
            DeleteUser();
            
            ClearPartialData();
        }

        public void DeleteUser()
        {
            User?.DeleteTable();
        }

        /// <summary>
        /// Leaves the User and AllUsers tables intact.
        /// </summary>
        public void ClearPartialData()
        {
            Car.DeleteTable();
            News.DeleteTable();
            Client.DeleteTable();
            Company.DeleteTable();
        }

        /// <summary>
        /// Each field is lowercased but name is not, so name must already be lowercase to match. A
        /// hit can come from the model, the frame, or first and last name joined by one space.
        /// SearchCarUser applies the same test to visible cars only.
        /// </summary>
        public IList<CarModel> SearchCar(string name) => 
            CarCollections.Where(x => x.Model.ToLowerInvariant().Contains(name) 
                                      || x.Frame.ToLowerInvariant().Contains(name)
                                      || (x.FirstName + " " + x.LastName).ToLowerInvariant().Contains(name)).ToList();
        
        public IList<CarModel> SearchCarUser(string name) => 
            VisibleCars.Where(x => x.Model.ToLowerInvariant().Contains(name)
                                  || x.Frame.ToLowerInvariant().Contains(name)
                                  || (x.FirstName + " " + x.LastName).ToLowerInvariant().Contains(name)).ToList();

        /// <summary>
        /// When true, SplashLoad's finish step skips all navigation.
        /// </summary>
        public bool FromNotification { get; set; } = false;

        /// <summary>
        /// Runs startup on a thread-pool thread, so the navigation actions are invoked off the
        /// calling thread. It passes the stored user and the current UserTypeLogin to ReleaseMode.
        /// Navigation then follows the stored user's role, whatever error finish reports: no user
        /// goes to login, admin to the admin screen, and others reload shared data again with a
        /// no-op callback and open the dashboard.
        /// </summary>
        public void SplashLoad(Action goNextScreenDashboard,
            Action goNextScreenLogin,
            Action goNextScreenAdmin)
        {
            ThreadPool.QueueUserWorkItem(e =>
            {
                ReleaseMode(obj =>
                    {
                        // A failed reply is kept for the Login screen's error banner.
                        if (obj.LocalError.Item2 != ErrorType.NoError)
                            Response = obj.LocalError.Item2 == ErrorType.Network ? ResponseLocal.Internet : ResponseLocal.Server;
                    },
                    null,
                    obj =>
                    {
                        if (FromNotification) return;
                        switch (UserTypeLogin)
                        {
                            case TypeApplication.Guest:
                                goNextScreenLogin();
                                break;
                            case TypeApplication.Admin:
                                goNextScreenAdmin();
                                break;
                            default:
                                LoadSharedData(retrieveAllDataResponse => { });
                                goNextScreenDashboard();
                                break;
                        }
                    }, User.FindBy(x => x.Id == 0).FirstOrDefault(), UserTypeLogin);
            });
        }

        /// <summary>
        /// Each reload runs finish only when its request succeeds; a failure reports nothing.
        /// </summary>
        public void ReloadNews(Action finish)
        {
            GetNewsCollection(obj => { obj.OnResponse(finish); });
        }
        
        public void ReloadCars(Action finish)
        {
            GetCarCollection(obj => { obj.OnResponse(finish); });
        }

        public void ReloadClinics(Action finish)
        {
            GetClientCollection(obj => { obj.OnResponse(finish); });
        }

        /// <summary>
        /// Runs on a thread-pool thread and forces the Login path in ReleaseMode, which uses the
        /// stored user if present, else the given one. The first callback runs for every response
        /// in the chain, so errors can be called several times, once per failed response. After a
        /// clean login, the stored user's Type becomes Admin when the first car in CarCollections
        /// is flagged IsAdmin, then finish runs.
        /// </summary>
        public void Login(UserModel user, Action finish, Action<IResponseService> errors)
        {
            ThreadPool.QueueUserWorkItem(e =>
            {
                var error = false;
                ReleaseMode(obj =>
                    {
                        if (obj.LocalError.Item2 != ErrorType.NoError)
                        {
                            errors(obj);
                            UserTypeLogin = TypeApplication.Guest;
                            error = true;
                        } else if (UserTypeLogin != TypeApplication.Admin) UserTypeLogin = TypeApplication.Login;
                    },
                    () => { },
                    obj =>
                    {
                        // A failed login's reply already reached errors through the callback.
                        if (obj != ErrorType.NoError) return;

                        var carCollection = CarCollections.FirstOrDefault();
                        // True only for a non-null car whose IsAdmin is true; an empty car list
                        // leaves the user unchanged.
                        if (carCollection is { IsAdmin: true })
                        {
                            var rawUser = User.FindBy(x => x.Id == 0).FirstOrDefault();
                            if (rawUser != null)
                            {    
                                rawUser.Type = UserModel.UserType.Admin;
                                User.Add(rawUser);
                            }
                        }

                        finish();
                    }, user, TypeApplication.Login);
            });
        }

        /// <summary>
        /// Updates the stored user only when one exists, but always sets DeviceId in memory.
        /// </summary>
        public void SaveDeviceId(string deviceId)
        {
            var user = User.FindBy(x => x.Id == 0).FirstOrDefault();
            if (user != null){
                user.DeviceId = deviceId;
                User.Add(user);
            }

            DeviceId = deviceId;
        }
    }
}
