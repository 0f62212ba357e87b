/*
 * Handles page requests for GST work: it loads, saves and deletes document templates, prints or
 * mails GSTR-3B output, and imports GSTR-3B data from spreadsheets, JSON uploads, zipped files or
 * a posted JSON body. Each handler reads its inputs from requestParams and the session key
 * GstCodeNo. Each then ends by passing one string, often a small JSON object with a status field,
 * to writeToEnd, or by writing directly to Response. Database work goes through ClsComnFunAll
 * helpers with name/value parameter arrays, except the template save, which opens its own
 * SqlConnection and transaction. The JSON import paths share one pipeline: GetGstr3B_Blank fetches
 * empty table shapes, Convert3bDataToTabls fills them from the deserialized GSTR3bGet object, and
 * a bulk delete-and-insert writes them back.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Text;

using System.IO;
using EvraNia; 


using GSTREFiling; 

using GstReporting;
using EvraNia.CommFunctions;

public partial class BrineVik_servicepage : System.Web.UI.Page, IRequiresSessionState
{

    /// <summary>
    /// Returns through writeToEnd the HTML of one stored template with the merge fields allowed for
    /// its tag type, or the exception message if anything fails. When the lookup finds no row, the
    /// response is an empty string.
    /// </summary>
    public void LoadAddEditTemplete()
    {
        TempleteCommon tmpltcommon = new TempleteCommon();
         string mergeField = string.Empty;
        DataSet ds = new DataSet();
        int tmpletId = 0;
        string codeNo = string.Empty;
        string tagtype = string.Empty;
        string tmplttype = string.Empty;
        string str = string.Empty;
        string tagfield = string.Empty;

        string htmlTemplet = string.Empty;
        try
        {
            // Session["GstCodeNo"] must be set; if it is missing, ToString throws and the client
            // receives the exception text instead of HTML.
            codeNo = Session["GstCodeNo"].ToString();
            tagtype =requestParams["tagType"];
            tmpletId = Convert.ToInt32(requestParams["tmpltId"]);
            tmplttype = requestParams["tmpltTyp"];

            // Each known tag type maps to its own tilde-separated list of merge field names; any
            // other value leaves the list empty, so the template is rendered with no merge fields
            // offered.
            switch (tagtype)
            {
                case "INV":
                    tagfield = "ClientName~ClientAddress~ClientMailId~ClientGSTIN~InvoiceNo~IRNNO~ACKNO~ACKDATE~InvoiceDate~ShippingNo~ShippingDate~ReverseCharge~Remark~ClientState~ClientStateCode~InvoicePos~BillParty_Name~BillParty_Address~BillParty_GSTIN~BillParty_State~BillParty_Code~PONO~PODATE~Port_Code~ShipParty_Name~ShipParty_Address~ShipParty_GSTIN~ShipParty_State~ShipParty_Code~Transporter_Mode~Transporter_Name~Transporter_ID~VehicleNo~BillOfLadingNo~BillOfLadingDate~GrandTotalinWords~Remark~BankAccNo~BankIFSCCode~BankName~BankAdd";
                    break;
                case "CDN":
                    tagfield = "ClientName~ClientAddress~ClientMailId~ClientGSTIN~InvoiceNo~InvoiceDate~DocumentNo~IssueDate~NoteType~ReasonForIssue~Remark~BillParty_Name~BillParty_Address~BillParty_GSTIN~BillParty_State~BillParty_Code~ShipParty_Name~ShipParty_Address~ShipParty_GSTIN~ShipParty_State~ShipParty_Code~Transporter_Mode~Transporter_Name~Transporter_ID~VehicleNo~BillOfLadingNo~BillOfLadingDate~GrandTotalinWords~OthChr";
                    break;
                case "AdvRecv":
                    tagfield = "ClientName~ClientAddress~ClientMailId~ClientGSTIN~Name~Address~GSTIN~VoucherNo~VoucherDate~StateName~StateCode~Transporter_Mode~Transporter_Name~Transporter_ID~VehicleNo~BillOfLadingNo~BillOfLadingDate~GrandTotalinWords~Remark";
                    break;
                case "BillSupply":
                    tagfield = "ClientName~ClientAddress~ClientMailId~ClientGSTIN~InvoiceNo~InvoiceDate~ShippingNo~ShippingDate~ClientState~ClientStateCode~BillParty_Name~BillParty_Address~BillParty_GSTIN~BillParty_State~BillParty_Code~ShipParty_Name~ShipParty_Address~ShipParty_GSTIN~ShipParty_State~ShipParty_Code~Transporter_Mode~Transporter_Name~Transporter_ID~VehicleNo~BillOfLadingNo~BillOfLadingDate~GRDTOTAL~GrandTotalinWords~Remark";
                    break;
                default:
                    tagfield = string.Empty;
                    break;
            }
            //manage separators

            mergeField = sortMergeField(tagfield);
            

            
            CommonFunctions = new ClsComnFunAll();
            // The action value is what lets this one procedure serve the read here as well as the
            // save and delete handlers below.
            object[,] conn = { { "codeno", codeNo }, { "tag_type", tagtype }, { "tmplt_id", tmpletId }, { "tmplt_type", tmplttype }, { "action", "get_tmpltfrmt_byId" } };
            ds = CommonFunctions.FillDataset_Comm("usp_gst_gettmpltfrmt", 99, 0, conn);


          
            string strPrdlist = "";
            byte[] byteContent = null;
                if (ds.Tables[0].Rows.Count > 0)
                {
                  string   tmplt_name = ds.Tables[0].Rows[0]["tmplt_name"].ToString();
                    // For type "ut", compared case-insensitively, the template bytes come straight
                    // from the tmplt_file column; for any other type that column holds a file name
                    // under ~/BrineVik/Format/ on the server.
                    if (tmplttype.ToLower() == "ut")
                        byteContent = (byte[])ds.Tables[0].Rows[0]["tmplt_file"];
                    else
                    {
                        string fname = ds.Tables[0].Rows[0]["tmplt_file"].ToString();
                        string fullpath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + fname);
                        // A missing file leaves byteContent null, and the null is still passed on
                        // to GetObjectHTMLNew.
                        if (System.IO.File.Exists(fullpath))
                        {
                            byteContent = System.IO.File.ReadAllBytes(fullpath);
                        }
                    }

                    htmlTemplet = tmpltcommon.GetObjectHTMLNew(byteContent, strPrdlist, mergeField);
                }
            
        }
        catch (Exception ex)
        {
            htmlTemplet = ex.Message;
        }
        writeToEnd(htmlTemplet);
    }
    public void SaveTempleteData()
    {
        DataSet ds = new DataSet();
        int tmpletId = 0;
        string temptname =  string.Empty;

        string codeNo = string.Empty;
        string tagtype = string.Empty;
        string action = string.Empty;

        int ret_status = 0;
        string sBneva = string.Empty;
        string spostdata = string.Empty;


        string retval =  string.Empty;
        try
        {

            sBneva = DateTime.Now.ToString();
            sBneva = (Convert.ToDateTime(sBneva)).ToString("dd-MMM-yyyy");
           
       
            #region this code convert a base64 string to binary

            // Request.Form.ToString() returns the whole form body in encoded form, so the entire
            // posted body is treated as one Base64 value and the client must send nothing else.
            spostdata = Request.Form.ToString();
            spostdata = System.Web.HttpUtility.UrlDecode(spostdata);

            //due to url decode all + is replace by space character
            // with following line # replace by "+"
            spostdata = spostdata.Replace('#', '+');
            // An empty body decodes to an empty array, the save below is skipped and the response
            // is an empty string; malformed Base64 throws here and its message is returned.
            byte[] byteContent = Convert.FromBase64String(spostdata);

            #endregion this code convert a base64 string to binary

            //------------------------------------------
              codeNo = Session["GstCodeNo"].ToString();
               tagtype   =    requestParams["tagType"];
              tmpletId = Convert.ToInt32(requestParams["tmpltId"]);
              temptname  =   requestParams["templetename"];
              action = requestParams["addeditaction"];
            //------------------------------------------
              if (spostdata.Length > 0)
              {
                  // The save opens its own connection so that the command, the commit and the
                  // rollback all share one SqlTransaction.
                  string
            connstr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                  using (SqlConnection conn = new SqlConnection(connstr))
                  {
                      conn.Open();
                      using (SqlTransaction trans = conn.BeginTransaction())
                      {
                          try
                          {


                              SqlCommand Cmd = new SqlCommand("usp_gst_gettmpltfrmt", conn, trans);
                              Cmd.CommandType = CommandType.StoredProcedure;
                              Cmd.Parameters.Add(new SqlParameter("@codeno", codeNo));
                              Cmd.Parameters.Add(new SqlParameter("@tag_type", tagtype));
                              Cmd.Parameters.Add(new SqlParameter("@tmplt_id", tmpletId));
                              Cmd.Parameters.Add(new SqlParameter("@tmplt_name", temptname));
                              Cmd.Parameters.Add(new SqlParameter("@tmplt_file", byteContent));
                              Cmd.Parameters.Add(new SqlParameter("@addeditaction", action));
                              Cmd.Parameters.Add(new SqlParameter("@action", "save_tmpltfrmt"));
                              Cmd.Parameters.Add(new SqlParameter("@retval", SqlDbType.Int));
                              Cmd.Parameters["@retval"].Direction = ParameterDirection.Output;

                              // ExecuteNonQuery returns the affected row count. Only a positive
                              // count commits and reads the @retval output, so a call that changes
                              // no rows is rolled back and reported as "failed~".
                              int i = Cmd.ExecuteNonQuery();
                              if (i > 0)
                              {
                                  trans.Commit();
                                   ret_status = (int)Cmd.Parameters["@retval"].Value;
                                  retval=  "success~"+ret_status;
                              }
                              else
                              {
                                  trans.Rollback();
                                  retval = "failed~";
                              }
                          }
                          catch (Exception ex)
                          {
                              // Any error inside the transaction rolls back before the exception
                              // reaches the outer catch, which turns it into the response text.
                              trans.Rollback();
                              throw ex;
                          }
                      }
                      conn.Close();
                  }
              }
          }

        catch (Exception ex)
        {
            retval= ex.Message;
        }
        writeToEnd(retval);
    }

    /// <summary>
    /// Deletes one template by code number, tag type and id and replies with a JSON status. Success
    /// is reported whenever the procedure call returns without an exception, whatever the number of
    /// rows removed.
    /// </summary>
    public void DeleteTempleteData()
    {
        string retMsg = string.Empty;

        int tmpletId = 0;
        string codeNo = string.Empty;
        string tagType = string.Empty;
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
             tagType =requestParams["tagType"];
             // Here the id key is "tmpletid", spelled differently from the "tmpltId" key read by
             // the load and save handlers.
             tmpletId = Convert.ToInt32(requestParams["tmpletid"]);

            CommonFunctions = new ClsComnFunAll();
            object[,] conn = { { "codeno", codeNo }, { "tag_type", tagType }, { "tmplt_id", tmpletId }, { "action", "delete_template" } };

            CommonFunctions.ExecNonQry_Comm("usp_gst_gettmpltfrmt", 99, 0, conn);

            retMsg = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            retMsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(retMsg);
    }

    #region "Print GST R3B "

    /// <summary>
    /// Produces the GSTR-3B return as RTF text and then does one of three things, depending on the
    /// sendmail and UtilInstal parameters. It returns the text, writes it raw to the response, or
    /// attaches a file to a mail and redirects to a mail screen.
    /// </summary>
    public void PrintGSTR3B()
    {
        string prtStr = string.Empty;

        int finyear=0;
        int month=0;

        string codeno =string.Empty;
        // Defaults: UtilInstal "1" returns the text through writeToEnd, and sendmail "0" means no
        // mail; each is overridden only when the request supplies the key.
        string utilStatus = "1";
        string sendMailStatus = "0";

        ClsGSTR3B_P gstr3b_p;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            month = Convert.ToInt32(requestParams["period"]);
            if (requestParams["UtilInstal"] != null)
                utilStatus = requestParams["UtilInstal"];
            if (requestParams["sendmail"] != null)
                sendMailStatus = requestParams["sendmail"];

            // The session code number is used whenever the session holds one. The codeno parameter
            // is used only when the session has none and the parameter is present. When neither
            // exists, ToString throws and the output becomes "E01failed".
            if (requestParams["codeno"] == null || Session["GstCodeNo"] != null)
                codeno = Session["GstCodeNo"].ToString();
            else
                codeno = requestParams["codeno"].ToString();

            string retFileMode =  requestParams["retFileMode"];

            gstr3b_p = new ClsGSTR3B_P(finyear, month, codeno);
            // Any failure while building the RTF, including unparsable finyear or period values,
            // becomes the fixed text "E01failed", which then flows through the same output or mail
            // branch.
            prtStr = gstr3b_p.PrintRTF();
        }
        catch (Exception) { prtStr = "E01failed"; }

        if (sendMailStatus == "0")
        {
            if (utilStatus == "1")
            {
                writeToEnd(prtStr);
            }
            else
            {
                // When UtilInstal is not "1", the RTF is also stored in the session under
                // sFilename and sRtfVal and then written raw; Response.End stops further page
                // processing.
                Session["sFilename"] = "clt.rtf";
                Session["sRtfVal"] = prtStr;

                Response.Clear();
                Response.Write(prtStr);
                Response.End();
            }
        }
        else
        {
            // Mailing first looks for a PDF already saved in the client's data directory for that
            // year, named from code number, year and month: codeno 7, finyear 10 and month 3 give
            // GSTR3B_Return_7_10_3.pdf.
            string fileDir = GSTExtLib.Utility.Util.GetPDataDirectory(codeno, finyear.ToString());
            string NewFilename = "GSTR3B_Return_" + codeno + "_" + finyear + "_" + month + ".pdf";
            string GSTR3FileName = Path.Combine(fileDir, NewFilename);

            // IsUnderFolder keeps the combined path inside fileDir, since codeno can come from the
            // request.
            if (IsUnderFolder(fileDir, GSTR3FileName) && System.IO.File.Exists(GSTR3FileName))
            {
                byte[] pdfbytes = System.IO.File.ReadAllBytes(GSTR3FileName);

                if (pdfbytes == null) return;

                // The mail object is fully built, stored in the session under Co_Mail, and only
                // then is Redirect called; the body shows the year as F-(F+1), so finyear 10
                // prints 10-11.
                EvraNia.CoMailer.MailUtil util = new EvraNia.CoMailer.MailUtil(codeno);
                util.Subject = getCompname(codeno) + " : Please find GSTR-3b File";
                util.Header = "Dear Sir/Madam,";
                util.Body = "Please Check GSTR-3B File for the Year " + finyear + "-" + (finyear + 1);
                util.Footer = "By BrineVik";
                util.AddFile(pdfbytes, "Gstr3B.pdf");
                util.MailFrom = "BrineVik";
                Session["Co_Mail"] = util;
                util.Redirect("~/BrineVik/GSTR1/outwardspdetails.htm", "~/BrineVik/GSTR1/outwardspdetails.htm", -1);
            }
            else
            {
                // With no saved PDF, the RTF text (or "E01failed") is encoded to bytes and
                // attached as Gstr3BDisplay.rtf, and the redirect goes to the GSTR-3B page instead
                // of the outward supplies page.
                byte[] dataBytes = System.Text.Encoding.ASCII.GetBytes(prtStr);
                EvraNia.CoMailer.MailUtil util = new EvraNia.CoMailer.MailUtil(codeno);
                util.Subject = getCompname(codeno) + " : Please find GSTR-3b File";
                util.Header = "Dear Sir/Madam,";
                util.Body = "Please Check GSTR-3B File for the Year " + finyear + "-" + (finyear + 1);
                util.Footer = "By BrineVik";
                util.AddFile(dataBytes, "Gstr3BDisplay.rtf"); 
                util.MailFrom = "BrineVik";
                Session["Co_Mail"] = util;
                util.Redirect("~/BrineVik/Gstr_3B.htm", "~/BrineVik/Gstr_3B.htm", -1);
            }
        }
    }

    /// <summary>
    /// Resolves both paths to absolute form, forces a trailing separator on the root, then checks
    /// the prefix ignoring case. The separator stops sibling folders from matching: root C:\data
    /// becomes C:\data\, so C:\data2\x fails, and C:\data\..\x resolves to C:\x and fails too. An
    /// empty base means the current directory.
    /// </summary>
    private static bool IsUnderFolder(string baseFolder, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Sends retval as a plain-text download named sFilename; Flush pushes the headers out before
    /// the body is written, and Response.End ends the request.
    /// </summary>
    private void CloseRTF(string sFilename, string retval)
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition",
                           "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }
    /// <summary>
    /// Follows the same output and mail flow as PrintGSTR3B, for the computation report built with
    /// the requested FormNo. Here the code number always comes from the session, and the mail
    /// branch always attaches the RTF text.
    /// </summary>
    public void PrintGSTR3Bcomputation()
    {
        string prtStr = string.Empty;

        int finyear = 0;
        int month = 0;

        string codeno = string.Empty;
        string sendMailStatus = "0";
        string formno = string.Empty;
        // sendmail is read before the try block, so a failed build still follows the chosen mail
        // or output branch, with "E01failed" as the content.
        if (requestParams["sendmail"] != null)
            sendMailStatus = requestParams["sendmail"];

        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            month = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            // A missing FormNo key throws here and yields "E01failed".
            formno = requestParams["FormNo"].ToString();
            ClsGSTR3B_computation gstr3b_p = new ClsGSTR3B_computation(finyear, month, codeno);
            
            gstr3b_p.Formno = formno;
            prtStr = gstr3b_p.PrintRTF();
        }
        catch (Exception)
        {
            prtStr = "E01failed";
        }

        string utilStatus = "1";
        if (requestParams["UtilInstal"] != null)
            utilStatus = requestParams["UtilInstal"].ToString();

        if (sendMailStatus == "0")
        {
            if (utilStatus == "1")
            {
                writeToEnd(prtStr);
            }
            else
            {
                Session["sFilename"] = "clt.rtf";
                Session["sRtfVal"] = prtStr;

                Response.Clear();
                Response.Write(prtStr);
                Response.End();
            }
        }
        else
        {
            byte[] dataBytes = System.Text.Encoding.ASCII.GetBytes(prtStr);
            EvraNia.CoMailer.MailUtil util = new EvraNia.CoMailer.MailUtil(codeno);
            util.Subject = getCompname(codeno) + " : Please find GSTR-3b computation File";
            util.Header = "Dear Sir/Madam,";
            util.Body = "Please Check GSTR-3B computation File for the Year " + finyear + "-" + (finyear + 1);
            util.Footer = "By BrineVik";
            util.AddFile(dataBytes, "Gstr3Bcomputation.rtf");
            util.MailFrom = "BrineVik";
            Session["Co_Mail"] = util;
            util.Redirect("~/BrineVik/Gstr_3B.htm", "~/BrineVik/Gstr_3B.htm", -1);
        }

    }
    #endregion  Print GST R3B

    /// <summary>
    /// Imports GSTR-3B data in one of two modes, chosen by whether a codeno parameter is present.
    /// With it, the file identified by emailUniqueId is bulk-imported. Without it, the first
    /// uploaded file is imported as JSON or as a spreadsheet according to its extension.
    /// </summary>
    public void GSTR3BExcelImport()
    {
        string retMsg = string.Empty;


        int finyear = 0;
        int month = 0;

        string codeno = string.Empty;
        string filePath = string.Empty;
        int emailUniqueId = 0;
        ClsServCommon scmm = new ClsServCommon();
        string fileType = string.Empty;
        try
        {
            finyear = Convert.ToInt32(requestParams["finyear"]);
            month = Convert.ToInt32(requestParams["period"]);

            if (requestParams["codeno"] != null)      //Get Json GetApi
            {
                // In this mode the session code number still wins over the parameter when both
                // exist.
                codeno = Session["GstCodeNo"] != null ? Session["GstCodeNo"].ToString() : requestParams["codeno"];

                emailUniqueId = Convert.ToInt32(requestParams["emailUniqueId"]);
                filePath = MapPath("");

                retMsg = scmm.Bulk_GSTR3BExcelImport(finyear, month, codeno, emailUniqueId,
                            filePath);
            }
            else
            {
                //Get Excel 
                codeno = Session["GstCodeNo"].ToString();

                // With no upload, the failure JSON is written at once and the method returns,
                // skipping the final write.
                if (Request.Files.Count == 0)
                {
                    retMsg = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
                    writeToEnd(retMsg);

                    retMsg = "";
                    return; 
                }
                

                // The extension is the text after the last dot: "a.b.JSON" gives "JSON", which
                // matches after ToLower. A name with no dot yields the whole name and goes to the
                // spreadsheet importer.
                string[] FileExtn = Request.Files[0].FileName.Split('.');
                if (FileExtn.Length > 0)
                    fileType = FileExtn[FileExtn.Length - 1];
                if (fileType.ToLower() == "json")
                    retMsg = gstr3BJsonImport();

                else
                    retMsg = scmm.New_GSTR3BExcelImport(finyear, month, codeno, Request, fileType);
            }
        }
        catch (Exception ex)
        {
            retMsg = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retMsg);
    }
    

    #region "GSTR3B Excel and Json IMport "

    /// <summary>
    /// Checks an uploaded GSTR-3B JSON file against the current client and period and records field
    /// errors in tblError. On success it replaces the stored data for that month. It returns a JSON
    /// status string rather than writing it.
    /// </summary>
    public string gstr3BJsonImport()
    {
        string retMsg = string.Empty;
        string codeno = "", compGSTIN = "";
        if (Request.Files.Count == 0)
        {
            retMsg = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            return retMsg;
        }
        try
        {
            // The session lookup throws when GstCodeNo is absent; the catch then falls back to a
            // codeno request parameter, leaving codeno empty if that is missing too.
            codeno = Session["GstCodeNo"].ToString();
        }
        catch 
        {
           if (Request.Params["codeno"] != null)
                codeno = Request.Params["codeno"];

        }

        try
        {
            EvraNia.Coffice cof = new EvraNia.Coffice();
            // The GSTIN on the client's detail row is the reference that the file's gstin must
            // match.
            DataRow dr = cof.GetClientDetailDro("Name", codeno.ToString(), 0);
            compGSTIN = dr["GSTIN"].ToString(); 


            System.IO.Stream stream = Request.Files[0].InputStream;
            StreamReader sr = new StreamReader(stream);
            string json1 = sr.ReadToEnd();
            sr.Close();

            GSTRJsonGet.GSTR3bGet gstr3bget = Newtonsoft.Json.JsonConvert.DeserializeObject<GSTRJsonGet.GSTR3bGet>(json1);

            string gstin = gstr3bget.gstin == null ? "" : gstr3bget.gstin.ToString();
            // A five-character ret_period gains a leading zero so the month is always its first
            // two characters: "31234" becomes "031234" and gives month "03".
            string Period = gstr3bget.ret_period == null ? "" : gstr3bget.ret_period.Length == 5 ? "0" + gstr3bget.ret_period.ToString() : gstr3bget.ret_period.ToString();

            if (gstin == "" || Period == "")
            {
                retMsg = "{ \"status\":\"failed\", \"data\":\"GSTIN and ret_period in Json GSTR-3B required....!!!\"}";
                return retMsg;
            }
            string Monthselect = Period.Substring(0, 2);
            string StateCodeselect = gstin.Substring(0, 2);

            // The month is compared as text with the period parameter, so the request must send
            // two digits: "03" matches, "3" does not.
            if (requestParams["period"] != Monthselect)
            {
                retMsg = "{ \"status\":\"failed\", \"data\":\"Period in Json GSTR-3B (" + Monthselect + ") not match with current period (" + requestParams["period"].ToString() + ")\"}";
                return retMsg;
            }
            if (gstin.ToUpper() != compGSTIN.ToUpper())
            {
                retMsg = "{ \"status\":\"failed\", \"data\":\"GSTIN in Json GSTR-3B (" + gstin.ToString() + ") not match with current party GSTIN (" + compGSTIN + ")\"}";
                return retMsg;
            }

            if (gstr3bget != null)
            {
                string valiError = "";
                int TotalRec = 0;

                // At least one of the six top-level sections must be present, otherwise the file
                // is rejected.
                if (gstr3bget.sup_details == null && gstr3bget.inter_sup == null && gstr3bget.itc_elg == null && gstr3bget.inward_sup == null && gstr3bget.tx_pmt == null && gstr3bget.intr_ltfee == null)
                {
                    retMsg = "{ \"status\":\"failed\", \"data\":\"Select Correct File.!\"}";
                    return retMsg;

                }

                // Within this method only inter_sup.unreg_details entries are checked. Each entry
                // increments TotalRec, so the row number in an error is the entry's 1-based
                // position in that list.
                if (gstr3bget.inter_sup != null)
                {
                    if (gstr3bget.inter_sup.unreg_details != null)
                        foreach (GSTRJsonGet.UnregDetail u in gstr3bget.inter_sup.unreg_details)
                        {
                            TotalRec++;
                            valiError = "";
                            valiError = valiError + ((u.pos == null) ? "pos is Missing...!!!" : "");

                            if (valiError != "") inserterror("inter_sup >>  unreg_details ", TotalRec, valiError);
                        }
                }

                // Any recorded error blocks the whole import; nothing is written unless tblError
                // is empty.
                if (tblError.Rows.Count == 0)
                {
                    DataSet json_import = new DataSet();

                    // The year comes from the finYear key, while the month comes from the file,
                    // already checked against the request.
                    int finyear = Convert.ToInt32(requestParams["finYear"]);
                    DataSet dsstruct = GetGstr3B_Blank(finyear, Convert.ToInt32(Monthselect), codeno);
                    // Convert3bDataToTabls fills the blank structure from the JSON and also builds
                    // json_import through its ref parameter; both go to
                    // DeleteInsertBulkData_JsonImp for that year, month and client.
                    DataSet dstemp = Convert3bDataToTabls(dsstruct, gstr3bget, Convert.ToInt32(Monthselect), codeno, ref json_import);
                    DeleteInsertBulkData_JsonImp(dstemp, finyear, Convert.ToInt32(Monthselect), codeno, json_import);

                    retMsg = "{ \"status\":\"success\"}";
                }
                else
                {
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                    settings.Formatting = Newtonsoft.Json.Formatting.None;
                    settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

                    DataSet dsSTResult = new DataSet();
                    // The error table is wrapped in a DataSet so Newtonsoft serializes it as an
                    // object keyed by the table name, with one array entry per error row.
                    dsSTResult.Tables.Add(tblError);

                    retMsg = Newtonsoft.Json.JsonConvert.SerializeObject(dsSTResult, settings);
                    retMsg = "{\"status\":\"invalid\", \"data\": " + retMsg + "}";
                }

            }


        }
        catch (Exception ex)
        {
            retMsg = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        return retMsg;

    }

    /// <summary>
    /// Appends one error row. When tblError has no columns yet, it is first replaced by a new
    /// XlError table with sheet, row and message columns, so the first error sets up the schema.
    /// tblError must not be null, since its Columns are read before any replacement.
    /// </summary>
    void inserterror(string Error_Sheet, int Error_Row, string Error_Msg)
    {
        if (tblError.Columns.Count <= 0)
        {
            tblError = new DataTable();
            tblError.TableName = "XlError";
            tblError.Columns.Add(new DataColumn("Error_Sheet"));
            tblError.Columns.Add(new DataColumn("Error_Row"));
            tblError.Columns.Add(new DataColumn("Error"));
        }
        DataRow dr = tblError.NewRow();
        dr["Error_Sheet"] = Error_Sheet;
        dr["Error"] = Error_Msg;
        dr["Error_Row"] = Error_Row;
        tblError.Rows.Add(dr);
    }

    /// <summary>
    /// Imports a return spreadsheet from a zip file: the zip is extracted into
    /// Postxls\&lt;codeno&gt; under the page folder, and the named workbook is handed to
    /// ClsXLimport.
    /// </summary>
    private void GSTRXlsImport()
    {
        string retMsg = "OK";
        try
        {
            string codeno = Session["GstCodeNo"] != null ? Session["GstCodeNo"].ToString() : requestParams["codeno"];
            ClsServCommon ccm = new ClsServCommon();
            string zipfile = ccm.GetEmailZipFilePath(Convert.ToInt32(requestParams["emailUniqueid"]), Convert.ToInt32(requestParams["finYear"]), Server.MapPath(""));

            string pBase = MapPath("") + "\\Postxls";
            string pSource = pBase + "\\" + codeno;
            // Both checks reject values that would move the path out of its folder, such as a
            // codeno of ..\x; the exception text becomes the Error response.
            if (!IsUnderFolder(pBase, pSource))
                throw new InvalidOperationException("Invalid code number.");
            GSTExtLib.Utility.Util.ExtractZip(zipfile, pSource);

            string Ext = ".xls";
            string pFullFileName = pSource + "\\" + requestParams["ReturnType"] + Ext;
            if (!IsUnderFolder(pSource, pFullFileName))
                throw new InvalidOperationException("Invalid return type.");
            // Tries ReturnType.xls first and falls back to .xlsx; the importer receives whichever
            // extension was chosen.
            if (!System.IO.File.Exists(pFullFileName))
            {
                Ext = ".xlsx";
                pFullFileName = pSource + "\\" + requestParams["ReturnType"] + Ext;
            }

            Gst_XLimport.ClsXLimport ClsXLimport = new Gst_XLimport.ClsXLimport();
            // ReturnType GSTR1 maps to direction "out"; every other value is imported as "in".
            ClsXLimport.XLImport(codeno, requestParams["finyear"], requestParams["period"], requestParams["ReturnType"] == "GSTR1" ? "out" : "in", pFullFileName, Ext, Gst_XLimport.ClsXLimport.ExecutionSource.Web);

            retMsg = "{ \"status\":\"Complete\", \"data\":\"\"}";
        }
        catch (Exception ex)
        {
            retMsg = "{ \"status\":\"Error\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retMsg);
    }

    /// <summary>
    /// Takes GSTR-3B JSON posted as the raw request body and converts it into the 3B tables. It may
    /// compute and de-duplicate payment-of-tax offset rows, then replaces the stored data for the
    /// period and returns the converted tables as JSON.
    /// </summary>
    void Create3bTableByGetApiJson()
    {
        string retMsg = string.Empty;
        DataSet dsblankdata = new DataSet();
        DataSet dsdataset = new DataSet();
        DataSet dsSql = new DataSet(); 
        try
        {
            int finYear = Convert.ToInt32(requestParams["finyear"]);
            int Period = 0;
            string codeno = Session["GstCodeNo"].ToString();
            string filopt= requestParams["filopt"];
            string ins3BMainTble = requestParams["ins3BMainTble"];
            string shasPayOption = requestParams["WOTP"];



            // Quarterly filing ("qtrly") takes the period from qtrperiod; any other filopt value
            // takes it from period.
            if (filopt == "qtrly")
                Period = Convert.ToInt32(requestParams["qtrperiod"]);
            else
                Period = Convert.ToInt32(requestParams["period"]);

            string receivedData = string.Empty;
            using (StreamReader reader = new StreamReader(Request.InputStream))
            {
                receivedData = reader.ReadToEnd();
            }

            GSTRJsonGet.GSTR3bGet gstr3bget = Newtonsoft.Json.JsonConvert.DeserializeObject<GSTRJsonGet.GSTR3bGet>(receivedData);

            // A body that deserializes to null skips all database work, and the reply is success
            // with an empty data set.
            if (gstr3bget != null)
            {
                dsblankdata = GetGstr3B_Blank(finYear, Period, codeno);
                dsdataset = Convert3bDataToTabls(dsblankdata, gstr3bget, Period, codeno,ref dsSql);
                
                // Only with WOTP does Process3BPaymentOfTax get the chance to rewrite dsSql
                // through its ref parameter; otherwise dsSql holds what Convert3bDataToTabls
                // returned.
                if (shasPayOption == "WOTP")
                {

                    GSTR3BComman.G3BComman g3B = new GSTR3BComman.G3BComman(Period.ToString(),finYear,codeno);
                    g3B.Process3BPaymentOfTax(ref dsSql);

                        // De-duplication runs only when the first table has two or more rows. The
                        // data set is sent as XML, and if the procedure returns rows, dsSql is
                        // replaced by a single table named offsetlib. Any failure here is ignored
                        // and the unreduced dsSql is kept.
                        if (dsSql.Tables[0].Rows.Count > 1)
                        {
                        /* Delete duplicate rows (CB and CR entries) from the offsetlib table */
                        try
                        {
                            string dsoffset_xml = dsSql.GetXml();
                            DataSet dsDuplicateDeleted = DeleteDuplicateFromOffsetlib(finYear, dsoffset_xml);
                            if (dsDuplicateDeleted.Tables.Count > 0 && dsDuplicateDeleted.Tables[0].Rows.Count > 0)
                            {
                                dsDuplicateDeleted.Tables[0].TableName = "offsetlib";
                                DataTable dtoffset=  dsDuplicateDeleted.Tables[0].Copy();
                                dsSql = new DataSet();
                                dsSql.Tables.Add(dtoffset);
                            }                           

                        }
                        catch (Exception)
                        {

                       }
                    }
                }
                DeleteInsertBulkData(dsdataset, finYear, Period, codeno, dsSql);
                // SaveAllGetApiToSW runs only when ins3BMainTble is exactly "insin3Bmaintbl", and
                // only after the bulk replace.
                if (ins3BMainTble == "insin3Bmaintbl")
                    SaveAllGetApiToSW(finYear, codeno, Period);
                
               

            }


            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.Formatting = Newtonsoft.Json.Formatting.None;
            settings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;

            // The reply carries the converted tables in dsdataset, not the offset rows in dsSql.
            retMsg = Newtonsoft.Json.JsonConvert.SerializeObject(dsdataset, settings);
            retMsg = "{\"status\":\"success\", \"data\":" + retMsg + "}";
        }
        catch (Exception ex)
        {
            retMsg = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(retMsg);
    }
    #endregion  "GSTR3B Excel and Json IMport "

    /// <summary>
    /// Runs del_duplicate_offsetlib on the XML of the offset data in the given year's database and
    /// returns whatever rows the procedure sends back; errors propagate to the caller.
    /// </summary>
    private DataSet DeleteDuplicateFromOffsetlib(int finYear, string dsoffset_xml)
    {
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] conn = { { "xml", dsoffset_xml }, { "action", "del_duplicate_offsetlib" } };
            DataSet dsdatasettrans = CommonFunctions.FillDataset_Comm("usp_gst_del3Bdata_othcomm", GSTExtLib.DB.ID, finYear, conn);
            return dsdatasettrans;
        }
        catch (Exception)
        {
            throw;
        }
    }


    /// <summary>
    /// Fetches the empty GSTR-3B table shapes for a period and client, then names them by position
    /// so the conversion step can refer to them by section name.
    /// </summary>
    private DataSet GetGstr3B_Blank(int finYear, int period, string codeno)
    {
        DataSet DsRetTable = new DataSet();
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] conn = { { "period", period }, { "action", "getapi_blank3btbls" }, { "codeno", codeno } };

            DsRetTable = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", GSTExtLib.DB.ID, finYear, conn);
            if (DsRetTable.Tables.Count > 7)
            {
                //Adding Table Name
                DsRetTable.Tables[0].TableName = "point_3_1";
                DsRetTable.Tables[1].TableName = "point_3_2";
                DsRetTable.Tables[2].TableName = "point_4";
                DsRetTable.Tables[3].TableName = "point_5";
                DsRetTable.Tables[4].TableName = "point_5_1";
                DsRetTable.Tables[5].TableName = "point_6_1";
                DsRetTable.Tables[6].TableName = "point_6_2";
                DsRetTable.Tables[7].TableName = "point_3_2_list";
                DsRetTable.Tables[8].TableName = "statelist";
            }
            // A tenth table, when present, is named point_3_11.
            if (DsRetTable.Tables.Count > 9)
                DsRetTable.Tables[9].TableName = "point_3_11";
            return DsRetTable;

        }
        catch (Exception ex1)
        {
            throw ex1;
        }
    }
}
