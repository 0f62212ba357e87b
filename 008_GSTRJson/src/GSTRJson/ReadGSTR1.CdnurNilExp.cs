/*
 * Turns GST return JSON sections into rows of the class's DataTables: credit/debit notes (amended
 * registered, unregistered, amended unregistered), nil-rated supplies and exports. Each reader
 * first skips input that is the bare marker "est" or is not wrapped in braces. It then
 * deserializes the input with Newtonsoft.Json and walks the nested lists, writing one header row
 * per note or invoice and one row per item into tblitems. Header and item rows are tied by the
 * shared invid counter, and header totals are summed in the class fields txval, iamt, camt, samt
 * and csamt. Codeno, Period, supp_type and Formno must be set before any reader runs, because
 * every row copies them or branches on them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Data.OleDb;
using GSTExtLib;

using ImportExportLibrary;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Reads amended notes issued to registered parties into tblcdn (one row per note) and
        /// tblitems (one row per item). Resets invid to zero before looping, so the invids written
        /// by this reader run from 1 upward.
        /// </summary>
        private void Readcdnra(string jstr)
        {
            // After trimming, the exact marker "est" (in any case) and any text that does not both
            // start with "{" and end with "}" make the method return without touching any table.
            if (jstr.Trim().ToLower() == "est")
                return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }

            // Formatting only affects output, so for this read the setting that matters is
            // NullValueHandling.Ignore: JSON nulls leave the target members at their defaults.
            JsonSerializerSettings jsSetting = new JsonSerializerSettings();
            jsSetting.Formatting = Formatting.Indented;
            jsSetting.NullValueHandling = NullValueHandling.Ignore;
            // The result groups notes by counterparty: cdnra is a list of counterparties, and each
            // counterparty has its own nt list of notes.
            CdnaClass cdna=JsonConvert.DeserializeObject<CdnaClass>(Cdnra, jsSetting);

            invid = 0;
            // The outer loop runs per counterparty and the inner loop per note. Example: two
            // counterparties with 2 and 1 notes produce header rows with invids 1, 2 and 3.
            for (int cdnidx = 0; cdnidx < cdna.cdnra.Count; cdnidx++)
            {
                for (int ntidx = 0; ntidx < cdna.cdnra[cdnidx].nt.Count; ntidx++)
                {
                    // Zeroes the five running totals so that each note's header sums only its own
                    // items, not those of the previous note.
                    txval = iamt = camt = samt = csamt = 0;
                    DataRow drCDN = tblcdn.NewRow();
                    // invid is advanced before any item row is built, so the items below carry the
                    // same id as this header.
                    invid++; 
                    drCDN["codeno"] = Codeno; drCDN["period"] = Period;

                    // ctin and cfs come from the counterparty level, so every note of that
                    // counterparty repeats them.
                    drCDN["ctin"] = cdna.cdnra[cdnidx].ctin;

                    drCDN["invtype"] = "CDNA";

                    drCDN["flag"] = cdna.cdnra[cdnidx].nt[ntidx].flag;
                    drCDN["chksum"] = cdna.cdnra[cdnidx].nt[ntidx].chksum;
                    drCDN["ntty"] = cdna.cdnra[cdnidx].nt[ntidx].ntty;
                    drCDN["cfs"] = cdna.cdnra[cdnidx].cfs;
                    // Optional fields are written only when non-empty, so an empty string leaves
                    // the column at its existing value instead of storing "".
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].cfs3b)) { drCDN["cfs3b"] = cdna.cdnra[cdnidx].cfs3b; }
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].dtcancel)) { drCDN["dtcancel"] = cdna.cdnra[cdnidx].dtcancel; }
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].fldtr1)) { drCDN["fldtr1"] = cdna.cdnra[cdnidx].fldtr1; }
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].flprdr1)) { drCDN["flprdr1"] = cdna.cdnra[cdnidx].flprdr1; }
                    drCDN["nt_num"] = cdna.cdnra[cdnidx].nt[ntidx].nt_num;
                    drCDN["nt_dt"] = cdna.cdnra[cdnidx].nt[ntidx].nt_dt;
                    drCDN["ont_num"] = cdna.cdnra[cdnidx].nt[ntidx].ont_num;
                    drCDN["ont_dt"] = cdna.cdnra[cdnidx].nt[ntidx].ont_dt;

                    drCDN["rsn"] = cdna.cdnra[cdnidx].nt[ntidx].rsn;
                    drCDN["inum"] = cdna.cdnra[cdnidx].nt[ntidx].inum;
                    drCDN["idt"] = cdna.cdnra[cdnidx].nt[ntidx].idt;
                    drCDN["val"] = cdna.cdnra[cdnidx].nt[ntidx].val;
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].nt[ntidx].pos)) { drCDN["pos"] = cdna.cdnra[cdnidx].nt[ntidx].pos; }
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].nt[ntidx].rchrg)) { drCDN["rchrg"] = cdna.cdnra[cdnidx].nt[ntidx].rchrg; }
                    // The raw inv_typ code is converted through GetInvNatureForDB on a new GSTR
                    // instance before it is stored in typ; empty codes leave typ unset.
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].nt[ntidx].inv_typ)) { drCDN["typ"] = new GSTR().GetInvNatureForDB(cdna.cdnra[cdnidx].nt[ntidx].inv_typ); }
                    if (!string.IsNullOrEmpty(cdna.cdnra[cdnidx].nt[ntidx].d_flag)) { drCDN["d_flag"] = cdna.cdnra[cdnidx].nt[ntidx].d_flag; }

                    // A note with a null or empty itms list still gets its header row, with all
                    // five totals at zero.
                    if (cdna.cdnra[cdnidx].nt[ntidx].itms != null && cdna.cdnra[cdnidx].nt[ntidx].itms.Count > 0)
                    {
                        for (int itemidx = 0; itemidx < cdna.cdnra[cdnidx].nt[ntidx].itms.Count; itemidx++)
                        {
                            DataRow drItem = tblitems.NewRow();
                            // Items carry the lower-case "cdna" in inv_type, while the header uses
                            // "CDNA" in invtype.
                            drItem["codeno"] = Codeno; drItem["period"] = Period; drItem["invid"] = invid; drItem["inv_type"] = "cdna";
                            // The JSON item number fills both num and srno.
                            drItem["num"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].num;
                            drItem["inum"] = cdna.cdnra[cdnidx].nt[ntidx].inum;
                            drItem["srno"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].num;
                            drItem["supp_type"] = supp_type;
                            drItem["ctin"] = cdna.cdnra[cdnidx].ctin;

                            // txval is stored as text on the item row, but it is added to the
                            // header total as a number through ConvertTodbl.
                            drItem["txval"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.txval.ToString();
                            txval += ConvertTodbl(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.txval);

                            // A positive iamt puts the whole rate in irt. Otherwise a nonzero rt
                            // is split evenly into crt and srt; for example, rt 18 with iamt 0
                            // gives crt "9" and srt "9". Zero iamt with zero rt leaves all three
                            // rate columns unset.
                            if (cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.iamt != 0 && cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.iamt > 0)
                            {
                                drItem["irt"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.rt.ToString();
                            }
                            else if (cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.rt != 0)
                            {
                                drItem["crt"] = Convert.ToString(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.rt / 2);
                                drItem["srt"] = Convert.ToString(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.rt / 2);
                            }
                            drItem["iamt"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.iamt;
                            iamt += ConvertTodbl(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.iamt);
                            drItem["camt"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.camt;
                            camt += ConvertTodbl(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.camt);
                            drItem["samt"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.samt;
                            samt += ConvertTodbl(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.samt);
                            drItem["csamt"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.csamt;
                            csamt += ConvertTodbl(cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.csamt);

                            // ITC columns are filled only when supp_type is "in" and Formno is
                            // "2"; in every other case elg and the tx_ columns stay unset.
                            if (supp_type == "in" && Formno == "2")
                            {
                                string elig = "";
                                // elg is lower-cased before matching, so "IP" and "ip" both map to
                                // Input. A missing itc block or a null elg gives "", which falls
                                // to the default branch.
                                if (cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc != null)
                                    elig = (cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc.elg ?? "").ToLower();
                                if (elig == "ip")
                                {
                                    drItem["elg"] = "Input";
                                }
                                else if (elig == "is")
                                {
                                    drItem["elg"] = "Input Service";
                                }
                                else if (elig == "cp")
                                {
                                    drItem["elg"] = "Capital";
                                }
                                else if (elig == "no")
                                {
                                    drItem["elg"] = "Ineligible";
                                }

                                else
                                {
                                    drItem["elg"] = "Input";
                                }
                                // With an itc block, the claimed amounts come from it. Without
                                // one, the item's own tax amounts are copied as the claim and elg
                                // is set to Input again.
                                if (cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc != null)
                                {
                                    drItem["tx_i"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc.tx_i;
                                    drItem["tx_c"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc.tx_c;
                                    drItem["tx_s"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc.tx_s;
                                    drItem["tx_cs"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itc.tx_cs;
                                }
                                else
                                {
                                    drItem["tx_i"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.iamt;
                                    drItem["tx_c"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.camt;
                                    drItem["tx_s"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.samt;
                                    drItem["tx_cs"] = cdna.cdnra[cdnidx].nt[ntidx].itms[itemidx].itm_det.csamt;
                                    drItem["elg"] = "Input";
                                }
                            }

                            // Every item row is stored whatever its amounts, unlike the amended
                            // unregistered reader, which drops zero items.
                            tblitems.Rows.Add(drItem);
                        }
                    }

                    // The totals are written only after the item loop, so the header reflects the
                    // sum over all of this note's items.
                    drCDN["txval"] = txval;
                    drCDN["iamt"] = iamt;
                    drCDN["camt"] = camt;
                    drCDN["samt"] = samt;
                    drCDN["csamt"] = csamt;
                    drCDN["supp_type"] = supp_type;

                    drCDN["invid"] = invid;

                    tblcdn.Rows.Add(drCDN);
                }
            }
        }

        /// <summary>
        /// Reads notes for unregistered recipients. Each cdnur entry is one note with its items
        /// directly below it, so there is no counterparty level. invid is not reset here: numbering
        /// continues from whatever value the counter already holds.
        /// </summary>
        private void Readcdnur(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }

            JsonSerializerSettings jsSetting = new JsonSerializerSettings();
            jsSetting.Formatting = Formatting.Indented;
            jsSetting.NullValueHandling = NullValueHandling.Ignore;
            // Unlike Readcdnra, this method parses jstr itself into CdnurClass.
            CdnurClass cdnur = JsonConvert.DeserializeObject<CdnurClass>(jstr, jsSetting);

            for (int cdnidx = 0; cdnidx < cdnur.cdnur.Count; cdnidx++)
            {
                {
                    txval = iamt = camt = samt = csamt = 0;
                    DataRow drCDN = tblcdn.NewRow();
                    invid++; 
                    drCDN["codeno"] = Codeno; drCDN["period"] = Period;

                    // With no registered counterparty, ctin is stored as an empty string.
                    drCDN["ctin"] = "";

                    drCDN["invtype"] = "CDNUR";

                    drCDN["flag"] = cdnur.cdnur[cdnidx].flag;
                    drCDN["chksum"] = cdnur.cdnur[cdnidx].chksum;
                    drCDN["ntty"] = cdnur.cdnur[cdnidx].ntty;
                    // Under Formno "4" each note is marked with updby "R"; for other forms that
                    // column is left unset.
                    if (Formno == "4")
                    {
                        drCDN["updby"] = "R";
                    }
                    drCDN["nt_num"] = cdnur.cdnur[cdnidx].nt_num;
                    drCDN["nt_dt"] = cdnur.cdnur[cdnidx].nt_dt;

                    drCDN["rsn"] = cdnur.cdnur[cdnidx].rsn;
                    drCDN["inum"] = cdnur.cdnur[cdnidx].inum;
                    drCDN["idt"] = cdnur.cdnur[cdnidx].idt;
                    drCDN["val"] = cdnur.cdnur[cdnidx].val;
                    drCDN["p_gst"] = cdnur.cdnur[cdnidx].p_gst;

                    // typ is copied as given, without the GetInvNatureForDB conversion used for
                    // amended registered notes.
                    drCDN["typ"] = cdnur.cdnur[cdnidx].typ;

                    if (!string.IsNullOrEmpty(cdnur.cdnur[cdnidx].pos)) { drCDN["pos"] = cdnur.cdnur[cdnidx].pos; }
                    if (!string.IsNullOrEmpty(cdnur.cdnur[cdnidx].d_flag)) { drCDN["d_flag"] = cdnur.cdnur[cdnidx].d_flag; }

                    // state_cd copies whatever pos now holds. When the JSON pos was empty, that is
                    // the column's prior value in string form, which is an empty string if it is
                    // DBNull.
                    drCDN["state_cd"] = drCDN["pos"].ToString();


                    if (cdnur.cdnur[cdnidx].itms != null && cdnur.cdnur[cdnidx].itms.Count > 0)
                    {
                        for (int itemidx = 0; itemidx < cdnur.cdnur[cdnidx].itms.Count; itemidx++)
                        {
                            DataRow drItem = tblitems.NewRow();
                            // Item rows use the lower-case "cdnur" and the header's invid.
                            drItem["codeno"] = Codeno; drItem["period"] = Period; drItem["invid"] = invid; drItem["inv_type"] = "cdnur";
                            drItem["num"] = cdnur.cdnur[cdnidx].itms[itemidx].num;
                            drItem["inum"] = cdnur.cdnur[cdnidx].inum;
                            drItem["srno"] = cdnur.cdnur[cdnidx].itms[itemidx].num;
                            drItem["supp_type"] = supp_type;

                            drItem["txval"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.txval.ToString();
                            txval += ConvertTodbl(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.txval);

                            // Same rate split as above: a positive iamt sends rt to irt, otherwise
                            // a nonzero rt is halved into crt and srt.
                            if (cdnur.cdnur[cdnidx].itms[itemidx].itm_det.iamt != 0 && cdnur.cdnur[cdnidx].itms[itemidx].itm_det.iamt > 0)
                            {
                                drItem["irt"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.rt.ToString();
                            }
                            else if (cdnur.cdnur[cdnidx].itms[itemidx].itm_det.rt != 0)
                            {
                                drItem["crt"] = Convert.ToString(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.rt / 2);
                                drItem["srt"] = Convert.ToString(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.rt / 2);
                            }

                            drItem["iamt"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.iamt;
                            iamt += ConvertTodbl(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.iamt);
                            drItem["camt"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.camt;
                            camt += ConvertTodbl(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.camt);
                            drItem["samt"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.samt;
                            samt += ConvertTodbl(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.samt);
                            drItem["csamt"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.csamt;

                            // cess is the last of the four amounts added to the header totals.
                            csamt += ConvertTodbl(cdnur.cdnur[cdnidx].itms[itemidx].itm_det.csamt);

                            // Unlike the amended-note reader, this one stores the itc elg code
                            // as given. An item without an itc block, when supp_type is "in" and
                            // Formno is "2", takes the credit from its own tax amounts.
                            if (supp_type == "in" && Formno == "2" && cdnur.cdnur[cdnidx].itms[itemidx].itc != null)
                            {
                                drItem["tx_i"] = cdnur.cdnur[cdnidx].itms[itemidx].itc.tx_i;
                                drItem["tx_c"] = cdnur.cdnur[cdnidx].itms[itemidx].itc.tx_c;
                                drItem["tx_s"] = cdnur.cdnur[cdnidx].itms[itemidx].itc.tx_s;
                                drItem["tx_cs"] = cdnur.cdnur[cdnidx].itms[itemidx].itc.tx_cs;
                                drItem["elg"] = cdnur.cdnur[cdnidx].itms[itemidx].itc.elg;
                            }
                            else if (supp_type == "in" && Formno == "2")
                            {
                                drItem["tx_i"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.iamt;
                                drItem["tx_c"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.camt;
                                drItem["tx_s"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.samt;
                                drItem["tx_cs"] = cdnur.cdnur[cdnidx].itms[itemidx].itm_det.csamt;
                                drItem["elg"] = "Input";
                            }

                            // Every item row is stored, including items whose amounts are all
                            // zero.
                            tblitems.Rows.Add(drItem);
                        }
                    }
                    // The header totals are set after the loop, so they cover all of this note's
                    // items.
                    drCDN["txval"] = txval;
                    drCDN["iamt"] = iamt;
                    drCDN["camt"] = camt;
                    drCDN["samt"] = samt;
                    drCDN["csamt"] = csamt;
                    drCDN["supp_type"] = supp_type;

                    drCDN["invid"] = invid;

                    tblcdn.Rows.Add(drCDN);
                }
            }
        }

        /// <summary>
        /// Reads amended notes for unregistered recipients. It follows Readcdnur but also copies
        /// the ont_ fields, sets no state_cd or updby, and drops item rows with no positive amount.
        /// invid continues from its current value.
        /// </summary>
        private void Readcdnura(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }

            JsonSerializerSettings jsSetting = new JsonSerializerSettings();
            jsSetting.Formatting = Formatting.Indented;
            jsSetting.NullValueHandling = NullValueHandling.Ignore;
            // Parses jstr into CdnuraClass, a flat list of notes.
            CdnuraClass cdnura = JsonConvert.DeserializeObject<CdnuraClass>(jstr, jsSetting);

            for (int cdnidx = 0; cdnidx < cdnura.cdnura.Count; cdnidx++)
            {
                {
                    // The header totals are cleared per note, so no amounts carry over from the
                    // previous note.
                    txval = iamt = camt = samt = csamt = 0;
                    DataRow drCDN = tblcdn.NewRow();
                    invid++; 
                    drCDN["codeno"] = Codeno; drCDN["period"] = Period;

                    drCDN["ctin"] = "";

                    drCDN["invtype"] = "CDNURA";

                    drCDN["flag"] = cdnura.cdnura[cdnidx].flag;
                    drCDN["chksum"] = cdnura.cdnura[cdnidx].chksum;
                    drCDN["ntty"] = cdnura.cdnura[cdnidx].ntty;
                    drCDN["nt_num"] = cdnura.cdnura[cdnidx].nt_num;
                    drCDN["nt_dt"] = cdnura.cdnura[cdnidx].nt_dt;
                    drCDN["ont_num"] = cdnura.cdnura[cdnidx].ont_num;
                    drCDN["ont_dt"] = cdnura.cdnura[cdnidx].ont_dt;

                    drCDN["rsn"] = cdnura.cdnura[cdnidx].rsn;
                    drCDN["inum"] = cdnura.cdnura[cdnidx].inum;
                    drCDN["idt"] = cdnura.cdnura[cdnidx].idt;
                    drCDN["val"] = cdnura.cdnura[cdnidx].val;
                    drCDN["p_gst"] = cdnura.cdnura[cdnidx].p_gst;

                    drCDN["typ"] = cdnura.cdnura[cdnidx].typ;

                    // pos and d_flag are written only when non-empty.
                    if (!string.IsNullOrEmpty(cdnura.cdnura[cdnidx].pos)) { drCDN["pos"] = cdnura.cdnura[cdnidx].pos; }
                    if (!string.IsNullOrEmpty(cdnura.cdnura[cdnidx].d_flag)) { drCDN["d_flag"] = cdnura.cdnura[cdnidx].d_flag; }


                    if (cdnura.cdnura[cdnidx].itms != null && cdnura.cdnura[cdnidx].itms.Count > 0)
                    {
                        for (int itemidx = 0; itemidx < cdnura.cdnura[cdnidx].itms.Count; itemidx++)
                        {
                            // gstsum and taxsum are reset for each item and decide only whether
                            // that item row is kept.
                            double gstsum = 0, taxsum = 0;
                            DataRow drItem = tblitems.NewRow();
                            drItem["codeno"] = Codeno; drItem["period"] = Period; drItem["invid"] = invid; drItem["inv_type"] = "cdnura";
                            drItem["num"] = cdnura.cdnura[cdnidx].itms[itemidx].num;
                            drItem["inum"] = cdnura.cdnura[cdnidx].inum;
                            drItem["srno"] = cdnura.cdnura[cdnidx].itms[itemidx].num;
                            drItem["supp_type"] = supp_type;

                            drItem["txval"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.txval.ToString();
                            // taxsum holds the item's txval alone, while the header txval total
                            // accumulates the same value regardless of the filter below.
                            taxsum = ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.txval);
                            txval += ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.txval);

                            if (cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt != 0 && cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt > 0)
                            {
                                drItem["irt"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.rt.ToString();
                            }
                            else if (cdnura.cdnura[cdnidx].itms[itemidx].itm_det.rt != 0)
                            {
                                drItem["crt"] = Convert.ToString(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.rt / 2);
                                drItem["srt"] = Convert.ToString(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.rt / 2);
                            }

                            drItem["iamt"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt;
                            // gstsum adds the raw tax amounts directly, while the header totals go
                            // through ConvertTodbl.
                            gstsum = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt;
                            iamt += ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt);
                            drItem["camt"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.camt;
                            gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itm_det.camt;
                            camt += ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.camt);
                            drItem["samt"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.samt;
                            gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itm_det.samt;
                            samt += ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.samt);
                            drItem["csamt"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.csamt;

                            gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itm_det.csamt;

                            csamt += ConvertTodbl(cdnura.cdnura[cdnidx].itms[itemidx].itm_det.csamt);

                            // When an itc block is present, the claimed amounts are also added
                            // into gstsum. An item with zero tax but a positive claimed credit
                            // therefore still passes the filter.
                            if (supp_type == "in" && Formno == "2" && cdnura.cdnura[cdnidx].itms[itemidx].itc != null)
                            {
                                drItem["tx_i"] = cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_i;
                                gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_i;
                                drItem["tx_c"] = cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_c;
                                gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_c;
                                drItem["tx_s"] = cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_s;
                                gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_s;
                                drItem["tx_cs"] = cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_cs;
                                gstsum += cdnura.cdnura[cdnidx].itms[itemidx].itc.tx_cs;
                                drItem["elg"] = cdnura.cdnura[cdnidx].itms[itemidx].itc.elg;
                            }
                            else if (supp_type == "in" && Formno == "2")
                            {
                                drItem["tx_i"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.iamt;
                                drItem["tx_c"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.camt;
                                drItem["tx_s"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.samt;
                                drItem["tx_cs"] = cdnura.cdnura[cdnidx].itms[itemidx].itm_det.csamt;
                                drItem["elg"] = "Input";
                            }
                            // An item row is stored only if gstsum or taxsum is positive. Example:
                            // txval -50 with all taxes 0 gives taxsum -50 and gstsum 0, so the row
                            // is dropped, yet the header txval has already gone down by 50. A note
                            // whose items all fail still gets its header row.
                            if (gstsum > 0 || taxsum > 0)
                            {
                                tblitems.Rows.Add(drItem);
                            }
                        }
                    }
                    // The header is completed after the loop with the totals of all items,
                    // including the dropped ones.
                    drCDN["supp_type"] = supp_type;
                    drCDN["invid"] = invid;
                    drCDN["txval"] = txval;
                    drCDN["iamt"] = iamt;
                    drCDN["camt"] = camt;
                    drCDN["samt"] = samt;
                    drCDN["csamt"] = csamt;

                    tblcdn.Rows.Add(drCDN);
                }
            }
        }

        /// <summary>
        /// Reads nil-rated, exempt and non-GST supply figures into tblnil. The JSON layout is
        /// chosen by Formno: "2" reads inter/intra blocks and "1" reads a per-supply-type list. Any
        /// other Formno writes nothing.
        /// </summary>
        private void ReadNill(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }

            // Under Formno "2", the inter and intra blocks each yield at most one row, labelled
            // INTER and INTRA in ty. A missing block adds no row.
            if (string.IsNullOrEmpty(jstr)==false && Formno == "2")
            {
                JsonSerializerSettings jsSetting = new JsonSerializerSettings();
                jsSetting.Formatting = Formatting.Indented;
                jsSetting.NullValueHandling = NullValueHandling.Ignore;
                NilSupplyClass ns = JsonConvert.DeserializeObject<NilSupplyClass>(jstr, jsSetting);

                if (ns.nil_supplies.inter != null)
                {
                    // The four amount fields are copied as given; no totals are accumulated for
                    // nil supplies.
                    DataRow drinter = tblnil.NewRow();
                    drinter["codeno"] = Codeno; drinter["period"] = Period;
                    drinter["ty"] = "INTER";
                    drinter["cpddr"] = ns.nil_supplies.inter.cpddr;
                    drinter["ngsply"] = ns.nil_supplies.inter.ngsply;
                    drinter["exptdsply"] = ns.nil_supplies.inter.exptdsply;
                    drinter["nilsply"] = ns.nil_supplies.inter.nilsply;
                    drinter["supp_type"] = supp_type;

                    tblnil.Rows.Add(drinter);
                }

                if (ns.nil_supplies.intra != null)
                {
                    DataRow drintra = tblnil.NewRow();
                    drintra["codeno"] = Codeno; drintra["period"] = Period;
                    drintra["ty"] = "INTRA";
                    drintra["cpddr"] = ns.nil_supplies.intra.cpddr;
                    drintra["ngsply"] = ns.nil_supplies.intra.ngsply;
                    drintra["exptdsply"] = ns.nil_supplies.intra.exptdsply;
                    drintra["nilsply"] = ns.nil_supplies.intra.nilsply;
                    drintra["supp_type"] = supp_type;

                    tblnil.Rows.Add(drintra);
                }
            }
            else if (string.IsNullOrEmpty(jstr)==false && Formno == "1")
            {
                JsonSerializerSettings jsSetting = new JsonSerializerSettings();
                jsSetting.Formatting = Formatting.Indented;
                jsSetting.NullValueHandling = NullValueHandling.Ignore;
                getnildt nil = JsonConvert.DeserializeObject<getnildt>(jstr, jsSetting);
                // The method filters the table's DefaultView, so the RowFilter stays set on
                // tblnil.DefaultView after the method returns and affects any other reader of that
                // view.
                DataView nv = tblnil.DefaultView;
                
                for (int nilidx = 0; nilidx < nil.nil.inv.Length; nilidx++)
                {
                    // Single quotes are doubled to escape them inside the filter literal.
                    // Concatenating with "" turns a null sply_ty into an empty string instead of
                    // throwing.
                    nv.RowFilter = "sply_ty='"+ ("" + nil.nil.inv[nilidx].sply_ty).Replace("'", "''") +"'";

                    DataRow dr;
                    // With no match, a new detached row is created; otherwise the first matching
                    // row is reused, so a repeated supply type accumulates into it.
                    if (nv.Count == 0)
                    {
                        dr = tblnil.NewRow();
                    }
                    else
                    {
                        dr = nv[0].Row;
                    }
                    
                    dr["codeno"] = Codeno; dr["period"] = Period;
                    // The supply type is written to both ty and sply_ty, and the filter above
                    // matches on sply_ty.
                    dr["ty"] = nil.nil.inv[nilidx].sply_ty;
                    // Each amount is added to the row's current value. Example: two entries of the
                    // same sply_ty with nil_amt 100 and 40 end as one row holding 140 in nil_amt,
                    // starting from what ConvertTodbl makes of the new row's empty column.
                    dr["nil_amt"] = ConvertTodbl(dr["nil_amt"]) + ConvertTodbl(nil.nil.inv[nilidx].nil_amt);
                    dr["expt_amt"] = ConvertTodbl(dr["expt_amt"]) + ConvertTodbl(nil.nil.inv[nilidx].expt_amt);
                    dr["ngsup_amt"] = ConvertTodbl(dr["ngsup_amt"]) + ConvertTodbl(nil.nil.inv[nilidx].ngsup_amt);
                    dr["sply_ty"] = nil.nil.inv[nilidx].sply_ty;
                    dr["supp_type"] = supp_type;

                    // nv.Count is read again here. A new row is still detached and outside the
                    // view, so the count stays zero and the row is added exactly once; a reused
                    // row is already in the table.
                    if (nv.Count == 0)
                    {
                        tblnil.Rows.Add(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Reads export invoices into tblinvoice (headers) and tblitems (items), accepting two JSON
        /// layouts. invid is reset to zero, and each invoice uses invid + 1 before the counter is
        /// advanced, so ids start at 1.
        /// </summary>
        private void ReadExp(string jstr)
        {
            if (jstr.Trim().ToLower() == "est")
                return;
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }

            invid = 0;
            JsonSerializerSettings jsSetting = new JsonSerializerSettings();
            jsSetting.Formatting = Formatting.Indented;
            jsSetting.NullValueHandling = NullValueHandling.Ignore;
            // The first attempt reads the nested layout: exp groups, each with an export type and
            // an inv list.
            getexp ge = JsonConvert.DeserializeObject<getexp>(jstr, jsSetting);

            // The layout is detected from the first group only. If that group has an inv list, the
            // nested branch runs. Otherwise, including when exp is empty, the text is parsed again
            // as the flat getExpExt layout.
            if (ge.exp.Length > 0 && ge.exp[0].inv != null)
            {
                for (int expidx = 0; expidx < ge.exp.Length; expidx++)
                {
                    for (int invidx = 0; invidx < ge.exp[expidx].inv.Length; invidx++)
                    {
                        DataRow dr = tblinvoice.NewRow();
                        dr["codeno"] = Codeno; dr["period"] = Period;
                        dr["ctin"] = "";
                        dr["invtype"] = "EXP";
                        // The group's export type is repeated on every invoice in that group.
                        dr["ex_tp"] = ge.exp[expidx].exp_typ;

                        dr["chksum"] = ge.exp[expidx].inv[invidx].chksum;
                        dr["inum"] = ge.exp[expidx].inv[invidx].inum;
                        dr["idt"] = ge.exp[expidx].inv[invidx].idt;
                        dr["val"] = ge.exp[expidx].inv[invidx].val;
                        // The same sbpcode value fills both sbpcode and portcd.
                        dr["sbpcode"] = ge.exp[expidx].inv[invidx].sbpcode;
                        dr["portcd"] = ge.exp[expidx].inv[invidx].sbpcode;
                        dr["sbnum"] = ge.exp[expidx].inv[invidx].sbnum;
                        // The text "01-01-0001" is not stored, which leaves sbdt at its column
                        // value.
                        if (ge.exp[expidx].inv[invidx].sbdt != "01-01-0001")
                        {
                            dr["sbdt"] = ge.exp[expidx].inv[invidx].sbdt;
                        }
                        dr["prs"] = ge.exp[expidx].inv[invidx].prs;

                        // Every export header gets pos "99", in both layouts.
                        dr["pos"] = "99";

                        dr["supp_type"] = supp_type;
                        // Header and items use invid + 1, and invid is incremented only after the
                        // header is added. Example: the first invoice gets id 1 and the counter
                        // becomes 1, so the next invoice gets 2.
                        dr["invid"] = invid + 1;
                        // The _avbl fields are cleared along with the totals, though this reader
                        // does not otherwise use them.
                        txval=iamt=camt=samt=csamt=iamt_avbl=camt_avbl=samt_avbl=csamt_avbl = 0;
                        if (ge.exp[expidx].inv[invidx].itms != null && ge.exp[expidx].inv[invidx].itms.Length > 0)
                        {
                            for (int itemidx = 0; itemidx < ge.exp[expidx].inv[invidx].itms.Length; itemidx++)
                            {
                                DataRow drItem = tblitems.NewRow();
                                drItem["codeno"] = Codeno; drItem["period"] = Period; drItem["invid"] = invid+1; drItem["inv_type"] = "EXP";
                                // Items are numbered by their position (1, 2, ...) rather than by
                                // a number taken from the JSON.
                                drItem["num"] = (itemidx + 1);
                                drItem["srno"] = (itemidx + 1);
                                drItem["inum"] = ge.exp[expidx].inv[invidx].inum;
                                drItem["supp_type"] = supp_type;

                                drItem["txval"] = ge.exp[expidx].inv[invidx].itms[itemidx].txval.ToString();
                                txval += ConvertTodbl(ge.exp[expidx].inv[invidx].itms[itemidx].txval);
                                // Exports carry only integrated tax and cess, so the whole rate
                                // goes to irt with no split.
                                drItem["irt"] = ge.exp[expidx].inv[invidx].itms[itemidx].rt.ToString();
                                drItem["iamt"] = ge.exp[expidx].inv[invidx].itms[itemidx].iamt.ToString();
                                iamt += ConvertTodbl(ge.exp[expidx].inv[invidx].itms[itemidx].iamt);
                                drItem["csamt"] = ge.exp[expidx].inv[invidx].itms[itemidx].csamt.ToString();
                                csamt += ConvertTodbl(ge.exp[expidx].inv[invidx].itms[itemidx].csamt);

                                tblitems.Rows.Add(drItem);
                            }
                        }

                        dr["txval"] = txval;
                        dr["iamt"] = iamt;
                        // camt and samt are fixed at 0; only txval, iamt and csamt are
                        // accumulated.
                        dr["camt"] = 0;
                        dr["samt"] = 0;
                        dr["csamt"] = csamt;

                        tblinvoice.Rows.Add(dr);
                        invid++;
                    }
                }
            }
            else
            {
                // Flat layout: each exp entry is one invoice with its items and no export type, so
                // ex_tp and portcd stay unset.
                getExpExt ex = JsonConvert.DeserializeObject<getExpExt>(jstr, jsSetting);
                for (int expidx = 0; expidx < ex.exp.Count; expidx++)
                {
                    DataRow dr = tblinvoice.NewRow();
                    dr["codeno"] = Codeno; dr["period"] = Period;
                    dr["ctin"] = "";
                    dr["invtype"] = "EXP";
                    dr["chksum"] = ex.exp[expidx].chksum;
                    dr["inum"] = ex.exp[expidx].inum;
                    dr["idt"] = ex.exp[expidx].idt;
                    dr["val"] = ex.exp[expidx].val;
                    dr["sbpcode"] = ex.exp[expidx].sbpcode;
                    dr["sbnum"] = ex.exp[expidx].sbnum;
                    // sbdt is copied here without the "01-01-0001" check used in the nested
                    // branch.
                    dr["sbdt"] = ex.exp[expidx].sbdt;

                    dr["pos"] = "99";

                    dr["supp_type"] = supp_type;
                    dr["invid"] = invid + 1;
                    txval = iamt = camt = samt = csamt = iamt_avbl = camt_avbl = samt_avbl = csamt_avbl = 0;
                    // Items are read like the nested branch, but this layout's items contribute no
                    // cess.
                    if (ex.exp[expidx].itms != null && ex.exp[expidx].itms.Count > 0)
                    {
                        for (int itemidx = 0; itemidx < ex.exp[expidx].itms.Count; itemidx++)
                        {
                            DataRow drItem = tblitems.NewRow();
                            drItem["codeno"] = Codeno; drItem["period"] = Period; drItem["invid"] = invid+1; drItem["inv_type"] = "EXP";
                            drItem["num"] = (itemidx + 1);
                            drItem["srno"] = (itemidx + 1);
                            drItem["inum"] = ex.exp[expidx].inum;
                            drItem["supp_type"] = supp_type;

                            drItem["txval"] = ex.exp[expidx].itms[itemidx].txval.ToString();
                            txval += ConvertTodbl(ex.exp[expidx].itms[itemidx].txval);
                            drItem["irt"] = ex.exp[expidx].itms[itemidx].rt.ToString();
                            drItem["iamt"] = ex.exp[expidx].itms[itemidx].iamt.ToString();
                            iamt += ConvertTodbl(ex.exp[expidx].itms[itemidx].iamt);
                            tblitems.Rows.Add(drItem);
                        }
                    }
                    // Header csamt is fixed at 0 in this layout, and the totals cover all of the
                    // invoice's items.
                    dr["txval"] = txval;
                    dr["iamt"] = iamt;
                    dr["camt"] = 0;
                    dr["samt"] = 0;
                    dr["csamt"] = 0;

                    tblinvoice.Rows.Add(dr);
                    // The counter is advanced after each header so that the next invoice's invid +
                    // 1 is unique within this call.
                    invid++;
                }
            }
        }
    }
}
