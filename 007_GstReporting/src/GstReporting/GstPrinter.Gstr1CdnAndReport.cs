/*
 * Builds a GSTR-1 report as an RTF file and returns the string that comanFunc.CloseRTFweb gives
 * back for it. print_GSTR1A deletes any existing file at the path, sets up the page and writes the
 * title lines. It then hands the shared rtfDocument to one section printer for each dataset that
 * is not null, in a fixed order. The two note printers here read up to three tables per dataset,
 * number rows in one running sequence and write them into a single bordered table; the
 * registered-note printer also adds a totals table. Font, alignment, border and column-width
 * settings live in instance fields, so a value set by one section stays in force for the next
 * until it is overwritten.
 */
using System;
using System.Data;
using System.IO;

using RTFDoc;

namespace GstReporting
{
    public partial class GstPrinter
    {
        #region "Class GSTR1A"
        /// <summary>
        /// Prints one section for notes without a GSTIN column: a bold heading, a nine-column
        /// header row, then the rows of Tables[0], Tables[1] and Tables[2] where present, all in
        /// one table. For the second and third tables the src filter is applied only when that
        /// column exists. The third table may also lack flag, updby and ActionToFile, which print
        /// as blank cells there.
        /// </summary>
        private void print_GSTR1A_CDNA(ref RtfDocument mrtf, System.Data.DataSet dsDataCDNA)
        {
            // FontBold switches the heading to bold; FontBoldV, passed as false, switches it off
            // again before the table body.
            bool FontBold = true;
            bool FontBoldV = false;

            string MHeading = "";
            int i = 0;
            string s = "";
            // Keeps only rows whose src value is 'G'. On Tables[0] this filter is used without
            // checking for the column, so that table must have a src column or Select throws.
            string expr = "src = 'G' ";

            DataTable tbl = dsDataCDNA.Tables[0];
            DataRow[] drow1 = tbl.Select(expr, "");

            // The heading is fixed, so every dataset sent here carries the same heading, whichever
            // section it holds.
            string docTypeHeadingStr = "CDNUR";

            // These settings go into instance fields and the document's current font, so later
            // sections start from them unless they set their own.
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref FontBold);

            if (docTypeHeadingStr == null) docTypeHeadingStr = "";
            MHeading = docTypeHeadingStr;
            mrtf.TypeText(ref MHeading);
            mrtf.TypeText(ref MHeading);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // TableAlignment is an instance field read by AddTable; the "C" set here is still in
            // place for any section printed after this one.
            TableAlignment = "C";
            mrtf.FontBold(ref FontBoldV);

            // All four border flags are set together; AddTable reads them by ref for every cell of
            // the new table.
            TopBorder = LeftBorder = RightBorder = BottomBorder = true;

            // Nine widths, one per column. The header row below has nine labels and each data row
            // nine values; the cell count must match this array.
            this.RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(500, 1500, 1500, 1000, 2500, 1500, 1000, 1000, 1000));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Each header cell takes three entries, two marker strings and then the label. Data
            // rows below pass one marker ahead of each value.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                "\\B",
                "\\C",
                "Sr",
                "\\B",
                "\\C",
                "Note Number",
                "\\B",
                "\\C",
                "Note Date",
                "\\B",
                "\\C",
                "Note Type",
                "\\B",
                "\\C",
                "Reason",
                "\\B",
                "\\C",
                "Value",
                "\\B",
                "\\C",
                "CP Flag",
                "\\B",
                "\\C",
                "Up By",
                "\\B",
                "\\C",
                "Action"
            });

            // Each row is closed with MoveNextRow before the next PrintInTable11 call starts a new
            // one.
            mrtf.MoveNextRow();

            // Stotval1 collects the val column of Tables[0] rows only.
            decimal Stotval1 = 0;
            int j = 0;
            // i carries on across all three tables, so serial numbers do not restart. With 3 rows
            // here and 2 in Tables[1], those two print as 4 and 5.
            for (j = 0; j <= (drow1.Length - 1); j++)
            {
                // A blank note date stays blank. Otherwise Convert.ToDateTime parses it with the
                // current culture and it is rewritten as day/month/year; text it cannot parse
                // throws FormatException and stops the report.
                s = drow1[j]["nt_dtstr"].ToString();
                if (s.Trim() != "")
                {
                    s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                }
                i = i + 1;
                // Rows from Tables[0] and Tables[1] must have nt_num, ntty, rsn, val, flag, updby
                // and ActionToFile; a missing column makes the DataRow indexer throw.
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                    "\\C",
                    i.ToString(),
                    "\\L",drow1[j]["nt_num"].ToString(),
                    "\\L",s,
                    "\\L",drow1[j]["ntty"].ToString(),
                    "\\L",drow1[j]["rsn"].ToString(),
                    "\\R",drow1[j]["val"].ToString(),
                    "\\L",drow1[j]["flag"].ToString(),
                     "\\L",drow1[j]["updby"].ToString(),
                    "\\L",drow1[j]["ActionToFile"].ToString()
                });
                mrtf.MoveNextRow();
                // The val text is converted through CDec before it is added.
                Stotval1 = Stotval1 + CDec(drow1[j]["val"].ToString());
            }
            // The second and third tables are optional; each is read only when the DataSet holds
            // that many tables.
            if (dsDataCDNA.Tables.Count > 1)
            {
                tbl = dsDataCDNA.Tables[1];
                expr = "src = 'G' ";
                // Without a src column the filter becomes empty, and Select with an empty filter
                // returns every row of the table.
                if (!dsDataCDNA.Tables[1].Columns.Contains("src"))
                {
                    expr = "";
                }
                drow1 = tbl.Select(expr, "");

                for (j = 0; j <= (drow1.Length - 1); j++)
                {
                    s = drow1[j]["nt_dtstr"].ToString();
                    if (s.Trim() != "")
                    {
                        s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                    }
                    i = i + 1;
                    RTFFunc.PrintInTable11(ref mrtf, new object[] {
                        "\\C",
                        i.ToString(),
                        "\\L",drow1[j]["nt_num"].ToString(),
                        "\\L",s,
                        "\\L",drow1[j]["ntty"].ToString(),
                        "\\L",drow1[j]["rsn"].ToString(),
                        "\\R",drow1[j]["val"].ToString(),
                        "\\L",drow1[j]["flag"].ToString(),
                         "\\L",drow1[j]["updby"].ToString(),
                        "\\L",drow1[j]["ActionToFile"].ToString()
                    });
                    mrtf.MoveNextRow();
                }
            }
            // Unlike the earlier tables, this one is read with flag, updby and ActionToFile each
            // checked first.
            if (dsDataCDNA.Tables.Count > 2)
            {
                tbl = dsDataCDNA.Tables[2];
                expr = "src = 'G' ";
                if (!dsDataCDNA.Tables[2].Columns.Contains("src"))
                {
                    expr = "";
                }

                drow1 = tbl.Select(expr, "");

                for (j = 0; j <= (drow1.Length - 1); j++)
                {
                    s = drow1[j]["nt_dtstr"].ToString();
                    if (s.Trim() != "")
                    {
                        s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                    }
                    i = i + 1;
                    // A column the table lacks gives an empty cell rather than an exception.
                    string updby = (tbl.Columns.Contains("updby")) ? drow1[j]["updby"].ToString() : "";
                    string ActionToFile = (tbl.Columns.Contains("ActionToFile")) ? drow1[j]["ActionToFile"].ToString() : "";
                    string flag = (tbl.Columns.Contains("flag")) ? drow1[j]["flag"].ToString() : "";
                    RTFFunc.PrintInTable11(ref mrtf, new object[] {
                        "\\C",
                        i.ToString(),
                        "\\L",drow1[j]["nt_num"].ToString(),
                        "\\L",s,
                        "\\L",drow1[j]["ntty"].ToString(),
                        "\\L",drow1[j]["rsn"].ToString(),
                        "\\R",drow1[j]["val"].ToString(),
                        "\\L",flag,
                         "\\L",updby,
                        "\\L",ActionToFile
                    });
                    mrtf.MoveNextRow();
                }
            }


            // One EndTable closes the single table that holds the rows of all three sources; the
            // two paragraphs separate it from the next section.
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }

        /// <summary>
        /// Prints the registered-note section: a 20-column table fed by up to three tables in the
        /// DataSet, followed by a one-row totals table. Value, taxable value and the four tax
        /// amounts are summed over every printed row. The rows come from Tables[0], filtered on src
        /// = 'G', then Tables[1] and Tables[2], whose filter drops out when they have no src
        /// column. Invoice number, invoice date and several flag columns are each read from
        /// whichever column a table has, or left blank.
        /// </summary>
        private void print_GSTR1A_CDN(ref RtfDocument mrtf, System.Data.DataSet dsDataCDN)
        {
            bool FontBold = true;
            bool FontBoldV = false;

            string MHeading = "";
            int i = 0;
            string idt = "";
            string s = "";
            int j = 0;
            string o = "";
            string cfs = "";
            string rchrg = "";
            string partb_3_cfs = "";
            string fldtr1 = "";

            // These six running totals cover the rows of all three tables and are printed only in
            // the closing totals row.
            decimal Stotval1 = 0;
            decimal Stxval1 = 0;
            decimal Siamt1 = 0;
            decimal Scamt1 = 0;
            decimal Ssamt1 = 0;
            decimal Scsamt1 = 0;

            DataRow[] drow1 = null;
            // As in the unregistered section, Tables[0] is filtered on src without a column check,
            // so it needs that column.
            string expr = "src = 'G' ";
            DataTable tbl = dsDataCDN.Tables[0];
            string docTypeHeadingStr = "CDN";


            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("L");
            mrtf.FontBold(ref FontBold);

            if (docTypeHeadingStr == null) docTypeHeadingStr = "";
            MHeading = docTypeHeadingStr;
            mrtf.TypeText(ref MHeading);
            mrtf.TypeText(ref MHeading);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            TableAlignment = "C";
            mrtf.FontBold(ref FontBoldV);

            TopBorder = LeftBorder = RightBorder = BottomBorder = true;
            // Twenty widths for twenty header labels. The first six add up to 6100
            // (400+1200+2000+1000+1000+500), the width the totals table gives its first cell.
            this.RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(400, 1200, 2000, 1000, 1000, 500, 800, 800, 1000, 1000, 800, 800, 800, 800, 500, 500, 500, 500, 500, 500));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            FontSizeRTF = "9";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            // Header cells each take two markers and a label; the order here fixes the order in
            // which the data rows below list their values.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                    "\\B",
                    "\\C",
                    "Sr",
                    "\\B",
                    "\\C",
                    "GSTIN",
                    "\\B",
                    "\\C",
                    "Recipient Name",
                    "\\B",
                    "\\C",
                    "Note Number",
                    "\\B",
                    "\\C",
                    "Date",
                    "\\B",
                    "\\C",
                    "Note Type",
                    "\\B",
                    "\\C",
                    "Value",
                    "\\B",
                    "\\C",
                    "Invoice Number",
                    "\\B",
                    "\\C"                    
                    ,
                    "Invoice Date"
                    ,
                    "\\B",
                    "\\C"    
                    ,
                    "Taxable Value",
                    "\\B",
                    "\\C"    
                    ,
                    "IGST",
                    "\\B",
                    "\\C"    
                    ,
                    "CGST",
                    "\\B",
                    "\\C"    
                    ,
                    "SGST",
                    "\\B",
                    "\\C"  
                    ,
                    "CESS",
                    "\\B",
                    "\\C",
                    "CFS",
                    "\\B",
                    "\\C",
                    "Up By",
                    "\\B",
                    "\\C",
                    "RC",
                    "\\B",
                    "\\C",
                    "3B-CFS",
                    "\\B",
                    "\\C",
                    "Date of filing GSTR1/5",
                    "\\B",
                    "\\C",
                    "Action"
                });
            mrtf.MoveNextRow();

            tbl = dsDataCDN.Tables[0];

            s = "";
            drow1 = tbl.Select(expr, "");
            o = "";
            Stotval1 = 0;
            Stxval1 = 0;
            Siamt1 = 0;
            Scamt1 = 0;
            Ssamt1 = 0;
            Scsamt1 = 0;

            // i runs on through the later tables, giving one unbroken serial sequence for the
            // whole section.
            for (j = 0; j <= (drow1.Length - 1); j++)
            {
                o = tbl.Columns.Contains("idt") ? drow1[j]["idt"].ToString() : "";
                if (o.Trim() != "")
                {
                    o = Convert.ToDateTime(o).ToString("dd/MM/yyyy");
                }
                if (o == "01/01/1900")
                { o = ""; }


                s = drow1[j]["nt_dtstr"].ToString();
                if (s.Trim() != "")
                {
                    s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                }
                i = i + 1;
                // The raw rchrg value goes through getReverseChrg when the column exists;
                // otherwise the RC cell is blank.
                rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                string inm = "";
                // The invoice number comes from inum when present, else from ont_num, else it
                // stays blank.
                if (tbl.Columns.Contains("inum"))
                {
                    inm = drow1[j]["inum"].ToString();
                }
                else if (tbl.Columns.Contains("ont_num"))
                {
                    inm = drow1[j]["ont_num"].ToString();
                }
                idt = "";
                // The invoice date comes from idt, else from nt_dt. It is reformatted as
                // day/month/year, and a date that formats to "01/01/1900" is printed as an empty
                // cell.
                if (tbl.Columns.Contains("idt"))
                {
                    idt = drow1[j]["idt"].ToString();
                }
                else if (tbl.Columns.Contains("nt_dt"))
                {
                    idt = drow1[j]["nt_dt"].ToString();
                }
                if (idt.Trim() != "")
                {
                    idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                }
                if (idt == "01/01/1900")
                {
                     idt = "";
                }
                // cfs, cfs3b and fldtr1 are optional per table and give blank cells when absent.
                cfs = tbl.Columns.Contains("cfs") ? drow1[j]["cfs"].ToString() : "";
                rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                partb_3_cfs = (tbl.Columns.Contains("cfs3b")) ? drow1[j]["cfs3b"].ToString() : "";
                fldtr1 = (tbl.Columns.Contains("fldtr1")) ? drow1[j]["fldtr1"].ToString() : "";
                // ctin, CName, nt_num, nt_dtstr, ntty, val, txval, iamt, camt, samt and csamt are
                // read without checks, so every source table must have them.
                RTFFunc.PrintInTable11(ref mrtf, new object[] {
                        "\\C",
                        i.ToString(),
                        "\\L",drow1[j]["ctin"].ToString(),
                        "\\L",drow1[j]["CName"].ToString(),
                        "\\L",drow1[j]["nt_num"].ToString(),
                        "\\L",s,
                        "\\L",drow1[j]["ntty"].ToString(),
                        "\\R",drow1[j]["val"].ToString(),
                        "\\L",inm,
                        "\\L",idt,
                        "\\R",drow1[j]["txval"].ToString(),
                        "\\R",drow1[j]["iamt"].ToString(),
                        "\\R",drow1[j]["camt"].ToString(),
                        "\\R",drow1[j]["samt"].ToString(),
                        "\\R",drow1[j]["csamt"].ToString(),
                        "\\L",cfs,
                        "\\L",drow1[j]["updby"].ToString(),
                        "\\L",rchrg,
                 
                        "\\L",partb_3_cfs,
                        "\\L",fldtr1,
                        "\\L",drow1[j]["ActionToFile"].ToString()
                    });
                mrtf.MoveNextRow();
                // Amounts are added only after the row is printed, and the totals count the same
                // rows that appear in the table.
                Stotval1 = Stotval1 + CDec(drow1[j]["val"].ToString());
                Stxval1 = Stxval1 + CDec(drow1[j]["txval"].ToString());
                Siamt1 = Siamt1 + CDec(drow1[j]["iamt"].ToString());
                Scamt1 = Scamt1 + CDec(drow1[j]["camt"].ToString());
                Ssamt1 = Ssamt1 + CDec(drow1[j]["samt"].ToString());
                Scsamt1 = Scsamt1 + CDec(drow1[j]["csamt"].ToString());
            }
            // The same per-row logic repeats for the second table, which is optional and is
            // filtered on src only when it has that column.
            if (dsDataCDN.Tables.Count > 1)
            {
                tbl = dsDataCDN.Tables[1];
                expr = "src = 'G' ";
                if (!dsDataCDN.Tables[1].Columns.Contains("src"))
                {
                    expr = "";
                }
                drow1 = tbl.Select(expr, "");
                for (j = 0; j <= (drow1.Length - 1); j++)
                {
                    o = tbl.Columns.Contains("idt") ? drow1[j]["idt"].ToString() : "";
                    if (o.Trim() != "")
                    {
                        o = Convert.ToDateTime(o).ToString("dd/MM/yyyy");
                    }
                    if (o == "01/01/1900")
                    { o = ""; }


                    s = drow1[j]["nt_dtstr"].ToString();
                    if (s.Trim() != "")
                    {
                        s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                    }
                    i = i + 1;
                    rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                    string inm = "";
                    if (tbl.Columns.Contains("inum"))
                    {
                        inm = drow1[j]["inum"].ToString();
                    }
                    else if (tbl.Columns.Contains("ont_num"))
                    {
                        inm = drow1[j]["ont_num"].ToString();
                    }
                    idt = "";
                    if (tbl.Columns.Contains("idt"))
                    {
                        idt = drow1[j]["idt"].ToString();
                    }
                    else if (tbl.Columns.Contains("nt_dt"))
                    {
                        idt = drow1[j]["nt_dt"].ToString();
                    }
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900")
                    {
                        idt = "";
                    }
                    cfs = tbl.Columns.Contains("cfs") ? drow1[j]["cfs"].ToString() : "";
                    rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                    partb_3_cfs = (tbl.Columns.Contains("cfs3b")) ? drow1[j]["cfs3b"].ToString() : "";
                    fldtr1 = (tbl.Columns.Contains("fldtr1")) ? drow1[j]["fldtr1"].ToString() : "";
                    RTFFunc.PrintInTable11(ref mrtf, new object[] {
                        "\\C",
                        i.ToString(),
                        "\\L",drow1[j]["ctin"].ToString(),
                        "\\L",drow1[j]["CName"].ToString(),
                        "\\L",drow1[j]["nt_num"].ToString(),
                        "\\L",s,
                        "\\L",drow1[j]["ntty"].ToString(),
                        "\\R",drow1[j]["val"].ToString(),
                        "\\L",inm,
                        "\\L",idt,
                        "\\R",drow1[j]["txval"].ToString(),
                        "\\R",drow1[j]["iamt"].ToString(),
                        "\\R",drow1[j]["camt"].ToString(),
                        "\\R",drow1[j]["samt"].ToString(),
                        "\\R",drow1[j]["csamt"].ToString(),
                        "\\L",cfs,
                        "\\L",drow1[j]["updby"].ToString(),
                        "\\L",rchrg,
                 
                        "\\L",partb_3_cfs,
                        "\\L",fldtr1,
                         "\\L",drow1[j]["ActionToFile"].ToString()
                    });
                    mrtf.MoveNextRow();
                    Stotval1 = Stotval1 + CDec(drow1[j]["val"].ToString());
                    Stxval1 = Stxval1 + CDec(drow1[j]["txval"].ToString());
                    Siamt1 = Siamt1 + CDec(drow1[j]["iamt"].ToString());
                    Scamt1 = Scamt1 + CDec(drow1[j]["camt"].ToString());
                    Ssamt1 = Ssamt1 + CDec(drow1[j]["samt"].ToString());
                    Scsamt1 = Scsamt1 + CDec(drow1[j]["csamt"].ToString());
                }
            }
            // The third table also treats updby and ActionToFile as optional, printing blanks when
            // they are missing.
            if (dsDataCDN.Tables.Count > 2)
            {
                tbl = dsDataCDN.Tables[2];
                expr = "src = 'G' ";
                if (!dsDataCDN.Tables[2].Columns.Contains("src"))
                {
                    expr = "";
                }
                drow1 = tbl.Select(expr, "");
                for (j = 0; j <= (drow1.Length - 1); j++)
                {
                    o = tbl.Columns.Contains("idt") ? drow1[j]["idt"].ToString() : "";
                    if (o.Trim() != "")
                    {
                        o = Convert.ToDateTime(o).ToString("dd/MM/yyyy");
                    }
                    if (o == "01/01/1900")
                    { o = ""; }


                    s = drow1[j]["nt_dtstr"].ToString();
                    if (s.Trim() != "")
                    {
                        s = Convert.ToDateTime(s).ToString("dd/MM/yyyy");
                    }
                    i = i + 1;
                    rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                    string inm = "";
                    if (tbl.Columns.Contains("inum"))
                    {
                        inm = drow1[j]["inum"].ToString();
                    }
                    else if (tbl.Columns.Contains("ont_num"))
                    {
                        inm = drow1[j]["ont_num"].ToString();
                    }
                    idt = "";
                    if (tbl.Columns.Contains("idt"))
                    {
                        idt = drow1[j]["idt"].ToString();
                    }
                    else if (tbl.Columns.Contains("nt_dt"))
                    {
                        idt = drow1[j]["nt_dt"].ToString();
                    }
                    if (idt.Trim() != "")
                    {
                        idt = Convert.ToDateTime(idt).ToString("dd/MM/yyyy");
                    }
                    if (idt == "01/01/1900")
                    {
                        idt = "";
                    }
                    cfs = tbl.Columns.Contains("cfs") ? drow1[j]["cfs"].ToString() : "";
                    rchrg = (tbl.Columns.Contains("rchrg")) ? getReverseChrg(drow1[j]["rchrg"].ToString()) : "";
                    partb_3_cfs = (tbl.Columns.Contains("cfs3b")) ? drow1[j]["cfs3b"].ToString() : "";
                    fldtr1 = (tbl.Columns.Contains("fldtr1")) ? drow1[j]["fldtr1"].ToString() : "";
                    string updby = (tbl.Columns.Contains("updby")) ? drow1[j]["updby"].ToString() : "";
                    string ActionToFile = (tbl.Columns.Contains("ActionToFile")) ? drow1[j]["ActionToFile"].ToString() : "";
                    RTFFunc.PrintInTable11(ref mrtf, new object[] {
                        "\\C",
                        i.ToString(),
                        "\\L",drow1[j]["ctin"].ToString(),
                        "\\L",drow1[j]["CName"].ToString(),
                        "\\L",drow1[j]["nt_num"].ToString(),
                        "\\L",s,
                        "\\L",drow1[j]["ntty"].ToString(),
                        "\\R",drow1[j]["val"].ToString(),
                        "\\L",inm,
                        "\\L",idt,
                        "\\R",drow1[j]["txval"].ToString(),
                        "\\R",drow1[j]["iamt"].ToString(),
                        "\\R",drow1[j]["camt"].ToString(),
                        "\\R",drow1[j]["samt"].ToString(),
                        "\\R",drow1[j]["csamt"].ToString(),
                        "\\L",cfs,
                        "\\L",updby,
                        "\\L",rchrg,
                 
                        "\\L",partb_3_cfs,
                        "\\L",fldtr1,
                        "\\L",ActionToFile
                    });
                    mrtf.MoveNextRow();
                    Stotval1 = Stotval1 + CDec(drow1[j]["val"].ToString());
                    Stxval1 = Stxval1 + CDec(drow1[j]["txval"].ToString());
                    Siamt1 = Siamt1 + CDec(drow1[j]["iamt"].ToString());
                    Scamt1 = Scamt1 + CDec(drow1[j]["camt"].ToString());
                    Ssamt1 = Ssamt1 + CDec(drow1[j]["samt"].ToString());
                    Scsamt1 = Scsamt1 + CDec(drow1[j]["csamt"].ToString());
                }
            }
            // The data table is closed before the totals table starts so that the totals can use a
            // different column layout.
            mrtf.EndTable();
            // Fifteen widths line up under the data table. 6100 spans Sr through Note Type, 800
            // sits under Value, 800 and 1000 under Invoice Number and Date, 1000 under Taxable
            // Value, the four 800s under IGST to CESS, and the six 500s under CFS to Action.
            this.RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(6100, 800, 800, 1000, 1000, 800, 800, 800, 800, 500, 500, 500, 500, 500, 500));
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Fifteen cells, one per width: the label, the value total, two blanks, the taxable
            // and four tax totals, then six blanks. "###0.00" gives two decimals and no grouping,
            // so 1234.5 prints as 1234.50 and 0 as 0.00.
            RTFFunc.PrintInTable11(ref mrtf, new object[] {
                    "\\B",
                    "\\R",
                    "Total",
                    "\\B",
                    "\\R",
                    Stotval1.ToString("###0.00"),
                    "\\L",
                    "",
                    "\\L",
                    "",
                    "\\B",
                    "\\R",
                    Stxval1.ToString("###0.00"),
                    "\\B",
                    "\\R",
                    Siamt1.ToString("###0.00"),
                    "\\B",
                    "\\R",
                    Scamt1.ToString("###0.00"),
                    "\\B",
                    "\\R",
                    Ssamt1.ToString("###0.00"),
                    "\\B",
                    "\\R",
                    Scsamt1.ToString("###0.00"),
                    "\\L",
                    "",
                    "\\L",
                    "",
                    "\\L",
                    "",
                    "\\L",
                    "",
                    "\\L",
                    "",
                    "\\L",
                     ""
                });
            // The single totals row is closed, then its table, followed by two paragraphs of
            // spacing.
            mrtf.MoveNextRow();
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
        }


        /// <summary>
        /// Writes the full report to filepath and returns what comanFunc.CloseRTFweb returns for
        /// the finished document. Each dataset argument that is null leaves its section out; the
        /// others print in the order written below, not in parameter order.
        /// </summary>
        public string print_GSTR1A(string filepath, string cmpname, System.Data.DataSet dsDataB2B, System.Data.DataSet dsDataB2BA, System.Data.DataSet dsDataCDN, System.Data.DataSet dsDataCDNA, System.Data.DataSet dsDataAT, System.Data.DataSet dsDataATA, System.Data.DataSet dsDataTXPD, System.Data.DataSet dsDataB2CS, System.Data.DataSet dsDataB2CSA, System.Data.DataSet dsDataNIL, System.Data.DataSet dsDataDOC_ISSUE, System.Data.DataSet dsDataexp, System.Data.DataSet dsDataHSN, System.Data.DataSet dsDataB2CL, System.Data.DataSet dsDataB2CLA, System.Data.DataSet dsDataCDNUR, System.Data.DataSet dsDataCDNURA, System.Data.DataSet dsDataTXPDA, System.Data.DataSet dsDataexpA, string sparty, string fnyearcap, string sinvtype)
        {
            bool FontBold = true;
            string MHeading = "";
            // An existing file at the path is deleted first, so the report does not build on old
            // content.
            if (System.IO.File.Exists(filepath) == true) System.IO.File.Delete(filepath);
            // The new document goes into the rtfDocument field and is passed by ref to every
            // section printer, so all sections write into this one file.
            rtfDocument = new RtfDocument();
            rtfDocument.Add(ref filepath);


            // Margins are passed as text. TableAlignment starts as "L" here, but the note sections
            // set it to "C" and leave it that way for the sections that follow them.
            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 1;
            TableAlignment = "L";

            // PageSettings reads these values by ref, so they must be assigned before this call.
            rtfDocument.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);

            FontSizeRTF = "10";
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            rtfDocument.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            rtfDocument.FontName(ref FontName);
            rtfDocument.Alignment("C");
            rtfDocument.FontBold(ref FontBold);

            // The title, the party text and the financial-year caption each go on their own
            // paragraph, centred and bold, above every section.
            MHeading = "Get GSTR-1 Report";
            rtfDocument.TypeText(ref MHeading);
            rtfDocument.NewParaGraph();
            rtfDocument.NewParaGraph();
            rtfDocument.TypeText(ref sparty);
            rtfDocument.NewParaGraph();
            rtfDocument.TypeText(ref fnyearcap);
            rtfDocument.NewParaGraph();

            // Each section prints only when its dataset is not null; an empty but non-null dataset
            // is still passed to its printer.
            if (dsDataB2B != null)
            {
                print_GSTR1A_B2B(ref rtfDocument, dsDataB2B);
            }
            if (dsDataB2BA != null)
            {
                print_GSTR1A_B2BA(ref rtfDocument, dsDataB2BA);
            }
            if (dsDataCDN != null)
            {
                print_GSTR1A_CDN(ref rtfDocument, dsDataCDN);
            }
            if (dsDataCDNA != null)
            {
                print_GSTR1A_CDNA(ref rtfDocument, dsDataCDNA);
            }
            if (dsDataCDNUR != null)
            {
                // Unregistered notes and their amendment go through print_GSTR1A_CDNA, whose
                // section is headed CDNUR and has no GSTIN column.
                print_GSTR1A_CDNA(ref rtfDocument, dsDataCDNUR);
            }
            if (dsDataCDNURA != null)
            {
                print_GSTR1A_CDNA(ref rtfDocument, dsDataCDNURA);
            }
            // B2CL and B2CLA share one printer and differ only in the label string passed to it.
            if (dsDataB2CL != null)
            {
                print_GSTR1A_B2CL(ref rtfDocument, dsDataB2CL, "B2CL");
            }
            if (dsDataB2CLA != null)
            {
                print_GSTR1A_B2CL(ref rtfDocument, dsDataB2CLA, "B2CLA");
            }
            if (dsDataB2CS != null)
            {
                print_GSTR1A_B2CS(ref rtfDocument, dsDataB2CS);
            }
            if (dsDataB2CSA != null)
            {
                print_GSTR1A_B2CSA(ref rtfDocument, dsDataB2CSA);
            }
            // Exports and their amendments go through the same printer with no argument to tell
            // them apart.
            if (dsDataexp != null)
            {
                print_GSTR1A_EXP(ref rtfDocument, dsDataexp);
            }
            if (dsDataexpA != null)
            {
                print_GSTR1A_EXP(ref rtfDocument, dsDataexpA);
            }
            // Tax-paid data and its amendment also share one printer, called the same way for
            // both.
            if (dsDataTXPD != null)
            {
                print_GSTR1A_TXPD(ref rtfDocument, dsDataTXPD);
            }
            if (dsDataTXPDA != null)
            {
                print_GSTR1A_TXPD(ref rtfDocument, dsDataTXPDA);
            }
            if (dsDataAT != null)
            {
                print_GSTR1A_AT(ref rtfDocument, dsDataAT);
            }
            if (dsDataATA != null)
            {
                print_GSTR1A_ATA(ref rtfDocument, dsDataATA);
            }
            
            if (dsDataNIL != null)
            {
                print_GSTR1A_NIL(ref rtfDocument, dsDataNIL);
            }
            if (dsDataHSN != null)
            {
                print_GSTR1A_HSN(ref rtfDocument, dsDataHSN);
            }
            if (dsDataDOC_ISSUE != null)
            {
                print_GSTR1A_DOC_ISSUE(ref rtfDocument, dsDataDOC_ISSUE);
            }         
            
            // The result of CloseRTFweb on the finished document is this method's return value.
            return comanFunc.CloseRTFweb(ref rtfDocument);
        }
        #endregion
    }
}
