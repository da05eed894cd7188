/*
 * Repository of NewsModel entries in the Personal folder via RepositoryBase.
 */
using Core.BL;

namespace Core.Repository.Server
{
    public class NewsRepository : RepositoryBase<NewsModel>
    {
        public NewsRepository()
        {

        }
    }
}
