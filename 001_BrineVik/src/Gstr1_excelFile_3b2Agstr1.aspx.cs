/*
 * Builds an Excel workbook that sets GSTR-3B figures beside GSTR-1 figures, month by month over
 * one financial year, then either returns it as base64 text in the response or zips it and
 * prepares a mail with it attached. Page_Load copies the query string into q and, only for the
 * action Gstr3B_SW_Compr_G1, calls print_Gstr3B_SW_Compr_G1, which reads every parameter from q.
 * That method gets two tables from get3bgstr12a_data: April-to-March rows plus a Total row, with
 * monthly and running differences. It lays out headings and writes cells through
 * print_excelValueMultiplesheet and setXlColumsBorders, with CDec rounding amounts to two
 * decimals.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using EvraNia.CommFunctions;
using GSTREFiling;
using System.Drawing;
using NativeExcel;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using Newtonsoft.Json;
using ion = GSTExtLib;


/// <summary>
/// The page implements IRequiresSessionState, so Session is read-write here. Session supplies the
/// code number and receives either the download bytes or the prepared mailer, depending on which
/// output path the print method takes.
/// </summary>
public class BrineVik_GSTR1_excelFile_3b2Agstr1 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    #region  EVRANIA CODE: Do not delete
    /// <summary>
    /// Typed view of the request's profile. The explicit cast throws InvalidCastException if the
    /// configured profile is not a DefaultProfile, so a custom profile type would break any code
    /// that reads this property.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }
    /// <summary>
    /// Shortcut to the HttpApplication that is serving the current request, taken from the page's
    /// HttpContext on every access rather than cached.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    
    #endregion  EVRANIA CODE  ENDS

    /// <summary>
    /// Holds the workbook as base64 text just before it is written to the response body. Because
    /// the response is ended right after that write, the value only carries data between two lines
    /// of the print method.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnExcelData;
    protected System.Web.UI.HtmlControls.HtmlInputHidden hdnCheckAX;
    /// <summary>
    /// Read from Session on every access, not cached. If the "gstCodeNo" entry is missing, ToString
    /// on the null entry throws NullReferenceException, so each caller (the company-name lookup and
    /// the mailer) needs the session to be set up first.
    /// </summary>
    string sCodeNo { get { return Session["gstCodeNo"].ToString(); } }
    string invtype = "";
    string action = "";
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    /// <summary>
    /// Writable copy of the query string, made in Page_Load. The print method reads finyear,
    /// period, filopt, suppy_typ, frmno, gridperiod, viewdtl and sendmail from it, so Page_Load
    /// must run before any of that code.
    /// </summary>
    NameValueCollection q;

    decimal[] Gntottxval = new decimal[12];
    decimal[] Gntotiamt = new decimal[12];
    decimal[] Gntotcamt = new decimal[12];
    decimal[] Gntotsamt = new decimal[12];
    decimal[] Gntotcess = new decimal[12];
    /// <summary>
    /// Read by getMonthshortFirstThree: zero selects month abbreviations, any other value selects
    /// quarter labels. As an int field it starts at zero for each new page object.
    /// </summary>
    int GlobalIsoptQtr;
    /// <summary>
    /// The colours without initializers are assigned in Page_Load on every request; the two with
    /// initializers keep the fixed LightYellow and LightGray values set here.
    /// </summary>
    System.Drawing.Color ColHeadingBack;
    System.Drawing.Color ColHeading;
    System.Drawing.Color ColHeading3;
    System.Drawing.Color ColHeadingGrid;
    System.Drawing.Color ColHeadingGridinner = System.Drawing.Color.LightYellow;
    System.Drawing.Color ColGrossNet;
    System.Drawing.Color ColGridTotal = System.Drawing.Color.LightGray;
    decimal[] printGrossAmt = new decimal[5];
    decimal[] printNetAmt = new decimal[5];
    decimal diff1Cumm_3 = 0;
    decimal diff2Cumm_3 = 0;
    decimal diff3Cumm_3 = 0;
    decimal diff4Cumm_3 = 0;
    decimal diff5Cumm_3 = 0;
    decimal diff6Cumm_3 = 0;
    decimal diff1Cumm_4 = 0;
    decimal diff2Cumm_4 = 0;
    decimal diff3Cumm_4 = 0;
    decimal diff4Cumm_4 = 0;
    decimal diff5Cumm_4 = 0;
    decimal diff6Cumm_4 = 0;
    bool printExFlag = false;
    decimal tt1, tt2, tt3, tt4, tt5, tt6, tt7, tt8, tt9, tt10;
    /// <summary>
    /// Default installment value, kept as "1" unless the query string supplies a UtilInstal entry.
    /// </summary>
    string UtilInstal = "1";
    bool isNewFormatPrint = false;
    private string Heading2Rows = "", supply_type = "in";
    int maxitemxls = 25000;
    /// <summary>
    /// Evaluated when the page object is constructed, which in ASP.NET happens once per request, so
    /// it follows the process temp folder at that moment.
    /// </summary>
    string tempPath = System.IO.Path.GetTempPath();
    decimal totalTurn13 = 0, totalCentralTax13 = 0, totalStateTax13 = 0;
    /// <summary>
    /// Filled by the print method with the row for the current code number, holding four quarter
    /// options, each defaulting to 'M' when the stored column is null.
    /// </summary>
    System.Data.DataSet dsQRPM = new System.Data.DataSet();
    /// <summary>
    /// get3bgstr12a_data declares a local variable with this same name, so the table assigned
    /// inside that method goes to the local and leaves this field as the empty table created here.
    /// </summary>
    System.Data.DataTable dt_cry_forwrd_cumltiv = new System.Data.DataTable();

    /// <summary>
    /// Entry point for each request. It resets the running totals and colours, copies the query
    /// string, reads action and invtype, and dispatches to the report builder only for the one
    /// recognised action.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Sets the three totals back to zero before any other work so that nothing from a field
        // initializer or earlier code on this object leaks into the report.
        totalTurn13 = totalCentralTax13 = totalStateTax13 = 0;
        ColHeading = System.Drawing.Color.FromArgb(41, 117, 181);
        ColHeadingGrid = System.Drawing.Color.FromArgb(181, 199, 231);
        ColGrossNet = System.Drawing.Color.FromArgb(255, 217, 102);
        ColHeadingBack = System.Drawing.Color.White;
        ColHeading3 = System.Drawing.Color.FromArgb(212, 208, 200);

        // A new NameValueCollection is built from Request.QueryString because that collection is
        // read-only; the copy can be changed without touching the request.
        q = new NameValueCollection(Request.QueryString);

        // Only replaces the "1" default when the key is present; an empty value still overwrites
        // it.
        if (q["UtilInstal"] != null)
            UtilInstal = q["UtilInstal"].ToString();

        // Both values are cleared before the query string is read, so a request without these keys
        // leaves them empty and matches no action.
        invtype = "";
        action = "";
        // With no query-string keys at all, action stays empty and the check below skips the
        // report entirely.
        if (Request.QueryString.Count > 0)
        {
            if (q["action"] != null)
                action = q["action"];
            if (q["invtype"] != null)
                invtype = q["invtype"];
        }

        // Any other action value, or none, does nothing further in this handler.
        if (action == "Gstr3B_SW_Compr_G1")
            print_Gstr3B_SW_Compr_G1();


    }
    /// <summary>
    /// Turns a 1-based column number into Excel letters. Return_excelcolBeforeadd splits the number
    /// into a final column of 1..26 plus a prefix already converted to letters; this method maps
    /// that final number to a letter and appends it to the prefix. Example: 28 comes back as "2~A",
    /// so the result is "A" + "B" = "AB". Numbers of zero or below come back as "0~" or a negative
    /// string that matches no case, giving an empty result.
    /// </summary>
    private string Return_excelcol(int col)
    {
        string er = "";
        string oth = "";
        // The split result always has two parts: eCol[0] holds the reduced column number and
        // eCol[1] the letter prefix, which is empty for columns up to 26.
        string[] eCol = Return_excelcolBeforeadd(col).Split('~');
        col = Convert.ToInt16(eCol[0].ToString());
        oth = eCol[1].ToString();
        // For any positive input the reduced number reaching this switch lies in 1..26, so the
        // single-letter cases decide the last letter and the prefix carries everything to its
        // left.
        switch (col)
        {
            case 1:
                er = "A";
                break;
            case 2:
                er = "B";
                break;
            case 3:
                er = "C";
                break;
            case 4:
                er = "D";
                break;
            case 5:
                er = "E";
                break;
            case 6:
                er = "F";
                break;
            case 7:
                er = "G";
                break;
            case 8:
                er = "H";
                break;
            case 9:
                er = "I";
                break;
            case 10:
                er = "J";
                break;
            case 11:
                er = "K";
                break;
            case 12:
                er = "L";
                break;
            case 13:
                er = "M";
                break;
            case 14:
                er = "N";
                break;
            case 15:
                er = "O";
                break;
            case 16:
                er = "P";
                break;
            case 17:
                er = "Q";
                break;
            case 18:
                er = "R";
                break;
            case 19:
                er = "S";
                break;
            case 20:
                er = "T";
                break;
            case 21:
                er = "U";
                break;
            case 22:
                er = "V";
                break;
            case 23:
                er = "W";
                break;
            case 24:
                er = "X";
                break;
            case 25:
                er = "Y";
                break;
            case 26:
                er = "Z";
                break;
            case 27:
                er = "AA";
                break;
            case 28:
                er = "AB";
                break;
            case 29:
                er = "AC";
                break;
            case 30:
                er = "AD";
                break;
            case 31:
                er = "AE";
                break;
            case 32:
                er = "AF";
                break;
            case 33:
                er = "AG";
                break;
            case 34:
                er = "AH";
                break;
            case 35:
                er = "AI";
                break;
            case 36:
                er = "AJ";
                break;
            case 37:
                er = "AK";
                break;
            case 38:
                er = "AL";
                break;
            case 39:
                er = "AM";
                break;
            case 40:
                er = "AN";
                break;
            case 41:
                er = "AO";
                break;
            case 42:
                er = "AP";
                break;
            case 43:
                er = "AQ";
                break;
            case 44:
                er = "AR";
                break;
            case 45:
                er = "AS";
                break;
            case 46:
                er = "AT";
                break;
            case 47:
                er = "AU";
                break;
            case 48:
                er = "AV";
                break;
            case 49:
                er = "AW";
                break;
            case 50:
                er = "AX";
                break;
            case 51:
                er = "AY";
                break;
            case 52:
                er = "AZ";
                break;
            case 53:
                er = "BA";
                break;
            case 54:
                er = "BB";
                break;
            case 55:
                er = "BC";
                break;
            case 56:
                er = "BD";
                break;
            case 57:
                er = "BE";
                break;
            case 58:
                er = "BF";
                break;
            case 59:
                er = "BG";
                break;
            case 60:
                er = "BH";
                break;
            case 61:
                er = "BI";
                break;
            case 62:
                er = "BJ";
                break;
            case 63:
                er = "BK";
                break;
            case 64:
                er = "BL";
                break;
            case 65:
                er = "BM";
                break;
            case 66:
                er = "BN";
                break;
            case 67:
                er = "BO";
                break;
            case 68:
                er = "BP";
                break;
            case 69:
                er = "BQ";
                break;
            case 70:
                er = "BR";
                break;
            case 71:
                er = "BS";
                break;
            case 72:
                er = "BT";
                break;
            case 73:
                er = "BU";
                break;
            case 74:
                er = "BV";
                break;
            case 75:
                er = "BW";
                break;
            case 76:
                er = "BX";
                break;
            case 77:
                er = "BY";
                break;
            case 78:
                er = "BZ";
                break;
        }
        // The prefix comes first because it holds the higher-order letters. For column 52 the
        // prefix is "A" and the last letter is "Z", giving "AZ".
        return oth + er;
    }
    /// <summary>
    /// Splits a column number into its last letter position (1..26) and the letters to its left,
    /// returned as "number~prefix". Columns up to 26 need no prefix. Otherwise the number is
    /// divided by 26 and the quotient becomes the prefix, converted through Return_excelcol, so the
    /// two methods recurse into each other. Example: 703 gives cl = 27 and remainder 1, the prefix
    /// 27 becomes "AA", and the caller yields "AAA".
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string er = "";
        int dmystr = 0;
        // Base case of the mutual recursion: at 26 or below the number is already one letter and
        // the prefix is empty.
        if (col <= 26)
            return col.ToString() + "~" + er;
        // The quotient counts how many full runs of 26 precede this column; for 60 it is 2, with
        // 52 subtracted below to leave 8, giving "BH".
        int cl = col / 26;
        dmystr = 26 * cl;
        // When there is a remainder, it is the last letter's position.
        if (col > dmystr)
            col -= dmystr;
        else
        {
            // An exact multiple of 26 has no remainder, so the last letter is Z and one run is
            // taken back from the prefix. Example: 52 gives cl = 2, which becomes column 26 with
            // cl = 1, so the result is "AZ" instead of "B" followed by nothing.
            col = 26;
            cl -= 1;
        }
        // Recursing through Return_excelcol turns the prefix count into letters itself, so columns
        // past ZZ get a multi-letter prefix the same way.
        er = Return_excelcol(cl);
        return col.ToString() + "~" + er;
    }

    /// <summary>
    /// Writes one row of cells across the sheet, starting at column A on row rrr. sHead and sType
    /// are parallel '~'-separated lists: item i goes to column i+1 with the type code at the same
    /// position. sType must have at least as many items as sHead, or the index into stype throws.
    /// The row number is passed by ref but left unchanged here.
    /// </summary>
    private void set_TableData2(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
    {
        string s_1 = "";
        string s_2 = "";
        string[] strHead = sHead.Split('~');
        string[] stype = sType.Split('~');
        int i = 0;
        int j = 0;

        for (i = 0; i <= strHead.Length - 1; i++)
        {
            // The cell address is built from the converted column letters plus the row, for
            // example item 0 on row 5 becomes "A5".
            s_2 = Return_excelcol(i + 1) + rrr.ToString();
            s_1 = strHead[i].ToString();
            // "N" is sent as mflag 1 and any code other than "S" as 2.
            // print_excelValueMultiplesheet only distinguishes 0 from non-zero, so both 1 and 2
            // take the numeric path there.
            if (stype[i] == "N")
                j = 1;
            else if (stype[i] == "S")
                j = 0;
            else
                j = 2;
            // The bold flag applies to every cell of the row alike.
            print_excelValueMultiplesheet(ref book, s_2, s_1, j, bold, sheetno);
        }
    }

    /// <summary>
    /// Runs the stored procedure usp_gst_Gstr_3B_cmprG1 for one code number and year and reshapes
    /// its first result table into two comparison tables. The first (section 3.1) sets GSTR3B rows
    /// against GSTR1 plus GSTR1Amend rows for mst_id 3B3_1; the second sets GSTR3B against GSTR1
    /// rows for mst_id 3B4_C. Each table gets twelve month rows in April-to-March order and a Total
    /// row, and the returned DataSet is read back by position: index 0 for the first table, index 1
    /// for the second.
    /// </summary>
    private DataSet get3bgstr12a_data(string codeno, int finYear, int period, string fileopt,string supplytype, string frmno)
    {
        DataSet ds = new DataSet();
        DataSet ds1 = new DataSet();
        string action = string.Empty;
        var con = new dataConnSQL();
        try
        {
            // Years before 2020 choose between a quarterly and a monthly procedure action from
            // fileopt, where only the exact text "qtrly" selects quarterly; from 2020 on, one
            // action is used whatever fileopt says.
            if (finYear < 2020)
            {
                if (fileopt == "qtrly")
                    action = "get_totsumm_g3b_g1_tillmnth_qtr";
                else
                    action = "get_totsumm_g3b_g1_tillmnth_mnth";
                con = new dataConnSQL(ion.DB.ID, finYear);
                // The parameter names are one '~'-separated string matched by position to the
                // object array, so the order period, year, codeno, supply_type, action, frmno must
                // stay the same in both.
                ds = con.FillDataset("usp_gst_Gstr_3B_cmprG1", "@period~@year~@codeno~@supply_type~@action~@frmno", new object[] { period, finYear, codeno, supplytype, action, frmno});
            }
            else
            {
                action = "get_totsumm_g3b_g1_tillmnth_QRMP";
                con = new dataConnSQL(ion.DB.ID, finYear);
                ds = con.FillDataset("usp_gst_Gstr_3B_cmprG1", "@period~@year~@codeno~@supply_type~@action~@frmno", new object[] { period, finYear, codeno, supplytype, action, frmno});
            }
            System.Data.DataTable dt_totsumm_g1g3b = new System.Data.DataTable();
            System.Data.DataTable dt_cry_forwrd_cumltiv = new System.Data.DataTable();
            // When the procedure returns fewer than two tables, the summary table stays empty with
            // no columns, so the row filters below cannot find pointnm and throw. The catch block
            // then passes that exception to the caller.
            if (ds.Tables.Count >= 2)
            {
                ds.Tables[0].TableName = "tbltotsumm_g1g3b";
                ds.Tables[1].TableName = "tblforwrd_cumltiv";
                dt_totsumm_g1g3b = ds.Tables[0];
                dt_cry_forwrd_cumltiv = ds.Tables[1];
            }
            // Layout shared by both result tables: month number and name, five "As per GSTR3B"
            // amounts, five comparison amounts with suffix 1, five monthly differences with suffix
            // _diff and five running differences with suffix _diff1. The print method reads these
            // exact names.
            System.Data.DataTable dt1 = new System.Data.DataTable();
            {
                dt1.Columns.Add("Period", typeof(System.Int32));
                dt1.Columns.Add("PeriodName");
                dt1.Columns.Add("tot_txval", typeof(decimal));
                dt1.Columns.Add("igst", typeof(decimal));
                dt1.Columns.Add("cgst", typeof(decimal));
                dt1.Columns.Add("sgst", typeof(decimal));
                dt1.Columns.Add("cess", typeof(decimal));
                dt1.Columns.Add("tot_txval1", typeof(decimal));
                dt1.Columns.Add("igst1", typeof(decimal));
                dt1.Columns.Add("cgst1", typeof(decimal));
                dt1.Columns.Add("sgst1", typeof(decimal));
                dt1.Columns.Add("cess1", typeof(decimal));
                dt1.Columns.Add("tot_txval_diff", typeof(decimal));
                dt1.Columns.Add("igst_diff", typeof(decimal));
                dt1.Columns.Add("cgst_diff", typeof(decimal));
                dt1.Columns.Add("sgst_diff", typeof(decimal));
                dt1.Columns.Add("cess_diff", typeof(decimal));
                dt1.Columns.Add("tot_txval_diff1", typeof(decimal));
                dt1.Columns.Add("igst_diff1", typeof(decimal));
                dt1.Columns.Add("cgst_diff1", typeof(decimal));
                dt1.Columns.Add("sgst_diff1", typeof(decimal));
                dt1.Columns.Add("cess_diff1", typeof(decimal));
            }
            // Same 22 columns as the first table, so the print method can use one cell-writing
            // loop for both sections.
            System.Data.DataTable dt2 = new System.Data.DataTable();
            {
                dt2.Columns.Add("Period", typeof(System.Int32));
                dt2.Columns.Add("PeriodName");
                dt2.Columns.Add("tot_txval", typeof(decimal));
                dt2.Columns.Add("igst", typeof(decimal));
                dt2.Columns.Add("cgst", typeof(decimal));
                dt2.Columns.Add("sgst", typeof(decimal));
                dt2.Columns.Add("cess", typeof(decimal));
                dt2.Columns.Add("tot_txval1", typeof(decimal));
                dt2.Columns.Add("igst1", typeof(decimal));
                dt2.Columns.Add("cgst1", typeof(decimal));
                dt2.Columns.Add("sgst1", typeof(decimal));
                dt2.Columns.Add("cess1", typeof(decimal));
                dt2.Columns.Add("tot_txval_diff", typeof(decimal));
                dt2.Columns.Add("igst_diff", typeof(decimal));
                dt2.Columns.Add("cgst_diff", typeof(decimal));
                dt2.Columns.Add("sgst_diff", typeof(decimal));
                dt2.Columns.Add("cess_diff", typeof(decimal));
                dt2.Columns.Add("tot_txval_diff1", typeof(decimal));
                dt2.Columns.Add("igst_diff1", typeof(decimal));
                dt2.Columns.Add("cgst_diff1", typeof(decimal));
                dt2.Columns.Add("sgst_diff1", typeof(decimal));
                dt2.Columns.Add("cess_diff1", typeof(decimal));
            }

            // Month numbers in financial-year order, April to March. The month names on the next
            // lines must stay in the same order, since both arrays share the index pdQrt.
            string p_stringpriodarry = "4,5,6,7,8,9,10,11,12,1,2,3";
            string[] periodarry = p_stringpriodarry.Split(',');
            string p_periodnamestr = "April,May,June,July,August,September,October,November,December,January,February,March";
            string[] periodnamerry = p_periodnamestr.Split(',');
            // Running totals across the loop: set 1 is GSTR3B 3B3_1, set 2 is GSTR3B 3B4_C and set
            // 3 is GSTR1 3B4_C. The gstAmt and gstA sums hold GSTR1 and GSTR1Amend for 3B3_1. They
            // are declared outside the loop so each month adds to the months before it.
            decimal cumm_txval_1 = 0, cumm_igst_1 = 0, cumm_cgst_1 = 0, cumm_sgst_1 = 0, cumm_cess_1 = 0;
            decimal cumm_txval_2 = 0, cumm_igst_2 = 0, cumm_cgst_2 = 0, cumm_sgst_2 = 0, cumm_cess_2 = 0;
            decimal cumm_txval_3 = 0, cumm_igst_3 = 0, cumm_cgst_3 = 0, cumm_sgst_3 = 0, cumm_cess_3 = 0;
            decimal gstAmt_txval = 0, gstAmt_igst = 0, gstAmt_cgst = 0, gstAmt_sgst = 0, gstAmt_cess = 0;
            decimal gstA_txval_1 = 0, gstA_igst_1 = 0, gstA_cgst_1 = 0, gstA_sgst_1 = 0, gstA_cess_1 = 0;

            // Runs twelve times, once per month, and adds one row to each result table on every
            // pass.
            for (int pdQrt = 0; pdQrt < periodarry.Length; pdQrt++)
            {

                // Every lookup uses the table's single DefaultView, so each new RowFilter replaces
                // the last one. The filters must be applied one after another, not kept side by
                // side.
                System.Data.DataView drrw = new System.Data.DataView();
                drrw = dt_totsumm_g1g3b.DefaultView;

                // Per-month values start at zero, so a month with no matching row shows 0 and adds
                // nothing to the running totals.
                decimal g3b_txval = 0, g3b_igst = 0, g3b_cgst = 0, g3b_sgst = 0, g3b_cess = 0;
                decimal gst_txval = 0, gst_igst = 0, gst_cgst = 0, gst_sgst = 0, gst_cess = 0;
                decimal g3b4_txval = 0, g3b4_igst = 0, g3b4_cgst = 0, g3b4_sgst = 0, g3b4_cess = 0;
                decimal gst4_txval = 0, gst4_igst = 0, gst4_cgst = 0, gst4_sgst = 0, gst4_cess = 0;
                //<added on 26/10/2020 for compare 3B1 with 3B1amend compare>
              
                decimal gstA_txval = 0, gstA_igst = 0, gstA_cgst = 0, gstA_sgst = 0, gstA_cess = 0;
                //<added on 26/10/2020 for compare 3B1 with 3B1amend compare end>

                drrw.RowFilter = "pointnm='GSTR3B' and mst_id='3B3_1' and period=" + periodarry[pdQrt].ToString();
                // Only the first matching row is read; if the procedure returned several rows for
                // the same point, code and month, the rest are ignored.
                if (drrw.Count > 0)
                {
                    // Each amount goes through CDec, so a blank, null or non-numeric cell becomes
                    // 0 and every value is rounded to two decimals before it is summed.
                    g3b_txval = CDec(drrw[0]["tot_txval"].ToString());
                    g3b_igst = CDec(drrw[0]["igst"].ToString());
                    g3b_cgst = CDec(drrw[0]["cgst"].ToString());
                    g3b_sgst = CDec(drrw[0]["sgst"].ToString());
                    g3b_cess = CDec(drrw[0]["cess"].ToString());
                    cumm_txval_1 = cumm_txval_1 + g3b_txval;
                    cumm_igst_1 = cumm_igst_1 + g3b_igst;
                    cumm_cgst_1 = cumm_cgst_1 + g3b_cgst;
                    cumm_sgst_1 = cumm_sgst_1 + g3b_sgst;
                    cumm_cess_1 = cumm_cess_1 + g3b_cess;
                }
                drrw = dt_totsumm_g1g3b.DefaultView;
                // Same month and code, but from the GSTR1 side; these values form the comparison
                // column of the 3.1 table.
                drrw.RowFilter = "pointnm='GSTR1' and mst_id='3B3_1' and period=" + periodarry[pdQrt].ToString();
                if (drrw.Count > 0)
                {
                    gst_txval = CDec(drrw[0]["tot_txval"].ToString());
                    gst_igst = CDec(drrw[0]["igst"].ToString());
                    gst_cgst = CDec(drrw[0]["cgst"].ToString());
                    gst_sgst = CDec(drrw[0]["sgst"].ToString());
                    gst_cess = CDec(drrw[0]["cess"].ToString());
                    gstAmt_txval = gstAmt_txval + gst_txval;
                    gstAmt_igst = gstAmt_igst + gst_igst;
                    gstAmt_cgst = gstAmt_cgst + gst_cgst;
                    gstAmt_sgst = gstAmt_sgst + gst_sgst;
                    gstAmt_cess = gstAmt_cess + gst_cess;
                }
                //<added on 26/10/2020 for compare 3B1 with 3B1amend compare>
                drrw = dt_totsumm_g1g3b.DefaultView;
                // Amendment rows for the same code and month. They are added to the GSTR1 figures,
                // not shown separately, so the comparison side of 3.1 is GSTR1 plus amendments.
                drrw.RowFilter = "pointnm='GSTR1Amend' and mst_id='3B3_1' and period=" + periodarry[pdQrt].ToString();
                if (drrw.Count > 0)
                {
                    gstA_txval = CDec(drrw[0]["tot_txval"].ToString());
                    gstA_igst = CDec(drrw[0]["igst"].ToString());
                    gstA_cgst = CDec(drrw[0]["cgst"].ToString());
                    gstA_sgst = CDec(drrw[0]["sgst"].ToString());
                    gstA_cess = CDec(drrw[0]["cess"].ToString());
                    gstA_txval_1 = gstA_txval_1 + gstA_txval;
                    gstA_igst_1 = gstA_igst_1 + gstA_igst;
                    gstA_cgst_1 = gstA_cgst_1 + gstA_cgst;
                    gstA_sgst_1 = gstA_sgst_1 + gstA_sgst;
                    gstA_cess_1 = gstA_cess_1 + gstA_cess;
                }
                //<added on 26/10/2020 for compare 3B1 with 3B1amend compare end>
                drrw = dt_totsumm_g1g3b.DefaultView;
                // Figures for the second table come from mst_id 3B4_C and are kept in separate
                // variables and running totals from the 3.1 figures.
                drrw.RowFilter = "pointnm='GSTR3B' and mst_id='3B4_C' and period=" + periodarry[pdQrt].ToString();
                if (drrw.Count > 0)
                {
                    g3b4_txval = CDec(drrw[0]["tot_txval"].ToString());
                    g3b4_igst = CDec(drrw[0]["igst"].ToString());
                    g3b4_cgst = CDec(drrw[0]["cgst"].ToString());
                    g3b4_sgst = CDec(drrw[0]["sgst"].ToString());
                    g3b4_cess = CDec(drrw[0]["cess"].ToString());
                    cumm_txval_2 = cumm_txval_2 + g3b4_txval;
                    cumm_igst_2 = cumm_igst_2 + g3b4_igst;
                    cumm_cgst_2 = cumm_cgst_2 + g3b4_cgst;
                    cumm_sgst_2 = cumm_sgst_2 + g3b4_sgst;
                    cumm_cess_2 = cumm_cess_2 + g3b4_cess;
                }

                drrw = dt_totsumm_g1g3b.DefaultView;
                // GSTR1-point rows with code 3B4_C give the comparison side of the second table;
                // no amendment rows are added for this section.
                drrw.RowFilter = "pointnm='GSTR1' and mst_id='3B4_C' and period=" + periodarry[pdQrt].ToString();
                if (drrw.Count > 0)
                {
                    gst4_txval = CDec(drrw[0]["tot_txval"].ToString());
                    gst4_igst = CDec(drrw[0]["igst"].ToString());
                    gst4_cgst = CDec(drrw[0]["cgst"].ToString());
                    gst4_sgst = CDec(drrw[0]["sgst"].ToString());
                    gst4_cess = CDec(drrw[0]["cess"].ToString());
                    cumm_txval_3 = cumm_txval_3 + gst4_txval;
                    cumm_igst_3 = cumm_igst_3 + gst4_igst;
                    cumm_cgst_3 = cumm_cgst_3 + gst4_cgst;
                    cumm_sgst_3 = cumm_sgst_3 + gst4_sgst;
                    cumm_cess_3 = cumm_cess_3 + gst4_cess;
                }

                // Both rows are created from their own table's schema, so the values assigned
                // below are converted to the column types when set.
                System.Data.DataRow dr = dt1.NewRow();
                System.Data.DataRow dr1 = dt2.NewRow();

                // The month number is assigned as text and converted to Int32 by the typed Period
                // column.
                dr["Period"] = periodarry[pdQrt].ToString();
                dr["PeriodName"] = periodnamerry[pdQrt].ToString();
                dr1["Period"] = periodarry[pdQrt].ToString();
                dr1["PeriodName"] = periodnamerry[pdQrt].ToString();

                // This sets PeriodName again with the same value as the line above, so the result
                // is unchanged.
                dr["PeriodName"] = periodnamerry[pdQrt].ToString();
                // Amounts are assigned as strings and parsed back into the decimal columns.
                // Because CDec already rounded them to two places, nothing is lost in the round
                // trip.
                dr["tot_txval"] = g3b_txval.ToString();
                dr["igst"] = g3b_igst.ToString();
                dr["cgst"] = g3b_cgst.ToString();
                dr["sgst"] = g3b_sgst.ToString();
                dr["cess"] = g3b_cess.ToString();
                // Comparison side of 3.1 is GSTR1 plus amendment for this month, for example 80 +
                // 5 = 85.
                dr["tot_txval1"] = (gst_txval + gstA_txval).ToString();
                dr["igst1"] = (gst_igst + gstA_igst).ToString();
                dr["cgst1"] = (gst_cgst + gstA_cgst).ToString();
                dr["sgst1"] = (gst_sgst + gstA_sgst).ToString();
                dr["cess1"] = (gst_cess + gstA_cess).ToString();
                // Monthly difference is 3B minus that combined figure. With 3B at 100 and GSTR1
                // plus amendment at 85, April shows 15; a negative value means the GSTR1 side is
                // larger.
                dr["tot_txval_diff"] = (g3b_txval - (gst_txval + gstA_txval)).ToString();
                dr["igst_diff"] = (g3b_igst - (gst_igst + gstA_igst)).ToString();
                dr["cgst_diff"] = (g3b_cgst - (gst_cgst + gstA_cgst)).ToString();
                dr["sgst_diff"] = (g3b_sgst - (gst_sgst + gstA_sgst)).ToString();
                dr["cess_diff"] = (g3b_cess - (gst_cess + gstA_cess)).ToString();
                // The running difference uses totals to date. If April gives 3B 100 against 85 and
                // May gives 3B 50 against 60, May's row shows 150 - 145 = 5, while its monthly
                // difference is -10.
                dr["tot_txval_diff1"] = (cumm_txval_1 - (gstAmt_txval + gstA_txval_1)).ToString();
                dr["igst_diff1"] = (cumm_igst_1 - (gstAmt_igst + gstA_igst_1)).ToString();
                dr["cgst_diff1"] = (cumm_cgst_1 - (gstAmt_cgst + gstA_cgst_1)).ToString();
                dr["sgst_diff1"] = (cumm_sgst_1 - (gstAmt_sgst + gstA_sgst_1)).ToString();
                dr["cess_diff1"] = (cumm_cess_1 - (gstAmt_cess + gstA_cess_1)).ToString();
                dt1.Rows.Add(dr);
                // The second table follows the same pattern with the 3B4_C figures, but its
                // comparison side is GSTR1 alone.
                dr1["tot_txval"] = g3b4_txval.ToString();
                dr1["igst"] = g3b4_igst.ToString();
                dr1["cgst"] = g3b4_cgst.ToString();
                dr1["sgst"] = g3b4_sgst.ToString();
                dr1["cess"] = g3b4_cess.ToString();
                dr1["tot_txval1"] = (gst4_txval).ToString();
                dr1["igst1"] = (gst4_igst).ToString();
                dr1["cgst1"] = (gst4_cgst).ToString();
                dr1["sgst1"] = (gst4_sgst).ToString();
                dr1["cess1"] = (gst4_cess).ToString();
                dr1["tot_txval_diff"] = ((g3b4_txval) - gst4_txval).ToString();
                dr1["igst_diff"] = ((g3b4_igst) - gst4_igst).ToString();
                dr1["cgst_diff"] = ((g3b4_cgst) - gst4_cgst).ToString();
                dr1["sgst_diff"] = ((g3b4_sgst) - gst4_sgst).ToString();
                dr1["cess_diff"] = ((g3b4_cess) - gst4_cess).ToString();
                // Running difference for the second table is GSTR3B 3B4_C to date minus GSTR1
                // 3B4_C to date, taken from running sets 2 and 3.
                dr1["tot_txval_diff1"] = (cumm_txval_2 - cumm_txval_3).ToString();
                dr1["igst_diff1"] = (cumm_igst_2 - cumm_igst_3).ToString();
                dr1["cgst_diff1"] = (cumm_cgst_2 - cumm_cgst_3).ToString();
                dr1["sgst_diff1"] = (cumm_sgst_2 - cumm_sgst_3).ToString();
                dr1["cess_diff1"] = (cumm_cess_2 - cumm_cess_3).ToString();
                dt2.Rows.Add(dr1);
            }
            // After the loop the running sums hold full-year totals, and a Total row is built from
            // them for each table.
            System.Data.DataRow drCum = dt1.NewRow();
            System.Data.DataRow drCum1 = dt2.NewRow();


            // Period 13 sorts the Total row after the twelve month rows. The print method
            // recognises the row by its PeriodName "Total", not by this number.
            drCum["Period"] = "13";
            drCum["PeriodName"] = "Total";
            drCum1["Period"] = "13";
            drCum1["PeriodName"] = "Total";

            // The Total row's 3B columns are the year's sums, which equal the sum of the twelve
            // month rows above because the same rounded values were added.
            drCum["tot_txval"] = cumm_txval_1.ToString();
            drCum["igst"] = cumm_igst_1.ToString();
            drCum["cgst"] = cumm_cgst_1.ToString();
            drCum["sgst"] = cumm_sgst_1.ToString();
            drCum["cess"] = cumm_cess_1.ToString();
            drCum["tot_txval1"] = (gstAmt_txval + gstA_txval_1).ToString();
            drCum["igst1"] = (gstAmt_igst + gstA_igst_1).ToString();
            drCum["cgst1"] = (gstAmt_cgst + gstA_cgst_1).ToString();
            drCum["sgst1"] = (gstAmt_sgst + gstA_sgst_1).ToString();
            drCum["cess1"] = (gstAmt_cess + gstA_cess_1).ToString();
            // On the Total row the monthly and running difference columns carry the same full-year
            // difference, so both column groups end on one figure.
            drCum["tot_txval_diff"] = (cumm_txval_1 - (gstAmt_txval + gstA_txval_1)).ToString();
            drCum["igst_diff"] = (cumm_igst_1 - (gstAmt_igst + gstA_igst_1)).ToString();
            drCum["cgst_diff"] = (cumm_cgst_1 - (gstAmt_cgst + gstA_cgst_1)).ToString();
            drCum["sgst_diff"] = (cumm_sgst_1 - (gstAmt_sgst + gstA_sgst_1)).ToString();
            drCum["cess_diff"] = (cumm_cess_1 - (gstAmt_cess + gstA_cess_1)).ToString();
            drCum["tot_txval_diff1"] = (cumm_txval_1 - (gstAmt_txval + gstA_txval_1)).ToString();
            drCum["igst_diff1"] = (cumm_igst_1 - (gstAmt_igst + gstA_igst_1)).ToString();
            drCum["cgst_diff1"] = (cumm_cgst_1 - (gstAmt_cgst + gstA_cgst_1)).ToString();
            drCum["sgst_diff1"] = (cumm_sgst_1 - (gstAmt_sgst + gstA_sgst_1)).ToString();
            drCum["cess_diff1"] = (cumm_cess_1 - (gstAmt_cess + gstA_cess_1)).ToString();
            dt1.Rows.Add(drCum);

            // The second table's Total row uses running sets 2 and 3 in the same way.
            drCum1["tot_txval"] = cumm_txval_2.ToString();
            drCum1["igst"] = cumm_igst_2.ToString();
            drCum1["cgst"] = cumm_cgst_2.ToString();
            drCum1["sgst"] = cumm_sgst_2.ToString();
            drCum1["cess"] = cumm_cess_2.ToString();
            drCum1["tot_txval1"] = cumm_txval_3.ToString();
            drCum1["igst1"] = cumm_igst_3.ToString();
            drCum1["cgst1"] = cumm_cgst_3.ToString();
            drCum1["sgst1"] = cumm_sgst_3.ToString();
            drCum1["cess1"] = cumm_cess_3.ToString();
            drCum1["tot_txval_diff"] = (cumm_txval_2 - cumm_txval_3).ToString();
            drCum1["igst_diff"] = (cumm_igst_2 - cumm_igst_3).ToString();
            drCum1["cgst_diff"] = (cumm_cgst_2 - cumm_cgst_3).ToString();
            drCum1["sgst_diff"] = (cumm_sgst_2 - cumm_sgst_3).ToString();
            drCum1["cess_diff"] = (cumm_cess_2 - cumm_cess_3).ToString();
            drCum1["tot_txval_diff1"] = (cumm_txval_2 - cumm_txval_3).ToString();
            drCum1["igst_diff1"] = (cumm_igst_2 - cumm_igst_3).ToString();
            drCum1["cgst_diff1"] = (cumm_cgst_2 - cumm_cgst_3).ToString();
            drCum1["sgst_diff1"] = (cumm_sgst_2 - cumm_sgst_3).ToString();
            drCum1["cess_diff1"] = (cumm_cess_2 - cumm_cess_3).ToString();
            dt2.Rows.Add(drCum1);

            // Each table is merged as a separate table of the result. The caller depends on this
            // order, reading index 0 as section 3.1 and index 1 as section 4.
            ds1.Merge(dt1);
            ds1.Merge(dt2);
            return ds1;
        }
        catch (Exception ex)
        {
            // Any failure in the query or in building the tables reaches the caller, which has no
            // handler of its own, so the request fails.
            throw ex;
        }
    }

    /// <summary>
    /// Builds the comparison workbook and delivers it. Parameters come from q and the session; the
    /// data comes from get3bgstr12a_data. The sheet gets title rows, then two sections (3.1 outward
    /// supplies, 4 eligible ITC) of 21 columns each. The finished workbook is either written to the
    /// response as base64 text, when no sendmail key is present, or zipped and attached to a mailer
    /// stored in Session.
    /// </summary>
    private void print_Gstr3B_SW_Compr_G1()
    {
        // int.Parse throws on a missing or non-numeric value, so gridperiod, finyear and period
        // must all be present as integers.
        int gridperiod = int.Parse(q["gridperiod"]);
        string viewdtl = q["viewdtl"];
        int i = 1;
        bool email = false;
        // Only the presence of the key matters; any value, even empty, turns on the mail path.
        if (q["sendmail"] != null)
            email = true;
        int finYear = int.Parse(q["finyear"]);
        // Financial-year label built from the start year, for example 2021 gives "2021-2022",
        // which is then used in the sheet title.
        string FinYr = finYear.ToString() + "-" + Convert.ToString(finYear + 1);
        int period = int.Parse(q["period"]);
        // Reads the code number straight from the session; if the entry is missing, ToString on
        // null throws before any work is done.
        string codeno = Session["GstCodeNo"].ToString();
        string filopt = q["filopt"];
        string suppy_typ = q["suppy_typ"];
        string frmno = string.Empty;
        // An empty or missing frmno falls back to "2A", so only the exact value "2B" picks the 2B
        // titles, attachment name and return page.
        if (!string.IsNullOrEmpty(q["frmno"]))
            frmno = q["frmno"].ToString();
        else
            frmno = "2A";
        string sTitle = string.Empty;
        string sFile = string.Empty;
        dataConnSQL conn;
        string sql;
        conn = new dataConnSQL(ion.DB.ID, finYear);
        // The code number is embedded with single quotes doubled so it stays inside the SQL string
        // literal. isnull returns 'M' for any quarter option not set.
        sql = "select codeno,isnull(Qtr1Opt,'M') Qtr1Opt,isnull(Qtr2Opt,'M') Qtr2Opt,isnull(Qtr3Opt,'M') Qtr3Opt,isnull(Qtr4Opt,'M') Qtr4Opt " +
              " from tbl_gst_ginfo where codeno = '" + codeno.Replace("'", "''") + "'";
        dsQRPM = conn.FillDataset(sql, System.Data.CommandType.Text);

        DataSet ds = new DataSet();
        // The form code and supply type are passed straight through to the stored procedure, so
        // the sheet content depends on them as well as on year and period.
        ds = get3bgstr12a_data(codeno, finYear, period, filopt, suppy_typ, frmno);
        if (frmno == "2B")
        {
            sTitle = "Comparison of GSTR-3B with GSTR-1 & GSTR-2B for the year " + FinYr + ".";
            sFile = "Compare 3B with GSTR-1 and 2B";
        }
        else
        {
            sTitle = "Comparison of GSTR-3B with GSTR-1 & GSTR-2A for the year " + FinYr + ".";
            sFile = "Compare 3B with GSTR-1 and 2A";
        }
        System.Data.DataTable dt = new System.Data.DataTable();

        // Count of columns A to U; title and section heading rows are merged across this width,
        // matching the 21 widths set below.
        int cols = 21;

        NativeExcel.IWorkbook book;
        book = NativeExcel.Factory.CreateWorkbook();
        // Everything that follows, including the response or the mail, only happens when the
        // factory returns a workbook.
        if (book != null)
        {
            int rowno = 0;
            // Printable party name shown on row 1, looked up for the code number and year through
            // the common-functions class.
            string comp_name = ((GSTREFiling.ClsComnFunAll)(new GSTREFiling.GSTR9CComman())).GetPrintablePartyName(sCodeNo, finYear);

            // One worksheet is added and index i (1) is used for every cell below, so the whole
            // report is a single sheet.
            book.Worksheets.Add();


            rowno = 1;
            string celName = "";
            // Column A holds month names and is narrower; B to U hold amounts and share one width.
            book.Worksheets[i].Cells["A1"].ColumnWidth = Convert.ToDouble(10);
            book.Worksheets[i].Cells["B1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["C1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["D1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["E1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["F1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["G1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["H1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["I1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["J1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["K1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["L1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["M1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["N1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["O1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["P1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["Q1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["R1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["S1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["T1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[i].Cells["U1"].ColumnWidth = Convert.ToDouble(13);
            // Two passes, one per section: inc 0 writes section 3.1 from table 0, inc 1 writes
            // section 4 from table 1. With 13 rows per table the layout is: title rows 1–2,
            // section heading row 4, group headings row 5, column headings row 6, data rows 7–19;
            // then heading row 22, group row 23, column row 24, data rows 25–37.
            for (int inc = 0; inc <= 1; inc++)
            {
                celName = "A" + rowno.ToString();
                // The sheet name, company name and title are written only on the first pass, so
                // they appear once above both sections.
                if (inc == 0)
                {
                    book.Worksheets[i].Name = sFile;
                    book.Worksheets[i].Cells[celName].Font.Name = "Arial";
                    book.Worksheets[i].Cells[celName].Font.Size = 10;
                    book.Worksheets[i].Cells[celName].Value = comp_name;
                    book.Worksheets[i].Cells[celName].Font.Bold = true;
                    // Each title row is merged across all 21 columns so the text spans the full
                    // width of the table.
                    book.Worksheets[i].Range[rowno, 1, rowno, cols].Merge();

                    rowno += 1;
                    celName = "A" + rowno.ToString();
                    book.Worksheets[i].Cells[celName].Font.Name = "Arial";
                    book.Worksheets[i].Cells[celName].Font.Size = 10;
                    book.Worksheets[i].Cells[celName].Value = sTitle;
                    book.Worksheets[i].Cells[celName].Font.Bold = true;
                    book.Worksheets[i].Range[rowno, 1, rowno, cols].Merge();
                    book.Worksheets[i].Cells[celName].Font.Color = System.Drawing.Color.Red;

                    // Leaves row 3 blank before the first section heading.
                    rowno += 1;
                }
                // On the first pass this moves to row 4; on the second it moves from the two blank
                // rows left by the end of the first pass to row 22.
                rowno += 1;
                celName = "A" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Font.Name = "Arial";
                book.Worksheets[i].Cells[celName].Font.Size = 10;
                // The heading text is chosen by pass, so section order depends on inc matching the
                // order of tables in the DataSet.
                if (inc == 0)
                    book.Worksheets[i].Cells[celName].Value = "3.1 Details of Outward Supplies";
                else
                    book.Worksheets[i].Cells[celName].Value = "4 Eligible ITC";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Range[rowno, 1, rowno, cols].Merge();
                rowno += 1;
                celName = "A" + rowno.ToString();
                // Column A's group-heading cell reads "Period" and gets all four borders; the row
                // below it in column A stays blank.
                book.Worksheets[i].Cells[celName].Value = "Period";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

                // Group headings each cover five amount columns: B–F for GSTR3B, G–K for the
                // comparison source, L–P for the monthly difference and Q–U for the running
                // difference. These ranges must stay in line with the column letters used in the
                // data loop.
                celName = "B" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "As Per GSTR3B";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Range[rowno, 2, rowno, 6].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 2, rowno, 6].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 2, rowno, 6].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 2, rowno, 6].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 2, rowno, 6].Merge();
                celName = "G" + rowno.ToString();
                // The comparison group's label depends on the pass: GSTR1 for section 3.1 and
                // GSTR-2A for section 4, whatever frmno was given.
                if (inc == 0)
                    book.Worksheets[i].Cells[celName].Value = "As Per GSTR1";
                else
                    book.Worksheets[i].Cells[celName].Value = "As Per GSTR-2A";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Range[rowno, 7, rowno, 11].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 7, rowno, 11].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 7, rowno, 11].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 7, rowno, 11].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 7, rowno, 11].Merge();
                celName = "L" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "Difference";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Range[rowno, 12, rowno, 16].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 12, rowno, 16].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 12, rowno, 16].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 12, rowno, 16].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 12, rowno, 16].Merge();
                celName = "Q" + rowno.ToString();
                // The running-difference group matches the _diff1 columns, which add up month by
                // month.
                book.Worksheets[i].Cells[celName].Value = "Cumulative Difference";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Range[rowno, 17, rowno, 21].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 17, rowno, 21].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 17, rowno, 21].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 17, rowno, 21].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Range[rowno, 17, rowno, 21].Merge();
                rowno += 1;
                // Second heading row: column A is left empty with borders on three sides, and the
                // five amount labels repeat under each of the four groups.
                celName = "A" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


                // Labels repeat in the same order, taxable value then IGST, CGST, SGST and CESS,
                // in every group, matching the order of the data columns below.
                celName = "B" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "Taxable Value";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "C" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "IGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "D" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "E" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "SGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "F" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CESS";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "G" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "Taxable Value";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "H" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "IGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "I" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "J" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "SGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "K" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CESS";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "L" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "Taxable Value";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "M" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "IGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "N" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "O" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "SGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "P" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CESS";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "Q" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "Taxable Value";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "R" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "IGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "S" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "T" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "SGST";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                celName = "U" + rowno.ToString();
                book.Worksheets[i].Cells[celName].Value = "CESS";
                book.Worksheets[i].Cells[celName].Font.Bold = true;
                book.Worksheets[i].Cells[celName].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[i].Cells[celName].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

                // Writes one sheet row per table row, in table order: twelve months, then Total.
                int rno = 0;
                bool isGTotal = false;
                string sdata = "";
                // Picks the table by pass index, so section 3.1 reads table 0 and section 4 reads
                // table 1.
                dt = ds.Tables[inc];
                for (rno = 0; rno < dt.Rows.Count; rno++)
                {
                    rowno += 1;
                    isGTotal = false;
                    // Compared without case, so "Total" from the data method marks the row as the
                    // grand total and makes every cell in that row bold.
                    if (dt.Rows[rno]["PeriodName"].ToString().ToLower() == "total")
                        isGTotal = true;
                    celName = "A" + rowno.ToString();
                    sdata = dt.Rows[rno]["PeriodName"].ToString();
                    // mflag 0 writes the month name as text; the numeric cells below use mflag 1.
                    print_excelValueMultiplesheet(ref book, celName, sdata, 0, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);

                    celName = "B" + rowno.ToString();
                    // Each amount is formatted to text, then parsed back to a number by the print
                    // helper and displayed with "#,##0.00". A custom format with fewer '#' still
                    // prints every integer digit, so "####0.00", "###0.00" and "##0.00" all give
                    // the same text.
                    sdata = CDec(dt.Rows[rno]["tot_txval"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "C" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["igst"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "D" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cgst"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "E" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["sgst"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "F" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cess"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "G" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["tot_txval1"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "H" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["igst1"]).ToString("####0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "I" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cgst1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "J" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["sgst1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "K" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cess1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "L" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["tot_txval_diff"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "M" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["igst_diff"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "N" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cgst_diff"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "O" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["sgst_diff"]).ToString("##0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "P" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cess_diff"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "Q" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["tot_txval_diff1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "R" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["igst_diff1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "S" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cgst_diff1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "T" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["sgst_diff1"]).ToString("##0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                    celName = "U" + rowno.ToString();
                    sdata = CDec(dt.Rows[rno]["cess_diff1"]).ToString("###0.00");
                    print_excelValueMultiplesheet(ref book, celName, sdata, 1, isGTotal, i);
                    setXlColumsBorders(ref book, celName, i);
                }
                // Two steps leave one blank row after the data and place the second section's
                // heading two rows further down.
                rowno += 1;
                rowno += 1;
            }

            // The workbook is saved to memory, and only the byte array is used after this,
            // whichever output path follows.
            System.IO.Stream excelstream = new System.IO.MemoryStream();
            // xlWorkbookNormal is the binary .xls format, which matches the .xls names used for
            // the session file and the zip entry.
            book.SaveAs(excelstream, NativeExcel.XlFileFormat.xlWorkbookNormal);
            byte[] binaryExcel = new byte[excelstream.Length];
            excelstream.Position = 0;
            // Reads the whole stream in one call after rewinding; for a MemoryStream a single Read
            // returns all the requested bytes.
            excelstream.Read(binaryExcel, 0, (int)excelstream.Length);
            excelstream.Close();

            // ToString on a missing filopt entry throws, so filopt must be present even though it
            // is also read earlier without this check.
            string beforeCode = q["filopt"].ToString();

            // Download path: the workbook bytes go back as base64 text in the response body and
            // are also kept in Session under three keys.
            if (!email)
            {
                string nextaction = "../Gstr3B_SW_Compr_G1.htm?filopt=" + beforeCode;

                // Base64 keeps the binary workbook safe to send as plain text; whoever reads the
                // response must decode it to get the .xls bytes.
                hdnExcelData.Value = System.Convert.ToBase64String(binaryExcel);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = binaryExcel;
                // Clear discards any markup already buffered, so the body holds only the base64
                // text. Response.End then stops the page, and nothing after it in this request
                // runs.
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                // Mail path: the workbook is zipped in memory, written once to a file and read
                // back, and the zip bytes are attached to a mailer.
                string ParsedPath = Server.MapPath("~/BrineVik");
                string zipFile = System.IO.Path.Combine(ParsedPath, "Gstr3B_SW_Compr_G1_" + Guid.NewGuid().ToString("N") + ".zip");
                // The zip goes to a file name in the BrineVik folder unique to this request, and
                // is removed once read back.
                if (System.IO.File.Exists(zipFile))
                    System.IO.File.Delete(zipFile);
                
                // 4 KB copy buffer used by StreamUtils.Copy to move the workbook bytes into the
                // zip entry.
                byte[] buffer = new byte[4096];
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                ZipOutputStream zStream = new ZipOutputStream(stream);
                // Level 9 is SharpZipLib's highest compression setting.
                zStream.SetLevel(9);

                System.IO.MemoryStream stream1 = new System.IO.MemoryStream(binaryExcel);
                stream1.Position = 0;
                // The entry is named Gstr3B_SW_Compr_G1.xls for both form codes; only the
                // attachment name below changes with frmno.
                zStream.PutNextEntry(new ZipEntry("Gstr3B_SW_Compr_G1.xls"));
                StreamUtils.Copy(stream1, zStream, buffer);
                zStream.CloseEntry();
                // Finish writes the zip's central directory without closing the memory stream,
                // which is still read below.
                zStream.Finish();
                // GetBuffer returns the whole internal array, including unused capacity. Shrinking
                // capacity to the length first makes the returned array hold exactly the zip
                // bytes.
                stream.Capacity = (int)stream.Length;
                stream.Position = 0;
                byte[] bytes2 = stream.GetBuffer();
                // After this file round trip binaryExcel holds the zip, not the workbook, so the
                // attachment is the compressed file.
                System.IO.File.WriteAllBytes(zipFile, bytes2);
                binaryExcel = System.IO.File.ReadAllBytes(zipFile);
                System.IO.File.Delete(zipFile);

                {
                    // The mailer is built for the session's code number; the text, attachment and
                    // return pages are set on it below.
                    EvraNia.CoMailer.MailUtil mailto = new EvraNia.CoMailer.MailUtil(sCodeNo);
                    // A supply type of "book" sets the books wording for both form codes;
                    // otherwise the wording names 2A, or 2B when frmno is "2B".
                    var mailBody = suppy_typ == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2A";
                    if (frmno == "2B")
                        mailBody = suppy_typ == "book" ? "Please find Compare 3B with Books" : "Please find Compare 3B with GSTR-1 & 2B";

                    // The subject starts with the name from getCompname, which prefers the
                    // business name over the plain name.
                    mailto.Subject = getCompname(sCodeNo) + " : " + mailBody;
                    mailto.Header = "Dear Sir/Madam,";
                    string lmailBody = $" Please Check {sTitle}";
                    mailto.Body = lmailBody;
                    mailto.Footer = "By BrineVik";
                    // The attachment name follows frmno, though the zip entry inside keeps the G1
                    // name for both.
                    if (frmno == "2B")
                        mailto.AddFile(binaryExcel, "Gstr3B_SW_Compr_2B.zip");
                    else
                        mailto.AddFile(binaryExcel, "Gstr3B_SW_Compr_G1.zip");
                    mailto.MailFrom = "BrineVik";
                    // The mailer is stored in Session under "Co_Mail" before Redirect is called,
                    // with the 2B or G1 return page chosen by frmno and filopt added as a query
                    // value.
                    Session.Add("Co_Mail", mailto);
                    if (frmno == "2B")
                        mailto.Redirect("~/BrineVik/Gstr3B_SW_Compr_2B.htm?filopt=" + filopt, "~/BrineVik/Gstr3B_SW_Compr_2B.htm?filopt=" + filopt, -1);
                    else
                        mailto.Redirect("~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + filopt, "~/BrineVik/Gstr3B_SW_Compr_G1.htm?filopt=" + filopt, -1);
                }
            }
        }
    }

    /// <summary>
    /// Draws a continuous line on all four edges of one cell. It is called once for every data
    /// cell, which gives the data rows a full grid.
    /// </summary>
    private void setXlColumsBorders(ref NativeExcel.IWorkbook book, string s, int sheetno)
    {
        book.Worksheets[sheetno].Cells[s].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[s].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[s].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[s].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
    }

    /// <summary>
    /// Gets the client row for the code number and returns its business name when that is not
    /// empty, otherwise its Name column.
    /// </summary>
    private string getCompname(string codeNo)
    {
        EvraNia.Coffice gstco = new EvraNia.Coffice();
        DataRow drcli;
        drcli = gstco.GetClientDetailDro("Name", codeNo);
        string temp = "";
        // ToString on a DBNull value gives "", so a null business name also falls back to Name.
        if (drcli["businessnm"].ToString() != "")
            temp = drcli["businessnm"].ToString();
        else
            temp = drcli["Name"].ToString();
        return temp;
    }
    /// <summary>
    /// Writes one cell. mflag 0 always writes text. Any other mflag writes a number with "#,##0.00"
    /// display when the text parses as a decimal, and writes nothing for blank text. The bold flag
    /// is applied last and works with either path.
    /// </summary>
    private void print_excelValueMultiplesheet(ref NativeExcel.IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string str = printstr;
        decimal num = 0;

        // Text path: the string is stored as is, even when it looks like a number.
        if (mflag == 0)
            book.Worksheets[sheet].Cells[s].Value = str;
        else if (str.Trim() != "")
        {
            try
            {
                // Convert.ToDecimal uses the current culture, the same one CDec used to produce
                // these strings, so they parse back to the same values.
                num = Convert.ToDecimal(str);
                
                book.Worksheets[sheet].Cells[s].Value = num;
                book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
            }
            catch
            {
                // Text that does not parse is still written: a lone "-" becomes an empty cell, and
                // anything else is stored as text with the number format applied.
                if (s.Trim() != "")
                {
                    if (str.Trim() == "-")
                        book.Worksheets[sheet].Cells[s].Value = "";
                    else
                        book.Worksheets[sheet].Cells[s].Value = str;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
        }
        // Bold is set independently of the value, so a Total row cell stays bold even when nothing
        // was written to it.
        if (bold)
            book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }

    /// <summary>
    /// Converts any value to a decimal rounded to two places: the value's string form is parsed,
    /// anything that does not parse (null, DBNull, blank, text) gives 0, and formatting to "0.00"
    /// and converting back does the rounding. Example: "12.346" becomes 12.35.
    /// </summary>
    public decimal CDec(object value)
    {
        decimal num = 0;
        decimal.TryParse(Convert.ToString(value), out num);
        return Convert.ToDecimal(num.ToString("0.00"));
    }
    /// <summary>
    /// Maps the two-digit month codes "01" to "12" to full month names. Anything else, including
    /// "1" without the leading zero, returns "All".
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string temp = "All";
        if (sMonth.ToLower() == "01".ToLower()) temp = "January"; else if (sMonth.ToLower() == "02".ToLower()) temp = "February";
        else if (sMonth.ToLower() == "03".ToLower()) temp = "March"; else if (sMonth.ToLower() == "04".ToLower()) temp = "April";
        else if (sMonth.ToLower() == "05".ToLower()) temp = "May"; else if (sMonth.ToLower() == "06".ToLower()) temp = "June";
        else if (sMonth.ToLower() == "07".ToLower()) temp = "July"; else if (sMonth.ToLower() == "08".ToLower()) temp = "August";
        else if (sMonth.ToLower() == "09".ToLower()) temp = "September"; else if (sMonth.ToLower() == "10".ToLower()) temp = "October";
        else if (sMonth.ToLower() == "11".ToLower()) temp = "November"; else if (sMonth.ToLower() == "12".ToLower()) temp = "December";
        return temp;
    }
    /// <summary>
    /// Maps two-digit month codes to short names; each if is checked separately, and codes outside
    /// "01"–"12" return an empty string.
    /// </summary>
    private string getMonthshortSmall(string sMonth)
    {
        string temp = "";
        if (sMonth.ToLower() == "01".ToLower()) temp = "Jan";
        if (sMonth.ToLower() == "02".ToLower()) temp = "Feb";
        if (sMonth.ToLower() == "03".ToLower()) temp = "Mar";
        if (sMonth.ToLower() == "04".ToLower()) temp = "Apr";
        if (sMonth.ToLower() == "05".ToLower()) temp = "May";
        if (sMonth.ToLower() == "06".ToLower()) temp = "Jun";
        if (sMonth.ToLower() == "07".ToLower()) temp = "Jul";
        if (sMonth.ToLower() == "08".ToLower()) temp = "Augt";
        if (sMonth.ToLower() == "09".ToLower()) temp = "Sep";
        if (sMonth.ToLower() == "10".ToLower()) temp = "Oct";
        if (sMonth.ToLower() == "11".ToLower()) temp = "Nov";
        if (sMonth.ToLower() == "12".ToLower()) temp = "Dec";
        return temp;
    }
    /// <summary>
    /// Month numbers without leading zeros map to three-letter names when GlobalIsoptQtr is 0.
    /// Otherwise "1" to "4" map to quarter labels Qtr-I to Qtr-IV. Any value that is not matched
    /// gives an empty string.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {
        string temp = "";
        if (GlobalIsoptQtr == 0)
        {
            if (sMonth.ToLower() == "1".ToLower()) temp = "Jan";
            if (sMonth.ToLower() == "2".ToLower()) temp = "Feb";
            if (sMonth.ToLower() == "3".ToLower()) temp = "Mar";
            if (sMonth.ToLower() == "4".ToLower()) temp = "Apr";
            if (sMonth.ToLower() == "5".ToLower()) temp = "May";
            if (sMonth.ToLower() == "6".ToLower()) temp = "Jun";
            if (sMonth.ToLower() == "7".ToLower()) temp = "Jul";
            if (sMonth.ToLower() == "8".ToLower()) temp = "Aug";
            if (sMonth.ToLower() == "9".ToLower()) temp = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) temp = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) temp = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) temp = "Dec";
        }
        else
        {
            if (sMonth.ToLower() == "1".ToLower()) temp = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) temp = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) temp = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) temp = "Qtr-IV";
        }
        return temp;
    }
    /// <summary>
    /// Quarters follow the April-start financial year used by the data method, so quarter 1 is
    /// April-June and quarter 4 is January-March; numbers outside 1..4 return an empty string.
    /// </summary>
    private string get_periodQtr(int quarter)
    {
        string temp = "";
        if (quarter == 1) temp = "April-June";
        if (quarter == 2) temp = "July-September";
        if (quarter == 3) temp = "October-December";
        if (quarter == 4) temp = "January-March";
        return temp;
    }

}
