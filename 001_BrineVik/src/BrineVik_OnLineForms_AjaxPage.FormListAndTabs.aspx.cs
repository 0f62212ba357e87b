/*
 * Builds the data and HTML for an online forms page from stored-procedure results, keyed by the
 * session's GstCodeNo and the FY, PTyp, PId, FId and SNo request values. FillList, FillGrid and
 * FillGrid_icegate each return a result table renamed so callers can find it by name. sComposition
 * adds a constant RegOpt column to the grid and filters the form list by registration option.
 * LoadSubLinks calls SetDefaultValues before FormData, then builds one HTML table per tab through
 * shared page fields that GenRow reads and writes, and appends the rendered markup to HtmlBuilder.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using EvraNia.Function;
using System.IO;
using System.Web.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Net.Security;
using GSTRJson;
using GSTExtLib.Sql;
using EvraNia.CommFunctions;


public partial class BrineVik_OnLineForms_AjaxPage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{


    /// <summary>
    /// Runs the procedure in "select" mode for the session code number and the FY year, then names
    /// the first result table "Tblice".
    /// </summary>
    protected DataSet FillGrid_icegate()
    {
        Function objFun = new Function();
        Database db = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = db.GetStoredProcCommand("Usp_GST_ICEGATE");
        db.AddInParameter(dbCommand, "@QryType", DbType.String, "select");
        // The session must already hold GstCodeNo, since ToString on a missing entry throws
        // NullReferenceException.
        db.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCommand, "@AssYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));

      DataSet FilingStatus =   GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCommand);
      FilingStatus.Tables[0].TableName = "Tblice";
      
        return FilingStatus;
    }
    /// <summary>
    /// QryTyp 2 asks for the forms of this code number in one year and period; the date columns are
    /// rewritten as display text before the table is returned as "TblFrm".
    /// </summary>
    protected DataTable FillGrid()
    {
        Function objFun = new Function();
        Database db = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = db.GetStoredProcCommand("usp_gst_forms_General");
        db.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 2);
        db.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));



        DataSet DtForms = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCommand);
        for (int i = 0; i < DtForms.Tables[0].Rows.Count; i++)
        {
            DataRow Row = DtForms.Tables[0].Rows[i];

            // Each creation date becomes text in day-month-year form, so 2021-04-05 becomes
            // "05-Apr-2021", with the month name taken from the current culture.
            Row["CreationDate"] = Convert.ToDateTime(Row["CreationDate"]).ToString("dd-MMM-yyyy"); 

            // A null FilingDate gives "" through ToString, so it stays empty; any other value is
            // reformatted like CreationDate.
            if (Row["FilingDate"].ToString() != "")
                Row["FilingDate"] = Convert.ToDateTime(Row["FilingDate"]).ToString("dd-MMM-yyyy");
            else
                Row["FilingDate"] = "";

        }



        DtForms.Tables[0].TableName = "TblFrm";
        return DtForms.Tables[0];
    }
    /// <summary>
    /// QryTyp 1 passes only the year and no code number, and the result is returned as "TblLst".
    /// </summary>
    protected DataTable FillList()
    {
        Function objFun = new Function();
        Database db = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand =db.GetStoredProcCommand("usp_gst_forms_General");
        db.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 1);
        db.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));

        DataSet DtLst = GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCommand);
        DtLst.Tables[0].TableName = "TblLst";
        return DtLst.Tables[0];

    }
    /// <summary>
    /// Both tables are passed by ref because the list table is replaced by a new table at the end.
    /// </summary>
    private void sComposition(ref DataTable _DtGrd, ref DataTable _DtLst)
    {
        Function db = new Function();
        Database database = db.GetDatabaseConnection(GSTExtLib.DB.ID, Convert.ToInt32(requestParams["FY"]));

        string str = "select regopt from tbl_gst_ginfo where codeno = @codeno";
        DbCommand dbCommand = database.GetSqlStringCommand(str);
        database.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());

        // A null scalar means no row exists for this code number, so the option falls back to an
        // empty string.
        if (database.ExecuteScalar(dbCommand) != null)
            sRegOpt = database.ExecuteScalar(dbCommand).ToString();
        else
            sRegOpt = "";

        _DtGrd.Columns.Add(new DataColumn("RegOpt"));
        // The expression is a quoted literal, so every row shows the same value. For example,
        // regopt "Regular" gives the expression 'Regular'.
        _DtGrd.Columns["RegOpt"].Expression = "'" + sRegOpt.ToString() + "'";
        _DtGrd.AcceptChanges();

        // The comparison ignores case. Under the composition scheme the GSTR-10 row is hidden from
        // the list.
        if (sRegOpt.ToString().ToUpper() == "Composition_Scheme".ToUpper())
            _DtLst.DefaultView.RowFilter = "FormName<>'GSTR-10'";

        // ToTable copies the view, filtered or not, into a new table, and that table replaces the
        // caller's list table.
        _DtLst = _DtLst.DefaultView.ToTable();
        
    }
    /// <summary>
    /// This must run before FormData, as LoadSubLinks does, so the format query sees the defaults
    /// stored for this form.
    /// </summary>
    private void SetDefaultValues()
    {
        ClsGSTAllForms clsGST = new ClsGSTAllForms();
        clsGST.SetDefaultValues(Session["GstCodeNo"].ToString(), Convert.ToInt32(requestParams["FY"]), Convert.ToInt32(requestParams["PTyp"]), Convert.ToInt32(requestParams["PId"]), Convert.ToInt32(requestParams["FId"]), Convert.ToInt32(requestParams["SNo"]));

    }
    /// <summary>
    /// LoadSubLinks needs at least three result tables from this query: formats, tabs and number
    /// buttons.
    /// </summary>
    private DataSet FormData()
    {
        Function objFun = new Function();
        Database db = objFun.GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        DbCommand dbCommand = db.GetStoredProcCommand("Usp_Gst_Forms_AllFormat");
        db.AddInParameter(dbCommand, "@QryTyp", DbType.Int32, 1);
        db.AddInParameter(dbCommand, "@codeno", DbType.String, Session["GstCodeNo"].ToString());
        db.AddInParameter(dbCommand, "@FinYear", DbType.Int32, Convert.ToInt32(requestParams["FY"]));
        db.AddInParameter(dbCommand, "@PeroidType", DbType.Int32, Convert.ToInt32(requestParams["PTyp"]));
        db.AddInParameter(dbCommand, "@PeroidId", DbType.Int32, Convert.ToInt32(requestParams["PId"]));
        db.AddInParameter(dbCommand, "@FormId", DbType.Int32, Convert.ToInt32(requestParams["FId"]));
        db.AddInParameter(dbCommand, "@SrNo", DbType.Int32, Convert.ToInt32(requestParams["SNo"]));
   
        return GSTExtLib.Sql.SqlManager.GetDataSet(db, dbCommand);
    }
    private void LoadSubLinks()
    {
        SetDefaultValues();
        DataSet DS = FormData();

        DS.Tables[0].TableName = "tbl_frm_AllFormat";
        DS.Tables[1].TableName = "tbl_frm_AllFormatTabs";
        DS.Tables[2].TableName = "tbl_frm_AllFormatNumBtn";

        tbl_frm_AllFormat = DS.Tables["tbl_frm_AllFormat"];
        tbl_frm_AllFormatTabs = DS.Tables["tbl_frm_AllFormatTabs"];
        DtNumBtn = DS.Tables["tbl_frm_AllFormatNumBtn"];
        
        TotalTab = tbl_frm_AllFormatTabs.Rows.Count;
        
        for (int tab = 0; tab < tbl_frm_AllFormatTabs.Rows.Count; tab++)
        {
            CurTabIndex = tab + 1;
            // Anchors are numbered from 1, and only the first is marked active. With three tabs,
            // the second anchor is div2 and calls ActiveDeactive(2,3) and ChkTab(2).
            Tabs += "<a href='#' id='div" + Convert.ToString(tab + 1) + "' " + (tab == 0 ? "class='active'" : "") + " onclick='ActiveDeactive(" + Convert.ToString(tab + 1) + "," + tbl_frm_AllFormatTabs.Rows.Count + "); ChkTab(" + Convert.ToString(tab + 1) + ")'>" + tbl_frm_AllFormatTabs.Rows[tab]["FormNoTab"].ToString() + "</a>";
            
            // The same DefaultView is reused for every tab, so its filter and sort are replaced on
            // each pass. Rows come in InputOrder within the tab.
            DataView view = tbl_frm_AllFormat.DefaultView;
            view.RowFilter = "FormNoTab='" + tbl_frm_AllFormatTabs.Rows[tab]["FormNoTab"].ToString() + "'";
            view.Sort = "InputOrder";

            DataTable dt = view.ToTable();

            // GenRow builds into these shared fields, so they are reset for each tab. This stops
            // one tab's blocks or cell tables from spilling into the next.
            htmlCellTable = new HtmlTable();
            htmlCellHTable = new HtmlTable();
            htmlCellDiv = new HtmlGenericControl();
            htmlCellTableRow = new HtmlTableRow();
            htmlTable = new HtmlTable();
            htmlTableRow = new HtmlTableRow();
            htmlTableCell_Caption = new HtmlTableCell();
            htmlTableCell_Control = new HtmlTableCell();

            CellTable = false;
            TableInputId = 0;
            TableInputCaption = "";
            CellTableItems = null;
            TotalColumnsWidth = 0;
            ColumnsWidth = null;
            CellTableItemsIndex = 0;

            Block = false;
            BlockItems = null;
            BlockItemIndex = 1;

            sHtmlBlock = string.Empty;
            sHtmlTable = string.Empty;


            ParentTableId = 0;
            ParentBlockId = 0;
            // The tables are named tbl1, tbl2 and so on, matching the anchor numbers. Every table
            // after the first starts hidden.
            htmlTable.ID = "tbl" + Convert.ToString(tab + 1);
            htmlTable.CellPadding = 2;
            htmlTable.CellSpacing = 2;
            htmlTable.Width = "100%";
            if (tab > 0) htmlTable.Style.Add("display", "none");

            
            ParentBlockId = 0;
            ParentTableId = 0;
            ParentRowDataID = 0;

            foreach (DataRow dr in dt.Rows)
            {
                GenRow(dr);
                // When GenRow marks a row as a parent, its child rows are fetched and generated
                // straight after it. The marker is then cleared so the next row is not treated as
                // a parent.
                if (ParentRowDataID > 0)
                {
                    DataTable RowDt = RowsData();
                    if (RowDt != null)
                    {
                        foreach (DataRow RowsDr in RowDt.Rows)
                        {
                            GenRow(RowsDr);
                        }
                    }
                    ParentRowDataID = 0;
                }
            }
            // A block still open when the tab's rows run out has not been added yet, so its cell
            // and row are flushed here.
            if (Block)
            {
                htmlTableRow.Cells.Add(htmlTableCell_Control);
                htmlTable.Rows.Add(htmlTableRow);
            }
            // A cell table still open at the end fills both columns. With more than ten column
            // widths it is wrapped in the div before being added.
            if (CellTable)
            {
                HtmlTableCell htmlTableCell = new HtmlTableCell();
                htmlTableCell.ColSpan = 2;

                if (ColumnsWidth.Length > 10)
                {
                    htmlCellDiv.Controls.Add(htmlCellTable);
                    htmlTableCell.Controls.Add(htmlCellDiv);
                }
                else
                    htmlTableCell.Controls.Add(htmlCellTable);

                htmlTableRow.Cells.Add(htmlTableCell);
                htmlTable.Rows.Add(htmlTableRow);
                ParentTableId = 0;
            }

            // Each tab's table is rendered to a string and appended to HtmlBuilder, so the tabs
            // end up in tab order.
            using (StringWriter sw1 = new StringWriter())
            {
                HtmlTextWriter htmlWrite = new HtmlTextWriter(sw1);
                htmlTable.RenderControl(htmlWrite);

                HtmlBuilder.Append(sw1.ToString());
            }
        }
    }
}
