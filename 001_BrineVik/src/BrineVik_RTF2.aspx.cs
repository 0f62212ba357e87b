/*
 * Writes a download prepared in session. Bytes under ExcelExcel take priority and are sent with a
 * type chosen from the sFilename value. Otherwise a non-empty sFilename and sRtfVal pair is sent
 * as a text/plain attachment. Each content key is removed from session once read.
 */
using System;

using System.Data.SqlClient;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Web.UI.WebControls.WebParts;

using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;


public class BrineVik_RTF2 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["ExcelExcel"] != null)
        {
            Download_ExcelFile();
        }
        else if (Session["sFilename"] != null && Session["sFilename"].ToString() != "" && Session["sRtfVal"] != null && Session["sRtfVal"].ToString() != "")
        {
            // Both values are removed before writing, so the same text is not offered again.
            string sFilename3 = Session["sFilename"].ToString();
            string retval2 = Session["sRtfVal"].ToString();
            Session.Remove("sFilename");
            Session.Remove("sRtfVal");
            CloseRTF(sFilename3, retval2);
        }
    }

    /// <summary>
    /// Needs sFilename in session alongside ExcelExcel; only the bytes are removed, so sFilename
    /// stays set.
    /// </summary>
    private void Download_ExcelFile()
    {
        string filename = Session["sFilename"].ToString();
        byte[] bytes = (byte[])Session["ExcelExcel"];
        Session.Remove("ExcelExcel");
        Response.Clear();
        // The type is picked by a substring of the lower-cased name, e.g. "Book.PDF" gives
        // application/pdf; anything not containing .pdf or .zip is sent as octet-stream.
        if (filename.ToLower().Contains(".pdf"))
        {
            Response.ContentType = "application/pdf";
        }
        else if (filename.ToLower().Contains(".zip"))
        {
            Response.ContentType = "application/x-zip-compressed";
        }
        else
        {
            Response.ContentType = "application/octet-stream";
        }
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filename + "\"");
        Response.Flush();
        Response.BinaryWrite(bytes);
        Response.End();
    }

    private void CloseRTF(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";


        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);

    }
}
