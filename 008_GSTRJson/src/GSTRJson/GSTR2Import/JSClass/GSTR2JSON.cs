/*
 * Plain data classes whose public fields mirror the keys of a JSON document, so that
 * Newtonsoft.Json can map the document onto them by field name and back. gstr2jsonc is the root.
 * It holds two strings and one member per section. Most sections are lists of records, while
 * hsnsum, nil_supplies and itc_rvsl are single objects. Records nest downward: a B2b holds Inv
 * entries, each Inv holds Itm lines, and each Itm pairs an ItmDet with an Itc. None of the classes
 * has methods or constructors, so nothing is checked on load: an absent key leaves a list or
 * object null and a number at 0.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Web;
using GSTRJson.GSTR2Import.JSClass;

namespace GSTRJson.GSTR2Import.JSClass
{
    #region component classes
    /// <summary>
    /// Item Detail
    /// </summary>
    public class ItmDet
    {
        /// <summary>
        /// Amounts are stored as double, so sums of many values can carry binary rounding, and any
        /// rounding for display or comparison is left to the code that reads these fields.
        /// </summary>
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Itc {
        /// <summary>
        /// Sits under the itc key beside itm_det, so a line's values and its tx_ amounts arrive as
        /// two sibling objects inside Itm, and either one is null if its key is missing.
        /// </summary>
        public string elg;
        public double tx_i;
        public double tx_s;
        public double tx_c;
        public double tx_cs;
    }

    /// <summary>
    /// Item Type
    /// </summary>
    public class Itm
    {
        public int num;
        public ItmDet itm_det;
        public Itc itc;
    }


    /// <summary>
    /// Invoice data
    /// </summary>
    public class Inv
    {
        /// <summary>
        /// Field names are the JSON keys exactly as written, with no JsonProperty attributes, so
        /// renaming a field stops that key from loading or being written.
        /// </summary>
        public string inum;
        public string idt;
        public double val;
        public string pos;
        public string rchrg;
        public string inv_typ;
        /// <summary>
        /// Null when the itms key is absent, while an empty JSON array gives an empty list, so
        /// readers must check for both before looping.
        /// </summary>
        public List<Itm> itms;
        public string flag;        
        public string chksum;

    }
    
    /// <summary>
    /// B2B
    /// </summary>
    public class B2b {
       /// <summary>
       /// Each B2b groups its invoices under one ctin, whereas B2bur below has no such field and
       /// holds only inv.
       /// </summary>
       public string ctin;
       public string cfs;
       public string cname;
       public List<Inv> inv;
    }

    /// <summary>
    /// B2B 09/04/18
    /// </summary>
    public class ItmDet2
    {
       /// <summary>
       /// Has the same keys as ItmDet in a different order. Matching is by name, so the order makes
       /// no difference when loading, but the two are distinct types and cannot be assigned to each
       /// other.
       /// </summary>
       public double rt;
        public double txval;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }

    public class Itc2
    {
        public string elg;
        public double tx_s;
        public double tx_c;
        public double tx_i;
        public double tx_cs;
    }

    public class Itm2
    {
        public int num;
        public ItmDet2 itm_det;
        public Itc2 itc;
    }

    public class Inv2
    {
        public string chksum;
        public string inum;
        public string idt;
        public double val;
        public string pos;
        public string rchrg;
        /// <summary>
        /// Inv2 carries sply_ty where Inv carries inv_typ and flag, so code that reads both kinds
        /// must handle each type on its own.
        /// </summary>
        public string sply_ty;
        public List<Itm2> itms;
    }

    public class B2bur
    {
        public List<Inv2> inv;
    }





    /// <summary>
    /// CRDR
    /// </summary>
    public class ItmDet3
    {
        public double rt;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Itc3
    {
        public string elg;
        public double tx_i;
        public double tx_s;
        public double tx_c;
        public double tx_cs;
    }

    public class Itm3
    {
        public int num;
        public ItmDet3 itm_det;
        public Itc3 itc;
    }

    public class Nt
    {
        /// <summary>
        /// A note keeps its own nt_num and nt_dt as well as an inum and idt. All four are plain
        /// strings, and no date parsing happens here.
        /// </summary>
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string rsn;
        public string p_gst;
        public string inum;
        public string idt;
        public double val;
        public List<Itm3> itms;
    }

    public class Cdn
    {
        public string ctin;
        public List<Nt> nt;

    }

    /// <summary>
    /// 10 HSN SUMMARY
    /// </summary>
    public class Det
    {
        public int num;
        public string hsn_sc;
        public string desc;
        public string uqc;
        /// <summary>
        /// Because qty and the other numbers are non-nullable doubles, a missing key reads as 0,
        /// which cannot be told apart from a real zero.
        /// </summary>
        public double qty;
        public double val;
        public double txval;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
        public double rt;
    }

    public class Hsnsum
    {
        /// <summary>
        /// hsnsum is a single object in the root rather than a list, and its rows sit one level
        /// down in det.
        /// </summary>
        public List<Det> det;
    }

    public class Itm4
    {
        /// <summary>
        /// Unlike Itm, this line is flat: rate, amounts, elg and the tx_ values sit together with
        /// no itm_det or itc sub-objects, and only the i and cs amounts appear.
        /// </summary>
        public int num;
        public double txval;
        public double rt;
        public double iamt;
        public double csamt;
        public string elg;
        public double tx_i;
        public double tx_cs;
    }

    /// <summary>
    /// ImpG
    /// </summary>
    public class ImpG
    {
        public string is_sez;
        public string stin;
        public string boe_num;
        public string boe_dt;
        public double boe_val;
        public string port_code;
        public List<Itm4> itms;
    }

    /// <summary>
    /// Imp
    /// </summary>
    public class Itm5
    {
        public int num;
        public double txval;
        public string elg;
        public double rt;
        public double iamt;
        public double csamt;
        public double tx_i;
        public double tx_cs;

    }

    public class Imp
    {
        public string inum;
        public string idt;
        /// <summary>
        /// The total is under ival here, where Inv, Inv2 and Nt use val.
        /// </summary>
        public double ival;
        public string pos;
        public List<Itm5> itms;
    }


    /// <summary>
    /// NIL
    /// </summary>
    public class Inter
    {
        /// <summary>
        /// Inter and Intra have identical fields but are separate types, so code that treats them
        /// alike must handle each type on its own.
        /// </summary>
        public double cpddr;
        public double exptdsply;
        public double ngsply;
        public double nilsply;
    }

    public class Intra
    {
        public double cpddr;
        public double exptdsply;
        public double ngsply;
        public double nilsply;
    }

    public class NilSupplies
    {
        public Inter inter;
        public Intra intra;
    }

    /// <summary>
    /// Txi
    /// </summary>
    public class Itm6
    {
        public int num;
        public double rt;
        /// <summary>
        /// Txi and Txpd lines carry adamt in place of txval, and otherwise have the same amount
        /// fields as the other item classes.
        /// </summary>
        public double adamt;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    /// <summary>
    /// Txi
    /// </summary>
    public class Txi
    {
        public string pos;
        public string sply_ty;
        public List<Itm6> itms;
    }

    /// <summary>
    /// Txpd
    /// </summary>
    public class Itm7
    {
        public int num;
        public double rt;
        public double adamt;
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    /// <summary>
    /// Txpd
    /// </summary>
    public class Txpd
    {
        /// <summary>
        /// Has the same shape as Txi, declared as its own pair of classes with Itm7 mirroring Itm6.
        /// </summary>
        public string pos;
        public string sply_ty;
        public List<Itm7> itms;
    }

    /// <summary>
    /// itc reversal
    /// </summary>

    public class Rule22
    {
        /// <summary>
        /// Each of the seven ItcRvsl members has its own class with the same four amounts. The
        /// member names, not the class names, decide the JSON keys, such as rule2_2 and rule7_1_m.
        /// </summary>
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Rule71M
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Rule81H
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Rule72A
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Rule72B
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Revitc
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class Other
    {
        public double iamt;
        public double camt;
        public double samt;
        public double csamt;
    }

    public class ItcRvsl
    {
        public Rule22 rule2_2;
        public Rule71M rule7_1_m;
        public Rule81H rule8_1_h;
        public Rule72A rule7_2_a;

        public Rule72B rule7_2_b;
        public Revitc revitc;
        public Other other;
    }

    /// <summary>
    /// Cdnur
    /// </summary>
    public class ItmDet4
    {
        public double rt;
        public double txval;
        public double camt;
        public double samt;
        public double iamt;
        public double csamt;
    }
    public class Itc4
    {
        public string elg;
        public double tx_s;
        public double tx_c;
        public double tx_i;
        public double tx_cs;
    }

    public class Itm8
    {
        public int num;
        public ItmDet4 itm_det;
        public Itc4 itc;
    }
    public class Cdnur
    {
        /// <summary>
        /// A flat counterpart of Nt: the note fields sit directly on the record beside rtin,
        /// instead of being grouped under a ctin as Cdn does with its nt list.
        /// </summary>
        public string rtin;
        public string ntty;
        public string nt_num;
        public string nt_dt;
        public string rsn;
        public string p_gst;
        public string inum;

        public string idt;
        public double val;
        public string sply_ty;
        public string inv_typ;
        public List<Itm8> itms;
    }




    /// <summary>
    /// isd
    /// </summary>
    public class Doclist
    {
        public string chksum;
        public string isd_docty;
        public string docnum;
        public string docdt;
        /// <summary>
        /// Named itc_elg here, while the item-level Itc classes use elg.
        /// </summary>
        public string itc_elg;
        public double tx_i;
        public double tx_c;
        public double tx_s;
        public double tx_cs;
    }

    public class Isd
    {
        public string ctin;
        public List<Doclist> doclist;
    }

    public class gstr2jsonc
    {
        /// <summary>
        /// gstin and fp are kept as raw strings, with no format check on load.
        /// </summary>
        public string gstin;
        public string fp;
        /// <summary>
        /// Each section member stays null unless its key appears in the parsed JSON, so consumers
        /// must guard every list and object separately before walking it.
        /// </summary>
        public List<B2b> b2b;
        public List<B2bur> b2bur;
        public List<Cdn> cdn;
        public Hsnsum hsnsum;
        public List<ImpG> imp_g;
        public List<Imp> imp_s;
        public NilSupplies nil_supplies;
        public List<Txi> txi;
       public  List<Txpd> txpd;
       public ItcRvsl itc_rvsl;
       public List<Cdnur> cdnur;
       public List<Isd> isd;



    }




    #endregion




}
