/*
 * Builds an Excel workbook of amendment details for one code number, financial year and period,
 * and returns it to the caller as base64 text. ExcelExport3BAmndDetailData reads the request
 * parameters and fetches amendment rows through a stored procedure. It turns those rows into a
 * workbook, adds earlier-period invoice data to the same workbook, and saves it as a legacy xls.
 * The saved bytes are also kept in session with a file name. The caller gets the base64 text, or
 * "no record" or "failed". Two small helpers turn a month string into a year or an English month
 * name.
 */
using System;
using System.IO;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Windows.Forms;
using System.Data.Common;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;
using System.Net.Mail;
using GstReporting;

public partial class BrineVik_servicepage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Common Functions
    #region to get assessment year.
    /// <summary>
    /// Months 1 to 3 (with or without a leading zero) map to finyear + 1, and months 4 to 12 map to
    /// finyear. With finyear 2020, "02" gives "2021" and "7" gives "2020". Any other text gives an
    /// empty string, and a null month throws.
    /// </summary>
    private string getMonthYear(string sMonth, int finyear)
    {
        int closeyear = finyear;
        int openyear = finyear + 1;
        string openyear_closeyear = "";

        if ((sMonth.ToLower() == "01".ToLower()) || (sMonth.ToLower() == "1".ToLower()))
            openyear_closeyear = openyear.ToString();

        if ((sMonth.ToLower() == "02".ToLower()) || (sMonth.ToLower() == "2".ToLower()))
            openyear_closeyear = openyear.ToString();

        if ((sMonth.ToLower() == "03".ToLower()) || (sMonth.ToLower() == "3".ToLower()))
            openyear_closeyear = openyear.ToString();

        if ((sMonth.ToLower() == "04".ToLower()) || (sMonth.ToLower() == "4".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if ((sMonth.ToLower() == "05".ToLower()) || (sMonth.ToLower() == "5".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if ((sMonth.ToLower() == "06".ToLower()) || (sMonth.ToLower() == "6".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if ((sMonth.ToLower() == "07".ToLower()) || (sMonth.ToLower() == "7".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if ((sMonth.ToLower() == "08".ToLower()) || (sMonth.ToLower() == "8".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if ((sMonth.ToLower() == "09".ToLower()) || (sMonth.ToLower() == "9".ToLower()))
            openyear_closeyear = closeyear.ToString();

        if (sMonth.ToLower() == "10".ToLower())
            openyear_closeyear = closeyear.ToString();
        if (sMonth.ToLower() == "11".ToLower())
            openyear_closeyear = closeyear.ToString();
        if (sMonth.ToLower() == "12".ToLower())
            openyear_closeyear = closeyear.ToString();

        return openyear_closeyear;
    }

    #endregion

    #region to get month name.
    /// <summary>
    /// Accepts "1" to "12", or "01" to "09" with a leading zero. Any other text, such as "13" or "
    /// 1", gives an empty string.
    /// </summary>
    private string getMonthshort(string sMonth)
    {
        string monthname = "";


        if ((sMonth.ToLower() == "01".ToLower()) || (sMonth.ToLower() == "1".ToLower()))
            monthname = "January";

        if ((sMonth.ToLower() == "02".ToLower()) || (sMonth.ToLower() == "2".ToLower()))
            monthname = "February";
        if ((sMonth.ToLower() == "03".ToLower()) || (sMonth.ToLower() == "3".ToLower()))
            monthname = "March";
        if ((sMonth.ToLower() == "04".ToLower()) || (sMonth.ToLower() == "4".ToLower()))
            monthname = "April";
        if ((sMonth.ToLower() == "05".ToLower()) || (sMonth.ToLower() == "5".ToLower()))
            monthname = "May";
        if ((sMonth.ToLower() == "06".ToLower()) || (sMonth.ToLower() == "6".ToLower()))
            monthname = "June";
        if ((sMonth.ToLower() == "07".ToLower()) || (sMonth.ToLower() == "7".ToLower()))
            monthname = "July";
        if ((sMonth.ToLower() == "08".ToLower()) || (sMonth.ToLower() == "8".ToLower()))
            monthname = "August";
        if ((sMonth.ToLower() == "09".ToLower()) || (sMonth.ToLower() == "9".ToLower()))
            monthname = "September";
        if (sMonth.ToLower() == "10".ToLower())
            monthname = "October";
        if (sMonth.ToLower() == "11".ToLower())
            monthname = "November";
        if (sMonth.ToLower() == "12".ToLower())
            monthname = "December";

        return monthname;
    }
    #endregion 
    #endregion

    #region Excel Export
    /// <summary>
    /// Every outcome ends in exactly one writeToEnd call, whose value is the base64 workbook, "no
    /// record" or "failed".
    /// </summary>
    public void ExcelExport3BAmndDetailData()
    {
        string result = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            // Convert.ToInt32 turns a missing value into 0. Non-numeric text throws, and the catch
            // reports that as "failed".
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // The request's codeno is used only when it is present and the session has none.
            // Otherwise the session value wins. If both are null, the ToString call throws and the
            // result becomes "failed".
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();

            DataSet data = Get3BAmndDetailData_Ex(finYear, period, codeno);
            NativeExcel.IWorkbook outXL = CreateExcl3BAmndDetail(data.Tables[0],codeno);


            //Also add Earlier period
            DataSet getearlerperioddata = GetInvoiceEarlierPeriod(finYear, period, codeno);
            // The workbook is passed by reference, so the earlier-period rows land in the same
            // workbook that is saved below.
            ShowInvoiceEarlierPeriod(ref outXL, 2, getearlerperioddata);

            System.IO.Stream output = new System.IO.MemoryStream();
            outXL.SaveAs(output, NativeExcel.XlFileFormat.xlExcel8);


            byte[] Buffer = new byte[output.Length];
            // SaveAs leaves the stream positioned at its end. It must be rewound before reading,
            // or Read copies nothing and the buffer stays all zeros.
            output.Position = 0;
            output.Read(Buffer, 0, (int)output.Length);
            output.Close();

            // The raw bytes and a file name stay in session, so a later request in the same
            // session can serve the file without rebuilding it.
            Session["ExcelExcel"] = Buffer;
            //print file as xls
            Session["sFilename"] = "Ammenddif.xls";

            string getfilebase64string = Convert.ToBase64String(Buffer);
            result = getfilebase64string;

        }
        catch (Exception ex)
        {
            // "no record" passes through unchanged, so the caller can tell an empty result from an
            // error. Every other exception collapses to "failed".
            if (ex.Message == "no record")
                result = ex.Message;
            else
                result = "failed";
        }
        writeToEnd(result);

    }

    /// <summary>
    /// Calls the procedure with the action "get_AmendValueDetails". It throws "no record" when no
    /// table comes back or the first table has no rows. The exporter relies on that exact message
    /// text.
    /// </summary>
    private DataSet Get3BAmndDetailData_Ex(int finYear, int period, string codeno)
    {
        DataSet dtset = new DataSet();
        try
        {
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] objParams= new object[4, 2];            
            objParams[0, 0] = "codeno"; objParams[0, 1] = codeno;
            objParams[1, 0] = "period"; objParams[1, 1] = period;
            objParams[2, 0] = "year"; objParams[2, 1] = finYear;
            objParams[3, 0] = "action"; objParams[3, 1] = "get_AmendValueDetails";                        
            
            dtset = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", GSTExtLib.DB.ID, finYear, objParams);
            if (dtset.Tables.Count <= 0)
                throw new Exception("no record");
            if (dtset.Tables[0].Rows.Count <= 0)
                throw new Exception("no record");            
            // Renames the result table before it is handed to the workbook builder.
            dtset.Tables[0].TableName = "tbl_amnddetails";           
        }
        catch (Exception ex)
        {
            throw ex;
        }

        return dtset;
    }

    /// <summary>
    /// Queries a single period, because the same value is sent as both periodfrom and periodto. The
    /// consioutrevc flag defaults to "N" when the request does not send it.
    /// </summary>
    private DataSet GetInvoiceEarlierPeriod(int finYear, int period, string codeno)
    {
        DataSet dtset = new DataSet();
        try
        {
            string ioqrevc = "N";
            if (requestParams["consioutrevc"] != null)
                ioqrevc = requestParams["consioutrevc"].ToString();

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] objParams = new object[6, 2];
            objParams[0, 0] = "qrytype"; objParams[0, 1] = "GetInvoiceEarlierPeriod";
            objParams[1, 0] = "codeNo"; objParams[1, 1] = codeno;
            objParams[2, 0] = "assYear"; objParams[2, 1] = finYear;
            objParams[3, 0] = "periodfrom"; objParams[3, 1] = period;
            objParams[4, 0] = "periodto"; objParams[4, 1] = period;
            objParams[5, 0] = "consioutrevc"; objParams[5, 1] = ioqrevc;
            dtset = CommonFunctions.FillDataset_Comm("usp_gst_Report_others", GSTExtLib.DB.ID, finYear, objParams);
            // Expects at least two tables, renamed tbl_Ear and tbl_note. If either is missing, the
            // exception is swallowed and the DataSet comes back as filled so far, possibly empty.
            // The export then goes ahead without stopping.
            dtset.Tables[0].TableName = "tbl_Ear";
            dtset.Tables[1].TableName = "tbl_note";
        }
        catch (Exception)
        {
        }
        return dtset;
    }
    #endregion
}
