/*
 * Builds a per-period tax summary for a code number from the account-summary stored procedure,
 * whose first three result tables are treated as GSTR1 rows, GSTR2 rows and challan payments. The
 * form-3 path first asks GetSavedSummary for stored JSON and returns that alone if found.
 * Otherwise it reads tagged rows, derives net, total and balance figures per tax head, serializes
 * the dictionary and stores it through Update. The form-4 path arranges the same data differently
 * and neither reads nor writes the stored copy. Keys follow a prefix_head pattern, with heads val,
 * igst, cgst, sgst and cess.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using EvraNia.CommFunctions;
using GSTExtLib;



/// <summary>
/// Code number, financial year and period are fixed at construction and read by both Populate
/// methods. The static Update and GetSavedSummary take every value as an argument instead.
/// </summary>
public class AccountSummary
{
    private string _codeNo;
    private int _finyear;
    private int _period;

    /// <summary>
    /// Reassigned with the stored financial year on each Populate call; the static methods create
    /// their own connection objects.
    /// </summary>
    dataConnSQL dcn;

    public AccountSummary(string CodeNo, int FinYear, int Period)
    {
        _codeNo = CodeNo;
        _finyear = FinYear;
        _period = Period;
    }

    /// <summary>
    /// On a cache hit only summary is assigned: the three tables and constraintSuccess stay null,
    /// so callers must not assume the tables are filled. The cache key is code number, year,
    /// period, the current ClientMaster branch and FORM3.
    /// </summary>
    public void PopulateAccountSummary3(out DataTable GSTR1, out DataTable GSTR2, out DataTable CHALLAN, out Dictionary<string, decimal> summary, out string constraintSuccess)
    {
        GSTR1 = null;
        GSTR2 = null;
        CHALLAN = null;
        summary = null;
        constraintSuccess = null;

        string summaryJSON = GetSavedSummary(_codeNo, _finyear, _period, ClientMaster.BranchId, FormType.FORM3);
        if (summaryJSON != null)
        {
            summary = JsonConvert.DeserializeObject<Dictionary<string, decimal>>(summaryJSON);
            return;
        }

        DataSet DS = new DataSet("result");
        int MODE = 0;
        MODE = 1;

        #region "Function Parameters"
        dcn = new dataConnSQL(DB.ID, _finyear);
        DS = dcn.FillDataset("usp_gst_AccountSummary", "@codenoNew~@periodNew~@yearNew~@modeNew",
            new object[] { _codeNo, this, _period, _finyear, MODE });
        #endregion

        // Positional: the procedure must return at least three tables in this order, or the
        // indexing throws.
        GSTR1 = DS.Tables[0];
        GSTR2 = DS.Tables[1];
        CHALLAN = DS.Tables[2];
        DataTable dt = null;
        constraintSuccess = string.Empty;
        try
        {
            // Takes the first cell of whichever table is last in the set. Any exception here is
            // swallowed, leaving constraintSuccess as an empty string rather than null.
            dt = DS.Tables[DS.Tables.Count - 1];
            if (dt != null && dt.Rows.Count > 0)
                constraintSuccess = dt.Rows[0][0].ToString();
        }
        catch { }

        // These are the tables' shared default views, so the filters set below stay on them after
        // return: GSTR1's ends as 'taxl_os' and GSTR2's as 'tiitc'.
        DataView dv1 = GSTR1.DefaultView;
        DataView dv2 = GSTR2.DefaultView;

        summary = new Dictionary<string, decimal>();

        // Each tag must match at least one row or dv1[0] throws. Only the first matching row is
        // read, and DBNull amounts become 0.
        dv1.RowFilter = "tag = 'os_gst'";
        summary.Add("os_val", (dv1[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["txval"]) : 0);
        dv1.RowFilter = "tag = 'taxl_os'";
        summary.Add("os_igst", (dv1[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["iamt"]) : 0);
        summary.Add("os_cgst", (dv1[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["camt"]) : 0);
        summary.Add("os_sgst", (dv1[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["samt"]) : 0);
        summary.Add("os_cess", (dv1[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["csamt"]) : 0);

        dv2.RowFilter = "tag = 'tloi'";
        summary.Add("tloi_val", (dv2[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["txval"]) : 0);
        summary.Add("tloi_igst", (dv2[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["iamt"]) : 0);
        summary.Add("tloi_cgst", (dv2[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["camt"]) : 0);
        summary.Add("tloi_sgst", (dv2[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["samt"]) : 0);
        summary.Add("tloi_cess", (dv2[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["csamt"]) : 0);

        dv2.RowFilter = "tag = 'tiitc'";
        summary.Add("tii_val", (dv2[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["txval"]) : 0);
        summary.Add("tii_igst", (dv2[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["iamt"]) : 0);
        summary.Add("tii_cgst", (dv2[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["camt"]) : 0);
        summary.Add("tii_sgst", (dv2[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["samt"]) : 0);
        summary.Add("tii_cess", (dv2[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["csamt"]) : 0);

        // ut copies tii for every head. Because every bf entry is zero, each toc value also ends
        // equal to its tii value.
        summary.Add("ut_val", summary["tii_val"]);
        summary.Add("ut_igst", summary["tii_igst"]);
        summary.Add("ut_cgst", summary["tii_cgst"]);
        summary.Add("ut_sgst", summary["tii_sgst"]);
        summary.Add("ut_cess", summary["tii_cess"]);

        summary.Add("bf_val", 0m);
        summary.Add("bf_igst", 0m);
        summary.Add("bf_cgst", 0m);
        summary.Add("bf_sgst", 0m);
        summary.Add("bf_cess", 0m);

        summary.Add("toc_val", summary["tii_val"] + summary["bf_val"]);
        summary.Add("toc_igst", summary["tii_igst"] + summary["bf_igst"]);
        summary.Add("toc_cgst", summary["tii_cgst"] + summary["bf_sgst"]);
        summary.Add("toc_sgst", summary["tii_sgst"] + +summary["bf_sgst"]);
        summary.Add("toc_cess", summary["tii_cess"] + +summary["bf_cess"]);

        // Worked example for one head: os_igst 100 and tii_igst 30 give ut_igst 30 and nt_igst 70.
        // With tloi_igst 10, ttl_igst is 80.
        summary.Add("nt_val", summary["os_val"] - summary["ut_val"]);
        summary.Add("nt_igst", summary["os_igst"] - summary["ut_igst"]);
        summary.Add("nt_cgst", summary["os_cgst"] - summary["ut_cgst"]);
        summary.Add("nt_sgst", summary["os_sgst"] - summary["ut_sgst"]);
        summary.Add("nt_cess", summary["os_cess"] - summary["ut_cess"]);

        summary.Add("ttl_val", summary["nt_val"] + summary["tloi_val"]);
        summary.Add("ttl_igst", summary["nt_igst"] + summary["tloi_igst"]);
        summary.Add("ttl_cgst", summary["nt_cgst"] + summary["tloi_cgst"]);
        summary.Add("ttl_sgst", summary["nt_sgst"] + summary["tloi_sgst"]);
        summary.Add("ttl_cess", summary["nt_cess"] + summary["tloi_cess"]);

        // Tax entries stay zero unless a challan row exists; only the first challan row is used.
        summary.Add("tax_val", 0m);
        summary.Add("tax_igst", 0m);
        summary.Add("tax_cgst", 0m);
        summary.Add("tax_sgst", 0m);
        summary.Add("tax_cess", 0m);

        if (CHALLAN.Rows.Count > 0)
        {
            DataRow dr = CHALLAN.Rows[0];
            decimal value = 0;
            // Each cell is concatenated to a string and parsed in the current culture. DBNull
            // becomes an empty string, which fails to parse and leaves value 0, as does
            // non-numeric text.
            decimal.TryParse(dr["tax"] + "", out value);
            summary["tax_val"] = value;
            decimal.TryParse(dr["igsttax"] + "", out value);
            summary["tax_igst"] = value;
            decimal.TryParse(dr["cgsttax"] + "", out value);
            summary["tax_cgst"] = value;
            decimal.TryParse(dr["sgsttax"] + "", out value);
            summary["tax_sgst"] = value;
            decimal.TryParse(dr["cesstax"] + "", out value);
            summary["tax_cess"] = value;
        }

        // Continuing the example, a challan igsttax of 50 gives bal_igst 80 - 50 = 30; negative
        // balances are kept as they are.
        summary.Add("bal_val", summary["ttl_val"] - summary["tax_val"]);
        summary.Add("bal_igst", summary["ttl_igst"] - summary["tax_igst"]);
        summary.Add("bal_cgst", summary["ttl_cgst"] - summary["tax_cgst"]);
        summary.Add("bal_sgst", summary["ttl_sgst"] - summary["tax_sgst"]);
        summary.Add("bal_cess", summary["ttl_cess"] - summary["tax_cess"]);

        // The compact JSON is saved under FORM3, so the next call with the same key takes the
        // early return at the top instead of recomputing.
        var settings = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Include
        };
        string json = JsonConvert.SerializeObject(summary, settings);
        Update(_codeNo, _finyear, _period, ClientMaster.BranchId, FormType.FORM3, json);
    }

    /// <summary>
    /// Runs the same fetch as PopulateAccountSummary3 but skips the cache entirely, so every call
    /// queries the database and assigns the tables and constraintSuccess.
    /// </summary>
    public void PopulateAccountSummary4(out DataTable GSTR1, out DataTable GSTR2, out DataTable CHALLAN, out Dictionary<string, decimal> summary, out string constraintSuccess)
    {
        GSTR1 = null;
        GSTR2 = null;
        CHALLAN = null;
        summary = null;
        constraintSuccess = null;

        DataSet DS = new DataSet("result");
        int MODE = 0;
        MODE = 1;

        #region "Function Parameters"
        dcn = new dataConnSQL(DB.ID, _finyear);
        DS = dcn.FillDataset("usp_gst_AccountSummary", "@codenoNew~@periodNew~@yearNew~@modeNew",
            new object[] { _codeNo, this, _period, _finyear, MODE });
        #endregion

        GSTR1 = DS.Tables[0];
        GSTR2 = DS.Tables[1];
        CHALLAN = DS.Tables[2];
        DataTable dt = null;
        constraintSuccess = string.Empty;
        try
        {
            dt = DS.Tables[DS.Tables.Count - 1];
            if (dt != null && dt.Rows.Count > 0)
                constraintSuccess = dt.Rows[0][0].ToString();
        }
        catch { }

        DataView dv1 = GSTR1.DefaultView;
        DataView dv2 = GSTR2.DefaultView;

        summary = new Dictionary<string, decimal>();

        // Outstanding amounts come only from cgstamount and sgstamount in the first row of GSTR1's
        // unfiltered view. The val, igst and cess outstanding figures are fixed at 0.
        summary.Add("os_val", 0);
        summary.Add("os_igst", 0);
        summary.Add("os_cgst", (dv1[0]["cgstamount"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["cgstamount"]) : 0);
        summary.Add("os_sgst", (dv1[0]["sgstamount"] != DBNull.Value) ? Convert.ToDecimal(dv1[0]["sgstamount"]) : 0);
        summary.Add("os_cess", 0);

        // On this path tloi values come from GSTR2's 'cr' row and tii values from its 'tloi' row.
        // Each tag needs at least one row.
        dv2.RowFilter = "tag = 'cr'";
        summary.Add("tloi_val", (dv2[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["txval"]) : 0);
        summary.Add("tloi_igst", (dv2[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["iamt"]) : 0);
        summary.Add("tloi_cgst", (dv2[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["camt"]) : 0);
        summary.Add("tloi_sgst", (dv2[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["samt"]) : 0);
        summary.Add("tloi_cess", (dv2[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["csamt"]) : 0);

        dv2.RowFilter = "tag = 'tloi'";
        summary.Add("tii_val", (dv2[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["txval"]) : 0);
        summary.Add("tii_igst", (dv2[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["iamt"]) : 0);
        summary.Add("tii_cgst", (dv2[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["camt"]) : 0);
        summary.Add("tii_sgst", (dv2[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["samt"]) : 0);
        summary.Add("tii_cess", (dv2[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dv2[0]["csamt"]) : 0);

        // Worked example: os_cgst 40 and tii_cgst 25 give ttl_cgst 65. With tloi_cgst 15 from the
        // 'cr' row, nt_cgst is 50.
        summary.Add("ttl_val", summary["os_val"] + summary["tii_val"]);
        summary.Add("ttl_igst", summary["os_igst"] + summary["tii_igst"]);
        summary.Add("ttl_cgst", summary["os_cgst"] + summary["tii_cgst"]);
        summary.Add("ttl_sgst", summary["os_sgst"] + summary["tii_sgst"]);
        summary.Add("ttl_cess", summary["os_cess"] + summary["tii_cess"]);

        // bf is always zero here too, so every toc value equals its tii value.
        summary.Add("bf_val", 0m);
        summary.Add("bf_igst", 0m);
        summary.Add("bf_cgst", 0m);
        summary.Add("bf_sgst", 0m);
        summary.Add("bf_cess", 0m);

        summary.Add("toc_val", summary["tii_val"] + summary["bf_val"]);
        summary.Add("toc_igst", summary["tii_igst"] + summary["bf_igst"]);
        summary.Add("toc_cgst", summary["tii_cgst"] + summary["bf_sgst"]);
        summary.Add("toc_sgst", summary["tii_sgst"] + +summary["bf_sgst"]);
        summary.Add("toc_cess", summary["tii_cess"] + +summary["bf_cess"]);

        summary.Add("nt_val", summary["ttl_val"] - summary["tloi_val"]);
        summary.Add("nt_igst", summary["ttl_igst"] - summary["tloi_igst"]);
        summary.Add("nt_cgst", summary["ttl_cgst"] - summary["tloi_cgst"]);
        summary.Add("nt_sgst", summary["ttl_sgst"] - summary["tloi_sgst"]);
        summary.Add("nt_cess", summary["ttl_cess"] - summary["tloi_cess"]);

        summary.Add("tax_val", 0m);
        summary.Add("tax_igst", 0m);
        summary.Add("tax_cgst", 0m);
        summary.Add("tax_sgst", 0m);
        summary.Add("tax_cess", 0m);

        if (CHALLAN.Rows.Count > 0)
        {
            DataRow dr = CHALLAN.Rows[0];
            decimal value = 0;
            decimal.TryParse(dr["tax"] + "", out value);
            summary["tax_val"] = value;
            decimal.TryParse(dr["igsttax"] + "", out value);
            summary["tax_igst"] = value;
            decimal.TryParse(dr["cgsttax"] + "", out value);
            summary["tax_cgst"] = value;
            decimal.TryParse(dr["sgsttax"] + "", out value);
            summary["tax_sgst"] = value;
            decimal.TryParse(dr["cesstax"] + "", out value);
            summary["tax_cess"] = value;
        }

        // Balance subtracts tax from nt, whereas form 3 subtracts it from ttl. Continuing the
        // example, cgsttax 20 gives bal_cgst 30. No ut keys exist on this path.
        summary.Add("bal_val", summary["nt_val"] - summary["tax_val"]);
        summary.Add("bal_igst", summary["nt_igst"] - summary["tax_igst"]);
        summary.Add("bal_cgst", summary["nt_cgst"] - summary["tax_cgst"]);
        summary.Add("bal_sgst", summary["nt_sgst"] - summary["tax_sgst"]);
        summary.Add("bal_cess", summary["nt_cess"] - summary["tax_cess"]);
    }

    /// <summary>
    /// Stores the JSON with action 1, keyed by code, period, branch and form type sent as its
    /// integer value. The year only selects the database.
    /// </summary>
    public static void Update(string CodeNo, int Year, int Period, int BranchId, FormType FormType, string SummaryJSON)
    {
        dataConnSQL dcn = new dataConnSQL(DB.ID, Year);
        dcn.ExecNonQry("usp_gst_AccountSummaryCommon", "@Action~@CodeNo~@Period~@BranchId~@FormType~@SummaryJson",
            new object[] { 1, CodeNo, Period, BranchId, (int)FormType, SummaryJSON });
    }

    /// <summary>
    /// Reads back with action 2 and returns the trimmed SummaryJson of the first row. It returns
    /// null when there is no table or row, or when the value is null, DBNull or whitespace, so
    /// blank stored text counts as no cache.
    /// </summary>
    public static string GetSavedSummary(string CodeNo, int Year, int Period, int BranchId, FormType FormType)
    {
        DataSet DS = new DataSet();
        dataConnSQL dcn = new dataConnSQL(DB.ID, Year);
        DS = dcn.FillDataset("usp_gst_AccountSummaryCommon", "@Action~@CodeNo~@Period~@BranchId~@FormType",
            new object[] { 2, CodeNo, Period, BranchId, (int)FormType });
        if (DS != null && DS.Tables.Count > 0 && DS.Tables[0].Rows.Count > 0 && DS.Tables[0].Rows[0]["SummaryJson"] != null && DS.Tables[0].Rows[0]["SummaryJson"] != DBNull.Value && DS.Tables[0].Rows[0]["SummaryJson"].ToString().Trim() != "")
            return DS.Tables[0].Rows[0]["SummaryJson"].ToString().Trim();
        return null;
    }
}
