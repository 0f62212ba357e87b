/*
 * Writes a purchase register as an RTF document through the RTF object passed to PrintRTF.
 * PrintRTF sets up the page and prints centred heading lines, then a GSTIN and name table and a
 * period table taken from the first row of the inherited data set, and finally hands over to
 * PrintPoint4 for the register grid. Every table is built the same way: shared fields such as
 * colwidth, the border flags and TopLineDisplay are set, AddTable reads them, PrintInTable fills
 * rows and EndTable closes the table, so a setting left in a field carries into the next table
 * unless it is reset. FunFillB2B and LineItemFillB2B turn TblB2B invoices and their child item
 * rows into 26-cell rows, passing cell text through the shared z fields, and PrintDeclaration
 * prints a signed declaration block.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using EvraNia.Function;
using EvraNia.CommFunctions;
using RTFDoc;

namespace GstReporting
{
    public class PurchReg : GSTRJson.GSTR
    {

        #region Declearations

        /// <summary>
        /// Column settings handed to AddTable by reference. They start as empty arrays, so a table
        /// whose settings were never set through DefineArray gets an empty array rather than null.
        /// Once set, they keep their values for every later table until they are set again.
        /// </summary>
        private short[] colwidth = new short[0], LeftLineRemove = new short[0], RightLineRemove = new short[0],
            TopLineDisplay = new short[0], BottomLineDisplay = new short[0], MergeCols1 = new short[0],
            MergeCols2 = new short[0], RemoveTopBorder = new short[0];
        /// <summary>
        /// Margins are passed to PageSettings as text, and fontsize is passed to FontSize as text.
        /// </summary>
        private string fontsize = "", LeftMargin = ".5", RightMargin = ".5", TopMargin = ".5", BotMargin = ".5";
        private string ClintID;
        private int AssYear;
        private int Period;
        private RTFDoc.RTF mrtf;
        private bool fontbold, italic;
        /// <summary>
        /// Second argument of every FontSize call. It is never assigned in this class, so it always
        /// goes in as 0.
        /// </summary>
        private byte fb;
        bool uLine, line, FirstPage = true, col136printer;
        short pageorientation, samefontforwhole = 16;
        byte shirnk;
        private string FontSize = "12";
        private bool FontBold = true, TopBorder, BottomBorder, LeftBorder, RightBorder;
        private short ColumnHeight = 100;
        private string TableAlignment = "L", ColDataAlignment = "C";
        private bool KeepRowtogether = true;
        short MergeRowNo,
                       CellLeftMargin, CellRightMargin, CellTopMargin,
                       CellBottomMargin;
        bool inncol;
        byte TopBotBothBorder;
        String MergeValue = "", CellAlignment = "";
        bool FontRotateOnMergeRow;
        string strShowShadow = "";
        byte DosFont = 13;
        RTFFunctions rtfFunc = new RTFFunctions();
        private string TypeText, TypeTableText;
        DataSet dsVat = new DataSet();
        string[] Arr;
        bool FontUnderline;
        /// <summary>
        /// Cell texts for one table row. The print methods assign the cells they need and pass z1
        /// onward to PrintInTable, so a value left from a previous row stays in place unless it is
        /// cleared first.
        /// </summary>
        string z0, z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26, z27, z28, z29;
        #endregion

        int iyear;
        string sPeriod;
        /// <summary>
        /// Only stores the year and period for the header. The data set and the 2 go to the base
        /// constructor, and the print methods read the inherited data.
        /// </summary>
        public PurchReg(DataSet ds, int year, string period) : base(ds, 2)
        {
            this.iyear = year;
            this.sPeriod = period;
        }

        /// <summary>
        /// Builds the register in a fixed order: file and page setup, the heading lines, the
        /// identity and period tables, then PrintPoint4. The mrtf parameter, not the field of the
        /// same name, receives every call.
        /// </summary>
        public void PrintRTF(RTF mrtf)
        {
            string fname = "";
            string txt = "";

            pageorientation = 1; mrtf.Alignment("L");

            fname = "Purchase_register.rtf";
            mrtf.Add(ref fname);
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            mrtf.Alignment("C");
            mrtf.NewParaGraph();

            txt = "Government of India/State";
            // Each heading line sets bold and size before its text. The department line below has
            // no font calls of its own, so it follows these settings.
            fontsize = "10"; fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref txt);
            mrtf.NewParaGraph();

            txt = "Department of ---------";
            mrtf.TypeText(ref txt);
            mrtf.NewParaGraph();

            txt = "Form Purchase Register";
            fontsize = "16"; fontbold = true;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref txt);
            mrtf.NewParaGraph();

            txt = "[See Rule…..]";
            fontsize = "11"; fontbold = false;
            mrtf.FontBold(ref fontbold);
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.TypeText(ref txt);
            mrtf.NewParaGraph();

            fontsize = "12";
            mrtf.FontSize(ref fontsize, ref fb);
            txt = "Purchase Register";
            mrtf.TypeText(ref txt);
            mrtf.NewParaGraph();

            string GSTIN = "", sgstin, returnMon, returnYear;
            returnMon = returnYear = GSTIN = "";
            // Requires data.Tables[0] to have at least one row with "GSTIN" and "LegalNamePAN"
            // columns (the name row below); an empty table throws here.
            sgstin = data.Tables[0].Rows[0]["GSTIN"].ToString();
            returnMon = sPeriod;
            returnYear = iyear.ToString();

            // The first two characters of the GSTIN become SupStateCode, so a GSTIN starting "27"
            // gives "27". A GSTIN of two characters or fewer leaves it empty.
            if (sgstin.Length > 2)
            {
                SupStateCode = sgstin.Substring(0, 2);
            }
            else
            {
                SupStateCode = "";
            }
            mrtf.NewParaGraph();
            mrtf.Alignment("L");
            fontbold = false; fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Three width values give three columns, matching the three texts of each row below:
            // number, label and value.
            rtfFunc.DefineArray(ref colwidth, 500, 6000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                          ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                          ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Formatting codes such as \\C, \\B and \\L are passed ahead of the cell text they
            // apply to, so each row here yields three cells.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "1.", "\\L", "\\B", "GSTIN:", "\\L", sgstin);
            // LegalNamePAN is read from the same first row as the GSTIN.
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "2.", "\\L", "\\B", "Name of the Taxable Person:", "\\L", data.Tables[0].Rows[0]["LegalNamePAN"].ToString());
            mrtf.EndTable();

            fontbold = false; fontsize = "10";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            LeftBorder = BottomBorder = RightBorder = TopBorder = false;
            // Six columns for the period row: number, label, month label, month, year label and
            // year. returnMon is the period string given to the constructor, unchanged.
            rtfFunc.DefineArray(ref colwidth, 500, 1500, 2500, 4000, 5000, 15000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                               ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            rtfFunc.PrintInTable(ref mrtf, "\\C", "\\B", "3.", "\\L", "\\B", "Period:", "\\L", "\\B", "Month:", "\\L", returnMon, "\\L", "\\B", "Year", "\\L", returnYear);
            mrtf.EndTable();




            mrtf.NewParaGraph();
            // PrintPoint4 is given a new empty table, and the grid rows it prints are blank.
            DataTable tbl = new DataTable();
            PrintPoint4(mrtf, tbl);


        }

        /// <summary>
        /// Prints the register grid as three tables. The first two together form the header: a
        /// 15-column title row and a 16-column continuation row. The third is a bordered table with
        /// the column numbers and four blank rows.
        /// </summary>
        private void PrintPoint4(RTF mrtf, DataTable tbl)
        {
            fontbold = false; fontsize = "9";
            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            // The first header row has no bottom border and the second has no top border, so each
            // heading reads as one cell across both rows. Phrases cut off in the first row, such
            // as "Period in which ", continue in the second.
            LeftBorder = RightBorder = TopBorder = true;
            BottomBorder = false;
            // Fifteen columns. The step from 10000 to 12000 makes the eleventh column, under Debit
            // / Credit Note, twice as wide as its neighbours.
            rtfFunc.DefineArray(ref colwidth, 800, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                       ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                       ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                       ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "S.No", "Supplier Name", "Invoice No.", "Invoice Date", "Invoice Amount", "Input Tax", "Period in which ", "Whether uploded by the ", "Invoice Amended by ", "If uploded by the ", "Debit / Credit Note Issued Against the Invoice", "Period when invocie ", "Whether Whole Credit ", "Pending Credit", "Whether any action is ");
            mrtf.EndTable();

            LeftBorder = RightBorder = true;
            BottomBorder = TopBorder = false;
            // Lists columns 11 and 12, the No. and Amount cells, in TopLineDisplay while this
            // row's TopBorder is off.
            rtfFunc.DefineArray(ref TopLineDisplay, 11, 12);
            // Adding 11000 splits the wide eleventh column in two, giving 16 columns so that "No."
            // and "Amount" sit beneath the Debit / Credit Note heading.
            rtfFunc.DefineArray(ref colwidth, 800, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 11000, 12000, 13000, 14000, 15000, 16000);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                       ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                       ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                       ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            rtfFunc.PrintInTable(ref mrtf, "\\C", "", "", "", "", "", "", "send in the GSTR-2", "supplier or self uploded", "(Self / Counter Party)", "supplier, action taken", "No.", "Amount", "accepted by us", "Received (YES / NO)", "", "pending to avail credit etc");
            mrtf.EndTable();

            LeftBorder = RightBorder = BottomBorder = TopBorder = true;
            // Resets the shared TopLineDisplay so the numbered table does not carry over the
            // header-row setting. colwidth is still the 16-column layout.
            rtfFunc.DefineArray(ref TopLineDisplay, 0);
            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                               ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                               ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                               ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);


            // Column numbers (1) to (16), one for each column of the current layout.
            z1 = "(1)"; z2 = "(2)";
            z3 = "(3)";
            z4 = "(4)";
            z5 = "(5)";
            z6 = "(6)";
            z7 = "(7)";
            z8 = "(8)";
            z9 = "(9)";
            z10 = "(10)";
            z11 = "(11)";
            z12 = "(12)";
            z13 = "(13)";
            z14 = "(14)";
            z15 = "(15)";
            z16 = "(16)";

            rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            // Clearing the fields first makes the four rows below print as empty, left-aligned
            // cells.
            z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = "";

            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);
            rtfFunc.PrintInTable(ref mrtf, "\\L", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16);

            mrtf.EndTable();
            mrtf.NewParaGraph();



        }

        /// <summary>
        /// Prints B2B invoices grouped by supplier. For each distinct non-empty ctin in TblB2B, it
        /// filters the table's default view to that ctin and prints each invoice through
        /// LineItemFillB2B.
        /// </summary>
        private void FunFillB2B(RTF mrtf)
        {
            DataView dv = data.Tables["TblB2B"].DefaultView;

            // The distinct ctin list is taken before this method sets any row filter, so it comes
            // from the view as it stands on entry.
            DataTable dtCtin = dv.ToTable(true, "ctin");

            if (dtCtin.Rows.Count <= 0)
            {
                return;
            }

            foreach (DataRow dr in dtCtin.Rows)
            {
                if (!string.IsNullOrEmpty(dr["ctin"].ToString()))
                {
                    z1 = z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";
                    z1 = dr["ctin"].ToString();

                    // Single quotes in the ctin are doubled so the filter expression stays valid;
                    // for example, O'K becomes 'O''K'. The filter remains on the table's
                    // DefaultView after the loop ends.
                    dv.RowFilter = string.Format("ctin = '{0}'", dr["ctin"].ToString().Replace("'", "''"));

                    // When no invoices match, the supplier still gets a row that holds only z1.
                    if (dv.Count == 0)
                    {
                        rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
                    }

                    for (int j = 0; j < dv.Count; j++)//B2B Invoice
                    {
                        // Clears every cell but z1, so each invoice starts from the supplier
                        // alone. z2 to z4, z16 and z17 then hold invoice values that
                        // LineItemFillB2B leaves untouched and repeats on each item row.
                        z2 = z3 = z4 = z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z16 = z17 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";
                        DataRowView drv = dv[j];
                        z2 = drv["reference"].ToString();
                        z3 = ValDate(drv["idt"]);
                        z4 = ConvertToNum(drv["val"]).ToString();
                        z17 = drv["pos"].ToString();
                        z16 = drv["rchrg"].ToString();
                        // Item rows come through the RelB2B relation, which must exist in the data
                        // set; GetChildRows throws otherwise.
                        DataRow[] drItem = drv.Row.GetChildRows("RelB2B");
                        LineItemFillB2B(mrtf, drItem, "b2b");
                    }


                }
            }
        }

        /// <summary>
        /// Prints one row per item of an invoice, filling the item cells z5 to z15 and z18 to z26
        /// while keeping the invoice cells set by the caller. An invoice without items gets a
        /// single row of invoice cells.
        /// </summary>
        private void LineItemFillB2B(RTF mrtf, DataRow[] dritems, string InvType)
        {
            if (dritems.Length == 0)
            {
                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
            }

            for (int i = 0; i < dritems.Length; i++)
            {
                DataRow drItem = dritems[i];
                z5 = z6 = z7 = z8 = z9 = z10 = z11 = z12 = z13 = z14 = z15 = z18 = z19 = z20 = z21 = z22 = z23 = z24 = z25 = z26 = "";
                // For "exp" and "at", the item cells stay empty, so each item prints with invoice
                // values only.
                if (InvType != "exp" && InvType != "at")
                {
                    // A ty of "G" becomes Goods and "S" becomes Services; any other value leaves
                    // the cell empty.
                    if (drItem["ty"].ToString() == "G")
                    {
                        z5 = "Goods";
                    }
                    else if (drItem["ty"].ToString() == "S")
                    {
                        z5 = "Services";
                    }

                    z6 = drItem["hsn_sc"].ToString();

                    if (InvType != "at")
                    {
                        z7 = ConvertToNum(drItem["txval"]).ToString();
                    }
                    z8 = ConvertToNum(drItem["irt"]).ToString();
                    z9 = ConvertToNum(drItem["iamt"]).ToString();

                    // Among the types that reach this point, only "b2b" fills the CGST and SGST
                    // rate and amount; for any other type these cells stay empty.
                    if (InvType == "b2b" || InvType == "exp" || InvType == "at")
                    {
                        z10 = ConvertToNum(drItem["crt"]).ToString();
                        z11 = ConvertToNum(drItem["camt"]).ToString();
                        z12 = ConvertToNum(drItem["srt"]).ToString();
                        z13 = ConvertToNum(drItem["samt"]).ToString();
                    }
                    // CessRate and CessAmt are read only when the item table has them; otherwise
                    // the cess cells stay empty.
                    if (drItem.Table.Columns.Contains("CessRate"))
                    {
                        z14 = ConvertToNum(drItem["CessRate"]).ToString();
                        z15 = ConvertToNum(drItem["CessAmt"]).ToString();
                    }
                    else
                    {
                        z14 = "";
                        z15 = "";
                    }

                    // INPUT maps to "ip", CAPITAL to "cp", and anything else, including an empty
                    // value, to "no".
                    string InputType = drItem["eligibilitytype"].ToString() == "INPUT" ? "ip" : (drItem["eligibilitytype"].ToString() == "CAPITAL" ? "cp" : "no");

                    z18 = InputType;
                    // The available group is ordered IGST, SGST, CGST, cess, while the used group
                    // below runs CGST, IGST, SGST, cess. Header order has to follow these cells.
                    z19 = ConvertToNum(drItem["igstavbl"]).ToString();
                    z20 = ConvertToNum(drItem["sgstavbl"]).ToString();
                    z21 = ConvertToNum(drItem["cgstavbl"]).ToString();
                    z22 = ConvertToNum(drItem["cessavbl"]).ToString();
                    z23 = ConvertToNum(drItem["cgstused"]).ToString();
                    z24 = ConvertToNum(drItem["igstused"]).ToString();
                    z25 = ConvertToNum(drItem["sgstused"]).ToString();
                    z26 = ConvertToNum(drItem["cessused"]).ToString();
                }

                rtfFunc.PrintInTable(ref mrtf, "\\C", z1, z2, z3, z4, z5, z6, z7, z8, z9, z10, z11, z12, z13, z14, z15, z16, z17, z18, z19, z20, z21, z22, z23, z24, z25, z26);
            }
        }

        /// <summary>
        /// Prints the closing declaration paragraph and a borderless three-row block with place,
        /// date and the signature caption.
        /// </summary>
        private void PrintDeclaration(RTF mrtf, DataTable tbl)
        {
            mrtf.NewParaGraph();
            string Place = "";
            string DeclMon = "";
            string DeclYear = "______________________";
            string Name = "";
            fontsize = "10"; fontbold = true;

            mrtf.FontSize(ref fontsize, ref fb);
            mrtf.FontBold(ref fontbold);
            mrtf.Alignment("L");

            // DeclYear's underscores are joined directly between "I" and "hereby".
            TypeText = "I" + DeclYear + "hereby declare that the information given in this statement is true, correct and complete in every respect. I" +
                       " further declare that I have the legal authority to submit this statement.";

            mrtf.TypeText(ref TypeText);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            fontbold = false;
            mrtf.FontBold(ref fontbold);
            LeftBorder = false; BottomBorder = false; RightBorder = false; TopBorder = false;
            rtfFunc.DefineArray(ref colwidth, 1000, 9000, 10500, 15000);
            // Columns 1 to 4 are listed in both LeftLineRemove and RightLineRemove. These shared
            // fields keep the lists for any later table built by this object.
            rtfFunc.DefineArray(ref LeftLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref RightLineRemove, 1, 2, 3, 4);
            rtfFunc.DefineArray(ref TopLineDisplay, 0);

            mrtf.AddTable(ref colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder,
                          ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment,
                          ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                          ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Place, DeclMon and Name are empty strings, so these rows print only their labels and
            // the signature caption.
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Place :", "\\L", "\\B", Place, "", "\\L", "\\B", Name);
            rtfFunc.PrintInTable(ref mrtf, "\\L", "", "\\L", "", "", "\\C", "");
            rtfFunc.PrintInTable(ref mrtf, "\\L", "Date :", "\\B", DeclMon, "\\R", "", "\\C", "(Signature of Authorized Person)");
            mrtf.EndTable();

            mrtf.NewParaGraph();
        }

    }
}
