/*
 * Imports a GSTR-1 return held as JSON in ContantJson into staging tables for one party and
 * period. First the JSON's GSTIN and period are checked against the current party, and
 * usp_gst_Gstr1json is called with Qrtyp Deletetempdatanew; its result supplies the state list and
 * the starting invoice id. Each section (b2b, b2cl, b2cs, nil, exp, cdn, cdnr, cdnur) is then
 * walked record by record. Failed checks are reported through inserterror or
 * inserterror_tallyaddon. Passing records become header rows in tblInv with item rows in
 * tblInvDet, linked by the running invId, and BulkInsertAnnual writes them: in batches during b2b
 * and once after the note sections. Advance sections at and txpd are bulk-copied to their own
 * tempdb tables, and a mismatch call runs last when tblError is empty outside the Tally add-on
 * path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using EvraNia.CommFunctions;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;

namespace GSTRJson.GSTR1Import
{
    public partial class Import : Import_comman
    {
        #region ANNUAL
        /// <summary>
        /// Runs the whole import in one call and relies on fields set before it: ContantJson,
        /// period, Year, GSTIN, codeno, baranchId, DBID, constr and CallFromTallyAddon. A missing
        /// or mismatched GSTIN or period is thrown as an exception before the database is touched.
        /// After that, validation problems are reported per record through the error helpers
        /// instead of being thrown.
        /// </summary>
        public void AnnualProcess()
        {
            string mime = string.Empty;
            // Receives the result of the reset call further down: its first table fills dicState,
            // and the first row of its second table seeds invId.
            DataSet ds = new DataSet();
            DataSet dsmst = new DataSet();

            // Maps numeric state code strings to state names from the first result table. The at
            // and txpd sections look names up here by indexer, so a code that is not a key throws
            // KeyNotFoundException there.
            Dictionary<string, string> dicState = new Dictionary<string, string>();
            // Holds the b2b invoice numbers already accepted, with the number as both key and
            // value. Only b2b consults it; every other section finds duplicates by querying tblInv
            // with Select.
            Dictionary<string, string> dicDuplInv = new Dictionary<string, string>();

            // Json.NET maps the text onto the gstr1jsonc model. Sections absent from the JSON stay
            // null, which is why each section below starts with a null check on its collection.
            GSTRJson.GSTR1Import.JSClass.gstr1jsonc obj_gstr1 = JsonConvert.DeserializeObject<GSTRJson.GSTR1Import.JSClass.gstr1jsonc>(ContantJson);

            // A null GSTIN becomes an empty string, so the single empty check below covers both
            // the absent and the blank case.
            string gstin = obj_gstr1.gstin == null ? "" : obj_gstr1.gstin;
            // fp is read as month followed by four-digit year. A five-character value is taken as
            // a one-digit month and padded: '72017' becomes '072017'. Values of any other length
            // pass through unchanged.
            string p = obj_gstr1.fp == null ? "" : obj_gstr1.fp.Length == 5 ? "0" + obj_gstr1.fp : obj_gstr1.fp;


            // Both checks throw before any database work, so a rejected JSON leaves earlier staged
            // data untouched.
            if (gstin == "")
            {
                throw new Exception("GSTIN in Json GSTR-1 required....!!!");
            }
            if (p == "")
            {
                throw new Exception("Period in Json GSTR-1 required....!!!");
            }
            // Characters 2 to 5 give the year and characters 0 to 1 the month: '072017' yields
            // year 2017 and period_1 '07'. A non-empty value shorter than six characters makes
            // Substring throw here.
            int year = Convert.ToInt32(p.Substring(2, 4));
            string period_1 = p.Substring(0, 2);

            // period_2 becomes the annPeriod stored on rows, the @period sent to the reset call
            // and the period given to the mismatch call. It stays '13' only on the annual path.
            string period_2 = "13";
            // Date given to synthesized documents (b2cs, nil, at and txpd rows). Both branches
            // below replace this default.
            string invdate = "01-04-2018";
            // The shared period field set to '13' selects the annual path. The JSON month is
            // ignored, the year comes from the Year field, and period itself is rewritten to '12'.
            // Later uses of period, such as the b2cs and nil document numbers, therefore carry
            // '12'.
            if (period == "13")
            {
                year = Year;
                period_1 = "13";
                period = "12";
                // For Year 2017 synthesized documents are dated 01-07-2017; for any other year
                // they are dated 1 April of Year, e.g. Year 2019 gives '01-04-2019'.
                if (Year == 2017)
                {
                    invdate = "01-07-2017";
                }
                else
                {
                    invdate = "01-04-" + Year.ToString();
                }

            }
            else
            {
                // Monthly path: the JSON month must equal the current period as strings, so '07'
                // against '7' is a mismatch and throws.
                if (period_1 != period)
                {
                    throw new Exception("Period in Json GSTR-1 (" + period_1 + ") not match with current period (" + period + ")");
                }
                // On the monthly path annPeriod takes the month while period_1 is forced to '13'.
                // On both paths every row's period column therefore reads '13'. invdate becomes
                // the first day of that month: period '07' with year 2018 gives '01-07-2018'.
                period_2 = period;
                period_1 = "13";
                invdate = "01-" + period + "-" + year.ToString();
            }
            // The two-character state prefix of the party GSTIN. It places nil rows in or out of
            // the party's own state and is handed to the mismatch call at the end.
            string partystate = gstin.Substring(0, 2);
            // This comparison ignores case, so a lower-case GSTIN in the JSON still matches the
            // party's GSTIN.
            if (gstin.ToUpper() != GSTIN.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-1 (" + gstin.ToString() + ") not match with current party GSTIN (" + GSTIN + ")");
            }

            // dicParam, strParm, strParm1's counter lpi and dcngst are shared fields; they are
            // rebuilt here for the reset call.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@Qrtyp", "Deletetempdatanew");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@period", period_2.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@callfor", "R1_annu");
            dicParam.Add("@supplytype", "out");
            dicParam.Add("@BranchId", baranchId.ToString());
            strParm = "";
            // Parameter names go into one '~'-joined string and values into a parallel array. Both
            // are filled in the same enumeration, so the n-th name pairs with strParm1[n]. After
            // the first two pairs strParm reads '@Qrtyp~@codeno'.
            string[] strParm1 = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> pair in dicParam)
            {
                if (strParm == "")
                {
                    strParm = pair.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + pair.Key.ToString();
                }
                strParm1[lpi] = pair.Value;
                lpi++;

            }
            // The connection is opened against DBID for the financial year in the Year field, not
            // the year parsed from the JSON.
            dcngst = new dataConnSQL(DBID, Convert.ToInt32(Year));
            // The result is expected to hold the state list in table 0 and, in table 1, a row with
            // invoiceId and invoice_AmdId.
            ds = dcngst.FillDataset("usp_gst_Gstr1json", strParm, strParm1);
            log("", "Old data deleted");
            #region Default set
            // Each state code must be unique in the first result table, because Dictionary.Add
            // throws on a repeated key.
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow s in ds.Tables[0].Rows)
                    {
                        dicState.Add(s["StateCodeNum"].ToString(), s["StateName"].ToString());
                    }
                }
            }
            #endregion

            #region B2b
            // Header table shared by every invoice and note section; nature tells the sections
            // apart. All columns are created as strings, so numbers assigned directly, such as val
            // in nil and note rows, are stored converted to strings.
            DataTable tblInv = new DataTable("b2b");
            tblInv.Columns.Add("codeno");
            tblInv.Columns.Add("period");
            tblInv.Columns.Add("annPeriod");
            tblInv.Columns.Add("invid");
            tblInv.Columns.Add("BranchId");
            tblInv.Columns.Add("ctin");
            tblInv.Columns.Add("cname");
            tblInv.Columns.Add("etin");
            tblInv.Columns.Add("inum");
            tblInv.Columns.Add("idt");
            tblInv.Columns.Add("val");
            tblInv.Columns.Add("pos");
            tblInv.Columns.Add("rchrg");
            tblInv.Columns.Add("state_cd");
            tblInv.Columns.Add("chksum");
            tblInv.Columns.Add("nature");
            tblInv.Columns.Add("type");
            tblInv.Columns.Add("supply_type");
            tblInv.Columns.Add("inv_src");
            tblInv.Columns.Add("trans");
            tblInv.Columns.Add("PreGST");
            tblInv.Columns.Add("sbnum");
            tblInv.Columns.Add("sbdt");
            tblInv.Columns.Add("ex_tp");
            tblInv.Columns.Add("PartyType");
            tblInv.Columns.Add("DN_invNo");
            tblInv.Columns.Add("DN_invDate");
            tblInv.Columns.Add("portcd");
            tblInv.Columns.Add("rsn");
            tblInv.Columns.Add("DN_OrgInvNature");

            // Item table linked to tblInv through invid; one header can own several detail rows,
            // and num carries the item number from the JSON or a fixed slot number for synthesized
            // rows.
            DataTable tblInvDet = new DataTable("b2bDet");
            tblInvDet.Columns.Add("codeno");
            tblInvDet.Columns.Add("period");
            tblInvDet.Columns.Add("annPeriod");
            tblInvDet.Columns.Add("invid");
            tblInvDet.Columns.Add("BranchId");
            tblInvDet.Columns.Add("num");
            tblInvDet.Columns.Add("txval");
            tblInvDet.Columns.Add("irt");
            tblInvDet.Columns.Add("iamt");
            tblInvDet.Columns.Add("crt");
            tblInvDet.Columns.Add("camt");
            tblInvDet.Columns.Add("srt");
            tblInvDet.Columns.Add("samt");
            tblInvDet.Columns.Add("qty");
            tblInvDet.Columns.Add("csrt");
            tblInvDet.Columns.Add("csamt");
            tblInvDet.Columns.Add("type");
            tblInvDet.Columns.Add("inv_type");
            tblInvDet.Columns.Add("itemtype");
            tblInvDet.Columns.Add("supply_type");
            tblInvDet.Columns.Add("hsn_sc");
            // Running id seeded from the procedure's last invoiceId. It is incremented before each
            // record in every section, including records later rejected or skipped, so accepted
            // ids can have gaps. The same counter continues into the RowIndex of at and txpd rows.
            // This line needs table 1 with at least one row, or it throws.
            long invId = Convert.ToInt64(ds.Tables[1].Rows[0]["invoiceId"].ToString());
            // Flush threshold used by the b2b section only; no other section writes in batches.
            int intMaxImport = 500;
            Int64 maxAmendent = Convert.ToInt64(ds.Tables[1].Rows[0]["invoice_AmdId"].ToString());
            string checkvalidatevaluess = "";

            // Counts b2b invoices seen since the last batched write, whether accepted, rejected or
            // skipped.
            int totalrow = 0;

            if (obj_gstr1.b2b != null)
            {
                log("", "B2b data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.B2b data1 in obj_gstr1.b2b)
                {
                    // Checked once per b2b party, before its invoices, so a write happens only at
                    // a party boundary and the count can pass 500. With parties of 300 and 250
                    // invoices, totalrow reaches 550 and the write runs when the third party
                    // starts.
                    if (totalrow > intMaxImport)
                    {
                        // Writes the b2b rows gathered so far through the same helper used after
                        // the note sections, then the count restarts from zero.
                        BulkInsertAnnual(constr, tblInv, tblInvDet);
                        totalrow = 0;
                    }

                    foreach (GSTRJson.GSTR1Import.JSClass.Inv data2 in data1.inv)
                    {
                        invId = invId + 1;
                        totalrow = totalrow + 1;


                        checkvalidatevaluess = "";
                        string actiontype = data2.updby == null ? "" : data2.updby.ToString();
                        string level = data2.flag == null ? "" : data2.flag.ToString();
                        // An invoice with updby 'R' is skipped without any error unless its flag
                        // is 'A'; both tests ignore case. A missing updby becomes an empty string,
                        // so such invoices are processed.
                        if (actiontype.ToUpper() != "R" || level.ToUpper() == "A")
                        {
                            // Each check appends a '<br/>'-prefixed message or an empty string.
                            // The text stays empty only when every check passes, and all failures
                            // of one invoice are reported together in one call.
                            checkvalidatevaluess = checkvalidatevaluess + validateGstin(data1.ctin);
                            // Compared with the GSTIN field and case-sensitively, unlike the
                            // header check above; the cdn and cdnr sections compare with the gstin
                            // read from the JSON instead.
                            checkvalidatevaluess = checkvalidatevaluess + (data1.ctin == GSTIN ? "Receiver GSTIN can't be same as Taxpayer GSTIN" : "");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.etin != null && data2.etin != "" ? (regetin.IsMatch(data2.etin) == true ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "");
                            // The number must be present, match reginum and be at most 16
                            // characters; a 17-character number that matches the pattern still
                            // fails on length.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.inum != null ? (reginum.IsMatch(data2.inum) == true ? data2.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!");
                            // The date is mandatory and must match regnonEmptydate; its format is
                            // left to that pattern.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.idt != null ? (regnonEmptydate.IsMatch(data2.idt) == true ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.pos != null ? (regpos.IsMatch(data2.pos) == true ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!");
                            // val must lie from 0 to 99,999,999,999.99 inclusive; a value above
                            // that range gets the same 'negative' message.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.val >= 0 && data2.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                            // Only numbers accepted earlier in b2b are in the dictionary, so a
                            // number repeated after a rejected first occurrence is not reported as
                            // a duplicate.
                            if (data2.inum != null && dicDuplInv.ContainsKey(data2.inum.ToString()))
                            {
                                checkvalidatevaluess = checkvalidatevaluess + "<br/> Duplicate invoice no (" + data2.inum + ") in b2b  .";
                            }
                            // With CallFromTallyAddon 'Y' the error goes to inserterror_tallyaddon
                            // with the section, message, party, number, date and record kind.
                            // Otherwise inserterror gets only the section, number and message.
                            if (checkvalidatevaluess != "")
                            {
                                if (CallFromTallyAddon == "Y")
                                {
                                    inserterror_tallyaddon("b2b", checkvalidatevaluess, data1.ctin, data2.inum, data2.idt, "invoice");
                                }
                                else
                                {
                                    inserterror("b2b", data2.inum, checkvalidatevaluess);
                                }
                            }
                            else
                            {
                                DataRow drInv = tblInv.NewRow();
                                // The number is registered before item rates are checked, so it
                                // counts for later duplicate checks even if this invoice is then
                                // rejected for an item rate.
                                dicDuplInv.Add(data2.inum.ToString(), data2.inum.ToString());
                                drInv["codeno"] = codeno;
                                drInv["period"] = period_1.ToString();
                                drInv["annPeriod"] = period_2.ToString();
                                drInv["invid"] = Convert.ToString(invId);
                                drInv["ctin"] = data1.ctin.ToString();
                                drInv["etin"] = data2.etin == null ? "" : data2.etin.ToString();
                                drInv["chksum"] = data2.chksum == null ? "" : data2.chksum.ToString();
                                drInv["inum"] = data2.inum.ToString();
                                drInv["idt"] = data2.idt.ToString();
                                drInv["val"] = data2.val.ToString();
                                drInv["pos"] = getgststateCode(data2.pos.ToString());
                                drInv["rchrg"] = data2.rchrg == null ? "N" : data2.rchrg.ToString();
                                // state_cd comes from the first two characters of the receiver
                                // GSTIN, and from pos only when ctin is null; both pass through
                                // getgststateCode like pos above.
                                drInv["state_cd"] = getgststateCode(data1.ctin == null ? data2.pos.ToString() : data1.ctin.Substring(0, 2));
                                // inv_typ 'R' maps to Regular, 'SEWP' and 'SEWOP' to SEZ, 'DE' to
                                // EOU, and anything else, including null, to an empty string.
                                drInv["PartyType"] = data2.inv_typ == null ? "" : (data2.inv_typ == "R" ? "Regular" : (data2.inv_typ == "SEWP" || data2.inv_typ == "SEWOP") ? "SEZ" : data2.inv_typ == "DE" ? "EOU" : "");
                                // ex_tp splits the SEZ case: '01' for SEWP and '02' for SEWOP,
                                // empty for every other type.
                                drInv["ex_tp"] = data2.inv_typ == null ? "" : (data2.inv_typ == "SEWP" ? "01" : data2.inv_typ == "SEWOP" ? "02" : "");
                                drInv["nature"] = "b2b";
                                drInv["type"] = "Sales";
                                drInv["supply_type"] = "out";
                                drInv["inv_src"] = "J";
                                foreach (GSTRJson.GSTR1Import.JSClass.Itm data3 in data2.itms)
                                {
                                    // The rate check appends to the same message as the header
                                    // checks. The first item with a rate outside 0 to 100 stops
                                    // the loop, and the invoice is then reported below.
                                    checkvalidatevaluess = checkvalidatevaluess + (data3.itm_det.rt >= 0 && data3.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                                    if (checkvalidatevaluess != "")
                                    {
                                        break;
                                    }
                                    DataRow drItem = tblInvDet.NewRow();
                                    drItem["codeno"] = codeno;
                                    drItem["period"] = period_1.ToString();
                                    drItem["annPeriod"] = period_2.ToString();
                                    drItem["invid"] = Convert.ToString(invId);
                                    drItem["num"] = data3.num.ToString();
                                    drItem["txval"] = data3.itm_det.txval.ToString();
                                    // A rate is recorded against a tax head only when that head
                                    // has a non-zero amount, and the rate is split evenly between
                                    // CGST and SGST. With rt 18, iamt 0, camt 90 and samt 90 the
                                    // row gets irt '0', crt '9' and srt '9'. With iamt 180 and no
                                    // CGST or SGST it gets irt '18' and both halves '0'.
                                    drItem["irt"] = data3.itm_det.iamt == 0 ? "0" : data3.itm_det.rt.ToString();
                                    drItem["iamt"] = data3.itm_det.iamt.ToString();
                                    drItem["crt"] = data3.itm_det.camt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                    drItem["camt"] = data3.itm_det.camt.ToString();
                                    drItem["srt"] = data3.itm_det.samt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                    drItem["samt"] = data3.itm_det.samt.ToString();
                                    // The JSON carries no quantity here, so each item row stores a
                                    // quantity of one.
                                    drItem["qty"] = "1";
                                    drItem["csamt"] = data3.itm_det.csamt.ToString();
                                    drItem["supply_type"] = "out";
                                    drItem["type"] = "Sales";
                                    drItem["inv_type"] = "B2";
                                    // A zero rate marks the item Nil Rated; any other rate marks
                                    // it Taxable.
                                    drItem["itemtype"] = data3.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                    tblInvDet.Rows.Add(drItem);
                                }
                                if (checkvalidatevaluess != "")
                                {
                                    if (CallFromTallyAddon == "Y")
                                    {
                                        inserterror_tallyaddon("b2b", checkvalidatevaluess, data1.ctin, data2.inum, data2.idt, "invoice");
                                    }
                                    else
                                    {
                                        inserterror("b2b", data2.inum, checkvalidatevaluess);
                                    }
                                }
                                else
                                {
                                    // The header joins tblInv only after all its items passed.
                                    // Later sections that query tblInv for duplicates or for the
                                    // b2b cross-check see only these accepted invoices.
                                    tblInv.Rows.Add(drInv);
                                }
                            }
                        }
                    }
                }
                log("", "B2b data copying process finished");
            }

            #endregion
            #region B2cl
            // Large B2C invoices grouped by place of supply. pos comes from the group, there is no
            // receiver GSTIN, no updby filter, and this section does not take part in the batched
            // writes.
            if (obj_gstr1.b2cl != null)
            {
                log("", "B2cl data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.B2cl data1 in obj_gstr1.b2cl)
                {
                    foreach (GSTRJson.GSTR1Import.JSClass.Inv2 data2 in data1.inv)
                    {

                        invId = invId + 1;


                        checkvalidatevaluess = "";
                        checkvalidatevaluess = checkvalidatevaluess + (data1.pos != null ? (regpos.IsMatch(data1.pos) == true ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.etin != null && data2.etin != "" ? (regetin.IsMatch(data2.etin) == true ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.inum != null ? (reginum.IsMatch(data2.inum) == true ? data2.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.idt != null ? (regnonEmptydate.IsMatch(data2.idt) == true ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.val >= 0 && data2.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                        // Duplicates are found by querying tblInv, so a number already accepted in
                        // b2b or earlier in b2cl counts whatever its nature. Rejected b2cl
                        // invoices are never added, so they do not block a later one with the same
                        // number.
                        if (tblInv.Select("inum='" + data2.inum + "'").Length > 0)
                        {
                            checkvalidatevaluess = checkvalidatevaluess + "<br/> Duplicate invoice no (" + data2.inum + ") in b2cl  .";
                        }
                        // The header row is built even when a check has already failed; in that
                        // case it is discarded below instead of being added.
                        DataRow drInv = tblInv.NewRow();
                        drInv["codeno"] = codeno;
                        drInv["period"] = period_1.ToString();
                        drInv["annPeriod"] = period_2.ToString();
                        drInv["invid"] = Convert.ToString(invId);
                        drInv["etin"] = data2.etin == null ? "" : data2.etin.ToString();
                        drInv["chksum"] = data2.chksum == null ? "" : data2.chksum.ToString();
                        drInv["inum"] = data2.inum == null ? "" : data2.inum.ToString();
                        drInv["idt"] = data2.idt == null ? "" : data2.idt.ToString();
                        drInv["val"] = data2.val.ToString();
                        drInv["pos"] = getgststateCode(data1.pos == null ? "" : data1.pos.ToString());
                        drInv["state_cd"] = getgststateCode(data1.pos == null ? "" : data1.pos.ToString());
                        drInv["PartyType"] = "Regular";
                        drInv["nature"] = "b2cl";
                        drInv["type"] = "Sales";
                        drInv["supply_type"] = "out";
                        drInv["inv_src"] = "J";
                        // Because the message is tested inside the loop, an invoice that already
                        // failed a header check leaves on its first item before any detail row is
                        // added.
                        foreach (GSTRJson.GSTR1Import.JSClass.Itm2 data3 in data2.itms)
                        {
                            checkvalidatevaluess = checkvalidatevaluess + (data3.itm_det.rt >= 0 && data3.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                            if (checkvalidatevaluess != "")
                            {
                                break;
                            }
                            DataRow drItem = tblInvDet.NewRow();
                            drItem["codeno"] = codeno;
                            drItem["period"] = period_1.ToString();
                            drItem["annPeriod"] = period_2.ToString();
                            drItem["invid"] = Convert.ToString(invId);
                            drItem["num"] = data3.num.ToString();
                            drItem["txval"] = data3.itm_det.txval.ToString();
                            // Only IGST is carried for b2cl items; the CGST and SGST rate and
                            // amount columns are left unset.
                            drItem["irt"] = data3.itm_det.iamt == 0 ? "0" : data3.itm_det.rt.ToString();
                            drItem["iamt"] = data3.itm_det.iamt.ToString();
                            drItem["qty"] = "1";
                            drItem["csamt"] = data3.itm_det.csamt.ToString();
                            drItem["supply_type"] = "out";
                            drItem["type"] = "Sales";
                            drItem["inv_type"] = "B2";
                            drItem["itemtype"] = data3.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                            tblInvDet.Rows.Add(drItem);
                        }
                        if (checkvalidatevaluess != "")
                        {
                            if (CallFromTallyAddon == "Y")
                            {
                                // No receiver GSTIN exists for b2cl, so the add-on call gets an
                                // empty party field.
                                inserterror_tallyaddon("b2cl", checkvalidatevaluess, "", data2.inum, data2.idt, "invoice");
                            }
                            else
                            {
                                inserterror("b2cl", data2.inum, checkvalidatevaluess);
                            }
                        }
                        else
                        {
                            tblInv.Rows.Add(drInv);
                        }

                    }
                }

                log("", "B2cl data copying process finished");
            }
            #endregion


            #region B2cs

            // Each b2cs entry is a summary for a place of supply and rate, not an invoice. A
            // passing entry becomes one synthetic header with one detail row.
            if (obj_gstr1.b2cs != null)
            {
                log("", "B2cs data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.B2cs data1 in obj_gstr1.b2cs)
                {
                    invId = invId + 1;

                    checkvalidatevaluess = "";
                    checkvalidatevaluess = checkvalidatevaluess + (data1.pos != null ? (regpos.IsMatch(data1.pos) == true ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!");
                    checkvalidatevaluess = checkvalidatevaluess + (data1.etin != null && data1.etin != "" ? (regetin.IsMatch(data1.etin) == true ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "");
                    // The rate is checked on the entry itself, since b2cs entries have no item
                    // list.
                    checkvalidatevaluess = checkvalidatevaluess + (data1.rt >= 0 && data1.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                    if (checkvalidatevaluess != "")
                    {
                        if (CallFromTallyAddon == "Y")
                        {
                            // Entries have no number or date, so the add-on call gets the pos
                            // appended to the message, and inserterror gets pos in the place of a
                            // document number.
                            inserterror_tallyaddon("b2cs", checkvalidatevaluess + " " + data1.pos, "", "", "", "invoice");
                        }
                        else
                        {
                            inserterror("b2cs", data1.pos, checkvalidatevaluess);
                        }
                    }
                    else
                    {
                        DataRow drInv = tblInv.NewRow();
                        drInv["codeno"] = codeno;
                        drInv["period"] = period_1.ToString();
                        drInv["annPeriod"] = period_2.ToString();
                        drInv["invid"] = Convert.ToString(invId);
                        drInv["cname"] = "Small Customer Bulk Entry";
                        drInv["etin"] = data1.etin == null ? "" : data1.etin.ToString();
                        drInv["chksum"] = data1.chksum == null ? "" : data1.chksum.ToString();
                        drInv["pos"] = getgststateCode(data1.pos == null ? "" : data1.pos.ToString());
                        drInv["state_cd"] = getgststateCode(data1.pos == null ? "" : data1.pos.ToString());
                        // The number is built from the id and the period field: invId 1001 on the
                        // annual path gives 'b2cs-1001/12'.
                        drInv["inum"] = "b2cs-" + invId.ToString() + "/" + period.ToString();
                        drInv["idt"] = invdate;
                        drInv["PartyType"] = "Regular";
                        drInv["nature"] = "b2cs";
                        drInv["type"] = "Sales";
                        // The document value adds the taxable value and the three tax amounts,
                        // leaving out cess. With txval 1000, iamt 0, camt 90 and samt 90 it is
                        // 1180.
                        drInv["val"] = (data1.txval + data1.iamt + data1.camt + data1.samt).ToString();
                        drInv["supply_type"] = "out";
                        drInv["inv_src"] = "J";
                        tblInv.Rows.Add(drInv);

                        DataRow drItem = tblInvDet.NewRow();
                        drItem["codeno"] = codeno;
                        drItem["period"] = period_1.ToString();
                        drItem["annPeriod"] = period_2.ToString();
                        drItem["invid"] = Convert.ToString(invId);
                        drItem["num"] = "1";
                        drItem["txval"] = data1.txval.ToString();
                        drItem["irt"] = data1.iamt == 0 ? "0" : data1.rt.ToString();
                        drItem["iamt"] = data1.iamt.ToString();
                        // Same split as b2b: rt 12 with camt and samt both non-zero gives crt and
                        // srt of '6'.
                        drItem["crt"] = data1.camt != 0 ? Convert.ToString(data1.rt / 2) : "0";
                        drItem["camt"] = data1.camt.ToString();
                        drItem["srt"] = data1.samt != 0 ? Convert.ToString(data1.rt / 2) : "0";
                        drItem["samt"] = data1.samt.ToString();
                        drItem["csamt"] = data1.csamt.ToString();
                        drItem["supply_type"] = "out";
                        drItem["type"] = "Sales";
                        drItem["inv_type"] = "B2";
                        drItem["itemtype"] = data1.rt == 0 ? "Nil Rated" : "Taxable";
                        tblInvDet.Rows.Add(drItem);
                    }
                }

                log("", "B2cs data copying process finished");
            }
            #endregion

            #region nil
            // The nil section holds totals per supply type, not invoices. Each non-zero amount
            // among nil_amt, expt_amt and ngsup_amt becomes its own synthetic header and detail
            // row, and an entry with all three zero is skipped. With nil_amt 500, expt_amt 0 and
            // ngsup_amt 200, two headers are made with consecutive invIds and detail num '1' and
            // '3'.
            if (obj_gstr1.nil != null)
            {
                log("", "nil data copying process started");

                foreach (GSTRJson.GSTR1Import.JSClass.Inv3 data1 in obj_gstr1.nil.inv)
                {
                    if (data1.nil_amt != 0 || data1.expt_amt != 0 || data1.ngsup_amt != 0)
                    {
                        if (data1.nil_amt != 0)
                        {
                            invId = invId + 1;
                            DataRow drInv = tblInv.NewRow();
                            drInv["codeno"] = codeno;
                            drInv["period"] = period_1.ToString();
                            drInv["annPeriod"] = period_2.ToString();
                            // All three kinds share the 'Exemp-' prefix and differ only by id,
                            // e.g. 'Exemp-1205/12' on the annual path.
                            drInv["inum"] = "Exemp-" + Convert.ToString(invId) + "/" + period.ToString();
                            drInv["val"] = data1.nil_amt;
                            drInv["idt"] = invdate;
                            // Intra-state supply types take the party's own state for both pos and
                            // state_cd.
                            if (data1.sply_ty == "INTRAB2B" || data1.sply_ty == "INTRAB2C")
                            {
                                drInv["pos"] = partystate.ToString();
                                drInv["state_cd"] = partystate.ToString();
                            }
                            else
                            {
                                // Every other supply type gets a state code different from
                                // partystate: '08' when the party's code is '07', otherwise '07'.
                                drInv["pos"] = partystate == "07" ? "08" : "07";
                                drInv["state_cd"] = partystate == "07" ? "08" : "07";
                            }


                            // Any supply type containing 'B2B' is Registered; the rest, the B2C
                            // types, are Unregistered.
                            if (data1.sply_ty.Contains("B2B"))
                            {
                                drInv["PartyType"] = "Registered";
                            }
                            else
                            {
                                drInv["PartyType"] = "Unregistered";
                            }

                            drInv["etin"] = "";
                            drInv["cname"] = "Non Taxable Bulk Entry";
                            drInv["nature"] = "nil";
                            drInv["type"] = "Sales";
                            drInv["supply_type"] = "out";
                            drInv["inv_src"] = "J";
                            drInv["invid"] = Convert.ToString(invId);
                            tblInv.Rows.Add(drInv);

                            DataRow drItem = tblInvDet.NewRow();
                            drItem["codeno"] = codeno;
                            drItem["period"] = period_1.ToString();
                            drItem["annPeriod"] = period_2.ToString();
                            drItem["invid"] = Convert.ToString(invId);
                            drItem["num"] = "1";
                            // Only the amount is stored on these detail rows; no rate or tax
                            // columns are set for nil amounts.
                            drItem["txval"] = data1.nil_amt.ToString();
                            drItem["supply_type"] = "out";
                            drItem["type"] = "Sales";
                            drItem["inv_type"] = "B2";
                            drItem["itemtype"] = "Nil Rated";
                            tblInvDet.Rows.Add(drItem);
                        }
                        if (data1.expt_amt != 0)
                        {
                            invId = invId + 1;
                            DataRow drInv = tblInv.NewRow();
                            drInv["codeno"] = codeno;
                            drInv["period"] = period_1.ToString();
                            drInv["annPeriod"] = period_2.ToString();
                            drInv["inum"] = "Exemp-" + Convert.ToString(invId) + "/" + period.ToString();
                            drInv["val"] = data1.expt_amt;
                            drInv["idt"] = invdate;
                            if (data1.sply_ty == "INTRAB2B" || data1.sply_ty == "INTRAB2C")
                            {
                                drInv["pos"] = partystate.ToString();
                                drInv["state_cd"] = partystate.ToString();
                            }
                            else
                            {
                                drInv["pos"] = partystate == "07" ? "08" : "07";
                                drInv["state_cd"] = partystate == "07" ? "08" : "07";
                            }


                            if (data1.sply_ty.Contains("B2B"))
                            {
                                drInv["PartyType"] = "Registered";
                            }
                            else
                            {
                                drInv["PartyType"] = "Unregistered";
                            }


                            drInv["etin"] = "";
                            drInv["cname"] = "Non Taxable Bulk Entry";
                            drInv["nature"] = "nil";
                            drInv["type"] = "Sales";
                            drInv["supply_type"] = "out";
                            drInv["inv_src"] = "J";
                            drInv["invid"] = Convert.ToString(invId);
                            tblInv.Rows.Add(drInv);

                            DataRow drItem = tblInvDet.NewRow();
                            drItem["codeno"] = codeno;
                            drItem["period"] = period_1.ToString();
                            drItem["annPeriod"] = period_2.ToString();
                            drItem["invid"] = Convert.ToString(invId);
                            // Slot '2' with itemtype Exempted marks the exempt amount, next to '1'
                            // for nil rated and '3' for non-GST rows.
                            drItem["num"] = "2";
                            drItem["txval"] = data1.expt_amt.ToString();
                            drItem["supply_type"] = "out";
                            drItem["type"] = "Sales";
                            drItem["inv_type"] = "B2";
                            drItem["itemtype"] = "Exempted";
                            tblInvDet.Rows.Add(drItem);
                        }
                        if (data1.ngsup_amt != 0)
                        {
                            invId = invId + 1;
                            DataRow drInv = tblInv.NewRow();
                            drInv["codeno"] = codeno;
                            drInv["period"] = period_1.ToString();
                            drInv["annPeriod"] = period_2.ToString();
                            drInv["inum"] = "Exemp-" + Convert.ToString(invId) + "/" + period.ToString();
                            drInv["val"] = data1.ngsup_amt;
                            drInv["idt"] = invdate;
                            if (data1.sply_ty == "INTRAB2B" || data1.sply_ty == "INTRAB2C")
                            {
                                drInv["pos"] = partystate.ToString();
                                drInv["state_cd"] = partystate.ToString();
                            }
                            else
                            {
                                drInv["pos"] = partystate == "07" ? "08" : "07";
                                drInv["state_cd"] = partystate == "07" ? "08" : "07";
                            }
                            if (data1.sply_ty.Contains("B2B"))
                            {
                                drInv["PartyType"] = "Registered";
                            }
                            else
                            {
                                drInv["PartyType"] = "Unregistered";
                            }
                            drInv["etin"] = "";
                            drInv["cname"] = "Non Taxable Bulk Entry";
                            drInv["nature"] = "nil";
                            drInv["type"] = "Sales";
                            drInv["supply_type"] = "out";
                            drInv["inv_src"] = "J";
                            drInv["invid"] = Convert.ToString(invId);
                            tblInv.Rows.Add(drInv);

                            DataRow drItem = tblInvDet.NewRow();
                            drItem["codeno"] = codeno;
                            drItem["period"] = period_1.ToString();
                            drItem["annPeriod"] = period_2.ToString();
                            drItem["invid"] = Convert.ToString(invId);
                            // Slot '3' with itemtype Non-Gst marks the non-GST amount of the same
                            // entry.
                            drItem["num"] = "3";
                            drItem["txval"] = data1.ngsup_amt.ToString();
                            drItem["supply_type"] = "out";
                            drItem["type"] = "Sales";
                            drItem["inv_type"] = "B2";
                            drItem["itemtype"] = "Non-Gst";
                            tblInvDet.Rows.Add(drItem);

                        }
                    }
                }
                log("", "nil data copying process finished");
            }
            #endregion
            #region exp
            // Export invoices grouped by export type; the group's exp_typ applies to each invoice
            // in it.
            if (obj_gstr1.exp != null)
            {
                log("", "exp data copying process started");

                foreach (GSTRJson.GSTR1Import.JSClass.Exp data1 in obj_gstr1.exp)
                {
                    // An exception anywhere in one export group ends that group's remaining
                    // invoices, and the error is recorded. The next group still runs.
                    try
                    {
                        foreach (GSTRJson.GSTR1Import.JSClass.Inv4 data2 in data1.inv)
                        {
                            invId = invId + 1;

                            checkvalidatevaluess = "";
                            // exp_typ is mandatory; a null and an empty value fail with the same
                            // message.
                            checkvalidatevaluess = checkvalidatevaluess + (data1.exp_typ != null ? (data1.exp_typ == "" ? "<br/>Export Type is mandatory ...!!!" : "") : "<br/>Export Type is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.inum != null ? (reginum.IsMatch(data2.inum) == true ? data2.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.idt != null ? (regnonEmptydate.IsMatch(data2.idt) == true ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!");
                            // Shipping bill number, date and port code are optional. When present,
                            // the number must match reginum and be at most 7 characters, the date
                            // must match regnonEmptydate and the port code regsbpcode.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.sbnum != null ? (reginum.IsMatch(data2.sbnum) == true ? data2.sbnum.Length < 8 ? "" : "<br/>Shipping Bill no. is Max 7 Charater....!!!" : "<br/>Shipping Bill no. pattern Invalid...!!!") : "");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.sbdt != null ? (regnonEmptydate.IsMatch(data2.sbdt) == true ? "" : "<br/>Shipping Bill Date is Invalid...!!!") : "");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.sbpcode != null ? (regsbpcode.IsMatch(data2.sbpcode) == true ? "" : "<br/>Port code pattern Invalid...!!!") : "");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.val >= 0 && data2.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                            // Same tblInv lookup as b2cl, so an export number already used by an
                            // accepted b2b or b2cl invoice is reported as a duplicate.
                            if (tblInv.Select("inum='" + data2.inum + "'").Length > 0)
                            {
                                checkvalidatevaluess = checkvalidatevaluess + "<br/> Duplicate invoice no (" + data2.inum + ") in exp  .";
                            }
                            DataRow drInv = tblInv.NewRow();
                            drInv["codeno"] = codeno;
                            drInv["period"] = period_1.ToString();
                            drInv["annPeriod"] = period_2.ToString();
                            drInv["invid"] = Convert.ToString(invId);
                            // Exports carry no receiver name, so one is made from the id, e.g.
                            // 'EXPORT-1310'.
                            drInv["cname"] = "EXPORT-" + Convert.ToString(invId);
                            // WPAY maps to '01' and WOPAY to '02'; any other export type leaves
                            // ex_tp empty.
                            drInv["ex_tp"] = data1.exp_typ == null ? "" : (data1.exp_typ == "WPAY" ? "01" : data1.exp_typ == "WOPAY" ? "02" : "");
                            drInv["chksum"] = data2.chksum == null ? "" : data2.chksum.ToString();
                            drInv["inum"] = data2.inum == null ? "" : data2.inum.ToString();
                            drInv["idt"] = data2.idt == null ? "" : data2.idt.ToString();
                            drInv["val"] = data2.val == 0 ? "0" : data2.val.ToString();
                            drInv["sbnum"] = data2.sbnum == null ? "" : data2.sbnum.ToString();
                            // Without a shipping bill date the column is left unset rather than
                            // given an empty string.
                            if (data2.sbdt != null)
                            {
                                drInv["sbdt"] = data2.sbdt.ToString();
                            }
                            // Every export row gets state code '99' for both pos and state_cd,
                            // whatever the JSON holds.
                            drInv["pos"] = "99";
                            drInv["state_cd"] = "99";
                            drInv["nature"] = "exp";
                            drInv["type"] = "Sales";
                            drInv["supply_type"] = "out";
                            drInv["inv_src"] = "J";
                            drInv["portcd"] = data2.sbpcode == null ? "" : data2.sbpcode.ToString();
                            // Export items carry rate and amounts directly on the item, with no
                            // itm_det level, and an HSN code instead of an item number.
                            foreach (GSTRJson.GSTR1Import.JSClass.Itm5 data3 in data2.itms)
                            {
                                checkvalidatevaluess = checkvalidatevaluess + (data3.rt >= 0 && data3.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                                if (checkvalidatevaluess != "")
                                {
                                    break;
                                }
                                DataRow drItem = tblInvDet.NewRow();
                                drItem["codeno"] = codeno;
                                drItem["period"] = period_1.ToString();
                                drItem["annPeriod"] = period_2.ToString();
                                drItem["invid"] = Convert.ToString(invId);
                                drItem["hsn_sc"] = data3.hsn_sc == null ? "" : data3.hsn_sc.ToString();
                                drItem["txval"] = data3.txval.ToString();
                                // With a zero IGST amount the rate is kept only for WOPAY exports.
                                // With rt 18 and iamt 0 a WOPAY item gets irt '18' and a WPAY item
                                // '0'; with a non-zero iamt either type gets '18'.
                                drItem["irt"] = data3.iamt == 0 ? data1.exp_typ != "WOPAY" ? "0" : data3.rt.ToString() : data3.rt.ToString();
                                drItem["iamt"] = data3.iamt.ToString();
                                drItem["csamt"] = data3.csamt.ToString();
                                drItem["supply_type"] = "out";
                                drItem["type"] = "Sales";
                                drItem["inv_type"] = "B2";
                                drItem["itemtype"] = data3.rt == 0 ? "Nil Rated" : "Taxable";
                                tblInvDet.Rows.Add(drItem);
                            }
                            if (checkvalidatevaluess != "")
                            {
                                if (CallFromTallyAddon == "Y")
                                {
                                    inserterror_tallyaddon("exp", checkvalidatevaluess, "", data2.inum, data2.idt, "invoice");
                                }
                                else
                                {
                                    inserterror("exp", data2.inum, checkvalidatevaluess);
                                }
                            }
                            else
                            {
                                tblInv.Rows.Add(drInv);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reached for any exception in the group, so the error carries the
                        // exception message and no invoice number.
                        if (CallFromTallyAddon == "Y")
                        {
                            inserterror_tallyaddon("exp", ex.Message, "", "", "", "invoice");
                        }
                        else
                        {
                            inserterror("exp", "", ex.Message);
                        }
                    }
                }
                log("", "exp data copying process finished");
            }
            #endregion
            #region cdn
            // Notes to registered recipients, grouped by receiver GSTIN. Each group runs inside
            // its own try, so an exception ends that group's remaining notes and is recorded, and
            // the next group still runs.
            if (obj_gstr1.cdn != null)
            {
                log("", "cdnr data copying process started");

                foreach (GSTRJson.GSTR1Import.JSClass.Cdn data1 in obj_gstr1.cdn)
                {
                    // As with exports, an exception in one cdn party skips that party's remaining
                    // notes, and the error is recorded.
                    try
                    {
                        foreach (GSTRJson.GSTR1Import.JSClass.Nt data2 in data1.nt)
                        {
                            invId = invId + 1;

                            checkvalidatevaluess = "";
                            checkvalidatevaluess = checkvalidatevaluess + validateGstin(data1.ctin);
                            // Compared with the gstin read from the JSON, case-sensitively.
                            checkvalidatevaluess = checkvalidatevaluess + (data1.ctin == gstin ? "<br/>Receiver GSTIN can''t be same as Taxpayer GSTIN" : "");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.nt_num != null ? (reginum.IsMatch(data2.nt_num) == true ? data2.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no. is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.nt_dt != null ? (regnonEmptydate.IsMatch(data2.nt_dt) == true ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!");
                            // Unlike cdnr, the original invoice number and date are mandatory here
                            // and checked like b2b invoice fields.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.inum != null ? (reginum.IsMatch(data2.inum) == true ? data2.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.idt != null ? (regnonEmptydate.IsMatch(data2.idt) == true ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.val >= 0 && data2.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            // The note type must be exactly 'C', 'D' or 'R'; lower-case letters
                            // fail.
                            checkvalidatevaluess = checkvalidatevaluess + (data2.ntty == "C" || data2.ntty == "D" || data2.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                            checkvalidatevaluess = checkvalidatevaluess + (data2.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                            // Only rows with nature 'cdnr' are searched. cdn, cdnr and cdnur all
                            // write that nature, so a note number repeated across these sections
                            // is caught, while a b2b invoice with the same number is not.
                            if (tblInv.Select("inum='" + data2.nt_num + "' and nature ='cdnr'").Length > 0)
                            {
                                checkvalidatevaluess = checkvalidatevaluess + "<br/> Duplicate Note no.(" + data2.nt_num + ") in cdn...!!!";
                            }

                            // Checks run in two stages: the basic ones above must all pass before
                            // the date order and the b2b cross-check are tried.
                            if (checkvalidatevaluess != "")
                            {
                                if (CallFromTallyAddon == "Y")
                                {
                                    inserterror_tallyaddon("cdn", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                                }
                                else
                                {
                                    inserterror("cdn", data2.nt_num, checkvalidatevaluess);
                                }
                            }
                            else
                            {
                                // A negative compairDate result for the note date against the
                                // original invoice date rejects the note.
                                checkvalidatevaluess = checkvalidatevaluess + (compairDate(data2.nt_dt, data2.idt) < 0 ? "<br/>Note Date not less then idt" : "");
                                // If tblInv already holds an invoice with the same number and date
                                // under a different party GSTIN, the note is rejected and the
                                // message names that other party, taken from the first matching
                                // row.
                                if (tblInv.Select("ctin<>'" + data1.ctin + "' and inum='" + data2.inum + "' and idt='" + data2.idt + "'").Length > 0)
                                {
                                    DataRow[] drExitB2b = tblInv.Select("ctin<>'" + data1.ctin + "' and inum='" + data2.inum + "' and idt='" + data2.idt + "'");
                                    checkvalidatevaluess = checkvalidatevaluess + "<br/>b2b and cdn invoice no (" + data2.inum + ") and Date (" + data2.idt + ") Same but ctin of b2b (" + (drExitB2b[0]["ctin"] == null ? "" : drExitB2b[0]["ctin"].ToString()) + ") and cdnr (" + data1.ctin + ") are  Different.";
                                }
                                if (checkvalidatevaluess != "")
                                {
                                    if (CallFromTallyAddon == "Y")
                                    {
                                        inserterror_tallyaddon("cdn", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                                    }
                                    else
                                    {
                                        // In the second stage the non-add-on error uses the
                                        // section label 'cdn GSTR1' instead of 'cdn'.
                                        inserterror("cdn GSTR1", data2.nt_num, checkvalidatevaluess);
                                    }
                                }
                                else
                                {
                                    DataRow drInv = tblInv.NewRow();
                                    drInv["codeno"] = codeno;
                                    drInv["period"] = period_1.ToString();
                                    drInv["invid"] = Convert.ToString(invId);
                                    drInv["ctin"] = data1.ctin == null ? "" : data1.ctin.ToString();
                                    drInv["etin"] = data2.etin == null ? "" : data2.etin.ToString();
                                    // state_cd is the raw two-character GSTIN prefix here, not
                                    // passed through getgststateCode as in b2b.
                                    drInv["state_cd"] = data1.ctin == null ? "" : data1.ctin.Substring(0, 2);
                                    drInv["chksum"] = data2.chksum == null ? "" : data2.chksum.ToString();
                                    drInv["PreGST"] = data2.p_gst == null ? "" : data2.p_gst.ToString();
                                    // The note's own number and date go in inum and idt; the
                                    // original invoice's number and date go in DN_invNo and
                                    // DN_invDate.
                                    drInv["inum"] = data2.nt_num == null ? "" : data2.nt_num.ToString();
                                    drInv["idt"] = data2.nt_dt == null ? "" : data2.nt_dt.ToString();
                                    drInv["DN_invNo"] = data2.inum == null ? "" : data2.inum.ToString();
                                    if (data2.idt != null)
                                    {
                                        drInv["DN_invDate"] = data2.idt == null ? "" : data2.idt.ToString();
                                    }
                                    drInv["rsn"] = data2.rsn == null ? "" : data2.rsn.ToString();
                                    drInv["val"] = data2.val;
                                    drInv["rchrg"] = data2.rchrg == null ? "N" : data2.rchrg.ToString();
                                    drInv["nature"] = "cdnr";
                                    // Only 'C' becomes Credit Note; 'D' and 'R' are both stored as
                                    // Debit Note, while inv_type on the items keeps the raw
                                    // letter.
                                    drInv["type"] = data2.ntty == "C" ? "Credit Note" : "Debit Note";
                                    drInv["supply_type"] = "out";
                                    drInv["inv_src"] = "J";
                                    foreach (GSTRJson.GSTR1Import.JSClass.Itm3 data3 in data2.itms)
                                    {
                                        checkvalidatevaluess = checkvalidatevaluess + (data3.itm_det.rt >= 0 && data3.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                                        if (checkvalidatevaluess != "")
                                        {
                                            break;
                                        }
                                        DataRow drItem = tblInvDet.NewRow();
                                        drItem["codeno"] = codeno;
                                        drItem["period"] = period_1.ToString();
                                        drItem["invid"] = Convert.ToString(invId);
                                        drItem["num"] = data3.num.ToString();
                                        drItem["txval"] = data3.itm_det.txval.ToString();
                                        drItem["irt"] = data3.itm_det.iamt == 0 ? "0" : data3.itm_det.rt.ToString();
                                        drItem["iamt"] = data3.itm_det.iamt.ToString();
                                        drItem["crt"] = data3.itm_det.camt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                        drItem["camt"] = data3.itm_det.camt.ToString();
                                        drItem["srt"] = data3.itm_det.samt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                        drItem["samt"] = data3.itm_det.samt.ToString();
                                        drItem["csamt"] = data3.itm_det.csamt.ToString();
                                        drItem["supply_type"] = "out";
                                        drItem["type"] = data2.ntty == "C" ? "Credit Note" : "Debit Note";
                                        drItem["inv_type"] = data2.ntty.ToString();
                                        drItem["itemtype"] = data3.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                        tblInvDet.Rows.Add(drItem);
                                    }
                                    if (checkvalidatevaluess != "")
                                    {
                                        if (CallFromTallyAddon == "Y")
                                        {
                                            inserterror_tallyaddon("cdn", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                                        }
                                        else
                                        {
                                            inserterror("cdn", data2.nt_num, checkvalidatevaluess);
                                        }
                                    }
                                    else
                                    {
                                        tblInv.Rows.Add(drInv);
                                    }
                                }

                            }
                        }
                    }

                    catch (Exception ex)
                    {
                        if (CallFromTallyAddon == "Y")
                        {
                            inserterror_tallyaddon("cdn", ex.Message, "", "", "", "note");
                        }
                        else
                        {
                            inserterror("cdn", "", ex.Message);
                        }
                    }

                }

                log("", "cdnr data copying process finished");
            }
            // Same flow as cdn without the original-invoice checks in the first stage. There is no
            // try here, so an exception in this section ends AnnualProcess.
            if (obj_gstr1.cdnr != null)
            {
                foreach (GSTRJson.GSTR1Import.JSClass.Cdnr data1 in obj_gstr1.cdnr)
                {
                    foreach (GSTRJson.GSTR1Import.JSClass.Nt data2 in data1.nt)
                    {
                        invId = invId + 1;

                        checkvalidatevaluess = "";
                        checkvalidatevaluess = checkvalidatevaluess + validateGstin(data1.ctin);
                        checkvalidatevaluess = checkvalidatevaluess + (data1.ctin == gstin ? "<br/>Receiver GSTIN can''t be same as Taxpayer GSTIN" : "");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.nt_num != null ? (reginum.IsMatch(data2.nt_num) == true ? data2.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no. is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.nt_dt != null ? (regnonEmptydate.IsMatch(data2.nt_dt) == true ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.val >= 0 && data2.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.ntty == "C" || data2.ntty == "D" || data2.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data2.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                        // Searches rows already written by cdn and earlier cdnr notes, since both
                        // use nature 'cdnr'.
                        if (tblInv.Select("inum='" + data2.nt_num + "' and nature ='cdnr'").Length > 0)
                        {
                            checkvalidatevaluess = checkvalidatevaluess + "<br/> Duplicate Note no.(" + data2.nt_num + ") in cdnr...!!!";
                        }

                        if (checkvalidatevaluess != "")
                        {
                            if (CallFromTallyAddon == "Y")
                            {
                                inserterror_tallyaddon("cdnr", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                            }
                            else
                            {
                                inserterror("cdnr", data2.nt_num, checkvalidatevaluess);
                            }
                        }
                        else
                        {
                            checkvalidatevaluess = checkvalidatevaluess + (compairDate(data2.nt_dt, data2.idt) < 0 ? "<br/>Note Date not less then idt" : "");
                            // Same cross-check as in cdn: the original invoice must not appear in
                            // tblInv under another party GSTIN with the same number and date.
                            if (tblInv.Select("ctin<>'" + data1.ctin + "' and inum='" + data2.inum + "' and idt='" + data2.idt + "'").Length > 0)
                            {
                                DataRow[] drExitB2b = tblInv.Select("ctin<>'" + data1.ctin + "' and inum='" + data2.inum + "' and idt='" + data2.idt + "'");
                                checkvalidatevaluess = checkvalidatevaluess + "<br/>b2b and cdnr invoice no (" + data2.inum + ") and Date (" + data2.idt + ") Same but ctin of b2b (" + (drExitB2b[0]["ctin"] == null ? "" : drExitB2b[0]["ctin"].ToString()) + ") and cdnr (" + data1.ctin + ") are  Different.";
                            }
                            if (checkvalidatevaluess != "")
                            {
                                if (CallFromTallyAddon == "Y")
                                {
                                    inserterror_tallyaddon("cdnr", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                                }
                                else
                                {
                                    inserterror("cdnr GSTR1", data2.nt_num, checkvalidatevaluess);
                                }
                            }
                            else
                            {
                                DataRow drInv = tblInv.NewRow();
                                drInv["codeno"] = codeno;
                                drInv["period"] = period_1.ToString();
                                drInv["annPeriod"] = period_2.ToString();
                                drInv["invid"] = Convert.ToString(invId);
                                drInv["ctin"] = data1.ctin == null ? "" : data1.ctin.ToString();
                                drInv["etin"] = data2.etin == null ? "" : data2.etin.ToString();
                                drInv["state_cd"] = data1.ctin == null ? "" : data1.ctin.Substring(0, 2);
                                drInv["chksum"] = data2.chksum == null ? "" : data2.chksum.ToString();
                                drInv["PreGST"] = data2.p_gst == null ? "" : data2.p_gst.ToString();
                                drInv["inum"] = data2.nt_num == null ? "" : data2.nt_num.ToString();
                                drInv["idt"] = data2.nt_dt == null ? "" : data2.nt_dt.ToString();
                                drInv["DN_invNo"] = data2.inum == null ? "" : data2.inum.ToString();
                                if (data2.idt != null)
                                {
                                    drInv["DN_invDate"] = data2.idt == null ? "" : data2.idt.ToString();
                                }
                                drInv["rsn"] = data2.rsn == null ? "" : data2.rsn.ToString();
                                drInv["val"] = data2.val;
                                drInv["rchrg"] = data2.rchrg == null ? "N" : data2.rchrg.ToString();
                                drInv["nature"] = "cdnr";
                                drInv["type"] = data2.ntty == "C" ? "Credit Note" : "Debit Note";
                                drInv["supply_type"] = "out";
                                drInv["inv_src"] = "J";
                                foreach (GSTRJson.GSTR1Import.JSClass.Itm3 data3 in data2.itms)
                                {
                                    checkvalidatevaluess = checkvalidatevaluess + (data3.itm_det.rt >= 0 && data3.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                                    if (checkvalidatevaluess != "")
                                    {
                                        break;
                                    }
                                    DataRow drItem = tblInvDet.NewRow();
                                    drItem["codeno"] = codeno;
                                    drItem["period"] = period_1.ToString();
                                    drItem["annPeriod"] = period_2.ToString();
                                    drItem["invid"] = Convert.ToString(invId);
                                    drItem["num"] = data3.num.ToString();
                                    drItem["txval"] = data3.itm_det.txval.ToString();
                                    drItem["irt"] = data3.itm_det.iamt == 0 ? "0" : data3.itm_det.rt.ToString();
                                    drItem["iamt"] = data3.itm_det.iamt.ToString();
                                    drItem["crt"] = data3.itm_det.camt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                    drItem["camt"] = data3.itm_det.camt.ToString();
                                    drItem["srt"] = data3.itm_det.samt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                                    drItem["samt"] = data3.itm_det.samt.ToString();
                                    drItem["csamt"] = data3.itm_det.csamt.ToString();
                                    drItem["supply_type"] = "out";
                                    drItem["type"] = data2.ntty == "C" ? "Credit Note" : "Debit Note";
                                    drItem["inv_type"] = data2.ntty.ToString();
                                    drItem["itemtype"] = data3.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                    tblInvDet.Rows.Add(drItem);
                                }
                                if (checkvalidatevaluess != "")
                                {
                                    if (CallFromTallyAddon == "Y")
                                    {
                                        inserterror_tallyaddon("cdnr", checkvalidatevaluess, data1.ctin, data2.nt_num, data2.nt_dt, "note");
                                    }
                                    else
                                    {
                                        inserterror("cdnr GSTR1", data2.nt_num, checkvalidatevaluess);
                                    }
                                }
                                else
                                {
                                    tblInv.Rows.Add(drInv);
                                }

                            }
                        }
                    }
                }
            }

            // Notes to unregistered recipients are not grouped: each entry is one note with no
            // party GSTIN. The date order is checked in the first stage with the other checks, and
            // there is no duplicate check.
            if (obj_gstr1.cdnur != null)
            {
                log("", "cdnur data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.Cdnur data1 in obj_gstr1.cdnur)
                {
                    invId = invId + 1;

                    checkvalidatevaluess = "";
                    checkvalidatevaluess = checkvalidatevaluess + (data1.nt_num != null ? (reginum.IsMatch(data1.nt_num) == true ? data1.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no.is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!");
                    checkvalidatevaluess = checkvalidatevaluess + (data1.nt_dt != null ? (regnonEmptydate.IsMatch(data1.nt_dt) == true ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!");
                    checkvalidatevaluess = checkvalidatevaluess + (data1.val >= 0 && data1.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    checkvalidatevaluess = checkvalidatevaluess + (data1.ntty == "C" || data1.ntty == "D" || data1.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                    checkvalidatevaluess = checkvalidatevaluess + (data1.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                    checkvalidatevaluess = checkvalidatevaluess + (compairDate(data1.nt_dt, data1.idt) < 0 ? "<br/>Note Date not less then idt...!!!" : "");
                    if (checkvalidatevaluess != "")
                    {
                        if (CallFromTallyAddon == "Y")
                        {
                            inserterror_tallyaddon("cdnur", checkvalidatevaluess, "", data1.nt_num, data1.nt_dt, "note");
                        }
                        else
                        {
                            inserterror("cdnur", data1.nt_num, checkvalidatevaluess);
                        }
                    }
                    else
                    {
                        DataRow drInv = tblInv.NewRow();
                        drInv["codeno"] = codeno;
                        drInv["period"] = period_1.ToString();
                        drInv["annPeriod"] = period_2.ToString();
                        drInv["invid"] = Convert.ToString(invId);
                        drInv["chksum"] = data1.chksum == null ? "" : data1.chksum.ToString();
                        drInv["PreGST"] = data1.p_gst == null ? "" : data1.p_gst.ToString();
                        drInv["inum"] = data1.nt_num == null ? "" : data1.nt_num.ToString();
                        drInv["idt"] = data1.nt_dt == null ? "" : data1.nt_dt.ToString();
                        drInv["DN_invNo"] = data1.inum == null ? "" : data1.inum.ToString();
                        if (data1.idt != null)
                        {
                            drInv["DN_invDate"] = data1.idt == null ? "" : data1.idt.ToString();
                        }
                        drInv["rsn"] = data1.rsn == null ? "" : data1.rsn.ToString();
                        // Reverse charge is always 'N' for these notes; the JSON value is not
                        // read.
                        drInv["rchrg"] = "N";
                        drInv["val"] = data1.val;
                        drInv["nature"] = "cdnr";
                        drInv["type"] = data1.ntty == "C" ? "Credit Note" : "Debit Note";
                        drInv["supply_type"] = "out";
                        // typ, the original invoice's kind, is kept only in this section, in
                        // DN_OrgInvNature.
                        drInv["DN_OrgInvNature"] = data1.typ == null ? "" : data1.typ.ToString();
                        drInv["inv_src"] = "J";
                        foreach (GSTRJson.GSTR1Import.JSClass.Itm4 data3 in data1.itms)
                        {
                            checkvalidatevaluess = checkvalidatevaluess + (data3.itm_det.rt >= 0 && data3.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!");
                            if (checkvalidatevaluess != "")
                            {
                                break;
                            }
                            DataRow drItem = tblInvDet.NewRow();
                            drItem["codeno"] = codeno;
                            drItem["period"] = period_1.ToString();
                            drItem["annPeriod"] = period_2.ToString();
                            drItem["invid"] = Convert.ToString(invId);
                            drItem["num"] = data3.num.ToString();
                            drItem["txval"] = data3.itm_det.txval.ToString();
                            drItem["irt"] = data3.itm_det.iamt == 0 ? "0" : data3.itm_det.rt.ToString();
                            drItem["iamt"] = data3.itm_det.iamt.ToString();
                            drItem["crt"] = data3.itm_det.camt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                            drItem["camt"] = data3.itm_det.camt.ToString();
                            drItem["srt"] = data3.itm_det.samt != 0 ? Convert.ToString(data3.itm_det.rt / 2) : "0";
                            drItem["samt"] = data3.itm_det.samt.ToString();
                            drItem["csamt"] = data3.itm_det.csamt.ToString();
                            drItem["supply_type"] = "out";
                            drItem["type"] = data1.ntty == "C" ? "Credit Note" : "Debit Note";
                            drItem["inv_type"] = data1.ntty.ToString();
                            drItem["itemtype"] = data3.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                            tblInvDet.Rows.Add(drItem);
                        }
                        if (checkvalidatevaluess != "")
                        {
                            if (CallFromTallyAddon == "Y")
                            {
                                inserterror_tallyaddon("cdnur", checkvalidatevaluess, "", data1.nt_num, data1.nt_dt, "note");
                            }
                            else
                            {
                                inserterror("cdnur", data1.nt_num, checkvalidatevaluess);
                            }
                        }
                        else
                        {
                            tblInv.Rows.Add(drInv);
                        }

                    }
                }
                log("", "cdnur data copying process finished");
            }
            #endregion


            #region import
            // Writes what tblInv and tblInvDet hold after all invoice and note sections, following
            // any batched b2b writes. The advance sections below use their own tables and do not
            // go through this helper.
            BulkInsertAnnual(constr, tblInv, tblInvDet);
            #endregion
            #region Advance and Adjustment
            // Advances received: each item of each entry becomes one row, numbered by invId as
            // RowIndex, and all rows are bulk-copied at the end of the section.
            if (obj_gstr1.at != null)
            {
                DataTable table = new DataTable("adv");
                table.Columns.Add("Client_Id");
                table.Columns.Add("FinYear");
                table.Columns.Add("Period");
                table.Columns.Add("RowIndex");
                table.Columns.Add("RecName");
                table.Columns.Add("GSTIN");
                table.Columns.Add("StateName");
                table.Columns.Add("Pos");
                table.Columns.Add("DocNo");
                table.Columns.Add("DocDate");
                table.Columns.Add("HSN");
                table.Columns.Add("Qty");
                table.Columns.Add("Unit");
                table.Columns.Add("AdvAmt");
                table.Columns.Add("InvValue");
                table.Columns.Add("InvTaxValue");
                table.Columns.Add("IGST_Rate");
                table.Columns.Add("IGST_Amt");
                table.Columns.Add("CGST_Rate");
                table.Columns.Add("CGST_Amt");
                table.Columns.Add("SGST_Rate");
                table.Columns.Add("SGST_Amt");
                table.Columns.Add("Cess_Rate");
                table.Columns.Add("Cess_Amt");
                table.Columns.Add("supplytype");
                table.Columns.Add("HSNServ_Name");
                table.Columns.Add("ItemType");
                table.Columns.Add("BranchId");

                log("", "AT data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.At data1 in obj_gstr1.at)
                {
                    foreach (GSTRJson.GSTR1Import.JSClass.Itm6 data3 in data1.itms)
                    {
                        invId = invId + 1;
                        checkvalidatevaluess = "";
                        // The item checks run per item, so one bad item rejects only itself and
                        // the other items of the same entry can still be staged.
                        checkvalidatevaluess = checkvalidatevaluess + (data1.pos != null ? (regpos.IsMatch(data1.pos) == true ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!");
                        // Each amount must lie from 0 to 99,999,999,999.99 inclusive and the rate
                        // from 0 to 100; the messages differ from the b2b wording.
                        checkvalidatevaluess = checkvalidatevaluess + (data3.ad_amt >= 0 && data3.ad_amt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.rt >= 0 && data3.rt <= 100 ? "" : "<br/>rt Greater Then 0 and less then 100!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.iamt >= 0 && data3.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.csamt >= 0 && data3.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.samt >= 0 && data3.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.camt >= 0 && data3.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");
                        if (checkvalidatevaluess != "")
                        {
                            if (CallFromTallyAddon == "Y")
                            {
                                // Entries have no document number, so pos is appended to the
                                // add-on message and used as the number for inserterror.
                                inserterror_tallyaddon("at", checkvalidatevaluess + " " + data1.pos, "", "", "", "advance");
                            }
                            else
                            {
                                inserterror("at", data1.pos, checkvalidatevaluess);
                            }
                        }
                        else
                        {
                            DataRow drItem = table.NewRow();
                            drItem["Client_Id"] = codeno;
                            drItem["FinYear"] = Year;
                            // 'period' resolves to the 'Period' column because DataTable column
                            // lookup by name falls back to a case-insensitive match.
                            drItem["period"] = period_1.ToString();
                            drItem["RowIndex"] = Convert.ToString(invId);
                            drItem["RecName"] = "At";

                            // Pos and StateName both receive the state name, not the code, looked
                            // up by the code from getgststateCode. A code missing from dicState
                            // throws KeyNotFoundException, and with no try here it ends
                            // AnnualProcess.
                            drItem["Pos"] = dicState["" + getgststateCode(data1.pos)] == "" ? "" : dicState["" + getgststateCode(data1.pos)].ToString();
                            drItem["StateName"] = dicState["" + getgststateCode(data1.pos)] == "" ? "" : dicState["" + getgststateCode(data1.pos)].ToString();
                            drItem["DocNo"] = "At-" + Convert.ToString(invId);
                            drItem["DocDate"] = invdate;
                            // The advance amount fills the advance, document and taxable value
                            // columns alike: ad_amt 5000 gives '5000' in all three.
                            drItem["AdvAmt"] = data3.ad_amt == 0 ? "0" : data3.ad_amt.ToString();
                            drItem["InvValue"] = data3.ad_amt == 0 ? "0" : data3.ad_amt.ToString();
                            drItem["InvTaxValue"] = data3.ad_amt == 0 ? "0" : data3.ad_amt.ToString();
                            drItem["IGST_Rate"] = data3.iamt == 0 ? "0" : data3.rt.ToString();
                            drItem["IGST_Amt"] = data3.iamt.ToString();
                            drItem["CGST_Rate"] = data3.camt != 0 ? Convert.ToString(data3.rt / 2) : "0";
                            drItem["CGST_Amt"] = data3.camt.ToString();
                            drItem["SGST_Rate"] = data3.samt != 0 ? Convert.ToString(data3.rt / 2) : "0";
                            drItem["SGST_Amt"] = data3.samt.ToString();
                            // Cess rate reuses the item rate when a cess amount is present, the
                            // same way IGST does.
                            drItem["Cess_Rate"] = data3.csamt == 0 ? "0" : data3.rt.ToString();
                            drItem["Cess_Amt"] = data3.csamt.ToString();
                            drItem["supplytype"] = "out";
                            drItem["ItemType"] = data3.rt == 0 ? "Nil Rated" : "Taxable";
                            table.Rows.Add(drItem);
                        }
                    }
                }

                // The bulk copy runs only when at least one row passed validation.
                if (table.Rows.Count > 0)
                {
                    // SqlBulkCopy built from a connection string opens and closes its own
                    // connection. Each mapping pairs a DataTable column with the destination
                    // column of the same name.
                    using (SqlBulkCopy sqlBulk = new SqlBulkCopy(constr))
                    {
                        sqlBulk.ColumnMappings.Add("Client_Id", "Client_Id");
                        sqlBulk.ColumnMappings.Add("FinYear", "FinYear");
                        sqlBulk.ColumnMappings.Add("Period", "Period");
                        sqlBulk.ColumnMappings.Add("RowIndex", "RowIndex");
                        sqlBulk.ColumnMappings.Add("RecName", "RecName");
                        sqlBulk.ColumnMappings.Add("GSTIN", "GSTIN");
                        sqlBulk.ColumnMappings.Add("StateName", "StateName");
                        sqlBulk.ColumnMappings.Add("Pos", "Pos");
                        sqlBulk.ColumnMappings.Add("DocNo", "DocNo");
                        sqlBulk.ColumnMappings.Add("DocDate", "DocDate");
                        sqlBulk.ColumnMappings.Add("HSN", "HSN");
                        sqlBulk.ColumnMappings.Add("Qty", "Qty");
                        sqlBulk.ColumnMappings.Add("Unit", "Unit");
                        sqlBulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        sqlBulk.ColumnMappings.Add("InvValue", "InvValue");
                        sqlBulk.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                        sqlBulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        sqlBulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        sqlBulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        sqlBulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        sqlBulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        sqlBulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        sqlBulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        sqlBulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        sqlBulk.ColumnMappings.Add("supplytype", "supplytype");
                        sqlBulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        sqlBulk.ColumnMappings.Add("ItemType", "ItemType");
                        sqlBulk.ColumnMappings.Add("BranchId", "BranchId");
                        // Rows land in a table in tempdb, not in the database opened by dcngst.
                        sqlBulk.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                        // The timeout is in seconds, and rows are sent in batches of 100.
                        sqlBulk.BulkCopyTimeout = 10000;
                        sqlBulk.BatchSize = 100;
                        sqlBulk.WriteToServer(table);
                        sqlBulk.Close();
                        System.Threading.Thread.Sleep(500);
                    }
                }
                log("", "AT data copying process finished");
            }
            // Advance adjustments: same checks and tax handling as at, with invoice-number columns
            // in place of document-number columns.
            if (obj_gstr1.txpd != null)
            {
                DataTable tbltxpd = new DataTable("txpd");
                tbltxpd.Columns.Add("Client_Id");
                tbltxpd.Columns.Add("FinYear");
                tbltxpd.Columns.Add("Period");
                tbltxpd.Columns.Add("RowIndex");
                tbltxpd.Columns.Add("RecName");
                tbltxpd.Columns.Add("GSTIN");
                tbltxpd.Columns.Add("StateName");
                tbltxpd.Columns.Add("Pos");
                tbltxpd.Columns.Add("InvNo");
                tbltxpd.Columns.Add("InvDate");
                tbltxpd.Columns.Add("HSN");
                tbltxpd.Columns.Add("Qty");
                tbltxpd.Columns.Add("Unit");
                tbltxpd.Columns.Add("AdvAmt");
                tbltxpd.Columns.Add("IGST_Rate");
                tbltxpd.Columns.Add("IGST_Amt");
                tbltxpd.Columns.Add("CGST_Rate");
                tbltxpd.Columns.Add("CGST_Amt");
                tbltxpd.Columns.Add("SGST_Rate");
                tbltxpd.Columns.Add("SGST_Amt");
                tbltxpd.Columns.Add("Cess_Rate");
                tbltxpd.Columns.Add("Cess_Amt");
                tbltxpd.Columns.Add("supplytype");
                tbltxpd.Columns.Add("HSNServ_Name");
                tbltxpd.Columns.Add("ItemType");
                tbltxpd.Columns.Add("BranchId");
                log("", "txpd data copying process started");
                foreach (GSTRJson.GSTR1Import.JSClass.Txpd data1 in obj_gstr1.txpd)
                {
                    foreach (GSTRJson.GSTR1Import.JSClass.Itm14 data3 in data1.itms)
                    {
                        invId = invId + 1;
                        checkvalidatevaluess = "";
                        checkvalidatevaluess = checkvalidatevaluess + (data1.pos != null ? (regpos.IsMatch(data1.pos) == true ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.ad_amt >= 0 && data3.ad_amt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.rt >= 0 && data3.rt <= 100 ? "" : "<br/>rt Greater Then 0 and less then 100!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.iamt >= 0 && data3.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.csamt >= 0 && data3.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.samt >= 0 && data3.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        checkvalidatevaluess = checkvalidatevaluess + (data3.camt >= 0 && data3.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");
                        if (checkvalidatevaluess != "")
                        {
                            if (CallFromTallyAddon == "Y")
                            {
                                inserterror_tallyaddon("txpd", checkvalidatevaluess + " " + data1.pos, "", "", "", "advance adjust");
                            }
                            else
                            {
                                inserterror("Txpd", data1.pos, checkvalidatevaluess);
                            }
                        }
                        else
                        {
                            // No StateName, InvValue or InvTaxValue values are set on these rows.
                            DataRow drItem = tbltxpd.NewRow();
                            drItem["Client_Id"] = codeno;
                            drItem["FinYear"] = Year.ToString();
                            drItem["period"] = period_1.ToString();
                            drItem["RowIndex"] = Convert.ToString(invId);
                            drItem["RecName"] = "txpd";
                            // A code missing from dicState throws KeyNotFoundException at this
                            // lookup.
                            drItem["Pos"] = dicState["" + getgststateCode(data1.pos)] == null ? "" : dicState["" + getgststateCode(data1.pos)].ToString();
                            // The number is made from the id, e.g. 'txpd-1402', and dated with
                            // invdate like the other synthesized documents.
                            drItem["InvNo"] = "txpd-" + Convert.ToString(invId);
                            drItem["InvDate"] = invdate;
                            drItem["AdvAmt"] = data3.ad_amt.ToString();
                            drItem["IGST_Rate"] = data3.iamt == 0 ? "0" : data3.rt.ToString();
                            drItem["IGST_Amt"] = data3.iamt.ToString();
                            drItem["CGST_Rate"] = data3.camt != 0 ? Convert.ToString(data3.rt / 2) : "0";
                            drItem["CGST_Amt"] = data3.camt.ToString();
                            drItem["SGST_Rate"] = data3.samt != 0 ? Convert.ToString(data3.rt / 2) : "0";
                            drItem["SGST_Amt"] = data3.samt.ToString();
                            drItem["Cess_Rate"] = data3.csamt == 0 ? "0" : data3.rt.ToString();
                            drItem["Cess_Amt"] = data3.csamt.ToString();
                            drItem["supplytype"] = "out";
                            drItem["ItemType"] = data3.rt == 0 ? "Nil Rated" : "Taxable";
                            tbltxpd.Rows.Add(drItem);
                        }
                    }
                    log("", "txpd data copying process finished");
                }
                if (tbltxpd.Rows.Count > 0)
                {
                    using (SqlBulkCopy sqlBulk = new SqlBulkCopy(constr))
                    {
                        sqlBulk.ColumnMappings.Add("Client_Id", "Client_Id");
                        sqlBulk.ColumnMappings.Add("FinYear", "FinYear");
                        sqlBulk.ColumnMappings.Add("Period", "Period");
                        sqlBulk.ColumnMappings.Add("RowIndex", "RowIndex");
                        sqlBulk.ColumnMappings.Add("RecName", "RecName");
                        sqlBulk.ColumnMappings.Add("GSTIN", "GSTIN");
                        sqlBulk.ColumnMappings.Add("StateName", "StateName");
                        sqlBulk.ColumnMappings.Add("Pos", "Pos");
                        sqlBulk.ColumnMappings.Add("InvNo", "InvNo");
                        sqlBulk.ColumnMappings.Add("InvDate", "InvDate");
                        sqlBulk.ColumnMappings.Add("HSN", "HSN");
                        sqlBulk.ColumnMappings.Add("Qty", "Qty");
                        sqlBulk.ColumnMappings.Add("Unit", "Unit");
                        sqlBulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        sqlBulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        sqlBulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        sqlBulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        sqlBulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        sqlBulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        sqlBulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        sqlBulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        sqlBulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        sqlBulk.ColumnMappings.Add("supplytype", "supplytype");
                        sqlBulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        sqlBulk.ColumnMappings.Add("ItemType", "ItemType");
                        sqlBulk.ColumnMappings.Add("BranchId", "BranchId");
                        // Destination is a separate tempdb table from the one used by at.
                        sqlBulk.DestinationTableName = "[tempdb].[dbo].tbl_gst_XL_AdvPayInvoice";
                        sqlBulk.BulkCopyTimeout = 10000;
                        sqlBulk.BatchSize = 100;
                        sqlBulk.WriteToServer(tbltxpd);
                        sqlBulk.Close();
                        System.Threading.Thread.Sleep(500);
                    }
                }
            }
            #endregion

            #region Detailed
            // The mismatch step is skipped for the Tally add-on path, and otherwise runs only when
            // tblError has no rows.
            if (CallFromTallyAddon != "Y")
            {
                if (tblError.Rows.Count == 0)
                {
                    // Receives the party's two-character state code and period_2, so '13' on the
                    // annual path and the month on the monthly path.
                    createmismatchcall("MisMatchAdvance", partystate, period_2);

                }

            }
            log("", "Data data copying process completed");

            #endregion


        }
        #endregion
    }
}
