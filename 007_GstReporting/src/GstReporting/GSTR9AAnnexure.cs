/*
 * Writes one annexure table of the GSTR-9A form to an RTF file and returns what closing that file
 * yields. print_GSTR9AAnnexure maps mst_id to one of three column layouts held in set_id and opens
 * the RTF writer in mrtf. It writes a borderless heading block, then calls set_DefineArray,
 * set_TableHeading and set_TableData in that order. All three read set_id and write into the
 * shared mrtf. Each row of the DataTable passed in becomes one table row, followed by a bold total
 * row, and the layout fields are handed by ref to the RTF library for every table opened.
 */
using System;
using System.Linq;
using System.Data;
using RTFDoc;
using EvraNia;

namespace GstReporting
{
    /// <summary>
    /// Each print call replaces mrtf and set_id, so the private table steps only work after
    /// print_GSTR9AAnnexure has set both, and one instance should build one annexure at a time.
    /// </summary>
    public class GSTR9AAnnexure
    {

        /// <summary>
        /// Helper that fills Colwidth from a list of widths and writes a row of cells into mrtf
        /// from alternating formatting codes and texts.
        /// </summary>
        private RTFFunctions RTFFunc = new RTFFunctions();

        //* Declaring the data area
        private short pageorientation;
        /// <summary>
        /// col136printer and shirnk are never assigned here, so PageSettings always receives false
        /// and 0 for them.
        /// </summary>
        private bool col136printer;
        /// <summary>
        /// //Default Left margin in inches
        /// </summary>
        private string LeftMargin = "0.6";
        ////Default Right margin in inches
        private string RightMargin = "0.6";
        //////Default Top margin in inches
        private string TopMargin = "0.6";
        ////Default Bottom margin in inches
        private string BotMargin = "0.6";
        //////Declared FirsPage as true initially because we need to remove
        ////Header while creating footer information
        //////it is toggling to false after creating footer information
        private bool FirstPage = true;
        private byte shirnk;
        //////Default same font size fopr RTF
        private short samefontforwhole = 12;
        //////Default same font size fopr DOS
        private byte FontSizeDOS = 12;

        private string FontSizeRTF, FontName;

        //////table 
        private bool TopBorder, BottomBorder, LeftBorder, RightBorder;
        private string TableAlignment = "C", ColDataAlignment = "T";
        /// <summary>
        /// None of these are assigned in this class, so every table gets a height, merge row and
        /// cell margins of 0.
        /// </summary>
        private short ColumnHeight, MergeRowNo, CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        private bool KeepRowtogether = true;
        private bool inncol = false;//Inner cell or Table Cell
        private string MergeValue = "";
        private byte TopBotBothBorder;
        private string CellAlignment = "";
        private string strShowShadow = "";
        private bool FontRotateOnMergeRow = false;//Font rotates once merger is done
        private EvraNia.Function.GF Func = new EvraNia.Function.GF();
        /// <summary>
        /// Single-element arrays; only Colwidth is replaced (by DefineArray) before each AddTable,
        /// while the line, merge and display arrays keep their one zero element for every table.
        /// </summary>
        private short[] Colwidth = new short[1];
        private short[] LeftLineRemove = new short[1];
        private short[] RightLineRemove = new short[1];
        private short[] TopLineDisplay = new short[1];
        private short[] MergeCols1 = new short[1];
        private short[] MergeCols2 = new short[1];


        /// <summary>
        /// Null until print_GSTR9AAnnexure creates it; set_TableHeading and set_TableData
        /// dereference it directly.
        /// </summary>
        private RTF mrtf;
        //*

        private clspcommon comanFunc = new clspcommon();
        private EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();

        /// <summary>
        /// Selects the column layout shared by set_DefineArray, set_TableHeading and set_TableData.
        /// </summary>
        private int set_id;//0:default, 1:other inward supplies, 2:tax paid
        /// <summary>
        /// Reset to 0 first so a value from a previous call cannot carry over; every mst_id other
        /// than "8" and "9", including "6", "7" and "10" to "17", uses layout 0.
        /// </summary>
        private void set_Set_id(string mst_id, string RowSrNo)
        {
            set_id = 0;
            if (mst_id.Equals("8")) set_id = 1;
            if (mst_id.Equals("9")) set_id = 2;
        }

        /// <summary>
        /// Always portrait, so print_GSTR9AAnnexure always takes the 10800-wide branch for its
        /// heading table.
        /// </summary>
        private void set_pageorientation()
        {
            //*Set page orentation 
            //*0:portrait 1:landscape
            pageorientation = 0;
        }

        private void set_DefineArray()
        {
            // Layouts 0 and 2 have eight widths (1200+1500+1300+4×1200+2000 = 10800) and layout 1
            // has ten (also 10800), matching the portrait heading width; each count must equal the
            // number of headings printed for that layout in set_TableHeading.
            if (set_id.Equals(0)) RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 1500, 1300, 1200, 1200, 1200, 1200, 2000));
            if (set_id.Equals(1))RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 1000, 1200, 1200, 1000, 1000, 1000, 1000, 1000, 1200));
            if (set_id.Equals(2)) RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 1500, 1300, 1200, 1200, 1200, 1200, 2000));
        }

        private void set_TableHeading()
        {
            // Borders are switched on here, unlike the borderless heading block; they must be set
            // before AddTable because it reads them by ref.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Headings are passed with \\B and \\C codes, one group per column; adding a heading
            // requires a matching width in set_DefineArray and a matching cell in set_TableData.
            if(set_id.Equals(0))
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period", "\\B", "\\C", "Turnover", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS");
            if (set_id.Equals(1))
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS");
            if (set_id.Equals(2))
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period", "\\B", "\\C", "Efor", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Interest", "\\B", "\\C", "Fees");
            // Ends the heading row so the first data row starts on a new row.
            mrtf.MoveNextRow();
        }

        /// <summary>
        /// Prints one row per DataRow in the given order, then one total row; with an empty array
        /// only the total row, holding zeros, is written.
        /// </summary>
        private void set_TableData(DataRow[] _dr,int AssYear)
        {
            clspcommon c = new clspcommon();
            string strDt = "";
            string _prd = "";
            int i = 0;
            // Running totals printed in the total row; layout 2 reuses them by column position,
            // not by their names.
            decimal _trnovr=0, _rate=0, _Fees=0, _iamt=0, _camt=0, _samt=0, _cessamt=0;
            string year="";

            
            for (i = 0; i < _dr.Length; i++)
            {
                // AssYear applies from April onward; months 1 to 3 and the Jan-Mar quarter (24)
                // belong to the following calendar year, while period 13 ("Ann") keeps AssYear.
                year= AssYear.ToString();
                // Period must hold an integer in Int16 range; Convert.ToInt16 throws
                // FormatException on text that is not a number.
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) < 4) year = Convert.ToString(AssYear + 1);
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) == 24) year = Convert.ToString(AssYear + 1);
                // Example: Period "2" with AssYear 2017 gives "Feb-2018", Period "21" gives
                // "Apr-Jun-2017"; a period not handled by getmontName_short gives just "-" and the
                // year.
                _prd = getmontName_short(Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + year;
                // Shown rate is the sum of the three rate columns, so irt 0, crt 9, srt 9 prints
                // as 18.
                _rate = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                if (set_id.Equals(0))
                {
                    // Amount cells use the \\R code, text cells \\C or \\L; the rate is shown per
                    // row but never totalled.
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", _prd, "\\R", c.FormatAmount(_dr[i]["trnovr"].ToString(), true, ""), "\\R", c.FormatAmount(_rate.ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R",
                    c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString());
                    mrtf.MoveNextRow();
                    _trnovr += clsgstprint.CDec(_dr[i]["trnovr"].ToString());
                    _iamt += clsgstprint.CDec(_dr[i]["iamt"].ToString());
                    _camt += clsgstprint.CDec(_dr[i]["camt"].ToString());
                    _samt += clsgstprint.CDec(_dr[i]["samt"].ToString());
                    _cessamt += clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                }
                if (set_id.Equals(1))
                {
                    // An empty or whitespace idt prints as an empty cell; any other value must
                    // parse with Convert.ToDateTime, and "dd/MMM/yyyy" gives for example
                    // "05/Jul/2017", with the month abbreviation taken from the current culture.
                    strDt = _dr[i]["idt"].ToString();
                    if (strDt.Trim()!="")
                        strDt = Convert.ToDateTime(strDt).ToString("dd/MMM/yyyy");
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", _prd,"\\L", _dr[i]["inum"].ToString(), "\\L", strDt, "\\R", c.FormatAmount(_dr[i]["txval"].ToString(), true, ""), "\\R",c.FormatAmount(_rate.ToString(), true, ""), "\\R",
                    c.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString());
                    mrtf.MoveNextRow();
                    // Layout 1 has no turnover column, so _trnovr sums the taxable value (txval)
                    // shown in the fourth column.
                    _trnovr += clsgstprint.CDec(_dr[i]["txval"].ToString());
                    _iamt += clsgstprint.CDec(_dr[i]["iamt"].ToString());
                    _camt += clsgstprint.CDec(_dr[i]["camt"].ToString());
                    _samt += clsgstprint.CDec(_dr[i]["samt"].ToString());
                    _cessamt += clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                }
                if (set_id.Equals(2))
                {
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", _prd, "\\L", _dr[i]["desc"].ToString(), "\\R", c.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R",
                    c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), 
                     "\\R", c.FormatAmount(_dr[i]["interest"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["Fees"].ToString(), true, ""));
                    mrtf.MoveNextRow();
                    // Layout 2 shifts the totals by one column: _trnovr holds IGST, _iamt CGST,
                    // _camt SGST, _samt CESS and _cessamt interest, which the total row below
                    // prints in that same order.
                    _trnovr += clsgstprint.CDec(_dr[i]["iamt"].ToString());
                    _iamt += clsgstprint.CDec(_dr[i]["camt"].ToString());
                    _camt += clsgstprint.CDec(_dr[i]["samt"].ToString());
                    _samt += clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                    _cessamt += clsgstprint.CDec(_dr[i]["interest"].ToString());
                    _Fees += clsgstprint.CDec(_dr[i]["Fees"].ToString());
                }
            }
            // The rate cell is left empty because rates are not summed, and the POS cell is empty.
            if (set_id.Equals(0))
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Total", "\\B", "\\R", c.FormatAmount(_trnovr.ToString(), true, ""), "\\R", "", "\\B", "\\R", c.FormatAmount(_iamt.ToString(), true, ""), 
                "\\B", "\\R", c.FormatAmount(_camt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_samt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_cessamt.ToString(), true, ""), "\\L", "");
            }
            // Total row for layout 1 puts the summed taxable value under Taxable Value and leaves
            // the rate cell empty.
            if (set_id.Equals(1))
            {   RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Total", "","", "\\B", "\\R", c.FormatAmount(_trnovr.ToString(), true, ""), "\\R", "", "\\B", "\\R", c.FormatAmount(_iamt.ToString(), true, ""), 
                "\\B", "\\R", c.FormatAmount(_camt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_samt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_cessamt.ToString(), true, ""), "\\L", "");
            }
            if (set_id.Equals(2))
            {
                // The empty cell sits under the description column, and the six totals follow in
                // column order: IGST, CGST, SGST, CESS, interest, fees.
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Total", "\\L", "", "\\B", "\\R", c.FormatAmount(_trnovr.ToString(), true, ""), 
                "\\B", "\\R", c.FormatAmount(_iamt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_camt.ToString(), true, ""), "\\B", "\\R", 
                c.FormatAmount(_samt.ToString(), true, ""), "\\B", "\\R", c.FormatAmount(_cessamt.ToString(), true, ""),
                "\\B", "\\R", c.FormatAmount(_Fees.ToString(), true, ""));
            }
            // Closes the total row before the caller ends the table.
            mrtf.MoveNextRow();
        }

        /// <summary>
        /// Entry point: filepath is the RTF file to write, tblprint supplies the data rows, AssYear
        /// sets the year in period labels, and mst_id with RowSrNo chooses the layout and the two
        /// heading lines.
        /// </summary>
        public string print_GSTR9AAnnexure(string filepath, DataSet ds, int AssYear, string extrapara, string codeno, 
            string mst_id, string RowSrNo, string rInfo, DataTable tblprint)
        {
            set_Set_id(mst_id, RowSrNo);
            DataTable _dt;
            _dt = ds.Tables[0];
            DataRow[] _dr;
            // Select() with no filter returns every row of tblprint.
            _dr = tblprint.Select();

            // Deleting first means the RTF is always written to a new file; File.Delete throws if
            // the file is in use.
            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);
            //* Creating the object for RTF
            mrtf = new RTF();
            //***

            //* Create the file
            mrtf.Add(ref filepath);
            //**

            //* Main calling function for PageSettings
            //* Also we can declare the margins using Page Settings 
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            //*


            //* 
            set_pageorientation();
            // Margins are strings in inches, with a narrower 0.4 top and bottom than the 0.6 field
            // defaults.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            //*

            //* Alignment and center the fonts
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            //*

            //* Change the font style to Font1
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            //*

            mrtf.Alignment("C");

            // Heading block is one column as wide as the page body, 10800 for portrait or 15800
            // for landscape.
            if (pageorientation == 0)
                RTFFunc.DefineArray(ref Colwidth, 10800);
            else
                RTFFunc.DefineArray(ref Colwidth, 15800);

            #region Headin Part Declaration

            // Borderless table so the title lines print without a grid.
            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "FORM GSTR-9A");
            mrtf.MoveNextRow();
            // Prints an empty row when mst_id matches no annexure heading.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr9AnnexHead(mst_id));
            mrtf.MoveNextRow();
            // Prints an empty row when the mst_id and RowSrNo pair has no subheading.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr9AnnexHead2(mst_id,RowSrNo,rInfo));
            mrtf.MoveNextRow();
            
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            #endregion
            //*

            mrtf.EndTable();

            // Column widths must be defined before set_TableHeading opens the bordered table with
            // AddTable.
            set_DefineArray();
            set_TableHeading();
            set_TableData(_dr,AssYear);

            mrtf.EndTable();
            // The table must be ended before CloseRTFweb, whose result is returned unchanged to
            // the caller.
            return comanFunc.CloseRTFweb(ref mrtf);
        }

        /// <summary>
        /// Returns the numbered section title for mst_id "6" to "17" and an empty string for any
        /// other value; matching is exact and case-sensitive.
        /// </summary>
        private string get_gstr9AnnexHead(string mst_id)
        {
            string rtnstr = "";
            if (mst_id.Equals("6")) rtnstr = "6. Details of Outward supplies on which tax is payable as declared in returns filed during the financial year";
            if (mst_id.Equals("7")) rtnstr = "7. Details of inward supplies on which tax is payable on reverse charge basis (net of debit/credit notes) declared in returns filed during the financial year";
            if (mst_id.Equals("8")) rtnstr = "8. Details of other inward supplies as declared in returns filed during the financial year";
            if (mst_id.Equals("9")) rtnstr = "9. Details of tax paid as declared in returns filed during the financial year";
            if (mst_id.Equals("10")) rtnstr = "10. Supplies / tax (outward) declared through Amendments (+) (net of debit notes) ";
            if (mst_id.Equals("11")) rtnstr = "11. Inward supplies liable to reverse charge declared through Amendments (+) (net of debit notes)";
            if (mst_id.Equals("12")) rtnstr = "12. Supplies / tax (outward) reduced through Amendments (-) (net of credit notes) ";
            if (mst_id.Equals("13")) rtnstr = "13. Inward supplies liable to reverse charge reduced through Amendments (-) (net of credit notes)";
            if (mst_id.Equals("14")) rtnstr = "14. Differential tax paid on account of declaration made in 10, 11, 12 & 13 above";
            if (mst_id.Equals("15")) rtnstr = "15. Particulars of Demands and Refunds";
            if (mst_id.Equals("16")) rtnstr = "16. Details of credit reversed or availed";
            if (mst_id.Equals("17")) rtnstr = "17. Late fee payable and paid (For GSTR-9A)";
            return rtnstr;
        }

        /// <summary>
        /// Only annexures 6, 7, 8, 9 and 14 have subheadings, selected by RowSrNo; every other pair
        /// returns an empty string.
        /// </summary>
        private string get_gstr9AnnexHead2(string mst_id,string RowSrNo,string rInfo)
        {
            string rtnstr = "";
            if (mst_id.Equals("6") && RowSrNo.Equals("1")) rtnstr="A. Taxable";
            if (mst_id.Equals("6") && RowSrNo.Equals("2")) rtnstr = "B. Exempted, Nil-rated";
            if (mst_id.Equals("7") && RowSrNo.Equals("1")) rtnstr = "A. Inward supplies liable to reverse charge received from registered persons ";
            if (mst_id.Equals("7") && RowSrNo.Equals("2")) rtnstr = "B. Inward supplies liable to reverse charge received from unregistered persons";
            if (mst_id.Equals("7") && RowSrNo.Equals("3")) rtnstr = "C. Import of services ";
            if (mst_id.Equals("8") && RowSrNo.Equals("1")) rtnstr = "A. Inward supplies from registered persons (other than 7A above)";
            if (mst_id.Equals("8") && RowSrNo.Equals("2")) rtnstr = "B. Import of Goods";
            if (mst_id.Equals("9") && RowSrNo.Equals("1")) rtnstr = "Payable";
            if (mst_id.Equals("9") && RowSrNo.Equals("2")) rtnstr = "Paid";
            if (mst_id.Equals("14") && RowSrNo.Equals("1")) rtnstr = "Payable";
            if (mst_id.Equals("14") && RowSrNo.Equals("2")) rtnstr = "Paid";
            return rtnstr;
        }

        /// <summary>
        /// Turns a period code into the short label used in the Period column; codes outside 1 to
        /// 13 and 21 to 24 return an empty string.
        /// </summary>
        public string getmontName_short(int xlprd)
        {
            string rtnstr = "";
            switch (xlprd)
            {
                case 1:
                    rtnstr = "Jan";
                    break;
                case 2:
                    rtnstr = "Feb";
                    break;
                case 3:
                    rtnstr = "Mar";
                    break;
                case 4:
                    rtnstr = "Apr";
                    break;
                case 5:
                    rtnstr = "May";
                    break;
                case 6:
                    rtnstr = "Jun";
                    break;
                case 7:
                    rtnstr = "Jul";
                    break;
                case 8:
                    rtnstr = "Aug";
                    break;
                case 9:
                    rtnstr = "Sep";
                    break;
                case 10:
                    rtnstr = "Oct";
                    break;
                case 11:
                    rtnstr = "Nov";
                    break;
                case 12:
                    rtnstr = "Dec";
                    break;
                // Code 13 labels a yearly entry as "Ann".
                case 13:
                    rtnstr = "Ann";
                    break;
                // Codes 21 to 24 are the quarters April-June through January-March; set_TableData
                // moves only 24 into the next calendar year.
                case 21:
                    rtnstr = "Apr-Jun";
                    break;
                case 22:
                    rtnstr = "Jul-Sep";
                    break;
                case 23:
                    rtnstr = "Oct-Dec";
                    break;
                case 24:
                    rtnstr = "Jan-Mar";
                    break;
            }
            return rtnstr;
        }


    }//end of Class

}
