/*
 * Copies the JSON text of several GST return sections into rows of the class's DataTables, with
 * one reader method per section, a stored-procedure call that clears earlier entries, and helpers
 * that coerce loose values. Each reader returns without effect unless the trimmed text is wrapped
 * in braces, and most also drop the text "est". A reader then deserializes with Newtonsoft.Json
 * into typed classes or a JObject and copies fields into new rows stamped with the class-level
 * Codeno and Period. Invoice and item rows are linked by a shared invid; ReadImpg runs
 * ReadImpg_New first and numbers its own rows after the ones that call added. The readers only add
 * rows to in-memory tables, and deleteOldJsonEntries is the one method here that calls the
 * database.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using GSTExtLib;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Plain holder whose public field names serve as the JSON keys when Newtonsoft.Json fills
        /// it, matched by name without regard to case; amounts are decimal and the other fields are
        /// kept as strings.
        /// </summary>
        public class TdS
        {
            public decimal amt_ded;
            public string deductor_name;
            public decimal samt;
            public string month;
            public string gstin_ded;
            public decimal camt;
            public decimal iamt;
            public string gstin_deductor;
        }
        /// <summary>
        /// Wrapper whose single tds list receives the array found under the "tds" key of the JSON
        /// object.
        /// </summary>
        public class GSTR2TdS
        {
            public List<TdS> tds;
        }

        /// <summary>
        /// Reads both the "impg" array, through ReadImpg_New, and the imp_g array from the same
        /// JSON text, adding an invoice row for each entry and item rows for each imp_g entry's
        /// items, so one call can add rows from both shapes.
        /// </summary>
        private void ReadImpg(string jstr)
        {
            // Null, empty or whitespace-only text, the word "est" in any case with surrounding
            // spaces, and anything not wrapped in braces, such as a JSON array, all end the method
            // before any row is added.
            if (string.IsNullOrEmpty(jstr) || jstr.Trim().ToLower() == "est" || !(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;

            // The row count before and after ReadImpg_New gives how many rows that call added. For
            // example, if the table holds 10 rows, and ReadImpg_New adds 3, impgBase becomes 3, so
            // the first imp_g entry gets invid 4.
            int impgBase = tblinvoice.Rows.Count;
            ReadImpg_New(jstr);
            impgBase = tblinvoice.Rows.Count - impgBase;

            // Formatting affects only JSON output, so on this read only NullValueHandling.Ignore
            // matters: a JSON null leaves the target member at its default value instead of
            // assigning null to it.
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;

            ImpGClass impgjson = JsonConvert.DeserializeObject<ImpGClass>(jstr, bc);
            // Returning here keeps any rows ReadImpg_New already added, so text with only an
            // "impg" array still produces rows.
            if (impgjson.imp_g == null)
                return;
            
            for (int i = 0; i < impgjson.imp_g.Count; i++)
            {
                DataRow dr = tblinvoice.NewRow();
                dr["codeno"] = Codeno; dr["period"] = Period; dr["invtype"] = "impg"; dr["sbnum"] = impgjson.imp_g[i].boe_num;
                // sez is true only for the exact, case-sensitive value "Y"; "y", "N" and a missing
                // value all give false.
                dr["sbdt"] = impgjson.imp_g[i].boe_dt; dr["val"] = impgjson.imp_g[i].boe_val; dr["sez"] = (impgjson.imp_g[i].is_sez == "Y" ? true : false);
                dr["ctin"] = impgjson.imp_g[i].stin; dr["chksum"] = impgjson.imp_g[i].chksum; dr["portcd"] = impgjson.imp_g[i].port_code;
                // invid continues after the rows added from "impg" and follows the position in
                // imp_g. Item rows use this same value to point back to their invoice row.
                dr["invid"] = impgBase + i + 1;

                dr["supp_type"] = supp_type;
                
                tblinvoice.Rows.Add(dr);

                // Entries with a null or empty itms list still keep their invoice row; they just
                // get no item rows.
                if (impgjson.imp_g[i].itms != null)
                {
                    if (impgjson.imp_g[i].itms.Count > 0)
                    {
                        for (int j = 0; j < impgjson.imp_g[i].itms.Count; j++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            // Each item row takes the invid of the invoice row added just above,
                            // which is how the two tables are joined later.
                            dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["invid"] = impgBase + i + 1; dr1["inv_type"] = "impg";
                            dr1["supp_type"] = supp_type;
                            dr1["num"] = impgjson.imp_g[i].itms[j].num.ToString();
                            // A column is filled only when the value's string form is non-empty;
                            // skipped columns keep whatever default the table gives new rows.
                            if (impgjson.imp_g[i].itms[j].iamt.ToString() != "")
                                dr1["irt"] = Convert.ToDouble(impgjson.imp_g[i].itms[j].rt);
                            if (impgjson.imp_g[i].itms[j].iamt.ToString() != "")
                                dr1["iamt"] = impgjson.imp_g[i].itms[j].iamt.ToString();
                            if (impgjson.imp_g[i].itms[j].csamt.ToString() != "")
                                dr1["csamt"] = impgjson.imp_g[i].itms[j].csamt.ToString();
                            if (impgjson.imp_g[i].itms[j].txval.ToString() != "")
                                dr1["txval"] = impgjson.imp_g[i].itms[j].txval.ToString();
                            if (impgjson.imp_g[i].itms[j].tx_i.ToString() != "")
                                dr1["tx_i"] = impgjson.imp_g[i].itms[j].tx_i.ToString();
                            if (impgjson.imp_g[i].itms[j].tx_cs.ToString() != "")
                                dr1["tx_cs"] = impgjson.imp_g[i].itms[j].tx_cs.ToString();
                            if (impgjson.imp_g[i].itms[j].tx_cs.ToString() != "")
                                dr1["tx_cs"] = impgjson.imp_g[i].itms[j].tx_cs.ToString();
                            if (impgjson.imp_g[i].itms[j].elg.ToString() != "")
                                dr1["elg"] = impgjson.imp_g[i].itms[j].elg.ToString();
                            tblitems.Rows.Add(dr1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the "impg" array through LINQ to JSON rather than a typed class, and creates
        /// exactly one invoice row and one item row per array element, with amounts taken from the
        /// element's totals.
        /// </summary>
        private void ReadImpg_New(string jstr)
        {
            if (jstr == "" || jstr.Trim().ToLower() == "est" || !(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;

            // Value<JArray> returns null when the object has no "impg" property, and the next
            // check ends the method in that case.
            JObject Jobj = (JObject)JsonConvert.DeserializeObject(jstr);
            var arrInner = Jobj.Value<JArray>("impg");
            if (arrInner == null)
                return;
            // The counter is pre-incremented, so the first element gets invid 1, the second 2, and
            // so on; numbering restarts at 1 on each call, whatever rows the table already holds.
            int invid = 0;
            foreach (JToken docItems in arrInner)
            {
                string refdt = docItems.Value<string>("refdt");
                string portcd = docItems.Value<string>("portcd");
                string boe_num = docItems.Value<string>("benum");
                string boe_dt = docItems.Value<string>("bedt");
                double txval = docItems.Value<double>("txval");
                double iamt = docItems.Value<double>("iamt");
                double csamt = docItems.Value<double>("csamt");
                string amd = docItems.Value<string>("amd");

                DataRow dr = tblinvoice.NewRow();
                dr["codeno"] = Codeno; dr["period"] = Period; dr["invtype"] = "impg"; dr["sbnum"] = boe_num;
                dr["sbdt"] = boe_dt; 
                // The invoice value is rebuilt as the sum of the three amounts; for txval 1000,
                // iamt 180 and csamt 20 it stores 1200. The sez flag is always false on this path.
                dr["val"] = (txval + iamt + csamt); dr["sez"] = (false);
                dr["portcd"] = portcd;
                dr["invid"] = ++invid;

                dr["supp_type"] = supp_type;
                dr["txval"] = txval; dr["iamt"] = iamt; dr["csamt"] = csamt;

                // The available amounts start equal to the full amounts read from the element.
                dr["iamt_avbl"] = iamt; dr["csamt_avbl"] = csamt;
                // A missing or empty "amd" value is stored as "n"; any other text is kept as
                // given.
                dr["amended"] = string.IsNullOrEmpty(amd) ? "n" : amd;
                dr["tblref"] = refdt;
                // The place of supply comes from the class-level _stateCode, not from the JSON
                // element.
                dr["pos"] = _stateCode;
                tblinvoice.Rows.Add(dr);

                //############## Add Items ##################
                DataRow dr1 = tblitems.NewRow();
                // The single item row reuses the invoice's invid and always has num and srno equal
                // to 1.
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["invid"] = invid; dr1["inv_type"] = "impg";
                dr1["supp_type"] = supp_type;
                dr1["num"] = 1;
                dr1["srno"] = 1;
                dr1["txval"] = txval;
                // The rate is derived from the amounts. For iamt 180 and txval 1000 this passes 18
                // to GetClosestRate. When txval is 0, double division yields infinity, or NaN if
                // iamt is also 0, and that value is what is passed.
                dr1["irt"] = new GSTR().GetClosestRate(iamt / txval * 100);
                dr1["iamt"] = iamt;
                dr1["csamt"] = csamt;
                dr1["tx_i"] = iamt;
                // elg is always "Input" on this path, unlike ReadImpg, which copies it from the
                // JSON.
                dr1["elg"] = "Input";
                tblitems.Rows.Add(dr1);

            }
        }
        /// <summary>
        /// Adds a row to tbl_SUPECOM14A for every clttx entry inside every SUPECOM_14A element,
        /// flattening the two-level nesting into one row per inner entry.
        /// </summary>
        private void Read_clttx(string jstr)
        {
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;

            section52.Root jobj = JsonConvert.DeserializeObject<section52.Root>(jstr, bc);
            for (int i = 0; i < jobj.SUPECOM_14A.Count; i++)
            {
                for (int j = 0; j < jobj.SUPECOM_14A[i].supeco.clttx.Count; j++)
                {
                    DataRow dr = tbl_SUPECOM14A.NewRow();
                    // These constant columns mark every row from this section as rchrg "N", supply
                    // type "out" and form number "1".
                    dr["codeno"] = Codeno; dr["period"] = Period; dr["rchrg"] = "N";
                    dr["supply_type"] = "out"; dr["formNo"] = "1";
                    dr["etin"] = jobj.SUPECOM_14A[i].supeco.clttx[j].etin;
                    dr["name"] = jobj.SUPECOM_14A[i].supeco.clttx[j].tradeName;
                    dr["txval"] = jobj.SUPECOM_14A[i].supeco.clttx[j].suppval;
                    dr["iamt"] = jobj.SUPECOM_14A[i].supeco.clttx[j].igst;
                    dr["camt"] = jobj.SUPECOM_14A[i].supeco.clttx[j].cgst;
                    dr["samt"] = jobj.SUPECOM_14A[i].supeco.clttx[j].sgst;
                    dr["csamt"] = jobj.SUPECOM_14A[i].supeco.clttx[j].cess;
                    tbl_SUPECOM14A.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Mirrors Read_clttx but reads SUPECOM_14B and its paytx lists into tbl_SUPECOM14B, and
        /// marks each row with rchrg "Y" instead of "N".
        /// </summary>
        private void Read_paytx(string jstr)
        {
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;

            section95.Root jobj = JsonConvert.DeserializeObject<section95.Root>(jstr, bc);
            for (int i = 0; i < jobj.SUPECOM_14B.Count; i++)
            {
                for (int j = 0; j < jobj.SUPECOM_14B[i].supeco.paytx.Count; j++)
                {
                    DataRow dr = tbl_SUPECOM14B.NewRow();
                    dr["codeno"] = Codeno; dr["period"] = Period; dr["rchrg"] = "Y";
                    dr["supply_type"] = "out"; dr["formNo"] = "1";
                    dr["etin"] = jobj.SUPECOM_14B[i].supeco.paytx[j].etin;
                    dr["name"] = jobj.SUPECOM_14B[i].supeco.paytx[j].tradeName;
                    dr["txval"] = jobj.SUPECOM_14B[i].supeco.paytx[j].suppval; 
                    dr["iamt"] = jobj.SUPECOM_14B[i].supeco.paytx[j].igst;
                    dr["camt"] = jobj.SUPECOM_14B[i].supeco.paytx[j].cgst;
                    dr["samt"] = jobj.SUPECOM_14B[i].supeco.paytx[j].sgst;
                    dr["csamt"] = jobj.SUPECOM_14B[i].supeco.paytx[j].cess;
                    tbl_SUPECOM14B.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Adds one tblDOC_ISSUE row for each docs entry under each doc_det element of the
        /// doc_issue object.
        /// </summary>
        private void ReadDOC_ISSUE(string jstr)
        {
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;

            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;

            clsDOC_ISSUE.DOC_ISSUE jobj = JsonConvert.DeserializeObject<clsDOC_ISSUE.DOC_ISSUE>(jstr, bc);
            for (int i = 0; i < jobj.doc_issue.doc_det.Count; i++)
            {
                for (int j = 0; j < jobj.doc_issue.doc_det[i].docs.Count; j++)
                {
                    DataRow dr = tblDOC_ISSUE.NewRow();
                    // The outer element's doc_num is repeated on every row made from its docs
                    // list, so rows from one doc_det group share natureofdocuId.
                    dr["codeno"] = Codeno; dr["period"] = Period; dr["natureofdocuId"] = jobj.doc_issue.doc_det[i].doc_num;
                    dr["sno"] = jobj.doc_issue.doc_det[i].docs[j].num;
                    dr["srfrom"] = jobj.doc_issue.doc_det[i].docs[j].from;
                    dr["srto"] = jobj.doc_issue.doc_det[i].docs[j].to;
                    dr["totno"] = jobj.doc_issue.doc_det[i].docs[j].totnum;
                    dr["cancelled"] = jobj.doc_issue.doc_det[i].docs[j].cancel;
                    dr["netissued"] = jobj.doc_issue.doc_det[i].docs[j].net_issue;
                    tblDOC_ISSUE.Rows.Add(dr);
                }
            }
        }
        /// <summary>
        /// Reads the imp_s array of an IMPS4 document into invoice rows and item rows of invtype
        /// "imps", taking item amounts from the nested itm_det object.
        /// </summary>
        private void ReadImps4(string jstr)
        {
            if(jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            IMPS4 impsjson = JsonConvert.DeserializeObject<IMPS4>(jstr, bc);
            
            for (int i = 0; i < impsjson.imp_s.Count; i++)
            {
                DataRow dr = tblinvoice.NewRow();
                // Unlike ReadImps, this reader stores the invoice number and date in inum and idt
                // rather than sbnum and sbdt, and marks the row with updby "R".
                dr["codeno"] = Codeno; dr["period"] = Period; dr["invtype"] = "imps"; dr["updby"] = "R";
                dr["inum"] = impsjson.imp_s[i].inum;
                dr["idt"] = impsjson.imp_s[i].idt; dr["val"] = impsjson.imp_s[i].val;
                dr["pos"] = impsjson.imp_s[i].pos; dr["rchrg"] = "Y";
                dr["chksum"] = impsjson.imp_s[i].chksum;
                // invid restarts at 1 on each call and follows the position in imp_s; item rows
                // below use the same i + 1.
                dr["invid"] = i+1;
                // The supply type is fixed to "in" here instead of coming from the class-level
                // supp_type.
                dr["supp_type"] = "in";
                tblinvoice.Rows.Add(dr);
                if (impsjson.imp_s[i].itms != null)
                {
                    if (impsjson.imp_s[i].itms.Count > 0)
                    {
                        for (int j = 0; j < impsjson.imp_s[i].itms.Count; j++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["invid"] = i+1; dr1["inv_type"] = "imps";
                            dr1["supp_type"] = "in"; dr1["ty"] = "S";
                            dr1["inum"] = impsjson.imp_s[i].inum;
                            dr1["num"] = impsjson.imp_s[i].itms[j].num.ToString();
                            // Each amount is copied only when it is non-null and its string form
                            // is non-empty, so absent values leave the column unset.
                            if (impsjson.imp_s[i].itms[j].itm_det.rt != null && impsjson.imp_s[i].itms[j].itm_det.rt.ToString() != "")
                                dr1["irt"] = Convert.ToDouble(impsjson.imp_s[i].itms[j].itm_det.rt);
                            if (impsjson.imp_s[i].itms[j].itm_det.iamt != null && impsjson.imp_s[i].itms[j].itm_det.iamt.ToString() != "")
                                dr1["iamt"] = impsjson.imp_s[i].itms[j].itm_det.iamt.ToString();
                            if (impsjson.imp_s[i].itms[j].itm_det.txval != null && impsjson.imp_s[i].itms[j].itm_det.txval.ToString() != "")
                                dr1["txval"] = impsjson.imp_s[i].itms[j].itm_det.txval.ToString();
                            tblitems.Rows.Add(dr1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the imp_s array of an ImpClass document, adding one invoice row per entry and one
        /// item row per item, with the amounts read directly from each item.
        /// </summary>
        private void ReadImps(string jstr)
        {
            if (jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            ImpClass impsjson = JsonConvert.DeserializeObject<ImpClass>(jstr, bc);

            for (int i = 0; i < impsjson.imp_s.Count; i++)
            {
                DataRow dr = tblinvoice.NewRow();
                dr["codeno"] = Codeno; dr["period"] = Period; dr["invtype"] = "imps";
                // The inum and idt values are stored in the sbnum and sbdt columns, and the
                // invoice value comes from ival.
                dr["sbnum"] = impsjson.imp_s[i].inum;
                dr["sbdt"] = impsjson.imp_s[i].idt; dr["val"] = impsjson.imp_s[i].ival;
                dr["pos"] = impsjson.imp_s[i].pos; dr["rchrg"] = "Y";
                dr["ctin"] = impsjson.imp_s[i].stin;
                dr["invid"] = i+1;

                dr["supp_type"] = supp_type;
                
                tblinvoice.Rows.Add(dr);
                if (impsjson.imp_s[i].itms != null)
                {
                    if (impsjson.imp_s[i].itms.Count > 0)
                    {
                        for (int j = 0; j < impsjson.imp_s[i].itms.Count; j++)
                        {
                            DataRow dr1 = tblitems.NewRow();
                            // Every item row is typed "S" and shares the invoice's invid, which
                            // restarts at 1 on each call.
                            dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["invid"] = i+1; dr1["inv_type"] = "imps"; dr1["ty"] = "S";
                            dr1["supp_type"] = supp_type;
                            dr1["num"] = impsjson.imp_s[i].itms[j].num.ToString();
                            if (impsjson.imp_s[i].itms[j].iamt.ToString() != "")
                                dr1["irt"] = Convert.ToDouble(impsjson.imp_s[i].itms[j].rt);
                            if (impsjson.imp_s[i].itms[j].iamt.ToString() != "")
                                dr1["iamt"] = impsjson.imp_s[i].itms[j].iamt.ToString();
                            if (impsjson.imp_s[i].itms[j].csamt.ToString() != "")
                                dr1["csamt"] = impsjson.imp_s[i].itms[j].csamt.ToString();
                            if (impsjson.imp_s[i].itms[j].txval.ToString() != "")
                                dr1["txval"] = impsjson.imp_s[i].itms[j].txval.ToString();
                            if (impsjson.imp_s[i].itms[j].tx_i.ToString() != "")
                                dr1["tx_i"] = impsjson.imp_s[i].itms[j].tx_i.ToString();
                            if (impsjson.imp_s[i].itms[j].tx_cs.ToString() != "")
                                dr1["tx_cs"] = impsjson.imp_s[i].itms[j].tx_cs.ToString();
                            // elg is copied only when it is a non-empty string; otherwise the
                            // column keeps its default.
                            if (!string.IsNullOrEmpty(impsjson.imp_s[i].itms[j].elg) && impsjson.imp_s[i].itms[j].elg.ToString() != "")
                                dr1["elg"] = impsjson.imp_s[i].itms[j].elg.ToString();
                            tblitems.Rows.Add(dr1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one header row in tblitcrevcrd and then one item row in tblitcrevcrditems for
        /// each rule object that is present in itc_rvsl.
        /// </summary>
        private void ReadItcrvsl(string jstr)
        {
            if (jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            itc_rvslClass itcjsonObj = JsonConvert.DeserializeObject<itc_rvslClass>(jstr, bc);

            // The header row is always added, even when every rule object is null. It has o_sno 1,
            // prefix "O" and amend_month "-1".
            int o_sno = 0;
            DataRow dr = tblitcrevcrd.NewRow();
            dr["codeno"] = Codeno; dr["period"] = Period; dr["amend_month"] = "-1";
            dr["o_sno"] = ++o_sno; dr["o_prefix"] = "O"; dr["input_type"] = "N";
            tblitcrevcrd.Rows.Add(dr);
            DataRow dr1 = tblitcrevcrditems.NewRow();
            // Each rule object maps to a fixed mst_Id: rule2_2 to 1, rule7_1_m to 3, rule8_1_h to
            // 4, rule7_2_a to 5, rule7_2_b to 6, revitc to 7, and other to 8. Every item row has
            // eff_liability "Add" and amend_month "-1".
            if (itcjsonObj.itc_rvsl.rule2_2 != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 1;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.rule2_2.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.rule2_2.camt; 
                dr1["sgst"] = itcjsonObj.itc_rvsl.rule2_2.samt; dr1["cess"] = itcjsonObj.itc_rvsl.rule2_2.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            if (itcjsonObj.itc_rvsl.rule7_1_m != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 3;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.rule7_1_m.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.rule7_1_m.camt; 
                dr1["sgst"] = itcjsonObj.itc_rvsl.rule7_1_m.samt; dr1["cess"] = itcjsonObj.itc_rvsl.rule7_1_m.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            if (itcjsonObj.itc_rvsl.rule8_1_h != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 4;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.rule8_1_h.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.rule8_1_h.camt; dr1["sgst"] = itcjsonObj.itc_rvsl.rule8_1_h.samt;
                dr1["cess"] = itcjsonObj.itc_rvsl.rule8_1_h.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            if (itcjsonObj.itc_rvsl.rule7_2_a != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 5;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.rule7_2_a.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.rule7_2_a.camt; dr1["sgst"] = itcjsonObj.itc_rvsl.rule7_2_a.samt;
                dr1["cess"] = itcjsonObj.itc_rvsl.rule7_2_a.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            if (itcjsonObj.itc_rvsl.rule7_2_b != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 6;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.rule7_2_b.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.rule7_2_b.camt; dr1["sgst"] = itcjsonObj.itc_rvsl.rule7_2_b.samt;
                dr1["cess"] = itcjsonObj.itc_rvsl.rule7_2_b.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            if (itcjsonObj.itc_rvsl.revitc != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 7;
                dr1["mst_prefix"] = "F"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.revitc.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.revitc.camt; dr1["sgst"] = itcjsonObj.itc_rvsl.revitc.samt;
                dr1["cess"] = itcjsonObj.itc_rvsl.revitc.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
            // Only this last item row uses mst_prefix "O"; the earlier ones use "F".
            if (itcjsonObj.itc_rvsl.other != null)
            {
                dr1 = tblitcrevcrditems.NewRow();
                dr1["codeno"] = Codeno; dr1["period"] = Period; dr1["amend_month"] = "-1"; dr1["mst_Id"] = 8;
                dr1["mst_prefix"] = "O"; dr1["eff_liability"] = "Add";
                dr1["igst"] = itcjsonObj.itc_rvsl.other.iamt; dr1["cgst"] = itcjsonObj.itc_rvsl.other.camt; dr1["sgst"] = itcjsonObj.itc_rvsl.other.samt;
                dr1["cess"] = itcjsonObj.itc_rvsl.other.csamt;
                dr1["input_type"] = "N";
                tblitcrevcrditems.Rows.Add(dr1);
            }
        }
        /// <summary>
        /// Reads the det list under hsnsum into tblhsnsumry, with one row per entry, numbering sno
        /// from 1 and tagging each row with entry_status "O".
        /// </summary>
        private void ReadHsnsum(string jstr)
        {
            if (jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            // Any text that contains "errorCode" anywhere, as a key or inside a value, is skipped
            // before deserializing.
            if (jstr.IndexOf("errorCode") >= 0)
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            HsnSacClass2 jobj = JsonConvert.DeserializeObject<HsnSacClass2>(jstr, bc);
            
            for (int i = 0; i < jobj.hsnsum.det.Count; i++)
            {
                int p = i;
                DataRow dr = tblhsnsumry.NewRow();
                det hsnitem = jobj.hsnsum.det[p];
                
                    dr["codeno"] = Codeno; dr["period"] = Period;dr["sno"] = i+1;
                    dr["supply_type"] = supp_type;
                    // An hsn_sc of exactly "G" is stored as an empty string; any other value is
                    // kept unchanged.
                    dr["hsn_sc"] = hsnitem.hsn_sc == "G"? "" : hsnitem.hsn_sc;
                    // Descriptions longer than 300 characters are cut to their first 298; a
                    // 350-character text keeps 298 characters, while one of exactly 300 is kept
                    // whole.
                    dr["desc"] = (hsnitem.desc != null && hsnitem.desc.Length > 300) ? hsnitem.desc.Substring(0,298) : hsnitem.desc;
                    dr["ItemUnit"] = hsnitem.uqc;
                    dr["qty"] = hsnitem.qty;
                    dr["val"] = hsnitem.val;
                    dr["txval"] = hsnitem.txval;
                    dr["iamt"] = hsnitem.iamt;
                    dr["camt"] = hsnitem.camt;
                    dr["samt"] = hsnitem.samt;
                    dr["CessAmt"] = hsnitem.csamt;
                    dr["entry_status"] = "O";
                    // If rt is a nullable value without a value, its string form is empty and the
                    // rt column stays unset.
                    if (!string.IsNullOrEmpty(hsnitem.rt.ToString()))
                    dr["rt"] = hsnitem.rt;
                tblhsnsumry.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Same row layout as ReadHsnsum, but it reads the data list under the hsn object and
        /// copies hsn_sc as given, without turning "G" into an empty string.
        /// </summary>
        private void ReadHsnsum_gstr1_New(string jstr)
        {
            if (jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            if (jstr.IndexOf("errorCode") >= 0)
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            RootObject_GSTR1HSN jobj = JsonConvert.DeserializeObject<RootObject_GSTR1HSN>(jstr, bc);

            for (int i = 0; i < jobj.hsn.data.Count; i++)
            {
                int p = i;
                DataRow dr = tblhsnsumry.NewRow();

                dr["codeno"] = Codeno; dr["period"] = Period; dr["sno"] = i + 1;
                dr["supply_type"] = supp_type;
                dr["hsn_sc"] = jobj.hsn.data[p].hsn_sc;
                dr["desc"] = (jobj.hsn.data[p].desc != null && jobj.hsn.data[p].desc.Length > 300) ? jobj.hsn.data[p].desc.Substring(0, 298) : jobj.hsn.data[p].desc;
                dr["ItemUnit"] = jobj.hsn.data[p].uqc;
                dr["qty"] = jobj.hsn.data[p].qty;
                dr["val"] = jobj.hsn.data[p].val;
                dr["txval"] = jobj.hsn.data[p].txval;
                dr["iamt"] = jobj.hsn.data[p].iamt;
                dr["camt"] = jobj.hsn.data[p].camt;
                dr["samt"] = jobj.hsn.data[p].samt;
                dr["CessAmt"] = jobj.hsn.data[p].csamt;
                dr["entry_status"] = "O";
                if (!string.IsNullOrEmpty(jobj.hsn.data[p].rt.ToString()))
                    dr["rt"] = jobj.hsn.data[p].rt;
                tblhsnsumry.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Same as ReadHsnsum but reads hsn as a top-level list of Hsn items; it also turns an
        /// hsn_sc of "G" into an empty string.
        /// </summary>
        private void ReadHsnsum_gstr1(string jstr)
        {
            if (jstr.Trim().ToLower() == "est") return;
            if (!(jstr.Trim().StartsWith("{") && jstr.Trim().EndsWith("}")))
                return;
            if (jstr.IndexOf("errorCode") >= 0)
                return;
            JsonSerializerSettings bc = new JsonSerializerSettings();
            bc.Formatting = Newtonsoft.Json.Formatting.Indented;
            bc.NullValueHandling = NullValueHandling.Ignore;
            HsnRootObject jobj = JsonConvert.DeserializeObject<HsnRootObject>(jstr, bc);

            for (int i = 0; i < jobj.hsn.Count; i++)
            {
                int p = i;
                DataRow dr = tblhsnsumry.NewRow();
                Hsn hsnitem = jobj.hsn[p];

                dr["codeno"] = Codeno; dr["period"] = Period; dr["sno"] = i + 1;
                dr["supply_type"] = supp_type;
                dr["hsn_sc"] = hsnitem.hsn_sc == "G" ? "" : hsnitem.hsn_sc;
                dr["desc"] = (hsnitem.desc != null && hsnitem.desc.Length > 300) ? hsnitem.desc.Substring(0, 298) : hsnitem.desc;
                dr["ItemUnit"] = hsnitem.uqc;
                dr["qty"] = hsnitem.qty;
                dr["val"] = hsnitem.val;
                dr["txval"] = hsnitem.txval;
                dr["iamt"] = hsnitem.iamt;
                dr["camt"] = hsnitem.camt;
                dr["samt"] = hsnitem.samt;
                dr["CessAmt"] = hsnitem.csamt;
                dr["entry_status"] = "O";
                if (!string.IsNullOrEmpty(hsnitem.rt.ToString()))
                    dr["rt"] = hsnitem.rt;
                tblhsnsumry.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Runs the usp_gst_UpdateInvoiceFromGSTIN procedure with action "DeleteOld" for the
        /// current Codeno, Period and jType, using the connection chosen by the GST software code
        /// and iAssyear.
        /// </summary>
        public void deleteOldJsonEntries()
        {
            // This local variable hides the class-level supp_type: Formno "1" gives "out", and any
            // other value, including null, gives "in".
            string supp_type = "";
            if (Formno == "1") supp_type = "out";
            else supp_type = "in";

            dataConnSQL dc = new dataConnSQL(sSoftwares.SOFT_GST, iAssyear);
            // The "~"-separated name list gives the parameters in the same order as the five
            // values that follow it.
            dc.ExecNonQry("usp_gst_UpdateInvoiceFromGSTIN", "@codeno~@period~@supp_type~@invtype~@action", Codeno, Period, supp_type, jType, "DeleteOld");
        }

        /// <summary>
        /// Turns any object into a double and returns 0 instead of failing: "12.5" gives 12.5,
        /// while "" or "abc" give 0.
        /// </summary>
        private double ConvertTodbl(object obj)
        {
            // obj.ToString() is called before any check, so obj must not be null; DBNull.Value
            // gives an empty string and so returns 0.
            if (string.IsNullOrEmpty(obj.ToString()))
                return 0;
            double outNum;
            // double.TryParse reads the text using the current culture, so the accepted decimal
            // separator depends on the thread's culture settings.
            if (!double.TryParse(obj.ToString(), out outNum))
                return 0;
            return outNum;
        }
        /// <summary>
        /// Returns the value as a string, or replace when the value is null, DBNull or converts to
        /// an empty string; any exception during conversion also gives replace.
        /// </summary>
        private string ReplaceNullOrEmpty(object val, string replace)
        {
            string post = replace;
            try
            {
                if ((val != DBNull.Value) && (val != null))
                {
                    post = Convert.ToString(val);
                    if (post == string.Empty)
                    {
                        post = replace;
                    }
                }
            }
            catch (Exception)
            {
                post = replace;
            }
            return post;
        }
        /// <summary>
        /// Returns the value converted to int, or replace for null or DBNull. Convert.ToInt32
        /// throws for text like "abc" or "", and for out-of-range numbers, and each of those
        /// exceptions returns replace.
        /// </summary>
        private int ReplaceNullOrEmpty(object val, int replace)
        {
            int post = replace;
            try
            {
                if ((val != DBNull.Value) && (val != null))
                {
                    // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so
                    // 2.5 becomes 2 and 3.5 becomes 4.
                    post = Convert.ToInt32(val);
                }
            }
            catch (Exception)
            {
                post = replace;
            }
            return post;
        }
        /// <summary>
        /// Returns the value converted to decimal, or replace for null, DBNull, text that cannot be
        /// parsed or values outside the decimal range.
        /// </summary>
        private decimal ReplaceNullOrEmpty(object val, decimal replace)
        {
            decimal post = replace;
            try
            {
                if ((val != DBNull.Value) && (val != null))
                {
                    post = Convert.ToDecimal(val);
                }
            }
            catch (Exception)
            {
                post = replace;
            }
            return post;
        }
    }
}
