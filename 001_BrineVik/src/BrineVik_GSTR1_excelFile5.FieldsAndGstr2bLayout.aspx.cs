/*
 * Builds a GSTR-2B Excel workbook and sends it back as the response body. The code loads a layout
 * from a stored procedure and writes a summary sheet from it. It then adds one detail sheet for
 * each layout row marked "View" whose TOTALALL is nonzero. Row P23 takes its own detail query and
 * sheet writer. The finished workbook is saved to memory, stored in session, and written to the
 * response as base64 text before the request ends.
 */
using System;
using System.Data;
using EvraNia.CommFunctions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.IO;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public BrineVik_GSTR1_excelFile5()
    {
    }

    #region Variable
    private string invtype = "";
    private string action = "";
    private decimal[] Gntottxval = new decimal[12];
    private decimal[] Gntotiamt = new decimal[12];
    private decimal[] Gntotcamt = new decimal[12];
    private decimal[] Gntotsamt = new decimal[12];
    private decimal[] Gntotcess = new decimal[12];

    private System.Drawing.Color ColHeadingGridinner = System.Drawing.Color.LightYellow;
    private System.Drawing.Color ColGridTotal = System.Drawing.Color.LightGray;
    private decimal[] printGrossAmt = new decimal[5];
    private decimal[] printNetAmt = new decimal[5];  
    private string UtilInstal = "1";
    private string Heading2Rows = "";
    private string supply_type = "in";
    int maxitemxls = 30000;
    private string xlsxFormatpath = "";
    private string tempPath = System.IO.Path.GetTempPath();
    private string ReportId = "";
    private string InterPeriodOption = "0";
    #endregion

    #region Property
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }

    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }
    #endregion

    #region Methods
    private void print_GSTR2BNewLayout()
    {
        NativeExcel.IWorkbook xlBook;
        NativeExcel.IRange range;
        xlBook = NativeExcel.Factory.CreateWorkbook();

        if (xlBook != null)
        {
            DataSet layOut = GSTR2B_layout2();
            // This detail set is fetched once and shared by every non-P23 sheet, so each sheet
            // writer receives the full set together with its row id.
            DataSet detail = GSTR2B_layout2Detail("view");
            DataTable row = layOut.Tables[0];
            print_GSTR2BNewLayout_Summary(ref xlBook, row);
           
            // sheetCount is passed by reference so each detail writer can advance it and the next
            // sheet gets the following position.
            int sheetCount = 1;
            for (int i = 0; i < row.Rows.Count; i++)
            {
                // Both sides are lower-cased, so "VIEW", "view" and "View" all match.
                if (row.Rows[i]["viewdtls"].ToString().ToLower() == "View".ToLower() && row.Rows[i]["id"].ToString() != "P23")
                {
                    // A row whose TOTALALL is 0 gets no sheet; for example, a "View" row with
                    // TOTALALL "0.00" is skipped.
                    if (CDec(row.Rows[i]["TOTALALL"].ToString()) != 0)                    
                        print_GSTR2BNewLayout_Detail(ref xlBook, ref sheetCount, row.Rows[i]["id"].ToString(), detail, row);
                }
                else if (row.Rows[i]["viewdtls"].ToString().ToLower() == "View".ToLower() && row.Rows[i]["id"].ToString() == "P23")
                {
                    if (CDec(row.Rows[i]["TOTALALL"].ToString()) != 0)
                    {
                        // The P23 branch replaces the detail variable with the "viewP23" result
                        // before calling the P23-specific writer.
                        detail = GSTR2B_layout2Detail("viewP23");
                        print_GSTR2BNewLayout_Detail_p23(ref xlBook, ref sheetCount, row.Rows[i]["id"].ToString(), detail, row);
                    }
                }
              
            }
            System.IO.Stream xlStream = new System.IO.MemoryStream();
            xlBook.SaveAs(xlStream, NativeExcel.XlFileFormat.xlWorkbookDefault);
            byte[] arrExcel = new byte[xlStream.Length];
            // SaveAs leaves the stream position at the end, so it is reset to 0 before the bytes
            // are copied out.
            xlStream.Position = 0;

            xlStream.Read(arrExcel, 0, (int)xlStream.Length);
            xlStream.Close();

            System.Collections.Specialized.NameValueCollection qs = new System.Collections.Specialized.NameValueCollection(Request.Params);
            // The client receives the workbook as base64 text rather than as a binary file.
            hdnExcelData.Value = Convert.ToBase64String(arrExcel);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = arrExcel;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            // Response.End stops page processing here, so nothing after this call runs for the
            // request.
            Response.End();
        }
    }

    private DataSet GSTR2B_layout2()
    {
        // Int32.Parse throws if the year parameter is missing or not numeric, so the query must
        // carry a valid year.
        int gyear = Int32.Parse(QueryParams["year"]);
        dataConnSQL dscall = new dataConnSQL(GSTExtLib.DB.ID, gyear);
        DataSet Srset = dscall.FillDataset("usp_gst_GSTR2B_layout2", "@codeNo", new object[1] { sCodeNo });
        // The procedure must return at least two result sets, or indexing Tables[1] throws.
        Srset.Tables[0].TableName = "LayOut";
        Srset.Tables[1].TableName = "Options";
        return Srset;
    }
    private DataSet GSTR2B_layout2Detail(string sAction)
    {
        int gyear = Int32.Parse(QueryParams["year"]);
        dataConnSQL dscall = new dataConnSQL(GSTExtLib.DB.ID, gyear);
        // The action and code number are passed in the same order as the names in the
        // tilde-separated parameter string.
        return dscall.FillDataset("usp_gst_GSTR2B_l2Report", "@Action~@codeNo", new object[] { sAction, sCodeNo });
    }
    #endregion 

}
