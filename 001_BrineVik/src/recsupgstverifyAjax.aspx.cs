/*
 * Answers AJAX requests named by the "action" value. "getGrdDtl" returns recipient or supplier
 * GSTIN verification rows filtered by status, and "getStatus" looks up the status of one GSTIN.
 * Parameters come from Request.Params. When "api-version" is present, more parameters are read
 * from the request body, including codeno; otherwise codeNo comes from the session. The "year"
 * value chooses the database that getGrdDtl reads. Each branch writes one JSON string and ends the
 * response. populateUniqueGSTIN counts non-deleted rows in a given table that share the codeno and
 * GSTIN, inside the caller's transaction, and throws if any exist.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Data.SqlTypes;

public partial class BrineVik_masterDtl_recsupgstverifyAjax : System.Web.UI.Page
{
    private string action;
    private string codeNo;
    private int finYear;
    /// <summary>
    /// Replaced by whichever action branch runs.
    /// </summary>
    private DataSet resultSet = new DataSet("data");
    NameValueCollection nvc;
    private string responseJSON;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Cache.SetCacheability(HttpCacheability.Server);
        Response.Clear();

        nvc = new System.Collections.Specialized.NameValueCollection(Request.Params);

        // A missing action ends the response here, so nothing below runs.
        if (string.IsNullOrEmpty(nvc["action"]))
        {
            Response.Write(
                "Invalid use of url !");
            Response.End();
        }
        if (!string.IsNullOrEmpty(nvc["api-version"]))
        {
            // Fills nvc with parameters read from the request body.
            GstComFun.ReadParamsFromStream(Request.InputStream, ref nvc);
            codeNo = nvc["codeno"];
        }
        else if (!string.IsNullOrEmpty(Convert.ToString(Session["GstCodeNo"])))
            codeNo = Session["GstCodeNo"].ToString();

        // finYear stays 0 when year is absent; it selects the database.
        if (!string.IsNullOrEmpty(nvc["year"])) finYear = int.Parse(nvc["year"]);
        string conGstn = new Function().GetDatabaseString(GSTExtLib.DB.ID, finYear);

        if (nvc["action"] == "getGrdDtl")
        {
            try
            {
                var dtlType = nvc["dtlType"];
                var vGstnStr = "";
                if (!string.IsNullOrEmpty(nvc["vGstnStr"])) vGstnStr = nvc["vGstnStr"];
                if (string.IsNullOrEmpty(dtlType)) dtlType = "R";
                // A missing FormType session value throws here and lands in the catch, which
                // returns "failed".
                if (Session["FormType"].ToString() == "4") dtlType = "S";

                // Parameter names separated by "~" pair by position with objValue, so @action gets
                // 1.
                string qryStr = "@action~@codeNo~@dtlType~@vGstnStr";
                object[] objValue = new object[] { 1, codeNo, dtlType, vGstnStr };
                resultSet = new dataConnSQL(GSTExtLib.DB.ID, finYear).FillDataset("usp_gst_RecipientsGSTVerify", qryStr, objValue);
                resultSet.DataSetName = "data";
                resultSet.Tables[0].TableName = "recsupDtl";
                DataView dv = resultSet.Tables[0].DefaultView;
                // By default only rows with an empty statustext are shown. An rType of VALID,
                // INVALID or ALL, in any case, overrides this; any other value keeps the default.
                dv.RowFilter = "statustext=''";
                if ((nvc["rType"] ?? "").ToUpper() == "VALID")
                    dv.RowFilter = "statustext='VALID'";
                else if ((nvc["rType"] ?? "").ToUpper() == "INVALID")
                    dv.RowFilter = "statustext='INVALID'";
                else if ((nvc["rType"] ?? "").ToUpper() == "ALL")
                    dv.RowFilter = "";
               
                // ToTable copies only the rows that pass the filter.
                var recsupDtl = dv.ToTable();
                recsupDtl.TableName = "recsupDtl";

                DataSet result = new DataSet();
                result.DataSetName = resultSet.DataSetName;
                result.Tables.Add(recsupDtl);

                JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
                jsonSettings.Formatting = Newtonsoft.Json.Formatting.None;
                jsonSettings.NullValueHandling = NullValueHandling.Include;
                responseJSON = JsonConvert.SerializeObject(result, jsonSettings);
                // Gives {"status":"success", "data":{"recsupDtl":[...]}}.
                responseJSON = "{ \"status\":\"success\", \"data\": " + responseJSON + " }";

            }
            catch (Exception ex)
            {
                // On failure the message is carried under "data", not "msg".
                responseJSON = "{\"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
            }
            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
            // Guards against anything running after the response is ended.
            return;

        }
        if (nvc["action"] == "getStatus")
        {
            string con = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // QType 0 returns two tables. A row in the first table supplies sts and dty; if the
            // first table is empty, a row in the second table marks the GSTIN INVALID.
            resultSet = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0).FillDataset("usp_gst_GSTNoDb", "@QType~@gstin", new Object[] { 0, nvc["gstin"] });
            resultSet.DataSetName = "data";
            if (resultSet.Tables[0].Rows.Count > 0) responseJSON = "{\"status\":\"success\", \"data\":\"" + resultSet.Tables[0].Rows[0]["sts"].ToString() + "\", \"dty\":\"" + resultSet.Tables[0].Rows[0]["dty"].ToString() + "\"}";
            else if (resultSet.Tables[1].Rows.Count > 0) responseJSON = "{\"status\":\"success\", \"data\":\"INVALID\"}";
            else responseJSON = "{\"status\":\"failed\", \"data\":\"Not Get\"}";
            Response.Clear();
            Response.Write(responseJSON);
            Response.End();
        }

    }


    private void populateUniqueGSTIN(SqlConnection sqlCon, SqlTransaction sqlTransaction, string Type, string TableName, string GSTIN, string Id)
    {
        string qry = string.Empty;
        // When Id is given, the row with that AutoId is left out of the count, so an update does
        // not collide with its own record.
        if (string.IsNullOrEmpty(Id))
            qry = "select count(*) from " + TableName + " where codeno = @codeNo and GSTIN_UID = @GSTIN and isnull(is_deleted, 0) <> 1";
        else
            qry = "select count(*) from " + TableName + " where codeno = @codeNo and GSTIN_UID = @GSTIN and isnull(is_deleted, 0) <> 1 and AutoId <> @Id";

        SqlCommand comm = new SqlCommand(qry, sqlCon, sqlTransaction);
        // A null codeNo is matched as an empty string.
        comm.Parameters.AddWithValue("@codeNo", codeNo ?? string.Empty);
        comm.Parameters.AddWithValue("@GSTIN", GSTIN ?? string.Empty);
        if (!string.IsNullOrEmpty(Id))
            comm.Parameters.AddWithValue("@Id", Id);
        int intCount = 0;
        // Appending "" turns a null result into an empty string, which parses to 0 and so counts
        // as no match.
        int.TryParse(comm.ExecuteScalar() + "", out intCount);
        if (intCount > 0)
        {
            // Type "R" names a recipient, "S" a supplier, and any other value an e-portal.
            if (Type == "R") throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another receipient.");
            else if (Type == "S") throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another supplier.");
            else throw new Exception("The GSTIN " + GSTIN.ToUpper() + " already belongs to another e-portal.");
        }
    }
}
