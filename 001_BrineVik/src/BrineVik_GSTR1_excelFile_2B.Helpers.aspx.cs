/*
 * Helpers for an export page that turn raw codes into display text and write rows to disk.
 * Return_excelcol and Return_excelcolBeforeadd call each other recursively to turn a 1-based
 * column number into spreadsheet letters. write_csvfile appends one quoted, comma-separated line
 * per call to a file, so callers build a file row by row. The remaining methods map month numbers,
 * match-level codes, debit/credit flags and Y/N flags to labels, returning an empty string (or
 * "No") for input they do not recognise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Excel;


public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Builds a column name such as "AB" from a 1-based number. Return_excelcolBeforeadd splits the
    /// number into a last letter position (1 to 26) and an already-converted prefix. Example: 28
    /// gives "2~A", so the result is "A" + "B" = "AB". For 0 or a negative number the split returns
    /// "0~" or "-n~", no case matches, and the result is "".
    /// </summary>
    private string Return_excelcol(int col)
    {
        string _ReturnVal = "";
        string prevCol = "";

        // The helper returns "position~prefix". The prefix may be empty, so index 1 still exists
        // after the split.
        string val = Return_excelcolBeforeadd(col);
        string[] str1 = val.Split('~');
        // Convert.ToInt16 is used here, so a position outside the short range would throw. For
        // positive input, though, the helper always reduces the position to between 1 and 26.
        col  = Convert.ToInt16(str1[0].ToString());
        prevCol = str1[1].ToString();

        switch (col)
        {
            case 1:
                _ReturnVal = "A";
                break;
            case 2:
                _ReturnVal = "B";
                break;
            case 3:
                _ReturnVal = "C";
                break;
            case 4:
                _ReturnVal = "D";
                break;
            case 5:
                _ReturnVal = "E";
                break;
            case 6:
                _ReturnVal = "F";
                break;
            case 7:
                _ReturnVal = "G";
                break;
            case 8:
                _ReturnVal = "H";
                break;
            case 9:
                _ReturnVal = "I";
                break;
            case 10:
                _ReturnVal = "J";
                break;
            case 11:
                _ReturnVal = "K";
                break;
            case 12:
                _ReturnVal = "L";
                break;
            case 13:
                _ReturnVal = "M";
                break;
            case 14:
                _ReturnVal = "N";
                break;
            case 15:
                _ReturnVal = "O";
                break;
            case 16:
                _ReturnVal = "P";
                break;
            case 17:
                _ReturnVal = "Q";
                break;
            case 18:
                _ReturnVal = "R";
                break;
            case 19:
                _ReturnVal = "S";
                break;
            case 20:
                _ReturnVal = "T";
                break;
            case 21:
                _ReturnVal = "U";
                break;
            case 22:
                _ReturnVal = "V";
                break;
            case 23:
                _ReturnVal = "W";
                break;
            case 24:
                _ReturnVal = "X";
                break;
            case 25:
                _ReturnVal = "Y";
                break;
            case 26:
                _ReturnVal = "Z";
                break;
            case 27:
                _ReturnVal = "AA";
                break;
            case 28:
                _ReturnVal = "AB";
                break;
            case 29:
                _ReturnVal = "AC";
                break;
            case 30:
                _ReturnVal = "AD";
                break;
            case 31:
                _ReturnVal = "AE";
                break;
            case 32:
                _ReturnVal = "AF";
                break;
            case 33:
                _ReturnVal = "AG";
                break;
            case 34:
                _ReturnVal = "AH";
                break;
            case 35:
                _ReturnVal = "AI";
                break;
            case 36:
                _ReturnVal = "AJ";
                break;
            case 37:
                _ReturnVal = "AK";
                break;
            case 38:
                _ReturnVal = "AL";
                break;
            case 39:
                _ReturnVal = "AM";
                break;
            case 40:
                _ReturnVal = "AN";
                break;
            case 41:
                _ReturnVal = "AO";
                break;
            case 42:
                _ReturnVal = "AP";
                break;
            case 43:
                _ReturnVal = "AQ";
                break;
            case 44:
                _ReturnVal = "AR";
                break;
            case 45:
                _ReturnVal = "AS";
                break;
            case 46:
                _ReturnVal = "AT";
                break;
            case 47:
                _ReturnVal = "AU";
                break;
            case 48:
                _ReturnVal = "AV";
                break;
            case 49:
                _ReturnVal = "AW";
                break;
            case 50:
                _ReturnVal = "AX";
                break;
            case 51:
                _ReturnVal = "AY";
                break;
            case 52:
                _ReturnVal = "AZ";
                break;
            case 53:
                _ReturnVal = "BA";
                break;
            case 54:
                _ReturnVal = "BB";
                break;
            case 55:
                _ReturnVal = "BC";
                break;
            case 56:
                _ReturnVal = "BD";
                break;
            case 57:
                _ReturnVal = "BE";
                break;
            case 58:
                _ReturnVal = "BF";
                break;
            case 59:
                _ReturnVal = "BG";
                break;
            case 60:
                _ReturnVal = "BH";
                break;
            case 61:
                _ReturnVal = "BI";
                break;
            case 62:
                _ReturnVal = "BJ";
                break;
            case 63:
                _ReturnVal = "BK";
                break;
            case 64:
                _ReturnVal = "BL";
                break;
            case 65:
                _ReturnVal = "BM";
                break;
            case 66:
                _ReturnVal = "BN";
                break;
            case 67:
                _ReturnVal = "BO";
                break;
            case 68:
                _ReturnVal = "BP";
                break;
            case 69:
                _ReturnVal = "BQ";
                break;
            case 70:
                _ReturnVal = "BR";
                break;
            case 71:
                _ReturnVal = "BS";
                break;
            case 72:
                _ReturnVal = "BT";
                break;
            case 73:
                _ReturnVal = "BU";
                break;
            case 74:
                _ReturnVal = "BV";
                break;
            case 75:
                _ReturnVal = "BW";
                break;
            case 76:
                _ReturnVal = "BX";
                break;
            case 77:
                _ReturnVal = "BY";
                break;
            case 78:
                _ReturnVal = "BZ";
                break;
        }

        // The prefix comes first because it holds the higher-order letters built by the recursive
        // call.
        return prevCol + _ReturnVal;
    }

    /// <summary>
    /// Splits col into its last letter position and recurses on the count of whole 26-blocks to get
    /// the leading letters. The result is returned as "position~prefix" for Return_excelcol to
    /// parse. Each recursion divides by 26, so it stops once the quotient is 26 or less. Example:
    /// 703 gives devide 27 and position 1, and the prefix is Return_excelcol(27) = "AA", giving
    /// "AAA".
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string _ReturnVal = "";
        int newCol = 0;
        if (col <= 26)
            return col.ToString()+ "~" + _ReturnVal;
        else
        {
            // Integer division, so devide is the number of complete 26-column blocks before col.
            int devide = col / 26;
            newCol = 26 * devide;
            // An exact multiple of 26 has no remainder, yet its last letter must be Z and not a
            // zero position. The else branch therefore borrows one block back. Example: 52 gives
            // devide 2 and newCol 52, then becomes position 26 with devide 1, which yields "AZ".
            if (col > newCol)
                col = col - newCol;
            else
            {
                col = 26;
                devide = devide - 1;
             }
            // Recursing through Return_excelcol converts the block count itself. This is what lets
            // prefixes of two or more letters appear for large numbers.
            _ReturnVal = Return_excelcol(devide);
        }
        
        return col.ToString() + "~" + _ReturnVal;
    }

    /// <summary>
    /// Maps a two-digit month string "01" to "12" to its full English name. Any other text,
    /// including "1" without the leading zero, returns "". A null argument throws on ToLower.
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string sMonthname = "";
        // Each test runs independently with no else. At most one can match, so the order does not
        // affect the result.
        if (sMonth.ToLower() == "01".ToLower()) { sMonthname = "January"; }
        if (sMonth.ToLower() == "02".ToLower()) { sMonthname = "February"; }
        if (sMonth.ToLower() == "03".ToLower()) { sMonthname = "March"; }
        if (sMonth.ToLower() == "04".ToLower()) { sMonthname = "April"; }
        if (sMonth.ToLower() == "05".ToLower()) { sMonthname = "May"; }
        if (sMonth.ToLower() == "06".ToLower()) { sMonthname = "June"; }
        if (sMonth.ToLower() == "07".ToLower()) { sMonthname = "July"; }
        if (sMonth.ToLower() == "08".ToLower()) { sMonthname = "August"; }
        if (sMonth.ToLower() == "09".ToLower()) { sMonthname = "September"; }
        if (sMonth.ToLower() == "10".ToLower()) { sMonthname = "October"; }
        if (sMonth.ToLower() == "11".ToLower()) { sMonthname = "November"; }
        if (sMonth.ToLower() == "12".ToLower()) { sMonthname = "December"; }

        return sMonthname;
    }

    /// <summary>
    /// Same mapping as getMonthshort but returns the short labels written below, with "" for
    /// anything else.
    /// </summary>
    private string getMonthshortSmall(string sMonth)
    {
        string sMonthname = "";
        if (sMonth.ToLower() == "01".ToLower()) { sMonthname = "Jan"; }
        if (sMonth.ToLower() == "02".ToLower()) { sMonthname = "Feb"; }
        if (sMonth.ToLower() == "03".ToLower()) { sMonthname = "Mar"; }
        if (sMonth.ToLower() == "04".ToLower()) { sMonthname = "Apr"; }
        if (sMonth.ToLower() == "05".ToLower()) { sMonthname = "May"; }
        if (sMonth.ToLower() == "06".ToLower()) { sMonthname = "Jun"; }
        if (sMonth.ToLower() == "07".ToLower()) { sMonthname = "Jul"; }
        if (sMonth.ToLower() == "08".ToLower()) { sMonthname = "Augt"; }
        if (sMonth.ToLower() == "09".ToLower()) { sMonthname = "Sep"; }
        if (sMonth.ToLower() == "10".ToLower()) { sMonthname = "Oct"; }
        if (sMonth.ToLower() == "11".ToLower()) { sMonthname = "Nov"; }
        if (sMonth.ToLower() == "12".ToLower()) { sMonthname = "Dec"; }

        return sMonthname;
    }
    /// <summary>
    /// Appends one CSV line to mpath. Each value is wrapped in double quotes (char 34) and followed
    /// by a comma, so the line ends with a trailing comma. File.AppendAllText creates the file if
    /// it is absent and adds to it otherwise. The caller must therefore clear the file before the
    /// first row of a fresh export. An empty array writes just a newline, and a null element throws
    /// on ToString.
    /// </summary>
    private void write_csvfile(string[] xcol, string mpath)
    {
        string strs = string.Empty;
        for (int w = 0; w < xcol.Length; w++)
            strs += Convert.ToChar(34) + xcol[w].ToString() + Convert.ToChar(34) + ",";
        File.AppendAllText(mpath, strs + System.Environment.NewLine);
    }

    /// <summary>
    /// Chooses a reconciliation status. A known matchlevel_desc (compared case-insensitively) wins
    /// first. Otherwise the two counts decide: "Not in 2A" or "Not in GSTR1" when only the software
    /// side has entries, and "Not in Rec" when only the GSTN side has them. Both counts zero, or
    /// both positive with an unknown description, returns "". Example: ("", 0, 3) gives "Not in
    /// 2A", unless supply_type is "out".
    /// </summary>
    private string GetStatusF(string matchlevel_desc, int gstnlen, int softlen)
    {
        string lsStatus = "";
        if (matchlevel_desc.ToLower() == "modify") { lsStatus = "Partly Mat"; }
        else if (matchlevel_desc.ToLower() == "ok") { lsStatus = "Matched"; }
        else if (matchlevel_desc.ToLower() == "new") { lsStatus = "Not in Rec"; }
        else if (gstnlen == 0 && softlen > 0)
        {
            lsStatus = "Not in 2A";
            // supply_type is a field of this page, so the label depends on page state set before
            // this call and not only on the arguments.
            if (supply_type == "out")
                lsStatus = "Not in GSTR1";
        }
        else if (gstnlen > 0 && softlen == 0) { lsStatus = "Not in Rec"; }

        return lsStatus;
    }

    /// <summary>
    /// Translates a match-level code into a description of which fields agreed. The comparison is
    /// exact and case-sensitive, so "d" or an unlisted code returns "".
    /// </summary>
    private string fnMatchLevelText(string matchlevel)
    {
        string strVal = "";
        if (matchlevel == "D") { strVal = "All Matched"; }
        if (matchlevel == "1A") { strVal = "Inv No, Taxable Value & Tax"; }
        if (matchlevel == "2") { strVal = "Inv Date, Taxable value & Tax"; }
        if (matchlevel == "3") { strVal = "Taxable value & Tax"; }
        if (matchlevel == "4") { strVal = "Tax"; }
        if (matchlevel == "5") { strVal = "Taxable Value"; }
        if (matchlevel == "6") { strVal = "Invoice Number"; }

        return strVal;
    }

    /// <summary>
    /// Case-insensitive mapping of a note type: "C" gives "Credit", "D" gives "Debit", anything
    /// else gives "". A null argument throws on ToUpper.
    /// </summary>
    private string GetDebitCredit(string ntty)
    {
        string strDebitCredit = "";
        if (ntty.ToUpper() == "C") { strDebitCredit = "Credit"; }
        if (ntty.ToUpper() == "D") { strDebitCredit = "Debit"; }
        return strDebitCredit;
    }

    /// <summary>
    /// Only "Y" or "y" becomes "Yes". Every other value, including "" and "N", becomes "No", so the
    /// original text is never returned despite the initial assignment. A null argument throws.
    /// </summary>
    private string getYesNo(string Rr)
    {
        string strVal = Rr;
        if (Rr.ToUpper() == "Y") { strVal = "Yes"; }
        else
        {
            strVal = "No";
        }
        return strVal;
    }
}
