/*
 * Repository of GeneralUserModel entries built on RepositoryMultiTable rather than the
 * personal-folder RepositoryBase.
 */
using Core.BL;
using Int.Droid.Data.Repository;
using Newtonsoft.Json.Converters;

namespace Core.Repository.Server
{
    public class AllUsersRepository : RepositoryMultiTable<GeneralUserModel>
    {
        public AllUsersRepository()
        {

        }
    }
}
