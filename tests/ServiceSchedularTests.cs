using System;
using System.Collections.Specialized;
using ServiceSchedular;
using Xunit;

namespace Tests
{
    public class ServiceSchedularTests
    {
        // The OTP relay stamps each OTP as ddMMyyyyHHmmss; the latest one per GSTIN is used.
        [Fact]
        public void OtpC_ReadsTheRelaysTimeStamp()
        {
            OtpC otp = new OtpC("05082023143015", "123456", "33GSPTN0661G1ZC");
            Assert.Equal(new DateTime(2023, 8, 5, 14, 30, 15), otp.OtpTime);
            Assert.Equal("123456", otp.OtpRec);
            Assert.Throws<ArgumentOutOfRangeException>(() => new OtpC("0508", "1", "X"));
        }

        // A portal download fails only on errors other than "no invoices found"; the failing
        // sections are listed one a line.
        [Fact]
        public void ReadApiStatus_IgnoresNoInvoiceErrors()
        {
            NameValueCollection res = new NameValueCollection();
            res.Add("B2B", "SUCCESS~{}");
            res.Add("CDN", "ERROR~No Invoices found for the provided Inputs");
            string status;
            Assert.Equal("", new GetSaveCompareGSTN().ReadApiStatus(res, out status));
            Assert.Equal("", status);

            res.Add("ISD", "ERROR~AUTH4041 token expired");
            Assert.Equal("ISD:ERROR~AUTH4041 token expired" + Environment.NewLine, new GetSaveCompareGSTN().ReadApiStatus(res, out status));
            Assert.Equal("FAILED", status);
        }
    }
}
