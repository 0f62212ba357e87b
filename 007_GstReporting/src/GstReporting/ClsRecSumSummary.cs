/*
 * Builds GST ledger-detail reports from a DataSet given to the constructor, either as RTF through
 * an RTFDoc.RTF writer or as NativeExcel worksheets. Every output method first writes a title
 * built from viewType and a period line taken from Dfrom and Dto in row 0 of Tables[1]. It then
 * picks one of two layouts by formType: exactly "7" or "8" gives a month-wise layout over fp, val,
 * iamt, camt and samt, and any other value gives an invoice layout that adds date, invoice number,
 * transaction type, nature, place of supply, taxable value and cess. PrintRTF and CreateExeclBook
 * split Tables[0] into per-party blocks whenever ctin or Cname changes, each closed by a Total
 * row, while PrintRTF2, CreateExeclBook2 and CreateExeclBook3 write one flat table with party name
 * and GSTIN as columns. The RTF methods share the instance's layout fields, and the Excel methods
 * send most cells through print_excelValueMultiplesheet, which stores numeric text as formatted
 * numbers.
 */
using System;
using RTFDoc;
using System.Data;
using System.Drawing;
using NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace GstReporting
{
    /// <summary>
    /// Holds the report DataSet and form type for one run, together with the RTF layout values that
    /// PageSettings and AddTable take by reference; one instance can produce any of the five
    /// outputs, and each call reads the same DataSet again from the start.
    /// </summary>
    public class ClsRecSumSummary
    {
        /// <summary>
        /// One helper instance serves every RTF method: DefineArray sets the layout arrays before
        /// each table and PrintInTable writes each table row from a list of markers and cell
        /// values.
        /// </summary>
        private RTFFunctions rtfFunc = new RTFFunctions();
        /// <summary>
        /// Tables[0] holds the detail rows read by every layout, row 0 of Tables[1] supplies Dfrom
        /// and Dto for the period line, and Tables[2] is read only by the invoice branch of
        /// CreateExeclBook3. The empty DataSet created here is replaced in the constructor.
        /// </summary>
        private DataSet dsVat = new DataSet();
        /// <summary>
        /// Passed by reference to FontBold and set just before each call, so its value between
        /// calls is whatever the last heading used.
        /// </summary>
        bool fontbold;
        byte fb;
        /// <summary>
        /// Widths for the next AddTable call; each table sets it again through DArrwid and
        /// DefineArray, and the number of widths equals the number of cells each following row
        /// writes, for example twelve in the invoice detail table of PrintRTF.
        /// </summary>
        private short[] colwidth = new short[] { };

        /// <summary>
        /// Set to 1 at the start of both RTF methods before PageSettings receives it by reference.
        /// </summary>
        short pageorientation;
        bool col136printer;
        private string fontsize = "";
        /// <summary>
        /// The four margins are text values of .5 handed to PageSettings by reference; a ref
        /// argument needs a variable, which is why they are fields and not literals.
        /// </summary>
        private string LeftMargin = ".5";
        private string RightMargin = ".5";
        private string TopMargin = ".5";
        private string BotMargin = ".5";
        bool FirstPage = true;
        byte shirnk;
        short samefontforwhole = 16;

        //code to add borderlines on specific side of columns
        private short[] LeftLineRemove = new short[] { };
        private short[] RightLineRemove = new short[] { };
        private short[] TopLineDisplay = new short[] { };
        private short[] BottomLineDisplay = new short[] { };
        /// <summary>
        /// Outer-border flags for AddTable; every table setup sets all four to true just before the
        /// call.
        /// </summary>
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        private short ColumnHeight = 100; //height of column : specify in thousands of an inch (specifying 1080 will create the column with 3/4 inch height)
        private short MergeRowNo;// rows to be merged together (provide any value between 0 and 9)
        private string TableAlignment = "L";  //alignment of table : provide any L,R,C,I
        private string ColDataAlignment = "C"; //alignment of columns: provide any L,R,C,J
        /// <summary>
        /// Cell padding passed to AddTable for every table; all four values start at zero.
        /// </summary>
        private short CellLeftMargin = 0;
        private short CellRightMargin = 0;
        private short CellTopMargin = 0; //adjusts the top margin between cell contents and their borders
        private short CellBottomMargin = 0;//adjusts the bottom margin between cell contents and their borders
        private bool KeepRowtogether = true;
        bool inncol;
        //code to merge columns
        private short[] MergeCols1 = new short[] { };
        private short[] MergeCols2 = new short[] { };
        private string MergeValue = ""; //gives the "N" flag for the merging rows until the printing finishes
        private byte TopBotBothBorder = 0;//removes top border for the column specified (accepts 0 or 1) the column number is specified by -->RemoveTopBorderCol
        private short[] RemoveTopBorder = new short[] { };
        private string CellAlignment = "";
        private bool FontRotateOnMergeRow;//changes the font rotation for row ascense..descense by default the flag is set to false. If false; the font will be drawn ascendingly else descendingly
        string strShowShadow = "";

        private int iyear = new int();
        /// <summary>
        /// Chooses the layout in every output method. Only the exact texts "7" and "8" select the
        /// month-wise branch; string comparison in C# is ordinal and case-sensitive, so a value
        /// such as " 7" with a space, an empty string or null falls into the invoice branch.
        /// </summary>
        string formType = "";

        /// <summary>
        /// Stores the arguments without reading the DataSet, so a missing table, row or column
        /// shows up only when an output method runs, as an IndexOutOfRangeException for a missing
        /// table or row and an ArgumentException for a missing column name.
        /// </summary>
        public ClsRecSumSummary(DataSet ds, int year, string _formType)
        {

            dsVat = ds;
            iyear = year;
            formType = _formType;

        }

        /// <summary>
        /// Writes the grouped RTF report into mrtf: page setup, a centred title and period line,
        /// then one block per party made of a bold ledger heading, a one-row Particulars strip and
        /// a detail table ending with that party's Total row. A new block starts whenever ctin or
        /// Cname differs from the previous row, so Tables[0] must arrive with each party's rows
        /// adjacent; otherwise the same party appears in several blocks, each with its own total.
        /// </summary>
        public void PrintRTF(RTFDoc.RTF mrtf, int fperiod, int tperiod, string viewType)
        {


          
         
            string tmpstring = "";
            string tmpstring2 = "";
            pageorientation = 1; //pageorientation   1 - Landscape,  0- portrait
            mrtf.Alignment("L");
            //open the rtf template file
            tmpstring = "Gstr1.rtf";
            mrtf.Add(ref tmpstring);
            // PageSettings takes every setting by reference, so all of them must be variables; the
            // landscape value set above is read here.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            //page header
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            String fonttype = "arial";
          
            // The font name is set once for the whole document and is not changed by any later
            // step of this method.
            mrtf.FontName(ref fonttype);

            // viewType is inserted as given into the title, which is written in 12-point bold
            // after the 10-point plain settings above.
            tmpstring2 = "Ledger details of " + viewType;
            fontsize = "12";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tmpstring2);

            mrtf.EndTable();
            mrtf.NewParaGraph();
            // The four leading \n characters push the period line below the title. Dfrom and Dto
            // are written through ToString, so their text depends on the column type and, for date
            // columns, on the current culture.
            tmpstring2 = "\n\n\n\n(From " + dsVat.Tables[1].Rows[0]["Dfrom"].ToString();
            tmpstring2 = tmpstring2 + " to "+ dsVat.Tables[1].Rows[0]["Dto"].ToString()+ ")";
            fontsize = "10";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tmpstring2);
            mrtf.NewParaGraph();

        
            mrtf.NewParaGraph();

            // Only DArrwid is used from this object; every width list goes through it before
            // DefineArray stores the result in colwidth.
            clspcommon objCmn = new clspcommon();
            

            string ledgerName = "";
            string ledgerGstin = "";
            // sno also acts as the block-open flag: it is 0 only before the first party and at
            // least 1 once a block has started.
            int sno = 0;
            // In the invoice layout total, txval, iamtTotal, camtTotal, samtTotal and csamt hold
            // the running sums of val, txval, iamt, camt, samt and csamt for the current party;
            // the month-wise layout instead keeps iamt in partyTotal and camt in taxValueTotal.
            decimal total, partyTotal, taxValueTotal, iamtTotal, camtTotal, samtTotal, txval, csamt;
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;

            // The two branches test opposite conditions, so exactly one of them runs on each call.
            if (formType != "7" && formType != "8")
            {
            foreach (DataRow dr in dsVat.Tables[0].Rows)
            {
                // A change in either key starts a new block. Example: rows keyed (A, X), (A, X),
                // (B, Y) give a two-row block for X and a one-row block for Y; a later row keyed
                // (A, X) again would open a third block.
                if (dr["ctin"].ToString() != ledgerGstin || ledgerName != dr["Cname"].ToString())
                {
                    // Skipped only before the first block, so for every later block this first
                    // closes the previous party's table with its Total row; the last party's total
                    // is written after the loop.
                    if (sno != 0)
                    {
                        // Twelve cells for the twelve-column detail table: Total lands in the
                        // fourth column, the transaction-type column, and the six bold sums fill
                        // columns seven to twelve.
                        rtfFunc.PrintInTable(ref mrtf, "\\C",
                       "", "\\C", "", "\\C", "", "\\C", "\\B", "Total", "\\C", "", "\\C", "",
                        "\\C", "\\B", total, "\\C", "\\B", txval, "\\C", "\\B", iamtTotal,
                        "\\C", "\\B", camtTotal, "\\C", "\\B", samtTotal, "\\C", "\\B", csamt
                        );

                        mrtf.EndTable();
                        mrtf.NewParaGraph();
                        mrtf.NewParaGraph();
                       
                    }

                    // The reset comes after the previous Total is printed and before the current
                    // row is added, so each Total covers exactly one block.
                    txval = csamt = samtTotal = camtTotal = taxValueTotal = iamtTotal = partyTotal = total = 0;

                    // Numbering restarts at 1 in every block and also makes sno non-zero so the
                    // next key change writes a closing total.
                    sno = 1;
                    mrtf.NewParaGraph();
                    mrtf.NewParaGraph();

                    // The keys are stored before printing so that the next row is compared with
                    // this block's name and GSTIN.
                    ledgerName = dr["Cname"].ToString();
                    ledgerGstin = dr["ctin"].ToString();
                    fontsize = "9";
                    // Environment.NewLine splits the heading into a name line and a GSTIN line
                    // within a single TypeText call.
                    tmpstring2 = "Ledger Name :" + ledgerName + Environment.NewLine + "GSTIN :" + ledgerGstin;
                    fontbold = true;
                    mrtf.FontBold(ref fontbold);
                    mrtf.TypeText(ref tmpstring2);

                    mrtf.EndTable();
                    mrtf.NewParaGraph();
                    // FontSize is called after the heading text, so the 9-point setting is in
                    // place for the tables that follow.
                    mrtf.FontSize(ref fontsize, ref fb);




                    // All four outer borders are switched on again for every block before the two
                    // tables are added.
                    BottomBorder = TopBorder = RightBorder = LeftBorder = true;

                    rtfFunc.DefineArray(ref LeftLineRemove, new Object[]{
                        0
                    });
                    rtfFunc.DefineArray(ref RightLineRemove, new Object[]{
                        0
                    });
                    rtfFunc.DefineArray(ref TopLineDisplay, new Object[]{
                        0
                    });
                    // Eight widths for the Particulars strip: 500, a 5500 label cell and six of
                    // 1400. Both this list and the twelve-width list below add up to 14400,
                    // because the 5500 cell spans the five 1100 columns of the detail table, so
                    // the two tables line up.
                    rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 5500, 1400, 1400, 1400, 1400, 
                       1400, 1400
                    }));
                    // Opens the strip table with the current widths and layout fields; the row
                    // below goes into it until EndTable.
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
            ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // Eight cells, all empty except the second, which holds Particulars in bold;
                    // closing the table at once keeps the strip a separate table above the detail
                    // table.
                    rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "\\B", "Particulars", "\\L", "", "\\L", "","\\L", "","\\L", "","\\L", "","\\L", "");
        
                    mrtf.EndTable();
                    

                    // Twelve widths: 500 for the serial number, five of 1100 for date, invoice
                    // number, transaction type, nature and place of supply, and six of 1400 for
                    // the six amount columns.
                    rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 1100, 1100, 1100, 1100, 1100,1400, 
                        1400, 1400, 1400, 1400, 1400
                    }));
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
            ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // Header row opening the block's detail table; the records and the closing
                    // Total row are added to this same table.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "sno", "\\C", "\\B", "Date ", "\\C", "\\B", "Invoice No ", "\\C", "\\B", "Type Of transaction", "\\C", "\\B", "Nature", 
                        "\\C", "\\B", "Place Of Supply","\\C", "\\B", "Invoice Value "+Environment.NewLine + "(Rs.)", "\\C", "\\B", "Taxable Turnover"+Environment.NewLine + "(Rs.)","\\C", "\\B", "IGST (Rs.)","\\C", "\\B", "CGST (Rs.)","\\C", "\\B", "SGST (Rs.)","\\C", "\\B", "Cess (Rs.)");

                }
                // Each amount is turned into text and then parsed with Convert.ToDecimal, so a
                // DBNull value becomes an empty string and throws FormatException, and the decimal
                // separator follows the current culture.
                total += System.Convert.ToDecimal(dr["val"].ToString());
                txval += System.Convert.ToDecimal(dr["txval"].ToString());
                iamtTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                camtTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                csamt += System.Convert.ToDecimal(dr["csamt"].ToString());

                // The raw column values are passed for display, while the totals above come from
                // the parsed decimals; every cell in the row is centred.
                rtfFunc.PrintInTable(ref mrtf,
                        "\\C",sno, "\\C",  dr["idts"], "\\C", dr["inum"], "\\C", dr["trans"], "\\C", dr["nature"],
                       "\\C", dr["pos"], "\\C", dr["val"], "\\C", dr["txval"], "\\C", dr["iamt"], "\\C", dr["camt"], "\\C", dr["samt"],
                        "\\C", dr["csamt"]
                       );
                sno++;
            }

            // Closes the last block. With an empty Tables[0] the loop never runs and this Total
            // row is still written with every sum at 0.
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                      "", "\\C", "", "\\C", "", "\\C", "\\B", "Total", "\\C", "", "\\C", "",
                       "\\C", "\\B", total, "\\C", "\\B", txval, "\\C", "\\B", iamtTotal,
                       "\\C", "\\B", camtTotal, "\\C", "\\B", samtTotal,"\\C", "\\B", csamt
                       );

            mrtf.EndTable();

            }

        // Month-wise layout: the same block logic as above over a six-column table, summing only
        // val, iamt, camt and samt.
        if (formType == "7" || formType == "8")
        {


          foreach (DataRow dr in dsVat.Tables[0].Rows)
            {
                if (dr["ctin"].ToString() != ledgerGstin || ledgerName != dr["Cname"].ToString())
                {
                    if (sno != 0)
                    {
                        // Six cells for the six-column table: Total in the second column, then the
                        // sums of val, iamt, camt and samt in bold.
                        rtfFunc.PrintInTable(ref mrtf, "\\C",
                       "", "\\C", "\\B", "Total",  "\\C", "\\B", total,
                        "\\C", "\\B", partyTotal,"\\C", "\\B", taxValueTotal, "\\C", "\\B", samtTotal
                      );

                        mrtf.EndTable();
                        mrtf.NewParaGraph();
                        mrtf.NewParaGraph();

                    }

                    // Clears the block sums before the new party's first row is added, as in the
                    // invoice branch.
                    csamt = samtTotal = camtTotal = taxValueTotal = iamtTotal = partyTotal = total = 0;

                    // Restarting at 1 also marks a block as open, so the next key change prints
                    // this block's total.
                    sno = 1;
                    mrtf.NewParaGraph();
                    mrtf.NewParaGraph();

                    ledgerName = dr["Cname"].ToString();
                    ledgerGstin = dr["ctin"].ToString();
                    fontsize = "9";
                    tmpstring2 = "Ledger Name :" + ledgerName + Environment.NewLine + "GSTIN :" + ledgerGstin;
                    fontbold = true;
                    mrtf.FontBold(ref fontbold);
                    mrtf.TypeText(ref tmpstring2);

                    mrtf.EndTable();
                    mrtf.NewParaGraph();
                    mrtf.FontSize(ref fontsize, ref fb);




                    BottomBorder = TopBorder = RightBorder = LeftBorder = true;

                    rtfFunc.DefineArray(ref LeftLineRemove, new Object[]{
                        0
                    });
                    rtfFunc.DefineArray(ref RightLineRemove, new Object[]{
                        0
                    });
                    rtfFunc.DefineArray(ref TopLineDisplay, new Object[]{
                        0
                    });
                    // Six widths, 500 then five of 2000; the detail table below uses the same
                    // list, so the strip and the table line up column for column.
                    rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 2000, 2000, 2000, 2000, 2000
                    }));
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
            ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // Six cells with Particulars in the second, matching the six widths just set.
                    rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "\\B", "Particulars", "\\L", "", "\\L", "", "\\L", "", "\\L", "");

                    mrtf.EndTable();


                    rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 2000, 2000, 2000, 2000, 2000
                    }));
                    mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
            ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
            ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    // Headers for month, amount and the three tax columns; this layout has no
                    // taxable-value or cess column.
                    rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "sno", "\\C", "\\B", "Month", "\\C", "\\B", "Amount "+Environment.NewLine + "(Rs.)",
                        "\\C", "\\B", "IGST (Rs.)", "\\C", "\\B", "CGST (Rs.)", "\\C", "\\B", "SGST (Rs.)");

                }
                total += System.Convert.ToDecimal(dr["val"].ToString());
                // partyTotal collects iamt and taxValueTotal collects camt, which feed the IGST
                // and CGST cells of the Total row.
                partyTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                taxValueTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                





                // fp is read as text. A six-character value becomes a label from its first two
                // characters, a hyphen and its last four characters, and any other length is
                // printed unchanged. Example: a value starting "04" gives "Apr-" followed by its
                // last four characters, and one starting "23" gives "Oct-Dec-" followed by them.
                string month = dr["fp"].ToString();
                if (month.Length == 6)
                {
                    // getMonthName parses the two leading characters with Convert.ToInt32, so
                    // non-digit characters there throw FormatException.
                    month = getMonthName(month.Substring(0, 2)) +"-"+ month.Substring(2, 4);
                }

                // Six centred cells per record: sequence number, month label, val, iamt, camt and
                // samt.
                rtfFunc.PrintInTable(ref mrtf,
                        "\\C", sno, "\\C",month, "\\C", dr["val"],
                           "\\C", dr["iamt"], "\\C", dr["camt"], "\\C", dr["samt"]
                       );
                sno++;
            }

            // Closing total for the last party, written even when Tables[0] has no rows.
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                     "", "\\C", "\\B", "Total", "\\C", "\\B", total,
                     "\\C", "\\B", partyTotal, "\\C", "\\B", taxValueTotal, "\\C", "\\B", samtTotal
                      );

            mrtf.EndTable();

        }



            // Both layouts end with the same two empty paragraphs after the report body.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Writes the flat RTF report: the same page setup, title and period line as PrintRTF, then
        /// one table over all of Tables[0] with party name and GSTIN as columns instead of
        /// per-party blocks. The invoice layout ends without a Total row, while the month-wise
        /// layout adds a total-tax cell to each row and a closing Total row that also holds the sum
        /// of the three tax totals.
        /// </summary>
        public void PrintRTF2(RTFDoc.RTF mrtf, int fperiod, int tperiod, string viewType)
        {
            string tmpstring = "";
            string tmpstring2 = "";
            pageorientation = 1; //pageorientation   1 - Landscape,  0- portrait
            mrtf.Alignment("L");
            //open the rtf template file
            tmpstring = "Gstr1.rtf";
            mrtf.Add(ref tmpstring);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            //page header
            mrtf.Alignment("C");
            mrtf.NewParaGraph();
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            String fonttype = "arial";

            mrtf.FontName(ref fonttype);

            tmpstring2 = "Ledger details of " + viewType;
            fontsize = "12";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tmpstring2);

            mrtf.EndTable();
            mrtf.NewParaGraph();
            tmpstring2 = "\n\n\n\n(From " + dsVat.Tables[1].Rows[0]["Dfrom"].ToString();
            tmpstring2 = tmpstring2 + " to " + dsVat.Tables[1].Rows[0]["Dto"].ToString() + ")";
            fontsize = "10";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref tmpstring2);
            mrtf.NewParaGraph();


            mrtf.NewParaGraph();

            clspcommon objCmn = new clspcommon();


            string ledgerName = "";
            string ledgerGstin = "";
            int sno = 0;
            decimal total, partyTotal, taxValueTotal, iamtTotal, camtTotal, samtTotal, txval, csamt;
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;

            if (formType != "7" && formType != "8")
            {
                // fontsize still holds "10" from the period line, so these tables are set in 10
                // point, unlike the 9 point that PrintRTF uses for its blocks.
                mrtf.FontSize(ref fontsize, ref fb);


                BottomBorder = TopBorder = RightBorder = LeftBorder = true;

                rtfFunc.DefineArray(ref LeftLineRemove, new Object[]{
                        0
                    });
                rtfFunc.DefineArray(ref RightLineRemove, new Object[]{
                        0
                    });
                rtfFunc.DefineArray(ref TopLineDisplay, new Object[]{
                        0
                    });
                // Eight widths: 500, a 7700 label cell, two of 1400 and four of 1200. Both this
                // list and the fourteen-width list below add up to 15800, because the 7700 cell
                // spans the seven 1100 columns of the detail table.
                rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 7700, 1400, 1400, 1200, 1200, 
                       1200, 1200
                    }));
                mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
        ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
        ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                // Eight cells matching the eight widths, with the bold Particulars label in the
                // second.
                rtfFunc.PrintInTable(ref mrtf, "\\L", "",
                "\\C", "\\B", "Particulars", "\\L", "", "\\L", "", "\\L", "", "\\L","","\\L","", "\\L", "");
                mrtf.EndTable();



            // Fourteen widths: 500 for the serial number, seven of 1100 for party name, GSTIN,
            // date, invoice number, transaction type, nature and place of supply, two of 1400 for
            // invoice value and taxable turnover, and four of 1200 for IGST, CGST, SGST and cess.
            // This table still lies inside the invoice branch, which closes after the EndTable
            // below.
            rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 1100, 1100, 1100, 1100, 1100, 1100, 1100, 1400, 
                        1400, 1200,1200, 1200,1200
                    }));
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
    ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
    ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // The header has fourteen cells, one for each width just set, and the records below
            // follow the same column order.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "sno", "\\C", "\\B", "Party Name", "\\C", "\\B", "GSTIN", "\\C", "\\B", "Date ", "\\C", "\\B", "Invoice No ", "\\C", "\\B", "Type Of transaction", "\\C", "\\B", "Nature",
                "\\C", "\\B", "Place Of Supply", "\\C", "\\B", "Invoice Value " + Environment.NewLine + "(Rs.)", "\\C", "\\B", "Taxable Turnover" + Environment.NewLine + "(Rs.)", "\\C", "\\B", "IGST (Rs.)", "\\C", "\\B", "CGST (Rs.)", "\\C", "\\B", "SGST (Rs.)", "\\C", "\\B", "Cess (Rs.)");



            // Numbering runs once across the whole table, starting at 1, since this layout has no
            // blocks.
            sno = 1;
            foreach (DataRow dr in dsVat.Tables[0].Rows)
            {

            
            total += System.Convert.ToDecimal(dr["val"].ToString());
            txval += System.Convert.ToDecimal(dr["txval"].ToString());
            iamtTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
            camtTotal += System.Convert.ToDecimal(dr["camt"].ToString());
            samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
            csamt += System.Convert.ToDecimal(dr["csamt"].ToString());

            // Name and GSTIN are taken from each row and printed left-aligned in their own
            // columns, while every other cell is centred.
            ledgerName = dr["Cname"].ToString();
            ledgerGstin = dr["ctin"].ToString();

                rtfFunc.PrintInTable(ref mrtf,
                        "\\C", sno, "\\L", ledgerName, "\\L", ledgerGstin, "\\C", dr["idts"], "\\C", dr["inum"], "\\C", dr["trans"], "\\C", dr["nature"],
                       "\\C", dr["pos"], "\\C", dr["val"], "\\C", dr["txval"], "\\C", dr["iamt"], "\\C", dr["camt"], "\\C", dr["samt"],
                        "\\C", dr["csamt"]
                       );
                sno++;
            }
            // Ends the detail table right after the last record.
            mrtf.EndTable();

            }


        if (formType == "7" || formType == "8")
        {
            // The sums start from zero for the single month-wise table.
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;


            sno = 1;
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


          


            mrtf.FontSize(ref fontsize, ref fb);




            BottomBorder = TopBorder = RightBorder = LeftBorder = true;

            rtfFunc.DefineArray(ref LeftLineRemove, new Object[]{
                        0
                    });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[]{
                        0
                    });
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[]{
                        0
                    });
            // Nine widths shared by the strip and the detail table: 500 for the serial number,
            // 2000 each for name and GSTIN, 1500 for month, 2000 for amount, 1500 each for the
            // three taxes and 2000 for the total tax.
            rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 2000, 2000, 1500, 2000, 1500 ,1500, 1500, 2000
                    }));
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
    ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
    ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\C", "\\B", "Particulars", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "");

            mrtf.EndTable();


            rtfFunc.DefineArray(ref colwidth, objCmn.DArrwid(new Object[]{
                       500, 2000, 2000, 1500, 2000, 1500 ,1500, 1500, 2000
                    }));
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
    ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
    ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // Adds Ledger Name, GSTIN and a Total Tax column to the month-wise headers, giving
            // nine cells.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "sno", "\\C", "\\B", "Ledger Name", "\\C", "\\B", "GSTIN", "\\C", "\\B", "Month", "\\C", "\\B", "Amount " + Environment.NewLine + "(Rs.)",
                "\\C", "\\B", "IGST (Rs.)", "\\C", "\\B", "CGST (Rs.)", "\\C", "\\B", "SGST (Rs.)", "\\C", "\\B", "Total Tax (Rs.)");




                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {
                total += System.Convert.ToDecimal(dr["val"].ToString());
                partyTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                taxValueTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());

                // The row's total tax is iamt + samt + camt, each parsed again from the row; for
                // iamt 18, camt 9 and samt 9 it is 36.
                decimal taxTotal = System.Convert.ToDecimal(dr["iamt"].ToString()) + System.Convert.ToDecimal(dr["samt"].ToString()) + System.Convert.ToDecimal(dr["camt"].ToString());

                string month = dr["fp"].ToString();
                if (month.Length == 6)
                {
                    month = getMonthName(month.Substring(0, 2)) + "-" + month.Substring(2, 4);
                }

                rtfFunc.PrintInTable(ref mrtf,
                        "\\C", sno, "\\C", dr["Cname"],"\\C", dr["ctin"], "\\C", month, "\\C", dr["val"],
                           "\\C", dr["iamt"], "\\C", dr["camt"], "\\C", dr["samt"],"\\C", taxTotal
                       );
                sno++;
            }

            // grandTotal adds the IGST, CGST and SGST sums, so it equals the sum of the Total Tax
            // column: two rows with 36 and 20 give 56 either way.
            decimal grandTotal = partyTotal + taxValueTotal + samtTotal;
            rtfFunc.PrintInTable(ref mrtf, "\\C",
                     "", "\\C", "\\B", "Total", "", "", "\\C", "\\B", total,
                     "\\C", "\\B", partyTotal, "\\C", "\\B", taxValueTotal, "\\C", "\\B", samtTotal, "\\C", "\\B", grandTotal
                      );

            mrtf.EndTable();

        }

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }
        /// <summary>
        /// Excel version of PrintRTF: adds a worksheet, writes the title to A1 and the period to
        /// A2, then walks Tables[0] in per-party blocks, each with a ledger heading row, a bordered
        /// header row, one row per record and a bold Total row. initRow holds the last row written
        /// and is advanced before each new row.
        /// </summary>
        public void CreateExeclBook(ref IWorkbook book, int sheetno, string viewType)
        {
         

            // A sheet is added, but every write goes to Worksheets[sheetno], so the index passed
            // by the caller decides which sheet receives the report.
            book.Worksheets.Add();
            
            string cell = "A1";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[cell].Value = "Ledger details of " + viewType;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            // Dfrom and Dto come from row 0 of Tables[1]; an empty Tables[1] throws
            // IndexOutOfRangeException here, before any detail row is written.
            string viewSting= "From " + dsVat.Tables[1].Rows[0]["Dfrom"].ToString() + " to " + dsVat.Tables[1].Rows[0]["Dto"].ToString();
       
            cell = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = viewSting;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
          

            // Starting at 3 and adding two before each heading puts the first party's heading on
            // row 5 and its header on row 6.
            int initRow = 3;

            string ledgerName = "";
            string ledgerGstin = "";
            int sno = 0;
            // Last column of the bordered header range: 12, columns A to L, for the invoice
            // layout, set to 6, A to F, in the month-wise branch.
            int columnLength = 12;
            decimal total, partyTotal, taxValueTotal, iamtTotal, camtTotal, samtTotal, txval, csamt;
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;

            if (formType != "7" && formType != "8")
            {
                // Widths are set through the row-1 cell of each column, A to L, once per sheet
                // before any data is written.
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(15);

                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {

                    // Same grouping rule as PrintRTF, so each party's rows must be adjacent in
                    // Tables[0].
                    if (dr["ctin"].ToString() != ledgerGstin || ledgerName != dr["Cname"].ToString())
                    {
                        if (sno != 0)
                        {

                            // The Total row goes directly under the last record. Example: heading
                            // on 5, header on 6 and records on 7 and 8 put the Total on 9, leave
                            // row 10 empty and put the next heading on 11.
                            initRow++;
                            cell = "D" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);
                            cell = "G" + initRow.ToString();
                            // With mflag 1 the sum is stored as a number with two decimals, and
                            // bold marks the whole Total row.
                            print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                            cell = "H" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, txval.ToString(), 1, true, sheetno);
                            cell = "I" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, iamtTotal.ToString(), 1, true, sheetno);
                            cell = "J" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, camtTotal.ToString(), 1, true, sheetno);
                            cell = "K" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
                            cell = "L" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, csamt.ToString(), 1, true, sheetno);
                        }


                        // Sums are cleared only after the previous block's Total has been written.
                        txval = csamt = samtTotal = camtTotal = taxValueTotal = iamtTotal = partyTotal = total = 0;

                        sno = 1;
                        initRow++;
                        initRow++;
                        ledgerName = dr["Cname"].ToString();
                        ledgerGstin = dr["ctin"].ToString();
                        // Name and GSTIN share one cell in column A, separated by
                        // Environment.NewLine.
                        string printSting = "Ledger Name :" + ledgerName + Environment.NewLine + "GSTIN :" + ledgerGstin;
                        cell = "A" + initRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, printSting, 0, true, sheetno);
                        
                        initRow++;


                        cell = "A" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "sno";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "B" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Date";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                        cell = "C" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Invoice No ";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "D" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Type Of transaction";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "E" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Nature";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "F" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Place Of Supply";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "G" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "H" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Taxable Turnover (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;



                        cell = "I" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "J" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "K" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "L" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Cess (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        // The four edge borders frame columns 1 to columnLength of the header row
                        // as one box rather than drawing lines between cells.
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                    }
                    // Parsing goes through ToString and Convert.ToDecimal, so an empty or DBNull
                    // value throws FormatException and stops the sheet part-way.
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    txval += System.Convert.ToDecimal(dr["txval"].ToString());
                    iamtTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    camtTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                    csamt += System.Convert.ToDecimal(dr["csamt"].ToString());
                    

                    // Each record moves one row down; text columns use mflag 0 and amount columns
                    // mflag 1, so only amounts become numbers.
                    initRow++;

                    cell="A"+initRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell,sno.ToString(),0, false, sheetno);
                    cell = "B" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["idts"].ToString(), 0, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["inum"].ToString(), 0, false, sheetno);
                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["trans"].ToString(), 0, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["nature"].ToString(), 0, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["pos"].ToString(), 0, false, sheetno);
                    cell = "G" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
                    cell = "H" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["txval"].ToString(), 1, false, sheetno);
                    cell = "I" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "J" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "K" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);
                    cell = "L" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["csamt"].ToString(), 1, false, sheetno);
                    
                    sno++;
                }

                // Final Total for the last block; with an empty Tables[0] it lands on row 4 with
                // every sum at 0.
                initRow++;
                cell = "D" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);
                cell = "G" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                cell = "H" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, txval.ToString(), 1, true, sheetno);
                cell = "I" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, iamtTotal.ToString(), 1, true, sheetno);
                cell = "J" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, camtTotal.ToString(), 1, true, sheetno);
                cell = "K" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
                cell = "L" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, csamt.ToString(), 1, true, sheetno);
            }
            // Month-wise blocks over columns A to F, using the same row arithmetic as the invoice
            // branch.
            if (formType == "7" || formType == "8")
            {
                columnLength = 6;

                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(25);
              
                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {

                    if (dr["ctin"].ToString() != ledgerGstin || ledgerName != dr["Cname"].ToString())
                    {
                        if (sno != 0)
                        {

                            // Total label in B, then the sums of val, iamt, camt and samt in C to
                            // F.
                            initRow++;
                            cell = "B" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);
                            cell = "C" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                            cell = "D" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, partyTotal.ToString(), 1, true, sheetno);
                            cell = "E" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, taxValueTotal.ToString(), 1, true, sheetno);
                            cell = "F" + initRow.ToString();
                            print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
                            
                        
                        }


                        csamt = samtTotal = camtTotal = taxValueTotal = iamtTotal = partyTotal = total = 0;

                        // sno starts at 1 for every block, and the two increments leave one empty
                        // row before the new heading.
                        sno = 1;
                        initRow++;
                        initRow++;
                        ledgerName = dr["Cname"].ToString();
                        ledgerGstin = dr["ctin"].ToString();
                        string printSting = "Ledger Name :" + ledgerName + Environment.NewLine + "GSTIN :" + ledgerGstin;
                        cell = "A" + initRow.ToString();
                        print_excelValueMultiplesheet(ref book, cell, printSting, 0, true, sheetno);

                        initRow++;


                        cell = "A" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "sno";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "B" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Month";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                        cell = "C" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "Amount (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "D" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                        cell = "E" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                        cell = "F" + initRow.ToString();
                        book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                        book.Worksheets[sheetno].Cells[cell].Font.Bold = true;



                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                        book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                    }
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    partyTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    taxValueTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                   


                    initRow++;

                    cell = "A" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, sno.ToString(), 0, false, sheetno);

                    // Same month labelling as the RTF layouts: only six-character fp values are
                    // converted, and others are written as they are.
                    string month = dr["fp"].ToString();
                    if (month.Length == 6)
                    {
                        month = getMonthName(month.Substring(0, 2)) + "-" + month.Substring(2, 4);
                    }

                    cell = "B" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, month, 0, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
          
                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);

                    sno++;
                }

                // Total for the last party, written even when Tables[0] is empty.
                initRow++;
                cell = "B" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);
                cell = "C" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                cell = "D" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, partyTotal.ToString(), 1, true, sheetno);
                cell = "E" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, taxValueTotal.ToString(), 1, true, sheetno);
                cell = "F" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
        
            }
        }
        /// <summary>
        /// Excel version of PrintRTF2: one flat sheet. The invoice layout puts a shaded, wrapped,
        /// frozen header on row 4 and writes records below it without a Total row; the month-wise
        /// layout puts a bordered header on row 5 and ends with a Total row that includes the
        /// overall tax sum.
        /// </summary>
        public void CreateExeclBook2(ref IWorkbook book, int sheetno, string viewType)
        {
            book.Worksheets.Add();

            string cell = "A1";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[cell].Value = "Ledger details of " + viewType;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            string viewSting = "From " + dsVat.Tables[1].Rows[0]["Dfrom"].ToString() + " to " + dsVat.Tables[1].Rows[0]["Dto"].ToString();

            cell = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = viewSting;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


            int initRow = 3;

            string ledgerName = "";
            string ledgerGstin = "";
            int sno = 0;
            // Fourteen columns, A to N, for the invoice header; the month-wise branch changes it
            // to 9.
            int columnLength = 14;
            decimal total, partyTotal, taxValueTotal, iamtTotal, camtTotal, samtTotal, txval, csamt;
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;

            if (formType != "7" && formType != "8")
            {
                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(15);


                // The header goes on row 4, directly under the period line, with no gap row in
                // this layout.
                initRow++;


                cell = "A" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "sno";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "B" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Customer name";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "C" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "GST no";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "D" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Date";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                cell = "E" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No ";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "F" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Type Of transaction";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "G" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Nature";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "H" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Place Of Supply";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "I" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "J" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Turnover (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;



                cell = "K" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "L" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "M" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "N" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Cess (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                // The RGB colour 181, 199, 231 fills columns 1 to 14 of the header row, and
                // wrapping lets the longer header texts break inside their cells.
                Color myColor = Color.FromArgb(181, 199, 231);
                book.Worksheets[sheetno].Range[initRow, 1, initRow, columnLength].WrapText = true;

                book.Worksheets[sheetno].Range[initRow, 1, initRow, columnLength].Interior.Color = myColor;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                // SplitRow takes the header's row number, 4, and FreezePanes then freezes the
                // sheet at that split so the header stays in view while scrolling.
                book.Worksheets[sheetno].SplitRow = initRow;
                book.Worksheets[sheetno].FreezePanes = true;



                // Unlike CreateExeclBook there is no grouping: every row of Tables[0] becomes one
                // sheet row, in DataSet order.
                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {
                   
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    txval += System.Convert.ToDecimal(dr["txval"].ToString());
                    iamtTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    camtTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                    csamt += System.Convert.ToDecimal(dr["csamt"].ToString());
                    ledgerName = dr["Cname"].ToString();
                    ledgerGstin = dr["ctin"].ToString();


                    // initRow and sno both advance before writing, so the first record goes on row
                    // 5 with number 1.
                    initRow++;
                    sno++;

                    cell = "A" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, sno.ToString(), 0, false, sheetno);

                    cell = "B" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, ledgerName, 0, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, ledgerGstin, 0, false, sheetno);
                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["idts"].ToString(), 0, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["inum"].ToString(), 0, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["trans"].ToString(), 0, false, sheetno);
                    cell = "G" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["nature"].ToString(), 0, false, sheetno);
                    cell = "H" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["pos"].ToString(), 0, false, sheetno);
                    cell = "I" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
                    cell = "J" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["txval"].ToString(), 1, false, sheetno);
                    cell = "K" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "L" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "M" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);
                    cell = "N" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["csamt"].ToString(), 1, false, sheetno);
                }

          
            }
            if (formType == "7" || formType == "8")
            {
                columnLength = 9;

                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(25);

                total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;


                // Here sno starts at 1 and advances after each write, while the invoice branch
                // advances it before writing; both number the first record 1.
                sno = 1;
                // Two increments put this header on row 5, leaving row 4 empty.
                initRow++;
                initRow++;


                cell = "A" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "sno";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "B" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Ledger Name";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "C" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                cell = "D" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Month";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "E" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Amount (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "F" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "G" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "H" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "I" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Total Tax  (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                // The month-wise header gets only the outer border, without the shading, wrapping
                // and frozen panes of the invoice header.
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    partyTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    taxValueTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                    // Per-row total tax, iamt + samt + camt; for 18, 9 and 9 it is 36.
                    decimal taxTotal = System.Convert.ToDecimal(dr["iamt"].ToString()) + System.Convert.ToDecimal(dr["samt"].ToString()) + System.Convert.ToDecimal(dr["camt"].ToString());


                    initRow++;

                    cell = "A" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, sno.ToString(), 0, false, sheetno);
                    cell = "B" + initRow.ToString();
                    // Name and GSTIN are sent with mflag 1, so a value that parses as a decimal is
                    // stored as a number with format #,##0.00, and any other text is stored as
                    // text.
                    print_excelValueMultiplesheet(ref book, cell, dr["Cname"].ToString(), 1, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["ctin"].ToString(), 1, false, sheetno);
                    string month = dr["fp"].ToString();
                    if (month.Length == 6)
                    {
                        month = getMonthName(month.Substring(0, 2)) + "-" + month.Substring(2, 4);
                    }

                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, month, 0, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "G" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "H" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);
                    cell = "I" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, taxTotal.ToString(), 1, false, sheetno);
                    sno++;
                }
                // The Total row goes under the last record; with an empty Tables[0] it lands on
                // row 6 with every sum at 0.
                initRow++;
                // The sum of the IGST, CGST and SGST totals, equal to the sum of column I.
                decimal grandTotal = partyTotal + taxValueTotal + samtTotal;
                cell = "B" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);

                cell = "E" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                cell = "F" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, partyTotal.ToString(), 1, true, sheetno);
                cell = "G" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, taxValueTotal.ToString(), 1, true, sheetno);
                cell = "H" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
                cell = "I" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, grandTotal.ToString(), 1, true, sheetno);
            }
        }

        /// <summary>
        /// Same as CreateExeclBook2 except that the invoice layout reads Tables[2] and adds a rate
        /// column before each of IGST, CGST, SGST and cess, taking the header to 18 columns, A to
        /// R. The month-wise layout matches CreateExeclBook2 and still reads Tables[0].
        /// </summary>
        public void CreateExeclBook3(ref IWorkbook book, int sheetno, string viewType)
        {
            book.Worksheets.Add();

            string cell = "A1";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 10;
            book.Worksheets[sheetno].Cells[cell].Value = "Ledger details of " + viewType;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
            string viewSting = "From " + dsVat.Tables[1].Rows[0]["Dfrom"].ToString() + " to " + dsVat.Tables[1].Rows[0]["Dto"].ToString();

            cell = "A2";
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[cell].Value = viewSting;
            book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


            int initRow = 3;

            string ledgerName = "";
            string ledgerGstin = "";
            int sno = 0;
            // Eighteen columns, A to R, for the invoice header; the month-wise branch changes it
            // to 9.
            int columnLength = 18;
            decimal total, partyTotal, taxValueTotal, iamtTotal, camtTotal, samtTotal, txval, csamt;
            total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;


            if (formType != "7" && formType != "8")
            {

                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(10);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(20);
                book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["M1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["N1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["O1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["P1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["Q1"].ColumnWidth = Convert.ToDouble(15);
                book.Worksheets[sheetno].Cells["R1"].ColumnWidth = Convert.ToDouble(15);


                initRow++;


                cell = "A" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "sno";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "B" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Customer name";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "C" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "GST no";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "D" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Date";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                cell = "E" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice No ";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "F" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Type Of transaction";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "G" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Nature";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "H" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Place Of Supply";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "I" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Invoice Value (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "J" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Taxable Turnover (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                // Each rate column sits directly before its amount: K and L for IGST, M and N for
                // CGST, O and P for SGST, Q and R for cess.
                cell = "K" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST Rate";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                cell = "L" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "M" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST Rate";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                cell = "N" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "O" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST Rate";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;
                cell = "P" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                cell = "Q" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Cess Rate";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "R" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Cess (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                Color myColor = Color.FromArgb(181, 199, 231);
                book.Worksheets[sheetno].Range[initRow, 1, initRow, columnLength].WrapText = true;

                book.Worksheets[sheetno].Range[initRow, 1, initRow, columnLength].Interior.Color = myColor;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].SplitRow = initRow;
                book.Worksheets[sheetno].FreezePanes = true;
               


                // Tables[2] must carry irt, crt, srt and csrt besides the fields used elsewhere; a
                // missing column name makes the DataRow indexer throw ArgumentException.
                foreach (DataRow dr in dsVat.Tables[2].Rows)
                {
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    txval += System.Convert.ToDecimal(dr["txval"].ToString());
                    iamtTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    camtTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                    csamt += System.Convert.ToDecimal(dr["csamt"].ToString());
                    ledgerName = dr["Cname"].ToString();
                    ledgerGstin = dr["ctin"].ToString();


                    initRow++;
                    sno++;

                    cell = "A" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, sno.ToString(), 0, false, sheetno);
                    cell = "B" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, ledgerName, 0, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, ledgerGstin, 0, false, sheetno);
                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["idts"].ToString(), 0, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["inum"].ToString(), 0, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["trans"].ToString(), 0, false, sheetno);
                    cell = "G" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["nature"].ToString(), 0, false, sheetno);
                    cell = "H" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["pos"].ToString(), 0, false, sheetno);
                    cell = "I" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
                    cell = "J" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["txval"].ToString(), 1, false, sheetno);
                    cell = "K" + initRow.ToString();
                    // Rates take the same mflag 1 path as amounts, so numeric rates are shown with
                    // two decimals.
                    print_excelValueMultiplesheet(ref book, cell, dr["irt"].ToString(), 1, false, sheetno);
                    cell = "L" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "M" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["crt"].ToString(), 1, false, sheetno);
                    cell = "N" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "O" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["srt"].ToString(), 1, false, sheetno);
                    cell = "P" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);
                    cell = "Q" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["csrt"].ToString(), 1, false, sheetno);
                    cell = "R" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["csamt"].ToString(), 1, false, sheetno);
                }




            }

            if (formType == "7" || formType == "8")
            {
                columnLength = 9;

                book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(5);
                book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(25);
                book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(25);

                total = partyTotal = taxValueTotal = iamtTotal = camtTotal = samtTotal = txval = csamt = 0;


                sno = 1;
                initRow++;
                initRow++;


                cell = "A" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "sno";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "B" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Ledger Name";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "C" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "GSTIN";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;


                cell = "D" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Month";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "E" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Amount (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "F" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "IGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "G" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "CGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "H" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "SGST (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                cell = "I" + initRow.ToString();
                book.Worksheets[sheetno].Cells[cell].Value = "Total Tax  (Rs.)";
                book.Worksheets[sheetno].Cells[cell].Font.Bold = true;

                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[sheetno].Cells[initRow, 1, initRow, columnLength].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;

                // Unlike the invoice branch, the month-wise branch reads Tables[0].
                foreach (DataRow dr in dsVat.Tables[0].Rows)
                {
                    total += System.Convert.ToDecimal(dr["val"].ToString());
                    partyTotal += System.Convert.ToDecimal(dr["iamt"].ToString());
                    taxValueTotal += System.Convert.ToDecimal(dr["camt"].ToString());
                    samtTotal += System.Convert.ToDecimal(dr["samt"].ToString());
                    decimal taxTotal = System.Convert.ToDecimal(dr["iamt"].ToString()) + System.Convert.ToDecimal(dr["samt"].ToString()) + System.Convert.ToDecimal(dr["camt"].ToString());


                    initRow++;

                    cell = "A" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, sno.ToString(), 0, false, sheetno);
                    cell = "B" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["Cname"].ToString(), 1, false, sheetno);
                    cell = "C" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["ctin"].ToString(), 1, false, sheetno);
                    string month = dr["fp"].ToString();
                    if (month.Length == 6)
                    {
                        month = getMonthName(month.Substring(0, 2)) + "-" + month.Substring(2, 4);
                    }

                    cell = "D" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, month, 0, false, sheetno);
                    cell = "E" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["val"].ToString(), 1, false, sheetno);
                    cell = "F" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["iamt"].ToString(), 1, false, sheetno);
                    cell = "G" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["camt"].ToString(), 1, false, sheetno);
                    cell = "H" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, dr["samt"].ToString(), 1, false, sheetno);
                    cell = "I" + initRow.ToString();
                    print_excelValueMultiplesheet(ref book, cell, taxTotal.ToString(), 1, false, sheetno);
                    sno++;
                }
                initRow++;
                decimal grandTotal = partyTotal + taxValueTotal + samtTotal;
                cell = "B" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, "Total", 0, true, sheetno);

                cell = "E" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, total.ToString(), 1, true, sheetno);
                cell = "F" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, partyTotal.ToString(), 1, true, sheetno);
                cell = "G" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, taxValueTotal.ToString(), 1, true, sheetno);
                cell = "H" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, samtTotal.ToString(), 1, true, sheetno);
                cell = "I" + initRow.ToString();
                print_excelValueMultiplesheet(ref book, cell, grandTotal.ToString(), 1, true, sheetno);

            }
        }
        /// <summary>
        /// Writes printstr into cell s of worksheet sheet. mflag 0 stores the text as given. Any
        /// other mflag skips blank or whitespace-only text, stores parsable text as a decimal with
        /// format #,##0.00, and stores other text as it is, except a lone dash, which leaves the
        /// cell empty. bold true makes the cell bold; bold false leaves the cell's earlier
        /// formatting alone.
        /// </summary>
        private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
        {
            string rptstring = printstr;
            decimal result = 0;
            if (mflag == 0)
            {
                book.Worksheets[sheet].Cells[s].Value = rptstring;
            }
            else if (rptstring.Trim() != "")
            {
                // Any exception from the conversion lands in the catch, including
                // OverflowException for values outside the decimal range, so such input is written
                // as text instead of stopping the sheet.
                try
                {
                    // Example: "1234.5" becomes the number 1234.5 and shows as 1,234.50, assuming
                    // the current culture uses a dot as decimal separator.
                    result = Convert.ToDecimal(rptstring);
                    book.Worksheets[sheet].Cells[s].Value = result;
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
                catch
                {
                    // The comparison uses the trimmed text, so " - " is also treated as a dash and
                    // cleared.
                    if (rptstring.Trim() == "-")
                    {
                        book.Worksheets[sheet].Cells[s].Value = "";
                    }
                    else
                    {
                        book.Worksheets[sheet].Cells[s].Value = rptstring;
                    }
                    // The format is also set on text cells; a number format does not change how
                    // text is shown.
                    book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                }
            }
            if (bold == true)
            {
                book.Worksheets[sheet].Cells[s].Font.Bold = true;
            }

        }
         /// <summary>
         /// Maps a two-character code to a label: 1 to 12 give month abbreviations and 21 to 24
         /// give quarter ranges starting with Apr-Jun. Any other number returns the input
         /// unchanged, so "13" stays "13". Convert.ToInt32 accepts leading zeros, so "07" gives
         /// "Jul", but it throws FormatException for non-digit text.
         /// </summary>
         private string getMonthName(string month)
        {
             string result=month;

          switch(Convert.ToInt32(month)){
        case 1:  result="Jan";  break;
        case 2:  result="Feb";  break;
        case 3:  result="Mar"; break;
        case 4:  result="Apr";  break;
        case 5:  result="May";  break;
        case 6:  result="Jun";  break;
        case 7:  result="Jul";  break;
        case 8:  result="Aug";  break;
        case 9:  result="Sep";  break;
        case 10: result="Oct"; break;
        case 11: result="Nov"; break;
        case 12: result="Dec"; break;
        case 21: result="Apr-Jun"; break;
        case 22: result="Jul-Sep"; break;
        case 23: result="Oct-Dec"; break;
        case 24: result="Jan-Mar"; break;
    }
          return result;
         }



    
    }
    

}
