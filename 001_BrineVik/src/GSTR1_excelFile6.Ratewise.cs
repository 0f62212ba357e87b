using System.Data;

public partial class BrineVik_GSTR1_excelFile6
{
    /// <summary>
    /// The ratewise sheet of the GSTR-2A vs GSTR-2B partywise report (Format 2): the same rows as
    /// print_GSTR_2A2B_Recon_partywise_Format2Detail with the 2B and 2A rate columns, as
    /// print_GSTR_2A2B_Recon_partywise_Format22DetailRatewise writes them into sheet sheetno.
    /// mpath, the file the caller saves the book to between sections, is not needed here.
    /// </summary>
    private void print_GSTR_2A2B_Recon_partywise_Format2Detailratewise(ref NativeExcel.IWorkbook book, string stype, ref int sheetno, string mpath, string nature, DataSet ds)
    {
        print_GSTR_2A2B_Recon_partywise_Format22DetailRatewise(ref book, stype, ref sheetno, nature, ds);
    }
}
