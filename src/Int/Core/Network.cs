using System;
using System.Collections.Generic;
using Int.Core.Application.Exception;
using Newtonsoft.Json;

namespace Int.Core.Network.Singleton
{
    /// <summary>
    /// One lazily made instance of T for the whole process.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance => _instance.Value;
    }
}

namespace Int.Core.Network
{
    /// <summary>
    /// Base of the app's services: Instance is the same object as Singleton&lt;T&gt;.Instance.
    /// </summary>
    public abstract class ApiBase<T> where T : class, new()
    {
        public static T Instance => Singleton.Singleton<T>.Instance;
    }

    public enum ErrorType
    {
        NoError,
        Network,
        ApiCallBackServer,
        ApiGeneralError,
        ApiSerilizacion
    }

    /// <summary>
    /// A server reply as the app reads it: the transport facts and the local verdict.
    /// </summary>
    public interface IResponseService
    {
        bool IsOnline { get; set; }
        int Code { get; set; }
        string Message { get; set; }
        string ErrorHttpClient { get; set; }
        Tuple<string, List<string>> ServerContent { get; set; }
        Tuple<string, ErrorType> LocalError { get; set; }

        void OnResponse(Action success, Action<ExceptionApp> error = null);
    }
}

namespace Int.Core.Network.Response
{
    public class BaseMResponse<T> : IResponseService
    {
        [JsonProperty("data")] public T Data { get; set; }
        [JsonProperty("message")] public string Message { get; set; }

        [JsonIgnore] public bool IsOnline { get; set; }
        [JsonIgnore] public int Code { get; set; }
        [JsonIgnore] public string ErrorHttpClient { get; set; }
        [JsonIgnore] public Tuple<string, List<string>> ServerContent { get; set; }
        [JsonIgnore] public Tuple<string, ErrorType> LocalError { get; set; }

        /// <summary>
        /// Runs success when LocalError says NoError, else the error action with its message.
        /// </summary>
        public virtual void OnResponse(Action success, Action<ExceptionApp> error = null)
        {
            if (LocalError?.Item2 == ErrorType.NoError) success?.Invoke();
            else error?.Invoke(new ExceptionApp(LocalError?.Item1 ?? Message));
        }
    }
}

namespace Int.Core.Application.Exception
{
    public class ExceptionApp : System.Exception
    {
        public ExceptionApp(string message) : base(message)
        {
        }
    }
}
