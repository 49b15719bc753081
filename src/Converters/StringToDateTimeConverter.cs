using System;

namespace Testing.Helpers.Converters
{
    /// <summary>
    /// Converter for convert a string to DateTime instance.
    /// </summary>
    public static class StringToDateTimeConverter
    {
        /// <summary>
        /// Converts a string to DateTime instance.
        /// </summary>
        /// <param name="dateTimeStr">Date time string.</param>
        /// <param name="provider">A format provider.</param>
        /// <returns>A DateTime instance.</returns>
        public static DateTime? Convert(string dateTimeStr, IFormatProvider provider)
        {
            // An empty string yields null, a null string throws, and any other text that does not
            // parse throws a FormatException.
            return dateTimeStr.Length != 0 ? (DateTime?) DateTime.Parse(dateTimeStr, provider) : null;
        }
    }
}
