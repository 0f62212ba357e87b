using System;
using GSTRJson;
using RTFDoc;

namespace GstReporting
{
    /// <summary>
    /// The report helpers the GST printers call as clspcommon (missing from the first commit):
    /// the print helpers of GSTRJson.clsPrintCommon (DArrwid, CheckUncheck, month and quarter
    /// names, CloseRTFweb, ...) under the name the reports and the web pages use, with the few
    /// members only they call.
    /// </summary>
    public class clspcommon : clsPrintCommon
    {
        /// <summary>
        /// Non-zero makes the unchecked-box writers (uncheck.funcheck) write an empty cell in place
        /// of the box.
        /// </summary>
        public static int StrNo = 0;

        /// <summary>CloseRTFweb for the printers that hold their document as an RtfDocument.</summary>
        public string CloseRTFweb(ref RtfDocument ObjRtf)
        {
            RTF rtf = ObjRtf;
            return CloseRTFweb(ref rtf);
        }

        /// <summary>FormatAmount with zero and empty amounts printed as "" (the form the
        /// GSTR-10 printer of Report_AllForms calls it in).</summary>
        public string FormatAmount(object oValue, bool _DecAmt)
        {
            return FormatAmount(oValue, _DecAmt, "");
        }

        /// <summary>The rupee sign as RTF text, for RTF.WriteRawText.</summary>
        public static string GetRupeeSign()
        {
            return "\\u8377?";
        }
    }
}
