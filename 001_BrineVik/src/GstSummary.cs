/*
 * Holds tax totals for one gstin and ret_period, split into named sections. Each section keeps
 * four groups of figures (us_, cp_, ttl_ and db_ttl_). The four-table LoadSecSum fills those
 * groups by looking each section up by name in four DataTables. LoadObject copies header fields
 * and then merges another summary's sections into this one, with loadType choosing whether ttl_ or
 * db_ttl_ values are taken. The constructor sets sec_sum to an empty array, and both AddSecSum and
 * the merge read its Length.
 */
using System;
using System.Web;
using System.Data;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;

[Serializable()]
public class GstSummary
{
    public string gstin;
    public string ret_period;
    public sec_sum1[] sec_sum;
    public string chksum;
    public string lastGSTNDate;
    public string ComapreAmt;
    public Boolean GSTNAvailable;
    public string LastErrorStatus;
    public ListDictionary coll;
    /// <summary>
    /// LoadObject overwrites this value before merging. With 1, the merge copies ttl_ figures, and
    /// with any other value it copies db_ttl_ figures.
    /// </summary>
    public int loadType = 1;

    /// <summary>
    /// One section's figures, held as strings. Each of the four groups has the same seven measures:
    /// rec, val, igst, cgst, sgst, cess and tax.
    /// </summary>
    public class sec_sum1
    {

        public string chksum;

        /// <summary>
        /// This name is the key for both the row filters and the merge matching. The empty default
        /// keeps ToUpper in the merge from failing on a section whose name was never set.
        /// </summary>
        public string sec_nm = "";
        public string sec_label = "";

        public string us_rec;
        public string us_val;
        public string us_igst;
        public string UsCgst;
        public string UsSgst;
        public string us_cess;
        public string UsTax;

        public string cp_rec;
        public string cp_val;
        public string cp_igst;
        public string CpCgst;
        public string CpSgst;
        public string cp_cess;
        public string CpTax;

        public string ttl_rec;
        public string ttl_val;
        public string ttl_igst;
        public string ttl_cgst;
        public string ttl_sgst;
        public string ttl_cess;
        public string ttl_tax;

        public string db_ttl_rec;
        public string db_ttl_val;
        public string db_ttl_igst;
        public string db_ttl_cgst;
        public string db_ttl_sgst;
        public string db_ttl_cess;
        public string db_ttl_tax;

    }

    public void AddSecSum(string sec_nm, string sec_label)
    {
        // Grows the array by one and copies the existing references, so each add copies the whole
        // array.
        Array.Resize(ref sec_sum, sec_sum.Length + 1);
        sec_sum[sec_sum.Length - 1] = new sec_sum1();
        sec_sum1 secSumObj = sec_sum[sec_sum.Length - 1];
        secSumObj.sec_nm = sec_nm;
        secSumObj.sec_label = sec_label;
    }

    public GstSummary()
    {
        coll = new ListDictionary();
        sec_sum= new sec_sum1[0];
    }


    public void LoadObject(GstSummary summaryObj,int loadType)
    {
        this.gstin = summaryObj.gstin;
        this.ret_period = summaryObj.ret_period;
        this.chksum = summaryObj.chksum;
        // This must be set before LoadSecSum, because the merge reads the field to pick which
        // group to copy. Other header fields such as lastGSTNDate are not copied.
        this.loadType = loadType;
        this.LoadSecSum(summaryObj.sec_sum);
    }

    /// <summary>
    /// Fills only the sections already in sec_sum, and rows for other section names are ignored.
    /// Each table needs a sec_sum column and db_ttl_* columns. Only the first matching row is used,
    /// and a section with no matching row keeps its earlier values.
    /// </summary>
    public void LoadSecSum(DataTable tblData, DataTable tblDataB, DataTable tblDataUS, DataTable tblDataCP)
    {
        DataView dvData = tblData.DefaultView;
        foreach (sec_sum1 ss1 in sec_sum)
        {
           // The filter is left set on each table's DefaultView after the method returns.
           dvData.RowFilter = "sec_sum='" + ss1.sec_nm + "'";
           if (dvData.Count > 0)
           {
               DataRowView dr = dvData[0];
               ss1.db_ttl_rec = dr["db_ttl_rec"].ToString();
               ss1.db_ttl_val = dr["db_ttl_val"].ToString();
               ss1.db_ttl_igst = dr["db_ttl_igst"].ToString();
               ss1.db_ttl_cgst = dr["db_ttl_cgst"].ToString();
               ss1.db_ttl_sgst = dr["db_ttl_sgst"].ToString();
               ss1.db_ttl_cess = dr["db_ttl_cess"].ToString();
               ss1.db_ttl_tax = dr["db_ttl_tax"].ToString();
           }
        }
        // The second table's db_ttl_* columns go into the ttl_ fields, not the db_ttl_ fields.
        dvData = tblDataB.DefaultView;
        foreach (sec_sum1 ss1 in sec_sum)
        {

            dvData.RowFilter = "sec_sum='" + ss1.sec_nm + "'";
            if (dvData.Count > 0)
            {
                DataRowView dr = dvData[0];
                ss1.ttl_rec = dr["db_ttl_rec"].ToString();
                ss1.ttl_val = dr["db_ttl_val"].ToString();
                ss1.ttl_igst = dr["db_ttl_igst"].ToString();
                ss1.ttl_cgst = dr["db_ttl_cgst"].ToString();
                ss1.ttl_sgst = dr["db_ttl_sgst"].ToString();
                ss1.ttl_cess = dr["db_ttl_cess"].ToString();
                ss1.ttl_tax = dr["db_ttl_tax"].ToString();
            }
        }

        // The third table fills the us_ group, again from db_ttl_* columns.
        dvData = tblDataUS.DefaultView;
        foreach (sec_sum1 ss1 in sec_sum)
        {

            dvData.RowFilter = "sec_sum='" + ss1.sec_nm + "'";
            if (dvData.Count > 0)
            {
                DataRowView dr = dvData[0];
                ss1.us_rec = dr["db_ttl_rec"].ToString();
                ss1.us_val = dr["db_ttl_val"].ToString();
                ss1.us_igst = dr["db_ttl_igst"].ToString();
                ss1.UsCgst = dr["db_ttl_cgst"].ToString();
                ss1.UsSgst = dr["db_ttl_sgst"].ToString();
                ss1.us_cess = dr["db_ttl_cess"].ToString();
                ss1.UsTax = dr["db_ttl_tax"].ToString();
            }
        }


        // The fourth table fills the cp_ group in the same way.
        dvData = tblDataCP.DefaultView;
        foreach (sec_sum1 ss1 in sec_sum)
        {

            dvData.RowFilter = "sec_sum='" + ss1.sec_nm + "'";
            if (dvData.Count > 0)
            {
                DataRowView dr = dvData[0];
                ss1.cp_rec = dr["db_ttl_rec"].ToString();
                ss1.cp_val = dr["db_ttl_val"].ToString();
                ss1.cp_igst = dr["db_ttl_igst"].ToString();
                ss1.CpCgst = dr["db_ttl_cgst"].ToString();
                ss1.CpSgst = dr["db_ttl_sgst"].ToString();
                ss1.cp_cess = dr["db_ttl_cess"].ToString();
                ss1.CpTax = dr["db_ttl_tax"].ToString();
            }
        }

    }

    /// <summary>
    /// Merges incoming sections by name, case-insensitively, where an incoming name may also carry
    /// an extra trailing "T". For example, an existing "B2B" matches incoming "b2b" or "B2BT".
    /// </summary>
    public void LoadSecSum(sec_sum1[] s)
    {
        foreach (sec_sum1 secSumTmp in s)
        {
            Boolean lFound=false;
            sec_sum1 secSumLoad=new sec_sum1();
            // The loop does not stop at the first match, so if several sections match, the last
            // one wins.
            foreach (sec_sum1 secSum in sec_sum) if (secSum.sec_nm.ToUpper().Equals(secSumTmp.sec_nm.ToUpper()) || ((secSum.sec_nm + "T").ToUpper().Equals(secSumTmp.sec_nm.ToUpper())))
                {
                    lFound = true;
                    secSumLoad = secSum;
                }
            if (!lFound)
            {
                Array.Resize(ref sec_sum, sec_sum.Length + 1);
                sec_sum[sec_sum.Length - 1] = new sec_sum1();
                secSumLoad = sec_sum[sec_sum.Length - 1];
                // An unmatched "CDNRT" becomes a new section "CDNR". This renames the caller's
                // incoming object too, and only an uppercase T is stripped.
                if (secSumTmp.sec_nm.EndsWith("T")) secSumTmp.sec_nm = secSumTmp.sec_nm.Substring(0, secSumTmp.sec_nm.Length - 1);
                secSumLoad.sec_nm = secSumTmp.sec_nm;
            }

            // Only one group is copied, and the us_ and cp_ figures are never merged.
            if (loadType==1)
            {
                secSumLoad.ttl_rec = secSumTmp.ttl_rec;
                secSumLoad.ttl_val = secSumTmp.ttl_val;
                secSumLoad.ttl_igst = secSumTmp.ttl_igst;
                secSumLoad.ttl_cgst = secSumTmp.ttl_cgst;
                secSumLoad.ttl_sgst = secSumTmp.ttl_sgst;
                secSumLoad.ttl_cess = secSumTmp.ttl_cess;
                secSumLoad.ttl_tax = secSumTmp.ttl_tax;
            }
            else
            {
                secSumLoad.db_ttl_rec = secSumTmp.db_ttl_rec;
                secSumLoad.db_ttl_val = secSumTmp.db_ttl_val;
                secSumLoad.db_ttl_igst = secSumTmp.db_ttl_igst;
                secSumLoad.db_ttl_cgst = secSumTmp.db_ttl_cgst;
                secSumLoad.db_ttl_sgst = secSumTmp.db_ttl_sgst;
                secSumLoad.db_ttl_cess = secSumTmp.db_ttl_cess;
                secSumLoad.db_ttl_tax = secSumTmp.db_ttl_tax;

            }
        }
    }
}
