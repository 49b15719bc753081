using System;
using System.Globalization;
using System.IO;
using NUnit.Framework;
using Testing.Helpers.Assertion;
using Testing.Helpers.Computer;

namespace Testing.Helpers.Tests.Computer
{
    [TestFixture]
    public class ChangeComputerDateTimeHelperTests
    {
        private string _clockPath;

        [SetUp]
        public void SetUp()
        {
            _clockPath = Path.Combine(StubState.NewFolder(), "clock");
        }

        /// <summary>
        /// Reads the UTC time that the stand-in's SetSystemTime was given.
        /// </summary>
        private DateTime ReadClock()
        {
            // The format fixes UTC with a trailing Z and milliseconds. AssumeUniversal together
            // with AdjustToUniversal yields a Kind of Utc, so the result compares directly with
            // ToUniversalTime values.
            return DateTime.ParseExact(
                File.ReadAllText(_clockPath).Trim(),
                "yyyy-MM-dd'T'HH:mm:ss.fff'Z'",
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        [Test]
        public void SetComputerDateSetsTheUtcTimeAndReturnsTheOffset()
        {
            DateTime target = DateTime.Now.AddDays(3).AddHours(5);

            TimeSpan offset = ChangeComputerDateTimeHelper.SetComputerDate(target);

            Assert.That(ReadClock(), Is.EqualTo(target.ToUniversalTime()).Within(TimeSpan.FromMilliseconds(1)));
            // The offset should be 3 days 5 hours. Five seconds of slack covers the time that
            // passes between building target and the helper reading the clock.
            Assert.That(offset, Is.EqualTo(new TimeSpan(3, 5, 0, 0)).Within(TimeSpan.FromSeconds(5)));
        }

        [Test]
        public void SetComputerTimeKeepsTodayAndDropsTheMilliseconds()
        {
            DateTime expected = DateTime.Today.Add(new TimeSpan(2, 30, 15));

            // The argument is 1 day 02:30:15.500. The expected clock value is today at 02:30:15
            // local, so both the day part and the 500 ms are dropped.
            TimeSpan offset = ChangeComputerDateTimeHelper.SetComputerTime(new TimeSpan(1, 2, 30, 15, 500));

            Assert.AreEqual(expected.ToUniversalTime(), ReadClock());
            Assert.That(offset, Is.EqualTo(expected - DateTime.Now).Within(TimeSpan.FromSeconds(5)));
        }

        [Test]
        public void RefusedDateThrows()
        {
            // Windows system time cannot be set before the year 1601, so a December 1600 date is
            // refused.
            Assert.Throws<TestExecutionException>(() => ChangeComputerDateTimeHelper.SetComputerDateTime(new DateTime(1600, 12, 31, 12, 0, 0)));
            Assert.IsFalse(File.Exists(_clockPath));
        }
    }
}
