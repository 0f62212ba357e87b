/*
 * Defines the object shape of a GSTR-1 return in JSON: gstr1jsonc is the root, and each section is
 * a list or object of plain classes whose public field names match the JSON keys. Most sections
 * nest the same way: a wrapper keyed by ctin, pos or exp_typ holds a list of invoices or notes,
 * and each of those holds numbered items whose amounts sit in an itm_det object. The numeric
 * suffixes (Itm2, Inv3, ItmDet4) only keep each section's variant of a shape distinct. No list
 * field is initialized, so a list stays null until assigned, and numeric fields default to 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace GSTRJson.GSTR1Import.JSClass
{
    /// <summary>
    /// Holds the amounts for one item line of a B2b invoice. Itm wraps it with its num, so in JSON
    /// each item reads {"num":1,"itm_det":{...}}.
    /// </summary>
    public class ItmDet
    {
        public double txval;
        public double rt;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
    }
    public class Itm
    {
        public int num;
        public ItmDet itm_det;
    }
    /// <summary>
    /// One invoice under a B2b ctin. inv_typ, pos and rchrg are kept at invoice level, while the
    /// rate and amounts are kept per item in itms.
    /// </summary>
    public class Inv
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public string pos;
        public string rchrg;
        public string updby;
        public string inv_typ;
        public double diff_percent;
        public List<Itm> itms;
    }

    /// <summary>
    /// Groups invoices by ctin: each B2b object has one ctin and its own inv list.
    /// </summary>
    public class B2b
    {
        public string ctin;
        public List<Inv> inv;
    }

    /// <summary>
    /// This item variant has only txval, rt, iamt and csamt, so camt or samt keys in the input have
    /// no field to land in.
    /// </summary>
    public class ItmDet2
    {
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
    }

    public class Itm2
    {
        public int num;
        public ItmDet2 itm_det;
    }
    public class Inv2
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public double diff_percent;
        public List<Itm2> itms;
    }

    /// <summary>
    /// Groups Inv2 invoices by pos. Inv2 has no pos field of its own, so the wrapper's pos is the
    /// only one for every invoice in it.
    /// </summary>
    public class B2cl
    {
        public string pos;
        public List<Inv2> inv;
    }

    /// <summary>
    /// Unlike the other invoice sections, B2cs has no item list: rt and all amounts sit directly on
    /// each entry, so one entry carries exactly one rate.
    /// </summary>
    public class B2cs
    {
        public string typ;
        public string sply_ty;
        public double diff_percent;
        public double rt;
        public string etin;
        public string chksum;
        public string flag;
        public string pos;
        public double txval;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
    }

    #region "cdnr"
    public class ItmDet3
    {
        public double txval;
        public double rt;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }

    public class Itm3
    {
        public int num;
        public ItmDet3 itm_det;

    }

    /// <summary>
    /// One note under a ctin. It is used by both Cdnr and Cdn, so the two sections share this shape
    /// and its Itm3 items.
    /// </summary>
    public class Nt
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public string p_gst;
        public string rsn;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string rchrg;
        public string pos;
        public double diff_percent;
        public List<Itm3> itms;

    }

    public class Cdnr
    {
        public string ctin;
        public List<Nt> nt;
    }
    #endregion

    #region "cdn"
    /// <summary>
    /// Has the same fields and the same Nt list type as Cdnr, kept as a separate class so that
    /// gstr1jsonc exposes cdn and cdnr as distinct keys.
    /// </summary>
    public class Cdn
    {
        public string ctin;
        public List<Nt> nt;
    }
    public class ItmDet4
    {
        public double txval;
        public double rt;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }
    public class Itm4
    {
        public int num;
        public ItmDet4 itm_det;
    }
    /// <summary>
    /// These notes are not grouped under a ctin; each Cdnur stands alone in the list and carries
    /// typ instead.
    /// </summary>
    public class Cdnur
    {
        public string typ;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public string rsn;
        public string p_gst;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public double diff_percent;
        public List<Itm4> itms;
    }
    #endregion

    #region "nil"
    /// <summary>
    /// One nil row per entry, keyed by sply_ty; the three amounts are plain doubles with no item
    /// list.
    /// </summary>
    public class Inv3
    {
        public string sply_ty;
        public double nil_amt;
        public double expt_amt;
        public double ngsup_amt;

    }
    /// <summary>
    /// gstr1jsonc holds a single Nil object rather than a list, with its rows in inv.
    /// </summary>
    public class Nil
    {
        public string chksum;
        public string flag;
        public List<Inv3> inv;
    }
    #endregion

    #region "exp"
    /// <summary>
    /// Export items are flat: hsn_sc, rate and amounts sit on the item itself, with no num and no
    /// itm_det wrapper.
    /// </summary>
    public class Itm5
    {
        public string hsn_sc;
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
    }
    public class Inv4
    {
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public string sbnum;
        public string sbdt;
        public string sbpcode;
        public string prs;
        public string od_num;
        public string od_dt;
        public double diff_percent;
        public List<Itm5> itms;
    }

    /// <summary>
    /// Groups Inv4 invoices by exp_typ.
    /// </summary>
    public class Exp
    {
        public string exp_typ;
        public List<Inv4> inv;
    }
    #endregion

    #region "at"
    /// <summary>
    /// Uses ad_amt in place of txval and, like Itm5, has no num or itm_det wrapper.
    /// </summary>
    public class Itm6
    {
        public double ad_amt;
        public double rt;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }

    /// <summary>
    /// Each entry holds pos and sply_ty plus a list of Itm6 rate rows; it has no invoice level
    /// between the entry and its items.
    /// </summary>
    public class At
    {
        public string chksum;
        public string flag;
        public string pos;
        public string sply_ty;
        public double diff_percent;
        public List<Itm6> itms;
    }
    #endregion

    #region "b2ba"
    public class ItmDet5
    {
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
        public double camt;
        public double samt;
    }

    public class Itm7
    {
        public int num;
        public ItmDet5 itm_det;
    }
    /// <summary>
    /// Mirrors Inv field for field but adds oinum and oidt next to inum and idt; its items in
    /// ItmDet5 carry the same six amounts as ItmDet.
    /// </summary>
    public class Inv5
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public string oinum;
        public string oidt;
        public double val;
        public string pos;
        public string rchrg;
        public string inv_typ;
        public double diff_percent;
        public List<Itm7> itms;
    }
    public class B2ba
    {
        public string ctin;
        public List<Inv5> inv;
    }
    #endregion


    #region "b2cla"
    public class ItmDet6
    {
        public double rt;
        public double txval;
        public double iamt;
        public double csamt;
    }
    public class Itm8
    {
        public int num;
        public ItmDet6 itm_det;
    }
    /// <summary>
    /// Mirrors Inv2 plus oinum and oidt; as in B2cl, pos sits on the wrapper B2cla rather than on
    /// the invoice.
    /// </summary>
    public class Inv6
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public string oinum;
        public string oidt;
        public double val;
        public double diff_percent;
        public List<Itm8> itms;
    }
    public class B2cla
    {
        public string pos;
        public List<Inv6> inv;
    }
    #endregion

    #region "b2csa"
    public class Itm9
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    /// <summary>
    /// Unlike B2cs, this variant keeps its amounts in an itms list of Itm9 rows and adds opos and
    /// omon at entry level.
    /// </summary>
    public class B2csa
    {
        public string typ;
        public string sply_ty;
        public string etin;
        public string chksum;
        public string flag;
        public string pos;
        public string opos;
        public string omon;
        public double diff_percent;
        public List<Itm9> itms;
    }
    #endregion

    #region "cdnra"
    public class ItmDet7
    {
        public double txval;
        public double rt;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }
    public class Itm10
    {
        public int num;
        public ItmDet7 itm_det;
    }
    /// <summary>
    /// Mirrors Nt plus ont_num and ont_dt, but has no pos field.
    /// </summary>
    public class Nt2
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public string p_gst;
        public double val;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string ont_num;
        public string rsn;
        public string ont_dt;
        public string rchrg;
        public double diff_percent;
        public List<Itm10> itms;

    }

    public class Cdnra
    {
        public string ctin;
        public List<Nt2> nt;
    }
    #endregion

    #region "cdnura"
    public class ItmDet8
    {
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
    }
    public class Itm11
    {
        public int num;
        public ItmDet8 itm_det;

    }

    /// <summary>
    /// Stands alone like Cdnur, adds ont_num and ont_dt, and uses Itm11 items whose details hold
    /// only txval, rt, iamt and csamt.
    /// </summary>
    public class Cdnura
    {
        public string chksum;
        public string flag;
        public string typ;
        public string p_gst;
        public string inum;
        public string rsn;
        public string idt;
        public double val;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string ont_num;
        public string ont_dt;
        public double diff_percent;
        public List<Itm11> itms;

    }
    #endregion

    #region "expa"
    public class Itm12
    {
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
    }
    /// <summary>
    /// Carries its own exp_typ as well as the one on the Expa wrapper, and uses oinum and oidt
    /// where Inv4 has od_num and od_dt.
    /// </summary>
    public class Inv7
    {
        public string exp_typ;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public string sbnum;
        public string sbdt;
        public string sbpcode;
        public string prs;
        public string oinum;
        public string oidt;
        public double diff_percent;
        public List<Itm12> itms;
    }
    public class Expa
    {
        public string exp_typ;
        public List<Inv7> inv;
    }
    #endregion

    #region "ata"
    public class Itm13
    {
        public double rt;
        public double ad_amt;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
    }
    /// <summary>
    /// Has the same fields as At plus omon; its Itm13 rows hold the same six numbers as Itm6.
    /// </summary>
    public class Ata
    {
        public string chksum;
        public string flag;
        public string sply_ty;
        public string pos;
        public string omon;
        public double diff_percent;
        public List<Itm13> itms;
    }
    #endregion

    #region "txpd"
    public class Itm14
    {
        public double rt;
        public double ad_amt;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
    }

    /// <summary>
    /// Has the same fields as At, with its own Itm14 rows; gstr1jsonc keeps it under a separate
    /// txpd key.
    /// </summary>
    public class Txpd
    {
        public string chksum;
        public string flag;
        public string pos;
        public string sply_ty;
        public double diff_percent;
        public List<Itm14> itms;
    }

    #endregion

    #region "txpda"
    public class Itm15
    {
        public double rt;
        public double ad_amt;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }
    /// <summary>
    /// Has the same fields as Ata, with Itm15 rows.
    /// </summary>
    public class Txpda
    {
        public string chksum;
        public string flag;
        public string sply_ty;
        public string pos;
        public string omon;
        public double diff_percent;
        public List<Itm15> itms;
    }
    #endregion

    #region "Hsn"
    /// <summary>
    /// One HSN summary row. Unlike invoice items, it carries num, hsn_sc, desc, uqc and qty
    /// alongside val and the four amounts.
    /// </summary>
    public class Datum
    {
        public int num;
        public double val;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
        public string desc;
        public string uqc;
        public double qty;
        public string hsn_sc;
        public double rt;
    }
    /// <summary>
    /// gstr1jsonc holds a single Hsn object, with its rows in data.
    /// </summary>
    public class Hsn
    {
        public string chksum;
        public string flag;
        public List<Datum> data;
    }
    #endregion

    /// <summary>
    /// One range inside a DocDet. from and to are strings, so they keep any letters or leading
    /// zeros, while totnum, cancel and net_issue are whole numbers.
    /// </summary>
    public class Doc
    {
        public int num;
        public string from;
        public string to;
        public int totnum;
        public int cancel;
        public int net_issue;
    }

    /// <summary>
    /// Groups Doc ranges under a doc_num and doc_typ; DocIssue holds the list of these groups.
    /// </summary>
    public class DocDet
    {
        public int doc_num;
        public string doc_typ;
        public List<Doc> docs;
    }

    public class DocIssue
    {
        public string chksum;
        public string flag;
        public List<DocDet> doc_det;
    }

    /// <summary>
    /// Root object. gstin, fp, gt, cur_gt, hash and version sit at the top level; nil, hsn and
    /// doc_issue are single objects; every other section is a list. A section absent from the data
    /// leaves its field null, so code reading it must check for null before iterating.
    /// </summary>
    public class gstr1jsonc
    {
        public string gstin;
        public string fp;
        public double gt;
        public double cur_gt;
        public string hash;
        public string version;
        public List<B2b> b2b;
        public List<B2ba> b2ba;
        public List<B2cl> b2cl;
        public List<B2cla> b2cla;
        public List<B2cs> b2cs;
        public List<B2csa> b2csa;
        public List<Cdn> cdn;
        public List<Cdnr> cdnr;
        public List<Cdnra> cdnra;
        public List<Cdnur> cdnur;
        public List<Cdnura> cdnura;
        public Nil nil;
        public List<Exp> exp;
        public List<Expa> expa;
        public List<At> at;
        public List<Ata> ata;
        public List<Txpd> txpd;
        public List<Txpda> txpda;
        public Hsn hsn;
        public DocIssue doc_issue;
    }

}
