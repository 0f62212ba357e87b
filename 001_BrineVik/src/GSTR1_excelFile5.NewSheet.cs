using NativeExcel;

public partial class BrineVik_GSTR1_excelFile5
{
    /// <summary>
    /// Opens the next sheet of a long invoice reconciliation report (called once the current sheet
    /// passes its row limit, with sheetno already moved on): the sheet is named as the note sheets
    /// are (stype and its index), the report's heading rows 1 to 5 and the column widths of the
    /// sheet before are repeated on it, and the first free row, 6, is returned.
    /// </summary>
    private int addNewSheet22(ref IWorkbook book, string stype, ref int sheetno, string nature, System.Data.DataSet ds)
    {
        // Columns A to AU (1 to 47): records, portal and difference blocks.
        int noofcols = 47;
        book.Worksheets.Add();
        book.Worksheets[sheetno].Name = stype + sheetno;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        for (int col = 1; col <= noofcols; col++)
        {
            book.Worksheets[sheetno].Cells[1, col].ColumnWidth = book.Worksheets[sheetno - 1].Cells[1, col].ColumnWidth;
            for (int row = 1; row <= 5; row++)
            {
                book.Worksheets[sheetno].Cells[row, col].Value = book.Worksheets[sheetno - 1].Cells[row, col].Value;
                book.Worksheets[sheetno].Cells[row, col].Font.Bold = book.Worksheets[sheetno - 1].Cells[row, col].Font.Bold;
            }
        }
        return 6;
    }
}
