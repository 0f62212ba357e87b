/*
 * Builds the in-memory DataTable schemas that the rest of the ReadGSTR1 class fills and reads, by
 * assigning a fresh, empty table with a fixed column list to each table field. No input is read
 * and no rows are added; the method only sets column names, their order and, for the item table,
 * their types. Because each field is reassigned, calling CreateTables again drops the fields'
 * references to any earlier tables and their rows, so it has to run before any code adds rows.
 * Most columns are added by name only and therefore hold strings.
 */
using System;
using System.Data;
using Newtonsoft.Json.Linq;
using Excel;
using System.Windows.Forms;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Each table field gets a new DataTable rather than having its old table cleared, so any
        /// other object still holding an old table instance keeps its old rows while the field
        /// points at the empty one.
        /// </summary>
        private void CreateTables()
        {
             // Columns.Add with only a name creates a string column that allows DBNull, so every
             // value stored here, including amounts such as val, txval and iamt, is kept as text
             // and must be converted before arithmetic or numeric sorting. Column order follows
             // the Add calls, which is what any access by column index or ItemArray position
             // relies on.
             tblinvoice = new DataTable("tblinvoice");
             tblinvoice.Columns.Add("codeno");tblinvoice.Columns.Add("period");tblinvoice.Columns.Add("ctin");
             tblinvoice.Columns.Add("invtype"); tblinvoice.Columns.Add("cfs");tblinvoice.Columns.Add("flag");
             tblinvoice.Columns.Add("updby");tblinvoice.Columns.Add("chksum");tblinvoice.Columns.Add("oinum");
             tblinvoice.Columns.Add("oidt");tblinvoice.Columns.Add("inum");tblinvoice.Columns.Add("idt");
             tblinvoice.Columns.Add("val");
             tblinvoice.Columns.Add("state_cd");tblinvoice.Columns.Add("cname");tblinvoice.Columns.Add("pos");tblinvoice.Columns.Add("invid");
             tblinvoice.Columns.Add("etin");tblinvoice.Columns.Add("rchrg");tblinvoice.Columns.Add("prs");
             tblinvoice.Columns.Add("od_num");tblinvoice.Columns.Add("od_dt");tblinvoice.Columns.Add("Sugestflag");
             tblinvoice.Columns.Add("ActionToFile");
             tblinvoice.Columns.Add("ex_tp");tblinvoice.Columns.Add("sbpcode");tblinvoice.Columns.Add("sbnum");tblinvoice.Columns.Add("sbdt"); tblinvoice.Columns.Add("supp_type");
             tblinvoice.Columns.Add("portcd"); tblinvoice.Columns.Add("sez"); tblinvoice.Columns.Add("txval");
             tblinvoice.Columns.Add("iamt"); tblinvoice.Columns.Add("camt"); tblinvoice.Columns.Add("samt");
             tblinvoice.Columns.Add("csamt"); tblinvoice.Columns.Add("iamt_avbl"); tblinvoice.Columns.Add("camt_avbl");
             tblinvoice.Columns.Add("samt_avbl"); tblinvoice.Columns.Add("csamt_avbl"); tblinvoice.Columns.Add("lastflag"); 
             tblinvoice.Columns.Add("amended"); tblinvoice.Columns.Add("tblref"); tblinvoice.Columns.Add("cfs3b");tblinvoice.Columns.Add("dtcancel");tblinvoice.Columns.Add("fldtr1");tblinvoice.Columns.Add("flprdr1");
             // With no rows added yet, AcceptChanges has no pending row edits to commit, and the
             // table starts with an empty row collection.
             tblinvoice.AcceptChanges();
             
             // rt and trnovr are strings like the other untyped columns, so comparisons are
             // textual: "18" sorts before "5" because '1' comes before '5'.
             tbltxos = new DataTable("tbltxos");
             tbltxos.Columns.Add("codeno"); tbltxos.Columns.Add("period"); tbltxos.Columns.Add("chksum");
             tbltxos.Columns.Add("samt"); tbltxos.Columns.Add("rt"); tbltxos.Columns.Add("trnovr");
             tbltxos.Columns.Add("camt"); tbltxos.Columns.Add("omon");
             tbltxos.AcceptChanges();
             
             // The rate and amount pairs (irt/iamt, crt/camt, srt/samt, csrt/csamt) are separate
             // string columns with no Expression set, so no amount is derived from its rate by the
             // table itself; whatever fills the rows supplies both values.
             tblb2cs = new DataTable("tblb2cs"); 
             tblb2cs.Columns.Add("codeno"); tblb2cs.Columns.Add("period"); tblb2cs.Columns.Add("chksum");
             tblb2cs.Columns.Add("state_cd"); tblb2cs.Columns.Add("ty"); tblb2cs.Columns.Add("invtype");
             tblb2cs.Columns.Add("hsn_sc"); tblb2cs.Columns.Add("txval"); tblb2cs.Columns.Add("irt");
             tblb2cs.Columns.Add("iamt"); tblb2cs.Columns.Add("crt"); tblb2cs.Columns.Add("camt");
             tblb2cs.Columns.Add("srt"); tblb2cs.Columns.Add("samt"); tblb2cs.Columns.Add("csrt");
             tblb2cs.Columns.Add("csamt"); tblb2cs.Columns.Add("prs"); tblb2cs.Columns.Add("etin");
             tblb2cs.Columns.Add("typ"); tblb2cs.Columns.Add("omon");
             tblb2cs.Columns.Add("oty");
             tblb2cs.Columns.Add("ohsn_sc");
             tblb2cs.Columns.Add("osupst_cd");
             tblb2cs.Columns.Add("od_num");
             tblb2cs.Columns.Add("od_dt");
             tblb2cs.Columns.Add("invid");
             tblb2cs.Columns.Add("supp_type");
             tblb2cs.AcceptChanges();
             
             // tblb2csa declares no rate or amount columns at all; each row carries only
             // identifying and classification text.
             tblb2csa = new DataTable("tblb2csa");
             tblb2csa.Columns.Add("codeno"); tblb2csa.Columns.Add("period"); tblb2csa.Columns.Add("chksum");
             tblb2csa.Columns.Add("flag");tblb2csa.Columns.Add("state_cd");tblb2csa.Columns.Add("pos");
             tblb2csa.Columns.Add("invtype"); tblb2csa.Columns.Add("typ"); tblb2csa.Columns.Add("omon");
             tblb2csa.Columns.Add("invid"); tblb2csa.Columns.Add("supp_type");
             tblb2csa.Columns.Add("sply_ty");
             tblb2csa.Columns.Add("operiod");
             tblb2csa.Columns.Add("oyear");
             tblb2csa.AcceptChanges();

             // The TableName is "tblitem" while the field is tblitems, so a lookup by name in a
             // DataSet uses the singular form. This is the only table here with typed columns:
             // period, invid and srno are Int32 and the tax fields are Decimal, so assigned values
             // are converted on set. For example "12.50" stored in txval becomes 12.50m, while ""
             // or "abc" raises ArgumentException; DBNull.Value is accepted because AllowDBNull
             // defaults to true.
             tblitems = new DataTable("tblitem"); 
             // codeno stays a string while period and invid are Int32, whereas tblinvoice keeps
             // period and invid as strings, so matching rows between the two needs a conversion on
             // one side, and a DataRelation between those columns would be rejected for mismatched
             // types.
             tblitems.Columns.Add("codeno"); tblitems.Columns.Add("period", typeof(Int32)); tblitems.Columns.Add("invid", typeof(Int32));
             tblitems.Columns.Add("num"); tblitems.Columns.Add("ty");  tblitems.Columns.Add("hsn_sc");
             tblitems.Columns.Add("txval", typeof(Decimal)); tblitems.Columns.Add("irt", typeof(Decimal)); tblitems.Columns.Add("iamt", typeof(Decimal));
             tblitems.Columns.Add("crt", typeof(Decimal)); tblitems.Columns.Add("camt", typeof(Decimal)); tblitems.Columns.Add("srt", typeof(Decimal));
             tblitems.Columns.Add("samt", typeof(Decimal)); tblitems.Columns.Add("csrt", typeof(Decimal)); tblitems.Columns.Add("csamt", typeof(Decimal));
             tblitems.Columns.Add("inv_type"); tblitems.Columns.Add("inum"); tblitems.Columns.Add("srno", typeof(Int32));
             tblitems.Columns.Add("supp_type");
             // tx_i, tx_c, tx_s and tx_cs are Decimal columns separate from iamt, camt, samt and
             // csamt; with no Expression on either group, neither is computed from the other and
             // both must be filled explicitly.
             tblitems.Columns.Add("tx_i", typeof(Decimal));
             tblitems.Columns.Add("tx_c", typeof(Decimal));
             tblitems.Columns.Add("tx_s", typeof(Decimal));
             tblitems.Columns.Add("tx_cs", typeof(Decimal));
             tblitems.Columns.Add("elg");
             tblitems.Columns.Add("ctin");
             tblitems.Columns.Add("Sugestflag");
             tblitems.Columns.Add("ActionToFile");
             tblitems.Columns.Add("formNo");
             tblitems.Columns.Add("doctyp");
             tblitems.AcceptChanges();
             
             // tblcdn repeats many tblinvoice column names (ctin, cfs, flag, updby, chksum, inum,
             // idt, val, cfs3b, dtcancel, fldtr1, flprdr1) and adds ntty, nt_num and nt_dt; all
             // are strings, so nt_dt and idt keep whatever text form they arrive in and are never
             // parsed as dates by the table.
             tblcdn = new DataTable("tblcdn");
             tblcdn.Columns.Add("codeno");tblcdn.Columns.Add("period");tblcdn.Columns.Add("ctin");
             tblcdn.Columns.Add("cfs");tblcdn.Columns.Add("invtype");tblcdn.Columns.Add("flag");
             tblcdn.Columns.Add("updby");tblcdn.Columns.Add("chksum");tblcdn.Columns.Add("ntty");
             tblcdn.Columns.Add("nt_num");tblcdn.Columns.Add("nt_dt");tblcdn.Columns.Add("ont_num");
             tblcdn.Columns.Add("ont_dt");tblcdn.Columns.Add("rsn");tblcdn.Columns.Add("inum");
             tblcdn.Columns.Add("idt");tblcdn.Columns.Add("val");tblcdn.Columns.Add("irt");
             tblcdn.Columns.Add("iamt");tblcdn.Columns.Add("crt");tblcdn.Columns.Add("camt");
             tblcdn.Columns.Add("srt");tblcdn.Columns.Add("samt");tblcdn.Columns.Add("csrt");
             tblcdn.Columns.Add("csamt");tblcdn.Columns.Add("invid"); tblcdn.Columns.Add("etin"); 
             tblcdn.Columns.Add("supp_type"); tblcdn.Columns.Add("lastflag");tblcdn.Columns.Add("p_gst");
             tblcdn.Columns.Add("txval"); tblcdn.Columns.Add("pos"); tblcdn.Columns.Add("state_cd");
             tblcdn.Columns.Add("rchrg"); tblcdn.Columns.Add("typ");tblcdn.Columns.Add("d_flag");
             tblcdn.Columns.Add("cfs3b");tblcdn.Columns.Add("dtcancel");tblcdn.Columns.Add("fldtr1");
             tblcdn.Columns.Add("flprdr1");
             tblcdn.AcceptChanges();
             
             // Both groups nil_amt/expt_amt/ngsup_amt and cpddr/exptdsply/nilsply/ngsply are plain
             // string columns; the schema enforces no relation between them.
             tblnil = new DataTable("tblnil"); 
             tblnil.Columns.Add("codeno"); tblnil.Columns.Add("period"); tblnil.Columns.Add("ty");
             tblnil.Columns.Add("nil_amt"); tblnil.Columns.Add("expt_amt"); tblnil.Columns.Add("ngsup_amt"); 
             tblnil.Columns.Add("sply_ty"); tblnil.Columns.Add("chksum");
             tblnil.Columns.Add("supp_type");
             tblnil.Columns.Add("cpddr");tblnil.Columns.Add("exptdsply");tblnil.Columns.Add("nilsply");tblnil.Columns.Add("ngsply"); 
             tblnil.AcceptChanges();

             // tblat, tblata, tblatpda and tblatpd all share codeno, period, chksum, cpty, invid,
             // invtype and supp_type, so code that sets just these columns can treat any of the
             // four tables alike.
             tblat = new DataTable("tblat");
             tblat.Columns.Add("codeno");tblat.Columns.Add("period");tblat.Columns.Add("chksum");
             tblat.Columns.Add("flag");tblat.Columns.Add("cpty");tblat.Columns.Add("typ");
             tblat.Columns.Add("state_cd");tblat.Columns.Add("doc_num");tblat.Columns.Add("doc_dt");
             tblat.Columns.Add("ad_amt");tblat.Columns.Add("ocpty");tblat.Columns.Add("odoc_num");
             tblat.Columns.Add("odoc_dt");tblat.Columns.Add("invid"); tblat.Columns.Add("invtype"); 
             tblat.Columns.Add("supp_type");
             tblat.AcceptChanges();

             tblata = new DataTable("tblata");
             tblata.Columns.Add("codeno");tblata.Columns.Add("period");tblata.Columns.Add("chksum");
             tblata.Columns.Add("flag");tblata.Columns.Add("cpty");tblata.Columns.Add("pos");
             tblata.Columns.Add("omon");
             tblata.Columns.Add("sply_ty");
             tblata.Columns.Add("invid");tblata.Columns.Add("invtype");tblata.Columns.Add("supp_type");
             tblata.AcceptChanges();

             tblatpda = new DataTable("tblatpda");
             tblatpda.Columns.Add("codeno");tblatpda.Columns.Add("period");tblatpda.Columns.Add("chksum");
             tblatpda.Columns.Add("flag");tblatpda.Columns.Add("cpty");tblatpda.Columns.Add("pos");
             tblatpda.Columns.Add("omon");tblatpda.Columns.Add("typ");tblatpda.Columns.Add("invid");
             tblatpda.Columns.Add("invtype");tblatpda.Columns.Add("supp_type");
             tblatpda.AcceptChanges();

             // Among the four tables built from tblat on, only tblatpd declares the irt/iamt
             // through csrt/csamt pairs; tblat has the single amount column ad_amt, and tblata and
             // tblatpda have none.
             tblatpd = new DataTable("tblatpd");
             tblatpd.Columns.Add("codeno");tblatpd.Columns.Add("period");tblatpd.Columns.Add("chksum");
             tblatpd.Columns.Add("typ");tblatpd.Columns.Add("cpty");tblatpd.Columns.Add("inum");
             tblatpd.Columns.Add("idt");tblatpd.Columns.Add("doc_num");tblatpd.Columns.Add("doc_dt");
             tblatpd.Columns.Add("irt");tblatpd.Columns.Add("iamt");tblatpd.Columns.Add("crt");
             tblatpd.Columns.Add("camt");tblatpd.Columns.Add("srt");tblatpd.Columns.Add("samt");
             tblatpd.Columns.Add("csrt");tblatpd.Columns.Add("csamt");tblatpd.Columns.Add("invid");
             tblatpd.Columns.Add("invtype");tblatpd.Columns.Add("supp_type");
             tblatpd.AcceptChanges();
             
             // From here to the end, tables are built without a closing AcceptChanges call; with
             // no rows yet, their row collections start empty just like the tables above. Names
             // such as natureofdocuId and BranchId mix cases, which only matters where exact names
             // are written out, since DataTable name lookups ignore case when no two columns
             // differ only by case.
             tblDOC_ISSUE = new DataTable("tblDOC_ISSUE");
             tblDOC_ISSUE.Columns.Add("codeno");tblDOC_ISSUE.Columns.Add("period");tblDOC_ISSUE.Columns.Add("natureofdocuId");
             tblDOC_ISSUE.Columns.Add("sno");tblDOC_ISSUE.Columns.Add("srfrom");tblDOC_ISSUE.Columns.Add("srto");
             tblDOC_ISSUE.Columns.Add("totno");tblDOC_ISSUE.Columns.Add("cancelled");tblDOC_ISSUE.Columns.Add("netissued");
             tblDOC_ISSUE.Columns.Add("BranchId");
             
             // tblitcrevcrd and tblitcrevcrditems share codeno, period, amend_month and
             // input_type, and the items table adds mst_Id and mst_prefix, but no DataRelation,
             // key or constraint is declared between the two, so the schema enforces no link
             // between their rows.
             tblitcrevcrd=new DataTable("tblitcrevcrd");
             tblitcrevcrd.Columns.Add("codeno"); tblitcrevcrd.Columns.Add("period"); tblitcrevcrd.Columns.Add("amend_month");
             tblitcrevcrd.Columns.Add("o_sno"); tblitcrevcrd.Columns.Add("o_prefix"); tblitcrevcrd.Columns.Add("o_itcrevcrddes");
             tblitcrevcrd.Columns.Add("input_type"); tblitcrevcrd.Columns.Add("UploadedBy"); tblitcrevcrd.Columns.Add("Action");

             tblitcrevcrditems = new DataTable("tblitcrevcrditems");
             tblitcrevcrditems.Columns.Add("codeno");
             tblitcrevcrditems.Columns.Add("period");
             tblitcrevcrditems.Columns.Add("amend_month");
             tblitcrevcrditems.Columns.Add("mst_Id");
             tblitcrevcrditems.Columns.Add("mst_prefix");
             tblitcrevcrditems.Columns.Add("eff_liability");
             tblitcrevcrditems.Columns.Add("igst"); tblitcrevcrditems.Columns.Add("cgst"); tblitcrevcrditems.Columns.Add("sgst"); tblitcrevcrditems.Columns.Add("cess");
             tblitcrevcrditems.Columns.Add("input_type"); tblitcrevcrditems.Columns.Add("Sugestflag");
                 
             // tblhsnsumry names its cess column CessAmt rather than csamt, so code that copies by
             // column name from the other tables must map it explicitly. qty, val, txval and rt
             // are text, so "10" sorts before "9".
             tblhsnsumry = new DataTable("tblhsnsumry");
             tblhsnsumry.Columns.Add("codeno");
             tblhsnsumry.Columns.Add("period");
             tblhsnsumry.Columns.Add("sno");
             tblhsnsumry.Columns.Add("supply_type");
             tblhsnsumry.Columns.Add("hsn_sc");
             tblhsnsumry.Columns.Add("desc");
             tblhsnsumry.Columns.Add("ItemUnit");
             tblhsnsumry.Columns.Add("qty");
             tblhsnsumry.Columns.Add("val");
             tblhsnsumry.Columns.Add("txval");
             tblhsnsumry.Columns.Add("iamt");
             tblhsnsumry.Columns.Add("camt");
             tblhsnsumry.Columns.Add("samt");
             tblhsnsumry.Columns.Add("CessAmt");
             tblhsnsumry.Columns.Add("entry_status");
             tblhsnsumry.Columns.Add("UploadedBy");
             // Sugestflag is spelled the same way in tblinvoice, tblitems, tblitcrevcrditems and
             // tblhsnsumry, so code can set it by one name on any of them.
             tblhsnsumry.Columns.Add("Action"); tblhsnsumry.Columns.Add("Sugestflag");
             tblhsnsumry.Columns.Add("formNo");
             tblhsnsumry.Columns.Add("rt");

             // CodeNo and Period are capitalised here; because column lookup by name falls back to
             // a case-insensitive match when names are unique ignoring case, row["codeno"] still
             // finds CodeNo, while ColumnName keeps the capitals wherever names are written out.
             tblTdsTcsIsd = new DataTable("tblTdsTcsIsd");
             tblTdsTcsIsd.Columns.Add("CodeNo");
             tblTdsTcsIsd.Columns.Add("Period");
             tblTdsTcsIsd.Columns.Add("amt_ded");
             tblTdsTcsIsd.Columns.Add("deductor_name");
             tblTdsTcsIsd.Columns.Add("samt");
             tblTdsTcsIsd.Columns.Add("month");
             tblTdsTcsIsd.Columns.Add("gstin_ded");
             tblTdsTcsIsd.Columns.Add("camt");
             tblTdsTcsIsd.Columns.Add("iamt");
             tblTdsTcsIsd.Columns.Add("gstin_deductor");
             tblTdsTcsIsd.Columns.Add("invtype");
             tblTdsTcsIsd.Columns.Add("isd_docty");
             tblTdsTcsIsd.Columns.Add("docnum");
             tblTdsTcsIsd.Columns.Add("itc_elg");
             tblTdsTcsIsd.Columns.Add("cess");
             tblTdsTcsIsd.Columns.Add("docdt");
             tblTdsTcsIsd.Columns.Add("chksum");
             tblTdsTcsIsd.Columns.Add("flag");
             tblTdsTcsIsd.Columns.Add("retsupU");
             tblTdsTcsIsd.Columns.Add("supU");
             tblTdsTcsIsd.Columns.Add("supR");
             tblTdsTcsIsd.Columns.Add("grossSup");
             tblTdsTcsIsd.Columns.Add("grossRetSup");
             tblTdsTcsIsd.Columns.Add("retsupR");

             // txval and the tax amounts are strings here too; rchrg and etin are also string
             // columns on tblinvoice and tblcdn, so values copied between these tables keep their
             // text form unchanged.
             tbl_SUPECOM14A = new DataTable("tbl_SUPECOM14A");
             tbl_SUPECOM14A.Columns.Add("codeno");tbl_SUPECOM14A.Columns.Add("period");tbl_SUPECOM14A.Columns.Add("rchrg");
             tbl_SUPECOM14A.Columns.Add("etin");tbl_SUPECOM14A.Columns.Add("name");tbl_SUPECOM14A.Columns.Add("txval");
             tbl_SUPECOM14A.Columns.Add("iamt");tbl_SUPECOM14A.Columns.Add("camt");tbl_SUPECOM14A.Columns.Add("samt");
             tbl_SUPECOM14A.Columns.Add("csamt");tbl_SUPECOM14A.Columns.Add("supply_type");tbl_SUPECOM14A.Columns.Add("formNo");


             // tbl_SUPECOM14B repeats tbl_SUPECOM14A's column list in the same order, so an
             // ItemArray taken from one fits the other positionally; the two are still separate
             // tables, and editing one list does not change the other.
             tbl_SUPECOM14B = new DataTable("tbl_SUPECOM14B");
             tbl_SUPECOM14B.Columns.Add("codeno");tbl_SUPECOM14B.Columns.Add("period");tbl_SUPECOM14B.Columns.Add("rchrg");
             tbl_SUPECOM14B.Columns.Add("etin");tbl_SUPECOM14B.Columns.Add("name");tbl_SUPECOM14B.Columns.Add("txval");
             tbl_SUPECOM14B.Columns.Add("iamt");tbl_SUPECOM14B.Columns.Add("camt");tbl_SUPECOM14B.Columns.Add("samt");
             tbl_SUPECOM14B.Columns.Add("csamt");tbl_SUPECOM14B.Columns.Add("supply_type");tbl_SUPECOM14B.Columns.Add("formNo");
        }
    }
}
