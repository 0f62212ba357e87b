/*
 * Calls the invoice and the note summary generators for one code, year, period and branch. It then
 * reads the summary rows from the usp_gst_createB2CSJsonSummary procedure in that year's GST
 * database and returns them.
 */
using System;
using System.Data;
using EvraNia.CommFunctions;
namespace GSTRJson
{
    public class B2CSASummary
    {
        string codeNo;
        int year;
        int period;
        int branchId;
        public B2CSASummary(string CodeNo,int Year,int Period,int BranchId)
        {
            codeNo = CodeNo;
            year = Year;
            period = Period;
            branchId = BranchId;
        }
        public DataTable Generate()
        {
            var _b2cSummary = new InvoiceB2CSASummary(codeNo, year, period, branchId);
            DataTable OutputTb = _b2cSummary.Generate();
            // A failure in the note summary is passed on to the caller.
            var _b2cNSummary = new NoteB2CSASummary(codeNo, year, period, branchId);
            _b2cNSummary.Generate();
            DataTable balTb = new DataTable();
            var function = new EvraNia.Function.Function();
            string connString = function.GetDatabaseString(sSoftwares.SOFT_GST, year);
            // With no connection string for the year, the method returns null, but only after both
            // generators have already run.
            if (string.IsNullOrEmpty(connString))
                return null;
            else
            {
                EvraNia.CommFunctions.dataConnSQL sql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST,year);
                DataSet ds = sql.FillDataset("usp_gst_createB2CSJsonSummary", "@codeno~@finyear~@period~@branchid", codeNo, year, period, branchId);
                // Copy gives the caller a table that is detached from the DataSet, and only the
                // first result set is returned.
                return ds.Tables[0].Copy();
        }
    }
}
}
