/*
 * Gathers invoice numbers from the retained rows whose source is "s" and from every new row,
 * fetches note data for them by calling GetAdvRcvData, and passes it to CreateDCNote_Xml.
 */
using System;
using System.Web;
using System.Data;
using System.Xml.Serialization;

public partial class TallyExport
{
   public string CreateDCNote_XmlReturn(string Dirspath, string CodeNo,string[] clientdtl, DataTable RetainOneInvoice, DataTable NEwInvoice, int year, int periodid, string supp_type)
    {

        // Each number is added with a comma in front, so the list starts with a comma, for example
        // ",101,205".
        string AllinvList = "";
        foreach (DataRow SavedRow in RetainOneInvoice.Rows)
        {
            // The source check ignores case, and retained rows from any other source are left out.
            if (SavedRow["src"].ToString().ToLower()=="s")
                AllinvList = AllinvList + "," + SavedRow["inum"].ToString();

        }

        foreach (DataRow New_Rowp in NEwInvoice.Rows)
        {
            AllinvList = AllinvList + "," + New_Rowp["inum"].ToString();

        }
        DataSet dsinv = new DataSet();
        dsinv = GetAdvRcvData("get_dcnotedata_ret", CodeNo, year, periodid, supp_type, "N", "","",AllinvList);
        return CreateDCNote_Xml(Dirspath, CodeNo, clientdtl, dsinv, year, periodid, 0);
    }
}
