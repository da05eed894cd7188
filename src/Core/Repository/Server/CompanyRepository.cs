/*
 * Repository of CompanyModel entries in the Personal folder via RepositoryBase.
 */
using Core.BL;
using Int.Droid.Data.Repository;

namespace Core.Repository.Server
{
    public class CompanyRepository : RepositoryBase<CompanyModel>
    {
        public CompanyRepository()
        {

        }
    }

}
