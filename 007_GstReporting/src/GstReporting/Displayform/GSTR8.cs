/*
 * Builds a statement form as an RTF document: a header with year and month boxes and
 * identification data taken from the "Info" table, then numbered sections 3 to 9, of which only
 * sections 3 and 4 list rows from the "tcs" and "tcsa" tables. PrintRTF writes the title block,
 * the year and month boxes, the GSTIN and the names, and calls PrintPt for the numbered sections.
 * It then finishes with the verification and signature block. Every table follows the same
 * sequence: assign the static Displaycomman fields (font, border flags, column arrays), call
 * AddTable with them by reference, write rows with PrintInTable, then EndTable. Because those
 * fields are static and shared, each table inherits whatever the previous one left unchanged, so
 * the order of assignments and calls decides the layout.
 */
namespace GstReporting.Displayform 
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using NativeExcel; 

    /// <summary>
    /// Has only static methods and reaches the inherited layout state through the Displaycomman
    /// name. Since those fields are static, the state is shared process-wide rather than held per
    /// instance, and it persists between calls.
    /// </summary>
    public class GSTR8 : Displaycomman
    {
        /// <summary>
        /// Appends the whole form to mrtf and returns nothing; saving or showing the document is up
        /// to the caller. ds must contain an "Info" table with at least one row, and PrintPt reads
        /// "tcs" and "tcsa" from it. period must be numeric text. fyear and period only decide what
        /// goes in the Year and Month boxes: PrintPt receives them but does not read them.
        /// </summary>
        public static void PrintRTF(RTFDoc.RTF mrtf, DataSet ds, int fyear, string period)
        {
           
            
            // TypeText takes its argument by ref, so each literal is first stored in this one
            // reusable variable rather than passed directly.
            string strCols = "";
            // Assigned before PageSettings reads it by reference. The margins, first-page, printer
            // and font flags passed with it are used exactly as Displaycomman holds them at that
            // moment.
            Displaycomman.pageorientation = 1;

            mrtf.Alignment("L");
            // Add also takes its argument by ref, so the template name needs a local variable. It
            // is called before PageSettings and before any text is typed.
            String templatefilename = "GSTR8.rtf";
            mrtf.Add(ref templatefilename);
            mrtf.PageSettings(ref Displaycomman.pageorientation, ref Displaycomman.LeftMargin, ref Displaycomman.RightMargin, ref Displaycomman.TopMargin, ref Displaycomman.BotMargin, ref Displaycomman.FirstPage, ref Displaycomman.col136printer, ref Displaycomman.samefontforwhole, ref Displaycomman.shirnk);

            // The title block is centred. Every font change follows the same pattern: assign
            // fontsize or fontbold in Displaycomman, then pass that field to FontSize or FontBold,
            // because those calls take the shared fields by reference rather than literals.
            mrtf.Alignment("C");
            // An empty 10 pt paragraph opens the title block, ahead of the form name.
            mrtf.NewParaGraph();
            Displaycomman.fontsize = "10";
            Displaycomman.fontbold = false;
            mrtf.FontBold(ref Displaycomman.fontbold);
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.NewParaGraph();
            // The form name is the largest text in the document, at 16 pt bold.
            strCols = "Form GSTR-8";
            Displaycomman.fontsize = "16";
            Displaycomman.fontbold = true;
            mrtf.FontBold(ref Displaycomman.fontbold);
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.TypeText(ref strCols);
            mrtf.NewParaGraph();
            // The rule reference goes beneath the form name at 11 pt, with bold switched off
            // again.
            strCols = "[See Rule 67(1)]";
            Displaycomman.fontsize = "11";
            Displaycomman.fontbold = false;
            mrtf.FontBold(ref Displaycomman.fontbold);
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.TypeText(ref strCols);
            mrtf.NewParaGraph();

            // A blank paragraph separates the rule line from the statement heading, which is set
            // at 16 pt.
            mrtf.NewParaGraph();
            Displaycomman.fontsize = "16";
            Displaycomman.fontbold = true;
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            strCols = "Statement for tax collection at source";
            mrtf.TypeText(ref strCols);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // From here the header is left-aligned at 10 pt regular. Both FontSize and FontBold
            // are sent again so the tables start from settled values.
            mrtf.Alignment("L");
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "10";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);

            // Periods of 3 or less, and period 24, are shown under the following year, so fyear is
            // advanced before its digits are taken. For example fyear 2017 with period "2" prints
            // 2018, while period "7" prints 2017. Convert.ToInt32 throws FormatException for
            // non-numeric text and returns 0 for a null string, and 0 also passes the first test.
            if (Convert.ToInt32(period) <= 3 || Convert.ToInt32(period) == 24)
            {
                fyear += 1;
            }
            // The Year row indexes exactly four characters. A year with fewer than four digits
            // throws IndexOutOfRangeException, and a fifth digit would not be printed. For example
            // 2018 becomes '2','0','1','8', one per cell.
            char[] yrchr = fyear.ToString().ToCharArray();

            // The year, month and spacer tables are drawn with all four outer border flags off.
            // The per-column arrays below decide which lines each column keeps.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;

            
            // Six rising values, matching the six cells written below. The gaps between them are
            // 12000, 2000 and then 500 four times: an empty leading cell, the "Year" caption, and
            // four narrow digit cells. Every table in this file ends its list at 16000.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 12000, 14000, 14500, 15000, 15500, 16000);
            // Columns 2 to 6 (the caption and the digit cells) are listed; column 1, the empty
            // leading cell, is not.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 2, 3, 4, 5, 6);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1);

            // AddTable takes every layout field by reference except inncol and
            // FontRotateOnMergeRow. MergeCols1, MergeCols2, ColumnHeight, MergeRowNo, the cell
            // margins and the other fields this class never assigns are used as Displaycomman
            // currently holds them.
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment, ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder, ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // The first argument is the alignment code and each following argument fills one cell.
            // The year characters are passed one by one so each digit lands in its own box.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "", "Year", yrchr[0], yrchr[1], yrchr[2], yrchr[3]);
            mrtf.EndTable();
            // The Month table keeps the border flags but rebuilds the arrays for three cells: an
            // empty cell up to 12000, the caption up to 14000 and the month up to 16000. Its edges
            // therefore line up with the Year table's first two cells.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 12000, 14000,16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, 
                ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, 
                ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, 
                ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder, 
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            // The period is parsed again here, so non-numeric text fails the same way as in the
            // year test. The month cell shows whatever text getmonthname returns for that number.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, 
                "\\L", "", "Month", Displaycomman.getmonthname(Convert.ToInt32(period)));

            mrtf.EndTable();
            // The spacer keeps the Month table's widths and its TopLineDisplay of 2 and 3. It
            // lists all three columns for left and right line removal and prints one row of empty
            // cells before the paragraph break.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove,1,2,3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1,2,3);

            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();

            // Only the first row of "Info" is read; the GSTIN, the names, the place, the date and
            // the signatory fields all come from it. If ds has no table by that name the
            // collection indexer returns null and this line throws. An empty table throws on
            // Rows[0].
            DataRow dr=ds.Tables["Info"].Rows[0];
            // A DBNull GSTIN converts to an empty string, which leads to the blank-box branch
            // below.
            char[] chr=dr["GSTIN"].ToString().ToCharArray();
            // The identification tables are fully boxed: all outer border flags are on and every
            // per-column array is reset to the single value 0.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;


            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay,0);
            // Eighteen values: a 500-wide serial cell, a 500-wide spare cell, the caption up to
            // 11500, then fifteen 300-wide cells from 11800 to 16000, one per GSTIN character.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500,1000, 11500, 11800, 12100, 12400, 12700, 13000, 13300, 13600, 13900, 14200, 14500, 14800, 15100,15400,15700,16000);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, 
                ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2,
                ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, 
                ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, 
                ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin,
                ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, 
                ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder, 
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // A GSTIN of 15 or more characters fills the fifteen boxes with characters 0 to 14;
            // anything past the fifteenth is not printed. A shorter value, including an empty one,
            // prints the row with empty boxes instead, so a partial GSTIN is not shown.
            if (chr.Length >= 15)
            {
                Displaycomman.rtfFunc.PrintInTable(ref mrtf,"\\L", "1.","","GSTIN", chr[0], chr[1], chr[2], chr[3], chr[4], chr[5], chr[6], chr[7], chr[8], chr[9], chr[10], chr[11], chr[12], chr[13], chr[14]);
            }
            else
            {
                Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "1.","","GSTIN","", "","", "", "", "", "", "", "", "", "", "","","","");
            }
            mrtf.EndTable();
            // Four columns for the name rows: serial, sub-label, caption up to 11500, and the
            // value from 11500 to 16000. That value cell covers the same span as the GSTIN boxes
            // above, so the two tables align.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 1000, 11500,16000);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, 
                ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2,
                ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, 
                ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, 
                ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin,
                ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, 
                ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder, 
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // Only the first name row carries the "2." serial; the second leaves that cell empty.
            // Missing or DBNull names print as empty text.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "2.", "(a)", "Legal name of the Deductor", dr["LegalName"].ToString());
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "", "(b)", "Trade name, if any", dr["TradeName"].ToString());
            mrtf.EndTable();
            // Sections 3 to 9 are written here. PrintPt reassigns the shared font, border and
            // column fields, so everything after this call sets its own font size, bold flag,
            // alignment and borders again.
            PrintPt(mrtf, ds, fyear, period);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // The verification heading is 12 pt bold, left-aligned, and the declaration that
            // follows is typed with the same settings.
            Displaycomman.fontsize = "12";
            Displaycomman.fontbold = true;
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);
            mrtf.Alignment("L");
            strCols = "Verification";
            mrtf.TypeText(ref strCols);
            mrtf.NewParaGraph();
            strCols = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref strCols);
            mrtf.NewParaGraph();
            // Three paragraph breaks in total leave space between the declaration and the
            // signature table.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // Bold is switched off before the signature table. All outer border flags are turned
            // off, and columns 1 to 4 are listed in both removal arrays with TopLineDisplay at 0.
            Displaycomman.fontbold = false;
            mrtf.FontBold(ref Displaycomman.fontbold);
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;

            // Four columns: up to 1000 for the Place and Date captions, up to 7500 for their
            // values, up to 11000 for the signatory captions and up to 16000 for the signatory
            // values.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 1000, 7500, 11000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1,2,3,4);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1,2,3,4);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            // The four signature values come from the same Info row. A missing column name makes
            // the DataRow indexer throw ArgumentException, while DBNull values print as empty
            // text.
            string Selfsign = dr["AuthSignatury"].ToString(); 
            string SelfDesig = dr["AuthDesig"].ToString();
            string SelfPlace = dr["ReturnPlace"].ToString();
            string SelfDate  = dr["ReturnDate"].ToString();
            // Cell text is interleaved with backslash codes such as \L and \B, which reach
            // PrintInTable as ordinary arguments. This first row leaves the place cells empty and
            // prints a dotted line against the signature caption.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L","", "\\L", "\\B", "", "\\L", "Signature of Authorized Signatory ", "……………………………");
            // Place and signatory name share a row, and date and designation share the next; each
            // value follows its caption.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L","Place:", "\\L", "\\B",SelfPlace, "\\L", "Name of Authorized Signatory",Selfsign);
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L","Date:",  "\\B",SelfDate, "\\L", "Designation /Status",SelfDesig);
            mrtf.EndTable();
            mrtf.NewParaGraph();
          
            // A closing one-column table is drawn with only the bottom border flag on.
            Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.BottomBorder = true;
             Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1);
            // The footer table is built from this definition: a single column ending at 16000,
            // with column 1 listed in both removal arrays.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 16000);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            // A single left-aligned caption row; it is the last content this method writes.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, 
                "\\L", "BrineVik: ");
            mrtf.EndTable();
        }

        /// <summary>
        /// Writes sections 3 to 9 into mrtf. Each section opens with a borderless two-column
        /// heading table at 11 pt, followed by tables at 9 pt. The data sections stack up to three
        /// tables: a header with BottomBorder off, a sub-header with TopBorder off whose column
        /// edges split the wider header cells, and a fully bordered body that starts with a row of
        /// column numbers. Only sections 3 and 4 read data, from "tcs" and "tcsa"; the rest print
        /// fixed captions and empty cells. On return the shared state is left at 9 pt with all
        /// borders on.
        /// </summary>
        protected static void PrintPt(RTFDoc.RTF mrtf, DataSet ds, int fyear, string period)
        {
            // Section headings use 11 pt regular text. The number and title are coloured through
            // RTF control words rather than through a font call.
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Heading tables have all border flags off, with columns 1 to 3 listed for left and
            // right line removal. TopLineDisplay is not set here and still holds the single 0 that
            // PrintRTF assigned before calling this method.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            // 500 is the width of the section-number cell; the title takes the rest of the width,
            // up to 16000.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1,2,3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1,2,3);

            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            
            // In RTF, \cf13 selects entry 13 of the document's colour table and \cf0 returns to
            // the default colour, so only the number and the title text take that colour. The \C,
            // \B and \L codes travel among the cell arguments.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf,  "\\C", "\\B", "\\cf13 3. \\cf0 ", "\\B", "\\L","\\B","\\cf13 Details of supplies made through e-commerce operator\\cf0");
            // A second heading row puts the currency note at the right of the title column. It is
            // written only under section 3, since it covers all tables.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf,
                "\\C", "", "\\R","(Amount in Rs. for all Tables)");
            mrtf.EndTable();
            // All section tables below the heading are set at 9 pt regular.
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
             Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);
      
            
            // The header table is drawn without a bottom border and the sub-header without a top
            // border; only the body table has all four border flags on.
            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder =Displaycomman.TopBorder= true;
            
           // Three header cells: the supplier GSTIN up to 4000, supply details from 4000 to 10000,
           // and the collected tax from 10000 to 16000.
           Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 4000, 10000,16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);

            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "GSTIN of the supplier", "Details of supplies made which attract TCS", "Amount of tax collected at sourcee");
            mrtf.EndTable();
            Displaycomman.BottomBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.TopBorder = false;
            // Seven columns whose edges include 4000 and 10000 from the header. Column 1 sits
            // under the GSTIN cell. 6000, 8000 and 10000 split the supply details into three
            // 2000-wide cells, and 12000, 14000 and 16000 split the tax cell the same way.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 4000,6000, 8000, 10000, 12000, 14000, 16000);
            // Every column except 1 is listed, column 1 being the one under the single GSTIN
            // heading. Both removal arrays keep the 0 assigned for the header.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 2, 3, 4, 5,6,7);



            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // The first cell is left empty because the GSTIN heading above already covers that
            // column.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "", "Gross value of supplies made", "Value of supplies returned", "Net amount liable for TCS", "Integrated Tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();
            // The body keeps the seven widths, turns all four border flags on and resets
            // TopLineDisplay to 0.
            Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.BottomBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // The body starts with the column numbers 1 to 7. When "tcs" has no rows, this is the
            // only body row printed.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2","3", "4","5", "6","7");

            // One row per "tcs" record, in table order. Each record needs the seven columns named
            // here, and their values are passed as objects rather than strings, so empty fields
            // reach PrintInTable as DBNull. If ds has no "tcs" table, the collection returns null
            // and Rows throws.
            foreach (DataRow dr in ds.Tables["tcs"].Rows)
            {
                Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", dr["stin"], dr["supR"], dr["retsupR"], dr["amt"], dr["iamt"], dr["camt"], dr["samt"]);


            }
            // The body table stays open across the loop and is closed only after the last record.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 4's heading uses the same borderless two-column layout as section 3's.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf,  "\\C", "\\B", "\\cf13 4. \\cf0 ", "\\B", "\\L", "\\B","\\cf13 Amendments to details of supplies in respect of any earlier statement\\cf0");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.TopBorder = true;
            // The top header has two cells: "Original details" up to 4000 and "Revised details"
            // from 4000 to 16000.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 4000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);

            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C","Original details", "Revised details");
            mrtf.EndTable();
            // Five cells. Month (0 to 1000) and the original GSTIN (1000 to 4000) fall under
            // "Original details". The revised GSTIN (4000 to 7000), supply details (7000 to 11500)
            // and tax (11500 to 16000) fall under "Revised details".
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 1000,4000, 7000, 11500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // Both GSTIN captions read the same. The body fills column 2 from ostin and column 3
            // from stin, putting the original number under "Original details".
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Month", "GSTIN of supplier", "GSTIN of supplier", "Details of supplies made which attract TCS", "Amount of tax collected at source");
            mrtf.EndTable();
            Displaycomman.BottomBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.TopBorder = false;
            // Nine columns; the first three match the row above. 8500, 10000 and 11500 split the
            // supply details into 1500-wide cells, and 13000, 14500 and 16000 split the tax cell
            // the same way.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 1000,4000, 7000, 8500, 10000, 11500, 13000, 14500, 16000);
            // Columns 4 to 9 are listed, leaving out the month and the two GSTIN columns, which
            // are not subdivided.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay,4,5,6,7,8,9);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // Three empty leading cells sit under month and the two GSTIN captions, which the rows
            // above already label.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "","", "", "Gross value of supplies made", "Value of supplies returned", "Net amount liable for TCS", "Integrated Tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();
            Displaycomman.TopBorder = Displaycomman.BottomBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // The column numbers 1 to 9 head the body, followed by one row per "tcsa" record.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3","4", "5", "6", "7","8","9");
            // Column 1 holds getOrgMonth's result for the text of ofp. The other eight columns
            // come straight from the record as objects, in the same order as section 3 with ostin
            // placed first.
            foreach (DataRow dr in ds.Tables["tcsa"].Rows)
            {
                Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", Displaycomman.getOrgMonth(dr["ofp"].ToString()), dr["ostin"], dr["stin"],
                dr["supR"], dr["retsupR"], dr["amt"], dr["iamt"], dr["camt"], dr["samt"]);
            }
            mrtf.EndTable();
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 5's heading reuses the two-column heading layout.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 5. \\cf0 ", "\\B","\\L","\\B","\\cf13 Details of interest \\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.TopBorder = true;

            // Header cells: "On account of" up to 5000, "Amount in default" up to 10000 and
            // "Amount of interest" up to 16000.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 5000, 10000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "On account of", "Amount in default","Amount of interest");
            mrtf.EndTable();
            Displaycomman.BottomBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.TopBorder = false;
            // The sub-header keeps 5000 and 10000 and splits the interest cell at 12000 and 14000
            // into three 2000-wide tax cells. TopLineDisplay lists only those columns, 3 to 5.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 5000, 10000, 12000, 14000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 3,4, 5);

            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "Integrated Tax", "Central Tax", "State/UT Tax");
            mrtf.EndTable();
            Displaycomman.TopBorder = Displaycomman.BottomBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // Unlike sections 3 and 4, this section reads nothing from ds: a number row and one
            // fixed caption row with four empty cells.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3", "4", "5");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Late payment of TCS amount","","","","");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 6's heading reuses the same two-column layout.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 6. \\cf0 ", "\\B", "\\L", "\\B","\\cf13 Tax payable and paid\\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.TopBorder = true;

            // Three columns: description up to 6000, tax payable up to 11000 and amount paid up to
            // 16000. There is no sub-header, so TopLineDisplay goes back to 0 straight after the
            // header.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 6000, 11000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax payable", "Amount paid");
            mrtf.EndTable();
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // A number row and then fixed rows for the three tax heads, each with empty amount
            // cells; nothing from ds is printed.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2","3");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated tax", "","");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 7's heading reuses the same two-column layout.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 7. \\cf0 ", "\\B", "\\L", "\\B","\\cf13 Interest payable and paid\\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.TopBorder = true;

            // The same three widths as section 6, so the two sections' columns line up on the
            // page.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 6000, 11000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove,0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Amount of interest payable", "Amount paid");
            mrtf.EndTable();
            Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.BottomBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // The same fixed rows as section 6, with empty interest and payment cells.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated tax", "", "");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "");
            mrtf.EndTable();
            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 8's heading reuses the same two-column layout.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 8. \\cf0 ", "\\B", "\\L", "\\B","\\cf13 Refund claimed from electronic cash ledger\\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 8 is a single fully bordered table holding the header, the number row and
            // the tax rows together. TopLineDisplay still holds the 0 assigned for section 7's
            // body.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = true;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
 
                // Six columns: description up to 5000, Tax and Interest 1000 wide each, then
                // Penalty, Other and Debit Entry Nos. 3000 wide each.
                Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 5000, 6000, 7000, 10000, 13000, 16000);
                Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
                Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
                mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax", "Interest", "Penalty", "Other", "Debit Entry Nos.");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2","3","4","5","6");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated Tax","","","","","");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "","","","","");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "","","","","");
  
            mrtf.EndTable();
            Displaycomman.BottomBorder = Displaycomman.TopBorder = true;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            
            // A second table with four cells. Its edges at 10000, 13000 and 16000 match the last
            // three columns above, and its first cell runs to 7000, across description, tax and
            // interest.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 7000,10000,13000,16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // Only a caption and three empty cells are written.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "Bank Account Details (Drop Down)","","","");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "11";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            // Section 9's heading reuses the same two-column layout; its long title wraps inside
            // the single title cell.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = false;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 500, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 1, 2, 3);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 1, 2, 3);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "\\cf13 9. \\cf0 ", "\\B", "\\L", "\\B","\\cf13 Debit entries in cash ledger for TCS/interest payment [to be populated after payment of tax and submissions of return]\\cf0");
            mrtf.EndTable();

            mrtf.NewParaGraph();
            Displaycomman.fontbold = false;
            Displaycomman.fontsize = "9";
            mrtf.FontSize(ref Displaycomman.fontsize, ref Displaycomman.fb);
            mrtf.FontBold(ref Displaycomman.fontbold);


            Displaycomman.BottomBorder = false;
            Displaycomman.RightBorder = Displaycomman.LeftBorder = Displaycomman.TopBorder = true;

            // Three columns: description up to 5000, tax paid in cash up to 11000 and interest up
            // to 16000.
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.colwidth, 5000, 11000, 16000);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.LeftLineRemove, 0);
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.RightLineRemove, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);

            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "Description", "Tax paid in cash", "Interest");
            mrtf.EndTable();
            // The body is fully bordered with TopLineDisplay reset to 0. These settings and the 9
            // pt font are what PrintRTF finds on return, and it then sets its own values.
            Displaycomman.BottomBorder = Displaycomman.TopBorder = Displaycomman.RightBorder = Displaycomman.LeftBorder = true;
            Displaycomman.rtfFunc.DefineArray(ref Displaycomman.TopLineDisplay, 0);
            mrtf.AddTable(ref Displaycomman.colwidth, ref Displaycomman.LeftLineRemove, ref Displaycomman.RightLineRemove, ref Displaycomman.TopLineDisplay, ref Displaycomman.MergeCols1, ref Displaycomman.MergeCols2, ref Displaycomman.TopBorder, ref Displaycomman.BottomBorder, ref Displaycomman.LeftBorder, ref Displaycomman.RightBorder, ref Displaycomman.ColumnHeight, ref Displaycomman.MergeRowNo, ref Displaycomman.TableAlignment,
                ref Displaycomman.ColDataAlignment, ref Displaycomman.CellLeftMargin, ref Displaycomman.CellRightMargin, ref Displaycomman.CellTopMargin, ref Displaycomman.CellBottomMargin, ref Displaycomman.KeepRowtogether, Displaycomman.inncol, ref Displaycomman.MergeValue, ref Displaycomman.TopBotBothBorder,
                ref Displaycomman.CellAlignment, Displaycomman.FontRotateOnMergeRow, ref Displaycomman.strShowShadow);
            // A number row and then fixed rows for the three tax heads, with empty amount cells.
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\C", "1", "2", "3");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(a) Integrated Tax", "", "");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(b) Central Tax", "", "");
            Displaycomman.rtfFunc.PrintInTable(ref mrtf, "\\L", "(c) State/UT Tax", "", "");

            mrtf.EndTable();
        }
    }
}
