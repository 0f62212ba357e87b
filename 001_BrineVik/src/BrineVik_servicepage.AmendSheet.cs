using System;
using System.Data;
using NativeExcel;

public partial class BrineVik_servicepage
{
    /// <summary>
    /// The workbook of the GSTR-3B amendment rows (usp_gst_Gstr_3B_cmprG1 'get_AmendValueDetails'):
    /// sheet 1 only (the caller adds the earlier-period sheet as sheet 2), titled with the client's
    /// printable name and year, the table's columns as headings and its rows below, amounts
    /// right-aligned.
    /// </summary>
    private IWorkbook CreateExcl3BAmndDetail(DataTable dt, string codeno)
    {
        GSTREFiling.ClsComnFunAll cfa = new GSTREFiling.ClsComnFunAll();
        int finYear = Convert.ToInt32(requestParams["finyear"]);
        IWorkbook book = Factory.CreateWorkbook();
        book.Worksheets.Add();
        book.Worksheets[1].Name = "Amendment Details";
        cfa.InsExlColVal_comm(1, cfa.GetPrintablePartyName(codeno, finYear) + ",  F.Y. : " + finYear + "-" + (finYear + 1), "A1", true, XlHAlign.xlHAlignLeft, ref book, 1, 1, dt.Columns.Count);
        for (int c = 0; c < dt.Columns.Count; c++)
        {
            string col = (c < 26 ? "" : ((char)('A' + c / 26 - 1)).ToString()) + (char)('A' + c % 26);
            cfa.MakeExcelHeadingColumn_comm(1, dt.Columns[c].ColumnName, col + "2", ref book, 2, c + 1, c + 1, 15);
            for (int r = 0; r < dt.Rows.Count; r++)
            {
                Type t = dt.Columns[c].DataType;
                if (t == typeof(decimal) || t == typeof(double) || t == typeof(float))
                    cfa.InsExlColVal_comm(1, cfa.TryConvertToDecimal(dt.Rows[r][c]), col + (r + 3), "#,##0.00", false, ref book, r + 3, c + 1, c + 1);
                else
                    cfa.InsExlColVal_comm(1, Convert.ToString(dt.Rows[r][c]), col + (r + 3), false, XlHAlign.xlHAlignLeft, ref book, r + 3, c + 1, c + 1);
            }
        }
        return book;
    }
}
