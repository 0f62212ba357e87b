/*
 * Runs GST stored procedures against a database picked per year and returns their results as
 * DataSets, and also holds one static path value. Both query methods follow the same steps: get a
 * connection string from DB.ID and the year, build a stored-procedure command, then let
 * dataConnSQLGST fill a new DataSet. Any exception is rethrown, so callers see the failure rather
 * than an empty set. makexml only passes its arguments on to makexml_new.
 */
using System;
using GSTRJson;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Web;
using EvraNia.Function;
using GSTExtLib;


public partial class TallyExport
{
    /// <summary>
    /// Calls usp_gst_Report_others with the fixed query type GetData_CorrectOnBooks and type
    /// "invoice", so only CodeNo and Year vary between calls.
    /// </summary>
    public DataSet GetDataforCorrectOnBooks(string CodeNo, int Year)
    {
        DataSet ds = new DataSet();
        try
        {
            string dbString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Year);
            using (var con = new System.Data.SqlClient.SqlConnection(dbString))
            {
                var cmd1 = new System.Data.SqlClient.SqlCommand("usp_gst_Report_others", con);
                cmd1.CommandType = CommandType.StoredProcedure;
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@qrytype", "GetData_CorrectOnBooks"));
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@codeNo", CodeNo));
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@type", "invoice"));
                // The timeout is in seconds, so Int32.MaxValue leaves long-running report queries
                // effectively unlimited.
                cmd1.CommandTimeout = Int32.MaxValue;
                var _data1 = new dataConnSQLGST();
                _data1.Fill(cmd1, ds);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return ds;
    }

    public DataSet GetAdvRcvData(string queryTyp, string CodeNo, int Year, int Period, string supply_type, string Amendment, string fromdate, string todate, string inums)
    {
        DataSet ds = new DataSet();
        try
        {
            string dbString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, Year);
            using (var con = new System.Data.SqlClient.SqlConnection(dbString))
            {
                var cmd1 = new System.Data.SqlClient.SqlCommand("usp_gst_tallyExportSalesPurchase", con);
                cmd1.CommandType = CommandType.StoredProcedure;
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@action", queryTyp));
                if (Amendment == "Y")
                    cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Amendment", 1));
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@codeNo", CodeNo));
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@period", Period));
                cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@supply_type", supply_type));
                if (fromdate != "" && todate != "")
                {
                    // Convert.ToDateTime parses with the current culture and then reformats to ISO
                    // yyyy-MM-dd, so the procedure always gets one date format whatever the input
                    // style.
                    fromdate = Convert.ToDateTime(fromdate).ToString("yyyy-MM-dd");
                    todate = Convert.ToDateTime(todate).ToString("yyyy-MM-dd");
                    cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@fromdt", fromdate));
                    cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@todt", todate));
                }
                else if (inums != "")
                    cmd1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@inums", inums));

                cmd1.CommandTimeout = Int32.MaxValue;
                var _data1 = new dataConnSQLGST();
                _data1.Fill(cmd1, ds);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return ds;
    }

    public string makexml(string Dirspath, string CodeNo, string compname, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid)
    {
        // Passes all seven arguments unchanged, so any behaviour comes from makexml_new.
        return makexml_new(Dirspath, CodeNo, compname, RetainOneInvoice, NEwInvoice, year, periodid);
    } 
}

/// <summary>
/// Holds one path for the whole process; every caller reads and writes the same value, which is
/// null until first set.
/// </summary>
public static class setpushpath
{
    private static string pushfilepath;

    public static string pushfpath
    {
        get { return pushfilepath; }
        set { pushfilepath = value; }
    }
}
