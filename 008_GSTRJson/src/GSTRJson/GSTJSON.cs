/*
 * Plain data classes, with public fields and no methods, describe nested records. A wrapper class
 * holds a list or a single object of entry classes, and those entries hold item lists. For
 * example, B2bClass holds B2b entries, each B2b holds Inv entries, and each Inv holds Itm entries
 * with optional Itc and ItmDet parts. Numeric fields start at 0, and string, list and object
 * fields start at null until assigned, so readers must check lists before looping over them. Three
 * container classes nest their own ItmDet, Itm and Nt types, which are separate from the top-level
 * types of the same names.
 */
using System.Collections.Generic;

namespace GSTRJson
{
    /// <summary>
    /// Every field is a double, so a value that was never set reads as 0 and cannot be told apart
    /// from a real zero.
    /// </summary>
    public class ItmDet
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Itc
    {
        public double tx_i;
        public double tx_s;
        public double tx_c;
        public double tx_cs;
        public string elg;
    }

    /// <summary>
    /// samt, txval, rt and camt appear both here and inside itm_det, and nothing keeps the two
    /// copies equal, so readers must know which one was filled. itc and itm_det stay null unless
    /// assigned.
    /// </summary>
    public class Itm
    {
        /// <summary>
        /// num is a double here, while ItmImpG, ItmTxi, det and Datum use int, so copying between
        /// them needs an explicit cast; for example, (int)2.7 gives 2.
        /// </summary>
        public double num;
        public Itc itc;
        public ItmDet itm_det;
        public double samt;
        public double txval;
        public double rt;
        public double camt;
    }

    /// <summary>
    /// Dates such as idt are plain strings, so no format is checked here. itms is null until set,
    /// so any loop over it needs a null check first.
    /// </summary>
    public class Inv
    {
        public string chksum;
        public string inum;
        public string idt;
        public double val;
        public string flag;
        public string rchrg;
        public string pos;
        public string inv_typ;
        public List<Itm> itms;
    }

    /// <summary>
    /// Groups invoices under one ctin; nothing here stops two B2b entries in the same list from
    /// having the same ctin.
    /// </summary>
    public class B2b
    {
        public string ctin;
        public List<Inv> inv;
    }

    public class B2bClass
    {
        public List<B2b> b2b;
    }

    /// <summary>
    /// Has the same fields and types as ItmImp, but the two are separate classes, so values must be
    /// copied field by field between them.
    /// </summary>
    public class ItmImpG
    {
        public double rt;
        public double txval;
        public double iamt;
        public double csamt;
        public string elg;
        public double tx_i;
        /// <summary>
        /// num is int while tx_i and tx_cs are double, so only whole numbers fit in num.
        /// </summary>
        public double tx_cs;
        public int num;
    }

    /// <summary>
    /// boe_dt is kept as text while boe_val is a double; itms holds ItmImpG, not the ItmImp used by
    /// Imp.
    /// </summary>
    public class ImpG
    {
        public string flag;
        public string is_sez;
        public string stin;
        public string boe_num;
        public string boe_dt;
        public double boe_val;
        public string chksum;
        public string port_code;
        public List<ItmImpG> itms;
    }

    public class ImpGClass
    {
        public List<ImpG> imp_g;
    }

    public class ItmImp
    {
        public double rt;
        public double txval;
        public double iamt;
        public double csamt;
        public string elg;
        public double tx_i;
        public double tx_cs;
        public int num;
    }

    public class Imp
    {
        public string flag;
        public string inum;
        public string idt;
        public string pos;
        public double ival;
        public string chksum;
        public string stin;
        public List<ItmImp> itms;
    }

    public class ImpClass
    {
        public List<Imp> imp_s;
    }

    /// <summary>
    /// Shared by Cdn.nt, CdnurClass.cdnur and CdnuraClass.cdnura, so a field added here appears in
    /// all three lists. cfs, cfs3b, dtcancel, fldtr1 and flprdr1 also exist on Cdn, and the two
    /// levels are independent fields.
    /// </summary>
    public class Nt
    {
        public string chksum;
        public string nt_num;
        public string nt_dt;
        public string rsn;
        public string p_gst;
        public string inum;
        public string idt;
        public string ntty;
        public string flag;
        public string cflag;
        public string updby;
        public double val;
        public string typ;
        public string ont_num;
        public string ont_dt;
        public string opd;
        public string pos;
        public string rchrg;
        public string inv_typ;
        public string d_flag;
        public List<Itm> itms;
        public string cfs;
        public string cfs3b;
        public string dtcancel;
        public string fldtr1;
        public string flprdr1;
    }

    /// <summary>
    /// Reused by CdnClass, CdnClass2a, CdnClass1, CdnaClass and Cdna2AClass, which differ only in
    /// the name of their list field: cdn, cdn, cdnr, cdnra and cdna.
    /// </summary>
    public class Cdn
    {
        public string ctin;
        public string cfs;
        public string cfs3b;
        public string dtcancel;
        public string fldtr1;
        public string flprdr1;
        public List<Nt> nt;
    }

    public class CdnClass
    {
        public List<Cdn> cdn;
    }

    /// <summary>
    /// Has the same single field name and type as CdnClass, so the two hold identical data under
    /// different type names.
    /// </summary>
    public class CdnClass2a
    {
        public List<Cdn> cdn;
    }

    /// <summary>
    /// Inside this class the names ItmDet, Itm and Nt bind to the nested types, not the top-level
    /// ones. A GSTRJson.Itm therefore cannot be added to Nt.itms here without copying its fields
    /// into a new instance.
    /// </summary>
    public class cdnClassV2
    {
        public class ItmDet
        {
            public double rt;
            public double txval;
            public double iamt;
            public double samt;
            public double camt;
            public double csamt;
        }

        public class Itm
        {
            public double num;
            public ItmDet itm_det;
        }

        public class Nt
        {
            public List<Itm> itms;
            public double val;
            public string flag;
            public string updby;
            public string ntty;
            public string idt;
            public string nt_num;
            public string cflag;
            public string inum;
            public string nt_dt;
            public string p_gst;
            public string chksum;
            /// <summary>
            /// ont_num and ont_dt are object rather than string, so an assigned value keeps its own
            /// runtime type and must be tested or converted before use.
            /// </summary>
            public object ont_num;
            public object ont_dt;
            public string pos;
            public string rchrg;
            public string inv_typ;
            public string d_flag;
        }

        public class Cdnr
        {
            public string cfs;
            public string ctin;
            public string cfs3b;
            public string dtcancel;
            public string fldtr1;
            public string flprdr1;
            public List<Nt> nt;
        }

        public class RootObject
        {
            public List<Cdnr> cdnr;
        }
    }

    /// <summary>
    /// The list field is named cdnr, but it holds the top-level Cdn, not cdnClassV2.Cdnr or
    /// CdnClass1Ext.Cdnr.
    /// </summary>
    public class CdnClass1
    {
        public List<Cdn> cdnr;
    }

    /// <summary>
    /// Adds one level over cdnClassV2: RootObject holds Cdnr entries, each Cdnr holds Inv entries,
    /// and each Inv holds Nt entries. ctin appears on both Cdnr and Inv, and nothing links the two.
    /// </summary>
    public class CdnClass1Ext
    {
        public class ItmDet
        {
            public double rt;
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }

        public class Itm
        {
            /// <summary>
            /// Unlike cdnClassV2.Itm and cdnClass2Ext.Itm, num is an int here, so fractional values
            /// cannot be stored.
            /// </summary>
            public int num;
            public ItmDet itm_det;
        }

        public class Nt
        {
            public string inum;
            public string idt;
            public double val;
            public List<Itm> itms;
            public string ntty;
            public string nt_num;
            public string nt_dt;
            public string p_gst;
            public string updby;
            public string cflag;
            public string flag;
            public string chksum;
            public string pos;
            public string rchrg;
            public string inv_typ;
            public string d_flag;
        }

        public class Inv
        {
            public string ctin;
            public string cfs3b;
            public string dtcancel;
            public string fldtr1;
            public string flprdr1;
            public List<Nt> nt;
        }

        public class Cdnr
        {
            public string ctin;
            public List<Inv> inv;
        }

        public class RootObject
        {
            public List<Cdnr> cdnr;
        }
    }

    public class CdnaClass
    {
        public List<Cdn> cdnra;
    }

    /// <summary>
    /// The nested ItmDet below has no csamt field, unlike the other ItmDet types, so a csamt value
    /// has no place in this shape.
    /// </summary>
    public class cdnClass2Ext
    {
        public class ItmDet
        {
            public double rt;
            public double txval;
            public double iamt;
            public double samt;
            public double camt;
        }

        public class Itm
        {
            public double num;
            public ItmDet itm_det;
        }

        public class Nt
        {
            public List<Itm> itms;
            public double val;
            /// <summary>
            /// flag, updby and cflag are object here, while the other Nt types declare them as
            /// string, so code shared across these types cannot read them the same way.
            /// </summary>
            public object flag;
            public object updby;
            public string ntty;
            public string idt;
            public string nt_num;
            public object cflag;
            public string inum;
            public string nt_dt;
            public string p_gst;
            public string chksum;
            public object ont_num;
            public object ont_dt;
            public string pos;
            public string rchrg;
            public string inv_typ;
            public string d_flag;
        }

        public class Cdn
        {
            public string cfs;
            public string ctin;
            public string cfs3b;
            public string dtcancel;
            public string fldtr1;
            public string flprdr1;
            public List<Nt> nt;
        }

        public class RootObject
        {
            public List<Cdn> cdn;
        }
    }

    public class Cdna2AClass
    {
        public List<Cdn> cdna;
    }

    /// <summary>
    /// Holds Nt, not the lowercase cdnur class; C# is case-sensitive, so CdnurClass and cdnurClass
    /// are two distinct types with different element types.
    /// </summary>
    public class CdnurClass
    {
        public List<Nt> cdnur;
    }

    public class CdnuraClass
    {
        public List<Nt> cdnura;
    }

    public class NilData
    {
        public double cpddr;
        public double exptdsply;
        public double ngsply;
        public double nilsply;
    }

    /// <summary>
    /// inter and intra are separate NilData references, and each is null until assigned, so reading
    /// inter.nilsply before setting inter throws.
    /// </summary>
    public class NilSupply
    {
        public NilData inter;
        public NilData intra;
        public string flag;
        public string chksum;
    }

    public class NilSupplyClass
    {
        public NilSupply nil_supplies;
    }

    /// <summary>
    /// Has the same fields and types as ItmAt, but the classes are separate, so conversion between
    /// them is field by field.
    /// </summary>
    public class ItmTxi
    {
        public double rt;
        public double adamt;
        public double camt;
        public double samt;
        public double csamt;
        public double iamt;
        public int num;
    }

    /// <summary>
    /// Shared by TxiClass and TxpdClass, which differ only in their list field name. TxiAt has the
    /// same fields except flag.
    /// </summary>
    public class Txi
    {
        public string chksum;
        public string pos;
        public string sply_ty;
        public string flag;
        public List<ItmTxi> itms;
    }

    public class TxiClass
    {
        public List<Txi> txi;
    }

    public class TxpdClass
    {
        public List<Txi> txpd;
    }

    /// <summary>
    /// det, Hsn and Datum carry the same twelve fields, but num is an int in det and Datum and a
    /// double in Hsn.
    /// </summary>
    public class det
    {
        public int num;
        public string hsn_sc;
        public string uqc;
        public double qty;
        public double val;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
        public double rt;
        public string desc;
    }

    public class hsnsum
    {
        public string chksum;
        public string flag;
        public List<det> det;
    }

    /// <summary>
    /// Holds one hsnsum object, while HsnSacClass holds a list of them, so the shapes cannot be
    /// swapped without wrapping or unwrapping.
    /// </summary>
    public class HsnSacClass2
    {
        public hsnsum hsnsum;
    }

    public class HsnSacClass
    {
        public List<hsnsum> hsnsum;
    }

    public class InvB2bur
    {
        public string chksum;
        public string inum;
        public string idt;
        public double val;
        public string flag;
        public string pos;
        public List<Itm> itms;
    }

    public class B2bur
    {
        public List<InvB2bur> inv;
    }

    /// <summary>
    /// Lists InvB2bur directly, while B2burClass adds a B2bur level whose inv list holds them, so
    /// the same invoices sit one or two levels deep depending on the class used.
    /// </summary>
    public class B2burClass1
    {
        public List<InvB2bur> b2bur;
    }

    public class B2burClass
    {
        public List<B2bur> b2bur;
    }

    public class ItcItm
    {
        public double iamt;
        public double samt;
        public double camt;
        public double csamt;
    }

    /// <summary>
    /// Holds seven separate ItcItm fields; any that is not assigned stays null, so each must be
    /// checked before its amounts are read.
    /// </summary>
    public class itc_rvsl
    {
        public string flag;
        public string chksum;
        public ItcItm rule2_2;
        public ItcItm rule7_1_m;
        public ItcItm rule8_1_h;
        public ItcItm rule7_2_a;
        public ItcItm rule7_2_b;
        public ItcItm revitc;
        public ItcItm other;
    }

    public class itc_rvslClass
    {
        public itc_rvsl itc_rvsl;
    }

    /// <summary>
    /// Data runs DOC_ISSUE to doc_issue, then to the doc_det list, then to each DocDet's docs list
    /// of sDoc.
    /// </summary>
    public class clsDOC_ISSUE
    {
        public class sDoc
        {
            public int num;
            /// <summary>
            /// from and to are kept as text, so no numeric ordering between them is enforced here.
            /// </summary>
            public string from;
            public string to;
            /// <summary>
            /// totnum, cancel and net_issue are separate ints, and nothing here computes one from
            /// the others.
            /// </summary>
            public int totnum;
            public int cancel;
            public int net_issue;
        }

        public class DocDet
        {
            public int doc_num;
            public string doc_typ;
            public List<sDoc> docs;
        }

        public class DocIssue
        {
            public List<DocDet> doc_det;
            public string flag;
            public string chksum;
        }

        public class DOC_ISSUE
        {
            public DocIssue doc_issue;
        }
    }

    /// <summary>
    /// Uses the top-level Itm for itms and has an rtin field that Nt lacks.
    /// </summary>
    public class cdnur
    {
        public string flag;
        public string chksum;
        public string rtin;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string rsn;
        public string p_gst;
        public string inum;
        public string idt;
        public List<Itm> itms;
    }

    public class cdnurClass
    {
        public List<cdnur> cdnur;
    }

    /// <summary>
    /// i_dt and pay_dt are strings, so no date check happens here.
    /// </summary>
    public class CreditRec
    {
        public string chksum;
        public string i_num;
        public string i_dt;
        public double i_val;
        public string pay_dt;
        public double tds_val;
        /// <summary>
        /// The rate and amount fields mix int (irt, csrt) and double (iamt, crt, camt, srt, samt,
        /// csamt). Only the double fields can hold fractional values.
        /// </summary>
        public int irt;
        public double iamt;
        public double crt;
        public double camt;
        public double srt;
        public double samt;
        public int csrt;
        public double csamt;
        public string m_id;
        public string etin;
    }

    public class Credit
    {
        public string ctin;
        public List<CreditRec> tds_invoices;
    }

    public class ImpCredit
    {
        public List<Credit> tds_credit;
    }

    /// <summary>
    /// csrt being an int means an assigned fraction must be cast first, and the cast truncates; for
    /// example, (int)0.5 gives 0.
    /// </summary>
    public class TcsItem
    {
        public string chksum;
        public string etin;
        public string m_id;
        public double sup_val;
        public double tx_val;
        public double irt;
        /// <summary>
        /// csrt is int while irt, iamt, crt, camt, srt, samt and csamt are double, so only the
        /// double fields keep fractions.
        /// </summary>
        public double iamt;
        public double crt;
        public double camt;
        public double srt;
        public double samt;
        public int csrt;
        public double csamt;
    }

    public class TCSClass
    {
        public List<TcsItem> tcs_data;
    }

    /// <summary>
    /// num is the only int field; every amount and the rate are doubles.
    /// </summary>
    public class ItmAt
    {
        public double csamt;
        public double adamt;
        public double rt;
        public int num;
        public double iamt;
        public double camt;
        public double samt;
    }

    public class TxiAt
    {
        public List<ItmAt> itms;
        public string pos;
        public string chksum;
        public string sply_ty;
    }

    public class Gstr2AT
    {
        public List<TxiAt> txi;
    }

    public class Hsn
    {
        public double rt;
        public double val;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
        public double num;
        public string hsn_sc;
        public string desc;
        public string uqc;
        public double qty;
    }

    /// <summary>
    /// Holds a flat list of Hsn, while RootObject_GSTR1HSN wraps one Hsn_GSTR1 whose data list
    /// holds Datum entries.
    /// </summary>
    public class HsnRootObject
    {
        public List<Hsn> hsn;
    }

    public class Datum
    {
        public double val;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
        public int num;
        public string hsn_sc;
        public string desc;
        public string uqc;
        public double qty;
        public double rt;
    }

    /// <summary>
    /// flag and chksum sit once at this level, not on each Datum, so they apply to the whole data
    /// list.
    /// </summary>
    public class Hsn_GSTR1
    {
        public string flag;
        public List<Datum> data;
        public string chksum;
    }

    public class RootObject_GSTR1HSN
    {
        public Hsn_GSTR1 hsn;
    }
}
