/*
 * Turns a RestSharp response into the caller's response type T, choosing among four outcomes.
 * These are no internet, a transport error with the network reachable, a body that deserializes
 * into T, or a body that only fits the generic MResponse error shape. Each path fills IsOnline,
 * ErrorHttpClient, ServerContent and LocalError, so callers can branch on LocalError's ErrorType
 * without knowing which path ran. The IsOnline probe runs only when the request produced an error
 * message and no content.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Core.REST.Server;
using Int.Core.Network;
using Newtonsoft.Json;
using RestSharp;
using Core.Resource.Page.Translate.Cross;

namespace Core.REST.Builder
{
    public static class RequestFactory
    {
        public static T ExecuteRequest<T>(IRestResponse response) where T : IResponseService, new()
        {
            var data = new T();
            // An error message with no body means no usable reply arrived, so the probe decides
            // between a network error and a server-side one.
            if (!string.IsNullOrEmpty(response.ErrorMessage) && string.IsNullOrEmpty(response.Content))
            {
                if (!IsOnline())
                {
                    data.IsOnline = false;
                    data.ErrorHttpClient = response.ErrorMessage;
                    data.LocalError = Tuple.Create(RCross.ErrorInternet, ErrorType.Network);
                    return data;
                }


                data.IsOnline = true;
                data.Code = (int) response.StatusCode;
                data.ErrorHttpClient = response.ErrorMessage;
                data.ServerContent = Tuple.Create<string, List<string>>(response?.Content,
                    JsonConvert.DeserializeObject<List<string>>(response.Content));
                data.LocalError = Tuple.Create(RCross.ErrorCallBackServer, ErrorType.ApiCallBackServer);
                return data;
            }

            try
            {
                // Any exception in this block, including one caused by a null deserialization
                // result, sends control to the MResponse fallback below.
                var mResponse = JsonConvert.DeserializeObject<T>(response.Content);
                mResponse.IsOnline = true;
                mResponse.Code = (int) response.StatusCode;
                mResponse.ErrorHttpClient = response.ErrorMessage;
                mResponse.ServerContent = Tuple.Create<string, List<string>>(response?.Content,
                    new List<string>() {response.ErrorMessage});
                // Without a 404 the ErrorType comes from IsSuccessful alone, so a 500 whose body
                // still fits T is marked ApiGeneralError.
                mResponse.LocalError = Tuple.Create(response.ErrorMessage, response.IsSuccessful ? ErrorType.NoError : ErrorType.ApiGeneralError);
                // For 404 the server's own Message replaces RestSharp's error text, and the type
                // becomes ApiCallBackServer.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    var msg = mResponse.Message;
                    mResponse.LocalError = Tuple.Create(msg, ErrorType.ApiCallBackServer);
                }

                return mResponse;
            }
            catch
            {
                
            }

            try
            {
                // Second attempt: reads the body as the generic envelope whose Data is a list of
                // strings, and surfaces its Message as the error.
                var res = JsonConvert.DeserializeObject<MResponse<List<string>>>(response.Content);
                data.IsOnline = true;
                data.ErrorHttpClient = response.ErrorMessage;
                data.ServerContent = Tuple.Create(response?.Content, res.Data);
                data.LocalError = Tuple.Create(res.Message, ErrorType.ApiCallBackServer);
                return data;
            }
            catch
            {
                // The body fits neither shape, so the raw content and the client error text are
                // kept for inspection.
                data.IsOnline = true;
                data.ErrorHttpClient = response.ErrorMessage;
                data.ServerContent = Tuple.Create<string, List<string>>(response?.Content,
                    new List<string>() {response.ErrorMessage});
                data.LocalError = Tuple.Create(RCross.ErrorSerialization, ErrorType.ApiSerilizacion);
                return data;
            }
          

          
        }

        /// <summary>
        /// Reachability probe that tries a TCP connection to a public host on port 80 and waits at
        /// most 3000 ms; any exception counts as offline.
        /// </summary>
        public static bool IsOnline()
        {
            try
            {
                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    var connect = socket.BeginConnect("www.google.com", 80, null, null);
                    // The connect also completes when it fails, so only a made connection counts.
                    return connect.AsyncWaitHandle.WaitOne(3000, true) && socket.Connected;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
