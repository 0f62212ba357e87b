/*
 * Builds refund-application JSON files from form data held in the database and writes them under
 * the site's pdata folder for the session's client and financial year. Each builder first reads
 * the form's rows (query type 49) and turns the plain rows into string members after a gstin,
 * refundRsn and version prefix. For its one grid row it fetches child rows (query type 50) into a
 * statement array. JSON is assembled by string concatenation with a comma after every member, and
 * the last comma is cut once before the closing brace. Each file is named from the client code,
 * FY, FId and SNo plus a form number, recorded through saveFileNameinDatabase, and followed by a
 * success status in the response; the 337 path splits large statements over several files through
 * writeHeaderJson_337 and createandsavejsonfile.
 */
using System;
using EvraNia.Function;
using System.Data;
using System.Data.Common;
using EvraNia;
using GSTExtLib.Sql;
using GSTREFiling;
using Newtonsoft.Json;
using System.Data.SqlClient;
using iTextSharp.text.pdf;
using System.Web;
using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using GstHandler;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{


    /// <summary>
    /// Produces the statement file with refund reason SEZWP from the form whose grid row has ID
    /// 314, reading FY, PTyp, PId, SNo and FId from requestParams and the client code from
    /// Session["GstCodeNo"], then saves it under form number 232 and writes a success status.
    /// </summary>
    private void GetRFD_Parentid314_JSON()
    {

        // The exact value "{" is the test for writing the gstin prefix below, so nothing may be
        // appended before the first non-grid row is handled; if the grid row is visited first, its
        // array goes in and the prefix is never written.
        string datajson = "{";
        // Holds the fpy row's ElementData; fromFp and toFp are converted with whatever value it
        // has when they are reached, so it is still empty if fpy comes after them.
        string PeriodType = "";
        Function fn = new Function();
        Database DataDB = fn.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        // Query type 49 returns the form's element rows with DataType, ID, jsonKey and ElementData
        // columns, which the loop below visits in order.
        DbCommand cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        DataDB.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        DataDB.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        DataDB.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet DsDB = GSTExtLib.Sql.SqlManager.GetDataSet(DataDB, cmd);
        DataSet DsDBChild = null;

        // With no rows, datajson stays "{", the final trim cuts it to an empty string and the file
        // contains only "}".
        if (DsDB.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in DsDB.Tables[0].Rows)
            {
                // Only the grid row with ID 314 fetches child rows, passing its own ID as
                // @ParentID.
                if (dr["DataType"].ToString() == "btngrid" && dr["ID"].ToString() == "314")
                {
                    cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    DataDB.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    DataDB.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    DataDB.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    DataDB.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    DataDB.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    DataDB.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    DataDB.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr["ID"]));
                    DataDB.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    // CommandTimeout is in seconds, so the child query may run up to 400 seconds;
                    // the saved value is put back right after the call.
                    int cmdtimeoutt = cmd.CommandTimeout;
                    cmd.CommandTimeout = 400;
                    DsDBChild = GSTExtLib.Sql.SqlManager.GetDataSet(DataDB, cmd);
                    cmd.CommandTimeout = cmdtimeoutt;
                    if (DsDBChild.Tables[0].Rows.Count > 0)
                    {
                        int cnt = 0;

                        // The table takes the grid row's jsonKey as its name, and that name
                        // decides below whether any entries are built; any key other than stmt04
                        // gives an empty array.
                        DsDBChild.Tables[0].TableName = dr["jsonKey"].ToString();
                        // j advances only when a row is kept, because RemoveAt shifts the next row
                        // into index j. cnt is set to 1 for each row and the column loop never
                        // changes it, so the removal test is met only for a single-column table,
                        // and then every row is dropped.
                        for (int j = 0; j < DsDBChild.Tables[0].Rows.Count; )
                        {
                            cnt = 1;
                            for (int c = 0; c < DsDBChild.Tables[0].Columns.Count; c++)
                            {
                                string colname = DsDBChild.Tables[0].Columns[c].ColumnName;

                                if (colname != "flag")
                                {
                                    // Only these four date columns are rewritten as dd-MM-yyyy. If
                                    // parsing fails, the cell is cleared.
                                    if (colname == "idt" || colname == "sbdt" || colname == "egmrefdt" || colname == "brcfircdt")
                                    {
                                        // The result is judged by its dd-MM-yyyy text: a value
                                        // equal to DateTime.MinValue formats as "01-01-0001" and
                                        // takes the else branch, while any other value is stored
                                        // back as two-digit day, two-digit month and four-digit
                                        // year.
                                        DateTime dd;
                                        Handler.HandlerCommon.TryParseDateTime(DsDBChild.Tables[0].Rows[j][c].ToString(), out dd);
                                        if (dd.ToString("dd-MM-yyyy") != "01-01-0001")
                                            DsDBChild.Tables[0].Rows[j][c] = dd.ToString("dd-MM-yyyy");
                                        else
                                            DsDBChild.Tables[0].Rows[j][c] = DBNull.Value;
                                    }
                                }
                            }
                            if (cnt == DsDBChild.Tables[0].Columns.Count)
                                DsDBChild.Tables[0].Rows.RemoveAt(j);
                            else
                                j++;
                        }

                        string stmt = "";

                        #region for Services export data

                        // view.ToTable gives a separate copy of the cleaned table; entries are
                        // read from the copy while the table name is still read from the original.
                        System.Data.DataView view = new System.Data.DataView(DsDBChild.Tables[0]);
                        GSTR9CComman _GSTR9CCommon = new GSTR9CComman();

                        DataTable dtNew = view.ToTable();
                        // sno is the row's position in the copy plus one, not a count of written
                        // entries: if only rows 0 and 2 have an invoice number, the entries get
                        // sno 1 and 3.
                        for (int J = 0; J < dtNew.Rows.Count; J++)
                        {
                            if (DsDBChild.Tables[0].TableName == "stmt04")
                            {
                                if (dtNew.Rows[J]["inum"].ToString() != "")
                                {
                                    #region for create string
                                    // The comma goes before every entry except the first one
                                    // written, so an empty stmt means no entry yet.
                                    if (stmt != "")
                                        stmt += ",";
                                    // Text fields are placed inside quotes as stored, while val,
                                    // txval, iamt and cess go through TryConvertToDouble and are
                                    // written unquoted as numbers.
                                    stmt += "{\"sno\":" + (J + 1) + ",\"docType\":\"" + dtNew.Rows[J]["docType"] + "\",\"rGstin\":\"" + dtNew.Rows[J]["rGstin"] + "\",\"inum\":\"" + dtNew.Rows[J]["inum"] + "\",\"idt\":\"" + dtNew.Rows[J]["idt"] + "\",\"val\":" + _GSTR9CCommon.TryConvertToDouble(dtNew.Rows[J]["val"]) + ",\"sbnum\":\"" + dtNew.Rows[J]["sbnum"] + "\",\"sbdt\":\"" + dtNew.Rows[J]["sbdt"] + "\",\"txval\":" + _GSTR9CCommon.TryConvertToDouble(dtNew.Rows[J]["txval"]) + ",\"iamt\":" + _GSTR9CCommon.TryConvertToDouble(dtNew.Rows[J]["iamt"]) + ",\"cess\":" + _GSTR9CCommon.TryConvertToDouble(dtNew.Rows[J]["cess"]) + "}";
                                    #endregion
                                }
                            }
                        }
                        #endregion
                        // The array gets a trailing comma like the plain members, and the final
                        // trim removes it if it is the last member.
                        datajson = datajson + "\"" + dr["jsonKey"].ToString() + "\":" + "[" + stmt + "],";
                    }

                }
                else
                {
                    if (datajson == "{")
                    {
                        // The prefix takes the GSTIN column of the client record looked up by name
                        // for the session's code.
                        DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        string jsonkey = "gstin";
                        string value = "";

                        value = dr2["GSTIN"].ToString();
                        datajson = datajson + "\"" + jsonkey + "\":" + "\"" + value + "\"" + ",\"refundRsn\":\"" + "SEZWP" + "\",\"version\":\"" + "2.0" + "\",";

                    }
                    // fpy is only remembered for the period conversion and is never written as a
                    // member.
                    if (dr["jsonKey"].ToString() == "fpy")
                    {
                        PeriodType = dr["ElementData"].ToString();
                    }
                    else if (dr["jsonKey"].ToString() != "OdrNo" && dr["jsonKey"].ToString() != "OdrDt")
                    {
                        // fromFp and toFp are overwritten in the row itself by
                        // GetMonthYearByPeriodName, so the converted text is what gets written
                        // next.
                        if (dr["jsonKey"].ToString() == "fromFp" || dr["jsonKey"].ToString() == "toFp")
                        {
                            dr["ElementData"] = GetMonthYearByPeriodName(dr["ElementData"].ToString(), PeriodType);
                        }
                        // Keys containing "stmt" are left out here because statement data comes
                        // only from the grid row; OdrNo and OdrDt are never written either.
                        if (!dr["jsonKey"].ToString().Contains("stmt"))
                        {
                            datajson = datajson + "\"" + dr["jsonKey"].ToString() + "\":" + "\"" + dr["ElementData"].ToString() + "\"" + ",";
                        }
                    }
                }
            }
        }

        // Cuts the trailing comma after the last member before closing: {"gstin":"X","fromFp":"Y",
        // becomes {"gstin":"X","fromFp":"Y"}.
        datajson = datajson.Substring(0, datajson.Length - 1);
        datajson = datajson + "}";
        // The tree pdata/BrineVik/{FY}/{client} is created one level at a time before writing.
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));
        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());
        // For client code C1, FY 20, FId 7 and SNo 1 this gives OF_C1_20_7_1_232.json.
        string filename = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";
        string FilePath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + filename);
        // WriteAllText replaces an existing file of the same name, so rebuilding the same form
        // overwrites the earlier output.
        System.IO.File.WriteAllText(FilePath, datajson);
        // The 232 passed here matches the suffix already in the file name.
        saveFileNameinDatabase(232, filename, DataDB);
        Response.Write("{\"status\":\"success\"}");
    }

    /// <summary>
    /// Same flow as the 314 builder but for the grid row with ID 330, statement key stmt05 and
    /// refund reason SEZWOP, with a type member on each entry and shipping-bill details only for
    /// type G. The file name also ends in _232, so it overwrites a 314 file built for the same
    /// code, FY, FId and SNo.
    /// </summary>
    private void GetRFD_Parentid330_JSON()
    {
        string datajson = "{";
        string PeriodType = "";
        Function fn = new Function();
        Database DataDB = fn.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        DataDB.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        DataDB.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        DataDB.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet DsDB = GSTExtLib.Sql.SqlManager.GetDataSet(DataDB, cmd);
        DataSet DsDBChild = null;
        if (DsDB.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in DsDB.Tables[0].Rows)
            {
                if (dr["DataType"].ToString() == "btngrid" && dr["ID"].ToString() == "330")
                {
                    cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    DataDB.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    DataDB.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    DataDB.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    DataDB.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    DataDB.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    DataDB.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    DataDB.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr["ID"]));
                    DataDB.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    int cmdtimeoutt = cmd.CommandTimeout;
                    cmd.CommandTimeout = 400;
                    DsDBChild = GSTExtLib.Sql.SqlManager.GetDataSet(DataDB, cmd);
                    cmd.CommandTimeout = cmdtimeoutt;
                    if (DsDBChild.Tables[0].Rows.Count > 0)
                    {
                        int cnt = 0;

                        DsDBChild.Tables[0].TableName = dr["jsonKey"].ToString();
                        // The removal rule matches the 314 builder: cnt stays 1, so rows are
                        // dropped only from a single-column table.
                        for (int j = 0; j < DsDBChild.Tables[0].Rows.Count; )
                        {
                            cnt = 1;
                            for (int c = 0; c < DsDBChild.Tables[0].Columns.Count; c++)
                            {
                                string colname = DsDBChild.Tables[0].Columns[c].ColumnName;

                                if (colname != "flag")
                                {
                                    if (colname == "idt" || colname == "sbdt" || colname == "egmrefdt" || colname == "brcfircdt")
                                    {
                                        DateTime dd;
                                        Handler.HandlerCommon.TryParseDateTime(DsDBChild.Tables[0].Rows[j][c].ToString(), out dd);
                                        if (dd.ToString("dd-MM-yyyy") != "01-01-0001")
                                            DsDBChild.Tables[0].Rows[j][c] = dd.ToString("dd-MM-yyyy");
                                        else
                                            DsDBChild.Tables[0].Rows[j][c] = null;

                                    }
                                }
                            }
                            if (cnt == DsDBChild.Tables[0].Columns.Count)
                                DsDBChild.Tables[0].Rows.RemoveAt(j);
                            else
                                j++;
                        }

                        string stmt = "";

                        #region
                        System.Data.DataView view = new System.Data.DataView(DsDBChild.Tables[0]);
                        GSTR9CComman _GSTR9CCommon = new GSTR9CComman();

                        DataTable dtNew = view.ToTable();
                        for (int J = 0; J < dtNew.Rows.Count; J++)
                        {
                            // Only a table named stmt05 yields entries; sno is again the copy's
                            // row index plus one.
                            if (DsDBChild.Tables[0].TableName == "stmt05")
                            {
                                if (dtNew.Rows[J]["inum"].ToString() != "")
                                {
                                    #region for create string
                                    if (stmt != "")
                                        stmt += ",";
                                    // The entry is left open after type, followed by a space, and
                                    // one of the branches below always closes it with "}".
                                    stmt += "{\"sno\":" + (J + 1) + ",\"docType\":\"" + dtNew.Rows[J]["docType"] + "\",\"inum\":\"" + dtNew.Rows[J]["inum"] + "\",\"idt\":\"" + dtNew.Rows[J]["idt"] + "\",\"val\":" + _GSTR9CCommon.TryConvertToDouble(dtNew.Rows[J]["val"]) + ",\"type\":\"" + dtNew.Rows[J]["type"] + "\" ";
                                    // Type G with a non-empty sbdt adds sbnum and sbdt before
                                    // closing; type G with empty sbdt and every other type close
                                    // at once, so type S gives {...,"type":"S" }.
                                    if (dtNew.Rows[J]["type"].ToString() == "G")
                                    {
                                        if (dtNew.Rows[J]["sbdt"].ToString() != "")
                                        {
                                            stmt += ",\"sbnum\":\"" + dtNew.Rows[J]["sbnum"] + "\",\"sbdt\":\"" + dtNew.Rows[J]["sbdt"] + "\"}";
                                        }
                                        else
                                            stmt += "}";
                                    }
                                    else
                                    {
                                        stmt += "}";
                                    }
                                    #endregion
                                }
                            }
                        }
                        #endregion
                        datajson = datajson + "\"" + dr["jsonKey"].ToString() + "\":" + "[" + stmt + "],";
                    }

                }
                else
                {
                    if (datajson == "{")
                    {
                        DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        string jsonkey = "gstin";
                        string value = "";

                        value = dr2["GSTIN"].ToString();
                        // The header matches the 314 builder apart from the refund reason SEZWOP.
                        datajson = datajson + "\"" + jsonkey + "\":" + "\"" + value + "\"" + ",\"refundRsn\":\"" + "SEZWOP" + "\",\"version\":\"" + "2.0" + "\",";

                    }
                    if (dr["jsonKey"].ToString() == "fpy")
                    {
                        PeriodType = dr["ElementData"].ToString();
                    }
                    else if (dr["jsonKey"].ToString() != "OdrNo" && dr["jsonKey"].ToString() != "OdrDt")
                    {
                        if (dr["jsonKey"].ToString() == "fromFp" || dr["jsonKey"].ToString() == "toFp")
                        {
                            dr["ElementData"] = GetMonthYearByPeriodName(dr["ElementData"].ToString(), PeriodType);
                        }
                        if (!dr["jsonKey"].ToString().Contains("stmt"))
                        {
                            datajson = datajson + "\"" + dr["jsonKey"].ToString() + "\":" + "\"" + dr["ElementData"].ToString() + "\"" + ",";
                        }
                    }
                }
            }
        }

        datajson = datajson.Substring(0, datajson.Length - 1);
        datajson = datajson + "}";
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));
        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());
        string filename = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";
        string FilePath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + filename);
        System.IO.File.WriteAllText(FilePath, datajson);
        saveFileNameinDatabase(232, filename, DataDB);
        Response.Write("{\"status\":\"success\"}");
    }



    /// <summary>
    /// Produces the INVITC statement for the grid row with ID 337 from tables the caller has
    /// loaded: dt holds the detail rows and dt1 the B2C-Small rows to be summed, while DsDBChild is
    /// used only for its table name. Detail entries are split into parts of 9999, each part
    /// repeating the header from writeHeaderJson_337 and saved by createandsavejsonfile with a
    /// running part number.
    /// </summary>
    private void GetRFD_Parentid337_JSON_formorethan10000(DataSet DsDB, DataSet DsDBChild, Database DataDB, DataTable dt, DataTable dt1)
    {
        string datajson = "";
        string refDocNo = "";
        // Counts finished parts: the first part is saved as 0, which createandsavejsonfile maps to
        // form number 232, then 1 and 2 map to 435 and 436.
        int filesno = 0;
        datajson = "{";
        datajson = writeHeaderJson_337(DsDB);
        GSTR9CComman _GSTR9CCommon = new GSTR9CComman();

        // cnt_row is both the next entry's sno and the size check: it starts at 1 and rises once
        // per written detail entry, so after 9999 entries it reaches 10000 and the next pass
        // closes the part.
        int cnt_row = 1;
        foreach (DataRow drd in DsDB.Tables[0].Rows)
        {
            if (drd["DataType"].ToString() == "btngrid" && drd["ID"].ToString() == "337")
            {
                // A single space is written and flushed to the client before the long detail loop,
                // ahead of the status text written at the end.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();


                #region
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    // The check runs before the row is examined, so a part is closed even when the
                    // current row would be skipped; the next qualifying row then opens the new
                    // part with sno 1 and no leading comma.
                    if (cnt_row == 10000)
                    {
                        // Any "},}" left in the text is collapsed back to a single "}".
                        refDocNo = refDocNo.Replace("},}", "}");
                        // The part is closed like the last one: array appended with a comma, comma
                        // trimmed, brace added.
                        datajson = datajson + "\"" + drd["jsonKey"].ToString() + "\":" + "[" + refDocNo + "],";
                        datajson = datajson.Substring(0, datajson.Length - 1);
                        datajson = datajson + "}";

                        createandsavejsonfile(datajson, filesno.ToString(), DataDB);
                        datajson = "{";
                        // The "{" just set is replaced at once by the header text, which already
                        // begins with "{"; each part means another client lookup inside
                        // writeHeaderJson_337.
                        datajson = writeHeaderJson_337(DsDB);
                        cnt_row = 1;
                        refDocNo = "";
                        filesno++;

                    }



                    #region Databind
                    // Detail entries come only from a child table named stmt01A; with any other
                    // name the array holds only the B2C-Small totals added below.
                    if (DsDBChild.Tables[0].TableName == "stmt01A")
                    {
                        // A row is written if it has an inward type, or an outward type other than
                        // B2C-Small; B2C-Small rows in dt are never written one by one, since
                        // their totals come from dt1.
                        if (dt.Rows[j]["istype"].ToString() != "" || (dt.Rows[j]["ostype"].ToString() != "" && dt.Rows[j]["ostype"].ToString() != "B2C-Small"))
                        {

                            #region for create string Inward section
                            // The comma goes before every entry except the first of a part, judged
                            // by cnt_row after its reset to 1.
                            if (cnt_row > 1)
                                refDocNo += ",";
                            string gstin = "";
                            // The client record is fetched for each qualifying row to default stin
                            // to the client's own GSTIN; only the two named inward types use the
                            // row's own stin.
                            DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                            gstin = dr2["GSTIN"].ToString();
                            if (dt.Rows[j]["istype"].ToString() == "Inward Supply from Registered Person" || dt.Rows[j]["istype"].ToString() == "Inward Supplies from ISD")
                                gstin = dt.Rows[j]["stin"].ToString();

                            // The inward members open the object with sno and stop after samt
                            // without a closing brace, leaving room for outward members.
                            if (dt.Rows[j]["istype"].ToString() != "")
                                refDocNo = refDocNo + "{\"sno\":" + cnt_row + ",\"istype\":\"" + dt.Rows[j]["istype"] + "\",\"stin\":\"" + gstin + "\",\"idtype\":\"" + dt.Rows[j]["idtype"] + "\",\"inum\":\"" + dt.Rows[j]["inum"] + "\",\"idt\":\"" + dt.Rows[j]["idt"] + "\",\"portcd\":\"" + dt.Rows[j]["portcd"] + "\",\"val\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["val"]) + ",\"iamt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["iamt"]) + ",\"camt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["camt"]) + ",\"samt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["samt"]) + " ";
                            #endregion

                            #region for create string Outward section
                            if (dt.Rows[j]["ostype"].ToString() != "B2C-Small")
                            {
                                // Outward-only rows open their own object with "{" and so carry no
                                // sno; rows with both parts get a comma after the inward members.
                                // A row with an inward type and ostype B2C-Small keeps only its
                                // inward members.
                                if (dt.Rows[j]["ostype"].ToString() != "" && dt.Rows[j]["istype"].ToString() == "")
                                    refDocNo = refDocNo + "{";
                                else if (dt.Rows[j]["ostype"].ToString() != "" && dt.Rows[j]["istype"].ToString() != "")
                                    refDocNo = refDocNo + ",";

                                if (dt.Rows[j]["ostype"].ToString() != "")
                                {
                                    string odate = "";
                                    odate = dt.Rows[j]["oidt"].ToString();
                                    // For oinum B2COTH the stored oidt is replaced by a fixed
                                    // literal.
                                    if (dt.Rows[j]["oinum"].ToString() == "B2COTH")
                                        odate = "01-07-2017";
                                    refDocNo = refDocNo + "\"ostype\":\"" + dt.Rows[j]["ostype"] + "\",\"odtype\":\"" + dt.Rows[j]["odtype"] + "\",\"oinum\":\"" + dt.Rows[j]["oinum"] + "\",\"oidt\":\"" + odate + "\",\"oval\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["oval"]) + ",\"oiamt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["oiamt"]) + ",\"ocamt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["ocamt"]) + ",\"osamt\":" + _GSTR9CCommon.TryConvertToDouble(dt.Rows[j]["osamt"]);
                                }
                            }
                            #endregion

                            // The closing brace and the sno increment happen only for a row that
                            // opened an object.
                            refDocNo += "}";
                            cnt_row += 1;
                        }
                    }
                    #endregion
                }

                #region create B2C Small
                // Each of the three outward document types gets at most one summed B2C-Small entry
                // built from dt1.
                string[] _odtype = "Invoice/Bill of Entry~Credit Note~Debit Note".Split('~');
                for (int t = 0; t < _odtype.Length; t++)
                {
                    string ostype = "B2C-Small";
                    string odtype = _odtype[t];
                    string oinum = "B2COTH";
                    string oidt = "01-07-2017";
                    double oval = 0;
                    double oiamt = 0;
                    double ocamt = 0;
                    double osamt = 0;


                    // dt1 rows with a matching odtype are summed per amount column: two Credit
                    // Note rows with oval 100 and 50 give oval 150.
                    for (int k = 0; k < dt1.Rows.Count; k++)
                    {
                        double v = 0;
                        if (dt1.Rows[k]["odtype"].ToString() == odtype)
                        {
                            v = _GSTR9CCommon.TryConvertToDouble(dt1.Rows[k]["oval"]);
                            oval += v;

                            v = 0;
                            v = _GSTR9CCommon.TryConvertToDouble(dt1.Rows[k]["oiamt"]);
                            oiamt += v;

                            v = 0;
                            v = _GSTR9CCommon.TryConvertToDouble(dt1.Rows[k]["ocamt"]);
                            ocamt += v;

                            v = 0;
                            v = _GSTR9CCommon.TryConvertToDouble(dt1.Rows[k]["osamt"]);
                            osamt += v;

                        }
                    }

                    // The entry is written only when the four totals add up to more than zero, so
                    // totals that cancel out, such as oval 100 and oiamt -100, produce no entry.
                    if ((oval + oiamt + ocamt + osamt) > 0)
                    {

                        // cnt_row is raised before use, so one sno is skipped: after three detail
                        // entries cnt_row is 4, becomes 5, and the entry gets sno 5. These entries
                        // never trigger a split and all go into the last part.
                        cnt_row += 1;
                        // A leading comma is added only when an entry has already been written.
                        if (refDocNo != "")
                            refDocNo += ",{";
                        else
                            refDocNo += "{";

                        refDocNo += "\"sno\":" + cnt_row + ",\"ostype\":\"" + ostype + "\",\"odtype\":\"" + odtype + "\",\"oinum\":\"" + oinum + "\",\"oidt\":\"" + oidt + "\",\"oval\":" + _GSTR9CCommon.TryConvertToDouble(oval) + ",\"oiamt\":" + _GSTR9CCommon.TryConvertToDouble(oiamt) + ",\"ocamt\":" + _GSTR9CCommon.TryConvertToDouble(ocamt) + ",\"osamt\":" + _GSTR9CCommon.TryConvertToDouble(osamt);
                        refDocNo += "}";
                    }
                }
                #endregion

                #endregion


                refDocNo = refDocNo.Replace("},}", "}");
                // The last part's array is appended and closed the same way as every earlier part.
                datajson = datajson + "\"" + drd["jsonKey"].ToString() + "\":" + "[" + refDocNo + "],";
                datajson = datajson.Substring(0, datajson.Length - 1);
                datajson = datajson + "}";
            }
        }

        // The last part is saved with the current filesno; with no split this is 0, so the file
        // gets form number 232.
        createandsavejsonfile(datajson, filesno.ToString(), DataDB);
        Response.Write("{\"status\":\"success\"}");
    }

    /// <summary>
    /// Builds the opening of each 337 part from every form row except the 337 grid row and returns
    /// it ending in a comma, so the caller can append its array key directly.
    /// </summary>
    private string writeHeaderJson_337(DataSet DsDB)
    {
        string datajson = "{";
        foreach (DataRow dr in DsDB.Tables[0].Rows)
        {
            #region not in condition
            if (dr["DataType"].ToString() != "btngrid" || dr["ID"].ToString() != "337")
            {
                #region not in condition
                // Since datajson starts as "{", the prefix with refund reason INVITC is written on
                // the first row that is not the 337 grid row.
                if (datajson == "{")
                {
                    DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                    string jsonkey = "gstin";
                    string value = "";
                    value = dr2["GSTIN"].ToString();
                    datajson = datajson + "\"" + jsonkey + "\":" + "\"" + value + "\"" + ",\"refundRsn\":\"" + "INVITC" + "\",\"version\":\"" + "2.0" + "\",";
                }
                if (dr["jsonKey"].ToString() == "fpy")
                {
                    // The fpy value goes into a local that is never read, so fpy is left out and
                    // fromFp and toFp are written as stored, without the period conversion done in
                    // the 314 and 330 builders.
                    string PeriodType = dr["ElementData"].ToString();
                }
                else if (dr["jsonKey"].ToString() != "OdrNo" && dr["jsonKey"].ToString() != "OdrDt")
                {
                    // The same exclusions apply as in the other builders: keys containing "stmt",
                    // OdrNo and OdrDt are not written.
                    if (!dr["jsonKey"].ToString().Contains("stmt"))
                    {
                        datajson = datajson + "\"" + dr["jsonKey"].ToString() + "\":" + "\"" + dr["ElementData"].ToString() + "\"" + ",";
                    }
                }
                #endregion
            }
            #endregion
        }

        return datajson;

    }



    /// <summary>
    /// Writes one JSON part under pdata/BrineVik/{FY}/{client}, creating each folder level when
    /// missing, and records the file name through saveFileNameinDatabase with the same form number.
    /// </summary>
    private void createandsavejsonfile(string Datajson, string fc, Database DataDB)
    {
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));
        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());

        // Maps part number to form number: "0" gives 232, "1" gives 435 and "2" gives 436; text
        // that does not parse, or a negative number, also gives 232.
        int FormId = 434;
        int ff = 0;
        int.TryParse(fc, out ff);
        if (ff > 0)
            FormId = FormId + ff;
        else
            FormId = 232;
        // The form number is the file-name suffix, so part 0 shares its name with the 314 and 330
        // files for the same code, FY, FId and SNo.
        string filename = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_" + FormId + ".json";
        string FilePath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + filename);
        // An existing file with this name is overwritten.
        System.IO.File.WriteAllText(FilePath, Datajson);
        saveFileNameinDatabase(FormId, filename, DataDB);
    }
}
