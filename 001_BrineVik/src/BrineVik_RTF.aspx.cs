/*
 * Serves export content held in session state as browser downloads. Page_Load reads the query
 * string and session keys and picks one path: the ajax "ws_binary" action writes the sRtfVal
 * bytes, the excelopen flag sends ExcelExcel bytes as clt.xls, and a present ExcelExcel goes
 * through NativeExcel as sFilename. Otherwise, sFilename with sRtfVal sends the text as an
 * attachment. Each path removes the session keys it consumed, and Response.End stops the request
 * once content is written.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NativeExcel;
using Factory = NativeExcel.Factory;

public partial class BrineVik_RTF : System.Web.UI.Page
{
    /// @brief This function help in printing Websocket String values directly to printer.see COUtil2.js for more info
    /// @date 21 Sep 2015
    /// @return None
    protected void Page_Load(object sender, EventArgs e)
    {
        NameValueCollection qstr = Request.QueryString;
        // Only an "ajax" dispatch is routed here, and any action other than ws_binary is answered
        // with status 500.
        if (qstr["dispatch"] != null && qstr["dispatch"] == "ajax")
        {
            switch (qstr["action"])
            {
                case "ws_binary":
                    procWsBinary();
                    break;
                default:
                    Response.StatusCode = 500;
                    Response.End();
                    break;
            }
        }
        bool bCloseWindow = false;
        bool excelopen = false;
        // The query string renders as an empty string when the request has no parameters.
        if (qstr != null && qstr.ToString() != "")
        {
            // Only the presence of the key counts, so "?CLOSE_WINDOW" with no value still sets the
            // flag.
            if (qstr["CLOSE_WINDOW"] != null) 
                bCloseWindow = true;
            if (qstr["excelopen"] != null) 
                excelopen = true;
        }
        string callAX = "window.location.href='" + Request.ServerVariables["http_referer"] + "'";
        if (bCloseWindow) callAX = "window.close()";

        string js = "<script type='text/javascript'>";
        js += "CheckAX();";
        // In the script, when err is false it passes HdnValue to objCOUtil.PreviewRTF. In a non-IE
        // browser it opens a WebSocket to port 4649 on localhost and sends the value once
        // connected. Otherwise it opens RTF2.aspx, and every branch then runs callAX.
        js += "function ActiveXTask(){if(!err){objCOUtil.PreviewRTF(document.getElementById('HdnValue').value);document.getElementById('HdnValue').value = '';" + callAX + ";} else if (bowser.name != 'Internet Explorer') { var ws = new WebSocket('ws://localhost:4649/App?action=print');if (ws != undefined) {ws.onopen = function() { ws.send(document.getElementById('HdnValue').value); document.getElementById('HdnValue').value = '';" + callAX + ";}} else {window.open('RTF2.aspx');" + callAX + ";}} else {window.open('RTF2.aspx');" + callAX + ";}}</script>";

        if (excelopen)
        {
            ExcelExport();
            return;
        }

        // This is checked before the RTF branch, and Download_ExcelFile ends the response, so a
        // pending workbook wins over pending RTF text.
        if (Session["ExcelExcel"] != null)
        {
            Download_ExcelFile();
        }

        if (Session["sFilename"] != null && Session["sFilename"].ToString() != "")
        {
            // RTF text takes precedence, and sXLVal only leads to ExcelExport when sRtfVal is
            // empty.
            if (Session["sRtfVal"] != null && Session["sRtfVal"].ToString() != "")
            {
                string sFilename = Session["sFilename"].ToString();
                string retval = Session["sRtfVal"].ToString();
                HdnValue.Value = retval;
                CloseRTF(sFilename, retval);
                return;
            }
            else if (Session["sXLVal"] != null && Session["sXLVal"].ToString() != "")
                ExcelExport();
        }
    }

    /// @brief This function help in reading url using AJAX
    /// @date 21 Sep 2015
    /// @return None
    private void procWsBinary()
    {
        // The session value is cast to a byte array here.
        Byte[] sVal = (Byte[])Session["sRtfVal"];
        Response.Clear();
        Response.BinaryWrite(sVal);
        Response.End();
    }

    /// @brief This function help in printing using Native Excel
    /// @date 21 Sep 2015
    /// @return None
    private void Download_ExcelFile()
    {
        string sFilename = Session["sFilename"].ToString();

        Byte[] file = (Byte[])Session["ExcelExcel"];

        // The key is removed before the file is built, so a reload does not send the same workbook
        // again.
        Session.Remove("ExcelExcel");
        Response.Clear();

        string file_name = "Pay_" + System.Web.HttpContext.Current.Session["cmpId"].ToString() + "_" + get_REMOTE_ADDR() + ".xls";

        string serverpath = System.Web.HttpContext.Current.Server.MapPath("~");
        serverpath = System.IO.Path.Combine(serverpath, "Payroll");
        serverpath = System.IO.Path.Combine(serverpath, "format");

        file_name = System.IO.Path.Combine(serverpath, file_name);

        System.IO.File.WriteAllBytes(file_name, file);

        // The bytes are written to disk and reopened so NativeExcel can load them. The workbook is
        // then saved in xlWorkbookNormal format to a memory stream and copied into buffer.
        NativeExcel.IWorkbook irk = Factory.OpenWorkbook(file_name);
        System.IO.Stream stream = new System.IO.MemoryStream();
        irk.SaveAs(stream, NativeExcel.XlFileFormat.xlWorkbookNormal);



        byte[] buffer = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(buffer, 0, (int)stream.Length);
        stream.Close();
        // Errors while deleting the temporary file are swallowed, so the download still proceeds.
        try
        {
            if (System.IO.File.Exists(file_name))
                System.IO.File.Delete(file_name);
        }
        catch
        {

        }

        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
        Response.AddHeader("Content-Disposition", "attachment;filename=" + sFilename);
        // The loaded workbook is written straight to the response under the session's sFilename.
        irk.SaveAs(Response.OutputStream);
        Response.End();
    }

    /// @brief This function help in getting exact file name based on user
    /// @date 21 Sep 2015
    /// @return None
    private string get_REMOTE_ADDR()
    {
        string client_ip = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string parsed = "";
        string[] sp = null;

        if (client_ip.Contains("."))
        {
            sp = client_ip.Split('.');
            parsed = sp[sp.Length - 1].ToString();
        }
        else
            if (client_ip.Contains(":"))
            {
                sp = client_ip.Split(':');
                parsed = sp[sp.Length - 1].ToString();
            }
            else
                parsed = client_ip;
        return parsed;
    }

    /// @brief This function help in contentType,filename and RTF body before response ended
    /// @date 21 Sep 2015
    /// @param sFilename filename with right format extension
    /// @param retval RTF HTML content
    /// @return None
    private void CloseRTF(string sFilename, string retval)
    {
        // Both keys are cleared so the content is served once, while sFilename stays in session.
        if (Session["sRtfVal"] != null)
            Session.Remove("sRtfVal");

        if (Session["sXLVal"] != null)
            Session.Remove("sXLVal");

        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        // Flushing sends the headers before the body is written.
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    /// @brief This function help in preparing filename for excel export and for downloading excel file
    /// @date 21 Sep 2015
    /// @return None
    private void ExcelExport()
    {
        string sFileName = "clt.xls";

        // The bytes are read before the key is removed, so clearing the session does not lose
        // them.
        Byte[] excelFile = (Byte[])Session["ExcelExcel"];

        if (Session["sRtfVal"] != null)
            Session.Remove("sRtfVal");
        if (Session["sXLVal"] != null)
            Session.Remove("sXLVal");
        if (Session["ExcelExcel"] != null)
            Session.Remove("ExcelExcel");
        // With no workbook in session, the method returns after clearing the keys and writes
        // nothing.
        if (excelFile == null)
            return;
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFileName + "\"");
        Response.Flush();

        Response.BinaryWrite(excelFile);
        Response.End();
    }
}
