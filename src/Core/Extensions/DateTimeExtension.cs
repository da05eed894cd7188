/*
 * String extension that formats a timestamp for display.
 */
using System.Globalization;
using Int.Core.Extensions;

namespace Core.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Null or empty input gives "-". Otherwise the text goes through UtsToDateTime and is
        /// printed in Constans.AppDateFormat with the invariant culture, so the output does not
        /// vary with the device locale.
        /// </summary>
        public static string DateFromEpochSeconds(this string input)
        {
            var output = "-";
            if (!string.IsNullOrEmpty(input))
                output = input.UtsToDateTime().ToString(Constans.AppDateFormat, CultureInfo.InvariantCulture);
            return output;
        }
    }
}
