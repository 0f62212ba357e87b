/*
 * Loads GST return data for a code number, period and year, and builds a four-row challan table of
 * tax payable against tax paid. GetGstr4Data_Rpt returns the raw result tables of one stored
 * procedure, and SetDsTableNameRel must then be run on that DataSet, because its relations look
 * tables up by the names it assigns. dtChallanData works on its own: it reads the code, year and
 * period stored by the constructor, runs a second procedure, sums and subtracts the amounts per
 * tax head in a dictionary, and copies the results into the table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml.XPath;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using EvraNia.CommFunctions;
public class GSTR4_RPT
{
    /// <summary>
    /// Code number, year and period set by the constructor; only dtChallanData reads them, while
    /// GetGstr4Data_Rpt uses its own arguments.
    /// </summary>
    private String _codeno;
    private int _year;
    private String _period;
    public GSTR4_RPT(string codeno, int AssYear, string period)
    {
        _codeno = codeno;
        _year = AssYear;
        _period = period;
    }



    #region "Get GSTR4 data from database"
    /// <summary>
    /// Opens the GST database for the given year and runs the procedure with code number and period
    /// bound as strings; the tables it returns have no names until SetDsTableNameRel gives them
    /// names.
    /// </summary>
    public DataSet GetGstr4Data_Rpt(string codeno, int AssYear, string period)
    {
        
        EvraNia.Function.Function _OF = new EvraNia.Function.Function();

        Database dbObj = _OF.GetDatabaseConnection(sSoftwares.SOFT_GST, AssYear);
        DbCommand CommObj = dbObj.GetStoredProcCommand("usp_gst_GetGSTR4Data_ForCmpRpt");
        dbObj.AddInParameter(CommObj, "@codeno", DbType.String, codeno);
        dbObj.AddInParameter(CommObj, "@period", DbType.String, period);
        dataConnSQLGST obj = new dataConnSQLGST();
        DataSet ds = new DataSet();
            ds = obj.FillDataset(dbObj, 16, AssYear, CommObj);
            return ds;
    }
    public DataSet SetDsTableNameRel(DataSet data)
    {
        // Names are given by position, so the Nth result table takes the Nth name. Tables beyond
        // the list keep their default names. The relations below need all twenty names, because a
        // missing table gives null and reading its Columns throws.
        string strcolHead = "PINFO~TblB2B~TblB2BItem~TblImp_s~TblImp_sItem~Tblcdn~TblcdnItem~TblAT~TblATPD~TblB2BUR~TblB2BURItem~Tblcdnur~TblcdnurItem~TblCrdtRec~tblOutwardSupliedTax~tblOutwardSupliedTaxA~Tblb2ba~Tblb2baItem~Tblcdna~TblcdnaItem";
        string[] headSplit = strcolHead.Split('~');
        int ix;
        for (ix = 0; ix < data.Tables.Count && ix < headSplit.Length; ix++)
            data.Tables[ix].TableName = headSplit[ix];
        DataRelation rel;
        // Each header table is linked to its item table on invId for invoices or noteid for notes.
        // Adding a relation this way also adds a unique constraint on the parent column and a
        // foreign key on the child, so a duplicate header id or an item with no header makes Add
        // throw.
        rel = new DataRelation("RelB2B", data.Tables["TblB2B"].Columns["invId"], data.Tables["TblB2BItem"].Columns["invId"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relb2ba", data.Tables["Tblb2ba"].Columns["invId"], data.Tables["Tblb2baItem"].Columns["invId"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relimp_s", data.Tables["Tblimp_s"].Columns["invId"], data.Tables["Tblimp_sItem"].Columns["invId"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relcdn", data.Tables["Tblcdn"].Columns["noteid"], data.Tables["TblcdnItem"].Columns["noteid"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relcdna", data.Tables["Tblcdna"].Columns["noteid"], data.Tables["TblcdnaItem"].Columns["noteid"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relb2bur", data.Tables["Tblb2bur"].Columns["invId"], data.Tables["Tblb2burItem"].Columns["invId"]);
        data.Relations.Add(rel);
        rel = new DataRelation("Relcdnur", data.Tables["Tblcdnur"].Columns["noteid"], data.Tables["TblcdnurItem"].Columns["noteid"]);
        data.Relations.Add(rel);
        return data;
    }

    public DataTable dtChallanData()
    {
        DataSet _dsData = new DataSet("result");
        // mode always ends as 1 before it is sent as @mode.
        int mode = 0;
        {
            mode = 1;
        }
        var conString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
        // The using block closes the connection even if the fill throws.
        using (SqlConnection conGST = new SqlConnection(conString))
        {
            conGST.Open();

            SqlCommand cmd = new SqlCommand("usp_gst_AccountSummary4", conGST);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@period", _period));
            cmd.Parameters.Add(new SqlParameter("@year", _year));
            cmd.Parameters.Add(new SqlParameter("@mode", mode));

            new dataConnSQLGST().Fill(cmd, _dsData);
            conGST.Close();
        }
        // The code expects the summary in table 0, the tagged credit rows in table 1 and the paid
        // tax in table 2. If fewer tables come back, these lines throw.
        DataTable DT_AcSummary2 = _dsData.Tables[0];
        DataTable DT_TloI = _dsData.Tables[1];
        DataTable DT_TloOS = _dsData.Tables[2];
        DataTable DT_Cashstatement_bal = null;
        string cls_bal = string.Empty;

        // The last table is read for a closing balance. Any failure there is swallowed, and
        // cls_bal stays empty.
        try
        {
            DT_Cashstatement_bal = _dsData.Tables[_dsData.Tables.Count - 1];
            if (DT_Cashstatement_bal != null && DT_Cashstatement_bal.Rows.Count > 0)
            {
                cls_bal = DT_Cashstatement_bal.Rows[0][0].ToString();
            }
        }
        catch { }

        DataView dvTAS = DT_AcSummary2.DefaultView;
        DataView dvTLoI = DT_TloI.DefaultView;

        // Keys are a prefix plus a tax head, such as os_cgst. Add throws on a duplicate, so each
        // key is added once, and later changes go through the indexer.
        Dictionary<string, decimal> calValues = new Dictionary<string, decimal>();
        calValues = new Dictionary<string, decimal>();
        // Outward values come from the first summary row, and DBNull becomes 0. The summary has no
        // IGST or cess here, so both are fixed at 0. A summary with no rows makes dvTAS[0] throw.
        calValues.Add("os_val", (dvTAS[0]["turn"] != DBNull.Value) ? Convert.ToDecimal(dvTAS[0]["turn"]) : 0);
        calValues.Add("os_igst", 0);
        calValues.Add("os_cgst", (dvTAS[0]["cgstamount"] != DBNull.Value) ? Convert.ToDecimal(dvTAS[0]["cgstamount"]) : 0);
        calValues.Add("os_sgst", (dvTAS[0]["sgstamount"] != DBNull.Value) ? Convert.ToDecimal(dvTAS[0]["sgstamount"]) : 0);
        calValues.Add("os_cess", 0);


        // RowFilter narrows the view, so dvTLoI[0] is the first row tagged 'cr'. If no row has
        // that tag, the index throws.
        dvTLoI.RowFilter = "tag = 'cr'";
        calValues.Add("tloi_val", (dvTLoI[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["txval"]) : 0);
        calValues.Add("tloi_igst", (dvTLoI[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["iamt"]) : 0);
        calValues.Add("tloi_cgst", (dvTLoI[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["camt"]) : 0);
        calValues.Add("tloi_sgst", (dvTLoI[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["samt"]) : 0);
        calValues.Add("tloi_cess", (dvTLoI[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["csamt"]) : 0);

        // Changing the filter re-targets the same view, so index 0 now means the first row tagged
        // 'tloi'.
        dvTLoI.RowFilter = "tag = 'tloi'";
        calValues.Add("tii_val", (dvTLoI[0]["txval"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["txval"]) : 0);
        calValues.Add("tii_igst", (dvTLoI[0]["iamt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["iamt"]) : 0);
        calValues.Add("tii_cgst", (dvTLoI[0]["camt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["camt"]) : 0);
        calValues.Add("tii_sgst", (dvTLoI[0]["samt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["samt"]) : 0);
        calValues.Add("tii_cess", (dvTLoI[0]["csamt"] != DBNull.Value) ? Convert.ToDecimal(dvTLoI[0]["csamt"]) : 0);

        // Totals add outward tax to the 'tloi' amounts. For example, os_cgst 500 plus tii_cgst 120
        // gives ttl_cgst 620.
        calValues.Add("ttl_val", calValues["os_val"] + calValues["tii_val"]);
        calValues.Add("ttl_igst", calValues["os_igst"] + calValues["tii_igst"]);
        calValues.Add("ttl_cgst", calValues["os_cgst"] + calValues["tii_cgst"]);
        calValues.Add("ttl_sgst", calValues["os_sgst"] + calValues["tii_sgst"]);
        calValues.Add("ttl_cess", calValues["os_cess"] + calValues["tii_cess"]);
        calValues.Add("bf_val", 0);
        calValues.Add("bf_igst", 0);
        calValues.Add("bf_cgst", 0);
        calValues.Add("bf_sgst", 0);
        calValues.Add("bf_cess", 0);

        calValues.Add("toc_val", calValues["tii_val"] + calValues["bf_val"]);
        calValues.Add("toc_igst", calValues["tii_igst"] + calValues["bf_igst"]);
        calValues.Add("toc_cgst", calValues["tii_cgst"] + calValues["bf_sgst"]);
        calValues.Add("toc_sgst", calValues["tii_sgst"] + calValues["bf_sgst"]);
        calValues.Add("toc_cess", calValues["tii_cess"] + calValues["bf_cess"]);
        // Net payable is the total minus the 'cr' credits. Continuing the example, ttl_cgst 620
        // minus tloi_cgst 200 gives nt_cgst 420, which is the figure shown as TaxAmountPayable.
        calValues.Add("nt_val", calValues["ttl_val"] - calValues["tloi_val"]);
        calValues.Add("nt_igst", calValues["ttl_igst"] - calValues["tloi_igst"]);
        calValues.Add("nt_cgst", calValues["ttl_cgst"] - calValues["tloi_cgst"]);
        calValues.Add("nt_sgst", calValues["ttl_sgst"] - calValues["tloi_sgst"]);
        calValues.Add("nt_cess", calValues["ttl_cess"] - calValues["tloi_cess"]);

        // Paid amounts stay 0 unless the third table has a row.
        calValues.Add("tax_val", 0);
        calValues.Add("tax_igst", 0);
        calValues.Add("tax_cgst", 0);
        calValues.Add("tax_sgst", 0);
        calValues.Add("tax_cess", 0);

        if (DT_TloOS.Rows.Count > 0)
        {
            DataRow DR_ILO = DT_TloOS.Rows[0];

            Decimal result = 0;

            // Prefixing "" turns DBNull into an empty string, so TryParse fails and sets result to
            // 0. A null or non-numeric cell therefore reads as 0 instead of throwing.
            Decimal.TryParse("" + DR_ILO["tax"], out result);
            calValues["tax_val"] = result;

            Decimal.TryParse("" + DR_ILO["igsttax"], out result);
            calValues["tax_igst"] = result;

            Decimal.TryParse("" + DR_ILO["cgsttax"], out result);
            calValues["tax_cgst"] = result;

            Decimal.TryParse("" + DR_ILO["sgsttax"], out result);
            calValues["tax_sgst"] = result;

            Decimal.TryParse("" + DR_ILO["cesstax"], out result);
            calValues["tax_cess"] = result;
        }

        // The columns are untyped, and the amounts go in as decimal strings. The table has four
        // rows in a-d order, each pairing the net payable with the paid amount for one tax head.
        DataTable DTC = new DataTable();
        DTC.Columns.Add(new DataColumn("Particular"));
        DTC.Columns.Add(new DataColumn("TaxAmountPayable"));
        DTC.Columns.Add(new DataColumn("PayTaxAmount"));
        DataRow DR1 = DTC.NewRow();
        DR1["Particular"] = "(a) Integrated tax";
        DR1["TaxAmountPayable"] = calValues["nt_igst"].ToString();
        DR1["PayTaxAmount"] = calValues["tax_igst"].ToString();
        DTC.Rows.Add(DR1);
        DR1 = DTC.NewRow();
        DR1["Particular"] = "(b) Central Tax";
        DR1["TaxAmountPayable"] = calValues["nt_cgst"].ToString();
        DR1["PayTaxAmount"] = calValues["tax_cgst"].ToString();
        DTC.Rows.Add(DR1);
        DR1 = DTC.NewRow();
        DR1["Particular"] = "(c) State/UT Tax";
        DR1["TaxAmountPayable"] = calValues["nt_sgst"].ToString();
        DR1["PayTaxAmount"] = calValues["tax_sgst"].ToString();
        DTC.Rows.Add(DR1);
        DR1 = DTC.NewRow();
        DR1["Particular"] = "(d) Cess";
        DR1["TaxAmountPayable"] = calValues["nt_cess"].ToString();
        DR1["PayTaxAmount"] = calValues["tax_cess"].ToString();
        DTC.Rows.Add(DR1);
        // Callers find the table by the name tblChallan.
        DTC.TableName = "tblChallan";
        return DTC;
    }  
    #endregion
}
