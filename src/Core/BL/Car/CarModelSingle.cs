/*
 * Wrapper for a JSON object whose "cars" key holds a list of CarModel entries.
 */
using System.Collections.Generic;
using Int.Droid.Data.Repository;
using Newtonsoft.Json;

namespace Core.BL.Car
{
    
    public class CarModelSingle: Entity<int>
    {
        [JsonProperty("cars")]
        public IList<CarModel> Cars { get; set; }
    }
}
