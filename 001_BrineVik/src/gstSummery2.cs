/*
 * Holds a per-period return summary made of named sections, each carrying an array of counterparty
 * summaries, and merges figures into it from another summary object or from data tables. The
 * sections live in one array, reached through two property names and grown one slot at a time.
 * LoadObject and the array overload of LoadSecSum match incoming sections by name and write either
 * the plain totals or the db_ totals, depending on loadType, which must be set before merging. The
 * table-based loaders only fill the db_ figures of sections that already exist, so AddSecSum or an
 * earlier merge has to create those sections first.
 */
using System;
using System.Linq;

[Serializable]
public partial class gstSummery2
{
  public string gstin;
  public string ret_period;
  public string chksum;
  public string lastGSTNSummeryDate;
  public bool GSTNSummeryAvailable;
  /// <summary>
  /// Both this property and sec_sum read and write the same backing array, so a value set through
  /// either name shows through the other.
  /// </summary>
  public gstSummery2.section_summary1[] section_summary { get { return sec_sm; } set { sec_sm = value; } }
  public gstSummery2.section_summary1[] sec_sum { get { return sec_sm; } set { sec_sm = value; } }
  gstSummery2.section_summary1[] sec_sm;
  /// <summary>
  /// Chooses the branch in the array overload of LoadSecSum: 1 writes the ttl_ fields and any other
  /// value writes the db_ fields.
  /// </summary>
  public int loadType = 1;
  public gstSummery2()
  {
    // Starts with an empty array rather than null, so Length and foreach work before any section
    // is added.
    section_summary = new section_summary1[0];
  }
  public void AddSecSum(string sec_nm, string sec_label)
  {
    // Grows the array by one slot and keeps the existing section objects, then fills the new last
    // slot.
    Array.Resize(ref sec_sm, section_summary.Length + 1);
    section_summary[section_summary.Length - 1] = new section_summary1();
    var sec = section_summary[section_summary.Length - 1];
    sec.sec_nm = sec_nm; sec.sec_label = sec_label;
  }
  public void LoadObject(gstSummery2 summaryObj, int loadType)
  {
    gstin = summaryObj.gstin;
    ret_period = summaryObj.ret_period;
    chksum = summaryObj.chksum;
    // Set before merging because LoadSecSum reads this field to decide which set of totals to
    // copy.
    this.loadType = loadType;
    LoadSecSum(summaryObj.section_summary);
  }
  /// <summary>
  /// For each existing section, copies the first matching row of tblData into its db_ fields and
  /// turns every matching row of tblDataB into a counterparty entry. The row filters stay set on
  /// both tables' default views after it returns.
  /// </summary>
  public void LoadSecSum(System.Data.DataTable tblData, System.Data.DataTable tblDataB)
  {
    System.Data.DataView dv = tblData.DefaultView;
    foreach (var sm in section_summary)
    {
      dv.RowFilter = "sec_sum='" + sm.sec_nm + "'";
      if (dv.Count > 0)
      {
        var dr = dv[0];
        sm.db_rc = dr["db_ttl_rec"].ToString(); sm.db_ttl_val = dr["db_ttl_val"].ToString();
        sm.db_ttl_txpd_igst = dr["db_ttl_txpd_igst"].ToString(); sm.db_ttl_txpd_sgst = dr["db_ttl_txpd_sgst"].ToString();
        sm.db_ttl_txpd_cgst = dr["db_ttl_txpd_cgst"].ToString(); sm.db_ttl_txpd_cess = dr["db_ttl_txpd_cess"].ToString();
        sm.db_ttl_itcavld_igst = dr["db_ttl_itcavld_igst"].ToString(); sm.db_ttl_itcavld_sgst = dr["db_ttl_itcavld_sgst"].ToString();
        sm.db_ttl_itcavld_cgst = dr["db_ttl_itcavld_cgst"].ToString(); sm.db_ttl_itcavld_cess = dr["db_ttl_itcavld_cess"].ToString();
      }
      System.Data.DataView dv1 = tblDataB.DefaultView;
      dv1.RowFilter = "sec_sum='" + sm.sec_nm + "'";
      if (dv1.Count > 0)
      {
        // Starts at length zero and is resized to the filtered row count, so k runs from 0 to
        // Count - 1.
        var table = new gstSummery2.cpty_sum1[0];
        Array.Resize(ref table, dv1.Count);
        var k = 0;
        foreach (System.Data.DataRowView dr1 in dv1)
        {
          table[k] = new cpty_sum1();
          var cpty = table[k];
          cpty.ctin = dr1["ctin"].ToString(); cpty.db_rc = dr1["db_ttl_rec"].ToString(); cpty.db_ttl_val = dr1["db_ttl_val"].ToString();
          cpty.db_ttl_txpd_igst = dr1["db_ttl_txpd_igst"].ToString(); cpty.db_ttl_txpd_sgst = dr1["db_ttl_txpd_sgst"].ToString();
          cpty.db_ttl_txpd_cgst = dr1["db_ttl_txpd_cgst"].ToString(); cpty.db_ttl_txpd_cess = dr1["db_ttl_txpd_cess"].ToString();
          cpty.db_ttl_itcavld_igst = dr1["db_ttl_itcavld_igst"].ToString(); cpty.db_ttl_itcavld_sgst = dr1["db_ttl_itcavld_sgst"].ToString();
          cpty.db_ttl_itcavld_cgst = dr1["db_ttl_itcavld_cgst"].ToString(); cpty.db_ttl_itcavld_cess = dr1["db_ttl_itcavld_cess"].ToString();
          k++;
        }
        // Sets the instance field to 2 as a side effect, and it stays 2 for later merges.
        loadType = 2;
        LoadCptySum(table, ref sm.cpty_sum);
      }
    }
  }
  public void LoadCptySum(System.Data.DataTable tblData)
  {
    System.Data.DataView dv = tblData.DefaultView;
    foreach (var sm in section_summary)
    {
      // Matches on the sec_nm column, while the two-table LoadSecSum filters on sec_sum.
      dv.RowFilter = "sec_nm='" + sm.sec_nm + "'";
      if (dv.Count > 0)
      {
        var dr = dv[0];
        sm.db_rc = dr["db_ttl_rec"].ToString(); sm.db_ttl_val = dr["db_ttl_val"].ToString();
        sm.db_ttl_txpd_igst = dr["db_ttl_txpd_igst"].ToString(); sm.db_ttl_txpd_sgst = dr["db_ttl_txpd_sgst"].ToString();
        sm.db_ttl_txpd_cgst = dr["db_ttl_txpd_cgst"].ToString(); sm.db_ttl_txpd_cess = dr["db_ttl_txpd_cess"].ToString();
        sm.db_ttl_itcavld_igst = dr["db_ttl_itcavld_igst"].ToString(); sm.db_ttl_itcavld_sgst = dr["db_ttl_itcavld_sgst"].ToString();
        sm.db_ttl_itcavld_cgst = dr["db_ttl_itcavld_cgst"].ToString(); sm.db_ttl_itcavld_cess = dr["db_ttl_itcavld_cess"].ToString();
      }
    }
  }
  /// <summary>
  /// Merges incoming sections by name, ignoring case; a stored name also matches an incoming name
  /// with a trailing T, so stored "B2B" matches incoming "b2bt". If several stored sections match,
  /// the last one wins.
  /// </summary>
  public void LoadSecSum(gstSummery2.section_summary1[] s)
  {
    foreach (var sm in s)
    {
      bool f = false;
      var dr = new section_summary1();
      foreach (var sm1 in section_summary)
        if (sm1.sec_nm.ToUpper().Equals(sm.sec_nm.ToUpper()) || (sm1.sec_nm + "T").ToUpper().Equals(sm.sec_nm.ToUpper())) { f = true; dr = sm1; }
      if (!f)
      {
        Array.Resize(ref sec_sm, section_summary.Length + 1);
        section_summary[section_summary.Length - 1] = new section_summary1();
        dr = section_summary[section_summary.Length - 1];
        // A new section drops one trailing uppercase T before storing its name, so "B2BT" is
        // stored as "B2B". This also changes the name on the incoming object.
        if (sm.sec_nm.EndsWith("T")) sm.sec_nm = sm.sec_nm.Substring(0, sm.sec_nm.Length - 1);
        dr.sec_nm = sm.sec_nm;
      }
      if (loadType == 1)
      {
        dr.rc = sm.rc; 
        dr.ttl_val = vl(sm.ttl_val);
        dr.ttl_txpd_igst = vl(sm.ttl_txpd_igst); dr.ttl_txpd_sgst = vl(sm.ttl_txpd_sgst);
        dr.ttl_txpd_cgst = vl(sm.ttl_txpd_cgst); dr.ttl_txpd_cess = vl(sm.ttl_txpd_cess);
        dr.ttl_rec = sm.ttl_rec;
        dr.ttl_tax = vl(sm.ttl_tax); dr.ttl_igst = vl(sm.ttl_igst); dr.ttl_sgst = vl(sm.ttl_sgst);
        dr.ttl_cgst = vl(sm.ttl_cgst); dr.ttl_cess = vl(sm.ttl_cess);
        dr.ttl_itcavld_igst = vl(sm.ttl_itcavld_igst); dr.ttl_itcavld_sgst = vl(sm.ttl_itcavld_sgst);
        dr.ttl_itcavld_cgst = vl(sm.ttl_itcavld_cgst); dr.ttl_itcavld_cess = vl(sm.ttl_itcavld_cess);
      }
      else
      {
        dr.db_rc = sm.db_rc; 
        dr.db_ttl_val = vl(sm.db_ttl_val);
        dr.db_ttl_txpd_igst = vl(sm.db_ttl_txpd_igst); dr.db_ttl_txpd_sgst = vl(sm.db_ttl_txpd_sgst);
        dr.db_ttl_txpd_cgst = vl(sm.db_ttl_txpd_cgst); dr.db_ttl_txpd_cess = vl(sm.db_ttl_txpd_cess);
        dr.db_ttl_itcavld_igst = vl(sm.db_ttl_itcavld_igst); dr.db_ttl_itcavld_sgst = vl(sm.db_ttl_itcavld_sgst);
        dr.db_ttl_itcavld_cgst = vl(sm.db_ttl_itcavld_cgst); dr.db_ttl_itcavld_cess = vl(sm.db_ttl_itcavld_cess);
      }
      // Passes the target section's counterparty array by ref, so the call can replace the array
      // itself.
      LoadCptySum(sm.cpty_sum, ref dr.cpty_sum);
    }
  }
  /// <summary>
  /// Parses the text as a double and formats it with two decimals. For example, "1234.5" becomes
  /// "1234.50" and "0.456" becomes "0.46". Null gives "0.00", and text that is not a number throws
  /// a FormatException.
  /// </summary>
  private string vl(string dt)
  {
    string r = "";
    r = Convert.ToDouble(dt).ToString("##0.00");
    return r;
  }
  public class section_summary1
  {
    public string chksum;
    public string sec_nm = "", sec_label = "";
    public string rc;
    /// <summary>
    /// Alias of rc, so ttl_rec and rc always hold the same value.
    /// </summary>
    public string ttl_rec { get { return rc; } set { rc = value; } }
    public string ttl_val;
    /// <summary>
    /// Write-only alias that stores into ttl_val.
    /// </summary>
    public string ttl_expdsply { set { ttl_val = value; } }
    public string ttl_txpd_igst; public string ttl_txpd_sgst; public string ttl_txpd_cgst; public string ttl_txpd_cess;
    public string ttl_itcavld_igst; public string ttl_itcavld_sgst; public string ttl_itcavld_cgst; public string ttl_itcavld_cess;
    public string ttl_igst; public string ttl_cgst; public string ttl_sgst; public string ttl_cess;
    public string ttl_tax;
    public string db_rc;
    public string db_ttl_val;
    public string db_ttl_txpd_igst; public string db_ttl_txpd_sgst; public string db_ttl_txpd_cgst; public string db_ttl_txpd_cess;
    public string db_ttl_itcavld_igst; public string db_ttl_itcavld_sgst; public string db_ttl_itcavld_cgst; public string db_ttl_itcavld_cess;
    public cpty_sum1[] cpty_sum;
    public section_summary1()
    {
      // Starts empty so merges can iterate or resize it without a null check.
      cpty_sum = new cpty_sum1[0];
    }
  }
  public class cpty_sum1
  {
    public string chksum;
    public string ctin = "";
    public string rc;
    public string ttl_rec;
    public string ttl_val;
    public string ttl_txpd_igst;
    public string ttl_txpd_sgst;
    public string ttl_txpd_cgst;
    public string ttl_txpd_cess;
    public string ttl_itcavld_igst;
    public string ttl_itcavld_sgst;
    public string ttl_itcavld_cgst;
    public string ttl_itcavld_cess;
    public string ttl_igst;
    public string ttl_cgst;
    public string ttl_sgst;
    public string ttl_cess;
    public string ttl_tax;
    public string db_rc;
    public string db_ttl_val;
    public string db_ttl_txpd_igst;
    public string db_ttl_txpd_sgst;
    public string db_ttl_txpd_cgst;
    public string db_ttl_txpd_cess;
    public string db_ttl_itcavld_igst;
    public string db_ttl_itcavld_sgst;
    public string db_ttl_itcavld_cgst;
    public string db_ttl_itcavld_cess;
    /// <summary>
    /// The act_ properties read and write the matching ttl_ fields, so a value set under either
    /// name shows under both.
    /// </summary>
    public string act_tax { get { return ttl_tax; } set { ttl_tax = value; } }
    public string act_igst { get { return ttl_igst; } set { ttl_igst = value; } }
    public string act_sgst { get { return ttl_sgst; } set { ttl_sgst=value; } }
    public string act_cgst { get { return ttl_cgst; } set { ttl_cgst = value; } }
    public string act_val { get { return ttl_val; } set { ttl_val = value; } }
    public string act_cess { get { return ttl_cess; } set { ttl_cess = value; } }
  }
}
