/*
 * Defines a tree of plain data classes with public fields and no methods, rooted at Gstr2B, which
 * holds a checksum string and one Data object. Data carries identifying strings plus three
 * branches: Itcsumm with fixed sets of tax totals, Cpsumm with per-counterparty summary lists, and
 * Docdata with document-level lists. Every nested object and list is created by a field
 * initializer, so on a new Gstr2B any path from the root down to a leaf amount can be read without
 * null checks. Amounts are decimal and start at zero, strings start as null, and the classes keep
 * no shared state and need no call order.
 */
using System.Collections.Generic;
using System.Web;
using System.Dynamic;

namespace GSTRJson.GSTR2B
{
    /// <summary>
    /// Leaf holding only the four amounts igst, cgst, sgst and cess. The numbered copies further
    /// down (B2b2, B2b3, B2b4 and the like) have identical fields but are distinct types, so an
    /// instance of one cannot be assigned to a field typed as another; moving values between them
    /// means copying each of the four fields.
    /// </summary>
    public class B2b
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class B2ba
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnr
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Keeps its own four totals beside four nested breakdowns with the same fields. Nothing here
    /// adds the nested amounts into the parent, so whoever fills the object decides whether the
    /// totals match. For example, setting b2b.igst to 100 and cdnr.igst to 20 still leaves igst at
    /// 0 until something assigns it.
    /// </summary>
    public class Nonrevsup
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        /// <summary>
        /// Created eagerly, so reading nonrevsup.b2b.igst on a fresh object yields 0 instead of
        /// throwing; assigning null to this field brings the NullReferenceException back for any
        /// later reader.
        /// </summary>
        public B2b b2b  = new B2b();
        public B2ba b2ba = new B2ba();
        public Cdnr cdnr = new Cdnr();
        public Cdnra cdnra = new Cdnra();
    }

    public class Isd
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isda
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Same pattern as Nonrevsup with two breakdowns, isd and isda, each again holding only the
    /// four amounts.
    /// </summary>
    public class Isdsup
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Isd isd = new Isd();
        public Isda isda = new Isda();
    }

    public class B2b2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class B2ba2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnr2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Same member names as Nonrevsup but built from its own leaf types B2b2, B2ba2, Cdnr2 and
    /// Cdnra2, so a sub-object taken from a Nonrevsup cannot be placed here.
    /// </summary>
    public class Revsup
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public B2b2 b2b = new B2b2();
        public B2ba2 b2ba = new B2ba2();
        public Cdnr2 cdnr = new Cdnr2();
        public Cdnra2 cdnra = new Cdnra2();
    }

    public class Impg
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impgsez
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impga
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impgasez
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Four breakdowns under the import group; each keeps cgst and sgst fields as well, unlike
    /// Impgsez3 in the counterparty summary, which has only igst and cess.
    /// </summary>
    public class Imports
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Impg impg = new Impg();
        public Impgsez impgsez = new Impgsez();
        public Impga impga = new Impga();
        public Impgasez impgasez = new Impgasez();
    }

    public class Cdnr3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnrrev
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnrarev
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isd2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isda2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Six breakdowns with no b2b entry; its isd and isda fields use Isd2 and Isda2, not the Isd
    /// and Isda types of Isdsup, so the two cannot share instances.
    /// </summary>
    public class Othersup
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Cdnr3 cdnr = new Cdnr3();
        public Cdnra3 cdnra = new Cdnra3();
        public Cdnrrev cdnrrev = new Cdnrrev();
        public Cdnrarev cdnrarev = new Cdnrarev();
        public Isd2 isd = new Isd2();
        public Isda2 isda = new Isda2();
    }

    /// <summary>
    /// Groups five supply categories. Itcunavl below exposes the same five member names with
    /// parallel numbered types, so code that walks both sides has to handle each type separately
    /// even though the field layouts match.
    /// </summary>
    public class Itcavl
    {
        public Nonrevsup nonrevsup = new Nonrevsup();
        public Isdsup isdsup = new Isdsup();
        public Revsup revsup= new Revsup();
        public Imports imports = new Imports();
        public Othersup othersup = new Othersup();
    }

    /// <summary>
    /// First of the leaf types used only on the Itcunavl side; B2b3 through Cdnra6 repeat the
    /// four-amount layout under new names.
    /// </summary>
    public class B2b3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class B2ba3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnr4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Parallel to Nonrevsup with its own leaf types, so amounts written here never show up under
    /// Itcavl.
    /// </summary>
    public class Nonrevsup2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public B2b3 b2b = new B2b3();
        public B2ba3 b2ba = new B2ba3();
        public Cdnr4 cdnr = new Cdnr4();
        public Cdnra4 cdnra = new Cdnra4();
    }

    public class Isd3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isda3
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isdsup2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Isd3 isd = new Isd3();
        public Isda3 isda = new Isda3();
    }

    public class B2b4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class B2ba4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnr5
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra5
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Parallel to Revsup; same four breakdown names, separate types B2b4 to Cdnra5.
    /// </summary>
    public class Revsup2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public B2b4 b2b = new B2b4();
        public B2ba4 b2ba = new B2ba4();
        public Cdnr5 cdnr = new Cdnr5();
        public Cdnra5 cdnra = new Cdnra5();
    }

    public class Impg2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impgsez2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impga2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Impgasez2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Imports2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Impg2 impg = new Impg2();
        public Impgsez2 impgsez = new Impgsez2();
        public Impga2 impga = new Impga2();
        public Impgasez2 impgasez = new Impgasez2();
    }

    public class Cdnr6
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra6
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnrrev2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnrarev2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isd4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isda4
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Parallel to Othersup with six breakdowns built from Cdnr6 through Isda4.
    /// </summary>
    public class Othersup2
    {
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public Cdnr6 cdnr = new Cdnr6();
        public Cdnra6 cdnra = new Cdnra6();
        public Cdnrrev2 cdnrrev = new Cdnrrev2();
        public Cdnrarev2 cdnrarev = new Cdnrarev2();
        public Isd4 isd = new Isd4();
        public Isda4 isda = new Isda4();
    }

    /// <summary>
    /// Mirror of Itcavl made entirely of separate types (Nonrevsup2, Isdsup2, Revsup2, Imports2,
    /// Othersup2), so the two sides share no instances and a change to one never appears in the
    /// other.
    /// </summary>
    public class Itcunavl
    {
        public Nonrevsup2 nonrevsup = new Nonrevsup2();
        public Isdsup2 isdsup = new Isdsup2();
        public Revsup2 revsup = new Revsup2();
        public Imports2 imports = new Imports2();
        public Othersup2 othersup = new Othersup2();
    }

    /// <summary>
    /// Both halves are created with the object, so a new Itcsumm already has every total in place
    /// at zero.
    /// </summary>
    public class Itcsumm
    {
        public Itcavl itcavl = new Itcavl();
        public Itcunavl itcunavl = new Itcunavl();
    }

    /// <summary>
    /// One counterparty row for Cpsumm: identifiers and dates as strings, a document count ttldocs
    /// as int, and amounts as decimal. B2ba5 below has exactly the same fields.
    /// </summary>
    public class B2b5
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        /// <summary>
        /// Stored as given; nothing here counts the documents, so it does not follow the entries in
        /// Docdata.
        /// </summary>
        public int ttldocs;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class B2ba5
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public int ttldocs;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Adds nttyp to the B2b5 layout; Cdnra7 below matches it field for field.
    /// </summary>
    public class Cdnr7
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public string nttyp;
        public int ttldocs;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Cdnra7
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public string nttyp;
        public int ttldocs;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Uses doctyp where Cdnr7 has nttyp and has no txval field; Isda5 matches it.
    /// </summary>
    public class Isd5
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public string doctyp;
        public int ttldocs;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    public class Isda5
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public string doctyp;
        public int ttldocs;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Carries portcode, txval, igst and cess only, with no cgst or sgst field.
    /// </summary>
    public class Impgsez3
    {
        public string ctin;
        public string trdnm;
        public string portcode;
        public int ttldocs;
        public decimal txval;
        public decimal igst;
        public decimal cess;
    }

    /// <summary>
    /// Seven lists, all empty on creation. They are not linked to the Docdata lists, so adding a
    /// document there does not change any entry here.
    /// </summary>
    public class Cpsumm
    {
        public List<B2b5> b2b = new List<B2b5>();
        public List<B2ba5> b2ba = new List<B2ba5>();
        public List<Cdnr7> cdnr = new List<Cdnr7>();
        public List<Cdnra7> cdnra = new List<Cdnra7>();
        public List<Isd5> isd = new List<Isd5>();
        public List<Isda5> isda = new List<Isda5>();
        public List<Impgsez3> impgsez = new List<Impgsez3>();
    }

    /// <summary>
    /// One amount line of an invoice, with num and rt as decimal. Item2, Item3 and Item4 have
    /// identical fields but are typed separately for Inv2, Nt and Nt2.
    /// </summary>
    public class Item
    {
        public decimal num;
        public decimal rt;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Dates and flags such as rev and itcavl are kept as strings, and val is a decimal that is not
    /// checked against the items. The items list starts empty.
    /// </summary>
    public class Inv
    {
        public string inum;
        public string typ;
        public string dt;
        public decimal val;
        public string pos;
        public string rev;
        public string itcavl;
        public string rsn;
        public decimal diffprcnt;
        /// <summary>
        /// irn, irngendate and srctyp exist only on Inv; Inv2 has no such fields, so copying an Inv
        /// into an Inv2 drops them.
        /// </summary>
        public string irn;
        public string irngendate;
        public string srctyp;
        public List<Item> items = new List<Item>();

    }

    /// <summary>
    /// Groups the invoices of one counterparty. Docdata uses this type for both b2b and ecom, so
    /// entries in the two lists have the same shape.
    /// </summary>
    public class B2b6
    {
        public string ctin;
        public string trdnm;
        public string supfildt;
        public string supprd;
        public List<Inv> inv = new List<Inv>();
    }

    public class Item2
    {
        public decimal num;
        public decimal rt;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Adds oinum and oidt ahead of the fields it shares with Inv and holds Item2 lines instead of
    /// Item.
    /// </summary>
    public class Inv2
    {
        public string oinum;
        public string oidt;
        public string inum;
        public string typ;
        public string dt;
        public decimal val;
        public string pos;
        public string rev;
        public string itcavl;
        public string rsn;
        public decimal diffprcnt;
        public List<Item2> items = new List<Item2>();
    }

    public class B2ba6
    {
        public string ctin;
        public string trdnm;
        public string supfildt;
        public string supprd;
        public List<Inv2> inv = new List<Inv2>();
    }

    public class Item3
    {
        public decimal num;
        public decimal rt;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Uses ntnum where Inv has inum and adds suptyp; holds Item3 lines.
    /// </summary>
    public class Nt
    {
        public string ntnum;
        public string typ;
        public string suptyp;
        public string dt;
        public decimal val;
        public string pos;
        public string rev;
        public string itcavl;
        public string rsn;
        public decimal diffprcnt;
        public List<Item3> items = new List<Item3>();

    }

    public class Cdnr8
    {
        public string ctin;
        public string trdnm;
        public string supfildt;
        public string supprd;
        public List<Nt> nt = new List<Nt>();
    }

    public class Item4
    {
        public decimal num;
        public decimal rt;
        public decimal txval;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
    }

    /// <summary>
    /// Extends Nt with onttyp, ontnum and ontdt and holds Item4 lines.
    /// </summary>
    public class Nt2
    {
        public string onttyp;
        public string ontnum;
        public string ontdt;
        public string ntnum;
        public string typ;
        public string suptyp;
        public string dt;
        public decimal val;
        public string pos;
        public string rev;
        public string itcavl;
        public string rsn;
        public decimal diffprcnt;
        public List<Item4> items = new List<Item4>();
    }

    public class Cdnra8
    {
        public string ctin;
        public string trdnm;
        public string supfildt;
        public string supprd;
        public List<Nt2> nt = new List<Nt2>();
    }

    /// <summary>
    /// Flat document row under Isd6, with amounts but no item list; itcelg is a string.
    /// </summary>
    public class Doclist
    {
        public string doctyp;
        public string docnum;
        public string docdt;
        public string oinvnum;
        public string oinvdt;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public string itcelg;
    }

    public class Isd6
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public List<Doclist> doclist  = new List<Doclist>();
    }

    /// <summary>
    /// Adds odoctyp, odocnum and odocdt in front of the Doclist fields.
    /// </summary>
    public class Doclist2
    {
        public string odoctyp;
        public string odocnum;
        public string odocdt;
        public string doctyp;
        public string docnum;
        public string docdt;
        public string oinvnum;
        public string oinvdt;
        public decimal igst;
        public decimal cgst;
        public decimal sgst;
        public decimal cess;
        public string itcelg;
    }

    public class Isda6
    {
        public string ctin;
        public string trdnm;
        public string supprd;
        public string supfildt;
        public List<Doclist2>  doclist = new List<Doclist2>();
    }

    /// <summary>
    /// Same fields as Boe below. Docdata keeps Impg3 entries in a flat list, while Boe entries are
    /// grouped under Impgsez4 by ctin and trdnm.
    /// </summary>
    public class Impg3
    {
        public string refdt;
        public string recdt;
        public string portcode;
        public string boenum;
        public string boedt;
        public string isamd;
        public decimal txval;
        public decimal igst;
        public decimal cess;
    }

    public class Boe
    {
        public string refdt;
        public string recdt;
        public string portcode;
        public string boenum;
        public string boedt;
        public string isamd;
        public decimal txval;
        public decimal igst;
        public decimal cess;
    }

    /// <summary>
    /// Groups Boe rows under one counterparty; the boe list starts empty.
    /// </summary>
    public class Impgsez4
    {
        public string ctin;
        public string trdnm;
        public List<Boe> boe = new List<Boe>();
    }

    /// <summary>
    /// Nine document lists, all empty on creation.
    /// </summary>
    public class Docdata
    {
        public List<B2b6> b2b = new List<B2b6>();
        public List<B2ba6> b2ba = new List<B2ba6>();
        public List<Cdnr8> cdnr = new List<Cdnr8>();
        public List<Cdnra8> cdnra = new List<Cdnra8>();
        public List<Isd6> isd = new List<Isd6>();
        public List<Isda6> isda = new List<Isda6>();
        public List<Impg3> impg = new List<Impg3>();
        public List<Impgsez4> impgsez = new List<Impgsez4>();
        /// <summary>
        /// Typed List&lt;B2b6&gt;, so its entries match b2b in shape; the Ecom class below is a
        /// different type and cannot be added to this list.
        /// </summary>
        public List<B2b6> ecom = new List<B2b6>();
    }

    /// <summary>
    /// Unlike the other classes, inv is an auto-property with no initializer, so it is null on a
    /// new Ecom and must be assigned before items are added to it.
    /// </summary>
    public class Ecom
    {
        public List<Inv> inv { get; set; }
        public decimal sgst;
        public decimal txval;
        public decimal cgst;
        public decimal cess;
        public decimal igst;
        public string trdnm;
        public string supfildt;
        public string supprd;
        public string ctin;
        public int ttldocs;
    }

    /// <summary>
    /// Identifying values are strings and fc is an int that reads 0 until set; the three branches
    /// exist from construction.
    /// </summary>
    public class Data
    {
        public string gstin;
        public string rtnprd;
        public string version;
        public string gendt;
        public int fc;
        public Itcsumm itcsumm = new Itcsumm();
        public Cpsumm cpsumm = new Cpsumm();
        public Docdata docdata = new Docdata();
    }

    /// <summary>
    /// Top of the tree: chksum is null until assigned, and data is always created along with the
    /// object.
    /// </summary>
    public class Gstr2B
    {
        public string chksum;
        public Data data = new Data();
    }
}
