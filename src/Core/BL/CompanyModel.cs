/*
 * Company record deserialized from server JSON; IdCompany reads and writes the Id inherited from
 * Entity, and every other field, including created_at, stays the raw string the server sent.
 */
using Int.Droid.Data.Repository;
using Newtonsoft.Json;

namespace Core.BL
{
    [System.Serializable]
    public class CompanyModel : Entity<int>
    {
        [JsonProperty("id")]
        public int IdCompany { get => Id; set => Id = value; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("photo")]
        public string Photo { get; set; }
        [JsonProperty("video")]
        public string Video { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
    }
}
