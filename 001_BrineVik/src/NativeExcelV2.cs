using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;

public class NativeExcelV2
{
    private string _dllpath = "";
    public NativeExcelV2()
    {
        _dllpath = HttpContext.Current.Server.MapPath("~/NativeExcel2.d__");
        if (!File.Exists(_dllpath)) getNativeExcel2();
        if (!File.Exists(_dllpath)) throw new Exception("NativeExcel2.d__ file not found !");
    }
    private void getNativeExcel2()
    {
        string downloadUrl = @"https://setup.vendor.example/NativeExcel2.zip";
        string _zipPath = HttpContext.Current.Server.MapPath("~/NativeExcel2.zip");
        string _dllFileName = "NativeExcel2.d__";
        WebClient client = new WebClient();
        client.DownloadFile(downloadUrl, _zipPath);

        ZipFile zip = new ZipFile(_zipPath);

        if (zip.TestArchive(true))
        {
            int i = zip.FindEntry(_dllFileName, true);
            if (i != -1)
            {
                using (FileStream file = File.Open(_dllpath, FileMode.Create))
                {
                    ZipEntry entry = zip.GetEntry(_dllFileName);
                    using (Stream stream = zip.GetInputStream(entry))
                    {
                        StreamUtils.Copy(stream, file, new byte[4096]);
                    }
                }
            }

        }
    }

    public DataSet FillExcelInDataSet(string filePath, string[] tablearr)
    {
        Assembly dLoad = Assembly.LoadFrom(HttpContext.Current.Server.MapPath("~/NativeExcel2.d__"));

        Type t = dLoad.GetType("NativeExcel.Factory");

        object obj = FormatterServices.GetUninitializedObject(t);

        //workbook
        MethodInfo openWorkbook = t.GetMethod("OpenWorkbook", new Type[] { typeof(string) });
        object workbook = openWorkbook.Invoke(obj, new object[] { filePath });

        //worksheet
        object Worksheets = workbook.GetType().GetProperty("Worksheets").GetValue(workbook,null);
        MethodInfo Sheet_Item = Worksheets.GetType().GetMethod("get_Item", new Type[] { typeof(string) }); //string param.

        //DataSet Slicer
        int table_index_count = 0;

        DataSet ds = new DataSet();
        for (int j = 0; j < tablearr.Length; j++)
        {
            try
            {
                string worksheetName = tablearr[j].ToString();

                //Sheet1
                object sheet1 = Sheet_Item.Invoke(Worksheets, new object[] { worksheetName }); //return sheet after invoking.

                //used range
                object _usedRange = sheet1.GetType().GetProperty("UsedRange").GetValue(sheet1, null);

                //Convert to DataTable
                MethodInfo _dateTable = _usedRange.GetType().GetMethod("GetDataTable", new Type[] { typeof(bool), typeof(bool) });
                object dt = _dateTable.Invoke(_usedRange, new object[] { true, false });   //DataTable dt

                DataTable table1 = (DataTable)dt;
                ds.Tables.Add(table1);
                ds.Tables[table_index_count].TableName = worksheetName;
                table_index_count++;
            }
           
            catch (Exception ex)
            {
                throw ex;
            }
        }
        return ds;
       
    }

    public DataTable FillExcelInTable(string filePath, string WorkSheetName, int firstRow, int lastRow)
    {
        if (firstRow > lastRow) throw new Exception("last Row No. Cannot Greater than First Row No.");
        Assembly dLoad = Assembly.LoadFrom(HttpContext.Current.Server.MapPath("~/NativeExcel2.d__"));

        Type t = dLoad.GetType("NativeExcel.Factory");

        object obj = FormatterServices.GetUninitializedObject(t);

        //workbook
        MethodInfo openWorkbook = t.GetMethod("OpenWorkbook", new Type[] { typeof(string) });
        object workbook = openWorkbook.Invoke(obj, new object[] { filePath });

        //worksheet
        object Worksheets = workbook.GetType().GetProperty("Worksheets").GetValue(workbook, null);
        MethodInfo Sheet_Item = Worksheets.GetType().GetMethod("get_Item", new Type[] { typeof(string) }); //string param.

        DataTable ds = new DataTable();
        try
        {
            string worksheetName = WorkSheetName;

            //Sheet1
            object sheet1 = Sheet_Item.Invoke(Worksheets, new object[] { worksheetName }); //return sheet after invoking.

            //used range
            object _usedRange = sheet1.GetType().GetProperty("UsedRange").GetValue(sheet1, null);

            //Convert to DataTable
            MethodInfo _dateTable = _usedRange.GetType().GetMethod("GetDataTable", new Type[] { typeof(bool), typeof(bool) });
            object dt = _dateTable.Invoke(_usedRange, new object[] { true, false });   //DataTable dt

            DataTable table1 = (DataTable)dt;
            for (int i = 1, j=0; j < table1.Columns.Count; j++,i++)
                ds.Columns.Add("Column" + i,table1.Columns[j].DataType);
            ds.AcceptChanges();

            for (int _row = firstRow - 2; _row < lastRow - 1; _row++)
            {
                DataRow dr = ds.NewRow();
                int _col = 1;
                for (int i = 0; i < table1.Columns.Count; i++)
                {
                    dr["Column" + _col] = table1.Rows[_row][i];
                    _col++;
                }
                ds.Rows.Add(dr);

            }
            ds.AcceptChanges();
        }
        
        catch (Exception ex)
        {
            throw ex;
        }
        return ds;

    }


   
}
