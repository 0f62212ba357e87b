/*
 * Turns one JSON string of note records into rows of two DataTables: tblcdn gets one row per note
 * and tblitems gets one row per line item. The two are linked by a running invid counter that
 * restarts at zero on each call. The JSON shape is picked in stages. For Formno "2", text
 * containing both "itc" and "elg" is read as CdnClass, and other text as CdnClass2a, falling back
 * to ReadCdnV2 if parsing fails. Any other Formno reads CdnClass1 (falling back to ReadCdnrV2), or
 * CdnClass1Ext.RootObject when that has no usable nt list. Every branch walks the items, sums five
 * amounts into class-level accumulators and writes the sums onto the note row after its items.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        //-------------------Read JSON STR-------------------

        private void Readcdnr(string jstr)
        {

            // A trimmed, case-insensitive "est" returns at once, before invid is reset, so tblcdn,
            // tblitems and the counter are left exactly as the previous call left them.
            if (jstr.Trim().ToLower() == "est")
            {
                return;
            }
            // Only text whose trimmed form both starts with "{" and ends with "}" goes on. A
            // top-level JSON array, or text with anything outside the braces, returns without
            // adding rows.
            if (jstr.Trim().StartsWith("{") == false || jstr.Trim().EndsWith("}") == false)
            {
                return;
            }
            // Indented formatting only affects writing JSON. For reading, the setting that matters
            // is NullValueHandling.Ignore, which skips JSON nulls so the target members keep
            // whatever values they were constructed with. The same settings object is handed to
            // ReadCdnV2 and ReadCdnrV2 on fallback.
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.Indented,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            };
            
            // invid is incremented before each note row, so the first note of a call gets 1. Each
            // item row copies the current value, tying it to its note. For example, two notes with
            // 3 and 1 items give note invids 1 and 2 and item invids 1, 1, 1, 2.
            invid = 0;
            // The branch is chosen by plain substring search, not by JSON structure. IndexOf
            // greater than 0 holds if "itc" and "elg" appear anywhere in the text, inside keys or
            // values. Position 0 can never match, because the text was already checked to start
            // with "{".
            if (Formno == "2" && jstr.IndexOf("itc") > 0 && jstr.IndexOf("elg") > 0)
            {
                CdnClass cdnClass = new CdnClass();
                // A deserialization exception in this branch returns with no rows and no fallback
                // reader, unlike the CdnClass2a and CdnClass1 branches below.
                try
                {
                    cdnClass = Newtonsoft.Json.JsonConvert.DeserializeObject<CdnClass>(jstr, settings);
                }
                catch { return; }
                // The outer loop walks cdn entries and the inner loop walks each entry's nt list.
                // Each nt element becomes exactly one tblcdn row.
                for (int i = 0; i < cdnClass.cdn.Count; i++)
                {
                    for (int j = 0; j < cdnClass.cdn[i].nt.Count; j++)
                    {
                        // The five totals are reset for every note, so sums from the previous note
                        // never carry into this one.
                        csamt = samt = camt = iamt = txval = 0;

                        // NewRow returns a detached row with tblcdn's columns. It is added only
                        // after the totals are set, and any column not assigned below keeps its
                        // DataColumn default.
                        DataRow row = tblcdn.NewRow();
                        invid++;
                        row["codeno"] = Codeno;
                        row["period"] = Period;
                        row["ctin"] = cdnClass.cdn[i].ctin;
                        row["cfs"] = cdnClass.cdn[i].cfs;
                        // cfs3b takes the first non-empty of three values: the entry-level cfs3b,
                        // then the nt-level cfs3b, then the nt-level cfs. For example, an entry
                        // cfs3b of "" with an nt cfs3b of "Y" stores "Y". If all three are null or
                        // empty, the column stays unset.
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].cfs3b))
                        {
                            row["cfs3b"] = cdnClass.cdn[i].cfs3b;
                        }
                        else if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].cfs3b))
                        {
                            row["cfs3b"] = cdnClass.cdn[i].nt[j].cfs3b;
                        }
                        else if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].cfs))
                        {
                            row["cfs3b"] = cdnClass.cdn[i].nt[j].cfs;
                        }
                        // dtcancel, fldtr1 and flprdr1 follow the same precedence. The entry-level
                        // value wins, and the nt-level value is used only when the entry-level one
                        // is null or empty.
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].dtcancel))
                        {
                            row["dtcancel"] = cdnClass.cdn[i].dtcancel;
                        }
                        else if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].dtcancel))
                        {
                            row["dtcancel"] = cdnClass.cdn[i].nt[j].dtcancel;
                        }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].fldtr1))
                        {
                            row["fldtr1"] = cdnClass.cdn[i].fldtr1;
                        }
                        else if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].fldtr1))
                        {
                            row["fldtr1"] = cdnClass.cdn[i].nt[j].fldtr1;
                        }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].flprdr1))
                        {
                            row["flprdr1"] = cdnClass.cdn[i].flprdr1;
                        }
                        else if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].flprdr1))
                        {
                            row["flprdr1"] = cdnClass.cdn[i].nt[j].flprdr1;
                        }

                        // invtype is fixed to "CDN" for every note row in all four branches.
                        row["invtype"] = "CDN";
                        // Here "flag" is taken from the nt cflag member and "lastflag" from the nt
                        // flag member. The CdnClass2a and CdnClass1 branches instead put nt flag
                        // into "flag" and never write "lastflag".
                        row["flag"] = cdnClass.cdn[i].nt[j].cflag;
                        row["lastflag"] = cdnClass.cdn[i].nt[j].flag;
                        row["updby"] = cdnClass.cdn[i].nt[j].updby;
                        row["chksum"] = cdnClass.cdn[i].nt[j].chksum;
                        row["ntty"] = cdnClass.cdn[i].nt[j].ntty;
                        row["nt_num"] = cdnClass.cdn[i].nt[j].nt_num;
                        row["nt_dt"] = cdnClass.cdn[i].nt[j].nt_dt;
                        row["rsn"] = cdnClass.cdn[i].nt[j].rsn;
                        row["inum"] = cdnClass.cdn[i].nt[j].inum;
                        row["idt"] = cdnClass.cdn[i].nt[j].idt;
                        row["val"] = cdnClass.cdn[i].nt[j].val;
                        row["p_gst"] = cdnClass.cdn[i].nt[j].p_gst;
                        // These four columns are written only when the source string is non-empty,
                        // so an empty string and a missing value both leave the column at its
                        // default. typ is converted through a new GSTR instance's
                        // GetInvNatureForDB for each note.
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].pos)) { row["pos"] = cdnClass.cdn[i].nt[j].pos; }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].rchrg)) { row["rchrg"] = cdnClass.cdn[i].nt[j].rchrg; }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].inv_typ)) { row["typ"] = new GSTR().GetInvNatureForDB(cdnClass.cdn[i].nt[j].inv_typ); }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].d_flag)) { row["d_flag"] = cdnClass.cdn[i].nt[j].d_flag; }
                        // A note whose itms is null or empty still gets a note row, with all five
                        // totals at 0.
                        if (cdnClass.cdn[i].nt[j].itms != null && cdnClass.cdn[i].nt[j].itms.Count > 0)
                        {
                            // Each item row stores num in both "num" and "srno". It also repeats
                            // the note's inum and the entry's ctin alongside the shared invid.
                            for (int k = 0; k < cdnClass.cdn[i].nt[j].itms.Count; k++)
                            {
                                DataRow trow = tblitems.NewRow();
                                trow["codeno"] = Codeno;
                                trow["period"] = Period;
                                trow["invid"] = invid;
                                trow["inv_type"] = "cdn";
                                trow["num"] = cdnClass.cdn[i].nt[j].itms[k].num;
                                trow["inum"] = cdnClass.cdn[i].nt[j].inum;
                                trow["srno"] = cdnClass.cdn[i].nt[j].itms[k].num;
                                trow["supp_type"] = supp_type;
                                trow["ctin"] = cdnClass.cdn[i].ctin;
                                // The item row keeps txval as its ToString text, while the note
                                // total adds the value returned by ConvertTodbl.
                                trow["txval"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.txval.ToString();
                                txval += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.txval);
                                // The rate goes to irt only when iamt is positive. Otherwise a
                                // non-zero rt is halved into both crt and srt; for example, rt 18
                                // with iamt 0 gives crt 9 and srt 9. A negative iamt also takes
                                // the halving path. A zero rt with a non-positive iamt leaves all
                                // three rate columns unset.
                                if (cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt != 0 && cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt > 0)
                                {
                                    trow["irt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.rt.ToString();
                                }
                                else if (cdnClass.cdn[i].nt[j].itms[k].itm_det.rt != 0)
                                {
                                    trow["crt"] = Convert.ToString(cdnClass.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                                    trow["srt"] = Convert.ToString(cdnClass.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                                }
                                // Each amount is stored on the item row as given and added,
                                // through ConvertTodbl, to the matching note-level total written
                                // after the item loop.
                                trow["iamt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt;
                                iamt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt);
                                trow["camt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.camt;
                                camt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.camt);
                                trow["samt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.samt;
                                samt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.samt);
                                trow["csamt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt;
                                csamt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt);
                                // Eligibility codes ip, is, cp and no map to readable labels, and
                                // any other code defaults to "Input". Items without an itc object
                                // take the input-credit columns from their own tax amounts, as in
                                // the layout below.
                                if (supp_type == "in" && Formno == "2" && cdnClass.cdn[i].nt[j].itms[k].itc != null)
                                {
                                    trow["tx_i"] = cdnClass.cdn[i].nt[j].itms[k].itc.tx_i;
                                    trow["tx_c"] = cdnClass.cdn[i].nt[j].itms[k].itc.tx_c;
                                    trow["tx_s"] = cdnClass.cdn[i].nt[j].itms[k].itc.tx_s;
                                    trow["tx_cs"] = cdnClass.cdn[i].nt[j].itms[k].itc.tx_cs;
                                    string stra = "";
                                    // The ?? "" makes a null elg compare as empty, so it also ends
                                    // in "Input". ToLower makes the match case-insensitive; for
                                    // example, "CP" becomes "Capital".
                                    stra = (cdnClass.cdn[i].nt[j].itms[k].itc.elg ?? "").ToLower();
                                    if (stra == "ip") { trow["elg"] = "Input"; }
                                    else if (stra == "is") { trow["elg"] = "Input Service"; }
                                    else if (stra == "cp") { trow["elg"] = "Capital"; }
                                    else if (stra == "no") { trow["elg"] = "Ineligible"; }
                                    else trow["elg"] = "Input";
                                }
                                else if (supp_type == "in" && Formno == "2")
                                {
                                    trow["tx_i"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt;
                                    trow["tx_c"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.camt;
                                    trow["tx_s"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.samt;
                                    trow["tx_cs"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt;
                                    trow["elg"] = "Input";
                                }
                                // Item rows go into tblitems as soon as each is filled, before
                                // their note row is added to tblcdn.
                                tblitems.Rows.Add(trow);
                            }
                        }
                        // The totals are written only after every item of this note has been
                        // added. For example, items with txval 100 and 250 give the note txval
                        // 350.
                        row["txval"] = txval;
                        row["iamt"] = iamt;
                        row["camt"] = camt;
                        row["samt"] = samt;
                        row["csamt"] = csamt;
                        // supp_type is stamped on the note row here and on each of its item rows
                        // above.
                        row["supp_type"] = supp_type;
                        row["invid"] = invid;
                        tblcdn.Rows.Add(row);
                    }
                }
                // Returning here stops the later branches from reading the same text a second
                // time.
                return;
            }
            else if (Formno == "2")
            {
                // Formno "2" text that lacks "itc" or "elg" lands here. A parse failure passes the
                // whole string and the same settings to ReadCdnV2, then returns.
                CdnClass2a cdnClass = new CdnClass2a();
                try
                {
                    cdnClass = Newtonsoft.Json.JsonConvert.DeserializeObject<CdnClass2a>(jstr, settings);
                }
                catch { ReadCdnV2(jstr, settings); return; }
                for (int i = 0; i < cdnClass.cdn.Count; i++)
                {
                    for (int j = 0; j < cdnClass.cdn[i].nt.Count; j++)
                    {
                        csamt = samt = camt = iamt = txval = 0;

                        DataRow row = tblcdn.NewRow();
                        invid++;
                        row["codeno"] = Codeno;
                        row["period"] = Period;
                        row["ctin"] = cdnClass.cdn[i].ctin;
                        row["cfs"] = cdnClass.cdn[i].cfs;
                        // Unlike the CdnClass branch, cfs3b, dtcancel, fldtr1 and flprdr1 come
                        // only from the entry level here, with no nt-level fallback.
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].cfs3b))
                        {
                            row["cfs3b"] = cdnClass.cdn[i].cfs3b;
                        }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].dtcancel))
                        {
                            row["dtcancel"] = cdnClass.cdn[i].dtcancel;
                        }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].fldtr1))
                        {
                            row["fldtr1"] = cdnClass.cdn[i].fldtr1;
                        }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].flprdr1))
                        {
                            row["flprdr1"] = cdnClass.cdn[i].flprdr1;
                        }
                        row["invtype"] = "CDN";
                        // flag is taken directly from nt flag, and no "lastflag" is written in
                        // this branch.
                        row["flag"] = cdnClass.cdn[i].nt[j].flag;
                        row["updby"] = cdnClass.cdn[i].nt[j].updby;
                        row["chksum"] = cdnClass.cdn[i].nt[j].chksum;
                        row["ntty"] = cdnClass.cdn[i].nt[j].ntty;
                        row["nt_num"] = cdnClass.cdn[i].nt[j].nt_num;
                        row["nt_dt"] = cdnClass.cdn[i].nt[j].nt_dt;
                        row["rsn"] = cdnClass.cdn[i].nt[j].rsn;
                        row["inum"] = cdnClass.cdn[i].nt[j].inum;
                        row["idt"] = cdnClass.cdn[i].nt[j].idt;
                        row["val"] = cdnClass.cdn[i].nt[j].val;
                        row["p_gst"] = cdnClass.cdn[i].nt[j].p_gst;
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].pos)) { row["pos"] = cdnClass.cdn[i].nt[j].pos; }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].rchrg)) { row["rchrg"] = cdnClass.cdn[i].nt[j].rchrg; }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].inv_typ)) { row["typ"] = new GSTR().GetInvNatureForDB(cdnClass.cdn[i].nt[j].inv_typ); }
                        if (!string.IsNullOrEmpty(cdnClass.cdn[i].nt[j].d_flag)) { row["d_flag"] = cdnClass.cdn[i].nt[j].d_flag; }
                        if (cdnClass.cdn[i].nt[j].itms != null && cdnClass.cdn[i].nt[j].itms.Count > 0)
                        {
                            for (int k = 0; k < cdnClass.cdn[i].nt[j].itms.Count; k++)
                            {
                                DataRow trow = tblitems.NewRow();
                                trow["codeno"] = Codeno;
                                trow["period"] = Period;
                                trow["invid"] = invid;
                                trow["inv_type"] = "cdn";
                                trow["num"] = cdnClass.cdn[i].nt[j].itms[k].num;
                                trow["inum"] = cdnClass.cdn[i].nt[j].inum;
                                trow["srno"] = cdnClass.cdn[i].nt[j].itms[k].num;
                                trow["supp_type"] = supp_type;
                                trow["ctin"] = cdnClass.cdn[i].ctin;
                                trow["txval"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.txval.ToString();
                                txval += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.txval);
                                // The rate halving and the running totals follow the same rules as
                                // the CdnClass branch.
                                if (cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt != 0 && cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt > 0)
                                {
                                    trow["irt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.rt.ToString();
                                }
                                else if (cdnClass.cdn[i].nt[j].itms[k].itm_det.rt != 0)
                                {
                                    trow["crt"] = Convert.ToString(cdnClass.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                                    trow["srt"] = Convert.ToString(cdnClass.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                                }
                                trow["iamt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt;
                                iamt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt);
                                trow["camt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.camt;
                                camt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.camt);
                                trow["samt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.samt;
                                samt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.samt);
                                trow["csamt"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt;
                                csamt += ConvertTodbl(cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt);
                                // For "in" supplies, each item here copies its own iamt, camt,
                                // samt and csamt into tx_i, tx_c, tx_s and tx_cs and is marked
                                // "Input". No itc member is consulted.
                                if (supp_type == "in")
                                {
                                    trow["tx_i"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.iamt;
                                    trow["tx_c"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.camt;
                                    trow["tx_s"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.samt;
                                    trow["tx_cs"] = cdnClass.cdn[i].nt[j].itms[k].itm_det.csamt;
                                    trow["elg"] = "Input";
                                }
                                tblitems.Rows.Add(trow);
                            }
                        }
                        row["txval"] = txval;
                        row["iamt"] = iamt;
                        row["camt"] = camt;
                        row["samt"] = samt;
                        row["csamt"] = csamt;
                        row["supp_type"] = supp_type;
                        row["invid"] = invid;
                        tblcdn.Rows.Add(row);
                    }
                }
                // Returning keeps Formno "2" text away from the cdnr readers below.
                return;
            }
            // Any Formno other than "2", including "4" and "4a", reaches this point. A parse
            // failure passes the string to ReadCdnrV2 and returns.
            CdnClass1 cdnClass1 = new CdnClass1();
            try
            {
                cdnClass1 = Newtonsoft.Json.JsonConvert.DeserializeObject<CdnClass1>(jstr, settings);
            }
            catch { ReadCdnrV2(jstr, settings); return; }

            // Only the first cdnr entry's nt is tested to decide the shape. If cdnr is empty or
            // that first nt is null, the text is re-read as CdnClass1Ext.RootObject, whose entries
            // hold inv lists.
            if (cdnClass1.cdnr.Count > 0 && cdnClass1.cdnr[0].nt != null)
            {
                for (int i = 0; i < cdnClass1.cdnr.Count; i++)
                {
                    // Later entries with a null nt are skipped one by one, so only those entries
                    // produce no rows.
                    if (cdnClass1.cdnr[i].nt != null)
                    {
                        for (int j = 0; j < cdnClass1.cdnr[i].nt.Count; j++)
                        {
                            csamt = samt = camt = iamt = txval = 0;

                            DataRow row = tblcdn.NewRow();
                            invid++;
                            row["codeno"] = Codeno;
                            row["period"] = Period;
                            row["ctin"] = cdnClass1.cdnr[i].ctin;
                            // cfs3b, dtcancel, fldtr1 and flprdr1 use the same entry-first, then
                            // nt-level precedence as the CdnClass branch.
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].cfs3b))
                            {
                                row["cfs3b"] = cdnClass1.cdnr[i].cfs3b;
                            }
                            else if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].cfs3b))
                            {
                                row["cfs3b"] = cdnClass1.cdnr[i].nt[j].cfs3b;
                            }
                            else if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].cfs))
                            {
                                row["cfs3b"] = cdnClass1.cdnr[i].nt[j].cfs;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].dtcancel))
                            {
                                row["dtcancel"] = cdnClass1.cdnr[i].dtcancel;
                            }
                            else if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].dtcancel))
                            {
                                row["dtcancel"] = cdnClass1.cdnr[i].nt[j].dtcancel;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].fldtr1))
                            {
                                row["fldtr1"] = cdnClass1.cdnr[i].fldtr1;
                            }
                            else if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].fldtr1))
                            {
                                row["fldtr1"] = cdnClass1.cdnr[i].nt[j].fldtr1;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].flprdr1))
                            {
                                row["flprdr1"] = cdnClass1.cdnr[i].flprdr1;
                            }
                            else if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].flprdr1))
                            {
                                row["flprdr1"] = cdnClass1.cdnr[i].nt[j].flprdr1;
                            }

                            row["invtype"] = "CDN";
                            // This branch writes no "p_gst" and no "lastflag". updby is derived
                            // from Formno further down rather than read from the JSON.
                            row["flag"] = cdnClass1.cdnr[i].nt[j].flag;
                            row["chksum"] = cdnClass1.cdnr[i].nt[j].chksum;
                            row["ntty"] = cdnClass1.cdnr[i].nt[j].ntty;
                            row["nt_num"] = cdnClass1.cdnr[i].nt[j].nt_num;
                            row["nt_dt"] = cdnClass1.cdnr[i].nt[j].nt_dt;
                            row["rsn"] = cdnClass1.cdnr[i].nt[j].rsn;
                            row["inum"] = cdnClass1.cdnr[i].nt[j].inum;
                            row["idt"] = cdnClass1.cdnr[i].nt[j].idt;
                            row["val"] = cdnClass1.cdnr[i].nt[j].val;

                            // pos, rchrg, typ and d_flag are written only when non-empty, as in
                            // the other branches.
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].pos)) { row["pos"] = cdnClass1.cdnr[i].nt[j].pos; }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].rchrg)) { row["rchrg"] = cdnClass1.cdnr[i].nt[j].rchrg; }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].inv_typ)) { row["typ"] = new GSTR().GetInvNatureForDB(cdnClass1.cdnr[i].nt[j].inv_typ); }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].nt[j].d_flag)) { row["d_flag"] = cdnClass1.cdnr[i].nt[j].d_flag; }
                            // Formno "4" sets updby to "R", and "4a" in any letter case sets "S".
                            // Any other form number leaves updby unset.
                            if (Formno == "4") { row["updby"] = "R"; }
                            else if (Formno.ToLower() == "4a") { row["updby"] = "S"; }
                            if (cdnClass1.cdnr[i].nt[j].itms != null && cdnClass1.cdnr[i].nt[j].itms.Count > 0)
                            {
                                for (int k = 0; k < cdnClass1.cdnr[i].nt[j].itms.Count; k++)
                                {
                                    DataRow trow = tblitems.NewRow();
                                    trow["codeno"] = Codeno;
                                    trow["period"] = Period;
                                    trow["invid"] = invid;
                                    trow["inv_type"] = "cdn";
                                    trow["num"] = cdnClass1.cdnr[i].nt[j].itms[k].num;
                                    trow["inum"] = cdnClass1.cdnr[i].nt[j].inum;
                                    trow["srno"] = cdnClass1.cdnr[i].nt[j].itms[k].num;
                                    trow["supp_type"] = supp_type;
                                    trow["ctin"] = cdnClass1.cdnr[i].ctin;
                                    trow["txval"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.txval.ToString();
                                    txval += ConvertTodbl(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.txval);
                                    if (cdnClass1.cdnr[i].nt[j].itms[k].itm_det.iamt != 0 && cdnClass1.cdnr[i].nt[j].itms[k].itm_det.iamt > 0)
                                    {
                                        trow["irt"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.rt.ToString();
                                    }
                                    else if (cdnClass1.cdnr[i].nt[j].itms[k].itm_det.rt != 0)
                                    {
                                        trow["crt"] = Convert.ToString(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.rt / 2);
                                        trow["srt"] = Convert.ToString(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.rt / 2);
                                    }
                                    trow["iamt"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.iamt;
                                    iamt += ConvertTodbl(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.iamt);
                                    trow["camt"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.camt;
                                    camt += ConvertTodbl(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.camt);
                                    trow["samt"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.samt;
                                    samt += ConvertTodbl(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.samt);
                                    trow["csamt"] = cdnClass1.cdnr[i].nt[j].itms[k].itm_det.csamt;
                                    csamt += ConvertTodbl(cdnClass1.cdnr[i].nt[j].itms[k].itm_det.csamt);
                                    if (supp_type == "in" && Formno == "2")
                                    {
                                        trow["tx_i"] = cdnClass1.cdnr[i].nt[j].itms[k].itc.tx_i;
                                        trow["tx_c"] = cdnClass1.cdnr[i].nt[j].itms[k].itc.tx_c;
                                        trow["tx_s"] = cdnClass1.cdnr[i].nt[j].itms[k].itc.tx_s;
                                        trow["tx_cs"] = cdnClass1.cdnr[i].nt[j].itms[k].itc.tx_cs;
                                        string stra = "";
                                        stra = cdnClass1.cdnr[i].nt[j].itms[k].itc.elg.ToLower();
                                        if (stra == "ip") { trow["elg"] = "Input"; }
                                        else if (stra == "is") { trow["elg"] = "Input Service"; }
                                        else if (stra == "cp") { trow["elg"] = "Capital"; }
                                        else if (stra == "no") { trow["elg"] = "Ineligible"; }
                                        else trow["elg"] = "Input";
                                    }
                                    tblitems.Rows.Add(trow);
                                }
                            }
                            // The sums cover every item added in the loop above and are written to
                            // the note row just before it joins tblcdn.
                            row["txval"] = txval;
                            row["iamt"] = iamt;
                            row["camt"] = camt;
                            row["samt"] = samt;
                            row["csamt"] = csamt;
                            row["supp_type"] = supp_type;
                            row["invid"] = invid;
                            tblcdn.Rows.Add(row);
                        }
                    }
                }
            }
            else
            {
                // This shape has an extra level: each cdnr entry holds an inv list, and each inv
                // element carries its own ctin and nt list. A parse failure returns with no rows
                // and no fallback reader.
                CdnClass1Ext.RootObject cdnClass = new CdnClass1Ext.RootObject();
                try
                {
                    cdnClass = Newtonsoft.Json.JsonConvert.DeserializeObject<CdnClass1Ext.RootObject>(jstr, settings);
                }
                catch { return; }
                // Three nested loops walk cdnr, then inv, then nt, so invid counts notes across
                // every invoice of every entry.
                for (int i = 0; i < cdnClass.cdnr.Count; i++)
                {
                    for (int j = 0; j < cdnClass.cdnr[i].inv.Count; j++)
                    {
                        for (int n = 0; n < cdnClass.cdnr[i].inv[j].nt.Count; n++)
                        {
                            csamt = samt = camt = iamt = txval = 0;
                            DataRow row = tblcdn.NewRow();
                            invid++;
                            row["codeno"] = Codeno;
                            row["period"] = Period;
                            // ctin is read from the inv element, not the cdnr entry, and the item
                            // rows below copy the same value.
                            row["ctin"] = cdnClass.cdnr[i].inv[j].ctin;
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].cfs3b))
                            {
                                row["cfs3b"] = cdnClass1.cdnr[i].cfs3b;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].dtcancel))
                            {
                                row["dtcancel"] = cdnClass1.cdnr[i].dtcancel;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].fldtr1))
                            {
                                row["fldtr1"] = cdnClass1.cdnr[i].fldtr1;
                            }
                            if (!string.IsNullOrEmpty(cdnClass1.cdnr[i].flprdr1))
                            {
                                row["flprdr1"] = cdnClass1.cdnr[i].flprdr1;
                            }
                            row["invtype"] = "CDN";
                            // Each note of the invoice gives its own row; an invoice with an empty
                            // note list gives none.
                            row["flag"] = cdnClass.cdnr[i].inv[j].nt[n].flag;
                            // Unlike the other branches, this one writes neither rsn nor updby.
                            row["chksum"] = cdnClass.cdnr[i].inv[j].nt[n].chksum;
                            row["ntty"] = cdnClass.cdnr[i].inv[j].nt[n].ntty;
                            row["nt_num"] = cdnClass.cdnr[i].inv[j].nt[n].nt_num;
                            row["nt_dt"] = cdnClass.cdnr[i].inv[j].nt[n].nt_dt;
                            row["inum"] = cdnClass.cdnr[i].inv[j].nt[n].inum;
                            row["idt"] = cdnClass.cdnr[i].inv[j].nt[n].idt;
                            row["val"] = cdnClass.cdnr[i].inv[j].nt[n].val;
                            row["p_gst"] = cdnClass.cdnr[i].inv[j].nt[n].p_gst;
                            if (!string.IsNullOrEmpty(cdnClass.cdnr[i].inv[j].nt[n].pos)) { row["pos"] = cdnClass.cdnr[i].inv[j].nt[n].pos; }
                            if (!string.IsNullOrEmpty(cdnClass.cdnr[i].inv[j].nt[n].rchrg)) { row["rchrg"] = cdnClass.cdnr[i].inv[j].nt[n].rchrg; }
                            if (!string.IsNullOrEmpty(cdnClass.cdnr[i].inv[j].nt[n].inv_typ)) { row["typ"] = new GSTR().GetInvNatureForDB(cdnClass.cdnr[i].inv[j].nt[n].inv_typ); }
                            if (!string.IsNullOrEmpty(cdnClass.cdnr[i].inv[j].nt[n].d_flag)) { row["d_flag"] = cdnClass.cdnr[i].inv[j].nt[n].d_flag; }
                            // Items in this shape get amounts, rates and identifiers only. No
                            // tx_i, tx_c, tx_s, tx_cs or elg values are written, whatever
                            // supp_type is.
                            if (cdnClass.cdnr[i].inv[j].nt[n].itms != null && cdnClass.cdnr[i].inv[j].nt[n].itms.Count > 0)
                            {
                                for (int k = 0; k < cdnClass.cdnr[i].inv[j].nt[n].itms.Count; k++)
                                {
                                    DataRow trow = tblitems.NewRow();
                                    trow["codeno"] = Codeno;
                                    trow["period"] = Period;
                                    trow["invid"] = invid;
                                    trow["inv_type"] = "cdn";
                                    trow["num"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].num;
                                    trow["inum"] = cdnClass.cdnr[i].inv[j].nt[n].inum;
                                    trow["srno"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].num;
                                    trow["supp_type"] = supp_type;
                                    trow["ctin"] = cdnClass.cdnr[i].inv[j].ctin;
                                    trow["txval"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.txval.ToString();
                                    txval += ConvertTodbl(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.txval);
                                    if (cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt != 0 && cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt > 0)
                                    {
                                        trow["irt"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt.ToString();
                                    }
                                    else if (cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt != 0)
                                    {
                                        // rt is halved into crt and srt under the same condition
                                        // as the other branches, only when iamt is not positive
                                        // and rt is non-zero.
                                        trow["crt"] = Convert.ToString(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt / 2);
                                        trow["srt"] = Convert.ToString(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt / 2);
                                    }
                                    trow["iamt"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt;
                                    iamt += ConvertTodbl(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt);
                                    trow["camt"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.camt;
                                    camt += ConvertTodbl(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.camt);
                                    trow["samt"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.samt;
                                    samt += ConvertTodbl(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.samt);
                                    trow["csamt"] = cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.csamt;
                                    csamt += ConvertTodbl(cdnClass.cdnr[i].inv[j].nt[n].itms[k].itm_det.csamt);
                                    tblitems.Rows.Add(trow);
                                }
                            }
                            // Totals for this note are written after its items, as in the other
                            // branches, and the row is added last.
                            row["txval"] = txval;
                            row["iamt"] = iamt;
                            row["camt"] = camt;
                            row["samt"] = samt;
                            row["csamt"] = csamt;
                            row["supp_type"] = supp_type;
                            row["invid"] = invid;
                            tblcdn.Rows.Add(row);
                        }
                    }
                }
            }


        }
    }
}
