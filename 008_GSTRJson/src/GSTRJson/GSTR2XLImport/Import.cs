/*
 * Turns a GSTR-2 purchase JSON into invoice and note rows staged for an annual period in SQL
 * Server. AnnualProcess first deserializes ContantJson into RootObject and checks the GSTIN. It
 * then calls usp_gst_Gstr1json, which clears earlier temp data and returns the next invoice ids.
 * Each vch and note entry is validated, and entries sharing ctin, number and cname are grouped
 * into one header row in _dtInvList, with one item row each in _dtInvDet; rejected entries go to
 * the error log instead. The item rows are then passed to setPropionatevalues_new,
 * bulkinsert_tables copies both tables, and only after that does createmismatchcall run
 * usp_gst_XL_AnnualMismatch for purchases and credit notes. The shared fields dicParam, strParm,
 * lpi and dcngst are rebuilt for every stored procedure call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Web;
using EvraNia.CommFunctions;
using GSTRJson.GSTR2XLImport.JSClass;
using System.Threading;
namespace GSTRJson.GSTR2XLImport
{
    /// <summary>
    /// Relies on Import_comman for the party, year and connection fields (codeno, Year, GSTIN,
    /// DBID, constr, CallFromTallyAddon) and for the validation, state lookup, unit lookup and
    /// error-logging helpers used below.
    /// </summary>
    public class Import:Import_comman
    {
        /// <summary>
        /// Throws before any database call when the JSON GSTIN is missing or does not match the
        /// party, so nothing is cleared or staged then. An entry that fails validation does not
        /// stop the run: it is logged and skipped, and the rest are staged.
        /// </summary>
        public void AnnualProcess()
        {
            string invType = string.Empty;
            DataSet ds = new DataSet();
            DataSet dsval = new DataSet();
            _gstStartDate = new DateTime(2017, 7, 1);
            Dictionary<string, string> dr     = new Dictionary<string, string>();
            Dictionary<string, string> drCrDr = new Dictionary<string, string>();
            // A malformed body makes DeserializeObject throw here, before any database work.
            GSTRJson.GSTR2XLImport.JSClass.RootObject asp = JsonConvert.DeserializeObject<GSTRJson.GSTR2XLImport.JSClass.RootObject>(ContantJson);

            var jGstin = asp.gstin == null ? "" : asp.gstin.ToString();
            // fp is read as month then year, and a five-character value gets a leading zero, so
            // "32018" becomes "032018". A null fp gives an empty string, and the Substring calls
            // below then throw.
            string fprd     = asp.fp == null ? "" : asp.fp.Length == 5 ? "0" + asp.fp.ToString() : asp.fp.ToString();
            
                     
           
            if (jGstin == "") { throw (new Exception("GSTIN in Json GSTR-2 required....!!!")); }
            // For "032018" this takes four characters from index 2, giving 2018.
            var intRetPeriod = Convert.ToInt32(fprd.Substring(2, 4));

            // The first two characters are the month, "03" in the example. It survives only
            // through msgPeriod on the Tally add-on path, because strTaxPeriod is set to "13" just
            // below.
            string strTaxPeriod = fprd.Substring(0, 2);
            
                // msgPeriod feeds the annPeriod column, getendstartdate and the mismatch calls.
                // For a Tally add-on call it becomes the month from fp; otherwise it stays "13".
                // Every staged row still gets period "13" through strTaxPeriod.
                string msgPeriod = "13";//Annual Process
                if (CallFromTallyAddon == "Y") { msgPeriod = strTaxPeriod; }
                strTaxPeriod = "13";

                  period = "12";
            // The state code part of the GSTIN, passed to createmismatchcall as @gstStateCode.
            var inwardType = jGstin.Substring(0, 2);
            // This comparison ignores case. jGstin keeps its JSON case, though, and is later
            // compared with each ctin exactly.
            if (jGstin.ToUpper() != GSTIN.ToUpper()) { throw (new Exception("GSTIN in Json GSTR-2 (" + jGstin.ToString() + ") not match with current party GSTIN (" + GSTIN.ToString() + ")")); }

                #region Step 1 Create temp Tables

                log("", "gstr2 Delete Temp data");
                // Clears earlier temp data for this party, year, branch and period before anything
                // is staged. The same call returns the dataset whose second table seeds the
                // invoice ids read further down.
                dicParam = new Dictionary<string, string>();
                dicParam.Add("@Qrtyp", "Deletetempdatanew");
                dicParam.Add("@codeno", codeno.ToString());
                // The Tally add-on path clears by msgPeriod, the month from fp. Any other call
                // clears by the shared period field, set to "12" above.
                if (CallFromTallyAddon == "Y") { dicParam.Add("@period", msgPeriod.ToString()); }
                else { dicParam.Add("@period", period.ToString());}
                
                dicParam.Add("@finyear", Year.ToString());
                dicParam.Add("@callfor", "R2_annu");
                dicParam.Add("@supplytype", "in");
                dicParam.Add("@BranchId", baranchId.ToString());
                dicParam.Add("@CallFromTallyAddon", CallFromTallyAddon.ToString());

                // Keys are joined with "~" into strParm while values fill mparameters in the same
                // pass, so the i-th name pairs with the i-th value. A new parameter only needs one
                // more dicParam.Add.
                strParm = "";
                string[] mparameters = new string[dicParam.Count];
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
                    mparameters[lpi] = kvp.Value;
                    lpi++;
                }

                dcngst = new dataConnSQL(DBID, Convert.ToInt32(Year));
                ds = dcngst.FillDataset("usp_gst_Gstr1json", strParm, mparameters);
            log("", "gstr2 Creating Temp tables");
            // Header table, one row per distinct ctin~number~cname key. Column names must equal
            // those of dbo.tbl_gst_ListOfInvoice, because bulkinsert_tables maps each column to a
            // destination column of the same name.
            DataTable _dtInvList = new DataTable("b2b");
                _dtInvList.Columns.Add("codeno");
                _dtInvList.Columns.Add("period");
                _dtInvList.Columns.Add("annPeriod");
                _dtInvList.Columns.Add("BranchId");
                _dtInvList.Columns.Add("invid", typeof(int));
                _dtInvList.Columns.Add("ctin");
                _dtInvList.Columns.Add("cname");
                _dtInvList.Columns.Add("etin");
                _dtInvList.Columns.Add("inum");
                _dtInvList.Columns.Add("idt");
                _dtInvList.Columns.Add("val");
                _dtInvList.Columns.Add("pos");
                _dtInvList.Columns.Add("rchrg");
                _dtInvList.Columns.Add("state_cd");
                _dtInvList.Columns.Add("chksum");
                _dtInvList.Columns.Add("nature");
                _dtInvList.Columns.Add("type");
                _dtInvList.Columns.Add("supply_type");
                _dtInvList.Columns.Add("inv_src");
                _dtInvList.Columns.Add("trans");
                _dtInvList.Columns.Add("PreGST");
                _dtInvList.Columns.Add("sbnum");
                _dtInvList.Columns.Add("sbdt");
                _dtInvList.Columns.Add("ex_tp");
                _dtInvList.Columns.Add("PartyType");
                _dtInvList.Columns.Add("DN_invNo");
                _dtInvList.Columns.Add("DN_invDate");
                _dtInvList.Columns.Add("portcd");
                _dtInvList.Columns.Add("rsn");
                _dtInvList.Columns.Add("VOUCHER_Id", typeof(int));

                // Item table, one row per accepted entry. Each row points at its header through
                // invid and VOUCHER_Id, which are always given the same value.
                DataTable _dtInvDet = new DataTable("b2bDet");
                _dtInvDet.Columns.Add("codeno");
                _dtInvDet.Columns.Add("period");
                _dtInvDet.Columns.Add("annPeriod");
                _dtInvDet.Columns.Add("BranchId");
                _dtInvDet.Columns.Add("invid", typeof(int));
                _dtInvDet.Columns.Add("num");
                _dtInvDet.Columns.Add("inum");
                _dtInvDet.Columns.Add("txval", typeof(decimal));
                _dtInvDet.Columns.Add("irt", typeof(decimal));
                _dtInvDet.Columns.Add("iamt", typeof(decimal));
                _dtInvDet.Columns.Add("crt", typeof(decimal));
                _dtInvDet.Columns.Add("camt", typeof(decimal));
                _dtInvDet.Columns.Add("srt", typeof(decimal));
                _dtInvDet.Columns.Add("samt", typeof(decimal));
                _dtInvDet.Columns.Add("qty", typeof(decimal));
                _dtInvDet.Columns.Add("csrt", typeof(decimal));
                _dtInvDet.Columns.Add("csamt", typeof(decimal));
                _dtInvDet.Columns.Add("type");
                _dtInvDet.Columns.Add("inv_type");
                _dtInvDet.Columns.Add("itemtype");
                _dtInvDet.Columns.Add("supply_type");
                _dtInvDet.Columns.Add("hsn_sc");
                _dtInvDet.Columns.Add("eligibilitytype");
                _dtInvDet.Columns.Add("igstavbl",        typeof(decimal));
                _dtInvDet.Columns.Add("cgstavbl",        typeof(decimal));
                _dtInvDet.Columns.Add("sgstavbl",        typeof(decimal));
                _dtInvDet.Columns.Add("igstused",        typeof(decimal));
                _dtInvDet.Columns.Add("cgstused",        typeof(decimal));
                _dtInvDet.Columns.Add("sgstused",        typeof(decimal));
                _dtInvDet.Columns.Add("cessavbl",        typeof(decimal));
                _dtInvDet.Columns.Add("cessused",        typeof(decimal));
                _dtInvDet.Columns.Add("ty"); 
                _dtInvDet.Columns.Add("desc");
                _dtInvDet.Columns.Add("itemunit");
                _dtInvDet.Columns.Add("VOUCHER_Id", typeof(int));

                // The four _Tally columns exist only in memory. bulkinsert_tables leaves them out
                // of the mapping, but they travel with the table into setPropionatevalues_new.
                _dtInvDet.Columns.Add("IGST_Tally", typeof(decimal));
                _dtInvDet.Columns.Add("CGST_Tally", typeof(decimal));
                _dtInvDet.Columns.Add("SGST_Tally", typeof(decimal));
                _dtInvDet.Columns.Add("Cess_Tally", typeof(decimal));
                #endregion


                #region Reading Table
                // The id seed comes from the first row of the second table returned by the delete
                // call. Each loop adds 1 before using it, so a seed of 500 gives the first entry
                // 501. A missing table or row throws here.
                Int64 invid = Convert.ToInt64(ds.Tables[1].Rows[0]["invoiceId"].ToString());
                Int64 invid_amd = Convert.ToInt64(ds.Tables[1].Rows[0]["invoice_AmdId"].ToString());
  
                // Runs before the loops because their date checks compare against _periodEndDate.
                getendstartdate(Convert.ToInt32(msgPeriod), Year);
                DataRow _dr;
                DataRow _dr2;
                string valueget = "";
                string stateGstCode = "";
                string err = "";
                log("", "gstr2 Reading invoice tables");
                if (asp.vch != null)//invoices
                {
                    foreach (Vch vch in asp.vch)
                    {
                        // The counter moves on for every entry, including rejected and repeated
                        // ones, so ids may have gaps but never repeat. The notes loop continues
                        // the same counter, so note ids follow the invoice ids.
                        invid = invid + 1;
                        err = "";
                       
                        if (vch.ctin != null && vch.ctin.ToString() != "")
                        {
                            err = err + validateGstin(vch.ctin);//Basic GSTIN Validation
                        }


                        // Errors from every check are appended into err, and any non-empty err
                        // rejects the whole entry.
                        err = err + (vch.ctin == jGstin ? "Supplier GSTIN can't be same as Taxpayer GSTIN" : "");
                        // The number must match reginum and be at most 16 characters (Length <
                        // 17). A null number is reported as mandatory.
                        err = err + (vch.inum != null ? (!reginum.IsMatch(vch.inum) ? ("<br/>Invoice no. is Missing/pattern Invalid...!!!") : (vch.inum.Length < 17 ? "" : "<br/>Invoice no. is Max 16 Charater....!!!")) : "<br/>Invoice no. is mandatory ...!!!");

                        // Dates after _periodEndDate or before 1 July 2017 add an error. Text that
                        // Convert.ToDateTime cannot parse throws instead, which ends the whole
                        // import.
                        if (vch.idt != null)
                        {
                            if (Convert.ToDateTime(vch.idt) > _periodEndDate)
                            {
                                err = err + "Enter correct Invoice Date";
                            }

                            if (Convert.ToDateTime(vch.idt) < _gstStartDate)
                            {
                                err = err + "Enter correct Invoice Date";
                            }
                        }

                        // Text that does not parse leaves parsevalnew at 0, which passes. Only a
                        // parsed value below 0 or above 99999999999.99 adds the error.
                        double parsevalnew = 0;
                        double.TryParse(vch.val, out parsevalnew);
                        err = err + ((parsevalnew >= 0 && parsevalnew <= 99999999999.99) ? "" : "<br/>Value Cannot be negative...!!!");

                        string keyForDict = "";
                        // The grouping key joins ctin, number and cname with "~", and a null or
                        // literal "null" part becomes empty. For ctin X, inum 7 and no cname the
                        // key is "X~7~", and every entry with that key shares one header.
                        keyForDict = (vch.ctin == null ? "" : vch.ctin == "null" ? "" : vch.ctin.ToString()) + "~" + (vch.inum == null ? "" : vch.inum == "null" ? "" : vch.inum.ToString()) + "~" + (vch.cname == null ? "" : vch.cname == "null" ? "" : vch.cname.ToString());

                        if (err != "")
                        {
                            // The plain log gets the key with commas plus the date. The Tally
                            // add-on log gets ctin, number, date and cname as separate values,
                            // split back out of the key.
                            string kyx = keyForDict.Replace("~", ",");
                            if (vch.idt != null) { kyx = kyx + "," + vch.idt.ToString(); }
                            if (CallFromTallyAddon == "Y") { inserterror_tallyaddon("Inward", err, keyForDict.Split('~')[0], keyForDict.Split('~')[1], vch.idt, "invoice", keyForDict.Split('~')[2]); }
                            else { inserterror("Inward", kyx, err); }
                        }
                        else
                        {
                            string _invId = "";
                            // A repeated key reuses the id stored for its first entry and adds
                            // only an item row. The header keeps the first entry's val, date and
                            // states.
                            if (dr.ContainsKey(keyForDict))
                            {
                                err = err ?? "";
                                dr.TryGetValue(keyForDict, out _invId);
                            }
                            else
                            {
                                // The first entry for a key stores its invid in dr, and both its
                                // header and item rows use that id.
                                dr.Add(keyForDict, Convert.ToString(invid));
                                _invId = Convert.ToString(invid);
                                _dr = _dtInvList.NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = strTaxPeriod.ToString();
                                _dr["annPeriod"] = msgPeriod.ToString();
                                // DataRow lookup by column name ignores case, so branchid fills
                                // the BranchId column.
                                _dr["branchid"] = baranchId.ToString();
                                _dr["VOUCHER_Id"] = Convert.ToString(invid);
                                _dr["invid"] = Convert.ToString(invid);

                                _dr["ctin"] = (vch.ctin == null ? "" : vch.ctin.ToString());
                                _dr["cname"] = (vch.cname == null ? "" : vch.cname == "null" ? "" : vch.cname.ToString());
                                // inum and idt are not null here, because invalid entries were
                                // sent to the error branch above. idt can still be null, though,
                                // and then no date is staged.
                                _dr["inum"] = vch.inum.ToString();
                                // idt is stored as the JSON text, or null when absent. The column
                                // is untyped, so no date conversion happens here.
                                _dr["idt"] = (vch.idt == null ? (object)DBNull.Value : vch.idt.ToString());
                                _dr["val"] = vch.val.ToString();
                                valueget = "";
                                stateGstCode = "";
                                // getgststatebyName returns "~"-separated text. When that text is
                                // not empty, its second part is kept as the state code; otherwise
                                // pos stays empty. state_cd below is filled the same way.
                                valueget = getgststatebyName(vch.pos);
                                if (valueget.Length > 0) { stateGstCode = valueget.Split('~')[1]; }
                                _dr["pos"] = stateGstCode;
                                valueget = "";
                                stateGstCode = "";
                                valueget = getgststatebyName(vch.state);
                                if (valueget.Length > 0) { stateGstCode = valueget.Split('~')[1]; }
                                _dr["state_cd"] = stateGstCode;
                                // Only the exact text "Yes" marks reverse charge. Any other value,
                                // "yes" included, stages N.
                                _dr["rchrg"] = (vch.rchrg != null && vch.rchrg == "Yes" ? "Y" : "N");
                                _dr["PartyType"] = vch.dealer;
                                // An entry without ctin is staged as b2cs, and any other as b2b.
                                _dr["nature"] = (string.IsNullOrEmpty(vch.ctin) ? "b2cs" : "b2b");
                                _dr["type"] = "purchase";
                                _dr["supply_type"] = "in";

                                 _dr["inv_src"] = "J";

                                       _dtInvList.Rows.Add(_dr);
                            }

                            //processing for invoice items                                

                            _dr2 = _dtInvDet.NewRow();
                            _dr2["codeno"] = codeno;
                              _dr2["period"] = strTaxPeriod.ToString();
                              _dr2["annPeriod"] = msgPeriod.ToString();
                              _dr2["branchid"] = baranchId.ToString();
                              _dr2["branchid"] = baranchId.ToString();
                              _dr2["VOUCHER_Id"] = _invId;
                              _dr2["invid"] = _invId;
                              _dr2["inum"] = vch.inum.ToString();
                            if(!string.IsNullOrEmpty(vch.unit))
                            {
                                // The unit text is mapped through the unt_xl lookup. An empty unit
                                // leaves itemunit null.
                                string uqc =GetUnitValueByText(unt_xl, vch.unit.ToString());
                                _dr2["itemunit"] =uqc.Trim();
                            }
                            // An absent tax field stages "0". A present one goes through checkDec,
                            // and the typed decimal column converts the resulting string.
                            _dr2["irt"] = (vch.irt == null ? "0" : checkDec(vch.irt.ToString()).ToString());
                              _dr2["iamt"] = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                              _dr2["crt"] = (vch.crt == null ? "0" : checkDec(vch.crt.ToString()).ToString());
                              _dr2["camt"] = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                              _dr2["srt"] = (vch.srt == null ? "0" : checkDec(vch.srt.ToString()).ToString());
                              _dr2["samt"] = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                              _dr2["csamt"] = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());

                            _dr2["qty"] = (vch.qty== null ? "0" : checkDec(vch.qty.ToString()).ToString());
                              _dr2["txval"] = (vch.txval == null ? "0" : checkDec(vch.txval.ToString()).ToString());


                            // An itc value fills eligibilitytype as given. Without one, the line
                            // is recorded as Input with ty G.
                            if (!string.IsNullOrEmpty(vch.itc))
                            {
                                _dr2["eligibilitytype"] = vch.itc;
                                _dr2["ty"] = _dr2["eligibilitytype"].ToString() == "Input Service" ? "S" : "G";
                                _dr2["ty"] = _dr2["eligibilitytype"].ToString() == "Inputs Service" ? "S" : "G";
                            }
                            else { _dr2["eligibilitytype"] = "Input";
                                   _dr2["ty"] = "G";
                            }
                            // The available and used columns both receive the same amounts already
                            // staged in iamt, camt, samt and csamt.
                            _dr2["igstavbl"] = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                            _dr2["cgstavbl"] = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                            _dr2["sgstavbl"] = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                            _dr2["cessavbl"] = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());
                            _dr2["igstused"] = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                            _dr2["cgstused"] = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                            _dr2["sgstused"] = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                            _dr2["cessused"] = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());

                            // Filled from the itctally fields and left out of the bulk copy.
                            _dr2["IGST_Tally"] = (vch.itctallyiamt == null ? "0" : checkDec(vch.itctallyiamt.ToString()).ToString());
                            _dr2["CGST_Tally"] = (vch.itctallycamt == null ? "0" : checkDec(vch.itctallycamt.ToString()).ToString());
                            _dr2["SGST_Tally"] = (vch.itctallysamt == null ? "0" : checkDec(vch.itctallysamt.ToString()).ToString());
                            _dr2["Cess_Tally"] = (vch.itctallycsamt == null ? "0" : checkDec(vch.itctallycsamt.ToString()).ToString());


                            _dr2["supply_type"] = "in";
                              _dr2["type"] = "purchase";
                              _dr2["inv_type"] = "B2";
                            string itmtype = "";
                            if (!string.IsNullOrEmpty(vch.ty)) { itmtype = vch.ty.ToString(); }

                            // A given item type must be taxable, Nil Rated, Non-Gst or Exempted,
                            // compared without case. Anything else logs an error and drops this
                            // item row.
                            if (itmtype != "")
                            {
                                if (itmtype.ToLower() != "taxable".ToLower()
                                  && itmtype.ToLower() != "Nil Rated".ToLower()
                                  && itmtype.ToLower() != "Non-Gst".ToLower()
                                  && itmtype.ToLower() != "Exempted".ToLower()
                                   )
                                {
                                    err = err + "Enter correct Item Type";
                                    if (CallFromTallyAddon == "Y") { inserterror_tallyaddon("Inward", err, keyForDict.Split('~')[0], keyForDict.Split('~')[1], vch.idt, "invoice", keyForDict.Split('~')[2]); }
                                    else { inserterror("Inward", "", err); }
                                    // The plain log entry here carries an empty key. continue
                                    // skips hsn_sc, desc and Rows.Add, so _dr2 is never added.
                                    continue;
                                }
                                _dr2["itemtype"] = itmtype;
                            }
                            else if (string.IsNullOrEmpty(vch.irt) && string.IsNullOrEmpty(vch.crt))
                            { 
                                // Without an item type, an entry with neither irt nor crt counts
                                // as Nil Rated and any other as taxable. srt is not looked at.
                                _dr2["itemtype"] = "Nil Rated";
                            }
                            else 
                            {
                                _dr2["itemtype"] = "taxable"; 
                            }
                           

                            // A code longer than 8 characters is dropped without an error, leaving
                            // hsn_sc null.
                            if (!string.IsNullOrEmpty(vch.code) && vch.code.ToString().Length <= 8) { _dr2["hsn_sc"] = vch.code.ToString(); }
                            // A null desc is staged as empty.
                            _dr2["desc"] = (vch.desc == null ? "" : vch.desc.ToString());
                            _dtInvDet.Rows.Add(_dr2);
                        }

                    }

                }
                log("", "gstr2 Reading Notes tables");
                if (asp.note != null)//notes
                {
                    // Notes go through the same checks and staging as invoices, keyed by ntnum
                    // instead of inum. They use their own dictionary drCrDr, so a note never
                    // merges with an invoice that has the same key.
                    foreach (Note vch in asp.note)
                    {
                        invid = invid + 1;
                        err = "";
                       
                        if (!string.IsNullOrEmpty(vch.ctin))
                        {
                            err = err + validateGstin(vch.ctin);//Basic GSTIN Validation
                        }

                        err = err + (vch.ctin == jGstin ? "Supplier GSTIN can't be same as Taxpayer GSTIN" : "");
                        // A null note number reports the invoice-number mandatory message.
                        err = err + (vch.ntnum != null ? (!reginum.IsMatch(vch.ntnum) ? ("<br/>Note no. is Missing/pattern Invalid...!!!") : (vch.ntnum.Length < 17 ? "" : "<br/>Note no. is Max 16 Charater....!!!")) : "<br/>Invoice no. is mandatory ...!!!");

                        // Note dates are checked only against _periodEndDate, with no lower bound.
                        if (vch.ntdt != null)
                        {
                            if (Convert.ToDateTime(vch.ntdt) > _periodEndDate)
                            {
                                err = err + "Enter correct Invoice Date";
                            }
                        }
                        double parsevalnew = 0;
                        double.TryParse(vch.val, out parsevalnew);
                        err = err + ((parsevalnew >= 0 && parsevalnew <= 99999999999.99) ? "" : "<br/>Value Cannot be negative...!!!");

                        string keyForDict = "";
                        keyForDict = (vch.ctin == null ? "" : vch.ctin == "null" ? "" : vch.ctin.ToString()) + "~" + (vch.ntnum == null ? "" : vch.ntnum == "null" ? "" : vch.ntnum.ToString()) + "~" + (vch.cname == null ? "" : vch.cname == "null" ? "" : vch.cname.ToString());

                        if (err != "")
                        {
                            string kyx = keyForDict.Replace("~", ",");
                            if (vch.ntdt != null) { kyx = kyx + "," + vch.ntdt.ToString(); }
                            if (CallFromTallyAddon == "Y") { inserterror_tallyaddon("CrDr Note", err, keyForDict.Split('~')[0], keyForDict.Split('~')[1], vch.ntdt, "note", keyForDict.Split('~')[2]); }
                            else { inserterror("CrDr Note", kyx, err); }
                        }
                        else
                        {
                            string _invId = "";
                            // A repeated note key reuses its first entry's id, as for invoices.
                            if (drCrDr.ContainsKey(keyForDict))
                            {
                                drCrDr.TryGetValue(keyForDict, out _invId);
                            }
                            else
                            {
                                drCrDr.Add(keyForDict, Convert.ToString(invid));
                                _invId = Convert.ToString(invid);
                                _dr = _dtInvList.NewRow();
                                _dr["codeno"] = codeno;
                                _dr["period"] = strTaxPeriod.ToString();
                                _dr["annPeriod"] = msgPeriod.ToString();
                                _dr["branchid"] = baranchId.ToString();
                                _dr["VOUCHER_Id"] = Convert.ToString(invid);
                                _dr["invid"] = Convert.ToString(invid);

                                // A note without a ctin is staged with an empty ctin, as invoices
                                // are.
                                _dr["ctin"] = (vch.ctin == null ? "" : vch.ctin.ToString());
                                _dr["cname"] = (vch.cname == null ? "" : vch.cname == "null" ? "" : vch.cname.ToString());
                                _dr["inum"] = vch.ntnum.ToString();
                                _dr["idt"] = (vch.ntdt == null ? (object)DBNull.Value : vch.ntdt.ToString());

                                // ntty "C" gives a credit note. Any other value, null included,
                                // gives a debit note.
                                _dr["type"] = (vch.ntty == "C" ? "Credit Note" : "Debit Note");
                                _dr["DN_invNo"] = (vch.@ref == null ? "" : vch.@ref.ToString());
                                // The referenced document date is set only when refdt has text;
                                // otherwise DN_invDate stays null.
                                if (!string.IsNullOrEmpty(vch.refdt)) { _dr["DN_invDate"] = vch.refdt; }
                                _dr["rsn"] = (vch.rsn == null ? "" : vch.rsn.ToString());
                                _dr["PreGST"] = (vch.pregst == null ? "" : vch.pregst.ToString());
                                _dr["val"] = vch.val.ToString();
                                valueget = "";
                                stateGstCode = "";
                                valueget = getgststatebyName(vch.pos);
                                if (valueget.Length > 0) { stateGstCode = valueget.Split('~')[1]; }
                                _dr["pos"] = stateGstCode;
                                valueget = "";
                                stateGstCode = "";
                                valueget = getgststatebyName(vch.state);
                                if (valueget.Length > 0) { stateGstCode = valueget.Split('~')[1]; }
                                _dr["state_cd"] = stateGstCode;
                                _dr["rchrg"] = (vch.rchrg != null && vch.rchrg == "Yes" ? "Y" : "N");
                                // Notes are always staged as Regular with an empty nature,
                                // whatever ctin holds.
                                _dr["PartyType"] = "Regular";
                                _dr["nature"] = ("");
                                _dr["supply_type"] = "in";

                                 _dr["inv_src"] = "J";
                                    _dtInvList.Rows.Add(_dr);
                            }

                            //processing for invoice items

                            _dr2 = _dtInvDet.NewRow();
                            _dr2["codeno"] = codeno;
                               _dr2["period"] = strTaxPeriod.ToString();
                               _dr2["annPeriod"] = msgPeriod.ToString();
                               _dr2["branchid"] = baranchId.ToString();
                               _dr2["VOUCHER_Id"] = _invId;
                               _dr2["invid"] = _invId;
                               _dr2["inum"] = vch.ntnum.ToString();
                               _dr2["type"] = (vch.ntty == "C" ? "Credit Note" : "Debit Note");
                               _dr2["inv_type"] = vch.ntty;
                           if(!string.IsNullOrEmpty(vch.unit))
                            {
                                string uqc =GetUnitValueByText(unt_xl, vch.unit.ToString());
                                _dr2["itemunit"] =uqc.Trim();
                            }
                         
                              // Note lines store ty as null instead of G or S.
                              _dr2["ty"] = DBNull.Value;
                              // The note value becomes the taxable value and is not passed through
                              // checkDec.
                              _dr2["txval"] = vch.val.ToString();



                              _dr2["irt"]    = (vch.irt == null ? "0" : checkDec(vch.irt.ToString()).ToString());
                              _dr2["iamt"]   = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                              _dr2["crt"]    = (vch.crt == null ? "0" : checkDec(vch.crt.ToString()).ToString());
                              _dr2["camt"]   = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                              _dr2["srt"]    = (vch.srt == null ? "0" : checkDec(vch.srt.ToString()).ToString());
                              _dr2["samt"]   = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                              _dr2["csamt"]  = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());

                            _dr2["qty"] = (vch.qty == null ? "0" : checkDec(vch.qty.ToString()).ToString());
                            _dr2["igstavbl"] = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                            _dr2["cgstavbl"] = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                            _dr2["sgstavbl"] = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                            _dr2["cessavbl"] = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());
                            _dr2["igstused"] = (vch.iamt == null ? "0" : checkDec(vch.iamt.ToString()).ToString());
                            _dr2["cgstused"] = (vch.camt == null ? "0" : checkDec(vch.camt.ToString()).ToString());
                            _dr2["sgstused"] = (vch.samt == null ? "0" : checkDec(vch.samt.ToString()).ToString());
                            _dr2["cessused"] = (vch.csamt == null ? "0" : checkDec(vch.csamt.ToString()).ToString());

                            _dr2["IGST_Tally"] = (vch.itctallyiamt == null ? "0" : checkDec(vch.itctallyiamt.ToString()).ToString());
                            _dr2["CGST_Tally"] = (vch.itctallycamt == null ? "0" : checkDec(vch.itctallycamt.ToString()).ToString());
                            _dr2["SGST_Tally"] = (vch.itctallysamt == null ? "0" : checkDec(vch.itctallysamt.ToString()).ToString());
                            _dr2["Cess_Tally"] = (vch.itctallycsamt == null ? "0" : checkDec(vch.itctallycsamt.ToString()).ToString());

                            _dr2["supply_type"] = "in";
                              _dr2["inv_type"] = "B2";
                            // Note has no item type field, so the irt/crt rule used for untyped
                            // invoice lines always decides here.
                            if (string.IsNullOrEmpty(vch.irt) && string.IsNullOrEmpty(vch.crt))
                            {
                                _dr2["itemtype"] = "Nil Rated";
                            }
                            else
                            {
                                _dr2["itemtype"] = "taxable";
                            }
                            if (!string.IsNullOrEmpty(vch.code) && vch.code.ToString().Length <= 8) { _dr2["hsn_sc"] = vch.code.ToString(); }
                            _dr2["desc"] = (vch.desc == null ? "" : vch.desc.ToString());
                            _dtInvDet.Rows.Add(_dr2);
                        }

                    }
                }




                #endregion

                #region Tally mismatch call
                #region set Tally mismatch call value

                log("", "gstr2 Now setting propotionate values");
                // Runs after both loops, so it sees every item row, and before the bulk copy, so
                // what it leaves in the table is what gets written.
                setPropionatevalues_new(_dtInvDet, "in");

                #endregion




                #region Inserting

                log("", "gstr2 Now Bulk insert data in tables");
                // constr is the connection string for the copy. Rows reach the database tables
                // only here.
                bulkinsert_tables(_dtInvList, _dtInvDet, constr);
                #endregion

                #region Tally mismatch call
                log("", "gstr2 Now Purchase data insert in software");
                // Both calls run only after the bulk copy has returned. msgPeriod goes as
                // @annPeriod and the GSTIN state code as @gstStateCode.
                createmismatchcall("purchase", inwardType, msgPeriod);
                createmismatchcall("Credit Note", inwardType, msgPeriod);

                log("", "gstr2 Now Note data insert in software");

                log("", "gstr2 Process complete");

                #endregion
                #endregion

           
        }


        /// <summary>
        /// Copies the header table into dbo.tbl_gst_ListOfInvoice and then the item table into
        /// dbo.tbl_gst_ListOfInvoiceItem, each with its own SqlBulkCopy. A table with no rows is
        /// skipped. Both tables are cleared once both copies succeed.
        /// </summary>
        private void bulkinsert_tables(DataTable b2b, DataTable b2bDet, string constr)
        {
            //insert b2b

            SqlBulkCopy s2 = null;
                try
                {
                if (b2b.Rows.Count > 0)
                {
                    // s2 refers to the same SqlBulkCopy as s, so the catch block can still hand it
                    // to getBcpcolname.
                    using (SqlBulkCopy s = s2 = new SqlBulkCopy(constr))
                    {

                        // Every column maps to a destination column of the same name, so a column
                        // added to the DataTable needs a matching column in the database table.
                        foreach (DataColumn dc in b2b.Columns)
                        {
                            s2.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        }

                        s2.DestinationTableName = "dbo.tbl_gst_ListOfInvoice";
                        // BulkCopyTimeout is in seconds, and rows are sent in batches of 100.
                        s2.BulkCopyTimeout = 10000;
                        s2.BatchSize = 100;//GST-44--17-01-2020
                        s2.WriteToServer(b2b);
                        s2.Close();
                        Thread.Sleep(500);
                    }
                }


                    //insert b2bDet
                    if (b2bDet.Rows.Count > 0)
                    {
                        // The item copy maps every column except the _Tally ones. The test
                        // lower-cases the name and uses Contains, so any column whose name
                        // contains one of those four words is left out too.
                        s2 = null;
                        using (SqlBulkCopy s = s2 = new SqlBulkCopy(constr))
                        {
                        foreach (DataColumn dc in b2bDet.Columns)
                        {
                            if (!dc.ColumnName.ToString().ToLower().Contains("IGST_Tally".ToLower()) && !dc.ColumnName.ToString().ToLower().Contains("CGST_Tally".ToLower()) && !dc.ColumnName.ToString().ToLower().Contains("SGST_Tally".ToLower()) && !dc.ColumnName.ToString().ToLower().Contains("Cess_Tally".ToLower()))
                                s2.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                        }

                        s2.DestinationTableName = "dbo.tbl_gst_ListOfInvoiceItem";
                        s2.BulkCopyTimeout = 10000;
                        s2.BatchSize = 100;//GST-44--17-01-2020
                        s2.WriteToServer(b2bDet);
                            s2.Close();
                            Thread.Sleep(500);

                        }
                    }

                    // Clear runs only when no exception was thrown, so a failed copy leaves the
                    // rows in memory.
                    b2b.Clear();
                    b2bDet.Clear();


                }
                catch (Exception ex)
                {
                    // A column-length error is thrown again with the column name found by
                    // getBcpcolname. Any other error is thrown again as it is, so the import
                    // does not go on to the mismatch calls.
                    if (ex.Message.Contains("Received an invalid column length from the bcp client for colid"))
                    {
                        throw new Exception(getBcpcolname(ex, s2), ex);
                    }
                    throw;

                }
            
        }

        private void createmismatchcall(string type, string statecode,string _period)
        {
            DataSet ds = new DataSet();
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@purpose", "createXLMismatch");

            dicParam.Add("@codeno", codeno.ToString());
            dicParam.Add("@finyear", Year.ToString());
            dicParam.Add("@period", "13");
            dicParam.Add("@supplytype", "in");
            dicParam.Add("@type", type.ToString());
             dicParam.Add("@gstStateCode", statecode.ToString());
            dicParam.Add("@BranchId", "0");
            dicParam.Add("@src", "j");

            dicParam.Add("@isDeleteOldData", "0");
            dicParam.Add("@annPeriod", _period.ToString());

            // Names and values are paired the same way as for the delete call in AnnualProcess.
            strParm = "";
            string[] mparameters = new string[dicParam.Count];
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
                mparameters[lpi] = kvp.Value;
                lpi++;
            }

            dcngst = new dataConnSQL(DBID, Convert.ToInt32(Year));
            ds = dcngst.FillDataset("usp_gst_XL_AnnualMismatch", strParm, mparameters);
        }
    }
}
