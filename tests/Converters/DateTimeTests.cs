/*
 * Tests StringToDateTimeConverter and the nullable DateTime extensions under the German culture,
 * where dates read day first as dd.MM.yyyy. Convert should parse text, give null for empty text
 * and throw on text that is not a date. EqualsTo should compare calendar dates only, and GetString
 * should print the date with the time set to midnight.
 */
using System;
using System.Globalization;
using NUnit.Framework;
using Testing.Helpers.Converters;
using Testing.Helpers.Extensions;

namespace Testing.Helpers.Tests.Converters
{
    [TestFixture]
    public class DateTimeTests
    {
        private static readonly CultureInfo _german = new CultureInfo("de-DE");

        [Test]
        public void ConvertReadsTextUnderTheGivenCulture()
        {
            // Under de-DE, "01.03.2024" is the 1st of March, not January 3rd.
            Assert.AreEqual(new DateTime(2024, 3, 1, 14, 5, 0), StringToDateTimeConverter.Convert("01.03.2024 14:05", _german));
            Assert.IsNull(StringToDateTimeConverter.Convert(string.Empty, _german));
            Assert.Throws<FormatException>(() => StringToDateTimeConverter.Convert("no date", _german));
        }

        [Test]
        public void EqualsToComparesTheDateOnly()
        {
            DateTime? morning = new DateTime(2024, 3, 1, 8, 0, 0);
            DateTime? evening = new DateTime(2024, 3, 1, 20, 30, 0);
            DateTime? nextDay = new DateTime(2024, 3, 2, 8, 0, 0);
            DateTime? none = null;

            Assert.IsTrue(morning.EqualsTo(evening));
            Assert.IsFalse(morning.EqualsTo(nextDay));
            Assert.IsFalse(morning.EqualsTo(none));
            Assert.IsFalse(none.EqualsTo(morning));
            // Two nulls count as equal, while null against a date does not.
            Assert.IsTrue(none.EqualsTo(null));
        }

        [Test]
        public void GetStringFormatsTheDate()
        {
            DateTime? evening = new DateTime(2024, 3, 1, 20, 30, 0);
            DateTime? none = null;

            // The 20:30 time is dropped, so the output shows 00:00:00 in the culture's date and
            // long time pattern.
            Assert.AreEqual("01.03.2024 00:00:00", evening.GetString(_german));
            Assert.AreEqual(string.Empty, none.GetString(_german));
        }
    }
}
