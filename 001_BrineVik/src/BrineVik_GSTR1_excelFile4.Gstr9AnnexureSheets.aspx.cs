/*
 * Builds the annexure worksheets of an Excel export for the GSTR-9, GSTR-9A and GSTR-4X annual
 * forms using NativeExcel, plus lookups used while filling them. Each print_ method first calls a
 * set_Set_id variant with mst_id and RowSrNo, then adds a sheet, names the sheet at index 1 "Anex"
 * and writes three merged, bold, centred rows: the form title, the head from get_gstr9AnnexHead*
 * and the sub-head from get_gstr9AnnexHead2*. It then sets column widths and writes the table
 * heading and the data rows. The row counter rrr is passed by ref so the heading helper and the
 * data helper continue where the rows above stopped. set_TableData2 and set_TableData3 write a
 * single row from '~'-separated strings, and the remaining methods map unit codes and period
 * numbers to text or read filing and supplier data from the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using NativeExcel;
using EvraNia.CommFunctions;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Maps a unit quantity code to its "CODE-DESCRIPTION" label, ignoring surrounding spaces and
    /// case, so " kgs " gives "KGS-KILOGRAMS". Every test runs, but the codes are distinct, so at
    /// most one assignment takes effect. An unknown code returns the empty string, and a null
    /// argument throws when Trim is called.
    /// </summary>
    private string getUQC(string UQC)
    {
        string desc = "";

        if (UQC.Trim().ToUpper() == "BAG") desc = "BAG-BAGS";
        if (UQC.Trim().ToUpper() == "BDL") desc = "BDL-BUNDLES";
        if (UQC.Trim().ToUpper() == "BAL") desc = "BAL-BALE";
        if (UQC.Trim().ToUpper() == "BKL") desc = "BKL-BUCKLES";
        if (UQC.Trim().ToUpper() == "BOU") desc = "BOU-BILLION OF UNITS";
        if (UQC.Trim().ToUpper() == "BOX") desc = "BOX-BOX";
        if (UQC.Trim().ToUpper() == "BTL") desc = "BTL-BOTTLES";
        if (UQC.Trim().ToUpper() == "BUN") desc = "BUN-BUNCHES";
        if (UQC.Trim().ToUpper() == "CAN") desc = "CAN-CANS";
        if (UQC.Trim().ToUpper() == "CBM") desc = "CBM-CUBIC METERS";
        if (UQC.Trim().ToUpper() == "CCM") desc = "CCM-CUBIC CENTIMETERS";
        if (UQC.Trim().ToUpper() == "CMS") desc = "CMS-CENTIMETERS";
        if (UQC.Trim().ToUpper() == "CTN") desc = "CTN-CARTONS";
        if (UQC.Trim().ToUpper() == "DOZ") desc = "DOZ-DOZENS";
        if (UQC.Trim().ToUpper() == "DRM") desc = "DRM-DRUMS";
        if (UQC.Trim().ToUpper() == "GGK") desc = "GGK-GREAT GROSS";
        if (UQC.Trim().ToUpper() == "GMS") desc = "GMS-GRAMMES";
        if (UQC.Trim().ToUpper() == "GRS") desc = "GRS-GROSS";
        if (UQC.Trim().ToUpper() == "GYD") desc = "GYD-GROSS YARDS";
        if (UQC.Trim().ToUpper() == "KGS") desc = "KGS-KILOGRAMS";
        if (UQC.Trim().ToUpper() == "KLR") desc = "KLR-KILOLITRE";
        if (UQC.Trim().ToUpper() == "KME") desc = "KME-KILOMETRE";
        if (UQC.Trim().ToUpper() == "MLT") desc = "MLT-MILILITRE";
        if (UQC.Trim().ToUpper() == "MTR") desc = "MTR-METERS";
        if (UQC.Trim().ToUpper() == "MTS") desc = "MTS-METRIC TON";
        if (UQC.Trim().ToUpper() == "NOS") desc = "NOS-NUMBERS";
        if (UQC.Trim().ToUpper() == "PAC") desc = "PAC-PACKS";
        if (UQC.Trim().ToUpper() == "PCS") desc = "PCS-PIECES";
        if (UQC.Trim().ToUpper() == "PRS") desc = "PRS-PAIRS";
        if (UQC.Trim().ToUpper() == "QTL") desc = "QTL-QUINTAL";
        if (UQC.Trim().ToUpper() == "ROL") desc = "ROL-ROLLS";
        if (UQC.Trim().ToUpper() == "SET") desc = "SET-SETS";
        if (UQC.Trim().ToUpper() == "SQF") desc = "SQF-SQUARE FEET";
        if (UQC.Trim().ToUpper() == "SQM") desc = "SQM-SQUARE METERS";
        if (UQC.Trim().ToUpper() == "SQY") desc = "SQY-SQUARE YARDS";
        if (UQC.Trim().ToUpper() == "TBS") desc = "TBS-TABLETS";
        if (UQC.Trim().ToUpper() == "TGM") desc = "TGM-TEN GROSS";
        if (UQC.Trim().ToUpper() == "THD") desc = "THD-THOUSANDS";
        if (UQC.Trim().ToUpper() == "TON") desc = "TON-TONNES";
        if (UQC.Trim().ToUpper() == "TUB") desc = "TUB-TUBES";
        if (UQC.Trim().ToUpper() == "UGS") desc = "UGS-US GALLONS";
        if (UQC.Trim().ToUpper() == "UNT") desc = "UNT-UNITS";
        if (UQC.Trim().ToUpper() == "YDS") desc = "YDS-YARDS";
        if (UQC.Trim().ToUpper() == "OTH") desc = "OTH-OTHERS";

        return desc;
    }
    /// <summary>
    /// mst_id "17" and "18" are handed in full to print_GSTR9Annexure1718 and return at once, so
    /// the layout below serves only the other annexures.
    /// </summary>
    private void print_GSTR9Annexure(ref IWorkbook book, System.Data.DataSet ds, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, string rInfo, System.Data.DataTable tblprint)
    {
        if (mst_id == "17" || mst_id == "18")
        {
            print_GSTR9Annexure1718(ref book, ds, AssYear, extrapara, codeno, mst_id, RowSrNo, rInfo, tblprint);
            return;
        }

        set_Set_id(mst_id, RowSrNo);

        System.Data.DataTable dtFirst = ds.Tables[0];

        System.Data.DataTable dt;

        // A table passed by the caller takes precedence; without one the data comes from the
        // second table of the dataset, which must then exist.
        if (tblprint != null)
            dt = tblprint;
        else
            dt = ds.Tables[1];

        // An empty filter and sort select every row in the table's own order.
        System.Data.DataRow[] dr = dt.Select("", "");


        // rrr is the 1-based sheet row being written: row 1 holds the form title, row 2 the
        // annexure head and row 3 the sub-head.
        int rrr = 1;
        int sheetno = 1;

        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "Anex";

        // maxcol is the width of the table, so the title rows are merged and centred across
        // exactly the columns the data will fill.
        int maxcol = get_MaxColGstr9annex();

        string rng1 = "A" + rrr.ToString();

        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = "FORM GSTR-9";
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        // Range takes first row, first column, last row, last column, so this merges row 1 from
        // column 1 to maxcol.
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();

        string strhead = get_gstr9AnnexHead(mst_id);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        // Wrapping lets a long head grow in height inside the merged row instead of spilling past
        // maxcol.
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();


        if (mst_id != "17" && mst_id != "18")
        {
            strhead = get_gstr9AnnexHead2(mst_id, RowSrNo, rInfo);
            rrr++;
            rng1 = "A" + rrr.ToString();
            //SET PRINT FONT SIZE AND TYPE
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;

            book.Worksheets[sheetno].Cells[rng1].Value = strhead;
            book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
            book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            book.Worksheets[sheetno].Cells[rng1].WrapText = true;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();
        }

        //SET COLUMN WIDTH
        set_DefineColWidthGSTR9ANNEX(ref book, sheetno);
        //SET TABLE HEADING
        set_TableHeading(ref book, ref rrr, sheetno);



        // set_TableHeading receives rrr by ref and leaves it on its own last row, so this step
        // moves data onto the next free row.
        rrr++;
        set_TableData(ref book, ref rrr, sheetno, dr, AssYear);
    }
    //end print_GSTR9Annexure

    private void print_GSTR9AAnnexure(ref IWorkbook book, System.Data.DataSet ds, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, string rInfo, System.Data.DataTable tblprint)
    {
        // Unlike print_GSTR9Annexure, there is no fallback to the dataset here, so tblprint must
        // not be null or Select below throws.
        set_Set_id_9A(mst_id, RowSrNo);

        System.Data.DataTable dtFirst = ds.Tables[0];

        System.Data.DataTable dt = tblprint;
        System.Data.DataRow[] dr = dt.Select("", "");

        int rrr = 1;
        int sheetno = 1;

        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "Anex";

        int maxcol = get_MaxColGstr9annex();

        string rng1 = "A" + rrr.ToString();

        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = "FORM GSTR-9A";
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();

        string strhead = get_gstr9AnnexHead_9A(mst_id);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();


        // The GSTR-9A sub-head is built from mst_id, RowSrNo and rInfo, matching the GSTR-9 layout
        // but using the _9A helpers.
        strhead = get_gstr9AnnexHead2_9A(mst_id, RowSrNo, rInfo);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();

        //SET COLUMN WIDTH
        set_DefineColWidthGSTR9ANNEX_9A(ref book, sheetno);
        //SET TABLE HEADING
        set_TableHeading_9A(ref book, ref rrr, sheetno);


        rrr++;
        set_TableData_9A(ref book, ref rrr, sheetno, dr, AssYear);
    }
    //end print_GSTR9AAnnexure
    private void print_GSTR4XAnnexure(ref IWorkbook book, System.Data.DataSet ds, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, string rInfo, System.Data.DataTable tblprint)
    {
        // Same layout as the GSTR-9A method, but every helper is the _4x variant and the sub-head
        // ignores rInfo.
        set_Set_id_4X(mst_id, RowSrNo);

        System.Data.DataTable dtFirst = ds.Tables[0];

        System.Data.DataTable dt = tblprint;
        System.Data.DataRow[] dr = dt.Select("", "");

        int rrr = 1;
        int sheetno = 1;

        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "Anex";

        int maxcol = get_MaxColGstr9annex();

        string rng1 = "A" + rrr.ToString();

        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = "FORM GSTR-4X";
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();

        string strhead = get_gstr9AnnexHead_4x(mst_id);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();


        // The 4X sub-head takes only mst_id and RowSrNo.
        strhead = get_gstr9AnnexHead2_4x(mst_id, RowSrNo);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();

        //SET COLUMN WIDTH
        set_DefineColWidthGSTR9ANNEX_4x(ref book, sheetno);
        //SET TABLE HEADING
        set_TableHeading_4x(ref book, ref rrr, sheetno);


        // Moves past the last heading row before the _4x data rows are written.
        rrr++;
        set_TableData_4x(ref book, ref rrr, sheetno, dr, AssYear);
    }
    //end print_GSTR4XAnnexure






    private void print_GSTR4XAnnexure_1(ref IWorkbook book, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, System.Data.DataTable tblprint)
    {
        // This variant needs no dataset, only tblprint, which must not be null.
        set_Set_id_4XAnnes(mst_id, RowSrNo);

        System.Data.DataTable dt = tblprint;
        System.Data.DataRow[] dr = dt.Select("", "");

        int rrr = 1;
        int sheetno = 1;

        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = "Anex";
        // The merge width depends on set_id, which is read right after set_Set_id_4XAnnes runs: 1
        // gives 10 columns, 2 gives 5, 3 gives 7 and any other value 9.
        int maxcol = 9;
        if (set_id == 1) maxcol = 10;
        else if (set_id == 2) maxcol = 5;
        else if (set_id == 3) maxcol = 7;

        string rng1 = "A" + rrr.ToString();

        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = "FORM GSTR-4X";
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        // Merges row 1 across the maxcol chosen above, not across get_MaxColGstr9annex as the
        // other print_ methods do.
        book.Worksheets[sheetno].Range[1, 1, 1, maxcol].Merge();

        string strhead = get_gstr9AnnexHead_4x(mst_id);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();


        strhead = get_gstr9AnnexHead2_4x(mst_id, RowSrNo);
        rrr++;
        rng1 = "A" + rrr.ToString();
        //SET PRINT FONT SIZE AND TYPE
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;

        book.Worksheets[sheetno].Cells[rng1].Value = strhead;
        book.Worksheets[sheetno].Cells[rng1].Font.Bold = true;
        book.Worksheets[sheetno].Cells[rng1].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[rng1].WrapText = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, maxcol].Merge();

        //SET COLUMN WIDTH
        set_DefineColWidthGSTR9ANNEX_4x_1(ref book, sheetno);
        //SET TABLE HEADING
        set_TableHeading_4x_1(ref book, ref rrr, sheetno);


        // Data starts on the row after the headings that set_TableHeading_4x_1 wrote.
        rrr++;
        set_TableData_4x_1(ref book, ref rrr, sheetno, dr, AssYear);
    }
    //end print_GSTR4XAnnexure_1



    public string getmontName_short(int xlprd)
    {
        // Codes 1 to 12 give three-letter month names, 13 gives "Ann", and 21 to 24 give the
        // quarters from Apr-Jun to Jan-Mar, so 22 returns "Jul-Sep". Any other value returns the
        // empty string.
        string monthName = "";

        switch (xlprd)
        {

            case 1:
                monthName = "Jan";
                break;
            case 2:
                monthName = "Feb";
                break;

            case 3:
                monthName = "Mar";
                break;

            case 4:
                monthName = "Apr";
                break;

            case 5:
                monthName = "May";
                break;

            case 6:
                monthName = "Jun";
                break;

            case 7:
                monthName = "Jul";
                break;

            case 8:
                monthName = "Aug";
                break;

            case 9:
                monthName = "Sep";
                break;

            case 10:
                monthName = "Oct";
                break;
            case 11:
                monthName = "Nov";
                break;

            case 12:
                monthName = "Dec";
                break;
            case 13:
                monthName = "Ann";
                break;

            case 21:
                monthName = "Apr-Jun";
                break;

            case 22:
                monthName = "Jul-Sep";
                break;

            case 23:
                monthName = "Oct-Dec";
                break;


            case 24:
                monthName = "Jan-Mar";
                break;

        }

        return monthName;
    }

    /// <summary>
    /// Writes one row at rrr, placing part i of sHead in column i+1. sType must have at least as
    /// many '~' parts as sHead, or indexing it throws. rrr is not advanced, so the caller moves to
    /// the next row.
    /// </summary>
    private void set_TableData2(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
    {

        string show_val = "";
        string rng = "";

        string[] arr = sHead.Split('~');
        string[] sType_arr = sType.Split('~');

        int i = 0;
        int ifont = 0;
        for (i = 0; i <= arr.Length - 1; i++)
        {
            rng = Return_excelcol((i + 1)) + rrr.ToString();
            show_val = arr[i].ToString();

            // The format code passed on is 1 for "N", 0 for "S" and 2 for anything else; for
            // example "Total~150" with "S~N" writes the text with code 0 and 150 with code 1.
            if (sType_arr[i] == "N")
                ifont = 1;
            else if (sType_arr[i] == "S")
                ifont = 0;
            else
                ifont = 2;


            // The single bold flag applies to every cell in the row.
            print_excelValueMultiplesheet(ref book, rng, show_val, ifont, bold, sheetno);


        }

    }


    /// <summary>
    /// Like set_TableData2, but bold is set per cell from a third '~' list in which only "T" turns
    /// bold on. sType and sBold must each have at least as many parts as sHead.
    /// </summary>
    private void set_TableData3(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, string sBold)
    {

        string show_val = "";
        string rng = "";

        string[] arr = sHead.Split('~');
        string[] sType_arr = sType.Split('~');
        string[] sBold_arr = sBold.Split('~');

        bool tFont = false;
        int i = 0;
        int ifont = 0;
        for (i = 0; i <= arr.Length - 1; i++)
        {
            rng = Return_excelcol((i + 1)) + rrr.ToString();
            show_val = arr[i].ToString();

            if (sType_arr[i] == "N")
                ifont = 1;
            else if (sType_arr[i] == "S")
                ifont = 0;
            else
                ifont = 2;

            tFont = false;
            if (sBold_arr[i] == "T")
                tFont = true;

            // When printSpaceWithZero is on, a numeric cell whose trimmed text CDec reads as zero
            // is written as an empty string with code 0, so zeros show as blanks. The test only
            // runs for "N" cells.
            if (printSpaceWithZero && ifont == 1 && CDec(show_val.Trim()) == 0)
            {
                show_val = "";
                ifont = 0;
            }

            print_excelValueMultiplesheet(ref book, rng, show_val, ifont, tFont, sheetno);

        }

    }

    /// <summary>
    /// Returns "FILED~dd/MM/yyyy~sno" from a tblReturnFilingMaster row with form GSTR9 for the
    /// session's GstCodeNo and the year span in the query string, or the empty string when no row
    /// or no date is found.
    /// </summary>
    private string get_gstr9filed()
    {
        string codeno = Session["GstCodeNo"].ToString();
        string csFilledOn = "";

        string sFILEDDate = "";
        string sSno = "";


        // AssYear must be present and fit in a 16-bit integer, or the conversion throws.
        int assYr = Convert.ToInt16(Request.QueryString["AssYear"].ToString());

        // The year column holds a span, so AssYear 2019 is matched as "2019-2020".
        string strAssYear = assYr.ToString() + '-' + Convert.ToString(assYr + 1);

        EvraNia.CommFunctions.dataConnSQL objConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB, 0);

        System.Data.DataSet myDs = new System.Data.DataSet();
        // Single quotes in codeno are doubled so the value stays inside its SQL string literal,
        // and top 1 keeps only the first row returned.
        myDs = objConnSql.FillDataset("select top 1 FilingDate,sno from tblReturnFilingMaster where codeno = '" + codeno.Replace("'", "''") + "' and formno = 'GSTR9' and yr='" + strAssYear + "' ", System.Data.CommandType.Text);


        if (myDs.Tables.Count > 0)
        {
            if (myDs.Tables[0].Rows.Count > 0)
            {
                sFILEDDate = myDs.Tables[0].Rows[0][0].ToString();
                sSno = myDs.Tables[0].Rows[0][1].ToString();
            }
        }


        // The stored date is reformatted as day/month/year, so a filing on 5 March 2020 with sno 7
        // yields "FILED~05/03/2020~7".
        if (sFILEDDate.Trim() != "")
            csFilledOn = "FILED~" + Convert.ToDateTime(sFILEDDate).ToString("dd/MM/yyyy") + "~" + sSno;

        return csFilledOn;
    }


    /// <summary>
    /// Reads the non-deleted supplier rows for sCodeNo from the database chosen by GSTExtLib.DB.ID
    /// and the assessment year. Unlike get_gstr9filed, the code number comes from sCodeNo and not
    /// from the session.
    /// </summary>
    System.Data.DataTable get_suppdetail()
    {

        int assYr = Convert.ToInt16(Request.QueryString["AssYear"].ToString());

        EvraNia.CommFunctions.dataConnSQL objConnSql = new EvraNia.CommFunctions.dataConnSQL(
      GSTExtLib.DB.ID, assYr);

        System.Data.DataSet myDs = new System.Data.DataSet();
        myDs = objConnSql.FillDataset("select * from tbl_gst_SuppliersDtl where codeno = '" + sCodeNo.Replace("'", "''") + "' and is_deleted = 0 ", System.Data.CommandType.Text);

        // Only the first result table is returned, and it may have no rows.
        return myDs.Tables[0];
    }

    /// <summary>
    /// Finds the supplier name for a GSTIN in a table shaped like the one get_suppdetail returns. A
    /// null ctin is looked up as the empty string, quotes are doubled for the Select filter, and
    /// the name of the first match is returned, or the empty string when nothing matches.
    /// </summary>
    string get_supp_partyname(System.Data.DataTable dt, string ctin)
    {
        string suppName = "";
        System.Data.DataRow[] dr = dt.Select("gstin_uid='" + (ctin ?? "").Replace("'", "''") + "'");
        if (dr.Length > 0)
            suppName = dr[0]["name"].ToString();

        return suppName;
    }

}
