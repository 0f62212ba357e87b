/*
 * Builds downloadable Excel reports for a page whose entry point
 * `fillExcelInterPeriodReconciliation` picks a report from the "form" query value. The 2A report
 * covers 24 monthly columns and the 4A report covers four quarterly columns. Each fills a template
 * workbook from the two tables a stored procedure returns, then adds SUM formulas. The two
 * annexure printers read a JSON table from the request body and load client details through
 * `GetPinfoData`, which composes the address with `GetAddressDetailByCode`. All report paths
 * either write the workbook as Base64 text (also kept in Session) or stream it as an .xls
 * attachment, and then end the response.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using EvraNia;
using System.Globalization;
using Newtonsoft.Json;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Drawing;
using NativeExcel;
using GSTExtLib;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    #region "generateExcel Methods"

    /// <summary>
    /// Maps a section id and row serial to a sub-heading and returns an empty string for any other
    /// pair. The ifs are independent, but no two conditions can both match, so the result is the
    /// single matching heading.
    /// </summary>
    private string get_HeadingCompare4x(string mst_id, string RowSrNo)
    {
        string HeadingTxt = "";

        if (mst_id == "4" && RowSrNo == "1")
            HeadingTxt = "4A. Inward supplies received from a registered supplier (other than supplies attracting reverse charge)";
        if (mst_id == "4" && RowSrNo == "2")
            HeadingTxt = "4B. Inward supplies received from a registered supplier (attracting reverse charge)";
        if (mst_id == "4" && RowSrNo == "3")
            HeadingTxt = "4C. Inward supplies received from an unregistered supplier";
        if (mst_id == "4" && RowSrNo == "4")
            HeadingTxt = "4D. Import of services";
        if (mst_id == "6" && RowSrNo == "1")
            HeadingTxt = "6. Outward Supply Data";
        return HeadingTxt;
    }

    /// <summary>
    /// Returns the section heading for ids "4" through "18" and an empty string for any other id,
    /// including null.
    /// </summary>
    private string get_HeadingCompare(string mst_id)
    {
        string HeadingTxt = "";

        if (mst_id == "4")
            HeadingTxt = "4. Details of advances, inward and outward supplies on which tax is payable as declared in returns filed during the financial year ";
        if (mst_id == "5")
            HeadingTxt = "5. Details of Outward supplies on which tax is not payable as declared in returns filed during the financial year";
        if (mst_id == "6")
            HeadingTxt = "6. Details of ITC availed as declared in returns filed during the financial year ";
        if (mst_id == "7")
            HeadingTxt = "7. Details of ITC Reversed and Ineligible ITC as declared in returns filed during the financial year";
        if (mst_id == "8")
            HeadingTxt = "8. Other ITC related information";
        if (mst_id == "9")
            HeadingTxt = "9. Details of tax paid as declared in returns filed during the financial year ";
        if (mst_id == "10")
            HeadingTxt = "10. Supplies / tax declared through Amendments (+) (net of debit notes)";
        if (mst_id == "11")
            HeadingTxt = "11. Supplies / tax reduced through Amendments (-) (net of credit notes)";
        if (mst_id == "12")
            HeadingTxt = "12. Reversal of ITC availed during previous financial year";
        if (mst_id == "13")
            HeadingTxt = "13. ITC availed for the previous financial year";
        if (mst_id == "14")
            HeadingTxt = "14. Differential tax paid on account of declaration in 10 & 11 above";
        if (mst_id == "15")
            HeadingTxt = "15. Particulars of Demands and Refunds";
        if (mst_id == "16")
            HeadingTxt = "16. Information on supplies received from composition taxpayers, deemed supply under section 143 and goods sent on approval basis";
        if (mst_id == "17")
            HeadingTxt = "17. HSN Wise Summary of outward supplies";
        if (mst_id == "18")
            HeadingTxt = "18. HSN Wise Summary of Inward supplies";
        return HeadingTxt;
    }

    /// <summary>
    /// Fills the GSTR2A count template for the two financial years starting in April of the "year"
    /// query value. Rows 3 to 6 get monthly totals, rows from 11 get monthly counts grouped by
    /// date, and SUM formulas are added along both axes. Reads sCodeNo and UtilInstal from the
    /// page.
    /// </summary>
    private void fillExcelInterPeriodReconciliation2A()
    {
        // int.Parse throws if "year" is missing or not numeric, so the query must carry a
        // four-digit year.
        int yr = int.Parse(Request.QueryString["year"]);

        // The template is read into memory, so the file on disk is never changed; every edit goes
        // to Source_Workbook.
        string Source_ExcelFile = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR2A_Count_Report.xls");
        byte[] Source_Report_Excel_Byte = System.IO.File.ReadAllBytes(Source_ExcelFile);
        System.IO.MemoryStream Source_Ms = new System.IO.MemoryStream(Source_Report_Excel_Byte);
        NativeExcel.IWorkbook Source_Workbook = NativeExcel.Factory.OpenWorkbook(Source_Ms);

        DateTime ds = new DateTime(yr, 4, 1);
        DateTime de = ds.AddMonths(24);
        DateTime df = de.AddDays(-1);

        // Labels the first block of 12 month columns with the financial year in the form yr-NN,
        // where NN is the last two digits of yr+1.
        Source_Workbook.Worksheets[1].Cells["C1"].Value = yr.ToString() + "-" + (yr + 1).ToString().Substring(2);
        // Column O is the 13th column counting from C, so it heads the second year's 12 months.
        Source_Workbook.Worksheets[1].Cells["O1"].Value = (yr + 1).ToString() + "-" + (yr + 2).ToString().Substring(2);

        // Column letters come from character codes: 'C' is 67, and each month increments this to
        // the next letter.
        int cnt = (int)'C';

        DataSet dt = new DataSet();
        EvraNia.CommFunctions.dataConnSQL obConn = new EvraNia.CommFunctions.dataConnSQL((int)DB.ID, yr);

        // Table 0 holds one row per metric, keyed by "id", with a column per month. Table 1 holds
        // count rows carrying "dst", "xlColIndex" and "cnt".
        dt = obConn.FillDataset("usp_Gst_GSTR2A_Reconciliation_Report", "@type~@codeno", new object[] { "cross_match", sCodeNo });

        DataTable dt1 = dt.Tables[0];
        DataTable dt2 = dt.Tables[1];

        //For Rename columns
        DateTime cdt = new DateTime(yr, 4, 1);
        // Renames table 0's month columns to MMyyyy so the month loop below can look up each month
        // by date. The first pass expects two-digit names such as "04"; the second pass expects
        // three-digit names such as "004" for the following year's months. A missing column name
        // makes the indexer return null and throws.
        for (int i = 1; i <= 2; i++)
        {
            for (int f = 1; f <= 12; f++)
            {
                int month = cdt.Month;
                // The pad width is i+1, so month 4 becomes "04" on the first pass and "004" on the
                // second, and month 12 becomes "12" and "012".
                string c1 = month.ToString().PadLeft((i + 1), '0'); ;
                dt1.Columns[c1].ColumnName = cdt.ToString("MMyyyy");
                cdt = cdt.AddMonths(1);
            }
        }
        // Commits the schema edits before DefaultView is taken and filtered.
        dt1.AcceptChanges();

        DataView view = dt1.DefaultView;

        //Month Year Columns
        ds = new DateTime(yr, 4, 1);
        df = ds.AddMonths(24).AddDays(-1);
        cnt = (int)'C';
        // Runs once for each of the 24 months from April of yr. Each pass writes one worksheet
        // column, C through Z.
        while (ds <= df)
        {
            decimal tmp = new decimal(0);

            //"id", "displaytxt"
            view.RowFilter = "id = 'Gstn-Total'";
            if (view.Count > 0)
                decimal.TryParse(view[0][ds.ToString("MMyyyy")].ToString(), out tmp);
            // Zero values are skipped, so the template's own blank or default content shows
            // through.
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "3"].Value = tmp;

            tmp = new decimal(0);
            view.RowFilter = "id = 'Gstn-reconCp'";
            if (view.Count > 0)
                decimal.TryParse(view[0][ds.ToString("MMyyyy")].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "4"].Value = tmp;

            tmp = new decimal(0);
            view.RowFilter = "id = 'Gstn-reconOp'";
            if (view.Count > 0)
                decimal.TryParse(view[0][ds.ToString("MMyyyy")].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "5"].Value = tmp;

            tmp = new decimal(0);
            view.RowFilter = "id = 'B2BA-replaced'";
            if (view.Count > 0)
                decimal.TryParse(view[0][ds.ToString("MMyyyy")].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "6"].Value = tmp;

            // Row 7 gets only formatting here, presumably for template formulas or values already
            // in that row.
            Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "7"].Font.Color = Color.Green;
            Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "7"].Font.Bold = true;

            ds = ds.AddMonths(1);
            cnt++;
        }

        //Monthwise Ctin Distinct Values
        dt2.Columns.Add(new DataColumn("xlRowIndex", typeof(int)));
        dt2.AcceptChanges();

        DataTable dstinct = new DataTable();
        view = dt2.DefaultView;

        // Distinct "dst" values give one worksheet row per date, in the order they first appear in
        // table 1.
        dstinct = view.ToTable(true, new string[] { "dst" });

        //binding records

        int lp = 11;
        foreach (DataRow dr in dstinct.Rows)
        {
            DateTime dtx = Convert.ToDateTime(dr["dst"]);
            // The row label is the abbreviated month name and two-digit year, for example "Apr,
            // 23".
            Source_Workbook.Worksheets[1].Cells["A" + lp.ToString()].Value = dtx.ToString("MMM, yy");

            DataRow[] foundRows;
            // Matches rows by formatting the date as dd/MM/yyyy inside the filter string. Every
            // row with the same date gets the same worksheet row.
            foundRows = dt2.Select("dst = '" + dtx.ToString("dd/MM/yyyy") + "'");

            foreach (DataRow m in foundRows)
                m["xlRowIndex"] = lp;

            lp++;
        }
        dt2.AcceptChanges();

        // Each count row lands at its assigned row and the column number stored in xlColIndex. A
        // row whose xlRowIndex was never set would throw in int.Parse.
        foreach (DataRow r in dt2.Rows)
        {
            Source_Workbook.Worksheets[1].Cells[int.Parse(r["xlRowIndex"].ToString()), int.Parse(r["xlColIndex"].ToString())].Value = int.Parse(r["cnt"].ToString());
        }

        //Sum Formula
        int irw1 = 11;
        // irw2 is the row just past the last data row. For example, 5 distinct dates fill rows 11
        // to 15, and irw2 is 16.
        int irw2 = irw1 + dstinct.Rows.Count;
        for (; irw1 < irw2; irw1++)
        {
            // Column AA sums months C to Z across each data row.
            Source_Workbook.Worksheets[1].Cells["AA" + irw1.ToString()].Formula = "=SUM(C" + irw1 + ":Z" + irw1 + ")";
            Source_Workbook.Worksheets[1].Cells["AA" + irw1.ToString()].Interior.Color = System.Drawing.Color.FromArgb(204, 255, 255);
        }

        // The row after the data, which is row 11 when there are no dates, becomes the totals row.
        // Borders span from header row 10 through it.
        Source_Workbook.Worksheets[1].Cells["A" + irw2].Value = "B1.";
        Source_Workbook.Worksheets[1].Cells["A" + irw2].Font.Bold = true;
        Source_Workbook.Worksheets[1].Cells["A" + irw2].Font.Color = System.Drawing.Color.Maroon;
        Source_Workbook.Worksheets[1].Range["A10:AA" + irw2].Borders.LineStyle = XlLineStyle.xlContinuous;

        int rr = irw2;

        int r1 = 11;
        // Codes 67 to 90 are the letters C to Z, the same 24 month columns written above.
        irw1 = 67; irw2 = irw1 + 23;
        // With no dates there are no data rows to sum, so no column totals are written.
        if (dstinct.Rows.Count > 0)
            for (; irw1 <= irw2; irw1++)
            {
                string col = ((char)irw1).ToString() + rr;
                string r11 = ((char)irw1).ToString() + "11";
                string r12 = ((char)irw1).ToString() + (rr - 1);
                // For example, with rr = 16, column C gets =SUM(C11:C15).
                Source_Workbook.Worksheets[1].Cells[col].Formula = "=SUM(" + r11 + ":" + r12 + ")";
                Source_Workbook.Worksheets[1].Cells[col].Font.Bold = true;
                Source_Workbook.Worksheets[1].Cells[col].Interior.Color = System.Drawing.Color.FromArgb(204, 255, 204);
                r1++;
            }

        Source_Ms.Position = 0;
        byte[] Report_Excel_Byte = Source_Ms.ToArray();
        Source_Ms.Close();
        Source_Ms.Dispose();

        // When UtilInstal is "1", the saved workbook is returned as Base64 text in the response
        // body and also kept in Session under fixed keys for a later request to read.
        if (UtilInstal == "1")
        {
            System.IO.MemoryStream Source_Ms1 = new System.IO.MemoryStream();
            Source_Workbook.SaveAs(Source_Ms1);
            Source_Ms1.Position = 0;

            Report_Excel_Byte = Source_Ms1.ToArray();
            hdnExcelData.Value = Convert.ToBase64String(Report_Excel_Byte);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = Report_Excel_Byte;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            // Response.End stops the request here, so nothing after this branch runs.
            Response.End();
        }
        else
        {
            // Otherwise the workbook is streamed straight to the client as an .xls attachment
            // named after sCodeNo.
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            Response.AddHeader("Content-Disposition", "attachment;filename=" + sCodeNo + "-CountReport.xls");
            Source_Workbook.SaveAs(Response.OutputStream);
            Response.End();
        }
    }

    /// <summary>
    /// Same steps as the 2A report, applied to the GSTR4A template over one year's four quarters.
    /// Quarter values come from table 0 columns "21" to "24" and go into worksheet columns E to H.
    /// </summary>
    private void fillExcelInterPeriodReconciliation4A()
    {
        int yr = int.Parse(Request.QueryString["year"]);

        string Source_ExcelFile = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR4A_Count_Report.xls");
        byte[] Source_Report_Excel_Byte = System.IO.File.ReadAllBytes(Source_ExcelFile);
        System.IO.MemoryStream Source_Ms = new System.IO.MemoryStream(Source_Report_Excel_Byte);
        NativeExcel.IWorkbook Source_Workbook = NativeExcel.Factory.OpenWorkbook(Source_Ms);

        DateTime ds = new DateTime(yr, 4, 1);
        DateTime de = ds.AddMonths(12);
        DateTime df = de.AddDays(-1);

        // 69 is the character code for 'E', the first quarter column.
        int cnt = 69;
        // These are table 0's column names for the four quarters, matched by the quarter labels
        // further down.
        int[] marr = { 21, 22, 23, 24 };

        DataSet dt = new DataSet();
        EvraNia.CommFunctions.dataConnSQL obConn = new EvraNia.CommFunctions.dataConnSQL((int)DB.ID, yr);

        dt = obConn.FillDataset("usp_Gst_GSTR4A_Reconciliation_Report", "@type~@codeno", new object[] { "cross_match", sCodeNo });

        DataTable dt1 = dt.Tables[0];
        DataTable dt2 = dt.Tables[1];

        DataView view = dt1.DefaultView;

        ds = new DateTime(yr, 4, 1);
        df = ds.AddMonths(12).AddDays(-1);
        cnt = 69;
        // One pass per quarter code; each pass writes column E, F, G or H in that order.
        foreach (int cc in marr)
        {
            decimal tmp = new decimal(0);

            //"id", "displaytxt"
            view.RowFilter = "id = 'Gstn-Total'";
            if (view.Count > 0)
                decimal.TryParse(view[0][cc.ToString()].ToString(), out tmp);
            // Non-zero totals in row 3 are also shown in bold red.
            if (tmp != new decimal(0))
            {
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "3"].Value = tmp;
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "3"].Font.Color = Color.Red;
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "3"].Font.Bold = true;
            }

            tmp = new decimal(0);
            view.RowFilter = "id = 'Gstn-reconCp'";
            if (view.Count > 0)
                decimal.TryParse(view[0][cc.ToString()].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "4"].Value = tmp;

            tmp = new decimal(0);
            view.RowFilter = "id = 'Gstn-reconOp'";
            if (view.Count > 0)
                decimal.TryParse(view[0][cc.ToString()].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "5"].Value = tmp;

            tmp = new decimal(0);
            view.RowFilter = "id = 'B2BA-replaced'";
            if (view.Count > 0)
                decimal.TryParse(view[0][cc.ToString()].ToString(), out tmp);
            if (tmp != new decimal(0))
                Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "6"].Value = tmp;

            Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "7"].Font.Color = Color.Green;
            Source_Workbook.Worksheets[1].Cells[((char)cnt).ToString() + "7"].Font.Bold = true;

            ds = ds.AddMonths(1);
            cnt++;
        }

        //Monthwise Ctin Distinct Values
        dt2.Columns.Add(new DataColumn("xlRowIndex", typeof(int)));
        dt2.AcceptChanges();

        DataTable dstinct = new DataTable();
        view = dt2.DefaultView;

        // Each distinct quarter code in table 1 gets one worksheet row from 11 onward.
        dstinct = view.ToTable(true, new string[] { "dst" });

        int lp = 11;
        foreach (DataRow dr in dstinct.Rows)
        {
            //21=Q1, 22=Q2, 23=Q3, 24=Q4
            switch (dr["dst"].ToString())
            {
                case "21":
                    Source_Workbook.Worksheets[1].Cells["C" + lp.ToString()].Value = "I Qtr";
                    break;
                case "22":
                    Source_Workbook.Worksheets[1].Cells["C" + lp.ToString()].Value = "II Qtr";
                    break;
                case "23":
                    Source_Workbook.Worksheets[1].Cells["C" + lp.ToString()].Value = "III Qtr";
                    break;
                case "24":
                    Source_Workbook.Worksheets[1].Cells["C" + lp.ToString()].Value = "IV Qtr";
                    break;
            }

            DataRow[] foundRows;
            // The quarter code is placed directly into the filter string as a quoted value.
            foundRows = dt2.Select("dst = '" + dr["dst"] + "'");

            foreach (DataRow m in foundRows)
                m["xlRowIndex"] = lp;

            lp++;
        }
        dt2.AcceptChanges();

        foreach (DataRow r in dt2.Rows)
        {
            Source_Workbook.Worksheets[1].Cells[int.Parse(r["xlRowIndex"].ToString()), int.Parse(r["xlColIndex"].ToString())].Value = int.Parse(r["cnt"].ToString());
        }

        //Sum Formula
        int irw1 = 11;
        int irw2 = irw1 + dstinct.Rows.Count;
        for (; irw1 < irw2; irw1++)
        {
            Source_Workbook.Worksheets[1].Cells["I" + irw1.ToString()].Formula = "=SUM(E" + irw1 + ":H" + irw1 + ")";
        }

        Source_Workbook.Worksheets[1].Cells["B" + irw2].Value = "B1.";
        Source_Workbook.Worksheets[1].Cells["B" + irw2].Font.Bold = true;
        Source_Workbook.Worksheets[1].Cells["B" + irw2].Font.Color = System.Drawing.Color.Maroon;
        Source_Workbook.Worksheets[1].Range["B10:I" + irw2].Borders.LineStyle = XlLineStyle.xlContinuous;

        int rr = irw2;

        int r1 = 3;
        // Codes 69 to 72 are E to H, so each quarter column gets a total over rows 11 to rr-1.
        irw1 = 69; irw2 = irw1 + 3;
        if (dstinct.Rows.Count > 0)
            for (; irw1 <= irw2; irw1++)
            {
                string col = ((char)irw1).ToString() + rr;
                string r11 = ((char)irw1).ToString() + "11";
                string r12 = ((char)irw1).ToString() + (rr - 1);
                Source_Workbook.Worksheets[1].Cells[col].Formula = "=SUM(" + r11 + ":" + r12 + ")";
                Source_Workbook.Worksheets[1].Cells[col].Font.Bold = true;
                Source_Workbook.Worksheets[1].Cells[col].Font.Color = System.Drawing.Color.Green;
                r1++;
            }

        Source_Ms.Position = 0;
        byte[] Report_Excel_Byte = Source_Ms.ToArray();
        Source_Ms.Close();
        Source_Ms.Dispose();

        // Delivers the workbook the same way as the 2A report: Base64 text plus Session copies, or
        // a direct attachment.
        if (UtilInstal == "1")
        {
            System.IO.MemoryStream Source_Ms1 = new System.IO.MemoryStream();
            Source_Workbook.SaveAs(Source_Ms1);
            Source_Ms1.Position = 0;

            Report_Excel_Byte = Source_Ms1.ToArray();
            hdnExcelData.Value = Convert.ToBase64String(Report_Excel_Byte);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = Report_Excel_Byte;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
        else
        {
            Response.Clear();
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            Response.AddHeader("Content-Disposition", "attachment;filename=" + sCodeNo + "-CountReport.xls");
            Source_Workbook.SaveAs(Response.OutputStream);
            Response.End();
        }
    }

    /// <summary>
    /// Chooses the report from the "form" query value. Values other than "2A" and "4A" produce no
    /// output here.
    /// </summary>
    private void fillExcelInterPeriodReconciliation()
    {
        string frm = Request.QueryString["form"];

        if (frm == "2A")
        {
            fillExcelInterPeriodReconciliation2A();
            return;
        }

        if (frm == "4A")
        {
            fillExcelInterPeriodReconciliation4A();
            return;
        }
    }

    /// <summary>
    /// Joins the non-blank parts of one stored address with ", " in a fixed order from flat number
    /// to state. Returns an empty string when no address row is found.
    /// </summary>
    private string GetAddressDetailByCode(string ClintId, int AddId, int AddrType)
    {
        string Address = "";
        DataRow drAdd = new Coffice().GetClientDetailAddressDro("Address", ClintId, AddId, AddrType);
        if (drAdd == null)
            return Address;
        // ToTitleCase leaves all-capital words unchanged, so values are lowercased first. For
        // example, "ABC XYZ" becomes "Abc Xyz".
        TextInfo cultInfo = new CultureInfo("en-US", false).TextInfo;
        if (drAdd["flatno"].ToString().Trim() != "") Address += drAdd["flatno"].ToString().Trim() + ", ";
        if (drAdd["hno"].ToString().Trim() != "") Address += drAdd["hno"].ToString().Trim() + ", ";
        if (drAdd["bunm"].ToString().Trim() != "") Address += drAdd["bunm"].ToString().Trim() + ", ";
        if (drAdd["street"].ToString().Trim() != "") Address += drAdd["street"].ToString().Trim() + ", ";
        if (drAdd["area"].ToString().Trim() != "") Address += drAdd["area"].ToString().Trim() + ", ";
        if (drAdd["postoffice"].ToString().Trim() != "") Address += drAdd["postoffice"].ToString().Trim() + ", ";
        if (drAdd["taluka"].ToString().Trim() != "") Address += drAdd["taluka"].ToString().Trim() + ", ";
        if (drAdd["city"].ToString().Trim() != "")
        {
            // The title-cased city is also written back into the returned DataRow, not just into
            // the string.
            drAdd["city"] = cultInfo.ToTitleCase(drAdd["city"].ToString().Trim().ToLower());
            Address += cultInfo.ToTitleCase(drAdd["city"].ToString().Trim().ToLower()) + ", ";
        }
        if (drAdd["district"].ToString().Trim() != "") Address += drAdd["district"].ToString().Trim() + ", ";
        if (drAdd["pin"].ToString().Trim() != "") Address += drAdd["pin"].ToString().Trim() + ", ";
        // A state value of "0" is treated as unset and left out.
        if (drAdd["state"].ToString().Trim() != "" && drAdd["state"].ToString().Trim() != "0")
        {
            drAdd["state"] = cultInfo.ToTitleCase(drAdd["state"].ToString().Trim().ToLower());
            Address += cultInfo.ToTitleCase(drAdd["state"].ToString().Trim().ToLower());
        }

        // Removes the trailing ", " left when the last part written was followed by a separator.
        // For example, "A, B, " becomes "A, B". When the state ends the string, the second-to-last
        // character isn't a comma and nothing is cut.
        if (Address.Trim() != "" && Address.Substring(Address.Length - 2, 1).Trim() == ",")
            Address = Address.Substring(0, Address.Length - 2);

        return Address;
    }

    /// <summary>
    /// Returns a DataSet whose only table, "tblgInfo", holds the procedure's client info rows. When
    /// a row exists, its first row gains an "AddrDetail" column containing the composed address.
    /// </summary>
    private DataSet GetPinfoData(string codeno, int AssYear)
    {
        int jewellery = 0;
        DataTable dtname = new Coffice().GetClientDetailDro("Name", codeno, jewellery).Table.Copy();
        dtname.TableName = "pmnam";

        EvraNia.CommFunctions.dataConnSQL obConn = new EvraNia.CommFunctions.dataConnSQL((int)DB.ID, AssYear);
        string status = "";
        // The client's status comes from the "statu" column of the name lookup and is passed to
        // the procedure; it stays empty when no name row exists.
        if (dtname.Rows.Count > 0)
            status = dtname.Rows[0]["statu"].ToString();
        DataSet dsgdata = obConn.FillDataset("usp_gst_ginfo", "@QryType~@codeno~@AssYear~@status", new object[] { "GETALLDATA", codeno, AssYear, status });

        EvraNia.CommFunctions.dataConnSQL obConn1 = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);
        DataSet dsCountry = obConn1.FillDataset("Select * From tbl_co_CountryList Order By CountryName", System.Data.CommandType.Text);
        DataTable tblcntry = dsCountry.Tables[0].Copy();
        tblcntry.TableName = "tblcntry";

        DataTable tblstate = new DataTable();
        tblstate = GetStateList();
        tblstate.TableName = "tblstate";
        DataTable ginfo = dsgdata.Tables[0].Copy();
        ginfo.TableName = "tblgInfo";

        DataTable pmadd = new EvraNia.Function.Function().GetClientMultiAdd(codeno).Copy();
        pmadd.TableName = "pmadd";

        pmadd.Columns.Add("AddressId_Type");
        // Each address row gets a key in the form type~id, for example "1~7".
        for (int z = 0; z < pmadd.Rows.Count; z++)
            pmadd.Rows[z]["AddressId_Type"] = pmadd.Rows[z]["AddressTyp"].ToString().Trim() + "~" + pmadd.Rows[z]["Id"].ToString().Trim();

        if (ginfo.Rows.Count > 0)
        {
            string Address = "";
            int AddId = 0, AddrType = 0;
            // TryParse leaves 0 when the value is missing or non-numeric, so the address lookup
            // then runs with id or type 0.
            int.TryParse(ginfo.Rows[0]["AddressId"].ToString(), out AddId);
            int.TryParse(ginfo.Rows[0]["AddressType"].ToString(), out AddrType);
            Address = GetAddressDetailByCode(codeno, AddId, AddrType);
            ginfo.Columns.Add("AddrDetail");
            ginfo.Rows[0]["AddrDetail"] = Address;
        }

        DataSet ds = new DataSet();

        ds.Tables.Add(ginfo);

        ds.AcceptChanges();

        // The returned set owns ginfo. It is a copy, so later edits don't affect dsgdata.
        return ds;
    }

    /// <summary>
    /// Prints the GSTR9 annexure from a JSON array posted in the request body. Client data comes
    /// from the session's client code, and the year comes from the "AssYear" query value. The rows
    /// are passed to print_GSTR9AAnnexure along with values from queryParams.
    /// </summary>
    private void print_GSTR9AAnnex()
    {
        string jsonString = new System.IO.StreamReader(Request.InputStream).ReadToEnd();
        // Json.NET turns an array of flat objects into a DataTable, one row per object.
        DataTable JsonData = (DataTable)JsonConvert.DeserializeObject(jsonString, (typeof(DataTable)));
        string Error = "";
        string codeno = Session["GstCodeNo"].ToString();
        // Convert.ToInt16 limits the year to the Int16 range and throws on non-numeric text.
        int AsYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet dsClient = GetPinfoData(codeno, AsYear);
        DataSet dsSheetNames = LoadAnnexureGSTR9(codeno, AsYear.ToString());
        IWorkbook workbook = Factory.CreateWorkbook();
        // Without a client info row, only the "E01" error text is written and the response ends.
        if (dsClient.Tables[0].Rows.Count > 0)
        {
            Coffice obClient = new Coffice();
            DataRow row = obClient.GetClientDetailDro("Name", codeno, 0);
            string name = row["Name"].ToString();
            DataTable dsSheetNames1 = dsSheetNames.Tables[0];
            // The sheet-name table is added as a second table next to the client info, so the
            // annexure printer receives both in one DataSet.
            dsClient.Tables.Add(dsSheetNames1.Copy());
            if (workbook != null)
                print_GSTR9AAnnexure(ref workbook, dsClient, AsYear, name, codeno, queryParams["mst_id"].ToString(), queryParams["RowSrNo"].ToString(), queryParams["rInfo"].ToString(), JsonData);
        }
        else
        {
            Error = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(Error);
            Response.End();
            return;
        }
        if (workbook != null)
        {

            System.IO.Stream stream = new System.IO.MemoryStream();
            // Saves in the legacy .xls binary format, then copies the whole stream into a byte
            // array before encoding it.
            workbook.SaveAs(stream, XlFileFormat.xlWorkbookNormal);
            byte[] byteArray = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(byteArray, 0, (int)stream.Length);
            stream.Close();
            hdnExcelData.Value = Convert.ToBase64String(byteArray);

            // Same Base64 response and Session keys as the count reports, so the client side can
            // handle both the same way.
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = byteArray;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    /// <summary>
    /// Does the same as print_GSTR9AAnnex, but first rewrites amount values in the posted JSON and
    /// then calls print_GSTR4XAnnexure.
    /// </summary>
    private void print_GSTR4XAnnex()
    {
        string jsonString = new System.IO.StreamReader(Request.InputStream).ReadToEnd();

        //Write null or whole-number amounts as decimal values
        int indexOfirt = jsonString.IndexOf("\"irt\":", 0);
        // A value runs from the key to the next `,"`, so the field is expected to be followed by
        // another property. Only the first occurrence of each key, which is the first row, is
        // rewritten.
        int indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        string valueOfirt = jsonString.Substring(indexOfirt + ("\"irt\":").Length, indexOfIrtEndPoint - (indexOfirt + ("\"irt\":").Length));
        // A value with no decimal point is rewritten: 150 becomes 150.0, and null or an empty
        // value becomes 0.0. Json.NET types each DataTable column from the first row, so this
        // makes the column a floating-point type and lets later fractional values load.
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + ("\"irt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        // The remaining keys are searched with a leading comma, so they match as following
        // properties rather than inside another key's name.
        indexOfirt = jsonString.IndexOf(",\"TxVal\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"TxVal\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"TxVal\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"TxVal\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        indexOfirt = jsonString.IndexOf(",\"iamt\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"iamt\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"iamt\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"iamt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        indexOfirt = jsonString.IndexOf(",\"camt\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"camt\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"camt\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"camt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        indexOfirt = jsonString.IndexOf(",\"samt\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"samt\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"samt\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"samt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        indexOfirt = jsonString.IndexOf(",\"crt\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"crt\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"crt\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"crt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }
        indexOfirt = jsonString.IndexOf(",\"srt\":", 0);
        indexOfIrtEndPoint = jsonString.IndexOf(",\"", indexOfirt + 1);
        valueOfirt = jsonString.Substring(indexOfirt + (",\"srt\":").Length, indexOfIrtEndPoint - (indexOfirt + (",\"srt\":").Length));
        if (valueOfirt.IndexOf(".") < 0)
        {
            if (valueOfirt == "null" || valueOfirt == "")
                valueOfirt = "0.0";
            else
                valueOfirt = valueOfirt + ".0";
            jsonString = jsonString.Substring(0, indexOfirt + (",\"srt\":").Length) + valueOfirt + jsonString.Substring(indexOfIrtEndPoint);
        }

        // Deserializes only after all seven fields have been normalised, because column types are
        // fixed from the rewritten first row.
        DataTable JsonData = (DataTable)JsonConvert.DeserializeObject(jsonString, (typeof(DataTable)));
        string Error = "";
        string codeno = Session["GstCodeNo"].ToString();
        int AsYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet dsClient = GetPinfoData(codeno, AsYear);
        DataSet dsSheetNames = LoadAnnexureGSTR9(codeno, AsYear.ToString());
        IWorkbook workbook = Factory.CreateWorkbook();
        // Uses the same empty-client check, "E01" response and workbook delivery as the GSTR9
        // annexure.
        if (dsClient.Tables[0].Rows.Count > 0)
        {
            Coffice obClient = new Coffice();
            DataRow row = obClient.GetClientDetailDro("Name", codeno, 0);
            string name = row["Name"].ToString();
            DataTable dsSheetNames1 = dsSheetNames.Tables[0];
            dsClient.Tables.Add(dsSheetNames1.Copy());
            if (workbook != null)
                print_GSTR4XAnnexure(ref workbook, dsClient, AsYear, name, codeno, queryParams["mst_id"].ToString(), queryParams["RowSrNo"].ToString(), queryParams["rInfo"].ToString(), JsonData);
        }
        else
        {
            Error = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(Error);
            Response.End();
            return;
        }
        if (workbook != null)
        {

            System.IO.Stream stream = new System.IO.MemoryStream();
            // The stream is read back from position 0 into a buffer of its full length; this
            // requires the saved workbook to fit in an int-sized array.
            workbook.SaveAs(stream, XlFileFormat.xlWorkbookNormal);
            byte[] byteArray = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(byteArray, 0, (int)stream.Length);
            stream.Close();
            hdnExcelData.Value = Convert.ToBase64String(byteArray);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = byteArray;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    #endregion
}
