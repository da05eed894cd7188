/*
 * Plain data classes that Newtonsoft.Json fills from the server's car and storyline JSON, mapping
 * each snake_case key to a property through JsonProperty. CarModel carries its storyline entries
 * as a nested list of StoryLineModel. StoryLineServer and FileFoto form the outgoing shape that
 * RestCalls.AddStoryline serializes, with their property names used directly as the JSON keys.
 */
using System;
using System.Collections.Generic;
using Core.BL.Contract;
using Int.Droid.Data.Repository;
using Newtonsoft.Json;

namespace Core.BL.Car
{

   
    [Serializable]
    public class CarModel : Entity<int>, ICar,IAdminCar
    {
        /// <summary>
        /// Routes the JSON "id" onto the Id inherited from Entity, so reading or writing IdCar
        /// reads or writes Id.
        /// </summary>
        [JsonProperty("id")]
        public int IdCar { get => Id; set => Id = value; }
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("frame")]
        public string Frame { get; set; }
        [JsonProperty("model")]
        public string Model { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("photo")]
        public string Photo { get; set; }
        [JsonProperty("url_panorama")]
        public string Panorama360 { get; set; }
        [JsonProperty("last_view_360")]
        public string LastView360 { get; set; }
        [JsonProperty("last_activity_car")]
        public string LastActivityCar { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("firstname")]
        public string FirstName { get; set; }
        [JsonProperty("lastname")]
        public string LastName { get; set; }
        [JsonProperty("storyLine")]
        public List<StoryLineModel> StoryLine { get; set; }

        [JsonProperty("visible")]
        public bool Visible { get; set; }
        
        
        /// <summary>
        /// True only when both name fields are non-null; an empty string still counts as present.
        /// </summary>
        public bool IsAdmin => FirstName != null && LastName != null;

        /// <summary>
        /// A null part becomes empty, so FirstName "A" with LastName null yields "A " with a
        /// trailing space.
        /// </summary>
        public string Name => FirstName + " " + LastName;
    }
    [Serializable]
    public class StoryLineModel : Entity<int>
    {
        [JsonProperty("id")]
        public int IdStoryLine { get => Id; set => Id = value; }
        [JsonProperty("summary_status")]
        public string SummaryStatus { get; set; }
        [JsonProperty("car_id")]
        public int IdCar { get; set; }
        [JsonProperty("photo")]
        public string[] Photo { get; set; }
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }
        [JsonProperty("last_activity_story")]
        public string LastViewed { get; set; }
    }

    [Serializable]
    public class FileFoto
    {
        public string file { get; set; }
    }

    /// <summary>
    /// No JsonProperty attributes here, so these lowercase names are exactly the keys written when
    /// the object is serialized.
    /// </summary>
    [Serializable]
    public class StoryLineServer
    {
        public string car_id { get; set; }
        public string summary_status { get; set; }
        public IList<FileFoto> data { get; set; }
    }
}
