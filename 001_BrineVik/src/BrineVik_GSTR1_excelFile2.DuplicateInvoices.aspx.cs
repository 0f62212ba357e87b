/*
 * Builds a spreadsheet report of invoice and debit/credit note numbers that occur in more than one
 * return period, and gathers related party, address and state data. The report data is fetched per
 * period from the GSTR-1 or GSTR-2 duplicate report calls. For a period range, each period's
 * DataSet gets a CurrPriod label from setPeriodinData, is stripped by FilterDuplateRecord of rows
 * the accumulated master already holds, and is merged into that master. duplicateInvoiceGSTR2
 * expects an eight-table DataSet in a fixed order and writes one sheet. It tracks the current row
 * in a counter and writes each row through set_TableData2, which turns column numbers into letters
 * with the mutually recursive Return_excelcol and Return_excelcolBeforeadd.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvraNia.CommFunctions;
using GSTExtLib;
using NativeExcel;
using System.Drawing;
using System.Web.UI.HtmlControls;
using Excel = Microsoft.Office.Interop.Excel;
using Object = System.Object;
using System.Web.UI.WebControls.WebParts;
using GstHandler;
using EvraNia;
using System.Globalization;


public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the duplicate report onto sheet sheetno: a title row, a caption, then a two-level
    /// header. Next come invoice pairs from tables 0–2 and, only when table 5 has rows, note pairs
    /// from tables 4–6. Each entry of the duplicate list (table 1 or 5) is looked up in the
    /// current-period table (0 or 4) and in the other-period table (2 or 6). The first other-period
    /// match gets a full row with a serial number. Each further match gets a row with only the
    /// right half filled. An entry whose current-period lookup finds no row, or whose other-period
    /// lookup finds none, writes nothing.
    /// </summary>
    private void duplicateInvoiceGSTR2(DataSet dsVat, ref IWorkbook book, int sheetno, string cmpname)
    {

        // Holds the last sheet row already used. Header cells are addressed at RRR+1 and then RRR
        // is advanced, so RRR = 0 puts the company name in row 1.
        int RRR = 0;
        // The table spans columns 1 to 10 (A–J); merges, wrapping, fill and borders all use this
        // width.
        int totcol = 10;
        string slab = "";
        string slab1 = "";
        string strSec = "Invoice number of following invoices already used in other / current months:";
        // A sheet is added, but every later call formats whichever sheet is at index sheetno, so
        // the caller must pass the index of the sheet meant to receive the report.
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "gstr1";
        string tt = "A" + (RRR + 1).ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 15;

        book.Worksheets[sheetno].Cells[tt].Value = cmpname;
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignLeft;
        // Merges A1 across all ten columns so the company name spans the table width.
        book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].Merge();
        RRR += 1;

        tt = "A" + (RRR + 1).ToString();

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[tt].Value = strSec;
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        RRR += 1;

        // The positions of these tables are fixed: 0–3 are invoice data and 4–7 are note data, and
        // the report call must return them in this order.
        DataTable dsB2B = dsVat.Tables[0];
        DataTable dsDup = dsVat.Tables[1];
        DataTable dsExcel_B2B = dsVat.Tables[2];
        DataTable dsExcel_B2BOld = dsVat.Tables[3];


        DataTable dsCDNR = dsVat.Tables[4];
        DataTable dsDupCdn = dsVat.Tables[5];
        DataTable dsExcel_Cdn = dsVat.Tables[6];
        DataTable dsExcel_CdnOld = dsVat.Tables[7];



        // Setting ColumnWidth through a row-1 cell sizes the whole column, so these widths hold
        // for every row written later.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(11);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(11);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(20);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(8);


        // Column A of the group-heading row is left blank above the serial-number column.
        tt = "A" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "";
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;

        tt = "B" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Current Period Detail";
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        // Merges B:F under "Current Period Detail" and, below, G:J under the other-period heading,
        // matching the five-plus-four data columns after the serial number.
        book.Worksheets[sheetno].Range[RRR + 1, 2, RRR + 1, 6].Merge();

        tt = "G" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Other / Current Period Detail";
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
        book.Worksheets[sheetno].Range[RRR + 1, 7, RRR + 1, totcol].Merge();


        RRR += 1;

        tt = "A" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "sno";
        tt = "b" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Invoice No";
        tt = "c" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Period";
        tt = "D" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Invoice Date";
        tt = "E" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "GSTIN/Name";
        tt = "F" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Invoice Nature";

        tt = "G" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Period";
        tt = "H" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Invoice Date";
        tt = "I" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "GSTIN/Name";
        tt = "J" + (RRR + 1).ToString();
        book.Worksheets[sheetno].Cells[tt].Value = "Invoice Nature";



        // Only the column-heading row is wrapped, filled and given its four outer edges; data rows
        // get wrapping alone.
        book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].WrapText = true;
        book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno]
                .Cells[RRR + 1, 1, RRR + 1, totcol]
                .Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno]
                .Cells[RRR + 1, 1, RRR + 1, totcol]
                .Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno]
                .Cells[RRR + 1, 1, RRR + 1, totcol]
                .Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno]
                .Cells[RRR + 1, 1, RRR + 1, totcol]
                .Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        // After this step RRR is the heading row (4), so the first data row is 5.
        RRR += 1;

        int ii = 0;
        // The invoice serial starts at 1 and counts entries of the duplicate list that produced
        // output, not sheet rows.
        int MSno = 1;
        DataRow[] dr = null; DataRow[] dr1 = null;
        string fatctin = "", ffdt = "", fftdt = "", fatcname = "", fpname = "";
        string partyGstinOrName = "";
        string cfind = "";

        for (int i = 0; i < dsDup.Rows.Count; i++)
        {
            fatctin = dsDup.Rows[i]["flag"].ToString();
            // The party key is the GSTIN when present, otherwise the party name; with neither, the
            // filter below matches on invoice number alone.
            fatctin = dsDup.Rows[i]["ctin"].ToString();
            fatcname = dsDup.Rows[i]["cname"].ToString();

            // Builds a DataTable.Select filter. Only the name has its single quotes doubled, which
            // keeps a name containing an apostrophe a valid string literal in the expression
            // syntax.
            cfind = "inum='" + dsDup.Rows[i]["inum"].ToString() + "'";

            if (fatctin.Trim() != "")
                cfind = cfind + " and ctin = '" + fatctin + "'";
            else if (fatcname.Trim() != "")
                cfind = cfind + " and cname = '" + fatcname.Replace("'","''") + "'";

            // Current-period rows come back unsorted and only dr[0] is used; other-period rows are
            // sorted by period so continuation rows run in period order.
            dr = dsB2B.Select(cfind, "");
            dr1 = dsExcel_B2B.Select(cfind, "period");

            if (dr.Length > 0)
            {
                // Convert.ToDateTime parses the stored text with the thread culture; the result is
                // always rendered as dd/MM/yyyy.
                ffdt = Convert.ToDateTime(dr[0]["idt"].ToString()).ToString("dd/MM/yyyy");
                fpname = dr[0]["ctin"].ToString();

                // The period label is return_monthFull of the numeric Period column, then ", ",
                // then the year column. A non-numeric Period makes Convert.ToInt16 throw.
                slab = return_monthFull(Convert.ToInt16(dr[0]["Period"].ToString())) + ", " + dr[0]["year"].ToString();
                // Falls back to the party name when the current-period row has no GSTIN, so column
                // E always shows some party identifier if either is present.
                if (fpname.Trim() == "")
                    fpname = dr[0]["cname"].ToString();

                // One sheet row is written per other-period match.
                for (int j1 = 0; j1 < dr1.Length; j1++)
                {
                    fftdt = Convert.ToDateTime(dr1[j1]["idt"].ToString()).ToString("dd/MM/yyyy");
                    partyGstinOrName = dr1[j1]["ctin"].ToString();
                    if (partyGstinOrName.Trim() == "")
                        partyGstinOrName = dr1[j1]["cname"].ToString();

                    slab1 = return_monthFull(Convert.ToInt16(dr1[j1]["Period"].ToString())) + ", " + dr1[j1]["year"].ToString();


                    // The row is advanced before writing because set_TableData2 writes at row rrr
                    // itself rather than rrr+1.
                    RRR = RRR + 1;

                    //sno, inv no, period. inv date, gstin, inv nature, period, inv date, gstin, inv nature
                    if (j1 == 0)
                    {
                        // Ten "~"-separated fields pair with ten "S" type codes, so every cell is
                        // written as type 0. The field order follows the comment above: columns
                        // A–F describe the current period, G–J the other period.
                        set_TableData2(ref book, ref RRR, sheetno,
                         MSno.ToString() + "~" +
                         dr[0]["inum"].ToString() + "~" +
                         slab + "~" + ffdt + "~" +
                         fpname + "~" +
                         dr[0]["nature"].ToString() + "~" +
                         slab1 + "~" + fftdt + "~" +
                         partyGstinOrName+ "~" + dr1[j1]["nature"].ToString(),
                        "S~S~S~S~S~S~S~S~S~S", false);

                        book.Worksheets[sheetno].Range[RRR, 1, RRR, totcol].WrapText = true;
                        // The serial advances only on the first match, so all continuation rows of
                        // one invoice sit under a single serial number.
                        MSno++;

                    }
                    else
                    {
                        // Six leading tildes split into six empty fields, so columns A–F stay
                        // blank and slab1 lands in G. For example, "~~~~~~P~D~G~N" splits into six
                        // "" followed by P, D, G, N.
                        set_TableData2(ref book, ref RRR, sheetno,
               "~~~~~~" +
               slab1 + "~" + fftdt + "~" +
               partyGstinOrName + "~" + dr1[j1]["nature"].ToString(),
              "S~S~S~S~S~S~S~S~S~S", false);

                        book.Worksheets[sheetno].Range[RRR, 1, RRR, totcol].WrapText = true;


                    }




                }





            }


        }

        /////////////// DEBIT CREDIT NOTE ////////////
        if (dsDupCdn.Rows.Count > 0)
        {
            // Skips one row so the note section is separated from the last invoice row by a blank
            // line.
            RRR++;

            strSec = "Note number of following debit/credit notes already used in other months:";
            tt = "A" + (RRR + 1).ToString();

            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;

            book.Worksheets[sheetno].Cells[tt].Value = strSec;
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
            book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].Merge();
            // Two increments: one past the caption row just written and one more to leave a blank
            // row before the group headings.
            RRR += 1;

            RRR++;

            tt = "A" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "";
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;

            tt = "B" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Current Period Detail";
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
            book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
            book.Worksheets[sheetno].Range[RRR + 1, 2, RRR + 1, 6].Merge();

            tt = "G" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Other / Current Period Detail";
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
            book.Worksheets[sheetno].Cells[tt].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[tt].Font.Bold = true;
            book.Worksheets[sheetno].Range[RRR + 1, 7, RRR + 1, totcol].Merge();

            RRR += 1;

            tt = "A" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "sno";

            // Heading cells are addressed by letter, so writing C before B has no effect on
            // layout.
            tt = "C" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Period";
            tt = "B" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Note No";

            tt = "D" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Note Date";
            tt = "E" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "GSTIN/Name";
            tt = "F" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Note Nature";

            tt = "G" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Period";
            tt = "H" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Note Date";
            tt = "I" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "GSTIN/Name";
            tt = "J" + (RRR + 1).ToString();
            book.Worksheets[sheetno].Cells[tt].Value = "Note Nature";



            book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].WrapText = true;
            book.Worksheets[sheetno].Range[RRR + 1, 1, RRR + 1, totcol].Interior.Color = ColHeadingGrid;
            book.Worksheets[sheetno]
                    .Cells[RRR + 1, 1, RRR + 1, totcol]
                    .Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno]
                    .Cells[RRR + 1, 1, RRR + 1, totcol]
                    .Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno]
                    .Cells[RRR + 1, 1, RRR + 1, totcol]
                    .Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno]
                    .Cells[RRR + 1, 1, RRR + 1, totcol]
                    .Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            RRR += 1;

            // Note rows are numbered from ii, which restarts at 1 here; MSno is not used in this
            // section.
            MSno = 0;
            ii = 1;
            dr = null; dr1 = null;

            fatctin = fatcname = partyGstinOrName = ffdt = fftdt = "";

            for (int i = 0; i < dsDupCdn.Rows.Count; i++)
            {
                // Notes are keyed on cgstin and nt_num rather than ctin and inum; the lookup
                // pattern is otherwise the same as for invoices.
                fatctin = dsDupCdn.Rows[i]["cgstin"].ToString();
                fatcname = dsDupCdn.Rows[i]["cname"].ToString();


                cfind = "nt_num='" + dsDupCdn.Rows[i]["nt_num"].ToString() + "'";

                if (fatctin.Trim() != "")
                    cfind = cfind + " and cgstin = '" + fatctin + "'";
                else if (fatcname.Trim() != "")
                    cfind = cfind + " and cname = '" + fatcname.Replace("'", "''") + "'";

                dr = dsCDNR.Select(cfind, "");
                dr1 = dsExcel_Cdn.Select(cfind, "period");

                if (dr.Length > 0)
                {
                    ffdt = Convert.ToDateTime(dr[0]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                    fpname = dr[0]["cgstin"].ToString();

                    // The period month comes from the current-period note, dr[0], and the year
                    // from the note date, unlike the invoice section.
                    slab = return_monthFull(Convert.ToInt16(dr[0]["Period"].ToString())) + ", " + Convert.ToDateTime(dr[0]["nt_dt"].ToString()).Year.ToString();
                    if (fpname.Trim() == "")
                        fpname = dr[0]["cname"].ToString();

                    for (int j1 = 0; j1 < dr1.Length; j1++)
                    {
                        fftdt = Convert.ToDateTime(dr1[j1]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                        partyGstinOrName = dr1[j1]["cgstin"].ToString();
                        if (partyGstinOrName.Trim() == "")
                            partyGstinOrName = dr1[j1]["cname"].ToString();

                        // The other-period label takes its year from the row's year column, as in
                        // the invoice section.
                        slab1 = return_monthFull(Convert.ToInt16(dr1[j1]["Period"].ToString())) + ", " + dr1[j1]["year"].ToString();


                        RRR = RRR + 1;

                        //sno, inv no, period. inv date, gstin, inv nature, period, inv date, gstin, inv nature
                        if (j1 == 0)
                        {
                            // The rsn column fills both "Note Nature" cells.
                            set_TableData2(ref book, ref RRR, sheetno,
                             ii.ToString() + "~" +
                             dr[0]["nt_num"].ToString() + "~" +
                              slab + "~" +
                             ffdt + "~" +
                             fpname + "~" +
                             dr[0]["rsn"].ToString() + "~" +
                             slab1 + "~" +
                             fftdt + "~" +
                              partyGstinOrName + "~" +
                             dr1[j1]["rsn"].ToString(),
                            "S~S~S~S~S~S~S~S~S~S", false);

                            book.Worksheets[sheetno].Range[RRR, 1, RRR, totcol].WrapText = true;
                            ii++;

                        }
                        else
                        {
                            set_TableData2(ref book, ref RRR, sheetno,
                   "~~~~~~" +
                  slab1 + "~" + fftdt + "~" +
                  partyGstinOrName + "~" + dr1[j1]["rsn"].ToString(),
                  "S~S~S~S~S~S~S~S~S~S", false);

                            book.Worksheets[sheetno].Range[RRR, 1, RRR, totcol].WrapText = true;
                        }
                    }
                }
            }
        }

        return;
    }

    /// <summary>
    /// Turns a 1-based column number into Excel letters. Return_excelcolBeforeadd splits it into a
    /// last-letter index from 1 to 26 and a prefix, and the switch maps that index to a letter. For
    /// example, 28 splits into "2~A", giving "AB". A number of zero or less matches no case and
    /// yields an empty string.
    /// </summary>
    private string Return_excelcol(int col)
    {
        string rtnCol = "", rtnCol1 = "";

        string[] retval = Return_excelcolBeforeadd(col).Split('~');
        // The first part of "index~prefix" is the last-letter index; the second part is the prefix
        // letters, empty for columns 1–26.
        col = Convert.ToInt16(retval[0].ToString());
        rtnCol1 = retval[1].ToString();
        switch (col)
        {
            case 1:
                rtnCol = "A";
                break;
            case 2:
                rtnCol = "B";
                break;
            case 3:
                rtnCol = "C";
                break;
            case 4:
                rtnCol = "D";
                break;
            case 5:
                rtnCol = "E";
                break;
            case 6:
                rtnCol = "F";
                break;
            case 7:
                rtnCol = "G";
                break;
            case 8:
                rtnCol = "H";
                break;
            case 9:
                rtnCol = "I";
                break;
            case 10:
                rtnCol = "J";
                break;
            case 11:
                rtnCol = "K";
                break;
            case 12:
                rtnCol = "L";
                break;
            case 13:
                rtnCol = "M";
                break;
            case 14:
                rtnCol = "N";
                break;
            case 15:
                rtnCol = "O";
                break;
            case 16:
                rtnCol = "P";
                break;
            case 17:
                rtnCol = "Q";
                break;
            case 18:
                rtnCol = "R";
                break;
            case 19:
                rtnCol = "S";
                break;
            case 20:
                rtnCol = "T";
                break;
            case 21:
                rtnCol = "U";
                break;
            case 22:
                rtnCol = "V";
                break;
            case 23:
                rtnCol = "W";
                break;
            case 24:
                rtnCol = "X";
                break;
            case 25:
                rtnCol = "Y";
                break;
            case 26:
                rtnCol = "Z";
                break;
            case 27:
                rtnCol = "AA";
                break;
            case 28:
                rtnCol = "AB";
                break;
            case 29:
                rtnCol = "AC";
                break;
            case 30:
                rtnCol = "AD";
                break;
            case 31:
                rtnCol = "AE";
                break;
            case 32:
                rtnCol = "AF";
                break;
            case 33:
                rtnCol = "AG";
                break;
            case 34:
                rtnCol = "AH";
                break;
            case 35:
                rtnCol = "AI";
                break;
            case 36:
                rtnCol = "AJ";
                break;
            case 37:
                rtnCol = "AK";
                break;
            case 38:
                rtnCol = "AL";
                break;
            case 39:
                rtnCol = "AM";
                break;
            case 40:
                rtnCol = "AN";
                break;
            case 41:
                rtnCol = "AO";
                break;
            case 42:
                rtnCol = "AP";
                break;
            case 43:
                rtnCol = "AQ";
                break;
            case 44:
                rtnCol = "AR";
                break;
            case 45:
                rtnCol = "AS";
                break;
            case 46:
                rtnCol = "AT";
                break;
            case 47:
                rtnCol = "AU";
                break;
            case 48:
                rtnCol = "AV";
                break;
            case 49:
                rtnCol = "AW";
                break;
            case 50:
                rtnCol = "AX";
                break;
            case 51:
                rtnCol = "AY";
                break;
            case 52:
                rtnCol = "AZ";
                break;
            case 53:
                rtnCol = "BA";
                break;
            case 54:
                rtnCol = "BB";
                break;
            case 55:
                rtnCol = "BC";
                break;
            case 56:
                rtnCol = "BD";
                break;
            case 57:
                rtnCol = "BE";
                break;
            case 58:
                rtnCol = "BF";
                break;
            case 59:
                rtnCol = "BG";
                break;
            case 60:
                rtnCol = "BH";
                break;
            case 61:
                rtnCol = "BI";
                break;
            case 62:
                rtnCol = "BJ";
                break;
            case 63:
                rtnCol = "BK";
                break;
            case 64:
                rtnCol = "BL";
                break;
            case 65:
                rtnCol = "BM";
                break;
            case 66:
                rtnCol = "BN";
                break;
            case 67:
                rtnCol = "BO";
                break;
            case 68:
                rtnCol = "BP";
                break;
            case 69:
                rtnCol = "BQ";
                break;
            case 70:
                rtnCol = "BR";
                break;
            case 71:
                rtnCol = "BS";
                break;
            case 72:
                rtnCol = "BT";
                break;
            case 73:
                rtnCol = "BU";
                break;
            case 74:
                rtnCol = "BV";
                break;
            case 75:
                rtnCol = "BW";
                break;
            case 76:
                rtnCol = "BX";
                break;
            case 77:
                rtnCol = "BY";
                break;
            case 78:
                rtnCol = "BZ";
                break;
        }
        // The prefix goes first, e.g. prefix "A" plus "Z" gives "AZ" for column 52.
        return rtnCol1 + rtnCol;
    }
    /// <summary>
    /// Returns "index~prefix". Numbers up to 26 come back unchanged with an empty prefix. Larger
    /// numbers divide by 26: the remainder is the last letter and the quotient is converted again
    /// through Return_excelcol, so the recursion ends because the quotient is always smaller than
    /// the input.
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string rtnCol = "";
        int seri = 0;
        if (col <= 26)
            return col.ToString() + "~" + rtnCol;

        // Example: col 55 gives z = 2 and seri = 52, so the last index is 3 ("C") and the prefix
        // is Return_excelcol(2) = "B", producing "BC".
        int z = col / 26;
        seri = (26 * z);
        if (col > seri)
            col = col - (seri);
        else
        {
            // An exact multiple of 26 has no remainder, so the last letter becomes Z and the
            // prefix drops by one. For example, 52 gives z = 2, which becomes index 26 with prefix
            // Return_excelcol(1) = "A", i.e. "AZ".
            col = 26;
            z = z - 1;
        }


        rtnCol = Return_excelcol(z);


        return col.ToString() + "~" + rtnCol;
    }


    /// <summary>
    /// Writes one sheet row: field i of sHead goes to column i+1 at row rrr, with the type taken
    /// from field i of sType. sType must have at least as many fields as sHead, or indexing dsType
    /// throws. rrr is passed by reference but is not changed here.
    /// </summary>
    private void set_TableData2(ref IWorkbook book, ref int rrr, int sheetno,
        string sHead, string sType, bool bold)
    {
        string dsval = "";
        string col;
        string[] dsHead = sHead.Split('~');
        string[] dsType = sType.Split('~');
        int i = 0, type = 0;
        for (i = 0; i < dsHead.Length; i++)
        {
            col = Return_excelcol(i + 1) + (rrr).ToString();
            dsval = dsHead[i].ToString();
            // "N" maps to type 1 and "S" to type 0; any other code, including an empty field, maps
            // to type 2.
            if (dsType[i] == "N")
                type = 1;
            else if (dsType[i] == "S")
                type = 0;
            else
                type = 2;


            print_excelValueMultiplesheet(ref book, col, dsval, type, bold, sheetno);
        }
    }
    /// <summary>
    /// Fetches the GSTR-1 duplicate report for the single period in the query string. A missing
    /// GstCodeNo session value or periodid parameter throws on ToString(). A missing AssYear
    /// converts to 0.
    /// </summary>
    private DataSet getDuplicateDataGstr1()
    {
        string getcdno = Session["GstCodeNo"].ToString();
        int asyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string fyearPeriod = Request.QueryString["periodid"].ToString();

          GstFun gstFun = new GstFun();
          DataSet Ds = gstFun.GetDuplicateInvoiceGstr1_Rpt(getcdno, asyear, fyearPeriod);

        return Ds;
    }


    /// <summary>
    /// Adds a CurrPriod column to every table and fills it with getMonthshort(period), ", " and a
    /// year. The DataSet is changed in place and returned. Calling it twice on the same DataSet
    /// throws, because Columns.Add rejects a duplicate column name.
    /// </summary>
    private DataSet setPeriodinData(DataSet Ds, int AssYear,string period)
    {

        // Periods 01–03 are labelled with AssYear + 1 and every other period with AssYear, so
        // period "3" gets AssYear + 1 while period "11" gets AssYear.
        int Addperiod = (AssYear + 1);
        // Pads single-digit periods to two characters ("3" becomes "03") so the comparisons below
        // and getMonthshort see a uniform form; a non-numeric period makes Convert.ToInt16 throw.
        period = Convert.ToInt16(period) < 10 ? ("0" + period.ToString()) : (period.ToString());

        for (int j = 0; j < Ds.Tables.Count; j++)
        {
            Ds.Tables[j].Columns.Add("CurrPriod");
            Ds.Tables[j].AcceptChanges();
            for (int i = 0; i < Ds.Tables[j].Rows.Count; i++)
            {
                if(period=="01" || period=="02" || period=="03")
                Ds.Tables[j].Rows[i]["CurrPriod"] = getMonthshort(period) + ", " + Addperiod.ToString();
                else
                    Ds.Tables[j].Rows[i]["CurrPriod"] =getMonthshort(period) + ", " + AssYear.ToString();

            }
        }

        return Ds;
    }


    /// <summary>
    /// Collects GSTR-1 duplicate data for every period from periodfrom to periodto, merging the
    /// results so each invoice or note key appears once. Months 1–3 are renumbered 13–15 so the
    /// year runs in ascending order. For example, 11 to 2 becomes 11 to 14 and fetches periods
    /// "11", "12", "1" and "2". If the start still exceeds the end after mapping, nothing is
    /// fetched and an empty DataSet is returned.
    /// </summary>
    private DataSet getDuplicateDataGstr1_Range(int periodfrom, int periodto)
    {
        string getcdno = Session["GstCodeNo"].ToString();
        int asyear = Convert.ToInt16(Request.QueryString["AssYear"]);

        if (periodfrom == 1)
            periodfrom = 13;
        if (periodfrom == 2)
            periodfrom = 14;
        if (periodfrom == 3)
            periodfrom = 15;

        if (periodto == 1)
            periodto = 13;
        if (periodto == 2)
            periodto = 14;
        if (periodto == 3)
            periodto = 15;

        
        DataSet tblmmaster = new DataSet();

        string periodt = "";

        for (int i = periodfrom; i <= periodto; i++)
        {
            periodt = i.ToString();
            // Turns the loop values 13–15 back into the real period numbers 1–3 before the report
            // call.
            if (i == 13)
                periodt = "1";
            if (i == 14)
                periodt = "2";
            if (i == 15)
                periodt = "3";

             GstFun gstFun = new GstFun();
             DataSet Ds = gstFun.GetDuplicateInvoiceGstr1_Rpt(getcdno, asyear, periodt);

             // CurrPriod must be added before filtering, because FilterDuplateRecord reads it from
             // the new rows of tables 0 and 4.
             Ds = setPeriodinData(Ds, asyear, periodt);

            // The first fetched DataSet becomes the master itself, so its tables fix the table set
            // and order used for every later merge.
            if (tblmmaster.Tables.Count == 0)
                tblmmaster = Ds;
            else
                tblmmaster.Merge(FilterDuplateRecord(Ds, tblmmaster));

        }


        return tblmmaster;
    }


    /// <summary>
    /// Removes from ds the rows whose key already exists in the same-index table of dsOld, then
    /// returns the altered ds. Both DataSets must have the same table order, and dsOld must have at
    /// least as many tables as ds. Tables past index 7 are left untouched.
    /// </summary>
    private DataSet FilterDuplateRecord(DataSet ds, DataSet dsOld)
    {
        int j = 0;
        int i = 0;
        DataRow[] drsrch = null;
        string cond = "", cprd="";
        //Looping all tables
        for (j = 0; j < ds.Tables.Count; j++)
        {
            if (j == 0)//Table for B2B
            {
                // Rows are walked from the end so RemoveAt(i) shifts only rows already visited.
                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    cprd= ds.Tables[j].Rows[i]["CurrPriod"].ToString();

                    // B2B invoices are keyed on ctin plus inum.
                    cond = "ctin='" + ds.Tables[j].Rows[i]["ctin"].ToString() + "' and inum = '" + ds.Tables[j].Rows[i]["inum"].ToString() + "'";
                    drsrch = dsOld.Tables[j].Select(cond, "");
                    if (drsrch.Length > 0)// Invoice No Found
                    {
                        ds.Tables[j].Rows.RemoveAt(i);

                        //For getting Curred perod for displaying
                        drsrch[0]["CurrPriod"] = cprd;

                        // Commits the CurrPriod change on the master table.
                        dsOld.Tables[j].AcceptChanges();

                    }
                }


            }
            else if (j == 1)
            {
                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    // Duplicate-list rows are keyed on invoice number alone, so the same number
                    // for two parties is kept once.
                    cond = "inum = '" + ds.Tables[j].Rows[i]["inum"].ToString() + "'";
                    drsrch = dsOld.Tables[j].Select(cond, "");

                    if (drsrch.Length > 0)//if Duplicate Already
                    {
                        ds.Tables[j].Rows.RemoveAt(i);
                    }
                }


            }

            else if (j == 2)
            {
                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    // Period is inserted without quotes, so the filter compares it as a number.
                    // The same invoice in two different periods therefore stays as two rows.
                    cond = "ctin='" + ds.Tables[j].Rows[i]["ctin"].ToString() + "' and inum = '" + ds.Tables[j].Rows[i]["inum"].ToString() + "' and period=" + ds.Tables[j].Rows[i]["period"].ToString();


                    drsrch = dsOld.Tables[j].Select(cond, "");
                    if (drsrch.Length > 0)//if Duplicate Already
                    {
                        ds.Tables[j].Rows.RemoveAt(i);
                    }

                }




            }

            else if (j == 3)
            {
                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    // Same ctin, inum and period key as table 2.
                    cond = "inum = '" + ds.Tables[j].Rows[i]["inum"].ToString() + "'" + "and ctin = '" + ds.Tables[j].Rows[i]["ctin"].ToString() + "' and period=" + ds.Tables[j].Rows[i]["period"].ToString();
                    
                    drsrch = dsOld.Tables[j].Select(cond, "");

                    if (drsrch.Length > 0)//if Duplicate Already
                    {
                        ds.Tables[j].Rows.RemoveAt(i);
                    }
                }
            }


            else if (j == 4)//Table for CDNR
            {

                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    cprd = ds.Tables[j].Rows[i]["CurrPriod"].ToString();

                    // Notes are keyed on cgstin plus nt_num; as with table 0, the master row takes
                    // the newer CurrPriod label.
                    cond = "cgstin='" + ds.Tables[j].Rows[i]["cgstin"].ToString() + "' and nt_num = '" + ds.Tables[j].Rows[i]["nt_num"].ToString() + "'";
                    drsrch = dsOld.Tables[j].Select(cond, "");
                    if (drsrch.Length > 0)
                    {
                        ds.Tables[j].Rows.RemoveAt(i);
                        //For getting Curred perod for displaying
                        drsrch[0]["CurrPriod"] = cprd;

                        dsOld.Tables[j].AcceptChanges();
                    }

                }




            }




            else if (j == 5 || j == 6 || j == 7)
            {

                i = ds.Tables[j].Rows.Count - 1;
                for (; i >= 0; i--)
                {
                    // Tables 5–7 share the cgstin plus nt_num key and do not touch CurrPriod.
                    cond = "cgstin='" + ds.Tables[j].Rows[i]["cgstin"].ToString() + "' and nt_num = '" + ds.Tables[j].Rows[i]["nt_num"].ToString() + "'";
                    drsrch = dsOld.Tables[j].Select(cond, "");
                    if (drsrch.Length > 0)
                    {
                        ds.Tables[j].Rows.RemoveAt(i);
                    }

                }




            }


        }
        return ds;
    }






    /// <summary>
    /// Same period-range collection as getDuplicateDataGstr1_Range, but using the GSTR-2 duplicate
    /// report. Months 1–3 are again renumbered 13–15 for the loop and mapped back for the call.
    /// </summary>
    private DataSet getDuplicateDataGstr2_Range(int periodfrom, int periodto)
    {
        string getcdno = Session["GstCodeNo"].ToString();
        int asyear = Convert.ToInt16(Request.QueryString["AssYear"]);


        if (periodto == 1)
            periodto = 13;
        if (periodto == 2)
            periodto = 14;
        if (periodto == 3)
            periodto = 15;

        if (periodfrom == 1)
            periodfrom = 13;
        if (periodfrom == 2)
            periodfrom = 14;
        if (periodfrom == 3)
            periodfrom = 15;


        DataSet tblmmaster = new DataSet();

        string period = "";

        for (int i = periodfrom; i <= periodto; i++)
        {
            period = i.ToString();
            if (i == 13)
                period = "1";
            if (i == 14)
                period = "2";
            if (i == 15)
                period = "3";

            GstFun gstFun = new GstFun();
            DataSet Ds = gstFun.GetDuplicateInvoiceGstr2_Rpt(getcdno, asyear, period);

            Ds = setPeriodinData(Ds, asyear, period);

            if (tblmmaster.Tables.Count == 0)
                tblmmaster = Ds;
            else
                tblmmaster.Merge(FilterDuplateRecord(Ds, tblmmaster));

        }
       
        return tblmmaster;
    }

    /// <summary>
    /// Fetches the GSTR-2 duplicate report for the single period in the query string, with the same
    /// session and query-string requirements as the GSTR-1 version.
    /// </summary>
    private DataSet getDuplicateDataGstr2()
    {
        string getcdno = Session["GstCodeNo"].ToString();
        int asyear = Convert.ToInt16(Request.QueryString["AssYear"]);
        string fyearPeriod = Request.QueryString["periodid"].ToString();

         GstFun gstFun = new GstFun();
         DataSet Ds = gstFun.GetDuplicateInvoiceGstr2_Rpt(getcdno, asyear, fyearPeriod);
        return Ds;
    }



    /// <summary>
    /// Runs usp_Gst_GSTR9 with query type 11 and form type "9A" on a connection selected by DB.ID
    /// and the numeric year, and names the first result table "GSTR9A". A non-numeric Year makes
    /// Convert.ToInt32 throw.
    /// </summary>
    private DataSet GetDetailsGSTR9A(string codeno, string Year)
    {
        EvraNia.CommFunctions.dataConnSQL myGSTData = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(Year));
        DataSet myDataSet = myGSTData.FillDataset("usp_Gst_GSTR9", "@QryTyp~@codenoNew~@FormType", new object[] { 11, codeno, "9A" });
        myDataSet.Tables[0].TableName = "GSTR9A";
        return myDataSet;
    }

    /// <summary>
    /// Returns a copy of the GST state list with each StateName in title case.
    /// </summary>
    private System.Data.DataTable GetStateList()
    {
        TextInfo tinfo = new CultureInfo("en-US", false).TextInfo;
        // Works on a copy so the title-casing does not alter the table returned by
        // GetGstStateList.
        DataTable dtStates = new GstComFun().GetGstStateList().Tables[0].Copy();
        dtStates.AcceptChanges();


        foreach (DataRow dr in dtStates.Rows)
            dr["StateName"] = tinfo.ToTitleCase(dr["StateName"].ToString().ToLower());

        // Commits the edits so the returned rows are not marked as modified.
        dtStates.AcceptChanges();
        return dtStates;

    }

    /// <summary>
    /// Joins the non-blank parts of one stored address with ", " in a fixed order (flat number
    /// through pin, then state). City and state are title-cased. A missing address row yields an
    /// empty string.
    /// </summary>
    private string GetAddressDetailByCode(string ClintId, int AddId, int AddrType)
    {
        string AddStr = "";
        DataRow drAddress = new EvraNia.Coffice().GetClientDetailAddressDro("Address", ClintId, AddId, AddrType);

        if (drAddress == null) return AddStr;

        TextInfo tinfo = new CultureInfo("en-US", false).TextInfo;

        if (drAddress["flatno"].ToString().Trim() != "")
            AddStr += drAddress["flatno"].ToString().Trim() + ", ";

        if (drAddress["hno"].ToString().Trim() != "")
            AddStr += drAddress["hno"].ToString().Trim() + ", ";

        if (drAddress["bunm"].ToString().Trim() != "")
            AddStr += drAddress["bunm"].ToString().Trim() + ", ";
        if (drAddress["street"].ToString().Trim() != "")
            AddStr += drAddress["street"].ToString().Trim() + ", ";

        if (drAddress["area"].ToString().Trim() != "")
            AddStr += drAddress["area"].ToString().Trim() + ", ";

        if (drAddress["postoffice"].ToString().Trim() != "")
            AddStr += drAddress["postoffice"].ToString().Trim() + ", ";

        if (drAddress["taluka"].ToString().Trim() != "")
             AddStr += drAddress["taluka"].ToString().Trim() + ", ";

        if (drAddress["city"].ToString().Trim() != "")
        {
            // The title-cased city is also written back into drAddress before being appended;
            // state is handled the same way below.
            drAddress["city"] = tinfo.ToTitleCase(drAddress["city"].ToString().Trim().ToLower());

                AddStr += tinfo.ToTitleCase(drAddress["city"].ToString().Trim().ToLower()) + ", ";
        }

        if (drAddress["district"].ToString().Trim() != "")
            AddStr += drAddress["district"].ToString().Trim() + ", ";

        if (drAddress["pin"].ToString().Trim() != "")
            AddStr += drAddress["pin"].ToString().Trim() + ", ";

        // A state value of "0" is skipped along with blanks.
        if (drAddress["state"].ToString().Trim() != "" && drAddress["state"].ToString().Trim() !="0")
        {
            drAddress["state"] = tinfo.ToTitleCase(drAddress["state"].ToString().Trim().ToLower());

                AddStr += tinfo.ToTitleCase(drAddress["state"].ToString().Trim().ToLower()) ;

        }

        // When state is absent the string ends in ", ", which is cut off here. For example, hno
        // "X" and area "Y" build "X, Y, " and return "X, Y".
        if (AddStr.Trim() != "" && AddStr.Substring(AddStr.Length - 2, 1).Trim() == ",")
            AddStr = AddStr.Substring(0, AddStr.Length - 2);


        return AddStr;
    }
    /// <summary>
    /// Collects a party's general GST info through usp_gst_ginfo and returns it as a single table,
    /// "tblgInfo". When that table has rows, the first one gains an AddrDetail text built from its
    /// AddressId and AddressType.
    /// </summary>
    private DataSet GetPinfoData(string codeno, int AssYear)
    {
        int addressId = 0;
        // Reads the party's name row with address id 0; its statu value is the status passed to
        // the procedure.
        DataTable dsPMNAM = new EvraNia.Coffice().GetClientDetailDro("Name", codeno, addressId).Table.Copy();
        dsPMNAM.TableName = "pmnam";
        dataConnSQL myConn = new dataConnSQL(DB.ID, AssYear);


        string codestatus = "";
        // With no name row the status stays empty.
        if (dsPMNAM.Rows.Count > 0)
            codestatus = dsPMNAM.Rows[0]["statu"].ToString();
        DataSet Ds = myConn.FillDataset("usp_gst_ginfo", "@QryType~@codeno~@AssYear~@status", "GETALLDATA", codeno, AssYear, codestatus);

        // The country list is read through a connection created without the DB.ID and year
        // arguments.
        myConn = new dataConnSQL();
        DataSet dscntry = myConn.FillDataset("Select * From tbl_co_CountryList Order By CountryName", CommandType.Text);
        // Copy is taken because the original table belongs to dscntry and a DataTable can belong
        // to only one DataSet.
        DataTable tthis = dscntry.Tables[0].Copy();
        tthis.TableName = "tblcntry";
        DataTable dsStates = new DataTable();
        dsStates = GetStateList();
        dsStates.TableName = "tblstate";



        DataTable thistable = Ds.Tables[0].Copy();
        thistable.TableName = "tblgInfo";
        DataTable dsAddress = new EvraNia.Function.Function().GetClientMultiAdd(codeno).Copy();
        dsAddress.TableName = "pmadd";


        // Adds a combined "type~id" key, e.g. AddressTyp "1" and Id "5" give "1~5".
        dsAddress.Columns.Add("AddressId_Type");
        for (int i = 0; i < dsAddress.Rows.Count; i++)
        {
            dsAddress.Rows[i]["AddressId_Type"] = dsAddress.Rows[i]["AddressTyp"].ToString().Trim() + "~" + dsAddress.Rows[i]["Id"].ToString().Trim();
        }



        if (thistable.Rows.Count > 0)
        {

            var strDetAddress = string.Empty;

            var AddressId = 0;
            var AddressType = 0;

            // TryParse leaves 0 for blank or non-numeric values, so the address lookup then runs
            // with id or type 0.
            int.TryParse(thistable.Rows[0]["AddressId"].ToString(), out AddressId);
            int.TryParse(thistable.Rows[0]["AddressType"].ToString(), out AddressType);

            strDetAddress = GetAddressDetailByCode(codeno, AddressId, AddressType);

            // The AddrDetail column exists only when there is at least one row, and only row 0 is
            // filled.
            thistable.Columns.Add("AddrDetail");
            thistable.Rows[0]["AddrDetail"] = strDetAddress;
        }
        DataSet newDs = new DataSet();
        // thistable is a copy of Ds.Tables[0]; adding the original would fail because it still
        // belongs to Ds.
        newDs.Tables.Add(thistable);
        newDs.AcceptChanges();

        return newDs;
    }







}
