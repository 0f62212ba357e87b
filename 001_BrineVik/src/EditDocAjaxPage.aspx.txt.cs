/*
 * Handles the template editor's AJAX calls, choosing a handler from the RequestType parameter:
 * load a template as HTML or raw bytes, check a name for duplicates, save, delete, fill a template
 * for printing, or send the merge-field command text. Page_Load copies the request parameters into
 * nvc and sets mergeFld first, and every handler depends on both. Each handler calls
 * Usp_GST_FormMaster with its own QryType and the session's GstCodeNo, and most end through
 * writeToEnd. btdoc passes document bytes from readpostfile_inbytearray to SaveTempleteData and
 * from LoadAddEditTemplete(0) to PrintReportMRL.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using EvraNia.CommFunctions;

public class BrineVik_MRL_EditDocAjaxPage : System.Web.UI.Page
{
    /// <summary>
    /// Replaced in Page_Load by a copy of the request parameters; handlers read their named inputs
    /// from this collection.
    /// </summary>
    NameValueCollection nvc = new NameValueCollection();
    StringBuilder sb = new StringBuilder();

    /// <summary>
    /// Set in Page_Load to the 18 merge field names joined by '&lt;M&gt;', before dispatch.
    /// </summary>
    string mergeFld = string.Empty;
    /// <summary>
    /// Bytes shared between methods within one request: filled by readpostfile_inbytearray or
    /// LoadAddEditTemplete(0), consumed by SaveTempleteData and PrintReportMRL.
    /// </summary>
    private byte[] btdoc;
    #region "webconf"

    protected DefaultProfile Profile
    {
        get
        {
            return (DefaultProfile)this.Context.Profile;
        }
    }
    protected HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.NoCache);

        // Request.Params combines query string, form, cookies and server variables, so a value can
        // come from any of them.
        nvc = new NameValueCollection(Request.Params);
        mergeFld = "Name<M>AddAssee<M>ClientGSTIN<M>ClientState<M>CAFirm<M>AddCAFirm<M>CAStatus<M>cin<M>email<M>place<M>yearclos<M>pyyearclos<M>SysDate<M>FinYear<M>AssYear<M>AssSignPer<M>AssDesiSign<M>BsDate";
        // A missing RequestType throws on ToString before dispatch; an unrecognised value reaches
        // default and runs no handler.
        switch (nvc["RequestType"].ToString())
        {
            case "gettempdata":
            case "gettempdata_chrome":
                LoadAddEditTemplete();
                break;
            case "checkDuplicateTempName":
                checkDuplicateTempName();
                break;
            case "save_templetedata":
            case "save_templetedata_chrome":
                SaveTempleteData();
                break;
            case "DeleteTempleteData":
                DeleteTempleteData();
                break;
            case "PrintReportMRL":
                PrintReportMRL();
                break;
            case "getofficeeditorcmdfile_byte":
                getofficeeditorcmdfile_byte();
                break;
            default:
                break;
        }
    }
 
    private void getofficeeditorcmdfile_byte()
    {
        int intOfficeType = 0;
        intOfficeType = Convert.ToInt32(nvc["gstMRL_FORTEMP"]);
        string _MergeFld = "";

        _MergeFld = "";
        if (intOfficeType == 0)
            _MergeFld = "@~@";
        else
            _MergeFld = "@~@" + mergeFld;

        string path = "";
        path = Server.MapPath("~/DepartmentalLetter/Formats/tmp.txt");

        // The text passes through a single fixed file, overwritten and read back each call;
        // Response.End stops the page once the bytes are out.
        File.WriteAllText(path, _MergeFld);

        byte[] bytes = File.ReadAllBytes(path);
        Response.Clear();
        Response.BinaryWrite(bytes);
        Response.End();
    }
    /// <summary>
    /// Checks with QryType 8 whether the template name already exists for this code number, form,
    /// document and office type, and replies with JSON. A null or empty scalar is reported as '0';
    /// any exception message goes into the data field unchanged.
    /// </summary>
    public void checkDuplicateTempName()
    {
        string json = string.Empty;
        DataSet ds = new DataSet();

        int intDocid = 0;
        int intFormId = 0;
        int intOfficeType = 0;
        string strFormName = "";

        string vCodeNo = string.Empty;
        try
        {
            vCodeNo = Session["GstCodeNo"].ToString();
            intDocid = Convert.ToInt32(nvc["gstMRL_EditFormId"]);
            intFormId = Convert.ToInt32(nvc["gstMRL_FORMID"]);
            intOfficeType = Convert.ToInt32(nvc["gstMRL_FORTEMP"]);
            strFormName = nvc["gstMRL_FormName"].ToString();

            EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            string result = cConnSql.ExecSclrQry("Usp_GST_FormMaster", "@QryType~@codeno~@FormID~@DocId~@FORTEMP~@FormName", new object[] { 8, vCodeNo, intFormId, intDocid, intOfficeType, strFormName });
            if (string.IsNullOrEmpty(result))
                result = "0";
            json = "{\"status\":\"success\", \"data\":\"" + result + "\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(json);
    }

    /// <summary>
    /// gettempdata_chrome gets raw bytes (mode 2); any other request routed here gets HTML (mode
    /// 1).
    /// </summary>
    public void LoadAddEditTemplete()
    {
        if (nvc["RequestType"].ToString() == "gettempdata_chrome")
        {
            LoadAddEditTemplete(2);

        }
        else
        {
            LoadAddEditTemplete(1);
        }
    }
    /// <summary>
    /// Locates a template document and delivers it by iswritejson: 1 writes HTML from
    /// GetObjectHTMLNew with the merge fields, 0 keeps the bytes in btdoc, 2 writes the bytes
    /// themselves. When no row comes back, mode 1 writes an empty string, mode 0 leaves btdoc
    /// untouched and mode 2 writes nothing.
    /// </summary>
    public void LoadAddEditTemplete(int iswritejson)
    {
        TempleteCommon tmpCommon = new TempleteCommon();
        string json = string.Empty;
        DataSet ds = new DataSet();

        int intDocid = 0;
        int intFormId = 0;
        int isDefault = 1;
        int intOfficeType = 0;
        string _ssql = string.Empty;
        string content = string.Empty;
        string vCodeNo = string.Empty;
        try
        {
            vCodeNo = Session["GstCodeNo"].ToString();
            intDocid = Convert.ToInt32(nvc["gstMRL_EditFormId"]);
            intFormId = Convert.ToInt32(nvc["gstMRL_FORMID"]);
            // A missing isDefault throws on ToString, while unparsable text sets isDefault to 0
            // instead of the initial 1, which for a new template picks the stored bytes over the
            // file path.
            Int32.TryParse(nvc["isDefault"].ToString(), out isDefault);
            Int32.TryParse(nvc["gstMRL_FORTEMP"].ToString(), out intOfficeType);
            int docId = 0;
            int FormId = 0;
            int queryType = 0;

            // docId is the edit id when positive, else the form id, and is sent as @FormID.
            if (intDocid > 0)
                docId = intDocid;
            else
                docId = intFormId;


            // if office type word then file will be take from Doc table otherwise will take file from Form table
            if (intOfficeType == 0 && intDocid > 0)
            {
                // Example: EditFormId 5 with FORTEMP 0 gives docId 5, FormId 5, QryType 10;
                // EditFormId 0 with FORMID 2 gives docId 2, FormId 0, QryType 4.
                FormId = intDocid;
                queryType = 10;

            }
            else
                queryType = 4;

            EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // FormId goes to @DocId, so it stays 0 except for QryType 10.
            ds = cConnSql.FillDataset("Usp_GST_FormMaster", "@QryType~@codeno~@FormID~@DocId~@isDefault", new object[] { queryType, vCodeNo, docId, FormId, isDefault });
            string strFileName = "";
            byte[] doc = null;
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (intOfficeType == 0 && intDocid > 0)
                    ds.Tables[0].Rows[0]["DocName"].ToString();
                else
                    ds.Tables[0].Rows[0]["FormName"].ToString();

                // For a new template, isDefault 0 reads the row's byte column, any other value
                // reads the file named by sDocfile under ~/BrineVik/; a missing file leaves doc
                // null.
                if (intDocid == 0)
                {
                    if (isDefault == 0)
                        doc = (byte[])(ds.Tables[0].Rows[0]["bDocfile"]);
                    else
                    {
                        string path = ds.Tables[0].Rows[0]["sDocfile"].ToString();
                        string fulphy = HttpContext.Current.Server.MapPath("~/BrineVik/" + path);
                        if (File.Exists(fulphy))
                            doc = File.ReadAllBytes(fulphy);
                    }
                }
                else
                    doc = (byte[])(ds.Tables[0].Rows[0]["bDocfile"]);

                if (iswritejson == 1)
                    content = tmpCommon.GetObjectHTMLNew(doc, strFileName, mergeFld);

                if (iswritejson == 0)
                    btdoc = doc;

                if (iswritejson == 2)
                {
                    // Response.End throws ThreadAbortException inside the try; the catch only sets
                    // content, which mode 2 never writes, and the abort is raised again to end the
                    // request.
                    Response.Clear();
                    Response.BinaryWrite(doc);
                    Response.End();
                }
            }
        }
        catch (Exception err)
        {
            // Mode 1 sends this error text in place of the HTML; modes 0 and 2 send nothing here.
            content = err.Message;
        }
        if (iswritejson == 1)
            writeToEnd(content);
    }


    /// <summary>
    /// Saves the first uploaded file under a random GUID name, reads it into btdoc and deletes the
    /// copy; Request.Files[0] throws if no file was posted.
    /// </summary>
    private void readpostfile_inbytearray()
    {
        string path = HttpContext.Current.Server.MapPath("~/BrineVik/MRL/format/" + Guid.NewGuid().ToString("N") + ".doc");
        Request.Files[0].SaveAs(path);
        btdoc = File.ReadAllBytes(path);
        File.Delete(path);
    }
    /// <summary>
    /// Saves a template. The chrome variant reads the document from an uploaded file and the edit
    /// id from EditFormId; the other reads Base64 text forming the whole form body. The scalar
    /// result, or '0', is returned as 'sucess~result~0' for the chrome variant and as JSON
    /// otherwise.
    /// </summary>
    public void SaveTempleteData()
    {
        string json = string.Empty;
        DataSet ds = new DataSet();
        int intDocid = 0;
        int intFormId = 0;
        int intOfficeType = 0;
        string strFormName = "";
        string vCodeNo = string.Empty;
        string SysDate = string.Empty;
        string strFileContent = string.Empty;
        string content = string.Empty;
        try
        {
            vCodeNo = Session["GstCodeNo"].ToString();

            intDocid = Convert.ToInt32(nvc["gstMRL_EditFormId"]);
            intFormId = Convert.ToInt32(nvc["gstMRL_FORMID"]);
            intOfficeType = Convert.ToInt32(nvc["gstMRL_FORTEMP"]);
            strFormName = nvc["gstMRL_FormName"].ToString();
            SysDate = DateTime.Now.ToString();
            SysDate = Convert.ToDateTime(SysDate).ToString("dd-MMM-yyyy");
            byte[] bytes;
            if (nvc["RequestType"].ToString() == "save_templetedata_chrome")
            {
                readpostfile_inbytearray();
                bytes = btdoc;
                intDocid = Convert.ToInt32(nvc["EditFormId"]);
                // Any non-empty value lets the length check below pass on the upload path.
                strFileContent = "alex";
            }
            else
            {
                // The form body arrives URL-encoded; decoding would turn a Base64 '+' into a
                // space, so the text carries '#' there and it is restored to '+'.
                strFileContent = Request.Form.ToString();
                strFileContent = HttpUtility.UrlDecode(strFileContent);
                strFileContent = strFileContent.Replace('#', '+');
                // An empty body yields zero bytes and an empty strFileContent, so nothing is saved
                // and an empty response follows; bad Base64 throws FormatException into the catch.
                bytes = System.Convert.FromBase64String(strFileContent);

            }
            if (strFileContent.Length > 0)
            {
                string strQryType = "0";
                // Example: FORTEMP 1 gives QryType '0'; FORTEMP 0 or any other value gives '1'.
                if (intOfficeType == 1)
                    strQryType = "0";
                else
                    strQryType = "1";
                EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                string result = cConnSql.ExecSclrQry("Usp_GST_FormMaster", "@QryType~@codeno~@FormID~@DocId~@FORTEMP~@FormName~@bDocFile~@AssYear", new object[] { strQryType, vCodeNo, intFormId, intDocid, intOfficeType, strFormName, bytes, nvc["GstAssyear"].ToString() });
                if (string.IsNullOrEmpty(result))
                    result = "0";
                if (nvc["RequestType"].ToString() == "save_templetedata_chrome")
                    json = "sucess~" + result + "~0";
                else
                    json = "{\"status\":\"success\", \"data\":\"" + result + "\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            // The error and stack trace are also written to error.txt next to the page, replacing
            // its earlier contents.
            File.WriteAllText(Server.MapPath("error.txt"), ex.Message + Environment.NewLine + ex.StackTrace.ToString());
            Response.Write(ex.Message + Environment.NewLine + ex.StackTrace.ToString());
        }
        writeToEnd(json);
    }
    public void DeleteTempleteData()
    {
        string json = string.Empty;

        int intDocid = 0;
        int intFormId = 0;
        int intOfficeType = 0;

        string vCodeNo = string.Empty;
        string content = string.Empty;

        try
        {
            vCodeNo = Session["GstCodeNo"].ToString();
            intDocid = Convert.ToInt32(nvc["gstMRL_EditFormId"]);
            intFormId = Convert.ToInt32(nvc["gstMRL_FORMID"]);
            intOfficeType = Convert.ToInt32(nvc["gstMRL_FORTEMP"]);

            EvraNia.CommFunctions.dataConnSQL cConnSql = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            cConnSql.ExecNonQry("Usp_GST_FormMaster", "@QryType~@codeno~@DocId~@FORTEMP", new object[] { 9, vCodeNo, intDocid, intOfficeType });

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        writeToEnd(json);
    }
    /// <summary>
    /// Fills btdoc through mode 0, runs ReplaceInDocFile with this code number and assessment year,
    /// and returns the document as Base64 text. GstAssyear must fit a 16-bit integer; larger values
    /// throw.
    /// </summary>
    public void PrintReportMRL()
    {
        LoadAddEditTemplete(0);

        byte[] data = null;

        TempleteCommon tmpCommon = new TempleteCommon();
        data = tmpCommon.ReplaceInDocFile(btdoc, Session["GstCodeNo"].ToString(), Convert.ToInt16(nvc["GstAssyear"].ToString()));

        writeToEnd(System.Convert.ToBase64String(data));
    }
    /// <summary>
    /// Clears buffered output so only content goes out; Response.End then stops the page, so
    /// nothing after a call runs.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
