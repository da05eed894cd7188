/*
 * Generic server envelope that extends BaseMResponse with a token, a role and a nested error list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.BL.Contract;
using Int.Core.Application.Exception;
using Int.Core.Network.Response;
using Newtonsoft.Json;

namespace Core.REST.Server
{
    public class MResponse<T> : BaseMResponse<T>, IToken
    {
        [JsonProperty("token")] public string Token { get; set; }
        [JsonProperty("role")] public int Role { get; set; }
        [JsonProperty("errors")] public IList<IList<string>> Errors { get; set; }

        /// <summary>
        /// Sets Message to the first string of the first error group before base handling, so
        /// [["bad email"],["x"]] gives "bad email". A missing or empty list sets Message to null,
        /// replacing any value it held.
        /// </summary>
        public override void OnResponse(Action success, Action<ExceptionApp> responseString = null)
        {
            this.Message = Errors?.FirstOrDefault()?.FirstOrDefault();
            base.OnResponse(success, responseString);
        }
    }

    public class Meta
    {
        [JsonProperty("status")]
        public bool Status { get; set; }
    }
}
