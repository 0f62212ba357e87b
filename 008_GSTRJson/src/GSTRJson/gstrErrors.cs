/*
 * Plain data holders for an error response. JsonError carries status, form type, action, date,
 * time and reference id strings plus an ErrorReport. The ErrorReport groups one list or object per
 * section, and each section type nests its own invoice, note or item types down to the tax
 * amounts. Every member is a public field with no logic. Unassigned lists and objects stay null,
 * and amount fields are double except in IsdEr, which uses nullable decimals.
 */
using System;
using System.Collections.Generic;


namespace GSTRJson
{
    /// <summary>
    /// An unset double reads as 0, so a missing amount and a zero amount look the same here.
    /// </summary>
    public class ItmDetEr
    {
        public double rt;

        public double txval;

        public double iamt;

        public double samt;

        public double camt;

        public double csamt;
    }

    /// <summary>
    /// num is an int, so a fractional item number cannot be held; itm_det stays null until set.
    /// </summary>
    public class ItmEr
    {
        public int num;

        public ItmDetEr itm_det;
    }

    public class InvEr
    {
        public string inum;

        public string idt;

        public double val;

        public string pos;

        public string rchrg;

        public string etin;

        public string inv_typ;

        public string flag;

        public List<ItmEr> itms;
    }

    /// <summary>
    /// error_msg and error_cd sit next to ctin, so an error belongs to the group of invoices for
    /// one ctin, not to each invoice.
    /// </summary>
    public class B2bEr
    {
        public string error_msg;

        public string error_cd;

        public string ctin;

        public List<InvEr> inv;
    }





    /// <summary>
    /// Has the same fields as ItmDetEr but is a separate type, so a change to one item shape does
    /// not carry over to the others. ItmDet3Er and ItmDet4Er follow the same pattern.
    /// </summary>
    public class ItmDet2Er
    {
        public double rt;

        public double txval;

        public double iamt;

        public double samt;

        public double camt;

        public double csamt;
    }

    public class Itm2Er
    {
        public int num;

        public ItmDet2Er itm_det;
    }

    public class Inv2Er
    {
        public string inum;

        public string idt;

        public double val;

        public string etin;

        public string flag;

        public List<Itm2Er> itms;
    }

    public class B2clEr
    {
        public string error_msg;

        public string error_cd;

        public string pos;

        public List<Inv2Er> inv;
    }




    public class ItmDet3Er
    {
        public double rt;

        public double txval;

        public double iamt;

        public double samt;

        public double camt;

        public double csamt;
    }

    public class Itm3Er
    {
        public int num;

        public ItmDet3Er itm_det;
    }

    public class NtEr
    {
        public string ntty;

        public string nt_num;

        public string nt_dt;

        public string p_gst;

        public string rsn;

        public string inum;

        public string idt;

        public double val;

        public string flag;

        public List<Itm3Er> itms;
    }

    public class CdnrEr
    {
        public string error_msg;

        public string error_cd;

        public string ctin;

        public List<NtEr> nt;
    }




    /// <summary>
    /// A flat record with no item list: rate, taxable value and amounts sit directly on the entry.
    /// ErrorReport reuses this type for both b2cs and b2csa.
    /// </summary>
    public class B2csEr
    {
        public string error_msg;

        public string error_cd;

        public string sply_ty;

        public double rt;

        public string typ;

        public string etin;

        public string pos;

        public double txval;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;

        public string flag;

        public string omon;
    }




    public class Itm4Er
    {
        public double txval;

        public double rt;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;
    }

    public class Inv3Er
    {
        public string inum;

        public string idt;

        public double val;

        public string sbpcode;

        /// <summary>
        /// sbnum is an int while sbpcode and sbdt are strings, so only whole numbers fit it.
        /// </summary>
        public int sbnum;

        public string sbdt;

        public string flag;

        public List<Itm4Er> itms;
    }

    public class ExpEr
    {
        public string error_msg;

        public string error_cd;

        public string exp_typ;

        public List<Inv3Er> inv;
    }




    public class DatumEr
    {
        /// <summary>
        /// num is a double here, unlike the int num fields of the item types, so a fractional value
        /// is accepted.
        /// </summary>
        public double num;

        public string hsn_sc;

        public string desc;

        public string uqc;

        public double qty;

        public double val;

        public double txval;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;

        public string flag;
    }

    /// <summary>
    /// Serves both the hsn list and the single hsnsum entry in ErrorReport.
    /// </summary>
    public class HsnEr
    {
        public string error_msg;

        public string error_cd;

        public List<DatumEr> data;
    }




    public class Inv4Er
    {
        public string sply_ty;

        public double expt_amt;

        public double nil_amt;

        public double ngsup_amt;

        public string flag;
    }

    /// <summary>
    /// ErrorReport holds this as one object, not a list, and its inv list carries the amounts by
    /// supply type.
    /// </summary>
    public class NilEr
    {
        public string error_msg;

        public string error_cd;

        public List<Inv4Er> inv;
    }




    public class Itm5Er
    {
        public double rt;

        public double ad_amt;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;
    }

    public class TxpdEr
    {
        public string error_msg;

        public string error_cd;

        public string pos;

        public string sply_ty;

        public List<Itm5Er> itms;

        public string flag;

    }




    public class Itm6Er
    {
        public double rt;

        public double ad_amt;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;
    }

    public class AtEr
    {
        public string error_msg;

        public string error_cd;

        public string pos;

        public string sply_ty;

        public List<Itm6Er> itms;

        public string flag;

    }



    /// <summary>
    /// All counts are ints, and net_issue is stored as given; nothing here checks it against totnum
    /// and cancel.
    /// </summary>
    public class DocEr
    {
        public int num;

        public string from;

        public string to;

        public int totnum;

        public int cancel;

        public int net_issue;
    }

    public class DocDetEr
    {
        public int doc_num;

        public List<DocEr> docs;
    }

    public class DocIssueEr
    {
        public string error_msg;

        public string error_cd;

        public List<DocDetEr> doc_det;

    }


    /// <summary>
    /// rt is a double here, like the rates in the other item types, so a fractional rate in
    /// the JSON fits this field.
    /// </summary>
    public class ItmDet4Er
    {
        public double rt;

        public double txval;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;
    }

    public class Itm7Er
    {
        public int num;

        public ItmDet4Er itm_det;
    }











    public class CdnurEr
    {
        public string error_msg;

        public string error_cd;

        public string typ;

        public string ntty;

        public string nt_num;

        public string nt_dt;

        public string p_gst;

        public string rsn;

        public string inum;

        public string idt;

        /// <summary>
        /// val is a double here, like the other invoice and note types, so a fractional
        /// value fits.
        /// </summary>
        public double val;

        public string flag;

        public List<Itm7Er> itms;
    }

    /// <summary>
    /// tds and tdsa have identical fields, as do tcs and tcsa, yet each is its own type, so
    /// ErrorReport's lists for them cannot be mixed.
    /// </summary>
    public class  tds
    {
         public string error_msg;
         public string error_cd;
         public double amt_ded;
         public string gstin_ded;
    }

    
    public class  tdsa
    {
         public string error_msg;
         public string error_cd;
         public double amt_ded;
         public string gstin_ded;
    }

    
    public class  tcs
    {
         public string error_msg;
         public string error_cd;
         public double amt;
         public string stin;
    }

    
    public class  tcsa
    {
         public string error_msg;
         public string error_cd;
         public double amt;
         public string stin;
    }

    /// <summary>
    /// The only type here that uses Nullable&lt;decimal&gt; for amounts, so an amount never set
    /// stays null instead of reading as 0. Decimal also keeps exact base-ten values.
    /// </summary>
    public class IsdEr
    {
                
    public string isd_docty;

    public string docnum;


    public Nullable<decimal> iamts;


    public string error_msg;


    public Nullable<decimal> camti;


    public string crddt;


    public string error_cd;


    public Nullable<decimal> csamt;


    public string elgTyp;


    public Nullable<decimal> iamtc;


    public string crdnum;


    public Nullable<decimal> samti;


    public Nullable<decimal> samts;


    public string cpty;


    public string docdt;


    public string chksum;


    public Nullable<decimal> camtc;


    public Nullable<decimal> iamti;


    public Nullable<decimal> samt;


    public Nullable<decimal> camt;


    public Nullable<decimal> iamt;


    public string statecd;
    }

    /// <summary>
    /// Every section starts null. hsnsum, nil and doc_issue are single objects while the rest are
    /// lists, so a reader has to handle null for each one.
    /// </summary>
    public class ErrorReport
    {
        public List<B2bEr> b2b;

        public List<B2clEr> b2cl;

        public List<CdnrEr> cdnr;

        public List<B2csEr> b2cs;

        public List<ExpEr> exp;

        public List<HsnEr> hsn;

        public HsnEr hsnsum;

        public NilEr nil;

        public List<TxpdEr> txpd;

        public List<AtEr> at;

        public DocIssueEr doc_issue;

        public List<CdnurEr> cdnur;

        public List<B2csEr> b2csa;

        public List<tds> tds;

        public List<tdsa> tdsa;

        public List<tcs> tcs;

        public List<tcsa> tcsa;

        public List<IsdEr> isd;

    }

    /// <summary>
    /// date, time and ref_id are held as plain strings with no parsing; error_report is null until
    /// assigned.
    /// </summary>
    public class JsonError
    {
        public string status_cd;

        public string form_typ;

        public string action;

        public string date;

        public string ref_id;

        public string time;

        public ErrorReport error_report;
    }
}
