/*
 * Fills the header block and line rows of individual sheets in a GSTR-9 report workbook, with one
 * method per table. Each method reads the GSTIN, legal name and trade name from the first row of
 * ds.Tables[0] and builds a year label from AssYear. It writes these, today's date and the page
 * members gstr9filed, gstr9arndata and gstr9arn into fixed header cells, tints the header block,
 * then passes ds.Tables[1] to a row-printing helper once per table line. Each method writes to a
 * hard-coded worksheet index, so the workbook's sheet order must match those indices. The workbook
 * travels by ref through every call, so all writes land in the one book the caller holds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NativeExcel;
using System.Drawing;
using System.Data.SqlClient;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Fills worksheet index 1 with the table 4 header and its fourteen lines, 4A to 4N. ds must
    /// hold at least four tables, because indexing Tables[3] throws IndexOutOfRangeException when
    /// there are fewer. AssYear is the first year of the period.
    /// </summary>
    public void print_GSTR9POINT4_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {

        // Fixed sheet index for table 4. The other methods use 4, 5, 6, 7, 8, 10 and 13, so a
        // template whose sheet order differs writes each table onto the wrong sheet.
        int noofsheets = 1;

        // Table 0 supplies the taxpayer identity for the header, and table 1 supplies the figures
        // that are passed to every row helper call.
        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        // All three identity values start as the empty string, so an empty Dt_Main still writes
        // empty strings into the header cells instead of failing.
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        // Only the first row is read, and any further rows are ignored. A DBNull in GSTIN,
        // LegalNamePAN or TradeName becomes an empty string through ToString.
        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        // The address variable is reassigned before each write. This sheet puts the trade name in
        // H4 and the ARN in H5, whereas every other sheet here uses column G for both.
        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "H4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        // yearperiod is AssYear and the following year joined by a hyphen, so an AssYear of 2017
        // writes 2017-2018 into C5.
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;


        // Tints rows 3 to 6, columns 2 to 10, the block that holds the header values. This sets
        // cell formatting, not values, so the cells written after it (E6, E5, C6, H5) still show
        // the black font and yellow fill.
        book.Worksheets[noofsheets].Range[3, 2, 6, 10].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 10].Interior.Color = Color.LightYellow;

        sheetcells = "E6";
        // Uses the server's current date. In a custom format string the / is the culture's date
        // separator, so a culture with another separator changes the text written to E6.
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        // gstr9filed, gstr9arndata and gstr9arn are members of the page, not locals. Whatever they
        // hold when this method runs is what gets written, so they must be set before the call.
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "H5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        //  Supplies Table

        print_GSTR9_Point4NEW(ref book, 11, noofsheets, GstReport, "4A", "A", "Supplies made to un-registered persons (B2C)");
        // Each call gets its own target row, from 11 for 4A down to 24 for 4N, one row per line.
        // The code, the sub-letter and the label travel together, so a line inserted here shifts
        // every later row number by hand.
        print_GSTR9_Point4NEW(ref book, 12, noofsheets, GstReport, "4B", "B", "Supplies made to registered persons (B2B)");
        print_GSTR9_Point4NEW(ref book, 13, noofsheets, GstReport, "4C", "C", "Zero rated supply (Export) on payment of tax (except supplies to SEZs)");
        print_GSTR9_Point4NEW(ref book, 14, noofsheets, GstReport, "4D", "D", "Supply to SEZs on payment of tax");
        print_GSTR9_Point4NEW(ref book, 15, noofsheets, GstReport, "4E", "E", "Deemed Exports");
        print_GSTR9_Point4NEW(ref book, 16, noofsheets, GstReport, "4F", "F", "Advances on which tax has been paid but invoice has not been issued (not covered under (A) to (E) above)");
        print_GSTR9_Point4NEW(ref book, 17, noofsheets, GstReport, "4G", "G", "Inward supplies on which tax is to be paid on reverse charge basis");
        // 4H, 4M and 4N are sub-total lines but go through the same helper, with the same
        // GstReport table, as the detail lines.
        print_GSTR9_Point4NEW(ref book, 18, noofsheets, GstReport, "4H", "H", "Sub-total (A to G above)");
        print_GSTR9_Point4NEW(ref book, 19, noofsheets, GstReport, "4I", "I", "Credit Notes issued in respect of transactions specified in (B) to (E) above (-)");
        print_GSTR9_Point4NEW(ref book, 20, noofsheets, GstReport, "4J", "J", "Debit Notes issued in respect of transactions specified in (B) to (E) above (+)");
        print_GSTR9_Point4NEW(ref book, 21, noofsheets, GstReport, "4K", "K", "Supplies / tax declared through Amendments (+)");
        print_GSTR9_Point4NEW(ref book, 22, noofsheets, GstReport, "4L", "L", "Supplies / tax reduced through Amendments (-)");
        print_GSTR9_Point4NEW(ref book, 23, noofsheets, GstReport, "4M", "M", "Sub-total (I to L above)");
        print_GSTR9_Point4NEW(ref book, 24, noofsheets, GstReport, "4N", "N", "Supplies and advances on which tax is to be paid (H + M) above");
    }

    public void print_GSTR9POINT7_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {


        // Fixed sheet index for table 7.
        int noofsheets = 4;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        // Same identity lookup as the other methods: first row only, and the values stay empty
        // when the table has no rows.
        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        // Tints rows 3 to 6, columns 2 to 7, a narrower block than table 4's because this header
        // ends at column G. The styling comes after all the header writes here, which has the same
        // effect because only formatting is set.
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Interior.Color = Color.LightYellow;

        // Rows run from 10 for 7A to 19 for 7J. The two empty strings and the 0 are the same on
        // every call. The last argument is 7 here, and the table 8 method passes 8 in the same
        // position.
        print_GSTR9_Point678New(ref book, 10, noofsheets, GstReport, "7A", "", "", "A", "As per Rule 37", 0, 7);
        print_GSTR9_Point678New(ref book, 11, noofsheets, GstReport, "7B", "", "", "B", "As per Rule 39", 0, 7);
        print_GSTR9_Point678New(ref book, 12, noofsheets, GstReport, "7C", "", "", "C", "As per Rule 42", 0, 7);
        print_GSTR9_Point678New(ref book, 13, noofsheets, GstReport, "7D", "", "", "D", "As per Rule 43", 0, 7);
        print_GSTR9_Point678New(ref book, 14, noofsheets, GstReport, "7E", "", "", "E", "As per section 17(5)", 0, 7);
        print_GSTR9_Point678New(ref book, 15, noofsheets, GstReport, "7F", "", "", "F", "Reversal of TRAN-I credit", 0, 7);
        print_GSTR9_Point678New(ref book, 16, noofsheets, GstReport, "7G", "", "", "G", "Reversal of TRAN-II credit", 0, 7);
        print_GSTR9_Point678New(ref book, 17, noofsheets, GstReport, "7H", "", "", "H", "Other reversals (pl. specify)", 0, 7);
        print_GSTR9_Point678New(ref book, 18, noofsheets, GstReport, "7I", "", "", "I", "Total ITC Reversed (A to H above)", 0, 7);
        print_GSTR9_Point678New(ref book, 19, noofsheets, GstReport, "7J", "", "", "J", "Net ITC Available for Utilization (6O - 7I)", 0, 7);




    }
    /// <summary>
    /// Fills worksheet index 5 with the table 8 header and eleven lines, 8A to 8K, using the same
    /// helper as table 7.
    /// </summary>
    public void print_GSTR9POINT8_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {


        // Fixed sheet index for table 8.
        int noofsheets = 5;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Interior.Color = Color.LightYellow;

        // Rows 10 to 20 carry 8A to 8K. Apart from the codes and labels, the calls differ from
        // table 7's only in the final argument, 8 against 7.
        print_GSTR9_Point678New(ref book, 10, noofsheets, GstReport, "8A", "", "", "A", "ITC as per GSTR-2A (Table 3 & 5 thereof)", 0, 8);
        print_GSTR9_Point678New(ref book, 11, noofsheets, GstReport, "8B", "", "", "B", "ITC as per sum total of 6(B) and 6(H) above", 0, 8);
        // The 8C label holds fixed periods (2017-18, and April to September 2018) as literal text.
        // It does not follow AssYear, so other years still print these periods.
        print_GSTR9_Point678New(ref book, 12, noofsheets, GstReport, "8C", "", "", "C", "ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during 2017-18 but availed during April to September, 2018", 0, 8);
        print_GSTR9_Point678New(ref book, 13, noofsheets, GstReport, "8D", "", "", "D", "Difference [A-(B+C)]", 0, 8);
        print_GSTR9_Point678New(ref book, 14, noofsheets, GstReport, "8E", "", "", "E", "ITC available but not availed (out of D)", 0, 8);
        print_GSTR9_Point678New(ref book, 15, noofsheets, GstReport, "8F", "", "", "F", "ITC available but ineligible (out of D)", 0, 8);
        print_GSTR9_Point678New(ref book, 16, noofsheets, GstReport, "8G", "", "", "G", "IGST paid on import of goods (including supplies from SEZ)", 0, 8);
        print_GSTR9_Point678New(ref book, 17, noofsheets, GstReport, "8H", "", "", "H", "IGST credit availed on import of goods (as per 6(E) above)", 0, 8);
        print_GSTR9_Point678New(ref book, 18, noofsheets, GstReport, "8I", "", "", "I", "Difference (G-H)", 0, 8);
        print_GSTR9_Point678New(ref book, 19, noofsheets, GstReport, "8J", "", "", "J", "ITC available but not availed on import of goods (Equal to I)", 0, 8);
        // 8K is the last line, on row 20, one row further down than the last line of table 7.
        print_GSTR9_Point678New(ref book, 20, noofsheets, GstReport, "8K", "", "", "K", "Total ITC to be lapsed in current financial year (E + F + J)", 0, 8);
    }
    /// <summary>
    /// Fills worksheet index 6 with the table 9 header and one line for each tax head, 9A to 9H.
    /// </summary>
    public void print_GSTR9POINT9_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {


        // Fixed sheet index for table 9.
        int noofsheets = 6;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        // Tints rows 3 to 6, columns 2 to 7, the same header block as tables 7 and 8.
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Interior.Color = Color.LightYellow;

        // Rows 10 to 17 carry 9A to 9H. This helper takes only a code and a label, with no
        // sub-letter or table number, and the label here is the tax head name.
        print_GSTR9_Point9New(ref book, 10, noofsheets, GstReport, "9A", "Integrated Tax");
        print_GSTR9_Point9New(ref book, 11, noofsheets, GstReport, "9B", "Central Tax");
        print_GSTR9_Point9New(ref book, 12, noofsheets, GstReport, "9C", "State/UT Tax");
        print_GSTR9_Point9New(ref book, 13, noofsheets, GstReport, "9D", "Cess");
        print_GSTR9_Point9New(ref book, 14, noofsheets, GstReport, "9E", "Interest");
        print_GSTR9_Point9New(ref book, 15, noofsheets, GstReport, "9F", "Late fee");
        print_GSTR9_Point9New(ref book, 16, noofsheets, GstReport, "9G", "Penalty");
        print_GSTR9_Point9New(ref book, 17, noofsheets, GstReport, "9H", "Other");
    }


    /// <summary>
    /// Fills worksheet index 7 with the header and the lines for tables 10 to 13, then a total
    /// turnover row.
    /// </summary>
    public void print_GSTR9POINT10_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {

        // Fixed sheet index for tables 10 to 13.
        int noofsheets = 7;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        // Tints rows 3 to 6, columns 2 to 8, one column wider than the block on the table 7, 8, 9
        // and 14 sheets.
        book.Worksheets[noofsheets].Range[3, 2, 6, 8].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 8].Interior.Color = Color.LightYellow;

        //  Supplies Table

        print_GSTR9_Point10_13New(ref book, 10, noofsheets, GstReport, "10", "10", "Supplies / tax declared through" + Environment.NewLine + "Amendments (+) (net of debit notes)");
        // The code and the second argument are both the line's own number, 10 to 13, on rows 10 to
        // 13. The labels for 10, 11 and 12 embed Environment.NewLine, so the cell text holds a
        // line break.
        print_GSTR9_Point10_13New(ref book, 11, noofsheets, GstReport, "11", "11", "Supplies / tax reduced through" + Environment.NewLine + "Amendments (-) (net of credit notes)");
        print_GSTR9_Point10_13New(ref book, 12, noofsheets, GstReport, "12", "12", "Reversal of ITC availed during" + Environment.NewLine + "previous financial year");
        print_GSTR9_Point10_13New(ref book, 13, noofsheets, GstReport, "13", "13", "ITC availed for the previous financial year");

        // The total turnover goes on row 14 through a separate helper. That call receives no
        // GstReport table and an empty code, only the row, the sheet and the label.
        print_GSTR9_Point10_13TotalTurnoverNew(ref book, 14, noofsheets, "", "Total Turnover (5N+10-11) ");
    }

    /// <summary>
    /// Fills worksheet index 8 with the table 14 header and two lines, payable and paid.
    /// </summary>
    public void print_GSTR9POINT14_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {

        // Fixed sheet index for table 14.
        int noofsheets = 8;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 7].Interior.Color = Color.LightYellow;

        // Payable goes on row 10 and paid on row 11. The second argument is empty for both, and
        // the label is the only text describing the line.
        print_GSTR9_Point14New(ref book, 10, noofsheets, GstReport, "14A", "", "Payable");
        print_GSTR9_Point14New(ref book, 11, noofsheets, GstReport, "14B", "", "Paid");
    }

    public void print_GSTR9POINT16_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {

        // Fixed sheet index for table 16.
        int noofsheets = 10;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        // Tints rows 3 to 6, columns 2 to 8, matching the sheet for tables 10 to 13, which uses
        // the same row helper.
        book.Worksheets[noofsheets].Range[3, 2, 6, 8].Font.Color = Color.Black;
        book.Worksheets[noofsheets].Range[3, 2, 6, 8].Interior.Color = Color.LightYellow;

        //  Supplies Table

        print_GSTR9_Point10_13New(ref book, 11, noofsheets, GstReport, "16A", "A", "Supplies received from Composition taxpayers");
        // Lines start at row 11 rather than 10. The second argument holds the sub-letter (A to C)
        // rather than repeating the code number as the table 10 to 13 calls do.
        print_GSTR9_Point10_13New(ref book, 12, noofsheets, GstReport, "16B", "B", "Deemed supply under Section 143");
        print_GSTR9_Point10_13New(ref book, 13, noofsheets, GstReport, "16C", "C", "Goods sent on approval basis but not returned");
    }

    /// <summary>
    /// Fills worksheet index 13 with the table 19 header and its payable and paid lines.
    /// </summary>
    public void print_GSTR9POINT19_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {

        // Fixed sheet index for table 19, the highest index these methods write to, so the
        // workbook needs at least that many sheets.
        int noofsheets = 13;

        DataTable Dt_Main = ds.Tables[0];
        DataTable GstReport = ds.Tables[1];
        DataTable company = ds.Tables[2];
        DataTable yearseries = ds.Tables[3];

        //  Title
        string title = "";
        string tradename = title;
        string legalname = title;
        string gstin = title;


        //  Report Details

        string yearperiod = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);



        if (Dt_Main.Rows.Count > 0)
        {
            gstin = Dt_Main.Rows[0]["GSTIN"].ToString();
            legalname = Dt_Main.Rows[0]["LegalNamePAN"].ToString();
            tradename = Dt_Main.Rows[0]["TradeName"].ToString();
        }


        string sheetcells = "";

        sheetcells = "C4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstin;

        sheetcells = "E4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = legalname;

        sheetcells = "G4";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = tradename;

        sheetcells = "C5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = yearperiod;

        sheetcells = "E6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = DateTime.Today.ToString("dd/MM/yyyy");

        sheetcells = "E5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9filed;

        sheetcells = "C6";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arndata;

        sheetcells = "G5";
        book.Worksheets[noofsheets].Cells[sheetcells].Value = gstr9arn;

        book.Worksheets[noofsheets].Range[3, 2, 6, 9].Font.Color = Color.Black;
        // Tints rows 3 to 6, columns 2 to 9, the widest block after table 4's.
        book.Worksheets[noofsheets].Range[3, 2, 6, 9].Interior.Color = Color.LightYellow;


        // print_GSTR9_Point19New receives no row number, unlike every other helper here. Both
        // calls pass the same "19" and differ only in code and label, so where each line lands is
        // decided inside that helper.
        print_GSTR9_Point19New(ref book, noofsheets, GstReport, "19A", "19", "A.  Payable");

        print_GSTR9_Point19New(ref book, noofsheets, GstReport, "19B", "19", "B.  Paid");
    }
}
