// The GSTR-9 return JSON (auto-calculated and detailed records) that ReadJsonGstr9AutoCal and
// ReadJsonGstr9Detailed deserialize and ReadTable4..ReadTable18 read. Field names are the JSON
// keys, as the readers use them.
namespace GSTRJson
{
    public partial class GSTR9 : GSTR
    {
        /// <summary>Amounts of one GSTR-9 row.</summary>
        public class Gstr9Amt
        {
            public double txval;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }

        /// <summary>A table 6 row split by ITC type: "ip" inputs, "cg" capital goods, "is" input services.</summary>
        public class Gstr9ItcTyp : Gstr9Amt
        {
            public string itc_typ;
        }

        /// <summary>A described row (table 7 "other").</summary>
        public class Gstr9Other : Gstr9Amt
        {
            public string desc;
        }

        /// <summary>Table 9: tax payable and paid in cash or through ITC, by head.</summary>
        public class Gstr9TaxPaid
        {
            public double txpyble;
            public double txpaid_cash;
            public double tax_paid_itc_iamt;
            public double tax_paid_itc_camt;
            public double tax_paid_itc_samt;
            public double tax_paid_itc_csamt;
        }

        /// <summary>Table 14: differential tax payable and paid, by head.</summary>
        public class Gstr9TaxDiff
        {
            public double txpyble;
            public double txpaid;
        }

        /// <summary>Table 15: refunds and demands, with interest, penalty and fee.</summary>
        public class Gstr9Demand
        {
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
            public double intr;
            public double pen;
            public double fee;
        }

        /// <summary>Tables 17 and 18: one HSN line.</summary>
        public class Gstr9Hsn
        {
            public string hsn_sc;
            public string desc;
            public string uqc;
            public double qty;
            public string isconcesstional;
            public double txval;
            public double rt;
            public double iamt;
            public double camt;
            public double samt;
            public double csamt;
        }

        public class Table4
        {
            public Gstr9Amt b2c, b2b, exp, sez, deemed, at, rchrg, cr_nt, dr_nt, db_nt, amd_pos, amd_neg;
        }

        public class Table5
        {
            public Gstr9Amt zero_rtd, sez, rchrg, exmt, nil, non_gst, cr_nt, dr_nt, db_nt, amd_pos, amd_neg;
        }

        public class Table6
        {
            public Gstr9Amt itc_3b, ios, isd, itc_clmd, tran1, tran2, other;
            public Gstr9ItcTyp[] supp_non_rchrg, supp_rchrg_unreg, supp_rchrg_reg, iog;
        }

        public class Table7
        {
            public Gstr9Amt rule37, rule39, rule42, rule43, sec17, revsl_tran1, revsl_tran2;
            public Gstr9Other[] other;
        }

        public class Table8
        {
            public Gstr9Amt itc_2a, itc_tot, itc_inwd_supp, itc_nt_availd, itc_nt_eleg, iog_taxpaid, iog_itc_availd, iog_itc_ntavaild;
        }

        public class Table9
        {
            public Gstr9TaxPaid iamt, camt, samt, csamt, intr, fee, pen, other;
        }

        /// <summary>Tables 10 to 13 come in one object.</summary>
        public class Table10
        {
            public Gstr9Amt dbn_amd, cdn_amd, itc_rvsl, itc_availd;
        }

        public class Table14
        {
            public Gstr9TaxDiff iamt, camt, samt, csamt, intr;
        }

        public class Table15
        {
            public Gstr9Demand rfd_clmd, rfd_sanc, rfd_rejt, rfd_pend, tax_dmnd, tax_paid, dmnd_pend;
        }

        public class Table16
        {
            public Gstr9Amt comp_supp, deemed_supp, not_returned;
        }

        public class Table17
        {
            public Gstr9Hsn[] items;
        }

        public class Table18
        {
            public Gstr9Hsn[] items;
        }

        /// <summary>The auto-calculated GSTR-9 (9CALRCDS): tables 4, 5, 6, 8 and 9.</summary>
        public class GSTR9AutoCalc
        {
            public string gstin;
            public string fp;
            public Table4 table4;
            public Table5 table5;
            public Table6 table6;
            public Table8 table8;
            public Table9 table9;
        }

        /// <summary>The filed GSTR-9 records (9RECORDS): tables 4 to 18.</summary>
        public class GSTR9Detailed
        {
            public string gstin;
            public string fp;
            public Table4 table4;
            public Table5 table5;
            public Table6 table6;
            public Table7 table7;
            public Table8 table8;
            public Table9 table9;
            public Table10 table10;
            public Table14 table14;
            public Table15 table15;
            public Table16 table16;
            public Table17 table17;
            public Table18 table18;
        }
    }
}
