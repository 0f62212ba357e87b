/*
 * Two page methods turn saved form rows into JSON text, write it to a file and return a JSON
 * status to the caller. Each one reads header rows from Usp_Gst_Forms_AllFormat with query type 49
 * and fills a string template by replacing #...# placeholders. For each row whose DataType is
 * btngrid, it fetches grid rows with query type 50 and groups them into entries with item arrays.
 * It then writes the file under ~/pdata/BrineVik/{FY}/{GstCodeNo} and records the file name with
 * query type 2. Both read Session["GstCodeNo"] and the FY, PTyp, PId, SNo and FId request
 * parameters, and header rows are handled in result order.
 */
using GSTExtLib;
using GSTExtLib.Sql;
using GSTExtLib.Utility;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web.SessionState;
using System.Web.UI;

public partial class BrineVik_OnLineForms_AjaxPage : Page, IRequiresSessionState
{

    #region itc01 json fle generation
    /// <summary>
    /// Builds the JSON for the opt-selected section. The fp and grid handling depend on
    /// sectionName, which only an earlier opt row sets. The status written at the end comes from
    /// the second result table of the header query, and it is checked only after the file has been
    /// written and recorded.
    /// </summary>
    private void GetITC01JSON()
    {
        // jsonText stays empty if the header query returns no rows, and that empty text is still
        // written to the file. cText collects every grid entry and is shared by all btngrid rows
        // in this call.
        string jsonText = "";
        string cText = "";

        // Step 1: Fetch Data From Database
        Database db = new EvraNia.Function.Function().GetDatabaseConnection(Convert.ToInt32(99), Convert.ToInt16(0));
        // Query type 49 returns the header rows in Tables[0], each with jsonKey, ElementData and
        // DataType. Its Tables[1] is read at the end for the invalid count.
        DbCommand dbCmdmst = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        db.AddInParameter(dbCmdmst, "@QryTyp", DbType.Int32, 49);
        db.AddInParameter(dbCmdmst, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmdmst, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmdmst, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmdmst, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmdmst, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        db.AddInParameter(dbCmdmst, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        System.Data.DataSet ds = SqlManager.GetDataSet(db, dbCmdmst);
        DataSet ds1 = null;

        // Step 2: To Dynamic geneartion of JSON String
        if (ds.Tables[0].Rows.Count > 0)
        {
            // The template has three placeholders. Each Replace only affects the first row that
            // matches, because the placeholder is gone after that. A placeholder that no row
            // replaces stays as literal text in the file.
            jsonText = "{\"gstin\":\"#gstin#\"";
            jsonText += ",\"fp\":\"#fp#\"";
            jsonText += ",\"#Sect#\":[#inv#]}";
            string sectionName = "";
            string NoteDate = "";

            foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
            {
                if (dr["jsonKey"].ToString() == "gstin") //Gstin
                {
                    jsonText = jsonText.Replace("#gstin#", dr["ElementData"].ToString());
                }
                else if (dr["jsonKey"].ToString() == "fp" && dr["ElementData"].ToString() != "")
                {
                    // For itc01_18c, fp is the month before the ElementData date, written as
                    // MMYYYY. The value is split on '-' after '/' is changed to '-', so it must
                    // hold at least three parts with month and year at indexes 1 and 2. For
                    // example, month 07 with year N gives 06N. Month 01 wraps to 12, and the year
                    // becomes N-1.
                    if (sectionName == "itc01_18c")
                    {
                        // A missing separator leaves dat shorter than three parts. Then dat[1] or
                        // dat[2] throws, and a non-numeric month makes Convert.ToInt32 throw.
                        string date = dr["ElementData"].ToString().Replace('/', '-');
                        string[] dat = date.Split('-');
                        int rmnt = Convert.ToInt32(dat[1].ToString()) - 1;
                        if (rmnt == 0) { rmnt = 12; dat[2] = (Convert.ToInt32(dat[2]) - 1).ToString(); }
                        // Months below 10 are padded so that fp always has a two-digit month. For
                        // example, 6 becomes 06.
                        if (rmnt < 10)
                            dat[1] = "0" + rmnt.ToString();
                        else
                            dat[1] = rmnt.ToString();

                        // The year part is appended as it stands, so a four-digit year gives a
                        // six-character fp.
                        string fp = dat[1] + dat[2].ToString();
                        jsonText = jsonText.Replace("#fp#", fp);
                    }
                    else if (sectionName == "itc01_18d")
                    {
                        NoteDate = ",\"ndt\":\"" + dr["ElementData"].ToString().Replace('/', '-') + "\"";
                        // itc01_18d and every section other than itc01_18c get a fixed fp of
                        // 000000. This also happens when the fp row comes before the opt row,
                        // because sectionName is still empty then.
                        jsonText = jsonText.Replace("#fp#", "000000");
                    }
                    else
                        jsonText = jsonText.Replace("#fp#", "000000");
                }
                else if (dr["jsonKey"].ToString() == "opt" && dr["ElementData"].ToString() != "")
                {
                    // The section name becomes the JSON key of the entry array. It is also stored
                    // so that later fp and btngrid rows can branch on it.
                    jsonText = jsonText.Replace("#Sect#", dr["ElementData"].ToString());
                    sectionName = dr["ElementData"].ToString();
                }
                else if (dr["DataType"].ToString() == "btngrid")
                {
                    // To Fetch Grid Data
                    DbCommand cmd = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    // Query type 50 returns the grid rows under the parent given by @ParentID.
                    db.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    db.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));

                    // The two 18c/18d sections read grid rows under parent 22, and every other
                    // section reads under parent 7. The choice depends on an opt row having come
                    // earlier in the loop.
                    if (sectionName == "itc01_18c" || sectionName == "itc01_18d")
                        db.AddInParameter(cmd, "@ParentID", DbType.Int32, 22);
                    else
                        db.AddInParameter(cmd, "@ParentID", DbType.Int32, 7);

                    db.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    ds1 = SqlManager.GetDataSet(db, cmd);

                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        string EntryType = "";
                        string itms = "";
                        System.Data.DataView dv = ds1.Tables[0].DefaultView;
                        // Grouping below only starts a new entry when ctin or inum differs from
                        // the previous row. So rows of the same invoice must be adjacent, and this
                        // sort guarantees it. Without the sort, an invoice split across the result
                        // would produce several entries.
                        dv.Sort = "ctin,inum,idt";
                        string ctin = "";
                        string inum = "";
                        // ToTable gives a separate table, so the number normalising below does not
                        // change ds1.
                        System.Data.DataTable dt = dv.ToTable();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Each amount is normalised in place. Empty or DBNull becomes 0, and
                            // any other value is formatted with at most two decimals. For example,
                            // 100.50 becomes 100.5 and 7.00 becomes 7. Values are written into the
                            // JSON unquoted, so they must be numeric. A non-numeric value makes
                            // Convert.ToDecimal throw.
                            if (dt.Rows[i]["qty"].ToString() == "") dt.Rows[i]["qty"] = 0; else dt.Rows[i]["qty"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["qty"]));
                            if (dt.Rows[i]["txval"].ToString() == "") dt.Rows[i]["txval"] = 0; else dt.Rows[i]["txval"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["txval"]));
                            if (dt.Rows[i]["tx_c"].ToString() == "") dt.Rows[i]["tx_c"] = 0; else dt.Rows[i]["tx_c"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_c"]));
                            if (dt.Rows[i]["tx_s"].ToString() == "") dt.Rows[i]["tx_s"] = 0; else dt.Rows[i]["tx_s"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_s"]));
                            if (dt.Rows[i]["tx_i"].ToString() == "") dt.Rows[i]["tx_i"] = 0; else dt.Rows[i]["tx_i"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_i"]));
                            if (dt.Rows[i]["tx_cs"].ToString() == "") dt.Rows[i]["tx_cs"] = 0; else dt.Rows[i]["tx_cs"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_cs"]));

                            // A change of ctin or inum closes the open entry and may start a new
                            // one. Rows that share ctin and inum are added as extra items to the
                            // open entry.
                            if (ctin != dt.Rows[i]["ctin"].ToString() || inum != dt.Rows[i]["inum"].ToString())
                            {
                                // When Ginpin And Invice Change
                                if (EntryType != "")
                                {
                                    // The open entry's item list fills its #ITMOBJ# placeholder
                                    // before the entry is appended to cText.
                                    EntryType = EntryType.Replace("#ITMOBJ#", itms);
                                    cText = cText + EntryType;
                                }

                                // Both buffers are cleared before the new row is checked. So if
                                // the row is skipped, no entry is open and later rows of the same
                                // invoice cannot add items through the else branch.
                                EntryType = itms = "";

                                if ((dt.Rows[i]["ctin"].ToString() == "") || (dt.Rows[i]["inum"].ToString() == "") || (dt.Rows[i]["idt"].ToString() == "")
                                    || (dt.Rows[i]["goods_ty"].ToString() == "") || (dt.Rows[i]["descs"].ToString() == "") || (dt.Rows[i]["uqc"].ToString() == "")
                                    || (dt.Rows[i]["qty"].ToString() == "") || (dt.Rows[i]["txval"].ToString() == ""))
                                    continue;

                                // The separating comma goes before the entry, and only once cText
                                // already holds an entry. The first entry written has no leading
                                // comma.
                                if (cText != "")
                                    EntryType = EntryType + ",";

                                // ctin, inum and idt are inserted as they stand. flag is always N,
                                // and #ITMOBJ# marks where the item array is placed when the entry
                                // closes.
                                EntryType = EntryType + "{\"ctin\": \"" + dt.Rows[i]["ctin"] + "\",\"inum\": \"" + dt.Rows[i]["inum"] + "\",\"idt\": \"" + dt.Rows[i]["idt"]
                                    + "\"" + NoteDate + ",\"flag\": \"N\",\"itms\": [#ITMOBJ#]}";

                                // The first item of an entry comes from the same row that opens
                                // it. Only descs goes through JsonText, and the other text fields
                                // are inserted without change.
                                itms = "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                    + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"txval\": " + dt.Rows[i]["txval"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                    + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";

                                ctin = dt.Rows[i]["ctin"].ToString();
                                inum = dt.Rows[i]["inum"].ToString();
                            }
                            else if (EntryType != "" && (dt.Rows[i]["goods_ty"].ToString() != "") && (dt.Rows[i]["descs"].ToString() != "") && (dt.Rows[i]["uqc"].ToString() != "")
                                    && (dt.Rows[i]["qty"].ToString() != "") && (dt.Rows[i]["txval"].ToString() != ""))
                            {
                                // Items are joined with commas inside the open entry. Rows with
                                // any empty item field add nothing.
                                if (itms != "")
                                    itms = itms + ",";

                                itms = itms + "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                    + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"txval\": " + dt.Rows[i]["txval"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                    + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";
                            }
                        }

                        //if last record
                        if (EntryType != "")
                        {
                            // The loop only closes an entry when the key changes, so the last
                            // entry is closed here.
                            EntryType = EntryType.Replace("#ITMOBJ#", itms);
                            cText = cText + EntryType;
                        }

                        EntryType = itms = "";

                        // Only the first btngrid row with grid data fills #inv#. Entries from
                        // later btngrid rows still go into cText, but the placeholder is already
                        // gone.
                        jsonText = jsonText.Replace("#inv#", cText);
                    }
                }
            }
        }

        // To Create geter folder to saperate data financial year wise
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        // The folders are laid out as year, then code number, and each level is created only if it
        // is missing.
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        // To Generate File
        string fileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_21.json";
        // WriteAllText replaces any earlier file with the same name. So a second run for the same
        // code, FY, FId and SNo overwrites the first.
        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + fileName);
        File.WriteAllText(path, jsonText);

        // Query type 2 saves the file name as element ID_21 with @Id 21, the same number used as
        // the file name suffix.
        DbCommand dbCmd1 = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        db.AddInParameter(dbCmd1, "@QryTyp", DbType.Int32, 2);
        db.AddInParameter(dbCmd1, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmd1, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmd1, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmd1, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmd1, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        db.AddInParameter(dbCmd1, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        db.AddInParameter(dbCmd1, "@Id", DbType.Int32, Convert.ToInt16(21));
        db.AddInParameter(dbCmd1, "@DataIndex", DbType.Int32, Convert.ToInt16(0));
        db.AddInParameter(dbCmd1, "@ElementName", DbType.String, "ID_21");
        db.AddInParameter(dbCmd1, "@ElementData", DbType.String, fileName);
        SqlManager.ExecuteNonQuery(db, dbCmd1);

        // Tables[1] of the header query must hold at least one row, or this throws. Any first-cell
        // value other than 0 is returned as InvalidCount with status false. The file has already
        // been written and recorded either way.
        if (ds.Tables[1].Rows[0][0].ToString() != "0")
        {
            Response.Write("{\"status\":\"false\",\"InvalidCount\":\"" + ds.Tables[1].Rows[0][0].ToString() + "\"}");
            return;
        }
        else
            Response.Write("{\"status\":\"success\"}");
    }
    #endregion itc01

    #region itc03 json file generation
    /// <summary>
    /// To generate json from database.
    /// </summary>
    private void GetITC03JSON()
    {
        // cText gathers the entries of every btngrid row. It is placed into #inv# once, after all
        // header rows are processed.
        string jsonText = "";
        string cText = "";

        // Step 1: Fetch Data From Database
        Database db = new EvraNia.Function.Function().GetDatabaseConnection(Convert.ToInt32(99), Convert.ToInt16(0));
        DbCommand dbCmdmst = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        // Same header query as in GetITC01JSON: query type 49 with the same parameters.
        db.AddInParameter(dbCmdmst, "@QryTyp", DbType.Int32, 49);
        db.AddInParameter(dbCmdmst, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmdmst, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmdmst, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmdmst, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmdmst, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        db.AddInParameter(dbCmdmst, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        System.Data.DataSet ds = SqlManager.GetDataSet(db, dbCmdmst);
        DataSet ds1 = null;

        // Step 2: To Dynamic geneartion of JSON String
        if (ds.Tables[0].Rows.Count > 0)
        {
            // The removal strings below must match this template text exactly, including the two
            // spaces before doe. Changing the spacing here would leave unused fields in the
            // output.
            jsonText = "{\"gstin\": \"#gstin#\",\"rtn_typ\": \"#rtn#\",\"comp_arn\": \"#arn#\",\"dof\": \"#dof#\",  \"doe\": \"#doe#\",  \"invs\": [#inv#] }";
            string sectionName = "";

            foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
            {
                if (dr["jsonKey"].ToString() == "gstin") //Gstin
                {
                    jsonText = jsonText.Replace("#gstin#", dr["ElementData"].ToString());
                }
                else if (dr["jsonKey"].ToString() == "rtn_typ")
                {
                    // The return type is upper-cased and underscores become hyphens. For example,
                    // itc03_4a becomes ITC03-4A, which the comp_arn, dof and doe branches compare
                    // against.
                    sectionName = dr["ElementData"].ToString().ToUpper();

                    sectionName = sectionName.Replace("_", "-");
                    jsonText = jsonText.Replace("#rtn#", sectionName.ToString().ToUpper());
                }
                else if (dr["jsonKey"].ToString() == "comp_arn")
                {
                    // comp_arn is kept only for ITC03-4A and is removed from the template
                    // otherwise. This includes when its row comes before the rtn_typ row.
                    if (sectionName == "ITC03-4A")
                        jsonText = jsonText.Replace("#arn#", dr["ElementData"].ToString());
                    else
                        jsonText = jsonText.Replace(",\"comp_arn\": \"#arn#\"", "");
                }
                else if (dr["jsonKey"].ToString() == "dof")
                {
                    // dof follows the same rule as comp_arn: it is kept only for ITC03-4A.
                    if (sectionName == "ITC03-4A")
                        jsonText = jsonText.Replace("#dof#", dr["ElementData"].ToString());
                    else
                        jsonText = jsonText.Replace(",\"dof\": \"#dof#\"", "");
                }
                else if (dr["jsonKey"].ToString() == "doe")
                {
                    // doe is kept only for ITC03-4B. Its removal string includes the two spaces
                    // that the template uses.
                    if (sectionName == "ITC03-4B")
                        jsonText = jsonText.Replace("#doe#", dr["ElementData"].ToString());
                    else
                        jsonText = jsonText.Replace(",  \"doe\": \"#doe#\"", "");
                }
                else if (dr["DataType"].ToString() == "btngrid")
                {
                    // To Fetch Grid Data
                    DbCommand cmd = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    db.AddInParameter(cmd, "@QryTyp", DbType.Int32, 50);
                    db.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    db.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    db.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    db.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    db.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    // Here the parent of the grid rows is the header row's own ID, unlike the
                    // fixed parent values in GetITC01JSON.
                    db.AddInParameter(cmd, "@ParentID", DbType.Int32, Convert.ToInt32(dr["ID"]));
                    db.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    ds1 = SqlManager.GetDataSet(db, cmd);

                    if (ds1.Tables[0].Rows.Count > 0)
                    {
                        string EntryType = "";
                        string itms = "";
                        System.Data.DataView dv = ds1.Tables[0].DefaultView;
                        // Grid tables come in two shapes. A table with inum groups by cpty_r,
                        // cpty_ur and invoice. A table without inum groups by the two counterparty
                        // columns only, and its entries carry no inum or idt.
                        if (ds1.Tables[0].Columns.Contains("inum"))
                            dv.Sort = "cpty_r,cpty_ur,inum,idt";
                        else
                            dv.Sort = "cpty_r,cpty_ur";

                        string cpty_r = "";
                        string cpty_ur = "";
                        string inum = "";
                        System.Data.DataTable dt = dv.ToTable();

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // Empty counterparty fields get defaults: fifteen zeros for cpty_r and
                            // NA for cpty_ur. After this, the check for both being empty in the
                            // skip tests below can no longer be true. The defaults are applied
                            // after sorting, so these rows stay where the empty values sorted.
                            if (dt.Rows[i]["cpty_r"].ToString() == "") dt.Rows[i]["cpty_r"] = "000000000000000";
                            if (dt.Rows[i]["cpty_ur"].ToString() == "") dt.Rows[i]["cpty_ur"] = "NA";
                            // Amounts are normalised as in GetITC01JSON: empty becomes 0, and
                            // other values get at most two decimals. For example, 12.50 becomes
                            // 12.5.
                            if (dt.Rows[i]["qty"].ToString() == "") dt.Rows[i]["qty"] = 0; else dt.Rows[i]["qty"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["qty"]));
                            if (dt.Rows[i]["val"].ToString() == "") dt.Rows[i]["val"] = 0; else dt.Rows[i]["val"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["val"]));
                            if (dt.Rows[i]["tx_c"].ToString() == "") dt.Rows[i]["tx_c"] = 0; else dt.Rows[i]["tx_c"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_c"]));
                            if (dt.Rows[i]["tx_s"].ToString() == "") dt.Rows[i]["tx_s"] = 0; else dt.Rows[i]["tx_s"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_s"]));
                            if (dt.Rows[i]["tx_i"].ToString() == "") dt.Rows[i]["tx_i"] = 0; else dt.Rows[i]["tx_i"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_i"]));
                            if (dt.Rows[i]["tx_cs"].ToString() == "") dt.Rows[i]["tx_cs"] = 0; else dt.Rows[i]["tx_cs"] = string.Format("{0:0.##}", Convert.ToDecimal(dt.Rows[i]["tx_cs"]));

                            // The column check is repeated for every row, but its result is the
                            // same for the whole table.
                            if (ds1.Tables[0].Columns.Contains("inum"))
                            {
                                // A change of cpty_r, cpty_ur or inum closes the open entry. Rows
                                // that share all three add items to it.
                                if (cpty_r != dt.Rows[i]["cpty_r"].ToString() || cpty_ur != dt.Rows[i]["cpty_ur"].ToString() || inum != dt.Rows[i]["inum"].ToString())
                                {
                                    // When Ginpin And Invice Change
                                    {
                                        if (EntryType != "")
                                        {
                                            EntryType = EntryType.Replace("#ITMOBJ#", itms);
                                            cText = cText + EntryType;
                                        }

                                        EntryType = itms = "";

                                        // A row with a missing inum, idt or item field is skipped,
                                        // and its keys are not recorded. So the next row of the
                                        // same invoice is treated as a new key and may start the
                                        // entry.
                                        if ((dt.Rows[i]["cpty_r"].ToString() == "" && dt.Rows[i]["cpty_ur"].ToString() == "") || (dt.Rows[i]["inum"].ToString() == "") || (dt.Rows[i]["idt"].ToString() == "")
                                        || (dt.Rows[i]["goods_ty"].ToString() == "") || (dt.Rows[i]["descs"].ToString() == "") || (dt.Rows[i]["uqc"].ToString() == "")
                                        || (dt.Rows[i]["qty"].ToString() == "") || (dt.Rows[i]["val"].ToString() == ""))
                                            continue;

                                        if (cText != "")
                                            EntryType = EntryType + ",";

                                        // Each entry holds both counterparty fields and the
                                        // invoice fields, with flag always N. #ITMOBJ# is replaced
                                        // when the entry closes.
                                        EntryType = EntryType + "{\"cpty_r\": \"" + dt.Rows[i]["cpty_r"] + "\",\"cpty_ur\": \"" + dt.Rows[i]["cpty_ur"] + "\""
                                            + ",\"inum\": \"" + dt.Rows[i]["inum"] + "\",\"idt\": \"" + dt.Rows[i]["idt"] + "\",\"flag\": \"N\",\"itms\": [#ITMOBJ#]}";

                                        // inum is recorded before the item is built, and cpty_r
                                        // and cpty_ur after it. All three are set only when the
                                        // row is valid.
                                        inum = dt.Rows[i]["inum"].ToString();

                                        itms = "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                            + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"val\": " + dt.Rows[i]["val"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                            + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";

                                        cpty_r = dt.Rows[i]["cpty_r"].ToString();
                                        cpty_ur = dt.Rows[i]["cpty_ur"].ToString();
                                    }
                                }
                                else if (EntryType != "" && (dt.Rows[i]["goods_ty"].ToString() != "") && (dt.Rows[i]["descs"].ToString() != "") && (dt.Rows[i]["uqc"].ToString() != "")
                                        && (dt.Rows[i]["qty"].ToString() != "") && (dt.Rows[i]["val"].ToString() != ""))
                                {
                                    // Extra items of the same invoice are comma-joined. They are
                                    // added only while an entry is open and every item field is
                                    // present.
                                    if (itms != "")
                                        itms = itms + ",";

                                    itms = itms + "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                        + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"val\": " + dt.Rows[i]["val"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                        + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";
                                }
                            }
                            else
                            {
                                // Without inum, one entry is built per counterparty pair. All rows
                                // of that pair become its items.
                                if (cpty_r != dt.Rows[i]["cpty_r"].ToString() || cpty_ur != dt.Rows[i]["cpty_ur"].ToString())
                                {
                                    // When Ginpin And Invice Change
                                    if (EntryType != "")
                                    {
                                        EntryType = EntryType.Replace("#ITMOBJ#", itms);
                                        cText = cText + EntryType;
                                    }

                                    EntryType = itms = "";

                                    // This is the same skip rule as the invoice branch, without
                                    // the inum and idt checks.
                                    if ((dt.Rows[i]["cpty_r"].ToString() == "" && dt.Rows[i]["cpty_ur"].ToString() == "")
                                       || (dt.Rows[i]["goods_ty"].ToString() == "") || (dt.Rows[i]["descs"].ToString() == "") || (dt.Rows[i]["uqc"].ToString() == "")
                                       || (dt.Rows[i]["qty"].ToString() == "") || (dt.Rows[i]["val"].ToString() == ""))
                                        continue;

                                    if (cText != "")
                                        EntryType = EntryType + ",";

                                    // This entry shape has no inum and idt. Only the counterparty
                                    // fields, flag and items appear.
                                    EntryType = EntryType + "{\"cpty_r\": \"" + dt.Rows[i]["cpty_r"] + "\",\"cpty_ur\": \"" + dt.Rows[i]["cpty_ur"] + "\",\"flag\": \"N\",\"itms\": [#ITMOBJ#]}";

                                    itms = "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                        + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"val\": " + dt.Rows[i]["val"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                        + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";

                                    cpty_r = dt.Rows[i]["cpty_r"].ToString();
                                    cpty_ur = dt.Rows[i]["cpty_ur"].ToString();
                                }
                                else if (EntryType != "" && (dt.Rows[i]["goods_ty"].ToString() != "") && (dt.Rows[i]["descs"].ToString() != "") && (dt.Rows[i]["uqc"].ToString() != "")
                                   && (dt.Rows[i]["qty"].ToString() != "") && (dt.Rows[i]["val"].ToString() != ""))
                                {
                                    // Items for the same counterparty pair are comma-joined into
                                    // the open entry.
                                    if (itms != "")
                                        itms = itms + ",";

                                    itms = itms + "{\"goods_ty\": \"" + dt.Rows[i]["goods_ty"] + "\",\"desc\": \"" + JsonText(dt.Rows[i]["descs"]) + "\",\"uqc\": \"" + dt.Rows[i]["uqc"] + "\""
                                        + ",\"qty\": " + dt.Rows[i]["qty"] + ",\"val\": " + dt.Rows[i]["val"] + ",\"tx_c\": " + dt.Rows[i]["tx_c"] + ",\"tx_s\": " + dt.Rows[i]["tx_s"]
                                        + ",\"tx_i\": " + dt.Rows[i]["tx_i"] + ",\"tx_cs\": " + dt.Rows[i]["tx_cs"] + "}";
                                }
                            }
                        }

                        //if last record
                        if (EntryType != "")
                        {
                            EntryType = EntryType.Replace("#ITMOBJ#", itms);
                            cText = cText + EntryType;
                        }

                        EntryType = itms = "";
                    }
                }
            }

            // This runs once after every header row is handled, so entries from all grids end up
            // in the single invs array.
            jsonText = jsonText.Replace("#inv#", cText);
        }

        // To Create geter folder to saperate data financial year wise
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        // The folder layout is the same as in GetITC01JSON: ~/pdata/BrineVik, then the year, then
        // the code number.
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        // To Generate File
        string fileName = "OF_" + Session["GstCodeNo"].ToString() + "_" + requestParams["FY"].ToString() + "_" + requestParams["FId"].ToString() + "_" + requestParams["SNo"].ToString() + "_40.json";
        // The file name ends in _40, so this output does not collide with the _21 file for the
        // same code, year, FId and SNo.
        string path = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString() + "/" + fileName);
        File.WriteAllText(path, jsonText);

        // The file name is recorded as element ID_40 with @Id 40, matching the suffix.
        DbCommand dbCmd1 = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        db.AddInParameter(dbCmd1, "@QryTyp", DbType.Int32, 2);
        db.AddInParameter(dbCmd1, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCmd1, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCmd1, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCmd1, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCmd1, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        db.AddInParameter(dbCmd1, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        db.AddInParameter(dbCmd1, "@Id", DbType.Int32, Convert.ToInt16(40));
        db.AddInParameter(dbCmd1, "@DataIndex", DbType.Int32, Convert.ToInt16(0));
        db.AddInParameter(dbCmd1, "@ElementName", DbType.String, "ID_40");
        db.AddInParameter(dbCmd1, "@ElementData", DbType.String, fileName);
        SqlManager.ExecuteNonQuery(db, dbCmd1);
        // Success is always reported here. Unlike GetITC01JSON, no invalid count is checked.
        Response.Write("{\"status\":\"success\"}");
    }
    #endregion
}
