/*
 * Turns a GSTR-2 style JSON document held in ContantJson into database rows for one party. Both
 * public methods deserialize it and reject a GSTIN that differs from the party's. They then call
 * usp_gst_Gstr1json for a state-name map and an id seed, and walk each section: entries failing
 * field checks go to inserterror, and passing ones become a header row plus item rows sharing one
 * invid. Staged tables are written with SqlBulkCopy, section by section. Process uses the JSON
 * period, while AnnualProcess forces period 13 and ends with createmismatchcall. Base-class fields
 * such as dicParam, strParm, lpi, dcngst and period are overwritten along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace GSTRJson.GSTR2Import
{
    using GSTRJson.GSTR2Import.JSClass;
    /// <summary>
    /// The methods here read state inherited from Import_comman, and it must hold values before
    /// Process or AnnualProcess runs. That state is ContantJson, GSTIN, period, codeno, baranchId,
    /// Year, DBID, constr, CallFromTallyAddon and tblError, plus the reginum, regnonEmptydate,
    /// regpos and regsbpcode patterns.
    /// </summary>
    public class Import : Import_comman
    {
        /// <summary>
        /// Imports the period carried in fp. Identity checks throw before any database call. The
        /// invoice-like sections then share tblB2b and tblB2bDet, which are written only after all
        /// of them are staged, while txi, txpd, hsnsum and itc_rvsl each build and write their own
        /// table. Every write is a separate operation, so an exception in a later section leaves
        /// earlier tables already copied. The last step builds a local status string from whether
        /// tblError has rows.
        /// </summary>
        public void Process()
        {           
            string strConvertMsg = string.Empty;
            // Receives the result of usp_gst_Gstr1json below; its tables are read by position, not
            // by name.
            DataSet dsParam = new DataSet();
            // Maps a state code (StateCodeNum) to its StateName. The txi and txpd sections index
            // it directly, so every code they look up must be a key here.
            Dictionary<string, string> statecode = new Dictionary<string, string>();
            // Deserializes the whole document up front. A section absent from the JSON stays null,
            // and its block below is skipped. Malformed JSON throws here, before any database
            // work.
            gstr2jsonc JSObj = JsonConvert.DeserializeObject<gstr2jsonc>(ContantJson);

                // A missing gstin becomes an empty string, so the required check below can reject
                // it with a message instead of failing on a null.
                string jgstin = JSObj.gstin == null ? "" : JSObj.gstin.ToString();
                // fp is read as a two-digit month followed by a four-digit year. A five-character
                // value gets a leading zero, so "42017" becomes "042017", while "042017" is kept
                // unchanged. Later code slices this string at fixed positions, so this padding is
                // what makes a one-digit month usable.
                string jfp = JSObj.fp == null ? "" : JSObj.fp.Length == 5 ? "0" + JSObj.fp.ToString() : JSObj.fp.ToString();
          
            // Both required checks run before jfp is sliced, so an absent fp produces a readable
            // message rather than an ArgumentOutOfRangeException from Substring.
            if (jgstin == "")
            {
                throw new Exception("GSTIN in Json GSTR-2 required....!!!");
            }

            if (jfp == "")
            {
                throw new Exception("Period in Json GSTR-2 required....!!!");
            }
            // For "042017", Substring(2,4) yields "2017" as jyear and Substring(0,2) yields "04"
            // as jperiod. A value shorter than six characters makes Substring throw, and a
            // non-numeric year makes Convert.ToInt32 throw FormatException.
            int jyear = Convert.ToInt32(jfp.Substring(2, 4));
            string jperiod = jfp.Substring(0, 2);
            // The first two characters of the return's GSTIN serve as the taxpayer state code.
            // They drive the pos defaults and the 07/08 choices in later sections.
            string jstatccode = jgstin.Substring(0, 2);
            // Plain string comparison, so the padded month must equal period exactly. For example,
            // "04" does not match a period held as "4".
            if (jperiod !=period)
            {
                throw new Exception("Period in Json GSTR-2 (" + jperiod + ") not match with current period (" + period.ToString() + ")");
            }
            // Case-insensitive: both sides are upper-cased before comparing, so "ab" and "AB" in
            // the same position count as equal.
            if (jgstin.ToUpper() != GSTIN.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-2 (" + jgstin.ToString() + ") not match with current party GSTIN (" + GSTIN.ToString() + ")");
            }

            // Replaces the shared dicParam. These entries become the named parameters of
            // usp_gst_Gstr1json, with @Qrtyp fixed to Deletetempdatanew and @supplytype to "in".
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@Qrtyp", "Deletetempdatanew");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@period", period.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@supplytype", "in");
            dicParam.Add("@BranchId", baranchId.ToString());
            // strParm and lpi are shared fields, reset here so the loop below starts from an empty
            // name list and index 0.
            strParm = "";
            // Sized to the entry count so each value has a slot matching its name's position in
            // strParm.
            string[] param = new string[dicParam.Count];
            lpi = 0;
            // Pairs names and values by position. With entries @Qrtyp and @codeno, strParm becomes
            // "@Qrtyp~@codeno", and param[0] and param[1] hold their values in that order.
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "") { strParm = kvp.Key.ToString(); }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                param[lpi] = kvp.Value;
                lpi++;
            }
            // Creates a fresh connection helper for DBID and the numeric Year, replacing any
            // earlier dcngst.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DBID, Convert.ToInt32(Year));
            // The returned DataSet must hold state rows with StateCodeNum and StateName in
            // Tables[0], and a first row with invoiceId and invoice_AmdId in Tables[1]. Fewer
            // tables make the indexing below throw.
            dsParam = dcngst.FillDataset("usp_gst_Gstr1json", strParm, param);

            if (dsParam.Tables[0].Rows.Count > 0)
            {
                // Every row of the first table is copied. If that table is empty, the map stays
                // empty and any later txi or txpd lookup throws.
                foreach (DataRow drState in dsParam.Tables[0].Rows)
                {
                    // Dictionary.Add throws ArgumentException if two rows share a StateCodeNum,
                    // which aborts the import before any rows are staged.
                    statecode.Add(drState["StateCodeNum"].ToString(), drState["StateName"].ToString());                
                }
            }

            // Header table shared by the b2b, b2bur, imp_g, imp_s, cdn, cdnur and nil_supplies
            // sections; the nature column tells them apart. All columns are untyped strings. Their
            // names must match the bulk-copy mappings below, because SqlBulkCopy maps by name.
            DataTable tblB2b = new DataTable("b2b");
            tblB2b.Columns.Add("codeno");
                // Left empty while staging; just before the copy it is turned into a computed
                // column holding baranchId.
                tblB2b.Columns.Add("BranchId");
            tblB2b.Columns.Add("period"); 
            tblB2b.Columns.Add("invid");
            tblB2b.Columns.Add("ctin");
            tblB2b.Columns.Add("cname");
            tblB2b.Columns.Add("etin");
            tblB2b.Columns.Add("inum");
            tblB2b.Columns.Add("idt");
            tblB2b.Columns.Add("val");
            tblB2b.Columns.Add("pos");
            tblB2b.Columns.Add("rchrg");
            tblB2b.Columns.Add("state_cd");
            tblB2b.Columns.Add("chksum");
            tblB2b.Columns.Add("nature");
            tblB2b.Columns.Add("type");
            tblB2b.Columns.Add("supply_type");
            tblB2b.Columns.Add("inv_src");
            tblB2b.Columns.Add("trans");
            tblB2b.Columns.Add("PreGST");
            tblB2b.Columns.Add("sbnum");
            tblB2b.Columns.Add("sbdt");
            tblB2b.Columns.Add("ex_tp");
            tblB2b.Columns.Add("PartyType");
            tblB2b.Columns.Add("DN_invNo");
            tblB2b.Columns.Add("DN_invDate");     
            tblB2b.Columns.Add("portcd");  
              tblB2b.Columns.Add("rsn");   
                // Item table: each row joins to its header through the same invid value. Columns
                // that a section never assigns stay DBNull and are sent as nulls.
                DataTable tblB2bDet = new DataTable("b2bDet");
            tblB2bDet.Columns.Add("codeno");
                tblB2bDet.Columns.Add("BranchId");
            tblB2bDet.Columns.Add("period");
            tblB2bDet.Columns.Add("invid");
            tblB2bDet.Columns.Add("num");
            tblB2bDet.Columns.Add("txval");
            tblB2bDet.Columns.Add("irt");
            tblB2bDet.Columns.Add("iamt");
            tblB2bDet.Columns.Add("crt");
            tblB2bDet.Columns.Add("camt");
            tblB2bDet.Columns.Add("srt");
            tblB2bDet.Columns.Add("samt");
            tblB2bDet.Columns.Add("qty");
            tblB2bDet.Columns.Add("csrt");            
            tblB2bDet.Columns.Add("csamt");
            tblB2bDet.Columns.Add("type");
            tblB2bDet.Columns.Add("inv_type");
            tblB2bDet.Columns.Add("itemtype");
            tblB2bDet.Columns.Add("supply_type");
            tblB2bDet.Columns.Add("hsn_sc");
            tblB2bDet.Columns.Add("eligibilitytype");
            tblB2bDet.Columns.Add("igstavbl");
            tblB2bDet.Columns.Add("cgstavbl");
            tblB2bDet.Columns.Add("sgstavbl");
            tblB2bDet.Columns.Add("igstused");
            tblB2bDet.Columns.Add("cgstused");
            tblB2bDet.Columns.Add("sgstused");
            tblB2bDet.Columns.Add("cessavbl");
            tblB2bDet.Columns.Add("cessused");
            tblB2bDet.Columns.Add("ty");
           
            // invoicecountb2bur starts at the invoiceId seed and rises once per candidate entry in
            // every section, including entries that are later rejected. Example: seed 100 and
            // three b2b invoices where the second fails give staged invids 101 and 103.
            // Convert.ToInt64 throws if Tables[1] has no row or the value is not numeric.
            DataRow dr1; DataRow dr2; long invoicecountb2bur = Convert.ToInt64(dsParam.Tables[1].Rows[0]["invoiceId"].ToString()); Int64 invoice_AmdId = Convert.ToInt64(dsParam.Tables[1].Rows[0]["invoice_AmdId"].ToString()); string errormsg = "";
            //B2b  
            if (JSObj.b2b != null)
            {
                // b2b is nested: each supplier (ctin) carries an inv list, and each invoice
                // carries its itms.
                foreach (B2b bb in JSObj.b2b)
                {
                    // bb.inv is enumerated without a null test, so each supplier entry must carry
                    // an invoice list.
                    foreach (Inv iv in bb.inv)
                    {
                        // Incremented before validation, so this invoice's id is spent even if it
                        // is rejected.
                        invoicecountb2bur++;
                        // Reset per invoice. Each check below appends its message or nothing, and
                        // an empty result means every check passed.
                        errormsg = "";
                        // Whatever validateGstin returns is appended as is; any non-empty text
                        // counts as a failure.
                        errormsg += validateGstin(bb.ctin); 
                        // Exact, case-sensitive comparison with the return's own GSTIN. A supplier
                        // equal to the taxpayer is rejected.
                        errormsg += (bb.ctin == jgstin ? "Supplier GSTIN can't be same as Taxpayer GSTIN" : "");
                        // Nested conditional. A null number gives the mandatory message, a reginum
                        // mismatch gives the pattern message, and a match of 17 or more characters
                        // gives the length message. Example: a 17-character number that matches
                        // reginum fails only on length.
                        errormsg += (iv.inum != null ? (reginum.IsMatch(iv.inum)) ? iv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                        // The date must be present and match regnonEmptydate; its calendar value
                        // is not compared with the period.
                        errormsg += (iv.idt != null ? (regnonEmptydate.IsMatch(iv.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        // pos is optional in this section. A null pos adds nothing, and the header
                        // later falls back to the taxpayer state code.
                        errormsg += (iv.pos != null ? (regpos.IsMatch(iv.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "");
                        // Accepts 0 through 99999999999.99 inclusive. A value above the upper
                        // bound also gets the negative-value message.
                        errormsg += (iv.val >= 0 && iv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        // Required because the item loop below enumerates itms without its own
                        // null test.
                        errormsg += (iv.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        // On failure the invoice is reported through inserterror, keyed by its
                        // inum, and nothing is staged for it.
                        if (errormsg != "")
                        {
                            inserterror("b2b", iv.inum, errormsg);
                        }
                        else {
                        // Searches only rows already staged in this call. The first occurrence of
                        // a ctin/inum pair is staged, and later ones are rejected. tblB2b is a
                        // standalone DataTable, so Select compares strings case-insensitively:
                        // "INV1" and "inv1" under one ctin count as duplicates.
                        if (tblB2b.Select(" ctin='" +bb.ctin+ "' and inum='" + iv.inum + "' and nature='b2b' ").Length > 0)
                        {
                            // The duplicate message goes into the same errormsg so the next test
                            // reports it through inserterror like any other failure.
                            errormsg = errormsg + "<br/> In b2b  duplicate invoice no (" + iv.inum + ") for Gstin ("+bb.ctin+")  .";                         
                        }

                        if (errormsg != "")
                        {
                            inserterror("b2b", iv.inum, errormsg);
                        }
                        else
                        {
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            // Written from the JSON month, which the earlier check has already
                            // forced to equal period.
                            dr1["period"] = jperiod.ToString(); 
                            // The counter value becomes the link between this header and its item
                            // rows; the bulk copy also maps it to VOUCHER_Id.
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            dr1["ctin"] = bb.ctin.ToString();
                            // Both a null cname and the literal text "null" are stored as empty.
                            dr1["cname"] = bb.cname == null ? "" : bb.cname == "null" ? "" : bb.cname.ToString();
                            // A missing chksum is stored as an empty string rather than DBNull.
                            dr1["chksum"] = iv.chksum == null ? "" : iv.chksum.ToString();
                            dr1["inum"] = iv.inum.ToString();
                            dr1["idt"] = iv.idt.ToString();
                            dr1["val"] = iv.val.ToString();
                            // Falls back to jstatccode when the invoice has no pos; either value
                            // passes through getgststateCode before being stored.
                            dr1["pos"] = getgststateCode(iv.pos == null ? jstatccode : iv.pos.ToString());
                            // A missing reverse-charge flag defaults to "N".
                            dr1["rchrg"] = iv.rchrg == null ? "N" : iv.rchrg.ToString();
                            // Uses the first two characters of the supplier ctin when it is set,
                            // otherwise the invoice pos, and passes either through
                            // getgststateCode.
                            dr1["state_cd"] = getgststateCode(bb.ctin == null ? iv.pos.ToString() : bb.ctin.Substring(0, 2));
                            // Maps inv_typ: "R" gives Regular, "SEWP" or "SEWOP" give SEZ, "DE"
                            // gives EOU, and null or any other value gives an empty string.
                            dr1["PartyType"] = (iv.inv_typ == null ? "" : iv.inv_typ == "R" ? "Regular" : iv.inv_typ == "SEWP" || iv.inv_typ == "SEWOP" ? "SEZ" : iv.inv_typ == "DE" ? "EOU" : "");
                            // Only the two SEZ codes set ex_tp: "SEWP" gives "01", "SEWOP" gives
                            // "02", and everything else gives an empty string.
                            dr1["ex_tp"] = (iv.inv_typ == null ? "" : iv.inv_typ == "SEWP" ? "01" : iv.inv_typ == "SEWOP" ? "02" : "");
                            // The duplicate test above filters on this exact value, so changing it
                            // would stop b2b duplicates from being found.
                            dr1["nature"] = "b2b";
                            dr1["type"] = "purchase";
                            dr1["supply_type"] = "in";
                            // Every header row staged in this method carries inv_src "J".
                            dr1["inv_src"] = "J";
                            tblB2b.Rows.Add(dr1);                            
                            // itms was required above, so this loop never meets a null list.
                            foreach (Itm i in iv.itms)
                            {
                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString(); 
                                 dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = i.num.ToString();
                                // i.itm_det is dereferenced without a null test, so every item
                                // must carry its detail object.
                                dr2["txval"] = i.itm_det.txval.ToString();
                                // Rates come from one combined rt. irt gets rt only when iamt is
                                // non-zero, and crt and srt each get half of rt only when their
                                // own amount is non-zero. Example: rt 18 with camt and samt set
                                // and iamt 0 gives irt "0", crt 9 and srt 9.
                                dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                dr2["iamt"] = i.itm_det.iamt.ToString();
                                dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["camt"] = i.itm_det.camt.ToString();
                                dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["samt"] = i.itm_det.samt.ToString();
                                // Quantity is fixed at "1" for b2b and b2bur items. The imp_g,
                                // imp_s, cdn and cdnur item rows leave it unset.
                                dr2["qty"] = "1";
                                dr2["csamt"] = i.itm_det.csamt.ToString();                              
                             
                                // With itc data present, eligibility and credit amounts come from
                                // it; without it, defaults are derived from the tax amounts.
                                if (i.itc != null)
                                {
                                    // Maps elg: "cp" gives Capital, "ip" gives Input, "is" gives
                                    // Input Service, a null elg gives Input, and any other value,
                                    // including upper-case "CP", gives Ineligible.
                                    dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ?  "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                    // ty is "S" only for Input Service; every other eligibility
                                    // gets "G".
                                    dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                    // The same itc figures fill both the avbl and the used
                                    // columns, so available and used credit are always equal here.
                                    dr2["igstavbl"] = i.itc.tx_i.ToString();
                                    dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                    dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                    dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                    dr2["igstused"] =  i.itc.tx_i.ToString();
                                    dr2["cgstused"] = i.itc.tx_c.ToString();
                                    dr2["sgstused"] = i.itc.tx_s.ToString();
                                    dr2["cessused"] = i.itc.tx_cs.ToString();
                                }
                                else 
                                {
                                    // Without itc data, the item counts as Input goods and its
                                    // full tax amounts become both available and used credit.
                                    dr2["eligibilitytype"] = "Input";
                                    dr2["ty"] = "G";
                                    dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                    dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                    dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                    dr2["igstused"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstused"] = (i.itm_det.camt.ToString());
                                    dr2["sgstused"] = (i.itm_det.samt.ToString());
                                    dr2["cessused"] = (i.itm_det.csamt.ToString());
                                }
                                dr2["supply_type"] = "in";
                                dr2["type"] = "purchase";
                                // Every b2b item is tagged "B2", whatever its eligibility.
                                dr2["inv_type"] = "B2";                               
                                // A zero rt marks the item "Nil Rated"; any other rt, including a
                                // negative one, marks it "Taxable".
                                dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                
                                tblB2bDet.Rows.Add(dr2);
                            }
                            }
                        }
                    }
                }
            }
            //B2bur
            if (JSObj.b2bur != null)
            {                
                // Unregistered purchases carry no supplier GSTIN, so there is no GSTIN check and
                // no duplicate search; pos, however, is mandatory here.
                foreach (B2bur bbur in JSObj.b2bur)
                {
                    // bbur.inv is enumerated without a null test, as in b2b.
                    foreach (Inv2 iv in bbur.inv)
                    {
                        invoicecountb2bur++;
                        errormsg = "";
                        // Unlike b2b, a null pos is an error, because the header has no ctin to
                        // derive a state from.
                        errormsg += (iv.pos != null ? (regpos.IsMatch(iv.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        // Same number, date, value and item-list rules as the b2b section.
                        errormsg += (iv.inum != null ? (reginum.IsMatch(iv.inum)) ? iv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                        errormsg += (iv.idt != null ? (regnonEmptydate.IsMatch(iv.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        errormsg += (iv.val >= 0 && iv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        errormsg += (iv.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errormsg != "")
                        {
                            // Errors from this section are keyed with "B2bur", mixed case as
                            // written.
                            inserterror("B2bur", iv.inum, errormsg);
                        }
                        else {  
                        // Staged straight after validation. Without a duplicate search, repeated
                        // invoice numbers are all staged, each with its own invid.
                        dr1 = tblB2b.NewRow();                         
                        dr1["codeno"] = codeno;
                        dr1["period"] = jperiod.ToString(); 
                        dr1["invid"] = Convert.ToString(invoicecountb2bur);
                        dr1["chksum"] = iv.chksum == null ? "" : iv.chksum.ToString();
                        dr1["inum"] = iv.inum.ToString();
                        dr1["idt"] = iv.idt.ToString();
                        dr1["val"] = iv.val.ToString();
                        // pos was validated as present, so it is converted without a fallback.
                        dr1["pos"] = getgststateCode(iv.pos.ToString());
                        // For sply_ty "INTER", the supplier state is set to differ from the
                        // taxpayer's: "08" when jstatccode is "07", otherwise "07". Example:
                        // jstatccode "27" gives "07". Any other sply_ty, including null, takes
                        // getgststateCode(pos). The INTER branch stores its code without
                        // getgststateCode.
                        dr1["state_cd"] = (iv.sply_ty == "INTER") ? (jstatccode == "07" ? "08" : "07") : getgststateCode(iv.pos.ToString());
                        dr1["rchrg"] = iv.rchrg == null ? "N" : iv.rchrg.ToString();                       
                        // Every unregistered-purchase header is marked Regular.
                        dr1["PartyType"] =  "Regular";
                        dr1["nature"] = "b2bur";
                        dr1["type"] = "Purchase";
                        dr1["supply_type"] = "in"; 
                        dr1["inv_src"] = "J";                       
                        tblB2b.Rows.Add(dr1);
                        // Items get the same rate, eligibility and credit rules as b2b items.
                        foreach (Itm2 i in iv.itms)
                        {
                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString(); 
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["num"] = i.num.ToString();
                            dr2["txval"] = i.itm_det.txval.ToString();
                            // Example: rt 5 with only iamt set gives irt 5 while crt and srt stay
                            // "0".
                            dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                            dr2["iamt"] = i.itm_det.iamt.ToString();
                            dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                            dr2["camt"] = i.itm_det.camt.ToString();
                            dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                            dr2["samt"] = i.itm_det.samt.ToString();
                            dr2["qty"] ="1";
                            dr2["csamt"] = i.itm_det.csamt.ToString();
                            // Absent itc data means Input goods, with the tax amounts copied into
                            // both credit column sets.
                            if (i.itc != null)
                            {
                                dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                dr2["igstavbl"] = i.itc.tx_i.ToString();
                                dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                dr2["igstused"] = i.itc.tx_i.ToString();
                                dr2["cgstused"] = i.itc.tx_c.ToString();
                                dr2["sgstused"] = i.itc.tx_s.ToString();
                                dr2["cessused"] = i.itc.tx_cs.ToString();
                            }
                            else
                            {
                                dr2["eligibilitytype"] = "Input";
                                dr2["ty"] = "G";
                                dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                dr2["igstused"] = (i.itm_det.iamt.ToString());
                                dr2["cgstused"] = (i.itm_det.camt.ToString());
                                dr2["sgstused"] = (i.itm_det.samt.ToString());
                                dr2["cessused"] = (i.itm_det.csamt.ToString());
                            }
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";                            
                            // itemtype depends only on whether rt is zero.
                            dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                            
                            tblB2bDet.Rows.Add(dr2);
                            }
                        }
                    }
                }
            }
            //Import Of Goods
            if (JSObj.imp_g != null)
            {
                // Import-of-goods entries are flat: one bill of entry per element, so the counter
                // moves once per bill, not per item.
                foreach (ImpG imo in JSObj.imp_g)
                {
                    invoicecountb2bur++;
                    errormsg = "";
                    // boe_num must be present and match reginum, and it may hold at most 7
                    // characters (length below 8). Example: "1234567" passes, "12345678" fails on
                    // length.
                    errormsg += (imo.boe_num != null ? (reginum.IsMatch(imo.boe_num)) ? imo.boe_num.Length < 8 ? "" : "<br/>Shipping Bill no. is Max 7 Charater....!!!" : "<br/>Shipping Bill no. is Missing/pattern Invalid...!!!" : "<br/>Shipping Bill no. is mandatory ...!!!" );
                    // The bill date must match regnonEmptydate; a null date gets its own mandatory
                    // message.
                    errormsg += (imo.boe_dt != null ? (regnonEmptydate.IsMatch(imo.boe_dt)) ? "" : "<br/>Shipping Bill Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date sbdt mandatory ...!!!");
                    // port_code is mandatory and checked against the separate regsbpcode pattern.
                    errormsg += (imo.port_code != null ? (regsbpcode.IsMatch(imo.port_code)) ? "" : "<br/>Port code is Missing/pattern Invalid...!!!" : "<br/>Port code is mandatory ...!!!" );
                    // boe_val uses the same 0 to 99999999999.99 range as invoice values.
                    errormsg += (imo.boe_val >= 0 && imo.boe_val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    errormsg += (imo.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Rejected bills are keyed by boe_num, which may itself be null when that
                        // was the failure.
                        inserterror("imp_g", imo.boe_num, errormsg);
                    }
                    else {
                                
                    dr1 = tblB2b.NewRow();                    
                    dr1["codeno"] = codeno;
                    dr1["period"] = jperiod.ToString(); 
                    dr1["invid"] = Convert.ToString(invoicecountb2bur);
                    // Imports carry no supplier name, so cname is set explicitly to empty rather
                    // than left DBNull.
                    dr1["cname"] = "";
                    // There is no invoice number in this section, so one is built from the
                    // counter: counter 205 gives "imp_g-205". Being unique per run, it never
                    // collides with another imp_g header.
                    dr1["inum"] = "imp_g-"+invoicecountb2bur.ToString();
                    // The bill date fills both idt and sbdt, and the bill number goes to sbnum.
                    dr1["idt"] = imo.boe_dt.ToString();
                    // A zero boe_val is written as "0"; any other value uses its ToString form.
                    dr1["val"] = (imo.boe_val ==0?"0":imo.boe_val.ToString());
                    dr1["sbnum"] = (imo.boe_num == null ?"":imo.boe_num.ToString());
                    dr1["sbdt"] = imo.boe_dt.ToString();
                    dr1["PartyType"] = "Regular";
                    // pos is the raw taxpayer state code, not passed through getgststateCode, and
                    // state_cd is the fixed "99".
                    dr1["pos"] = jstatccode; 
                    dr1["state_cd"] = "99";
                    // nature is "imp" for goods; import of services below uses "imp_s".
                    dr1["nature"] = "imp";
                    dr1["type"] = "Purchase";
                    dr1["supply_type"] = "in";
                    dr1["inv_src"] = "J";
                    // portcd keeps the validated port code; the null branch only matters if
                    // validation changes.
                    dr1["portcd"] = (imo.port_code == null ? "" : imo.port_code.ToString());
                    tblB2b.Rows.Add(dr1);
                    // Itm4 items hold their amounts directly instead of inside itm_det and itc.
                    // Only the IGST and cess columns are filled, and the CGST/SGST columns stay
                    // DBNull.
                    foreach (Itm4 i in imo.itms)
                    {
                        dr2 = tblB2bDet.NewRow();
                        dr2["codeno"] = codeno;
                        dr2["period"] = jperiod.ToString(); 
                        dr2["invid"] = Convert.ToString(invoicecountb2bur);
                        dr2["txval"] = i.txval.ToString();
                        // irt takes rt only when iamt is non-zero; there is no central/state split
                        // for imports.
                        dr2["irt"] = (i.iamt == 0 ? "0" : i.rt.ToString());
                        dr2["iamt"] = i.iamt.ToString();                       
                        dr2["csamt"] = i.csamt.ToString();
                        // elg is read straight from the item; the mapping matches the itc-based
                        // sections, with a null elg meaning Input.
                        dr2["eligibilitytype"] = (i.elg!=null?(i.elg == "cp"? "Capital" : i.elg == "ip" ? "Input" : i.elg == "is" ? "Input Service" : "Ineligible"):"Input");                        
                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                        // tx_i and tx_cs fill both the available and the used IGST and cess
                        // credit.
                        dr2["igstavbl"] = i.tx_i.ToString();
                        dr2["cessavbl"] = i.tx_cs.ToString();                       
                        dr2["igstused"] = i.tx_i.ToString();                        
                        dr2["cessused"] = i.tx_cs.ToString();
                        dr2["supply_type"] = "in";
                        dr2["type"] = "Purchase";
                        dr2["inv_type"] = "B2";
                        // itemtype follows the same zero-rate rule as the other sections.
                        dr2["itemtype"] = (i.rt == 0 ? "Nil Rated" : "Taxable");
                        tblB2bDet.Rows.Add(dr2);
                    }
                    }
                }
            }
            //Import Of Services
            if (JSObj.imp_s != null)
            {
                // Import-of-services entries are flat as well, one element per invoice, and the
                // counter moves once per element.
                foreach (Imp ims in JSObj.imp_s)
                {
                    invoicecountb2bur++;
                    errormsg = "";
                    // pos is mandatory for services, and it is the only state source for these
                    // headers.
                    errormsg += (ims.pos != null ? (regpos.IsMatch(ims.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!" );
                    // The invoice number follows the usual rule: present, reginum match, at most
                    // 16 characters.
                    errormsg += (ims.inum != null ? (reginum.IsMatch(ims.inum)) ? ims.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!"  );
                    errormsg += (ims.idt != null ? (regnonEmptydate.IsMatch(ims.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                    errormsg += (ims.ival >= 0 && ims.ival <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    errormsg += (ims.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Rejected entries are keyed by their invoice number.
                        inserterror("imp_s", ims.inum, errormsg);
                    }
                    else {
                    dr1 = tblB2b.NewRow();               
                    dr1["codeno"] = codeno;
                    dr1["period"] = jperiod.ToString(); 
                    dr1["invid"] = Convert.ToString(invoicecountb2bur);
                    // Unlike imp_g, the supplied invoice number is kept as inum instead of a
                    // generated one.
                    dr1["inum"] = ims.inum.ToString();
                    dr1["idt"] = ims.idt.ToString();
                    // ival is the invoice value for this section; its range was checked above.
                    dr1["val"] = ims.ival.ToString();
                    // pos goes through getgststateCode here, whereas imp_g stores the raw taxpayer
                    // code.
                    dr1["pos"] = getgststateCode(ims.pos.ToString());
                    // state_cd is fixed at "99", as for imported goods.
                    dr1["state_cd"] = "99";
                    dr1["PartyType"] = "Regular";
                    dr1["nature"] = "imp_s";
                    dr1["type"] = "Purchase";
                    dr1["supply_type"] = "in";
                    dr1["inv_src"] = "J";
                    tblB2b.Rows.Add(dr1);
                    // Items fill only the IGST and cess amounts and credits, like imp_g items.
                    foreach (Itm5 i in ims.itms)
                    {
                        dr2 = tblB2bDet.NewRow();
                        dr2["codeno"] = codeno;
                        dr2["period"] = jperiod.ToString(); 
                        dr2["invid"] = Convert.ToString(invoicecountb2bur);
                        dr2["txval"] = i.txval.ToString();
                        dr2["irt"] = (i.iamt == 0 ? "0" : i.rt.ToString());
                        dr2["iamt"] = i.iamt.ToString();                      
                        dr2["csamt"] = i.csamt.ToString();
                        // A null elg defaults to Input; unknown codes become Ineligible.
                        dr2["eligibilitytype"] = (i.elg != null ? (i.elg == "cp" ? "Capital" : i.elg == "ip" ? "Input" : i.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                        dr2["igstavbl"] = i.tx_i.ToString();
                        dr2["cessavbl"] = i.tx_cs.ToString();
                        dr2["igstused"] = i.tx_i.ToString();
                        dr2["cessused"] = i.tx_cs.ToString();
                        dr2["supply_type"] = "in";
                        dr2["type"] = "Purchase";
                        dr2["inv_type"] = "B2";
                        dr2["itemtype"] = (i.rt == 0 ? "Nil Rated" : "Taxable");
                        tblB2bDet.Rows.Add(dr2);
                    }
                    }
                }
            }

            // cdn
            if (JSObj.cdn != null)
            {
                // Registered credit/debit notes are nested: each supplier ctin carries a list of
                // notes in nt.
                foreach (Cdn c in JSObj.cdn)
                {
                    // c.nt is enumerated without a null test, so every supplier entry must carry a
                    // note list.
                    foreach (Nt n in c.nt)
                    {
                        invoicecountb2bur++;
                        errormsg = "";
                        // The supplier GSTIN is validated once per note, so a bad ctin produces
                        // one error per note under it.
                        errormsg += validateGstin(c.ctin);
                        errormsg += (c.ctin == jgstin ? "<br/>Supplier GSTIN can''t be same as Taxpayer GSTIN" : "");
                        // Note numbers follow the invoice-number rule: present, reginum match, at
                        // most 16 characters.
                        errormsg += (n.nt_num != null ? (reginum.IsMatch(n.nt_num)) ? n.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no. is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!" );
                        errormsg += (n.nt_dt != null ? (regnonEmptydate.IsMatch(n.nt_dt)) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                        // Note value must lie in 0 to 99999999999.99, like invoice values.
                        errormsg += (n.val >= 0 && n.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        // ntty must be exactly "C", "D" or "R"; lower-case letters fail.
                        errormsg += (n.ntty == "C" || n.ntty == "D" || n.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                        // Items are mandatory, since the item loop enumerates them unchecked.
                        errormsg += (n.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errormsg != "")
                        {
                            // Errors here are keyed by n.inum, the referenced invoice number, not
                            // by the note number.
                            inserterror("cdn", n.inum, errormsg);
                        }
                        else
                        {
                            // Runs only after the first checks pass, so nt_dt already matched
                            // regnonEmptydate. A negative result from compairDate(nt_dt, idt)
                            // rejects the note.
                            errormsg += (compairDate(n.nt_dt,n.idt)<0 ? "<br/>Note Date not less then idt" : "");                        

                            // Duplicate notes are found by ctin plus note number among cdn rows
                            // already staged; case is ignored, as in the b2b search.
                            if (tblB2b.Select("ctin='" + c.ctin + "' and inum='" + n.nt_num + "' and nature='cdn' ").Length > 0)
                            {
                                errormsg = errormsg + "<br/> In cdn duplicate Note no. (" + n.nt_num + ") for Gstin (" + c.ctin + ")  .";
                            }

                            // Date and duplicate failures share one inserterror call, again keyed
                            // by n.inum.
                            if (errormsg != "")
                            {
                                inserterror("cdn",n.inum,errormsg);
                            }
                            else
                            {
                                dr1 = tblB2b.NewRow();                                 
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString(); 
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                // ctin passed validateGstin, but the null branch still guards the
                                // ToString call.
                                dr1["ctin"] = (c.ctin == null ? "" : c.ctin.ToString());
                                // Stores the first two characters of ctin directly, without
                                // getgststateCode as b2b does. A null ctin gives an empty
                                // state_cd.
                                dr1["state_cd"] = (c.ctin == null ? "" : c.ctin.Substring(0, 2));
                                // A missing p_gst flag is stored as empty.
                                dr1["PreGST"] = (n.p_gst == null ?"":n.p_gst.ToString());
                                // The note number and note date occupy inum and idt, while the
                                // referenced invoice goes to DN_invNo and DN_invDate.
                                dr1["inum"] = (n.nt_num == null ? "" : n.nt_num.ToString());
                                dr1["idt"] = (n.nt_dt == null ? "" : n.nt_dt.ToString());
                                dr1["DN_invNo"] = (n.inum == null ? "" : n.inum.ToString());
                                dr1["DN_invDate"] = (n.idt == null ? "" : n.idt.ToString());
                                // A missing reason is stored as empty.
                                dr1["rsn"] = (n.rsn == null ? "" : n.rsn.ToString());
                                // n.val is assigned unconverted; the untyped string column stores
                                // its string form.
                                dr1["val"] = n.val;
                                dr1["nature"] = "cdn";
                                dr1["type"] = (n.ntty == "C" ? "Debit Note" : "Credit Note");
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                tblB2b.Rows.Add(dr1);
                                // n.itms was required above, so each note produces at least as
                                // many item rows as it lists.
                                foreach (Itm3 i in n.itms)
                                {
                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString(); 
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    dr2["num"] = i.num.ToString();
                                    dr2["txval"] = i.itm_det.txval.ToString();
                                    // Same rate derivation as b2b: each rate is written only when
                                    // its matching amount is non-zero.
                                    dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                    dr2["iamt"] = i.itm_det.iamt.ToString();
                                    dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["camt"] = i.itm_det.camt.ToString();
                                    dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["samt"] = i.itm_det.samt.ToString();                                   
                                    dr2["csamt"] = i.itm_det.csamt.ToString();
                                    // Item eligibility comes from itc when present; otherwise the
                                    // note's tax amounts count as Input credit.
                                    if (i.itc != null)
                                    {
                                        dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                        dr2["igstavbl"] = i.itc.tx_i.ToString();
                                        dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                        dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                        dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                        dr2["igstused"] = i.itc.tx_i.ToString();
                                        dr2["cgstused"] = i.itc.tx_c.ToString();
                                        dr2["sgstused"] = i.itc.tx_s.ToString();
                                        dr2["cessused"] = i.itc.tx_cs.ToString();
                                    }
                                    else
                                    {
                                        dr2["eligibilitytype"] = "Input";
                                        dr2["ty"] = "G";
                                        dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                        dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                        dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                        dr2["igstused"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstused"] = (i.itm_det.camt.ToString());
                                        dr2["sgstused"] = (i.itm_det.samt.ToString());
                                        dr2["cessused"] = (i.itm_det.csamt.ToString());
                                    }
                                    dr2["supply_type"] = "in";
                                    // Each item repeats the header's type label, chosen from ntty.
                                    dr2["type"] = (n.ntty == "C" ? "Debit Note" : "Credit Note");
                                    // inv_type keeps the raw note type ("C", "D" or "R") rather
                                    // than "B2".
                                    dr2["inv_type"] = (n.ntty);                                    
                                    dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                    
                                    tblB2bDet.Rows.Add(dr2);
                                }
                            }
                        }
                    }
                }
            }
            //cdnur
            if (JSObj.cdnur != null)
            {
                // Unregistered notes are flat, one note per element, and each one takes a counter
                // value.
                foreach (Cdnur cdnr in JSObj.cdnur)
                {
                    invoicecountb2bur++;
                    errormsg = "";                    
                    // Both the note number and the referenced invoice number must pass reginum and
                    // the 16-character limit.
                    errormsg += (cdnr.nt_num != null ? (reginum.IsMatch(cdnr.nt_num)) ? cdnr.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no.is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!" );
                    errormsg += (cdnr.nt_dt != null ? (regnonEmptydate.IsMatch(cdnr.nt_dt)) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                    errormsg += (cdnr.inum != null ? (reginum.IsMatch(cdnr.inum)) ? cdnr.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                    // Both dates must be present and match regnonEmptydate before the date
                    // comparison is allowed to run.
                    errormsg += (cdnr.idt != null ? (regnonEmptydate.IsMatch(cdnr.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                    errormsg += (cdnr.val >= 0 && cdnr.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    // Only "C", "D" or "R" are accepted as note types.
                    errormsg += (cdnr.ntty == "C" || cdnr.ntty == "D" || cdnr.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                    errormsg += (cdnr.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Errors are keyed by the referenced invoice number, cdnr.inum.
                        inserterror("cdnur", cdnr.inum, errormsg);
                    }
                    else
                    {
                        // compairDate(nt_dt, idt) returning a negative value rejects the note;
                        // both dates are already known to be valid here.
                        errormsg += (compairDate(cdnr.nt_dt, cdnr.idt) < 0 ? "<br/>Note Date not less then idt...!!!" : "");

                        if (errormsg != "")
                        {
                            // A date failure is reported separately from the field checks. There
                            // is no duplicate search for unregistered notes.
                            inserterror("cdnur", cdnr.inum, errormsg);
                        }
                        else
                        {
                            dr1 = tblB2b.NewRow();                            
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString(); 
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            // Pre-GST flag, note number, note date, invoice reference and reason
                            // default to empty when absent.
                            dr1["PreGST"] = (cdnr.p_gst == null ? "" : cdnr.p_gst.ToString());
                            dr1["inum"] = (cdnr.nt_num == null ? "" : cdnr.nt_num.ToString());
                            dr1["idt"] = (cdnr.nt_dt == null ? "" : cdnr.nt_dt.ToString());
                            dr1["DN_invNo"] = (cdnr.inum == null ? "" : cdnr.inum.ToString());
                            dr1["DN_invDate"] = (cdnr.idt == null ? "" : cdnr.idt.ToString());
                            dr1["rsn"] = (cdnr.rsn == null ? "" : cdnr.rsn.ToString());
                            // pos is always the taxpayer state code for unregistered notes.
                            dr1["pos"] = jstatccode;
                            // A null sply_ty gives an empty state_cd; "INTER" gives "08" when
                            // jstatccode is "07", otherwise "07"; any other value gives
                            // jstatccode. Example: jstatccode "27" with "INTER" gives "07", and
                            // with "INTRA" gives "27".
                            dr1["state_cd"] = (cdnr.sply_ty == null ? "" : cdnr.sply_ty == "INTER" ?  jstatccode == "07" ? "08" : "07"   : jstatccode);
                            // Reverse charge is always "N" for unregistered notes.
                            dr1["rchrg"] = "N";
                            dr1["val"] = cdnr.val;
                            dr1["nature"] = "cdnur";
                            dr1["type"] = (cdnr.ntty == "C" ? "Debit Note" : "Credit Note");
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            tblB2b.Rows.Add(dr1);
                            // Items use itm_det and itc exactly like cdn items.
                            foreach (Itm8 i in cdnr.itms)
                            {
                                dr2 = tblB2bDet.NewRow();                                
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString(); 
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = i.num.ToString();
                                dr2["txval"] = i.itm_det.txval.ToString();
                                // Example: rt 12 with camt and samt set gives irt "0" and crt/srt
                                // 6 each.
                                dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                dr2["iamt"] = i.itm_det.iamt.ToString();
                                dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["camt"] = i.itm_det.camt.ToString();
                                dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["samt"] = i.itm_det.samt.ToString();                                
                                dr2["csamt"] = i.itm_det.csamt.ToString();

                                // Missing itc data means Input goods, with the tax amounts copied
                                // into every credit column.
                                if (i.itc != null)
                                {
                                    dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                    dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                    dr2["igstavbl"] = i.itc.tx_i.ToString();
                                    dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                    dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                    dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                    dr2["igstused"] = i.itc.tx_i.ToString();
                                    dr2["cgstused"] = i.itc.tx_c.ToString();
                                    dr2["sgstused"] = i.itc.tx_s.ToString();
                                    dr2["cessused"] = i.itc.tx_cs.ToString();
                                }
                                else
                                {
                                    dr2["eligibilitytype"] = "Input";
                                    dr2["ty"] = "G";
                                    dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                    dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                    dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                    dr2["igstused"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstused"] = (i.itm_det.camt.ToString());
                                    dr2["sgstused"] = (i.itm_det.samt.ToString());
                                    dr2["cessused"] = (i.itm_det.csamt.ToString());
                                }
                                dr2["supply_type"] = "in";
                                dr2["type"] = (cdnr.ntty == "C" ? "Debit Note" : "Credit Note");
                                // The raw note type is kept per item, as for registered notes.
                                dr2["inv_type"] = (cdnr.ntty);                                
                                dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                
                                tblB2bDet.Rows.Add(dr2);
                            }
                        }

                    }
                }
            }
            // nil_supplies
            if (JSObj.nil_supplies != null)
            {
                // nil_supplies holds an inter and an intra block, each with four amounts: cpddr,
                // exptdsply, ngsply and nilsply.
                Inter inter = JSObj.nil_supplies.inter;
                Intra intra = JSObj.nil_supplies.intra;
                // Tested separately from intra, so either block may be absent.
                if (JSObj.nil_supplies.inter != null)
                {
                    // Each non-zero amount becomes exactly one header and one item row; an amount
                    // of 0 produces nothing.
                    if ((inter.cpddr != 0 || inter.exptdsply != 0 || inter.ngsply != 0 || inter.nilsply != 0))
                    {
                        if (inter.cpddr != 0)
                        {
                            // The counter moves only for buckets that are staged, so absent
                            // buckets leave no gaps.
                            invoicecountb2bur++;                             
                            dr1 = tblB2b.NewRow();                            
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();                              
                            // A synthetic number built from the counter: counter 310 gives
                            // "Exemp-310".
                            dr1["inum"] =  "Exemp-"+Convert.ToString(invoicecountb2bur);                           
                            // The bucket amount is the header value; it is assigned unconverted.
                            dr1["val"] = inter.cpddr;
                            // Synthesizes the first of the period month. Example: jperiod "04" and
                            // jyear 2017 give "01-04-2017".
                            dr1["idt"] = "01-" + jperiod + "-" + jyear;
                            // Inter-state buckets use a state other than the taxpayer's: "08" if
                            // jstatccode is "07", otherwise "07".
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            // The cpddr bucket is marked Composition and gets no cname; the other
                            // three buckets set cname instead and leave PartyType empty.
                            dr1["PartyType"] = "Composition";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                                // One item row carrying the whole bucket amount as txval, with no
                                // tax columns.
                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString();                                 dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                // Synthetic rows have a single item, so num is always "1".
                                dr2["num"] ="1";
                                dr2["txval"] = inter.cpddr.ToString();
                                // All nil-supply items are Ineligible; only the itemtype label
                                // differs by bucket.
                                dr2["eligibilitytype"] = "Ineligible";
                                dr2["supply_type"] = "in";
                                dr2["type"] = "Purchase";
                                dr2["inv_type"] = "B2";
                                // The cpddr bucket is labelled "Nil Rated".
                                dr2["itemtype"] = "Nil Rated";
                                tblB2bDet.Rows.Add(dr2);
                        }
                        // The exempt-supply bucket follows the same pattern, labelled "Exempted"
                        // on its item.
                        if (inter.exptdsply != 0)
                        {
                            invoicecountb2bur++;                             
                            dr1 = tblB2b.NewRow();                            
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();                             
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                           
                            dr1["val"] = inter.exptdsply;
                            dr1["idt"] = "01-" + jperiod + "-" + jyear;
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            // Non-composition buckets share the fixed cname "Non Taxable Bulk
                            // Entry".
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] =  Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString(); 
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = "1";
                                dr2["txval"] = inter.exptdsply.ToString();
                                dr2["eligibilitytype"] = "Ineligible";
                                dr2["supply_type"] = "in";
                                dr2["type"] = "Purchase";
                                dr2["inv_type"] = "B2";
                                dr2["itemtype"] = "Exempted";
                                tblB2bDet.Rows.Add(dr2);
                        }
                        // The non-GST bucket follows the same pattern, labelled "Non-Gst" on its
                        // item.
                        if (inter.ngsply != 0)
                        {
                            invoicecountb2bur++;                             
                            dr1 = tblB2b.NewRow();                            
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString(); 
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                            
                            dr1["val"] = inter.ngsply;
                            dr1["idt"] = "01-" + jperiod + "-" + jyear;
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString(); 
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = "1";
                                dr2["txval"] = inter.ngsply.ToString();
                                dr2["eligibilitytype"] = "Ineligible";
                                dr2["supply_type"] = "in";
                                dr2["type"] = "Purchase";
                                dr2["inv_type"] = "B2";
                                // "Non-Gst" is the only item label specific to this bucket.
                                dr2["itemtype"] = "Non-Gst";
                                tblB2bDet.Rows.Add(dr2);
                        }
                        // The nil-rated bucket follows the same pattern, labelled "Nil Rated".
                        if (inter.nilsply != 0)
                        {
                            invoicecountb2bur++; 
                            dr1 = tblB2b.NewRow();                            
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString(); 
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                            
                            dr1["val"] = inter.nilsply;
                            dr1["idt"] = "01-" + jperiod + "-" + jyear;
                            // For this bucket pos is the taxpayer's own code, while state_cd still
                            // takes the alternate code.
                            dr1["pos"] = jstatccode;
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString(); 
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = "1";
                                dr2["txval"] = inter.nilsply.ToString();
                                dr2["eligibilitytype"] = "Ineligible";
                                dr2["supply_type"] = "in"; ;
                                dr2["type"] = "Purchase";
                                dr2["inv_type"] = "B2";
                                dr2["itemtype"] = "Nil Rated";
                                tblB2bDet.Rows.Add(dr2);
                        }
                    }
                }

                // Intra-state buckets use the taxpayer's own state code for both pos and state_cd.
                if (JSObj.nil_supplies.intra != null)
                {
                    // A bucket at zero is skipped here as well, so an all-zero intra block adds no
                    // rows.
                    if ((intra.cpddr != 0 || intra.exptdsply != 0 || intra.ngsply != 0 || intra.nilsply != 0))
                    {                        
                            // Composition bucket: PartyType Composition, no cname, item labelled
                            // "Nil Rated".
                            if (intra.cpddr != 0)
                            {
                                invoicecountb2bur++;                             
                                dr1 = tblB2b.NewRow();                                 
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString();                                
                                dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                                
                                dr1["val"] = intra.cpddr;
                                dr1["idt"] = "01-" + jperiod + "-" + jyear;
                                // jstatccode is already a string, so ToString returns the same
                                // text.
                                dr1["pos"] = jstatccode.ToString();
                                dr1["state_cd"] = jstatccode.ToString();
                                dr1["PartyType"] = "Composition";
                                dr1["nature"] = "nil";
                                dr1["type"] = "Purchase";
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                tblB2b.Rows.Add(dr1);

                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString(); 
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);                                    
                                    dr2["num"] = "1";
                                    dr2["txval"] = intra.cpddr.ToString();
                                    dr2["eligibilitytype"] = "Ineligible";
                                    dr2["supply_type"] = "in";
                                    dr2["type"] = "Purchase";
                                    dr2["inv_type"] = "B2";
                                    dr2["itemtype"] = "Nil Rated";
                                    tblB2bDet.Rows.Add(dr2);
                            }
                            // Exempt bucket: cname set, item labelled "Exempted".
                            if (intra.exptdsply != 0)
                            {
                                invoicecountb2bur++;                             
                                dr1 = tblB2b.NewRow();                                 
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString(); 
                                dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                             
                                dr1["val"] = intra.exptdsply;
                                dr1["idt"] = "01-" + jperiod + "-" + jyear;
                                dr1["pos"] = jstatccode.ToString();
                                dr1["state_cd"] = jstatccode.ToString();
                                dr1["cname"] = "Non Taxable Bulk Entry";
                                dr1["nature"] = "nil";
                                dr1["type"] = "Purchase";
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                tblB2b.Rows.Add(dr1);

                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString(); 
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    dr2["num"] = "1";
                                    dr2["txval"] = intra.exptdsply.ToString();
                                    dr2["eligibilitytype"] = "Ineligible";
                                    dr2["supply_type"] = "in"; ;
                                    dr2["type"] = "Purchase";
                                    dr2["inv_type"] = "B2";
                                    dr2["itemtype"] = "Exempted";
                                    tblB2bDet.Rows.Add(dr2);
                            }
                            // Non-GST bucket: cname set, item labelled "Non-Gst".
                            if (intra.ngsply != 0)
                            {
                                invoicecountb2bur++;                             
                                dr1 = tblB2b.NewRow();                                 
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString(); 
                                dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);                             
                                dr1["val"] = intra.ngsply;
                                dr1["idt"] = "01-" + jperiod + "-" + jyear;
                                dr1["pos"] = jstatccode.ToString();
                                dr1["state_cd"] = jstatccode.ToString();
                                dr1["cname"] = "Non Taxable Bulk Entry";
                                dr1["nature"] = "nil";
                                dr1["type"] = "Purchase";
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                tblB2b.Rows.Add(dr1);
                                 
                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString(); 
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    dr2["num"] = "1";
                                    dr2["txval"] = intra.ngsply.ToString();
                                    dr2["eligibilitytype"] = "Ineligible";
                                    dr2["supply_type"] = "in"; ;
                                    dr2["type"] = "Purchase";
                                    dr2["inv_type"] = "B2";
                                    dr2["itemtype"] = "Non-Gst";
                                    tblB2bDet.Rows.Add(dr2);
                            }
                            // Nil-rated bucket: cname set, item labelled "Nil Rated".
                            if (intra.nilsply != 0)
                            {
                                invoicecountb2bur++;                             
                                dr1 = tblB2b.NewRow();                                 
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString(); 
                                dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                                dr1["val"] = intra.nilsply;
                                dr1["idt"] = "01-" + jperiod + "-" + jyear;
                                dr1["pos"] = jstatccode.ToString();
                                dr1["state_cd"] = jstatccode.ToString();
                                dr1["cname"] = "Non Taxable Bulk Entry";
                                dr1["nature"] = "nil";
                                dr1["type"] = "Purchase";
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                tblB2b.Rows.Add(dr1);
                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString(); 
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    dr2["num"] = "1";
                                    dr2["txval"] = intra.nilsply.ToString();
                                    dr2["eligibilitytype"] = "Ineligible";
                                    dr2["supply_type"] = "in";
                                    dr2["type"] = "Purchase";
                                    dr2["inv_type"] = "B2";
                                    dr2["itemtype"] = "Nil Rated";
                                    tblB2bDet.Rows.Add(dr2);
                            }
                    }
                    }

            }
            // Nothing is written when every entry failed or the sections were absent.
            if (tblB2b.Rows.Count > 0)
            {
                // SqlBulkCopy built from a connection string opens its own connection for this
                // copy, so header and item copies are separate operations.
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // Expression makes BranchId a computed column whose value is the quoted
                    // constant. For example, baranchId 3 gives the expression "'3'", and every row
                    // reads "3". It must be set before WriteToServer so the mapped column has
                    // values.
                    tblB2b.Columns["BranchId"].Expression = "'" + baranchId.ToString() + "'";
                    // Commits pending row state before the copy.
                    tblB2b.AcceptChanges();
                    // Each mapping names a source column of tblB2b and a destination column, so a
                    // column renamed in one place and not the other fails at WriteToServer.
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");                    
                    objbulk.ColumnMappings.Add("invid", "invid");
                    // invid is mapped twice, so the same counter value lands in both invid and
                    // VOUCHER_Id.
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("ctin", "ctin");
                    objbulk.ColumnMappings.Add("cname", "cname");
                    objbulk.ColumnMappings.Add("etin", "etin");
                    objbulk.ColumnMappings.Add("chksum", "chksum");
                    objbulk.ColumnMappings.Add("inum", "inum");
                    objbulk.ColumnMappings.Add("idt", "idt");
                    objbulk.ColumnMappings.Add("val", "val");
                    objbulk.ColumnMappings.Add("pos", "pos");
                    objbulk.ColumnMappings.Add("rchrg", "rchrg");
                    objbulk.ColumnMappings.Add("state_cd", "state_cd");
                    objbulk.ColumnMappings.Add("nature", "nature");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("inv_src", "inv_src");
                    objbulk.ColumnMappings.Add("trans", "trans");
                    objbulk.ColumnMappings.Add("PreGST", "PreGST");
                    objbulk.ColumnMappings.Add("sbnum", "sbnum");
                    objbulk.ColumnMappings.Add("sbdt", "sbdt");
                    objbulk.ColumnMappings.Add("ex_tp", "ex_tp");
                    objbulk.ColumnMappings.Add("PartyType", "PartyType");
                    objbulk.ColumnMappings.Add("DN_invNo", "DN_invNo");
                    objbulk.ColumnMappings.Add("DN_invDate", "DN_invDate");
                    objbulk.ColumnMappings.Add("portcd", "portcd");
                    objbulk.ColumnMappings.Add("rsn", "rsn");                    
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // Unqualified schema-prefixed name, resolved in the database that constr
                    // points to.
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                    // The timeout is in seconds, allowing up to 1000 seconds for the whole copy.
                    objbulk.BulkCopyTimeout = 1000;
                    objbulk.WriteToServer(tblB2b);
                    // Close ends the copier; the using block then disposes it.
                    objbulk.Close();
                }
            }         

            // Items are written after headers, but in a separate copy, so a failure here leaves
            // the headers in place.
            if (tblB2bDet.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // BranchId gets the same constant-expression treatment as the header table.
                    tblB2bDet.Columns["BranchId"].Expression = "'" + baranchId.ToString() + "'";
                    tblB2bDet.AcceptChanges();
                    objbulk.ColumnMappings.Add("codeno", "codeno");                    
                    objbulk.ColumnMappings.Add("period", "period");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    // The item's invid also fills VOUCHER_Id, keeping items tied to their header
                    // ids.
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("num", "num");                  
                    objbulk.ColumnMappings.Add("txval", "txval");
                    objbulk.ColumnMappings.Add("irt", "irt");
                    objbulk.ColumnMappings.Add("iamt", "iamt");
                    objbulk.ColumnMappings.Add("crt", "crt");
                    objbulk.ColumnMappings.Add("camt", "camt");
                    objbulk.ColumnMappings.Add("srt", "srt");
                    objbulk.ColumnMappings.Add("samt", "samt");
                    objbulk.ColumnMappings.Add("qty", "qty");
                    objbulk.ColumnMappings.Add("csrt", "csrt");
                    objbulk.ColumnMappings.Add("csamt", "csamt");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("inv_type", "inv_type");
                    objbulk.ColumnMappings.Add("itemtype", "itemtype");
                    objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    objbulk.ColumnMappings.Add("eligibilitytype", "eligibilitytype");
                    objbulk.ColumnMappings.Add("igstavbl", "igstavbl");
                    objbulk.ColumnMappings.Add("cgstavbl", "cgstavbl");
                    objbulk.ColumnMappings.Add("sgstavbl", "sgstavbl");
                    objbulk.ColumnMappings.Add("igstused", "igstused");
                    objbulk.ColumnMappings.Add("cgstused", "cgstused");
                    objbulk.ColumnMappings.Add("sgstused", "sgstused");
                    objbulk.ColumnMappings.Add("cessavbl", "cessavbl");
                    objbulk.ColumnMappings.Add("cessused", "cessused");                   
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // Items go to the item table that pairs with dbo.tbl_gst_ListOfInvoice.
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                    objbulk.BulkCopyTimeout = 1000;
                    objbulk.WriteToServer(tblB2bDet);
                    objbulk.Close();
                }

            }

            // Rows from the txi section use a flat layout keyed by Client_Id, FinYear, Period and
            // RowIndex instead of invid. BranchId is filled per row, not through an expression.
            DataTable tblat = new DataTable("txi");
            tblat.Columns.Add("Client_Id");
            tblat.Columns.Add("FinYear");
            tblat.Columns.Add("Period");
            // RowIndex receives the shared counter, so these rows continue numbering after the
            // invoice sections.
            tblat.Columns.Add("RowIndex");
            tblat.Columns.Add("RecName");
            tblat.Columns.Add("GSTIN");
            tblat.Columns.Add("StateName");
            tblat.Columns.Add("Pos");
            tblat.Columns.Add("DocNo");
            tblat.Columns.Add("DocDate");
            tblat.Columns.Add("HSN");
            tblat.Columns.Add("Qty");
            tblat.Columns.Add("Unit");
            tblat.Columns.Add("AdvAmt");
            tblat.Columns.Add("InvValue");
            tblat.Columns.Add("InvTaxValue");
            tblat.Columns.Add("IGST_Rate");
            tblat.Columns.Add("IGST_Amt");
            tblat.Columns.Add("CGST_Rate");
            tblat.Columns.Add("CGST_Amt");
            tblat.Columns.Add("SGST_Rate");
            tblat.Columns.Add("SGST_Amt");
            tblat.Columns.Add("Cess_Rate");
            tblat.Columns.Add("Cess_Amt");
            tblat.Columns.Add("supplytype");
            tblat.Columns.Add("HSNServ_Name");
            tblat.Columns.Add("ItemType");
            tblat.Columns.Add("BranchId");

            DataRow dr22;
            //B2CL
            if (JSObj.txi != null)
            {
                // Each txi entry has one pos and an itms list, and every item becomes its own row.
                foreach (Txi ITx in JSObj.txi)
                {
                    // ITx.itms is enumerated without a null test, so each entry must carry an item
                    // list.
                    foreach (Itm6 Nrefund in ITx.itms)
                    {
                        // Counted per item, so one txi entry with three items uses three counter
                        // values.
                        invoicecountb2bur++;
                        errormsg = "";
                        // pos is mandatory and must match regpos.
                        errormsg += (ITx.pos != null ? (regpos.IsMatch(ITx.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");                       
                        // Each amount and the rate must lie between 0 and 99999999999.99; each
                        // out-of-range field adds its own message.
                        errormsg += (Nrefund.adamt >= 0 && Nrefund.adamt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        errormsg += (Nrefund.rt >= 0 && Nrefund.rt <= 99999999999.99 ? "" : "<br/>rt Greater Then 0!!!");
                        errormsg += (Nrefund.iamt >= 0 && Nrefund.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        errormsg += (Nrefund.csamt >= 0 && Nrefund.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        errormsg += (Nrefund.samt >= 0 && Nrefund.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        errormsg += (Nrefund.camt >= 0 && Nrefund.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");

                        if (errormsg != "")
                        {
                            // Errors are keyed by pos, so several failing items under one pos
                            // share the same key.
                            inserterror("at", ITx.pos, errormsg);
                        }
                        else
                        {
                            dr22 = tblat.NewRow();                             
                                // Client_Id receives codeno, the same party key the invoice tables
                                // store as codeno.
                                dr22["Client_Id"] = codeno;
                                // FinYear comes from the base-class Year, not the year parsed from
                                // fp.
                                dr22["FinYear"] = Year.ToString();
                                // Writes the Period column: DataRow lookup by name falls back to a
                                // case-insensitive match when no column is named exactly "period".
                                dr22["period"] = jperiod.ToString();
                                dr22["RowIndex"] = Convert.ToString(invoicecountb2bur);
                                // RecName "At" labels rows from this section inside the shared
                                // destination table.
                                dr22["RecName"] = "At";                             
                                // Pos receives a state name, not a code: getgststateCode(pos) is
                                // looked up in statecode. The Dictionary indexer throws
                                // KeyNotFoundException when that code is not a key.
                                dr22["Pos"] = (statecode[getgststateCode(ITx.pos)] == "" ? "" : statecode[getgststateCode(ITx.pos)].ToString());
                                // For "INTER", StateName is statecode["08"] when the taxpayer code
                                // is "07", otherwise statecode["07"]; other supply types use the
                                // pos lookup. Both keys must exist for INTER rows.
                                dr22["StateName"] = (ITx.sply_ty == "INTER") ? (jstatccode == "07" ? statecode["08"] : statecode["07"]) : statecode[getgststateCode(ITx.pos.ToString())];
                                // Document number built from the counter: counter 412 gives
                                // "At-412".
                                dr22["DocNo"] = "At-"+Convert.ToString(invoicecountb2bur);
                                // BranchId is set row by row here because this table never gets a
                                // computed column.
                                dr22["BranchId"] = baranchId.ToString();
                                // Synthesized first-of-month date, e.g. "01-04-2017".
                                dr22["DocDate"] = "01-" + jperiod + "-" + jyear;
                                // The advance amount fills AdvAmt, InvValue and InvTaxValue alike;
                                // zero is written as "0".
                                dr22["AdvAmt"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());
                                dr22["InvValue"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());
                                dr22["InvTaxValue"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());                                 
                                // IGST_Rate takes the full rt only when iamt is non-zero.
                                dr22["IGST_Rate"] = Nrefund.iamt == 0 ? "0" : Nrefund.rt.ToString();
                                dr22["IGST_Amt"] = Nrefund.iamt.ToString();
                                // Example: rt 12 with camt and samt set and iamt 0 gives IGST_Rate
                                // "0", CGST_Rate 6 and SGST_Rate 6.
                                dr22["CGST_Rate"] = Nrefund.camt ==0? "0" : (Nrefund.rt / 2).ToString();
                                dr22["CGST_Amt"] = Nrefund.camt.ToString();
                                dr22["SGST_Rate"] = Nrefund.samt ==0? "0" : (Nrefund.rt / 2).ToString();
                                dr22["SGST_Amt"] = Nrefund.samt.ToString();
                                // Cess_Rate takes the full rt whenever csamt is non-zero.
                                dr22["Cess_Rate"] = Nrefund.csamt==0? "0" : Nrefund.rt.ToString();
                                dr22["Cess_Amt"] = Nrefund.csamt.ToString();
                                dr22["supplytype"] = "in";
                                // A zero rate marks the row Nil Rated; anything else marks it
                                // Taxable.
                                dr22["ItemType"] = (Nrefund.rt == 0 ? "Nil Rated" : "Taxable");
                                tblat.Rows.Add(dr22);                          
                        }
                    }                
                }                
            }

            // The copy is skipped when no txi item passed validation.
            if (tblat.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // These mappings mirror tblat's column names, including unfilled ones such as
                    // GSTIN, HSN, Qty and Unit, which are sent as nulls.
                    objbulk.ColumnMappings.Add("Client_Id", "Client_Id");
                    objbulk.ColumnMappings.Add("FinYear", "FinYear");
                    objbulk.ColumnMappings.Add("Period", "Period");
                    objbulk.ColumnMappings.Add("RowIndex", "RowIndex");
                    objbulk.ColumnMappings.Add("RecName", "RecName");
                    objbulk.ColumnMappings.Add("GSTIN", "GSTIN");
                    objbulk.ColumnMappings.Add("StateName", "StateName");
                    objbulk.ColumnMappings.Add("Pos", "Pos");
                    objbulk.ColumnMappings.Add("DocNo", "DocNo");
                    objbulk.ColumnMappings.Add("DocDate", "DocDate");
                    objbulk.ColumnMappings.Add("HSN", "HSN");
                    objbulk.ColumnMappings.Add("Qty", "Qty");
                    objbulk.ColumnMappings.Add("Unit", "Unit");
                    objbulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                    objbulk.ColumnMappings.Add("InvValue", "InvValue");
                    objbulk.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                    objbulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                    objbulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                    objbulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                    objbulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                    objbulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                    objbulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                    objbulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                    objbulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                    objbulk.ColumnMappings.Add("supplytype", "supplytype");
                    objbulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                    objbulk.ColumnMappings.Add("ItemType", "ItemType");                    
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // A three-part name, so rows go into tempdb on the server named in constr.
                    objbulk.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                    objbulk.BulkCopyTimeout = 1000; 
                    objbulk.WriteToServer(tblat);
                    objbulk.Close();
                }
            }

            //AT

            DataTable tbltxpd = new DataTable("txpd");
            // The txpd table matches tblat except that it uses InvNo/InvDate and has no InvValue
            // or InvTaxValue columns.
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
            DataRow dr3;
            //txpd
            if (JSObj.txpd != null)
            {
                // Each txpd entry has a pos and an itms list, handled item by item like txi.
                foreach (Txpd txpd in JSObj.txpd)
                {
                     // txpd.itms is enumerated without a null test.
                     foreach (Itm7 Nrefund in txpd.itms)
                    {
                        // The counter keeps rising from the txi section, so RowIndex values stay
                        // distinct across both tables.
                        invoicecountb2bur++;
                        errormsg = "";
                        // pos is mandatory and must match regpos.
                        errormsg += (txpd.pos != null ? (regpos.IsMatch(txpd.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        errormsg += (Nrefund.adamt >= 0 && Nrefund.adamt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        errormsg += (Nrefund.rt >= 0 && Nrefund.rt <= 99999999999.99 ? "" : "<br/>rt Greater Then 0!!!");
                        errormsg += (Nrefund.iamt >= 0 && Nrefund.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        errormsg += (Nrefund.csamt >= 0 && Nrefund.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        errormsg += (Nrefund.samt >= 0 && Nrefund.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        errormsg += (Nrefund.camt >= 0 && Nrefund.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");

                        if (errormsg != "")
                        {
                            // Errors from this section are keyed with "Txpd" and the entry's pos.
                            inserterror("Txpd", txpd.pos, errormsg);
                        }
                        else
                        {
                            dr3 = tbltxpd.NewRow();                            
                            dr3["Client_Id"] = codeno;
                                dr3["FinYear"] = Year.ToString();
                                dr3["period"] = jperiod.ToString();
                                dr3["RowIndex"] = Convert.ToString(invoicecountb2bur);
                                // RecName "txpd" marks these rows in the destination table.
                                dr3["RecName"] = "txpd";
                            // Looks up the state name for pos; the Dictionary indexer requires
                            // that code to be a key in statecode.
                            dr3["Pos"] = (statecode[getgststateCode(txpd.pos)] == null ? ""  : statecode[getgststateCode(txpd.pos)].ToString());
                            // INTER rows take the state name for the alternate code ("08" when the
                            // taxpayer is "07", otherwise "07"); other rows use the pos lookup.
                            dr3["StateName"] = (txpd.sply_ty == "INTER") ? (jstatccode == "07" ? statecode["08"] : statecode["07"]) : statecode[getgststateCode(txpd.pos.ToString())];
                            // Synthetic invoice number, e.g. counter 415 gives "txpd-415".
                            dr3["InvNo"] = "txpd-" + Convert.ToString(invoicecountb2bur);
                            // First of the period month, as in txi.
                            dr3["InvDate"] = "01-" + jperiod + "-" + jyear;
                            dr3["BranchId"] = baranchId.ToString();
                            // AdvAmt is written with ToString even when zero, unlike the "0"
                            // shortcut used in txi.
                            dr3["AdvAmt"] = Nrefund.adamt.ToString();
                                dr3["IGST_Rate"] = Nrefund.iamt == 0 ? "0" : Nrefund.rt.ToString();
                                dr3["IGST_Amt"] = Nrefund.iamt.ToString();
                                dr3["CGST_Rate"] = Nrefund.camt ==0? "0" : (Nrefund.rt / 2).ToString();
                                dr3["CGST_Amt"] = Nrefund.camt.ToString();
                                dr3["SGST_Rate"] = Nrefund.samt ==0? "0" : (Nrefund.rt / 2).ToString();
                                dr3["SGST_Amt"] = Nrefund.samt.ToString();
                                // Cess_Rate takes the full rt when csamt is non-zero, as in txi.
                                dr3["Cess_Rate"] = Nrefund.csamt ==0? "0" : Nrefund.rt.ToString();
                                dr3["Cess_Amt"] = Nrefund.csamt.ToString();
                                dr3["supplytype"] = "in";
                                dr3["ItemType"] = (Nrefund.rt == 0 ? "Nil Rated" : "Taxable");
                            tbltxpd.Rows.Add(dr3);
                        }
                    }
                }
            }

            // The copy is skipped when no txpd item passed validation.
            if (tbltxpd.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("Client_Id", "Client_Id");
                    objbulk.ColumnMappings.Add("FinYear", "FinYear");
                    objbulk.ColumnMappings.Add("Period", "Period");
                    objbulk.ColumnMappings.Add("RowIndex", "RowIndex");
                    objbulk.ColumnMappings.Add("RecName", "RecName");
                    objbulk.ColumnMappings.Add("GSTIN", "GSTIN");
                    objbulk.ColumnMappings.Add("StateName", "StateName");
                    objbulk.ColumnMappings.Add("Pos", "Pos");
                    objbulk.ColumnMappings.Add("InvNo", "InvNo");
                    objbulk.ColumnMappings.Add("InvDate", "InvDate");
                    objbulk.ColumnMappings.Add("HSN", "HSN");
                    objbulk.ColumnMappings.Add("Qty", "Qty");
                    objbulk.ColumnMappings.Add("Unit", "Unit");
                    objbulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                    objbulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                    objbulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                    objbulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                    objbulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                    objbulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                    objbulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                    objbulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                    objbulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                    objbulk.ColumnMappings.Add("supplytype", "supplytype");
                    objbulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                    objbulk.ColumnMappings.Add("ItemType", "ItemType");                 
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // Bracketed three-part name, again placing rows in tempdb on the server named
                    // in constr.
                    objbulk.DestinationTableName = "[tempdb].[dbo].tbl_gst_XL_AdvPayInvoice";
                    objbulk.BulkCopyTimeout = 1000; 
                    objbulk.WriteToServer(tbltxpd);
                    objbulk.Close();
                }
            }
                //hsnsummry.det
                DataTable tblhsnsummry = new DataTable("hsnsum");
            // HSN summary rows are numbered by sno rather than invid and carry BranchId per row.
            tblhsnsummry.Columns.Add("codeno");
                tblhsnsummry.Columns.Add("period");
            tblhsnsummry.Columns.Add("sno");
            tblhsnsummry.Columns.Add("supply_type");
            tblhsnsummry.Columns.Add("hsn_sc");
            tblhsnsummry.Columns.Add("desc");
            tblhsnsummry.Columns.Add("ItemUnit");
            tblhsnsummry.Columns.Add("qty");
            tblhsnsummry.Columns.Add("val");
            tblhsnsummry.Columns.Add("txval");
            tblhsnsummry.Columns.Add("iamt");
            tblhsnsummry.Columns.Add("camt");
            tblhsnsummry.Columns.Add("samt");
            tblhsnsummry.Columns.Add("CessAmt");
            tblhsnsummry.Columns.Add("entry_status");
            tblhsnsummry.Columns.Add("UploadedBy");
            tblhsnsummry.Columns.Add("Action");
            tblhsnsummry.Columns.Add("BranchId");
            // GetUnit supplies the table whose Value column lists accepted uqc codes.
            DataTable dtunit = GetUnit();
            DataRow dr;
            // The shared counter is reset so sno numbers HSN rows 1, 2, 3 and so on, independently
            // of the invoice ids. A failing row still uses up its number.
            invoicecountb2bur = 0;
            // The HSN block runs only when hsnsum is present.
            if (JSObj.hsnsum != null)
            {
                // hsnsum.det is enumerated without a null test.
                foreach (Det dt in JSObj.hsnsum.det)
                {
                    
                    invoicecountb2bur++;
                    errormsg = "";
                    // hsn_sc is optional, but when present it must match reginum.
                    errormsg +=(dt.hsn_sc != null ? (reginum.IsMatch(dt.hsn_sc)) ? "" : "<br/>hsn_sc is Missing/pattern Invalid...!!!" :"");
                    // uqc is optional. When present it must match reginum and also appear as a
                    // Value in dtunit, so a well-formed code missing from the unit list still
                    // fails.
                    if (dt.uqc != null)
                        if (!(reginum.IsMatch(dt.uqc)))
                            errormsg += "<br/>uqc is incorrect...!!!";
                        else
                        {
                            // An exact-value filter on dtunit; zero matching rows means the unit
                            // is unknown.
                            if (dtunit.Select("Value='" + dt.uqc + "'").Length == 0)
                                errormsg += "<br/>uqc is incorrect...!!!";                        
                        }

                    if (errormsg != "")
                    {
                        // Key text wraps the code, e.g. "hsn_sc(1001)", or "hsn_sc()" when the
                        // code is null.
                        inserterror("hsnsum", "hsn_sc(" + dt.hsn_sc + ")", errormsg);
                    }
                    else
                    {

                            // Only entries that pass both checks are staged.
                            dr = tblhsnsummry.NewRow();                            
                            dr["codeno"] = codeno;
                            dr["period"] = jperiod.ToString(); 
                            // sno is the per-section counter after the reset above.
                            dr["sno"] = Convert.ToString(invoicecountb2bur);
                            dr["supply_type"] = "in";
                            // A missing HSN code, description or unit is stored as empty.
                            dr["hsn_sc"] = (dt.hsn_sc == null ? "" : dt.hsn_sc.ToString());
                            dr["desc"] = (dt.desc == null ? "" : dt.desc.ToString());
                            dr["ItemUnit"] = (dt.uqc == null ? "" : dt.uqc.ToString());
                            // Quantity and amounts are stored with their ToString form, without
                            // range checks.
                            dr["qty"] = dt.qty.ToString();
                            dr["val"] = dt.val.ToString();
                            dr["txval"] = dt.txval.ToString();
                            dr["iamt"] = dt.iamt.ToString();
                            dr["camt"] = dt.camt.ToString();
                            dr["samt"] = dt.samt.ToString();
                            dr["CessAmt"] = dt.csamt.ToString();
                            // Every staged HSN row gets entry_status "O".
                            dr["entry_status"] = "O";
                            // BranchId is set per row; this table has no computed column.
                            dr["BranchId"] = baranchId.ToString();
                        tblhsnsummry.Rows.Add(dr);
                    }
                }
            }

                // The copy is skipped when no HSN row passed.
                if (tblhsnsummry.Rows.Count > 0)
                {
                    using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                    {
                        objbulk.ColumnMappings.Add("codeno", "codeno");
                        objbulk.ColumnMappings.Add("period", "period");
                        objbulk.ColumnMappings.Add("sno", "sno");
                        objbulk.ColumnMappings.Add("supply_type", "supply_type");
                        objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                        objbulk.ColumnMappings.Add("desc", "desc");
                        objbulk.ColumnMappings.Add("ItemUnit", "ItemUnit");
                        objbulk.ColumnMappings.Add("qty", "qty");
                        objbulk.ColumnMappings.Add("val", "val");
                        objbulk.ColumnMappings.Add("txval", "txval");
                        objbulk.ColumnMappings.Add("iamt", "iamt");
                        objbulk.ColumnMappings.Add("camt", "camt");
                        objbulk.ColumnMappings.Add("samt", "samt");
                        objbulk.ColumnMappings.Add("CessAmt", "CessAmt");
                        objbulk.ColumnMappings.Add("entry_status", "entry_status");
                        objbulk.ColumnMappings.Add("BranchId", "BranchId");
                        // An unqualified name, resolved in the default schema of the database in
                        // constr.
                        objbulk.DestinationTableName = "tbl_gst_hsnwissumry";
                        objbulk.BulkCopyTimeout = 1000;
                        objbulk.WriteToServer(tblhsnsummry);
                        objbulk.Close();
                    }
                }
            //ITC
            if (JSObj.itc_rvsl != null) {
                // Each non-null itc_rvsl sub-object becomes one row with a fixed mst_Id and
                // mst_prefix, so at most seven rows are written.
                DataTable tblrvsitc = new DataTable("itcrvsl");
                tblrvsitc.Columns.Add("codeno");
                tblrvsitc.Columns.Add("period");
                tblrvsitc.Columns.Add("amend_month");
                tblrvsitc.Columns.Add("mst_Id");
                tblrvsitc.Columns.Add("mst_prefix");
                tblrvsitc.Columns.Add("eff_liability");
                tblrvsitc.Columns.Add("igst");
                tblrvsitc.Columns.Add("cgst");
                tblrvsitc.Columns.Add("sgst");
                tblrvsitc.Columns.Add("cess");
                tblrvsitc.Columns.Add("input_type");
                // Absent sub-objects add nothing; there is no amount check in this section.
                if (JSObj.itc_rvsl.rule2_2 != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    // amend_month "-1", eff_liability "Add" and input_type "N" are the same on
                    // every row of this table.
                    dr["amend_month"] = "-1";
                    // Each sub-object has its own fixed mst_Id, and no two rows share one.
                    dr["mst_Id"] = "1";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    // The four amounts are assigned unconverted, so the untyped columns store
                    // their string forms.
                    dr["igst"] = JSObj.itc_rvsl.rule2_2.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule2_2.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule2_2.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule2_2.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                // Same row shape, with mst_Id "3".
                if (JSObj.itc_rvsl.rule7_1_m != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "3";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_1_m.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_1_m.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_1_m.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_1_m.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                // Same row shape, with mst_Id "4".
                if (JSObj.itc_rvsl.rule8_1_h != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "4";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule8_1_h.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule8_1_h.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule8_1_h.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule8_1_h.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule7_2_a != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "5";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_2_a.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_2_a.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_2_a.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_2_a.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule7_2_b != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "6";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_2_b.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_2_b.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_2_b.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_2_b.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.revitc != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "7";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.revitc.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.revitc.camt;
                    dr["sgst"] = JSObj.itc_rvsl.revitc.samt;
                    dr["cess"] = JSObj.itc_rvsl.revitc.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                // The "other" entry is the only row whose mst_prefix is "O"; all the others use
                // "F".
                if (JSObj.itc_rvsl.other != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString(); 
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "15";
                    dr["mst_prefix"] = "O";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.other.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.other.camt;
                    dr["sgst"] = JSObj.itc_rvsl.other.samt;
                    dr["cess"] = JSObj.itc_rvsl.other.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }

                // Written only if at least one sub-object was present.
                if (tblrvsitc.Rows.Count > 0)
                {
                    using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                    {
                        objbulk.ColumnMappings.Add("codeno", "codeno");
                        objbulk.ColumnMappings.Add("period", "period");
                        objbulk.ColumnMappings.Add("amend_month", "amend_month");
                        objbulk.ColumnMappings.Add("mst_Id", "mst_Id");
                        objbulk.ColumnMappings.Add("mst_prefix", "mst_prefix");
                        objbulk.ColumnMappings.Add("eff_liability", "eff_liability");
                        objbulk.ColumnMappings.Add("igst", "igst");
                        objbulk.ColumnMappings.Add("cgst", "cgst");
                        objbulk.ColumnMappings.Add("sgst", "sgst");
                        objbulk.ColumnMappings.Add("cess", "cess");
                        objbulk.ColumnMappings.Add("input_type", "input_type");
                        // Unqualified destination, resolved in the database named by constr.
                        objbulk.DestinationTableName = "tbl_gst_ITCRevCrd_tran";
                        objbulk.BulkCopyTimeout = 1000;
                        objbulk.WriteToServer(tblrvsitc);
                        objbulk.Close();
                    }
                }


            }
            // The outcome depends only on whether tblError has rows, not on how many entries were
            // staged.
            if (tblError.Rows.Count == 0)
            {
                // The success text is fixed JSON: {"status":"success"}.
                strConvertMsg = @"{ ""status"":""success""}";
            }
            else
            {
                // Compact output that keeps null fields in the error rows.
                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Formatting.None;
                jss.NullValueHandling = NullValueHandling.Include;
                // Newtonsoft writes a DataSet as an object with one property per table, named by
                // TableName and holding an array of rows. DataSet.Tables.Add requires tblError not
                // to belong to another DataSet already.
                strConvertMsg = JsonConvert.SerializeObject(new DataSet() {Tables ={ tblError
                        }}, jss);
                // Wraps the serialized errors, giving {"status":"invalid", "data": {...}}.
                strConvertMsg = "{\"status\":\"invalid\", \"data\": " + strConvertMsg + "}";
            }
        }
        /// <summary>
        /// Imports the same sections into period 13 for an annual return. Compared with Process, it
        /// skips the fp-required and period-match checks and writes an annPeriod column. It also
        /// adds inum to item rows, validates cdn invoice fields, and copies in batches of 100 with
        /// a pause after each write. It ends with createmismatchcall when tblError is empty, and it
        /// leaves the shared period field set to "12".
        /// </summary>
        public void AnnualProcess()
        {
            string strConvertMsg = string.Empty;
            DataSet dsParam = new DataSet();
            Dictionary<string, string> statecode = new Dictionary<string, string>();
            // Deserialized exactly as in Process; absent sections stay null and are skipped.
            gstr2jsonc JSObj = JsonConvert.DeserializeObject<gstr2jsonc>(ContantJson);


            string jgstin = JSObj.gstin == null ? "" : JSObj.gstin.ToString();
            // A five-character fp is padded the same way, e.g. "32018" becomes "032018".
            string jfp = JSObj.fp == null ? "" : JSObj.fp.Length == 5 ? "0" + JSObj.fp.ToString() : JSObj.fp.ToString();

            // Only the GSTIN is required here; no check on fp runs before it is sliced.
            if (jgstin == "")
            {
                throw new Exception("GSTIN in Json GSTR-2 required....!!!");
            }

            // With no fp check, a missing fp leaves jfp as "", and Substring throws
            // ArgumentOutOfRangeException. The parsed year is replaced a few steps later anyway.
            int jyear = Convert.ToInt32(jfp.Substring(2, 4));
            string jperiod = jfp.Substring(0, 2);
            // annualperiod is "13" unless CallFromTallyAddon is exactly "Y", in which case it
            // takes the JSON month, e.g. "03".
            string annualperiod = "13";
            // Exact, case-sensitive comparison, so "y" leaves annualperiod at "13".
            if (CallFromTallyAddon == "Y")
            {
                annualperiod = jperiod;
            }
            // Every staged row gets period "13", whatever month fp carries.
            jperiod = "13";

            // Overwrites the shared period field. Synthesized dates below use it, so they fall in
            // month 12, and the change persists on the instance after this method returns.
            period = "12";
          
            // The year comes from the base-class Year, not from fp. Example: Year 2018 gives
            // synthesized dates such as "01-12-2018".
            jyear = Year;

            // The state code still comes from the JSON GSTIN, which must match the party below.
            string jstatccode = jgstin.Substring(0, 2);
            // The only identity check in this method; the JSON period is never compared with
            // anything.
            if (jgstin.ToUpper() != GSTIN.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-2 (" + jgstin.ToString() + ") not match with current party GSTIN (" + GSTIN.ToString() + ")");
            }

            // Same procedure as Process, with extra scope parameters for the annual case.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@Qrtyp", "Deletetempdatanew");
            dicParam.Add("@codeno", codeno.ToString());
                // @period is the add-on month when CallFromTallyAddon is "Y", otherwise the "12"
                // just assigned.
                if (CallFromTallyAddon == "Y")
                {
                    dicParam.Add("@period", annualperiod.ToString());
                }
                else
                {
                    dicParam.Add("@period", period.ToString());
                }
            dicParam.Add("@finyear", Year.ToString());
            // @callfor "R2_annu" and @CallFromTallyAddon are sent only from this method.
            dicParam.Add("@callfor", "R2_annu");
            dicParam.Add("@supplytype", "in");
            dicParam.Add("@BranchId", baranchId.ToString());
            // CallFromTallyAddon is passed as the procedure's value for @CallFromTallyAddon.
            dicParam.Add("@CallFromTallyAddon", CallFromTallyAddon.ToString());           
            strParm = "";
            string[] param = new string[dicParam.Count];
            lpi = 0;
            // Same name/value pairing as in Process: names joined by "~", values at matching
            // indices.
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "") { strParm = kvp.Key.ToString(); }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                param[lpi] = kvp.Value;
                lpi++;
            }
            // A new connection helper replaces dcngst for this run.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DBID, Convert.ToInt32(Year));
            // As in Process, Tables[0] must hold state rows and Tables[1] the id seed.
            dsParam = dcngst.FillDataset("usp_gst_Gstr1json", strParm, param);

            // Fills the state map that the txi and txpd lookups depend on.
            if (dsParam.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drState in dsParam.Tables[0].Rows)
                {
                    // A repeated StateCodeNum makes Add throw and stops the import here.
                    statecode.Add(drState["StateCodeNum"].ToString(), drState["StateName"].ToString());
                }
            }


            // Same header layout as Process plus annPeriod, which carries annualperiod beside the
            // fixed period "13".
            DataTable tblB2b = new DataTable("b2b");
            tblB2b.Columns.Add("codeno");
            tblB2b.Columns.Add("period");
            // annPeriod is mapped in the bulk copy below, so the destination needs this column.
            tblB2b.Columns.Add("annPeriod");
                tblB2b.Columns.Add("BranchId");
            tblB2b.Columns.Add("invid");
            tblB2b.Columns.Add("ctin");
            tblB2b.Columns.Add("cname");
            tblB2b.Columns.Add("etin");
            tblB2b.Columns.Add("inum");
            tblB2b.Columns.Add("idt");
            tblB2b.Columns.Add("val");
            tblB2b.Columns.Add("pos");
            tblB2b.Columns.Add("rchrg");
            tblB2b.Columns.Add("state_cd");
            tblB2b.Columns.Add("chksum");
            tblB2b.Columns.Add("nature");
            tblB2b.Columns.Add("type");
            tblB2b.Columns.Add("supply_type");
            tblB2b.Columns.Add("inv_src");
            tblB2b.Columns.Add("trans");
            tblB2b.Columns.Add("PreGST");
            tblB2b.Columns.Add("sbnum");
            tblB2b.Columns.Add("sbdt");
            tblB2b.Columns.Add("ex_tp");
            tblB2b.Columns.Add("PartyType");
            tblB2b.Columns.Add("DN_invNo");
            tblB2b.Columns.Add("DN_invDate");
            tblB2b.Columns.Add("portcd");
              tblB2b.Columns.Add("rsn");
            DataTable tblB2bDet = new DataTable("b2bDet");
            tblB2bDet.Columns.Add("codeno");
            tblB2bDet.Columns.Add("period");
            // Items carry annPeriod too, matching their header.
            tblB2bDet.Columns.Add("annPeriod");
                tblB2bDet.Columns.Add("BranchId");
            tblB2bDet.Columns.Add("invid");
            tblB2bDet.Columns.Add("num");
            // Items also store the invoice or note number, so they can be matched without the
            // header.
            tblB2bDet.Columns.Add("inum");
            tblB2bDet.Columns.Add("txval");
            tblB2bDet.Columns.Add("irt");
            tblB2bDet.Columns.Add("iamt");
            tblB2bDet.Columns.Add("crt");
            tblB2bDet.Columns.Add("camt");
            tblB2bDet.Columns.Add("srt");
            tblB2bDet.Columns.Add("samt");
            tblB2bDet.Columns.Add("qty");
            tblB2bDet.Columns.Add("csrt");
            tblB2bDet.Columns.Add("csamt");
            tblB2bDet.Columns.Add("type");
            tblB2bDet.Columns.Add("inv_type");
            tblB2bDet.Columns.Add("itemtype");
            tblB2bDet.Columns.Add("supply_type");
            tblB2bDet.Columns.Add("hsn_sc");
            tblB2bDet.Columns.Add("eligibilitytype");
            tblB2bDet.Columns.Add("igstavbl");
            tblB2bDet.Columns.Add("cgstavbl");
            tblB2bDet.Columns.Add("sgstavbl");
            tblB2bDet.Columns.Add("igstused");
            tblB2bDet.Columns.Add("cgstused");
            tblB2bDet.Columns.Add("sgstused");
            tblB2bDet.Columns.Add("cessavbl");
            tblB2bDet.Columns.Add("cessused");
            tblB2bDet.Columns.Add("ty");

            DataRow dr1;
              DataRow dr2;
              // Seeded from the procedure's invoiceId and advanced once per candidate entry in
              // every section.
              long invoicecountb2bur = Convert.ToInt64(dsParam.Tables[1].Rows[0]["invoiceId"].ToString());
              Int64 invoice_AmdId = Convert.ToInt64(dsParam.Tables[1].Rows[0]["invoice_AmdId"].ToString());
              string errormsg = "";

            //B2b
            if (JSObj.b2b != null)
            {                
                // Suppliers, invoices and items are walked as in Process.
                foreach (B2b bb in JSObj.b2b)
                {
                    // bb.inv is enumerated without a null test.
                    foreach (Inv iv in bb.inv)
                    {
                        // Counted before validation, so rejected invoices still use up ids.
                        invoicecountb2bur++;
                        errormsg = "";
                        // Any non-empty text from validateGstin rejects the invoice.
                        errormsg += validateGstin(bb.ctin);
                        errormsg += (bb.ctin == jgstin ? "Supplier GSTIN can't be same as Taxpayer GSTIN" : "");
                        // Invoice number: present, reginum match, at most 16 characters.
                        errormsg += (iv.inum != null ? (reginum.IsMatch(iv.inum)) ? iv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                        errormsg += (iv.idt != null ? (regnonEmptydate.IsMatch(iv.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        // pos stays optional for registered purchases.
                        errormsg += (iv.pos != null ? (regpos.IsMatch(iv.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "");
                        // Value must lie in 0 to 99999999999.99.
                        errormsg += (iv.val >= 0 && iv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        errormsg += (iv.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        // Rejected invoices are reported under "b2b" with their number.
                        if (errormsg != "")
                        {
                            inserterror("b2b", iv.inum, errormsg);
                        }
                        else
                        {
                            // Duplicates are searched among this run's staged b2b rows only,
                            // ignoring case.
                            if (tblB2b.Select(" ctin='" + bb.ctin + "' and inum='" + iv.inum + "' and nature='b2b' ").Length > 0)
                            {
                                errormsg = errormsg + "<br/> In b2b  duplicate invoice no (" + iv.inum + ") for Gstin (" + bb.ctin + ")  .";
                            }

                            if (errormsg != "")
                            {
                                inserterror("b2b", iv.inum, errormsg);
                            }
                            else
                            {
                                // Header fields mirror Process, apart from the period values
                                // below.
                                dr1 = tblB2b.NewRow();
                                dr1["codeno"] = codeno;
                                // jperiod is "13" here for every row.
                                dr1["period"] = jperiod.ToString();
                                // annPeriod is "13", or the JSON month when called from the
                                // add-on.
                                dr1["annPeriod"] = annualperiod;
                                // The counter value links this header to its items and fills
                                // VOUCHER_Id in the copy.
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                dr1["ctin"] = bb.ctin.ToString();
                                dr1["cname"] = bb.cname == null ? "" : bb.cname == "null" ? "" : bb.cname.ToString();                                
                                dr1["chksum"] = iv.chksum == null ? "" : iv.chksum.ToString();
                                dr1["inum"] = iv.inum.ToString();
                                dr1["idt"] = iv.idt.ToString();
                                dr1["val"] = iv.val.ToString();
                                // Missing pos falls back to the taxpayer code before conversion by
                                // getgststateCode.
                                dr1["pos"] = getgststateCode(iv.pos == null ? jstatccode : iv.pos.ToString());
                                dr1["rchrg"] = iv.rchrg == null ? "N" : iv.rchrg.ToString();
                                // Supplier state from the ctin prefix, e.g. a ctin starting "24"
                                // gives getgststateCode("24").
                                dr1["state_cd"] = getgststateCode(bb.ctin == null ? iv.pos.ToString() : bb.ctin.Substring(0, 2));
                                // Same inv_typ mapping: R gives Regular, SEWP/SEWOP give SEZ, DE
                                // gives EOU, anything else empty.
                                dr1["PartyType"] = (iv.inv_typ == null ? "" : iv.inv_typ == "R" ? "Regular" : iv.inv_typ == "SEWP" || iv.inv_typ == "SEWOP" ? "SEZ" : iv.inv_typ == "DE" ? "EOU" : "");
                                dr1["ex_tp"] = (iv.inv_typ == null ? "" : iv.inv_typ == "SEWP" ? "01" : iv.inv_typ == "SEWOP" ? "02" : "");
                                dr1["nature"] = "b2b";
                                dr1["type"] = "purchase";
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                tblB2b.Rows.Add(dr1);

                                // itms was required above, so each staged invoice has its items
                                // enumerated.
                                foreach (Itm i in iv.itms)
                                {

                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString();
                                    // Each item repeats annPeriod so item rows can be filtered
                                    // like headers.
                                    dr2["annPeriod"] = annualperiod;
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    // The item keeps its invoice number in addition to invid.
                                    dr2["inum"] = iv.inum.ToString();
                                    dr2["num"] = i.num.ToString();
                                    dr2["txval"] = i.itm_det.txval.ToString();
                                    // irt, crt and srt are derived from rt exactly as in the
                                    // monthly import.
                                    dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                    dr2["iamt"] = i.itm_det.iamt.ToString();
                                    dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["camt"] = i.itm_det.camt.ToString();
                                    dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["samt"] = i.itm_det.samt.ToString();
                                    dr2["qty"] = "1";
                                    dr2["csamt"] = i.itm_det.csamt.ToString();

                                    // itc data, when present, decides eligibility and the credit
                                    // figures.
                                    if (i.itc != null)
                                    {
                                        // Eligibility codes map to Capital, Input, Input Service
                                        // or Ineligible, with null meaning Input.
                                        dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                        dr2["igstavbl"] = i.itc.tx_i.ToString();
                                        dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                        dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                        dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                        dr2["igstused"] = i.itc.tx_i.ToString();
                                        dr2["cgstused"] = i.itc.tx_c.ToString();
                                        dr2["sgstused"] = i.itc.tx_s.ToString();
                                        dr2["cessused"] = i.itc.tx_cs.ToString();
                                    }
                                    else
                                    {
                                        // No itc data: Input goods, with the tax amounts as both
                                        // available and used credit.
                                        dr2["eligibilitytype"] = "Input";
                                        dr2["ty"] = "G";
                                        dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                        dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                        dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                        dr2["igstused"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstused"] = (i.itm_det.camt.ToString());
                                        dr2["sgstused"] = (i.itm_det.samt.ToString());
                                        dr2["cessused"] = (i.itm_det.csamt.ToString());
                                    }
                                    dr2["supply_type"] = "in";
                                    dr2["type"] = "purchase";
                                    // Registered purchase items are tagged "B2".
                                    dr2["inv_type"] = "B2";                                   
                                    // Zero rt gives Nil Rated, any other rt Taxable.
                                    dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                    
                                    tblB2bDet.Rows.Add(dr2);
                                }
                            }
                        }
                    }
                }
            }
            //B2bur
            if (JSObj.b2bur != null)
            {
                // Unregistered purchases: no GSTIN checks and no duplicate search.
                foreach (B2bur bbur in JSObj.b2bur)
                {
                    foreach (Inv2 iv in bbur.inv)
                    {
                        invoicecountb2bur++;
                        errormsg = "";
                        // pos is mandatory because these headers have no ctin.
                        errormsg += (iv.pos != null ? (regpos.IsMatch(iv.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        errormsg += (iv.inum != null ? (reginum.IsMatch(iv.inum)) ? iv.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                        errormsg += (iv.idt != null ? (regnonEmptydate.IsMatch(iv.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        errormsg += (iv.val >= 0 && iv.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        errormsg += (iv.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errormsg != "")
                        {
                            // Errors keyed under "B2bur" with the invoice number.
                            inserterror("B2bur", iv.inum, errormsg);
                        }
                        else
                        {
                            // Staged without a duplicate test, so repeated numbers are all kept.
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            // annPeriod follows annualperiod like every other row in this method.
                            dr1["annPeriod"] = annualperiod;
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            dr1["chksum"] = iv.chksum == null ? "" : iv.chksum.ToString();
                            dr1["inum"] = iv.inum.ToString();
                            dr1["idt"] = iv.idt.ToString();
                            dr1["val"] = iv.val.ToString();
                            // pos is known to be present and is converted without a fallback.
                            dr1["pos"] = getgststateCode(iv.pos.ToString());
                            // Unlike Process, the INTER alternate code ("08" for a "07" taxpayer,
                            // otherwise "07") also passes through getgststateCode. Other supply
                            // types use pos.
                            dr1["state_cd"] = getgststateCode((iv.sply_ty == "INTER") ? (jstatccode == "07" ? "08" : "07") : iv.pos.ToString());
                            dr1["rchrg"] = iv.rchrg == null ? "N" : iv.rchrg.ToString();
                            dr1["PartyType"] = "Regular";
                            dr1["nature"] = "b2bur";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in"; 
                            dr1["inv_src"] = "J";
                            tblB2b.Rows.Add(dr1);
                            // Items follow the same rate and credit rules as registered purchases.
                            foreach (Itm2 i in iv.itms)
                            {
                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString();
                                dr2["annPeriod"] = annualperiod;
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = i.num.ToString();
                                // The item stores its invoice number as well.
                                dr2["inum"] = iv.inum.ToString();
                                dr2["txval"] = i.itm_det.txval.ToString();
                                dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                dr2["iamt"] = i.itm_det.iamt.ToString();
                                // crt and srt are each half of rt when their amount is non-zero,
                                // e.g. rt 28 gives 14 each.
                                dr2["crt"] = (i.itm_det.camt==0? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["camt"] = i.itm_det.camt.ToString();
                                dr2["srt"] = (i.itm_det.samt==0? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["samt"] = i.itm_det.samt.ToString();
                                dr2["qty"] = "1";
                                dr2["csamt"] = i.itm_det.csamt.ToString();                              
                                // itc data decides eligibility; otherwise the item defaults to
                                // Input goods.
                                if (i.itc != null)
                                {
                                    dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                    dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                    dr2["igstavbl"] = i.itc.tx_i.ToString();
                                    dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                    dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                    dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                    dr2["igstused"] = i.itc.tx_i.ToString();
                                    dr2["cgstused"] = i.itc.tx_c.ToString();
                                    dr2["sgstused"] = i.itc.tx_s.ToString();
                                    dr2["cessused"] = i.itc.tx_cs.ToString();
                                }
                                else
                                {
                                    // Without itc, the tax amounts fill every available and used
                                    // credit column.
                                    dr2["eligibilitytype"] = "Input";
                                    dr2["ty"] = "G";
                                    dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                    dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                    dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                    dr2["igstused"] = (i.itm_det.iamt.ToString());
                                    dr2["cgstused"] = (i.itm_det.camt.ToString());
                                    dr2["sgstused"] = (i.itm_det.samt.ToString());
                                    dr2["cessused"] = (i.itm_det.csamt.ToString());
                                }
                                dr2["supply_type"] = "in";
                                dr2["type"] = "Purchase";
                                dr2["inv_type"] = "B2";                                
                                dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                
                                tblB2bDet.Rows.Add(dr2);
                            }
                        }
                    }
                }
            }
            //Import Of Goods
            if (JSObj.imp_g != null)
            {                
                // One bill of entry per element, with one counter value each.
                foreach (ImpG imo in JSObj.imp_g)
                {
                    invoicecountb2bur++;
                    errormsg = "";
                    // Bill number: present, reginum match, at most 7 characters.
                    errormsg += (imo.boe_num != null ? (reginum.IsMatch(imo.boe_num)) ? imo.boe_num.Length < 8 ? "" : "<br/>Shipping Bill no. is Max 7 Charater....!!!" : "<br/>Shipping Bill no. is Missing/pattern Invalid...!!!" : "<br/>Shipping Bill no. is mandatory ...!!!" );
                    errormsg += (imo.boe_dt != null ? (regnonEmptydate.IsMatch(imo.boe_dt)) ? "" : "<br/>Shipping Bill Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date sbdt mandatory ...!!!");
                    // Port code is mandatory and must match regsbpcode.
                    errormsg += ( imo.port_code != null? (regsbpcode.IsMatch(imo.port_code)) ? "" : "<br/>Port code is Missing/pattern Invalid...!!!" : "<br/>Port code is mandatory ...!!!");
                    errormsg += (imo.boe_val >= 0 && imo.boe_val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    errormsg += (imo.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Rejected bills are keyed by boe_num.
                        inserterror("imp_g", imo.boe_num, errormsg);
                    }
                    else
                    {
                        // Header built as in the monthly import, plus annPeriod.
                        dr1 = tblB2b.NewRow();
                        dr1["codeno"] = codeno;
                        dr1["period"] = jperiod.ToString();
                        dr1["annPeriod"] = annualperiod;
                        dr1["invid"] = Convert.ToString(invoicecountb2bur);
                        dr1["cname"] = "";
                        // Synthetic number from the counter, e.g. counter 88 gives "imp_g-88",
                        // repeated on every item of the bill.
                        dr1["inum"] = "imp_g-" + invoicecountb2bur.ToString();
                        dr1["idt"] = imo.boe_dt.ToString();
                        dr1["val"] = (imo.boe_val == 0 ? "0" : imo.boe_val.ToString());
                        dr1["sbnum"] = (imo.boe_num == null ? "" : imo.boe_num.ToString());
                        dr1["sbdt"] = imo.boe_dt.ToString();
                        // pos is the taxpayer's raw state code; PartyType is Regular.
                        dr1["PartyType"] = "Regular"; dr1["pos"] = jstatccode;
                        // state_cd "99" and nature "imp", as in the monthly import.
                        dr1["state_cd"] = "99"; dr1["nature"] = "imp"; dr1["type"] = "Purchase"; dr1["supply_type"] = "in";
                        dr1["inv_src"] = "J"; dr1["portcd"] = (imo.port_code == null ? "" : imo.port_code.ToString());
                        tblB2b.Rows.Add(dr1);
                        // Items hold flat amounts; only the IGST and cess columns are filled.
                        foreach (Itm4 i in imo.itms)
                        {
                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            // Items reuse the header's synthetic number, so both carry the same
                            // inum.
                            dr2["inum"] = "imp_g-" + invoicecountb2bur.ToString();
                            dr2["txval"] = i.txval.ToString();
                            // irt takes rt only when iamt is non-zero.
                            dr2["irt"] = (i.iamt == 0 ? "0" : i.rt.ToString());
                            dr2["iamt"] = i.iamt.ToString();                      
                            dr2["csamt"] = i.csamt.ToString();
                            // Item-level elg decides eligibility; null means Input.
                            dr2["eligibilitytype"] = (i.elg != null ? (i.elg == "cp" ? "Capital" : i.elg == "ip" ? "Input" : i.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                            dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                            dr2["igstavbl"] = i.tx_i.ToString();
                            dr2["cessavbl"] = i.tx_cs.ToString();
                            dr2["igstused"] = i.tx_i.ToString();
                            dr2["cessused"] = i.tx_cs.ToString();
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";                           
                            dr2["itemtype"] = (i.rt == 0 ? "Nil Rated" : "Taxable");
                            tblB2bDet.Rows.Add(dr2);
                        }
                    }
                }
            }
            //Import Of Services
            if (JSObj.imp_s != null)
            {
                // One element per service invoice, with one counter value each.
                foreach (Imp ims in JSObj.imp_s)
                {
                    invoicecountb2bur++;
                    errormsg = "";
                    // pos is mandatory for services.
                    errormsg += (ims.pos != null ? (regpos.IsMatch(ims.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                    errormsg += (ims.inum != null ? (reginum.IsMatch(ims.inum)) ? ims.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!"  );
                    errormsg += (ims.idt != null ? (regnonEmptydate.IsMatch(ims.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                    errormsg += (ims.ival >= 0 && ims.ival <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    errormsg += (ims.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Rejected entries are keyed by their invoice number.
                        inserterror("imp_s", ims.inum, errormsg);
                    }
                    else
                    {
                        // Header keeps the supplied invoice number and ival as its value.
                        dr1 = tblB2b.NewRow();
                        dr1["codeno"] = codeno;
                        dr1["period"] = jperiod.ToString();
                        dr1["annPeriod"] = annualperiod;
                        dr1["invid"] = Convert.ToString(invoicecountb2bur); 
                        // inum must already have passed reginum and the length limit here.
                        dr1["inum"] = ims.inum.ToString();
                        dr1["idt"] = ims.idt.ToString();
                        dr1["val"] = ims.ival.ToString();
                        dr1["pos"] = getgststateCode(ims.pos.ToString()); 
                        // state_cd is fixed at "99", as for imported goods.
                        dr1["state_cd"] = "99";
                        dr1["PartyType"] = "Regular";
                        dr1["nature"] = "imp_s"; ; 
                        dr1["type"] = "Purchase";
                        dr1["supply_type"] = "in";
                        dr1["inv_src"] = "J";
                        tblB2b.Rows.Add(dr1);
                        // Items fill only the IGST and cess columns.
                        foreach (Itm5 i in ims.itms)
                        {
                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);                            
                            // Items repeat the invoice number of their header.
                            dr2["inum"] = ims.inum.ToString();
                            dr2["txval"] = i.txval.ToString();
                            // IGST rate is written only when the IGST amount is non-zero.
                            dr2["irt"] = (i.iamt == 0 ? "0" : i.rt.ToString());
                            dr2["iamt"] = i.iamt.ToString();                      
                            dr2["csamt"] = i.csamt.ToString();
                            dr2["eligibilitytype"] = (i.elg != null ? (i.elg == "cp" ? "Capital" : i.elg == "ip" ? "Input" : i.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                            dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                            dr2["igstavbl"] = i.tx_i.ToString();
                            dr2["cessavbl"] = i.tx_cs.ToString();
                            dr2["igstused"] = i.tx_i.ToString();
                            dr2["cessused"] = i.tx_cs.ToString();
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";                           
                            dr2["itemtype"] = (i.rt == 0 ? "Nil Rated" : "Taxable");
                            tblB2bDet.Rows.Add(dr2);
                        }
                    }
                }
            }

            // cdn
            if (JSObj.cdn != null)
            {
                // Registered notes are grouped under supplier ctin.
                foreach (Cdn c in JSObj.cdn)
                {
                    // c.nt is enumerated without a null test.
                    foreach (Nt n in c.nt)
                    {
                        invoicecountb2bur++;
                        errormsg = "";
                        // The supplier GSTIN is checked for every note under it.
                        errormsg += validateGstin(c.ctin);
                        // A note from the taxpayer's own GSTIN is rejected.
                        errormsg += (c.ctin == jgstin ? "<br/>Supplier GSTIN can''t be same as Taxpayer GSTIN" : "");
                        errormsg += (n.nt_num != null ? (reginum.IsMatch(n.nt_num)) ? n.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no. is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!" );
                        errormsg += (n.nt_dt != null ? (regnonEmptydate.IsMatch(n.nt_dt)) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                        // Here the referenced invoice number is also validated: present, reginum
                        // match, at most 16 characters.
                        errormsg += (n.inum != null ? (reginum.IsMatch(n.inum)) ? n.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                        // The referenced invoice date must also be present and match
                        // regnonEmptydate, so both dates are valid before compairDate runs.
                        errormsg += (n.idt != null ? (regnonEmptydate.IsMatch(n.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        errormsg += (n.val >= 0 && n.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        // Only "C", "D" or "R" pass.
                        errormsg += (n.ntty == "C" || n.ntty == "D" || n.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                        errormsg += (n.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errormsg != "")
                        {
                            // Errors are keyed by the referenced invoice number.
                            inserterror("cdn", n.inum, errormsg);
                        }
                        else
                        {
                            // A negative compairDate(nt_dt, idt) result rejects the note.
                            errormsg += (compairDate(n.nt_dt, n.idt) < 0 ? "<br/>Note Date not less then idt" : "");

                            // Duplicate search by ctin and note number among staged cdn rows,
                            // ignoring case.
                            if (tblB2b.Select("ctin='" + c.ctin + "' and inum='" + n.nt_num + "' and nature='cdn' ").Length > 0)
                            {
                                errormsg = errormsg + "<br/> In cdn  duplicate Note no. (" + n.nt_num + ") for Gstin (" + c.ctin + ")  .";
                            }

                            if (errormsg != "")
                            {
                                inserterror("cdn", n.inum, errormsg);
                            }
                            else
                            {
                                // Header stores the note in inum/idt and the referenced invoice in
                                // DN_invNo/DN_invDate.
                                dr1 = tblB2b.NewRow();
                                dr1["codeno"] = codeno;
                                dr1["period"] = jperiod.ToString();
                                dr1["annPeriod"] = annualperiod;
                                dr1["invid"] = Convert.ToString(invoicecountb2bur);
                                dr1["ctin"] = (c.ctin == null ? "" : c.ctin.ToString());
                                // The first two ctin characters are stored directly, without
                                // getgststateCode.
                                dr1["state_cd"] = (c.ctin == null ? "" : c.ctin.Substring(0, 2));
                                dr1["PreGST"] = (n.p_gst == null ? "" : n.p_gst.ToString());
                                // A null note number would be stored empty, though validation has
                                // already required it.
                                dr1["inum"] = (n.nt_num == null ? "" : n.nt_num.ToString());
                                dr1["idt"] = (n.nt_dt == null ? "" : n.nt_dt.ToString());
                                // The referenced invoice fields default to empty when absent.
                                dr1["DN_invNo"] = (n.inum == null ? "" : n.inum.ToString());
                                dr1["DN_invDate"] = (n.idt == null ? "" : n.idt.ToString());
                                dr1["rsn"] = (n.rsn == null ? "" : n.rsn.ToString());
                                dr1["val"] = n.val;
                                dr1["nature"] = "cdn";
                                dr1["type"] = (n.ntty == "C" ? "Debit Note" : "Credit Note");
                                dr1["supply_type"] = "in";
                                dr1["inv_src"] = "J";
                                tblB2b.Rows.Add(dr1);
                                // Each note item becomes one detail row with the note's invid.
                                foreach (Itm3 i in n.itms)
                                {
                                    dr2 = tblB2bDet.NewRow();
                                    dr2["codeno"] = codeno;
                                    dr2["period"] = jperiod.ToString();
                                    dr2["annPeriod"] = annualperiod;
                                    dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                    dr2["num"] = i.num.ToString();
                                    // Items carry the note number, not the referenced invoice
                                    // number, as their inum.
                                    dr2["inum"] = (n.nt_num == null ? "" : n.nt_num.ToString());
                                    dr2["txval"] = i.itm_det.txval.ToString();
                                    // Rate columns follow the amount-gated rule used throughout.
                                    dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                    dr2["iamt"] = i.itm_det.iamt.ToString();
                                    dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["camt"] = i.itm_det.camt.ToString();
                                    dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                    dr2["samt"] = i.itm_det.samt.ToString();                                    
                                    dr2["csamt"] = i.itm_det.csamt.ToString();
                                    // itc data, when present, supplies eligibility and credit.
                                    if (i.itc != null)
                                    {
                                        dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ? "Capital" : i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                        dr2["igstavbl"] = i.itc.tx_i.ToString();
                                        dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                        dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                        dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                        dr2["igstused"] = i.itc.tx_i.ToString();
                                        dr2["cgstused"] = i.itc.tx_c.ToString();
                                        dr2["sgstused"] = i.itc.tx_s.ToString();
                                        dr2["cessused"] = i.itc.tx_cs.ToString();
                                    }
                                    else
                                    {
                                        dr2["eligibilitytype"] = "Input";
                                        dr2["ty"] = "G";
                                        dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                        dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                        dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                        dr2["igstused"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstused"] = (i.itm_det.camt.ToString());
                                        dr2["sgstused"] = (i.itm_det.samt.ToString());
                                        dr2["cessused"] = (i.itm_det.csamt.ToString());
                                    }
                                    dr2["supply_type"] = "in";
                                    dr2["type"] = (n.ntty == "C" ? "Debit Note" : "Credit Note");
                                    // inv_type keeps the raw note type.
                                    dr2["inv_type"] = (n.ntty);                                    
                                    dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                    
                                    tblB2bDet.Rows.Add(dr2);
                                }
                            }
                        }
                    }
                }
            }
            //cdnur
            if (JSObj.cdnur != null)
            {                
                // Unregistered notes are flat, one per element.
                foreach (Cdnur cdnr in JSObj.cdnur)
                {
                    invoicecountb2bur++;
                    errormsg = "";
                    // Note number must be present, match reginum and be at most 16 characters.
                    errormsg += (cdnr.nt_num != null ? (reginum.IsMatch(cdnr.nt_num)) ? cdnr.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no.is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!" );
                    errormsg += (cdnr.nt_dt != null ? (regnonEmptydate.IsMatch(cdnr.nt_dt)) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                    // The referenced invoice number has the same rule.
                    errormsg += (cdnr.inum != null ? (reginum.IsMatch(cdnr.inum)) ? cdnr.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!" );
                    errormsg += (cdnr.idt != null ? (regnonEmptydate.IsMatch(cdnr.idt)) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                    errormsg += (cdnr.val >= 0 && cdnr.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                    errormsg += (cdnr.ntty == "C" || cdnr.ntty == "D" || cdnr.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                    errormsg += (cdnr.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                    if (errormsg != "")
                    {
                        // Errors keyed by the referenced invoice number.
                        inserterror("cdnur", cdnr.inum, errormsg);
                    }
                    else
                    {
                        // Rejects a note when compairDate(nt_dt, idt) is negative.
                        errormsg += (compairDate(cdnr.nt_dt, cdnr.idt) < 0 ? "<br/>Note Date not less then idt...!!!" : "");

                        if (errormsg != "")
                        {
                            inserterror("cdnur", cdnr.inum, errormsg);
                        }
                        else
                        {
                            // Header layout mirrors the monthly import, plus annPeriod.
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            dr1["PreGST"] = (cdnr.p_gst == null ? "" : cdnr.p_gst.ToString());
                            dr1["inum"] = (cdnr.nt_num == null ? "" : cdnr.nt_num.ToString());
                            dr1["idt"] = (cdnr.nt_dt == null ? "" : cdnr.nt_dt.ToString());
                            dr1["DN_invNo"] = (cdnr.inum == null ? "" : cdnr.inum.ToString());
                            dr1["DN_invDate"] = (cdnr.idt == null ? "" : cdnr.idt.ToString());
                            dr1["rsn"] = (cdnr.rsn == null ? "" : cdnr.rsn.ToString());
                            // pos is always the taxpayer code here.
                            dr1["pos"] = jstatccode;
                            // null sply_ty gives "", "INTER" gives the alternate code ("08" if
                            // taxpayer is "07", else "07"), anything else gives the taxpayer code.
                            dr1["state_cd"] = (cdnr.sply_ty == null ? "" : cdnr.sply_ty == "INTER" ?  jstatccode == "07" ? "08" : "07"   : jstatccode);
                            // Reverse charge is fixed at "N".
                            dr1["rchrg"] = "N";
                            dr1["val"] = cdnr.val;
                            dr1["nature"] = "cdnur";
                            dr1["type"] = (cdnr.ntty == "C" ? "Debit Note" : "Credit Note");
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            tblB2b.Rows.Add(dr1);
                            // Items use itm_det and itc like the other note items.
                            foreach (Itm8 i in cdnr.itms)
                            {
                                dr2 = tblB2bDet.NewRow();
                                dr2["codeno"] = codeno;
                                dr2["period"] = jperiod.ToString();
                                dr2["annPeriod"] = annualperiod;
                                dr2["invid"] = Convert.ToString(invoicecountb2bur);
                                dr2["num"] = i.num.ToString();
                                // Items carry the note number as inum.
                                dr2["inum"] = (cdnr.nt_num == null ? "" : cdnr.nt_num.ToString());
                                dr2["txval"] = i.itm_det.txval.ToString();
                                dr2["irt"] = (i.itm_det.iamt == 0 ? "0" : i.itm_det.rt.ToString());
                                dr2["iamt"] = i.itm_det.iamt.ToString();
                                dr2["crt"] = (i.itm_det.camt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["camt"] = i.itm_det.camt.ToString();
                                dr2["srt"] = (i.itm_det.samt == 0 ? "0" : (i.itm_det.rt / 2).ToString());
                                dr2["samt"] = i.itm_det.samt.ToString();                                
                                dr2["csamt"] = i.itm_det.csamt.ToString();

                                   // itc data decides eligibility; otherwise the amounts count as
                                   // Input credit.
                                   if (i.itc != null)
                                    {
                                        dr2["eligibilitytype"] = (i.itc.elg != null ? (i.itc.elg == "cp" ?  "Capital": i.itc.elg == "ip" ? "Input" : i.itc.elg == "is" ? "Input Service" : "Ineligible") : "Input");
                                        dr2["ty"] = (dr2["eligibilitytype"] == "Input Service" ? "S" : "G");
                                        dr2["igstavbl"] = i.itc.tx_i.ToString();
                                        dr2["cgstavbl"] = i.itc.tx_c.ToString();
                                        dr2["sgstavbl"] = i.itc.tx_s.ToString();
                                        dr2["cessavbl"] = i.itc.tx_cs.ToString();
                                        dr2["igstused"] = i.itc.tx_i.ToString();
                                        dr2["cgstused"] = i.itc.tx_c.ToString();
                                        dr2["sgstused"] = i.itc.tx_s.ToString();
                                        dr2["cessused"] = i.itc.tx_cs.ToString();
                                    }
                                    else
                                    {
                                        dr2["eligibilitytype"] = "Input";
                                        dr2["ty"] = "G";
                                        dr2["igstavbl"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstavbl"] = (i.itm_det.camt.ToString());
                                        dr2["sgstavbl"] = (i.itm_det.samt.ToString());
                                        dr2["cessavbl"] = (i.itm_det.csamt.ToString());
                                        dr2["igstused"] = (i.itm_det.iamt.ToString());
                                        dr2["cgstused"] = (i.itm_det.camt.ToString());
                                        dr2["sgstused"] = (i.itm_det.samt.ToString());
                                        dr2["cessused"] = (i.itm_det.csamt.ToString());
                                    }
                               dr2["supply_type"] = "in";
                                dr2["type"] = (cdnr.ntty == "C" ? "Debit Note" : "Credit Note");
                                // Raw note type kept on each item.
                                dr2["inv_type"] = (cdnr.ntty);                               
                                dr2["itemtype"] = (i.itm_det.rt == 0 ? "Nil Rated" : "Taxable");
                                
                                tblB2bDet.Rows.Add(dr2);
                            }
                        }

                    }
                }
            }
            // nil_supplies
            if (JSObj.nil_supplies != null)
            {
                // Both blocks are read up front; each is tested for null before use.
                Inter inter = JSObj.nil_supplies.inter;
                Intra intra = JSObj.nil_supplies.intra;
                
                // The inter block is optional.
                if (JSObj.nil_supplies.inter != null)
                {
                    // Only non-zero buckets produce rows.
                    if ((inter.cpddr != 0 || inter.exptdsply != 0 || inter.ngsply != 0 || inter.nilsply != 0))
                    {
                        // Composition bucket: one header with PartyType Composition and one item
                        // labelled Nil Rated.
                        if (inter.cpddr != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            // Synthetic number, e.g. counter 520 gives "Exemp-520", repeated on
                            // the item.
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = inter.cpddr;
                            // Uses the shared period ("12") and Year: Year 2018 gives
                            // "01-12-2018".
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            // Inter-state: "08" for a "07" taxpayer, otherwise "07", for both pos
                            // and state_cd.
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["PartyType"] = "Composition";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            // One item per bucket, carrying the full amount as txval and no tax
                            // columns.
                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            // The item repeats the header's synthetic number.
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["txval"] = inter.cpddr.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Nil Rated";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Exempt bucket: cname "Non Taxable Bulk Entry", item labelled Exempted.
                        if (inter.exptdsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = inter.exptdsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["txval"] = inter.exptdsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Exempted";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Non-GST bucket: item labelled Non-Gst.
                        if (inter.ngsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = inter.ngsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            dr1["pos"] = jstatccode == "07" ? "08" : "07";
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["txval"] = inter.ngsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Non-Gst";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Nil-rated bucket: item labelled Nil Rated.
                        if (inter.nilsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = inter.nilsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            // pos is the taxpayer code here while state_cd takes the alternate
                            // code.
                            dr1["pos"] = jstatccode;
                            dr1["state_cd"] = jstatccode == "07" ? "08" : "07";
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["annPeriod"] = annualperiod;
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["txval"] = inter.nilsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in"; ;
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Nil Rated";
                            tblB2bDet.Rows.Add(dr2);
                        }
                    }
                }

                // The intra block is optional.
                if (JSObj.nil_supplies.intra != null)
                {
                    if ((intra.cpddr != 0 || intra.exptdsply != 0 || intra.ngsply != 0 || intra.nilsply != 0))
                    {

                        // Intra buckets use the taxpayer code for pos and state_cd.
                        if (intra.cpddr != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = intra.cpddr;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            // jstatccode is already a string; ToString returns the same text.
                            dr1["pos"] = jstatccode.ToString();
                            dr1["state_cd"] = jstatccode.ToString();
                            dr1["PartyType"] = "Composition";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["annPeriod"] = annualperiod;
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["txval"] = intra.cpddr.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Nil Rated";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Exempt bucket, with cname set and item labelled Exempted.
                        if (intra.exptdsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = intra.exptdsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            dr1["pos"] = jstatccode.ToString();
                            dr1["state_cd"] = jstatccode.ToString();
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["txval"] = intra.exptdsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in"; ;
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Exempted";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Non-GST bucket with the item labelled Non-Gst.
                        if (intra.ngsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = intra.ngsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            dr1["pos"] = jstatccode.ToString();
                            dr1["state_cd"] = jstatccode.ToString();
                            // This header sets no cname, so the column stays DBNull for this
                            // bucket.
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);

                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["txval"] = intra.ngsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in"; ;
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Non-Gst";
                            tblB2bDet.Rows.Add(dr2);
                        }
                        // Nil-rated bucket, with cname set and item labelled Nil Rated.
                        if (intra.nilsply != 0)
                        {
                            invoicecountb2bur++;
                            dr1 = tblB2b.NewRow();
                            dr1["codeno"] = codeno;
                            dr1["period"] = jperiod.ToString();
                            dr1["annPeriod"] = annualperiod;
                            dr1["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr1["val"] = intra.nilsply;
                            dr1["idt"] = "01-" + period + "-" + jyear;
                            dr1["pos"] = jstatccode.ToString();
                            dr1["state_cd"] = jstatccode.ToString();
                            dr1["cname"] = "Non Taxable Bulk Entry";
                            dr1["nature"] = "nil";
                            dr1["type"] = "Purchase";
                            dr1["supply_type"] = "in";
                            dr1["inv_src"] = "J";
                            dr1["invid"] = Convert.ToString(invoicecountb2bur);
                            tblB2b.Rows.Add(dr1);
                            dr2 = tblB2bDet.NewRow();
                            dr2["codeno"] = codeno;
                            dr2["period"] = jperiod.ToString();
                            dr2["annPeriod"] = annualperiod;
                            dr2["invid"] = Convert.ToString(invoicecountb2bur);
                            dr2["inum"] = "Exemp-" + Convert.ToString(invoicecountb2bur);
                            dr2["num"] = "1";
                            dr2["txval"] = intra.nilsply.ToString();
                            dr2["eligibilitytype"] = "Ineligible";
                            dr2["supply_type"] = "in";
                            dr2["type"] = "Purchase";
                            dr2["inv_type"] = "B2";
                            dr2["itemtype"] = "Nil Rated";
                            tblB2bDet.Rows.Add(dr2);
                        }
                    }
                }

            }
            // Headers are written only when something was staged.
            if (tblB2b.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // BranchId becomes a constant computed column, e.g. baranchId 7 gives "7" on
                    // every row.
                    tblB2b.Columns["BranchId"].Expression = "'" + baranchId.ToString() + "'";
                    tblB2b.AcceptChanges();
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    // annPeriod is sent alongside period.
                    objbulk.ColumnMappings.Add("annPeriod", "annPeriod");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    // invid fills both invid and VOUCHER_Id.
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("ctin", "ctin");
                    objbulk.ColumnMappings.Add("cname", "cname");
                    objbulk.ColumnMappings.Add("etin", "etin");
                    objbulk.ColumnMappings.Add("chksum", "chksum");                    
                    objbulk.ColumnMappings.Add("inum", "inum");
                    objbulk.ColumnMappings.Add("idt", "idt");
                    objbulk.ColumnMappings.Add("val", "val");
                    objbulk.ColumnMappings.Add("pos", "pos");
                    objbulk.ColumnMappings.Add("rchrg", "rchrg");
                    objbulk.ColumnMappings.Add("state_cd", "state_cd");
                    objbulk.ColumnMappings.Add("nature", "nature");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("inv_src", "inv_src");
                    objbulk.ColumnMappings.Add("trans", "trans");
                    objbulk.ColumnMappings.Add("PreGST", "PreGST");
                    objbulk.ColumnMappings.Add("sbnum", "sbnum");
                    objbulk.ColumnMappings.Add("sbdt", "sbdt");
                    objbulk.ColumnMappings.Add("ex_tp", "ex_tp");
                    objbulk.ColumnMappings.Add("PartyType", "PartyType");
                    objbulk.ColumnMappings.Add("DN_invNo", "DN_invNo");
                    objbulk.ColumnMappings.Add("DN_invDate", "DN_invDate");
                    objbulk.ColumnMappings.Add("portcd", "portcd");
                    objbulk.ColumnMappings.Add("rsn", "rsn");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");                   
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                    // Allows up to 10000 seconds for the copy.
                    objbulk.BulkCopyTimeout = 10000;
                    // Sends rows in batches of 100, so 250 headers go as 100, 100 and 50.
                    objbulk.BatchSize = 100;
                    // Copies every row of tblB2b through the mappings above.
                    objbulk.WriteToServer(tblB2b);
                    objbulk.Close();

                    // Blocks the calling thread for half a second before moving on.
                    System.Threading.Thread.Sleep(500);
                }
            }

            // Items are written in their own copy after the headers.
            if (tblB2bDet.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    // Items get the same constant BranchId as headers.
                    tblB2bDet.Columns["BranchId"].Expression = "'" + baranchId.ToString() + "'";
                    tblB2bDet.AcceptChanges();
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    objbulk.ColumnMappings.Add("annPeriod", "annPeriod");
                    objbulk.ColumnMappings.Add("invid", "invid");
                    objbulk.ColumnMappings.Add("invid", "VOUCHER_Id");
                    objbulk.ColumnMappings.Add("num", "num");
                    // Item inum is sent to the destination as well.
                    objbulk.ColumnMappings.Add("inum", "inum");
                    objbulk.ColumnMappings.Add("txval", "txval");
                    objbulk.ColumnMappings.Add("irt", "irt");
                    objbulk.ColumnMappings.Add("iamt", "iamt");
                    objbulk.ColumnMappings.Add("crt", "crt");
                    objbulk.ColumnMappings.Add("camt", "camt");
                    objbulk.ColumnMappings.Add("srt", "srt");
                    objbulk.ColumnMappings.Add("samt", "samt");
                    objbulk.ColumnMappings.Add("qty", "qty");
                    objbulk.ColumnMappings.Add("csrt", "csrt");
                    objbulk.ColumnMappings.Add("csamt", "csamt");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("type", "type");
                    objbulk.ColumnMappings.Add("inv_type", "inv_type");
                    objbulk.ColumnMappings.Add("itemtype", "itemtype");
                    objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    objbulk.ColumnMappings.Add("eligibilitytype", "eligibilitytype");
                    objbulk.ColumnMappings.Add("igstavbl", "igstavbl");
                    objbulk.ColumnMappings.Add("cgstavbl", "cgstavbl");
                    objbulk.ColumnMappings.Add("sgstavbl", "sgstavbl");
                    objbulk.ColumnMappings.Add("igstused", "igstused");
                    objbulk.ColumnMappings.Add("cgstused", "cgstused");
                    objbulk.ColumnMappings.Add("sgstused", "sgstused");
                    objbulk.ColumnMappings.Add("cessavbl", "cessavbl");
                    objbulk.ColumnMappings.Add("cessused", "cessused");
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");                  
                    // Destination is the item table paired with the header table.
                    objbulk.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                    objbulk.BulkCopyTimeout = 10000;
                    objbulk.BatchSize = 100;
                    objbulk.WriteToServer(tblB2bDet);
                    objbulk.Close();

                    // Another half-second pause follows the item copy.
                    System.Threading.Thread.Sleep(500);
                }
            }

            // Same flat txi layout as in Process.
            DataTable tblat = new DataTable("txi");
            tblat.Columns.Add("Client_Id");
            tblat.Columns.Add("FinYear");
            tblat.Columns.Add("Period");
            tblat.Columns.Add("RowIndex");
            tblat.Columns.Add("RecName");
            tblat.Columns.Add("GSTIN");
            tblat.Columns.Add("StateName");
            tblat.Columns.Add("Pos");
            tblat.Columns.Add("DocNo");
            tblat.Columns.Add("DocDate");
            tblat.Columns.Add("HSN");
            tblat.Columns.Add("Qty");
            tblat.Columns.Add("Unit");
            tblat.Columns.Add("AdvAmt");
            tblat.Columns.Add("InvValue");
            tblat.Columns.Add("InvTaxValue");
            tblat.Columns.Add("IGST_Rate");
            tblat.Columns.Add("IGST_Amt");
            tblat.Columns.Add("CGST_Rate");
            tblat.Columns.Add("CGST_Amt");
            tblat.Columns.Add("SGST_Rate");
            tblat.Columns.Add("SGST_Amt");
            tblat.Columns.Add("Cess_Rate");
            tblat.Columns.Add("Cess_Amt");
            tblat.Columns.Add("supplytype");
            tblat.Columns.Add("HSNServ_Name");
            tblat.Columns.Add("ItemType");
            tblat.Columns.Add("BranchId");

            DataRow dr22;
            //B2CL
            if (JSObj.txi != null)
            {
                // Each txi entry contributes one row per item.
                foreach (Txi ITx in JSObj.txi)
                {
                    foreach (Itm6 Nrefund in ITx.itms)
                    {
                        // The counter continues from the invoice sections.
                        invoicecountb2bur++;
                        errormsg = "";
                        errormsg += (ITx.pos != null ? (regpos.IsMatch(ITx.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");                       
                        errormsg += (Nrefund.adamt >= 0 && Nrefund.adamt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        errormsg += (Nrefund.rt >= 0 && Nrefund.rt <= 99999999999.99 ? "" : "<br/>rt Greater Then 0!!!");
                        errormsg += (Nrefund.iamt >= 0 && Nrefund.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        errormsg += (Nrefund.csamt >= 0 && Nrefund.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        errormsg += (Nrefund.samt >= 0 && Nrefund.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        errormsg += (Nrefund.camt >= 0 && Nrefund.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");

                        if (errormsg != "")
                        {
                            // Failures are keyed by pos.
                            inserterror("at", ITx.pos, errormsg);
                        }
                        else
                        {

                            // Only items that pass every range check are staged.
                            dr22 = tblat.NewRow();
                            dr22["Client_Id"] = codeno;
                            dr22["FinYear"] = Year.ToString();
                            // Writes the Period column (case-insensitive lookup) with "13".
                            dr22["period"] = jperiod.ToString();
                            dr22["RowIndex"] = Convert.ToString(invoicecountb2bur);
                            dr22["RecName"] = "At"; 
                            // State name for pos from statecode; the code must be a key there.
                            dr22["Pos"] = (statecode[getgststateCode(ITx.pos)] == "" ? "" : statecode[getgststateCode(ITx.pos)].ToString());
                            // INTER rows use the alternate state's name, others the pos lookup.
                            dr22["StateName"] = (ITx.sply_ty == "INTER") ? (jstatccode == "07" ? statecode["08"] : statecode["07"]) : statecode[getgststateCode(ITx.pos.ToString())];
                            dr22["DocNo"] = "At-" + Convert.ToString(invoicecountb2bur);
                            // DocDate uses the shared period "12", e.g. "01-12-2018".
                            dr22["DocDate"] = "01-" + period + "-" + jyear;
                            dr22["BranchId"] = baranchId.ToString();
                            // The advance amount fills AdvAmt, InvValue and InvTaxValue.
                            dr22["AdvAmt"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());
                            dr22["InvValue"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());
                            dr22["InvTaxValue"] = (Nrefund.adamt == 0 ? "0" : Nrefund.adamt.ToString());                           
                            // Each rate is written only when its amount is non-zero, with
                            // CGST/SGST at half of rt.
                            dr22["IGST_Rate"] = Nrefund.iamt == 0 ? "0" : Nrefund.rt.ToString();
                            dr22["IGST_Amt"] = Nrefund.iamt.ToString();
                            dr22["CGST_Rate"] = Nrefund.camt ==0? "0" : (Nrefund.rt / 2).ToString();
                            dr22["CGST_Amt"] = Nrefund.camt.ToString();
                            dr22["SGST_Rate"] = Nrefund.samt ==0? "0" : (Nrefund.rt / 2).ToString();
                            dr22["SGST_Amt"] = Nrefund.samt.ToString();
                            dr22["Cess_Rate"] = Nrefund.csamt ==0? "0" : Nrefund.rt.ToString();
                            dr22["Cess_Amt"] = Nrefund.csamt.ToString();
                            dr22["supplytype"] = "in";
                            dr22["ItemType"] = (Nrefund.rt == 0 ? "Nil Rated" : "Taxable");
                            tblat.Rows.Add(dr22);
                        }
                    }
                }
            }

            // Skipped when no txi item passed.
            if (tblat.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("Client_Id", "Client_Id");
                    objbulk.ColumnMappings.Add("FinYear", "FinYear");
                    objbulk.ColumnMappings.Add("Period", "Period");
                    objbulk.ColumnMappings.Add("RowIndex", "RowIndex");
                    objbulk.ColumnMappings.Add("RecName", "RecName");
                    objbulk.ColumnMappings.Add("GSTIN", "GSTIN");
                    objbulk.ColumnMappings.Add("StateName", "StateName");
                    objbulk.ColumnMappings.Add("Pos", "Pos");
                    objbulk.ColumnMappings.Add("DocNo", "DocNo");
                    objbulk.ColumnMappings.Add("DocDate", "DocDate");
                    objbulk.ColumnMappings.Add("HSN", "HSN");
                    objbulk.ColumnMappings.Add("Qty", "Qty");
                    objbulk.ColumnMappings.Add("Unit", "Unit");
                    objbulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                    objbulk.ColumnMappings.Add("InvValue", "InvValue");
                    objbulk.ColumnMappings.Add("InvTaxValue", "InvTaxValue");
                    objbulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                    objbulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                    objbulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                    objbulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                    objbulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                    objbulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                    objbulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                    objbulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                    objbulk.ColumnMappings.Add("supplytype", "supplytype");
                    objbulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                    objbulk.ColumnMappings.Add("ItemType", "ItemType");                    
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // Rows go into tempdb on the server named in constr.
                    objbulk.DestinationTableName = "tempdb.dbo.tbl_gst_XL_AdvPay";
                    objbulk.BulkCopyTimeout = 10000; 
                    // Sent in batches of 100 rows.
                    objbulk.BatchSize = 100;
                    objbulk.WriteToServer(tblat);
                    objbulk.Close();

                    // Pauses half a second after the copy.
                    System.Threading.Thread.Sleep(500);
                }
            }

            //AT

            DataTable tbltxpd = new DataTable("txpd");
            // txpd layout as in Process, without InvValue/InvTaxValue.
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

            DataRow dr3;
            //txpd
            if (JSObj.txpd != null)
            {
                // Each txpd entry contributes one row per item.
                foreach (Txpd txpd in JSObj.txpd)
                {
                     foreach (Itm7 Nrefund in txpd.itms)
                    {
                        // The counter keeps rising from txi.
                        invoicecountb2bur++;
                        errormsg = "";
                        errormsg += (txpd.pos != null ? (regpos.IsMatch(txpd.pos)) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        errormsg += (Nrefund.adamt >= 0 && Nrefund.adamt <= 99999999999.99 ? "" : "<br/>ad_amt  Greater Then 0!!!");
                        errormsg += (Nrefund.rt >= 0 && Nrefund.rt <= 99999999999.99 ? "" : "<br/>rt Greater Then 0!!!");
                        errormsg += (Nrefund.iamt >= 0 && Nrefund.iamt <= 99999999999.99 ? "" : "<br/>iamt Greater Then 0!!!");
                        errormsg += (Nrefund.csamt >= 0 && Nrefund.csamt <= 99999999999.99 ? "" : "<br/>csamt Greater Then 0!!!");
                        errormsg += (Nrefund.samt >= 0 && Nrefund.samt <= 99999999999.99 ? "" : "<br/>samt Greater Then 0!!!");
                        errormsg += (Nrefund.camt >= 0 && Nrefund.camt <= 99999999999.99 ? "" : "<br/>camt Greater Then 0!!!");

                        if (errormsg != "")
                        {
                            // Failures are keyed with "Txpd" and the pos.
                            inserterror("Txpd", txpd.pos, errormsg);
                        }
                        else
                        {
                            // Staged only when every amount lies in range.
                            dr3 = tbltxpd.NewRow();
                            dr3["Client_Id"] = codeno;
                            dr3["FinYear"] = Year.ToString();
                            dr3["period"] = jperiod.ToString();
                            dr3["RowIndex"] = Convert.ToString(invoicecountb2bur);
                            dr3["RecName"] = "txpd";
                            // Looks up the state name for pos; the code must be a key in
                            // statecode.
                            dr3["Pos"] = (statecode[getgststateCode(txpd.pos)] == null ? "" : statecode[getgststateCode(txpd.pos)].ToString());
                            // INTER rows take the alternate state's name.
                            dr3["StateName"] = (txpd.sply_ty == "INTER") ? (jstatccode == "07" ? statecode["08"] : statecode["07"]) : statecode[getgststateCode(txpd.pos.ToString())];
                            // Synthetic number, e.g. counter 530 gives "txpd-530".
                            dr3["InvNo"] = "txpd-" + Convert.ToString(invoicecountb2bur);
                            // InvDate falls in month 12 of Year.
                            dr3["InvDate"] = "01-" + period + "-" + jyear;
                            dr3["BranchId"] = baranchId.ToString();
                            dr3["AdvAmt"] = Nrefund.adamt.ToString();
                         
                            // Rates are amount-gated as in txi.
                            dr3["IGST_Rate"] = Nrefund.iamt == 0 ? "0" : Nrefund.rt.ToString();
                            dr3["IGST_Amt"] = Nrefund.iamt.ToString();
                            dr3["CGST_Rate"] = Nrefund.camt ==0? "0" : (Nrefund.rt / 2).ToString();
                            dr3["CGST_Amt"] = Nrefund.camt.ToString();
                            dr3["SGST_Rate"] = Nrefund.samt ==0? "0" : (Nrefund.rt / 2).ToString();
                            dr3["SGST_Amt"] = Nrefund.samt.ToString();
                            dr3["Cess_Rate"] = Nrefund.csamt ==0? "0" : Nrefund.rt.ToString();
                            dr3["Cess_Amt"] = Nrefund.csamt.ToString();
                            dr3["supplytype"] = "in";
                            dr3["ItemType"] = (Nrefund.rt == 0 ? "Nil Rated" : "Taxable");
                            tbltxpd.Rows.Add(dr3);
                        }
                    }
                }
            }

            // Skipped when no txpd item passed.
            if (tbltxpd.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("Client_Id", "Client_Id");
                    objbulk.ColumnMappings.Add("FinYear", "FinYear");
                    objbulk.ColumnMappings.Add("Period", "Period");
                    objbulk.ColumnMappings.Add("RowIndex", "RowIndex");
                    objbulk.ColumnMappings.Add("RecName", "RecName");
                    objbulk.ColumnMappings.Add("GSTIN", "GSTIN");
                    objbulk.ColumnMappings.Add("StateName", "StateName");
                    objbulk.ColumnMappings.Add("Pos", "Pos");
                    objbulk.ColumnMappings.Add("InvNo", "InvNo");
                    objbulk.ColumnMappings.Add("InvDate", "InvDate");
                    objbulk.ColumnMappings.Add("HSN", "HSN");
                    objbulk.ColumnMappings.Add("Qty", "Qty");
                    objbulk.ColumnMappings.Add("Unit", "Unit");
                    objbulk.ColumnMappings.Add("AdvAmt", "AdvAmt");
                    objbulk.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                    objbulk.ColumnMappings.Add("IGST_Amt", "IGST_Amt");
                    objbulk.ColumnMappings.Add("CGST_Rate", "CGST_Rate");
                    objbulk.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                    objbulk.ColumnMappings.Add("SGST_Rate", "SGST_Rate");
                    objbulk.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                    objbulk.ColumnMappings.Add("Cess_Rate", "Cess_Rate");
                    objbulk.ColumnMappings.Add("Cess_Amt", "Cess_Amt");
                    objbulk.ColumnMappings.Add("supplytype", "supplytype");
                    objbulk.ColumnMappings.Add("HSNServ_Name", "HSNServ_Name");
                    objbulk.ColumnMappings.Add("ItemType", "ItemType");                    
                    objbulk.ColumnMappings.Add("BranchId", "BranchId");
                    // Bracketed tempdb destination.
                    objbulk.DestinationTableName = "[tempdb].[dbo].tbl_gst_XL_AdvPayInvoice";
                    objbulk.BulkCopyTimeout = 10000; 
                    objbulk.BatchSize = 100;
                    objbulk.WriteToServer(tbltxpd);
                    objbulk.Close();

                    // Half-second pause after the copy.
                    System.Threading.Thread.Sleep(500);
                }
            }
            //hsnsummry.det
            DataTable tblhsnsummry = new DataTable("hsnsum");
            // The annual HSN table has a rate column and no BranchId column.
            tblhsnsummry.Columns.Add("codeno");
            tblhsnsummry.Columns.Add("period");
            tblhsnsummry.Columns.Add("sno");
            tblhsnsummry.Columns.Add("supply_type");
            tblhsnsummry.Columns.Add("hsn_sc");
            tblhsnsummry.Columns.Add("desc");
            tblhsnsummry.Columns.Add("ItemUnit");
            tblhsnsummry.Columns.Add("qty");
            tblhsnsummry.Columns.Add("val");
            tblhsnsummry.Columns.Add("txval");
            tblhsnsummry.Columns.Add("iamt");
            tblhsnsummry.Columns.Add("camt");
            tblhsnsummry.Columns.Add("samt");
            tblhsnsummry.Columns.Add("CessAmt");
            tblhsnsummry.Columns.Add("entry_status");
            tblhsnsummry.Columns.Add("UploadedBy");
            tblhsnsummry.Columns.Add("Action");
            // rate is filled only for rows that pass validation.
            tblhsnsummry.Columns.Add("rate");
            // Accepted uqc codes come from GetUnit's Value column.
            DataTable dtunit = GetUnit();
            DataRow dr;
            // sno restarts at 1. After this the counter is not used for any invoice id, since all
            // invoice sections are already written.
            invoicecountb2bur = 0;
            if (JSObj.hsnsum != null)
            {
                // hsnsum.det is enumerated without a null test.
                foreach (Det dt in JSObj.hsnsum.det)
                {

                    invoicecountb2bur++;
                    errormsg = "";
                    // An HSN code, when present, must match reginum.
                    errormsg += (dt.hsn_sc != null ? (reginum.IsMatch(dt.hsn_sc)) ? "" : "<br/>hsn_sc is Missing/pattern Invalid...!!!" : "");
                    // uqc, when present, must match reginum and exist as a Value in dtunit.
                    if (dt.uqc != null)
                        if (!(reginum.IsMatch(dt.uqc)))
                            errormsg += "<br/>uqc is incorrect...!!!";
                        else
                        {
                            // Zero matching unit rows means the code is unknown.
                            if (dtunit.Select("Value='" + dt.uqc + "'").Length == 0)
                                errormsg += "<br/>uqc is incorrect...!!!";
                        }

                    // The row is built before the error test but added only when errormsg is
                    // empty, so a failing entry leaves nothing in the table.
                    dr = tblhsnsummry.NewRow();
                    dr["codeno"] = codeno;
                    // period is "13" for HSN rows too.
                    dr["period"] = jperiod.ToString();
                    dr["sno"] = Convert.ToString(invoicecountb2bur);
                    dr["supply_type"] = "in";
                    dr["hsn_sc"] = (dt.hsn_sc == null ? "" : dt.hsn_sc.ToString());
                    dr["desc"] = (dt.desc == null ? "" : dt.desc.ToString());
                    dr["ItemUnit"] = (dt.uqc == null ? "" : dt.uqc.ToString());
                    dr["qty"] = dt.qty.ToString();
                    dr["val"] = dt.val.ToString();
                    dr["txval"] = dt.txval.ToString();
                    dr["iamt"] = dt.iamt.ToString();
                    dr["camt"] = dt.camt.ToString();
                    dr["samt"] = dt.samt.ToString();
                    dr["CessAmt"] = dt.csamt.ToString();
                    dr["entry_status"] = "O";

                    // Failing rows go to inserterror instead of the table.
                    if (errormsg != "")
                    {
                        // Key text such as "hsn_sc(1001)".
                        inserterror("hsnsum", "hsn_sc(" + dt.hsn_sc + ")", errormsg);
                    }
                    else
                    {
                          
                        // rate copies dt.rt only for accepted rows.
                        dr["rate"] = dt.rt.ToString();
                        // Only clean rows are staged.
                        tblhsnsummry.Rows.Add(dr);                        
                    }
                }
            }

            // Skipped when no HSN row passed.
            if (tblhsnsummry.Rows.Count > 0)
            {
                using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                {
                    objbulk.ColumnMappings.Add("codeno", "codeno");
                    objbulk.ColumnMappings.Add("period", "period");
                    objbulk.ColumnMappings.Add("sno", "sno");
                    objbulk.ColumnMappings.Add("supply_type", "supply_type");
                    objbulk.ColumnMappings.Add("hsn_sc", "hsn_sc");
                    objbulk.ColumnMappings.Add("desc", "desc");
                    objbulk.ColumnMappings.Add("ItemUnit", "ItemUnit");
                    objbulk.ColumnMappings.Add("qty", "qty");
                    objbulk.ColumnMappings.Add("val", "val");
                    objbulk.ColumnMappings.Add("txval", "txval");
                    objbulk.ColumnMappings.Add("iamt", "iamt");
                    objbulk.ColumnMappings.Add("camt", "camt");
                    objbulk.ColumnMappings.Add("samt", "samt");
                    objbulk.ColumnMappings.Add("CessAmt", "CessAmt");
                    objbulk.ColumnMappings.Add("entry_status", "entry_status");
                    // rate is sent, while BranchId is not mapped for this table.
                    objbulk.ColumnMappings.Add("rate", "rate");
                    // Unqualified destination in the database named by constr.
                    objbulk.DestinationTableName = "tbl_gst_hsnwissumry";
                    objbulk.BulkCopyTimeout = 10000; 
                    objbulk.BatchSize = 100;
                    objbulk.WriteToServer(tblhsnsummry);
                    objbulk.Close();

                    System.Threading.Thread.Sleep(500);
                }
            }
            //ITC
            if (JSObj.itc_rvsl != null)
            {
                // Up to seven fixed-id rows, one per non-null itc_rvsl sub-object.
                DataTable tblrvsitc = new DataTable("itcrvsl");
                tblrvsitc.Columns.Add("codeno");
                tblrvsitc.Columns.Add("period");
                tblrvsitc.Columns.Add("amend_month");
                tblrvsitc.Columns.Add("mst_Id");
                tblrvsitc.Columns.Add("mst_prefix");
                tblrvsitc.Columns.Add("eff_liability");
                tblrvsitc.Columns.Add("igst");
                tblrvsitc.Columns.Add("cgst");
                tblrvsitc.Columns.Add("sgst");
                tblrvsitc.Columns.Add("cess");
                tblrvsitc.Columns.Add("input_type");
                // Absent sub-objects contribute nothing.
                if (JSObj.itc_rvsl.rule2_2 != null)
                {
                    // Row shape as in Process, with period "13".
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    // amend_month is "-1" on every row.
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "1";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule2_2.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule2_2.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule2_2.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule2_2.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule7_1_m != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "3";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_1_m.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_1_m.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_1_m.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_1_m.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule8_1_h != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "4";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule8_1_h.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule8_1_h.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule8_1_h.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule8_1_h.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule7_2_a != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "5";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_2_a.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_2_a.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_2_a.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_2_a.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.rule7_2_b != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "6";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.rule7_2_b.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.rule7_2_b.camt;
                    dr["sgst"] = JSObj.itc_rvsl.rule7_2_b.samt;
                    dr["cess"] = JSObj.itc_rvsl.rule7_2_b.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                if (JSObj.itc_rvsl.revitc != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    dr["mst_Id"] = "7";
                    dr["mst_prefix"] = "F";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.revitc.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.revitc.camt;
                    dr["sgst"] = JSObj.itc_rvsl.revitc.samt;
                    dr["cess"] = JSObj.itc_rvsl.revitc.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }
                // "other" is the only row with mst_prefix "O".
                if (JSObj.itc_rvsl.other != null)
                {
                    dr = tblrvsitc.NewRow();
                    dr["codeno"] = codeno;
                    dr["period"] = jperiod.ToString();
                    dr["amend_month"] = "-1";
                    // mst_Id "15" is fixed for the "other" row.
                    dr["mst_Id"] = "15";
                    dr["mst_prefix"] = "O";
                    dr["eff_liability"] = "Add";
                    dr["igst"] = JSObj.itc_rvsl.other.iamt;
                    dr["cgst"] = JSObj.itc_rvsl.other.camt;
                    dr["sgst"] = JSObj.itc_rvsl.other.samt;
                    dr["cess"] = JSObj.itc_rvsl.other.csamt;
                    dr["input_type"] = "N";
                    tblrvsitc.Rows.Add(dr);
                }

                // Written only if at least one sub-object was present.
                if (tblrvsitc.Rows.Count > 0)
                {
                    using (SqlBulkCopy objbulk = new SqlBulkCopy(constr))
                    {
                        objbulk.ColumnMappings.Add("codeno", "codeno");
                        objbulk.ColumnMappings.Add("period", "period");
                        objbulk.ColumnMappings.Add("amend_month", "amend_month");
                        objbulk.ColumnMappings.Add("mst_Id", "mst_Id");
                        objbulk.ColumnMappings.Add("mst_prefix", "mst_prefix");
                        objbulk.ColumnMappings.Add("eff_liability", "eff_liability");
                        objbulk.ColumnMappings.Add("igst", "igst");
                        objbulk.ColumnMappings.Add("cgst", "cgst");
                        objbulk.ColumnMappings.Add("sgst", "sgst");
                        objbulk.ColumnMappings.Add("cess", "cess");
                        objbulk.ColumnMappings.Add("input_type", "input_type");
                        // Same destination as the monthly import.
                        objbulk.DestinationTableName = "tbl_gst_ITCRevCrd_tran";
                        objbulk.BulkCopyTimeout = 10000;
                        objbulk.BatchSize = 100;
                        objbulk.WriteToServer(tblrvsitc);
                        objbulk.Close();

                        // Half-second pause after the last copy.
                        System.Threading.Thread.Sleep(500);
                    }
                }


            }
            // A single recorded error anywhere skips all three calls, though rows already copied
            // stay written.
            if (tblError.Rows.Count == 0)
            {
                // Calls the mismatch procedure for "purchase", "Credit Note" and "MisMatchAdvance"
                // in turn, each with the taxpayer state code.
                createmismatchcall("purchase", jstatccode); createmismatchcall("Credit Note", jstatccode); createmismatchcall("MisMatchAdvance", jstatccode);
            }

        }

        /// <summary>
        /// Calls usp_gst_XL_AnnualMismatch once for one type and state code. It overwrites the
        /// shared dicParam, strParm, lpi and dcngst fields, so each call replaces what the previous
        /// one left there.
        /// </summary>
        private void createmismatchcall(string type, string statecode)
        {
            // The result DataSet stays local to this call.
            DataSet dsParam = new DataSet();
            // Replaces the shared dicParam with this call's parameter set.
            dicParam = new Dictionary<string, string>();
            // @purpose is fixed to "createXLMismatch".
            dicParam.Add("@purpose", "createXLMismatch");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@finyear", Year.ToString());
            // Period is always "13" here, even when AnnualProcess used an add-on month for
            // annPeriod.
            dicParam.Add("@period", "13");
            // Inward supply, matching the "in" used on every staged row.
            dicParam.Add("@supplytype", "in");
            // type selects which of the three mismatch runs this is.
            dicParam.Add("@type", type.ToString());
            // statecode is the two-character prefix of the JSON GSTIN.
            dicParam.Add("@gstStateCode", statecode.ToString());
            dicParam.Add("@BranchId", baranchId.ToString());
            // isDeleteOldData is always "1" from this method.
            dicParam.Add("@isDeleteOldData", "1");
            // @src is lower-case "j", unlike the upper-case "J" stored in inv_src.
            dicParam.Add("@src", "j");
            // annPeriod is fixed at "13", matching @period.
            dicParam.Add("@annPeriod", "13");
            // Reset so the name list starts empty.
            strParm = "";
            string[] param = new string[dicParam.Count];
            lpi = 0;
            // Names are joined by "~" and values written at the same indices, e.g.
            // "@purpose~@codeno" with param[0] and param[1].
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "") { strParm = kvp.Key.ToString(); }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }
                param[lpi] = kvp.Value;
                lpi++;
            }
            // A new connection helper per call, for DBID and Year.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DBID, Convert.ToInt32(Year));
            // Runs the mismatch procedure with the assembled names and values.
            dsParam = dcngst.FillDataset("usp_gst_XL_AnnualMismatch", strParm, param);
        }
    }
}
