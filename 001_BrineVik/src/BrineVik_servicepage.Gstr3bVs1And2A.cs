/*
 * Serves page requests for GST return data. Most handlers read values from requestParams and the
 * session's GstCodeNo, call a stored procedure through ClsComnFunAll or GSTR9CComman with an
 * action name in a key/value array, and pass a JSON envelope of status and data to writeToEnd. The
 * 2A comparison export fetches four result sets and writes each to its own NativeExcel worksheet,
 * using heading, row and cell helpers that turn column numbers into letters. The Rule 86B export
 * copies a template file, fills it through ExcelLib, returns it as base64 and can prepare a mail.
 * Each handler catches its own errors and puts the message into the response text.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

using GSTREFiling;
using EvraNia;
using EvraNia.CoMailer;
using ImportExportLibrary;

using Newtonsoft.Json;

public partial class BrineVik_servicepage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Returns val as a decimal, or 0 when Convert.ToDecimal throws; for example "12.5" gives 12.5,
    /// while "abc" or DBNull gives 0 because the exception is discarded.
    /// </summary>
    private decimal ConvertDecimalZero_3B(object val)
    {
        var tmpVal = 0.0m;
        try
        {
            tmpVal = Convert.ToDecimal(val);
        }
        catch (Exception ex)
        {
        }
        return tmpVal;
    }
    /// <summary>
    /// Get Date Of Last GST Filling Data From G3BDELDATA
    /// </summary>
    private void GetDateOfLastGstnData_All()
    {
        string jresponse = string.Empty;
        int finYear = 0;
        string codeNo = string.Empty;
        System.Data.DataTable dt = new System.Data.DataTable();
        try
        {
            // The "year" value is passed to FillDataset_Comm together with the DB ID, so it must
            // parse as an integer; otherwise the catch below returns status failed.
            finYear = Convert.ToInt32(requestParams["year"]);
            // The request's codeno is used only when it is non-empty and the session has no
            // GstCodeNo; in every other case the session value wins. If both are missing, ToString
            // on null throws and the response is a failure.
            if (!string.IsNullOrEmpty(requestParams["codeno"]) && Session["GstCodeNo"] == null) { codeNo = requestParams["codeno"]; } else { codeNo = Session["GstCodeNo"].ToString(); }
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] param = { { "action","get_lastgetgstndata" } , {"codeno" , codeNo } };
            DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYear, param);
            // Copy detaches the table from the procedure's DataSet; when no table comes back, dt
            // stays a new, empty DataTable.
            if (ds.Tables.Count > 0) { dt = ds.Tables[0].Copy(); dt.TableName = "tbl_lastgetdate"; }
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Include;
            // A single DataTable serializes to a JSON array of row objects, so data here is an
            // array, whereas the sibling handlers serialize a whole DataSet and produce an object
            // keyed by table name.
            jresponse = JsonConvert.SerializeObject(dt, jsonSerializerSettings);
            jresponse = "{\"status\":\"success\",\"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            // Any failure, including a missing year or code number, reaches the client as status
            // failed with the exception message in data.
            jresponse = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Get List of 3B gettable months from registration date to last month
    /// </summary>
    public void Get_3BGetablePeriodList()
    {
        string jresponse = string.Empty;
        DataSet ds = new DataSet();
        string codeNo = string.Empty;
        int finYear = 0;
        try
        {
            finYear = Convert.ToInt32(requestParams["year"]);
            // Same selection as GetDateOfLastGstnData_All in ternary form: the session code wins
            // whenever it is set, and the request codeno is used only when the session is null and
            // the request value is non-empty.
            codeNo = (string.IsNullOrEmpty(requestParams["codeno"]) || Session["GstCodeNo"] != null) ? Session["GstCodeNo"].ToString() : requestParams["codeno"];
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] param = { { "action", "get_missingdate_regtotillprd" }, { "codeno", codeNo } };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYear, param);
            // Naming the first table fixes the JSON key, giving
            // {"status":"success","data":{"tbl_3BGetablePeriodList":[...]}}.
            if (ds.Tables.Count > 0) ds.Tables[0].TableName = "tbl_3BGetablePeriodList";
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Include;
            jresponse = JsonConvert.SerializeObject(ds, jsonSerializerSettings);
            jresponse = "{\"status\":\"success\",\"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Get List of Return status YearList from Registartation to Last month
    /// </summary>
    public void Get_RetStatusYearList()
    {
        string jresponse = string.Empty;
        DataSet ds = new DataSet();
        string codeNo = string.Empty;
        int finYear = 0;
        try
        {
            finYear = Convert.ToInt32(requestParams["year"]);
            codeNo = (string.IsNullOrEmpty(requestParams["codeno"]) || Session["GstCodeNo"] != null) ? Session["GstCodeNo"].ToString() : requestParams["codeno"];
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] param = { { "action", "get_retstatusyear_regtotillprd" }, { "codeno", codeNo } };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYear, param);
            // The table name becomes the key under data, so the client looks up
            // tbl_retstatustyearList.
            if (ds.Tables.Count > 0) ds.Tables[0].TableName = "tbl_retstatustyearList";
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Include;
            jresponse = JsonConvert.SerializeObject(ds, jsonSerializerSettings);
            jresponse = "{\"status\":\"success\",\"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Writes the consioutrevc flag for the session's code number. It reads "finyear", not "year",
    /// and returns no data on success.
    /// </summary>
    private void saveConsiOutREVC()
    {
        string jresponse = string.Empty;
        int finYearForMdb = 0;
        string outrev = string.Empty;
        try
        {
            finYearForMdb = Convert.ToInt32(requestParams["finyear"]);
            outrev = requestParams["consioutrevc"];
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            // Only the session supplies the code number here, so a request without GstCodeNo in
            // session fails with a NullReferenceException message.
            object[,] param = { { "action", "ins_upd_consioutrevc" }, { "isConsiOutREVC", outrev }, { "codeno", Session["GstCodeNo"].ToString() } };
            CommonFunctions.ExecNonQry_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYearForMdb, param);
            jresponse = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Returns the client's businessnm when that column is non-empty and falls back to Name
    /// otherwise; the Rule 86B mail subject uses it.
    /// </summary>
    private string getCompname(string codeNo)
    {
        Coffice coff = new Coffice();
        DataRow drclients = coff.GetClientDetailDro("Name", codeNo, 0);
        string partyNm = "";
        if (drclients["businessnm"].ToString() != "")
            partyNm = drclients["businessnm"].ToString();
        else
            partyNm = drclients["Name"].ToString();
        return partyNm;
    }
    /// <summary>
    /// Get Comparision of Composition 3B Data With 1 And 2A Data
    /// </summary>
    public void GetG2ADetOfCopm3BWith1And2A()
    {
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeNo = string.Empty;
        string jresponse = string.Empty;
        string periods = string.Empty;
        string invdetsubact = string.Empty;
        string filopt = string.Empty;
        try
        {
            // finyear and period must both be integers, and a period of 0 means the whole
            // financial year.
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            invdetsubact = requestParams["invdettype"];
            codeNo = Session["GstCodeNo"].ToString();
            filopt = requestParams["filopt"];
            // Turns finYear, period and the filing options into a comma-separated month list. For
            // period 0 the year runs April to March, except 2017, which starts in July.
            if (period == 0) { if (finYear == 2017) periods = "7,8,9,10,11,12,1,2,3"; else periods = "4,5,6,7,8,9,10,11,12,1,2,3"; }
            else if (finYear < 2020)
            {
                // Before 2020 a quarterly filer sends the quarter's last month; for example,
                // period 9 gives "7,8,9". A quarterly period that is not a quarter end leaves
                // periods empty, and the fallback below sets the single month.
                if (filopt == "qtrly")
                {
                    if (period == 6) periods = "4,5,6";
                    else if (period == 9) periods = "7,8,9";
                    else if (period == 12) periods = "10,11,12";
                    else if (period == 3) periods = "1,2,3";
                    // In 2017 the quarterly ranges are cut: period 7 stands alone as "7", and
                    // period 9 covers only "8,9".
                    if (finYear == 2017) { if (period == 7) periods = "7"; else if (period == 9) periods = "8,9"; }
                }
                else periods = period.ToString();
            }
            else if (finYear == 2020)
            {
                // In 2020 the April to December months follow filopt as in earlier years, while
                // January to March depend only on Qtr4Opt.
                if (period >= 4 && period <= 12)
                {
                    if (filopt == "qtrly")
                    {
                        if (period == 6) periods = "4,5,6";
                        else if (period == 9) periods = "7,8,9";
                        else if (period == 12) periods = "10,11,12";
                    }
                    else periods = period.ToString();
                }
                else if (period >= 1 && period <= 3)
                {
                    // When Qtr4Opt is "Q", any month from 1 to 3 expands to the whole quarter, so
                    // period 2 gives "1,2,3".
                    if (requestParams["Qtr4Opt"].ToString() == "Q") periods = "1,2,3"; else periods = period.ToString();
                }
            }
            else if (finYear >= 2021)
            {
                // From 2021 each quarter has its own option, and any month inside a quarter marked
                // "Q" expands to that quarter; for example, finYear 2022, period 8 and Qtr2Opt "Q"
                // give "7,8,9", while Qtr2Opt "M" gives "8". Because of short-circuiting, an
                // option is read only when the period falls in its quarter, so options for other
                // quarters may be absent.
                if (period >= 4 && period <= 6 && requestParams["Qtr1Opt"].ToString() == "Q") periods = "4,5,6";
                else if (period >= 7 && period <= 9 && requestParams["Qtr2Opt"].ToString() == "Q") periods = "7,8,9";
                else if (period >= 10 && period <= 12 && requestParams["Qtr3Opt"].ToString() == "Q") periods = "10,11,12";
                else if (period >= 1 && period <= 3 && requestParams["Qtr4Opt"].ToString() == "Q") periods = "1,2,3";
                else periods = period.ToString();
            }
            // Catches every branch that left periods empty, for example finYear 2018, filopt
            // "qtrly" and period 5, which end up as "5".
            if (periods == "") periods = period.ToString();
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            // invdettype is passed as action_sub; GetG2ADetOfCopm3BWith1And2A_data calls the same
            // action with invoice, debitnote, creditnote and isd.
            object[,] param = { { "periods", periods }, { "codeno", codeNo } , {"action_sub", invdetsubact} , {"action","G2A_detls_comp_3b_1_2a" }};
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finYear, param);
            // Only the first returned table is renamed, so the client reads tbl_2adet under data.
            if(ds.Tables.Count >= 1)
                ds.Tables[0].TableName = "tbl_2adet";
            JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings();
            jsonSerializerSettings.Formatting = Formatting.None;
            jsonSerializerSettings.NullValueHandling = NullValueHandling.Include;
            jresponse = JsonConvert.SerializeObject(ds, jsonSerializerSettings);
            jresponse = "{\"status\":\"success\", \"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Splits a 1-based column number into a last-letter index from 1 to 26 and the prefix letters,
    /// returned as "index~prefix". For 28, tmpint is 1 and col becomes 2, giving "2~A". For 52, col
    /// equals 26*2, so the else branch keeps col at 26 and lowers tmpint to 1, giving "26~A".
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string rtn = "";
        int tmpcol = 0;
        if (col <= 26)
            return (col.ToString() + "~" + rtn);
        int tmpint = col / 26;
        tmpcol = (26 * tmpint);
        if (col > tmpcol)
            col = col - tmpcol;
        else
        {
            col = 26;
            tmpint = tmpint - 1;
        }
        // Recursion through Return_excelcol converts the remaining count to letters, which lets
        // columns past ZZ gain a third letter.
        rtn = Return_excelcol(tmpint);
        return (col.ToString() + "~" + rtn);
    }
    /// <summary>
    /// Converts a 1-based column number to its spreadsheet letters by asking
    /// Return_excelcolBeforeadd for the final-letter index and the prefix, then appending the
    /// letter; 28 gives "AB", 52 gives "AZ". A value of 0 or below matches no case and gives an
    /// empty string.
    /// </summary>
    private string Return_excelcol(int col)
    {
        string rtn = "";
        string add1 = "";
        // Element 0 is the last-letter index and element 1 is the prefix already resolved as
        // letters.
        string[] retnxbval = Return_excelcolBeforeadd(col).Split(new char[] { '~' });
        col = Convert.ToInt16(retnxbval[0].ToString());
        add1 = retnxbval[1].ToString();
        switch (col)
        {
            case 1:
                rtn = "A";
                break;
            case 2:
                rtn = "B";
                break;
            case 3:
                rtn = "C";
                break;
            case 4:
                rtn = "D";
                break;
            case 5:
                rtn = "E";
                break;
            case 6:
                rtn = "F";
                break;
            case 7:
                rtn = "G";
                break;
            case 8:
                rtn = "H";
                break;
            case 9:
                rtn = "I";
                break;
            case 10:
                rtn = "J";
                break;
            case 11:
                rtn = "K";
                break;
            case 12:
                rtn = "L";
                break;
            case 13:
                rtn = "M";
                break;
            case 14:
                rtn = "N";
                break;
            case 15:
                rtn = "O";
                break;
            case 16:
                rtn = "P";
                break;
            case 17:
                rtn = "Q";
                break;
            case 18:
                rtn = "R";
                break;
            case 19:
                rtn = "S";
                break;
            case 20:
                rtn = "T";
                break;
            case 21:
                rtn = "U";
                break;
            case 22:
                rtn = "V";
                break;
            case 23:
                rtn = "W";
                break;
            case 24:
                rtn = "X";
                break;
            case 25:
                rtn = "Y";
                break;
            case 26:
                rtn = "Z";
                break;
            case 27:
                rtn = "AA";
                break;
            case 28:
                rtn = "AB";
                break;
            case 29:
                rtn = "AC";
                break;
            case 30:
                rtn = "AD";
                break;
            case 31:
                rtn = "AE";
                break;
            case 32:
                rtn = "AF";
                break;
            case 33:
                rtn = "AG";
                break;
            case 34:
                rtn = "AH";
                break;
            case 35:
                rtn = "AI";
                break;
            case 36:
                rtn = "AJ";
                break;
            case 37:
                rtn = "AK";
                break;
            case 38:
                rtn = "AL";
                break;
            case 39:
                rtn = "AM";
                break;
            case 40:
                rtn = "AN";
                break;
            case 41:
                rtn = "AO";
                break;
            case 42:
                rtn = "AP";
                break;
            case 43:
                rtn = "AQ";
                break;
            case 44:
                rtn = "AR";
                break;
            case 45:
                rtn = "AS";
                break;
            case 46:
                rtn = "AT";
                break;
            case 47:
                rtn = "AU";
                break;
            case 48:
                rtn = "AV";
                break;
            case 49:
                rtn = "AW";
                break;
            case 50:
                rtn = "AX";
                break;
            case 51:
                rtn = "AY";
                break;
            case 52:
                rtn = "AZ";
                break;
            case 53:
                rtn = "BA";
                break;
            case 54:
                rtn = "BB";
                break;
            case 55:
                rtn = "BC";
                break;
            case 56:
                rtn = "BD";
                break;
            case 57:
                rtn = "BE";
                break;
            case 58:
                rtn = "BF";
                break;
            case 59:
                rtn = "BG";
                break;
            case 60:
                rtn = "BH";
                break;
            case 61:
                rtn = "BI";
                break;
            case 62:
                rtn = "BJ";
                break;
            case 63:
                rtn = "BK";
                break;
            case 64:
                rtn = "BL";
                break;
            case 65:
                rtn = "BM";
                break;
            case 66:
                rtn = "BN";
                break;
            case 67:
                rtn = "BO";
                break;
            case 68:
                rtn = "BP";
                break;
            case 69:
                rtn = "BQ";
                break;
            case 70:
                rtn = "BR";
                break;
            case 71:
                rtn = "BS";
                break;
            case 72:
                rtn = "BT";
                break;
            case 73:
                rtn = "BU";
                break;
            case 74:
                rtn = "BV";
                break;
            case 75:
                rtn = "BW";
                break;
            case 76:
                rtn = "BX";
                break;
            case 77:
                rtn = "BY";
                break;
            case 78:
                rtn = "BZ";
                break;
        }
        // The prefix comes first, so "A" plus "B" forms "AB".
        return (add1 + rtn);
    }
    /// <summary>
    /// Writes tilde-separated headings into row rrr from column A and sets each column's width from
    /// the matching entry in sColw. sColw needs at least as many entries as sHead, or indexing colw
    /// throws. The whole heading row is then wrapped, filled with ColHeadingGrid, bordered and
    /// frozen.
    /// </summary>
    private void set_TableHeading2(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, string sHead, string sColw)
    {
        string str = "";
        string colNo = "";
        string[] heads = sHead.Split(new char[] { '~' });
        string[] colw = sColw.Split(new char[] { '~' });
        for (int i = 0; i < heads.Length; i++)
        {
            colNo = Return_excelcol(i + 1) + rrr.ToString();
            str = heads[i].ToString();
            print_excelValueMultiplesheet(ref book, colNo, str, 0, true, sheetno);
            // The width is applied through the column's cell in row 1, whatever row the heading is
            // on.
            colNo = Return_excelcol(i + 1) + "1";
            book.Worksheets[sheetno].Cells[colNo].ColumnWidth = Convert.ToDouble(colw[i]);
        }
        int tenterBy = heads.Length;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, tenterBy].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, tenterBy].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, tenterBy].Borders[(NativeExcel.XlBordersIndex)2].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, tenterBy].Borders[(NativeExcel.XlBordersIndex)3].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, tenterBy].Borders[(NativeExcel.XlBordersIndex)1].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, tenterBy].Borders[(NativeExcel.XlBordersIndex)0].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        // Splitting and freezing at the heading row keeps the headings in view while the data rows
        // scroll.
        book.Worksheets[sheetno].SplitRow = rrr;
        book.Worksheets[sheetno].FreezePanes = true;
    }
    /// <summary>
    /// Writes one row of tilde-separated values at row rrr. The matching sType entry picks the cell
    /// mode: "S" writes text (flag 0), "N" writes a number (flag 1), and any other entry gives flag
    /// 2, which print_excelValueMultiplesheet treats like a number because only 0 means text. sType
    /// needs an entry for every value.
    /// </summary>
    private void set_TableData2(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
    {
        string str = "";
        string cellNo = "";
        string[] heads = sHead.Split(new char[] { '~' });
        string[] types = sType.Split(new char[] { '~' });
        int flag = 0;
        for (int i = 0; i < heads.Length; i++)
        {
            cellNo = Return_excelcol(i + 1) + rrr.ToString();
            str = heads[i].ToString();
            if (types[i] == "N") flag = 1;
            else if (types[i] == "S") flag = 0;
            else flag = 2;
            print_excelValueMultiplesheet(ref book, cellNo, str, flag, bold, sheetno);
        }
    }
    /// <summary>
    /// value + "" turns null into an empty string, so TryParse fails and the result is 0. The
    /// parsed value is rounded to two places by formatting with "0.00" and converting back, so
    /// "12.347" gives 12.35.
    /// </summary>
    public static decimal CDec(object value)
    {
        decimal d = 0;
        decimal.TryParse(value + "", out d);
        return Convert.ToDecimal(d.ToString("0.00"));
    }
    /// <summary>
    /// Adds a worksheet and fills it with one table of 2A lines plus a bold total row. The caller
    /// passes sheet numbers 1 to 4 in the same order the sheets are added, so each Add matches the
    /// index used afterwards.
    /// </summary>
    private void printINvoice_DRCR_Copm3B(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, string sheetname)
    {
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = sheetname;
        string cellNo = "A1";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[cellNo].Value = sheetname.ToUpper();
        book.Worksheets[sheetno].Cells[cellNo].Font.Bold = true;
        int tenterBy = 12;
        int rr = 1;
        // The twelve headings and the twelve widths line up one-to-one with the twelve values and
        // types written for each row below.
        set_TableHeading2(ref book, ref rr, sheetno, "S.no.~GSTIN~Type~CFS~Inv/NoteNo~Date~RC~Taxable Value~IGST~CGST~SGST~CESS", "7~18~5~4~15~10~3~15~15~15~15~15");
        // An empty filter and an empty sort return every row in the table's own order.
        DataRow[] cgst1bDR = dt.Select("", "");
        int curCount = 0;
        string tmp = "";
        decimal s = 0, r = 0, q = 0, p = 0, t = 0;
        for (var i = 0; i < cgst1bDR.Length; i++)
        {
            tmp = cgst1bDR[i]["idt"].ToString();
            // A non-blank idt is reformatted as dd/MM/yyyy. A value that Convert.ToDateTime cannot
            // parse throws out of this method, and the export has no catch around it.
            if (tmp.Trim() != "") tmp = Convert.ToDateTime(tmp).ToString("dd/MM/yyyy");
            ++curCount;
            ++rr;
            // Values are joined with tildes and split again in set_TableData2, so a tilde inside a
            // value would push the later values one column to the right.
            set_TableData2(ref book, ref rr, sheetno, curCount.ToString() + "~" + cgst1bDR[i]["ctin"].ToString()
                + "~" + cgst1bDR[i]["invtype"].ToString()
                + "~" + cgst1bDR[i]["cfs"].ToString()
                + "~" + cgst1bDR[i]["inum"].ToString()
                + "~" + tmp
                + "~" + cgst1bDR[i]["rchrg"].ToString()
                + "~" + cgst1bDR[i]["txval"].ToString()
                + "~" + cgst1bDR[i]["igst"].ToString()
                + "~" + cgst1bDR[i]["cgst"].ToString()
                + "~" + cgst1bDR[i]["sgst"].ToString()
                + "~" + cgst1bDR[i]["cess"].ToString()
                , "S~S~S~S~S~S~S~N~N~N~N~N", false);
            book.Worksheets[sheetno].Range[rr, 1, rr, tenterBy].WrapText = true;
            // Each amount is rounded to two places by CDec before it is added, and non-numeric
            // text counts as 0.
            t += CDec(cgst1bDR[i]["txval"].ToString());
            s += CDec(cgst1bDR[i]["igst"].ToString());
            r += CDec(cgst1bDR[i]["cgst"].ToString());
            q += CDec(cgst1bDR[i]["sgst"].ToString());
            p += CDec(cgst1bDR[i]["cess"].ToString());
        }
        // The total row is written only when there are data rows. In "~~~~Total~~~" the label
        // falls in the fifth column, Inv/NoteNo, and the taxable total falls in the eighth column,
        // under Taxable Value.
        if (cgst1bDR.Length > 0)
        {
            ++rr;
            set_TableData2(ref book, ref rr, sheetno, "~~~~Total~~~"
               + t.ToString("#####0.00")
                + "~" + s.ToString("#####0.00")
               + "~" + r.ToString("#####0.00")
               + "~" + q.ToString("#####0.00")
               + "~" + p.ToString("#####0.00")
               , "S~S~S~S~S~S~S~N~N~N~N~N", true);
        }
    }
    /// <summary>
    /// Get Comparision of Composition 3B Data With 1 And 2A Data Excel Export
    /// </summary>
    public void GetG2ADetOfCopm3BWith1And2A_Exl()
    {
        // The workbook expects four tables, one for each invType in
        // GetG2ADetOfCopm3BWith1And2A_data; indexing Tables[3] throws when fewer come back.
        DataSet g2aDs = GetG2ADetOfCopm3BWith1And2A_data();
        string cname = string.Empty;
        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        printINvoice_DRCR_Copm3B(ref book, 1, g2aDs.Tables[0], "Invoice");
        printINvoice_DRCR_Copm3B(ref book, 2, g2aDs.Tables[1], "Debitnote");
        printINvoice_DRCR_Copm3B(ref book, 3, g2aDs.Tables[2], "Creditnote");
        printINvoice_DRCR_Copm3B(ref book, 4, g2aDs.Tables[3], "ISD");
        System.IO.Stream ms = new System.IO.MemoryStream();
        book.SaveAs(ms, (NativeExcel.XlFileFormat)2);
        byte[] buffer = new byte[ms.Length];
        ms.Position = 0;
        int read = ms.Read(buffer, 0, (int)ms.Length);
        ms.Close();
        string base64 = Convert.ToBase64String(buffer);
        // UtilInstal defaults to "1", which sends the saved workbook as plain base64 text; any
        // other value streams the workbook as an attachment named tmp1.xls.
        string utilInstal = "1";
        if (requestParams["UtilInstal"] != null) utilInstal = requestParams["UtilInstal"].ToString();
        if (utilInstal == "1")
        {
            // Response.End ends the request here, so the download branch below runs only when
            // UtilInstal is not "1".
            Response.Clear();
            Response.Write(base64);
            Response.End();
            return;
        }
        string gstrTmp = "tmp1.xls";
        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
        Response.AddHeader("Content-Disposition", "attachment;filename=" + gstrTmp);
        // The download branch saves the book a second time, straight to the output stream, with
        // the library's default format.
        book.SaveAs(Response.OutputStream);
        Response.End();
    }
    /// <summary>
    /// Writes printstr into cell s on the given sheet. With mflag 0 the text goes in as is.
    /// Otherwise a blank string leaves the cell untouched, numeric text is stored as a decimal
    /// shown with "#,##0.00" (so "1234.5" shows as 1,234.50), and non-numeric text is kept as text,
    /// with a lone "-" turned into an empty value.
    /// </summary>
    private void print_excelValueMultiplesheet(ref NativeExcel.IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
    {
        string prntnum = printstr;
        decimal tovalue = 0;
        if (mflag == 0)
        {
            book.Worksheets[sheet].Cells[s].Value = prntnum;
        }
        else
        {
            if (prntnum.Trim() != "")
            {
                try
                {
                    tovalue = Convert.ToDecimal(prntnum);
                    book.Worksheets[sheet].Cells[s].Value = tovalue;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                catch
                {
                    if (s.Trim() != "")
                    {
                        if (prntnum.Trim() == "-")
                            book.Worksheets[sheet].Cells[s].Value = "";
                        else
                            book.Worksheets[sheet].Cells[s].Value = prntnum;
                        book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                    }
                }
            }
        }
        // Bold is applied in every mode, including a numeric cell left empty.
        if (bold)
            book.Worksheets[sheet].Cells[s].Font.Bold = true;
    }
    /// <summary>
    /// Get Comparision of Composition 3B Data With 1 And 2A Data
    /// </summary>
    public DataSet GetG2ADetOfCopm3BWith1And2A_data()
    {
        // Repeats the period logic of GetG2ADetOfCopm3BWith1And2A, then calls the comparison
        // procedure once for each document type and merges the results into one DataSet named
        // tbl2adet_0 to tbl2adet_3.
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeNo = string.Empty;
        string periods = string.Empty;
        string filopt = string.Empty;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeNo = Session["GstCodeNo"].ToString();
            filopt = requestParams["filopt"];
            if (period == 0) { if (finYear == 2017) periods = "7,8,9,10,11,12,1,2,3"; else periods = "4,5,6,7,8,9,10,11,12,1,2,3"; }
            else if (finYear < 2020)
            {
                if (filopt == "qtrly")
                {
                    if (period == 6) periods = "4,5,6";
                    else if (period == 9) periods = "7,8,9";
                    else if (period == 12) periods = "10,11,12";
                    else if (period == 3) periods = "1,2,3";
                    if (finYear == 2017) { if (period == 7) periods = "7"; else if (period == 9) periods = "8,9"; }
                }
                else periods = period.ToString();
            }
            else if (finYear == 2020)
            {
                if (period >= 4 && period <= 12)
                {
                    if (filopt == "qtrly")
                    {
                        if (period == 6) periods = "4,5,6";
                        else if (period == 9) periods = "7,8,9";
                        else if (period == 12) periods = "10,11,12";
                    }
                    else periods = period.ToString();
                }
                else if (period >= 1 && period <= 3)
                {
                    if (requestParams["Qtr4Opt"].ToString() == "Q") periods = "1,2,3"; else periods = period.ToString();
                }
            }
            else if (finYear >= 2021)
            {
                if (period >= 4 && period <= 6 && requestParams["Qtr1Opt"].ToString() == "Q") periods = "4,5,6";
                else if (period >= 7 && period <= 9 && requestParams["Qtr2Opt"].ToString() == "Q") periods = "7,8,9";
                else if (period >= 10 && period <= 12 && requestParams["Qtr3Opt"].ToString() == "Q") periods = "10,11,12";
                else if (period >= 1 && period <= 3 && requestParams["Qtr4Opt"].ToString() == "Q") periods = "1,2,3";
                else periods = period.ToString();
            }
            // An empty periods value falls back to the single requested month, as in the JSON
            // handler.
            if (periods == "") periods = period.ToString();
            string[] invType = { "invoice", "debitnote", "creditnote", "isd" };
            int count = 0;
            DataSet dsTmp = new DataSet();
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            foreach (var k in invType)
            {
                object[,] param = { { "periods", periods }, { "codeno", codeNo }, { "action_sub", k }, { "action", "G2A_detls_comp_3b_1_2a" } };
                dsTmp = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finYear, param);
                // Each new table is renamed straight after the merge. Merge matches tables by
                // name, so a later result sharing an existing table's name would be folded into
                // that table instead of being added as a new one.
                ds.Merge(dsTmp);
                if (ds.Tables.Count > count)
                    ds.Tables[count].TableName = "tbl2adet_" + count;
                count++;
            }
        }
        catch (Exception ex)
        {
        }
        // On any exception the catch discards the error, and the DataSet is returned with whatever
        // tables were merged before the failure.
        return ds;
    }
    /// <summary>
    /// Get Total Record Count in Table Comm
    /// </summary>
    public void GetTotalRecordInTable_Comm()
    {
        string jResp = string.Empty;
        string CodeNo = string.Empty;
        int finYear = 0;
        string period = string.Empty;
        string tableName = string.Empty;
        string extraFieldWithVal = string.Empty;
        Object cnt = 0;
        try
        {
            CodeNo = Session["GstCodeNo"].ToString();
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = requestParams["period"];
            tableName = requestParams["tablenm"];
            extraFieldWithVal = requestParams["extrafieldwithval"];
            // The table name may contain only letters, digits and underscores, since it is placed
            // directly into the query text.
            if (tableName == null || !Regex.IsMatch(tableName, "^[A-Za-z0-9_]+$")) throw new ArgumentException("Invalid table name");
            string qr = "select count(codeno) from dbo." +
                tableName + " where codeno='" + CodeNo.Replace("'", "''") + "'";
            // Convert.ToInt32 makes the period a plain integer in the query; non-numeric text
            // throws before any query runs.
            if (!IsNullUndefinedEmpty(period)) qr += " and period=" + Convert.ToInt32(period);
            // Each condition must be a column name, a comparison operator and either a
            // single-quoted string without inner quotes or a number that may be negative and
            // decimal. Conditions may be joined only by "and", in any case, so "rtype='B2B' and
            // amt>=10.5" passes and "a=1 or b=2" is rejected.
            string cond = @"\s*[A-Za-z0-9_]+\s*(=|<>|!=|<=|>=|<|>)\s*('[^']*'|-?[0-9]+(\.[0-9]+)?)\s*";
            if (!IsNullUndefinedEmpty(extraFieldWithVal) && !Regex.IsMatch(extraFieldWithVal, "^" + cond + "(and" + cond + ")*$", RegexOptions.IgnoreCase)) throw new ArgumentException("Invalid filter");
            if (!IsNullUndefinedEmpty(extraFieldWithVal)) qr += " and " + extraFieldWithVal;
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            cnt = CommonFunctions.ExecSclrQryTex_Comm(qr, GSTExtLib.DB.ID, finYear);
            // The scalar is written unquoted, for example {"status":"success","data":42}.
            jResp = "{\"status\":\"success\",\"data\":" + cnt + "}";
        }
        catch (Exception ex)
        {
            // The catch also sets status to success, so a client can tell a failure only because
            // data is a string message rather than a number.
            jResp = "{\"status\":\"success\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jResp);
    }
    /// <summary>
    /// Treats null, "", and the literal strings "undefined" and "null" as missing. The comparison
    /// is exact and case-sensitive, and whitespace is not trimmed.
    /// </summary>
    private bool IsNullUndefinedEmpty(string val)
    {
        bool isNullUndefinedEmpty = false;
        if (val == null || val == "" || val == "undefined" || val == "null") isNullUndefinedEmpty = true;
        return isNullUndefinedEmpty;
    }
    /// <summary>
    /// Get Auto Cal Total Row Data For 2A GSTR3BREPORTS
    /// </summary>
    private void Get2AAutoCalTotalRowData()
    {
        string jresponse = "";
        try
        {
            string codeNo = Session["GstCodeNo"].ToString();
            // This handler reads "finYear" where others read "finyear"; the year and period must
            // parse as integers.
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            int period = Convert.ToInt32(requestParams["period"]);
            // The variable is typed as ClsComnFunAll but holds a GSTR9CComman, so any members that
            // GSTR9CComman overrides run in its version.
            ClsComnFunAll cfa = new GSTR9CComman();
            object[,] param = {
                        { "codeno", codeNo },
                        {"period", period },
                        { "action", "get_2A_autocaltotrowdata" }
                    };
            DataSet resDataSet = cfa.FillDataset_Comm("usp_gst_g3breports_comm", GSTExtLib.DB.ID, finYear, param);
            // GetJson_Comm builds the data JSON here instead of Newtonsoft with explicit settings.
            jresponse = cfa.GetJson_Comm(resDataSet);
            jresponse = "{\"status\":\"success\",\"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// Get Periods from Registration To Last Tax Period In GSTR3BREPORTS
    /// </summary>
    private void GetPeriodsFromRegToTillDate()
    {
        string jresponse = "";
        try
        {
            string codeNo = Session["GstCodeNo"].ToString();
            int finYear = Convert.ToInt32(requestParams["finYear"]);
            ClsComnFunAll cfa = new GSTR9CComman();
            object[,] param = {
                        { "codeno", codeNo },
                        { "action", "get_regtotill_missingperiods" }
                    };
            // Calls the same procedure as the 3B period handlers but with the
            // get_regtotill_missingperiods action, and it takes the code number only from the
            // session.
            DataSet resDataSet = cfa.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYear, param);
            jresponse = cfa.GetJson_Comm(resDataSet);
            jresponse = "{\"status\":\"success\",\"data\":" + jresponse + "}";
        }
        catch (Exception ex)
        {
            jresponse = "{\"status\":\"failed\",\"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(jresponse);
    }
    /// <summary>
    /// The one-argument overload exports the standard Rule 86B report, passing false for is86B_de.
    /// </summary>
    public void ExlXport_rule86B(bool mailflag) => ExlXport_rule86B(mailflag, false);
    /// <summary>
    /// Export Rule86B UI to Excel Report
    /// </summary>
    /// <param name="is86B_de">is Rule86BDe</param>
    public void ExlXport_rule86B(bool mailflag, bool is86B_de)
    {
        string jresponse = string.Empty;
        DataSet ds = new DataSet();
        string filename = "Gstr3B_Full_Year.xls";
        string oldname = string.Empty;
        string newname = string.Empty;
        string partyName = string.Empty;
        string haedTxtNm = string.Empty;
        byte[] fileBytes = null;
        int finyear = 0;
        int period = 0;
        string codeNo = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeNo = Session["GstCodeNo"].ToString();
            filename = "Gstr3B_Full_Year.xls";
            // Creates the working folder on first use so the template copy below has a place to
            // go.
            if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles"))) Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));
            filename = "ReportofRule-86B.xls";
            newname = "Rule86B.xls";
            // is86B_de switches both the template and the working-copy name to the _de variant.
            if (is86B_de)
            {
                filename = "ReportofRule-86B_de.xls";
                newname = "Rule86B_de.xls";
            }
            oldname = Server.MapPath(@"~/BrineVik/Format/" + filename);
            // A GUID prefix gives each request its own working copy, so concurrent exports do not
            // write into the same file.
            newname = Server.MapPath("~/BrineVik/excelFiles/" + Guid.NewGuid().ToString("N") + "_" + newname);
            if (File.Exists(newname))
            {
                File.SetAttributes(newname, FileAttributes.Normal);
                File.Delete(newname);
            }
            // Copying the template leaves the format file unchanged; all filling happens on the
            // copy.
            File.Copy(oldname, newname, true);
            ExcelLib exl = new ExcelLib();
            ClsComnFunAll commFun = new GSTR9CComman();
            partyName = commFun.GetPrintablePartyName(codeNo, finyear);
            // Builds the year heading; for example, finyear 2023 gives "F.Y. : 2023-2024".
            haedTxtNm = "F.Y. : " + finyear + "-" + (finyear + 1);
            DataTable tmpdt = new DataTable();
            tmpdt.Columns.Add("pdet", typeof(string));
            DataRow tmpdr = tmpdt.NewRow();
            tmpdr["pdet"] = partyName;
            tmpdt.Rows.Add(tmpdr);
            // A single-cell table carries the party name into the sheet at the position given by
            // the last two arguments; the year heading and the report data follow the same
            // pattern.
            exl.FillTableInExcel(newname, tmpdt, "Sheet1", 2, 1);
            // Clear removes the row but keeps the pdet column, so the table can carry the second
            // heading.
            tmpdt.Clear();
            tmpdr = tmpdt.NewRow();
            tmpdr["pdet"] = haedTxtNm;
            tmpdt.Rows.Add(tmpdr);
            exl.FillTableInExcel(newname, tmpdt, "Sheet1", 1, 1);
            ds = Get_rule86B(codeNo, finyear);
            // The first table from Get_rule86B is written below the two heading cells.
            exl.FillTableInExcel(newname, ds.Tables[0], "Sheet1", 4, 2);
            fileBytes = File.ReadAllBytes(newname);
            string base64 = Convert.ToBase64String(fileBytes);
            // The success response is raw base64 text, not a JSON envelope, and a failure is the
            // text "failed=" followed by the message.
            jresponse = base64;
            //send mail if required
            if (mailflag)
            {
                // The mail is stored in Session["Co_Mail"] before Redirect so that it is available
                // under that key after the redirect.
                MailUtil mailObj = new MailUtil(Session["GstCodeNo"].ToString());
                mailObj.Subject = getCompname(codeNo) + " : Please find Rule86B Full Year";
                mailObj.Header = "Dear Sir/Madam,";
                string fileNm = " Determination of Applicability and Short Payment under Rule 86B Full Year for " + finyear;
                fileBytes = File.ReadAllBytes(newname);
                mailObj.Body = fileNm;
                mailObj.Footer = "By BrineVik";
                mailObj.AddFile(fileBytes, filename);
                mailObj.MailFrom = "BrineVik";
                Session["Co_Mail"] = mailObj;
                mailObj.Redirect("~/BrineVik/Gstr3breports.htm", "~/BrineVik/Gstr3breports.htm", -1, "");
            }
            // The working copy is removed once its bytes have been read for the response and any
            // mail.
            if (File.Exists(newname)) File.Delete(newname);
        }
        catch (Exception ex)
        {
            jresponse = "failed=" + ex.Message;
        }
        writeToEnd(jresponse);
    }
}
