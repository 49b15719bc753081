using System;

namespace Testing.Helpers.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Checks dates are equal.
        /// </summary>
        /// <param name="dateTime">An original date.</param>
        /// <param name="otherDateTime">An other date.</param>
        /// <returns><see langword="true"/> - dates are equal, <see langword="false"/> - dates are not equal.</returns>
        public static bool EqualsTo(this DateTime? dateTime, DateTime? otherDateTime)
        {
            if (dateTime.HasValue)
            {
                // Only the calendar date is compared; the time of day is ignored. Two nulls count
                // as equal, while a null and a value do not.
                return otherDateTime.HasValue && dateTime.Value.Date.Equals(otherDateTime.Value.Date);
            }

            return !otherDateTime.HasValue;
        }

        /// <summary>
        /// Выводит не любого формата.
        /// </summary>
        /// <param name="dateTime">Дата.</param>
        /// <param name="provider">Формат.</param>
        /// <returns>Строка с датой в определенном формате.</returns>
        public static string GetString(this DateTime? dateTime, IFormatProvider provider)
        {
            // Truncates to midnight, so the result includes a time of 00:00:00 in the provider's
            // default format.
            return dateTime.HasValue ? dateTime.Value.Date.ToString(provider) : string.Empty;
        }
    }
}
