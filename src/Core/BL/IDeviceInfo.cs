/*
 * Read-only device and install details (platform, device id, notification token, install date,
 * phone model, app version), plus the iOS/Android enum.
 */
namespace Core.BL
{
    public interface IDeviceInfo
    {
        DeviceType Device { get; }

        string DeviceID { get; }

        string NotificationToken { get; }

        string InstallationDate { get; }

        string PhoneModel { get; }

        string AppVersion { get; }
    }

    public enum DeviceType
    {
        iOS,

        Android
    } 
}
