/*
 * Checks the SYSTEMTIME and variant-time calls against DateTime, including a round trip and a
 * rejected month.
 */
using System;

using NorroLin;
using Xunit;

namespace CompactLocker.Tests
{
    public class Win32ApiTests
    {
        [Fact]
        public void SystemTimeSurvivesTheRoundTripThroughVariantTime()
        {
            SYSTEMTIME stNow = new SYSTEMTIME();
            Win32API.GetSystemTime(ref stNow);
            DateTime dtUtc = DateTime.UtcNow;
            Assert.Equal(dtUtc.Year, stNow.wYear);
            // Both count the days of the week from Sunday as 0.
            Assert.Equal((int)dtUtc.DayOfWeek, stNow.wDayOfWeek);

            double dVariant = 0;
            // A nonzero result means the conversion succeeded.
            Assert.NotEqual(0, Win32API.SystemTimeToVariantTime(ref stNow, ref dVariant));
            SYSTEMTIME stBack = new SYSTEMTIME();
            Assert.NotEqual(0, Win32API.VariantTimeToSystemTime(dVariant, ref stBack));
            Assert.Equal(stNow, stBack);
        }

        [Fact]
        public void KnownDatesConvertToTheirVariantValues()
        {
            SYSTEMTIME st = new SYSTEMTIME();
            st.wYear = 2026; st.wMonth = 12; st.wDay = 15; st.wHour = 1; st.wMinute = 2; st.wSecond = 3; st.wMilliseconds = 4;
            double dVariant = 0;
            Win32API.SystemTimeToVariantTime(ref st, ref dVariant);
            // The variant value equals the OLE Automation date that DateTime.ToOADate gives, to
            // nine decimal places.
            Assert.Equal(new DateTime(2026, 12, 15, 1, 2, 3, 4).ToOADate(), dVariant, 9);

            // Before 1899-12-30 the whole part counts back and the fraction forward.
            SYSTEMTIME stBack = new SYSTEMTIME();
            // -1.25 goes one whole day back, to the 29th, then a quarter day forward, to hour 6.
            Win32API.VariantTimeToSystemTime(-1.25, ref stBack);
            Assert.Equal(new ushort[] { 1899, 12, 29, 6 }, new ushort[] { stBack.wYear, stBack.wMonth, stBack.wDay, stBack.wHour });
            // Day 5, counted from Sunday as 0, is a Friday.
            Assert.Equal(5, stBack.wDayOfWeek);

            st.wMonth = 13;
            // Month 13 is out of range, so the call returns 0.
            Assert.Equal(0, Win32API.SystemTimeToVariantTime(ref st, ref dVariant));
        }
    }
}
