using System.Data;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile_2B
{
    /// <summary>
    /// The supplier-wise GSTR-2B reconciliation of the period for the "filter" query value, as the
    /// GSTR-2B reconciliation summary page reads it (usp_Gst_GSTR2B_Reconciliation_Summary_Partywise;
    /// table 0 the suppliers, named GSTR2B). The 2B procedure takes no all-invoices flag, so
    /// AllInvoiceGSTN does not change it. Null when the read fails, as the 2A page's version.
    /// </summary>
    private DataSet Reconciliation_SummaryPartyWise(string stype, int AllInvoiceGSTN, string nature)
    {
        DataSet ds = null;
        try
        {
            int iYear = int.Parse(QueryParams["year"]);
            int iMon = int.Parse(QueryParams["period"]);
            var objdataconn = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iYear);
            ds = objdataconn.FillDataset("usp_Gst_GSTR2B_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@nature~@filter",
                new object[] { "period", sCodeNo, iMon, stype, nature, QueryParams["filter"].ToString() });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR2B";
        }
        catch (System.Exception)
        {
            ds = null;
        }
        return ds;
    }

    /// <summary>
    /// The return filed status sheet of the suppliers of GSTR-2B: the supplier-wise sheet of the
    /// invoices (records, GSTR-2B, count, values, filed status and remark per supplier) under the
    /// title "GSTR-2B RETURN FILED STATUS", as the GSTR-4A page names its status sheet.
    /// </summary>
    private void print_GSTR_2B_Recon_ReturnStatus(ref IWorkbook book, int sheetno, string type)
    {
        print_GSTR_2B_Recon_partywise_Details(ref book, sheetno, type, "b2b");
        string title = System.Convert.ToString(book.Worksheets[sheetno].Cells["A2"].Value);
        book.Worksheets[sheetno].Cells["A2"].Value = title.Replace("GSTR-2B Reconciliation Summary", "GSTR-2B RETURN FILED STATUS");
    }
}
