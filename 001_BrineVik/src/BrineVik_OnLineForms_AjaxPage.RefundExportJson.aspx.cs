/*
 * Builds refund export JSON for three statement grids, each method reading a client's form values
 * from the Usp_Gst_Forms_AllFormat procedure and writing the result to disk. Each method runs
 * query type 49 for the form's element rows. Plain rows become string members behind a gstin,
 * refundRsn and version prefix. The one grid row whose ID the method owns (284, 418 or 298) runs
 * query type 50 for detail rows, whose dates are normalised and then rendered into an array by
 * hand. Every top-level member is concatenated with a trailing comma that is trimmed once at the
 * end. All three read Session["GstCodeNo"] and the FY, PTyp, PId, SNo and FId request values,
 * write the same OF_..._232.json name under pdata/BrineVik/<FY>/<client code>, record it with
 * saveFileNameinDatabase and reply with a success status.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using EvraNia;
using EvraNia.Function;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data.Common;
using RTFDoc;
using Excel;
using GSTREFiling;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using GstHandler;
using System.Security.Cryptography;
using System.Net.Security;
using GstReporting;
using Handler;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page
{

    /// <summary>
    /// Builds the EXPWOP, version 3.0 export, in which grid 284's stmt03 rows become goods (G) and
    /// services (S) invoice objects, each optionally followed by a realisation object.
    /// </summary>
    private void GetRFD_Parentid284_JSON()
    {
        // str_Json doubles as a marker: while it is still exactly "{", no member has been written
        // and the gstin/refundRsn/version prefix is still due.
        string str_Json = "{";
        // Holds the fpy element's value. fromFp and toFp are converted with it, so fpy has to come
        // before them in the query-49 row order, or they are converted against "".
        string base_period_quarter = "";
        // This one connection serves both procedure calls and the saveFileNameinDatabase call at
        // the end.
        Database dbConnection = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        // Query type 49 returns the form's element rows. The code reads their DataType, ID,
        // jsonKey and ElementData columns, and each row becomes either a header member or the
        // trigger for the grid query.
        dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        // Session["GstCodeNo"] must be set, because the indexer gives null for a missing key and
        // ToString on it throws; the request values below must hold integers for Convert.ToInt32.
        dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet dsSrc = GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd);
        DataSet dsDest = null;
        // With no element rows nothing is appended, and the trim at the end turns "{" into "", so
        // the file then holds just "}".
        if (dsSrc.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr_data in dsSrc.Tables[0].Rows)
            {
                // Only a btngrid row with ID 284 fetches details. A btngrid row with any other ID
                // falls into the else branch like a plain value, where a jsonKey containing stmt
                // adds nothing.
                if (dr_data["DataType"].ToString() == "btngrid" && dr_data["ID"].ToString() == "284")
                {
                    // Query type 50 takes the grid row's ID as @ParentID, with the same client,
                    // year, period, serial and form filters as query 49, and returns that grid's
                    // detail rows.
                    cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    dbConnection.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr_data["ID"]));
                    dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
					// The timeout is raised to 400 seconds for this query only and restored right
					// after; the command object is replaced on the next grid row in any case.
					int old = cmd.CommandTimeout; cmd.CommandTimeout = 400;
                    dsDest= GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd); cmd.CommandTimeout = old;
                    // An empty detail result adds no member at all, so the key is absent from the
                    // output rather than written as an empty array.
                    if (dsDest.Tables[0].Rows.Count > 0)
                    {
                        int hasNull = 0;
                        // Renaming the table to the row's jsonKey is what lets the rendering loop
                        // below pick its format by TableName.
                        dsDest.Tables[0].TableName = dr_data["jsonKey"].ToString();
                        // The index advances only when a row is kept. RemoveAt shifts later rows
                        // down by one, so the same index has to be read again. A row is removed
                        // when hasNull equals the column count, and hasNull is reset to 1 for
                        // every row.
                        for (int id = 0; id < dsDest.Tables[0].Rows.Count; )
                        {
                            hasNull = 1;
                            for (int cols = 0; cols < dsDest.Tables[0].Columns.Count; cols++)
                            {
                                string colname = dsDest.Tables[0].Columns[cols].ColumnName;
                                if (colname != "flag")
                                {
                                    // Four date columns are rewritten as dd-MM-yyyy text. A value
                                    // parsed as 15 March 2019 becomes "15-03-2019". One left at
                                    // DateTime.MinValue formats as 01-01-0001 and becomes DBNull,
                                    // which concatenates as an empty string in the JSON.
                                    if ((colname == "idt") || (colname == "sbdt") || (colname == "egmrefdt") || (colname == "brcfircdt"))
                                    {
                                        DateTime date_vals;
                                        HandlerCommon.TryParseDateTime(dsDest.Tables[0].Rows[id][cols].ToString(), out date_vals);
                                        if (date_vals.ToString("dd-MM-yyyy") == "01-01-0001")
                                            dsDest.Tables[0].Rows[id][cols] = DBNull.Value;
                                        else
                                            dsDest.Tables[0].Rows[id][cols] = date_vals.ToString("dd-MM-yyyy");
                                    }
                                }
                            }
                            if (hasNull == dsDest.Tables[0].Columns.Count)
                            {
                                dsDest.Tables[0].Rows.RemoveAt(id);
                            }
                            else
                            {
                                id = id + 1;
                            }
                        }
                        // Collects the array elements without brackets; they are wrapped in [ ]
                        // together with the key once all rows are done.
                        string jsonString = "";
                        DataView view = dsDest.Tables[0].DefaultView;
                        GSTREFiling.GSTR9CComman obj = new GSTREFiling.GSTR9CComman();
                        // ToTable copies the DefaultView. No sort or filter is set on it here, so
                        // dt has the same rows in the same order, and the positions used for sno
                        // match the table.
                        DataTable dt = view.ToTable();
                        for (int id = 0; id < dt.Rows.Count; id++)
                        {
                            // Only a stmt03 grid is rendered here; any other grid key ends up as
                            // "key":[] because jsonString stays empty.
                            if (dsDest.Tables[0].TableName == "stmt03")
                            {
                                // A row with an empty type emits no invoice but can still emit a
                                // realisation object below. sno is id + 1, the row's position in
                                // dt, so skipped rows still use up a number: rows G, empty, S give
                                // sno 1 and 3.
                                if (dt.Rows[id]["type"].ToString() != "")
                                {
                                    // The separator goes before every G or S entry once anything
                                    // has been written to the array.
                                    if (jsonString != "" && (dt.Rows[id]["type"].ToString() == "G" || dt.Rows[id]["type"].ToString() == "S"))
                                        jsonString += ",";
                                    if (dt.Rows[id]["type"].ToString() == "G")
                                    {
                                        // The goods object: inum is trimmed and upper-cased, so "
                                        // inv-7 " becomes "INV-7". val and fobValue are written
                                        // unquoted from TryConvertToDouble, and the other fields
                                        // are quoted as they stand.
                                        jsonString = jsonString + "{\""
                                        + "inum"
                                        + "\":\""
                                        + dt.Rows[id]["inum"].ToString().Trim().ToUpper()
                                        + "\",\""
                                        + "idt"
                                        + "\":\""
                                        + (dt.Rows[id]["idt"])
                                        + "\",\""
                                        + "val"
                               + "\":" + obj.TryConvertToDouble(dt.Rows[id]["val"])
                                        + ",\""
                                        + "type"
                                        + "\":\""
                                        + (dt.Rows[id]["type"])
                                        + "\",\""
                                        + "sbpcode"
                                        + "\":\""
                                        + (dt.Rows[id]["sbpcode"])
                                        + "\",\""
                                        + "sbnum"
                                        + "\":\""
                                        + (dt.Rows[id]["sbnum"])
                                        + "\",\""
                                        + "sbdt"
                                        + "\":\""
                                        + (dt.Rows[id]["sbdt"])
                                        + "\",\""
                                        + "fobValue"
                             + "\":" + obj.TryConvertToDouble(dt.Rows[id]["fobValue"])
                                        + ",\""
                                        + "egmref"
                                        + "\":\""
                                        + (dt.Rows[id]["egmref"])
                                        + "\",\""
                                        + "egmrefdt"
                                        + "\":\""
                                        + (dt.Rows[id]["egmrefdt"])
                                        + "\",\""
                                        + "sno"
                                        + "\":" + (id + 1)
                                        + ",\""
                                        + "docType"
                                        + "\":\""
                                        + (dt.Rows[id]["docType"])
                                        + "\"}";
                                    }
                                    else if (dt.Rows[id]["type"].ToString() == "S")
                                    {
                                        // The services object carries only the invoice fields.
                                        // Unlike the goods branch, inum here is written without
                                        // trimming or upper-casing.
                                        jsonString += "{\""
                                        + "inum"
                                        + "\":\""
                                        + (dt.Rows[id]["inum"])
                                        + "\",\""
                                        + "idt"
                                        + "\":\""
                                        + (dt.Rows[id]["idt"])
                                        + "\",\""
                                        + "val"
                                + "\":" + obj.TryConvertToDouble(dt.Rows[id]["val"])
                                        + ",\""
                                        + "type"
                                        + "\":\""
                                        + (dt.Rows[id]["type"])
                                        + "\",\""
                                        + "sno"
                                        + "\":" + (id + 1)
                                        + ",\""
                                        + "docType"
                                        + "\":\""
                                        + (dt.Rows[id]["docType"])
                                        + "\"}";
                                    }
                                }
                                // A non-empty realisation number adds a separate object to the
                                // same array. It has its own leading comma when the array is not
                                // empty, and the same sno as the invoice on that row.
                                if (dt.Rows[id]["brcfircnum"].ToString().Trim() != "")
                                {
                                    jsonString = jsonString + (jsonString != "" ? "," : "") + "{\""
                                   + "sno"
                                   + "\":" + (id + 1)
                                       + ",\""
                                       + "brcfircnum"
                                       + "\":\""
                                       + (dt.Rows[id]["brcfircnum"].ToString().Trim())
                                       + "\",\""
                                       + "brcfircdt"
                                       + "\":\""
                                       + (dt.Rows[id]["brcfircdt"])
                                       + "\",\""
                                       + "brcfircval"
                                       + "\":" + obj.TryConvertToDouble(dt.Rows[id]["brcfircval"])
                                       + "}";
                                }
                            }
                        }
                        // Wraps the collected elements with the grid's key and a trailing comma.
                        // Two objects give "stmt03":[{...},{...}], and the final trim relies on
                        // this comma form.
                        str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":[" + jsonString + "],";
                    }
                }
                else
                {
                    // The prefix takes GSTIN from the client detail row for the session code, with
                    // refundRsn fixed to EXPWOP and version to 3.0. It is added only while
                    // str_Json is still "{", so it is written once, before the first plain member,
                    // and only if no grid array came first.
                    if (str_Json== "{")
                    {
                        DataRow dr_company_data = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        str_Json = str_Json + "\"" + "gstin" + "\":\"" + dr_company_data["GSTIN"].ToString() + "\",\"refundRsn\":\"EXPWOP\",\"version\":\"3.0\",";
                    }
                    // fpy is never written to the output; it only seeds base_period_quarter for
                    // the fromFp/toFp conversion.
                    if (dr_data["jsonKey"].ToString() == "fpy")
                        base_period_quarter = dr_data["ElementData"].ToString();
                    else
                    {
                        // OdrNo and OdrDt are left out of the export.
                        if (!(dr_data["jsonKey"].ToString() == "OdrNo" || dr_data["jsonKey"].ToString() == "OdrDt"))
                        {
                            // The converted value is stored back into the DataRow, so the line
                            // below writes the GetMonthYearByPeriodName result instead of the raw
                            // period name.
                            if (dr_data["jsonKey"].ToString() == "fromFp" || dr_data["jsonKey"].ToString() == "toFp")
                                dr_data["ElementData"] = GetMonthYearByPeriodName(dr_data["ElementData"].ToString(), base_period_quarter);
                            // Keys containing stmt are not written here; grid arrays are added
                            // only through the query-50 path above.
                            if (!(dr_data["jsonKey"].ToString().Contains("stmt")))
                            str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":\"" + dr_data["ElementData"].ToString() + "\",";
                        }
                    }
                }

            }
        }

        // Drops the last character, which is the trailing comma of the final member, before
        // closing: {"gstin":"X","fromFp":"Y", becomes {"gstin":"X","fromFp":"Y"}.
        int last = str_Json.Length - 1;
        str_Json = str_Json.Substring(0, last);
        str_Json += "}";

        // Each directory level is checked and created in turn, giving
        // pdata/BrineVik/<year>/<client code>. The file is written only after these directories
        // exist.
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        // The name joins the client code, FY, FId and SNo with a fixed _232 suffix. The other two
        // builders use the same name, so any run for the same values replaces the file left by
        // another.
        string name = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";
        string FullPath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + name);
        // WriteAllText creates the file or overwrites an existing one with the new JSON.
        System.IO.File.WriteAllText(FullPath, str_Json);
        // The same fixed 232 passes to the database record along with the file name.
        saveFileNameinDatabase(232, name, dbConnection);
        // The success reply is reached only after the file write and the database record; an
        // exception earlier leaves this method without writing a reply.
        Response.Write("{\"status\":\"success\"}");
    }

    /// <summary>
    /// Builds the EXPWP, version 2.0 export, in which each stmt02 row of grid 418 that has a
    /// realisation number yields a realisation object followed by an invoice object with its tax
    /// amounts.
    /// </summary>
    private void GetRFD_Parentid418_JSON()
    {
        // Same marker use as the other builders: an exact "{" means the header prefix is still
        // due.
        string str_Json = "{";
        // Receives the fpy value; fromFp and toFp below are converted against it, so the row order
        // from query 49 matters here too.
        string base_period_quarter = "";
        Database dbConnection = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        // The same query-49 element lookup as in the without-tax builder, filtered by session
        // client and request values.
        dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet dsSrc = GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd);
        DataSet dsDest = null;
        if (dsSrc.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr_data in dsSrc.Tables[0].Rows)
            {
                // Only the btngrid row with ID 418 triggers the detail query; other rows take the
                // plain-value branch.
                if (dr_data["DataType"].ToString() == "btngrid" && dr_data["ID"].ToString() == "418")
                {
                    // Query type 50 fetches this grid's rows, with the grid's ID as @ParentID.
                    cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    dbConnection.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr_data["ID"]));
                    dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
					// The 400-second timeout applies to the detail query only and is put back
					// right after.
					int old = cmd.CommandTimeout; cmd.CommandTimeout = 400;
                    dsDest = GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd); cmd.CommandTimeout = old;
                    // Zero detail rows add no member, so the stmt02 key is then absent from the
                    // file.
                    if (dsDest.Tables[0].Rows.Count > 0)
                    {
                        int hasNull = 0;
                        // The table takes the grid's jsonKey so that the stmt02 check below
                        // matches on TableName.
                        dsDest.Tables[0].TableName = dr_data["jsonKey"].ToString();
                        // Removal keeps the index in place because RemoveAt shifts the next row
                        // into it; kept rows move the index on by one.
                        for (int id = 0; id < dsDest.Tables[0].Rows.Count; )
                        {
                            hasNull = 1;
                            for (int cols = 0; cols < dsDest.Tables[0].Columns.Count; cols++)
                            {
                                string colname = dsDest.Tables[0].Columns[cols].ColumnName;
                                if (colname != "flag")
                                {
                                    // Only idt and brcfircdt are normalised for this grid; other
                                    // columns keep the text query 50 returned.
                                    if (colname == "idt" || colname == "brcfircdt")
                                    {
                                        DateTime date_vals;
                                        HandlerCommon.TryParseDateTime(dsDest.Tables[0].Rows[id][cols].ToString(), out date_vals);
                                        // As in the without-tax builder, a failed parse is blanked.
                                        if (date_vals.ToString("dd-MM-yyyy") == "01-01-0001")
                                            dsDest.Tables[0].Rows[id][cols] = DBNull.Value;
                                        else
                                            dsDest.Tables[0].Rows[id][cols] = date_vals.ToString("dd-MM-yyyy");
                                    }
                                }
                            }
                            if (hasNull == dsDest.Tables[0].Columns.Count)
                            {
                                dsDest.Tables[0].Rows.RemoveAt(id);
                            }
                            else
                            {
                                id = id + 1;
                            }
                        }
                        // Holds the array elements for stmt02, joined by commas and wrapped with
                        // the key after the loop.
                        string jsonString = "";
                        DataView view = dsDest.Tables[0].DefaultView;
                        GSTREFiling.GSTR9CComman obj = new GSTREFiling.GSTR9CComman();
                        // A copy of the unsorted, unfiltered default view, so row positions match
                        // the detail table.
                        DataTable dt = view.ToTable();
                        for (int id = 0; id < dt.Rows.Count; id++)
                        {
                            // Rows with an empty brcfircnum are skipped entirely, yet sno still
                            // counts positions. Rows with numbers "B1", "", "B3" give four objects
                            // with sno 1, 1, 3 and 3.
                            if (dsDest.Tables[0].TableName == "stmt02" && dt.Rows[id]["brcfircnum"].ToString()!="")
                            {
                                if (jsonString != "")
                                    jsonString += ",";
                                // The realisation object ends with its own comma, so the invoice
                                // object for the same row follows it directly and every kept row
                                // adds exactly two elements.
                                jsonString = jsonString + "{\""
                                + "sno"
                                + "\":" + (id + 1).ToString()
                                    + ",\""
                                    + "brcfircnum"
                                    + "\":\""
                                    + (dt.Rows[id]["brcfircnum"])
                                    + "\",\""
                                    + "brcfircdt"
                                    + "\":\""
                                    + (dt.Rows[id]["brcfircdt"])
                                    + "\",\""
                                    + "brcfircval"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["brcfircval"])
                                    + "}"
                                    + ",";
                                // The invoice object repeats the row's sno. val, iamtTxval, iamt
                                // and cess are written unquoted from TryConvertToDouble.
                                jsonString = jsonString + "{\""
                                + "sno"
                                + "\":" + (id + 1).ToString()
                                + ",\""
                                + "docType"
                                + "\":\""
                                + (dt.Rows[id]["docType"])
                                + "\",\""
                                + "inum"
                                + "\":\""
                                + (dt.Rows[id]["inum"])
                                + "\",\""
                                + "idt"
                                + "\":\""
                                + (dt.Rows[id]["idt"])
                                + "\",\""
                                + "val"
                                + "\":" + obj.TryConvertToDouble(dt.Rows[id]["val"])
                                + ",\""
                                + "iamtTxval"
                                + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamtTxval"])
                                + ",\""
                                + "iamt"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamt"])
                                    + ",\""
                                    + "cess"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["cess"])
                                    + "}";
                            }
                        }
                        // Closes the grid as "stmt02":[...], with the trailing comma the final
                        // trim expects.
                        str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":[" + jsonString + "],";
                    }
                }
                else
                {
                    // The header prefix here fixes refundRsn to EXPWP and version to 2.0, with
                    // GSTIN taken from the session client's detail row.
                    if (str_Json == "{")
                    {
                        DataRow dr_company_data = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        str_Json = str_Json + "\"" + "gstin" + "\":\"" + dr_company_data["GSTIN"].ToString() + "\",\"refundRsn\":\"EXPWP\",\"version\":\"2.0\",";
                    }
                    // As in the other builders, fpy only seeds the base period and is not
                    // exported.
                    if (dr_data["jsonKey"].ToString() == "fpy")
                        base_period_quarter = dr_data["ElementData"].ToString();
                    else
                    {
                        // OdrNo and OdrDt are excluded from the output.
                        if (!(dr_data["jsonKey"].ToString() == "OdrNo" || dr_data["jsonKey"].ToString() == "OdrDt"))
                        {
                            // fromFp and toFp are replaced in the DataRow by the
                            // GetMonthYearByPeriodName result before being written.
                            if (dr_data["jsonKey"].ToString() == "fromFp" || dr_data["jsonKey"].ToString() == "toFp")
                                dr_data["ElementData"] = GetMonthYearByPeriodName(dr_data["ElementData"].ToString(), base_period_quarter);
                            // Plain members are written as quoted strings; stmt keys are left to
                            // the grid branch.
                            if (!(dr_data["jsonKey"].ToString().Contains("stmt")))
                                str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":\"" + dr_data["ElementData"].ToString() + "\",";
                        }
                    }
                }
            }
        }

        // Strips the final trailing comma and closes the object; a str_Json still at "{" becomes
        // "}".
        int lastelement = str_Json.Length - 1;
        str_Json = str_Json.Substring(0, lastelement);
        str_Json += "}";

        // The same three-level pdata/BrineVik/<FY>/<client code> directory chain as the other
        // builders, created before the file is written.
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        // The identical OF_..._232.json name as the other builders, so this export replaces
        // whichever of them ran last for the same values.
        string name = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";
        string FullPath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + name);
        System.IO.File.WriteAllText(FullPath, str_Json);
        // The file name is recorded under the same fixed 232 as the other builders.
        saveFileNameinDatabase(232, name, dbConnection);
        // Written only when every step above completed without an exception.
        Response.Write("{\"status\":\"success\"}");
    }

    /// <summary>
    /// Builds the EXPWP, version 2.0 export, in which each stmt02 invoice of grid 298 carries
    /// debit, credit and net amounts and an embedded brcfirc array of realisation entries.
    /// </summary>
    private void GetRFD_Parentid298_JSON()
    {
        // An exact "{" marks that the header prefix has not yet been written.
        string str_Json = "{";
        // Holds the fpy value used to convert fromFp and toFp; fpy must precede them in query 49's
        // rows.
        string base_period_quarter = "";
        Database dbConnection = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        // Element rows for the form; the grid row with ID 298 leads to the detail query and the
        // rest become header members.
        DataSet dsSrc = GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd);
        DataSet dsDest = null;
        if (dsSrc.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr_data in dsSrc.Tables[0].Rows)
            {
                // Only the btngrid row with ID 298 fetches detail rows.
                if (dr_data["DataType"].ToString() == "btngrid" && dr_data["ID"].ToString() == "298")
                {
                    cmd = dbConnection.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    dbConnection.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    dbConnection.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    dbConnection.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    dbConnection.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    dbConnection.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    dbConnection.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    // The grid's own ID becomes @ParentID for query type 50.
                    dbConnection.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr_data["ID"]));
                    dbConnection.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
					// The raised 400-second timeout covers only this detail query.
					int old = cmd.CommandTimeout; cmd.CommandTimeout = 400;
                    dsDest = GSTExtLib.Sql.SqlManager.GetDataSet(dbConnection, cmd); cmd.CommandTimeout = old;
                    // With no detail rows the stmt02 key is left out of the file.
                    if (dsDest.Tables[0].Rows.Count > 0)
                    {
                        int hasNull = 0;
                        dsDest.Tables[0].TableName = dr_data["jsonKey"].ToString();
                        // The index stays put after a removal, since the following row shifts into
                        // it.
                        for (int id = 0; id < dsDest.Tables[0].Rows.Count; )
                        {
                            hasNull = 1;
                            for (int cols = 0; cols < dsDest.Tables[0].Columns.Count; cols++)
                            {
                                string colname = dsDest.Tables[0].Columns[cols].ColumnName;
                                if (colname != "flag")
                                {
                                    // Four date columns are normalised to dd-MM-yyyy text, or to
                                    // DBNull when the parsed value stays at 01-01-0001.
                                    if (colname == "idt" || colname == "sbdt" || colname == "egmrefdt" || colname == "brcfircdt")
                                    {
                                        DateTime date_vals;
                                        HandlerCommon.TryParseDateTime(dsDest.Tables[0].Rows[id][cols].ToString(), out date_vals);
                                        // Same as the with-tax builder: a failed parse is blanked.
                                        if (date_vals.ToString("dd-MM-yyyy") == "01-01-0001")
                                            dsDest.Tables[0].Rows[id][cols] = DBNull.Value;
                                        else
                                            dsDest.Tables[0].Rows[id][cols] = date_vals.ToString("dd-MM-yyyy");
                                    }
                                }
                            }
                            if (hasNull == dsDest.Tables[0].Columns.Count)
                            {
                                dsDest.Tables[0].Rows.RemoveAt(id);
                            }
                            else
                            {
                                id = id + 1;
                            }
                        }
                        string jsonString = "";
                        DataView view = dsDest.Tables[0].DefaultView;
                        GSTREFiling.GSTR9CComman obj = new GSTREFiling.GSTR9CComman();
                        // A same-order copy of the detail rows; the realisation lookup below
                        // indexes it by position.
                        DataTable dt = view.ToTable();
                        for (int id = 0; id < dt.Rows.Count; id++)
                        {
                            // Here brcfirc holds a count of realisation entries, not a number.
                            // Rows where it is empty produce nothing.
                            if (dsDest.Tables[0].TableName == "stmt02" && dt.Rows[id]["brcfirc"].ToString() != "")
                            {
                                if (jsonString != "")
                                    jsonString += ",";
                                // The invoice object is built open: after netCess it ends with a
                                // comma and no closing brace, so the brcfirc array can be added as
                                // its last member.
                                jsonString = jsonString + "{\""
                                    + "inum"
                                    + "\":\""
                                    + (dt.Rows[id]["inum"])
                                    + "\",\""
                                    + "idt"
                                    + "\":\""
                                    + (dt.Rows[id]["idt"])
                                    + "\",\""
                                    + "val"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["val"])
                                    + ",\""
                                    + "iamtTxval"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamtTxval"])
                                    + ",\""
                                    + "iamt"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamt"])
                                    + ",\""
                                    + "cess"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["cess"])
                                    + ",\""
                                    + "iamtDb"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamtDb"])
                                    + ",\""
                                    + "cessDb"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["cessDb"])
                                    + ",\""
                                    + "iamtCr"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["iamtCr"])
                                    + ",\""
                                    + "cessCr"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["cessCr"])
                                    + ",\""
                                    + "netIamt"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["netIamt"])
                                    + ",\""
                                    + "netCess"
                                    + "\":" + obj.TryConvertToDouble(dt.Rows[id]["netCess"])
                                    + ",";
                                // tot_count comes from the brcfirc text; non-numeric text leaves
                                // it at 0 through int.TryParse, and the object is then closed
                                // without an array.
                                int count = 0; int tot_count = 0;
                                int.TryParse(dt.Rows[id]["brcfirc"].ToString(), out tot_count);
                                // The entries come from rows id through id + tot_count - 1 of dt.
                                // A brcfirc of "3" at row 2 reads rows 2, 3 and 4. The outer loop
                                // still visits rows 3 and 4 on its own and renders them as
                                // invoices if their brcfirc is non-empty.
                                for (; count < tot_count; count++)
                                {
                                    // The first entry opens the "brcfirc" array. Each entry has
                                    // only the number and date, with no value field.
                                    if (count == 0)
                                    {
                                        jsonString += "\"" + "brcfirc" + "\":" + "[";
                                        jsonString = jsonString
                                        + "{\""
                                        + "brcfircnum"
                                        + "\":\""
                                        + (dt.Rows[id + count]["brcfircnum"])
                                        + "\",\""
                                        + "brcfircdt"
                                        + "\":\""
                                        + (dt.Rows[id + count]["brcfircdt"])
                                        + "\"}";
                                    }
                                    else
                                    {
                                        // Later entries are prefixed with a comma, so the array
                                        // has no trailing comma before the closing bracket.
                                        jsonString = jsonString
                                        + ",{\""
                                        + "brcfircnum"
                                        + "\":\""
                                        + (dt.Rows[id + count]["brcfircnum"])
                                        + "\",\""
                                        + "brcfircdt"
                                        + "\":\""
                                        + (dt.Rows[id + count]["brcfircdt"])
                                        + "\"}";
                                    }
                                }
                                // This closes both the "brcfirc" array and the invoice object. The
                                // invoice object was left open with a trailing comma so that the
                                // array could become its last member. With no realisation rows,
                                // that trailing comma is dropped and only the object is closed.
                                jsonString = (tot_count > 0 ? jsonString + "]" : jsonString.TrimEnd(',')) + "}";
                            }
                        }
                        // Wraps the invoices as "stmt02":[...], ending in the comma that the final
                        // trim removes when this is the last member.
                        str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":[" + jsonString + "],";
                    }
                }
                else
                {
                    // Adds the GSTIN plus the fixed EXPWP reason and 2.0 version, once, ahead of
                    // the first plain member.
                    if (str_Json == "{")
                    {
                        DataRow dr_company_data = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        str_Json = str_Json + "\"" + "gstin" + "\":\"" + dr_company_data["GSTIN"].ToString() + "\",\"refundRsn\":\"EXPWP\",\"version\":\"2.0\",";
                    }
                    // fpy sets the base period and is not exported.
                    if (dr_data["jsonKey"].ToString() == "fpy")
                        base_period_quarter = dr_data["ElementData"].ToString();
                    else
                    {
                        // OdrNo and OdrDt are skipped.
                        if (!(dr_data["jsonKey"].ToString() == "OdrNo" || dr_data["jsonKey"].ToString() == "OdrDt"))
                        {
                            // Period names are turned into the GetMonthYearByPeriodName result in
                            // place, before the write below.
                            if (dr_data["jsonKey"].ToString() == "fromFp" || dr_data["jsonKey"].ToString() == "toFp")
                                dr_data["ElementData"] = GetMonthYearByPeriodName(dr_data["ElementData"].ToString(), base_period_quarter);
                            if (!(dr_data["jsonKey"].ToString().Contains("stmt")))
                            str_Json = str_Json + "\"" + dr_data["jsonKey"].ToString() + "\":\"" + dr_data["ElementData"].ToString() + "\",";
                        }
                    }
                }
            }
        }

        // Drops the trailing comma of the last member, then closes the JSON object.
        int lastelement = str_Json.Length - 1;
        str_Json = str_Json.Substring(0, lastelement);
        str_Json += "}";

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        // This name matches the other two builders, so every variant writes the same file for a
        // given client, year, form and serial.
        string name = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";
        string FullPath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + name);
        // Overwrites any existing file at this path.
        System.IO.File.WriteAllText(FullPath, str_Json);
        // Records the file name with the fixed 232, as the other builders do.
        saveFileNameinDatabase(232, name, dbConnection);
        // The success reply follows the write and the database record; it carries no file name or
        // path.
        Response.Write("{\"status\":\"success\"}");
    }
}
