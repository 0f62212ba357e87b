namespace GSTREFiling
{
    /// <summary>
    /// What one portal call needs to know of the client and the return: the client's code, the
    /// assessment year and month, its GSTIN and portal user, and the OTP when one was entered.
    /// </summary>
    public class GSTParameters
    {
        public string sGstCodeNo;
        public string sYear;
        public string sPeriod;
        public string sGSTIN;
        public string sGSTUID;
        public string sPAN;
        public string sAadhar;
        public string sOTP;

        public GSTParameters(string CodeNo, string Year, string Period, string GSTIN, string GSTUID)
            : this(CodeNo, Year, Period, GSTIN, GSTUID, "")
        {
        }

        public GSTParameters(string CodeNo, string Year, string Period, string GSTIN, string GSTUID, string OTP)
            : this(CodeNo, Year, Period, GSTIN, GSTUID, "", "", OTP)
        {
        }

        public GSTParameters(string CodeNo, string Year, string Period, string GSTIN, string GSTUID, string PAN, string Aadhar, string OTP)
        {
            sGstCodeNo = CodeNo;
            sYear = Year;
            sPeriod = Period;
            sGSTIN = GSTIN ?? "";
            sGSTUID = GSTUID ?? "";
            sPAN = PAN ?? "";
            sAadhar = Aadhar ?? "";
            sOTP = OTP ?? "";
        }

        /// <summary>
        /// The return period as the portal names it, MMYYYY. The assessment year runs April to
        /// March, so January to March fall in the next calendar year: year 2017, period 4 gives
        /// "042017" and period 2 gives "022018".
        /// </summary>
        public string sRetPeriod
        {
            get
            {
                int iPeriod = System.Convert.ToInt32(sPeriod);
                int iYear = System.Convert.ToInt32(sYear);
                return iPeriod.ToString("00") + (iPeriod < 4 ? iYear + 1 : iYear).ToString();
            }
        }
    }
}
