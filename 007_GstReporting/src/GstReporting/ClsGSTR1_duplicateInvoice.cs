/*
 * Builds an RTF report that lists current-period invoices and debit/credit notes whose numbers
 * also appear in preceding or current periods. The constructor keeps the data set, and PrintRTF
 * then reads it. Invoices are matched across tables 0, 1 and 2, and notes across tables 4, 5 and
 * 6. Each duplicate number becomes a group of rows: the current record on the left and every
 * earlier occurrence, ordered by period, on the right. The many layout fields are passed by ref
 * into each RTF call, and colwidth is redefined before every table, so each table takes whatever
 * values those fields hold at that moment.
 */
using System;
using System.Linq;
using System.Data;
using RTFDoc;

namespace GstReporting
{
    public class ClsGSTR1_duplicateInvoice
    {
        private short[] colwidth = new short[0]; 
        private short[] LeftLineRemove = new short[0]; 
        private short[] RightLineRemove = new short[0]; 
        private short[] TopLineDisplay = new short[0];
        private short[] BottomLineDisplay = new short[0]; 
        private short[] MergeCols1 = new short[0]; 
        private short[] MergeCols2 = new short[0]; 
        private short[] RemoveTopBorder = new short[0];
        private string ClintID;
        private Int32 AssYear;
        private Int32 Period;
        private int iyear;
        private string sPeriod;
        
        /// <summary>
        /// PrintRTF indexes Tables[0] through Tables[7], so the data set passed here needs at least
        /// eight tables.
        /// </summary>
        public ClsGSTR1_duplicateInvoice(DataSet ds, int year, string period)
        {
            dsVat = ds;
            iyear = year;
            sPeriod = period;
        }
        private RTF mrtf;
        private string fontsize = ""; 
        private string LeftMargin = ".5"; 
        private string RightMargin = ".5"; 
        private string TopMargin = ".5"; 
        private string BotMargin = ".5"; 
        private bool FirstPage = true; 
        private bool fontbold;	// true or false
        private bool italic;    // true or false
        private byte fb;
        private bool uLine;     // true for underline else false
        private bool line;      // true or false - to show line
        private short pageorientation;
        private Boolean col136printer;	// column of printer - printer 136 column or not
        private short samefontforwhole = 16; 
        private string FontSize = "12"; 
        private bool FontBold = true; 
        private byte shirnk;
        private short ColumnHeight = 100; 
        private bool TopBorder; 
        private bool BottomBorder; 
        private bool LeftBorder; 
        private bool RightBorder; 
        private string TableAlignment = "L"; 
        private string ColDataAlignment = "C"; 
        private short MergeRowNo; 
        private short CellLeftMargin; 
        private short CellRightMargin; 
        private short CellTopMargin; 
        private short CellBottomMargin; 
        private bool KeepRowtogether = true; 
        private bool inncol; 
        private string MergeValue = ""; 
        private byte TopBotBothBorder; 
        private string CellAlignment = ""; 
        private bool FontRotateOnMergeRow; 
        private string TypeText;
        private string TypeTableText; 
        private string[] Arr;
        private string strShowShadow = "";
        private bool FontUnderline;
        private Byte DosFont = 13; 
        private RTFFunctions rtfFunc = new RTFFunctions();
        /// <summary>
        /// Starts as an empty DataSet, but the constructor replaces it with the caller's data.
        /// </summary>
        private DataSet dsVat = new DataSet();
        /// <summary>
        /// The mrtf parameter hides the field of the same name, so every write below goes to the
        /// caller's RTF object. The invoice section is always written, even when it has no rows,
        /// while the notes section depends on table 5.
        /// </summary>
        public void PrintRTF(RTF mrtf,string cmpname)
        {
            string Path = "";
            string titletext = "";
           pageorientation = 0;mrtf.Alignment("L");
            Path = "GSTR1duplicate.rtf";
            mrtf.Add(ref Path);
            // The margin, orientation and font fields are handed over by ref, so their current
            // values act as the page configuration.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            string fstyle = "arial";
            mrtf.FontName(ref fstyle);
            titletext = cmpname;
            fontsize = "12";fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref titletext);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            titletext = "Invoice number of following invoices already used in preceding / current months:";
            fontsize = "12";fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref titletext);
            mrtf.EndTable();
            mrtf.NewParaGraph();            
            mrtf.NewParaGraph();

            clspcommon cm = new clspcommon();

            // dt, dt1 and dt2 feed the invoice section, and dt4, dt5 and dt6 feed the notes
            // section.
            DataTable dt = dsVat.Tables[0];
            DataTable dt1 = dsVat.Tables[1];
            DataTable dt2 = dsVat.Tables[2];
            DataTable dt3 = dsVat.Tables[3];
            DataTable dt4 = dsVat.Tables[4];
            DataTable dt5 = dsVat.Tables[5];
            DataTable dt6 = dsVat.Tables[6];
            DataTable dt7 = dsVat.Tables[7];

            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            // All four outer borders are switched on for every table that follows, and the
            // line-removal arrays are emptied so no cell edge is suppressed.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            rtfFunc.DefineArray(ref LeftLineRemove, 0);
            rtfFunc.DefineArray(ref RightLineRemove, 0);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            // Sets the three header widths to 500, 5200 and 5100 so they line up over the
            // nine-column detail table. The columns after sno sum to 1000+1200+2000+1000 = 5200 on
            // the current side and 1000+1100+2000+1000 = 5100 on the earlier side.
            rtfFunc.DefineArray(ref colwidth, cm.DArrwid(500, 5200, 5100));
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Arguments come in groups: format codes followed by the cell text. The blank first
            // cell sits above the sno column, and the other two cells are centred and bold.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "\\B", "Current Period Detail", "\\C", "\\B", "Preceding / Current Period Detail");
            mrtf.EndTable();

            // The nine widths total 10800, the same as 500+5200+5100, so both tables share the
            // same outer width.
            rtfFunc.DefineArray(ref colwidth, cm.DArrwid(500, 1000, 1200, 2000, 1000, 1000, 1100, 2000, 1000));
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "sno", "\\C", "Invoice" + Environment.NewLine + " No.", "\\C", "Invoice" + Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Invoice" + Environment.NewLine + "Nature", "\\C", "Original" + Environment.NewLine + "Period", "\\C", "Invoice" + Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Invoice" + Environment.NewLine + "Nature");

            // isno is the printed serial number and advances once per duplicate group, not once
            // per row.
            int i = 0, j = 0, isno = 1; DataRow[] dr; DataRow[] dr1;
            string d1 = "", d2 = "";
            string ctin1 = "", ctin2 = "";
            string pos1 = "", pos2 = "";
            for (i = 0; i < dt1.Rows.Count; i++)
            {
                // Finds the current-period record for this number in dt. Sorting the earlier
                // occurrences in dt2 by period puts each group's rows in period order.
                dr = dt.Select("inum='" + dt1.Rows[i]["inum"].ToString() + "'", "");
                dr1 = dt2.Select("inum='" + dt1.Rows[i]["inum"].ToString() + "'","period");
                // A number with no current record in dt is skipped. A number with no matches in
                // dt2 prints nothing and uses no serial number.
                if (dr.Length > 0)
                {
                    // The date text is parsed with Convert.ToDateTime and printed as
                    // day/month/year. A value that does not parse throws and stops the report.
                    d1 = Convert.ToDateTime(dr[0]["idt"].ToString()).ToString("dd/MM/yyyy");
                    ctin1 = dr[0]["ctin"].ToString();
                    // When the GSTIN is blank, the party name is shown in the same column instead.
                    if (ctin1.Trim() == "")
                        ctin1 = dr[0]["cname"].ToString();
                    for (j = 0; j < dr1.Length; j++)
                    {
                        d2 = Convert.ToDateTime(dr1[j]["idt"].ToString()).ToString("dd/MM/yyyy");
                        ctin2 = dr1[j]["ctin"].ToString();
                        if (ctin2.Trim() == "")
                            ctin2 = dr1[j]["cname"].ToString();
                        // The stored period number is turned into a month name for the Original
                        // Period column. A value outside the Int16 range throws.
                        pos2 = cm.return_monthFull(Convert.ToInt16(dr1[j]["Period"].ToString()));
                        // Only the first match prints the serial number and current-period
                        // details. For example, a number found in two earlier periods gives two
                        // rows: the first shows serial 1 and the current details, and the second
                        // leaves the five left cells blank. isno ends at 2.
                        if (j == 0)
                        {
                            rtfFunc.PrintInTable(ref mrtf, "\\C", isno.ToString(), "\\C", dr[0]["inum"].ToString(), "\\L", d1, "\\L", ctin1, "\\L", dr[0]["nature"].ToString(), "\\L", pos2, "\\L", d2, "\\L", ctin2, "\\L", dr1[j]["nature"].ToString());
                            isno++;
                        }
                        else
                            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\C", "", "\\L", "", "\\L", "","\\L", "", "\\L", pos2, "\\L", d2, "\\L", ctin2, "\\L", dr1[j]["nature"].ToString());
                    }
                }
            }
            // Closes the nine-column invoice table before the optional notes section begins.
            mrtf.EndTable();

            // The notes section, including its title, appears only when table 5 has at least one
            // note number.
            if (dt5.Rows.Count > 0)
            {
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                titletext = "Note number of following debit/credit notes already used in preceding months:";
                fontsize = "12"; fontbold = true;
                mrtf.FontBold(ref fontbold);
                mrtf.FontSize(ref fontsize, ref fb);
                mrtf.TypeText(ref titletext);
                mrtf.EndTable();
                mrtf.NewParaGraph();
                mrtf.NewParaGraph();
                fontsize = "9";
                mrtf.FontSize(ref fontsize, ref fb);
                // Resets the borders and line-removal arrays again, because the table setup reads
                // whatever values these shared fields currently hold.
                LeftBorder = RightBorder = TopBorder = BottomBorder = true;
                rtfFunc.DefineArray(ref LeftLineRemove, 0);
                rtfFunc.DefineArray(ref RightLineRemove, 0);
                rtfFunc.DefineArray(ref TopLineDisplay, 0);
                rtfFunc.DefineArray(ref colwidth, cm.DArrwid(500, 5200, 5100));
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                // This header names only preceding periods, whereas the invoice header names
                // preceding / current.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "\\B", "Current Period Detail", "\\C", "\\B", "Preceding Period Detail");
                mrtf.EndTable();

                rtfFunc.DefineArray(ref colwidth, cm.DArrwid(500, 1000, 1200, 2000, 1000, 1000, 1100, 2000, 1000));
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                rtfFunc.PrintInTable(ref mrtf, "\\C", "sno", "\\C", "Note" + Environment.NewLine + " No.", "\\C", "Note" + Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Note" + Environment.NewLine + "Nature", "\\C", "Original" + Environment.NewLine + "Period", "\\C", "Note" + Environment.NewLine + " Date", "\\C", "GSTIN/Name", "\\C", "Note" + Environment.NewLine + "Nature");
                // Resets the loop state so note serial numbers restart at 1 and no invoice values
                // carry over.
                i = j = 0; isno = 1; dr = null; dr1 = null;
                d1 = d2 = ctin1 = ctin2 = pos1 = pos2 = "";
                for (i = 0; i < dt5.Rows.Count; i++)
                {
                    // Mirrors the invoice lookup using the note columns: nt_num as the key, nt_dt
                    // for the date and cgstin for the GSTIN. dt4 holds current notes, and dt6
                    // holds earlier occurrences sorted by period.
                    dr = dt4.Select("nt_num='" + dt5.Rows[i]["nt_num"].ToString() + "'", "");
                    dr1 = dt6.Select("nt_num='" + dt5.Rows[i]["nt_num"].ToString() + "'", "period");
                    // As with invoices, a note number without a current record in dt4 produces no
                    // rows.
                    if (dr.Length > 0)
                    {
                        d1 = Convert.ToDateTime(dr[0]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                        ctin1 = dr[0]["cgstin"].ToString();
                        if (ctin1.Trim() == "")
                            ctin1 = dr[0]["cname"].ToString();
                        // Each earlier occurrence of the note adds one row, with a fallback to
                        // cname when cgstin is blank.
                        for (j = 0; j < dr1.Length; j++)
                        {
                            d2 = Convert.ToDateTime(dr1[j]["nt_dt"].ToString()).ToString("dd/MM/yyyy");
                            ctin2 = dr1[j]["cgstin"].ToString();
                            if (ctin2.Trim() == "")
                                ctin2 = dr1[j]["cname"].ToString();
                            pos2 = cm.return_monthFull(Convert.ToInt16(dr1[j]["Period"].ToString()));
                            if (j == 0)
                            {
                                // The rsn column fills both Nature cells, for the current note and
                                // for the earlier one.
                                rtfFunc.PrintInTable(ref mrtf, "\\C", isno.ToString(), "\\C", dr[0]["nt_num"].ToString(), "\\L", d1, "\\L", ctin1, "\\L", dr[0]["rsn"].ToString(), "\\L", pos2, "\\L", d2, "\\L", ctin2, "\\L", dr1[j]["rsn"].ToString());
                                isno++;
                            }
                            else
                                rtfFunc.PrintInTable(ref mrtf, "\\C", "", "\\C", "", "\\L", "", "\\L", "", "\\L", "", "\\L", pos2, "\\L", d2, "\\L", ctin2, "\\L", dr1[j]["rsn"].ToString());
                        }
                    }
                }
                // Ends the notes table and adds two blank paragraphs after it.
                mrtf.EndTable();
                mrtf.NewParaGraph();            
                mrtf.NewParaGraph();
            }
        }
    }
}
