/*
 * Data-only classes that mirror the nested sections of a JSON document. Small wrapper classes each
 * expose a section key holding an array, list or single object. The elements hold scalar fields
 * plus a further collection of line items, down to per-rate amount records. None of the types
 * parses, validates or computes anything: whatever code fills them sets the members and later code
 * reads them back. Several element types are shared between sections, so a change to one shared
 * type changes every section that uses it. Unset members keep language defaults: null for strings,
 * arrays, lists and dictionaries, and zero for numbers.
 */
using System.Collections.Generic;

namespace GSTRJson
{
    public partial class ReadGSTR1
    {
        /// <summary>
        /// Nested in ReadGSTR1, so code outside it names this type ReadGSTR1.Tc. Every amount is a
        /// double, so sums built from these fields carry binary floating-point rounding, unlike the
        /// decimal amounts on the invoice types further down.
        /// </summary>
        public class Tc
        {
            public double samt;
            public string sup_gstin;
            public string flag;
            public double amt;
            public double camt;
            public double iamt;
            public double retsupU;
            public string sup_name;
            public double supU;
            public double supR;
            /// <summary>
            /// month is kept as text, so any range check or ordering by month has to parse it
            /// first.
            /// </summary>
            public string month;
            public double grossSup;
            public double grossRetSup;
            public double retsupR;
            /// <summary>
            /// chksum is carried as an opaque string; nothing in these classes computes or checks
            /// it.
            /// </summary>
            public string chksum;
        }
        /// <summary>
        /// The tcs list stays null, not empty, when it is never assigned, so readers must test for
        /// null before iterating.
        /// </summary>
        public class GSTR2TcS
        {
            public List<Tc> tcs;
        }

        /// <summary>
        /// docdt is kept as a string, so sorting or comparing documents by date needs parsing
        /// unless the text format happens to sort in date order.
        /// </summary>
        public class Doclist
        {
            public double samt;
            public string isd_docty;
            public string docnum;
            public string itc_elg;
            public double camt;
            public double cess;
            public string docdt;
            public double iamt;
            public string chksum;
        }

        /// <summary>
        /// Groups Doclist entries under one ctin and cfs pair; the grouping is only structural, and
        /// nothing here keeps ctin unique across the isd list.
        /// </summary>
        public class gIsd
        {
            public string cfs;
            public string ctin;
            public List<Doclist> doclist;
        }

        /// <summary>
        /// Wraps the isd list; a document with no isd section leaves the member null.
        /// </summary>
        public class GSTR2ISD
        {
            public List<gIsd> isd;
        }
        /// <summary>
        /// Private to ReadGSTR1, so only that class's own code can create or read it.
        /// </summary>
        private class IMPS4
        {
            public List<IMP_S4> imp_s;
        }

        /// <summary>
        /// Unlike most types here, every field, amounts and rates included, is a string. Values
        /// therefore keep their exact text and must be parsed explicitly before any arithmetic; an
        /// empty or non-numeric string has to be handled at that point.
        /// </summary>
        private class IMP_S4
        {
            /// <summary>
            /// Each item pairs a num with a single itm_det object rather than an array, so one item
            /// carries exactly one rate line.
            /// </summary>
            public class IMPS_Items
            {
                public class IMPS_Items_det
                {
                    public string rt;
                    public string txval;
                    public string iamt;
                }
                public string num;
                public IMPS_Items_det itm_det;
            }
            public List<IMPS_Items> itms;
            public string val;
            public string pos;
            public string idt;
            public string inum;
            public string chksum;
            public string sply_ty;
        }
    }
    /// <summary>
    /// getdt, getdtb2ba, getdtb2cl and getdtb2cla all hold the same Gstr1B2b array type. They
    /// differ only in the member name, which is what selects the section when members are matched
    /// by name.
    /// </summary>
    public class getdt
    {
        public Gstr1B2b[] b2b;
    }
    public class getdtb2ba
    {
        public Gstr1B2b[] b2ba;
    }
    public class getdtb2cl
    {
        public Gstr1B2b[] b2cl;
    }
    public class getdtb2cla
    {
        public Gstr1B2b[] b2cla;
    }
    /// <summary>
    /// Holds the txos section in two shapes: txos is a single getdttxositems object, while txosa is
    /// an array of them. omon and chksum appear at this level as well as inside the items, and
    /// nothing keeps the copies equal.
    /// </summary>
    public class getdttxos
    {
        public getdttxositems txos;
        public getdttxositems[] txosa;
        public string omon;
        public string chksum;
    }
    public class getdttxositems
    {
        public string omon;
        public Gstr4Txos[] itms;
    }
    /// <summary>
    /// b2cs and b2csa use different element types, Gstr1B2cs with decimal properties and Gstr1B2csa
    /// with a list of double items. Values read from one therefore need conversion before they can
    /// fill the other.
    /// </summary>
    public class getdtb2cs
    {
        public Gstr1B2cs[] b2cs;
    }
    public class getdtb2csa
    {
        public Gstr1B2csa[] b2csa;
    }
    /// <summary>
    /// A second export-invoice shape beside invoicesexp: here val is a double and items are a List
    /// of ItmDet, while invoicesexp uses a decimal val and an itemsexp array. getExpExt wraps lists
    /// of this type, and getexp wraps Gstr1Exp arrays under the same exp name.
    /// </summary>
    public class Exp
    {
        public string inum;
        public string idt;
        public double val;
        public List<ItmDet> itms;
        public string sbnum;
        public string sbpcode;
        public string sbdt;
        public string flag;
        public string chksum;
    }
    public class getExpExt
    {
        public List<Exp> exp;
    }
    public class getexp
    {
        public Gstr1Exp[] exp;
    }
    public class getexpa
    {
        public Gstr1Exp[] expa;
    }
    public class getdtatpd
    {
        public Gstr1ATPD[] txpd;
    }
    /// <summary>
    /// Groups export invoices under one exp_typ; the property is a plain pass-through to its
    /// backing field with no checks, so null or empty text is stored as given.
    /// </summary>
    public class Gstr1Exp
    {
        private string _ex_tp;

        public string exp_typ
        {
            get { return _ex_tp; }
            set { _ex_tp = value; }
        }

        public invoicesexp[] inv;
    }
    /// <summary>
    /// One counterparty entry, with its invoices in inv. cfs, cfs3b, dtcancel, fldtr1 and flprdr1
    /// are declared again on invoicesb2b, and these classes do not copy values between the two
    /// levels, so each must be read from the level where it was set.
    /// </summary>
    public class Gstr1B2b
    {
        private string _ctin;
        private string _pos;
        private string _cfs;
        private string _cfs3b;
        private string _dtcancel;
        private string _fldtr1;
        private string _flprdr1;


        public string ctin
        {
            get { return _ctin; }
            set { _ctin = value; }
        }

        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string cfs
        {
            get { return _cfs; }
            set { _cfs = value; }
        }

        public string cfs3b
        {
            get { return _cfs3b; }
            set { _cfs3b = value; }
        }

        public string dtcancel
        {
            get { return _dtcancel; }
            set { _dtcancel = value; }
        }

        public string fldtr1
        {
            get { return _fldtr1; }
            set { _fldtr1 = value; }
        }

        public string flprdr1
        {
            get { return _flprdr1; }
            set { _flprdr1 = value; }
        }

        /// <summary>
        /// Stays null until assigned; no empty array is created for a counterparty without
        /// invoices.
        /// </summary>
        public invoicesb2b[] inv;
    }
    /// <summary>
    /// Every property wraps a private field without validation, so null, empty or malformed strings
    /// are stored as given. val is a decimal and keeps base-ten amounts exact: 1180.50 stays
    /// 1180.50 rather than a binary approximation.
    /// </summary>
    public class invoicesb2b
    {
        private string _flag;
        private string _cflag;
        private string _updby;
        private string _chksum;
        private string _cname;
        private string _inum;
        private string _idt;
        private decimal _val;
        private string _pos;
        private string _rchrg;
        private string _prs;
        private string _etin;
        private string _oinum;
        private string _oidt;
        private string _od_num;
        private string _od_dt;
        private string _inv_typ;
        private string _opd;
        private string _cfs;
        private string _cfs3b;
        private string _dtcancel;
        private string _fldtr1;
        private string _flprdr1;

        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        public string cflag
        {
            get { return _cflag; }
            set { _cflag = value; }
        }

        public string updby
        {
            get { return _updby; }
            set { _updby = value; }
        }

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public string cname
        {
            get { return _cname; }
            set { _cname = value; }
        }

        public string inum
        {
            get { return _inum; }
            set { _inum = value; }
        }


        public string idt
        {
            get { return _idt; }
            set { _idt = value; }
        }

        /// <summary>
        /// Reads 0 when never set, which cannot be told apart from a real zero amount.
        /// </summary>
        public decimal val
        {
            get { return _val; }
            set { _val = value; }
        }

        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string rchrg
        {
            get { return _rchrg; }
            set { _rchrg = value; }
        }

        public string prs
        {
            get { return _prs; }
            set { _prs = value; }
        }

        public string etin
        {
            get { return _etin; }
            set { _etin = value; }
        }

        /// <summary>
        /// oinum, oidt, od_num and od_dt are independent strings; nothing requires them to be set
        /// together, with each other or with inum and idt.
        /// </summary>
        public string oinum
        {
            get { return _oinum; }
            set { _oinum = value; }
        }

        public string oidt
        {
            get { return _oidt; }
            set { _oidt = value; }
        }

        public string od_num
        {
            get { return _od_num; }
            set { _od_num = value; }
        }

        public string od_dt
        {
            get { return _od_dt; }
            set { _od_dt = value; }
        }

        public string inv_typ
        {
            get { return _inv_typ; }
            set { _inv_typ = value; }
        }

        public string opd
        {
            get { return _opd; }
            set { _opd = value; }
        }

        public string cfs
        {
            get { return _cfs; }
            set { _cfs = value; }
        }

        public string cfs3b
        {
            get { return _cfs3b; }
            set { _cfs3b = value; }
        }

        public string dtcancel
        {
            get { return _dtcancel; }
            set { _dtcancel = value; }
        }

        public string fldtr1
        {
            get { return _fldtr1; }
            set { _fldtr1 = value; }
        }

        public string flprdr1
        {
            get { return _flprdr1; }
            set { _flprdr1 = value; }
        }

        /// <summary>
        /// Line items use the items type, whose details are string dictionaries rather than typed
        /// fields.
        /// </summary>
        public items[] itms;
    }
    /// <summary>
    /// Has the same leading members as invoicesb2b but adds sbpcode, sbnum and sbdt. It drops
    /// cflag, inv_typ, opd and the filing-status strings, and its items are the typed itemsexp
    /// records.
    /// </summary>
    public class invoicesexp
    {
        private string _flag;
        private string _updby;
        private string _chksum;
        private string _cname;
        private string _inum;
        private string _idt;
        private decimal _val;
        private string _pos;
        private string _rchrg;
        private string _prs;
        private string _etin;
        private string _oinum;
        private string _oidt;
        private string _od_num;
        private string _od_dt;
        private string _sbpcode;
        private string _sbnum;
        private string _sbdt;

        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        public string updby
        {
            get { return _updby; }
            set { _updby = value; }
        }

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public string cname
        {
            get { return _cname; }
            set { _cname = value; }
        }

        public string inum
        {
            get { return _inum; }
            set { _inum = value; }
        }


        public string idt
        {
            get { return _idt; }
            set { _idt = value; }
        }

        public decimal val
        {
            get { return _val; }
            set { _val = value; }
        }

        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string rchrg
        {
            get { return _rchrg; }
            set { _rchrg = value; }
        }

        public string prs
        {
            get { return _prs; }
            set { _prs = value; }
        }

        public string etin
        {
            get { return _etin; }
            set { _etin = value; }
        }

        public string oinum
        {
            get { return _oinum; }
            set { _oinum = value; }
        }

        public string oidt
        {
            get { return _oidt; }
            set { _oidt = value; }
        }

        public string od_num
        {
            get { return _od_num; }
            set { _od_num = value; }
        }

        public string od_dt
        {
            get { return _od_dt; }
            set { _od_dt = value; }
        }

        public string sbpcode
        {
            get { return _sbpcode; }
            set { _sbpcode = value; }
        }

        public string sbnum
        {
            get { return _sbnum; }
            set { _sbnum = value; }
        }

        public string sbdt
        {
            get { return _sbdt; }
            set { _sbdt = value; }
        }

        public itemsexp[] itms;
    }

    /// <summary>
    /// itemsexp is shared by invoicesexp, invoicesAT and Gstr1ATPD, so adding or renaming a member
    /// here changes all three sections. Nothing ties the amounts to rt: for a txval of 1000 and an
    /// rt of 18, whatever iamt is supplied is stored, 180 or otherwise.
    /// </summary>
    public class itemsexp
    {
        private decimal _ad_amt;
        private decimal _rt;
        private decimal _iamt;
        private decimal _csamt;
        private decimal _camt;
        private decimal _samt;
        private decimal _txval;

        public decimal ad_amt
        {
            get { return _ad_amt; }
            set { _ad_amt = value; }
        }


        public decimal rt
        {
            get { return _rt; }
            set { _rt = value; }
        }

        public decimal iamt
        {
            get { return _iamt; }
            set { _iamt = value; }
        }

        public decimal csamt
        {
            get { return _csamt; }
            set { _csamt = value; }
        }

        public decimal camt
        {
            get { return _camt; }
            set { _camt = value; }
        }

        public decimal samt
        {
            get { return _samt; }
            set { _samt = value; }
        }

        public decimal txval
        {
            get { return _txval; }
            set { _txval = value; }
        }
    }
    /// <summary>
    /// itm_det and itc are open string-to-string maps, so any key present in the input is kept and
    /// every value, numbers included, is text. A reader has to look each key up, for instance with
    /// TryGetValue, then parse the value, and must allow for a missing key or a null map.
    /// </summary>
    public class items
    {
        private string _num;
        private Dictionary<string, string> _itm_det;
        private Dictionary<string, string> _itc;
        
        public string num
        {
            get { return _num; }
            set { _num = value; }
        }

        public Dictionary<string, string> itm_det
        {
            get { return _itm_det; }
            set { _itm_det = value; }
        }

        public Dictionary<string, string> itc
        {
            get { return _itc; }
            set { _itc = value; }
        }
    }
    /// <summary>
    /// omon appears here per entry and again on the enclosing getdttxositems and getdttxos, with no
    /// rule keeping them equal.
    /// </summary>
    public class Gstr4Txos
    {
        public string chksum;
        public string omon;
        public decimal samt;
        public decimal rt;
        public decimal trnovr;
        public decimal camt;
    }
    /// <summary>
    /// Mixes decimal properties with five public double fields prefixed inv. The two sets are
    /// separate storage with no code linking them, so setting txval leaves invtxval at 0, and the
    /// reverse.
    /// </summary>
    public class Gstr1B2cs
    {
        private string _chksum;
        private string _omon;
        private string _oty;
        private string _ohsn_sc;
        private string _osupst_cd;
        private string _state_cd;
        private string _ty;
        private string _hsn_sc;
        private decimal _txval;
        private decimal _rt;
        private decimal _irt;
        private decimal _iamt;
        private decimal _crt;
        private decimal _camt;
        private decimal _srt;
        private decimal _samt;
        private decimal _csrt;
        private decimal _csamt;
        private string _prs;
        private string _etin;
        private string _typ;
        private string _sply_ty;

        public double invtxval;
        public double invcamt;
        public double invsamt;
        public double inviamt;
        public double invcsamt;

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public string omon
        {
            get { return _omon; }
            set { _omon = value; }
        }

        public string oty
        {
            get { return _oty; }
            set { _oty = value; }
        }

        public string ohsn_sc
        {
            get { return _ohsn_sc; }
            set { _ohsn_sc = value; }
        }

        public string osupst_cd
        {
            get { return _osupst_cd; }
            set { _osupst_cd = value; }
        }

        /// <summary>
        /// The pos property reads and writes the field _state_cd, so the exposed name is pos while
        /// the stored field has a different name.
        /// </summary>
        public string pos
        {
            get { return _state_cd; }
            set { _state_cd = value; }
        }

        public string ty
        {
            get { return _ty; }
            set { _ty = value; }
        }

        public string hsn_sc
        {
            get { return _hsn_sc; }
            set { _hsn_sc = value; }
        }



        public decimal txval
        {
            get { return _txval; }
            set { _txval = value; }
        }


        /// <summary>
        /// rt, irt, crt, srt and csrt are separate rates; no relation to the matching amount
        /// properties is enforced.
        /// </summary>
        public decimal rt
        {
            get { return _rt; }
            set { _rt = value; }
        }


        public decimal irt
        {
            get { return _irt; }
            set { _irt = value; }
        }

        public decimal iamt
        {
            get { return _iamt; }
            set { _iamt = value; }
        }

        public decimal crt
        {
            get { return _crt; }
            set { _crt = value; }
        }

        public decimal camt
        {
            get { return _camt; }
            set { _camt = value; }
        }

        public decimal srt
        {
            get { return _srt; }
            set { _srt = value; }
        }

        public decimal samt
        {
            get { return _samt; }
            set { _samt = value; }
        }

        public decimal csrt
        {
            get { return _csrt; }
            set { _csrt = value; }
        }

        public decimal csamt
        {
            get { return _csamt; }
            set { _csamt = value; }
        }

        public string prs
        {
            get { return _prs; }
            set { _prs = value; }
        }

        public string etin
        {
            get { return _etin; }
            set { _etin = value; }
        }

        public string typ
        {
            get { return _typ; }
            set { _typ = value; }
        }

        public string sply_ty
        {
            get { return _sply_ty; }
            set { _sply_ty = value; }
        }
    }
    /// <summary>
    /// Uses doubles for Gstr1B2csa items, in contrast with the decimal values on Gstr1B2cs.
    /// </summary>
    public class ItmB2csa
    {
        public double samt;
        public double rt;
        public double txval;
        public double camt;
        public double csamt;
        public double iamt;
    }
    /// <summary>
    /// Holds the same amount names as itemsexp minus txval, but as doubles; Ata holds an array of
    /// these.
    /// </summary>
    public class ItmATA
    {
        public double samt;

        public double rt;

        public double camt;

        public double ad_amt;
        public double iamt;
        public double csamt;
    }
    /// <summary>
    /// Identified only by pos, omon and sply_ty, plus its flag and chksum; nothing makes that
    /// combination unique within the ata array.
    /// </summary>
    public class Ata
    {
        public ItmATA[] itms;

        public string flag;

        public string pos;

        public string omon;

        public string chksum;

        public string sply_ty;
    }
    public class GstrATA
    {
        public Ata[] ata;
    }
    /// <summary>
    /// Has the same six double members as ItmATA under the same names, but the two types are
    /// distinct, so moving data between them means copying each field.
    /// </summary>
    public class TxpdaItm
    {
        public double rt;

        public double ad_amt;

        public double iamt;

        public double camt;

        public double samt;

        public double csamt;
    }
    /// <summary>
    /// Same identifying fields as Ata, with TxpdaItm items; GSTRTxpda wraps an array of these under
    /// txpda.
    /// </summary>
    public class Txpda
    {
        public string pos;

        public string omon;

        public TxpdaItm[] itms;

        public string sply_ty;

        public string flag;

        public string chksum;
    }

    public class GSTRTxpda
    {
        public Txpda[] txpda;
    }
    /// <summary>
    /// itms is a List, so entries can be appended after the object is built, whereas the array
    /// members on sibling types have a fixed length.
    /// </summary>
    public class Gstr1B2csa
    {
        public List<ItmB2csa> itms;
        public string flag;
        public string pos;
        public string omon;
        public string typ;
        public string chksum;
        public string sply_ty;
    }

    /// <summary>
    /// Wraps the at array of invoicesAT records.
    /// </summary>
    public class Gstr1AT
    {
        public invoicesAT[] at;
}

       /// <summary>
       /// cpty and ocpty, doc_num and odoc_num, and doc_dt and odoc_dt are independent string pairs
       /// with no check between them. Amounts live in ad_amt and in the shared itemsexp array.
       /// </summary>
       public class invoicesAT
    {
        private string _chksum;
        private string _flag;
        private string _cpty;
        private string _ocpty;
        private string _sply_ty;
        private string _pos;
        private string _doc_num;
        private string _doc_dt;
        private string _odoc_num;
        private string _odoc_dt;
        private decimal _ad_amt;

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        public string cpty
        {
            get { return _cpty; }
            set { _cpty = value; }
        }



        public string ocpty
        {
            get { return _ocpty; }
            set { _ocpty = value; }
        }

        public string sply_ty
        {
            get { return _sply_ty; }
            set { _sply_ty = value; }
        }

        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string doc_num
        {
            get { return _doc_num; }
            set { _doc_num = value; }
        }

        public string doc_dt
        {
            get { return _doc_dt; }
            set { _doc_dt = value; }
        }

        public string odoc_num
        {
            get { return _odoc_num; }
            set { _odoc_num = value; }
        }

        public string odoc_dt
        {
            get { return _odoc_dt; }
            set { _odoc_dt = value; }
        }

        public decimal ad_amt
        {
            get { return _ad_amt; }
            set { _ad_amt = value; }
        }

        public itemsexp[] itms;
    }
    /// <summary>
    /// Carries only chksum, flag, pos and sply_ty plus itemsexp items; it is the element type of
    /// the txpd array on getdtatpd.
    /// </summary>
    public class Gstr1ATPD
    {
        private string _chksum;
        private string _flag;
        private string _pos;
        private string _sply_ty;

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public string flag
        {
            get { return _flag; }
            set { _flag = value; }
        }

        public string pos
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public string sply_ty
        {
            get { return _sply_ty; }
            set { _sply_ty = value; }
        }

        public itemsexp[] itms;
    }

    /// <summary>
    /// nil is a single getnilinv object, not an array, and that object holds its own chksum plus
    /// the Nilinv array.
    /// </summary>
    public class getnildt
    {
        public getnilinv nil;
}
    public class getnilinv
    {
        private string _chksum;

        public string chksum
        {
            get { return _chksum; }
            set { _chksum = value; }
        }

        public Nilinv[] inv;
    }

    /// <summary>
    /// Three decimal totals tagged with sply_ty; an unset total reads as 0, so a missing value and
    /// a reported zero look the same.
    /// </summary>
    public class Nilinv
    {
        private decimal _expt_amt;
        private decimal _ngsup_amt;
        private decimal _nil_amt;
        private string _sply_ty;

        public decimal expt_amt
        {
            get { return _expt_amt; }
            set { _expt_amt = value; }
        }

        public decimal ngsup_amt
        {
            get { return _ngsup_amt; }
            set { _ngsup_amt = value; }
        }

        public decimal nil_amt
        {
            get { return _nil_amt; }
            set { _nil_amt = value; }
        }

        public string sply_ty
        {
            get { return _sply_ty; }
            set { _sply_ty = value; }
        }
    }

}
