using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;
using GSTExtLib.Sql;
using Newtonsoft.Json;
using System.Data.Common;
using System.Collections.Specialized;
using GSTRJson;
using EvraNia.Function;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxPage1 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Response body shared by all handlers. Each handler assigns it in both its success path and
    /// its catch block, and then passes it to WriteToEnd after the try block, so it is written
    /// before it is read.
    /// </summary>
    string json;
    /// <summary>
    /// Copy of the request parameters that Page_Load fills before dispatching; every handler and
    /// helper reads its inputs from here. Indexing a missing key returns null, so the many
    /// _nC["x"].ToString() calls throw a NullReferenceException when a parameter is absent.
    /// </summary>
    NameValueCollection _nC = new NameValueCollection();
    /// <summary>
    /// Set only by getAnnexureA_data from the dispatch parameter; a value other than "Eway" leaves
    /// the result table empty and the reply becomes "no data found".
    /// </summary>
    string _dispatch = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        // Every reply is computed per request, so caching is switched off; without this a repeated
        // AJAX call with the same URL could be answered from a browser or proxy cache instead of
        // reaching the handler.
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        // Request.Params merges query string, form fields, cookies and server variables, so a
        // parameter can arrive by GET or POST; if a name appears in more than one source, the
        // collection holds the values joined by commas.
        _nC = new NameValueCollection(Request.Params);
        // A missing RequestID gives Convert.ToInt32(null) = 0, which falls to the default case and
        // writes nothing; a non-numeric value throws a FormatException out of the page rather than
        // producing a JSON failure reply.
        switch (Convert.ToInt32(_nC["RequestID"]))
        {
            // Checks a date range and echoes it back reformatted. The flag is "0" when the range
            // is accepted, "1" when the start is not before the end, and "2" when the end lies
            // more than three calendar months after the start; e.g. start on the 1st of month 1
            // and end on the 15th of month 5 gives start+3 months = 1st of month 4, which is
            // before the end, so the flag is "2".
            case 1:
                string strGSTR3BDate = "0";
                string resdate = "";
                string resdate1 = "";
                string resdate2 = "";
                // Both dates are parsed with the server's current culture, so the client must send
                // them in a form that culture reads; a bad value throws out of Page_Load.
                DateTime _3bStartDate = Convert.ToDateTime(_nC["Date1"].ToString());
                DateTime _3bEndDate = Convert.ToDateTime(_nC["Date2"].ToString());
                // The two tests cannot both hold: if start >= end, then start plus three months is
                // also later than end, so "1" is never overwritten by "2".
                if (_3bStartDate >= _3bEndDate)
                    strGSTR3BDate = "1";
                if (_3bStartDate.AddMonths(3) < _3bEndDate)
                    strGSTR3BDate = "2";
                // In a .NET custom format the "/" is replaced by the culture's date separator, so
                // a culture that uses "-" would print dd-MM-yyyy; the Replace forces slashes back
                // into the reply.
                resdate = _3bStartDate.ToString("dd/MM/yyyy").Replace("-", "/");
                resdate1 = _3bEndDate.ToString("dd/MM/yyyy").Replace("-", "/");

                // Reply is plain text "flag~start~end", e.g. "0~05/04/…~20/06/…". Unlike the other
                // cases this is written with Response.Write and the response is not ended through
                // WriteToEnd.
                resdate2 = strGSTR3BDate + "~" + resdate + "~" + resdate1;
                Response.Write(resdate2);
                break;

            case 2:
                getAnnexureA_data();
                break;

            case 3:
                saveAnnexureA_data_ITC();
                break;

            case 4:
                saveAnnexureA_data_Dir();
                break;
            case 5:
                getsaveAnnexureB_data();
                break;
            // Cases 6, 7, 11 and 12 run the same period-grouping loop and differ in the per-run
            // importer they call and in whether they make one pass ("out") or two ("in" then
            // "out").
            case 6:
                importinrfd_GSTR1A2A();
                break;
            case 7:
                importinrfd_GSTR1A();
                break;
            case 8:
                importinrfd_GSTR3B();
                break;
            case 9:
                import_DRC03();
                break;
            case 10:
                dateValidation();
                break;
            case 11:
                importinrfd_GSTR1_sez_with();
                break;
            case 12:
                importinrfd_GSTR1_sez_without();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds one section of the form from source data for a list of months. It deletes that
    /// section's stored rows once, then walks prdlist ("month~year" items separated by commas, in
    /// chronological order) and groups consecutive months into runs that share a year key, where
    /// months 1–3 count toward the previous year. Each closed run becomes one call to
    /// insertDatailinRFD_bysezwithout with a start month and an exclusive end month. Example:
    /// "2~Y,3~Y,4~Y,5~Y" yields the run months 2–3 read from year Y-1's database and the run months
    /// 4–5 read from year Y's database.
    /// </summary>
    private void importinrfd_GSTR1_sez_without()
    {
        // AssYear must begin with four digits; Substring(0, 4) throws on a shorter string. These
        // reads and the session read sit before the try block, so a missing or malformed value
        // escapes the handler instead of becoming a "failed" JSON reply.
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        // The codeno for the whole import comes from the session, which is why the page implements
        // IRequiresSessionState; a session without GstCodeNo throws here.
        string codeno = Session["GstCodeNo"].ToString();
        // Expected shape is "month~year" items joined by commas, e.g. "4~Y,5~Y"; items without a
        // "~" are skipped in the loop below.
        string Prdlist = _nC["prdlist"].ToString();
        string strsql = "";
        try
        {

            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            strsql = "";

            // Clears the section being re-imported: only complex (IsComplex = 1) rows with
            // DataIndex 0 and a non-zero Id whose field definition in Tbl_gst_Forms_AllFormat has
            // ParentID = FTypeId, for this form, codeno, year and srno. Other sections of the same
            // record stay untouched. The delete runs once, before any run is inserted, so the runs
            // below append to an empty section instead of stacking on an earlier import.
            strsql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                  + " AND d.FormID=" + FormId.ToString() + " AND d.codeno='" + codeno + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                  + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";

            DbCommand cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(cmndx);

            // Each element is "month~year"; the whole list is walked once per direction in
            // strinout1.
            string[] Str_spprd = Prdlist.Split(',');

            // A single direction "out", so the outer loop makes exactly one pass here; the
            // variable is threaded through to the per-run importer as inout.
            string strinout = "out";
            string[] strinout1 = strinout.Split(',');

            // Despite its name, this holds the year key of the run currently being built (the
            // item's year, minus one for months 1–3), as a string; an empty value marks that no
            // item has been seen in this pass yet.
            string _ErrMsg = "";

            int _prd1 = 0;
            int _yr1 = 0;
            int _prd_From = 0;
            int _yr_From = 0;
            int _added_yr = 0;

            // Every run-tracking variable is reset at the start of each direction pass, so runs
            // never carry over from one direction to the next.
            for (int a = 0; a < strinout1.Length; a++)
            {
                _prd1 = 0;
                _yr1 = 0;
                _prd_From = 0;
                _yr_From = 0;
                _added_yr = 0;
                _ErrMsg = "";

                // The list is taken in the order given; the code only compares each item's year
                // key with the current run's key, so out-of-order months start extra runs instead
                // of being sorted.
                for (int i = 0; i < Str_spprd.Length; i++)
                {
                    string[] Str_type1 = Str_spprd[i].Split('~');
                    // Items that do not split into at least month and year are skipped without
                    // error.
                    if (Str_type1.Length > 1)
                    {
                        long _Gstr1_prd = Convert.ToInt64(Str_type1[0]);
                        long _Gstr1_yr = Convert.ToInt64(Str_type1[1]);
                        // The first item opens the first run with its raw month and year; _yr_From
                        // is the calendar year of the run's first month, not the shifted key.
                        if (i == 0)
                        {
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = Convert.ToInt16(_Gstr1_yr);
                        }

                        // Months 1–3 belong to the year key of the previous calendar year, e.g.
                        // "2~Y" gets key Y-1 and "4~Y" gets key Y; the raw year in Str_type1[1] is
                        // kept separately for building calendar dates.
                        if (_Gstr1_prd >= 1 && _Gstr1_prd <= 3)
                            _Gstr1_yr = _Gstr1_yr - 1;

                        // The first item seen sets the key, so the comparison just below does not
                        // treat it as a change.
                        if (_ErrMsg == "")
                            _ErrMsg = _Gstr1_yr.ToString();

                        // A different key means the current item starts a new year, so the open
                        // run is closed before this month. With "2~Y,3~Y,4~Y": at "4~Y" the key
                        // changes from Y-1 to Y and the run months 2–3 is written.
                        if (_ErrMsg != _Gstr1_yr.ToString())
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            // _added_yr is the year of the database the run is read from: a run
                            // that starts in months 1–3 belongs to the previous year, e.g. start
                            // month 2 of Y gives Y-1, start month 4 of Y gives Y.
                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // The end month passed is the current item's month, which the importer
                            // treats as exclusive: it ends the range on the day before the 1st of
                            // that month, i.e. the last day of the previous month.
                            insertDatailinRFD_bysezwithout(_prd_From, _prd1, _added_yr, strinout1[a], _yr1, _yr_From);
                            // The current item opens the next run with its raw month and calendar
                            // year, and the key moves on so later items of the same year extend
                            // this run.
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = _yr1;
                            _ErrMsg = _Gstr1_yr.ToString();
                        }

                        // The last item closes whatever run is open. Because the importer's end is
                        // exclusive, the end month is one past the last month, wrapping 12 to 1 of
                        // the next year: a final item "12~Y" ends the range on the last day of
                        // month 12 of year Y.
                        if (i == Str_spprd.Length - 1)
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            // Example of the wrap: _prd1 = 12 and _yr1 = Y give _prd2 = 13, which
                            // becomes month 1 of year Y+1.
                            int _prd2 = Convert.ToInt16(_prd1) + 1;
                            int _yr2 = Convert.ToInt16(_yr1);

                            if (_prd2 > 12)
                            {
                                _prd2 = _prd2 - 12;
                                _yr2 = _yr2 + 1;
                            }

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // When the last item also started a new run at the key change above,
                            // this call writes that one-month run; for a single-item list, the
                            // only run is written here.
                            insertDatailinRFD_bysezwithout(_prd_From, _prd2, _added_yr, strinout1[a], _yr2, _yr_From);
                        }
                    }
                }
            }
            // Success is reported only after every run has been imported; an exception from any
            // run jumps to the catch below, leaving the runs already written in the table.
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            // The message is passed through GstComFun.SimplifyExceptionMessage and concatenated
            // into the JSON string without further escaping.
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        // Called after the try/catch, so the abort that Response.End raises is not caught by the
        // handler's own catch.
        WriteToEnd(json);
    }

    private void insertDatailinRFD_bysezwithout(int strtprd, int endprd, int yr, string inout, int endyr1, int startyr)
    {
        // startyr is the calendar year of the run's first month; yr (the shifted year) is used
        // only for the database and the procedure parameter.
        int yr2 = startyr;
        DateTime startdate = new DateTime(yr2, strtprd, 1);
        DateTime enddate = new DateTime(endyr1, endprd, 1);
        // Subtracting one day from the 1st of the exclusive end month gives the last day of the
        // run's final month, whatever its length (28 to 31 days).
        DateTime currne_date = enddate.AddDays(-1);

        // Each helper re-reads the request and the session itself instead of taking these values
        // as parameters, so they must remain present for the whole request.
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();

        try
        {
            Function CommonFun = new Function();
            // Opens the per-year database for the run's year, so runs on either side of a year
            // boundary are read from different databases.
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFT_GST, yr);

            // The DataSet this procedure returns is not kept; the call is made for its effect on
            // the per-year database before the import procedure below is run.
            DbCommand Cmndx = DbCommon.GetStoredProcCommand("usp_gst_XL_AnnualGSTR1");
            DbCommon.AddInParameter(Cmndx, "@QType", DbType.String, "");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@period", DbType.String, "13");
            DbCommon.AddInParameter(Cmndx, "@FORMNO", DbType.String, "1");
            DbCommon.AddInParameter(Cmndx, "@supply_type", DbType.String, "out");
            DbCommon.AddInParameter(Cmndx, "@finyear", DbType.Int16, yr);
            DbCommon.AddInParameter(Cmndx, "@ReportFlag", DbType.Int16, 0);
            DbCommon.AddInParameter(Cmndx, "@showopt", DbType.String, "NotExclude");
            // Ten minutes, in seconds; both procedures can scan a whole year's data.
            Cmndx.CommandTimeout = 10 * 60;
            DbCommon.ExecuteDataSet(Cmndx);

            // The import procedure and all later writes use the common database, not the per-year
            // one.
            DbCommon = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            Cmndx = DbCommon.GetStoredProcCommand("usp_gst_importRFD01_Exp");
            // The QryType string picks which data usp_gst_importRFD01_Exp returns; the three
            // importers in this page differ here.
            DbCommon.AddInParameter(Cmndx, "@QryType", DbType.String, "sezwithout");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            // Dates go to the procedure as text in dd-MMM-yyyy form, whose month abbreviation
            // comes from the current culture.
            DbCommon.AddInParameter(Cmndx, "@dtstart", DbType.String, startdate.ToString("dd-MMM-yyyy"));
            DbCommon.AddInParameter(Cmndx, "@dtend", DbType.String, currne_date.ToString("dd-MMM-yyyy"));
            Cmndx.CommandTimeout = 10 * 60;
            DataSet DsGst = DbCommon.ExecuteDataSet(Cmndx);

            // Rows of the procedure's first table are appended to the section cleared by the
            // caller.
            insertintableofrfd_sezwithout(DsGst);
        }
        catch (Exception)
        {
            // A rethrow keeps the original stack trace; the caller's catch turns the exception
            // into the "failed" JSON reply.
            throw;
        }
    }

    /// <summary>
    /// Appends one form row per source row of DsGst.Tables[0]. Each source row becomes a set of
    /// element rows sharing one RowIndex, with Ids 434 and 331–336, numbered after the highest
    /// RowIndex already stored for this section.
    /// </summary>
    private void insertintableofrfd_sezwithout(DataSet DsGst)
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";

        long _Cnt = 0;
        // With no result tables, _Cnt stays 0 and nothing is inserted.
        if (DsGst.Tables.Count > 0)
            _Cnt = DsGst.Tables[0].Rows.Count;

        // The highest RowIndex is taken from the element with Id 434, the first element each row
        // writes, so numbering continues after rows added by earlier runs of the same import.
        strsql = " select isnull(max(RowIndex),0) from Tbl_Gst_Forms_AllFormat_data where codeno='" + codeno + "' and formid=" + FormId.ToString()
               + " and PeroidId=" + FTypeId.ToString() + " and srno=" + intsrno.ToString()
               + " and finyear=" + YearId.ToString() + " and " +
                  " id=434";

        dataConnSQL _dConn1 = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        long _tmpMaxVal = Convert.ToInt64(_dConn1.ExecSclrQryText(strsql));

        // A maximum of 0 starts numbering at 0; a positive maximum m starts at m+1, e.g. a maximum
        // of 4 numbers the new rows 5, 6, 7, ….
        if (_tmpMaxVal <= 0)
            _tmpMaxVal = 0;
        else
            _tmpMaxVal = _tmpMaxVal + 1;

        Function CommonFun = new Function();
        Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string sqlinsert = "";
        // Shared column list; each statement below appends a UNION of SELECTs to it, so one INSERT
        // writes all element rows of one form row.
        sqlinsert = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";
        // One statement is executed per source row and no transaction is opened here, so rows
        // inserted before an exception remain in the table.
        for (long b = 0; b < _Cnt; b++)
        {
            strsql = "";
            DataRow dr = null;
            // strsql is reset for every row, so the test on the next line never adds a leading
            // UNION to the first SELECT.
            dr = DsGst.Tables[0].Rows[Convert.ToInt32(b)];

            if (strsql != "") strsql = strsql + " union ";
            // Column order matches the insert list: codeno, formid, PeroidId (here FTypeId), srno,
            // finyear, IsComplex 1, RowIndex, DataIndex 0, Id, ElementName, ElementData.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,434,'ID_434','" + dr["typdoc_out"].ToString() + "' ";

            strsql = strsql + " union ";
            // inum goes through SqlText so a quote in an invoice number is doubled instead of
            // ending the SQL literal; other values are concatenated as they come from the DataSet.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,331,'ID_331','" + SqlText(dr["inum"].ToString()) + "' ";

            strsql = strsql + " union ";
            // idt is re-parsed and written as dd/MM/yyyy; an empty or unparsable date throws and
            // aborts the whole import.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,332,'ID_332','" + Convert.ToDateTime(dr["idt"].ToString()).ToString("dd/MM/yyyy") + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,333,'ID_333','" + dr["val"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,334,'ID_334','" + dr["ty"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,335,'ID_335','" + dr["sbnum"].ToString() + "' ";

            string _sbdt = "";
            // The shipping-bill date is optional: an empty value writes no Id 336 element for this
            // row, while a non-empty value is reformatted like idt.
            if (dr["sbdt"].ToString() != "")
                _sbdt = Convert.ToDateTime(dr["sbdt"].ToString()).ToString("dd/MM/yyyy");

            if (_sbdt.Length > 0)
            {
                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,336,'ID_336','" + _sbdt + "' ";
            }

            // Prefixing the column list turns the SELECT chain into a single INSERT … SELECT …
            // UNION … statement.
            strsql = sqlinsert + strsql;
            DbCommand Cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(Cmndx);
        }
    }

    /// <summary>
    /// Same delete and period-grouping flow as importinrfd_GSTR1_sez_without, with each closed run
    /// handed to insertDatailinRFD_bysezwith, which imports the "sezwith" data set into its own
    /// group of element Ids.
    /// </summary>
    private void importinrfd_GSTR1_sez_with()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string Prdlist = _nC["prdlist"].ToString();
        string strsql = "";
        try
        {

            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            strsql = "";

            // Clears the same kind of section scoped by FormId, codeno, year, srno and ParentID
            // before the runs are appended.
            strsql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                  + " AND d.FormID=" + FormId.ToString() + " AND d.codeno='" + codeno + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                  + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";

            DbCommand cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(cmndx);

            string[] Str_spprd = Prdlist.Split(',');

            // One direction only, so the grouping loop makes one pass.
            string strinout = "out";
            string[] strinout1 = strinout.Split(',');

            string _ErrMsg = "";

            int _prd1 = 0;
            int _yr1 = 0;
            int _prd_From = 0;
            int _yr_From = 0;
            int _added_yr = 0;

            // State is reset per pass; with the single "out" direction this runs once.
            for (int a = 0; a < strinout1.Length; a++)
            {
                _prd1 = 0;
                _yr1 = 0;
                _prd_From = 0;
                _yr_From = 0;
                _added_yr = 0;
                _ErrMsg = "";

                for (int i = 0; i < Str_spprd.Length; i++)
                {
                    string[] Str_type1 = Str_spprd[i].Split('~');
                    if (Str_type1.Length > 1)
                    {
                        long _Gstr1_prd = Convert.ToInt64(Str_type1[0]);
                        long _Gstr1_yr = Convert.ToInt64(Str_type1[1]);
                        if (i == 0)
                        {
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = Convert.ToInt16(_Gstr1_yr);
                        }

                        if (_Gstr1_prd >= 1 && _Gstr1_prd <= 3)
                            _Gstr1_yr = _Gstr1_yr - 1;

                        if (_ErrMsg == "")
                            _ErrMsg = _Gstr1_yr.ToString();

                        if (_ErrMsg != _Gstr1_yr.ToString())
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // Closes the run that ends before the current month, e.g. at "4~Y"
                            // after "2~Y,3~Y" it imports months 2–3 from year Y-1's database.
                            insertDatailinRFD_bysezwith(_prd_From, _prd1, _added_yr, strinout1[a], _yr1, _yr_From);
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = _yr1;
                            _ErrMsg = _Gstr1_yr.ToString();
                        }

                        // The final item closes the last run with an exclusive end month one past
                        // its own month, wrapping 12 to 1 of the next year.
                        if (i == Str_spprd.Length - 1)
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            int _prd2 = Convert.ToInt16(_prd1) + 1;
                            int _yr2 = Convert.ToInt16(_yr1);

                            if (_prd2 > 12)
                            {
                                _prd2 = _prd2 - 12;
                                _yr2 = _yr2 + 1;
                            }

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            insertDatailinRFD_bysezwith(_prd_From, _prd2, _added_yr, strinout1[a], _yr2, _yr_From);
                        }
                    }
                }
            }
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Imports one run like insertDatailinRFD_bysezwithout, with the range from the 1st of
    /// strtprd/startyr to the last day before endprd/endyr1, but asks the import procedure for the
    /// "sezwith" data.
    /// </summary>
    private void insertDatailinRFD_bysezwith(int strtprd, int endprd, int yr, string inout, int endyr1, int startyr)
    {
        int yr2 = startyr;
        DateTime startdate = new DateTime(yr2, strtprd, 1);
        DateTime enddate = new DateTime(endyr1, endprd, 1);
        DateTime currne_date = enddate.AddDays(-1);

        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();

        try
        {
            Function CommonFun = new Function();
            // The run's shifted year selects the per-year database where the annual procedure
            // runs.
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFT_GST, yr);

            DbCommand Cmndx = DbCommon.GetStoredProcCommand("usp_gst_XL_AnnualGSTR1");
            DbCommon.AddInParameter(Cmndx, "@QType", DbType.String, "");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@period", DbType.String, "13");
            DbCommon.AddInParameter(Cmndx, "@FORMNO", DbType.String, "1");
            DbCommon.AddInParameter(Cmndx, "@supply_type", DbType.String, "out");
            DbCommon.AddInParameter(Cmndx, "@finyear", DbType.Int16, yr);
            DbCommon.AddInParameter(Cmndx, "@ReportFlag", DbType.Int16, 0);
            DbCommon.AddInParameter(Cmndx, "@showopt", DbType.String, "NotExclude");
            Cmndx.CommandTimeout = 10 * 60;
            // The returned DataSet is not kept; only the procedure's effect on the database
            // matters before the import call.
            DbCommon.ExecuteDataSet(Cmndx);

            DbCommon = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            Cmndx = DbCommon.GetStoredProcCommand("usp_gst_importRFD01_Exp");
            // "sezwith" selects the data set whose columns (ctin, txval, iamt, csamt, …)
            // insertintableofrfd_sezwith reads.
            DbCommon.AddInParameter(Cmndx, "@QryType", DbType.String, "sezwith");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@dtstart", DbType.String, startdate.ToString("dd-MMM-yyyy"));
            DbCommon.AddInParameter(Cmndx, "@dtend", DbType.String, currne_date.ToString("dd-MMM-yyyy"));
            Cmndx.CommandTimeout = 10 * 60;
            DataSet DsGst = DbCommon.ExecuteDataSet(Cmndx);

            insertintableofrfd_sezwith(DsGst);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Appends one form row per source row with element Ids 315–323 and 452, numbered after the
    /// highest RowIndex stored under Id 315, the first element each row writes.
    /// </summary>
    private void insertintableofrfd_sezwith(DataSet DsGst)
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";

        long _Cnt = 0;
        if (DsGst.Tables.Count > 0)
            _Cnt = DsGst.Tables[0].Rows.Count;

        // Id 315 anchors the numbering, so rows from earlier runs of this import are counted
        // before new ones are added.
        strsql = " select isnull(max(RowIndex),0) from Tbl_Gst_Forms_AllFormat_data where codeno='" + codeno + "' and formid=" + FormId.ToString()
               + " and PeroidId=" + FTypeId.ToString() + " and srno=" + intsrno.ToString()
               + " and finyear=" + YearId.ToString() + " and " +
                  " id=315";

        dataConnSQL _dConn1 = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        long _tmpMaxVal = Convert.ToInt64(_dConn1.ExecSclrQryText(strsql));

        // 0 starts numbering at 0; a positive maximum m continues at m+1.
        if (_tmpMaxVal <= 0)
            _tmpMaxVal = 0;
        else
            _tmpMaxVal = _tmpMaxVal + 1;

        Function CommonFun = new Function();
        Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string sqlinsert = "";
        sqlinsert = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";
        for (long b = 0; b < _Cnt; b++)
        {
            strsql = "";
            DataRow dr = null;
            dr = DsGst.Tables[0].Rows[Convert.ToInt32(b)];

            if (strsql != "") strsql = strsql + " union ";
            // The counterparty GSTIN (ctin) is written raw as the first element of each row.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,315,'ID_315','" + dr["ctin"].ToString() + "' ";

            strsql = strsql + " union ";
            // typdoc_out gets Id 452, outside the 315–323 block used for the other elements.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,452,'ID_452','" + dr["typdoc_out"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,316,'ID_316','" + SqlText(dr["inum"].ToString()) + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,317,'ID_317','" + Convert.ToDateTime(dr["idt"].ToString()).ToString("dd/MM/yyyy") + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,318,'ID_318','" + dr["val"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,319,'ID_319','" + dr["sbnum"].ToString() + "' ";

            string _sbdt = "";
            // An empty shipping-bill date omits the Id 320 element; a present date is written as
            // dd/MM/yyyy.
            if (dr["sbdt"].ToString() != "")
                _sbdt = Convert.ToDateTime(dr["sbdt"].ToString()).ToString("dd/MM/yyyy");

            if (_sbdt.Length > 0)
            {
                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,320,'ID_320','" + _sbdt + "' ";
            }

            strsql = strsql + " union ";
            // Taxable value, IGST and cess amounts are written as the DataSet's text form of each
            // value, in the server's culture.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,321,'ID_321','" + dr["txval"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,322,'ID_322','" + dr["iamt"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,323,'ID_323','" + dr["csamt"].ToString() + "' ";

            // One INSERT per source row, executed immediately; no transaction is opened here.
            strsql = sqlinsert + strsql;
            DbCommand Cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(Cmndx);
        }
    }

    /// <summary>
    /// Sums four GSTR-3B figures over several per-year databases and returns them in one JSON
    /// reply, without writing anything. Each item of prdlist names a database year and the periods
    /// to read from it; the four values from get3BValue are added across items.
    /// </summary>
    private void importinrfd_GSTR3B()
    {
        // Read outside the try block, so a missing session value or prdlist escapes the handler
        // instead of producing a "failed" reply.
        string codeno = Session["GstCodeNo"].ToString();
        string Prdlist = _nC["prdlist"].ToString();
        try
        {
            decimal i3b3_1_zerovalue = 0;
            decimal i3b3_1_supplies = 0;
            decimal i3b4_A_Net_itc = 0;
            decimal i3b4_A_Net_cess = 0;
            
            // Items are separated by "~" and each is "year^periods", e.g. "Y^4,5,6~Y2^1,2,3", so
            // one request can span two year databases.
            string[] sprdlist = Prdlist.Split('~');
            
            string strinout = "out";
            // A single direction "out", so the outer loop runs once.
            string[] inout = strinout.Split(',');

            for (int a = 0; a < inout.Length; a++)
            {
                for (int i = 0; i < sprdlist.Length; i++)
                {
                    // Items without a "^" are skipped; type[0] is the database year and type[1] is
                    // the comma-separated period list.
                    string[] type = sprdlist[i].Split('^');
                    if (type.Length > 1)
                    {
                        string _prdlist = type[1];
                        // The year is converted with ToInt16, so it must fit a short; a larger or
                        // non-numeric value throws and the reply becomes "failed".
                        int _dbyear = Convert.ToInt16(type[0]);

                        // get3BValue returns exactly four "~"-separated values in every path,
                        // which is what the indexes 0–3 below rely on.
                        string[] _valArry = get3BValue(_prdlist, _dbyear).Split('~');
                        if (_valArry.Length > 0)
                        {
                            decimal _v1 = 0;
                            // A sum that came back as an empty string (SQL NULL when no rows
                            // matched) fails TryParse and counts as 0.
                            decimal.TryParse(_valArry[0].ToString(), out _v1);
                            i3b3_1_zerovalue = i3b3_1_zerovalue + _v1;

                            decimal _v2 = 0;
                            decimal.TryParse(_valArry[1].ToString(), out _v2);
                            i3b3_1_supplies = i3b3_1_supplies + _v2;

                            decimal _v3 = 0;
                            decimal.TryParse(_valArry[2].ToString(), out _v3);
                            i3b4_A_Net_itc = i3b4_A_Net_itc + _v3;

                            decimal _v4 = 0;
                            decimal.TryParse(_valArry[3].ToString(), out _v4);
                            i3b4_A_Net_cess = i3b4_A_Net_cess + _v4;

                        }
                    }
                }
            }

            // Totals are written as JSON strings using decimal.ToString in the current culture,
            // e.g. "gstr3b_zero":"1200.00".
            json = "{\"status\":\"success\", \"gstr3b_zero\":\"" + i3b3_1_zerovalue.ToString() + "\", \"gstr3b_turnover\":\"" + i3b3_1_supplies.ToString() + "\", \"gstr3b_netitc\":\"" + i3b4_A_Net_itc.ToString() + "\", \"gstr3b_netitc_cess\":\"" + i3b4_A_Net_cess.ToString() + "\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Reads four sums for one database year and period list and returns them as
    /// "zero~supplies~itc~cess". The supplies value covers ids 1 and 2 of section 3B3_1, so it
    /// includes the zero value; ITC and cess are 3b4_A totals minus 3b4_B totals. Any exception
    /// replaces the whole result with "0~0~0~0".
    /// </summary>
    private string get3BValue(string prdlist, int dbyear)
    {
        string codeno = Session["GstCodeNo"].ToString();
        string strval = "";

        string sqlstr = "";
        try
        {
            // IntList re-writes the period list as plain integers before it is placed in the IN
            // (...) clauses; a non-numeric entry throws and the method falls back to all zeros.
            prdlist = IntList(prdlist);

            Database DbCon1;
            Function CommonFun1 = new Function();
            // Opens the database for the year named in the request item, not the AssYear of the
            // request.
            DbCon1 = CommonFun1.GetDatabaseConnection(sSoftwares.SOFT_GST, dbyear);

            // An aggregate without GROUP BY returns one row; when nothing matches, SUM is NULL and
            // its ToString() is an empty string, which the caller's TryParse turns into 0.
            sqlstr = "select sum(isnull(tot_txval,0)) from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in (" + prdlist + ") and mst_id ='3B3_1' and id=2"; // zero value
            DataSet ds1 = DbCon1.ExecuteDataSet(CommandType.Text, sqlstr);
            if (ds1.Tables[0].Rows.Count > 0)
                strval = ds1.Tables[0].Rows[0][0].ToString();
            else
                strval = "0";

            // Summing ids 1 and 2 means this figure already contains the zero-value amount read
            // above, e.g. 5000 for id 1 and 1200 for id 2 gives 6200.
            sqlstr = "select sum(isnull(tot_txval,0))  from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in (" + prdlist + ") and mst_id ='3B3_1' and id in(1,2)"; // value of supplies
            ds1 = DbCon1.ExecuteDataSet(CommandType.Text, sqlstr);
            if (ds1.Tables[0].Rows.Count > 0)
                strval = strval + "~" + ds1.Tables[0].Rows[0][0].ToString();
            else
                strval = strval + "~0";

            // Net ITC is IGST+CGST+SGST of 3b4_A minus the same of 3b4_B, each side wrapped in
            // isnull so a missing side counts as 0, e.g. 1000 available and 200 reversed gives
            // 800.
            sqlstr = "select isnull((select sum(isnull(igst,0)+isnull(cgst,0)+isnull(sgst,0)) from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in(" + prdlist + ") and mst_id in ('3b4_A')),0)-" +
                "isnull((select sum(isnull(igst,0)+isnull(cgst,0)+isnull(sgst,0)) from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in(" + prdlist + ") and mst_id in ('3b4_B')),0)";
            ds1 = DbCon1.ExecuteDataSet(CommandType.Text, sqlstr);
            if (ds1.Tables[0].Rows.Count > 0)
                strval = strval + "~" + ds1.Tables[0].Rows[0][0].ToString(); // ITC
            else
                strval = strval + "~0";

            // Cess is netted in the same way as the ITC above: 3b4_A cess minus 3b4_B cess.
            sqlstr = "select isnull((select sum(isnull(cess,0)) from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in(" + prdlist + ") and mst_id in ('3b4_A')),0) - " +
                "isnull((select sum(isnull(cess,0)) from tbl_gst_GSTR_3B where codeno='" + codeno + "' and period in(" + prdlist + ") and mst_id in ('3b4_B')),0)";
            ds1 = DbCon1.ExecuteDataSet(CommandType.Text, sqlstr);
            if (ds1.Tables[0].Rows.Count > 0)
                strval = strval + "~" + ds1.Tables[0].Rows[0][0].ToString(); // ITC Cess
            else
                strval = strval + "~0";
        }
        catch (Exception)
        {
            // A failure in any of the four queries discards values already read for this item, so
            // the item contributes zero to all four totals.
            strval = "0~0~0~0";
        }
        return strval;
    }

    /// <summary>
    /// Validates a from/to date pair and splits the range into consecutive chunks of at most 90
    /// days. Checks run in order and the first failure is returned: from not before a fixed minimum
    /// date, to not after now, to not before from. On success the reply lists the chunks as
    /// "from^to" pairs joined by "~".
    /// </summary>
    private void dateValidation()
    {
        string fromdate = "";
        string todate = "";

        // The earliest from-date the check accepts; a from-date before it yields "Please enter
        // correct from date".
        DateTime minDate = new DateTime(2017, 07, 01);
        DateTime curr_Date = DateTime.Now;
        TimeSpan ts;

        string resultval = "";

        // These conversions sit outside any try block; a missing parameter gives
        // Convert.ToDateTime(null) = DateTime.MinValue, and an unparsable one throws out of the
        // handler.
        fromdate = Convert.ToDateTime(_nC["drc03_dtForm"]).ToString("dd/MM/yyyy");
        // Formatting to dd/MM/yyyy and parsing back drops any time-of-day part, so the comparisons
        // below work on whole days; the parse uses the current culture.
        todate = Convert.ToDateTime(_nC["drc03_dtTo"]).ToString("dd/MM/yyyy");

        DateTime drc03_dtForm;
        // If TryParse cannot read the string in the current culture, the date is left as
        // DateTime.MinValue, which then fails the minimum-date check.
        DateTime.TryParse(fromdate, out drc03_dtForm);

        DateTime drc03_dtTo;
        DateTime.TryParse(todate, out drc03_dtTo);

        // A negative day difference means the from-date is earlier than the minimum date.
        ts = drc03_dtForm - minDate;
        if (ts.TotalDays < 0)
            resultval = "Please enter correct from date";

        if (resultval == "")
        {
            // Compared with DateTime.Now including its time, so a to-date of today (midnight)
            // passes and any later day fails.
            ts = drc03_dtTo - curr_Date;
            if (ts.TotalDays > 0)
                resultval = "To date cannot be greater than current date";
        }


        if (resultval == "")
        {
            // Equal dates pass; only a to-date earlier than the from-date is rejected.
            ts = drc03_dtTo - drc03_dtForm;
            if(ts.TotalDays<0)
                resultval = "To date must be greater than equal to  from date";
        }

        // The message text is placed in the JSON unescaped; the three messages above contain no
        // quotes.
        if (resultval.Length > 0)
            json = "{\"status\":\"failed\",\"data\":\"" + resultval + "\"}";
        else
        {
            resultval = "";
            bool isrun = true;
            // Example: a 200-day range with days numbered 0–199 gives chunk 0–89, then 90–179,
            // then 180–199, where the last chunk ends at the to-date and stops the loop.
            while (isrun)
            {
                // Adding 89 days makes each chunk 90 days long counting both ends.
                DateTime dt1 = drc03_dtForm.AddDays(89);
                ts = drc03_dtTo - dt1;
                // The loop stops when the to-date falls before the chunk's end; that last chunk is
                // cut at the to-date.
                if (ts.TotalDays < 0)
                {
                    isrun = false;
                    if (resultval == "")
                        resultval = drc03_dtForm.ToString("dd/MM/yyyy") + "^" + drc03_dtTo.ToString("dd/MM/yyyy");
                    else
                        resultval = resultval + "~" + drc03_dtForm.ToString("dd/MM/yyyy") + "^" + drc03_dtTo.ToString("dd/MM/yyyy");
                }
                else
                {
                    if (resultval == "")
                        resultval = drc03_dtForm.ToString("dd/MM/yyyy") + "^" + dt1.ToString("dd/MM/yyyy");
                    else
                        resultval = resultval + "~" + drc03_dtForm.ToString("dd/MM/yyyy") + "^" + dt1.ToString("dd/MM/yyyy");

                    // The next chunk starts the day after this one ends, so the chunks cover the
                    // range with no gap and no overlap.
                    drc03_dtForm = dt1.AddDays(1);
                }
            }

            // Reply data is "dd/MM/yyyy^dd/MM/yyyy" pairs separated by "~", in date order.
            json = "{\"status\":\"success\",\"data\":\"" + resultval + "\"}";
        }
        WriteToEnd(json);
    }

    /// <summary>
    /// Saves a DRC-03 filing posted as JSON into form 19. It resolves the record's srno (an
    /// existing record with the same ARN or the next free number), deletes that record's element
    /// rows, writes the header elements, replaces the master row, then writes one group of complex
    /// element rows per liability entry in vp.pysum.lbltydtls.act. The JSON is read with the
    /// current schema and, if that throws, with the older schema; _isoldfile picks which object
    /// every later step reads.
    /// </summary>
    private void import_DRC03()
    {
        // Unlike the other import handlers, the request reads are inside this try, so a missing
        // parameter produces a "failed" JSON reply.
        try
        {
        string _ARN = _nC["arn"].ToString();
        string _caseId = _nC["caseId"].ToString();
        string _caseTypeCd = _nC["caseTypeCd"].ToString();
        string _entityNum = _nC["entityNum"].ToString();
        string _jsonsite = _nC["jsonsite"].ToString();
        string _caseFolderId = _nC["caseFolderId"].ToString();
        string _legalNam = _nC["legalNam"].ToString();
        string _caseCreationDate = _nC["caseCreationDate"].ToString();
        string _dateOfFiling = _nC["dateOfFiling"].ToString();

        // finYear must start with a four-digit year; the stored validity period is that year and
        // the next joined by a dash, e.g. 2050 gives "2050-2051".
        int _finYear = Convert.ToInt32(_nC["finYear"].ToString().Substring(0, 4));
        string _qry = _finYear.ToString() + "-" + (_finYear + 1).ToString();
        string _ValidityPeriod = _qry;
        // Round-tripping through int rejects non-numeric input before the value is concatenated
        // into SQL.
        string _GstAssyear = Convert.ToInt32(_nC["GstAssyear"].ToString()).ToString();

        // The period becomes the PeroidId column of every row written for this filing.
        int _period = Convert.ToInt32(_nC["period"].ToString());
        int _srno = Convert.ToInt32(_nC["srno"]);

        // Form number used in the srno lookup, the deletes and the master row; the element inserts
        // write the literal 19 directly.
        int _FormNo = 19;
        string _codeno = Session["GstCodeNo"].ToString();

        string _perdlist = _period.ToString();
        string _jsonstring = _nC["itemJson"].ToString();
        string _query = "";

        // NullValueHandling.Ignore leaves properties at their defaults when the JSON has null for
        // them, instead of assigning null.
        JsonSerializerSettings _setting = new JsonSerializerSettings();
        _setting.Formatting = Formatting.Indented;
        _setting.NullValueHandling = NullValueHandling.Ignore;
        bool _isoldfile = false;

        GSTRJson_DRC03.Root _drc03 = null;
        GSTRJson_DRC03_Old.Root _drc03_old = null;

        // Any exception from the current schema, including a type mismatch such as sec not being
        // an array, switches to the older schema; if that also throws, the outer catch reports
        // failure.
        try
        {
            _drc03 = JsonConvert.DeserializeObject<GSTRJson_DRC03.Root>(_jsonstring, _setting);
        }
        catch
        {
            _isoldfile = true;
            _drc03_old = JsonConvert.DeserializeObject<GSTRJson_DRC03_Old.Root>(_jsonstring, _setting);
        }

        Function CommonFun = new Function();
        Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        _query = "";

        // If a form-19 master row with this ARN already exists for the codeno and year, its srno
        // is reused so a re-import overwrites that record; otherwise the next srno is computed.
        _query = "if exists(select srno from tbl_Gst_Forms_Master where FilingTranNo='" + SqlText(_ARN) + "' and codeno='" + _codeno + "' and finyear = " + _GstAssyear.ToString() + " and " +
               " formid = " + _FormNo.ToString() + ") ";

        // This SELECT filters only on ARN and codeno, so with several matching rows the first one
        // returned supplies the srno.
        _query = _query + " select srno from tbl_Gst_Forms_Master where FilingTranNo = '" + SqlText(_ARN) + "' and codeno='" + _codeno + "' ";
        _query = _query + " else ";
        // For a codeno and year with no form-19 rows, max(...) is NULL and NULL+1 stays NULL.
        _query = _query + " select max(isnull(srno,0))+1 as srno from tbl_Gst_Forms_Master where formid = " + _FormNo.ToString() + " AND codeno='" + _codeno + "' and finyear = " + _GstAssyear.ToString();

        DbCommand cmd = DbCommon.GetSqlStringCommand(_query);
        cmd.CommandTimeout = 10 * 60;
        DataSet ds1 = DbCommon.ExecuteDataSet(cmd);
        // A NULL result reads as an empty string, TryParse fails and sets _srno to 0, overwriting
        // the srno from the request; the next check turns that into 1.
        if (ds1 != null && ds1.Tables[0].Rows.Count > 0)
            int.TryParse(ds1.Tables[0].Rows[0][0].ToString(), out _srno);

        // The first filing for a codeno and year gets srno 1.
        if (_srno == 0)
            _srno = 1;

        _query = "";
        // Unlike the section deletes elsewhere, this removes every data row of the record (any
        // ParentID, complex or not), so the whole form is rebuilt.
        _query = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
              + " AND d.FormID=" + _FormNo.ToString() + " AND d.codeno='" + _codeno + "' AND d.[FinYear]=" + _GstAssyear.ToString() + " AND d.[SrNo]=" + _srno.ToString();

        cmd = DbCommon.GetSqlStringCommand(_query);
        DbCommon.ExecuteNonQuery(cmd);

        // The header elements are written with IsComplex 0 and RowIndex 0, one element per field.
        string _sql1 = "";
        _sql1 = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";

        // Entity number and legal name come from the request, not from the JSON, and go through
        // SqlText.
        _query = "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,1,'ID_1','" + SqlText(_entityNum) + "'  union ";
        _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,2,'ID_2','" + SqlText(_legalNam) + "'  union ";
        // Id 3 and the later Ids 7 and 21 are written as fixed text for every imported filing.
        _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,3,'ID_3','ADJVP'  union ";

        // The two schemas differ in sec: the current one holds a collection whose first item is
        // stored, the older one a single value stored as is.
        if (!_isoldfile)
        {
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,5,'ID_5','" + SqlText(_drc03.vp.pysum.cs) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,6,'ID_6','" + SqlText(_drc03.vp.pysum.sec[0].ToString()) + "'  union ";
        }
        else
        {
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,5,'ID_5','" + SqlText(_drc03_old.vp.pysum.cs) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,6,'ID_6','" + SqlText(_drc03_old.vp.pysum.sec) + "'  union ";
        }

        // Id 7 is written as the literal "Manual Entry" whatever the JSON holds.
        _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,7,'ID_7','Manual Entry'  union ";

        if (!_isoldfile)
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,9,'ID_9','" + SqlText(_drc03.vp.pysum.decdtls.dt) + "'  union ";
        else
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,9,'ID_9','" + SqlText(_drc03_old.vp.pysum.decdtls.dt) + "'  union ";

        // Id 10 gets the validity period built from finYear, e.g. "2050-2051".
        _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,10,'ID_10','" + _ValidityPeriod + "'  union ";

        if (!_isoldfile)
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,17,'ID_17','" + SqlText(_drc03.vp.pysum.rsn) + "'  union ";
        else
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,17,'ID_17','" + SqlText(_drc03_old.vp.pysum.rsn) + "'  union ";

        // Id 21 is written as the fixed value "1".
        _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,21,'ID_21','1'  union ";

        if (!_isoldfile)
        {
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,23,'ID_23','" + SqlText(_drc03.vp.pysum.decdtls.asnm) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,24,'ID_24','" + SqlText(_drc03.vp.pysum.decdtls.asdes) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,25,'ID_25','" + SqlText(_drc03.vp.pysum.decdtls.pl) + "'  union ";
            // The declaration date is stored twice: raw under Id 9 and re-parsed as dd/MMM/yyyy
            // under Id 26; an unparsable date throws and fails the import.
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,26,'ID_26','" + Convert.ToDateTime(_drc03.vp.pysum.decdtls.dt).ToString("dd/MMM/yyyy") + "'  union ";

            // The overall tax-period months and years are stored with a "string:" prefix in front
            // of the JSON value.
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,44,'ID_44','string:" + SqlText(_drc03.vp.pysum.ovtp.frommonth) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,45,'ID_45','string:" + SqlText(_drc03.vp.pysum.ovtp.fromyear) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,46,'ID_46','string:" + SqlText(_drc03.vp.pysum.ovtp.tomonth) + "'  union ";
            // The last SELECT has no trailing UNION, which closes the chain before the column list
            // is prefixed.
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,47,'ID_47','string:" + SqlText(_drc03.vp.pysum.ovtp.toyear) + "'   ";
        }
        else
        {
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,23,'ID_23','" + SqlText(_drc03_old.vp.pysum.decdtls.asnm) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,24,'ID_24','" + SqlText(_drc03_old.vp.pysum.decdtls.asdes) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,25,'ID_25','" + SqlText(_drc03_old.vp.pysum.decdtls.pl) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,26,'ID_26','" + Convert.ToDateTime(_drc03_old.vp.pysum.decdtls.dt).ToString("dd/MMM/yyyy") + "'  union ";

            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,44,'ID_44','string:" + SqlText(_drc03_old.vp.pysum.ovtp.frommonth) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,45,'ID_45','string:" + SqlText(_drc03_old.vp.pysum.ovtp.fromyear) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,46,'ID_46','string:" + SqlText(_drc03_old.vp.pysum.ovtp.tomonth) + "'  union ";
            _query = _query + "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",0,0,0,47,'ID_47','string:" + SqlText(_drc03_old.vp.pysum.ovtp.toyear) + "'   ";
        }

        // All header elements go in one INSERT … SELECT … UNION statement.
        _query = _sql1 + _query;
        cmd = DbCommon.GetSqlStringCommand(_query);
        DbCommon.ExecuteNonQuery(cmd);

        _query = "";
        // The master row is deleted and re-inserted, so a re-import replaces its creation date,
        // filing date and ARN.
        _query = "Delete  from tbl_Gst_Forms_Master where formid=" + _FormNo.ToString() + " AND codeno='" + _codeno + "' AND [FinYear]=" + _GstAssyear.ToString() + " AND [SrNo]=" + _srno.ToString();
        cmd = DbCommon.GetSqlStringCommand(_query);
        DbCommon.ExecuteNonQuery(cmd);

        _sql1 = "";
        _sql1 = "insert into tbl_Gst_Forms_Master(codeno,formid,PeroidId,srno,finyear,CreationDate,FilingDate,FilingTranNo)";

        // Both dates are parsed with the current culture and stored as dd/MMM/yyyy text; the ARN
        // is quoted through SqlText.
        _query = "select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",'" +
            Convert.ToDateTime(_caseCreationDate).ToString("dd/MMM/yyyy") + "','" +
            Convert.ToDateTime(_dateOfFiling).ToString("dd/MMM/yyyy") + "','" +
            SqlText(_ARN) + "' ";

        _query = _sql1 + _query;
        cmd = DbCommon.GetSqlStringCommand(_query);
        DbCommon.ExecuteNonQuery(cmd);

        _sql1 = "";
        _query = "";
        // Liability rows also set PeroidType, a column the header insert leaves out.
        _sql1 = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,PeroidType,RowIndex,DataIndex,Id,ElementName,ElementData)";

        // The entry count comes from whichever schema was used, so the loop indexes the same list
        // it reads from.
        int _cnt = 0;
        if (!_isoldfile)
            _cnt = _drc03.vp.pysum.lbltydtls.act.Count;
        else
            _cnt = _drc03_old.vp.pysum.lbltydtls.act.Count;

        // Entry i becomes RowIndex i, so liabilities are numbered from 0 in JSON order, e.g. three
        // entries fill RowIndex 0, 1 and 2.
        for (int i = 0; i < _cnt; i++)
        {
            // The previous entry's last SELECT has no trailing UNION, so a UNION is added before
            // each entry after the first; the first entry starts from a blank string.
            if (i > 0)
                _query = _query + " union ";
            else
                _query = " ";

            if (!_isoldfile)
            {
                // Each element row is complex (IsComplex 1) with PeroidType 1, RowIndex i and
                // DataIndex 0; period months and years carry the "string:" prefix like the header.
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,28,'ID_28','string:" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].tp.fromm) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,29,'ID_29','string:" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].tp.fromy) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,30,'ID_30','string:" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].tp.tom) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,31,'ID_31','string:" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].tp.toy) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,32,'ID_32','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].acttyp) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,33,'ID_33','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].pos) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,34,'ID_34','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].tx) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,35,'ID_35','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].intr) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,36,'ID_36','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].pnlty) + "'  union ";
                // The fee amount (Id 48) exists only in the current schema, so entries read with
                // the older schema have no Id 48 element.
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,48,'ID_48','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].fees) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,37,'ID_37','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].others) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,39,'ID_39','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].total) + "'  union ";
                // The ledger used (Id 38) is added after the total (Id 39); element order in the
                // SELECT chain does not affect the stored rows.
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,38,'ID_38','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].ldgrut) + "'  union ";

                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,40,'ID_40','" + SqlText(_drc03.vp.pysum.lbltydtls.act[i].dbtno) + "'  union ";

                string _dbtdt = "";

                // An empty debit date is stored as an empty string; a present one is re-parsed and
                // stored as dd/MMM/yyyy.
                if (_drc03.vp.pysum.lbltydtls.act[i].dbtdt != "")
                    _dbtdt = Convert.ToDateTime(_drc03.vp.pysum.lbltydtls.act[i].dbtdt).ToString("dd/MMM/yyyy");

                // Id 41 closes the entry's chain without a trailing UNION; the next iteration or
                // the end of the loop supplies what follows.
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,41,'ID_41','" + _dbtdt + "' ";
            }
            else
            {
                // The older-schema branch writes the same Ids except 48, in the same RowIndex
                // layout.
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,28,'ID_28','string:" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].tp.fromm) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,29,'ID_29','string:" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].tp.fromy) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,30,'ID_30','string:" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].tp.tom) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,31,'ID_31','string:" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].tp.toy) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,32,'ID_32','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].acttyp) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,33,'ID_33','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].pos) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,34,'ID_34','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].tx) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,35,'ID_35','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].intr) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,36,'ID_36','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].pnlty) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,37,'ID_37','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].others) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,39,'ID_39','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].total) + "'  union ";
                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,38,'ID_38','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].ldgrut) + "'  union ";

                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,40,'ID_40','" + SqlText(_drc03_old.vp.pysum.lbltydtls.act[i].dbtno) + "'  union ";

                string _dbtdt = "";

                // Same optional debit-date handling as the current-schema branch.
                if (_drc03_old.vp.pysum.lbltydtls.act[i].dbtdt != "")
                    _dbtdt = Convert.ToDateTime(_drc03_old.vp.pysum.lbltydtls.act[i].dbtdt).ToString("dd/MMM/yyyy");

                _query = _query + " select '" + _codeno + "',19," + _perdlist + "," + _srno.ToString() + "," + _GstAssyear.ToString() + ",1,1," + i.ToString() + ",0,41,'ID_41','" + _dbtdt + "' ";
            }
        }

        // All liability entries are written by one statement, so they are stored together or the
        // statement fails as a whole.
        _query = _sql1 + _query;
        cmd = DbCommon.GetSqlStringCommand(_query);
        DbCommon.ExecuteNonQuery(cmd);
        // Success is set only after the header, master row and liability rows have all been
        // written.
        json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Same delete and period-grouping flow as importinrfd_GSTR1_sez_without, with each closed run
    /// handed to insertDatailinRFD_by1A, which imports the "impexp" data set.
    /// </summary>
    private void importinrfd_GSTR1A()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string Prdlist = _nC["prdlist"].ToString();
        string strsql = "";
        try
        {

            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            strsql = "";

            strsql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                  + " AND d.FormID=" + FormId.ToString() + " AND d.codeno='" + codeno + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                  + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";

            DbCommand cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(cmndx);

            string[] Str_spprd = Prdlist.Split(',');

            string strinout = "out";
            string[] strinout1 = strinout.Split(',');

            string _ErrMsg = "";

            int _prd1 = 0;
            int _yr1 = 0;
            int _prd_From = 0;
            int _yr_From = 0;
            int _added_yr = 0;

            for (int a = 0; a < strinout1.Length; a++)
            {
                _prd1 = 0;
                _yr1 = 0;
                _prd_From = 0;
                _yr_From = 0;
                _added_yr = 0;
                _ErrMsg = "";

                for (int i = 0; i < Str_spprd.Length; i++)
                {
                    string[] Str_type1 = Str_spprd[i].Split('~');
                    if (Str_type1.Length > 1)
                    {
                        long _Gstr1_prd = Convert.ToInt64(Str_type1[0]);
                        long _Gstr1_yr = Convert.ToInt64(Str_type1[1]);
                        if (i == 0)
                        {
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = Convert.ToInt16(_Gstr1_yr);
                        }

                        if (_Gstr1_prd >= 1 && _Gstr1_prd <= 3)
                            _Gstr1_yr = _Gstr1_yr - 1;

                        if (_ErrMsg == "")
                            _ErrMsg = _Gstr1_yr.ToString();

                        if (_ErrMsg != _Gstr1_yr.ToString())
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // Closes the run ending before the current month, reading from the
                            // database of the run's shifted start year.
                            insertDatailinRFD_by1A(_prd_From, _prd1, _added_yr, strinout1[a], _yr1, _yr_From);
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = _yr1;
                            _ErrMsg = _Gstr1_yr.ToString();
                        }

                        if (i == Str_spprd.Length - 1)
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            int _prd2 = Convert.ToInt16(_prd1) + 1;
                            int _yr2 = Convert.ToInt16(_yr1);

                            if (_prd2 > 12)
                            {
                                _prd2 = _prd2 - 12;
                                _yr2 = _yr2 + 1;
                            }

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // The final run ends on the last day of the last listed month, via the
                            // exclusive next month.
                            insertDatailinRFD_by1A(_prd_From, _prd2, _added_yr, strinout1[a], _yr2, _yr_From);
                        }
                    }
                }
            }
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage( ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Imports one run over the range from the 1st of strtprd/startyr to the last day before
    /// endprd/endyr1, asking the import procedure for "impexp" data and appending it through
    /// insertintableofrfd_exp.
    /// </summary>
    private void insertDatailinRFD_by1A(int strtprd, int endprd, int yr, string inout, int endyr1, int startyr)
    {
        int yr2 = startyr;
        DateTime startdate = new DateTime(yr2, strtprd, 1);
        DateTime enddate = new DateTime(endyr1, endprd, 1);
        DateTime currne_date = enddate.AddDays(-1);
               
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
       
        try
        {
            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFT_GST, yr);

            DbCommand Cmndx = DbCommon.GetStoredProcCommand("usp_gst_XL_AnnualGSTR1");
            DbCommon.AddInParameter(Cmndx, "@QType", DbType.String, "");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@period", DbType.String, "13");
            DbCommon.AddInParameter(Cmndx, "@FORMNO", DbType.String, "1");
            DbCommon.AddInParameter(Cmndx, "@supply_type", DbType.String, "out");
            DbCommon.AddInParameter(Cmndx, "@finyear", DbType.Int16, yr);
            DbCommon.AddInParameter(Cmndx, "@ReportFlag", DbType.Int16, 0);
            DbCommon.AddInParameter(Cmndx, "@showopt", DbType.String, "NotExclude");
            Cmndx.CommandTimeout = 10 * 60;
            DbCommon.ExecuteDataSet(Cmndx);

            DbCommon = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            Cmndx = DbCommon.GetStoredProcCommand("usp_gst_importRFD01_Exp");
            // "impexp" selects the data set with the sbpcode column that insertintableofrfd_exp
            // reads.
            DbCommon.AddInParameter(Cmndx, "@QryType", DbType.String, "impexp");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@dtstart", DbType.String, startdate.ToString("dd-MMM-yyyy"));
            DbCommon.AddInParameter(Cmndx, "@dtend", DbType.String, currne_date.ToString("dd-MMM-yyyy"));
            Cmndx.CommandTimeout = 10 * 60;
            DataSet DsGst = DbCommon.ExecuteDataSet(Cmndx);

            insertintableofrfd_exp(DsGst);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Appends one form row per source row with element Ids 415 and 285–291, numbered after the
    /// highest RowIndex stored under Id 415, the first element each row writes.
    /// </summary>
    private void insertintableofrfd_exp(DataSet DsGst)
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";

        long _Cnt = 0;
        if (DsGst.Tables.Count > 0)
            _Cnt = DsGst.Tables[0].Rows.Count;

        // Numbering is anchored on Id 415, so earlier runs of the same import are counted before
        // new rows are added.
        strsql = " select isnull(max(RowIndex),0) from Tbl_Gst_Forms_AllFormat_data where codeno='" + codeno + "' and formid=" + FormId.ToString()
               + " and PeroidId=" + FTypeId.ToString() + " and srno=" + intsrno.ToString()
               + " and finyear=" + YearId.ToString() + " and " +
                  " id=415";

        dataConnSQL _dConn1 = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        long _tmpMaxVal = Convert.ToInt64(_dConn1.ExecSclrQryText(strsql));

        if (_tmpMaxVal <= 0)
            _tmpMaxVal = 0;
        else
            _tmpMaxVal = _tmpMaxVal + 1;

        Function CommonFun = new Function();
        Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string sqlinsert = "";
        sqlinsert = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";
        for (long b = 0; b < _Cnt; b++)
        {
            strsql = "";
            DataRow dr = null;
            dr = DsGst.Tables[0].Rows[Convert.ToInt32(b)];

            if (strsql != "") strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,415,'ID_415','" + dr["typdoc_out"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,285,'ID_285','" + SqlText(dr["inum"].ToString()) + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,286,'ID_289','" + Convert.ToDateTime(dr["idt"].ToString()).ToString("dd/MM/yyyy") + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,287,'ID_290','" + dr["val"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,288,'ID_291','" + dr["ty"].ToString() + "' ";

            strsql = strsql + " union ";
            // The port code sbpcode is written raw; it is the element the "sez" importers do not
            // write.
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,289,'ID_292','" + dr["sbpcode"].ToString() + "' ";

            strsql = strsql + " union ";
            strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,290,'ID_293','" + dr["sbnum"].ToString() + "' ";

            string _sbdt = "";
            // An empty shipping-bill date omits the Id 291 element for that row.
            if (dr["sbdt"].ToString() != "")
                _sbdt = Convert.ToDateTime(dr["sbdt"].ToString()).ToString("dd/MM/yyyy");

            if (_sbdt.Length > 0)
            {
                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,291,'ID_294','" + _sbdt + "' ";
            }

            strsql = sqlinsert + strsql;
            DbCommand Cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(Cmndx);
        }
    }

    /// <summary>
    /// Imports month by month instead of by run: after deleting the section it makes an "in" pass
    /// and then an "out" pass over prdlist, and calls insertDatainRFD once per month with the
    /// month's shifted year, so each month is read from that year's database.
    /// </summary>
    private void importgstr1n2adata_inrfd()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string Prdlist = _nC["prdlist"].ToString();
        string strsql = "";
        try
        {
            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            strsql = "";
            strsql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                  + " AND d.FormID=" + FormId.ToString() + " AND d.codeno='" + codeno + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                  + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";

            DbCommand cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(cmndx);

            // Same "month~year" list format as the grouping handlers.
            string[] Str_spprd = Prdlist.Split(',');

            // Two passes: inward rows are appended first, then outward rows, each with its own
            // RowIndex numbering in insertintableofrfd.
            string strinout = "in,out";
            string[] Str_type = strinout.Split(',');

            for (int i = 0; i < Str_type.Length; i++)
            {
                for (int j = 0; j < Str_spprd.Length; j++)
                {
                    // Items without a "~" are skipped.
                    string[] Str_type1 = Str_spprd[j].Split('~');
                    if (Str_type1.Length > 1)
                    {
                        long _Gstr1a_prd = Convert.ToInt64(Str_type1[0]);
                        long _Gstr1a_yr = Convert.ToInt64(Str_type1[1]);

                        // Months 1–3 are read from the previous year's database, e.g. "2~Y" reads
                        // year Y-1.
                        if (_Gstr1a_prd >= 1 && _Gstr1a_prd <= 3)
                            _Gstr1a_yr = _Gstr1a_yr - 1;

                        // insertDatainRFD swallows its own exceptions, so a month that fails is
                        // left out and the handler still reports success.
                        insertDatainRFD(_Gstr1a_prd, _Gstr1a_yr, Str_type[i]);
                    }
                }
            }

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage( ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Same delete and period-grouping flow as importinrfd_GSTR1_sez_without, but with two passes,
    /// "in" then "out". Each pass rebuilds its runs from the start of prdlist and hands them to
    /// insertDatailinRFD_by1A2A, so inward rows (under Id 338) and outward rows (under Id 346) are
    /// appended separately.
    /// </summary>
    private void importinrfd_GSTR1A2A()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string Prdlist = _nC["prdlist"].ToString();
        string strsql = "";
        try
        {

            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            strsql = "";

            strsql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                  + " AND d.FormID=" + FormId.ToString() + " AND d.codeno='" + codeno + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                  + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";

            DbCommand cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(cmndx);

            string[] Str_spprd = Prdlist.Split(',');

            // Two directions, so the whole list is grouped twice with the run state reset in
            // between.
            string strinout = "in,out";
            string[] strinout1 = strinout.Split(',');

            string _ErrMsg = "";

            int _prd1 = 0;
            int _yr1 = 0;
            int _prd_From = 0;
            int _yr_From = 0;
            int _added_yr = 0;

            // Each pass starts with cleared run state, so inward and outward runs are computed
            // independently from the same list.
            for (int a = 0; a < strinout1.Length; a++)
            {
                _prd1 = 0;
                _yr1 = 0;
                _prd_From = 0;
                _yr_From = 0;
                _added_yr = 0;
                _ErrMsg = "";

                for (int i = 0; i < Str_spprd.Length; i++)
                {
                    string[] Str_type1 = Str_spprd[i].Split('~');
                    if (Str_type1.Length > 1)
                    {
                        long _Gstr1_prd = Convert.ToInt64(Str_type1[0]);
                        long _Gstr1_yr = Convert.ToInt64(Str_type1[1]);
                        if (i == 0)
                        {
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = Convert.ToInt16(_Gstr1_yr);
                        }

                        if (_Gstr1_prd >= 1 && _Gstr1_prd <= 3)
                            _Gstr1_yr = _Gstr1_yr - 1;

                        if (_ErrMsg == "")
                            _ErrMsg = _Gstr1_yr.ToString();

                        if (_ErrMsg != _Gstr1_yr.ToString())
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            // The direction of the current pass is passed through and decides
                            // which procedure and query the importer runs.
                            insertDatailinRFD_by1A2A(_prd_From, _prd1, _added_yr, strinout1[a], _yr1, _yr_From);
                            _prd_From = Convert.ToInt16(_Gstr1_prd);
                            _yr_From = _yr1;
                            _ErrMsg = _Gstr1_yr.ToString();
                        }

                        if (i == Str_spprd.Length - 1)
                        {
                            _prd1 = Convert.ToInt16(_Gstr1_prd);
                            _yr1 = Convert.ToInt16(Str_type1[1]);

                            int _prd2 = Convert.ToInt16(_prd1) + 1;
                            int _yr2 = Convert.ToInt16(_yr1);

                            if (_prd2 > 12)
                            {
                                _prd2 = _prd2 - 12;
                                _yr2 = _yr2 + 1;
                            }

                            if (_prd_From >= 1 && _prd_From <= 3)
                                _added_yr = _yr_From - 1;
                            else
                                _added_yr = _yr_From;

                            insertDatailinRFD_by1A2A(_prd_From, _prd2, _added_yr, strinout1[a], _yr2, _yr_From);
                        }
                    }
                }
            }
            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Imports one run for one direction. It first runs a procedure on the per-year database
    /// (GSTR-2A reconciliation for "in", the annual GSTR-1 procedure for "out"), then queries
    /// tempdb tables those procedures work with, filtered by codeno and the run's date range, and
    /// appends the rows through insertintableofrfd.
    /// </summary>
    private void insertDatailinRFD_by1A2A(int strtprd, int endprd, int yr, string inout, int endyr1, int startyr)
    {
        int yr2 = startyr;
        DateTime startdate = new DateTime(yr2, strtprd, 1);
        DateTime enddate = new DateTime(endyr1, endprd, 1);
        DateTime currne_date = enddate.AddDays(-1);

        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";


        try
        {
            Function CommonFun = new Function();
            // The run's shifted year selects the database for both the procedure and the query
            // below.
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFT_GST, yr);

            DbCommand Cmndx;

            // Inward runs call the reconciliation procedure with @period 0 and @copy 1; its result
            // set is not kept, and the query below reads tempdb.dbo.tbl_Gst_GSTR2A_Recon
            // afterwards.
            if (inout == "in")
            {
                Cmndx = DbCommon.GetStoredProcCommand("usp_Gst_GSTR2A_Reconciliation_Summary");
                DbCommon.AddInParameter(Cmndx, "@action", DbType.String, "period");
                DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
                // Period 0 is passed whatever the run's months; the date range in the query below
                // restricts the rows.
                DbCommon.AddInParameter(Cmndx, "@period", DbType.Int16, 0);
                DbCommon.AddInParameter(Cmndx, "@filter", DbType.Int16, 0);
                DbCommon.AddInParameter(Cmndx, "@copy", DbType.Int16, 1);
                DbCommon.AddInParameter(Cmndx, "@supp_type", DbType.String, inout);
                DbCommon.AddInParameter(Cmndx, "@ReportId", DbType.String, "");
                DbCommon.AddInParameter(Cmndx, "@InterPeriodOption", DbType.Int16, 0);
                Cmndx.CommandTimeout = 10 * 60;
                DbCommon.ExecuteDataSet(Cmndx);
            }
            else
            {
                // Outward runs call the annual GSTR-1 procedure with the same parameters the other
                // importers use; the query below reads tempdb.dbo.tblUniqueInvice and
                // tblUniqueNotes afterwards.
                Cmndx = DbCommon.GetStoredProcCommand("usp_gst_XL_AnnualGSTR1");
                DbCommon.AddInParameter(Cmndx, "@QType", DbType.String, "");
                DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
                DbCommon.AddInParameter(Cmndx, "@period", DbType.String, "13");
                DbCommon.AddInParameter(Cmndx, "@FORMNO", DbType.String, "1");
                DbCommon.AddInParameter(Cmndx, "@supply_type", DbType.String, "out");
                DbCommon.AddInParameter(Cmndx, "@finyear", DbType.Int16, yr);
                DbCommon.AddInParameter(Cmndx, "@ReportFlag", DbType.Int16, 0);
                DbCommon.AddInParameter(Cmndx, "@showopt", DbType.String, "NotExclude");
                Cmndx.CommandTimeout = 10 * 60;
                DbCommon.ExecuteDataSet(Cmndx);
            }

            // These variables only hold intermediate pieces of the query text as it is
            // concatenated.
            string strsql1, strsql2, strsql3, strsql4, strsql5, strsql6;

            // The inward query unions invoices and notes from the reconciliation table, restricted
            // to non-"out" supply types, GSTN source and idt inside the run; both branches return
            // the same ten columns insertintableofrfd reads for "in".
            if (inout == "in")
            {
                strsql = "select typinwardsply,ctin,typdoc,inum,idt,sbpcode,txval,iamt,camt,samt from ";
                strsql = strsql + " ( ";
                // Reverse charge flag Y gives the text "Inward supplies liable to reverse charge";
                // any other value gives "Inward Supply from Registered Person".
                strsql = strsql + " select case when isnull(rchrg,'')='Y' then 'Inward supplies liable to reverse charge' else 'Inward Supply from Registered Person' end ";
                strsql = strsql + " as typinwardsply,ctin,'Invoice/Bill of Entry' as typdoc,inum,idt,'' as sbpcode,txval,iamt,camt,samt from tempdb.dbo.tbl_Gst_GSTR2A_Recon  ";
                strsql1 = strsql;
                // BETWEEN includes both ends, so rows dated on the run's first and last day are
                // included; the dates go in as dd-MMM-yyyy text.
                strsql = strsql1 + "where  codeno='" + codeno + "' and isnull(supply_type,'') not in ('out') and isnull([type],'') in ('invoice') and isnull([source],'') in ('gstn')  and idt between '" + startdate.ToString("dd-MMM-yyyy") + "' and '" + currne_date.ToString("dd-MMM-yyyy") + "' ";
                strsql = strsql + " union all ";
                strsql = strsql + " select case when isnull(rchrg,'')='Y' then 'Inward supplies liable to reverse charge' else 'Inward Supply from Registered Person' end ";
                // Notes with ntty "C" are labelled "Credit Note" and every other ntty value "Debit
                // Note".
                strsql = strsql + " as typinwardsply,ctin, case when isnull(ntty,'')='C' then 'Credit Note' else 'Debit Note' end as typdoc,inum,idt,'' as sbpcode,txval,iamt, ";
                strsql2 = strsql + "camt ,samt from tempdb.dbo.tbl_Gst_GSTR2A_Recon where codeno='" + codeno + "' and isnull(supply_type,'') not in ('out') and isnull([type],'') in ( ";
                strsql3 = strsql2;
                // UNION ALL keeps duplicate rows, so an invoice appearing twice in the
                // reconciliation table is written twice.
                strsql = strsql3 + " 'note ') and isnull([source],'') in ('gstn')  and idt between '" + startdate.ToString("dd-MMM-yyyy") + "' and '" + currne_date.ToString("dd-MMM-yyyy") + "' ";
                strsql = strsql + " ) a ";
            }

            // The outward query starts from an empty strsql because the inward branch does not run
            // for "out".
            if (inout == "out")
            {
                strsql = strsql + " select typoutwardsply,typdoc_out,inum_out,idt_out,txval_out,iamt_out,camt_out,samt_out  from ";
                strsql = strsql + " ( ";

                // B2B and B2CL invoices are labelled by their nature, B2CL becoming "B2C-Large"
                // and others upper-cased; UNION ALL takes its column names from this first SELECT,
                // so later branches land under inum_out, idt_out, txval_out and the other *_out
                // names.
                strsql = strsql + " select case when isnull(nature,'')='B2CL' then 'B2C-Large' else upper(isnull(nature,'')) end ";
                strsql = strsql + " as typoutwardsply,'Invoice/Bill of Entry' as typdoc_out,inum as inum_out,idt as idt_out,txval as txval_out,iamt as iamt_out,camt as camt_out, ";
                strsql4 = strsql;
                strsql = strsql4 + " samt as samt_out from tempdb.dbo.tblUniqueInvice where codeno='" + codeno + "' and supply_type='out' and isnull(nature,'') in ('B2B','B2CL')  and idt between '" + startdate.ToString("dd-MMM-yyyy") + "' and '" + currne_date.ToString("dd-MMM-yyyy") + "' ";
                strsql = strsql + " union all ";
                strsql5 = strsql;
                // B2CS rows are written with the constant invoice number "B2COTH" and a constant
                // invoice date, keeping only their amounts.
                strsql = strsql5 + " select 'B2C-Small' as typoutwardsply,'Invoice/Bill of Entry' as typdoc_out, 'B2COTH' as inum_out,'01-Jul-2017' as idt_out,txval,iamt,camt,samt from tempdb.dbo.tblUniqueInvice where codeno='" + codeno + "' and supply_type='out' and isnull(nature,'') in ('B2CS')  and idt between '" + startdate.ToString("dd-MMM-yyyy") + "' and '" + currne_date.ToString("dd-MMM-yyyy") + "' ";

                strsql = strsql + " union all ";
                // Outward notes are classified by invnature: B2CL gives "B2C-Large", B2B gives
                // "B2B", otherwise an empty ctin gives "B2C-Small" and a present one "B2B".
                strsql = strsql + " select case when isnull(invnature,'')='B2CL' then 'B2C-Large' when isnull(invnature,'')='B2B' then 'B2B' else case when isnull(ctin,'') ='' ";
                strsql = strsql + " then 'B2C-Small' else  'B2B' end end ";
                strsql = strsql + " as typoutwardsply,case when isnull(ntty,'')='C' then 'Credit Note' else 'Debit Note' end as typdoc_out,nt_num,nt_dt,txval,iamt,camt,samt from ";
                strsql6 = strsql;
                // Notes are filtered by nt_dt rather than idt; nt_num and nt_dt fill the inum_out
                // and idt_out columns by position.
                strsql = strsql6 + " tempdb.dbo.tblUniqueNotes where codeno='" + codeno + "' and supply_type='out'   and nt_dt between '" + startdate.ToString("dd-MMM-yyyy") + "' and '" + currne_date.ToString("dd-MMM-yyyy") + "' ";
                strsql = strsql + " ) b ";
            }

            // Both the query and the tempdb tables it reads are reached through the per-year
            // connection.
            DbCommand db = DbCommon.GetSqlStringCommand(strsql);
            DataSet ds = DbCommon.ExecuteDataSet(db);
            // The direction tells insertintableofrfd which column set and element Ids to use.
            insertintableofrfd(inout, ds);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Reads one month's inward or outward documents from the JSON tables of the per-year database
    /// and appends them through insertintableofrfd; it is the per-month counterpart of
    /// insertDatailinRFD_by1A2A.
    /// </summary>
    private void insertDatainRFD(long prd, long yr, string inout)
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";

        // The catch below is empty, so any exception from here on (connection, query, or insert)
        // is dropped and the caller carries on with the next month.
        try
        {
            Database DbCon1;
            Function CommonFun1 = new Function();
            // The year goes through ToInt16, so a value outside the short range throws and the
            // month is skipped by the empty catch.
            DbCon1 = CommonFun1.GetDatabaseConnection(sSoftwares.SOFT_GST, (int)System.Convert.ToInt16(yr));

            // Inward data comes from tbl_gst_invoiceb2b_json and tbl_gst_cdnr_json rows with
            // supp_type "in" for this one period.
            if (inout == "in")
            {
                strsql = "select typinwardsply,ctin,typdoc,inum,idt,sbpcode,txval,iamt,camt,samt from ";
                strsql = strsql + " ( ";
                strsql = strsql + "select case when isnull(rchrg,'')='Y' then 'Inward supplies liable to reverse charge' else 'Inward Supply from Registered Person' end ";
                // Period is the month number alone; the year is fixed by the database chosen
                // above.
                strsql = strsql + " as typinwardsply,ctin,'Invoice/Bill of Entry' as typdoc,inum,idt,sbpcode,txval,iamt,camt,samt from tbl_gst_invoiceb2b_json where codeno='" + codeno + "' and period=" + prd.ToString() + " and  supp_type='in' ";
                strsql = strsql + " union ";
                strsql = strsql + " select case when isnull(rchrg,'')='Y' then 'Inward supplies liable to reverse charge' else 'Inward Supply from Registered Person' end ";
                // Notes supply nt_num and nt_dt, which land in the inum and idt columns by
                // position; UNION removes exact duplicate rows across invoices and notes.
                strsql = strsql + " as typinwardsply,ctin, case when isnull(ntty,'')='C' then 'Credit Note' else 'Debit Note' end as typdoc,nt_num,nt_dt,'' as sbpcode,txval,iamt,camt,samt from tbl_gst_cdnr_json where codeno='" + codeno + "' and period=" + prd.ToString() + " and supp_type='in'";
                strsql = strsql + ") a ";
            }

            // Outward data unions B2B/B2CL invoices, B2CS summaries and CDN/CDNUR notes for this
            // period, in the *_out column names insertintableofrfd reads.
            if (inout == "out")
            {
                strsql = strsql + " select typoutwardsply,typdoc_out,inum_out,idt_out,txval_out,iamt_out,camt_out,samt_out from ";
                strsql = strsql + " ( ";

                // invtype B2CL becomes "B2C-Large"; B2B is upper-cased as is.
                strsql = strsql + " select case when isnull(invtype,'')='B2CL' then 'B2C-Large' else upper(isnull(invtype,'')) end ";
                strsql = strsql + " as typoutwardsply,'Invoice/Bill of Entry' as typdoc_out,inum as inum_out,idt as idt_out,txval as txval_out,iamt as iamt_out,camt as camt_out,";
                strsql = strsql + "samt as samt_out from tbl_gst_invoiceb2b_json where codeno='" + codeno + "' and period=" + prd.ToString() + "  and supp_type='out' and isnull(invtype,'') in ('B2B','B2CL') ";

                strsql = strsql + " union ";
                // Each B2CS row is written with the constant invoice number "B2COTH" and a
                // constant date, keeping its amounts.
                strsql = strsql + " select 'B2C-Small' as typoutwardsply,'Invoice/Bill of Entry' as typdoc_out, 'B2COTH' as inum_out,'01-Jul-2017' as idt_out,txval,iamt,camt,samt ";
                strsql = strsql + " from tbl_gst_invoiceb2cs_json where codeno='" + codeno + "' and period=" + prd.ToString() + "  and supp_type='out'  ";

                strsql = strsql + " union ";
                // Note type comes from typ for B2CL and B2B; otherwise invtype CDNUR gives
                // "B2C-Small" and any other value "B2B".
                strsql = strsql + " select case when isnull(typ,'')='B2CL' then 'B2C-Large' when isnull(typ,'')='B2B' then 'B2B' else case when isnull(invtype,'') ='CDNUR' then ";
                strsql = strsql + "'B2C-Small' else  'B2B' end end ";
                strsql = strsql + " as typoutwardsply,case when isnull(ntty,'')='C' then 'Credit Note' else 'Debit Note' end as typdoc_out,nt_num,nt_dt,txval,iamt,camt,samt from ";
                strsql = strsql + " tbl_gst_cdnr_json where codeno='" + codeno + "' and period=" + prd.ToString() + "  and supp_type='out' and isnull(invtype,'') in ('CDN','CDNUR') ";

                strsql = strsql + ") b ";
            }

            // An empty strsql would reach here only for a direction other than "in" or "out".
            DbCommand db = DbCon1.GetSqlStringCommand(strsql);
            DataSet ds = DbCon1.ExecuteDataSet(db);
            insertintableofrfd(inout, ds);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Appends one form row per source row for one direction: inward rows use element Ids 338–345,
    /// 393 and 394, outward rows Ids 346–352 and 395. Numbering continues after the highest
    /// RowIndex stored under the direction's first Id, so inward and outward rows are numbered
    /// separately.
    /// </summary>
    private void insertintableofrfd(string inout, DataSet DsGst)
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int YearId1 = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        int FormId = Convert.ToInt32(_nC["FormId"]);
        string codeno = Session["GstCodeNo"].ToString();
        string strsql = "";

        long _Cnt = 0;
        if (DsGst.Tables.Count > 0)
            _Cnt = DsGst.Tables[0].Rows.Count;

        // Id 338 anchors inward numbering and Id 346 outward numbering, matching the first element
        // each direction writes.
        if (inout == "in")
            strsql = " select isnull(max(RowIndex),0) from Tbl_Gst_Forms_AllFormat_data where codeno='" + codeno + "' and formid=" + FormId.ToString()
                 + " and PeroidId=" + FTypeId.ToString() + " and srno=" + intsrno.ToString()
                 + " and finyear=" + YearId.ToString() + " and " +
                    " id=338";
        else
            strsql = " select isnull(max(RowIndex),0) from Tbl_Gst_Forms_AllFormat_data where codeno='" + codeno + "' and formid=" + FormId.ToString() + " and PeroidId=" + FTypeId.ToString() + " and srno=" + intsrno.ToString()
                 + " and finyear=" + YearId.ToString() + " and " +
                    " id=346";

        // The scalar query runs on the common database, where the rows are inserted.
        dataConnSQL _dConn1 = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        long _tmpMaxVal = Convert.ToInt64(_dConn1.ExecSclrQryText(strsql));

        // 0 starts numbering at 0; a positive maximum m continues at m+1, e.g. 9 gives 10, 11, ….
        if (_tmpMaxVal <= 0)
            _tmpMaxVal = 0;
        else
            _tmpMaxVal = _tmpMaxVal + 1;

        Function CommonFun = new Function();
        Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

        string sqlinsert = "";
        sqlinsert = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";
        // One INSERT per source row, executed immediately with no transaction opened here.
        for (long b = 0; b < _Cnt; b++)
        {
            strsql = "";
            DataRow dr = null;
            DataRow dr1 = null;

            // Inward rows write ten elements; the reverse-charge text, ctin and document type come
            // first.
            if (inout == "in")
            {
                dr = DsGst.Tables[0].Rows[Convert.ToInt32(b)];
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,338,'ID_338','" + dr["typinwardsply"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,339,'ID_339','" + dr["ctin"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,393,'ID_393','" + dr["typdoc"].ToString() + "' ";

                strsql = strsql + " union ";
                // Single quotes are removed from inward invoice numbers (not doubled as SqlText
                // does), so the stored number can differ from the source.
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,340,'ID_340','" + dr["inum"].ToString().Replace("'", "") + "' ";

                strsql = strsql + " union ";
                // Dates are re-parsed and written as dd/MM/yyyy; an empty or unparsable date
                // throws.
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,341,'ID_341','" + Convert.ToDateTime(dr["idt"].ToString()).ToString("dd/MM/yyyy") + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,394,'ID_394','" + dr["sbpcode"].ToString().Replace("'", "") + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,342,'ID_342','" + dr["txval"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,343,'ID_343','" + dr["iamt"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,344,'ID_344','" + dr["camt"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,345,'ID_345','" + dr["samt"].ToString() + "' ";
            }

            // Outward rows write eight elements read from the *_out columns built by the outward
            // queries.
            if (inout == "out")
            {
                dr1 = DsGst.Tables[0].Rows[Convert.ToInt32(b)];

                if (strsql != "") strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,346,'ID_346','" + dr1["typoutwardsply"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,395,'ID_395','" + dr1["typdoc_out"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,347,'ID_347','" + dr1["inum_out"].ToString().Replace("'", "") + "' ";

                strsql = strsql + " union ";
                // For B2CS rows the constant date from the query is re-parsed here like any other
                // date.
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,348,'ID_348','" + Convert.ToDateTime(dr1["idt_out"].ToString()).ToString("dd/MM/yyyy") + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,349,'ID_349','" + dr1["txval_out"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,350,'ID_350','" + dr1["iamt_out"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,351,'ID_351','" + dr1["camt_out"].ToString() + "' ";

                strsql = strsql + " union ";
                strsql = strsql + "select '" + codeno + "'," + FormId.ToString() + "," + FTypeId.ToString() + "," + intsrno.ToString() + "," + YearId.ToString() + ",1," + (b + _tmpMaxVal).ToString() + ",0,352,'ID_352','" + dr1["samt_out"].ToString() + "' ";
            }

            // The column list is prefixed so the SELECT chain becomes one INSERT.
            strsql = sqlinsert + strsql;
            DbCommand Cmndx = DbCommon.GetSqlStringCommand(strsql);
            DbCommon.ExecuteNonQuery(Cmndx);
        }
    }

    /// <summary>
    /// Rebuilds the invoice section of form 21 from one year's inward invoices. It builds a month
    /// list from AnnexB_frmdate to AnnexB_todate (at most 12 months), runs the GSTR-2A
    /// reconciliation on the per-year database, reads the matched reconciliation rows and the
    /// grouped inward invoices, then replaces the section in the common database with one form row
    /// per invoice. An invoice is flagged "Y" in Id 16 when an "Ok" reconciliation row has the same
    /// inum and ctin.
    /// </summary>
    private void getsaveAnnexureB_data()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        // AssYear picks the per-year database, while this value goes into the FinYear of the
        // delete and the inserts, so reading and writing can use different years.
        int YearId1 = Convert.ToInt32(_nC["AssYear1"].ToString().Substring(0, 4)); // for insert purpose
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        // codeno comes from the request here, not from the session as in the import handlers.
        string codeno = _nC["codeno"].ToString();
        int _PeroidId = Convert.ToInt32(_nC["Period"]);
        string _forms = "";

        // Both dates are parsed outside the try block with the current culture; a bad value throws
        // out of the handler.
        DateTime _dtFrom = Convert.ToDateTime(_nC["AnnexB_frmdate"].ToString());
        DateTime _dtTo = Convert.ToDateTime(_nC["AnnexB_todate"].ToString());
        int i12210week = 0;

        string _GstMonwise = "";
        // Example: from the 15th of month 4 to the 10th of month 6 gives "4", then "5" (15th of
        // month 5), then "6" because the 1st of month 6 is not after the to-date; the loop then
        // ends as the 15th of month 6 is past the 10th, giving "4,5,6".
        while (_dtFrom < _dtTo)
        {
            // At most 12 month numbers are collected, so a longer range is cut after its first
            // twelve months.
            if (i12210week > 11)
            {
                break;
            }

            // The first iteration keeps the from-date's own month; later ones step one calendar
            // month at a time.
            if (i12210week > 0)
                _dtFrom = _dtFrom.AddMonths(1);

            // Comparing the 1st of the month lets a to-date in the middle of a month still include
            // that month.
            if (new DateTime(_dtFrom.Year, _dtFrom.Month, 1) > _dtTo)
                break;

            int _mon = _dtFrom.Month;

            string _MonVal = _mon.ToString();
            if (_GstMonwise == "")
                _GstMonwise = _MonVal;
            else
                _GstMonwise = _GstMonwise + "," + _MonVal;

            i12210week++;
        }

        // When from is not before to, the loop adds nothing and the from-date's month is used
        // alone.
        if (_GstMonwise == "")
            _GstMonwise = _dtFrom.Month.ToString();

        try
        {
            Function CommonFun = new Function();
            // The per-year database for AssYear holds the invoices and the reconciliation data
            // read below.
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFT_GST, YearId);

            // Months enter the queries only as month numbers, so a range spanning a year end, e.g.
            // "11,12,1", matches those periods within the one year database.
            DbCommand Cmndx = DbCommon.GetStoredProcCommand("usp_Gst_GSTR2A_Reconciliation_Summary");
            DbCommon.AddInParameter(Cmndx, "@action", DbType.String, "period");
            DbCommon.AddInParameter(Cmndx, "@codeno", DbType.String, codeno);
            DbCommon.AddInParameter(Cmndx, "@period", DbType.Int16, 0);
            DbCommon.AddInParameter(Cmndx, "@filter", DbType.String, "0");
            DbCommon.AddInParameter(Cmndx, "@copy", DbType.String, "1");
            Cmndx.CommandTimeout = 10 * 60;

            // The DataSet returned here is replaced on the next line; only the reconciliation
            // call's effect on the database is used afterwards.
            DataSet _ds = new dataConnSQLGST().FillDataset(DbCommon, 16, YearId, Cmndx);

            _ds = new DataSet();

            // The rows are written with PeroidId 3 whatever Period the request sent.
            _PeroidId = 3;

            // Only reconciliation rows whose match level is "Ok" and whose supply type is empty or
            // "in" count for the Id 16 flag.
            _forms = "select * from [tempdb].[dbo].[tbl_Gst_GSTR2A_Recon] where codeno='" + SqlText(codeno) + "' and matchlevel_desc='Ok' ";
            _forms = _forms + "and period in (" + _GstMonwise + ") and isnull(supply_type,'') in ('','in')";

            DbCommand cmdX = DbCommon.GetSqlStringCommand(_forms);
            _ds = DbCommon.ExecuteDataSet(cmdX);

            DataTable matchdt = new DataTable();
            matchdt = _ds.Tables[0];

            DataView matchdv = new DataView();

            // Invoices are grouped by date, ctin, name, number, value, eligibility and HSN; ITCeli
            // is "No" for Ineligible, "Partially" when available ITC is below the tax, else "Yes",
            // e.g. tax 100 with 60 available gives "Partially".
            _forms = "select ctin,cname,inum,convert(varchar(50),idt,103) idt," +
                   "val as val,eligibilitytype ," +
                   "sum(camt) camt, sum(samt) samt, sum(iamt) iamt, sum(cessamt) cessamt ," +
                   "case when eligibilitytype='Ineligible' then 'No' else  case when sum(cgstavbl+sgstavbl+igstavbl+cessavbl)<sum(camt+samt+iamt+cessamt)  then 'Partially' else 'Yes' end  end as ITCeli," +
                   "sum(cgstavbl)+sum(sgstavbl)+sum(igstavbl)+sum(cessavbl) as ITCAmt,'' as is2a,hsn_sc from [dbo].[vw_gst_FullInvoice]  where " +
                   "codeno='" + SqlText(codeno) + "' and supply_type='in'";
            // The month list was built from dates, so it holds only integers before being
            // concatenated into the IN clause.
            _forms = _forms + " and Period in (" + _GstMonwise + ") ";

            _forms = _forms + "group by idt,ctin,cname,inum,val,eligibilitytype,hsn_sc";

            cmdX = DbCommon.GetSqlStringCommand(_forms);
            DataSet ds = DbCommon.ExecuteDataSet(cmdX);

            // The delete and inserts go to the common database, so the connection is switched
            // after both reads are done.
            DbCommon = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            if (ds.Tables[0] != null)
            {
                string sql = "";
                // Clears the form-21 section for ParentID FTypeId, complex rows with DataIndex 0
                // and non-zero Id, for this codeno, insert year and srno.
                sql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                        + " AND d.FormID=21 AND d.codeno='" + SqlText(codeno) + "' AND d.[FinYear]=" + YearId1.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                        + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";
                cmdX = DbCommon.GetSqlStringCommand(sql);
                DbCommon.ExecuteNonQuery(cmdX);

                sql = "";
                string _sqlst = "";
                _sqlst = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";

                // RowIndex is the invoice's position in the query result starting at 0, so this
                // handler replaces the section rather than appending after existing rows.
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    sql = "";
                    string _eligtype = "";
                    // Each invoice starts as not found in the reconciliation rows.
                    string _is2a = "N";

                    matchdv = matchdt.DefaultView;
                    // DataView.RowFilter also escapes a quote inside a string literal by doubling
                    // it, so SqlText gives the filter valid literals.
                    matchdv.RowFilter = "inum='" + SqlText(ds.Tables[0].Rows[j]["inum"].ToString()) + "' and ctin='" + SqlText(ds.Tables[0].Rows[j]["ctin"].ToString()) + "'";

                    // Any matching reconciliation row, regardless of amounts, sets the flag to
                    // "Y".
                    if (matchdv.Count > 0)
                        _is2a = "Y";

                    _eligtype = ds.Tables[0].Rows[j]["eligibilitytype"].ToString();

                    // Eligibility labels are renamed case-insensitively: "Input Service" to "Input
                    // Services", "Capital" to "capital goods" and "Input" to "Inputs"; other
                    // values pass through unchanged.
                    if (_eligtype.ToLower() == "Input Service".ToLower())
                        _eligtype = "Input Services";

                    if (_eligtype.ToLower() == "Capital".ToLower())
                        _eligtype = "capital goods";

                    if (_eligtype.ToLower() == "Input".ToLower())
                        _eligtype = "Inputs";


                    // Thirteen elements per invoice, all in form 21 with IsComplex 1, RowIndex j
                    // and DataIndex 0.
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,3,'ID_3','" + SqlText(ds.Tables[0].Rows[j]["ctin"].ToString()) + "' ";
                    sql = sql + " union ";
                    // The supplier name doubles its quotes inline, the same escaping SqlText
                    // applies.
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,4,'ID_4','" + ds.Tables[0].Rows[j]["cname"].ToString().Replace("'", "''") + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,6,'ID_6','" + SqlText(ds.Tables[0].Rows[j]["inum"].ToString()) + "' ";
                    sql = sql + " union ";
                    // idt already comes back as dd/mm/yyyy text from CONVERT style 103 in the
                    // query.
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,7,'ID_7','" + ds.Tables[0].Rows[j]["idt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,8,'ID_8','" + ds.Tables[0].Rows[j]["val"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,9,'ID_9','" + _eligtype + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,10,'ID_10','" + ds.Tables[0].Rows[j]["camt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,11,'ID_11','" + ds.Tables[0].Rows[j]["samt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,12,'ID_12','" + ds.Tables[0].Rows[j]["iamt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,13,'ID_13','" + ds.Tables[0].Rows[j]["cessamt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,14,'ID_14','" + ds.Tables[0].Rows[j]["ITCeli"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,15,'ID_15','" + ds.Tables[0].Rows[j]["ITCAmt"].ToString() + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,16,'ID_16','" + _is2a + "' ";
                    sql = sql + " union ";
                    sql = sql + "select '" + SqlText(codeno) + "',21," + _PeroidId.ToString() + "," + intsrno.ToString() + "," + YearId1.ToString() + ",1," + j.ToString() + ",0,20,'ID_20','" + ds.Tables[0].Rows[j]["hsn_sc"].ToString() + "' ";

                    // The column list is prefixed so each invoice is written by one INSERT.
                    sql = _sqlst + sql;

                    cmdX = DbCommon.GetSqlStringCommand(sql);
                    // A timeout of Int32.MaxValue seconds gives each insert effectively no time
                    // limit.
                    cmdX.CommandTimeout = Int32.MaxValue;
                    DbCommon.ExecuteNonQuery(cmdX);
                }
            }

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Replaces the rows of table "tblpr" in form 20: the posted JSON is read into a DataSet and
    /// each row of tblpr is stored as two elements (Id 25 from PRnm and Id 27 from PRPAN) under
    /// RowIndex i. The section's existing rows are deleted first, and all new rows go in one
    /// statement.
    /// </summary>
    private void saveAnnexureA_data_Dir()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        // codeno comes from the request parameters, not the session.
        string codeno = _nC["codeno"].ToString();
        // The posted form collection is turned back into URL-encoded text and decoded, so the
        // decoded text must be the JSON of a DataSet.
        string val = Request.Form.ToString();
        val = System.Web.HttpUtility.UrlDecode(val);

        // Deserialization runs outside the try block, so malformed JSON throws out of the handler
        // instead of giving a "failed" reply.
        DataSet dSet = JsonConvert.DeserializeObject<DataSet>(val);
        try
        {
            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            string sql = "";
            // The DataTableCollection indexer returns null for a missing name, so a payload
            // without "tblpr" leaves the section untouched and still reports success.
            if (dSet.Tables["tblpr"] != null)
            {
                sql = "";
                // Same section delete as elsewhere, for form 20 and ParentID FTypeId.
                sql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                      + " AND d.FormID=20 AND d.codeno='" + SqlText(codeno) + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                      + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";
                DbCommand cmndx = DbCommon.GetSqlStringCommand(sql);
                DbCommon.ExecuteNonQuery(cmndx);

                sql = "";

                string _sqlst = "";
                _sqlst = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";

                // Every row adds its two SELECTs; the UNION in front is left out only for the
                // first row, e.g. two rows give four SELECTs joined by three UNIONs.
                for (int i = 0; i < dSet.Tables["tblpr"].Rows.Count; i++)
                    if (sql == "")
                    {
                        sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1," + i.ToString() + ",0,25,'ID_25','" + SqlText(dSet.Tables["tblpr"].Rows[i]["PRnm"].ToString()) + "' ";
                        sql = sql + " union ";
                        sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1," + i.ToString() + ",0,27,'ID_27','" + SqlText(dSet.Tables["tblpr"].Rows[i]["PRPAN"].ToString()) + "' ";
                    }
                    else
                    {
                        sql = sql + " union ";
                        sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1," + i.ToString() + ",0,25,'ID_25','" + SqlText(dSet.Tables["tblpr"].Rows[i]["PRnm"].ToString()) + "' ";
                        sql = sql + " union ";
                        sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1," + i.ToString() + ",0,27,'ID_27','" + SqlText(dSet.Tables["tblpr"].Rows[i]["PRPAN"].ToString()) + "' ";
                    }

                // With an empty tblpr the section has already been deleted and nothing is
                // inserted, leaving it empty.
                if (sql.Length > 0)
                {
                    sql = _sqlst + sql;
                    cmndx = DbCommon.GetSqlStringCommand(sql);
                    DbCommon.ExecuteNonQuery(cmndx);
                }
            }

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage( ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Stores a two-row comparison in form 20: RowIndex 0 for the previous year and RowIndex 1 for
    /// the current one, each with a year label (Id 30), the 2A ITC (Id 31), the 3B ITC (Id 32) and
    /// their difference 2A minus 3B (Id 33). The section is deleted and written again in full on
    /// every call.
    /// </summary>
    private void saveAnnexureA_data_ITC()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        int FTypeId = Convert.ToInt32(_nC["ParentID"]);
        int intsrno = Convert.ToInt32(_nC["srno"]);
        string codeno = _nC["codeno"].ToString();

        decimal _ITC_2A = 0;
        decimal _ITC_2A_Py = 0;

        decimal _ITC_3B = 0;
        decimal _ITC_3B_Py = 0;

        string _yearcurr = "";
        string _yearpy = "";

        try
        {
            // Labels take the year and the next year's last two digits, e.g. YearId 2050 gives
            // "2050-51" for the current row and "2049-50" for the previous one.
            _yearcurr = (YearId).ToString() + "-" + (YearId + 1 - 2000).ToString();
            _yearpy = (YearId - 1).ToString() + "-" + (YearId - 2000).ToString();

            // An unparsable amount leaves its value at 0; a missing parameter throws inside the
            // try and the reply becomes "failed".
            decimal.TryParse(_nC["ITC_2A"].ToString(), out _ITC_2A);
            decimal.TryParse(_nC["ITC_2A_Py"].ToString(), out _ITC_2A_Py);
            decimal.TryParse(_nC["ITC_3B"].ToString(), out _ITC_3B);
            decimal.TryParse(_nC["ITC_3B_Py"].ToString(), out _ITC_3B_Py);

            Function CommonFun = new Function();
            Database DbCommon = CommonFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

            string sql = "";

            // Same form-20 section delete as saveAnnexureA_data_Dir; with the same ParentID, both
            // handlers replace the same rows.
            sql = "Delete d from dbo.Tbl_Gst_Forms_AllFormat_data d inner join Tbl_gst_Forms_AllFormat p on p.FormID=d.FormID and p.ID=d.ID "
                      + " AND d.FormID=20 AND d.codeno='" + SqlText(codeno) + "' AND d.[FinYear]=" + YearId.ToString() + " AND d.[SrNo]=" + intsrno.ToString()
                      + " AND isnull(d.[DataIndex],0)=0 and p.ParentID=" + FTypeId.ToString() + " Where isnull(IsComplex,0) = 1 and d.Id <> 0";
            DbCommand cmndx = DbCommon.GetSqlStringCommand(sql);
            DbCommon.ExecuteNonQuery(cmndx);

            sql = "";

            // Both years are written by a single INSERT, so either both rows are stored or the
            // statement fails.
            sql = "insert into Tbl_Gst_Forms_AllFormat_data(codeno,formid,PeroidId,srno,finyear,IsComplex,RowIndex,DataIndex,Id,ElementName,ElementData)";

            // RowIndex 0 holds the previous year; the PeroidId is written as 3 whatever the
            // request sends.
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,0,0,30,'ID_30','" + _yearpy + "' ";
            sql = sql + " union ";
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,0,0,31,'ID_31','" + _ITC_2A_Py.ToString() + "' ";
            sql = sql + " union ";
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,0,0,32,'ID_32','" + _ITC_3B_Py.ToString() + "' ";
            sql = sql + " union ";
            // The difference is computed here, e.g. 2A of 1000 and 3B of 750 stores 250; a
            // negative result is stored as is.
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,0,0,33,'ID_33','" + (_ITC_2A_Py - _ITC_3B_Py).ToString() + "' ";

            sql = sql + " union ";
            // RowIndex 1 holds the current year with the same four Ids.
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,1,0,30,'ID_30','" + _yearcurr + "' ";
            sql = sql + " union ";
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,1,0,31,'ID_31','" + _ITC_2A.ToString() + "' ";
            sql = sql + " union ";
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,1,0,32,'ID_32','" + _ITC_3B.ToString() + "' ";
            sql = sql + " union ";
            sql = sql + "select '" + SqlText(codeno) + "',20,3," + intsrno.ToString() + "," + YearId.ToString() + ",1,1,0,33,'ID_33','" + (_ITC_2A - _ITC_3B).ToString() + "' ";

            cmndx = DbCommon.GetSqlStringCommand(sql);
            DbCommon.ExecuteNonQuery(cmndx);

            json = "{\"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage( ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Builds an e-way summary for a codeno: when dispatch is "Eway" it counts and sums invoices
    /// with status EA per supply type, copies them into a fixed-shape table, saves the serialized
    /// table under App_Data and returns it. Any other dispatch value, or no matching invoices,
    /// gives "no data found".
    /// </summary>
    private void getAnnexureA_data()
    {
        int YearId = Convert.ToInt32(_nC["AssYear"].ToString().Substring(0, 4));
        // dispatch is read outside the try block, so a missing parameter throws out of the
        // handler.
        _dispatch = _nC["dispatch"].ToString();
        string strsql = "";
        string _supFacility = "";
        string _rvrsChrg = "";

        // The reply table always has the columns noofeway, supply_type, val, txval and hsn,
        // whatever the query returns.
        DataTable _dtblEway = new DataTable();
        DataSet _dsConfig = new DataSet();

        _dtblEway.Columns.AddRange(new DataColumn[]
        {
            new DataColumn("noofeway"),
            new DataColumn("supply_type"),
            new DataColumn("val"),
            new DataColumn("txval")
        });

        // The hsn column holds at most 500 characters; setting a longer string throws, which is
        // why the joined HSN lists below are cut to 500.
        DataColumn _dataCol = new DataColumn("hsn", typeof(string));
        _dataCol.MaxLength = 500;
        _dtblEway.Columns.Add(_dataCol);
       
        try
        {
            // Only "Eway" fills the table; any other value skips straight to the empty result.
            if (_dispatch == "Eway")
            {
                Function CommonFun = new Function();
                Database DbCommon = CommonFun.GetDatabaseConnection(21, YearId);

                // Counts and sums EA invoices per supply type, one result row per supply_type.
                strsql = "SELECT supply_type,COUNT(supply_type) noofeway ,SUM(val) val,SUM(txval) txval "
                    + " FROM dbo.vw_gst_Invoice WHERE ISNULL(inv_status,'') = 'EA' AND " +
                    " codeno='" + SqlText(_nC["codeno"].ToString()) + "' " +
                    "GROUP BY supply_type";

                DbCommand cmMbr = DbCommon.GetSqlStringCommand(strsql);
                _dsConfig = GSTExtLib.Sql.SqlManager.GetDataSet(DbCommon, cmMbr);

                strsql = "";
                // The FOR XML PATH subquery joins hsn_sc values as ",code,code,…" and STUFF(…, 1,
                // 2, '') removes the first two characters of that string; this list is for outward
                // invoices.
                strsql = ""
                    + "SELECT  "
                    + "(Stuff(( SELECT ','+hsn_sc FROM dbo.vw_EInvoice_GenerateItems AS a "
                    + "LEFT OUTER JOIN "
                    + "dbo.vw_gst_Invoice AS b ON b.invid = a.invId AND b.codeno = a.Codeno AND b.period = a.period "
                    + "WHERE ISNULL(b.inv_status,'') = 'EA' AND b.codeno='" + SqlText(_nC["codeno"].ToString()) + "' AND Typ='inv' AND b.supply_type='out' FOR XML PATH('')),1,2,'')) ";

                cmMbr = DbCommon.GetSqlStringCommand(strsql);
                // The scalar query is executed once for the null check and again to read the
                // value.
                if(DbCommon.ExecuteScalar(cmMbr)!=null)
                _supFacility = DbCommon.ExecuteScalar(cmMbr).ToString();
                else
                    _supFacility = "";

                strsql = "";
                strsql = ""
                     + "SELECT  "
                     + "(Stuff(( SELECT ','+hsn_sc FROM dbo.vw_EInvoice_GenerateItems AS a "
                     + "LEFT OUTER JOIN "
                     + "dbo.vw_gst_Invoice AS b ON b.invid = a.invId AND b.codeno = a.Codeno AND b.period = a.period "
                     + "WHERE ISNULL(b.inv_status,'') = 'EA' AND b.codeno='" + SqlText(_nC["codeno"].ToString()) + "' AND Typ='inv' AND b.supply_type='in' FOR XML PATH('')),1,2,'')) ";

                cmMbr = DbCommon.GetSqlStringCommand(strsql);
                if(DbCommon.ExecuteScalar(cmMbr)!=null)
                _rvrsChrg = DbCommon.ExecuteScalar(cmMbr).ToString();
                else
                    _rvrsChrg = "";

                // Both lists are cut to the 500 characters the hsn column accepts.
                if (_rvrsChrg.Length > 500)
                    _rvrsChrg = _rvrsChrg.Substring(0, 500);

                if (_supFacility.Length > 500)
                    _supFacility = _supFacility.Substring(0, 500);

                // Each supply-type row is copied field by field into the reply table.
                for (int i = 0; i < _dsConfig.Tables[0].Rows.Count; i++)
                {
                    DataRow _rows = _dtblEway.NewRow();
                    DataRow _rows1 = _dsConfig.Tables[0].Rows[i];
                    _rows["supply_type"] = _rows1["supply_type"];
                    _rows["val"] = _rows1["val"];
                    _rows["txval"] = _rows1["txval"];
                    _rows["noofeway"] = _rows1["noofeway"];
                    if (_rows1["supply_type"].ToString().ToLower() == "out")
                        _rows["hsn"] = "";
                    else
                        _rows["hsn"] = "";
                    _dtblEway.Rows.Add(_rows);
                }
            }

            // Nulls are kept in the output so every row shows all five columns.
            JsonSerializerSettings _setting = new JsonSerializerSettings();
            _setting.Formatting = Formatting.None;
            _setting.NullValueHandling = NullValueHandling.Include;
            // An empty table, from no EA invoices or a non-"Eway" dispatch, gives the reply "no
            // data found".
            if (_dtblEway.Rows.Count > 0)
            {
                DataSet _dsTmp = new DataSet();
                _dsTmp.Tables.Add(_dtblEway);
                // Newtonsoft.Json writes the DataSet as an object keyed by table name, each table
                // an array of row objects.
                json = JsonConvert.SerializeObject(_dsTmp, _setting);

                string respDir = Server.MapPath("~/App_Data");
                System.IO.Directory.CreateDirectory(respDir);
                // The same JSON is saved to App_Data as responsedata_<codeno>.txt, replacing any
                // earlier file for that codeno; CreateDirectory does nothing when the folder
                // already exists.
                System.IO.File.WriteAllText(System.IO.Path.Combine(respDir, "responsedata_" + _nC["codeno"] + ".txt"), json);
                // The serialized DataSet is inserted as raw JSON under "data", not as a quoted
                // string.
                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
                json = "{\"status\":\"no data found\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + GstComFun.SimplifyExceptionMessage(ex.Message) + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Rebuilds a comma-separated list from integers only, e.g. " 4, 05,6" becomes "4,5,6"; an
    /// empty or non-numeric part throws a FormatException, which callers catch.
    /// </summary>
    private static string IntList(string list)
    {
        string[] parts = list.Split(',');
        // Parsing each part as Int32 and printing it back leaves only digits and an optional minus
        // sign in each slot.
        for (int i = 0; i < parts.Length; i++)
            parts[i] = Convert.ToInt32(parts[i].Trim()).ToString();
        return string.Join(",", parts);
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside a SQL string literal, e.g. it's becomes it''s;
    /// null becomes an empty string.
    /// </summary>
    private static string SqlText(object value)
    {
        return value == null ? "" : value.ToString().Replace("'", "''");
    }

    /// <summary>
    /// Sends the reply and stops the request: whatever was buffered before is discarded, so the
    /// client receives only Content.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        // Clearing the buffer removes any page output rendered so far, so only the JSON string
        // reaches the client.
        Response.Clear();
        Response.Write(Content);
        // Response.End raises a ThreadAbortException to stop the page; handlers call this method
        // after their try/catch so the abort does not land in their own catch blocks.
        Response.End();
    }
}
