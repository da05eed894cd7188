/*
 * Device details backed by Akavache's secure BlobCache. The static insert methods store the push
 * token and the app version under fixed keys, and the matching properties read them back through
 * the shared Current instance. The getters block with Wait until the cache answers and turn any
 * failure, such as a key never stored, into an empty string.
 */
using System.Reactive.Linq;
using Akavache;
using Core.BL;

namespace Core.Utils
{
    public class DeviceInfo : IDeviceInfo
    {
        private const string PushNotificationKey = "push_notification_key";
        private const string AppVersionKey = "app_version";

        public static void InsertNotificationToken(string token)
        {
            BlobCache.Secure.InsertObject(PushNotificationKey, token);
        }

        public static void InsertAppVersion(string version)
        {
            BlobCache.Secure.InsertObject(AppVersionKey, version);
        }

        public static IDeviceInfo Current { get; } = new DeviceInfo();
        /// <summary>
        /// Keeps this fixed default until something assigns another value.
        /// </summary>
        public string DeviceID { get; set; } = "deviceId";

        public DeviceType Device => DeviceType.Android;

        public string NotificationToken
        {
            get
            {
                try
                {
                    return BlobCache.Secure.GetObject<string>(PushNotificationKey).Wait();
                }
                catch
                {
                    return "";
                }
            }
        }

        public string AppVersion
        {
            get
            {
                try
                {
                    return BlobCache.Secure.GetObject<string>(AppVersionKey).Wait();
                }
                catch
                {
                    return "";
                }
            }
        }

        public string InstallationDate => null;

        public string PhoneModel => null;
    }
}
