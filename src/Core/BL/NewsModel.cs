/*
 * Three server payload shapes: a news item, a client entry and a bare status flag. NewsModel and
 * ClientModel expose the JSON "id" through the Id inherited from Entity, which lets the
 * repositories store them. StatusModel has no Id and derives from nothing.
 */
using System;
using Int.Droid.Data.Repository;
using Newtonsoft.Json;

namespace Core.BL
{
    [Serializable]
    public class NewsModel : Entity<int>
    {
        [JsonProperty("id")]
        public int IdNews { get => Id; set => Id = value; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("photo")]
        public string Photo { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
    }

    /// <summary>
    /// Entity type stored by ClientRepository; all its text fields stay as the server sent them.
    /// </summary>
    [Serializable]
    public class ClientModel : Entity<int>
    {
        [JsonProperty("id")]
        public int IdClient { get => Id; set => Id = value; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("photo")]
        public string Photo { get; set; }
        [JsonProperty("activity")]
        public string Activity { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
        [JsonProperty("activity_title")]
        public string ActivityTitle { get; set; }
    }


    [Serializable]
    public class StatusModel
    {
        [JsonProperty("status")]
        public bool status { get; set; }
    }
}
