/*
 * Keeps each entity type as one JSON array in a file named after the type, rewriting the whole
 * file on every change. Each read deserializes the file afresh, and Upsert merges by Id. Gate is
 * static in a generic class, so it is one lock per closed type. Repository<T, int> and
 * RepositoryMultiTable<T> share it for the same T. Monitor locks are reentrant, so FetchAll and
 * Write may lock again inside Upsert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Int.Core.Data.Repository.ContractRepository;
using Newtonsoft.Json;

namespace Int.Droid.Data.Repository
{
    [Serializable]
    public class Entity<TKey>
    {
        public TKey Id { get; set; }
    }

    /// <summary>
    /// A table kept as one JSON file in the folder given. Add inserts or replaces by Id.
    /// </summary>
    public class Repository<T, TKey> : IRepository<T> where T : Entity<TKey>, new()
    {
        private static readonly object Gate = new object();
        private readonly string _file;

        public Repository(string folder)
        {
            _file = Path.Combine(folder, typeof(T).Name + ".json");
        }

        public IList<T> FetchAll()
        {
            lock (Gate)
                return File.Exists(_file)
                    ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(_file)) ?? new List<T>()
                    : new List<T>();
        }

        public IEnumerable<T> FindBy(Func<T, bool> predicate) => FetchAll().Where(predicate).ToList();

        public void Add(T item) => Upsert(new[] {item});

        public virtual void Add(IEnumerable<T> items) => Upsert(items);

        private void Upsert(IEnumerable<T> items)
        {
            lock (Gate)
            {
                // The read, merge and write all happen under one lock, so two Adds in this process
                // cannot drop each other's rows.
                var table = FetchAll().ToList();
                foreach (var item in items)
                {
                    // Ids are compared with Equals. For a table with Ids [1, 2] and items with Ids
                    // [2, 3], row 2 is replaced in place and 3 is appended, giving [1, 2, 3].
                    // Among duplicate Ids in items, the later one wins.
                    var index = table.FindIndex(x => Equals(x.Id, item.Id));
                    if (index < 0) table.Add(item);
                    else table[index] = item;
                }

                Write(table);
            }
        }

        protected void Write(IEnumerable<T> table)
        {
            lock (Gate)
            {
                // Creates the folder on the first write.
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                File.WriteAllText(_file, JsonConvert.SerializeObject(table));
            }
        }

        public void DeleteTable()
        {
            lock (Gate)
                File.Delete(_file);
        }
    }

    /// <summary>
    /// A table whose list Add replaces the whole table, in the list's order.
    /// </summary>
    public class RepositoryMultiTable<T> : Repository<T, int> where T : Entity<int>, new()
    {
        public RepositoryMultiTable() : base(Environment.GetFolderPath(Environment.SpecialFolder.Personal))
        {
        }

        /// <summary>
        /// Writes items as they are, without merging by Id or checking for duplicate Ids.
        /// </summary>
        public override void Add(IEnumerable<T> items) => Write(items.ToList());
    }
}
