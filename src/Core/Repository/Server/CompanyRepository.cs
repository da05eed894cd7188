using Core.BL;
using Int.Core.Application.Singleton;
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
