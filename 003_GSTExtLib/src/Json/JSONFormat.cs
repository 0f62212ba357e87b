/*
 * Declares serializable classes for a nested JSON layout whose root, gstr1jsonc, carries header
 * values plus one member per section. Sections hold rows, and rows hold lists of item amounts.
 * Field names match the JSON keys exactly, so a name-based serializer depends on their spelling,
 * and any missing key leaves its field null or 0. Here diff_percent is a double in every type that
 * has it, so fractional values such as 0.65 fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GSTExtLib.Json
{
    /// <summary>
    /// Rows held by Cdnra.nt, each with an itms list of Itm10.
    /// </summary>
    [Serializable]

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
        public string ont_dt;
        public string rchrg;
        public double diff_percent;
        public List<Itm10> itms;
    }

    /// <summary>
    /// One ctin value and the Nt2 rows under it.
    /// </summary>
    [Serializable]

    public class Cdnra
    {
        public string ctin;
        public List<Nt2> nt;

    }

    [Serializable]
    public class ItmDet8
    {
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;

    }
    /// <summary>
    /// The only item type here that nests its amounts: num sits beside an ItmDet8 object, whereas
    /// Itm12 to Itm15 keep their amounts as direct fields.
    /// </summary>
    [Serializable]
    public class Itm11
    {
        public int num;
        public ItmDet8 itm_det;

    }

    [Serializable]
    public class Cdnura
    {
        public string chksum;
        public string flag;
        public string typ;
        public string p_gst;
        public string inum;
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

    [Serializable]

    public class Itm12
    {

        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
    }

    /// <summary>
    /// Rows inside Expa.inv; sbnum is an Int32, so it cannot hold letters and drops leading zeros,
    /// while sbdt and the other dates stay strings.
    /// </summary>
    [Serializable]
    public class Inv7
    {
        public string exp_typ;
        public string chksum;
        public string flag;
        public string inum;
        public string idt;
        public double val;
        public Int32 sbnum;
        public string sbdt;
        public string sbpcode;
        public string prs;
        public string oinum;
        public string oidt;
        public double diff_percent;
        public List<Itm12> itms;
    }

    [Serializable]

    public class Expa
    {
        public string exp_typ;
        public List<Inv7> inv;


    }

    /// <summary>
    /// Itm13, Itm14 and Itm15 share the same six doubles in different orders and belong to Ata,
    /// Txpd and Txpda.
    /// </summary>
    [Serializable]
    public class Itm13
    {
        public double rt;
        public double ad_amt;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
    }

    [Serializable]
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

    [Serializable]
    public class Itm14
    {
        public double rt;
        public double ad_amt;

        public double camt;

        public double samt;
        public double csamt;
        public double iamt;
    }

    [Serializable]

    public class Txpd
    {
        public string chksum;

        public string flag;

        public string pos;

        public string sply_ty;
        public double diff_percent;
        public List<Itm14> itms;
    }

    [Serializable]
    public class Itm15
    {
        public double rt;

        public double ad_amt;

        public double iamt;

        public double camt;

        public double samt;
        public double csamt;
    }

    [Serializable]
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

    [Serializable]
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
    }
    /// <summary>
    /// A single object rather than a list; its data list holds Datum rows, where qty is a double
    /// and uqc and hsn_sc are strings.
    /// </summary>
    [Serializable]
    public class Hsn
    {
        public string chksum;
        public string flag;
        public List<Datum> data;
    }

    /// <summary>
    /// from and to are text, so they keep letters or leading zeros, while num, totnum, cancel and
    /// net_issue are ints.
    /// </summary>
    [Serializable]
    public class Doc
    {
        public int num;
        public string from;
        public string to;
        public int totnum;
        public int cancel;
        public int net_issue;
    }

    [Serializable]
    public class DocDet
    {
        public int doc_num;
        public int doc_typ;
        public List<Doc> docs;
    }
    [Serializable]
    public class DocIssue
    {
        public string chksum;
        public string flag;
        public List<DocDet> doc_det;
    }

    /// <summary>
    /// Only nil, hsn and doc_issue are single objects; every other section is a list left null when
    /// its key is missing, which is why JsonImport checks b2b for null before iterating.
    /// </summary>
    [Serializable]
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
