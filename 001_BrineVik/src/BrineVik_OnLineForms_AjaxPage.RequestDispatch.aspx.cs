/*
 * Answers AJAX calls for the online forms. Page_Load reads the integer RequestID from the query
 * string, runs exactly one switch case and writes plain text or JSON straight to the response.
 * Nearly every case keys its stored-procedure calls on the session value GstCodeNo plus query
 * values such as FY, PTyp, PId, FId and SNo. Some cases also read, write or delete files under
 * ~/pdata. Cases 8 and 18 leave a result in the application Cache under the caller's CKey, and
 * case 10 later reads that entry once and removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

using EvraNia.Function;
using GSTExtLib.Sql;
using Newtonsoft.Json;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page
{
    /// <summary>
    /// Dispatch point for every request. A missing RequestID makes Convert.ToInt32(null) return 0,
    /// which matches no case, so the response body stays empty. An empty or non-numeric RequestID
    /// throws FormatException before any case runs.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Disables caching of the response so repeated identical GETs, such as the case 10 poll,
        // reach the server instead of reusing an earlier answer.
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        // The query collection is stored in the class field requestParams before the switch, so
        // other members of the class can read the same values.
        requestParams = Request.QueryString;
        int qryType = Convert.ToInt32(requestParams["RequestID"]);
        switch (qryType)
        {
            // Builds two tables with FillGrid and FillList, lets sComposition adjust them, and
            // returns both as one JSON DataSet.
            case 1:
                DataTable DT = FillGrid();
                DataTable DT1 = FillList();
                // Both tables are passed by ref, so sComposition may replace either one; DT and
                // DT1 must be read only after it returns.
                sComposition(ref DT, ref DT1);
                DataSet DSNew = new DataSet();
                // Copy lets each table be added here even if the original already belongs to
                // another DataSet, which DataSet.Tables.Add would reject.
                DSNew.Tables.Add(DT.Copy());
                DSNew.Tables.Add(DT1.Copy());
                // Json.NET writes a DataSet as one JSON object with one property per table, each
                // holding an array of row objects.
                string test = JsonConvert.SerializeObject(DSNew);
                Response.Write(test);
                break;
            // Returns a remark, the text of HtmlBuilder and the Tabs value as one hand-built JSON
            // object for the form and serial number in FId and SNo.
            case 2:
                // The class fields SrNo and FormId are set before LoadSubLinks and MasterData run,
                // so both calls see this request's values.
                SrNo = Convert.ToInt32(requestParams["SNo"]);
                FormId = Convert.ToInt32(requestParams["FId"]);
                LoadSubLinks();
                string remk = "";
                DataSet DS3 = MasterData();
                // The remark comes from the first row of the first table only; when no table or
                // row comes back, remk stays an empty string.
                if (DS3.Tables.Count > 0 && DS3.Tables[0].Rows.Count > 0)
                    remk = Convert.ToString(DS3.Tables[0].Rows[0]["Remark"]);

                string Data = "";
                // Each key and each value goes through SerializeObject on its own, so quotes and
                // backslashes in the remark or the HTML are escaped. The result has the shape
                // {"remark":"…","jsontbl":"…","jsontab":…}.
                Data = "{";
                Data += JsonConvert.SerializeObject("remark");
                Data += ":";
                Data += JsonConvert.SerializeObject(remk);
                Data += ",";
                Data += JsonConvert.SerializeObject("jsontbl");
                Data += ":";
                Data += JsonConvert.SerializeObject(HtmlBuilder.ToString());
                Data += ",";
                Data += JsonConvert.SerializeObject("jsontab");
                Data += ":";
                // Tabs is serialized in whatever JSON shape its own type produces, not forced into
                // a string like the HTML above.
                Data += JsonConvert.SerializeObject(Tabs);
                Data += "}";

                Response.Write(Data);
                break;

            // Saves one element value for a form row through QryTyp 2. No body is written, so the
            // caller only sees whether the request failed.
            case 3: //File Data
                Database dbc = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmdc = dbc.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                dbc.AddInParameter(cmdc, "@QryTyp", DbType.Int32, 2);
                // Session["GstCodeNo"] is null when the session lacks the code, and ToString then
                // throws NullReferenceException; every case that uses the session shares this
                // rule.
                dbc.AddInParameter(cmdc, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                dbc.AddInParameter(cmdc, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                dbc.AddInParameter(cmdc, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                dbc.AddInParameter(cmdc, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                dbc.AddInParameter(cmdc, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                dbc.AddInParameter(cmdc, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                // Id and RowId go through Convert.ToInt16 although the parameters are Int32.
                // Values outside -32768 to 32767 therefore throw OverflowException, and a missing
                // value becomes 0.
                dbc.AddInParameter(cmdc, "@Id", DbType.Int32, Convert.ToInt16(requestParams["Id"]));
                dbc.AddInParameter(cmdc, "@DataIndex", DbType.Int32, Convert.ToInt16(requestParams["RowId"]));

                // Name and Value must be present in the query; a missing one gives null, and
                // ToString throws.
                dbc.AddInParameter(cmdc, "@ElementName", DbType.String, requestParams["Name"].ToString());
                dbc.AddInParameter(cmdc, "@ElementData", DbType.String, requestParams["Value"].ToString());
                // @ElementDataOut is added only when ValueOut is sent, so otherwise the procedure
                // receives no such parameter at all.
                if (requestParams["ValueOut"] != null)
                    dbc.AddInParameter(cmdc, "@ElementDataOut", DbType.String, requestParams["ValueOut"].ToString());

                // Runs the save without a transaction of its own; any error from the procedure
                // surfaces as an exception for this request.
                SqlManager.ExecuteNonQuery(dbc, cmdc);
                break;
            // Returns the single scalar produced by usp_gst_forms_General QryTyp 3 as the raw
            // response text.
            case 4: //File JSON

                Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd = db.GetStoredProcCommand("usp_gst_forms_General");

                db.AddInParameter(cmd, "@QryTyp", DbType.Int32, 3);
                db.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                db.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                db.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                db.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                db.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));

                // ExecuteScalar returns null when the procedure yields no rows, and ToString then
                // throws; a DBNull result turns into an empty string instead.
                string searchquery = db.ExecuteScalar(cmd).ToString();

                Response.Write(searchquery);

                break;

            // Calls usp_gst_forms_General QryTyp 4 for the form and serial number, then answers
            // with an empty body.
            case 5: //Remove Sub links
                Database db2 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd2 = db2.GetStoredProcCommand("usp_gst_forms_General");

                db2.AddInParameter(cmd2, "@QryTyp", DbType.Int32, 4);
                db2.AddInParameter(cmd2, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                db2.AddInParameter(cmd2, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                db2.AddInParameter(cmd2, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                db2.AddInParameter(cmd2, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                db2.AddInParameter(cmd2, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                db2.AddInParameter(cmd2, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                // ADO.NET timeouts are in seconds, so this call may run for five minutes instead
                // of the default 30 seconds.
                cmd2.CommandTimeout = 300;
                SqlManager.ExecuteNonQuery(db2, cmd2);

                // Writes an empty string, so the caller receives a successful response with no
                // content.
                Response.Write("");
                break;
            // Loads a form's element data as JSON. FId 17 takes its own procedure. Every other
            // form reads tables "frms" and "links" from QryTyp 4, after which FId 7, 13 and 14
            // rewrite or drop rows before serialization.
            case 6:
                DataSet ds = new DataSet();
                // This is a string comparison, so only the exact text "17" takes this branch; a
                // value such as "017" falls to the general path.
                if (requestParams["FId"].ToString() == "17")
                {
                    // GSTR10


                    Database db1 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand dbCommand = db1.GetStoredProcCommand("usp_gst_gstr10");
                    db1.AddInParameter(dbCommand, "@QryType", DbType.String, "selectJson");
                    db1.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    // With bSaveJsonFileName false the procedure only selects data; case 13 calls
                    // it with true and a file name.
                    db1.AddInParameter(dbCommand, "@bSaveJsonFileName", DbType.Boolean, false);

                    ds = SqlManager.GetDataSet(db1, dbCommand);

                    // Tables are named by position, so the procedure must return at least six
                    // result sets or this throws IndexOutOfRangeException.
                    ds.Tables[0].TableName = "GSTR10";
                    ds.Tables[1].TableName = "Gstr10_9";
                    ds.Tables[2].TableName = "Gstr10_10";
                    ds.Tables[3].TableName = "Gstr10_11";
                    ds.Tables[4].TableName = "Gstr10_tbl9";
                    ds.Tables[5].TableName = "Gstr10_tbl10";



                }
                else
                {
                    Database db1 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand dbCommand = db1.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    // QryTyp 4 must return at least two tables; the first becomes "frms" and the
                    // second "links".
                    db1.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 4);
                    db1.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db1.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db1.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db1.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db1.AddInParameter(dbCommand, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    db1.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    ds = SqlManager.GetDataSet(db1, dbCommand);

                    ds.Tables[0].TableName = "frms";
                    ds.Tables[1].TableName = "links";

                    // For FId 7, row index 1 decides the layout. ED "Y" rewrites that row and
                    // drops the three rows after it, ED "N" only rewrites it, and any other value
                    // leaves the table unchanged.
                    if (requestParams["FId"] == "7")
                        if (ds.Tables[0].Rows[1]["ED"].ToString() == "Y")
                        {
                            ds.Tables[0].Rows[1]["EN"] = "72";
                            ds.Tables[0].Rows[1]["ED"] = "true";
                            // RemoveAt deletes at once and shifts the next row into index 2, so
                            // three calls remove the rows first found at indexes 2, 3 and 4. The
                            // table needs at least five rows, or this throws.
                            ds.Tables[0].Rows.RemoveAt(2);
                            ds.Tables[0].Rows.RemoveAt(2);
                            ds.Tables[0].Rows.RemoveAt(2);
                        }
                        else if (ds.Tables[0].Rows[1]["ED"].ToString() == "N")
                        {
                            // The "N" case sets EN to a different value from the "Y" case and
                            // keeps all following rows.
                            ds.Tables[0].Rows[1]["EN"] = "73";
                            ds.Tables[0].Rows[1]["ED"] = "true";
                        }
                    // For FId 13, the first row's ED value (tps) chooses which rows stay and which
                    // texts change.
                    if (requestParams["FId"] == "13")
                    {
                        // tps is captured before ED of row 0 is blanked, so the client receives an
                        // empty ED there while the checks below still use the original value.
                        string tps = ds.Tables[0].Rows[0]["ED"].ToString();
                        ds.Tables[0].Rows[0]["ED"] = "";
                        // Only these seven tps values run the filtering loop; 3 and 6 skip it. A
                        // value of 2 also runs the trimming loop further down.
                        if (tps == "1" || tps == "2" || tps == "4" || tps == "5" || tps == "7" || tps == "8" || tps == "9")
                        {
                            // AppRefund stays empty until the row with Id 262 is reached, so rows
                            // before it are never filtered by the Yes/No value.
                            string AppRefund = "";
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                int Ids = Convert.ToInt32(ds.Tables[0].Rows[i]["Id"]);

                                // Delete only marks the row and leaves it in Rows until
                                // AcceptChanges, which keeps index i pointing at the same row
                                // through the loop. Example: rows 262 (ED "No"), 264 and 300 give
                                // AppRefund "No"; 264 is kept and 300 is deleted. With "Yes", only
                                // 264 would be deleted.
                                if (AppRefund == "No" && Ids != 264)
                                    ds.Tables[0].Rows[i].Delete();
                                else
                                    if (AppRefund == "Yes" && Ids == 264)
                                        ds.Tables[0].Rows[i].Delete();
                                    else
                                    {
                                        // Row 49 is dropped when its ED is "0" or empty; continue
                                        // skips the Id 262 check, which could not match this row
                                        // anyway.
                                        if (Ids == 49) if (ds.Tables[0].Rows[i]["ED"].ToString() == "0" || ds.Tables[0].Rows[i]["ED"].ToString() == "")
                                            {
                                                ds.Tables[0].Rows[i].Delete();
                                                continue;
                                            }
                                        // Row 230 gets a CBU text only for tps 9 or 8; for other
                                        // tps values its CBU stays as loaded.
                                        if (Ids == 230)
                                            if (tps == "9")
                                                ds.Tables[0].Rows[i]["CBU"] = "Click to fill the details of documents of outward supplies in case refund is claimed by supplier";
                                            else if (tps == "8")
                                                ds.Tables[0].Rows[i]["CBU"] = "Click to fill details of Tax paid on an intra-State supply which is subsequently held to be inter-State supply and vice versa";
                                    }


                                // Turns row 262 into a button. Its ED is saved into AppRefund
                                // before ED is overwritten with "0", and that saved value also
                                // becomes the CBU text. AppRefund then governs every later row in
                                // the loop.
                                if (Ids == 262)
                                {
                                    AppRefund = ds.Tables[0].Rows[i]["ED"].ToString();
                                    ds.Tables[0].Rows[i]["DT"] = "btnCLK";
                                    ds.Tables[0].Rows[i]["CT"] = "btn";
                                    ds.Tables[0].Rows[i]["CBU"] = AppRefund;
                                    ds.Tables[0].Rows[i]["ED"] = "0";
                                }
                            }
                        }

                        // Trims EN on four rows. This block runs after the loop above, so for tps
                        // 2 it sees the rows that loop already marked deleted.
                        if (tps == "3" || tps == "2")
                        {
                            string sts = "";
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                int Ids = Convert.ToInt32(ds.Tables[0].Rows[i]["Id"]);

                                // Only Ids 34, 39, 44 and 49 fall through to the trim; the default
                                // branch continues to the next row.
                                switch (Ids)
                                {
                                    case 34:
                                    case 39:
                                    case 44:
                                    case 49:
                                        break;
                                    default:
                                        continue;
                                }

                                // Trim removes leading and trailing white space; the trimmed text
                                // is written back into the same row.
                                sts = ds.Tables[0].Rows[i]["EN"].ToString().Trim();
                                ds.Tables[0].Rows[i]["EN"] = sts;
                            }
                        }
                    }
                    // For FId 14, when the row with ID 5 has ED equal to "true" in any letter
                    // case, rows 6 through 19, 106 and 107 are deleted.
                    if (requestParams["FId"] == "14")
                    {
                        // Select returns an empty array when no row has ID 5, and indexing [0]
                        // then throws IndexOutOfRangeException.
                        string tps = ds.Tables[0].Select("ID = 5")[0]["ED"].ToString();
                        if (tps.ToLower() == "true")
                        {
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                int Ids = Convert.ToInt32(ds.Tables[0].Rows[i]["Id"]);

                                // Listed Ids break out of the switch and reach the Delete below;
                                // every other Id continues to the next row.
                                switch (Ids)
                                {
                                    case 6:
                                    case 7:
                                    case 8:
                                    case 9:
                                    case 10:
                                    case 11:
                                    case 12:
                                    case 13:
                                    case 14:
                                    case 15:
                                    case 16:
                                    case 17:
                                    case 18:
                                    case 19:
                                    case 106:
                                    case 107:
                                        break;
                                    default:
                                        continue;
                                }
                                ds.Tables[0].Rows[i].Delete();
                            }
                            ds.Tables[0].AcceptChanges();
                        }
                    }


                }
                // AcceptChanges physically removes the rows marked deleted. Without it they would
                // stay in Rows, and reading their values while serializing throws
                // DeletedRowInaccessibleException.
                ds.Tables[0].AcceptChanges();
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.Formatting = Newtonsoft.Json.Formatting.None;
                // Include writes null values as JSON null, so every column appears in every row
                // object.
                settings.NullValueHandling = NullValueHandling.Include;

                string test6 = JsonConvert.SerializeObject(ds, settings);

                // Appends the JSON to App_Data/logg.txt with a timestamp. Only IOException is
                // swallowed, so a write failure from that exception still lets the response go
                // out.
                try
                {
                    Directory.CreateDirectory(Server.MapPath("~/App_Data"));
                    // The timestamp uses a 12-hour clock with an AM/PM marker; the whole JSON
                    // payload follows on the next line of the log.
                    File.AppendAllText(Server.MapPath("~/App_Data/logg.txt"), "Uplaod Data fromId : " + requestParams["FId"].ToString() + " at " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + " => " + Environment.NewLine + test6 + Environment.NewLine);
                }
                catch (IOException)
                {
                }

                // The client receives the same JSON text that was logged.
                Response.Write(test6);
                break;
            // Returns the "lgpwd" table from usp_gst_forms_General QryTyp 5; case 13 makes the
            // same call.
            case 7:
                Database db3 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd3 = db3.GetStoredProcCommand("usp_gst_forms_General");

                db3.AddInParameter(cmd3, "@QryTyp", DbType.Int32, 5);
                db3.AddInParameter(cmd3, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                DataSet ds31 = SqlManager.GetDataSet(db3, cmd3);
                // Only the first table is renamed; any further tables keep the default names given
                // by the data layer.
                ds31.Tables[0].TableName = "lgpwd";

                JsonSerializerSettings settings3 = new JsonSerializerSettings();
                settings3.Formatting = Newtonsoft.Json.Formatting.None;
                settings3.NullValueHandling = NullValueHandling.Include;

                string test3 = JsonConvert.SerializeObject(ds31, settings3);

                Response.Write(test3);
                break;
            // Records a filing number and date. Case 8 reads them from a Base64 body posted to
            // this page, while 9 and 18 take them from the query. Case 9 saves even when both are
            // empty; cases 8 and 18 save only when both were found.
            case 8:
            case 9:
            case 18:
                string ARN = "";
                string ARNDate = "";
                if (qryType == 8) //GET RESPONSE FROM GSTN URL
                {
                    string data = string.Empty;
                    // The body is read to the end, and the using block disposes the request input
                    // stream afterwards.
                    using (Stream receiveStream = Request.InputStream)
                    { StreamReader readStream1 = new StreamReader(receiveStream); data = readStream1.ReadToEnd(); }
                    if (data != "")
                    {
                        // FromBase64String throws FormatException on malformed input.
                        // Encoding.ASCII turns any byte above 127 into '?', so only the ASCII text
                        // around the markers survives intact.
                        data = Encoding.ASCII.GetString(Convert.FromBase64String(data));
                        string arnMarker = "=\"ARN\">"; string submissionDateMarker = "=\"Submission Date\">";
                        // Takes exactly 15 characters after the ARN marker and 10 after the date
                        // marker. Substring throws ArgumentOutOfRangeException when fewer
                        // characters remain, and a missing marker leaves the value empty.
                        if (data.IndexOf(arnMarker) >= 0) ARN = data.Substring(data.IndexOf(arnMarker) + arnMarker.Length, 15);
                        if (data.IndexOf(submissionDateMarker) >= 0) ARNDate = data.Substring(data.IndexOf(submissionDateMarker) + submissionDateMarker.Length, 10);
                    }
                }
                else if (qryType == 9 || qryType == 18)
                {
                    // FilingDate and FilingTranNo must be present for cases 9 and 18, or ToString
                    // on the missing value throws.
                    ARNDate = requestParams["FilingDate"].ToString();
                    ARN = requestParams["FilingTranNo"].ToString();
                }
                // Truth table: case 9 always saves; cases 8 and 18 save only when ARN and ARNDate
                // are both non-empty. When nothing is saved, no Cache entry is written, so case 10
                // keeps reporting incomplete.
                if (qryType == 9 || (ARN != "" && ARNDate != ""))
                {
                    Database db11 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand cmd11 = db11.GetStoredProcCommand("usp_gst_forms_General");

                    db11.AddInParameter(cmd11, "@QryTyp", DbType.Int32, 6);
                    // Case 9 uses the session's code, while 8 and 18 take codeno from the query,
                    // so those two calls can work without a session value.
                    db11.AddInParameter(cmd11, "@codeno", DbType.String, qryType == 9 ? Session["GstCodeNo"].ToString() : requestParams["codeno"].ToString());
                    db11.AddInParameter(cmd11, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db11.AddInParameter(cmd11, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db11.AddInParameter(cmd11, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db11.AddInParameter(cmd11, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    db11.AddInParameter(cmd11, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    // Cases 8 and 18 convert the date text with
                    // ClsGSTAllForms.ConvertStringDdMmYyyyToDate. Case 9 uses Convert.ToDateTime,
                    // which parses with the server's current culture, or passes null when the date
                    // is empty.
                    if (qryType == 8 || qryType == 18)
                    {
                        ClsGSTAllForms cl = new ClsGSTAllForms();
                        DateTime ARNDateFormat = cl.ConvertStringDdMmYyyyToDate(ARNDate);
                        db11.AddInParameter(cmd11, "@FilingDate", DbType.DateTime, ARNDateFormat);
                    }
                    else if (ARNDate != "")
                        db11.AddInParameter(cmd11, "@FilingDate", DbType.DateTime, Convert.ToDateTime(ARNDate));
                    else
                        db11.AddInParameter(cmd11, "@FilingDate", DbType.DateTime, null);
                    db11.AddInParameter(cmd11, "@FilingTranNo", DbType.String, ARN);

                    SqlManager.ExecuteNonQuery(db11, cmd11);

                    // Stores "date~ARN" under the caller's CKey for case 10 to pick up. The entry
                    // stays until case 10 removes it or the cache evicts it.
                    if (qryType == 8 || qryType == 18)
                    {
                        string cKey = requestParams["CKey"].ToString();
                        Cache[cKey] = ARNDate + "~" + ARN;
                    }
                }
                break;
            // Polls the Cache entry written by case 8 or 18. It returns Complete "1" with the date
            // reformatted and the number when the entry exists; otherwise all three values are
            // empty strings.
            case 10:
                string data1 = "";
                string cKey1 = requestParams["CKey"].ToString();

                string complete = "";
                string filedDate = "";
                string filedNo = "";

                if (Cache[cKey1] != null)
                {
                    complete = "1";
                    string DtNo = Cache[cKey1].ToString();

                    // The cached value has the form date~number, so arr2[0] is the date text and
                    // arr2[1] the filing number.
                    string[] arr2 = DtNo.Split('~');

                    string Dt = arr2[0];
                    string[] arr1 = Dt.Split('/');

                    string mName = "";
                    // The middle '/'-separated part must be numeric, or Convert.ToInt32 throws;
                    // text with no '/' makes arr1[1] throw IndexOutOfRangeException. A number
                    // outside 1 to 12 leaves mName empty.
                    switch (Convert.ToInt32(arr1[1]))
                {
                    case 1:
                        mName = "Jan";
                        break;
                    case 2:
                        mName = "Feb";
                        break;
                    case 3:
                        mName = "Mar";
                        break;
                    case 4:
                        mName = "Apr";
                        break;
                    case 5:
                        mName = "May";
                        break;
                    case 6:
                        mName = "Jun";
                        break;
                    case 7:
                        mName = "Jul";
                        break;
                    case 8:
                        mName = "Aug";
                        break;
                    case 9:
                        mName = "Sep";
                        break;
                    case 10:
                        mName = "Oct";
                        break;
                    case 11:
                        mName = "Nov";
                        break;
                    case 12:
                        mName = "Dec";
                        break;
                }

                    // Example: parts "a", "3" and "b" become "a-Mar-b"; the day and year parts are
                    // copied unchanged.
                    filedDate = arr1[0] + "-" + mName + "-" + arr1[2];

                    filedNo = arr2[1];
                    // Removing the entry means only the first poll that finds it gets the values;
                    // later polls with the same key report incomplete.
                    Cache.Remove(cKey1);
                }

                // Builds {"Complete":…,"FlDt":…,"FlNo":…} by serializing each key and value
                // separately, so each one is escaped on its own.
                data1 = "{";
                data1 += JsonConvert.SerializeObject("Complete");
                data1 += ":";
                data1 += JsonConvert.SerializeObject(complete);
                data1 += ",";
                data1 += JsonConvert.SerializeObject("FlDt");
                data1 += ":";
                data1 += JsonConvert.SerializeObject(filedDate);
                data1 += ",";
                data1 += JsonConvert.SerializeObject("FlNo");
                data1 += ":";
                data1 += JsonConvert.SerializeObject(filedNo);
                data1 += "}";

                Response.Write(data1);
                break;
            // Loads a grid section for parent PrId and appends a one-row "frmsGCSV" table
            // describing any stored CSV file for it.
            case 11:
                Database db6 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd6 = db6.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                db6.AddInParameter(cmd6, "@QryTyp", DbType.Int32, 8);
                db6.AddInParameter(cmd6, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                db6.AddInParameter(cmd6, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                db6.AddInParameter(cmd6, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                db6.AddInParameter(cmd6, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                db6.AddInParameter(cmd6, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                db6.AddInParameter(cmd6, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                db6.AddInParameter(cmd6, "@ParentID", DbType.Int32, Convert.ToInt32(requestParams["PrId"]));

                DataSet ds4 = SqlManager.GetDataSet(db6, cmd6);
                // The procedure must return at least four tables; table 2 stays unnamed because it
                // is read and removed below.
                ds4.Tables[0].TableName = "frmsG";
                ds4.Tables[1].TableName = "frmsGRows";
                ds4.Tables[3].TableName = "frmsGRowsAct";

                DataTable DGCSV = new DataTable();
                DGCSV.TableName = "frmsGCSV";

                // Columns of the one summary row: whether the CSV exists, its file name, the
                // excluded-row count and the UpdateOnly flag.
                DGCSV.Columns.Add("CSV_Exist", typeof(Byte));
                DGCSV.Columns.Add("FlNm", typeof(String));
                DGCSV.Columns.Add("ExculdedRows", typeof(Int32));
                DGCSV.Columns.Add("UpdateOnly", typeof(String));

                String UpdateOnly = "";
                // UpdateOnly starts as "Y" when the fourth table has rows, and as an empty string
                // otherwise.
                if (ds4.Tables[3].Rows.Count > 0)
                    UpdateOnly = "Y";

                // if FormId = 5
                if (Convert.ToInt32(requestParams["FId"]) == 5)
                {

                    // For FId 5 a second QryTyp 4 call on the same Database object reads row Id 4.
                    // Its ED overrides UpdateOnly: exactly "string:072017" gives "N", any other
                    // non-empty text gives "Y", and empty keeps the earlier value.
                    DbCommand cmd21 = db6.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                    db6.AddInParameter(cmd21, "@QryTyp", DbType.Int32, 4);
                    db6.AddInParameter(cmd21, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db6.AddInParameter(cmd21, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db6.AddInParameter(cmd21, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db6.AddInParameter(cmd21, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db6.AddInParameter(cmd21, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    db6.AddInParameter(cmd21, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    DataSet ds21 = SqlManager.GetDataSet(db6, cmd21);

                    // The filter compares Id with the string literal '4'; when no row matches, tps
                    // stays empty and UpdateOnly is unchanged.
                    DataRow[] dratarui = ds21.Tables[0].Select("Id = '" + 4 + "'");
                    string tps = dratarui.Length > 0 ? dratarui[0]["ED"].ToString() : string.Empty;

                    if (tps != "")
                        if (tps == "string:072017")
                            UpdateOnly = "N";
                        else
                            UpdateOnly = "Y";
                }



                // ExculdedRows comes from the first row of table 2 through Convert.ToInt16, so a
                // value outside the Int16 range throws OverflowException.
                int ExculdedRows = 0;
                if (ds4.Tables.Count > 2)
                {
                    if (ds4.Tables[2].Rows.Count > 0)
                        ExculdedRows = Convert.ToInt16(ds4.Tables[2].Rows[0]["ExculdedRows"]);
                    // Removing table 2 shifts "frmsGRowsAct" down to index 2. From here on,
                    // Tables[3] no longer refers to it.
                    ds4.Tables.RemoveAt(2);
                }

                // CSV files Details
                string csvFolderName = "pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/";
                string casId = requestParams["FEX"].ToString();

                // Example: PId "07" passes through Int16 and appears as "7", so the name reads
                // OF_{code}_{FY}_{FId}_{PTyp}_7_{SNo}_{PrId} followed by the FEX text.
                string csvFileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["PTyp"].ToString() + "_" + Convert.ToInt16(requestParams["PId"]).ToString() + "_" + requestParams["SNo"].ToString() + "_" + requestParams["PrId"].ToString() + casId;

                string pth = System.Web.HttpContext.Current.Server.MapPath("~/" + csvFolderName + csvFileName);


                Byte CSV_Exist = 0;
                // When the file is absent, the name is cleared so the client receives an empty
                // FlNm together with CSV_Exist 0.
                if (File.Exists(pth))
                    CSV_Exist = 1;
                else
                    csvFileName = "";

                DGCSV.Rows.Add(CSV_Exist, csvFileName, ExculdedRows, UpdateOnly);

                // The summary table is added last, so it follows the procedure's tables in the
                // JSON.
                ds4.Tables.Add(DGCSV);

                JsonSerializerSettings settings4 = new JsonSerializerSettings();
                settings4.Formatting = Newtonsoft.Json.Formatting.None;
                settings4.NullValueHandling = NullValueHandling.Include;

                string test4 = JsonConvert.SerializeObject(ds4, settings4);

                Response.Write(test4);
                break;
            // Answers "1" when the query Date lies after the server's current local time, and "0"
            // otherwise. Convert.ToDateTime parses with the current culture and throws on
            // unparsable text.
            case 12:
                DateTime val = Convert.ToDateTime(Request.QueryString["Date"].ToString());
                DateTime presentDate = System.DateTime.Now;
                if (val > presentDate)
                {
                    Response.Write("1");
                    break;
                }
                Response.Write("0");
                break;
            // Lists the files belonging to a form as URLs, together with the "lgpwd" table. For
            // FId 17 it also regenerates the GSTR10 JSON file on disk first.
            case 13:
                // CSV File Add FlNm
                Database db4 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd4 = db4.GetStoredProcCommand("usp_gst_forms_General");

                db4.AddInParameter(cmd4, "@QryTyp", DbType.Int32, 5);
                db4.AddInParameter(cmd4, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                DataSet ds41 = SqlManager.GetDataSet(db4, cmd4);
                ds41.Tables[0].TableName = "lgpwd";

                DataSet ds42 = new DataSet();

                // FId 17 uses the fixed yearFolder value below instead of the FY or AssYear
                // parameters for every path it builds.
                if (requestParams["FId"].ToString() == "17")
                {
                    ds42.Tables.Add(ds41.Tables[0].Copy()); // IF ANY CSV

                    // Each directory level is created only when missing; Directory.CreateDirectory
                    // would also build the whole chain in one call.
                    string yearFolder = "2017";

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + yearFolder)))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + yearFolder));

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString())))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString()));
                    string folderPath = Server.MapPath("~/pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString());


                    // The JSON file name depends only on the session code, the fixed year folder
                    // and FId, so every run overwrites the same file.
                    string json = "OF_GSTR10_" + Session["GstCodeNo"].ToString() + "_" + yearFolder + "_" + requestParams["FId"].ToString() + ".json";

                    Database dbGSTR10 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand dbCommandGSTR10 = dbGSTR10.GetStoredProcCommand("usp_gst_gstr10");
                    dbGSTR10.AddInParameter(dbCommandGSTR10, "@QryType", DbType.String, "selectJson");
                    dbGSTR10.AddInParameter(dbCommandGSTR10, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbGSTR10.AddInParameter(dbCommandGSTR10, "@jsonFileName", DbType.String, json);
                    dbGSTR10.AddInParameter(dbCommandGSTR10, "@bSaveJsonFileName", DbType.Boolean, true);

                    // ds here is the local declared in case 6, since all switch sections share one
                    // scope; it is assigned before any use in this case.
                    ds = SqlManager.GetDataSet(dbGSTR10, dbCommandGSTR10);

                    ds.Tables[0].TableName = "GSTR10";
                    ds.Tables[1].TableName = "Gstr10_9";
                    ds.Tables[2].TableName = "Gstr10_10";
                    ds.Tables[3].TableName = "Gstr10_11";

                    JsonSerializerSettings settingsGstr10 = new JsonSerializerSettings();
                    settingsGstr10.Formatting = Newtonsoft.Json.Formatting.None;
                    // Unlike the other serializations in this file, Ignore omits null properties
                    // from the generated file.
                    settingsGstr10.NullValueHandling = NullValueHandling.Ignore;
                    GSTRJson.Gstr10.GSTR10Json gstr = GSTRJson.Gstr10.gstr10JSONGenerate.Generate(ds);
                    string Result = JsonConvert.SerializeObject(gstr, settingsGstr10);
                    string path1 = Server.MapPath("~/pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString() + "/" + json);
                    // WriteAllText creates or overwrites the file with the generated JSON.
                    File.WriteAllText(path1, Result);



                    // The "flcsv" table is added only when at least one of tables 1 to 3 has rows;
                    // otherwise ds42 holds "lgpwd" alone.
                    if (ds.Tables[1].Rows.Count > 0 || ds.Tables[2].Rows.Count > 0 || ds.Tables[3].Rows.Count > 0)
                    {


                        // for GSTR10 json file
                        DataTable dtjson = new DataTable();

                        dtjson.Columns.Add("FlNm", typeof(String));
                        // URLs are built by prefixing the client-supplied Curl value to the
                        // relative folder and file name.
                        string fileUrl = requestParams["Curl"] + "pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString() + "/" + json;

                        DataRow drjson = dtjson.NewRow();
                        drjson["FlNm"] = fileUrl;
                        dtjson.Rows.Add(drjson);


                        // for GSTR10 csv file

                        string csv = ds.Tables[0].Rows[0]["CAC_Certificate"].ToString().Trim();

                        // The CAC_Certificate file URL is added only when table 2 or 3 has rows
                        // and the trimmed column value is non-empty.
                        if (ds.Tables[2].Rows.Count > 0 || ds.Tables[3].Rows.Count > 0)
                            if (!string.IsNullOrEmpty(csv))
                            {


                                fileUrl = requestParams["Curl"] + "pdata/BrineVik/" + yearFolder + "/" + Session["GstCodeNo"].ToString() + "/" + csv;


                                DataRow drcsv = dtjson.NewRow();
                                drcsv["FlNm"] = fileUrl;
                                dtjson.Rows.Add(drcsv);
                            }

                        dtjson.TableName = "flcsv";

                        ds42.Tables.Add(dtjson.Copy());
                    }
                }
                else
                {

                    // QryTyp 13 returns one row per expected file, carrying the ID and Fileext
                    // used to build each file name.
                    DbCommand cmd41 = db4.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                    db4.AddInParameter(cmd41, "@QryTyp", DbType.Int32, 13);
                    db4.AddInParameter(cmd41, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    db4.AddInParameter(cmd41, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    // AssYear, not FY, supplies the financial year and the folder name in this
                    // branch.
                    db4.AddInParameter(cmd41, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["AssYear"]));
                    db4.AddInParameter(cmd41, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));


                    DataSet ds43 = SqlManager.GetDataSet(db4, cmd41);
                    ds43.Tables[0].Columns.Add("FlNm", typeof(String));
                    ds43.Tables[0].TableName = "flcsv";

                    string Id = "", fileName = "", Ext = "";
                    string folderName1 = "pdata/BrineVik/" + requestParams["AssYear"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/";

                    // CntRw is fixed before the loop, so rows appended for extra suffixed files
                    // are never visited themselves.
                    int CntRw = ds43.Tables[0].Rows.Count;

                    for (int i = 0; i < CntRw; i++)
                    {
                        Id = ds43.Tables[0].Rows[i]["ID"].ToString();
                        Ext = ds43.Tables[0].Rows[i]["Fileext"].ToString();

                        // Example: ID 5 with Fileext ".csv" gives
                        // OF_{code}_{AssYear}_{FId}_{SNo}_5.csv.
                        fileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["AssYear"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_" + Id + Ext;

                        string path = System.Web.HttpContext.Current.Server.MapPath("~/" + folderName1 + fileName);
                        // A found file gets its full URL in FlNm. A missing file gets an empty
                        // FlNm, except for ID 232, which probes numbered names instead.
                        if (File.Exists(path))
                        {
                            fileName = requestParams["Curl"] + folderName1 + fileName;
                            ds43.Tables[0].Rows[i]["FlNm"] = fileName;
                        }
                        else
                            if (Id == "232")
                        {
                            // Probes suffixes 1 to 9 as OF_…_{SNo}_{k}_232{ext}. Example: when
                            // files with k 1 and 3 exist, the k 1 URL goes on the current row and
                            // the k 3 URL gets a new row. When only k 3 exists, the new row is
                            // added and the current row's FlNm is left unset.
                            for (int k = 1; k < 10; k++)
                            {
                                fileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["AssYear"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_" + k + "_" + Id + Ext;
                                path = System.Web.HttpContext.Current.Server.MapPath("~/" + folderName1 + fileName);
                                if (File.Exists(path))
                                {
                                    fileName = requestParams["Curl"] + folderName1 + fileName;
                                    DataView dv = ds43.Tables[0].DefaultView;
                                    // Single quotes are doubled so a quote inside the URL does not
                                    // break the RowFilter expression.
                                    dv.RowFilter = "FlNm='" + fileName.Replace("'", "''") + "'";
                                    if (dv.Count > 0)
                                        ds43.Tables[0].Rows[i]["FlNm"] = fileName;
                                    else
                                        if (k == 1)
                                        ds43.Tables[0].Rows[i]["FlNm"] = fileName;
                                    else
                                    {
                                        // Extra files become new rows with the same ID and
                                        // Fileext, so the client sees one row per file.
                                        DataRow dr = ds43.Tables[0].NewRow();
                                        dr["ID"] = Id;
                                        dr["Fileext"] = Ext;
                                        dr["FlNm"] = fileName;
                                        ds43.Tables[0].Rows.Add(dr);
                                    }
                                }
                            }
                        }
                        else
                            ds43.Tables[0].Rows[i]["FlNm"] = "";
                    }

                    // Table order in the response is "lgpwd" first, then "flcsv".
                    ds42.Tables.Add(ds41.Tables[0].Copy()); // IF ANY CSV
                    ds42.Tables.Add(ds43.Tables[0].Copy()); // IF ANY CSV
                }

                // CSV Details


                JsonSerializerSettings settings2 = new JsonSerializerSettings();
                settings2.Formatting = Newtonsoft.Json.Formatting.None;
                settings2.NullValueHandling = NullValueHandling.Include;

                string test1 = JsonConvert.SerializeObject(ds42, settings2);

                Response.Write(test1);
                break;
            // Saves one uploaded file as OF_{code}_{FY}_{FId}_{SNo}_{Id}{ext} under the user's FY
            // folder and records the name as element "FileUpload"+Id.
            case 14:
                string status3 = "error@Not Upload";
                string uploadRoot = Request.Files.Count > 0 ? Server.MapPath("~/pdata/BrineVik") : "";
                string uploadFolder = Request.Files.Count > 0 ? Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()) : "";
                string uploadName = Request.Files.Count > 0 ? "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_" + requestParams["Id"].ToString() + requestParams["ext"].ToString() : "";
                // The file is saved only when a file was posted, the built name has no invalid
                // file-name characters, GstComFun.IsServerScript returns false for it, and the
                // target folder resolves under ~/pdata/BrineVik. Otherwise the response is
                // "error@Not Upload".
                if (Request.Files.Count > 0 && uploadName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && !GstComFun.IsServerScript(uploadName) && IsWithinFolder(uploadRoot, uploadFolder))
                {
                    // Folders are created level by level after the checks pass, so nothing is
                    // created for a rejected upload.
                    if (!Directory.Exists(Server.MapPath("~/pdata")))
                        Directory.CreateDirectory(Server.MapPath("~/pdata"));

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));

                    if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
                        Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

                    string folderPath = uploadFolder;

                    string fileName = uploadName;

                    string path = Path.Combine(folderPath, fileName);
                    // Only the first posted file is saved; HttpPostedFile.SaveAs replaces any file
                    // already at that path.
                    Request.Files[0].SaveAs(path);

                    // The element name joins "FileUpload" with the raw Id text, while @Id receives
                    // that same Id converted through Int16.
                    string nm = "FileUpload" + requestParams["Id"];

                    string folderName = "/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + fileName;

                    Database db31 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand cmd31 = db31.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                    db31.AddInParameter(cmd31, "@QryTyp", DbType.Int32, 2);
                    db31.AddInParameter(cmd31, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db31.AddInParameter(cmd31, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db31.AddInParameter(cmd31, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db31.AddInParameter(cmd31, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db31.AddInParameter(cmd31, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    db31.AddInParameter(cmd31, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    db31.AddInParameter(cmd31, "@Id", DbType.Int32, Convert.ToInt16(requestParams["Id"]));
                    db31.AddInParameter(cmd31, "@DataIndex", DbType.Int32, Convert.ToInt16(requestParams["RowId"]));

                    db31.AddInParameter(cmd31, "@ElementName", DbType.String, nm.ToString());
                    db31.AddInParameter(cmd31, "@ElementData", DbType.String, fileName.ToString());

                    SqlManager.ExecuteNonQuery(db31, cmd31);

                    // On success the response is the saved file name alone, without its folder.
                    status3 = fileName.ToString();
                }

                Response.Write(status3);

                break;
            // Routes to the JSON builder for FId 11, 8 or 10; any other FId writes nothing.
            case 15:
                if (Convert.ToInt32(requestParams["FId"]) == 11) //ITC04
                {
                    GetITC04JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 8) //ITC01
                {
                    GetITC01JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 10) //ITC03
                {
                    GetITC03JSON();
                    break;
                }
                // Reached only when no FId matched, so the response body stays empty.
                break;
            // Saves many elements at once. Each row of the first table in the posted data2 JSON
            // becomes one QryTyp 2 call, always with DataIndex 0.
            case 16: //Save NEW CSV File DATA
                string dataNew = requestParams["data2"].ToString();
                dataNew = System.Web.HttpUtility.UrlDecode(dataNew);

                JsonSerializerSettings settings33 = new JsonSerializerSettings();
                settings33.Formatting = Newtonsoft.Json.Formatting.None;
                settings33.NullValueHandling = NullValueHandling.Ignore;

                // The JSON must have the DataSet shape, an object of named table arrays; each row
                // needs Id, ElementName and ElementData.
                DataSet ds33 = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(dataNew);
                Database dbNew = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                foreach (DataRow dr in ds33.Tables[0].Rows)
                {
                    DbCommand maincmdNew = dbNew.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    dbNew.AddInParameter(maincmdNew, "@QryTyp", DbType.Int32, 2);
                    dbNew.AddInParameter(maincmdNew, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbNew.AddInParameter(maincmdNew, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    dbNew.AddInParameter(maincmdNew, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    dbNew.AddInParameter(maincmdNew, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    dbNew.AddInParameter(maincmdNew, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    dbNew.AddInParameter(maincmdNew, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    dbNew.AddInParameter(maincmdNew, "@Id", DbType.Int32, Convert.ToInt16(dr["Id"]));
                    // Every row is saved at data index 0, unlike case 3, which takes RowId from
                    // the query.
                    dbNew.AddInParameter(maincmdNew, "@DataIndex", DbType.Int32, Convert.ToInt16(0));

                    dbNew.AddInParameter(maincmdNew, "@ElementName", DbType.String, dr["ElementName"].ToString());
                    dbNew.AddInParameter(maincmdNew, "@ElementData", DbType.String, dr["ElementData"].ToString());

                    SqlManager.ExecuteNonQuery(dbNew, maincmdNew);
                }
                // The response is this fixed JSON literal once every row is saved; a failing row
                // throws and stops the rows after it.
                Response.Write("{\"statue\":\"Done\"}");
                break;
            // When GENCSV.txt exists in the application folder, answers "1" and touches nothing.
            // Otherwise it deletes every .csv file in the user's FY folder and answers an empty
            // string.
            case 17: //Check GENCSV FILE EXISTS OR NOT and Delete CSV Files 
                string folderName2 = "BrineVik/";
                string csvName = "GENCSV.txt";
                string pth1 = System.Web.HttpContext.Current.Server.MapPath("~/" + folderName2 + csvName);

                string stt = "";
                if (File.Exists(pth1))
                    stt = "1";
                else
                {

                    string folderName3 = "~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/";
                    string orgginalPath = Server.MapPath(folderName3);

                    string[] fileNames = null;
                    // Files are deleted only when the folder resolves under ~/pdata/BrineVik and
                    // exists; otherwise the response is the same empty string.
                    if (IsWithinFolder(Server.MapPath("~/pdata/BrineVik"), orgginalPath) && Directory.Exists(orgginalPath))
                    {
                        fileNames = Directory.GetFiles(orgginalPath, "*.csv");

                        if (fileNames != null && fileNames.Length > 0)
                        {
                            for (int i = 0; i < fileNames.Length; i++)
                            {
                                FileInfo file = new FileInfo(fileNames[i]);
                                // Only the top level of the folder is searched, so .csv files in
                                // subfolders are kept.
                                File.Delete(orgginalPath + file.Name);
                            }
                        }
                    }
                }

                Response.Write(stt);
                break;
            #region GSTR9 Return Date and Filing Month

            // Returns "returnYear~filingMonth" read from rows ID 5 and ID 4. Only FId 5 and 11
            // pass those IDs to QryTyp 55 and fill the values; other forms get "~" with both parts
            // empty.
            case 19:
                Int32 ID1 = 0, ID2 = 0;
                Int32 FId = Convert.ToInt32(requestParams["FId"]);
                // For other forms, ID1 and ID2 stay 0.
                if (FId == 5 || FId == 11)
                {
                    ID1 = 5;
                    ID2 = 4;
                }
                Database dbGSTR9Date = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmdGSTR9Date = dbGSTR9Date.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@QryTyp", DbType.Int32, 55);
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@ID1", DbType.Int32, ID1);
                dbGSTR9Date.AddInParameter(cmdGSTR9Date, "@ID2", DbType.Int32, ID2);
                
                DataSet dsGSTR9Date = SqlManager.GetDataSet(dbGSTR9Date, cmdGSTR9Date);

                string rtunDate;
                string filingMonth = rtunDate = "";
                // Each row is matched by ID, so the order of the rows in the result does not
                // matter.
                for (int i = 0; i < dsGSTR9Date.Tables[0].Rows.Count; i++)
                {
                    int Ids = Convert.ToInt32(dsGSTR9Date.Tables[0].Rows[i]["ID"]);
                    string tps = dsGSTR9Date.Tables[0].Rows[i]["ED"].ToString();

                    if (FId == 5 || FId == 11)
                        if (Ids == 5)
                        {
                            rtunDate = tps;
                            if (rtunDate != "")
                            {
                                if (FId == 11)
                                {
                                    // For FId 11 only the part before the first '-' is kept, so
                                    // text "N-M" becomes "N".
                                    string[] arrRtun = rtunDate.Split('-');
                                    if (arrRtun.Length > 1)
                                        rtunDate = arrRtun[0];
                                }
                                // The value must be numeric here, or Convert.ToInt32 throws.
                                // Example: text 20 becomes "20-21".
                                rtunDate = rtunDate + "-" + Convert.ToString(Convert.ToInt32(rtunDate) + 1);
                            }
                        }
                        else
                            if (FId == 5 || FId == 11)
                                if (Ids == 4)
                                {
                                    filingMonth = tps;
                                    if (filingMonth != "" && FId == 5)
                                    {
                                        // For FId 5 the two characters at index 7 are passed to
                                        // GetMonthName; the text must be at least 9 characters
                                        // long, or Substring throws.
                                        filingMonth = filingMonth.Substring(7, 2);
                                        filingMonth = GetMonthName(filingMonth);
                                    }
                                }
                }
                // The two parts are joined with '~'; either part may be empty.
                Response.Write(rtunDate + "~" + filingMonth);
                break;
            #endregion


            #region Get Address Detail 

            // Returns the client's address row as JSON. For FId 14 with Id 5 it also saves those
            // address fields as HD elements through QryTyp 56.
            case 20:
                EvraNia.Coffice coffice = new EvraNia.Coffice();

                // The method returns a single DataRow; the JSON sent back is built from the table
                // that contains it.
                DataRow row = coffice.GetClientDetailAddressDro("Address", Session["GstCodeNo"].ToString(), 0, 2);

                if (Convert.ToInt32(requestParams["FId"]) == 14 && Convert.ToInt32(requestParams["Id"]) == 5)
                {

                    // Each field goes through XmlVal, so quotes, ampersands and angle brackets
                    // cannot break the val attribute.
                    string tot = "<HD Id=\"6\" val=\"" + XmlVal(row["flatno"]) + "\" />";
                    tot += "<HD Id=\"7\" FId=\"Name\" val=\"" + XmlVal(row["hno"]) + "\" />";
                    tot += "<HD Id=\"8\" val=\"" + XmlVal(row["bunm"]) + "\" />";
                    tot += "<HD Id=\"9\" val=\"" + XmlVal(row["street"]) + "\" />";
                    tot += "<HD Id=\"10\" val=\"" + XmlVal(row["city"]) + "\" />";
                    tot += "<HD Id=\"11\" val=\"" + XmlVal(row["state"]) + "\" />";
                    tot += "<HD Id=\"12\" val=\"" + XmlVal(row["district"]) + "\" />";
                    tot += "<HD Id=\"13\" val=\"" + XmlVal(row["pin"]) + "\" />";
                    tot += "<HD Id=\"16\" val=\"" + XmlVal(row["mobile"]) + "\" />";
                    tot += "<HD Id=\"18\" val=\"" + XmlVal(row["mailid1"]) + "\" />";
                    tot += "<HD Id=\"19\" val=\"" + XmlVal(row["fax"]) + "\" />";


                    Database dbc1 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                    DbCommand commCol = dbc1.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                    dbc1.AddInParameter(commCol, "@QryTyp", DbType.Int32, 56);
                    dbc1.AddInParameter(commCol, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbc1.AddInParameter(commCol, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    dbc1.AddInParameter(commCol, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    dbc1.AddInParameter(commCol, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    dbc1.AddInParameter(commCol, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    dbc1.AddInParameter(commCol, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    // All the HD elements travel together as one string in @ElementData.
                    dbc1.AddInParameter(commCol, "@ElementData", DbType.String, tot);

                    SqlManager.ExecuteNonQuery(dbc1, commCol);
                }

                // row.Table serializes every row of the table that owns this row, not just this
                // one.
                string Data1 = JsonConvert.SerializeObject(row.Table);

                Response.Write(Data1);
                break;
            #endregion
            // Answers "Filed", "yes" or "No" from QryTyp 8 on usp_gst_forms_General.
            case 21:

                string pageName = "";

                Database db5 = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd5 = db5.GetStoredProcCommand("usp_gst_forms_General");

                db5.AddInParameter(cmd5, "@QryTyp", DbType.Int32, 8);
                db5.AddInParameter(cmd5, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                db5.AddInParameter(cmd5, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));

                db5.AddInParameter(cmd5, "@FormID", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                db5.AddInParameter(cmd5, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                DataSet ds5 = SqlManager.GetDataSet(db5, cmd5);

                // The first else belongs to the inner if. So: table 0 empty gives "No"; table 0
                // with rows and a non-empty Filed in table 1 gives "Filed"; table 0 with rows
                // otherwise gives "yes".
                if (ds5.Tables[0].Rows.Count > 0)
                    if (ds5.Tables[1].Rows.Count > 0 && ds5.Tables[1].Rows[0]["Filed"].ToString() != "")
                        pageName = "Filed";
                    else
                        pageName = "yes";
                else
                    pageName = "No";

                Response.Write(pageName);

                break;
            // Returns district choices for StateCode in table "district" and a current value in
            // table "cval".
            case 22://District
                Database dbpd = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmdpd = dbpd.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                dbpd.AddInParameter(cmdpd, "@QryTyp", DbType.Int32, 57);
                dbpd.AddInParameter(cmdpd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                dbpd.AddInParameter(cmdpd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                dbpd.AddInParameter(cmdpd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                dbpd.AddInParameter(cmdpd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                dbpd.AddInParameter(cmdpd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                dbpd.AddInParameter(cmdpd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                dbpd.AddInParameter(cmdpd, "@StateCode", DbType.String, requestParams["StateCode"].ToString());
                // An Int32 value is passed with DbType.String, so the provider sends it as text.
                dbpd.AddInParameter(cmdpd, "@Id1", DbType.String, Convert.ToInt32(requestParams["Id"]));

                DataSet dspd = SqlManager.GetDataSet(dbpd, cmdpd);
                dspd.Tables[0].TableName = "district";
                dspd.Tables[1].TableName = "cval";

                JsonSerializerSettings settings_pd = new JsonSerializerSettings();
                settings_pd.Formatting = Newtonsoft.Json.Formatting.None;
                settings_pd.NullValueHandling = NullValueHandling.Include;

                string test_pd = JsonConvert.SerializeObject(dspd, settings_pd);
                // An empty serializer result is replaced by "{}", so the caller always receives a
                // JSON object.
                if (test_pd == "")
                    test_pd = "{}";
                Response.Write(test_pd);
                break;
            // Saves a JSON body as XML. Nothing is written to the response, so the caller gets an
            // empty body.
            case 23: //Save XMl Data
                string xmlDataNew = string.Empty;
                using (Stream receiveStream = Request.InputStream)
                {
                    StreamReader readStream1 = new StreamReader(receiveStream); xmlDataNew = readStream1.ReadToEnd();
                }

                // DeserializeXmlNode wraps the JSON under a root element named data; for example
                // {"a":"1"} becomes <data><a>1</a></data>. The body must be a JSON object, or this
                // throws.
                System.Xml.XmlDocument xmlDoc = Newtonsoft.Json.JsonConvert.DeserializeXmlNode(xmlDataNew, "data");
                string dataSetString = xmlDoc.InnerXml;

                Database dbcNew = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand Upscmd = dbcNew.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                dbcNew.AddInParameter(Upscmd, "@QryTyp", DbType.Int32, 58);
                dbcNew.AddInParameter(Upscmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                dbcNew.AddInParameter(Upscmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                dbcNew.AddInParameter(Upscmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                dbcNew.AddInParameter(Upscmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                dbcNew.AddInParameter(Upscmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                dbcNew.AddInParameter(Upscmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                dbcNew.AddInParameter(Upscmd, "@Id", DbType.Int32, Convert.ToInt16(requestParams["Id"]));
                dbcNew.AddInParameter(Upscmd, "@DataIndex", DbType.Int32, Convert.ToInt16(requestParams["RowId"]));

                // The whole XML string travels in one parameter, together with the row identity
                // given by Id and RowId.
                dbcNew.AddInParameter(Upscmd, "@xml", DbType.Xml, dataSetString);
                if (requestParams["ValueOut"] != null)
                    dbcNew.AddInParameter(Upscmd, "@ElementDataOut", DbType.String, requestParams["ValueOut"].ToString());

                SqlManager.ExecuteNonQuery(dbcNew, Upscmd);
                break;

            // Stores the query's Value text as the remark for the form and serial number through
            // QryTyp 9; case 2 reads the remark back.
            case 24://Save Remarks
                Database db1CI = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand com1CI = db1CI.GetStoredProcCommand("usp_gst_forms_General");

                db1CI.AddInParameter(com1CI, "@QryTyp", DbType.Int32, 9);
                db1CI.AddInParameter(com1CI, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                db1CI.AddInParameter(com1CI, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                db1CI.AddInParameter(com1CI, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                db1CI.AddInParameter(com1CI, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                db1CI.AddInParameter(com1CI, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                db1CI.AddInParameter(com1CI, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                db1CI.AddInParameter(com1CI, "@remark", DbType.String, requestParams["Value"].ToString());

                SqlManager.ExecuteNonQuery(db1CI, com1CI);
                break; //end Save Remarks

                #region Refund JSON

            // For FId 13, Refundtype 1 to 5 and 7 to 9 each go to their own JSON builder.
            // Refundtype 6, any other value and any other form fall through to the success
            // literal.
            case 25:
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 1)
                {
                    GetRFD_Parentid418_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 2)
                {
                    GetRFD_Parentid314_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 3)
                {
                    GetRFD_Parentid330_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 4)
                {
                    GetRFD_Parentid284_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 5)
                {
                    GetRFD_Parentid337_JSON();
                    break;
                }

                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 7)
                {
                    GetRFD_Parentid353_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 8)
                {
                    GetRFD_Parentid362_JSON();
                    break;
                }
                if (Convert.ToInt32(requestParams["FId"]) == 13 && Convert.ToInt32(requestParams["Refundtype"]) == 9)
                {
                    GetRFD_Parentid382_JSON();
                    break;
                }
                // Written only when no builder ran; the builders produce their own output.
                Response.Write("{\"status\":\"success\"}");
                break;
            #endregion

            // Serializes the DataSet from FillGrid_icegate as-is, with Json.NET's default
            // settings.
            case 26:
                DataSet DStablevalues = FillGrid_icegate();

                string data112 = JsonConvert.SerializeObject(DStablevalues);

                Response.Write(data112);

                break;
        }
    }

    /// <summary>
    /// Returns true only when path resolves inside baseFolder. A separator is appended to the root
    /// so a sibling that shares the prefix fails. Example: base root\x gives "root\x\"; root\x\y
    /// passes, root\xy fails, and root\x itself fails because it lacks the trailing separator. The
    /// comparison ignores letter case.
    /// </summary>
    private static bool IsWithinFolder(string baseFolder, string path)
    {
        // GetFullPath resolves "." and ".." segments first, so a path that climbs out of the base
        // does not start with the root.
        string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Converts the value with Convert.ToString, so null or DBNull becomes an empty string.
    /// SecurityElement.Escape then replaces &lt;, &gt;, &amp;, " and ' with XML entities for use
    /// inside attribute values.
    /// </summary>
    private static string XmlVal(object value)
    {
        return System.Security.SecurityElement.Escape(Convert.ToString(value));
    }
}
