using System;
using System.IO;
using System.Threading.Tasks;
using Backend;
using Core;
using Core.REST;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets a backend stand-in of its own on loopback and an emptied private folder for
    /// the app (the repositories and the blob cache write there).
    /// </summary>
    public abstract class AppFixture : IDisposable
    {
        protected readonly BackendServer Server = BackendServer.Start();
        protected static readonly string DataFolder = Directory.CreateTempSubdirectory("app-data-").FullName;
        protected AppData App => AppData.Instance;

        protected AppFixture()
        {
            // SpecialFolder.Personal is HOME/Documents here.
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            var personal = Directory.CreateDirectory(Path.Combine(DataFolder, "Documents")).FullName;
            foreach (var file in Directory.GetFiles(personal)) File.Delete(file);
            ApiConstants.BaseUrl = Server.BaseUrl;
            App.CurrentCarModel = null;
            App.FromNotification = false;
            App.StorylineAdded = false;
            App.Response = ResponseLocal.Ok;
        }

        public virtual void Dispose()
        {
            Server.Dispose();
        }

        /// <summary>
        /// Waits for one of the callbacks of an AppData call that runs on a pool thread.
        /// </summary>
        protected static T Await<T>(Action<TaskCompletionSource<T>> start)
        {
            var done = new TaskCompletionSource<T>();
            start(done);
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "no callback came");
            return done.Task.Result;
        }

        protected string Login(string email, string password) => Await<string>(done =>
            App.Login(new Core.BL.UserModel {Email = email, Password = password},
                () => done.TrySetResult("finish"),
                obj => done.TrySetResult("error: " + obj?.LocalError?.Item1)));
    }
}
