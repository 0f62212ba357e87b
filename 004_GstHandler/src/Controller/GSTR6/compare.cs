/*
 * Handles GSTR6 requests. Load reads the period and form number into CtrlComman and then routes on
 * ActionType. The import path takes the stored JSON sections from the first row of CM_ReadJosn and
 * turns suppliers, invoices, notes, items and ISD documents into rows of the DataSet from
 * CM_del_old, then bulk-inserts four of its tables. GenerateJson goes the other way: it reads
 * header tables and their related item rows, builds and validates a SaveSchema.Root, and returns
 * either the validation messages or the compact JSON, which it also places in the session. The
 * fill methods read CtrlComman._period and _formNo, which Load sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;
using GstHandler.Repository;

#region GSTR6-Controller
#region compara_6_and_2a p_campare
namespace GstHandler.Controller.GSTR6
{
    /// <summary>
    /// Gets its data access (the CM_ methods, BulkInsert, GenerateData, GetISD, doConvert) from
    /// repGSTR6, and serves requests through the ICTRLHandler entry point Load.
    /// </summary>
    public class compare : repGSTR6, ICTRLHandler
    {
        #region ICTRL_Handler
        /// <summary>
        /// Sets the shared period and form number before any action runs, so every row written
        /// during the request carries them.
        /// </summary>
        public void Load()
        {
            // A missing or empty period becomes 0. Any other value must parse as an integer, or
            // Convert.ToInt32 throws before any action runs. For example, "12" becomes 12.
            CtrlComman._period = String.IsNullOrEmpty(Handler.HandlerCommon.nvc["period"]) ? 0 : Convert.ToInt32(Handler.HandlerCommon.nvc["period"].ToString());
            // Without a formno value, rows are stamped with form "6".
            CtrlComman._formNo = String.IsNullOrEmpty(Handler.HandlerCommon.nvc["formno"]) ? "6" : Handler.HandlerCommon.nvc["formno"].ToString();

            // The action name is lower-cased, so "ReadJson" and "READJSON" both reach the readjson
            // case.
            switch (Handler.HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "load":
                    loaddata();
                    break;
                case "readjson":
                    ReadJson();
                    break;
                case "delete":
                        // CM_del_json runs before CM_del_old. The DataSet that CM_del_old returns
                        // is not used here, while importJson uses the same call to get its target
                        // tables.
                        CM_del_json();
                        CM_del_old();
                    break;
              
                    
                // Any other action sets the Error status and the "Invalid Request" message, and
                // nothing else is done.
                default:
                    Handler.HandlerCommon.Resp.status = Handler.enstatus.Error;
                    Handler.HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            }


        }


        #endregion
        private void loaddata()
        {


        }

        #region ReadGstrJson
        /// <summary>
        /// Imports in "Single" mode, so the bulk approval step at the end of importJson is skipped.
        /// </summary>
        private void ReadJson()
        {
            importJson("Single");
        }

        /// <summary>
        /// Callproess only controls the last step. A value equal to "BULK", in any case, also runs
        /// CM_ApproveBulk after the rows are inserted.
        /// </summary>
        public void importJson(string Callproess)
        {

            GetSchema.Root IJData = new GetSchema.Root();
            // Only the first row of this table is read. Each of its named columns holds one JSON
            // document.
            DataTable dt = CM_ReadJosn();
            // Only NullValueHandling matters when deserializing: JSON nulls are ignored, so those
            // members keep the defaults of the new object. The Formatting setting has no effect on
            // reading.
            JsonSerializerSettings rjson = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                NullValueHandling = NullValueHandling.Ignore,

            };
            // If there is no row, nothing is inserted, no suppliers are created and nothing is
            // approved.
            if (dt.Rows.Count > 0)
            {
                // Each column is parsed as a whole Root, and only its matching section is kept. An
                // empty column, or a DBNull, whose ToString is empty, leaves that section null so
                // its fill loop below is skipped.
                if (!String.IsNullOrEmpty(dt.Rows[0]["B2B"].ToString()))
                {
                    IJData.b2b = (JsonConvert.DeserializeObject<GetSchema.Root>(dt.Rows[0]["B2B"].ToString(), rjson)).b2b;
                }
                if (!String.IsNullOrEmpty(dt.Rows[0]["B2BA"].ToString()))
                {
                    IJData.b2ba = (JsonConvert.DeserializeObject<GetSchema.Root>(dt.Rows[0]["B2BA"].ToString(), rjson)).b2ba;
                }
                if (!String.IsNullOrEmpty(dt.Rows[0]["CDNR"].ToString()))
                {
                    IJData.cdn = (JsonConvert.DeserializeObject<GetSchema.Root>(dt.Rows[0]["CDNR"].ToString(), rjson)).cdn;
                }
                if (!String.IsNullOrEmpty(dt.Rows[0]["CDNRA"].ToString()))
                {
                    IJData.cdna = (JsonConvert.DeserializeObject<GetSchema.Root>(dt.Rows[0]["CDNRA"].ToString(), rjson)).cdna;
                }
                if (!String.IsNullOrEmpty(dt.Rows[0]["Isd"].ToString()))
                {
                    IJData.isd = (JsonConvert.DeserializeObject<GetSchema.Root>(dt.Rows[0]["Isd"].ToString(), rjson)).isd;
                }
                // Supplies the target tables "b2b", "cdn", "Item" and "Isd". The fill methods
                // write into their columns by name, so each of those columns must exist there.
                DataSet dset = CM_del_old();
                // The Isd table that is bulk-inserted below carries no entrydate column. Remove
                // throws if the column is not in the table.
                dset.Tables["Isd"].Columns.Remove("entrydate");
                // The running invoice id links header rows to their item rows through invid. It
                // restarts at 0 for each section, so b2b and b2ba both number 1, 2, and so on.
                // Item rows are told apart by inv_type.
                int id = 0;
                if (IJData.b2b != null)
                {
                    foreach (var item in IJData.b2b)
                    {
                        // id is passed by ref, so the numbering continues across suppliers in one
                        // section. If supplier A has two invoices they get 1 and 2, and supplier
                        // B's first invoice gets 3.
                        FillObjInvoice(item, "b2b", ref dset, ref id);
                    }
                }
                if (IJData.b2ba != null)
                {
                    id = 0;
                    foreach (var item in IJData.b2ba)
                    {
                        // b2ba invoices go into the same "b2b" table as b2b ones, marked "b2ba" in
                        // invtype.
                        FillObjInvoice(item, "b2ba", ref dset, ref id);
                    }
                }
                if (IJData.cdn != null)
                {
                    id = 0;
                    foreach (var item in IJData.cdn)
                    {
                        // Credit and debit notes reuse the "cdn" table, and their items go into
                        // the shared "Item" table like invoice items.
                        FillObjNote(item, "cdn", ref dset, ref id);
                    }
                }
                if (IJData.cdna != null)
                {
                    id = 0;
                    foreach (var item in IJData.cdna)
                    {
                        FillObjNote(item, "cdna", ref dset, ref id);
                    }
                }
                if (IJData.isd != null)
                {
                    // ISD documents have no invid and no item rows. Each document becomes one row
                    // of its own in "Isd".
                    FillObjISD(IJData.isd, "isd", ref dset);
                }
                if (IJData.isda != null)
                {
                    FillObjISD(IJData.isda, "isda", ref dset);
                }

                // There is one insert per table. The amendment rows ride along in the b2b and cdn
                // tables. Each call runs even when its section was empty.
                BulkInsert(CtrlComman.conn, "tbl_gst_invoiceb2b_json", dset.Tables["b2b"]);
                BulkInsert(CtrlComman.conn, "tbl_gst_cdnr_json", dset.Tables["cdn"]);
                BulkInsert(CtrlComman.conn, "tbl_gst_GSTN_inv_Item", dset.Tables["Item"]);
                BulkInsert(CtrlComman.conn, "tbl_gst_Isd_get", dset.Tables["Isd"]);

                (new Repository.repMaster.Supplier()).CreateSupplierfromOnlineData();
                if (Callproess.ToUpper()=="BULK")
                {
                    CM_ApproveBulk();
                }
                
            }
        }

        /// <summary>
        /// Adds one "b2b" row for each invoice of a single supplier. Every row gets the supplier's
        /// ctin and cfs. The item rows are written first by FillObjInvoiceItem, using the same new
        /// id.
        /// </summary>
        private void FillObjInvoice(GetSchema.B2b obj, string type, ref DataSet ds, ref int id)
        {
            DateTime dtm;
            DataRow dr = null;

            decimal iamt, camt, samt, csamt;
            foreach (GetSchema.Inv inv in obj.inv)
            {
                // Clears the totals for each invoice, before FillObjInvoiceItem fills them again
                // from this invoice's items.
                csamt = samt = camt = iamt = 0;
                dr = ds.Tables["b2b"].NewRow();
                dr["codeno"] = Handler.HandlerCommon.codeno;
                dr["src"] = "G";
                dr["period"] = CtrlComman._period;
                dr["ctin"] = obj.ctin;
                dr["invtype"] = type;
                dr["cfs"] = obj.cfs;
                dr["flag"] = inv.flag;
                dr["updby"] = inv.updby;
                dr["chksum"] = inv.chksum;
                dr["oinum"] = doConvert(inv.oinum, typeof(string));
                // If the date does not parse, the column is left unset. A date that parses is
                // stored as text with a day, a culture-dependent month abbreviation and a
                // four-digit year.
                if (Handler.HandlerCommon.TryParseDateTime(inv.oidt, out dtm))
                    dr["oidt"] = dtm.ToString("dd-MMM-yyyy");
                dr["inum"] = inv.inum;
                if (Handler.HandlerCommon.TryParseDateTime(inv.idt, out dtm))
                    dr["idt"] = dtm.ToString("dd-MMM-yyyy");
                dr["val"] = Convert.ToDecimal(inv.val);
                // Takes the first two characters of the supplier GSTIN. For example, a ctin
                // starting "27" gives "27". An empty ctin gives null, and a null ctin would throw
                // here.
                dr["state_cd"] = obj.ctin.Length > 0 ? obj.ctin.Substring(0, 2) : null;
                dr["pos"] = inv.pos;
                // The id is increased before use, so the first invoice of a section is 1. The item
                // rows below receive this same value.
                dr["invid"] = ++id;
                // A missing reverse-charge flag is stored as "N". Notes keep their value as it is,
                // with no default.
                dr["rchrg"] = String.IsNullOrEmpty(inv.rchrg) ? "N" : inv.rchrg;
                dr["supp_type"] = "in";
                dr["lastflag"] = inv.flag;
                dr["formNo"] = CtrlComman._formNo;
                // The header amounts are the sums over this invoice's items, so they depend only
                // on the item lines and not on header fields.
                FillObjInvoiceItem(inv, ref ds, id, type, obj.ctin, out iamt, out camt, out samt, out csamt);
                dr["txval"] = iamt;
                dr["iamt"] = camt;
                dr["camt"] = samt;
                dr["samt"] = samt;
                dr["csamt"] = csamt;
                // Only invoice rows get the "Accept" action. Note rows leave ActionToFile unset.
                dr["ActionToFile"] = "Accept";
                // The header row is added after its item rows are already in the "Item" table.
                ds.Tables["b2b"].Rows.Add(dr);
            }
        }
        /// <summary>
        /// Works like FillObjInvoice, but for the notes in obj.nt. It also fills the note number,
        /// type and date and the original note number and date. It does not set the oinum, oidt or
        /// ActionToFile columns.
        /// </summary>
        private void FillObjNote(GetSchema.Cdn obj, string type, ref DataSet ds, ref int id)
        {
            DateTime dtm;
            DataRow dr = null;

            decimal iamt, camt, samt, csamt;
            foreach (GetSchema.Inv inv in obj.nt)
            {
                csamt = samt = camt = iamt = 0;
                dr = ds.Tables["cdn"].NewRow();
                dr["codeno"] = Handler.HandlerCommon.codeno;
                dr["src"] = "G";
                dr["period"] = CtrlComman._period;
                dr["ctin"] = obj.ctin;
                dr["invtype"] = type;
                dr["cfs"] = obj.cfs;
                dr["flag"] = inv.flag;
                dr["updby"] = inv.updby;
                dr["chksum"] = inv.chksum;
                dr["inum"] = inv.inum;
                if (Handler.HandlerCommon.TryParseDateTime(inv.idt, out dtm))
                    dr["idt"] = dtm.ToString("dd-MMM-yyyy");
                // Unlike the invoice path, val is assigned without Convert.ToDecimal, so the
                // column's own type conversion applies.
                dr["val"] = inv.val;
                dr["state_cd"] = obj.ctin.Length > 0 ? obj.ctin.Substring(0, 2) : null;
                dr["pos"] = inv.pos;
                dr["invid"] = ++id;
                dr["rchrg"] = inv.rchrg;
                dr["supp_type"] = "in";
                dr["lastflag"] = inv.flag;
                dr["formNo"] = CtrlComman._formNo;

                dr["nt_num"] = inv.nt_num;
                // The note date and the original note date follow the same rule as the invoice
                // date: if parsing fails, the column is left unset.
                if (Handler.HandlerCommon.TryParseDateTime(inv.nt_dt, out dtm))
                    dr["nt_dt"] = dtm.ToString("dd-MMM-yyyy");
                dr["ntty"] = inv.ntty;
                dr["ont_num"] = inv.ont_num;
                if (Handler.HandlerCommon.TryParseDateTime(inv.ont_dt, out dtm))
                    dr["ont_dt"] = dtm.ToString("dd-MMM-yyyy");
                FillObjInvoiceItem(inv, ref ds, id, type, obj.ctin, out iamt, out camt, out samt, out csamt);
                dr["txval"] = iamt;
                dr["iamt"] = camt;
                dr["camt"] = samt;
                dr["samt"] = samt;
                dr["csamt"] = csamt;

                ds.Tables["cdn"].Rows.Add(dr);
            }
        }
        /// <summary>
        /// The eligible list is processed before the ineligible one, and either may be null. The
        /// "elg" and "inelg" labels written here are the exact values that GenerateJson later
        /// filters itctype on.
        /// </summary>
        private void FillObjISD(GetSchema.Isd obj, string type, ref DataSet ds)
        {
            if (obj.elglst != null)
            {
                foreach (var itype in obj.elglst)
                {
                    FillObjtem(itype, "elg", ref ds);
                }
            }
            if (obj.inelglst != null)
            {
                foreach (var itype in obj.inelglst)
                {
                    FillObjtem(itype, "inelg", ref ds);
                }
            }
        }
        /// <summary>
        /// Writes one "Isd" row for each document in obj.doclst. The list's state code goes into
        /// both statecode and pos, and its cpty goes into gstin. Every row is marked source "G" and
        /// upload status "U".
        /// </summary>
        private void FillObjtem(GetSchema.Isdlst obj, string itctype, ref DataSet ds)
        {
            DateTime dtm;

            DataRow dr = null;
            foreach (var item in obj.doclst)
            {
                dr = ds.Tables["Isd"].NewRow();
                dr["codeno"] = Handler.HandlerCommon.codeno;
                dr["period"] = CtrlComman._period;
                dr["statecode"] = obj.statecd;
                dr["pos"] = obj.statecd;
                dr["itctype"] = itctype;
                dr["typ"] = obj.typ;
                dr["gstin"] = obj.cpty;
                dr["sources"] = "G";
                dr["upload_status"] = "U";
                // Any document type containing "cn", in any case, is treated as a credit note. For
                // example, "ISDCN" and "ISDCNUR" become "isdcn", and "ISD" and "ISDUR" become
                // "isd". A null isd_docty throws.
                if (item.isd_docty.ToLower().Contains("cn"))
                {
                    dr["doctype"] = "isdcn";
                    // The credit note number and date are filled only for credit notes. Plain ISD
                    // rows leave them unset.
                    dr["ntno"] = item.crdnum;
                    if (Handler.HandlerCommon.TryParseDateTime(item.crddt, out dtm))
                        dr["ntdt"] = dtm.ToString("dd-MMM-yyyy");
                }
                else
                {
                    dr["doctype"] = "isd";
                }
                dr["invno"] = item.docnum;
                if (Handler.HandlerCommon.TryParseDateTime(item.docdt, out dtm))
                    dr["invdt"] = dtm.ToString("dd-MMM-yyyy");
                // Each column name joins the credit's head with its split. For example, iamtc,
                // IGST credit split to CGST, goes into IGST_cgst.
                dr["IGST_igst"] = Convert.ToDecimal(item.iamti);
                dr["IGST_cgst"] = Convert.ToDecimal(item.iamtc);
                dr["IGST_sgst"] = Convert.ToDecimal(item.iamts);
                dr["CGST_igst"] = Convert.ToDecimal(item.camti);
                dr["CGST_cgst"] = Convert.ToDecimal(item.camtc);
                dr["SGST_igst"] = Convert.ToDecimal(item.samti);
                dr["SGST_sgst"] = Convert.ToDecimal(item.samts);
                dr["CESS_cess"] = Convert.ToDecimal(item.csamt);
                dr["chksum"] = item.chksum;
                ds.Tables["Isd"].Rows.Add(dr);

            }
        }
        /// <summary>
        /// Adds one "Item" row for each line of the invoice or note. Each row is keyed back to its
        /// header by invid, inv_type, inum and ctin. tx and csa sum over all lines, ia sums IGST
        /// lines only and ca sums the CGST of the other lines. For example, two lines with txval
        /// 100 and 200, where the first has iamt 18 and the second has camt 9, give tx 300, ia 18
        /// and ca 9.
        /// </summary>
        private void FillObjInvoiceItem(GetSchema.Inv obj, ref DataSet ds, int id, string type, string ctin, out decimal tx, out decimal ia, out decimal ca, out decimal csa)
        {
            DataRow dr = null;
            // The out values must be set before the loop, so an invoice with an empty itms list
            // returns all zeros.
            tx = ia = ca = csa = 0;

            foreach (var item in obj.itms)
            {
                dr = ds.Tables["Item"].NewRow();
                dr["codeno"] = Handler.HandlerCommon.codeno;
                dr["period"] = CtrlComman._period;
                dr["formNo"] = CtrlComman._formNo;
                dr["invid"] = id;
                dr["inv_type"] = type;
                dr["supp_type"] = "in";
                dr["inum"] = obj.inum;
                dr["ctin"] = ctin;
                dr["num"] = item.num;
                // The serial number copies the item number as given in the JSON.
                dr["srno"] = item.num;
                GetSchema.ItmDet item_det = item.itm_det;
                dr["txval"] = doConvert(item_det.txval, typeof(double));
                dr["csamt"] = Convert.ToDecimal(item_det.csamt); ;
                tx = tx + Convert.ToDecimal(item_det.txval);
                csa = csa + Convert.ToDecimal(item_det.csamt);

                // A line counts as IGST only when iamt is above zero. A zero or negative iamt goes
                // to the CGST/SGST branch, so a zero-rated line is stored as split even if it was
                // inter-state.
                if (item_det.iamt > 0)
                {
                    // An IGST line keeps the whole rate in irt. The split columns stay unset.
                    dr["irt"] = Convert.ToDecimal(item_det.rt);
                    dr["iamt"] = Convert.ToDecimal(item_det.iamt);
                    ia = ia + Convert.ToDecimal(item_det.iamt);
                }
                else
                {
                    // The rate is split exactly in half. A rate of 18 gives 9 on each
                    // side, and a rate of 5 gives 2.5.
                    dr["srt"] = Convert.ToDouble(item_det.rt) / 2;
                    dr["crt"] = Convert.ToDouble(item_det.rt) / 2;
                    // The CGST and SGST amounts are copied as given. Only camt is added to the ca
                    // total.
                    dr["camt"] = Convert.ToDecimal(item_det.camt);
                    dr["samt"] = Convert.ToDecimal(item_det.samt);
                    ca = ca + Convert.ToDecimal(item_det.camt);
                }
                ds.Tables["Item"].Rows.Add(dr);
            }
        }
        #endregion

        #region Generate Json
        /// <summary>
        /// GenerateData must return "TblB2B", "TblB2BA" and "Tblcdn" with the relations "RelB2B",
        /// "RelB2BA" and "RelCDN" to their item rows. GetISD supplies the ISD rows. Validation
        /// messages from every part are collected, and if there are any, no JSON payload is
        /// produced.
        /// </summary>
        public void GenerateJson()
        {
            List<string> errList = new List<string>();
            DataSet dset = GenerateData();
            DataTable dtISD = GetISD();
            SaveSchema.Root GJData = new SaveSchema.Root();
            DataTable dt = new DataTable();
            DataView dview = new DataView();
            DataRow drSup = GstHandler.Repository.repPartInfo.GetInfo(CtrlComman.conn);
            if (drSup != null)
            {
                GJData.gstin = drSup["gstin"].ToString();
            }
            else
            {
                // If no party record is found, the exception leaves the method before any table is
                // read, and the response is left as it was.
                throw new Exception("Party GSTIN Not Found.");
            }
            GJData.fp = CtrlComman.FinPeriod;
            if (dset.Tables["TblB2B"].Rows.Count > 0)
            {
                dview = dset.Tables["TblB2B"].DefaultView;
                GJData.b2b = new List<SaveSchema.B2b>();
                // Every header row becomes its own B2b entry with exactly one invoice, so two
                // invoices from the same ctin produce two entries with that same ctin.
                foreach (DataRowView drv in dview)
                {
                    SaveSchema.B2b b2b = new SaveSchema.B2b();
                    b2b.ctin = Convert.ToString(drv["ctin"]);
                    // Validator.Validate returns messages for the object passed in. The messages
                    // for the supplier, invoice and items of this row are gathered in members.
                    List<string> members = Validator.Validate(b2b);
                    SaveSchema.Inv inv = new SaveSchema.Inv();

                    // A "d" flag in any case is kept as it is, so "D" stays "D". An empty flag
                    // becomes "N". Any other value leaves inv.flag at its default.
                    string flag = Convert.ToString(drv["flag"]);
                    if (flag.ToLower() == "d") { inv.flag = flag; }
                    if (string.IsNullOrEmpty(flag)) { inv.flag = "N"; }
                    inv.chksum = Convert.ToString(drv["chksum"]);
                    inv.inum = Convert.ToString(drv["inum"]);
                    // Stored dates are turned back into dd-MM-yyyy text for the payload.
                    inv.idt = Handler.HandlerCommon.GetDateFormat(drv["idt"].ToString(), "dd-MM-yyyy");
                    // If TryParse fails, the value becomes 0, and the validator then sees that 0
                    // rather than an error.
                    decimal.TryParse(Convert.ToString(drv["val"]), out inv.val);
                    inv.pos = Convert.ToString(drv["pos"]);
                    members.AddRange(Validator.Validate(inv));

                    // Items are renumbered from 1 in the order of the child rows, whatever numbers
                    // were stored.
                    DataRow[] drIT = drv.Row.GetChildRows("RelB2B");
                    int num = 1;
                    foreach (DataRow itemdr in drIT)
                    {
                        SaveSchema.Itm itm = new SaveSchema.Itm();
                        itm.num = num;
                        SaveSchema.ItmDet itm_det = new SaveSchema.ItmDet();
                        // The item columns are named "rate" and "cessamt" here, not the names used
                        // by the "Item" table during import.
                        decimal.TryParse(Convert.ToString(itemdr["txval"]), out itm_det.txval);
                        decimal.TryParse(Convert.ToString(itemdr["rate"]), out itm_det.rt);
                        decimal.TryParse(Convert.ToString(itemdr["iamt"]), out itm_det.iamt);
                        decimal.TryParse(Convert.ToString(itemdr["camt"]), out itm_det.camt);
                        decimal.TryParse(Convert.ToString(itemdr["samt"]), out itm_det.samt);
                        decimal.TryParse(Convert.ToString(itemdr["cessamt"]), out itm_det.csamt);
                        itm.itm_det = itm_det;
                        members.AddRange(Validator.Validate(itm_det));
                        inv.itms.Add(itm);
                        num++;
                    }
                    b2b.inv.Add(inv);
                    GJData.b2b.Add(b2b);
                    // The messages are preceded by a line naming the invoice. For example, inum
                    // "A1" with invId 7 gives "For Invoice No. A1#7".
                    if (members.Count > 0)
                    {
                        errList.Add("For Invoice No. " + inv.inum + "#" + drv["invId"].ToString());
                        errList.AddRange(members);
                    }
                }
            }
            // Amended invoices follow the same steps as b2b. They also carry the original invoice
            // number and date from the orginum and orgidt columns.
            if (dset.Tables["TblB2BA"].Rows.Count > 0)
            {
                dview = dset.Tables["TblB2BA"].DefaultView;
                GJData.b2ba = new List<SaveSchema.B2ba>();
                foreach (DataRowView drv in dview)
                {
                    SaveSchema.B2ba b2ba = new SaveSchema.B2ba();
                    b2ba.ctin = Convert.ToString(drv["ctin"]);
                    List<string> members = Validator.Validate(b2ba);
                    SaveSchema.Inva inv = new SaveSchema.Inva();

                    string flag = Convert.ToString(drv["flag"]);
                    if (flag.ToLower() == "d") { inv.flag = flag; }
                    if (string.IsNullOrEmpty(flag)) { inv.flag = "N"; }
                    inv.chksum = Convert.ToString(drv["chksum"]);
                    inv.inum = Convert.ToString(drv["inum"]);
                    inv.idt = Handler.HandlerCommon.GetDateFormat(drv["idt"].ToString(), "dd-MM-yyyy");
                    decimal.TryParse(Convert.ToString(drv["val"]), out inv.val);
                    inv.pos = Convert.ToString(drv["pos"]);
                    inv.oinum = Convert.ToString(drv["orginum"]);
                    inv.oidt = Handler.HandlerCommon.GetDateFormat(drv["orgidt"].ToString(), "dd-MM-yyyy");
                    members.AddRange(Validator.Validate(inv));

                    DataRow[] drIT = drv.Row.GetChildRows("RelB2BA");
                    int num = 1;
                    foreach (DataRow itemdr in drIT)
                    {
                        SaveSchema.Itm itm = new SaveSchema.Itm();
                        itm.num = num;
                        SaveSchema.ItmDet itm_det = new SaveSchema.ItmDet();
                        decimal.TryParse(Convert.ToString(itemdr["txval"]), out itm_det.txval);
                        decimal.TryParse(Convert.ToString(itemdr["rate"]), out itm_det.rt);
                        decimal.TryParse(Convert.ToString(itemdr["iamt"]), out itm_det.iamt);
                        decimal.TryParse(Convert.ToString(itemdr["camt"]), out itm_det.camt);
                        decimal.TryParse(Convert.ToString(itemdr["samt"]), out itm_det.samt);
                        decimal.TryParse(Convert.ToString(itemdr["cessamt"]), out itm_det.csamt);
                        itm.itm_det = itm_det;
                        members.AddRange(Validator.Validate(itm_det));
                        inv.itms.Add(itm);
                        num++;
                    }
                    b2ba.inv.Add(inv);
                    GJData.b2ba.Add(b2ba);
                    if (members.Count > 0)
                    {
                        errList.Add("For Amend Invoice No. " + inv.inum + "#" + drv["invId"].ToString());
                        errList.AddRange(members);
                    }
                }
            }
            // Notes take the supplier from the "cgstin" column. Their items take the taxable value
            // from "val" and the cess from "csamt".
            if (dset.Tables["Tblcdn"].Rows.Count > 0)
            {
                dview = dset.Tables["Tblcdn"].DefaultView;
                GJData.cdn = new List<SaveSchema.Cdn>();
                foreach (DataRowView drv in dview)
                {
                    SaveSchema.Cdn cdn = new SaveSchema.Cdn();
                    cdn.ctin = Convert.ToString(drv["cgstin"]);
                    List<string> members = Validator.Validate(cdn);
                    SaveSchema.CdnInv cdninv = new SaveSchema.CdnInv();

                    string flag = Convert.ToString(drv["flag"]);
                    if (flag.ToLower() == "d") { cdninv.flag = flag; }
                    if (string.IsNullOrEmpty(flag)) { cdninv.flag = "N"; }
                    cdninv.chksum = Convert.ToString(drv["chksum"]);
                    cdninv.ntty = Convert.ToString(drv["ntty"]);
                    cdninv.nt_num = Convert.ToString(drv["nt_num"]);
                    cdninv.nt_dt = Handler.HandlerCommon.GetDateFormat(drv["nt_dt"].ToString(), "dd-MM-yyyy");
                    cdninv.pos = Convert.ToString(drv["pos"]);
                    decimal.TryParse(Convert.ToString(drv["val"]), out cdninv.val);
                    members.AddRange(Validator.Validate(cdninv));

                    DataRow[] drIT = drv.Row.GetChildRows("RelCDN");
                    int num = 1;
                    foreach (DataRow itemdr in drIT)
                    {
                        SaveSchema.Itm itm = new SaveSchema.Itm();
                        itm.num = num;
                        SaveSchema.ItmDet itm_det = new SaveSchema.ItmDet();
                        decimal.TryParse(Convert.ToString(itemdr["val"]), out itm_det.txval);
                        decimal.TryParse(Convert.ToString(itemdr["rate"]), out itm_det.rt);
                        decimal.TryParse(Convert.ToString(itemdr["iamt"]), out itm_det.iamt);
                        decimal.TryParse(Convert.ToString(itemdr["camt"]), out itm_det.camt);
                        decimal.TryParse(Convert.ToString(itemdr["samt"]), out itm_det.samt);
                        decimal.TryParse(Convert.ToString(itemdr["csamt"]), out itm_det.csamt);
                        itm.itm_det = itm_det;
                        members.AddRange(Validator.Validate(itm_det));
                        cdninv.itms.Add(itm);
                        num++;
                    }
                    cdn.nt.Add(cdninv);
                    GJData.cdn.Add(cdn);
                    if (members.Count > 0)
                    {
                        // The header line for a note uses its note number and its Noteid, for
                        // example "For Note No. N5#3".
                        errList.Add("For Note No. " + cdninv.nt_num + "#" + drv["Noteid"].ToString());
                        errList.AddRange(members);
                    }
                }
            }
            if (dtISD.Rows.Count > 0)
            {
                // The copy gives a separate view, so the RowFilter changes below do not touch
                // dtISD's own DefaultView.
                dview = dtISD.Copy().DefaultView;
                SaveSchema.Isd isd = new SaveSchema.Isd();
                // ToTable captures the filtered rows before the same view is filtered again for
                // the ineligible rows.
                dview.RowFilter = "itctype='elg'";
                DataTable chkelg = dview.ToTable();
                if (chkelg.Rows.Count > 0)
                {
                    isd.elglst = new List<SaveSchema.Isdlst>();
                    foreach (DataRow drv in chkelg.Rows)
                    {
                        SaveSchema.Isdlst Savelst = new SaveSchema.Isdlst();
                        Savelst.typ = Convert.ToString(drv["typ"]).ToUpper();
                        Savelst.statecd = Convert.ToString(drv["statecode"]);
                        Savelst.cpty = Convert.ToString(drv["gstin"]);
                        List<string> members = Validator.Validate(Savelst);
                        SaveSchema.Doclst lstdoc = new SaveSchema.Doclst();
                        lstdoc.chksum = Convert.ToString(drv["chksum"]);
                        // typ was upper-cased above, but GetDocType lower-cases both inputs, so
                        // the case does not affect the mapping. Passing false means no amendment
                        // suffix is added.
                        lstdoc.isd_docty = GetDocType(Savelst.typ, Convert.ToString(drv["doctype"]), false);
                        lstdoc.docnum = Convert.ToString(drv["invno"]);
                        lstdoc.docdt = Handler.HandlerCommon.GetDateFormat(drv["invdt"].ToString(), "dd-MM-yyyy");
                        lstdoc.crdnum = Convert.ToString(drv["ntno"]);
                        lstdoc.crddt = Handler.HandlerCommon.GetDateFormat(drv["ntdt"].ToString(), "dd-MM-yyyy");
                        // Every ISD document is sent with flag "N", whatever was stored.
                        lstdoc.flag = "N";

                        decimal.TryParse(Convert.ToString(drv["IGST_igst"]), out lstdoc.iamti);
                        decimal.TryParse(Convert.ToString(drv["IGST_sgst"]), out lstdoc.iamts);
                        decimal.TryParse(Convert.ToString(drv["IGST_cgst"]), out lstdoc.iamtc);

                        decimal.TryParse(Convert.ToString(drv["CGST_igst"]), out lstdoc.camti);
                        decimal.TryParse(Convert.ToString(drv["CGST_cgst"]), out lstdoc.camtc);
                        decimal.TryParse(Convert.ToString(drv["SGST_igst"]), out lstdoc.samti);
                        decimal.TryParse(Convert.ToString(drv["SGST_sgst"]), out lstdoc.samts);
                        decimal.TryParse(Convert.ToString(drv["CESS_cess"]), out lstdoc.csamt);
                        members.AddRange(Validator.Validate(lstdoc));
                        Savelst.doclst.Add(lstdoc);
                        isd.elglst.Add(Savelst);
                        if (members.Count > 0)
                        {
                            errList.Add("For ISD No. " + lstdoc.docnum + "#" + drv["sno"]?.ToString());
                            errList.AddRange(members);
                        }
                    }
                }
                // Changing the filter on the same view replaces the "elg" filter and does not add
                // to it.
                dview.RowFilter = "itctype='inelg'";
                DataTable chkinelg = dview.ToTable();
                if (chkinelg.Rows.Count > 0)
                {
                    isd.inelglst = new List<SaveSchema.Isdlst>();
                    foreach (DataRow drv in chkinelg.Rows)
                    {
                        SaveSchema.Isdlst Savelst = new SaveSchema.Isdlst();
                        Savelst.typ = Convert.ToString(drv["typ"]).ToUpper();
                        Savelst.statecd = Convert.ToString(drv["statecode"]);
                        Savelst.cpty = Convert.ToString(drv["gstin"]);
                        List<string> members = Validator.Validate(Savelst);
                        SaveSchema.Doclst lstdoc = new SaveSchema.Doclst();
                        lstdoc.chksum = Convert.ToString(drv["chksum"]);
                        lstdoc.isd_docty = GetDocType(Savelst.typ, Convert.ToString(drv["doctype"]), false);
                        lstdoc.docnum = Convert.ToString(drv["invno"]);
                        lstdoc.docdt = Handler.HandlerCommon.GetDateFormat(drv["invdt"].ToString(), "dd-MM-yyyy");
                        lstdoc.crdnum = Convert.ToString(drv["ntno"]);
                        lstdoc.crddt = Handler.HandlerCommon.GetDateFormat(drv["ntdt"].ToString(), "dd-MM-yyyy");
                        lstdoc.flag = "N";

                        decimal.TryParse(Convert.ToString(drv["IGST_igst"]), out lstdoc.iamti);
                        decimal.TryParse(Convert.ToString(drv["IGST_sgst"]), out lstdoc.iamts);
                        decimal.TryParse(Convert.ToString(drv["IGST_cgst"]), out lstdoc.iamtc);

                        decimal.TryParse(Convert.ToString(drv["CGST_igst"]), out lstdoc.camti);
                        decimal.TryParse(Convert.ToString(drv["CGST_cgst"]), out lstdoc.camtc);
                        decimal.TryParse(Convert.ToString(drv["SGST_igst"]), out lstdoc.samti);
                        decimal.TryParse(Convert.ToString(drv["SGST_sgst"]), out lstdoc.samts);
                        decimal.TryParse(Convert.ToString(drv["CESS_cess"]), out lstdoc.csamt);
                        members.AddRange(Validator.Validate(lstdoc));
                        Savelst.doclst.Add(lstdoc);
                        isd.inelglst.Add(Savelst);
                        if (members.Count > 0)
                        {
                            errList.Add("For ISD No. " + lstdoc.docnum + "#" + drv["sno"]?.ToString());
                            errList.AddRange(members);
                        }
                    }
                }
                // isd is set only when dtISD has rows. Either list stays null when its filter
                // finds nothing, and nulls are left out of the JSON.
                GJData.isd = isd;
            }
            // Compact output, with null members left out, is used both for the error list and for
            // the payload.
            JsonSerializerSettings rjson = new JsonSerializerSettings()
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Ignore,

            };
            // If there is even one message, only the error list is returned with the Validation
            // status, and the session is not updated.
            if (errList.Count > 0)
            {
                Handler.HandlerCommon.Resp.status = Handler.enstatus.Validation;
                Handler.HandlerCommon.Resp.data = (JsonConvert.SerializeObject(errList, rjson));
            }
            else
            {
                Handler.HandlerCommon.Resp.data = JsonConvert.SerializeObject(GJData, rjson);
                // For jsonhandle "1" or "5", the JSON is written to a temporary file and the
                // session holds that file's path. Otherwise the session holds the JSON text
                // itself.
                if (Handler.HandlerCommon.nvc["jsonhandle"].ToString() == "1" || Handler.HandlerCommon.nvc["jsonhandle"].ToString() == "5")
                {
                    // GetTempFileName creates an empty file. WriteAllText then overwrites it with
                    // the payload.
                    string path = System.IO.Path.GetTempFileName();
                    System.IO.File.WriteAllText(path, Handler.HandlerCommon.Resp.data);
                    System.Web.HttpContext.Current.Session["DocContent"] = path;
                }
                else
                {
                    System.Web.HttpContext.Current.Session["DocContent"] = Handler.HandlerCommon.Resp.data;
                }
            }
        }

        /// <summary>
        /// Maps typ "r" or "ur" together with doctype "isd" or "isdcn", in any case, to an ISD
        /// document code. For example, "UR" with "isdcn" gives "ISDCNUR", and with isamnd true it
        /// gives "ISDCNURA". Any other pair gives an empty string, which never gets the "A" suffix.
        /// A null argument throws.
        /// </summary>
        public string GetDocType(string typ, string doctype, bool isamnd)
        {
            string docType = "";
            typ = typ.ToLower();
            doctype = doctype.ToLower();
            if (typ == "r" && doctype == "isd")
            {
                docType = "ISD";
            }
            else if (typ == "r" && doctype == "isdcn")
            {
                docType = "ISDCN";
            }
            else if (typ == "ur" && doctype == "isd")
            {
                docType = "ISDUR";
            }
            else if (typ == "ur" && doctype == "isdcn")
            {
                docType = "ISDCNUR";
            }
            if (isamnd && !string.IsNullOrEmpty(docType))
            {
                docType += "A";
            }
            return docType; ;
        }


        #endregion
    }
}
#endregion compara_6_and_2a p_campare
#endregion GSTR6-Controller
