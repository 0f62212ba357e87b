/*
 * Serves the AJAX calls of a data-entry grid: Page_Load reads RequestID from the query string and
 * routes it to a handler that loads grid layout and cell data, saves cell edits or deletions,
 * builds Excel or CSV exports, imports an uploaded workbook, stores or removes an attached JSON
 * file, or works out month and year period lists. Every handler ends by writing a JSON object with
 * a status field through WriteToEnd, which clears the response and ends it, so each request sends
 * at most one reply. The database calls here go through the Usp_Gst_Forms_AllFormat and
 * usp_gst_grd_otherforms_excelimport stored procedures. Each call chooses its operation by a
 * @QryTyp number and scopes rows by the session's GstCodeNo plus the FY, PTyp, PId, FormId and
 * SrNo request values. Several handlers share instance fields: nvc, codeNo, SrNo, Period,
 * periodType and ParentId are filled by the entry handler before helpers such as XlExportPageData
 * and checkMendatoryValues read them.
 */
using System;
using System.Data;
using System.IO;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Web;
using GSTExtLib;
using GSTExtLib.Sql;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.Function;

using Newtonsoft.Json;
using NativeExcel;
using System.Data.Common;
using System.Text;
using ImportExportLibrary;
using System.Collections.Generic;
using System.Linq;
using EvraNia.CommFunctions;

public partial class BrineVik_OnLineForms_AjaxAllFormsGrid : System.Web.UI.Page
{
    /// <summary>
    /// Query string of the current request, set first in Page_Load; the grid handlers and the
    /// stored-procedure helpers read their parameters from here.
    /// </summary>
    private NameValueCollection _nC = new NameValueCollection();
    /// <summary>
    /// Copy of Request.Params, which also holds posted form fields; the export, import and file
    /// handlers fill it before reading it, and checkMendatoryValues checks names against it, so it
    /// must be set before that call.
    /// </summary>
    private NameValueCollection nvc;
    string sQry = string.Empty;
    string CodeNo = string.Empty;
    /// <summary>
    /// Session GstCodeNo as read by the file and Excel handlers; it becomes part of every generated
    /// file and folder name.
    /// </summary>
    private string codeNo;
    /// <summary>
    /// Reply text built by the file, import and export handlers before they pass it to WriteToEnd.
    /// </summary>
    private string json;

    protected int FormId = 0;
    protected int Id = 0;
    protected int SrNo = 0;
    string ColumnIds = "";
    string sBtnCal = "";
    DataSet _dsComboSource = new DataSet();

    /// <summary>
    /// Paging value sent to FormDataForGrid; Convert.ToInt16 limits it to 32767 and throws above
    /// that.
    /// </summary>
    protected int DataIndex = 0;
    protected int MaximumRows = 0;
    protected int DelExcludeId = 0;

    string strJSON = string.Empty;
    private int FinYear = 0;
    /// <summary>
    /// PId and PTyp as parsed by the file and export handlers; both form part of the OF_ file
    /// names.
    /// </summary>
    private int Period = 0;
    private int periodType = 0;
    /// <summary>
    /// Parent row id shared between a handler and XlExportPageData, which reads this field rather
    /// than the query. The .xls and .xlsx exports set it from ParentId, the CSV export sets it per
    /// layout row, and FileExists sets it from Id.
    /// </summary>
    private Int32 ParentId = 0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // No caching, so each grid request reaches the server instead of a stored reply.
        Response.Cache.SetCacheability(HttpCacheability.NoCache);
        _nC = Request.QueryString;
        // A missing RequestID converts to 0, which matches no branch below, so such a request only
        // writes the two log lines.
        int RequestID = Convert.ToInt32(_nC["RequestID"]);

        // Read before dispatch because FormDataForGrid and the DELETE_ALL action use these fields
        // instead of the query string.
        if (_nC["DataIndex"] != null)
            DataIndex = Convert.ToInt16(_nC["DataIndex"]);
        else
            DataIndex = 0;

        if (_nC["DelExcludeId"] != null)
            DelExcludeId = Convert.ToInt16(_nC["DelExcludeId"]);
        else
            DelExcludeId = 0;

        // Appends start and end lines to logg.txt in the page's folder; the end line is reached
        // only when no branch has already ended the response.
        File.AppendAllText(Server.MapPath("logg.txt"), " Start AjaxAllFormsGrid RequestID  " + RequestID + "\n time" + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + Environment.NewLine);

        DataSet dsAll = new DataSet();
        DataSet dsTemp = new DataSet();

        // Full grid load: layout table, data rows, the more-rows flag and whether a JSON
        // attachment exists, all in one JSON reply keyed by table name.
        if (RequestID == 1)
        {
            dsAll = FormGridStructureData("");
            dsTemp = FormDataForGrid();
            if (dsTemp != null)
            {
                // Copies are added because a DataTable can belong to only one DataSet at a time;
                // adding the original table would throw.
                dsAll.Tables.Add(dsTemp.Tables[0].Copy());
                dsAll.Tables.Add(dsTemp.Tables[1].Copy());
            }

            // Adds tblFileExists, which tells the grid whether a JSON attachment is stored for
            // this form.
            dsAll.Tables.Add(FileExists().Tables[0].Copy());

            // Only form 19 rewrites the enum lists of four layout rows with months and years taken
            // from its drc03 date range.
            if (Convert.ToInt32(_nC["FormId"]) == 19)
                updateTableData(ref dsAll);

            strJSON = ConvertDsToJson(dsAll);
            WriteToEnd(strJSON);
        }
        else if (RequestID == 2)
        {
            strJSON = ProcessGridData();
            WriteToEnd(strJSON);
        }
        else if (RequestID == 3)
        {
            dsAll = new DataSet();
            dsAll = FormGridStructureData("");
            // Rows flagged ExcludeExl are dropped so they get no column in the sheet; the loop
            // runs backward so RemoveAt does not shift rows still to be checked.
            if (dsAll.Tables[0].Columns.Contains("ExcludeExl"))
            {
                for (int x = dsAll.Tables[0].Rows.Count - 1; x >= 0; x--)
                {
                    if (dsAll.Tables[0].Rows[x]["ExcludeExl"].ToString().ToUpper() == "TRUE")
                        dsAll.Tables[0].Rows.RemoveAt(x);
                }
            }
            // The blank template is written to disk first; the reply then carries the layout, the
            // import settings and the code number.
            funGenerateBlankExcel(dsAll);

            dsAll.Tables.Add(XlImportPageData().Tables[0].Copy());
            dsAll.Tables.Add(ReturnCodeNo().Tables[0].Copy());

            strJSON = ConvertDsToJson(dsAll);
            WriteToEnd(strJSON);
        }
        else if (RequestID == 4)
        {
            // Reads the uploaded workbook and replies with its validation result.
            processGSTCommonGridExlImport();
        }
        else if (RequestID == 5 || RequestID == 7 || RequestID == 8)
        {
            string QryFor = string.Empty;
            // Only request 7 asks the procedures for the CSV layout by passing .csv as QryFor;
            // requests 5 and 8 pass an empty string.
            if (RequestID == 7)
                QryFor = ".csv";
            else
                QryFor = "";

            dsAll = new DataSet();
            dsAll = FormGridStructureData(QryFor);

            if (dsAll.Tables[0].Columns.Contains("ExcludeExl"))
            {
                for (int x = dsAll.Tables[0].Rows.Count - 1; x >= 0; x--)
                {
                    if (dsAll.Tables[0].Rows[x]["ExcludeExl"].ToString().ToUpper() == "TRUE")
                        dsAll.Tables[0].Rows.RemoveAt(x);
                }
            }
            // Each of the three exports writes its own reply.
            processGSTCommonGridExlExport(dsAll, RequestID, QryFor);
        }
        else if (RequestID == 6)
        {
            // Returns party details for forms 8, 10 and 11 as JSON.
            strJSON = CheckGSTIN();
            WriteToEnd(strJSON);
        }
        else if (RequestID == 9)
        {
            // Saves the uploaded JSON attachment under a name built from the form keys.
            processSaveFile();
        }
        else if (RequestID == 10)
        {
            processDeleteFile();
        }
        else if (RequestID == 11)
        {
            // Import settings alone, without the layout.
            dsAll = XlImportPageData();
            strJSON = ConvertDsToJson(dsAll);
            WriteToEnd(strJSON);
        }
        else if (RequestID == 12)
        {
            // Writes one cell value into several rows listed in RowIndex.
            strJSON = ProcessGridDataSaveExit();
            WriteToEnd(strJSON);
        }
        else if (RequestID == 13)
        {
            strJSON = AddinSuppliers();
            WriteToEnd(strJSON);
        }
        else if (RequestID == 14)
        {
            strJSON = previousmonthdata();
            WriteToEnd(strJSON);
        }
        else if (RequestID == 15)
        {
            dsAll = new DataSet();
            // Data page only, used when the grid loads more rows without reloading its layout.
            dsTemp = FormDataForGrid();
            if (dsTemp != null)
            {
                dsAll.Tables.Add(dsTemp.Tables[0].Copy());
                dsAll.Tables.Add(dsTemp.Tables[1].Copy());
            }
            strJSON = ConvertDsToJson(dsAll);
            WriteToEnd(strJSON);
        }
        else if (RequestID == 16)
        {
            // Requests 16 and 17 reply from inside the called method.
            getPrdListRFD();
        }
        else if (RequestID == 17)
        {
            getPrdListRFD_New();
        }


        File.AppendAllText(Server.MapPath("logg.txt"), "End AjaxAllFormsGrid RequestID  " + RequestID + "\n time" + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt") + Environment.NewLine);

    }

    /// <summary>
    /// Groups the months between frmdate and todate by year and closes a group after March: each
    /// group is year^months, with months joined by commas, and groups are joined by '~'. Months
    /// January to March belong to the previous year's group. Trace for 1 Feb 2024 to 1 May 2024:
    /// February gives 2023 and month 2, March adds 3 and closes 2023^2,3, April and May open 2024,
    /// and reaching todate exactly appends it, giving 2023^2,3~2024^4,5.
    /// </summary>
    private void getPrdListRFD_New()
    {
        DateTime dtFrom = Convert.ToDateTime(_nC["frmdate"].ToString());
        DateTime dtTo = Convert.ToDateTime(_nC["todate"].ToString());
        string strJSON = string.Empty;
        try
        {
            int counter = 0;
            string m = "";
            string Yr = "";
            string yrprd = "";
            // Equal dates give a single group, e.g. 15 Feb 2024 gives 2023^2 and 15 May 2024 gives
            // 2024^5.
            if (dtFrom == dtTo)
            {
                if (dtFrom.Month >= 1 && dtFrom.Month <= 3)
                    m = (dtFrom.Year - 1).ToString() + "^" + dtFrom.Month.ToString();
                else
                    m = dtFrom.Year.ToString() + "^" + dtFrom.Month.ToString();

                yrprd = m;
            }
            else
            {
                while (dtFrom < dtTo)
                {
                    // The first pass uses frmdate itself; later passes step one month, so the loop
                    // also covers the month that reaches todate.
                    if (counter > 0)
                        dtFrom = dtFrom.AddMonths(1);


                    string mnth = dtFrom.Month.ToString();
                    string s1 = "";

                    // January to March count toward the previous year.
                    if (dtFrom.Month >= 1 && dtFrom.Month <= 3)
                        s1 = (dtFrom.Year - 1).ToString();
                    else
                        s1 = dtFrom.Year.ToString();

                    if (m == "")
                        m = mnth;
                    else
                        m = m + "," + mnth;

                    if (Yr == "")
                        Yr = s1;

                    // March switches s1 to its own calendar year, which then differs from Yr and
                    // closes the group with March included.
                    if (dtFrom.Month == 3)
                        s1 = dtFrom.Year.ToString();

                    if (Yr != s1)
                    {
                        if (yrprd == "")
                            yrprd = Yr + "^" + m;
                        else
                            yrprd = yrprd + "~" + Yr + "^" + m;

                        // After a group closes, the next month starts a fresh list under the new
                        // year.
                        m = "";
                        Yr = s1;
                    }
                    else
                    {
                        // The open group is appended only when the current month equals todate
                        // exactly, which is also the pass that ends the loop.
                        if (dtTo == dtFrom && Yr == s1)
                        {
                            if (yrprd == "")
                                yrprd = s1 + "^" + m;
                            else
                                yrprd = yrprd + "~" + s1 + "^" + m;
                        }

                    }
                    counter = counter + 1;



                }

            }
            // The period list goes into a JSON string field; the digits and separators it holds
            // need no escaping.
            strJSON = "{ \"status\":\"success\",\"data\": \"" + yrprd + "\" }";
        }
        catch (Exception ex)
        {
            // Line breaks are removed from the exception text so the reply stays on one line.
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }
        WriteToEnd(strJSON);
    }
    /// <summary>
    /// Lists every month from frmdate up to the one that reaches todate as month~year, comma
    /// separated: 1 Jan 2024 to 1 Mar 2024 gives 1~2024,2~2024,3~2024. Equal dates give one item
    /// such as 1~2024, and a frmdate later than todate gives an empty list.
    /// </summary>
    private void getPrdListRFD()
    {
        DateTime dtFrom = Convert.ToDateTime(_nC["frmdate"].ToString());
        DateTime dtTo = Convert.ToDateTime(_nC["todate"].ToString());
        string strJSON = string.Empty;
        try
        {
            int counter = 0;
            string m = "";
            if (dtFrom == dtTo)
            {
                m = dtFrom.Month.ToString() + "~" + dtFrom.Year.ToString();
            }
            else
            {
                while (dtFrom < dtTo)
                {
                    if (counter > 0)
                        dtFrom = dtFrom.AddMonths(1);
                    string mnth = dtFrom.Month.ToString();
                    int yr = dtFrom.Year;
                    string s1 = mnth + "~" + yr.ToString();

                    if (counter == 0)
                        m = s1;
                    else
                        m = m + "," + s1;
                    counter = counter + 1;

                }
            }
            strJSON = "{ \"status\":\"success\",\"data\": \"" + m + "\" }";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }
        WriteToEnd(strJSON);
    }
    /// <summary>
    /// Builds option lists for the form-19 layout: month names from drc03_frmdate to drc03_todate,
    /// at most twelve, and every calendar year between the two dates. Both lists start with '^',
    /// which the Excel drop-down builder splits into an empty first option, and add each item as
    /// ~LABEL^string:LABEL. For 1 April to 1 June 2024 the month list is
    /// ^~APR^string:APR~MAY^string:MAY~JUN^string:JUN and the year list is ^~2024^string:2024.
    /// </summary>
    private void updateTableData(ref DataSet ds)
    {
        DateTime dtFrom = Convert.ToDateTime(_nC["drc03_frmdate"].ToString());
        DateTime dtTo = Convert.ToDateTime(_nC["drc03_todate"].ToString());

        int FormYrFrom = dtFrom.Year;
        int FormYrTo = dtTo.Year;

        int counter = 0;
        string mnthdata = "^";
        string yrdata = "^";

        if (dtFrom == dtTo)
        {
            string mnth = getMonthstring(dtFrom.Month);

            mnthdata = mnthdata + "~" + mnth;
        }
        else
        {
            while (dtFrom < dtTo)
            {
                // Stops after twelve months even if todate is further away.
                if (counter >= 12)
                    break;

                if (counter > 0)
                    dtFrom = dtFrom.AddMonths(1);

                string mnth = getMonthstring(dtFrom.Month);

                mnthdata = mnthdata + "~" + mnth;
                counter = counter + 1;
            }
        }

        while (FormYrFrom <= FormYrTo)
        {
            yrdata = yrdata + "~" + getYrString(FormYrFrom);
            FormYrFrom = FormYrFrom + 1;
        }



        DataRow dr;
        // ds is passed by reference, but only the rows of its first table change, in place; ids 28
        // and 30 take the month list and ids 29 and 31 the year list.
        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
        {
            dr = ds.Tables[0].Rows[i];

            if (dr["id"].ToString() == "28" || dr["id"].ToString() == "30")
                dr["enum"] = mnthdata;
            else if (dr["id"].ToString() == "29" || dr["id"].ToString() == "31")
                dr["enum"] = yrdata;

        }

    }
    /// <summary>
    /// Returns the year in the same VALUE^string:VALUE form as the month entries, e.g.
    /// 2024^string:2024.
    /// </summary>
    private string getYrString(int yr)
    {
        string yrString = "";

        yrString = yr.ToString() + "^string:" + yr.ToString();

        return yrString;
    }
    /// <summary>
    /// Maps 1 to 12 to three-letter month entries in LABEL^string:LABEL form; any other number
    /// gives an empty string.
    /// </summary>
    private string getMonthstring(int mnth)
    {
        string mnthString = "";


        switch (mnth)
        {
            case 1:
                mnthString = "JAN^string:JAN";
                break;
            case 2:
                mnthString = "FEB^string:FEB";
                break;
            case 3:
                mnthString = "MAR^string:MAR";
                break;
            case 4:
                mnthString = "APR^string:APR";
                break;
            case 5:
                mnthString = "MAY^string:MAY";
                break;
            case 6:
                mnthString = "JUN^string:JUN";
                break;
            case 7:
                mnthString = "JUL^string:JUL";
                break;
            case 8:
                mnthString = "AUG^string:AUG";
                break;
            case 9:
                mnthString = "SEP^string:SEP";
                break;
            case 10:
                mnthString = "OCT^string:OCT";
                break;
            case 11:
                mnthString = "NOV^string:NOV";
                break;
            case 12:
                mnthString = "DEC^string:DEC";
                break;
        }

        return mnthString;
    }



    private string CheckGSTIN()
    {
        string strJSON = string.Empty;
        try
        {
            Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

            database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 51);
            // Session must hold GstCodeNo; without it ToString throws and the catch returns the
            // error reply.
            database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
            database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
            database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
            database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
            database.AddInParameter(dbCommand, "@FormId", DbType.Int32, Convert.ToInt32(_nC["FormId"]));
            database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));

            DataSet dsColumns = SqlManager.GetDataSet(database, dbCommand);

            if (dsColumns.Tables[0].Rows.Count > 0)
            {
                string PGSTIN = "";
                string CSEZ = "";
                string dt = "";
                string orgGSTIN = "";
                string Claimtyp = "";
                string orgdt = "";

                if (Convert.ToInt32(_nC["FormId"]) == 11)
                {
                    foreach (DataRow dr in dsColumns.Tables[0].Rows)
                    {
                        if (dr["Id"].ToString() == "1")
                            PGSTIN = dr["ElementData"].ToString();
                        else if (dr["Id"].ToString() == "49")
                            CSEZ = dr["ElementData"].ToString();
                        else if (dr["Id"].ToString() == "4")
                            orgdt = dr["ElementData"].ToString().ToUpper();
                        else if (dr["Id"].ToString() == "5")
                            orgGSTIN = dr["ElementData"].ToString();
                    }

                    // The first four characters of the Id 5 value are parsed as a year, so that
                    // value must start with four digits.
                    int yr = Convert.ToInt32(orgGSTIN.Substring(0, 4));
                    // dt is the first day of the month after the named quarter: APR-JUN gives 07,
                    // JUL-SEP 10, OCT-DEC 01 and any other text 04. For 01 and 04 the year goes up
                    // by one, so 2023 with OCT-DEC gives 01/01/2024 and 2023 with JAN-MAR gives
                    // 01/04/2024.
                    string mths = orgdt == "APR-JUN" ? "07" : orgdt == "JUL-SEP" ? "10" : orgdt == "OCT-DEC" ? "01" : "04";

                    if (mths == "01" || mths == "04")
                        yr = yr + 1;


                    dt = "01/" + mths.ToString() + "/" + yr.ToString();
                }
                else if (Convert.ToInt32(_nC["FormId"]) == 8 || Convert.ToInt32(_nC["FormId"]) == 10)
                {
                    // Forms 8 and 10 rely on row order: row 0 party id, row 1 claim type, row 2
                    // CSEZ, row 3 date. Fewer than four rows throws and yields the error reply.
                    PGSTIN = dsColumns.Tables[0].Rows[0]["ElementData"].ToString();
                    Claimtyp = dsColumns.Tables[0].Rows[1]["ElementData"].ToString();
                    CSEZ = dsColumns.Tables[0].Rows[2]["ElementData"].ToString();
                    dt = dsColumns.Tables[0].Rows[3]["ElementData"].ToString();

                }

                // CGSTIN is the first two characters of PGSTIN, so PGSTIN needs at least two
                // characters here.
                strJSON = "{ \"status\":\"success\",\"PGSTIN\":\"" + PGSTIN + "\",\"CGSTIN\":\"" + PGSTIN.Substring(0, 2) + "\",\"CSEZ\":\"" + CSEZ + "\",\"dt\":\"" + dt + "\",\"Claimtyp\":\"" + Claimtyp + "\"}";


            }
            else
                strJSON = "{ \"status\":\"success\",\"CGSTIN\":\"0\",\"CSEZ\":\"\"}";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }

        return strJSON;
    }

    /// <summary>
    /// Creates a fresh import template for the grid. It copies GSTGrdCommonGrid.xls to a file named
    /// after the Id in the first layout row, writes the optional merged heading row, fills the Data
    /// sheet with drop-down lists, then writes one row of column labels. Layout row 0 serves only
    /// for the file name and the heading; rows 1 onward each become one column named by ElementName
    /// and titled by ElementLabel. iRowFrom comes back as 1 when a heading row was written, so the
    /// labels go below it, and as 0 otherwise.
    /// </summary>
    private void funGenerateBlankExcel(DataSet ds)
    {
        string SheetNo = "Sheet1";
        int iRowFrom = 0;
        string excelFilePath = HttpContext.Current.Server.MapPath("~/BrineVik/Format");
        if (!Directory.Exists(excelFilePath))
            Directory.CreateDirectory(excelFilePath);
        string destixlfile = Path.Combine(excelFilePath, "GSTGrdCommonGrid_" + ds.Tables[0].Rows[0]["Id"].ToString() + ".xls");
        string gridtemplate = Path.Combine(excelFilePath, "GSTGrdCommonGrid.xls");

        // Overwrites any earlier copy, so each request starts from the clean template.
        File.Copy(gridtemplate, destixlfile, true);
        // Runs before the ExcelLib writes; those work on the file path, so they see the heading
        // already saved into the copy.
        FillHeading1RowInExcel(ds, destixlfile, ref iRowFrom, SheetNo);

        System.Data.DataTable templateData = new System.Data.DataTable();

        // Duplicate ElementName values make Columns.Add throw, so names must be unique within a
        // layout.
        for (int colIndex = 1; colIndex < ds.Tables[0].Rows.Count; colIndex++)
            templateData.Columns.Add(new System.Data.DataColumn(ds.Tables[0].Rows[colIndex]["ElementName"].ToString()));
        DataRow _dr = templateData.NewRow();
        for (int colIndex = 1; colIndex < ds.Tables[0].Rows.Count; colIndex++)
            _dr[ds.Tables[0].Rows[colIndex]["ElementName"].ToString()] = ds.Tables[0].Rows[colIndex]["ElementLabel"].ToString();
        templateData.Rows.Add(_dr);

        ExcelLib excelLib = new ExcelLib();
        this.processGstCommonGridExlDdlUpdate(excelLib, ds, destixlfile);

        excelLib.FillTableInExcel(destixlfile,
                                       templateData, SheetNo, Convert.ToInt16(iRowFrom));
    }

    /// <summary>
    /// Writes drop-down source lists to the Data sheet of the workbook at sDestinationFilePath and
    /// records, as one text value, which grid column uses which list. Each layout row from index 1
    /// with a non-empty ENum gets its own table column, holding the part before '^' of every
    /// '~'-separated option. The record joins rowIndex~formula entries with commas. Example: row 3
    /// with three options and row 5 with two give 3~=Data!$A2:$A$4,5~=Data!$B2:$B$3.
    /// </summary>
    private void processGstCommonGridExlDdlUpdate(ExcelLib excelLib, DataSet ds, string sDestinationFilePath)
    {
        ///E~string:Value^Value~string:Debit^Debit~string:Credit^Credit
        string[] alpha = "A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z".Split(',');

        DataTable dt = new DataTable();
        string DropDownFormula = "";

        // col counts only the rows that have options, so the sheet letter follows list order, not
        // layout position; alpha holds 26 letters, so a 27th list would index past its end.
        for (int rowIndex = 1, col = 0; rowIndex < ds.Tables[0].Rows.Count; rowIndex++)
        {
            if (ds.Tables[0].Rows[rowIndex]["ENum"].ToString().Trim() != "")
            {
                DropDownFormula = DropDownFormula == "" ? rowIndex + "~" : DropDownFormula + "," + rowIndex + "~";

                dt.Columns.Add("Column" + rowIndex);
                var dl = ds.Tables[0].Rows[rowIndex]["ENum"].ToString().Split('~');
                for (int Idx = 0; Idx < dl.Length; Idx++)
                {

                    // Table rows are added only as longer lists need them; shorter lists leave
                    // their lower cells empty.
                    if (dt.Rows.Count < Idx + 1)
                    {
                        var nDr = dt.NewRow();
                        nDr["Column" + rowIndex] = dl[Idx].Split('^')[0].ToString();
                        dt.Rows.Add(nDr);
                    }
                    else
                        dt.Rows[Idx]["Column" + rowIndex] = dl[Idx].Split('^')[0].ToString();
                }
                // Only the column letter and the end row vary, the end being the option count plus
                // one; the range starts at row 2.
                DropDownFormula = DropDownFormula + string.Format("=Data!${0}2:${1}${2}", alpha[col], alpha[col], (dl.Length + 1).ToString());
                col++;
            }
        }
        // Nothing is written when no layout row has options.
        if (dt.Columns.Count > 0)
        {
            excelLib.FillTableInExcel(sDestinationFilePath, dt, "Data", 1);
            // The same table is reused for a single cell holding the whole mapping text, written
            // at row index 0 of the Data sheet.
            dt.Rows.Clear();
            dt.Columns.Clear();
            dt.Columns.Add(new System.Data.DataColumn());
            var dr = dt.NewRow();
            dr[0] = DropDownFormula;
            dt.Rows.Add(dr);
            excelLib.FillTableInExcel(sDestinationFilePath, dt, "Data", 0);
        }
    }

    /// <summary>
    /// Produces the export for requests 5, 7 and 8 and replies with JSON naming the file to
    /// download, if any. Request 5 builds an .xls like the blank template and appends the stored
    /// rows. Request 7 writes one CSV per layout row into the period's pdata folder. Request 8
    /// copies an .xlsx template and stamps the session GSTIN into it. Period keys come from
    /// Request.Params and are kept in fields that XlExportPageData also reads.
    /// </summary>
    private void processGSTCommonGridExlExport(DataSet ds, int RequestID, string QryFor)
    {
        nvc = new NameValueCollection(Request.Params);

        try
        {
            // A missing session value sends the failure reply; WriteToEnd ends the response, so
            // the export below does not run.
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        try
        {
            int formId = Convert.ToInt32(nvc["FormId"].ToString());
            SrNo = Convert.ToInt32(nvc["SrNo"].ToString());
            Period = Convert.ToInt32(nvc["PId"].ToString());
            periodType = Convert.ToInt32(nvc["PTyp"].ToString());

            if (RequestID == 5)
            {
                int rowIndex = 0;
                // ParentId must be set before XlExportPageData, which reads the field.
                ParentId = Convert.ToInt32(nvc["ParentId"].ToString());

                string SheetNo = "Sheet1";
                string excelFilePath = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
                if (!Directory.Exists(excelFilePath))
                    Directory.CreateDirectory(excelFilePath);
                string destixlfile = Path.Combine(excelFilePath, "GSTGrdCommon_Exp_" + codeNo.ToString() + ".xls");
                string gridtemplate = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTGrdCommonGrid.xls");

                File.Copy(gridtemplate, destixlfile, true);
                FillHeading1RowInExcel(ds, destixlfile, ref rowIndex, SheetNo);

                System.Data.DataTable templateData = new System.Data.DataTable();

                for (int colIndex = 1; colIndex < ds.Tables[0].Rows.Count; colIndex++)
                    templateData.Columns.Add(new System.Data.DataColumn(ds.Tables[0].Rows[colIndex]["ElementName"].ToString()));
                DataRow _dr = templateData.NewRow();
                for (int colIndex = 1; colIndex < ds.Tables[0].Rows.Count; colIndex++)
                    _dr[ds.Tables[0].Rows[colIndex]["ElementName"].ToString()] = ds.Tables[0].Rows[colIndex]["ElementLabel"].ToString();
                templateData.Rows.Add(_dr);

                ExcelLib excelLib = new ExcelLib();
                this.processGstCommonGridExlDdlUpdate(excelLib, ds, destixlfile);

                excelLib.FillTableInExcel(destixlfile,
                                               templateData, SheetNo, Convert.ToInt16(rowIndex));
                // ds is replaced by the stored rows; the layout is no longer needed from here on.
                ds = XlExportPageData();

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Data goes at the row index after the labels.
                    rowIndex++;

                    // rowindex is removed so the remaining columns line up with the label columns;
                    // the result must contain it, or Remove throws.
                    ds.Tables[0].Columns.Remove("rowindex");

                    excelLib.FillTableInExcel(destixlfile, ds.Tables[0], SheetNo, Convert.ToInt16(rowIndex));

                }

                // Relative link returned to the page, pointing at the excelFiles folder.
                string paths = "../excelFiles/GSTGrdCommon_Exp_" + codeNo.ToString() + ".xls";

                json = "{ \"status\":\"success\", \"File\":\"" + paths + "\"}";
            }
            else if (RequestID == 7)
            {
                // Each layout row describes one CSV: its ID selects the data, CSVColOrder gives
                // the '~'-separated column order and CSVFileName the template copied into the file
                // first. Reassigning ds inside the loop does not disturb it, because foreach keeps
                // enumerating the row collection it started with.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    ParentId = Convert.ToInt32(dr["ID"]);

                    string[] Columns = dr["CSVColOrder"].ToString().Split('~');
                    string CSVName = dr["CSVFileName"].ToString();

                    string dirPath = "pdata/BrineVik/" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "/" + codeNo + "/";
                    string server = ".csv";
                    // Name pattern OF_code_FY_FormId_PTyp_PId_SrNo_ParentId.csv, the same pattern
                    // as the JSON attachment apart from the extension.
                    string fileName = "OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server;

                    string sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath);
                    if (!Directory.Exists(sSourcePath))
                        Directory.CreateDirectory(sSourcePath);
                    sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath + fileName);

                    string gridtemplate = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + CSVName);

                    // An old file is removed first, so a layout row whose query returns no rows
                    // ends up with no file at all.
                    if (File.Exists(sSourcePath)) File.Delete(sSourcePath);
                    ds = XlExportPageData(QryFor);

                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && Columns.Length > 0)
                    {
                        for (int i = 0; i < Columns.Length; i++)
                        {
                            // Columns missing from the result are added empty, since ToTable
                            // throws on an unknown column name.
                            if (!ds.Tables[0].Columns.Contains(Columns[i].ToString()))
                                ds.Tables[0].Columns.Add(Columns[i].ToString());
                        }

                        // Projects the columns into CSVColOrder order, keeping duplicate rows
                        // because distinct is false.
                        DataTable modified = ds.Tables[0].DefaultView.ToTable(false, Columns);

                        if (modified.Rows.Count > 0)
                        {
                            // The template is copied first and the rows are appended after its
                            // content.
                            File.Copy(gridtemplate, sSourcePath, true);

                            StringBuilder sb = new StringBuilder();

                            for (int i = 0; i < modified.Rows.Count; i++)
                            {
                                string rows = "";
                                for (int j = 0; j < modified.Columns.Count; j++)
                                {
                                    // Each field is quoted only when CsvField finds it necessary;
                                    // each row ends with the platform newline from AppendLine.
                                    rows = rows + CsvField(modified.Rows[i][j].ToString());
                                    if (j < (modified.Columns.Count - 1))
                                        rows = rows + ",";
                                }
                                sb.AppendLine(rows);
                            }

                            System.IO.File.AppendAllText(sSourcePath, sb.ToString());
                        }
                    }
                }

                // CSV files stay in the server folder, so File is empty.
                json = "{ \"status\":\"success\", \"File\":\"\"}";
            }
            else if (RequestID == 8)
            {
                ParentId = Convert.ToInt32(nvc["ParentId"].ToString());

                // Only the first layout row is used; CSVFileName holds the sheet name, then the
                // template file name, separated by '~', so it needs at least two parts.
                string[] Columns = ds.Tables[0].Rows[0]["CSVColOrder"].ToString().Split('~');
                string[] Excels = ds.Tables[0].Rows[0]["CSVFileName"].ToString().Split('~');
                string[] rowFromIndex = ds.Tables[0].Rows[0]["exlRowFromImdex"].ToString().Split('~');

                string destixlfile = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
                if (!Directory.Exists(destixlfile))
                    Directory.CreateDirectory(destixlfile);

                string server = ".xlsx";
                string sSourcePath = Path.Combine(destixlfile, "OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server);
                string gridtemplate = HttpContext.Current.Server.MapPath("~/BrineVik/Format/" + Excels[1]);

                File.Copy(gridtemplate, sSourcePath, true);

                DataTable dt = new DataTable();
                dt.Columns.Add("GSTIN");
                DataRow dr = dt.NewRow();
                dr["GSTIN"] = Session["GSTIN"].ToString();
                dt.Rows.Add(dr);

                NativeExcel.IWorkbook workbook = null;
                workbook = NativeExcel.Factory.OpenWorkbook(sSourcePath);

                if (workbook != null)
                {
                    // Puts the session GSTIN in row 8, column 3 of the named sheet and saves over
                    // the copy.
                    workbook.Worksheets[Excels[0]].Cells[8, 3].Value = Session["GSTIN"].ToString();

                    workbook.SaveAs(sSourcePath);
                }

                string paths = "../excelFiles/OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server;

                json = "{ \"status\":\"success\", \"File\":\"" + paths + "\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        // The reply is written once at the end for every request type, including failures caught
        // above.
        WriteToEnd(json);
    }

    /// <summary>
    /// Accepts one uploaded workbook, saves it under the excelFiles folder, reads the rows between
    /// RowStart and RowEnd of SheetNo into a table, and passes that table with the column maps to
    /// clsXL_import for validation. The reply holds the validation result, with its first table
    /// renamed XlError, or a failure message. Every early check throws, so one catch turns all
    /// errors into the failure reply.
    /// </summary>
    private void processGSTCommonGridExlImport()
    {
        try
        {
            nvc = new NameValueCollection(Request.Params);

            if (Request.Files.Count == 0)
                throw new Exception("No file(s) received to import !");

            // Forms 17 and 13 refuse names containing .xlsb before anything is saved.
            if (Convert.ToInt32(nvc["FormId"].ToString()) == 17 && Request.Files[0].FileName.ToLower().Contains(".xlsb"))
                throw new Exception("Please save file in .xlsm format then upload. !");

            if (Convert.ToInt32(nvc["FormId"].ToString()) == 13 && Request.Files[0].FileName.ToLower().Contains(".xlsb"))
                throw new Exception("Please save file in .xls or .xlsm format then import. !");

            try
            {
                codeNo = Session["GstCodeNo"].ToString();
            }
            catch
            {
                throw new Exception("Invalid use of Url !");
            }

            // year must be present, since it is part of the saved file name and is passed to the
            // validator.
            this.checkMendatoryValues("year");

            int formId = Convert.ToInt32(nvc["FormId"].ToString());

            SrNo = Convert.ToInt32(nvc["SrNo"].ToString());
            Id = Convert.ToInt32(nvc["Id"].ToString());
            Period = Convert.ToInt32(nvc["PId"].ToString());
            periodType = Convert.ToInt32(nvc["PTyp"].ToString());
            int rowFrom = Convert.ToInt32(nvc["RowStart"].ToString());
            int rowTo = Convert.ToInt32(nvc["RowEnd"].ToString());
            int dataStart = Convert.ToInt32(nvc["Id"].ToString());
            string softIdMap = nvc["SoftIdMap"].ToString();
            string excelColMap = nvc["ExcelColMap"].ToString();
            string sheetNo = nvc["SheetNo"].ToString();

            string destixlfile = HttpContext.Current.Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(destixlfile))
                Directory.CreateDirectory(destixlfile);

            System.Data.DataTable tbl;

            // Default target name: code, year, FormId, SrNo, Id, PId and PTyp joined by
            // underscores with .xls; GetUploadPathInFolder keeps the result inside the folder.
            string sSourcePath = GetUploadPathInFolder(destixlfile, "GSTGrdCommon_" + codeNo.ToString() + "_" + nvc["year"].ToString() + "_"
                                                + nvc["FormId"] + "_" + nvc["SrNo"] + "_" + nvc["Id"] + "_" + nvc["PId"] + "_" + nvc["PTyp"] + ".xls");

            // For forms 11 and 13 with the Govt template, the upload keeps its own file name and
            // is read back from disk with NativeExcelV2.
            if (formId == 11 && nvc["TemplateType"].ToString() == "Govt")
            {
                sSourcePath = GetUploadPathInFolder(destixlfile, Request.Files[0].FileName);

                Request.Files[0].SaveAs(sSourcePath);

                tbl = new NativeExcelV2().FillExcelInTable(sSourcePath, nvc["SheetNo"].ToString(), rowFrom, rowTo);
            }
            else if (formId == 13 && nvc["TemplateType"].ToString() == "Govt")
            {
                sSourcePath = GetUploadPathInFolder(destixlfile, Request.Files[0].FileName);

                Request.Files[0].SaveAs(sSourcePath);

                tbl = new NativeExcelV2().FillExcelInTable(sSourcePath, nvc["SheetNo"].ToString(), rowFrom, rowTo);
            }
            else
            {
                // Form 17 with the Govt template is saved under the .xlsm form of the default
                // name; form 17 with any other template is not saved, only read from the stream
                // below.
                if (formId == 17)
                {
                    if (nvc["TemplateType"].ToString() == "Govt")
                    {
                        sSourcePath = GetUploadPathInFolder(destixlfile, "GSTGrdCommon_" + codeNo.ToString() + "_" + nvc["year"].ToString() + "_"
                                                            + nvc["FormId"] + "_" + nvc["SrNo"] + "_" + nvc["Id"] + "_" + nvc["PId"] + "_" + nvc["PTyp"] + ".xlsm");


                        Request.Files[0].SaveAs(sSourcePath);
                    }
                }
                else
                    Request.Files[0].SaveAs(sSourcePath);

                // All other cases copy the uploaded bytes into a MemoryStream and parse them with
                // ExcelLib between rowFrom and rowTo.
                Stream fs = Request.Files[0].InputStream;
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, bytes.Length);
                System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes);

                ImportExportLibrary.ExcelLib excelLib = new ImportExportLibrary.ExcelLib();
                tbl = excelLib.FillExcelInTable(ms, nvc["SheetNo"].ToString(), rowFrom, 1, rowTo, 26, false);
            }

            if (tbl != null)
            {
                DataSet ds = new DataSet();
                ds.Tables.Add(tbl.Copy()); ;

                // The validator gets a copy of the table inside a new DataSet, along with the
                // request keys, the sheet, the row range and both column maps.
                Gst_XLimport.clsXL_import clsXLImport = new Gst_XLimport.clsXL_import(ds);

                DataSet importErrors = clsXLImport.ValidateXL_GSTGrdCommon(codeNo.ToString(), nvc["year"].ToString(), formId, SrNo, Id, Period, periodType, sheetNo, rowFrom, rowTo, excelColMap, softIdMap, nvc["TemplateType"]);

                if (importErrors.Tables.Count > 0)
                    importErrors.Tables[0].TableName = "XlError";

                JsonSerializerSettings sJSONSrlSettings = new JsonSerializerSettings();
                sJSONSrlSettings.Formatting = Formatting.None;
                sJSONSrlSettings.NullValueHandling = NullValueHandling.Include;

                json = JsonConvert.SerializeObject(importErrors, sJSONSrlSettings);
                // Nulls followed by a comma become empty strings; a null in the last field of a
                // row object stays null.
                json = json.Replace(":null,", ":\"\",");

                json = "{\"status\":\"success\", \"data\": " + json + "}";
            }
            else
                json = "{ \"status\":\"failed\", \"data\":\"Data not found for following discription.\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Returns the full path of uploadedName inside folder, or throws if it would land anywhere
    /// else. Path.GetFileName drops any directory part, so ..\..\web.config becomes
    /// folder\web.config. A name of .. resolves to the parent and is refused, and a null or empty
    /// name resolves to folder itself and is refused too. The comparison ignores case.
    /// </summary>
    private string GetUploadPathInFolder(string folder, string uploadedName)
    {
        string fullPath = Path.GetFullPath(Path.Combine(folder, Path.GetFileName(uploadedName ?? "")));
        string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        if (!string.Equals(Path.GetDirectoryName(fullPath), baseDir, StringComparison.OrdinalIgnoreCase))
            throw new Exception("Invalid file name !");
        return fullPath;
    }

    /// <summary>
    /// Quotes a CSV field when it contains a comma, a quote or a line break, doubling inner quotes:
    /// a,b becomes "a,b" and 5" becomes "5""". Other values are returned unchanged.
    /// </summary>
    private string CsvField(string value)
    {
        if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        return value;
    }

    private string ProcessGridData()
    {
        string strJSON = string.Empty;

        // Success is the default, returned unchanged when a cell edit has no usable column index.
        strJSON = "{ \"status\":\"success\"}";

        try
        {
            int ParentId = 0;
            int Id = 0;

            if (_nC["ActionType"].ToString() == "INSERT" || _nC["ActionType"].ToString() == "DELETE" || _nC["ActionType"].ToString() == "DELETE_ALL" || _nC["ActionType"].ToString() == "DELETE_ROWS" || _nC["ActionType"].ToString() == "CheckUnCheckAll")
                ParentId = Convert.ToInt16(_nC["ParentId"]);
            else
            {
                // ColIndex selects the element Id from the '~'-separated ColumnIds, e.g. ColIndex
                // 2 with 11~12~15 gives 15; both are parsed as short.
                string sIndex = "";
                sIndex = _nC["ColIndex"].ToString();

                // A ColIndex of undefined or empty means no column is known, so nothing is saved.
                if (_nC["ColIndex"].ToString() == "undefined") sIndex = "";

                if (!string.IsNullOrEmpty(sIndex))
                    Id = Convert.ToInt16(_nC["ColumnIds"].ToString().Split('~')[Convert.ToInt16(sIndex)]);
                else
                    return strJSON;
            }

            Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

            database.AddInParameter(dbCommand, "@FormId", DbType.String, _nC["FormId"].ToString());
            database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
            database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
            database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
            database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
            database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
            database.AddInParameter(dbCommand, "@DataIndex", DbType.Int32, Convert.ToInt16(_nC["DataIndex"]));

            if (_nC["ActionType"].ToString() == "DELETE_ROWS")
            {
                DataSet templateData = new DataSet();
                // Row indexes arrive '~'-separated; each becomes one row of TblBulkDel, and GetXml
                // sends them as XML in @MaxStr, so 3~7 becomes two RowIndex elements under the
                // default NewDataSet root.
                string[] Idx = _nC["RowIndex"].ToString().Split('~');
                DataTable dt = new DataTable("TblBulkDel");
                dt.Columns.Add("RowIndex", typeof(int));
                int RowIdx = 0;
                for (int idx = 0; idx < Idx.Length; idx++)
                {
                    RowIdx = Convert.ToInt32(Idx[idx]);
                    dt.Rows.Add(RowIdx);
                }

                templateData.Tables.Add(dt);

                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 47);
                database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, ParentId);
                database.AddInParameter(dbCommand, "@MaxStr", DbType.String, templateData.GetXml());
            }
            else if (_nC["ActionType"].ToString() == "DELETE_ALL")
            {
                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 11);
                database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, ParentId);
                // DelExcludeId from the query is passed as @IdFrom.
                database.AddInParameter(dbCommand, "@IdFrom", DbType.Int32, DelExcludeId);
            }
            else if (_nC["ActionType"].ToString() == "DELETE")
            {
                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 10);
                database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, ParentId);
                database.AddInParameter(dbCommand, "@RowIndex", DbType.Int32, Convert.ToInt16(_nC["RowIndex"]));
            }
            else if (_nC["ActionType"].ToString() == "CheckUnCheckAll")
            {
                string cValue = _nC["CellText"].ToString();
                // An absent CellValue, or one of -1, means the cell has no separate value, so
                // CellText is saved instead; the cell-edit branch below uses the same rule.
                if (_nC["CellValue"] != null)
                {
                    if (_nC["CellValue"].ToString() != "-1")
                        cValue = _nC["CellValue"].ToString();
                }

                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 52);
                // The Id here comes straight from the request, not from ColumnIds.
                database.AddInParameter(dbCommand, "@Id", DbType.Int32, _nC["Id"].ToString());
                database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, ParentId);
                database.AddInParameter(dbCommand, "@IsComplex", DbType.Boolean, true);
                database.AddInParameter(dbCommand, "@ElementName", DbType.String, _nC["ColId"].ToString());
                database.AddInParameter(dbCommand, "@ElementData", DbType.String, cValue);

            }
            else
            {
                string cValue = _nC["CellText"].ToString();
                if (_nC["CellValue"] != null)
                {
                    if (_nC["CellValue"].ToString() != "-1")
                        cValue = _nC["CellValue"].ToString();
                }


                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 7);
                database.AddInParameter(dbCommand, "@Id", DbType.Int32, Id);
                database.AddInParameter(dbCommand, "@RowIndex", DbType.Int32, Convert.ToInt16(_nC["RowIndex"]));
                database.AddInParameter(dbCommand, "@IsComplex", DbType.Boolean, true);
                database.AddInParameter(dbCommand, "@ElementName", DbType.String, _nC["ColId"].ToString());
                database.AddInParameter(dbCommand, "@ElementData", DbType.String, cValue);
            }

            Int32 CommandTimeout = dbCommand.CommandTimeout;
            // Allows up to 300 seconds for this call, then restores the command's earlier timeout.
            dbCommand.CommandTimeout = 300;
            SqlManager.ExecuteNonQuery(database, dbCommand);
            dbCommand.CommandTimeout = CommandTimeout;

            strJSON = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }

        return strJSON;
    }

    /// <summary>
    /// Wraps the session GstCodeNo in a one-row table named GstCodeNo so it can travel in the JSON
    /// reply.
    /// </summary>
    private DataSet ReturnCodeNo()
    {
        DataTable dtCodeNo = new DataTable();
        dtCodeNo.Columns.Add(new DataColumn("GstCodeNo"));

        DataRow dr = dtCodeNo.NewRow();

        dr["GstCodeNo"] = Session["GstCodeNo"].ToString();

        dtCodeNo.Rows.Add(dr);


        DataSet ds = new DataSet();
        ds.Tables.Add(dtCodeNo);
        ds.Tables[0].TableName = "GstCodeNo";

        return ds;

    }

    private DataSet XlImportPageData()
    {
        Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = database.GetStoredProcCommand("usp_gst_grd_otherforms_excelimport");

        database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 0);
        database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
        database.AddInParameter(dbCommand, "@FormID", DbType.Int32, Convert.ToInt32(_nC["FormId"]));
        database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, Convert.ToInt32(_nC["Id"]));
        database.AddInParameter(dbCommand, "@TemplateType", DbType.String, _nC["TempType"]);

        DataSet dsColumns = new DataSet();

        dsColumns = SqlManager.GetDataSet(database, dbCommand);
        dsColumns.Tables[0].TableName = "tbl_gst_grd_otherforms_excelimport";
        return dsColumns;
    }

    /// <summary>
    /// Export data with an empty QryFor, used by the .xls export.
    /// </summary>
    private DataSet XlExportPageData()
    {
        return XlExportPageData("");
    }

    private DataSet XlExportPageData(string QryFor)
    {
        Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = database.GetStoredProcCommand("usp_gst_grd_otherforms_excelimport");

        database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 4);
        database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(dbCommand, "@FormID", DbType.Int32, Convert.ToInt32(_nC["FormId"]));
        database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
        database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, ParentId);
        database.AddInParameter(dbCommand, "@Year", DbType.Int32, Convert.ToInt32(_nC["FY"]));
        database.AddInParameter(dbCommand, "@PeriodType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
        database.AddInParameter(dbCommand, "@PeriodId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
        database.AddInParameter(dbCommand, "QryFor", DbType.String, QryFor);


        DataSet dsColumns = new DataSet();

        dsColumns = SqlManager.GetDataSet(database, dbCommand);
        dsColumns.Tables[0].TableName = "tbl_gst_grd_otherforms_excelimport";
        return dsColumns;
    }

    private DataSet FormGridStructureData(string QryFor)
    {
        Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

        database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 5);
        database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
        database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
        database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
        database.AddInParameter(dbCommand, "@FormId", DbType.Int32, Convert.ToInt32(_nC["FormId"]));
        database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
        database.AddInParameter(dbCommand, "@Id", DbType.Int32, Convert.ToInt32(_nC["Id"]));
        database.AddInParameter(dbCommand, "@QryFor", DbType.String, QryFor);


        DataSet dsColumns = SqlManager.GetDataSet(database, dbCommand);
        dsColumns.Tables[0].TableName = "tbl_frm_AllFormat";
        return dsColumns;
    }

    private DataSet FormDataForGrid()
    {
        Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

        database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 6);
        database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
        database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
        database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
        database.AddInParameter(dbCommand, "@FormID", DbType.Int32, Convert.ToInt32(_nC["FormId"]));
        database.AddInParameter(dbCommand, "@DataIndex", DbType.Int32, DataIndex);
        database.AddInParameter(dbCommand, "@Id", DbType.Int32, Convert.ToInt32(_nC["Id"]));
        database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
        database.AddInParameter(dbCommand, "@RowIndex", DbType.Int32, Convert.ToInt32(_nC["rIndex"]));

        DataSet dsColumns = SqlManager.GetDataSet(database, dbCommand);
        dsColumns.Tables[0].TableName = "tbl_frm_AllFormat_Data";
        dsColumns.Tables[1].TableName = "tbl_MoreRowExists";

        return dsColumns;
    }

    /// <summary>
    /// Serializes the DataSet with Json.NET, which writes each table as a property named by its
    /// TableName holding an array of row objects, then wraps it as status success with the result
    /// under data. Nulls are kept as null here.
    /// </summary>
    private string ConvertDsToJson(DataSet dsFoJson)
    {
        string jsonOutPut = string.Empty;

        JsonSerializerSettings sJSONSrlSettings = new JsonSerializerSettings();
        sJSONSrlSettings.Formatting = Formatting.None;
        sJSONSrlSettings.NullValueHandling = NullValueHandling.Include;

        jsonOutPut = JsonConvert.SerializeObject(dsFoJson, sJSONSrlSettings);
        jsonOutPut = "{ \"status\":\"success\", \"data\": " + jsonOutPut + " }";

        return jsonOutPut;
    }

    /// <summary>
    /// Throws on the first listed name that is missing or empty in nvc; nvc must be filled before
    /// the call.
    /// </summary>
    private void checkMendatoryValues(params string[] List)
    {
        foreach (string Param in List)
        {
            if (string.IsNullOrEmpty(nvc[Param]))
                throw new Exception("Invalid use of Url. Required parameter [" + Param + "] is missing !");
        }
    }

    /// <summary>
    /// Clears any buffered output so Content is the whole reply, writes it and ends the response;
    /// code after this call in the same request does not run.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }

    /// <summary>
    /// Stores an uploaded JSON attachment as
    /// pdata/BrineVik/FY/code/OF_code_FY_FormId_PTyp_PId_SrNo_ParentId.json, creating the folder
    /// when needed. The upload is accepted when its name contains .json; otherwise the reply
    /// reports an invalid format. processDeleteFile and FileExists build the same name, so all
    /// three must agree on its parts.
    /// </summary>
    private void processSaveFile()
    {
        if (Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
            return;
        }

        nvc = new NameValueCollection(Request.Params);

        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        try
        {
            int formId = Convert.ToInt32(nvc["FormId"].ToString());
            SrNo = Convert.ToInt32(nvc["SrNo"].ToString());
            Period = Convert.ToInt32(nvc["PId"].ToString());
            periodType = Convert.ToInt32(nvc["PTyp"].ToString());

            ParentId = Convert.ToInt32(nvc["ParentId"].ToString());

            string server = ".json";

            // FY is parsed and printed back, so a value such as 02024 appears as 2024 in the path.
            string dirPath = "pdata/BrineVik/" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "/" + codeNo + "/";
            string fileName = "OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server;

            string sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath);
            if (!Directory.Exists(sSourcePath))
                Directory.CreateDirectory(sSourcePath);
            sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath + fileName);

            if (!Request.Files[0].FileName.Contains(server))
                json = "{ \"status\":\"failed\", \"data\":\"Invalid file format. Please attach only json file.\"}";
            else
            {
                Request.Files[0].SaveAs(sSourcePath);
                json = "{ \"status\":\"success\", \"data\":\"File Attached.\"}";
            }
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.ToString() + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Removes the attachment named as in processSaveFile; the reply is success whether or not the
    /// file existed, and the folder is created if absent.
    /// </summary>
    private void processDeleteFile()
    {
        nvc = new NameValueCollection(Request.Params);

        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        try
        {
            int formId = Convert.ToInt32(nvc["FormId"].ToString());
            SrNo = Convert.ToInt32(nvc["SrNo"].ToString());
            Period = Convert.ToInt32(nvc["PId"].ToString());
            periodType = Convert.ToInt32(nvc["PTyp"].ToString());

            ParentId = Convert.ToInt32(nvc["ParentId"].ToString());

            string server = ".json";

            string dirPath = "pdata/BrineVik/" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "/" + codeNo + "/";
            string fileName = "OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server;

            string sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath);
            if (!Directory.Exists(sSourcePath))
                Directory.CreateDirectory(sSourcePath);
            sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath + fileName);

            if (File.Exists(sSourcePath))
                File.Delete(sSourcePath);
            json = "{ \"status\":\"success\", \"data\":\"File Removed.\"}";
        }
        catch (Exception ex)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + ex.ToString() + "\"}";
        }

        WriteToEnd(json);
    }

    /// <summary>
    /// Reports Yes or No in table tblFileExists for the attachment of the current form. The file
    /// name puts the request's Id where processSaveFile puts ParentId, so it matches only when that
    /// save sent the same number. It also sets the shared SrNo, Period, periodType and ParentId
    /// fields.
    /// </summary>
    private DataSet FileExists()
    {
        DataSet ds = new DataSet();

        DataTable dt = new DataTable();
        dt.Columns.Add("FileExists");
        DataRow dr = dt.NewRow();
        dr["FileExists"] = "No";

        nvc = new NameValueCollection(Request.Params);

        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }

        int formId = Convert.ToInt32(nvc["FormId"].ToString());
        SrNo = Convert.ToInt32(nvc["SrNo"].ToString());
        Period = Convert.ToInt32(nvc["PId"].ToString());
        periodType = Convert.ToInt32(nvc["PTyp"].ToString());

        ParentId = Convert.ToInt32(nvc["Id"].ToString());

        string server = ".json";

        string dirPath = "pdata/BrineVik/" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "/" + codeNo + "/";
        string fileName = "OF_" + codeNo + "_" + Convert.ToInt32(nvc["FY"].ToString()).ToString() + "_" + nvc["FormId"].ToString() + "_" + periodType.ToString() + "_" + Period.ToString() + "_" + SrNo.ToString() + "_" + ParentId.ToString() + server;

        string sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath);
        if (!Directory.Exists(sSourcePath))
            Directory.CreateDirectory(sSourcePath);
        sSourcePath = HttpContext.Current.Server.MapPath("~/" + dirPath + fileName);

        if (File.Exists(sSourcePath))
            dr["FileExists"] = "Yes";
        dt.Rows.Add(dr);
        dt.TableName = "tblFileExists";

        ds.Tables.Add(dt);

        return ds;
    }

    /// <summary>
    /// Opens the workbook at destixlfile, writes an optional heading row and saves it back.
    /// Heading1 of layout row 0 holds '~'-separated labels, one per column; each run of equal
    /// labels becomes one merged, centred, bold cell in row 1. With a heading, iRowFrom goes up by
    /// one, Data!B1 is set to 2, and row 2 across the grid columns is made bold and centred;
    /// without one, Data!B1 is set to 1.
    /// </summary>
    private void FillHeading1RowInExcel(DataSet ds, string destixlfile, ref int iRowFrom, string SheetNo)
    {
        int rowIndex = 1;
        int XlColumnFrom = rowIndex, XlColumnTo = rowIndex, XlRowFrom = rowIndex, XlRowTo = rowIndex;
        IWorkbook workbook = null;
        workbook = Factory.OpenWorkbook(destixlfile);
        if (workbook != null)
        {
            if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Heading1"].ToString().Trim() != "")
            {
                #region HeadingRow
                iRowFrom = iRowFrom + 1;
                var hd = ds.Tables[0].Rows[0]["Heading1"].ToString().Split('~');
                var heading = hd[0].ToString(); //"1~2~2~3"
                // Trace for A~B~B~C: at B the run of A closes as columns 1 to 1; at C the run of B
                // closes as columns 2 to 3; the last run, C in column 4, is written after the
                // loop. Columns are 1-based, one per Heading1 entry.
                for (var cnt = 0; cnt < hd.Length; cnt++)
                {
                    if (heading != hd[cnt].ToString())
                    {
                        XlColumnTo = cnt;
                        workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Merge();
                        workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].HorizontalAlignment = XlHAlign.xlHAlignCenter; //Horizontal - center
                        // The closing run takes the label of the entry before the change.
                        workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Value = hd[cnt - 1].ToString();
                        workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Font.Bold = true;
                        XlColumnFrom = cnt + 1;
                        heading = hd[cnt].ToString();
                    }
                }
                XlColumnTo = hd.Length;
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Merge();
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].HorizontalAlignment = XlHAlign.xlHAlignCenter; //Horizontal - center
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Value = hd[hd.Length - 1].ToString();
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Font.Bold = true;
                #endregion

                workbook.Worksheets["Data"].Cells["B1"].Value = "2";
            }
            else
                workbook.Worksheets["Data"].Cells["B1"].Value = "1";

            if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["Heading1"].ToString().Trim() != "")
            {
                // Row 2 formatting spans columns 1 to the layout row count minus one, one column
                // per grid column after row 0.
                XlColumnFrom = rowIndex; XlColumnTo = ds.Tables[0].Rows.Count - 1;
                XlRowFrom = rowIndex + 1; XlRowTo = rowIndex + 1;
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].Font.Bold = true; //Bold
                workbook.Worksheets[SheetNo].Cells[XlRowTo, XlColumnFrom, XlRowFrom, XlColumnTo].HorizontalAlignment = XlHAlign.xlHAlignCenter; //Horizontal - center
            }

            // Saved in place so the ExcelLib writes that follow start from this content.
            workbook.SaveAs(destixlfile);
        }
    }

    private string ProcessGridDataSaveExit()
    {
        string strJSON = string.Empty;

        try
        {
            int ParentId = 0;
            int Id = 0;
            if (_nC["ActionType"].ToString() == "INSERT" || _nC["ActionType"].ToString() == "DELETE" || _nC["ActionType"].ToString() == "DELETE_ALL" || _nC["ActionType"].ToString() == "DELETE_ROWS" || _nC["ActionType"].ToString() == "CheckUnCheckAll")
                ParentId = Convert.ToInt16(_nC["ParentId"]);
            else
                Id = Convert.ToInt16(_nC["ColumnIds"].ToString().Split('~')[Convert.ToInt16(_nC["ColIndex"])]);


            Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);


            // RowIndex must be present; a missing value throws on Split and gives the error reply.
            string s = _nC["RowIndex"];


            string[] words = s.Split(',');
            for (int i = 1; i < words.Length; i++)
            {
                // A new command per row, since each call adds its own set of parameters.
                DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

                database.AddInParameter(dbCommand, "@FormId", DbType.String, _nC["FormId"].ToString());
                database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
                database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
                database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
                database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
                database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
                database.AddInParameter(dbCommand, "@DataIndex", DbType.Int32, Convert.ToInt16(_nC["DataIndex"]));

                string cValue = _nC["CellText"].ToString();
                if (_nC["CellValue"] != null)
                {
                    if (_nC["CellValue"].ToString() != "-1")
                        cValue = _nC["CellValue"].ToString();
                }

                database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 7);
                database.AddInParameter(dbCommand, "@Id", DbType.Int32, Id);
                database.AddInParameter(dbCommand, "@RowIndex", DbType.Int32, Convert.ToInt16(words[i]));
                database.AddInParameter(dbCommand, "@IsComplex", DbType.Boolean, true);
                database.AddInParameter(dbCommand, "@ElementName", DbType.String, _nC["ColId"].ToString());
                database.AddInParameter(dbCommand, "@ElementData", DbType.String, cValue);

                SqlManager.ExecuteNonQuery(database, dbCommand);

            }





            strJSON = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }

        return strJSON;
    }

    private string AddinSuppliers()
    {
        string strJSON = string.Empty;

        try
        {
            Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

            database.AddInParameter(dbCommand, "@FormId", DbType.String, _nC["FormId"].ToString());
            database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
            database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
            database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
            database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
            database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
            database.AddInParameter(dbCommand, "@ParentId", DbType.Int32, Convert.ToInt32(_nC["ParentId"]));
            database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 53);

            SqlManager.ExecuteNonQuery(database, dbCommand);

            strJSON = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }

        return strJSON;
    }

    private string previousmonthdata()
    {
        string strJSON = string.Empty;

        try
        {
            Database database = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand dbCommand = database.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");

            database.AddInParameter(dbCommand, "@FormId", DbType.String, _nC["FormId"].ToString());
            database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
            database.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(_nC["FY"]));
            database.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(_nC["PTyp"]));
            database.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(_nC["PId"]));
            database.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(_nC["SrNo"]));
            database.AddInParameter(dbCommand, "@ParentID", DbType.Int32, Convert.ToInt32(_nC["ParentId"]));
            database.AddInParameter(dbCommand, "@ID", DbType.Int32, Convert.ToInt32(4));
            database.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 54);

            SqlManager.ExecuteNonQuery(database, dbCommand);

            strJSON = "{ \"status\":\"success\"}";
        }
        catch (Exception ex)
        {
            strJSON = "{ \"status\":\"error\", \"data\": " + ex.ToString().Replace("\r", "").Replace("\n", "") + " }";
        }

        return strJSON;
    }

}
