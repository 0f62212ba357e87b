/*
 * Builds an "Earlier Period" worksheet in a NativeExcel workbook from a two-table DataSet of
 * invoices and debit/credit notes. The single method reads the financial year and period from
 * requestParams. It filters each table's DefaultView to one April–March financial year and writes
 * a title, a shaded header and one row per matching invoice and then per matching note. It closes
 * the section with a bordered Total row. Credit notes are shown with a leading minus and
 * subtracted from the running totals, and other notes are added. A second section with its own
 * title, header and totals covers the prior financial year, and it is appended only when either
 * table has rows for that year.
 */
#region Namespaces
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data;
using System.Web.Security;
using System.Net.Mail;
using System;
using System.Web;
using Newtonsoft.Json;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using NativeExcel;
using GSTRJson;
using System.Drawing;
using Ionic.Zip;
#endregion

public partial class BrineVik_servicepage : System.Web.UI.Page, IRequiresSessionState
{
     #region EARLIER PERIOD

    /// <summary>
    /// Writes the whole sheet in one pass, tracking the next row in iOffSet, and returns nothing;
    /// its output is the cells it sets on book. ds must hold invoice rows in table 0 and note rows
    /// in table 1, with year, mn, period, pos and the amount columns read below; a missing column
    /// makes the Sort, RowFilter or row indexer throw. sheetno is used for every cell write, so it
    /// must be the index of the sheet this output is meant for.
    /// </summary>
    private void ShowInvoiceEarlierPeriod(ref NativeExcel.IWorkbook book, int sheetno, System.Data.DataSet ds)
    {
        // Both tables are read through their DefaultView, so the Sort and RowFilter set below stay
        // on the tables after this method returns and replace any filter a caller had set on them.
        System.Data.DataTable dtInv = ds.Tables[0];
        System.Data.DataTable dtNote = ds.Tables[1];

        // fel is the last column number, 11 for column K, and bounds the header row's wrap, fill
        // and borders; the title merges use the literal 11, so both must change together if a
        // column is added.
        int fel = 11;
        // Both request values must hold integer text for Convert.ToInt32; period is a month number
        // from 1 to 12, compared against 4 just below.
        int filyear = Convert.ToInt32(requestParams["finyear"]);
        int iper = Convert.ToInt32(requestParams["period"]);
        // ifyear is the calendar year of the selected month inside an April–March financial year,
        // where January to March fall in the later calendar year. For finyear N, period 2 gives N
        // + 1 and period 7 gives N. It only feeds the two section titles.
        int ifyear = iper < 4 ? filyear + 1 : filyear;

        // sper is the month name shown in both titles; GetMonthNameByVal receives the period as a
        // string.
        string sper = GetMonthNameByVal(iper.ToString());
        // prev_yr is the starting year of the prior financial year and drives the second section's
        // filters.
        int prev_yr = filyear - 1;

        System.Data.DataView dv = dtInv.DefaultView;
        // Sorting by idt puts invoices in date order within the section; notes are sorted on their
        // own and written after all invoices, so the section as a whole is not one date sequence.
        dv.Sort = "idt";
        // The filter keeps one financial year: months 4 to 12 of filyear plus months 1 to 3 of the
        // next year. For filyear N it keeps April–December of N and January–March of N + 1,
        // matched on the rows' own year and mn columns rather than on idt.
        dv.RowFilter = "(year=" + filyear.ToString() + " and mn >= 4 and  mn <= 12) or (year=" + Convert.ToString(filyear + 1) + " and mn >= 1 and  mn <= 3)";

        //1. Current year
        string cy = "Earlier Period entries shown in " + sper + ", " + ifyear.ToString() + " (Current year)";
        // Worksheets.Add is followed by naming the sheet at index sheetno rather than a returned
        // sheet, so the caller's index must line up with the sheet this output should land in.
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "Earlier Period";
        // iOffSet is the 1-based row being written: row 1 holds the title and row 2 the header.
        // Each loop increments it before writing, so data starts at row 3. With two invoices and
        // one note, the data rows are 3 to 5 and the Total row is 6.
        int iOffSet = 1;

        string inrG = "A" + iOffSet.ToString();
        // Font size and name are set on every cell of the sheet, so the per-cell bold settings
        // below sit on top of Arial 9.
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells[inrG].Value = cy;
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        // The title cell is merged across columns 1 to 11 so the centered text spans the whole
        // table.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        // Widths are set through row 1 cells but apply to the whole column, so they also cover the
        // previous-year section further down.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(10);
        // Row 2 is the header; the eleven labels from A to K fix the column order that every data
        // row and Total row below follows.
        iOffSet++;
        inrG = "A" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Period";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "B" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Year";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "C" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Invoice/Note No.";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "D" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Invoice/Note Date";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "E" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Pos.";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "F" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Taxable Value";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "G" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "IGST";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "H" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "CGST";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "I" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "SGST";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "J" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "CESS";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        inrG = "K" + iOffSet.ToString();
        book.Worksheets[sheetno].Cells[inrG].Value = "Type";
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

        // color5 is the header fill, kept in a variable because the previous-year header reuses
        // it.
        System.Drawing.Color color5 = System.Drawing.Color.FromArgb(181, 199, 231);
        book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
        // Wrap, fill and the four border edges are applied to columns 1 to fel of the header row
        // only; data rows get no borders here.
        book.Worksheets[sheetno].Range[iOffSet, 1, iOffSet, fel].WrapText = true;
        book.Worksheets[sheetno].Range[iOffSet, 1, iOffSet, fel].Interior.Color = color5;

        book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        
        // The five decimal accumulators hold the section's running totals: ftxvalsum for Taxable
        // Value (F), fsalestxvalsum for IGST (G), salestxvalsum for CGST (H), salestxvalsum1 for
        // SGST (I) and exportsum for CESS (J). Invoices add to them, notes add or subtract, and
        // the Total row prints them.
        string s = "", val = "";
        int jSrNo = 0;
        decimal ftxvalsum = 0;
        decimal salestxvalsum1 = 0;
        decimal salestxvalsum = 0;
        decimal fsalestxvalsum = 0;
        decimal exportsum = 0;
        // One sheet row per invoice that passed the filter, in idt order; with none, the loop is
        // skipped and the Total row follows the header directly, showing zero sums.
        for (jSrNo = 0; jSrNo < dv.Count; jSrNo++)
        {
            iOffSet++;
            inrG = "A" + iOffSet.ToString();
            // Column A shows the row's own period through getMonthshort and column B its year
            // through getMonthYear. Because the filter keeps a whole financial year, rows can show
            // months other than the selected one.
            val = getMonthshort(dv[jSrNo]["period"].ToString());
            // The fourth argument is 0 for the text columns A to E and 1 for the amount columns F
            // to J and the Type column K; the fifth argument is true only on Total rows.
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "B" + iOffSet.ToString();
            val = getMonthYear(dv[jSrNo]["period"].ToString(), filyear);
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "C" + iOffSet.ToString();
            val = dv[jSrNo]["inum"].ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            // A non-blank date is parsed with Convert.ToDateTime under the current culture and
            // rewritten as day/abbreviated month/year; a blank date stays blank, and text that
            // does not parse throws.
            s = dv[jSrNo]["idt"].ToString();
            if (s.Trim() != "") s = Convert.ToDateTime(s).ToString("dd/MMM/yyyy");
            inrG = "D" + iOffSet.ToString();
            val = s;
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "E" + iOffSet.ToString();
            val = dv[jSrNo]["pos"].ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "F" + iOffSet.ToString();
            // The cell gets the raw column text while the total adds the CDec value of that same
            // text, so the printed amount and the summed amount come from one field.
            val = dv[jSrNo]["txval"].ToString();
            ftxvalsum = ftxvalsum + CDec(dv[jSrNo]["txval"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "G" + iOffSet.ToString();
            val = dv[jSrNo]["igstavbl"].ToString();
            fsalestxvalsum = fsalestxvalsum + CDec(dv[jSrNo]["igstavbl"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "H" + iOffSet.ToString();
            val = dv[jSrNo]["cgstavbl"].ToString();
            salestxvalsum = salestxvalsum + CDec(dv[jSrNo]["cgstavbl"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "I" + iOffSet.ToString();
            val = dv[jSrNo]["sgstavbl"].ToString();
            salestxvalsum1 = salestxvalsum1 + CDec(dv[jSrNo]["sgstavbl"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "J" + iOffSet.ToString();
            val = dv[jSrNo]["csamt"].ToString();
            exportsum = exportsum + CDec(dv[jSrNo]["csamt"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            // Invoice rows are labelled "Invoice" in column K; note rows get "Credit Note" or
            // "Debit Note" in the same place.
            inrG = "K" + iOffSet.ToString();
            val = "Invoice";
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);
            
        }
        //START FOR NOTES
        dv = dtNote.DefaultView;
        // dv is pointed at the note table's view. The accumulators are not reset, so the Total row
        // below nets notes against invoices of the same financial year.
        dv.Sort = "nt_dt";
        // The same financial-year expression as for invoices, so notes and invoices in one section
        // always cover the same twelve months.
        dv.RowFilter = "(year=" + filyear.ToString() + " and mn >= 4 and  mn <= 12) or (year=" + Convert.ToString(filyear + 1) + " and mn >= 1 and  mn <= 3)";

        string ntytsdgs = "";
        // One row per note that passed the filter, in nt_dt order, continuing directly under the
        // last invoice row.
        for (jSrNo = 0; jSrNo < dv.Count; jSrNo++)
        {
            iOffSet++;
            // ntty sets the sign for every amount column in this row: "C", in either case, marks a
            // credit note; any other value, blank included, is treated as a debit note.
            ntytsdgs = dv[jSrNo]["ntty"].ToString();
            inrG = "A" + iOffSet.ToString();
            val = getMonthshort(dv[jSrNo]["period"].ToString());
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "B" + iOffSet.ToString();
            val = getMonthYear(dv[jSrNo]["period"].ToString(), filyear);
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "C" + iOffSet.ToString();
            val = dv[jSrNo]["nt_num"].ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            s = dv[jSrNo]["nt_dt"].ToString();
            if (s.Trim() != "") s = Convert.ToDateTime(s).ToString("dd/MMM/yyyy");
            inrG = "D" + iOffSet.ToString();
            val = s;
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "E" + iOffSet.ToString();
            val = dv[jSrNo]["pos"].ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

            inrG = "F" + iOffSet.ToString();
            // A credit note is shown with a leading minus and subtracted; a debit note is shown as
            // is and added. An invoice with taxable value 1000 and a credit note of 200 in the
            // same year give a Taxable Value total of 800, and a further debit note of 50 makes it
            // 850.
            if (ntytsdgs.ToUpper() == "C")
            {
                val = "-" + dv[jSrNo]["txval"].ToString();
                ftxvalsum = ftxvalsum - CDec(dv[jSrNo]["txval"].ToString());
            }
            else
            {
                val = dv[jSrNo]["txval"].ToString();
                ftxvalsum = ftxvalsum + CDec(dv[jSrNo]["txval"].ToString());
            }
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "G" + iOffSet.ToString();
            // IGST follows the same sign rule as Taxable Value, so a credit note's tax lowers
            // fsalestxvalsum by the amount shown after the minus.
            if (ntytsdgs.ToUpper() == "C")
            {
                val = "-" + dv[jSrNo]["igstavbl"].ToString();
                fsalestxvalsum = fsalestxvalsum - CDec(dv[jSrNo]["igstavbl"].ToString());
            }
            else
            {
                val = dv[jSrNo]["igstavbl"].ToString();
                fsalestxvalsum = fsalestxvalsum + CDec(dv[jSrNo]["igstavbl"].ToString());
            }
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "H" + iOffSet.ToString();
            if (ntytsdgs.ToUpper() == "C")
            {
                val = "-" + dv[jSrNo]["cgstavbl"].ToString();
                salestxvalsum = salestxvalsum - CDec(dv[jSrNo]["cgstavbl"].ToString());
            }
            else
            {
                val = dv[jSrNo]["cgstavbl"].ToString();
                salestxvalsum = salestxvalsum + CDec(dv[jSrNo]["cgstavbl"].ToString());
            }
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "I" + iOffSet.ToString();
            if (ntytsdgs.ToUpper() == "C")
            {
                val = "-" + dv[jSrNo]["sgstavbl"].ToString();
                salestxvalsum1 = salestxvalsum1 - CDec(dv[jSrNo]["sgstavbl"].ToString());
            }
            else
            {
                val = dv[jSrNo]["sgstavbl"].ToString();
                salestxvalsum1 = salestxvalsum1 + CDec(dv[jSrNo]["sgstavbl"].ToString());
            }
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "J" + iOffSet.ToString();
            if (ntytsdgs.ToUpper() == "C")
            {
                val = "-" + dv[jSrNo]["csamt"].ToString();
                exportsum = exportsum - CDec(dv[jSrNo]["csamt"].ToString());
            }
            else
            {
                val = dv[jSrNo]["csamt"].ToString();
                exportsum = exportsum + CDec(dv[jSrNo]["csamt"].ToString());
            }
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

            inrG = "K" + iOffSet.ToString();
            // Column K repeats the ntty decision as text, so the label and the signs of the
            // amounts in a row always agree.
            val = ntytsdgs.ToUpper() == "C" ? "Credit Note" : "Debit Note";
            print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);
        }
        // The Total row sits one row under the last data row. Column E carries the label and F to
        // J the five sums, each boxed on all four edges, while A to D and K stay empty.
        iOffSet++;
        inrG = "E" + iOffSet.ToString();
        val = "Total";
        print_excelValueMultiplesheet(ref book, inrG, val, 0, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        inrG = "F" + iOffSet.ToString();
        // Each sum is passed as text through the same helper and amount flag as the row values,
        // with the fifth argument true to mark the Total row.
        val = ftxvalsum.ToString();
        print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        inrG = "G" + iOffSet.ToString();
        val = fsalestxvalsum.ToString();
        print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        inrG = "H" + iOffSet.ToString();
        val = salestxvalsum.ToString();
        print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        inrG = "I" + iOffSet.ToString();
        val = salestxvalsum1.ToString();
        print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        inrG = "J" + iOffSet.ToString();
        val = exportsum.ToString();
        print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        //2. Last Year
        dv = dtInv.DefaultView;
        // The invoice view is re-filtered to the prior financial year: with prev_yr = N − 1 it
        // keeps April–December of N − 1 and January–March of N.
        dv.Sort = "idt";
        dv.RowFilter = "(year=" + prev_yr.ToString() + " and mn >= 4 and  mn <= 12) or (year=" + Convert.ToString(prev_yr + 1) + " and mn >= 1 and  mn <= 3)";

        // dv1 is the note table's DefaultView, the same object dv is pointed at again for the note
        // loop below; here it only feeds the row-count check.
        System.Data.DataView dv1 = dtNote.DefaultView;
        dv1.RowFilter = "(year=" + prev_yr.ToString() + " and mn >= 4 and  mn <= 12) or (year=" + Convert.ToString(prev_yr + 1) + " and mn >= 1 and  mn <= 3)";

        // The previous-year section, with its own title, header and totals, is written only when
        // either table has prior-year rows; otherwise the sheet ends at the current-year Total
        // row.
        if (dv.Count > 0 || dv1.Count > 0)
        {
            // The title still names the selected month and ifyear; only the "(Previous year)"
            // suffix tells the two sections apart.
            cy = "Earlier Period entries shown in " + sper + ", " + ifyear.ToString() + " (Previous year)";
            // The title goes on the row right under the current-year Total row, with no blank row
            // between the sections.
            iOffSet++;
            inrG = "A" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells[inrG].Value = cy;
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            // The merge is built from iOffSet rather than a fixed row, because this title's row
            // depends on how many current-year rows were written.
            book.Worksheets[sheetno].Range[iOffSet, 1, iOffSet, 11].Merge();

            // The header row repeats the first section's eleven labels in the same A to K order,
            // so both sections share the column widths set earlier.
            iOffSet++;
            inrG = "A" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Period";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "B" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Year";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "C" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Invoice/Note No.";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "D" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Invoice/Note Date";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "E" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Pos.";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "F" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Taxable Value";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "G" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "IGST";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "H" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "CGST";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "I" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "SGST";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "J" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "CESS";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            inrG = "K" + iOffSet.ToString();
            book.Worksheets[sheetno].Cells[inrG].Value = "Type";
            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Cells[inrG].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;

            book.Worksheets[sheetno].Cells[inrG].Font.Bold = true;
            book.Worksheets[sheetno].Range[iOffSet, 1, iOffSet, fel].WrapText = true;
            // Fill, wrap and borders reuse color5 and fel, so this header matches the first one.
            book.Worksheets[sheetno].Range[iOffSet, 1, iOffSet, fel].Interior.Color = color5;

            book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[iOffSet, 1, iOffSet, fel].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            // Resetting the accumulators keeps the previous-year totals apart from the
            // current-year totals already printed above.
            s = val = "";
            jSrNo = 0;
            ftxvalsum = 0;
            exportsum = 0;
            salestxvalsum = 0;
            salestxvalsum1 = 0;
            fsalestxvalsum = 0;
            // One row per prior-year invoice in idt order, written with the same columns and flags
            // as the first section.
            for (jSrNo = 0; jSrNo < dv.Count; jSrNo++)
            {
                iOffSet++;
                inrG = "A" + iOffSet.ToString();
                val = getMonthshort(dv[jSrNo]["period"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "B" + iOffSet.ToString();
                val = getMonthYear(dv[jSrNo]["period"].ToString(), filyear);
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "C" + iOffSet.ToString();
                val = dv[jSrNo]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                s = dv[jSrNo]["idt"].ToString();
                if (s.Trim() != "") s = Convert.ToDateTime(s).ToString("dd/MMM/yyyy");
                inrG = "D" + iOffSet.ToString();
                val = s;
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "E" + iOffSet.ToString();
                val = dv[jSrNo]["pos"].ToString();
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "F" + iOffSet.ToString();
                val = dv[jSrNo]["txval"].ToString();
                ftxvalsum = ftxvalsum + CDec(dv[jSrNo]["txval"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "G" + iOffSet.ToString();
                val = dv[jSrNo]["igstavbl"].ToString();
                fsalestxvalsum = fsalestxvalsum + CDec(dv[jSrNo]["igstavbl"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "H" + iOffSet.ToString();
                val = dv[jSrNo]["cgstavbl"].ToString();
                salestxvalsum = salestxvalsum + CDec(dv[jSrNo]["cgstavbl"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "I" + iOffSet.ToString();
                val = dv[jSrNo]["sgstavbl"].ToString();
                salestxvalsum1 = salestxvalsum1 + CDec(dv[jSrNo]["sgstavbl"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "J" + iOffSet.ToString();
                val = dv[jSrNo]["csamt"].ToString();
                exportsum = exportsum + CDec(dv[jSrNo]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "K" + iOffSet.ToString();
                val = "Invoice";
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);
            }
            //START FOR NOTES
            dv = dtNote.DefaultView;
            // Setting Sort here also orders dv1, since both refer to the note table's DefaultView;
            // the filter is set again to the same prior-year expression.
            dv.Sort = "nt_dt";
            dv.RowFilter = "(year=" + prev_yr.ToString() + " and mn >= 4 and  mn <= 12) or (year=" + Convert.ToString(prev_yr + 1) + " and mn >= 1 and  mn <= 3)";
            ntytsdgs = "";
            // One row per prior-year note, continuing under the prior-year invoices.
            for (jSrNo = 0; jSrNo < dv.Count; jSrNo++)
            {
                iOffSet++;
                // The same ntty rule applies: "C" in either case means credit note and negative
                // amounts, and anything else means debit note.
                ntytsdgs = dv[jSrNo]["ntty"].ToString();
                inrG = "A" + iOffSet.ToString();
                val = getMonthshort(dv[jSrNo]["period"].ToString());
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "B" + iOffSet.ToString();
                val = getMonthYear(dv[jSrNo]["period"].ToString(), filyear);
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "C" + iOffSet.ToString();
                val = dv[jSrNo]["nt_num"].ToString();
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                s = dv[jSrNo]["nt_dt"].ToString();
                if (s.Trim() != "") s = Convert.ToDateTime(s).ToString("dd/MMM/yyyy");
                inrG = "D" + iOffSet.ToString();
                val = s;
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "E" + iOffSet.ToString();
                val = dv[jSrNo]["pos"].ToString();
                print_excelValueMultiplesheet(ref book, inrG, val, 0, false, sheetno);

                inrG = "F" + iOffSet.ToString();
                // Credit notes subtract and debit notes add, so this section's totals net the
                // prior-year notes against the prior-year invoices only.
                if (ntytsdgs.ToUpper() == "C")
                {
                    val = "-" + dv[jSrNo]["txval"].ToString();
                    ftxvalsum = ftxvalsum - CDec(dv[jSrNo]["txval"].ToString());
                }
                else
                {
                    val = dv[jSrNo]["txval"].ToString();
                    ftxvalsum = ftxvalsum + CDec(dv[jSrNo]["txval"].ToString());
                }
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "G" + iOffSet.ToString();
                if (ntytsdgs.ToUpper() == "C")
                {
                    val = "-" + dv[jSrNo]["igstavbl"].ToString();
                    fsalestxvalsum = fsalestxvalsum - CDec(dv[jSrNo]["igstavbl"].ToString());
                }
                else
                {
                    val = dv[jSrNo]["igstavbl"].ToString();
                    fsalestxvalsum = fsalestxvalsum + CDec(dv[jSrNo]["igstavbl"].ToString());
                }
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "H" + iOffSet.ToString();
                if (ntytsdgs.ToUpper() == "C")
                {
                    val = "-" + dv[jSrNo]["cgstavbl"].ToString();
                    salestxvalsum = salestxvalsum - CDec(dv[jSrNo]["cgstavbl"].ToString());
                }
                else
                {
                    val = dv[jSrNo]["cgstavbl"].ToString();
                    salestxvalsum = salestxvalsum + CDec(dv[jSrNo]["cgstavbl"].ToString());
                }
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "I" + iOffSet.ToString();
                if (ntytsdgs.ToUpper() == "C")
                {
                    val = "-" + dv[jSrNo]["sgstavbl"].ToString();
                    salestxvalsum1 = salestxvalsum1 - CDec(dv[jSrNo]["sgstavbl"].ToString());
                }
                else
                {
                    val = dv[jSrNo]["sgstavbl"].ToString();
                    salestxvalsum1 = salestxvalsum1 + CDec(dv[jSrNo]["sgstavbl"].ToString());
                }
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "J" + iOffSet.ToString();
                if (ntytsdgs.ToUpper() == "C")
                {
                    val = "-" + dv[jSrNo]["csamt"].ToString();
                    exportsum = exportsum - CDec(dv[jSrNo]["csamt"].ToString());
                }
                else
                {
                    val = dv[jSrNo]["csamt"].ToString();
                    exportsum = exportsum + CDec(dv[jSrNo]["csamt"].ToString());
                }
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);

                inrG = "K" + iOffSet.ToString();
                // The label follows the same test as the signs above, keeping type and amounts in
                // step.
                val = ntytsdgs.ToUpper() == "C" ? "Credit Note" : "Debit Note";
                print_excelValueMultiplesheet(ref book, inrG, val, 1, false, sheetno);
            }
            // The second Total row has the same layout as the first: label in E, sums in F to J,
            // all boxed. It is the last row the method writes.
            iOffSet++;
            inrG = "E" + iOffSet.ToString();
            val = "Total";
            print_excelValueMultiplesheet(ref book, inrG, val, 0, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            inrG = "F" + iOffSet.ToString();
            val = ftxvalsum.ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            inrG = "G" + iOffSet.ToString();
            val = fsalestxvalsum.ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            inrG = "H" + iOffSet.ToString();
            val = salestxvalsum.ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            inrG = "I" + iOffSet.ToString();
            val = salestxvalsum1.ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

            inrG = "J" + iOffSet.ToString();
            // exportsum holds the prior-year CESS total written to column J, after invoices added
            // to it and notes added or subtracted by type.
            val = exportsum.ToString();
            print_excelValueMultiplesheet(ref book, inrG, val, 1, true, sheetno);
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[inrG].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        }
    }



    #endregion
}
