/*
 * Builds two GSTR-2B reconciliation outputs for the page, using the financial year from the
 * request and the page's sCodeNo. The first method fills an Excel count-report template from a
 * stored procedure's two result tables. It covers 24 months from April and ends the request by
 * sending the workbook, either as base64 text or as an xls attachment. The second method turns a
 * dataset of invoice rows tagged 'soft' or 'gstn' into a flat table with three rows per invoice:
 * records, GSTR-2A and difference. The two methods share no state and do not call each other.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Excel;
using System.Web.SessionState;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Writes monthly totals and a per-date count grid for 24 months starting in April of the
    /// "year" value, then ends the response with the workbook. Columns C to N hold the first year's
    /// twelve months and O to Z the second year's.
    /// </summary>
    private void fillExcelInterPeriodReconciliation2B()
    {
        // int.Parse throws when "year" is missing or not numeric, so nothing is sent back in that
        // case.
        int iFY = int.Parse(Request.QueryString["year"]);
        string xlfilepath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR2B_Count_Report.xls");
        // The template is read fully into memory, and the workbook is saved only to a stream or
        // the response, so the file on disk is never changed.
        byte[] template1 = File.ReadAllBytes(xlfilepath);
        MemoryStream tmpMS = new MemoryStream(template1);

        NativeExcel.IWorkbook objWB = NativeExcel.Factory.OpenWorkbook(tmpMS);

        DateTime dtFrom = new DateTime(iFY, 4, 1);
        DateTime dtTo = dtFrom.AddMonths(24);
        DateTime dtTo2 = dtTo.AddDays(-1);

        // Example: iFY 2023 puts "2023-24" over column C and "2024-25" over column O, the first
        // column of the second year.
        objWB.Worksheets[1].Cells["C1"].Value = iFY + "-" + (iFY + 1).ToString().Substring(2);
        objWB.Worksheets[1].Cells["O1"].Value = (iFY + 1) + "-" + (iFY + 2).ToString().Substring(2);

        // Columns are tracked as character codes: 'C' is 67, and 24 months end at 67 + 23 = 90,
        // which is 'Z', so one letter always suffices.
        int xlColIndex = Convert.ToChar("C");

        DataSet ds = new DataSet();
        EvraNia.CommFunctions.dataConnSQL dtCount = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iFY);
        // The first table holds labelled total rows keyed by "id", with one column per month. The
        // second holds per-date counts with columns dst, xlColIndex and cnt.
        ds = dtCount.FillDataset("usp_Gst_GSTR2B_Reconciliation_Report", "@type~@codeno", "cross_match", sCodeNo);
        DataTable dt = ds.Tables[0];
        DataTable dt1 = ds.Tables[1];

        DateTime dt11 = new DateTime(iFY, 4, 1);
        // Renames the month columns to MMyyyy so later lookups can use dtFrom.ToString("MMyyyy").
        // The pad width is i + 1, so the first year's columns must arrive as "04" to "03" and the
        // second year's as "004" to "003", while dt11 keeps advancing across both passes. Example:
        // on the second pass's first step dt11 is April 2024, so "004" becomes "042024". If a name
        // is absent, dt.Columns[s6] is null and the rename throws.
        for (int i = 1; i <= 2; i++)
        {
            for (int j = 1; j <= 12; j++)
            {
                int h = dt11.Month;
                string s6 = h.ToString().PadLeft(i + 1, '0');
                dt.Columns[s6].ColumnName = dt11.ToString("MMyyyy");
                dt11 = dt11.AddMonths(1);
            }
        }

        dt.AcceptChanges();
        //fill count of starting column of count section
        DataView dv = dt.DefaultView;
        dtFrom = new DateTime(iFY, 4, 1);
        dtTo = dtFrom.AddMonths(24).AddDays(-1);
        xlColIndex = Convert.ToChar("C");
        // For each of the 24 months, reads four labelled rows from the totals table into rows 3 to
        // 6 of that month's column. Each RowFilter replaces the previous one, so dv[0] is the
        // first row with the current id. A missing id row or an unparsable value leaves iCnt at
        // zero, and zero is never written, so the template cell keeps whatever it already held.
        while (dtFrom <= dtTo)
        {
            decimal iCnt = new decimal(0);

            dv.RowFilter = "id = 'Gstn-Total'";
            if (dv.Count > 0)
                decimal.TryParse(dv[0][dtFrom.ToString("MMyyyy")].ToString(), out iCnt);
            if (iCnt != new decimal(0))
                objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "3"].Value = iCnt;

            iCnt = new decimal(0);
            dv.RowFilter = "id = 'Gstn-reconCp'";
            if (dv.Count > 0)
                decimal.TryParse(dv[0][dtFrom.ToString("MMyyyy")].ToString(), out iCnt);
            if (iCnt != new decimal(0))
                objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "4"].Value = iCnt;

            iCnt = new decimal(0);
            dv.RowFilter = "id = 'Gstn-reconOp'";
            if (dv.Count > 0)
                decimal.TryParse(dv[0][dtFrom.ToString("MMyyyy")].ToString(), out iCnt);
            if (iCnt != new decimal(0))
                objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "5"].Value = iCnt;

            iCnt = new decimal(0);
            dv.RowFilter = "id = 'B2BA-replaced'";
            if (dv.Count > 0)
                decimal.TryParse(dv[0][dtFrom.ToString("MMyyyy")].ToString(), out iCnt);
            if (iCnt != new decimal(0))
                objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "6"].Value = iCnt;

            // Row 7 of each month column is only styled green and bold; no value goes there.
            objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "7"].Font.Color = System.Drawing.Color.Green;
            objWB.Worksheets[1].Cells[Convert.ToChar(xlColIndex).ToString() + "7"].Font.Bold = true;

            dtFrom = dtFrom.AddMonths(1);
            xlColIndex++;
        }

        // The new column records which sheet row each count belongs to, and it is filled in the
        // loop below.
        dt1.Columns.Add(new DataColumn("xlRowIndex", typeof(int)));
        dt1.AcceptChanges();
        dv = dt1.DefaultView;
        // Distinct dst values become the sheet rows; no sort is applied here, so their order comes
        // from dt1's row order.
        DataTable uniquedaysonly = dv.ToTable(true, new string[] { "dst" });

        //fill count section
        int xlRowIndex = 11;
        // Each distinct date gets one sheet row, counting down from row 11, labelled "MMM, yy" in
        // column A. Every dt1 row with that date is tagged with that row number. Example: three
        // dates get rows 11, 12 and 13.
        foreach (DataRow dr in uniquedaysonly.Rows)
        {
            DateTime drtr = Convert.ToDateTime(dr["dst"]);
            objWB.Worksheets[1].Cells["A" + xlRowIndex].Value = drtr.ToString("MMM, yy");
            // Matching rows are found by writing the date back into the filter expression as
            // dd/MM/yyyy text.
            DataRow[] drtst1 = dt1.Select("dst = '" + drtr.ToString("dd/MM/yyyy") + "'");
            foreach (DataRow drtst in drtst1)
                drtst["xlRowIndex"] = xlRowIndex;
            xlRowIndex++;
        }
        dt1.AcceptChanges();
        // Writes each count at its tagged row and at the numeric column supplied by the procedure.
        // Each row needs a tagged row number and whole-number xlColIndex and cnt values, because
        // int.Parse throws on the empty text produced by a null value.
        foreach (DataRow dr1 in dt1.Rows)
            objWB.Worksheets[1].Cells[int.Parse(dr1["xlRowIndex"] + ""), int.Parse(dr1["xlColIndex"] + "")].Value = int.Parse(dr1["cnt"] + "");

        //sum of count
        int iStRow = 11;
        // iEnRow is the first row after the date rows and becomes the totals row. Example: dates
        // in rows 11 to 13 each get =SUM(Cn:Zn) in column AA, and row 14 is labelled "B1.". With
        // no dates the loop does nothing and row 11 receives the label.
        int iEnRow = iStRow + uniquedaysonly.Rows.Count;
        for (; iStRow < iEnRow; iStRow++)
        {
            objWB.Worksheets[1].Cells["AA" + iStRow].Formula = "=SUM(C" + iStRow + ":Z" + iStRow + ")";
            objWB.Worksheets[1].Cells["AA" + iStRow].Interior.Color = System.Drawing.Color.FromArgb(204, 255, 255);
        }

        objWB.Worksheets[1].Cells["A" + iEnRow].Value = "B1.";
        objWB.Worksheets[1].Cells["A" + iEnRow].Font.Bold = true;
        objWB.Worksheets[1].Cells["A" + iEnRow].Font.Color = System.Drawing.Color.Maroon;

        // Borders run from header row 10 down to and including the totals row.
        objWB.Worksheets[1].Range["A10:AA" + iEnRow].Borders.LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        //count total
        string excelcolidx, sRange, sRange2;
        int iTotrow, iStRow1, iEnRow1;
        iTotrow = iEnRow;
        iStRow1 = 11;
        // Column totals are written only when at least one date row exists; with none, the ranges
        // would run from row 11 up to row 10.
        if (uniquedaysonly.Rows.Count > 0)
        {
            // iStRow is reused here as a column character code from 'C' to 'Z'. Each column's
            // total sits in the totals row and sums from row 11 to the row above it. Example: a
            // totals row of 14 gives =SUM(D11:D13) in D14. Column AA gets no total.
            iStRow = Convert.ToChar("C");
            iEnRow = iStRow + 23;
            for (; iStRow <= iEnRow; iStRow++)
            {
                excelcolidx = Convert.ToChar(iStRow).ToString() + iTotrow;
                sRange = Convert.ToChar(iStRow).ToString() + "11";
                sRange2 = Convert.ToChar(iStRow).ToString() + (iTotrow - 1);
                objWB.Worksheets[1].Cells[excelcolidx].Formula = "=SUM(" + sRange + ":" + sRange2 + ")";
                objWB.Worksheets[1].Cells[excelcolidx].Font.Bold = true;
                objWB.Worksheets[1].Cells[excelcolidx].Interior.Color = System.Drawing.Color.FromArgb(204, 255, 204);
                iStRow1++;
            }
        }

        tmpMS.Position = 0;
        byte[] fileData1 = tmpMS.ToArray();
        tmpMS.Close();
        tmpMS.Dispose();
        // When UtilInstal is "1", the saved workbook goes into hdnExcelData and is written as
        // base64 text as the whole response. Otherwise it streams as an xls attachment.
        // Response.End stops the request in both branches.
        if (UtilInstal == "1")
        {
            MemoryStream ms = new MemoryStream();
            objWB.SaveAs(ms);
            ms.Position = 0;
            fileData1 = ms.ToArray();

            hdnExcelData.Value = Convert.ToBase64String(fileData1);

            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
            return;
        }
        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
        // Example: sCodeNo "A12" yields the file name "A12-CountReport.xls".
        Response.AddHeader("Content-Disposition", "attachment;filename=" + sCodeNo + "-CountReport.xls");
        objWB.SaveAs(Response.OutputStream);
        Response.End();
    }

    /// <summary>
    /// Builds a 15-column table from ds.Tables[0] with exactly three rows per distinct invid and
    /// period pair: the 'soft' (records) row, the 'gstn' (GSTR-2A) row and a Difference row that
    /// may be blank. Every branch below adds exactly one row per step, which keeps that layout.
    /// </summary>
    private DataTable print_GSTR_2B_Recon_recordwiseDetailsxlsx(int sheetno, string nature, DataSet ds)
    {
        string matchText = "", periodMismatch = "", inumMismatch = "", posMismatch = "", idtMismatch = "", matchlevel = "", matchlevel_desc = "";
        string source_phy = "", source_gstn = "", inum_phy = "", inum_gstn = "", pos_phy = "", pos_gstn = "", idt_phy = "", idt_gstn = "";
        int irow = 0;
        int iGstn = irow, iPhy = irow;
        string sendmail = QueryParams["sendmail"];
        string mailgrid = QueryParams["mailgrid"];
        string Emailid = QueryParams["Emailid"];
        if ((Emailid ?? null) != null)
            Emailid = QueryParams["Emailid"].ToString();

        // int.Parse throws when "year" or "period" is missing or not numeric.
        int iFY = int.Parse(QueryParams["year"]);
        int iPeriod = int.Parse(QueryParams["period"]);
        string ownctin = "" + QueryParams["ctin"];
        string ownname = "" + QueryParams["cname"];

        string vHeading = "GSTR-2A Reconciliation Summary";
        string filtername = "";
        // "filter" is parsed again at each use. Value 3 also suppresses the GSTR-2A side below,
        // and 4 suppresses the records side.
        if (int.Parse(QueryParams["filter"]) == 1) filtername = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filtername = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filtername = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) filtername = "Not in GSTR-2A";
        if (int.Parse(QueryParams["filter"]) == 4) filtername = "Not in Records";
        if (filtername.Trim() != "")
            vHeading += " (" + filtername + ")";

        // Period 0 stands for all months; any other value is turned into a month name by
        // Return_MonName.
        if (iPeriod != 0)
        {
            GstReporting.clspcommon commMethod = new GstReporting.clspcommon();
            vHeading += "  Month : " + commMethod.Return_MonName(iPeriod);
        }
        else
            vHeading += "  Month : All";

        string idr = "";
        Pridedor THeBase = new Pridedor();

        DataRow dtClientData = THeBase.GetClientDetailDro("Name", sCodeNo, 0);
        String gstNo = dtClientData["Name"].ToString();
        String taxPayerName = dtClientData["GSTIN"].ToString();

        String fyInfo = "F.Y.:" + iFY.ToString() + "-" + Convert.ToString(iFY + 1);
        String title = gstNo + " (" + taxPayerName + ") (" + fyInfo + ")";

        // Every dt.Rows.Add below passes fifteen values in this column order, and the six amount
        // columns take decimals.
        DataTable dt = new DataTable();
        dt.Columns.Add("Sr");
        dt.Columns.Add("Source");
        dt.Columns.Add("Period");
        dt.Columns.Add("Invoice No"); dt.Columns.Add("Place of supply"); dt.Columns.Add("Invoice Date");
        dt.Columns.Add("Invoice Value", typeof(decimal));
        dt.Columns.Add("Taxable Value", typeof(decimal)); dt.Columns.Add("IGST", typeof(decimal)); dt.Columns.Add("CGST", typeof(decimal)); dt.Columns.Add("SGST", typeof(decimal)); dt.Columns.Add("CESS", typeof(decimal));
        dt.Columns.Add("CFS"); dt.Columns.Add("RC");
        dt.Columns.Add("Remark/Matching Criteria");

        string nature1 = "", nature2 = "", nature3 = "", sPeriod = "", sinum = "", stategst = "", idt = "", cfs = "", rc = "";

        // Soft and Gstn hold each side's amounts for the difference. Gst holds what the row being
        // added shows. Diff is Gstn minus Soft.
        decimal valSoft = new decimal(0), txvalSoft = new decimal(0), iamtSoft = new decimal(0), camtSoft = new decimal(0), samtSoft = new decimal(0), csamtSoft = new decimal(0);
        decimal valGstn = new decimal(0), txvalGstn = new decimal(0), iamtGstn = new decimal(0), camtGstn = new decimal(0), samtGstn = new decimal(0), csamtGstn = new decimal(0);
        decimal valGst = new decimal(0), txvalGst = new decimal(0), iamtGst = new decimal(0), camtGst = new decimal(0), samtGst = new decimal(0), csamtGst = new decimal(0);
        decimal valDiff = new decimal(0), txvalDiff = new decimal(0), iamtDiff = new decimal(0), camtDiff = new decimal(0), samtDiff = new decimal(0), csamtDiff = new decimal(0);
        int iRec = 0;
        int iCount1 = 0;
        DataRow[] dr1 = null;
        idr = "";
        dr1 = null;
        DataView dv = ds.Tables[0].DefaultView;
        // Each distinct invid and period pair is one invoice. A blank period means the lookup uses
        // invid alone. Both values go into the filter unquoted, so they are read as numbers.
        DataTable gstinwithPeriod = dv.ToTable(true, "invid", "period");
        string invid = "";
        string rperiod = "";
        for (iRec = 0; iRec < gstinwithPeriod.Rows.Count; iRec++)
        {
            nature1 = ""; nature2 = ""; nature3 = ""; sPeriod = ""; sinum = ""; stategst = ""; idt = ""; cfs = ""; rc = "";
            valGst = new decimal(0); txvalGst = new decimal(0); iamtGst = new decimal(0); camtGst = new decimal(0); samtGst = new decimal(0); csamtGst = new decimal(0);
            invid = gstinwithPeriod.Rows[iRec]["invid"].ToString();
            rperiod = gstinwithPeriod.Rows[iRec]["period"].ToString();
            if (rperiod.Trim() == "")
                idr = "invid = " + invid + " and source = 'soft'";
            else
                idr = "invid = " + invid + " and period = " + rperiod + " and source = 'soft'";

            dr1 = ds.Tables[0].Select(idr);
            // Sr counts invoices, not rows, and appears only on the first of each invoice's three
            // rows.
            iCount1++; nature3 = iCount1.ToString();
            if (int.Parse(QueryParams["filter"]) != 4) nature2 = "As per Records";

            valSoft = new decimal(0); txvalSoft = new decimal(0); iamtSoft = new decimal(0); camtSoft = new decimal(0); samtSoft = new decimal(0); csamtSoft = new decimal(0);
            valGstn = new decimal(0); txvalGstn = new decimal(0); iamtGstn = new decimal(0); camtGstn = new decimal(0); samtGstn = new decimal(0); csamtGstn = new decimal(0);
            valDiff = new decimal(0); txvalDiff = new decimal(0); iamtDiff = new decimal(0); camtDiff = new decimal(0); samtDiff = new decimal(0); csamtDiff = new decimal(0);
            // irow and iGstn act as flags: each becomes 1 only when its side's row is found and
            // used in this pass, and both reset for every invoice.
            irow = 0; iGstn = irow; iPhy = irow;
            if (int.Parse(QueryParams["filter"]) != 4)
                if (dr1.Length > 0)
                {
                    // Only the first matching records row is used, even if Select returns more.
                    iPhy = 0; irow = 1;

                    source_phy = dr1[iPhy]["swperiod"].ToString();
                    // The period text joins getMonthshortFirstThree's result for swperiod with
                    // source_year, separated by a comma.
                    sPeriod = getMonthshortFirstThree(source_phy) + "," + dr1[iPhy]["source_year"].ToString();
                    string datanum = dr1[iPhy]["inum"].ToString();
                    inum_phy = datanum;
                    sinum = datanum;
                    stategst = gststatenamebygstcode(dr1[iPhy]["pos"].ToString());
                    pos_phy = dr1[iPhy]["pos"].ToString();

                    datanum = dr1[iPhy]["idt"].ToString();
                    // Dates are parsed with Convert.ToDateTime under the current culture and
                    // reformatted as dd/MMM/yyyy. idt_phy keeps that text, so the later comparison
                    // with the GSTR-2A date is between the same format.
                    if (datanum.Trim() != "") datanum = Convert.ToDateTime(datanum).ToString("dd/MMM/yyyy");
                    idt_phy = datanum;
                    idt = datanum;

                    // Each amount is kept twice: the Soft copy feeds the difference, and the Gst
                    // copy fills the row being added.
                    valSoft = CDec(dr1[iPhy]["val"].ToString());
                    valGst = valSoft;
                    txvalSoft = CDec(dr1[iPhy]["txval"].ToString());
                    txvalGst = txvalSoft;
                    iamtSoft = CDec(dr1[iPhy]["iamt"].ToString());
                    iamtGst = iamtSoft;
                    camtSoft = CDec(dr1[iPhy]["camt"].ToString());
                    camtGst = camtSoft;
                    samtSoft = CDec(dr1[iPhy]["samt"].ToString());
                    samtGst = samtSoft;
                    csamtSoft = CDec(dr1[iPhy]["csamt"].ToString());
                    csamtGst = csamtSoft;
                    cfs = getYesNo(dr1[iPhy]["cfs"].ToString());
                    rc = getYesNo(dr1[iPhy]["rchrg"].ToString());
                    nature1 = dr1[iPhy]["remark"].ToString();

                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
                }
                else
                {
                    // With no records row found, a row carrying only Sr and "As per Records" keeps
                    // the three-row layout. Under filter 4 the row carries Sr alone.
                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
                }
            else
                dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);

            if (rperiod.Trim() == "")
                idr = "invid = " + invid + " and source = 'gstn'";
            else
                idr = "invid = " + invid + " and period = " + rperiod + " and source = 'gstn'";

            dr1 = ds.Tables[0].Select(idr);
            // Clearing these before the GSTR-2A row means Sr shows only on the records row.
            nature1 = ""; nature2 = ""; nature3 = ""; sPeriod = ""; sinum = ""; stategst = ""; idt = ""; cfs = ""; rc = "";
            valGst = new decimal(0); txvalGst = new decimal(0); iamtGst = new decimal(0); camtGst = new decimal(0); samtGst = new decimal(0); csamtGst = new decimal(0);
            if (int.Parse(QueryParams["filter"]) != 3) nature2 = "As per GSTR-2A";

            matchlevel = "";
            matchlevel_desc = "";
            // Under filter 3 the GSTR-2A side is skipped, so its amounts stay zero and its row is
            // empty.
            if (int.Parse(QueryParams["filter"]) != 3)
                if (dr1.Length > 0)
                {

                    iPhy = 0;
                    iGstn = 1;
                    // matchlevel and its description come from the GSTR-2A row only. Without that
                    // row both stay empty, which counts as not "ok" below.
                    matchlevel = dr1[iPhy]["matchlevel"].ToString();
                    matchlevel_desc = dr1[iPhy]["matchlevel_desc"].ToString();

                    string period_gstn = dr1[iPhy]["period"].ToString();
                    source_gstn = dr1[iPhy]["swperiod"].ToString();
                    sPeriod = getMonthshortFirstThree(source_gstn) + "," + dr1[iPhy]["source_year"].ToString();
                    string datanum = dr1[iPhy]["inum"].ToString();
                    inum_gstn = datanum;
                    sinum = datanum;
                    stategst = gststatenamebygstcode(dr1[iPhy]["pos"].ToString());
                    pos_gstn = dr1[iPhy]["pos"].ToString();

                    datanum = dr1[iPhy]["idt"].ToString();
                    if (datanum.Trim() != "") datanum = Convert.ToDateTime(datanum).ToString("dd/MMM/yyyy");
                    idt_gstn = datanum;
                    idt = datanum;

                    valGstn = CDec(dr1[iPhy]["val"].ToString());
                    valGst = valGstn;
                    txvalGstn = CDec(dr1[iPhy]["txval"].ToString());
                    txvalGst = txvalGstn;
                    iamtGstn = CDec(dr1[iPhy]["iamt"].ToString());
                    iamtGst = iamtGstn;
                    camtGstn = CDec(dr1[iPhy]["camt"].ToString());
                    camtGst = CDec(dr1[iPhy]["camt"].ToString());
                    samtGstn = CDec(dr1[iPhy]["samt"].ToString());
                    samtGst = CDec(dr1[iPhy]["samt"].ToString());
                    csamtGstn = CDec(dr1[iPhy]["csamt"].ToString());
                    csamtGst = CDec(dr1[iPhy]["csamt"].ToString());
                    cfs = getYesNo(dr1[iPhy]["cfs"].ToString());
                    rc = getYesNo(dr1[iPhy]["rchrg"].ToString());

                    nature1 = dr1[iPhy]["remark"].ToString();

                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
                }
                else
                {
                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
                }
            else
                dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
            // Differences are GSTR-2A minus records, and a missing side counts as zero because the
            // amounts reset per invoice. Example: records 1000 and GSTR-2A 1180 give 180; with no
            // records row the difference is 1180.
            valDiff = valGstn - valSoft;
            txvalDiff = txvalGstn - txvalSoft;
            iamtDiff = iamtGstn - iamtSoft;
            camtDiff = camtGstn - camtSoft;
            samtDiff = samtGstn - samtSoft;
            csamtDiff = csamtGstn - csamtSoft;

            matchText = "";
            // Match text and the four field comparisons are set only when both sides were found
            // and the trimmed, lower-cased description is not "ok". The *_phy and *_gstn values
            // carry over between invoices, but both flags must be set in this pass, so each
            // comparison uses the current invoice's values.
            if (irow > 0 && iGstn > 0) if (matchlevel_desc.Trim().Trim().ToLower() != "ok") matchText = fnMatchLevelText(matchlevel.ToString());
            periodMismatch = "";
            if (irow > 0 && iGstn > 0) if (matchlevel_desc.Trim().Trim().ToLower() != "ok") periodMismatch = source_gstn == source_phy ? "" : "Mismatch";
            inumMismatch = "";
            if (irow > 0 && iGstn > 0) if (matchlevel_desc.Trim().Trim().ToLower() != "ok") inumMismatch = inum_gstn == inum_phy ? "" : "Mismatch";
            posMismatch = "";
            if (irow > 0 && iGstn > 0) if (matchlevel_desc.Trim().Trim().ToLower() != "ok") posMismatch = pos_gstn == pos_phy ? "" : "Mismatch";
            idtMismatch = "";
            if (irow > 0 && iGstn > 0) if (matchlevel_desc.Trim().Trim().ToLower() != "ok") idtMismatch = idt_gstn == idt_phy ? "" : "Mismatch";

            nature1 = ""; nature2 = ""; nature3 = ""; sPeriod = ""; sinum = ""; stategst = ""; idt = ""; cfs = ""; rc = "";
            valGst = new decimal(0); txvalGst = new decimal(0); iamtGst = new decimal(0);
            camtGst = new decimal(0); samtGst = new decimal(0); csamtGst = new decimal(0);
            // The third row is filled only when the description is not "ok" and there is a text
            // mismatch or a nonzero amount difference. The four mismatch flags only decide whether
            // the row is filled; none of them is shown in it. In every other case a blank row is
            // added so the invoice still takes three rows.
            if (matchlevel_desc.Trim().Trim().ToLower() != "ok"
                && (matchText.Trim() != "" || periodMismatch.Trim() != "" || inumMismatch.Trim() != "" || posMismatch.Trim() != "" || idtMismatch.Trim() != "" || valDiff != new decimal(0) || txvalDiff != new decimal(0) || iamtDiff != new decimal(0) || camtDiff != new decimal(0) || samtDiff != new decimal(0) || csamtDiff != new decimal(0)))
            {
                // Under filters 3 and 4 the third row stays blank. Otherwise it carries the six
                // differences and the match text, with the other text columns empty. Example:
                // equal amounts but "INV1" against "INV-1" with description "partial" gives a
                // zero-amount Difference row remarked by fnMatchLevelText.
                if (int.Parse(QueryParams["filter"]) != 4 && int.Parse(QueryParams["filter"]) != 3)
                {
                    nature2 = "Difference";
                    valGst = valDiff;
                    txvalGst = txvalDiff;
                    iamtGst = iamtDiff;
                    camtGst = camtDiff;
                    samtGst = samtDiff;
                    csamtGst = csamtDiff;
                    nature1 = matchText;
                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
                }
                else
                    dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
            }
            else
            {
                dt.Rows.Add(nature3, nature2, sPeriod, sinum, stategst, idt, valGst, txvalGst, iamtGst, camtGst, samtGst, csamtGst, cfs, rc, nature1);
            }
        }

        return dt;
    }
}
