/*
 * Plain data classes for a section-wise summary: G6Summary holds identifying strings, status
 * fields and a list of SectionSummary entries, each of which holds totals and a list of CptySum
 * rows per counterparty. Amounts are double, and only the two lists start non-null.
 */
using System.Collections.Generic;
using System.Web;

namespace GSTRJson.GSTR6Summary
{
    public class CptySum
    {
        public string ctin;
        public string chksum;
        public int rc;
        public double ttl_val;
        public double ttl_txpd_cgst;
        public double ttl_txpd_sgst;
        public double ttl_txpd_igst;
        public double ttl_txpd_cess;
        /// <summary>
        /// The db_ fields repeat the unprefixed count and totals as a second set; db_rc is a double
        /// even though rc is an int.
        /// </summary>
        public double db_rc;
        public double db_ttl_val;
        public double db_ttl_txpd_cgst;
        public double db_ttl_txpd_sgst;
        public double db_ttl_txpd_igst;
        public double db_ttl_txpd_cess;

    }

    public class SectionSummary
    {
        public string sec_label;
        public string sec_nm;
        public string chksum;
        public int rc;
        public double ttl_val;
        public double ttl_txpd_cgst;
        public double ttl_txpd_sgst;
        public double ttl_txpd_igst;
        public double ttl_txpd_cess;
        public double db_rc;
        public double db_ttl_val;
        public double db_ttl_txpd_cgst;
        public double db_ttl_txpd_sgst;
        public double db_ttl_txpd_igst;
        public double db_ttl_txpd_cess;

        public List<CptySum> cpty_sum = new List<CptySum>();
    }

    public class G6Summary
    {

        public string gstin;
        public string ret_period;
        public string chksum;
        public string lastGSTNSummeryDate;
        public string GSTFileStatus;
        public string GSTFileStatusText;
        public bool GSTNSummeryAvailable;
        /// <summary>
        /// Every new instance starts with loadType 1 rather than the default 0.
        /// </summary>
        public int loadType = 1;
        public List<SectionSummary> section_summary = new List<SectionSummary>();
    }

}
