using System;
using System.Runtime.InteropServices;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Computer
{
    /// <summary>
    /// Moves the system clock for tests, and each setter returns the offset applied so the caller
    /// can undo it.
    /// </summary>
    public static class ChangeComputerDateTimeHelper
    {
        /// <summary>
        /// Declared but not called.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern void GetSystemTime(ref SYSTEMTIME lpSystemTime);

        [DllImport("kernel32.dll")]
        private static extern uint SetSystemTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Changes the current computer date to the defined date.
        /// </summary>
        /// <param name="dateTime">A specifed date.</param>
        /// <returns>The difference between the current computer date and the set date.</returns>
        public static TimeSpan SetComputerDate(DateTime dateTime)
        {
            // The local time is read before the clock is set, so the returned offset is the target
            // minus the current local time.
            var timeSpan = dateTime.Subtract(DateTime.Now);

            SetComputerDateTime(dateTime);
            return timeSpan;
        }

        /// <summary>
        /// Changes the current computer time to the defined time span.
        /// </summary>
        /// <param name="currentTimeSpan">A given time span.</param>
        /// <returns>The difference between the current computer time and the set time.</returns>
        public static TimeSpan SetComputerTime(TimeSpan currentTimeSpan)
        {
            var currentDateTime = DateTime.Now;
            // Keeps today's date and replaces only the time of day; the milliseconds become zero,
            // and so does any day component of the span. For example, a span of 1.02:30:00 sets
            // 02:30:00 today.
            var newDateTime = new DateTime(
                currentDateTime.Year,
                currentDateTime.Month,
                currentDateTime.Day,
                currentTimeSpan.Hours,
                currentTimeSpan.Minutes,
                currentTimeSpan.Seconds);

            var timeSpan = newDateTime.Subtract(currentDateTime);

            SetComputerDateTime(newDateTime);
            return timeSpan;
        }

        /// <summary>
        /// Sets the local time by the defined data.
        /// </summary>
        /// <param name="dateTime">A given date time.</param>
        public static void SetComputerDateTime(DateTime dateTime)
        {
            // A DateTime of kind Unspecified is treated as local here, and SetSystemTime expects
            // UTC.
            DateTime utcDateTime = dateTime.ToUniversalTime();

            var universalSystemTime = new SYSTEMTIME
            {
                wYear = (ushort)utcDateTime.Year,
                wMonth = (ushort)utcDateTime.Month,
                wDay = (ushort)utcDateTime.Day,
                wHour = (ushort)utcDateTime.Hour,
                wMinute = (ushort)utcDateTime.Minute,
                wSecond = (ushort)utcDateTime.Second,
                wMilliseconds = (ushort)utcDateTime.Millisecond,
                wDayOfWeek = (ushort)utcDateTime.DayOfWeek
            };

            // SetSystemTime returns zero on failure, for instance when the process lacks the
            // privilege to change the system time.
            if (SetSystemTime(ref universalSystemTime) == 0)
            {
                throw new TestExecutionException("Не получилось установить локальное время компьютера.");
            }
        }

        /// <summary>
        /// The field order must match the native SYSTEMTIME layout, with the day of the week placed
        /// between the month and the day; reordering the fields corrupts the time that is set.
        /// </summary>
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }
    }
}
