/*
 * Plain data holders made only of public fields, with no constructors, behaviour or validation.
 * Most top-level records (B2b, B2cl, Cdnr, Exp, At, B2ba, B2cla, B2csa, Nil) pair a grouping value
 * with a list. The list holds document records, which hold numbered items wrapping a detail object
 * of rate and amount fields. B2cs and Cdnur stand alone without a grouping parent. Every string
 * and list starts as null and every number as 0 until assigned, so readers must check lists before
 * iterating. The lowercase, underscored field names are the only link to any name-based mapping,
 * so renaming a field changes what such a mapping reads or writes.
 */
using System.Collections.Generic;

namespace GSTExtLib.Json
{
    /// <summary>
    /// Amounts and rt are doubles, so sums of many items carry binary rounding and should be
    /// rounded before they are compared with a stated total.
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
        /// <summary>
        /// itm_det is null unless it is assigned, and num is a plain int with no range or
        /// uniqueness check.
        /// </summary>
        public ItmDet itm_det;
    }

    public class Inv
    {
        public string etin;
        public string chksum;
        public string flag;
        public string inum;
        /// <summary>
        /// Dates such as idt are kept as strings with no parsing, so whatever format the source
        /// supplies passes through unchanged.
        /// </summary>
        public string idt;
        public double val;
        public string pos;
        public string rchrg;
        public string inv_typ;
        public double diff_percent;
        /// <summary>
        /// itms is null, not empty, when nothing assigns it.
        /// </summary>
        public List<Itm> itms;
    }

    /// <summary>
    /// One B2b groups invoices under a single ctin. Two B2b entries with the same ctin are not
    /// merged by these types.
    /// </summary>
    public class B2b
    {
        public string ctin;
        public List<Inv> inv;
    }

    /// <summary>
    /// ItmDet2 has only txval, rt, iamt and csamt, with no camt or samt.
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

    /// <summary>
    /// Unlike Inv, Inv2 has no pos, rchrg or inv_typ. Its pos lives on the enclosing B2cl.
    /// </summary>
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

    public class B2cl
    {
        public string pos;
        public List<Inv2> inv;
    }

    /// <summary>
    /// B2cs is flat, with the amounts held directly on the record and no item list.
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
    /// Nt carries both note fields (nt_num, nt_dt, ntty) and invoice fields (inum, idt), plus its
    /// own item list.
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
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string rchrg;
        public double diff_percent;
        public List<Itm3> itms;
        public string rsn;
    }

    /// <summary>
    /// Cdnr groups notes by ctin. Cdnur carries typ in place of ctin and has no grouping record.
    /// </summary>
    public class Cdnr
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
    /// Cdnur uses Itm4/ItmDet4, which have the same fields as Itm3/ItmDet3 but are separate types,
    /// so a change to one leaves the other as it is.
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

    /// <summary>
    /// Inv3 holds three amounts per sply_ty and has no item list.
    /// </summary>
    public class Inv3
    {
        public string sply_ty;
        public double nil_amt;
        public double expt_amt;
        public double ngsup_amt;
    }

    public class Nil
    {
        public string chksum;
        public string flag;
        public List<Inv3> inv;
    }

    /// <summary>
    /// Itm5 is flat: it has hsn_sc, no num/itm_det wrapper and no camt or samt.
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
        /// <summary>
        /// sbnum is an int, so the value must be numeric and fit Int32, and any leading zeros are
        /// lost.
        /// </summary>
        public int sbnum;
        public string sbdt;
        public string sbpcode;
        public string prs;
        public string od_num;
        public string od_dt;
        public double diff_percent;
        public List<Itm5> itms;
    }

    public class Exp
    {
        public string exp_typ;
        public List<Inv4> inv;
    }

    /// <summary>
    /// Itm6 has ad_amt where the other details have txval. At holds Itm6 entries directly, without
    /// a numbered wrapper.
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

    public class At
    {
        public string chksum;
        public string flag;
        public string pos;
        public string sply_ty;
        public double diff_percent;
        public List<Itm6> itms;
    }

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
    /// Inv5 has the same fields as Inv, plus oinum and oidt.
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
    /// Inv6 has the same fields as Inv2, plus oinum and oidt.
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
    /// Unlike flat B2cs, B2csa carries opos and omon and a direct list of Itm9 amounts.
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
}
