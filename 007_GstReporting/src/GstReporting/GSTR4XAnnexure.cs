/*
 * Builds the FORM GSTR-4X annexure as an RTF file and returns whatever CloseRTFweb produces for
 * it. print_GSTR4XAnnexure drives the whole job: it first calls set_Set_id, which turns mst_id and
 * RowSrNo into the set_id field, and set_DefineArray, set_TableHeading and set_TableData all
 * branch on that field, so set_Set_id must run before them. Those three methods also share the
 * mrtf writer that the entry point creates and the border and array fields it hands to AddTable.
 * The printed rows come from tblprint; each becomes one table line, and its amounts are summed
 * into a closing Total row.
 */
using System;
using System.Linq;
using EvraNia.Function;
using RTFDoc;
using System.IO;
using EvraNia;

using System.Data;
using System.Data.SqlClient;


namespace GstReporting
{
    /// <summary>
    /// Keeps all layout settings and the writer in instance fields, and each call to
    /// print_GSTR4XAnnexure sets set_id, the margins and mrtf again before it uses them.
    /// </summary>
    public class GSTR4XAnnexure
    {
        RTFFunctions RTFFunc = new RTFFunctions();
        /// <summary>
        /// Margins are strings passed to PageSettings; print_GSTR4XAnnexure sets them to 0.6 for
        /// the sides and 0.4 for top and bottom before they are used.
        /// </summary>
        string LeftMargin = "0.6";
        string RightMargin = "0.6";
        string TopMargin = "0.6";
        string BotMargin = "0.6";
        short pageorientation;
        bool FirstPage = true;
        bool col136printer;
        /// <summary>
        /// samefontforwhole, FontSizeDOS and shirnk are passed to PageSettings and FontSize
        /// alongside the RTF size; shirnk keeps the default byte value 0.
        /// </summary>
        short samefontforwhole = 12;
        byte FontSizeDOS = 12,shirnk;
        string FontSizeRTF;
        string FontName;

        string TableAlignment = "C";
        string ColDataAlignment = "T";
        bool TopBorder, BottomBorder, LeftBorder, RightBorder;
        short ColumnHeight;
        short MergeRowNo;
        bool KeepRowtogether = true;
        string MergeValue = "";
        short CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        string CellAlignment = "";
        bool FontRotateOnMergeRow;
        string strShowShadow = "";
        EvraNia.Function.GF Func;
        /// <summary>
        /// Arrays of length one to start with; DefineArray receives them by ref and sets their
        /// contents before each AddTable.
        /// </summary>
        short[] Colwidth = new short[1];
        short[] LeftLineRemove = new short[1];
        short[] RightLineRemove = new short[1];
        short[] TopLineDisplay = new short[1];
        short[] MergeCols1 = new short[1];
        short[] MergeCols2 = new short[1];

        /// <summary>
        /// Created by print_GSTR4XAnnexure; the set_ helpers write into it and would throw a null
        /// reference if they ran before it existed.
        /// </summary>
        RTF mrtf;

        clspcommon comanFunc = new clspcommon();
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();

        /// <summary>
        /// Layout selector: 0 prints a GSTIN column, 1 prints a PAN column, 2 prints the
        /// five-column layout.
        /// </summary>
        int set_id = 0;

        /// <summary>
        /// Maps the form section and row to a layout: mst_id 4 with RowSrNo 3 gives 1, mst_id 6
        /// with any row gives 2, and every other pair gives 0, so (4, 1) stays 0. Setting 0 first
        /// keeps an earlier call's value from surviving; the two tests cannot both match because
        /// they need different mst_id values.
        /// </summary>
        private void set_Set_id(string mst_id, string RowSrNo)
        {
             set_id = 0;
            // & on two bools evaluates both sides and gives the same result as && here.
            if (mst_id == "4" & RowSrNo == "3")
            {
                set_id = 1;
            }
            if (mst_id == "6")
            {
                set_id = 2;
            }
            

            


        }
        /// <summary>
        /// Sets orientation 0, the same value print_GSTR4XAnnexure assigns directly.
        /// </summary>
        private void set_pageorientation()
        {
            pageorientation = 0;
        }

        /// <summary>
        /// Column widths for each layout: 0 and 1 share ten widths that add up to 10800, the width
        /// of the single-column title table, and layout 2 uses five widths of 2000, 10000 in all.
        /// For any other set_id Colwidth keeps its previous contents.
        /// </summary>
        private void set_DefineArray()
        {
            if (set_id==0  )
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 1500, 1200, 1000, 800, 1000, 1000, 1100, 1000, 1000));
                
            }
            if (set_id == 1)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(1200, 1500, 1200, 1000, 800, 1000, 1000, 1100, 1000, 1000));
            }
            if (set_id == 2)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 2000, 2000, 2000, 2000));
            }
            

        }
        /// <summary>
        /// Draws the fully bordered caption row. Layouts 0 and 1 differ only in the second caption,
        /// GSTIN or PAN; layout 2 has no party, POS, IGST, CESS or invoice-type columns. Each cell
        /// is passed as two markers followed by its text. The table is left open for set_TableData,
        /// and the caller ends it.
        /// </summary>
        private void set_TableHeading()
        {

            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            if (set_id==0)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "POS", "\\B", "\\C", "Taxable value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Invoice Type");
            }
            else if (set_id == 1)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period", "\\B", "\\C", "PAN", "\\B", "\\C", "POS", "\\B", "\\C", "Taxable value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Invoice Type");
            }
            else if (set_id == 2)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Period","\\B", "\\C", "Taxable value",  "\\B", "\\C", "Rate of tax",  "\\B", "\\C", "CGST", "\\B", "\\C", "SGST");
            }            
            mrtf.MoveNextRow();
        }
        /// <summary>
        /// Writes one row per DataRow and then a Total row into the table opened by
        /// set_TableHeading. Amounts are summed across rows, but the rate is worked out again for
        /// each row. With no rows the loop is skipped and the Total row shows zero sums.
        /// </summary>
        private void set_TableData(DataRow[] _dr,int AssYear)
        {
            clspcommon c = new clspcommon();
            string m = "";
            int i = 0;
            decimal  txval,irt, crt, iamt,camt,samt,srt,cessamt;

            irt = crt = srt = iamt = camt = samt = cessamt = txval= Convert.ToDecimal(0);
            string b = "";
            for (i = 0; i <= _dr.Length - 1; i++)
            {
                // Year part of the period label: codes below 4 (Jan to Mar) and 24 (the Jan-Mar
                // quarter) take AssYear + 1, and all others take AssYear. With AssYear 2017,
                // period 5 gives May-2017, 2 gives Feb-2018, 24 gives Jan-Mar-2018 and 21 gives
                // Apr-Jun-2017. Convert.ToInt16 throws on a blank or non-numeric Period.
                b = AssYear.ToString();
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) < 4)
                { b = Convert.ToString(Convert.ToInt16(AssYear + 1)); }
                if (Convert.ToInt16(_dr[i]["Period"].ToString()) == 24)
                { b = Convert.ToString(Convert.ToInt16(AssYear + 1)); }
                m = getmontName_short(Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + b;
                irt = clsgstprint.CDec(_dr[i]["irt"].ToString()) ;
                crt = clsgstprint.CDec(_dr[i]["crt"].ToString()) ;
                srt = clsgstprint.CDec(_dr[i]["srt"].ToString());
                // irt now holds the combined rate, with the integrated, central and state rates
                // added together: 0 + 9 + 9 gives 18.
                irt = irt + crt + srt;
               

                // When the three rates add up to zero, the row's TxRate column is printed instead.
                if (irt == Convert.ToDecimal(0))
                {
                    irt = clsgstprint.CDec(_dr[i]["TxRate"].ToString());
                }

                if (set_id==0)
                {
                    // Row cells are the period, GSTIN, POS and then the marked amounts; each
                    // amount is added to its running total after the row is written.
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", m, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["pos"].ToString(), "\\R", c.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", c.FormatAmount(irt.ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["CessAmt"].ToString(), true, ""), "\\L", _dr[i]["invtype"].ToString());
                    mrtf.MoveNextRow();
                    txval = txval + clsgstprint.CDec(_dr[i]["TxVal"].ToString());
                    iamt = iamt + clsgstprint.CDec(_dr[i]["iamt"].ToString());
                    camt = camt + clsgstprint.CDec(_dr[i]["camt"].ToString());
                    samt = samt + clsgstprint.CDec(_dr[i]["samt"].ToString());
                    cessamt = cessamt + clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                }
                else if (set_id == 1)
                {
                    // Same cells as layout 0, with the pan column in place of ctin.
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", m, "\\L", _dr[i]["pan"].ToString(), "\\L", _dr[i]["pos"].ToString(), "\\R", c.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", c.FormatAmount(irt.ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["CessAmt"].ToString(), true, ""), "\\L", _dr[i]["invtype"].ToString());
                    mrtf.MoveNextRow();
                    txval = txval + clsgstprint.CDec(_dr[i]["TxVal"].ToString());
                    iamt = iamt + clsgstprint.CDec(_dr[i]["iamt"].ToString());
                    camt = camt + clsgstprint.CDec(_dr[i]["camt"].ToString());
                    samt = samt + clsgstprint.CDec(_dr[i]["samt"].ToString());
                    cessamt = cessamt + clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                }
                else if(set_id==2)
                {
                    // Layout 2 prints only the period, taxable value, rate, CGST and SGST, so only
                    // three totals grow here and iamt and cessamt stay zero.
                    RTFFunc.PrintInTable11(ref mrtf, "\\C", m, "\\R",  c.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", c.FormatAmount(irt.ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", c.FormatAmount(_dr[i]["samt"].ToString(), true, ""));
                    mrtf.MoveNextRow();
                    txval = txval + clsgstprint.CDec(_dr[i]["TxVal"].ToString());                    
                    camt = camt + clsgstprint.CDec(_dr[i]["camt"].ToString());
                    samt = samt + clsgstprint.CDec(_dr[i]["samt"].ToString());                    
                }
               
               
                
            }
            if (set_id ==0 || set_id==1 )
            {
                // The Total row leaves the rate cell blank, along with the GSTIN or PAN and POS
                // cells, and ends with an empty cell under Invoice Type.
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Total", "", "", "\\R", c.FormatAmount(txval.ToString(), true, ""), "\\R", "", "\\R", c.FormatAmount(iamt.ToString(), true, ""), "\\R", c.FormatAmount(camt.ToString(), true, ""), "\\R", c.FormatAmount(samt.ToString(), true, ""), "\\R", c.FormatAmount(cessamt.ToString(), true, ""), "");
            }
            else if (set_id == 2)
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "Total", "\\R", c.FormatAmount(txval.ToString(), true, ""), "\\R", "", "\\R", c.FormatAmount(camt.ToString(), true, ""), "\\R", c.FormatAmount(samt.ToString(), true, ""));

            }

            // Ends the Total row; print_GSTR4XAnnexure closes the table.
            mrtf.MoveNextRow();
                    
            
           
        }
        



        /// <summary>
        /// Deletes any file already at filepath, opens a new RTF there, sets margins, font size 9
        /// and Arial, prints a three-row title block (form name, section heading, sub-heading),
        /// then the caption row, data rows and totals, and returns the result of CloseRTFweb. The
        /// rows come from tblprint, and AssYear sets the year on each period label as shown in
        /// set_TableData.
        /// </summary>
        public string print_GSTR4XAnnexure(string filepath, System.Data.DataSet ds,int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo,string rInfo,System.Data.DataTable tblprint)
        {
            // Must run first, because the layout helpers called below all branch on set_id.
            set_Set_id(mst_id, RowSrNo);

            DataTable _dth = ds.Tables[0];
                        // An empty filter and an empty sort return every row of tblprint.
                        DataRow[] dr = tblprint.Select("", "");
            
                                    
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }

            #region BeginRTF

            mrtf = new RTF();
            mrtf.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            // Top and bottom margins drop to 0.4 here, replacing the fields' starting value of
            // 0.6.
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 0;
            
            
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            

            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("C");
            #endregion
            
            #region print header

            // One 10800-wide borderless column for the title block, the same total width as the
            // ten-column layouts.
            RTFFunc.DefineArray(ref Colwidth, 10800);

            LeftBorder = RightBorder = TopBorder = BottomBorder = false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "FORM GSTR-4X" );
            mrtf.MoveNextRow();
            // The heading lines depend on mst_id and RowSrNo; a pair with no match prints an empty
            // line.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr4xAnnexHead(mst_id));
            mrtf.MoveNextRow();
            RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr4xAnnexHead2(mst_id, RowSrNo,rInfo));
            mrtf.MoveNextRow();
            
            
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.EndTable();
            #endregion

            // Order matters: widths must be set before set_TableHeading calls AddTable, and
            // set_TableData writes into the table that call opens.
            set_DefineArray();
            set_TableHeading();
            set_TableData(dr, AssYear);

            mrtf.EndTable();
            
            


            
            
           

            
            



            return (comanFunc.CloseRTFweb(ref mrtf));
        }
        


      

        
        /// <summary>
        /// Section heading: mst_id 4 and 6 have text, and any other value gives an empty string.
        /// </summary>
        private string get_gstr4xAnnexHead(string mst_id)
        {
            string r = "";
            if (mst_id == "4" )
            { r = "4. Inward Outward Supply"; }
            if (mst_id == "6")
            { r = "6. Outward Supply Data";  }


            return r;
        }
        /// <summary>
        /// Sub-heading: with mst_id 4, RowSrNo 1 to 4 select lines A to D; mst_id 6 gives the
        /// outward-supply line for any row; every other pair gives an empty string.
        /// </summary>
        private string get_gstr4xAnnexHead2(string mst_id, string RowSrNo,string rInfo)
        {
            string r = "";

            if (mst_id == "4" && RowSrNo == "1")
            {
                r = "A. Inward supplies received from a registered supplier (other than supplies attracting reverse charge)";
            }
            if (mst_id == "4" && RowSrNo == "2")
            {
                r = "B. Inward supplies received from a registered supplier (attracting reverse charge) ";
            }
            if (mst_id == "4" && RowSrNo == "3")
            {
                r = "C. Inward supplies received from an unregistered supplier ";
            }
            if (mst_id == "4" && RowSrNo == "4")
            {
                r = "D. Import of services  ";
            }
            if (mst_id == "6")
            {
                r = "A. Outward Supply Data ";
            }
           


            return r;
        }

        /// <summary>
        /// Short period label: 1 to 12 give three-letter months, 13 gives Ann and 21 to 24 give
        /// quarter ranges. Any other code gives an empty string, which set_TableData prints as just
        /// a dash and the year, such as -2017.
        /// </summary>
        public string  getmontName_short(int xlprd)
        {


            string getmontName_short = "";
            switch (xlprd)
            {
                case 1:
                    getmontName_short = "Jan";
                    break;
                case 2:
                    getmontName_short = "Feb";
                    break;
                case 3:
                    getmontName_short = "Mar";
                    break;
                case 4:
                    getmontName_short = "Apr";
                    break;
                case 5:
                    getmontName_short = "May";
                    break;
                case 6:
                    getmontName_short = "Jun";
                    break;
                case 7:
                    getmontName_short = "Jul";
                    break;
                case 8:
                    getmontName_short = "Aug";
                    break;
                case 9:
                    getmontName_short = "Sep";
                    break;
                case 10:
                    getmontName_short = "Oct";
                    break;
                case 11:
                    getmontName_short = "Nov";
                    break;
                case 12:
                    getmontName_short = "Dec";
                    break;
                case 13:
                    getmontName_short = "Ann";
                    break;
                
                case 21:
                    getmontName_short = "Apr-Jun";
                    break;
                case 22:
                    getmontName_short = "Jul-Sep";
                    break;
                case 23:
                    getmontName_short = "Oct-Dec";
                    break;
                case 24:
                    getmontName_short = "Jan-Mar";
                    break;
            }
            return getmontName_short;
        }

    }
}
