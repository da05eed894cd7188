// Stand-in of Akavache: BlobCache.Secure keeps objects as JSON in the app's private folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Secure writes plain, unencrypted JSON, unlike Akavache's encrypted Secure cache, to one file
    /// under the Personal folder. Each insert rewrites the whole file synchronously.
    /// </summary>
    public static class BlobCache
    {
        public static IBlobCache Secure { get; } = new FileBlobCache("secure");
    }

    public interface IBlobCache
    {
        IObservable<Unit> InsertObject<T>(string key, T value);
        IObservable<T> GetObject<T>(string key);
    }

    internal class FileBlobCache : IBlobCache
    {
        private readonly string _name;

        public FileBlobCache(string name)
        {
            _name = name;
        }

        private string FileName => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "blobcache-" + _name + ".json");

        private Dictionary<string, string> Read() => File.Exists(FileName)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FileName))
            : new Dictionary<string, string>();

        public IObservable<Unit> InsertObject<T>(string key, T value)
        {
            lock (this)
            {
                var all = Read();
                all[key] = JsonConvert.SerializeObject(value);
                Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                File.WriteAllText(FileName, JsonConvert.SerializeObject(all));
            }

            return Observable.Return(Unit.Default);
        }

        public IObservable<T> GetObject<T>(string key)
        {
            lock (this)
                return Read().TryGetValue(key, out var json)
                    ? Observable.Return(JsonConvert.DeserializeObject<T>(json))
                    : Observable.Throw<T>(new KeyNotFoundException(key));
        }
    }
}
