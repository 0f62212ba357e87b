/*
 * Reads a fixed set of API log files, pulls client codes out of their "forViewTrackReturns"
 * entries, and for each client with a GSTIN fetches return-filing status from the GST portal and
 * rewrites that client's filing records. Page_Load accepts only dispatch=checkandprocess and hands
 * it to CheckAndProcess. CheckAndProcess calls getViewTrackReturnsCode once per matching log file,
 * and that method calls GetandSaveRetfileStatus once per new code. GetandSaveRetfileStatus fetches
 * three years of responses and stores them through UpdateReturnFilingDetail. Only when all three
 * parse does it clear the old rows with deleteRetfile and insert the filed entries with Update.
 * Once the marker file procDone.prc exists, later calls answer "Process already Done", and
 * progress is appended to TrackReturnStatus.txt.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvraNia;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.CommFunctions;
using Newtonsoft.Json;
using GSTREFiling;

public class BrineVik_CorrectRetfileStatus :System.Web.UI.Page
{

    /// <summary>
    /// Copy of Request.Params, so dispatch may come from the query string, the form, cookies or
    /// server variables.
    /// </summary>
    private NameValueCollection nvc;
    private string json;
    private string codeNo;
    string source = "";
    /// <summary>
    /// Text of ProcDoneCodeList.txt, loaded by CheckAndProcess before any log is parsed; its
    /// entries have the form code^gstin, joined by "~".
    /// </summary>
    string arrProcdoneCode = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);

        nvc = new NameValueCollection(Request.Params);

        // WriteToEnd ends the response, so a missing dispatch never reaches the switch below,
        // where ToLower on null would fail.
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // Matching is case-insensitive and ignores surrounding spaces, so " CheckAndProcess" is
        // accepted as well.
        switch (nvc["dispatch"].ToLower().Trim())
        {
            case "checkandprocess":
                CheckAndProcess();
                break;
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json);
                break;
        }
    }
    /// <summary>
    /// Runs the whole job once and always answers with a JSON string holding status and data; with
    /// a set of codes joined by "~" on success, or the exception message on failure.
    /// </summary>
    private void CheckAndProcess()
    {
        string strOut = ""; string sAllProcdoneCode = "";
        try
        {
            // The previous list must be loaded first, because getViewTrackReturnsCode skips any
            // code already recorded in it.
            if (System.IO.File.Exists(Server.MapPath("~/logfile/ProcDoneCodeList.txt")) == true)
                arrProcdoneCode = System.IO.File.ReadAllText(Server.MapPath("~/logfile/ProcDoneCodeList.txt"));
            // procDone.prc acts as a run-once lock: it is written at the end of a run and also in
            // the catch block, so a failed run also blocks later runs until the file is removed.
            if (System.IO.File.Exists(Server.MapPath("~/logfile/procDone.prc")) == false)
            {
                //check & process the fresh file
                if (System.IO.Directory.Exists(Server.MapPath("~/logfile")) == false)
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/logfile"));
                // Only files named log_* in the GSTApi logs folder are considered, and the name
                // test below narrows them to five fixed names.
                string[] instFiles = System.IO.Directory.GetFiles(Server.MapPath("~/brinevik/GSTApi/logs"), "log_*");
                for (int i = 0; i < instFiles.Length; i++)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(instFiles[i]);
                    if (fi.Name == "log_110120.txt" || fi.Name == "log_100120.txt" || fi.Name == "log_090120.txt" || fi.Name == "log_080120.txt" || fi.Name == "log_070120.txt")
                    {
                        System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : come in read logfile =" + fi.Name + System.Environment.NewLine);
                        string sProcCode = "";
                        // Returns the code^gstin entries handled in this file, or an empty string
                        // when nothing new was found.
                        sProcCode = getViewTrackReturnsCode(instFiles[i]);
                        if (sProcCode.Length > 0)
                        {
                            // Entries from successive files are joined with "~", so after two
                            // files the value could be "A^g1~B^g2".
                            if (sAllProcdoneCode.Length > 0)
                                sAllProcdoneCode += "~" + sProcCode;
                            else
                                sAllProcdoneCode += sProcCode;
                        }
                        //save all the proccode in file
                        System.IO.File.WriteAllText(Server.MapPath("~/logfile/ProcDoneCodeList.txt"), sAllProcdoneCode);
                    }
                }
                strOut = "{ \"status\":\"success\", \"data\":\"" + sAllProcdoneCode + "\" }";
                //save all the proccode in file
                System.IO.File.WriteAllText(Server.MapPath("~/logfile/ProcDoneCodeList.txt"), sAllProcdoneCode);

                System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "Process completed " + System.Environment.NewLine);
                // Writing the marker last means it only says "done" after every file was handled;
                // the catch block overwrites it with the error text instead.
                System.IO.File.WriteAllText(Server.MapPath("~/logfile/procDone.prc"), "done");
            }
            else
            {
                strOut = "{ \"status\":\"success\", \"data\":\"Process already Done\" }";
            }

        }
        catch (Exception ex)
        {
            // The exception message is placed into the JSON text as it stands.
            strOut = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
            System.IO.File.WriteAllText(Server.MapPath("~/logfile/procDone.prc"), "Error occured. Errro = " + ex.Message.ToString() + System.Environment.NewLine);
        }
        WriteToEnd(strOut);
    }
    private string getViewTrackReturnsCode(string fileName)
    {
        string strProcCode = "";
        string source = System.IO.File.ReadAllText(fileName);
        string a = source;
        a = a.Replace("\r", "");
        a = a.Replace("\n", "");
        int one = 0, two = 0;
        while (a.Length > 0)
        {
            string strgstin = "";
            one = two = 0;
            one = a.IndexOf("forViewTrackReturns");
            if (one == -1)
                a = "";
            else
            {
                // Cutting off everything up to the end of the marker lets the next pass find the
                // next marker, and the loop ends when none remains.
                a = a.Substring(one + "forViewTrackReturns".Length);
                two = a.IndexOf(": http://");
                strgstin = a.Substring(0, two);
                strgstin = strgstin.Replace("forViewTrackReturns", "");
                // The code is the part after the first '[' with every ']' removed; text with no
                // '[' is skipped.
                string[] arrgstin = strgstin.Split('[');
                if (arrgstin.Length > 1)
                {
                    strgstin = arrgstin[1].Replace("]", "");
                    // The "^" suffix matches whole entries of the form code^gstin, so code AB is
                    // not treated as done just because ABC is.
                    if (arrProcdoneCode.Contains(strgstin + "^") == false && strProcCode.Contains(strgstin + "^") == false)
                    {
                        Coffice obCofficeGt = new Coffice();
                        // Looks up the client by Name equal to the code; codes with no client row
                        // are neither processed nor recorded.
                        DataRow rwClientStatus = obCofficeGt.GetClientDetailDro("Name", strgstin, 0);
                        if (rwClientStatus != null)
                        {
                            // A client with an empty GSTIN is still recorded, as "code^", so it is
                            // skipped on later passes without querying the portal.
                            if (rwClientStatus["GSTIN"].ToString() != "")
                                GetandSaveRetfileStatus(strgstin, rwClientStatus["GSTIN"].ToString());
                            strgstin = strgstin + "^" + rwClientStatus["GSTIN"].ToString();
                            if (strProcCode.Length == 0)
                                strProcCode += strgstin;
                            else
                                strProcCode += "~" + strgstin;
                        }
                    }
                }
            }
        }
        return strProcCode;
    }
    /// <summary>
    /// Deletes this client's rows in tbl_cr_ChallanRegister with softno 16, which is the same
    /// software id that Update passes to InsertFilingEntry.
    /// </summary>
    private void deleteRetfile(string cdeno)
    {
        EvraNia.Function.Function objFun = new EvraNia.Function.Function();
        string strCon = objFun.GetDatabaseString(sSoftwares.OfficeDB, 0);
        DataSet objDset = new DataSet();
        using (SqlConnection objConn = new SqlConnection(strCon))
        {
            objConn.Open();
            try
            {
                // The client code is bound as a parameter, not built into the SQL text.
                string strSql = "Delete from tbl_cr_ChallanRegister where softno=16 and deductorcode=@deductorcode";
                SqlCommand objCommand = new SqlCommand(strSql, objConn);
                objCommand.Parameters.AddWithValue("@deductorcode", cdeno);
                objCommand.CommandType = CommandType.Text;
                objCommand.CommandTimeout = 240;
                dataConnSQLGST objCommFunctions = new dataConnSQLGST();
                // The command runs through dataConnSQLGST against OfficeDB; the local connection
                // is opened here and closed in finally.
                objCommFunctions.ExecuteNonQuery(sSoftwares.OfficeDB, 0, objCommand);

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                objConn.Close();
            }

        }

    }
    /// <summary>
    /// Logs in with the client's GSTIN and fetches three years of track-return data. It replaces
    /// the stored filing rows only if every year's response parses with an EFiledlist; otherwise
    /// the old rows stay.
    /// </summary>
    private void GetandSaveRetfileStatus(string codeno, string gstin)
    {
        // The Referer is built from this server's own name and port and passed to GSTApiRequest.
        string Referer = "http://" + Request.ServerVariables["SERVER_NAME"].ToString() + ":" + Request.ServerVariables["SERVER_PORT"].ToString() + "/";
        System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : come in get return filing details from gstn site of codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
        GSTApiRequest api = new GSTApiRequest(gstin, Referer);
        api.ValidateLOGIN();
        System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : ValidateLOGIN of codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
        List<string> lstResponses = new List<string>();
        // Three iterations; each Year gives a label of the year plus the two-digit following year,
        // so 2017 becomes "2017-18".
        for (int Year = 2017; Year <= 2019; Year++)
        {
            string Yr = (Year).ToString() + "-" + Convert.ToString(Year + 1 - 2000);
            System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : get tracreturn status of year=" + Yr + ", codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
            string sResponseFromGSTN = api.GetTrackReturns(gstin, Yr);
            System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : get tracreturn status response data length =" + sResponseFromGSTN.Length.ToString()  + ", codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
            UpdateReturnFilingDetail.ReturnFilingListHolder ELstResponse = new UpdateReturnFilingDetail.ReturnFilingListHolder();
            UpdateReturnFilingDetail filingResponse = new UpdateReturnFilingDetail();
            // Saves the raw response per GSTIN and year; failures inside it are swallowed, so this
            // loop keeps going.
            filingResponse.UpdateFilingDetail(gstin, Yr, sResponseFromGSTN);
            lstResponses.Add(sResponseFromGSTN);
        }
        // All three responses are checked before anything is deleted, because deleteRetfile
        // removes every existing row for the code.
        foreach (string sResp in lstResponses)
        {
            UpdateReturnFilingDetail.ReturnFilingResponse objChk = null;
            try { objChk = JsonConvert.DeserializeObject<UpdateReturnFilingDetail.ReturnFilingResponse>(sResp); } catch { }
            if (objChk == null || objChk.EFiledlist == null)
            {
                System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : return filing details not refreshed of codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
                // Returning here leaves the database as it was, with no delete and no insert.
                return;
            }
        }
        //////delete the existing retfie
        deleteRetfile(codeno);
        System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : Deleted old return filing details of codeno =" + codeno + System.Environment.NewLine);
        UpdateReturnFilingDetail filingUpdate = new UpdateReturnFilingDetail();
        // Each year's response inserts its own "Filed" entries after the single delete above.
        foreach (string sResp in lstResponses)
        {
            filingUpdate.Update(codeno, sResp);
            System.IO.File.AppendAllText(Server.MapPath("~/logfile/TrackReturnStatus.txt"), "step : tracreturn status response saved in software of codeno =" + codeno + " and gstin no=" + gstin + "  " + System.Environment.NewLine);
        }
    }


    /// <summary>
    /// Replaces any buffered output with Content and ends the request, so nothing after a call
    /// runs.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }

    /// <summary>
    /// Converts portal track-return JSON into stored responses and filing entries;
    /// ReturnFilingResponse is the shape of the JSON, an object with an EFiledlist array of Elist.
    /// </summary>
    public class UpdateReturnFilingDetail
    {
        /// <summary>
        /// Reads the stored response for a GSTIN and year with QType 0; it returns an empty string
        /// when there is no row or on any exception.
        /// </summary>
        public string GetReturnFilingDetail(string sGstin, string sYear)
        {
            string Response = "";

            try
            {
                dataConnSQL obcomm = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                // Parameter names are given as one "~"-separated string, in the same order as the
                // values array.
                DataSet dsn = obcomm.FillDataset("usp_Gst_GSTRetTrack", "@QType~@GstinNo~@RetYear", new object[] { 0, sGstin, sYear });
                if (dsn != null && dsn.Tables.Count > 0)
                    if (dsn.Tables[0].Rows.Count > 0)
                        Response = dsn.Tables[0].Rows[0]["GSTResponse"].ToString();
            }
            catch
            {
            }

            return Response;
        }
        /// <summary>
        /// Stores the raw response with QType 1, but only when its EFiledlist has entries. A parse
        /// failure or a null list throws inside the try and is ignored, so nothing is written.
        /// </summary>
        public void UpdateFilingDetail(string sGstin, string sYear, string sResponseFromGstn)
        {
            try
            {
                UpdateReturnFilingDetail.ReturnFilingResponse objlstTrack = new UpdateReturnFilingDetail.ReturnFilingResponse();
                objlstTrack = JsonConvert.DeserializeObject<UpdateReturnFilingDetail.ReturnFilingResponse>(sResponseFromGstn);
                if (objlstTrack.EFiledlist.Length > 0)
                {
                    dataConnSQL obCommunication = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                    obCommunication.ExecNonQry("usp_Gst_GSTRetTrack", "@QType~@GstinNo~@RetYear~@GSTResponse", new object[] { 1, sGstin, sYear, sResponseFromGstn });
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Inserts one filing entry per element whose status is "Filed". The first two characters
        /// of ret_prd become iQuarter and the rest the start year; the return type then maps
        /// iQuarter to a stored quarter code. It returns true whenever it completes.
        /// </summary>
        public bool Update(string sCodeNo, string ResponseFromGstn)
        {
            UpdateReturnFilingDetail.ReturnFilingResponse objlstTrack = new UpdateReturnFilingDetail.ReturnFilingResponse();
            objlstTrack = JsonConvert.DeserializeObject<UpdateReturnFilingDetail.ReturnFilingResponse>(ResponseFromGstn);
            if (objlstTrack.EFiledlist.Length > 0)
            {
                for (int i = 0; i < objlstTrack.EFiledlist.Length; i++)
                {
                    UpdateReturnFilingDetail.Elist objFiledtrack = objlstTrack.EFiledlist[i];
                    // Entries with any other status are skipped.
                    if (objFiledtrack.status == "Filed")
                    {
                        // The initial 8 does not survive: TryParse sets iQuarter to 0 when the
                        // prefix is not numeric.
                        int iQuarter = 8; int.TryParse(objFiledtrack.ret_prd.Substring(0, 2), out iQuarter);
                        string sRetType = objFiledtrack.rtntype;
                        string FromYear = objFiledtrack.ret_prd.Substring(2);
                        // Prefixes below 4 move the year back by one. For example, ret_prd
                        // "022019" gives iQuarter 2 and year 2018, so sYear becomes "2018-2019".
                        if (iQuarter < 4)
                        {
                            FromYear = (Convert.ToInt16(FromYear) - 1).ToString();
                        }
                        string sYear = FromYear + "-" + (Convert.ToInt16(FromYear) + 1).ToString();
                        string sSystemIp = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                        // GSTR4 with a start year up to 2018, and CMP, map 3→4, 6→1, 9→2 and 12→3.
                        // Later GSTR4 and any type starting with GSTR9 map to 5. Any other type
                        // adds 16 to values up to 3 (2→18) and 4 to the rest (7→11).
                        if (objFiledtrack.rtntype.ToUpper() == "GSTR4" && Convert.ToInt16(FromYear) <= 2018)
                        {
                            switch (iQuarter)
                            {
                                case 3: { iQuarter = 4; break; }
                                case 6: { iQuarter = 1; break; }
                                case 9: { iQuarter = 2; break; }
                                case 12: { iQuarter = 3; break; }
                            }
                        }
                        else if (objFiledtrack.rtntype.ToUpper() == "GSTR4")
                        {
                            iQuarter = 5;
                        }
                        else if (objFiledtrack.rtntype.ToUpper() == "CMP")
                        {
                            switch (iQuarter)
                            {
                                case 3: { iQuarter = 4; break; }
                                case 6: { iQuarter = 1; break; }
                                case 9: { iQuarter = 2; break; }
                                case 12: { iQuarter = 3; break; }
                            }
                        }
                        else if (objFiledtrack.rtntype.ToUpper().StartsWith("GSTR9") || objFiledtrack.rtntype.ToUpper().StartsWith("GSTR9C"))
                        {
                            iQuarter = 5;
                        }
                        else if (iQuarter <= 3) { iQuarter += 16; } else iQuarter += 4;

                        // The filing date falls back to the current time when dof is missing or
                        // cannot be parsed.
                        DateTime lastfileDttime = DateTime.Now;
                        try
                        {
                            if (objFiledtrack.dof != null)
                            {
                                // dof is read as day-month-year separated by '-', so parts [2],
                                // [1] and [0] are year, month and day.
                                string[] incaster = objFiledtrack.dof.Split('-');
                                lastfileDttime = new DateTime(Convert.ToInt16(incaster[2]), Convert.ToInt16(incaster[1]), Convert.ToInt16(incaster[0]));
                            }
                        }
                        catch (Exception)
                        {

                        }
                        dataConnSQL communication = new dataConnSQL();

                        // Inserted with software id 16 and mode of filing 2; the date is sent as
                        // dd-MMM-yyyy and the ARN as SNo.
                        communication.ExecNonQry("InsertFilingEntry", "@CodeNo~@Quarter~@SoftwareId~@ReturnType~@FilingDate~@SNo~@ModeOfFiling~@AssOrderDate~@AssIncome~@AmtRefundRecd~@OrderPassedSection~@FilledUnderSection~@autoReturnId~@FormNo~@OperationType~@Yr~@CPCDate~@RetType~@UserId~@userIp", new object[] { sCodeNo, iQuarter, 16, 0,
                    lastfileDttime.ToString("dd-MMM-yyyy"), objFiledtrack.arn, 2, DBNull.Value, 0, 0, "", "", 0, sRetType, "Insert", sYear, DBNull.Value, 0,0, sSystemIp});
                        string op = "";
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One entry of the portal's filed-returns list. Field names match the JSON keys that
        /// Json.NET binds, so they must keep these spellings.
        /// </summary>
        public class Elist
        {
            public string valid;
            public string mof;
            public string dof;
            public string rtntype;
            public string ret_prd;
            public string arn;
            public string status;
        }
        /// <summary>
        /// Holds the same list as a List instead of an array.
        /// </summary>
        public class ReturnFilingListHolder
        {
            public List<UpdateReturnFilingDetail.Elist> EFiledlist = new List<UpdateReturnFilingDetail.Elist>();
        }
        /// <summary>
        /// Deserialization target for a whole response; EFiledlist is null when the JSON has no
        /// such key, which GetandSaveRetfileStatus treats as a failed refresh.
        /// </summary>
        public class ReturnFilingResponse
        {
            public UpdateReturnFilingDetail.Elist[] EFiledlist;
        }
    }
}
