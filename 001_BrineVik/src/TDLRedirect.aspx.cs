/*
 * Routes requests to a handful of JSON handlers and otherwise forwards the user to the HTML page.
 * Page_Load copies the request parameters into nvc, then picks a handler by the "dispatch" value.
 * Requests without "dispatch" that carry GSTIN and Assyear restore per-month response files to
 * their unread names; all other requests prepare the tax database and redirect. SaveJsonFile and
 * GSTRSaveJsonResponse share a temp folder: the first writes a GUID-named file and returns only
 * its name, and the second reads and deletes it, so they must be called in that order.
 */
using System;
using System.Linq;
using System.Web;
using System.Collections.Specialized;
using System.IO;
using EvraNia.CommFunctions;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;

public partial class BrineVik_TDLRedirect : System.Web.UI.Page
{
    /// <summary>
    /// Merged copy of Request.Params (query string, form, cookies and server variables), filled in
    /// Page_Load before any handler reads it, so every handler sees the same values.
    /// </summary>
    NameValueCollection nvc;

    /// <summary>
    /// Creates the upload folder whenever it is missing, so callers can write into it without
    /// checking first.
    /// </summary>
    string filesDir 
    {
        get {     string path = Server.MapPath("~/BrineVik/JsonFiles");
                  if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                  return path; 
            }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Allows the response to be cached on the server only, not by browsers or proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        // Only four dispatch values are handled; any other value still returns here with an empty
        // reply and never reaches the rename or redirect paths.
        if (nvc["dispatch"] != null)
        {
            if (nvc["dispatch"] == "JsonSave")
            {
                JsonSave();
            }
            else if (nvc["dispatch"] == "SaveJsonFile")
            {
                SaveJsonFile();
            }
            else if (nvc["dispatch"] == "GSTRSaveJsonResponse")
            {
                GSTRSaveJsonResponse();
            }
            else if (nvc["dispatch"] == "WaitTest")
            {
                WaitTest();
            }
            return;
        }

        // Both values must be present; codeno is optional because MarkUnRead_files can look it up
        // from GSTIN.
        if (nvc["GSTIN"] != null && nvc["Assyear"] != null)
        {
            MarkUnRead_files();
            return;
        }

       setPageDirect();
    }

    private void WaitTest()
    {
        Response.Clear();
        Response.ContentType = "application/json";

        System.Diagnostics.Stopwatch st = new System.Diagnostics.Stopwatch();

        st.Start();
        // Elapsed.Minutes is only the minutes part of the time span, so the loop exits once six
        // full minutes have passed, and the reply then reports 6.
        while (st.Elapsed.Minutes <= 5)
        {
            Thread.Sleep(5 * 1000);
            Response.Write("");
        }
        st.Stop();

        Response.Write(@"{ ""status"": ""success"", ""minutes"": " + st.Elapsed.Minutes + " }");
        Response.End();

    }

    /// <summary>
    /// Saves only the first uploaded file. Path.GetFileName drops any client directory parts so the
    /// file lands directly in filesDir. A file without a .json extension is ignored, and no reply
    /// body is written either way.
    /// </summary>
    private void JsonSave()
    {
        if (Request.Files.Count > 0)
        {
            string fileName = Path.Combine(filesDir, Path.GetFileName(Request.Files[0].FileName));
            if (!string.Equals(Path.GetExtension(fileName), ".json", StringComparison.OrdinalIgnoreCase))
                return;
            Request.Files[0].SaveAs(fileName);
        }
    }

    private void SaveJsonFile()
    {
        // Reads a file uploaded earlier through JsonSave; File.ReadAllText throws if that name is
        // not in filesDir.
        string filePath = Path.Combine(filesDir, Path.GetFileName(nvc["fileName"]));
        string Jsontext = File.ReadAllText(filePath);
        string form = nvc["form"];
        string assYear = nvc["Assyear"];
        // MonthNameToNum calls ToLower on its argument, so a request without Period fails here.
        string month = MonthNameToNum(nvc["Period"]);
        // The session value is appended to "" when building the parameters, so a missing CodeNo
        // becomes an empty string.
        Session["GstCodeNo"] = nvc["CodeNo"];
        GSTREFiling.GSTParameters GSTInput = null;
        // Whether an OTP was sent decides which GSTParameters constructor is used.
        if (nvc["OTP"] != null)
            GSTInput = new GSTREFiling.GSTParameters(Session["GstCodeNo"] + "", assYear, month, nvc["GSTIN"], nvc["GSTUID"], nvc["OTP"]);
        else
            GSTInput = new GSTREFiling.GSTParameters(Session["GstCodeNo"] + "", assYear, month, nvc["GSTIN"], nvc["GSTUID"]);

        string baseAPIURL = "http://gst-api.example:5938/";
        GSTREFiling.GSTAPIResult result = null;
        GSTREFiling.GST1Apis GST1 = new GSTREFiling.GST1Apis(GSTInput, baseAPIURL);

        // Only forms "1" and "3B" call the API; any other form leaves result null, and the reply
        // is "Unknown response".
        if (form == "1")
            result = GST1.SaveGstr1(Jsontext);
        else if(form == "3B")
            result = GST1.SaveGstr3B(Jsontext);

        Response.Clear();
        Response.ContentType = "application/json";

        // Maps the API status to a reply: Error becomes an "error" key, both pending states become
        // a "status" key carrying the API text, and any other status counts as unknown.
        if (result == null)
            Response.Write("{ \"error\": \"Unknown response\" }");
        else if (result.Status == GSTREFiling.GSTAPIResultStatus.Error)
            Response.Write("{ \"error\": \"" + result.Response + "\" }");
        else if (result.Status == GSTREFiling.GSTAPIResultStatus.Pending)
            Response.Write("{ \"status\": \"" + result.Response + "\" }");
        else if (result.Status == GSTREFiling.GSTAPIResultStatus.AuthorisationPending)
            Response.Write("{ \"status\": \"" + result.Response + "\" }");
        else if (result.Status == GSTREFiling.GSTAPIResultStatus.Success)
        {
            // A successful response is stored under a new 32-character GUID name in the temp
            // folder. Only that name goes back to the client, which fetches the contents later
            // through GSTRSaveJsonResponse.
            filePath = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "GSTRSaveJson")).FullName, Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(filePath, result.Response);
            Response.Write("{ \"status\": \"SUCCESS\", \"file\": \"" + Path.GetFileName(filePath) + "\" }");
        }
        else
            Response.Write("{ \"error\": \"Unknown response\" }");
        Response.End();
    }

    private void GSTRSaveJsonResponse()
    {
        // Path.GetFileName keeps the lookup inside the GSTRSaveJson folder, whatever path the
        // client sends.
        string file = Path.Combine(Path.GetTempPath(), "GSTRSaveJson", Path.GetFileName(nvc["file"]));
        Response.Clear();
        Response.ContentType = "application/json";
        if (File.Exists(file))
        {
            string json = File.ReadAllText(file);
            // Clears attributes such as read-only so that Delete succeeds; the file is removed
            // before the reply, so each saved response can be fetched only once.
            File.SetAttributes(file, FileAttributes.Normal);
            File.Delete(file);

            // If the text is not a single JSON object, the reply keeps it from the second object
            // onward. For {"a":1}{"b":2}, IndexOf finds "}{" at 6, plus 1 gives 7, and the reply
            // is {"b":2}. If "}{" is absent, IndexOf returns -1, the index becomes 0, and the text
            // is kept whole.
            try
            {
                JsonConvert.DeserializeObject<JObject>(json);
            }
            catch
            {
                var index = json.IndexOf("}{") + 1;
                json = json.Substring(index);
            }
            Response.Write(json);
        }
        else
        {
            Response.Write(@"{ ""status"": ""error"", ""data"": ""File is missing !"" }");
        }
        Response.End();
    }

    /// <summary>
    /// Matches after trimming and lower-casing. Quarters map to the last month of a year that
    /// starts in April: quarter-1 (Apr–Jun) gives 06, and quarter-4 (Jan–Mar) gives 03. Input that
    /// matches no case is returned as passed in, untrimmed.
    /// </summary>
    string MonthNameToNum(string Name)
    {
        switch (Name.ToLower().Trim())
        {
            case "jan": Name = "01"; break;
            case "feb": Name = "02"; break;
            case "mar": Name = "03"; break;
            case "apr": Name = "04"; break;
            case "may": Name = "05"; break;
            case "jun": Name = "06"; break;
            case "jul": Name = "07"; break;
            case "aug": Name = "08"; break;
            case "sep": Name = "09"; break;
            case "oct": Name = "10"; break;
            case "nov": Name = "11"; break;
            case "dec": Name = "12"; break;
            case "quarter-1": Name = "06"; break;
            case "quarter-2": Name = "09"; break;
            case "quarter-3": Name = "12"; break;
            case "quarter-4": Name = "03"; break;
        }
        return Name;

    }

    /// <summary>
    /// A non-numeric Assyear parses to 0, so the files are looked up under the "0" year folder.
    /// </summary>
    private void MarkUnRead_files()
    {
        int assYearno = 0;
        int.TryParse(nvc["Assyear"].ToString(), out assYearno);
        string codeno = "";
        string JsonResponseFileDirectory;
        if (nvc["codeno"] != null)
            codeno = nvc["codeno"].ToString();
        else
            codeno = getCodenoByGSTIN(nvc["GSTIN"].ToString());

        // Each level of the codeno/year/month path is created in turn, so later Directory.GetFiles
        // calls always find an existing folder.
        JsonResponseFileDirectory = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles");
        if (!System.IO.Directory.Exists(JsonResponseFileDirectory)) System.IO.Directory.CreateDirectory(JsonResponseFileDirectory);
        JsonResponseFileDirectory = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeno);
        if (!System.IO.Directory.Exists(JsonResponseFileDirectory)) System.IO.Directory.CreateDirectory(JsonResponseFileDirectory);
        JsonResponseFileDirectory = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeno.ToString() + "/" + assYearno.ToString());
        if (!System.IO.Directory.Exists(JsonResponseFileDirectory)) System.IO.Directory.CreateDirectory(JsonResponseFileDirectory);

        // Months are walked in April-to-March order, the same year layout that MonthNameToNum uses
        // for quarters.
        string[] months = new string[] { "04", "05", "06", "07", "08", "09", "10", "11", "12", "01", "02", "03" };
        for (int length = 0; length < months.Length; length++)
        {
            JsonResponseFileDirectory = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/JSONAnnualFiles/" + codeno.ToString() + "/" + assYearno.ToString() + "/" + months[length].ToString());
            if (!System.IO.Directory.Exists(JsonResponseFileDirectory)) System.IO.Directory.CreateDirectory(JsonResponseFileDirectory);

            string[] filePaths = System.IO.Directory.GetFiles(JsonResponseFileDirectory);
            // The renames run once for each file in the month folder. After the first pass the
            // _read files are gone, so later passes find nothing to move. An empty folder has no
            // _read file, so skipping it changes nothing.
            for (int count = 0; count < filePaths.Length; count++)
            {
                string shortFileName = "R1_read.json";
                string RenameFileName = "R1.json";
                string oldFilePath = "";
                string newFilePath = "";
                oldFilePath = Path.Combine(JsonResponseFileDirectory, shortFileName);
                newFilePath = Path.Combine(JsonResponseFileDirectory, RenameFileName);

                if (File.Exists(oldFilePath))
                {
                    // Copying with overwrite and then deleting replaces any existing R1.json with
                    // the _read version.
                    File.Copy(oldFilePath, newFilePath, true);
                    File.Delete(oldFilePath);
                }
                shortFileName = "2A_read.json";
                RenameFileName = "2A.json";
                oldFilePath = newFilePath = "";
                oldFilePath = Path.Combine(JsonResponseFileDirectory, shortFileName);
                newFilePath = Path.Combine(JsonResponseFileDirectory, RenameFileName);
                if (File.Exists(oldFilePath))
                {
                    File.Copy(oldFilePath, newFilePath, true);
                    File.Delete(oldFilePath);
                }
            }
        }

        // The reply returns the codeno that was used, whether it came from the request or from the
        // database lookup.
        string data = "{\"codeNo\":\"" + codeno + "\" }";
        // write output
        WriteToEnd(data);
    }

    /// <summary>
    /// Returns the codeno of the newest pmnam row for the GSTIN, ordered by id and then nameid.
    /// When no row matches, ExecuteScalar returns null, and appending "" turns that into an empty
    /// string.
    /// </summary>
    private string getCodenoByGSTIN(string _gstn)
    {
        string codeno = "";
        string qry = "select top 1 codeno  from pmnam where gstin=@gstin  order by id desc,nameid desc";
        EvraNia.Function.Function objfun;
        objfun = new EvraNia.Function.Function();
        var conection = objfun.GetDatabaseString(sSoftwares.OfficeDB, 0);
        using (var conn = new SqlConnection(conection))
        {
            conn.Open();
            SqlTransaction transaction = null;
            try
            {
                // The read runs at ReadUncommitted, so it does not wait on other transactions'
                // locks. On failure the transaction is rolled back and the exception is rethrown
                // to the caller.
                transaction = conn.BeginTransaction(IsolationLevel.ReadUncommitted);
                using (var cmd = new SqlCommand(qry, conn, transaction) { CommandTimeout = 900 })
                {
                    cmd.Parameters.AddWithValue("@gstin", _gstn);
                    codeno = cmd.ExecuteScalar() + "";
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                transaction.Rollback();
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }
        return codeno;
    }

    private void setPageDirect()
    {
        string result = "";
        try
        {
            // Only requests with codeno are handled. Without it, result stays empty and nothing is
            // written. Keys in the copied collection match regardless of case, as in
            // Request.Params, so "codeno" and "CodeNo" read the same value.
            if (nvc["codeno"] != null)
            {
                Session["GstCodeNo"] = nvc["CodeNo"];
                int assYearno = 0;
                int.TryParse(nvc["Assyear"].ToString(), out assYearno);
                string option1 = "";
                if (nvc["Option1"] != null)
                    option1 = nvc["Option1"].ToString();

                // UpdateSynonym gets one retry: the first failure loops back, and the second
                // failure sends a failed JSON reply.
                int tryCount = 1;
                while (true)
                {
                    try
                    {
                        GSTExtLib.DB.UpdateSynonym(sSoftwares.SOFT_GST, assYearno);
                        break;
                    }
                    catch (Exception ex)
                    {
                        if (tryCount == 1)
                        {
                            tryCount++;
                            continue;
                        }
                        result = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
                        WriteToEnd(result);
                        return;
                    }
                }

                // Missing Assyear, CodeNo or supply makes ToString throw; the outer catch turns
                // that into a failed JSON reply.
                string redirectUrl = "TDLRedirect.htm?Assyear=" + nvc["Assyear"].ToString() + "&fromtally=1&codeno=" + nvc["CodeNo"].ToString() + "&supply=" + nvc["supply"].ToString();

                // For the 3B supplies, isOptQtr decides the filing option: 1 adds filopt=qtrly,
                // and 0, NULL or any other value adds filopt=month.
                if (nvc["supply"].ToString() == "3B"|| nvc["supply"].ToString() == "3BBooks")
                {
                    dataConnSQL dataConn = new dataConnSQL(sSoftwares.SOFT_GST, assYearno);
                    string isQtrly = "";
                    // Doubling single quotes keeps the session code inside the quoted SQL literal.
                    isQtrly = dataConn.ExecSclrQryText("select isnull(isOptQtr,0) from tbl_gst_ginfo where codeno='" + Session["GstCodeNo"].ToString().Replace("'", "''") + "' ");
                    if (isQtrly == "0")
                        isQtrly = "month";
                    else if (isQtrly == "1")
                        isQtrly = "qtrly";
                    else
                        isQtrly = "month";

                    redirectUrl = redirectUrl + "&filopt=" + isQtrly;

                }
                else if (nvc["supply"].ToString() == "in")
                {
                    dataConnSQL dataConn = new dataConnSQL(sSoftwares.SOFT_GST, assYearno);
                    string isQtrly = "";
                    // For inward supply, the stored RegOpt is passed on as it is, or as an empty
                    // string when it is NULL.
                    isQtrly = dataConn.ExecSclrQryText("select isnull(RegOpt,'') from tbl_gst_ginfo where codeno='" + Session["GstCodeNo"].ToString().Replace("'", "''") + "' ");
                    redirectUrl = redirectUrl + "&RegOpt=" + isQtrly;
                }

                if (option1 != "")
                    redirectUrl = redirectUrl + "&Option1=" + option1;
                Response.Redirect(redirectUrl);
                return;
            }
        }
        catch (Exception ex)
        {
            result = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\" }";
        }

        if (result != "")
            WriteToEnd(result);
    }

    /// <summary>
    /// Clears any buffered output so that Content is the whole body, then ends the response so that
    /// no further page processing writes to it.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.ContentType = "application/json";
        Response.Write(Content);
        Response.End();
    }

}
