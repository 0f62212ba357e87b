/*
 * Turns the cash-ledger JSON given to the constructor into one of three outputs: a PDF table, rows
 * on the "Electronic Cash Ledger" sheet of a per-client .xls workbook, or database rows written
 * through a stored procedure. Each public path deserializes Jsonstr itself and walks data.tr. For
 * every entry it copies the text, amounts and balances into shared instance fields, which the
 * output step then reads. createXLForFill must create the workbook before readledger_FillinXL
 * opens it, and setting fillin to "pdf" sends that call to fill_ledger_inword. The returned
 * number, startRow plus entry count minus one, lets a caller append further batches by passing it
 * back as startRow.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Web;
using EvraNia.Function;
using RTFDoc;
using NativeExcel;
using EvraNia.CommFunctions;
using ExcelFileFormat = NativeExcel.XlFileFormat;
namespace GSTRJson
{
    /// <summary>
    /// Every entry's values live in instance fields rather than locals, and saveDataintable reads
    /// them straight from those fields. One instance should therefore serve one call at a time,
    /// because two calls running together on the same object would overwrite each other's entry
    /// values.
    /// </summary>
    public class Ledger_Cash_WOTP
    {
        /// <summary>
        /// Page and table layout settings are handed by reference to the RTF writer in
        /// fill_ledger_inword. Those that are never assigned keep their default zero or false
        /// values when they are passed to PageSettings and AddTable.
        /// </summary>
        Int16 pageorientation;
        bool col136printer;
        Byte shirnk;
        
        String FontSizeRTF;
        String FontName;
        bool TopBorder, BottomBorder, LeftBorder, RightBorder;
        Int16 ColumnHeight, MergeRowNo, CellLeftMargin, CellRightMargin, CellTopMargin, CellBottomMargin;
        bool inncol; //to check inner column are present or not
        Byte TopBotBothBorder;
        bool FontRotateOnMergeRow;

        EvraNia.Function.GF Func;
        RTFDoc.RTF mrtf;
        RTFFunctions RTFFunc = new RTFFunctions();

        /// <summary>
        /// Margins are kept as text. fill_ledger_inword sets them to 0.6 left and right and 0.4 top
        /// and bottom before PageSettings, so on that path the top and bottom starting values here
        /// are replaced.
        /// </summary>
        String LeftMargin = "0.6", RightMargin = "0.6", TopMargin = "0.6", BotMargin = "0.6";
        bool FirstPage = true;
        Int16 samefontforwhole = 12;
        Byte FontSizeDOS = 12;
        String TableAlignment = "C", ColDataAlignment = "T";
        
        bool KeepRowtogether = true;
        String MergeValue = "", CellAlignment = "";
        String strShowShadow = "";
        public string Jsonstr;
        String typetext = "";
        /// <summary>
        /// Column widths for the PDF table. DefineArray fills this array from the fifteen widths
        /// listed in fill_ledger_inword, one for each printed column.
        /// </summary>
        Int16[] Colwidth = new Int16[1];
        /// <summary>
        /// Single-element arrays passed by reference to AddTable together with Colwidth. The left
        /// and right line arrays start with the value 0.
        /// </summary>
        Int16[] LeftLineRemove = new Int16[1] { 0 }, RightLineRemove = new Int16[1] { 0 }, TopLineDisplay = new Int16[1], MergeCols1 = new Int16[1], MergeCols2 = new Int16[1];
        clsPrintCommon comanFunc = new clsPrintCommon();
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();
        /// <summary>
        /// Output switch read by readledger_FillinXL. Only the exact lowercase text "pdf" sends
        /// that call to fill_ledger_inword. Any other value, including the empty default, fills the
        /// Excel sheet instead.
        /// </summary>
        public string fillin = "";
        /// <summary>
        /// Text of the entry being processed. readledger resets only Refno, CashDate, trantype,
        /// Description1 and rpt_dt for each entry, so TaxPeriod and TaxPrdYear keep the last values
        /// taken from a ret_period of six or more characters until another such ret_period replaces
        /// them. saveDataintable also rewrites CashDate and rpt_dt in place.
        /// </summary>
        string Refno = "", CashDate = "", trantype = "", Description1 = "", rpt_dt = "", TaxPeriod = "", TaxPrdYear = "", _Gstr3B = "";
        string retperiod = "";
        /// <summary>
        /// Movement amounts of one entry: a tax, interest, penalty, fee, other and total figure for
        /// each of IGST, CGST, SGST and Cess. In readledger, opening and closing balance entries
        /// load their balance figures into these same fields, because saveDataintable sends only
        /// these.
        /// </summary>
        decimal IGST_tax = 0, IGST_intrest = 0, IGST_Panelty = 0, IGST_Fees = 0, IGST_Other = 0, IGST_Total = 0;
        decimal CGST_tax = 0, CGST_intrest = 0, CGST_Panelty = 0, CGST_Fees = 0, CGST_Other = 0, CGST_Total = 0;
        decimal SGST_tax = 0, SGST_intrest = 0, SGST_Panelty = 0, SGST_Fees = 0, SGST_Other = 0, SGST_Total = 0;
        decimal Cess_tax = 0, Cess_intrest = 0, Cess_Panelty = 0, Cess_Fees = 0, Cess_Other = 0, Cess_Total = 0;
        
        /// <summary>
        /// Balances after the entry, in the same six parts per tax head. Only the two output
        /// methods fill these fields; readledger never assigns them.
        /// </summary>
        decimal IGST_tax_Bal = 0, IGST_intrest_Bal = 0, IGST_Panelty_Bal = 0, IGST_Fees_Bal = 0, IGST_Other_Bal = 0, IGST_Total_Bal = 0;
        decimal CGST_tax_Bal = 0, CGST_intrest_Bal = 0, CGST_Panelty_Bal = 0, CGST_Fees_Bal = 0, CGST_Other_Bal = 0, CGST_Total_Bal = 0;
        decimal SGST_tax_Bal = 0, SGST_intrest_Bal = 0, SGST_Panelty_Bal = 0, SGST_Fees_Bal = 0, SGST_Other_Bal = 0, SGST_Total_Bal = 0;
        decimal Cess_tax_Bal = 0, Cess_intrest_Bal = 0, Cess_Panelty_Bal = 0, Cess_Fees_Bal = 0, Cess_Other_Bal = 0, Cess_Total_Bal = 0;

        decimal totalrunbal = 0;

        /// <summary>
        /// Only stores the JSON text. Nothing is parsed here, so malformed JSON first shows up as a
        /// deserialization error in whichever method reads it.
        /// </summary>
        public Ledger_Cash_WOTP(string jsonstr)
        {
            this.Jsonstr = jsonstr;
        }

        /// <summary>
        /// Creates the workbook that readledger_FillinXL later opens from the same path, with three
        /// sheets named in order. This class looks up only the first sheet, by its name, so that
        /// name must stay in step with readledger_FillinXL. Server.MapPath needs a live request,
        /// because HttpContext.Current is null outside one.
        /// </summary>
        public void createXLForFill(String codeNo)
        {
            IWorkbook excelBook;
            excelBook = Factory.CreateWorkbook();
            excelBook.Worksheets.Add();
            excelBook.Worksheets[1].Name = "Electronic Cash Ledger";
            excelBook.Worksheets.Add();
            excelBook.Worksheets[2].Name = "Electronic Credit Ledger";
            excelBook.Worksheets.Add();
            excelBook.Worksheets[3].Name = "Electronic Liability Register";
            String filePath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");
            excelBook.SaveAs(filePath, ExcelFileFormat.xls);
        }

        /// <summary>
        /// Writes the ledger as a table in an RTF document, converts it to PDF bytes and saves them
        /// at the RTF path with a .pdf extension. yr and ledgerType are not read here, and startRow
        /// affects only the return value. Example: startRow 0 with 12 entries returns "11"; a null
        /// tr list returns "0".
        /// </summary>
        public string fill_ledger_inword(int yr, String codeNo, String ledgerType, Int32 startRow)
        {

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            // Null JSON members are skipped during deserialization, so the matching properties
            // keep their defaults. The heading lines below read dataObject.data without a check,
            // so the JSON must contain a data object.
            ledgerCash_wotp.RootObject dataObject = JsonConvert.DeserializeObject<ledgerCash_wotp.RootObject>(Jsonstr, settings);

            String FileSavePath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.rtf");
            // Client name and GSTIN come from the row returned for codeNo, which must carry Name
            // and gstin columns. They print under the heading as "Name (GSTIN)".
            DataRow dr = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0);
            String NameOfCompany = dr["Name"].ToString();
            String GSTINNo = dr["gstin"].ToString();
            String headingname = "Electronic Cash Ledger";

            if (System.IO.File.Exists(FileSavePath))
            {
                System.IO.File.Delete(FileSavePath);
            }
            mrtf = new RTFDoc.RTF();
            FontName = "Times New Roman";
            mrtf.Add(ref FileSavePath); mrtf.FontName(ref FontName);
            LeftMargin = "0.6"; RightMargin = "0.6"; TopMargin = "0.4"; BotMargin = "0.4";
            pageorientation = 1;
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);
            // The heading is typed at size 15. The size then drops to 10 for the client line, the
            // period line and the table. FontSizeDOS keeps its field value of 12 in both calls.
            FontSizeRTF = "15"; mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial"; mrtf.FontName(ref FontName);
            mrtf.Alignment("C"); mrtf.TypeText(ref headingname);
            FontSizeRTF = "10"; mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.NewParaGraph();
            typetext = NameOfCompany + " (" + GSTINNo + ")";
            mrtf.TypeText(ref typetext);
            mrtf.NewParaGraph();
            // fr_dt and to_dt are printed exactly as their ToString returns them, with no date
            // parsing or reformatting.
            typetext = "From " + dataObject.data.fr_dt.ToString() + " To " + dataObject.data.to_dt.ToString();
            mrtf.TypeText(ref typetext);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // Fifteen widths, one for each column of the header and data rows below: the serial
            // number, six text columns and eight amount columns. Adding a value to the rows needs
            // a matching width here, and removing one needs a width removed.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(new object[] { 500, 2000, 1200, 1200, 800, 1200, 800, 1100, 1100, 1100, 1100, 1100, 1100, 1100, 1100 }));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable(ref mrtf, new object[] { @"\C", @"\B", "S.No.", @"\B", "Reference No.", @"\B", "Deposit Date", @"\B", "Description", @"\B", "Transaction Type", @"\B", "Reporting Date", @"\B", "Return Period", @"\B", "IGST Amount Debited / Credited", @"\B", "CGST Amount Debited / Credited", @"\B", "SGST Amount Debited / Credited", @"\B", "Cess Amount Debited / Credited", @"\B", "IGST Balance", @"\B", "CGST Balance", @"\B", "SGST Balance", @"\B", "Cess Balance" });

            // The null check sits in the loop condition, so a missing tr list produces a table
            // that holds only the header row.
            for (Int32 i = 0; dataObject.data.tr != null && i < dataObject.data.tr.Count; i++)
            {
                IGST_tax = IGST_intrest = IGST_Panelty = IGST_Fees = IGST_Other = IGST_Total = 0;
                CGST_tax = CGST_intrest = CGST_Panelty = CGST_Fees = CGST_Other = CGST_Total = 0;
                SGST_tax = SGST_intrest = SGST_Panelty = SGST_Fees = SGST_Other = SGST_Total = 0;
                Cess_tax = Cess_intrest = Cess_Panelty = Cess_Fees = Cess_Other = Cess_Total = 0;

                //Balance from json
                IGST_tax_Bal = IGST_intrest_Bal = IGST_Panelty_Bal = IGST_Fees_Bal = IGST_Other_Bal = IGST_Total_Bal = 0;
                CGST_tax_Bal = CGST_intrest_Bal = CGST_Panelty_Bal = CGST_Fees_Bal = CGST_Other_Bal = CGST_Total_Bal = 0;
                SGST_tax_Bal = SGST_intrest_Bal = SGST_Panelty_Bal = SGST_Fees_Bal = SGST_Other_Bal = SGST_Total_Bal = 0;
                Cess_tax_Bal = Cess_intrest_Bal = Cess_Panelty_Bal = Cess_Fees_Bal = Cess_Other_Bal = Cess_Total_Bal = 0;

                Refno = CashDate = trantype = Description1 = rpt_dt = TaxPeriod = TaxPrdYear = _Gstr3B = retperiod = "";
                retperiod = "";
                if (dataObject.data.tr[i].refNo != null) { Refno = dataObject.data.tr[i].refNo.ToString(); }
                if (dataObject.data.tr[i].dpt_dt != null) { CashDate = dataObject.data.tr[i].dpt_dt.ToString(); }
                if (dataObject.data.tr[i].desc != null) { Description1 = dataObject.data.tr[i].desc.ToString(); }
                if (dataObject.data.tr[i].tr_typ != null) { trantype = dataObject.data.tr[i].tr_typ.ToString(); }
                if (dataObject.data.tr[i].rpt_dt != null) { rpt_dt = dataObject.data.tr[i].rpt_dt.ToString(); }
                // The return period is filled only for ordinary entries; opening and closing
                // balance rows leave it empty. The match ignores case, so "OPENING BALANCE" also
                // counts as an opening balance.
                if ((Description1.ToLower() != "Opening Balance".ToLower()) && (Description1.ToLower() != "Closing Balance".ToLower()) && dataObject.data.tr[i].ret_period != null) { retperiod = dataObject.data.tr[i].ret_period.ToString(); }

                // decimal.TryParse reads the text with the current culture and writes 0 when it
                // cannot parse it. A value such as "12a" or an empty string therefore becomes 0
                // instead of stopping the report.
                decimal.TryParse(dataObject.data.tr[i].cgstbal.tx.ToString(), out CGST_tax_Bal);
                decimal.TryParse(dataObject.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest_Bal);
                decimal.TryParse(dataObject.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty_Bal);
                decimal.TryParse(dataObject.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees_Bal);
                decimal.TryParse(dataObject.data.tr[i].cgstbal.oth.ToString(), out CGST_Other_Bal);
                decimal.TryParse(dataObject.data.tr[i].cgstbal.tot.ToString(), out CGST_Total_Bal);

                decimal.TryParse(dataObject.data.tr[i].igstbal.tx.ToString(), out IGST_tax_Bal);
                decimal.TryParse(dataObject.data.tr[i].igstbal.intr.ToString(), out IGST_intrest_Bal);
                decimal.TryParse(dataObject.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty_Bal);
                decimal.TryParse(dataObject.data.tr[i].igstbal.fee.ToString(), out IGST_Fees_Bal);
                decimal.TryParse(dataObject.data.tr[i].igstbal.oth.ToString(), out IGST_Other_Bal);
                decimal.TryParse(dataObject.data.tr[i].igstbal.tot.ToString(), out IGST_Total_Bal);

                decimal.TryParse(dataObject.data.tr[i].sgstbal.tx.ToString(), out SGST_tax_Bal);
                decimal.TryParse(dataObject.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest_Bal);
                decimal.TryParse(dataObject.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty_Bal);
                decimal.TryParse(dataObject.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees_Bal);
                decimal.TryParse(dataObject.data.tr[i].sgstbal.oth.ToString(), out SGST_Other_Bal);
                decimal.TryParse(dataObject.data.tr[i].sgstbal.tot.ToString(), out SGST_Total_Bal);

                decimal.TryParse(dataObject.data.tr[i].cessbal.tx.ToString(), out Cess_tax_Bal);
                decimal.TryParse(dataObject.data.tr[i].cessbal.intr.ToString(), out Cess_intrest_Bal);
                decimal.TryParse(dataObject.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty_Bal);
                decimal.TryParse(dataObject.data.tr[i].cessbal.fee.ToString(), out Cess_Fees_Bal);
                decimal.TryParse(dataObject.data.tr[i].cessbal.oth.ToString(), out Cess_Other_Bal);
                decimal.TryParse(dataObject.data.tr[i].cessbal.tot.ToString(), out Cess_Total_Bal);

                // Movement amounts for the entry. All six parts are parsed, but only the four
                // totals are printed in the PDF table, next to the four total balances.
                decimal.TryParse(dataObject.data.tr[i].cgst.tx.ToString(), out CGST_tax);
                decimal.TryParse(dataObject.data.tr[i].cgst.intr.ToString(), out CGST_intrest);
                decimal.TryParse(dataObject.data.tr[i].cgst.pen.ToString(), out CGST_Panelty);
                decimal.TryParse(dataObject.data.tr[i].cgst.fee.ToString(), out CGST_Fees);
                decimal.TryParse(dataObject.data.tr[i].cgst.oth.ToString(), out CGST_Other);
                decimal.TryParse(dataObject.data.tr[i].cgst.tot.ToString(), out CGST_Total);

               decimal.TryParse(dataObject.data.tr[i].igst.tx.ToString(), out IGST_tax);
                decimal.TryParse(dataObject.data.tr[i].igst.intr.ToString(), out IGST_intrest);
                decimal.TryParse(dataObject.data.tr[i].igst.pen.ToString(), out IGST_Panelty);
                decimal.TryParse(dataObject.data.tr[i].igst.fee.ToString(), out IGST_Fees);
                decimal.TryParse(dataObject.data.tr[i].igst.oth.ToString(), out IGST_Other);
                decimal.TryParse(dataObject.data.tr[i].igst.tot.ToString(), out IGST_Total);

                decimal.TryParse(dataObject.data.tr[i].sgst.tx.ToString(), out SGST_tax);
                decimal.TryParse(dataObject.data.tr[i].sgst.intr.ToString(), out SGST_intrest);
                decimal.TryParse(dataObject.data.tr[i].sgst.pen.ToString(), out SGST_Panelty);
                decimal.TryParse(dataObject.data.tr[i].sgst.fee.ToString(), out SGST_Fees);
                decimal.TryParse(dataObject.data.tr[i].sgst.oth.ToString(), out SGST_Other);
                decimal.TryParse(dataObject.data.tr[i].sgst.tot.ToString(), out SGST_Total);

                decimal.TryParse(dataObject.data.tr[i].cess.tx.ToString(), out Cess_tax);
                decimal.TryParse(dataObject.data.tr[i].cess.intr.ToString(), out Cess_intrest);
                decimal.TryParse(dataObject.data.tr[i].cess.pen.ToString(), out Cess_Panelty);
                decimal.TryParse(dataObject.data.tr[i].cess.fee.ToString(), out Cess_Fees);
                decimal.TryParse(dataObject.data.tr[i].cess.oth.ToString(), out Cess_Other);
                decimal.TryParse(dataObject.data.tr[i].cess.tot.ToString(), out Cess_Total);

                // Opening and closing balance rows show zero in the four movement columns and only
                // their balances, because the movement fields are cleared after parsing.
                if ((Description1.ToLower() == "Opening Balance".ToLower()) || (Description1.ToLower() == "Closing Balance".ToLower()))
                {
                    IGST_tax = IGST_intrest = IGST_Panelty = IGST_Fees = IGST_Other = IGST_Total = 0;
                    CGST_tax = CGST_intrest = CGST_Panelty = CGST_Fees = CGST_Other = CGST_Total = 0;
                    SGST_tax = SGST_intrest = SGST_Panelty = SGST_Fees = SGST_Other = SGST_Total = 0;
                    Cess_tax = Cess_intrest = Cess_Panelty = Cess_Fees = Cess_Other = Cess_Total = 0;
                }

                // Row i is numbered i + 1, with opening and closing balance entries counted.
                // Example: the entries Opening Balance, a deposit and Closing Balance print as 1,
                // 2 and 3. The fifteen values follow the order of Colwidth.
                RTFFunc.PrintInTable(ref mrtf, new object[] { @"\L", (i + 1), @"\L", Refno, CashDate, Description1, trantype, rpt_dt, retperiod, @"\R", IGST_Total, CGST_Total, SGST_Total, Cess_Total, IGST_Total_Bal, CGST_Total_Bal, SGST_Total_Bal, Cess_Total_Bal });

            }
            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();
            // CloseRTFweb finishes the RTF document and its result is converted to PDF bytes.
            // File.WriteAllBytes writes the .pdf next to the .rtf path and overwrites any file
            // already there.
            Byte[] buffer = co_rtfpdf.co_rtf2pdf.Convert(comanFunc.CloseRTFweb(ref mrtf));
            File.WriteAllBytes(FileSavePath.Replace(".rtf", ".pdf"), buffer);
            // Same return rule as readledger_FillinXL, so a caller can use either output path in
            // the same batch loop.
            if (dataObject.data.tr != null) { return ((startRow + dataObject.data.tr.Count) - 1).ToString(); }
            return "0";
        }

        /// <summary>
        /// Starting at row 0 means a first batch: the title block and both header rows are written
        /// before the entries.
        /// </summary>
        public String readledger_FillinXL(Int32 yr, String codeNo, String ledgerType)
        {
            return readledger_FillinXL(yr, codeNo, ledgerType, 0);
        }
        /// <summary>
        /// Fills the "Electronic Cash Ledger" sheet of the workbook made by createXLForFill and
        /// saves it to the same path. With startRow 0 it writes the title block (rows 1 to 5), the
        /// header rows 7 and 8, and entries from row 9. With startRow above 0 it rewrites only the
        /// period cells and appends entries from row 9 + startRow. Each entry takes one row across
        /// 55 columns, A to BC.
        /// </summary>
        public String readledger_FillinXL(Int32 yr, String codeNo, String ledgerType, Int32 startRow)
        {
            // When fillin is "pdf", the whole call is handed to the PDF writer and nothing below
            // runs.
            if (fillin == "pdf")
            {
                return fill_ledger_inword(yr, codeNo, ledgerType, startRow);
            }

            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            ledgerCash_wotp.RootObject dataObject = JsonConvert.DeserializeObject<ledgerCash_wotp.RootObject>(Jsonstr, settings);

            
            String FileSavePath = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");
            // The workbook must already exist at this path, as saved by createXLForFill for the
            // same codeNo.
            IWorkbook excelBook = Factory.OpenWorkbook(FileSavePath);

            DataRow dr = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0);
            String NameOfCompany = dr["Name"].ToString();
            String GSTINNo = dr["gstin"].ToString();
            String headingname = "Electronic Cash Ledger";
            Int32 colno = 0;
            // First entry row is 9 + startRow. With startRow 0 the entries start at row 9, just
            // under header rows 7 and 8. A later call that passes the previous return value begins
            // on the last row of the earlier batch and overwrites it.
            colno = 9 + startRow;
            if (startRow == 0)
            {
                if (fillin == "pdf") 
                {
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["A1"].ColumnWidth = Convert.ToDouble(0.01);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B1"].ColumnWidth = Convert.ToDouble(0.02);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["C1"].ColumnWidth = Convert.ToDouble(0.05);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["D1"].ColumnWidth = Convert.ToDouble(0.06);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["E1"].ColumnWidth = Convert.ToDouble(0.06);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["F1"].ColumnWidth = Convert.ToDouble(0.06);
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[1, 7, 1, 16].ColumnWidth = Convert.ToDouble(0.06);
                }
                else {
                    // Column widths for the wide layout are set only on a first batch: A 12, B 40,
                    // C 12, D 25, E and F 15, and every column from 7 to 100 at 15.
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["A1"].ColumnWidth = Convert.ToDouble(12);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B1"].ColumnWidth = Convert.ToDouble(40);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["C1"].ColumnWidth = Convert.ToDouble(12);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[1, 7, 1, 100].ColumnWidth = Convert.ToDouble(15);
                }

                // The font name is applied to the whole sheet, and sizes are set cell by cell: 15
                // for the title in A1 and 10 for the labels and values in A2 to B3.
                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A1"].Font.Size = 15;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A1"].Value = headingname;

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A2"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A2"].Value = "GSTIN";

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B2"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B2"].Value = GSTINNo;

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A3"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A3"].Value = "Name(Legal)";

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B3"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B3"].Value = NameOfCompany;
            }
            // A first batch takes its From and To dates in B4 and B5 directly from the JSON's
            // fr_dt and to_dt.
            if ((startRow == 0) && (dataObject != null))
            {

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A4"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A4"].Value = "From";

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B4"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B4"].Value = dataObject.data.fr_dt.ToString();

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A5"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["A5"].Value = "To";

                excelBook.Worksheets["Electronic Cash Ledger"].Cells.Font.Name = "Arial";
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B5"].Font.Size = 10;
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B5"].Value = dataObject.data.to_dt.ToString();
            }
            // Later batches replace the From and To cells with a year span derived from yr.
            // Example: yr 2017 gives 01-Jul-2017 to 31-Mar-2018, and yr 2018 gives 01-Apr-2018 to
            // 31-Mar-2019.
            if (startRow > 0)
            {
                if (yr == 2017)
                {    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B4"].Value = "01-Jul-" + yr; }
                else
                {    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B4"].Value = "01-Apr-" + yr;}
                
                excelBook.Worksheets["Electronic Cash Ledger"].Cells["B5"].Value = "31-Mar-" + (yr + 1);
            }


            // B2 to B5 are bolded on every call, covering the GSTIN, the name and both dates.
            excelBook.Worksheets["Electronic Cash Ledger"].Range[2, 2, 5, 2].Font.Bold = true;


            // When tr is null, no headers or rows are written, but the workbook is still saved
            // below.
            if (dataObject.data.tr != null)
            {
                if (startRow == 0)
                {
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["A" + 7].Value = "Sr No.";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B" + 7].Value = "Reference No.";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["C" + 7].Value = "Deposit Date";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["D" + 7].Value = "Description";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["E" + 7].Value = "Transaction Type";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["F" + 7].Value = "Reporting Date";
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["G" + 7].Value = "Return Period";                    
                    if (fillin == "pdf") 
                    {
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["H" + 7].Value = "IGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["I" + 7].Value = "CGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["J" + 7].Value = "SGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["K" + 7].Value = "Cess Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["L" + 7].Value = "IGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["M" + 7].Value = "CGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["N" + 7].Value = "SGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["O" + 7].Value = "Cess Balance";
                    }
                    else {
                        // Each of the eight groups spans six columns, with its caption in the
                        // group's first cell and the other five cells cleared. Example: IGST
                        // amounts take H to M, CGST amounts N to S, and so on up to the Cess
                        // balance in AX to BC.
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["H" + 7].Value = "IGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["I" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["J" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["K" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["L" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["M" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["N" + 7].Value = "CGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["O" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["P" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Q" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["R" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["S" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["T" + 7].Value = "SGST Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["U" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["V" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["W" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["X" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Y" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Z" + 7].Value = "Cess Amount Debited / Credited";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AA" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AB" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AC" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AD" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AE" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AF" + 7].Value = "IGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AG" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AH" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AI" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AJ" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AK" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AL" + 7].Value = "CGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AM" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AN" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AO" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AP" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AQ" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AR" + 7].Value = "SGST Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AS" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AT" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AU" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AV" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AW" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AX" + 7].Value = "Cess Balance";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AY" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AZ" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BA" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BB" + 7].Value = "";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BC" + 7].Value = "";

                        // Row 8 repeats Tax, Interest, Penalty, Fee, Others and Total under every
                        // group. This matches the order in which the entry loop writes the six
                        // parts.
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["H" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["I" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["J" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["K" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["L" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["M" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["N" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["O" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["P" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Q" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["R" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["S" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["T" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["U" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["V" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["W" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["X" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Y" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Z" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AA" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AB" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AC" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AD" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AE" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AF" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AG" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AH" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AI" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AJ" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AK" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AL" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AM" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AN" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AO" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AP" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AQ" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AR" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AS" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AT" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AU" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AV" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AW" + 8].Value = "Total";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AX" + 8].Value = "Tax";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AY" + 8].Value = "Interest";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AZ" + 8].Value = "Penalty";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BA" + 8].Value = "Fee";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BB" + 8].Value = "Others";
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BC" + 8].Value = "Total";
                    }
                    // 55 is the column number of BC, the last group column: B is 2, so BC is 2 ×
                    // 26 + 3.
                    int cls = 55;
                    if (fillin == "pdf") cls = 16;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Font.Bold = true;
                    // Only the four outer edges of the block formed by rows 7 and 8 get thin
                    // continuous lines. No inner cell borders are set here.
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlThin;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[7, 1, 8, cls].Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;

                }


                // Serial counter used only when appending. On a first batch the serial comes from
                // i instead.
                Int32 srno = 0;
                for (Int32 i = 0; i < dataObject.data.tr.Count; i++)
                {
                    IGST_tax = IGST_intrest = IGST_Panelty = IGST_Fees = IGST_Other = IGST_Total = 0;
                    CGST_tax = CGST_intrest = CGST_Panelty = CGST_Fees = CGST_Other = CGST_Total = 0;
                    SGST_tax = SGST_intrest = SGST_Panelty = SGST_Fees = SGST_Other = SGST_Total = 0;
                    Cess_tax = Cess_intrest = Cess_Panelty = Cess_Fees = Cess_Other = Cess_Total = 0;

                    //Balance from json
                    IGST_tax_Bal = IGST_intrest_Bal = IGST_Panelty_Bal = IGST_Fees_Bal = IGST_Other_Bal = IGST_Total_Bal = 0;
                    CGST_tax_Bal = CGST_intrest_Bal = CGST_Panelty_Bal = CGST_Fees_Bal = CGST_Other_Bal = CGST_Total_Bal = 0;
                    SGST_tax_Bal = SGST_intrest_Bal = SGST_Panelty_Bal = SGST_Fees_Bal = SGST_Other_Bal = SGST_Total_Bal = 0;
                    Cess_tax_Bal = Cess_intrest_Bal = Cess_Panelty_Bal = Cess_Fees_Bal = Cess_Other_Bal = Cess_Total_Bal = 0;


                    Refno = CashDate = trantype = Description1 = rpt_dt = TaxPeriod = TaxPrdYear = _Gstr3B = retperiod = "";
                    retperiod = "";
                    if (dataObject.data.tr[i].refNo != null) { Refno = dataObject.data.tr[i].refNo.ToString(); }
                    if (dataObject.data.tr[i].dpt_dt != null) { CashDate = dataObject.data.tr[i].dpt_dt.ToString(); }
                    if (dataObject.data.tr[i].desc != null) { Description1 = dataObject.data.tr[i].desc.ToString(); }
                    if (dataObject.data.tr[i].tr_typ != null) { trantype = dataObject.data.tr[i].tr_typ.ToString(); }
                    if (dataObject.data.tr[i].rpt_dt != null) { rpt_dt = dataObject.data.tr[i].rpt_dt.ToString(); }
                    if ((Description1.ToLower() != "Opening Balance".ToLower()) && (Description1.ToLower() != "Closing Balance".ToLower()) && dataObject.data.tr[i].ret_period != null) { retperiod = dataObject.data.tr[i].ret_period.ToString(); }

                    //Balance from json
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.tx.ToString(), out CGST_tax_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.oth.ToString(), out CGST_Other_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cgstbal.tot.ToString(), out CGST_Total_Bal);

                    decimal.TryParse(dataObject.data.tr[i].igstbal.tx.ToString(), out IGST_tax_Bal);
                    decimal.TryParse(dataObject.data.tr[i].igstbal.intr.ToString(), out IGST_intrest_Bal);
                    decimal.TryParse(dataObject.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty_Bal);
                    decimal.TryParse(dataObject.data.tr[i].igstbal.fee.ToString(), out IGST_Fees_Bal);
                    decimal.TryParse(dataObject.data.tr[i].igstbal.oth.ToString(), out IGST_Other_Bal);
                    decimal.TryParse(dataObject.data.tr[i].igstbal.tot.ToString(), out IGST_Total_Bal);

                    decimal.TryParse(dataObject.data.tr[i].sgstbal.tx.ToString(), out SGST_tax_Bal);
                    decimal.TryParse(dataObject.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest_Bal);
                    decimal.TryParse(dataObject.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty_Bal);
                    decimal.TryParse(dataObject.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees_Bal);
                    decimal.TryParse(dataObject.data.tr[i].sgstbal.oth.ToString(), out SGST_Other_Bal);
                    decimal.TryParse(dataObject.data.tr[i].sgstbal.tot.ToString(), out SGST_Total_Bal);

                    decimal.TryParse(dataObject.data.tr[i].cessbal.tx.ToString(), out Cess_tax_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cessbal.intr.ToString(), out Cess_intrest_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cessbal.fee.ToString(), out Cess_Fees_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cessbal.oth.ToString(), out Cess_Other_Bal);
                    decimal.TryParse(dataObject.data.tr[i].cessbal.tot.ToString(), out Cess_Total_Bal);

                    //Debited Amounts json
                    decimal.TryParse(dataObject.data.tr[i].cgst.tx.ToString(), out CGST_tax);
                    decimal.TryParse(dataObject.data.tr[i].cgst.intr.ToString(), out CGST_intrest);
                    decimal.TryParse(dataObject.data.tr[i].cgst.pen.ToString(), out CGST_Panelty);
                    decimal.TryParse(dataObject.data.tr[i].cgst.fee.ToString(), out CGST_Fees);
                    decimal.TryParse(dataObject.data.tr[i].cgst.oth.ToString(), out CGST_Other);
                    decimal.TryParse(dataObject.data.tr[i].cgst.tot.ToString(), out CGST_Total);

                    decimal.TryParse(dataObject.data.tr[i].igst.tx.ToString(), out IGST_tax);
                    decimal.TryParse(dataObject.data.tr[i].igst.intr.ToString(), out IGST_intrest);
                    decimal.TryParse(dataObject.data.tr[i].igst.pen.ToString(), out IGST_Panelty);
                    decimal.TryParse(dataObject.data.tr[i].igst.fee.ToString(), out IGST_Fees);
                    decimal.TryParse(dataObject.data.tr[i].igst.oth.ToString(), out IGST_Other);
                    decimal.TryParse(dataObject.data.tr[i].igst.tot.ToString(), out IGST_Total);

                    decimal.TryParse(dataObject.data.tr[i].sgst.tx.ToString(), out SGST_tax);
                    decimal.TryParse(dataObject.data.tr[i].sgst.intr.ToString(), out SGST_intrest);
                    decimal.TryParse(dataObject.data.tr[i].sgst.pen.ToString(), out SGST_Panelty);
                    decimal.TryParse(dataObject.data.tr[i].sgst.fee.ToString(), out SGST_Fees);
                    decimal.TryParse(dataObject.data.tr[i].sgst.oth.ToString(), out SGST_Other);
                    decimal.TryParse(dataObject.data.tr[i].sgst.tot.ToString(), out SGST_Total);

                    decimal.TryParse(dataObject.data.tr[i].cess.tx.ToString(), out Cess_tax);
                    decimal.TryParse(dataObject.data.tr[i].cess.intr.ToString(), out Cess_intrest);
                    decimal.TryParse(dataObject.data.tr[i].cess.pen.ToString(), out Cess_Panelty);
                    decimal.TryParse(dataObject.data.tr[i].cess.fee.ToString(), out Cess_Fees);
                    decimal.TryParse(dataObject.data.tr[i].cess.oth.ToString(), out Cess_Other);
                    decimal.TryParse(dataObject.data.tr[i].cess.tot.ToString(), out Cess_Total);
                    // Balance rows keep values only in their balance columns AF to BC; their
                    // movement columns H to AE are written as zero.
                    if ((Description1.ToLower() == "Opening Balance".ToLower()) || (Description1.ToLower() == "Closing Balance".ToLower()))
                    {
                        IGST_tax = IGST_intrest = IGST_Panelty = IGST_Fees = IGST_Other = IGST_Total = 0;
                        CGST_tax = CGST_intrest = CGST_Panelty = CGST_Fees = CGST_Other = CGST_Total = 0;
                        SGST_tax = SGST_intrest = SGST_Panelty = SGST_Fees = SGST_Other = SGST_Total = 0;
                        Cess_tax = Cess_intrest = Cess_Panelty = Cess_Fees = Cess_Other = Cess_Total = 0;
                    }
                   
                    // When appending, the first entry reads the serial in column A of the row just
                    // above and continues from there. Example: a first batch of five entries fills
                    // rows 9 to 13 and returns 4. The next call with startRow 4 starts at row 13,
                    // reads 4 from A12, writes 5 in A13, and clears the bold left by the earlier
                    // Closing Balance row. If A12 holds no integer, srno stays 0 and numbering
                    // restarts at 1.
                    if (startRow > 0) 
                    {
                        if (i == 0)
                        {
                            int.TryParse(excelBook.Worksheets["Electronic Cash Ledger"].Cells["A" + (i-1+colno)].Value.ToString(), out srno);
                            excelBook.Worksheets["Electronic Cash Ledger"].Range[i+colno, 1, i+colno, 55].Font.Bold = false;
                        }
                        srno++;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["A" + (i + colno)].Value = srno;
                    }
                    else
                    {
                        // A first batch numbers its entries i + 1, with balance rows included.
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["A" + (i + colno)].Value = i + 1;
                    }
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["B" + (i + colno)].Value = Refno;
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["C" + (i + colno)].Value = CashDate;
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["D" + (i + colno)].Value = Description1;
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["E" + (i + colno)].Value = trantype;
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["F" + (i + colno)].Value = rpt_dt;
                    excelBook.Worksheets["Electronic Cash Ledger"].Cells["G" + (i + colno)].Value = retperiod;
                    if (fillin == "pdf")
                    {
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["H" + (i + colno)].Value = IGST_Total;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["I" + (i + colno)].Value = CGST_Total;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["J" + (i + colno)].Value = SGST_Total;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["K" + (i + colno)].Value = Cess_Total;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["L" + (i + colno)].Value = IGST_Total_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["M" + (i + colno)].Value = CGST_Total_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["N" + (i + colno)].Value = SGST_Total_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["O" + (i + colno)].Value = Cess_Total_Bal;                        
                    }
                    else
                    {
                        // Columns follow the header groups: IGST movement in H to M, CGST in N to
                        // S, SGST in T to Y and Cess in Z to AE. The same four heads follow as
                        // balances in AF to BC, each written as tax, interest, penalty, fee, other
                        // and total.
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["H" + (i + colno)].Value = IGST_tax;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["I" + (i + colno)].Value = IGST_intrest;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["J" + (i + colno)].Value = IGST_Panelty;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["K" + (i + colno)].Value = IGST_Fees;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["L" + (i + colno)].Value = IGST_Other;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["M" + (i + colno)].Value = IGST_Total;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["N" + (i + colno)].Value = CGST_tax;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["O" + (i + colno)].Value = CGST_intrest;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["P" + (i + colno)].Value = CGST_Panelty;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Q" + (i + colno)].Value = CGST_Fees;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["R" + (i + colno)].Value = CGST_Other;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["S" + (i + colno)].Value = CGST_Total;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["T" + (i + colno)].Value = SGST_tax;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["U" + (i + colno)].Value = SGST_intrest;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["V" + (i + colno)].Value = SGST_Panelty;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["W" + (i + colno)].Value = SGST_Fees;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["X" + (i + colno)].Value = SGST_Other;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Y" + (i + colno)].Value = SGST_Total;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["Z" + (i + colno)].Value = Cess_tax;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AA" + (i + colno)].Value = Cess_intrest;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AB" + (i + colno)].Value = Cess_Panelty;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AC" + (i + colno)].Value = Cess_Fees;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AD" + (i + colno)].Value = Cess_Other;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AE" + (i + colno)].Value = Cess_Total;


                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AF" + (i + colno)].Value = IGST_tax_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AG" + (i + colno)].Value = IGST_intrest_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AH" + (i + colno)].Value = IGST_Panelty_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AI" + (i + colno)].Value = IGST_Fees_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AJ" + (i + colno)].Value = IGST_Other_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AK" + (i + colno)].Value = IGST_Total_Bal;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AL" + (i + colno)].Value = CGST_tax_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AM" + (i + colno)].Value = CGST_intrest_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AN" + (i + colno)].Value = CGST_Panelty_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AO" + (i + colno)].Value = CGST_Fees_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AP" + (i + colno)].Value = CGST_Other_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AQ" + (i + colno)].Value = CGST_Total_Bal;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AR" + (i + colno)].Value = SGST_tax_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AS" + (i + colno)].Value = SGST_intrest_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AT" + (i + colno)].Value = SGST_Panelty_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AU" + (i + colno)].Value = SGST_Fees_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AV" + (i + colno)].Value = SGST_Other_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AW" + (i + colno)].Value = SGST_Total_Bal;

                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AX" + (i + colno)].Value = Cess_tax_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AY" + (i + colno)].Value = Cess_intrest_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["AZ" + (i + colno)].Value = Cess_Panelty_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BA" + (i + colno)].Value = Cess_Fees_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BB" + (i + colno)].Value = Cess_Other_Bal;
                        excelBook.Worksheets["Electronic Cash Ledger"].Cells["BC" + (i + colno)].Value = Cess_Total_Bal;
                    }
                    // The number format covers columns 7 to 100 of the row, so 12345.5 shows as
                    // 12,345.50. Column G, which holds the return-period text, falls inside this
                    // range but its text is unchanged.
                    excelBook.Worksheets["Electronic Cash Ledger"].Range[(i + colno), 7, (i + colno), 100].NumberFormat = "#,##0.00";

                    // On an appended batch, the Opening Balance row is hidden and srno is stepped
                    // back, so the next entry gets the same serial. Continuing the example: the
                    // Opening Balance at row 13 gets serial 5 and is hidden, and the first
                    // movement, at row 14, is also numbered 5.
                    if (startRow > 0 && Description1.ToLower() == "Opening Balance".ToLower())
                    {
                        excelBook.Worksheets["Electronic Cash Ledger"].UsedRange[(i+colno), 7, (i+colno), 100].Rows.Hidden=true;
                        srno--;
                    }
                    // Closing Balance rows are bolded across A to BC. The next appended batch
                    // starts on this row and clears the bold when it writes its first entry.
                    if (Description1.ToLower() == "Closing Balance".ToLower()) 
                    { 
                        excelBook.Worksheets["Electronic Cash Ledger"].Range[(i + colno), 1, (i + colno), 55].Font.Bold = true;
                    }
                   
                }
            }

            // The workbook is saved back to the path it was opened from, in .xls format, so each
            // call builds on the sheet left by the previous call.
            excelBook.SaveAs(FileSavePath, ExcelFileFormat.xls);
            // Returns startRow + entries − 1, the value to pass as the next startRow. Example:
            // startRow 4 with 6 entries writes rows 13 to 18 and returns "9", so the next batch
            // starts at row 18.
            if (dataObject.data.tr != null) { return ((startRow + dataObject.data.tr.Count) - 1).ToString(); }
            return "0";
        }

        public String readledger(Int32 yr, String codeNo, String ledgerType, Int32 period)
        {
            return readledger(yr, codeNo, ledgerType, period, "0");
        }

        /// <summary>
        /// Stores every ledger entry through saveDataintable. The returned text is empty when
        /// every entry is saved, otherwise the exception message of the first entry that failed.
        /// </summary>
        public String readledger(Int32 yr, String codeNo, String ledgerType, Int32 period, string Gstr3B)
        {
            // Kept in a field because saveDataintable reads it for every entry instead of taking
            // it as a parameter.
            _Gstr3B = Gstr3B;
            string result = "";
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            ledgerCash_wotp.RootObject dataObject = JsonConvert.DeserializeObject<ledgerCash_wotp.RootObject>(Jsonstr, settings);
            string prd = "";
            // The same period text goes with every entry of this call as @period.
            prd = period.ToString();
            // An empty or "null" JSON input gives a null object and saves nothing.
            if (dataObject != null && dataObject.data.tr != null)
            {
                for (Int32 i = 0; i < dataObject.data.tr.Count; i++)
                {
                    // The reference, dates, description and type are cleared for each entry, so
                    // a value missing from the JSON is saved as empty.
                    Refno = CashDate = trantype = Description1 = rpt_dt = "";
                    if (dataObject.data.tr[i].refNo != null) { Refno = dataObject.data.tr[i].refNo.ToString(); }
                    if (dataObject.data.tr[i].dpt_dt != null) { CashDate = dataObject.data.tr[i].dpt_dt.ToString(); }
                    if (dataObject.data.tr[i].desc != null) { Description1 = dataObject.data.tr[i].desc.ToString(); }
                    if (dataObject.data.tr[i].tr_typ != null) { trantype = dataObject.data.tr[i].tr_typ.ToString(); }
                    if (dataObject.data.tr[i].rpt_dt != null) { rpt_dt = dataObject.data.tr[i].rpt_dt.ToString(); }
                    if ((Description1.ToLower() != "Opening Balance".ToLower()) && (Description1.ToLower() != "Closing Balance".ToLower()) && dataObject.data.tr[i].ret_period != null)
                    {
                        // A ret_period of six or more characters is split into its first two
                        // characters and the next four. Example: "042018" gives TaxPeriod "04" and
                        // TaxPrdYear "2018"; characters after the sixth are ignored.
                        if (dataObject.data.tr[i].ret_period.ToString().Length >= 6) { TaxPeriod = dataObject.data.tr[i].ret_period.ToString().Substring(0, 2); } //6N
                        if (dataObject.data.tr[i].ret_period.ToString().Length >= 6) { TaxPrdYear = dataObject.data.tr[i].ret_period.ToString().Substring(2, 4); }
                    }
                    // For opening and closing balances, the balance objects are loaded into the
                    // movement fields, because saveDataintable sends only those fields. All other
                    // entries load their movement amounts instead.
                    if ((Description1.ToLower() == "Opening Balance".ToLower()) || (Description1.ToLower() == "Closing Balance".ToLower()))
                    {
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.tx.ToString(), out CGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.oth.ToString(), out CGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].cgstbal.tot.ToString(), out CGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].igstbal.tx.ToString(), out IGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].igstbal.intr.ToString(), out IGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].igstbal.fee.ToString(), out IGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].igstbal.oth.ToString(), out IGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].igstbal.tot.ToString(), out IGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].sgstbal.tx.ToString(), out SGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].sgstbal.oth.ToString(), out SGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].sgstbal.tot.ToString(), out SGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].cessbal.tx.ToString(), out Cess_tax);
                        decimal.TryParse(dataObject.data.tr[i].cessbal.intr.ToString(), out Cess_intrest);
                        decimal.TryParse(dataObject.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].cessbal.fee.ToString(), out Cess_Fees);
                        decimal.TryParse(dataObject.data.tr[i].cessbal.oth.ToString(), out Cess_Other);
                        decimal.TryParse(dataObject.data.tr[i].cessbal.tot.ToString(), out Cess_Total);
                    }
                    else
                    {
                        decimal.TryParse(dataObject.data.tr[i].cgst.tx.ToString(), out CGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].cgst.intr.ToString(), out CGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].cgst.pen.ToString(), out CGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].cgst.fee.ToString(), out CGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].cgst.oth.ToString(), out CGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].cgst.tot.ToString(), out CGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].igst.tx.ToString(), out IGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].igst.intr.ToString(), out IGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].igst.pen.ToString(), out IGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].igst.fee.ToString(), out IGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].igst.oth.ToString(), out IGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].igst.tot.ToString(), out IGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].sgst.tx.ToString(), out SGST_tax);
                        decimal.TryParse(dataObject.data.tr[i].sgst.intr.ToString(), out SGST_intrest);
                        decimal.TryParse(dataObject.data.tr[i].sgst.pen.ToString(), out SGST_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].sgst.fee.ToString(), out SGST_Fees);
                        decimal.TryParse(dataObject.data.tr[i].sgst.oth.ToString(), out SGST_Other);
                        decimal.TryParse(dataObject.data.tr[i].sgst.tot.ToString(), out SGST_Total);

                        decimal.TryParse(dataObject.data.tr[i].cess.tx.ToString(), out Cess_tax);
                        decimal.TryParse(dataObject.data.tr[i].cess.intr.ToString(), out Cess_intrest);
                        decimal.TryParse(dataObject.data.tr[i].cess.pen.ToString(), out Cess_Panelty);
                        decimal.TryParse(dataObject.data.tr[i].cess.fee.ToString(), out Cess_Fees);
                        decimal.TryParse(dataObject.data.tr[i].cess.oth.ToString(), out Cess_Other);
                        decimal.TryParse(dataObject.data.tr[i].cess.tot.ToString(), out Cess_Total);
                    }
                    decimal.TryParse(dataObject.data.tr[i].tot_rng_bal.ToString(), out totalrunbal);
                    string saved;
                    // QryTyp "8" marks opening and closing balance rows, and "9" marks every other
                    // entry. Only type 9 sends the reference, the dates, the transaction type and
                    // the tax period.
                    if ((Description1.ToLower() == "Opening Balance".ToLower()) || (Description1.ToLower() == "Closing Balance".ToLower()))
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "8");
                    }
                    else
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "9");
                    }
                    // Saving continues after a failure. Later error messages do not replace the
                    // first one.
                    if (result == "") result = saved;

                }
            }

            return result;
        }



        #region save data in table
        /// <summary>
        /// Sends the entry currently held in the instance fields to usp_gst_CashLedger, with every
        /// value passed as a string. It returns "" on success. Any exception inside the try block,
        /// from date conversion, DBID or the call itself, comes back as its message instead of
        /// being thrown. Type 9 sends 38 parameters and type 8 sends 32.
        /// </summary>
        private string saveDataintable(Int32 yr, String codeNo, String prd, String ledgerType, String QryTyp)
        {
            String result = "";
            string DBConnString = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFT_GST, yr);
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                string SpName = "usp_gst_CashLedger";
                dict.Add("@QryTyp", QryTyp.ToString());
                // Dates are rewritten as dd/MMM/yyyy, for example 05/Apr/2018. The result is
                // stored back into the fields, so a second call on the same values parses the
                // rewritten text. Convert.ToDateTime reads the date day first, and text it cannot
                // read throws and is reported through the catch below.
                if (CashDate != "") { CashDate = Convert.ToDateTime(CashDate, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy"); }
                if (rpt_dt != "") { rpt_dt = Convert.ToDateTime(rpt_dt, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy"); }
                // The date conversion above runs for both types. An unreadable date therefore
                // fails a type 8 save too, even though type 8 does not send any dates.
                if (QryTyp == "9")
                {
                    dict.Add("@Refno", Refno.ToString());
                    dict.Add("@CashDate", CashDate.ToString());
                    dict.Add("@trantype", trantype.ToString());
                    dict.Add("@rpt_dt", rpt_dt.ToString());
                    dict.Add("@TaxPeriod", TaxPeriod.ToString());
                    dict.Add("@TaxPrdYear", TaxPrdYear.ToString());
                }
                dict.Add("@codeNo", codeNo.ToString());
                dict.Add("@period", prd.ToString());
                dict.Add("@Description1", Description1.ToString());                
                // Amount text comes from decimal.ToString under the thread's current culture, so
                // the decimal separator follows that culture.
                dict.Add("@IGST_tax", IGST_tax.ToString());
                dict.Add("@IGST_intrest", IGST_intrest.ToString());
                dict.Add("@IGST_Panelty", IGST_Panelty.ToString());
                dict.Add("@IGST_Fees", IGST_Fees.ToString());
                dict.Add("@IGST_Other", IGST_Other.ToString());
                dict.Add("@IGST_Total", IGST_Total.ToString());
                dict.Add("@CGST_tax", CGST_tax.ToString());
                dict.Add("@CGST_intrest", CGST_intrest.ToString());
                dict.Add("@CGST_Panelty", CGST_Panelty.ToString());
                dict.Add("@CGST_Fees", CGST_Fees.ToString());
                dict.Add("@CGST_Other", CGST_Other.ToString());
                dict.Add("@CGST_Total", CGST_Total.ToString());
                dict.Add("@SGST_tax", SGST_tax.ToString());
                dict.Add("@SGST_intrest", SGST_intrest.ToString());
                dict.Add("@SGST_Panelty", SGST_Panelty.ToString());
                dict.Add("@SGST_Fees", SGST_Fees.ToString());
                dict.Add("@SGST_Other", SGST_Other.ToString());
                dict.Add("@SGST_Total", SGST_Total.ToString());
                dict.Add("@Cess_tax", Cess_tax.ToString());
                dict.Add("@Cess_intrest", Cess_intrest.ToString());
                dict.Add("@Cess_Panelty", Cess_Panelty.ToString());
                dict.Add("@Cess_Fees", Cess_Fees.ToString());
                dict.Add("@Cess_Other", Cess_Other.ToString());
                dict.Add("@Cess_Total", Cess_Total.ToString());
                dict.Add("@totalrunbal", totalrunbal.ToString());
                dict.Add("@ledgerType", ledgerType.ToString());
                dict.Add("@Gstr3B", _Gstr3B.ToString());
                // This method passes "true" for @isNotDelete on every call.
                dict.Add("@isNotDelete", "true");

                // Names are joined with "~" and values are stored in strParam in the same loop, so
                // the i-th name pairs with the i-th value. Example for type 8: strFlds begins
                // "@QryTyp~@codeNo~@period" and strParam[0] is "8".
                string strFlds = "";
                String[] strParam = new String[dict.Count];

                int i = 0;
                foreach (KeyValuePair<string, string> item in dict)
                {
                    if (strFlds == "") { strFlds = item.Key.ToString(); }
                    else { strFlds = strFlds + "~" + item.Key.ToString(); }
                    strParam[i] = item.Value; i++;                
                }

                // The connection is picked from DBID and yr. The call sits inside the try block,
                // so its errors return as the message.
                EvraNia.CommFunctions.dataConnSQL datacls = new EvraNia.CommFunctions.dataConnSQL(DBID, yr);
                datacls.ExecNonQry(SpName, strFlds, strParam);
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return result;
        }
        #endregion



        /// <summary>
        /// Reads GatewayId from the session when a request exists and the value is set, and
        /// converts it with Convert.ToInt16. A value that is not a 16-bit number throws
        /// FormatException or OverflowException. With no request or no session value, it returns
        /// 16.
        /// </summary>
        public static int DBID
        {
            get
            {
                if (HttpContext.Current != null)
                {
                    if (HttpContext.Current.Session["GatewayId"] != null)
                    {
                        return Convert.ToInt16(HttpContext.Current.Session["GatewayId"]);
                    }
                }
                return 16;
            }
        }
    }
}
