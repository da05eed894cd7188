/*
 * Stores UserModel records in the Personal folder through RepositoryBase.
 */
using Core.BL;

namespace Core.Repository.Server
{
    public class UserRepository :RepositoryBase<UserModel>
    {
        public UserRepository()
        {
            
        }
    }
}
