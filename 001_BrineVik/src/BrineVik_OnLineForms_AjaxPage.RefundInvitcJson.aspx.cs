/*
 * Builds GST refund-application JSON documents from form data stored in the database and saves
 * each one as a file under the site's pdata folder. Each of the two builders reads a form's cell
 * list with query type 49, writes plain cells as top-level string members, and for its single grid
 * cell (ID 337 or 353) fetches the grid rows with query type 50 and serializes them as an array.
 * Before serializing, both reformat date columns to dd-MM-yyyy and turn blank amount cells into
 * "0". The JSON is assembled by string concatenation, written to pdata/BrineVik/{FY}/{GstCodeNo},
 * and its name is recorded through saveFileNameinDatabase before a success status is written to
 * the response. Both builders read Session["GstCodeNo"] and the FY, PTyp, PId, SNo and FId entries
 * of requestParams, so these must be set before either runs.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using GSTREFiling;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using EvraNia;
using EvraNia.Function;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Global Declaration
    #endregion

    #region Get JSON Start
    /// <summary>
    /// Produces the INVITC refund document. Every cell row except grid 337 becomes a string member
    /// or header data. Grid 337 rows in the stmt01A table become one object each, and B2C-Small
    /// rows are folded into up to three summary objects, one per document type. Grids with more
    /// than 10000 rows are handed to GetRFD_Parentid337_JSON_formorethan10000 instead.
    /// </summary>
    private void GetRFD_Parentid337_JSON()
    {
        // Accumulates the whole document; every member is appended with a trailing comma that the
        // Substring after the loop strips off.
        string data = "{";
        string PeroidName = "";
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        System.Data.Common.DbCommand dbCmdCell = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        // Query type 49 returns the form's cell rows; the loop below reads their DataType, ID,
        // jsonKey and ElementData columns.
        db.AddInParameter(dbCmdCell, "@QryTyp", DbType.Int32, 49);
        // A missing Session["GstCodeNo"] entry makes ToString throw here, before any query runs.
        db.AddInParameter(dbCmdCell, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmdCell, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmdCell, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmdCell, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmdCell, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        
        db.AddInParameter(dbCmdCell, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet dsCell = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmdCell);

        DataSet DataSelectedCell = null;
        // With no cell rows, data stays "{" and the trim after the loop turns it into just "}".
        if (dsCell.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow row in dsCell.Tables[0].Rows)
            {
                // Only the btngrid row with ID 337 triggers the grid fetch; every other row,
                // including grids with other IDs, takes the else branch.
                if (row["DataType"].ToString() == "btngrid" && row["ID"].ToString() == "337")
                {
                    System.Data.Common.DbCommand dbCmdCellTwo = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    db.AddInParameter(dbCmdCellTwo, "@QryTyp", DbType.Int32, 50);
                    db.AddInParameter(dbCmdCellTwo, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db.AddInParameter(dbCmdCellTwo, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db.AddInParameter(dbCmdCellTwo, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db.AddInParameter(dbCmdCellTwo, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db.AddInParameter(dbCmdCellTwo, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    // ParentID ties the grid query to this cell's own ID.
                    db.AddInParameter(dbCmdCellTwo, "@ParentID", DbType.Int32, Convert.ToInt32(row["ID"]));
                    db.AddInParameter(dbCmdCellTwo, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    Int32 intTimeDataSelectedCell = dbCmdCellTwo.CommandTimeout;
                    // CommandTimeout is in seconds, so this grid query gets 400 seconds; the
                    // previous value is put back once the call returns.
                    dbCmdCellTwo.CommandTimeout = 400;
                    DataSelectedCell = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmdCellTwo);
                    dbCmdCellTwo.CommandTimeout = intTimeDataSelectedCell;
                    if (DataSelectedCell.Tables[0].Rows.Count > 0)
                    {
                        int flg = 0;
                        // Renaming the table to the grid's jsonKey matters because the per-row
                        // loop below emits entries only when this name is "stmt01A".
                        DataSelectedCell.Tables[0].TableName = row["jsonKey"].ToString();
                        // The index is advanced only when the row is kept; after RemoveAt the next
                        // row slides into index i and is examined on the next pass.
                        for (int i = 0; i < DataSelectedCell.Tables[0].Rows.Count;)
                        {
                            flg = 1;
                            for (int j = 0; j < DataSelectedCell.Tables[0].Columns.Count; j++)
                            {
                                string strColName = DataSelectedCell.Tables[0].Columns[j].ColumnName;
                                if (strColName != "flag")
                                {
                                    // Date cells are rewritten in place as dd-MM-yyyy text, so the
                                    // JSON carries that format rather than the database's.
                                    if (strColName == "idt" || strColName == "oidt" || strColName == "egmrefdt" || strColName == "brcfircdt")
                                    {
                                        DateTime dt;
                                        // If the parse fails, the cell is left as it is.
                                        Handler.HandlerCommon.TryParseDateTime(DataSelectedCell.Tables[0].Rows[i][j].ToString(), out dt);
                                        if (dt != DateTime.MinValue)
                                            DataSelectedCell.Tables[0].Rows[i][j] = dt.ToString("dd-MM-yyyy");
                                    }
                                    else if (strColName == "val" || strColName == "txVal" || strColName == "iamt" || strColName == "camt" || strColName == "samt" || strColName == "csamt" || strColName == "oiamt" || strColName == "ocamt" || strColName == "osamt" || strColName == "ocsamt")
                                    {
                                        // An empty amount cell is replaced by the string "0";
                                        // non-empty amounts and all other columns keep their
                                        // values.
                                        if (DataSelectedCell.Tables[0].Rows[i][j].ToString() == "")
                                        {
                                            DataSelectedCell.Tables[0].Rows[i][j] = "0";
                                        }
                                    }
                                }
                            }
                            // flg is compared with the column count to decide whether row i is
                            // removed or kept.
                            if (flg == DataSelectedCell.Tables[0].Columns.Count) DataSelectedCell.Tables[0].Rows.RemoveAt(i); else i++;
                        }
                        string dataTemp = "";
                        // clscomm is used only for TryConvertToDouble, which turns each amount
                        // into the number written after a JSON key.
                        ClsComnFunAll clscomm = new GSTR9CComman();
                        DataView view = DataSelectedCell.Tables[0].DefaultView;
                        DataTable distinctValues = view.ToTable();

                        DataView viewOutWard = DataSelectedCell.Tables[0].DefaultView;
                        DataTable distinctValuesOutWard = viewOutWard.ToTable();

                        // view, viewOutWard and viewB2C are all the same DefaultView object, so
                        // the RowFilter set next applies to all three. distinctValues and
                        // distinctValuesOutWard hold every row only because their ToTable copies
                        // are taken before the filter is set; moving the filter earlier would
                        // shrink them to B2C-Small rows.
                        DataView viewB2C = DataSelectedCell.Tables[0].DefaultView;
                        viewB2C.RowFilter = "ostype='B2C-Small'";
                        DataTable distinctValuesB2C = viewB2C.ToTable();

                        // Above 10000 rows the work is delegated and the return skips everything
                        // below, including this method's file write, database record and response.
                        if (distinctValues.Rows.Count > 10000)
                        {
                            GetRFD_Parentid337_JSON_formorethan10000(dsCell, DataSelectedCell, db, distinctValuesOutWard, distinctValuesB2C);
                            return;
                        }
                        int indno = 0;
                        int k = 0;
                        // One pass over all rows. B2C-Small rows add no outward fields here,
                        // because their outward values are emitted only as the summaries built
                        // after this loop.
                        for (int i = 0; i < distinctValuesOutWard.Rows.Count; i++)
                        {
                            // A row is emitted only in the stmt01A table, when at least one of
                            // istype and ostype is non-empty, and when it is not a pure B2C-Small
                            // row (empty istype with ostype B2C-Small). Example: istype "" and
                            // ostype "" is skipped, as is istype "" with ostype "B2C-Small".
                            if (DataSelectedCell.Tables[0].TableName == "stmt01A"
                                && !(distinctValuesOutWard.Rows[i]["istype"].ToString() == "" && distinctValuesOutWard.Rows[i]["ostype"].ToString() == "B2C-Small")
                                && distinctValuesOutWard.Rows[i]["istype"].ToString().Length + distinctValuesOutWard.Rows[i]["ostype"].ToString().Length > 0)
                            {
                                // k counts emitted entries, so the separating comma goes before
                                // every entry except the first, whatever rows were skipped.
                                if (k > 0) dataTemp += ",";
                                k++;
                                string stin = "";
                                // The client's own GSTIN is the default stin; the client lookup
                                // runs again for every emitted row.
                                DataRow dr = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                                stin = dr["GSTIN"].ToString();
                                // For these two inward types the supplier's stin from the row
                                // replaces the client's GSTIN.
                                if (distinctValuesOutWard.Rows[i]["istype"].ToString() == "Inward Supply from Registered Person" || distinctValuesOutWard.Rows[i]["istype"].ToString() == "Inward Supplies from ISD")
                                    stin = distinctValuesOutWard.Rows[i]["stin"].ToString();

                                if (distinctValuesOutWard.Rows[i]["istype"].ToString() != "")
                                {
                                    // Opens the object with sno set to the row position plus one,
                                    // so skipped rows leave gaps in the numbering. The object is
                                    // left open for the outward part or the closing brace.
                                    dataTemp += "{\"sno\":" + (i + 1).ToString() + ",\"istype\":\"" + distinctValuesOutWard.Rows[i]["istype"] + "\",\"stin\":\"" + stin + "\",\"idtype\":\"" + distinctValuesOutWard.Rows[i]["idtype"] + "\",\"inum\":\"" + distinctValuesOutWard.Rows[i]["inum"] + "\",\"idt\":\"" + distinctValuesOutWard.Rows[i]["idt"] + "\",\"portcd\":\"" + distinctValuesOutWard.Rows[i]["portcd"] + "\",\"val\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["val"]) + ",\"iamt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["iamt"]) + ",\"camt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["camt"]) + ",\"samt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["samt"]) + " ";

                                }
                                if (distinctValuesOutWard.Rows[i]["ostype"].ToString() != "B2C-Small")
                                {
                                    // Joins the outward fields to the object: with only an outward
                                    // part a new "{" is opened, and with both parts a comma
                                    // continues the inward object.
                                    if (distinctValuesOutWard.Rows[i]["ostype"].ToString() != "" && distinctValuesOutWard.Rows[i]["istype"].ToString() == "")
                                        dataTemp += "{";
                                    else if (distinctValuesOutWard.Rows[i]["ostype"].ToString() != "" && distinctValuesOutWard.Rows[i]["istype"].ToString() != "")
                                        dataTemp += ",";

                                    if (distinctValuesOutWard.Rows[i]["ostype"].ToString() != "")
                                    {
                                        string date = "";
                                        date = distinctValuesOutWard.Rows[i]["oidt"].ToString();
                                        // B2COTH invoices get the fixed date "01-07-2017" instead
                                        // of their oidt, matching the date used on the B2C
                                        // summaries.
                                        if (distinctValuesOutWard.Rows[i]["oinum"].ToString() == "B2COTH")
                                            date = "01-07-2017";

                                        dataTemp += "\"ostype\":\"" + distinctValuesOutWard.Rows[i]["ostype"] + "\",\"odtype\":\"" + distinctValuesOutWard.Rows[i]["odtype"] + "\",\"oinum\":\"" + distinctValuesOutWard.Rows[i]["oinum"] + "\",\"oidt\":\"" + date + "\",\"oval\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["oval"]) + ",\"oiamt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["oiamt"]) + ",\"ocamt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["ocamt"]) + ",\"osamt\":" + clscomm.TryConvertToDouble(distinctValuesOutWard.Rows[i]["osamt"]);
                                    }
                                }
                                // Closes whichever object was opened. Tracing each case (inward
                                // only, outward only, both, inward with B2C-Small) gives exactly
                                // one complete object per emitted row.
                                dataTemp += "}";
                            }
                            // Set on every pass, so after the loop indno equals the number of grid
                            // rows, and summary numbering continues from there.
                            indno = i + 1;
                        }

                        double B2Ctot = 0;
                        double B2Cimptot = 0;
                        double B2Cortot = 0;
                        double B2Csctot = 0;

                        //B2COTH
                        B2Ctot = B2Cimptot = B2Cortot = B2Csctot = 0;
                        // One summary per document type in the '~'-separated list: invoice or bill
                        // of entry, credit note and debit note.
                        for (int ot = 0; ot < "Invoice/Bill of Entry~Credit Note~Debit Note".Split('~').Length; ot++)
                        {
                            string odtype = "Invoice/Bill of Entry~Credit Note~Debit Note".Split('~')[ot].ToString();
                            string ostypeOutB2C = "B2C-Small";
                            string oinumOutB2C = "B2COTH";
                            string aidtOutB2C = "01-07-2017";

                            B2Ctot = B2Cimptot = B2Cortot = B2Csctot = 0;
                            // Sums oval, oiamt, ocamt and osamt over the B2C-Small rows of the
                            // current document type; the totals were reset to zero just above, so
                            // each type starts fresh.
                            for (int i = 0; i < distinctValuesB2C.Rows.Count; i++)
                            {
                                double ful = 0;

                                if (distinctValuesB2C.Rows[i]["odtype"].ToString() == odtype)
                                {

                                    ful = clscomm.TryConvertToDouble(distinctValuesB2C.Rows[i]["oval"]);
                                    B2Ctot += ful;
                                    ful = 0;
                                    ful = clscomm.TryConvertToDouble(distinctValuesB2C.Rows[i]["oiamt"]);
                                    B2Cimptot += ful;
                                    ful = 0;
                                    ful = clscomm.TryConvertToDouble(distinctValuesB2C.Rows[i]["ocamt"]);
                                    B2Cortot += ful;
                                    ful = 0;
                                    ful = clscomm.TryConvertToDouble(distinctValuesB2C.Rows[i]["osamt"]);
                                    B2Csctot += ful;
                                }
                            }
                            // A summary is written only when the four totals add up to more than
                            // zero, so a type whose amounts are all zero, or net out below zero,
                            // produces no entry.
                            if ((B2Ctot + B2Cimptot + B2Cortot + B2Csctot) > 0)
                            {
                                // Example: with 5 grid rows, a zero invoice total and positive
                                // credit-note and debit-note totals, the two summaries get sno 6
                                // and 7.
                                indno++;
                                // A leading comma is added only when an entry has already been
                                // written.
                                if (dataTemp != "") dataTemp += ",{"; else dataTemp += "{";
                                // Each summary uses the fixed B2C-Small type, B2COTH number and
                                // "01-07-2017" date, with the summed totals as its amounts.
                                dataTemp += "\"sno\":" + indno.ToString() + ",\"ostype\":\"" + ostypeOutB2C + "\",\"odtype\":\"" + odtype + "\",\"oinum\":\"" + oinumOutB2C + "\",\"oidt\":\"" + aidtOutB2C + "\",\"oval\":" + clscomm.TryConvertToDouble(B2Ctot) + ",\"oiamt\":" + clscomm.TryConvertToDouble(B2Cimptot) + ",\"ocamt\":" + clscomm.TryConvertToDouble(B2Cortot) + ",\"osamt\":" + clscomm.TryConvertToDouble(B2Csctot);
                                dataTemp += "}";
                            }
                        }



                        // Replace makes one non-overlapping pass, so a run like "},},}" only
                        // becomes "},}" after the first pass and "}" after the second; the four
                        // passes together collapse longer runs.
                        dataTemp = dataTemp.Replace("},}", "}");
                        dataTemp = dataTemp.Replace("},}", "}");
                        dataTemp = dataTemp.Replace("},}", "}");
                        dataTemp = dataTemp.Replace("},}", "}");
                        // Adds the grid as a JSON array member named by its jsonKey, with a
                        // trailing comma like every other member.
                        data = data + "\"" + row["jsonKey"].ToString() + "\":[" + dataTemp + "],";
                    }

                }
                else
                {
                    // The gstin, refundRsn and version header is written by the first non-grid
                    // row, but only while nothing else has been appended to data yet.
                    if (data == "{")
                    {
                        DataRow dr = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        string key = "gstin";
                        string val = "";
                        val = dr["GSTIN"].ToString();
                        data += "\"" + key + "\":\"" + val + "\",\"refundRsn\":\"INVITC\",\"version\":\"2.0\",";
                    }
                    // fpy is not emitted; its value is kept as the period name used to convert
                    // fromFp and toFp.
                    if (row["jsonKey"].ToString() == "fpy")
                    {
                        PeroidName = row["ElementData"].ToString();
                    }
                    else if (row["jsonKey"].ToString() == "OdrNo" || row["jsonKey"].ToString() == "OdrDt")
                    {
                        // OdrNo and OdrDt are left out of the document.
                        continue;
                    }
                    else
                    {
                        // The converted period is written back into the cell row before it is
                        // emitted. Because PeroidName comes from the fpy row, fpy has to come
                        // earlier in the result set, or the conversion receives an empty period
                        // name.
                        if (row["jsonKey"].ToString() == "fromFp" || row["jsonKey"].ToString() == "toFp")
                            row["ElementData"] = GetMonthYearByPeriodName(row["ElementData"].ToString(), PeroidName);
                        // Keys containing "stmt" are not written as plain strings, so a statement
                        // cell that is not the handled grid adds nothing to the document.
                        if (!row["jsonKey"].ToString().Contains("stmt"))
                            data += "\"" + row["jsonKey"].ToString() + "\":\"" + row["ElementData"].ToString() + "\",";
                    }
                }
            }
        }
        // Removes the trailing comma left by the last member before the closing brace is added.
        data = data.Substring(0, data.Length - 1);
        data += "}";
        // One more collapse over the finished document, for a "},}" sequence at its very end.
        data = data.Replace("},}", "}");
        // Each level of pdata/BrineVik/{FY}/{GstCodeNo} is created in turn if it does not already
        // exist.
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));

        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());

        // The file name combines the code number, FY, FId and SNo with the constant 232, which is
        // also the number passed to saveFileNameinDatabase below.
        string JFileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";

        string StrFilePath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + JFileName);
        // WriteAllText replaces any existing file with the same name.
        System.IO.File.WriteAllText(StrFilePath, data);

        // Records the written file name in the database for this request.
        saveFileNameinDatabase(232, JFileName, db);

        // The client receives only a status; the JSON itself is left on disk.
        Response.Write("{\"status\":\"success\"}");
    }


    /// <summary>
    /// Produces the EXPRDE refund document with the same cell pipeline as the 337 builder, but for
    /// grid 353. Only stmt05b rows with a non-empty inum become entries, and there is no B2C
    /// summing and no hand-off for large grids.
    /// </summary>
    private void GetRFD_Parentid353_JSON()
    {
        string data = "{";
        string PeroidName = "";
        Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        System.Data.Common.DbCommand dbCmdCell = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        db.AddInParameter(dbCmdCell, "@QryTyp", DbType.Int32, 49);
        db.AddInParameter(dbCmdCell, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmdCell, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmdCell, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmdCell, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmdCell, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        
        db.AddInParameter(dbCmdCell, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet dsCell = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmdCell);

        DataSet DataSelectedCell = null;
        if (dsCell.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow row in dsCell.Tables[0].Rows)
            {
                // Only the btngrid row with ID 353 is fetched as a grid; all other rows go to the
                // else branch as in the 337 builder.
                if (row["DataType"].ToString() == "btngrid" && row["ID"].ToString() == "353")
                {
                    System.Data.Common.DbCommand dbCmdCellTwo = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    db.AddInParameter(dbCmdCellTwo, "@QryTyp", DbType.Int32, 50);
                    db.AddInParameter(dbCmdCellTwo, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db.AddInParameter(dbCmdCellTwo, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db.AddInParameter(dbCmdCellTwo, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db.AddInParameter(dbCmdCellTwo, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db.AddInParameter(dbCmdCellTwo, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    db.AddInParameter(dbCmdCellTwo, "@ParentID", DbType.Int32, Convert.ToInt32(row["ID"]));
                    db.AddInParameter(dbCmdCellTwo, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    Int32 intTimeDataSelectedCell = dbCmdCellTwo.CommandTimeout;
                    // Same 400-second timeout for the grid query, with the previous value put back
                    // after the call.
                    dbCmdCellTwo.CommandTimeout = 400;
                    DataSelectedCell = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCmdCellTwo);
                    dbCmdCellTwo.CommandTimeout = intTimeDataSelectedCell;
                    if (DataSelectedCell.Tables[0].Rows.Count > 0)
                    {
                        int flg = 0;
                        // The table takes the grid's jsonKey, and only the name "stmt05b" produces
                        // entries below.
                        DataSelectedCell.Tables[0].TableName = row["jsonKey"].ToString();
                        for (int i = 0; i < DataSelectedCell.Tables[0].Rows.Count;)
                        {
                            flg = 1;
                            for (int j = 0; j < DataSelectedCell.Tables[0].Columns.Count; j++)
                            {
                                string strColName = DataSelectedCell.Tables[0].Columns[j].ColumnName;
                                if (strColName != "flag")
                                {
                                    if (strColName == "idt" || strColName == "oidt" || strColName == "egmrefdt" || strColName == "brcfircdt")
                                    {
                                        DateTime dt;
                                        Handler.HandlerCommon.TryParseDateTime(DataSelectedCell.Tables[0].Rows[i][j].ToString(), out dt);
                                        if (dt != DateTime.MinValue)
                                            DataSelectedCell.Tables[0].Rows[i][j] = dt.ToString("dd-MM-yyyy");
                                    }
                                    else if (strColName == "txVal" || strColName == "iamt" || strColName == "camt" || strColName == "samt" || strColName == "csamt")
                                    {
                                        // val is not in this amount list, so only txVal, iamt,
                                        // camt, samt and csamt blanks become "0".
                                        if (DataSelectedCell.Tables[0].Rows[i][j].ToString() == "")
                                        {
                                            DataSelectedCell.Tables[0].Rows[i][j] = "0";
                                        }
                                    }
                                }
                            }
                            if (flg == DataSelectedCell.Tables[0].Columns.Count) DataSelectedCell.Tables[0].Rows.RemoveAt(i); else i++;
                        }
                        string dataTemp = "";
                        DataView view = DataSelectedCell.Tables[0].DefaultView;

                        ClsComnFunAll clscomm = new GSTR9CComman();
                        DataTable distinctValues = view.ToTable();
                        // Every row is checked, but only rows of the stmt05b table with a
                        // non-empty inum are written.
                        for (int i = 0; i < distinctValues.Rows.Count; i++)
                        {
                            if (DataSelectedCell.Tables[0].TableName == "stmt05b")
                            {
                                if (distinctValues.Rows[i]["inum"].ToString() != "")
                                {
                                    // The comma is keyed on entries already written, so skipped
                                    // rows add no comma.
                                    if (dataTemp != "") dataTemp += ",";
                                    string stin = "";
                                    stin = distinctValues.Rows[i]["stin"].ToString();
                                    // Each entry is a complete object with no sno; supplier stin,
                                    // invoice details and the five amounts come straight from the
                                    // row.
                                    dataTemp += "{\"stin\":\"" + stin + "\",\"inum\":\"" + distinctValues.Rows[i]["inum"] + "\",\"idt\":\"" + distinctValues.Rows[i]["idt"] + "\",\"txVal\":" + clscomm.TryConvertToDouble(distinctValues.Rows[i]["txVal"]) + ",\"iamt\":" + clscomm.TryConvertToDouble(distinctValues.Rows[i]["iamt"]) + ",\"camt\":" + clscomm.TryConvertToDouble(distinctValues.Rows[i]["camt"]) + ",\"samt\":" + clscomm.TryConvertToDouble(distinctValues.Rows[i]["samt"]) + ",\"csamt\":" + clscomm.TryConvertToDouble(distinctValues.Rows[i]["csamt"]) + " }";
                                }
                            }
                        }

                        // The grid array is added even when no row qualified, giving an empty
                        // array under its jsonKey.
                        data = data + "\"" + row["jsonKey"].ToString() + "\":[" + dataTemp + "],";
                    }

                }
                else
                {
                    if (data == "{")
                    {
                        DataRow dr = new Coffice().GetClientDetailDro("Name", Session["GstCodeNo"].ToString(), 0);
                        string key = "gstin";
                        string val = "";
                        val = dr["GSTIN"].ToString();
                        // Same header as the 337 builder, but with refundRsn EXPRDE.
                        data += "\"" + key + "\":\"" + val + "\",\"refundRsn\":\"EXPRDE\",\"version\":\"2.0\",";
                    }
                    if (row["jsonKey"].ToString() == "fpy")
                    {
                        PeroidName = row["ElementData"].ToString();
                    }
                    else if (row["jsonKey"].ToString() == "OdrNo" || row["jsonKey"].ToString() == "OdrDt")
                    {
                        continue;
                    }
                    else
                    {
                        if (row["jsonKey"].ToString() == "fromFp" || row["jsonKey"].ToString() == "toFp")
                            row["ElementData"] = GetMonthYearByPeriodName(row["ElementData"].ToString(), PeroidName);
                        if (!row["jsonKey"].ToString().Contains("stmt"))
                            data += "\"" + row["jsonKey"].ToString() + "\":\"" + row["ElementData"].ToString() + "\",";
                    }
                }
            }
        }
        // No "},}" collapse is applied here, since every grid entry is written as a complete
        // object.
        data = data.Substring(0, data.Length - 1);
        data += "}";
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));

        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));

        // Creates the same pdata/BrineVik/{FY}/{GstCodeNo} directory chain as the 337 builder.
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());

        // The file name matches the 337 builder's, so for the same code, FY, FId and SNo each
        // builder overwrites the other's file.
        string JFileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_232.json";

        string StrFilePath = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + JFileName);
        System.IO.File.WriteAllText(StrFilePath, data);

        // Records the file name under the same number 232 as the 337 builder.
        saveFileNameinDatabase(232, JFileName, db);

        Response.Write("{\"status\":\"success\"}");
    }
    #endregion
}
