/*
 * Turns a JSON electronic credit ledger, given to the constructor, into one of three outputs for a
 * client code: an RTF report converted to PDF, rows in the "Electronic Credit Ledger" sheet of an
 * existing .xls workbook, or one stored-procedure call per entry. Each path deserializes Jsonstr
 * into ledgerCredit_wotp.RootObject and walks data.tr in order. The per-entry values are instance
 * fields, not locals, so readledger must set Refno, CashDate, the tax amounts and the rest before
 * each saveDataintable call reads them. The workbook path can be called again with a larger
 * startRow to write more entries below earlier ones. The public checkPeriod and checkYear fields
 * limit that path to one financial year.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;

using System.IO;
using System.Text;

using Newtonsoft.Json;
using EvraNia;
using EvraNia.Function;
using EvraNia.CommFunctions;
using RTFDoc;


namespace GSTRJson
{
    /// <summary>
    /// One instance carries the ledger JSON and every per-entry working value as fields, so each
    /// method call overwrites whatever the previous call left in them.
    /// </summary>
    public class Ledger_Credit_WOTP
    {
        /// <summary>
        /// Helper that fills the column-width array and writes each table row into mrtf.
        /// </summary>
        RTFFunctions RTFFunc = new RTFFunctions();
        /// <summary>
        /// The ledger JSON set by the constructor; every public method deserializes it again, so
        /// changing it between calls changes what the next call reads.
        /// </summary>
        public string Jsonstr;
        private short pageorientation;
        private bool col136printer;
        private byte shirnk;
        /// <summary>
        /// Margin strings are passed by reference to PageSettings; fill_ledger_inword sets left and
        /// right to 0.6 and top and bottom to 0.4 before using them.
        /// </summary>
        private string LeftMargin = "0.6";
        private string RightMargin = "0.6";
        private string TopMargin = "0.6";
        private string BotMargin = "0.6";
        private bool FirstPage = true;
        private short samefontforwhole = 12;
        private string FontSizeRTF;
        private byte FontSizeDOS = 12;
        private string FontName;
        private bool TopBorder;
        private bool BottomBorder;
        private bool LeftBorder;
        private bool RightBorder;
        private string TableAlignment = "C";
        private string ColDataAlignment = "T";
        private short ColumnHeight;
        private short MergeRowNo;
        private bool KeepRowtogether = true;
        private short CellLeftMargin;
        private short CellRightMargin;
        private short CellTopMargin;
        private short CellBottomMargin;
        private bool inncol;
        private string MergeValue = "";
        private string typetext = "";

        /// <summary>
        /// RTFFunc.DefineArray refills this with fifteen column widths before the table is added;
        /// the one-element arrays below go to AddTable unchanged.
        /// </summary>
        private short[] Colwidth = new short[1];
        private byte TopBotBothBorder;
        private string CellAlignment = "";
        private bool FontRotateOnMergeRow; // by default  false
        private short[] LeftLineRemove = new short[1];
        private short[] RightLineRemove = new short[1];
        private short[] TopLineDisplay = new short[1];
        private short[] MergeCols1 = new short[1];
        private short[] MergeCols2 = new short[1];
        private string strShowShadow = "";

        /// <summary>
        /// Supplies the width list for DefineArray and the CloseRTFweb step that finishes the
        /// document before PDF conversion.
        /// </summary>
        private clsPrintCommon comanFunc = new clsPrintCommon();
        private EvraNia.Function.GF Func;
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();

        /// <summary>
        /// Only the exact lower-case "pdf" makes readledger_FillinXL produce the RTF/PDF report;
        /// any other value writes the workbook.
        /// </summary>
        public string fillin = ""; // by default XL
        /// <summary>
        /// Document being built in fill_ledger_inword; a new one is created on each call.
        /// </summary>
        RTFDoc.RTF mrtf;


        /// <summary>
        /// Database id for dataConnSQL: the session's GatewayId when there is a current request
        /// holding that value, otherwise 16. Convert.ToInt16 throws for a session value that is not
        /// numeric or is outside the short range.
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
                    else
                    {
                        return 16;
                    }
                }
                else
                {
                    return 16;
                }
            }
        }


        /// <summary>
        /// Per-entry text values, kept as fields so saveDataintable can read what readledger set
        /// for the current entry.
        /// </summary>
        string Refno = "";
        string CashDate = "";
        string trantype = "";
        string Description1 = "";
        string rpt_dt = "", TaxPeriod = "", TaxPrdYear = "";
        /// <summary>
        /// Set by the caller. With checkPeriod 1, readledger_FillinXL keeps only entries whose
        /// return period falls in checkYear's financial year, numbers them without gaps and
        /// rewrites the From/To cells. With 0, every entry is kept.
        /// </summary>
        public int checkPeriod = 0;
        public int checkYear = 0;
        string _Gstr3B = "";

        /// <summary>
        /// Movement amounts per tax head for the current entry. Only the _tax members are read from
        /// the JSON. The interest, penalty, fees, other and total members are only ever set to zero
        /// in this class, so saveDataintable always sends 0 for them.
        /// </summary>
        decimal IGST_tax;
        decimal IGST_intrest;
        decimal IGST_Panelty;
        decimal IGST_Fees;
        decimal IGST_Other;
        decimal IGST_Total;

        decimal CGST_tax;
        decimal CGST_intrest;
        decimal CGST_Panelty;
        decimal CGST_Fees;
        decimal CGST_Other;
        decimal CGST_Total;

        decimal SGST_tax;
        decimal SGST_intrest;
        decimal SGST_Panelty;
        decimal SGST_Fees;
        decimal SGST_Other;
        decimal SGST_Total;

        decimal Cess_tax;
        decimal Cess_intrest;
        decimal Cess_Panelty;
        decimal Cess_Fees;
        decimal Cess_Other;
        decimal Cess_Total;

        /// <summary>
        /// Running total balance of the current entry, parsed from tot_rng_bal in readledger; 0
        /// when it does not parse.
        /// </summary>
        decimal totalrunbal;

        /// <summary>
        /// Balances per tax head after the current entry, parsed from the *TaxBal values; only the
        /// _tax_Bal members ever receive data.
        /// </summary>
        decimal IGST_tax_Bal;
        decimal IGST_intrest_Bal;
        decimal IGST_Panelty_Bal;
        decimal IGST_Fees_Bal;
        decimal IGST_Other_Bal;
        decimal IGST_Total_Bal;

        decimal CGST_tax_Bal;
        decimal CGST_intrest_Bal;
        decimal CGST_Panelty_Bal;
        decimal CGST_Fees_Bal;
        decimal CGST_Other_Bal;
        decimal CGST_Total_Bal;

        decimal SGST_tax_Bal;
        decimal SGST_intrest_Bal;
        decimal SGST_Panelty_Bal;
        decimal SGST_Fees_Bal;
        decimal SGST_Other_Bal;
        decimal SGST_Total_Bal;

        decimal Cess_tax_Bal;
        decimal Cess_intrest_Bal;
        decimal Cess_Panelty_Bal;
        decimal Cess_Fees_Bal;
        decimal Cess_Other_Bal;
        decimal Cess_Total_Bal;

        /// <summary>
        /// Only stores the JSON. Nothing is parsed until a method runs, so malformed JSON surfaces
        /// as an exception from that method.
        /// </summary>
        public Ledger_Credit_WOTP(string jsonstr)
        {
            Jsonstr = jsonstr;
        }
        /// <summary>
        /// Builds the ledger as an RTF table at &lt;codeNo&gt;_ledger.rtf under
        /// ~/BrineVik/JsonFiles, then writes a PDF of it beside that file. MapPath needs a current
        /// HttpContext. The return value uses the same formula as readledger_FillinXL with
        /// checkPeriod 0: startRow 3 with 10 entries gives "12".
        /// </summary>
        public string fill_ledger_inword(int yr, string codeNo, string ledgerType, int startRow)
        {
            // With NullValueHandling.Ignore, null JSON values are skipped, so those members keep
            // their defaults.
            JsonSerializerSettings _jsetting = new JsonSerializerSettings();
            _jsetting.Formatting = Newtonsoft.Json.Formatting.Indented;
            _jsetting.NullValueHandling = NullValueHandling.Ignore;

            // The JSON must deserialize to an object with a data member, because J_Ledger.data is
            // read below without a check.
            ledgerCredit_wotp.RootObject J_Ledger = JsonConvert.DeserializeObject<ledgerCredit_wotp.RootObject>(Jsonstr, _jsetting);
            string Path2Save = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.rtf");
            // Looks up the client by codeNo; the returned row must have Name and gstin columns,
            // which form the report's second line.
            DataRow dr = new Coffice().GetClientDetailDro("Name", codeNo, 0);
            string Name = dr["Name"].ToString();
            string GSTIN = dr["gstin"].ToString();
            string tital = "Electronic Credit Ledger";  //Electronic Credit Ledger


            // Any previous report for the same client is deleted first, so each call starts a
            // fresh file.
            if (File.Exists(Path2Save))
            {
                File.Delete(Path2Save);
            }
            mrtf = new RTF();
            FontName = "Times New Roman";
            mrtf.Add(ref Path2Save);

            // Times New Roman is set here, but Arial replaces it before any text is typed, so the
            // title and table use Arial.
            mrtf.FontName(ref FontName);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            // Applies orientation 1, the 0.6/0.4 margins and the font settings; col136printer and
            // shirnk keep their defaults of false and 0.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin, ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage, ref col136printer, ref samefontforwhole, ref shirnk);


            // The title is size 15 and centred.
            FontSizeRTF = "15";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            FontName = "Arial";
            mrtf.FontName(ref FontName);
            mrtf.Alignment("C");
            mrtf.TypeText(ref tital);


            // Size 10 applies to the client line, the date range and the whole table after it.
            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);
            mrtf.NewParaGraph();
            typetext = Name + " (" + GSTIN + ")";
            mrtf.TypeText(ref typetext);

            mrtf.NewParaGraph();
            // fr_dt and to_dt are printed as the JSON gave them, without date reformatting.
            typetext = "From " + J_Ledger.data.fr_dt.ToString() + " To " + J_Ledger.data.to_dt.ToString();
            mrtf.TypeText(ref typetext);
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();


            // Fifteen widths, one for each header column below; adding or removing a column means
            // changing both lists together.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(500, 2000, 1200, 1200, 800, 1200, 800, 1100, 1100, 1100, 1100, 1100, 1100, 1100, 1100));

            // The table gets borders on all four sides.
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;

            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay, ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder, ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment, ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin, ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder, ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);

            RTFFunc.PrintInTable(ref mrtf,
                "\\C", "\\B", "S.No.", "\\B", "Reference No.", "\\B", "Deposit Date", "\\B", "Description", "\\B", "Transaction Type", "\\B", "Reporting Date", "\\B", "Return Period", "\\B", "IGST Amount Debited / Credited", "\\B", "CGST Amount Debited / Credited", "\\B", "SGST Amount Debited / Credited", "\\B", "Cess Amount Debited / Credited", "\\B", "IGST Balance", "\\B", "CGST Balance", "\\B", "SGST Balance", "\\B", "Cess Balance");

            // A ledger with no "tr" list writes no entry rows.
            for (int n = 0; J_Ledger.data.tr != null && n < J_Ledger.data.tr.Count; n++)
            {
                // Every amount and balance is zeroed at the start of each entry; the TryParse
                // calls below also write 0 whenever parsing fails.
                IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;

                IGST_Total_Bal = IGST_Other_Bal = IGST_Fees_Bal = IGST_Panelty_Bal = IGST_intrest_Bal = IGST_tax_Bal = 0;
                CGST_Total_Bal = CGST_Other_Bal = CGST_Fees_Bal = CGST_Panelty_Bal = CGST_intrest_Bal = CGST_tax_Bal = 0;
                SGST_Total_Bal = SGST_Other_Bal = SGST_Fees_Bal = SGST_Panelty_Bal = SGST_intrest_Bal = SGST_tax_Bal = 0;
                Cess_Total_Bal = Cess_Other_Bal = Cess_Fees_Bal = Cess_Panelty_Bal = Cess_intrest_Bal = Cess_tax_Bal = 0;

                // rpt_dt is cleared here and nothing in this method sets it, so the Reporting Date
                // column is always empty.
                Refno = CashDate = trantype = Description1 = rpt_dt = TaxPeriod = TaxPrdYear = _Gstr3B = "";

                // A missing reference, date, description or type prints as an empty cell.
                if (J_Ledger.data.tr[n].ref_no != null)
                {
                    Refno = J_Ledger.data.tr[n].ref_no.ToString();
                }

                if (J_Ledger.data.tr[n].dt != null)
                {
                    CashDate = J_Ledger.data.tr[n].dt.ToString();
                }
                if (J_Ledger.data.tr[n].desc != null)
                {
                    Description1 = J_Ledger.data.tr[n].desc.ToString();
                }
                if (J_Ledger.data.tr[n].tr_typ != null)
                {
                    trantype = J_Ledger.data.tr[n].tr_typ.ToString();
                }
                // TryParse uses the current culture and gives 0 for text it cannot read, such as
                // an empty string.
                decimal.TryParse(J_Ledger.data.tr[n].cgstTaxAmt.ToString(), out CGST_tax);
                decimal.TryParse(J_Ledger.data.tr[n].igstTaxAmt.ToString(), out IGST_tax);
                decimal.TryParse(J_Ledger.data.tr[n].sgstTaxAmt.ToString(), out SGST_tax);
                decimal.TryParse(J_Ledger.data.tr[n].cessTaxAmt.ToString(), out Cess_tax);

                decimal.TryParse(J_Ledger.data.tr[n].cgstTaxBal.ToString(), out CGST_tax_Bal);
                decimal.TryParse(J_Ledger.data.tr[n].igstTaxBal.ToString(), out IGST_tax_Bal);
                decimal.TryParse(J_Ledger.data.tr[n].sgstTaxBal.ToString(), out SGST_tax_Bal);
                decimal.TryParse(J_Ledger.data.tr[n].cessTaxBal.ToString(), out Cess_tax_Bal);

                // Opening and Closing Balance rows, matched without regard to case, show no
                // movement. Their amounts are zeroed, so only the four balance columns carry
                // figures.
                if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                {
                    IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                    CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                    SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                    Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;
                }

                // The serial number is n + 1, so it counts every entry, including balance rows; a
                // null ret_period prints as empty.
                RTFFunc.PrintInTable(ref mrtf, "\\L", (n + 1), "\\L", Refno, CashDate, Description1, trantype, rpt_dt, J_Ledger.data.tr[n].ret_period ?? "", "\\R", IGST_tax, CGST_tax, SGST_tax, Cess_tax, IGST_tax_Bal, CGST_tax_Bal, SGST_tax_Bal, Cess_tax_Bal);

            }


            mrtf.EndTable();
            mrtf.NewParaGraph();
            mrtf.NewParaGraph();

            // The RTF is finished by CloseRTFweb and converted to PDF bytes. The PDF is written to
            // the same path with ".rtf" replaced by ".pdf".
            byte[] pdf = co_rtfpdf.co_rtf2pdf.Convert(comanFunc.CloseRTFweb(ref mrtf));
            System.IO.File.WriteAllBytes(Path2Save.Replace(".rtf", ".pdf"), pdf);

            // False when the ledger has no "tr" list.
            if (J_Ledger.data.tr != null)
            {
                // Index of the last entry counted from startRow: startRow 0 with 12 entries gives
                // "11".
                return (startRow + J_Ledger.data.tr.Count - 1).ToString();
            }
            else
            {
                // No entry list gives "0" whatever startRow was, unlike the workbook path, which
                // returns startRow.
                return "0";
            }

        }

        /// <summary>
        /// First-call form: startRow 0 writes the heading block and column headings and puts the
        /// first entry at row 9.
        /// </summary>
        public string readledger_FillinXL(int yr, string codeNo, string ledgerType)
        {
            return readledger_FillinXL(yr, codeNo, ledgerType, 0);
        }
        /// <summary>
        /// Writes the ledger into the "Electronic Credit Ledger" sheet of &lt;codeNo&gt;_ledger.xls
        /// under ~/BrineVik/JsonFiles and saves it over the same file. With startRow 0 it writes
        /// headings and starts entries at row 9. A positive startRow starts entries at row 9 +
        /// startRow and continues the serial numbers already in column A. The returned text is
        /// startRow plus a count of this call's entries, worked out at the end.
        /// </summary>
        public string readledger_FillinXL(int yr, string codeNo, string ledgerType, int startRow)
        {
            // The PDF report ignores checkPeriod and writes its own file, leaving the workbook
            // untouched.
            if (fillin == "pdf")
            {
                return fill_ledger_inword(yr, codeNo, ledgerType, startRow);
            }

            JsonSerializerSettings _jsetting = new JsonSerializerSettings();
            _jsetting.Formatting = Newtonsoft.Json.Formatting.Indented;
            _jsetting.NullValueHandling = NullValueHandling.Ignore;

            ledgerCredit_wotp.RootObject J_Ledger = JsonConvert.DeserializeObject<ledgerCredit_wotp.RootObject>(Jsonstr, _jsetting);

            string Path2Save = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");


            NativeExcel.IWorkbook oWB;
            // The workbook is opened from the same path it is saved to at the end; the sheet is
            // looked up by its name on every access.
            oWB = NativeExcel.Factory.OpenWorkbook(Path2Save);

            // --- Company
            DataRow dr = new Coffice().GetClientDetailDro("Name", codeNo, 0);
            string Name = dr["Name"].ToString();
            string GSTIN = dr["gstin"].ToString();

            // cnt holds the running serial number when appending or filtering, _row counts the
            // rows actually written in this call, and n indexes data.tr.
            int cnt = 0;
            int _row = 0;
            int n = 0;
            // Column widths, the title and the GSTIN and name rows (rows 1 to 3) are written only
            // when startRow is 0.
            if (startRow == 0)
            {
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A1"].ColumnWidth = Convert.ToDouble(12);
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B1"].ColumnWidth = Convert.ToDouble(40);
                oWB.Worksheets["Electronic Credit Ledger"].Cells["C1"].ColumnWidth = Convert.ToDouble(12);
                oWB.Worksheets["Electronic Credit Ledger"].Cells["D1"].ColumnWidth = Convert.ToDouble(25);
                oWB.Worksheets["Electronic Credit Ledger"].Cells["E1"].ColumnWidth = Convert.ToDouble(15);
                oWB.Worksheets["Electronic Credit Ledger"].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                // Columns 7 to 20 (G to T) all get width 15.
                oWB.Worksheets["Electronic Credit Ledger"].Range[1, 7, 1, 20].ColumnWidth = Convert.ToDouble(15);


                string ValCompany = "Electronic Credit Ledger";
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A1"].Font.Size = 15;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A1"].Value = ValCompany;

                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A2"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A2"].Value = "GSTIN";
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B2"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B2"].Value = GSTIN;

                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A3"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A3"].Value = "Name(Legal)";
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B3"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B3"].Value = Name;
                
            }
            // On the first call, the From and To cells B4 and B5 take the JSON dates as text.
            if (startRow == 0 && J_Ledger != null)
            {
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A4"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A4"].Value = "From";
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Value = J_Ledger.data.fr_dt.ToString();
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A5"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["A5"].Value = "To";
                oWB.Worksheets["Electronic Credit Ledger"].Cells.Font.Name = "Arial";
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B5"].Font.Size = 10;
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B5"].Value = J_Ledger.data.to_dt.ToString();
            }

            // On later calls B4 and B5 are rewritten as the financial year that starts in yr: 2017
            // gives 01-Jul-2017 to 31-Mar-2018, and 2019 gives 01-Apr-2019 to 31-Mar-2020.
            if (startRow > 0)
            {
                if (yr == 2017)
                {
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Value = "01-Jul-" + yr.ToString();
                }
                else
                {
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Value = "01-Apr-" + yr.ToString();
                }
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B5"].Value = "31-Mar-" + (yr + 1).ToString();
            }

            // With checkPeriod 1 the same span is built from checkYear. This runs after the block
            // above, so it wins when both apply.
            if (checkPeriod == 1)
            {
                if (checkYear == 2017)
                {
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Value = "01-Jul-" + checkYear.ToString();
                }
                else
                {
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["B4"].Value = "01-Apr-" + checkYear.ToString();
                }
                oWB.Worksheets["Electronic Credit Ledger"].Cells["B5"].Value = "31-Mar-" + (checkYear + 1).ToString();
            }



            // Bolds the value cells B2 to B5 (rows 2 to 5 of column 2).
            oWB.Worksheets["Electronic Credit Ledger"].Range[2, 2, 5, 2].Font.Bold = true;

            // A ledger without a "tr" list leaves the entry area as it was but still saves the
            // workbook.
            if (J_Ledger.data.tr != null)
            {
                // Entries begin at row 9, below heading rows 7 and 8, shifted down by startRow.
                // For example, startRow 25 puts the first entry at row 34 unless the look-back
                // below moves it up.
                int row = 9 + startRow;
                if (startRow == 0)
                {
                    // Row 7 holds the group captions: "Credit / Debit" in G over G to K, and
                    // "Balance Available" in L over L to P. The blank cells fill out each group.
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + 7].Value = "Sr No.";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["B" + 7].Value = "Reference No.";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["C" + 7].Value = "Date";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["D" + 7].Value = "Description";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["E" + 7].Value = "Transaction Type";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["F" + 7].Value = "Return Period";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["G" + 7].Value = "Credit / Debit";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["H" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["I" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["J" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["K" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["L" + 7].Value = "Balance Available";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["M" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["N" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["O" + 7].Value = "";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["P" + 7].Value = "";

                    // Row 8 names the tax head of each amount column; K and P are totals computed
                    // for each row below.
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["G" + 8].Value = "IGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["H" + 8].Value = "CGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["I" + 8].Value = "SGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["J" + 8].Value = "Cess";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["K" + 8].Value = "Total";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["L" + 8].Value = "IGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["M" + 8].Value = "CGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["N" + 8].Value = "SGST";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["O" + 8].Value = "Cess";
                    oWB.Worksheets["Electronic Credit Ledger"].Cells["P" + 8].Value = "Total";
                    // Rows 7 and 8, columns A to P, are bold and get a medium outline on all four
                    // edges.
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Font.Bold = true;

                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].Weight = NativeExcel.XlBorderWeight.xlMedium;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].Weight = NativeExcel.XlBorderWeight.xlMedium;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].Weight = NativeExcel.XlBorderWeight.xlMedium;
                    oWB.Worksheets["Electronic Credit Ledger"].Range[7, 1, 8, 16].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].Weight = NativeExcel.XlBorderWeight.xlMedium;
                }

                cnt = 0;
                for (n = 0; n < J_Ledger.data.tr.Count; n++)
                {
                    // Each entry starts from zero; failed TryParse calls below also leave 0.
                    IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                    CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                    SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                    Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;

                    IGST_Total_Bal = IGST_Other_Bal = IGST_Fees_Bal = IGST_Panelty_Bal = IGST_intrest_Bal = IGST_tax_Bal = 0;
                    CGST_Total_Bal = CGST_Other_Bal = CGST_Fees_Bal = CGST_Panelty_Bal = CGST_intrest_Bal = CGST_tax_Bal = 0;
                    SGST_Total_Bal = SGST_Other_Bal = SGST_Fees_Bal = SGST_Panelty_Bal = SGST_intrest_Bal = SGST_tax_Bal = 0;
                    Cess_Total_Bal = Cess_Other_Bal = Cess_Fees_Bal = Cess_Panelty_Bal = Cess_intrest_Bal = Cess_tax_Bal = 0;

                    Refno = CashDate = trantype = Description1 = rpt_dt = TaxPeriod = TaxPrdYear = _Gstr3B = "";

                    if (J_Ledger.data.tr[n].ref_no != null)
                    {
                        Refno = J_Ledger.data.tr[n].ref_no.ToString();
                    }

                    if (J_Ledger.data.tr[n].dt != null)
                    {
                        CashDate = J_Ledger.data.tr[n].dt.ToString();
                    }
                    if (J_Ledger.data.tr[n].desc != null)
                    {
                        Description1 = J_Ledger.data.tr[n].desc.ToString();
                    }
                    if (J_Ledger.data.tr[n].tr_typ != null)
                    {
                        trantype = J_Ledger.data.tr[n].tr_typ.ToString();
                    }
                    decimal.TryParse(J_Ledger.data.tr[n].cgstTaxAmt.ToString(), out CGST_tax);
                    decimal.TryParse(J_Ledger.data.tr[n].igstTaxAmt.ToString(), out IGST_tax);
                    decimal.TryParse(J_Ledger.data.tr[n].sgstTaxAmt.ToString(), out SGST_tax);
                    decimal.TryParse(J_Ledger.data.tr[n].cessTaxAmt.ToString(), out Cess_tax);



                    decimal.TryParse(J_Ledger.data.tr[n].cgstTaxBal.ToString(), out CGST_tax_Bal);
                    decimal.TryParse(J_Ledger.data.tr[n].igstTaxBal.ToString(), out IGST_tax_Bal);
                    decimal.TryParse(J_Ledger.data.tr[n].sgstTaxBal.ToString(), out SGST_tax_Bal);
                    decimal.TryParse(J_Ledger.data.tr[n].cessTaxBal.ToString(), out Cess_tax_Bal);

                    // Balance rows show no movement, so their four amounts are zeroed.
                    if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                        CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                        SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                        Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;
                    }
                    // With checkPeriod 1, an entry is written only if its ret_period matches a
                    // month of checkYear's financial year. A null ret_period becomes "" and never
                    // matches, so entries without a return period are dropped.
                    bool isrownotdelete = true;
                    if (checkPeriod == 1)
                    {
                        isrownotdelete = isfndperiod(yr, J_Ledger.data.tr[n].ret_period ?? "");
                    }
                    if (isrownotdelete)
                    {
                        // When appending, serial numbers continue from what is already in column A
                        // above.
                        if (startRow > 0)
                        {
                            // cnt is seeded from the sheet only for the first entry this call
                            // writes.
                            if (cnt == 0)
                            {
                                bool isnxtoken = false;
                                int srno = 1;
                                // If column A of row (n - 1) + row has a value, its number seeds
                                // cnt directly; when n is 0 that is the row just above the first
                                // slot. Text that is not a whole number parses to 0, so numbering
                                // restarts at 1.
                                if (oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + ((n - srno) + row).ToString()].Value != null)
                                {
                                    int.TryParse(oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + ((n - 1) + row).ToString()].Value.ToString(), out cnt);
                                }
                                else
                                {
                                    // Otherwise the code scans upward from row - 1, past empty
                                    // cells and Closing Balance rows, until column A holds a
                                    // number above 0. Example: row is 34, A33 is empty, A32 is a
                                    // Closing Balance and A31 holds 14. The scan stops at srno 3,
                                    // cnt becomes 14 and row becomes 34 - 3 + 1 = 32, so writing
                                    // resumes over the old Closing Balance row as serial 15.
                                    while (!isnxtoken)
                                    {
                                        // Column D is read only when column A in that row has a
                                        // value.
                                        if (oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + (row - srno).ToString()].Value != null && oWB.Worksheets["Electronic Credit Ledger"].Cells["D" + (row - srno).ToString()].Value.ToString() != "Closing Balance")
                                        {
                                            int.TryParse(oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + (row - srno).ToString()].Value.ToString(), out cnt);
                                            if (cnt > 0)
                                            {
                                                isnxtoken = true;
                                                if (srno > 1)
                                                {
                                                    row = row - srno + 1;
                                                }

                                            }
                                        }
                                        srno++;
                                    }
                                }
                                // The first slot may be an old Closing Balance row that was made
                                // bold, as in the example above, so bold is cleared before
                                // writing.
                                oWB.Worksheets["Electronic Credit Ledger"].Range[_row + row, 1, _row + row, 16].Font.Bold = false;
                            }
                            cnt += 1;
                            oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + (_row + row).ToString()].Value = cnt;
                        }
                        else if (checkPeriod == 1)
                        {
                            // When filtering on the first call, cnt numbers only the kept entries,
                            // 1, 2, 3 and so on, without gaps.
                            cnt += 1;
                            oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + (_row + row).ToString()].Value = cnt;
                        }
                        else
                        {
                            // Otherwise the serial number is the entry's position in data.tr plus
                            // one.
                            oWB.Worksheets["Electronic Credit Ledger"].Cells["A" + (_row + row).ToString()].Value = n + 1;
                        }

                        // Each written entry goes to row _row + row. _row advances only for
                        // written entries, so skipped entries leave no blank rows.
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["B" + (_row + row).ToString()].Value = Refno;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["C" + (_row + row).ToString()].Value = CashDate;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["D" + (_row + row).ToString()].Value = Description1;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["E" + (_row + row).ToString()].Value = trantype;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["F" + (_row + row).ToString()].Value = J_Ledger.data.tr[n].ret_period ?? "";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["G" + (_row + row).ToString()].Value = IGST_tax;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["H" + (_row + row).ToString()].Value = CGST_tax;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["I" + (_row + row).ToString()].Value = SGST_tax;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["J" + (_row + row).ToString()].Value = Cess_tax;

                        // K sums the four movement amounts; it is 0 on balance rows, where those
                        // amounts were zeroed.
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["K" + (_row + row).ToString()].Value = IGST_tax + CGST_tax + SGST_tax + Cess_tax;

                        oWB.Worksheets["Electronic Credit Ledger"].Cells["L" + (_row + row).ToString()].Value = IGST_tax_Bal;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["M" + (_row + row).ToString()].Value = CGST_tax_Bal;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["N" + (_row + row).ToString()].Value = SGST_tax_Bal;
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["O" + (_row + row).ToString()].Value = Cess_tax_Bal;

                        // P sums the entry's four balances.
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["P" + (_row + row).ToString()].Value = IGST_tax_Bal + CGST_tax_Bal + SGST_tax_Bal + Cess_tax_Bal;

                        // All ten amount and balance cells get two decimals with thousands
                        // separators.
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["G" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["H" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["I" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["J" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["K" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["L" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["M" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["N" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["O" + (_row + row).ToString()].NumberFormat = "#,##0.00";
                        oWB.Worksheets["Electronic Credit Ledger"].Cells["P" + (_row + row).ToString()].NumberFormat = "#,##0.00";

                        // When appending, the incoming Opening Balance row is hidden and cnt steps
                        // back so the next entry reuses its serial number. _row still advances, so
                        // the hidden row keeps its own sheet row.
                        if (startRow > 0 && Description1.ToLower() == "Opening Balance".ToLower())
                        {
                            oWB.Worksheets["Electronic Credit Ledger"].UsedRange[_row + row, 7, _row + row, 100].Rows.Hidden = true;
                            cnt -= 1;
                        }

                        // Closing Balance rows are bold across A to P.
                        if (Description1.ToLower() == "Closing Balance".ToLower())
                        {
                            oWB.Worksheets["Electronic Credit Ledger"].Range[_row + row, 1, _row + row, 16].Font.Bold = true;
                        }

                        _row++;
                    }
                }
            }

            // Saves in the classic .xls format over the file that was opened.
            oWB.SaveAs(Path2Save, NativeExcel.XlFileFormat.xlWorkbookNormal);

            // With checkPeriod 0 the result is startRow + entry count - 1, so startRow 0 with 20
            // entries gives "19". With no entry list it is startRow itself.
            if (checkPeriod == 0)
            {
                if (J_Ledger.data.tr != null)
                {
                    return (startRow + J_Ledger.data.tr.Count - 1).ToString();
                }
                else
                {
                    return (startRow).ToString();
                }
            }
            else
            {
                // With checkPeriod 1 the result is startRow + cnt, where cnt is the last serial
                // number it holds, after any Opening Balance step-back. For example, startRow 0
                // with 7 kept entries gives "7", and none kept gives startRow.
                if (J_Ledger.data.tr != null)
                {
                    return (startRow + cnt).ToString();
                }
                else
                {
                    return (startRow).ToString();
                }
            }


        }

        /// <summary>
        /// Reports whether Prd, in MMYYYY form, is a return period of the financial year that
        /// starts in checkYear. After 2017 that runs April to March: for 2019, "042019" to
        /// "122019", then "012020" to "032020". For 2017 or earlier the list starts at July, so
        /// "072017" matches for 2017 but "042017" does not. The match is on exact text, so "72017"
        /// or padded values never match.
        /// </summary>
        public bool isfndperiod(int yr, string Prd)
        {
            bool isok = false;
            int _yr = checkYear;
            string prds = "";
            if (_yr > 2017)
            {
                prds = "04" + _yr + ",05" + _yr + ",06" + _yr + ",07" + _yr + ",08" + _yr + ",09" + _yr + ",10" + _yr + ",11" + _yr + ",12" + _yr + ",01" + (_yr + 1) + ",02" + (_yr + 1) + ",03" + (_yr + 1);
            }
            else
            {
                prds = "07" + _yr + ",08" + _yr + ",09" + _yr + ",10" + _yr + ",11" + _yr + ",12" + _yr + ",01" + (_yr + 1) + ",02" + (_yr + 1) + ",03" + (_yr + 1);
            }
            // Checks the 9 or 12 periods in order and stops at the first match.
            foreach (string prd in prds.Split(','))
            {
                if (prd == Prd)
                {
                    isok = true;
                    break;
                }
            }

            return isok;
        }

        /// <summary>
        /// Saves every entry with Gstr3B "0".
        /// </summary>
        public string readledger(int yr, string codeNo, string ledgerType, int period)
        {
            return readledger(yr, codeNo, ledgerType, period, "0");
        }
        /// <summary>
        /// Saves every ledger entry through usp_gst_CashLedger. Opening and closing balance rows
        /// are saved with QryTyp "8", and all other rows with "9". The return value is the error
        /// message from the first entry that failed, or an empty string if every save succeeded.
        /// </summary>
        public string readledger(int yr, string codeNo, string ledgerType, int period, string Gstr3B)
        {
            // Kept in a field because saveDataintable sends it as @Gstr3B for every entry.
            _Gstr3B = Gstr3B;

            string valu = "";
            JsonSerializerSettings _jsetting = new JsonSerializerSettings();
            _jsetting.Formatting = Newtonsoft.Json.Formatting.Indented;
            _jsetting.NullValueHandling = NullValueHandling.Ignore;

            ledgerCredit_wotp.RootObject J_Ledger = JsonConvert.DeserializeObject<ledgerCredit_wotp.RootObject>(Jsonstr, _jsetting);

            string prd = "";
            // An empty or "null" JSON string gives a null J_Ledger and saves nothing.
            if (J_Ledger != null)
            {
                J_Ledger.data.fr_dt.ToString();
                J_Ledger.data.to_dt.ToString();
            }
            // The period argument is sent unchanged as @period for every entry, whatever each
            // entry's own ret_period is.
            prd = period.ToString();
            if (J_Ledger != null && J_Ledger.data.tr != null)
            {
                for (int n = 0; n < J_Ledger.data.tr.Count; n++)
                {
                    // The reference, date, description and type are cleared for each entry, so a
                    // null value in an entry is saved as empty.
                    Refno = CashDate = trantype = Description1 = "";
                    if (J_Ledger.data.tr[n].ref_no != null)
                    {
                        Refno = J_Ledger.data.tr[n].ref_no.ToString();
                    }

                    if (J_Ledger.data.tr[n].dt != null)
                    {
                        CashDate = J_Ledger.data.tr[n].dt.ToString();
                    }
                    if (J_Ledger.data.tr[n].desc != null)
                    {
                        Description1 = J_Ledger.data.tr[n].desc.ToString();
                    }
                    if (J_Ledger.data.tr[n].tr_typ != null)
                    {
                        trantype = J_Ledger.data.tr[n].tr_typ.ToString();
                    }
                    // Ordinary entries save their four movement amounts, and ret_period is split
                    // into month and year: "072017" gives TaxPeriod "07" and TaxPrdYear "2017".
                    if (Description1.ToLower() != "Opening Balance".ToLower() && Description1.ToLower() != "Closing Balance".ToLower())
                    {
                        // TaxPeriod and TaxPrdYear are not cleared in this loop. An entry whose
                        // ret_period is null or shorter than six characters therefore keeps
                        // whatever those fields last held.
                        if (J_Ledger.data.tr[n].ret_period != null)
                        {
                            if (J_Ledger.data.tr[n].ret_period.ToString().Length >= 6)
                            {
                                TaxPeriod = J_Ledger.data.tr[n].ret_period.ToString().Substring(0, 2);
                            }
                            if (J_Ledger.data.tr[n].ret_period.ToString().Length >= 6)
                            {
                                TaxPrdYear = J_Ledger.data.tr[n].ret_period.ToString().Substring(2, 4);
                            }
                        }                                                
                        decimal.TryParse(J_Ledger.data.tr[n].cgstTaxAmt.ToString(), out CGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].igstTaxAmt.ToString(), out IGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].sgstTaxAmt.ToString(), out SGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].cessTaxAmt.ToString(), out Cess_tax);
                    }
                    else
                    {
                        // Balance rows store their balances in the same _tax fields, so QryTyp 8
                        // calls carry balances under the @*_tax parameter names.
                        decimal.TryParse(J_Ledger.data.tr[n].cgstTaxBal.ToString(), out CGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].igstTaxBal.ToString(), out IGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].sgstTaxBal.ToString(), out SGST_tax);
                        decimal.TryParse(J_Ledger.data.tr[n].cessTaxBal.ToString(), out Cess_tax);
                    }
                    // Parsed for every entry; text that does not parse sends 0.
                    decimal.TryParse(J_Ledger.data.tr[n].tot_rng_bal.ToString(), out totalrunbal);

                    // A dash date is saved as empty, which also keeps it out of the date
                    // conversion in saveDataintable.
                    if (CashDate == "-")
                    {
                        CashDate = "";
                    }

                    string saved;
                    if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "8");
                    }
                    else
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "9");
                    }
                    // A failed save does not stop the loop; later entries are still sent and only
                    // the first message is kept.
                    if (valu == "") valu = saved;
                }
            }

            return valu;
        }
        /// <summary>
        /// Sends the current field values as one call to usp_gst_CashLedger on the connection
        /// chosen by DBID and yr. Any exception inside the try, from date parsing to the database
        /// call, is caught and its message returned; success returns "".
        /// </summary>
        private string saveDataintable(int yr, string codeNo, string prd, string ledgerType, string QryTyp)
        {
            string valu = "";
            EvraNia.Function.Function dbStr = new EvraNia.Function.Function();
            // This call sits outside the try, so an exception here leaves saveDataintable and
            // readledger instead of becoming the returned message.
            dbStr.GetDatabaseString(sSoftwares.SOFT_GST,yr);
            try
            {
                Dictionary<string, string> datapara = new Dictionary<string, string>();
                string Proc = "usp_gst_CashLedger";
                // @QryTyp is added first, so it is the first name in Items and values[0].
                datapara.Add("@QryTyp", QryTyp);
                if (CashDate != "")
                {
                    // The date is read day first and sent as text in dd/MMM/yyyy form, for example
                    // 05/Jul/2017. Text that does not parse as a date throws, and the catch below
                    // reports it.
                    CashDate = Convert.ToDateTime(CashDate, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy");
                }
                // rpt_dt gets the same day-first conversion when it is not empty, and unparseable
                // text is reported the same way.
                if (rpt_dt != "")
                {
                    rpt_dt = Convert.ToDateTime(rpt_dt, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy");
                }
                
                // Only ordinary entries (QryTyp 9) send the reference, dates, type and tax period.
                // Balance rows (8) send just the code, period, description, amounts and flags.
                if (QryTyp == "9")
                {
                    datapara.Add("@Refno", Refno.ToString());
                    datapara.Add("@CashDate", CashDate.ToString());
                    datapara.Add("@trantype", trantype.ToString());
                    datapara.Add("@rpt_dt", rpt_dt.ToString());
                    datapara.Add("@TaxPeriod", TaxPeriod.ToString());
                    datapara.Add("@TaxPrdYear", TaxPrdYear.ToString());
                }
                datapara.Add("@codeNo", codeNo.ToString());
                datapara.Add("@period", prd.ToString());
                datapara.Add("@Description1", Description1.ToString());
                // Amounts are sent as text from decimal.ToString under the current culture.
                datapara.Add("@IGST_tax", IGST_tax.ToString());
                datapara.Add("@IGST_intrest", IGST_intrest.ToString());
                datapara.Add("@IGST_Panelty", IGST_Panelty.ToString());
                datapara.Add("@IGST_Fees", IGST_Fees.ToString());
                datapara.Add("@IGST_Other", IGST_Other.ToString());
                datapara.Add("@IGST_Total", IGST_Total.ToString());
                datapara.Add("@CGST_tax", CGST_tax.ToString());
                datapara.Add("@CGST_intrest", CGST_intrest.ToString());
                datapara.Add("@CGST_Panelty", CGST_Panelty.ToString());
                datapara.Add("@CGST_Fees", CGST_Fees.ToString());
                datapara.Add("@CGST_Other", CGST_Other.ToString());
                datapara.Add("@CGST_Total", CGST_Total.ToString());
                datapara.Add("@SGST_tax", SGST_tax.ToString());
                datapara.Add("@SGST_intrest", SGST_intrest.ToString());
                datapara.Add("@SGST_Panelty", SGST_Panelty.ToString());
                datapara.Add("@SGST_Fees", SGST_Fees.ToString());
                datapara.Add("@SGST_Other", SGST_Other.ToString());
                datapara.Add("@SGST_Total", SGST_Total.ToString());
                datapara.Add("@Cess_tax", Cess_tax.ToString());
                datapara.Add("@Cess_intrest", Cess_intrest.ToString());
                datapara.Add("@Cess_Panelty", Cess_Panelty.ToString());
                datapara.Add("@Cess_Fees", Cess_Fees.ToString());
                datapara.Add("@Cess_Other", Cess_Other.ToString());
                datapara.Add("@Cess_Total", Cess_Total.ToString());
                datapara.Add("@totalrunbal", totalrunbal.ToString());
                datapara.Add("@ledgerType", ledgerType.ToString());
                // _Gstr3B is the value readledger received; the four-argument overload passes "0".
                datapara.Add("@Gstr3B", _Gstr3B.ToString());                
                // Every call here sends @isNotDelete as "true".
                datapara.Add("@isNotDelete", "true");


                // The parameter names are joined with "~" into Items, while values keeps each
                // value at the same index, both from one pass over datapara. For QryTyp 8, Items
                // starts "@QryTyp~@codeNo~@period~" and values[0] is "8".
                string Items = "";
                string[] values = new string[datapara.Count];
                int I = 0;

                foreach (KeyValuePair<string, string> kvp in datapara)
                {
                    if (Items == "")
                    {
                        Items = kvp.Key.ToString();
                    }
                    else
                    {
                        Items = Items + "~" + kvp.Key.ToString();
                    }
                    values[I] = kvp.Value;
                    I = I + 1;
                }

                // Runs the procedure on the connection for DBID and yr; the names and values must
                // stay in matching order.
                EvraNia.CommFunctions.dataConnSQL d = new EvraNia.CommFunctions.dataConnSQL(DBID, yr);
                d.ExecNonQry(Proc, Items, values);
            }
            catch (Exception ex)
            {
                valu = ex.Message;
            }
            return valu;
        }

    }

}
