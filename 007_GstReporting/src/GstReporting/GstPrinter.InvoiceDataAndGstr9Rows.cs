/*
 * Builds RTF reports with RTFDoc: supply listings from invoice data, and single rows of GSTR-9 and
 * GSTR-9A summary tables. The three print_InvoiceData methods each create a new RtfDocument in the
 * shared rtfDocument field and print a heading. They then print one table row per invoice, sorted
 * by the nsort field and optionally limited to a date range, and return what comanFunc.CloseRTFweb
 * gives back. The private print_GSTR9… methods write into whatever table is open in rtfDocument,
 * so a caller must open a document and table first. Some of them add to the *13 total fields,
 * which print_GSTR9_Point10_13TotalTurnover prints, so it must run after the rows that feed those
 * totals.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using RTFDoc;
using Newtonsoft.Json;

namespace GstReporting
{
    public partial class GstPrinter
    {

        /// <summary>
        /// Builds the outward supplies listing at filepath and returns the result of CloseRTFweb.
        /// When fromdate and stodate are both non-blank, only rows whose idt falls inside that
        /// inclusive range are printed, and rows with a blank idt are dropped. If either bound is
        /// blank, every row is printed. AssYear and codeno are not read here.
        /// </summary>
        public string print_InvoiceData(string filepath, DataSet ds, int AssYear, string cmpname, string codeno, string extrapara, string fromdate, string stodate)
        {
            // ds is replaced by whatever set_invoiceDataaddate returns, so every row read below
            // comes from that returned set, not from the caller's original.
            ds = set_invoiceDataaddate(ds);
            bool fontbld = false;
            // Any existing file at the path is deleted first, so the new document never adds to an
            // old report.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
          
            // The new document goes into the rtfDocument field rather than a local, because the
            // table calls and CloseRTFweb all work on that shared instance.
            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            //custom page settings
            LeftMargin = "0.6";
            // Margins are passed as strings by ref, together with other shared page fields, to
            // PageSettings below.
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";

            pageorientation = 1;
         
            // Page settings are applied before any text is added, so they cover the whole
            // document.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            string desc = "Outward Supplies Details";

            // Extra text goes on its own line under the fixed title, e.g. "Outward Supplies
            // Details" then the extrapara line.
            if (extrapara.Trim() != "")
            {
                desc = desc + System.Environment.NewLine + extrapara;
            }

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for heading1
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            // Font name and size are set before the heading, so the heading prints in 11-point
            // Verdana.
            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // The heading helper is called twice, first with true and then with false, and gets
            // the same description and company name each time.
            printHeaderInvoiceData(rtfDocument, true, desc, cmpname);
            printHeaderInvoiceData(rtfDocument, false, desc, cmpname);

            //end of heading

            //bold off
            fontbld = false;
            // Bold is switched off after the heading, so the detail rows below print in normal
            // weight.
            rtfDocument.FontBold(ref fontbld);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for detail printing  

            DataTable dt = ds.Tables[0];
            // The sort column comes from the nsort field: 1 sorts by cname, 2 by bdateid, and any
            // other value by ctin.
            string tsortby = "ctin";
            if (nsort == 1)
            {
                tsortby = "cname";
            }


            if (nsort == 2)
            {
                tsortby = "bdateid";
            }

            // An empty filter in DataTable.Select returns every row, ordered by the chosen column.
            DataRow[] dr = dt.Select("", tsortby);

            // Running serial number; it counts only printed rows, so filtered-out rows leave no
            // gaps.
            int iii = 0;
          
            // Ten widths, one for each of the ten values printed per row: serial, ctin, cname,
            // pos, inum, date, val, tax, ttlgst and nature_disp.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 4000, 1800, 1500, 1200, 1200, 1200, 1200, 1200));
            // Opens the table with the shared layout fields; every row below goes into it until
            // EndTable.
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string idt = "";
            bool dtok = true;
            for (int i = 0; i < dr.Length; i++)
            {
                // ToString on a DBNull date gives an empty string, and that keeps the date cell
                // blank.
                idt = dr[i]["idt"].ToString();
                if (idt.Trim() != "")
                {
                    // A non-blank date is shown as dd/MM/yyyy, for example 2023-04-05 prints as
                    // 05/04/2023.
                    idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                }
                dtok = true;
                // Filter worked through: with the range 01/04/2023 to 15/04/2023, a row dated
                // 05/04/2023 is kept, a row dated 20/04/2023 is dropped, and a row with no date is
                // dropped because dtok stays false.
                if (fromdate.Trim() != "" && stodate.Trim() != "")
                {
                    dtok = false;
                    if (idt.Trim() != "")
                    {
                        // The reformatted date string is parsed back with Convert.ToDateTime, so
                        // the row date and both bounds go through the same conversion for the
                        // comparison.
                        if (Convert.ToDateTime(idt) >= Convert.ToDateTime(fromdate) && Convert.ToDateTime(idt) <= Convert.ToDateTime(stodate))
                        {
                            dtok = true;
                        }
                        else
                        {
                            dtok = false;
                        }
                    }
                }
                if (dtok)
                { 
                    // Example: if three rows pass and one fails between them, the printed serials
                    // are 1, 2, 3.
                    iii = iii + 1;
                    // Each value is preceded by an alignment code, right for the serial and
                    // amounts and left for text. Amounts print as their raw ToString text, with no
                    // amount formatting.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", iii.ToString(),
                 "\\L", dr[i]["ctin"].ToString(), "\\L", dr[i]["cname"].ToString(), "\\L", dr[i]["pos"].ToString(),
                 "\\L", dr[i]["inum"].ToString(), "\\L", idt, "\\R", dr[i]["val"].ToString(), "\\R", dr[i]["tax"].ToString(), "\\R", dr[i]["ttlgst"].ToString(), "\\L", dr[i]["nature_disp"].ToString());
                    // Moves to the next table row; without it the next row's values would go into
                    // the current row.
                    rtfDocument.MoveNextRow();
                }
            }

            // The table is closed before the document is handed to CloseRTFweb.
            rtfDocument.EndTable();
            //code detail printing end

            return comanFunc.CloseRTFweb(ref rtfDocument);

        }
        /// <summary>
        /// Follows the same steps as print_InvoiceData, with the same title, the same header
        /// helper, the same ten columns and the same date filter. The rows come from whatever ds
        /// the caller passes.
        /// </summary>
        public string print_InvoiceDataDCNOTE(string filepath, DataSet ds, int AssYear, string cmpname, string codeno, string extrapara, string fromdate, string stodate)
        {
            // As above, ds is replaced by the set_invoiceDataaddate result before any rows are
            // read.
            ds = set_invoiceDataaddate(ds);
            bool fontbld = false;
            // The existing output file is removed, so the report is written fresh.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            // The shared rtfDocument field gets the new document that the rest of the method
            // writes into.
            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            //custom page settings
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";

            pageorientation = 1;

            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);


            string desc = "Outward Supplies Details";

            // The optional extra text is added on a new line under the title.
            if (extrapara.Trim() != "")
            {
                desc = desc + System.Environment.NewLine + extrapara;
            }

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for heading1
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // Heading printed with the flag true and then false, as in print_InvoiceData.
            printHeaderInvoiceData(rtfDocument, true, desc, cmpname);
            printHeaderInvoiceData(rtfDocument, false, desc, cmpname);

            //end of heading

            //bold off
            fontbld = false;
            // Bold off, so table rows print in normal weight.
            rtfDocument.FontBold(ref fontbld);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for detail printing  

            DataTable dt = ds.Tables[0];
            // Same sort rule: nsort 1 gives cname, 2 gives bdateid, anything else ctin.
            string tsortby = "ctin";
            if (nsort == 1)
            {
                tsortby = "cname";
            }


            if (nsort == 2)
            {
                tsortby = "bdateid";
            }

            DataRow[] dr = dt.Select("", tsortby);

            int iii = 0;
          
            // Ten column widths matching the ten values printed per row below.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 4000, 1800, 1500, 1200, 1200, 1200, 1200, 1200));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string idt = "";
            bool dtok = true;

            for (int i = 0; i < dr.Length; i++)
            {

                idt = dr[i]["idt"].ToString();
                if (idt.Trim() != "")
                {
                    idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                }
                dtok = true;
                // Date filter applies only when both bounds are non-blank; dated rows outside the
                // range and undated rows are skipped.
                if (fromdate.Trim() != "" && stodate.Trim() != "")
                {
                    dtok = false;
                    if (idt.Trim() != "")
                    {
                        if (Convert.ToDateTime(idt) >= Convert.ToDateTime(fromdate) && Convert.ToDateTime(idt) <= Convert.ToDateTime(stodate))
                        {
                            dtok = true;
                        }
                        else
                        {
                            dtok = false;
                        }
                    }
                }
                if (dtok)
                {
                    // The serial counts printed rows only.
                    iii = iii + 1;
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", iii.ToString(),
                 "\\L", dr[i]["ctin"].ToString(), "\\L", dr[i]["cname"].ToString(), "\\L", dr[i]["pos"].ToString(),
                 "\\L", dr[i]["inum"].ToString(), "\\L", idt, "\\R", dr[i]["val"].ToString(), "\\R", dr[i]["tax"].ToString(), "\\R", dr[i]["ttlgst"].ToString(), "\\L", dr[i]["nature_disp"].ToString());
                    rtfDocument.MoveNextRow();
                }
            }
            // Closes the table before the document is finished.
            rtfDocument.EndTable();
            //code detail printing end

            return comanFunc.CloseRTFweb(ref rtfDocument);

        }
        /// <summary>
        /// Inward supplies variant of the listing. It uses printHeaderInvoiceDataIN for the heading
        /// and adds a ttlitc amount column. Sorting, the date filter and file handling work as in
        /// print_InvoiceData.
        /// </summary>
        public string print_InvoiceDataIN(string filepath, DataSet ds, int AssYear, string cmpname, string codeno, string extrapara, string fromdate, string stodate)
        {
            // ds is replaced by the result of set_invoiceDataaddate before reading rows.
            ds = set_invoiceDataaddate(ds);
            bool fontbld = false;
            // Removes any earlier file at the path before the new document is created there.
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
            rtfDocument = new RTFDoc.RtfDocument();
            rtfDocument.Add(ref filepath);

            //custom page settings
            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";

            pageorientation = 1;
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            // Title text for this report; any extrapara is added under it on a new line.
            string desc = "Inword Supplies Details";

            if (extrapara.Trim() != "")
            {
                desc = desc + System.Environment.NewLine + extrapara;
            }

            FontSizeRTF = "11";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for heading1
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Verdana";
            rtfDocument.FontName(ref FontName);

            rtfDocument.Alignment("C");
            // The IN heading helper is called with true and then false.
            printHeaderInvoiceDataIN(rtfDocument, true, desc, cmpname);
            printHeaderInvoiceDataIN(rtfDocument, false, desc, cmpname);

            //end of heading

            //bold off
            fontbld = false;
            rtfDocument.FontBold(ref fontbld);

            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            //code for detail printing  

            DataTable dt = ds.Tables[0];
            // Same nsort rule picks the sort column: 1 gives cname, 2 gives bdateid, otherwise
            // ctin.
            string tsortby = "ctin";
            if (nsort == 1)
            {
                tsortby = "cname";
            }


            if (nsort == 2)
            {
                tsortby = "bdateid";
            }

            DataRow[] dr = dt.Select("", tsortby);

            int iii = 0;
          
            // Eleven widths for eleven cells. cname narrows to 2800 to make room for the extra
            // ttlitc column between ttlgst and nature_disp.
            RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(500, 2000, 2800, 1800, 1500, 1200, 1200, 1200, 1200, 1200, 1200));
            rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            string idt = "";
            bool dtok = true;

            for (int i = 0; i < dr.Length; i++)
            {
                idt = dr[i]["idt"].ToString();
                if (idt.Trim() != "")
                {
                    idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                }
                dtok = true;
                // The range check runs only when both dates are given, and undated rows then fail
                // it.
                if (fromdate.Trim() != "" && stodate.Trim() != "")
                {
                    dtok = false;
                    if (idt.Trim() != "")
                    {
                        if (Convert.ToDateTime(idt) >= Convert.ToDateTime(fromdate) && Convert.ToDateTime(idt) <= Convert.ToDateTime(stodate))
                        {
                            dtok = true;
                        }
                        else
                        {
                            dtok = false;
                        }
                    }
                }
                if (dtok)
                {
                    iii = iii + 1;
                    // Row with eleven values, including ttlitc right-aligned before nature_disp.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\R", iii.ToString(),
                 "\\L", dr[i]["ctin"].ToString(), "\\L", dr[i]["cname"].ToString(), "\\L", dr[i]["pos"].ToString(),
                 "\\L", dr[i]["inum"].ToString(), "\\L", idt, "\\R", dr[i]["val"].ToString(), "\\R", dr[i]["tax"].ToString(), "\\R", dr[i]["ttlgst"].ToString(), "\\R", dr[i]["ttlitc"].ToString(), "\\L", dr[i]["nature_disp"].ToString());
                    rtfDocument.MoveNextRow();
                }

            }

            // Ends the table so CloseRTFweb receives a finished document.
            rtfDocument.EndTable();
            //code detail printing end

            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        /// <summary>
        /// Prints every row whose pdesc matches, one table row each, with turnover, rate, central,
        /// state, integrated and cess amounts. If nothing matches, it prints a single row of zeros
        /// with the labels. Writes into the table already open in rtfDocument.
        /// </summary>
        private void print_GSTR9A_Point6(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            clspcommon ccf = new clspcommon();

            // All amounts start at zero, so a missing match still prints formatted zeros.
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = 0;

            // The filter is an exact string match on pdesc, built by quoting the argument into a
            // DataTable expression.
            DataRow[] dr = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
            if (dr.Length != 0)
            {
                for (int i = 0; i < dr.Length; i++)
                {
                    // Each value is read through CDec from its string form before formatting.
                    Taxable_Value = CDec(dr[i]["txval"].ToString());
                    Central_Tax = CDec(dr[i]["camt"].ToString());
                    state_tax = CDec(dr[i]["samt"].ToString());
                    Integrated_Tax = CDec(dr[i]["iamt"].ToString());
                    Turn_Over = CDec(dr[i]["trnovr"].ToString());
                    Rate = CDec(dr[i]["rt"].ToString());
                    Cess = CDec(dr[i]["csamt"].ToString());
                    // The labels z1 and z2 appear only on the first matching row. Example: three
                    // matches give three rows, and only the first shows the labels.
                    if (i > 0)
                    {
                        z1 = "";
                        z2 = "";
                    }
                    // Eight cells: two centered labels, then six right-aligned amounts formatted
                    // by FormatAmount.
                    RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                        , "\\C", z2
                        , "\\R", ccf.FormatAmount(Turn_Over, true, "")
                        , "\\R", ccf.FormatAmount(Rate, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                        , "\\R", ccf.FormatAmount(state_tax, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                        , "\\R", ccf.FormatAmount(Cess, true, ""));
                    rtfDocument.MoveNextRow();
                }
            }
            else
            {
                // The zero row keeps the same eight-cell shape as a matched row, so the table
                // columns stay aligned.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                , "\\C", z2
                , "\\R", ccf.FormatAmount(Turn_Over, true, "")
                , "\\R", ccf.FormatAmount(Rate, true, "")
                , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                , "\\R", ccf.FormatAmount(state_tax, true, "")
                , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                , "\\R", ccf.FormatAmount(Cess, true, ""));
                rtfDocument.MoveNextRow();
            }
        }

        /// <summary>
        /// Prints one row from the first row whose pdesc matches, with taxable value, central,
        /// state, integrated and cess amounts. It prints zeros when there is no match.
        /// </summary>
        private void print_GSTR9A_Point7(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = 0;

            DataRow[] dr = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
            if (dr.Length != 0)
            {
                // Only dr[0] is read; further matching rows are ignored.
                Taxable_Value = CDec(dr[0]["txval"].ToString());
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Turn_Over = CDec(dr[0]["trnovr"].ToString());
                Rate = CDec(dr[0]["rt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
            }
            clspcommon ccf = new clspcommon();
            // Seven cells: two centered labels and five amounts.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                , "\\C", z2
                , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                , "\\R", ccf.FormatAmount(state_tax, true, "")
                , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                , "\\R", ccf.FormatAmount(Cess, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// GSTR-9A row from the first pdesc match, showing central, state, integrated, cess,
        /// interest, late fees and penalty, in that order. It prints zeros when there is no match.
        /// </summary>
        private void print_GSTR9A_Point9(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate, Interest, Penalty, LateFees;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = Interest = Penalty = LateFees = 0;

            DataRow[] dr = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
            if (dr.Length != 0)
            {
                Taxable_Value = CDec(dr[0]["txval"].ToString());
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Turn_Over = CDec(dr[0]["trnovr"].ToString());
                Rate = CDec(dr[0]["rt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                // Interest, late fees and penalty are read from the lowercase columns interest,
                // latefees and penalty.
                Interest = CDec(dr[0]["interest"].ToString());
                LateFees = CDec(dr[0]["latefees"].ToString());
                Penalty = CDec(dr[0]["penalty"].ToString());
            }
            clspcommon ccf = new clspcommon();
            // Nine cells; late fees print before penalty here, while print_GSTR9_Point15 prints
            // penalty first.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                , "\\C", z2
                , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                , "\\R", ccf.FormatAmount(state_tax, true, "")
                , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                , "\\R", ccf.FormatAmount(Cess, true, "")
                , "\\R", ccf.FormatAmount(Interest, true, "")
                , "\\R", ccf.FormatAmount(LateFees, true, "")
                , "\\R", ccf.FormatAmount(Penalty, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// GSTR-9 row from the first pdesc match, with taxable value, central, state, integrated
        /// and cess. A "5N" row also adds its amounts to the running *13 totals.
        /// </summary>
        private void print_GSTR9_Point4(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess;

            Integrated_Tax = state_tax = Central_Tax = Taxable_Value = Cess = 0;

            DataRow[] dr = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
            if (dr.Length != 0)
            {
                Taxable_Value = CDec(dr[0]["txval"].ToString());
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                // The test is case-sensitive and exact, so "5n" or " 5N" is printed but not added
                // to the totals. Example: a 5N row with txval 1000 raises Taxable_Value13 by 1000.
                if (pdesc == "5N")
                {
                    this.Taxable_Value13 = this.Taxable_Value13 + Taxable_Value;
                    this.Central_Tax13 = this.Central_Tax13 + Central_Tax;
                    this.state_tax13 = this.state_tax13 + state_tax;
                    this.Integrated_Tax13 = this.Integrated_Tax13 + Integrated_Tax;
                    this.Cess13 = this.Cess13 + Cess;
                }
            }
            clspcommon ccf = new clspcommon();
            // z2 is left-aligned in these GSTR-9 rows, unlike the centered z2 in the 9A rows.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                , "\\L", z2
                , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                , "\\R", ccf.FormatAmount(state_tax, true, "")
                , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                , "\\R", ccf.FormatAmount(Cess, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// Prints one row from the first row matching pdesc and, when given, rinfo. The four
        /// amounts printed are camt, samt, iamt and csamt, in that order, held in variables whose
        /// names do not follow those columns. mflag chooses whether an extra sType cell is printed.
        /// For pdesc 7H the method also swaps the open table layout around its row.
        /// </summary>
        private void print_GSTR9_Point678(DataTable dtGSTR9, string pdesc, string rinfo, string sType, string z1, string z2, int mflag)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess;

            Integrated_Tax = state_tax = Central_Tax = Taxable_Value = Cess = 0;
            string whr = "pdesc='" + pdesc + "'";
        
            // A blank rinfo leaves the filter on pdesc alone; otherwise both must match.
            if (rinfo.Trim() != "")
            {
                whr = whr + " and rinfo = '" + rinfo +"'";
            }

            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                // Column mapping as coded: the Taxable_Value variable holds camt, Central_Tax
                // holds samt, state_tax holds iamt and Integrated_Tax holds csamt.
                Taxable_Value = CDec(dr[0]["camt"].ToString());
                Central_Tax = CDec(dr[0]["samt"].ToString());
                state_tax = CDec(dr[0]["iamt"].ToString());
                Integrated_Tax = CDec(dr[0]["csamt"].ToString());
                // The 7H check trims and upper-cases pdesc, so " 7h" also counts. mflag and sType
                // change only when a row matched; with no match they keep the caller's values.
                if (pdesc.Trim().ToUpper() == "7H")
                {
                    mflag = 1;
                    // The Remark text becomes the extra cell wrapped in brackets, e.g. Remark
                    // "Others" prints as "( Others )".
                    sType = "( " + dr[0]["Remark"].ToString() + " )";
                }
            }
            clspcommon ccf = new clspcommon();
            if (pdesc.Trim().ToUpper() == "7H")
            {
                // For 7H the current table is closed and a seven-column table is opened, so the
                // row can carry the extra sType cell.
                rtfDocument.EndTable();
                // The shared LeftLineRemove and RightLineRemove fields are set to 3 and 2 for this
                // table only, and reset to 0 further down.
                RTFFunc.DefineArray(ref LeftLineRemove, 3);
                RTFFunc.DefineArray(ref RightLineRemove, 2);
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 3300, 1500, 1500, 1500, 1200, 1000));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                      ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                      ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                      ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                      ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                      ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                      ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            }
            // mflag 0 gives six cells: two labels and four amounts.
            if (mflag == 0)
            {
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1, "\\L", z2
                        , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                        , "\\R", ccf.FormatAmount(state_tax, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, ""));
            }

            else if (pdesc.Trim().ToUpper() == "7H")
            {
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1, "\\L", z2
                , "\\I"
                , "\\B"
                , "\\L", sType
                        , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                        , "\\R", ccf.FormatAmount(state_tax, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, ""));
            }
            else
            {
                // Any other non-zero mflag prints the sType cell without those extra codes, giving
                // seven cells as well.
                RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1, "\\L", z2
                , "\\L", sType
                        , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                        , "\\R", ccf.FormatAmount(state_tax, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, ""));
            }
            rtfDocument.MoveNextRow();

            // After the 7H row, the method ends that table and leaves a new six-column table open
            // (800, 4800, 1500, 1500, 1200, 1000) with the line-remove fields back at 0, so
            // following rows go into that layout.
            if (pdesc.Trim().ToUpper() == "7H")
            {
                rtfDocument.EndTable();
                RTFFunc.DefineArray(ref LeftLineRemove, 0);
                RTFFunc.DefineArray(ref RightLineRemove, 0);
                RTFFunc.DefineArray(ref Colwidth, new clspcommon().DArrwid(800, 4800, 1500, 1500, 1200, 1000));
                rtfDocument.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
                       ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder,
                       ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo,
                       ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin,
                       ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin,
                       ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
                       ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            }
        }


        /// <summary>
        /// GSTR-9 payment row from the first pdesc match. The first cell is blank and z1 is the
        /// left-aligned description.
        /// </summary>
        private void print_GSTR9_Point9(DataTable dtGSTR9, string pdesc, string z1)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate, Interest, Penalty, LateFees;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = Interest = Penalty = LateFees = 0;

            string whr = "pdesc='" + pdesc + "'";
            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                // taxpayble and paycash are read into the Interest and LateFees variables. These
                // two print before the four tax amounts.
                Interest = CDec(dr[0]["taxpayble"].ToString());
                LateFees = CDec(dr[0]["paycash"].ToString());
            }

            clspcommon ccf = new clspcommon();
            // Eight cells: blank, label, taxpayble, paycash, then central, state, integrated and
            // cess.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", ""
                    , "\\L", z1
                    , "\\R", ccf.FormatAmount(Interest, true, "")
                    , "\\R", ccf.FormatAmount(LateFees, true, "")
                    , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                    , "\\R", ccf.FormatAmount(state_tax, true, "")
                    , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                    , "\\R", ccf.FormatAmount(Cess, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// Prints the accumulated *13 fields as one row. It reads no table, so its result depends
        /// only on earlier print_GSTR9_Point4 and print_GSTR9_Point10_13 calls. Example: 5N txval
        /// 1000, pdesc 10 with 200 and pdesc 11 with 50 print a taxable total of 1150.
        /// </summary>
        private void print_GSTR9_Point10_13TotalTurnover(string z1, string z2)
        {
            clspcommon ccf = new clspcommon();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                        , "\\L", z2
                        , "\\R", ccf.FormatAmount(Taxable_Value13, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax13, true, "")
                        , "\\R", ccf.FormatAmount(state_tax13, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax13, true, "")
                        , "\\R", ccf.FormatAmount(Cess13, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// GSTR-9 row from the first pdesc match that also changes the running totals. A "10" row
        /// adds its five amounts and an "11" row subtracts them; any other pdesc only prints. The
        /// methods here only add to or subtract from these fields, so each call changes them again.
        /// </summary>
        private void print_GSTR9_Point10_13(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess;

            Integrated_Tax = state_tax = Central_Tax = Taxable_Value = Cess = 0;

            string whr = "pdesc='" + pdesc + "'";
            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                Taxable_Value = CDec(dr[0]["txval"].ToString());
                if (pdesc == "10")
                {
                    this.Taxable_Value13 = this.Taxable_Value13 + Taxable_Value;
                    this.Central_Tax13 = this.Central_Tax13 + Central_Tax;
                    this.state_tax13 = this.state_tax13 + state_tax;
                    this.Integrated_Tax13 = this.Integrated_Tax13 + Integrated_Tax;
                    this.Cess13 = this.Cess13 + Cess;
                }
                else if (pdesc == "11")
                {
                    this.Taxable_Value13 = this.Taxable_Value13 - Taxable_Value;
                    this.Central_Tax13 = this.Central_Tax13 - Central_Tax;
                    this.state_tax13 = this.state_tax13 - state_tax;
                    this.Integrated_Tax13 = this.Integrated_Tax13 - Integrated_Tax;
                    this.Cess13 = this.Cess13 - Cess;
                }
            }
            clspcommon ccf = new clspcommon();
            // Seven cells: centered z1, left-aligned z2, then txval, camt, samt, iamt and csamt.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                        , "\\L", z2
                        , "\\R", ccf.FormatAmount(Taxable_Value, true, "")
                        , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                        , "\\R", ccf.FormatAmount(state_tax, true, "")
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                        , "\\R", ccf.FormatAmount(Cess, true, ""));
            rtfDocument.MoveNextRow();
        }
        /// <summary>
        /// GSTR-9 row from the first pdesc match with central, state, integrated, cess, interest,
        /// penalty and late fees, read from the capitalised Interest, Penalty and LateFees columns.
        /// </summary>
        private void print_GSTR9_Point15(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate, Interest, Penalty, LateFees;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = Interest = Penalty = LateFees = 0;

            string whr = "pdesc='" + pdesc + "'";
            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                Interest = CDec(dr[0]["Interest"].ToString());
                Penalty = CDec(dr[0]["Penalty"].ToString());
                LateFees = CDec(dr[0]["LateFees"].ToString());
            }
            clspcommon ccf = new clspcommon();
            // Nine cells, with penalty before late fees.
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                      , "\\L", z2
                      , "\\R", ccf.FormatAmount(Central_Tax, true, "")
                      , "\\R", ccf.FormatAmount(state_tax, true, "")
                      , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")
                      , "\\R", ccf.FormatAmount(Cess, true, "")
                      , "\\R", ccf.FormatAmount(Interest, true, "")
                      , "\\R", ccf.FormatAmount(Penalty, true, "")
                      , "\\R", ccf.FormatAmount(LateFees, true, ""));
            rtfDocument.MoveNextRow();
        }

        /// <summary>
        /// GSTR-9 row from the first pdesc match with central, state, integrated, cess and
        /// interest, giving seven cells in all. It prints zeros when there is no match.
        /// </summary>
        private void print_GSTR9_Point14(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal Taxable_Value, Central_Tax, state_tax, Integrated_Tax, Cess, Turn_Over = 0, Rate, Interest, Penalty, LateFees;

            Rate = Turn_Over = state_tax = Integrated_Tax = Central_Tax = Taxable_Value = Cess = Interest = Penalty = LateFees = 0;

            string whr = "pdesc='" + pdesc + "'";
            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                Central_Tax = CDec(dr[0]["camt"].ToString());
                state_tax = CDec(dr[0]["samt"].ToString());
                Integrated_Tax = CDec(dr[0]["iamt"].ToString());
                Cess = CDec(dr[0]["csamt"].ToString());
                Interest = CDec(dr[0]["Interest"].ToString());
            }
            clspcommon ccf = new clspcommon();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                        , "\\L", z2
                        , "\\R", ccf.FormatAmount(Central_Tax,true,"")                       
                        , "\\R", ccf.FormatAmount(state_tax,true,"")                       
                        , "\\R", ccf.FormatAmount(Integrated_Tax, true, "")                       
                        , "\\R", ccf.FormatAmount(Cess, true, "")                       
                        , "\\R", ccf.FormatAmount(Interest, true, ""));
            rtfDocument.MoveNextRow();
        }
      

        /// <summary>
        /// Two-amount row from the first pdesc match. camt is printed as the first amount and samt
        /// as the second, and both are zero when no row matches.
        /// </summary>
        private void print_GSTR9_Point19(DataTable dtGSTR9, string pdesc, string z1, string z2)
        {
            decimal total_tax, payable_liability = 0;
            payable_liability = total_tax = 0;

            string whr = "pdesc='" + pdesc +"'";
            DataRow[] dr = dtGSTR9.Select(whr, "");
            if (dr.Length != 0)
            {
                total_tax = CDec(dr[0]["camt"].ToString());
                payable_liability = CDec(dr[0]["samt"].ToString());
            }
            clspcommon ccf = new clspcommon();
            RTFFunc.PrintInTable11(ref rtfDocument, "\\B", "\\C", z1
                        , "\\L", z2
                        , "\\R", ccf.FormatAmount(total_tax, true, "")
                        , "\\R", ccf.FormatAmount(payable_liability, true, ""));
            rtfDocument.MoveNextRow();
        }

    }
}
