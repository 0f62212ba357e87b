using System.Reflection;
using Xunit;

namespace Tests
{
    public class BrineVikExcel2Tests
    {
        static object Call<T>(T page, string name, params object[] args)
        {
            return typeof(T).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(page, args);
        }

        // GSTR-2A vs GSTR-2B partywise download: every invoice line's Status column says whether
        // the pair matched fully or which return lacks it, and the Period column names the month
        // in its calendar year (Jan-Mar fall in the second year of the financial year).
        [Fact]
        public void Gstr2A2BLineStatusAndPeriod()
        {
            var page = new BrineVik_GSTR1_excelFile6();
            Assert.Equal("Matched", Call(page, "GetStatusF", "Fully", 1, 1));
            Assert.Equal("Not in GSTR-2A", Call(page, "GetStatusF", "", 0, 1));
            Assert.Equal("Not in GSTR-2B", Call(page, "GetStatusF", "", 1, 0));
            Assert.Equal("", Call(page, "GetStatusF", "Partly", 1, 1));
            Assert.Equal("Apr, 23", Call(page, "Return_MonName2A2B_ingrid", 4, 2023));
            Assert.Equal("Feb, 24", Call(page, "Return_MonName2A2B_ingrid", 2, 2023));
        }
    }
}
