/*
 * Builds GST reconciliation summary workbooks, one block per supplier, and either returns them to
 * the browser or mails them zipped to a list of recipients. The bulk-mail method reads recipients
 * from the JSON request body and writes a progress file. For each recipient it calls
 * Reconciliation_Summary, which also sets the shared ReportId, and then calls the sheet writer
 * twice: once for invoices, once for notes. The sheet writer lays out the headings and, for each
 * supplier GSTIN, up to three rows comparing own records, the GSTN side and their difference.
 * After a mail attempt, success stamps a date column through SQL, and each attempt's outcome is
 * appended to a daily log file.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Data;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using GSTExtLib;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GstReporting;
using EvraNia;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using Newtonsoft.Json.Serialization;
using System.Drawing;
using System.Data.SqlClient;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet to Excelwb and then addresses it as Worksheets[sheetno], so the caller must
    /// pass sheet numbers that match its order of calls; the bulk mailer passes 1, then 2, on a
    /// fresh workbook. Row 1 holds the company and GSTIN, row 2 the title and row 3 the frozen
    /// column headings. Supplier blocks start at row 4.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Details(ref NativeExcel.IWorkbook Excelwb,int sheetno,string type, string nature)
    {
        Color header_header_grayColor = ColorTranslator.FromHtml("#fff2cc");
        Color header_green = ColorTranslator.FromHtml("#e2efda");
        int iYear = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);
        // Table 0 of this DataSet must carry the columns ctin, source, cnt, cname, val, txval,
        // tax, filed and remark. The year and period parses above throw if those query values are
        // missing or not numeric.
        DataSet ds = Reconciliation_SummaryPartyWise(type, 0, nature);

        string sVal = "";
        
        string Title = "GSTR-2A Reconciliation Summary";
        if(ReportId == "2B")
             Title = "GSTR-2B Reconciliation Summary";
        string s1 = "";
        // The filter query value picks the title suffix: 1 Partly Matched, 2 Matched, 3 Not in
        // GSTR-2A (or 2B), 4 Not in Records, 5 UnMatched. Any other value leaves the title bare.
        // The same value later decides which lines each supplier block gets.
        if (Int32.Parse(QueryParams["filter"]) == 1)
            s1 = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"]) == 2)
            s1 = "Matched";
        if (Int32.Parse(QueryParams["filter"]) == 5)
            s1 = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3)
        {
            s1 = "Not in GSTR-2A";
            if (ReportId == "2B")
                s1 = "Not in GSTR-2B";
        }
        if (Int32.Parse(QueryParams["filter"]) == 4)
            s1 = "Not in Records";
        if (s1.Trim() != "")
            Title = Title + " (" + s1 + ")";

        // With a non-zero period, pFrom and pTo give a month range unless both are 0; each is 0
        // when missing or "undefined". So a period with no range shows only the name
        // Return_MonName gives for it. With period 0, a 2B report always shows All, while other
        // reports show All or a short-name range from getMonthshortFirstThree.
        if (iPeriod != 0)
        {
            GstReporting.clspcommon cmncls = new GstReporting.clspcommon();
            int pfrm = 0, pto = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pfrm = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pto = int.Parse(QueryParams["pTo"]);
            if (pfrm == 0 && pto == 0)
                Title = Title + "  Month : " + cmncls.Return_MonName(iPeriod);
            else
                Title = Title + "  Month : " + cmncls.Return_MonName(pfrm) + "-" + cmncls.Return_MonName(pto);
        }
        else
        {
            int pfrm = 0, pto = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pfrm = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pto = int.Parse(QueryParams["pTo"]);
            
            if( ReportId != "2B")
            {
                if (pfrm == 0 && pto == 0)
                    Title = Title + "  Month : All";
                else
                    Title = Title + "  Month : " + getMonthshortFirstThree(pfrm.ToString()) + " - " + getMonthshortFirstThree(pto.ToString());
            }
            else
                Title = Title + "  Month : All";
        }
        // The title row and the grid span ten columns, A to J, while the company line in row 1 is
        // merged over eleven.
        int collength = 10;
        Excelwb.Worksheets.Add();
        string cell = "A1";
        EvraNia.Coffice dbcon = new EvraNia.Coffice();
        // The client row is looked up by sCodeNo and must have Name and GSTIN columns. A year Y
        // becomes the label F.Y.:Y-(Y+1).
        DataRow dr2 = dbcon.GetClientDetailDro("Name", sCodeNo, 0);
        string CompanyName = dr2["Name"].ToString();
        string GSTNO = dr2["GSTIN"].ToString();
        //YearPeriod
        string sYearPeriod = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        CompanyName = CompanyName + " (" + sYearPeriod + ")";
        
        Excelwb.Worksheets[sheetno].Name = type;
        Excelwb.Worksheets[sheetno].Cells.Font.Name = "Arial";
        Excelwb.Worksheets[sheetno].Cells.Font.Size = 10;

        Excelwb.Worksheets[sheetno].Cells[cell].Value = CompanyName + " (" + GSTNO + ") ";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        Excelwb.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        cell = "A2";
        Excelwb.Worksheets[sheetno].Cells.Font.Name = "Arial";
        Excelwb.Worksheets[sheetno].Cells.Font.Size = 10;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = Title;
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // rcnt always holds the next row to write; after the title it moves to row 3 for the
        // headings.
        int rcnt = 2;
        Excelwb.Worksheets[sheetno].Range[rcnt, 1, rcnt, collength].Merge();
        Excelwb.Worksheets[sheetno].Cells[rcnt, 1, rcnt, collength].HorizontalAlignment = 
            NativeExcel.XlHAlign.xlHAlignCenter;
        rcnt++;

        // Widths are set through row-1 cells but apply to the whole column.
        Excelwb.Worksheets[sheetno].Cells["A" + 1].ColumnWidth = Convert.ToDouble(7);
        Excelwb.Worksheets[sheetno].Cells["B" + 1].ColumnWidth = Convert.ToDouble(15);
        Excelwb.Worksheets[sheetno].Cells["C" + 1].ColumnWidth = Convert.ToDouble(10);
        Excelwb.Worksheets[sheetno].Cells["D" + 1].ColumnWidth = Convert.ToDouble(30);
        Excelwb.Worksheets[sheetno].Cells["E" + 1].ColumnWidth = Convert.ToDouble(20);
        Excelwb.Worksheets[sheetno].Cells["F" + 1].ColumnWidth = Convert.ToDouble(15);
        Excelwb.Worksheets[sheetno].Cells["G" + 1].ColumnWidth = Convert.ToDouble(15);
        Excelwb.Worksheets[sheetno].Cells["H" + 1].ColumnWidth = Convert.ToDouble(15);
        Excelwb.Worksheets[sheetno].Cells["I" + 1].ColumnWidth = Convert.ToDouble(15);
        Excelwb.Worksheets[sheetno].Cells["J" + 1].ColumnWidth = Convert.ToDouble(30);

        cell = "A" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "sno";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "B" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Source";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "C" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Count";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "D" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Supplier Name";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "E" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "F" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Invoice Value";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "G" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Taxable Value";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "H" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Tax Value";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "I" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Filing";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        cell = "J" + rcnt;
        Excelwb.Worksheets[sheetno].Cells[cell].Value = "Remark" + '/' + "Matching Criteria";
        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;

        Excelwb.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // The heading row wraps its text, takes the ColHeadingGrid fill and gets a border on each
        // of its four outer edges.
        Excelwb.Worksheets[sheetno].Range[rcnt, 1, rcnt, collength].WrapText = true;
        Excelwb.Worksheets[sheetno].Range[rcnt, 1, rcnt, collength].Interior.Color = ColHeadingGrid;
        Excelwb.Worksheets[sheetno].Cells[rcnt, 1, rcnt, collength].Borders[
            NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        Excelwb.Worksheets[sheetno].Cells[rcnt, 1, rcnt, collength].Borders[
           NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        Excelwb.Worksheets[sheetno].Cells[rcnt, 1, rcnt, collength].Borders[
            NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        Excelwb.Worksheets[sheetno].Cells[rcnt, 1, rcnt, collength].Borders[
            NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Freezing at the heading row keeps the company, title and headings visible while
        // scrolling; data rows start right below.
        Excelwb.Worksheets[sheetno].SplitRow = rcnt;
        Excelwb.Worksheets[sheetno].FreezePanes = true;
        rcnt++;
        
        // Distinct ctin values drive the loop, so each supplier GSTIN gets one block and one
        // serial number. Only the first matching row per source is printed, however many the table
        // holds.
        DataTable dt1 = ds.Tables[0].DefaultView.ToTable(true, "ctin");
        int k = 0; string Filter = "";
        DataRow[] drs = null;        
        int sno = 0;
        Int32 j = 0;
        for (j = 0; j < dt1.Rows.Count; j++)
        {
            Filter = dt1.Rows[j]["ctin"].ToString();
            // The soft-source row becomes the As per Records line, which is skipped entirely for
            // filter 4. When no soft row exists, the line keeps only its label and serial number,
            // and rcnt still advances so the GSTN line lands below it.
            drs = ds.Tables[0].Select("ctin = '" + Filter + "' and source = 'soft'", "");
            sno++;
            cell = "A" + rcnt;
            Excelwb.Worksheets[sheetno].Cells[cell].Value = sno.ToString();
            if (int.Parse(QueryParams["filter"]) != 4)
            {
                cell = "B" + rcnt;
                Excelwb.Worksheets[sheetno].Cells[cell].Value = "As per Records";
                if (drs.Length > 0)
                {
                    k = 0;
                    cell = "C" + rcnt;
                    sVal = drs[k]["cnt"].ToString();
                    CDec(drs[k]["cnt"].ToString());
                    // Count strings lose ".00", so 12.00 prints as 12. Amount columns pass 1 to
                    // print_excelValueMultiplesheet where text columns pass 0.
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal.Replace(".00", ""), 0, false, sheetno);
                    cell = "D" + rcnt;
                    sVal = drs[k]["cname"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "E" + rcnt;
                    sVal = drs[k]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "F" + rcnt;
                    sVal = drs[k]["val"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    CDec(drs[k]["val"].ToString());
                    cell = "G" + rcnt;
                    sVal = drs[k]["txval"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    CDec(drs[k]["txval"].ToString());
                    cell = "H" + rcnt;
                    sVal = drs[k]["tax"].ToString();
                    CDec(drs[k]["tax"].ToString());
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    cell = "I" + rcnt;
                    sVal = drs[k]["filed"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "J" + rcnt;
                    sVal = drs[k]["remark"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    if (int.Parse(QueryParams["filter"]) != 3)
                        Excelwb.Worksheets[sheetno].Range[rcnt, 1, rcnt, collength-1].Interior.Color = header_header_grayColor;
                    rcnt++;
                }
                if (drs.Length == 0)
                    rcnt++;
            }
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                drs = ds.Tables[0].Select("ctin = '" + Filter + "' and source = 'gstn'", "");
                cell = "B" + rcnt;
                Excelwb.Worksheets[sheetno].Cells[cell].Value = getAsper2a2b();
                if (drs.Length > 0)
                {
                    k = 0;
                    cell = "C" + rcnt;
                    sVal = drs[k]["cnt"].ToString();
                    CDec(drs[k]["cnt"].ToString());
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal.Replace(".00", ""), 0, false, sheetno);
                    cell = "D" + rcnt;
                    sVal = drs[k]["cname"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "E" + rcnt;
                    sVal = drs[k]["ctin"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "F" + rcnt;
                    sVal = drs[k]["val"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    CDec(drs[k]["val"].ToString());
                    cell = "G" + rcnt;
                    sVal = drs[k]["txval"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    CDec(drs[k]["txval"].ToString());
                    cell = "H" + rcnt;
                    sVal = drs[k]["tax"].ToString();
                    CDec(drs[k]["tax"].ToString());
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    cell = "I" + rcnt;
                    sVal = drs[k]["filed"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    cell = "J" + rcnt;
                    sVal = drs[k]["remark"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    if (int.Parse(QueryParams["filter"]) != 4)
                        Excelwb.Worksheets[sheetno].Range[rcnt, 1, rcnt, collength-1].Interior.Color = header_green;
                    rcnt++;
                }
                if (drs.Length == 0)
                    rcnt++;
            }
            // The Difference line, with a red italic right-aligned label, appears only when both
            // sides are shown, that is for filters other than 3 and 4. It takes cnt and the three
            // amounts from the unmatch row and leaves name and GSTIN blank. If there is no unmatch
            // row, only the label is written.
            if (int.Parse(QueryParams["filter"]) != 4 && int.Parse(QueryParams["filter"]) != 3)
            {
                cell = "B" + rcnt;
                Excelwb.Worksheets[sheetno].Cells[cell].Value = "Difference";
                Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                Excelwb.Worksheets[sheetno].Cells[cell].Font.Italic = true;
                Excelwb.Worksheets[sheetno].Cells[cell].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                drs = ds.Tables[0].Select("ctin = '" + Filter + "' and source = 'unmatch'", "");
                if (drs.Length > 0)
                {
                    k = 0;
                    cell = "C" + rcnt;
                    sVal = drs[k]["cnt"].ToString();
                    CDec(drs[k]["cnt"].ToString());
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal.Replace(".00", ""), 0, false, sheetno);
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    cell = "D" + rcnt;
                    sVal = "";
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    cell = "E" + rcnt;
                    sVal = "";
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 0, false, sheetno);
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    cell = "F" + rcnt;
                    sVal = drs[k]["val"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    CDec(drs[k]["val"].ToString());
                    cell = "G" + rcnt;
                    sVal = drs[k]["txval"].ToString();
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    CDec(drs[k]["txval"].ToString());
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    cell = "H" + rcnt;
                    sVal = drs[k]["tax"].ToString();
                    CDec(drs[k]["tax"].ToString());
                    print_excelValueMultiplesheet(ref Excelwb, cell, sVal, 1, false, sheetno);
                    Excelwb.Worksheets[sheetno].Cells[cell].Font.Color = Color.Red;
                    rcnt++;
                }
                // With both sides shown, a supplier with an unmatch row uses three lines plus two
                // blank rows: a block starting at row 4 fills rows 4 to 6, and the next starts at
                // 9. Without an unmatch row, the label row is followed by one blank row, so the
                // next block starts at 8. Under filter 3 or 4, each block is a single line with no
                // gap.
                rcnt++;
            }
            if (int.Parse(QueryParams["filter"]) != 4 && int.Parse(QueryParams["filter"]) != 3)
                rcnt++;
        }
    }
    
    #region mailpart
    
    /// <summary>
    /// Creates or empties a file named from get_REMOTE_ADDR() and returns only its name.
    /// Server.MapPath resolves that bare name against the current request's folder, not against
    /// ~/BrineVik.
    /// </summary>
    private string WFileName2()
    {
        string FName = "WGst_" + get_REMOTE_ADDR() + ".txt";
        File.WriteAllText(HttpContext.Current.Server.MapPath(FName), "");
        return FName;
    }
    /// <summary>
    /// Each read calls WFileName2, so it also empties that request-relative file before returning
    /// the full path of the same-named file under ~/BrineVik.
    /// </summary>
    private string WFilePath2
    {
        get
        {
            string WPath = HttpContext.Current.Server.MapPath("~/");
            string p = System.IO.Path.Combine(WPath, "BrineVik");
            p = System.IO.Path.Combine(p, WFileName2());
            return p;
        }
    }
    /// <summary>
    /// Overwrites the progress file with the latest text, so it holds only the most recent status.
    /// Any write error is swallowed and the mailing goes on.
    /// </summary>
    private void WriteWfile2(string sValue)
    {
        try
        {
            File.WriteAllText(WFilePath2, sValue);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Reads the whole request body as JSON of the form {"data":[{"codeno":..,"eMail":..},..]} and
    /// returns a two-column table in array order, keeping duplicates. A body that is not a JSON
    /// object, lacks data, or has an item missing one of the two keys throws here.
    /// </summary>
    DataTable getFilter2A_BulkMail()
    {
        string body = string.Empty;
        using (Stream stream = Request.InputStream)
        {
            StreamReader reader = new StreamReader(stream);
            body = reader.ReadToEnd();
        }
        var jsonObj = JsonConvert.DeserializeObject(body);
        DataTable dtable = new DataTable("Tbl");
        dtable.Columns.Add("codeno");
        dtable.Columns.Add("eMail");
        JArray result = (JArray)((JObject)jsonObj).Property("data").Value;
        foreach (Newtonsoft.Json.Linq.JToken item in result)
        {
            DataRow dr = dtable.NewRow();
            dr["codeno"] = item["codeno"].ToString();
            dr["eMail"] = item["eMail"].ToString();
            dtable.Rows.Add(dr);
        }
        return dtable;
    }
    /// <summary>
    /// Doubles each single quote so the value can sit inside a SQL string literal: ab'c becomes
    /// ab''c. Null becomes an empty string.
    /// </summary>
    private static string EscapeSqlText(string value)
    {
        return (value ?? "").Replace("'", "''");
    }
    DataTable Reconciliation_Summary(string filter)
    {
        return Reconciliation_Summary(filter, "2A");
    }
    /// <summary>
    /// Logs the access with AddCodeAccessLog(8, 16, sCodeNo) and assigns the shared ReportId from
    /// the ReportId query value, or empty when it is absent; titles, sheet rows and file names read
    /// ReportId later. Any exception, including a missing or non-numeric year or a missing ccopy,
    /// returns null instead of a table.
    /// </summary>
    DataTable Reconciliation_Summary(string filter,string frmno)
    {
        DataTable rtnval = null;
        try
        {
            EvraNia.UserPermission.AddCodeAccessLog(8, 16, sCodeNo);
            
            int iyear = int.Parse(QueryParams["year"]);
            int iperiod = int.Parse(QueryParams["period"]);
            ReportId = (!string.IsNullOrEmpty(QueryParams["ReportId"])) ? QueryParams["ReportId"] : "";
            string cproc="usp_Gst_GSTR2A_Reconciliation_Summary";
            string rptname = "GSTR2A";
            string sqry = "select isnull(GSTR2A_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='" + EscapeSqlText(sCodeNo) + "'";
            if(frmno=="2B")
            {
                cproc="usp_Gst_GSTR2B_Reconciliation_Summary";
                rptname = "GSTR2B";
                sqry = "select isnull(GSTR2B_cfsn,'N') from syn_cd_tbl_gst_pinfo Where codeno='" + EscapeSqlText(sCodeNo) + "'";
            }
            DataSet dst = new DataSet();
            EvraNia.CommFunctions.dataConnSQL mydb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iyear);
            // When frmno is 2B, the 2B procedure gets the requested period and the ccopy value.
            // Otherwise the 2A procedure always receives period 0, copy "1" and a 0 to 0 range,
            // plus @tempPeriod "0" when ReportId is 2B. The ~-joined names are listed in the same
            // order as the values in the object array, so keep the two in step.
            if (frmno == "2B")
                dst = mydb.FillDataset(cproc, "@action~@codeno~@period~@filter~@copy", new object[] { "period", sCodeNo, iperiod, filter, QueryParams["ccopy"].ToString() });
            else
            {
                int pFrom = 0, pTo = 0;
                iperiod = 0;
                string ptag = "1";
                string psqr = "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@periodFrom~@periodTo";
                object[] obj = new object[] { "period", sCodeNo, iperiod, filter, ptag, ReportId, InterPeriodOption,pFrom,pTo };
                if(ReportId=="2B")
                {
                    psqr = "@action~@codeno~@period~@filter~@copy~@ReportId~@InterPeriodOption~@tempPeriod~@periodFrom~@periodTo";
                    obj = new object[] { "period", sCodeNo, iperiod, filter, ptag, ReportId, InterPeriodOption,"0",pFrom,pTo };
                }
                                
                dst = mydb.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary", psqr, obj);
            }
            object objres = mydb.ExecSclrQryText(sqry);
            if (objres != null)
            {
                string s1 = (string)objres;
                bool chk2A = s1 == "Y";
            }
            // Only table 0 is returned, renamed GSTR2A or GSTR2B according to frmno.
            dst.DataSetName = "Resultset";
            dst.Tables[0].TableName = rptname;
            rtnval = dst.Tables[0];
        }
        catch (Exception)
        {
        }
        return rtnval;
    }
    /// <summary>
    /// For each recipient row it stores the codeno in Session gstCodeNo, runs the reconciliation
    /// and builds a two-sheet workbook. It then either streams the workbook back, when sendmail is
    /// not 1, or mails it zipped to the row's address. Title and PeriodTitle are fixed once before
    /// the loop, from ReportId as it stands at that point.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_mailbulk()
    {
        // Creating the name here also empties the request-relative file; progress itself goes to
        // the ~/BrineVik copy through WriteWfile2.
        string WFilePath = WFileName2();

        bool mailsent = true;
        Int32 iMailSent = 0;
        string nature = "b2b";
        Int32 iYear = int.Parse(QueryParams["year"]);
        Int32 iPeriod = int.Parse(QueryParams["period"]);

        DataTable dsCnt = getFilter2A_BulkMail();
        int limit = 0;
        limit = dsCnt.Rows.Count;
        DataView dv = dsCnt.DefaultView;
        
        string codeno = "";
        string email = "";

        NativeExcel.IWorkbook Excelwb = NativeExcel.Factory.CreateWorkbook();

        string Title = "GSTR-2A Reconciliation Summary";
        if (ReportId == "2B")
            Title = "GSTR-2b Reconciliation Summary";
        string sYearPeriod = "F.Y.:" + iYear.ToString() + "-" + Convert.ToString(iYear + 1);
        string PeriodTitle = "";
        // PeriodTitle ends the mail subject. With a period it also carries the financial-year
        // label; the All case does not.
        if (iPeriod != 0)
        {
            GstReporting.clspcommon cmncls = new GstReporting.clspcommon();
            Title = Title + "  Month : " + cmncls.Return_MonName(iPeriod);
            PeriodTitle = "  for Month : " + cmncls.Return_MonName(iPeriod) + " " + sYearPeriod;
        }
        else
        {
            Title = Title + "  Month : All";
            PeriodTitle = " for Month : All";
        }
        for (int i = 0; i < limit; i++)
        {
            // Progress is one-based: the third of ten rows writes "3 out of 10".
            WriteWfile2(Convert.ToString(i + 1) + " out of " + limit);
            codeno = dv[i]["codeno"].ToString();
            Session["gstCodeNo"] = codeno;
            email = dv[i]["eMail"].ToString();
            
            EvraNia.Coffice dbcon = new EvraNia.Coffice();
            // The lookups in this iteration use sCodeNo, while the row's codeno goes only into
            // Session gstCodeNo above.
            DataRow dr2 = dbcon.GetClientDetailDro("Name", sCodeNo,0);
            string CompanyName = dr2["Name"].ToString();
            Excelwb = NativeExcel.Factory.CreateWorkbook();
            // This call also logs access and sets ReportId before the sheets, the zip names and
            // the subject read ReportId.
            DataTable ds = Reconciliation_Summary("");
            // Sheet 1 (invoice) and sheet 2 (note) take b2b and cdn data when nature is b2b or
            // cdn, and b2ba and cdna data otherwise. Each call adds its sheet before writing to
            // it.
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                print_GSTR_2A_Recon_partywise_Details(ref Excelwb, 1, "invoice", "b2b");
                print_GSTR_2A_Recon_partywise_Details(ref Excelwb, 2, "note", "cdn");
            }
            else
            {
                print_GSTR_2A_Recon_partywise_Details(ref Excelwb, 1, "invoice", "b2ba");
                print_GSTR_2A_Recon_partywise_Details(ref Excelwb, 2, "note", "cdna");
            }            
            string WPath = Server.MapPath("~/BrineVik");
            string filepath = "";
            if (ReportId == "2B")
                filepath= System.IO.Path.Combine(WPath, "GSTR_2B_PARTYWISE.zip");
            else
                filepath = System.IO.Path.Combine(WPath, "GSTR_2A_PARTYWISE.zip");

            // Removes any zip of that name left under ~/BrineVik; the zip built below stays in
            // memory.
            if (File.Exists(filepath))
                File.Delete(filepath);
            bool sendMail = false;
            
            if (QueryParams["sendmail"] != null && QueryParams["sendmail"].ToString() == "1")
                sendMail = true;
            // Without sendmail=1, the workbook is saved as .xls in memory, kept in Session
            // (sFilename, sXLVal, ExcelExcel) and written to the response as Base64. Response.End
            // ends the request, so in this mode only the first recipient's workbook is produced.
            if (sendMail == false)
            {
                System.IO.Stream stream1 = new System.IO.MemoryStream();
                Excelwb.SaveAs(stream1, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] buffer1 = new byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(buffer1, 0, (int)stream1.Length);
                stream1.Close();

                NameValueCollection nvColl;
                nvColl = new NameValueCollection(Request.Params);

                bool chkr2a = false;
                if (ReportId == "2B")
                    chkr2a = true;
                hdnExcelData.Value = Convert.ToBase64String(buffer1);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buffer1;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else
            {
                System.IO.Stream stream1 = new System.IO.MemoryStream();
                Excelwb.SaveAs(stream1, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] buffer1 = new byte[stream1.Length];
                stream1.Position = 0;
                stream1.Read(buffer1, 0, (int)stream1.Length);
                stream1.Close();

                // The .xls bytes are copied through a 4096-byte buffer into a single-entry zip at
                // compression level 9. buffer1 is then replaced by the zip bytes, which become the
                // attachment.
                byte[] clr = new byte[4096];
                MemoryStream outputMemStream = new MemoryStream();
                ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);
                zipStream.SetLevel(9);

                MemoryStream inStream1 = new MemoryStream(buffer1);
                inStream1.Position = 0;

                if (ReportId == "2B")
                    zipStream.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE.xls"));
                else
                    zipStream.PutNextEntry(new ZipEntry("GSTR_2A_PARTYWISE.xls"));

                StreamUtils.Copy(inStream1, zipStream, clr);
                zipStream.CloseEntry();
                zipStream.Finish();

                outputMemStream.Capacity = (int)outputMemStream.Length;
                outputMemStream.Position = 0;
                buffer1 = outputMemStream.ToArray();

                EvraNia.CoMailer.MailManagement mailobj = new EvraNia.CoMailer.MailManagement();
                EvraNia.CoMailer.MailStringBuilder strbuilder = new EvraNia.CoMailer.MailStringBuilder();
                // The body is an empty bold line, two line breaks and the Please Check sentence.
                // The subject is the company name from getCompname, a fixed phrase and
                // PeriodTitle.
                strbuilder.AppendLine("", EvraNia.CoMailer.MailFormat.Bold);
                strbuilder.NewLine(2);
                string st2 = " Please Check " + Title + " " + sYearPeriod;
                strbuilder.Append(st2);
                string st1 = "";
                if (ReportId == "2B")
                    st1=getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise ";
                else
                    st1=getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise ";
                st1 = st1 + PeriodTitle;
                mailobj.MailSubject = st1;
                string attname = "";
                if (ReportId == "2B")
                    attname = "GSTR2B_ReconciliationSummaryPartywise.zip";
                else
                    attname = "GSTR2A_ReconciliationSummaryPartywise.zip";
                
                var iStream1 = new System.IO.MemoryStream(buffer1);
                mailobj.AddAttachment(iStream1, attname, "application/zip");

                mailsent = true;
                try
                {
                    // Clearing sMailSendingErr first means check_mailerror below sees only this
                    // send's error. If SendMail throws, the value stays empty and only mailsent
                    // records the failure.
                    Session["sMailSendingErr"] = "";
                    mailobj.MailToAddress = email;
                    mailobj.MailBody = strbuilder.ToString();
                    mailobj.SendMail();
                    Session["sMailSendingErr"] = mailobj.sMailSendingErr;
                }
                catch (Exception ex)
                {
                    EvraNia.CoMailer.Comm.WriteLog("Error(R) in Sending Mail : " + email);
                    EvraNia.CoMailer.Comm.WriteLog("Error(R) is : " + ex.Message + ex.StackTrace);
                    mailsent = false;
                }
                // Outcome codes: 2 when the stored error text names a secure-connection,
                // authentication or connection failure; 1 when sending threw; 0 otherwise. Error
                // text matching neither known message still counts as 0. Only 0 stamps the send
                // date and logs success; 1 and 2 log the error text.
                if (check_mailerror())
                    iMailSent = 2;
                else
                {
                    if (!mailsent)
                        iMailSent = 1;
                    else
                        iMailSent = 0;
                }
                if (iMailSent == 0)
                {
                    UpdateSendMailDate();                    
                    WriteLog("Sending Mail Sucessfully : Codeno (" + sCodeNo + " ) " + email + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm"));
                }
                else
                    WriteLog("Error(R) in Sending Mail : Codeno (" + sCodeNo + " ) " + email + " " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm") + " " + Session["sMailSendingErr"]);
            }            
        }
    }
    /// <summary>
    /// Stamps getdate() into one column of tbl_gst_ginfo for sCodeNo: mailsend2A_date by default,
    /// or dtcmp1, dtcmp2 or dtcmp3 when sendcompar is 1 and tmptype is 0, 1 or 2. With sendcompar 1
    /// and any other tmptype, the default column is kept. A non-numeric year throws before the try,
    /// while database errors are swallowed.
    /// </summary>
    void UpdateSendMailDate()
    {
        int iyear = int.Parse(QueryParams["year"]);
        int iMailCompare = Convert.ToInt32(QueryParams["sendcompar"]);
        int compType = Convert.ToInt32(QueryParams["tmptype"]);
        string columnname = "mailsend2A_date";
        if (iMailCompare == 1)
            if (compType == 0)
                columnname = "dtcmp1";
            else if (compType == 1)
                columnname = "dtcmp2";
            else if (compType == 2)
                columnname = "dtcmp3";
        try
        {
            string qry = "update tbl_gst_ginfo set " + columnname + " = getdate() where codeno = '" + EscapeSqlText(sCodeNo) + "'";
            EvraNia.CommFunctions.dataConnSQL mydb = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iyear);
            mydb.ExecNonQryText(qry);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Ensures ~/BrineVik/gstMailer_Log exists and returns a file named MailSentLog plus the
    /// current day, abbreviated month and year, so entries roll over to a new file each day.
    /// </summary>
    public string LogFilePath
    {
        get
        {
            string WPath = System.Web.HttpContext.Current.Server.MapPath("~/");
            string s1 = System.IO.Path.Combine(WPath, "BrineVik");
            //Create GstLogFolder
            s1 = System.IO.Path.Combine(s1, "gstMailer_Log");
            if (!System.IO.Directory.Exists(s1))
                System.IO.Directory.CreateDirectory(s1);
            return s1 + "\\MailSentLog" + DateTime.Now.ToString("dd_MMM_yyyy")+ ".txt";
        }
    }
    /// <summary>
    /// Prefixes a newline so each entry starts its own line, appends it to the daily mail log and
    /// swallows any error.
    /// </summary>
    public void WriteLog(string sValue)
    {
        try
        {
            sValue = System.Environment.NewLine + sValue;
            string lg = "";
            lg = LogFilePath;
            System.IO.File.AppendAllText(lg, sValue);
        }
        catch
        { 
        }
    }
    /// <summary>
    /// Creates its folder the same way as LogFilePath, but under ~/BrineVik/GSTR1, and returns one
    /// fixed CheckLog.txt that never rolls over.
    /// </summary>
    public string LogFilePath2
    {
        get
        {
            string WPath = System.Web.HttpContext.Current.Server.MapPath("~/");
            string s1 = System.IO.Path.Combine(WPath, "BrineVik");
            //Create GstLogFolder
            s1 = System.IO.Path.Combine(s1, "GSTR1");
            if (!System.IO.Directory.Exists(s1))
                System.IO.Directory.CreateDirectory(s1);
            return s1 + "\\CheckLog.txt";
        }
    }
    /// <summary>
    /// Appends a newline-prefixed entry to CheckLog.txt and ignores any failure.
    /// </summary>
    public void WriteLogCheck(string sValue)
    {
        try
        {
            sValue = System.Environment.NewLine + sValue;
            string lg = "";
            lg = LogFilePath2;
            System.IO.File.AppendAllText(lg, sValue);
        }
        catch { }
    }
    /// <summary>
    /// Returns true only when Session sMailSendingErr contains one of the two known SMTP message
    /// texts as a substring; a null, empty or different message gives false.
    /// </summary>
    bool check_mailerror()
    {
        bool bval = false;
        string mailsendingerr1 = "The SMTP server requires a secure connection or the client was not authenticated.";
        string mailsendingerr2 = "Unable to connect to the remote server";
        string sMailSendingErr = "";
        if (Session["sMailSendingErr"] != null)
            sMailSendingErr = Session["sMailSendingErr"].ToString();
        if (sMailSendingErr != "")
            if (sMailSendingErr.IndexOf(mailsendingerr1) >= 0 || sMailSendingErr.IndexOf(mailsendingerr2) >= 0)
                bval = true;
        return bval;
    }
    #endregion
}
