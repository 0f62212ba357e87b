/*
 * Parses JSON sections of return data into two shared DataTables: one header row per invoice in
 * tblinvoice and one row per line item in tblitems, linked by an invoice id. Readb2b, Readb2ba and
 * Readb2cl deserialize into typed classes and walk counterparty blocks, then invoices, then items.
 * Item tax amounts are summed into class-level accumulator fields, which are written onto the
 * invoice row after its items are added. ReadImpgsez reads a JArray directly and makes one invoice
 * and one item per entry. Every row is stamped with the shared Codeno, Period and supp_type
 * fields, so these should hold the current filing's values before any call.
 */
using System;
using System.Web;
using System.Data;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Fills tblinvoice and tblitems from a b2b JSON body. The shared Formno and supp_type
        /// fields decide updby and whether available-credit columns are filled.
        /// </summary>
        private void Readb2b(string jstr)
        {
            // Returns without adding rows for the text "est", for text not wrapped in braces, and
            // for any text containing "errorCode". Only a brace-delimited body reaches the
            // deserializer.
            if (jstr.Trim().ToLower() == "est") return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}")) return;
            if (jstr.Trim().Contains("errorCode")) return;
            // Resetting invid here numbers b2b invoice ids from 1 within this call only.
            invid = 0;
            if (!string.IsNullOrEmpty(jstr))
            {
                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Formatting.Indented;
                // With NullValueHandling.Ignore, JSON nulls leave the target properties at their
                // defaults instead of being assigned.
                jss.NullValueHandling = NullValueHandling.Ignore;
                getdt myclass = JsonConvert.DeserializeObject<getdt>(jstr, jss);
                // The outer loop runs per counterparty block, which carries one ctin. The inner
                // loop runs per invoice of that block, and each invoice yields exactly one
                // tblinvoice row.
                for (int b2bloop = 0; b2bloop < myclass.b2b.Length; b2bloop++)
                {
                    for (int invloop = 0; invloop < myclass.b2b[b2bloop].inv.Length; invloop++)
                    {
                        DataRow dw;
                        dw = tblinvoice.NewRow();
                        // invid is incremented before use, so the first invoice gets 1. The same
                        // value is stamped on every item row of that invoice, which links the two
                        // tables.
                        invid = invid + 1;
                        dw["codeno"] = Codeno;
                        dw["period"] = Period;
                        dw["ctin"] = myclass.b2b[b2bloop].ctin;
                        dw["invtype"] = "b2b";
                        dw["cfs"] = myclass.b2b[b2bloop].cfs;
                        // cfs3b comes from the counterparty block first, then from the invoice's
                        // cfs3b, then from the invoice's cfs. If all three are empty, the column
                        // is left unset.
                        if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].cfs3b)) dw["cfs3b"] = myclass.b2b[b2bloop].cfs3b;
                        else if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].cfs3b)) dw["cfs3b"] = myclass.b2b[b2bloop].inv[invloop].cfs3b;
                        else if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].cfs)) dw["cfs3b"] = myclass.b2b[b2bloop].inv[invloop].cfs;

                        // dtcancel, fldtr1 and flprdr1 follow the same rule. A non-empty
                        // block-level value wins, otherwise the invoice-level value is used,
                        // otherwise the column stays unset.
                        if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].dtcancel)) dw["dtcancel"] = myclass.b2b[b2bloop].dtcancel;
                        else if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].dtcancel)) dw["dtcancel"] = myclass.b2b[b2bloop].inv[invloop].dtcancel;

                        if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].fldtr1)) dw["fldtr1"] = myclass.b2b[b2bloop].fldtr1;
                        else if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].fldtr1)) dw["fldtr1"] = myclass.b2b[b2bloop].inv[invloop].fldtr1;

                        if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].flprdr1)) dw["flprdr1"] = myclass.b2b[b2bloop].flprdr1;
                        else if (!string.IsNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].flprdr1)) dw["flprdr1"] = myclass.b2b[b2bloop].inv[invloop].flprdr1;

                        // The invoice's cflag is stored as flag and its flag as lastflag. The flag
                        // value is checked again below for updby.
                        dw["flag"] = myclass.b2b[b2bloop].inv[invloop].cflag;
                        dw["lastflag"] = myclass.b2b[b2bloop].inv[invloop].flag;
                        dw["updby"] = myclass.b2b[b2bloop].inv[invloop].updby;
                        // updby starts as the invoice's own value and is overridden in order:
                        // Formno "4" gives "R", and Formno "4a" in any case gives "S". An invoice
                        // flag of "M" then sets "S" when supp_type is "in", or "R" otherwise. The
                        // last check wins, so Formno "4" with flag "m" and supp_type "in" ends as
                        // "S".
                        if (Formno == "4") dw["updby"] = "R";
                        if (Formno.ToLower() == "4a") dw["updby"] = "S";
                        if (myclass.b2b[b2bloop].inv[invloop].flag != null)
                        {
                            if ((myclass.b2b[b2bloop].inv[invloop].flag).ToUpper() == "M")
                            {
                                if (supp_type == "in") dw["updby"] = "S"; else dw["updby"] = "R";
                            }
                        }
                        dw["chksum"] = myclass.b2b[b2bloop].inv[invloop].chksum;
                        dw["inum"] = myclass.b2b[b2bloop].inv[invloop].inum;
                        // A non-empty idt is parsed with Convert.ToDateTime, which follows the
                        // current culture, and rewritten in dd-MMM-yyyy form. A missing or empty
                        // idt stores null.
                        if (myclass.b2b[b2bloop].inv[invloop].idt != null && myclass.b2b[b2bloop].inv[invloop].idt.ToString() != "") dw["idt"] = (Convert.ToDateTime(myclass.b2b[b2bloop].inv[invloop].idt)).ToString("dd-MMM-yyyy");
                        else dw["idt"] = null;
                        // The original-date, other-date and shipping-bill date columns are cleared
                        // explicitly for b2b rows.
                        dw["oidt"] = null;
                        dw["od_dt"] = null;
                        dw["sbdt"] = null;
                        dw["val"] = myclass.b2b[b2bloop].inv[invloop].val;
                        // state_cd is the first two characters of ctin, so a ctin beginning "27"
                        // gives "27". An empty ctin leaves state_cd unset.
                        if (myclass.b2b[b2bloop].ctin.ToString().Length > 0)
                        {
                            dw["state_cd"] = myclass.b2b[b2bloop].ctin.ToString().Substring(0, 2);
                        }
                        dw["pos"] = myclass.b2b[b2bloop].inv[invloop].pos;
                        dw["etin"] = myclass.b2b[b2bloop].inv[invloop].etin;
                        dw["rchrg"] = myclass.b2b[b2bloop].inv[invloop].rchrg;
                        dw["supp_type"] = supp_type;
                        dw["ex_tp"] = myclass.b2b[b2bloop].inv[invloop].inv_typ;
                        dw["invid"] = invid;
                        // These nine accumulators are shared class fields. They are zeroed here
                        // for each invoice so its totals cover only its own items.
                        txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0; iamt_avbl = 0; camt_avbl = 0; samt_avbl = 0; csamt_avbl = 0;
                        // An invoice whose itms is null or empty still gets a header row, with
                        // every total zero.
                        if (myclass.b2b[b2bloop].inv[invloop].itms != null && myclass.b2b[b2bloop].inv[invloop].itms.Length > 0)
                        {
                            for (int itmloop = 0; itmloop < myclass.b2b[b2bloop].inv[invloop].itms.Length; itmloop++)
                            {
                                DataRow dr;
                                dr = tblitems.NewRow();
                                dr["codeno"] = Codeno;
                                dr["period"] = Period;
                                dr["invid"] = invid;
                                dr["inv_type"] = "b2b";
                                // Both num and srno receive the item's num converted to a double.
                                dr["num"] = Convert.ToDouble(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].num);
                                dr["ctin"] = myclass.b2b[b2bloop].ctin;
                                dr["inum"] = myclass.b2b[b2bloop].inv[invloop].inum;
                                dr["srno"] = Convert.ToDouble(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].num);
                                dr["supp_type"] = supp_type;
                                // Item amounts live in the itm_det dictionary. Each key that is
                                // present is copied to the item row and added to the running
                                // invoice total; an absent key leaves both untouched.
                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("txval"))
                                {
                                    // txval is stored as the string form of the ConvertTodbl
                                    // result, while the tax amounts below store the raw value's
                                    // ToString.
                                    dr["txval"] = Convert.ToString(ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"]));
                                    txval = txval + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"]);
                                }
                                // A positive iamt marks the rate as integrated, so rt goes to irt.
                                // SEWP or SEWOP invoice types also put rt in irt, with a null
                                // inv_typ compared as empty. Otherwise a non-empty rt is halved
                                // into crt and srt: rt 18 gives crt 9 and srt 9. An empty rt with
                                // no positive iamt sets no rate.
                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("rt"))
                                {
                                    // iamt counts as positive only when the key exists, its text
                                    // is neither "" nor "0", and ConvertTodbl of it is above zero.
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt") && myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString() != "" && myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString() != "0" && ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]) > 0)
                                        dr["irt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString();
                                    else if (ReplaceNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].inv_typ,"").ToUpper() == "SEWP" || ReplaceNullOrEmpty(myclass.b2b[b2bloop].inv[invloop].inv_typ,"").ToUpper() == "SEWOP") dr["irt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString();
                                    else if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString() != "")
                                    {
                                        dr["crt"] = Convert.ToString(Convert.ToDouble(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"]) / 2);
                                        dr["srt"] = Convert.ToString(Convert.ToDouble(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"]) / 2);
                                    }
                                }
                                // The tax heads iamt, camt, samt and csamt are each copied and
                                // summed independently, so an item may carry any mix of them.
                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt"))
                                {
                                    dr["iamt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString();
                                    iamt = iamt + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]);
                                }
                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("camt"))
                                {
                                    dr["camt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"].ToString();
                                    camt = camt + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"]);
                                }

                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("samt"))
                                {
                                    dr["samt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"].ToString();
                                    samt = samt + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"]);
                                }

                                if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("csamt"))
                                {
                                    dr["csamt"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"].ToString();
                                    csamt = csamt + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"]);
                                }
                                // Available-credit columns are filled only when supp_type is "in"
                                // and Formno is "2". In every other case the tx_* and elg columns
                                // stay unset and the *_avbl totals stay zero.
                                if (supp_type == "in" && Formno == "2" && myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc != null)
                                {
                                    // When an itc dictionary is present, its tx_i, tx_c, tx_s and
                                    // tx_cs entries feed the item's tx columns and the invoice's
                                    // *_avbl totals. Missing keys are skipped.
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc.ContainsKey("tx_i"))
                                    {
                                        dr["tx_i"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_i"].ToString();
                                        iamt_avbl = iamt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_i"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc.ContainsKey("tx_c"))
                                    {
                                        dr["tx_c"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_c"].ToString();
                                        camt_avbl = camt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_c"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc.ContainsKey("tx_s"))
                                    {
                                        dr["tx_s"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_s"].ToString();
                                        samt_avbl = samt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_s"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc.ContainsKey("tx_cs"))
                                    {
                                        dr["tx_cs"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_cs"].ToString();
                                        csamt_avbl = csamt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["tx_cs"]);
                                    }
                                    string _elgType = "Input";
                                    // elg codes are compared in lower case: ip maps to Input, is
                                    // to Input Service, cp to Capital and no to Ineligible. Any
                                    // other code stores an empty string, and a missing elg key
                                    // stores Input.
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc.ContainsKey("elg"))
                                    {
                                        _elgType = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itc["elg"].ToString().ToLower();
                                        if (_elgType == "ip") dr["elg"] = "Input";
                                        else if (_elgType == "is") dr["elg"] = "Input Service";
                                        else if (_elgType == "cp") dr["elg"] = "Capital";
                                        else if (_elgType == "no") dr["elg"] = "Ineligible";
                                        else dr["elg"] = "";
                                    }
                                    else dr["elg"] = "Input";
                                }
                                else if (supp_type == "in" && Formno == "2")
                                {
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt"))
                                    {
                                        dr["tx_i"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString();
                                        iamt_avbl = iamt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("camt"))
                                    {
                                        dr["tx_c"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"].ToString();
                                        camt_avbl = camt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("samt"))
                                    {
                                        dr["tx_s"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"].ToString();
                                        samt_avbl = samt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"]);
                                    }
                                    if (myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("csamt"))
                                    {
                                        dr["tx_cs"] = myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"].ToString();
                                        csamt_avbl = csamt_avbl + ConvertTodbl(myclass.b2b[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"]);
                                    }
                                    dr["elg"] = "Input";
                                }

                                // Each item row is added as soon as it is built. Its invoice row
                                // is added only after all items are summed.
                                tblitems.Rows.Add(dr);
                            }
                        }
                        // Totals are written after the item loop, so they reflect every item of
                        // this invoice. Two items with txval 100 and 250 give txval 350.
                        dw["txval"] = txval;
                        dw["iamt"] = iamt;
                        dw["camt"] = camt;
                        dw["samt"] = samt;
                        dw["csamt"] = csamt;
                        dw["iamt_avbl"] = iamt_avbl;
                        dw["camt_avbl"] = camt_avbl;
                        dw["samt_avbl"] = samt_avbl;
                        dw["csamt_avbl"] = csamt_avbl;

                        tblinvoice.Rows.Add(dw);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the impgsez array through LINQ to JSON rather than typed classes. Each entry
        /// becomes one invoice row and one item row, with all tax treated as available credit.
        /// </summary>
        private void ReadImpgsez(string jstr)
        {
            // Returns without adding rows for empty text, for "est", and for text not wrapped in
            // braces.
            if (jstr == "" || jstr.Trim().ToLower() == "est") return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false) return;
            // invsrno starts at the current row count, so ids continue after rows already in
            // tblinvoice. With 3 existing rows, the first entry gets invid 4.
            int invsrno = tblinvoice.Rows.Count;
            var jsonObj = JsonConvert.DeserializeObject(jstr);
            JToken imp = (JToken)jsonObj;
            var importance = imp.Value<JArray>("impgsez");
            foreach (JToken item in importance)
            {
                double csamt = item.Value<double>("csamt");
                string portcd = item.Value<string>("portcd");
                // The entry's sgstin is stored as the ctin for both the row and the state_cd
                // derivation below.
                string ctin = item.Value<string>("sgstin");
                string refdt = item.Value<string>("refdt");
                double txval = item.Value<double>("txval");
                string benum = item.Value<string>("benum");
                string bedt = item.Value<string>("bedt");
                string tdname = item.Value<string>("tdname");
                double iamt = item.Value<double>("iamt");
                DataRow d = tblinvoice.NewRow();
                d["codeno"] = Codeno;
                d["period"] = Period;
                d["invtype"] = "impgsez";
                // The bill-of-entry number and date fill both the inum/idt pair and the sbnum/sbdt
                // pair.
                d["inum"] = benum;
                d["idt"] = bedt;
                d["sbnum"] = benum;
                d["sbdt"] = bedt;
                // The invoice value is rebuilt from its parts: txval 1000, iamt 180 and csamt 20
                // give val 1200.
                d["val"] = txval + iamt + csamt;
                d["sez"] = true;
                d["portcd"] = portcd;
                d["ctin"] = ctin;
                // The pre-increment gives the row the next id and leaves invsrno holding it for
                // the item row below.
                d["invid"] = ++invsrno;
                d["supp_type"] = supp_type;
                d["txval"] = txval;
                d["iamt"] = iamt;
                d["csamt"] = csamt;
                // The full iamt and csamt are recorded as available credit, with no itc or
                // eligibility input.
                d["iamt_avbl"] = iamt;
                d["csamt_avbl"] = csamt;
                // The entry's refdt is kept in tblref.
                d["tblref"] = refdt;
                // pos comes from the class field _stateCode rather than from the entry.
                d["pos"] = _stateCode;
                // state_cd is the first two characters of sgstin when it is non-empty.
                if (ctin.ToString().Length > 0)
                {
                    d["state_cd"] = ctin.Substring(0, 2);
                }

                tblinvoice.Rows.Add(d);

                DataRow dr;
                dr = tblitems.NewRow();
                dr["codeno"] = Codeno;
                dr["period"] = Period;
                // invsrno was already incremented above, so the item shares its invoice's id.
                dr["invid"] = invsrno;
                dr["inv_type"] = "impgsez";
                dr["supp_type"] = supp_type;
                // Each entry has a single item, so num and srno are fixed at 1.
                dr["num"] = 1;
                dr["srno"] = 1;
                dr["txval"] = txval;
                // The rate passed to GSTR.GetClosestRate is txval divided by iamt: 1000 and 180
                // give about 5.56.
                dr["irt"] = new GSTR().GetClosestRate(txval / iamt);
                dr["iamt"] = iamt;
                dr["csamt"] = csamt;
                dr["tx_i"] = iamt;
                // The item's tx_i repeats iamt, and eligibility is fixed at Input.
                dr["elg"] = "Input";
                tblitems.Rows.Add(dr);
            }

        }

        /// <summary>
        /// Walks b2ba blocks like Readb2b and also stores the invoice's oinum and oidt. It returns
        /// early on null or empty text and has no errorCode check. idt is stored as given, not
        /// reformatted. It writes no lastflag, srno or available-credit columns, and applies no
        /// Formno or flag overrides to updby.
        /// </summary>
        private void Readb2ba(string jstr)
        {
            if (string.IsNullOrEmpty(jstr)) return;
            if (jstr.Trim().ToLower() == "est") return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}")) return;
            // invid restarts at 1 for this call, as in Readb2b.
            invid = 0;
            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Formatting.Indented;
            jss.NullValueHandling = NullValueHandling.Ignore;
            getdtb2ba myclass = JsonConvert.DeserializeObject<getdtb2ba>(jstr, jss);

            for (int b2bloop = 0; b2bloop < myclass.b2ba.Length; b2bloop++)
            {
                for (int invloop = 0; invloop < myclass.b2ba[b2bloop].inv.Length; invloop++)
                {
                    DataRow dw;
                    dw = tblinvoice.NewRow();
                    invid = invid + 1;
                    dw["codeno"] = Codeno;
                    dw["period"] = Period;
                    dw["ctin"] = myclass.b2ba[b2bloop].ctin;
                    dw["invtype"] = "b2ba";
                    dw["cfs"] = myclass.b2ba[b2bloop].cfs;
                    // cfs3b, dtcancel, fldtr1 and flprdr1 use the same block-first, then
                    // invoice-level fallback as Readb2b.
                    if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].cfs3b)) dw["cfs3b"] = myclass.b2ba[b2bloop].cfs3b;
                    else if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].cfs3b)) dw["cfs3b"] = myclass.b2ba[b2bloop].inv[invloop].cfs3b;
                    else if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].cfs)) dw["cfs3b"] = myclass.b2ba[b2bloop].inv[invloop].cfs;

                    if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].dtcancel)) dw["dtcancel"] = myclass.b2ba[b2bloop].dtcancel;
                    else if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].dtcancel)) dw["dtcancel"] = myclass.b2ba[b2bloop].inv[invloop].dtcancel;

                    if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].fldtr1)) dw["fldtr1"] = myclass.b2ba[b2bloop].fldtr1;
                    else if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].fldtr1)) dw["fldtr1"] = myclass.b2ba[b2bloop].inv[invloop].fldtr1;

                    if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].flprdr1)) dw["flprdr1"] = myclass.b2ba[b2bloop].flprdr1;
                    else if (!string.IsNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].flprdr1)) dw["flprdr1"] = myclass.b2ba[b2bloop].inv[invloop].flprdr1;

                    dw["flag"] = myclass.b2ba[b2bloop].inv[invloop].cflag;
                    dw["updby"] = myclass.b2ba[b2bloop].inv[invloop].updby;
                    dw["chksum"] = myclass.b2ba[b2bloop].inv[invloop].chksum;
                    dw["oinum"] = myclass.b2ba[b2bloop].inv[invloop].oinum;
                    dw["oidt"] = myclass.b2ba[b2bloop].inv[invloop].oidt;
                    dw["inum"] = myclass.b2ba[b2bloop].inv[invloop].inum;
                    dw["idt"] = myclass.b2ba[b2bloop].inv[invloop].idt;
                    dw["val"] = myclass.b2ba[b2bloop].inv[invloop].val;
                    // state_cd is the first two characters of ctin when ctin is non-empty.
                    if (myclass.b2ba[b2bloop].ctin.ToString().Length > 0)
                    {
                        dw["state_cd"] = myclass.b2ba[b2bloop].ctin.ToString().Substring(0, 2);
                    }
                    dw["pos"] = myclass.b2ba[b2bloop].inv[invloop].pos;
                    dw["etin"] = myclass.b2ba[b2bloop].inv[invloop].etin;
                    dw["rchrg"] = myclass.b2ba[b2bloop].inv[invloop].rchrg;
                    dw["supp_type"] = supp_type;
                    dw["ex_tp"] = myclass.b2ba[b2bloop].inv[invloop].inv_typ;
                    dw["invid"] = invid;
                    // Accumulators are zeroed per invoice so totals cover only this invoice's
                    // items.
                    txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0; iamt_avbl = 0; camt_avbl = 0; samt_avbl = 0; csamt_avbl = 0;
                    // An invoice with no items still gets a header row with zero totals.
                    if (myclass.b2ba[b2bloop].inv[invloop].itms != null && myclass.b2ba[b2bloop].inv[invloop].itms.Length > 0)
                    {
                        for (int itmloop = 0; itmloop < myclass.b2ba[b2bloop].inv[invloop].itms.Length; itmloop++)
                        {
                            DataRow dr;
                            dr = tblitems.NewRow();
                            dr["codeno"] = Codeno;
                            dr["period"] = Period;
                            dr["invid"] = invid;
                            dr["inv_type"] = "b2ba";
                            dr["num"] = Convert.ToDouble(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].num);
                            dr["inum"] = myclass.b2ba[b2bloop].inv[invloop].inum;
                            dr["supp_type"] = supp_type;
                            dr["ctin"] = myclass.b2ba[b2bloop].ctin;
                            // Here txval is stored as the raw value's ToString, unlike Readb2b.
                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("txval"))
                            {
                                dr["txval"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"].ToString();
                                txval = txval + ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"]);
                            }
                            // Rate placement matches Readb2b: positive iamt, or a SEWP or SEWOP
                            // type, puts rt in irt. Otherwise a non-empty rt is split in half, so
                            // rt 12 gives crt 6 and srt 6.
                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("rt"))
                            {
                                if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt") && myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString() != "" && myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString() != "0" && ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]) > 0)
                                {
                                    dr["irt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString();
                                }
                                else if (ReplaceNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].inv_typ,"").ToUpper() == "SEWP" || ReplaceNullOrEmpty(myclass.b2ba[b2bloop].inv[invloop].inv_typ,"").ToUpper() == "SEWOP")
                                {
                                    dr["irt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString();
                                }
                                else if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString() != "")
                                {
                                    dr["crt"] = Convert.ToString(Convert.ToDouble(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"]) / 2);
                                    dr["srt"] = Convert.ToString(Convert.ToDouble(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"]) / 2);
                                }
                            }
                            // Each tax head present in itm_det is copied to the item and summed
                            // into the invoice total.
                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt"))
                            {
                                dr["iamt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString();
                                iamt = iamt + ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]);
                            }
                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("camt"))
                            {
                                dr["camt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"].ToString();
                                camt = camt + ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["camt"]);
                            }

                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("samt"))
                            {
                                dr["samt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"].ToString();
                                samt = samt + ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["samt"]);
                            }

                            if (myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("csamt"))
                            {
                                dr["csamt"] = myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"].ToString();
                                csamt = csamt + ConvertTodbl(myclass.b2ba[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"]);
                            }
                            tblitems.Rows.Add(dr);
                        }

                    }
                    // Only the five tax and value totals are written to the invoice row, after all
                    // its items are added.
                    dw["txval"] = txval;
                    dw["iamt"] = iamt;
                    dw["camt"] = camt;
                    dw["samt"] = samt;
                    dw["csamt"] = csamt;
                    tblinvoice.Rows.Add(dw);
                }
            }
        }
        /// <summary>
        /// Walks b2cl blocks, which are keyed by pos rather than ctin. Every rate is integrated and
        /// only iamt and csamt are summed.
        /// </summary>
        private void Readb2cl(string jstr)
        {
            // Returns without adding rows for "est" or for text not wrapped in braces.
            if (jstr.Trim().ToLower() == "est") return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}")) return;
            if (!string.IsNullOrEmpty(jstr))
            {
                invid = 0;
                JsonSerializerSettings jss = new JsonSerializerSettings();
                jss.Formatting = Formatting.Indented;
                jss.NullValueHandling = NullValueHandling.Ignore;
                getdtb2cl myclass = JsonConvert.DeserializeObject<getdtb2cl>(jstr, jss);

                for (int b2bloop = 0; b2bloop < myclass.b2cl.Length; b2bloop++)
                {
                    for (int invloop = 0; invloop < myclass.b2cl[b2bloop].inv.Length; invloop++)
                    {
                        DataRow dw;
                        dw = tblinvoice.NewRow();
                        dw["codeno"] = Codeno;
                        dw["period"] = Period;
                        // Both state_cd and pos take the block's pos, since these rows carry no
                        // ctin.
                        dw["state_cd"] = myclass.b2cl[b2bloop].pos;
                        dw["invtype"] = "b2cl";
                        dw["chksum"] = myclass.b2cl[b2bloop].inv[invloop].chksum;
                        dw["cname"] = myclass.b2cl[b2bloop].inv[invloop].cname;
                        dw["inum"] = myclass.b2cl[b2bloop].inv[invloop].inum;
                        dw["idt"] = myclass.b2cl[b2bloop].inv[invloop].idt;
                        dw["val"] = myclass.b2cl[b2bloop].inv[invloop].val;
                        dw["pos"] = myclass.b2cl[b2bloop].pos;
                        dw["supp_type"] = supp_type;
                        // invid is read as invid + 1 for the invoice and its items, and
                        // incremented only after the invoice row is added. This gives the same
                        // 1-based numbering as Readb2b: the first invoice gets 1, the second 2.
                        dw["invid"] = invid + 1;
                        // camt and samt are zeroed here and never accumulated, so b2cl invoice
                        // rows always carry zero for them.
                        txval = 0; iamt = 0; camt = 0; samt = 0; csamt = 0;
                        if (myclass.b2cl[b2bloop].inv[invloop].itms != null && myclass.b2cl[b2bloop].inv[invloop].itms.Length > 0)
                        {
                            for (int itmloop = 0; itmloop < myclass.b2cl[b2bloop].inv[invloop].itms.Length; itmloop++)
                            {
                                DataRow dr;
                                dr = tblitems.NewRow();
                                dr["codeno"] = Codeno;
                                dr["period"] = Period;
                                dr["invid"] = invid + 1;
                                dr["inv_type"] = "b2cl";
                                // A num with a dot after its first character is cut at the dot, so
                                // "2.0" becomes "2". The deserialized object is changed in place.
                                // A num starting with '.' is kept, because IndexOf must return
                                // more than zero.
                                if (myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].num.IndexOf('.') > 0) myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].num = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].num.Split('.')[0];
                                dr["num"] = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].num;
                                dr["inum"] = myclass.b2cl[b2bloop].inv[invloop].inum;
                                dr["supp_type"] = supp_type;
                                if (myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("txval"))
                                {
                                    dr["txval"] = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"].ToString();
                                    txval = txval + ConvertTodbl(myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["txval"]);
                                }
                                // rt always goes to irt; b2cl items get no crt or srt split.
                                if (myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("rt"))
                                {
                                    dr["irt"] = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["rt"].ToString();
                                }

                                // Only iamt and csamt are read from itm_det for b2cl items.
                                if (myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("iamt"))
                                {
                                    dr["iamt"] = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"].ToString();
                                    iamt = iamt + ConvertTodbl(myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["iamt"]);
                                }
                                if (myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det.ContainsKey("csamt"))
                                {
                                    dr["csamt"] = myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"].ToString();
                                    csamt = csamt + ConvertTodbl(myclass.b2cl[b2bloop].inv[invloop].itms[itmloop].itm_det["csamt"]);
                                }
                                tblitems.Rows.Add(dr);
                            }
                        }
                        dw["txval"] = txval;
                        dw["iamt"] = iamt;
                        dw["camt"] = camt;
                        dw["samt"] = samt;
                        dw["csamt"] = csamt;
                        tblinvoice.Rows.Add(dw);
                        // The increment comes after the row is added, so the next invoice's invid
                        // + 1 is one higher.
                        invid = invid + 1;
                    }
                }
            }
        }
    }
}
