/*
 * Reads note entries from CDN-style JSON sections into two DataTables. Each note becomes one row
 * in tblcdn, and each of its items becomes one row in tblitems; the two are linked by the shared
 * invid counter. ReadCdnV2 reads the cdn array, ReadCdnrV2 reads cdnr in either a flat layout or
 * an older one that nests notes under inv entries, and Readcdnra2A reads amendment data from the
 * cdna array. All three read the class-level Codeno, Period, supp_type and Formno, and write invid
 * and the running totals txval, iamt, camt, samt and csamt. For each note the totals are reset,
 * summed over its items, then written to the note row before that row is added.
 */
using System;
using System.Data;
using GSTExtLib;
using Ionic.Zip;
using NativeExcel;
using System.Xml.Serialization;
using System.Resources;
using System.Xml;
using System.Web.UI;
using Excel;
using System.Data.OleDb;
using Newtonsoft.Json;
//***********************************************************************
// PROGRAM ID   : SC4
// PROGRAM NAME : GSTRJson.CS
// PURPOSE      : READ JSON FILE
//***********************************************************************
namespace GSTRJson
{
    public partial class ReadGSTR1
    {                
        /// <summary>
        /// Turns the cdn array into rows: for each nt entry under each cdn entry it adds one tblcdn
        /// row, plus one tblitems row per item. A cdn entry whose nt list is empty adds nothing.
        /// The caller supplies the serializer settings.
        /// </summary>
        void ReadCdnV2(string jstr, JsonSerializerSettings _jss)
        {
            // Deserialization errors are not caught here, so malformed JSON reaches the caller,
            // unlike the older-layout path in ReadCdnrV2.
            cdnClass2Ext.RootObject Getcdn = JsonConvert.DeserializeObject<cdnClass2Ext.RootObject>(jstr, _jss);

            for (int i = 0; i < Getcdn.cdn.Count; i++)
            {
                // Each note, not each cdn entry, is a unit: it gets its own header row, its own
                // invid and its own totals.
                for (int j = 0; j < Getcdn.cdn[i].nt.Count; j++)
                {
                    // Reset per note so each header row carries only its own items' sums; doing
                    // this outside the j loop would carry totals from one note into the next.
                    // Example: items with txval 100 and 50 give the header txval 150.
                    txval =iamt = camt = samt = csamt = 0;

                    DataRow dr = tblcdn.NewRow();
                    // invid is bumped before any item row is built, so the header and its items
                    // share the same value. It is not reset in this method, so ids continue from
                    // whatever value earlier reads left.
                    invid++;
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ctin"] = Getcdn.cdn[i].ctin;
                    dr["cfs"] = Getcdn.cdn[i].cfs;
                    dr["invtype"] = "CDN";

                    // flag and updby are copied through ToString only when present; otherwise the
                    // columns keep the new row's default.
                    if (Getcdn.cdn[i].nt[j].flag != null)
                        dr["flag"] = Getcdn.cdn[i].nt[j].flag.ToString();
                    if (Getcdn.cdn[i].nt[j].updby != null)
                        dr["updby"] = Getcdn.cdn[i].nt[j].updby.ToString();
                    dr["chksum"] = Getcdn.cdn[i].nt[j].chksum;
                    dr["ntty"] = Getcdn.cdn[i].nt[j].ntty;
                    dr["nt_num"] = Getcdn.cdn[i].nt[j].nt_num;
                    dr["nt_dt"] = Getcdn.cdn[i].nt[j].nt_dt;
                    dr["inum"] = Getcdn.cdn[i].nt[j].inum;
                    dr["idt"] = Getcdn.cdn[i].nt[j].idt;
                    dr["val"] = Getcdn.cdn[i].nt[j].val;
                    dr["p_gst"] = Getcdn.cdn[i].nt[j].p_gst;

                    // The optional note fields below are written only when non-empty, so an empty
                    // or missing value leaves the column at its default.
                    if (!string.IsNullOrEmpty(Getcdn.cdn[i].nt[j].pos))
                        dr["pos"] = Getcdn.cdn[i].nt[j].pos;

                    if (!string.IsNullOrEmpty(Getcdn.cdn[i].nt[j].rchrg))
                        dr["rchrg"] = Getcdn.cdn[i].nt[j].rchrg;

                    // inv_typ is stored in the typ column only after passing through GSTR's
                    // GetInvNatureForDB, not as given.
                    if (!string.IsNullOrEmpty(Getcdn.cdn[i].nt[j].inv_typ))
                        dr["typ"] = new GSTR().GetInvNatureForDB(Getcdn.cdn[i].nt[j].inv_typ);

                    if (!string.IsNullOrEmpty(Getcdn.cdn[i].nt[j].d_flag))
                        dr["d_flag"] = Getcdn.cdn[i].nt[j].d_flag;

                    // A null or empty itms list still yields a header row, with every total at 0.
                    if (Getcdn.cdn[i].nt[j].itms != null && Getcdn.cdn[i].nt[j].itms.Count > 0)
                    {
                        for (int k = 0; k < Getcdn.cdn[i].nt[j].itms.Count; k++)
                        {
                            // Each item row is tied to its note by Codeno, Period and the current
                            // invid, with inv_type fixed to cdn.
                            DataRow _dr = tblitems.NewRow();
                            _dr["codeno"] = Codeno;
                            _dr["period"] = Period;
                            _dr["invid"] = invid;
                            _dr["inv_type"] = "cdn";

                            // The item's num fills both num and srno, so the two columns are equal
                            // on every item row.
                            _dr["num"] = Getcdn.cdn[i].nt[j].itms[k].num;
                            _dr["inum"] = Getcdn.cdn[i].nt[j].inum;
                            _dr["srno"] = Getcdn.cdn[i].nt[j].itms[k].num;
                            _dr["supp_type"] = supp_type;
                            _dr["ctin"] = Getcdn.cdn[i].ctin;
                            _dr["txval"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.txval.ToString();
                            txval = txval + ConvertTodbl(Getcdn.cdn[i].nt[j].itms[k].itm_det.txval);
                            // Rate placement: a positive iamt puts the whole rate in irt;
                            // otherwise a nonzero rate is halved into crt and srt, e.g. rt 18
                            // gives crt 9 and srt 9. A zero rate with no positive iamt sets none
                            // of the three.
                            if (Getcdn.cdn[i].nt[j].itms[k].itm_det.iamt != 0 && Getcdn.cdn[i].nt[j].itms[k].itm_det.iamt > 0)
                            {
                                _dr["irt"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.rt.ToString();
                            }
                            else if (Getcdn.cdn[i].nt[j].itms[k].itm_det.rt != 0)
                            {
                                _dr["crt"] = Convert.ToString(Getcdn.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                                _dr["srt"] = Convert.ToString(Getcdn.cdn[i].nt[j].itms[k].itm_det.rt / 2);
                            }

                            _dr["iamt"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.iamt;
                            iamt = iamt + ConvertTodbl(Getcdn.cdn[i].nt[j].itms[k].itm_det.iamt);
                            _dr["camt"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.camt;
                            camt = camt + ConvertTodbl(Getcdn.cdn[i].nt[j].itms[k].itm_det.camt);

                            _dr["samt"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.samt;
                            samt = samt + ConvertTodbl(Getcdn.cdn[i].nt[j].itms[k].itm_det.samt);

                            // For supp_type "in" the item's own tax amounts are copied into tx_i,
                            // tx_c and tx_s, and elg is fixed at Input; other supply types leave
                            // these columns unset.
                            if (supp_type == "in")
                            {
                                _dr["tx_i"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.iamt;
                                _dr["tx_c"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.camt;
                                _dr["tx_s"] = Getcdn.cdn[i].nt[j].itms[k].itm_det.samt;
                                _dr["elg"] = "Input";
                            }

                            tblitems.Rows.Add(_dr);
                        }
                    }
                    // csamt is written as the 0 it was reset to, because items in this layout
                    // never add to it.
                    dr["txval"] = txval;
                    dr["iamt"] = iamt;
                    dr["camt"] = camt;
                    dr["samt"] = samt;
                    dr["csamt"] = csamt;
                    dr["supp_type"] = supp_type;
                    dr["invid"] = invid;
                    // The header row is added after its items, but both already carry the same
                    // invid.
                    tblcdn.Rows.Add(dr);
                }
            }
        }

        //End Of Read Version 2 cdn

        void ReadCdnrV2(string jstr, JsonSerializerSettings _jss)
        {
            // Tries the flat cdnr layout first, with nt directly under each cdnr entry. Which
            // branch runs depends only on the first cdnr entry: if it has an nt list the flat loop
            // runs; otherwise the same text is parsed again as the older layout.
            cdnClassV2.RootObject Getcdnr = JsonConvert.DeserializeObject<cdnClassV2.RootObject>(jstr, _jss);

            // An empty cdnr array skips the flat loop and goes to the older-layout branch.
            if (Getcdnr.cdnr.Count > 0 && Getcdnr.cdnr[0].nt != null)
            {
                for (int i = 0; i < Getcdnr.cdnr.Count; i++)
                {
                    // Later entries are checked again, so an entry without nt is skipped instead
                    // of stopping the read.
                    if (Getcdnr.cdnr[i].nt != null)
                    {
                        for (int j = 0; j < Getcdnr.cdnr[i].nt.Count; j++)
                        {
                            // Same per-note reset as in ReadCdnV2; in this reader csamt is also
                            // summed from the items.
                            txval =iamt = camt = samt = csamt = 0;

                            DataRow dr = tblcdn.NewRow();
                            invid++;
                            dr["codeno"] = Codeno;
                            dr["period"] = Period;
                            dr["ctin"] = Getcdnr.cdnr[i].ctin;
                            dr["cfs"] = Getcdnr.cdnr[i].cfs;
                            // cfs3b, dtcancel, fldtr1 and flprdr1 come from the cdnr entry and are
                            // set only when non-empty.
                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].cfs3b))  dr["cfs3b"] = Getcdnr.cdnr[i].cfs3b;
                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].dtcancel)) dr["dtcancel"] = Getcdnr.cdnr[i].dtcancel;
                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].fldtr1)) dr["fldtr1"] = Getcdnr.cdnr[i].fldtr1;
                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].flprdr1)) dr["flprdr1"] = Getcdnr.cdnr[i].flprdr1;

                            dr["invtype"] = "CDN";

                            // flag and updby are assigned directly, without the null check used in
                            // ReadCdnV2.
                            dr["flag"] = Getcdnr.cdnr[i].nt[j].flag;
                            dr["updby"] = Getcdnr.cdnr[i].nt[j].updby;
                            dr["chksum"] = Getcdnr.cdnr[i].nt[j].chksum;
                            dr["ntty"] = Getcdnr.cdnr[i].nt[j].ntty;
                            dr["nt_num"] = Getcdnr.cdnr[i].nt[j].nt_num;
                            dr["nt_dt"] = Getcdnr.cdnr[i].nt[j].nt_dt;
                            dr["inum"] = Getcdnr.cdnr[i].nt[j].inum;
                            dr["idt"] = Getcdnr.cdnr[i].nt[j].idt;
                            dr["val"] = Getcdnr.cdnr[i].nt[j].val;

                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].nt[j].pos))
                                dr["pos"] = Getcdnr.cdnr[i].nt[j].pos;

                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].nt[j].rchrg))
                                dr["rchrg"] = Getcdnr.cdnr[i].nt[j].rchrg;

                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].nt[j].inv_typ))
                                dr["typ"] = new GSTR().GetInvNatureForDB(Getcdnr.cdnr[i].nt[j].inv_typ);

                            if (!string.IsNullOrEmpty(Getcdnr.cdnr[i].nt[j].d_flag))
                                dr["d_flag"] = Getcdnr.cdnr[i].nt[j].d_flag;
                            
                            // Formno overrides the note's updby: "4" gives R, and "4a" in any
                            // letter case gives S; any other Formno keeps the value from the JSON.
                            // This must stay after the updby assignment above, or the override
                            // would be lost.
                            if (Formno == "4")
                                dr["updby"] = "R";
                            else if (Formno.ToLower() == "4a")
                                dr["updby"] = "S";

                            dr["p_gst"] = Getcdnr.cdnr[i].nt[j].p_gst;

                            if (Getcdnr.cdnr[i].nt[j].itms != null && Getcdnr.cdnr[i].nt[j].itms.Count > 0)
                            {
                                for (int k = 0; k < Getcdnr.cdnr[i].nt[j].itms.Count; k++)
                                {
                                    // Item rows follow the same pattern as in ReadCdnV2: linked
                                    // through invid and tagged cdn.
                                    DataRow _dr = tblitems.NewRow();
                                    _dr["codeno"] = Codeno;
                                    _dr["period"] = Period;
                                    _dr["invid"] = invid;
                                    _dr["inv_type"] = "cdn";

                                    _dr["num"] = Getcdnr.cdnr[i].nt[j].itms[k].num;
                                    _dr["inum"] = Getcdnr.cdnr[i].nt[j].inum;
                                    _dr["srno"] = Getcdnr.cdnr[i].nt[j].itms[k].num;
                                    _dr["supp_type"] = supp_type;
                                    _dr["ctin"] = Getcdnr.cdnr[i].ctin;
                                    _dr["txval"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.txval.ToString();
                                    txval = txval + ConvertTodbl(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.txval);

                                    // Same rate placement as in ReadCdnV2: a positive iamt sends
                                    // the rate to irt; otherwise a nonzero rate is split evenly
                                    // into crt and srt.
                                    if (Getcdnr.cdnr[i].nt[j].itms[k].itm_det.iamt != 0 && Getcdnr.cdnr[i].nt[j].itms[k].itm_det.iamt > 0)
                                    {
                                        _dr["irt"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.rt.ToString();
                                    }
                                    else if (Getcdnr.cdnr[i].nt[j].itms[k].itm_det.rt != 0)
                                    {
                                        _dr["crt"] = Convert.ToString(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.rt / 2);
                                        _dr["srt"] = Convert.ToString(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.rt / 2);
                                    }

                                    _dr["iamt"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.iamt;
                                    iamt = iamt + ConvertTodbl(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.iamt);
                                    _dr["camt"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.camt;
                                    camt = camt + ConvertTodbl(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.camt);

                                    _dr["samt"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.samt;
                                    samt = samt + ConvertTodbl(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.samt);

                                    // csamt is copied per item and summed, so the header csamt
                                    // here is the total of its items' csamt.
                                    _dr["csamt"] = Getcdnr.cdnr[i].nt[j].itms[k].itm_det.csamt;
                                    csamt = csamt + ConvertTodbl(Getcdnr.cdnr[i].nt[j].itms[k].itm_det.csamt);

                                    // No supp_type-dependent tx_ or elg columns are filled in this
                                    // reader.
                                    tblitems.Rows.Add(_dr);
                                }
                            }
                            dr["txval"] = txval;
                            dr["iamt"] = iamt;
                            dr["camt"] = camt;
                            dr["samt"] = samt;
                            dr["csamt"] = csamt;

                            dr["supp_type"] = supp_type;
                            dr["invid"] = invid;
                            tblcdn.Rows.Add(dr);
                        }
                    }
                }
            }


            
            else
            {
                // Older layout: each cdnr entry holds an inv list, and ctin and the cfs3b-style
                // fields are read from each inv entry rather than from the cdnr entry.
                CdnClass1Ext.RootObject GetcdnrV1 = new CdnClass1Ext.RootObject();
                try
                {
                    GetcdnrV1 = JsonConvert.DeserializeObject<CdnClass1Ext.RootObject>(jstr, _jss);
                }
                catch
                {
                    // Any deserialization error ends the method with no rows added by this call
                    // and no exception raised to the caller.
                    return;
                }

                for (int i = 0; i < GetcdnrV1.cdnr.Count; i++)
                {
                    for (int j = 0; j < GetcdnrV1.cdnr[i].inv.Count; j++)
                    {
                        // Three nested loops (cdnr, inv, nt) mean one header row per note across
                        // all inv entries.
                        for (int n = 0; n < GetcdnrV1.cdnr[i].inv[j].nt.Count; n++)
                        {
                            // Totals are reset and invid bumped per note, exactly as in the flat
                            // layout.
                            txval=iamt = camt = samt = csamt = 0;

                            DataRow dr = tblcdn.NewRow();
                            invid++;
                            dr["codeno"] = Codeno;
                            dr["period"] = Period;
                            // Unlike the flat layout, cfs is not written here, and updby is
                            // neither read nor overridden by Formno in this branch.
                            dr["ctin"] = GetcdnrV1.cdnr[i].inv[j].ctin;

                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].cfs3b)) dr["cfs3b"] = GetcdnrV1.cdnr[i].inv[j].cfs3b;
                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].dtcancel)) dr["dtcancel"] = GetcdnrV1.cdnr[i].inv[j].dtcancel;
                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].fldtr1)) dr["fldtr1"] = GetcdnrV1.cdnr[i].inv[j].fldtr1;
                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].flprdr1)) dr["flprdr1"] = GetcdnrV1.cdnr[i].inv[j].flprdr1;

                            dr["invtype"] = "CDN";

                            // In the older layout each note under an inv entry gives its own row; an
                            // empty nt list gives none.
                            dr["flag"] = GetcdnrV1.cdnr[i].inv[j].nt[n].flag;
                            dr["chksum"] = GetcdnrV1.cdnr[i].inv[j].nt[n].chksum;
                            dr["ntty"] = GetcdnrV1.cdnr[i].inv[j].nt[n].ntty;
                            dr["nt_num"] = GetcdnrV1.cdnr[i].inv[j].nt[n].nt_num;
                            dr["nt_dt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].nt_dt;
                            dr["inum"] = GetcdnrV1.cdnr[i].inv[j].nt[n].inum;
                            dr["idt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].idt;
                            dr["val"] = GetcdnrV1.cdnr[i].inv[j].nt[n].val;
                            dr["p_gst"] = GetcdnrV1.cdnr[i].inv[j].nt[n].p_gst;

                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].nt[n].pos))
                                dr["pos"] = GetcdnrV1.cdnr[i].inv[j].nt[n].pos;

                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].nt[n].rchrg))
                                dr["rchrg"] = GetcdnrV1.cdnr[i].inv[j].nt[n].rchrg;

                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].nt[n].inv_typ))
                                dr["typ"] = new GSTR().GetInvNatureForDB(GetcdnrV1.cdnr[i].inv[j].nt[n].inv_typ);

                            if (!string.IsNullOrEmpty(GetcdnrV1.cdnr[i].inv[j].nt[n].d_flag))
                                dr["d_flag"] = GetcdnrV1.cdnr[i].inv[j].nt[n].d_flag;

                            if (GetcdnrV1.cdnr[i].inv[j].nt[n].itms != null && GetcdnrV1.cdnr[i].inv[j].nt[n].itms.Count > 0)
                            {
                                for (int k = 0; k < GetcdnrV1.cdnr[i].inv[j].nt[n].itms.Count; k++)
                                {
                                    // Each item row takes the invid of the note being read in this
                                    // pass of the n loop.
                                    DataRow _dr = tblitems.NewRow();
                                    _dr["codeno"] = Codeno;
                                    _dr["period"] = Period;
                                    _dr["invid"] = invid;
                                    _dr["inv_type"] = "cdn";

                                    _dr["num"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].num;
                                    _dr["inum"] = GetcdnrV1.cdnr[i].inv[j].nt[n].inum;
                                    _dr["srno"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].num;
                                    _dr["supp_type"] = supp_type;
                                    // ctin on item rows also comes from the inv entry, matching
                                    // the header row.
                                    _dr["ctin"] = GetcdnrV1.cdnr[i].inv[j].ctin;
                                    _dr["txval"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.txval.ToString();
                                    txval = txval + ConvertTodbl(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.txval);
                                    // Same rule: a positive iamt sets irt; otherwise a nonzero
                                    // rate is halved into crt and srt.
                                    if (GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt != 0 && GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt > 0)
                                    {
                                        _dr["irt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt.ToString();
                                    }
                                    else if (GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt != 0)
                                    {
                                        _dr["crt"] = Convert.ToString(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt / 2);
                                        _dr["srt"] = Convert.ToString(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.rt / 2);
                                    }

                                    _dr["iamt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt;
                                    iamt = iamt + ConvertTodbl(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.iamt);

                                    _dr["camt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.camt;
                                    camt = camt + ConvertTodbl(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.camt);

                                    _dr["samt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.samt;
                                    samt = samt + ConvertTodbl(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.samt);

                                    _dr["csamt"] = GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.csamt;
                                    csamt = csamt + ConvertTodbl(GetcdnrV1.cdnr[i].inv[j].nt[n].itms[k].itm_det.csamt);

                                    tblitems.Rows.Add(_dr);
                                }
                            }
                            // Header totals are the sums of this note's items, including csamt.
                            dr["txval"] = txval;
                            dr["iamt"] = iamt;
                            dr["camt"] = camt;
                            dr["samt"] = samt;
                            dr["csamt"] = csamt;

                            dr["supp_type"] = supp_type;
                            dr["invid"] = invid;                        
                            tblcdn.Rows.Add(dr);
                        }
                    }
                }
            }
        }

     


     

        /// <summary>
        /// Reads amendment data from the cdna array into the same tblcdn and tblitems tables,
        /// tagging headers CDNA and items cdna. Unlike the other two readers it builds its own
        /// serializer settings and restarts invid.
        /// </summary>
        void Readcdnra2A(string jstr)
        {
            // Two guards end the call with no rows: jstr equal to the literal "est" after trimming
            // and lowercasing, and jstr whose trimmed text does not both start with { and end with
            // }.
            if (jstr.Trim().ToLower() == "est")
                return;
            if (!jstr.Trim().StartsWith("{") || !jstr.Trim().EndsWith("}"))
            {
                return;
            }
            // Formatting affects only serialized output; NullValueHandling.Ignore makes a JSON
            // null leave the target property at its default instead of assigning null.
            JsonSerializerSettings _jss = new JsonSerializerSettings();
            _jss.Formatting = Newtonsoft.Json.Formatting.Indented;
            _jss.NullValueHandling = NullValueHandling.Ignore;

            // The text parsed is the Cdnra field, not the jstr argument tested above; parse errors
            // are not caught here.
            Cdna2AClass Getcdnra = JsonConvert.DeserializeObject<Cdna2AClass>(Cdnra, _jss);

           
            // invid restarts at 0, so the first amendment note gets 1; this is the only reader
            // here that resets the counter.
            invid = 0;
            for (int i = 0; i < Getcdnra.cdna.Count; i++)
            {
                for (int j = 0; j < Getcdnra.cdna[i].nt.Count; j++)
                {
                    // Totals are reset per note so each CDNA header holds only its own items'
                    // sums.
                    txval =iamt = camt = samt = csamt = 0;

                    DataRow dr = tblcdn.NewRow();
                    invid++;
                    dr["codeno"] = Codeno;
                    dr["period"] = Period;
                    dr["ctin"] = Getcdnra.cdna[i].ctin;
                    // Header rows are tagged CDNA and item rows cdna, which keeps them apart from
                    // the CDN and cdn rows written by the other readers.
                    dr["invtype"] = "CDNA";


                    dr["flag"] = Getcdnra.cdna[i].nt[j].flag;
                    dr["chksum"] = Getcdnra.cdna[i].nt[j].chksum;
                    dr["ntty"] = Getcdnra.cdna[i].nt[j].ntty;
                    dr["cfs"] = Getcdnra.cdna[i].cfs;

                    dr["nt_num"] = Getcdnra.cdna[i].nt[j].nt_num;
                    dr["nt_dt"] = Getcdnra.cdna[i].nt[j].nt_dt;
                    // ont_num, ont_dt and rsn are copied only by this reader, assigned directly
                    // with no empty check.
                    dr["ont_num"] = Getcdnra.cdna[i].nt[j].ont_num;
                    dr["ont_dt"] = Getcdnra.cdna[i].nt[j].ont_dt;

                    dr["rsn"] = Getcdnra.cdna[i].nt[j].rsn;
                    dr["inum"] = Getcdnra.cdna[i].nt[j].inum;
                    dr["idt"] = Getcdnra.cdna[i].nt[j].idt;

                    dr["val"] = Getcdnra.cdna[i].nt[j].val;

                    // pos, rchrg, typ and d_flag follow the same only-when-non-empty rule as the
                    // other readers.
                    if (!string.IsNullOrEmpty(Getcdnra.cdna[i].nt[j].pos))
                        dr["pos"] = Getcdnra.cdna[i].nt[j].pos;
                    if (!string.IsNullOrEmpty(Getcdnra.cdna[i].nt[j].rchrg))
                        dr["rchrg"] = Getcdnra.cdna[i].nt[j].rchrg;
                    if (!string.IsNullOrEmpty(Getcdnra.cdna[i].nt[j].inv_typ))
                        dr["typ"] = new GSTR().GetInvNatureForDB(Getcdnra.cdna[i].nt[j].inv_typ);
                    if (!string.IsNullOrEmpty(Getcdnra.cdna[i].nt[j].d_flag))
                        dr["d_flag"] = Getcdnra.cdna[i].nt[j].d_flag;

                    if (Getcdnra.cdna[i].nt[j].itms != null && Getcdnra.cdna[i].nt[j].itms.Count > 0)
                    {
                        for (int k = 0; k < Getcdnra.cdna[i].nt[j].itms.Count; k++)
                        {
                            DataRow _dr = tblitems.NewRow();
                            _dr["codeno"] = Codeno;
                            _dr["period"] = Period;
                            _dr["invid"] = invid;
                            _dr["inv_type"] = "cdna";

                            _dr["num"] = Getcdnra.cdna[i].nt[j].itms[k].num;
                            _dr["inum"] = Getcdnra.cdna[i].nt[j].inum;
                            _dr["srno"] = Getcdnra.cdna[i].nt[j].itms[k].num;
                            _dr["supp_type"] = supp_type;
                            _dr["ctin"] = Getcdnra.cdna[i].ctin;
                            _dr["txval"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.txval.ToString();
                            txval = txval + ConvertTodbl(Getcdnra.cdna[i].nt[j].itms[k].itm_det.txval);
                            // Rate placement matches the other readers: a positive iamt gives irt;
                            // otherwise a nonzero rate is halved, e.g. 12 gives crt 6 and srt 6.
                            if (Getcdnra.cdna[i].nt[j].itms[k].itm_det.iamt != 0 && Getcdnra.cdna[i].nt[j].itms[k].itm_det.iamt > 0)
                            {
                                _dr["irt"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.rt.ToString();
                            }
                            else if (Getcdnra.cdna[i].nt[j].itms[k].itm_det.rt != 0)
                            {
                                _dr["crt"] = Convert.ToString(Getcdnra.cdna[i].nt[j].itms[k].itm_det.rt / 2);
                                _dr["srt"] = Convert.ToString(Getcdnra.cdna[i].nt[j].itms[k].itm_det.rt / 2);
                            }

                            _dr["iamt"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.iamt;
                            iamt = iamt + ConvertTodbl(Getcdnra.cdna[i].nt[j].itms[k].itm_det.iamt);
                            _dr["camt"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.camt;
                            camt = camt + ConvertTodbl(Getcdnra.cdna[i].nt[j].itms[k].itm_det.camt);

                            _dr["samt"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.samt;
                            samt = samt + ConvertTodbl(Getcdnra.cdna[i].nt[j].itms[k].itm_det.samt);

                            _dr["csamt"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.csamt;
                            csamt = csamt + ConvertTodbl(Getcdnra.cdna[i].nt[j].itms[k].itm_det.csamt);

                            // Eligibility and the tx_ columns are filled only when supp_type is
                            // "in" and Formno is "2"; every other combination leaves them unset.
                            if (supp_type == "in" && Formno == "2")
                            {
                                string elg = "";
                                if (Getcdnra.cdna[i].nt[j].itms[k].itc != null)
                                {
                                    // A null itc, a missing code, or a code that is not recognised,
                                    // falls back to "Input".
                                    elg = (Getcdnra.cdna[i].nt[j].itms[k].itc.elg ?? "").ToLower();
                                }
                                // Mapping after lowercasing: ip gives Input, is gives Input
                                // Service, cp gives Capital, no gives Ineligible; so "CP" also
                                // gives Capital.
                                if (elg == "ip")
                                {
                                    _dr["elg"] = "Input";
                                }
                                else if (elg == "is")
                                {
                                    _dr["elg"] = "Input Service";
                                }
                                else if (elg == "cp")
                                {
                                    _dr["elg"] = "Capital";
                                }
                                else if (elg == "no")
                                {
                                    _dr["elg"] = "Ineligible";
                                }
                                else
                                {
                                    _dr["elg"] = "Input";
                                }
                                // With itc present, tx_i, tx_c, tx_s and tx_cs come from itc;
                                // without it they copy the item's own iamt, camt, samt and csamt.
                                if (Getcdnra.cdna[i].nt[j].itms[k].itc != null)
                                {
                                    _dr["tx_i"] = Getcdnra.cdna[i].nt[j].itms[k].itc.tx_i;
                                    _dr["tx_c"] = Getcdnra.cdna[i].nt[j].itms[k].itc.tx_c;
                                    _dr["tx_s"] = Getcdnra.cdna[i].nt[j].itms[k].itc.tx_s;
                                    _dr["tx_cs"] = Getcdnra.cdna[i].nt[j].itms[k].itc.tx_cs;
                                }
                                else
                                {
                                    _dr["tx_i"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.iamt;
                                    _dr["tx_c"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.camt;
                                    _dr["tx_s"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.samt;
                                    _dr["tx_cs"] = Getcdnra.cdna[i].nt[j].itms[k].itm_det.csamt;
                                    // elg is already Input on this path, because a null itc leaves
                                    // elg empty; this assignment repeats that value.
                                    _dr["elg"] = "Input";
                                }
                            }
                            tblitems.Rows.Add(_dr);
                        }
                    }
                    // The header gets the summed amounts of all its items, then is added under the
                    // same invid as those items.
                    dr["txval"] = txval;
                    dr["iamt"] = iamt;
                    dr["camt"] = camt;
                    dr["samt"] = samt;
                    dr["csamt"] = csamt;
                    dr["supp_type"] = supp_type;
                    dr["invid"] = invid;
                    tblcdn.Rows.Add(dr);
                }
            }
        }



    }
}
