/*
 * Builds a JSON return document for one form from rows of the Usp_Gst_Forms_AllFormat stored
 * procedure and saves it, alongside helpers for option lists and month or period text. Every
 * database call is keyed by Session["GstCodeNo"] and the FY, PTyp, PId, FId and SNo values in
 * requestParams, so these must be set before those methods run. GetITC04JSON fetches the element
 * rows, expands each grid element through a second query into grouped JSON arrays, joins the year
 * and period rows into one period code, and writes the text by string concatenation. When forApi
 * is set the result goes to a temp file named in the session; otherwise it goes to a file under
 * ~/pdata/BrineVik whose name is saved back through the same procedure, and a small status JSON is
 * written to the response.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Web.Security;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.Function;
using System.Data.SqlClient;
using GSTExtLib.Sql;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

    private DataTable RowsData()
    {
        DataTable dtRow = null;
        Database BrineVikdb = (new Function()).GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = BrineVikdb.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        BrineVikdb.AddInParameter(cmd, "@QryTyp", DbType.Int32, 14);
        BrineVikdb.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        BrineVikdb.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        BrineVikdb.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        BrineVikdb.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        BrineVikdb.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        BrineVikdb.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        BrineVikdb.AddInParameter(cmd, "@ID", DbType.Int32, this.ParentRowDataID);
        DataSet ds = new DataSet();
        ds = SqlManager.GetDataSet(BrineVikdb, cmd);
        // A procedure call that returns no result set leaves dtRow null, so callers must check for
        // null.
        if (ds.Tables.Count > 0)
            dtRow = ds.Tables[0];
        return dtRow;
    }

    /// <summary>
    /// Parses ENum, a '~'-separated list of "value^name" pairs, into a one-table DataSet with Value
    /// and Name columns; "1^Yes~2^No" gives rows (1, Yes) and (2, No). For ControlType "list" a
    /// blank row is added first. Every item must contain '^', else arrSplitData[1] throws
    /// IndexOutOfRangeException; an empty ENum also throws, since it splits into one empty item.
    /// Text after a second '^' is ignored.
    /// </summary>
    public DataSet ResolveDataSource(string ControlType, string ENum)
    {
        DataSet ds = new DataSet();
        DataTable dtSource = new DataTable();
        dtSource.Columns.Add("Value");
        dtSource.Columns.Add("Name");
        if (ControlType == "list")
            dtSource.Rows.Add("", "");
        string DatSource = ENum;
        foreach (string arrData in DatSource.Split('~'))
        {
            string[] arrSplitData = arrData.Split('^');
            DataRow dr = dtSource.NewRow();
            dr["Value"] = arrSplitData[0];
            dr["Name"] = arrSplitData[1];
            dtSource.Rows.Add(dr);
        }

        ds.Tables.Add(dtSource);
        return ds;
    }
    string PopupHeader(string Header)
    {
        return "";
    }

    /// <summary>
    /// Maps a two-digit month "01" to "12" to its English name; any other input, including "1"
    /// without the leading zero, returns an empty string.
    /// </summary>
    string GetMonthName(string iperiod)
    {
        string strMonth = "";
        switch (iperiod)
        {
            case "01":
                strMonth = "January";
                break;
            case "02":
                strMonth = "February";
                break;
            case "03":
                strMonth = "March";
                break;
            case "04":
                strMonth = "April";
                break;
            case "05":
                strMonth = "May";
                break;
            case "06":
                strMonth = "June";
                break;
            case "07":
                strMonth = "July";
                break;
            case "08":
                strMonth = "August";
                break;
            case "09":
                strMonth = "September";
                break;
            case "10":
                strMonth = "October";
                break;
            case "11":
                strMonth = "November";
                break;
            case "12":
                strMonth = "December";
                break;
        }
        return strMonth;
    }

    /// <summary>
    /// Maps a full English month name or its three-letter form to a two-digit month ("May" is
    /// both). Matching is case-sensitive, and unknown text returns "".
    /// </summary>
    string GetMonthPeriodByName(string monthName)
    {
        string iperiod = "";
        switch (monthName)
        {
            case "January":
            case "Jan":
                iperiod = "01";
                break;
            case "February":
            case "Feb":
                iperiod = "02";
                break;
            case "March":
            case "Mar":
                iperiod = "03";
                break;
            case "April":
            case "Apr":
                iperiod = "04";
                break;
            case "May":
                iperiod = "05";
                break;
            case "June":
            case "Jun":
                iperiod = "06";
                break;
            case "July":
            case "Jul":
                iperiod = "07";
                break;
            case "August":
            case "Aug":
                iperiod = "08";
                break;
            case "September":
            case "Sep":
                iperiod = "09";
                break;
            case "October":
            case "Oct":
                iperiod = "10";
                break;
            case "November":
            case "Nov":
                iperiod = "11";
                break;
            case "December":
            case "Dec":
                iperiod = "12";
                break;
        }
        return iperiod;
    }


    /// <summary>
    /// Returns "MMYYYY". With a '-' in monthName, as in "Jan-2024", the text before the first '-'
    /// gives the month and the next part gives the year, so the result is "012024" and Year is
    /// unused. Otherwise Year is read as "YYYY-YY": "February" with "2023-24" gives "02" + "2024" =
    /// "022024", and "April" gives "042023". An unrecognised name yields an empty month, so only
    /// the start year is returned.
    /// </summary>
    string GetMonthYearByPeriodName(string monthName, string Year)
    {
        string strpyear = "";
        string iyear = "";
        string iperiod = "";
        if (monthName.Contains("-"))
        {
            iperiod = GetMonthPeriodByName(monthName.Split('-')[0].ToString());
            iyear = monthName.Split('-')[1];
        }
        else
        {
            iperiod = GetMonthPeriodByName(monthName);
            if (iperiod == "01" || iperiod == "02" || iperiod == "03")
            {
                // The characters from index 5 must parse as a number; "2023-24" gives 24 + 2000 =
                // 2024.
                iyear = Year.Substring(5);
                iyear = (Convert.ToInt16(iyear) + 2000).ToString();
            }
            else
                iyear = Year.Substring(0, 4);
        }
        strpyear = iperiod + iyear;
        return strpyear;
    }

    /// <summary>
    /// Turns a value into text that can sit between double quotes in the hand-built JSON.
    /// Convert.ToString maps null and DBNull to "", and JavaScriptStringEncode escapes quotes,
    /// backslashes and control characters.
    /// </summary>
    private static string JsonText(object value)
    {
        return HttpUtility.JavaScriptStringEncode(Convert.ToString(value));
    }
    /// <summary>
    /// Query type 49 returns the form's element rows in table 0 and a count in table 1. The element
    /// rows are walked in order: "btngrid" rows become arrays built from query type 50, "fpy" and
    /// "fp" rows build the period value, and each remaining row becomes a string property. The
    /// finished text is then saved, its file name is recorded, and a status object is written to
    /// the response.
    /// </summary>
    private void GetITC04JSON()
    {
        #region Buttongrid
        // strfp carries state across loop iterations. The year from an "fpy" row and the code from
        // an "fp" row are joined in it, so its final form depends on which of the two rows comes
        // first.
        string json = "{";
        string strfp = "";
        Database BrineVikdb = (new Function()).GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand cmd = BrineVikdb.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        BrineVikdb.AddInParameter(cmd, "@QryTyp", DbType.Int32, 49);
        BrineVikdb.AddInParameter(cmd, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        BrineVikdb.AddInParameter(cmd, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        BrineVikdb.AddInParameter(cmd, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        BrineVikdb.AddInParameter(cmd, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        BrineVikdb.AddInParameter(cmd, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        BrineVikdb.AddInParameter(cmd, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        DataSet dsData = SqlManager.GetDataSet(BrineVikdb, cmd);
        DataSet dsGrid = null;
        // dsData.Tables[0] must exist; rows are handled in the order returned, and the JSON keys
        // appear in that same order.
        if (dsData.Tables[0].Rows.Count > 0)
        {
            foreach (DataRow dr in dsData.Tables[0].Rows)
            {
                // A grid's lines come from query type 50, filtered by this element row's ID as
                // @ParentID.
                if (dr["DataType"].ToString() == "btngrid")
                {
                    DbCommand cmdGrid = BrineVikdb.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
                    BrineVikdb.AddInParameter(cmdGrid, "@QryTyp", DbType.Int32, 50);
                    BrineVikdb.AddInParameter(cmdGrid, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                    BrineVikdb.AddInParameter(cmdGrid, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
                    BrineVikdb.AddInParameter(cmdGrid, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
                    BrineVikdb.AddInParameter(cmdGrid, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
                    BrineVikdb.AddInParameter(cmdGrid, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
                    BrineVikdb.AddInParameter(cmdGrid, "@ParentID", DbType.Int32, Convert.ToInt32(dr["ID"]));
                    BrineVikdb.AddInParameter(cmdGrid, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
                    int previousTimeout = cmdGrid.CommandTimeout;
                    // CommandTimeout is in seconds. The value 400 applies only to this grid query,
                    // and the earlier value is put back afterwards.
                    cmdGrid.CommandTimeout = 400;
                    dsGrid = SqlManager.GetDataSet(BrineVikdb, cmdGrid);
                    cmdGrid.CommandTimeout = previousTimeout;
                    // A grid with no rows adds nothing to the JSON, so its key is left out
                    // entirely rather than written as an empty array.
                    if (dsGrid.Tables[0].Rows.Count > 0)
                    {
                        int ColCount = 0;
                        // The table takes jsonKey as its name so that the sort and the branches
                        // below can choose the layout by name: "m2jw", "table5A", "table5B" or
                        // "table5C".
                        dsGrid.Tables[0].TableName = dr["jsonKey"].ToString();
                        // This pass normalises cells in place and removes rows that have nothing
                        // filled in, before any JSON is built.
                        for (int i = 0; i < dsGrid.Tables[0].Rows.Count; )
                        {
                            // ColCount starts at 1 and gains one for each non-"flag" cell that
                            // reads "" or "0"; DBNull also reads as "". For example, with one
                            // "flag" column and 7 other columns all blank, the count is 1 + 7 = 8,
                            // which equals Columns.Count, so the row is dropped; a single filled
                            // cell keeps it.
                            ColCount = 1;
                            for (int j = 0; j < dsGrid.Tables[0].Columns.Count; j++)
                            {
                                string col = dsGrid.Tables[0].Columns[j].ColumnName;
                                if (col != "flag")
                                {
                                    // Blank or zero challan, state-code and invoice cells become
                                    // "NA", and blank amount and quantity cells become "0". The
                                    // decimal formatting below therefore never receives an empty
                                    // string for those columns.
                                    if (dsGrid.Tables[0].Rows[i][j].ToString() == "" || dsGrid.Tables[0].Rows[i][j].ToString() == "0")
                                    {
                                        ColCount = ColCount + 1;
                                        if (col == "jw_chnum"
                                            || col == "jw_chdt"
                                            || col == "jw2_st_cd"
                                            || col == "inum"
                                            || col == "idt")
                                            dsGrid.Tables[0].Rows[i][j] = "NA";

                                        if (col == "qty"
                                            || col == "val"
                                            || col == "tx_i"
                                            || col == "tx_c"
                                            || col == "tx_s"
                                            || col == "tx_cs")
                                            dsGrid.Tables[0].Rows[i][j] = "0";
                                        if (col == "lwqty")
                                            dsGrid.Tables[0].Rows[i][j] = "0";
                                    }
                                    // "{0:0.##}" keeps at most two decimals and drops trailing
                                    // zeros, so 12.500 becomes "12.5" and 3.00 becomes "3". It
                                    // uses the current culture's decimal separator. These values
                                    // are later written unquoted as JSON numbers.
                                    if (col == "qty"
                                           || col == "val"
                                           || col == "tx_cs"
                                           || col == "lwqty")
                                        dsGrid.Tables[0].Rows[i][j] = string.Format("{0:0.##}", Convert.ToDecimal(dsGrid.Tables[0].Rows[i][j]));

                                    // The letter 'b' is appended to whatever goods_ty holds,
                                    // including an empty value.
                                    if (col == "goods_ty")
                                        dsGrid.Tables[0].Rows[i][j] = dsGrid.Tables[0].Rows[i][j].ToString() + 'b';
                                    // Date cells are rewritten as dd-MM-yyyy only when
                                    // HandlerCommon.TryParseDateTime yields a date other than
                                    // DateTime.MinValue; otherwise the cell text is left as it is.
                                    if (col == "chdt"
                                               || col == "o_chdt"
                                               || col == "idt"
                                               || col == "jw2_chdt")
                                    {
                                        DateTime dtchdt;
                                        Handler.HandlerCommon.TryParseDateTime(dsGrid.Tables[0].Rows[i][j].ToString(), out dtchdt);
                                        if (dtchdt != DateTime.MinValue)
                                            dsGrid.Tables[0].Rows[i][j] = dtchdt.ToString("dd-MM-yyyy");
                                    }
                                }
                            }
                            // After RemoveAt the next row shifts into index i, so i advances only
                            // when the current row is kept.
                            if (ColCount == dsGrid.Tables[0].Columns.Count - 0)
                                dsGrid.Tables[0].Rows.RemoveAt(i);
                            else
                                i++;
                        }
                        // Str collects this grid's array elements, each ending in "]},". The
                        // grouping branches below depend on that fixed three-character ending.
                        string Str = "";
                        // The sort puts rows that share grouping keys next to each other. This is
                        // required because each row is compared only with the row before it.
                        DataView dv = dsGrid.Tables[0].DefaultView;
                        if (dsGrid.Tables[0].TableName == "m2jw")
                            dv.Sort = "chnum,chdt";
                        else if (dsGrid.Tables[0].TableName == "table5A" || dsGrid.Tables[0].TableName == "table5B")
                            dv.Sort = "jw_stcd,ctin,jw2_chnum,o_chnum";
                        else
                            dv.Sort = "jw_stcd,ctin,o_chnum";
                        // These previous-row keys are declared per grid, so grouping never carries
                        // over from one grid to the next.
                        string prevChnum = "";
                        string prevctin = "";
                        string prevjwstcd = "";
                        string prevjwchnum = "";
                        // The loop reads this sorted copy; dsGrid.Tables[0] is used below only for
                        // its name.
                        DataTable DataSortview = dv.ToTable();

                        for (int i = 0; i < DataSortview.Rows.Count; i++)
                        {
                            #region m2jw
                            // m2jw produces one object per challan number, with its lines in
                            // "itms". Rows with an empty chnum produce nothing.
                            if (dsGrid.Tables[0].TableName == "m2jw")
                            {
                                if (DataSortview.Rows[i]["chnum"].ToString() != "")
                                {
                                    // For the same chnum as the previous row, cutting the last
                                    // three characters "]}," reopens the previous object's itms
                                    // array. After {…,"itms":[{A}]}, a second matching row leaves
                                    // {…,"itms":[{A},{B}]},. Only chnum is compared.
                                    if (prevChnum == DataSortview.Rows[i]["chnum"].ToString())
                                    {
                                        Str = Str.Substring(0, Str.Length - 3);
                                        Str = Str + ",{\"goods_ty\":\"" + JsonText(DataSortview.Rows[i]["goods_ty"]) + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\"" + JsonText(DataSortview.Rows[i]["uqc"])
                                            + "\",\"qty\":" + DataSortview.Rows[i]["qty"] + ",\"txval\":" + DataSortview.Rows[i]["val"] + ",\"tx_i\":" + DataSortview.Rows[i]["tx_i"] +
                                            ",\"tx_c\":" + DataSortview.Rows[i]["tx_c"] + ",\"tx_s\":" + DataSortview.Rows[i]["tx_s"] + ",\"tx_cs\":" + DataSortview.Rows[i]["tx_cs"] + "}]},";
                                    }
                                    else if (DataSortview.Rows[i]["ctin"].ToString() != "")
                                    {
                                        // A new challan includes ctin only when it is not blank;
                                        // the else branch writes the same object without it. flag
                                        // is always "N".
                                        Str = Str + "{\"ctin\":\"" + JsonText(DataSortview.Rows[i]["ctin"]) + "\",\"jw_stcd\":\"" + JsonText(DataSortview.Rows[i]["jw_stcd"])
                                            + "\",\"chnum\":\"" + JsonText(DataSortview.Rows[i]["chnum"]) + "\",\"chdt\":\"" + JsonText(DataSortview.Rows[i]["chdt"]) + "\",\"flag\":\"N\""
                                            + ",\"itms\":[{\"goods_ty\":\"" + JsonText(DataSortview.Rows[i]["goods_ty"]) + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\"" + JsonText(DataSortview.Rows[i]["uqc"])
                                            + "\",\"qty\":" + DataSortview.Rows[i]["qty"] + ",\"txval\":" + DataSortview.Rows[i]["val"] + ",\"tx_i\":" + DataSortview.Rows[i]["tx_i"] +
                                            ",\"tx_c\":" + DataSortview.Rows[i]["tx_c"] + ",\"tx_s\":" + DataSortview.Rows[i]["tx_s"] + ",\"tx_cs\":" + DataSortview.Rows[i]["tx_cs"] + "}]},";
                                    }
                                    else
                                    {
                                        Str = Str + "{\"jw_stcd\":\"" + JsonText(DataSortview.Rows[i]["jw_stcd"])
                                            + "\",\"chnum\":\"" + JsonText(DataSortview.Rows[i]["chnum"]) + "\",\"chdt\":\"" + JsonText(DataSortview.Rows[i]["chdt"]) + "\",\"flag\":\"N\""
                                            + ",\"itms\":[{\"goods_ty\":\"" + JsonText(DataSortview.Rows[i]["goods_ty"]) + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\"" + JsonText(DataSortview.Rows[i]["uqc"])
                                            + "\",\"qty\":" + DataSortview.Rows[i]["qty"] + ",\"txval\":" + DataSortview.Rows[i]["val"] + ",\"tx_i\":" + DataSortview.Rows[i]["tx_i"] +
                                            ",\"tx_c\":" + DataSortview.Rows[i]["tx_c"] + ",\"tx_s\":" + DataSortview.Rows[i]["tx_s"] + ",\"tx_cs\":" + DataSortview.Rows[i]["tx_cs"] + "}]},";
                                    }
                                    // prevChnum changes only for rows that have a chnum, since
                                    // blank-challan rows skip this block.
                                    prevChnum = DataSortview.Rows[i]["chnum"].ToString();
                                }
                            }


                            #endregion

                            #region 5A,5B
                            else if (dsGrid.Tables[0].TableName == "table5A" || dsGrid.Tables[0].TableName == "table5B")
                            {
                                // lwuqc is written only when present, and it carries its own
                                // leading comma so it sits between qty and lwqty.
                                string lwuqc = "";
                                if (DataSortview.Rows[i]["lwuqc"].ToString() != "")
                                    lwuqc = ",\"lwuqc\":\"" + DataSortview.Rows[i]["lwuqc"].ToString() + "\"";

                                string ochdt = "";

                                // The o_chnum/o_chdt and jw2_chnum/jw2_chdt pieces are optional
                                // and have no leading comma. A comma goes between them only when
                                // both exist.
                                if (DataSortview.Rows[i]["o_chnum"].ToString() != "")
                                    ochdt = "\"o_chnum\":\"" + DataSortview.Rows[i]["o_chnum"] + "\",\"o_chdt\":\"" + DataSortview.Rows[i]["o_chdt"] + "\"";


                                string jwch2dt = "";
                                if (DataSortview.Rows[i]["jw2_chnum"].ToString() != "")
                                    jwch2dt = "\"jw2_chnum\":\"" + DataSortview.Rows[i]["jw2_chnum"] + "\",\"jw2_chdt\":\"" + DataSortview.Rows[i]["jw2_chdt"] + "\"";

                                if (ochdt != "" && jwch2dt != "")
                                    jwch2dt = "," + jwch2dt;

                                // Grouping is possible only when ctin and jw_stcd both match the
                                // previous row. With a jw2_chnum, the row joins only if jw2_chnum
                                // matches and a non-empty o_chnum also matches; a different
                                // jw2_chnum starts a new object. Without a jw2_chnum, a matching
                                // non-empty o_chnum joins. A row with neither challan number
                                // always starts a new object.
                                bool sameEnntry = false;

                                if (prevctin == DataSortview.Rows[i]["ctin"].ToString() && prevjwstcd == DataSortview.Rows[i]["jw_stcd"].ToString())
                                {
                                    if (jwch2dt != "" && prevjwchnum == DataSortview.Rows[i]["jw2_chnum"].ToString())
                                    {
                                        if (ochdt != "" && prevChnum == DataSortview.Rows[i]["o_chnum"].ToString())
                                            sameEnntry = true;
                                    }
                                    else if (jwch2dt != "" && prevjwchnum != DataSortview.Rows[i]["jw2_chnum"].ToString())
                                    {
                                        sameEnntry = false;
                                    }
                                    else if (ochdt != "" && prevChnum == DataSortview.Rows[i]["o_chnum"].ToString())
                                    {
                                        sameEnntry = true;
                                    }
                                    else if (ochdt != "" && prevChnum != DataSortview.Rows[i]["o_chnum"].ToString())
                                    {
                                        sameEnntry = false;
                                    }
                                }
                                if (sameEnntry)
                                {
                                    // This uses the same "]}," trimming as m2jw, so the item is
                                    // placed in the previous object's "items" array.
                                    Str = Str.Substring(0, Str.Length - 3);
                                    Str = Str + ",{" + ochdt + jwch2dt;
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                else if (DataSortview.Rows[i]["ctin"].ToString() != "")
                                {
                                    // A new object is keyed by ctin and jw_stcd; a row with a
                                    // blank ctin gets the else form without ctin.
                                    Str = Str + "{\"ctin\":\"" + DataSortview.Rows[i]["ctin"] + "\",\"jw_stcd\":\"" + DataSortview.Rows[i]["jw_stcd"] + "\",\"flag\":\"N\"";
                                    Str = Str + ",\"items\":[{" + ochdt + jwch2dt;
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                else
                                {
                                    Str = Str + "{\"jw_stcd\":\"" + DataSortview.Rows[i]["jw_stcd"] + "\",\"flag\":\"N\"";
                                    Str = Str + ",\"items\":[{" + ochdt + jwch2dt;
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                // All four previous keys are updated for every row, including
                                // blank values, so the next comparison always uses this row.
                                prevctin = DataSortview.Rows[i]["ctin"].ToString();
                                prevjwstcd = DataSortview.Rows[i]["jw_stcd"].ToString();

                                prevjwchnum = DataSortview.Rows[i]["jw2_chnum"].ToString();
                                prevChnum = DataSortview.Rows[i]["o_chnum"].ToString();

                            }
                            #endregion

                            #region 5C
                            else if (dsGrid.Tables[0].TableName == "table5C")
                            {
                                // lwuqc is handled the same way as for table5A and table5B.
                                string lwuqc = "";
                                if (DataSortview.Rows[i]["lwuqc"].ToString() != "")
                                    lwuqc = ",\"lwuqc\":\"" + DataSortview.Rows[i]["lwuqc"].ToString() + "\"";

                                // table5C groups by ctin and jw_stcd only, and only when ctin is
                                // not blank; challan numbers do not split a group. Each item
                                // carries o_chnum, o_chdt, inum and idt.
                                if (DataSortview.Rows[i]["ctin"].ToString() != "" && prevctin == DataSortview.Rows[i]["ctin"].ToString() && prevjwstcd == DataSortview.Rows[i]["jw_stcd"].ToString())
                                {
                                    Str = Str.Substring(0, Str.Length - 3);
                                    Str = Str + ",{\"o_chnum\":\"" + DataSortview.Rows[i]["o_chnum"] + "\",\"o_chdt\":\"" + DataSortview.Rows[i]["o_chdt"] + "\",\"inum\":\"" + DataSortview.Rows[i]["inum"] + "\",\"idt\":\"" + DataSortview.Rows[i]["idt"] + "\"";
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                else if (DataSortview.Rows[i]["ctin"].ToString() != "")
                                {
                                    Str = Str + "{\"ctin\":\"" + DataSortview.Rows[i]["ctin"] + "\",\"jw_stcd\":\"" + DataSortview.Rows[i]["jw_stcd"] + "\",\"flag\":\"N\"";
                                    Str = Str + ",\"items\":[{\"o_chnum\":\"" + DataSortview.Rows[i]["o_chnum"] + "\",\"o_chdt\":\"" + DataSortview.Rows[i]["o_chdt"] + "\",\"inum\":\"" + DataSortview.Rows[i]["inum"] + "\",\"idt\":\"" + DataSortview.Rows[i]["idt"] + "\"";
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                else
                                {
                                    Str = Str + "{\"jw_stcd\":\"" + DataSortview.Rows[i]["jw_stcd"] + "\",\"flag\":\"N\"";
                                    Str = Str + ",\"items\":[{\"o_chnum\":\"" + DataSortview.Rows[i]["o_chnum"] + "\",\"o_chdt\":\"" + DataSortview.Rows[i]["o_chdt"] + "\",\"inum\":\"" + DataSortview.Rows[i]["inum"] + "\",\"idt\":\"" + DataSortview.Rows[i]["idt"] + "\"";
                                    Str = Str + ",\"nat_jw\":\"" + DataSortview.Rows[i]["nat_jw"] + "\",\"desc\":\"" + JsonText(DataSortview.Rows[i]["descs"]) + "\",\"uqc\":\""
                                        + DataSortview.Rows[i]["uqc"] + "\"";
                                    Str = Str + ",\"qty\":" + DataSortview.Rows[i]["qty"] + lwuqc + ",\"lwqty\":" + DataSortview.Rows[i]["lwqty"] + "}]},";
                                }
                                // The previous keys are updated for every row, so a row with a
                                // blank ctin ends the current group.
                                prevctin = DataSortview.Rows[i]["ctin"].ToString();
                                prevjwstcd = DataSortview.Rows[i]["jw_stcd"].ToString();
                                prevChnum = DataSortview.Rows[i]["o_chnum"].ToString();

                            }
                            #endregion
                        }
                        // This drops the comma after the last element. A grid whose name matches
                        // none of the three branches, or an m2jw grid with no chnum values, leaves
                        // Str empty and writes "key":[].
                        if (Str != "")
                            Str = Str.Substring(0, Str.Length - 1);
                        json = json + '"' + dr["jsonKey"].ToString() + "\":[" + Str + "],";
                    }
                }
                else if (dr["jsonKey"].ToString() == "fpy")
                {
                    // For "fpy", the first four characters of ElementData, such as "2023" from
                    // "2023-24", are appended to strfp; no property is written for this row.
                    // ElementData shorter than four characters throws ArgumentOutOfRangeException.
                    string jfp = dr["ElementData"].ToString();
                    strfp += jfp.Substring(0, 4);
                }
                else
                {
                    // The period label becomes a two-digit code placed before strfp, and the
                    // combined value replaces ElementData. With "fpy" 2023-24 handled first and
                    // "fp" Jul-Sep, the value is "142023"; if "fp" comes first it is just "14". An
                    // unmatched label leaves strfp unchanged.
                    if (dr["jsonKey"].ToString() == "fp")
                    {
                        if (dr["ElementData"].ToString() == "Apr-Jun")
                            strfp = "13" + strfp;
                        else if (dr["ElementData"].ToString() == "Jul-Sep")
                            strfp = "14" + strfp;
                        else if (dr["ElementData"].ToString() == "Oct-Dec")
                            strfp = "15" + strfp;
                        else if (dr["ElementData"].ToString() == "Jan-Mar")
                            strfp = "16" + strfp;
                        else if (dr["ElementData"].ToString() == "Apr-Sep")
                            strfp = "17" + strfp;
                        else if (dr["ElementData"].ToString() == "Oct-Mar")
                            strfp = "18" + strfp;
                        else if (dr["ElementData"].ToString() == "Apr-Mar")
                            strfp = "19" + strfp;

                        // The change is made on the DataRow itself, so dsData.Tables[0] holds the
                        // combined value from this point on.
                        dr["ElementData"] = strfp;

                    }
                    // Each remaining row becomes "jsonKey":"ElementData", followed by a comma that
                    // is trimmed after the loop.
                    json = json + '"' + dr["jsonKey"].ToString() + "\":\"" + dr["ElementData"].ToString() + "\",";

                }


            }
        }
        // This drops the last property's trailing comma and relies on at least one property having
        // been written.
        json = json.Substring(0, json.Length - 1);
        json += "}";
        // For API callers the JSON goes to a new temp file whose path is stored in
        // Session["DocContent"]. The method then returns, so the folder file, the file-name update
        // and the count check below are skipped.
        if (!string.IsNullOrEmpty(requestParams["forApi"]))
        {
            var api_filePath = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(api_filePath, json);
            HttpContext.Current.Session["DocContent"] = api_filePath;
            Response.Write("{\"status\":\"success\"}");
            return;
        }
        // Creates ~/pdata/BrineVik/{FY}/{GstCodeNo} one level at a time when it is missing.
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik")))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik"));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString()));
        if (!System.IO.Directory.Exists(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString())))
            System.IO.Directory.CreateDirectory(Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString()));

        string fldMonth = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + "/" + Session["GstCodeNo"].ToString());
        // The file is named OF_{GstCodeNo}_{FY}_{FId}_{SNo}_48.json. The same request values give
        // the same name, and WriteAllText overwrites that file.
        string fileName = "OF_" + Session["GstCodeNo"].ToString() + '_' + requestParams["FY"].ToString() + '_' + requestParams["FId"].ToString() + '_' + requestParams["SNo"].ToString() + "_48.json";
        string fileNames = Server.MapPath("~/pdata/BrineVik/" + requestParams["FY"].ToString() + '/' + Session["GstCodeNo"].ToString() + '/' + fileName);
        System.IO.File.WriteAllText(fileNames, json);

        #endregion

        #region updation of filename
        // Query type 2 stores fileName as the ElementData of element 48 ("FileUpload1", index 0)
        // for this form; this is the same 48 that ends the file name.
        DbCommand cmdfn = BrineVikdb.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        BrineVikdb.AddInParameter(cmdfn, "@QryTyp", DbType.Int32, 2);
        BrineVikdb.AddInParameter(cmdfn, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        BrineVikdb.AddInParameter(cmdfn, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        BrineVikdb.AddInParameter(cmdfn, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        BrineVikdb.AddInParameter(cmdfn, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        BrineVikdb.AddInParameter(cmdfn, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        BrineVikdb.AddInParameter(cmdfn, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
        BrineVikdb.AddInParameter(cmdfn, "@Id", DbType.Int32, Convert.ToInt16(48));
        BrineVikdb.AddInParameter(cmdfn, "@DataIndex", DbType.Int32, Convert.ToInt16(0));
        BrineVikdb.AddInParameter(cmdfn, "@ElementName", DbType.String, "FileUpload1");
        BrineVikdb.AddInParameter(cmdfn, "@ElementData", DbType.String, fileName);

        SqlManager.ExecuteNonQuery(BrineVikdb, cmdfn);

        // The status comes from dsData.Tables[1], which must hold at least one row. The file is
        // saved and recorded whatever the count is, and any value other than "0" is reported as
        // InvalidCount with status "false".
        var dt = dsData.Tables[1];
        if (dt.Rows[0][0].ToString() != "0")
        {
            Response.Write("{\"status\":\"false\",\"InvalidCount\":\"" + dt.Rows[0][0].ToString() + "\"}");
        }
        else
        {
            Response.Write("{\"status\":\"success\"}");
        }
        #endregion

    }
}
