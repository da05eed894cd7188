/*
 * User entry as listed by the server, made sortable by last activity through IComparable.
 */
using System;
using Int.Droid.Data.Repository;
using Newtonsoft.Json;

namespace Core.BL
{
    [Serializable]
    public class GeneralUserModel : Entity<int>, IComparable
    {
        [JsonProperty("id")]
        public int IdUser { get => Id; set => Id = value; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("firstname")]
        public string FirstName { get; set; }
        [JsonProperty("lastname")]
        public string LastName { get; set; }
        [JsonProperty("last_activity")]
        public string LastActivity { get; set; }
        
        /// <summary>
        /// Orders by LastActivity parsed as an int, and text that fails to parse counts as 0, so
        /// "1700" against "abc" compares 1700 with 0 and returns a positive value. A null argument
        /// ranks this instance higher, and any other type throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;
 
            var generalUser = obj as GeneralUserModel;
            int.TryParse(LastActivity, out var i1);
            int.TryParse(generalUser?.LastActivity, out var i2);
            if (generalUser != null)
                return i1.CompareTo(i2);
            throw new ArgumentException("Object is not a GeneralUserModel");
        }
    }
}
