/*
 * Builds GST reconciliation workbooks with NativeExcel from datasets returned by the page's
 * reconciliation queries, then hands the finished file to the browser or to a mail helper.
 * print_GSTR_4A_RetrunStatus creates the workbook and calls print_GSTR_4A_Recon_ReturnStatus
 * twice, first for "invoice" and then for "note", so each call adds the sheet whose number it is
 * given. The detail-note writer fills one sheet per call in the same way. All the sheet writers
 * read query parameters such as year, period and filter, and they share page members for colours,
 * the client code and cell output. The small helpers turn stored codes (month numbers, state
 * codes, note types, flags, match levels) into display text, and give an empty string when nothing
 * matches, except getYesNo, which returns its input.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using NativeExcel;
using System.Web.Services;
using EvraNia;
using System.Drawing;
using GstReporting;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    #region GSTR-4A Rconciliation Hsn Wise

 

    /// <summary>
    /// Writes one supplier-wise return filing status sheet named after type. It starts with two
    /// merged title rows. Then, for each supplier, it writes a name row, a GSTIN row, a
    /// Month/Filing header and one row per GSTN-sourced period. The sheet is added and then
    /// addressed by sheetno, so the caller must pass numbers in the order the sheets are added.
    /// </summary>
    private void print_GSTR_4A_Recon_ReturnStatus(ref IWorkbook book, Int32 sheetno, String type)
    {
        Color hdncolor = System.Drawing.ColorTranslator.FromHtml("#fff2cc");
        Color DetailGridColor = System.Drawing.ColorTranslator.FromHtml("#e2efda");
        // year is the first year of the financial year. FYYear is used for periods 13 to 15, which
        // fall in the following calendar year.
        Int32 year = Int32.Parse(queryParams["year"]);
        Int32 FYYear = year + 1;
        Int32 month = Int32.Parse(queryParams["period"]);
        DataSet ds = Reconciliation_SummaryPartyWiseAllPeriod(type);
        string str = "";
        string filtlbl = "GSTR-4A RETURN FILED STATUS";
        String filter_type = "";
        // Filter codes map to labels as 1 Partly Matched, 2 Matched, 3 Not in GSTR-4A, 4 Not in
        // Records and 5 UnMatched. Any other code leaves the title without a suffix, and a missing
        // or non-numeric filter makes Int32.Parse throw.
        if (Int32.Parse(queryParams["filter"]) == 1)
            filter_type = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2)
            filter_type = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5)
            filter_type = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3)
            filter_type = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4)
            filter_type = "Not in Records";
        if (filter_type.Trim() != "")
            filtlbl = filtlbl + " (" + filter_type + ")";
        // ColIndex is the last column of this two-column layout, so the title rows merge across A
        // to B.
        Int32 ColIndex = 2;



        book.Worksheets.Add();
        string Cell_val = "A1";
 
        EvraNia.Coffice co = new Coffice();
        // The Name value of the client row is the first title line, followed by the financial
        // year; year Y gives "F.Y.:Y-Y+1".
        DataRow ClientRow = co.GetClientDetailDro("Name", sCodeNo, 0);


        string Name = ClientRow["Name"].ToString();
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        Name = Name + " (" + fy + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[Cell_val].Value = Name;
        book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, ColIndex].Merge();
        book.Worksheets[sheetno].Range[1, 1, 1, ColIndex].HorizontalAlignment = XlHAlign.xlHAlignCenter;



        Cell_val = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[Cell_val].Value = filtlbl;
        book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;

        // fix is the running row cursor. Every block below writes at fix and then advances it, so
        // rows never overlap.
        Int32 fix = 2;
        book.Worksheets[sheetno].Range[fix, 1, fix, ColIndex].Merge();
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        fix++;

        // Column A holds the long title, supplier and month text, and column B only the short
        // filing value.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(70);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(10);
     


        // Distinct ctin and cname pairs drive the outer loop, so a supplier appears once for each
        // distinct name recorded against its GSTIN.
        DataTable dtctin = ds.Tables[0].DefaultView.ToTable(true, new string[] { "ctin", "cname" });

        int j = 0;
        int i = 0;
        System.Data.DataRow[] dr = null;
        j = 0;


        string smonth = "";
        string period_det = "";
        String invnum = "",invdate="";
        i = 0;
        for (i = 0; i < dtctin.Rows.Count; i++)
        {
            // Inside this loop invnum holds the GSTIN and invdate the supplier name.
            invnum = dtctin.Rows[i]["ctin"].ToString(); ;
            invdate = dtctin.Rows[i]["cname"].ToString();


            // Only rows whose source is 'gstn' are listed. A supplier without such rows gets no
            // block at all, not even its heading.
            dr = ds.Tables[0].Select("ctin = '" + invnum + "' and source = 'gstn'", "");
            if (dr.Length > 0)
            {

                Cell_val = "A" + fix.ToString();
                book.Worksheets[sheetno].Cells[Cell_val].Value = "Supplier Name: " + invdate;
                book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;
                book.Worksheets[sheetno].Cells[Cell_val].Font.Color = Color.White;
                // The supplier name and GSTIN rows use bold white text on ColHeading, so each
                // supplier block stands apart from its month rows.
                book.Worksheets[sheetno].Cells[Cell_val].Interior.Color = ColHeading;
                fix++;

                Cell_val = "A" + fix.ToString();
                book.Worksheets[sheetno].Cells[Cell_val].Value = "GSTIN:- " + invnum;
                book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;
                book.Worksheets[sheetno].Cells[Cell_val].Font.Color = Color.White;
                book.Worksheets[sheetno].Cells[Cell_val].Interior.Color = ColHeading;
                fix++;

                Cell_val = "A" + fix.ToString(); ;
                book.Worksheets[sheetno].Cells[Cell_val].Value = "Month";
                book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;

                Cell_val = "B" + fix.ToString();
                book.Worksheets[sheetno].Cells[Cell_val].Value = "Filing";
                book.Worksheets[sheetno].Cells[Cell_val].Font.Bold = true;



                // The header row gets the grid colour and a continuous border on each side across
                // both columns.
                book.Worksheets[sheetno].Range[fix, 1, fix, ColIndex].Interior.Color = ColHeadingGrid;
                book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

                // After the header, the cursor moves to the first period row of this supplier.
                fix++;







                for (j = 0; j < dr.Length; j++)
                {

                    int pd = 0;
                    // Periods are stored as numbers. Values 1 to 12 are padded to two digits, and
                    // 13, 14 and 15 are folded back to January, February and March of FYYear. For
                    // year Y, period 4 prints "Apr,Y" and period 14 prints "Feb,Y+1". A
                    // non-numeric period makes Convert.ToInt16 throw, and a number above 15 has no
                    // month name, so only the comma and year are printed.
                    pd = Convert.ToInt16(dr[j]["period"].ToString());
                    smonth = pd < 10 ? "0" + pd.ToString() : pd.ToString();
                    if (pd == 13)
                        smonth = "01";
                    if (pd == 14)
                        smonth = "02";
                    if (pd == 15)
                        smonth = "03";
                    if (pd < 13)
                        period_det = getMonthshortSmall(smonth) + "," + year.ToString();
                    else
                        period_det = getMonthshortSmall(smonth) + "," + FYYear.ToString();

                    Cell_val = "A" + fix.ToString();
                    book.Worksheets[sheetno].Cells[Cell_val].Value = period_det;

                    Cell_val = "B" + fix.ToString();
                    // The filed value goes through the shared cell writer with flag 0, the flag
                    // this file uses for text columns; amount columns pass 1.
                    str = dr[j]["filed"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val, str, 0, false, sheetno);
                   
                    fix++;
                }


            }




        }

    }

    #endregion GSTR-4A_Rconciliation Hsn Wise 
    /// <summary>
    /// Maps a two-digit month string from "01" to "12" to its full name. "1" without a leading
    /// zero, or any other value, returns an empty string, and a null argument throws on ToLower.
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string month = "";
        if (sMonth.ToLower() == "01".ToLower()) month = "January";
        if (sMonth.ToLower() == "02".ToLower()) month = "February";
        if (sMonth.ToLower() == "03".ToLower()) month = "March";
        if (sMonth.ToLower() == "04".ToLower()) month = "April";
        if (sMonth.ToLower() == "05".ToLower()) month = "May";
        if (sMonth.ToLower() == "06".ToLower()) month = "June";
        if (sMonth.ToLower() == "07".ToLower()) month = "July";
        if (sMonth.ToLower() == "08".ToLower()) month = "August";
        if (sMonth.ToLower() == "09".ToLower()) month = "September";
        if (sMonth.ToLower() == "10".ToLower()) month = "October";
        if (sMonth.ToLower() == "11".ToLower()) month = "November";
        if (sMonth.ToLower() == "12".ToLower()) month = "December";
        return month;
    }
    /// <summary>
    /// Uses the same mapping as getMonthshort but returns the short names used on the filing status
    /// rows. Unmatched input gives an empty string, which leaves period_det as just ",year".
    /// </summary>
    private string getMonthshortSmall(string sMonth)
    {
        string month = "";
        if (sMonth.ToLower() == "01".ToLower()) month = "Jan";
        if (sMonth.ToLower() == "02".ToLower()) month = "Feb";
        if (sMonth.ToLower() == "03".ToLower()) month = "Mar";
        if (sMonth.ToLower() == "04".ToLower()) month = "Apr";
        if (sMonth.ToLower() == "05".ToLower()) month = "May";
        if (sMonth.ToLower() == "06".ToLower()) month = "Jun";
        if (sMonth.ToLower() == "07".ToLower()) month = "Jul";
        if (sMonth.ToLower() == "08".ToLower()) month = "Augt";
        if (sMonth.ToLower() == "09".ToLower()) month = "Sep";
        if (sMonth.ToLower() == "10".ToLower()) month = "Oct";
        if (sMonth.ToLower() == "11".ToLower()) month = "Nov";
        if (sMonth.ToLower() == "12".ToLower()) month = "Dec";
        return month;
    }
    /// <summary>
    /// Looks up the state name for a state code by reloading and title-casing the full state list
    /// on every call, then filtering on statecodenum. It returns the trimmed name of the first
    /// match, or an empty string when the code is unknown or blank.
    /// </summary>
    private string gststatenamebygstcode(string statecode)
    {

        DataTable dt = new DataTable();
        dt = GetStateList();
        String ret = "";
        DataRow[] tmpdr = null;
        tmpdr = dt.Select("statecodenum='" + statecode + "'", "");
        if (tmpdr.Length > 0)
            ret = tmpdr[0]["Statename"].ToString().Trim();


        return ret;
    }
    /// <summary>
    /// Note types "C" and "D", in either case, become Credit and Debit; anything else becomes an
    /// empty string.
    /// </summary>
    private string GetDebitCredit(string ntty)
    {
        string strNtty = "";
        if (ntty.ToUpper() == "C")
            strNtty = "Credit";
        if (ntty.ToUpper() == "D")
            strNtty = "Debit";

        return strNtty;
    }
    /// <summary>
    /// Y and N, in either case, become Yes and No. Unlike the other helpers, any other value is
    /// returned unchanged rather than emptied.
    /// </summary>
    private string getYesNo(string Rr)
    {
        string strRr = Rr;
        if (Rr.ToUpper() == "N")
            strRr = "No";
        if (Rr.ToUpper() == "Y")
            strRr = "Yes";

        return strRr;
    }

    /// <summary>
    /// The matchlevel_desc text is checked first: modify, ok and new map to their labels whatever
    /// the counts are. Only when it matches none of these do the GSTN and software record counts
    /// decide. No GSTN rows but some software rows gives "Not in 4A", or "Not in GSTR1" when
    /// supply_type is "out". GSTN rows with no software rows gives "Not in Rec". When both counts
    /// are zero, or both are positive, the result is empty; ("", 0, 3) with supply_type "out"
    /// returns "Not in GSTR1".
    /// </summary>
    private string GetStatusF(string matchlevel_desc, int gstnlen, int softlen)
    {

        string status = "";
        if (matchlevel_desc.ToLower() == "modify")
            status = "Partly Mat";
        else if (matchlevel_desc.ToLower() == "ok")
            status = "Matched";
        else if (matchlevel_desc.ToLower() == "new")
            status = "Not in Rec";
        else if (gstnlen == 0 && softlen > 0)
        {
            status = "Not in 4A";
            if (supply_type == "out")
                status = "Not in GSTR1";
        }
        else if (gstnlen > 0 && softlen == 0)
            status = "Not in Rec";


        return status;
    }

    /// <summary>
    /// Translates a match level code into the fields that matched. The comparison is exact and
    /// case-sensitive, so "1A" is recognised but "1" or "1a" give an empty string.
    /// </summary>
    private string fnMatchLevelText(string matchlevel)
    {
        string mtext = "";

        if (matchlevel == "D")
            mtext = "All Matched";
        if (matchlevel == "1A")
            mtext = "Inv No, Taxable Value & Tax";
        if (matchlevel == "2")
            mtext = "Inv Date, Taxable value & Tax";
        if (matchlevel == "3")
            mtext = "Taxable value & Tax";
        if (matchlevel == "4")
            mtext = "Tax";
        if (matchlevel == "5")
            mtext = "Taxable Value";
        if (matchlevel == "6")
            mtext = "Invoice Number";

        return mtext;
    }

    #region "RecondiliationCOde"


    /// <summary>
    /// Copies the first table of the GST state list so the source DataSet is left untouched, then
    /// rewrites StateName in title case. Each name is lowercased first because TextInfo.ToTitleCase
    /// leaves words that are wholly upper case as they are; "TAMIL NADU" becomes "tamil nadu" and
    /// then "Tamil Nadu". The fixed en-US culture keeps the casing independent of the server
    /// culture.
    /// </summary>
    DataTable GetStateList()
    {

        System.Globalization.TextInfo myTI = new System.Globalization.CultureInfo("en-US", false).TextInfo;
        GstComFun funGst = new GstComFun();
        DataTable dtStates = funGst.GetGstStateList().Tables[0].Copy();
        // AcceptChanges before and after the rewrite leaves the returned rows in the Unchanged
        // state, so callers see no pending edits.
        dtStates.AcceptChanges();
        foreach (DataRow dtrow in dtStates.Rows)
            dtrow["StateName"] = myTI.ToTitleCase(dtrow["StateName"].ToString().ToLower());

        dtStates.AcceptChanges();
        return dtStates;

    }

    #endregion


    #region "getMonthFirstThree"

    /// <summary>
    /// When GlobalIsoptQtr is 0, plain month numbers "1" to "12" become short month names, and
    /// codes 21 to 24 become three-month ranges in financial-year order. Otherwise "1" to "4"
    /// become quarter labels. Leading zeros are not accepted, so "04" gives an empty string in
    /// either mode.
    /// </summary>
    private string getMonthshortFirstThree(string sMonth)
    {
        string month = "";
        if (GlobalIsoptQtr == 0)
        {

            if (sMonth.ToLower() == "1".ToLower()) month = "Jan";
            if (sMonth.ToLower() == "2".ToLower()) month = "Feb";
            if (sMonth.ToLower() == "3".ToLower()) month = "Mar";
            if (sMonth.ToLower() == "4".ToLower()) month = "Apr";
            if (sMonth.ToLower() == "5".ToLower()) month = "May";
            if (sMonth.ToLower() == "6".ToLower()) month = "Jun";
            if (sMonth.ToLower() == "7".ToLower()) month = "Jul";
            if (sMonth.ToLower() == "8".ToLower()) month = "Aug";
            if (sMonth.ToLower() == "9".ToLower()) month = "Sep";
            if (sMonth.ToLower() == "10".ToLower()) month = "Oct";
            if (sMonth.ToLower() == "11".ToLower()) month = "Nov";
            if (sMonth.ToLower() == "12".ToLower()) month = "Dec";

            if (sMonth.ToLower() == "21".ToLower()) month = "Apr-Jun";
            if (sMonth.ToLower() == "22".ToLower()) month = "Jul-Sep";
            if (sMonth.ToLower() == "23".ToLower()) month = "Oct-Dec";
            if (sMonth.ToLower() == "24".ToLower()) month = "Jan-Mar";
        }
        else
        {
            if (sMonth.ToLower() == "1".ToLower()) month = "Qtr-I";
            if (sMonth.ToLower() == "2".ToLower()) month = "Qtr-II";
            if (sMonth.ToLower() == "3".ToLower()) month = "Qtr-III";
            if (sMonth.ToLower() == "4".ToLower()) month = "Qtr-IV";
        }
        return month;
    }
    #endregion


    #region "getQtr"
    /// <summary>
    /// Quarters are numbered in financial-year order starting from April, so quarter 4 is
    /// January-March; any other number returns an empty string.
    /// </summary>
    string get_periodQtr(int quarter)
    {
        string qtr_period_display = "";

        if (quarter == 1)
            qtr_period_display = "April-June";
        if (quarter == 2)
            qtr_period_display = "July-September";
        if (quarter == 3)
            qtr_period_display = "October-December";
        if (quarter == 4)
            qtr_period_display = "January-March";


        return qtr_period_display;
    }
    #endregion

    /// <summary>
    /// Builds the two-sheet return status workbook and delivers it. The title text and financial
    /// year built first are used only in the mail body. With WithMail false the file goes to the
    /// browser; otherwise it is zipped and passed to the mail helper.
    /// </summary>
    private void print_GSTR_4A_RetrunStatus()
    {
        bool WithMail = false;

        Int32 year = Int32.Parse(queryParams["year"]);
        Int32 month = Int32.Parse(queryParams["period"]);
        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
     
        string filtlbl = "GSTR Return Status ";
        String filter_type = "";
        if (Int32.Parse(queryParams["filter"]) == 1)
            filter_type = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2)
            filter_type = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5)
            filter_type = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3)
            filter_type = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4)
            filter_type = "Not in Records";
        if (filter_type.Trim() != "")
            filtlbl = filtlbl + " (" + filter_type + ")";

        // Month 0 means all months; any other value is turned into a month name by
        // clspcommon.Return_MonName.
        if (month != 0)
        {
            clspcommon cmn = new clspcommon();
            filtlbl = filtlbl + "  Month : " + cmn.Return_MonName(month);
        }
        else
            filtlbl += "  Month : All"; ;
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
       

        if (book != null)
        {
            // Sheet numbers 1 and 2 follow the order in which the sheets are added, and the type
            // text also becomes each sheet's name.
            print_GSTR_4A_Recon_ReturnStatus(ref book, 1, "invoice");
            print_GSTR_4A_Recon_ReturnStatus(ref book, 2, "note");

            System.IO.Stream stream;
            byte[] datastream1;
            string redirect;
            string redirectpath;
            if (!WithMail)
            {


                stream = new System.IO.MemoryStream();

                // xlExcel8 saves the legacy .xls format, which matches the .xls names used for the
                // download and the zip entry.
                book.SaveAs(stream, XlFileFormat.xlExcel8);


                // The MemoryStream is copied into a byte array sized to its length, and reading
                // from position 0 gets the whole file in one Read.
                datastream1 = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(datastream1, 0, (int)stream.Length);
                stream.Close();
                redirect = "GSTR4A_Reconciliation_Partywise.htm";
                // The bytes are kept as Base64 in the hidden field for client script and raw in
                // session under ExcelExcel, with sFilename and sXLVal set beside them.
                hdnExcelData.Value = Convert.ToBase64String(datastream1);

                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = datastream1;

                // When UtilInstal is "1", the page only registers a SaveOpenExcel function. That
                // function passes the Base64 workbook to objCOUtil.PreviewExcel, clears the hidden
                // field and then navigates to the redirect page.
                if (UtilInstal == "1")
                {
                    string Script = "function SaveOpenExcel() { objCOUtil.PreviewExcel(document.getElementById('" + hdnExcelData.ClientID + "').value); document.getElementById('" + hdnExcelData.ClientID + "').value = ''; window.location.href='" + redirect + "';}";
                    Page.ClientScript.RegisterStartupScript(GetType(), "Script1", Script, true);
                }
                else
                {
                    // Otherwise the workbook is written again, straight to the response, as an
                    // attachment named tmp1.xls. Response.End stops the page there, so nothing
                    // after it runs for this request.
                    redirectpath = "tmp1.xls";
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";

                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + redirectpath);
                    book.SaveAs(Response.OutputStream);
                    Response.End();
                }
            }
            else
            {


                #region Zip Option

                // Server.MapPath resolves the application folder to a physical path, and the N
                // format gives a GUID of 32 hex digits without hyphens.
                string tempPath = Server.MapPath("~/BrineVik");
                string combPath = System.IO.Path.Combine(tempPath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");

                // Each run writes its zip to a path of its own, removed after it is read back.
                if (System.IO.File.Exists(combPath))
                    System.IO.File.Delete(combPath);
                stream = new System.IO.MemoryStream();

                book.SaveAs(stream, XlFileFormat.xlExcel8);


                byte[] newfiledata = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(newfiledata, 0, (int)stream.Length);
                stream.Close();


                // StreamUtils.Copy uses this 4 KB buffer to move the .xls bytes into the zip
                // entry.
                byte[] buffer = new byte[4096];

                System.IO.MemoryStream msOutput = new System.IO.MemoryStream();


                ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(msOutput);
                oZipStream.SetLevel(9); //9 = Maximum compression



                System.IO.MemoryStream msinput = new System.IO.MemoryStream(newfiledata);
                msinput.Position = 0;

                // The archive holds a single entry, GSTR_4A_PARTYWISE.xls. CloseEntry ends it, and
                // Finish writes the zip directory while leaving msOutput open for reading.
                oZipStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(msinput, oZipStream, buffer);

                oZipStream.CloseEntry();
                oZipStream.Finish();



                // GetBuffer returns the whole internal array, including unused capacity. Trimming
                // Capacity to Length first makes the returned array exactly the zip bytes.
                msOutput.Capacity = (int)msOutput.Length;
                msOutput.Position = 0;
                byte[] b_output = msOutput.GetBuffer();

                // After the round trip through the file, newfiledata holds the zip, not the .xls.
                System.IO.File.WriteAllBytes(combPath, b_output);
                newfiledata = System.IO.File.ReadAllBytes(combPath);
                System.IO.File.Delete(combPath);

                #endregion Zip Option

                // The mail helper gets a subject, greeting, a body with the filter title and
                // financial year, a footer and the zip attachment, and is stored in session under
                // Co_Mail. Its Redirect is then called with the same page for both path arguments.
                EvraNia.CoMailer.MailUtil mutl = new EvraNia.CoMailer.MailUtil(this.sCodeNo);
                mutl.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                mutl.Header = "Dear Sir/Madam,";
                string strbody = " Please Check " + filtlbl + " " + fy;
                mutl.Body = strbody;
                mutl.Footer = "By BrineVik";

                mutl.AddFile(newfiledata, "GSTR4A_ReconciliationSummaryPartywise.zip");
                mutl.MailFrom = "BrineVik";
                Session["Co_Mail"] = mutl;
                mutl.Redirect("~/BrineVik" + "/GSTR1/" + "GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik" + "/GSTR1/" + "GSTR4A_Reconciliation_Partywise.htm", -1, "");



            }
        }
    }

    /// <summary>
    /// Writes one record-wise sheet for a single party, named after type. It lists the GSTN-sourced
    /// notes from Reconciliation_SummaryRecordWise(type, nature) across fifteen columns, from
    /// serial number to remark. The party's GSTIN and name come from the ctin and cname query
    /// parameters and appear only in the third title row.
    /// </summary>
    private void print_GSTR_4A_Recon_recordwise4a_DetailsNote(ref IWorkbook book, Int32 sheetno, String type, string nature)
    {

        Int32 year = Int32.Parse(queryParams["year"]);
        Int32 month = Int32.Parse(queryParams["period"]);
        
        string ctin = queryParams["ctin"].ToString();
        string cname = queryParams["cname"].ToString();
        string filtlbl = "GSTR-4A Reconciliation Summary (As per GSTR-4A) ";
        String filter_type = "";
        // Uses the same filter code mapping as the status sheet, then appends either the month
        // name or All.
        if (Int32.Parse(queryParams["filter"]) == 1)
            filter_type = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2)
            filter_type = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5)
            filter_type = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3)
            filter_type = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4)
            filter_type = "Not in Records";
        if (filter_type.Trim() != "")
            filtlbl = filtlbl + " (" + filter_type + ")";

        if (month != 0)
        {
            clspcommon cmn = new clspcommon();
            filtlbl = filtlbl + "  Month : " + cmn.Return_MonName(month);
        }
        else
            filtlbl += "  Month : All"; ;

        // ColIndex 15 is column O, the last of the columns from Sr to Remark/Matching Criteria.
        Int32 ColIndex = 15;

        DataSet ds = Reconciliation_SummaryRecordWise(type, nature);
        string str = "";
        book.Worksheets.Add();
        string Cell_val_date = "A1";

        EvraNia.Coffice co = new Coffice();
        DataRow ClientRow = co.GetClientDetailDro("Name", sCodeNo, 0);

        string Name = ClientRow["Name"].ToString();
        string fy = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        Name = Name + " (" + fy + ")";
        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Row 1 is merged across all fifteen columns but not centred, and row 2 is left unmerged;
        // row 3, the party line, is both merged and centred.
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = Name;
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, ColIndex].Merge();

        Cell_val_date = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = filtlbl;
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;


        Cell_val_date = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = cname + "( " + ctin + " )";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;


        // fix starts at the party row and then moves to row 4 for the column headings.
        Int32 fix = 3;
        book.Worksheets[sheetno].Range[fix, 1, fix, ColIndex].Merge();
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        fix++;
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        // The Period column width comes from PeriodWid rather than from a fixed number.
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(PeriodWid);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(20);





        Cell_val_date = "A" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Sr";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "B" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Source";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "C" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Period";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "D" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Note No";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "E" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "State";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "F" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Note Date";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "G" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Note Type";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "H" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "I" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "J" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "IGST";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "K" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "CGST";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "L" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "SGST";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "M" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "CESS";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "N" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "RC";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;

        Cell_val_date = "O" + fix.ToString();
        book.Worksheets[sheetno].Cells[Cell_val_date].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;


        book.Worksheets[sheetno].Cells[Cell_val_date].Font.Bold = true;


        // The headings wrap within their narrow widths and get the grid colour and a border on
        // each side.
        book.Worksheets[sheetno].Range[fix, 1, fix, ColIndex].WrapText = true;
        book.Worksheets[sheetno].Range[fix, 1, fix, ColIndex].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[fix, 1, fix, ColIndex].Borders[XlBordersIndex.xlRight].LineStyle = XlLineStyle.xlContinuous;

        // Setting SplitRow to the heading row with FreezePanes on keeps the title rows and
        // headings in view while the data scrolls.
        book.Worksheets[sheetno].SplitRow = fix;
         book.Worksheets[sheetno].FreezePanes  = true;

        fix++;

        // Distinct invid values group the rows so each note's GSTN rows print together. sno keeps
        // counting across notes and is never reset.
        DataTable dtinv = ds.Tables[0].DefaultView.ToTable(true, new string[] { "invid" });
       
        int isdata = 0;
            DataRow[] dr = null;
        int sno = 0;
        string field_c = "";
        string invcode = "";
        string pd = "";
        for (isdata = 0; isdata < dtinv.Rows.Count; isdata++)
        {
            invcode = dtinv.Rows[isdata]["invid"].ToString();
            // invid is inserted without quotes, so the filter expects a numeric id. As on the
            // status sheet, only rows with source 'gstn' are printed.
            field_c = "invid = " + invcode + " and source = 'gstn'";
            dr = ds.Tables[0].Select(field_c, "");
            if (dr.Length > 0)
            {
                
                for (int d = 0; d < dr.Length; d++)
                {
                    sno++;
                    Cell_val_date = "A" + fix.ToString();
                    book.Worksheets[sheetno].Cells[Cell_val_date].Value = sno.ToString();

                    Cell_val_date = "B" + fix.ToString();
                    book.Worksheets[sheetno].Cells[Cell_val_date].Value = "As per GSTR-4A";

                    // The period text depends on GlobalIsoptQtr through getMonthshortFirstThree.
                    // So swperiod must be an unpadded month number or a range code from 21 to 24,
                    // or, in quarter mode, a number from 1 to 4.
                    pd = dr[d]["swperiod"].ToString();
                    Cell_val_date = "C" + fix.ToString();
                    str = getMonthshortFirstThree(pd) + "," + dr[d]["source_year"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);

                    Cell_val_date = "D" + fix.ToString();
                    str =  dr[d]["inum"].ToString();
                     print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);



                    Cell_val_date = "E" + fix.ToString();
                    // gststatenamebygstcode reloads the state list for every row and turns the
                    // state code into a title-cased name, or an empty cell.
                    str = gststatenamebygstcode(dr[d]["state_cd"].ToString());
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);

                    Cell_val_date = "F" + fix.ToString();
                    str = dr[d]["idt"].ToString();
                    // A blank note date stays blank. Otherwise it is parsed with the server's
                    // culture and reprinted as day, short month name and two-digit year.
                    if (str.Trim() != "")
                        str = Convert.ToDateTime(str).ToString("dd-MMM-yy");
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);

                   


                    Cell_val_date = "G" + fix.ToString();
                    str = GetDebitCredit(dr[d]["ntty"].ToString());
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);


                    // The note value, the taxable value and the four tax amounts pass flag 1, the
                    // flag used here for amount columns, while text columns pass 0.
                    Cell_val_date = "H" + fix.ToString();
                    str =  dr[d]["val"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "I" + fix.ToString();
                    str = dr[d]["txval"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "J" + fix.ToString();
                    str = dr[d]["iamt"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "K" + fix.ToString();
                    str = dr[d]["camt"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "L" + fix.ToString();
                    str = dr[d]["samt"].ToString() ;
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "M" + fix.ToString();
                    str = dr[d]["csamt"].ToString() ;
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 1, false, sheetno);

                    Cell_val_date = "N" + fix.ToString();
                    // Reverse charge Y or N becomes Yes or No, and other values are printed as
                    // stored.
                    str = getYesNo(dr[d]["rchrg"].ToString());
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);
                    
                    Cell_val_date = "O" + fix.ToString();
                    str = dr[d]["remark"].ToString();
                    print_excelValueMultiplesheet(ref book, Cell_val_date, str, 0, false, sheetno);

                    fix++;
                }
            }
        }
    }

}
