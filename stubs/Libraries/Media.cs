// Stand-in of Plugin.Media: the gallery and the camera hand out the files queued by the device console or a test.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }
    }
}

namespace Plugin.Media
{
    public class CrossMedia
    {
        private static readonly ConcurrentQueue<string> Picks = new ConcurrentQueue<string>();

        public static CrossMedia Current { get; } = new CrossMedia();

        /// <summary>
        /// The next pick returns this file (it must exist); null: the user cancels it.
        /// </summary>
        public static void Queue(string path) => Picks.Enqueue(path == null ? null
            : File.Exists(path) ? Path.GetFullPath(path) : throw new FileNotFoundException("No such file: " + path, path));

        /// <summary>
        /// The next queued file; null when the pick is cancelled or none is queued. Done at once,
        /// so the caller's await goes on on its own thread.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync() =>
            Task.FromResult(Picks.TryDequeue(out var path) && path != null ? new MediaFile(path) : null);

        /// <summary>
        /// The next queued file as the camera's photo, stored in the app's Pictures folder.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (!Picks.TryDequeue(out var source) || source == null) return Task.FromResult<MediaFile>(null);
            var folder = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal,
                Environment.SpecialFolderOption.DoNotVerify), "Pictures")).FullName;
            var file = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmss_fff}.jpg");
            File.Copy(source, file, true);
            return Task.FromResult(new MediaFile(file));
        }
    }
}
