/*
 * Builds Excel worksheets for a GSTR-2B reconciliation report with the NativeExcel workbook API.
 * It makes a yearly summary sheet, laid out as twelve monthly groups of five tax columns plus a
 * total group, and per-section detail sheets that list invoice rows and then CDN rows. Each sheet
 * writer takes the workbook by reference and places every cell by an A1-style address from
 * Return_excelcol, which calls Return_excelcolBeforeadd (and is called back by it) to turn a
 * 1-based column number into letters. Headings and detail rows are passed as '~'-joined strings
 * that set_TableHeading2 and set_TableData2 split back into cells, so field order in those strings
 * sets column order. Both writers read the financial year from the "year" query parameter and
 * label periods from April of that year to March of the next.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using GstReporting;
using NativeExcel;
using COfficeExt;
using Ionic.Zip;
using BrineVik;
using System.Web.SessionState;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Converts a 1-based column number to its letter name. Return_excelcolBeforeadd splits off the
    /// last letter's index (1 to 26) and the prefix letters already converted, and this method
    /// appends the mapped letter to that prefix. Example: 28 comes back as "2~A", 2 maps to B,
    /// giving "AB"; 67 comes back as "15~B", giving "BO". A column of 0 or less comes back as "0~",
    /// matches no case and yields an empty string.
    /// </summary>
    private string Return_excelcol(int col)
    {
        string fes = "";
        string fes2 = "";

        // The split value has the form "<last letter index>~<prefix letters>"; the prefix is empty
        // for columns 1 to 26.
        string[] arr = Return_excelcolBeforeadd(col).Split('~');
        col = Convert.ToInt16(arr[0].ToString());
        fes2 = arr[1].ToString();

        // Only 1 to 26 can reach this switch, because Return_excelcolBeforeadd leaves columns up
        // to 26 as they are and reduces larger ones to that range.
        switch (col)
        {
            case 1:
                fes = "A";
                break;

            case 2:
                fes = "B";
                break;

            case 3:
                fes = "C";
                break;

            case 4:
                fes = "D";
                break;

            case 5:
                fes = "E";
                break;

            case 6:
                fes = "F";
                break;

            case 7:
                fes = "G";
                break;

            case 8:
                fes = "H";
                break;

            case 9:
                fes = "I";
                break;

            case 10:
                fes = "J";
                break;

            case 11:
                fes = "K";
                break;

            case 12:
                fes = "L";
                break;

            case 13:
                fes = "M";
                break;

            case 14:
                fes = "N";
                break;

            case 15:
                fes = "O";
                break;

            case 16:
                fes = "P";
                break;

            case 17:
                fes = "Q";
                break;

            case 18:
                fes = "R";
                break;

            case 19:
                fes = "S";
                break;

            case 20:
                fes = "T";
                break;

            case 21:
                fes = "U";
                break;

            case 22:
                fes = "V";
                break;

            case 23:
                fes = "W";
                break;

            case 24:
                fes = "X";
                break;

            case 25:
                fes = "Y";
                break;

            case 26:
                fes = "Z";
                break;

            case 27:
                fes = "AA";
                break;

            case 28:
                fes = "AB";
                break;

            case 29:
                fes = "AC";
                break;

            case 30:
                fes = "AD";
                break;

            case 31:
                fes = "AE";
                break;

            case 32:
                fes = "AF";
                break;

            case 33:
                fes = "AG";
                break;

            case 34:
                fes = "AH";
                break;

            case 35:
                fes = "AI";
                break;

            case 36:
                fes = "AJ";
                break;

            case 37:
                fes = "AK";
                break;

            case 38:
                fes = "AL";
                break;

            case 39:
                fes = "AM";
                break;

            case 40:
                fes = "AN";
                break;

            case 41:
                fes = "AO";
                break;

            case 42:
                fes = "AP";
                break;

            case 43:
                fes = "AQ";
                break;

            case 44:
                fes = "AR";
                break;

            case 45:
                fes = "AS";
                break;

            case 46:
                fes = "AT";
                break;

            case 47:
                fes = "AU";
                break;

            case 48:
                fes = "AV";
                break;

            case 49:
                fes = "AW";
                break;

            case 50:
                fes = "AX";
                break;

            case 51:
                fes = "AY";
                break;

            case 52:
                fes = "AZ";
                break;

            case 53:
                fes = "BA";
                break;

            case 54:
                fes = "BB";
                break;

            case 55:
                fes = "BC";
                break;

            case 56:
                fes = "BD";
                break;

            case 57:
                fes = "BE";
                break;

            case 58:
                fes = "BF";
                break;

            case 59:
                fes = "BG";
                break;

            case 60:
                fes = "BH";
                break;

            case 61:
                fes = "BI";
                break;

            case 62:
                fes = "BJ";
                break;

            case 63:
                fes = "BK";
                break;

            case 64:
                fes = "BL";
                break;

            case 65:
                fes = "BM";
                break;

            case 66:
                fes = "BN";
                break;

            case 67:
                fes = "BO";
                break;

            case 68:
                fes = "BP";
                break;

            case 69:
                fes = "BQ";
                break;

            case 70:
                fes = "BR";
                break;

            case 71:
                fes = "BS";
                break;

            case 72:
                fes = "BT";
                break;

            case 73:
                fes = "BU";
                break;

            case 74:
                fes = "BV";
                break;

            case 75:
                fes = "BW";
                break;

            case 76:
                fes = "BX";
                break;

            case 77:
                fes = "BY";
                break;

            case 78:
                fes = "BZ";
                break;
        }

        // The prefix goes first, so the letters read from most to least significant.
        return fes2 + fes;
    }



    /// <summary>
    /// Splits a column number into the last letter's index in 1..26 and the letters before it. This
    /// is base 26 with no zero digit: an exact multiple of 26 ends in Z, so the quotient is lowered
    /// by one and the remainder is set to 26. Columns up to 26 return "col~" with no prefix. The
    /// prefix comes from calling Return_excelcol on the quotient, so wider columns recurse until
    /// the quotient is at most 26.
    /// </summary>
    private string Return_excelcolBeforeadd(int col)
    {
        string fes = "";
        int i = 0;
        int j = 0;

        if (col <= 26)
            return col.ToString() + "~" + fes;

        i = col / 26;

        j = 26 * (i);

        // Example: 52 gives i=2 and j=52; since 52 is not above j, the remainder becomes 26 and i
        // becomes 1, so the result is "26~A", read as AZ. For 53, i=2 and the remainder is 1,
        // giving "1~B", read as BA.
        if (col > j)
        {
            col = col - j;
        }
        else
        {
            col = 26;
            i = i - 1;
        }


        fes = Return_excelcol(i);
        return col.ToString() + "~" + fes;
    }
    /// <summary>
    /// Maps a section id and row kind to the index of its table in the detail DataSet. Each listed
    /// section has its "invoice" table at an even index and its "cdn" table at the next index, with
    /// steps of four between sections: P1 uses 2 and 3, and P2 uses 6 and 7. Comparisons are
    /// case-sensitive. An unlisted id, or any type other than "invoice" or "cdn", returns 0.
    /// </summary>
    private int get_TableID(string id, string type)
    {
        int tableid = 0;
        if (id == "P1" && type == "invoice")
            tableid = 2;
        else if (id == "P1" && type == "cdn")
            tableid = 3;
        else if (id == "P2" && type == "invoice")
            tableid = 6;
        else if (id == "P2" && type == "cdn")
            tableid = 7;
        else if (id == "P4" && type == "invoice")
            tableid = 10;
        else if (id == "P4" && type == "cdn")
            tableid = 11;
        else if (id == "P5" && type == "invoice")
            tableid = 14;
        else if (id == "P5" && type == "cdn")
            tableid = 15;
        else if (id == "P6" && type == "invoice")
            tableid = 18;
        else if (id == "P6" && type == "cdn")
            tableid = 19;
        else if (id == "P9" && type == "invoice")
            tableid = 22;
        else if (id == "P9" && type == "cdn")
            tableid = 23;
        else if (id == "P10" && type == "invoice")
            tableid = 26;
        else if (id == "P10" && type == "cdn")
            tableid = 27;
        else if (id == "P11" && type == "invoice")
            tableid = 30;
        else if (id == "P11" && type == "cdn")
            tableid = 31;
        else if (id == "P12" && type == "invoice")
            tableid = 34;
        else if (id == "P12" && type == "cdn")
            tableid = 35;
        else if (id == "P15" && type == "invoice")
            tableid = 38;
        else if (id == "P15" && type == "cdn")
            tableid = 39;
        else if (id == "P16" && type == "invoice")
            tableid = 42;
        else if (id == "P16" && type == "cdn")
            tableid = 43;
        else if (id == "P18" && type == "invoice")
            tableid = 46;
        else if (id == "P18" && type == "cdn")
            tableid = 47;
        else if (id == "P19" && type == "invoice")
            tableid = 50;
        else if (id == "P19" && type == "cdn")
            tableid = 51;
        else if (id == "P20" && type == "invoice")
            tableid = 54;
        else if (id == "P20" && type == "cdn")
            tableid = 55;
        return tableid;
    }
    /// <summary>
    /// Adds one detail sheet for section id: a merged title row, a heading row at row 2 with frozen
    /// panes, then one row per invoice followed by one row per CDN, taken from the tables chosen by
    /// get_TableID. sheetno is advanced first and handed back to the caller. The caller must keep
    /// it equal to the index of the sheet that Worksheets.Add creates, because every later write
    /// addresses that index.
    /// </summary>
    private void print_GSTR2BNewLayout_Detail(ref NativeExcel.IWorkbook book, ref int sheetno,
       string id, DataSet ds, DataTable dtmain)
    {
        sheetno = sheetno + 1;
        clspcommon clspc = new clspcommon();
        // int.Parse throws if the year parameter is not an integer. The parsed value is the first
        // calendar year of the financial year.
        int Year = int.Parse(QueryParams["year"]);
        string srno = "GSTR-2b Reconciliation Summary (New) ";

        DataView dvmaindt = dtmain.DefaultView;
        // Single quotes are doubled so the id can sit inside a quoted RowFilter literal; a null id
        // filters for an empty string.
        dvmaindt.RowFilter = "id='" + (id ?? "").Replace("'", "''") + "'";
        if (dvmaindt.Count > 0)
        {
            // The title is srno, then obser and particular, each added after a space only when it
            // is not blank. With no matching row, the default heading stays.
            srno = dvmaindt[0]["srno"].ToString().Trim();
            if (dvmaindt[0]["obser"].ToString().Trim() != "")
                srno = srno + " " + dvmaindt[0]["obser"].ToString().Trim();
            if (dvmaindt[0]["particular"].ToString().Trim() != "")
                srno = srno + " " + dvmaindt[0]["particular"].ToString().Trim();
        }

        // Worksheets.Add is called before any naming or writing, and the new sheet is then reached
        // through index sheetno.
        book.Worksheets.Add();
        string rangecrow = "A1";

        // The sheet is named Summary first and renamed to the id only when dtmain has a row for
        // it.
        book.Worksheets[sheetno].Name = "Summary";
        if (dvmaindt.Count > 0)
            book.Worksheets[sheetno].Name = id;

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[rangecrow].Value = srno;
        book.Worksheets[sheetno].Cells[rangecrow].Font.Bold = true;

        int startrow = 1;
        int maxcol = 10;
        // The title is merged across columns A to J and centred.
        book.Worksheets[sheetno].Range[startrow, 1, startrow, maxcol].Merge();
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, maxcol].HorizontalAlignment =
         NativeExcel.XlHAlign.xlHAlignCenter;


        startrow = startrow + 1;

        string cVald1 = "";

        // Fourteen headings and fourteen widths. Both lists must stay the same length and in the
        // same order as the fields of the data rows built below.
        set_TableHeading2(ref book, ref startrow, sheetno,
       "S.no.~Month~Type~source~GSTIN~NAME~Vch. No~Date~Invoice value~Taxable value~IGST~CGST~SGST~CESS",
       "6~9~6~7~19~50~19~10~16~16~13~13~13~13");

        DataTable ff = ds.Tables[2];
        DataView dv = ff.DefaultView;

        // get_TableID returns 0 for an id it does not list, so the rows then come from table 0 of
        // the DataSet.
        ff = ds.Tables[get_TableID(id, "invoice")];
        dv = ff.DefaultView;

        int i = 0;
        int svno = 0;
        int chk = 0;
        i = 0;
        svno = 0;

        for (i = 0; i < dv.Count; i++)
        {
            svno = svno + 1;
            // startrow is advanced before each write, so the first data row lands on row 3, just
            // under the heading.
            startrow = startrow + 1;
            // period holds a financial-year month number: 4 to 12 are April to December of Year,
            // and 13 to 15 are January to March of Year+1. Convert.ToInt16 throws on text that is
            // not a number. Any other number leaves cVald1 as it was, which is empty before the
            // first match.
            chk = Convert.ToInt16(dv[i]["period"].ToString());

            if (chk == 4)
                cVald1 = "Apr," + Year.ToString();
            else if (chk == 5) cVald1 = "May," + Year.ToString();
            else if (chk == 6) cVald1 = "Jun," + Year.ToString();
            else if (chk == 7) cVald1 = "Jul," + Year.ToString();
            else if (chk == 8) cVald1 = "Aug," + Year.ToString();
            else if (chk == 9) cVald1 = "Sep," + Year.ToString();
            else if (chk == 10) cVald1 = "Oct," + Year.ToString();
            else if (chk == 11) cVald1 = "Nov," + Year.ToString();
            else if (chk == 12) cVald1 = "Dec," + Year.ToString();
            else if (chk == 13) cVald1 = "Jan," + Convert.ToString(Year + 1);
            else if (chk == 14) cVald1 = "Feb," + Convert.ToString(Year + 1);
            else if (chk == 15) cVald1 = "Mar," + Convert.ToString(Year + 1);

            // Fields are joined with '~' and split again by set_TableData2, so a '~' inside a name
            // or value would push later values one column right. The first eight fields are typed
            // S and the last six N.
            set_TableData2(ref book, ref startrow, sheetno,
                   svno.ToString() + "~" + cVald1 + "~Invoice~" + dv[i]["source"].ToString() + "~" + dv[i]["ctin"].ToString() + "~" +
                   dv[i]["trdnm"].ToString() + "~" + dv[i]["inum"].ToString() + "~" + dv[i]["idt"].ToString() + "~" + dv[i]["val"].ToString() + "~" +
                   dv[i]["txval"].ToString() + "~" + dv[i]["iamt"].ToString() + "~" + dv[i]["camt"].ToString() + "~" + dv[i]["samt"].ToString() +
                   "~" + dv[i]["csamt"].ToString(),
                   "S~S~S~S~S~S~S~S~N~N~N~N~N~N", false);
        }

        ff = ds.Tables[get_TableID(id, "cdn")];
        dv = ff.DefaultView;

        // svno is not reset here, so CDN serial numbers carry on from the last invoice number.
        i = 0;
        for (i = 0; i < dv.Count; i++)
        {
            svno = svno + 1;
            startrow = startrow + 1;

            chk = Convert.ToInt16(dv[i]["period"].ToString());

            if (chk == 4)
                cVald1 = "Apr," + Year.ToString();
            else if (chk == 5) cVald1 = "May," + Year.ToString();
            else if (chk == 6) cVald1 = "Jun," + Year.ToString();
            else if (chk == 7) cVald1 = "Jul," + Year.ToString();
            else if (chk == 8) cVald1 = "Aug," + Year.ToString();
            else if (chk == 9) cVald1 = "Sep," + Year.ToString();
            else if (chk == 10) cVald1 = "Oct," + Year.ToString();
            else if (chk == 11) cVald1 = "Nov," + Year.ToString();
            else if (chk == 12) cVald1 = "Dec," + Year.ToString();
            else if (chk == 13) cVald1 = "Jan," + Convert.ToString(Year + 1);
            else if (chk == 14) cVald1 = "Feb," + Convert.ToString(Year + 1);
            else if (chk == 15) cVald1 = "Mar," + Convert.ToString(Year + 1);

            // Same layout as the invoice rows, with the label CDN and the note number and note
            // date in the Vch. No and Date columns.
            set_TableData2(ref book, ref startrow, sheetno,
                    svno.ToString() + "~" + cVald1 + "~CDN~" + dv[i]["source"].ToString() + "~" + dv[i]["ctin"].ToString() + "~" +
                    dv[i]["trdnm"].ToString() + "~" + dv[i]["notenum"].ToString() + "~" + dv[i]["notedt"].ToString() + "~" + dv[i]["val"].ToString() + "~" +
                    dv[i]["txval"].ToString() + "~" + dv[i]["iamt"].ToString() + "~" + dv[i]["camt"].ToString() + "~" + dv[i]["samt"].ToString() +
                    "~" + dv[i]["csamt"].ToString(),
                    "S~S~S~S~S~S~S~S~N~N~N~N~N~N", false);
        }

    }

    /// <summary>
    /// Writes a '~'-separated list of headings across row rrr, starting in column A, each through
    /// print_excelValueMultiplesheet with type 0 and bold set. Each column's width comes from the
    /// matching entry of sColw, which needs at least as many entries as sHead or indexing fe1
    /// throws. The row is then wrapped, filled with ColHeadingGrid and outlined, and the sheet is
    /// frozen at it. rrr is passed by reference but not changed here.
    /// </summary>
    private void set_TableHeading2(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, string sHead, string sColw)
    {
        string cCol = "";

        string cRow = "";

        string[] fe = sHead.Split('~');

        string[] fe1 = sColw.Split('~');

        int i = 0;
        for (i = 0; i < fe.Length; i++)
        {
            cRow = Return_excelcol(i + 1) + rrr.ToString();

            cCol = fe[i].ToString();

            print_excelValueMultiplesheet(ref book, cRow, cCol, 0, true, sheetno);

            // The width is set through the row 1 cell of the column; ColumnWidth belongs to the
            // whole column, so the row chosen does not matter.
            cRow = Return_excelcol(i + 1) + "1";

            book.Worksheets[sheetno].Cells[cRow].ColumnWidth = Convert.ToDouble(fe1[i].ToString());
        }

        i = fe.Length;

        book.Worksheets[sheetno].Range[rrr, 1, rrr, i].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, i].Interior.Color = ColHeadingGrid;

        // These edge borders outline the heading range as one block, on its left, right, bottom
        // and top.
        book.Worksheets[sheetno].Cells[rrr, 1, rrr, i].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle =
           NativeExcel.XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, i].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle =
         NativeExcel.XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, i].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle =
        NativeExcel.XlLineStyle.xlContinuous;

        book.Worksheets[sheetno].Cells[rrr, 1, rrr, i].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle =
        NativeExcel.XlLineStyle.xlContinuous;


        // Freezing at SplitRow rrr keeps the title and heading rows visible while the data
        // scrolls.
        book.Worksheets[sheetno].SplitRow = rrr;
        book.Worksheets[sheetno].FreezePanes = true;

    }
    /// <summary>
    /// Writes one data row: the i-th '~' field of sHead goes into column i+1 of row rrr. The i-th
    /// code of sType becomes the type argument of print_excelValueMultiplesheet: N gives 1, S gives
    /// 0 and any other code gives 2. sType must have at least as many codes as sHead has fields.
    /// The method does not advance rrr; callers move startrow themselves before each call.
    /// </summary>
    private void set_TableData2(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
    {

        string cCol = "";

        string cRow = "";

        string[] fe = sHead.Split('~');

        string[] fe1 = sType.Split('~');

        int i = 0;
        int i2 = 0;
        for (i = 0; i < fe.Length; i++)
        {
            cRow = Return_excelcol(i + 1) + rrr.ToString();

            cCol = fe[i].ToString();

            if (fe1[i] == "N") i2 = 1;
            else if (fe1[i] == "S") i2 = 0;
            else i2 = 2;
            print_excelValueMultiplesheet(ref book, cRow, cCol, i2, bold, sheetno);
        }

    }
    /// <summary>
    /// Builds the summary sheet at index 1: the client name, financial year and GSTIN in row 1, the
    /// report title in row 2, month group headings in row 3, tax captions in row 4, and one row per
    /// row of dt from row 5 on. Columns A and B hold the serial number and particulars. From column
    /// C, each of the twelve months and then the total take five columns (IGST, CGST, SGST, CESS,
    /// TOTAL), so the months fill C to BJ and the total fills BK to BO. sheetno is fixed at 1
    /// rather than taken from a caller.
    /// </summary>
    private void print_GSTR2BNewLayout_Summary(ref NativeExcel.IWorkbook book,
       DataTable dt)
    {
        clspcommon clspc = new clspcommon();

        int sheetno = 1;
        int Year = int.Parse(QueryParams["year"]);
        string cTitle1 = "";
        string cTitle2 = "GSTR-2b Reconciliation Summary (New) ";
        // Year is the first calendar year, so a Year of N prints "F.Y.:N-(N+1)".
        string cTitle3 = "F.Y.:" + Year.ToString() + "-" + Convert.ToString(Year + 1);

        book.Worksheets.Add();
        string rangecrow = "A1";

        string rangecrow2 = "A1";



        EvraNia.Coffice objCoffice = new EvraNia.Coffice();
        // The client name and GSTIN come from the row returned for sCodeNo and form the row 1
        // heading.
        DataRow clientnamedro = objCoffice.GetClientDetailDro("Name", this.sCodeNo, 0);
        string feL = clientnamedro["Name"].ToString();
        string lstrGstNo = clientnamedro["GSTIN"].ToString();
        feL = feL + " (" + cTitle3 + ")";

        book.Worksheets[sheetno].Name = "Summary";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[rangecrow].Value = feL + " (" + lstrGstNo + ") ";
        book.Worksheets[sheetno].Cells[rangecrow].Font.Bold = true;
        // Row 1 is merged across A to K, while row 2 below it is merged across A to J.
        book.Worksheets[sheetno].Range[1, 1, 1, 11].Merge();

        rangecrow = "A2";

        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[rangecrow].Value = cTitle2;
        book.Worksheets[sheetno].Cells[rangecrow].Font.Bold = true;

        int startrow = 2;
        int maxcol = 10;
        book.Worksheets[sheetno].Range[startrow, 1, startrow, maxcol].Merge();
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, maxcol].HorizontalAlignment =
         NativeExcel.XlHAlign.xlHAlignCenter;


        startrow = startrow + 1;
        // A holds the serial number and B the particulars text, so B is made much wider.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(80);


        int i = 1;

        int icol = 3;
        // Twelve monthly groups of five columns, each 13 wide, run from C (3) to BJ (62). icol
        // ends at 63 for the total group, whose five columns are made 16 wide.
        for (i = 1; i <= 12; i++)
        {
            book.Worksheets[sheetno].Cells[Return_excelcol(icol) + "1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 2) + "1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 3) + "1"].ColumnWidth = Convert.ToDouble(13);
            book.Worksheets[sheetno].Cells[Return_excelcol(icol + 4) + "1"].ColumnWidth = Convert.ToDouble(13);
            icol = icol + 5;
        }
        book.Worksheets[sheetno].Cells[Return_excelcol(icol) + "1"].ColumnWidth = Convert.ToDouble(16);
        book.Worksheets[sheetno].Cells[Return_excelcol(icol + 1) + "1"].ColumnWidth = Convert.ToDouble(16);
        book.Worksheets[sheetno].Cells[Return_excelcol(icol + 2) + "1"].ColumnWidth = Convert.ToDouble(16);
        book.Worksheets[sheetno].Cells[Return_excelcol(icol + 3) + "1"].ColumnWidth = Convert.ToDouble(16);
        book.Worksheets[sheetno].Cells[Return_excelcol(icol + 4) + "1"].ColumnWidth = Convert.ToDouble(16);



        // Cells A3 and B3 stay empty but get borders, so the heading block has no gap above sno
        // and Particulars.
        rangecrow2 = "A" + startrow.ToString();
        book.Worksheets[sheetno].Cells[rangecrow2].Value = "";
        book.Worksheets[sheetno].Cells[rangecrow2].Font.Bold = true;

        rangecrow2 = "B" + startrow.ToString();
        book.Worksheets[sheetno].Cells[rangecrow2].Value = "";
        book.Worksheets[sheetno].Cells[rangecrow2].Font.Bold = true;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 2].
         Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 2].
         Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 2].
         Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 2].
         Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;



        icol = 3;
        string lval = "";
        for (i = 1; i <= 12; i++)
        {

            // i runs through the financial year: 1 to 9 are April to December of Year, and 10 to
            // 12 are January to March of Year+1.
            if (i == 1)
                lval = "Apr," + Year.ToString();
            else if (i == 2)
                lval = "May," + Year.ToString();
            else if (i == 3)
                lval = "Jun," + Year.ToString();
            else if (i == 4)
                lval = "Jul," + Year.ToString();
            else if (i == 5)
                lval = "Aug," + Year.ToString();
            else if (i == 6)
                lval = "Sep," + Year.ToString();
            else if (i == 7)
                lval = "Oct," + Year.ToString();
            else if (i == 8)
                lval = "Nov," + Year.ToString();
            else if (i == 9)
                lval = "Dec," + Year.ToString();
            else if (i == 10)
                lval = "Jan," + Convert.ToString(Year + 1);
            else if (i == 11)
                lval = "Feb," + Convert.ToString(Year + 1);
            else if (i == 12)
                lval = "Mar," + Convert.ToString(Year + 1);



            // Each month label goes in the first of its five columns and is merged across all
            // five; for i=1, icol=3 gives C3:G3.
            rangecrow = Return_excelcol(icol) + startrow.ToString();
            rangecrow2 = Return_excelcol(icol + 4) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = lval;
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[rangecrow + ":" + rangecrow2].Merge();

            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            icol = icol + 5;
        }

        // After twelve months icol is 63, so the Total label covers BK3:BO3.
        rangecrow = Return_excelcol(icol) + startrow.ToString();
        rangecrow2 = Return_excelcol(icol + 4) + startrow.ToString();
        book.Worksheets[sheetno].Cells[rangecrow].Value = "Total";
        book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
         NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rangecrow + ":" + rangecrow2].Merge();
        book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
         Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
         Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
         Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol + 4].
         Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


        startrow = startrow + 1;

        rangecrow = "A" + startrow.ToString();
        book.Worksheets[sheetno].Cells[rangecrow].Value = "sno";
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 1].
         Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 1].
         Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 1].
         Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 1, startrow, 1].
         Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;





        rangecrow = "B" + startrow.ToString();
        book.Worksheets[sheetno].Cells[rangecrow].Value = "Particulars";
        book.Worksheets[sheetno].Cells[startrow, 2, startrow, 2].
         Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 2, startrow, 2].
         Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 2, startrow, 2].
         Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startrow, 2, startrow, 2].
         Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


        icol = 3;
        // Thirteen groups, the twelve months plus the total group, all with the same five captions
        // in row 4.
        for (i = 1; i <= 13; i++)
        {
            rangecrow = Return_excelcol(icol) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = "IGST";
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol, startrow, icol].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            rangecrow = Return_excelcol(icol + 1) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = "CGST";
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[startrow, icol + 1, startrow, icol + 1].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 1, startrow, icol + 1].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 1, startrow, icol + 1].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 1, startrow, icol + 1].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            rangecrow = Return_excelcol(icol + 2) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = "SGST";
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[startrow, icol + 2, startrow, icol + 2].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 2, startrow, icol + 2].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 2, startrow, icol + 2].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 2, startrow, icol + 2].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            rangecrow = Return_excelcol(icol + 3) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = "CESS";
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[startrow, icol + 3, startrow, icol + 3].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 3, startrow, icol + 3].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 3, startrow, icol + 3].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 3, startrow, icol + 3].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


            rangecrow = Return_excelcol(icol + 4) + startrow.ToString();
            book.Worksheets[sheetno].Cells[rangecrow].Value = "TOTAL";
            book.Worksheets[sheetno].Cells[rangecrow].HorizontalAlignment =
             NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[startrow, icol + 4, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 4, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 4, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[sheetno].Cells[startrow, icol + 4, startrow, icol + 4].
             Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;

            icol = icol + 5;
        }


        // Each dt row becomes one sheet row from row 5 on. dt must have SrNo, Particular,
        // Particular_cssClass and the monthly and total tax columns read below, or the DataRowView
        // indexer throws.
        DataView dv = dt.DefaultView;
        int j = 1;
        string cT = "";
        bool bold = false;
        i = 0;
        for (i = 0; i < dv.Count; i++)
        {



            startrow = startrow + 1;
            // A row is bold when its css class contains cssBold in any letter case, so a class
            // value that combines several names also matches.
            bold = dv[i]["Particular_cssClass"].ToString().Trim().ToLower().Contains
            ("cssBold".Trim().ToLower());

            rangecrow = "A" + startrow.ToString();
            cTitle1 = dv[i]["SrNo"].ToString();
            print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 0, bold, sheetno);

            rangecrow = "B" + startrow.ToString();
            // Indentation is imitated with leading spaces: two for padLeft20 and four for
            // padLeft30. These match the whole class value, ignoring case.
            if (dv[i]["Particular_cssClass"].ToString().Trim().ToLower() == "padLeft20".Trim().ToLower())
                cTitle1 = "  " + dv[i]["Particular"].ToString();
            else if (dv[i]["Particular_cssClass"].ToString().Trim().ToLower() == "padLeft30".Trim().ToLower())
                cTitle1 = "    " + dv[i]["Particular"].ToString();
            else cTitle1 = dv[i]["Particular"].ToString();
            print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 0, bold, sheetno);

            icol = 3;
            j = 1;
            for (j = 1; j <= 13; j++)
            {
                // Groups 1 to 12 read per-month columns; group 13 reads the overall total columns.
                if (j < 13)
                {
                    // cT is the two-digit calendar month in financial-year order. For j=1, cT is
                    // 04, so the columns read are IGST04, CGST04, SGST04, CESS04 and TOTAL04; j=10
                    // gives 01 for January.
                    if (j == 1)
                        cT = "04";
                    else if (j == 2)
                        cT = "05";
                    else if (j == 3)
                        cT = "06";
                    else if (j == 4)
                        cT = "07";
                    else if (j == 5)
                        cT = "08";
                    else if (j == 6)
                        cT = "09";
                    else if (j == 7)
                        cT = "10";
                    else if (j == 8)
                        cT = "11";
                    else if (j == 9)
                        cT = "12";
                    else if (j == 10)
                        cT = "01";
                    else if (j == 11)
                        cT = "02";
                    else if (j == 12)
                        cT = "03";

                    rangecrow = Return_excelcol(icol) + startrow.ToString();
                    cTitle1 = dv[i]["IGST" + cT].ToString();
                    // Only text exactly equal to "0.00" is blanked; a zero written any other way,
                    // such as "0", is still printed.
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 1) + startrow.ToString();
                    cTitle1 = dv[i]["CGST" + cT].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 2) + startrow.ToString();
                    cTitle1 = dv[i]["SGST" + cT].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 3) + startrow.ToString();
                    cTitle1 = dv[i]["CESS" + cT].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 4) + startrow.ToString();
                    cTitle1 = dv[i]["TOTAL" + cT].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);
                }
                else
                {
                    // The total group reads TOTALIGST, TOTALCGST, TOTALSGST, TOTALCESS and
                    // TOTALALL, with the same blanking of "0.00".
                    rangecrow = Return_excelcol(icol) + startrow.ToString();
                    cTitle1 = dv[i]["TOTALIGST"].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 1) + startrow.ToString();
                    cTitle1 = dv[i]["TOTALCGST"].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 2) + startrow.ToString();
                    cTitle1 = dv[i]["TOTALSGST"].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 3) + startrow.ToString();
                    cTitle1 = dv[i]["TOTALCESS"].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);



                    rangecrow = Return_excelcol(icol + 4) + startrow.ToString();
                    cTitle1 = dv[i]["TOTALALL"].ToString();
                    if (cTitle1 == "0.00")
                        cTitle1 = "";

                    print_excelValueMultiplesheet(ref book, rangecrow, cTitle1, 1, bold, sheetno);

                }



                // Moves to the next five-column group, keeping the data in step with the headings
                // written in rows 3 and 4.
                icol = icol + 5;
            }

        }

    }
    /// <summary>
    /// Passes its arguments unchanged to print_GSTR2BNewLayout_Detail_p23Invoice. book and sheetno
    /// go by reference, so this method's caller sees any sheet the callee adds and any advance of
    /// sheetno.
    /// </summary>
    private void print_GSTR2BNewLayout_Detail_p23(ref NativeExcel.IWorkbook book, ref int sheetno,
       string id, DataSet ds, DataTable dtmain)
    {
        print_GSTR2BNewLayout_Detail_p23Invoice(ref book, ref sheetno, id, ds, dtmain);
    }
}
