/*
 * Builds two kinds of output for the page: an .xls export of composition-dealer turnover grouped
 * by PAN, and data sets plus sheet headers for GSTR-2A/2B reconciliation reports. Each path reads
 * its options from QueryParams and opens a dataConnSQL connection for the requested year before
 * calling a stored procedure. The reconciliation loaders also read the page-level sCodeNo,
 * ReportId and InterPeriodOption, and the "New" loader can overwrite InterPeriodOption. The
 * turnover export ends the response itself, writing the workbook as Base64 and keeping the raw
 * bytes in session.
 */
using System;
using System.Data;
using System.Web;
using System.IO;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.Sql;
using System.Drawing;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EvraNia;
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    #region ACTION AREA TURNOVER EXCEL

    /// <summary>
    /// Returns the first table from the composition-dealer turnover procedure for the given
    /// assessment year.
    /// </summary>
    private DataTable GetData(int dbYear)
    {
        System.Data.DataTable oT = new System.Data.DataTable();
        EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, dbYear);
        // FillDataset takes "~"-separated parameter names and matches them to the object array by
        // position, so the two lists must stay in the same order.
        oT = Conn.FillDataset("usp_gst_TurnOver_compositiondealer", "@crore~@assYear", new object[] { "n", dbYear }).Tables[0];

        return oT;
    }
    /// <summary>
    /// Fills the Turnover sheet of the template, starting at row 3. Consecutive rows with the same
    /// PAN are grouped: the PAN appears once, and a group's columns A and H are merged when the
    /// next group starts.
    /// </summary>
    private void executeExport()
    {
        int year = int.Parse(QueryParams["year"]);
        // The template supplies the "Turnover" sheet and its header rows. A missing file throws
        // here, before any response is written.
        byte[] inputBuffer = File.ReadAllBytes(HttpContext.Current.Server.MapPath("~/BrineVik/Format/Turnover-Format.xls"));
        MemoryStream inStr = new MemoryStream(inputBuffer);
        IWorkbook book = Factory.OpenWorkbook(inStr);
        // iR is the next sheet row to write. mergeRow is the first row of the current PAN group,
        // and 0 means no group has started yet.
        int iR = 3;
        int mergeRow = 0;
        string SavedPan = "";

        string color1 = "LightYellow";
        string color2 = "White";
        string savedcolor = color2;

        book.Worksheets["Turnover"].Cells["A1:H2"].Interior.Color = Color.FromName("DodgerBlue");
        book.Worksheets["Turnover"].Cells["A1"].Value = "Clients Annual Turnover (" + year + "-" + (year + 1) + ") (composition dealer)";
        DataTable dt = GetData(year);
        foreach (DataRow dr in dt.Rows)
        {
            // An empty PAN always opens a new group. The untrimmed PAN is compared against the
            // trimmed SavedPan, so a PAN with surrounding spaces never matches the row before it.
            if ((String.IsNullOrEmpty(dr["pan"] + "")) || (dr["pan"].ToString() != SavedPan))
            {
                if (savedcolor == color1)
                    savedcolor = color2;
                else
                    savedcolor = color1;
                book.Worksheets["Turnover"].Cells[iR, 1].Value = dr["pan"].ToString();
                // Trace for PANs P1, P1, P2. Row 3 opens P1 with no merge and sets mergeRow to 3.
                // Row 4 continues the group. Row 5 sees 4 > 3, so it sums H3:H4, merges A3:A4 and
                // H3:H4, then sets mergeRow to 5. A group of one row is not merged.
                if (mergeRow > 0 && (iR - 1) > mergeRow)
                {
                    decimal sum = 0;
                    for (int r = mergeRow; r < iR; r++)
                    {
                        decimal val = 0;
                        // Column H is read back from the sheet, not from the data row. Empty or
                        // non-numeric cells add 0.
                        decimal.TryParse(book.Worksheets["Turnover"].Cells["H" + r].Value + "", out val);
                        sum += val;
                    }
                    book.Worksheets["Turnover"].Cells["A" + mergeRow + ":A" + (iR - 1)].Merge();
                    book.Worksheets["Turnover"].Cells["H" + mergeRow + ":H" + (iR - 1)].Merge();
                    // When the total is 0, the merged cell is cleared instead of showing a zero.
                    if (sum != 0)
                        book.Worksheets["Turnover"].Cells["H" + mergeRow].Value = sum;
                    else
                        book.Worksheets["Turnover"].Cells["H" + mergeRow].Value = null;
                    book.Worksheets["Turnover"].Cells["A" + mergeRow].VerticalAlignment = XlVAlign.xlVAlignTop;
                    book.Worksheets["Turnover"].Cells["H" + mergeRow].VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                mergeRow = iR;
            }
            else
            {
                // Rows that continue a group leave column A blank, so the merged PAN cell stays
                // the only value.
                book.Worksheets["Turnover"].Cells[iR, 1].Value = string.Empty;
            }
            SavedPan = dr["pan"].ToString().Trim();
            book.Worksheets["Turnover"].Cells[iR, 2].Value = dr["gstin"].ToString();
            book.Worksheets["Turnover"].Cells[iR, 3].Value = dr["codeno"].ToString();
            book.Worksheets["Turnover"].Cells[iR, 4].Value = dr["name"].ToString();
            decimal turnoverAuto = 0;
            // A missing, non-numeric or zero turnoverAuto leaves column E empty.
            decimal.TryParse(dr["turnoverAuto"] + "", out turnoverAuto);
            if (turnoverAuto != 0)
                book.Worksheets["Turnover"].Cells[iR, 5].Value = turnoverAuto;
            iR++;
        }
        // For years after 2017, the cells in column G are shifted out to the left, and the title
        // merge is narrowed to A:G to match.
        if (year > 2017)
        {
            book.Worksheets["Turnover"].Cells["G1:G" + iR].Delete(XlDeleteShiftDirection.xlDeleteShiftToLeft);
            book.Worksheets["Turnover"].Cells["A1:G1"].Merge();
        }
        string colfig = "f1";
        book.Worksheets["Turnover"].Cells[colfig].ColumnWidth = System.Convert.ToDouble("0");
        colfig = "g1";
        book.Worksheets["Turnover"].Cells[colfig].ColumnWidth = System.Convert.ToDouble("0");
        colfig = "h1";
        book.Worksheets["Turnover"].Cells[colfig].ColumnWidth = System.Convert.ToDouble("0");
        if (year == 2017)
        {
            colfig = "i1";
            book.Worksheets["Turnover"].Cells[colfig].ColumnWidth = System.Convert.ToDouble("0");
        }

        Stream streamWrite2 = new MemoryStream();
        // Saves as Excel 97-2003 (.xls) into memory. The stream is rewound before its bytes are
        // copied out.
        book.SaveAs(streamWrite2, XlFileFormat.xlExcel8);
        byte[] filestr = new byte[streamWrite2.Length];
        streamWrite2.Position = 0;
        streamWrite2.Read(filestr, 0, (int)streamWrite2.Length);
        streamWrite2.Close();
        
                
        
        // The Base64 text is the whole response body. The session keeps the raw bytes and the file
        // name for a later request. Response.End stops the rest of the page from being rendered.
        hdnExcelData.Value = Convert.ToBase64String(filestr);
        Session["sFilename"] = "clt.xls";
        Session["sXLVal"] = "jdoe";
        Session["ExcelExcel"] = filestr;
        Response.Clear();
        Response.Write(hdnExcelData.Value);
        Response.End();

    }
   
    #endregion

    #region ACTION AREA
    #region :: GSTR 2A RECON LOAD ::
    /// <summary>
    /// Loads the record-wise reconciliation summary for the requested year and period. Any failure,
    /// including a missing or non-numeric year, period or filter, returns null, so callers must
    /// check for null.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWise(string stype, string nature)
    {
        DataSet dsData = new DataSet();
        try
        {
            string ctin = "All";
            string cname = "";
            string pos = "";
            // Optional filters default to "All" for ctin and empty strings for cname and pos.
            if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();
            if (QueryParams["cname"] != null) cname = QueryParams["cname"].ToString();
            if (QueryParams["pos"] != null) pos = QueryParams["pos"].ToString();



            int yr = int.Parse(QueryParams["year"]);
            int month = int.Parse(QueryParams["period"]);
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, yr);
            // The action is always "period" and the report is always 1. The rest come from the
            // query string and sCodeNo, in the same order as the names.
            dsData = Conn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Summary_Recordwise", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter", new object[] { "period", sCodeNo, nature, month, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString() });
            dsData.DataSetName = "Resultset";
            dsData.Tables[0].TableName = "GSTR2A";

        }
        catch (Exception)
        {
            dsData = null;
        }
        return dsData;
    }

    /// <summary>
    /// Unless filter is "4", drops invidGSTN so that rows differing only in that column collapse.
    /// It then keeps distinct rows across all remaining columns.
    /// </summary>
    private DataTable RemoveDuplicateRecord2(DataTable dt)
    {
        if (QueryParams["filter"].ToString() != "4")
            if (dt.Columns.Contains("invidGSTN"))
                dt.Columns.Remove("invidGSTN");

        DataView view = dt.DefaultView;

        // ToTable works on DefaultView, so any row filter or sort set on the view also applies to
        // the result.
        dt = view.ToTable(true);


        return dt;
    }
    /// <summary>
    /// Reduces the table to its distinct (ctin, cname) pairs, and every other column is dropped.
    /// </summary>
    private DataTable RemoveDuplicateRecord(DataTable dt)
    {
        DataView view = dt.DefaultView;

        dt = view.ToTable(true, "ctin", "cname");


        return dt;
    }
    /// <summary>
    /// Loads the GSTR-2A/2B reconciliation through usp_gst_Report_GSTR2A_RecNew. For a consolidated
    /// 2B report, it can combine two inter-period passes and remove duplicates. Any exception
    /// returns null.
    /// </summary>
    private DataSet Reconciliation_SummaryRecordWiseNew(string stype, string nature)
    {

        DataSet dsData = new DataSet();
        try
        {
            string ctin = "All";
            string cname = "";
            string pos = "";
            string ratewiseflag = "";
            
            if (QueryParams["ctin"] != null) ctin = QueryParams["ctin"].ToString();
            if (QueryParams["cname"] != null) cname = QueryParams["cname"].ToString();
            if (QueryParams["pos"] != null) pos = QueryParams["pos"].ToString();
            if (QueryParams["ratewiseflag"] != null) ratewiseflag = QueryParams["ratewiseflag"].ToString();

            // InterPeriodOption is a page-level field, so the value set here is also seen by later
            // code on the same page instance.
            if (QueryParams["InterPeriodOption"] != null) InterPeriodOption = QueryParams["InterPeriodOption"].ToString();
            int yr = int.Parse(QueryParams["year"]);
            int month = int.Parse(QueryParams["period"]);
            string consiflag = "0";
            if (QueryParams["consiflag"] != null) consiflag = QueryParams["consiflag"].ToString();
            EvraNia.CommFunctions.dataConnSQL Conn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, yr);

            int periodFrom = 0;
            int periodTo = 0;
            // A pFrom or pTo of "undefined" is treated as absent. If both are absent, the range is
            // the single period: period=6 gives periodFrom = periodTo = 6.
            if (QueryParams["pFrom"] != null)
                if (QueryParams["pFrom"].ToString() != "undefined")
                    periodFrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null)
                if (QueryParams["pTo"].ToString() != "undefined")
                    periodTo = int.Parse(QueryParams["pTo"]);

            if (periodFrom == 0 && periodTo == 0)
                periodFrom = periodTo = month;

            // ImpgSezOnly defaults to 0 and comes from impg_sez when present.
            int ImpgSezOnly = 0;

            if (QueryParams["impg_sez"] != null)
                ImpgSezOnly = int.Parse(QueryParams["impg_sez"]);


            // Only a consolidated 2B request (consiflag "1") takes this path. Filters 3, 4 and 5
            // make a single call with InterPeriodOption "1". Other filters first call with "0".
            if (ReportId.ToUpper() == "2B" && consiflag == "1")
            {
                if (QueryParams["filter"].ToString() == "5" || QueryParams["filter"].ToString() == "3" || QueryParams["filter"].ToString() == "4")
                    InterPeriodOption = "1";
                else
                    InterPeriodOption = "0";
                DataSet ds1 = Conn.FillDataset("usp_gst_Report_GSTR2A_RecNew", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter~@ratewiseflag~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly", new object[] { "period", sCodeNo, nature, month, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString(), ratewiseflag, ReportId, InterPeriodOption, periodFrom, periodTo, ImpgSezOnly });
                ds1.Tables[0].TableName = "GSTR2A";
                // For filters other than 3, 4 and 5, a second call with InterPeriodOption "1" is
                // appended. The field is left as "1" afterwards.
                if (QueryParams["filter"].ToString() != "5" && QueryParams["filter"].ToString() != "3" && QueryParams["filter"].ToString() != "4")
                {
                    InterPeriodOption = "1";
                    DataSet ds2 = Conn.FillDataset("usp_gst_Report_GSTR2A_RecNew", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter~@ratewiseflag~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly", new object[] { "period", sCodeNo, nature, month, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString(), ratewiseflag, ReportId, InterPeriodOption, periodFrom, periodTo, ImpgSezOnly });
                    ds2.Tables[0].TableName = "GSTR2A";

                    // The tables have no primary key, so Merge appends rows, and rows returned by
                    // both calls appear twice until the duplicate removal below.
                    ds1.Tables[0].Merge(ds2.Tables[0]);
                    ds1.Tables[1].Merge(ds2.Tables[1]);
                }

                // Duplicate removal also runs after a single call. Table 0 becomes only distinct
                // ctin/cname pairs, and table 1 becomes distinct rows.
                DataTable dt = RemoveDuplicateRecord(ds1.Tables[0]);
                DataTable dt2 = RemoveDuplicateRecord2(ds1.Tables[1]);
                dsData.Tables.Add(dt.Copy());
                dsData.Tables.Add(dt2.Copy());
                dsData.DataSetName = "Resultset";
                dsData.Tables[0].TableName = "GSTR2A";
            }
            else
            {
                // All other requests make one call using whatever InterPeriodOption holds at this
                // point, from the query string or an earlier assignment.
                dsData = Conn.FillDataset("usp_gst_Report_GSTR2A_RecNew", "@action~@codeno~@nature~@period~@report~@type~@ctin~@cname~@pos~@filter~@ratewiseflag~@ReportId~@InterPeriodOption~@periodFrom~@periodTo~@ImpgSezOnly", new object[] { "period", sCodeNo, nature, month, 1, stype, ctin, cname, pos, QueryParams["filter"].ToString(), ratewiseflag, ReportId, InterPeriodOption, periodFrom, periodTo, ImpgSezOnly });
                dsData.DataSetName = "Resultset";
                dsData.Tables[0].TableName = "GSTR2A";
            }

        }
        catch (Exception)
        {
            dsData = null;
        }
        return dsData;
    }

    #region :: ROUND VALUE COMMON ::
    /// <summary>
    /// Converts any value through its string form to a decimal rounded to two places. Null or
    /// non-numeric input gives 0, and 12.345 gives "12.35" and then 12.35.
    /// </summary>
    public static decimal CDec(object value)
    {
        decimal dTemp = 0;
        decimal.TryParse(value + "", out dTemp);
        return Convert.ToDecimal(dTemp.ToString("0.00"));

    }
    #endregion
    /// <summary>
    /// Adds a worksheet and writes two header rows at index sheetno: the client name with GSTIN and
    /// financial year, then the report title. It returns 3, the first free row. A missing or
    /// non-numeric year, period or filter throws.
    /// </summary>
    private int addNewSheetnote(ref IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        System.Drawing.ColorTranslator.FromHtml("#fdd1da");
        int yr = int.Parse(QueryParams["year"]);
        int month = int.Parse(QueryParams["period"]);

        string CmpName = "GSTR-2A Reconciliation Details";
        // Filters 1, 2, 3, 4 and 5 each add a status in brackets to the title. Any other filter
        // leaves the title plain.
        if (ReportId == "2B") CmpName = "GSTR-2B Reconciliation Details";
        string filtertxt = "";
        if (int.Parse(QueryParams["filter"]) == 1) filtertxt = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filtertxt = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filtertxt = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            filtertxt = "Not in GSTR-2A";
            if (ReportId == "2B") filtertxt = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) filtertxt = "Not in Records";

        if (filtertxt.Trim() != "")
            CmpName = CmpName + " (" + filtertxt + ")";
        if (month != 0)
        {

            GstReporting.clspcommon cpf = new GstReporting.clspcommon();
            int periodfrom = 0;
            int periodto = 0;
            if (QueryParams["pFrom"] != null)
                if (QueryParams["pFrom"].ToString() != "undefined")
                    periodfrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null)
                if (QueryParams["pTo"].ToString() != "undefined")
                    periodto = int.Parse(QueryParams["pTo"]);

            // A pFrom/pTo range shows as "From-To" month names. Otherwise the single period month
            // is shown, and period 0 shows "All".
            if (periodfrom == 0 && periodto == 0)
                CmpName = CmpName + "  Month : " + cpf.Return_MonName(month);
            else
            {
                CmpName = CmpName + "  Month : " + cpf.Return_MonName(periodfrom) + "-" + cpf.Return_MonName(periodto);
            }
        }
        else
        CmpName = CmpName + "  Month : All";
        // The client line is merged across 44 columns, or 15 for filter 3.
        int ColSpanNo = 44;
        if (int.Parse(QueryParams["filter"]) == 3)
            ColSpanNo = 15;
        book.Worksheets.Add();
        int ri = 1;
        string cRow = "";
        cRow = "A" + ri.ToString();

        EvraNia.Coffice ob = new EvraNia.Coffice();
        DataRow dro = ob.GetClientDetailDro("Name", sCodeNo, 0);
        string clName = dro["Name"].ToString();
        string clGstin = dro["GSTIN"].ToString();
        // Example: yr 2023 gives "F.Y.:2023-2024".
        string fyr = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
        clName = clName + " (" + clGstin + ") (" + fyr + ")";

        // ri is still 1 here, so the sheet is named stype followed by "1".
        book.Worksheets[sheetno].Name = stype + ri.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[cRow].Value = clName;
        book.Worksheets[sheetno].Cells[cRow].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, ColSpanNo].Merge();
        ri++;
        // For filter 4, the title goes to O2 and is merged across columns 15-26. Otherwise it goes
        // to A2 and is merged across columns 1-12.
        if (int.Parse(QueryParams["filter"]) != 4)
        {
            cRow = "A" + ri.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cRow].Value = CmpName;
            book.Worksheets[sheetno].Cells[cRow].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 1, 2, 12].Merge();
        }
        else
        {
            cRow = "O" + ri.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cRow].Value = CmpName;
            book.Worksheets[sheetno].Cells[cRow].Font.Bold = true;
            book.Worksheets[sheetno].Range[2, 15, 2, 26].Merge();
        }
        ri++;
        return ri;
    }
    /// <summary>
    /// Returns the column label for the source return, which is 2B only when ReportId is exactly
    /// "2B" and 2A otherwise.
    /// </summary>
    private string getAsper2a2b()
    {
        if (ReportId == "2B")
            return "As per GSTR-2B";
        else
            return "As per GSTR-2A";
    }
    #endregion
    #endregion
}
