/*
 * Builds one worksheet of a GSTR-2A versus GSTR-2B reconciliation workbook that lists invoice
 * lines for each supplier GSTIN. The year, period and status query values choose the heading text,
 * which source's columns (suffix 2A or 2B) are read, and whether a 3B status column appears. The
 * method adds a worksheet and writes a client title row, a heading row, a colored band and a
 * header row. It then walks ds.Tables[0] for distinct supplier GSTINs and ds.Tables[1] for their
 * invoices and detail lines. The workbook is passed by ref, and every data cell is written through
 * print_excelValueMultiplesheet.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Hosting;


using GstReporting;
using EvraNia;
using System.Data.SqlClient;
using System.Web.SessionState;
using GstHandler;
using GSTRJson;
using NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;
public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Expects ds.Tables[0] to have a ctin column, and ds.Tables[1] to have columns named by field
    /// plus suffix (ctin2A, inum2A, idt2A and so on). The nature argument is not read here.
    /// QueryParams year, period and status must hold integer strings, because int.Parse throws
    /// otherwise. The method adds a sheet but writes to Worksheets[sheetno], so the caller must
    /// pass the index of the sheet it wants filled.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format222Detail(ref IWorkbook book, string stype, int sheetno, string nature, DataSet ds)
    {
        int integer_year = int.Parse(QueryParams["year"]);
        int integer_period = int.Parse(QueryParams["period"]);

        string ctin = "";
        string ctinname = "";
        string heading = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
        string heading_add = "";
        // A status outside 1 to 5 leaves heading_add empty, so the check below skips the
        // parenthesised suffix.
        if (int.Parse(QueryParams["status"]) == 1) heading_add = "Partly Matched";
        else if (int.Parse(QueryParams["status"]) == 2) heading_add = "Matched";
        else if (int.Parse(QueryParams["status"]) == 5) heading_add = "UnMatched";
        else if (int.Parse(QueryParams["status"]) == 3) heading_add = "Not in GSTR-2A";
        else if (int.Parse(QueryParams["status"]) == 4) heading_add = "Not in GSTR-2B";

        if (heading_add.Trim() != "")
            heading = heading + " (" + heading_add + ")";

        // A period of 0 means the whole year and prints "Month : All". Any other value is passed
        // to Return_MonName2A2B for the label.
        if (integer_period != 0)
        {
            GstReporting.clspcommon ocommon = new GstReporting.clspcommon();

            heading = heading + "  Month : " + Return_MonName2A2B(integer_period);
        }
        else heading = heading + "  Month : All";

        // ncolumnsize is how many columns the merged title, the band and the header styling span.
        // Status 3 uses 15 instead of 16.
        int ncolumnsize = 16;
        if (QueryParams["status"].ToString() == "3") ncolumnsize = 15;

        decimal r = 0;
        string s = "";
        book.Worksheets.Add();
        int row = 0;

        string cell;
        row = 1;
        //==================================
        cell = "A" + row.ToString();
        EvraNia.Coffice oc = new EvraNia.Coffice();

        // The client name and GSTIN come from the row Coffice returns for sCodeNo. For year 2023
        // the title reads "name (F.Y.:2023-2024) (gstin) ".
        System.Data.DataRow dr = oc.GetClientDetailDro("Name", sCodeNo);
        string sname = dr["Name"].ToString();
        string sgstin = dr["GSTIN"].ToString();
        string sfy = "F.Y.:" + integer_year.ToString() + "-" + Convert.ToString(integer_year + 1);

        sname = sname + " (" + sfy + ")";

        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell].Value = sname + " (" + sgstin + ") ";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, ncolumnsize].Merge();
        row = row + 1;
        //=================================================

        cell = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;

        book.Worksheets[sheetno].Cells[cell].Value = heading;
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        // The heading merges only columns A through J (1 to 10), not the full ncolumnsize.
        book.Worksheets[sheetno].Range[2, 1, 2, 10].Merge();
        row = row + 1;

        //##################################
        // report header----------------------------
        row = row + 1;
        cell = "A" + row.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        // Status 4 reads the 2A columns, so its band names GSTR-2A. Every other status gets "As
        // per GSTR-2B".
        if (QueryParams["status"].ToString() == "4")
            book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-2A";
        else
            book.Worksheets[sheetno].Cells[cell].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Merge();
        //#####################
        Color ocolor_head = System.Drawing.Color.FromArgb(47, 117, 181);
        Color ocolor_head1 = ColorTranslator.FromHtml("#ddebf7");
        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Interior.Color = ocolor_head;
        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Font.Color = Color.White;

        //---------------------------------
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
        if (QueryParams["status"].ToString() == "4")
        {
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(10);
            // 3B status
            book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(10);
            //R1 Date
            book.Worksheets[sheetno].Cells["P1"].ColumnWidth = System.Convert.ToDouble(20);
            //Remarks
        }
        else
        {
            // Without status 4 there is no 3B Status column, and this line sets M back to width 10
            // after it was zeroed above.
            book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(10);
            // R1 date
            book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(20);
            //Remarks
        }
        row = row + 1;
        //-------------------------------

        cell = "A" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Sr";

        cell = "B" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Period";

        cell = "C" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        //----------------------
        cell = "D" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Party";

        cell = "E" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";

        cell = "F" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cell = "G" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        cell = "H" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        //Tax
        cell = "I" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "TAX";
        book.Worksheets[sheetno].Cells[cell].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        //IGST
        cell = "J" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "IGST";

        //CGST
        cell = "K" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CGST";

        //SGST
        cell = "L" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "SGST";

        //CESS
        cell = "M" + row.ToString();
        book.Worksheets[sheetno].Cells[cell].Value = "CESS";

        // Status 4 puts "3B Status" in N, which moves R1 Date and the remark to O and P. Other
        // statuses put those two in N and O.
        if (QueryParams["status"].ToString() == "4")
        {
            cell = "N" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "3B Status";
            cell = "O" + row.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "R1 Date";
            cell = "P" + row.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        }
        else
        {
            cell = "N" + row.ToString();
            book.Worksheets[sheetno].Cells[cell].Value = "R1 Date";
            cell = "O" + row.ToString();

            book.Worksheets[sheetno].Cells[cell].Value = "Remark/Matching Criteria";
        }

        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Interior.Color = ocolor_head;
        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Font.Color = Color.White;
        decimal fsgstval = 0, fcgstval = 0, figstval = 0, f9 = 0;

        // At this point cell holds the last header written (O or P), so only that header cell is
        // set bold.
        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].WrapText = true;
        // The four edge borders outline the header row as one block across ncolumnsize columns.
        book.Worksheets[sheetno].Cells[row, 1, row, ncolumnsize].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, ncolumnsize].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, ncolumnsize].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[row, 1, row, ncolumnsize].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

        row = row + 1;

        int i1 = 0, k = 0;
        string sperion = "";
        DataRow[] drdet = null;
        int snocolumn = 0;
        string sfilter = "";

        // ToTable(true, "ctin") gives one row per distinct supplier GSTIN, in first-appearance
        // order from Tables[0]. These rows drive the outer loop.
        DataView view = ds.Tables[0].DefaultView;
        DataTable ofiltertable = view.ToTable(true, "ctin");
        DataRow[] drc = null;

        int j1 = 0;
        string srp = "2A";
        // Status 3 reads the 2B columns and every other status reads the 2A columns. For example,
        // the taxable value comes from txval2B or txval2A.
        if (QueryParams["status"].ToString() == "3")
            srp = "2B";

        for (j1 = 0; j1 < ofiltertable.Rows.Count; j1++)
        {
            ctin = ofiltertable.Rows[j1]["ctin"].ToString();
            drc = ds.Tables[1].Select("ctin" + srp + "= '" + ctin + "'", "");

            // The party name comes from the first detail row for this GSTIN. It is empty when
            // Tables[1] has no rows for the supplier.
            if (drc.Length > 0) ctinname = drc[0]["cname" + srp].ToString();
            else
                ctinname = "";

            DataView view1 = ds.Tables[1].DefaultView;
            // Setting RowFilter changes the table's shared DefaultView, and the filter stays set
            // after this method returns. ToTable(true, ...) then yields one row per distinct
            // invoice number and period pair for this supplier.
            view1.RowFilter = "ctin" + srp + "= '" + ctin + "'";
            DataTable oinvtable = view1.ToTable(true, "inum" + srp, "period" + srp);
            string varinv = "";
            string varperiod = "";

            for (k = 0; k < oinvtable.Rows.Count; k++)
            {
                varinv = oinvtable.Rows[k]["inum" + srp].ToString();
                varperiod = oinvtable.Rows[k]["period" + srp].ToString();
                // The serial counts invoices, not detail lines, and it keeps running across
                // suppliers instead of restarting for each GSTIN.
                snocolumn = snocolumn + 1;

                cell = "A" + row.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = snocolumn.ToString();

                f9 = 0;
                fsgstval = 0;
                fcgstval = 0;
                figstval = 0;
                r = 0;

                // A blank period drops the period clause, so the invoice is matched by number and
                // GSTIN only. Otherwise the period is compared unquoted, as a number.
                if (varperiod.Trim() == "")
                    sfilter = "inum" + srp + " = '" + varinv + "' and ctin" + srp + " = '" + ctin + "'";
                else
                    sfilter = "inum" + srp + " = '" + varinv + "' and period" + srp + " = " + varperiod + " and ctin" + srp + " = '" + ctin + "'";

                drdet = ds.Tables[1].Select(sfilter, "");
                // When no detail rows match, the row keeps only its serial number, and the fill
                // and row advance below still apply to it.
                if (drdet.Length > 0)
                {
                    for (i1 = 0; i1 < drdet.Length; i1++)
                    {
                        // The first detail line shares the row that holds the serial number, and
                        // each further line moves down one row. An invoice with three lines
                        // therefore uses three rows, with the serial only on the first.
                        if (i1 > 0) row = row + 1;
                        sperion = drdet[i1]["period" + srp].ToString();

                        //period
                        cell = "B" + row.ToString();
                        if (QueryParams["status"].ToString() == "4")
                        {
                            s = drdet[i1]["idt" + srp].ToString();
                            // An idt of 15 July 2023 gives Return_MonName2A2B(7) followed by ",
                            // 23". Substring(2) keeps the last two digits of the year.
                            if (s.Trim() != "") s = Return_MonName2A2B(Convert.ToDateTime(s).Month) + ", " + Convert.ToDateTime(s).Year.ToString().Substring(2);
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                        }
                        else
                        {
                            // Other statuses build the period from the period and source_year
                            // columns; a blank period gives a blank label, otherwise both must
                            // parse as integers.
                            s = "";
                            if (sperion.Trim() != "") s = Return_MonName2A2B_ingrid(Convert.ToInt32(sperion), Convert.ToInt32(drdet[i1]["source_year" + srp].ToString()));
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                        }

                        cell = "C" + row.ToString();
                        s = drdet[i1]["inum" + srp].ToString();
                        // A blank invoice number is written as a single space rather than an empty
                        // string.
                        if (s.Trim() == "") s = " ";
                        print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);

                        cell = "D" + row.ToString();
                        s = ctinname;
                        print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);

                        cell = "E" + row.ToString();
                        s = ctin;
                        print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);

                        cell = "F" + row.ToString();
                        s = drdet[i1]["idt" + srp].ToString();
                        // A non-blank date is reformatted, so 2023-07-15 becomes "15-Jul-23". A
                        // blank date stays blank.
                        if (s.Trim() != "") s = Convert.ToDateTime(s).ToString("dd-MMM-yy");
                        print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);

                        cell = "G" + row.ToString();
                        s = drdet[i1]["val" + srp].ToString();
                        // The fourth argument is 1 for the amount columns G to M and 0 for the
                        // text columns.
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        cell = "H" + row.ToString();
                        s = drdet[i1]["txval" + srp].ToString();
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        cell = "J" + row.ToString();
                        s = drdet[i1]["iamt" + srp].ToString();
                        // Each tax component is passed to CDec for the running total, and its raw
                        // string is written to the hidden cell.
                        figstval = CDec(drdet[i1]["iamt" + srp].ToString());
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        cell = "K" + row.ToString();
                        s = drdet[i1]["camt" + srp].ToString();
                        fcgstval = CDec(drdet[i1]["camt" + srp].ToString());
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        cell = "L" + row.ToString();
                        s = drdet[i1]["samt" + srp].ToString();
                        fsgstval = CDec(drdet[i1]["samt" + srp].ToString());
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        cell = "M" + row.ToString();
                        s = drdet[i1]["csamt" + srp].ToString();
                        f9 = CDec(drdet[i1]["csamt" + srp].ToString());
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        // The total is per detail line, because each component is overwritten for
                        // every line. IGST 180, CGST 0, SGST 0 and CESS 10 put 190 in column I.
                        r = figstval + fcgstval + fsgstval + f9;
                        cell = "I" + row.ToString();
                        s = r.ToString();
                        print_excelValueMultiplesheet(ref book, cell, s, 1, false, sheetno);

                        if (QueryParams["status"].ToString() == "4")
                        {
                            cell = "N" + row.ToString();
                            // Only the status 4 layout writes the cfs3B value, converted through
                            // get3BSTATUS, before the R1 date and remark.
                            s = get3BSTATUS(drdet[i1]["cfs3B" + srp].ToString());
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                            cell = "O" + row.ToString();
                            s = drdet[i1]["fldtr1" + srp].ToString();
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                            cell = "p" + row.ToString();
                            s = drdet[i1]["remark" + srp].ToString();
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                        }
                        else
                        {
                            cell = "n" + row.ToString();
                            s = drdet[i1]["fldtr1" + srp].ToString();
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                            cell = "o" + row.ToString();
                            s = drdet[i1]["remark" + srp].ToString();
                            print_excelValueMultiplesheet(ref book, cell, s, 0, false, sheetno);
                        }

                        // This fills each detail row with the second fill color as it is written.
                        book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Interior.Color = ocolor_head1;
                    }
                    //---------------------
                }
                // This fill repeats for the invoice's last row and also covers invoices with no
                // detail lines. The next invoice then starts one row lower.
                book.Worksheets[sheetno].Range[row, 1, row, ncolumnsize].Interior.Color = ocolor_head1;
                row = row + 1;
            }
        }
    }
}
