/*
 * Serves an AJAX request for a GST return summary and writes it back as JSON. Page_Load reads
 * ReqType from the query string: S1 builds a form 1 summary, while S2, S4 and S4X build a
 * gstSummery2 summary for form 2, 4 or 4X. Each path first lists its sections with labels. It then
 * optionally reads a JSON file whose path was kept in session, and calls the stored procedure
 * usp_gst_GSTRSummery. Saved portal totals from the result are merged in first, then the database
 * totals, and the object is serialized with JSON nulls turned into 0. gstSummery keeps one
 * sec_sum1 per section, each holding portal totals (ttl_*), database totals (db_*) and
 * per-counterparty rows.
 */
using System;
using System.Collections.Specialized;
using EvraNia.CommFunctions;
using GSTExtLib;

public partial class BrineVik_GSTR1_ajax_gstrsummery : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Global Variables

    /// <summary>
    /// Copy of the request query string, filled in Page_Load before either summary method reads
    /// ReqType, year, period or GSTRFileTag from it.
    /// </summary>
    NameValueCollection q;
    /// <summary>
    /// Form number sent to the stored procedure by ShowGstrSummery2, which also uses it to pick
    /// that form's section list; Page_Load sets it before the call.
    /// </summary>
    string formno = "";

    /// <summary>
    /// Code number read from session key gstCodeNo on every access; if that key is missing,
    /// ToString on null throws, so a session must have set it first.
    /// </summary>
    private string sCodeNo
    {
        get
        {
            return Session["gstCodeNo"].ToString();
        }
    }

    #endregion Global Variables
    
    protected void Page_Load(object sender, EventArgs e)
    {
        
        // Any ReqType other than S1, S2, S4 or S4X matches no branch, so nothing is written by
        // this page's own code.
        this.q = new NameValueCollection(Request.QueryString);

        if (this.q["ReqType"] == "S1")
        {
            formno = "1";
            this.ShowGstrSummery1();
        }
        else if (this.q["ReqType"] == "S2")
        {
            formno = "2";
            this.ShowGstrSummery2();
        }
        else if (this.q["ReqType"] == "S4")
        {
            formno = "4";
            // S2, S4 and S4X share one method; the formno set just before it picks both the
            // section list and the @form parameter.
            this.ShowGstrSummery2();
        }
        else if (this.q["ReqType"] == "S4X")
        {
            formno = "4X";
            this.ShowGstrSummery2();
        }
    }
    /// <summary>
    /// Builds the form 1 summary: creates the section list, runs the B2CSA and AT_A generators,
    /// loads the stored procedure's tables and writes JSON. Portal totals from the stored JSON go
    /// in before database totals, so each section ends up holding both sets.
    /// </summary>
    private void ShowGstrSummery1()
    {
        gstSummery gstObj = new gstSummery();
        // Each AddSecSum call appends one section, and the JSON lists sections in this call order;
        // sections with no matching data still go out with only name and label.
        gstObj.AddSecSum("B2B", "Supply to Registered");
        gstObj.AddSecSum("B2BA", "Amend in Supply to Reg.");
        gstObj.AddSecSum("B2CL", "Supply to Large Customer");
        gstObj.AddSecSum("B2CLA", "Amend in Supply to Large Customer");
        gstObj.AddSecSum("B2CS", "Supply to Small Customer");
        gstObj.AddSecSum("B2CSA", "Amend in Supply to Small Customer");
        gstObj.AddSecSum("CDNR", "Credit Debit Notes ");
        gstObj.AddSecSum("CDNA", "Amend in Credit Debit Notes");
        gstObj.AddSecSum("CDNUR", "Credit Debit Notes ");
        gstObj.AddSecSum("CDNURA", "Amend in Credit Debit Notes");
        gstObj.AddSecSum("NIL", "Non Taxable Supply ");
        gstObj.AddSecSum("EXP", "Export Supply ");
        gstObj.AddSecSum("EXPA", "Amend in Export Supply");
        gstObj.AddSecSum("EXPWPA", "Amend in Export Supply");
        gstObj.AddSecSum("AT", "Advance Tax Liability ");
        gstObj.AddSecSum("ATA", "Amend in Advance Tax Liability");
        gstObj.AddSecSum("TXPD", "Advances Adjusted");
        gstObj.AddSecSum("TXPDA", "Amend in Advances Adjusted");
        gstObj.AddSecSum("HSN", "HSN Summary");
        gstObj.AddSecSum("DOC_ISSUE", "Document Issued");
        // Stays false unless the stored JSON in table 2 carries a non-empty chksum.
        gstObj.GSTNSummeryAvailable = false;
        dataConnSQL df = new dataConnSQL(DB.ID, Convert.ToInt16(this.q["year"]));
        string jsonstr = "";
        // 1001 is sent when no file is given; 1002 when a file's JSON text is passed in @gstjson.
        string qType = "1001";

        string fn;
        // GSTRFileTag names a session key, not a path; the session value under that key is the
        // file path read here. If either is absent, jsonstr stays empty.
        if (!string.IsNullOrEmpty(q["GSTRFileTag"]) && Session[q["GSTRFileTag"]] != null)
        {
            fn = Session[q["GSTRFileTag"]].ToString();
            jsonstr = System.IO.File.ReadAllText(fn);
            qType = "1002";
        }
        
        // Both generators run before the stored procedure, and any exception from them is
        // swallowed, so a failure here still lets the summary be built from whatever data already
        // exists.
        try
        {
            //B2CSA Generation
            GSTRJson.B2CSASummary oB2CSASummary = new
           GSTRJson.B2CSASummary(sCodeNo, Convert.ToInt32(this.q["year"]), Convert.ToInt32(this.q["period"]), ClientMaster.BranchId);
            oB2CSASummary.Generate();

            //AT A Generation
            GSTRJson.AT_ASummary oAT_A = new
           GSTRJson.AT_ASummary(sCodeNo, Convert.ToInt32(this.q["year"]), Convert.ToInt32(this.q["period"]), ClientMaster.BranchId, "in", "AT");
            oAT_A.Generate();
        }
        catch { }

        // Parameter names are joined by ~ and match the object array by position; form is passed
        // as the literal 1 here rather than formno.
        System.Data.DataSet ds = df.FillDataset("usp_gst_GSTRSummery", "@QType~@codeno~@period~@form~@gstjson~@year", new object[] { qType, sCodeNo, this.q["period"], 1, jsonstr, this.q["year"] });
        // The tables are used by index: 0 holds section totals keyed by sec_sum, 1 holds
        // counterparty rows, 2 holds saved JSON with serverdowndate, and 3 holds an action log
        // with action, calltime and refid. With fewer than 3 tables the response carries only the
        // section labels.
        if (ds.Tables.Count >= 3)
        {
            if (ds.Tables[2].Rows.Count > 0)
            {
                string st = ds.Tables[2].Rows[0]["gstjson"].ToString();
                gstSummery gstObj1 = (gstSummery)Newtonsoft.Json.JsonConvert.DeserializeObject(st, typeof(gstSummery));
                // Passing 1 makes LoadSecSum copy the stored values into the ttl_* fields rather
                // than the db_* ones.
                gstObj.LoadObject(gstObj1, 1);
                if (string.IsNullOrEmpty(gstObj.chksum))
                    gstObj.GSTNSummeryAvailable = false;
                else
                {
                    gstObj.GSTNSummeryAvailable = true;
                    gstObj.lastGSTNSummeryDate = Convert.ToDateTime(ds.Tables[2].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                    // The status defaults to "0" and is only replaced when table 3 has rows.
                    gstObj.GSTFileStatusText = "Return Not Submited";
                    gstObj.GSTFileStatus = "0";
                    if (ds.Tables.Count > 3 && ds.Tables[3].Rows.Count > 0)
                    {
                        System.Data.DataView dv = ds.Tables[3].DefaultView;
                        // RETFILE takes priority: any filed row gives status "1", and RETSUBMIT is
                        // only checked when none exists. Only the first matching row's calltime is
                        // shown.
                        dv.RowFilter = "action='RETFILE'";
                        if (dv.Count > 0)
                        {
                            gstObj.GSTFileStatus = "1";
                            gstObj.GSTFileStatusText = "Return Filed on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yyyy hh:mm:ss ttt");
                        }
                        else
                        {
                            dv.RowFilter = "action='RETSUBMIT'";
                            if (dv.Count > 0)
                            {
                                gstObj.GSTFileStatus = "2";
                                gstObj.GSTFileStatusText = "Return Submited on " + Convert.ToDateTime(dv[0]["calltime"]).ToString("dd-MM-yy hh:mm:ss ttt") + " but Not Filed";
                                // When the submit row's refid contains "already" in any case, the
                                // submit date is left out of the text.
                                if (dv[0]["refid"].ToString().ToLower().Contains("already"))
                                    gstObj.GSTFileStatusText = "Return Submited but Not Filed";
                            }
                            else
                                gstObj.GSTFileStatusText = "Return Not Submited";
                        }
                    }
                }
            }
            if (ds.Tables[0].Rows.Count > 0)
            {
                // Runs after LoadObject, so the db_* fields are added to sections that may already
                // hold portal totals.
                gstObj.LoadSecSum(ds.Tables[0], ds.Tables[1]);
            }                
        }
        string returnval = Newtonsoft.Json.JsonConvert.SerializeObject(gstObj);
        // Turns every JSON null value into 0, e.g. "chksum":null becomes "chksum":0, so unset
        // totals reach the client as numbers.
        returnval = returnval.Replace("\":null", "\":0");
        Response.Clear();
        Response.Write(returnval);
        // Response.End stops the page after the JSON is written, so no page markup follows it.
        Response.End();
       
    }
    private void ShowGstrSummery2()
    {
        gstSummery2 gstObj = new gstSummery2();
        if (formno == "2")
        {
            gstObj.AddSecSum("B2B", "Supply from Registered ");
            gstObj.AddSecSum("B2BA", "Amend in Supply from Reg.  ");
            gstObj.AddSecSum("CDN", "Credit Debit Notes ");
            gstObj.AddSecSum("CDNA", "Amend in C/D Notes ");
            gstObj.AddSecSum("IMPS", "Import of service");
            gstObj.AddSecSum("IMPG", "Import of Goods");
            gstObj.AddSecSum("IMPSA", "Amend in Import of service");
            gstObj.AddSecSum("IMPGA", "Amend in Import of Goods");
            gstObj.AddSecSum("TCS", "TCS Credit");
            gstObj.AddSecSum("TDS", "TDS Credit");
            gstObj.AddSecSum("NIL", "Non Taxable Supply");
            gstObj.AddSecSum("ISD", "ISD Credit");
            gstObj.AddSecSum("HSN", "HSN Summery");
            gstObj.AddSecSum("TXI", "Advances paid");
            gstObj.AddSecSum("ATXI", "Amend in Advances paid");
            gstObj.AddSecSum("TXPD", "Advances adjusted");
            gstObj.AddSecSum("ITCRCVD", "ITC Credit Received");
            gstObj.AddSecSum("ITCRVSL", "ITC Reversal");
            gstObj.AddSecSum("ITCRVSLA", "Amend in ITC Reversal");
            gstObj.AddSecSum("B2BUR", "Supply from UnRegistered ");
            gstObj.AddSecSum("B2BURA", "Amend in Supply from UnRegistered ");
            gstObj.AddSecSum("INVPD", "");
            gstObj.AddSecSum("INVUPD", "");

        }
        else if (formno == "4")
        {
            gstObj.AddSecSum("B2B", "Supply from Registered ");
            gstObj.AddSecSum("CDNR", "Credit Debit Notes issued to a Registerd taxpayer");
            gstObj.AddSecSum("CDNUR", "Credit Debit Notes issued to a Unregisterd taxpayer");
            gstObj.AddSecSum("IMPS", "Import of service ");

            gstObj.AddSecSum("TXI", "Advances paid");
            gstObj.AddSecSum("TXPD", "Advances adjusted");
            gstObj.AddSecSum("B2BUR", "Supply from UnRegistered ");
            gstObj.AddSecSum("TXOS", "Get Tax on Outward Supplies ");
        }
        else if(formno == "4X")
        {
            gstObj.AddSecSum("B2BR", "Reversed registered Invoices");
            gstObj.AddSecSum("IMPS", "Import of service ");
            gstObj.AddSecSum("B2BUR", "Supply from UnRegistered ");
            gstObj.AddSecSum("B2BOR", "Other than reversed registered Invoices ");
            gstObj.AddSecSum("TXOS", "Get Tax on Outward Supplies ");
        }
        gstObj.GSTNSummeryAvailable = false;
        dataConnSQL df = new dataConnSQL(DB.ID, Convert.ToInt16(this.q["year"]));
        string jsonstr = "";
        string qType = "1001";

        string fn;
        if (!string.IsNullOrEmpty(q["GSTRFileTag"]) && Session[q["GSTRFileTag"]] != null)
        {
            fn = Session[q["GSTRFileTag"]].ToString();
            jsonstr = System.IO.File.ReadAllText(fn);
            qType = "1002";
        }
        // formno is passed as @form, so the procedure gets "2", "4" or "4X"; no @year is included
        // here, unlike the form 1 call.
        System.Data.DataSet ds = df.FillDataset("usp_gst_GSTRSummery", "@QType~@codeno~@period~@form~@gstjson", new object[] { qType, sCodeNo, this.q["period"], formno, jsonstr });
        if (ds.Tables.Count >= 3)
        {
            if (ds.Tables[2].Rows.Count > 0)
            {
                string st = ds.Tables[2].Rows[0]["gstjson"].ToString();
                gstSummery2 gstObj1 = (gstSummery2)Newtonsoft.Json.JsonConvert.DeserializeObject(st, typeof(gstSummery2));
                gstObj.LoadObject(gstObj1, 1);
                if (string.IsNullOrEmpty(gstObj.chksum))
                    gstObj.GSTNSummeryAvailable = false;
                else
                {
                    // Only the availability flag and the server date are set here; no filing
                    // status text is computed for these forms.
                    gstObj.GSTNSummeryAvailable = true; gstObj.lastGSTNSummeryDate = Convert.ToDateTime(ds.Tables[2].Rows[0]["serverdowndate"]).ToString("dd-MMM-yyyy hh:mm:ss ttt");
                }
            }
            if (ds.Tables[0].Rows.Count > 0)
            {
                gstObj.LoadSecSum(ds.Tables[0], ds.Tables[1]);
            }

        }

        string returnval = Newtonsoft.Json.JsonConvert.SerializeObject(gstObj);
        // Same null-to-0 rewrite as the form 1 path, applied to the gstSummery2 output.
        returnval = returnval.Replace("\":null", "\":0");

        Response.Clear();
        Response.Write(returnval);
        Response.End();
    }
}

[Serializable]
public partial class gstSummery
{
    /// <summary>
    /// The first three fields are copied from the saved JSON by LoadObject; the rest are set by the
    /// page.
    /// </summary>
    public string gstin;
    public string ret_period;
    public string chksum;
    public string lastGSTNSummeryDate;
    public string GSTFileStatus;
    public string GSTFileStatusText;
    public bool GSTNSummeryAvailable;
    /// <summary>
    /// Sections in the order they were added; LoadSecSum only fills sections already in this array
    /// and never adds one.
    /// </summary>
    public sec_sum1[] sec_sum;
    /// <summary>
    /// Starts at 1 and is serialized with the object; LoadSecSum over tables sets it to 2 once any
    /// section has counterparty rows.
    /// </summary>
    public int loadType = 1;
    public gstSummery()
    {
        // Starts empty so AddSecSum can grow it one slot at a time and serialization emits [] when
        // no section is added.
        this.sec_sum = new sec_sum1[0];
    }
    public void AddSecSum(string sec_nm, string sec_label)
    {
        // Grows the array by one, e.g. length 3 to 4, and puts the new section in the last slot.
        System.Array.Resize(ref this.sec_sum, this.sec_sum.Length + 1);
        this.sec_sum[this.sec_sum.Length - 1] = new sec_sum1();
        sec_sum1 ss = this.sec_sum[this.sec_sum.Length - 1];
        ss.sec_nm = sec_nm;
        ss.sec_label = sec_label;
    }
    /// <summary>
    /// Copies the header fields from a deserialized summary. It then merges that summary's sections
    /// into this one, with loadType deciding whether they go into the ttl_* or the db_* fields.
    /// </summary>
    public void LoadObject(gstSummery summaryObj, int loadType)
    {
        this.gstin=summaryObj.gstin;
        this.ret_period=summaryObj.ret_period;
        this.chksum=summaryObj.chksum;
        this.loadType = loadType;
        this.LoadSecSum(summaryObj.sec_sum);
    }

    /// <summary>
    /// Fills db_* totals from the first row of tblData whose sec_sum equals the section name, then
    /// builds counterparty rows from every matching row of tblDataB. Both views' RowFilter is reset
    /// for each section, so the filters never carry over.
    /// </summary>
    public void LoadSecSum(System.Data.DataTable tblData, System.Data.DataTable tblDataB)
    {
        System.Data.DataView dv=tblData.DefaultView;

        foreach (sec_sum1 ss in this.sec_sum)
        {
            dv.RowFilter = "sec_sum='" + ss.sec_nm + "'";
            // DOC_ISSUE rows reuse the generic columns: db_ttl_val holds documents issued,
            // db_ttl_cgst net issued and db_ttl_igst cancelled.
            if (dv.Count > 0 && ss.sec_nm=="DOC_ISSUE")
            {
                System.Data.DataRowView dr = dv[0];
                ss.db_ttl_rec= dr["db_ttl_rec"].ToString();
                ss.db_ttl_doc_issued= dr["db_ttl_val"].ToString();
                ss.db_net_doc_issued= dr["db_ttl_cgst"].ToString();
                ss.db_ttl_doc_cancelled= dr["db_ttl_igst"].ToString();

            }
            else if (dv.Count > 0)
            {
                System.Data.DataRowView dr = dv[0];
                ss.db_ttl_rec= dr["db_ttl_rec"].ToString();
                ss.db_ttl_val= dr["db_ttl_val"].ToString();
                ss.db_ttl_igst= dr["db_ttl_igst"].ToString();
                ss.db_ttl_cgst= dr["db_ttl_cgst"].ToString();
                ss.db_ttl_sgst= dr["db_ttl_sgst"].ToString();
                ss.db_ttl_cess= dr["db_ttl_cess"].ToString();
                ss.db_ttl_tax= dr["db_ttl_tax"].ToString();
            }
            System.Data.DataView dvB = tblDataB.DefaultView;
            dvB.RowFilter = "sec_sum='" + ss.sec_nm + "'";
            if (dvB.Count > 0)
            {
                cpty_sum1[] cpt = new cpty_sum1[0];
                // Sized to the number of filtered rows, so each row fills one slot by index i.
                Array.Resize<cpty_sum1>(ref cpt, dvB.Count);
                int i = 0;
                foreach (System.Data.DataRowView dr in dvB)
                {
                    cpt[i] = new cpty_sum1();
                    cpty_sum1 c = cpt[i];
                    c.ctin = dr["ctin"].ToString();
                    c.db_ttl_rec = dr["db_ttl_rec"].ToString();
                    c.db_ttl_val = dr["db_ttl_val"].ToString();
                    c.db_ttl_igst = dr["db_ttl_igst"].ToString();
                    c.db_ttl_cgst = dr["db_ttl_cgst"].ToString();
                    c.db_ttl_sgst = dr["db_ttl_sgst"].ToString();
                    c.db_ttl_cess = dr["db_ttl_cess"].ToString();
                    c.db_ttl_tax = dr["db_ttl_tax"].ToString();
                    ++i;
                }
                // Sets the instance loadType to 2 before merging the counterparty rows.
                loadType = 2;
                LoadCptySum(cpt, ref ss.cpty_sum);
            }
        }
    }
    public void LoadCptySum(System.Data.DataTable tblData)
    {
        System.Data.DataView dv = tblData.DefaultView;

        foreach (sec_sum1 ss in this.sec_sum)
        {
            // Filters on sec_nm and copies the first matching row's totals into db_* fields;
            // sections with no row keep their current values.
            dv.RowFilter = "sec_nm='" + ss.sec_nm + "'";
            if (dv.Count > 0)
            {
                System.Data.DataRowView dr = dv[0];
                ss.db_ttl_rec = dr["db_ttl_rec "].ToString();
                ss.db_ttl_val = dr["db_ttl_val "].ToString();
                ss.db_ttl_igst = dr["db_ttl_igst"].ToString();
                ss.db_ttl_cgst = dr["db_ttl_cgst"].ToString();
                ss.db_ttl_sgst = dr["db_ttl_sgst"].ToString();
                ss.db_ttl_cess = dr["db_ttl_cess"].ToString();
                ss.db_ttl_tax = dr["db_ttl_tax "].ToString();
            }
            
        }
    }
    /// <summary>
    /// Merges incoming sections into this.sec_sum by name. Names starting with B2BA_, B2B_, CDNR_
    /// or CDNRA_ map to their base section and are flagged as amend pieces. These pieces copy no
    /// totals but still merge counterparty rows and sub-sections.
    /// </summary>
    public void LoadSecSum(sec_sum1[] s)
    {
        foreach (sec_sum1 sec in s)
        {
            bool isAmend = false;
            bool bMatched = false;
            sec_sum1 sec1 = new sec_sum1();
            // Check for amendt and Table Repeat Load
            string bModSec = sec.sec_nm;
            if (bModSec.StartsWith("B2BA_"))
            { isAmend = true; bModSec = "B2BA"; }
            // CDNRA_ names do not start with CDNR_, because the fifth character differs, so each
            // prefix check maps to only one base name.
            if (bModSec.StartsWith("B2B_"))
            { isAmend = true; bModSec = "B2B"; }
            if (bModSec.StartsWith("CDNR_"))
            { isAmend = true; bModSec = "CDNR"; }
            if (bModSec.StartsWith("CDNRA_"))
            { isAmend = true; bModSec = "CDNRA"; }

            // Matching ignores case and also accepts the incoming name with a trailing T, e.g.
            // local "B2CS" matches "b2cs" or "B2CST". The loop does not break, so the last match
            // wins, and an incoming section with no match is dropped.
            foreach (sec_sum1 sec2 in this.sec_sum)
            {
                if (sec2.sec_nm.ToUpper().Equals(bModSec.ToUpper()) || (sec2.sec_nm + "T").ToUpper().Equals(bModSec.ToUpper()))
                {
                    bMatched = true;
                    sec1 = sec2;
                }
            }

            if (bMatched == true)
            {
                if (loadType == 1 && isAmend == false)
                {
                    sec1.ttl_rec = sec.ttl_rec;
                    sec1.ttl_igst = vl(sec.ttl_igst);
                    sec1.ttl_cgst = vl(sec.ttl_cgst);
                    sec1.ttl_sgst = vl(sec.ttl_sgst);
                    sec1.ttl_cess = vl(sec.ttl_cess);
                    sec1.ttl_tax = vl(sec.ttl_tax);
                    // Each of these three setters also adds its value into sec1.ttl_val, e.g. 10
                    // then 5 gives 15. The ttl_val assignment just after replaces that sum with
                    // the incoming ttl_val.
                    sec1.ttl_expt_amt = vl(sec.ttl_expt_amt);
                    sec1.ttl_ngsup_amt = vl(sec.ttl_ngsup_amt);
                    sec1.ttl_nilsup_amt = vl(sec.ttl_nilsup_amt);
                    sec1.ttl_val = vl(sec.ttl_val);
                    sec1.net_doc_issued = vl(sec.net_doc_issued);
                    sec1.ttl_doc_cancelled = vl(sec.ttl_doc_cancelled);
                    sec1.ttl_doc_issued = vl(sec.ttl_doc_issued);
                }
                else if (isAmend == false)
                {
                    // Used when loadType is not 1, so the same incoming data fills the db_* side;
                    // ttl_rec and db_ttl_rec are copied without number formatting.
                    sec1.db_ttl_rec = sec.db_ttl_rec;
                    sec1.db_ttl_val = vl(sec.db_ttl_val);
                    sec1.db_ttl_igst = vl(sec.db_ttl_igst);
                    sec1.db_ttl_cgst = vl(sec.db_ttl_cgst);
                    sec1.db_ttl_sgst = vl(sec.db_ttl_sgst);
                    sec1.db_ttl_cess = vl(sec.db_ttl_cess);
                    sec1.db_ttl_tax = vl(sec.db_ttl_tax);
                }
                // For B2CL under loadType 1, a single counterparty row is built from the section's
                // own totals and replaces any rows already there.
                if (sec1.sec_nm == "B2CL" && loadType == 1)
                {
                    System.Array.Resize(ref sec1.cpty_sum, 1);
                    sec1.cpty_sum[0] = new cpty_sum1();
                    sec1.cpty_sum[0].ttl_rec = sec.ttl_rec;
                    sec1.cpty_sum[0].ttl_val = vl(sec.ttl_val);
                    sec1.cpty_sum[0].ttl_igst = vl(sec.ttl_igst);
                    sec1.cpty_sum[0].ttl_cgst = vl(sec.ttl_cgst);
                    sec1.cpty_sum[0].ttl_sgst = vl(sec.ttl_sgst);
                    sec1.cpty_sum[0].ttl_cess = vl(sec.ttl_cess);
                    sec1.cpty_sum[0].ttl_tax = vl(sec.ttl_tax);
                }
                else
                    LoadCptySum(sec.cpty_sum, ref sec1.cpty_sum);
                if (sec.sub_sections != null)
                {
                    // Sub-sections are merged against this same top-level list with the current
                    // loadType, so they can add to a top-level section.
                    if (sec.sub_sections.Length > 0)
                        LoadSecSum(sec.sub_sections);
                }
            }                
        }
    }

    /// <summary>
    /// Formats a numeric string with two decimals, e.g. "1234.5" gives "1234.50"; a null string
    /// gives "0.00", and text that is not a number throws FormatException.
    /// </summary>
    private string vl(string dt)
    {
        string st = "";
        st = Convert.ToDouble(dt).ToString("##0.00");
        return st;
    }
    /// <summary>
    /// One return section: the ttl_* fields hold portal totals, the db_* fields hold database
    /// totals, and cpty_sum holds per-counterparty rows.
    /// </summary>
    public class sec_sum1
    {
        public string chksum;
        private string _ttl_nilsup_amt;
        private string _ttl_expt_amt;
        private string _ttl_ngsup_amt;

        public string ttl_rec;
        public string ttl_val;
        public string ttl_igst;
        public string ttl_cgst;
        public string ttl_sgst;
        public string ttl_cess;
        public string ttl_tax;
        public string ttl_doc_issued;
        public string net_doc_issued;
        public string ttl_doc_cancelled;
        public sec_sum1[] sub_sections;


        public string sec_nm = "";
        public string sec_label = "";
        public string db_ttl_rec;
        public string db_ttl_val;
        public string db_ttl_igst;
        public string db_ttl_cgst;
        public string db_ttl_sgst;
        public string db_ttl_cess;
        public string db_ttl_tax;
        public string db_ttl_doc_issued;
        public string db_net_doc_issued;
        public string db_ttl_doc_cancelled;

        public string db_ttl_expt_amt;
        public string db_ttl_ngsup_amt;
        public string db_ttl_nilsup_amt;
        public cpty_sum1[] cpty_sum;

        /// <summary>
        /// Act Tax same as ttl_tax
        /// </summary>
        public string act_tax { get { return ttl_tax; } set { ttl_tax = value; } }
        /// <summary>
        /// Act IGST same as ttl_igst
        /// </summary>
        public string act_igst { get { return ttl_igst; } set { ttl_igst = value; } }
        /// <summary>
        /// Act SGST same as ttl_sgst
        /// </summary>
        public string act_sgst { get { return ttl_sgst; } set { ttl_sgst = value; } }
        /// <summary>
        /// Act CGST same as ttl_cgst
        /// </summary>
        public string act_cgst { get { return ttl_cgst; } set { ttl_cgst = value; } }
        /// <summary>
        /// Act ttl_val as same as ttl_val
        /// </summary>
        public string act_val { get { return ttl_val; } set { ttl_val = value; } }
        /// <summary>
        /// Act CESS  same as ttl_cess 
        /// </summary>
        public string act_cess { get { return ttl_cess; } set { ttl_cess = value; } }

        /// <summary>
        /// Adds value to ttl_val as numbers, and text that does not parse counts as 0. The result
        /// is not formatted, e.g. "10" plus "2.5" stores "12.5".
        /// </summary>
        void addttl_val(string value)
        {
            double vl1 = 0;
            double.TryParse(ttl_val, out vl1);

            double vl2 = 0;
            double.TryParse(value, out vl2);

            vl1 = vl1 + vl2;
            ttl_val = vl1.ToString();
        }

        /// <summary>
        /// Setting this property also adds its value into ttl_val through addttl_val, so assignment
        /// order affects ttl_val.
        /// </summary>
        public string ttl_nilsup_amt
        {
            get
            {
                return _ttl_nilsup_amt;
            }
            set
            {
                _ttl_nilsup_amt = value;
                addttl_val(value);
            }
        }

        public string ttl_expt_amt
        {
            get
            {
                return _ttl_expt_amt;
            }
            set
            {
                _ttl_expt_amt = value;
                addttl_val(value);
            }
        }

        public string ttl_ngsup_amt
        {
            get
            {
                return _ttl_ngsup_amt;
            }
            set
            {
                _ttl_ngsup_amt = value;
                addttl_val(value);
            }
        }
        public sec_sum1()
        {
            // Starts empty so the JSON gets [] and the loops over cpty_sum need no null check.
            this.cpty_sum = new cpty_sum1[0];

        }

        
    }
    /// <summary>
    /// One counterparty row in a section: ctin identifies the counterparty, with portal totals in
    /// ttl_* and database totals in db_* filled from table 1.
    /// </summary>
    public class cpty_sum1
    {
        public string ctin = "";
        public string chksum;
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
}
