/*
 * Accepts a file upload and reports the outcome as plain text. Codeno and AssYear from the request
 * pick a data directory. ActionType then chooses the path. "getFiles" saves a certificate PDF and
 * records it through the Gstcertificate controller, after setting the shared static HandlerCommon
 * fields. "RP" saves a return file, works out a quarter number and registers the file through
 * DMSFunction. Any exception becomes an "error:" reply instead of a failed page.
 */
using System;
using System.Web;
using System.Collections.Specialized;
using System.IO;
using GSTExtLib.Utility;
using GstHandler;


public partial class BrineVik_Gstcertificate : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string result = "";
        try
        {
            // Request.Params merges query string, form, cookie and server values. A missing key
            // gives null, so the ToString calls throw and the request answers with an error.
            NameValueCollection nvc = new NameValueCollection(Request.Params);            
            string codeno = nvc["Codeno"].ToString();
            string assyear = nvc["AssYear"].ToString();
            string pDirectory = Util.GetPDataDirectory(codeno, assyear);

            // Each unbraced else "NoFile" pairs with the file-count check. An unrecognised
            // ActionType matches neither branch and replies with an empty string.
            if (nvc["ActionType"].ToString() == "getFiles")
                if (Request.Files.Count > 0)
                {
                    int period = Convert.ToInt32(nvc["period"].ToString().Trim());
                    string formNo = Request.Form["Formno"].ToString().Trim();
                    string DeducteeGSTIN = Request.Form["DeducteeGSTIN"].ToString().Trim();
                    string DeducteeTradename = Request.Form["DeducteeTradename"].ToString().Trim();
                    string DeducteeName = Request.Form["DeducteeName"].ToString().Trim();
                    // Codeno "A1", AssYear "2023", period 5 and GSTIN "X" give
                    // "GSTR7A_Cert_A1_2023_5_X.pdf".
                    string fileName = "GSTR7A_Cert_" + codeno + "_" + assyear + "_" + period.ToString() + "_" + DeducteeGSTIN + ".pdf";
                    string destinationPath = CombineInDirectory(pDirectory, fileName);
                    // Deleting first lets a re-upload for the same period and deductee replace the
                    // earlier file.
                    if (File.Exists(destinationPath)) File.Delete(destinationPath);
                    Request.Files[0].SaveAs(destinationPath);
                    // These static fields are assigned before the controller is created and save
                    // is called.
                    Handler.HandlerCommon.codeno = codeno;
                    Handler.HandlerCommon.nvc = nvc;
                    GstHandler.Controller.Gstcertificate gst = new GstHandler.Controller.Gstcertificate();
                    gst.save(formNo, DeducteeGSTIN, DeducteeTradename, DeducteeName, fileName);
                    result = "done";
                }
                else
                    result = "NoFile";
            else if (nvc["ActionType"].ToString() == "RP")
                if (Request.Files.Count > 0)
                {
                    int period = Convert.ToInt32(nvc["period"].ToString().Trim());
                    // This branch reads the form number through Params under the key "formmo", not
                    // from Form["Formno"].
                    string formNo = nvc["formmo"].ToString().Trim();
                    string Extension = Request.Form["Extension"].ToString().Trim();
                    int QTRNo = 0;

                    if (formNo == "4" || formNo == "CMP08")
                    {
                        // Period 21, 22 and 23 give quarters 1, 2 and 3. Any other period gives 4.
                        QTRNo = period == 21 ? QTRNo = 1 : period == 22 ? QTRNo = 2 : period == 23 ? QTRNo = 3 : QTRNo = 4;
                    
                    }
                    else if (formNo == "9" || formNo.ToLower() == "9a" || formNo.ToLower() == "9c" || formNo.ToLower() == "4x")
                    {
                        // These forms always use period 3 and quarter 4, so their file name ends
                        // in "_3".
                        period = 3;
                        QTRNo = 4;
                    }
                    else
                    {
                        // Months map to quarters starting from April, so 4–6 gives 1 and 1–3 gives
                        // 4. A period outside 1–12 leaves QTRNo at 0.
                        switch (period)
                        {
                            case 4:
                            case 5:
                            case 6:
                                QTRNo = 1;
                                break;
                            case 7:
                            case 8:
                            case 9:
                                QTRNo = 2;
                                break;
                            case 10:
                            case 11:
                            case 12:
                                QTRNo = 3;
                                break;
                            case 1:
                            case 2:
                            case 3:
                                QTRNo = 4;
                                break;
                        }
                    }
                    string docname = "GSTR" + formNo;
                    if (formNo == "CMP08") docname = formNo;
                    // Form "3B", period 5 and Extension ".pdf" give "GSTR3B_Return_A1_2023_5.pdf".
                    // Extension is appended exactly as sent.
                    string fileName = docname + "_Return_" + codeno + "_" + assyear + "_" + period.ToString() + Extension;
                    string destinationPath = CombineInDirectory(pDirectory, fileName);
                    if (File.Exists(destinationPath)) File.Delete(destinationPath);
                    Request.Files[0].SaveAs(destinationPath);
                    // PDFs are registered with category "3" and every other extension with "4".
                    // The other arguments are the same in both calls.
                    if (Extension.ToLower() == ".pdf")
                    {
                        EvraNia.CommFunctions.DMSFunction docCoffice;
                        docCoffice = new EvraNia.CommFunctions.DMSFunction();
                        docCoffice.InsertDocDetailGst(codeno, "3", assyear.ToString(), "GST", fileName, "", "N", QTRNo, docname, period);
                    }
                    else
                    {
                        EvraNia.CommFunctions.DMSFunction doc;
                        doc = new EvraNia.CommFunctions.DMSFunction();
                        doc.InsertDocDetailGst(codeno, "4", assyear.ToString(), "GST", fileName, "", "N", QTRNo, docname, period);
                    }
                    result = "done";

                }
                else
                    result = "NoFile";
        }
        catch (Exception ex)
        {
            result = "error:" + ex.Message;
        }

        // Clearing drops any page markup so the reply holds only the result text. End stops
        // further page processing.
        Response.Clear();
        Response.Write(result);  
        Response.End();
    }

    /// <summary>
    /// Rejects any name that carries directory parts. For example, "..\x.pdf" reduces to "x.pdf",
    /// so the check throws and the caller replies with an error.
    /// </summary>
    private static string CombineInDirectory(string directory, string fileName)
    {
        if (fileName != Path.GetFileName(fileName))
            throw new ArgumentException("Invalid file name.");
        return Path.Combine(directory, fileName);
    }
}
