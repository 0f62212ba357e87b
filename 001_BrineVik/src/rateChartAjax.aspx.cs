/*
 * Serves AJAX requests for a rate chart of HSN/SAC items, running one branch per action value and
 * answering mostly with JSON built by string concatenation. Page_Load first settles codeNo,
 * finYear and the database names; a session code number wins over a posted codeno. Most branches
 * then call the usp_gst_rateChart procedure with a numeric @action, while setData adds a bulk copy
 * and delItemBulk issues a direct UPDATE. getDaata builds the same action 1 query as getData for
 * the print branch, and the resultSet field is shared by getDaata and the read branches.
 */
using System;
using System.IO;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using EvraNia.CommFunctions;
using EvraNia.Function;
using GstReporting;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public partial class BrineVik_masterDtl_rateChartAjax : System.Web.UI.Page
{
    /// <summary>
    /// Page_Load sets these fields before any branch runs; finYear stays 0 when no year is posted,
    /// and that 0 is passed on to every database lookup.
    /// </summary>
    string action = string.Empty;
    string codeNo = string.Empty;
    string GSTDBName = string.Empty;
    string InvoiceDBName = string.Empty;
    int finYear = 0;
    NameValueCollection nvc;
    string responseJSON;
	/// <summary>
	/// Shared result holder: getDaata, getData, editItm and getItemsAll all write into it, and
	/// getData fills this existing instance rather than a new one.
	/// </summary>
	DataSet resultSet = new DataSet();
    

    /*************************************************************************/
    /********************** Function Defination Start ************************/
    /*************************************************************************/

    #region

    private DataSet getDaata()
    {
        string sqlConnectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);

        // Loads the rate chart rows for the print branch and returns the shared resultSet, or null
        // on any error so the caller reports that nothing is available to print.
        try
        {
            // Parameter names travel as one tilde-separated string matched by position to args;
            // e.g. with findCnt=5 the names become @action~@codeNo~@sorter~@findCnt and args
            // becomes {1, codeNo, sorter, "5"}.
            string sqlParamName = "@action~@codeNo~@sorter";
            object[] args = new object[] { 1, codeNo, nvc["sorter"] };
            // find count if..
            if(!string.IsNullOrEmpty(nvc["findCnt"]))
            {
                sqlParamName = sqlParamName + "~@findCnt";
                // Grows the array by one so the extra value lines up with the name appended just
                // above; the names and the values must always change together.
                Array.Resize(ref args, args.Length + 1);
                args[args.Length - 1] = nvc["findCnt"];
            }

            resultSet = new dataConnSQL(GSTExtLib.DB.ID,finYear).FillDataset("usp_gst_rateChart", sqlParamName, args);
            // Gives the first table the same name that getData uses for its output.
            resultSet.Tables[0].TableName = "tbl_gst_GoodsItem";
        }
        catch (Exception EX)
        {
            // Any failure, including a result with no tables, yields null here rather than an
            // exception.
            resultSet = null;
        }
        return resultSet;
    }
	

    #endregion
    /*************************************************************************/
    /********************** Function Defination End **************************/
    /*************************************************************************/

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // Clears anything already buffered so each branch's write is the only content of the
        // reply.
        Response.Clear();
        // Copies Request.Params (query string, form, cookies and server variables) into a writable
        // collection so values read from the body can be added to it.
        nvc = new NameValueCollection(Request.Params);

        // Clients sending api-version post their parameters in the body; ReadParamsFromStream
        // merges them into nvc before action and year are read below.
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }

        // Without an action, the plain text message is sent and Response.End stops the request.
        if (string.IsNullOrEmpty(nvc["action"]))
        {
            Response.Write("Invalid use of url !");
            Response.End();
        }

        // A non-empty session code number overrides any codeno posted by an api-version client.
        if (Session["GstCodeNo"] != null && !string.IsNullOrEmpty(Session["GstCodeNo"].ToString()))
            codeNo = Session["GstCodeNo"].ToString();

        // int.Parse throws on a non-numeric year; an absent year leaves finYear at 0.
        if (!string.IsNullOrEmpty(nvc["year"])) finYear = int.Parse(nvc["year"]);
        string sqlConnectionString = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);
        GSTDBName = new Function().GetDatabaseName(sSoftwares.SOFT_GST, finYear);
        InvoiceDBName = new Function().GetDatabaseName(21, finYear);
        /*************************************************************************/
        /********************** action Method Defination Start *******************/
        /*************************************************************************/

        #region
        /*****************************************************************/
        if (nvc["action"] == "print")
        {
            // Builds an RTF rate chart from the same rows getData returns, headed by the name from
            // GetPinfoData; StatusString ends up holding either the report text or an E01 message.
            var StatusString = "";
            GstPrintReport objDb = new GstPrintReport();
            var resultSet1 = getDaata();
            var DS_Header = new GstFun().GetPinfoData(codeNo, finYear);
            var _m_name = "";

            // If no header row exists, the name stays empty and the report is still built.
            if (DS_Header.Tables["tblgst"].Rows.Count > 0)
                _m_name = DS_Header.Tables["tblgst"].Rows[0]["M_Pname"].ToString();


            if (resultSet1 != null)
            {
                if (resultSet1.Tables[0].Rows.Count > 0)
                {
                    StatusString = "";
                    var cl_year = "";
                    // ffyear is optional and is passed to the report as is; when it is absent, an
                    // empty string is passed.
                    if (!string.IsNullOrEmpty(nvc["ffyear"])) cl_year = nvc["ffyear"].ToString();
                    // The template clt.rtf is read from the WordReport folder under the current
                    // page's physical directory.
                    StatusString = objDb.print_RateChart(Server.MapPath(".\\WordReport") + @"\clt.rtf", resultSet1, _m_name, cl_year);
                }
                else StatusString = "E01 There is no record available to print";
            }
            else StatusString = "E01 There is no record available to print";
            // UtilInstal defaults to 1; any other value also stores the file name and the report
            // text in Session. Both paths write StatusString and end the response.
            var utilInst = "1";
            if (nvc["UtilInstal"] != null) utilInst = nvc["UtilInstal"].ToString();
            if (utilInst == "1")
            {
                Response.Write(StatusString);
                Response.End();
            }
            else
            {
                Session["sFilename"] = "clt.rtf";
                Session["sRtfVal"] = StatusString;
                Response.Clear(); Response.Write(StatusString); Response.End();
            }
        }
        /**************************************************************/
        /**************** HSN/SAC code validation *******************/
        /**************************************************************/
        else if (nvc["action"] == "validatecode")
        {
            // Checks one HSN/SAC code with action 9, sending DBNull for @codeNo and the posted
            // code as @hsnCode.
            using (var con = new SqlConnection(sqlConnectionString))
            {
                con.Open();
                var cmd = new SqlCommand("usp_gst_rateChart", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", 9));
                cmd.Parameters.Add(new SqlParameter("@codeNo", DBNull.Value));
                cmd.Parameters.Add(new SqlParameter("@hsnCode", nvc["code"])); 
                string retVal = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID,finYear, cmd);
                con.Close();

                // The scalar is expected as success@value; e.g. "success@ABC" gives data ABC,
                // while any other result reports an invalid code.
                if (retVal.StartsWith("success@"))
                {
                    // Split keeps only the second segment, so "success@A@B" returns just A.
                    retVal = retVal.Split('@')[1];
                    retVal = "{ \"status\": \"success\", \"data\": \"" + retVal + "\" }";
                }
                else
                    retVal = "{ \"status\": \"failed\", \"data\": \"Invalid HSN/SAC code !\" }";

                Response.Clear();
                Response.Write(retVal);
                Response.End();
            }
        }
        /**************************************************************/
        /**************** Put HSN Rate Data ***************************/
        /**************************************************************/
        else if (nvc["action"] == "setData")
        {
            var postdata = string.Empty;
            // The table name and the column names must match the destination table, because the
            // bulk copy below maps each column to a destination column of the same name and writes
            // to GSTDBName.dbo.tbl_gst_GoodsItem.
            var dataTable = new DataTable("tbl_gst_GoodsItem");

            dataTable.Columns.AddRange(new DataColumn[] {
                new DataColumn("CodeNo", typeof(string)),
                new DataColumn("ApplicableStatus", typeof(string)),
                new DataColumn("RowType", typeof(string)),
                new DataColumn("HSNChapterCode", typeof(string)),
                new DataColumn("ItemName", typeof(string)),
                new DataColumn("IGSTRate", typeof(decimal)),
                new DataColumn("CGSTRate", typeof(decimal)),
                new DataColumn("SGSTRate", typeof(decimal)),
                new DataColumn("CESSRate", typeof(decimal)),
                new DataColumn("Unit", typeof(string)),
                new DataColumn("ApplicableFrom", typeof(DateTime)),
                new DataColumn("ApplicableUpto", typeof(DateTime)),
                new DataColumn("ItemType", typeof(int)),
                new DataColumn("updateDate", typeof(DateTime))
            });

            // These defaults fill columns that the JSON never supplies, so every inserted row
            // carries the current code number, status Y and row type item.
            dataTable.Columns["CodeNo"].DefaultValue = codeNo;
            dataTable.Columns["ApplicableStatus"].DefaultValue = "Y";
            dataTable.Columns["RowType"].DefaultValue = "item";

            try
            {
                using (Stream receiveStream = Request.InputStream)
                {
                    var readStream = new StreamReader(receiveStream);
                    postdata = readStream.ReadToEnd();
                }

                // The body must be a JSON array of item objects; any other shape fails the cast
                // and is reported through the catch below.
                var jsonData = (JArray)JsonConvert.DeserializeObject(postdata);
                foreach(var obj in jsonData)
                {
                    // Appending an empty string turns a missing or null token into "", so a row is
                    // kept when at least one of these nine fields has text, and wholly blank rows
                    // are skipped.
                    if( !string.IsNullOrEmpty(obj["HSNChapterCode"] + "") ||
                        !string.IsNullOrEmpty(obj["ItemName"] + "") ||
                        !string.IsNullOrEmpty(obj["IGSTRate"] + "") ||
                        !string.IsNullOrEmpty(obj["CGSTRate"] + "") ||
                        !string.IsNullOrEmpty(obj["SGSTRate"] + "") ||
                        !string.IsNullOrEmpty(obj["CESSRate"] + "") ||
                        !string.IsNullOrEmpty(obj["Unit"] + "") ||
                        !string.IsNullOrEmpty(obj["ApplicableFrom"] + "") ||
                        !string.IsNullOrEmpty(obj["ApplicableUpto"] + "")
                    )
                    {
						// A kept row must have an item name; the throw aborts the whole batch
						// before the database is touched, so none of the rows are saved.
						if(string.IsNullOrEmpty(obj["ItemName"] + "")) 
						{
						   throw (new Exception("Item name can not be left blank"));
						}
						
                        var row = dataTable.NewRow();

                        // Each column is set only when its value is non-empty, and skipped columns
                        // stay DBNull; a non-numeric rate or an unparsable date throws and fails
                        // the whole batch.
                        if (obj["HSNChapterCode"] != null && !string.IsNullOrEmpty(obj["HSNChapterCode"].ToString()))
                            row["HSNChapterCode"] = obj["HSNChapterCode"].ToString();

                        if (obj["ItemName"] != null && !string.IsNullOrEmpty(obj["ItemName"].ToString()))
                            row["ItemName"] = obj["ItemName"].ToString();

                        if (obj["IGSTRate"] != null && !string.IsNullOrEmpty(obj["IGSTRate"].ToString()))
                            row["IGSTRate"] = Convert.ToDecimal(obj["IGSTRate"].ToString());

                        if (obj["CGSTRate"] != null && !string.IsNullOrEmpty(obj["CGSTRate"].ToString()))
                            row["CGSTRate"] = Convert.ToDecimal(obj["CGSTRate"].ToString());

                        if (obj["SGSTRate"] != null && !string.IsNullOrEmpty(obj["SGSTRate"].ToString()))
                            row["SGSTRate"] = Convert.ToDecimal(obj["SGSTRate"].ToString());

                        if (obj["CESSRate"] != null && !string.IsNullOrEmpty(obj["CESSRate"].ToString()))
                            row["CESSRate"] = Convert.ToDecimal(obj["CESSRate"].ToString());

                        if (obj["Unit"] != null && !string.IsNullOrEmpty(obj["Unit"].ToString()))
                            row["Unit"] = obj["Unit"].ToString();

                        if (obj["ApplicableFrom"] != null && !string.IsNullOrEmpty(obj["ApplicableFrom"].ToString()))
                            row["ApplicableFrom"] = Convert.ToDateTime(obj["ApplicableFrom"].ToString());

                        if (obj["ApplicableUpto"] != null && !string.IsNullOrEmpty(obj["ApplicableUpto"].ToString()))
                            row["ApplicableUpto"] = Convert.ToDateTime(obj["ApplicableUpto"].ToString());

                        // ItemType is stored only when it is positive, so 0 or a negative value
                        // leaves it DBNull; a value outside the Int16 range throws.
                        if (obj["ItemType"] != null && !string.IsNullOrEmpty(obj["ItemType"].ToString()))
                            if(Convert.ToInt16(obj["ItemType"].ToString()) > 0)
                                row["ItemType"] = Convert.ToInt16(obj["ItemType"].ToString());

                        // updateDate is stamped with the server's current time only when update
                        // parses as true ("True" or "true"); any other text leaves it DBNull.
                        if (obj["update"] != null)
                        {
                            bool isUpdate = false;
                            bool.TryParse(obj["update"] + "", out isUpdate);
                            if (isUpdate) row["updateDate"] = DateTime.Now;
                        }

                        dataTable.Rows.Add(row);
                    }
                }

                // Commits the built rows in the table before it is handed to the bulk copy.
                dataTable.AcceptChanges();
            }
            catch (Exception EX)
            {
                // Parse and validation errors end the request here with a failed status, so the
                // procedure call and the insert below never run for a bad batch.
                responseJSON = "{ \"status\": \"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(EX.Message) + "\" }";
                Response.Clear();
                Response.Write(responseJSON);
                Response.End();
            }

            using (SqlConnection con = new SqlConnection(sqlConnectionString))
            {
                con.Open();
                try
                {
                    var cmd = new SqlCommand("usp_gst_rateChart", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Action 8 is executed for this code number before the insert, and both steps
                    // share one try, so an error in either one gives the failed status.
                    cmd.Parameters.Add(new SqlParameter("@action", 8));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, finYear, cmd);

                    using (SqlBulkCopy sbc = new SqlBulkCopy(con))
                    {
                        foreach (DataColumn col in dataTable.Columns)
                            sbc.ColumnMappings.Add(col.ColumnName, col.ColumnName);

                        // The destination is qualified with the GST database name for finYear, so
                        // the rows go to that database by a three-part name.
                        sbc.DestinationTableName = GSTDBName + ".dbo." + dataTable.TableName;
                        // The timeout is in seconds.
                        sbc.BulkCopyTimeout = 1000;
                        sbc.WriteToServer(dataTable);
                        sbc.Close();
                    }

                    responseJSON = "{ \"status\": \"success\" }";
                }
                catch (Exception EX)
                {
                    responseJSON = "{ \"status\": \"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(EX.Message) + "\" }";
                }
                finally
                {
                    con.Close();
                }
            }

            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Get HSN Rate Data ***************************/
        /**************************************************************/
        else if (nvc["action"] == "getData")
        {
            // Action 1 lists the rows for codeNo using the posted sorter; findCnt is added only
            // when it is posted, the same way getDaata does it.
            try
            {
                using (SqlConnection con = new SqlConnection(sqlConnectionString))
                {
                    con.Open();

                    var cmd = new SqlCommand("usp_gst_rateChart", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", 1));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@sorter", nvc["sorter"]));
                    if (!string.IsNullOrEmpty(nvc["findCnt"])) cmd.Parameters.Add(new SqlParameter("@findCnt", nvc["findCnt"]));
                    // Fill adds the result to the shared resultSet, and its first table is renamed
                    // just below.
                    new dataConnSQLGST().Fill(cmd, resultSet);

                    con.Close();
                }
                resultSet.Tables[0].TableName = "tbl_gst_GoodsItem";

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;
                // Serializing a DataSet gives an object keyed by table name, e.g.
                // {"tbl_gst_GoodsItem":[{...}]}, and null columns are kept as null.
                responseJSON = JsonConvert.SerializeObject(resultSet, jsonSettings);
                responseJSON = "{\"status\":\"success\", \"data\": " + responseJSON + "}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Save HSN Rate Data **************************/
        /**************************************************************/
        else if (nvc["action"] == "saveItem")
        {
            try
            {
                // Every value comes from nvc; itemType must be present, because Trim is called on
                // it directly below.
                string hsnCode = nvc["hsnCode"];
                string hsnName = nvc["itemName"];
                string itemType = nvc["itemType"];
                string igstRate = nvc["igstRate"];
                string cgstRate = nvc["cgstRate"];
                string sgstRate = nvc["sgstRate"];
                string cessRate = nvc["cessRate"];
                string dateFrom = nvc["from"];
                string dateUpto = nvc["upto"];
                string itemUnit = nvc["itemUnit"];
                string autoid = nvc["autoId"];
                int id = 0;
                // A missing or non-numeric autoId becomes 0, and that 0 is passed as @autoId.
                Int32.TryParse(autoid, out id);

                using (SqlConnection con = new SqlConnection(sqlConnectionString))
                {
                    con.Open();

                    var cmd = new SqlCommand("usp_gst_rateChart", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", 2));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", codeNo));
                    cmd.Parameters.Add(new SqlParameter("@hsnCode", hsnCode));
                    cmd.Parameters.Add(new SqlParameter("@itemName", hsnName));
                    // The literal text null (in any case) or a blank value leaves @itemType out of
                    // the call.
                    if (itemType.Trim().ToLower() != "null" && itemType.Trim() != string.Empty)
                        cmd.Parameters.Add(new SqlParameter("@itemType", itemType));
                    cmd.Parameters.Add(new SqlParameter("@Unit", itemUnit));
                    // Rates and dates are sent as text only when they are posted; omitted ones are
                    // left out of the parameter list entirely.
                    if (!string.IsNullOrEmpty(igstRate)) cmd.Parameters.Add(new SqlParameter("@igstRate", igstRate));
                    if (!string.IsNullOrEmpty(cgstRate)) cmd.Parameters.Add(new SqlParameter("@cgstRate", cgstRate));
                    if (!string.IsNullOrEmpty(sgstRate)) cmd.Parameters.Add(new SqlParameter("@sgstRate", sgstRate));
                    if (!string.IsNullOrEmpty(cessRate)) cmd.Parameters.Add(new SqlParameter("@cessRate", cessRate));
                    if (!string.IsNullOrEmpty(dateFrom)) cmd.Parameters.Add(new SqlParameter("@from", dateFrom));
                    if (!string.IsNullOrEmpty(dateUpto)) cmd.Parameters.Add(new SqlParameter("@upto", dateUpto));
                    cmd.Parameters.Add(new SqlParameter("@autoId", id));
                    cmd.Parameters.Add(new SqlParameter("@sorter", nvc["sorter"]));

                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, finYear, cmd);

                    con.Close();
                }

                responseJSON = "{ \"status\":\"success\" }";
            }
            catch (Exception ex)
            {
                responseJSON = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Active/Deactive HSN Rate ********************/
        /**************************************************************/
        else if (nvc["action"] == "activeDeactiveItm")
        {
            try
            {
                string itemid = nvc["id"];
                string subAction = nvc["subaction"];

                // Action 3 sends Y when subaction is exactly active, and N for any other value,
                // including a missing one.
                new dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry("usp_gst_rateChart", "@action~@codeNo~@autoId~@activeORdeactive", new object[] { 
                    3,
                    codeNo,
                    itemid,
                    subAction=="active"?"Y":"N"
                });

                responseJSON = "{\"status\":\"success\"}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();

        }
        /**************************************************************/
        /**************** Get HSN Rate For Edit ***********************/
        /**************************************************************/
        else if (nvc["action"] == "editItm")
        {
            try
            {
                string itemid = nvc["id"];
                // Action 4 fetches one item by id; its table is named tableItem, so the reply's
                // data is {"tableItem":[...]}.
                resultSet = new dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset("usp_gst_rateChart", "@action~@codeNo~@autoId", new object[] { 
                    4,
                    codeNo,
                    itemid
                });
                resultSet.Tables[0].TableName = "tableItem";
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, jsonSettings);
                responseJSON = "{\"status\":\"success\", \"data\": " + responseJSON + "}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Delete HSN Rate Bulk ************************/
        /**************************************************************/
        else if (nvc["action"] == "delItemBulk")
        {
            try
            {
                var postdata = string.Empty;
                using (Stream receiveStream = Request.InputStream)
                {
                    var readStream = new StreamReader(receiveStream);
                    postdata = readStream.ReadToEnd();
                }


                // Expects {"data":[{"autoid_uniqueid":"12_r1"},...]}; the part before the
                // underscore is used as the row's AutoId and the part after it is echoed back.
                var jsonObj = JsonConvert.DeserializeObject(postdata);
                var jsonArrData = (JArray)((JObject)jsonObj).Property("data").Value;

                string deleteId = string.Empty;
                string responseSuccess= string.Empty;
                foreach (var objObr in jsonArrData)
                {
                    var _uid = ((JValue)objObr["autoid_uniqueid"]).ToString();
                    // e.g. 12_r1 and 15_r2 give deleteId ",12,15" and responseSuccess ",{ "id":
                    // "r1" },{ "id": "r2" }", each with a leading comma; long.Parse throws on a
                    // non-numeric prefix and the request fails.
                    deleteId +="," + long.Parse(_uid.Split('_')[0]);
                    responseSuccess += "," + "{ \"id\": \""+_uid.Split('_')[1]+"\" }";
                }
                // Drops the leading comma; with an empty data array the strings are empty,
                // Substring(1) throws and the reply is a failed status.
                deleteId = deleteId.Substring(1);
                responseSuccess = responseSuccess.Substring(1);

                using (SqlConnection con = new SqlConnection(sqlConnectionString))
                {
                    con.Open();
                    try
                    {
                        // Marks the rows deleted by setting isDeleted rather than removing them,
                        // and only rows with the session's code number are affected.
                        var sql = "UPDATE tbl_gst_GoodsItem SET isDeleted = 1 WHERE CodeNo = @codeNo AND AutoId IN(" + deleteId + ")";
                        var cmd = new SqlCommand(sql, con);
                        cmd.CommandType = CommandType.Text;
                        cmd.Parameters.AddWithValue("@codeNo", codeNo);
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception ex) { throw ex; }
                    finally
                    {
                        con.Close();
                    }
                }

                // On success, the ids taken after the underscores are echoed back as a JSON array.
                responseJSON = "{ \"status\":\"success\", \"data\": [" + responseSuccess + "] }";
            }
            catch (Exception ex)
            {
                responseJSON = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Delete HSN Rate *****************************/
        /**************************************************************/
        else if (nvc["action"] == "delItm")
        {
            try
            {
                string itemid = nvc["id"];
                // Action 5 also passes the year, so year must be posted here; int.Parse throws
                // without it.
                new dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry("usp_gst_rateChart", "@action~@codeNo~@year~@autoId", new object[] { 
                    5,
                    codeNo,
                    int.Parse(nvc["year"]),
                    itemid
                });

                responseJSON = "{\"status\":\"success\"}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Delete HSN Chapter Code *****************************/
        /**************************************************************/
        else if (nvc["action"] == "delGood")
        {
            try
            {
                string hsnCode = nvc["hsnCode"];

                // Action 6 works on an HSN chapter code rather than an item id.
                new dataConnSQL(GSTExtLib.DB.ID, finYear).ExecNonQry("usp_gst_rateChart", "@action~@codeNo~@hsnCode", new object[] { 
                    6,
                    codeNo,
                    hsnCode
                });

                responseJSON = "{\"status\":\"success\"}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        /**************************************************************/
        /**************** Get Item List FROM Invoice ******************/
        /**************************************************************/
        else if (nvc["action"] == "getItemsAll")
        {
            try
            {
                string hsnCode = nvc["hsnCode"];
                string index = nvc["index"];

                // Action 7 lists items for an HSN code; index is passed through as text, and the
                // reply uses the same table name as getData.
                resultSet = new dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset("usp_gst_rateChart", "@action~@codeNo~@hsnCode~@index", new object[] { 
                    7,
                    codeNo,
                    hsnCode,
                    index
                });
                resultSet.Tables[0].TableName = "tbl_gst_GoodsItem";
                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(resultSet, jsonSettings);
                responseJSON = "{\"status\":\"success\", \"data\": " + responseJSON + "}";
            }
            catch (Exception ex)
            {
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }

            Response.Write(responseJSON);
            Response.End();
        }
        

        #endregion
        /*************************************************************************/
        /********************** action Method Defination End *********************/
        /*************************************************************************/
    }
    
    #region 
    /**************************** Private Methods **********************************/
    
    private void CloseRTF(string sFilename, string retval)
    {
        // Clears the buffer, sets the download header and flushes it before writing the text, so
        // the client receives retval as a file named sFilename.
        Response.Clear();
        Response.ContentType = "text/plain";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + sFilename + "\"");
        Response.Flush();
        Response.Write(retval);
        Response.End();
    }

    #endregion
}
