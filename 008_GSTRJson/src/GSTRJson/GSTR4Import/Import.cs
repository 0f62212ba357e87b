/*
 * Reads a GSTR-4 JSON document from ContantJson, checks that its gstin and fp match the current
 * party, validates every entry and bulk-copies the accepted ones into SQL Server tables. Process
 * runs in a fixed order. It first checks the header and calls a stored procedure for the starting
 * ID counters. It then loads the original sections b2b, b2bur, imp_s and cdnr into one header
 * table and one item table, the amendment sections b2ba, b2bura, imp_sa and cdnra into a second
 * pair, and txos and txosa into detail rows. Original entries and txos/txosa share the invId
 * counter; amendments use invAddId. Entries that fail validation go to inserterror instead of
 * becoming rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using Newtonsoft.Json;

namespace GSTRJson.GSTR4Import
{
    /// <summary>
    /// Process relies on inherited state for the JSON text (ContantJson), the party context
    /// (codeno, period, Year, GSTIN, baranchId, DBID, CallFromTallyAddon), the connection string
    /// constr, the regular expressions used in validation, and the helpers inserterror,
    /// getgststateCode and compairDate.
    /// </summary>
    public class Import : Import_comman
    {
        /// <summary>
        /// Does the whole import in one call and returns nothing, so every failure reaches the
        /// caller as an exception. A single entry that fails validation does not throw: it is
        /// passed to inserterror and skipped. Exceptions raised while rows are built inside the try
        /// blocks are replaced by a generic message. The first two groups of bulk copies sit
        /// outside those blocks, so their exceptions keep their original type and text.
        /// </summary>
        public void Process()
        {
            string strReturnMessage = string.Empty;
            // dsExport receives the stored procedure result, and later steps rely on it having at
            // least two tables.
            DataSet dsExport = new DataSet();
            DataSet dsfill = new DataSet();
            Dictionary<string, string> OrgState = new Dictionary<string, string>();

            // A plain substring test on the raw text, run before deserializing, so a document
            // without the text "fp" anywhere fails at once. It does not prove that fp is a
            // property; the deserialized value is checked again below.
            if (!ContantJson.Contains("fp"))
            {
                throw new Exception("Invalid Json file please choose correct json file");
            }

            // The same quick text test for "gstin". Both tests throw the same message, so the
            // caller cannot tell which one failed.
            if (!ContantJson.Contains("gstin"))
            {
                throw new Exception("Invalid Json file please choose correct json file");
            }

            // Declared outside the try so the object can be used after it. The catch always
            // throws, so the variable is assigned whenever execution continues.
            GSTR4Import.JSClass.gstr4jsonc GSTR4jsonc;

            try
            {
                // Any Json.NET failure, such as malformed JSON or a value that does not fit a
                // property type, is caught and replaced by a generic message, and the details of
                // the original exception are dropped.
                GSTR4jsonc = JsonConvert.DeserializeObject<GSTR4Import.JSClass.gstr4jsonc>(ContantJson);
            }
            catch
            {
                throw new Exception("Please choose correct json file.");

            }


            // isData becomes true as soon as any section yields an entry, valid or not, because
            // each loop sets it before validation. If it is still false at the end, the method
            // throws even though nothing failed before.
            bool isData = false;
            //Period
            //GSTIN

            string gstr_gstin = GSTR4jsonc.gstin == null ? "" : GSTR4jsonc.gstin.ToString();
            // A five-character fp gets a leading zero so that the month always fills the first two
            // characters: "72017" becomes "072017". Other lengths are kept as given. A value
            // shorter than six characters makes the Substring calls below throw an exception that
            // is not wrapped in the generic message.
            string gstr_period = GSTR4jsonc.fp == null ? "" : GSTR4jsonc.fp.Length == 5 ? "0" + GSTR4jsonc.fp.ToString() : GSTR4jsonc.fp.ToString();


            // These tests run on the deserialized values: gstin and fp must be present and
            // non-empty. The earlier text tests only showed that the words appear somewhere in the
            // document.
            if (gstr_gstin == "")
            {
                throw new Exception("GSTIN in Json GSTR-4 required....!!!");
            }
            if (gstr_period == "")
            {
                throw new Exception("Period in Json GSTR-4 required....!!!");
            }

            // period_ is a copy used only for comparison. The codes "21" to "24" are replaced by
            // the month codes in the switch, and any other period is compared as given. For
            // example, a period of "22" is compared as "09", so fp must start with "09"; a period
            // of "05" needs an fp that starts with "05".
            string period_ = period;
            switch (period_)
            {
                case "21": period_ = "06"; break;
                case "22": period_ = "09"; break;
                case "23": period_ = "12"; break;
                case "24": period_ = "03"; break;
            }
            int gstr_year = Convert.ToInt32(gstr_period.Substring(2, 4));
            // The first two characters of the padded fp are the month part used in the period
            // comparison.
            string gstr_month = gstr_period.Substring(0, 2);
            string looginmonth = gstr_period.Substring(0, 2);
            // Only the two month characters of fp are compared with period_; the message reports
            // both values so the mismatch can be seen.
            if (period_ != gstr_month)
            {
                throw new Exception("Period in Json GSTR-4 (" + gstr_month + ") not match with current period (" + period_ + ")");
            }
            // Both sides are upper-cased, so the party GSTIN and the JSON gstin match regardless
            // of letter case.
            if (GSTIN.ToUpper() != gstr_gstin.ToUpper())
            {
                throw new Exception("GSTIN in Json GSTR-4 (" + gstr_gstin.ToString() + ") not match with current party GSTIN (" + GSTIN + ")");
            }


            // From here on, rows carry the raw period code, not the mapped period_. With period
            // "22", every row gets "22" in its period column, not "09".
            looginmonth = period;
            // Builds the call to usp_gst_Gstr1json with Qrtyp "Deletetempdatanew". Each key is
            // appended to strParm, joined with "~", and its value goes to parameters in the same
            // foreach pass, so position i in the key string always matches parameters[i]. The
            // first two pairs give "@Qrtyp~@codeno" and the values "Deletetempdatanew" and codeno.
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@Qrtyp", "Deletetempdatanew");
            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@period", period.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@supplytype", "in");
            dicParam.Add("@BranchId", baranchId.ToString());
            dicParam.Add("@CallFromTallyAddon", CallFromTallyAddon.ToString());
            strParm = "";
            String[] parameters = new String[dicParam.Count];
            // lpi is not declared in this method, so it is reset to 0 before it is used again as
            // the write index into parameters.
            lpi = 0;
            foreach (KeyValuePair<string, string> kvp in dicParam)
            {
                if (strParm == "")
                {
                    strParm = kvp.Key.ToString();
                }
                else
                {
                    strParm = strParm + "~" + kvp.Key.ToString();
                }

                parameters[lpi] = kvp.Value;
                lpi = lpi + 1;
            }
            // dcngst is created again on each call from DBID and Year converted to int. The
            // procedure runs before any row is built, so it runs even when validation later
            // rejects every entry.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DBID, Convert.ToInt32(Year));
            dsExport = dcngst.FillDataset("usp_gst_Gstr1json", strParm, parameters);

            if (dsExport.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dtrow in dsExport.Tables[0].Rows)
                {
                    OrgState.Add(dtrow["StateCodeNum"].ToString(), dtrow["StateName"].ToString());
                }


            }


            // dtS2B2B collects header rows for all four original sections, told apart by the
            // nature column. Every column is added by name only and is therefore string typed, so
            // numbers assigned later are stored as text. A column that a section never sets stays
            // DBNull in the copy.
            var dtS2B2B = new DataTable("b2b");
            dtS2B2B.Columns.Add("codeno");
            dtS2B2B.Columns.Add("period");
            dtS2B2B.Columns.Add("invid");
            dtS2B2B.Columns.Add("ctin");
            dtS2B2B.Columns.Add("cname");
            dtS2B2B.Columns.Add("etin");
            dtS2B2B.Columns.Add("inum");
            dtS2B2B.Columns.Add("idt");
            dtS2B2B.Columns.Add("val");
            dtS2B2B.Columns.Add("pos");
            dtS2B2B.Columns.Add("rchrg");
            dtS2B2B.Columns.Add("state_cd");
            dtS2B2B.Columns.Add("chksum");

            dtS2B2B.Columns.Add("nature");
            dtS2B2B.Columns.Add("type");
            dtS2B2B.Columns.Add("supply_type");
            dtS2B2B.Columns.Add("inv_src");
            dtS2B2B.Columns.Add("trans");
            dtS2B2B.Columns.Add("PreGST");
            dtS2B2B.Columns.Add("sbnum");
            dtS2B2B.Columns.Add("sbdt");
            dtS2B2B.Columns.Add("ex_tp");
            dtS2B2B.Columns.Add("PartyType");
            dtS2B2B.Columns.Add("DN_invNo");
            dtS2B2B.Columns.Add("DN_invDate");
            dtS2B2B.Columns.Add("portcd");
            dtS2B2B.Columns.Add("rsn");

            // dtS2B2BDetails holds one row per JSON item and shares codeno, period and invid with
            // its header row, which is how items and headers line up after the copy.
            var dtS2B2BDetails = new DataTable("b2bDet");
            dtS2B2BDetails.Columns.Add("codeno");
            dtS2B2BDetails.Columns.Add("period");
            dtS2B2BDetails.Columns.Add("invid");
            dtS2B2BDetails.Columns.Add("num");
            dtS2B2BDetails.Columns.Add("txval");
            dtS2B2BDetails.Columns.Add("irt");
            dtS2B2BDetails.Columns.Add("iamt");
            dtS2B2BDetails.Columns.Add("crt");
            dtS2B2BDetails.Columns.Add("camt");
            dtS2B2BDetails.Columns.Add("srt");
            dtS2B2BDetails.Columns.Add("samt");
            dtS2B2BDetails.Columns.Add("qty");
            dtS2B2BDetails.Columns.Add("csrt");
            dtS2B2BDetails.Columns.Add("csamt");
            dtS2B2BDetails.Columns.Add("type");
            dtS2B2BDetails.Columns.Add("inv_type");
            dtS2B2BDetails.Columns.Add("itemtype");
            dtS2B2BDetails.Columns.Add("supply_type");
            dtS2B2BDetails.Columns.Add("hsn_sc");

            dtS2B2BDetails.Columns.Add("eligibilitytype");
            dtS2B2BDetails.Columns.Add("igstavbl");
            dtS2B2BDetails.Columns.Add("cgstavbl");
            dtS2B2BDetails.Columns.Add("sgstavbl");
            dtS2B2BDetails.Columns.Add("igstused");
            dtS2B2BDetails.Columns.Add("cgstused");
            dtS2B2BDetails.Columns.Add("sgstused");
            dtS2B2BDetails.Columns.Add("cessavbl");
            dtS2B2BDetails.Columns.Add("cessused");
            dtS2B2BDetails.Columns.Add("ty");

            // invId and invAddId start from the IDs in the first row of the procedure's second
            // table and are incremented before each entry, so the first entry gets start + 1. If
            // that row is missing, an exception is thrown outside any try block. A rejected entry
            // still uses up a number: with a start of 100, a valid, an invalid and a valid b2b
            // invoice get 101, 102 (not written) and 103.
            long invId = Convert.ToInt64(dsExport.Tables[1].Rows[0]["invoiceId"].ToString());
            long invAddId = Convert.ToInt64(dsExport.Tables[1].Rows[0]["invoice_AmdId"].ToString());
            // errVar collects every problem found in one entry, so a single inserterror call
            // reports all failed checks together. It is cleared at the start of each entry.
            string errVar = "";
            // Any exception while rows are built for the four original sections ends the whole
            // import with the generic message, for example a null itm_det in an item or a null inv
            // list. The throw comes before the bulk copies, so none of the rows gathered so far
            // are written.
            try
            {
                #region B2B Invoice
                // Each b2b group holds one ctin and a list of invoices. Every invoice is validated
                // and written on its own, and all of them share the group's ctin.
                if (GSTR4jsonc.b2b != null)
                {
                    foreach (GSTR4Import.JSClass.B2b item in GSTR4jsonc.b2b)
                    {
                        foreach (GSTR4Import.JSClass.Inv inVal in item.inv)
                        {
                            isData = true;
                            invId = invId + 1;
                            errVar = "";
                            // The ctin check passes when either regGSTIN or regUIN matches. A null
                            // ctin gives the mandatory message, and a ctin that matches neither
                            // gives the pattern message.
                            errVar = errVar + (item.ctin != null ? regGSTIN.IsMatch(item.ctin) ? "" : regUIN.IsMatch(item.ctin) ? "" : "<br/>GSTN is Missing/pattern Invalid...!!!" : "<br/>GSTN is mandatory ...!!!");
                            // An invoice whose ctin equals the JSON gstin is rejected. This is an
                            // exact, case-sensitive string comparison, unlike the upper-cased
                            // party GSTIN check above.
                            errVar = errVar + (item.ctin == gstr_gstin ? "Supplier GSTIN can't be same as Taxpayer GSTIN" : "");
                            // The invoice number must match reginum and be at most 16 characters
                            // long (Length < 17). A null value gives the mandatory message instead
                            // of the pattern or length message.
                            errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                            errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                            // pos is optional in b2b: a null pos adds no error, and a pos that is
                            // present must match regpos.
                            errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "");
                            // The range test accepts 0 through 99999999999.99. A value above the
                            // upper bound gets the same message as a negative value.
                            errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");
                            // Any collected message rejects the whole invoice, header and items
                            // together. inserterror receives the section name "b2b", the invoice
                            // number as its key and all messages joined.
                            if (errVar != "")
                            {
                                inserterror("b2b", inVal.inum, errVar);
                            }
                            else
                            {
                                // invid in the header is the counter value just taken, and every
                                // item row below repeats it so the two tables line up.
                                DataRow entryRow = dtS2B2B.NewRow();
                                entryRow["codeno"] = codeno;
                                entryRow["period"] = looginmonth.ToString();
                                entryRow["invid"] = Convert.ToString(invId);
                                entryRow["ctin"] = item.ctin.ToString();
                                entryRow["cname"] = "";
                                entryRow["chksum"] = "";
                                entryRow["inum"] = inVal.inum.ToString();
                                entryRow["idt"] = inVal.idt.ToString();
                                entryRow["val"] = inVal.val.ToString();
                                entryRow["pos"] = getgststateCode(inVal.pos == null ? gstr_month : inVal.pos.ToString());
                                entryRow["rchrg"] = inVal.rchrg == null ? "N" : inVal.rchrg.ToString();
                                // ctin has passed validation at this point, so its first two
                                // characters are what getgststateCode receives for state_cd.
                                entryRow["state_cd"] = getgststateCode(item.ctin == null ? inVal.pos.ToString() : item.ctin.Substring(0, 2));
                                // inv_typ maps to PartyType as follows: R to "Regular", SEWP or
                                // SEWOP to "SEZ", DE to "EOU", and anything else, including null,
                                // to an empty string. ex_tp is set only for the two SEZ codes:
                                // "01" for SEWP and "02" for SEWOP.
                                entryRow["PartyType"] = inVal.inv_typ == null ? "" : inVal.inv_typ == "R" ? "Regular" : (inVal.inv_typ == "SEWP" || inVal.inv_typ == "SEWOP") ? "SEZ" : inVal.inv_typ == "DE" ? "EOU" : "";
                                entryRow["ex_tp"] = inVal.inv_typ == null ? "" : inVal.inv_typ == "SEWP" ? "01" : inVal.inv_typ == "SEWOP" ? "02" : "";

                                // nature, type and supply_type are fixed per section. Every header
                                // row built by this method gets inv_src "J".
                                entryRow["nature"] = "b2b";
                                entryRow["type"] = "purchase";
                                entryRow["supply_type"] = "in";
                                entryRow["inv_src"] = "J";

                                dtS2B2B.Rows.Add(entryRow);


                                // itms was checked to be non-null, so the loop runs. An empty list
                                // still produces a header with no item rows.
                                foreach (var itm in inVal.itms)
                                {
                                    DataRow itmRow = dtS2B2BDetails.NewRow();
                                    itmRow["codeno"] = codeno;
                                    itmRow["period"] = looginmonth.ToString();
                                    itmRow["invid"] = Convert.ToString(invId);
                                    itmRow["num"] = itm.num.ToString();
                                    itmRow["txval"] = itm.itm_det.txval.ToString();
                                    // Each rate column is filled only when its tax amount is
                                    // nonzero. IGST gets the full rt, while CGST and SGST each get
                                    // rt / 2. With rt 18, iamt 0, camt 9 and samt 9, the row holds
                                    // irt "0", crt "9" and srt "9". With rt 18 and iamt 18 only,
                                    // irt is "18" and the other two are "0".
                                    itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                    itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                    itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                    itmRow["camt"] = itm.itm_det.camt.ToString();
                                    itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                    itmRow["samt"] = itm.itm_det.samt.ToString();
                                    // qty is fixed at "1" for every item, whatever the JSON holds.
                                    itmRow["qty"] = "1";
                                    itmRow["csamt"] = itm.itm_det.csamt.ToString();
                                    itmRow["supply_type"] = "in";
                                    itmRow["type"] = "purchase";
                                    itmRow["inv_type"] = "B2";
                                    // itemtype depends only on rt: 0 gives "Nil Rated" and any
                                    // other rate gives "Taxable", whatever the amounts are.
                                    itmRow["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";

                                    dtS2B2BDetails.Rows.Add(itmRow);

                                }
                            }
                        }
                    }
                }
                #endregion

                #region B2BUR Invoice
                // b2bur entries are flat, with no ctin grouping. ctin, cname and etin stay DBNull
                // in their header rows, and pos is mandatory.
                if (GSTR4jsonc.b2bur != null)
                {

                    foreach (GSTR4Import.JSClass.B2bur inVal in GSTR4jsonc.b2bur)
                    {
                        isData = true;
                        invId = invId + 1;
                        errVar = "";
                        // Unlike b2b, a null pos is an error here, because state_cd and pos are
                        // both derived from it below.
                        errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                        errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errVar != "")
                        {
                            // Rejected b2bur entries are reported under "B2bur" with the invoice
                            // number as the key.
                            inserterror("B2bur", inVal.inum, errVar);
                        }
                        else
                        {
                            // A b2bur header goes into the same dtS2B2B table as b2b, so the cdnr
                            // cross check below can find it by inum and idt.
                            DataRow entryRow = dtS2B2B.NewRow();
                            entryRow["codeno"] = codeno;
                            entryRow["period"] = looginmonth.ToString();
                            entryRow["invid"] = Convert.ToString(invId);
                            entryRow["chksum"] = "";
                            entryRow["inum"] = inVal.inum.ToString();
                            entryRow["idt"] = inVal.idt.ToString();
                            entryRow["val"] = inVal.val.ToString();
                            // pos has been validated as present, so it is passed directly to
                            // getgststateCode without a fallback.
                            entryRow["pos"] = getgststateCode(inVal.pos.ToString());
                            // For sply_ty "INTER", the state code comes from a fixed value chosen
                            // so that it differs from pos. For any other supply type, it comes from pos.
                            entryRow["state_cd"] = getgststateCode((inVal.sply_ty == "INTER" ? (inVal.pos == "07" ? "08" : "07") : inVal.pos.ToString()));
                            // rchrg is blank here rather than "N", and PartyType is always
                            // "Regular".
                            entryRow["rchrg"] = "";
                            entryRow["PartyType"] = "Regular";



                            entryRow["nature"] = "b2bur";
                            entryRow["type"] = "Purchase";
                            entryRow["supply_type"] = "in";
                            entryRow["inv_src"] = "J";

                            dtS2B2B.Rows.Add(entryRow);


                            // Item rows follow the b2b mapping, including qty "1", the rt / 2
                            // split for CGST and SGST, and itemtype from rt alone.
                            foreach (var itm in inVal.itms)
                            {
                                DataRow itmRow = dtS2B2BDetails.NewRow();
                                itmRow["codeno"] = codeno;
                                itmRow["period"] = looginmonth.ToString();
                                itmRow["invid"] = Convert.ToString(invId);
                                itmRow["num"] = itm.num.ToString();
                                itmRow["txval"] = itm.itm_det.txval.ToString();
                                itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                itmRow["camt"] = itm.itm_det.camt.ToString();
                                itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                itmRow["samt"] = itm.itm_det.samt.ToString();
                                itmRow["qty"] = "1";
                                itmRow["csamt"] = itm.itm_det.csamt.ToString();
                                itmRow["supply_type"] = "in";
                                itmRow["type"] = "Purchase";
                                itmRow["inv_type"] = "B2";
                                itmRow["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";

                                dtS2B2BDetails.Rows.Add(itmRow);

                            }
                        }
                    }
                }
                #endregion

                #region imp_s Invoice
                // imp_s entries are flat like b2bur and carry no ctin, so ctin stays DBNull in the
                // header row; pos is mandatory.
                if (GSTR4jsonc.imp_s != null)
                {

                    foreach (GSTR4Import.JSClass.Imp inVal in GSTR4jsonc.imp_s)
                    {
                        isData = true;
                        invId = invId + 1;
                        errVar = "";
                        errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                        errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                        errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                        errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                        errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                        if (errVar != "")
                        {
                            inserterror("imp_s", inVal.inum, errVar);
                        }
                        else
                        {
                            // The imp_s header leaves rchrg and chksum unset, so they are copied
                            // as DBNull.
                            DataRow entryRow = dtS2B2B.NewRow();
                            entryRow["codeno"] = codeno;
                            entryRow["period"] = looginmonth.ToString();
                            entryRow["invid"] = Convert.ToString(invId);
                            entryRow["inum"] = inVal.inum.ToString();
                            entryRow["idt"] = inVal.idt.ToString();
                            entryRow["val"] = inVal.val.ToString();
                            entryRow["pos"] = getgststateCode(inVal.pos.ToString());
                            // state_cd is the fixed code "99" for every imp_s header; it is not
                            // derived from pos or a GSTIN.
                            entryRow["state_cd"] = "99";
                            entryRow["PartyType"] = "Regular";



                            entryRow["nature"] = "imp_s";
                            entryRow["type"] = "Purchase";
                            entryRow["supply_type"] = "in";
                            entryRow["inv_src"] = "J";

                            dtS2B2B.Rows.Add(entryRow);


                            foreach (var itm in inVal.itms)
                            {
                                DataRow itmRow = dtS2B2BDetails.NewRow();
                                itmRow["codeno"] = codeno;
                                itmRow["period"] = looginmonth.ToString();
                                itmRow["invid"] = Convert.ToString(invId);
                                // Only the IGST and cess columns are filled for imp_s items. num,
                                // crt, camt, srt, samt and qty stay DBNull.
                                itmRow["txval"] = itm.itm_det.txval.ToString();
                                itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                itmRow["csamt"] = itm.itm_det.csamt.ToString();
                                // eligibilitytype is fixed at "Input" for every imp_s item.
                                itmRow["eligibilitytype"] = "Input";
                                itmRow["ty"] = itmRow["eligibilitytype"] == "Input Service" ? "S" : "G";
                                itmRow["supply_type"] = "in";
                                itmRow["type"] = "Purchase";
                                itmRow["inv_type"] = "B2";
                                itmRow["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                dtS2B2BDetails.Rows.Add(itmRow);

                            }
                        }
                    }
                }
                #endregion

                #region CDN Invoice
                // Credit and debit notes are grouped by ctin. Each note is validated in two
                // passes: first the field checks, and then, only if all of them pass, the date
                // order and a cross check against the invoices already collected.
                if (GSTR4jsonc.cdnr != null)
                {
                    foreach (GSTR4Import.JSClass.Cdnr item in GSTR4jsonc.cdnr)
                    {
                        // Each note is checked against its group's ctin. A null nt list throws and
                        // becomes the generic message.
                        foreach (GSTR4Import.JSClass.Nt inVal in item.nt)
                        {
                            isData = true;
                            invId = invId + 1;
                            errVar = "";
                            errVar = errVar + (item.ctin != null ? regGSTIN.IsMatch(item.ctin) ? "" : regUIN.IsMatch(item.ctin) ? "" : "<br/>GSTN is Missing/pattern Invalid...!!!" : "ctin is mandatory ...!!!");
                            errVar = errVar + (item.ctin == gstr_gstin ? "<br/>Supplier GSTIN can''t be same as Taxpayer GSTIN" : "");
                            // The note number and the invoice number it refers to must each match
                            // reginum and be at most 16 characters. They are checked separately,
                            // so one note can collect both messages.
                            errVar = errVar + (inVal.nt_num != null ? reginum.IsMatch(inVal.nt_num) ? inVal.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no. is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!");
                            errVar = errVar + (inVal.nt_dt != null ? regnonEmptydate.IsMatch(inVal.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                            errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                            errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                            errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            // ntty must be exactly "C", "D" or "R". Null, lower case or any other
                            // value is rejected.
                            errVar = errVar + (inVal.ntty == "C" || inVal.ntty == "D" || inVal.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                            errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                            // First-pass rejections are reported under "cdn" keyed by the
                            // referenced invoice number, not the note number. The second pass uses
                            // the same section name and key.
                            if (errVar != "")
                            {
                                inserterror("cdn", inVal.inum, errVar);
                            }

                            else
                            {
                                // Second pass: a negative result from compairDate(nt_dt, idt)
                                // rejects the note. This runs only after every field check has
                                // passed, so both dates are non-null and match regnonEmptydate.
                                errVar = errVar + (compairDate(inVal.nt_dt, inVal.idt) < 0 ? "<br/>Note Date not less then idt" : "");
                                // Rejects a note whose referenced invoice (same inum and idt)
                                // appears in dtS2B2B only under other ctin values. A note passes
                                // when at least one match has the same ctin, or when no row
                                // matches at all. dtS2B2B already holds the accepted b2b, b2bur
                                // and imp_s rows and any earlier notes, so this check depends on
                                // cdnr being processed after those sections. The message names the
                                // ctin of the first other match.
                                if ((dtS2B2B.Select("ctin<>'" + item.ctin + "' and inum='" + inVal.inum + "' and idt='" + inVal.idt + "'").Length != 0 && dtS2B2B.Select("ctin='" + item.ctin + "' and inum='" + inVal.inum + "' and idt='" + inVal.idt + "'").Length == 0))
                                {
                                    DataRow[] dr = dtS2B2B.Select("ctin<>'" + item.ctin + "' and inum='" + inVal.inum + "' and idt='" + inVal.idt + "'");
                                    errVar = errVar + "<br/>In Note no." + inVal.nt_num + " => GSTIN number used = " + item.ctin + " but invoice against which it is used " + inVal.inum + "  dated " + inVal.idt + " having different GSTIN " + dr[0]["ctin"] + " ";

                                }
                                if (errVar != "")
                                {
                                    inserterror("cdn", inVal.inum, errVar);
                                }
                                else
                                {
                                    // In a note header, inum and idt hold the note's own number
                                    // and date, and the referenced invoice goes to DN_invNo and
                                    // DN_invDate.
                                    DataRow entryRow = dtS2B2B.NewRow();
                                    entryRow["codeno"] = codeno;
                                    entryRow["period"] = looginmonth.ToString();
                                    entryRow["invid"] = Convert.ToString(invId);
                                    entryRow["ctin"] = item.ctin == null ? "" : item.ctin.ToString();
                                    // state_cd here is the first two characters of ctin as given;
                                    // it is not passed through getgststateCode as in the b2b
                                    // section.
                                    entryRow["state_cd"] = item.ctin == null ? "" : item.ctin.Substring(0, 2);

                                    entryRow["PreGST"] = "";
                                    entryRow["inum"] = inVal.nt_num == null ? "" : inVal.nt_num.ToString();
                                    entryRow["idt"] = inVal.nt_dt == null ? "" : inVal.nt_dt.ToString();
                                    entryRow["DN_invNo"] = inVal.inum == null ? "" : inVal.inum.ToString();
                                    entryRow["DN_invDate"] = inVal.idt == null ? "" : inVal.idt.ToString();
                                    entryRow["rsn"] = "";

                                    // val is assigned as a number, and the string-typed column
                                    // stores its text form.
                                    entryRow["val"] = inVal.val;
                                    entryRow["nature"] = "cdn";
                                    // Only "C" becomes "Credit Note"; both "D" and "R" become
                                    // "Debit Note". inv_type on each item keeps the raw ntty
                                    // letter.
                                    entryRow["type"] = inVal.ntty == "C" ? "Credit Note" : "Debit Note";
                                    entryRow["supply_type"] = "in";
                                    entryRow["inv_src"] = "J";


                                    dtS2B2B.Rows.Add(entryRow);

                                    foreach (var itm in inVal.itms)
                                    {
                                        DataRow itmRow = dtS2B2BDetails.NewRow();
                                        itmRow["codeno"] = codeno;
                                        itmRow["period"] = looginmonth.ToString();
                                        itmRow["invid"] = Convert.ToString(invId);
                                        itmRow["num"] = itm.num.ToString();
                                        itmRow["txval"] = itm.itm_det.txval.ToString();
                                        itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                        itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                        itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                        itmRow["camt"] = itm.itm_det.camt.ToString();
                                        itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                        itmRow["samt"] = itm.itm_det.samt.ToString();
                                        itmRow["csamt"] = itm.itm_det.csamt.ToString();
                                        itmRow["supply_type"] = "in";
                                        itmRow["type"] = inVal.ntty == "C" ? "Credit Note" : "Debit Note";
                                        itmRow["inv_type"] = inVal.ntty;
                                        itmRow["itemtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";

                                        dtS2B2BDetails.Rows.Add(itmRow);

                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch
            {
                // Replaces any exception from the four original sections with the generic message.
                // Rows gathered so far are discarded because the copies below are never reached.
                throw new Exception("Please choose correct json file.");

            }

                // Header rows are copied before item rows. Each SqlBulkCopy opens its own
                // connection from constr with no shared transaction, so if the item copy fails,
                // the header rows stay written. These copies sit outside any try block, so their
                // exceptions reach the caller unchanged.
                if (dtS2B2B.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("invid", "invid");
                        // invid is mapped twice, to invid and to VOUCHER_Id, so both destination
                        // columns receive the same value for every row.
                        copy.ColumnMappings.Add("invid", "VOUCHER_Id");
                        copy.ColumnMappings.Add("ctin", "ctin");
                        copy.ColumnMappings.Add("cname", "cname");
                        copy.ColumnMappings.Add("etin", "etin");
                        copy.ColumnMappings.Add("chksum", "chksum");
                        copy.ColumnMappings.Add("inum", "inum");
                        copy.ColumnMappings.Add("idt", "idt");
                        copy.ColumnMappings.Add("val", "val");
                        copy.ColumnMappings.Add("pos", "pos");
                        copy.ColumnMappings.Add("rchrg", "rchrg");
                        copy.ColumnMappings.Add("state_cd", "state_cd");
                        copy.ColumnMappings.Add("nature", "nature");
                        copy.ColumnMappings.Add("type", "type");
                        copy.ColumnMappings.Add("supply_type", "supply_type");
                        copy.ColumnMappings.Add("inv_src", "inv_src");
                        copy.ColumnMappings.Add("trans", "trans");
                        copy.ColumnMappings.Add("PreGST", "PreGST");
                        copy.ColumnMappings.Add("sbnum", "sbnum");
                        copy.ColumnMappings.Add("sbdt", "sbdt");
                        copy.ColumnMappings.Add("ex_tp", "ex_tp");
                        copy.ColumnMappings.Add("PartyType", "PartyType");
                        copy.ColumnMappings.Add("DN_invNo", "DN_invNo");
                        copy.ColumnMappings.Add("DN_invDate", "DN_invDate");
                        copy.ColumnMappings.Add("portcd", "portcd");
                        copy.ColumnMappings.Add("rsn", "rsn");
                        copy.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                        // BulkCopyTimeout is in seconds, so 1000 allows just under seventeen
                        // minutes for each copy.
                        copy.BulkCopyTimeout = 1000;
                        copy.WriteToServer(dtS2B2B);
                        copy.Close();
                    }
                }
                // Item rows go to their own table and share codeno, period and invid with their
                // header row.
                if (dtS2B2BDetails.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("invid", "invid");
                        copy.ColumnMappings.Add("invid", "VOUCHER_Id");
                        copy.ColumnMappings.Add("num", "num");
                        copy.ColumnMappings.Add("txval", "txval");
                        copy.ColumnMappings.Add("irt", "irt");
                        copy.ColumnMappings.Add("iamt", "iamt");
                        copy.ColumnMappings.Add("crt", "crt");
                        copy.ColumnMappings.Add("camt", "camt");
                        copy.ColumnMappings.Add("srt", "srt");
                        copy.ColumnMappings.Add("samt", "samt");
                        copy.ColumnMappings.Add("qty", "qty");
                        copy.ColumnMappings.Add("csrt", "csrt");
                        copy.ColumnMappings.Add("csamt", "csamt");
                        copy.ColumnMappings.Add("supply_type", "supply_type");
                        copy.ColumnMappings.Add("type", "type");
                        copy.ColumnMappings.Add("inv_type", "inv_type");
                        copy.ColumnMappings.Add("itemtype", "itemtype");
                        copy.ColumnMappings.Add("hsn_sc", "hsn_sc");
                        copy.ColumnMappings.Add("eligibilitytype", "eligibilitytype");
                        copy.ColumnMappings.Add("igstavbl", "igstavbl");
                        copy.ColumnMappings.Add("cgstavbl", "cgstavbl");
                        copy.ColumnMappings.Add("sgstavbl", "sgstavbl");
                        copy.ColumnMappings.Add("igstused", "igstused");
                        copy.ColumnMappings.Add("cgstused", "cgstused");
                        copy.ColumnMappings.Add("sgstused", "sgstused");
                        copy.ColumnMappings.Add("cessavbl", "cessavbl");
                        copy.ColumnMappings.Add("cessused", "cessused");
                        copy.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                        copy.BulkCopyTimeout = 1000;
                        copy.WriteToServer(dtS2B2BDetails);
                        copy.Close();
                    }
                }
                // Amendment entries use a second pair of tables with a different column layout and
                // are numbered from invAddId instead of invId.
                var table = new DataTable("b2ba");
                var tableItem = new DataTable("b2baDet");

                // The column setup is inside this try, so a failure there also becomes the generic
                // message.
                try
                {
                    #region Amd
                    table.Columns.Add("codeno");
                    table.Columns.Add("finyear");
                    table.Columns.Add("VoucherType");
                    table.Columns.Add("period");
                    table.Columns.Add("GSTIN");
                    table.Columns.Add("StateCode");
                    table.Columns.Add("RecName");
                    table.Columns.Add("VOUCHER_Id");
                    table.Columns.Add("type");
                    table.Columns.Add("Pos_code");
                    table.Columns.Add("supplytype");
                    table.Columns.Add("InvValue");
                    table.Columns.Add("IndRevCharge");
                    table.Columns.Add("inum");
                    table.Columns.Add("idt");
                    table.Columns.Add("OrgInum");
                    table.Columns.Add("Orgidt");
                    table.Columns.Add("Nature");
                    table.Columns.Add("nt_num");
                    table.Columns.Add("nt_dt");
                    table.Columns.Add("org_nt_num");
                    table.Columns.Add("org_nt_dt");
                    table.Columns.Add("ntty");
                    table.Columns.Add("invNature");
                    table.Columns.Add("rsn");
                    table.Columns.Add("Reccat");
                    table.Columns.Add("ExportType");
                    table.Columns.Add("PortCode");
                    table.Columns.Add("BillNo");
                    table.Columns.Add("BillDate");



                    tableItem.Columns.Add("VOUCHER_Id");
                    tableItem.Columns.Add("codeno");
                    tableItem.Columns.Add("finyear");
                    tableItem.Columns.Add("period");
                    tableItem.Columns.Add("hsn_sc");
                    tableItem.Columns.Add("desc");
                    tableItem.Columns.Add("txval");
                    tableItem.Columns.Add("inum");
                    tableItem.Columns.Add("idt");
                    tableItem.Columns.Add("qty");
                    tableItem.Columns.Add("irt");
                    tableItem.Columns.Add("iamt");
                    tableItem.Columns.Add("crt");
                    tableItem.Columns.Add("camt");
                    tableItem.Columns.Add("srt");
                    tableItem.Columns.Add("samt");
                    tableItem.Columns.Add("CessRate");
                    tableItem.Columns.Add("CessAmt");
                    tableItem.Columns.Add("igstavbl");
                    tableItem.Columns.Add("cgstavbl");
                    tableItem.Columns.Add("sgstavbl");
                    tableItem.Columns.Add("cessavbl");
                    tableItem.Columns.Add("txtype");
                    tableItem.Columns.Add("supplytype");
                    tableItem.Columns.Add("type");
                    tableItem.Columns.Add("VoucherType");
                    #endregion

                    #region B2BA
                    // Each b2ba group holds one ctin and its amended invoices; every invoice is
                    // validated and written on its own.
                    if (GSTR4jsonc.b2ba != null)
                    {


                        foreach (GSTR4Import.JSClass.B2ba item in GSTR4jsonc.b2ba)
                        {
                            // A null inv list in a group throws and becomes the generic message
                            // for the whole amendment block.
                            foreach (GSTR4Import.JSClass.Inv2 inVal in item.inv)
                            {
                                isData = true;
                                invAddId = invAddId + 1;
                                errVar = "";
                                // Besides the b2b checks, an amended invoice needs its original
                                // number oinum and date oidt, which follow the same length and
                                // pattern rules. pos is mandatory here.
                                errVar = errVar + (item.ctin != null ? regGSTIN.IsMatch(item.ctin) ? "" : regUIN.IsMatch(item.ctin) ? "" : "<br/>GSTN is Missing/pattern Invalid...!!!" : "<br/>GSTN is mandatory ...!!!");
                                errVar = errVar + (item.ctin == gstr_gstin ? "Receiver GSTIN can''t be same as Taxpayer GSTIN" : "");
                                errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                                errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                                errVar = errVar + (inVal.oinum != null ? reginum.IsMatch(inVal.oinum) ? inVal.oinum.Length < 17 ? "" : "<br/>Original Invoice no. is Max 16 Charater....!!!" : "<br/>Original Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Original Invoice no. is mandatory ...!!!");
                                errVar = errVar + (inVal.oidt != null ? regnonEmptydate.IsMatch(inVal.oidt) ? "" : "<br/>Original Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Original Invoice Date is mandatory ...!!!");
                                errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");

                                errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                                errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");


                                if (errVar != "")
                                {
                                    // Rejections are reported under "b2ba", keyed by the amended
                                    // invoice number.
                                    inserterror("b2ba", inVal.inum, errVar);
                                }
                                else
                                {

                                    DataRow entryRow = table.NewRow();
                                    entryRow["codeno"] = codeno;
                                    entryRow["finyear"] = Convert.ToString(Year);
                                    entryRow["period"] = looginmonth.ToString();
                                    entryRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                    entryRow["GSTIN"] = item.ctin == null ? "" : item.ctin.ToString();
                                    // ctin is non-null after validation, so StateCode always comes
                                    // from its first two characters through getgststateCode.
                                    entryRow["StateCode"] = getgststateCode(item.ctin == null ? inVal.pos.ToString() : item.ctin.Substring(0, 2));
                                    entryRow["Pos_code"] = getgststateCode(inVal.pos.ToString());

                                    entryRow["InvValue"] = inVal.val.ToString();
                                    // IndRevCharge falls back to "N" when rchrg is null, as in
                                    // b2b.
                                    entryRow["IndRevCharge"] = inVal.rchrg == null ? "N" : inVal.rchrg.ToString();
                                    entryRow["inum"] = inVal.inum == null ? "" : inVal.inum.ToString();
                                    entryRow["idt"] = inVal.idt == null ? "" : inVal.idt.ToString();
                                    entryRow["OrgInum"] = inVal.oinum == null ? "" : inVal.oinum.ToString();
                                    entryRow["Orgidt"] = inVal.oidt == null ? "" : inVal.oidt.ToString();
                                    // Uses the same inv_typ mapping as b2b, written to Reccat and
                                    // ExportType in this layout.
                                    entryRow["Reccat"] = inVal.inv_typ == null ? "" : inVal.inv_typ == "R" ? "Regular" : (inVal.inv_typ == "SEWP" || inVal.inv_typ == "SEWOP") ? "SEZ" : inVal.inv_typ == "DE" ? "EOU" : "";
                                    entryRow["ExportType"] = inVal.inv_typ == null ? "" : inVal.inv_typ == "SEWP" ? "01" : inVal.inv_typ == "SEWOP" ? "02" : "";


                                    // Nature holds the base section name "b2b" and RecName the
                                    // amendment name "b2ba". type is "Sales_amd" while VoucherType
                                    // is "Purchase".
                                    entryRow["Nature"] = "b2b";
                                    entryRow["supplytype"] = "in";
                                    entryRow["type"] = "Sales_amd";
                                    entryRow["VoucherType"] = "Purchase";
                                    entryRow["RecName"] = "b2ba";

                                    table.Rows.Add(entryRow);


                                    // Each item row repeats invAddId as VOUCHER_Id and the amended
                                    // invoice number, which ties it to its voucher row.
                                    foreach (var itm in inVal.itms)
                                    {
                                        DataRow itmRow = tableItem.NewRow();
                                        itmRow["codeno"] = codeno;
                                        itmRow["period"] = looginmonth.ToString();
                                        itmRow["finyear"] = Convert.ToString(Year);
                                        itmRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                        itmRow["desc"] = "Other";
                                        itmRow["inum"] = inVal.inum == null ? "" : inVal.inum.ToString();
                                        itmRow["txval"] = itm.itm_det.txval.ToString();
                                        itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                        itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                        // Each availability column copies its tax amount: igstavbl
                                        // = iamt, cgstavbl = camt, sgstavbl = samt and cessavbl =
                                        // csamt.
                                        itmRow["igstavbl"] = itm.itm_det.iamt.ToString();
                                        itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                        itmRow["camt"] = itm.itm_det.camt.ToString();
                                        itmRow["cgstavbl"] = itm.itm_det.camt.ToString();
                                        itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();

                                        itmRow["samt"] = itm.itm_det.samt.ToString();
                                        itmRow["sgstavbl"] = itm.itm_det.samt.ToString();
                                        // CessRate takes rt, the same rate used for IGST, whenever
                                        // csamt is nonzero, and "0" otherwise. txtype is fixed at
                                        // "Taxable" for b2ba items.
                                        itmRow["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                        itmRow["CessAmt"] = itm.itm_det.csamt.ToString();
                                        itmRow["cessavbl"] = itm.itm_det.csamt.ToString();
                                        itmRow["txtype"] = "Taxable";

                                        itmRow["supplytype"] = "in";
                                        itmRow["type"] = "Sales_amd";
                                        itmRow["VoucherType"] = "Purchase";

                                        tableItem.Rows.Add(itmRow);
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region B2BUR
                    // Amended unregistered entries are checked only for pos and itms. idt and oidt
                    // are copied without validation, and no invoice number is read from the JSON;
                    // one is built from the counter instead.
                    if (GSTR4jsonc.b2bura != null)
                    {
                        foreach (GSTR4Import.JSClass.B2bura inVal in GSTR4jsonc.b2bura)
                        {

                            isData = true;
                            invAddId = invAddId + 1;
                            errVar = "";
                            errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                            errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                            if (errVar != "")
                            {
                                // Rejections are reported under "b2csa" with pos as the key.
                                inserterror("b2csa", inVal.pos, errVar);
                            }
                            else
                            {

                                DataRow entryRow = table.NewRow();
                                entryRow["codeno"] = codeno;
                                entryRow["finyear"] = Convert.ToString(Year);
                                entryRow["period"] = looginmonth.ToString();
                                entryRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                entryRow["RecName"] = "Small Customer Bulk Entry";
                                // For sply_ty "INTER", a pos of "07" gives "08" and a pos of "29"
                                // gives "07". For any other sply_ty, pos "29" is used as is.
                                entryRow["StateCode"] = getgststateCode((inVal.sply_ty == "INTER" ? (inVal.pos == "07" ? "08" : "07") : inVal.pos.ToString()));
                                entryRow["Pos_code"] = getgststateCode(inVal.pos.ToString());
                                // The generated number uses this entry's invAddId and the period
                                // code, so each b2bura row gets its own number.
                                entryRow["inum"] = "b2csA-" + invAddId.ToString() + "/" + period.ToString();
                                entryRow["idt"] = inVal.idt;
                                // OrgInum is built from the same counter: invAddId 51 with period
                                // "22" gives inum "b2csA-51/22" and OrgInum "b2bura-51".
                                entryRow["OrgInum"] = "b2bura-" + invAddId.ToString();
                                entryRow["Orgidt"] = inVal.oidt;

                                entryRow["Reccat"] = "Regular";
                                entryRow["Nature"] = "b2bur";
                                entryRow["supplytype"] = "in";
                                entryRow["type"] = "Sales_amd";
                                entryRow["VoucherType"] = "Purchase";
                                entryRow["RecName"] = "b2bura";
                                // Each item row repeats the generated inum and VOUCHER_Id, so
                                // items and their voucher carry the same number.
                                foreach (var itm in inVal.itms)
                                {
                                    DataRow itmRow = tableItem.NewRow();
                                    itmRow["codeno"] = codeno;
                                    itmRow["period"] = looginmonth.ToString();
                                    itmRow["finyear"] = Convert.ToString(Year);
                                    itmRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                    itmRow["inum"] = "b2csA-" + invAddId.ToString() + "/" + period.ToString();
                                    itmRow["desc"] = "Other";


                                    itmRow["txval"] = itm.itm_det.txval.ToString();
                                    // InvValue holds the sum over all items of txval + iamt +
                                    // camt + samt. For example, a single item of 100 + 0 + 9 + 9
                                    // gives 118.
                                    entryRow["InvValue"] = inVal.itms.Sum(i => i.itm_det.txval + i.itm_det.iamt + i.itm_det.camt + i.itm_det.samt);
                                    itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                    itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                    itmRow["igstavbl"] = itm.itm_det.iamt.ToString();
                                    itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                    itmRow["camt"] = itm.itm_det.camt.ToString();
                                    itmRow["cgstavbl"] = itm.itm_det.camt.ToString();
                                    itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();

                                    itmRow["samt"] = itm.itm_det.samt.ToString();
                                    itmRow["sgstavbl"] = itm.itm_det.samt.ToString();
                                    itmRow["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                    itmRow["CessAmt"] = itm.itm_det.csamt.ToString();
                                    itmRow["cessavbl"] = itm.itm_det.csamt.ToString();
                                    itmRow["txtype"] = "Taxable";

                                    itmRow["supplytype"] = "in";
                                    itmRow["type"] = "Sales_amd";
                                    itmRow["VoucherType"] = "Purchase";
                                    tableItem.Rows.Add(itmRow);

                                }
                                // The header is added after the item loop, so InvValue already
                                // holds the total of all items.
                                table.Rows.Add(entryRow);


                            }
                        }
                    }
                    #endregion

                    #region imp_s
                    // Amended imp_s entries are flat like the originals. Validation covers pos,
                    // inum, idt, val and itms, while oinum and oidt are copied without checks.
                    if (GSTR4jsonc.imp_sa != null)
                    {

                        foreach (GSTR4Import.JSClass.ImpSa inVal in GSTR4jsonc.imp_sa)
                        {
                            isData = true;
                            invAddId = invAddId + 1;
                            errVar = "";
                            errVar = errVar + (inVal.pos != null ? regpos.IsMatch(inVal.pos) ? "" : "<br/>pos is Missing/pattern Invalid...!!!" : "<br/>pos is mandatory ...!!!");
                            errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                            errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                            errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                            if (errVar != "")
                            {
                                // Rejections are reported under "imp_s", the same section name the
                                // original imp_s entries use, keyed by the invoice number.
                                inserterror("imp_s", inVal.inum, errVar);
                            }
                            else
                            {
                                DataRow entryRow = table.NewRow();
                                entryRow["codeno"] = codeno;
                                entryRow["period"] = looginmonth.ToString();
                                entryRow["finyear"] = Convert.ToString(Year);
                                entryRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                entryRow["inum"] = inVal.inum.ToString();
                                entryRow["idt"] = inVal.idt.ToString();
                                entryRow["OrgInum"] = inVal.oinum == null ? "" : inVal.oinum.ToString();
                                entryRow["Orgidt"] = inVal.oidt == null ? "" : inVal.oidt.ToString();
                                entryRow["InvValue"] = inVal.val.ToString();
                                entryRow["Pos_code"] = getgststateCode(inVal.pos.ToString());
                                // StateCode is the fixed "99", as for original imp_s headers.
                                entryRow["StateCode"] = "99";
                                entryRow["Nature"] = "imp_s";
                                entryRow["supplytype"] = "in";
                                entryRow["type"] = "Sales_amd";
                                entryRow["VoucherType"] = "Purchase";
                                entryRow["RecName"] = "impsa";
                                table.Rows.Add(entryRow);


                                foreach (var itm in inVal.itms)
                                {
                                    DataRow itmRow = tableItem.NewRow();
                                    itmRow["codeno"] = codeno;
                                    itmRow["period"] = looginmonth.ToString();
                                    itmRow["finyear"] = Convert.ToString(Year);
                                    itmRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                    itmRow["inum"] = inVal.inum.ToString();
                                    itmRow["txval"] = itm.itm_det.txval.ToString();
                                    // As with original imp_s items, only the IGST and cess columns
                                    // are filled; desc and the availability columns stay DBNull.
                                    itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                    itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                    itmRow["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                    itmRow["CessAmt"] = itm.itm_det.csamt.ToString();

                                    itmRow["supplytype"] = "in";
                                    itmRow["type"] = "Sales_amd";
                                    itmRow["VoucherType"] = "Purchase";
                                    // txtype here depends on rt, so rt 0 gives "Nil Rated", unlike
                                    // the fixed "Taxable" in the b2ba and cdnra items.
                                    itmRow["txtype"] = itm.itm_det.rt == 0 ? "Nil Rated" : "Taxable";
                                    tableItem.Rows.Add(itmRow);

                                }
                            }
                        }
                    }
                    #endregion

                    #region CDNRA
                    // Amended notes carry the original note number and date, ont_num and ont_dt,
                    // in addition to the fields checked for cdnr. The same two-pass validation
                    // applies, but the second pass only checks the date order and has no cross
                    // check against collected invoices.
                    if (GSTR4jsonc.cdnra != null)
                    {
                        foreach (GSTR4Import.JSClass.Cdnra item in GSTR4jsonc.cdnra)
                        {
                            foreach (GSTR4Import.JSClass.Nt2 inVal in item.nt)
                            {
                                isData = true;
                                invAddId = invAddId + 1;
                                errVar = "";
                                errVar = errVar + (item.ctin != null ? regGSTIN.IsMatch(item.ctin) ? "" : regUIN.IsMatch(item.ctin) ? "" : "<br/>GSTN is Missing/pattern Invalid...!!!" : "ctin is mandatory ...!!!");
                                errVar = errVar + (item.ctin == gstr_gstin ? "Receiver GSTIN can''t be same as Taxpayer GSTIN" : "");
                                // The original note number follows the same pattern and
                                // 16-character limit as every other number in this method.
                                errVar = errVar + (inVal.ont_num != null ? reginum.IsMatch(inVal.ont_num) ? inVal.ont_num.Length < 17 ? "" : "<br/>Original Note no. is Max 16 Charater....!!!" : "<br/>Original Note no. is Missing/pattern Invalid...!!!" : "<br/>Original Note no. is mandatory ...!!!");
                                errVar = errVar + (inVal.ont_dt != null ? regnonEmptydate.IsMatch(inVal.ont_dt) ? "" : "<br/>Original Note Date is Missing/pattern Invalid...!!!" : "<br/>Original Note Date is mandatory ...!!!");

                                errVar = errVar + (inVal.nt_num != null ? reginum.IsMatch(inVal.nt_num) ? inVal.nt_num.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!" : "<br/>Note no.is Missing/pattern Invalid...!!!" : "<br/>Note no.is mandatory ...!!!");
                                errVar = errVar + (inVal.nt_dt != null ? regnonEmptydate.IsMatch(inVal.nt_dt) ? "" : "<br/>Note Date is Missing/pattern Invalid...!!!" : "<br/>Note Date is mandatory ...!!!");
                                errVar = errVar + (inVal.inum != null ? reginum.IsMatch(inVal.inum) ? inVal.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!" : "<br/>Invoice no. is Missing/pattern Invalid...!!!" : "<br/>Invoice no. is mandatory ...!!!");
                                errVar = errVar + (inVal.idt != null ? regnonEmptydate.IsMatch(inVal.idt) ? "" : "<br/>Invoice Date is Missing/pattern Invalid...!!!" : "<br/>Invoice Date is mandatory ...!!!");
                                errVar = errVar + (inVal.val >= 0 && inVal.val <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                                errVar = errVar + (inVal.ntty == "C" || inVal.ntty == "D" || inVal.ntty == "R" ? "" : "<br/>Note Type must be one of them (C,D,R)!!!");
                                errVar = errVar + (inVal.itms == null ? "<br/>itms is mandatory ...!!!" : "");

                                if (errVar != "")
                                {
                                    inserterror("cdnra", inVal.inum, errVar);
                                }
                                else
                                {
                                    // Reached only after every field check has passed. A negative
                                    // compairDate(nt_dt, idt) result rejects the note under
                                    // "cdnra".
                                    errVar = errVar + (compairDate(inVal.nt_dt, inVal.idt) < 0 ? "<br/>Note Date not less then Invoice Date" : "");


                                    if (errVar != "")
                                    {
                                        inserterror("cdnra", inVal.inum, errVar);
                                    }
                                    else
                                    {

                                        DataRow entryRow = table.NewRow();
                                        entryRow["codeno"] = codeno;
                                        entryRow["finyear"] = Convert.ToString(Year);
                                        entryRow["period"] = looginmonth.ToString();
                                        entryRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                        entryRow["GSTIN"] = item.ctin == null ? "" : item.ctin.ToString();
                                        // StateCode is the first two characters of ctin as given,
                                        // not passed through getgststateCode.
                                        entryRow["StateCode"] = item.ctin == null ? "" : item.ctin.Substring(0, 2);
                                        entryRow["InvValue"] = inVal.val.ToString();
                                        entryRow["IndRevCharge"] = inVal.rchrg == null ? "N" : inVal.rchrg.ToString();
                                        entryRow["rsn"] = "";
                                        // OrgInum and Orgidt hold the referenced invoice, nt_num
                                        // and nt_dt the amended note, and org_nt_num and org_nt_dt
                                        // the original note.
                                        entryRow["OrgInum"] = inVal.inum == null ? "" : inVal.inum.ToString();
                                        entryRow["Orgidt"] = inVal.idt == null ? "" : inVal.idt.ToString();
                                        entryRow["nt_num"] = inVal.nt_num == null ? "" : inVal.nt_num.ToString();
                                        entryRow["nt_dt"] = inVal.nt_dt == null ? "" : inVal.nt_dt.ToString();
                                        entryRow["org_nt_num"] = inVal.ont_num == null ? "" : inVal.ont_num.ToString();
                                        entryRow["org_nt_dt"] = inVal.ont_dt == null ? "" : inVal.ont_dt.ToString();
                                        entryRow["ntty"] = inVal.ntty == null ? "" : inVal.ntty.ToString();


                                        entryRow["Nature"] = "cdn";
                                        entryRow["supplytype"] = "in";
                                        entryRow["type"] = "Credit_amd";
                                        // Only ntty "C" gives "Credit Note"; "D" and "R" both give
                                        // "Debit Note".
                                        entryRow["VoucherType"] = inVal.ntty == "C" ? "Credit Note" : "Debit Note";
                                        entryRow["RecName"] = "cdnra";
                                        table.Rows.Add(entryRow);


                                        foreach (var itm in inVal.itms)
                                        {
                                            DataRow itmRow = tableItem.NewRow();
                                            itmRow["codeno"] = codeno;
                                            itmRow["period"] = looginmonth.ToString();
                                            itmRow["finyear"] = Convert.ToString(Year);
                                            itmRow["VOUCHER_Id"] = Convert.ToString(invAddId);
                                            itmRow["desc"] = "Other";
                                            // The item's inum holds the note number, not the
                                            // referenced invoice number.
                                            itmRow["inum"] = inVal.nt_num == null ? "" : inVal.nt_num.ToString();
                                            itmRow["txval"] = itm.itm_det.txval.ToString();
                                            itmRow["irt"] = itm.itm_det.iamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                            itmRow["iamt"] = itm.itm_det.iamt.ToString();
                                            itmRow["igstavbl"] = itm.itm_det.iamt.ToString();
                                            itmRow["crt"] = itm.itm_det.camt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();
                                            itmRow["camt"] = itm.itm_det.camt.ToString();
                                            itmRow["cgstavbl"] = itm.itm_det.camt.ToString();
                                            itmRow["srt"] = itm.itm_det.samt == 0 ? "0" : (itm.itm_det.rt / 2).ToString();

                                            itmRow["samt"] = itm.itm_det.samt.ToString();
                                            itmRow["sgstavbl"] = itm.itm_det.samt.ToString();
                                            itmRow["CessRate"] = itm.itm_det.csamt == 0 ? "0" : itm.itm_det.rt.ToString();
                                            itmRow["CessAmt"] = itm.itm_det.csamt.ToString();
                                            itmRow["cessavbl"] = itm.itm_det.csamt.ToString();
                                            itmRow["txtype"] = "Taxable";

                                            itmRow["supplytype"] = "in";
                                            itmRow["type"] = "credit_amd";
                                            itmRow["VoucherType"] = inVal.ntty == "C" ? "Credit Note" : "Debit Note";

                                            tableItem.Rows.Add(itmRow);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                }
                catch
                {
                    // Any exception in the amendment block, including the table setup, is replaced
                    // with the generic message. Rows from the original sections were already
                    // copied and stay in the database.
                    throw new Exception("Please choose correct json file.");

                }



                // The destination carries a database name, compudata.dbo.tbl_GST_XLVoucher, so it
                // is written there whichever database constr selects. Every column of table is
                // mapped to the same name.
                if (table.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("finyear", "finyear");
                        copy.ColumnMappings.Add("VoucherType", "VoucherType");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("GSTIN", "GSTIN");
                        copy.ColumnMappings.Add("StateCode", "StateCode");
                        copy.ColumnMappings.Add("RecName", "RecName");
                        copy.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                        copy.ColumnMappings.Add("type", "type");
                        copy.ColumnMappings.Add("Pos_code", "Pos_code");
                        copy.ColumnMappings.Add("supplytype", "supplytype");
                        copy.ColumnMappings.Add("InvValue", "InvValue");
                        copy.ColumnMappings.Add("IndRevCharge", "IndRevCharge");
                        copy.ColumnMappings.Add("inum", "inum");
                        copy.ColumnMappings.Add("idt", "idt");
                        copy.ColumnMappings.Add("OrgInum", "OrgInum");
                        copy.ColumnMappings.Add("Orgidt", "Orgidt");
                        copy.ColumnMappings.Add("Nature", "Nature");
                        copy.ColumnMappings.Add("nt_num", "nt_num");
                        copy.ColumnMappings.Add("nt_dt", "nt_dt");
                        copy.ColumnMappings.Add("org_nt_num", "org_nt_num");
                        copy.ColumnMappings.Add("org_nt_dt", "org_nt_dt");
                        copy.ColumnMappings.Add("ntty", "ntty");
                        copy.ColumnMappings.Add("invNature", "invNature");
                        copy.ColumnMappings.Add("rsn", "rsn");
                        copy.ColumnMappings.Add("Reccat", "Reccat");
                        copy.ColumnMappings.Add("ExportType", "ExportType");
                        copy.ColumnMappings.Add("PortCode", "PortCode");
                        copy.ColumnMappings.Add("BillNo", "BillNo");
                        copy.ColumnMappings.Add("BillDate", "BillDate");
                        copy.DestinationTableName = "compudata.dbo.tbl_GST_XLVoucher";
                        copy.BulkCopyTimeout = 1000;

                        copy.WriteToServer(table);
                        copy.Close();
                    }
                }
                // Item rows are copied after their voucher rows and share VOUCHER_Id, codeno,
                // finyear and period with them.
                if (tableItem.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("VOUCHER_Id", "VOUCHER_Id");
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("finyear", "finyear");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("hsn_sc", "hsn_sc");
                        copy.ColumnMappings.Add("desc", "desc");
                        copy.ColumnMappings.Add("txval", "txval");
                        copy.ColumnMappings.Add("inum", "inum");
                        copy.ColumnMappings.Add("idt", "idt");
                        copy.ColumnMappings.Add("qty", "qty");
                        copy.ColumnMappings.Add("irt", "irt");
                        copy.ColumnMappings.Add("iamt", "iamt");
                        copy.ColumnMappings.Add("crt", "crt");
                        copy.ColumnMappings.Add("camt", "camt");
                        copy.ColumnMappings.Add("srt", "srt");
                        copy.ColumnMappings.Add("samt", "samt");
                        copy.ColumnMappings.Add("CessRate", "CessRate");
                        copy.ColumnMappings.Add("CessAmt", "CessAmt");
                        copy.ColumnMappings.Add("igstavbl", "igstavbl");
                        copy.ColumnMappings.Add("cgstavbl", "cgstavbl");
                        copy.ColumnMappings.Add("sgstavbl", "sgstavbl");
                        copy.ColumnMappings.Add("cessavbl", "cessavbl");
                        copy.ColumnMappings.Add("txtype", "txtype");
                        copy.ColumnMappings.Add("supplytype", "supplytype");
                        copy.ColumnMappings.Add("type", "type");
                        copy.ColumnMappings.Add("VoucherType", "VoucherType");
                        copy.DestinationTableName = "compudata.dbo.tbl_GST_XLInvoice";
                        copy.BulkCopyTimeout = 1000;
                        copy.WriteToServer(tableItem);
                        copy.Close();

                    }
                }
            // Unlike the earlier sections, the txos and txosa bulk copies are inside this try, so
            // a copy failure also becomes the generic message. txos rows may already be written
            // when txosa then fails.
            try
            {
                #region Tax on Outword
                // One row per txos item: trnovr goes to val and rt to IGST_Rate, alongside the
                // CGST and SGST amounts.
                var table_BeneficialCase = new DataTable("txos");
                table_BeneficialCase.Columns.Add("codeno");
                table_BeneficialCase.Columns.Add("period");
                table_BeneficialCase.Columns.Add("finyear");
                table_BeneficialCase.Columns.Add("supplytype");
                table_BeneficialCase.Columns.Add("IGST_Rate");
                table_BeneficialCase.Columns.Add("val");
                table_BeneficialCase.Columns.Add("CGST_Amt");
                table_BeneficialCase.Columns.Add("SGST_Amt");
                table_BeneficialCase.Columns.Add("invid");
                table_BeneficialCase.Columns.Add("type");

                // txos is a single object rather than a list, and both it and its itms must be
                // non-null before any row is built.
                if (GSTR4jsonc.txos != null && GSTR4jsonc.txos.itms != null)
                {

                    foreach (GSTR4Import.JSClass.Itm9 beCase in GSTR4jsonc.txos.itms)
                    {
                        isData = true;
                        // invId continues from where the original sections stopped, rejected
                        // entries included. If the last cdnr note took 120, the first txos item
                        // gets invid 121.
                        invId = invId + 1;
                        errVar = "";
                        errVar = errVar + (beCase.trnovr >= 0 && beCase.trnovr <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");

                        if (errVar != "")
                        {
                            // With no invoice number available, the turnover value's text serves
                            // as the inserterror key.
                            inserterror("txos", beCase.trnovr.ToString(), errVar);
                        }
                        else
                        {
                            DataRow entryRow = table_BeneficialCase.NewRow();
                            entryRow["codeno"] = codeno;
                            // period here is the raw period code, the same value the other
                            // sections store through looginmonth.
                            entryRow["period"] = period.ToString();
                            entryRow["finyear"] = Year.ToString();
                            entryRow["supplytype"] = "out";
                            entryRow["val"] = beCase.trnovr;
                            entryRow["IGST_Rate"] = beCase.rt;
                            entryRow["CGST_Amt"] = beCase.camt;
                            entryRow["SGST_Amt"] = beCase.samt;
                            entryRow["invid"] = invId;
                            entryRow["type"] = "GSTR4Sale";
                            table_BeneficialCase.Rows.Add(entryRow);
                        }
                    }
                }

                // txos and txosa both write to compudata.dbo.tbl_GST_XL_Detail, where type
                // "GSTR4Sale" or "GSTR4Sale_amd" tells them apart.
                if (table_BeneficialCase.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("finyear", "finyear");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("supplytype", "supplytype");
                        copy.ColumnMappings.Add("val", "val");
                        copy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        copy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        copy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        copy.ColumnMappings.Add("invid", "invid");
                        copy.ColumnMappings.Add("type", "type");
                        copy.DestinationTableName = "compudata.dbo.tbl_GST_XL_Detail";
                        copy.BulkCopyTimeout = 1000;
                        copy.WriteToServer(table_BeneficialCase);
                        copy.Close();
                    }
                }

                // The txosa table adds eligibilitytype and ItemType, which hold the two parts
                // split from omon below.
                var table_BeneficialCase_Item = new DataTable("txosa");
                table_BeneficialCase_Item.Columns.Add("codeno");
                table_BeneficialCase_Item.Columns.Add("period");
                table_BeneficialCase_Item.Columns.Add("finyear");
                table_BeneficialCase_Item.Columns.Add("supplytype");
                table_BeneficialCase_Item.Columns.Add("IGST_Rate");
                table_BeneficialCase_Item.Columns.Add("val");
                table_BeneficialCase_Item.Columns.Add("CGST_Amt");
                table_BeneficialCase_Item.Columns.Add("SGST_Amt");
                table_BeneficialCase_Item.Columns.Add("invid");
                table_BeneficialCase_Item.Columns.Add("type");
                table_BeneficialCase_Item.Columns.Add("eligibilitytype");
                table_BeneficialCase_Item.Columns.Add("ItemType");


                if (GSTR4jsonc.txosa != null)
                {
                    // Each txosa group has one omon shared by its items. A null itms list in a
                    // group throws and becomes the generic message.
                    foreach (GSTR4Import.JSClass.Txosa itms in GSTR4jsonc.txosa)
                    {
                        foreach (GSTR4Import.JSClass.Itm10 beCase in itms.itms)
                        {
                            isData = true;
                            invId = invId + 1;
                            errVar = "";
                            errVar = errVar + (beCase.trnovr >= 0 && beCase.trnovr <= 99999999999.99 ? "" : "<br/>Value Cannot be negative...!!!");
                            // omon must be present and non-empty. Its format is not checked here,
                            // so a non-numeric value passes validation and then throws at the
                            // conversion below, ending the import with the generic message.
                            errVar = errVar + (itms.omon != null ? (itms.omon != "" ? "" : "<br/>omon is mandatory ...!!!") : "<br/>omon is mandatory ...!!!");

                            if (errVar != "")
                            {
                                inserterror("txos", beCase.trnovr.ToString(), errVar);
                            }
                            else
                            {
                                // The row takes the next invId, continuing after the txos items.
                                DataRow entryRow = table_BeneficialCase_Item.NewRow();
                                entryRow["codeno"] = codeno;
                                entryRow["period"] = period.ToString();
                                entryRow["finyear"] = Year.ToString();
                                entryRow["supplytype"] = "out";
                                entryRow["val"] = beCase.trnovr;
                                entryRow["IGST_Rate"] = beCase.rt;
                                entryRow["CGST_Amt"] = beCase.camt;
                                entryRow["SGST_Amt"] = beCase.samt;
                                entryRow["invid"] = invId;
                                entryRow["type"] = "GSTR4Sale_amd";
                                // omon is split after a round trip through int: "062017" becomes
                                // 62017 and then "62017", giving eligibilitytype "6" and ItemType
                                // "2017". The round trip drops leading zeros, so the first part
                                // has no fixed width, and fewer than four digits makes Substring
                                // throw.
                                string ddedd = Convert.ToInt32(itms.omon).ToString();
                                entryRow["eligibilitytype"] = ddedd.Substring(0, ddedd.Length - 4);
                                entryRow["ItemType"] = ddedd.Substring(ddedd.Length - 4, 4);
                                table_BeneficialCase_Item.Rows.Add(entryRow);
                            }
                        }
                    }
                }


                if (table_BeneficialCase_Item.Rows.Count > 0)
                {
                    using (SqlBulkCopy copy = new SqlBulkCopy(constr))
                    {
                        copy.ColumnMappings.Add("codeno", "codeno");
                        copy.ColumnMappings.Add("finyear", "finyear");
                        copy.ColumnMappings.Add("period", "period");
                        copy.ColumnMappings.Add("supplytype", "supplytype");
                        copy.ColumnMappings.Add("val", "val");
                        copy.ColumnMappings.Add("IGST_Rate", "IGST_Rate");
                        copy.ColumnMappings.Add("CGST_Amt", "CGST_Amt");
                        copy.ColumnMappings.Add("SGST_Amt", "SGST_Amt");
                        copy.ColumnMappings.Add("invid", "invid");
                        copy.ColumnMappings.Add("type", "type");
                        copy.ColumnMappings.Add("eligibilitytype", "eligibilitytype");
                        copy.ColumnMappings.Add("ItemType", "ItemType");
                        copy.DestinationTableName = "compudata.dbo.tbl_GST_XL_Detail";
                        copy.BulkCopyTimeout = 1000;
                        copy.WriteToServer(table_BeneficialCase_Item);
                        copy.Close();
                    }
                }
                #endregion
            }
            catch
            {
                throw new Exception("Please choose correct json file.");

            }

            // Reached only when no earlier step threw. isData stays false only when every section
            // was absent or empty, and by then the stored procedure has already run.
            if (isData == false)
            {
                throw new Exception("Please choose correct json file.");
            }
        }
    }
}
