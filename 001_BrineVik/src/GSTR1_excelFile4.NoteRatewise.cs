using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4
{
    /// <summary>
    /// Writes the credit/debit notes of the party-wise GSTR-4A reconciliation rate-wise, in the
    /// layout of the invoice sheet (print_GSTR_4A_Recon_partywise_Format22Detailratewise: the same
    /// records, portal and difference bands over the note rows of ds), its headings naming notes.
    /// sheetno is moved on to the last sheet written, as for the invoices.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22Detail_Noteratewise(ref IWorkbook book, string stype, ref int sheetno, string nature, System.Data.DataSet ds)
    {
        int firstSheet = sheetno;
        print_GSTR_4A_Recon_partywise_Format22Detailratewise(ref book, stype, ref sheetno, nature, ds);
        // Heading rows 1 to 5, columns A to AU, of the note sheet and of its continuation sheets.
        for (int sheet = firstSheet; sheet <= sheetno; sheet++)
            for (int row = 1; row <= 5; row++)
                for (int col = 1; col <= 47; col++)
                {
                    string head = System.Convert.ToString(book.Worksheets[sheet].Cells[row, col].Value);
                    if (head != null && head.StartsWith("Invoice "))
                        book.Worksheets[sheet].Cells[row, col].Value = "Note " + head.Substring("Invoice ".Length);
                }
    }
}
