using System;
using System.Globalization;

namespace Int.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Epoch seconds as text to local time; text that is no number gives the epoch itself.
        /// </summary>
        public static DateTime UtsToDateTime(this string seconds)
        {
            double.TryParse(seconds, NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
            return DateTimeOffset.FromUnixTimeMilliseconds((long) (value * 1000)).LocalDateTime;
        }

        public static string ToUpperFirst(this string text) =>
            string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text.Substring(1);
    }
}
