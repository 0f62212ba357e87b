/*
 * Turns a DataSet of pre-summarized return rows into the object model of a 3B return. Generate
 * reads the tables statelist, point_3_1, point_3_2, point_4, point_5 and point_5_1 into a GSTR3B.
 * Generate_new reads the same tables the same way into a GSTR3B_new and, when a point_3_11 table
 * is present, also fills its eco_dtls section. Both locate rows by narrowing a table's DefaultView
 * with RowFilter and then read the first match. Both parse every amount with decimal.TryParse so
 * that NULL or unparsable cells become 0, and both translate place-of-supply state names into
 * codes through statelist. The remaining classes are field holders whose nested members are
 * created up front.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Data;
using System.Linq;
using EvraNia.Function;
using EvraNia.CommFunctions;
using System.IO.Compression;
using System.Net.Security;
using System.Security.Cryptography;
using Ionic.Zip;

using Newtonsoft.Json.Linq;

namespace GSTRJson
{
    #region GSTR3B

    public class GSTR3BGenerator
    {
        /// <summary>
        /// Each point table read below must be present in data, since a missing one makes
        /// Tables[name] null and the DefaultView access throws. gstin and ret_period are not set
        /// here and stay null until the caller fills them.
        /// </summary>
        public static GSTR3B Generate(DataSet data)
        {
            GSTR3B gstr3b = new GSTR3B();
            GSTR3B_new gstr3b_new = new GSTR3B_new();

            DataTable dtstatelist = data.Tables["statelist"];
            
            #region Point 3.1

            // The same view variable is reused section by section. Each new RowFilter replaces the
            // previous one, so a section never sees rows left over from the one before.
            var dv = data.Tables["point_3_1"].DefaultView;

            //(a) Outward Taxable Supplies
            dv.RowFilter = "id = 1";
            // A missing id row leaves that section's fields at 0. If several rows share an id,
            // only the first in view order is read.
            if (dv.Count > 0)
            {
                // The ?? only guards a null reference; a SQL NULL comes back as DBNull, whose
                // ToString is empty, so TryParse fails and 0 is stored. Parsing uses the current
                // culture, so a cell holding 1250.50 gives 1250.50, while an empty cell or "abc"
                // gives 0.
                gstr3b.sup_details.osup_det.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b.sup_details.osup_det.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b.sup_details.osup_det.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b.sup_details.osup_det.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b.sup_details.osup_det.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(b) Outward Taxable Supplies (Zero Rated)
            dv.RowFilter = "id = 2";
            if (dv.Count > 0)
            {
                // Zero-rated supplies carry only taxable value, IGST and cess, because OsupZero
                // has no CGST or SGST fields.
                gstr3b.sup_details.osup_zero.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b.sup_details.osup_zero.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b.sup_details.osup_zero.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(c) Other Outward Supplies (Nil Rated, Exempted)
            dv.RowFilter = "id = 3";
            if (dv.Count > 0)
            {
                // Rows 3 and 5 supply a taxable value only; their tax columns are not read.
                gstr3b.sup_details.osup_nil_exmp.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
            }

            //(d) Inward supplies (liable to reverse charge)
            dv.RowFilter = "id = 4";
            if (dv.Count > 0)
            {
                gstr3b.sup_details.isup_rev.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b.sup_details.isup_rev.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b.sup_details.isup_rev.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b.sup_details.isup_rev.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b.sup_details.isup_rev.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(e) Non-GST Outward supplies
            dv.RowFilter = "id = 5";
            if (dv.Count > 0)
            {
                gstr3b.sup_details.osup_nongst.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
            }

            #endregion

            #region Point 3.2

            // Unlike the single-row reads of 3.1, each t3_2id value is read as a list with one
            // entry per qualifying row. The filter first drops rows whose pos is null or empty.
            dv = data.Tables["point_3_2"].DefaultView;
            //(a) Supplies made to Unregistered Persons
            dv.RowFilter = "t3_2id = 1 and isnull(pos, '') <> ''";
            List<UnregDetail> ls_unreg = new List<UnregDetail>();
            // dv.Count and dv[i] reflect the current filter, so this loop must finish before
            // RowFilter is changed for section (b).
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                // pos holds a state name. Single quotes are doubled so that a name containing an
                // apostrophe still forms a valid Select expression. Select compares text using the
                // table's CaseSensitive setting, which is off by default.
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    // If statelist holds the name more than once, only the first match is used. A
                    // DBNull code becomes an empty string, and the row is then skipped.
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }

                // Rows are skipped when the name is unknown, the code is empty, or the code is
                // "-1". Otherwise the code is kept as text, except that "99" is written as "97": a
                // state coded 29 gives pos "29", and one coded 99 gives pos "97".
                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    UnregDetail objdtl = new UnregDetail();
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_unreg.Add(objdtl);
                }
            }
            // The new list replaces the empty one made by InterSup, so this section is an empty
            // list rather than null when no row qualifies.
            gstr3b.inter_sup.unreg_details = ls_unreg;

            //(b) Supplies made to Composition Taxable Person
            dv.RowFilter = "t3_2id = 2 and isnull(pos, '') <> ''";
            // Composition entries follow the same lookup, skip and remap rules as the
            // unregistered-person list above.
            List<CompDetail> ls_comp = new List<CompDetail>();
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }
                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    CompDetail objdtl = new CompDetail();
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_comp.Add(objdtl);
                }
            }
            gstr3b.inter_sup.comp_details = ls_comp;

            //(c) Supplies made to UIN holders
            dv.RowFilter = "t3_2id = 3 and isnull(pos, '') <> ''";
            // UIN-holder entries use the same rules; only the t3_2id value of 3 differs.
            List<UinDetail> ls_uin = new List<UinDetail>();
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }

                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    UinDetail objdtl = new UinDetail();
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_uin.Add(objdtl);
                }
            }
            gstr3b.inter_sup.uin_details = ls_uin;

            #endregion

            #region Point 4

            // point_4 rows are told apart by mst_id for the subsection and by id for the position
            // within it.
            dv = data.Tables["point_4"].DefaultView;
            //Eligible ITC Section
            //(A) ITC Available
            List<ItcAvl> ls_itc_avl = new List<ItcAvl>();
            // Array position fixes the id each type is read from: id 1 is IMPG, 2 is IMPS, 3 is
            // ISRC, 4 is ISD and 5 is OTH. Ids with no row are left out, so the list can hold
            // fewer than five entries, but they always appear in this order.
            string[] avails = new[] { "IMPG", "IMPS", "ISRC", "ISD", "OTH" };
            for (int x = 0; x < avails.Length; x++)
            {
                // mst_id is quoted while the id is appended as a number, and a row is used only
                // when both columns match.
                dv.RowFilter = "mst_id = '3B4_A' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcAvl objdtl = new ItcAvl();
                    objdtl.ty = avails[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itc_avl.Add(objdtl);
                }
            }
            gstr3b.itc_elg.itc_avl = ls_itc_avl;

            //(B) ITC Reversed
            List<ItcRev> ls_itc_rev = new List<ItcRev>();
            // Reversals map id 1 to RUL and id 2 to OTH under mst_id 3B4_B.
            string[] reversals = new[] { "RUL", "OTH" };
            for (int x = 0; x < reversals.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B4_B' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcRev objdtl = new ItcRev();
                    objdtl.ty = reversals[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itc_rev.Add(objdtl);
                }
            }
            gstr3b.itc_elg.itc_rev = ls_itc_rev;

            //(C) Net ITC Available
            dv.RowFilter = "mst_id = '3B4_C' and id = 1";
            // Net ITC is a single row read as stored; it is not computed here from the available
            // and reversed lists.
            if (dv.Count > 0)
            {
                gstr3b.itc_elg.itc_net.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b.itc_elg.itc_net.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b.itc_elg.itc_net.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b.itc_elg.itc_net.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(D) Ineligible ITC
            List<ItcInelg> ls_itcinelg = new List<ItcInelg>();
            // Ineligible ITC uses the same RUL-then-OTH order as the reversals, under mst_id
            // 3B4_D.
            string[] ineligibles = new[] { "RUL", "OTH" };
            for (int x = 0; x < ineligibles.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B4_D' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcInelg objdtl = new ItcInelg();
                    objdtl.ty = ineligibles[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itcinelg.Add(objdtl);
                }
            }
            gstr3b.itc_elg.itc_inelg = ls_itcinelg;

            #endregion

            #region Point 5

            // point_5 and point_5_1 are separate tables, each filtered by its own mst_id.
            dv = data.Tables["point_5"].DefaultView;
            //Values of inward supplies liability under  reverse charge
            List<IsupDetail> ls_isup_detail = new List<IsupDetail>();
            // Index 0 reads id 1 as GST and index 1 reads id 2 as NONGST. Each entry takes its
            // inter and intra amounts from the inter_s_sup and intra_s_sup columns, and a type
            // with no row is left out of isup_details.
            string[] desc = new[] { "GST", "NONGST" };
            for (int x = 0; x < desc.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B5' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    IsupDetail objdtl = new IsupDetail();
                    objdtl.ty = desc[x];
                    objdtl.inter = decimal.TryParse((dv[0]["inter_s_sup"] ?? "") .ToString(), out decimal outintersup) ? outintersup : 0;
                    objdtl.intra = decimal.TryParse((dv[0]["intra_s_sup"] ?? "").ToString(), out decimal outintrasup) ? outintrasup : 0;
                    ls_isup_detail.Add(objdtl);
                }
            }
            gstr3b.inward_sup.isup_details = ls_isup_detail;


            //(b) Inter-State supplies received from unregistered person

            dv = data.Tables["point_5_1"].DefaultView;
            // Only one row, id 1 under 3B5_1, is read into intr_details; when that row is absent,
            // the object is left as constructed.
            dv.RowFilter = "mst_id = '3B5_1' and id = 1";
            if (dv.Count > 0)
            {
                gstr3b.intr_ltfee.intr_details.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b.intr_ltfee.intr_details.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b.intr_ltfee.intr_details.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b.intr_ltfee.intr_details.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            #endregion

            return gstr3b;
        }

        /// <summary>
        /// Produces the same sections as Generate, with identical filters and parsing, plus the
        /// eco_dtls section. A change to a shared section has to be made in both methods, or the
        /// two outputs will differ.
        /// </summary>
        public static GSTR3B_new Generate_new(DataSet data)
        {
            GSTR3B_new gstr3b_new = new GSTR3B_new();

            DataTable dtstatelist = data.Tables["statelist"];

            #region Point 3.1

            var dv = data.Tables["point_3_1"].DefaultView;

            //(a) Outward Taxable Supplies
            dv.RowFilter = "id = 1";
            if (dv.Count > 0)
            {
                // Section 3.1 fills gstr3b_new from the same id rows, with the same zero fallback,
                // as Generate.
                gstr3b_new.sup_details.osup_det.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b_new.sup_details.osup_det.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b_new.sup_details.osup_det.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b_new.sup_details.osup_det.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b_new.sup_details.osup_det.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(b) Outward Taxable Supplies (Zero Rated)
            dv.RowFilter = "id = 2";
            if (dv.Count > 0)
            {
                gstr3b_new.sup_details.osup_zero.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b_new.sup_details.osup_zero.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b_new.sup_details.osup_zero.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(c) Other Outward Supplies (Nil Rated, Exempted)
            dv.RowFilter = "id = 3";
            if (dv.Count > 0)
            {
                gstr3b_new.sup_details.osup_nil_exmp.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
            }

            //(d) Inward supplies (liable to reverse charge)
            dv.RowFilter = "id = 4";
            if (dv.Count > 0)
            {
                gstr3b_new.sup_details.isup_rev.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                gstr3b_new.sup_details.isup_rev.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b_new.sup_details.isup_rev.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b_new.sup_details.isup_rev.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b_new.sup_details.isup_rev.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(e) Non-GST Outward supplies
            dv.RowFilter = "id = 5";
            if (dv.Count > 0)
            {
                gstr3b_new.sup_details.osup_nongst.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
            }

            #endregion

            #region Point 3.2

            // State names resolve through statelist exactly as in Generate, including dropping
            // "-1" codes and writing "99" as "97".
            dv = data.Tables["point_3_2"].DefaultView;
            //(a) Supplies made to Unregistered Persons
            dv.RowFilter = "t3_2id = 1 and isnull(pos, '') <> ''";
            List<UnregDetail> ls_unreg = new List<UnregDetail>();
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }
                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    UnregDetail objdtl = new UnregDetail();
                    // This 99-to-97 remap must stay in step with its copies in Generate and in the
                    // two lists below.
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_unreg.Add(objdtl);
                }
            }
            gstr3b_new.inter_sup.unreg_details = ls_unreg;

            //(b) Supplies made to Composition Taxable Person
            dv.RowFilter = "t3_2id = 2 and isnull(pos, '') <> ''";
            List<CompDetail> ls_comp = new List<CompDetail>();
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }
                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    CompDetail objdtl = new CompDetail();
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_comp.Add(objdtl);
                }
            }
            gstr3b_new.inter_sup.comp_details = ls_comp;

            //(c) Supplies made to UIN holders
            dv.RowFilter = "t3_2id = 3 and isnull(pos, '') <> ''";
            List<UinDetail> ls_uin = new List<UinDetail>();
            for (int i = 0; i < dv.Count; i++)
            {
                string posCode = string.Empty;
                DataRow[] drstate = dtstatelist.Select("StateName = '" + (dv[i]["pos"]?.ToString() ?? "").Replace("'", "''") + "'");
                if (drstate.Length > 0)
                {
                    posCode = drstate[0]["StateCodeNum"]?.ToString() ?? "";
                }
                if (!string.IsNullOrEmpty(posCode) && posCode != "-1")
                {
                    UinDetail objdtl = new UinDetail();
                    objdtl.pos = posCode == "99" ? "97" : posCode;
                    objdtl.txval = decimal.TryParse((dv[i]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    objdtl.iamt = decimal.TryParse((dv[i]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    ls_uin.Add(objdtl);
                }
            }
            gstr3b_new.inter_sup.uin_details = ls_uin;

            #endregion

            #region Point 4

            dv = data.Tables["point_4"].DefaultView;
            //Eligible ITC Section
            //(A) ITC Available
            List<ItcAvl> ls_itc_avl = new List<ItcAvl>();
            // The type codes and their id order here must match those in Generate, since both read
            // the same point_4 rows.
            string[] avails = new[] { "IMPG", "IMPS", "ISRC", "ISD", "OTH" };
            for (int x = 0; x < avails.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B4_A' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcAvl objdtl = new ItcAvl();
                    objdtl.ty = avails[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itc_avl.Add(objdtl);
                }
            }
            gstr3b_new.itc_elg.itc_avl = ls_itc_avl;

            //(B) ITC Reversed
            List<ItcRev> ls_itc_rev = new List<ItcRev>();
            string[] reversals = new[] { "RUL", "OTH" };
            for (int x = 0; x < reversals.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B4_B' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcRev objdtl = new ItcRev();
                    objdtl.ty = reversals[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itc_rev.Add(objdtl);
                }
            }
            gstr3b_new.itc_elg.itc_rev = ls_itc_rev;

            //(C) Net ITC Available
            dv.RowFilter = "mst_id = '3B4_C' and id = 1";
            if (dv.Count > 0)
            {
                gstr3b_new.itc_elg.itc_net.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b_new.itc_elg.itc_net.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b_new.itc_elg.itc_net.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b_new.itc_elg.itc_net.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            //(D) Ineligible ITC
            List<ItcInelg> ls_itcinelg = new List<ItcInelg>();
            string[] ineligibles = new[] { "RUL", "OTH" };
            for (int x = 0; x < ineligibles.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B4_D' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    ItcInelg objdtl = new ItcInelg();
                    objdtl.ty = ineligibles[x];
                    objdtl.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    objdtl.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    objdtl.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    objdtl.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                    ls_itcinelg.Add(objdtl);
                }
            }
            gstr3b_new.itc_elg.itc_inelg = ls_itcinelg;

            #endregion

            #region Point 5

            // Point 5 is read with the same GST/NONGST order and the same columns as in Generate.
            dv = data.Tables["point_5"].DefaultView;
            //Values of inward supplies liability under  reverse charge
            List<IsupDetail> ls_isup_detail = new List<IsupDetail>();
            string[] desc = new[] { "GST", "NONGST" };
            for (int x = 0; x < desc.Length; x++)
            {
                dv.RowFilter = "mst_id = '3B5' and id = " + (x + 1);
                if (dv.Count > 0)
                {
                    IsupDetail objdtl = new IsupDetail();
                    objdtl.ty = desc[x];
                    objdtl.inter = decimal.TryParse((dv[0]["inter_s_sup"] ?? "").ToString(), out decimal outintersup) ? outintersup : 0;
                    objdtl.intra = decimal.TryParse((dv[0]["intra_s_sup"] ?? "").ToString(), out decimal outintrasup) ? outintrasup : 0;
                    ls_isup_detail.Add(objdtl);
                }
            }
            gstr3b_new.inward_sup.isup_details = ls_isup_detail;

            //(b) Inter-State supplies received from unregistered person
            dv = data.Tables["point_5_1"].DefaultView;
            // Interest details again come from the single 3B5_1 row.
            dv.RowFilter = "mst_id = '3B5_1' and id = 1";
            if (dv.Count > 0)
            {
                gstr3b_new.intr_ltfee.intr_details.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                gstr3b_new.intr_ltfee.intr_details.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                gstr3b_new.intr_ltfee.intr_details.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                gstr3b_new.intr_ltfee.intr_details.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
            }

            #endregion

            // point_3_11 is the only optional table. When it is absent, eco_dtls keeps the zero
            // amounts it was constructed with instead of throwing.
            if (data.Tables["point_3_11"] != null)
            {
                
                
                DataTable dt3b_11 = data.Tables["point_3_11"];
                
                //Point 3.1.1 Supplies notified under Section 9(5) of the CGST Act, 2017
                dv = dt3b_11.DefaultView;
                // Rows are still filtered by mst_id 3B3_11, so other rows in this table are
                // ignored. Id 1 fills the taxable value and all four taxes of eco_sup.
                dv.RowFilter = "mst_id = '3B3_11' and id = 1";
                if (dv.Count > 0)
                {
                    gstr3b_new.eco_dtls.eco_sup.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                    gstr3b_new.eco_dtls.eco_sup.iamt = decimal.TryParse((dv[0]["igst"] ?? "").ToString(), out decimal outiamt) ? outiamt : 0;
                    gstr3b_new.eco_dtls.eco_sup.camt = decimal.TryParse((dv[0]["cgst"] ?? "").ToString(), out decimal outcamt) ? outcamt : 0;
                    gstr3b_new.eco_dtls.eco_sup.samt = decimal.TryParse((dv[0]["sgst"] ?? "").ToString(), out decimal outsamt) ? outsamt : 0;
                    gstr3b_new.eco_dtls.eco_sup.csamt = decimal.TryParse((dv[0]["cess"] ?? "").ToString(), out decimal outcsamt) ? outcsamt : 0;
                }

                //Point 3.1.2 Supplies on which eco-operator is required to pay tax u/s 9(5)

                dv = dt3b_11.DefaultView;
                dv.RowFilter = "mst_id = '3B3_11' and id = 2";
                if (dv.Count > 0)
                {
                    // The id 2 row contributes a taxable value only; its tax columns are not read.
                    gstr3b_new.eco_dtls.eco_reg_sup.txval = decimal.TryParse((dv[0]["tot_txval"] ?? "").ToString(), out decimal outtxval) ? outtxval : 0;
                }

            }

            return gstr3b_new;
        }
    }

    /// <summary>
    /// Adds eco_dtls to the GSTR3B layout. Every section object is created with the instance, so
    /// Generate_new can assign into nested fields without null checks.
    /// </summary>
    public class GSTR3B_new
    {
        public string gstin;
        public string ret_period;
        public SupDetails sup_details = new SupDetails();
        public InterSup inter_sup = new InterSup();
        public EcoDtls eco_dtls = new EcoDtls();
        public ItcElg itc_elg = new ItcElg();
        public InwardSup inward_sup = new InwardSup();
        public IntrLtfee intr_ltfee = new IntrLtfee();
    }

    /// <summary>
    /// Same layout as GSTR3B_new but without eco_dtls; gstin and ret_period are left for the caller
    /// to set.
    /// </summary>
    public class GSTR3B
    {
        public string gstin;
        public string ret_period;
        public SupDetails sup_details = new SupDetails();
        public InterSup inter_sup = new InterSup();
        public ItcElg itc_elg = new ItcElg();
        public InwardSup inward_sup = new InwardSup();
        public IntrLtfee intr_ltfee = new IntrLtfee();
    }

    /// <summary>
    /// Holds the two point_3_11 rows: eco_sup with all amounts and eco_reg_sup with taxable value
    /// only.
    /// </summary>
    public class EcoDtls
    {
        public EcoSup eco_sup = new EcoSup();
        public EcoRegSup eco_reg_sup = new EcoRegSup();
    }
    public class EcoRegSup
    {
        public decimal txval;
    }
    public class EcoSup
    {
        public decimal txval;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    /// <summary>
    /// Amounts for point 3.1 row id 1. Every field starts at 0 and stays 0 when the row is absent
    /// or a cell does not parse.
    /// </summary>
    public class OsupDet
    {
        public decimal txval;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    /// <summary>
    /// Point 3.1 row id 2 supplies only these three amounts.
    /// </summary>
    public class OsupZero
    {
        public decimal txval;
        public decimal iamt;
        public decimal csamt;
    }

    /// <summary>
    /// Filled from the taxable value of point 3.1 row id 3.
    /// </summary>
    public class OsupNilExmp
    {
        public decimal txval;
    }

    /// <summary>
    /// Point 3.1 row id 4, read with all five amounts.
    /// </summary>
    public class IsupRev
    {
        public decimal txval;
        public decimal iamt;
        public decimal camt;
        public decimal samt;
        public decimal csamt;
    }

    /// <summary>
    /// Taxable value of point 3.1 row id 5.
    /// </summary>
    public class OsupNongst
    {
        public decimal txval;
    }

    /// <summary>
    /// Each of the five 3.1 rows has its own object, created here so a missing row still yields
    /// zeros instead of null.
    /// </summary>
    public class SupDetails
    {
        public OsupDet osup_det = new OsupDet();
        public OsupZero osup_zero = new OsupZero();
        public OsupNilExmp osup_nil_exmp = new OsupNilExmp();
        public IsupRev isup_rev = new IsupRev();
        public OsupNongst osup_nongst = new OsupNongst();
    }

    /// <summary>
    /// pos is the StateCodeNum text looked up from statelist, with "99" stored as "97"; txval and
    /// iamt come from the tot_txval and igst columns.
    /// </summary>
    public class UnregDetail
    {
        public string pos;
        public decimal txval;
        public decimal iamt;
    }

    /// <summary>
    /// Same shape as UnregDetail, filled from t3_2id 2 rows.
    /// </summary>
    public class CompDetail
    {
        public string pos;
        public decimal txval;
        public decimal iamt;
    }

    /// <summary>
    /// Same shape again, filled from t3_2id 3 rows.
    /// </summary>
    public class UinDetail
    {
        public string pos;
        public decimal txval;
        public decimal iamt;
    }

    /// <summary>
    /// The lists start empty and are replaced wholesale by the generators, never appended to in
    /// place.
    /// </summary>
    public class InterSup
    {
        public List<UnregDetail> unreg_details = new List<UnregDetail>();
        public List<CompDetail> comp_details = new List<CompDetail>();
        public List<UinDetail> uin_details = new List<UinDetail>();
    }

    // ItcAvl and ItcRev stand in GSTRJson.Gstr3Summary.cs.
    #endregion


}
