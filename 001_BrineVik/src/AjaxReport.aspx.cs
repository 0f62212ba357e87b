/*
 * Builds form reports for a numeric form id and writes them straight into the response. Stored
 * procedure results are gathered into a DataSet of named tables and passed to a report builder,
 * which returns RTF text. That text is written as-is, or as Base64 PDF when pdfflag asks for it.
 * With Blankform present, a stored RTF template from the Format folder is returned instead. For
 * form 8 with an uploaded file, signPdfFile turns the upload into a PDF in a folder keyed by the
 * session's GstCodeNo and the client address, zips it next to an XML descriptor, and answers with
 * JSON.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.Expressions;
using System.Web.SessionState;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxReport : System.Web.UI.Page,IRequiresSessionState
{
    /// <summary>
    /// Casts the context's profile to the default profile type, so it fails with an invalid cast if
    /// a different profile class is configured.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return (System.Web.HttpApplication)this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Copy of the request parameters, filled at the start of Page_Load; every data helper below
    /// reads FId, FY, PTyp, PId and SNo from it, so those helpers must run after Page_Load has
    /// filled it.
    /// </summary>
    private NameValueCollection _nC = new NameValueCollection();
    string UtilInstal = "1";
    /// <summary>
    /// Filled only by FormDataGSTR10 from the first GSTIN row; it stays empty for every other form
    /// id.
    /// </summary>
    string GSTIN_main = "";
    /// <summary>
    /// FormId comes from FId; Convert.ToInt32 gives 0 when FId is missing and throws on non-numeric
    /// text.
    /// </summary>
    int SrNo, FormId;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Disables response caching so each request regenerates the report rather than reusing an
        // earlier one.
        System.Web.HttpContext.Current.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
        _nC = new NameValueCollection(System.Web.HttpContext.Current.Request.Params);
        if (_nC["UtilInstal"] != null)
            UtilInstal = _nC["UtilInstal"].ToString();
        FormId = Convert.ToInt32(_nC["FId"]);

        string _Rpt = "";

        // Any Blankform value, even empty, selects the blank-template branch below; only its
        // absence builds a filled report.
        if (_nC["Blankform"] == null)
        {
            GstReporting.Report_AllForms frmRpt = new GstReporting.Report_AllForms();


            if (FormId == 17)
            {
                // FormDataGSTR10 must run before GSTIN_main is read on the next line, because it
                // is the method that sets that field.
                DataSet ds = FormDataGSTR10();
                _Rpt = frmRpt.CreateReportGSTR10(Session["GstCodeNo"].ToString(), ds, GSTIN_main);
            }
            else if (FormId == 18)// GSTR-APL-1
            {
                // Read from the merged parameters, so FY may come from the query string or the
                // form body. printannexure below is read from the query string only.
                int _FY = Convert.ToInt32( _nC["FY"]);
                string _codeno = Session["GstCodeNo"].ToString();

                GstReporting.GSTAPL_1 rptGSTApl1 = new GstReporting.GSTAPL_1();

                DataSet ds = FormData();
                // FormData's first query must return at least three tables, because the tables at
                // indexes 0 to 2 get fixed names. Merged tables are appended after them, so the
                // indexes still point at the procedure's own results.
                ds.Tables[0].TableName = "tbl_frm_AllFormat";
                ds.Tables[1].TableName = "tbl_frm_AllFormatTabs";
                ds.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";

                string _printannex = "0";
                if (Request.QueryString["printannexure"] != null)
                    _printannex = Request.QueryString["printannexure"].ToString();

                // A missing printannexure counts as "0" and prints the main form. Any other value
                // prints only the annexure, which needs just the dataset.
                if (_printannex == "0")
                    _Rpt = rptGSTApl1.print_GSTAPL_1(ds, _FY, "", _codeno);
                else
                    _Rpt = rptGSTApl1.print_GSTAPL_1Annexure(ds);
            }
            else if (FormId == 19)
            {
                DataSet ds = FormData();
                // Grid 27 with data index 0 is fetched as a separate dataset and passed alongside
                // the form data.
                DataSet dsComDtl = get_griddata(27, 0);

                ds.Tables[0].TableName = "tbl_frm_AllFormat";
                ds.Tables[1].TableName = "tbl_frm_AllFormatTabs";
                ds.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";
           
                _Rpt = frmRpt.CreateDRC_3Report(Session["GstCodeNo"].ToString(), ds, dsComDtl);
            }

            else if (FormId == 20)
            {
                DataSet ds = FormData();
                ds.Tables[0].TableName = "tbl_frm_AllFormat";
                ds.Tables[1].TableName = "tbl_frm_AllFormatTabs";
                ds.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";
                _Rpt = frmRpt.CreateAnnexureAReport(Session["GstCodeNo"].ToString(), ds);
            }
            else if (FormId == 21)
            {
                DataSet ds = FormData();
                ds.Tables[0].TableName = "tbl_frm_AllFormat";
                ds.Tables[1].TableName = "tbl_frm_AllFormatTabs";
                ds.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";
                _Rpt = frmRpt.CreateAnnexureBReport(Session["GstCodeNo"].ToString(), ds);
            }
            else 
            {
                // An upload on form 8 goes to the signing flow instead. signPdfFile writes its own
                // JSON response and ends it, so nothing below runs for that request.
                if (FormId == 8 && Request.Files.Count>0)
                {
                    signPdfFile();
                    return;
                }

                int _FID = 0;

                // Despite its name, _FID holds the FY value, and it stays 0 when FY is absent.
                if (_nC["FY"] != null)
                    _FID = Convert.ToInt32(_nC["FY"]);

                DataSet ds = FormData();
                ds.Tables[0].TableName = "tbl_frm_AllFormat";
                ds.Tables[1].TableName = "tbl_frm_AllFormatTabs";
                ds.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";

                // cacert values 81 to 84 pick certificate variants A to D. Any other cacert value
                // leaves _Rpt empty, so an empty body is written.
                if (FormId == 8 && _nC["cacert"] != null)
                {
                    if (_nC["cacert"].ToString() == "81")
                        _Rpt = frmRpt.create_CACert_A(Session["GstCodeNo"].ToString(), ds, _FID);
                    else if (_nC["cacert"].ToString() == "82")
                        _Rpt = frmRpt.create_CACert_B(Session["GstCodeNo"].ToString(), ds, _FID);
                    else if (_nC["cacert"].ToString() == "83")
                        _Rpt = frmRpt.create_CACert_C(Session["GstCodeNo"].ToString(), ds, _FID);
                    else if (_nC["cacert"].ToString() == "84")
                        _Rpt = frmRpt.create_CACert_D(Session["GstCodeNo"].ToString(), ds, _FID);
                }
                else
                    _Rpt = frmRpt.CreateReport(Session["GstCodeNo"].ToString(), ds, _FID);
            }
        }
        else // for blank form print preview
        {
            string _frmNm = "";

            // Unlisted ids fall back to "OtherForms_<id>.rtf". For example, FormId 9 maps to
            // OtherForms_9.rtf, and a missing FId (0) maps to OtherForms_0.rtf.
            if (FormId == 1) _frmNm = "CMP-01.rtf";
            if (FormId == 3) _frmNm = "CMP-03.rtf";
            if (FormId == 4) _frmNm = "TRAN-1.rtf";
            if (FormId == 5) _frmNm = "TRAN-2.rtf";
            if (FormId == 6) _frmNm = "TRAN-3.rtf";
            if (FormId == 7) _frmNm = "REG-29.rtf";
            if (FormId == 8) _frmNm = "ITC-01.rtf";
            if (FormId == 10) _frmNm = "ITC-03.rtf";
            if (FormId == 11) _frmNm = "ITC-04.rtf";
            if (FormId == 14) _frmNm = "REG-16.rtf";
            if (FormId == 15) _frmNm = "ASMT-11.rtf";
            if (FormId == 12) _frmNm = "CMP-04.rtf";
            if (FormId == 16) _frmNm = "RFD-11.rtf";
            if (FormId == 17) _frmNm = "GSTR-10.rtf";
            if (FormId == 18) _frmNm = "GSTR-APL-1.rtf";

            if (_frmNm == "")
                _frmNm = "OtherForms_" + FormId.ToString() + ".rtf";

            string path = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + _frmNm);

            // When the template file does not exist, _Rpt stays empty and an empty body or empty
            // conversion is returned without an error.
            if (System.IO.File.Exists(path))
            {
                _Rpt= System.IO.File.ReadAllText(path);
            }

        }

        string _pdfFlag = "";
        if (Request.QueryString["pdfflag"] != null)
            _pdfFlag = Request.QueryString["pdfflag"].ToString();

        // Only a missing, empty or "0" pdfflag returns raw RTF text; any other value goes through
        // the PDF conversion.
        if (_pdfFlag == "" || _pdfFlag == "0")
        {
            Response.Write(_Rpt);
            Response.End();
        }
        else
        {
            // convert RTF to PDF and return it as Base64
            byte[] _bpdf = co_rtfpdf.co_rtf2pdf.Convert(_Rpt);
            // Clearing first discards anything already buffered, so the body holds only the Base64
            // text.
            Response.Clear();

            Response.Write(Convert.ToBase64String(_bpdf));
            Response.End();
        }
    }
    string get_REMOTE_ADDR()
    {
        string get_main_Path = System.Web.HttpContext.Current.Request.ServerVariables[("REMOTE_ADDR")].ToString();
        string get_from_add = "";
        string[] ip_split = null;
        if (get_main_Path.Contains("."))
        {
            ip_split = get_main_Path.Split('.');
            get_from_add =  ip_split[ip_split.Length - 1].ToString();
        }
        else if (get_main_Path.Contains(":"))
        {
            ip_split = get_main_Path.Split(':');
            get_from_add = ip_split[ip_split.Length - 1].ToString();
        }
        else
            get_from_add = get_main_Path;

        return get_from_add;
    }
    /// <summary>
    /// Turns an uploaded RTF into a PDF and packages it with an XML descriptor for a later signing
    /// step. Both the success and failure outcomes end in a single JSON response written by
    /// writeToEnd.
    /// </summary>
    void signPdfFile()
    {
        string Result = string.Empty;
        string path = "";
        string fPath = "";
        string _frmNm = "";

        try
        {
            path = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format");
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            // The working folder is keyed by GstCodeNo plus the last address segment, so two
            // clients whose addresses end in the same segment share one folder.
            fPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR());
            if (!System.IO.Directory.Exists(fPath))
                System.IO.Directory.CreateDirectory(fPath);

            int intI = 0;
            string[] files = System.IO.Directory.GetFiles(fPath, "*.*");

            // The working folder is emptied before each run, so the PDF loop below normally finds
            // only the file produced in this call.
            for (intI = 0; intI < files.Length; intI++)
            {
                if (files[intI].ToString().Trim() != "Thumbs.db")
                    System.IO.File.Delete(files[intI].ToString());
            }

            string[] dirs = System.IO.Directory.GetDirectories(fPath, "*.*");
            // Subfolders are cleared one level deep: their files are deleted, then the folder
            // itself with a non-recursive delete.
            for (intI = 0; intI < dirs.Length; intI++)
            {
                string[] sfiles = System.IO.Directory.GetFiles(dirs[intI].ToString(), "*.*");
                foreach (string sFile in sfiles)
                    System.IO.File.Delete(sFile.ToString());

                System.IO.Directory.Delete(dirs[intI].ToString());
            }
            // Builds the site base: the query is cut off and the request's local path is replaced
            // by "/", which leaves scheme, host and port followed by one slash. That base prefixes
            // the download and upload URLs in the descriptor.
            string urlstr = Request.Url.AbsoluteUri.ToString();

            if (urlstr.IndexOf("?") > 0)
                urlstr = urlstr.Substring(0, urlstr.IndexOf("?"));

            string wUrl = urlstr.Replace(Request.Url.LocalPath, "/");
            string contentPath = "";

            // When wloc.txt exists, its full text replaces the computed base URL as-is.
            string webLoc = System.IO.Path.Combine(Server.MapPath("~/BrineVik/GSTR1"), "wloc.txt");
            if (System.IO.File.Exists(webLoc))
                wUrl = System.IO.File.ReadAllText(webLoc);

            _frmNm = "CACert_";

            // The names repeat GstCodeNo, FID and FY from the request. The RTF goes in the Format
            // folder, and the PDF goes in the per-client folder.
            string sign_pdfFile = _frmNm + Session["GstCodeNo"].ToString() + "_" + _nC["FID"].ToString() + "_" + _nC["FY"].ToString() + ".pdf";

            string filename = System.IO.Path.Combine(path, _frmNm + Session["GstCodeNo"].ToString() + "_" + _nC["FID"].ToString() + "_" + _nC["FY"].ToString() + ".rtf");

            // IsInsideFolder must accept both names before the upload is saved. A rejected name
            // throws into the catch below and produces the failure JSON.
            if (!IsInsideFolder(path, filename) || !IsInsideFolder(fPath, System.IO.Path.Combine(fPath, sign_pdfFile)))
                throw new ArgumentException("Invalid file name.");
           
            Request.Files[0].SaveAs(filename);

            if (System.IO.File.Exists(filename))
            {
                string str1 = System.IO.File.ReadAllText(filename);
                byte[] bData = co_rtfpdf.co_rtf2pdf.Convert(str1);
                string pathLoc = fPath + "//" + sign_pdfFile;
                System.IO.File.WriteAllBytes(pathLoc, bData);
                string d_filesName = "invoiceFile.pdf";
                string sessionKey = "invoicetemplate";
                // The success JSON carries fixed file and session names that do not depend on the
                // generated PDF name.
                Result = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + d_filesName + "\",\"seessionnm\":\"" + sessionKey + "\"}}";

                // X, Y, width, height and page 0 are the placement values written into the
                // descriptor's Main element for the signature box.
                string X = "360";
                string y = "70";
                string fileStr = "<Bill>";
                fileStr += "<Main>";
                fileStr += "<PageNo>0</PageNo>";
                fileStr += "<X>" + X + "</X>";
                fileStr += "<Y>" + y + "</Y>";
                fileStr += "<Width>230</Width>";
                fileStr += "<Height>80</Height>";
                fileStr += "<Reason>I am authorised to sign the document</Reason>";
                fileStr += "<DownloadUrl>null</DownloadUrl>";
                fileStr += "<DownloadZipUrl>" + wUrl + contentPath + "BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/zipFiles.zip</DownloadZipUrl>";
                fileStr += "<UploadUrl>" + wUrl + contentPath + "BrineVik/upload.aspx";
                fileStr += "</UploadUrl>";
                fileStr += "</Main>";

                byte[] buffer = new byte[4096];

                // Any earlier archive is deleted and recreated. Compression is level 9, and Zip64
                // is turned off.
                string zipStream = System.IO.Path.Combine(fPath, "zipFiles.zip");
                if (System.IO.File.Exists(zipStream))
                    System.IO.File.Delete(zipStream);
                using (System.IO.FileStream fs = System.IO.File.Create(zipStream))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipOutputStream zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs);
                    zs.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
                    zs.SetLevel(9);
                    // Each PDF gets both a zip entry and a Pdf element naming its expected signed
                    // copy, e.g. CACert_X_8_2023.pdf pairs with Signed_CACert_X_8_2023.pdf.
                    foreach (string sPdfFile in System.IO.Directory.GetFiles(fPath, "*.pdf"))
                    {
                        System.IO.FileInfo fedit = new System.IO.FileInfo(sPdfFile);
                        fileStr += "<Pdf>" + Environment.NewLine;
                        fileStr += "<Name>" + fedit.Name + "</Name>" + Environment.NewLine;
                        fileStr += "<SignedName>Signed_" + fedit.Name + "</SignedName>" + Environment.NewLine;
                        fileStr += "</Pdf>" + Environment.NewLine;

                        using (System.IO.FileStream fStream = System.IO.File.OpenRead(fedit.FullName))
                        {
                            fStream.Position = 0;
                            zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry(fedit.Name));
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fStream, zs, buffer);
                        }
                    }
                    zs.CloseEntry();
                    zs.Finish();
                    fs.Close();
                    zs.Close();

                    // The XML is closed and saved only after the loop, because every Pdf element
                    // has to be appended first.
                    fileStr += "</Bill>";

                    System.IO.File.WriteAllText(System.IO.Path.Combine(fPath, "zipFiles.xml"), fileStr);
                }
            }
        }
        catch (Exception ex)
        {
            // Message and stack trace overwrite err.txt in the current page's folder, so only the
            // latest failure is kept.
            System.IO.File.WriteAllText(Server.MapPath("err.txt"), ex.Message.ToString() + Environment.NewLine + ex.StackTrace.ToString());
            // The user sees a fixed message whatever the cause; the real exception text goes in
            // errMsg.
            string alertMsg = "No Item(s) Available in this Record.";
            Result = new Newtonsoft.Json.Linq.JObject(
                new Newtonsoft.Json.Linq.JProperty("status", "failed"),
                new Newtonsoft.Json.Linq.JProperty("data", new Newtonsoft.Json.Linq.JObject(
                    new Newtonsoft.Json.Linq.JProperty("dispMsg", alertMsg),
                    new Newtonsoft.Json.Linq.JProperty("errMsg", ex.Message)))).ToString();
        }
        writeToEnd(Result);
    }

    /// <summary>
    /// Accepts a candidate only if it sits directly inside the base folder. The root is normalised
    /// to end in one separator, and no separator may follow it. With base Format, Format\a.rtf
    /// passes, while Format\sub\a.rtf and FormatOld\a.rtf fail. Case is ignored.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string candidate)
    {
        string root = System.IO.Path.GetFullPath(baseFolder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        string full = System.IO.Path.GetFullPath(candidate);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase)
            && full.IndexOfAny(new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar }, root.Length) < 0;
    }

    /// <summary>
    /// Sends retval as a plain-text download named sFilename. Flushing before writing sends the
    /// headers before the body.
    /// </summary>
    void CloseRTF(string sFilename, string retval) 
    {
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    /// <summary>
    /// Runs query type 30 for one grid id of the current form. The tilde-separated names and the
    /// object array are listed in the same order. FId, FY, SNo, PTyp and PId must all be present,
    /// because each is converted with ToString.
    /// </summary>
    DataSet get_griddata(int id, int DataIndex)
    {
        EvraNia.CommFunctions.dataConnSQL objSQl = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DataSet ds = objSQl.FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@FormId~@codeno~@FinYear~@SrNo~@PeroidType~@PeroidId~@id~@DataIndex",
                      new object[] { 30, _nC["FId"].ToString(), System.Web.HttpContext.Current.Session["GstCodeNo"].ToString(), _nC["FY"].ToString(), _nC["SNo"].ToString(), _nC["PTyp"].ToString(), _nC["PId"].ToString(), id, DataIndex });

        return ds;
    }
    /// <summary>
    /// Fetches one GSTR10 section for the session's code; FormDataGSTR10 calls it with section ids
    /// 2 to 6.
    /// </summary>
    DataSet get_griddataGSTR10(int id)
    {
        EvraNia.CommFunctions.dataConnSQL objSQl = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DataSet ds = objSQl.FillDataset("usp_gst_gstr10", "@QryType~@tl~@codeno",
                      new object[] { "select", id, System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() });

        return ds;
    }
    /// <summary>
    /// Assembles the GSTR10 dataset from several sources. Client details and registration info
    /// supply the legal and trade names, which are passed into section 1. Sections 2 to 6 are
    /// merged as grd_2 to grd_6, and the state list is merged as tblstate. It also sets GSTIN_main
    /// as a side effect.
    /// </summary>
    DataSet FormDataGSTR10()
    {
        int _finYear = Convert.ToInt32(_nC["FY"]);

        string _gstNo = System.Web.HttpContext.Current.Session["GstCodeNo"].ToString();
        // get All Details  for Client
        DataTable dt = new EvraNia.Coffice().GetClientDetailDro("Name", _gstNo, 0).Table.Copy();
        dt.TableName = "pmnam";
        string _registerdtype=""; string tName="";

        // Registration info comes from a different database id, selected by financial year, unlike
        // the other queries that use year 0.
        EvraNia.CommFunctions.dataConnSQL objSQL = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, _finYear);

        string _str = "";
        // The first client row's status filters the registration lookup; with no client rows an
        // empty status is passed.
        if (dt.Rows.Count > 0)
            _str = dt.Rows[0]["statu"].ToString();

        DataSet dsTmp = objSQL.FillDataset("usp_gst_pinfo", "@qrytype~@codeno~@assYear~@enrollFlag~@status",
                                    new object[] { "select", _gstNo, _finYear, false, _str });

        DataTable dtGSTIN = dsTmp.Tables[0].Copy();

        if (dsTmp.Tables.Count > 0 && dtGSTIN.Rows.Count > 0)
        {
            string _GSTIN = dtGSTIN.Rows[0]["GSTIN"].ToString();

            GSTIN_main = _GSTIN;

            tName = dtGSTIN.Rows[0]["LegalName"].ToString();
            // Empty registration names fall back to the client record's name and businessnm, which
            // assumes the client query returned a row.
            if (tName == "")
                tName = dt.Rows[0]["name"].ToString();

            _registerdtype = dtGSTIN.Rows[0]["TradeName"].ToString();
            if (_registerdtype == "")
                _registerdtype = dt.Rows[0]["businessnm"].ToString();
        }

        // Get Grid Data 
        objSQL = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        // Section 1 receives the resolved legal and trade names as parameters, so they have to be
        // settled before this call.
        DataSet dsTMain = objSQL.FillDataset("usp_gst_gstr10", "@QryType~@tl~@codeno~@LegalName~@TradeName",
                      new object[] { "select", 1, _gstNo, tName, _registerdtype });
        dsTMain.Tables[0].TableName = "GSTR10";

        DataSet dsTmpData = get_griddataGSTR10(2);
        DataTable dtData = dsTmpData.Tables[0];
        dtData.TableName = "grd_2";
        dsTMain.Merge(dtData);

        dsTmpData = get_griddataGSTR10(3);
        dtData = dsTmpData.Tables[0];
        dtData.TableName = "grd_3";
        dsTMain.Merge(dtData);

        dsTmpData = get_griddataGSTR10(4);
        dtData = dsTmpData.Tables[0];
        dtData.TableName = "grd_4";
        dsTMain.Merge(dtData);

        dsTmpData = get_griddataGSTR10(5);
        dtData = dsTmpData.Tables[0];
        dtData.TableName = "grd_5";
        dsTMain.Merge(dtData);

        dsTmpData = get_griddataGSTR10(6);
        dtData = dsTmpData.Tables[0];
        dtData.TableName = "grd_6";
        dsTMain.Merge(dtData);

        DataTable dtState = new GstComFun().GetGstStateList().Tables[0].Copy();
        dtState.TableName = "tblstate";
        dsTMain.Merge(dtState);

        return dsTMain;
    }
    /// <summary>
    /// Assembles the dataset for most forms. It holds the main tables from query type 1, form
    /// metadata as "form", and grid headings as "gridheading". For 14 listed form ids, it also adds
    /// one table per grid.
    /// </summary>
    DataSet FormData()
    {
        EvraNia.CommFunctions.dataConnSQL objSQl = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DataSet ds = objSQl.FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@codeno~@FinYear~@PeroidType~@PeroidId~@FormId~@SrNo",
                      new object[] { 1, System.Web.HttpContext.Current.Session["GstCodeNo"].ToString(), _nC["FY"].ToString(), _nC["PTyp"].ToString(), _nC["PId"].ToString(), _nC["FId"].ToString(), _nC["SNo"].ToString() });

        DataSet ds1 = objSQl.FillDataset("usp_gst_forms_General", "@QryTyp~@FormId", new object[] { 7, _nC["FId"].ToString() });
        DataTable dt_form = ds1.Tables[0];
            dt_form.TableName = "form";
            ds.Merge(dt_form);

        DataSet ds_grdHead = objSQl.FillDataset("Usp_Gst_Forms_AllFormat" , "@QryTyp~@FormID", new object[] { 48, _nC["FId"].ToString() });
        DataTable dt_grdHead = ds_grdHead.Tables[0];
        dt_grdHead.TableName = "gridheading"; 
        ds.Merge(dt_grdHead);


        // Only these ids get grid tables. Other ids, including 19 which also calls this method,
        // get only the main, form and heading tables.
        if (Convert.ToInt32(_nC["FId"]) == 18 || Convert.ToInt32(_nC["FId"]) == 16 ||  Convert.ToInt32(_nC["FId"]) == 13 || Convert.ToInt32(_nC["FId"]) == 10 || Convert.ToInt32(_nC["FId"]) == 6 || Convert.ToInt32(_nC["FId"]) == 3 ||
            Convert.ToInt32(_nC["FId"]) == 15 || Convert.ToInt32(_nC["FId"]) == 8 ||  Convert.ToInt32(_nC["FId"]) == 4 || Convert.ToInt32(_nC["FId"]) == 11 || Convert.ToInt32(_nC["FId"]) == 14 ||  Convert.ToInt32(_nC["FId"]) == 5
            || Convert.ToInt32(_nC["FId"]) == 20 ||  Convert.ToInt32(_nC["FId"]) == 21)
        {
            DataTable dt = new DataTable();

            // Query type 12 lists the grid IDs for the form. Each ID is then fetched through
            // get_griddata with data index 0.
            DataSet dsGrdId = objSQl.FillDataset("Usp_Gst_Forms_AllFormat", "@QryTyp~@FormID", new object[] { 12, _nC["FId"].ToString() });
            for (int i = 0; i < dsGrdId.Tables[0].Rows.Count; i++)
            {
                DataSet dsTmp = get_griddata(Convert.ToInt32(dsGrdId.Tables[0].Rows[i]["ID"]),0);
                dt = dsTmp.Tables[0];
                // Grid ID 5, for example, is merged as "grd5", and its optional heading table as
                // "grd_head5".
                dt.TableName = "grd" + dsGrdId.Tables[0].Rows[i]["ID"].ToString();
                ds.Merge(dt);


                if (dsTmp.Tables.Count > 1)
                {
                    // A heading table is merged only when the grid query returns a second table
                    // that has rows; empty heading tables are skipped.
                    if (Convert.ToInt32(dsTmp.Tables[1].Rows.Count)>0)
                    {
                        dt = dsTmp.Tables[1];
                        dt.TableName = "grd_head" + dsGrdId.Tables[0].Rows[i]["ID"].ToString();
                        ds.Merge(dt);
                    }
                }
            }
        }
        return ds;
    }
    /// <summary>
    /// Replaces any buffered output with content and ends the response, so code after a call to it
    /// does not run.
    /// </summary>
    void writeToEnd(string content)
    {
        System.Web.HttpContext.Current.Response.Clear();
        System.Web.HttpContext.Current.Response.Write(content);
        System.Web.HttpContext.Current.Response.End();
    }

}
