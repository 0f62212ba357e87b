/*
 * Declares a smaller set of JSON classes in a separate namespace, reached through Save9CJson_new
 * or Root, then gstr9cdata, then audited_data with table5 through table16 and add_liab. Compared
 * with GSTRJson_Save9C, there is no certificate, dcupdtls, audited_sign or isauditor, and AddLiab
 * keeps only tax_pay, so documents built here omit those keys. The class names match
 * GSTRJson_Save9C, but the types are distinct. An instance of one cannot be assigned to the other,
 * and data must be copied member by member.
 */
using System.Collections.Generic;
using System.Data.SqlClient;


namespace GSTRJson_Save9C_New
{
    /// <summary>
    /// Same eighteen double fields as GSTRJson_Save9C.Table5; unset values serialize as 0.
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

    public class Rsn
    {
        public string number;
        public string desc;
      
    }

    public class Table6
    {
        public List<Rsn> rsn = new List<Rsn>();
       
    }

    public class Table7
    {

        public double annul_turn_adj;
        public double othr_turnovr;
        public double zero_sup;
        public double rev_sup; 
        public double tax_turn_adj;
        public double tax_turn_annul;
        public double unrec_tax_turn;

       
    }

    public class Table8
    {
        public List<Rsn> rsn = new List<Rsn>();
        
    }

    /// <summary>
    /// Field order differs from the GSTRJson_Save9C Rate, but the names match, so name-based JSON
    /// binding treats the two alike.
    /// </summary>
    public class Rate
    {
        public double tax_val;
        public double igst;
        public string desc;
        public double cgst;
        public double sgst;
        
        public double cess;
       
    }
    public class TotAmtPayable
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
    public class UnrecAmt
    {
        public double cgst;
        public double sgst;
        public double igst;
        public double cess;
        
    }

    /// <summary>
    /// Same eight members as GSTRJson_Save9C.Table9, all preallocated; Inter, LateFee, Pen and Oth
    /// are declared further down, which C# allows within a namespace.
    /// </summary>
    public class Table9
    {
        public List<Rate> rate = new List<Rate>();
        public TotAmtPayable tot_amt_payable = new TotAmtPayable();
        public TotAmtPaid tot_amt_paid = new TotAmtPaid();
        public UnrecAmt unrec_amt = new UnrecAmt();
        public Inter inter = new Inter();
        public LateFee late_fee = new LateFee();
        public Pen pen = new Pen();
        public Oth oth = new Oth();
    }

    public class Table10
    {
        public List<Rsn> rsn = new List<Rsn>();
        
    }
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
    /// <summary>
    /// Shares Rate, Inter, LateFee, Pen and Oth with Table9 but has no payable, paid or unrec_amt
    /// blocks.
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

        /// <summary>
        /// Starts empty, so table13 serializes with an empty rsn array until entries are added.
        /// </summary>
        public List<Rsn> rsn=new List<Rsn>();
     }

    public class Item
    {
        public double val;
        public double itc_amt;
        public double itc_avail;
        public string desc;
        
    }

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
    /// <summary>
    /// items starts empty, while the three one-field blocks are preallocated and serialize with
    /// itc_avail 0 when unset.
    /// </summary>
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
    /// inter and pen are plain doubles here, not the Inter and Pen classes.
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
    /// Only the tax_pay list is kept, so no place, signatory, date or address keys are produced.
    /// </summary>
    public class AddLiab
    {

        public List<TaxPay> tax_pay=new List<TaxPay>();
       
    }
    public class AuditedData
    {
        public string gstin;
        public string fp;
        public string act_name;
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
    
    /// <summary>
    /// Holds only audited_data; there is no certificate branch or audited_sign.
    /// </summary>
    public class Gstr9cdata
    {
       
        public AuditedData audited_data = new AuditedData();
        
    }

   
    /// <summary>
    /// Unlike Save9CJson_new, gstr9cdata has no initializer, so a hand-built Root starts with it
    /// null and must create it before filling tables.
    /// </summary>
    public class Root
    {
        public Gstr9cdata gstr9cdata;
    }
    /// <summary>
    /// Preallocates the whole audited_data tree, so a new instance serializes as a complete
    /// skeleton of zeros, null strings and empty lists.
    /// </summary>
    public class Save9CJson_new
    {
        public Gstr9cdata gstr9cdata = new Gstr9cdata();
    }
}
