/*
 * Request handlers on this page each follow the same pattern: read finyear, period and other
 * values from requestParams, take the client code from Session["GstCodeNo"], pack named parameters
 * into an object[,] of name/value rows, run a stored procedure through ClsComnFunAll, and answer
 * through writeToEnd with a hand-built JSON envelope holding status and data. The handlers that
 * have an _Ex partner leave the database call to it; the partner rethrows any error, so the outer
 * handler turns it into a failed status. Private helpers gather per-month summaries for a
 * financial year and bulk-copy them into server tables, with companion calls that run the
 * create/delete action on those tables and report success as a bool. The Excel export copies a
 * template chosen by year and period, fills its sheets from reshaped tables, and stores the file
 * bytes in the session under a name it returns. DownloadTempleteFile_Commn streams those bytes
 * later, so the export must run earlier in the same session.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.Security;
using System.IO;
using System.Web;
using System.Xml;
using Newtonsoft.Json;
using System.Runtime;
using EvraNia;
using GSTRJson;
using System.Data.SqlClient;
using GSTREFiling;
using GSTExtLib;
using EvraNia.Function;
using ImportExportLibrary;
using NativeExcel;
using EvraNia.CommFunctions;


public partial class BrineVik_servicepage : System.Web.UI.Page
{
    /// <summary>
    /// Fetches the auto-calculated values for the record given by g3b3_1mstid and g3b3_1id from
    /// usp_gst_Gstr_3B_cal, using action get_3B3_1_1_autocal, and returns up to three named tables
    /// as JSON.
    /// </summary>
    public void Get3B3_1_1AutoCal()
    {
        string jsonStr = String.Empty;

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;
        int exclude_amend = 0;
        DataSet dsResult = new DataSet();
        int isAutoCal = 0;
        string g3b3_1mst_id = null;
        int id = 0;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            // exclude_amend and chkautocal default to 0 when they are absent or empty; a
            // non-numeric value makes int.Parse throw, and the reply becomes a failed status.
            exclude_amend = String.IsNullOrEmpty(requestParams["exclude_amend"]) ? 0 : int.Parse(requestParams["exclude_amend"]);
            isAutoCal = String.IsNullOrEmpty(requestParams["chkautocal"]) ? 0 : int.Parse(requestParams["chkautocal"]);
            g3b3_1mst_id = requestParams["g3b3_1mstid"];
            id = Convert.ToInt32(requestParams["g3b3_1id"]);

            // If the session has no GstCodeNo, ToString throws a NullReferenceException and the
            // catch below reports it as failed.
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            // Each row holds a parameter name in column 0 and its value in column 1. The first
            // dimension must equal the number of rows filled below.
            object[,] param = new object[8, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "period";
            param[1, 1] = period;

            param[2, 0] = "year";
            param[2, 1] = finYear;

            param[3, 0] = "isAutoCal";
            param[3, 1] = isAutoCal;

            param[4, 0] = "exclude_amend";
            param[4, 1] = exclude_amend;

            param[5, 0] = "g3b3_1mst_id";
            param[5, 1] = g3b3_1mst_id;

            param[6, 0] = "g3b3_1id";
            param[6, 1] = id;

            param[7, 0] = "action";
            param[7, 1] = "get_3B3_1_1_autocal";
            // DB.ID and finYear are the same pair that GetDatabaseString uses further down to
            // build a connection string.
            dsResult = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cal", DB.ID, finYear, param);

            // Json.NET writes a DataSet as an object keyed by table name, so these names become
            // the keys the client reads. When fewer tables come back, the later keys are simply
            // absent.
            if (dsResult.Tables.Count > 0)
                dsResult.Tables[0].TableName = "tbl_3b3_1_1_autocal";
            if (dsResult.Tables.Count > 1)
                dsResult.Tables[1].TableName = "tbl_3b3_1amnd";
            if (dsResult.Tables.Count > 2)
                dsResult.Tables[2].TableName = "tbl_3b3_1amnd_diff";

            // Compact output. Null cells are written as null, so every row keeps the same set of
            // properties.
            var jsonSetObj = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };

            jsonStr = JsonConvert.SerializeObject(dsResult, jsonSetObj);
            // The serialized DataSet is already an object, so it is inserted as the value of data
            // without quoting.
            jsonStr = "{\"status\":\"success\",\"data\":" + jsonStr + "}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\", \"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Saves auto-calculated values sent as a JSON request body. The JSON is turned into XML and
    /// passed to usp_gst_Gstr_3B_cal as one xml parameter with action insert_3B3_1_1_autocal.
    /// </summary>
    private void Ins3B3_1_1AutoCal()
    {
        string jsonStr = String.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;

        string g3b3_1mst_id = null;
        int id = 0;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);

            g3b3_1mst_id = requestParams["g3b3_1mstid"];
            id = Convert.ToInt32(requestParams["g3b3_1id"]);

            codeno = Session["GstCodeNo"].ToString();

            //Read json
            string strPost = String.Empty;
            // Reads the entire request body as text. The body holds the rows to save; the query
            // string holds the keys.
            using (StreamReader stream = new StreamReader(Request.InputStream))
            {
                strPost = stream.ReadToEnd();
            }

            // The given root name wraps the converted JSON in a data element. Malformed JSON
            // throws here, so nothing is sent to the database.
            XmlDocument doc = JsonConvert.DeserializeXmlNode(strPost, "data");

            // InnerXml gives the whole document as one string, which is the form the xml parameter
            // receives.
            string xml = doc.InnerXml;

            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[6, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "period";
            param[1, 1] = period;

            param[2, 0] = "xml";
            param[2, 1] = xml;

            param[3, 0] = "g3b3_1mst_id";
            param[3, 1] = g3b3_1mst_id;

            param[4, 0] = "g3b3_1id";
            param[4, 1] = id;

            param[5, 0] = "action";
            param[5, 1] = "insert_3B3_1_1_autocal";
            // This is a non-query call, so success means only that no exception came back.
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B_cal", DB.ID, finYear, param);

            jsonStr = "{\"status\":\"success\"}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\",\"data\":\"" + exp.Message + "\"}";
        }


        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Deletes one auto-calculated record identified by g3b3_1mstid and g3b3_1id. It reads the
    /// request values, delegates to DeleteG3B3_1Autocal_Ex, and reports success or the exception
    /// message.
    /// </summary>
    private void DeleteG3B3_1Autocal()
    {
        string jsonStr = String.Empty;
        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;

        string g3b3_1mst_id = null;
        int id = 0;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);

            g3b3_1mst_id = requestParams["g3b3_1mstid"];
            id = Convert.ToInt32(requestParams["g3b3_1id"]);
            codeno = Session["GstCodeNo"].ToString();

            DeleteG3B3_1Autocal_Ex(codeno, period, finYear, g3b3_1mst_id, id);

            jsonStr = "{\"status\":\"success\"}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\",\"data\":\"" + exp.Message + "\"}";
        }


        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Runs action del_3b3_1autocal on usp_gst_del3Bdata_othcomm, which is a different procedure
    /// from the one the insert and get calls use. Errors propagate to the caller.
    /// </summary>
    private void DeleteG3B3_1Autocal_Ex(string codeno, int period, int finYear, string mst_id, int id)
    {
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[5, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "period";
            param[1, 1] = period;

            param[2, 0] = "g3b3_1mst_id";
            param[2, 1] = mst_id;

            param[3, 0] = "g3b3_1id";
            param[3, 1] = id;

            param[4, 0] = "action";
            param[4, 1] = "del_3b3_1autocal";
            CommonFunctions.ExecNonQry_Comm("usp_gst_del3Bdata_othcomm", DB.ID, finYear, param);

        }
        catch (Exception exp)
        {
            throw exp;
        }
    }

    /// <summary>
    /// Runs the insert/update action over a whole period. Unlike the single-record handlers, it
    /// takes no master or row id, only the code, the period and the exclude_amend flag.
    /// </summary>
    private void InsUpd3B3_1AutocalInAmnd_3B()
    {
        string jsonStr = String.Empty;

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;
        int exclude_amend = 0;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            exclude_amend = String.IsNullOrEmpty(requestParams["exclude_amend"]) ? 0 : int.Parse(requestParams["exclude_amend"]);
            codeno = Session["GstCodeNo"].ToString();

            InsUpd3B3_1AutocalInAmnd_3B_Ex(codeno, period, finYear, exclude_amend);
            jsonStr = "{\"status\":\"success\"}";

        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\",\"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Sends action insupd_3B3_1_autocal_all to usp_gst_Gstr_3B_cal and rethrows any failure so
    /// InsUpd3B3_1AutocalInAmnd_3B can report it.
    /// </summary>
    private void InsUpd3B3_1AutocalInAmnd_3B_Ex(string codeno, int period, int finYear, int exclude_amend)
    {
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[4, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "period";
            param[1, 1] = period;

            param[2, 0] = "exclude_amend";
            param[2, 1] = exclude_amend;

            param[3, 0] = "action";
            param[3, 1] = "insupd_3B3_1_autocal_all";
            CommonFunctions.ExecNonQry_Comm("usp_gst_Gstr_3B_cal", DB.ID, finYear, param);
        }
        catch (Exception exp)
        {
            throw exp;
        }
    }

    /// <summary>
    /// Builds one table from the B2CSASummary output for every period of a financial year. Each
    /// non-empty month is tagged with codeno and period and merged in. If an exception occurs, the
    /// loop stops and the method returns the rows merged so far, so it never throws.
    /// </summary>
    private DataTable GetB2CSADataYr(string codeno, int finYear)
    {
        DataTable realDrt = new DataTable();
        int[] iPeriod = null;
        B2CSASummary dj = null;

        // For finYear 2017 the list holds nine periods, 7 to 12 and then 1 to 3. For any other
        // year it holds twelve, 4 to 12 and then 1 to 3.
        if (finYear == 2017)
            iPeriod = new int[] { 7, 8, 9, 10, 11, 12, 1, 2, 3 };
        else
            iPeriod = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };

        try
        {
            foreach (int i in iPeriod)
            {
                dj = new B2CSASummary(codeno, finYear, i, ClientMaster.BranchId);
                DataTable drt = dj.Generate();

                if (drt != null && drt.Rows.Count > 0)
                {
                    DataColumn dCol = null;
                    dCol = new DataColumn("codeno", typeof(string));
                    dCol.DefaultValue = codeno;
                    // A column added with a DefaultValue fills the rows already present, so every
                    // row of this month gets the client code.
                    drt.Columns.Add(dCol);

                    dCol = new DataColumn("period", typeof(int));
                    dCol.DefaultValue = i;
                    // Every row is stamped with the loop's period, for example 10 for the fourth
                    // entry in a 2018 run. BulkInsB2CSATmpTbl maps this column as the period.
                    drt.Columns.Add(dCol);

                    // realDrt starts with no columns. Merge adds any missing columns from each
                    // month, so the result is the union of the monthly schemas.
                    realDrt.Merge(drt);
                }
            }

        }
        catch (Exception)
        {

        }

        return realDrt;
    }

    /// <summary>
    /// Same yearly loop as GetB2CSADataYr, but over AT_ASummary with the fixed "out" argument and
    /// the caller's inv_Type. No codeno or period columns are added here; rows are merged as
    /// Generate returns them.
    /// </summary>
    private DataTable GetATADataYr(string codeno, int finYear, string inv_Type)
    {
        DataTable realDrt = new DataTable();
        int[] iPeriod = null;
        AT_ASummary dj = null;

        if (finYear == 2017)
            iPeriod = new int[] { 7, 8, 9, 10, 11, 12, 1, 2, 3 };
        else
            iPeriod = new int[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 1, 2, 3 };

        try
        {
            foreach (int i in iPeriod)
            {
                dj = new AT_ASummary(codeno, finYear, i, ClientMaster.BranchId, "out", inv_Type);
                DataTable drt = dj.Generate();

                if (drt != null && drt.Rows.Count > 0)
                {
                    realDrt.Merge(drt);
                }
            }

        }
        catch (Exception)
        {

        }

        return realDrt;
    }

    /// <summary>
    /// Runs qaction create_del_g1b2csAtmptbl on usp_gst_gstr1B2CS_Orgdata_3b for the client. It
    /// returns false instead of throwing when the call fails, so callers must check the result.
    /// </summary>
    private bool CreateDelTmpTblB2CSA(int finYear, string codeno)
    {
        bool isflag = true;

        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[2, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "qaction";
            param[1, 1] = "create_del_g1b2csAtmptbl";
            CommonFunctions.ExecNonQry_Comm("usp_gst_gstr1B2CS_Orgdata_3b", DB.ID, finYear, param);
        }
        catch (Exception)
        {
            isflag = false;
        }

        return isflag;
    }

    /// <summary>
    /// Same procedure as CreateDelTmpTblB2CSA, but the caller supplies the qaction. It returns
    /// false on any exception.
    /// </summary>
    private bool CreateDelTmpTblATA(int finYear, string codeno, string qaction)
    {
        bool isflag = true;

        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[2, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "qaction";
            param[1, 1] = qaction;

            CommonFunctions.ExecNonQry_Comm("usp_gst_gstr1B2CS_Orgdata_3b", DB.ID, finYear, param);
        }
        catch (Exception)
        {
            isflag = false;
        }

        return isflag;
    }

    /// <summary>
    /// Copies the B2CS rows into tempdb.dbo.tbl_gst_g1b2csA with SqlBulkCopy. A null or empty table
    /// does nothing and returns true. Any failure returns false.
    /// </summary>
    private bool BulkInsB2CSATmpTbl(DataTable dtb2csa, int finYear)
    {
        bool isflag = true;

        try
        {
            if (dtb2csa != null && dtb2csa.Rows.Count > 0)
            {
                Function fn = new Function();
                string connStr = fn.GetDatabaseString(DB.ID, finYear);
                using (SqlBulkCopy sbc = new SqlBulkCopy(connStr))
                {
                    // Once mappings are given, only mapped columns are copied, and every named
                    // source column must exist in dtb2csa, otherwise WriteToServer throws. Three
                    // columns are renamed on the way: opos to org_pos, omon to org_prdyr and rt to
                    // rat.
                    sbc.ColumnMappings.Add("codeno", "codeno");
                    sbc.ColumnMappings.Add("period", "period");
                    sbc.ColumnMappings.Add("pos", "pos");
                    sbc.ColumnMappings.Add("opos", "org_pos");
                    sbc.ColumnMappings.Add("omon", "org_prdyr");
                    sbc.ColumnMappings.Add("rt", "rat");
                    sbc.ColumnMappings.Add("txval", "txval");
                    sbc.ColumnMappings.Add("iamt", "iamt");
                    sbc.ColumnMappings.Add("camt", "camt");
                    sbc.ColumnMappings.Add("samt", "samt");
                    sbc.ColumnMappings.Add("csamt", "csamt");

                    // SqlBulkCopy does not create its destination, so this table must already
                    // exist on the server named by the connection string.
                    sbc.DestinationTableName = "tempdb.dbo.tbl_gst_g1b2csA";
                    // The timeout is in seconds, so large years get up to 1000 seconds before the
                    // copy is abandoned.
                    sbc.BulkCopyTimeout = 1000;
                    sbc.WriteToServer(dtb2csa);
                    sbc.Close();
                }
            }
        }
        catch (Exception)
        {
            isflag = false;
        }

        return isflag;
    }

    /// <summary>
    /// Same column mapping as BulkInsB2CSATmpTbl, but the destination table name comes from the
    /// caller. It returns true for empty input and false on any failure.
    /// </summary>
    private bool BulkInsATATmpTbl(DataTable dtb2csa, int finYear, string tablenm)
    {
        bool isflag = true;

        try
        {
            if (dtb2csa != null && dtb2csa.Rows.Count > 0)
            {
                Function fn = new Function();
                string connStr = fn.GetDatabaseString(DB.ID, finYear);
                using (SqlBulkCopy sbc = new SqlBulkCopy(connStr))
                {
                    sbc.ColumnMappings.Add("codeno", "codeno");
                    sbc.ColumnMappings.Add("period", "period");
                    sbc.ColumnMappings.Add("pos", "pos");
                    sbc.ColumnMappings.Add("opos", "org_pos");
                    sbc.ColumnMappings.Add("omon", "org_prdyr");
                    sbc.ColumnMappings.Add("rt", "rat");
                    sbc.ColumnMappings.Add("txval", "txval");
                    sbc.ColumnMappings.Add("iamt", "iamt");
                    sbc.ColumnMappings.Add("camt", "camt");
                    sbc.ColumnMappings.Add("samt", "samt");
                    sbc.ColumnMappings.Add("csamt", "csamt");

                    sbc.DestinationTableName = tablenm;
                    sbc.BulkCopyTimeout = 1000;
                    sbc.WriteToServer(dtb2csa);
                    sbc.Close();
                }
            }
        }
        catch (Exception)
        {
            isflag = false;
        }

        return isflag;
    }

    /// <summary>
    /// Runs action ins_autoCalg1sw_book on usp_gst_3BCompare_Book for the period. It returns the
    /// remark from the first row of the first result table as isConsiRevc.
    /// </summary>
    public void InsAutoCalG1SW_DataInTmpTbl_Book()
    {
        string jsonStr = String.Empty;

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;

        DataSet ds = new DataSet();
        string returnJson = string.Empty;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();

            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[4, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "year";
            param[1, 1] = finYear;

            param[2, 0] = "period";
            param[2, 1] = period;

            param[3, 0] = "action";
            param[3, 1] = "ins_autoCalg1sw_book";
            ds = CommonFunctions.FillDataset_Comm("usp_gst_3BCompare_Book", DB.ID, finYear, param);

            // If the procedure returns no table or no row, this indexing throws and the reply
            // becomes failed.
            returnJson += "\"isConsiRevc\":\"" + Convert.ToString(ds.Tables[0].Rows[0]["remark"]) + "\"";


            jsonStr = "{\"status\":\"success\", \"data\":[{" + returnJson + "}]}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\", \"data\":\"" + exp.Message + "\"}";
        }

        // This call sits outside the try, so the access is logged after both success and failure.
        // codeno is still empty if reading the session failed.
        UserPermission.AddCodeAccessLog(10, 16, codeno);
        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Returns a summary DataSet from Cls3BCommon1.GetTotSumm_G1G3b_SWData_Book_EX. The request
    /// values filopt and rpt_type are passed through as docid and report type, and the whole set is
    /// serialized under data.
    /// </summary>
    public void GetTotSumm_G1G3b_SWData_Book()
    {
        string jsonStr = String.Empty;
        DataSet ds = new DataSet();

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;
        string docid = String.Empty;
        string rpt_type = String.Empty;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            docid = requestParams["filopt"];
            rpt_type = requestParams["rpt_type"];

            Cls3BCommon1 tsgData = new Cls3BCommon1();
            ds = tsgData.GetTotSumm_G1G3b_SWData_Book_EX(codeno, finYear, period, docid, rpt_type);

            var jsonSetObj = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };

            jsonStr = JsonConvert.SerializeObject(ds, jsonSetObj);

            jsonStr = "{\"status\":\"success\", \"data\":" + jsonStr + "}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\", \"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(jsonStr);
    }

    /// <summary>
    /// Same pattern as GetTotSumm_G1G3b_SWData_Book, without a report type. It fetches a DataSet
    /// from Cls3BCommon1.GetAutoCalG1_G3B_Book_EX and returns it as JSON.
    /// </summary>
    public void GetAutoCalG1_G3B_Book()
    {
        DataSet ds = new DataSet();

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;
        string returnJson = String.Empty;
        string docid = String.Empty;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);
            codeno = Session["GstCodeNo"].ToString();
            docid = requestParams["filopt"];

            Cls3BCommon1 autoCal = new Cls3BCommon1();
            ds = autoCal.GetAutoCalG1_G3B_Book_EX(codeno, finYear, period, docid);

            var jsonSetObj = new JsonSerializerSettings
            {
                Formatting = Newtonsoft.Json.Formatting.None,
                NullValueHandling = NullValueHandling.Include
            };

            returnJson = JsonConvert.SerializeObject(ds, jsonSetObj);
            returnJson = "{\"status\":\"success\", \"data\":" + returnJson + "}";
        }
        catch (Exception exp)
        {
            returnJson = "{\"status\":\"failed\", \"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(returnJson);
    }

    /// <summary>
    /// Saves year-level cumulative differences. The posted JSON is converted to XML and passed with
    /// rpt_type and addcumltiv to usp_gst_3BCompare_Book, using action ins_totcumltivdiff_curyr. No
    /// period is read.
    /// </summary>
    private void saveTotCumltivDiffCurntYr()
    {
        string jsonStr = String.Empty;

        int finYear = 0;
        string codeno = String.Empty;
        string rpttype = string.Empty;
        int addcumltiv = 0;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            rpttype = requestParams["rpt_type"];
            try
            {
                // Any failure to convert falls back to 0. For example, "1" gives 1, "abc" gives 0,
                // and "40000" overflows Int16 and also gives 0.
                addcumltiv = Convert.ToInt16(requestParams["addcumltiv"]);
            }
            catch (Exception)
            {
                addcumltiv = 0;
            }
            codeno = Session["GstCodeNo"].ToString();

            //Read json
            string strPost = String.Empty;
            using (StreamReader stream = new StreamReader(Request.InputStream))
            {
                strPost = stream.ReadToEnd();
            }

            XmlDocument doc = JsonConvert.DeserializeXmlNode(strPost, "data");

            string xml = doc.InnerXml;

            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[6, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "year";
            param[1, 1] = finYear;

            param[2, 0] = "rpt_type";
            param[2, 1] = rpttype;

            param[3, 0] = "xml";
            param[3, 1] = xml;

            param[4, 0] = "addcumltiv";
            param[4, 1] = addcumltiv;

            param[5, 0] = "action";
            param[5, 1] = "ins_totcumltivdiff_curyr";
            CommonFunctions.ExecNonQry_Comm("usp_gst_3BCompare_Book", DB.ID, finYear, param);

            jsonStr = "{\"status\":\"success\"}";
        }
        catch (Exception exp)
        {
            jsonStr = "{\"status\":\"failed\",\"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(jsonStr);
    }

    public void ExcelExport_GSTR3BData()
    {
        string returnJson = string.Empty;
        DataSet ds = new DataSet();

        int finYear = 0;
        int period = 0;
        string codeno = String.Empty;
        string formatNm = string.Empty;
        string filenm = string.Empty;
        string filenmpath = string.Empty;
        string seessionnm = string.Empty;

        try
        {
            finYear = Convert.ToInt32(requestParams["finyear"]);
            period = Convert.ToInt32(requestParams["period"]);

            // The codeno request value is used only when the session has no GstCodeNo. Whenever
            // the session has one, it wins over a codeno sent in the request.
            if (requestParams["codeno"] != null && Session["GstCodeNo"] == null)
            {
                codeno = requestParams["codeno"];
            }
            else
            {
                codeno = Session["GstCodeNo"].ToString();
            }

            // Later steps look tables up by name. Those names exist only when
            // GetGstr3BMainTblData_Ex received more than seven result tables.
            ds = GetGstr3BMainTblData_Ex(finYear, period, codeno);
            if (ds.Tables.Count <= 0)
                throw (new Exception("No data found."));

            //If dir not exist
            if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles")))
            {
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles"));
            }

            formatNm = "GSTR3B.xls";

            // Template choice: any finYear above 2022 uses GSTR3B_newv2.xls. In 2022, period 7
            // uses GSTR3B_newv1.xls and periods 8 to 12 and 1 to 3 use newv2. Periods 4 to 6 of
            // 2022, and every earlier year, keep GSTR3B.xls. For example, 2022 with period 5 falls
            // to default and keeps the original name.
            int isAdvcLiab = 0;
            int isAdvcLiab2 = 0;

            if (finYear > 2022)
                isAdvcLiab2 = 1;
            else if (finYear == 2022)
            {
                switch (period)
                {
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 1:
                    case 2:
                    case 3:
                        if (period == 7)
                            isAdvcLiab = 1;
                        else
                            isAdvcLiab2 = 1;
                        break;
                    default:
                        break;
                }
            }

            if (isAdvcLiab == 1)
                formatNm = "GSTR3B_newv1.xls";
            else if (isAdvcLiab2 == 1)
                formatNm = "GSTR3B_newv2.xls";

            String templetePath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + formatNm);


            // The output name embeds the client code and period, for example GSTR3B_<code>_9.xls
            // for period 9.
            filenm = "GSTR3B_" + codeno + "_" + period + ".xls";
            // Both paths are made absolute, and trailing separators are stripped from the
            // directory so it compares equal to GetDirectoryName's output. If codeno contains
            // separators or "..", the file resolves outside excelFiles and the request ends with
            // "Invalid file name."
            string exportDir = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            filenmpath = Path.GetFullPath(Path.Combine(exportDir, filenm));
            if (!string.Equals(Path.GetDirectoryName(filenmpath), exportDir, StringComparison.OrdinalIgnoreCase))
                throw (new Exception("Invalid file name."));

            if (System.IO.File.Exists(filenmpath))
            {
                // Attributes are reset before deleting, so a read-only leftover does not stop the
                // delete. The copy then starts the export from a fresh template.
                System.IO.File.SetAttributes(filenmpath, FileAttributes.Normal);
                System.IO.File.Delete(filenmpath);
            }
            System.IO.File.Copy(templetePath, filenmpath, true);

            DataSet dsData = MakeOrg3BTblAsImportExcl(ds, finYear, period, codeno);

            ExcelLib excel = new ExcelLib();
            // Each call writes one reshaped table into the copied file on the named sheet, with
            // the last two numbers giving where it starts. point_6_1, point_6_2, point_3_2_list
            // and statelist are not written to the workbook.
            excel.FillTableInExcel(filenmpath, dsData.Tables["yearperiod"], "3.1 Supplies Liable to Tax", 2, (short)5);
            excel.FillTableInExcel(filenmpath, dsData.Tables["clientinfo"], "3.1 Supplies Liable to Tax", 5, (short)1);
            excel.FillTableInExcel(filenmpath, dsData.Tables["point_3_1"], "3.1 Supplies Liable to Tax", 11, (short)1);
            excel.FillTableInExcel(filenmpath, dsData.Tables["point_3_2"], "3.2 Interstate Supplies(Others)", 3, (short)0);
            excel.FillTableInExcel(filenmpath, dsData.Tables["point_4"], "4 Eligible ITC", 4, (short)1);
            excel.FillTableInExcel(filenmpath, dsData.Tables["point_5"], "5. Nil Inward", 4, (short)1);
            excel.FillTableInExcel(filenmpath, dsData.Tables["point_5_1"], "5.1 Interest & Fee", 5, (short)1);

            // The filled file is reopened, Worksheets[1] is activated, and the file is saved over
            // itself, so the saved workbook has that sheet active.
            IWorkbook oWorkbook = NativeExcel.Factory.OpenWorkbook(filenmpath);
            oWorkbook.Worksheets[1].Activate();
            oWorkbook.SaveAs(filenmpath, XlFileFormat.xlWorkbookNormal);

            byte[] bytes = System.IO.File.ReadAllBytes(filenmpath);
            seessionnm = "ExcelGstr3B";
            // The key is fixed, so a second export in the same session replaces the first. The
            // client receives filenm and this key to pass to DownloadTempleteFile_Commn.
            Session[seessionnm] = bytes;

            returnJson = "{\"status\":\"success\",\"data\":{\"filenm\":\"" + filenm + "\",\"seessionnm\":\"" + seessionnm + "\"}}";
        }
        catch (Exception exp)
        {
            returnJson = "{\"status\":\"failed\", \"data\":\"" + exp.Message + "\"}";
        }

        writeToEnd(returnJson);
    }

    /// <summary>
    /// Loads the return's main data with action get_Gstr_3B_Data and names the result tables by
    /// section. Names are set only when more than seven tables come back; a tenth table, if
    /// present, is named tableyesno.
    /// </summary>
    private DataSet GetGstr3BMainTblData_Ex(int finYear, int period, string codeno)
    {
        DataSet ds = new DataSet();
        try
        {
            CommonFunctions = new ClsComnFunAll();
            object[,] param = new object[3, 2];
            param[0, 0] = "codeno";
            param[0, 1] = codeno;

            param[1, 0] = "period";
            param[1, 1] = period;

            param[2, 0] = "action";
            param[2, 1] = "get_Gstr_3B_Data";
            ds = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B", DB.ID, finYear, param);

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

                if (ds.Tables.Count == 10)
                    ds.Tables[9].TableName = "tableyesno";
            }
        }
        catch (Exception exp)
        {
            throw exp;
        }
        return ds;
    }

    /// <summary>
    /// Reshapes the loaded tables into the layout the Excel export fills: a year/month header, the
    /// client's gstin and name, and copies of sections 3.1, 3.2, 4, 5 and 5.1 with their key
    /// columns removed and zeros blanked.
    /// </summary>
    private DataSet MakeOrg3BTblAsImportExcl(DataSet ds, int finYear, int period, string codeno)
    {
        DataSet imptExcel = new DataSet();
        DataTable dtb = null;
        DataRow dtr = null;

        try
        {
            dtb = new DataTable("yearperiod");
            dtb.Columns.Add("col1", typeof(string));
            dtr = dtb.NewRow();
            // The year label joins the start year with the last two digits of the next year. For
            // example, 2023 gives "2023-" plus "2024".Substring(2), which is "2023-24".
            dtr["col1"] = finYear + "-" + (finYear + 1).ToString().Substring(2);
            dtb.Rows.Add(dtr);

            dtr = dtb.NewRow();
            string strMont = GetMonthNameByVal(period.ToString());
            dtr["col1"] = strMont;
            dtb.Rows.Add(dtr);
            imptExcel.Tables.Add(dtb);

            // Convert.ToString turns a DBNull gstin or name into an empty string, so a missing
            // value leaves a blank cell instead of throwing.
            DataRow ClientNameGst = new EvraNia.Coffice().GetClientDetailDro("Name", codeno, 0);

            dtb = new DataTable("clientinfo");
            dtb.Columns.Add("col1", typeof(string));
            dtr = dtb.NewRow();
            string gstin = Convert.ToString(ClientNameGst["gstin"]);
            dtr["col1"] = gstin;
            dtb.Rows.Add(dtr);

            dtr = dtb.NewRow();
            string cliNm = Convert.ToString(ClientNameGst["name"]);
            dtr["col1"] = cliNm;
            dtb.Rows.Add(dtr);
            imptExcel.Tables.Add(dtb);


            dtb = new DataTable("point_3_1");
            // Copy keeps the source table's name, point_3_1, and leaves ds untouched by the column
            // removals. Removing a column that is not there throws, and the exception reaches the
            // export's catch.
            dtb = ds.Tables["point_3_1"].Copy();
            dtb.Columns.Remove("mst_id");
            dtb.Columns.Remove("id");
            dtb.Columns.Remove("descrip");
            dtb = ReplaceZeroWithEmpty(dtb);
            imptExcel.Tables.Add(dtb);

            dtb = new DataTable("point_3_2");
            dtb = ds.Tables["point_3_2"].Copy();

            // The combined column is placed at index 4 before the source columns are removed. For
            // example, statecode 27 with pos X becomes "27-X".
            DataColumn dcol = dtb.Columns.Add("statecode_pos", typeof(string));
            dcol.SetOrdinal(4);

            for (int i = 0; i < dtb.Rows.Count; i++)
                dtb.Rows[i]["statecode_pos"] = Convert.ToString(dtb.Rows[i]["statecode"]) + "-" + Convert.ToString(dtb.Rows[i]["pos"]);

            dtb.Columns.Remove("mst_id");
            dtb.Columns.Remove("t3_2id");
            dtb.Columns.Remove("sno");
            dtb.Columns.Remove("pos");
            dtb.Columns.Remove("statecode");
            dtb = ReplaceZeroWithEmpty(dtb);
            imptExcel.Tables.Add(dtb);

            dtb = new DataTable("point_4");
            dtb = ds.Tables["point_4"].Copy();
            dtb.Columns.Remove("mst_id");
            dtb.Columns.Remove("id");
            dtb.Columns.Remove("descrip");
            dtb = ReplaceZeroWithEmpty(dtb);
            imptExcel.Tables.Add(dtb);

            dtb = new DataTable("point_5");
            dtb = ds.Tables["point_5"].Copy();
            dtb.Columns.Remove("mst_id");
            dtb.Columns.Remove("id");
            dtb.Columns.Remove("descrip");
            dtb = ReplaceZeroWithEmpty(dtb);
            imptExcel.Tables.Add(dtb);

            dtb = new DataTable("point_5_1");
            dtb = ds.Tables["point_5_1"].Copy();
            dtb.Columns.Remove("mst_id");
            dtb.Columns.Remove("id");
            dtb.Columns.Remove("descrip");
            dtb = ReplaceZeroWithEmpty(dtb);
            imptExcel.Tables.Add(dtb);
        }
        catch (Exception exp)
        {
            throw exp;
        }

        return imptExcel;
    }

    /// <summary>
    /// Streams the bytes saved in the session under seessionnm as a download named filenm.
    /// Response.End stops the request after the write, so nothing else is sent after the file.
    /// </summary>
    private void DownloadTempleteFile_Commn()
    {
        string filenm = requestParams["filenm"];
        string seessionnm = requestParams["seessionnm"];

        byte[] bytes = (byte[])Session[seessionnm];
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + filenm + "\"");
        Response.Flush();
        Response.BinaryWrite(bytes);
        Response.End();
    }

    /// <summary>
    /// Returns a copy of the table in which every cell that is empty, DBNull or numerically zero
    /// becomes DBNull; "0.00" is blanked and "12.5" is kept. Each cell goes through
    /// Convert.ToDecimal, so a single non-numeric value anywhere throws. The catch then returns an
    /// unchanged copy of the whole table.
    /// </summary>
    private DataTable ReplaceZeroWithEmpty(DataTable dt)
    {
        DataTable drt = dt.Copy();

        try
        {
            for (int i = 0; i < drt.Rows.Count; i++)
            {
                for (int k = 0; k < drt.Columns.Count; k++)
                {
                    string coldata = Convert.ToString(drt.Rows[i][k]);
                    Decimal val = string.IsNullOrEmpty(coldata) ? 0 : Convert.ToDecimal(drt.Rows[i][k]);

                    if (val == 0)
                        drt.Rows[i][k] = System.DBNull.Value;
                }
            }
        }
        catch (Exception)
        {
            drt = dt.Copy();
        }

        return drt;
    }
}
