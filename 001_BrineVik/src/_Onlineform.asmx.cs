/*
 * Builds GST refund JSON documents from form data held in a stored procedure. Each document is
 * saved as a file under ~/pdata/BrineVik/{FY}/{client code}, and its file name is recorded back in
 * the database. Both builders follow the same path: query 49 lists the form's elements, and one
 * btngrid element (ID 362 or 382) is expanded by query 50 into rows that become a JSON array. The
 * remaining elements become flat string properties after a gstin/refundRsn/version header. Every
 * method reads FY, PTyp, PId, SNo and FId from requestParams and the client code from
 * Session["GstCodeNo"], so both must be set before any call. Each builder ends by calling
 * saveFileNameinDatabase and writing {"status":"success"} to the response.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GSTRJson;
using GSTREFiling;
using GSTExtLib.Sql;
using EvraNia;
using EvraNia.Function;

using HtmlAgilityPack;
using Handler;
using EvraNia.CommFunctions;
using Excel2 = NativeExcel;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region "Variables Declaration"

    /// <summary>
    /// Request values shared by every method here. FY, PTyp, PId, SNo and FId are converted to
    /// Int32 for stored procedure parameters, and FY, FId and SNo are also called with ToString for
    /// folder and file names, so those keys must be present.
    /// </summary>
    NameValueCollection requestParams = new NameValueCollection();
    StringBuilder HtmlBuilder = new StringBuilder();

    HtmlTable htmlRowDataTable = new HtmlTable();
    HtmlGenericControl htmlRowDataDiv = new HtmlGenericControl();
    HtmlTableRow htmlRowDataTableRow = new HtmlTableRow();

    HtmlTable htmlCellTable = new HtmlTable();
    HtmlTable htmlCellHTable = new HtmlTable();
    HtmlGenericControl htmlCellDiv = new HtmlGenericControl();
    HtmlTableRow htmlCellTableRow = new HtmlTableRow();

    HtmlTable htmlTable = new HtmlTable();
    HtmlTableRow htmlTableRow = new HtmlTableRow();
    HtmlTableCell htmlTableCell_Caption = new HtmlTableCell();
    HtmlTableCell htmlTableCell_Control = new HtmlTableCell();
    HtmlTableCell htmlTableHCell_Caption = new HtmlTableCell();
    HtmlTableRow htmlCellTableHRow = new HtmlTableRow();

    String TableInputCaption = "";


    int BlockItemIndex = 1;
    string sHtmlBlock = string.Empty;
    string sHtmlTable = string.Empty;
    string sScript1 = string.Empty;

    bool New = true;
    new string divTabsHtml = "";
    new string Tabs = "";

    new string sRegOpt = "";

    #endregion
    #region "RFD /AC - GSTR CA Certificate "

    /// <summary>
    /// Builds and saves the JSON whose array section comes from the btngrid element with ID 362.
    /// Only a table named stmt06 is turned into array entries, and the header uses refundRsn
    /// INTRVC. The JSON is assembled by string concatenation, with each property followed by a
    /// comma that the final Substring trims.
    /// </summary>
    private void GetRFD_Parentid362_JSON()
    {
        // F1 accumulates the whole document. It starts as exactly "{", and the header test below
        // depends on that starting value.
        string F1 = "{";
        string finTruval = "";

        Function objFun = new Function();
        // This Database object is used for every command in the method, and it is also passed to
        // saveFileNameinDatabase.
        Database DataDB = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        // Query type 49 returns one row per form element, with DataType, ID, jsonKey and
        // ElementData columns that the loop below reads.
        DataDB.AddInParameter(cmd, "@QryTyp", System.Data.DbType.Int32, 49);
        DataDB.AddInParameter(cmd, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        DataDB.AddInParameter(cmd, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));

        DataSet ds34 = SqlManager.GetDataSet(DataDB, cmd);

        DataSet ds2 = null;

        if (ds34.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in ds34.Tables[0].Rows)
            {
                // Only the grid element with ID 362 is expanded. Every other row, including other
                // btngrid rows, falls to the else branch and is treated as a scalar property.
                if (dr["DataType"].ToString() == "btngrid" && dr["ID"].ToString() == "362")
                {
                    DbCommand cmd2 = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    DataDB.AddInParameter(cmd2, "@QryTyp", System.Data.DbType.Int32, 50);
                    DataDB.AddInParameter(cmd2, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
                    DataDB.AddInParameter(cmd2, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    DataDB.AddInParameter(cmd2, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    DataDB.AddInParameter(cmd2, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    DataDB.AddInParameter(cmd2, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    // @ParentID passes the grid element's ID, so query 50 returns the rows
                    // belonging to that element.
                    DataDB.AddInParameter(cmd2, "@ParentID", System.Data.DbType.Int32, Convert.ToInt32(dr["ID"]));
                    DataDB.AddInParameter(cmd2, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));

                    // The detail query is given 400 seconds, and the command's previous timeout is
                    // put back after the call.
                    int timeout = cmd2.CommandTimeout;
                    cmd2.CommandTimeout = 400;
                    ds2 = SqlManager.GetDataSet(DataDB, cmd2);
                    cmd2.CommandTimeout = timeout;

                    // If query 50 returns no rows, nothing is appended for this grid, so its key
                    // is absent from the JSON instead of appearing as an empty array.
                    if (ds2.Tables[0].Rows.Count > 0)
                    {
                        int flag = 0;                       

                        // The table is renamed after jsonKey, and the stmt06 test further down
                        // uses that name to decide whether any entries are emitted.
                        ds2.Tables[0].TableName = dr["jsonKey"].ToString();

                        // i advances only when a row is kept. After RemoveAt, the next row shifts
                        // into index i, so it is examined without an increment.
                        for (int i = 0; i < ds2.Tables[0].Rows.Count; )
                        {
                            // flag is set to 1 for each row and is not changed inside the column
                            // loop. The removal test below therefore fires only when the table has
                            // exactly one column.
                            flag = 1;                            

                            for (int dtc = 0; dtc < ds2.Tables[0].Columns.Count; dtc++)
                            {
                                string ColumnName = ds2.Tables[0].Columns[dtc].ColumnName;

                                // The flag column is left untouched. Date columns are normalised,
                                // and empty amount cells are filled before serialisation.
                                if (ColumnName != "flag")
                                {
                                    if (ColumnName == "idt" || ColumnName == "oidt" || ColumnName == "egmrefdt" || ColumnName == "brcfircdt")
                                    {
                                        DateTime Dt;
                                        // Only a parse result other than DateTime.MinValue is
                                        // written back, as dd-MM-yyyy. A value that yields
                                        // MinValue keeps its original text.
                                        HandlerCommon.TryParseDateTime(ds2.Tables[0].Rows[i][dtc].ToString(), out Dt);
                                        if (Dt != DateTime.MinValue)
                                            ds2.Tables[0].Rows[i][dtc] = Dt.ToString("dd-MM-yyyy");
                                    }
                                    else if (ColumnName == "val" || ColumnName == "txVal" || ColumnName == "bIGST" || ColumnName == "bCGST" || ColumnName == "bSGST"
                                         || ColumnName == "bCess" || ColumnName == "aIGST" || ColumnName == "aCGST" || ColumnName == "aSGST" || ColumnName == "aCess")
                                    {
                                        // An empty amount cell becomes "0", so each amount holds a
                                        // number-like string before TryConvertToDouble reads it
                                        // below.
                                        if (ds2.Tables[0].Rows[i][dtc].ToString() == "")
                                            ds2.Tables[0].Rows[i][dtc] = "0";
                                    }
                                }
                            }

                            if (flag == ds2.Tables[0].Columns.Count)
                                ds2.Tables[0].Rows.RemoveAt(i);
                            else
                                i++;
                        }

                        string Child = "";
                        // DefaultView.ToTable copies the cleaned rows into a new table dt, which
                        // the serialisation loop reads.
                        DataView dview = ds2.Tables[0].DefaultView;

                        GSTR9CComman Call = new GSTR9CComman();
                        DataTable dt = dview.ToTable();
                        // num counts only rows with a non-empty invType. So sno runs 1, 2, 3 over
                        // the emitted entries even when blank rows lie between them.
                        int num = 0;
                        for (int cc = 0; cc < dt.Rows.Count; cc++)
                        {
                            // Only the stmt06 grid produces entries. For any other table name,
                            // Child stays empty and an empty array is written for that key.
                            if (ds2.Tables[0].TableName == "stmt06")
                            {
                                if (dt.Rows[cc]["invType"].ToString() != "")
                                {
                                    num = num + 1;

                                    if (Child != "")
                                        Child = Child + ",";

                                    // B2B entries carry the recipient rGstin, while every other
                                    // invType carries custName in its place.
                                    if (dt.Rows[cc]["invType"].ToString() == "B2B")
                                        Child = Child + "{\"invType\":\"" + dt.Rows[cc]["invType"] + "\",\"rGstin\":\"" + dt.Rows[cc]["rGstin"] + "\" ";
                                    else
                                        Child = Child + "{\"invType\":\"" + dt.Rows[cc]["invType"] + "\",\"custName\":\"" + dt.Rows[cc]["custName"] + "\" ";

                                    // Text fields are written inside quotes, and amounts are
                                    // written unquoted from TryConvertToDouble. sno is the running
                                    // count from num.
                                    Child = Child + ",\"sno\":" + num + ",\"docType\":\"" + dt.Rows[cc]["docType"]
                                        + "\",\"inum\":\"" + dt.Rows[cc]["inum"] + "\",\"idt\":\"" + dt.Rows[cc]["idt"] + "\",\"val\":" + Call.TryConvertToDouble(dt.Rows[cc]["val"])
                                        + ",\"txVal\":" + Call.TryConvertToDouble(dt.Rows[cc]["txVal"]) + ",\"bInt\":\"" + dt.Rows[cc]["bInt"] + "\" ";

                                    // When bInt is "Inter", the before side emits bIGST and the
                                    // after side emits aCGST and aSGST. Any other bInt emits bCGST
                                    // and bSGST before and aIGST after. POS values get spaces
                                    // around hyphens, so "A-B" becomes "A - B".
                                    if (dt.Rows[cc]["bInt"].ToString() == "Inter")
                                        Child = Child + " ,\"bIGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["bIGST"])
                                            + ",\"bCess\":" + Call.TryConvertToDouble(dt.Rows[cc]["bCess"]) + ",\"bPOS\":\"" + dt.Rows[cc]["bPOS"].ToString().Replace("-", " - ")
                                             + "\",\"aInt\":\"" + dt.Rows[cc]["aInt"]
                                            + "\",\"aCGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["aCGST"]) + ",\"aSGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["aSGST"])
                                            + ",\"aCess\":" + Call.TryConvertToDouble(dt.Rows[cc]["aCess"]) + ",\"aPOS\":\"" + dt.Rows[cc]["aPOS"].ToString().Replace("-", " - ")
                                            + "\" } ";
                                    else

                                        Child = Child + " ,\"bCGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["bCGST"])
                                            + ",\"bSGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["bSGST"])
                                            + ",\"bCess\":" + Call.TryConvertToDouble(dt.Rows[cc]["bCess"]) + ",\"bPOS\":\"" + dt.Rows[cc]["bPOS"].ToString().Replace("-", " - ")
                                            + "\",\"aInt\":\"" + dt.Rows[cc]["aInt"]
                                            + "\",\"aIGST\":" + Call.TryConvertToDouble(dt.Rows[cc]["aIGST"])
                                            + ",\"aCess\":" + Call.TryConvertToDouble(dt.Rows[cc]["aCess"]) + ",\"aPOS\":\"" + dt.Rows[cc]["aPOS"].ToString().Replace("-", " - ")
                                            + "\" } ";
                                }
                            }                            
                        }

                        // Appends "jsonKey":[...] with a trailing comma. For example, two stmt06
                        // rows give "stmt06":[{...},{...}],.
                        F1 = F1 + "\"" + dr["jsonKey"].ToString() + "\":[" + Child + "],";
                    }
                }
                else
                {
                    // The header is added only while F1 is still "{", that is, when no earlier
                    // element has written anything. If a grid that returned rows comes first, the
                    // header is not written.
                    if (F1 == "{")
                    {
                        // GetClientDetailDro returns the client row, and its GSTIN column fills
                        // the gstin property.
                        DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);

                        string key1 = "gstin";
                        String gstin = "";
                        gstin = dr2["GSTIN"].ToString();

                        String tmp1 = F1;
                        F1 = tmp1
                            + "\"" + key1 + "\":\"" + gstin + "\",\"refundRsn\":\"INTRVC\",\"version\":\"2.0\",";
                    }

                    // The fpy value is kept in finTruval instead of being emitted. fromFp and toFp
                    // are not emitted at all in this builder.
                    if (dr["jsonKey"].ToString() == "fpy")
                        finTruval = dr["ElementData"].ToString();
                    else if (!(dr["jsonKey"].ToString() == "fromFp") && !(dr["jsonKey"].ToString() == "toFp"))
                    {
                        // A non-empty OdrDt is re-formatted as dd-MM-yyyy. Convert.ToDateTime
                        // throws on text it cannot parse, which ends the method before any file is
                        // written.
                        if (dr["jsonKey"].ToString() == "OdrDt" && dr["ElementData"].ToString() != "")
                            dr["ElementData"] = Convert.ToDateTime(dr["ElementData"]).ToString("dd-MM-yyyy");

                        // Keys containing "stmt" are skipped here, because their arrays are
                        // written only by the grid branch.
                        if (!(dr["jsonKey"].ToString()).Contains("stmt"))
                        {
                            string tmp1 = F1;
                            F1 = tmp1
                                + "\"" + dr["jsonKey"].ToString() + "\":\"" + dr["ElementData"].ToString() + "\",";
                        }
                    }
                }
            }
        }

        // Drops the trailing comma left by the last property. With no rows from query 49, F1 is
        // just "{", Substring yields "", and the result is "}".
        F1 = F1.Substring(0, F1.Length - 1);
        F1 = F1 + "}";

        #region "Save Json File"

        // Creates ~/pdata/BrineVik, then the FY folder, then the client folder, each only if it is
        // missing.
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        string dPath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());

        // The file name follows OF_{code}_{FY}_{FId}_{SNo}_232.json. File.WriteAllText replaces
        // any existing file with the same name, so a later run with the same parameters overwrites
        // it.
        string NwFNm = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";

        string fpath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + NwFNm);
        File.WriteAllText(fpath, F1);

        // Stores the new file name as the element data of control 232 for the current client,
        // year, period, form and serial.
        saveFileNameinDatabase(232, NwFNm, DataDB);

        #endregion

        // The reply is written directly to the response as a fixed JSON status string.
        Response.Write("{\"status\":\"success\"}");        
    }

    /// <summary>
    /// Follows the same pipeline as the 362 builder, but expands grid 382, emits only the
    /// stmt05b_13 table and uses refundRsn EXPSDE. It converts the fromFp and toFp periods instead
    /// of dropping them, and writes to the same file name pattern and control id 232.
    /// </summary>
    private void GetRFD_Parentid382_JSON()
    {
        string F1 = "{";
        // sfy holds the fpy value so the fromFp and toFp conversions can use it. It is still empty
        // unless the fpy row comes earlier in the query 49 result.
        string sfy = "";
        string finTruval = "";

        Function objFun = new Function();
        Database DataDB = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        DataDB.AddInParameter(cmd, "@QryTyp", System.Data.DbType.Int32, 49);
        DataDB.AddInParameter(cmd, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        DataDB.AddInParameter(cmd, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));

        DataSet ds34 = SqlManager.GetDataSet(DataDB, cmd);

        DataSet ds2 = null;

        if (ds34.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in ds34.Tables[0].Rows)
            {
                if (dr["DataType"].ToString() == "btngrid" && dr["ID"].ToString() == "382")
                {
                    DbCommand cmd2 = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    DataDB.AddInParameter(cmd2, "@QryTyp", System.Data.DbType.Int32, 50);
                    DataDB.AddInParameter(cmd2, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
                    DataDB.AddInParameter(cmd2, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    DataDB.AddInParameter(cmd2, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    DataDB.AddInParameter(cmd2, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    DataDB.AddInParameter(cmd2, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    DataDB.AddInParameter(cmd2, "@ParentID", System.Data.DbType.Int32, Convert.ToInt32(dr["ID"]));
                    DataDB.AddInParameter(cmd2, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));

                    // Same timeout handling as the 362 builder: 400 seconds for the detail query,
                    // then the previous value is restored.
                    int timeout = cmd2.CommandTimeout;
                    cmd2.CommandTimeout = 400;
                    ds2 = SqlManager.GetDataSet(DataDB, cmd2);
                    cmd2.CommandTimeout = timeout;

                    if (ds2.Tables[0].Rows.Count > 0)
                    {
                        int flag = 0;

                        ds2.Tables[0].TableName = dr["jsonKey"].ToString();

                        // Same loop as the 362 builder: i advances only when a row is kept, and
                        // the one-column removal test applies.
                        for (int i = 0; i < ds2.Tables[0].Rows.Count; )
                        {
                            flag = 1;

                            for (int dtc = 0; dtc < ds2.Tables[0].Columns.Count; dtc++)
                            {
                                string ColumnName = ds2.Tables[0].Columns[dtc].ColumnName;

                                if (ColumnName != "flag")
                                {
                                    if (ColumnName == "idt" || ColumnName == "oidt" || ColumnName == "egmrefdt" || ColumnName == "brcfircdt")
                                    {
                                        DateTime Dt;
                                        HandlerCommon.TryParseDateTime(ds2.Tables[0].Rows[i][dtc].ToString(), out Dt);
                                        if (Dt != DateTime.MinValue)
                                            ds2.Tables[0].Rows[i][dtc] = Dt.ToString("dd-MM-yyyy");
                                    }
                                    else if (ColumnName == "txVal" || ColumnName == "iamt" || ColumnName == "camt" || ColumnName == "samt" || ColumnName == "csamt")
                                    {
                                        // Empty txVal, iamt, camt, samt and csamt cells become "0"
                                        // before they are converted to numbers.
                                        if (ds2.Tables[0].Rows[i][dtc].ToString() == "")
                                            ds2.Tables[0].Rows[i][dtc] = "0";
                                    }

                                }
                            }

                            if (flag == ds2.Tables[0].Columns.Count)
                                ds2.Tables[0].Rows.RemoveAt(i);
                            else
                                i++;
                        }

                        string Child = "";
                        DataView dview = ds2.Tables[0].DefaultView;

                        GSTR9CComman Call = new GSTR9CComman();
                        DataTable dt = dview.ToTable();
                        for (int cc = 0; cc < dt.Rows.Count; cc++)
                        {
                            // Only the stmt05b_13 grid produces entries. Any other table name
                            // leaves Child empty, so an empty array is written for that key.
                            if (ds2.Tables[0].TableName == "stmt05b_13")
                            {
                                // Rows with an empty inum are skipped. Each remaining row becomes
                                // an object with inum, idt and four unquoted amounts plus txVal.
                                if (dt.Rows[cc]["inum"].ToString() != "")
                                {

                                    if (Child != "")
                                        Child = Child + ",";

                                    Child = Child + "{\"inum\":\"" + dt.Rows[cc]["inum"]
                                        + "\",\"idt\":\"" + dt.Rows[cc]["idt"] + "\",\"txVal\":" + Call.TryConvertToDouble(dt.Rows[cc]["txVal"])
                                        + ",\"iamt\":" + Call.TryConvertToDouble(dt.Rows[cc]["iamt"]) + ",\"camt\":" + Call.TryConvertToDouble(dt.Rows[cc]["camt"])
                                        + ",\"samt\":" + Call.TryConvertToDouble(dt.Rows[cc]["samt"])
                                        + ",\"csamt\":" + Call.TryConvertToDouble(dt.Rows[cc]["csamt"]) + " }";

                                }
                            }                           
                        }

                        F1 = F1 + "\"" + dr["jsonKey"].ToString() + "\":[" + Child + "],";
                    }
                }
                else
                {
                    if (F1 == "{")
                    {
                        DataRow dr2 = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);

                        string key1 = "gstin";
                        String gstin = "";
                        gstin = dr2["GSTIN"].ToString();

                        String tmp1 = F1;
                        F1 = tmp1
                            + "\"" + key1 + "\":\"" + gstin + "\",\"refundRsn\":\"EXPSDE\",\"version\":\"2.0\",";
                    }

                    // fpy is not emitted. Its value is kept in sfy for the period conversion
                    // below.
                    if (dr["jsonKey"].ToString() == "fpy")
                    {
                        sfy = dr["ElementData"].ToString();
                        finTruval = dr["ElementData"].ToString();
                    }
                    else if (!(dr["jsonKey"].ToString() == "OdrNo") && !(dr["jsonKey"].ToString() == "OdrDt"))
                    {
                        // OdrNo and OdrDt never reach this point, unlike in the 362 builder.
                        // fromFp and toFp are rewritten by GetMonthYearByPeriodName using sfy, so
                        // they depend on the fpy row coming first.
                        if (dr["jsonKey"].ToString() == "fromFp" || dr["jsonKey"].ToString() == "toFp")
                            dr["ElementData"] = this.GetMonthYearByPeriodName(dr["ElementData"].ToString(), sfy);                            

                        // Keys containing "stmt" are left to the grid branch, so they are not
                        // written twice.
                        if (!(dr["jsonKey"].ToString()).Contains("stmt"))
                        {
                            string tmp1 = F1;
                            F1 = tmp1
                             + "\"" + dr["jsonKey"].ToString() + "\":\"" + dr["ElementData"].ToString() + "\",";
                        }
                    }
                }
            }
        }

        // Trims the last comma. An empty element list gives "}", exactly as in the 362 builder.
        F1 = F1.Substring(0, F1.Length - 1);
        F1 = F1 + "}";

        #region "Save Json File"

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));

        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        string dPath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());

        // This uses the same _232 file name as the 362 builder, so for equal request values the
        // two builders write the same path.
        string NwFNm = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";

        string fpath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + NwFNm);
        File.WriteAllText(fpath, F1);

        // Registers the saved file name under control 232 through the shared Database instance.
        saveFileNameinDatabase(232, NwFNm, DataDB);

        #endregion

        Response.Write("{\"status\":\"success\"}");
    }

    //Save the Information into Database
    void saveFileNameinDatabase(Int32 ctrlid, string filename, Database DataDB)
    {

        // Query type 2 stores filename as ElementData for control ctrlid, with ElementName
        // "FileUpload1" and DataIndex 0. It is keyed by the same session client and request values
        // as the builders, and reuses the caller's Database.
        DbCommand cmd = DataDB.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        DataDB.AddInParameter(cmd, "@QryTyp", System.Data.DbType.Int32, 2);
        DataDB.AddInParameter(cmd, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataDB.AddInParameter(cmd, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        DataDB.AddInParameter(cmd, "@Id", System.Data.DbType.Int32, ctrlid);
        DataDB.AddInParameter(cmd, "@DataIndex", System.Data.DbType.Int32, Convert.ToInt16(0));
        DataDB.AddInParameter(cmd, "@ElementName", System.Data.DbType.String, "FileUpload1");
        DataDB.AddInParameter(cmd, "@ElementData", System.Data.DbType.String, filename);
        // The insert gets a 300-second timeout before it runs as a non-query.
        cmd.CommandTimeout = 300;
        SqlManager.ExecuteNonQuery(DataDB, cmd);

    }

    /// <summary>
    /// Runs query type 10 of usp_gst_forms_General for the current client, year, period, form and
    /// serial. It uses its own Database object and a 300-second timeout, and returns every table in
    /// the result as a DataSet.
    /// </summary>
    DataSet MasterData()
    {

        Function objFun = new Function();
        Database DataDB = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = DataDB.GetStoredProcCommand("usp_gst_forms_General");
        DataDB.AddInParameter(cmd, "@QryTyp", System.Data.DbType.Int32, 10);
        DataDB.AddInParameter(cmd, "@codeno", System.Data.DbType.String, Session["GstCodeNo"].ToString());
        DataDB.AddInParameter(cmd, "@FinYear", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        DataDB.AddInParameter(cmd, "@PeroidType", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        DataDB.AddInParameter(cmd, "@PeroidId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        DataDB.AddInParameter(cmd, "@FormId", System.Data.DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataDB.AddInParameter(cmd, "@SrNo", System.Data.DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        cmd.CommandTimeout = 300;
        DataSet ds31 = SqlManager.GetDataSet(DataDB, cmd);

        return ds31;

    }

    #endregion
}
