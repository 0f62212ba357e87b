/*
 * Produces a QRMP self-assessment Excel workbook from six DataTables that an earlier request
 * stored in session, then either returns the bytes directly or zips and e-mails them.
 * print_QRMP_selfAssesment reads the year, period and mode from the query string and looks up the
 * client's name and GSTIN. It passes these to print_QRMP_selfAss, which sends one of two table
 * sets to the detail printer. The six session entries are removed after printing, so they must be
 * stored again before each request. getPeriodQRMP_selfAss turns a two-digit month into a
 * month-and-year label.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.Resources;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;
using EvraNia;
using NativeExcel;
using System.Data.Sql;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    private void print_QRMP_selfAssesment()
    {
        // AssYear is the first year of the financial year, so 2023 gives sDetails
        // "F.Y.:2023-2024"; a missing AssYear parameter throws, because ToString is called on a
        // null value.
        int AssYear = Convert.ToInt16(this.Request.QueryString["AssYear"].ToString());
        string sDetails = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        string sCodeNo = Session["GstCodeNo"].ToString();

        string period = "";
        if (this.Request.QueryString["period"] != null)
            period = this.Request.QueryString["period"].ToString().Trim();

        // The first three tables feed mode "0" and the last three feed every other mode; a missing
        // session entry casts to null.
        DataTable dtITC = (DataTable)Session["QRMP_S1"];
        DataTable dtCash = (DataTable)Session["QRMP_S2"];
        DataTable dtCashOther = (DataTable)Session["QRMP_S3"];

        DataTable dtITC_2 = (DataTable)Session["QRMP_S4"];
        DataTable dtCash_2 = (DataTable)Session["QRMP_S5"];
        DataTable dtCashOther_2 = (DataTable)Session["QRMP_S6"];

        Coffice CO = new Coffice();
        DataRow rowN = CO.GetClientDetailDro("Name", sCodeNo, 0);
        string cNme = rowN["Name"].ToString();
        string cGSTIN = rowN["GSTIN"].ToString();

        NativeExcel.IWorkbook bookX1 = NativeExcel.Factory.CreateWorkbook();
        printSpaceWithZero = true;
        String tradeName = get_TradeName();
        string mact = "";
        if (this.Request.QueryString["mact"] != null)
            mact = this.Request.QueryString["mact"].ToString().Trim();

        // The display name becomes "Name (GSTIN)" and is passed to the printer as cmpname.
        cNme = cNme + " (" + cGSTIN + ")";
        print_QRMP_selfAss(ref bookX1, "", cNme
            , AssYear, period
            , dtITC, dtCash, dtCashOther,
            dtITC_2, dtCash_2, dtCashOther_2, tradeName, mact);

        // The tables are dropped only after printing has used them; a repeated request without new
        // tables passes null tables.
        if (Session["QRMP_S1"] != null) Session.Remove("QRMP_S1");
        if (Session["QRMP_S2"] != null) Session.Remove("QRMP_S2");
        if (Session["QRMP_S3"] != null) Session.Remove("QRMP_S3");

        if (Session["QRMP_S4"] != null) Session.Remove("QRMP_S4");
        if (Session["QRMP_S5"] != null) Session.Remove("QRMP_S5");
        if (Session["QRMP_S6"] != null) Session.Remove("QRMP_S6");

        //Excel
        if (bookX1 != null)
        {
            System.IO.Stream stmX = new System.IO.MemoryStream();
            // SaveAs leaves the stream positioned at its end, so Position is reset to 0 before the
            // bytes are copied into binaryExcLoc.
            bookX1.SaveAs(stmX, XlFileFormat.xlWorkbookNormal);
            byte[] binaryExcLoc = new byte[stmX.Length];
            stmX.Position = 0;
            stmX.Read(binaryExcLoc, 0, (int)stmX.Length);

            stmX.Close();


            bool email = false;

            if (queryParams["sendmail"] != null)
                email = true;

            // The workbook goes into the hidden field as Base64 text, which the direct-response
            // branch writes back.
            hdnExcelData.Value = Convert.ToBase64String(binaryExcLoc);

            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = binaryExcLoc;
            if (!email)
            {
                // When UtilInstal is "1", the Base64 text becomes the whole response and
                // Response.End stops the page; otherwise the raw bytes stay in session under
                // "ExcelExcel" for a later download.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();

                    return;
                }
                else
                {
                    Session["ExcelExcel"] = binaryExcLoc;
                    return;
                }
            }


            string fp1 = Server.MapPath("~/BrineVik");
            string path1 = Path.Combine(fp1, "QRMP_selfAssesment_" + Guid.NewGuid().ToString("N") + ".zip");
            // The zip gets a unique name under ~/BrineVik for each e-mail request and is removed after reading.
            if (System.IO.File.Exists(path1)) System.IO.File.Delete(path1);

            byte[] writeData = new byte[4096];

            System.IO.MemoryStream outputMemStream = new System.IO.MemoryStream();
            ZipOutputStream zipStream = new ZipOutputStream(outputMemStream);
            // The zip is built entirely in memory with a single entry that holds the workbook.
            zipStream.SetLevel(9); //0-9, 9 being the highest level of compression

            System.IO.MemoryStream inStream = new System.IO.MemoryStream(binaryExcLoc);
            inStream.Position = 0;
            zipStream.PutNextEntry(new ZipEntry("QRMP_selfAssesment.xls"));

            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inStream, zipStream, writeData);
            zipStream.CloseEntry();

            zipStream.Finish();

            // Trimming Capacity to Length makes GetBuffer return only the written zip bytes,
            // without unused trailing buffer space.
            outputMemStream.Capacity = (int)outputMemStream.Length;
            outputMemStream.Position = 0;

            byte[] buffer = outputMemStream.GetBuffer();
            System.IO.File.WriteAllBytes(path1, buffer);
            // The zip bytes make a round trip through a temporary file and are sent as the mail
            // attachment.
            binaryExcLoc = System.IO.File.ReadAllBytes(path1);
            System.IO.File.Delete(path1);

            string MailSubject = getCompname(sCodeNo) + " : Please find QRMP-Self Assessment for " + sDetails;
            string MailHeader = "Dear Sir/Madam,";
            string MailFooter = "By BrineVik";

            string MailBody = " Please Check ";


            EvraNia.CoMailer.MailUtil ml = new EvraNia.CoMailer.MailUtil(sCodeNo);
            ml.Subject = MailSubject;
            ml.Header = MailHeader;
            ml.Body = MailBody;
            ml.Footer = MailFooter;
            ml.AddFile(binaryExcLoc, "QRMP_selfAssesment.zip");
            ml.MailFrom = "BrineVik";
            // The mailer object is placed in session before the redirect, so the page it leads to
            // can read it back.
            Session["Co_Mail"] = ml; //returned by email.aspx page.

            ml.Redirect("~/BrineVik/Gstr3B_SelfAssessment.htm", "~/BrineVik/Gstr3B_SelfAssessment.htm", -1, "");
        }
    }

    public void print_QRMP_selfAss(ref IWorkbook book, string extrapara, string cmpname,
        int AssYear, string period, DataTable dtITC, DataTable dtCash, DataTable dtCashOther,
            DataTable dtITC_2, DataTable dtCash_2, DataTable dtCashOther_2, String tradename, string mact)
    {
        // Only mact "0" selects the first table set with flag 1; any other value, including the
        // empty default when mact is absent, selects the second set with flag 2.
        if (mact == "0")
        {
            print_QRMP_selfAssDetail(ref book, extrapara, cmpname, AssYear, period, dtITC, dtCash, dtCashOther, 1, tradename);
        }
        else
        {            
            print_QRMP_selfAssDetail(ref book, extrapara, cmpname,AssYear, period,  dtITC_2, dtCash_2, dtCashOther_2, 2, tradename);
        }
    }

    /// <summary>
    /// A period outside "01" to "12", or an sFSmon other than 1 or 2, leaves the result empty.
    /// </summary>
    private string getPeriodQRMP_selfAss(int AssYear, string period, int sFSmon)
    {
        string retVal = "";
        if (sFSmon == (int)1)//quarterly
        {
            // Mode 1 labels a quarter by its first month and mode 2 by its second; months 01 to 03
            // fall in the next calendar year, so period "02" with AssYear 2023 in mode 1 gives
            // "January ,2024".
            if (period == "04" || period == "05" || period == "06")
            { retVal = "April ," + AssYear.ToString(); }
            else if (period == "07" || period == "08" || period == "09")
            { retVal = "July ," + AssYear.ToString(); }
            else if (period == "10" || period == "11" || period == "12")
            { retVal = "October ," + AssYear.ToString(); }
            else if (period == "01" || period == "02" || period == "03")
            { retVal = "January ," + Convert.ToString(AssYear + 1); }
        }
        else if (sFSmon == (int)2)//monthly
            if (period == "04" || period == "05" || period == "06")
            { retVal = "May ," + AssYear.ToString(); }
            else if (period == "07" || period == "08" || period == "09")
            { retVal = "August ," + AssYear.ToString(); }
            else if (period == "10" || period == "11" || period == "12")
            { retVal = "November ," + AssYear.ToString(); }
            else if (period == "01" || period == "02" || period == "03")
            { retVal = "February ," + Convert.ToString(AssYear + 1); }
        return retVal;
    }
}
