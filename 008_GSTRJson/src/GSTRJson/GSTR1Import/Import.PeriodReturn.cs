/*
 * Imports a GSTR-1 return held as JSON text in ContantJson into staging tables for one party and
 * one period. First it checks that the JSON's GSTIN and period match the current ones. It then
 * calls usp_gst_Gstr1json to get state names and starting ids, and walks each return section in
 * turn. Each entry is validated: rejects go to inserterror, accepted ones become DataTable rows
 * sent out through BulkInsert, bulkinert_amd or SqlBulkCopy. Original documents share
 * dt_a/dt_Item, amendments share dt_a_amt/dt_Item_amt, and advance sections build their own
 * tables. Only when tblError is still empty does it run the server-side validation and then save
 * the HSN summary and document-issue data.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Data;
using Newtonsoft.Json;
using EvraNia.CommFunctions;
using System.Linq;
using System.Data.SqlClient;

namespace GSTRJson.GSTR1Import
{
    using GSTRJson.GSTR1Import.JSClass;
    public partial class Import : Import_comman
    {
        /// <summary>
        /// Runs the whole import in one pass and returns nothing; problems with single entries are
        /// reported through inserterror, while a GSTIN or period mismatch throws before any
        /// database call. It relies on state set on the instance beforehand: ContantJson, period,
        /// GSTIN, codeno, Year, baranchId and constr. The sections must run in the order written,
        /// because later ones read rows or counters left by earlier ones. Credit and debit notes
        /// search dt_a for b2b rows, and the id counters run on from section to section.
        /// </summary>
        public void Process()
        {
            string strUserId = string.Empty;
            DataSet dsresult = new DataSet();
            DataSet dsDocIssu = new DataSet();
            // Maps the numeric state code text to the state name. It is filled from the first
            // table returned by the opening procedure call and is read only by the advance
            // sections (at, ata, txpd) to turn a place of supply into a state name.
            Dictionary<string, string> dicstate = new Dictionary<string, string>();
            gstr1jsonc gstr1jmainc;

            // Each section property of the result is checked for null before it is used, so a
            // section missing from the JSON is skipped rather than processed.
            gstr1jmainc = JsonConvert.DeserializeObject<gstr1jsonc>(ContantJson);
            // A missing gstin becomes "" so that the next check throws the "required" message
            // instead of failing on a null reference further down.
            string jsonGstin = gstr1jmainc.gstin == null ? "" : gstr1jmainc.gstin;
            // A five-character fp gets a leading zero so that the month always sits in characters
            // 0-1 and the year in characters 2-5. For example "91000" becomes "091000", and a
            // six-character value is kept as it is.
            string jsonPeriod = gstr1jmainc.fp == null ? "" : gstr1jmainc.fp.Length == 5 ? "0" + gstr1jmainc.fp : gstr1jmainc.fp;
            if (jsonGstin == "")
                throw new Exception("GSTIN in Json GSTR-1 required....!!!");
            if (jsonPeriod == "")
                throw new Exception("Period in Json GSTR-1 required....!!!");
            // Characters 2-5 of the padded period are parsed as the year. Convert.ToInt32 throws
            // on non-digits, and Substring throws if the period is shorter than six characters.
            // This value is used only to build the generated "01-<period>-<year>" document dates;
            // the procedure calls pass the instance field Year instead.
            int finyear = Convert.ToInt32(jsonPeriod.Substring(2, 4));
            // period1 is the two-character month part of fp. It is stored in the period column of
            // every row built below.
            string period1 = jsonPeriod.Substring(0, 2);
            // The first two characters of the JSON GSTIN are the supplier's state code. The nil
            // section uses them to choose the place of supply for intra-state and inter-state
            // rows.
            string statecode = jsonGstin.Substring(0, 2);

            // Only the month part is compared, as an exact string match against the current
            // period, so "9" and "09" would not match. The year part of fp is not compared with
            // Year here.
            if (period1 != period)
                throw new Exception("Period in Json GSTR-1 (" + period1 + ") not match with current period (" + period + ")");
            // The GSTIN comparison ignores case because both sides are upper-cased first.
            if (jsonGstin.ToUpper() != GSTIN.ToUpper())
                throw new Exception("GSTIN in Json GSTR-1 (" + jsonGstin + ") not match with current party GSTIN (" + GSTIN + ")");

            // Builds the parameters for the opening call to usp_gst_Gstr1json with query type
            // "Deletetempdatanew", keyed by party code, period, year, supply type "out" and
            // branch. The DataSet this call returns supplies the state list and the starting
            // invoice ids used below.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@Qrtyp", "Deletetempdatanew");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@period", period.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@supplytype", "out");
            dicParam.Add("@BranchId", baranchId.ToString());

            // The procedure helper takes the parameter names as one "~"-joined string plus a
            // separate array of values. Names and values are read in the same loop so each name
            // lines up with its value; for this call the names become
            // "@Qrtyp~@codeno~@period~@finyear~@supplytype~@BranchId".
            strParm = "";
            string[] param1 = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> pair in dicParam)
            {
                if (strParm == "")
                    strParm = pair.Key.ToString();
                else
                    strParm = strParm + "~" + pair.Key.ToString();
                param1[lpi] = pair.Value;
                lpi++;
            }
            // Opens the connection helper for the current database id and year. FillDataset
            // returns every result table of the procedure in one DataSet.
            dcngst = new dataConnSQL(Import_comman.DBID, Year);
            dsresult = dcngst.FillDataset("usp_gst_Gstr1json", strParm, param1);

            #region State Code

            // Table 0 of the result is expected to hold StateCodeNum and StateName columns. If it
            // is empty, dicstate stays empty, and any advance entry looked up later will fail on
            // the dictionary indexer.
            if (dsresult.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drstate in dsresult.Tables[0].Rows)
                {
                    // Dictionary.Add throws ArgumentException if the same StateCodeNum appears
                    // twice in the result.
                    dicstate.Add(drstate["StateCodeNum"].ToString(), drstate["StateName"].ToString());
                }
            }
            #endregion State Code

            #region Data table Header

            // Header table for the original (non-amended) sections: b2b, b2cl, b2cs, nil, exp and
            // the credit/debit notes all add rows here. Every column is created with
            // Columns.Add(name), which gives a string column, so numeric values assigned below are
            // stored as text. Columns a section does not set stay DBNull.
            DataTable dt_a = new DataTable("b2b");
            dt_a.Columns.Add("codeno");
            dt_a.Columns.Add("period");
            dt_a.Columns.Add("invid");
            dt_a.Columns.Add("BranchId");
            dt_a.Columns.Add("ctin");
            dt_a.Columns.Add("cname");
            dt_a.Columns.Add("etin");
            dt_a.Columns.Add("inum");
            dt_a.Columns.Add("idt");
            dt_a.Columns.Add("val");
            dt_a.Columns.Add("pos");
            dt_a.Columns.Add("rchrg");
            dt_a.Columns.Add("state_cd");
            dt_a.Columns.Add("chksum");
            dt_a.Columns.Add("nature");
            dt_a.Columns.Add("type");
            dt_a.Columns.Add("supply_type");
            dt_a.Columns.Add("inv_src");
            dt_a.Columns.Add("trans");
            dt_a.Columns.Add("PreGST");
            dt_a.Columns.Add("sbnum");
            dt_a.Columns.Add("sbdt");
            dt_a.Columns.Add("ex_tp");
            dt_a.Columns.Add("PartyType");
            dt_a.Columns.Add("DN_invNo");
            dt_a.Columns.Add("DN_invDate");
            dt_a.Columns.Add("portcd");
            dt_a.Columns.Add("rsn");
            dt_a.Columns.Add("DN_OrgInvNature");

            // Line-item table matching dt_a. Each item row carries the invid of its header, and
            // that shared invid is the only link between the two tables.
            DataTable dt_Item = new DataTable("b2bDet");
            dt_Item.Columns.Add("codeno");
            dt_Item.Columns.Add("period");
            dt_Item.Columns.Add("BranchId");
            dt_Item.Columns.Add("invid");
            dt_Item.Columns.Add("num");
            dt_Item.Columns.Add("txval");
            dt_Item.Columns.Add("irt");
            dt_Item.Columns.Add("iamt");
            dt_Item.Columns.Add("crt");
            dt_Item.Columns.Add("camt");
            dt_Item.Columns.Add("srt");
            dt_Item.Columns.Add("samt");
            dt_Item.Columns.Add("qty");
            dt_Item.Columns.Add("csrt");
            dt_Item.Columns.Add("csamt");
            dt_Item.Columns.Add("type");
            dt_Item.Columns.Add("inv_type");
            dt_Item.Columns.Add("itemtype");
            dt_Item.Columns.Add("supply_type");
            dt_Item.Columns.Add("hsn_sc");
            dt_Item.Columns.Add("desc");
            #endregion Data table Header

            #region Check Invoice Count

            // Table 1, row 0 of the opening call holds the starting id for original documents.
            // Every entry attempted below consumes one id, including rejected ones, so the ids
            // written can have gaps. For example, starting from 500 with three b2b invoices where
            // the second is rejected, the stored invids are 501 and 503.
            long invcnt = Convert.ToInt64(dsresult.Tables[1].Rows[0]["invoiceId"].ToString());
            // Starting id for the amendment sections (b2ba through expa). It runs separately from
            // invcnt, so amendment VOUCHER_Id values do not follow on from the original ids.
            long invcntamt = Convert.ToInt64(dsresult.Tables[1].Rows[0]["invoice_AmdId"].ToString());
            // Shared error buffer. Each entry resets it to "" and appends one message per failed
            // check, so a rejected entry reports all its header problems together.
            string strError = "";
            // Counts rows queued since the last BulkInsert so that dt_a/dt_Item are flushed in
            // batches. Only b2b, b2cs, cdn and cdnr touch it; the other sections neither count
            // toward it nor trigger a flush.
            int Blkcnt = 0;
            #endregion Check Invoice Count

            #region Entry
            if (gstr1jmainc.b2b != null)
            {
                #region 1-B2B
                foreach (B2b b2b in gstr1jmainc.b2b)
                {
                    // The batch size is checked only when a new receiver group starts, not per
                    // invoice. A group therefore finishes in full even if it pushes the count past
                    // 1000. For example, entering at 995 with 20 valid invoices leaves 1015, which
                    // is flushed before the next group.
                    if (Blkcnt > 1000)
                    {
                        BulkInsert(constr, dt_a, dt_Item);
                        Blkcnt = 0;
                    }
                    // Each receiver group (one ctin) holds a list of invoices. The group's ctin is
                    // checked again for every invoice in it.
                    foreach (Inv item in b2b.inv)
                    {
                        // The id is taken before validation and before the skip test below, so
                        // skipped and rejected invoices still use up a number.
                        invcnt++;
                        strError = "";
                        string updby = item.updby == null ? "" : item.updby.ToString();
                        string flag = item.flag == null ? "" : item.flag.ToString();
                        // An invoice whose updby is "R" is skipped silently unless its flag is
                        // "A": no error is logged and no row is built. Any other updby value is
                        // processed. Both values are compared upper-cased, and a null becomes ""
                        // first.
                        if (!(updby.ToUpper() == "R" && flag.ToUpper() != "A"))
                        {
                            // validateGstin's text is appended like the other checks, so any text
                            // it returns rejects the invoice.
                            strError += validateGstin(b2b.ctin);
                            // Exact, case-sensitive comparison with the instance GSTIN. This
                            // message has no "<br/>" prefix, so it runs straight on from whatever
                            // validateGstin returned.
                            strError += b2b.ctin == GSTIN ? "Receiver GSTIN can't be same as Taxpayer GSTIN" : "";
                            // etin is optional: an empty or null value passes, and only a
                            // non-empty value must match regetin.
                            strError += !string.IsNullOrEmpty(item.etin) ? (regetin.IsMatch(item.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                            // The invoice number is checked in three steps: null gives the
                            // mandatory message, a regex failure gives the pattern message, and 17
                            // or more characters gives the length message. So "ABC/1" passes if
                            // reginum accepts it, while a 17-character number is rejected.
                            strError += item.inum != null ? (reginum.IsMatch(item.inum) ? (item.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                            strError += item.idt != null ? (regnonEmptydate.IsMatch(item.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                            strError += item.pos != null ? (regpos.IsMatch(item.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                            // Accepts values from 0 to 99999999999.99 inclusive. The same
                            // "negative" message also covers values above the upper bound.
                            strError += item.val >= 0 && item.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                            strError += item.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                            // Header-level failures are logged under "b2b" with the invoice number
                            // and the invoice is dropped before any row exists, so dt_a and
                            // dt_Item are left untouched and Blkcnt is not increased.
                            if (strError != "")
                            {
                                inserterror("b2b", item.inum, strError);
                                continue;
                            }
                            // Counted as soon as the header passes, even though a bad item rate
                            // below can still reject the invoice.
                            Blkcnt++;
                            DataRow dr_a = dt_a.NewRow();
                            dr_a["codeno"] = codeno;
                            dr_a["period"] = period1.ToString();
                            // The invoice's own id links this header row to each of its item rows
                            // in dt_Item.
                            dr_a["invid"] = Convert.ToString(invcnt);
                            dr_a["ctin"] = b2b.ctin.ToString();
                            dr_a["etin"] = item.etin == null ? "" : item.etin.ToString();
                            dr_a["chksum"] = item.chksum == null ? "" : item.chksum.ToString();
                            dr_a["inum"] = item.inum.ToString();
                            dr_a["idt"] = item.idt.ToString();
                            dr_a["val"] = item.val.ToString();
                            // The place of supply is passed through getgststateCode before it is
                            // stored. state_cd below goes through the same function.
                            dr_a["pos"] = getgststateCode(item.pos.ToString());
                            // A missing reverse-charge flag is stored as "N".
                            dr_a["rchrg"] = item.rchrg == null ? "N" : item.rchrg.ToString();
                            // state_cd is derived from the receiver: the first two characters of
                            // ctin, or the place of supply when ctin is null, converted with
                            // getgststateCode.
                            dr_a["state_cd"] = getgststateCode(b2b.ctin == null ? item.pos.ToString() : b2b.ctin.Substring(0, 2));
                            dr_a["PartyType"] = item.inv_typ == null ? "" : item.inv_typ == "R" ? "Regular" : (item.inv_typ == "SEWP" || item.inv_typ == "SEWOP" ? "SEZ" : item.inv_typ == "DE" ? "EOU" : "");//B2B=>R=Regualr.SEWP,SEWOP=SEZ,DE=EOU
                            dr_a["ex_tp"] = item.inv_typ == null ? "" : item.inv_typ == "SEWP" ? "01" : item.inv_typ == "SEWOP" ? "02" : "";//SEWP=01,SEWOP==02
                            // nature, type, supply_type and inv_src are fixed for this section.
                            // inv_src "J" is set the same way by every original-document section
                            // in this method.
                            dr_a["nature"] = "b2b";
                            dr_a["type"] = "Sales";
                            dr_a["supply_type"] = "out";
                            dr_a["inv_src"] = "J";
                            // One dt_Item row per item. The rate check runs before each row is
                            // built, so the items before a bad one are already in dt_Item when the
                            // loop stops.
                            foreach (Itm itm in item.itms)
                            {
                                // Rates outside 0-100 add an error and stop the loop at the first
                                // bad item. Because strError is known to be empty on entry here,
                                // the break happens only on a rate failure.
                                strError += itm.itm_det.rt >= 0 && itm.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                                if (strError != "")
                                {
                                    break;
                                }
                                DataRow dr_Item = dt_Item.NewRow();
                                dr_Item["codeno"] = codeno;
                                dr_Item["period"] = period1.ToString();
                                dr_Item["invid"] = Convert.ToString(invcnt);
                                dr_Item["num"] = itm.num.ToString();
                                dr_Item["txval"] = itm.itm_det.txval.ToString();
                                // The IGST rate is stored only when an IGST amount exists;
                                // otherwise it is "0", even if rt is non-zero.
                                dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                                // CGST and SGST each get half of rt when their amounts are
                                // non-zero. For rt 18 with camt and samt set, crt and srt are both
                                // 9 and irt is 0.
                                dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                                dr_Item["camt"] = itm.itm_det.camt.ToString();
                                dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                                dr_Item["samt"] = itm.itm_det.samt.ToString();
                                // Quantity is not in the JSON item, so every imported item row
                                // gets a quantity of "1".
                                dr_Item["qty"] = "1";
                                dr_Item["csamt"] = itm.itm_det.csamt.ToString();
                                dr_Item["supply_type"] = "out";
                                dr_Item["type"] = "Sales";
                                dr_Item["inv_type"] = "B2";//inv_type
                                // itemtype is chosen from the rate alone: rt 0 gives "Nil Rated",
                                // anything else "Taxable".
                                dr_Item["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                // The description adds the three stored rates. With irt 0, crt 9
                                // and srt 9 it becomes "18% Rated Item"; with irt 18 and no
                                // CGST/SGST it is also "18% Rated Item".
                                dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString()) + Convert.ToDecimal(dr_Item["crt"].ToString()) + Convert.ToDecimal(dr_Item["srt"].ToString())) + "% Rated Item";
                                dt_Item.Rows.Add(dr_Item);
                            }
                            // A rate failure logs the invoice and skips its header row. Item rows
                            // already added for earlier items of the same invoice are not removed
                            // from dt_Item.
                            if (strError != "")
                            {
                                inserterror("b2b", item.inum, strError);
                                continue;
                            }
                            // The header is added only after all its items, so a header row
                            // appears only when every item passed the rate check.
                            dt_a.Rows.Add(dr_a);
                        }
                    }
                }
                #endregion B2B
            }


            if (gstr1jmainc.b2cl != null)
            {
                #region 2-B2Cl
                // Each b2cl group carries one place of supply, which is checked again for every
                // invoice under it.
                foreach (B2cl b2cl in gstr1jmainc.b2cl)
                {
                    // b2cl invoices do not touch Blkcnt, so they never trigger a flush here. They
                    // are sent by the next flush or by the final BulkInsert after the note
                    // sections.
                    foreach (Inv2 inv1 in b2cl.inv)
                    {
                        invcnt++;
                        strError = "";
                        // pos comes from the group, not from the invoice. A bad group pos
                        // therefore rejects every invoice in that group.
                        strError += b2cl.pos != null ? (regpos.IsMatch(b2cl.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += !string.IsNullOrEmpty(inv1.etin) ? (regetin.IsMatch(inv1.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                        strError += inv1.inum != null ? (reginum.IsMatch(inv1.inum) ? (inv1.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                        strError += inv1.idt != null ? (regnonEmptydate.IsMatch(inv1.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                        strError += inv1.val >= 0 && inv1.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += inv1.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        // The header checks above are not acted on before the row is filled. Any
                        // collected error makes the first pass of the item loop break before an
                        // item row is added, and the invoice is then logged at the check after the
                        // loop.
                        DataRow dr_a = dt_a.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["period"] = period1.ToString();
                        dr_a["invid"] = Convert.ToString(invcnt);
                        dr_a["etin"] = inv1.etin == null ? "" : inv1.etin.ToString();
                        dr_a["chksum"] = inv1.chksum == null ? "" : inv1.chksum.ToString();
                        dr_a["inum"] = inv1.inum.ToString();
                        dr_a["idt"] = inv1.idt.ToString();
                        dr_a["val"] = inv1.val.ToString();
                        // pos and state_cd both take the group's place of supply, as there is no
                        // receiver GSTIN in this section.
                        dr_a["pos"] = getgststateCode(b2cl.pos.ToString());
                        dr_a["state_cd"] = getgststateCode(b2cl.pos.ToString());
                        // PartyType is always "Regular" here, and no ctin is stored.
                        dr_a["PartyType"] = "Regular";
                        dr_a["nature"] = "b2cl";
                        dr_a["type"] = "Sales";
                        dr_a["supply_type"] = "out";
                        dr_a["inv_src"] = "J";
                        foreach (Itm2 item in inv1.itms)
                        {
                            // Rate check as in b2b; it also carries forward any header error
                            // already in strError.
                            strError += item.itm_det.rt >= 0 && item.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                            if (strError != "")
                            {
                                break;
                            }
                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            dr_Item["num"] = item.num.ToString();
                            dr_Item["txval"] = item.itm_det.txval.ToString();
                            // Only the IGST rate and amount are filled; crt, srt, camt and samt
                            // stay DBNull for b2cl items.
                            dr_Item["irt"] = item.itm_det.iamt == 0 ? "0" : item.itm_det.rt.ToString();
                            dr_Item["iamt"] = item.itm_det.iamt.ToString();
                            dr_Item["qty"] = "1";
                            dr_Item["csamt"] = item.itm_det.csamt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = "Sales";
                            dr_Item["inv_type"] = "B2";
                            dr_Item["itemtype"] = item.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                            // The description uses only irt. For rt 12 with a non-zero iamt it
                            // gives "12% Rated Item", and with iamt 0 it gives "0% Rated Item".
                            dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString())) + "% Rated Item";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        // Logs header and rate errors for the invoice together under "b2cl" and
                        // keeps the header row out of dt_a.
                        if (strError != "")
                        {
                            inserterror("b2cl", inv1.inum, strError);
                            continue;
                        }
                        dt_a.Rows.Add(dr_a);
                    }
                }
                #endregion B2Cl
            }


            if (gstr1jmainc.b2cs != null)
            {
                #region 3-B2Cs
                // Each b2cs entry is one summary line, and the batch check here runs per entry
                // rather than per group.
                foreach (B2cs b2cs in gstr1jmainc.b2cs)
                {
                    if (Blkcnt > 1000)
                    {
                        BulkInsert(constr, dt_a, dt_Item);
                        Blkcnt = 0;
                    }
                    // Blkcnt and the id are increased before validation, so rejected b2cs entries
                    // still count toward the next flush and use an id.
                    Blkcnt++;
                    invcnt++;
                    strError = "";
                    strError += b2cs.pos != null ? (regpos.IsMatch(b2cs.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                    strError += !string.IsNullOrEmpty(b2cs.etin) ? (regetin.IsMatch(b2cs.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                    // b2cs carries its rate at entry level, so the 0-100 check happens here
                    // instead of in an item loop.
                    strError += b2cs.rt >= 0 && b2cs.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                    if (strError != "")
                    {
                        // There is no invoice number for b2cs, so the place of supply is used as
                        // the key in the error log.
                        inserterror("b2cs", b2cs.pos, strError);
                        continue;
                    }
                    DataRow dr_as = dt_a.NewRow();
                    dr_as["codeno"] = codeno;
                    dr_as["period"] = period1.ToString();
                    dr_as["invid"] = Convert.ToString(invcnt);
                    dr_as["cname"] = "Small Customer Bulk Entry";
                    dr_as["etin"] = b2cs.etin == null ? "" : b2cs.etin.ToString();
                    dr_as["chksum"] = b2cs.chksum == null ? "" : b2cs.chksum.ToString();
                    // The null fallback passes "" into getgststateCode. After validation pos is
                    // non-null here, so the fallback does not come into play.
                    dr_as["pos"] = getgststateCode(b2cs.pos == null ? "" : b2cs.pos.ToString());
                    dr_as["state_cd"] = getgststateCode(b2cs.pos == null ? "" : b2cs.pos.ToString());
                    // A document number is made up from the id and the current period. For id 42
                    // and period "09" it is "b2cs-42/09".
                    dr_as["inum"] = "b2cs-" + invcnt.ToString() + "/" + period.ToString();
                    // The document date is the first day of the period: with period "09" and year
                    // 1000 it is "01-09-1000".
                    dr_as["idt"] = "01-" + period.ToString() + "-" + finyear.ToString();
                    dr_as["PartyType"] = "Regular";
                    dr_as["nature"] = "b2cs";
                    dr_as["type"] = "Sales";
                    // The header value adds the taxable value and the three tax amounts, leaving
                    // out cess. With txval 1000 and iamt 180 it is 1180.
                    dr_as["val"] = Convert.ToString(b2cs.txval + b2cs.iamt + b2cs.camt + b2cs.samt);
                    dr_as["supply_type"] = "out";
                    dr_as["inv_src"] = "J";
                    dt_a.Rows.Add(dr_as);

                    // Each b2cs entry gives exactly one item row, numbered "1" and sharing the
                    // header's invid.
                    DataRow dr_Item = dt_Item.NewRow();
                    dr_Item["codeno"] = codeno;
                    dr_Item["period"] = period1.ToString();
                    dr_Item["invid"] = Convert.ToString(invcnt);
                    dr_Item["num"] = "1";
                    dr_Item["txval"] = b2cs.txval.ToString();
                    // The rates are split the same way as in b2b: IGST rate only with an IGST
                    // amount, and half of rt each for CGST and SGST when those amounts are
                    // non-zero.
                    dr_Item["irt"] = b2cs.iamt == 0 ? "0" : b2cs.rt.ToString();
                    dr_Item["iamt"] = b2cs.iamt.ToString();
                    dr_Item["crt"] = b2cs.camt != 0 ? Convert.ToString(b2cs.rt / 2) : "0";
                    dr_Item["camt"] = b2cs.camt.ToString();
                    dr_Item["srt"] = b2cs.samt != 0 ? Convert.ToString(b2cs.rt / 2) : "0";
                    dr_Item["samt"] = b2cs.samt.ToString();
                    dr_Item["csamt"] = b2cs.csamt.ToString();
                    dr_Item["supply_type"] = "out";
                    dr_Item["type"] = "Sales";
                    dr_Item["inv_type"] = "B2";
                    dr_Item["itemtype"] = b2cs.rt == 0 ? "Nil Rated" : "Taxable";
                    dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString()) + Convert.ToDecimal(dr_Item["crt"].ToString()) + Convert.ToDecimal(dr_Item["srt"].ToString())) + "% Rated Item";
                    dt_Item.Rows.Add(dr_Item);
                }
                #endregion B2Cs
            }


            if (gstr1jmainc.nil != null)
            {
                #region 8-nil
                // Each nil entry can give up to three separate header/item pairs, one for each
                // non-zero amount kind.
                foreach (Inv3 item in gstr1jmainc.nil.inv)
                {
                    // Entries whose three amounts are all zero give no rows and use no id.
                    if (item.nil_amt != 0 || item.expt_amt != 0 || item.ngsup_amt != 0)
                    {
                        if (item.nil_amt != 0)
                        {
                            // Each amount kind takes its own id. With nil_amt 100, expt_amt 0 and
                            // ngsup_amt 50 starting from id 700, the rows get invids 701 and 702.
                            invcnt++;
                            DataRow dr_a = dt_a.NewRow();
                            dr_a["codeno"] = codeno;
                            dr_a["period"] = period1.ToString();
                            // All three kinds use the "Exemp-" prefix. Only the item's num and
                            // itemtype tell them apart.
                            dr_a["inum"] = "Exemp-" + Convert.ToString(invcnt) + "/" + period.ToString();
                            // The numeric amount is assigned directly; the string column stores it
                            // as text.
                            dr_a["val"] = item.nil_amt;
                            dr_a["idt"] = "01-" + period.ToString() + "-" + finyear.ToString();
                            // Only INTRAB2B and INTRAB2C count as intra-state and keep the
                            // supplier's own state code. Any other sply_ty value takes the
                            // alternate code below.
                            if (item.sply_ty == "INTRAB2B" || item.sply_ty == "INTRAB2C")
                            {
                                dr_a["pos"] = statecode.ToString();
                                dr_a["state_cd"] = statecode.ToString();
                            }
                            else
                            {
                                // For inter-state rows a state code different from the supplier's
                                // is stored: "08" when the supplier's code is "07", otherwise
                                // "07".
                                dr_a["pos"] = statecode == "07" ? "08" : "07";
                                dr_a["state_cd"] = statecode == "07" ? "08" : "07";
                            }
                            // PartyType is "Registered" whenever sply_ty contains "B2B" anywhere
                            // in it, and "Unregistered" otherwise.
                            if (item.sply_ty.Contains("B2B"))
                            {
                                dr_a["PartyType"] = "Registered";
                            }
                            else
                            {
                                dr_a["PartyType"] = "Unregistered";
                            }
                            dr_a["etin"] = "";
                            dr_a["cname"] = "Non Taxable Bulk Entry";
                            dr_a["nature"] = "nil";
                            dr_a["type"] = "Sales";
                            dr_a["supply_type"] = "out";
                            dr_a["inv_src"] = "J";
                            dr_a["invid"] = Convert.ToString(invcnt);
                            dt_a.Rows.Add(dr_a);

                            // The item row carries only the amount as taxable value. No rates or
                            // tax amounts are set, and num "1" marks the nil-rated kind.
                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            dr_Item["num"] = "1";
                            dr_Item["txval"] = item.nil_amt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = "Sales";
                            dr_Item["inv_type"] = "B2";
                            dr_Item["itemtype"] = "Nil Rated";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        if (item.expt_amt != 0)
                        {
                            // The exempt amount takes the next id and is built exactly like the
                            // nil-rated pair above.
                            invcnt++;
                            DataRow dr_a = dt_a.NewRow();
                            dr_a["codeno"] = codeno;
                            dr_a["period"] = period1.ToString();
                            dr_a["inum"] = "Exemp-" + Convert.ToString(invcnt) + "/" + period.ToString();
                            dr_a["val"] = item.expt_amt;
                            dr_a["idt"] = "01-" + period.ToString() + "-" + finyear.ToString();
                            if (item.sply_ty == "INTRAB2B" || item.sply_ty == "INTRAB2C")
                            {
                                dr_a["pos"] = statecode.ToString();
                                dr_a["state_cd"] = statecode.ToString();
                            }
                            else
                            {
                                dr_a["pos"] = statecode == "07" ? "08" : "07";
                                dr_a["state_cd"] = statecode == "07" ? "08" : "07";
                            }
                            if (item.sply_ty.Contains("B2B"))
                            {
                                dr_a["PartyType"] = "Registered";
                            }
                            else
                            {
                                dr_a["PartyType"] = "Unregistered";
                            }
                            dr_a["etin"] = "";
                            dr_a["cname"] = "Non Taxable Bulk Entry";
                            dr_a["nature"] = "nil";
                            dr_a["type"] = "Sales";
                            dr_a["supply_type"] = "out";
                            dr_a["inv_src"] = "J";
                            dr_a["invid"] = Convert.ToString(invcnt);
                            dt_a.Rows.Add(dr_a);

                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            // num "2" and itemtype "Exempted" mark the exempt kind.
                            dr_Item["num"] = "2";
                            dr_Item["txval"] = item.expt_amt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = "Sales";
                            dr_Item["inv_type"] = "B2";
                            dr_Item["itemtype"] = "Exempted";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        if (item.ngsup_amt != 0)
                        {
                            // The non-GST amount takes the next id and is built the same way.
                            invcnt++;
                            DataRow dr_a = dt_a.NewRow();
                            dr_a["codeno"] = codeno;
                            dr_a["period"] = period1.ToString();
                            dr_a["inum"] = "Exemp-" + Convert.ToString(invcnt) + "/" + period.ToString();
                            dr_a["val"] = item.ngsup_amt;
                            dr_a["idt"] = "01-" + period.ToString() + "-" + finyear.ToString();
                            if (item.sply_ty == "INTRAB2B" || item.sply_ty == "INTRAB2C")
                            {
                                dr_a["pos"] = statecode.ToString();
                                dr_a["state_cd"] = statecode.ToString();
                            }
                            else
                            {
                                dr_a["pos"] = statecode == "07" ? "08" : "07";
                                dr_a["state_cd"] = statecode == "07" ? "08" : "07";
                            }
                            if (item.sply_ty.Contains("B2B"))
                            {
                                dr_a["PartyType"] = "Registered";
                            }
                            else
                            {
                                dr_a["PartyType"] = "Unregistered";
                            }
                            dr_a["etin"] = "";
                            dr_a["cname"] = "Non Taxable Bulk Entry";
                            dr_a["nature"] = "nil";
                            dr_a["type"] = "Sales";
                            dr_a["supply_type"] = "out";
                            dr_a["inv_src"] = "J";
                            dr_a["invid"] = Convert.ToString(invcnt);
                            dt_a.Rows.Add(dr_a);

                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            // num "3" and itemtype "Non-Gst" mark the non-GST kind.
                            dr_Item["num"] = "3";
                            dr_Item["txval"] = item.ngsup_amt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = "Sales";
                            dr_Item["inv_type"] = "B2";
                            dr_Item["itemtype"] = "Non-Gst";
                            dt_Item.Rows.Add(dr_Item);
                        }
                    }
                }
                #endregion nil
            }


            if (gstr1jmainc.exp != null)
            {
                #region 6-Export
                // Each exp group has one export type, which applies to every invoice in it.
                foreach (Exp exp in gstr1jmainc.exp)
                {
                    foreach (Inv4 inv in exp.inv)
                    {
                        invcnt++;
                        strError = "";
                        // A null or empty exp_typ rejects every invoice of the group. Values other
                        // than WPAY and WOPAY still pass this check and leave ex_tp empty.
                        strError += exp.exp_typ != null ? (exp.exp_typ == "" ? "<br/>Export Type is mandatory ...!!!" : "") : "<br/>Export Type is mandatory ...!!!";
                        strError += inv.inum != null ? (reginum.IsMatch(inv.inum) ? (inv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                        strError += inv.idt != null ? (regnonEmptydate.IsMatch(inv.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                        // The shipping bill number, date and port code are optional. Each is
                        // validated only when present. The bill number must match reginum and be
                        // at most 7 characters.
                        if (inv.sbnum != null) { strError += reginum.IsMatch(inv.sbnum) ? (inv.sbnum.Length < 8 ? "" : "<br/>Shipping Bill no. is Max 7 Charater....!!!") : "<br/>Shipping Bill no. pattern Invalid...!!!"; }
                        if (inv.sbdt != null) { strError += regnonEmptydate.IsMatch(inv.sbdt) ? "" : "<br/>Shipping Bill Date is Invalid...!!!"; }
                        if (inv.sbpcode != null) { strError += regsbpcode.IsMatch(inv.sbpcode) ? "" : "<br/>Port code pattern Invalid...!!!"; }
                        // The value range check is the same as for b2b, 0 to 99999999999.99.
                        strError += inv.val >= 0 && inv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += inv.itms == null ? "<br/>itms is mandatory ...!!!" : "";

                        // As in b2cl, the errors collected above surface through the item loop's
                        // first pass and the check after it, not before the header is filled.
                        DataRow dr_a = dt_a.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["period"] = period1.ToString();
                        dr_a["invid"] = Convert.ToString(invcnt);
                        // cname is generated from the id, for example "EXPORT-812", as exports
                        // carry no customer name.
                        dr_a["cname"] = "EXPORT-" + Convert.ToString(invcnt);
                        dr_a["ex_tp"] = exp.exp_typ == null ? "" : exp.exp_typ == "WPAY" ? "01" : exp.exp_typ == "WOPAY" ? "02" : ""; //wpay=01,wopay=02
                        dr_a["chksum"] = inv.chksum == null ? "" : inv.chksum.ToString();
                        dr_a["inum"] = inv.inum == null ? "" : inv.inum.ToString();
                        dr_a["idt"] = inv.idt == null ? "" : inv.idt.ToString();
                        dr_a["val"] = inv.val == 0 ? "0" : inv.val.ToString();
                        dr_a["sbnum"] = inv.sbnum == null ? "" : inv.sbnum.ToString();
                        // sbdt is written only when present; otherwise the column stays DBNull
                        // instead of "".
                        if (inv.sbdt != null) { dr_a["sbdt"] = inv.sbdt.ToString(); }
                        // Export rows use the fixed code "99" for both pos and state_cd, with no
                        // getgststateCode lookup.
                        dr_a["pos"] = "99";
                        dr_a["state_cd"] = "99";
                        dr_a["nature"] = "exp";
                        dr_a["type"] = "Sales";
                        dr_a["supply_type"] = "out";
                        dr_a["inv_src"] = "J";
                        dr_a["portcd"] = inv.sbpcode == null ? "" : inv.sbpcode.ToString();

                        // Export items keep rt, txval and the amounts directly on the item, with
                        // no itm_det level. No num is stored for them.
                        foreach (Itm5 itm in inv.itms)
                        {
                            strError += itm.rt >= 0 && itm.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                            if (strError != "")
                            {
                                break;
                            }
                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            dr_Item["hsn_sc"] = itm.hsn_sc == null ? "" : itm.hsn_sc.ToString();
                            dr_Item["txval"] = itm.txval.ToString();
                            // With a non-zero iamt the rate is stored as is. With iamt 0, a WOPAY
                            // invoice still keeps rt, while any other type stores "0". So WOPAY
                            // with rt 18 and iamt 0 gives irt "18" and "18% Rated Item".
                            dr_Item["irt"] = itm.iamt == 0 ? exp.exp_typ != "WOPAY" ? "0" : itm.rt.ToString() : itm.rt.ToString();//wopay=02
                            dr_Item["iamt"] = itm.iamt.ToString();
                            dr_Item["csamt"] = itm.csamt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = "Sales";
                            dr_Item["inv_type"] = "B2";
                            dr_Item["itemtype"] = itm.rt == 0 ? "Nil Rated" : "Taxable";
                            dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString())) + "% Rated Item";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        if (strError != "")
                        {
                            // Header and rate errors are logged together under "exp", and the
                            // header row is held back.
                            inserterror("exp", inv.inum, strError);
                            continue;
                        }
                        dt_a.Rows.Add(dr_a);
                    }
                }
                #endregion Export
            }


            if (gstr1jmainc.cdn != null)
            {
                #region 9B-Credit/Debit Notes (Registered)
                // Notes are grouped by receiver ctin. The batch check runs once per group, as in
                // b2b.
                foreach (Cdn cdn in gstr1jmainc.cdn)
                {
                    if (Blkcnt > 1000)
                    {
                        BulkInsert(constr, dt_a, dt_Item);
                        Blkcnt = 0;
                    }
                    foreach (Nt nt in cdn.nt)
                    {
                        invcnt++;
                        strError = "";
                        // The receiver checks match b2b, but here the comparison is against the
                        // GSTIN taken from the JSON.
                        strError += validateGstin(cdn.ctin);
                        strError += cdn.ctin == jsonGstin ? "<br/>Receiver GSTIN can''t be same as Taxpayer GSTIN" : "";
                        strError += nt.nt_num != null ? (reginum.IsMatch(nt.nt_num) ? (nt.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!") : "<br/>Note no. is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!";
                        strError += nt.nt_dt != null ? (regnonEmptydate.IsMatch(nt.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!";
                        strError += nt.val >= 0 && nt.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        // Only note types C, D and R are accepted, compared exactly, so lower case
                        // is rejected.
                        strError += nt.ntty == "C" || nt.ntty == "D" || nt.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!";
                        strError += nt.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        // First-stage failures are logged under "cdn" with nt.inum, the original
                        // invoice number, as the key, not the note number.
                        if (strError != "")
                        {
                            inserterror("cdn", nt.inum, strError);
                            continue;
                        }
                        // The date comparison runs only after the note date has passed its
                        // presence and pattern check. A negative result from compairDate adds the
                        // "not less" error.
                        strError += compairDate(nt.nt_dt, nt.idt) < 0 ? "<br/>Note Date not less then idt" : "";
                        // Looks through the rows currently in dt_a for one with the same inum and
                        // idt as the invoice this note refers to, but with a different ctin. Such
                        // a match rejects the note and the message quotes the first matching ctin.
                        // Rows already flushed by BulkInsert are searched only if they are still
                        // held in dt_a.
                        if (dt_a.Select("ctin<>'" + cdn.ctin + "' and inum='" + nt.inum + "' and idt='" + nt.idt + "'").Length != 0)
                        {
                            // The filter is run a second time only to read the ctin of the first
                            // match for the message.
                            DataRow[] b2brow = dt_a.Select("ctin<>'" + cdn.ctin + "' and inum='" + nt.inum + "' and idt='" + nt.idt + "'");
                            strError += "<br/>b2b and cdn invoice no (" + nt.inum + ") and Date (" + nt.idt + ") Same but ctin of b2b (" + b2brow[0]["ctin"] + ") and cdnr (" + cdn.ctin + ") are  Different.";
                        }
                        if (strError != "")
                        {
                            inserterror("cdn", nt.inum, strError);
                            continue;
                        }
                        // Counted only once every header and cross-check has passed; a bad item
                        // rate can still drop the note.
                        Blkcnt++;
                        DataRow dr_a = dt_a.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["period"] = period1.ToString();
                        dr_a["invid"] = Convert.ToString(invcnt);
                        dr_a["ctin"] = cdn.ctin == null ? "" : cdn.ctin.ToString();
                        dr_a["etin"] = nt.etin == null ? "" : nt.etin.ToString();
                        // state_cd is the raw first two characters of ctin, not passed through
                        // getgststateCode. No pos is set for cdn rows.
                        dr_a["state_cd"] = cdn.ctin == null ? "" : cdn.ctin.Substring(0, 2);
                        dr_a["chksum"] = nt.chksum == null ? "" : nt.chksum.ToString();
                        dr_a["PreGST"] = nt.p_gst == null ? "" : nt.p_gst.ToString();
                        // For notes, inum and idt hold the note's own number and date. The
                        // referenced invoice's number and date go to DN_invNo and DN_invDate.
                        dr_a["inum"] = nt.nt_num == null ? "" : nt.nt_num.ToString();
                        dr_a["idt"] = nt.nt_dt == null ? "" : nt.nt_dt.ToString();
                        dr_a["DN_invNo"] = nt.inum == null ? "" : nt.inum.ToString(); ;
                        if (nt.idt != null) { dr_a["DN_invDate"] = nt.idt == null ? "" : nt.idt.ToString(); }
                        dr_a["rsn"] = nt.rsn == null ? "" : nt.rsn.ToString();
                        dr_a["val"] = nt.val;
                        dr_a["rchrg"] = nt.rchrg == null ? "N" : nt.rchrg.ToString();
                        // Notes from cdn, cdnr and cdnur all store nature "cdnr". The duplicate
                        // check in cdnur depends on this shared value.
                        dr_a["nature"] = "cdnr";
                        // Any type other than "C", including "R", is stored as "Debit Note".
                        dr_a["type"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";//C:Credit Note,D:Debit Note, ,R:Refund Voucher
                        dr_a["supply_type"] = "out";
                        dr_a["inv_src"] = "J";
                        foreach (Itm3 itm in nt.itms)
                        {
                            strError += itm.itm_det.rt >= 0 && itm.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                            if (strError != "")
                            {
                                break;
                            }
                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            dr_Item["num"] = itm.num.ToString();
                            dr_Item["txval"] = itm.itm_det.txval.ToString();
                            dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                            dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["camt"] = itm.itm_det.camt.ToString();
                            dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["samt"] = itm.itm_det.samt.ToString();
                            dr_Item["csamt"] = itm.itm_det.csamt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";//C:Credit Note,D:Debit Note, ,R:Refund Voucher
                            // inv_type keeps the raw note type letter (C, D or R) rather than the
                            // "B2" used by sales rows.
                            dr_Item["inv_type"] = nt.ntty;
                            dr_Item["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                            dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString()) + Convert.ToDecimal(dr_Item["crt"].ToString()) + Convert.ToDecimal(dr_Item["srt"].ToString())) + "% Rated Item";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        if (strError != "")
                        {
                            // Rate errors are logged under "cdn"; earlier items may already be in
                            // dt_Item.
                            inserterror("cdn", nt.inum, strError);
                            continue;
                        }
                        dt_a.Rows.Add(dr_a);
                    }
                }
                #endregion 9B-Credit/Debit Notes (Registered)
            }


            if (gstr1jmainc.cdnr != null)
            {
                #region 9B-Credit/Debit Notes (Unregistered)
                // Handles cdnr groups exactly like cdn, except that the place of supply is stored
                // and errors are logged under "cdnr".
                foreach (Cdnr cdnr in gstr1jmainc.cdnr)
                {
                    if (Blkcnt > 1000)
                    {
                        BulkInsert(constr, dt_a, dt_Item);
                        Blkcnt = 0;
                    }
                    // Each note takes its own id before validation.
                    foreach (Nt nt in cdnr.nt)
                    {
                        invcnt++;
                        strError = "";
                        // The same receiver GSTIN checks as cdn, against the JSON GSTIN.
                        strError += validateGstin(cdnr.ctin);
                        strError += cdnr.ctin == jsonGstin ? "<br/>Receiver GSTIN can''t be same as Taxpayer GSTIN" : "";
                        strError += nt.nt_num != null ? (reginum.IsMatch(nt.nt_num) ? (nt.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!") : "<br/>Note no. is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!";
                        strError += nt.nt_dt != null ? (regnonEmptydate.IsMatch(nt.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!";
                        strError += nt.val >= 0 && nt.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += nt.ntty == "C" || nt.ntty == "D" || nt.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!";
                        strError += nt.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        // Failures are keyed by the referenced invoice number, as in cdn.
                        if (strError != "")
                        {
                            inserterror("cdnr", nt.inum, strError);
                            continue;
                        }
                        // The date check runs only after the basic checks pass, as in cdn.
                        strError += compairDate(nt.nt_dt, nt.idt) < 0 ? "<br/>Note Date not less then idt" : "";
                        // The same cross-check against dt_a rows that share invoice number and
                        // date but have another ctin.
                        if (dt_a.Select("ctin<>'" + cdnr.ctin + "' and inum='" + nt.inum + "' and idt='" + nt.idt + "'").Length != 0)
                        {
                            DataRow[] b2brow = dt_a.Select("ctin<>'" + cdnr.ctin + "' and inum='" + nt.inum + "' and idt='" + nt.idt + "'");
                            strError += "<br/>b2b and cdnr invoice no (" + nt.inum + ") and Date (" + nt.idt + ") Same but ctin of b2b (" + b2brow[0]["ctin"] + ") and cdnr (" + cdnr.ctin + ") are  Different.";
                        }
                        if (strError != "")
                        {
                            inserterror("cdnr", nt.inum, strError);
                            continue;
                        }
                        Blkcnt++;
                        DataRow dr_a = dt_a.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["period"] = period1.ToString();
                        dr_a["invid"] = Convert.ToString(invcnt);
                        dr_a["ctin"] = cdnr.ctin == null ? "" : cdnr.ctin.ToString();
                        dr_a["etin"] = nt.etin == null ? "" : nt.etin.ToString();
                        // pos is copied from the note as given, without getgststateCode, unlike
                        // state_cd's source in b2b.
                        dr_a["pos"] = nt.pos == null ? "" : nt.pos.ToString();
                        // state_cd again comes from the raw first two characters of ctin.
                        dr_a["state_cd"] = cdnr.ctin == null ? "" : cdnr.ctin.Substring(0, 2);
                        dr_a["chksum"] = nt.chksum == null ? "" : nt.chksum.ToString();
                        dr_a["PreGST"] = nt.p_gst == null ? "" : nt.p_gst.ToString();
                        dr_a["inum"] = nt.nt_num == null ? "" : nt.nt_num.ToString();
                        dr_a["idt"] = nt.nt_dt == null ? "" : nt.nt_dt.ToString();
                        dr_a["DN_invNo"] = nt.inum == null ? "" : nt.inum.ToString(); ;
                        if (nt.idt != null) { dr_a["DN_invDate"] = nt.idt == null ? "" : nt.idt.ToString(); }
                        dr_a["rsn"] = nt.rsn == null ? "" : nt.rsn.ToString();
                        dr_a["val"] = nt.val;
                        dr_a["rchrg"] = nt.rchrg == null ? "N" : nt.rchrg.ToString();
                        // Stored with nature "cdnr", the same as cdn rows.
                        dr_a["nature"] = "cdnr";
                        dr_a["type"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";
                        dr_a["supply_type"] = "out";
                        dr_a["inv_src"] = "J";
                        // The item rows follow the same rate split and rate check as cdn.
                        foreach (Itm3 itm in nt.itms)
                        {
                            strError += itm.itm_det.rt >= 0 && itm.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                            if (strError != "")
                            {
                                break;
                            }
                            DataRow dr_Item = dt_Item.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["invid"] = Convert.ToString(invcnt);
                            dr_Item["num"] = itm.num.ToString();
                            dr_Item["txval"] = itm.itm_det.txval.ToString();
                            dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                            dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["camt"] = itm.itm_det.camt.ToString();
                            dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["samt"] = itm.itm_det.samt.ToString();
                            dr_Item["csamt"] = itm.itm_det.csamt.ToString();
                            dr_Item["supply_type"] = "out";
                            dr_Item["type"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";
                            dr_Item["inv_type"] = nt.ntty;
                            dr_Item["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                            dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString()) + Convert.ToDecimal(dr_Item["crt"].ToString()) + Convert.ToDecimal(dr_Item["srt"].ToString())) + "% Rated Item";
                            dt_Item.Rows.Add(dr_Item);
                        }
                        if (strError != "")
                        {
                            // A rate failure drops the note header; item rows already added stay.
                            inserterror("cdnr", nt.inum, strError);
                            continue;
                        }
                        dt_a.Rows.Add(dr_a);
                    }
                }
                #endregion 9B-Credit/Debit Notes (Unregistered)
            }


            if (gstr1jmainc.cdnur != null)
            {
                #region 9B-Credit/Debit Notes (UNRegistered)
                // cdnur entries are single notes with no receiver GSTIN and no grouping. They
                // neither count toward nor trigger a flush.
                foreach (Cdnur cdnur in gstr1jmainc.cdnur)
                {
                    invcnt++;
                    strError = "";
                    strError += cdnur.nt_num != null ? (reginum.IsMatch(cdnur.nt_num) ? (cdnur.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!") : "<br/>Note no.is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!";
                    strError += cdnur.nt_dt != null ? (regnonEmptydate.IsMatch(cdnur.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!";
                    strError += cdnur.val >= 0 && cdnur.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                    strError += cdnur.ntty == "C" || cdnur.ntty == "D" || cdnur.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!";
                    strError += cdnur.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                    // Any row still in dt_a with nature "cdnr" and the same note number rejects
                    // the entry. Because cdn and cdnr also write nature "cdnr", this catches
                    // numbers used by registered notes as well as by an earlier cdnur entry.
                    DataRow drx = dt_a.Select("inum='" + cdnur.nt_num + "' and nature ='cdnr'").FirstOrDefault();
                    if (drx != null)
                    {
                        strError += "<br/> Duplicate Note no.(" + cdnur.nt_num + ") in cdnur...!!!";
                    }
                    if (strError != "")
                    {
                        // Errors in this section are keyed by cdnur.inum, the referenced invoice
                        // number.
                        inserterror("cdnur", cdnur.inum, strError);
                        continue;
                    }
                    // The date comparison is a separate stage, reached only when the earlier
                    // checks found nothing.
                    strError += compairDate(cdnur.nt_dt, cdnur.idt) < 0 ? "<br/>Note Date not less then idt...!!!" : "";
                    if (strError != "")
                    {
                        inserterror("cdnur", cdnur.inum, strError);
                        continue;
                    }
                    DataRow dr_a = dt_a.NewRow();
                    dr_a["codeno"] = codeno;
                    dr_a["period"] = period1.ToString();
                    dr_a["invid"] = Convert.ToString(invcnt);
                    dr_a["chksum"] = cdnur.chksum == null ? "" : cdnur.chksum.ToString();
                    dr_a["PreGST"] = cdnur.p_gst == null ? "" : cdnur.p_gst.ToString();
                    dr_a["inum"] = cdnur.nt_num == null ? "" : cdnur.nt_num.ToString();
                    dr_a["idt"] = cdnur.nt_dt == null ? "" : cdnur.nt_dt.ToString();
                    dr_a["DN_invNo"] = cdnur.inum == null ? "" : cdnur.inum.ToString();
                    if (cdnur.idt != null) { dr_a["DN_invDate"] = cdnur.idt == null ? "" : cdnur.idt.ToString(); }
                    dr_a["rsn"] = cdnur.rsn == null ? "" : cdnur.rsn.ToString();
                    // Reverse charge is fixed to "N" because the entry carries no rchrg value.
                    dr_a["rchrg"] = "N";
                    dr_a["val"] = cdnur.val;
                    // Stored under the shared note nature "cdnr", which later cdnur entries'
                    // duplicate checks will see.
                    dr_a["nature"] = "cdnr";
                    dr_a["type"] = cdnur.ntty == "C" ? "Credit Note" : "Debit Note";//C,D,R,AC,AD and AR.
                    dr_a["supply_type"] = "out";
                    dr_a["inv_src"] = "J";
                    dr_a["DN_OrgInvNature"] = cdnur.typ == null ? "" : cdnur.typ.ToString(); //B2B,B2CL,EXPWP,EXPWoP.
                    foreach (Itm4 itm in cdnur.itms)
                    {
                        // The same 0-100 rate check and early break as the other note sections.
                        strError += itm.itm_det.rt >= 0 && itm.itm_det.rt <= 100 ? "" : "<br/>Rate Cannot be Greater then 100...!!!";
                        if (strError != "")
                        {
                            break;
                        }
                        DataRow dr_Item = dt_Item.NewRow();
                        dr_Item["codeno"] = codeno;
                        dr_Item["period"] = period1.ToString();
                        dr_Item["invid"] = Convert.ToString(invcnt);
                        dr_Item["num"] = itm.num.ToString();
                        dr_Item["txval"] = itm.itm_det.txval.ToString();
                        dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                        dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                        dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                        dr_Item["camt"] = itm.itm_det.camt.ToString();
                        dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                        dr_Item["samt"] = itm.itm_det.samt.ToString();
                        dr_Item["csamt"] = itm.itm_det.csamt.ToString();
                        dr_Item["supply_type"] = "out";
                        dr_Item["type"] = cdnur.ntty == "C" ? "Credit Note" : "Debit Note";//C,D,R,AC,AD and AR.
                        dr_Item["inv_type"] = cdnur.ntty;
                        dr_Item["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                        dr_Item["desc"] = Convert.ToString(Convert.ToDecimal(dr_Item["irt"].ToString()) + Convert.ToDecimal(dr_Item["crt"].ToString()) + Convert.ToDecimal(dr_Item["srt"].ToString())) + "% Rated Item";
                        dt_Item.Rows.Add(dr_Item);
                    }
                    if (strError != "")
                    {
                        // A rate failure here is logged under section name "cdnr", while the
                        // earlier stages of the same entry log under "cdnur".
                        inserterror("cdnr", cdnur.inum, strError);
                        continue;
                    }
                    dt_a.Rows.Add(dr_a);
                }
                #endregion 9B-Credit/Debit Notes (UNRegistered)
            }
            // Sends every original-section row queued since the last batch flush, including b2cl,
            // nil, exp and cdnur rows that never triggered a flush themselves. It is called
            // unconditionally, whether or not any section was present.
            BulkInsert(constr, dt_a, dt_Item);

            #region a-Advance
            if (gstr1jmainc.at != null)
            {
                // The advance table's column names equal the destination column names, and the
                // bulk copy below maps them by name. Columns this loop never assigns go out as
                // DBNull.
                DataTable dt_aa = new DataTable("adv");
                dt_aa.Columns.Add("Client_Id");
                dt_aa.Columns.Add("FinYear");
                dt_aa.Columns.Add("Period");
                dt_aa.Columns.Add("RowIndex");
                dt_aa.Columns.Add("RecName");
                dt_aa.Columns.Add("GSTIN");
                dt_aa.Columns.Add("StateName");
                dt_aa.Columns.Add("Pos");
                dt_aa.Columns.Add("DocNo");
                dt_aa.Columns.Add("DocDate");
                dt_aa.Columns.Add("HSN");
                dt_aa.Columns.Add("Qty");
                dt_aa.Columns.Add("Unit");
                dt_aa.Columns.Add("AdvAmt");
                dt_aa.Columns.Add("InvValue");
                dt_aa.Columns.Add("InvTaxValue");
                dt_aa.Columns.Add("IGST_Rate");
                dt_aa.Columns.Add("IGST_Amt");
                dt_aa.Columns.Add("CGST_Rate");
                dt_aa.Columns.Add("CGST_Amt");
                dt_aa.Columns.Add("SGST_Rate");
                dt_aa.Columns.Add("SGST_Amt");
                dt_aa.Columns.Add("Cess_Rate");
                dt_aa.Columns.Add("Cess_Amt");
                dt_aa.Columns.Add("supplytype");
                dt_aa.Columns.Add("HSNServ_Name");
                dt_aa.Columns.Add("ItemType");
                dt_aa.Columns.Add("BranchId");
                // Each item of an advance entry becomes its own row. The id comes from the same
                // invcnt counter the original sections used, so advance RowIndex values continue
                // after the last original id.
                foreach (At item in gstr1jmainc.at)
                {
                    foreach (Itm6 itm in item.itms)
                    {
                        invcnt++;
                        strError = "";
                        // pos is held at entry level, so a bad pos rejects every item of the
                        // entry. Each rejected item is logged separately, keyed by pos.
                        strError += item.pos != null ? (regpos.IsMatch(item.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += itm.ad_amt >= 0 && itm.ad_amt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!";
                        // Rates must be 0-100 here, and each amount must lie between 0 and
                        // 99999999999.99.
                        strError += itm.rt >= 0 && itm.rt <= 100 ? "" : "<br/>rt Greater Then 0 and less then 100!!!";
                        strError += itm.iamt >= 0 && itm.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!";
                        strError += itm.csamt >= 0 && itm.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!";
                        strError += itm.samt >= 0 && itm.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!";
                        strError += itm.camt >= 0 && itm.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!";
                        if (strError != "")
                        {
                            inserterror("at", item.pos, strError);
                            continue;
                        }
                        DataRow drw = dt_aa.NewRow();
                        drw["Client_Id"] = codeno;
                        drw["FinYear"] = Year.ToString();
                        drw["period"] = period1.ToString();
                        drw["RowIndex"] = Convert.ToString(invcnt);
                        drw["RecName"] = "At";
                        // The converted place of supply must be a key in dicstate, or the indexer
                        // throws KeyNotFoundException and the import stops. Both Pos and StateName
                        // receive the state name, not the code.
                        drw["Pos"] = dicstate[getgststateCode(item.pos)] == "" ? "" : dicstate[getgststateCode(item.pos)].ToString();
                        drw["StateName"] = dicstate[getgststateCode(item.pos)] == "" ? "" : dicstate[getgststateCode(item.pos)].ToString();
                        // The document number is generated from the id, for example "At-905", and
                        // the document date is the first of the period.
                        drw["DocNo"] = "At-" + Convert.ToString(invcnt);
                        drw["DocDate"] = "01-" + period.ToString() + "-" + finyear.ToString();
                        // The advance amount fills AdvAmt, InvValue and InvTaxValue alike; zero is
                        // written as "0".
                        drw["AdvAmt"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        drw["InvValue"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        drw["InvTaxValue"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        // The rates are split as for invoices. For rt 18 with camt 90 and samt 90
                        // this gives IGST_Rate 0, CGST_Rate 9 and SGST_Rate 9. Cess_Rate repeats
                        // rt whenever a cess amount exists.
                        drw["IGST_Rate"] = itm.iamt == 0 ? "0" : itm.rt.ToString();
                        drw["IGST_Amt"] = itm.iamt.ToString();
                        drw["CGST_Rate"] = itm.camt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["CGST_Amt"] = itm.camt.ToString();
                        drw["SGST_Rate"] = itm.samt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["SGST_Amt"] = itm.samt.ToString();
                        drw["Cess_Rate"] = itm.csamt == 0 ? "0" : itm.rt.ToString();
                        drw["Cess_Amt"] = itm.csamt.ToString();
                        drw["supplytype"] = "out";
                        drw["ItemType"] = itm.rt == 0 ? "Nil Rated" : "Taxable";
                        dt_aa.Rows.Add(drw);
                    }
                }
                // The copy runs only when at least one item passed. An entry list with only
                // rejects writes nothing.
                if (dt_aa.Rows.Count > 0)
                {
                    // SqlBulkCopy writes straight into the destination table, bypassing the
                    // procedure helpers. Each mapping pairs a source column name with a
                    // destination name.
                    using (SqlBulkCopy bulkcopy = new SqlBulkCopy(constr))
                    {
                        bulkcopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkcopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkcopy.ColumnMappings.Add("Period", "Period");
                        bulkcopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkcopy.ColumnMappings.Add("RecName", "RecName");
                        bulkcopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkcopy.ColumnMappings.Add("StateName", "StateName");
                        bulkcopy.ColumnMappings.Add("Pos", "Pos");
                        bulkcopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkcopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkcopy.ColumnMappings.Add("HSN", "HSN");
                        bulkcopy.ColumnMappings.Add("Qty", "Qty");
                        bulkcopy.ColumnMappings.Add("Unit", "Unit");
                        bulkcopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkcopy.ColumnMappings.Add("InvValue", "InvValue");
                        bulkcopy.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                        bulkcopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkcopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkcopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkcopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkcopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkcopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkcopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkcopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkcopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkcopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkcopy.ColumnMappings.Add("ItemType", "ItemType");
                        bulkcopy.ColumnMappings.Add("BranchId", "BranchId");
                        // The destination is a fixed table in tempdb, so the server-side
                        // validation can read it from there.
                        bulkcopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                        // BulkCopyTimeout is in seconds, so a copy may run up to 1000 seconds
                        // before it fails.
                        bulkcopy.BulkCopyTimeout = 1000;
                        bulkcopy.WriteToServer(dt_aa);
                        bulkcopy.Close();
                    }
                }
            }
            #endregion 4-Advance

            #region 5-TX Pad
            if (gstr1jmainc.txpd != null)
            {
                // Tax-paid advances get their own table. It uses InvNo/InvDate instead of
                // DocNo/DocDate and has no InvValue or InvTaxValue column.
                DataTable dt_aapd = new DataTable("txpd");
                dt_aapd.Columns.Add("Client_Id");
                dt_aapd.Columns.Add("FinYear");
                dt_aapd.Columns.Add("Period");
                dt_aapd.Columns.Add("RowIndex");
                dt_aapd.Columns.Add("RecName");
                dt_aapd.Columns.Add("GSTIN");
                dt_aapd.Columns.Add("StateName");
                dt_aapd.Columns.Add("Pos");
                dt_aapd.Columns.Add("InvNo");
                dt_aapd.Columns.Add("InvDate");
                dt_aapd.Columns.Add("HSN");
                dt_aapd.Columns.Add("Qty");
                dt_aapd.Columns.Add("Unit");
                dt_aapd.Columns.Add("AdvAmt");
                dt_aapd.Columns.Add("IGST_Rate");
                dt_aapd.Columns.Add("IGST_Amt");
                dt_aapd.Columns.Add("CGST_Rate");
                dt_aapd.Columns.Add("CGST_Amt");
                dt_aapd.Columns.Add("SGST_Rate");
                dt_aapd.Columns.Add("SGST_Amt");
                dt_aapd.Columns.Add("Cess_Rate");
                dt_aapd.Columns.Add("Cess_Amt");
                dt_aapd.Columns.Add("supplytype");
                dt_aapd.Columns.Add("HSNServ_Name");
                dt_aapd.Columns.Add("ItemType");
                dt_aapd.Columns.Add("BranchId");
                foreach (Txpd txpd in gstr1jmainc.txpd)
                {
                    // As with at, one row per item, with ids continuing from invcnt.
                    foreach (Itm14 itm in txpd.itms)
                    {
                        invcnt++;
                        strError = "";
                        strError += txpd.pos != null ? (regpos.IsMatch(txpd.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += itm.ad_amt >= 0 && itm.ad_amt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!";
                        // The same range checks as the at section, with rates 0-100.
                        strError += itm.rt >= 0 && itm.rt <= 100 ? "" : "<br/>rt Greater Then 0 and less then 100!!!";
                        strError += itm.iamt >= 0 && itm.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!";
                        strError += itm.csamt >= 0 && itm.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!";
                        strError += itm.samt >= 0 && itm.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!";
                        strError += itm.camt >= 0 && itm.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!";
                        if (strError != "")
                        {
                            // Errors are logged under "Txpd", keyed by the entry's pos.
                            inserterror("Txpd", txpd.pos, strError);
                            continue;
                        }
                        DataRow drw = dt_aapd.NewRow();
                        drw["Client_Id"] = codeno;
                        drw["FinYear"] = Year.ToString();
                        drw["period"] = period1.ToString();
                        drw["RowIndex"] = Convert.ToString(invcnt);
                        drw["RecName"] = "txpd";
                        // Only Pos receives the state name here; StateName is left unassigned. The
                        // test is for null rather than "", and a pos missing from dicstate still
                        // throws on the indexer.
                        drw["Pos"] = dicstate[getgststateCode(txpd.pos)] == null ? "" : dicstate[getgststateCode(txpd.pos)].ToString();
                        // The invoice number is generated as "txpd-<id>" and dated the first of
                        // the period.
                        drw["InvNo"] = "txpd-" + Convert.ToString(invcnt);
                        drw["InvDate"] = "01-" + period.ToString() + "-" + finyear.ToString();
                        drw["AdvAmt"] = itm.ad_amt.ToString();
                        // The same rate split as for at; Cess_Rate repeats rt when a cess amount
                        // exists.
                        drw["IGST_Rate"] = itm.iamt == 0 ? "0" : itm.rt.ToString();
                        drw["IGST_Amt"] = itm.iamt.ToString();
                        drw["CGST_Rate"] = itm.camt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["CGST_Amt"] = itm.camt.ToString();
                        drw["SGST_Rate"] = itm.samt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["SGST_Amt"] = itm.samt.ToString();
                        drw["Cess_Rate"] = itm.csamt == 0 ? "0" : itm.rt.ToString();
                        drw["Cess_Amt"] = itm.csamt.ToString();
                        drw["supplytype"] = "out";
                        drw["ItemType"] = itm.rt == 0 ? "Nil Rated" : "Taxable";
                        dt_aapd.Rows.Add(drw);
                    }
                }
                if (dt_aapd.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkcopy = new SqlBulkCopy(constr))
                    {
                        bulkcopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkcopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkcopy.ColumnMappings.Add("Period", "Period");
                        bulkcopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkcopy.ColumnMappings.Add("RecName", "RecName");
                        bulkcopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkcopy.ColumnMappings.Add("StateName", "StateName");
                        bulkcopy.ColumnMappings.Add("Pos", "Pos");
                        bulkcopy.ColumnMappings.Add("InvNo", "InvNo");
                        bulkcopy.ColumnMappings.Add("InvDate", "InvDate");
                        bulkcopy.ColumnMappings.Add("HSN", "HSN");
                        bulkcopy.ColumnMappings.Add("Qty", "Qty");
                        bulkcopy.ColumnMappings.Add("Unit", "Unit");
                        bulkcopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkcopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkcopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkcopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkcopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkcopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkcopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkcopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkcopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkcopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkcopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkcopy.ColumnMappings.Add("ItemType", "ItemType");
                        bulkcopy.ColumnMappings.Add("BranchId", "BranchId");
                        // Written to its own tempdb table, separate from the at rows.
                        bulkcopy.DestinationTableName = "[tempdb].[dbo].tbl_gst_XL_AdvPayInvoice";
                        bulkcopy.BulkCopyTimeout = 1000;
                        bulkcopy.WriteToServer(dt_aapd);
                        bulkcopy.Close();
                    }
                }
            }
            #endregion 5-TX Pad

            #region 10,11,12,13A,13B,B2BA
            #region 10-B2BA
            // Header table shared by every amendment section (b2ba, b2cla, b2csa, cdnra, cdnura,
            // expa). Each section passes this same table to bulkinert_amd when it finishes.
            DataTable dt_a_amt = new DataTable("b2ba");
            dt_a_amt.Columns.Add("codeno");
            dt_a_amt.Columns.Add("finyear");
            dt_a_amt.Columns.Add("BranchId");
            dt_a_amt.Columns.Add("VoucherType");
            dt_a_amt.Columns.Add("period");
            dt_a_amt.Columns.Add("GSTIN");
            dt_a_amt.Columns.Add("StateCode");
            dt_a_amt.Columns.Add("RecName");
            dt_a_amt.Columns.Add("VOUCHER_Id");
            dt_a_amt.Columns.Add("type");
            dt_a_amt.Columns.Add("Pos_code");
            dt_a_amt.Columns.Add("supplytype");
            dt_a_amt.Columns.Add("InvValue");
            dt_a_amt.Columns.Add("IndRevCharge");
            dt_a_amt.Columns.Add("inum");
            dt_a_amt.Columns.Add("idt");
            dt_a_amt.Columns.Add("OrgInum");
            dt_a_amt.Columns.Add("Orgidt");
            dt_a_amt.Columns.Add("Nature");
            dt_a_amt.Columns.Add("nt_num");
            dt_a_amt.Columns.Add("nt_dt");
            dt_a_amt.Columns.Add("org_nt_num");
            dt_a_amt.Columns.Add("org_nt_dt");
            dt_a_amt.Columns.Add("ntty");
            dt_a_amt.Columns.Add("invNature");
            dt_a_amt.Columns.Add("rsn");
            dt_a_amt.Columns.Add("Reccat");
            dt_a_amt.Columns.Add("ExportType");
            dt_a_amt.Columns.Add("PortCode");
            dt_a_amt.Columns.Add("BillNo");
            dt_a_amt.Columns.Add("BillDate");

            // Item table for the amendment headers, linked to them through VOUCHER_Id taken from
            // invcntamt.
            DataTable dt_Item_amt = new DataTable("b2baDet");
            dt_Item_amt.Columns.Add("VOUCHER_Id");
            dt_Item_amt.Columns.Add("codeno");
            dt_Item_amt.Columns.Add("BranchId");
            dt_Item_amt.Columns.Add("finyear");
            dt_Item_amt.Columns.Add("period");
            dt_Item_amt.Columns.Add("hsn_sc");
            dt_Item_amt.Columns.Add("desc");
            dt_Item_amt.Columns.Add("txval");
            dt_Item_amt.Columns.Add("inum");
            dt_Item_amt.Columns.Add("idt");
            dt_Item_amt.Columns.Add("qty");
            dt_Item_amt.Columns.Add("irt");
            dt_Item_amt.Columns.Add("iamt");
            dt_Item_amt.Columns.Add("crt");
            dt_Item_amt.Columns.Add("camt");
            dt_Item_amt.Columns.Add("srt");
            dt_Item_amt.Columns.Add("samt");
            dt_Item_amt.Columns.Add("CessRate");
            dt_Item_amt.Columns.Add("CessAmt");
            dt_Item_amt.Columns.Add("igstavbl");
            dt_Item_amt.Columns.Add("cgstavbl");
            dt_Item_amt.Columns.Add("sgstavbl");
            dt_Item_amt.Columns.Add("cessavbl");
            dt_Item_amt.Columns.Add("txtype");
            dt_Item_amt.Columns.Add("supplytype");
            dt_Item_amt.Columns.Add("type");
            dt_Item_amt.Columns.Add("VoucherType");

            if (gstr1jmainc.b2ba != null)
            {
                // Each b2ba group is one receiver ctin with its amended invoices.
                foreach (B2ba b2ba in gstr1jmainc.b2ba)
                {
                    foreach (Inv5 item in b2ba.inv)
                    {
                        // The amendment counter advances for every attempted invoice, so rejected
                        // amendments leave gaps in VOUCHER_Id.
                        invcntamt++;
                        strError = "";
                        strError += validateGstin(b2ba.ctin);
                        // Compared against the JSON GSTIN; the message has no "<br/>" prefix.
                        strError += b2ba.ctin == jsonGstin ? "Receiver GSTIN can''t be same as Taxpayer GSTIN" : "";
                        strError += !string.IsNullOrEmpty(item.etin) ? (regetin.IsMatch(item.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                        strError += item.inum != null ? (reginum.IsMatch(item.inum) ? (item.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                        strError += item.idt != null ? (regnonEmptydate.IsMatch(item.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                        // Both the amended and the original invoice number and date must be
                        // present and valid, with numbers of at most 16 characters.
                        strError += item.oinum != null ? (reginum.IsMatch(item.oinum) ? (item.oinum.Length < 17 ? "" : "<br/>Original Invoice no. is Max 16 Charater....!!!") : "<br/>Original Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Original Invoice no. is mandatory ...!!!";
                        strError += item.oidt != null ? (regnonEmptydate.IsMatch(item.oidt) ? "" : "<br/>Original Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Original Invoice Date is mandatory ...!!!";
                        strError += item.pos != null ? (regpos.IsMatch(item.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += item.val >= 0 && item.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += item.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        // Rejected amendments are logged under "b2ba" with the new invoice number.
                        // Amendment items have no rate check, so an invoice that passes here is
                        // always kept whole.
                        if (strError != "")
                        {
                            inserterror("b2ba", item.inum, strError);
                            continue;
                        }
                        // The header is added before its items. With no item-level rejection in
                        // this section that order cannot leave an orphan header.
                        DataRow dr_a = dt_a_amt.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["finyear"] = Convert.ToString(Year);
                        dr_a["period"] = period1.ToString();
                        dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        dr_a["GSTIN"] = b2ba.ctin == null ? "" : b2ba.ctin.ToString();
                        // StateCode comes from the receiver's first two GSTIN characters, or from
                        // pos when ctin is null, converted with getgststateCode.
                        dr_a["StateCode"] = getgststateCode(b2ba.ctin == null ? item.pos.ToString() : b2ba.ctin.Substring(0, 2));
                        dr_a["Pos_code"] = getgststateCode(item.pos.ToString());
                        dr_a["InvValue"] = item.val.ToString();
                        dr_a["IndRevCharge"] = item.rchrg == null ? "N" : item.rchrg.ToString();
                        dr_a["inum"] = item.inum == null ? "" : item.inum.ToString();
                        dr_a["idt"] = item.idt == null ? "" : item.idt.ToString();
                        dr_a["OrgInum"] = item.oinum == null ? "" : item.oinum.ToString();
                        dr_a["Orgidt"] = item.oidt == null ? "" : item.oidt.ToString();
                        dr_a["Reccat"] = item.inv_typ == null ? "" : item.inv_typ == "R" ? "Regular" : (item.inv_typ == "SEWP" || item.inv_typ == "SEWOP" ? "SEZ" : item.inv_typ == "DE" ? "EOU" : "");//B2B=>R=Regualr.SEWP,SEWOP=SEZ,DE=EOU
                        dr_a["ExportType"] = item.inv_typ == null ? "" : item.inv_typ == "SEWP" ? "01" : item.inv_typ == "SEWOP" ? "02" : "";//SEWP=01,SEWOP=02
                        // Nature keeps the original section name "b2b". RecName "b2ba" and type
                        // "Sales_amd" mark the row as an amendment.
                        dr_a["Nature"] = "b2b";
                        dr_a["supplytype"] = "out";
                        dr_a["type"] = "Sales_amd";
                        dr_a["VoucherType"] = "Sales";
                        dr_a["RecName"] = "b2ba";
                        dt_a_amt.Rows.Add(dr_a);
                        foreach (Itm7 itm in item.itms)
                        {
                            DataRow dr_Item = dt_Item_amt.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["finyear"] = Convert.ToString(Year);
                            dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                            // Every amendment item is described as "Other", not by a computed
                            // rate.
                            dr_Item["desc"] = "Other";
                            dr_Item["inum"] = item.inum == null ? "" : item.inum.ToString();
                            dr_Item["txval"] = itm.itm_det.txval.ToString();
                            dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                            // The available-credit columns copy the matching tax amounts one for
                            // one.
                            dr_Item["igstavbl"] = itm.itm_det.iamt.ToString();
                            dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["camt"] = itm.itm_det.camt.ToString();
                            dr_Item["cgstavbl"] = itm.itm_det.camt.ToString();
                            dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["samt"] = itm.itm_det.samt.ToString();
                            dr_Item["sgstavbl"] = itm.itm_det.samt.ToString();
                            // CessRate repeats rt whenever a cess amount exists, as in the advance
                            // sections.
                            dr_Item["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["CessAmt"] = itm.itm_det.csamt.ToString();
                            dr_Item["cessavbl"] = itm.itm_det.csamt.ToString();
                            dr_Item["txtype"] = "Taxable";
                            dr_Item["supplytype"] = "out";
                            dr_Item["type"] = "Sales_amd";
                            dr_Item["VoucherType"] = "Sales";
                            dt_Item_amt.Rows.Add(dr_Item);
                        }
                    }
                }
                // Sends the b2ba rows through bulkinert_amd with the shared amendment tables;
                // later amendment sections call it again with the same tables.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 10-B2BA

            #region 11-B2CLA
            if (gstr1jmainc.b2cla != null)
            {
                // Each b2cla group carries one place of supply, used for all its amended invoices.
                foreach (B2cla b2cla in gstr1jmainc.b2cla)
                {
                    foreach (Inv6 inv1 in b2cla.inv)
                    {
                        invcntamt++;
                        strError = "";
                        // A bad group pos rejects every invoice in the group, and each is logged
                        // separately.
                        strError += b2cla.pos != null ? (regpos.IsMatch(b2cla.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += !string.IsNullOrEmpty(inv1.etin) ? (regetin.IsMatch(inv1.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                        strError += inv1.inum != null ? (reginum.IsMatch(inv1.inum) ? (inv1.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                        strError += inv1.idt != null ? (regnonEmptydate.IsMatch(inv1.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                        strError += inv1.oinum != null ? (reginum.IsMatch(inv1.oinum) ? (inv1.oinum.Length < 17 ? "" : "<br/>Original Invoice no. is Max 16 Charater....!!!") : "<br/>Original Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Original Invoice no. is mandatory ...!!!";
                        strError += inv1.oidt != null ? (regnonEmptydate.IsMatch(inv1.oidt) ? "" : "<br/>Original Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Original Invoice Date is mandatory ...!!!";
                        strError += inv1.val >= 0 && inv1.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += inv1.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        if (strError != "")
                        {
                            inserterror("b2cla", inv1.inum, strError);
                            continue;
                        }
                        DataRow dr_a = dt_a_amt.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["finyear"] = Convert.ToString(Year);
                        dr_a["period"] = period1.ToString();
                        dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        // StateCode and Pos_code both take the group's pos, as there is no
                        // receiver GSTIN.
                        dr_a["StateCode"] = getgststateCode(b2cla.pos.ToString());
                        dr_a["Pos_code"] = getgststateCode(b2cla.pos.ToString());
                        dr_a["InvValue"] = inv1.val.ToString();
                        dr_a["inum"] = inv1.inum == null ? "" : inv1.inum.ToString();
                        dr_a["idt"] = inv1.idt == null ? "" : inv1.idt.ToString();
                        dr_a["OrgInum"] = inv1.oinum == null ? "" : inv1.oinum.ToString();
                        dr_a["Orgidt"] = inv1.oidt == null ? "" : inv1.oidt.ToString();
                        dr_a["Reccat"] = "Regular";
                        dr_a["Nature"] = "b2cl";
                        dr_a["supplytype"] = "out";
                        dr_a["type"] = "Sales_amd";
                        dr_a["VoucherType"] = "Sales";
                        dr_a["RecName"] = "b2cla";
                        dt_a_amt.Rows.Add(dr_a);
                        // Only IGST and cess columns are filled for b2cla items; CGST/SGST columns
                        // stay DBNull.
                        foreach (Itm8 itm in inv1.itms)
                        {
                            DataRow dr_Item = dt_Item_amt.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["finyear"] = Convert.ToString(Year);
                            dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                            dr_Item["desc"] = "Other";
                            dr_Item["inum"] = inv1.inum == null ? "" : inv1.inum.ToString();
                            dr_Item["txval"] = itm.itm_det.txval.ToString();
                            dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                            dr_Item["igstavbl"] = itm.itm_det.iamt.ToString();
                            dr_Item["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["CessAmt"] = itm.itm_det.csamt.ToString();
                            dr_Item["cessavbl"] = itm.itm_det.csamt.ToString();
                            dr_Item["txtype"] = "Taxable";
                            dr_Item["supplytype"] = "out";
                            dr_Item["type"] = "Sales_amd";
                            dr_Item["VoucherType"] = "Sales";
                            dt_Item_amt.Rows.Add(dr_Item);
                        }
                    }
                }
                // Sends the b2cla rows through the same amendment bulk routine.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 11-B2CLA

            #region 12-B2CSA
            if (gstr1jmainc.b2csa != null)
            {
                // Each b2csa entry is one summary line whose items are rate lines of the same
                // amended summary.
                foreach (B2csa b2csa in gstr1jmainc.b2csa)
                {
                    invcntamt++;
                    strError = "";
                    strError += b2csa.pos != null ? (regpos.IsMatch(b2csa.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                    // omon must be non-null and non-empty. Its length is not checked, but the
                    // Substring calls below need at least six characters or they throw.
                    strError += b2csa.omon != null ? (b2csa.omon != "" ? "" : "<br/>Orignal month is Missing...!!!") : "<br/>Orignal month is mandatory ...!!!";
                    strError += !string.IsNullOrEmpty(b2csa.etin) ? (regetin.IsMatch(b2csa.etin) ? "" : "<br/>etin is Missing/pattern Invalid...!!!") : "";
                    strError += b2csa.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                    if (strError != "")
                    {
                        // No document number exists here, so errors are keyed by pos.
                        inserterror("b2csa", b2csa.pos, strError);
                        continue;
                    }
                    DataRow dr_a = dt_a_amt.NewRow();
                    dr_a["codeno"] = codeno;
                    dr_a["finyear"] = Convert.ToString(Year);
                    dr_a["period"] = period1.ToString();
                    dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                    dr_a["RecName"] = "Small Customer Bulk Entry";
                    dr_a["StateCode"] = getgststateCode(b2csa.pos.ToString());
                    dr_a["Pos_code"] = getgststateCode(b2csa.pos.ToString());
                    // The amended and original numbers are both generated with the same value, for
                    // example "b2csA-15/09" for id 15 and period "09".
                    dr_a["inum"] = "b2csA-" + invcntamt.ToString() + "/" + period.ToString();
                    // The original month "MMYYYY" becomes a first-of-month date: "091000" gives
                    // "01-09-1000". Orgidt gets the same value.
                    dr_a["idt"] = b2csa.omon == null ? "" : "01-" + (b2csa.omon.Substring(0, 2) + "-" + b2csa.omon.Substring(2, 4));
                    dr_a["OrgInum"] = "b2csA-" + invcntamt.ToString() + "/" + period.ToString();
                    dr_a["Orgidt"] = b2csa.omon == null ? "" : "01-" + (b2csa.omon.Substring(0, 2) + "-" + b2csa.omon.Substring(2, 4));
                    dr_a["Reccat"] = "Regular";
                    dr_a["Nature"] = "b2cs";
                    dr_a["supplytype"] = "out";
                    dr_a["type"] = "Sales_amd";
                    dr_a["VoucherType"] = "Sales";
                    dr_a["RecName"] = "b2csa";
                    decimal invValue = 0;
                    foreach (Itm9 itm in b2csa.itms)
                    {
                        DataRow dr_Item = dt_Item_amt.NewRow();
                        dr_Item["codeno"] = codeno;
                        dr_Item["period"] = period1.ToString();
                        dr_Item["finyear"] = Convert.ToString(Year);
                        dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        dr_Item["inum"] = "b2csA-" + invcntamt.ToString() + "/" + period.ToString();
                        dr_Item["desc"] = "Other";
                        dr_Item["txval"] = itm.txval.ToString();
                        // InvValue holds the running sum of txval + iamt + camt + samt over all
                        // lines. With lines of 100 and 200 taxable value and no tax, it ends as 300.
                        invValue += Convert.ToDecimal(itm.txval + itm.iamt + itm.camt + itm.samt);
                        // Rewritten on every item so that the header ends with the total. An empty
                        // item list leaves InvValue DBNull.
                        dr_a["InvValue"] = invValue;
                        // The rates follow the usual split: IGST rate only with an IGST amount,
                        // and half of rt each for CGST and SGST when those amounts exist.
                        dr_Item["irt"] = itm.iamt == 0 ? "0" : itm.rt.ToString();
                        dr_Item["iamt"] = itm.iamt.ToString();
                        dr_Item["igstavbl"] = itm.iamt.ToString();
                        dr_Item["crt"] = itm.camt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        dr_Item["camt"] = itm.camt.ToString();
                        dr_Item["cgstavbl"] = itm.camt.ToString();
                        dr_Item["srt"] = itm.samt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        dr_Item["samt"] = itm.samt.ToString();
                        dr_Item["sgstavbl"] = itm.samt.ToString();
                        dr_Item["CessRate"] = itm.csamt == 0 ? "0" : itm.rt.ToString();
                        dr_Item["CessAmt"] = itm.csamt.ToString();
                        dr_Item["cessavbl"] = itm.csamt.ToString();
                        dr_Item["txtype"] = "Taxable";
                        dr_Item["supplytype"] = "out";
                        dr_Item["type"] = "Sales_amd";
                        dr_Item["VoucherType"] = "Sales";
                        dt_Item_amt.Rows.Add(dr_Item);
                    }
                    // Unlike the other amendment sections, the header is added after its items,
                    // once the running total is complete.
                    dt_a_amt.Rows.Add(dr_a);
                }
                // Sends the b2csa rows through the amendment bulk routine.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 12-B2CSA

            #region 13A-Amended Credit/Debit Notes (Registered)
            if (gstr1jmainc.cdnra != null)
            {
                foreach (Cdnra cdnra in gstr1jmainc.cdnra)
                {
                    // Each amended registered note is validated on its own and takes its own
                    // VOUCHER_Id.
                    foreach (Nt2 nt in cdnra.nt)
                    {
                        invcntamt++;
                        strError = "";
                        strError += validateGstin(cdnra.ctin);
                        strError += cdnra.ctin == jsonGstin ? "Receiver GSTIN can''t be same as Taxpayer GSTIN" : "";
                        // Both the original and the amended note number and date are required,
                        // with numbers of at most 16 characters.
                        strError += nt.ont_num != null ? (reginum.IsMatch(nt.ont_num) ? (nt.ont_num.Length < 17 ? "" : "<br/>Original Note no. is Max 16 Charater....!!!") : "<br/>Original Note no. is Missing/pattern Invalid...!!!") : "<br/>Original Note no. is mandatory ...!!!";
                        strError += nt.ont_dt != null ? (regnonEmptydate.IsMatch(nt.ont_dt) ? "" : "<br/>Original Note Date is Missing/pattern Invalid...!!!") : "<br/>Original Note Date is mandatory ...!!!";
                        strError += nt.nt_num != null ? (reginum.IsMatch(nt.nt_num) ? (nt.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!") : "<br/>Note no.is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!";
                        strError += nt.nt_dt != null ? (regnonEmptydate.IsMatch(nt.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!";
                        strError += nt.val >= 0 && nt.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += nt.ntty == "C" || nt.ntty == "D" || nt.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!";
                        strError += nt.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        if (strError != "")
                        {
                            // Errors are keyed by nt.inum, the referenced invoice number, not by
                            // either note number.
                            inserterror("cdnra", nt.inum, strError);
                            continue;
                        }
                        // The date check is a second stage, reached only when the basic checks
                        // passed.
                        strError += compairDate(nt.nt_dt, nt.idt) < 0 ? "<br/>Note Date not less then Invoice Date" : "";
                        if (strError != "")
                        {
                            inserterror("cdnra", nt.inum, strError);
                            continue;
                        }
                        DataRow dr_a = dt_a_amt.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["finyear"] = Convert.ToString(Year);
                        dr_a["period"] = period1.ToString();
                        dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        dr_a["GSTIN"] = cdnra.ctin == null ? "" : cdnra.ctin.ToString();
                        // StateCode is the raw first two characters of ctin. No pos is stored for
                        // cdnra.
                        dr_a["StateCode"] = cdnra.ctin == null ? "" : cdnra.ctin.Substring(0, 2);
                        dr_a["InvValue"] = nt.val.ToString();
                        dr_a["IndRevCharge"] = nt.rchrg == null ? "N" : nt.rchrg.ToString();
                        dr_a["rsn"] = nt.rsn == null ? "" : nt.rsn.ToString();
                        dr_a["nt_num"] = nt.nt_num == null ? "" : nt.nt_num.ToString();
                        dr_a["nt_dt"] = nt.nt_dt == null ? "" : nt.nt_dt.ToString();
                        dr_a["org_nt_num"] = nt.ont_num == null ? "" : nt.ont_num.ToString();
                        dr_a["org_nt_dt"] = nt.ont_dt == null ? "" : nt.ont_dt.ToString();
                        dr_a["ntty"] = nt.ntty == null ? "" : nt.ntty.ToString();
                        // type is "Credit_amd" for credit and debit notes alike; VoucherType
                        // carries the actual kind, with anything other than "C" treated as a debit
                        // note.
                        dr_a["Nature"] = "cdnra";
                        dr_a["supplytype"] = "out";
                        dr_a["type"] = "Credit_amd";
                        dr_a["VoucherType"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";
                        dr_a["RecName"] = "cdnra";
                        dt_a_amt.Rows.Add(dr_a);

                        foreach (Itm10 itm in nt.itms)
                        {
                            DataRow dr_Item = dt_Item_amt.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["finyear"] = Convert.ToString(Year);
                            dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                            dr_Item["desc"] = "Other";
                            // The item's inum holds the amended note number, linking it to the
                            // header's nt_num by value as well as by VOUCHER_Id.
                            dr_Item["inum"] = nt.nt_num == null ? "" : nt.nt_num.ToString();
                            dr_Item["txval"] = itm.itm_det.txval.ToString();
                            dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                            dr_Item["igstavbl"] = itm.itm_det.iamt.ToString();
                            dr_Item["crt"] = itm.itm_det.camt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["camt"] = itm.itm_det.camt.ToString();
                            dr_Item["cgstavbl"] = itm.itm_det.camt.ToString();
                            dr_Item["srt"] = itm.itm_det.samt != 0 ? Convert.ToString(itm.itm_det.rt / 2) : "0";
                            dr_Item["samt"] = itm.itm_det.samt.ToString();
                            dr_Item["sgstavbl"] = itm.itm_det.samt.ToString();
                            dr_Item["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                            dr_Item["CessAmt"] = itm.itm_det.csamt.ToString();
                            dr_Item["cessavbl"] = itm.itm_det.csamt.ToString();
                            dr_Item["txtype"] = "Taxable";
                            dr_Item["supplytype"] = "out";
                            // Item type is written in lower case as "credit_amd", while the header
                            // uses "Credit_amd".
                            dr_Item["type"] = "credit_amd";
                            dr_Item["VoucherType"] = nt.ntty == "C" ? "Credit Note" : "Debit Note";
                            dt_Item_amt.Rows.Add(dr_Item);
                        }
                    }
                }
                // Sends the cdnra rows through the amendment bulk routine.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 13A-Amended Credit/Debit Notes (Registered)

            #region 13A-Amended Credit/Debit Notes (Unregistered)
            if (gstr1jmainc.cdnura != null)
            {
                // Unregistered amended notes are single entries with no receiver GSTIN.
                foreach (Cdnura cdnura in gstr1jmainc.cdnura)
                {
                    invcntamt++;
                    strError = "";
                    // The same required note fields as cdnra, without the receiver checks.
                    strError += cdnura.ont_num != null ? (reginum.IsMatch(cdnura.ont_num) ? (cdnura.ont_num.Length < 17 ? "" : "<br/>Original Note no. is Max 16 Charater....!!!") : "<br/>Original Note no. is Missing/pattern Invalid...!!!") : "<br/>Original Note no. is mandatory ...!!!";
                    strError += cdnura.ont_dt != null ? (regnonEmptydate.IsMatch(cdnura.ont_dt) ? "" : "<br/>Original Note Date is Missing/pattern Invalid...!!!") : "<br/>Original Note Date is mandatory ...!!!";
                    strError += cdnura.nt_num != null ? (reginum.IsMatch(cdnura.nt_num) ? (cdnura.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!") : "<br/>Note no.is Missing/pattern Invalid...!!!") : "<br/>Note no.is mandatory ...!!!";
                    strError += cdnura.nt_dt != null ? (regnonEmptydate.IsMatch(cdnura.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!") : "<br/>Note Date is mandatory ...!!!";
                    strError += cdnura.val >= 0 && cdnura.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                    strError += cdnura.ntty == "C" || cdnura.ntty == "D" || cdnura.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!";
                    strError += cdnura.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                    if (strError != "")
                    {
                        // Errors are keyed by cdnura.inum, the referenced invoice number.
                        inserterror("cdnura", cdnura.inum, strError);
                        continue;
                    }
                    strError += compairDate(cdnura.nt_dt, cdnura.idt) < 0 ? "<br/>Note Date not less then Invoice Date" : "";
                    if (strError != "")
                    {
                        inserterror("cdnura", cdnura.inum, strError);
                        continue;
                    }
                    DataRow dr_a = dt_a_amt.NewRow();
                    dr_a["codeno"] = codeno;
                    dr_a["finyear"] = Convert.ToString(Year);
                    dr_a["period"] = period1.ToString();
                    dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                    dr_a["InvValue"] = cdnura.val.ToString();
                    dr_a["nt_num"] = cdnura.nt_num == null ? "" : cdnura.nt_num.ToString();
                    dr_a["nt_dt"] = cdnura.nt_dt == null ? "" : cdnura.nt_dt.ToString();
                    dr_a["org_nt_num"] = cdnura.ont_num == null ? "" : cdnura.ont_num.ToString();
                    dr_a["org_nt_dt"] = cdnura.ont_dt == null ? "" : cdnura.ont_dt.ToString();
                    dr_a["ntty"] = cdnura.ntty == null ? "" : cdnura.ntty.ToString();
                    dr_a["rsn"] = cdnura.rsn == null ? "" : cdnura.rsn.ToString();
                    // invNature keeps the typ value from the JSON as given.
                    dr_a["invNature"] = cdnura.typ == null ? "" : cdnura.typ.ToString();
                    // Reverse charge is fixed to "N".
                    dr_a["IndRevCharge"] = "N";
                    dr_a["Nature"] = "cdnura";
                    dr_a["supplytype"] = "out";
                    dr_a["type"] = "Credit_amd";
                    dr_a["VoucherType"] = cdnura.ntty == "C" ? "Credit Note" : "Debit Note";
                    dr_a["RecName"] = "cdnura";

                    dt_a_amt.Rows.Add(dr_a);

                    // Only IGST and cess columns are filled for these items.
                    foreach (Itm11 itm in cdnura.itms)
                    {
                        DataRow dr_Item = dt_Item_amt.NewRow();
                        dr_Item["codeno"] = codeno;
                        dr_Item["period"] = period1.ToString();
                        dr_Item["finyear"] = Convert.ToString(Year);
                        dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        dr_Item["desc"] = "Other";
                        dr_Item["inum"] = cdnura.nt_num == null ? "" : cdnura.nt_num.ToString();
                        dr_Item["txval"] = itm.itm_det.txval.ToString();
                        dr_Item["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                        dr_Item["iamt"] = itm.itm_det.iamt.ToString();
                        dr_Item["igstavbl"] = itm.itm_det.iamt.ToString();
                        dr_Item["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                        dr_Item["CessAmt"] = itm.itm_det.csamt.ToString();
                        dr_Item["cessavbl"] = itm.itm_det.csamt.ToString();
                        dr_Item["txtype"] = "Taxable";
                        dr_Item["supplytype"] = "out";
                        dr_Item["type"] = "credit_amd";
                        dr_Item["VoucherType"] = cdnura.ntty == "C" ? "Credit Note" : "Debit Note";
                        dt_Item_amt.Rows.Add(dr_Item);
                    }
                }
                // Sends the cdnura rows through the amendment bulk routine.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 13A-Amended Credit/Debit Notes (Unregistered)

            #region 13B-Amended Exports
            if (gstr1jmainc.expa != null)
            {
                foreach (Expa expa in gstr1jmainc.expa)
                {
                    // Each expa group has one export type applied to all its amended invoices.
                    foreach (Inv7 inv in expa.inv)
                    {
                        invcntamt++;
                        strError = "";
                        strError += expa.exp_typ != null ? (expa.exp_typ == "" ? "<br/>Export Type is mandatory ...!!!" : "") : "<br/>Export Type is mandatory ...!!!";
                        strError += inv.oinum != null ? (reginum.IsMatch(inv.oinum) ? (inv.oinum.Length < 17 ? "" : "<br/>Original Invoice no. is Max 16 Charater....!!!") : "<br/>Original Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Original Invoice no. is mandatory ...!!!";
                        strError += inv.oidt != null ? (regnonEmptydate.IsMatch(inv.oidt) ? "" : "<br/>Original Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Original Invoice Date is mandatory ...!!!";
                        strError += inv.inum != null ? (reginum.IsMatch(inv.inum) ? (inv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!") : "<br/>Invoice no. is Missing/pattern Invalid...!!!") : "<br/>Invoice no. is mandatory ...!!!";
                        strError += inv.idt != null ? (regnonEmptydate.IsMatch(inv.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!") : "<br/>Invoice Date is mandatory ...!!!";
                        // Unlike the original exp section, the shipping bill number, date and port
                        // code are mandatory here. The bill number is still limited to 7
                        // characters.
                        strError += inv.sbnum != null ? (reginum.IsMatch(inv.sbnum) ? (inv.sbnum.Length < 8 ? "" : "<br/>Shipping Bill no. is Max 7 Charater....!!!") : "<br/>Shipping Bill no. is Missing/pattern Invalid...!!!") : "<br/>Shipping Bill no. is mandatory ...!!!";
                        strError += inv.sbdt != null ? (regnonEmptydate.IsMatch(inv.sbdt) ? "" : "<br/>Shipping Bill Date is Missing/pattern Invalid...!!!") : "<br/>Shipping Bill Date is mandatory ...!!!";
                        strError += inv.sbpcode != null ? (regsbpcode.IsMatch(inv.sbpcode) ? "" : "<br/>Port code is Missing/pattern Invalid...!!!") : "<br/>Port code is mandatory ...!!!";
                        strError += inv.val >= 0 && inv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!";
                        strError += inv.itms == null ? "<br/>itms is mandatory ...!!!" : "";
                        if (strError != "")
                        {
                            inserterror("expa", inv.inum, strError);
                            continue;
                        }
                        DataRow dr_a = dt_a_amt.NewRow();
                        dr_a["codeno"] = codeno;
                        dr_a["finyear"] = Convert.ToString(Year);
                        dr_a["period"] = period1.ToString();
                        dr_a["VOUCHER_Id"] = Convert.ToString(invcntamt);
                        // The fixed code "99" is used for StateCode and Pos_code, as in exp.
                        dr_a["StateCode"] = "99";
                        dr_a["Pos_code"] = "99";
                        dr_a["InvValue"] = inv.val.ToString();
                        dr_a["inum"] = inv.inum == null ? "" : inv.inum.ToString();
                        dr_a["idt"] = inv.idt == null ? "" : inv.idt.ToString();
                        dr_a["OrgInum"] = inv.oinum == null ? "" : inv.oinum.ToString();
                        dr_a["Orgidt"] = inv.oidt == null ? "" : inv.oidt.ToString();
                        // ExportType maps WPAY to "01" and WOPAY to "02"; anything else gives "".
                        dr_a["ExportType"] = expa.exp_typ == null ? "" : expa.exp_typ == "WPAY" ? "01" : expa.exp_typ == "WOPAY" ? "02" : "";
                        dr_a["PortCode"] = inv.sbpcode == null ? "" : inv.sbpcode.ToString();
                        dr_a["BillNo"] = inv.sbnum == null ? "" : inv.sbnum.ToString();
                        dr_a["BillDate"] = inv.sbdt == null ? "" : inv.sbdt.ToString();
                        dr_a["Nature"] = "expa";
                        dr_a["supplytype"] = "out";
                        dr_a["type"] = "Sales_amd";
                        dr_a["VoucherType"] = "Sales";
                        dr_a["RecName"] = "expa";
                        dt_a_amt.Rows.Add(dr_a);
                        foreach (Itm12 itm in inv.itms)
                        {
                            DataRow dr_Item = dt_Item_amt.NewRow();
                            dr_Item["codeno"] = codeno;
                            dr_Item["period"] = period1.ToString();
                            dr_Item["finyear"] = Convert.ToString(Year);
                            dr_Item["VOUCHER_Id"] = Convert.ToString(invcntamt);
                            dr_Item["desc"] = "Other";
                            // inum is known to be non-null here because a null value would have
                            // failed validation.
                            dr_Item["inum"] = inv.inum.ToString();
                            dr_Item["txval"] = itm.txval.ToString();
                            // Unlike exp, the IGST rate is "0" whenever iamt is 0, regardless of
                            // export type.
                            dr_Item["irt"] = itm.iamt == 0 ? "0" : itm.rt.ToString();
                            dr_Item["iamt"] = itm.iamt.ToString();
                            dr_Item["igstavbl"] = itm.iamt.ToString();
                            dr_Item["CessRate"] = itm.csamt == 0 ? "0" : itm.rt.ToString();
                            dr_Item["CessAmt"] = itm.csamt.ToString();
                            dr_Item["cessavbl"] = itm.csamt.ToString();
                            dr_Item["txtype"] = "Taxable";
                            dr_Item["supplytype"] = "out";
                            dr_Item["type"] = "Sales_amd";
                            dr_Item["VoucherType"] = "Sales";
                            dt_Item_amt.Rows.Add(dr_Item);
                        }
                    }
                }
                // Sends the expa rows through the amendment bulk routine.
                bulkinert_amd(constr, dt_a_amt, dt_Item_amt);
            }
            #endregion 13B-Amended Exports
            #endregion 10,11,12,13A,13B,B2BA

            #region 14-Amended Advance Received
            if (gstr1jmainc.ata != null)
            {
                // Amended advances use their own table, which adds OrgDocDate to the at layout.
                DataTable dt_aa = new DataTable("adva");
                dt_aa.Columns.Add("Client_Id");
                dt_aa.Columns.Add("FinYear");
                dt_aa.Columns.Add("Period");
                dt_aa.Columns.Add("RowIndex");
                dt_aa.Columns.Add("RecName");
                dt_aa.Columns.Add("GSTIN");
                dt_aa.Columns.Add("StateName");
                dt_aa.Columns.Add("Pos");
                dt_aa.Columns.Add("OrgDocDate");
                dt_aa.Columns.Add("DocNo");
                dt_aa.Columns.Add("DocDate");
                dt_aa.Columns.Add("HSN");
                dt_aa.Columns.Add("Qty");
                dt_aa.Columns.Add("Unit");
                dt_aa.Columns.Add("AdvAmt");
                dt_aa.Columns.Add("InvValue");
                dt_aa.Columns.Add("InvTaxValue");
                dt_aa.Columns.Add("IGST_Rate");
                dt_aa.Columns.Add("IGST_Amt");
                dt_aa.Columns.Add("CGST_Rate");
                dt_aa.Columns.Add("CGST_Amt");
                dt_aa.Columns.Add("SGST_Rate");
                dt_aa.Columns.Add("SGST_Amt");
                dt_aa.Columns.Add("Cess_Rate");
                dt_aa.Columns.Add("Cess_Amt");
                dt_aa.Columns.Add("supplytype");
                dt_aa.Columns.Add("HSNServ_Name");
                dt_aa.Columns.Add("ItemType");
                dt_aa.Columns.Add("BranchId");
                foreach (Ata item in gstr1jmainc.ata)
                {
                    foreach (Itm13 itm in item.itms)
                    {
                        // Amended advances take their ids from invcnt, the original-document
                        // counter, not from invcntamt.
                        invcnt++;
                        strError = "";
                        // omon must be non-empty; the OrgDocDate built below needs at least six
                        // characters.
                        strError += item.omon != null ? (item.omon != "" ? "" : "<br/>Orignal month is Missing...!!!") : "<br/>Orignal month is mandatory ...!!!";
                        strError += item.pos != null ? (regpos.IsMatch(item.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!") : "<br/>pos is mandatory ...!!!";
                        strError += itm.ad_amt >= 0 && itm.ad_amt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!";
                        // Here rt is accepted anywhere from 0 to 99999999999.99, not limited to
                        // 100 as in at and txpd.
                        strError += itm.rt >= 0 && itm.rt <= 99999999999.99 ? "" : "<br/>rt Greater Then 0!!!";
                        strError += itm.iamt >= 0 && itm.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!";
                        strError += itm.csamt >= 0 && itm.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!";
                        strError += itm.samt >= 0 && itm.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!";
                        strError += itm.camt >= 0 && itm.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!";
                        if (strError != "")
                        {
                            // Errors are logged under "ata", keyed by pos.
                            inserterror("ata", item.pos, strError);
                            continue;
                        }
                        DataRow drw = dt_aa.NewRow();
                        drw["Client_Id"] = codeno;
                        drw["FinYear"] = Year.ToString();
                        drw["period"] = period1.ToString();
                        drw["RowIndex"] = Convert.ToString(invcnt);
                        drw["RecName"] = "Ata";
                        // The same dicstate lookup as at. The converted pos must be a key or the
                        // indexer throws.
                        drw["Pos"] = dicstate[getgststateCode(item.pos)] == "" ? "" : dicstate[getgststateCode(item.pos)].ToString();
                        drw["StateName"] = dicstate[getgststateCode(item.pos)] == "" ? "" : dicstate[getgststateCode(item.pos)].ToString();
                        // The original month "MMYYYY" becomes "01-MM-YYYY", so "091000" gives
                        // "01-09-1000".
                        drw["OrgDocDate"] = "01-" + item.omon.Substring(0, 2).ToString() + "-" + item.omon.Substring(2, 4).ToString();
                        // The document number is generated as "Ata-<id>" and dated the first of
                        // the current period.
                        drw["DocNo"] = "Ata-" + Convert.ToString(invcnt);
                        drw["DocDate"] = "01-" + period.ToString() + "-" + finyear.ToString();
                        drw["AdvAmt"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        drw["InvValue"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        drw["InvTaxValue"] = itm.ad_amt == 0 ? "0" : itm.ad_amt.ToString();
                        drw["IGST_Rate"] = itm.iamt == 0 ? "0" : itm.rt.ToString();
                        drw["IGST_Amt"] = itm.iamt.ToString();
                        drw["CGST_Rate"] = itm.camt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["CGST_Amt"] = itm.camt.ToString();
                        drw["SGST_Rate"] = itm.samt != 0 ? Convert.ToString(itm.rt / 2) : "0";
                        drw["SGST_Amt"] = itm.samt.ToString();
                        drw["Cess_Rate"] = itm.csamt == 0 ? "0" : itm.rt.ToString();
                        drw["Cess_Amt"] = itm.csamt.ToString();
                        drw["supplytype"] = "out";
                        drw["ItemType"] = itm.rt == 0 ? "Nil Rated" : "Taxable";
                        dt_aa.Rows.Add(drw);
                    }
                }
                if (dt_aa.Rows.Count > 0)
                {
                    using (SqlBulkCopy bulkcopy = new SqlBulkCopy(constr))
                    {
                        bulkcopy.ColumnMappings.Add("Client_Id", "Client_Id");
                        bulkcopy.ColumnMappings.Add("FinYear", "FinYear");
                        bulkcopy.ColumnMappings.Add("Period", "Period");
                        bulkcopy.ColumnMappings.Add("RowIndex", "RowIndex");
                        bulkcopy.ColumnMappings.Add("RecName", "RecName");
                        bulkcopy.ColumnMappings.Add("GSTIN", "GSTIN");
                        bulkcopy.ColumnMappings.Add("StateName", "StateName");
                        bulkcopy.ColumnMappings.Add("Pos", "Pos");
                        bulkcopy.ColumnMappings.Add("OrgDocDate", "OrgDocDate");
                        bulkcopy.ColumnMappings.Add("DocNo", "DocNo");
                        bulkcopy.ColumnMappings.Add("DocDate", "DocDate");
                        bulkcopy.ColumnMappings.Add("HSN", "HSN");
                        bulkcopy.ColumnMappings.Add("Qty", "Qty");
                        bulkcopy.ColumnMappings.Add("Unit", "Unit");
                        bulkcopy.ColumnMappings.Add("AdvAmt", "AdvAmt");
                        bulkcopy.ColumnMappings.Add("InvValue", "InvValue");
                        bulkcopy.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                        bulkcopy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        bulkcopy.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                        bulkcopy.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                        bulkcopy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        bulkcopy.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                        bulkcopy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        bulkcopy.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                        bulkcopy.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                        bulkcopy.ColumnMappings.Add("supplytype", "supplytype");
                        bulkcopy.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                        bulkcopy.ColumnMappings.Add("ItemType", "ItemType");
                        bulkcopy.ColumnMappings.Add("BranchId", "BranchId");
                        // Written to a separate tempdb table for amended advances.
                        bulkcopy.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay_Amd";
                        bulkcopy.BulkCopyTimeout = 1000;
                        bulkcopy.WriteToServer(dt_aa);
                        bulkcopy.Close();
                    }
                }
            }
            #endregion 14-Amended Advance Received
            // Everything from here on runs only when tblError holds no rows after all the sections
            // above. It covers the server-side validation, the HSN summary and the document-issue
            // save.
            if (tblError.Rows.Count == 0)
            {
                #region Calculate Tax
                // Runs usp_gst_Gstr1json again, this time with query type "ImportvalidateGSTR1"
                // and the same key parameters as the opening call.
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@Qrtyp", "ImportvalidateGSTR1");
                dicParam.Add("@codeno", codeno.ToString());
                dicParam.Add("@period", period.ToString());
                dicParam.Add("@finyear", Year.ToString());
                dicParam.Add("@supplytype", "out");
                dicParam.Add("@BranchId", baranchId.ToString());

                strParm = "";
                param1 = new string[dicParam.Count];
                lpi = 0;
                foreach (KeyValuePair<string, string> pair in dicParam)
                {
                    if (strParm == "")
                        strParm = pair.Key.ToString();
                    else
                        strParm = strParm + "~" + pair.Key.ToString();
                    param1[lpi] = pair.Value;
                    lpi++;
                }
                dcngst = new dataConnSQL(Import_comman.DBID, Convert.ToInt32(Year));
                // tblError is replaced by the first table of the result, and any row in it counts
                // as an error. The later checks on tblError read this new table.
                tblError = dcngst.FillDataset("usp_gst_Gstr1json", strParm, param1).Tables[0];
                #endregion Calculate Tax

                // Renamed "XlError" so the table keeps that name wherever it is used after this
                // method.
                tblError.TableName = "XlError";
                // The HSN summary and document-issue data are built only when the server-side
                // validation returned no rows.
                if (tblError.Rows.Count == 0)
                {
                    #region 15-HSN wise summery
                    DataTable dt_aahsn = new DataTable("hsn");
                    dt_aahsn.Columns.Add("codeno");
                    dt_aahsn.Columns.Add("period");
                    dt_aahsn.Columns.Add("sno");
                    dt_aahsn.Columns.Add("supply_type");
                    dt_aahsn.Columns.Add("hsn_sc");
                    dt_aahsn.Columns.Add("desc");
                    dt_aahsn.Columns.Add("ItemUnit");
                    dt_aahsn.Columns.Add("qty");
                    dt_aahsn.Columns.Add("val");
                    dt_aahsn.Columns.Add("txval");
                    dt_aahsn.Columns.Add("iamt");
                    dt_aahsn.Columns.Add("camt");
                    dt_aahsn.Columns.Add("samt");
                    dt_aahsn.Columns.Add("CessAmt");
                    dt_aahsn.Columns.Add("entry_status");
                    dt_aahsn.Columns.Add("UploadedBy");
                    dt_aahsn.Columns.Add("Action");
                    dt_aahsn.Columns.Add("BranchId");
                    dt_aahsn.Columns.Add("rate");

                    DataRow dr_aahsn;
                    // GetUnit supplies the accepted unit codes in a "Value" column. A uqc not
                    // listed there is rejected.
                    DataTable dtUqc = GetUnit();
                    // invcnt is reused as a plain running serial number for HSN lines, restarting
                    // at 1. Rejected lines still use up a number.
                    invcnt = 0;
                    if (gstr1jmainc.hsn != null)
                    {
                        foreach (Datum hsn in gstr1jmainc.hsn.data)
                        {
                            invcnt++;
                            strError = "";
                            // hsn_sc is optional. When present it must match reginum, the same
                            // pattern used for invoice numbers.
                            strError += hsn.hsn_sc != null ? (reginum.IsMatch(hsn.hsn_sc) ? "" : "<br/>hsn_sc is Missing/pattern Invalid...!!!") : "";
                            // uqc is optional. When present it must first match the pattern and
                            // then appear in the unit list. The else-if means at most one uqc
                            // message per line.
                            if (hsn.uqc != null && !reginum.IsMatch(hsn.uqc))
                            {
                                strError += "<br/>uqc is incorrect...!!!";
                            }
                            else if (hsn.uqc != null && dtUqc.Select("Value='" + hsn.uqc + "'").Length == 0)
                            {
                                strError += "<br/>uqc is incorrect...!!!";
                            }
                            if (strError != "")
                            {
                                // HSN errors are keyed as "hsn_sc(<code>)", so a line with a null
                                // code shows "hsn_sc()".
                                inserterror("hsn", "hsn_sc(" + hsn.hsn_sc + ")", strError);
                                continue;
                            }
                            dr_aahsn = dt_aahsn.NewRow();
                            dr_aahsn["codeno"] = codeno;
                            dr_aahsn["period"] = period1.ToString();
                            dr_aahsn["sno"] = Convert.ToString(invcnt);
                            dr_aahsn["supply_type"] = "out";
                            dr_aahsn["hsn_sc"] = hsn.hsn_sc == null ? "" : hsn.hsn_sc.ToString();
                            dr_aahsn["desc"] = hsn.desc == null ? "" : hsn.desc.ToString();
                            dr_aahsn["ItemUnit"] = hsn.uqc == null ? "" : hsn.uqc.ToString();
                            dr_aahsn["qty"] = hsn.qty.ToString();
                            dr_aahsn["val"] = hsn.val.ToString();
                            dr_aahsn["txval"] = hsn.txval.ToString();
                            dr_aahsn["iamt"] = hsn.iamt.ToString();
                            dr_aahsn["camt"] = hsn.camt.ToString();
                            dr_aahsn["samt"] = hsn.samt.ToString();
                            dr_aahsn["CessAmt"] = hsn.csamt.ToString();
                            // Each line is stored with entry_status "O". UploadedBy and Action are
                            // never assigned and are not mapped in the bulk copy.
                            dr_aahsn["entry_status"] = "O";
                            dr_aahsn["rate"] = hsn.rt.ToString();
                            dr_aahsn["BranchId"] = baranchId.ToString();
                            dt_aahsn.Rows.Add(dr_aahsn);
                        }
                    }
                    #endregion 15-HSN wise summery

                    // Checked again after the HSN loop, so the HSN rows and document-issue data
                    // are written only while tblError still has no rows.
                    if (tblError.Rows.Count == 0)
                    {
                        if (dt_aahsn.Rows.Count > 0)
                        {
                            using (SqlBulkCopy bulkcopy = new SqlBulkCopy(constr))
                            {
                                bulkcopy.ColumnMappings.Add("codeno", "codeno");
                                bulkcopy.ColumnMappings.Add("period", "period");
                                bulkcopy.ColumnMappings.Add("sno", "sno");
                                bulkcopy.ColumnMappings.Add("supply_type", "supply_type");
                                bulkcopy.ColumnMappings.Add("hsn_sc", "hsn_sc");
                                bulkcopy.ColumnMappings.Add("desc", "desc");
                                bulkcopy.ColumnMappings.Add("ItemUnit", "ItemUnit");
                                bulkcopy.ColumnMappings.Add("qty", "qty");
                                bulkcopy.ColumnMappings.Add("val", "val");
                                bulkcopy.ColumnMappings.Add("txval", "txval");
                                bulkcopy.ColumnMappings.Add("iamt", "iamt");
                                bulkcopy.ColumnMappings.Add("camt", "camt");
                                bulkcopy.ColumnMappings.Add("samt", "samt");
                                bulkcopy.ColumnMappings.Add("CessAmt", "CessAmt");
                                bulkcopy.ColumnMappings.Add("entry_status", "entry_status");
                                bulkcopy.ColumnMappings.Add("BranchId", "BranchId");
                                bulkcopy.ColumnMappings.Add("rate", "rate");
                                // Unlike the staging copies above, this destination is a regular
                                // table in the connection's own database, not in tempdb.
                                bulkcopy.DestinationTableName = "tbl_gst_hsnwissumry";
                                bulkcopy.BulkCopyTimeout = 1000;
                                bulkcopy.WriteToServer(dt_aahsn);
                                bulkcopy.Close();
                            }
                        }
                        #region Save Doc Issue

                        // Document-issue table: one row per document series reported under each
                        // nature of document.
                        DataTable dt_doc = new DataTable("docissue");
                        dt_doc.Columns.Add("codeno");
                        dt_doc.Columns.Add("period");
                        dt_doc.Columns.Add("sno");
                        dt_doc.Columns.Add("natureofdocuId");
                        dt_doc.Columns.Add("srfrom");
                        dt_doc.Columns.Add("srto");
                        dt_doc.Columns.Add("totno");
                        dt_doc.Columns.Add("cancelled");
                        dt_doc.Columns.Add("netissued");
                        dt_doc.Columns.Add("BranchId");

                        DataRow docr;
                        if (gstr1jmainc.doc_issue != null)
                        {
                            // invcnt is counted again here, but sno comes from each document's own
                            // num.
                            invcnt = 0;
                            foreach (DocDet docdet in gstr1jmainc.doc_issue.doc_det)
                            {
                                // A document group without a docs list is skipped without error.
                                if (docdet.docs != null)
                                {
                                    foreach (Doc doc in docdet.docs)
                                    {
                                        invcnt++;
                                        docr = dt_doc.NewRow();
                                        docr["codeno"] = codeno;
                                        docr["period"] = period1.ToString();
                                        docr["sno"] = doc.num.ToString();
                                        // natureofdocuId stores the group's doc_num, linking each
                                        // series to its nature of document.
                                        docr["natureofdocuId"] = docdet.doc_num.ToString();
                                        // A missing from value defaults to "1".
                                        docr["srfrom"] = doc.from == null ? "1" : doc.from.ToString();
                                        // A missing to value falls back to the from value as
                                        // given.
                                        docr["srto"] = doc.to == null ? doc.from : doc.to.ToString();
                                        docr["totno"] = doc.totnum.ToString();
                                        docr["cancelled"] = doc.cancel.ToString();
                                        docr["netissued"] = doc.net_issue.ToString();
                                        docr["BranchId"] = baranchId;
                                        dt_doc.Rows.Add(docr);
                                    }
                                }
                            }
                        }

                        // The master-table procedure runs only after document rows were actually
                        // copied.
                        if (dt_doc.Rows.Count > 0)
                        {

                            using (SqlBulkCopy bulkcopy = new SqlBulkCopy(constr))
                            {
                                bulkcopy.ColumnMappings.Add("codeno", "codeno");
                                bulkcopy.ColumnMappings.Add("period", "period");
                                bulkcopy.ColumnMappings.Add("sno", "sno");
                                bulkcopy.ColumnMappings.Add("natureofdocuId", "natureofdocuId");
                                bulkcopy.ColumnMappings.Add("srfrom", "srfrom");
                                bulkcopy.ColumnMappings.Add("srto", "srto");
                                bulkcopy.ColumnMappings.Add("totno", "totno");
                                bulkcopy.ColumnMappings.Add("cancelled", "cancelled");
                                bulkcopy.ColumnMappings.Add("netissued", "netissued");
                                bulkcopy.ColumnMappings.Add("BranchId", "BranchId");
                                bulkcopy.DestinationTableName = "tbl_gst_docissudurtxprd_tran";
                                bulkcopy.BulkCopyTimeout = 1000;
                                bulkcopy.WriteToServer(dt_doc);
                                bulkcopy.Close();
                            }
                            #region Insert into Master Table
                            // This call uses different parameter names (@period, @codeno, @action)
                            // and the procedure usp_gst_docissudurtxprd instead of
                            // usp_gst_Gstr1json.
                            dicParam = new Dictionary<string, string>();
                            dicParam.Add("@period", period.ToString());
                            dicParam.Add("@codeno", codeno);
                            dicParam.Add("@action", "set_docissu_mastrtbldata_xl");
                            strParm = "";
                            string[] paraa = new string[dicParam.Count];
                            lpi = 0;
                            foreach (KeyValuePair<string, string> pair in dicParam)
                            {
                                if (strParm == "")
                                    strParm = pair.Key.ToString();
                                else
                                    strParm = strParm + "~" + pair.Key.ToString();
                                paraa[lpi] = pair.Value;
                                lpi++;
                            }
                            dcngst = new dataConnSQL(Import_comman.DBID, Convert.ToInt32(Year));
                            // ExecNonQry runs the procedure without reading back a result; it is
                            // the last database step of the import.
                            dcngst.ExecNonQry("usp_gst_docissudurtxprd", strParm, paraa);
                            #endregion Insert into Master Table
                        }
                        #endregion Save Doc Issue
                    }
                }
            }
            #endregion Entry
        }
    }
}
