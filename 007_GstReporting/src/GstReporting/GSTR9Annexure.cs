/*
 * Writes one GSTR-9 annexure table to an RTF file and returns what CloseRTFweb gives for it.
 * print_GSTR9Annexure turns the section id and row number into an integer layout code (set_id) and
 * picks the page orientation. It then prints a borderless title block with the form name and
 * section headings. Last comes a bordered table whose column widths, header labels, data cells and
 * total row are all chosen by that same code. The instance fields carry the code, the document and
 * the table settings between these steps. So the private helpers only work after
 * print_GSTR9Annexure has created the document and set the code, and only in its order: widths,
 * then heading, then rows.
 */
using System;
using System.Data;
using RTFDoc;
using EvraNia.Function;
namespace GstReporting
{
   /// <summary>
   /// Holds the state of one report at a time. Each print_GSTR9Annexure call replaces the document,
   /// the layout code and the supplier table, so two calls on one instance must not run at once,
   /// because they share these fields.
   /// </summary>
   public class GSTR9Annexure
    {
           #region Declaration
        /// <summary>
        /// Supplies DefineArray for width arrays and PrintInTable11 for row cells. Every
        /// PrintInTable11 call in this class is followed by mrtf.MoveNextRow, for title, heading,
        /// data and total rows alike.
        /// </summary>
        RTFFunctions RTFFunc = new RTFFunctions();
        /// <summary>
        /// Margins are strings because PageSettings takes them by ref as strings.
        /// print_GSTR9Annexure overwrites all four (0.6 at the sides, 0.4 top and bottom) before
        /// PageSettings reads them, so these starting values never reach the page.
        /// </summary>
        string LeftMargin = "0.6";// Default Left Margin
        string RightMargin = "0.6"; //Default Right Margin
        string TopMargin = "0.6";// Default Top Margin
        string BotMargin = "0.6";// Default Bottom Margin
        /// <summary>
        /// Passed by ref to PageSettings and never changed from true in this class.
        /// </summary>
        bool FirstPage = true;
        /// <summary>
        /// Assigned only by set_pageorientation: 1 for the wide layouts, 0 otherwise. It also picks
        /// the title band width, 15800 for 1 and 10800 for 0.
        /// </summary>
        short pageorientation;
        /// <summary>
        /// col136printer and shirnk are never assigned here, so PageSettings always receives false
        /// and 0 for them.
        /// </summary>
        bool col136printer;
        byte shirnk;
        /// <summary>
        /// samefontforwhole and FontSizeDOS stay 12. FontSizeDOS is passed beside every FontSize
        /// call, while FontSizeRTF carries the size that changes: 10 for the title and 9 for the
        /// table.
        /// </summary>
        short samefontforwhole = 12;
        byte FontSizeDOS = 12;
        string FontSizeRTF="";
        string FontName;
        /// <summary>
        /// The four border flags are shared by both tables. print_GSTR9Annexure clears them for the
        /// title block and set_TableHeading sets them again, so each AddTable call must come after
        /// the matching assignment.
        /// </summary>
        bool TopBorder; // Top Border 
        bool BottomBorder; // Bottom Border 
        bool LeftBorder; // Loft Border 
        bool RightBorder; // Right Border 
        /// <summary>
        /// ColumnHeight, MergeRowNo and the four cell margins are never assigned in this class, so
        /// every AddTable call gets 0 for them.
        /// </summary>
        short ColumnHeight; // Column Height
        short MergeRowNo; // Merge Row No
        short CellLeftMargin; // Left Margin
        short CellRightMargin; // Right Margin 
        short CellTopMargin;    // Top Margin 
        short CellBottomMargin;    //  Bottom Margin
        /// <summary>
        /// Table alignment, column data alignment and keep-together are passed by ref to both
        /// AddTable calls with these same values.
        /// </summary>
        string TableAlignment = "C";
        string ColDataAlignment = "T";
        bool KeepRowtogether = true;
        string MergeValue = "";
        bool inncol;// inner table = true ----- main table = false
        byte TopBotBothBorder;
        string CellAlignment = "";
        string strShowShadow = "";
        bool FontRotateOnMergeRow = false;
        /// <summary>
        /// Colwidth is reloaded through DefineArray before each AddTable: first with the single
        /// title width, then with the layout's widths. The count of the layout's widths must match
        /// the labels printed by set_TableHeading.
        /// </summary>
        short[] Colwidth = new short[1];
        /// <summary>
        /// These one-element arrays are passed by ref to AddTable and are never filled by this
        /// class.
        /// </summary>
        short[] LeftLineRemove = new short[1];
        short[] RightLineRemove = new short[1];
        short[] TopLineDisplay = new short[1];
        short[] MergeCols1 = new short[1];
        short[] MergeCols2 = new short[1];
        /// <summary>
        /// Used only for CloseRTFweb, whose result becomes the return value of print_GSTR9Annexure.
        /// </summary>
        clspcommon comanFunc = new clspcommon();
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();
        EvraNia.Function.GF Func;
   //-------------------------------------Ext Vars to create RTF------------------------------------
        RTFDoc.RTF mrtf;
        /// <summary>
        /// Layout code chosen by set_Set_id. Every later helper branches on it, so it must be set
        /// before set_pageorientation, set_DefineArray, set_TableHeading and set_TableData run.
        /// </summary>
        int set_id = 0;
        /// <summary>
        /// Supplier table from the latest print call. It is read only when set_id is 10, to look up
        /// party names by GSTIN.
        /// </summary>
        DataTable _dtsup;
        #endregion

        #region id to set choose
        /// <summary>
        /// Maps a section (mst_id) and row (RowSrNo) to a layout. The checks run in order and a
        /// later match overwrites an earlier one, so the 17/18 test at the end wins. The match is
        /// on exact strings, so "04" or " 4" will not match. set_id is reset to 0 first, so a pair
        /// with no match gets 0 on every call, as on a new instance.
        /// </summary>
        private void set_Set_id(string mst_id, string RowSrNo)
        {
            set_id = 0;
            if (mst_id == "4" && RowSrNo == "1") set_id = 0;
            if (mst_id == "4" && RowSrNo == "2") set_id = 1;
            // Section 4 rows 4-7, 11 and 12, section 5 rows 1-3 and 8-11, and section 6 rows 4-9
            // and 11-13 share layout 3: the 13-column invoice table with a rate column.
            if (mst_id == "4")
                if (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "11" || RowSrNo == "12") set_id = 3;
            if (mst_id == "5")
                if (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3" || RowSrNo == "8" || RowSrNo == "9" || RowSrNo == "10" || RowSrNo == "11") set_id = 3;
            if (mst_id == "6")
                if (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "8" || RowSrNo == "9" || RowSrNo == "11" || RowSrNo == "12" || RowSrNo == "13") set_id = 3;

            // Section 4 rows 9 and 10 take layout 4, which keeps the note type, number and date
            // columns but has no rate column.
            if (mst_id == "4")
                if (RowSrNo == "9" || RowSrNo == "10") set_id = 4;
            // The exempted, nil-rated and non-GST rows of section 5 carry only a period and a
            // taxable value, so they get the four-column layout 5.
            if (mst_id == "5")
                if (RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6") set_id = 5;
            // Section 7 rows other than 3, 5 and 8 keep 0. So do section 8 rows other than 1,
            // section 4 row 8, and every row of sections 10 to 16 and 19. All of these print with
            // the 16-column layout 0.
            if (mst_id == "7")
                if (RowSrNo == "3" || RowSrNo == "5" || RowSrNo == "8") set_id = 6;
            if (mst_id == "9")
                if (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3" || RowSrNo == "4" || RowSrNo == "5" || RowSrNo == "6" || RowSrNo == "7" || RowSrNo == "8") set_id = 7;
            // Section 4 row 3 gets layout 8, which has the same columns as layout 6 and no GSTIN
            // column.
            if (mst_id == "4" && RowSrNo == "3") set_id = 8;
            if (mst_id == "6")
                if (RowSrNo == "1" || RowSrNo == "2" || RowSrNo == "3") set_id = 9;
            // Section 8 row 1 gets layout 10, the only layout that adds a party name looked up in
            // _dtsup.
            if (mst_id == "8" && RowSrNo == "1") set_id = 10;

            if (mst_id == "17" || mst_id == "18") set_id = 99;
            
        }
        /// <summary>
        /// Reads only set_id, so it must run after set_Set_id and before PageSettings consumes
        /// pageorientation.
        /// </summary>
        private void set_pageorientation()
        {
            // Layouts 5, 7 and 99, and any value not listed, give 0; the rest give 1. The widths
            // of layouts 7 and 99 each add up to 10800, the same as the title band used for
            // orientation 0.
            if (set_id == 0 || set_id == 1 || set_id == 3 || set_id == 8 || set_id == 4 || set_id == 6 || set_id == 9 || set_id==10) pageorientation = 1; else pageorientation = 0;
        }
        private void set_DefineArray()
        {
            // Each list gives one width per column, and its count must equal the labels and data
            // cells printed for the same set_id. For example, layout 0 has 16 widths, 16 header
            // labels and 16 data cells.
            if (set_id == 99)
            {
                // Eleven columns: serial, HSN code, description, UQC, quantity, taxable value,
                // rate and the four tax amounts.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1100, 1200, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000)); 
            }
          else  if (set_id == 0)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 800, 1000, 1000, 1000, 1200, 1200, 1200)); 
            }
            else if (set_id == 3)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1300, 1200, 1200, 1200, 1000, 1000, 1100, 1200, 1200, 1200, 1200)); 
            }
            else if (set_id == 4)
            {
                // The 600 width is the sixth column, Note Type; these 15 widths match the 15
                // labels of layout 4.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1300, 1000, 1200, 600, 1000, 1200, 1200, 1200, 1000, 1200, 1200, 1000, 1200)); 
            }
           else if (set_id == 5)
            {
                // Four columns: serial, period, taxable value and invoice type.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 2000, 1200)); 
            }
            else if (set_id == 6)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 2000, 1200, 1400, 1000, 1200, 1200, 1200, 1200, 1200, 1200)); 
            }
            else if (set_id == 7)
            {
                // Nine columns, matching the tax-paid heading of layout 7.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1200, 1300, 1500, 1400, 1300, 1300, 1300));
            }
            else if (set_id == 8)
            {
                // Twelve widths for layout 8, which has no GSTIN column.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1700, 1200, 1200, 1000, 1200, 1200, 1200, 1200,1700,1200)); 
            }
            else if (set_id == 9)
            {
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1700, 1200, 1200, 1200, 1000, 1200, 1200, 1300, 1400, 1400)); 
            }
            else if (set_id == 10)
            {
                // Fourteen widths; the fourth, 1500, holds the looked-up party name.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1200, 1500, 1500, 1200, 1200, 1200, 1200, 1200,1200,1000,1000,1000,1000));
            }
            else
            {
                // Among the values set_Set_id produces, only 1 (section 4 row 2) reaches this
                // fallback. Its 12 widths match the 12 labels of the fallback heading and the 12
                // cells of the fallback data row.
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 1000, 1400, 1500, 1500, 1500, 1500, 1500, 1500, 1000, 1600, 1200));
            }
        }
        private void set_TableHeading()
        {
            #region set border matsample
            // Borders are switched back on here because the title block left the shared flags off,
            // and AddTable reads them by ref.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            #endregion

            #region addtable
            // AddTable takes the widths just loaded by set_DefineArray, so that call must come
            // first.
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            #endregion

            #region set heading
            // Each label is preceded by the same two markers, \B and \C. The number of labels in
            // each branch equals the width count for that set_id, e.g. 11 for layout 99.
            if (set_id == 99)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "HSN Code", "\\B", "\\C", "Description", "\\B", "\\C", "UQC", "\\B", "\\C", "Total Quantity", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C","CESS");
           else if (set_id == 0)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Note Type", "\\B", "\\C", "Note No", "\\B", "\\C", "Note Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
           else if (set_id == 3)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
           else if (set_id == 4)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Note Type", "\\B", "\\C", "Note No", "\\B", "\\C", "Note Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
           else if (set_id == 5)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Invoice Type");
           else if (set_id == 6)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
           else if (set_id == 7)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "Description", "\\B", "\\C", "Taxpayble", "\\B", "\\C", "PayCash", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS");
           else if (set_id == 8)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
           else if (set_id == 9)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS");
           else if (set_id == 10)
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Party Name", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "Rate of tax", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
            else 
                RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "SNO", "\\B", "\\C", "Period", "\\B", "\\C", "GSTIN", "\\B", "\\C", "Invoice No", "\\B", "\\C", "Invoice Date", "\\B", "\\C", "Taxable Value", "\\B", "\\C", "IGST", "\\B", "\\C", "CGST", "\\B", "\\C", "SGST", "\\B", "\\C", "CESS", "\\B", "\\C", "POS", "\\B", "\\C", "Invoice Type");
            #endregion
            // Moves past the header so that set_TableData writes its first row on a fresh line.
            mrtf.MoveNextRow();
        }
        /// <summary>
        /// Maps a unit code to its code-and-name text after trimming and upper-casing. For example,
        /// " kgs " gives "KGS-KILOGRAMS", while an unknown code or an empty value gives "". Every
        /// test runs, but the codes are distinct, so at most one assigns.
        /// </summary>
        string getUQC(string UQC)
        {
            string strRes = "";
            if (UQC.Trim().ToUpper() == "BAG") strRes = "BAG-BAGS";
            if (UQC.Trim().ToUpper() == "BDL") strRes = "BDL-BUNDLES";
            if (UQC.Trim().ToUpper() == "BAL") strRes = "BAL-BALE";
            if (UQC.Trim().ToUpper() == "BKL") strRes = "BKL-BUCKLES";
            if (UQC.Trim().ToUpper() == "BOU") strRes = "BOU-BILLION OF UNITS";
            if (UQC.Trim().ToUpper() == "BOX") strRes = "BOX-BOX";
            if (UQC.Trim().ToUpper() == "BTL") strRes = "BTL-BOTTLES";
            if (UQC.Trim().ToUpper() == "BUN") strRes = "BUN-BUNCHES";
            if (UQC.Trim().ToUpper() == "CAN") strRes = "CAN-CANS";
            if (UQC.Trim().ToUpper() == "CBM") strRes = "CBM-CUBIC METERS";
            if (UQC.Trim().ToUpper() == "CCM") strRes = "CCM-CUBIC CENTIMETERS";
            if (UQC.Trim().ToUpper() == "CMS") strRes = "CMS-CENTIMETERS";
            if (UQC.Trim().ToUpper() == "CTN") strRes = "CTN-CARTONS";
            if (UQC.Trim().ToUpper() == "DOZ") strRes = "DOZ-DOZENS";
            if (UQC.Trim().ToUpper() == "DRM") strRes = "DRM-DRUMS";
            if (UQC.Trim().ToUpper() == "GGK") strRes = "GGK-GREAT GROSS";
            if (UQC.Trim().ToUpper() == "GMS") strRes = "GMS-GRAMMES";
            if (UQC.Trim().ToUpper() == "GRS") strRes = "GRS-GROSS";
            if (UQC.Trim().ToUpper() == "GYD") strRes = "GYD-GROSS YARDS";
            if (UQC.Trim().ToUpper() == "KGS") strRes = "KGS-KILOGRAMS";
            if (UQC.Trim().ToUpper() == "KLR") strRes = "KLR-KILOLITRE";
            if (UQC.Trim().ToUpper() == "KME") strRes = "KME-KILOMETRE";
            if (UQC.Trim().ToUpper() == "MLT") strRes = "MLT-MILILITRE";
            if (UQC.Trim().ToUpper() == "MTR") strRes = "MTR-METERS";
            if (UQC.Trim().ToUpper() == "MTS") strRes = "MTS-METRIC TON";
            if (UQC.Trim().ToUpper() == "NOS") strRes = "NOS-NUMBERS";
            if (UQC.Trim().ToUpper() == "PAC") strRes = "PAC-PACKS";
            if (UQC.Trim().ToUpper() == "PCS") strRes = "PCS-PIECES";
            if (UQC.Trim().ToUpper() == "PRS") strRes = "PRS-PAIRS";
            if (UQC.Trim().ToUpper() == "QTL") strRes = "QTL-QUINTAL";
            if (UQC.Trim().ToUpper() == "ROL") strRes = "ROL-ROLLS";
            if (UQC.Trim().ToUpper() == "SET") strRes = "SET-SETS";
            if (UQC.Trim().ToUpper() == "SQF") strRes = "SQF-SQUARE FEET";
            if (UQC.Trim().ToUpper() == "SQM") strRes = "SQM-SQUARE METERS";
            if (UQC.Trim().ToUpper() == "SQY") strRes = "SQY-SQUARE YARDS";
            if (UQC.Trim().ToUpper() == "TBS") strRes = "TBS-TABLETS";
            if (UQC.Trim().ToUpper() == "TGM") strRes = "TGM-TEN GROSS";
            if (UQC.Trim().ToUpper() == "THD") strRes = "THD-THOUSANDS";
            if (UQC.Trim().ToUpper() == "TON") strRes = "TON-TONNES";
            if (UQC.Trim().ToUpper() == "TUB") strRes = "TUB-TUBES";
            if (UQC.Trim().ToUpper() == "UGS") strRes = "UGS-US GALLONS";
            if (UQC.Trim().ToUpper() == "UNT") strRes = "UNT-UNITS";
            if (UQC.Trim().ToUpper() == "YDS") strRes = "YDS-YARDS";
            // OTH is matched like any other code; it is not a catch-all for unknown units.
            if (UQC.Trim().ToUpper() == "OTH") strRes = "OTH-OTHERS";
            return strRes;
        }
        /// <summary>
        /// Prints one table row per DataRow in array order, then a total row. The columns it reads
        /// depend on set_id: idt, ctin and inum for invoice layouts, nt_dt and ntty for note
        /// layouts, HSNcode, UQC and TotQuantity for 99, taxpayble and paycash for 7. Indexing a
        /// column the active layout needs but the table lacks throws.
        /// </summary>
        private void set_TableData(DataRow[] _dr,int AssYear)
        {
            clspcommon fcm = new clspcommon();

            // Drops to size 9 for the body; the title block used 10.
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
          String strdt="",nt_dt="",strmonth="";
            int i = 0;
          // Holds the value printed in the rate column: the sum of irt, crt and srt, with a TxRate
          // fallback in some layouts.
          decimal Totlc;
          // Running totals. For layout 7 they are reused with shifted meanings, as the
          // accumulation below shows.
          decimal tottxval = 0, totigst = 0, totcgst = 0, totsgst = 0, totcess = 0, tototh = 0;
          int invyear = 0;
          string hsnDesc = "";

          // An empty array prints no data rows, only the heading already written and a total row
          // with every sum at 0.
          for (i = 0; i < _dr.Length; i++)
          {
              // The 1-based serial for the SNO column, e.g. 1 for the first row.
              hsnDesc = (i + 1).ToString();
              strmonth=System.Convert.ToString(AssYear);
              invyear = 0;
             // Period text is built for every layout except 99, which has no period column.
             if(set_id!=99)
              {
                // A blank entryyear falls back to AssYear. A non-blank one must parse as an Int16,
                // or Convert throws.
                if (_dr[i]["entryyear"].ToString().Trim() != "")
                {
                    invyear = System.Convert.ToInt16(_dr[i]["entryyear"].ToString());
                }
                else
                {
                    invyear = AssYear;
                }
                // A blank Period leaves the period cell empty.
                if (_dr[i]["Period"].ToString().Trim() != "")
                {
                    // Periods 1 to 3 move to the next year. For example, entryyear N with Period 2
                    // prints Feb-(N+1), while Period 7 prints Jul-N. The quarter codes 21 to 24
                    // are all 4 or more, so 24 prints Jan-Mar-N.
                    if (System.Convert.ToInt16(_dr[i]["Period"].ToString()) < 4) invyear = invyear + 1;
                    strmonth = getmontName_short(System.Convert.ToInt16(_dr[i]["Period"].ToString())) + "-" + invyear.ToString();
                }
                else
                    strmonth = "";
              }
              // Layout 99 prints HSN summary fields. TotQuantity uses the format ####, which
              // rounds to a whole number and prints nothing for 0; for example, 12.6 prints 13.
              if (set_id == 99)
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\L", _dr[i]["HSNcode"].ToString(), "\\L", _dr[i]["desc"].ToString(), "\\L", getUQC(_dr[i]["UQC"].ToString()), "\\L", clsgstprint.CDec(_dr[i]["TotQuantity"].ToString()).ToString("####"), "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["TxRate"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""));
              else if (set_id == 0)
              {
                  strdt = _dr[i]["idt"].ToString();
                  nt_dt = _dr[i]["nt_dt"].ToString();
                  // Layout 0 adds the three rate columns with no TxRate fallback; for example, irt
                  // 0, crt 9 and srt 9 give 18.
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\L", _dr[i]["ntty"].ToString(), "\\L", _dr[i]["nt_num"].ToString(), "\\L", nt_dt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 3)
              {
                  strdt = _dr[i]["idt"].ToString();
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  // When the three rates sum to 0, the row's TxRate is shown instead. Layouts 8, 9
                  // and 10 do the same.
                  if (Totlc == 0) Totlc = clsgstprint.CDec(_dr[i]["TxRate"].ToString());
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 4)
              {
                  strdt = _dr[i]["idt"].ToString();
                  nt_dt = _dr[i]["nt_dt"].ToString();
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\L", _dr[i]["ntty"].ToString(), "\\L", _dr[i]["nt_num"].ToString(), "\\L", nt_dt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 5)
              {
                  // Layout 5 formats the taxable value with ###0.00 instead of FormatAmount; for
                  // example, 1234.5 prints 1234.50.
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\R", clsgstprint.CDec(_dr[i]["TxVal"].ToString()).ToString("###0.00"), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 6)
              {
                  strdt = _dr[i]["idt"].ToString();
                  // Layout 6 sums the rates with no TxRate fallback, as layout 0 does.
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 7)
              {

                  // Layout 7 has no invoice fields; its Description cell comes from desc.
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["desc"].ToString(), "\\R", fcm.FormatAmount(_dr[i]["taxpayble"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["paycash"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""));
              }
              else if (set_id == 8)
              {
                  strdt = _dr[i]["idt"].ToString();
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  if (Totlc == 0) Totlc = clsgstprint.CDec(_dr[i]["TxRate"].ToString());
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else if (set_id == 9)
              {
                  strdt = _dr[i]["idt"].ToString();
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  if (Totlc == 0) Totlc = clsgstprint.CDec(_dr[i]["TxRate"].ToString());
                  // Layout 9 ends at POS and has no invoice type cell.
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString());
              }
              else if (set_id == 10)
              {
                  strdt = _dr[i]["idt"].ToString();
                  Totlc = clsgstprint.CDec(_dr[i]["irt"].ToString()) + clsgstprint.CDec(_dr[i]["crt"].ToString()) + clsgstprint.CDec(_dr[i]["srt"].ToString());
                  if (Totlc == 0) Totlc = clsgstprint.CDec(_dr[i]["TxRate"].ToString());
                  // The party name is the name of the first supplier whose gstin_uid equals ctin,
                  // or empty when none matches.
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", get_supp_partyname(_dtsup, _dr[i]["ctin"].ToString()), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(Totlc.ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              else
              {
                  strdt = _dr[i]["idt"].ToString();
                  // Fallback used for set_id 1: invoice columns with no rate column.
                  RTFFunc.PrintInTable11(ref mrtf, "\\C", hsnDesc, "\\C", strmonth, "\\L", _dr[i]["ctin"].ToString(), "\\L", _dr[i]["inum"].ToString(), "\\L", strdt, "\\R", fcm.FormatAmount(_dr[i]["TxVal"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["iamt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["camt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["samt"].ToString(), true, ""), "\\R", fcm.FormatAmount(_dr[i]["cessamt"].ToString(), true, ""), "\\L", _dr[i]["pos"].ToString(), "\\L", _dr[i]["invtype"].ToString());
              }
              mrtf.MoveNextRow();
              if (set_id == 7)
              {
                  // Layout 7 shifts every total one slot. tottxval gets taxpayble, totigst gets
                  // paycash, totcgst gets iamt, totsgst gets camt, totcess gets samt and tototh
                  // gets cessamt, so the six sums line up with the six amount columns of its
                  // heading.
                  tottxval += clsgstprint.CDec(_dr[i]["taxpayble"].ToString());
                  totigst += clsgstprint.CDec(_dr[i]["paycash"].ToString());
                  totcgst += clsgstprint.CDec(_dr[i]["iamt"].ToString());
                  totsgst += clsgstprint.CDec(_dr[i]["camt"].ToString());
                  totcess += clsgstprint.CDec(_dr[i]["samt"].ToString());
                  tototh += clsgstprint.CDec(_dr[i]["cessamt"].ToString());
              }
              else
              {
                  // Every other layout totals the taxable value. Layout 5 has no tax columns, so
                  // only tottxval grows for it.
                  tottxval += clsgstprint.CDec(_dr[i]["TxVal"].ToString());
                  if (set_id != 5)
                  {
                      totigst += clsgstprint.CDec(_dr[i]["iamt"].ToString());
                      totcgst += clsgstprint.CDec(_dr[i]["camt"].ToString());
                      totsgst += clsgstprint.CDec(_dr[i]["samt"].ToString());
                      totcess += clsgstprint.CDec(_dr[i]["cessamt"].ToString());
                  }
              }
          }

          // Each total row puts Total in the second or third cell and fills unsummed columns, such
          // as rate, quantity and text, with empty strings. Each branch must give as many cells as
          // its layout has columns.
          if (set_id == 99)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""));
          else if (set_id == 0)
          RTFFunc.PrintInTable11(ref mrtf, "", "\\B", "\\C", "Total", "", "", "", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""),"\\L","","\\L","");
          else if(set_id==3)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L", "", "\\L", "");
          else if (set_id == 4)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "\\B", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\L", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L", "", "\\L", "");
          else if (set_id == 5)//--Supply-Exempted, Nilrated, Nongst & RC
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "");
          else if (set_id == 6)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "\\B", "\\R", tottxval.ToString("###0.00"), "", "\\B", "\\R",  totigst.ToString("###0.00"), "\\B", "\\R",  totcgst.ToString("###0.00"), "\\B", "\\R",  totsgst.ToString("###0.00"), "\\B", "\\R",  totcess.ToString("###0.00"), "\\L", "", "\\L", "");
          else if (set_id == 7)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "", "\\B", "\\C", "Total", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""),"\\B","\\R",fcm.FormatAmount(tototh.ToString(), true, ""));
          else if(set_id==9)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L","");
          else if (set_id == 8)
          RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L", "", "\\L", "");
          else if (set_id == 10)
              RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "", "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L", "", "\\L", "");
          else
           RTFFunc.PrintInTable11(ref mrtf, "\\C", "", "\\B", "\\C", "Total", "", "", "", "\\B", "\\R", fcm.FormatAmount(tottxval.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totigst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totsgst.ToString(), true, ""), "\\B", "\\R", fcm.FormatAmount(totcess.ToString(), true, ""), "\\L", "", "\\L", "");
          // Ends the total row; print_GSTR9Annexure then closes the table.
          mrtf.MoveNextRow();
        }
          /// <summary>
          /// Finds the first supplier row whose gstin_uid equals ctin and returns its name, or
          /// empty when none matches. dt must not be null.
          /// </summary>
          private string get_supp_partyname(DataTable dt,string ctin)
          {
              string strpartyname = "";
              // Single quotes in ctin are doubled so the value stays inside the quoted filter
              // literal; for example, A'B becomes 'A''B'. A null ctin is matched as an empty
              // string.
              DataRow[] _drsup = dt.Select("gstin_uid='" + (ctin ?? "").Replace("'", "''") + "'", "");
              if (_drsup.Length > 0)
              {
                  strpartyname = _drsup[0]["name"].ToString();
              }
              return strpartyname;
          }
        #endregion

       

        #region PrintGSTR9Annex
       /// <summary>
       /// Builds the whole report at filepath and returns what CloseRTFweb returns. mst_id and
       /// RowSrNo pick the layout and headings, and rInfo refines the section 6 subheadings.
       /// AssYear is the year used when entryyear is blank. tblprint, when given, replaces
       /// ds.Tables[1] as the row source, and dtsup must be supplied for layout 10.
       /// </summary>
       public string print_GSTR9Annexure(string filepath, DataSet ds, int AssYear, string extrapara, string codeno, string mst_id, string RowSrNo, string rInfo, DataTable tblprint, DataTable dtsup)
        {
            // Kept in a field because set_TableData reaches it only through get_supp_partyname.
            _dtsup = dtsup;
            set_Set_id(mst_id, RowSrNo);
            // ds must hold at least one table even when tblprint is given, since Tables[0] is read
            // first. Without tblprint it needs a second table.
            DataTable dtm = ds.Tables[0];
            DataTable dtmaster = null;
            if (tblprint!=null)
            {
                 dtmaster = tblprint;
            }else
            {
            dtmaster = ds.Tables[1];
            }
            // An empty filter and an empty sort return every row of the source table.
            DataRow[] _dr = dtmaster.Select("", "");

            // Any existing file at filepath is deleted before the new document is attached to that
            // path.
            if (System.IO.File.Exists(filepath))
            {
                System.IO.File.Delete(filepath);
            }
            // A new document is made on each call, so the helpers always write into this report's
            // document.
            mrtf = new RTFDoc.RTF();
            //Adds the RTF file to RTF class
            mrtf.Add(ref filepath);
            // Margins are reset on every call: 0.6 at the sides, 0.4 at top and bottom.
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            // Orientation must be known before PageSettings, and it depends on set_id, which
            // set_Set_id has already set above.
            set_pageorientation();

            //Declare Page Setting
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            #region
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("C");
            // The title band is one column spanning 10800 or 15800, depending on orientation.
            if(pageorientation==0)
            RTFFunc.DefineArray(ref Colwidth, new System.Int16[] { 10800});
            else
            RTFFunc.DefineArray(ref Colwidth, new System.Int16[] { 15800});
            // The title block is borderless; set_TableHeading turns the borders back on.
            LeftBorder = RightBorder = TopBorder = BottomBorder =false;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            RTFFunc.PrintInTable11(ref mrtf, "\\B", "\\C", "FORM GSTR-9");
            mrtf.MoveNextRow();
            // Section heading; it is empty for an mst_id outside 4 to 19.
            RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr9AnnexHead(mst_id));
            mrtf.MoveNextRow();
            // Sections 17 and 18 have no row subheading, so that line is skipped for them.
            if (mst_id != "17" && mst_id != "18")
            {
                RTFFunc.PrintInTable11(ref mrtf, "\\C", get_gstr9AnnexHead2(mst_id, RowSrNo, rInfo));
                mrtf.MoveNextRow();
            }
            // Size 9 is set before the title table ends, so the data table starts at 9.
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.EndTable();
            #endregion

            // Order matters here. The layout widths replace the title width, the heading table is
            // built from them, and then the data rows and the total row follow.
            set_DefineArray();
            set_TableHeading();
            set_TableData(_dr,AssYear);
            mrtf.EndTable();
                      
            return comanFunc.CloseRTFweb(ref mrtf);
        }
        /// <summary>
        /// Returns the section heading for mst_id. Ids 10 to 13 share one text, ids 9 and 10 to 13
        /// carry no number prefix, and any id outside 4 to 19 gives empty.
        /// </summary>
        private string get_gstr9AnnexHead(string mst_id)
        {
            string strRes = "";
            if (mst_id == "4") strRes = "4. Details of advances, inward and outward supplies on which tax is payable as declared in returns filed during the financial year";
            if (mst_id == "5") strRes = "5. Details of Outward supplies on which tax is not payable as declared in returns filed during the financial year";
            if (mst_id == "6") strRes = "6. Details of ITC availed as declared in returns filed during the financial year";
            if (mst_id == "7") strRes = "7. Details of ITC Reversed and Ineligible ITC as declared in returns filed during the financial year";
            if (mst_id == "8") strRes = "8. Other ITC related information ";
            if (mst_id == "9") strRes = "Details of tax paid as declared in returns filed during the financial year";
            if (mst_id == "10" || mst_id=="11" || mst_id=="12" || mst_id=="13") strRes = "Particulars of the transactions for the previous FY declared in returns of April to September of current FY or upto date of filing of annual return of previous FY whichever is earlier";
            if (mst_id == "14") strRes = "14. Differential tax paid on account of declaration in 10 & 11 above ";
            if (mst_id == "15") strRes = "15. Particulars of Demands and Refunds";
            if (mst_id == "16") strRes = "16. Information on supplies received from composition taxpayers, deemed supply under section 143 and goods sent on approval basis ";
            if (mst_id == "17") strRes = "17. HSN Wise Summary of outward supplies ";
            if (mst_id == "18") strRes = "18. HSN Wise Summary of Inward supplies ";
            if (mst_id == "19") strRes = "19. Late fee payable and paid ";

            return strRes;
        }
        /// <summary>
        /// Returns the row subheading for a section and row. Only section 6 also checks rInfo, so
        /// the same section 6 row can read Inputs, Capital Goods or Input Services. Pairs not
        /// listed, such as section 4 row 8, give empty.
        /// </summary>
        private string get_gstr9AnnexHead2(string mst_id,string RowSrNo,string rInfo)
        {
            string strRes = "";
            if (mst_id == "4" && RowSrNo == "1") strRes = "A. Supplies made to un-registered persons (B2C)";
            if (mst_id == "4" && RowSrNo == "2") strRes = "B. Supplies made to registered persons (B2B)";
            if (mst_id == "4" && RowSrNo == "3") strRes = "C. Zero rated supply (Export) on payment of tax (except supplies to SEZs)";
            if (mst_id == "4" && RowSrNo == "4") strRes = "D. Supply to SEZs on payment of tax";
            if (mst_id == "4" && RowSrNo == "5") strRes = "E. Deemed Exports";
            if (mst_id == "4" && RowSrNo == "6") strRes = "F. Advances on which tax has been paid but invoice has not been issued (not covered under (A) to (E) above)";
            if (mst_id == "4" && RowSrNo == "7") strRes = "G. Inward supplies on which tax is to be paid on reverse charge basis";
            if (mst_id == "4" && RowSrNo == "9") strRes = "I. Credit Notes issued in respect of transactions specified in (B) to (E) above (-)";
            if (mst_id == "4" && RowSrNo == "10") strRes = "J. Debit Notes issued in respect of transactions specified in (B) to (E) above (+)";
            if (mst_id == "4" && RowSrNo == "11") strRes = "K. Supplies / tax declared through Amendments (+)";
            if (mst_id == "4" && RowSrNo == "12") strRes = "L. Supplies / tax reduced through Amendments (-)";

            if (mst_id == "5" && RowSrNo == "1") strRes = "A. Zero rated supply (Export) without payment of tax";
            if (mst_id == "5" && RowSrNo == "2") strRes = "B. Supply to SEZs without payment of tax";
            if (mst_id == "5" && RowSrNo == "3") strRes = "C. Supplies on which tax is to be paid by the recipient on reverse charge basis";
            if (mst_id == "5" && RowSrNo == "4") strRes = "D. Exempted";
            if (mst_id == "5" && RowSrNo == "5") strRes = "E. Nil Rated";
            if (mst_id == "5" && RowSrNo == "6") strRes = "F. Non-GST supply";
            if (mst_id == "5" && RowSrNo == "8") strRes = "H. Credit Notes issued in respect of transactions specified in A to F above (-)";
            if (mst_id == "5" && RowSrNo == "9") strRes = "I. Debit Notes issued in respect of transactions specified in A to F above (+)";
            if (mst_id == "5" && RowSrNo == "10") strRes = "J. Supplies declared through Amendments (+)";
            if (mst_id == "5" && RowSrNo == "11") strRes = "K. Supplies reduced through Amendments (-)";

            // Row 1 of section 6 needs rInfo to be exactly empty; rows 2 to 4 take A, B or C, and
            // row 5 takes only A or B.
            if (mst_id == "6" && RowSrNo == "1" && rInfo == "") strRes = "A. Total amount of input tax credit availed through FORM GSTR-3B (sum total of Table 4A of FORM GSTR-3B) ";
            if (mst_id == "6" && RowSrNo == "2" && rInfo == "A") strRes = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Inputs)";
            if (mst_id == "6" && RowSrNo == "2" && rInfo == "B") strRes = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Capital Goods)";
            if (mst_id == "6" && RowSrNo == "2" && rInfo == "C") strRes = "B. Inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) (Input Services)";
            if (mst_id == "6" && RowSrNo == "3" && rInfo == "A") strRes = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Inputs)";
            if (mst_id == "6" && RowSrNo == "3" && rInfo == "B") strRes = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Capital Goods)";
            if (mst_id == "6" && RowSrNo == "3" && rInfo == "C") strRes = "C. Inward supplies received from unregistered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Input Services)";
            if (mst_id == "6" && RowSrNo == "4" && rInfo == "A") strRes = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Inputs)";
            if (mst_id == "6" && RowSrNo == "4" && rInfo == "B") strRes = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Capital Goods)";
            if (mst_id == "6" && RowSrNo == "4" && rInfo == "C") strRes = "D. Inward supplies received from registered persons liable to reverse charge (other than B above) on which tax is paid & ITC availed (Input Services)";
            if (mst_id == "6" && RowSrNo == "5" && rInfo == "A") strRes = "E. Import of goods (including supplies from SEZs) (Inputs)";
            if (mst_id == "6" && RowSrNo == "5" && rInfo == "B") strRes = "E. Import of goods (including supplies from SEZs) (Capital Goods)";
            // From row 6 on, section 6 ignores rInfo.
            if (mst_id == "6" && RowSrNo == "6") strRes = "F. Import of services (excluding inward supplies from SEZs)";
            if (mst_id == "6" && RowSrNo == "7") strRes = "G. Input Tax credit received from ISD";
            if (mst_id == "6" && RowSrNo == "8") strRes = "H. Amount of ITC reclaimed (other than B above) under the provisions of the Act";
            if (mst_id == "6" && RowSrNo == "11") strRes = "K. Transition Credit through TRAN-I (including revisions if any)";
            if (mst_id == "6" && RowSrNo == "12") strRes = "L. Transition Credit through TRAN-II";
            if (mst_id == "6" && RowSrNo == "13") strRes = "M. Any other ITC availed but not specified above";


            if (mst_id == "7" && RowSrNo == "1") strRes = "A. As per Rule 37";
            if (mst_id == "7" && RowSrNo == "2") strRes = "B. As per Rule 39";
            if (mst_id == "7" && RowSrNo == "3") strRes = "C. As per Rule 42";
            if (mst_id == "7" && RowSrNo == "4") strRes = "D. As per Rule 43";
            if (mst_id == "7" && RowSrNo == "5") strRes = "E. As per section 17(5)";
            if (mst_id == "7" && RowSrNo == "6") strRes = "F. Reversal of TRAN-I credit";
            if (mst_id == "7" && RowSrNo == "7") strRes = "G. Reversal of TRAN-II credit";
            if (mst_id == "7" && RowSrNo == "8") strRes = "H. Other reversals (pl. specify)";


            if (mst_id == "8" && RowSrNo == "1") strRes = "A. ITC as per GSTR-2A (Table 3 & 5 thereof) ";
            if (mst_id == "8" && RowSrNo == "3") strRes = "C. ITC on inward supplies (other than imports and inward supplies liable to reverse charge but includes services received from SEZs) received during 2017-18 but availed during April to September, 2018";
            if (mst_id == "8" && RowSrNo == "5") strRes = "E. ITC available but not availed (out of D)";
            if (mst_id == "8" && RowSrNo == "6") strRes = "F. ITC available but ineligible (out of D)";
            if (mst_id == "8" && RowSrNo == "7") strRes = "G. IGST paid on import of goods (including supplies from SEZ)";
            if (mst_id == "8" && RowSrNo == "8") strRes = "H. IGST credit availed on import of goods (as per 6(E) above)";
            if (mst_id == "8" && RowSrNo == "10") strRes = "J. ITC available but not availed on import of goods (Equal to I)";

            

            // Sections 9 and 14 label their rows by tax head, with no letter prefix.
            if (mst_id == "9" && RowSrNo == "1") strRes = "Integrated Tax";
            if (mst_id == "9" && RowSrNo == "2") strRes = "Central Tax";
            if (mst_id == "9" && RowSrNo == "3") strRes = "State/UT Tax";
            if (mst_id == "9" && RowSrNo == "4") strRes = "Cess";
            if (mst_id == "9" && RowSrNo == "5") strRes = "Interest";
            if (mst_id == "9" && RowSrNo == "6") strRes = "Late fee";
            if (mst_id == "9" && RowSrNo == "7") strRes = "Penalty";
            if (mst_id == "9" && RowSrNo == "8") strRes = "Other";

            if (mst_id == "10" && RowSrNo == "1") strRes = "Supplies / tax declared through Amendments (+) (net of debit notes)";

             if (mst_id == "11" && RowSrNo == "1") strRes = "Supplies / tax reduced through Amendments (-) (net of credit notes)";

             if (mst_id == "12" && RowSrNo == "1") strRes = "Reversal of ITC availed during previous financial year";

             if (mst_id == "13" && RowSrNo == "1") strRes = "ITC availed for the previous financial year";

             if (mst_id == "14" && RowSrNo == "1") strRes = "Integrated Tax";
             if (mst_id == "14" && RowSrNo == "2") strRes = "Central Tax";
             if (mst_id == "14" && RowSrNo == "3") strRes = "State/UT Tax";
             if (mst_id == "14" && RowSrNo == "4") strRes = "Cess";
             if (mst_id == "14" && RowSrNo == "5") strRes = "Interest";

             if (mst_id == "15" && RowSrNo == "1") strRes = "A. Total Refund claimed";
            if (mst_id == "15" && RowSrNo == "2") strRes = "B. Total Refund sanctioned";
            if (mst_id == "15" && RowSrNo == "3") strRes = "C. Total Refund Rejected";
            if (mst_id == "15" && RowSrNo == "4") strRes = "D. Total Refund Pending";
            if (mst_id == "15" && RowSrNo == "5") strRes = "E. Total demand of taxes";
            if (mst_id == "15" && RowSrNo == "6") strRes = "F. Total taxes paid in respect of E above ";
            if (mst_id == "15" && RowSrNo == "7") strRes = "G. Total demands pending out of E above";

            if (mst_id == "16" && RowSrNo == "1") strRes = "A. TSupplies received from Composition taxpayers";
            if (mst_id == "16" && RowSrNo == "2") strRes = "B. Deemed supply under Section 143";
            if (mst_id == "16" && RowSrNo == "3") strRes = "C. Goods sent on approval basis but not returned";
           
            // Section 19 has two rows; any other row gives empty.
            if (mst_id == "19" && RowSrNo == "1") strRes = "A. Central Tax";
            if (mst_id == "19" && RowSrNo == "2") strRes = "B. State Tax";

            return strRes;
        }
       #endregion
       #region getmonth short
       /// <summary>
       /// Turns a period code into a short label. Codes 1 to 12 give month names, 13 gives Ann, and
       /// 21 to 24 give quarter ranges; any other value gives empty. set_TableData appends a hyphen
       /// and the year to it.
       /// </summary>
       public string getmontName_short(Int32 xlprd)
       {
           string retmonth = "";
           switch (xlprd)
           {
               case 1: retmonth = "Jan"; break;
               case 2: retmonth = "Feb"; break;
               case 3: retmonth = "Mar"; break;
               case 4: retmonth = "Apr"; break;
               case 5: retmonth = "May"; break;
               case 6: retmonth = "Jun"; break;
               case 7: retmonth = "Jul"; break;
               case 8: retmonth = "Aug"; break;
               case 9: retmonth = "Sep"; break;
               case 10: retmonth = "Oct"; break;
               case 11: retmonth = "Nov"; break;
               case 12: retmonth = "Dec"; break;
               case 13: retmonth = "Ann"; break;
               case 21: retmonth = "Apr-Jun"; break;
               case 22: retmonth = "Jul-Sep"; break;
               case 23: retmonth = "Oct-Dec"; break;
               case 24: retmonth = "Jan-Mar"; break;
           }
           return retmonth;
       }
       #endregion
    }
}
