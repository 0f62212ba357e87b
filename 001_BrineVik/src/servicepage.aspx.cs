/*
 * Serves as one AJAX endpoint: Page_Load copies the request parameters into nvc, reads the action
 * value and hands control to a single handler. Most handlers read the financial year, period and
 * similar values from nvc, take the client code from Session["GstCodeNo"], run a stored procedure
 * through ClsComnFunAll or a SqlCommand, and end the response through writeToEnd with a hand-built
 * JSON string carrying status and data. Several actions work in pairs across requests: one builds
 * a file or DataSet and parks it in Session or in a per-client folder under ~/BrineVik/Format, and
 * a later action reads it back by session key or file name. The 3B path deserializes posted JSON,
 * maps it onto blank tables from the database and replaces the stored rows with bulk copies inside
 * one transaction scope. Every method that uses cfa assigns a new ClsComnFunAll first, so the
 * field carries nothing from one handler to the next.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Transactions;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Specialized;
using EvraNia;
using GSTREFiling;
using GSTExtLib;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using Newtonsoft.Json;
using NativeExcel;
using ImportExportLibrary;
using System.IO;
using GstHandler;
using GSTRJsonGet;
using Gst_XLimport;
using System.Drawing;
using GSTR3BComman;
using EvraNia.Function;
using GstReporting;
using System.Web.Profile;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

public partial class BrineVik_GSTR1_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Set to a marker text by the catch block of BulkInsert just before the exception is rethrown
    /// to DeleteInsertBulkData.
    /// </summary>
    private string errpoint = string.Empty;
    /// <summary>
    /// Writable copy of Request.Params made at the start of Page_Load; the handlers read their
    /// inputs from it, so it has to be filled before any handler runs. A NameValueCollection
    /// compares keys without regard to case, so "finYear" and "finyear" return the same value.
    /// </summary>
    private System.Collections.Specialized.NameValueCollection nvc;
    /// <summary>
    /// Shared helper reference; each method that needs it creates a fresh ClsComnFunAll right
    /// before the call, so no result or connection survives between handlers.
    /// </summary>
    private ClsComnFunAll cfa;
    /// <summary>
    /// Default constructor
    /// </summary>
    public BrineVik_GSTR1_servicepage()
    {
    }

    /// <summary>
    /// Accessor Property for Profile of All Users
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Accessor Property for ApplicationInstance
    /// </summary>
    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Theis user Define function handle the actions is performed by the client
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Server-only caching lets the output be cached at the origin while clients and proxies
        // are told not to keep it, so every browser call reaches the page again.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Request.Params merges query string, form fields, cookies and server variables. When one
        // name occurs in more than one source the indexer returns the values joined by commas, for
        // example period in both query and form gives "4,4", which then fails Convert.ToInt32 in
        // the handler.
        nvc = new NameValueCollection(Request.Params);
        string action = nvc["action"];
        // A missing or empty action ends the request inside writeToEnd, because Response.End stops
        // the page, so the switch below never runs with a null action.
        if (String.IsNullOrEmpty(action))
            writeToEnd("Invalid use of url !");
        switch (action)
        {
            
            // Stores the site base address that the browser sent, so later PDF work can build
            // absolute download and upload addresses from it.
            case "saveurlpath":
                {
                    string wloc = nvc["wloc"].ToString();
                    // Builds this page's path with the file name swapped, e.g. /x/servicepage.aspx
                    // becomes /x/taxableSupplies.htm, which is then cut out of the posted browser
                    // location.
                    string path1 = Request.Url.LocalPath.Replace("servicepage.aspx", "taxableSupplies.htm");
                    path1 = path1.Replace("taxableSupplies.htm", "taxableSupplies.htm");
                    wloc = wloc.Replace("taxableSupplies.htm", "taxableSupplies.htm");
                    // Replacing that path with "/" and dropping the query leaves only the root of
                    // the browser address, e.g. <root>/x/taxableSupplies.htm?id=1 becomes <root>/.
                    wloc = wloc.Replace(path1, "/");
                    if (wloc.IndexOf("?") != -1)
                        wloc = wloc.Substring(0, wloc.IndexOf("?"));
                    // The base is only written when the session holds a client code; otherwise
                    // nothing is saved and no JSON body is sent for this action.
                    if (Session["GstCodeNo"] != null)
                        File.WriteAllText(Server.MapPath("wloc.txt"), wloc);
                } break;

            // Same trimming as saveurlpath, but the page path itself is cut out and afterwards the
            // fixed form path segment is removed, leaving only the leading part of the address.
            case "saveurlpath_itc01":
                {
                    string wloc = nvc["wloc"].ToString();
                    string path1 = Request.Url.LocalPath.Replace("AllForms.htm", "AllForms.htm");
                    path1 = path1.Replace("AllForms.htm", "AllForms.htm");
                    wloc = wloc.Replace("AllForms.htm", "AllForms.htm");
                    wloc = wloc.Replace(path1, "/");
                    if (wloc.IndexOf("?") != -1)
                        wloc = wloc.Substring(0, wloc.IndexOf("?"));
                    // Removes the form path that remains when the posted location did not contain
                    // this page's own path, so the stored text ends at the site root.
                    wloc = wloc.Replace("BrineVik/onlineforms/AllForms.htm", "");
                    if (Session["GstCodeNo"] != null)
                        File.WriteAllText(Server.MapPath("wloc.txt"), wloc);
                }
                break;

            case "isflagfile":
                this.isflagfile();
                break;
            case "docuissudurtxprd_master_List":
                this.GetDocIssuMasterData();
                break;
            case "docuissudurtxprd_Tran_List":
                this.GetDocIssuTranData();
                break;
            case "docuissudurtxprd_Tran_List_new":
                this.GetDocIssuTranData_new();
                break;
            case "savedocuisu_tran_items":
                this.SaveDocIssuTranData();
                break;
            case "savedocuisu_tran_items_new":
                this.SaveDocIssuTranData_new();
                break;
            case "deldocuisu_tran_items":
                this.DeleteDocIssuTranData();
                break;
            case "itcrevcrd_data":
                this.GetItcRevCrdMasterData();
                break;
            case "saveitcrevcrd_items":
                this.SaveItcRevCrdTranData();
                break;
            case "Mismatch_Oth_AdjustList_List":
                this.GetMismatch_Oth_AdjustData();
                break;
            case "save_Mismatch_Oth_AdjustList_items":
                this.SaveMismatch_Oth_AdjustData();
                break;
            case "HsnAutocmplete_List":
                this.GetHsnAutocmplete_Data();
                break;
            case "HsnWisSmry_List":
                this.GetHsnWisSmry_Data();
                break;
            case "saveHsnWisSmry_items":
                this.SaveHsnWisSmry_Data();
                break;
            // printinv_test returns a combined RTF through Session, while printinv_testpdf writes
            // one PDF per invoice plus a zip and XML manifest into the client's folder.
            case "printinv_test":
                this.PrintInvoiceTemplate(false);
                break;
            
        case "printinv_testpdf":
            this.PrintInvoiceTemplate(true);
            break;
        // Builds watermarked PDFs for cancelled invoices; the file is later fetched by
        // printdownloadCancel_templete.
        case "printinv_Canceledpdf":
            this.PrintInvoiceCancledBillTemplate(true);
            break;
        case "printcdn_test":
                this.PrintCDNTemplate();
                break;
            case "printadvrecv_test":
                this.PrintAdvRecvTemplate();
                break;
            case "delHsnWisSmry_items":
                this.DeleteHsnSumData();
                break;

            case "gstr3b_getapiupdatestatus":
                this.Gstr3b_getApiUpdateStatus();
                break;
            case "gstr3b_GetTblData":
                this.Gstr3b_getApiTbleData();
                break;
            case "Gstr_3B_List_Cal_G1":
                this.GetGstr_3B_List_Data_Cal();
                break;
            // The posted body is the 3B JSON document; the handler converts it and rewrites the
            // stored tables for the period.
            case "create3bDataByGetApiJson":
                // call the sp for update the tables
                this.Create3bTableByGetApiJson();
                break;

            // Both action names run the same check and return the same answer.
            case "chk_qtrlystatus":
            case "chk_qtrlystatus1":
                this.CheckQtrlyStatus();
                break;

            case "hsn_summexcelimport":
                this.HsnSummryExcelImport();
                break;

            // Unlike most actions this branch has no try block and calls no writeToEnd, so a
            // non-numeric finyear or a missing session raises out of Page_Load and the outcome
            // depends only on IgnoreImportHSN.
            case "hsn_summexcelimportIgnoreErr":
                {
                    int finYear = 0;
                    int period = 0;
                    string supply_type = string.Empty;
                    string codeno = string.Empty;
                    ClsServCommon oclssc = new ClsServCommon();
                    finYear = Convert.ToInt32(nvc["finyear"]);
                    period = Convert.ToInt32(nvc["period"]);
                    supply_type = nvc["supply_type"];
                    int mst_id = Convert.ToInt32(nvc["mst_id"]);
                    string FormType = nvc["FormType"];
                    codeno = Session["GstCodeNo"].ToString();

                    oclssc.IgnoreImportHSN(finYear, period, codeno, supply_type, mst_id, FormType);
                }
                break;
            case "del_Gstr3B_GETdata_g1":
                this.DeleteBulkData();
                break;

            // Both actions build the same workbook; fillduphsn sends that text as the procedure
            // action instead of the default get_HsnWisSmry_mst_data.
            case "excelexport_hsnsummary":
                this.ExcelExport_HsnSummaryData("");
                break;
            case "fillduphsn":
                this.ExcelExport_HsnSummaryData("fillduphsn");
                break;
            case "downloadexlexprt_hsnsumm":
                this.DownloadHsnSummExcelFile();
                break;
            // Returns, as base64 text, the bytes a print action stored in Session under the name
            // the client sends back.
            case "downloadcdn_templete":
                this.DownloadTempleteFile();
                break;
            case "printdownloadcdn_templete":
                this.PrintDownloadTempleteFile();
                break;
            case "printdownloadCancel_templete":
                this.PrintDownloadCancelInvoice();
                break;
            case "downloadcdn_templetePDF":
                this.DownloadTempleteFilePDF();
                break;
            case "hsndata_invocingrpt":
                this.GetHsnData_InvSoluRpt();
                break;
            case "exclexp_hsndata_invsolu":
                this.ExclExpHsn_InvSolu();
                break;
            case "unmark_hsndata":
                this.UnmarkHsnSumData();
                break;
            case "exlprintremaninghsn":
                this.ExcelPrintRemaningHSN();
                break;
            // Unknown actions answer with the plain text "->" rather than JSON, which lets the
            // client tell a bad action from a handler failure.
            default:
                {
                    writeToEnd("->");
                }
                break;
        }

    }

    /// <summary>
    /// Answers "ok" when the named file exists under ~/BrineVik and "not ok" otherwise; names that
    /// climb out of that folder also get "not ok".
    /// </summary>
    public void isflagfile()
    {
        string status = string.Empty;
        status = "ok";
        string path = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik");///here we get path	
        string flnm = nvc["flname"].ToString();
        // Path.Combine keeps the name as given, so a value such as ..\a.txt points outside the
        // folder until IsInsideFolder resolves it.
        string flpath = Path.Combine(path, flnm);
        // Both tests must pass: the folder check rejects names that resolve outside ~/BrineVik
        // even when such a file exists.
        if (IsInsideFolder(path, flpath) && System.IO.File.Exists(flpath))
            status = "ok";
        else
            status = "not ok";

        writeToEnd(status);
    }

    /// <summary>
    /// Tells whether path resolves to a location beneath folder by comparing full paths as text.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        // The trailing separator stops a sibling such as BrineVik2 from passing, since its full
        // path does not start with "...\BrineVik\". TrimEnd first avoids a doubled separator when
        // folder already ends with one.
        string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath removes ".." segments before the comparison, e.g. <root>\BrineVik\..\a.txt
        // becomes <root>\a.txt and fails; case is ignored because Windows paths are
        // case-insensitive.
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
    #region Function for doc issue
    /// <summary>
    /// Returns the document-issue master rows for the client and period as JSON keyed by table
    /// name.
    /// </summary>
    public void GetDocIssuMasterData()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string flfltr = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            flfltr = nvc["docissupfltr"];
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            // The docissupfltr request value is sent as upload_status, which lets the procedure
            // filter the rows by upload state.
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "upload_status", flfltr }, { "action", "get_docissu_mastrtbldata" } };
            ds = cfa.FillDataset_Comm("usp_gst_docissudurtxprd", DB.ID, finYear, paramsAdd);
            // Naming the first table sets the JSON key the client reads; with no tables the output
            // is an empty object inside data.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "docissu_master";
            // Null columns are kept so every field appears in each row; Json.NET writes a DataSet
            // as an object of table name to row array, e.g. {"docissu_master":[{...}]}.
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            // The serialized DataSet is embedded as raw JSON, so data is an object, not a quoted
            // string.
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";

        }
        catch (Exception ex)
        {
            // Any failure, such as a missing session (ToString on null) or a non-numeric finyear,
            // turns into status failed with the exception message as data.
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns the transaction rows for one nature-of-document id in the chosen period.
    /// </summary>
    public void GetDocIssuTranData()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int natureofdocId = 0;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            // A missing or non-numeric naturofdocID makes Convert.ToInt32 throw (null gives 0
            // instead), and the request answers failed.
            natureofdocId = Convert.ToInt32(nvc["naturofdocID"]);
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "natureofdocId", natureofdocId }, { "action", "get_docissu_trantbldata" } };
            ds = cfa.FillDataset_Comm("usp_gst_docissudurtxprd", DB.ID, finYear, paramsAdd);
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "docissu_tran";
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";

        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns all transaction rows for the period together with the master list in one call.
    /// </summary>
    public void GetDocIssuTranData_new() 
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "get_docissu_trantbldata_new" } };
            ds = cfa.FillDataset_Comm("usp_gst_docissudurtxprd", DB.ID, finYear, paramsAdd);
            // Tables are named only when at least two come back; with fewer, the JSON keeps
            // default names such as Table, which the client would not find under docissu_tran.
            if (ds.Tables.Count > 1)
            {
                ds.Tables[0].TableName = "docissu_tran";
                ds.Tables[1].TableName = "docissumstr_list";
            }
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Saves one document-issue row posted as a flat JSON object and returns the integer output
    /// value of the procedure.
    /// </summary>
    public void SaveDocIssuTranData()
    {

        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int NatureOfDocId = 0;
        int outputValue = 0;

        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            NatureOfDocId = Convert.ToInt32(nvc["naturofdocID"]);
            string json = string.Empty;
            // The whole request body is read as text; it must be a JSON object whose property
            // names match procedure parameters.
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            // A body that is an array or scalar fails this cast and the request answers failed.
            JObject reqP = (JObject)JsonConvert.DeserializeObject(json);
            // The connection string is chosen per financial year, so the save goes to the database
            // of that year.
            string retVal = new Function().GetDatabaseString(DB.ID, finYear);
            using (SqlConnection objConn = new SqlConnection(retVal))
            {
                objConn.Open();
                // An explicit transaction lets the code undo the procedure's work when it reports
                // no rows.
                using (SqlTransaction objTran = objConn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand objCmd = new SqlCommand("usp_gst_docissudurtxprd", objConn, objTran);
                        objCmd.CommandType = CommandType.StoredProcedure;
                        objCmd.Parameters.Add(new SqlParameter("@period", period));
                        objCmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        objCmd.Parameters.Add(new SqlParameter("@natureofdocId", Convert.ToInt32(NatureOfDocId)));
                        // Each body property becomes one @-prefixed parameter, e.g.
                        // {"doc_from":"1"} becomes @doc_from = "1"; a duplicate of @period,
                        // @codeno or @natureofdocId would clash with the ones already added.
                        foreach (JProperty jp in reqP.Children())
                        {
                            string key = string.Empty;
                            // The client sends the description under lst_val, but the procedure
                            // expects @desc.
                            if (jp.Name == "lst_val")
                                key = "@desc";
                            else
                                key = "@" + jp.Name;
                            // A value equal to the marker text on this line is sent as SQL NULL;
                            // any other value is cast to string, which throws for nested objects
                            // or arrays.
                            if (jp.Value.ToString() == "#27&;")
                                objCmd.Parameters.Add(new SqlParameter(key, DBNull.Value));
                            else
                                objCmd.Parameters.Add(new SqlParameter(key, (string)jp.Value));
                        }
                        objCmd.Parameters.Add(new SqlParameter("@action", "save_docissu_trandata"));
                        // Output parameter through which the procedure returns its integer result.
                        objCmd.Parameters.Add("@retval", SqlDbType.Int, 0);
                        objCmd.Parameters["@retval"].Direction = ParameterDirection.Output;
                        int output = objCmd.ExecuteNonQuery();
                        // ExecuteNonQuery reports affected rows; zero or less rolls the work back,
                        // yet the output value is still read and the client still gets status
                        // success.
                        if (output > 0)
                        {
                            objTran.Commit();
                            outputValue = (int)objCmd.Parameters["@retval"].Value;
                        }
                        else
                        {
                            objTran.Rollback();
                            outputValue = (int)objCmd.Parameters["@retval"].Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The rollback runs before the rethrow so the connection is not left with
                        // an open transaction; the outer catch then reports failed.
                        objTran.Rollback();
                        throw ex;
                    }
                }
                objConn.Close();
            }
            // The integer result is sent as a quoted string in data.
            strJson = "{\"status\":\"success\",\"data\":\"" + outputValue + "\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }
    
    /// <summary>
    /// Same flow as SaveDocIssuTranData without the nature-of-document id, returning the
    /// procedure's text output instead of an integer.
    /// </summary>
    public void SaveDocIssuTranData_new()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string output = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            string json = string.Empty;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            JObject reqP = (JObject)JsonConvert.DeserializeObject(json);
            string retVal = new Function().GetDatabaseString(DB.ID, finYear);
            using (SqlConnection objConn = new SqlConnection(retVal))
            {
                objConn.Open();
                using (SqlTransaction objTran = objConn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand objCmd = new SqlCommand("usp_gst_docissudurtxprd", objConn, objTran);
                        objCmd.CommandType = CommandType.StoredProcedure;
                        objCmd.Parameters.Add(new SqlParameter("@period", period));
                        objCmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        foreach (JProperty jp in reqP.Children())
                        {
                            string key = string.Empty;
                            if (jp.Name == "lst_val")
                                key = "@desc";
                            else
                                key = "@" + jp.Name;
                            if (jp.Value.ToString() == "#27&;")
                                objCmd.Parameters.Add(new SqlParameter(key, DBNull.Value));
                            else
                                objCmd.Parameters.Add(new SqlParameter(key, (string)jp.Value));
                        }
                        objCmd.Parameters.Add(new SqlParameter("@action", "save_docissu_trandata_new"));
                        // Text output of up to 100 characters; its value is returned to the client
                        // in data.
                        objCmd.Parameters.Add("@retval_new", SqlDbType.VarChar, 100);
                        objCmd.Parameters["@retval_new"].Direction = ParameterDirection.Output;
                        int intoutput = objCmd.ExecuteNonQuery();
                        if (intoutput > 0)
                        {
                            objTran.Commit();
                            output = (string)objCmd.Parameters["@retval_new"].Value;
                        }
                        else
                        {
                            objTran.Rollback();
                            output = (string)objCmd.Parameters["@retval_new"].Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        objTran.Rollback();
                        throw ex;
                    }
                }
                objConn.Close();
            }
            strJson = "{\"status\":\"success\",\"data\":\"" + output + "\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Deletes the chosen transaction rows for one nature-of-document id in the period.
    /// </summary>
    public void DeleteDocIssuTranData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int NatureOfDocId = 0;
        string snoIds = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            NatureOfDocId = Convert.ToInt32(nvc["naturofdocID"]);
            snoIds = nvc["snoids"];

            // The ids are only checked, not rewritten: each part is parsed and summed. Example:
            // "0,0" sums to 0 and becomes "", while "3,x" sums to 3 (the failed parse adds 0) and
            // is sent unchanged as "3,x".
            string[] cs = snoIds.Split(',');
            int doint = 0, sd = 0;
            foreach (string d in cs)
            {
                int.TryParse(d, out doint);
                sd += doint;
            }
            // A sum of zero or less sends an empty charsno, which leaves the procedure to decide
            // what an empty list deletes.
            if (sd <= 0)
                snoIds = "";

            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "charsno", snoIds }, { "natureofdocId", Convert.ToInt32(NatureOfDocId) }, { "action", "delete_docissu_trandata" } };
            cfa.ExecNonQry_Comm("usp_gst_docissudurtxprd", DB.ID, finYear, paramsAdd);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }
    #endregion


    /// <summary>
    /// Returns the stored reversal/credit rows for the client and period as JSON.
    /// </summary>
    public void GetItcRevCrdMasterData()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string amedWin = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            amedWin = nvc["amendwin"];
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "get_itcrevcrd_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_itcrevcrd_NEW", DB.ID, finYear, paramsAdd);
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "itcrevcrd_master";
            // Uses the helper's own serializer instead of the local settings the other read
            // handlers build.
            strJson = cfa.GetJson_Comm(ds);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";

        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Saves a posted flat JSON object through usp_gst_itcrevcrd_NEW, adding client code, period
    /// and action as fixed parameters.
    /// </summary>
    public void SaveItcRevCrdTranData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string amedWin = string.Empty;

        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            amedWin = nvc["amendwin"];
            codeno = Session["GstCodeNo"].ToString();
            string json = string.Empty;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            JObject reqP = (JObject)JsonConvert.DeserializeObject(json);

            cfa = new ClsComnFunAll();
            // Keys are added without the @ prefix; the helper receives plain names.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("codeno", codeno);
            param.Add("period", period);
            param.Add("action", "save_itcrevcrd_data");
            // A body property named codeno, period or action makes Dictionary.Add throw, so such a
            // request answers failed.
            foreach (JProperty jp in reqP.Children())
            {
                if (jp.Value.ToString() == "#27&;")
                    param.Add(jp.Name, DBNull.Value);
                else
                    param.Add(jp.Name, jp.Value);
            }
            cfa.ExecNonQry_Comm("usp_gst_itcrevcrd_NEW", DB.ID, finYear, param);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }
    /// <summary>
    /// Returns the mismatch/other-adjustment rows for the client and period as JSON.
    /// </summary>
    public void GetMismatch_Oth_AdjustData()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "get_Mismatch_Oth_Adjust_data" } };
            ds = cfa.FillDataset_Comm("usp_gst_Mismtch_Oth_Adjust", DB.ID, finYear, paramsAdd);
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "Mismatch_Oth_Adjust";

            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";

        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Saves a posted flat JSON object through usp_gst_Mismtch_Oth_Adjust; values and the
    /// marker-to-null rule work as in SaveItcRevCrdTranData.
    /// </summary>
    public void SaveMismatch_Oth_AdjustData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            string json = string.Empty;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            JObject reqP = (JObject)JsonConvert.DeserializeObject(json);

            cfa = new ClsComnFunAll();
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("codeno", codeno);
            param.Add("period", period);
            param.Add("action", "save_Mismatch_Oth_Adjust_ata");
            foreach (JProperty jp in reqP.Children())
            {
                if (jp.Value.ToString() == "#27&;")
                    param.Add(jp.Name, DBNull.Value);
                else
                    param.Add(jp.Name, jp.Value);
            }
            cfa.ExecNonQry_Comm("usp_gst_Mismtch_Oth_Adjust", DB.ID, finYear, param);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Sends the client's item list for the financial year exactly as HsnSacList.ItemList returns
    /// it; there is no try block, so a missing session raises out of the page.
    /// </summary>
    public void GetHsnAutocmplete_Data()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        finYear = Convert.ToInt32(nvc["finyear"]);
        codeno = Session["GstCodeNo"].ToString();
        HsnSacList hsnSACnew = new HsnSacList();
        strJson = hsnSACnew.ItemList(codeno, finYear);
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns the summary rows for a period and supply type; period stays a string, so values such
    /// as a list are passed through untouched.
    /// </summary>
    public void GetHsnWisSmry_Data()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string period = string.Empty;
        string codeno = string.Empty;
        string supplyType = string.Empty;
        string loadOrg = string.Empty;
        string uplaodstatus = string.Empty;
        string action = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = nvc["period"];
            supplyType = nvc["supply_type"];
            loadOrg = nvc["loadOrg"];
            uplaodstatus = nvc["uploadstatus"];
            codeno = Session["GstCodeNo"].ToString();
            // Default action is get_HsnWisSmry_mst_data through the six-argument overload.
            ds = GetHsnWisSmry_Data_Ex(finYear, period, codeno, supplyType, loadOrg, uplaodstatus);

            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);

    }

    /// <summary>
    /// Shorthand that fixes the procedure action to the master-data read.
    /// </summary>
    private DataSet GetHsnWisSmry_Data_Ex(int finYear, string period, string codeno, string supplytype, string loadOrg, string uplaodstatus)
    {
        return GetHsnWisSmry_Data_Ex(finYear, period, codeno, supplytype, loadOrg, uplaodstatus, "get_HsnWisSmry_mst_data");
    }

    /// <summary>
    /// Runs usp_gst_HsnWisSmry with the given action and names the first table HsnWisSmry, which
    /// both the JSON reader and the Excel export rely on.
    /// </summary>
    private DataSet GetHsnWisSmry_Data_Ex(int finYear, string period, string codeno, string supplytype, string loadOrg, string uplaodstatus, string action)
    {
        DataSet ds = new DataSet();
        try
        {
            cfa = new ClsComnFunAll();
            // loadOrg reaches the procedure under the name loadorignal.
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "supply_type", supplytype }, { "loadorignal", loadOrg }, { "upload_status", uplaodstatus }, { "action", action } };
            ds = cfa.FillDataset_Comm("usp_gst_HsnWisSmry", DB.ID, finYear, paramsAdd);
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "HsnWisSmry";
            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Saves one posted summary row with supply_type as an extra fixed parameter and returns the
    /// procedure's integer output.
    /// </summary>
    public void SaveHsnWisSmry_Data()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string supply_type = string.Empty;
        int output = 0;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            supply_type = nvc["supply_type"];
            codeno = Session["GstCodeNo"].ToString();
            string json = string.Empty;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            JObject reqP = (JObject)JsonConvert.DeserializeObject(json);
            string retVal = new Function().GetDatabaseString(DB.ID, finYear);
            using (SqlConnection objConn = new SqlConnection(retVal))
            {
                objConn.Open();
                using (SqlTransaction objTran = objConn.BeginTransaction())
                {
                    try
                    {
                        SqlCommand objCmd = new SqlCommand("usp_gst_HsnWisSmry", objConn, objTran);
                        objCmd.CommandType = CommandType.StoredProcedure;
                        objCmd.Parameters.Add(new SqlParameter("@period", period));
                        objCmd.Parameters.Add(new SqlParameter("@codeno", codeno));
                        objCmd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
                        foreach (JProperty jp in reqP.Children())
                        {
                            string key = string.Empty;
                            if (jp.Name == "lst_val")
                                key = "@desc";
                            else
                                key = "@" + jp.Name;
                            if (jp.Value.ToString() == "#27&;")
                                objCmd.Parameters.Add(new SqlParameter(key, DBNull.Value));
                            else
                                objCmd.Parameters.Add(new SqlParameter(key, (string)jp.Value));
                        }
                        objCmd.Parameters.Add(new SqlParameter("@action", "save_HsnWisSmry_data"));
                        objCmd.Parameters.Add("@retval", SqlDbType.Int, 0);
                        objCmd.Parameters["@retval"].Direction = ParameterDirection.Output;
                        int rowsAffected = objCmd.ExecuteNonQuery();
                        // Same commit rule as the document-issue save: zero affected rows rolls
                        // back but the output is still sent with status success.
                        if (rowsAffected > 0)
                        {
                            objTran.Commit();
                            output = (int)objCmd.Parameters["@retval"].Value;
                        }
                        else
                        {
                            objTran.Rollback();
                            output = (int)objCmd.Parameters["@retval"].Value;
                        }
                    }
                    catch (Exception ex)
                    {
                        objTran.Rollback();
                        throw ex;
                    }
                }
                objConn.Close();
            }
            strJson = "{\"status\":\"success\",\"data\":\"" + output + "\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns only the last part of the caller's address, used to keep per-client folders apart by
    /// machine.
    /// </summary>
    private string get_REMOTE_ADDR()
    {
        string remoteAddr = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string lastPart = "";
        string[] parts = null;
        // Example: a dotted address ending in .25 gives "25"; a colon address such as ::1 gives
        // "1"; text with neither separator is returned whole.
        if (remoteAddr.Contains("."))
        {
            parts = remoteAddr.Split('.');
            lastPart = parts[parts.Length - 1].ToString();
        }
        else if (remoteAddr.Contains(":"))
        {
            parts = remoteAddr.Split(':');
            lastPart = parts[parts.Length - 1].ToString();
        }
        else
            lastPart = remoteAddr;
        return lastPart;
    }

    /// <summary>
    /// Builds invoice prints for the posted invoice list, either as one RTF kept in Session or as
    /// one PDF per invoice plus a zip and XML manifest in the client's folder.
    /// </summary>
    public void PrintInvoiceTemplate(bool pdfflag)
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int invId = 0;
        string supplyType = string.Empty;
        // Key lookups ignore case, so finYear reads the same value other handlers read as finyear.
        finYear = Convert.ToInt32(nvc["finYear"]);
        supplyType = nvc["supplytype"];
        codeno = Session["GstCodeNo"].ToString();
        string json = string.Empty;
        using (Stream inputStream = Request.InputStream)
        {
            json = new StreamReader(inputStream).ReadToEnd();
        }
        new InvoiceHandler();
        object reqObj = JsonConvert.DeserializeObject(json);
        // The body must be an object with a data array of items carrying period, invid and inum;
        // without data the property lookup returns null and the page fails.
        JArray invoices = (JArray)((JObject)reqObj).Property("data").Value;
        TempleteCommon templete = new TempleteCommon();
        // The combined RTF for every posted invoice; only the non-PDF branch uses these bytes.
        byte[] fileBytes = templete.PrintInvoiceTemplateNew(finYear, codeno, supplyType, invoices);
        string fileName = "invoiceFile.rtf";
        string sessionName = "invoicetemplate";
        if (!pdfflag)
        {
            // The bytes stay in Session until the client calls downloadcdn_templete with
            // seessionnm set to this key.
            Session[sessionName] = fileBytes;
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\"}}";
        }
        else
        {
            string rtfText = "";
            // One folder per client code and caller address part, e.g. brinevik_<code>_25, so
            // concurrent users with different addresses do not overwrite each other's PDFs.
            string folderPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR());
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
            // Clears the folder before each run so the zip only holds PDFs from this request.
            string[] files = Directory.GetFiles(folderPath, "*.*");
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].ToString().Trim() != "Thumbs.db")
                    File.Delete(files[i].ToString());
            }
            // Subfolders, such as the Signedinvoicne folder that DownloadTempleteFilePDF creates,
            // are emptied of files and then removed.
            string[] dirs = Directory.GetDirectories(folderPath, "*.*");
            for (int i = 0; i < dirs.Length; i++)
            {
                foreach (string subFile in Directory.GetFiles(dirs[i].ToString(), "*.*"))
                    File.Delete(subFile.ToString());
                Directory.Delete(dirs[i].ToString());
            }
            string url = Request.Url.AbsoluteUri.ToString();
            // The request URL must contain a query string; otherwise IndexOf returns -1 and
            // Substring throws.
            url = url.Substring(0, url.IndexOf("?"));
            // Removing the local path leaves the site root, e.g. <root>/x/servicepage.aspx becomes
            // <root>/.
            string baseUrl = url.Replace(Request.Url.LocalPath, "/");
            string subPath = "";
            string wlocPath = Path.Combine(Server.MapPath("~/BrineVik/GSTR1"), "wloc.txt");
            // A stored wloc.txt overrides the address derived from this request with the one
            // recorded by saveurlpath.
            if (File.Exists(wlocPath))
                baseUrl = File.ReadAllText(wlocPath);
            string invNum = "";
            byte[] pdfBytes = null;
            string pdfPath;
            foreach (JToken inv in invoices)
            {
                period = int.Parse(inv["period"].ToString());
                invId = int.Parse(inv["invid"].ToString());
                invNum = inv["inum"].ToString();
                // A failing invoice is skipped silently, so it produces no PDF and is left out of
                // both the zip and the manifest.
                try
                {
                    rtfText = templete.PrintInvoiceTemplateNewSingle(finYear, codeno, supplyType, period, invId);
                    pdfBytes = co_rtfpdf.co_rtf2pdf.Convert(rtfText);
                    // Slashes are removed from the invoice number to keep it a plain file name,
                    // e.g. A/12 becomes A12.pdf; two invoices whose numbers differ only by slashes
                    // overwrite each other.
                    pdfPath = folderPath + "//" + invNum.Replace("/", "").Replace("\\", "") + ".pdf";
                    File.WriteAllBytes(pdfPath, pdfBytes);
                }
                catch
                {
                }
            }
            fileName = "invoiceFile.pdf";
            sessionName = "invoicetemplate";
            // The answer names a PDF but carries no file list; the client works from the zip and
            // zipFiles.xml written below.
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\"}}";
            // Fixed placement and size values written into the manifest's Main element together
            // with a reason text.
            string posX = "360";
            string posY = "70";
            string billXml = "<Bill>";
            billXml += "<Main>";
            billXml += "<PageNo>0</PageNo>";
            billXml = billXml + "<X>" + posX + "</X>";
            billXml = billXml + "<Y>" + posY + "</Y>";
            billXml += "<Width>230</Width>";
            billXml += "<Height>80</Height>";
            billXml += "<Reason>I am authorised to sign the document</Reason>";
            billXml += "<DownloadUrl>null</DownloadUrl>";
            // The zip address is the base address plus the same per-client folder path used on
            // disk.
            billXml = billXml + "<DownloadZipUrl>" + baseUrl + subPath + "BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/zipFiles.zip</DownloadZipUrl>";
            billXml = billXml + "<UploadUrl>" + baseUrl + subPath + "BrineVik/upload.aspx";
            billXml += "</UploadUrl>";
            billXml += "</Main>";
            byte[] buffer = new byte[4096];
            // Any zip from an earlier run is removed before a new one is created.
            string zipPath = Path.Combine(folderPath, "zipFiles.zip");
            if (File.Exists(zipPath))
                File.Delete(zipPath);
            using (FileStream zipFile = File.Create(zipPath))
            {
                ZipOutputStream zipStream = new ZipOutputStream(zipFile);
                // Zip64 is turned off so readers without Zip64 support can open the archive; level
                // 9 is maximum compression.
                zipStream.UseZip64 = UseZip64.Off;
                zipStream.SetLevel(9);
                // Only *.pdf files are packed, so the zip itself and zipFiles.xml never end up
                // inside it.
                foreach (string pdfFile in Directory.GetFiles(folderPath, "*.pdf"))
                {
                    FileInfo fi = new FileInfo(pdfFile);
                    // Each PDF gets a manifest entry with its name and the expected signed name,
                    // e.g. A12.pdf and Signed_A12.pdf.
                    billXml = billXml + "<Pdf>" + Environment.NewLine;
                    billXml = billXml + "<Name>" + fi.Name + "</Name>" + Environment.NewLine;
                    billXml = billXml + "<SignedName>Signed_" + fi.Name + "</SignedName>" + Environment.NewLine;
                    billXml = billXml + "</Pdf>" + Environment.NewLine;
                    using (FileStream pdfStream = File.OpenRead(fi.FullName))
                    {
                        pdfStream.Position = 0;
                        zipStream.PutNextEntry(new ZipEntry(fi.Name));
                        StreamUtils.Copy(pdfStream, zipStream, buffer);
                    }
                }
                zipStream.CloseEntry();
                // Finish writes the zip's central directory; without it the archive cannot be
                // read.
                zipStream.Finish();
                zipFile.Close();
                zipStream.Close();
                billXml += "</Bill>";
                // The manifest lands beside the zip in the same folder, after the Pdf entries and
                // the closing Bill tag have been appended.
                File.WriteAllText(Path.Combine(folderPath, "zipFiles.xml"), billXml);
            }
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Like the PDF branch of PrintInvoiceTemplate, but stamps a watermark on each PDF and reports
    /// how many files were written and where.
    /// </summary>
    public void PrintInvoiceCancledBillTemplate(bool pdfflag)
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int invId = 0;
        string supplyType = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finYear"]);
            supplyType = nvc["supplytype"];
            codeno = Session["GstCodeNo"].ToString();
            string json = string.Empty;
            using (Stream inputStream = Request.InputStream)
            {
                json = new StreamReader(inputStream).ReadToEnd();
            }
            new InvoiceHandler();
            object reqObj = JsonConvert.DeserializeObject(json);
            JArray invoices = (JArray)((JObject)reqObj).Property("data").Value;
            TempleteCommon templete = new TempleteCommon();
            templete.PrintInvoiceTemplateNew(finYear, codeno, supplyType, invoices);
            string fileName = "invoiceFile.rtf";
            string sessionName = "invoicetemplate";
            string pdfPath = "";
            string rtfText = "";
            // Uses the same per-client folder as PrintInvoiceTemplate and clears it in the same
            // way before writing.
            string folderPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR());
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);
            string[] files = Directory.GetFiles(folderPath, "*.*");
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].ToString().Trim() != "Thumbs.db")
                    File.Delete(files[i].ToString());
            }
            string[] dirs = Directory.GetDirectories(folderPath, "*.*");
            for (int i = 0; i < dirs.Length; i++)
            {
                foreach (string subFile in Directory.GetFiles(dirs[i].ToString(), "*.*"))
                    File.Delete(subFile.ToString());
                Directory.Delete(dirs[i].ToString());
            }
            string invNum = "";
            byte[] pdfBytes = null;
            int bytesRead = 0;
            byte[] buffer = new byte[256];
            byte[] outBytes = null;
            int fileCount = 0;
            Stream pdfStream;
            foreach (JToken inv in invoices)
            {
                period = int.Parse(inv["period"].ToString());
                invId = int.Parse(inv["invid"].ToString());
                invNum = inv["inum"].ToString();
                try
                {
                    rtfText = templete.PrintInvoiceTemplateNewSingle(finYear, codeno, supplyType, period, invId);
                    pdfBytes = co_rtfpdf.co_rtf2pdf.Convert(rtfText);
                    pdfPath = folderPath + "//" + invNum.Replace("/", "").Replace("\\", "") + ".pdf";
                    // The converted PDF is wrapped in a MemoryStream because
                    // PrintInvoicePDFStreamWaterMark casts its input to MemoryStream.
                    pdfStream = new MemoryStream(pdfBytes);
                    pdfStream = PrintInvoicePDFStreamWaterMark(pdfStream);
                    MemoryStream outStream = new MemoryStream();
                    // Copies the stamped stream into a new MemoryStream in 256-byte chunks.
                    bytesRead = pdfStream.Read(buffer, 0, buffer.Length);
                    while (bytesRead > 0)
                    {
                        outStream.Write(buffer, 0, bytesRead);
                        bytesRead = pdfStream.Read(buffer, 0, buffer.Length);
                    }
                    outStream.Position = 0;
                    // Setting Capacity to the length trims the internal buffer, so GetBuffer
                    // returns exactly the PDF bytes with no trailing zeros.
                    outStream.Capacity = Convert.ToInt32(outStream.Length);
                    outBytes = outStream.GetBuffer();
                    File.WriteAllBytes(pdfPath, outBytes);
                    // Counts only invoices whose PDF was written; failures in the loop are
                    // swallowed.
                    fileCount++;
                }
                catch
                {
                }
            }
            fileName = "invoiceFile.pdf";
            // With exactly one file the answer names it after invNum, which holds the number of
            // the last invoice looped over.
            if (fileCount == 1)
                fileName = invNum.Replace("/", "").Replace("\\", "") + ".pdf";
            sessionName = "invoicetemplate";
            string pathMsg = "file path at " + folderPath;
            // Backslashes are doubled so the path survives inside the hand-built JSON, e.g. C:\a
            // becomes C:\\a and reads back as C:\a.
            setpushpath.pushfpath = pathMsg.Replace("\\", "\\\\");
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\",\"filecount\":\"" + fileCount.ToString() + "\",\"dpath\":\"" + setpushpath.pushfpath + "\"}}";
        }
        catch (Exception ex)
        {
            string dispMsg = "No Item(s) Available in this Record.";
            // Json.NET accepts single quotes, and JObject.Parse followed by ToString rewrites the
            // text as standard double-quoted, indented JSON.
            strJson = "{'status':'failed','data':{'dispMsg':'" + dispMsg + "','errMsg':'" + ex.Message + "'}}";
            strJson = JObject.Parse(strJson).ToString();
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Stamps the fixed watermark text onto the PDF in the given stream and returns the result as a
    /// new MemoryStream; the input must be a MemoryStream or the cast throws.
    /// </summary>
    public Stream PrintInvoicePDFStreamWaterMark(Stream sFileStream)
    {
        string waterMark = "Canclelld";
        byte[] pdfBytes = FillPrintFormating(waterMark, (MemoryStream)sFileStream);
        return new MemoryStream(pdfBytes);
    }

    /// <summary>
    /// Draws sWm on the first page only and returns the stamped PDF bytes.
    /// </summary>
    public byte[] FillPrintFormating(string sWm, MemoryStream sFileStream)
    {
        // The reader is opened with the owner password from the fixed string, turned into bytes
        // with the system default encoding.
        iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(sFileStream, System.Text.Encoding.Default.GetBytes("<pdf-owner-password>"));
        using (MemoryStream outStream = new MemoryStream())
        {
            iTextSharp.text.pdf.PdfStamper stamper = new iTextSharp.text.pdf.PdfStamper(reader, outStream);
            reader.GetPageSizeWithRotation(1);
            // Under-content is drawn beneath the page's own content, so the text sits behind what
            // is already printed.
            iTextSharp.text.pdf.PdfContentByte content = stamper.GetUnderContent(1);
            content.BeginText();
            float fontSize = 16f;
            // Uses the built-in Times-Bold font without embedding it.
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont("Times-Bold", System.Text.Encoding.ASCII.EncodingName, false);
            content.SetFontAndSize(baseFont, fontSize);
            content.SetColorFill(iTextSharp.text.BaseColor.LightGray);
            // Centered at x 300, y 470 in PDF points from the lower-left corner, rotated 30
            // degrees.
            content.ShowTextAligned(iTextSharp.text.pdf.PdfContentByte.ALIGN_CENTER, sWm, 300f, 470f, 30f);
            content.EndText();
            // Closing the stamper writes the finished PDF into outStream; ToArray still works
            // after the MemoryStream has been closed.
            stamper.Close();
            return outStream.ToArray();
        }
    }

    /// <summary>
    /// Builds one RTF for the comma-separated cdnids list and keeps it in Session under cdntemplate
    /// for a later download.
    /// </summary>
    public void PrintCDNTemplate()
    {
        string strJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        string cdnIds = string.Empty;
        string supplyType = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finYear"]);
            supplyType = nvc["supplytype"];
            codeno = Session["GstCodeNo"].ToString();
            cdnIds = nvc["cdnids"];
            // An empty cdnids gives one empty id; a missing one makes Split throw on null and the
            // catch answers failed.
            string[] ids = cdnIds.Split(',');
            TempleteCommon templete = new TempleteCommon();
            byte[] fileBytes = templete.PrintCDNTemplateNew(finYear, codeno, ids, supplyType);
            string fileName = "CDNFile.rtf";
            string sessionName = "cdntemplate";
            Session[sessionName] = fileBytes;
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\"}}";
        }
        catch (Exception ex)
        {
            string dispMsg = "No Item(s) Available in this Record.";
            strJson = "{'status':'failed','data':{'dispMsg':'" + dispMsg + "','errMsg':'" + ex.Message + "'}}";
            strJson = JObject.Parse(strJson).ToString();
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Same as PrintCDNTemplate but for the invids list, stored under AdvRecvtemplate.
    /// </summary>
    public void PrintAdvRecvTemplate()
    {
        string strJson = string.Empty;
        int finYear = 0;
        string codeno = string.Empty;
        string invIds = string.Empty;
        string supplyType = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finYear"]);
            supplyType = nvc["supplytype"];
            invIds = nvc["invids"];
            codeno = Session["GstCodeNo"].ToString();
            string[] ids = invIds.Split(',');
            TempleteCommon templete = new TempleteCommon();
            byte[] fileBytes = templete.PrintAdvRecvTemplateNew(finYear, codeno, ids, supplyType);
            string fileName = "AdvRecvFile.rtf";
            string sessionName = "AdvRecvtemplate";
            Session[sessionName] = fileBytes;
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\"}}";
        }
        catch (Exception ex)
        {
            string dispMsg = "No Item(s) Available in this Record.";
            strJson = "{'status':'failed','data':{'dispMsg':'" + dispMsg + "','errMsg':'" + ex.Message + "'}}";
            strJson = JObject.Parse(strJson).ToString();
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Deletes the summary rows listed in snoids for the period and supply type; the id list is
    /// sent without any checking.
    /// </summary>
    public void DeleteHsnSumData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        string period = string.Empty;
        string codeno = string.Empty;
        string supply_type = string.Empty;
        string snoIds = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = nvc["period"];
            supply_type = nvc["supply_type"];
            codeno = Session["GstCodeNo"].ToString();
            snoIds = nvc["snoids"];
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "supply_type", supply_type }, { "charsno", snoIds }, { "action", "del_HsnWisSmry_data" } };
            cfa.ExecNonQry_Comm("usp_gst_HsnWisSmry", DB.ID, finYear, paramsAdd);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns when the 3B data for the month or quarter was last fetched, or "NA" when the
    /// procedure reports none.
    /// </summary>
    public void Gstr3b_getApiUpdateStatus()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string updateDate = "NA";
        string filopt = string.Empty;
        string periods = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            filopt = nvc["filopt"];
            // For quarterly filers the quarter-end period is expanded into its months. Example:
            // finYear 2017 with period 9 gives "8,9"; any other year with period 6 gives "4,5,6";
            // a period that is not a listed quarter end leaves periods empty.
            if (filopt == "qtrly")
            {
                if (finYear == 2017)
                {
                    switch (period)
                    {
                        case 7: periods = "7"; break;
                        case 9: periods = "8,9"; break;
                        case 12: periods = "10,11,12"; break;
                        case 3: periods = "1,2,3"; break;
                    }
                }
                else
                {
                    switch (period)
                    {
                        case 6: periods = "4,5,6"; break;
                        case 9: periods = "7,8,9"; break;
                        case 12: periods = "10,11,12"; break;
                        case 3: periods = "1,2,3"; break;
                    }
                }
            }
            else
                periods = period.ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "periods", periods }, { "codeno", codeno }, { "action", "3b_updategetapistatus_g1" } };
            ds = cfa.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", DB.ID, finYear, paramsAdd);
            // The first row is read whenever a table exists; an empty table throws and the request
            // answers failed.
            if (ds.Tables.Count > 0 && Convert.ToString(ds.Tables[0].Rows[0]["updtGetStatus"]) != "NA")
                updateDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["updtGetStatus"]).ToString("dd-MMM-yyyy hh:mm:ss tt");
            strJson = "{\"status\":\"success\",\"date\":\"" + updateDate + "\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns the fetched 3B tables for the month or quarter with the last fetch time; months are
    /// expanded as in Gstr3b_getApiUpdateStatus.
    /// </summary>
    public void Gstr3b_getApiTbleData()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string updateDate = "NA";
        string filopt = string.Empty;
        string periods = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            filopt = nvc["filopt"];
            codeno = Session["GstCodeNo"].ToString();
            if (filopt == "qtrly")
            {
                if (finYear == 2017)
                {
                    switch (period)
                    {
                        case 7: periods = "7"; break;
                        case 9: periods = "8,9"; break;
                        case 12: periods = "10,11,12"; break;
                        case 3: periods = "1,2,3"; break;
                    }
                }
                else
                {
                    switch (period)
                    {
                        case 6: periods = "4,5,6"; break;
                        case 9: periods = "7,8,9"; break;
                        case 12: periods = "10,11,12"; break;
                        case 3: periods = "1,2,3"; break;
                    }
                }
            }
            else
                periods = period.ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "periods", periods }, { "codeno", codeno }, { "filedoption", filopt }, { "action", "Gstr_3B_DataTblGET_g1" } };
            ds = cfa.FillDataset_Comm("usp_gst_Gstr_3B_cmprG1", DB.ID, finYear, paramsAdd);
            // With at least six tables the first five are named for JSON and the sixth only
            // supplies the fetch time; it is still serialized under its default name.
            if (ds.Tables.Count >= 6)
            {
                ds.Tables[0].TableName = "point_3_1";
                ds.Tables[1].TableName = "point_3_2";
                ds.Tables[2].TableName = "point_4";
                ds.Tables[3].TableName = "point_5";
                ds.Tables[4].TableName = "point_5_1";
                if (Convert.ToString(ds.Tables[5].Rows[0]["updtGetStatus"]) != "NA")
                    updateDate = Convert.ToDateTime(ds.Tables[5].Rows[0]["updtGetStatus"]).ToString("dd-MMM-yyyy hh:mm:ss tt");
            }
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"date\":\"" + updateDate + "\",\"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Returns the computed 3B tables as JSON; errors inside GetGstr_3B_List_DataEx_Cal, such as a
    /// missing session, are reported as failed.
    /// </summary>
    public void GetGstr_3B_List_Data_Cal()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        try
        {
            ds = GetGstr_3B_List_DataEx_Cal();
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Runs the 3B computation with the client's state code so the procedure can relate supplies to
    /// the client's own state.
    /// </summary>
    private DataSet GetGstr_3B_List_DataEx_Cal()
    {
        DataSet ds = new DataSet();
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        string clientStateCode = string.Empty;
        finYear = Convert.ToInt32(nvc["finyear"]);
        period = Convert.ToInt32(nvc["period"]);
        codeno = Session["GstCodeNo"].ToString();
        clientStateCode = GetClientStateCode(codeno);
        cfa = new ClsComnFunAll();
        object[,] paramsAdd = new object[,] { { "period", period }, { "year", finYear }, { "codeno", codeno }, { "client_st_cd", clientStateCode }, { "action", "get_Gstr_3B_Data_cal" } };
        ds = cfa.FillDataset_Comm("usp_gst_Gstr_3B_cal", DB.ID, finYear, paramsAdd);
        // When more than seven tables come back, the first nine are named; table 8 holds the state
        // list.
        if (ds.Tables.Count > 7)
        {
            ds.Tables[0].TableName = "point_3_1";
            ds.Tables[1].TableName = "point_3_2";
            ds.Tables[2].TableName = "point_4";
            ds.Tables[3].TableName = "point_5";
            ds.Tables[4].TableName = "point_5_1";
            ds.Tables[5].TableName = "point_6_1";
            ds.Tables[6].TableName = "point_6_2";
            ds.Tables[7].TableName = "point_3_2_list";
            ds.Tables[8].TableName = "statelist";
        }
        return ds;
    }

    /// <summary>
    /// Returns the first two characters of the client's GSTIN in lower case, or "-2" when it is
    /// empty or shorter than two characters. Example: a GSTIN starting with 27 gives "27".
    /// </summary>
    private string GetClientStateCode(string codeno)
    {
        string stateCode = "-2";
        Coffice coffice = new Coffice();
        DataRow clientRow = coffice.GetClientDetailDro("Name", codeno, 0);
        string gstin = Convert.ToString(clientRow["GSTIN"]).Trim().ToLower();
        if (!string.IsNullOrEmpty(gstin) && gstin.Length >= 2)
            stateCode = gstin.Substring(0, 2);
        return stateCode;
    }

    /// <summary>
    /// Turns posted 3B JSON into table rows, optionally processes tax payment offsets, replaces the
    /// stored rows for the period and, when asked, copies them into the main 3B tables. The answer
    /// echoes the converted tables.
    /// </summary>
    private void Create3bTableByGetApiJson()
    {
        string strJson = string.Empty;
        DataSet dsBlank = new DataSet();
        DataSet dsConverted = new DataSet();
        DataSet dsOffset = new DataSet();
        int period = 0;
        string codeno = string.Empty;
        try
        {
            int finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            string filopt = nvc["filopt"];
            string ins3BMainTble = nvc["ins3BMainTble"];
            string wotp = nvc["WOTP"];
            // Quarterly filers send the period under qtrperiod; DeleteBulkData reads the same key.
            if (filopt == "qtrly")
                period = Convert.ToInt32(nvc["qtrperiod"]);
            else
                period = Convert.ToInt32(nvc["period"]);
            string json = string.Empty;
            using (StreamReader inputStream = new StreamReader(Request.InputStream))
            {
                json = inputStream.ReadToEnd();
            }
            // An empty body deserializes to null, in which case nothing is stored and the answer
            // is success with an empty DataSet.
            GSTR3bGet obj3bget = JsonConvert.DeserializeObject<GSTR3bGet>(json);
            if (obj3bget != null)
            {
                // The blank tables carry the row layout, ids and descriptions that
                // Convert3bDataToTabls fills in.
                dsBlank = GetGstr3B_Blank(finYear, period, codeno);
                dsConverted = Convert3bDataToTabls(dsBlank, obj3bget, period, codeno, ref dsOffset);
                // Only the exact text WOTP triggers the payment-of-tax step, which works on the
                // offset rows before they are written.
                if (wotp == "WOTP")
                    new G3BComman(period.ToString(), finYear, codeno).Process3BPaymentOfTax(ref dsOffset);
                // Must run before SaveAllGetApiToSW so that step works on the rows just written.
                DeleteInsertBulkData(dsConverted, finYear, period, codeno, dsOffset);
                if (ins3BMainTble == "insin3Bmaintbl")
                    SaveAllGetApiToSW(finYear, codeno, period);
            }
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(dsConverted, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\", \"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Fetches empty 3B tables for the period and names them the same way as the computed ones.
    /// </summary>
    private DataSet GetGstr3B_Blank(int finYear, int period, string codeno)
    {
        DataSet ds = new DataSet();
        GetClientStateCode(codeno);
        cfa = new ClsComnFunAll();
        object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "getapi_blank3btbls" } };
        ds = cfa.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, paramsAdd);
        if (ds.Tables.Count > 7)
        {
            ds.Tables[0].TableName = "point_3_1";
            ds.Tables[1].TableName = "point_3_2";
            ds.Tables[2].TableName = "point_4";
            ds.Tables[3].TableName = "point_5";
            ds.Tables[4].TableName = "point_5_1";
            ds.Tables[5].TableName = "point_6_1";
            ds.Tables[6].TableName = "point_6_2";
            ds.Tables[7].TableName = "point_3_2_list";
            ds.Tables[8].TableName = "statelist";
        }
        return ds;
    }

    /// <summary>
    /// Copies the blank tables and writes the JSON values into the matching rows by id, appends one
    /// point_3_2 row per state entry, and builds the offset table returned through dsoffset.
    /// </summary>
    private DataSet Convert3bDataToTabls(DataSet dataGSTR3B, GSTR3bGet obj3bget, int period, string codeno, ref DataSet dsoffset)
    {
        DataSet dsResult = new DataSet();
        DataTable dtPoint31 = new DataTable();
        DataTable dtPoint32 = new DataTable();
        DataTable dtPoint4 = new DataTable();
        DataTable dtPoint5 = new DataTable();
        DataTable dtPoint51 = new DataTable();
        DataView dv = null;
        try
        {
            // Copies are needed because a DataTable can belong to only one DataSet; the originals
            // stay in dataGSTR3B and the copies go into dsResult.
            dtPoint31 = dataGSTR3B.Tables["point_3_1"].Copy();
            if (obj3bget != null && obj3bget.sup_details != null)
            {
                var sup = obj3bget.sup_details;
                // The view's RowFilter selects the target row and dv[0] edits the underlying row,
                // so only the first row matching each id is filled.
                dv = dtPoint31.DefaultView;
                dv.RowFilter = "id = 1";
                if (dv.Count > 0)
                {
                    // A missing section in the JSON writes 0 rather than leaving the blank row's
                    // value.
                    dv[0]["tot_txval"] = sup.osup_det != null ? sup.osup_det.txval : 0d;
                    dv[0]["igst"] = sup.osup_det != null ? sup.osup_det.iamt : 0d;
                    dv[0]["cgst"] = sup.osup_det != null ? sup.osup_det.camt : 0d;
                    dv[0]["sgst"] = sup.osup_det != null ? sup.osup_det.samt : 0d;
                    dv[0]["cess"] = sup.osup_det != null ? sup.osup_det.csamt : 0d;
                }
                // Row id 2 only takes taxable value, IGST and cess; its other columns keep the
                // blank values.
                dv.RowFilter = "id = 2";
                if (dv.Count > 0)
                {
                    dv[0]["tot_txval"] = sup.osup_zero != null ? sup.osup_zero.txval : 0d;
                    dv[0]["igst"] = sup.osup_zero != null ? sup.osup_zero.iamt : 0d;
                    dv[0]["cess"] = sup.osup_zero != null ? sup.osup_zero.csamt : 0d;
                }
                // Rows 3 and 5 only take the taxable value.
                dv.RowFilter = "id = 3";
                if (dv.Count > 0)
                    dv[0]["tot_txval"] = sup.osup_nil_exmp != null ? sup.osup_nil_exmp.txval : 0d;
                dv.RowFilter = "id = 4";
                if (dv.Count > 0)
                {
                    dv[0]["tot_txval"] = sup.isup_rev != null ? sup.isup_rev.txval : 0d;
                    dv[0]["igst"] = sup.isup_rev != null ? sup.isup_rev.iamt : 0d;
                    dv[0]["cgst"] = sup.isup_rev != null ? sup.isup_rev.camt : 0d;
                    dv[0]["sgst"] = sup.isup_rev != null ? sup.isup_rev.samt : 0d;
                    dv[0]["cess"] = sup.isup_rev != null ? sup.isup_rev.csamt : 0d;
                }
                dv.RowFilter = "id = 5";
                if (dv.Count > 0)
                    dv[0]["tot_txval"] = sup.osup_nongst != null ? sup.osup_nongst.txval : 0d;
            }

            dtPoint32 = dataGSTR3B.Tables["point_3_2"].Copy();
            // Extra column that keeps the state code; BulkInsert writes it into the pos column of
            // the destination table.
            dtPoint32.Columns.Add("statecode", typeof(string));
            if (obj3bget != null && obj3bget.inter_sup != null)
            {
                DataRow newRow = null;
                if (obj3bget.inter_sup.unreg_details != null)
                {
                    for (int k = 0; k < obj3bget.inter_sup.unreg_details.Count; k++)
                    {
                        newRow = dtPoint32.NewRow();
                        // Each appended row takes its description from point_3_2_list; without a
                        // matching list row, listRows[0] throws and the whole conversion fails.
                        DataRow[] listRows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=1");
                        string descrip = listRows[0]["descrip"].ToString();
                        newRow["codeno"] = codeno;
                        newRow["period"] = period;
                        newRow["mst_id"] = "3B3_2";
                        newRow["id"] = "1";
                        newRow["descrip"] = descrip;
                        // pos holds the state name for display while statecode keeps the code for
                        // storage.
                        newRow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.unreg_details[k].pos, dataGSTR3B.Tables["statelist"]);
                        newRow["statecode"] = obj3bget.inter_sup.unreg_details[k].pos;
                        newRow["tot_txval"] = obj3bget.inter_sup.unreg_details[k].txval;
                        newRow["igst"] = obj3bget.inter_sup.unreg_details[k].iamt;
                        dtPoint32.Rows.Add(newRow);
                    }
                }
                if (obj3bget.inter_sup.comp_details != null)
                {
                    for (int k = 0; k < obj3bget.inter_sup.comp_details.Count; k++)
                    {
                        newRow = dtPoint32.NewRow();
                        DataRow[] listRows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=2");
                        string descrip = listRows[0]["descrip"].ToString();
                        newRow["codeno"] = codeno;
                        newRow["period"] = period;
                        newRow["mst_id"] = "3B3_2";
                        newRow["id"] = "2";
                        newRow["descrip"] = descrip;
                        newRow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.comp_details[k].pos, dataGSTR3B.Tables["statelist"]);
                        newRow["statecode"] = obj3bget.inter_sup.comp_details[k].pos;
                        newRow["tot_txval"] = obj3bget.inter_sup.comp_details[k].txval;
                        newRow["igst"] = obj3bget.inter_sup.comp_details[k].iamt;
                        dtPoint32.Rows.Add(newRow);
                    }
                }
                if (obj3bget.inter_sup.uin_details != null)
                {
                    for (int k = 0; k < obj3bget.inter_sup.uin_details.Count; k++)
                    {
                        newRow = dtPoint32.NewRow();
                        DataRow[] listRows = dataGSTR3B.Tables["point_3_2_list"].Select("mst_id = '3B3_2' and id=3");
                        string descrip = listRows[0]["descrip"].ToString();
                        newRow["codeno"] = codeno;
                        newRow["period"] = period;
                        newRow["mst_id"] = "3B3_2";
                        newRow["id"] = "3";
                        newRow["descrip"] = descrip;
                        newRow["pos"] = GetSatateNameByStateCode(obj3bget.inter_sup.uin_details[k].pos, dataGSTR3B.Tables["statelist"]);
                        newRow["statecode"] = obj3bget.inter_sup.uin_details[k].pos;
                        newRow["tot_txval"] = obj3bget.inter_sup.uin_details[k].txval;
                        newRow["igst"] = obj3bget.inter_sup.uin_details[k].iamt;
                        dtPoint32.Rows.Add(newRow);
                    }
                }
            }

            dtPoint4 = dataGSTR3B.Tables["point_4"].Copy();
            if (obj3bget != null && obj3bget.itc_elg != null)
            {
                dv = dtPoint4.DefaultView;
                if (obj3bget.itc_elg.itc_avl != null)
                {
                    foreach (ItcAvl itcAvl in obj3bget.itc_elg.itc_avl)
                    {
                        string filter = string.Empty;
                        // Maps the ty code to a row of section 3B4_A: IMPG to id 1, IMPS to 2,
                        // ISRC to 3, ISD to 4, OTH to 5, compared in upper case.
                        if (itcAvl.ty.ToUpper() == "IMPG")
                            filter = "mst_id = '3B4_A' and id=1 and id<>-1";
                        else if (itcAvl.ty.ToUpper() == "IMPS")
                            filter = "mst_id = '3B4_A' and id=2 and id<>-1";
                        else if (itcAvl.ty.ToUpper() == "ISRC")
                            filter = "mst_id = '3B4_A' and id=3 and id<>-1";
                        else if (itcAvl.ty.ToUpper() == "ISD")
                            filter = "mst_id = '3B4_A' and id=4 and id<>-1";
                        else if (itcAvl.ty.ToUpper() == "OTH")
                            filter = "mst_id = '3B4_A' and id=5 and id<>-1";
                        dv.RowFilter = filter;
                        if (dv.Count > 0)
                        {
                            dv[0]["igst"] = itcAvl.iamt;
                            dv[0]["cgst"] = itcAvl.camt;
                            dv[0]["sgst"] = itcAvl.samt;
                            dv[0]["cess"] = itcAvl.csamt;
                        }
                    }
                }
                if (obj3bget.itc_elg.itc_rev != null)
                {
                    foreach (ItcRev itcRev in obj3bget.itc_elg.itc_rev)
                    {
                        string filter = string.Empty;
                        // Reversal types map to section 3B4_B: RUL to id 1, OTH to id 2.
                        if (itcRev.ty.ToUpper() == "RUL")
                            filter = "mst_id = '3B4_B' and id=1 and id<>-1";
                        else if (itcRev.ty.ToUpper() == "OTH")
                            filter = "mst_id = '3B4_B' and id=2 and id<>-1";
                        dv.RowFilter = filter;
                        if (dv.Count > 0)
                        {
                            dv[0]["igst"] = itcRev.iamt;
                            dv[0]["cgst"] = itcRev.camt;
                            dv[0]["sgst"] = itcRev.samt;
                            dv[0]["cess"] = itcRev.csamt;
                        }
                    }
                }
                // The net amount row is filled whenever it exists, with zeros when itc_net is
                // absent.
                dv.RowFilter = "mst_id = '3B4_C' and id = 1 and id<>-1";
                if (dv.Count > 0)
                {
                    var itcNet = obj3bget.itc_elg.itc_net;
                    dv[0]["igst"] = itcNet != null ? itcNet.iamt : 0d;
                    dv[0]["cgst"] = itcNet != null ? itcNet.camt : 0d;
                    dv[0]["sgst"] = itcNet != null ? itcNet.samt : 0d;
                    dv[0]["cess"] = itcNet != null ? itcNet.csamt : 0d;
                }
                if (obj3bget.itc_elg.itc_inelg != null)
                {
                    foreach (ItcInelg itcInelg in obj3bget.itc_elg.itc_inelg)
                    {
                        string filter = string.Empty;
                        // Ineligible types map to section 3B4_D the same way as reversals.
                        if (itcInelg.ty.ToUpper() == "RUL")
                            filter = "mst_id = '3B4_D' and id=1 and id<>-1";
                        else if (itcInelg.ty.ToUpper() == "OTH")
                            filter = "mst_id = '3B4_D' and id=2 and id<>-1";
                        dv.RowFilter = filter;
                        if (dv.Count > 0)
                        {
                            dv[0]["igst"] = itcInelg.iamt;
                            dv[0]["cgst"] = itcInelg.camt;
                            dv[0]["sgst"] = itcInelg.samt;
                            dv[0]["cess"] = itcInelg.csamt;
                        }
                    }
                }
            }

            dtPoint5 = dataGSTR3B.Tables["point_5"].Copy();
            if (obj3bget != null && obj3bget.inward_sup != null)
            {
                dv = dtPoint5.DefaultView;
                if (obj3bget.inward_sup.isup_details != null)
                {
                    foreach (IsupDetail isup in obj3bget.inward_sup.isup_details)
                    {
                        string filter = string.Empty;
                        // GST goes to row 1 and NONGST to row 2 of section 3B5, each taking
                        // inter-state and intra-state values.
                        if (isup.ty.ToUpper() == "GST")
                            filter = "mst_id = '3B5' and id=1";
                        else if (isup.ty.ToUpper() == "NONGST")
                            filter = "mst_id = '3B5' and id=2";
                        dv.RowFilter = filter;
                        if (dv.Count > 0)
                        {
                            dv[0]["inter_s_sup"] = isup.inter;
                            dv[0]["intra_s_sup"] = isup.intra;
                        }
                    }
                }
            }

            dtPoint51 = dataGSTR3B.Tables["point_5_1"].Copy();
            if (obj3bget != null && obj3bget.intr_ltfee != null)
            {
                dv = dtPoint51.DefaultView;
                // Interest fills row 1 with all four tax heads, late fee fills row 2 with central
                // and state parts only.
                dv.RowFilter = "mst_id = '3B5_1' and id = 1";
                if (dv.Count > 0)
                {
                    var intr = obj3bget.intr_ltfee.intr_details;
                    dv[0]["igst"] = intr != null ? intr.iamt : 0d;
                    dv[0]["cgst"] = intr != null ? intr.camt : 0d;
                    dv[0]["sgst"] = intr != null ? intr.samt : 0d;
                    dv[0]["cess"] = intr != null ? intr.csamt : 0d;
                }
                dv.RowFilter = "mst_id = '3B5_1' and id = 2";
                if (dv.Count > 0)
                {
                    var ltfee = obj3bget.intr_ltfee.ltfee_details;
                    dv[0]["cgst"] = ltfee != null ? ltfee.camt : 0d;
                    dv[0]["sgst"] = ltfee != null ? ltfee.samt : 0d;
                }
            }

            // Only these five tables go into the result, so BulkInsert never sees the list or
            // state tables.
            dsResult.Tables.Add(dtPoint31);
            dsResult.Tables.Add(dtPoint32);
            dsResult.Tables.Add(dtPoint4);
            dsResult.Tables.Add(dtPoint5);
            dsResult.Tables.Add(dtPoint51);

            // A new DataSet replaces whatever the caller passed, so the offset rows always come
            // from this JSON alone.
            dsoffset = new DataSet();
            DataTable dtOffset = new DataTable("offsetlib");
            dtOffset.Columns.Add("codeno", typeof(string));
            dtOffset.Columns.Add("period", typeof(int));
            dtOffset.Columns.Add("tran_desc", typeof(string));
            dtOffset.Columns.Add("liab_ldg_id", typeof(int));
            dtOffset.Columns.Add("trans_typ", typeof(int));
            dtOffset.Columns.Add("tx_pmt_type", typeof(string));
            // Every amount column is decimal; each row fills only the group that matches its
            // tx_pmt_type and leaves the rest null.
            string[] decimalColumns = new string[] { "igst_tx", "igst_intr", "igst_fee", "cgst_tx", "cgst_intr", "cgst_fee", "sgst_tx", "sgst_intr", "sgst_fee", "cess_tx", "cess_intr", "cess_fee", "ipd", "cpd", "spd", "cspd", "i_intrpd", "c_intrpd", "s_intrpd", "cs_intrpd", "i_lfeepd", "c_lfeepd", "s_lfeepd", "cs_lfeepd", "i_pdi", "i_pdc", "i_pds", "i_pdcs", "c_pdi", "c_pdc", "c_pds", "c_pdcs", "s_pdi", "s_pdc", "s_pds", "s_pdcs", "cs_pdi", "cs_pdc", "cs_pds", "cs_pdcs" };
            foreach (string colName in decimalColumns)
                dtOffset.Columns.Add(colName, typeof(decimal));

            // obj3bget is used here without a null test; the only caller calls this method when it
            // is not null.
            if (obj3bget.tx_pmt != null)
            {
                if (obj3bget.tx_pmt.tx_py != null)
                {
                    for (int k = 0; k < obj3bget.tx_pmt.tx_py.Count; k++)
                    {
                        var txPy = obj3bget.tx_pmt.tx_py[k];
                        DataRow offRow = dtOffset.NewRow();
                        offRow["codeno"] = codeno;
                        offRow["period"] = period;
                        offRow["tran_desc"] = txPy.tran_desc;
                        offRow["liab_ldg_id"] = txPy.liab_ldg_id;
                        offRow["trans_typ"] = txPy.trans_typ;
                        offRow["tx_pmt_type"] = "tx_py";
                        // A missing tax head writes 0 for its tax, interest and fee.
                        offRow["igst_tx"] = txPy.igst == null ? 0d : txPy.igst.tx;
                        offRow["igst_intr"] = txPy.igst == null ? 0d : txPy.igst.intr;
                        offRow["igst_fee"] = txPy.igst == null ? 0d : txPy.igst.fee;
                        offRow["cgst_tx"] = txPy.cgst == null ? 0d : txPy.cgst.tx;
                        offRow["cgst_intr"] = txPy.cgst == null ? 0d : txPy.cgst.intr;
                        offRow["cgst_fee"] = txPy.cgst == null ? 0d : txPy.cgst.fee;
                        offRow["sgst_tx"] = txPy.sgst == null ? 0d : txPy.sgst.tx;
                        offRow["sgst_intr"] = txPy.sgst == null ? 0d : txPy.sgst.intr;
                        offRow["sgst_fee"] = txPy.sgst == null ? 0d : txPy.sgst.fee;
                        offRow["cess_tx"] = txPy.cess == null ? 0d : txPy.cess.tx;
                        offRow["cess_intr"] = txPy.cess == null ? 0d : txPy.cess.intr;
                        offRow["cess_fee"] = txPy.cess == null ? 0d : txPy.cess.fee;
                        dtOffset.Rows.Add(offRow);
                    }
                }
                if (obj3bget.tx_pmt.pdcash != null)
                {
                    for (int k = 0; k < obj3bget.tx_pmt.pdcash.Count; k++)
                    {
                        var cash = obj3bget.tx_pmt.pdcash[k];
                        DataRow offRow = dtOffset.NewRow();
                        offRow["codeno"] = codeno;
                        offRow["period"] = period;
                        offRow["liab_ldg_id"] = cash.liab_ldg_id;
                        offRow["trans_typ"] = cash.trans_typ;
                        offRow["tx_pmt_type"] = "pd_cash";
                        offRow["ipd"] = cash.ipd;
                        offRow["cpd"] = cash.cpd;
                        offRow["spd"] = cash.spd;
                        offRow["cspd"] = cash.cspd;
                        offRow["i_intrpd"] = cash.i_intrpd;
                        offRow["c_intrpd"] = cash.c_intrpd;
                        offRow["s_intrpd"] = cash.s_intrpd;
                        offRow["cs_intrpd"] = cash.cs_intrpd;
                        offRow["i_lfeepd"] = cash.i_lfeepd;
                        offRow["c_lfeepd"] = cash.c_lfeepd;
                        offRow["s_lfeepd"] = cash.s_lfeepd;
                        offRow["cs_lfeepd"] = cash.cs_lfeepd;
                        dtOffset.Rows.Add(offRow);
                    }
                }
                // pditc is a single object, so at most one pd_itc row is added.
                if (obj3bget.tx_pmt.pditc != null)
                {
                    var itc = obj3bget.tx_pmt.pditc;
                    DataRow offRow = dtOffset.NewRow();
                    offRow["codeno"] = codeno;
                    offRow["period"] = period;
                    offRow["liab_ldg_id"] = itc.liab_ldg_id;
                    offRow["trans_typ"] = itc.trans_typ;
                    offRow["tx_pmt_type"] = "pd_itc";
                    offRow["i_pdi"] = itc.i_pdi;
                    offRow["i_pdc"] = itc.i_pdc;
                    offRow["i_pds"] = itc.i_pds;
                    offRow["i_pdcs"] = itc.i_pdcs;
                    offRow["c_pdi"] = itc.c_pdi;
                    offRow["c_pdc"] = itc.c_pdc;
                    offRow["c_pds"] = itc.c_pds;
                    offRow["c_pdcs"] = itc.c_pdcs;
                    offRow["s_pdi"] = itc.s_pdi;
                    offRow["s_pdc"] = itc.s_pdc;
                    offRow["s_pds"] = itc.s_pds;
                    offRow["s_pdcs"] = itc.s_pdcs;
                    offRow["cs_pdi"] = itc.cs_pdi;
                    offRow["cs_pdc"] = itc.cs_pdc;
                    offRow["cs_pds"] = itc.cs_pds;
                    offRow["cs_pdcs"] = itc.cs_pdcs;
                    dtOffset.Rows.Add(offRow);
                }
            }
            dsoffset.Tables.Add(dtOffset);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return dsResult;
    }

    /// <summary>
    /// Deletes the stored 3B rows for the period and bulk-inserts the new ones inside one
    /// transaction scope, so the delete only sticks when the inserts also succeed.
    /// </summary>
    private void DeleteInsertBulkData(DataSet convtedXlDs, int finYear, int period, string codeno, DataSet offsetlib)
    {
        try
        {
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "delete_Gstr3B_GETdata_g1" } };
            // ReadCommitted with the maximum timeout lets large bulk copies run without the scope
            // expiring; connections opened inside the scope enlist in it by default.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = System.Transactions.IsolationLevel.ReadCommitted, Timeout = TransactionManager.MaximumTimeout }))
            {
                cfa.ExecNonQry_Comm("usp_gst_Gstr_3B_cmprG1", DB.ID, finYear, paramsAdd);
                BulkInsert(finYear, convtedXlDs, offsetlib);
                // Reached only when both steps succeed; leaving the using block without it rolls
                // the whole scope back.
                scope.Complete();
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Finds the state name for a code in the state list; an unknown code returns an empty string,
    /// and when several rows match the last one wins.
    /// </summary>
    private string GetSatateNameByStateCode(string statecd, DataTable statetbl)
    {
        string stateName = string.Empty;
        // Code 97 is looked up as 99 in the state list.
        string stateCode = statecd == "97" ? "99" : statecd;
        foreach (DataRow row in statetbl.Rows)
        {
            if (stateCode.Trim() == row["StateCodeNum"].ToString().Trim())
                stateName = row["StateName"].ToString();
        }
        return stateName;
    }

    /// <summary>
    /// Writes each converted table and the offset table to their destination tables, one
    /// SqlBulkCopy per table.
    /// </summary>
    private void BulkInsert(int finYear, DataSet convtedDs, DataSet offsetlib)
    {
        try
        {
            string conStr = new Function().GetDatabaseString(DB.ID, finYear);
            foreach (DataTable dt in convtedDs.Tables)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conStr))
                {
                    string[] sourceCols = null;
                    string[] destCols = null;
                    // All five point tables go to the same destination; the column list says which
                    // columns each table contributes, and tables with other names are skipped.
                    if (dt.TableName == "point_3_1")
                        sourceCols = new string[] { "codeno", "period", "mst_id", "id", "tot_txval", "igst", "cgst", "sgst", "cess" };
                    else if (dt.TableName == "point_3_2")
                    {
                        sourceCols = new string[] { "codeno", "period", "mst_id", "id", "statecode", "tot_txval", "igst" };
                        destCols = new string[] { "codeno", "period", "mst_id", "id", "pos", "tot_txval", "igst" };
                    }
                    else if (dt.TableName == "point_4" || dt.TableName == "point_5_1")
                        sourceCols = new string[] { "codeno", "period", "mst_id", "id", "igst", "cgst", "sgst", "cess" };
                    else if (dt.TableName == "point_5")
                        sourceCols = new string[] { "codeno", "period", "mst_id", "id", "inter_s_sup", "intra_s_sup" };

                    if (sourceCols != null)
                    {
                        for (int k = 0; k < sourceCols.Length; k++)
                            bulkCopy.ColumnMappings.Add(sourceCols[k], destCols == null ? sourceCols[k] : destCols[k]);
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_GSTR_3BGET";
                        // Timeout in seconds for each bulk write.
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                }
            }
            foreach (DataTable dt in offsetlib.Tables)
            {
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conStr))
                {
                    // An empty offset table is skipped; otherwise every column maps to the
                    // destination column of the same name.
                    if (dt.TableName == "offsetlib" && dt.Rows.Count > 0)
                    {
                        foreach (DataColumn col in dt.Columns)
                            bulkCopy.ColumnMappings.Add(col.ColumnName, col.ColumnName);
                        bulkCopy.DestinationTableName = "dbo.tbl_gst_3BOffset_Tx_Pmt";
                        bulkCopy.BulkCopyTimeout = 1000;
                        bulkCopy.WriteToServer(dt);
                        bulkCopy.Close();
                    }
                }
            }
        }
        catch (Exception)
        {
            errpoint = "Check BulkInsert :-";
            throw;
        }
    }

    /// <summary>
    /// Deletes the stored 3B rows for the period read from qtrperiod, the same key
    /// Create3bTableByGetApiJson uses for quarterly filers.
    /// </summary>
    private void DeleteBulkData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            codeno = Session["GstCodeNo"].ToString();
            period = Convert.ToInt32(nvc["qtrperiod"]);
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "delete_Gstr3B_GETdata_g1" } };
            cfa.ExecNonQry_Comm("usp_gst_Gstr_3B_cmprG1", DB.ID, finYear, paramsAdd);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Runs the procedure step that copies the fetched rows into the main 3B tables; errors go back
    /// to Create3bTableByGetApiJson, which answers failed.
    /// </summary>
    public void SaveAllGetApiToSW(int finYear, string codeno, int period)
    {
        try
        {
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "save_allgetapidata" } };
            cfa.ExecNonQry_Comm("usp_gst_Gstr_3B", DB.ID, finYear, paramsAdd);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Returns 1 or 0 to tell whether the period is filed quarterly; up to 2019 the procedure's
    /// first column decides, from 2020 the quarter options in the same row do.
    /// </summary>
    public void CheckQtrlyStatus()
    {
        string strJson = string.Empty;
        int qtrlyStatus = 0;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            codeno = Session["GstCodeNo"].ToString();
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "action", "chk_qtrlystatus" } };
            DataSet ds = cfa.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, paramsAdd);
            qtrlyStatus = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            // Example: finYear 2021, period 8, Qtr2Opt "Q" gives 0 then 1; finYear 2020, period 2
            // gives 1 only when Qtr4Opt is "Q"; finYear 2020, period 8 keeps the first column's
            // value because no rule below matches.
            if (finYear >= 2020)
            {
                DataRow row = ds.Tables[0].Rows[0];
                if (finYear > 2020)
                    qtrlyStatus = 0;
                if (finYear == 2020 && period >= 1 && period <= 3)
                {
                    qtrlyStatus = 0;
                    if (row["Qtr4Opt"].ToString() == "Q")
                        qtrlyStatus = 1;
                }
                if (finYear > 2020 && period >= 4 && period <= 6 && row["Qtr1Opt"].ToString() == "Q")
                    qtrlyStatus = 1;
                if (finYear > 2020 && period >= 7 && period <= 9 && row["Qtr2Opt"].ToString() == "Q")
                    qtrlyStatus = 1;
                if (finYear > 2020 && period >= 10 && period <= 12 && row["Qtr3Opt"].ToString() == "Q")
                    qtrlyStatus = 1;
                if (finYear > 2020 && period >= 1 && period <= 3 && row["Qtr4Opt"].ToString() == "Q")
                    qtrlyStatus = 1;
            }
            strJson = "{\"status\":\"success\", \"data\":" + qtrlyStatus + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Imports an uploaded spreadsheet of summary rows through ClsServCommon and sends back its
    /// result text.
    /// </summary>
    public void HsnSummryExcelImport()
    {
        string strJson = string.Empty;
        int finYear = 0;
        int period = 0;
        string supply_type = string.Empty;
        string codeno = string.Empty;
        ClsServCommon oclssc = new ClsServCommon();
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = Convert.ToInt32(nvc["period"]);
            supply_type = nvc["supply_type"];
            codeno = Session["GstCodeNo"].ToString();
            strJson = oclssc.HsnSummryExcelImport(finYear, period, codeno, supply_type, Request);
        }
        catch (Exception ex)
        {
            // On failure the message and stack trace go to err.txt in this page's folder and the
            // client receives an empty body.
            File.WriteAllText(Server.MapPath("err.txt"), ex.Message.ToString() + Environment.NewLine + ex.StackTrace.ToString());
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Copies an Excel template, fills it with the summary rows, saves it as Excel 97 and keeps the
    /// bytes in Session for DownloadHsnSummExcelFile.
    /// </summary>
    public void ExcelExport_HsnSummaryData(string action)
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string period = string.Empty;
        string codeno = string.Empty;
        string supplyType = string.Empty;
        string loadOrg = string.Empty;
        string uplaodstatus = string.Empty;
        string formatName = string.Empty;
        string formatPath = string.Empty;
        string fileName = string.Empty;
        string filePath = string.Empty;
        DataTable dtExport = new DataTable();
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = nvc["period"];
            supplyType = nvc["supply_type"];
            loadOrg = nvc["loadOrg"];
            uplaodstatus = nvc["uploadstatus"];
            codeno = Session["GstCodeNo"].ToString();
            if (action == "")
                action = "get_HsnWisSmry_mst_data";
            ds = GetHsnWisSmry_Data_Ex(finYear, period, codeno, supplyType, loadOrg, uplaodstatus, action);
            // Both an empty result and a table without rows answer failed with "No data found.".
            if (ds.Tables.Count <= 0)
                throw new Exception("No data found.");
            if (ds.Tables[0].Rows.Count <= 0)
                throw new Exception("No data found.");
            if (!Directory.Exists(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles"));
            formatName = "hsn_summary_sheet.xls";
            // Years after 2020 use the rate template, except finYear 2021 with period 4. Example:
            // 2021 and period 5 gives hsn_summary_sheet_rate.xls; 2020 and any period gives
            // hsn_summary_sheet.xls.
            if (finYear > 2020)
            {
                if (finYear == 2021 && Convert.ToInt32(period) == 4)
                    formatName = "hsn_summary_sheet.xls";
                else
                    formatName = "hsn_summary_sheet_rate.xls";
            }
            formatPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + formatName);
            fileName = "HsnSummary_" + codeno + "_" + period + ".xls";
            filePath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles/" + fileName);
            // The read-only flag is cleared first so the delete of an older export does not fail.
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
            File.Copy(formatPath, filePath, true);
            dtExport = MakeOrgHsnSummTblAsImportExcl(ds.Tables[0]);
            ExcelLib excelLib = new ExcelLib();
            // Fills sheet hsn starting at row 4, column 0, below the template's own headings.
            excelLib.FillTableInExcel(filePath, dtExport, "hsn", 4, 0);
            IWorkbook book = NativeExcel.Factory.OpenWorkbook(filePath);
            // Reopening and saving again writes the file in Excel 97 format regardless of how
            // FillTableInExcel left it.
            book.SaveAs(filePath, XlFileFormat.xlExcel97);
            byte[] fileBytes = File.ReadAllBytes(filePath);
            Session["hsnsummExlfile"] = fileBytes;
            strJson = "{\"status\":\"success\",\"data\":\"" + fileName + "\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Reshapes the summary table into the column order of the import sheet: a unit column of
    /// value-key text goes in at position 3 and internal columns are removed.
    /// </summary>
    private DataTable MakeOrgHsnSummTblAsImportExcl(DataTable dtorghsnsumm)
    {
        try
        {
            DataSet dsUnits = new DataSet();
            // units.json is read as a DataSet whose first table pairs each unit value with a key.
            StreamReader reader = new StreamReader(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                string unitsJson = reader.ReadToEnd();
                dsUnits = JsonConvert.DeserializeObject<DataSet>(unitsJson);
            }
            DataColumn dashedCol = dtorghsnsumm.Columns.Add("ItemUnit_Dashed", typeof(string));
            dashedCol.SetOrdinal(3);
            for (int k = 0; k < dtorghsnsumm.Rows.Count; k++)
            {
                // Example: a unit whose value is X and key is Y becomes "X-Y"; a unit not in the
                // list becomes an empty string.
                string dashedUqc = GetDashSepratedUqcByValue_G1(Convert.ToString(dtorghsnsumm.Rows[k]["ItemUnit"]), dsUnits);
                dtorghsnsumm.Rows[k]["ItemUnit_Dashed"] = dashedUqc;
            }
            // These four columns must exist in the table, or Remove throws and the export answers
            // failed.
            dtorghsnsumm.Columns.Remove("sno");
            dtorghsnsumm.Columns.Remove("ItemUnit");
            dtorghsnsumm.Columns.Remove("entry_status");
            dtorghsnsumm.Columns.Remove("upload_status");
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return dtorghsnsumm;
    }

    /// <summary>
    /// Builds a one-sheet workbook: client name in row 1, heading and period text in row 2, column
    /// headings in row 3, one row per summary line from row 4 and a totals row after the last line.
    /// </summary>
    private IWorkbook CreateHsnSummary_ExcelFile(DataSet ds, string period, string codeno, int finyr, string supply_type, string filternm)
    {
        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        if (book != null)
        {
            Coffice coffice = new Coffice();
            DataRow clientRow = coffice.GetClientDetailDro("Name", codeno, 0);
            string clientName = clientRow["Name"].ToString();
            // Supply type "in" is labelled inward; any other value is labelled outward.
            string heading = "Hsn-Wise Summary of " + (supply_type == "in" ? "Inward Supplies" : "Outward Supplies") + " for the Period ";
            // The period text is quoted and shows the month name with the year range, e.g. period
            // "13" shows All; filternm, when given, is appended after it.
            string periodText = "\"" + GetMonthNameByVal_G1(period) + ",  " + finyr + "-" + (finyr + 1) + "\"";
            periodText += string.IsNullOrEmpty(filternm) ? "" : filternm;
            book.Worksheets.Add();
            book.Worksheets[1].Cells["A1"].ColumnWidth = 10;
            book.Worksheets[1].Cells["B1"].ColumnWidth = 40;
            book.Worksheets[1].Cells["C1"].ColumnWidth = 20;
            book.Worksheets[1].Cells["D1"].ColumnWidth = 17;
            book.Worksheets[1].Cells["E1"].ColumnWidth = 20;
            book.Worksheets[1].Cells["F1"].ColumnWidth = 20;
            book.Worksheets[1].Cells["G1"].ColumnWidth = 18;
            book.Worksheets[1].Cells["H1"].ColumnWidth = 18;
            book.Worksheets[1].Cells["I1"].ColumnWidth = 18;
            book.Worksheets[1].Cells["J1"].ColumnWidth = 12;
            book.Worksheets[1].Name = "Hsn-Wise Summary";
            book.Worksheets[1].Cells.Font.Name = "Arial";
            book.Worksheets[1].Cells["A1"].Font.Size = 15;
            book.Worksheets[1].Cells["A1"].Value = clientName;
            book.Worksheets[1].Cells["A1"].Font.Bold = true;
            // Row 1 is merged across columns A to J so the client name spans the full width.
            book.Worksheets[1].Range[1, 1, 1, 10].Merge();
            book.Worksheets[1].Cells["A1"].Font.Color = Color.Black;
            book.Worksheets[1].Cells["A1"].Interior.Color = Color.LightGray;
            book.Worksheets[1].Cells["A1"].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[1].Cells.Font.Name = "Arial";
            book.Worksheets[1].Cells["A2"].Font.Size = 12;
            book.Worksheets[1].Cells["A2"].Value = heading;
            book.Worksheets[1].Cells["A2"].Font.Bold = true;
            book.Worksheets[1].Range[2, 1, 2, 5].Merge();
            book.Worksheets[1].Cells["A2"].Font.Color = Color.Black;
            book.Worksheets[1].Cells["A2"].Interior.Color = Color.LightYellow;
            book.Worksheets[1].Cells["A2"].HorizontalAlignment = XlHAlign.xlHAlignRight;
            book.Worksheets[1].Cells.Font.Name = "Arial";
            book.Worksheets[1].Cells["F2"].Font.Size = 12;
            book.Worksheets[1].Cells["F2"].Value = periodText;
            book.Worksheets[1].Cells["F2"].Font.Bold = true;
            book.Worksheets[1].Range[2, 6, 2, 10].Merge();
            book.Worksheets[1].Cells["F2"].Font.Color = Color.Red;
            book.Worksheets[1].Cells["F2"].Interior.Color = Color.LightYellow;
            book.Worksheets[1].Cells["F2"].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            MakeExcelHeadingColumn("HSN", "A3", ref book);
            MakeExcelHeadingColumn("Description", "B3", ref book);
            MakeExcelHeadingColumn("UQC", "C3", ref book);
            MakeExcelHeadingColumn("Quantity", "D3", ref book);
            MakeExcelHeadingColumn("Total Value", "E3", ref book);
            MakeExcelHeadingColumn("Taxable Value", "F3", ref book);
            MakeExcelHeadingColumn("IGST", "G3", ref book);
            MakeExcelHeadingColumn("CGST", "H3", ref book);
            MakeExcelHeadingColumn("SGST", "I3", ref book);
            MakeExcelHeadingColumn("Cess", "J3", ref book);
            DataSet dsUnits = new DataSet();
            StreamReader reader = new StreamReader(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/units.json"));
            if (reader != null)
            {
                string unitsJson = reader.ReadToEnd();
                dsUnits = JsonConvert.DeserializeObject<DataSet>(unitsJson);
            }
            decimal totQty = 0;
            decimal totVal = 0;
            decimal totTxval = 0;
            decimal totIgst = 0;
            decimal totCgst = 0;
            decimal totSgst = 0;
            decimal totCess = 0;
            // Data starts at row 4; with three rows they occupy rows 4 to 6 and the totals go to
            // row 7.
            int rowNo = 4;
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Values that cannot be converted, such as nulls, count as 0 both in the cell and
                // in the totals.
                decimal qty = ConDecimalVal(dr["qty"]);
                decimal val = ConDecimalVal(dr["val"]);
                decimal txval = ConDecimalVal(dr["txval"]);
                decimal igst = ConDecimalVal(dr["iamt"]);
                decimal cgst = ConDecimalVal(dr["camt"]);
                decimal sgst = ConDecimalVal(dr["samt"]);
                decimal cess = ConDecimalVal(dr["CessAmt"]);
                totQty += qty;
                totVal += val;
                totTxval += txval;
                totIgst += igst;
                totCgst += cgst;
                totSgst += sgst;
                totCess += cess;
                // The unit column shows the key matching the stored unit value, or blank when the
                // value is not in units.json.
                string uqc = GetSummUqcByValue_G1(Convert.ToString(dr["ItemUnit"]), dsUnits);
                InsExlColVal(Convert.ToString(dr["hsn_sc"]), "A" + rowNo, "", false, ref book);
                InsExlColVal(Convert.ToString(dr["desc"]), "B" + rowNo, "", false, ref book);
                InsExlColVal(uqc, "C" + rowNo, "", false, ref book);
                InsExlColVal(qty, "D" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(val, "E" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(txval, "F" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(igst, "G" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(cgst, "H" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(sgst, "I" + rowNo, "#,##0.00", false, ref book);
                InsExlColVal(cess, "J" + rowNo, "#,##0.00", false, ref book);
                rowNo++;
            }
            string[] totalCells = new string[] { "A" + rowNo, "B" + rowNo, "C" + rowNo };
            // Writes Total and merges columns A to C of the totals row.
            MakeExcelTotalColumn("Total", totalCells, rowNo, ref book);
            InsInExcelTotalColumn(totQty, "D" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totVal, "E" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totTxval, "F" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totIgst, "G" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totCgst, "H" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totSgst, "I" + rowNo, "#,##0.00", ref book);
            InsInExcelTotalColumn(totCess, "J" + rowNo, "#,##0.00", ref book);
        }
        return book;
    }

    /// <summary>
    /// Writes a heading in one cell with bold white text on a green fill and a full border.
    /// </summary>
    private void MakeExcelHeadingColumn(string colnm, string celnm, ref IWorkbook book)
    {
        try
        {
            book.Worksheets[1].Cells[celnm].Value = colnm;
            book.Worksheets[1].Cells[celnm].Font.Bold = true;
            book.Worksheets[1].Cells[celnm].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Font.Color = Color.White;
            book.Worksheets[1].Cells[celnm].Interior.Color = Color.MediumSeaGreen;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Writes the label into the first cell, borders every given cell and merges the row from
    /// column 1 to the number of cells given, e.g. three cells merge A to C.
    /// </summary>
    private void MakeExcelTotalColumn(string colnm, string[] celnms, int rowno, ref IWorkbook book)
    {
        try
        {
            book.Worksheets[1].Cells[celnms[0]].Value = colnm;
            book.Worksheets[1].Cells[celnms[0]].Font.Bold = true;
            book.Worksheets[1].Cells[celnms[0]].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            foreach (string celnm in celnms)
            {
                book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
            }
            book.Worksheets[1].Range[rowno, 1, rowno, celnms.Length].Merge();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Writes a bold, bordered total with the given number format.
    /// </summary>
    private void InsInExcelTotalColumn(decimal colval, string celnm, string nofrmt, ref IWorkbook book)
    {
        try
        {
            book.Worksheets[1].Cells[celnm].Value = colval;
            book.Worksheets[1].Cells[celnm].Font.Bold = true;
            if (!string.IsNullOrEmpty(nofrmt))
                book.Worksheets[1].Cells[celnm].NumberFormat = nofrmt;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
            book.Worksheets[1].Cells[celnm].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Writes text into a cell and sets its boldness; no number format is applied to text.
    /// </summary>
    private void InsExlColVal(string val, string celnm, string nofrmt, bool isbold, ref IWorkbook book)
    {
        try
        {
            book.Worksheets[1].Cells[celnm].Value = val;
            book.Worksheets[1].Cells[celnm].Font.Bold = isbold;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Writes a number and applies the format only when one is given.
    /// </summary>
    private void InsExlColVal(decimal val, string celnm, string nofrmt, bool isbold, ref IWorkbook book)
    {
        try
        {
            book.Worksheets[1].Cells[celnm].Value = val;
            if (!string.IsNullOrEmpty(nofrmt))
                book.Worksheets[1].Cells[celnm].NumberFormat = nofrmt;
            book.Worksheets[1].Cells[celnm].Font.Bold = isbold;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Converts to decimal and returns 0 for anything that fails, e.g. DBNull or text such as
    /// "abc".
    /// </summary>
    private decimal ConDecimalVal(object val)
    {
        decimal result = 0;
        try
        {
            result = Convert.ToDecimal(val);
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// Maps 1 to 12 to month names and any other number to "All"; non-numeric text throws.
    /// </summary>
    private string GetMonthNameByVal_G1(string mnthval)
    {
        int month = Convert.ToInt32(mnthval);
        string monthName = "";
        if (month == 1) monthName = "January";
        else if (month == 2) monthName = "February";
        else if (month == 3) monthName = "March";
        else if (month == 4) monthName = "April";
        else if (month == 5) monthName = "May";
        else if (month == 6) monthName = "June";
        else if (month == 7) monthName = "July";
        else if (month == 8) monthName = "August";
        else if (month == 9) monthName = "September";
        else if (month == 10) monthName = "October";
        else if (month == 11) monthName = "November";
        else if (month == 12) monthName = "December";
        else monthName = "All";
        return monthName;
    }

    /// <summary>
    /// Returns the key of the first unit whose value equals val, or an empty string when none
    /// matches.
    /// </summary>
    private string GetSummUqcByValue_G1(string val, DataSet ds)
    {
        string uqc = "";
        try
        {
            DataView dv = ds.Tables[0].DefaultView;
            // isnull turns a missing value into '' so that rows with no value match an empty val.
            dv.RowFilter = "isnull(value,'')='" + val + "'";
            DataTable dt = dv.ToTable();
            if (dt.Rows.Count > 0)
                uqc = Convert.ToString(dt.Rows[0]["key"]);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return uqc;
    }

    /// <summary>
    /// Same lookup as GetSummUqcByValue_G1 but returns value and key joined by a dash, and returns
    /// an empty string instead of throwing on any error.
    /// </summary>
    private string GetDashSepratedUqcByValue_G1(string val, DataSet ds)
    {
        string uqc = "";
        try
        {
            DataView dv = ds.Tables[0].DefaultView;
            dv.RowFilter = "isnull(value,'')='" + val + "'";
            DataTable dt = dv.ToTable();
            if (dt.Rows.Count > 0)
                uqc = Convert.ToString(dt.Rows[0]["value"]) + "-" + Convert.ToString(dt.Rows[0]["key"]);
        }
        catch (Exception)
        {
        }
        return uqc;
    }

    /// <summary>
    /// Streams the workbook stored by ExcelExport_HsnSummaryData as a download under the name the
    /// client supplies.
    /// </summary>
    private void DownloadHsnSummExcelFile()
    {
        string fileName = nvc["filenm"];
        byte[] fileBytes = (byte[])Session["hsnsummExlfile"];
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
        // Flushing before the body sends the headers first, so the download name and content type
        // reach the browser.
        Response.Flush();
        Response.BinaryWrite(fileBytes);
        Response.End();
    }

    /// <summary>
    /// Returns, as base64 text, the bytes stored under the session key the client names, such as
    /// invoicetemplate, cdntemplate or AdvRecvtemplate.
    /// </summary>
    private void DownloadTempleteFile()
    {
        string fileName = nvc["filenm"];
        string sessionName = nvc["seessionnm"];
        byte[] fileBytes = (byte[])Session[sessionName];
        string base64 = Convert.ToBase64String(fileBytes);
        Response.Clear();
        Response.Write(base64);
        Response.End();
    }

    /// <summary>
    /// Returns the text of a per-session RTF format file chosen by printFlag; a missing file gives
    /// an empty response.
    /// </summary>
    private void PrintDownloadTempleteFile()
    {
        string utilInstal = "1";
        if (nvc["UtilInstal"] != null)
            utilInstal = nvc["UtilInstal"].ToString();
        string printFlag = "INV";
        if (nvc["printFlag"] != null)
            printFlag = nvc["printFlag"].ToString();
        string formatName = "invoice.rtf";
        if (printFlag == "INV")
            formatName = "invoice.rtf";
        if (printFlag == "CDN")
            formatName = "CDN.rtf";
        if (printFlag == "ADR")
            formatName = "AdvRecv.rtf";
        // The session id is added to the file name, e.g. invoice.rtf becomes invoice_<session
        // id>.rtf, so each session reads its own file.
        formatName = formatName.Replace(".rtf", "_" + Session.SessionID + ".rtf");
        string formatPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + formatName);
        string rtfText = "";
        if (File.Exists(formatPath))
            rtfText = File.ReadAllText(formatPath);
        // UtilInstal "1" is the default; any other value also stores the text in Session before
        // writing the same text.
        if (utilInstal == "1")
        {
            Response.Clear();
            Response.Write(rtfText);
            Response.End();
            return;
        }
        Session["sFilename"] = "clt.rtf";
        Session["sRtfVal"] = rtfText;
        Response.Clear();
        Response.Write(rtfText);
        Response.End();
    }

    /// <summary>
    /// Returns one file from the client's print folder as base64, usually a cancelled-invoice PDF
    /// named by PrintInvoiceCancledBillTemplate.
    /// </summary>
    private void PrintDownloadCancelInvoice()
    {
        string utilInstal = "1";
        if (nvc["UtilInstal"] != null)
            utilInstal = nvc["UtilInstal"].ToString();
        string filePath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR());
        string fileName = "";
        if (nvc["filenm"] != null)
            fileName = nvc["filenm"].ToString();
        string folderPath = filePath;
        filePath = Path.Combine(folderPath, fileName);
        byte[] fileBytes = null;
        // The file is only read when the name stays inside the client's folder; otherwise
        // fileBytes stays null and Convert.ToBase64String throws on it.
        if (IsInsideFolder(folderPath, filePath) && File.Exists(filePath))
            fileBytes = File.ReadAllBytes(filePath);
        if (utilInstal == "1")
        {
            Response.Clear();
            Response.Write(Convert.ToBase64String(fileBytes));
            Response.End();
            return;
        }
        Session["sRtfVal"] = fileBytes;
        Response.Clear();
        Response.Write(Convert.ToBase64String(fileBytes));
        Response.End();
    }

    /// <summary>
    /// Unpacks Bill.zip from the client's folder into Signedinvoicne and sends the result as
    /// clt.pdf when it holds exactly one file.
    /// </summary>
    private void DownloadTempleteFilePDF()
    {
        string zipPath = Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/Bill.zip");
        string extractPath = Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/Signedinvoicne");
        if (!Directory.Exists(extractPath))
            Directory.CreateDirectory(extractPath);
        ZipUnzipFileFolder.UnZipFileFolder unzip = new ZipUnzipFileFolder.UnZipFileFolder();
        unzip.UnZip(zipPath, extractPath);
        string signedPath = Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/Signedinvoicne");
        string fileName = "clt.pdf";
        string[] files = Directory.GetFiles(signedPath);
        byte[] fileBytes;
        // With zero or several files the client gets an E01 message with the server folder path
        // instead of a PDF.
        if (files.Length == 1)
        {
            signedPath = files[0];
            fileBytes = File.ReadAllBytes(signedPath);
            Response.Clear();
            Response.ContentType = "Application/pdf";
            Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
            Response.Flush();
            Response.BinaryWrite(fileBytes);
            Response.End();
            return;
        }
        signedPath = Server.MapPath("~/BrineVik/Format/brinevik_" + System.Web.HttpContext.Current.Session["GstCodeNo"].ToString() + "_" + get_REMOTE_ADDR() + "/Signedinvoicne");
        string message = "E01 File has been created at path " + signedPath + "  ";
        Response.Flush();
        Response.Write(message);
        Response.End();
    }

    /// <summary>
    /// Returns the summary rows for the chosen months, date range or state and caches the DataSet
    /// in Session for ExclExpHsn_InvSolu.
    /// </summary>
    public void GetHsnData_InvSoluRpt()
    {
        string strJson = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        string supplyType = string.Empty;
        string loadOrg = string.Empty;
        string periods = string.Empty;
        string mflag = string.Empty;
        string dateFrom = string.Empty;
        string dateTo = string.Empty;
        string sort1 = string.Empty;
        string periodId = string.Empty;
        string stateCode = string.Empty;
        string stateRate = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            supplyType = nvc["supply_type"];
            loadOrg = nvc["loadOrg"];
            codeno = Session["GstCodeNo"].ToString();
            mflag = nvc["mflag"];
            dateFrom = nvc["datefrom"];
            dateTo = nvc["dateto"];
            sort1 = nvc["sort1"];
            periodId = nvc["periodid"];
            stateCode = nvc["statecode"];
            stateRate = nvc["staterate"];
            // mflag 3 with a real period id uses that month; otherwise the whole year is sent,
            // nine months for 2017 and twelve for later years.
            if (mflag == "3" && periodId != "-1")
                periods = periodId;
            else if (finYear == 2017)
                periods = "07,08,09,10,11,12,01,02,03";
            else
                periods = "04,05,06,07,08,09,10,11,12,01,02,03";
            // For a date range both dates are rewritten as yyyy-MM-dd; unparseable dates throw and
            // the request answers failed.
            if (mflag == "2" && !string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                dateFrom = Convert.ToDateTime(dateFrom).ToString("yyyy-MM-dd");
                dateTo = Convert.ToDateTime(dateTo).ToString("yyyy-MM-dd");
            }
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", periods }, { "codeno", codeno }, { "supply_type", supplyType }, { "loadorignal", loadOrg }, { "mflag", mflag }, { "datefrom", dateFrom }, { "dateto", dateTo }, { "sort1", sort1 }, { "statecode", stateCode }, { "staterate", stateRate }, { "action", "getHsndata_mst_invsolurpt" } };
            ds = cfa.FillDataset_Comm("usp_gst_HsnWisSmry", DB.ID, finYear, paramsAdd);
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "HsnWisSmry";
                // The cached DataSet is what the Excel export filters, so this call has to come
                // first in the same session.
                Session["hsntbl_invsolu"] = ds;
            }
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            strJson = JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.None, jsonsetting);
            strJson = "{\"status\":\"success\",\"data\":" + strJson + "}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Exports the selected rows of the cached summary as an Excel 97 workbook and returns it as
    /// base64 text; there is no try block, so errors raise out of the page.
    /// </summary>
    public void ExclExpHsn_InvSolu()
    {
        DataSet ds = new DataSet();
        int finYear = 0;
        string codeno = string.Empty;
        string supplyType = string.Empty;
        string period = string.Empty;
        string mflag = string.Empty;
        string dateFrom = string.Empty;
        string dateTo = string.Empty;
        string periodId = string.Empty;
        string stateCode = string.Empty;
        string stateName = string.Empty;
        string selSno = string.Empty;
        string filterName = string.Empty;
        finYear = Convert.ToInt32(nvc["finyear"]);
        supplyType = nvc["supply_type"];
        codeno = Session["GstCodeNo"].ToString();
        mflag = nvc["mflag"];
        dateFrom = nvc["datefrom"];
        dateTo = nvc["dateto"];
        periodId = nvc["periodid"];
        stateCode = nvc["statecode"];
        selSno = nvc["selsno"];
        // Without a preceding GetHsnData_InvSoluRpt call the session is empty and the export stops
        // with "No data found.".
        ds = Session["hsntbl_invsolu"] != null ? (DataSet)Session["hsntbl_invsolu"] : new DataSet();
        if (ds.Tables.Count <= 0)
            throw new Exception("No data found.");
        if (ds.Tables[0].Rows.Count <= 0)
            throw new Exception("No data found.");
        DataView dv = ds.Tables[0].DefaultView;
        // selsno is a comma list of sno values, e.g. "3,7" keeps the rows with sno 3 and 7; an
        // empty list makes the filter invalid and throws.
        dv.RowFilter = "sno in(" + selSno + ")";
        DataTable dtSelected = dv.ToTable();
        ds = new DataSet();
        ds.Tables.Add(dtSelected);
        if (ds.Tables.Count <= 0)
            throw new Exception("No data found.");
        if (ds.Tables[0].Rows.Count <= 0)
            throw new Exception("No data found.");
        // Any selection other than a single month uses period "13", which the workbook heading
        // turns into All.
        if (mflag == "3" && periodId != "-1")
            period = periodId;
        else
            period = "13";
        // The date range or state name is appended to the heading so the sheet shows what was
        // filtered.
        if (mflag == "2" && !string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            filterName = "  (" + dateFrom + " To " + dateTo + ").";
        if (mflag == "4" && !string.IsNullOrEmpty(stateCode))
        {
            stateName = new ClsXLimport().getgststatenamebycode(stateCode, finYear.ToString());
            filterName = "  (" + stateName + ").";
        }
        IWorkbook book = CreateHsnSummary_ExcelFile(ds, period, codeno, finYear, supplyType, filterName);
        Stream excelStream = new MemoryStream();
        book.SaveAs(excelStream, XlFileFormat.xlExcel97);
        byte[] fileBytes = new byte[excelStream.Length];
        excelStream.Position = 0;
        excelStream.Read(fileBytes, 0, (int)excelStream.Length);
        excelStream.Close();
        // The same bytes are returned as base64 and kept in Session under ExcelExcel.
        string base64 = Convert.ToBase64String(fileBytes);
        Session["sFilename"] = "clt.xls";
        Session["sXLVal"] = "ExcelReport";
        Session["ExcelExcel"] = fileBytes;
        Response.Clear();
        Response.Write(base64);
        Response.End();
    }

    /// <summary>
    /// Sends the listed sno values with the new upload status to the procedure's unmark action.
    /// </summary>
    public void UnmarkHsnSumData()
    {
        string strJson = string.Empty;
        int finYear = 0;
        string period = string.Empty;
        string codeno = string.Empty;
        string supply_type = string.Empty;
        string snoIds = string.Empty;
        string uploadStatus = string.Empty;
        try
        {
            finYear = Convert.ToInt32(nvc["finyear"]);
            period = nvc["period"];
            supply_type = nvc["supply_type"];
            codeno = Session["GstCodeNo"].ToString();
            snoIds = nvc["snoids"];
            uploadStatus = nvc["upldsts"];
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "period", period }, { "codeno", codeno }, { "supply_type", supply_type }, { "charsno", snoIds }, { "upload_status", uploadStatus }, { "action", "unmark_hsndata" } };
            cfa.ExecNonQry_Comm("usp_gst_HsnWisSmry", DB.ID, finYear, paramsAdd);
            strJson = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Builds the negative-summary workbook for the period, stores its bytes in Session under a key
    /// with the client code and returns that key with a file name.
    /// </summary>
    public void ExcelPrintRemaningHSN()
    {
        string strJson = string.Empty;
        try
        {
            int finYear = Convert.ToInt32(nvc["finyear"]);
            string period = nvc["period"];
            string supplyType = nvc["supply_type"];
            string codeno = Session["GstCodeNo"].ToString();
            DataSet ds = ExcelPrintRemaningHSN(finYear, period, supplyType, codeno);
            // Both an empty result and a detail table without rows answer failed with "No data
            // found.".
            if (ds.Tables.Count <= 0)
                throw new Exception("No data found.");
            if (ds.Tables[0].Rows.Count <= 0)
                throw new Exception("No data found.");
            IWorkbook book = CreateExcelRemaningHSN(ds, codeno, finYear, period, supplyType);
            Stream excelStream = new MemoryStream();
            book.SaveAs(excelStream, XlFileFormat.xlExcel97);
            byte[] fileBytes = new byte[excelStream.Length];
            excelStream.Position = 0;
            excelStream.Read(fileBytes, 0, (int)excelStream.Length);
            excelStream.Close();
            string fileName = "HsnSummary(Negative HSN)_" + codeno + ".xls";
            string sessionName = "HsnSummary_" + codeno;
            Session[sessionName] = fileBytes;
            strJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + fileName + "\",\"seessionnm\":\"" + sessionName + "\"}}";
        }
        catch (Exception ex)
        {
            strJson = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        writeToEnd(strJson);
    }

    /// <summary>
    /// Runs get_remaning_cdn_hsn with isPrintAllDetails 1 and expects detail rows in table 0 and
    /// totals in table 1.
    /// </summary>
    private DataSet ExcelPrintRemaningHSN(int finYear, string period, string supplytype, string codeno)
    {
        try
        {
            cfa = new ClsComnFunAll();
            object[,] paramsAdd = new object[,] { { "codeno", codeno }, { "period", period }, { "supply_type", supplytype }, { "isPrintAllDetails", 1 }, { "action", "get_remaning_cdn_hsn" } };
            DataSet ds = cfa.FillDataset_Comm("usp_gst_HsnWisSmry", DB.ID, finYear, paramsAdd);
            return ds;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Lays out title, supply heading, column headings, one row per detail line and a totals row
    /// for each row of table 1.
    /// </summary>
    private IWorkbook CreateExcelRemaningHSN(DataSet ds, string codeno, int finYear, string period, string supplytype)
    {
        IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        cfa = new ClsComnFunAll();
        try
        {
            int sheetNo = 1;
            int rowNo = 1;
            // Index 0 is blank so index n gives the letter of column n, e.g. colNames[2] is "B".
            string[] colNames = new string[] { "", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z", "AA", "AB" };
            string[] cells = null;
            int[] startCols = null;
            int[] endCols = null;
            book.Worksheets.Add();
            book.Worksheets[1].Activate();
            book.Worksheets[sheetNo].Name = "Hsn-Sumary(Negative HSN)";
            string title = cfa.GetPrintablePartyName(codeno, finYear);
            string finYearText = "F.Y. : " + finYear + "-" + (finYear + 1);
            // A non-numeric period makes int.Parse throw, which ends the export with failed.
            string periodText = ", Period : " + cfa.GetMonthNameByVal_comm(int.Parse(period));
            title = title + ",  " + finYearText + periodText;

            cells = new string[] { colNames[1] + rowNo };
            startCols = new int[] { 1 };
            endCols = new int[] { 12 };
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Name = "Arial";
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Size = 12;
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Bold = true;
            // The title is merged across columns 1 to 12 and wrapped so long client names stay
            // readable.
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].Merge();
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].WrapText = true;
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].Autofit();
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Color = Color.Black;
            book.Worksheets[sheetNo].Cells[cells[0]].Interior.Color = Color.White;
            book.Worksheets[sheetNo].Cells[cells[0]].HorizontalAlignment = XlHAlign.xlHAlignJustify;
            book.Worksheets[sheetNo].Cells[cells[0]].Value = title;

            rowNo++;
            cells = new string[] { colNames[1] + rowNo };
            startCols = new int[] { 1 };
            endCols = new int[] { 12 };
            // Only "out", in any case, is labelled outward; every other value is labelled inward.
            string supplyText = supplytype.ToLower() == "out" ? "Outword Supply" : "Inword Supply";
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Name = "Arial";
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Size = 11;
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Bold = true;
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].Merge();
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].WrapText = true;
            book.Worksheets[sheetNo].Range[rowNo, startCols[0], rowNo, endCols[0]].Autofit();
            book.Worksheets[sheetNo].Cells[cells[0]].Font.Color = Color.Black;
            book.Worksheets[sheetNo].Cells[cells[0]].Interior.Color = Color.LightGray;
            book.Worksheets[sheetNo].Cells[cells[0]].HorizontalAlignment = XlHAlign.xlHAlignJustify;
            book.Worksheets[sheetNo].Cells[cells[0]].Value = "Hsn-Summary(Negative HSN) of " + supplyText;

            // Column spans for the ten headings: Description takes columns 2 to 4 (B to D), every
            // other heading takes one column. The headings go in row 3 and detail rows start at
            // row 4.
            startCols = new int[] { 1, 2, 5, 6, 7, 8, 9, 10, 11, 12 };
            endCols = new int[] { 1, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
            rowNo++;
            cells = new string[startCols.Length];
            for (int k = 0; k < startCols.Length; k++)
                cells[k] = colNames[startCols[k]] + rowNo;
            string[] headings = new string[] { "HSN", "Description", "UQC", "Quantity", "Total Value", "Taxable Value", "IGST", "CGST", "SGST", "Cess" };
            int[] widths = new int[] { 10, 30, 12, 12, 15, 15, 15, 15, 15, 15 };
            for (int k = 0; k < headings.Length; k++)
                cfa.MakeExcelHeadingColumn_comm(sheetNo, headings[k], cells[k], ref book, rowNo, startCols[k], endCols[k], widths[k]);

            for (int r = 0; r < ds.Tables[0].Rows.Count; r++)
            {
                rowNo++;
                cells = new string[startCols.Length];
                for (int k = 0; k < startCols.Length; k++)
                    cells[k] = colNames[startCols[k]] + rowNo;
                DataRow dr = ds.Tables[0].Rows[r];
                string hsn = cfa.TryConvertToString(dr["hsn_sc"]);
                string desc = cfa.TryConvertToString(dr["desc"]);
                string itemUnit = cfa.TryConvertToString(dr["itemunit"]);
                decimal qty = cfa.TryConvertToDecimal(dr["qty"]);
                decimal invVal = cfa.TryConvertToDecimal(dr["inv_val"]);
                decimal txval = cfa.TryConvertToDecimal(dr["txval"]);
                decimal igst = cfa.TryConvertToDecimal(dr["iamt"]);
                decimal cgst = cfa.TryConvertToDecimal(dr["camt"]);
                decimal sgst = cfa.TryConvertToDecimal(dr["samt"]);
                decimal cess = cfa.TryConvertToDecimal(dr["cessamt"]);
                int col = 0;
                cfa.InsExlColVal_comm(sheetNo, hsn, cells[col], true, XlHAlign.xlHAlignLeft, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, desc, cells[col], false, XlHAlign.xlHAlignLeft, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, itemUnit, cells[col], false, XlHAlign.xlHAlignLeft, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, qty, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, invVal, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, txval, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, igst, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, cgst, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, sgst, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
                col++;
                cfa.InsExlColVal_comm(sheetNo, cess, cells[col], "#,##0.00", false, ref book, rowNo, startCols[col], endCols[col]);
            }

            // Totals use "Total" across columns 1 to 5 (A to E) and one column per amount; each
            // totals row skips a line, e.g. after a last detail row 10 the total lands on row 12.
            startCols = new int[] { 1, 6, 7, 8, 9, 10, 11, 12 };
            endCols = new int[] { 5, 6, 7, 8, 9, 10, 11, 12 };
            // Table 1 must exist; a result with only the detail table throws here.
            for (int r = 0; r < ds.Tables[1].Rows.Count; r++)
            {
                rowNo++;
                rowNo++;
                cells = new string[startCols.Length];
                for (int k = 0; k < startCols.Length; k++)
                    cells[k] = colNames[startCols[k]] + rowNo;
                DataRow dr = ds.Tables[1].Rows[r];
                decimal qty = cfa.TryConvertToDecimal(dr["qty"]);
                decimal invVal = cfa.TryConvertToDecimal(dr["inv_val"]);
                decimal txval = cfa.TryConvertToDecimal(dr["txval"]);
                decimal igst = cfa.TryConvertToDecimal(dr["iamt"]);
                decimal cgst = cfa.TryConvertToDecimal(dr["camt"]);
                decimal sgst = cfa.TryConvertToDecimal(dr["samt"]);
                decimal cess = cfa.TryConvertToDecimal(dr["cessamt"]);
                int col = 0;
                cfa.MakeExcelHeadingColumn_comm(sheetNo, "Total", cells[col], ref book, rowNo, startCols[col], endCols[col], 0, cells);
                col++;
                cfa.InsExlColVal_comm(sheetNo, qty, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, invVal, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, txval, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, igst, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, cgst, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, sgst, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
                col++;
                cfa.InsExlColVal_comm(sheetNo, cess, cells[col], "#,##0.00", true, ref book, rowNo, startCols[col], endCols[col], true);
            }
            return book;
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Sends the text as the whole response: Clear drops anything already buffered, and End stops
    /// the page so no markup follows the JSON.
    /// </summary>
    private void writeToEnd(string content)
    {
        Response.Clear();
        Response.Write(content);
        Response.End();
    }
}
