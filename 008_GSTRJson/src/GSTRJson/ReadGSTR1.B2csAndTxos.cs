/*
 * Turns JSON text for several return sections into rows of the class's DataTables, stamping each
 * row with the shared Codeno, Period and supp_type values. Every reader first rejects input that
 * trims to "est" (in any case) or that is not wrapped in braces, then deserializes with Newtonsoft
 * into a section type and walks its arrays. Readb2cla and Readb2csa write a header row plus item
 * rows in tblitems linked by the class-level invid counter, and Readb2cla also builds per-invoice
 * totals in the shared txval, iamt, camt, samt and csamt fields. Readb2cs merges entries into one
 * tblb2cs row per state, period and rate. Readtxos and Readtxosa both append to tbltxos, the
 * latter adding the source month.
 */
using System;
using System.Data;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
namespace GSTRJson 
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Numbers invoices from 1 within this call and writes one tblinvoice row per invoice
        /// across all places of supply, plus one tblitems row per item carrying the same invid.
        /// </summary>
        void Readb2cla(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            // Only text whose trimmed form begins with "{" and ends with "}" reaches the
            // deserializer; anything else leaves the tables untouched.
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
                return;
            invid = 0;
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            // Ignore makes JSON nulls leave property defaults in place; Formatting only affects
            // serialized output, so it has no effect on this read.
            settings.NullValueHandling = NullValueHandling.Ignore;
            var getob1 = JsonConvert.DeserializeObject<getdtb2cla>(jstr,settings);
            for (int i = 0; i < getob1.b2cla.Length; i++)
            {
                for (int j = 0; j < getob1.b2cla[i].inv.Length; j++)
                {
                    DataRow r = tblinvoice.NewRow();
                    // Incremented before use, so the first invoice gets 1, and its item rows below
                    // reuse the same number to link back to it.
                    invid = invid + 1;
                    r["codeno"] = Codeno;
                    r["period"] = Period;
                    r["state_cd"] = getob1.b2cla[i].pos;
                    r["invtype"] = "b2cla";
                    r["chksum"] = getob1.b2cla[i].inv[j].chksum;
                    r["oinum"] = getob1.b2cla[i].inv[j].oinum;
                    r["oidt"] = getob1.b2cla[i].inv[j].oidt;
                    r["inum"] = getob1.b2cla[i].inv[j].inum;
                    r["idt"] = getob1.b2cla[i].inv[j].idt;
                    r["val"] = getob1.b2cla[i].inv[j].val;
                    r["pos"] = getob1.b2cla[i].pos;
                    r["supp_type"] = supp_type;
                    r["invid"] = invid;
                    // The running totals are class fields, so they are cleared for each invoice to
                    // keep one invoice's sums from carrying into the next.
                    txval = iamt = camt = samt = csamt = 0;
                    // An invoice with no items or an empty item list still gets its row, but its
                    // total columns are left unassigned rather than set to zero.
                    if (getob1.b2cla[i].inv[j].itms != null && getob1.b2cla[i].inv[j].itms.Length>0)
                    {
                        for (int k = 0; k < getob1.b2cla[i].inv[j].itms.Length; k++)
                        {
                            DataRow itm = tblitems.NewRow();
                            itm["codeno"] = Codeno;
                            itm["period"] = Period;
                            itm["invid"] = invid;
                            itm["inv_type"] = "b2cla";
                            itm["num"] = Convert.ToDouble(getob1.b2cla[i].inv[j].itms[k].num);
                            itm["inum"] = getob1.b2cla[i].inv[j].inum;
                            itm["supp_type"] = supp_type;
                            // Only keys present in itm_det are copied; a missing key leaves that
                            // item column unassigned and adds nothing to the invoice total, e.g.
                            // items with txval 100 and 250 give an invoice txval of 350.
                            if (getob1.b2cla[i].inv[j].itms[k].itm_det.ContainsKey("txval"))
                            {
                                itm["txval"] = getob1.b2cla[i].inv[j].itms[k].itm_det["txval"].ToString();
                                txval = txval + ConvertTodbl(getob1.b2cla[i].inv[j].itms[k].itm_det["txval"]);
                            }
                            if (getob1.b2cla[i].inv[j].itms[k].itm_det.ContainsKey("rt"))
                            {
                                // The item rate is stored in the irt column.
                                itm["irt"] = getob1.b2cla[i].inv[j].itms[k].itm_det["rt"].ToString();
                            }
                            if (getob1.b2cla[i].inv[j].itms[k].itm_det.ContainsKey("iamt"))
                            {
                                itm["iamt"] = getob1.b2cla[i].inv[j].itms[k].itm_det["iamt"].ToString();
                                iamt = iamt + ConvertTodbl(getob1.b2cla[i].inv[j].itms[k].itm_det["iamt"]);
                            }
                            
                            if (getob1.b2cla[i].inv[j].itms[k].itm_det.ContainsKey("csamt")) 
                            {
                                itm["csamt"] = getob1.b2cla[i].inv[j].itms[k].itm_det["csamt"].ToString();
                                csamt = csamt+ConvertTodbl(getob1.b2cla[i].inv[j].itms[k].itm_det["csamt"]);
                            }

                            tblitems.Rows.Add(itm);
                        }
                         // Written after the item loop so the invoice row holds the sums over all
                         // of its items.
                         r["txval"]=txval;
                            r["iamt"]=iamt ;
                            r["camt"]=camt ;
                            r["samt"]=samt ;
                            r["csamt"]=csamt ;
                    }

                    tblinvoice.Rows.Add(r);
                }
            }
        }
        /// <summary>
        /// Builds one tblb2cs row per combination of place of supply, period and rate, adding each
        /// matching JSON entry's amounts into that row instead of adding a new one.
        /// </summary>
        void Readb2cs(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            // A trimmed object starts with "{", so this error text can only occur after position
            // 0, which is why the test is > 0.
            if (jstr.Trim().IndexOf("\"errorCode\": \"RETWEB_07\"") > 0)
                return;

            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
                return;
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            var getob1 = JsonConvert.DeserializeObject<getdtb2cs>(jstr,settings);
            // A temporary decimal column lets the view below filter on rate; it is removed again
            // at the end of the method whether or not it existed before.
            if (!tblb2cs.Columns.Contains("rateTax"))
                tblb2cs.Columns.Add("rateTax", typeof(decimal));
            for (int i = 0; i < getob1.b2cs.Length; i++)
            {
                
                // The filter text is built from the entry, e.g. pos "27" and rt 18 give
                // "state_cd='27' and period='<Period>' and rateTax=18", and the view keeps that
                // filter after the method returns.
                DataView dv = tblb2cs.DefaultView;
                dv.RowFilter = "state_cd='" + getob1.b2cs[i].pos + "' and period='" + Period.ToString() + "' and rateTax=" + getob1.b2cs[i].rt;
                DataRow r;
                if (dv.Count > 0)
                {
                    r = dv[0].Row;
                }
                else
                {
                    r = tblb2cs.NewRow();
                    r["codeno"] = Codeno;
                    r["period"] = Period;
                    r["chksum"] = getob1.b2cs[i].chksum;
                    r["state_cd"] = getob1.b2cs[i].pos;
                    r["invtype"] = "b2cs";
                    r["txval"] = "0";
                    r["iamt"] = "0";
                    r["camt"] = "0";
                    r["samt"] = "0";
                    r["csamt"] = "0";
                }
                // Amounts are stored as strings and re-parsed as decimals on each addition; when
                // txval is 0 and invtxval is non-zero, invtxval is added instead, so txval 0 with
                // invtxval 500 adds 500, while txval 200 adds 200.
                r["txval"] = Convert.ToString(Convert.ToDecimal(r["txval"]) + (getob1.b2cs[i].txval == 0 && Math.Abs(getob1.b2cs[i].invtxval) > 0 ? Convert.ToDecimal(getob1.b2cs[i].invtxval) : getob1.b2cs[i].txval));
                // A new row is not added to the table until further down, so dv.Count stays 0 for
                // it and both of these blocks run only on the first entry of a group.
                if (dv.Count == 0)
                {
                    r["rateTax"] = getob1.b2cs[i].rt;
                    // Non-zero iamt or a supply type of "INTER" puts the whole rate in irt;
                    // otherwise the rate is halved into crt and srt, e.g. rt 18 gives 9 and 9.
                    if (getob1.b2cs[i].iamt != 0 || getob1.b2cs[i].sply_ty == "INTER")
                        r["irt"] = getob1.b2cs[i].rt;
                    else
                    {
                        r["crt"] = Convert.ToString(getob1.b2cs[i].rt / 2);
                        r["srt"] = Convert.ToString(getob1.b2cs[i].rt / 2);
                    }
                }
                r["iamt"] = Convert.ToString(Convert.ToDecimal(r["iamt"]) + (getob1.b2cs[i].iamt == 0 && Math.Abs(getob1.b2cs[i].inviamt) > 0 ? Convert.ToDecimal(getob1.b2cs[i].inviamt) : getob1.b2cs[i].iamt));
                r["camt"] = Convert.ToString(Convert.ToDecimal(r["camt"]) + (getob1.b2cs[i].camt == 0 && Math.Abs(getob1.b2cs[i].invcamt) > 0 ? Convert.ToDecimal(getob1.b2cs[i].invcamt) : getob1.b2cs[i].camt));
                r["samt"] = Convert.ToString(Convert.ToDecimal(r["samt"]) + (getob1.b2cs[i].samt == 0 && Math.Abs(getob1.b2cs[i].invsamt) > 0 ? Convert.ToDecimal(getob1.b2cs[i].invsamt) : getob1.b2cs[i].samt));
                r["csamt"] = Convert.ToString(Convert.ToDecimal(r["csamt"]) + (getob1.b2cs[i].csamt == 0 && Math.Abs(getob1.b2cs[i].invcsamt) > 0 ? Convert.ToDecimal(getob1.b2cs[i].invcsamt) : getob1.b2cs[i].csamt));
                if (dv.Count == 0)
                {
                    r["etin"] = getob1.b2cs[i].etin;
                    r["typ"] = getob1.b2cs[i].typ;
                    r["supp_type"] = supp_type;
                    // invid is the one-based position of the first entry that created the group,
                    // not a running count of groups.
                    r["invid"] = i + 1;
                    tblb2cs.Rows.Add(r);
                }
            }
            // AcceptChanges marks every row as unchanged, so rows added here no longer report an
            // Added state afterwards.
            tblb2cs.Columns.Remove("rateTax");
            tblb2cs.AcceptChanges();
        }
        /// <summary>
        /// Appends one tbltxos row per item of the single txos object, without any source month.
        /// </summary>
        void Readtxos(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
                return;
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            var getob1 = JsonConvert.DeserializeObject<getdttxos>(jstr,settings);
            for (int i = 0; i < getob1.txos.itms.Length; i++)
            {
                DataRow r = tbltxos.NewRow();
                r["codeno"] = Codeno;
                r["period"] = Period;
                r["chksum"] = getob1.txos.itms[i].chksum;
                r["samt"] = getob1.txos.itms[i].samt;
                r["rt"] = getob1.txos.itms[i].rt;
                r["trnovr"] = getob1.txos.itms[i].trnovr;
                r["camt"] = getob1.txos.itms[i].camt;
                tbltxos.Rows.Add(r);
            }
        }
        /// <summary>
        /// Walks every entry of txosa and adds one tbltxos row per item, copying the entry's omon
        /// onto each row.
        /// </summary>
        void Readtxosa(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
                return;
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            var getob1 = JsonConvert.DeserializeObject<getdttxos>(jstr, settings);
            for (int i1 = 0; i1 < getob1.txosa.Length; i1++)
            {
                // Overwrites whatever txos was deserialized with the current txosa entry, which
                // the inner loop then reads.
                getob1.txos = getob1.txosa[i1];
                for (int i = 0; i < getob1.txos.itms.Length; i++)
                {
                    DataRow r = tbltxos.NewRow();
                    r["codeno"] = Codeno;
                    r["period"] = Period;
                    r["chksum"] = getob1.txos.itms[i].chksum;
                    r["omon"] = getob1.txosa[i1].omon;
                    r["samt"] = getob1.txos.itms[i].samt;
                    r["rt"] = getob1.txos.itms[i].rt;
                    r["trnovr"] = getob1.txos.itms[i].trnovr;
                    r["camt"] = getob1.txos.itms[i].camt;
                    tbltxos.Rows.Add(r);
                }
            }
        }
        /// <summary>
        /// Writes one tblb2csa row per entry, normalizes its original month, and adds item rows in
        /// tblitems so that every entry ends up with at least one item row under inv_type "B2CSA".
        /// </summary>
        void Readb2csa(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
                return;
            var settings = new JsonSerializerSettings();
            settings.Formatting = Formatting.Indented;
            settings.NullValueHandling = NullValueHandling.Ignore;
            var getob1 = JsonConvert.DeserializeObject<getdtb2csa>(jstr,settings);
            for (int i = 0; i < getob1.b2csa.Length; i++)
            {
                DataRow r = tblb2csa.NewRow();
                r["codeno"] = Codeno;
                r["period"] = Period;
                // The chained assignment stores the place of supply in both state_cd and pos.
                r["state_cd"] = r["pos"] = getob1.b2csa[i].pos;
                r["invtype"] = "b2csa";
                r["chksum"] = getob1.b2csa[i].chksum;
                r["flag"] = getob1.b2csa[i].flag;
                r["supp_type"] = supp_type;
                r["sply_ty"] = getob1.b2csa[i].sply_ty;
                r["typ"] = getob1.b2csa[i].typ;
                // A five-character omon is zero-padded to six; when the first two digits are below
                // 4, one is subtracted from the rest, e.g. "025000" becomes "024999", giving
                // operiod "02" and oyear "4999", while "45000" becomes "045000" and is otherwise
                // unchanged.
                string smon = getob1.b2csa[i].omon.ToString().Trim();
                if (smon.Length == 5)
                    smon = smon.PadLeft(6, '0');
                // Values of any other length leave operiod, oyear and omon unassigned.
                if (smon.Length == 6)
                {
                    if (Convert.ToInt32(smon.Substring(0, 2)) < 4)
                        smon = smon.Substring(0, 2) + (Convert.ToInt32(smon.Substring(2)) - 1).ToString();
                    r["operiod"] = smon.Substring(0, 2);
                    r["oyear"] = smon.Substring(2);
                    r["omon"] = smon;
                }
                // invid is the entry's one-based position, stored in both the row and the class
                // field that the item rows below read.
                r["invid"] = invid = i+1;
                // A flag of "M" in any case sets updby to "S" when supp_type is "in" and to "R"
                // for any other supp_type.
                if (getob1.b2csa[i].flag != null && getob1.b2csa[i].flag.ToUpper() == "M")
                {
                    if (supp_type == "in")
                        r["updby"] = "S";
                    else
                        r["updby"] = "R";
                }
                if (getob1.b2csa[i].itms != null)
                {
                    int ik = 0;
                    for (int j = 0; j < getob1.b2csa[i].itms.Count; j++)
                    {
                        DataRow itm = tblitems.NewRow();
                        itm["codeno"] = Codeno;
                        itm["period"] = Period;
                        itm["invid"] = invid;
                        itm["inv_type"] = "B2CSA";
                        // srno here starts at 0, while the rows added for a null item list and by
                        // the check below use 1.
                        itm["srno"] = j;
                        itm["supp_type"] = supp_type;
                        itm["txval"] = getob1.b2csa[i].itms[j].txval.ToString();
                        // Rate placement: non-zero iamt puts rt in irt; otherwise a non-zero rt
                        // with central or state amounts is halved into crt and srt; a non-zero rt
                        // alone is halved when _stateCode equals pos and goes to irt when it does
                        // not; a zero rt sets the zero rates by the same state comparison.
                        if (getob1.b2csa[i].itms[j].iamt != 0)
                        {
                            itm["irt"] = getob1.b2csa[i].itms[j].rt.ToString();
                        }
                        else
                        {
                            if (getob1.b2csa[i].itms[j].rt!=0 && (getob1.b2csa[i].itms[j].camt!=0 || getob1.b2csa[i].itms[j].samt!=0))
                            {
                                   itm["crt"] = Convert.ToString(getob1.b2csa[i].itms[j].rt / 2);
                                     itm["srt"] = Convert.ToString(getob1.b2csa[i].itms[j].rt / 2);
                            }
                            else if (getob1.b2csa[i].itms[j].rt != 0)
                            {
                                if (_stateCode == r["pos"].ToString())
                                {
                                    itm["crt"] = Convert.ToString(getob1.b2csa[i].itms[j].rt / 2);
                                     itm["srt"] = Convert.ToString(getob1.b2csa[i].itms[j].rt / 2);

                                }
                                else
                                {
                                    itm["irt"] = getob1.b2csa[i].itms[j].rt.ToString();

                                }
                            }
                            else
                            {

                                if (_stateCode == r["pos"].ToString())
                                {
                                    itm["crt"] = 0;
                                     itm["srt"] = 0;

                                }
                                else
                                {
                                    itm["irt"] = 0;

                                }
                            }
                        }
                        itm["iamt"] = getob1.b2csa[i].itms[j].iamt;
                        itm["camt"] = getob1.b2csa[i].itms[j].camt;
                        itm["samt"] = getob1.b2csa[i].itms[j].samt;
                        itm["csamt"] = getob1.b2csa[i].itms[j].csamt;
                        // An item is kept when its amounts and taxable value sum to non-zero, or
                        // whenever the entry has fewer than 10 items, so all-zero items are
                        // dropped only from lists of 10 or more; ik counts the rows kept.
                        if (getob1.b2csa[i].itms[j].csamt + getob1.b2csa[i].itms[j].camt + getob1.b2csa[i].itms[j].iamt + getob1.b2csa[i].itms[j].samt + getob1.b2csa[i].itms[j].txval != 0 || getob1.b2csa[i].itms.Count<10)
                        {
                            tblitems.Rows.Add(itm);
                            ik = ik + 1;
                        }
                    }
                }
                else
                {
                    // A null item list still yields one item row carrying only the identifying
                    // columns.
                    DataRow itm = tblitems.NewRow();
                    itm["codeno"] = Codeno;
                    itm["period"] = Period;
                    itm["invid"] = invid;
                    itm["inv_type"] = "B2CSA";
                    itm["srno"] = 1;
                    itm["supp_type"] = supp_type;
                    tblitems.Rows.Add(itm);

                }
                // If every item was dropped by the zero-amount rule, no row matches this filter,
                // and a row with all rates and amounts set to zero is added so the entry keeps at
                // least one item.
                DataView dv = tblitems.DefaultView;
                dv.RowFilter = "inv_type='B2CSA' and invid=" + r["invid"].ToString();
                if (dv.Count == 0)
                {
                    DataRow oitm = tblitems.NewRow();
                    oitm["codeno"] = Codeno;
                    oitm["period"] = Period;
                    oitm["invid"] = invid;
                    oitm["inv_type"] = "B2CSA";
                    oitm["irt"] = 0;
                    oitm["iamt"] = 0;
                    oitm["crt"] = 0;
                    oitm["camt"] = 0;
                    oitm["srt"] = 0;
                    oitm["samt"] = 0;
                    oitm["csrt"] = 0;
                    oitm["csamt"] = 0;
                    oitm["srno"] = 1;
                    oitm["supp_type"] = supp_type;
                    tblitems.Rows.Add(oitm);
                }
                // The header row is added after its items.
                tblb2csa.Rows.Add(r);

            }
        }
    }
}
