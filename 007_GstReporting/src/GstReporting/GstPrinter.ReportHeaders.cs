/*
 * Writes the title block and column-label row that open each GST listing report, into an
 * RtfDocument supplied by the caller; no method here creates or saves the document. Methods that
 * take fpage first write a page-number footer and then wrap the title and label table in a header
 * region, choosing the plain or first-page variant of each from that flag. The other methods write
 * straight into the current position. Each method follows one sequence: a bold size-11 title with
 * alignment "C", two paragraph breaks, border and alignment fields, per-column widths loaded into
 * Colwidth, AddTable, size 9, one label row, MoveNextRow and EndTable. They all read and overwrite
 * class fields shared with the rest of the partial class, and some choose their layout from the
 * fields nrpttype and nmflag, so the field values at call time shape the output.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using RTFDoc;



namespace GstReporting
{
    public partial class GstPrinter
    {
        /// <summary>
        /// The constructor does no setup, so layout fields passed to AddTable but never assigned
        /// here, such as LeftLineRemove, MergeCols1 and CellLeftMargin, hold whatever the rest of
        /// the class has put in them when a header is drawn.
        /// </summary>
        public GstPrinter()
        {

        }

        #region All common Header Printing 
        /// <summary>
        /// Registration-cancellation header: nine columns whose widths sum to 15500, each paired in
        /// order with one of the nine labels below, so adding or removing a column means editing
        /// both lists together.
        /// </summary>
        private void printHeaderRegCan(RtfDocument mrtf, Boolean fpage, string Title) //Registration Cancelation Detail
        {
            // FontBold takes its argument by ref, so the flag must live in a variable rather than
            // be passed as a literal.
            bool lBit = true;
            // The footer is opened and closed before the header region is opened; with fpage true
            // the plain footer is used, otherwise the first-page footer, and the header below
            // makes the same choice from the same flag.
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            // The page number is the footer's only content, and the footer is closed here before
            // the header region is opened, so the two regions do not nest.
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            // Alignment "C" and bold are set before the title is typed so they apply to it; the
            // table's own alignment is set separately through the TableAlignment field below.
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            // TypeText also takes its text by ref, hence the local copy of Title; a null Title is
            // passed on as is.
            String fString = Title;
            // FontSizeRTF is a shared field passed by ref together with FontSizeDOS, so 11 is set
            // right before the call; it is overwritten with 9 before the label row and not
            // restored afterwards.
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            // Two paragraph breaks end the title line and leave an empty paragraph before the
            // table.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // These five fields are reset on every call because AddTable receives them by ref and
            // may write values back; setting them here keeps an earlier table's values out of this
            // one.
            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // DefineArray loads the widths into the shared Colwidth field, which AddTable reads on
            // the next call, so this step has to come before it.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (2600), (2000), (1400), (1400), (2600), (1500), (2000)));


            // The merge, margin, shading and row-keeping fields are passed at their current
            // values; only the four borders, TableAlignment and Colwidth are set by this method.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            // The label row uses size 9 while the title used 11; the size is changed after
            // AddTable and before the row is printed.
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each label follows its marker "\\C" in the flat array, and the nine labels match the
            // nine widths above in order.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", "Name", 
                "\\C", "GSTIN", 
                "\\C", "Reg. Date", 
                "\\C", "Reg. Cancel Date", 
                "\\C", "Address",
                "\\C", "Phone no.",
                "\\C", "Email"
            });
            // MoveNextRow finishes the label row before EndTable closes the table, and HeaderEnd
            // then closes the header region opened before the title.
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }
        /// <summary>
        /// QRMP header with two layouts chosen by AssYear: for exactly 2020, five columns ending in
        /// a single quarter column; for any other year, including zero or negative values, eight
        /// columns with four quarter columns.
        /// </summary>
        private void printHeaderQRMP(RtfDocument mrtf, Boolean fpage, string Title, int AssYear) // QRMP quarterly header
        {
            bool lBit = true;
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // Widths for 2020 sum to 500+1500+4800+2000+1000 = 9800; the other layout narrows Name
            // to 4000 and adds four 700-wide quarter columns, giving 10800.
            if (AssYear == 2020)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1500), (4800), (2000), (1000)));
            else
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1500), (4000), (2000), (700), (700), (700), (700)));


            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The labels follow the same AssYear test as the widths, so five labels go with five
            // widths and eight with eight; changing one test without the other would misalign the
            // row.
            if (AssYear == 2020)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", "Name", 
                "\\C", "GSTIN", 
                "\\C", "Qtr-4"});
            else
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                 "\\C", "Name", 
                "\\C", "GSTIN", 
                "\\C", "Qtr-I",
                "\\C", "Qtr-2",
                "\\C", "Qtr-3",
                "\\C", "Qtr-4"
            });
            // Closing order matches the other header-region methods: row, table, then header
            // region.
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Pending-returns title and eleven-column label table written straight into the current
        /// body, with no footer or header region opened or closed, so the caller decides where it
        /// lands; the layout is fixed and adds a Taxpayble column after Period and DueDate.
        /// </summary>
        private void printHeaderPendingAll3Bonly(RtfDocument mrtf, Boolean fpage, string Title, string tabname) //No Header Pending all
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // Eleven widths summing to 15800, matched one-to-one with the eleven labels below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (900), (2900), (2500), (1000), (2000), (1500), (1500), (1000), (1000), (1000)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // The dealer-name label is held in a local and placed in the third column.
            String dname = "Name of Dealer";

            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", dname, 
                "\\C", "Legal name", 
                "\\C", "Status", 
                "\\C", "GSTIN", 
                "\\C", "Contact No.", 
                "\\C", "Email",
                "\\C", "Period",
                "\\C", "DueDate",
                "\\C", "Taxpayble"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Pending-returns title and label table written into the current body without header or
        /// footer. tabname picks the layout: when it equals "GSTR-10" ignoring case, eight columns
        /// without Period and DueDate; otherwise ten columns. tabname is not trimmed, so " GSTR-10"
        /// takes the ten-column layout, and a null tabname throws NullReferenceException at
        /// ToUpper.
        /// </summary>
        private void printHeaderPendingAll(RtfDocument mrtf, Boolean fpage, string Title, string tabname) //No Header Pending all
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            // Both layouts sum to 15800: the GSTR-10 widths widen Name and Legal name to 3500 each
            // and GSTIN to 3000 to fill the space left by the two dropped columns.
            if (tabname.ToUpper() == "GSTR-10")
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (900), (3500), (3500), (1000), (3000), (1500), (1800)));
            else
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (900), (2900), (2500), (1000), (2000), (1500), (1500), (1500), (1500)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            String dname = "Name of Dealer";

            // Repeats the same test as the widths, so the eight or ten labels always match the
            // chosen widths.
            if (tabname.ToUpper() == "GSTR-10")
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", dname, 
                "\\C", "Legal name", 
                "\\C", "Status", 
                "\\C", "GSTIN", 
                "\\C", "Contact No.", 
                "\\C", "Email"
            });
            else
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", dname, 
                "\\C", "Legal name", 
                "\\C", "Status", 
                "\\C", "GSTIN", 
                "\\C", "Contact No.", 
                "\\C", "Email",
                "\\C", "Period",
                "\\C", "DueDate"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Status listing: title and a seven-column label table whose widths sum to 10800, written
        /// into the current body; it takes no page flag and opens no header or footer region.
        /// </summary>
        private void printHeaderStatusAll(RtfDocument mrtf, string Title) //statusAll
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((800), (1100), (1800), (1500), (2000), (2100), (1500)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.",
                "\\C", "Code",
                "\\C", "Name of Dealer",
                "\\C", "Legal Name",
                "\\C", "GSTIN",
                "\\C", "Remark",
                "\\C", "Period"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Rate-chart header inside header and footer regions: eleven columns for HSN/SAC code,
        /// description, goods or service, unit, four tax columns and a FROM/TO pair.
        /// </summary>
        private void printHeaderRatechart(RtfDocument mrtf, Boolean fpage, string Title) // Rate chart header
        {
            bool lBit = true;
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // 500+1500+4000+1000, plus five 1200s, plus two 1400s gives 15800; the five 1200
            // widths cover Unit, IGST, CGST, SGST and CESS.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (1500), (4000), (1000), (1200), (1200), (1200), (1200), (1200), (1400), (1400)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "HSN/SAC Code", 
                "\\C", "Description & Items", 
                "\\C", "Goods/Service", 
                "\\C", "Unit", 
                "\\C", "IGST", 
                "\\C", "CGST", 
                "\\C", "SGST", 
                "\\C", "CESS",
                "\\C", "FROM",
                "\\C", "TO"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Outward invoice header: like the other header-region methods, but the bold size-11 block
        /// holds two lines, cmpname then Title, each followed by two paragraph breaks, before a
        /// ten-column table.
        /// </summary>
        private void printHeaderInvoiceData(RtfDocument mrtf, Boolean fpage, string Title, string cmpname) // Invoice data header
        {
            bool lBit = true;
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            // cmpname goes first and Title reuses the same local afterwards; no formatting call
            // falls between them, so both lines are written with the alignment, bold and size 11
            // set above.
            String fString = cmpname;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fString = Title;
            mrtf.TypeText(ref fString);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // 500+2000+4000+1800+1500 plus five 1200s = 15800, matching the ten labels below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2000), (4000), (1800), (1500), (1200), (1200), (1200), (1200), (1200)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "GSTIN", 
                "\\C", "Recipient Name", 
                "\\C", "POS", 
                "\\C", "Invoice No.", 
                "\\C", "Invoice Date", 
                "\\C", "Invoice Value", 
                "\\C", "Taxable Value", 
                "\\C", "GST Amount",
                "\\C", "Nature"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Inward invoice header: same two-line title as the outward version, but eleven columns,
        /// with Supplier Name narrowed to 2800 to make room for an extra ITC Available column.
        /// </summary>
        private void printHeaderInvoiceDataIN(RtfDocument mrtf, Boolean fpage, string Title, string cmpname) // Inward invoice data header
        {
            bool lBit = true;
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = cmpname;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fString = Title;
            mrtf.TypeText(ref fString);

            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // 500+2000+2800+1800+1500 plus six 1200s = 15800, the same total as the outward
            // layout.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2000), (2800), (1800), (1500), (1200), (1200), (1200), (1200), (1200), (1200)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Compared with the outward labels, Recipient Name becomes Supplier Name, POS becomes
            // State and ITC Available is added before Nature.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "GSTIN", 
                "\\C", "Supplier Name", 
                "\\C", "State",
                "\\C", "Invoice No.", 
                "\\C", "Invoice Date", 
                "\\C", "Invoice Value", 
                "\\C", "Taxable Value", 
                "\\C", "GST Amount",
                "\\C", "ITC Available",
                "\\C", "Nature"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }

#endregion  All common Header Printing 

#region  Common print functions for Receipient and Without Header

        /// <summary>
        /// Recipient-details header inside header and footer regions. dtlType is trimmed and
        /// upper-cased, so " ecom " selects the five-column layout without Category; any other
        /// non-null value selects six columns, and a null dtlType throws at Trim.
        /// </summary>
        private void printHeaderRecDetail(RtfDocument mrtf, Boolean fpage, string Title, string dtlType) // Receipient details
        {
            bool lBit = true;
            if (fpage)
                mrtf.FooterStart();
            else
                mrtf.FooterFirstPageStart();
            mrtf.AddPageNo();
            mrtf.FooterEnd();

            if (fpage)
                mrtf.HeaderStart();
            else
                mrtf.HeaderFirstPageStart();
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // Both layouts sum to 10800: the ECOM layout gives Name of Receiver 5000, the 3000
            // plus 2000 that Name and Category share in the other layout.
            if (dtlType.Trim().ToUpper() == "ECOM")
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2200), (1000), (5000), (2100)));
            else
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (2200), (1000), (3000), (2000), (2100)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Same test as the widths, so five labels go with five widths and six with six.
            if (dtlType.Trim().ToUpper() == "ECOM")
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "GSTIN/UID", 
                "\\C", "Valid", 
                "\\C", "Name of Receiver", 
                "\\C", "State"});
            else
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "GSTIN/UID", 
                "\\C", "Valid", 
                "\\C", "Name of Receiver", 
                "\\C", "Category",
                "\\C", "State"
            });
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.HeaderEnd();
        }

        /// <summary>
        /// Generic listing title and table with no header region; the layout comes from the class
        /// field nrpttype rather than from a parameter, so that field has to be set before the
        /// call.
        /// </summary>
        private void printHeaderWithoutHeader(RtfDocument mrtf, string Title) //Without Header
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;
            // The tests are separate ifs, not an else chain, but their value sets do not overlap,
            // so at most one width list is loaded: 0 or 2 gives seven columns (15000), 5 or 6
            // eight (15100), 7 eight (15500), 8 seven (14700) and 1 seven (17000). For any other
            // value no list is loaded here and AddTable gets whatever Colwidth already held.
            if (nrpttype == 0 || nrpttype == 2)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (3500), (2000), (3500), (1500), (2500)));
            if (nrpttype == 5 || nrpttype == 6)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (3000), (1800), (1800), (3000), (1500), (2000)));
            if (nrpttype == 7)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((700), (1200), (5000), (1500), (2500), (1400), (2200), (1000)));
            if (nrpttype == 8)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((500), (900), (4800), (1000), (2000), (1500), (4000)));
            if (nrpttype == 1)
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (4000), (2000), (3000), (2000), (2000)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // The label rows follow the same nrpttype values; for a value outside 0, 1, 2, 5, 6, 7
            // and 8 no labels are printed, yet the row and table are still advanced and closed
            // below.
            if (nrpttype == 0 || nrpttype == 2)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", "Name", 
                "\\C", "Panno", 
                "\\C", "Address", 
                "\\C", "Phone no.", 
                "\\C", "Email"
                });
            // Types 5 and 6 share one width list and differ only in the last label, GST ID for 5
            // and Provisional ID for 6; both put a "\\B" marker before each "\\C".
            if (nrpttype == 5)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "S.No.", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "Tinno/Servicetaxno", 
                "\\B", "\\C", "Address", 
                "\\B", "\\C", "Phone no.", 
                "\\B", "\\C", "Email",
                "\\B", "\\C", "GST ID"
                });

            if (nrpttype == 6)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "S.No.", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "Tinno/Servicetaxno", 
                "\\B", "\\C", "Address", 
                "\\B", "\\C", "Phone no.", 
                "\\B", "\\C", "Email",
                "\\B", "\\C", "Provisional ID"
                });

            // Type 1 drops Address and Phone no., moves Email up to the fifth column and ends with
            // Arno and Ardate.
            if (nrpttype == 1)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", "Name", 
                "\\C", "Panno",
                "\\C", "Email",
                "\\C", "Arno",
                "\\C", "Ardate"
            });
            // The eight type-7 labels match the eight widths, with Name of Dealer in the 5000-wide
            // column.
            if (nrpttype == 7)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.", 
                "\\C", "Code", 
                "\\C", "Name of Dealer", 
                "\\C", "Mobile",
                "\\C", "GSTIN",
                "\\C", "Date of Return Filing",
                "\\C", "Ack. no.",
                "\\C", "App Form"
            });

            if (nrpttype == 8)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\C", "S.No.",
                "\\C", "Code", 
                "\\C", "Name of Dealer",
                "\\C", "Status",
                "\\C", "GSTIN",
                "\\C", "Contact No.",
                "\\C", "Email"
            });

            // MoveNextRow and EndTable run for every nrpttype, even when no label row was printed.
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Six-column client listing with GSTIN, GST ID and PASSWORD labels, written into the
        /// current body; its widths (600, 1400, 3000, 1800, 2000, 2000, summing to 10800) are the
        /// same as those of the mobile-and-email listing below.
        /// </summary>
        private void printHeaderListofCl_gstidAndPassward(RtfDocument mrtf, string Title) // Client wise GSTID and Passward
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (3000), (1800), (2000), (2000)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Every label carries both the "\\B" and "\\C" markers, so the array holds three
            // entries per column.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "S.No.", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "GSTIN", 
                "\\B", "\\C", "GST ID", 
                "\\B", "\\C", "PASSWORD"
                });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Same six widths and marker pattern as the GST ID listing; only the last two labels
        /// change, to MOBILE and EMAIL.
        /// </summary>
        private void printHeaderListofCl_MobileAndEmailofOTP(RtfDocument mrtf, string Title) // Client wise Mobile And Email of OTP
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((600), (1400), (3000), (1800), (2000), (2000)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "S.No.", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "GSTIN", 
                "\\B", "\\C", "MOBILE", 
                "\\B", "\\C", "EMAIL"
                });
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        /// <summary>
        /// Aadhaar-verification listing: seven columns summing to 10900, with a fixed width list
        /// and only the last label depending on the class field nmflag.
        /// </summary>
        private void printHeaderListofCl_ListofclientGstAAdharVerified(RtfDocument mrtf, string Title) // Client wise GST Aadhaar verification
        {
            bool lBit = true;
            mrtf.Alignment("C");
            mrtf.FontBold(ref lBit);
            String fString = Title;
            FontSizeRTF = "11";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.TypeText(ref fString);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            TopBorder = true;
            LeftBorder = true;
            RightBorder = true;
            BottomBorder = true;

            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid((400), (1000), (2500), (2200), (1500), (1800), (1500)));

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove,
                ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
                ref CellBottomMargin, ref KeepRowtogether, inncol,
                ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // When nmflag is 0 or 2 the last label joins "Verified/" and "Verified date" with
            // Environment.NewLine, putting a line break inside one cell label; every other nmflag
            // value prints just "Verified".
            if (nmflag == 0 || nmflag == 2)
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "SNo", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "GSTIN", 
                "\\B", "\\C", "Mobile", 
                "\\B", "\\C", "Email", 
                "\\B", "\\C", "Verified/" + Environment.NewLine + "Verified date"
                });
            else
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B", "\\C", "SNo", 
                "\\B", "\\C", "Code", 
                "\\B", "\\C", "Name", 
                "\\B", "\\C", "GSTIN", 
                "\\B", "\\C", "Mobile", 
                "\\B", "\\C", "Email", 
                "\\B", "\\C", "Verified"
                });

            // As in the other body-only listings, the table is closed with no HeaderEnd, since
            // this method never opened a header region.
            mrtf.MoveNextRow();
            mrtf.EndTable();
        }
        #endregion    Common print functions for Receipient and Without Header
    }
}
