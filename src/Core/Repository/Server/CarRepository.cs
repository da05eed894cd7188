/*
 * Repository of CarModel entries on RepositoryMultiTable, with nothing added.
 */
using Core.BL.Car;
using Int.Core.Data.Repository;
using Int.Droid.Data.Repository;

namespace Core.Repository.Server
{
    public class CarRepository : RepositoryMultiTable<CarModel>
    {
        public CarRepository()
        {

        }

    }
}
