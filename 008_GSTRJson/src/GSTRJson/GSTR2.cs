/*
 * Turns a DataSet of prepared return tables into one JSON string of GSTR-2 sections (b2b, imp_g,
 * imp_s, cdn, b2bur, cdnur, txi, txpd, hsnsum, nil_supplies, itc_rvsl), written through a single
 * Newtonsoft JsonWriter. GetJsonGSTR2 writes gstin and fp, picks a mode from which delete tables
 * hold rows, and calls the section writers in a fixed order, which fixes the property order.
 * Section writers group rows through each table's DefaultView, report bad data through
 * InsertErrorEntry yet still write the record, and pass invoice rows through SetCheckSum and
 * LineItemDetail. LineItemDetail reads the shared SupStateCode, so callers set it per row first;
 * formno == 4 selects alternate key names.
 */
using System;
using System.Collections;
using System.Linq;

using System.Text;
using System.IO;

using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text.RegularExpressions;

using System.Data.OleDb;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using NativeExcel;

using Newtonsoft.Json;
using Ionic.Zip;
using Ionic.Zlib;
using Ionic.BZip2;
using System.Web.Configuration;

using Excel;




namespace GSTRJson
{
    /// <summary>
    /// Works on the tables of `data`, which the base constructor sets up from the DataSet passed
    /// with form number 2. `data`, `gstin`, `SupStateCode` and `TotalRec2Upload` are used here but
    /// declared in GSTR, and SupStateCode is overwritten row by row by the section writers below.
    /// </summary>
    public class GSTR2 : GSTR
    {
        
        /// <summary>
        /// Own GSTIN from the first row of table 0. Its first two characters are the fallback place
        /// of supply whenever a record's pos is blank, so Substring(0, 2) needs it to be at least
        /// two characters long in those sections.
        /// </summary>
        string _GSTIN;
        protected int iG2Year;
        protected int iG2Period;
        /// <summary>
        /// Second DataSet read by the amendment writers (CreateB2ba, CreateB2bura, CreateCDNA,
        /// CreateImp_sA, CreateTxiA): a table of the same name found here replaces the one from
        /// data. Those methods call DataA.Tables directly, so it must be assigned before they run.
        /// </summary>
        protected DataSet DataA;
        /// <summary>
        /// Selects the output layout. The default 2 gives the keys used here; branches on formno ==
        /// 4 switch key names (cdnr for cdn, at for txi, ad_amt for adamt) and drop form-2 fields
        /// such as rsn and the itc block. GetJsonGSTR2 resets it to 2 on every call.
        /// </summary>
        protected int formno = 2;
        /// <summary>
        /// When false, SetPropValue ignores every caller's CheckZero request, so zero amounts are
        /// written instead of being left out.
        /// </summary>
        protected bool GlobalCheckZero = true;
        /// <summary>
        /// Scratch holder for the invoice number of the row being written, shared by several
        /// section writers. Each writer assigns it before use, so its value only means something
        /// within the current row.
        /// </summary>
        string TempString = "";    
        /// <summary>
        /// Passes the DataSet to the base with form number 2, then takes the own GSTIN from the
        /// first row of data's table 0 and derives the default supplier state from it. Table 0
        /// needs at least one row with a GSTIN column, or the constructor throws.
        /// </summary>
        public GSTR2(DataSet DsGst)
            : base(DsGst,2)
        {
            this.gstin = _GSTIN = data.Tables[0].Rows[0]["GSTIN"].ToString();
            // A value of two characters or fewer leaves SupStateCode empty; a full 15-character
            // GSTIN gives its two-character prefix.
            if (_GSTIN.Length > 2)
                
                this.SupStateCode =  this.gstin.Substring(0, 2);
            else
                SupStateCode = "";
                
        }
        /// <summary>
        /// Per-section Y/N markers that all start at "N". A section writer sets its marker to "Y"
        /// when it emits that section, so after a run the instance shows which sections carried
        /// data. GetJsonGSTR2 replaces the instance on each call.
        /// </summary>
        public class yesNo
        {
            public string blank = "N";
            public string b2b_NRC = "N";
            public string b2b_RC = "N";
            public string b2bur = "N";
            public string imp_s = "N";
            public string b2ba_NRC = "N";
            public string b2ba_RC = "N";
            public string b2bura = "N";
            public string imp_sa = "N";
            public string cdnr_cdnur = "N";
            public string cdnra_cdnura = "N";
            public string txos = "N";
            public string txosa = "N";
            public string AT_TXPD = "N";
            public string ATA_TXPDA = "N";
        }
        /// <summary>
        /// Null until GetJsonGSTR2 runs. The section writers that set markers use it without a
        /// check, so calling them earlier throws a NullReferenceException.
        /// </summary>
        public yesNo yesNoData;
        /// <summary>
        /// Returns the whole JSON object as a compact string. Year and Period form fp: Period 7 and
        /// Year 2017 give "072017". There are three shapes. If TblMarkDInv or TblMarkDCDN has rows,
        /// only checksum-based delete entries are written. Otherwise, if TblB2BDel or TblcdnDel has
        /// rows, only delete entries for the invoice and note sections are written. Otherwise every
        /// regular section is written. All these tables must exist in data, because their Rows are
        /// read directly.
        /// </summary>
        public string GetJsonGSTR2(int Year, int Period)
        {
            // Markers start again at "N" on every call, so flags from an earlier run do not carry
            // into this one.
            yesNoData = new yesNo();
            
            formno = 2;
            // Runs before any section writer, because those writers report problems through
            // InsertErrorEntry during this same pass.
            CreateErrorTable();

            string RetPeriod = Period.ToString().PadLeft(2, '0') + Year.ToString();


            StringBuilder finalString = new StringBuilder();
            // The JsonTextWriter writes straight into finalString through a StringWriter.
            // Disposing it at the end of the using block flushes the text before ToString is read.
            using (JsonWriter writer = new JsonTextWriter(new StringWriter(finalString)))
            {
                // Formatting.None gives a single line with no indentation or extra whitespace.
                writer.Formatting = Newtonsoft.Json.Formatting.None;

                writer.WriteStartObject();

                writer.WritePropertyName("gstin");
                // gstin is written directly rather than through SetPropValue, so it is emitted
                // even when the cell is empty.
                writer.WriteValue(this.data.Tables[0].Rows[0]["GSTIN"].ToString());

                writer.WritePropertyName("fp");
                writer.WriteValue(RetPeriod);

                // Mode one: documents marked for deletion by checksum. Only the b2b and cdnr
                // delete-by-checksum arrays are written, and every other section, including the
                // regular ones, is skipped.
                if (data.Tables["TblMarkDInv"].Rows.Count > 0 || data.Tables["TblMarkDCDN"].Rows.Count > 0)
                {
                    if (data.Tables["TblMarkDInv"].Rows.Count > 0)
                        this.CreateB2bDelCP(writer);

                    if (data.Tables["TblMarkDCDN"].Rows.Count > 0)
                        this.CreatecdnrDelCP(writer);
                }
                else
                {
                    // Mode two or three depends on whether TblB2BDel or TblcdnDel has rows. The
                    // same test is repeated before each section, so every pair of calls
                    // consistently picks either the delete writer or the regular writer.
                    if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        this.CreateB2bDel(writer);
                    else
                        this.CreateB2b(writer);

                    // Imports are split into goods "G" and services "S"; CreateImp_GS_Del turns
                    // the letter into the imp_g or imp_s key.
                    if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        this.CreateImp_GS_Del(writer, "G");
                    else
                        this.CreateImp_g(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        this.CreateImp_GS_Del(writer, "S");
                    else
                        this.CreateImp_s(writer);

                    // In delete mode, cdnr and cdnur both read TblcdnDel. CreatecdnrDel takes the
                    // rows that have an old counterparty GSTIN and CreatecdnurDel takes the rows
                    // where it is blank, so each deleted note lands in exactly one of the two.
                    if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        this.CreatecdnrDel(writer);
                    else
                        this.CreateCDN(writer);

                    // Advances, adjusted advances, HSN summary, nil supplies and ITC reversal have
                    // no delete counterpart here, so in delete mode they are left out entirely.
                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateTxi(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateTxPd(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count > 0 || data.Tables["TblcdnDel"].Rows.Count > 0)
                        this.CreateB2burDel(writer);
                    else
                        this.CreateB2bur(writer);

                    // The condition is written the other way round from its neighbours (regular
                    // writer first), but it selects the same way.
                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateCdnur(writer);
                    else
                        this.CreatecdnurDel(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateHSNSUM(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateNil_Supplies(writer);

                    if (data.Tables["TblB2BDel"].Rows.Count == 0 && data.Tables["TblcdnDel"].Rows.Count == 0)
                        this.CreateITC_Rvsl(writer);

                }
            }

            return finalString.ToString();
        }

        /// <summary>
        /// Shorthand for SetPropValue without zero suppression.
        /// </summary>
        protected void SetPropValue(JsonWriter writer, string PropC, object PropVal,string TagTp)
        {
            SetPropValue(writer, PropC, PropVal, TagTp, false);
        }
        /// <summary>
        /// Writes one property formatted by TagTp: "D" through ValDate, "N" through ConvertToNum,
        /// "I" through ConvertToInt, and anything else as trimmed text. A value whose text trims to
        /// empty writes nothing, not even the name, so optional fields disappear from the JSON.
        /// With CheckZero, and only for "I" or "N", a value whose text is exactly "0" is also
        /// dropped. A double 0 prints as "0" and is dropped, but the string "0.00" is written.
        /// PropVal must not be null, because ToString is called on it.
        /// </summary>
        protected void SetPropValue(JsonWriter writer, string PropC, object PropVal, string TagTp,bool CheckZero)
        {
            // The global switch overrides the per-call request, so turning it off makes every
            // amount appear even when it is zero.
            if (GlobalCheckZero == false)
                CheckZero = false;

            if (PropVal.ToString().Trim() == "")
                return;

            if (CheckZero)
            {
                if (TagTp == "I" || TagTp == "N")
                {
                    if (PropVal.ToString().Trim() == "0")
                        return;
                }
            }
                

            // The name is written only after all skip rules have run, so a dropped value never
            // leaves a property name without a value.
            writer.WritePropertyName(PropC);
            if (TagTp == "D")
                writer.WriteValue(this.ValDate(PropVal));
            else if (TagTp == "N")
                writer.WriteValue(ConvertToNum(PropVal));
            else if (TagTp == "I")
                writer.WriteValue(ConvertToInt(PropVal));
            else
                writer.WriteValue(PropVal.ToString().Trim());


            return;
        }
        /// <summary>
        /// Plain text overload: no conversion and no zero suppression.
        /// </summary>
        protected void SetPropValue(JsonWriter writer, string PropC, object PropVal)
        {
            SetPropValue(writer, PropC, PropVal, "");
        }

        /// <summary>
        /// Writes the b2b array: one object per distinct ctin, each with an inv array of that
        /// supplier's invoices from TblB2B. Each invoice carries SetCheckSum output, inum, idt, the
        /// header fields and the itms array built from its RelB2B child rows. Every failed check is
        /// reported through InsertErrorEntry and the invoice is still written. An empty table
        /// writes no b2b key; rows with a blank ctin are skipped together with their invoices.
        /// </summary>
        protected void CreateB2b(JsonWriter writer)
        {
            DataTable dt = data.Tables["TblB2B"];
            
            if (dt.Rows.Count == 0)
                return;

            // ToTable(true, ...) on the default view returns the distinct ctin values among the
            // rows the view currently shows. The same view is then narrowed by RowFilter for each
            // ctin, and that filter stays on the table's DefaultView after the method returns.
            DataView UniqueDView = dt.DefaultView;
            string thisPOS = "";
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "ctin" });


            writer.WritePropertyName("b2b");
            writer.WriteStartArray();

            // Holds invoice~ctin keys already seen and is used only by the formno == 4 duplicate
            // check. The same invoice number under a different ctin is not treated as a duplicate.
            ArrayList ChkDup = new ArrayList();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["ctin"].ToString()))
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["ctin"].ToString().ToUpper());
                // Each assignment replaces the previous filter, so UniqueDView now holds only this
                // supplier's invoices.
                UniqueDView.RowFilter = string.Format("ctin = '{0}'", DT1["ctin"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    // Counts every invoice written, whatever its validation result.
                    this.TotalRec2Upload++;
                    DataRowView DRV = UniqueDView[iX];

                    // A blank pos falls back to the own GSTIN's state prefix; any other value is
                    // kept in trimmed form.
                    thisPOS = DRV["pos"].ToString().Trim() == "" ? _GSTIN.Substring(0, 2) : DRV["pos"].ToString().Trim();

                    // Overwrites the shared SupStateCode with this invoice's supplier state.
                    // LineItemDetail compares it with pos to choose iamt or camt/samt, so it must
                    // be set before the items are written.
                    SupStateCode = DRV["state_cd"].ToString().Trim();

                    writer.WriteStartObject();

                    // An invoice without an inum is identified by its reference instead, both in
                    // the JSON and in the error messages.
                    string INo = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();
                    string InDate = ValDate(DRV["idt"]);

                    if (formno == 4)
                    {
                        // The duplicate is reported, but the invoice is still written and its key
                        // is still added to the list.
                        if (ChkDup.Contains(INo + "~" + DT1["ctin"].ToString()))
                            InsertErrorEntry("Duplicate Invoice Number Not Allowed , " + "Invoice No: " + INo + ", Date: " + InDate, "b2b", "pos", thisPOS, "S", "", "N", DRV["invid"].ToString(), INo, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());
                        
                        ChkDup.Add(INo + "~" + DT1["ctin"].ToString());
                    }

                    if (thisPOS.Trim().Length != 2)
                        InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Invoice No: " + INo + ", Date: " + InDate, "b2b", "pos", thisPOS, "S", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    // The trimmed ctin is tested against GSTIN_REGEX_PATTERN. A mismatch is
                    // reported, but the supplier group is still emitted.
                    if (!Regex.IsMatch(DT1["ctin"].ToString().Trim(),this.GSTIN_REGEX_PATTERN))
                        InsertErrorEntry("GSTIN in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "ctin", DT1["ctin"].ToString(), "S", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (thisPOS.Trim().Length != 2)
                        InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "pos", thisPOS, "S", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    // The number tested is INo, which may be the reference, while the value
                    // reported is the raw inum column.
                    if (!Regex.IsMatch(INo, this.INUM_REGEX_PATTERN))
                        InsertErrorEntry("Invoice Number in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "inum", DRV["inum"].ToString(), "S", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    // A trimmed number of 17 or more characters is reported; exactly 16 passes.
                    if (INo.Trim().Length > 16)
                        InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "inum", DRV["inum"].ToString(), "S", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (string.IsNullOrEmpty(DRV["idt"].ToString()))
                        InsertErrorEntry("Invoice Date in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "idt", DRV["idt"].ToString(), "D", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    // Reports an invoice dated before the supplier's applyfrom date. Both texts go
                    // through Convert.ToDateTime, which throws on text it cannot parse, so these
                    // columns must hold parseable dates when they are non-empty.
                    if (string.IsNullOrEmpty(DRV["applyfrom"].ToString()) == false && string.IsNullOrEmpty(DRV["idt"].ToString()) == false)
                        if (Convert.ToDateTime(DRV["applyfrom"].ToString()) > Convert.ToDateTime(DRV["idt"].ToString()))
                            InsertErrorEntry("Invoice Date cannot less then Registration Date of Supplyer (" + this.ValDate(DRV["applyfrom"]) + "), " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "idt", DRV["idt"].ToString(), "D", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    string ResOut = "";
                    string CheckVal = "";
                    // For form 4 no checksum or flag is written here and ResOut stays empty, so
                    // the full invoice is always emitted.
                    if (formno != 4)
                        CheckVal = this.SetCheckSum(writer, DRV.Row, "B2B", out ResOut);
                    
                    

                    // A non-empty return means the row needs a checksum it does not have; the
                    // message is reported against val.
                    if (CheckVal.Trim() != "")
                        InsertErrorEntry(CheckVal + ", Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "val", DRV["val"].ToString(), "N", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    // inum and idt are written for every invoice, whatever its flag.
                    this.SetPropValue(writer, "inum", INo);

                    this.SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                    // Rejected ("R") and pending ("P") invoices carry only chksum, flag, inum and
                    // idt: no header fields and no itms.
                    if (ResOut != "R" && ResOut != "P")
                    {
                        // On form 2, accepted ("A") invoices skip val, rchrg, pos and inv_typ but
                        // still get an itms array below, which LineItemDetail reduces to num and
                        // itc for that flag.
                        if (ResOut != "A" || formno == 4)
                        {
                            // Both zero and negative values are reported here.
                            if (ConvertToNum(DRV["val"]) <= 0)
                                InsertErrorEntry("Value in invoice can not be Zero, " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "val", DRV["val"].ToString(), "N", "","N", DRV["invid"].ToString(), INo,InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                            // val goes through ConvertToNum and is written even when zero, because
                            // no zero suppression is requested.
                            this.SetPropValue(writer, "val", ConvertToNum(DRV["val"]), "N");

                            this.SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());

                            this.SetPropValue(writer, "pos", thisPOS);

                            // inv_typ depends on the counterparty type. SEZ with ex_tp 1 gives
                            // "SEWP" and any other ex_tp gives "SEWOP"; a blank ex_tp is reported
                            // and no inv_typ is written. EOU gives "DE", and everything else gives
                            // "R". Convert.ToInt32 throws if ex_tp is not numeric text.
                            if (DRV["ctype"].ToString() == "SEZ")
                            {
                                if (DRV["ex_tp"].ToString() == "")
                                    InsertErrorEntry("Export Type is not selected , " + "Invoice No: " + DRV["inum"].ToString() + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "ex_tp", DRV["ex_tp"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                                else if (Convert.ToInt32(DRV["ex_tp"]) == 1)
                                    this.SetPropValue(writer, "inv_typ", "SEWP");
                                else
                                    this.SetPropValue(writer, "inv_typ", "SEWOP");
                            }
                            else if (DRV["ctype"].ToString() == "EOU")
                                this.SetPropValue(writer, "inv_typ", "DE");
                            else
                                this.SetPropValue(writer, "inv_typ", "R");

                        }
                        //Create B2B Child Items

                        DataRow[] Invrow = DRV.Row.GetChildRows("RelB2B");

                        // ErrDesc is appended to each line-item message so the message can be
                        // traced back to this invoice.
                        string ErrDesc = " Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]);
                        // Passing val lets LineItemDetail compare the sum of item values with the
                        // invoice value; ResOut carries the accept flag into the item writer.
                        this.LineItemDetail(writer, Invrow, "b2b", thisPOS, ErrDesc, ResOut, DRV["inum"].ToString(), this.ValDate(DRV["idt"]),DRV["val"].ToString());
                    }

                    writer.WriteEndObject();
                }

                // WriteEnd closes the innermost open token, here the inv array; the next line
                // closes the ctin object.
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes b2b entries for invoices marked for deletion in TblMarkDInv, grouped by ctin as
        /// in CreateB2b. Each entry carries only the stored chksum, flag, inum and idt, so the flag
        /// comes from the row rather than being forced to "D". No validation is done.
        /// </summary>
        protected void CreateB2bDelCP(JsonWriter writer)
        {
            DataView UniqueDView = data.Tables["TblMarkDInv"].DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "ctin" });

            // Nothing is written when there are no ctin values. A table whose rows all have a
            // blank ctin still writes an empty b2b array.
            if (DueTable.Rows.Count <= 0)
                return;


            writer.WritePropertyName("b2b");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["ctin"].ToString()))
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["ctin"].ToString().ToUpper());
                UniqueDView.RowFilter = string.Format("ctin = '{0}'", DT1["ctin"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {

                    DataRowView DRV = UniqueDView[iX];
                    // Counts each marked invoice written.
                    this.TotalRec2Upload++;
                    writer.WriteStartObject();

                    SetPropValue(writer, "chksum", DRV["chksum"]);
                    SetPropValue(writer, "flag", DRV["flag"]);
                    SetPropValue(writer, "inum", DRV["inum"]);
                    // The "D" tag passes the raw date through ValDate before it is written.
                    SetPropValue(writer, "idt", DRV["idt"],"D");

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes b2b delete entries from TblB2BDel rows whose oldnature is b2b, grouped by
        /// oldctin. The old invoice fields are used, so the earlier version of the invoice is the
        /// one flagged "D".
        /// </summary>
        protected void CreateB2bDel(JsonWriter writer)
        {
            DataView UniqueDView = data.Tables["TblB2BDel"].DefaultView;
            string thisPOS = "";

            // isnull maps a null oldnature to an empty string before the comparison. The filter is
            // set before ToTable so that only b2b rows supply the distinct oldctin values.
            UniqueDView.RowFilter = "isnull(oldnature,'')='b2b'";
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "oldctin" });

            if (DueTable.Rows.Count <= 0)
                return;


            writer.WritePropertyName("b2b");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["oldctin"].ToString()))
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["oldctin"].ToString().ToUpper());
                // Both conditions are repeated in the per-group filter, because assigning
                // RowFilter replaces the earlier one.
                UniqueDView.RowFilter = string.Format("isnull(oldnature,'')='b2b' and oldctin = '{0}'", DT1["oldctin"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    this.TotalRec2Upload++;
                    DataRowView DRV = UniqueDView[iX];

                    thisPOS = DRV["oldpos"].ToString().Trim();
                    if (thisPOS.Trim() == "")
                        thisPOS = _GSTIN.Substring(0, 2);

                    // SupStateCode is updated from the old record even though this method writes
                    // no items, and the value carries over to whatever section runs next.
                    SupStateCode = DRV["oldstate_cd"].ToString().Trim();

                    writer.WriteStartObject();

                    // The flag is fixed to "D", and no checksum is sent for these entries.
                    SetPropValue(writer, "flag", "D");
                    SetPropValue(writer, "inum", DRV["oldinum"]);
                    SetPropValue(writer, "idt", DRV["oldidt"],"D");
                    SetPropValue(writer, "pos", thisPOS);

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes imp_g or imp_s delete entries from TblB2BDel rows with oldnature imp and OldImpGS
        /// equal to the given letter; "G" gives the imp_g key and "S" gives imp_s. Each entry
        /// carries flag "D", the checksum when one is stored, and the old bill of entry number and
        /// date.
        /// </summary>
        protected void CreateImp_GS_Del(JsonWriter writer, string GoodsServices)
        {
            DataView UniqueDView = data.Tables["TblB2BDel"].DefaultView;

            UniqueDView.RowFilter = "isnull(oldnature,'')='imp' and OldImpGS='" + GoodsServices + "'";
            // ToTable copies the filtered rows, so later changes to the shared view's filter do
            // not affect the loop below.
            DataTable Result = UniqueDView.ToTable();

            // Tests the view rather than the copy; both hold the same rows, so an empty selection
            // writes no key.
            if (UniqueDView.Count <= 0)
                return;


            writer.WritePropertyName("imp_" + GoodsServices.ToLower());
            writer.WriteStartArray();

            foreach (DataRow DT1 in Result.Rows)
            {
                this.TotalRec2Upload++;
                writer.WriteStartObject();
                SetPropValue(writer, "flag", "D");
                // chksum is sent only when one is stored; otherwise the entry carries just the
                // flag and the bill of entry fields.
                if (DT1["chksum"].ToString() != "")
                    SetPropValue(writer, "chksum", DT1["chksum"]);
                SetPropValue(writer, "boe_num", DT1["oldsbnum"]);
                SetPropValue(writer, "boe_dt", DT1["oldsbdt"],"D");

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes the imp_g array from Tblimp_g, one object per row with no grouping: is_sez, stin
        /// for SEZ rows, boe_num, boe_dt, boe_val, port_code and the itms from the Relimp_g
        /// children. The bill of entry number comes from sbnum. Problems are reported, but the row
        /// is still written.
        /// </summary>
        private void CreateImp_g(JsonWriter writer)
        {
            string thisPOS = "";
            DataTable tblB2BItems = data.Tables["Tblimp_g"];
            if (tblB2BItems.Rows.Count == 0)
                return;

            DataView UniqueDView = tblB2BItems.DefaultView;


            writer.WritePropertyName("imp_g");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];
                this.TotalRec2Upload++;
                writer.WriteStartObject();

                thisPOS = DRV["pos"].ToString();

                if (thisPOS.Trim() == "")
                    thisPOS = _GSTIN.Substring(0, 2);
                // The bill of entry number is trimmed here and left-padded with zeros to seven
                // characters when written, so "1234" becomes "0001234". A value longer than seven
                // characters is reported.
                string BOENo = (DRV["sbnum"].ToString()).Trim();

                string thisIS_SEZ = "N";


                // SEZ detection here ignores case, unlike the exact "SEZ" test in CreateB2b.
                if (DRV["ctype"].ToString().ToLower() == "sez")
                    thisIS_SEZ = "Y";

                // inum falls back to reference; the result is used only in messages.
                string INo = (DRV["inum"].ToString()).Trim();
                if (INo == "")
                    INo = (DRV["reference"].ToString());
                string InDate = ValDate(DRV["idt"]);

                if (thisPOS.Trim().Length != 2)
                    InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "pos", thisPOS, "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                // The trimmed number must match BOENUM_REGEX_PATTERN; this check runs before any
                // padding is applied.
                if (!Regex.IsMatch(BOENo, this.BOENUM_REGEX_PATTERN))
                    InsertErrorEntry("Shipping Bill Number [" + BOENo + "] in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "inum", BOENo, "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (BOENo.Trim().Length > 7)
                    InsertErrorEntry("Shipping Bill Number [" + BOENo + "] in invoice should be less than 16 digit , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "inum", BOENo, "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (string.IsNullOrEmpty(DRV["sbdt"].ToString()))
                    InsertErrorEntry("Shipping Bill Date [" + this.ValDate(DRV["sbdt"]) + "]  in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (DRV["ctin"].ToString() == "" && thisIS_SEZ == "Y")
                    InsertErrorEntry("STIN in invoice can not be blank, " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "etin", DRV["ctin"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                // For SEZ rows, ctin must match the GSTIN pattern and is written as stin. For
                // other rows, ctin is neither checked nor written.
                if (!Regex.IsMatch(DRV["ctin"].ToString(), this.GSTIN_REGEX_PATTERN) && thisIS_SEZ == "Y")
                    InsertErrorEntry("STIN in invoice Not valid , " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "etin", DRV["ctin"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                // A blank port code is reported once. A non-blank code must match
                // PORTCODE_REGEX_PATTERN and be exactly six characters after trimming.
                if (DRV["portcd"].ToString().Trim() == "")
                {
                    InsertErrorEntry("PORT CODE can not be blank, " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "portcd", DRV["portcd"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());
                }
                else if (!Regex.IsMatch(DRV["portcd"].ToString().Trim(), this.PORTCODE_REGEX_PATTERN) || DRV["portcd"].ToString().Trim().Length != 6)
                {
                    InsertErrorEntry("PORT CODE in invoice Not Valid, " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "portcd", DRV["portcd"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());
                }

                // Zero or negative values are reported, and boe_val is written anyway.
                if (ConvertToNum(DRV["val"]) <= 0)
                    InsertErrorEntry("Value can not be blank, " + "Invoice No: " + INo + ", Date: " + this.ValDate(DRV["idt"]), "imp_g", "val", DRV["val"].ToString(), "S", "", "N", DRV["invid"].ToString(), INo, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                // Sets the shared supplier state before LineItemDetail, which compares it with pos
                // to decide whether to write iamt.
                this.SupStateCode = DRV["state_cd"].ToString().Trim();
                string ChkSm = "";
                // The flag from SetCheckSum is not used here. Only the chksum and flag properties
                // it may write matter, and they come before is_sez in the object.
                this.SetCheckSum(writer, DRV.Row, "IMP_G", out ChkSm);

                this.SetPropValue(writer, "is_sez", thisIS_SEZ);

                if (thisIS_SEZ == "Y")
                    this.SetPropValue(writer, "stin", DRV["ctin"].ToString());

                this.SetPropValue(writer, "boe_num", BOENo.PadLeft(7,'0'));

                this.SetPropValue(writer, "boe_dt", this.ValDate(DRV["sbdt"]));

                this.SetPropValue(writer, "boe_val", ConvertToNum(DRV["val"]), "N");

                this.SetPropValue(writer, "port_code", DRV["portcd"].ToString());

                DataRow[] Invrow = DRV.Row.GetChildRows("Relimp_g");

                // ErrDesc labels the bill of entry number as the invoice number.
                string ErrDesc = " Invoice No: " + BOENo + ", Date: " + this.ValDate(DRV["idt"]);
                // The short overload passes an empty invoice value, so the item-total check at the
                // end of LineItemDetail is skipped for imports.
                this.LineItemDetail(writer, Invrow, "imp_g", thisPOS, ErrDesc, "");

                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }
        /// <summary>
        /// Writes the imp_s array from Tblimp_s. The checks follow the pattern of CreateImp_g but
        /// are keyed on invoice number, date and pos, and yesNoData.imp_s is marked. The value key
        /// is val for form 4 and ival otherwise.
        /// </summary>
        protected void CreateImp_s(JsonWriter writer)
        {
            string thisPOS = "";
            DataTable tblB2BItems = data.Tables["Tblimp_s"];
            if (tblB2BItems.Rows.Count == 0)
                return;

            // The marker is set as soon as the table has rows, before any row is checked.
            yesNoData.imp_s = "Y";
            DataView UniqueDView = tblB2BItems.DefaultView;


            writer.WritePropertyName("imp_s");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];
                this.TotalRec2Upload++;
                writer.WriteStartObject();

                thisPOS = DRV["pos"].ToString();

                if (thisPOS.Trim() == "")
                    thisPOS = _GSTIN.Substring(0, 2);
                // TempString holds the invoice number, falling back to reference when inum is
                // blank.
                TempString = DRV["inum"].ToString();
                if(TempString.Trim() == "") 
                    TempString = DRV["reference"].ToString();

                string InDate = ValDate(DRV["idt"]);

                if (thisPOS.Trim().Length != 2)
                    InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "imp_s", "pos", thisPOS, "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (!Regex.IsMatch(TempString, this.INUM_REGEX_PATTERN))
                    InsertErrorEntry("Invoice Number in invoice Not valid , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "imp_s", "inum", TempString, "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (TempString.Trim().Length > 16)
                    InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "imp_s", "inum", TempString, "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (string.IsNullOrEmpty(DRV["idt"].ToString()))
                    InsertErrorEntry("Invoice Date in invoice Not valid , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "imp_s", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["invid"].ToString(), TempString, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                if (ConvertToNum(DRV["val"]) <= 0)
                    InsertErrorEntry("Value can not be blank, " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "imp_s", "val", DRV["val"].ToString(), "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DRV["ctin"].ToString(), DRV["cname"].ToString());

                // Shared supplier state for LineItemDetail's iamt decision.
                this.SupStateCode = DRV["state_cd"].ToString().Trim();
                string ChkSm = "";
                this.SetCheckSum(writer, DRV.Row, "IMP_S", out ChkSm);

                this.SetPropValue(writer, "inum", TempString);

                this.SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                this.SetPropValue(writer, "pos", thisPOS);

                if (formno == 4)
                    SetPropValue(writer, "val", ConvertToNum(DRV["val"]), "N");
                else
                    SetPropValue(writer, "ival", ConvertToNum(DRV["val"]), "N");

                DataRow[] Invrow = DRV.Row.GetChildRows("Relimp_s");

                string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                // Short overload: no invoice value is passed, so there is no item-total check.
                this.LineItemDetail(writer, Invrow, "imp_s", thisPOS, ErrDesc, "");

                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }
        /// <summary>
        /// Writes cdnr delete entries from TblcdnDel grouped by oldcgstin, skipping rows whose
        /// oldcgstin is blank; CreatecdnurDel handles those. Each note carries flag "D" and the old
        /// invoice and note fields.
        /// </summary>
        protected void CreatecdnrDel(JsonWriter writer)
        {
            DataTable DT = data.Tables["TblcdnDel"];
            if (DT.Rows.Count <= 0)
                return;


            DataView UniqueDView = DT.DefaultView;
            // The distinct list is taken from the view as it stands on entry. The per-group filter
            // set below stays on the view until CreatecdnurDel replaces it.
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "oldcgstin" });

            writer.WritePropertyName("cdnr");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                // Trim is applied, so whitespace-only values are also left out.
                if (DT1["oldcgstin"].ToString().Trim() == "")
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["oldcgstin"].ToString().ToUpper());
                UniqueDView.RowFilter = string.Format("oldcgstin = '{0}'", DT1["oldcgstin"]);

                writer.WritePropertyName("nt");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {

                    DataRowView DRV = UniqueDView[iX];
                    this.TotalRec2Upload++;
                    string thisPOS = DRV["oldpos"].ToString().Trim();

                    writer.WriteStartObject();


                    SetPropValue(writer, "flag", "D");
                    SetPropValue(writer, "inum", DRV["oldinum"]);
                    SetPropValue(writer, "idt", DRV["oldidt"],"D");
                    SetPropValue(writer, "ntty", DRV["oldntty"]);
                    SetPropValue(writer, "nt_num", DRV["oldnt_num"]);
                    SetPropValue(writer, "nt_dt", DRV["oldnt_dt"],"D");

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes credit and debit notes from Tblcdn grouped by cgstin, under cdnr for form 4 and
        /// cdn otherwise, with an nt array per group. Every note is validated and passed through
        /// SetCheckSum. It is written in full unless its flag is "R" or "P"; an "A" flag keeps only
        /// nt_num, nt_dt and the reduced itms.
        /// </summary>
        protected void CreateCDN(JsonWriter writer)
        {

            string thisPOS = "";
            DataTable tblB2BItems = data.Tables["Tblcdn"];
            if (tblB2BItems.Rows.Count == 0)
                return;
            // The marker is shared with CreateCdnur, so either section can set it.
            yesNoData.cdnr_cdnur = "Y";
            DataView UniqueDView = tblB2BItems.DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "cgstin" });

            if(formno == 4)
                writer.WritePropertyName("cdnr");
            else
                writer.WritePropertyName("cdn");

            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["cgstin"].ToString()))
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["cgstin"].ToString().ToUpper());
                UniqueDView.RowFilter = string.Format("cgstin = '{0}'", DT1["cgstin"]);

                writer.WritePropertyName("nt");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    DataRowView DRV = UniqueDView[iX];
                    // Counted per note, including rejected and pending ones.
                    this.TotalRec2Upload++;

                    writer.WriteStartObject();

                    // pos falls back to the own state prefix when blank.
                    thisPOS = DRV["pos"].ToString();

                    if (thisPOS.Trim() == "")
                        thisPOS = _GSTIN.Substring(0, 2);


                    // Shared supplier state for LineItemDetail, set before the items are written.
                    SupStateCode = DRV["state_cd"].ToString();

                    if (thisPOS.Trim().Length != 2)
                        InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "pos", thisPOS, "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    // The whole cgstin, untrimmed, is tested against GSTIN_REGEX_PATTERN.
                    if (!Regex.IsMatch(DRV["cgstin"].ToString(), this.GSTIN_REGEX_PATTERN))
                        InsertErrorEntry("GSTIN in Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "etin", DRV["cgstin"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (!Regex.IsMatch(DRV["inum"].ToString().Trim(), this.INUM_REGEX_PATTERN))
                        InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (DRV["inum"].ToString().Trim().Length > 16)
                        InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (string.IsNullOrEmpty(DRV["idt"].ToString()))
                        InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    // Same applyfrom test as in CreateB2b, run against the original invoice date;
                    // both columns must hold parseable dates when they are non-empty.
                    if (string.IsNullOrEmpty(DRV["applyfrom"].ToString()) == false && string.IsNullOrEmpty(DRV["idt"].ToString()) == false)
                        if (Convert.ToDateTime(DRV["applyfrom"].ToString()) > Convert.ToDateTime(DRV["idt"].ToString()))
                            InsertErrorEntry("Invoice Date in Debit/Credit Note  cannot less then Registration Date of Supplyer (" + this.ValDate(DRV["applyfrom"]) + "), " + " Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (!Regex.IsMatch(DRV["nt_num"].ToString().Trim(), this.INUM_REGEX_PATTERN))
                        InsertErrorEntry("Note Number in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "nt_num", DRV["nt_num"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (DRV["nt_num"].ToString().Trim().Length > 16)
                        InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "nt_num", DRV["nt_num"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (string.IsNullOrEmpty(DRV["nt_dt"].ToString()))
                        InsertErrorEntry("Note Date in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "nt_dt", DRV["nt_dt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (string.IsNullOrEmpty(DRV["ntty"].ToString()))
                        InsertErrorEntry("Note Type in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "ntty", DRV["ntty"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());


                    if (ConvertToNum(DRV["val"]) <= 0)
                        InsertErrorEntry("Notice value can not be less then or equal to Zero in Debit/Credit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "val", DRV["val"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    // For notes with isPreGst "0", the original invoice number and date are
                    // mandatory. Any other value, including an empty one, skips these two checks.
                    if (DRV["isPreGst"].ToString() == "0")
                    {
                        if (DRV["inum"].ToString() == "")
                            InsertErrorEntry("Original Invoice No. can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                        if (DRV["idt"].ToString() == "")
                            InsertErrorEntry("Original Invoice Date can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());
                    }

                    // Outside form 4 a reason is required, and only output for forms other than 4
                    // carries rsn and p_gst.
                    if (DRV["rsn"].ToString() == "" & formno != 4)
                        InsertErrorEntry("Reason for Debit / Credit Note can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDN", "rsn", DRV["rsn"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());


                    // Check Sum
                    string Resout = "";
                    // Resout decides below how much of the note is written.
                    this.SetCheckSum(writer, DRV.Row, "CDN", out Resout);
                    // End CheckSum

                    this.SetPropValue(writer, "nt_num", DRV["nt_num"]);

                    this.SetPropValue(writer, "nt_dt", this.ValDate(DRV["nt_dt"]));

                    // Rejected or pending notes stop after nt_num and nt_dt, with no items.
                    if (Resout == "R" || Resout == "P")
                    { }
                    else
                    {
                        if (Resout != "A")
                        {

                            if (formno != 4)
                            {
                                this.SetPropValue(writer, "rsn", DRV["rsn"].ToString());

                                // p_gst is "Y" only when isPreGst is exactly "1".
                                this.SetPropValue(writer, "p_gst", DRV["isPreGst"].ToString() == "1" ? "Y" : "N");
                            }

                            this.SetPropValue(writer, "inum", DRV["inum"].ToString());

                            this.SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                            this.SetPropValue(writer, "ntty", DRV["ntty"].ToString());


                            // Form 4 adds rchrg, which defaults to "N" when null or empty, and
                            // sply_ty, which is INTRA when the pos and state_cd texts are
                            // identical and INTER otherwise.
                            if (formno == 4)
                            {
                                string thisRchrg = "N";
                                if (!(DBNull.Value.Equals(DRV["rchrg"])) && !string.IsNullOrEmpty(DRV["rchrg"].ToString()))
                                    thisRchrg = DRV["rchrg"].ToString();

                                this.SetPropValue(writer, "rchrg", thisRchrg);

                                if (DRV["pos"].ToString() == DRV["state_cd"].ToString())
                                    SetPropValue(writer, "sply_ty", "INTRA");
                                else
                                    SetPropValue(writer, "sply_ty", "INTER");
                            }


                            // val is passed as text with the "N" tag, so ConvertToNum does the
                            // conversion.
                            this.SetPropValue(writer, "val", DRV["val"].ToString(), "N");

                        }

                        //Create B2B Child Items

                        DataRow[] Invrow = DRV.Row.GetChildRows("Relcdn");

                        // The date in ErrDesc is the original invoice date idt, not the note date.
                        string ErrDesc = " Invoice No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["idt"]);
                        // The "cdn" type tells LineItemDetail to take the item number from an inum
                        // column when the flag is "A".
                        this.LineItemDetail(writer, Invrow, "cdn", thisPOS, ErrDesc, Resout, DRV["nt_num"].ToString(), this.ValDate(DRV["idt"]), DRV["val"].ToString());
                    }

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes cdnr entries for notes marked for deletion in TblMarkDCDN, grouped by ctin. Each
        /// entry carries the stored chksum and flag, with the row's inum and idt written as nt_num
        /// and nt_dt.
        /// </summary>
        protected void CreatecdnrDelCP(JsonWriter writer)
        {
            DataTable DT = data.Tables["TblMarkDCDN"];
            if (DT.Rows.Count <= 0)
                return;


            DataView UniqueDView = DT.DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "ctin" });

            writer.WritePropertyName("cdnr");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (DT1["ctin"].ToString().Trim() == "")
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["ctin"].ToString().ToUpper());
                UniqueDView.RowFilter = string.Format("ctin = '{0}'", DT1["ctin"]);

                writer.WritePropertyName("nt");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {

                    DataRowView DRV = UniqueDView[iX];
                    writer.WriteStartObject();

                    SetPropValue(writer, "chksum", DRV["chksum"]);
                    SetPropValue(writer, "flag", DRV["flag"]);
                    SetPropValue(writer, "nt_num", DRV["inum"]);
                    SetPropValue(writer, "nt_dt", DRV["idt"],"D");
                    

                    writer.WriteEndObject();
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes cdnur delete entries for TblcdnDel rows whose old counterparty GSTIN is null or
        /// blank, each with flag "D" and the old invoice and note fields. If every row has an old
        /// GSTIN, the cdnur key is still written with an empty array, because only a table with no
        /// rows returns early.
        /// </summary>
        protected void CreatecdnurDel(JsonWriter writer)
        {
            DataTable DT = data.Tables["TblcdnDel"];
            if (DT.Rows.Count <= 0)
                return;


            DataView UniqueDView = DT.DefaultView;
            // Null and empty oldcgstin both pass, because isnull maps null to an empty string
            // first.
            UniqueDView.RowFilter = "isnull(oldcgstin,'')=''";


            writer.WritePropertyName("cdnur");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];
                this.TotalRec2Upload++;
                writer.WriteStartObject();


                SetPropValue(writer, "flag", "D");
                SetPropValue(writer, "inum", DRV["oldinum"]);
                SetPropValue(writer, "idt", DRV["oldidt"],"D");
                SetPropValue(writer, "ntty", DRV["oldntty"]);
                SetPropValue(writer, "nt_num", DRV["oldnt_num"]);
                SetPropValue(writer, "nt_dt", DRV["oldnt_dt"],"D");

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes notes for unregistered parties from Tblcdnur as a flat cdnur array, one object
        /// per row. Validation follows CreateCDN, but no SetCheckSum is called, the full header is
        /// always written, and the document type is derived from invNature and the first child
        /// item.
        /// </summary>
        protected void CreateCdnur(JsonWriter writer)
        {

            string thisPOS = "";
            DataTable tblB2BItems = data.Tables["Tblcdnur"];
            if (tblB2BItems.Rows.Count == 0)
                return;
            yesNoData.cdnr_cdnur = "Y";
            DataView UniqueDView = tblB2BItems.DefaultView;



            writer.WritePropertyName("cdnur");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];
                this.TotalRec2Upload++;

                writer.WriteStartObject();

                // pos falls back to the own state prefix when blank; this value is also passed to
                // LineItemDetail.
                thisPOS = DRV["pos"].ToString();

                if (thisPOS.Trim() == "")
                    thisPOS = _GSTIN.Substring(0, 2);


                SupStateCode = DRV["state_cd"].ToString();

                if (thisPOS.Trim().Length != 2)
                    InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "b2b", "pos", thisPOS, "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (!Regex.IsMatch(DRV["inum"].ToString().Trim(), this.INUM_REGEX_PATTERN))
                    InsertErrorEntry("Invoice Number in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (DRV["inum"].ToString().Trim().Length > 16)
                    InsertErrorEntry("Invoice Number in Debit/Credit Note should be less than 16 digit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (string.IsNullOrEmpty(DRV["idt"].ToString()))
                    InsertErrorEntry("Invoice Date in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (!Regex.IsMatch(DRV["nt_num"].ToString().Trim(), this.INUM_REGEX_PATTERN))
                    InsertErrorEntry("Note Number in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "nt_num", DRV["nt_num"].ToString(), "S", "", "N",DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (DRV["nt_num"].ToString().Trim().Length > 16)
                    InsertErrorEntry("Note Number in Debit/Credit Note should be less than 16 digit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "nt_num", DRV["nt_num"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (string.IsNullOrEmpty(DRV["nt_dt"].ToString()))
                    InsertErrorEntry("Notice Date in Debit/Credit Note Not valid , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "nt_dt", DRV["nt_dt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (DRV["ntty"].ToString() == "")
                    InsertErrorEntry("Note Type in Debit/Credit Note can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "ntty", DRV["ntty"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (ConvertToNum(DRV["val"]) <= 0)
                    InsertErrorEntry("Notice value can not be less then or equal to Zero in Debit/Credit , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "val", DRV["val"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                if (DRV["isPreGst"].ToString() == "0")
                {
                    if (DRV["inum"].ToString() == "")
                        InsertErrorEntry("Original Invoice No. can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());

                    if (DRV["idt"].ToString() == "")
                        InsertErrorEntry("Original Invoice Date can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());
                }

                if (DRV["rsn"].ToString() == "" & formno != 4)
                    InsertErrorEntry("Reason for Debit / Credit Note can not be blank , " + "Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["nt_dt"]), "CDNUR", "rsn", DRV["rsn"].ToString(), "S", "", "N", DRV["noteid"].ToString(), DRV["nt_num"].ToString(), this.ValDate(DRV["nt_dt"]), DRV["cgstin"].ToString(), DRV["cname"].ToString());


                // rtin (the own GSTIN) and rsn are written only outside form 4; p_gst is written
                // on both forms.
                if (formno != 4)
                    SetPropValue(writer, "rtin", _GSTIN);

                SetPropValue(writer, "ntty", DRV["ntty"].ToString());

                SetPropValue(writer, "nt_num", DRV["nt_num"]);

                SetPropValue(writer, "nt_dt", this.ValDate(DRV["nt_dt"]));

                if (formno != 4)
                    SetPropValue(writer, "rsn", DRV["rsn"].ToString());

                SetPropValue(writer, "p_gst", DRV["isPreGst"].ToString() == "1" ? "Y" : "N");

                SetPropValue(writer, "inum", DRV["inum"].ToString());

                // idt goes through the "D" tag here instead of a prior ValDate call; both paths
                // use ValDate.
                SetPropValue(writer, "idt", DRV["idt"],"D");

                SetPropValue(writer, "val", DRV["val"].ToString(), "N");


                // Same comparison of pos and state_cd texts as in CreateCDN's form 4 branch, but
                // applied here on both forms.
                if (DRV["pos"].ToString() == DRV["state_cd"].ToString())
                    SetPropValue(writer, "sply_ty", "INTRA");
                else
                    SetPropValue(writer, "sply_ty", "INTER");

                //Create B2B Child Items

                DataRow[] Invrow = DRV.Row.GetChildRows("Relcdnur");

                // The document type defaults to "B2BUR". Form 4 switches to "IMPS" for any
                // invNature "imp". Form 2 also requires the first child item's goodservice to be
                // "S", so an imp note whose first item is goods, or that has no items, stays
                // "B2BUR".
                string TempType = "B2BUR";

                if (formno == 4)
                {
                if (DRV["invNature"].ToString() == "imp")
                    TempType = "IMPS";
                }
                else
                {
                    if (DRV["invNature"].ToString() == "imp")
                    {
                        if (Invrow.Length > 0)
                        {
                            if (Invrow[0]["goodservice"].ToString() == "S")
                                TempType = "IMPS";

                        }
                    }
                }

                // The key is typ for form 4 and inv_typ otherwise.
                if (formno == 4)
                    this.SetPropValue(writer, "typ", TempType);
                else
                    SetPropValue(writer, "inv_typ", TempType);




                // Both ErrDesc and the date passed to LineItemDetail use the original invoice
                // date, not nt_dt.
                string ErrDesc = " Note No: " + DRV["nt_num"].ToString() + ", Date: " + this.ValDate(DRV["idt"]);
                this.LineItemDetail(writer, Invrow, "cdnur", thisPOS, ErrDesc, "", DRV["nt_num"].ToString(), this.ValDate(DRV["idt"]), DRV["val"].ToString());


                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }

        /// <summary>
        /// Writes nil_supplies as one object whose inter or intra sub-objects come from the rows of
        /// Tblnil_supplies. Each amount is a column plus its _mn companion, so cmp_amt 100 and
        /// cmp_amt_mn 50 give cpddr 150. Zero sums are left out.
        /// </summary>
        private void CreateNil_Supplies(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["Tblnil_supplies"];
            if (tblB2BItems.Rows.Count == 0)
                return;

            DataView UniqueDView = tblB2BItems.DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "nature" });

            writer.WritePropertyName("nil_supplies");
            writer.WriteStartObject();


            for (int iX = 0; iX < tblB2BItems.Rows.Count; iX++)
            {
                // Counted per row, including rows whose amounts are all zero.
                TotalRec2Upload++;
                DataRow DRV = tblB2BItems.Rows[iX];

                string OutFlag = "";
                // Any chksum or flag from SetCheckSum lands directly in the nil_supplies object,
                // ahead of the inter or intra key.
                this.SetCheckSum(writer, DRV, "NIL_SUPPLIES", out OutFlag);


                // Only the exact text "Inter State" selects inter; every other nature, blank
                // included, goes to intra.
                if (DRV["nature"].ToString() == "Inter State")
                    writer.WritePropertyName("inter");
                else
                    writer.WritePropertyName("intra");

                writer.WriteStartObject();


                this.SetPropValue(writer, "cpddr", ConvertToNum(DRV["cmp_amt"]) + ConvertToNum(DRV["cmp_amt_mn"]), "N",true);
                this.SetPropValue(writer, "exptdsply", ConvertToNum(DRV["exmpt_amt"]) + ConvertToNum(DRV["exmpt_amt_mn"]), "N", true);
                this.SetPropValue(writer, "ngsply", ConvertToNum(DRV["nongst_amt"]) + ConvertToNum(DRV["nongst_amt_mn"]), "N", true);
                this.SetPropValue(writer, "nilsply", ConvertToNum(DRV["nilrate_amt"]) + ConvertToNum(DRV["nilrate_amt_mn"]), "N", true);



                writer.WriteEndObject();
            }

            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes advances received under at for form 4 and txi otherwise. There is one object per
        /// distinct pair of pos and InterIntra in TblAT, each with an itms array numbered from 1.
        /// Delete entries from TblATDel follow in the same array. When TblAT has no rows nothing is
        /// written, and that includes the deletes.
        /// </summary>
        protected void CreateTxi(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["TblAT"];
            DataTable tblB2BItemsDel = data.Tables["TblATDel"];
            if (tblB2BItems.Rows.Count <= 0)
                return;



            DataView UniqueDView = tblB2BItems.DefaultView;

            // Grouping on both columns lets the same pos appear twice, once for each supply type.
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "pos", "InterIntra" });

            if(formno == 4)
            writer.WritePropertyName("at");
            else
            writer.WritePropertyName("txi");

            writer.WriteStartArray();
            // The marker is set before any group is written and is shared with CreateTxPd.
            yesNoData.AT_TXPD = "Y";
            foreach (DataRow DT1 in DueTable.Rows)
            {


                writer.WriteStartObject();

                this.SetPropValue(writer, "pos", DT1["pos"]);

                // A pos of "99" bypasses the POS_REGEX_PATTERN check; every other value must match
                // the pattern.
                if (DT1["pos"].ToString() != "99" && Regex.IsMatch(DT1["pos"].ToString().Trim(), this.POS_REGEX_PATTERN) == false)
                    InsertErrorEntry("POS in Schedule Advances Received Not valid ", "AT", "pos", DT1["pos"].ToString().Trim(), "S", "", "N");


                // sply_ty is the upper-cased InterIntra text, while the amount branch below tests
                // for exactly "intra", so the column is expected in lower case.
                this.SetPropValue(writer, "sply_ty", DT1["InterIntra"].ToString().ToUpper());

                // The filter quotes both values. It is replaced for each group and is still set
                // after the loop ends.
                UniqueDView.RowFilter = string.Format("pos = '{0}' and InterIntra='{1}'", DT1["pos"].ToString(), DT1["InterIntra"].ToString());

                writer.WritePropertyName("itms");

                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    // Counted per item here, whereas CreateTxPd counts once per group.
                    this.TotalRec2Upload++;
                    DataRowView DRV = UniqueDView[iX];

                    writer.WriteStartObject();



                    this.SetPropValue(writer, "rt", DRV["Rate"], "N");

                    if (ConvertToNum(DRV["txval"]) <= 0)
                        InsertErrorEntry("Taxable Amount can not be less then or equal to Zero", "AT", "txval", DRV["txval"].ToString().Trim(), "N", "", "N");

                    if (formno == 4)
                        this.SetPropValue(writer, "ad_amt", DRV["txval"], "N");
                    else
                        SetPropValue(writer, "adamt", DRV["txval"], "N");

                    // Cess is left out when zero; the other amounts are written even when they are
                    // zero.
                    SetPropValue(writer, "csamt", ConvertToNum(DRV["csamt"]), "N", true);

                    if (DT1["InterIntra"].ToString() == "intra")
                    {
                        SetPropValue(writer, "camt", DRV["camt"], "N");
                        SetPropValue(writer, "samt", DRV["samt"], "N");
                    }
                    else
                    {
                        SetPropValue(writer, "iamt", DRV["iamt"], "N");
                    }

                    // num restarts at 1 for each group, because iX indexes the filtered view.
                    this.SetPropValue(writer, "num", iX + 1, "I");

                    writer.WriteEndObject();
                }

                writer.WriteEnd();

                writer.WriteEndObject();
            }

            // Each delete entry carries pos, flag "D" and a sply_ty found by comparing pos with
            // SupStateCode. At this point SupStateCode holds whatever value the last section
            // writer stored.
            foreach (DataRow DT1 in tblB2BItemsDel.Rows)
            {
                writer.WriteStartObject();

                this.SetPropValue(writer, "pos", DT1["pos"]);

                if (DT1["pos"].ToString().Trim() == SupStateCode.Trim())
                    this.SetPropValue(writer, "sply_ty", "INTRA");
                else
                    this.SetPropValue(writer, "sply_ty", "INTER");

                this.SetPropValue(writer, "flag", "D");


                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes adjusted advances under txpd from TblATPD, grouped by pos and InterIntra as in
        /// CreateTxi with an added rate check through CheckGSTRate, then appends the TblATPDDel
        /// delete entries to the same array.
        /// </summary>
        protected void CreateTxPd(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["TblATPD"];
            DataTable tblB2BItemsDel = data.Tables["TblATPDDel"];
            if (tblB2BItems.Rows.Count <= 0)
                return;

            yesNoData.AT_TXPD = "Y";

            DataView UniqueDView = tblB2BItems.DefaultView;

            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "pos", "InterIntra" });

            writer.WritePropertyName("txpd");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                // Counted once per pos and supply-type group.
                this.TotalRec2Upload++;

                writer.WriteStartObject();

                this.SetPropValue(writer, "pos", DT1["pos"]);

                if (DT1["pos"].ToString() != "99" && Regex.IsMatch(DT1["pos"].ToString().Trim(), this.POS_REGEX_PATTERN) == false)
                    InsertErrorEntry("POS in Schedule Advances Adjested Not valid ", "ATPD", "pos", DT1["pos"].ToString().Trim(), "S", "", "N");

                UniqueDView.RowFilter = string.Format("pos = '{0}' and InterIntra= '{1}'", DT1["pos"].ToString(), DT1["InterIntra"].ToString());

                this.SetPropValue(writer, "sply_ty", DT1["InterIntra"].ToString().ToUpper());

                writer.WritePropertyName("itms");

                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    DataRowView DRV = UniqueDView[iX];

                    writer.WriteStartObject();

                    // CheckGSTRate decides which rates are allowed; a rejected rate is still
                    // written as rt.
                    if (this.CheckGSTRate(ConvertToNum(DRV["Rate"])) == false)
                        InsertErrorEntry("Invalid Rate of Tax", "ATPD", "Rate", DRV["Rate"].ToString().Trim(), "N", "", "N");

                    this.SetPropValue(writer, "rt", DRV["Rate"], "N");


                    if (ConvertToNum(DRV["txval"]) <= 0)
                        InsertErrorEntry("Taxable Amount can not be less then or equal to Zero", "ATPD", "txval", DRV["txval"].ToString().Trim(), "N", "", "N");

                    if (formno == 4)
                        SetPropValue(writer, "ad_amt", DRV["txval"], "N");
                    else
                        SetPropValue(writer, "adamt", DRV["txval"], "N");

                    this.SetPropValue(writer, "csamt", ConvertToNum(DRV["csamt"]), "N", true);

                    if (DT1["InterIntra"].ToString() == "intra")
                    {
                        this.SetPropValue(writer, "camt", DRV["camt"], "N");
                        this.SetPropValue(writer, "samt", DRV["samt"], "N");
                    }
                    else
                    {
                        this.SetPropValue(writer, "iamt", DRV["iamt"], "N");
                    }
                    this.SetPropValue(writer, "num", iX + 1, "I");

                    writer.WriteEndObject();
                }

                writer.WriteEnd();

                writer.WriteEndObject();
            }

            foreach (DataRow DT1 in tblB2BItemsDel.Rows)
            {
                writer.WriteStartObject();

                this.SetPropValue(writer, "pos", DT1["pos"]);

                if (DT1["pos"].ToString().Trim() == SupStateCode.Trim())
                    this.SetPropValue(writer, "sply_ty", "INTRA");
                else
                    this.SetPropValue(writer, "sply_ty", "INTER");

                this.SetPropValue(writer, "flag", "D");


                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes hsnsum with a det array, one entry per Tblhsnsum row, numbered from 1. Which code
        /// and description checks run depends on which of the two is filled. The unit code is
        /// checked for presence, length and CheckUqc in that order, and at least one kind of tax
        /// total must be positive.
        /// </summary>
        private void CreateHSNSUM(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["Tblhsnsum"];
            if (tblB2BItems.Rows.Count == 0)
                return;

            DataView UniqueDView = tblB2BItems.DefaultView;

            writer.WritePropertyName("hsnsum");
            writer.WriteStartObject();

            writer.WritePropertyName("det");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                TotalRec2Upload++;
                writer.WriteStartObject();
                DataRowView DRV = UniqueDView[iX];



                // The HSN code checks run when a code is present or there is no description, so a
                // row with neither still gets the pattern check on its empty code.
                if (DRV["hsn_sc"].ToString().Trim() != "" || DRV["desc"].ToString().Trim() == "")
                {
                    if (!Regex.IsMatch(DRV["hsn_sc"].ToString(), this.HSN_REGEX_PATTERN))
                        InsertErrorEntry("HSN Code in hsn summary Not valid ", "HSN", "hsn_sc", DRV["hsn_sc"].ToString(), "S", "", "N");

                    if (DRV["hsn_sc"].ToString().Length > 8)
                        InsertErrorEntry("HSN Code in hsn summary Not valid (up to 8 digit)", "HSN", "hsn_sc", DRV["hsn_sc"].ToString(), "S", "", "N");
                }

                // The description length is checked when there is a description or no code; a row
                // with both filled gets both checks.
                if (DRV["hsn_sc"].ToString().Trim() == "" || DRV["desc"].ToString().Trim() != "")
                {
                    if (DRV["desc"].ToString().Length > 30)
                        InsertErrorEntry("HSN Description in hsn summary Not valid (up to 30 digit)", "HSN", "hsn_sc", DRV["desc"].ToString(), "S", "", "N");
                }

                // itemUnit and ItemUnit refer to the same column, because DataRow lookups fall
                // back to a match that ignores case. Only the first failing unit check is
                // reported.
                if (DRV["itemUnit"].ToString().Trim() == "")
                    InsertErrorEntry("HSN Unit Code in hsn summary can not be empty", "HSN", "hsn_sc", DRV["ItemUnit"].ToString(), "S", "", "N");
                else if (DRV["ItemUnit"].ToString().Length > 3)
                    InsertErrorEntry("HSN Unit Code in hsn summary Not valid", "HSN", "hsn_sc", DRV["ItemUnit"].ToString(), "S", "", "N");
                else if (this.CheckUqc(DRV["ItemUnit"].ToString()) == false)
                    InsertErrorEntry("HSN Unit Code in hsn summary Not valid", "HSN", "hsn_sc", DRV["ItemUnit"].ToString(), "S", "", "N");

                if (ConvertToNum(DRV["val"]) <= 0)
                    InsertErrorEntry("Total Value in hsn summary can not be less than or equal to Zero", "HSN", "hsn_sc", DRV["val"].ToString(), "S", "", "N");

                if (ConvertToNum(DRV["txval"]) <= 0)
                    InsertErrorEntry("Total Value in hsn summary can not be less than or equal to Zero", "HSN", "hsn_sc", DRV["txval"].ToString(), "S", "", "N");

                // The tax check fails only when iamt and the sum camt + samt are both zero or
                // less. For example, iamt 0 with camt 9 and samt 9 passes.
                if (ConvertToNum(DRV["iamt"]) <= 0 && ConvertToNum(DRV["camt"]) + ConvertToNum(DRV["samt"]) <= 0)
                    InsertErrorEntry("Tax in hsn summary can not be less than or equal to Zero", "HSN", "hsn_sc", DRV["iamt"].ToString(), "S", "", "N");



                // num is the 1-based position of the row in the view.
                SetPropValue(writer, "num", iX + 1, "I");
                

                // Code and description are each optional in the output and are written only when
                // non-empty.
                if (DRV["hsn_sc"].ToString() != "")
                    SetPropValue(writer, "hsn_sc",DRV["hsn_sc"].ToString());

                if (DRV["desc"].ToString().Trim() != "")
                    SetPropValue(writer, "desc", DRV["desc"].ToString());


                SetPropValue(writer, "uqc", DRV["itemUnit"].ToString());

                SetPropValue(writer, "qty", DRV["qty"],"N");

                SetPropValue(writer, "val", DRV["val"], "N");

                SetPropValue(writer, "txval", DRV["txval"], "N");

                SetPropValue(writer, "iamt", DRV["iamt"],"N");

                // camt and samt are left out when zero, while iamt is written even at zero.
                SetPropValue(writer, "camt", ConvertToNum(DRV["camt"]), "N", true);

                SetPropValue(writer, "samt", ConvertToNum(DRV["samt"]), "N", true);

                // csamt is read from the cessamt column and written even at zero.
                SetPropValue(writer, "csamt", DRV["cessamt"], "N");

                writer.WriteEndObject();
            }
            writer.WriteEnd();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes purchases from unregistered suppliers from TblB2BUR. Form 2 wraps them as b2bur:
        /// [ { inv: [...] } ]. Form 4 writes b2bur as a plain array, keeps only reverse-charge rows
        /// (rchrg 'Y'), and writes nothing when there are none. Each invoice gets SetCheckSum
        /// output, inum, idt, val, pos, sply_ty and the Relb2bur items.
        /// </summary>
        protected void CreateB2bur(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["TblB2BUR"];
            
            if (tblB2BItems.Rows.Count == 0)
                return;

            DataView UniqueDView = tblB2BItems.DefaultView;
            string thisPOS = "";
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "ctin" });


            // The rchrg filter is applied first to see whether anything qualifies, then folded
            // into the per-group filter below, because each RowFilter assignment replaces the
            // previous one.
            if (formno == 4)
            {
                UniqueDView.RowFilter = "rchrg='Y'";
                if (UniqueDView.Count <= 0)
                    return;
            }
            // The marker is set only when the section is actually written.
            yesNoData.b2bur = "Y";
            writer.WritePropertyName("b2bur");
            if (formno != 4)
                writer.WriteStartArray();

                // Only the first distinct ctin value is used. The filter then keeps the rows whose
                // ctin, with null read as empty, equals that value.
                DataRow DT1 = DueTable.Rows[0];
                if (formno != 4)
                    writer.WriteStartObject();


                UniqueDView.RowFilter = string.Format("isnull(ctin,'') = '{0}'", DT1["ctin"].ToString());

                if (formno == 4)
                    UniqueDView.RowFilter = string.Format("rchrg='Y' and isnull(ctin,'') = '{0}'", DT1["ctin"].ToString());
                
                if (formno != 4)
                    writer.WritePropertyName("inv");

                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    this.TotalRec2Upload++;
                    DataRowView DRV = UniqueDView[iX];

                    thisPOS = DRV["pos"].ToString().Trim();
                    if (thisPOS.Trim() == "")
                        thisPOS = _GSTIN.Substring(0, 2);


                    TempString = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();

                    string InDate = ValDate(DRV["idt"]);

                    if (thisPOS.Trim().Length != 2)
                        InsertErrorEntry("State/POS in invoice Not valid/Filled , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "b2bur", "pos", thisPOS, "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (!Regex.IsMatch(TempString.ToString().Trim(), this.INUM_REGEX_PATTERN))
                        InsertErrorEntry("Invoice Number in invoice Not valid , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "b2bur", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (DRV["inum"].ToString().Trim().Length > 16)
                        InsertErrorEntry("Invoice Number in invoice should be less than 16 digit , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "b2bur", "inum", DRV["inum"].ToString(), "S", "", "N", DRV["invid"].ToString(), TempString, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (string.IsNullOrEmpty(DRV["idt"].ToString()))
                        InsertErrorEntry("Invoice Date in invoice Not valid , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "b2bur", "idt", DRV["idt"].ToString(), "D", "", "N", DRV["invid"].ToString(), TempString, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());

                    if (ConvertToNum(DRV["val"]) <= 0)
                        InsertErrorEntry("Invoice Date in invoice Not valid , " + "Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]), "b2bur", "val", DRV["val"].ToString(), "N", "", "N", DRV["invid"].ToString(), TempString, InDate, DT1["ctin"].ToString(), DRV["cname"].ToString());


                    // Per-row supplier state, compared below with pos for sply_ty and again inside
                    // LineItemDetail.
                    this.SupStateCode = DRV["state_cd"].ToString().Trim();

                    writer.WriteStartObject();

                    string ResOut = "";
                    // The flag in ResOut is not used here; unlike in CreateB2b, every invoice is
                    // written in full.
                    this.SetCheckSum(writer, DRV.Row, "B2BUR", out ResOut);

                    this.SetPropValue(writer, "inum", TempString);

                    this.SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                    this.SetPropValue(writer, "val", ConvertToNum(DRV["val"]), "N");

                    // rchrg is written only on form 2; on form 4 every written row has rchrg 'Y'
                    // anyway.
                    if (formno != 4)
                        this.SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());

                    this.SetPropValue(writer, "pos", thisPOS);

                    if (SupStateCode == thisPOS)
                        SetPropValue(writer, "sply_ty", "INTRA");
                    else
                        SetPropValue(writer, "sply_ty", "INTER");

                    DataRow[] Invrow = DRV.Row.GetChildRows("Relb2bur");

                    string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                    this.LineItemDetail(writer, Invrow, "b2bur", thisPOS, ErrDesc, "", TempString, this.ValDate(DRV["idt"]), DRV["val"].ToString());


                    writer.WriteEndObject();
                }

                writer.WriteEnd();

                // The closing calls mirror the openings: the extra object and the outer array
                // exist only outside form 4.
                if (formno != 4)
                    writer.WriteEndObject();
            if (formno != 4)
                writer.WriteEnd();
        }


        /// <summary>
        /// Writes b2bur delete entries for TblB2BDel rows whose oldnature is b2bur, b2cl or b2cs,
        /// grouped by oldctin, with blank values kept as their own group. Each entry carries the
        /// checksum when one is stored, flag "D", the old invoice number and date, and oldpos.
        /// </summary>
        protected void CreateB2burDel(JsonWriter writer)
        {
            DataView UniqueDView = data.Tables["TblB2BDel"].DefaultView;
            string thisPOS = "";
            UniqueDView.RowFilter = "isnull(oldnature,'')='b2bur' or isnull(oldnature,'')='b2cl' or isnull(oldnature,'')='b2cs'";
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "oldctin" });

            if (DueTable.Rows.Count <= 0)
                return;


            writer.WritePropertyName("b2bur");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                writer.WriteStartObject();

                // The three nature tests are bracketed so that the ctin condition applies to all
                // of them.
                UniqueDView.RowFilter = string.Format("(isnull(oldnature,'')='b2bur' or isnull(oldnature,'')='b2cl' or isnull(oldnature,'')='b2cs') and isnull(oldctin,'') = '{0}'", DT1["oldctin"].ToString());

                writer.WritePropertyName("inv");
                writer.WriteStartArray();
                
                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    this.TotalRec2Upload++;
                    DataRowView DRV = UniqueDView[iX];

                    thisPOS = DRV["oldpos"].ToString().Trim();
                    SupStateCode = DRV["oldstate_cd"].ToString().Trim();

                    writer.WriteStartObject();
                    if (DRV["chksum"].ToString() != "")
                        SetPropValue(writer, "chksum", DRV["chksum"]);
                    SetPropValue(writer, "flag", "D");
                    SetPropValue(writer, "inum", DRV["oldinum"]);
                    SetPropValue(writer, "idt", DRV["oldidt"],"D");

                    // There is no fallback here: an empty oldpos makes SetPropValue leave pos out.
                    SetPropValue(writer, "pos", thisPOS);

                    writer.WriteEndObject();
                }

                writer.WriteEnd();

                writer.WriteEndObject();
            }
            
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes itc_rvsl as one object whose sub-objects are chosen per row by mstr_id and
        /// mstr_prefix. Prefix "F" with mstr_id 1, 3, 4, 5, 6 or 7 maps to rule2_2, rule7_1_m,
        /// rule8_1_h, rule7_2_a, rule7_2_b or revitc, and prefix "O" maps to other. A row that
        /// matches none of these is still counted and may get checksum output, but writes no
        /// sub-object.
        /// </summary>
        private void CreateITC_Rvsl(JsonWriter writer)
        {
            DataTable tblB2BItems = data.Tables["Tblitc_rvsl"];
            if (tblB2BItems.Rows.Count == 0)
                return;


            DataView UniqueDView = tblB2BItems.DefaultView;

            writer.WritePropertyName("itc_rvsl");
            writer.WriteStartObject();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];

                // Rows with mstr_id 2 and prefix "F" are skipped before they are counted or
                // checksummed.
                if (ConvertToInt(DRV["mstr_id"]) == 2 && DRV["mstr_prefix"].ToString() == "F")
                    continue;

                // Counted before the branch, so rows that map to no key still add to
                // TotalRec2Upload.
                this.TotalRec2Upload++;

                string ResOut = "";
                this.SetCheckSum(writer, DRV.Row, "ITC_RVSL", out ResOut);

                if (ConvertToNum(DRV["mstr_id"]) == 1 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("rule2_2");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (ConvertToNum(DRV["mstr_id"]) == 3 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("rule7_1_m");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (ConvertToNum(DRV["mstr_id"]) == 4 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("rule8_1_h");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (ConvertToNum(DRV["mstr_id"]) == 5 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("rule7_2_a");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (ConvertToNum(DRV["mstr_id"]) == 6 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("rule7_2_b");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (ConvertToNum(DRV["mstr_id"]) == 7 && DRV["mstr_prefix"].ToString() == "F")
                {
                    writer.WritePropertyName("revitc");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
                else if (DRV["mstr_prefix"].ToString() == "O")
                {
                    writer.WritePropertyName("other");
                    writer.WriteStartObject();
                    WriteItcItem(writer, DRV.Row);
                    writer.WriteEndObject();
                }
            }

            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the four amount properties of one reversal entry from the igst, cgst, sgst and
        /// cess columns, each through ConvertToNum. Zero amounts are still written, because no zero
        /// suppression is requested.
        /// </summary>
        private void WriteItcItem(JsonWriter writer, DataRow dritems)
        {
            SetPropValue(writer, "iamt", ConvertToNum(dritems["igst"]), "N");
            SetPropValue(writer, "samt", ConvertToNum(dritems["cgst"]), "N");
            SetPropValue(writer, "camt", ConvertToNum(dritems["sgst"]), "N");
            SetPropValue(writer, "csamt", ConvertToNum(dritems["cess"]), "N");
        }
        /// <summary>
        /// Overload for callers that have no invoice number, date or value. The empty value turns
        /// off the final item-total check, and the message for a document without items shows no
        /// invoice number.
        /// </summary>
        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, string InvType,string pos,string ErrDesc,string outFlag)
        {
            this.LineItemDetail(writer, dritems, InvType, pos, ErrDesc, outFlag, "", null, "");
        }
        /// <summary>
        /// Writes the itms array for one document from its child rows. Each item gets num and an
        /// itm_det block (rt, txval, tax amounts chosen by comparing pos with SupStateCode, csamt).
        /// On form 2, outside imports and advances, an itc block follows, with eligibility and
        /// available credit checked against the tax amounts. Item values are summed, and when
        /// invval is given, items worth more than the document are reported. With outFlag "A" on
        /// b2b and cdn, items shrink to num and itc, and the limit checks are skipped.
        /// </summary>
        private void LineItemDetail(JsonWriter writer, DataRow[] dritems, string InvType, string pos, string ErrDesc, string outFlag, string invnum, string invdt, string invval)
        {
            // An empty item list is reported, but the itms key is still written as an empty array.
            if (dritems.Length == 0)
                this.InsertErrorEntry("Invoice does not contains any line item, Invoice No: " + invnum + ", Date: " + GSTR.ValDate(invdt), InvType, "val", invval, "N", "", "N");
           
            string EligTyp = "";

            bool IsHaveTaxVal = false;


            // The columns of the item table decide, for every item, whether the taxable value
            // comes from txval or from val.
            if (dritems.Length > 0)
                if (dritems[0].Table.Columns.Contains("txval"))
                    IsHaveTaxVal = true;


            // runningValue accumulates item values across the loop; TCi keeps the current item's
            // cess for the itc comparison further down.
            double itFval = 0, iTMi = 0, TCi = 0, runningValue = 0;

            // Start Line Item Create

            writer.WritePropertyName("itms");
            writer.WriteStartArray();

            for (int miX = 0; miX < dritems.Length; miX++)
            {

                DataRow itms = dritems[miX];

                writer.WriteStartObject();

                // For "exp" and "at", each item is written as an empty object.
                if (InvType != "exp" && InvType != "at")
                {
                    bool SkipItmDetail = false;

                    if (InvType == "b2b" || InvType == "cdn")
                    {
                        // On form 2, accepted documents keep only the item number: the item's own
                        // num column (b2b) or inum column (cdn), or its position counted from 1
                        // when that column is empty.
                        if (outFlag == "A" && formno == 2)
                        {
                            if (itms[InvType == "b2b" ? "num" : "inum"].ToString() == "")
                                this.SetPropValue(writer, "num", miX + 1, "I");
                            else
                                this.SetPropValue(writer, "num", itms[InvType == "b2b" ? "num" : "inum"], "I");

                            SkipItmDetail = true;
                        }
                    }

                    if (!SkipItmDetail)
                    {
                        // Form 4 imp_s items carry no num.
                        if (formno == 4 && InvType == "imp_s")
                        { }
                        else
                            this.SetPropValue(writer, "num", miX + 1, "I");


                        #region Item Header (not for imp_g imp_s AT and TXPD)
                        // Imports and advances put their fields directly in the item; other types
                        // nest them in itm_det, which the else branch further down closes.
                        if (InvType != "imp_g" && InvType != "imp_s" && InvType != "txi" && InvType != "txpd")
                        {
                            writer.WritePropertyName("itm_det");
                            writer.WriteStartObject();
                        }
                        #endregion

                        // Item Rate
                        double _TempItmRt = 0;
                        // The rate is the Rate column when present, otherwise irt + crt + srt. For
                        // example, 18+0+0 and 0+9+9 both give 18.
                        if (itms.Table.Columns.Contains("Rate"))
                            _TempItmRt = ConvertToNum(itms["Rate"]);
                        else
                            _TempItmRt = ConvertToNum(itms["irt"]) + ConvertToNum(itms["crt"]) + ConvertToNum(itms["srt"]);
                        if (this.CheckGSTRate(_TempItmRt) == false)
                            InsertErrorEntry("Rate is not valid," + ErrDesc, InvType, "rt", _TempItmRt.ToString(), "N", "", "N");

                        this.SetPropValue(writer, "rt", _TempItmRt, "N");
                        // End Item Rate


                        double thisTempTblVal = ConvertToNum(itms[IsHaveTaxVal ? "txval" : "val"]);

                        // Items that take the accepted shortcut above never reach this line, so
                        // they add nothing to runningValue.
                        runningValue = runningValue + thisTempTblVal;

                        // A zero or negative taxable value is reported here; imports and notes
                        // repeat the check under txval below.
                        if (thisTempTblVal <= 0)
                            InsertErrorEntry("Invalid Taxable Value," + ErrDesc, InvType, "rt", _TempItmRt.ToString(), "N", "", "N");

                        // Only the txi and txpd item types reach this; the other types get txval
                        // instead.
                        if (InvType == "txi" || InvType == "txpd")
                            SetPropValue(writer, "adamt", thisTempTblVal, "N");

                        if (InvType != "at" && InvType != "txi" && InvType != "txpd")
                        {
                            itFval = thisTempTblVal;

                            this.SetPropValue(writer, "txval", itFval, "N");

                            if(InvType == "imp_g" || InvType == "imp_s" ||  InvType == "cdn" || InvType=="cdnur")
                            {
                                if (itFval <= 0)
                                    InsertErrorEntry("Taxable Value can not be less then or equal to Zero," + ErrDesc, InvType, "txval", itFval.ToString(), "N", "", "N");
                            }
                        }


                        //Inter State Tax
                        if (pos != SupStateCode)
                            this.SetPropValue(writer, "iamt", ConvertToNum(itms["iamt"]), "N");

                        if (InvType == "cdn" || InvType == "cdnur")
                        {
                            // An inter-state note item must carry an IGST amount above zero.
                            if (pos != SupStateCode && ConvertToNum(itms["iamt"]) <= 0)
                                InsertErrorEntry("Integrated Tax can not be blank, " + ErrDesc, InvType, "iamt", itms["iamt"].ToString(), "N", "", "N");
                        }

                        // End Inter State Tax

                        // IntraState Tag
                        if (InvType == "b2b" || InvType == "b2bur" || InvType == "exp" || InvType == "at" || InvType == "cdn" || InvType == "cdnur" || InvType == "txi" || InvType == "txpd")
                            if (pos == SupStateCode)
                            {
                                SetPropValue(writer, "camt", ConvertToNum(itms["camt"]), "N");
                                SetPropValue(writer, "samt", ConvertToNum(itms["samt"]), "N");

                            }
                        // End Intratate Tag

                        // Cess
                        try
                        {
                            // Cess comes from CessAmt. When the item table has no such column the
                            // indexer throws, and the catch reads CsAmt instead.
                            TCi = ConvertToNum(itms["CessAmt"]);
                        }
                        catch
                        {
                            TCi = ConvertToNum(itms["CsAmt"]);
                        }

                        SetPropValue(writer, "csamt", TCi, "N");

                        // Imports put their credit fields in the item itself: tx_i is igstavbl
                        // when non-zero, otherwise cgstavbl + sgstavbl, followed by tx_cs and the
                        // lower-cased eligibility.
                        if (InvType == "imp_g" || InvType == "imp_s"   )
                        {
                            if (!(formno == 4 && InvType == "imp_s"))
                            {
                                if (ConvertToNum(itms["igstavbl"]) != 0)
                                    SetPropValue(writer, "tx_i", itms["igstavbl"], "N");
                                else
                                    SetPropValue(writer, "tx_i", ConvertToNum(itms["cgstavbl"]) + ConvertToNum(itms["sgstavbl"]), "N");

                                SetPropValue(writer, "tx_cs", ConvertToNum(itms["cessavbl"]), "N");


                                EligTyp = itms["eligibilitytype"].ToString();
                                SetPropValue(writer, "elg", EligTyp.ToLower());
                            }

                        }
                        else
                        {
                            // Closes the itm_det object opened above for the non-import types.
                            writer.WriteEndObject();
                        }
                    }

                    // The itc block is written only on form 2, and not for imports or advances.
                    if (formno == 2 && InvType != "imp_g" && InvType != "imp_s" && InvType != "txi" && InvType != "txpd"  )
                    {
                        writer.WritePropertyName("itc");
                        writer.WriteStartObject();

                        EligTyp = itms["eligibilitytype"].ToString();

                        // A blank eligibility is reported, and SetPropValue then leaves elg out.
                        if (EligTyp.Trim() == "")
                            InsertErrorEntry("Eligibility can not be blank, " + ErrDesc, InvType, "elg", itms["eligibilitytype"].ToString(), "S", "", "N");

                        this.SetPropValue(writer, "elg", EligTyp.ToLower());

                        // Accepted b2b and cdn documents with eligibility "no" get only elg in
                        // their itc block.
                        if ((InvType == "b2b" || InvType == "cdn") && outFlag == "A" && EligTyp.ToLower() == "no")
                        { }
                        else
                        {
                            double ItRti = 0, ItCs = 0, ItCst = 0, ItSst = 0, ItCsst = 0;


                            // Inter State Eligiblity
                            if (pos != SupStateCode)
                            {
                                ItRti = ConvertToNum(itms["igstavbl"]);

                                if ((InvType == "b2b" || InvType == "cdn") && outFlag == "A")
                                { }
                                else
                                {
                                    if (ItRti > ConvertToNum(itms["iamt"]))
                                        InsertErrorEntry("Amount of ITC available shall not exceed the Amount of Tax, " + ErrDesc, InvType, "igstavbl", itms["igstavbl"].ToString(), "N", "", "N");
                                }

                                this.SetPropValue(writer, "tx_i", ItRti, "N");
                                // ItCs totals the credit claimed on this item for the eligibility
                                // check below.
                                ItCs = ItCs + ItRti;
                            }
                            else
                            {
                                // State Eligibility
                                ItSst = ConvertToNum(itms["sgstavbl"]);

                                if ((InvType == "b2b" || InvType == "cdn") && outFlag == "A")
                                { }
                                else
                                {
                                    if (ItSst > ConvertToNum(itms["samt"]))
                                        InsertErrorEntry("Amount of ITC available shall not exceed the Amount of Tax, " + ErrDesc, InvType, "sgstavbl", itms["sgstavbl"].ToString(), "N", "", "N");
                                }
                                this.SetPropValue(writer, "tx_s", ItSst, "N");
                                ItCs = ItCs + ItSst;
                                // End State Eligibility

                                // Central Eligibility
                                ItCst = ConvertToNum(itms["cgstavbl"]);

                                if ((InvType == "b2b" || InvType == "cdn") && outFlag == "A")
                                { }
                                else
                                {
                                    if (ItCst > ConvertToNum(itms["camt"]))
                                        InsertErrorEntry("Amount of ITC available shall not exceed the Amount of Tax, " + ErrDesc, InvType, "cgstavbl", itms["cgstavbl"].ToString(), "N", "", "N");
                                }

                                SetPropValue(writer, "tx_c", ItCst, "N");

                                ItCs = ItCs + ItCst;

                                // End Central Eligibility
                            }
                            // End Inter State Eligiblity

                            // Cess Eligibility
                            ItCsst = ConvertToNum(itms["cessavbl"]);

                            if ((InvType == "b2b" || InvType == "cdn") && outFlag == "A")
                            { }
                            else
                            {
                                if (ItCsst > TCi)
                                    InsertErrorEntry("Amount of ITC available shall not exceed the Amount of Tax, " + ErrDesc, InvType, "cessavbl", itms["cessavbl"].ToString(), "N", "", "N");
                            }

                            // tx_cs is left out when zero.
                            this.SetPropValue(writer, "tx_cs", ItCsst, "N", true);

                            ItCs = ItCs + ItCsst;

                            // End Cess Eligibility

                            if (InvType == "b2b" || InvType == "cdn" || InvType == "b2bur")
                            {
                                if (EligTyp.ToLower() == "no" && ItCs > 0)
                                    InsertErrorEntry("Amount of ITC available shall not be greater then zero or select proper 'ELIGIBILITY', " + ErrDesc, InvType, "eligibilitytype", itms["eligibilitytype"].ToString(), "N", "", "N");
                            }
                        }
                        // Closes the itc object; the next close ends the item.
                        writer.WriteEndObject();
                    }
                }
                writer.WriteEndObject();
            }

            // Check Item Value
            if (!string.IsNullOrEmpty(invval) && runningValue > Convert.ToDouble(invval))
                InsertErrorEntry("Invoice Value can not be less then Taxable Value Invoice No: " + invnum + ", Date: " + GSTR.ValDate(invdt), InvType, "val", invval, "N", "", "N");
            //Item End

            writer.WriteEnd();
        }


        /// <summary>
        /// Writes the chksum and flag properties for a record, reports the flag through outFlag,
        /// and returns an error message or an empty string. On form 2 it acts only on rows with
        /// UploadedBy "S" whose Action is not "ADDED" in any case. The checksum is written if
        /// present, otherwise the message is returned, and Action Accept, Modify, Delete, Reject or
        /// Pending maps to flag and outFlag A, M, D, R or P.
        /// </summary>
        private string SetCheckSum(JsonWriter writer, DataRow invoice, string SchType, out string outFlag)
        {
            string ErrMsg = "";
            outFlag = "";

            if (formno != 4)
            {
                // Action is compared with "ADDED" ignoring case here, but the branches below
                // compare case-sensitively, so an Action of "accept" writes no flag and leaves
                // outFlag empty.
                if (invoice["UploadedBy"].ToString() == "S" && invoice["Action"].ToString().Trim().ToUpper() != "ADDED")
                {
                    if (invoice["chksum"].ToString() != "")
                    {
                        SetPropValue(writer, "chksum", invoice["chksum"].ToString());
                    }
                    else
                    {
                        ErrMsg = "Counter Party Details are not complete. Please run 'GET From GSTIN' again";
                    }

                    if (invoice["Action"].ToString().Trim() == "Accept")
                    {
                        this.SetPropValue(writer, "flag", "A");
                        outFlag = "A";
                    }
                    else if (invoice["Action"].ToString().Trim() == "Modify")
                    {
                        this.SetPropValue(writer, "flag", "M");
                        outFlag = "M";
                    }
                    else if (invoice["Action"].ToString().Trim() == "Delete")
                    {
                        this.SetPropValue(writer, "flag", "D");
                        outFlag = "D";
                    }
                    else if (invoice["Action"].ToString().Trim() == "Reject")
                    {
                        this.SetPropValue(writer, "flag", "R");
                        outFlag = "R";
                    }
                    else if (invoice["Action"].ToString().Trim() == "Pending")
                    {
                        this.SetPropValue(writer, "flag", "P");
                        outFlag = "P";
                    }
                }
            }
            else //For Form 4
            {
                    // On form 4, a Delete writes the checksum when present and always writes flag
                    // "D"; outFlag becomes "D" only when there is a checksum.
                    if (invoice["Action"].ToString().Trim() == "Delete")
                    {
                        if (invoice["chksum"].ToString() != "")
                        {
                            this.SetPropValue(writer, "chksum", invoice["chksum"]);
                            outFlag = "D";
                        }
                        this.SetPropValue(writer, "flag", "D");
                    }
                    else
                    {
                        // Nil supplies and ITC reversal rows are not checked for inv_status, so
                        // those tables may lack that column.
                        if (SchType != "NIL_SUPPLIES" && SchType != "ITC_RVSL")
                        {
                            if (invoice["inv_status"].ToString().Trim() == "D")
                            {
                                SetPropValue(writer, "flag", "D");

                                if (invoice["chksum"].ToString() != "")
                                    outFlag = "D";
                            }
                        }
                    }
            }

            // Only CreateB2b uses the returned message; the other callers ignore it.
            return ErrMsg;
        }

        /// <summary>
        /// Writes the b2ba amendment array grouped by ctin. Each invoice gets inum, idt, the
        /// original oinum and oidt, val, pos, inv_typ, rchrg and the Relb2ba items. The table is
        /// taken from data, then from DataA when DataA also has one; if neither has it, the empty
        /// placeholder table makes the method return without output.
        /// </summary>
        protected void CreateB2ba(JsonWriter writer)
        {
            DataTable tblB2BItems = new DataTable();
            
            if (data.Tables.Contains("Tblb2ba"))
                tblB2BItems = data.Tables["Tblb2ba"];

            if (DataA.Tables.Contains("Tblb2ba"))
                tblB2BItems = DataA.Tables["Tblb2ba"];
            


            if (tblB2BItems.Rows.Count <= 0)
                return;

            if (tblB2BItems.Select("rchrg='Y'").Length >= 0)
                yesNoData.b2b_NRC = "Y";

            if (tblB2BItems.Select("rchrg='N'").Length >= 0)
                yesNoData.b2b_NRC = "Y";

            DataView UniqueDView = tblB2BItems.DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "ctin" });


            writer.WritePropertyName("b2ba");
            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["ctin"].ToString()))
                    continue;

                writer.WriteStartObject();

                SetPropValue(writer, "ctin", DT1["ctin"].ToString().ToUpper());
                UniqueDView.RowFilter = string.Format("ctin = '{0}'", DT1["ctin"]);

                writer.WritePropertyName("inv");
                writer.WriteStartArray();


                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    DataRowView DRV = UniqueDView[iX];

                    // Per-row supplier state for LineItemDetail, which receives this row's raw
                    // pos.
                    this.SupStateCode = DRV["state_cd"].ToString().Trim();


                    writer.WriteStartObject();

                    TempString = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();

                    SetPropValue(writer, "inum", TempString);

                    SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                    SetPropValue(writer, "oinum", DRV["orginum"]);

                    SetPropValue(writer, "oidt", this.ValDate(DRV["orgidt"]));

                    SetPropValue(writer, "val", ConvertToNum(DRV["val"]), "N");

                    SetPropValue(writer, "pos", DRV["pos"].ToString());

                    // Same inv_typ mapping as in CreateB2b, including the report for a blank
                    // ex_tp.
                    if (DRV["ctype"].ToString() == "SEZ")
                    {
                        if (DRV["ex_tp"].ToString() == "")
                            InsertErrorEntry("Export Type is not selected , " + "Invoice No: " + DRV["inum"].ToString() + ", Date: " + this.ValDate(DRV["idt"]), "b2b", "ex_tp", DRV["ex_tp"].ToString(), "S", "", "N",DRV["invid"].ToString(),TempString,this.ValDate(DRV["idt"]),DT1["ctin"].ToString(), DRV["cname"].ToString());

                        else if (Convert.ToInt32(DRV["ex_tp"]) == 1)
                            SetPropValue(writer, "inv_typ", "SEWP");
                        else
                            SetPropValue(writer, "inv_typ", "SEWOP");
                    }
                    else if (DRV["ctype"].ToString() == "EOU")
                        this.SetPropValue(writer, "inv_typ", "DE");
                    else
                        this.SetPropValue(writer, "inv_typ", "R");


                    SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());



                    DataRow[] Invrow = DRV.Row.GetChildRows("Relb2ba");

                    string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                    this.LineItemDetail(writer, Invrow, "b2ba", DRV["pos"].ToString(), ErrDesc, "", TempString, this.ValDate(DRV["idt"]), DRV["val"].ToString());


                    writer.WriteEndObject();
                }

                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes b2bura as an array holding one object, whose inv array lists every amended
        /// unregistered purchase; a table in DataA takes precedence. Form 4 writes the original
        /// number and date first, adds sply_ty, and reports a missing orginum. Other forms write
        /// chksum, cname, the new and original fields, and rchrg.
        /// </summary>
        protected void CreateB2bura(JsonWriter writer)
        {
            DataTable tblB2BItems = new DataTable();
            
            if (data.Tables.Contains("Tblb2bura"))
                tblB2BItems = data.Tables["Tblb2bura"];

            if (DataA.Tables.Contains("Tblb2bura"))
                tblB2BItems = DataA.Tables["Tblb2bura"];


            if (tblB2BItems.Rows.Count <= 0)
                return;
            yesNoData.b2bura = "Y";

            DataView UniqueDView = tblB2BItems.DefaultView;

            writer.WritePropertyName("b2bura");
            writer.WriteStartArray();

            writer.WriteStartObject();



            writer.WritePropertyName("inv");
            writer.WriteStartArray();


            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];
                string thisPOS = DRV["pos"].ToString().Trim();
                // thisPOS falls back to the own state prefix and feeds only the sply_ty
                // comparison; pos itself is written raw from the row.
                if (thisPOS.Trim() == "")
                    thisPOS = _GSTIN.Substring(0, 2);

                this.SupStateCode = DRV["state_cd"].ToString().Trim();


                writer.WriteStartObject();

                TempString = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();

                if (formno == 4)
                {
                    SetPropValue(writer, "oinum", DRV["orginum"]);
                    if(string.IsNullOrEmpty( DRV["orginum"].ToString()))
                        InsertErrorEntry("Original Number of Invoice Required ", "b2bura", "oinum", DRV["orginum"].ToString(), "S", "", "N", "", "", this.ValDate(DRV["idt"]), "", DRV["cname"].ToString());
        
                    SetPropValue(writer, "oidt", this.ValDate(DRV["orgidt"]));

                    SetPropValue(writer, "inum", TempString);

                    SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                    SetPropValue(writer, "val", ConvertToNum(DRV["val"]), "N");

                    SetPropValue(writer, "pos", DRV["pos"].ToString());

                    if (thisPOS == SupStateCode)
                        SetPropValue(writer, "sply_ty", "INTRA");
                    else
                        SetPropValue(writer, "sply_ty", "INTER");
                }
                else
                {
                    // The checksum is written only when stored and non-blank.
                    if (DRV["chksum"].ToString().Trim() != "")
                        SetPropValue(writer, "chksum", DRV["chksum"].ToString());

                    SetPropValue(writer, "cname", DRV["cname"].ToString());

                    SetPropValue(writer, "inum", TempString);

                    SetPropValue(writer, "idt", this.ValDate(DRV["idt"]));

                    SetPropValue(writer, "oinum", DRV["orginum"]);

                    SetPropValue(writer, "oidt", this.ValDate(DRV["orgidt"]));

                    // Without the "N" tag, the double is written as a JSON string from its
                    // ToString, not as a number.
                    SetPropValue(writer, "val", ConvertToNum(DRV["val"]));

                    SetPropValue(writer, "pos", DRV["pos"].ToString());

                    SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());
                }

                DataRow[] Invrow = DRV.Row.GetChildRows("Relb2bura");

                string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                // pos is passed empty, so LineItemDetail writes iamt whenever SupStateCode is
                // non-empty.
                this.LineItemDetail(writer, Invrow, "b2bura", "", ErrDesc, "", TempString, this.ValDate(DRV["idt"]), DRV["val"].ToString());

                writer.WriteEndObject();
            }

            writer.WriteEnd();

            writer.WriteEndObject();
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes amended notes grouped by cgstin: under cdnra with ctin for form 4, and under cdna
        /// with cgstin otherwise. One nt object is written per child row of Relcdna, repeating the
        /// note header each time, so a note with two children gives two entries and a note with
        /// none gives nothing.
        /// </summary>
        protected void CreateCDNA(JsonWriter writer)
        {
            DataTable tblB2BItems = new DataTable();
            if (data.Tables.Contains("Tblcdna"))
                tblB2BItems = data.Tables["Tblcdna"];

            if (DataA.Tables.Contains("Tblcdna"))
                tblB2BItems = DataA.Tables["Tblcdna"];


            if (tblB2BItems.Rows.Count <= 0)
                return;
            yesNoData.cdnra_cdnura = "Y";
            DataView UniqueDView = tblB2BItems.DefaultView;
            DataTable DueTable = UniqueDView.ToTable(true, new string[] { "cgstin" });


            if (formno == 4)
                writer.WritePropertyName("cdnra");
            else
                writer.WritePropertyName("cdna");

            writer.WriteStartArray();

            foreach (DataRow DT1 in DueTable.Rows)
            {
                if (string.IsNullOrEmpty(DT1["cgstin"].ToString()))
                    continue;

                writer.WriteStartObject();

                if (formno == 4)
                    SetPropValue(writer, "ctin", DT1["cgstin"].ToString().ToUpper());
                else
                    SetPropValue(writer, "cgstin", DT1["cgstin"].ToString());

                    UniqueDView.RowFilter = string.Format("cgstin = '{0}'", DT1["cgstin"]);

                writer.WritePropertyName("nt");
                writer.WriteStartArray();

                for (int iX = 0; iX < UniqueDView.Count; iX++)
                {
                    DataRowView DRV = UniqueDView[iX];
                    foreach (DataRow Drvalue in DRV.Row.GetChildRows("Relcdna"))
                    {
                        writer.WriteStartObject();


                        SetPropValue(writer, "ntty", DRV["ntty"].ToString());

                        SetPropValue(writer, "nt_num", DRV["nt_num"]);

                        SetPropValue(writer, "nt_dt", this.ValDate(DRV["nt_dt"]));

                        SetPropValue(writer, "ont_num", DRV["org_nt_num"]);

                        SetPropValue(writer, "ont_dt", this.ValDate(DRV["org_nt_dt"]));

                        if (formno != 4)
                            SetPropValue(writer, "rsn", DRV["rsn"].ToString());

                        SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());

                        // A missing invoice number or date is reported without document
                        // identifiers; the empty value is still passed on, and SetPropValue then
                        // drops it.
                        if (string.IsNullOrEmpty(DRV["inum"].ToString()))
                            InsertErrorEntry("Invoice Number Required ", "cdnra", "inum", DRV["inum"].ToString(), "S", "", "N", "", "", "", "", "");

                        this.SetPropValue(writer, "inum", DRV["inum"].ToString());

                        if(string.IsNullOrEmpty(DRV["idt"].ToString()))
                            InsertErrorEntry("Invoice Date Required ", "cdnra", "idt", DRV["idt"].ToString(), "S", "", "N", "", "", "", "", "");

                        this.SetPropValue(writer, "idt", GSTR.ValDate(DRV["idt"].ToString()));

                        SetPropValue(writer, "val", DRV["val"],"N");

                        // Form 4 wraps the child's amounts in a single itms entry with num 1, and
                        // the rate comes from irt alone.
                        if (formno == 4)
                        {
                            if (DRV["pos"].ToString().Equals(DRV["state_cd"].ToString()))
                                SetPropValue(writer, "sply_ty", "INTRA");
                            else
                                SetPropValue(writer, "sply_ty", "INTER");

                            writer.WritePropertyName("itms");
                            writer.WriteStartArray();
                            writer.WriteStartObject();

                            writer.WritePropertyName("itm_det");
                            writer.WriteStartObject();

                            this.SetPropValue(writer, "rt", ConvertToNum(Drvalue["irt"]), "N");
                            SetPropValue(writer, "txval", ConvertToNum(Drvalue[Drvalue.Table.Columns.Contains("txval") ? "txval" : "val"]), "N");
                            SetPropValue(writer, "iamt", ConvertToNum(Drvalue["iamt"]), "N");
                            SetPropValue(writer, "camt", ConvertToNum(Drvalue["camt"]), "N");
                            SetPropValue(writer, "samt", ConvertToNum(Drvalue["samt"]), "N");
                            SetPropValue(writer, "csamt", ConvertToNum(Drvalue["csamt"]), "N");

                            writer.WriteEndObject();

                            // num is written as the Int16 value 1 through the integer tag.
                            this.SetPropValue(writer, "num", Convert.ToInt16(1), "I");


                            writer.WriteEndObject();
                            writer.WriteEnd();
                        }
                        else if (formno == 2)
                        {

                            // Form 2 writes rates and amounts flat in the note, as text because no
                            // "N" tag is given, followed by an itc object.
                            SetPropValue(writer, "rchrg", DRV["rchrg"].ToString());

                            SetPropValue(writer, "irt", ConvertToNum(Drvalue["irt"]));

                            SetPropValue(writer, "iamt", ConvertToNum(Drvalue["iamt"]));

                            SetPropValue(writer, "crt", ConvertToNum(Drvalue["crt"]));

                            SetPropValue(writer, "camt", ConvertToNum(Drvalue["camt"]));

                            SetPropValue(writer, "srt", ConvertToNum(Drvalue["srt"]));

                            SetPropValue(writer, "samt", ConvertToNum(Drvalue["samt"]));

                            SetPropValue(writer, "csrt", ConvertToNum(Drvalue["csrt"]));

                            SetPropValue(writer, "csamt", ConvertToNum(Drvalue["csamt"]));

                            // The stored eligibility code (IP, IS, CP, NO) is sent lower-cased, as the other
                            // sections send it; an empty one still gives "no".
                            string thisElg = Drvalue["eligibilitytype"].ToString().Trim() == "" ? "no" : Drvalue["eligibilitytype"].ToString().Trim().ToLower();

                            SetPropValue(writer, "elg", thisElg);

                            writer.WritePropertyName("itc");
                            writer.WriteStartObject();

                            SetPropValue(writer, "tx_i", ConvertToNum(Drvalue["igstavbl"]));

                            SetPropValue(writer, "tx_s", ConvertToNum(Drvalue["sgstavbl"]));

                            SetPropValue(writer, "tx_c", ConvertToNum(Drvalue["cgstavbl"]));

                            SetPropValue(writer, "tx_cs", ConvertToNum(Drvalue["cessavbl"]));

                            // The tc_ fields come from the used columns, next to the tx_ fields
                            // taken from the avbl columns.
                            SetPropValue(writer, "tc_c", ConvertToNum(Drvalue["cgstused"]));

                            SetPropValue(writer, "tc_i", ConvertToNum(Drvalue["igstused"]));

                            SetPropValue(writer, "tc_s", ConvertToNum(Drvalue["sgstused"]));

                            SetPropValue(writer, "tc_cs", ConvertToNum(Drvalue["cessused"]));

                            writer.WriteEndObject();
                        }

                        writer.WriteEndObject();
                    }
                }
                writer.WriteEnd();

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes imp_ga from every row of Tblimp_ga with no grouping: the bill of entry taken from
        /// inum or reference, its date and value, a fixed port_code text, the original number and
        /// date, and the Relimp_ga items. Tblimp_ga must exist in data, and an empty table still
        /// writes an empty array.
        /// </summary>
        private void CreateImp_gA(JsonWriter writer)
        {
            DataView UniqueDView = data.Tables["Tblimp_ga"].DefaultView;

            writer.WritePropertyName("imp_ga");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];


                writer.WriteStartObject();

                TempString = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();

                SetPropValue(writer, "boe_num",TempString);

                SetPropValue(writer, "boe_dt", this.ValDate(DRV["idt"]));

                SetPropValue(writer, "boe_val", ConvertToNum(DRV["val"]));

                SetPropValue(writer, "port_code", "2A?");

                SetPropValue(writer, "oboe_num", DRV["orginum"]);

                SetPropValue(writer, "oboe_dt", this.ValDate(DRV["orgidt"]));

                DataRow[] Invrow = DRV.Row.GetChildRows("Relimp_ga");

                string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                this.LineItemDetail(writer, Invrow, "imp_ga", "", ErrDesc, "");

                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }

        /// <summary>
        /// Writes imp_sa from Tblimp_sa, preferring the DataA copy, and marks yesNoData.imp_sa. The
        /// fields follow CreateImp_gA, without the original bill of entry.
        /// </summary>
        protected void CreateImp_sA(JsonWriter writer)
        {
            DataTable tblB2BItems = new DataTable();
            
            if (data.Tables.Contains("Tblimp_sa"))
                tblB2BItems = data.Tables["Tblimp_sa"];

            if (DataA.Tables.Contains("Tblimp_sa"))
                tblB2BItems = DataA.Tables["Tblimp_sa"];


            if (tblB2BItems.Rows.Count <= 0)
                return;

            yesNoData.imp_sa = "Y";

            DataView UniqueDView = tblB2BItems.DefaultView;


            writer.WritePropertyName("imp_sa");
            writer.WriteStartArray();

            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];

                writer.WriteStartObject();


                TempString = DRV["inum"].ToString() != "" ? DRV["inum"].ToString() : DRV["reference"].ToString();

                SetPropValue(writer, "boe_num", TempString);

                SetPropValue(writer, "boe_dt", this.ValDate(DRV["idt"]));

                SetPropValue(writer, "boe_val", ConvertToNum(DRV["val"]));

                SetPropValue(writer, "port_code", "2A?");


                DataRow[] Invrow = DRV.Row.GetChildRows("Relimp_sa");

                string ErrDesc = " Invoice No: " + TempString + ", Date: " + this.ValDate(DRV["idt"]);
                this.LineItemDetail(writer, Invrow, "imp_sa", "", ErrDesc, "");

                writer.WriteEndObject();
            }

            writer.WriteEnd();
        }

        /// <summary>
        /// Writes itc_rcd with one object for each child row under Relitc_rcd of every Tblitc_rcd
        /// row. stin comes from the parent row; the document fields and the amount pairs come from
        /// the child. Values are written as raw text, with no date or number conversion.
        /// </summary>
        private void CreateItc_Rcd(JsonWriter writer)
        {
            DataView UniqueDView = data.Tables["Tblitc_rcd"].DefaultView;

            writer.WritePropertyName("itc_rcd");
            writer.WriteStartArray();


            for (int iX = 0; iX < UniqueDView.Count; iX++)
            {
                DataRowView DRV = UniqueDView[iX];

                foreach (DataRow Drvalue in DRV.Row.GetChildRows("Relitc_rcd"))
                {
                    writer.WriteStartObject();

                    SetPropValue(writer, "typ", Drvalue["doc_typ"]);
                    SetPropValue(writer, "stin", DRV["stin"]);
                    SetPropValue(writer, "inv_doc_num", Drvalue["inv_num"]);
                    SetPropValue(writer, "inv_doc_dt", Drvalue["inv_dt"]);
                    SetPropValue(writer, "o_ig", Drvalue["iamt"]);
                    SetPropValue(writer, "n_ig", Drvalue["itc_iamt"]);

                    SetPropValue(writer, "o_cg", Drvalue["camt"]);
                    SetPropValue(writer, "n_cg", Drvalue["itc_camt"]);

                    SetPropValue(writer, "o_sg", Drvalue["samt"]);
                    SetPropValue(writer, "n_sg", Drvalue["itc_samt"]);

                    SetPropValue(writer, "o_cs", Drvalue["cessamt"]);
                    SetPropValue(writer, "n_cs", Drvalue["itc_cessamt"]);

                    writer.WriteEndObject();
                }
            }
            writer.WriteEnd();
        }

        /// <summary>
        /// Writes atxi from Tblatxi, preferring the DataA copy, with one object per row holding
        /// counterparty, document and original-document fields, followed by the Rel_SwoiA items.
        /// </summary>
        protected void CreateTxiA(JsonWriter writer)
        {
            DataTable tblB2BItems = new DataTable();
            
            if (data.Tables.Contains("Tblatxi"))
                tblB2BItems = data.Tables["Tblatxi"];

            if (DataA.Tables.Contains("Tblatxi"))
                tblB2BItems = DataA.Tables["Tblatxi"];


            if (tblB2BItems.Rows.Count <= 0)
                return;

            DataView UniqueDView = tblB2BItems.DefaultView;

            writer.WritePropertyName("atxi");
            writer.WriteStartArray();

            foreach (DataRowView DT1 in UniqueDView)
            {


                writer.WriteStartObject();

                this.SetPropValue(writer, "cpty", DT1["ctin"]);

                // reg_type is REGD when the trimmed ctin is exactly 15 characters and UNREGD
                // otherwise, blank included; oreg_type applies the same rule to org_ctin.
                this.SetPropValue(writer, "reg_type", DT1["ctin"].ToString().Trim().Length == 15 ? "REGD" : "UNREGD");
                
                this.SetPropValue(writer, "state_cd", DT1["supst_cd"]);

                this.SetPropValue(writer, "dnum", DT1["doc_num"]);

                // The dates in this method are passed raw, not through ValDate.
                this.SetPropValue(writer, "dt", DT1["doc_dt"]);

                this.SetPropValue(writer, "oreg_type", DT1["org_ctin"].ToString().Trim().Length == 15 ? "REGD" : "UNREGD");

                this.SetPropValue(writer, "ocpty", DT1["org_ctin"]);

                this.SetPropValue(writer, "odnum", DT1["org_doc_num"]);

                this.SetPropValue(writer, "otdt", DT1["org_doc_dt"]);

                DataRow[] Invrow = DT1.Row.GetChildRows("Rel_SwoiA");

                string ErrDesc = " Invoice No: " + DT1["doc_num"].ToString() + ", Date: " + this.ValDate(DT1["doc_dt"]);
                this.LineItemDetail(writer, Invrow, "atxi", "", ErrDesc, "");

                writer.WriteEndObject();
            }
            writer.WriteEnd();
        }
    }
}
