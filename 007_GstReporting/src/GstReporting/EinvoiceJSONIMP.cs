/*
 * Reads the e-invoice JSON files saved for one client and return period (sections b2b, exp, cdnur
 * and cdnr), turns each invoice or note into a header row and each of its items into an item row,
 * and writes them to SQL Server. The constructor must run inside a web request, because it reads
 * the session branch and looks up the client's GSTIN. importdata first finds the next free invoice
 * id as the highest id across four tables. It then numbers every document in order through all
 * four sections. insertMainDetails and insertItemDetails share the _einvstatus field, which is set
 * before each header is built, so a document and its items carry the same status. After a stored
 * procedure call, rows with status U are bulk-copied into both the plain and e-invoice list
 * tables, and rows marked CNL instead set matching stored records to status D.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Gst_XLimport;
using GSTExtLib;
using GSTRJson;
using EvraNia;
using EvraNia.CommFunctions;

namespace GstReporting
{
    /// <summary>
    /// Derives from ClsXLimport and uses its dcngst connection helper, _BranchId, _isNotAutoHSN and
    /// tblError members.
    /// </summary>
    public class EinvoiceJSONIMP : ClsXLimport
    {
        private string _CodeNo;
        private string _Year;
        private string _Period;
        private string _gstin;
        /// <summary>
        /// Never changed in this class; it is written into every row, passed to the stored
        /// procedure and used as a filter in the cancellation updates.
        /// </summary>
        private string _SupplyType = "out";
        /// <summary>
        /// Holds the status of the document being processed. It is set before each
        /// insertMainDetails call and read by both insert methods, so the item rows that follow a
        /// header take the same status until the next document replaces it.
        /// </summary>
        private string _einvstatus = "";

        /// <summary>
        /// One row per invoice or note. Its columns are added inside importdata, so importdata can
        /// run only once per instance; a second call would add columns whose names already exist,
        /// which DataColumnCollection rejects with an exception.
        /// </summary>
        private DataTable tblMain = new DataTable();
        /// <summary>
        /// One row per line item, linked to its header row through the shared invid value.
        /// </summary>
        private DataTable tblItem = new DataTable();

        /// <param name="codeno">suppcode or custcode</param>
        /// <param name="Period">Month no</param>
        /// <param name="Year">Accyear</param>
        public EinvoiceJSONIMP(string codeno, string Period, string Year)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;

            // The client lookup by code supplies the GSTIN; its first two characters later fill
            // pos and state_cd for any document that has no place of supply.
            Coffice con = new Coffice();
            DataRow drClient = con.GetClientDetailDro("Name", _CodeNo, 0);
            _gstin = drClient["GSTIN"].ToString();
            // The branch is taken from the session only when present; otherwise _BranchId keeps
            // its existing value. HttpContext.Current must be non-null here, so constructing this
            // class outside a request throws.
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
            _isNotAutoHSN = isNotAutoHSN(ClsXLimport.ExecutionSource.Software, _CodeNo, _Year);
        }
        /// <summary>
        /// gstretperiod is used only to build the file names,
        /// "&lt;section&gt;_&lt;gstretperiod&gt;.json", under the client's folder, while _Period
        /// chooses the tables. A missing file, or one without the expected opening text, simply
        /// skips that section.
        /// </summary>
        public DataTable importdata(string gstretperiod)
        {
            // Connection string for the financial year's database. It is used for the bulk copies
            // and the cancellation updates, while dcngst runs the id lookups and the stored
            // procedures.
            string connstrGST = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Convert.ToInt32(_Year));



            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            // With Ignore, JSON nulls are skipped during deserialization, so the property keeps
            // its default value. Indented formatting has no effect when reading.
            settings.NullValueHandling = NullValueHandling.Ignore;

            #region Varibales

            // Working values shared by all four sections. Each document loop resets them, so a
            // field absent from one document does not carry over into the next.
            string ctin = "";
            string inum = "";
            string idt = "";
            string val = "";
            string irn = "";
            string einvstatus = "";
            string irngendate = "";
            string inv_typ = "";
            string pos = "";
            string rchrg = "";
            string chksum = "";
            string autodftdt = "";
            string autodft = "";
            string exp_typ = "";
            string ntty = "";
            string txval = "0";

            // The first seven columns identify the owner, period and id, and tblItem has the same
            // seven. Columns the insert methods never set stay DBNull and reach the database as
            // NULL through the bulk copy mappings.
            tblMain.Columns.AddRange(new DataColumn[] { new DataColumn("codeno"), new DataColumn("FinYear"), new DataColumn("Period"),
                new DataColumn("supply_type"), new DataColumn("inv_src"),
                new DataColumn("invid"),new DataColumn("BranchId") });

            tblMain.Columns.AddRange(new DataColumn[] { new DataColumn("ctin"), new DataColumn("type"), new DataColumn("cname"), new DataColumn("inum"),
                new DataColumn("idt"), new DataColumn("entrydate"), new DataColumn("val"), new DataColumn("pos"), new DataColumn("state_cd"),
                new DataColumn("rchrg") });



            tblMain.Columns.AddRange(new DataColumn[] { new DataColumn("portcd"), new DataColumn("ex_tp"),
                new DataColumn("sbnum"), new DataColumn("sbdt"), new DataColumn("etin"), new DataColumn("rsn"), new DataColumn("guid"), 
                new DataColumn("VOUCHER_Id"), new DataColumn("VOUCHERTYPENAME_ORG"), 
                new DataColumn("PartyType"),new DataColumn("nature")});

            // isNotValid and inv_status drive the filters before the bulk copy. insertMainDetails
            // leaves isNotValid empty and sets inv_status to U or CNL.
            tblMain.Columns.AddRange(new DataColumn[] { new DataColumn("PreGST"), new DataColumn("DN_invDate"), new DataColumn("DN_invNo"),
                    new DataColumn("Error"), new DataColumn("isNotValid"),new DataColumn("inv_status")});

            // Same identifying columns as tblMain, so an item row can be tied to its header by
            // codeno, Period and invid.
            tblItem.Columns.AddRange(new DataColumn[] { new DataColumn("codeno"), new DataColumn("FinYear"), new DataColumn("Period"),
                new DataColumn("supply_type"), new DataColumn("inv_src"),
                new DataColumn("invid"),new DataColumn("BranchId") });

            tblItem.Columns.AddRange(new DataColumn[] { new DataColumn("inv_type"), new DataColumn("ty"),
                    new DataColumn("hsn_sc"), new DataColumn("unit"), new DataColumn("txval"),

                    new DataColumn("irt"), new DataColumn("iamt"),
                    new DataColumn("crt"), new DataColumn("camt"),
                    new DataColumn("srt"), new DataColumn("samt"),
                    new DataColumn("csrt"), new DataColumn("csamt") });
            tblItem.Columns.AddRange(new DataColumn[] { new DataColumn("desc"), new DataColumn("qty"), new DataColumn("voucherkey"),
                    new DataColumn("type"),new DataColumn("itemtype"), new DataColumn("eligibilitytype"), new DataColumn("VOUCHER_Id"),new DataColumn("VOUCHERTYPENAME_ORG")
                    ,new DataColumn("discount"),new DataColumn("igstavbl"),new DataColumn("cgstavbl"),new DataColumn("sgstavbl"),new DataColumn("cessavbl"),
                    new DataColumn("cessused"),new DataColumn("Error"), new DataColumn("isNotValid"),new DataColumn("inv_status")});


            // Receives each scalar query result as a string. An empty string is treated as "no
            // result" and leaves the related id unchanged.
            string impData = "";
            #endregion



            #region B2B

            string jsonstring = "";
            string nature_sel = "b2b";
            // The section name is part of the file name, for example "b2b_<gstretperiod>.json" in
            // the client's folder. jsonstring stays empty when the file does not exist.
            if (File.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json")))
            {
                jsonstring = File.ReadAllText(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json"));
            }
            // Only content containing the exact text "b2b":[{"inv" without spaces is accepted.
            // Indented JSON, a different key order or an empty b2b list blanks the string, and the
            // whole section is skipped.
            if (!jsonstring.Contains("\"b2b\":[{\"inv\""))
            {
                jsonstring = "";
            }

            #region insert invoice deatils
            // dcngst must be assigned before the id queries below. It is opened for this year's
            // database.
            dcngst = new dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            string cs = connstrGST;
            // Single quotes are doubled because the client code is placed directly inside quoted
            // literals in the id queries.
            string codeNoSql = (_CodeNo ?? "").Replace("'", "''");

            // vid counts documents from 1 within this call and becomes VOUCHER_Id. invid starts at
            // the highest existing id found below and is increased before each document.
            long vid = 0;
            long invid = 0;
            long invidDCN = 0;
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();

            string tblInvice;
            // The period is turned into a two-digit table suffix: "4" becomes 4, then "04", giving
            // tbl_gst_Invoice_04. A period that is not numeric makes Convert.ToInt16 throw.
            tblInvice = "tbl_gst_Invoice_" + Convert.ToInt16(_Period).ToString("00");
            // ISNULL returns 0 when the client has no rows, so the first imported invoice gets id
            // 1.
            impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM " + tblInvice + " where codeno='" + codeNoSql + "' ");
            if (impData != "")
            {
                // If the text does not parse, TryParse sets invid to 0, so numbering again starts
                // at 1.
                long.TryParse(impData, out invid);
                invid++;
                // Ids are kept to nine digits. When the next id would pass 999,999,999, the stored
                // procedure runs with purpose checkInvIdofInvoice, and the maximum is read again
                // afterwards.
                if (invid > 999999999)
                {
                    dcngst.ExecNonQry("usp_gst_SetAutoidof_SupRec", "@purpose~@codeno~@Period",
                                                                   "checkInvIdofInvoice", _CodeNo, _Period);
                    impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM " + tblInvice + " where codeno='" + codeNoSql + "' ");
                    if (impData != "")
                    {
                        long.TryParse(impData, out invid);
                        invid++;
                    }
                }
            }

            impData = "";
            // The note table is queried for this client across all periods (there is no period
            // filter), and the same nine-digit check is applied with purpose checkNoteIdofdcnote.
            impData = dcngst.ExecSclrQryText("SELECT ISNULL(MAX(noteid),0) FROM tbl_gst_InvoiceDCNote WHERE codeno='" + codeNoSql + "' ");
            if (impData != "")
            {
                long.TryParse(impData, out invidDCN);
                invidDCN++;
                if (invidDCN > 999999999)
                {
                    dcngst.ExecNonQry("usp_gst_SetAutoidof_SupRec", "@purpose~@codeno~@Period",
                                                                "checkNoteIdofdcnote", _CodeNo, _Period);
                    impData = "";
                    impData = dcngst.ExecSclrQryText("SELECT ISNULL(MAX(noteid),0) FROM tbl_gst_InvoiceDCNote WHERE codeno='" + codeNoSql + "' ");
                    if (impData != "")
                    {
                        long.TryParse(impData, out invidDCN);
                        invidDCN++;
                    }
                }
                //check inv tbl and dcn table max id
                if (invidDCN > invid)
                {
                    // Keeps the larger candidate so that new ids clear both tables. For example,
                    // an invoice maximum of 120 gives 121 and a note maximum of 150 gives 151, so
                    // invid becomes 151. Note that invid holds the next id here, while the loops
                    // add one more before use.
                    invid = invidDCN;
                }
            }

            // The invoice list table is checked in the same way, with purpose
            // checkinvIdofinoiceList for the overflow reset.
            impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM tbl_gst_listofinvoice where codeno='" + codeNoSql + "' ");
            if (impData != "")
            {
                long.TryParse(impData, out invidDCN);
                invidDCN++;
                if (invidDCN > 999999999)
                {
                    // check and reset null value
                    dcngst.ExecNonQry("usp_gst_SetAutoidof_SupRec", "@purpose~@codeno~@Period",
                                                                    "checkinvIdofinoiceList", _CodeNo, _Period);
                    impData = "";
                    impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM tbl_gst_listofinvoice where codeno='" + codeNoSql + "' ");
                    if (impData != "")
                    {
                        long.TryParse(impData, out invidDCN);
                        invidDCN++;
                    }
                }
                // A larger maximum in the list table replaces invid, so ids stay unique against
                // every table the bulk copy later writes to.
                if (invidDCN > invid)
                {
                    invid = invidDCN;
                }
            }

            impData = "";
            // The e-invoice list table is the fourth and last source for the starting id, with
            // purpose checkinvIdofeinoiceList.
            impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM tbl_gst_listofeinvoice WHERE codeno='" + codeNoSql + "' ");
            if (impData != "")
            {
                long.TryParse(impData, out invidDCN);
                invidDCN++;
                if (invidDCN > 999999999)
                {
                    // check and reset null value
                    dcngst.ExecNonQry("usp_gst_SetAutoidof_SupRec", "@purpose~@codeno~@Period",
                                                                    "checkinvIdofeinoiceList", _CodeNo, _Period);
                    impData = "";
                    impData = dcngst.ExecSclrQryText("select ISNULL(MAX(invId),0) FROM tbl_gst_listofeinvoice WHERE codeno='" + codeNoSql + "' ");
                    if (impData != "")
                    {
                        long.TryParse(impData, out invidDCN);
                        invidDCN++;
                    }
                }
                //check with eInv tbl
                if (invidDCN > invid)
                {
                    invid = invidDCN;
                }
            }
            #endregion

            if (jsonstring.Length > 0)
            {
                // Deserialized only after the text check above succeeds; malformed JSON that still
                // contains the marker text makes JsonConvert throw, and the whole import stops.
                Einvoice_B2B.Root rootB2B = JsonConvert.DeserializeObject<Einvoice_B2B.Root>(jsonstring, settings);
                if (rootB2B.b2b.Count > 0)
                {
                    // Each b2b entry groups the invoices of one counterparty, whose ctin is
                    // applied to every invoice in that group.
                    for (int b2b = 0; b2b < rootB2B.b2b.Count; b2b++)
                    {
                        ctin = "";
                        ctin = rootB2B.b2b[b2b].ctin;

                        for (int inv = 0; inv < rootB2B.b2b[b2b].inv.Count; inv++)
                        {
                            // Both counters increase before the rows are built. With a starting
                            // invid of 151, the first b2b invoice gets 152, and numbering
                            // continues without a break into exp, cdnur and cdnr.
                            vid++;
                            invid++;


                            string itm_det_rt = "";
                            string itm_det_camt = "";
                            string itm_det_iamt = "";
                            string itm_det_samt = "";
                            string itm_det_csamt = "";

                            inv_typ = "";
                            ntty = "";
                            exp_typ = "";
                            pos = "";
                            rchrg = "";
                            chksum = "";
                            val = "";
                            inum = "";
                            idt = "";
                            einvstatus = "";
                            txval = "";

                            idt = rootB2B.b2b[b2b].inv[inv].idt;
                            inum = rootB2B.b2b[b2b].inv[inv].inum;
                            // The amount is kept as text in current-culture format;
                            // insertMainDetails stores it unchanged.
                            val = rootB2B.b2b[b2b].inv[inv].val.ToString();
                            irn = rootB2B.b2b[b2b].inv[inv].irn;
                            einvstatus = rootB2B.b2b[b2b].inv[inv].einvstatus;
                            irngendate = rootB2B.b2b[b2b].inv[inv].irngendate;
                            inv_typ = rootB2B.b2b[b2b].inv[inv].inv_typ;
                            pos = rootB2B.b2b[b2b].inv[inv].pos;
                            rchrg = rootB2B.b2b[b2b].inv[inv].rchrg;
                            chksum = rootB2B.b2b[b2b].inv[inv].chksum;
                            autodftdt = rootB2B.b2b[b2b].inv[inv].autodftdt;
                            autodft = rootB2B.b2b[b2b].inv[inv].autodft;

                            // Must be assigned before insertMainDetails. It keeps this value
                            // through the item loop, so every item row gets the same U or CNL
                            // status as its header.
                            _einvstatus = einvstatus;
                            // For b2b, exp_typ and ntty are empty, so the header gets type Sales
                            // and an empty ex_tp.
                            insertMainDetails(ref tblMain, _SupplyType, vid, invid, nature_sel, ctin, idt,
                                inum, val, pos, rchrg, exp_typ, ntty);

                            #region Item Detaiks
                            // Each item becomes one tblItem row carrying the header's vid and
                            // invid. An invoice with no items produces a header row only.
                            for (int inv_itms = 0; inv_itms < rootB2B.b2b[b2b].inv[inv].itms.Count; inv_itms++)
                            {
                                txval = "0";
                                itm_det_rt = "0";

                                // Amounts and the rate are passed as text; insertItemDetails
                                // parses them again to work out the IGST, CGST and SGST split.
                                itm_det_iamt = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.iamt.ToString();
                                itm_det_camt = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.camt.ToString();
                                itm_det_samt = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.samt.ToString();
                                txval = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.txval.ToString();
                                itm_det_rt = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.rt.ToString();

                                itm_det_csamt = rootB2B.b2b[b2b].inv[inv].itms[inv_itms].itm_det.csamt.ToString();



                                insertItemDetails(ref tblItem, _SupplyType, vid, invid, nature_sel, ntty, itm_det_iamt, itm_det_camt, itm_det_samt,
                                    txval, itm_det_rt, itm_det_csamt);

                            }

                            #endregion
                        }
                    }
                }
            }

            #endregion

            #region EXP

            string expdata = "";
            // Exports reuse the same counters and tables, and take the next ids after the last b2b
            // document.
            nature_sel = "exp";

            if (File.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json")))
            {
                expdata = File.ReadAllText(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json"));
            }

            // Same exact-text check as b2b, here requiring "exp":[{"inv".
            if (!expdata.Contains("\"exp\":[{\"inv\""))
            {
                expdata = "";
            }
            if (expdata.Length > 0)
            {
                Einvoice_EXP.Root rootexp = JsonConvert.DeserializeObject<Einvoice_EXP.Root>(expdata, settings);
                if (rootexp.exp.Count > 0)
                {
                    for (int exp = 0; exp < rootexp.exp.Count; exp++)
                    {
                        // Export documents carry no counterparty GSTIN, so ctin stays empty in
                        // their headers.
                        ctin = "";

                        for (int inv = 0; inv < rootexp.exp[exp].inv.Count; inv++)
                        {
                            vid++;
                            invid++;


                            string itm_det_rt = "";
                            string itm_det_camt = "";
                            string itm_det_iamt = "";
                            string itm_det_samt = "";
                            string itm_det_csamt = "";
                            inv_typ = "";
                            ntty = "";
                            exp_typ = "";
                            pos = "";
                            rchrg = "";
                            chksum = "";

                            idt = rootexp.exp[exp].inv[inv].idt;
                            inum = rootexp.exp[exp].inv[inv].inum;
                            val = rootexp.exp[exp].inv[inv].val.ToString();
                            irn = rootexp.exp[exp].inv[inv].irn;
                            einvstatus = rootexp.exp[exp].inv[inv].einvstatus;
                            irngendate = rootexp.exp[exp].inv[inv].irngendate;
                            // The export type is taken from the group and applied to each invoice
                            // in it. insertMainDetails maps "EXPWP" to "01" and any other
                            // non-empty value to "02".
                            exp_typ = rootexp.exp[exp].exp_typ;
                            // A fixed place of supply of 99 is used, so pos and state_cd get 99
                            // rather than the client's own state code.
                            pos = "99";
                            chksum = rootexp.exp[exp].inv[inv].chksum;
                            autodftdt = rootexp.exp[exp].inv[inv].autodftdt;
                            autodft = rootexp.exp[exp].inv[inv].autodft;

                            _einvstatus = einvstatus;
                            insertMainDetails(ref tblMain, _SupplyType, vid, invid, nature_sel, ctin, idt,
                                inum, val, pos, rchrg, exp_typ, ntty);


                            #region Item Detaiks
                            for (int inv_itms = 0; inv_itms < rootexp.exp[exp].inv[inv].itms.Count; inv_itms++)
                            {
                                // Export items have no CGST or SGST fields, so those values stay
                                // "0". insertItemDetails then sees camt as 0 and, when iamt is
                                // above zero, treats the whole rate as IGST.
                                txval = "0";
                                itm_det_samt = "0";
                                itm_det_camt = "0";
                                itm_det_rt = "0";

                                // Export items are read directly from the item object, not from a
                                // nested itm_det as in the other sections.
                                itm_det_iamt = rootexp.exp[exp].inv[inv].itms[inv_itms].iamt.ToString();
                                txval = rootexp.exp[exp].inv[inv].itms[inv_itms].txval.ToString();
                                itm_det_rt = rootexp.exp[exp].inv[inv].itms[inv_itms].rt.ToString();
                                itm_det_csamt = rootexp.exp[exp].inv[inv].itms[inv_itms].csamt.ToString();



                                insertItemDetails(ref tblItem, _SupplyType, vid, invid, nature_sel, ntty, itm_det_iamt, itm_det_camt, itm_det_samt,
                                    txval, itm_det_rt, itm_det_csamt);

                            }

                            #endregion
                        }
                    }
                }
            }

            #endregion

            #region CDNUR
            jsonstring = "";
            // Unregistered credit and debit notes: each top-level entry is one note, with no
            // counterparty grouping.
            nature_sel = "cdnur";

            if (File.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json")))
            {
                jsonstring = File.ReadAllText(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json"));
            }
            // Accepted only when the first note object starts with the itms key, that is, the text
            // "cdnur":[{"itms".
            if (!jsonstring.Contains("\"cdnur\":[{\"itms\""))
            {
                jsonstring = "";
            }
            if (jsonstring.Length > 0)
            {
                Einvoice_CDNUR.Root rootCDNUR = JsonConvert.DeserializeObject<Einvoice_CDNUR.Root>(jsonstring, settings);
                if (rootCDNUR.cdnur.Count > 0)
                {
                    for (int cdnur = 0; cdnur < rootCDNUR.cdnur.Count; cdnur++)
                    {
                        // Each cdnur entry is one document, so the counters advance once per entry
                        // rather than once per nested invoice.
                        vid++;
                        invid++;
                        ctin = "";

                        string itm_det_rt = "";
                        string itm_det_camt = "";
                        string itm_det_iamt = "";
                        string itm_det_samt = "";
                        string itm_det_csamt = "";
                        inv_typ = "";
                        // pos is left empty for these notes, so insertMainDetails falls back to
                        // the client's state code from the GSTIN.
                        pos = "";
                        rchrg = "";
                        chksum = "";
                        val = "";
                        inum = "";
                        idt = "";
                        einvstatus = "";
                        txval = "";

                        idt = rootCDNUR.cdnur[cdnur].nt_dt;
                        inum = rootCDNUR.cdnur[cdnur].nt_num;
                        // A note type of "C" makes the rows Credit Note; any other value,
                        // including empty, makes them Debit Note.
                        ntty = rootCDNUR.cdnur[cdnur].ntty;
                        irn = rootCDNUR.cdnur[cdnur].irn;
                        einvstatus = rootCDNUR.cdnur[cdnur].einvstatus;
                        irngendate = rootCDNUR.cdnur[cdnur].irngendate;
                        // typ is placed in exp_typ, so a non-empty typ gives ex_tp "01" when it is
                        // "EXPWP" and "02" otherwise.
                        exp_typ = rootCDNUR.cdnur[cdnur].typ;
                        val = rootCDNUR.cdnur[cdnur].val.ToString();
                        chksum = rootCDNUR.cdnur[cdnur].chksum;
                        autodftdt = rootCDNUR.cdnur[cdnur].autodftdt;
                        autodft = rootCDNUR.cdnur[cdnur].autodft;

                        _einvstatus = einvstatus;
                        insertMainDetails(ref tblMain, _SupplyType, vid, invid, nature_sel, ctin, idt,
                            inum, val, pos, rchrg, exp_typ, ntty);

                        // Items of unregistered notes use the nested itm_det layout, like b2b.
                        for (int cdnur_itms = 0; cdnur_itms < rootCDNUR.cdnur[cdnur].itms.Count; cdnur_itms++)
                        {
                            txval = "0";
                            itm_det_rt = "0";

                            itm_det_iamt = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.iamt.ToString();
                            itm_det_camt = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.camt.ToString();
                            itm_det_samt = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.samt.ToString();
                            txval = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.txval.ToString();
                            itm_det_rt = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.rt.ToString();
                            itm_det_csamt = rootCDNUR.cdnur[cdnur].itms[cdnur_itms].itm_det.csamt.ToString();

                            insertItemDetails(ref tblItem, _SupplyType, vid, invid, nature_sel, ntty, itm_det_iamt, itm_det_camt, itm_det_samt,
                                    txval, itm_det_rt, itm_det_csamt);

                        }

                    }

                }
            }

            #endregion

            #region CDNR
            jsonstring = "";
            // Registered credit and debit notes, grouped by counterparty like b2b, with the notes
            // listed under nt.
            nature_sel = "cdnr";
            if (File.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json")))
            {
                jsonstring = File.ReadAllText(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik/EinvJsonFiles/" + _CodeNo + "/" + nature_sel + "_" + gstretperiod + ".json"));
            }
            // Requires the exact text "cdnr":[{"nt" for the section to be read.
            if (!jsonstring.Contains("\"cdnr\":[{\"nt\""))
            {
                jsonstring = "";
            }
            if (jsonstring.Length > 0)
            {
                Einvoice_CDNR.Root rootCDNR = JsonConvert.DeserializeObject<Einvoice_CDNR.Root>(jsonstring, settings);
                if (rootCDNR.cdnr.Count > 0)
                {
                    for (int cdnrbtop = 0; cdnrbtop < rootCDNR.cdnr.Count; cdnrbtop++)
                    {
                        ctin = "";
                        // The counterparty GSTIN of the group applies to every note under it.
                        ctin = rootCDNR.cdnr[cdnrbtop].ctin;

                        for (int cdnr = 0; cdnr < rootCDNR.cdnr[cdnrbtop].nt.Count; cdnr++)
                        {
                            // Each note gets the next ids, continuing on from whatever exp and
                            // cdnur used.
                            vid++;
                            invid++;

                            string itm_det_rt = "";
                            string itm_det_camt = "";
                            string itm_det_iamt = "";
                            string itm_det_samt = "";
                            string itm_det_csamt = "";
                            inv_typ = "";
                            ntty = "";
                            exp_typ = "";
                            pos = "";
                            rchrg = "";
                            chksum = "";


                            idt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].nt_dt;
                            inum = rootCDNR.cdnr[cdnrbtop].nt[cdnr].nt_num;
                            // As in cdnur, "C" gives Credit Note and anything else Debit Note, for
                            // both the header and its items.
                            ntty = rootCDNR.cdnr[cdnrbtop].nt[cdnr].ntty;
                            val = rootCDNR.cdnr[cdnrbtop].nt[cdnr].val.ToString();
                            irn = rootCDNR.cdnr[cdnrbtop].nt[cdnr].irn;
                            einvstatus = rootCDNR.cdnr[cdnrbtop].nt[cdnr].einvstatus;
                            irngendate = rootCDNR.cdnr[cdnrbtop].nt[cdnr].irngendate;
                            inv_typ = rootCDNR.cdnr[cdnrbtop].nt[cdnr].inv_typ;
                            pos = rootCDNR.cdnr[cdnrbtop].nt[cdnr].pos;
                            rchrg = rootCDNR.cdnr[cdnrbtop].nt[cdnr].rchrg;
                            chksum = rootCDNR.cdnr[cdnrbtop].nt[cdnr].chksum;
                            autodftdt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].autodftdt;
                            autodft = rootCDNR.cdnr[cdnrbtop].nt[cdnr].autodft;

                            _einvstatus = einvstatus;
                            insertMainDetails(ref tblMain, _SupplyType, vid, invid, nature_sel, ctin, idt,
                                inum, val, pos, rchrg, exp_typ, ntty);


                            #region Item Detaiks
                            // Each note item becomes one item row tied to the note's invid.
                            for (int cdnr_itms = 0; cdnr_itms < rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms.Count; cdnr_itms++)
                            {
                                txval = "0";
                                itm_det_rt = "0";

                                itm_det_iamt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.iamt.ToString();
                                itm_det_camt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.camt.ToString();
                                itm_det_samt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.samt.ToString();
                                txval = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.txval.ToString();
                                itm_det_rt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.rt.ToString();
                                itm_det_csamt = rootCDNR.cdnr[cdnrbtop].nt[cdnr].itms[cdnr_itms].itm_det.csamt.ToString();



                                insertItemDetails(ref tblItem, _SupplyType, vid, invid, nature_sel, ntty, itm_det_iamt, itm_det_camt, itm_det_samt,
                                    txval, itm_det_rt, itm_det_csamt);
                            }

                            #endregion
                        }
                    }
                }
            }

            #endregion

            #region BulkCopy
            // Runs before any rows are written, with action id 6, the client, year, period, supply
            // type, branch and caller "I". The inserts and updates below follow it.
            dcngst.ExecNonQry("Usp_Gst_XL_Import", "@action_id~@client_Id~@finyear~@period~@supplytype~@BranchId~@caller",
                "6", _CodeNo, _Year, _Period, _SupplyType, _BranchId, "I");

            DataTable dtMain_eb, dtItem_eb;
            dtMain_eb = new DataTable();

            //error
            DataView dv_main = tblMain.DefaultView;
            // The first filter drops rows flagged isNotValid = '1'. isnull turns an unset value
            // into '', so rows built here pass.
            dv_main.RowFilter = "isnull(isNotValid,'') not in ('1')";
            dtMain_eb = dv_main.ToTable();

            DataTable dtItem_xx = new DataTable();
            DataView dv_item_xx = tblItem.DefaultView;
            // Items are filtered on their own and not joined to header validity.
            dv_item_xx.RowFilter = "isnull(isNotValid,'') not in ('1')";
            dtItem_xx = dv_item_xx.ToTable();

            //new bulk copy
            dtItem_eb = new DataTable();

            DataView dv_invMain = dtMain_eb.DefaultView;
            // Only status U rows go to the bulk copy. CNL rows are left out here and handled by
            // the updates further down.
            dv_invMain.RowFilter = "isnull(inv_status,'') ='U'";
            dtMain_eb = dv_invMain.ToTable();

            DataView dv_invItem = dtItem_xx.DefaultView;
            dv_invItem.RowFilter = "isnull(inv_status,'') ='U'";
            dtItem_eb = dv_invItem.ToTable();



            // Headers are copied only when at least one valid U row exists.
            if (dtMain_eb.Rows.Count > 0)
            {
                System.Data.SqlClient.SqlBulkCopy myBulkCopy = null;

                try
                {
                    // Two passes write the same rows, first to tbl_gst_ListOfInvoice and then to
                    // tbl_gst_ListOfeInvoice, so both tables hold identical ids. Each pass uses
                    // its own bulk copy and connection, so an error in the second pass does not
                    // undo the first.
                    for (int j = 0; j <= 1; j++)
                    {
                        using (System.Data.SqlClient.SqlBulkCopy objbulk = myBulkCopy = new System.Data.SqlClient.SqlBulkCopy(cs))
                        {
                            // Columns are mapped by name. FinYear, Error, isNotValid and
                            // inv_status are not mapped and stay in memory only.
                            myBulkCopy.ColumnMappings.Add("codeno", "codeno");
                            myBulkCopy.ColumnMappings.Add("period", "period");
                            myBulkCopy.ColumnMappings.Add("invid", "invid");
                            myBulkCopy.ColumnMappings.Add("ctin", "ctin");
                            myBulkCopy.ColumnMappings.Add("inv_src", "inv_src");
                            myBulkCopy.ColumnMappings.Add("type", "type");
                            myBulkCopy.ColumnMappings.Add("cname", "cname");
                            myBulkCopy.ColumnMappings.Add("inum", "inum");
                            myBulkCopy.ColumnMappings.Add("idt", "idt");
                            myBulkCopy.ColumnMappings.Add("entrydate", "entrydate");
                            myBulkCopy.ColumnMappings.Add("val", "val");
                            myBulkCopy.ColumnMappings.Add("pos", "pos");
                            myBulkCopy.ColumnMappings.Add("state_cd", "state_cd");
                            myBulkCopy.ColumnMappings.Add("rchrg", "rchrg");
                            myBulkCopy.ColumnMappings.Add("ex_tp", "ex_tp");
                            myBulkCopy.ColumnMappings.Add("sbnum", "sbnum");
                            myBulkCopy.ColumnMappings.Add("sbdt", "sbdt");
                            myBulkCopy.ColumnMappings.Add("etin", "etin");
                            myBulkCopy.ColumnMappings.Add("rsn", "rsn");
                            myBulkCopy.ColumnMappings.Add("supply_type", "supply_type");
                            myBulkCopy.ColumnMappings.Add("guid", "guid");
                            myBulkCopy.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                            myBulkCopy.ColumnMappings.Add("VOUCHERTYPENAME_ORG", "VOUCHERTYPENAME_ORG");
                            myBulkCopy.ColumnMappings.Add("PartyType", "PartyType");
                            myBulkCopy.ColumnMappings.Add("portcd", "portcd");
                            myBulkCopy.ColumnMappings.Add("PreGST", "PreGST");
                            myBulkCopy.ColumnMappings.Add("DN_invDate", "DN_invDate");
                            myBulkCopy.ColumnMappings.Add("DN_invNo", "DN_invNo");
                            myBulkCopy.ColumnMappings.Add("BranchId", "BranchId");
                            myBulkCopy.ColumnMappings.Add("nature", "nature");
                            if (j == 0)
                                myBulkCopy.DestinationTableName = "tbl_gst_ListOfInvoice";
                            else
                                myBulkCopy.DestinationTableName = "tbl_gst_ListOfeInvoice";

                            // The timeout is in seconds, allowing up to 1000 seconds for each
                            // write.
                            myBulkCopy.BulkCopyTimeout = 1000;
                            myBulkCopy.WriteToServer(dtMain_eb);
                            myBulkCopy.Close();

                        }
                    }
                }
                catch (Exception ex)
                {
                    // For the "invalid column length" bulk copy error, a new exception is thrown
                    // with a message built by Import_comman.getBcpcolname from the error and the
                    // bulk copy object, and the original error is kept as the inner exception.
                    if (ex.Message.Contains("Received an invalid column length from the bcp client for colid"))
                    {
                        throw new Exception(new GSTRJson.Import_comman().getBcpcolname(ex, myBulkCopy), ex);
                    }
                    else
                    {
                        throw ex;
                    }
                }


            }

            // Items are copied whenever any valid U item exists, whether or not headers were
            // copied.
            if (dtItem_eb.Rows.Count > 0)
            {
                System.Data.SqlClient.SqlBulkCopy myBulkCopy = null; ;

                try
                {
                    // Same two-pass pattern: tbl_gst_ListOfInvoiceItem first, then
                    // tbl_gst_ListOfeInvoiceItem.
                    for (int j = 0; j <= 1; j++)
                    {
                        using (System.Data.SqlClient.SqlBulkCopy objbulk = myBulkCopy = new System.Data.SqlClient.SqlBulkCopy(cs))
                        {
                            // FinYear, inv_src, inv_type, Error, isNotValid and inv_status are not
                            // mapped, so the "B2" inv_type set on each item is never written.
                            myBulkCopy.ColumnMappings.Add("codeno", "codeno");
                            myBulkCopy.ColumnMappings.Add("period", "period");
                            myBulkCopy.ColumnMappings.Add("invid", "invid");
                            myBulkCopy.ColumnMappings.Add("ty", "ty");
                            myBulkCopy.ColumnMappings.Add("hsn_sc", "hsn_sc");
                            myBulkCopy.ColumnMappings.Add("unit", "unit");
                            myBulkCopy.ColumnMappings.Add("txval", "txval");

                            myBulkCopy.ColumnMappings.Add("irt", "irt");
                            myBulkCopy.ColumnMappings.Add("iamt", "iamt");
                            myBulkCopy.ColumnMappings.Add("crt", "crt");
                            myBulkCopy.ColumnMappings.Add("camt", "camt");
                            myBulkCopy.ColumnMappings.Add("srt", "srt");
                            myBulkCopy.ColumnMappings.Add("samt", "samt");
                            myBulkCopy.ColumnMappings.Add("csrt", "csrt");
                            myBulkCopy.ColumnMappings.Add("csamt", "csamt");

                            myBulkCopy.ColumnMappings.Add("desc", "desc");
                            myBulkCopy.ColumnMappings.Add("qty", "qty");
                            myBulkCopy.ColumnMappings.Add("voucherkey", "voucherkey");

                            myBulkCopy.ColumnMappings.Add("type", "type");
                            myBulkCopy.ColumnMappings.Add("itemtype", "itemtype");
                            myBulkCopy.ColumnMappings.Add("supply_type", "supply_type");
                            myBulkCopy.ColumnMappings.Add("eligibilitytype", "eligibilitytype");
                            myBulkCopy.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                            myBulkCopy.ColumnMappings.Add("VOUCHERTYPENAME_ORG", "VOUCHERTYPENAME_ORG");
                            myBulkCopy.ColumnMappings.Add("discount", "discount");
                            myBulkCopy.ColumnMappings.Add("igstavbl", "igstavbl");
                            myBulkCopy.ColumnMappings.Add("cgstavbl", "cgstavbl");
                            myBulkCopy.ColumnMappings.Add("sgstavbl", "sgstavbl");
                            myBulkCopy.ColumnMappings.Add("cessavbl", "cessavbl");
                            myBulkCopy.ColumnMappings.Add("cessused", "cessused");
                            myBulkCopy.ColumnMappings.Add("BranchId", "BranchId");
                            if (j == 0)
                                myBulkCopy.DestinationTableName = "tbl_gst_ListOfInvoiceItem";
                            else
                                myBulkCopy.DestinationTableName = "tbl_gst_ListOfeInvoiceItem";

                            myBulkCopy.BulkCopyTimeout = 1000;
                            myBulkCopy.WriteToServer(dtItem_eb);
                            myBulkCopy.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("Received an invalid column length from the bcp client for colid"))
                    {
                        throw new Exception(new GSTRJson.Import_comman().getBcpcolname(ex, myBulkCopy), ex);
                    }
                    else
                    {
                        throw ex;
                    }
                }


            }

            #region update status cancel from CDN
            dtMain_eb = new DataTable();

            DataView dv_upd_main = tblMain.DefaultView;
            // Cancelled rows are taken straight from tblMain, not from the isNotValid-filtered
            // copy. Setting RowFilter replaces the earlier filter on the same DefaultView.
            dv_upd_main.RowFilter = "isnull(inv_status,'') in ('CNL')";
            dtMain_eb = dv_upd_main.ToTable();

            DataTable dtitm = new DataTable();
            DataView dv_upd_item = tblItem.DefaultView;
            dv_upd_item.RowFilter = "isnull(inv_status,'') in ('CNL')";
            dtitm = dv_upd_item.ToTable();

            if (dtMain_eb.Rows.Count > 0)
            {
                string caseUpd;
                // One update statement runs for each cancelled header.
                for (int invInt = 0; invInt < dtMain_eb.Rows.Count; invInt++)
                {
                    #region udpate Inv Table
                    caseUpd = "";
                    // inv_typ is reused to hold the two-digit period: "4" becomes "04", so the
                    // statement targets tbl_gst_invoice_04.
                    inv_typ = _Period;
                    if (inv_typ.Length == 1)
                    {
                        inv_typ = "0" + inv_typ;
                    }

                    // Headers of type Sales update the period's invoice table. Credit and debit
                    // notes update the note table instead, where the period is a column filter.
                    if (dtMain_eb.Rows[invInt]["type"].ToString().ToLower().Trim() == "sales")
                    {
                        // A cancelled invoice is matched by client, number, imported source 'I' and
                        // supply type. Every stored row meeting those conditions is set to 'D'.
                        caseUpd = "update tbl_gst_invoice_" + inv_typ + " set inv_status='D' where inum=@inum and codeno=@codeno"
                            + " and inv_src='I' and  supply_type='" + _SupplyType + "'";
                    }
                    else
                    {
                        // Matches by note number, client, period, imported source 'I' and supply
                        // type, and sets nt_status to D on every matching note.
                        caseUpd = "update tbl_gst_InvoiceDCNote set nt_status='D' where nt_num=@inum and codeno=@codeno and period=@period"
                            + " and nt_src='I' and  supply_type='" + _SupplyType + "'";
                    }


                    // A fresh connection is opened and closed for each cancelled row. The number,
                    // client and period are passed as parameters, and @period is referenced only
                    // by the note statement.
                    using (System.Data.SqlClient.SqlConnection updConn = new System.Data.SqlClient.SqlConnection(cs))
                    using (System.Data.SqlClient.SqlCommand updCmd = new System.Data.SqlClient.SqlCommand(caseUpd, updConn))
                    {
                        updCmd.Parameters.AddWithValue("@inum", dtMain_eb.Rows[invInt]["inum"].ToString());
                        updCmd.Parameters.AddWithValue("@codeno", _CodeNo);
                        updCmd.Parameters.AddWithValue("@period", _Period);
                        updConn.Open();
                        updCmd.ExecuteNonQuery();
                    }

                    #endregion
                }
            }
            #endregion

            #endregion


            // tblError is returned; the rows built in this method reach the database through the
            // bulk copies and updates above, not through the return value.
            return tblError;

        }
        /// <summary>
        /// Adds one header row. sch is the section name (b2b, exp, cdnur or cdnr). It becomes the
        /// nature column and chooses between Sales and the note types.
        /// </summary>
        private void insertMainDetails(ref DataTable tblMain, string supplytype, long vid, long invid, string sch, string ctin, string idt, string inum, string val, string pos,
            string rchrg, string exp_typ, string ntty)
        {

            DataRow dr = tblMain.NewRow();
            dr["codeno"] = _CodeNo;
            dr["Period"] = _Period;
            dr["inv_src"] = "I";
            dr["supply_type"] = _SupplyType;
            dr["BranchId"] = _BranchId;
            dr["invid"] = invid.ToString();
            dr["VOUCHER_Id"] = vid.ToString();

            dr["ctin"] = ctin;
            dr["idt"] = idt;
            // Entry date is the server's local time, stored in the current culture's text format.
            dr["entrydate"] = DateTime.Now.ToString();
            dr["inum"] = inum;
            dr["val"] = val;

            // An empty place of supply falls back to the first two characters of the client GSTIN,
            // which are its state code. A GSTIN beginning "27" gives pos and state_cd "27".
            if (pos == "")
            {
                dr["pos"] = _gstin.Substring(0, 2);
                dr["state_cd"] = _gstin.Substring(0, 2);
            }
            else
            {
                dr["pos"] = pos;
                dr["state_cd"] = pos;
            }
            dr["rchrg"] = rchrg;

            // Non-empty export types become "01" for "EXPWP" and "02" for anything else; an empty
            // value stays empty.
            if (exp_typ != "")
            {
                if (exp_typ == "EXPWP")
                {
                    dr["ex_tp"] = "01"; // WPAY
                }
                else
                {
                    dr["ex_tp"] = "02"; // WOPAY
                }
            }
            else
            {
                dr["ex_tp"] = exp_typ;
            }

            // Only cdnr and cdnur, in any letter case, are notes. For them, ntty "C" gives Credit
            // Note and any other value Debit Note; every other section gives Sales.
            string type = "Sales";
            if ((sch.ToLower() == "cdnr") || (sch.ToLower() == "cdnur"))
            {
                if (ntty == "C")
                {
                    type = "Credit Note";
                }
                else
                {
                    type = "Debit Note";
                }
            }
            dr["VOUCHERTYPENAME_ORG"] = type;
            dr["type"] = type;
            dr["nature"] = sch;
            // Only "CNL" is kept as it is; every other status, including empty, becomes "U", which
            // marks the row for the bulk copy.
            if (_einvstatus == "CNL")
            {
                dr["inv_status"] = _einvstatus;
            }
            else
            {
                dr["inv_status"] = "U";
            }
            tblMain.Rows.Add(dr);
        }

        /// <summary>
        /// Adds one item row. It derives the per-tax rates from the single rate and from which tax
        /// amounts are non-zero.
        /// </summary>
        private void insertItemDetails(ref DataTable tblItem, string supplytype, long vid, long invid, string sch, string ntty, string iamt,
            string camt, string samt, string txval, string rt, string csamt)
        {
            DataRow dr = tblItem.NewRow();
            dr["codeno"] = _CodeNo;
            dr["Period"] = _Period;
            dr["supply_type"] = _SupplyType;
            dr["BranchId"] = _BranchId;
            dr["invid"] = invid.ToString();
            dr["VOUCHER_Id"] = vid.ToString();

            decimal Rate = 0, iamt_n = 0, camt_n = 0, samt_n = 0, csamt_n = 0, Irt = 0, Crt = 0, Srt = 0;

            // An amount that does not parse counts as 0 in the calculations below. The original
            // text is still stored in the row.
            decimal.TryParse(rt, out Rate);
            decimal.TryParse(iamt, out iamt_n);
            decimal.TryParse(camt, out camt_n);
            decimal.TryParse(samt, out samt_n);
            decimal.TryParse(csamt, out csamt_n);

            // A positive IGST amount means the whole rate is IGST. Otherwise a positive CGST
            // amount splits the rate equally: rt 18 with camt 9 gives crt 9 and srt 9. When both
            // amounts are zero, every rate stays 0 even if rt is non-zero.
            if (iamt_n > 0)
            {
                Irt = Rate;
                Crt = 0;
                Srt = 0;
            }
            else if (camt_n > 0)
            {
                Irt = 0;
                Crt = Rate / 2;
                Srt = Rate / 2;
            }

            // The amounts are stored exactly as received. Only the rates are the recomputed
            // values.
            dr["txval"] = txval;
            dr["iamt"] = iamt;
            dr["camt"] = camt;
            dr["samt"] = samt;
            dr["csamt"] = csamt;
            dr["irt"] = Irt.ToString();
            dr["crt"] = Crt.ToString();
            dr["srt"] = Srt.ToString();
            // The total of all four taxes decides the item type: any positive total is Taxable,
            // and all-zero or unparsable amounts give Nil Rated.
            if ((iamt_n + camt_n + samt_n + csamt_n) > 0)
            {
                dr["itemtype"] = "Taxable";
            }
            else
            {
                dr["itemtype"] = "Nil Rated";
            }

            // Same Sales, Credit Note or Debit Note rule as the header, so an item's type always
            // matches its document.
            string type = "Sales";
            if ((sch.ToLower() == "cdnr") || (sch.ToLower() == "cdnur"))
            {
                if (ntty == "C")
                {
                    type = "Credit Note";
                }
                else
                {
                    type = "Debit Note";
                }
            }
            dr["inv_type"] = "B2";
            dr["VOUCHERTYPENAME_ORG"] = type;
            dr["type"] = type;
            // The label is built from the sum of the split rates: IGST 18 gives "18% Rated Item".
            // A rate of 5 split into 2.5 and 2.5 gives "5.0% Rated Item", because decimal addition
            // keeps the scale of its operands. Zero rates give "0% Rated Item".
            dr["desc"] = (Irt + Crt + Srt).ToString() + "% Rated Item";
            // Same status rule as the header; it relies on _einvstatus still holding the value set
            // for the current document.
            if (_einvstatus == "CNL")
            {
                dr["inv_status"] = _einvstatus;
            }
            else
            {
                dr["inv_status"] = "U";
            }
            tblItem.Rows.Add(dr);

        }

    }
}
