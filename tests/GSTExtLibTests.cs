using System;
using GSTExtLib.Utility;
using Xunit;

namespace Tests
{
    public class GSTExtLibTests
    {
        // Tally dates come as yyyyMMdd and go to SQL as dd-MMM-yyyy.
        [Fact]
        public void TallyToSqlDate_TakesTallyDates()
        {
            Assert.Equal("01-Apr-2017", Util.TallyToSqlDate("20170401"));
        }

        // Only two-digit months 01..12 have a short name.
        [Fact]
        public void GetMonthShortName_RejectsOneDigitMonths()
        {
            Assert.Equal("Apr", Util.GetMonthShortName("04"));
            Assert.Throws<Exception>(() => Util.GetMonthShortName("4"));
        }
    }
}
