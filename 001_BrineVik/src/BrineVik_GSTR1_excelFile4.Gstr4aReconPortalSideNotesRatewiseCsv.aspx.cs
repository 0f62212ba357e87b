/*
 * Builds GSTR-4A reconciliation exports: one method fills a NativeExcel worksheet, two write CSV
 * files line by line through write_csvfile, and Reconciliation_SummaryPartyWise4ARateWise runs the
 * stored procedure that returns the DataSet they print. Request values read from queryParams
 * (year, period, filter, periodRcon, dateformat2, sortgetinporiod, ratewiseflag, supply_type)
 * shape both the query parameters and the report titles, so the fetch and the print step read the
 * same request. The writers read their detail rows from ds.Tables[1]. The fetch returns null when
 * anything fails, so a caller must check for null before passing the DataSet on. Each report opens
 * with a client-name and financial-year line, then a title line, then a header row.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia;
using System.Data;
using System.IO;

using System.Data.SqlClient;
using EvraNia.CommFunctions;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.UI.HtmlControls;
using System.Windows.Forms;
using GstReporting;
using RTFDoc;
using GSTExtLib;
using GSTRJson;
using System.Web.Script.Serialization;
using System.Drawing;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Adds a worksheet and writes to book.Worksheets[sheetno] straight after Add(), so the caller
    /// must pass the index the new sheet receives. The sheet is named after type. Row 1 holds the
    /// client line, row 2 the title merged across 21 columns, and row 3 a bold, bordered header.
    /// Row 4 onward is loaded in bulk from ds.Tables[1], then each loaded row gets a serial number,
    /// and its note value and date cells are cleaned up.
    /// </summary>
    void print_GSTR_4A_Recon_partywise4a_Details_note(ref NativeExcel.IWorkbook book, int sheetno, string type, string nature, DataSet ds)
    {
        // int.Parse throws when year or period is missing or not numeric; unlike periodRcon, these
        // two have no default.
        int YnId = int.Parse(queryParams["year"]);
        int monthselect = int.Parse(queryParams["period"]);


        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";
        string filter1 = "";

        // filter is parsed again for each test. Values 1 to 5 map to labels, and any other value
        // leaves filter1 empty, so no suffix is added. Example: filter=3 gives "GSTR-4A
        // Reconciliation Summary (As per GSTR-4A) (Not in GSTR-4A)".
        if (int.Parse(queryParams["filter"]) == 1) filter1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter1 = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3) filter1 = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filter1 = "Not in Records";

        if (filter1.Trim() != "") title = title + " (" + filter1 + ")";

        // A period of 0 means every period and prints "All". Any other value is turned into a
        // label by Return_QuarterNameSalesSum on this page.
        if (monthselect != 0)
        {
            clspcommon obj = new clspcommon();
            title = title + "  Month : " + this.Return_QuarterNameSalesSum(monthselect);
        }
        else
        {
            title = title + "  Month : All";
        }


        int periodflag = 0;
        // periodRcon is optional. When it is absent it stays 0, and then, as with any value other
        // than 1 or 2, nothing is appended to the title.
        if (queryParams["periodRcon"] != null)
            periodflag = int.Parse(queryParams["periodRcon"]);

        if (periodflag == 1) title = title + "  Reconcile in : Same Period ";
        else if (periodflag == 2) title = title + "  Reconcile in : Different Period ";



        // 21 matches the header columns A through U. It bounds the title merge and the header
        // formatting.
        int cols = 21;


        book.Worksheets.Add();
        string cell_add = "A1";

        EvraNia.Coffice obj8 = new Coffice();
        DataRow myrow8 = obj8.GetClientDetailDro("Name", sCodeNo, 0);
        string StrStatusname8 = myrow8["Name"].ToString();
        // The year label spans two years: YnId 2023 gives "F.Y.:2023-2024", appended in brackets
        // after the client name.
        string yearstr8 = "F.Y.:" + YnId.ToString() + "-" + Convert.ToString(YnId + 1);
        StrStatusname8 = StrStatusname8 + " (" + yearstr8 + ")";

        book.Worksheets[sheetno].Name = type;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell_add].Value = StrStatusname8;
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;
        // The client line is merged over A1:K1 only (11 columns), while the title row below is
        // merged over all 21 columns.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        cell_add = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell_add].Value = title;
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;


        // row tracks the sheet row being written. It is 2 for the title, then moves to 3 for the
        // header, and the data starts at row + 1.
        int row = 2;
        book.Worksheets[sheetno].Range[row, 1, row, cols].Merge();



        book.Worksheets[sheetno].Cells[row, 1, row, cols].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;


        row = row + 1;


        // Setting ColumnWidth on a row-1 cell sizes the whole column, so these widths also cover
        // the header and data rows.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(30);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(9);
        book.Worksheets[sheetno].Cells["f1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["S1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["T1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["U1"].ColumnWidth = Convert.ToDouble(20);

        cell_add = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "sno";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "B" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Supplier Name";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "C" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "GSTIN";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "D" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Get in period";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "E" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Reconcile in period";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "F" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Note No";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "G" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "State";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "H" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "POS";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "I" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Note Date";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "J" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Note Type";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;


        cell_add = "K" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "L" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "M" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Note Value";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "N" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "O" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "IGST";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "P" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "CGST";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "Q" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "SGST";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "R" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "CESS";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "S" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "CFS";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "T" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "RC";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;

        cell_add = "U" + row.ToString();
        book.Worksheets[sheetno].Cells[cell_add].Value = "Remark/Matching Criteria";
        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;



        book.Worksheets[sheetno].Cells[cell_add].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, cols].WrapText = true;

        // The header fill uses the page's ColHeadingGrid colour. Each edge of the 21-cell header
        // range gets a continuous border.
        book.Worksheets[sheetno].Range[row, 1, row, cols].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Cells[row, 1, row, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, cols].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Splitting at row 3 with FreezePanes keeps the client line, title and header visible
        // while the data scrolls.
        book.Worksheets[sheetno].SplitRow = row;
        book.Worksheets[sheetno].FreezePanes = true;

        // SetDataTable writes the columns by position, so the column order of Tables[1] must match
        // the header sequence A to U. The helper columns swperiod and row are dropped first so
        // they do not shift the values right.
        DataTable dt = ds.Tables[1];

        if (dt.Columns.Contains("swperiod"))
        {
            dt.Columns.Remove("swperiod");
            dt.AcceptChanges();
        }

        if (dt.Columns.Contains("row"))
        {
            dt.Columns.Remove("row");
            dt.AcceptChanges();
        }

        // The target range runs from row 4 to row Rows.Count + 3, and from column 1 to as many
        // columns as remain after the removals.
        book.Worksheets[sheetno].Range[1 + row, 1, dt.Rows.Count + row, dt.Columns.Count].SetDataTable(dt, false);
        string yyyymmdd = "";
        if (queryParams["dateformat2"] != null)
            yyyymmdd = queryParams["dateformat2"];
        int sno = 0;

        // The loop walks the same rows that SetDataTable filled. Column A numbers only the rows
        // whose supplier name in B is not blank. Example: B values "X", "", "Y" give A values 1,
        // blank, 2.
        for (int i = 1 + row; i < dt.Rows.Count + row + 1; i++)
        {
            cell_add = "B" + i.ToString();

            if (book.Worksheets[sheetno].Cells[cell_add].Value != null)
            {
                if (book.Worksheets[sheetno].Cells[cell_add].Value.ToString().Trim() != "")
                {
                    sno++;
                    cell_add = "A" + i.ToString();
                    book.Worksheets[sheetno].Cells[cell_add].Value = sno.ToString();
                }
                else
                {
                    cell_add = "A" + i.ToString();
                    book.Worksheets[sheetno].Cells[cell_add].Value = "";
                }
            }
            else
            {
                cell_add = "A" + i.ToString();
                book.Worksheets[sheetno].Cells[cell_add].Value = "";
            }

            // Only a note value whose text is exactly "0" is blanked; a value such as "0.00"
            // stays.
            cell_add = "M" + i.ToString();
            if (book.Worksheets[sheetno].Cells[cell_add].Value != null)
                if (book.Worksheets[sheetno].Cells[cell_add].Value.ToString() == "0")
                    book.Worksheets[sheetno].Cells[cell_add].Value = "";

            // Convert.ToDateTime throws on text it cannot parse, so every non-empty L cell must
            // hold a date string.
            cell_add = "L" + i.ToString();
            if (book.Worksheets[sheetno].Cells[cell_add].Value != null)
                if (book.Worksheets[sheetno].Cells[cell_add].Value.ToString() != "")
                {
                    // Only the exact string "true" switches on the rewrite to dd-MM-yyyy, for
                    // example 05-03-2024. In either branch the 1900-01-01 date is shown as an
                    // empty cell.
                    if (yyyymmdd == "true")
                    {
                        book.Worksheets[sheetno].Cells[cell_add].Value = Convert.ToDateTime(book.Worksheets[sheetno].Cells[cell_add].Value.ToString()).ToString("dd-MM-yyyy");
                        if (book.Worksheets[sheetno].Cells[cell_add].Value.ToString() == "01/01/1900" || book.Worksheets[sheetno].Cells[cell_add].Value.ToString() == "01-01-1900")
                            book.Worksheets[sheetno].Cells[cell_add].Value = "";

                    }
                    else
                    {
                        // Without the format flag, the cell keeps its original text unless it
                        // parses to 1 January 1900, in which case it is cleared.
                        if (Convert.ToDateTime(book.Worksheets[sheetno].Cells[cell_add].Value.ToString()).ToString("dd-MM-yyyy") == "01-01-1900")
                            book.Worksheets[sheetno].Cells[cell_add].Value = "";
                    }


                }

        }
    }

    /// <summary>
    /// Runs usp_Gst_GSTR4A_PartywiseReport and renames the result "Resultset", with its first table
    /// named "GSTR4A". Any exception, such as a missing filter or year value, a failed query or an
    /// empty result with no Tables[0], is caught, and the method returns null.
    /// </summary>
    DataSet Reconciliation_SummaryPartyWise4ARateWise(string stype, int AllInvoiceGSTN, string nature)
    {
        DataSet ds = new DataSet();
        try
        {
            int iflag = 0;

            // ratewiseflag is optional and defaults to 0. It is parsed as Int16, so it must fit
            // that range.
            if (queryParams["ratewiseflag"] != null)
                iflag = Convert.ToInt16(queryParams["ratewiseflag"].ToString());


            int YnId = int.Parse(queryParams["year"]);
            int monthselect = int.Parse(queryParams["period"]);
            string gstatusdegitpara = "in";

            // Only the presence of supply_type matters: any value sends "out" as @supp_type, and
            // absence sends "in".
            if (queryParams["supply_type"] != null)
                gstatusdegitpara = "out";

            int periodflag = 0;

            if (queryParams["periodRcon"] != null)
                periodflag = int.Parse(queryParams["periodRcon"]);

            string sortgetinporiod = "";
            if (queryParams["sortgetinporiod"] != null) sortgetinporiod = queryParams["sortgetinporiod"];


            int sortgetinporiod2 = 0;
            // Only "true", in any letter case and with surrounding spaces trimmed, sets the
            // get-in-period ordering flag passed as @orderbyGetInperiod.
            if (sortgetinporiod.Trim().ToUpper() == "TRUE") sortgetinporiod2 = 1;


            string yyyymmdd = "";
            if (queryParams["dateformat2"] != null)
                yyyymmdd = queryParams["dateformat2"];

            dataConnSQL CN = new dataConnSQL(GSTExtLib.DB.ID, YnId);
            string configchange = "/";
            // dateformat2 equal to "1" or "true" in any case sends "-" as @datesap, and anything
            // else sends "/". The Excel writer above checks for "true" exactly.
            if (yyyymmdd == "1" || yyyymmdd.ToLower() == "true") configchange = "-";
            // The names in the '~'-separated list and the object array pair up by position, so
            // both must keep the same twelve-item order. The filter is passed through as its raw
            // string.
            ds = CN.FillDataset("usp_Gst_GSTR4A_PartywiseReport", "@action~@codeno~@period~@periodRecon~@ratewiseflag~@type~@nature~@filter~@supp_type~@AllInvoiceGSTN~@orderbyGetInperiod~@datesap"
                , new object[] { "period", sCodeNo, monthselect, periodflag, iflag, stype, nature, queryParams["filter"].ToString(), gstatusdegitpara, AllInvoiceGSTN, sortgetinporiod2, configchange });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR4A";

        }
        catch (Exception ex1)
        {
            ds = null;
        }

        return ds;
    }

    /// <summary>
    /// Writes the note-level, rate-wise report as a 20-column CSV at mpath. File.Create truncates
    /// the file, so earlier contents at that path are discarded. It then appends the client line,
    /// the title, the header, and one line per row of ds.Tables[1].
    /// </summary>
    void print_GSTR_4A_partywise4A_Noteratewise(string stype, string mpath, string nature, DataSet ds)
    {
        int YnId = int.Parse(queryParams["year"]);
        int monthselect = int.Parse(queryParams["period"]);

        string sr;

        string title = "GSTR-4A Reconciliation Summary (As per GSTR-4A)";
        string filter1 = "";

        if (int.Parse(queryParams["filter"]) == 1) filter1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter1 = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3) filter1 = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4) filter1 = "Not in Records";

        if (filter1.Trim() != "") title = title + " (" + filter1 + ")";

        if (monthselect != 0)
        {
            clspcommon obj = new clspcommon();
            // Here the month label comes from clspcommon.Return_MonName.
            title = title + "  Month : " + obj.Return_MonName(monthselect);
        }
        else
        {
            title = title + "  Month : All";
        }


        int periodflag = 0;
        if (queryParams["periodRcon"] != null)
            periodflag = int.Parse(queryParams["periodRcon"]);

        string yyyymmdd = "";
        if (queryParams["dateformat2"] != null)
            yyyymmdd = queryParams["dateformat2"];

        if (periodflag == 1) title = title + "  Reconcile in : Same Period ";
        else if (periodflag == 2) title = title + "  Reconcile in : Different Period ";



        int cols = 20;


        EvraNia.Coffice obj8 = new Coffice();
        DataRow myrow8 = obj8.GetClientDetailDro("Name", sCodeNo, 0);
        string StrStatusname8 = myrow8["Name"].ToString();
        string yearstr8 = "F.Y.:" + YnId.ToString() + "-" + Convert.ToString(YnId + 1);
        StrStatusname8 = StrStatusname8 + " (" + yearstr8 + ")";

        // The stream is closed at once, so write_csvfile can open the path again for each appended
        // line.
        FileStream theFileStream0 = System.IO.File.Create(mpath);
        theFileStream0.Close();

        // One array is reused for every line and reset to empty strings before each write, so no
        // cell carries over from the previous line.
        string[] csvline = new string[cols];
        int jh = 0;

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = StrStatusname8;
        write_csvfile(csvline, mpath);

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = title;
        write_csvfile(csvline, mpath);

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = "sno";
        csvline[1] = "Supplier Name";
        csvline[2] = "GSTIN";
        csvline[3] = "Period";
        csvline[4] = "Note No";
        csvline[5] = "State";
        csvline[6] = "Note Date";
        csvline[7] = "Note Type";
        csvline[8] = "Invoice No";
        csvline[9] = "Invoice Date";
        csvline[10] = "Note Value";
        csvline[11] = "Taxable Value";
        csvline[12] = "RATE";
        csvline[13] = "IGST";
        csvline[14] = "CGST";
        csvline[15] = "SGST";
        csvline[16] = "CESS";
        csvline[17] = "CFS";
        csvline[18] = "RC";
        csvline[19] = "Remark/Matching Criteria";
        write_csvfile(csvline, mpath);


        DataRow[] dr = null;
        DataTable dt3 = ds.Tables[1];

        string sortgetinporiod = "";
        if (queryParams["sortgetinporiod"] != null) sortgetinporiod = queryParams["sortgetinporiod"];


        int sortgetinporiod2 = 0;
        if (sortgetinporiod.Trim().ToUpper() == "TRUE") sortgetinporiod2 = 1;


        string sortorder = "ctin,noteno";
        if (sortgetinporiod2 == 1) sortorder = "swperiod";

        sortorder = "";
        // An empty filter with an empty sort string makes Select return every row in the order of
        // Tables[1].
        dr = dt3.Select("", sortorder);
        int sno2 = 0;
        for (int z = 0; z < dr.Length; z++)
        {
            jh = 0;
            for (jh = 0; jh < cols; jh++) csvline[jh] = "";

            // Serial numbers count only rows with a non-blank cname. Other rows get an empty first
            // cell, and their invoice date is blanked further down.
            if (dr[z]["cname"].ToString().Trim() != "")
            {
                sno2++;
                csvline[0] = sno2.ToString();
            }
            else
            {
                csvline[0] = "";
            }

            csvline[1] = dr[z]["cname"].ToString();
            csvline[2] = dr[z]["ctin"].ToString();
            csvline[3] = dr[z]["swperiodM"].ToString();
            csvline[4] = dr[z]["noteno"].ToString();
            csvline[5] = dr[z]["state_cdM"].ToString();
            // The note date is written exactly as the query returned it, without the reformatting
            // applied to the invoice date.
            sr = dr[z]["NoteDate"].ToString();

            csvline[6] = sr;

            csvline[7] = dr[z]["nttyM"].ToString();
            csvline[8] = dr[z]["invoiceno"].ToString();
            // A non-empty invoice date must parse. With "true" it becomes, for example,
            // 05-Mar-2024; otherwise it uses dd/MMM/yyyy, where "/" is replaced by the current
            // culture's date separator and MMM by its month abbreviation.
            sr = dr[z]["invoiceDate"].ToString();
            if (sr.Trim() != "")
                if (yyyymmdd == "true")
                    sr = Convert.ToDateTime(sr).ToString("dd-MMM-yyyy");
                else
                    sr = Convert.ToDateTime(sr).ToString("dd/MMM/yyyy");



            // The invoice date goes out only on rows that carry a supplier name.
            if (dr[z]["cname"].ToString().Trim() != "")
                csvline[9] = sr;
            else
                csvline[9] = "";


            csvline[10] = dr[z]["val"].ToString();
            csvline[11] = dr[z]["txval"].ToString();
            csvline[12] = dr[z]["rate"].ToString();


            csvline[13] = dr[z]["iamt"].ToString();

            csvline[14] = dr[z]["camt"].ToString();
            csvline[15] = dr[z]["samt"].ToString();

            //----CESS
            csvline[16] = dr[z]["csamt"].ToString();

            csvline[17] = dr[z]["CFSM"].ToString();
            csvline[18] = dr[z]["rchrgM"].ToString();
            csvline[19] = dr[z]["remark"].ToString();
            write_csvfile(csvline, mpath);
        }


    }

    /// <summary>
    /// Writes the invoice-level, rate-wise report as an 18-column CSV at mpath, in the same order
    /// as the note report: truncate, client line, title, header, then one line per row of
    /// ds.Tables[1]. This method's title and filter-3 label use the GSTR-2A wording.
    /// </summary>
    void print_GSTR_4A_partywise4ARatewise(string stype, string mpath, string nature, DataSet ds)
    {
        int YnId = int.Parse(queryParams["year"]);
        int monthselect = int.Parse(queryParams["period"]);

        string sr;

        string title = "GSTR-2A Reconciliation Summary (As per GSTR-2A)";
        string filter1 = "";

        if (int.Parse(queryParams["filter"]) == 1) filter1 = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2) filter1 = "Matched";
        if (int.Parse(queryParams["filter"]) == 5) filter1 = "UnMatched";

        if (int.Parse(queryParams["filter"]) == 3) filter1 = "Not in GSTR-2A";
        if (int.Parse(queryParams["filter"]) == 4) filter1 = "Not in Records";

        if (filter1.Trim() != "") title = title + " (" + filter1 + ")";

        if (monthselect != 0)
        {
            clspcommon obj = new clspcommon();
            title = title + "  Month : " + obj.Return_MonName(monthselect);
        }
        else
        {
            title = title + "  Month : All";
        }


        int periodflag = 0;
        if (queryParams["periodRcon"] != null)
            periodflag = int.Parse(queryParams["periodRcon"]);

        if (periodflag == 1) title = title + "  Reconcile in : Same Period ";
        else if (periodflag == 2) title = title + "  Reconcile in : Different Period ";



        int cols = 18;


        EvraNia.Coffice obj8 = new Coffice();
        DataRow myrow8 = obj8.GetClientDetailDro("Name", sCodeNo, 0);
        string StrStatusname8 = myrow8["Name"].ToString();
        string yearstr8 = "F.Y.:" + YnId.ToString() + "-" + Convert.ToString(YnId + 1);
        StrStatusname8 = StrStatusname8 + " (" + yearstr8 + ")";

        FileStream theFileStream0 = System.IO.File.Create(mpath);
        theFileStream0.Close();

        string[] csvline = new string[cols];
        int jh = 0;

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = StrStatusname8;
        write_csvfile(csvline, mpath);

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = title;
        write_csvfile(csvline, mpath);

        for (jh = 0; jh < cols; jh++) csvline[jh] = "";
        csvline[0] = "sno";
        csvline[1] = "Supplier Name";
        csvline[2] = "GSTIN";
        csvline[3] = "Period";
        csvline[4] = "Invoice No";
        csvline[5] = "State";
        csvline[6] = "Pos";
        csvline[7] = "Invoice Date";
        csvline[8] = "Invoice Value";
        csvline[9] = "Taxable Value";
        csvline[10] = "RATE";
        csvline[11] = "IGST";
        csvline[12] = "CGST";
        csvline[13] = "SGST";
        csvline[14] = "CESS";
        csvline[15] = "CFS";
        csvline[16] = "RC";
        csvline[17] = "Remark/Matching Criteria";
        write_csvfile(csvline, mpath);


        DataRow[] dr = null;
        DataTable dt3 = ds.Tables[1];


        string sortedbyGetInporiod = "";
        if (queryParams["sortgetinporiod"] != null) sortedbyGetInporiod = queryParams["sortgetinporiod"];


        int sortgetinporiod2 = 0;
        if (sortedbyGetInporiod.Trim().ToUpper() == "TRUE") sortgetinporiod2 = 1;

        string sortorder = "";

        // With no filter and no sort, every row of Tables[1] is written in its stored order.
        dr = dt3.Select("", sortorder);
        int sno = 0;
        for (int z = 0; z < dr.Length; z++)
        {
            jh = 0;
            for (jh = 0; jh < cols; jh++) csvline[jh] = "";

            // Serial numbers again skip rows whose cname is blank, and those rows keep an empty
            // first cell.
            if (dr[z]["cname"].ToString().Trim() != "")
            {
                sno++;
                csvline[0] = sno.ToString();
            }
            else
                csvline[0] = "";

            csvline[1] = dr[z]["cname"].ToString();
            csvline[2] = dr[z]["ctin"].ToString();
            csvline[3] = dr[z]["swperiodM"].ToString();
            csvline[4] = dr[z]["inum"].ToString();
            csvline[5] = dr[z]["state_cdM"].ToString();
            csvline[6] = dr[z]["posM"].ToString();
            // idtstr is written as the string returned by the query, with no date parsing here.
            sr = dr[z]["idtstr"].ToString();

            csvline[7] = sr;

            csvline[8] = dr[z]["val"].ToString();
            csvline[9] = dr[z]["txval"].ToString();
            csvline[10] = dr[z]["rate"].ToString();
            csvline[11] = dr[z]["iamt"].ToString();
            csvline[12] = dr[z]["camt"].ToString();
            csvline[13] = dr[z]["samt"].ToString();

            //----CESS
            csvline[14] = dr[z]["csamt"].ToString();

            // The CFS and reverse-charge flags pass through getYesNo before they are written,
            // while the note report writes CFSM and rchrgM unchanged.
            csvline[15] = getYesNo(dr[z]["CFSM"].ToString());
            csvline[16] = getYesNo(dr[z]["rchrgM"].ToString());
            csvline[17] = dr[z]["remark"].ToString();
            write_csvfile(csvline, mpath);
        }


    }

    private string get_REMOTE_ADDR()
    {
        string ed = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string edh = "";

        string[] theip = null;

        if (ed.Contains("."))
        {
            theip = ed.Split(Convert.ToChar("."));
            edh = theip[theip.Length - 1].ToString();
        }
        else if (ed.Contains(":")) //IPV6
        {
            theip = ed.Split(Convert.ToChar(":"));
            edh = theip[theip.Length - 1].ToString();
        }
        else
        {
            edh = ed;
        }



        return edh;
    }
}
