/*
 * Cleans up imported e-commerce GST data before it is saved. It maps free-form state names to one
 * spelling for place of supply, and folds extra amount columns into a row's taxable value and tax
 * columns. It looks up a party name for a GSTIN, checking in order an in-memory dictionary, the
 * supplier or recipient table, and the online GSTIN details service, and saves what the service
 * returns through a stored procedure. It also copies the key fields of sale and note rows into
 * shared tables. The only state shared between calls is the per-instance GSTIN-to-name dictionary.
 */
using System;
using System.Data;

using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;
using EvraNia;
using EvraNia.CommFunctions;
using Newtonsoft.Json;

namespace XLimportEcom
{
    /// <summary>
    /// Holds no connection between calls: each database lookup opens its own connection, and only
    /// the GSTIN cache and the three public tables live as long as the instance.
    /// </summary>
    public class ecom_common
    {
        /// <summary>
        /// GSTIN-to-name cache filled by getNameFromGSTIN_and_Save. Entries never expire, so a name
        /// found once is reused for every later call on this instance, even an empty name.
        /// </summary>
        Dictionary<string, string> dicGstin = new Dictionary<string, string>();
        public DataTable tblvoucher_multi = new DataTable("tbl_gst_tally_vouchers");
        public DataTable tblledger_multi = new DataTable("tbl_gst_tally_ledgers");
        public DataTable tblinventory_multi = new DataTable("tbl_gst_tally_inventory");


        /// <summary>
        /// Passes year "0", which is always &lt;= 2019, so Daman and Diu spellings map to "DAMAN
        /// AND DIU" through this overload.
        /// </summary>
        public string getcorrectPos(string posname )
        {
            return getcorrectPos(posname,"0");
        }


        /// <summary>
        /// Uppercases and trims the input, then tests it against known spelling variants, many
        /// after removing all spaces. The first branch that matches wins. Anything unmatched comes
        /// back uppercased and trimmed. A null posname throws at ToUpper. yr is parsed only in the
        /// Daman and Diu branches, where a non-numeric value makes Convert.ToInt32 throw a
        /// FormatException.
        /// </summary>
        public string getcorrectPos(string posname,string yr)
        {
            string t = "";
            posname = posname.ToUpper().Trim();
            t = posname;
            // The exact tests with three inner spaces match only that spacing. Other spacings fall
            // through to the later tests that strip all spaces before comparing.
            if (posname == "ANDAMAN   NICOBAR ISLANDS")
            { t = "ANDAMAN AND NICOBAR ISLANDS"; }
                else if (posname.Replace(" ", "").ToUpper() == "ANDAMANNICOBARISLANDS")
                { t = "ANDAMAN AND NICOBAR ISLANDS"; }
                else if (posname.Replace(" ", "").ToUpper() == @"Andaman&NicobarIslands".ToUpper())
                { t = "ANDAMAN AND NICOBAR ISLANDS"; }
                else if (posname.Replace(" ", "").ToUpper() == "Chattisgarh".ToUpper())
                { t = "CHHATTISGARH"; }
                else if (posname.Replace(" ", "").ToUpper() == "chhatisgarh".ToUpper())
                { t = "CHHATTISGARH"; }
                else if (posname.Replace(" ", "").ToUpper() == "kerela".ToUpper())
                { t = "KERALA"; }
            else if (posname.Replace(" ", "") == "JAMMUANDKASHMIR")
            { t = "JAMMU AND KASHMIR"; }
            else if (posname == "JAMMU   KASHMIR")
            { t = "JAMMU AND KASHMIR"; }
                else if (posname.Replace(" ", "").ToUpper() == "JAMMU".ToUpper())
                { t = "JAMMU AND KASHMIR"; }
                else if (posname.Replace(" ", "").ToLower() == "Jammu&Kasmir".ToLower())
                { t = "JAMMU AND KASHMIR"; }
                else if (posname.Replace(" ", "").ToLower() == "jk".ToLower())
                { t = "JAMMU AND KASHMIR"; }
                else if (posname.Replace(" ", "").ToLower() == "j.k.".ToLower())
                { t = "JAMMU AND KASHMIR"; }

                else if (posname.Replace(" ", "").ToLower() == "j.k".ToLower())
                { t = "JAMMU AND KASHMIR"; }
                else if (posname.Replace(" ", "").ToLower() == "j,k".ToLower())
                { t = "JAMMU AND KASHMIR"; }
                else if (posname == "UP")
                { t = "UTTAR PRADESH"; }
                else if (posname.ToUpper() == "U.P.")
                { t = "UTTAR PRADESH"; }
                else if (posname.ToUpper() == "U.P")
                { t = "UTTAR PRADESH"; }
                else if (posname.Replace(" ", "").ToUpper() == "utterPradesh".Replace(" ", "").ToUpper())
                { t = "UTTAR PRADESH"; }
                else if (posname.Replace(" ", "").ToUpper() == "varanasi".Replace(" ", "").ToUpper())
                { t = "UTTAR PRADESH"; }
                else if (posname.Replace(" ", "").ToUpper() == "Uttar Pardesh".Replace(" ", "").ToUpper())
                { t = "UTTAR PRADESH"; }
                else if (posname == "Uttranchal".ToUpper())
                { t = "UTTARAKHAND"; }
            else if (posname == "AP")
            { t = "ANDHRA PRADESH"; }
                else if (posname.Replace(" ", "").ToUpper() == "Andra Pradesh".Replace(" ", "").ToUpper())
                { t = "ANDHRA PRADESH"; }
            else if (posname == "CT")
            { t = "CHHATTISGARH"; }
            else if (posname == "HP")
            { t = "HIMACHAL PRADESH"; }
            else if (posname == "JH")
            { t = "JHARKHAND"; }
            else if (posname == "KL")
            { t = "KERALA"; }
            else if (posname == "NL")
            { t = "NAGALAND"; }
            else if (posname.Replace(" ", "").ToLower() == "Rajshthan".ToLower())
            { t = "RAJASTHAN"; }
            else if (posname == "New Delhi".ToUpper())
            { t = "DELHI"; }
                else if (posname.Replace(" ", "") == "NewDelhi".ToUpper())
                { t = "DELHI"; }
                else if (posname == "MP")
            { t = "MADHYA PRADESH"; }
            else if (posname == "M.P.")
            { t = "MADHYA PRADESH"; }
            else if (posname == "M.P")
            { t = "MADHYA PRADESH"; }
            else if (posname.Replace(" ", "").ToLower() == "Madhyapradesh".ToLower())
            { t = "MADHYA PRADESH"; }
            else if (posname == "WB")
            { t = "WEST BENGAL"; }
            else if (posname.Replace(" ", "").ToLower() == "West Bengol".Replace(" ", "").ToLower())
            { t = "WEST BENGAL"; }
            else if (posname == "MH")
            { t = "MAHARASHTRA"; }
            else if (posname == "MAHARASTRA")
            { t = "MAHARASHTRA"; }
            else if (posname == "MHARASTRA")
            { t = "MAHARASHTRA"; }
            else if (posname == "KA")
            { t = "KARNATAKA"; }
            else if (posname == "JK")
            { t = "JAMMU AND KASHMIR"; }
            else if (posname == "TN")
            { t = "TAMIL NADU"; }
            else if (posname == "PB")
            { t = "PUNJAB"; }
            else if (posname == "HR")
            { t = "HARYANA"; }
            else if (posname == "DAMAN   DIU" || posname=="Daman & Diu".ToUpper())
            { 
                // Year decides the name. For example, yr "2019" gives "DAMAN AND DIU" and yr
                // "2020" gives the merged territory name.
                if (Convert.ToInt32(yr) <= 2019)
                {
                    t = "DAMAN AND DIU";
                }
                else
                {
                    t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
            }
            else if (posname.Replace(" ", "").ToUpper() == "DAMANANDDIU" || posname.Replace(" ", "").ToUpper() == "DAMANDIU" || posname.Replace(" ", "") == "Daman&Diu".ToUpper())
            { 
                // Catches spellings the exact test above misses. For example, "Daman and Diu"
                // becomes "DAMANANDDIU" once spaces are removed, and "DAMAN-DIU" would still not
                // match. The same year rule then applies.
                if (Convert.ToInt32(yr) <= 2019)
                {
                    t = "DAMAN AND DIU";
                }
                else
                {
                    t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
                }
            }
            else if (posname.Replace(" ", "").ToUpper() == "THE DADRA AND NAGAR HAVELI AND DAMAN AND DIU".Replace(" ", "").ToUpper())
            {
                // The full merged name maps to itself whatever the year, so a year is only needed
                // for the older Daman and Diu spellings.
                t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU";
            }
            else if (posname == "DADRA   NAGAR HAVELI")
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname == "Dadra & Nagar Haveli".ToUpper())
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname.Replace(" ", "").ToUpper() == "DADRANAGARHAVELI")
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname.Replace(" ", "").ToUpper() == "DADRANAGARHAVELI".ToUpper())
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli".ToUpper())
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname.Replace(" ", "").ToUpper() == "Dadra&NagarHaveli&Daman&Diu".ToUpper())
            { t = "DADRA AND NAGAR HAVELI AND DAMAN AND DIU"; }
            else if (posname == "UTTARPRADESH".ToUpper())
            { t = "UTTAR PRADESH"; }
            else if(posname=="UTTRAKHAND".ToUpper())
            { t = "UTTARAKHAND"; }
            else if(posname.ToUpper() == "telengana".ToUpper())
            {
                // Only this exact spelling is corrected. Any other variant is returned as typed,
                // in upper case.
                t = "TELANGANA";
            }

            // Example: " goa " is not in any branch and returns "GOA".
            return t;
        }

        /// <summary>
        /// Adds companion amount columns into InvTaxValue and the CGST, SGST, IGST and Cess
        /// amounts, changing every row in place and writing each result back as a string. A value
        /// that fails to parse counts as 0, because TryParse sets its out value to 0. Each call
        /// adds the amounts again, so calling it twice on the same table doubles the additions.
        /// </summary>
        public void setShpAmout(ref DataTable tbl)
        {
            // Scratch values reused by every block below. Each block parses them again before use,
            // so nothing carries over from one block to the next.
            Decimal tot,shpamt;
            tot = 0m;
            shpamt = 0m;
            
        // Rows are touched only if at least one of these columns exists. A table whose only
        // companion columns are shpCGST_Amt, itmAmount_pr or itmtax_pr is left unchanged.
        if(tbl.Columns.Contains("shpAmount")  ||
            tbl.Columns.Contains("shpAmount_pr") ||
            tbl.Columns.Contains("shptax_pr") ||
            tbl.Columns.Contains("giftAmt") ||
            tbl.Columns.Contains("giftCGST_Amt") ||
            tbl.Columns.Contains("giftSGST_Amt") ||
            tbl.Columns.Contains("giftIGST_Amt") ||
            tbl.Columns.Contains("giftCess_Amt")
            )
        {
            foreach (DataRow dr in tbl.Rows)
            {

                // The amount is added with its sign, so a negative shpAmount lowers the value.
                // Example: InvTaxValue 1000 and shpAmount 50 give "1050".
                if (tbl.Columns.Contains("InvTaxValue") && tbl.Columns.Contains("shpAmount"))
                {
                    Decimal.TryParse(dr["InvTaxValue"].ToString(), out tot);
                    Decimal.TryParse(dr["shpAmount"].ToString(), out shpamt);
                    dr["InvTaxValue"] = (tot + shpamt).ToString();
                }

                if (tbl.Columns.Contains("InvTaxValue") && tbl.Columns.Contains("giftAmt") )
                {
                    Decimal.TryParse(dr["InvTaxValue"].ToString(), out tot);
                    Decimal.TryParse(dr["giftAmt"].ToString(), out shpamt);
                    dr["InvTaxValue"] = (tot + shpamt).ToString();
                }
                // Only the companion value is made absolute here. Example: CGST_Amt 90 and
                // shpCGST_Amt -9 give 99.
                if (tbl.Columns.Contains("CGST_Amt")  && tbl.Columns.Contains("shpCGST_Amt") )
                {
                    Decimal.TryParse(dr["CGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["shpCGST_Amt"].ToString(), out shpamt);
                    shpamt = Math.Abs(shpamt);
                    dr["CGST_Amt"] = (tot + shpamt).ToString();
                }
                if (tbl.Columns.Contains("CGST_Amt") && tbl.Columns.Contains("giftCGST_Amt"))
                {
                    Decimal.TryParse(dr["CGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["giftCGST_Amt"].ToString(), out shpamt);
                    shpamt = Math.Abs(shpamt); 
                    dr["CGST_Amt"] = (tot + shpamt).ToString();
                }

                if (tbl.Columns.Contains("SGST_Amt") && tbl.Columns.Contains("shpSGST_Amt"))
                {
                    Decimal.TryParse(dr["SGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["shpSGST_Amt"].ToString(), out shpamt); 
                    shpamt = Math.Abs(shpamt); 
                    dr["SGST_Amt"] = (tot + shpamt).ToString();
                }
                if (tbl.Columns.Contains("SGST_Amt") && tbl.Columns.Contains("giftSGST_Amt"))
                {
                    Decimal.TryParse(dr["SGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["giftSGST_Amt"].ToString(), out shpamt);
                    shpamt = Math.Abs(shpamt);
                    dr["SGST_Amt"] = (tot + shpamt).ToString();
                }

                if (tbl.Columns.Contains("IGST_Amt") && tbl.Columns.Contains("shpIGST_Amt"))
                {
                    Decimal.TryParse(dr["IGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["shpIGST_Amt"].ToString(), out shpamt);
                    shpamt = Math.Abs(shpamt);
                    dr["IGST_Amt"] = (tot + shpamt).ToString();
                }
                if (tbl.Columns.Contains("IGST_Amt") && tbl.Columns.Contains("giftIGST_Amt"))
                {
                    Decimal.TryParse(dr["IGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["giftIGST_Amt"].ToString(), out shpamt);
                    shpamt = Math.Abs(shpamt);
                    dr["IGST_Amt"] = (tot + shpamt).ToString();
                }

                // Both sides are made absolute for Cess, so Cess_Amt -5 with shpCess_Amt 2 gives
                // 7. After either Cess block the result is never negative.
                if (tbl.Columns.Contains("Cess_Amt") && tbl.Columns.Contains("shpCess_Amt"))
                {
                    Decimal.TryParse(dr["Cess_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["shpCess_Amt"].ToString(), out shpamt);
                    tot = Math.Abs(tot);
                    shpamt = Math.Abs(shpamt);
                    dr["Cess_Amt"] = (tot + shpamt).ToString();
                }
                if (tbl.Columns.Contains("Cess_Amt") && tbl.Columns.Contains("giftCess_Amt"))
                {
                    Decimal.TryParse(dr["Cess_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["giftCess_Amt"].ToString(), out shpamt);
                    tot = Math.Abs(tot);
                    shpamt = Math.Abs(shpamt);
                    dr["Cess_Amt"] = (tot + shpamt).ToString();
                }
                //pr_total
                if (tbl.Columns.Contains("InvTaxValue") && tbl.Columns.Contains("shpAmount_pr"))
                {
                    Decimal.TryParse(dr["InvTaxValue"].ToString(), out tot);
                    Decimal.TryParse(dr["shpAmount_pr"].ToString(), out shpamt);
                    dr["InvTaxValue"] = (tot + shpamt).ToString();
                }
                // itmAmount_pr is added after shpAmount_pr, so InvTaxValue ends up holding the
                // base value plus every present companion amount.
                if (tbl.Columns.Contains("InvTaxValue") && tbl.Columns.Contains("itmAmount_pr"))
                {
                    Decimal.TryParse(dr["InvTaxValue"].ToString(), out tot);
                    Decimal.TryParse(dr["itmAmount_pr"].ToString(), out shpamt);
                    dr["InvTaxValue"] = (tot + shpamt).ToString();
                }
                // shptax_pr goes to IGST when the row already has a positive IGST. Otherwise it is
                // split evenly between SGST and CGST. Example: IGST 0, shptax_pr 18, SGST 45 and
                // CGST 45 give SGST 54 and CGST 54. If neither state tax is positive, the amount
                // is not added anywhere.
                if (tbl.Columns.Contains("IGST_Amt") && tbl.Columns.Contains("shptax_pr"))
                {
                    Decimal.TryParse(dr["IGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["shptax_pr"].ToString(), out shpamt);
                    if (tot > 0)
                    {
                        dr["IGST_Amt"] = (tot + shpamt).ToString();
                    }
                    else
                    {
                        if (tbl.Columns.Contains("SGST_Amt") && tbl.Columns.Contains("CGST_Amt"))
                        {
                            Decimal.TryParse(dr["SGST_Amt"].ToString(), out tot);
                            // Each half goes only to a column whose current value is positive, so
                            // a row with SGST but no CGST receives just one half.
                            shpamt = shpamt / 2M;
                            if (tot > 0)
                            {
                                dr["SGST_Amt"] = (tot + shpamt).ToString();
                            }
                            Decimal.TryParse(dr["CGST_Amt"].ToString(), out tot);
                            if (tot > 0)
                            {
                                dr["CGST_Amt"] = (tot + shpamt).ToString();
                            }
                        }
                    }
                }
                // Uses the same split rule for itmtax_pr. It runs after the shptax_pr block, so it
                // sees IGST, SGST and CGST values that block may already have raised.
                if (tbl.Columns.Contains("IGST_Amt") && tbl.Columns.Contains("itmtax_pr"))
                {
                    Decimal.TryParse(dr["IGST_Amt"].ToString(), out tot);
                    Decimal.TryParse(dr["itmtax_pr"].ToString(), out shpamt);
                    if (tot > 0)
                    {
                        dr["IGST_Amt"] = (tot + shpamt).ToString();
                    }
                    else
                    {
                        if (tbl.Columns.Contains("SGST_Amt") && tbl.Columns.Contains("CGST_Amt"))
                        {
                            Decimal.TryParse(dr["SGST_Amt"].ToString(), out tot);
                            shpamt = shpamt / 2M;
                            if (tot > 0)
                            {
                                dr["SGST_Amt"] = (tot + shpamt).ToString();
                            }
                            Decimal.TryParse(dr["CGST_Amt"].ToString(), out tot);
                            if (tot > 0)
                            {
                                dr["CGST_Amt"] = (tot + shpamt).ToString();
                            }
                        }
                    }
                }

            }
        }
        }


        #region getNameFromGSTIN_and_Save

        /// <summary>
        /// Returns a name for the GSTIN in three steps: the cache, then the database, then the
        /// online details service, whose result is also saved. supply_type "out" searches
        /// tbl_gst_SuppliersDtl, and any other value searches tbl_gst_RecipientsDtl, in both cases
        /// limited to codeNo and rows that are not deleted. yr chooses which year's database the
        /// connection uses.
        /// </summary>
        public string getNameFromGSTIN_and_Save(string gstin, int yr, string codeNo,string supply_type)
        {
            string retval = "";
            string qrystr = "";
            // A cache hit returns at once and skips both the database and the online lookup,
            // including for GSTINs cached with an empty name.
            if (dicGstin.ContainsKey(gstin))
            {
                dicGstin.TryGetValue(gstin, out retval);
                return retval;
            }

            EvraNia.CommFunctions.dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, yr);
            DataTable dt = new DataTable();

            if (supply_type == "out")
            {
                // Values are built into the SQL text. SqlText doubles their single quotes so they
                // stay inside the string literals.
                qrystr = "select Name from tbl_gst_SuppliersDtl where codeno='" + SqlText(codeNo) + "' and isnull(GSTIN_UID,'')='" + SqlText(gstin) + "' and isnull(is_deleted,0)=0";
            }
            else
            {
                qrystr = "select Name from tbl_gst_RecipientsDtl where codeno='" + SqlText(codeNo) + "' and isnull(GSTIN_UID,'')='" + SqlText(gstin) + "' and isnull(is_deleted,0)=0";
            }
            // Only the first table of the returned set is read, and within it only the first
            // column of the first row.
            dt = conn.FillDataset(qrystr, CommandType.Text).Tables[0];

            if (dt.Rows.Count > 0)
            {
                retval = dt.Rows[0][0].ToString();
                // An empty stored name is not cached here. The method goes on to the online lookup
                // instead.
                if (!string.IsNullOrEmpty(retval))
                {
                    dicGstin.Add(gstin, retval);
                    return retval;
                }
            }


            /* To fetch GSTIN details*/
            GSTINDetails gstObj = new GSTINDetails();
            string gstinDetail = gstObj.GetGSTINDetails(gstin, false);
            JObject jsnP = null;
            bool jsonParseFailed = false;
            try
            {
                // The reply must be a JSON object. Invalid JSON, a non-object reply or a null
                // string raises an exception, which is caught and only sets the flag below.
                jsnP = (JObject)JsonConvert.DeserializeObject(gstinDetail);
            }
            catch
            {
                jsonParseFailed = true;
            }

            if (!jsonParseFailed)
            {
                string supplerNm = JsV(jsnP, "lgnm");
                string EntityType = GetStatusByName(JsV(jsnP, "ctb"));
                // Prefers tradeNam whenever that key is present, even if its value is empty. The
                // legal name from lgnm is still saved separately as LegalName.
                string strName = (jsnP["tradeNam"] != null) ? JsV(jsnP, "tradeNam") : JsV(jsnP, "lgnm");

                string supplierGSTIN = gstin;
                string ApplyFrom = JsV(jsnP, "rgdt");
                // rgdt must hold day/month/year separated by '/'; otherwise the indexing or
                // Convert.ToInt32 throws, and that exception is not caught. Example: "01/07/2017"
                // becomes "01-Jul-2017", with the month abbreviation following the current
                // culture.
                ApplyFrom = new DateTime(Convert.ToInt32(ApplyFrom.Split(new char[] { '/' })[2]), Convert.ToInt32(ApplyFrom.Split(new char[] { '/' })[1]), Convert.ToInt32(ApplyFrom.Split(new char[] { '/' })[0])).ToString("dd-MMM-yyyy");
                string fillDtlType = "1";

                /*Save Supplier Details*/
                string PartyType = JsV(jsnP, "dty");
                // Maps the registration type text to a short code. Comparison ignores case and
                // outer spaces. Any text not listed is saved unchanged.
                if (PartyType.ToUpper().Trim() == ("Input Service Distributor (ISD)").ToUpper().Trim())
                {
                    PartyType = ("ISD");
                }
                else if (PartyType.ToUpper().Trim() == ("SEZ Unit").ToUpper().Trim() || PartyType.ToUpper().Trim() == ("SEZ Developer").ToUpper().Trim())
                {
                    PartyType = ("SEZ");
                }
                else if (PartyType.ToUpper().Trim() == ("Tax Collector (Electronic Commerce Operator)").ToUpper().Trim())
                {
                    PartyType = ("TC");
                }
                else if (PartyType.ToUpper().Trim() == ("Casual Taxable Person").ToUpper().Trim())
                {
                    PartyType = ("CTP");
                }
                else if (PartyType.ToUpper().Trim() == ("Tax Deductor").ToUpper().Trim())
                {
                    PartyType = ("TD");
                }
                else if (PartyType.ToUpper().Trim() == ("Consulate or Embassy of Foreign Country").ToUpper().Trim())
                {
                    PartyType = ("CEFC");
                }

                // The tilde-separated parameter names line up one-to-one with the values that
                // follow. QryTyp is 60 and Period is 0.
                conn.ExecNonQry("usp_gst_DCNote", "@QryTyp~@EntityType~@Name~@GSTIN_UID~@ApplyFrom~@fillDtlType~@PartyType~@codeNo~@Period~@supply_type~@LegalName"
                    , 60, EntityType, strName, supplierGSTIN, ApplyFrom, fillDtlType, PartyType, codeNo, 0,supply_type,supplerNm);


                // The value returned and cached is the trade-or-legal name picked above, not the
                // legal name alone.
                retval = strName;
                    
            }
            // Runs after a failed parse too, with retval still empty. That GSTIN then returns ""
            // from the cache for the rest of this instance's life.
            dicGstin.Add(gstin, retval);
            return retval;
            #endregion
        }

        /// <summary>
        /// Null becomes an empty string, and each single quote is doubled. Example: "A'B" becomes
        /// "A''B".
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Maps the constitution-of-business text to a short code. Matching is exact and
        /// case-sensitive. Unknown text, including an empty string, returns "".
        /// </summary>
        public string GetStatusByName(string rStatus)
        {
            string rtValue = "";
            switch (rStatus)
            {
                case "Proprietorship": rtValue = "PROP"; break;
                case "Hindu Undivided Family (HUF)":
                case "Hindu Undivided Family": rtValue = "HUF"; break;
                case "LLP": rtValue = "LLP"; break;
                case "Foreign LLP":
                    rtValue = "FLLP";
                    break;
                case "Partnership":
                    rtValue = "PART";
                    break;
                case "Society":
                case "Club":
                case "Trust":
                case "AOP":
                // Four separate names and their combined form all map to the same AOP code.
                case "Society/Club/Trust/AOP":
                    rtValue = "AOP";
                    break;
                case "Private Limited Company":
                    rtValue = "PRIV";
                    break;
                case "Public Limited Company":
                    rtValue = "PUBL";
                    break;
                case "Unlimited Company":
                    rtValue = "UCMP";
                    break;
                case "Public Sector Undertaking":
                    rtValue = "PSU";
                    break;
                case "Foreign Company":
                    rtValue = "FCMP";
                    break;
                case "Statutory Body":
                    rtValue = "SBDY";
                    break;
                case "Local Authority":
                    rtValue = "LAUT";
                    break;
                case "Government Department":
                    rtValue = "GDPT";
                    break;
                case "Other":
                    rtValue = "OTHR";
                    break;

            }
            return rtValue;
        }
        /// <summary>
        /// Returns the property's value as text, or "" when the key is absent, so callers never
        /// receive null.
        /// </summary>
        private string JsV(JObject jsnP, string KeyField)
        {
            if (jsnP[KeyField] != null)
            {
                return jsnP.Property(KeyField).Value.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Records where a row came from. "sale" appends sheet name, InvNo, GSTIN and Rowindex to
        /// dtsale_common. "note" appends the same with NoteNo to dtcr_common. Any other type adds
        /// nothing. The source row and the target table must both have the named columns, or the
        /// indexers throw.
        /// </summary>
        public void fillincommon_table(string type, string sheetname,DataRow dr, ref DataTable dtsale_common,ref DataTable dtcr_common)
        {
            DataRow drnew = null;


            if (type == "sale")
            {
                drnew = dtsale_common.NewRow();
                drnew["sheetname"] = sheetname;
                drnew["InvNo"] = dr["InvNo"];
                drnew["GSTIN"] = dr["GSTIN"];
                drnew["Rowindex"] = dr["Rowindex"];
                dtsale_common.Rows.Add(drnew);
            }

            else if (type == "note")
            {
                drnew = dtcr_common.NewRow();
                drnew["sheetname"] = sheetname;
                drnew["NoteNo"] = dr["NoteNo"];
                drnew["GSTIN"] = dr["GSTIN"];
                drnew["Rowindex"] = dr["Rowindex"];
                dtcr_common.Rows.Add(drnew);
            }
        }
    }
}
