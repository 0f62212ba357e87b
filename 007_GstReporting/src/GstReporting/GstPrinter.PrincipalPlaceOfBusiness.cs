/*
 * Prints the principal place of business section into the shared rtfDocument as a run of separate
 * tables, in order: a four-column address grid, a contact heading, a contact grid, a
 * nature-of-premises row, an activity heading, and a 13-box activity checkbox grid. Each method
 * reads only the first row of dtAddress for an id, an address type, a premises code and a string
 * of activity flags, then uses the id, the type and the class field Codeno to fetch one address
 * row from Pridedor. Both methods share class-level state: rtfDocument, Colwidth and the other
 * layout arrays passed to AddTable, and FontName. Every table follows the same order: set
 * Colwidth, call AddTable, print rows with MoveNextRow, then call EndTable. The two methods
 * produce the same layout and read the same data, and differ only in their heading texts.
 */
using System;
using RTFDoc;
using Excel;
using System.Data;
using NativeExcel;
using EvraNia;
using Newtonsoft.Json;


using System.Web;
using System.Data.SqlClient;
using GSTExtLib;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

using GSTRJson;
using Microsoft.Practices.EnterpriseLibrary.Data;
using HtmlAgilityPack;

namespace GstReporting
{
    public partial class GstPrinter
    {
        //Function to Print 9.Principal Place Of Business in Registertion Form REG-01
        private void Print_Principal_Place_of_Business(DataTable dtAddress)
        {
            // When dtAddress has no rows these defaults stand, so the lookup runs with id 0 and
            // type 0 and the section still prints, with a blank premises cell and every activity
            // box unchecked; dtAddress itself must not be null, because .Rows is read without a
            // check.
            int rowno = 0, AddressType = 0;
            string NaturePremises = "";
            string NatureBusActivity = "";
            if (dtAddress.Rows.Count > 0)
            {
                // Only the first row of dtAddress is read; later rows are ignored. An empty or
                // non-numeric value, which includes a DBNull column since its ToString gives "",
                // reads as 0, the same as an empty table.
                int.TryParse(dtAddress.Rows[0]["Addressid"].ToString(), out rowno);
                int.TryParse(dtAddress.Rows[0]["AddressType"].ToString(), out AddressType);
                // NaturePremises stays a raw string and is compared with "1" to "5" further down,
                // and NatureBusActivity stays a string of per-box flag characters read by
                // position.
                NaturePremises = dtAddress.Rows[0]["NaturePremises"].ToString();
                NatureBusActivity = dtAddress.Rows[0]["NatureBusActivity"].ToString();
            }
            // dtr may be null, and every read below tests for that and prints an empty value
            // instead, so a failed lookup gives a blank address and contact grid rather than an
            // exception. A row without one of the named columns would still throw from the DataRow
            // indexer.
            DataRow dtr = new EvraNia.Pridedor().GetClientDetailAddressDro("Address", Codeno, rowno, AddressType);
            string numb = "";
            string numb2 = "";
            
            // The four widths add up to 2000+3400+2000+3400 = 10800, the same total as the
            // single-column tables, so every table in this section has the same overall width.
            // Colwidth is a shared field that AddTable reads, so it has to be redefined before
            // each AddTable call.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));

            // AddTable receives the whole set of shared layout fields by ref. This method changes
            // only Colwidth and, for the checkbox grid, LeftLineRemove and RightLineRemove, so
            // every other setting keeps whatever value the class already holds.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            // Trim removes stored padding, and a DBNull column prints as an empty cell because its
            // ToString gives "".
            numb = dtr != null ? dtr["flatno"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["hno"].ToString().Trim() : "";


            // The array holds two label and value pairs with their format markers, which fills the
            // four columns defined above, and MoveNextRow closes the row before the next pair is
            // printed.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Building No/Flat No", @"\B", @"\L", numb, @"\L", "Floor No", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The premises name comes from the bunm column and the road from the street column.
            numb = dtr != null ? dtr["bunm"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["street"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Name of the Premises/Building", @"\B", @"\L", numb, @"\L", "Road/Street", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The three parts are joined with single spaces and empty parts are not skipped, so
            // area "A", taluka "" and district "D" give "A  D", and three empty parts print as two
            // spaces.
            numb = dtr != null ? dtr["area"].ToString().Trim() + " " + dtr["taluka"].ToString().Trim() + " " + dtr["district"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["city"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Locality/Village", @"\B", @"\L", numb, @"\L", "City / District", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            numb = dtr != null ? dtr["state"].ToString().Trim() : "";
            // The PIN is printed exactly as stored after trimming, with no formatting or check on
            // its length.
            numb2 = dtr != null ? dtr["pin"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "State", @"\B", @"\L", numb.ToString().Replace("0", ""), @"\L", "PIN Code", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // Each table is closed before the next AddTable so the next one can use a different
            // column layout; the section is a chain of separate tables, not one table.
            rtfDocument.EndTable();

            // A single 10800-wide column holds the heading row on its own.
            RTFFunc.DefineArray(ref Colwidth, 10800);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                         ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                         ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                         ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                         FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Contact Information" });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();

            // The contact pairs reuse the four-column 2000/3400/2000/3400 layout, so they line up
            // under the address grid.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                         ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                         ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                         ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                         FontRotateOnMergeRow, ref strShowShadow);

            // The email and telephone values come from the mailid1 and phone1 columns of the
            // fetched row.
            numb = dtr != null ? dtr["mailid1"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["phone1"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Office Email Address", @"\B", @"\L", numb, @"\L", "Office Telephone Number", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The mobile and fax values come from the mobile and fax columns, and a null dtr
            // blanks both.
            numb = dtr != null ? dtr["mobile"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["fax"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Mobile Number", @"\B", @"\L", numb, @"\L", "Office Fax No", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();

            // Two halves of 5400 make the 10800 total: the label goes on the left and the mapped
            // possession type on the right.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5400, 5400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            // numb is cleared first so any code other than "1" to "5" prints a blank cell. The
            // tests are exact string matches, so "01", " 1" or an empty value from DBNull all give
            // a blank, and because the five conditions are mutually exclusive at most one of them
            // sets numb.
            numb = "";
            if (NaturePremises == "1")
            {
                numb = "Own";
            }
            if (NaturePremises == "2")
            {
                numb = "Leased";
            }
            if (NaturePremises == "3")
            {
                numb = "Rented";
            }
            if (NaturePremises == "4")
            {
                numb = "Consent";
            }
            if (NaturePremises == "5")
            {
                numb = "Shared";
            }

            // This one-row table is closed straight after its row.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\B", @"\L", "10A.Nature of Possession of Premises", @"\B", @"\L", numb });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref Colwidth, 10800);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            // The activity heading gets its own single-column table between the premises row and
            // the checkbox grid.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\B", @"\L", "10B.Nature of Business Activities being carried out" });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            // PadRight(13) makes nat at least 13 characters long, so nat[0] to nat[12] never go
            // out of range on a short string. For example, "YN" becomes 'Y', 'N' and eleven
            // spaces, which gives one checked box, one unchecked box and eleven more unchecked.
            // Characters after the thirteenth are never read.
            char[] nat = NatureBusActivity.PadRight(13).ToCharArray();
            // Eight columns alternate a wide label cell with a 300-wide box cell, and
            // 2450+300+2350+300+2350+300+2450+300 = 10800, so the grid matches the width of the
            // other tables and holds four label and box pairs per row.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2450, 300, 2350, 300, 2350, 300, 2450, 300));
            // LeftLineRemove lists the even columns 2, 4, 6 and 8, which are the box cells, and
            // RightLineRemove lists the odd columns 1, 3, 5 and 7, which are the label cells.
            // These shared fields are not reset after EndTable, so they still hold these lists
            // when the method returns.
            RTFFunc.DefineArray(ref LeftLineRemove, 2, 4, 6, 8);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 3, 5, 7);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            // Alignment is set again at the start of each row of the grid, before that row's first
            // label.
            rtfDocument.Alignment("L");
            // Each item follows the same pattern: type the label into its cell, then write a box
            // that is checked only when the character at that item's position in nat, upper-cased,
            // is "Y", so both 'Y' and 'y' count. Factory/Manufacturing reads position 0.
            numb = "Factory/Manufacturing";
            rtfDocument.TypeTableText(ref numb);
            // An empty or all-whitespace flag string goes straight to the unchecked branch without
            // reading nat.
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[0]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            // FontName is set back to Arial and applied after every box, so the next label is
            // typed in Arial whatever font the box call left active.
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Wholesale Business reads position 1 of the flag string.
            numb = "Wholesale Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[1]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Retail Business reads position 2.
            numb = "Retail Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[2]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Warehouse/Depot reads position 3, the last pair of the first row.
            numb = "Warehouse/Depot";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[3]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);


            // After four label and box pairs all eight cells of the row are used, so the row moves
            // on. Positions 4 to 7 fill the second row.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            // Bonded Warehouse reads position 4 and starts the second row.
            numb = "Bonded Warehouse";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[4]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Service Provision reads position 5.
            numb = "Service Provision";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[5]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Office/Sale Office reads position 6.
            numb = "Office/Sale Office";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[6]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Leasing Business reads position 7, the last pair of the second row.
            numb = "Leasing Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[7]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // The third row holds positions 8 to 11.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            // Service Recipient reads position 8.
            numb = "Service Recipient";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[8]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // EOU/ STP/ EHTP reads position 9.
            numb = "EOU/ STP/ EHTP";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[9]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // SEZ reads position 10.
            numb = "SEZ";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[10]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Input Service Distributor (ISD) reads position 11, the last pair of the third row.
            numb = "Input Service Distributor (ISD)";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[11]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // The fourth row holds only position 12.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            // Works Contract reads position 12, the last index that PadRight(13) guarantees.
            numb = "Works Contract";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[12]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Works Contract uses the first two of the eight cells, so six empty TypeTableText
            // calls fill columns 3 to 8 and the last row has as many cells as the rows above it
            // before MoveNextRow.
            numb = "";
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.MoveNextRow();

            // Closing the grid ends the section; LeftLineRemove and RightLineRemove are left
            // holding the checkbox-grid lists.
            rtfDocument.EndTable();
        }
        /// <summary>
        /// Writes the same address, contact, premises and 13-box activity tables as
        /// Print_Principal_Place_of_Business, with the same lookup, the same flag positions and the
        /// same premises mapping. Only the printed headings differ: the contact, premises and
        /// activity headings carry the letters (b), (c) and (d), and the premises and activity
        /// heading arrays start without the extra leading marker the other method passes.
        /// </summary>
        private void Print_Principal_Place_of_BusinessReg1(DataTable dtAddress)
        {
            // As in the other method, an empty dtAddress leaves id and type at 0 and both text
            // values empty, and a null dtAddress throws at .Rows.
            int rowno = 0, AddressType = 0;
            string NaturePremises = "";
            string NatureBusActivity = "";
            if (dtAddress.Rows.Count > 0)
            {
                // Only the first row is used. A non-numeric, empty or DBNull id reads as 0.
                int.TryParse(dtAddress.Rows[0]["Addressid"].ToString(), out rowno);
                int.TryParse(dtAddress.Rows[0]["AddressType"].ToString(), out AddressType);
                NaturePremises = dtAddress.Rows[0]["NaturePremises"].ToString();
                NatureBusActivity = dtAddress.Rows[0]["NatureBusActivity"].ToString();
            }
            // A null dtr blanks every address and contact cell, and each read below checks for it.
            DataRow dtr = new EvraNia.Pridedor().GetClientDetailAddressDro("Address", Codeno, rowno, AddressType);
            string numb = "";
            string numb2 = "";

            // The four-column 2000/3400/2000/3400 layout adds up to 10800, the width used by every
            // table in this method.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));

            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                FontRotateOnMergeRow, ref strShowShadow);

            // The first row shows the flatno and hno columns, trimmed, with DBNull printing as
            // empty.
            numb = dtr != null ? dtr["flatno"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["hno"].ToString().Trim() : "";


            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Building No/Flat No", @"\B", @"\L", numb, @"\L", "Floor No", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The second row shows the bunm and street columns.
            numb = dtr != null ? dtr["bunm"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["street"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Name of the Premises/Building", @"\B", @"\L", numb, @"\L", "Road/Street", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The locality cell joins area, taluka and district with single spaces, so empty parts
            // leave extra spaces; for example "A", "" and "D" give "A  D".
            numb = dtr != null ? dtr["area"].ToString().Trim() + " " + dtr["taluka"].ToString().Trim() + " " + dtr["district"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["city"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Locality/Village", @"\B", @"\L", numb, @"\L", "City / District", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            numb = dtr != null ? dtr["state"].ToString().Trim() : "";
            // The PIN is printed as stored after trimming.
            numb2 = dtr != null ? dtr["pin"].ToString().Trim() : "";
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "State", @"\B", @"\L", numb.ToString().Replace("0", ""), @"\L", "PIN Code", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // Each table is closed before Colwidth is redefined and the next AddTable is called.
            rtfDocument.EndTable();

            RTFFunc.DefineArray(ref Colwidth, 10800);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                         ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                         ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                         ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                         FontRotateOnMergeRow, ref strShowShadow);

            // The heading text here is the lettered contact heading that this method prints in
            // place of the plain one.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "(b) Contact Information" });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();

            // The contact grid reuses the four-column address layout.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2000, 3400, 2000, 3400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                         ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                         ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                         ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                         FontRotateOnMergeRow, ref strShowShadow);

            // The email and phone values come from mailid1 and phone1.
            numb = dtr != null ? dtr["mailid1"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["phone1"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Office Email Address", @"\B", @"\L", numb, @"\L", "Office Telephone Number", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            // The mobile and fax values come from the mobile and fax columns.
            numb = dtr != null ? dtr["mobile"].ToString().Trim() : "";
            numb2 = dtr != null ? dtr["fax"].ToString().Trim() : "";

            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "Mobile Number", @"\B", @"\L", numb, @"\L", "Office Fax No", @"\B", @"\L", numb2 });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();

            // The premises row uses two 5400 halves, label then mapped value.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(5400, 5400));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            // The mapping matches the other method: "1" to "5" give Own, Leased, Rented, Consent
            // and Shared, and any other string, including an empty one, leaves the cell blank.
            numb = "";
            if (NaturePremises == "1")
            {
                numb = "Own";
            }
            if (NaturePremises == "2")
            {
                numb = "Leased";
            }
            if (NaturePremises == "3")
            {
                numb = "Rented";
            }
            if (NaturePremises == "4")
            {
                numb = "Consent";
            }
            if (NaturePremises == "5")
            {
                numb = "Shared";
            }

            // The premises label array starts with the position marker alone, where the other
            // method passes an extra marker first.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "(c) Nature of premises", @"\B", @"\L", numb });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            RTFFunc.DefineArray(ref Colwidth, 10800);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            // The lettered activity heading prints as one full-width row.
            RTFFunc.PrintInTable11(ref rtfDocument, new object[] { @"\L", "(d) Nature of business activity being carried out at above mentioned premises (Please tick applicable)" });
            rtfDocument.MoveNextRow();

            rtfDocument.EndTable();
            // Padding to 13 characters keeps nat[0] to nat[12] in range, and characters past the
            // thirteenth are ignored.
            char[] nat = NatureBusActivity.PadRight(13).ToCharArray();
            // The eight widths add up to 10800 and give four label and box pairs per row, the same
            // grid as in the other method.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(2450, 300, 2350, 300, 2350, 300, 2450, 300));
            // The shared line-removal arrays are set for the even box columns and the odd label
            // columns, and they are not reset when this method returns.
            RTFFunc.DefineArray(ref LeftLineRemove, 2, 4, 6, 8);
            RTFFunc.DefineArray(ref RightLineRemove, 1, 3, 5, 7);
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1,
                        ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight,
                        ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin,
                        ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment,
                        FontRotateOnMergeRow, ref strShowShadow);

            rtfDocument.Alignment("L");
            // Boxes follow flag positions 0 to 12 in the same order as the other method, and each
            // one is checked only for an upper-cased "Y" at its position.
            numb = "Factory/Manufacturing";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[0]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            // Arial is applied again after each box so every label keeps the same font.
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Wholesale Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[1]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Retail Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[2]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Warehouse/Depot";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[3]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);


            // The first row ends after positions 0 to 3.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            numb = "Bonded Warehouse";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[4]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Service Provision";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[5]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Office/Sale Office";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[6]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Leasing Business";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[7]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // The second row ends after positions 4 to 7.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            numb = "Service Recipient";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[8]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "EOU/ STP/ EHTP";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[9]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "SEZ";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[10]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            numb = "Input Service Distributor (ISD)";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[11]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // The third row ends after positions 8 to 11, leaving Works Contract alone on the
            // fourth row.
            rtfDocument.MoveNextRow();

            rtfDocument.Alignment("L");
            numb = "Works Contract";
            rtfDocument.TypeTableText(ref numb);
            if (NatureBusActivity.Trim() != "")
            {
                if ((nat[12]).ToString().ToUpper() == "Y")
                {
                    new clspcommon().CheckUncheck(rtfDocument, true, "9");
                }
                else
                {
                    new clspcommon().CheckUncheck(rtfDocument, false, "9");
                }
            }
            else
            {
                new clspcommon().CheckUncheck(rtfDocument, false, "9");
            }
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);

            // Six empty cells complete the fourth row's eight columns after the Works Contract
            // label and its box.
            numb = "";
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.TypeTableText(ref numb);
            rtfDocument.MoveNextRow();

            // The checkbox grid is the last table this method writes.
            rtfDocument.EndTable();
        }

    }
}
