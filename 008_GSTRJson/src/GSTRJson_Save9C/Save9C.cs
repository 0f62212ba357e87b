/*
 * Models a nested JSON document as plain classes with public fields. Save9CJson is the root: it
 * pairs gstr9cdata with dcupdtls, and gstr9cdata splits into audited_data (table5 through table16
 * plus add_liab) and certificate (cert_data and cert_text). Every class-typed and list field is
 * created by a field initializer. A fresh Save9CJson therefore serializes as a full tree of zeros,
 * null strings and empty lists, with no null branches. The certificate branch also uses
 * CertDatapartb1 and CertTextPartb1, declared in this namespace in __CertDatapartb1.cs.
 */
using System.Web;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ionic.Zip;
using Newtonsoft.Json;
namespace GSTRJson_Save9C
{
    #region Annexure3

    /// <summary>
    /// Amounts are double, so moving them to or from the decimal fields in GSTRJson_DRC03 needs an
    /// explicit cast. Unset values serialize as 0, so in the output a zero and a value never set
    /// look the same.
    /// </summary>
    public class Table5
    {
        public double turnovr;
        public double unbil_rev_beg;
        public double unadj_adv_end;
        public double dmd_sup;
        public double crd_nts_issued;
        public double trd_dis;
        public double turnovr_apr_jun;
        public double unbil_rev_end;
        public double unadj_adv_beg;
        public double crd_note_acc;
        public double adj_dta;
        public double turnovr_comp;
        public double adj_turn_sec;
        public double adj_turn_fef;
        public double adj_turn_othrsn;
        public double annul_turn_adj;
        public double annul_turn_decl;
        public double unrec_turnovr;

    }

    /// <summary>
    /// One numbered text entry; Table6, Table8, Table10, Table13 and Table15 each wrap only a list
    /// of these, sharing a shape while staying distinct types.
    /// </summary>
    public class Rsn
    {
        public string number;
        public string desc;


    }

    public class Table6
    {
        /// <summary>
        /// Starts empty rather than null, so callers can Add directly; with no entries it
        /// serializes as an empty array.
        /// </summary>
        public List<Rsn> rsn = new List<Rsn>();

    }

    public class Table7
    {
        public double annul_turn_adj;
        public double othr_turnovr;
        public double zero_sup;
        public double rev_sup;
        public double tax_turn_annul;
        public double tax_turn_adj;
        public double unrec_tax_turn;


    }

    public class Table8
    {
        public List<Rsn> rsn = new List<Rsn>();

    }

    /// <summary>
    /// One row of the rate list used by both Table9 and Table11; desc labels the row, and the four
    /// head amounts sit beside tax_val.
    /// </summary>
    public class Rate
    {
        public string desc;
        public double tax_val;
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }
    /// <summary>
    /// Inter, LateFee, Pen, Oth, TotAmtPayable, UnrecAmt and TotAmtPaid repeat the same four double
    /// fields as separate types. Each JSON key keeps its own class, but a value of one cannot be
    /// passed where another is expected.
    /// </summary>
    public class Inter
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }

    public class LateFee
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }

    public class Pen
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }

    public class Oth
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;
    }
    public class TotAmtPayable
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }
    public class UnrecAmt
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }

    public class TotAmtPaid
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;

    }
   

    /// <summary>
    /// Holds the rate rows plus seven four-field blocks, all preallocated, so setting
    /// table9.inter.cgst on a fresh instance needs no null check.
    /// </summary>
    public class Table9
    {
        public List<Rate> rate = new List<Rate>();
        public Inter inter = new Inter();
        public LateFee late_fee = new LateFee();
        public Pen pen = new Pen();
        public Oth oth = new Oth();
        public TotAmtPayable tot_amt_payable = new TotAmtPayable();
        public UnrecAmt unrec_amt = new UnrecAmt();
        public TotAmtPaid tot_amt_paid = new TotAmtPaid();
    }

    public class Table10
    {
        public List<Rsn> rsn = new List<Rsn>();

    }

    /// <summary>
    /// Same rate list and inter, late_fee, pen and oth blocks as Table9, without tot_amt_payable,
    /// unrec_amt and tot_amt_paid.
    /// </summary>
    public class Table11
    {
        public List<Rate> rate = new List<Rate>();
        public Inter inter = new Inter();
        public LateFee late_fee = new LateFee();
        public Pen pen = new Pen();
        public Oth oth = new Oth();
    }

    public class Table12
    {
        public double itc_avail;
        public double itc_book_earl;
        public double itc_book_curr;
        public double itc_avail_audited;
        public double itc_claim;
        public double unrec_itc;

    }

    public class Table13
    {

        public List<Rsn> rsn = new List<Rsn>();
    }

    /// <summary>
    /// One row of Table14.items, with a text label and three amounts.
    /// </summary>
    public class Item
    {
        public string desc;
        public double val;
        public double itc_amt;
        public double itc_avail;
    }

    /// <summary>
    /// TotEligItc, ItcClaim and UnrecItc each wrap a single itc_avail double, so Table14 writes
    /// them as one-key objects, not bare numbers.
    /// </summary>
    public class TotEligItc
    {
        public double itc_avail;

    }
    public class ItcClaim
    {
        public double itc_avail;

    }

    public class UnrecItc
    {
        public double itc_avail;

    }
    public class Table14
    {
        public List<Item> items = new List<Item>();
        public TotEligItc tot_elig_itc = new TotEligItc();
        public ItcClaim itc_claim = new ItcClaim();
        public UnrecItc unrec_itc = new UnrecItc();
    }

    public class Table15
    {

        public List<Rsn> rsn = new List<Rsn>();

    }

    /// <summary>
    /// A flat record in which inter and pen are plain doubles beside the four heads, not the Inter
    /// and Pen classes that Table9 uses.
    /// </summary>
    public class Table16
    {

        public double cgst;
        public double sgst;
        public double igst;
        public double cess;
        public double inter;
        public double pen;

    }
    public class TaxPay
    {
        public string desc;
        public double val;
        public double igst;
        public double cgst;
        public double sgst;
        public double cess;
    }

    /// <summary>
    /// AuditAddr, Addr, PrincipalAddr and AddAddr share one field layout but are distinct types, so
    /// an address is copied field by field. pin_code is an int: it defaults to 0 and serializes as
    /// a number, not text.
    /// </summary>
    public class AuditAddr
    {
        public string bno;
        public string fno;
        public string building;
        public string road;
        public string city;
        public string district;
        public string state;
        public int pin_code;
    }

    /// <summary>
    /// date and the identity fields are strings, so the type makes no date or format check; tax_pay
    /// and audit_addr start allocated.
    /// </summary>
    public class AddLiab
    {
        public string place;
        public string signatory;
        public string mem_no;
        public string date;
        public string pan_no;
        public List<TaxPay> tax_pay = new List<TaxPay>();
        public AuditAddr audit_addr = new AuditAddr();
    }
    /// <summary>
    /// isauditor is a string, not a bool, so whatever text a caller sets is written unchanged.
    /// </summary>
    public class AuditedData
    {
        public string gstin;
        public string fp;
        public string act_name;
        public string isauditor;
        public Table5 table5 = new Table5();
        public Table6 table6 = new Table6();
        public Table7 table7 = new Table7();
        public Table8 table8 = new Table8();
        public Table9 table9 = new Table9();
        public Table10 table10 = new Table10();
        public Table11 table11 = new Table11();
        public Table12 table12 = new Table12();
        public Table13 table13 = new Table13();
        public Table14 table14 = new Table14();
        public Table15 table15 = new Table15();
        public Table16 table16 = new Table16();
        public AddLiab add_liab = new AddLiab();

    }
    #endregion
    #region Annexure-4
    public class Addr
    {
        public string bno;
        public string fno;
        public string building;
        public string road;
        public string city;
        public string district;
        public string state;
        public int pin_code;
    }
    public class Qualification
    {
        public string qual_type;
        public string value;
    }

    public class ConductedBy
    {
        public string name;
        public Addr addr = new Addr();
    }

    /// <summary>
    /// conducted_by and its addr are preallocated, so conducted_by.addr.city can be assigned on a
    /// new instance; qualifications starts empty.
    /// </summary>
    public class CertDatapartb2
    {
        public string audit_typ;
        public string audit_date;
        public string member_no;
        public List<Qualification> qualifications = new List<Qualification>();
        public ConductedBy conducted_by = new ConductedBy();
    }

    /// <summary>
    /// Holds the header text fields plus two address blocks and the two part objects. The field
    /// cert_textpartb1 has type CertDatapartb1 from __CertDatapartb1.cs, and cert_textpartb2 has
    /// type CertDatapartb2 above.
    /// </summary>
    public class CertData
    {
        public string pronoun;
        public string bal_sheet_date;
        public string acc_typ;
        public string beg_date;
        public string end_date;
        public string cash_from_date;
        public string cash_to_date;
        public string taxpayer_name;
        public string doc_stat;
        public string place;
        public string signatory;
        public string mem_no;
        public string date;
        public Addr addr = new Addr();
        public AuditAddr audit_addr = new AuditAddr();
        public CertDatapartb1 cert_textpartb1 = new CertDatapartb1();
        public CertDatapartb2 cert_textpartb2 = new CertDatapartb2();
    }
    /// <summary>
    /// Section1 through Section4 hold fixed counts of lines (five, two, one, one) as separate
    /// fields, so adding a line means adding a field and changing the JSON shape.
    /// </summary>
    public class Section1
    {
        public string line0;
        public string line1;
        public string line2;
        public string line3;
        public string line4;
    }
    public class Section2
    {
        public string line0;
        public string line1;
    }
    public class Section3
    {
        public string line0;
    }
    public class Section4
    {
        public string line0;
    }

    

    public class Signature
    {
        public string line0;
        public string place;
        public string nameOfTheSignatory;
        public string membershipNo;
        public string date;
        public string fullAddress;
    }
    /// <summary>
    /// Groups the four sections, a qualification list and a signature for part b2; the part b1
    /// counterpart swaps in Section2_1 and Section3_1.
    /// </summary>
    public class CertTextPartb2
    {
        public Section1 section1 = new Section1();
        public Section2 section2 = new Section2();
        public Section3 section3 = new Section3();
        public Section4 section4 = new Section4();
        public List<Qualification> qualifications = new List<Qualification>();
        public Signature signature = new Signature();
    }

  
    public class CertText
    {
        public CertTextPartb1 cert_text_partb1 = new CertTextPartb1();
        public CertTextPartb2 cert_text_partb2 = new CertTextPartb2();
    }

    public class Certificate
    {
        public CertData cert_data = new CertData();
        public CertText cert_text = new CertText();
    }
    #endregion
    #region Gstr9cdata
    /// <summary>
    /// audited_sign is a plain string beside the two preallocated branches.
    /// </summary>
    public class Gstr9cdata
    {
        public string audited_sign;
        public AuditedData audited_data = new AuditedData();
        public Certificate certificate = new Certificate();
    }
    #endregion

    #region "Dcupdtls"
    /// <summary>
    /// BalanceSheet, Profitloss, Otherdoc1 and Otherdoc2 share doc_nam and doc_id; Dcupdtls keeps a
    /// separate list of each, all empty until filled.
    /// </summary>
    public class BalanceSheet
    {
       public string doc_nam;
        public string doc_id;
    }

    public class Profitloss
    {
        public string doc_nam;
        public string doc_id;
    }

    public class Otherdoc1
    {
        public string doc_nam;
        public string doc_id;
    }
    public class Otherdoc2
    {
        public string doc_nam;
        public string doc_id;
    }
    public class Dcupdtls
    {
        public List<BalanceSheet> balance_sheet = new List<BalanceSheet>();
        public List<Profitloss> profitloss = new List<Profitloss>();
        public List<Otherdoc1> otherdoc1 = new List<Otherdoc1>();
        public List<Otherdoc2> otherdoc2 = new List<Otherdoc2>();
    }
    #endregion

    /// <summary>
    /// Root of the document: both branches exist from construction, so callers fill fields rather
    /// than create objects.
    /// </summary>
    public class Save9CJson
    {
        public Gstr9cdata gstr9cdata = new Gstr9cdata();
        public Dcupdtls dcupdtls = new Dcupdtls();
    }
}
