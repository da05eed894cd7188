/*
 * Repository of ClientModel entries in the Personal folder via RepositoryBase.
 */
using Core.BL;

namespace Core.Repository.Server
{
    public class ClientRepository :RepositoryBase<ClientModel>
    {
        public ClientRepository()
        {

        }
    }

}
