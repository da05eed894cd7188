/*
 * Shared app constants: enums for fonts, menu selections and session type, a OneSignal app id, and
 * a date format string. A separate Fonts class maps each font name to its asset file. The nested
 * Fonts enum and the top-level Fonts class share member names. Inside namespace Core but outside
 * Constans, an unqualified Fonts therefore resolves to the file-name strings.
 */
namespace Core
{
    public static class Constans
    {
        #region Enums
        public enum Fonts
        {
            AldrichRegular,
            QuicksandBold,
            QuicksandBoldItalic,
            QuicksandItalic,
            QuicksandLight,
            QuicksandLightItalic,
            QuicksandRegular
        }

        public enum SelectedType
        {
            Company,
            News,
            Clinics,
            Car,
            Logout
        }

        public enum TypeApplication
        {
            /// <summary>
            /// The explicit values 0 to 2 are what screens compare UserTypeLogin against to choose
            /// guest, logged-in or admin behaviour.
            /// </summary>
            Guest = 0,
            Login = 1,
            Admin = 2
        }
        #endregion
        #region Other        
        public const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";
        /// <summary>
        /// Day-month-year, then a spaced dash, then 24-hour time with seconds.
        /// </summary>
        public const string AppDateFormat = "dd-MM-yyyy - HH:mm:ss";

        #endregion
    }
    public static class Fonts
    {
        public const string AldrichRegular = "Aldrich.ttf";
        public const string QuicksandBold = "Quicksand-Bold.ttf";
        public const string QuicksandBoldItalic = "QUICKSAND-BOLDITALIC.OTF";
        public const string QuicksandItalic = "QUICKSAND-ITALIC.OTF";
        public const string QuicksandLight = "QUICKSAND-LIGHT.OTF";
        public const string QuicksandLightItalic = "QUICKSAND-LIGHTITALIC.OTF";
        public const string QuicksandRegular = "QUICKSAND-REGULAR.OTF";
    }
}
