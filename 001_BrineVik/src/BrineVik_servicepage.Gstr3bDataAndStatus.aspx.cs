/*
 * Serves the GSTR-3B return screens of a service page: loading and saving return data, reading and
 * setting filing status flags, producing the return JSON for upload or download, and managing
 * report templates. Most handlers take the financial year and period from requestParams and the
 * client code from the session, then call the stored procedure usp_gst_Gstr_3B with an "action"
 * argument that selects the operation. GetGstr_3B_List_DataEx is the shared loader: it checks
 * status, may run auto-calculation, fetches the tables and renames them. GetGSTR3BJson stores its
 * JSON in the session for Gstr3BDownloadFile, so that call must come first. Each handler replies
 * with a status/data JSON envelope through writeToEnd.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.Function;
using GSTExtLib;
using System.Xml;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


public partial class BrineVik_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Builds the GSTR-3B return JSON from the loaded tables and, depending on the current action,
    /// writes it to a temp file, returns it directly, or keeps it in the session for a later
    /// download request.
    /// </summary>
    private void GetGSTR3BJson()
    {
        string strData = string.Empty;
        int ret_year = 0;
        try
        {
            var finyear = Convert.ToInt32(requestParams["finyear"]);
            var quarter = Convert.ToInt32(requestParams["period"]);
            var codeno = Session["GstCodeNo"].ToString();
            // The return year starts as the financial year; periods 1 to 3 roll it forward by one,
            // e.g. finyear 2023 with period 2 gives ret_year 2024.
            ret_year = finyear;
            switch (quarter)
            {
                case 1:
                case 2:
                case 3:
                    ret_year = finyear + 1;
                    break;
            }
            EvraNia.Coffice coffice = new EvraNia.Coffice();
            DataRow coDataRow = coffice.GetClientDetailDro("Name", codeno, 0);
            // The presence of a "point_3_11" table in this DataSet decides which generator and
            // output shape are used below.
            DataSet ds = GetGstr_3B_List_DataEx();
            
            
            // Nulls are written out explicitly rather than dropped, so every field of the
            // generated object appears in the JSON.
            var jsonserialise = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            string strJson = "";
            if (ds.Tables["point_3_11"] != null)
            {
                
                // The newer object shape is used only when the loader merged in the point_3_11
                // table, which happens only for the year/period range it checks.
                GSTRJson.GSTR3B_new obj = GSTRJson.GSTR3BGenerator.Generate_new(ds);
                // The GSTIN comes from the client record, trimmed and upper-cased before it is put
                // in the JSON.
                obj.gstin = coDataRow["GSTIN"].ToString().Trim().ToUpper();
                // The period is zero-padded to two digits and followed by the return year, e.g.
                // period 2 and ret_year 2024 give "022024".
                obj.ret_period = quarter.ToString().PadLeft(2, '0') + ret_year;
                strJson = JsonConvert.SerializeObject(obj, jsonserialise);
            }
            else
            {
                GSTRJson.GSTR3B obj = GSTRJson.GSTR3BGenerator.Generate(ds);
                obj.gstin = coDataRow["GSTIN"].ToString().Trim().ToUpper();
                obj.ret_period = quarter.ToString().PadLeft(2, '0') + ret_year;
                strJson = JsonConvert.SerializeObject(obj, jsonserialise);
            }
            // For this action the JSON goes to a new temp file whose path is kept in
            // Session["DocContent3b"], and only the word SUCCESS is sent back.
            if(action=="generatejson2file")
            {
                string tmppath = System.IO.Path.GetTempFileName();
                File.WriteAllText(tmppath, strJson);
                Session["DocContent3b"] = tmppath;
                Response.Clear();
                Response.Write("SUCCESS");
                Response.End();
               
            }
            Response.Clear();
            Response.Buffer = true;
            // Upload requests get the JSON in the response body; any other action leaves strData
            // empty and stores the JSON in the session for Gstr3BDownloadFile to read.
            if (action == "get_gstr3b_json_Upload")
                strData = strJson;
            else
                Session["gstr3BDownloadFile"] = strJson;
        }
        catch (Exception)
        {
            // Any error during loading or generation sends the plain text "failed" instead of the
            // JSON envelope used elsewhere.
            strData = "failed";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Sends the JSON that GetGSTR3BJson stored in the session as a file attachment, so
    /// GetGSTR3BJson must run earlier in the same session or the session read below throws.
    /// </summary>
    private void Gstr3BDownloadFile()
    {
        string flname = requestParams["filenm"];
        string fileNm = "";
        int finyear = 0;
        int quarter = 0;
        // Year and period stay 0 when their parameters are missing; a missing filenm leaves flname
        // null, so the Replace call below throws.
        if (requestParams["finYear"] != null)
            finyear = int.Parse(requestParams["finYear"].ToString());
        if (requestParams["period"] != null)
            quarter = int.Parse(requestParams["period"].ToString());
        var codeno = Session["GstCodeNo"].ToString();
        EvraNia.Coffice coffice = new EvraNia.Coffice();
        DataRow coDataRow = coffice.GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
        // The GSTIN is used as stored, without the trimming and upper-casing applied in the JSON
        // body.
        string GSTIN = coDataRow["GSTIN"].ToString();

        // Same year roll-forward as the JSON builder: periods 1 to 3 belong to the next calendar
        // year.
        if (quarter >= 1 && quarter <= 3)
            finyear = finyear + 1;

        string quar = "";
        quar = quarter.ToString();
        // Single-digit periods get a leading zero, so period 2 becomes "02" and period 11 stays
        // "11".
        if (quarter <= 9)
            quar = "0" + quarter.ToString();
        // Name format is base_GSTIN_YYYYPP.json, e.g. filenm "GSTR3B.json", finYear 2023, period 2
        // gives "GSTR3B_<GSTIN>_202402.json"; the year comes before the period here, the reverse
        // of ret_period.
        fileNm = flname.Replace(".json", "") + "_" + GSTIN + "_" + finyear.ToString() + quar + ".json";
        string fileBody = Session["gstr3BDownloadFile"].ToString();
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        // The octet-stream content type and attachment disposition make the browser save the body
        // as a file under the built name.
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileNm + "\"");
        Response.Flush();
        Response.Write(fileBody);
        Response.End();
    }

    /// <summary>
    /// Returns the data the procedure gives for the late-fee view: the same get_Gstr_3B_Data
    /// action, plus a descrip argument that marks the request.
    /// </summary>
    public void Gstr_LateFess()
    {
        string strData = string.Empty;
        DataSet ds = new DataSet();
        int finYear = 0;
        int quater = 0;
        string codeno = string.Empty;
        finYear = Convert.ToInt32(requestParams["finyear"]);
        quater = Convert.ToInt32(requestParams["period"]);

        // A codeno from the request is used only when the session has none; if the session holds a
        // code it always takes precedence.
        if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
            codeno = requestParams["codeno"];
        else
            codeno = Session["GstCodeNo"].ToString();

        try
        {
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[4, 2];
            args[0, 0] = "action";
            args[0, 1] = "get_Gstr_3B_Data";
            args[1, 0] = "codeno";
            args[1, 1] = codeno;
            args[2, 0] = "period";
            args[2, 1] = quater;
            args[3, 0] = "descrip";
            args[3, 1] = "forlatefess";
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

            // Only the first table gets a name here; any further tables keep their default names
            // in the serialized output.
            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "point_3_1";

            var jsonserialise = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            strData = JsonConvert.SerializeObject(ds, jsonserialise);
            strData = "{\"status\":\"success\",\"data\":" + strData + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Request handler that wraps GetGstr_3B_List_DataEx and returns the whole named DataSet in the
    /// success envelope.
    /// </summary>
    public void GetGstr_3B_List_Data()
    {
        string strData = string.Empty;
        DataSet ds = new DataSet();

        try
        {
            ds = GetGstr_3B_List_DataEx();
            var jsonserialise = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            strData = JsonConvert.SerializeObject(ds, jsonserialise);
            strData = "{\"status\":\"success\",\"data\":" + strData + "}";
        }
        catch (Exception ex)
        {
            // The exception message is put between quotes without escaping, so a message
            // containing a quote makes the reply invalid JSON.
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Loads the full GSTR-3B data set for one client and period: it checks the 3B and 2B status
    /// flags first, may refresh the auto-calculated rows, then fetches and names the tables.
    /// </summary>
    DataSet GetGstr_3B_List_DataEx()
    {
        DataSet ds = new DataSet();

        int finYear = 0;
        int quater = 0;
        string codeno = string.Empty;
        string strbType = string.Empty;
        string retFileMode = string.Empty;
        string retSubmitMode = string.Empty;
        int chk3bstatus = 0;
        int isquarter = 0;
        int isrcm = 0;
        finYear = Convert.ToInt32(requestParams["finyear"]);
        quater = Convert.ToInt32(requestParams["period"]);

        if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
            codeno = requestParams["codeno"];
        else
            codeno = Session["GstCodeNo"].ToString();

        // These two request values are read but take no part in the calls below.
        retFileMode = requestParams["retFileMode"];
        retSubmitMode = requestParams["retSubmitMode"];

        // Both status checks run every time; the second overwrites isquarter, so the quarterly
        // flag that remains is the one from the 2B check.
        chk3bstatus = CheckFrm3BStatus(finYear, quater, codeno, out isquarter, out isrcm);
        int frm2b_status = CheckFrm2BStatus(finYear, quater, codeno, out isquarter);

        // Auto-calculation is considered only when at least one of the two statuses is positive.
        if (chk3bstatus > 0 || frm2b_status > 0)
        {
            // iscall3bcalusp returns 0 for every year/period that passes its date check, so in
            // that range the auto-calculation reruns on every load while either status is set.
            int isdatacall = iscall3bcalusp(finYear, quater, codeno, chk3bstatus, frm2b_status);
            if (isdatacall == 0)
            {
                // The auto-calculated data is inserted first and the 3.1 amendment rows are
                // updated after it; the two calls run in this order.
                InsertAutoCalDataEx(finYear, quater, codeno);
                InsUpd3B3_1AutocalInAmnd_3B_Ex(codeno, quater, finYear, 1);
            }
        }



        CommonFunctions = new GSTREFiling.ClsComnFunAll();
        object[,] args = new object[3, 2];
        args[0, 0] = "action";
        args[0, 1] = "get_Gstr_3B_Data";
        args[1, 0] = "codeno";
        args[1, 1] = codeno;
        args[2, 0] = "period";
        args[2, 1] = quater;
        ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

        // Tables are named by their position in the procedure's result, so the order of result
        // sets in usp_gst_Gstr_3B must match this list.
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
            // The tenth table is optional and is named only when exactly ten result sets come
            // back.
            if (ds.Tables.Count == 10)
                ds.Tables[9].TableName = "tableyesno";
        }

        int chkyear = 0;
        // chkyear is 1 for any year after 2022 and for 2022 with period 1 to 3 or 7 to 12; periods
        // 4 to 6 of 2022 and all earlier years give 0, e.g. 2022/5 gives 0 and 2022/8 gives 1.
        if (finYear > 2022)
            chkyear = 1;
        if (finYear == 2022 && quater >= 7 && quater <= 12)
            chkyear = 1;
        if (finYear == 2022 && quater >= 1 && quater <= 3)
            chkyear = 1;

        if (chkyear == 1)
        {
            DataSet ds1 = new DataSet();
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args1 = new object[3, 2];
            args1[0, 0] = "action";
            args1[0, 1] = "get_Gstr_3B_Data11";
            args1[1, 0] = "codeno";
            args1[1, 1] = codeno;
            args1[2, 0] = "period";
            args1[2, 1] = quater;
            // A separate action fetches the table that is merged in below, only for the
            // year/period range checked above.
            ds1 = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args1);
            if (ds1.Tables.Count > 0)
            {
                DataTable tb = ds1.Tables[0];
                tb.TableName = "point_3_11";
                // Merging the renamed table adds point_3_11 to the result, which is what makes
                // GetGSTR3BJson choose the newer JSON shape.
                ds.Merge(tb);
            }
        }

        return ds;
    }
    /// <summary>
    /// Takes the first two characters of the client's GSTIN, trimmed and lower-cased; a GSTIN that
    /// is missing, null or shorter than two characters leaves the default "-2".
    /// </summary>
    private string GetClientStateCode(string codeno)
    {
        string stateCode = "-2";
        EvraNia.Coffice coffice = new EvraNia.Coffice();
        DataRow coDataRow = coffice.GetClientDetailDro("Name", codeno, 0);
        string gstin = Convert.ToString(coDataRow["GSTIN"]).Trim().ToLower();
        if (!string.IsNullOrEmpty(gstin) && gstin.Length >= 2)
            stateCode = gstin.Substring(0, 2);
        return stateCode;
    }
    /// <summary>
    /// Counts the rows already stored in the 3B table for the client and period; for years and
    /// periods that pass the same date check as the loader it skips the query and returns 0.
    /// </summary>
    private int iscall3bcalusp(int finYear, int period, string codeno,int loadstatus,int load2bstatus)
    {
        int chkyear = 0;
        if (finYear > 2022)
            chkyear = 1;
        if (finYear == 2022 && period >= 7 && period <= 12)
            chkyear = 1;
        if (finYear == 2022 && period >= 1 && period <= 3)
            chkyear = 1;

        int i = 0;
        if (chkyear == 0)
        {
            // Single quotes in codeno are doubled because the value is placed inside a quoted SQL
            // literal.
            var sql = "select * from tbl_gst_GSTR_3B where codeno='" + (codeno ?? string.Empty).Replace("'", "''") + "' and period=" + period.ToString();
            // When only the 2B status is 1 and the 3B status is 0, the count is limited to the
            // four section-4 entry codes listed here.
            if (load2bstatus == 1 && loadstatus==0)
                sql += " and isnull(mst_id,'') in ('3B4_A','3B4_B','3B4_C','3B4_D') ";
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            DataSet ds = new DataSet();
            ds = CommonFunctions.FillDatasetText_Comm(sql, DB.ID, finYear);
            // Only the number of rows is used; the row data is discarded.
            i = ds.Tables[0].Rows.Count;
        }
        return i;
    }
    /// <summary>
    /// Overload for callers that do not need the RCM flag; it calls the full version and discards
    /// that flag.
    /// </summary>
    private int CheckFrm3BStatus(int finYear, int period, string codeno, out int isQuarterly)
    {
        int retVal = 0;
        return CheckFrm3BStatus(finYear, period, codeno, out isQuarterly, out retVal);
    }
    /// <summary>
    /// Reads the 3B status, quarterly flag and RCM flag from columns 0, 1 and 2 of the first row;
    /// an empty result or a null cell throws instead of returning defaults.
    /// </summary>
    private int CheckFrm3BStatus(int finYear, int period, string codeno, out int isQuarterly, out int isRCM)
    {
        int retVal = 0;
        CommonFunctions = new GSTREFiling.ClsComnFunAll();
        object[,] args = new object[3, 2];
        args[0, 0] = "action";
        args[0, 1] = "chk_frm3bstatus";
        args[1, 0] = "codeno";
        args[1, 1] = codeno;
        args[2, 0] = "period";
        args[2, 1] = period;
        DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);
        retVal = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        isQuarterly = Convert.ToInt32(ds.Tables[0].Rows[0][1]);
        isRCM = Convert.ToInt32(ds.Tables[0].Rows[0][2]);

        return retVal;
    }
    private void Check3BStatus()
    {
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int retVal = 0;

        string strData = string.Empty;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);

            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();
            int isQuarterly;
            int isRCM = 0;

            retVal = CheckFrm3BStatus(finYear, period, codeno, out isQuarterly, out isRCM);

            // The reply data is an array in fixed order: status, quarterly flag, RCM flag.
            int[] ints = { retVal, isQuarterly, isRCM };
            strData = "{\"status\":\"success\",\"data\":" + JsonConvert.SerializeObject(ints) + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Same pattern as CheckFrm3BStatus but for the 2B action, reading only the status and
    /// quarterly columns.
    /// </summary>
    private int CheckFrm2BStatus(int finYear, int period, string codeno, out int isQuarterly)
    {
        int retVal = 0;
        CommonFunctions = new GSTREFiling.ClsComnFunAll();
        object[,] args = new object[3, 2];
        args[0, 0] = "action";
        args[0, 1] = "chk_frm2bstatus";
        args[1, 0] = "codeno";
        args[1, 1] = codeno;
        args[2, 0] = "period";
        args[2, 1] = period;
        DataSet ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);
        retVal = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
        isQuarterly = Convert.ToInt32(ds.Tables[0].Rows[0][1]);
        return retVal;
    }
    private void Check2BStatus()
    {
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int retVal = 0;

        string strData = string.Empty;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);

            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
                codeno = requestParams["codeno"];
            else
                codeno = Session["GstCodeNo"].ToString();
            int isQuarterly;

            retVal = CheckFrm2BStatus(finYear, period, codeno, out isQuarterly);

            // The reply array holds the 2B status followed by the quarterly flag.
            int[] ints = { retVal, isQuarterly };
            strData = "{\"status\":\"success\",\"data\":" + JsonConvert.SerializeObject(ints) + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Stores the RCM flag from the request, then re-reads the 3B status so the reply shows the
    /// values the database holds after the update.
    /// </summary>
    public void updateRCM_3B()
    {
        string strData = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int isRCM = 0;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            isRCM = Convert.ToInt32(requestParams["isRCM"]);

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[4, 2];
            args[0, 0] = "action";
            args[0, 1] = "updateRCM_3B";
            args[1, 0] = "codeno";
            args[1, 1] = codeno;
            args[2, 0] = "period";
            args[2, 1] = period;
            args[3, 0] = "isRCM";
            args[3, 1] = isRCM;
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

            int retVal, isQuarter;
            // isRCM is passed as the out argument, so the value sent back is the one read back
            // from the database, not the value received in the request.
            retVal = CheckFrm3BStatus(finYear, period, codeno, out isQuarter, out isRCM);

            int[] ints = { retVal, isQuarter, isRCM };
            strData = "{\"status\":\"success\",\"data\":" + JsonConvert.SerializeObject(ints) + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Writes the 2B status for the client and period; the client code comes only from the session
    /// here, so without a session code the handler fails.
    /// </summary>
    public void Update2BStatus()
    {
        string strData = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int frm2b_status = 0;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            frm2b_status = Convert.ToInt32(requestParams["frm2bstatus"]);

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[4, 2];
            args[0, 0] = "action";
            args[0, 1] = "update_frm2bstatus";
            args[1, 0] = "codeno";
            args[1, 1] = codeno;
            args[2, 0] = "period";
            args[2, 1] = period;
            args[3, 0] = "frm2b_status";
            args[3, 1] = frm2b_status;
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

            int retVal, isQuarter;
            // The reply is built from the 3B status check, which gives the status and quarterly
            // flag only.
            retVal = CheckFrm3BStatus(finYear, period, codeno, out isQuarter);

            int[] ints = { retVal, isQuarter };
            strData = "{\"status\":\"success\",\"data\":" + JsonConvert.SerializeObject(ints) + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Writes the 3B status for the client and period and replies with the status and quarterly
    /// flag re-read afterwards.
    /// </summary>
    public void Update3BStatus()
    {
        string strData = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;
        int frm3b_status = 0;
        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            frm3b_status = Convert.ToInt32(requestParams["frm3bstatus"]);

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[4, 2];
            args[0, 0] = "action";
            args[0, 1] = "update_frm3bstatus";
            args[1, 0] = "codeno";
            args[1, 1] = codeno;
            args[2, 0] = "period";
            args[2, 1] = period;
            args[3, 0] = "frm3b_status";
            args[3, 1] = frm3b_status;
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

            int retVal, isQuarter;
            retVal = CheckFrm3BStatus(finYear, period, codeno, out isQuarter);

            int[] ints = { retVal, isQuarter };
            strData = "{\"status\":\"success\",\"data\":" + JsonConvert.SerializeObject(ints) + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Deletes a section 3.2 entry described by the JSON request body and replies with the
    /// refreshed 3.2 table the procedure returns.
    /// </summary>
    public void DeleteGstr_3B3_2Data()
    {
        DataSet ds = new DataSet();
        string strData = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            string jsonData = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
            {
                jsonData = reader.ReadToEnd();
            }

            // The body must be a JSON object; any other JSON type fails the cast and produces a
            // failed reply.
            JObject jObject = (JObject)JsonConvert.DeserializeObject(jsonData);
            // codeno and period go in first, so a body property with either of those names, or
            // with the name "action", makes Dictionary.Add throw a duplicate-key error.
            var args = new Dictionary<string, object>();
            args.Add("codeno", codeno);
            args.Add("period", period);

            JEnumerable<JToken> jTokens = jObject.Children();

            foreach (JToken token in jTokens)
            {
                JProperty prop = (JProperty)token;
                // A property whose value is exactly this marker string is sent as database null;
                // every other value is passed as its JToken.
                if (prop.Value.ToString() == "#27&;")
                    args.Add(prop.Name, DBNull.Value);
                else
                    args.Add(prop.Name, prop.Value);
            }
            args.Add("action", "delete_Gstr_3B_3_2Data");
            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, args);

            if (ds.Tables.Count > 0)
                ds.Tables[0].TableName = "point_3_2";

            var jsonserialise = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            strData = JsonConvert.SerializeObject(ds, jsonserialise);
            strData = "{\"status\":\"success\",\"data\":" + strData + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Saves one GSTR-3B item from the JSON body in its own transaction; the action chooses whether
    /// it is a payment row, a 3.2 row or a general data row.
    /// </summary>
    public void SaveGstr_3B_Data()
    {
        string strData = string.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = string.Empty;

        string action = string.Empty;
        int retId = 0;
        try
        {
            // This local action hides any class-level action for the rest of the method and is
            // read straight from the request.
            action = requestParams["action"];

            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            string jsonData = string.Empty;
            using (var reader = new StreamReader(Request.InputStream))
            {
                jsonData = reader.ReadToEnd();
            }
            JObject jObject = (JObject)JsonConvert.DeserializeObject(jsonData);

            string str = new Function().GetDatabaseString(DB.ID, finYear);
            using (SqlConnection cn = new SqlConnection(str))
            {
                cn.Open();
                using (SqlTransaction tran = cn.BeginTransaction())
                {
                    try
                    {
                        // Unlike the other handlers, this one builds the SqlCommand itself so the
                        // insert and its output parameter share one explicit transaction.
                        SqlCommand cmd = new SqlCommand("usp_gst_Gstr_3B", cn, tran);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@period", period));
                        cmd.Parameters.Add(new SqlParameter("@codeno", codeno));

                        JEnumerable<JToken> jTokens = jObject.Children();
                        foreach (JToken token in jTokens)
                        {
                            JProperty prop = (JProperty)token;
                            string parameterName = string.Empty;
                            // Each property of the body becomes a parameter named after it with an
                            // "@" prefix, so property names must match the procedure's parameter
                            // names.
                            parameterName = "@" + prop.Name;
                            if (prop.Value.ToString() == "#27&;")
                                cmd.Parameters.Add(new SqlParameter(parameterName, DBNull.Value));
                            else
                                cmd.Parameters.Add(new SqlParameter(parameterName, (string)prop.Value));
                        }

                        if (action == "saveGstr_3B_pymntTx_item")
                            cmd.Parameters.Add(new SqlParameter("@action", "save_Gstr_3B_pymntTx_Data"));
                        else if (action == "saveGstr_3B_3_2item")
                        {
                            cmd.Parameters.Add(new SqlParameter("@action", "save_Gstr_3B_3_2Data"));
                            // Only the 3.2 save has an output parameter; the procedure is expected
                            // to return the id of the saved row there.
                            cmd.Parameters.Add(new SqlParameter("@retval", System.Data.SqlDbType.Int, 0));
                            cmd.Parameters["@retval"].Direction = System.Data.ParameterDirection.Output;
                        }
                        else
                            cmd.Parameters.Add(new SqlParameter("@action", "save_Gstr_3B_Data"));

                        cmd.ExecuteNonQuery();
                        tran.Commit();

                        if (action == "saveGstr_3B_3_2item")
                            retId = (int)cmd.Parameters["@retval"].Value;
                    }
                    catch (Exception ex)
                    {
                        // On failure the transaction is rolled back and the exception is rethrown,
                        // so the outer catch sends its message in the failed reply.
                        tran.Rollback();
                        throw ex;
                    }
                }
                cn.Close();
            }
            if (action == "saveGstr_3B_3_2item")
            {
                // The id is sent as a string inside the data field, e.g. id 57 gives "data":"57".
                strData = "{\"status\":\"success\", \"data\":\"" + retId + "\"}";
            }
            else
            {
                strData = "{\"status\":\"success\"}";
            }
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Loads either the user's templates or the master templates for a tag type; a templeteNm of
    /// "ut" in any letter case selects the user set.
    /// </summary>
    public void GetTemplete_Data()
    {
        string strData = string.Empty;
        DataSet ds = new DataSet();
        string templeteNm = string.Empty;
        string codeno = string.Empty;
        string tagType = string.Empty;
        try
        {
            codeno = Session["GstCodeNo"].ToString();
            templeteNm = requestParams["templeteNm"];
            tagType = requestParams["tagType"];

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[2, 2];
            args[0, 0] = "codeno";
            args[0, 1] = codeno;
            args[1, 0] = "tag_type";
            args[1, 1] = tagType;
            // A null templeteNm makes ToLower throw, which sends the failed reply.
            if (templeteNm.ToLower() == "ut")
                args = CommonFunctions.Reset2DArray(args, new object[,] { { "action", "get_usrtmpltfrmt" } });
            else
                args = CommonFunctions.Reset2DArray(args, new object[,] { { "action", "get_msttmpltfrmt" } });
            // Template calls use database id 99 and year 0 instead of the session database and
            // financial year used by the return handlers.
            ds = CommonFunctions.FillDataset_Comm("usp_gst_gettmpltfrmt", 99, 0, args);
            if (ds.Tables.Count > 0)
            {
                ds.Tables[0].TableName = "templete";
                // Naming the second table assumes at least two tables came back whenever there is
                // one; a single result table would make this line throw.
                ds.Tables[1].TableName = "tmpltheader";
            }


            var jsonserialise = new JsonSerializerSettings { Formatting = Newtonsoft.Json.Formatting.None, NullValueHandling = NullValueHandling.Include };
            strData = JsonConvert.SerializeObject(ds, jsonserialise);
            strData = "{\"status\":\"success\",\"data\":" + strData + "}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Marks the given template id and type as the default for the client and tag type; the reply
    /// only confirms that the call did not throw.
    /// </summary>
    public void SetDefTemplete()
    {
        string strData = string.Empty;
        int templeteid = 0;
        string tmpltType = string.Empty;
        string codeno = string.Empty;
        string tagType = string.Empty;
        try
        {
            codeno = Session["GstCodeNo"].ToString();
            tmpltType = requestParams["tmpletType"];
            templeteid = Convert.ToInt32(requestParams["tmpletId"]);
            tagType = requestParams["tagType"];

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[5, 2];
            args[0, 0] = "codeno";
            args[0, 1] = codeno;
            args[1, 0] = "tag_type";
            args[1, 1] = tagType;
            args[2, 0] = "tmplt_id";
            args[2, 1] = templeteid;
            args[3, 0] = "tmplt_type";
            args[3, 1] = tmpltType;
            args[4, 0] = "action";
            args[4, 1] = "set_deftmplet";
            CommonFunctions.ExecNonQry_Comm("usp_gst_gettmpltfrmt", 99, 0, args);

            strData = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Asks the procedure whether the template name already exists for an add or edit, and returns
    /// the scalar it gives as an integer string.
    /// </summary>
    public void CheckDublicateTemplete()
    {
        string strData = string.Empty;
        int templeteid = 0;
        string tmpltNm = string.Empty;
        string codeno = string.Empty;
        string addeditaction = string.Empty;
        string tagType = string.Empty;
        try
        {
            codeno = Session["GstCodeNo"].ToString();
            templeteid = Convert.ToInt32(requestParams["tmpletid"]);
            tmpltNm = requestParams["tmpletNm"];
            addeditaction = requestParams["addeditaction"];
            tagType = requestParams["tagType"];

            CommonFunctions = new GSTREFiling.ClsComnFunAll();
            object[,] args = new object[6, 2];
            args[0, 0] = "codeno";
            args[0, 1] = codeno;
            args[1, 0] = "tag_type";
            args[1, 1] = tagType;
            args[2, 0] = "tmplt_id";
            args[2, 1] = templeteid;
            args[3, 0] = "tmplt_name";
            args[3, 1] = tmpltNm;
            args[4, 0] = "addeditaction";
            args[4, 1] = addeditaction;
            args[5, 0] = "action";
            args[5, 1] = "check_dublicatetmplet";
            string result = CommonFunctions.ExecSclrQry_Comm("usp_gst_gettmpltfrmt", 99, 0, args);
            // Convert.ToInt32 turns a null result into 0 and throws on non-numeric text, which
            // then ends up in the failed reply.
            strData = "{\"status\":\"success\", \"data\":\"" + Convert.ToInt32(result) + "\"}";
        }
        catch (Exception ex)
        {
            strData = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }
        this.writeToEnd(strData);
    }
    /// <summary>
    /// Splits a "~"-separated list, sorts the parts through a DataView on a one-column table, and
    /// joins them again with "&lt;M&gt;", e.g. "b~a~c" gives "a&lt;M&gt;b&lt;M&gt;c".
    /// </summary>
    private string sortMergeField(string str)
    {
        string[] tt = str.Split('~');
        string tret = "";
        DataTable tb = new DataTable("tb1");
        tb.Columns.Add("sname");
        int i = 0;
        for (i = 0; i < tt.Length; i++)
            tb.Rows.Add(new object[] { tt[i].ToString() });

        DataView dv = tb.DefaultView;
        // The sort uses DataTable string comparison, which ignores letter case by default, so "B"
        // and "a" sort as "a", "B".
        dv.Sort = "sname";

        // An empty part that sorts first leaves tret empty, so the next part starts the result
        // without a separator, e.g. "~b" gives "b"; an empty input gives an empty result.
        for (i = 0; i < dv.Count; i++)
            if (tret == "")
                tret = dv[i]["sname"].ToString();
            else
                tret = tret + "<M>" + dv[i]["sname"].ToString();

        return tret;
    }

}
