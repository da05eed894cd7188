/*
 * Ties every repository derived from it to the Personal special folder, passed to the base
 * Repository constructor.
 */
using System;
using Int.Core.Data.Repository;
using Int.Droid.Data.Repository;

namespace Core.Repository
{
    public abstract class RepositoryBase<T> : Repository<T, int> where T : Entity<int>, new()
    {
        protected RepositoryBase() : base(Environment.GetFolderPath(Environment.SpecialFolder.Personal))
        {
        }
    }
}
