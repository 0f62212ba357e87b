/*
 * Holds an OTP, its receipt text and GSTIN, with the time parsed from a packed string.
 */
using System;

namespace ServiceSchedular
{
    public class OtpC
    {
        public DateTime OtpTime;
        public string OtpRec;
        public string GSTIN;
        public OtpC(string _OtpT, string _OtpRec, string _GSTIN)
        {
            // Reads a ddMMyyyyHHmmss layout by fixed offsets. The string needs at least 14 digits,
            // or Substring throws.
            OtpTime = new DateTime(Convert.ToInt32(_OtpT.Substring(4, 4)), Convert.ToInt32(_OtpT.Substring(2, 2)), Convert.ToInt32(_OtpT.Substring(0, 2)), Convert.ToInt32(_OtpT.Substring(8, 2)), Convert.ToInt32(_OtpT.Substring(10, 2)), Convert.ToInt32(_OtpT.Substring(12, 2)));
            OtpRec = _OtpRec;
            GSTIN = _GSTIN;   
        }
    }
}
