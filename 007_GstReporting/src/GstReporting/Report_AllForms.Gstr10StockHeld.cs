/*
 * Writes item 8 of a return, the stock-held section, into the shared RTF writer objRtf, and turns
 * short unit codes into long unit names for the quantity column. print_Gstr10_Point8 takes a
 * DataSet and prints, in order, a title table, a two-row column heading and a row of column
 * numbers. It then handles sub-sections 8a, 8b, 8c and 8d; each one that has data gets a banner,
 * one line per data row and a totals line. Rows for 8a to 8c are filtered from table grd_2 by
 * GoodsType, while 8d combines rows from grd_3 and grd_4. Each table's layout is set in inherited
 * fields before objRtf.AddTable, which takes them by reference, and every AddTable is matched by a
 * later EndTable.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using RTFDoc;
using Excel = NativeExcel;
using System.Xml.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Data;
using HtmlAgilityPack;
using Newtonsoft.Json;
using GSTRJson;
using System.Data.Common;
using System.Data.SqlClient;


namespace GstReporting
{
    public partial class Report_AllForms : Report_CommonFunction
    {

        /// <summary>
        /// Turns a unit code into its long name, such as " kgs " to "KGS" to "KILOGRAMS". The input
        /// is trimmed and upper-cased before each comparison, so case and surrounding spaces do not
        /// matter. Callers pass DataRow values through ToString, so a DBNull cell arrives as an
        /// empty string and gets an empty result. A null argument would throw at the first Trim.
        /// </summary>
        private string getUQC(string str)
        {
            // Stays empty when no code matches, so an unknown code prints as a blank UQC cell
            // instead of raising an error.
            string result2 = "";

            // The tests are separate ifs, not an else-if chain, so every comparison runs on every
            // call. Because the codes are all different, at most one assignment takes effect.
            if (str.Trim().ToUpper() == "BAG")
            {
                result2 = "BAGS";
            }

            if (str.Trim().ToUpper() == "BAL")
            {
                result2 = "BALE";
            }

            if (str.Trim().ToUpper() == "BDL")
            {
                result2 = "BUNDLES";
            }

            if (str.Trim().ToUpper() == "BKL")
            {
                result2 = "BUCKLES";
            }

            if (str.Trim().ToUpper() == "BOU")
            {
                result2 = "BILLION OF UNITS";
            }

            if (str.Trim().ToUpper() == "BOX")
            {
                result2 = "BOX";
            }

            if (str.Trim().ToUpper() == "BTL")
            {
                result2 = "BOTTLES";
            }

            if (str.Trim().ToUpper() == "BUN")
            {
                result2 = "BUNCHES";
            }
            if (str.Trim().ToUpper() == "CAN")
            {
                result2 = "CANS";
            }

            // CBM and CQM are separate codes that give different texts ("CUBIC METER" and "CUBIC
            // METERS"); keep both if the list is changed.
            if (str.Trim().ToUpper() == "CBM")
            {
                result2 = "CUBIC METER";
            }

            if (str.Trim().ToUpper() == "CCM")
            {
                result2 = "CUBIC CENTIMETER";
            }

            if (str.Trim().ToUpper() == "CIN")
            {
                result2 = "CUBIC INCHES";
            }

            if (str.Trim().ToUpper() == "CMS")
            {
                result2 = "CENTIMETER";
            }

            if (str.Trim().ToUpper() == "CQM")
            {
                result2 = "CUBIC METERS";
            }

            if (str.Trim().ToUpper() == "CTN")
            {
                result2 = "CARTON";
            }

            if (str.Trim().ToUpper() == "DOZ")
            {
                result2 = "DOZEN";
            }

            if (str.Trim().ToUpper() == "DRM")
            {
                result2 = "DRUM";
            }

            if (str.Trim().ToUpper() == "FTS")
            {
                result2 = "FEET";
            }

            // GGK and GGR both map to "GREAT GROSS", so two input codes print the same text.
            if (str.Trim().ToUpper() == "GGK")
            {
                result2 = "GREAT GROSS";
            }

            if (str.Trim().ToUpper() == "GGR")
            {
                result2 = "GREAT GROSS";
            }

            if (str.Trim().ToUpper() == "GMS")
            {
                result2 = "GRAMS";
            }

            if (str.Trim().ToUpper() == "GRS")
            {
                result2 = "GROSS";
            }

            if (str.Trim().ToUpper() == "GYD")
            {
                result2 = "GROSS YARDS";
            }

            if (str.Trim().ToUpper() == "HKS")
            {
                result2 = "HANKS";
            }

            if (str.Trim().ToUpper() == "INC")
            {
                result2 = "INCHES";
            }

            if (str.Trim().ToUpper() == "KGS")
            {
                result2 = "KILOGRAMS";
            }

            if (str.Trim().ToUpper() == "KLR")
            {
                result2 = "KILOLITER";
            }
            if (str.Trim().ToUpper() == "KME")
            {
                result2 = "KILOMETERS";
            }

            if (str.Trim().ToUpper() == "LBS")
            {
                result2 = "POUNDS";
            }

            // MLT maps to "MILILITRE", spelled exactly as shown here; the printed cell uses this
            // text as written.
            if (str.Trim().ToUpper() == "MLT")
            {
                result2 = "MILILITRE";
            }

            if (str.Trim().ToUpper() == "LOT")
            {
                result2 = "LOTS";
            }

            if (str.Trim().ToUpper() == "LTR")
            {
                result2 = "LITERS";
            }

            if (str.Trim().ToUpper() == "MGS")
            {
                result2 = "MILLI GRAMS";
            }

            if (str.Trim().ToUpper() == "MTR")
            {
                result2 = "METER";
            }
            if (str.Trim().ToUpper() == "MTS")
            {
                result2 = "METRIC TON";
            }
            if (str.Trim().ToUpper() == "NOS")
            {
                result2 = "NUMBERS";
            }
            if (str.Trim().ToUpper() == "ODD")
            {
                result2 = "ODDS";
            }
            if (str.Trim().ToUpper() == "PAC")
            {
                result2 = "PACKS";
            }

            if (str.Trim().ToUpper() == "PRS")
            {
                result2 = "PAIRS";
            }

            if (str.Trim().ToUpper() == "QTL")
            {
                result2 = "QUINTAL";
            }

            if (str.Trim().ToUpper() == "PCS")
            {
                result2 = "PIECES";
            }

            if (str.Trim().ToUpper() == "ROL")
            {
                result2 = "ROLLS";
            }

            if (str.Trim().ToUpper() == "SDM")
            {
                result2 = "DECAMETER SQUARE";
            }


            if (str.Trim().ToUpper() == "SET")
            {
                result2 = "SETS";
            }

            if (str.Trim().ToUpper() == "SHT")
            {
                result2 = "SHEETS";
            }

            if (str.Trim().ToUpper() == "SQF")
            {
                result2 = "SQUARE FEET";
            }
            if (str.Trim().ToUpper() == "SQI")
            {
                result2 = "SQUARE INCHES";
            }
            if (str.Trim().ToUpper() == "SQM")
            {
                result2 = "SQUARE METER";
            }
            if (str.Trim().ToUpper() == "SQY")
            {
                result2 = "SQUARE YARDS";
            }

            if (str.Trim().ToUpper() == "TBS")
            {
                result2 = "TABLETS";
            }

            if (str.Trim().ToUpper() == "TGM")
            {
                result2 = "TEN GROSS";
            }
            if (str.Trim().ToUpper() == "THD")
            {
                result2 = "THOUSANDS";
            }
            if (str.Trim().ToUpper() == "TOL")
            {
                result2 = "TOLA";
            }
            // TON maps to "GREAT BRITAIN TON", while MTS maps to "METRIC TON". The two tons are
            // kept apart by code.
            if (str.Trim().ToUpper() == "TON")
            {
                result2 = "GREAT BRITAIN TON";
            }
            if (str.Trim().ToUpper() == "TUB")
            {
                result2 = "TUBES";
            }

            if (str.Trim().ToUpper() == "UGS")
            {
                result2 = "US GALLONS";
            }

            if (str.Trim().ToUpper() == "UNT")
            {
                result2 = "UNITS";
            }

            if (str.Trim().ToUpper() == "VLS")
            {
                result2 = "VIALS";
            }

            if (str.Trim().ToUpper() == "YDS")
            {
                result2 = "YARDS";
            }


            // OTH is matched like any other code; it is not a fallback for unknown input, which
            // still returns the empty string.
            if (str.Trim().ToUpper() == "OTH")
            {
                result2 = "OTHERS";
            }

            // Returns either one of the long names above or an empty string, never null.
            return result2;
        }

        /// <summary>
        /// Prints the whole of item 8 from ds into objRtf. Tables are opened and closed in a fixed
        /// order: title, first heading row, second heading row, then the column-number row, which
        /// stays open. For each section with rows, an EndTable closes whatever is open, a one-cell
        /// banner table is opened and closed, and a twelve-column data table is opened and left
        /// open. The next section, or the closing EndTable after 8d, closes it. Sections with no
        /// matching rows print nothing, not even a banner or a zero total.
        /// </summary>
        private void print_Gstr10_Point8(DataSet ds)
        {
            // Only used for FormatAmount, which formats every amount cell and every total before
            // it is printed.
            clspcommon objpcom = new clspcommon();
            // i indexes the selected rows of the current loop. j is the one-based serial printed
            // in the first column, and is reset at the start of each section.
            Int32 i;
            Int32 j;

            // ds must hold tables named grd_2, grd_3 and grd_4, each with a GoodsType column. A
            // missing name gives null here, and the Select calls below would then throw. grd_2
            // feeds 8a to 8c, and the other two feed only 8d.
            DataTable dt = ds.Tables["grd_2"];
            DataTable dt1 = ds.Tables["grd_3"];
            DataTable dt2 = ds.Tables["grd_4"];


            // Title table setup: merge lists hold the single value 0, MergeRowNo is 0 and all
            // borders are off. The two widths, 500 and 15000, add up to 15500, the same figure
            // used later for the one-cell banners.
            rtfFunc.DefineArray(ref this.Mergecol1, new Object[]{
    0
});
            rtfFunc.DefineArray(ref this.Mergecol2, new Object[]{
    0
});
            this.MergeRowNo = 0;
            this.BottomBorder = this.LeftBorder = this.RightBorder = this.TopBorder = false;
            rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500, 
    15000
}));
            this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // PrintInTable takes one flat list in which marker strings come before each cell's
            // text. Here that gives two cells: "8." and the section title.
            rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
            "\\L",
            "8.",
            "\\L",
            "Details of inputs held in stock, inputs contained in semi-finished or finished goods held  " + 
            "in stock, and capital goods/plant and machinery on which input tax credit is required" + 
            " to be reversed and paid back to Government"
});
            this.objRtf.EndTable();

            // Font Size
            FontSizeRTF = "9";
            // Set after the title table is closed and before the heading tables are added.
            // FontSizeRTF is assigned just above and passed by reference together with
            // FontSizeDOS.
            objRtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Table Top Heading
            this.BottomBorder = this.LeftBorder = this.RightBorder = this.TopBorder = true;
            // Borders were turned on just above and are never turned off again in this method, so
            // the headings, number row, banners and data tables all use them. The eight widths add
            // up to 15500, the same total as the title table.
            rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
                    500,
                    1500,
                    2200,
                    3300,
                    1000,
                    1000,
                    1200,
                    4800
            }));
            // The listed positions 1, 2, 4, 5, 6 and 7 are exactly the columns whose heading
            // repeats in the second heading row: Sr.No., GSTIN, Description, UQC, QTY and Value.
            // Column 3 (invoice) and column 8 (tax) are split underneath instead. Mergecol1 and
            // Mergecol2 hold the same list.
            rtfFunc.DefineArray(ref this.Mergecol1, new Object[]{
    1,
    2,
    4,
    5,
    6,
    7
});
            rtfFunc.DefineArray(ref this.Mergecol2, new Object[]{
    1,
    2,
    4,
    5,
    6,
    7
});
            // MergeRowNo is 1 for the first heading row and is set to 2 before the second, so each
            // header table is told which of the two rows it is.
            this.MergeRowNo = 1;
            this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Eight heading cells, one per width above. The odd spacing in texts such as "Invoic
            // e/Bill" is printed exactly as written.
            rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "Sr.No.",
    "\\L",
    "GSTIN", 
    "\\C", 
    "Invoic e/Bill of Entry", 
    "\\C", 
    "Description of inputs held in stock, inputs contained in semi- finished or finished goods held in stock and capital goods /plant and machinery", 
                    "\\C",
                    "Unit Quantity Code (UQC)",
                    "\\C",
                    "QTY",
                    "\\C",
                    "Value (As adjusted by debit / credit note)",
                    "\\C",
                    "Input tax credit/Tax payable (whichever is higher) (Rs.)"
});
            this.objRtf.EndTable();

            // Second heading row. Its settings, MergeRowNo 2 and the twelve widths below, must be
            // in place before the AddTable that follows.
            this.MergeRowNo = 2;
            // This twelve-column layout is set again before every data table, because the banners
            // replace ColWidth with a single width. The widths total
            // 500+1500+1000+1200+3300+1000+1000+5×1200 = 15500, matching the other tables.
            rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500,
    1500,
    1000,
    1200,
    3300,
    1000,
    1000,
    1200,
    1200,
    1200,
    1200,
    1200
}));
            // Positions 1, 2, 5, 6, 7 and 8 here are Sr.No., GSTIN, Description, UQC, QTY and
            // Value. These are the same headings as the merged positions of the eight-column row,
            // shifted by one because the invoice column has split into No. and Date.
            rtfFunc.DefineArray(ref this.Mergecol1, new Object[]{
    1,
    2,
    5,
    6,
    7,
    8
});
            rtfFunc.DefineArray(ref this.Mergecol2, new Object[]{
    1,
    2,
    5,
    6,
    7,
    8
});


            this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Twelve heading cells. Columns 9 to 12 split the single tax heading of the row above
            // into central, state/UT, integrated and cess.
            rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "Sr.No.",
    "\\L",
    "GSTIN", 
    "\\C", 
    "No.", 
    "\\C", 
    "Date", 
    "\\C", 
    "Descriptio n of inputs held in stock, inputs contained in semi- finished or finished goods held in stock and capital goods /plant and machinery", 
                    "\\C",
                    "Unit Quanti ty Code (UQC)",
                    "\\C",
                    "QTY",
                    "\\C",
                    "Value (As adjuste d by debit / credit note)",
                    "\\C",
                    "Central tax",
                    "\\C",
                    "State/ Union territory tax",
                    "\\C",
                    "Integrated tax",
                    "\\C",
                    "Cess"
});

            this.objRtf.EndTable();

            // Merge settings go back to MergeRowNo 0 and lists holding only 0, the values used for
            // the title table. They stay that way for the number row, every banner and every data
            // table that follows.
            this.MergeRowNo = 0;
            rtfFunc.DefineArray(ref this.Mergecol1, new Object[]{
    0
});
            rtfFunc.DefineArray(ref this.Mergecol2, new Object[]{
    0
});


            // 8a
                 this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
            // Fills the column-number row, opened just above with the twelve widths still set.
            // That table is left open on purpose: the first section with rows closes it, or the
            // EndTable at the end of the method does if no section has any.
            rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
                         "\\C",
                    "1",
                    "\\C",
                    "2",
                    "\\C",
                    "3",
                    "\\C",
                    "4",
                    "\\C",
                    "5",
                    "\\C",
                    "6",
                    "\\C",
                    "7",
                    "\\C",
                    "8",
                    "\\C",
                    "9",
                    "\\C",
                   "10",
                    "\\C",
                    "11",
                    "\\C",
                    "12"
                    });

            // Selects the 8a rows from grd_2. The empty sort string keeps the order Select returns
            // by default. The same array variable is reused for 8b and 8c.
            System.Data.DataRow[] dr_8a = dt.Select("GoodsType='8a'", "");
            // With no 8a rows the whole block is skipped, so no banner and no total line appear
            // for this section.
            if (dr_8a.Length > 0)
            {

                // The banner is a single cell 15500 wide. This width is passed as it stands rather
                // than through DArrwid, unlike the multi-column layouts.
                rtfFunc.DefineArray(ref this.ColWidth, new Object[]{
    15500
});
                // Closes the table that is still open, which is the column-number row at this
                // point. Without this call, the banner would be added while that table is still
                // open.
                this.objRtf.EndTable();
                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "8 (a) Inputs held in stock (where invoice is available)"
});
                this.objRtf.EndTable();


                // Restores the twelve-column widths that the banner replaced. Each data cell below
                // depends on this count of columns.
                rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500,
    1500,
    1000,
    1200,
    3300,
    1000,
    1000,
    1200,
    1200,
    1200,
    1200,
    1200
}));

                // The data table opened here is not closed in this block. The next section's
                // EndTable, or the final one, closes it.
                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                i = 0;
                j = 0;
                // The section totals are declared inside this block, so they start at zero for
                // each section and cannot carry over from an earlier one.
                System.Decimal drcrnotevalue1 = default(System.Decimal);
                System.Decimal iamt1 = default(System.Decimal);
                System.Decimal samt1 = default(System.Decimal);
                System.Decimal camt1 = default(System.Decimal);
                System.Decimal csamt1 = default(System.Decimal);
                i = 0;
                while (i < dr_8a.Length)
                {
                    // j runs 1, 2, 3 and so on within the section. Each row prints serial, GSTIN,
                    // invoice number, invoice date, description, long UQC name and quantity, then
                    // five amounts formatted by FormatAmount.
                    j = j + 1;

                    // print record

                    rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
     "\\B",
     "\\C",
     j.ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["GSTIN"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoiceno"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoicedate"].ToString(),
     "\\B",
     "\\L",
      dr_8a[i]["Discription"].ToString(),
                    "\\B",
      "\\L",
     getUQC(dr_8a[i]["UQC"].ToString()),
                    "\\B",
    "\\L",
     dr_8a[i]["QTY"].ToString(),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["drcrnotevalue"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["camt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["samt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["iamt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["csamt"].ToString(), true)
 }
                    );

                    // Running totals are added up from the same cells that were just printed,
                    // using GstPrinter.CDec on their string form. For example, amounts of 100.50
                    // and 200.25 in camt give camt1 = 300.75 after two rows.
                    drcrnotevalue1 = drcrnotevalue1 + GstPrinter.CDec(dr_8a[i]["drcrnotevalue"].ToString());
                    camt1 = camt1 + GstPrinter.CDec(dr_8a[i]["camt"].ToString());
                    samt1 = samt1 + GstPrinter.CDec(dr_8a[i]["samt"].ToString());
                    iamt1 = iamt1 + GstPrinter.CDec(dr_8a[i]["iamt"].ToString());
                    csamt1 = csamt1 + GstPrinter.CDec(dr_8a[i]["csamt"].ToString());
                    i = i + 1;
                }

                // The total line leaves every cell empty except the description column, which
                // shows "Total", and the five amount columns. The "####0.00" format gives at least
                // one integer digit and exactly two decimals without grouping, such as 1234.5
                // becoming "1234.50". The result then goes through FormatAmount.
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\B",
    "\\C",
    "", 
    "\\B",
    "\\L",
    "",
    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\R",
    "Total",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
    "\\B",
    "\\R",
    objpcom.FormatAmount(drcrnotevalue1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(camt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(samt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(iamt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(csamt1.ToString("####0.00"), true)
});
            }
            //End 8a

            // 8b
            dr_8a = dt.Select("GoodsType='8b'", "");
            // 8b follows the same steps as 8a, using grd_2 rows whose GoodsType is '8b'. Its
            // serial numbers start again at 1.
            if (dr_8a.Length > 0)
            {

                rtfFunc.DefineArray(ref this.ColWidth, new Object[]{
    15500
});
                // Closes the 8a data table if 8a printed anything. Otherwise it closes the
                // column-number row that is still open.
                this.objRtf.EndTable();
                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "8 (b) Inputs contained in semi-finished or finished goods held in stock (where invoice is available)"
});
                this.objRtf.EndTable();


                // The twelve widths are set again after the banner, just as in 8a.
                rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500,
    1500,
    1000,
    1200,
    3300,
    1000,
    1000,
    1200,
    1200,
    1200,
    1200,
    1200
}));

                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                i = 0;
                j = 0;
                // These totals are new locals in this block's scope, so the sums shown in the 8b
                // total line cover only 8b rows.
                System.Decimal drcrnotevalue1 = default(System.Decimal);
                System.Decimal iamt1 = default(System.Decimal);
                System.Decimal samt1 = default(System.Decimal);
                System.Decimal camt1 = default(System.Decimal);
                System.Decimal csamt1 = default(System.Decimal);
                i = 0;
                while (i < dr_8a.Length)
                {
                    // Serial number within 8b, starting again at 1.
                    j = j + 1;

                    // print record

                    rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
     "\\B",
     "\\C",
     j.ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["GSTIN"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoiceno"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoicedate"].ToString(),
     "\\B",
     "\\L",
      dr_8a[i]["Discription"].ToString(),
                    "\\B",
      "\\L",
     getUQC(dr_8a[i]["UQC"].ToString()),
                    "\\B",
    "\\L",
     dr_8a[i]["QTY"].ToString(),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["drcrnotevalue"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["camt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["samt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["iamt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["csamt"].ToString(), true)
 }
                    );

                    // Accumulates 8b totals from the printed cells, just as 8a does.
                    drcrnotevalue1 = drcrnotevalue1 + GstPrinter.CDec(dr_8a[i]["drcrnotevalue"].ToString());
                    camt1 = camt1 + GstPrinter.CDec(dr_8a[i]["camt"].ToString());
                    samt1 = samt1 + GstPrinter.CDec(dr_8a[i]["samt"].ToString());
                    iamt1 = iamt1 + GstPrinter.CDec(dr_8a[i]["iamt"].ToString());
                    csamt1 = csamt1 + GstPrinter.CDec(dr_8a[i]["csamt"].ToString());
                    i = i + 1;
                }

                // 8b total line, with the same layout and number format as the 8a total.
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\B",
    "\\C",
    "", 
    "\\B",
    "\\L",
    "",
    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\R",
    "Total",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
    "\\B",
    "\\R",
    objpcom.FormatAmount(drcrnotevalue1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(camt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(samt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(iamt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(csamt1.ToString("####0.00"), true)
});
            }
            //End 8b

            // 8c
            dr_8a = dt.Select("GoodsType='8c'", "");
            // 8c follows the 8a pattern, using grd_2 rows whose GoodsType is '8c'. Its rows still
            // print invoice number and date from the row.
            if (dr_8a.Length > 0)
            {

                rtfFunc.DefineArray(ref this.ColWidth, new Object[]{
    15500
});
                // Closes whichever table is still open: the 8b data table, the 8a data table, or
                // the column-number row, depending on which earlier sections had rows.
                this.objRtf.EndTable();
                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "8 (c) Capital goods/plant and machinery held in stock"
});
                this.objRtf.EndTable();


                rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500,
    1500,
    1000,
    1200,
    3300,
    1000,
    1000,
    1200,
    1200,
    1200,
    1200,
    1200
}));

                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                i = 0;
                j = 0;
                // The 8c totals also start at zero here.
                System.Decimal drcrnotevalue1 = default(System.Decimal);
                System.Decimal iamt1 = default(System.Decimal);
                System.Decimal samt1 = default(System.Decimal);
                System.Decimal camt1 = default(System.Decimal);
                System.Decimal csamt1 = default(System.Decimal);
                i = 0;
                while (i < dr_8a.Length)
                {
                    // Serial number within 8c, starting again at 1.
                    j = j + 1;

                    // print record

                    rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
     "\\B",
     "\\C",
     j.ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["GSTIN"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoiceno"].ToString(),
     "\\B",
     "\\L",
     dr_8a[i]["invoicedate"].ToString(),
     "\\B",
     "\\L",
      dr_8a[i]["Discription"].ToString(),
                    "\\B",
      "\\L",
     getUQC(dr_8a[i]["UQC"].ToString()),
                    "\\B",
    "\\L",
     dr_8a[i]["QTY"].ToString(),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["drcrnotevalue"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["camt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["samt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["iamt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8a[i]["csamt"].ToString(), true)
 }
                    );

                    // Accumulates 8c totals.
                    drcrnotevalue1 = drcrnotevalue1 + GstPrinter.CDec(dr_8a[i]["drcrnotevalue"].ToString());
                    camt1 = camt1 + GstPrinter.CDec(dr_8a[i]["camt"].ToString());
                    samt1 = samt1 + GstPrinter.CDec(dr_8a[i]["samt"].ToString());
                    iamt1 = iamt1 + GstPrinter.CDec(dr_8a[i]["iamt"].ToString());
                    csamt1 = csamt1 + GstPrinter.CDec(dr_8a[i]["csamt"].ToString());
                    i = i + 1;
                }

                // 8c total line.
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\B",
    "\\C",
    "", 
    "\\B",
    "\\L",
    "",
    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\R",
    "Total",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
    "\\B",
    "\\R",
    objpcom.FormatAmount(drcrnotevalue1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(camt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(samt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(iamt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(csamt1.ToString("####0.00"), true)
});
            }
            //End 8c

            // 8d
            DataRow[] dr_8d = dt1.Select("GoodsType='8d'", "");
            // 8d rows come from two tables, both filtered on GoodsType '8d': grd_3 here and grd_4
            // on this line.
            DataRow[] dr_8d1 = dt2.Select("GoodsType='8d'", "");
            // The banner and table are printed if either source has rows. When only one source has
            // rows, the other loop just runs zero times.
            if ( dr_8d.Length > 0 || dr_8d1.Length>0)
            {

                rtfFunc.DefineArray(ref this.ColWidth, new Object[]{
    15500
});
                // Closes the last open table before the 8d banner.
                this.objRtf.EndTable();
                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\L",
    "8 (d) Inputs held in stock or inputs as contained in semi-finished /finished goods held in stock ( where invoice is not available)"
});
                this.objRtf.EndTable();

                rtfFunc.DefineArray(ref this.ColWidth, this.DArrwid(new Object[]{
    500,
    1500,
    1000,
    1200,
    3300,
    1000,
    1000,
    1200,
    1200,
    1200,
    1200,
    1200
}));

                this.objRtf.AddTable(ref this.ColWidth, ref this.LeftlineRemove, ref this.RightLIneRemove, ref this.TopLineDisplay, ref this.Mergecol1, ref this.Mergecol2, ref this.TopBorder, ref this.BottomBorder, ref this.LeftBorder, ref this.RightBorder, ref this.ColumnHeight, ref this.MergeRowNo, ref this.TableAlignment, ref this.ColDataAlignment, ref this.CellLeftMargin, ref this.CellRightMargin, ref this.CellTopMargin, ref this.CellBottomMargin, ref this.KeepRowtogether, this.inncol, ref this.MergeValue, ref this.TopBotBothBorder, ref this.CellAlignment, this.FontRotateOnMergeRow, ref this.strShowShadow);

                // j is reset once for the whole of 8d. The two loops below share it and also share
                // the five totals.
                i = 0;
                j = 0;
                System.Decimal drcrnotevalue1 = default(System.Decimal);
                System.Decimal iamt1 = default(System.Decimal);
                System.Decimal samt1 = default(System.Decimal);
                System.Decimal camt1 = default(System.Decimal);
                System.Decimal csamt1 = default(System.Decimal);
                i = 0;
                // The first loop prints grd_3 rows with their GSTIN but with invoice number and
                // date always blank.
                while (i < dr_8d.Length)
                {
                    j = j + 1;

                    // print record

                    rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
     "\\B",
     "\\C",
     j.ToString(),
     "\\B",
     "\\L",
     dr_8d[i]["GSTIN"].ToString(),
     "\\B",
     "\\L",
     "",
     "\\B",
     "\\L",
     "",
     "\\B",
     "\\L",
      dr_8d[i]["Discription"].ToString(),
                    "\\B",
      "\\L",
     getUQC(dr_8d[i]["UQC"].ToString()),
                    "\\B",
    "\\L",
     dr_8d[i]["QTY"].ToString(),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d[i]["drcrnotevalue"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d[i]["camt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d[i]["samt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d[i]["iamt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d[i]["csamt"].ToString(), true)
 }
                    );

                    // Totals from grd_3 rows, which the second loop continues to add to.
                    drcrnotevalue1 = drcrnotevalue1 + GstPrinter.CDec(dr_8d[i]["drcrnotevalue"].ToString());
                    camt1 = camt1 + GstPrinter.CDec(dr_8d[i]["camt"].ToString());
                    samt1 = samt1 + GstPrinter.CDec(dr_8d[i]["samt"].ToString());
                    iamt1 = iamt1 + GstPrinter.CDec(dr_8d[i]["iamt"].ToString());
                    csamt1 = csamt1 + GstPrinter.CDec(dr_8d[i]["csamt"].ToString());
                    i = i + 1;
                }


                // 8d
                // print record
                i = 0;
                // j is not reset here, so numbering carries on from the first loop. For example,
                // two grd_3 rows followed by one grd_4 row are numbered 1, 2 and 3. These grd_4
                // rows print blank GSTIN, invoice number and date cells.
                while (i < dr_8d1.Length)
                {
                    j = j + 1;

                    rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
     "\\B",
     "\\C",
     j.ToString(),
     "\\B",
     "\\L",
     "",
     "\\B",
     "\\L",
     "",
     "\\B",
     "\\L",
     "",
     "\\B",
     "\\L",
      dr_8d1[i]["Discription"].ToString(),
                    "\\B",
      "\\L",
     getUQC(dr_8d1[i]["UQC"].ToString()),
                    "\\B",
    "\\L",
     dr_8d1[i]["QTY"].ToString(),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d1[i]["drcrnotevalue"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d1[i]["camt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d1[i]["samt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d1[i]["iamt"].ToString(), true),
     "\\B",
     "\\R",
     objpcom.FormatAmount(dr_8d1[i]["csamt"].ToString(), true)
 }
                    );

                    // These go into the same totals, so the 8d total line adds up both sources.
                    drcrnotevalue1 = drcrnotevalue1 + GstPrinter.CDec(dr_8d1[i]["drcrnotevalue"].ToString());
                    camt1 = camt1 + GstPrinter.CDec(dr_8d1[i]["camt"].ToString());
                    samt1 = samt1 + GstPrinter.CDec(dr_8d1[i]["samt"].ToString());
                    iamt1 = iamt1 + GstPrinter.CDec(dr_8d1[i]["iamt"].ToString());
                    csamt1 = csamt1 + GstPrinter.CDec(dr_8d1[i]["csamt"].ToString());
                    i = i + 1;
                }






                // A single total line for both 8d sources. After this block, the one remaining
                // EndTable closes whatever is still open: the 8d data table, an earlier section's
                // data table, or the column-number row if no section had rows.
                rtfFunc.PrintInTable(ref this.objRtf, new Object[]{
    "\\B",
    "\\C",
    "", 
    "\\B",
    "\\L",
    "",
    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\R",
    "Total",
                    "\\B",
    "\\L",
    "",
                    "\\B",
    "\\L",
    "",
    "\\B",
    "\\R",
    objpcom.FormatAmount(drcrnotevalue1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(camt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(samt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(iamt1.ToString("####0.00"), true),
    "\\B",
    "\\R",
    objpcom.FormatAmount(csamt1.ToString("####0.00"), true)
});
            }
            //End 8d
            this.objRtf.EndTable();


        }


    }
}
