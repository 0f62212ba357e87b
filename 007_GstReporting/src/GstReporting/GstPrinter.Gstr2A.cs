/*
 * Builds a GSTR-2A report as an RTF document at filepath and returns the string produced by
 * comanFunc.CloseRTFweb. The data comes from six DataSets, one for each of the B2B, B2BA, CDN,
 * CDNA, TDS and IMPG sections. print_GSTR2A first writes a centred heading. For each section it
 * then writes a caption, a bordered table with a header row, one data row per record whose src is
 * G (first from the set's first table, then from its second), and a separate one-row totals table
 * whose wide first column spans the descriptive columns. All layout values live in class members
 * that this partial class shares with GstPrinter's other code: rtfDocument, the margins, the
 * border flags, Colwidth and the font settings. Each table is defined with DefineArray and
 * AddTable and closed with EndTable before the next one starts. The B2B section is always written,
 * while each later section appears only when its filter finds rows.
 */
using System;
using System.Linq;
using RTFDoc;
using System.Data;
using System.Web;
    
using System.IO;
using System.Web.UI;


namespace GstReporting
{
    public partial class GstPrinter 
    {
   #region "GetGST2A"

      /// <summary>
      /// Writes the whole report to filepath and returns CloseRTFweb's result. sparty and fnyearcap
      /// become the second and third centred heading lines. dsDataB2B needs at least one table.
      /// dsDataB2BA, dsDataCDN and dsDataCDNA each need at least two, because their second table is
      /// read by index without a count check. dsDataTDS and dsDataIMPG may hold zero, one or two
      /// tables. Every row read below must carry the columns indexed for its section, or the
      /// DataRow indexer throws and no report is returned.
      /// </summary>
      public string print_GSTR2A(string filepath, string cmpname,DataSet dsDataB2B,DataSet dsDataB2BA,DataSet dsDataCDN,DataSet dsDataCDNA,DataSet dsDataTDS ,string sparty,string fnyearcap,DataSet dsDataIMPG )
      {
          // FontBold takes its argument by ref, and C# only allows a variable there, not a
          // literal. These two locals are the values passed every time bold is switched on or off
          // in this method.
          bool bTrue = true;  // take bool value in variable to do bold true or false
          bool bFalse = false; // take bool value in variable to do bold true or false

          // Any earlier file at the path is removed before the new document is attached to it. If
          // another process holds the file open, File.Delete throws an IOException, which leaves
          // this method before anything is written.
          if (File.Exists(filepath) == true)
          {
              File.Delete(filepath);
          }
          // rtfDocument is a class member, not a local. Every write below goes into this one
          // instance, and the same instance is handed to CloseRTFweb at the end.
          rtfDocument = new RtfDocument();
          rtfDocument.Add(ref filepath);
          // The margins are strings passed by ref, together with the orientation and the other
          // page members, to PageSettings. Only values assigned before that call take part in it,
          // so they have to be set first. FirstPage, col136printer, samefontforwhole and shirnk
          // keep whatever the class already holds.
          LeftMargin = "0.6";
          RightMargin = "0.6";
          TopMargin = "0.4";
          BotMargin = "0.4";
          pageorientation = 1;
          
          rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

          // strType labels each section caption. It starts as B2B, and each later section
          // overwrites it just before building its own caption.
          String strType = "B2B";

          FontSizeRTF = "10";
          rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          FontName = "Arial";
          rtfDocument.FontName(ref FontName);
          rtfDocument.Alignment("C");
          // Bold switched on here stays on for the title, the party line, the year line and the
          // B2B caption. It is switched off before the table, so data rows print in normal weight.
          // Header and total cells carry their own \B code in each PrintInTable11 call.
          rtfDocument.FontBold(ref bTrue);

          // TypeText also takes a ref string, so literal text is first placed in strInput. The
          // same variable is reused for every section caption further down.
          string strInput = "Get GSTR-2A Report";
          rtfDocument.TypeText(ref strInput);
          rtfDocument.NewParaGraph();
          rtfDocument.NewParaGraph();
          // sparty and fnyearcap are typed exactly as passed, each followed by its own paragraph
          // break, while alignment is still centred.
          rtfDocument.TypeText(ref sparty);
           rtfDocument.NewParaGraph();
            rtfDocument.TypeText(ref fnyearcap);
          rtfDocument.NewParaGraph();
          // Captions and tables are left-aligned at size 9 from here on. Alignment and size
          // persist in the document until they are changed again, so later sections set them again
          // before their own captions.
          rtfDocument.Alignment("L");
          FontSizeRTF = "9";
          rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          strInput = "(Uploaded by Counter Party)-" + strType;

          rtfDocument.TypeText(ref strInput);
          rtfDocument.NewParaGraph();
          rtfDocument.NewParaGraph();
          // TableAlignment and the four border flags are class members that AddTable reads by ref.
          // Setting them here, before DefineArray and AddTable, is what makes the B2B table
          // centred and fully bordered. Each later section assigns the same values again before
          // its own AddTable.
          TableAlignment = "C";
            rtfDocument.FontBold(ref bFalse);
          TopBorder = true;
          LeftBorder = true;
          RightBorder = true;
          BottomBorder = true;
          
          // Thirteen widths match the thirteen header cells below, from S.No. to RC. Worked
          // through: 500+1800+3700+1200+1000+1200 = 9400 for S.No. through Date, then six amount
          // columns of 1000 and 500 for RC, giving 15900 in all. The totals table reuses the 9400
          // figure.
          RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1800), (3700), (1200), (1000), (1200), (1000), (1000), (1000), (1000), (1000), (1000),(500)));
          // AddTable receives a long list of layout members by ref. Only the ones assigned in this
          // method are controlled here; merge, margin, shadow and the other settings take whatever
          // values they already hold in the class.
          rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
          FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            // Each argument group is one or more codes followed by the cell text. Header cells get
            // \B and \C, while data cells get a single code: \C for the serial, \L for text and \R
            // for amounts. Each call fills exactly one row, and the MoveNextRow that follows moves
            // past it. Every row printed in this method follows that pairing.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "State", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Date", "\\B", "\\C", "Invoice Value", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS","\\B","\\C","RC");
            rtfDocument.MoveNextRow();
            // These locals are declared once and shared by all sections. idt holds the formatted
            // document date, inti the running serial number, reverseChrg the RC cell, and inum and
            // idt1 the original invoice number and date used by the note sections. Each section
            // resets the ones it uses.
            string idt = "";
            Int32 inti = 0;
            string reverseChrg = "";
            string inum = "";
            string idt1 = "";

            // countersrc is a DataTable.Select filter that keeps only rows whose src column equals
            // G. Rows with any other src value never reach the report or its totals.
            string countersrc = "src='G'";

              // Tables[0] is read without a count check, so dsDataB2B must contain a table. If no
              // row matches, the B2B caption, header and a Total row of zeros are still printed,
              // because this section has no guard around it.
              DataTable dtB2B = dsDataB2B.Tables[0];
            var ary = dtB2B.Select(countersrc); 

            
            
             // Running totals for the six amount columns. They start at zero here, and every later
             // section resets them before its loops. For example, two rows with val 100.50 and 200
             // leave sum_val at 300.50, which is what the Total row prints under Invoice Value.
             decimal sum_val;

             decimal sum_txval;
             decimal sum_iamt;
             decimal sum_camt;
             decimal sum_samt;
             decimal sum_csamt;
             sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;

            // First pass over table 0's G rows. Row order follows what Select returns, because no
            // sort expression is given.
            for (int i = 0; i < ary.Length; i++)
            {
                string src = ary[i]["src"].ToString();
                // A blank idt_str stays blank. Any other value is parsed by Convert.ToDateTime
                // under the current culture and rewritten as day/month/year. Text that cannot be
                // parsed throws a FormatException, which ends the report.
                idt = ary[i]["idt_str"].ToString();
                if (idt.Trim() != "")
                {
                    idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                }

               
                string cfs ="" ;
                if (dtB2B.Columns.Contains("cfs"))
                    cfs = ary[i]["cfs"].ToString();
                string lastflag = "";
                if (dtB2B.Columns.Contains("lastflag"))
                   lastflag = ary[i]["lastflag"].ToString();
                // The RC cell is filled from getReverseChrg applied to the rchrg text, but only
                // when the first table has an rchrg column; otherwise the cell is blank.
                if (dtB2B.Columns.Contains("rchrg"))
                    reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                else
                    reverseChrg = "";
                // inti is the printed S.No. It is not reset between table 0 and table 1, so
                // numbering runs on across both.
                inti = inti + 1;

                

                // Each amount's text is converted through CDec before being added. The cells
                // themselves print the row's raw text, while the Total row prints the decimal sum
                // through ToString, so the two can differ in formatting.
                sum_val = sum_val+CDec(ary[i]["val"].ToString());
                sum_txval = sum_txval+CDec(ary[i]["txval"].ToString());
                sum_iamt = sum_iamt+CDec(ary[i]["iamt"].ToString());
                sum_camt = sum_camt+CDec(ary[i]["camt"].ToString());
                sum_samt = sum_samt+CDec(ary[i]["samt"].ToString());
                sum_csamt=sum_csamt+CDec(ary[i]["csamt"].ToString());

                // The cell order follows the header: ctin, CName, pos, inum, the formatted date,
                // val, txval, iamt, camt, samt, csamt, then the reverse-charge text.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["pos"].ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\R", ary[i]["val"].ToString(), "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", reverseChrg);
                
                rtfDocument.MoveNextRow();
            }

            // drRow holds the set's second DataTable when there is one. Its rows continue in the
            // same table, directly after table 0's rows.
            DataTable drRow = null;
            // The count check makes the second table optional for B2B, unlike B2BA, CDN and CDNA,
            // which index Tables[1] directly.
            if (dsDataB2B.Tables.Count > 1)
            {
                drRow = dsDataB2B.Tables[1];
                ary = drRow.Select(countersrc);
                idt = "";
                
                for (int i = 0; i < ary.Length; i++)
                {
                    string src = ary[i]["src"].ToString();
                    idt = ary[i]["idt_str"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }


                    // Column presence is tested on dtB2B, the first table, while the values are
                    // read from the second table's rows. The second table must therefore carry
                    // each of these columns that the first one has, or the indexer throws
                    // ArgumentException.
                    string cfs = "";
                    if (dtB2B.Columns.Contains("cfs"))
                        cfs = ary[i]["cfs"].ToString();
                    string lastflag = "";
                    if (dtB2B.Columns.Contains("lastflag"))
                        lastflag = ary[i]["lastflag"].ToString();
                    
                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                        reverseChrg = "";
                    // Numbering continues from the first pass. If table 0 gave three G rows, the
                    // first row here is S.No. 4, and the totals cover all rows from both tables.
                    inti = inti + 1;


                    
                    sum_val         =   sum_val+CDec(ary[i]["val"].ToString());
                    sum_txval     =   sum_txval+CDec(ary[i]["txval"].ToString());
                    sum_iamt        =   sum_iamt+CDec(ary[i]["iamt"].ToString());
                    sum_camt      =   sum_camt+CDec(ary[i]["camt"].ToString());
                    sum_samt       =  sum_samt+CDec(ary[i]["samt"].ToString());
                    sum_csamt      =  sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["pos"].ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\R", ary[i]["val"].ToString(), "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\C", reverseChrg);

                    rtfDocument.MoveNextRow();
                }
            }
            // The data table is closed before the totals row so that the totals can use their own
            // column layout.
            rtfDocument.EndTable();

            // Eight widths for the totals table. 9400 equals the first six data columns, S.No.
            // through Date, so each of the six sums lines up under Invoice Value, Taxable Value,
            // IGST, CGST, SGST and CESS. The final 500 sits under RC, and the whole row is 15900
            // wide like the data table.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((9400), (1000), (1000), (1000), (1000), (1000), (1000),(500)));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
  
             // The row holds Total, the six sums and an empty last cell under RC. The sums print
             // with decimal.ToString under the current culture.
             RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R", sum_val.ToString(), "\\B", "\\R", sum_txval.ToString(), "\\B", "\\R", sum_iamt.ToString(), "\\R", "\\B", sum_camt.ToString(), "\\B", "\\R", sum_samt.ToString(), "\\B", "\\R", sum_csamt.ToString(), "");
            rtfDocument.MoveNextRow();


            rtfDocument.EndTable();

            // Two empty paragraphs separate this section from the next caption. B2BA, CDN and TDS
            // end the same way.
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

            
            #region " START B2BA "
             // B2BA reads both Tables[0] and Tables[1] without a count check, so dsDataB2BA must
             // contain at least two tables or an IndexOutOfRangeException is thrown.
             countersrc = "src='G'";

                   dtB2B = dsDataB2BA.Tables[0];
           drRow = dsDataB2BA.Tables[1];
                ary = dtB2B.Select(countersrc); 
               
                // The whole section is skipped, caption included, unless at least one of the two
                // tables has a G row. When it is skipped, the sums still hold the B2B values, but
                // nothing reads them before the next section resets them.
                if (ary.Length > 0 || drRow.Select(countersrc).Length > 0)
                 {
                    strType = "B2BA";

            // The caption style is reapplied because the previous table left size 9 and normal
            // weight: Arial at size 9, left-aligned, bold. CDN and CDNA use size 10 for their
            // captions instead.
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
             rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("L");
            rtfDocument.FontBold(ref bTrue);
             
            
            strInput = "(Uploaded by Counter Party)-" + strType;
            rtfDocument.TypeText(ref strInput);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            TableAlignment = "C";
            rtfDocument.FontBold(ref bFalse);
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            
            // Same thirteen widths and header as B2B, so both tables share one column layout.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1800), (3700), (1200), (1000), (1200), (1000), (1000), (1000), (1000), (1000), (1000), (500)));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "State", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Date", "\\B", "\\C", "Invoice Value", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "RC");
            rtfDocument.MoveNextRow();
            // The serial and the sums are reset so that B2BA numbering starts at 1 and its totals
            // exclude B2B amounts.
            idt = "";
            inti  = 0;
             sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;
                
                for (int i = 0; i < ary.Length; i++)
                {
                    // Rows of B2BA's first table must have an updby column. Reading it through the
                    // indexer throws ArgumentException if the column is missing.
                    string updby = ary[i]["updby"].ToString();
                    idt = ary[i]["idt_str"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                     string cfs ="" ;
                    if (dtB2B.Columns.Contains("cfs"))
                        cfs = ary[i]["cfs"].ToString();
                    string lastflag = "";
                    if (dtB2B.Columns.Contains("lastflag"))
                  lastflag = ary[i]["lastflag"].ToString();
                    if (dtB2B.Columns.Contains("rchrg"))
                      reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                    reverseChrg = "";
                    inti = inti + 1;

                      sum_val = sum_val+CDec(ary[i]["val"].ToString());
                sum_txval = sum_txval+CDec(ary[i]["txval"].ToString());
                sum_iamt = sum_iamt+CDec(ary[i]["iamt"].ToString());
                sum_camt = sum_camt+CDec(ary[i]["camt"].ToString());
                sum_samt = sum_samt+CDec(ary[i]["samt"].ToString());
                sum_csamt=sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["pos"].ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\R", ary[i]["val"].ToString(), "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\C", reverseChrg);
                    
                    rtfDocument.MoveNextRow();
                }


                    // ary is reused for the second table's G rows. drRow cannot be null here
                    // because it was taken by index at the start of the section.
                    ary = drRow.Select(countersrc);
                idt = "";
                
                for (int i = 0; i < ary.Length; i++)
                {
                    // Rows of the second table must carry a src column, which is read here through
                    // the indexer.
                    string src = ary[i]["src"].ToString();
                    idt = ary[i]["idt_str"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                     string cfs ="" ;
                    if (dtB2B.Columns.Contains("cfs"))
                        cfs = ary[i]["cfs"].ToString();
                    string lastflag = "";
                    if (dtB2B.Columns.Contains("lastflag"))
                  lastflag = ary[i]["lastflag"].ToString();
                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                    reverseChrg = "";
                    inti = inti + 1;
                    
                    sum_val = sum_val+CDec(ary[i]["val"].ToString());
                sum_txval = sum_txval+CDec(ary[i]["txval"].ToString());
                sum_iamt = sum_iamt+CDec(ary[i]["iamt"].ToString());
                sum_camt = sum_camt+CDec(ary[i]["camt"].ToString());
                sum_samt = sum_samt+CDec(ary[i]["samt"].ToString());
                sum_csamt=sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["pos"].ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\R", ary[i]["val"].ToString(), "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", reverseChrg);

                    rtfDocument.MoveNextRow();
                }
            // The data table is closed, and the totals are written with the same 9400-wide layout
            // used for B2B.
            rtfDocument.EndTable();


     RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((9400), (1000), (1000), (1000), (1000), (1000), (1000),(500)));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R",sum_val.ToString(), "\\B", "\\R", sum_txval.ToString(), "\\B","\\R",sum_iamt.ToString(), "\\R", "\\B", sum_camt.ToString(), "\\B", "\\R", sum_samt.ToString(), "\\B", "\\R", sum_csamt.ToString(), "");
            rtfDocument.MoveNextRow();

        
            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            }
            #endregion  " END B2BA "
            #region " START CDN "
            
            // CDN uses the same filter written in upper case with spaces. DataTable resolves
            // filter column names without regard to case when they are unambiguous, so this
            // selects the same src values of G.
            countersrc = "SRC = 'G'";


                // Both tables are taken by index, so dsDataCDN must contain at least two tables.
                // The guard below prints the section only if either table has a G row.
                dtB2B = dsDataCDN.Tables[0];
                drRow = dsDataCDN.Tables[1];
                
                if (dtB2B.Select(countersrc).Length > 0 || drRow.Select(countersrc).Length > 0)
                 {
                    strType = "CDN";

            // Caption style for CDN: size 10, Arial, left-aligned, bold. Size drops to 9 again
            // after AddTable for the table cells.
            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
             rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("L");
            rtfDocument.FontBold(ref bTrue);
            
            strInput = "(Uploaded by Counter Party)-" + strType;

            rtfDocument.TypeText(ref strInput);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            TableAlignment = "C";
            rtfDocument.FontBold(ref bFalse);
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            

            // Sixteen widths match the sixteen header cells from Sr to RC. Worked through:
            // 500+2000+2200+1000+1200+500 = 7400 for Sr through Note Type, plus 4000 for Value to
            // Taxable Value, plus five columns of 800 and 500 for RC, giving 15900.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2000), (2200), (1000), (1200), (500), (1000), (1000), (1000), (1000), (800),(800),(800),(800),(800),(500)));
            
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Sr", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "Note Number", "\\B", "\\C", "Date", "\\B", "\\C", "Note Type", "\\B", "\\C", "Value", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Action","\\B","\\C","RC");
            rtfDocument.MoveNextRow();
            // The serial, dates and invoice number are reset, and ary is built from the first CDN
            // table's G rows.
            inti = 0;
            idt = "";
            ary = dtB2B.Select(countersrc);
            inum = "";
            idt1 = "";
            
            
                sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;
                for (int i = 0; i < ary.Length; i++)
                {

                    // idt1 comes from the row's idt column and fills the Invoice Date cell. The
                    // note's own date comes from nt_dtstr into idt. Both follow the same
                    // blank-or-parse rule as B2B.
                    idt1 = ary[i]["idt"].ToString();
                    if (idt1.Trim() != "")
                    {
                        idt1 = Convert.ToDateTime(idt1).ToString("dd/MM/yyyy");
                    }
                    // A date that formats to this fixed placeholder value is cleared, so the
                    // Invoice Date cell prints blank instead.
                    if (idt1 == "01/01/1900")
                    {
                        idt1 = "";
                    }

                    // CDN rows must have an updby column, which is read through the indexer.
                    string updby = ary[i]["updby"].ToString();
                    
                    idt = ary[i]["nt_dtstr"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    inti = inti + 1;
                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                        reverseChrg = "";
                    // inum is cleared for each row. If the first table has an inum column, that
                    // value is used. Otherwise ont_num is used if that column exists. If neither
                    // exists, the Invoice Number cell is blank. inum takes precedence when both
                    // columns are present.
                    inum="";
                    if (dtB2B.Columns.Contains("inum"))
                        inum = ary[i]["inum"].ToString();
                    else if (dtB2B.Columns.Contains("ont_num"))
                        inum = ary[i]["ont_num"].ToString();


                    // val here is the note value printed under Value. It and the five tax and
                    // taxable amounts go into the same six sums used by the earlier sections.
                    sum_val         =   sum_val+CDec(ary[i]["val"].ToString());
                    sum_txval     =   sum_txval+CDec(ary[i]["txval"].ToString());
                    sum_iamt        =   sum_iamt+CDec(ary[i]["iamt"].ToString());
                    sum_camt      =   sum_camt+CDec(ary[i]["camt"].ToString());
                    sum_samt       =  sum_samt+CDec(ary[i]["samt"].ToString());
                    sum_csamt      =  sum_csamt+CDec(ary[i]["csamt"].ToString());

                    // Sixteen cells in header order. nt_num becomes Note Number, ntty becomes Note
                    // Type, and ActionToFile fills the Action column just before RC.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["nt_num"].ToString(), "\\L", idt, "\\L", ary[i]["ntty"].ToString(), "\\R", ary[i]["val"].ToString(), "\\L", inum, "\\L", idt1, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", ary[i]["ActionToFile"].ToString(), "\\L", reverseChrg);
                    
                    rtfDocument.MoveNextRow();
                }

                
                // The second CDN table is processed with the same rules. Its column checks still
                // look at the first table.
                ary = drRow.Select(countersrc);
                 inum = "";
             idt1 = "";
            for (int i = 0; i < ary.Length; i++)
                {

                    idt1 = ary[i]["idt"].ToString();
                    if (idt1.Trim() != "")
                    {
                        idt1 = Convert.ToDateTime(idt1).ToString("dd/MM/yyyy");
                    }
                    if (idt1 == "01/01/1900")
                    {
                        idt1 = "";
                    }

                    string updby = ary[i]["updby"].ToString();
                    
                    idt = ary[i]["nt_dtstr"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    // The serial continues from the first table's rows and is not restarted.
                    inti = inti + 1;
                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                        reverseChrg = "";
                    inum="";
                    if (dtB2B.Columns.Contains("inum"))
                        inum = ary[i]["inum"].ToString();
                    else if (dtB2B.Columns.Contains("ont_num"))
                        inum = ary[i]["ont_num"].ToString();


                    sum_val         =   sum_val+CDec(ary[i]["val"].ToString());
                    sum_txval     =   sum_txval+CDec(ary[i]["txval"].ToString());
                    sum_iamt        =   sum_iamt+CDec(ary[i]["iamt"].ToString());
                    sum_camt      =   sum_camt+CDec(ary[i]["camt"].ToString());
                    sum_samt       =  sum_samt+CDec(ary[i]["samt"].ToString());
                    sum_csamt      =  sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["nt_num"].ToString(), "\\L", idt, "\\L", ary[i]["ntty"].ToString(), "\\R", ary[i]["val"].ToString(), "\\L", inum, "\\L", idt1, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", ary[i]["ActionToFile"].ToString(), "\\L", reverseChrg);
                    
                    rtfDocument.MoveNextRow();
                }
            rtfDocument.EndTable();

            // Eleven widths for the CDN totals. 7400 spans Sr through Note Type. Then come Value,
            // Invoice Number, Invoice Date and Taxable Value at 1000 each, IGST to CESS at 800
            // each, Action at 800 and RC at 500, which again totals 15900.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((7400), (1000), (1000), (1000), (1000), (800), (800), (800), (800), (800),(500)));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
  
            // The blank cells under Invoice Number and Invoice Date keep each sum under its own
            // column. The two trailing empty strings fill the Action and RC columns.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total","\\B", "\\R",sum_val.ToString(),  "\\L", "", "\\L", "", "\\B","\\R",sum_txval.ToString(), "\\B", "\\R", sum_iamt.ToString(), "\\B", "\\R", sum_camt.ToString(), "\\B", "\\R", sum_samt.ToString(), "\\B", "\\R", sum_csamt.ToString(),"","");
            rtfDocument.MoveNextRow();


            rtfDocument.EndTable();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            
            }
            #endregion " END CDN "
            #region " START CDNA  "
            
                // CDNA repeats the CDN layout. Both of its tables are taken by index, so
                // dsDataCDNA must contain at least two tables.
                countersrc = "SRC = 'G'";
                dtB2B = dsDataCDNA.Tables[0];
                drRow = dsDataCDNA.Tables[1];
                
                if (dtB2B.Select(countersrc).Length > 0 || drRow.Select(countersrc).Length > 0)
                 {
                    strType = "CDNA";

            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
             rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("L");
            rtfDocument.FontBold(ref bTrue);
            
            strInput = "(Uploaded by Counter Party)-" + strType;
            rtfDocument.TypeText(ref strInput);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            TableAlignment = "C";
             rtfDocument.FontBold(ref bFalse);
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;


            // Same sixteen widths and header as CDN.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2000), (2200), (1000), (1200), (500), (1000), (1000), (1000), (1000), (800),(800),(800),(800),(800),(500)));
            
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "Sr", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Recipient Name", "\\B", "\\C", "Note Number", "\\B", "\\C", "Date", "\\B", "\\C", "Note Type", "\\B", "\\C", "Value", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "Action","\\B","\\C","RC");
            rtfDocument.MoveNextRow();
            inti = 0;
            idt = "";
             // These three assignments repeat the values set at the start of the section, so ary
             // is still built from CDNA's first table.
             countersrc = "SRC = 'G'";         dtB2B = dsDataCDNA.Tables[0];
                drRow = dsDataCDNA.Tables[1];
            ary = dtB2B.Select(countersrc);
             idt1 = "";
            string updby="";
             sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;
                
                for (int i = 0; i < ary.Length; i++)
                {

                    // idt1 is read from idt when the first table has that column, otherwise from
                    // ont_dt, and is left blank if neither exists. It then gets the same parsing
                    // and placeholder clearing as in CDN.
                    idt1 = "";
                    if (dtB2B.Columns.Contains("idt"))
                        idt1 = ary[i]["idt"].ToString();
                    else if (dtB2B.Columns.Contains("ont_dt"))
                        idt1 = ary[i]["ont_dt"].ToString();
                    if (idt1.Trim() != "")
                    {
                        idt1 = Convert.ToDateTime(idt1).ToString("dd/MM/yyyy");
                    }
                    if (idt1 == "01/01/1900")
                    {
                        idt1 = "";
                    }

                   updby = ary[i]["updby"].ToString();
                    
                    idt = ary[i]["nt_dtstr"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    inti = inti + 1;
                    // inum follows the same inum-then-ont_num rule as CDN.
                    inum="";
                    if (dtB2B.Columns.Contains("inum"))
                        inum = ary[i]["inum"].ToString();
                    else if (dtB2B.Columns.Contains("ont_num"))
                        inum = ary[i]["ont_num"].ToString();
                    
                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                        reverseChrg = "";

                    sum_val         =   sum_val+CDec(ary[i]["val"].ToString());
                    sum_txval     =   sum_txval+CDec(ary[i]["txval"].ToString());
                    sum_iamt        =   sum_iamt+CDec(ary[i]["iamt"].ToString());
                    sum_camt      =   sum_camt+CDec(ary[i]["camt"].ToString());
                    sum_samt       =  sum_samt+CDec(ary[i]["samt"].ToString());
                    sum_csamt      =  sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["nt_num"].ToString(), "\\L", idt, "\\L", ary[i]["ntty"].ToString(), "\\R", ary[i]["val"].ToString(), "\\L", inum, "\\L", idt1, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", ary[i]["ActionToFile"].ToString(), "\\L", reverseChrg);
                    
                    rtfDocument.MoveNextRow();
                }

                
                // The second CDNA table follows. Its column checks use the first table, and the
                // serial keeps counting.
                ary = drRow.Select(countersrc);
             idt1 = "";
            for (int i = 0; i < ary.Length; i++)
                {

                    idt1 = "";
                    if (dtB2B.Columns.Contains("idt"))
                        idt1 = ary[i]["idt"].ToString();
                    else if (dtB2B.Columns.Contains("ont_dt"))
                        idt1 = ary[i]["ont_dt"].ToString();
                    if (idt1.Trim() != "")
                    {
                        idt1 = Convert.ToDateTime(idt1).ToString("dd/MM/yyyy");
                    }
                    if (idt1 == "01/01/1900")
                    {
                        idt1 = "";
                    }

                 updby = ary[i]["updby"].ToString();
                    
                    idt = ary[i]["nt_dtstr"].ToString();
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    inti = inti + 1;
                    inum="";
                    if (dtB2B.Columns.Contains("inum"))
                        inum = ary[i]["inum"].ToString();
                    else if (dtB2B.Columns.Contains("ont_num"))
                        inum = ary[i]["ont_num"].ToString();


                    if (dtB2B.Columns.Contains("rchrg"))
                        reverseChrg = getReverseChrg(ary[i]["rchrg"].ToString());
                    else
                        reverseChrg = "";

                      sum_val         =   sum_val+CDec(ary[i]["val"].ToString());
                    sum_txval     =   sum_txval+CDec(ary[i]["txval"].ToString());
                    sum_iamt        =   sum_iamt+CDec(ary[i]["iamt"].ToString());
                    sum_camt      =   sum_camt+CDec(ary[i]["camt"].ToString());
                    sum_samt       =  sum_samt+CDec(ary[i]["samt"].ToString());
                    sum_csamt      =  sum_csamt+CDec(ary[i]["csamt"].ToString());

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["ctin"].ToString(), "\\L", ary[i]["CName"].ToString(), "\\L", ary[i]["nt_num"].ToString(), "\\L", idt, "\\L", ary[i]["ntty"].ToString(), "\\R", ary[i]["val"].ToString(), "\\L", inum, "\\L", idt1, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "\\R", ary[i]["csamt"].ToString(), "\\L", ary[i]["ActionToFile"].ToString(), "\\L", reverseChrg);
                    
                    rtfDocument.MoveNextRow();
                }
            rtfDocument.EndTable();

            // The CDNA totals use the CDN totals layout, with 7400 spanning Sr through Note Type
            // and blank cells under the invoice columns.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((7400), (1000), (1000), (1000), (1000), (800), (800), (800), (800), (800),(500)));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
  
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R",sum_val.ToString(),  "\\R", "", "\\R", "", "\\B","\\R",sum_txval.ToString(), "\\B", "\\R", sum_iamt.ToString(),"\\B", "\\R", sum_camt.ToString(),"\\B", "\\R", sum_samt.ToString(),"\\B", "\\R", sum_csamt.ToString(),"","");
            rtfDocument.MoveNextRow();
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();

            rtfDocument.EndTable();
            }
            #endregion " END CDNA "

            #region
            // dtB2B and drRow are cleared so that a missing TDS table leaves them null instead of
            // still pointing at CDNA's tables.
            countersrc = "src='G'";
            dtB2B = null;
            drRow = null;
            // ary is refreshed only when a first table exists. Otherwise it still holds CDNA rows,
            // which is why the guard further down checks Tables.Count again before reading ary.
            if (dsDataTDS.Tables.Count > 0)
            {
            dtB2B = dsDataTDS.Tables[0];
            ary = dtB2B.Select(countersrc);
            }

            // drRow stays null when there are fewer than two tables. The null check in the guard
            // and the empty array used for the second pass cover that case.
            if (dsDataTDS.Tables.Count > 1)
            {
            drRow = dsDataTDS.Tables[1];
            }
            if (dsDataTDS.Tables.Count > 0)
            {
            // The TDS section prints only when the first table or an existing second table has a G
            // row.
            if (ary.Length > 0 || (drRow != null && drRow.Select(countersrc).Length > 0))
            {
                strType = "TDS";

                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                FontName = "Arial";
                rtfDocument.FontName(ref FontName);
                rtfDocument.Alignment("L");
                rtfDocument.FontBold(ref bTrue);

                strInput = "(Uploaded by Counter Party)-" + strType;

                rtfDocument.TypeText(ref strInput);

                rtfDocument.NewParaGraph();
                rtfDocument.NewParaGraph();
                TableAlignment = "C";
                rtfDocument.FontBold(ref bFalse);
                TopBorder = true;
                LeftBorder = true;
                RightBorder = true;
                BottomBorder = true;
                // Eight widths match the eight header cells: 500+2000+5500 for S.No., GSTN and
                // Deductor Name, then four amount columns of 1500 and 1000 for action, giving
                // 15000.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2000), (5500), (1500), (1500), (1500), (1500), (1000)));

                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                FontSizeRTF = "9";
                rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.", "\\B", "\\C", "GSTN", "\\B", "\\C", "Deductor Name", "\\B", "\\C", "Amount", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "action");
                rtfDocument.MoveNextRow();
                idt = "";
                inti = 0;
                // The sum variables are reused with shifted meanings in this section. sum_val adds
                // amt_ded, sum_txval adds iamt, sum_iamt adds camt and sum_camt adds samt.
                // sum_samt and sum_csamt stay at zero and are not printed here.
                sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;

                // TDS rows carry no date or reverse-charge value. Each one needs the
                // gstin_deductor, deductorName, amt_ded, iamt, camt and samt columns.
                for (int i = 0; i < ary.Length; i++)
                {
                    inti = inti + 1;
                    sum_val = sum_val + CDec(ary[i]["amt_ded"].ToString());
                    sum_txval = sum_txval + CDec(ary[i]["iamt"].ToString());
                    sum_iamt = sum_iamt + CDec(ary[i]["camt"].ToString());
                    sum_camt = sum_camt + CDec(ary[i]["samt"].ToString());
                    


                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["gstin_deductor"].ToString(), "\\L", ary[i]["deductorName"].ToString(), "\\R", ary[i]["amt_ded"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "");

                    rtfDocument.MoveNextRow();
                }


                // When there is no second table, an empty array takes its place, so this loop runs
                // zero times and the totals cover the first table only.
                ary = drRow != null ? drRow.Select(countersrc) : new DataRow[0];
                idt = "";
                for (int i = 0; i < ary.Length; i++)
                {
                    inti = inti + 1;
                    sum_val = sum_val + CDec(ary[i]["amt_ded"].ToString());
                    sum_txval = sum_txval + CDec(ary[i]["iamt"].ToString());
                    sum_iamt = sum_iamt + CDec(ary[i]["camt"].ToString());
                    sum_camt = sum_camt + CDec(ary[i]["samt"].ToString());
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["gstin_deductor"].ToString(), "\\L", ary[i]["deductorName"].ToString(), "\\R", ary[i]["amt_ded"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", ary[i]["camt"].ToString(), "\\R", ary[i]["samt"].ToString(), "");

                    rtfDocument.MoveNextRow();
                }
                rtfDocument.EndTable();

                // Six widths for the TDS totals. 8000 equals 500+2000+5500, so the four sums fall
                // under Amount, IGST, CGST and SGST. For example, deductions of 1000 and 500 print
                // 1500 under Amount.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((8000), (1500), (1500), (1500), (1500), (1000)));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R", sum_val.ToString(), "\\B", "\\R", sum_txval.ToString(), "\\B", "\\R", sum_iamt.ToString(), "\\R", "\\B", sum_camt.ToString(), "");
                rtfDocument.MoveNextRow();

                rtfDocument.EndTable();
            }
            }
            #endregion


            #region
            // IMPG uses the same guard pattern as TDS. If dsDataIMPG has no tables, ary still
            // holds TDS rows, and the second count check stops them from being used.
            countersrc = "src='G'";
            dtB2B = null;
            drRow = null;
            if (dsDataIMPG.Tables.Count > 0)
            {
                dtB2B = dsDataIMPG.Tables[0];
                ary = dtB2B.Select(countersrc);
            }

            if (dsDataIMPG.Tables.Count > 1)
            {
                drRow = dsDataIMPG.Tables[1];
            }
            if (dsDataIMPG.Tables.Count > 0)
            {
                if (ary.Length > 0 || (drRow != null && drRow.Select(countersrc).Length > 0))
                {
                    strType = "IMPG";

                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
                    FontName = "Arial";
                    rtfDocument.FontName(ref FontName);
                    rtfDocument.Alignment("L");
                    rtfDocument.FontBold(ref bTrue);

                    strInput = "(Uploaded by Counter Party)-" + strType;

                    rtfDocument.TypeText(ref strInput);

                    rtfDocument.NewParaGraph();
                    rtfDocument.NewParaGraph();
                    TableAlignment = "C";
                    rtfDocument.FontBold(ref bFalse);
                    TopBorder = true;
                    LeftBorder = true;
                    RightBorder = true;
                    BottomBorder = true;
                    // Eleven widths match the eleven header cells: 500 for S.No., nine columns of
                    // 1500 and 1000 for ActionToFile, giving 15000.
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1500), (1500), (1500), (1500), (1500), (1500), (1500), (1500), (1500), (1000)));

                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
                    FontSizeRTF = "9";
                    rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);


                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", "S.No.", "\\B", "\\C", "Invoice Number", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Port Code", "\\B", "\\C", "Value", "\\B", "\\C", "Shipping Bill Number", "\\B", "\\C", "Shipping Bill Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "Cess", "\\B", "\\C", "ActionToFile");
                    rtfDocument.MoveNextRow();

                    idt = "";
                    inti = 0;
                    sum_val = sum_txval = sum_iamt = sum_camt = sum_samt = sum_csamt = 0;
                    // portCode and shippingBillDate are shared across rows and reset for each one,
                    // so no value carries over from the previous row.
                    var portCode = "";
                    string shippingBillDate = "";
                    for (int i = 0; i < ary.Length; i++)
                    {

                        string ss = ary[i]["src"].ToString();
                        idt = ary[i]["idt_str"].ToString();
                        if (idt.Trim() != "")
                        {
                            idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                        }

                        // sbdt_str gets the same blank-or-parse rule as idt_str and fills the
                        // Shipping Bill Date cell.
                        shippingBillDate = ary[i]["sbdt_str"].ToString();
                        if (shippingBillDate.Trim() != "")
                        {
                            shippingBillDate = Convert.ToDateTime(shippingBillDate).ToString("dd/MM/yyyy");
                        }

                        // The rows were already selected with src equal to G, so this test holds
                        // for each of them, and every printed row gets the next number.
                        if (ary[i]["src"].ToString().ToUpper().Trim() != "S")
                        {
                            inti = inti + 1;
                        }
                        // portCode stays blank unless the first IMPG table has a portcd column.
                        // That same check decides it for the second table's rows.
                        portCode = "";
                        if (dtB2B.Columns.Contains("portcd"))
                        {
                            portCode = ary[i]["portcd"].ToString();
                        }


                        // Only val, txval and iamt are summed. sum_camt stays at the zero set by
                        // the reset, and the totals row prints it in its last sum position.
                        sum_val = sum_val + CDec(ary[i]["val"].ToString());
                        sum_txval = sum_txval + CDec(ary[i]["txval"].ToString());
                        sum_iamt = sum_iamt + CDec(ary[i]["iamt"].ToString());


                        // The Cess cell is always printed blank, and ActionToFile fills the last
                        // column.
                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\L", portCode, "\\R", ary[i]["val"].ToString(), "\\L", ary[i]["sbnum"].ToString(), "\\L", shippingBillDate, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", "", "\\L", ary[i]["ActionToFile"].ToString());

                        rtfDocument.MoveNextRow();
                    }


                    // As in TDS, an empty array replaces a missing second table, so the loop
                    // simply does not run.
                    ary = drRow != null ? drRow.Select(countersrc) : new DataRow[0];
                    idt = "";
                    portCode = "";
                    shippingBillDate = "";
                    for (int i = 0; i < ary.Length; i++)
                    {

                        string ss = ary[i]["src"].ToString();
                        idt = ary[i]["idt_str"].ToString();
                        if (idt.Trim() != "")
                        {
                            idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                        }

                        shippingBillDate = ary[i]["sbdt_str"].ToString();
                        if (shippingBillDate.Trim() != "")
                        {
                            shippingBillDate = Convert.ToDateTime(shippingBillDate).ToString("dd/MM/yyyy");
                        }

                        if (ary[i]["src"].ToString().ToUpper().Trim() != "S")
                        {
                            inti = inti + 1;
                        }
                        portCode = "";
                        if (dtB2B.Columns.Contains("portcd"))
                        {
                            portCode = ary[i]["portcd"].ToString();
                        }


                        sum_val = sum_val + CDec(ary[i]["val"].ToString());
                        sum_txval = sum_txval + CDec(ary[i]["txval"].ToString());
                        sum_iamt = sum_iamt + CDec(ary[i]["iamt"].ToString());


                        RTFFunc.PrintInTable11(ref rtfDocument, "\\C", inti.ToString(), "\\L", ary[i]["inum"].ToString(), "\\L", idt, "\\L", portCode, "\\R", ary[i]["val"].ToString(), "\\L", ary[i]["sbnum"].ToString(), "\\L", shippingBillDate, "\\R", ary[i]["txval"].ToString(), "\\R", ary[i]["iamt"].ToString(), "\\R", "", "\\L", ary[i]["ActionToFile"].ToString());

                        rtfDocument.MoveNextRow();
                    }
                    rtfDocument.EndTable();

                    // Eight widths for the IMPG totals. 5000 equals 500 plus three columns of
                    // 1500, spanning S.No. through Port Code, so sum_val lands under Value.
                    RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((5000), (1500), (1500), (1500), (1500), (1500), (1500), (1000)));
                    rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\R", "Total", "\\B", "\\R", sum_val.ToString(), "", "", "\\B", "\\R", sum_txval.ToString(), "\\B", "\\R", sum_iamt.ToString(), "\\R", "\\B", sum_camt.ToString(), "");
                    rtfDocument.MoveNextRow();
                    rtfDocument.EndTable();
                }

            }
            #endregion

            // The document built above, and still held in the rtfDocument member, is passed by ref
            // to CloseRTFweb. Its return value is the string this method returns.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        
      }
      #endregion

    }
}
