/*
 * Builds the tax mismatch report as RTF from the first table of the DataSet passed to the
 * constructor, listing each row with its own and its Tally tax figure. PrintRTF sets the page
 * layout and calls printHeader twice. Those calls place the company name, title, page number and
 * ten column headings in both the first-page and the later-page header and footer. It then adds a
 * matching ten-column body table with one row per data row plus a totals row. Many fields are
 * shared between printHeader and the body, so the body table inherits the alignment and borders
 * printHeader leaves set.
 */
using System;
using RTFDoc;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia;
using System.IO;

namespace GstReporting
{
    public class Report_TaxMitchMatch
    {
        string ClintID;
        int AssYear;
        int Period;

        System.Data.DataSet dsVat = new DataSet();
        string _cmpname = "";
        short[] colwidth = new short[0];
        short[] LeftLineRemove = new short[0];
        short[] RightLineRemove = new short[0];
        short[] TopLineDisplay = new short[0];
        short[] BottomLineDisplay = new Int16[0];
        short[] MergeCols1 = new short[0];
        short[] MergeCols2 = new short[0];
        short[] RemoveTopBorder = new short[0];
        string fontsize = "";
        string LeftMargin = ".5";
        string RightMargin = ".5";
        string TopMargin = ".5";
        string BotMargin = ".5";

        bool FirstPage = true;
        short samefontforwhole = 16;
        string FontSize = "12";
        bool FontBold = true;
        short ColumnHeight = 100;
        string TableAlignment = "L";
        string ColDataAlignment = "C";
        bool KeepRowtogether = true;
        string MergeValue = "";
        string CellAlignment = "";
        string strShowShadow = "";
        byte DosFont = 13;

        RTFDoc.RTF mrtf;
        bool fontbold;
        private bool italic;
        byte fb;
        private bool uLine;
        private bool line;
        short pageorientation;
        bool col136printer;
        byte shirnk;
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        short MergeRowNo;
        short CellLeftMargin;
        short CellRightMargin;
        short CellTopMargin;
        short CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        bool FontRotateOnMergeRow;
        string TypeText;
        string TypeTableText;
        string[] Arr;
        bool FontUnderline;

        public Report_TaxMitchMatch(DataSet ds, int year, string period)
        {
            dsVat = ds;
            iyear = year;
            sPeriod = period;
        }

        RTFFunctions rtfFunc = new RTFFunctions();
        int iyear;
        string sPeriod;
        /// <summary>
        /// With fpage true it writes the regular footer and header, and with false the first-page
        /// variants; both get the same content. The header holds the bold 11-point company name,
        /// the title, and a one-row table of column headings built from the same widths as the body
        /// table.
        /// </summary>
        private void printHeader(RTFDoc.RTF mrtf, bool fpage, string Title)
        {
            bool fontbold1 = true;
            if (fpage)
            {
                mrtf.FooterStart();
            }
            else
            {
                mrtf.FooterFirstPageStart();
            }

            mrtf.AddPageNo();
            mrtf.FooterEnd();
            if (fpage)
            {
                mrtf.HeaderStart();
            }
            else
            {
                mrtf.HeaderFirstPageStart();
            }


            mrtf.Alignment("C");
            mrtf.FontBold(ref fontbold1);
            TypeText = this._cmpname;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            TypeText = Title;

            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // These assignments persist in the fields, and the body table in PrintRTF relies on
            // them for centred alignment and full borders.
            TableAlignment = "C";
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            this.rtfFunc.DefineArray(ref this.colwidth, new clspcommon().DArrwid(600, 4000, 1200, 1500, 1400, 1200, 1500, 1500, 1400, 1400));
            mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove, ref this.TopLineDisplay, ref this.MergeCols1, ref this.MergeCols2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            rtfFunc.PrintInTable11(ref mrtf,  "\\C", "S.No.", "\\C", "Party Name", "\\C", "Voucher Type", "\\C", "Voucher No", "\\C", "Date", "\\C", "Value", "\\C", "State", "\\C", "Pos", "\\C", "TAX (As Per BrineVik)", "\\C", "TAX (As Per Tally");
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// Returns the finished document text. mrtf is replaced by a new instance here, so the
        /// caller's object is not written to.
        /// </summary>
        public string PrintRTF(RTFDoc.RTF mrtf, string cmpname)
        {
            string filepath = "";

            _cmpname = cmpname;
            // A GUID in N format, 32 hex digits with no hyphens, makes the file name unique per
            // call. The name is relative, so Exists and Delete resolve it against the process
            // working directory.
            filepath = "MitchMatch_" + Guid.NewGuid().ToString("N") + ".rtf";
            fontbold = false;

            if (System.IO.File.Exists(filepath))
                System.IO.File.Delete(filepath);

            mrtf = new RTFDoc.RTF();
            mrtf.Add(ref filepath);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";

            pageorientation = 1;
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            string ptitle = "Mismatch in Tax Details ( As per BrineVik & Tally )";

            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            string fontname = "arial";
            mrtf.FontName(ref fontname);

            mrtf.Alignment("C");
            this.printHeader(mrtf, true, ptitle);

            this.printHeader(mrtf, false,ptitle);

            // fontbold was set false above, so this turns off the bold left by the header for the
            // body rows.
            mrtf.FontBold(ref fontbold);
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);

            // An empty filter and an empty sort return all rows in the table's order.
            DataRow[] dr = dsVat.Tables[0].Select("", "");
            int i = 0;

            this.rtfFunc.DefineArray(ref this.colwidth,new clspcommon().DArrwid( 600, 4000, 1200, 1500, 1400, 1200, 1500, 1500, 1400, 1400));
            mrtf.AddTable(ref this.colwidth, ref this.LeftLineRemove, ref this.RightLineRemove,ref  this.TopLineDisplay,ref  this.MergeCols1, ref this.MergeCols2,ref  this.TopBorder,ref  this.BottomBorder, ref this.LeftBorder,ref  this.RightBorder,ref  this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether,this.inncol,ref  this.MergeValue,ref  this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

            string vdate = "";
            decimal d1, ttot1;

            d1 = ttot1 = 0;

            for (int j = 0; j < dr.Length; j++)
            {
                i++;
                // Blank dates stay blank. Others are parsed with the current culture and
                // reformatted as dd/MM/yyyy.
                vdate = dr[j]["date"].ToString();
                if (vdate.Trim() != "")
                {
                    vdate = Convert.ToDateTime(vdate).ToString("dd/MM/yyyy");
                }

                rtfFunc.PrintInTable11(ref mrtf,  "\\R", i.ToString(), "\\L", dr[j]["PARTYLEDGERNAME"].ToString(), "\\L", dr[j]["VOUCHERTYPENAME"].ToString(), "\\L", dr[j]["VOUCHERNUMBER"].ToString(), "\\L", vdate, "\\R", dr[j]["VAL"].ToString(), "\\L", dr[j]["STATENAME"].ToString(), "\\L", dr[j]["POS"].ToString(), "\\R", dr[j]["TAX"].ToString(), "\\R", dr[j]["TAX_Tally"].ToString());
                mrtf.MoveNextRow();

                // Blank TAX and TAX_Tally values are left out of the totals. A non-numeric value
                // makes Convert.ToDecimal throw and stops the report.
                if (dr[j]["TAX"].ToString().Trim() != "")
                    d1 += Convert.ToDecimal(dr[j]["TAX"].ToString());
                if (dr[j]["TAX_Tally"].ToString().Trim() != "")
                    ttot1 += Convert.ToDecimal(dr[j]["TAX_Tally"].ToString());
            }


            // Seven empty cells, then Total under the Pos column and the two tax totals in the
            // last two columns.
            rtfFunc.PrintInTable11(ref mrtf, "\\R", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\R", "", "\\L", "", "\\B", "\\R", "Total", "\\B", "\\R", d1.ToString(), "\\B", "\\R", ttot1.ToString());
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // The document is closed through the clspcommon helper, and its result is returned.
            return new clspcommon().CloseRTFweb(ref mrtf);
        }
    }
}
