using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using EvraNia.CommFunctions;
using NativeExcel;
using Newtonsoft.Json;

namespace GSTREFiling
{
    /// <summary>
    /// The helpers the web app's pages call on ClsComnFunAll: more database calls, JSON of a
    /// DataSet, the stored portal JSON, names for titles and the cells of the Excel reports.
    /// </summary>
    public partial class ClsComnFunAll
    {
        /// <summary>The procedure's first value as text ("" for none).</summary>
        public string ExecSclrQry_Comm(string procName, int softId, int year, object[,] arrParams)
        {
            string sNames;
            object[] oValues = SplitParams(arrParams, out sNames);
            return new dataConnSQL(softId, year).ExecSclrQry(procName, sNames, oValues);
        }

        public string ExecSclrQryTex_Comm(string sql, int softId, int year)
        {
            return new dataConnSQL(softId, year).ExecSclrQryText(sql);
        }

        public DataSet FillDatasetText_Comm(string sql, int softId, int year)
        {
            return new dataConnSQL(softId, year).FillDataset(sql, CommandType.Text);
        }

        public string GetJson_Comm(DataSet ds)
        {
            return JsonConvert.SerializeObject(ds, Formatting.None);
        }

        /// <summary>
        /// The parameter pairs with the given pairs set: a name already there takes the new value,
        /// a new name is added at the end.
        /// </summary>
        public object[,] Reset2DArray(object[,] arrParams, object[,] arrSet)
        {
            int iRows = arrParams.GetLength(0);
            int iNew = 0;
            for (int j = 0; j < arrSet.GetLength(0); j++)
                if (IndexOfParam(arrParams, arrSet[j, 0]) < 0)
                    iNew++;
            object[,] arrOut = new object[iRows + iNew, 2];
            for (int i = 0; i < iRows; i++)
            {
                arrOut[i, 0] = arrParams[i, 0];
                arrOut[i, 1] = arrParams[i, 1];
            }
            for (int j = 0; j < arrSet.GetLength(0); j++)
            {
                int i = IndexOfParam(arrParams, arrSet[j, 0]);
                if (i < 0)
                    i = iRows++;
                arrOut[i, 0] = arrSet[j, 0];
                arrOut[i, 1] = arrSet[j, 1];
            }
            return arrOut;
        }

        private static int IndexOfParam(object[,] arrParams, object name)
        {
            for (int i = 0; i < arrParams.GetLength(0); i++)
                if (string.Equals(Convert.ToString(arrParams[i, 0]), Convert.ToString(name), StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>1 gives "January" ... 12 "December"; other numbers "".</summary>
        public string GetMonthNameByVal_comm(int month)
        {
            return month >= 1 && month <= 12 ? CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month) : "";
        }

        public decimal TryConvertToDecimal(object value)
        {
            decimal d;
            return decimal.TryParse(TryConvertToString(value), NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>The client's name with its GSTIN, for report titles.</summary>
        public string GetPrintablePartyName(string codeno, int year)
        {
            DataSet ds = _GetPinfoData_ex2(codeno, year);
            DataRow dr = new EvraNia.Coffice().GetClientDetailDro("Name", codeno, year);
            string sName = dr == null ? "" : Convert.ToString(dr["name"]).Trim();
            string sGstin = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Columns.Contains("gstin") ? Convert.ToString(ds.Tables[0].Rows[0]["gstin"]).Trim() : "";
            return sGstin == "" ? sName : sName + " (" + sGstin + ")";
        }

        /// <summary>
        /// Stores a portal JSON section the way the downloads do (usp_gst_GSTR1GSTN, UPJSON).
        /// </summary>
        public int SaveJsonInGSTR1JSONTbl_Ex(int year, string period, string codeno, string formno, string fieldName, string json)
        {
            return new dataConnSQL(GSTExtLib.DB.ID, year).ExecNonQry("usp_gst_GSTR1GSTN", "@QType~@codeno~@period~@FORMNO~@FLD~@gstjson",
                "UPJSON", codeno, period, formno, fieldName, json);
        }

        /// <summary>
        /// The ITC statement comes in numbered files; the second and later ones are stored under
        /// the field name followed by their number.
        /// </summary>
        public int Save2BJsonJSONTbl_Ex(int year, string period, string codeno, string formno, string fieldName, string json, string fileNo = "")
        {
            int iFile;
            int.TryParse(fileNo, out iFile);
            return SaveJsonInGSTR1JSONTbl_Ex(year, period, codeno, formno, iFile > 1 ? fieldName + iFile : fieldName, json);
        }

        /// <summary>An amount in its cell, merged over the columns given; a total is boxed and shaded.</summary>
        public void InsExlColVal_comm(int sheetNo, decimal val, string celnm, string nofrmt, bool isbold, ref IWorkbook book, int rowNo, int startCol, int endCol, bool isTotal = false)
        {
            IRange cell = MergedCell(sheetNo, celnm, ref book, rowNo, startCol, endCol);
            cell.Value = val;
            if (!string.IsNullOrEmpty(nofrmt))
                cell.NumberFormat = nofrmt;
            cell.Font.Bold = isbold;
            cell.HorizontalAlignment = XlHAlign.xlHAlignRight;
            if (isTotal)
                Box(book.Worksheets[sheetNo].Range[rowNo, startCol, rowNo, endCol < startCol ? startCol : endCol], Color.LightGray);
        }

        public void InsExlColVal_comm(int sheetNo, string val, string celnm, bool isbold, XlHAlign align, ref IWorkbook book, int rowNo, int startCol, int endCol)
        {
            IRange cell = MergedCell(sheetNo, celnm, ref book, rowNo, startCol, endCol);
            cell.Value = val;
            cell.Font.Bold = isbold;
            cell.HorizontalAlignment = align;
        }

        /// <summary>
        /// A column heading (white on green, boxed); with the row's cells given it is the label of
        /// a total row and all those cells are boxed and shaded.
        /// </summary>
        public void MakeExcelHeadingColumn_comm(int sheetNo, string colnm, string celnm, ref IWorkbook book, int rowNo, int startCol, int endCol, int width, string[] rowCells = null)
        {
            IRange cell = MergedCell(sheetNo, celnm, ref book, rowNo, startCol, endCol);
            cell.Value = colnm;
            cell.Font.Bold = true;
            cell.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            if (width > 0)
                book.Worksheets[sheetNo].Cells[celnm].ColumnWidth = width;
            if (rowCells != null)
            {
                foreach (string sCell in rowCells)
                    Box(book.Worksheets[sheetNo].Cells[sCell], Color.LightGray);
                return;
            }
            Box(book.Worksheets[sheetNo].Range[rowNo, startCol, rowNo, endCol < startCol ? startCol : endCol], Color.MediumSeaGreen);
            cell.Font.Color = Color.White;
        }

        private static IRange MergedCell(int sheetNo, string celnm, ref IWorkbook book, int rowNo, int startCol, int endCol)
        {
            if (endCol > startCol)
                book.Worksheets[sheetNo].Range[rowNo, startCol, rowNo, endCol].Merge();
            return book.Worksheets[sheetNo].Cells[celnm];
        }

        private static void Box(IRange range, Color shade)
        {
            range.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            range.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            range.Interior.Color = shade;
        }
    }
}
