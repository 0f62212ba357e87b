/*
 * Holds shared report state and formatting helpers: client and period selection, page, table,
 * border and font settings for building RTF output, one shared RTF document and helper object, and
 * one DataSet. Every field is protected static, so all subclasses and instances share one copy,
 * and a value set while building one report stays for the next unless reset. The helpers are
 * independent: one formats amounts with Indian digit grouping, three turn period numbers or period
 * strings into month or quarter labels, and one maps Indian state names to two-digit code strings.
 */
using System;
using RTFDoc;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using GSTExtLib;



namespace GstReporting.Displayform
{
    /// <summary>
    /// Has no constructor logic and no instance state; subclasses read and write the static fields
    /// below directly.
    /// </summary>
    public class Displaycomman
    {
        #region General Variables

        /// <summary>
        /// Selection values start as null and zero, so code that reads them before they are
        /// assigned sees those defaults.
        /// </summary>
        protected static string ClintID = null;
        protected static int AssYear = 0;
        protected static int Period = 0;
        #endregion



        /// <summary>
        /// Stays null until assigned elsewhere, so any use before then throws
        /// NullReferenceException.
        /// </summary>
        protected static RTFDoc.RTF mrtf = null;
        /// <summary>
        /// These layout arrays start empty rather than null, so reading Length or looping over them
        /// is valid before any report sets them.
        /// </summary>
        protected static short[] colwidth = new short[0];
        protected static short[] LeftLineRemove = new short[0];
        protected static short[] RightLineRemove = new short[0];
        protected static short[] TopLineDisplay = new short[0];
        protected static short[] BottomLineDisplay = new short[0];
        protected static short[] MergeCols1 = new short[0];
        protected static short[] MergeCols2 = new short[0];
        protected static short[] RemoveTopBorder = new short[0];
        protected static string fontsize = "";
        protected static bool fontbold = false;
        protected static bool italic = false;
        protected static byte fb = 0;
        protected static bool uLine = false;
        protected static bool line = false;
        protected static short pageorientation = 0;
        /// <summary>
        /// Margins are kept as strings, not numbers, and all four default to ".5".
        /// </summary>
        protected static string LeftMargin = ".5";
        protected static string RightMargin = ".5";
        protected static string TopMargin = ".5";
        protected static string BotMargin = ".5";
        protected static bool FirstPage = true;
        protected static bool col136printer = false;
        protected static short samefontforwhole = 16;
        protected static byte shirnk = 0;
        protected static string FontSize = "12";
        protected static bool FontBold = true;
        protected static bool TopBorder = false;
        protected static bool BottomBorder = false;
        protected static bool LeftBorder = false;
        protected static bool RightBorder = false;
        protected static short ColumnHeight = 100;
        protected static short MergeRowNo = 0;
        protected static string TableAlignment = "L";
        protected static string ColDataAlignment = "C";
        protected static short CellLeftMargin = 0;
        protected static short CellRightMargin = 0;
        protected static short CellTopMargin = 0;
        protected static short CellBottomMargin = 0;
        protected static bool KeepRowtogether = true;
        protected static bool inncol = false;
        protected static string MergeValue = "";
        protected static byte TopBotBothBorder = 0;
        protected static string CellAlignment = "";
        protected static bool FontRotateOnMergeRow = false;
        protected static string strShowShadow = "";

        /// <summary>
        /// Unlike the layout arrays, this starts as null, so it must be assigned before Length or
        /// indexing is used.
        /// </summary>
        protected static string[] Arr = null;
        protected static byte DosFont = 13;
        protected static bool FontUnderline = false;



        protected static string TypeText;
        protected static string TypeTableText;

        /// <summary>
        /// One helper instance is created when the class is first used and shared by every
        /// subclass.
        /// </summary>
        protected static RTFFunctions rtfFunc = new RTFFunctions();

        /// <summary>
        /// One DataSet is created once and reused; tables added by one report stay in it until
        /// removed.
        /// </summary>
        protected static DataSet dsVat = new DataSet();


        /// <summary>
        /// Returns an empty string unchanged; any other value is parsed with the current culture
        /// and printed with two decimals and hi-IN grouping, for example "1234567.5" becomes
        /// "12,34,567.50". Non-numeric text throws FormatException, and null is not equal to "", so
        /// it goes to Convert.ToDecimal, which returns 0 and gives "0.00".
        /// </summary>
        protected static string numbercomma(string val)
        {
            if (val != "")
            {

                return Convert.ToDecimal(val).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
            }
            else
            {
                return val;
            }
        }
        /// <summary>
        /// Maps 1 to 12 to full month names and 21 to 24 to short three-month labels; any other
        /// number gives an empty string. Switching on the number's string form matches the same
        /// values as switching on the int.
        /// </summary>
        protected static string getmonthname(int iperiod)
        {
            string monthName = "";
            switch (iperiod.ToString())
            {

                case "1":
                    monthName = "January";
                    break;
                case "2":
                    monthName = "February";
                    break;
                case "3":
                    monthName = "March";
                    break;
                case "4":
                    monthName = "April";
                    break;
                case "5":
                    monthName = "May";
                    break;
                case "6":
                    monthName = "June";
                    break;
                case "7":
                    monthName = "July";
                    break;
                case "8":
                    monthName = "August";
                    break;
                case "9":
                    monthName = "September";
                    break;
                case "10":
                    monthName = "October";
                    break;
                case "11":
                    monthName = "November";
                    break;
                case "12":
                    monthName = "December";
                    break;
                case "21":
                    monthName = "Apr-Jun";
                    break;
                case "22":
                    monthName = "Jul-Sep";
                    break;
                case "23":
                    monthName = "Oct-Dec";
                    break;
                case "24":
                    monthName = "Jan-Mar";
                    break;

            }
            return (monthName);
        }

        /// <summary>
        /// Expects month digits followed by four more characters, as in "071234", which gives
        /// "Jul-1234". Characters after the sixth are ignored. An unknown month prefix still
        /// returns "-" plus the four characters.
        /// </summary>
        protected static string getOrgMonth(string period)
        {
            string monthName = "";
            // A five-character value is read as having a one-digit month, so "71234" becomes
            // "071234". Inputs shorter than five characters are not padded, and Substring then
            // throws ArgumentOutOfRangeException.
            if (period.Length == 5) { period = "0" + period; }
            switch (period.Substring(0, 2))
            {

                case "01":
                    monthName = "Jan";
                    break;
                case "02":
                    monthName = "Feb";
                    break;
                case "03":
                    monthName = "Mar";
                    break;
                case "04":
                    monthName = "Apr";
                    break;
                case "05":
                    monthName = "May";
                    break;
                case "06":
                    monthName = "Jun";
                    break;
                case "07":
                    monthName = "Jul";
                    break;
                case "08":
                    monthName = "Aug";
                    break;
                case "09":
                    monthName = "Sep";
                    break;
                case "10":
                    monthName = "Oct";
                    break;
                case "11":
                    monthName = "Nov";
                    break;
                case "12":
                    monthName = "Dec";
                    break;
            }
            monthName = monthName + "-" + period.Substring(2, 4);
            return (monthName);

        }

        /// <summary>
        /// Each key is the last month of a three-month span, so 6 gives "April-June" and 3 gives
        /// "January-March". Other numbers give an empty string. getmonthname uses 21 to 24 for
        /// short quarter labels instead.
        /// </summary>
        protected static string getmonthQTRname(int iperiod)
        {
            string monthqtrName = "";
            switch (iperiod.ToString())
            {

                case "6":
                    monthqtrName = "April-June";
                    break;
                case "9":
                    monthqtrName = "July-September";
                    break;
                case "12":
                    monthqtrName = "October-December";
                    break;
                case "3":
                    monthqtrName = "January-March";
                    break;

            }
            return (monthqtrName);
        }

        /// <summary>
        /// Unlike the static helpers, this is an instance method. Returns an empty string for any
        /// name not listed, and throws NullReferenceException on null input.
        /// </summary>
        public string GetGstStateCodeByStateName(string StateName)
        {

            string StateCode = "";

            // Case and leading or trailing spaces are ignored through ToUpper and Trim, but the
            // inner spacing must match a listed spelling exactly. For example, " tamil nadu "
            // gives "33", but "TAMIL  NADU" with two spaces gives "".
            switch (StateName.ToUpper().Trim())
            {
                // Stacked case labels let several spellings, such as with or without "&", "AND" or
                // "ISLANDS", share one code.
                case "ANDAMAN & NICOBAR":
                case "ANDAMAN AND NICOBAR":
                case "ANDAMAN & NICOBAR ISLANDS":
                case "ANDAMAN AND NICOBAR ISLANDS":
                    StateCode = "35";
                    break;
                case "ANDHRAPRADESH":
                case "ANDHRA PRADESH":
                    StateCode = "37";
                    break;
                case "ARUNACHALPRADESH":
                case "ARUNACHAL PRADESH":
                    StateCode = "12";
                    break;
                case "ASSAM":
                    StateCode = "18";
                    break;
                case "BIHAR":
                    StateCode = "10";
                    break;
                case "CHANDIGARH":
                    StateCode = "04";
                    break;
                case "CHHATTISGARH":
                    StateCode = "22";
                    break;
                case "DADRA & NAGAR HAVELI":
                case "DADRA AND NAGAR HAVELI":
                    StateCode = "26";
                    break;
                case "DAMAN & DIU":
                case "DAMAN AND DIU":
                    StateCode = "25";
                    break;
                case "DELHI":
                    StateCode = "07";
                    break;
                case "GOA":
                    StateCode = "30";
                    break;
                case "GUJARAT":
                    StateCode = "24";
                    break;
                case "HARYANA":
                    StateCode = "06";
                    break;
                case "HIMACHALPRADESH":
                case "HIMACHAL PRADESH":
                    StateCode = "02";
                    break;
                case "JAMMU & KASHMIR":
                case "JAMMU AND KASHMIR":
                    StateCode = "01";
                    break;
                case "JHARKHAND":
                    StateCode = "20";
                    break;
                case "KARNATAKA":
                    StateCode = "29";
                    break;
                case "KERALA":
                    StateCode = "32";
                    break;
                case "LAKSHADWEEP":
                    StateCode = "31";
                    break;
                case "MADHYAPRADESH":
                case "MADHYA PRADESH":
                    StateCode = "23";
                    break;
                case "MAHARASHTRA":
                    StateCode = "27";
                    break;
                case "MANIPUR":
                    StateCode = "14";
                    break;
                case "MEGHALAYA":
                    StateCode = "17";
                    break;
                case "MIZORAM":
                    StateCode = "15";
                    break;
                case "NAGALAND":
                    StateCode = "13";
                    break;
                // Both "ORISHA" and "ODISHA" map to "21".
                case "ORISHA":
                case "ODISHA":
                    StateCode = "21";
                    break;
                // "OVERSEAS" and "OTHER TERRITORY" are not states but still get codes, "99" and
                // "97", so callers can tell them apart from unknown names, which get "".
                case "OVERSEAS":
                    StateCode = "99";
                    break;
                case "PUDUCHERRY":
                    StateCode = "34";
                    break;
                case "PUNJAB":
                    StateCode = "03";
                    break;
                case "RAJASTHAN":
                    StateCode = "08";
                    break;
                case "SIKKIM":
                    StateCode = "11";
                    break;
                case "TAMILNADU":
                case "TAMIL NADU":
                    StateCode = "33";
                    break;
                case "TELANGANA":
                    StateCode = "36";
                    break;
                case "TRIPURA":
                    StateCode = "16";
                    break;
                case "UTTARPRADESH":
                case "UTTAR PRADESH":
                    StateCode = "09";
                    break;
                case "UTTARAKHAND":
                // "UTTARAKHAND" and "UTTRANCHAL" share "05", so either spelling gives the same
                // code.
                case "UTTRANCHAL":
                    StateCode = "05";
                    break;
                case "WESTBENGAL":
                case "WEST BENGAL":
                    StateCode = "19";
                    break;
                case "OTHER TERRITORY":
                    StateCode = "97";
                    break;
            }
            return StateCode;
        }

    }
}
