/*
 * Turns one JSON liability-ledger payload, given to the constructor, into one of three outputs for
 * a client code: a PDF register built through an RTF document, rows written into an existing .xls
 * workbook sheet, or one stored-procedure call per ledger entry. All three paths deserialize the
 * same RootObject and walk its data.tr list. For the current entry they share class fields:
 * reference, date, description, 24 movement amounts and 24 balance amounts, which each loop
 * overwrites before use. The workbook path hands off to the PDF path when fillin is "pdf", and
 * both return a row figure derived from startRow. Entries described as Opening Balance or Closing
 * Balance are handled apart: the reports blank their movement amounts, and the database receives
 * their balances instead.
 */
using System;
using System.Data;
using System.Web;
using EvraNia.CommFunctions;
using RTFDoc;
using GSTRJson.ledgerTaxliability_wotp;
using Newtonsoft.Json;
namespace GSTRJson
{
    public class Ledger_Taxliability_WOTP
    {
        /// <summary>
        /// Supplies DefineArray and PrintInTable for the PDF path; PrintInTable writes into the
        /// document held in mrtf, so mrtf must be created before it is called.
        /// </summary>
        RTFFunctions RTFFunc = new RTFFunctions();
        // CLASS VARIABLES
        private short pageorientation;
        private string LeftMargin = "0.6";
        private string RightMargin = "0.6";
        private string TopMargin = "0.6";
        private string BotMargin = "0.6";
        /// <summary>
        /// Along with col136printer, samefontforwhole and shirnk, this flag is passed by reference
        /// to PageSettings and is not assigned anywhere else in this class.
        /// </summary>
        private bool FirstPage = true;
        private bool col136printer;
        short samefontforwhole = 12;
        byte shirnk;
        /// <summary>
        /// FontSizeRTF and FontName are reassigned before each FontSize or FontName call, because
        /// those calls take the value by reference rather than as a literal.
        /// </summary>
        string FontSizeRTF;
        byte FontSizeDOS = 12;
        string FontName;
        /// <summary>
        /// Table layout values go by reference into the single AddTable call. The four border flags
        /// are all set to true just before that call, so their default false is never used.
        /// </summary>
        string TableAlignment = "C";
        string ColDataAlignment = "T";
        bool TopBorder;
        bool BottomBorder;
        bool LeftBorder;
        bool RightBorder;
        short ColumnHeight = 0;
        short MergeRowNo = 0;
        short CellLeftMargin = 30;
        short CellRightMargin = 30;
        short CellTopMargin = 20;
        short CellBottomMargin = 30;
        bool KeepRowtogether = true;
        string MergeValue = "";
        bool inncol = false;
        byte TopBotBothBorder = 0;
        string CellAlignment = "";
        bool FontRotateOnMergeRow = false;
        string strShowShadow = "";
        string typetext = "";
        /// <summary>
        /// These length-one arrays go by reference into AddTable. Colwidth is first passed to
        /// DefineArray together with the fifteen widths from DArrwid, while the other arrays are
        /// passed as created here.
        /// </summary>
        short[] Colwidth = new short[1];
        short[] LeftLineRemove = new short[1];
        short[] RightLineRemove = new short[1];
        short[] TopLineDisplay = new short[1];
        short[] MergeCols1 = new short[1];
        short[] MergeCols2 = new short[1];
        /// <summary>
        /// Provides DArrwid for the column widths and CloseRTFweb, whose result is converted to PDF
        /// bytes at the end of fill_ledger_inword.
        /// </summary>
        clsPrintCommon comanFunc = new clsPrintCommon();
        EvraNia.Function.GF Func;
        /// <summary>
        /// A new RTF document is created on every fill_ledger_inword call, so nothing carries over
        /// from one PDF to the next.
        /// </summary>
        RTFDoc.RTF mrtf;
        EvraNia.CommFunctions.frontEndFunctions fns = new EvraNia.CommFunctions.frontEndFunctions();
        /// <summary>
        /// Write index into strVal while saveDataintable walks dicParam; it is reset to 0 at the
        /// start of each save.
        /// </summary>
        private int lpi;

        /// <summary>
        /// Holds the raw JSON. Every public method deserializes it again on each call, so replacing
        /// it between calls changes only later outputs.
        /// </summary>
        public string Jsonstr;
        /// <summary>
        /// Exactly "pdf" (case-sensitive) sends readledger_FillinXL to the PDF path. Any other
        /// value, including the default "", writes the workbook.
        /// </summary>
        public string fillin = "";
        /// <summary>
        /// Parameter names joined by "~", rebuilt in saveDataintable in step with the strVal array.
        /// </summary>
        string strParm = "";
        /// <summary>
        /// Replaced with a fresh dictionary on every save, so names from one entry never leak into
        /// the next call.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> dicParam = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Replaced on every save with a connection object built from DBID and the ledger year.
        /// </summary>
        EvraNia.CommFunctions.dataConnSQL dcngst = new EvraNia.CommFunctions.dataConnSQL();

        /// <summary>
        /// Text of the current entry. The report loops blank all of these at the top of each row;
        /// readledger blanks the five entry fields before reading the next entry.
        /// </summary>
        string Refno = "";
        string CashDate = "";
        string trantype = "";
        string Description1 = "";
        string LedgerDisCharge = "";

        /// <summary>
        /// Movement amounts per head: tax, interest, penalty, fee, other and total. The reports
        /// read them from cgst, igst, sgst and cess; readledger reads them from there or, for
        /// balance rows, from the matching bal blocks.
        /// </summary>
        decimal IGST_tax = 0;
        decimal IGST_intrest = 0;
        decimal IGST_Panelty = 0;
        decimal IGST_Fees = 0;
        decimal IGST_Other = 0;
        decimal IGST_Total = 0;

        decimal CGST_tax = 0;
        decimal CGST_intrest = 0;
        decimal CGST_Panelty = 0;
        decimal CGST_Fees = 0;
        decimal CGST_Other = 0;
        decimal CGST_Total = 0;

        decimal SGST_tax = 0;
        decimal SGST_intrest = 0;
        decimal SGST_Panelty = 0;
        decimal SGST_Fees = 0;
        decimal SGST_Other = 0;
        decimal SGST_Total = 0;

        decimal Cess_tax = 0;
        decimal Cess_intrest = 0;
        decimal Cess_Panelty = 0;
        decimal Cess_Fees = 0;
        decimal Cess_Other = 0;
        decimal Cess_Total = 0;

        /// <summary>
        /// Running balance taken from tot_rng_bal; only readledger sets it, and only
        /// saveDataintable sends it on.
        /// </summary>
        decimal totalrunbal = 0;


        /// <summary>
        /// Balances after the entry, read from the cgstbal, igstbal, sgstbal and cessbal blocks.
        /// Only the PDF and workbook paths use them; readledger leaves them untouched.
        /// </summary>
        decimal IGST_tax_Bal = 0;
        decimal IGST_intrest_Bal = 0;
        decimal IGST_Panelty_Bal = 0;
        decimal IGST_Fees_Bal = 0;
        decimal IGST_Other_Bal = 0;
        decimal IGST_Total_Bal = 0;

        decimal CGST_tax_Bal = 0;
        decimal CGST_intrest_Bal = 0;
        decimal CGST_Panelty_Bal = 0;
        decimal CGST_Fees_Bal = 0;
        decimal CGST_Other_Bal = 0;
        decimal CGST_Total_Bal = 0;

        decimal SGST_tax_Bal = 0;
        decimal SGST_intrest_Bal = 0;
        decimal SGST_Panelty_Bal = 0;
        decimal SGST_Fees_Bal = 0;
        decimal SGST_Other_Bal = 0;
        decimal SGST_Total_Bal = 0;

        decimal Cess_tax_Bal = 0;
        decimal Cess_intrest_Bal = 0;
        decimal Cess_Panelty_Bal = 0;
        decimal Cess_Fees_Bal = 0;
        decimal Cess_Other_Bal = 0;
        decimal Cess_Total_Bal = 0;

        /// <summary>
        /// TaxPeriod and TaxPrdYear are set only in readledger and only when ret_period has at
        /// least six characters. Otherwise they keep their last value, which is "" after any report
        /// call, because the report loops blank them along with _Gstr3B.
        /// </summary>
        string TaxPeriod = "";
        string TaxPrdYear = "";
        string _Gstr3B = "";

        /// <summary>
        /// Stores the JSON only. Parsing happens in each public method, so malformed JSON surfaces
        /// there as a Newtonsoft exception that none of these methods catches.
        /// </summary>
        public Ledger_Taxliability_WOTP(string jsonstr)
        {
            Jsonstr = jsonstr;
        }

        /// <summary>
        /// Builds codeNo_ledger.rtf under ~/BrineVik/JsonFiles, for example C01_ledger.rtf for code
        /// C01. It renders a heading, a one-line client caption, the tax period and a
        /// fifteen-column table with one row per entry. It then writes the converted PDF beside the
        /// RTF with the same name and a .pdf extension.
        /// </summary>
        public string fill_ledger_inword(int yr, string codeNo, string ledgerType, int startRow)
        {
            // Null JSON values are skipped, so model members keep their default values rather than
            // being overwritten with null.
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.Indented;
            jss.NullValueHandling = NullValueHandling.Ignore;
            ledgerTaxliability_wotp.RootObject jsondata = JsonConvert.DeserializeObject<ledgerTaxliability_wotp.RootObject>(Jsonstr, jss);

            // The RTF lands at a fixed name per client code, so a second call for the same code
            // replaces the first one's output.
            string path = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.rtf");
            // The client record must expose Name and gstin columns; both appear in the caption
            // line under the title.
            DataRow dr = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0);
            string Name = dr["Name"].ToString();
            string GSTIN = dr["gstin"].ToString();

            string mtitle = "Electronic Liability Register";

            // Removing any earlier RTF first means the new document is not built on top of a
            // previous run's file.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            // Add receives the path before any font or page call, so every later call on mrtf
            // writes into that file's document.
            mrtf = new RTFDoc.RTF();

            FontName = "Times New Roman";
            mrtf.Add(ref path);
            mrtf.FontName(ref FontName);

            LeftMargin = "0.6";
            RightMargin = "0.6";
            TopMargin = "0.4";
            BotMargin = "0.4";
            pageorientation = 1;

            // Margins and orientation are assigned just above, because PageSettings reads them by
            // reference at this moment.
            mrtf.PageSettings(ref pageorientation, ref LeftMargin,
           ref RightMargin, ref TopMargin, ref BotMargin, ref FirstPage,
           ref col136printer, ref samefontforwhole, ref shirnk);

            // The heading is set in 15-point Arial and centred; size 10 follows for the caption,
            // period and table.
            FontSizeRTF = "15";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            FontName = "Arial";
            mrtf.FontName(ref FontName);

            mrtf.Alignment("C");

            mtitle = "Electronic Liability Register";
            mrtf.TypeText(ref mtitle);

            FontSizeRTF = "10";
            mrtf.FontSize(ref FontSizeRTF, ref FontSizeDOS);

            mrtf.NewParaGraph();
            typetext = Name + " (" + GSTIN + ")";
            mrtf.TypeText(ref typetext);

            mrtf.NewParaGraph();

            // When ret_period is null, fr_dt is used instead unless Description1 already reads
            // Closing Balance. Here Description1 holds whatever the last loop on this instance
            // left, or "" on a fresh instance. The chosen text appears in the heading and in the
            // Return Period column of every row.
            string ret_period = "";
            if (jsondata.data.ret_period != null)
            {
                ret_period = jsondata.data.ret_period.ToString();
            }
            else if (jsondata.data.fr_dt != null && Description1.ToLower() != "Closing Balance".ToLower())
            {
                ret_period = jsondata.data.fr_dt.ToString();
            }
            typetext = "Tax Period " + ret_period;
            mrtf.TypeText(ref typetext);
            mrtf.NewParaGraph(); mrtf.NewParaGraph();

            // Fifteen widths for fifteen cells: serial, reference, date, description, transaction
            // type, ledger used and return period, then four debit/credit totals and four balance
            // totals. Adding a column means changing this list, the header row and the data row
            // together.
            RTFFunc.DefineArray(ref Colwidth, comanFunc.DArrwid(500, 2000, 1200, 1200, 800, 1200, 800, 1100, 1100, 1100, 1100, 1100, 1100, 1100, 1100));
            LeftBorder = RightBorder = TopBorder = BottomBorder = true;
            mrtf.AddTable(ref Colwidth, ref LeftLineRemove, ref RightLineRemove, ref TopLineDisplay,
         ref MergeCols1, ref MergeCols2, ref TopBorder, ref BottomBorder, ref LeftBorder,
         ref RightBorder, ref ColumnHeight, ref MergeRowNo, ref TableAlignment,
         ref ColDataAlignment, ref CellLeftMargin, ref CellRightMargin, ref CellTopMargin,
         ref CellBottomMargin, ref KeepRowtogether, inncol, ref MergeValue, ref TopBotBothBorder,
         ref CellAlignment, FontRotateOnMergeRow, ref strShowShadow);
            // Header row with each caption preceded by "\\B"; its fifteen captions line up with
            // the fifteen widths defined above.
            RTFFunc.PrintInTable(ref mrtf, "\\C", "\\B", "S.No.", "\\B", "Reference No.", "\\B", "Deposit Date", "\\B", "Description",
                  "\\B", "Transaction Type", "\\B", "Ledger Used For Discharging Liability", "\\B", "Return Period",
                   "\\B", "IGST Amount Debited / Credited", "\\B", "CGST Amount Debited / Credited", "\\B",
                  "SGST Amount Debited / Credited", "\\B", "Cess Amount Debited / Credited", "\\B", "IGST Balance", "\\B",
                "CGST Balance", "\\B", "SGST Balance", "\\B", "Cess Balance");

            // The null check sits in the loop condition, so a payload without tr yields a table
            // holding only the header row.
            for (int i = 0; jsondata.data.tr != null && i < jsondata.data.tr.Count; i++)
            {
                // Every amount and text field is zeroed before reading the entry, so a value
                // missing from this entry cannot show the previous row's figure.
                IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;

                IGST_Total_Bal = IGST_Other_Bal = IGST_Fees_Bal = IGST_Panelty_Bal = IGST_intrest_Bal = IGST_tax_Bal = 0;
                CGST_Total_Bal = CGST_Other_Bal = CGST_Fees_Bal = CGST_Panelty_Bal = CGST_intrest_Bal = CGST_tax_Bal = 0;
                SGST_Total_Bal = SGST_Other_Bal = SGST_Fees_Bal = SGST_Panelty_Bal = SGST_intrest_Bal = SGST_tax_Bal = 0;
                Cess_Total_Bal = Cess_Other_Bal = Cess_Fees_Bal = Cess_Panelty_Bal = Cess_intrest_Bal = Cess_tax_Bal = 0;

                Refno = CashDate = trantype = Description1 = TaxPeriod = TaxPrdYear = _Gstr3B = LedgerDisCharge = "";


                if (jsondata.data.tr[i].ref_no != null)
                {
                    Refno = jsondata.data.tr[i].ref_no.ToString();
                }
                if (jsondata.data.tr[i].dt != null)
                {
                    CashDate = jsondata.data.tr[i].dt.ToString();
                }
                if (jsondata.data.tr[i].desc != null)
                {
                    Description1 = jsondata.data.tr[i].desc.ToString();
                }
                if (jsondata.data.tr[i].tr_typ != null)
                {
                    trantype = jsondata.data.tr[i].tr_typ.ToString();
                }
                if (jsondata.data.tr[i].dschrg_typ != null)
                {
                    LedgerDisCharge = jsondata.data.tr[i].dschrg_typ.ToString();
                }

                // TryParse leaves the out variable at 0 on failure, so the ternary keeps either
                // the parsed value or 0. For example "1500.50" gives 1500.50 and "" gives 0.
                // Parsing uses the current culture, and the bal blocks are read without a null
                // check.
                CGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.tx.ToString(), out CGST_tax_Bal) ? CGST_tax_Bal : 0;
                CGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest_Bal) ? CGST_intrest_Bal : 0;
                CGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty_Bal) ? CGST_Panelty_Bal : 0;
                CGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees_Bal) ? CGST_Fees_Bal : 0;
                CGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.oth.ToString(), out CGST_Other_Bal) ? CGST_Other_Bal : 0;
                CGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.tot.ToString(), out CGST_Total_Bal) ? CGST_Total_Bal : 0;


                IGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.tx.ToString(), out IGST_tax_Bal) ? IGST_tax_Bal : 0;
                IGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.intr.ToString(), out IGST_intrest_Bal) ? IGST_intrest_Bal : 0;
                IGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty_Bal) ? IGST_Panelty_Bal : 0;
                IGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.fee.ToString(), out IGST_Fees_Bal) ? IGST_Fees_Bal : 0;
                IGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.oth.ToString(), out IGST_Other_Bal) ? IGST_Other_Bal : 0;
                IGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.tot.ToString(), out IGST_Total_Bal) ? IGST_Total_Bal : 0;

                SGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.tx.ToString(), out SGST_tax_Bal) ? SGST_tax_Bal : 0;
                SGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest_Bal) ? SGST_intrest_Bal : 0;
                SGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty_Bal) ? SGST_Panelty_Bal : 0;
                SGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees_Bal) ? SGST_Fees_Bal : 0;
                SGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.oth.ToString(), out SGST_Other_Bal) ? SGST_Other_Bal : 0;
                SGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.tot.ToString(), out SGST_Total_Bal) ? SGST_Total_Bal : 0;

                Cess_tax_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.tx.ToString(), out Cess_tax_Bal) ? Cess_tax_Bal : 0;
                Cess_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.intr.ToString(), out Cess_intrest_Bal) ? Cess_intrest_Bal : 0;
                Cess_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty_Bal) ? Cess_Panelty_Bal : 0;
                Cess_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.fee.ToString(), out Cess_Fees_Bal) ? Cess_Fees_Bal : 0;
                Cess_Other_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.oth.ToString(), out Cess_Other_Bal) ? Cess_Other_Bal : 0;
                Cess_Total_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.tot.ToString(), out Cess_Total_Bal) ? Cess_Total_Bal : 0;


                // Only cgst is tested, yet it gates all four heads: when cgst is absent, the igst,
                // sgst and cess amounts also stay at 0, even if present.
                if (jsondata.data.tr[i].cgst != null)
                {
                    CGST_tax = decimal.TryParse(jsondata.data.tr[i].cgst.tx.ToString(), out CGST_tax) ? CGST_tax : 0;
                    CGST_intrest = decimal.TryParse(jsondata.data.tr[i].cgst.intr.ToString(), out CGST_intrest) ? CGST_intrest : 0;
                    CGST_Panelty = decimal.TryParse(jsondata.data.tr[i].cgst.pen.ToString(), out CGST_Panelty) ? CGST_Panelty : 0;
                    CGST_Fees = decimal.TryParse(jsondata.data.tr[i].cgst.fee.ToString(), out CGST_Fees) ? CGST_Fees : 0;
                    CGST_Other = decimal.TryParse(jsondata.data.tr[i].cgst.oth.ToString(), out CGST_Other) ? CGST_Other : 0;
                    CGST_Total = decimal.TryParse(jsondata.data.tr[i].cgst.tot.ToString(), out CGST_Total) ? CGST_Total : 0;


                    IGST_tax = decimal.TryParse(jsondata.data.tr[i].igst.tx.ToString(), out IGST_tax) ? IGST_tax : 0;
                    IGST_intrest = decimal.TryParse(jsondata.data.tr[i].igst.intr.ToString(), out IGST_intrest) ? IGST_intrest : 0;
                    IGST_Panelty = decimal.TryParse(jsondata.data.tr[i].igst.pen.ToString(), out IGST_Panelty) ? IGST_Panelty : 0;
                    IGST_Fees = decimal.TryParse(jsondata.data.tr[i].igst.fee.ToString(), out IGST_Fees) ? IGST_Fees : 0;
                    IGST_Other = decimal.TryParse(jsondata.data.tr[i].igst.oth.ToString(), out IGST_Other) ? IGST_Other : 0;
                    IGST_Total = decimal.TryParse(jsondata.data.tr[i].igst.tot.ToString(), out IGST_Total) ? IGST_Total : 0;

                    SGST_tax = decimal.TryParse(jsondata.data.tr[i].sgst.tx.ToString(), out SGST_tax) ? SGST_tax : 0;
                    SGST_intrest = decimal.TryParse(jsondata.data.tr[i].sgst.intr.ToString(), out SGST_intrest) ? SGST_intrest : 0;
                    SGST_Panelty = decimal.TryParse(jsondata.data.tr[i].sgst.pen.ToString(), out SGST_Panelty) ? SGST_Panelty : 0;
                    SGST_Fees = decimal.TryParse(jsondata.data.tr[i].sgst.fee.ToString(), out SGST_Fees) ? SGST_Fees : 0;
                    SGST_Other = decimal.TryParse(jsondata.data.tr[i].sgst.oth.ToString(), out SGST_Other) ? SGST_Other : 0;
                    SGST_Total = decimal.TryParse(jsondata.data.tr[i].sgst.tot.ToString(), out SGST_Total) ? SGST_Total : 0;

                    Cess_tax = decimal.TryParse(jsondata.data.tr[i].cess.tx.ToString(), out Cess_tax) ? Cess_tax : 0;
                    Cess_intrest = decimal.TryParse(jsondata.data.tr[i].cess.intr.ToString(), out Cess_intrest) ? Cess_intrest : 0;
                    Cess_Panelty = decimal.TryParse(jsondata.data.tr[i].cess.pen.ToString(), out Cess_Panelty) ? Cess_Panelty : 0;
                    Cess_Fees = decimal.TryParse(jsondata.data.tr[i].cess.fee.ToString(), out Cess_Fees) ? Cess_Fees : 0;
                    Cess_Other = decimal.TryParse(jsondata.data.tr[i].cess.oth.ToString(), out Cess_Other) ? Cess_Other : 0;
                    Cess_Total = decimal.TryParse(jsondata.data.tr[i].cess.tot.ToString(), out Cess_Total) ? Cess_Total : 0;
                }

                // Opening and closing rows carry only balances, so their movement totals are
                // forced to 0. The match ignores case, so "OPENING BALANCE" also counts.
                if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                {
                    IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                    CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                    SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                    Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;
                }



                // Prints the row from its values in order: serial i+1, the five texts, the shared
                // return period, the four movement totals, then the four balance totals. The
                // component amounts are parsed but not printed in the PDF.
                RTFFunc.PrintInTable(ref mrtf, "\\L", (i + 1), "\\L", Refno, CashDate, Description1, trantype, LedgerDisCharge, ret_period, "\\R",
             IGST_Total, CGST_Total, SGST_Total, Cess_Total, IGST_Total_Bal, CGST_Total_Bal, SGST_Total_Bal, Cess_Total_Bal);



            }
            // Closes the table after the last entry so that the two blank paragraphs and the PDF
            // conversion follow it.
            mrtf.EndTable();
            mrtf.NewParaGraph(); mrtf.NewParaGraph();

            // CloseRTFweb's result is converted to PDF bytes, and the bytes are written to the
            // same path with .rtf replaced by .pdf.
            byte[] results = co_rtfpdf.co_rtf2pdf.Convert(comanFunc.CloseRTFweb(ref mrtf));
            System.IO.File.WriteAllBytes(path.Replace(".rtf", ".pdf"), results);

            // Returns startRow plus the entry count minus one; startRow 0 with 12 entries gives
            // "11", and an empty but present list gives "-1". Without a tr list it returns "0"
            // regardless of startRow.
            if (jsondata.data.tr != null)
            {
                return (startRow + jsondata.data.tr.Count - 1).ToString();
            }
            else
            {
                return "0";
            }
        }

        /// <summary>
        /// Writes from the top of the sheet, including titles and headers, by passing startRow 0.
        /// </summary>
        public string readledger_FillinXL(int yr, string codeNo, string ledgerType)
        {
            return readledger_FillinXL(yr, codeNo, ledgerType, 0);
        }

        /// <summary>
        /// Fills the sheet "Electronic Liability Register" in the existing workbook
        /// codeNo_ledger.xls and saves it back in place. startRow 0 writes titles and headers and
        /// numbers rows from 1. A positive startRow appends below earlier rows and continues their
        /// numbering from the sheet itself.
        /// </summary>
        public string readledger_FillinXL(int yr, string codeNo, string ledgerType, int startRow)
        {
            // Checked before any parsing or file access, so the PDF path runs with the same
            // arguments and its return value passes through unchanged.
            if (fillin == "pdf")
            {
                return fill_ledger_inword(yr, codeNo, ledgerType, startRow);
            }
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.Indented;
            jss.NullValueHandling = NullValueHandling.Ignore;
            ledgerTaxliability_wotp.RootObject jsondata = JsonConvert.DeserializeObject<ledgerTaxliability_wotp.RootObject>(Jsonstr, jss);

            // The workbook must already exist at this path and contain a sheet with exactly this
            // name; it is opened, edited in memory and overwritten by SaveAs at the end.
            string path = HttpContext.Current.Server.MapPath("~/BrineVik/JsonFiles/" + codeNo + "_ledger.xls");
            NativeExcel.IWorkbook workbook = NativeExcel.Factory.OpenWorkbook(path); // open work book
            DataRow dr = new EvraNia.Coffice().GetClientDetailDro("Name", codeNo, 0);
            string Name = dr["Name"].ToString();
            string GSTIN = dr["gstin"].ToString();

            string mtitle = "Electronic Liability Register";
            // First data row: startRow 0 gives row 9, directly under the two header rows 7 and 8,
            // and startRow 20 gives row 29. The appending branch below may move it up.
            int sno = 0;
            sno = 9 + startRow;
            int dbsno = 0;
            // Column widths, the title and the client block in rows 1 to 3 are written only on the
            // first call, so appended calls keep the sheet's existing top section.
            if (startRow == 0)
            {
                workbook.Worksheets["Electronic Liability Register"].Cells["A" + 1].ColumnWidth = Convert.ToDouble(12);
                workbook.Worksheets["Electronic Liability Register"].Cells["B" + 1].ColumnWidth = Convert.ToDouble(40);
                workbook.Worksheets["Electronic Liability Register"].Cells["C" + 1].ColumnWidth = Convert.ToDouble(12);
                workbook.Worksheets["Electronic Liability Register"].Cells["D" + 1].ColumnWidth = Convert.ToDouble(25);
                workbook.Worksheets["Electronic Liability Register"].Cells["E" + 1].ColumnWidth = Convert.ToDouble(15);
                workbook.Worksheets["Electronic Liability Register"].Cells["F" + 1].ColumnWidth = Convert.ToDouble(15);
                // Gives column G through column 100 a width of 15, covering all 48 amount columns
                // that end at BC.
                workbook.Worksheets["Electronic Liability Register"].Range[1, 7, 1, 100].ColumnWidth = Convert.ToDouble(15);
                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["A1"].Font.Size = 15;
                workbook.Worksheets["Electronic Liability Register"].Cells["A1"].Value = mtitle;

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["A2"].Font.Size = 10;
                workbook.Worksheets["Electronic Liability Register"].Cells["A2"].Value = "GSTIN";

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["B2"].Font.Size = 10;
                workbook.Worksheets["Electronic Liability Register"].Cells["B2"].Value = GSTIN;

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["A3"].Font.Size = 10;
                workbook.Worksheets["Electronic Liability Register"].Cells["A3"].Value = "Name(Legal)";

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["B3"].Font.Size = 10;
                workbook.Worksheets["Electronic Liability Register"].Cells["B3"].Value = Name;
            }

            // Writes the tax period label and value into A4 and B4. The From and To lines below
            // then overwrite both cells on every call.
            if (startRow == 0)
            {

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["A4"].Font.Size = 10;
                workbook.Worksheets["Electronic Liability Register"].Cells["A4"].Value = "TAX PERIOD";

                workbook.Worksheets["Electronic Liability Register"].Cells.Font.Name = "Arial";
                workbook.Worksheets["Electronic Liability Register"].Cells["B4"].Font.Size = 10;
                if (jsondata != null)
                {
                    if (jsondata.data.ret_period != null)
                    {
                        workbook.Worksheets["Electronic Liability Register"].Cells["B4"].Value = jsondata.data.ret_period.ToString();
                    }
                }
            }


            // The financial-year range is written on every call: yr 2017 gives 01-Jul-2017 to
            // 31-Mar-2018, while yr 2019 gives 01-Apr-2019 to 31-Mar-2020.
            workbook.Worksheets["Electronic Liability Register"].Cells["A4"].Value = "From";
            if (yr == 2017)
            {
                workbook.Worksheets["Electronic Liability Register"].Cells["B4"].Value = "01-Jul-" + yr.ToString();
            }
            else
            {
                workbook.Worksheets["Electronic Liability Register"].Cells["B4"].Value = "01-Apr-" + yr.ToString();
            }

            workbook.Worksheets["Electronic Liability Register"].Cells["A5"].Value = "To";

            workbook.Worksheets["Electronic Liability Register"].Cells["B5"].Value = "31-Mar-" + (yr + 1).ToString();



            // Makes the values in column B of rows 2 to 5 bold: GSTIN, name, From date and To
            // date.
            workbook.Worksheets["Electronic Liability Register"].Range[2, 2, 5, 2].Font.Bold = true;


            // The two header rows are written only on the first call. Row 7 names eight six-column
            // groups; row 8 names Tax, Interest, Penalty, Fee, Others and Total under each.
            if (startRow == 0)
            {



                workbook.Worksheets["Electronic Liability Register"].Cells["A" + 7].Value = "Sr No.";
                workbook.Worksheets["Electronic Liability Register"].Cells["B" + 7].Value = "Reference No.";
                workbook.Worksheets["Electronic Liability Register"].Cells["C" + 7].Value = "Date";
                workbook.Worksheets["Electronic Liability Register"].Cells["D" + 7].Value = "Description";
                workbook.Worksheets["Electronic Liability Register"].Cells["E" + 7].Value = "Transaction Type";
                workbook.Worksheets["Electronic Liability Register"].Cells["F" + 7].Value = "Ledger Used For Discharging Liability ";
                workbook.Worksheets["Electronic Liability Register"].Cells["G" + 7].Value = "Return Period";

                // Each group caption sits in the first column of its six-column block, and the
                // other five cells are cleared. The blocks start at H, N, T, Z, AF, AL, AR and AX.
                workbook.Worksheets["Electronic Liability Register"].Cells["H" + 7].Value = "IGST Amount Debited / Credited";
                workbook.Worksheets["Electronic Liability Register"].Cells["I" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["J" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["K" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["L" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["M" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["N" + 7].Value = "CGST Amount Debited / Credited";
                workbook.Worksheets["Electronic Liability Register"].Cells["O" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["P" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["Q" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["R" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["S" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["T" + 7].Value = "SGST Amount Debited / Credited";
                workbook.Worksheets["Electronic Liability Register"].Cells["U" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["V" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["W" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["X" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["Y" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["Z" + 7].Value = "Cess Amount Debited / Credited";
                workbook.Worksheets["Electronic Liability Register"].Cells["AA" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AB" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AC" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AD" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AE" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["AF" + 7].Value = "IGST Balance";
                workbook.Worksheets["Electronic Liability Register"].Cells["AG" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AH" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AI" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AJ" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AK" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["AL" + 7].Value = "CGST Balance";
                workbook.Worksheets["Electronic Liability Register"].Cells["AM" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AN" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AO" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AP" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AQ" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["AR" + 7].Value = "SGST Balance";
                workbook.Worksheets["Electronic Liability Register"].Cells["AS" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AT" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AU" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AV" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AW" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["AX" + 7].Value = "Cess Balance";
                workbook.Worksheets["Electronic Liability Register"].Cells["AY" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["AZ" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["BA" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["BB" + 7].Value = "";
                workbook.Worksheets["Electronic Liability Register"].Cells["BC" + 7].Value = "";

                workbook.Worksheets["Electronic Liability Register"].Cells["H" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["I" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["J" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["K" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["L" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["M" + 8].Value = "Total";


                workbook.Worksheets["Electronic Liability Register"].Cells["N" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["O" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["P" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["Q" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["R" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["S" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["T" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["U" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["V" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["W" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["X" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["Y" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["Z" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["AA" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["AB" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["AC" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["AD" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["AE" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["AF" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["AG" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["AH" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["AI" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["AJ" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["AK" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["AL" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["AM" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["AN" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["AO" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["AP" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["AQ" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["AR" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["AS" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["AT" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["AU" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["AV" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["AW" + 8].Value = "Total";

                workbook.Worksheets["Electronic Liability Register"].Cells["AX" + 8].Value = "Tax";
                workbook.Worksheets["Electronic Liability Register"].Cells["AY" + 8].Value = "Interest";
                workbook.Worksheets["Electronic Liability Register"].Cells["AZ" + 8].Value = "Penalty";
                workbook.Worksheets["Electronic Liability Register"].Cells["BA" + 8].Value = "Fee";
                workbook.Worksheets["Electronic Liability Register"].Cells["BB" + 8].Value = "Others";
                workbook.Worksheets["Electronic Liability Register"].Cells["BC" + 8].Value = "Total";

                // Rows 7 and 8, columns 1 to 55 (A to BC), get bold text and a thin continuous
                // edge border around the header block.
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Font.Bold = true;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].Weight = NativeExcel.XlBorderWeight.xlThin;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].Weight = NativeExcel.XlBorderWeight.xlThin;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].Weight = NativeExcel.XlBorderWeight.xlThin;
                workbook.Worksheets["Electronic Liability Register"].Range[7, 1, 8, 55].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].Weight = NativeExcel.XlBorderWeight.xlThin;
            }


            // Without a tr list no rows are written, but the sheet is still saved with whatever
            // header changes were made.
            if (jsondata.data.tr != null)
            {
                for (int i = 0; i < jsondata.data.tr.Count; i++)
                {
                    IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                    CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                    SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                    Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;

                    IGST_Total_Bal = IGST_Other_Bal = IGST_Fees_Bal = IGST_Panelty_Bal = IGST_intrest_Bal = IGST_tax_Bal = 0;
                    CGST_Total_Bal = CGST_Other_Bal = CGST_Fees_Bal = CGST_Panelty_Bal = CGST_intrest_Bal = CGST_tax_Bal = 0;
                    SGST_Total_Bal = SGST_Other_Bal = SGST_Fees_Bal = SGST_Panelty_Bal = SGST_intrest_Bal = SGST_tax_Bal = 0;
                    Cess_Total_Bal = Cess_Other_Bal = Cess_Fees_Bal = Cess_Panelty_Bal = Cess_intrest_Bal = Cess_tax_Bal = 0;

                    Refno = CashDate = trantype = Description1 = TaxPeriod = TaxPrdYear = _Gstr3B = LedgerDisCharge = "";
                    

                    if (jsondata.data.tr[i].ref_no != null)
                    {
                        Refno = jsondata.data.tr[i].ref_no.ToString();
                    }
                    if (jsondata.data.tr[i].dt != null)
                    {
                        CashDate = jsondata.data.tr[i].dt.ToString();
                    }
                    if (jsondata.data.tr[i].desc != null)
                    {
                        Description1 = jsondata.data.tr[i].desc.ToString();
                    }
                    if (jsondata.data.tr[i].tr_typ != null)
                    {
                        trantype = jsondata.data.tr[i].tr_typ.ToString();
                    }
                    if (jsondata.data.tr[i].dschrg_typ != null)
                    {
                        LedgerDisCharge = jsondata.data.tr[i].dschrg_typ.ToString();
                    }

                    // Balances are read for every entry, including opening and closing rows, using
                    // the same TryParse-or-0 pattern as the PDF path.
                    CGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.tx.ToString(), out CGST_tax_Bal) ? CGST_tax_Bal : 0;
                       CGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest_Bal) ? CGST_intrest_Bal : 0;
                       CGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty_Bal) ? CGST_Panelty_Bal : 0;
                       CGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees_Bal) ? CGST_Fees_Bal : 0;
                       CGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.oth.ToString(), out CGST_Other_Bal) ? CGST_Other_Bal : 0;
                       CGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].cgstbal.tot.ToString(), out CGST_Total_Bal) ? CGST_Total_Bal : 0;


                       IGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.tx.ToString(), out IGST_tax_Bal) ? IGST_tax_Bal : 0;
                       IGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.intr.ToString(), out IGST_intrest_Bal) ? IGST_intrest_Bal : 0;
                       IGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty_Bal) ? IGST_Panelty_Bal : 0;
                       IGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.fee.ToString(), out IGST_Fees_Bal) ? IGST_Fees_Bal : 0;
                       IGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.oth.ToString(), out IGST_Other_Bal) ? IGST_Other_Bal : 0;
                       IGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].igstbal.tot.ToString(), out IGST_Total_Bal) ? IGST_Total_Bal : 0;

                       SGST_tax_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.tx.ToString(), out SGST_tax_Bal) ? SGST_tax_Bal : 0;
                       SGST_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest_Bal) ? SGST_intrest_Bal : 0;
                       SGST_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty_Bal) ? SGST_Panelty_Bal : 0;
                       SGST_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees_Bal) ? SGST_Fees_Bal : 0;
                       SGST_Other_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.oth.ToString(), out SGST_Other_Bal) ? SGST_Other_Bal : 0;
                       SGST_Total_Bal = decimal.TryParse(jsondata.data.tr[i].sgstbal.tot.ToString(), out SGST_Total_Bal) ? SGST_Total_Bal : 0;

                       Cess_tax_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.tx.ToString(), out Cess_tax_Bal) ? Cess_tax_Bal : 0;
                       Cess_intrest_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.intr.ToString(), out Cess_intrest_Bal) ? Cess_intrest_Bal : 0;
                       Cess_Panelty_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty_Bal) ? Cess_Panelty_Bal : 0;
                       Cess_Fees_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.fee.ToString(), out Cess_Fees_Bal) ? Cess_Fees_Bal : 0;
                       Cess_Other_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.oth.ToString(), out Cess_Other_Bal) ? Cess_Other_Bal : 0;
                       Cess_Total_Bal = decimal.TryParse(jsondata.data.tr[i].cessbal.tot.ToString(), out Cess_Total_Bal) ? Cess_Total_Bal : 0;


                    // As in the PDF path, cgst alone decides whether any of the four heads'
                    // movement amounts are read.
                    if (jsondata.data.tr[i].cgst != null)
                    {
                        CGST_tax = decimal.TryParse(jsondata.data.tr[i].cgst.tx.ToString(), out CGST_tax) ? CGST_tax : 0;
                        CGST_intrest = decimal.TryParse(jsondata.data.tr[i].cgst.intr.ToString(), out CGST_intrest) ? CGST_intrest : 0;
                        CGST_Panelty = decimal.TryParse(jsondata.data.tr[i].cgst.pen.ToString(), out CGST_Panelty) ? CGST_Panelty : 0;
                        CGST_Fees = decimal.TryParse(jsondata.data.tr[i].cgst.fee.ToString(), out CGST_Fees) ? CGST_Fees : 0;
                        CGST_Other = decimal.TryParse(jsondata.data.tr[i].cgst.oth.ToString(), out CGST_Other) ? CGST_Other : 0;
                        CGST_Total = decimal.TryParse(jsondata.data.tr[i].cgst.tot.ToString(), out CGST_Total) ? CGST_Total : 0;


                        IGST_tax = decimal.TryParse(jsondata.data.tr[i].igst.tx.ToString(), out IGST_tax) ? IGST_tax : 0;
                        IGST_intrest = decimal.TryParse(jsondata.data.tr[i].igst.intr.ToString(), out IGST_intrest) ? IGST_intrest : 0;
                        IGST_Panelty = decimal.TryParse(jsondata.data.tr[i].igst.pen.ToString(), out IGST_Panelty) ? IGST_Panelty : 0;
                        IGST_Fees = decimal.TryParse(jsondata.data.tr[i].igst.fee.ToString(), out IGST_Fees) ? IGST_Fees : 0;
                        IGST_Other = decimal.TryParse(jsondata.data.tr[i].igst.oth.ToString(), out IGST_Other) ? IGST_Other : 0;
                        IGST_Total = decimal.TryParse(jsondata.data.tr[i].igst.tot.ToString(), out IGST_Total) ? IGST_Total : 0;

                        SGST_tax = decimal.TryParse(jsondata.data.tr[i].sgst.tx.ToString(), out SGST_tax) ? SGST_tax : 0;
                        SGST_intrest = decimal.TryParse(jsondata.data.tr[i].sgst.intr.ToString(), out SGST_intrest) ? SGST_intrest : 0;
                        SGST_Panelty = decimal.TryParse(jsondata.data.tr[i].sgst.pen.ToString(), out SGST_Panelty) ? SGST_Panelty : 0;
                        SGST_Fees = decimal.TryParse(jsondata.data.tr[i].sgst.fee.ToString(), out SGST_Fees) ? SGST_Fees : 0;
                        SGST_Other = decimal.TryParse(jsondata.data.tr[i].sgst.oth.ToString(), out SGST_Other) ? SGST_Other : 0;
                        SGST_Total = decimal.TryParse(jsondata.data.tr[i].sgst.tot.ToString(), out SGST_Total) ? SGST_Total : 0;

                        Cess_tax = decimal.TryParse(jsondata.data.tr[i].cess.tx.ToString(), out Cess_tax) ? Cess_tax : 0;
                        Cess_intrest = decimal.TryParse(jsondata.data.tr[i].cess.intr.ToString(), out Cess_intrest) ? Cess_intrest : 0;
                        Cess_Panelty = decimal.TryParse(jsondata.data.tr[i].cess.pen.ToString(), out Cess_Panelty) ? Cess_Panelty : 0;
                        Cess_Fees = decimal.TryParse(jsondata.data.tr[i].cess.fee.ToString(), out Cess_Fees) ? Cess_Fees : 0;
                        Cess_Other = decimal.TryParse(jsondata.data.tr[i].cess.oth.ToString(), out Cess_Other) ? Cess_Other : 0;
                        Cess_Total = decimal.TryParse(jsondata.data.tr[i].cess.tot.ToString(), out Cess_Total) ? Cess_Total : 0;
                    }
                    // Opening and closing rows show 0 in all 24 movement columns, so only their
                    // balance columns carry figures.
                    if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        IGST_Total = IGST_Other = IGST_Fees = IGST_Panelty = IGST_intrest = IGST_tax = 0;
                        CGST_Total = CGST_Other = CGST_Fees = CGST_Panelty = CGST_intrest = CGST_tax = 0;
                        SGST_Total = SGST_Other = SGST_Fees = SGST_Panelty = SGST_intrest = SGST_tax = 0;
                        Cess_Total = Cess_Other = Cess_Fees = Cess_Panelty = Cess_intrest = Cess_tax = 0;
                    }
                    // When appending, the serial number continues from the sheet rather than from
                    // i, so numbering runs unbroken across calls.
                    if (startRow > 0)
                    {
                        if (i == 0)
                        {
                            // Reads the serial from the row just above the start row (sno-1). If
                            // that cell is empty, the search below runs upward instead.
                            bool istrue = false;
                            int j = 1;
                            if (workbook.Worksheets["Electronic Liability Register"].Cells["A" + (i - j + sno)].Value != null)
                            {
                                int.TryParse(workbook.Worksheets["Electronic Liability Register"].Cells["A" + (i - j + sno)].Value.ToString(), out dbsno);
                            }
                            else
                            {
                                // Walks upward one row at a time and stops at the first row whose
                                // column A is filled and whose description is not exactly "Closing
                                // Balance". Filled closing rows are passed over, and empty rows
                                // are skipped.
                                while (istrue == false)
                                {
                                    if (workbook.Worksheets["Electronic Liability Register"].Cells["A" + (sno - j)].Value != null)
                                    {
                                        if (workbook.Worksheets["Electronic Liability Register"].Cells["D" + (sno - j)].Value.ToString() != "Closing Balance")
                                        {
                                            int.TryParse(workbook.Worksheets["Electronic Liability Register"].Cells["A" + (sno - j)].Value.ToString(), out dbsno);
                                            istrue = true;
                                            if (j > 1)
                                            {
                                                // Moves the write start to just below the row found.
                                                // For example, with sno 29, an empty A28 and a
                                                // serial in A27, j is 2 and sno becomes 28. Because
                                                // sno changes, every later i + sno row in this call
                                                // shifts with it.
                                                sno = sno - j + 1;
                                            }
                                        }
                                    }
                                    j++;
                                }
                            }
                            // Clears bold across A to BC of the first row written, so a bold
                            // closing-balance style already in that row is not kept. A closing row
                            // written there is bolded again below.
                            workbook.Worksheets["Electronic Liability Register"].Range[i + sno, 1, i + sno, 55].Font.Bold = false;
                        }
                        // Incremented before writing, so the found serial 15 makes this row 16.
                        dbsno++;
                        workbook.Worksheets["Electronic Liability Register"].Cells["A" + (i + sno)].Value = dbsno;
                    }
                    else
                    {
                        // On a first call the serial is simply the entry's position, starting at
                        // 1.
                        workbook.Worksheets["Electronic Liability Register"].Cells["A" + (i + sno)].Value = i + 1;
                    }
                    workbook.Worksheets["Electronic Liability Register"].Cells["B" + (i + sno)].Value = Refno;
                    workbook.Worksheets["Electronic Liability Register"].Cells["C" + (i + sno)].Value = CashDate;
                    workbook.Worksheets["Electronic Liability Register"].Cells["D" + (i + sno)].Value = Description1;
                    workbook.Worksheets["Electronic Liability Register"].Cells["E" + (i + sno)].Value = trantype;
                    workbook.Worksheets["Electronic Liability Register"].Cells["F" + (i + sno)].Value = LedgerDisCharge;
                    // Return Period uses ret_period for every row. Otherwise fr_dt is used, but
                    // only for rows whose description is not Closing Balance, so those rows leave
                    // column G unwritten.
                    if (jsondata.data.ret_period != null)
                    {
                        workbook.Worksheets["Electronic Liability Register"].Cells["G" + (i + sno)].Value = jsondata.data.ret_period.ToString();
                    }
                    else if (jsondata.data.fr_dt != null && Description1.ToLower() != "Closing Balance".ToLower())
                    {
                        workbook.Worksheets["Electronic Liability Register"].Cells["G" + (i + sno)].Value = jsondata.data.fr_dt.ToString();
                    }


                    // Movement amounts fill H to AE in the order IGST, CGST, SGST, Cess, with six
                    // columns each, matching the header blocks.
                    workbook.Worksheets["Electronic Liability Register"].Cells["H" + (i + sno)].Value = IGST_tax;
                    workbook.Worksheets["Electronic Liability Register"].Cells["I" + (i + sno)].Value = IGST_intrest;
                    workbook.Worksheets["Electronic Liability Register"].Cells["J" + (i + sno)].Value = IGST_Panelty;
                    workbook.Worksheets["Electronic Liability Register"].Cells["K" + (i + sno)].Value = IGST_Fees;
                    workbook.Worksheets["Electronic Liability Register"].Cells["L" + (i + sno)].Value = IGST_Other;
                    workbook.Worksheets["Electronic Liability Register"].Cells["M" + (i + sno)].Value = IGST_Total;

                    workbook.Worksheets["Electronic Liability Register"].Cells["N" + (i + sno)].Value = CGST_tax;
                    workbook.Worksheets["Electronic Liability Register"].Cells["O" + (i + sno)].Value = CGST_intrest;
                    workbook.Worksheets["Electronic Liability Register"].Cells["P" + (i + sno)].Value = CGST_Panelty;
                    workbook.Worksheets["Electronic Liability Register"].Cells["Q" + (i + sno)].Value = CGST_Fees;
                    workbook.Worksheets["Electronic Liability Register"].Cells["R" + (i + sno)].Value = CGST_Other;
                    workbook.Worksheets["Electronic Liability Register"].Cells["S" + (i + sno)].Value = CGST_Total;

                    workbook.Worksheets["Electronic Liability Register"].Cells["T" + (i + sno)].Value = SGST_tax;
                    workbook.Worksheets["Electronic Liability Register"].Cells["U" + (i + sno)].Value = SGST_intrest;
                    workbook.Worksheets["Electronic Liability Register"].Cells["V" + (i + sno)].Value = SGST_Panelty;
                    workbook.Worksheets["Electronic Liability Register"].Cells["W" + (i + sno)].Value = SGST_Fees;
                    workbook.Worksheets["Electronic Liability Register"].Cells["X" + (i + sno)].Value = SGST_Other;
                    workbook.Worksheets["Electronic Liability Register"].Cells["Y" + (i + sno)].Value = SGST_Total;

                    workbook.Worksheets["Electronic Liability Register"].Cells["Z" + (i + sno)].Value = Cess_tax;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AA" + (i + sno)].Value = Cess_intrest;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AB" + (i + sno)].Value = Cess_Panelty;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AC" + (i + sno)].Value = Cess_Fees;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AD" + (i + sno)].Value = Cess_Other;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AE" + (i + sno)].Value = Cess_Total;


                    // Balances fill AF to BC in the same head order and six-column layout as the
                    // movement amounts.
                    workbook.Worksheets["Electronic Liability Register"].Cells["AF" + (i + sno)].Value = IGST_tax_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AG" + (i + sno)].Value = IGST_intrest_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AH" + (i + sno)].Value = IGST_Panelty_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AI" + (i + sno)].Value = IGST_Fees_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AJ" + (i + sno)].Value = IGST_Other_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AK" + (i + sno)].Value = IGST_Total_Bal;

                    workbook.Worksheets["Electronic Liability Register"].Cells["AL" + (i + sno)].Value = CGST_tax_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AM" + (i + sno)].Value = CGST_intrest_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AN" + (i + sno)].Value = CGST_Panelty_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AO" + (i + sno)].Value = CGST_Fees_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AP" + (i + sno)].Value = CGST_Other_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AQ" + (i + sno)].Value = CGST_Total_Bal;

                    workbook.Worksheets["Electronic Liability Register"].Cells["AR" + (i + sno)].Value = SGST_tax_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AS" + (i + sno)].Value = SGST_intrest_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AT" + (i + sno)].Value = SGST_Panelty_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AU" + (i + sno)].Value = SGST_Fees_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AV" + (i + sno)].Value = SGST_Other_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AW" + (i + sno)].Value = SGST_Total_Bal;

                    workbook.Worksheets["Electronic Liability Register"].Cells["AX" + (i + sno)].Value = Cess_tax_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AY" + (i + sno)].Value = Cess_intrest_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["AZ" + (i + sno)].Value = Cess_Panelty_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["BA" + (i + sno)].Value = Cess_Fees_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["BB" + (i + sno)].Value = Cess_Other_Bal;
                    workbook.Worksheets["Electronic Liability Register"].Cells["BC" + (i + sno)].Value = Cess_Total_Bal;

                    // Shows columns 7 to 100 of the row with thousands separators and two
                    // decimals, so 1234567.5 displays as 1,234,567.50.
                    workbook.Worksheets["Electronic Liability Register"].Range[i + sno, 7, i + sno, 100].NumberFormat = "#,##0.00";

                    // On appended calls the opening row is hidden, and the serial is stepped back
                    // so the next entry reuses it. With a previous serial of 15, the hidden
                    // opening row takes 16 and the next visible entry also shows 16.
                    if (startRow > 0 && Description1.ToLower() == "Opening Balance".ToLower())
                    {
                        workbook.Worksheets["Electronic Liability Register"].UsedRange[i + sno, 7, i + sno, 100].Rows.Hidden = true;
                        dbsno--;
                    }

                    // The closing row is bolded across A to BC so it stands out from the movement
                    // rows above it.
                    if (Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        workbook.Worksheets["Electronic Liability Register"].Range[i + sno, 1, i + sno, 55].Font.Bold = true;
                    }

                }
            }
            // Saves over the opened file in the Excel 97-2003 format that matches the .xls name.
            workbook.SaveAs(path, NativeExcel.XlFileFormat.xlExcel8);
            // Returns startRow plus the entry count minus one, so startRow 20 with 5 entries gives
            // "24". Without a tr list, startRow is returned unchanged.
            if (jsondata.data.tr != null)
            {
                return (startRow + jsondata.data.tr.Count - 1).ToString();
            }
            else
            {
                return startRow.ToString();
            }

        }
        /// <summary>
        /// Saves with Gstr3B "0".
        /// </summary>
        public string readledger(int yr, string codeNo, string ledgerType, int period)
        {
            return readledger(yr, codeNo, ledgerType, period, "0");
        }
        /// <summary>
        /// Saves every ledger entry to the database, one stored-procedure call per entry. Returns
        /// the message from the first entry that failed, or an empty string when every save
        /// succeeds.
        /// </summary>
        public string readledger(int yr, string codeNo, string ledgerType, int period, string Gstr3B)
        {
            // Kept in a field because saveDataintable reads it as a parameter instead of receiving
            // it as an argument.
            _Gstr3B = Gstr3B;
            string qry = "";


            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.Indented;
            jss.NullValueHandling = NullValueHandling.Ignore;
            ledgerTaxliability_wotp.RootObject jsondata = JsonConvert.DeserializeObject<ledgerTaxliability_wotp.RootObject>(Jsonstr, jss);
            // An empty or "null" JSON input gives a null object and saves nothing.
            if (jsondata == null) return qry;
            // A ret_period of at least six characters is split into its first two characters and
            // the next four: "072019" gives TaxPeriod "07" and TaxPrdYear "2019", and any
            // characters after the sixth are ignored.
            string prd = "";
            if (jsondata.data.ret_period != null)
            {
                if (jsondata.data.ret_period.ToString().Length >= 6)
                {
                    TaxPeriod = jsondata.data.ret_period.ToString().Substring(0, 2);
                }
                if (jsondata.data.ret_period.ToString().Length >= 6)
                {
                    TaxPrdYear = jsondata.data.ret_period.ToString().Substring(2, 4);
                }
            }
            // The numeric period is sent as its decimal text, for example 3 becomes "3".
            prd = period.ToString();
            if (jsondata.data.tr != null)
            {
                for (int i = 0; i < jsondata.data.tr.Count; i++)
                {
                    // Only the five entry texts are reset here. The amount fields are overwritten
                    // below in either branch, so they need no reset.
                    Refno = CashDate = Description1 = trantype = LedgerDisCharge = "";

                    if (jsondata.data.tr[i].ref_no != null)
                    {
                        Refno = jsondata.data.tr[i].ref_no.ToString();
                    }
                    if (jsondata.data.tr[i].dt != null)
                    {
                        CashDate = jsondata.data.tr[i].dt.ToString();
                    }
                    if (jsondata.data.tr[i].desc != null)
                    {
                        Description1 = jsondata.data.tr[i].desc.ToString();
                    }
                    if (jsondata.data.tr[i].tr_typ != null)
                    {
                        trantype = jsondata.data.tr[i].tr_typ.ToString();
                    }
                    if (jsondata.data.tr[i].dschrg_typ != null)
                    {
                        LedgerDisCharge = jsondata.data.tr[i].dschrg_typ.ToString();
                    }

                    // Balance rows take their stored amounts from the bal blocks, so the database
                    // records the balance as it stood at that row rather than a movement.
                    if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        CGST_tax = decimal.TryParse(jsondata.data.tr[i].cgstbal.tx.ToString(), out CGST_tax) ? CGST_tax : 0;
                        CGST_intrest = decimal.TryParse(jsondata.data.tr[i].cgstbal.intr.ToString(), out CGST_intrest) ? CGST_intrest : 0;
                        CGST_Panelty = decimal.TryParse(jsondata.data.tr[i].cgstbal.pen.ToString(), out CGST_Panelty) ? CGST_Panelty : 0;
                        CGST_Fees = decimal.TryParse(jsondata.data.tr[i].cgstbal.fee.ToString(), out CGST_Fees) ? CGST_Fees : 0;
                        CGST_Other = decimal.TryParse(jsondata.data.tr[i].cgstbal.oth.ToString(), out CGST_Other) ? CGST_Other : 0;
                        CGST_Total = decimal.TryParse(jsondata.data.tr[i].cgstbal.tot.ToString(), out CGST_Total) ? CGST_Total : 0;


                        IGST_tax = decimal.TryParse(jsondata.data.tr[i].igstbal.tx.ToString(), out IGST_tax) ? IGST_tax : 0;
                        IGST_intrest = decimal.TryParse(jsondata.data.tr[i].igstbal.intr.ToString(), out IGST_intrest) ? IGST_intrest : 0;
                        IGST_Panelty = decimal.TryParse(jsondata.data.tr[i].igstbal.pen.ToString(), out IGST_Panelty) ? IGST_Panelty : 0;
                        IGST_Fees = decimal.TryParse(jsondata.data.tr[i].igstbal.fee.ToString(), out IGST_Fees) ? IGST_Fees : 0;
                        IGST_Other = decimal.TryParse(jsondata.data.tr[i].igstbal.oth.ToString(), out IGST_Other) ? IGST_Other : 0;
                        IGST_Total = decimal.TryParse(jsondata.data.tr[i].igstbal.tot.ToString(), out IGST_Total) ? IGST_Total : 0;

                        SGST_tax = decimal.TryParse(jsondata.data.tr[i].sgstbal.tx.ToString(), out SGST_tax) ? SGST_tax : 0;
                        SGST_intrest = decimal.TryParse(jsondata.data.tr[i].sgstbal.intr.ToString(), out SGST_intrest) ? SGST_intrest : 0;
                        SGST_Panelty = decimal.TryParse(jsondata.data.tr[i].sgstbal.pen.ToString(), out SGST_Panelty) ? SGST_Panelty : 0;
                        SGST_Fees = decimal.TryParse(jsondata.data.tr[i].sgstbal.fee.ToString(), out SGST_Fees) ? SGST_Fees : 0;
                        SGST_Other = decimal.TryParse(jsondata.data.tr[i].sgstbal.oth.ToString(), out SGST_Other) ? SGST_Other : 0;
                        SGST_Total = decimal.TryParse(jsondata.data.tr[i].sgstbal.tot.ToString(), out SGST_Total) ? SGST_Total : 0;

                        Cess_tax = decimal.TryParse(jsondata.data.tr[i].cessbal.tx.ToString(), out Cess_tax) ? Cess_tax : 0;
                        Cess_intrest = decimal.TryParse(jsondata.data.tr[i].cessbal.intr.ToString(), out Cess_intrest) ? Cess_intrest : 0;
                        Cess_Panelty = decimal.TryParse(jsondata.data.tr[i].cessbal.pen.ToString(), out Cess_Panelty) ? Cess_Panelty : 0;
                        Cess_Fees = decimal.TryParse(jsondata.data.tr[i].cessbal.fee.ToString(), out Cess_Fees) ? Cess_Fees : 0;
                        Cess_Other = decimal.TryParse(jsondata.data.tr[i].cessbal.oth.ToString(), out Cess_Other) ? Cess_Other : 0;
                        Cess_Total = decimal.TryParse(jsondata.data.tr[i].cessbal.tot.ToString(), out Cess_Total) ? Cess_Total : 0;
                    }
                    else
                    {
                        // Movement rows read cgst, igst, sgst and cess without the null check the
                        // report paths make.
                        CGST_tax = decimal.TryParse(jsondata.data.tr[i].cgst.tx.ToString(), out CGST_tax) ? CGST_tax : 0;
                        CGST_intrest = decimal.TryParse(jsondata.data.tr[i].cgst.intr.ToString(), out CGST_intrest) ? CGST_intrest : 0;
                        CGST_Panelty = decimal.TryParse(jsondata.data.tr[i].cgst.pen.ToString(), out CGST_Panelty) ? CGST_Panelty : 0;
                        CGST_Fees = decimal.TryParse(jsondata.data.tr[i].cgst.fee.ToString(), out CGST_Fees) ? CGST_Fees : 0;
                        CGST_Other = decimal.TryParse(jsondata.data.tr[i].cgst.oth.ToString(), out CGST_Other) ? CGST_Other : 0;
                        CGST_Total = decimal.TryParse(jsondata.data.tr[i].cgst.tot.ToString(), out CGST_Total) ? CGST_Total : 0;


                        IGST_tax = decimal.TryParse(jsondata.data.tr[i].igst.tx.ToString(), out IGST_tax) ? IGST_tax : 0;
                        IGST_intrest = decimal.TryParse(jsondata.data.tr[i].igst.intr.ToString(), out IGST_intrest) ? IGST_intrest : 0;
                        IGST_Panelty = decimal.TryParse(jsondata.data.tr[i].igst.pen.ToString(), out IGST_Panelty) ? IGST_Panelty : 0;
                        IGST_Fees = decimal.TryParse(jsondata.data.tr[i].igst.fee.ToString(), out IGST_Fees) ? IGST_Fees : 0;
                        IGST_Other = decimal.TryParse(jsondata.data.tr[i].igst.oth.ToString(), out IGST_Other) ? IGST_Other : 0;
                        IGST_Total = decimal.TryParse(jsondata.data.tr[i].igst.tot.ToString(), out IGST_Total) ? IGST_Total : 0;

                        SGST_tax = decimal.TryParse(jsondata.data.tr[i].sgst.tx.ToString(), out SGST_tax) ? SGST_tax : 0;
                        SGST_intrest = decimal.TryParse(jsondata.data.tr[i].sgst.intr.ToString(), out SGST_intrest) ? SGST_intrest : 0;
                        SGST_Panelty = decimal.TryParse(jsondata.data.tr[i].sgst.pen.ToString(), out SGST_Panelty) ? SGST_Panelty : 0;
                        SGST_Fees = decimal.TryParse(jsondata.data.tr[i].sgst.fee.ToString(), out SGST_Fees) ? SGST_Fees : 0;
                        SGST_Other = decimal.TryParse(jsondata.data.tr[i].sgst.oth.ToString(), out SGST_Other) ? SGST_Other : 0;
                        SGST_Total = decimal.TryParse(jsondata.data.tr[i].sgst.tot.ToString(), out SGST_Total) ? SGST_Total : 0;

                        Cess_tax = decimal.TryParse(jsondata.data.tr[i].cess.tx.ToString(), out Cess_tax) ? Cess_tax : 0;
                        Cess_intrest = decimal.TryParse(jsondata.data.tr[i].cess.intr.ToString(), out Cess_intrest) ? Cess_intrest : 0;
                        Cess_Panelty = decimal.TryParse(jsondata.data.tr[i].cess.pen.ToString(), out Cess_Panelty) ? Cess_Panelty : 0;
                        Cess_Fees = decimal.TryParse(jsondata.data.tr[i].cess.fee.ToString(), out Cess_Fees) ? Cess_Fees : 0;
                        Cess_Other = decimal.TryParse(jsondata.data.tr[i].cess.oth.ToString(), out Cess_Other) ? Cess_Other : 0;
                        Cess_Total = decimal.TryParse(jsondata.data.tr[i].cess.tot.ToString(), out Cess_Total) ? Cess_Total : 0;
                    }
                    // On failure TryParse leaves totalrunbal at 0, so an unparsable running
                    // balance is saved as 0.
                    decimal.TryParse(jsondata.data.tr[i].tot_rng_bal.ToString(), out totalrunbal);

                    string saved;
                    // Query type "8" is used for balance rows, which send no reference, date,
                    // type, ledger or period fields. Query type "9" is used for movement rows,
                    // which send all of them.
                    if (Description1.ToLower() == "Opening Balance".ToLower() || Description1.ToLower() == "Closing Balance".ToLower())
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "8");
                    }
                    else
                    {
                        saved = saveDataintable(yr, codeNo, prd, ledgerType, "9");
                    }
                    // A failed save does not stop the loop; later entries are still attempted, and
                    // only the first error message is kept.
                    if (qry == "") qry = saved;

                }
            }
            return qry;
        }

        /// <summary>
        /// Sends the current entry's fields to usp_gst_CashLedger through a connection chosen by
        /// DBID and yr. It returns "" on success or the exception message on any failure, because
        /// nothing is rethrown.
        /// </summary>
        private string saveDataintable(int yr, string codeNo, string prd, string ledgerType, string QryTyp)
        {
            string re = "";
            string tbl = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFT_GST, yr);

            try
            {
                string cmd = "usp_gst_CashLedger";
                dicParam = new System.Collections.Generic.Dictionary<string, string>();
                // @QryTyp is added first, so it always leads the parameter list.
                dicParam.Add("@QryTyp", QryTyp.ToString());
                // The date is parsed day first and rewritten as dd/MMM/yyyy. A date it cannot
                // parse lands in the catch, and that entry is not saved.
                if (CashDate != "")
                {
                    // The date is reformatted with the current culture, so "05-07-2019" becomes
                    // "05/Jul/2019" under a culture with English month names and a slash
                    // separator. The field itself is overwritten with the new text.
                    CashDate = Convert.ToDateTime(CashDate, System.Globalization.CultureInfo.GetCultureInfo("en-GB")).ToString("dd/MMM/yyyy");
                }
                // Only the exact values "Cash" and "Credit" are expanded to their ledger names,
                // and any other text is sent unchanged.
                if (LedgerDisCharge != "")
                {
                    if (LedgerDisCharge == "Cash")
                    {
                        LedgerDisCharge = "Cash Ledger";
                    }
                    if (LedgerDisCharge == "Credit")
                    {
                        LedgerDisCharge = "Credit Ledger";
                    }
                }
                
                // These six names are added only for movement rows, so a type "9" call sends 38
                // parameters and a type "8" call sends 32.
                if (QryTyp == "9")
                {
                    dicParam.Add("@Refno", Refno.ToString());
                    dicParam.Add("@CashDate", CashDate.ToString());
                    dicParam.Add("@trantype", trantype.ToString());
                    dicParam.Add("@LedgerDisCharge", LedgerDisCharge.ToString());
                    dicParam.Add("@TaxPeriod", TaxPeriod.ToString());
                    dicParam.Add("@TaxPrdYear", TaxPrdYear.ToString());
                }
                // Parameters from here on are sent for both query types.
                dicParam.Add("@codeNo", codeNo.ToString());

                dicParam.Add("@period", prd.ToString());

                dicParam.Add("@Description1", Description1.ToString());


                // Amounts are sent as decimal text formatted with the current culture, so the
                // decimal separator follows the server's culture settings.
                dicParam.Add("@IGST_tax", IGST_tax.ToString());
                dicParam.Add("@IGST_intrest", IGST_intrest.ToString());
                dicParam.Add("@IGST_Panelty", IGST_Panelty.ToString());
                dicParam.Add("@IGST_Fees", IGST_Fees.ToString());
                dicParam.Add("@IGST_Other", IGST_Other.ToString());
                dicParam.Add("@IGST_Total", IGST_Total.ToString());

                dicParam.Add("@CGST_tax", CGST_tax.ToString());
                dicParam.Add("@CGST_intrest", CGST_intrest.ToString());
                dicParam.Add("@CGST_Panelty", CGST_Panelty.ToString());
                dicParam.Add("@CGST_Fees", CGST_Fees.ToString());
                dicParam.Add("@CGST_Other", CGST_Other.ToString());
                dicParam.Add("@CGST_Total", CGST_Total.ToString());

                dicParam.Add("@SGST_tax", SGST_tax.ToString());
                dicParam.Add("@SGST_intrest", SGST_intrest.ToString());
                dicParam.Add("@SGST_Panelty", SGST_Panelty.ToString());
                dicParam.Add("@SGST_Fees", SGST_Fees.ToString());
                dicParam.Add("@SGST_Other", SGST_Other.ToString());
                dicParam.Add("@SGST_Total", SGST_Total.ToString());

                dicParam.Add("@Cess_tax", Cess_tax.ToString());
                dicParam.Add("@Cess_intrest", Cess_intrest.ToString());
                dicParam.Add("@Cess_Panelty", Cess_Panelty.ToString());
                dicParam.Add("@Cess_Fees", Cess_Fees.ToString());
                dicParam.Add("@Cess_Other", Cess_Other.ToString());
                dicParam.Add("@Cess_Total", Cess_Total.ToString());

                dicParam.Add("@totalrunbal", totalrunbal.ToString());

                dicParam.Add("@ledgerType", ledgerType.ToString());
                dicParam.Add("@Gstr3B", _Gstr3B.ToString());

                // Sent as the literal text "true" on every call.
                dicParam.Add("@isNotDelete", "true");

                // Names and values come from the same pass over dicParam, so position k in strVal
                // always belongs to the k-th name in the "~"-joined strParm.
                strParm = "";
                string[] strVal = new string[dicParam.Count];
                lpi = 0;
                foreach (System.Collections.Generic.KeyValuePair<string, string> item in dicParam)
                {
                    if (strParm == "")
                    {
                        strParm = item.Key.ToString();
                    }
                    else
                    {
                        strParm = strParm + "~" + item.Key.ToString();
                    }
                    strVal[lpi] = item.Value;
                    lpi++;
                }

                // A new connection object is built for each save, targeting the DBID database for
                // the ledger year.
                dcngst = new EvraNia.CommFunctions.dataConnSQL(DBID, yr);
                dcngst.ExecNonQry(cmd, strParm, strVal);
            }
            catch (Exception ex)
            {
                // Any failure ends up here, whether from date parsing or from the stored
                // procedure. The entry is not saved, and its message goes back to readledger.
                re = ex.Message;
            }
            return re;
        }
        /// <summary>
        /// Reads "GatewayId" from the current session, and returns 16 when there is no HTTP context
        /// or the session has no such value.
        /// </summary>
        public static int DBID
        {
            get
            {
                if ((HttpContext.Current != null) && (HttpContext.Current.Session["GatewayId"] != null))
                {
                    // Convert.ToInt16 throws FormatException for non-numeric text and
                    // OverflowException for values outside -32768 to 32767, such as 40000.
                    return System.Convert.ToInt16(HttpContext.Current.Session["GatewayId"]);
                }
                else
                {
                    return 16;
                }
            }
        }
    }
}
