using System;
using System.Collections.Generic;

namespace Int.Core.Data.Repository.ContractRepository
{
    /// <summary>
    /// A table of entities kept on the device. Every read returns new objects.
    /// </summary>
    public interface IRepository<T>
    {
        IList<T> FetchAll();
        IEnumerable<T> FindBy(Func<T, bool> predicate);
        void Add(T item);
        void Add(IEnumerable<T> items);
        void DeleteTable();
    }
}
