/*
 * Builds Form GST CMP-08, the statement of self-assessed tax, as RTF in the caller's RTF object,
 * using data from two DataSet tables. PrintRTF runs top to bottom in this order: page setup and
 * headings, a period table, taxpayer details from the first row of the "Info" table, a tax summary
 * built from "record" rows picked by their stype value, and then the verification and signature
 * block. Every table goes through the same AddTable call, which takes its layout state (borders,
 * column widths, line arrays, margins) by reference from static fields reached through
 * Displaycomman. Each section therefore sets the fields it needs before AddTable, and those values
 * carry over to later tables unless they are set again. Summary amounts add up in decimal totals
 * as rows are printed, so each totals row depends on the rows printed above it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using RTFDoc;
using System.Web;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Authentication;

namespace GstReporting.Displayform
{
    /// <summary>
    /// CMP08 holds no state of its own; its one method writes the form through the layout fields
    /// and helpers, such as numbercomma and getmonthname, that it reaches through Displaycomman.
    /// </summary>
    public class CMP08 : Displaycomman
    {
        /// <summary>
        /// Writes the whole form into mrtf. ds must hold an "Info" table with at least one row and
        /// a "record" table with an stype column. fyear is the start year of the financial year,
        /// and period must parse as an integer for the quarter label. A missing table makes
        /// ds.Tables[...] return null, so the first member access throws, and an empty "Info" table
        /// throws on Rows[0].
        /// </summary>
        public static void PrintRTF(RTF mrtf, DataSet ds, int fyear, string period)
        {


            string fname = "CMP08.rtf";
            string mtext = "";
            // Set before PageSettings, because PageSettings reads it by reference together with
            // the inherited margin and printer fields.
            pageorientation = 1;

            mrtf.Alignment("L");
            mrtf.Add(ref fname);




            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");


            mrtf.NewParaGraph();
            // Base text is 10 point and not bold; each later heading sets fontsize and fontbold
            // and then applies them, because FontSize and FontBold read the fields at the moment
            // they run.
            fontsize = "10";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);



            mrtf.NewParaGraph();
            // The title is 16 point bold, and the rule reference under it drops back to 11 point
            // regular.
            mtext = "Form GST CMP - 08";
            fontsize = "16";
            fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref mtext);


            mrtf.NewParaGraph();
            mtext = "[See rule 62]";
            fontsize = "11";
            fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref mtext);
            mrtf.NewParaGraph();


            mrtf.NewParaGraph();
            fontsize = "16";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mtext = "Statement for payment of self-assessed tax";
            mrtf.TypeText(ref mtext);
            mrtf.NewParaGraph();

            mrtf.NewParaGraph();
            mrtf.Alignment("L");

            fontbold = false;
            fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            string fy;

            // Builds the financial-year label from the start year and the last two digits of the
            // next year. For example, 2023 gives "2023-" plus "2024".Substring(2, 2), which is
            // "2023-24". The next year must have at least four digits, or Substring throws.
            fy = fyear.ToString() + "-" + Convert.ToString(fyear + 1).Substring(2, 2);


            // Outer borders are off for the heading tables, so the period lines print as plain
            // labelled text.
            BottomBorder = false;
            TopBorder = false;
            RightBorder = false;
            LeftBorder = false;


            // Sets up a three-column table. In each PrintInTable row below, the leading "\L" entry
            // is followed by one text entry per column, here an empty first cell, a label and its
            // value.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 12000, 14000, 16000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[] { 2, 3 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "Financial Year", fy });
            // getmonthname turns the numeric period into the text printed as the quarter.
            // Convert.ToInt32 throws FormatException if period is not a whole number, and a null
            // string gives 0.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "Quarter", getmonthname(Convert.ToInt32(period)) });


            mrtf.EndTable();


            // A second borderless table with one blank row adds vertical space. It reuses the
            // colwidth and TopLineDisplay values still in force from the first table and only
            // widens the line-removal arrays to all three columns.
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "", "" });


            mrtf.EndTable();
            mrtf.NewParaGraph();
            // This first Info row supplies the details here and also the signature fields near the
            // end; any further rows are not read.
            DataRow dr = ds.Tables["Info"].Rows[0];

            string GSTIN = dr["GSTIN"].ToString();

            // Borders come back on and the line arrays are reset to {0} for the boxed detail
            // tables of items 1 and 2.
            BottomBorder = true;
            TopBorder = true;
            RightBorder = true;
            LeftBorder = true;

            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[] { 0 });
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 3000, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "1.", "GSTIN", GSTIN });

            mrtf.EndTable();

            // Item 2 needs an extra narrow column for the (a) to (d) sub-labels, so a four-column
            // table replaces the three-column one used for the GSTIN, with the same border
            // settings.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 1000, 3000, 16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Each detail value goes through ToString, so a DBNull column prints as an empty
            // string instead of throwing.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "2.", "(a)", "Legal name", dr["LegalName"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "(b)", "Trade name", dr["TradeName"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "(c)", "ARN", dr["AckNo"].ToString() });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "(d)", "Date of filing", dr["FilDate"].ToString() });


            mrtf.EndTable();
            mrtf.NewParaGraph();


            fontbold = false;
            fontsize = "11";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);

            TopBorder = false;
            RightBorder = false;
            BottomBorder = false;
            LeftBorder = false;


            // A single full-width borderless table holds the section 3 heading and the note under
            // it.
            rtfFunc.DefineArray(ref colwidth, new Object[] { 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", @"\B", "3.Summary of self-assessed liability" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", @"\B", "(Net of advances, credit and debit notes and any other adjustment due to amendments etc.)" });

            mrtf.EndTable();

            // After the heading table ends, the amount note is written centred in three pieces,
            // with the rupee sign from clspcommon.GetRupeeSign passed through WriteRawText between
            // the two literal parts. MoveNextRow and EndTable then close that output.
            mrtf.Alignment("C");
            mrtf.FontBold(ref fontbold);
            string myStr = "(Amount in ";
            mrtf.WriteRawText(myStr);
            myStr = clspcommon.GetRupeeSign();
            mrtf.WriteRawText(myStr);
            myStr = "in all tables)";
            mrtf.TypeTableText(ref myStr);
            mrtf.MoveNextRow();

            mrtf.EndTable();
            mrtf.NewParaGraph();


            // The summary uses 9 point text with full borders and seven columns, and
            // TopLineDisplay lists all seven.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            BottomBorder = true;
            TopBorder = true;
            RightBorder = true;
            LeftBorder = true;

            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 0 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 0 });

            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 6000, 8000, 10000, 12000, 14000, 16000 });
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[] { 1, 2, 3, 4, 5, 6, 7 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Header row of column titles, followed by a row that numbers the columns 1 to 7.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", @"\B", "Sr.No.", @"\B", "Description", @"\B", "Value", @"\B", "Integrated Tax", @"\B", "Central Tax", @"\B", "State/UT Tax", @"\B", "Cess" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", @"\B", "1", @"\B", "2", @"\B", "3", @"\B", "4", @"\B", "5", @"\B", "6", @"\B", "7" });

            DataRow[] dRow;
            // Select filters "record" on its stype column, and only the first match is used.
            // Duplicate rows for the same stype are therefore ignored, and a missing row prints
            // the placeholder values instead.
            dRow = ds.Tables["record"].Select("stype='out_sup'");

            // The value total and the four tax-head totals start at zero, so an absent row adds
            // nothing to rows 3 and 5.
            decimal totval, totiamt, totcamt, totsamt, totcsamt;
            totcsamt = totsamt = totcamt = totiamt = totval = 0;
            if (dRow.Length > 0)
            {

                // Outward supplies carry value, central tax and state tax only; integrated tax and
                // cess stay zero and print as "-". Convert.ToDecimal throws on DBNull, so these
                // columns must hold numbers whenever the row exists.
                totval = Convert.ToDecimal(dRow[0]["txval"]);
                totiamt = 0;
                totcamt = Convert.ToDecimal(dRow[0]["camt"]);
                totsamt = Convert.ToDecimal(dRow[0]["samt"]);
                totcsamt = 0;
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "1", @"\L", "Outward supplies (including exempt supplies)",
                            @"\R", numbercomma(dRow[0]["txval"].ToString()) ,
                            @"\R", "-", @"\R", numbercomma(dRow[0]["camt"].ToString()) ,
                            @"\R", numbercomma(dRow[0]["samt"].ToString()) , @"\C", "-"
                });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "1", @"\L", "Outward supplies (including exempt supplies)",
                            @"\C",  "-" ,
                            @"\R", "0.00", @"\R", "0.00" ,
                            @"\R", "0.00" , @"\C", "-"
                });
            }

            // Reverse-charge inward supplies add to all five totals, which makes row 3 the sum of
            // rows 1 and 2.
            dRow = ds.Tables["record"].Select("stype='in_sup'");
            if (dRow.Length > 0)
            {
                totval = totval + Convert.ToDecimal(dRow[0]["txval"]);
                totiamt = totiamt + Convert.ToDecimal(dRow[0]["iamt"]);
                totcamt = totcamt + Convert.ToDecimal(dRow[0]["camt"]);
                totsamt = totsamt + Convert.ToDecimal(dRow[0]["samt"]);
                totcsamt = totcsamt + Convert.ToDecimal(dRow[0]["csamt"]);
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "2", @"\L", "Inward supplies attracting reverse charge including import of services",
                            @"\R", numbercomma(dRow[0]["txval"].ToString()),
                            numbercomma(dRow[0]["iamt"].ToString()),
                            numbercomma(dRow[0]["camt"].ToString()),
                            numbercomma(dRow[0]["samt"].ToString()),
                            numbercomma(dRow[0]["csamt"].ToString())
                });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "2", @"\L", "Inward supplies attracting reverse charge including import of services",
                            @"\R", "0.00","\\R", "0.00" , @"\R", "0.00",
                            @"\R", "0.00" , @"\R", "0.00"
                });
            }
            // Example: an out_sup camt of 100 plus an in_sup camt of 20 prints 120 under Central
            // Tax in this row.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "3", @"\L", "Tax payable (1 + 2)",
                            @"\R", numbercomma(totval.ToString()),
                            @"\R", numbercomma(totiamt.ToString()) ,
                            @"\R", numbercomma(totcamt.ToString()) ,
                            @"\R", numbercomma(totsamt.ToString()), @"\R", numbercomma(totcsamt.ToString())
            });

            // Interest adds to the four tax totals but not to the value total, so row 5 is row 3's
            // tax plus interest. Continuing the example, an intr_pay camt of 5 makes row 5 show
            // 125, and the value column of rows 4 and 5 prints "-".
            dRow = ds.Tables["record"].Select("stype='intr_pay'");
            if (dRow.Length > 0)
            {
                totiamt = totiamt + Convert.ToDecimal(dRow[0]["iamt"]);
                totcamt = totcamt + Convert.ToDecimal(dRow[0]["camt"]);
                totsamt = totsamt + Convert.ToDecimal(dRow[0]["samt"]);
                totcsamt = totcsamt + Convert.ToDecimal(dRow[0]["csamt"]);
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "4", @"\L", "Interest payable, if any",
                            @"\C",  "-",  @"\R", numbercomma(dRow[0]["iamt"].ToString()) ,
                            @"\R", numbercomma(dRow[0]["camt"].ToString()) ,
                            @"\R", numbercomma(dRow[0]["samt"].ToString()) , @"\R", numbercomma(dRow[0]["csamt"].ToString())
                });
            }
            else
            {
                rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "4", @"\L", "Interest payable, if any", @"\C", "-", @"\R", "0.00", @"\R", "0.00", @"\R", "0.00", @"\R", "0.00" });
            }

            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\R", "5", @"\L", "Tax & interest paid", @"\C", "-", @"\R", numbercomma(totiamt.ToString()), @"\R", numbercomma(totcamt.ToString()), @"\R", numbercomma(totsamt.ToString()), @"\R", numbercomma(totcsamt.ToString()) });





            mrtf.EndTable();

            // Two blank paragraphs separate the summary table from section 4.
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


            fontsize = "12";
            fontbold = true;
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");
            mtext = "4.Verification";
            mrtf.TypeText(ref mtext);
            mrtf.NewParaGraph();


            // The declaration prints in 9 point regular, followed by three blank paragraphs that
            // leave space before the signature block.
            fontbold = false;
            fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mtext = "I hereby solemnly affirm and declare that the information given herein above is true and correct to the best of my knowledge and belief and nothing has been concealed therefrom.";
            mrtf.TypeText(ref mtext);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();



            fontbold = false;
            mrtf.FontBold(ref fontbold);


            // Borderless four-column layout: Place and Date with their values sit on the left, and
            // the signature captions, signatory name and designation sit in the right-aligned last
            // column.
            LeftBorder = false;
            BottomBorder = false;
            RightBorder = false;
            TopBorder = false;

            rtfFunc.DefineArray(ref colwidth, new Object[] { 1000, 7500, 11000, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1, 2, 3, 4 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1, 2, 3, 4 });
            rtfFunc.DefineArray(ref TopLineDisplay, new Object[] { 0 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // These come from the same Info row as the taxpayer details; DBNull values print as
            // empty text.
            string AuthSignatury = dr["AuthSignatury"].ToString();
            string AuthDesig = dr["AuthDesig"].ToString();
            string ReturnPlace = dr["ReturnPlace"].ToString();
            string ReturnDate = dr["ReturnDate"].ToString();

            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "\\B", "", "","", @"\R", @"\B", "Signature" });


            // The empty row leaves room for the signature under the "Signature" caption.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L",  "", "", "", @"\R", "" });

            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "\\B", "Place:", ReturnPlace,"", @"\R", @"\B", "Name of Authorized Signatory" });



            // The signatory's name goes directly under its caption, and the designation row below
            // follows the same pattern.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", "", "", @"\R",  AuthSignatury });

            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "\\B", "Date:", ReturnDate,"", @"\R", @"\B", "Designation /Status" });
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "", @"\L", "" ,"", @"\R",  AuthDesig });


            mrtf.EndTable();

      
           
            // The closing table has only a bottom border. colwidth is set again to a single 16000
            // column just before AddTable, so that is the width in force when the table is added.
            mrtf.NewParaGraph();
            TopBorder = false;
            RightBorder = false;
            LeftBorder = false;
            BottomBorder = true;
            rtfFunc.DefineArray(ref colwidth, new Object[] { 500, 16000 });
            rtfFunc.DefineArray(ref LeftLineRemove, new Object[] { 1 });
            rtfFunc.DefineArray(ref RightLineRemove, new Object[] { 1 });
       
            rtfFunc.DefineArray(ref colwidth, new Object[] {  16000 });
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            // A one-cell row with a fixed label ends the document; nothing from ds is printed
            // here.
            rtfFunc.PrintInTable(ref mrtf, new Object[] { @"\L", "BrineVik: "});
            mrtf.EndTable();





        }


    }
}
