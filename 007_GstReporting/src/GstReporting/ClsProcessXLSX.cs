using System;
using System.Data;
using System.Reflection;
using System.Runtime.Serialization;

using System.Net;
using System.Web;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace GstReporting
{
    public class ClsProcessXLSX
    {
        string NativeXLdllPath = "";
        public ClsProcessXLSX()
        {
            NativeXLdllPath = GetNativeExcelNewVersion();
        }
        public DataSet FillExcelInDataSetV2(string filePath, string[] tablearr)
        {
            Type NXLFactory = Assembly.LoadFrom(HttpContext.Current.Server.MapPath("~/NativeExcel2.d__")).GetType("NativeExcel.Factory");
            object nativeXLInstance = FormatterServices.GetUninitializedObject(NXLFactory);

            object workbook = NXLFactory.GetMethod("OpenWorkbook", new Type[] { typeof(string) }).Invoke(nativeXLInstance, new object[] { filePath });

            object worksheets = workbook.GetType().GetProperty("Worksheets").GetValue(workbook, null);
            MethodInfo getWorksheetsItem = worksheets.GetType().GetMethod("get_Item", new Type[] { typeof(string) });

            int i = 0;
            DataSet dsout = new DataSet();
            for (int j = 0; j < tablearr.Length; j++)
            {
                try
                {
                    string tableName = tablearr[j].ToString();       // value

                    object worksheet = getWorksheetsItem.Invoke(worksheets, new object[] { tableName });

                    object UsedRange = worksheet.GetType().GetProperty("UsedRange").GetValue(worksheet, null);

                    DataTable OutputDataTable = (DataTable)UsedRange.GetType().GetMethod("GetDataTable", new Type[] { typeof(bool), typeof(bool) }).Invoke(UsedRange, new object[] { true, false });

                    dsout.Tables.Add(OutputDataTable);
                    dsout.Tables[i].TableName = tableName;
                    i++;
                }
                catch (Exception)
                {
                }

            }
            return dsout;
        }

        public DataTable FillExcelInTableV2(string filePath, string WorkSheetName, int firstRow, int lastRow)
        {
            if (firstRow > lastRow)
            {
                throw new Exception("last Row No. Cannot Greater than First Row No.");
            }

            Type NXLFactory = Assembly.LoadFrom(HttpContext.Current.Server.MapPath("~/NativeExcel2.d__")).GetType("NativeExcel.Factory");
            object nativeXLInstance = FormatterServices.GetUninitializedObject(NXLFactory);

            object workbook = NXLFactory.GetMethod("OpenWorkbook", new Type[] { typeof(string) }).Invoke(nativeXLInstance, new object[] { filePath });

            object worksheets = workbook.GetType().GetProperty("Worksheets").GetValue(workbook, null);
            MethodInfo getWorksheetsItem = worksheets.GetType().GetMethod("get_Item", new Type[] { typeof(string) });

            DataTable dtout = new DataTable();
            try
            {
                object worksheet = getWorksheetsItem.Invoke(worksheets, new object[] { WorkSheetName });

                object UsedRange = worksheet.GetType().GetProperty("UsedRange").GetValue(worksheet, null);

                DataTable OutputDataTable = (DataTable)UsedRange.GetType().GetMethod("GetDataTable", new Type[] { typeof(bool), typeof(bool) }).Invoke(UsedRange, new object[] { true, false });

                int ic = 1;
                for (int icv = 0; icv < OutputDataTable.Columns.Count; icv++)
                {
                    dtout.Columns.Add("Column" + ic.ToString(), OutputDataTable.Columns[icv].DataType);
                    ic++;
                }

                dtout.AcceptChanges();

                for (int irow = firstRow - 2; irow < lastRow - 1; irow++)
                {
                    DataRow rowout = dtout.NewRow();
                    int iclm = 1;
                    for (int iclm2 = 0; iclm2 < OutputDataTable.Columns.Count; iclm2++)
                    {
                        rowout["Column" + iclm.ToString()] = OutputDataTable.Rows[irow][iclm2].ToString();
                        iclm++;
                    }
                    dtout.Rows.Add(rowout);
                }
                dtout.AcceptChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dtout;
        }


        private string GetNativeExcelNewVersion()
        {
            string rdllpath = HttpContext.Current.Server.MapPath("~/NativeExcel2.d__");
            if (!File.Exists(rdllpath)) { getNativeExcel2(rdllpath); }

            if (!File.Exists(rdllpath)) { throw new Exception("NativeExcel2.d__ file not found !"); }

            return rdllpath;
        }

        private void getNativeExcel2(string _dllpath)
        {
            string url = "https://downloads.example/NativeExcel2.zip";
            string local_path = HttpContext.Current.Server.MapPath("~/NativeExcel2.zip");
            string entryname = "NativeExcel2.d__";

            using (var Client = new WebClient())
            {
                Client.DownloadFile(url, local_path);
            }

            ZipFile zf = new ZipFile(local_path);

            if (zf.TestArchive(true) && zf.FindEntry(entryname, true) != -1)
            {
                using (FileStream streamWriter = File.Open(_dllpath, FileMode.Create))
                {
                    ZipEntry theEntry = zf.GetEntry(entryname);
                    using (Stream input = zf.GetInputStream(theEntry))
                    {
                        byte[] data = new byte[4096];
                        StreamUtils.Copy(input, streamWriter, data);
                        return;
                    }
                }
            }
        }
    }
}
