/*
 * Takes data that a client page posts and turns it into database rows or an error report, choosing
 * the work by the typ query value. Page_Load reads the code number from session, and when typ is
 * present creates the data folder and two connections before testing typ against each handler in
 * turn. The save handlers call ReadingPostData, which stores the request body under
 * ~/tempdata/BrineVik/<AssYear>/<codeNo>/ and reloads it into strHTMLData. Most of them then parse
 * the first top-level table with getTableFromHTML into a table named "t" with columns C0, C1 and
 * so on, save its XML next to the post and pass that XML to a stored procedure, writing the
 * returned count or LastError to the response. The Print handlers instead decode a base64 payload
 * and answer with a base64 .xls workbook or with text from a reporting class. Each handler sets
 * _AssYear before calling ReadingPostData, because the folder paths are built from it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using HtmlAgilityPack;
using System.IO;
using EvraNia.CommFunctions;

using NativeExcel;
using System.Drawing;
using EvraNia;
using System.Web.Script.Serialization;
using System.Text;

/// <summary>
/// One page serves many request types. There is no markup handling: every branch writes plain text
/// (a count, an error message, base64 data or an "ajax~open~" URL) straight to the response.
/// </summary>
public class BrineVik_PostFile_FrmSavePostFile : System.Web.UI.Page
{
    /// <summary>
    /// Request body as text. ReadingPostData fills it, and the handler that is running then reads
    /// or rewrites it. It starts empty on every request because the page object is created per
    /// request.
    /// </summary>
    String strHTMLData = "";
    /// <summary>
    /// Result of the last ExecNonQry call. Handlers share it and write it to the response as the
    /// reply. Because it is a field, a handler that skips a call still sees the value from an
    /// earlier assignment.
    /// </summary>
    private int recup;
    /// <summary>
    /// Created in Page_Load only when typ is present. Every handler that uses it also requires typ,
    /// so it is set whenever it is used. It receives the XML imports through Usp_GST_CTDImport and
    /// Usp_GST_CTDImport_MP.
    /// </summary>
    private dataConnSQL dataConnSql;
    /// <summary>
    /// Second connection, also created only when typ is present. The handlers use it for
    /// usp_co_gst_onlineinfo with QType "3" to store a provisional ID and password.
    /// </summary>
    private dataConnSQL dcnM;
    private String _ClientId = "";
    private string _AssYear = "";
    /// <summary>
    /// Only saveGJ_vat uses it, to look up form controls by id in the two GJVat layouts that are
    /// not plain tables.
    /// </summary>
    private HtmlDocument doc;
    private string codeNo;
    /// <summary>
    /// Entry point. It checks that the session carries a code number and then runs every handler
    /// whose marker matches typ. Most markers are tested with Contains, so one request could run
    /// more than one handler, and each one writes to the same response.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Output is cached only on the server, not by the browser or proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        // If the session has no GstCodeNo entry, ToString on null throws. The catch then replaces
        // the output with an error text, and Response.End stops the request before any handler
        // runs.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch (Exception ex)
        {
            Response.Clear();
            Response.Write("Invalid use of url.");
            Response.End();
        }
        // The folder and both connections are created only when typ is present. Every dispatch
        // test below also requires typ, so no handler can run without them.
        if ((Request.QueryString["typ"] != null))
        {
            if (!Directory.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik")))
                Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik"));
            dataConnSql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dcnM = new dataConnSQL(sSoftwares.OfficeDB, 0);
        }

        // Contains is an ordinal, case-sensitive substring test. For example, "MHVat_Pdf" and
        // "MHVat_GST_Bank" both go to saveMH_vat, which then branches on the full value.
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("MHVat_"))
                saveMH_vat();

        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("GJVat_"))
                saveGJ_vat();
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("MPVat_"))
                saveMP_vat();
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("WBVat_"))
                saveWB_vat();
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("RVAT_"))
                saveRAJ_vat();
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("DVAT_"))
                saveD_vat();
        // This test is lower-case "odivat_" and the one below is upper-case "ODIvat_", so the two
        // marker sets do not overlap. This handler reads proid and pass from the query string and
        // never reads the body.
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("odivat_ProId"))
                odishaProId_vat();

        // Only the three named marker strings reach the generic import. saveOdi_vat builds its
        // procedure query type from the whole typ value.
        if (Request.QueryString["typ"] != null)
            if (Request.QueryString["typ"].Contains("ODIvat_DLRADDRDETAIL") || Request.QueryString["typ"].Contains("ODIvat_Commodity") || Request.QueryString["typ"].Contains("ODIvat_APOB"))
                saveOdi_vat();

            // These markers reuse the same generic path. For example, typ "tn_addr" reaches
            // Usp_GST_CTDImport with QryType "XML_TN_ADDR".
            if (Request.QueryString["typ"] != null)
                if (Request.QueryString["typ"].Contains("tn_addr") || Request.QueryString["typ"].Contains("tn_partners") || Request.QueryString["typ"].Contains("tn_bank") || Request.QueryString["typ"].Contains("tn_APOBwithin") || Request.QueryString["typ"].Contains("tn_APOBoutside") || Request.QueryString["typ"].Contains("tn_Commodity"))
                    saveOdi_vat();


            // Takes its values from the query string only and stores nothing on disk.
            if (Request.QueryString["typ"] != null)
              if (Request.QueryString["typ"].Contains("tn_BussinessAct"))
                { tn_BussinessAct(); }


        if ((Request.QueryString["typ"] != null))
            if (Request.QueryString["typ"].Contains("CHVAT_"))
                saveCH_vat();
        // The three Print checks compare the whole value, ignoring case, rather than testing a
        // substring. So "PrintErrorTally" does not also trigger PrintError.
        if ((Request.QueryString["typ"] != null))
            if (Request.QueryString["typ"].ToString().ToLower() == "PrintErrorTally".ToLower())
                PrintErrorTally();
        if ((Request.QueryString["typ"] != null))
            if (Request.QueryString["typ"].ToString().ToLower() == "PrintError".ToLower())
                PrintError();
        if ((Request.QueryString["typ"] != null))
            if (Request.QueryString["typ"].ToString().ToLower() == "PrintErrorRTF".ToLower())
                PrintErrorRTF();
    }

    /// <summary>
    /// Decodes a base64 HTML fragment, drops a fixed note and a wrapping div, and turns the first
    /// top-level table into a DataTable. GstReporting.GSTAPL_1.PrintXLError then receives that
    /// table with the year, form name, code number and period, and its returned string becomes the
    /// whole response.
    /// </summary>
    private void PrintErrorRTF()
    {
        String codeNo = this.codeNo;
        String formName = "";
        String Periodname = "";
        // AssYear, Period and frmname must all be present. A missing key gives null, and ToString
        // on it throws before anything is read.
        _AssYear = Request.QueryString["AssYear"].ToString();
        Periodname = Request.QueryString["Period"].ToString();
        formName = Request.QueryString["frmname"].ToString();
        
        // ReadingPostData has already URL-decoded the body, and that turns every '+' into a space.
        // The next line turns the spaces back so the base64 text is whole again.
        ReadingPostData();
        strHTMLData = strHTMLData.Replace(" ", "+");
        // Maps the URL-safe base64 alphabet back to the standard one before decoding: '_' becomes
        // '/' and '-' becomes '+'. For example, "ab-_" becomes "ab+/". The decoded bytes are read
        // as UTF-8.
        strHTMLData = Encoding.UTF8.GetString(Convert.FromBase64String(strHTMLData.Replace("_", "/").Replace("-", "+")));
        // Line breaks and tabs are removed so the parser creates no whitespace text nodes between
        // the top-level elements that the loop below scans.
        strHTMLData = strHTMLData.Replace("\r", "");
        strHTMLData = strHTMLData.Replace("\n", "");
        strHTMLData = strHTMLData.Replace("\t", "");
        string strToRemove = "In Case of B2CS, AT, TXPD, B2CSA and  ATA  column (Invoice No.) show (POS) of invoice ";
        strHTMLData = strHTMLData.Replace(strToRemove, "");
        // Removing this opening wrapper makes the table that follows a direct child of the
        // document node. That is the only level the search loop looks at.
        strToRemove = "<div align=\"center\" style=\"padding-top: 10px; padding-bottom: 10px;\"><div>";
        strHTMLData = strHTMLData.Replace(strToRemove, "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        // Only direct children of the document node are checked, and the first table wins. If
        // there is none, tableNode stays null and getTableFromHTML throws when it reads
        // ChildNodes.
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }
        DataTable dt = getTableFromHTML(tableNode);

        GstReporting.GSTAPL_1 gst = new GstReporting.GSTAPL_1();
        // The year must parse as a 16-bit integer, or Convert.ToInt16 throws before the report is
        // built.
        string strData = gst.PrintXLError(dt,Convert.ToInt16(_AssYear),formName,codeNo,Periodname);

        Response.Clear();
        Response.Write(strData);
        Response.End();
        
    }

    /// <summary>
    /// Decodes the posted table the same way as PrintErrorRTF (minus the fixed-text removal) and
    /// lays it out as a nine-column error sheet. The sheet has a client line on row 1, a title on
    /// row 2, headings on row 3 and one data row per table row from row 4. The workbook is saved as
    /// .xls and returned as base64 text.
    /// </summary>
    private void PrintErrorTally()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        ReadingPostData();
        strHTMLData = strHTMLData.Replace(" ", "+");
        strHTMLData = Encoding.UTF8.GetString(Convert.FromBase64String(strHTMLData.Replace("_", "/").Replace("-", "+")));
        strHTMLData = strHTMLData.Replace("\r", "");
        strHTMLData = strHTMLData.Replace("\n", "");
        strHTMLData = strHTMLData.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }
        DataTable dt = getTableFromHTML(tableNode);

        // The workbook comes from NativeExcel. The whole block runs only if creation returned an
        // object; otherwise the response is left empty.
        IWorkbook workBook = Factory.CreateWorkbook();
        if (workBook != null)
        {
            // A sheet is added and then addressed as index 1. Every cell in this method is written
            // to that sheet.
            workBook.Worksheets.Add();
            int iRow = 1;
            int iWorksheet = 1;
            // Only sets how far the two title rows are merged: columns 1 to 5, that is A to E.
            int TotalColumn = 5;
            string strRange = "";
            // The header is written inside the first pass, when i is 0. So an empty table yields a
            // workbook with no header or rows, which is still saved and returned.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    Coffice ofc = new Coffice();
                    // The returned row must have Name and GSTIN columns. They are joined as
                    // "Name(GSTIN)" for the first line.
                    DataRow dr = ofc.GetClientDetailDro("Name", codeNo, 0);
                    string bname = dr["Name"].ToString() + "(" + dr["GSTIN"].ToString() + ")";

                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Name = "Error Report";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Name = "Arial";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Size = 10;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = bname;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    // Range takes first row, first column, last row, last column, so this merges
                    // A1 to E1.
                    workBook.Worksheets[iWorksheet].Range[1, 1, 1, TotalColumn].Merge();
                    iRow++;

                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Name = "Arial";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Size = 10;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Errors in data transfer from Tally";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Range[2, 1, 2, TotalColumn].Merge();


                    workBook.Worksheets[iWorksheet].Cells["A1"].ColumnWidth = Convert.ToDouble(05);
                    workBook.Worksheets[iWorksheet].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
                    workBook.Worksheets[iWorksheet].Cells["C1"].ColumnWidth = Convert.ToDouble(25);
                    workBook.Worksheets[iWorksheet].Cells["D1"].ColumnWidth = Convert.ToDouble(35);
                    workBook.Worksheets[iWorksheet].Cells["E1"].ColumnWidth = Convert.ToDouble(25);
                    workBook.Worksheets[iWorksheet].Cells["F1"].ColumnWidth = Convert.ToDouble(15);
                    workBook.Worksheets[iWorksheet].Cells["G1"].ColumnWidth = Convert.ToDouble(10);
                    workBook.Worksheets[iWorksheet].Cells["H1"].ColumnWidth = Convert.ToDouble(10);
                    workBook.Worksheets[iWorksheet].Cells["I1"].ColumnWidth = Convert.ToDouble(60);

                    // iRow moves from 2 to 3, so the headings go on row 3, under the two title
                    // rows.
                    iRow++;
                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "SRNo.";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "B" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Shedule Name";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "C" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "GSTIN";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "D" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Party Name";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "E" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Invoice/Note No";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "F" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Invoice/Note Date";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "G" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Type";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "H" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Period";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "I" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Error Description";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                }

                // Data starts on row 4: table row 0 goes to sheet row 4 and table row 5 to row 9.
                // This overrides the iRow value used for the header.
                iRow = i + 4;

                strRange = "A" + iRow.ToString();
                // Serial numbers are 1-based and independent of any number in the posted table.
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = (i + 1);

                strRange = "B" + iRow.ToString();
                // Table columns 0 to 7 map to sheet columns B to I. A posted table with fewer than
                // eight columns makes the DataRow index throw.
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][0].ToString();

                strRange = "C" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][1].ToString();

                strRange = "D" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][2].ToString();

                strRange = "E" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][3].ToString();

                strRange = "F" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][4].ToString();

                strRange = "G" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][5].ToString();

                strRange = "H" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][6].ToString();

                strRange = "I" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][7].ToString();
            }

            // Saved as xlExcel8 (.xls) into memory. The stream is rewound and copied into a byte
            // array of exactly its length; the cast to int limits that to about 2 GB.
            Stream strm = new MemoryStream();
            workBook.SaveAs(strm, XlFileFormat.xlExcel8);
            byte[] b = new byte[strm.Length];
            strm.Position = 0;
            strm.Read(b, 0, (int)strm.Length);
            strm.Close();

            Response.Clear();
            // Sent as base64 text rather than binary, so the caller gets a string like every other
            // branch of this page.
            Response.Write(Convert.ToBase64String(b));
            Response.End();
        }
    }

    /// <summary>
    /// Same flow as PrintErrorTally with a five-column layout: serial number plus table columns 0
    /// to 3 in B to E, under a different title line and heading set.
    /// </summary>
    private void PrintError()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();
        ReadingPostData();
        strHTMLData = strHTMLData.Replace(" ", "+");
        strHTMLData = Encoding.UTF8.GetString(Convert.FromBase64String(strHTMLData.Replace("_", "/").Replace("-", "+")));
        strHTMLData = strHTMLData.Replace("\r", "");
        strHTMLData = strHTMLData.Replace("\n", "");
        strHTMLData = strHTMLData.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }
        DataTable dt = getTableFromHTML(tableNode);

        IWorkbook workBook = Factory.CreateWorkbook();
        if (workBook != null)
        {
            workBook.Worksheets.Add();
            int iRow = 1;
            int iWorksheet = 1;
            // Here the merge width of 5 matches the five columns A to E that the sheet uses.
            int TotalColumn = 5;
            string strRange = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (i == 0)
                {
                    Coffice ofc = new Coffice();
                    DataRow dr = ofc.GetClientDetailDro("Name", codeNo, 0);
                    string bname = dr["Name"].ToString() + "(" + dr["GSTIN"].ToString() + ")";

                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Name = "Error Report";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Name = "Arial";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Size = 10;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = bname;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Range[1, 1, 1, TotalColumn].Merge();
                    iRow++;

                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Name = "Arial";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Size = 10;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Error in Annual Import (GTR-2)";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Range[2, 1, 2, TotalColumn].Merge();

                    
                    // Column C, which holds the error description, is the widest at 60.
                    workBook.Worksheets[iWorksheet].Cells["A1"].ColumnWidth = Convert.ToDouble(05);
                    workBook.Worksheets[iWorksheet].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
                    workBook.Worksheets[iWorksheet].Cells["C1"].ColumnWidth = Convert.ToDouble(60);
                    workBook.Worksheets[iWorksheet].Cells["D1"].ColumnWidth = Convert.ToDouble(20);
                    workBook.Worksheets[iWorksheet].Cells["E1"].ColumnWidth = Convert.ToDouble(15);

                    iRow++;
                    strRange = "A" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "SRNo.";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "B" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Sheet Name";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "C" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Error Description";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "D" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Column Name";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;

                    strRange = "E" + iRow.ToString();
                    workBook.Worksheets[iWorksheet].Cells[strRange].Value = "Row No.";
                    workBook.Worksheets[iWorksheet].Cells[strRange].Font.Bold = true;
                    workBook.Worksheets[iWorksheet].Cells[strRange].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workBook.Worksheets[iWorksheet].Cells[strRange].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;


                }

                // As in the other sheet, table row i lands on sheet row i + 4, below the client
                // line, title and headings.
                iRow = i + 4;

                strRange = "A" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = (i + 1);

                strRange = "B" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][0].ToString();

                strRange = "C" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][1].ToString();

                strRange = "D" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][2].ToString();

                strRange = "E" + iRow.ToString();
                workBook.Worksheets[iWorksheet].Cells[strRange].Value = dt.Rows[i][3].ToString();

                
            }

            Stream strm = new MemoryStream();
            workBook.SaveAs(strm, XlFileFormat.xlExcel8);
            byte[] b = new byte[strm.Length];
            strm.Position = 0;
            strm.Read(b, 0, (int)strm.Length);
            strm.Close();

            Response.Clear();
            Response.Write(Convert.ToBase64String(b));
            Response.End();
        }
    }

    /// <summary>
    /// Stores a provisional ID and password taken straight from the query string. The request body
    /// is not read.
    /// </summary>
    private void odishaProId_vat()
    {
        String codeNo = this.codeNo;
        String proid = Request.QueryString["proid"];
        String propassword = Request.QueryString["pass"];

        // A blank ID ends the handler with an empty response. A missing proid key gives null, and
        // Trim then throws.
        if (proid.Trim() == "")
            return;
        int recup = 0;
        // The parameter names are one tilde-separated string, and the values follow in the same
        // order. QType "3" is the same value every provisional-ID save in this class passes.
        recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, proid, propassword);
        // The reply is the count returned by ExecNonQry as text. This handler does not read
        // LastError.
        Response.Write(recup.ToString());
    }

    /// <summary>
    /// Passes the ward and business activity from the query string to the import procedure under
    /// the fixed query type "tn_BussinessAct", and writes back the count.
    /// </summary>
    private void tn_BussinessAct()
    {
        String codeNo = this.codeNo;
        String getWard = Request.QueryString["ward"];
        String getBussinessActi = Request.QueryString["bussinessActi"];
        recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@Business_Activity1~@Ward", "tn_BussinessAct", codeNo, getBussinessActi, getWard);
        Response.Write(recup.ToString());
    }
    /// <summary>
    /// Generic import: parse the first top-level table, store it as XML and pass the XML to
    /// Usp_GST_CTDImport with query type "XML_" plus the upper-cased typ.
    /// </summary>
    private void saveOdi_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        // The parser is given strHTMLData as ReadingPostData reloaded it from the saved .htm file,
        // where &amp; has already become "and" and &nbsp; a space.
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        // Produces table "t" with columns C0 and up, so the XML elements are named t, C0, C1 and
        // so on, which is what the procedure receives.
        DataTable dt = getTableFromHTML(tableNode);
        DataSet ds = new DataSet();
        // Merge copies the table into a new DataSet, so GetXml returns
        // <NewDataSet><t>…</t></NewDataSet>. Cells that were never filled stay DBNull and are left
        // out of each <t> element.
        ds.Merge(dt);
        // HttpRequest.QueryString ignores case, so "Typ" here reads the same value Page_Load
        // tested as "typ". The folder exists because ReadingPostData created it.
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        // For example, typ "ODIvat_APOB" gives "XML_ODIVAT_APOB".
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@xmlData~@AssYear", QryType, codeNo, ds.GetXml(), _AssYear);
        // On failure the error text replaces the count in the response, so the caller tells the
        // two apart by content.
        if (dataConnSql.LastError != null)
        {
            Response.Write(dataConnSql.LastError.ToString());
            return;
        }
        Response.Write(recup);
        
    }

    /// <summary>
    /// Saves the uploaded PDF and writes its extracted text beside it through
    /// ReadingPostData(true). Nothing is parsed or stored in the database here, and the response
    /// stays empty.
    /// </summary>
    private void saveCH_vat()
    {
        
        _AssYear = Request.QueryString["AssYear"].ToString();
       
    ReadingPostData(true);


    }

    /// <summary>
    /// Extracts text from a saved PDF by calling PDFTextStripper.DoWork, found by reflection, and
    /// writes the result next to the PDF with a .txt extension. The .txt file is what saveMH_vat
    /// reads back.
    /// </summary>
    private void readPdfFile(string filepath)
    {
        // The assembly is loaded from its file on every call. A missing file or type throws here.
        System.Reflection.Assembly asm = System.Reflection.Assembly.LoadFile(Server.MapPath("~/Master/OfficeAssistance/co.pdfText.rd"));
        Type type = asm.GetType("co.pdfText.PDFTextStripper");
        System.Reflection.MethodInfo method = type.GetMethod("DoWork");
        Object objType = new object();
        // Invoke with a null target means DoWork must be static. It gets the checked physical path
        // and an empty second argument.
        objType = method.Invoke(null, new object[2] { MapDataPath(filepath), "" });
        // String.Concat on the result turns a null result into "" instead of throwing.
        String strPDFData = String.Concat(objType);
        // Every ".pdf" in the path is replaced, so ViewFrom_MHVat_Pdf.pdf becomes
        // ViewFrom_MHVat_Pdf.txt. The new path is checked again by MapDataPath.
        System.IO.File.WriteAllText(MapDataPath(filepath.Replace(".pdf",".txt")), strPDFData);
    }

    /// <summary>
    /// Maps a virtual path to a full physical path and throws HTTP 400 unless it lies inside
    /// ~/tempdata/BrineVik. Every file path built by ReadingPostData and readPdfFile passes through
    /// here.
    /// </summary>
    private string MapDataPath(string virtualPath)
    {
        // A trailing separator is added to both sides so the prefix test compares whole folder
        // names. For example, "…\tempdata\BrineVikX\a\" does not start with
        // "…\tempdata\BrineVik\", while without the separator "…\BrineVikX" would match.
        string basePath = Path.GetFullPath(Server.MapPath("~/tempdata/BrineVik")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath resolves "..". So an AssYear of "..\..\x" resolves outside the base folder
        // and fails the test below.
        string fullPath = Path.GetFullPath(Server.MapPath(virtualPath));
        // The comparison ignores case. The base folder itself passes, because adding the separator
        // makes it equal to basePath.
        if (!(fullPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            throw new HttpException(400, "Invalid file path");
        return fullPath;
    }
    /// <summary>
    /// Generic import like saveOdi_vat, except for DVAT_GST_Provisional. That type sends the first
    /// row's C0 and C1 to usp_co_gst_onlineinfo as the ID and password and returns without an
    /// import call or any response text.
    /// </summary>
    private void saveD_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = getTableFromHTML(tableNode);
        DataSet ds = new DataSet();
        ds.Merge(dt);
        // The XML copy is written for every type, including the provisional one that is not
        // imported.
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        if (Request.QueryString["Typ"].ToString() == "DVAT_GST_Provisional")
        {
            if (dt.Rows.Count > 0)
            {
                // Column lookup by name ignores case, so "c0" finds column C0. The ID and password
                // come from row 0 of the parsed table.
                string provisionalID = dt.Rows[0]["c0"].ToString();
                string provisionalPassword = dt.Rows[0]["c1"].ToString();
                // A blank ID skips the save, so recup keeps whatever value it had before.
                if(provisionalID.Trim()!="")
                recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, provisionalID, provisionalPassword);
                if (dataConnSql.LastError != null)
                    dataConnSql.LastError.ToString();
                else recup.ToString();
            }
            QryType = "";
            return;
        }
        // All other DVAT_ types reach the import procedure with the parsed table's XML.
        recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@xmlData~@AssYear", QryType, codeNo, ds.GetXml(), _AssYear);

        if (dataConnSql.LastError != null)
        {
            Response.Write(dataConnSql.LastError.ToString());
            return;
        }
        Response.Write(recup);
    
    }
    /// <summary>
    /// Generic import with two special types. RVAT_GST_Provisional saves an ID and password from
    /// row 1. RVAT_GST_Regdetail picks out registration numbers and dates, passes them to the
    /// procedure and updates the stored registration row; every other type is imported as XML.
    /// </summary>
    private void saveRAJ_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = getTableFromHTML(tableNode);
        DataSet ds = new DataSet();
        ds.Merge(dt);
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        if (Request.QueryString["Typ"].ToString() == "RVAT_GST_Provisional")
        {
            // Row 1, the second row, is used here, so the table needs at least two rows before any
            // value is read.
            if (dt.Rows.Count > 1)
            {
                string provisionalID = dt.Rows[1]["c0"].ToString();
                string provisionalPassword = dt.Rows[1]["c1"].ToString();
                if (provisionalID.Trim() != "")
                    recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, provisionalID, provisionalPassword);
                if (dataConnSql.LastError != null)
                    dataConnSql.LastError.ToString();
                else recup.ToString();
            }
            QryType = "";
            return;
        }
        else if (Request.QueryString["Typ"].ToString().ToLower() == "RVAT_GST_Regdetail".ToLower())
        {
            // Opens a connection for the year given by _AssYear. The select and updates on
            // syn_cd_tbl_gst_pinfo below run on it.
            dataConnSQL _dataconn = new dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(_AssYear));
            dataConnSQL dcnM = new dataConnSQL(sSoftwares.OfficeDB, 0);
            // An empty table ends the handler before any query, with nothing written to the
            // response.
            if (dt.Rows.Count <= 0)
            {
                return;
            }
            System.Data.DataSet dsVrn = new DataSet();
            string strQry = "";
            string VRN = "";
            string CSTNO = "";
            string CstRegDetail = "";
            string CstRegDate = "";
            string VatRegDetail = "";
            string VatRegDate = "";
            DataView dvResult = dt.DefaultView;
            // Keeps rows whose C1 is exactly "VAT", treating null as "". The first match supplies
            // the number from C2 and the date from C5.
            dvResult.RowFilter = "isnull(C1,'') in ('VAT')";
            // Each filter and its match count are appended to log.txt in the code folder, which
            // ReadingPostData created.
            System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "row filter=isnull(C1,'') in ('VAT')" + Environment.NewLine);
            System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "row count =" + dvResult.Count.ToString() + Environment.NewLine);
            if (dvResult.Count > 0)
            {
                VRN = dvResult[0]["c2"].ToString();
                VatRegDate = dvResult[0]["c5"].ToString();
            }
            dvResult = dt.DefaultView;
            // Same lookup for rows whose C1 is exactly "CST", giving the number and date for the
            // CST registration.
            dvResult.RowFilter = "isnull(C1,'') in ('CST')";
            System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "row filter=isnull(C1,'') in ('CST')" + Environment.NewLine);
            System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "row count =" + dvResult.Count.ToString() + Environment.NewLine);
            if (dvResult.Count > 0)
            {
                CSTNO = dvResult[0]["c2"].ToString();
                CstRegDate = dvResult[0]["c5"].ToString();
            }
            // An empty date becomes null. Otherwise it is parsed with the current culture and
            // reformatted. For example, "2017-07-01" gives "01/Jul/2017", and an unparsable date
            // throws.
            if (VatRegDate == "")
                VatRegDate = null;
            else
                VatRegDate = Convert.ToDateTime(VatRegDate).ToString("dd/MMM/yyyy");
            if (CstRegDate == "")
                CstRegDate = null;
            else
                CstRegDate = Convert.ToDateTime(CstRegDate).ToString("dd/MMM/yyyy");
            if (VatRegDate != null)
                System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "vat reg date =" + VatRegDate.ToString() + Environment.NewLine);
            if (CstRegDate != null)
                System.IO.File.AppendAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/log.txt"), "cst reg date= " + CstRegDate.ToString() + Environment.NewLine);
            // EscapeSql doubles single quotes in the code number before it is placed in the text
            // query. The query reads the stored registration details to compare below.
            strQry = "select * from syn_cd_tbl_gst_pinfo where codeno='" + EscapeSql(codeNo) + "'";
            dsVrn = _dataconn.FillDataset(strQry, CommandType.Text);
            // With no stored row, both detail strings stay "", so both updates below run. They
            // then match no row, because the where clause finds nothing.
            if (dsVrn.Tables[0].Rows.Count > 0)
            {
                VatRegDetail = dsVrn.Tables[0].Rows[0]["StateVatRegDetail"].ToString();
                dsVrn.Tables[0].Rows[0]["StateVatRegDate"].ToString();
                CstRegDetail = dsVrn.Tables[0].Rows[0]["CstRegDetail"].ToString();
                dsVrn.Tables[0].Rows[0]["CstRegDate"].ToString();
            }

            // The procedure gets the numbers and dates as separate parameters. A null date goes
            // through the same call as the other arguments.
            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@AssYear~@vrn~@cstno~@CstRegDate~@StateVatRegDate", "XML_GST_EXC_REGDATAIL", codeNo, _AssYear, VRN, CSTNO, CstRegDate, VatRegDate);

            // The procedure's outcome is the reply for this type. The two updates that follow add
            // nothing to the response.
            if (dataConnSql.LastError != null)
                Response.Write(dataConnSql.LastError.ToString());
            else
                Response.Write(recup);

            // An update runs when the stored value is empty or equal to the imported one. For
            // example, stored "A1" with imported "A1" rewrites A1 and its date, while stored "A2"
            // with imported "A1" leaves the row untouched.
            if (VatRegDetail == VRN)
                VatRegDetail = "";
            if (CstRegDetail == CSTNO)
                CstRegDetail = "";
            if (VatRegDetail == "")
            {
                // EscapeSql(null) returns "", so a missing date is written as the empty string ''.
                // The flag is set to 1 even when VRN is empty.
                strQry = "update syn_cd_tbl_gst_pinfo set StateVatRegDetail='" + EscapeSql(VRN) + "',IsStateVatReg=1,StateVatRegDate='" + EscapeSql(VatRegDate) + "'  where codeno='" + EscapeSql(codeNo) + "'";
                recup = _dataconn.ExecNonQryText(strQry);
            }
            if (CstRegDetail == "")
            {
                // Same rule for the CST number, its date and its flag.
                strQry = "update syn_cd_tbl_gst_pinfo set CstRegDetail='" + EscapeSql(CSTNO) + "',IsCstReg=1,CstRegDate='" + EscapeSql(CstRegDate) + "'  where codeno='" + EscapeSql(codeNo) + "'";
                recup = _dataconn.ExecNonQryText(strQry);
            }
            if (_dataconn.LastError != null)
            {
                _dataconn.LastError.ToString();
            }
            else
                recup.ToString();
            // Returns so the Regdetail data is never also sent through the generic XML import
            // below.
            return;

        }
        // All other RVAT_ types take the generic import with the parsed table's XML.
        recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@xmlData~@AssYear", QryType, codeNo, ds.GetXml(), _AssYear);

        if (dataConnSql.LastError != null)
        {
            Response.Write(dataConnSql.LastError.ToString());
            return;
        }
        Response.Write(recup);
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted SQL literal. For example,
    /// O'Neil becomes O''Neil. Null becomes "" rather than throwing.
    /// </summary>
    private static string EscapeSql(string value)
    {
        if (value == null)
            return "";
        return value.Replace("'", "''");
    }

    /// <summary>
    /// Builds the table in one of three ways: from named address controls in the first table for
    /// GJVat_dlrAddrdetail, from named controls anywhere in the post for GJVat_dlrLegaladdr, or
    /// with getTableFromHTML for every other type. It then sends either the XML, a single
    /// constitution value, or PAN plus provisional credentials, depending on typ.
    /// </summary>
    private void saveGJ_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string strHtml = strHTMLData;
        strHtml = strHtml.Replace("\r", "");
        strHtml = strHtml.Replace("\n", "");
        strHtml = strHtml.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = new DataTable();

        if (Request.QueryString["Typ"].ToString() == "GJVat_dlrAddrdetail")
        {
            // Reloads only the table's inner HTML so GetElementbyId searches inside it. Any
            // missing id or value attribute makes the chain of calls below throw.
            strHtml = tableNode.InnerHtml;
            doc = new HtmlDocument();
            doc.LoadHtml(strHtml);

            string strDoorNoNo = doc.GetElementbyId("chiefPlaceForm.olddoorNo").Attributes["value"].Value;
            string strBldgName = doc.GetElementbyId("chiefPlaceForm.oldbuilding").Attributes["value"].Value;
            string strMunNo = doc.GetElementbyId("chiefPlaceForm.oldmunicipality").Attributes["value"].Value;
            string strStreetName = doc.GetElementbyId("chiefPlaceForm.oldstreet").Attributes["value"].Value;
            string strLocality = "";
            // Finds the option whose selected attribute is "selected" and reads its label from the
            // node that follows it (i + 1). This relies on the parser leaving the option's text as
            // a separate sibling node.
            for (int i = 0; i < doc.GetElementbyId("chiefPlaceForm.oldlocality").ChildNodes.Count; i++)
            {
                if (doc.GetElementbyId("chiefPlaceForm.oldlocality").ChildNodes[i].Name == "option" && doc.GetElementbyId("chiefPlaceForm.oldlocality").ChildNodes[i].Attributes["selected"] != null)
                {
                    if (doc.GetElementbyId("chiefPlaceForm.oldlocality").ChildNodes[i].Attributes["selected"].Value == "selected")
                    {
                        strLocality = doc.GetElementbyId("chiefPlaceForm.oldlocality").ChildNodes[i + 1].InnerHtml;
                        break;
                    }
                }
            }
            string strPostOffice = doc.GetElementbyId("chiefPlaceForm.oldpost").Attributes["value"].Value;
            string strDistrict = doc.GetElementbyId("chiefPlaceForm.olddistrict").Attributes["value"].Value;
            string strVillTownCity = doc.GetElementbyId("chiefPlaceForm.oldtown").Attributes["value"].Value;
            string strTaluka = doc.GetElementbyId("chiefPlaceForm.oldtaluka").Attributes["value"].Value;

            string strState = "";
            for (int i = 0; i < doc.GetElementbyId("chiefPlaceForm.oldState").ChildNodes.Count; i++)
            {
                if (doc.GetElementbyId("chiefPlaceForm.oldState").ChildNodes[i].Name == "option" && doc.GetElementbyId("chiefPlaceForm.oldState").ChildNodes[i].Attributes["selected"] != null)
                {
                    if (doc.GetElementbyId("chiefPlaceForm.oldState").ChildNodes[i].Attributes["selected"].Value == "selected")
                    {
                        strState = doc.GetElementbyId("chiefPlaceForm.oldState").ChildNodes[i + 1].InnerHtml;
                        break;
                    }
                }
            }
            // A placeholder "select" or no selection falls back to the literal "Gujarat".
            if (strState == "select")
                strState = "Gujarat";
            if (strState == "")
                strState = "Gujarat";
            string strPinCode = doc.GetElementbyId("chiefPlaceForm.oldpinCode").Attributes["value"].Value;
            string strPhnNo = doc.GetElementbyId("chiefPlaceForm.oldphoneNo").Attributes["value"].Value;
            string strFax = doc.GetElementbyId("chiefPlaceForm.oldfax").Attributes["value"].Value;
            string strEmailid = doc.GetElementbyId("chiefPlaceForm.oldemailId").Attributes["value"].Value;

            // Label/value pairs are laid out as four columns and seven rows, the same C0 to C3
            // naming getTableFromHTML produces, so the procedure reads them the same way.
            dt = new DataTable("t");
            dt.Columns.Add("C0");
            dt.Columns.Add("C1");
            dt.Columns.Add("C2");
            dt.Columns.Add("C3");

            dt.Rows.Add("Room/Block/Flat No", strDoorNoNo, "Building Name", strBldgName);
            dt.Rows.Add("Municipality No", strMunNo, "Street Name", strStreetName);
            dt.Rows.Add("Locality*", strLocality, "Post Office", strPostOffice);
            dt.Rows.Add("District*", strDistrict, "Village/Town/City*", strVillTownCity);
            dt.Rows.Add("Taluka/Sub. Division", strTaluka, "State", strState);
            dt.Rows.Add("Pin Code", strPinCode, "Phone No", strPhnNo);
            dt.Rows.Add("Fax", strFax, "Email Id", strEmailid);

        }
        else if (Request.QueryString["Typ"].ToString() == "GJVat_dlrLegaladdr")
        {
            // This layout is read from the whole post rather than from the first table, so
            // tableNode is not used here.
            doc = new HtmlDocument();
            doc.LoadHtml(strHTMLData);
            string strFName = doc.GetElementbyId("legalForm.srtFname").Attributes["value"].Value;
            string strFaName = doc.GetElementbyId("legalForm.strFatherName").Attributes["value"].Value;
            string strDOB = doc.GetElementbyId("legalForm.strDOB").Attributes["value"].Value;
            string strPOB = doc.GetElementbyId("legalForm.strPOB").Attributes["value"].Value;
            string strPlBlck = doc.GetElementbyId("legalForm.strPresDoorNum").Attributes["value"].Value;
            string strStrt = doc.GetElementbyId("legalForm.strPresStreetNum").Attributes["value"].Value;
            string strBldg = doc.GetElementbyId("legalForm.strbldName").Attributes["value"].Value;
            string strLoc = doc.GetElementbyId("legalForm.strPresLocn").Attributes["value"].Value;
            string strTown = doc.GetElementbyId("legalForm.strPresTown").Attributes["value"].Value;
            string strDist = doc.GetElementbyId("legalForm.strPresDstrct").Attributes["value"].Value;
            string strPO = doc.GetElementbyId("legalForm.srtPostOffcNum").Attributes["value"].Value;
            string strTan = doc.GetElementbyId("legalForm.strTaluka").Attributes["value"].Value;
            string strMun = doc.GetElementbyId("legalForm.strMunNum").Attributes["value"].Value;
            string strPho = doc.GetElementbyId("legalForm.strPresPhone").Attributes["value"].Value;
            string strTele = doc.GetElementbyId("legalForm.srtTelex").Attributes["value"].Value;
            string strPIN = doc.GetElementbyId("legalForm.strPresPin").Attributes["value"].Value;
            string strEmail = doc.GetElementbyId("legalForm.strPresEmail").Attributes["value"].Value;

            // Six columns hold up to three label/value pairs per row. Rows with fewer pairs are
            // padded with "" so every column has a value in the XML.
            dt = new DataTable("t");
            dt.Columns.Add("C0");
            dt.Columns.Add("C1");
            dt.Columns.Add("C2");
            dt.Columns.Add("C3");
            dt.Columns.Add("C4");
            dt.Columns.Add("C5");

            dt.Rows.Add("First Name:", strFName, "","","", "");
            dt.Rows.Add("Father's/Husband's Name:", strFaName, "","","" ,"");
            dt.Rows.Add("Date of Birth:", strDOB, "Place of Birth:", strPOB,"","");
            dt.Rows.Add("Door No.:", strPlBlck, "Street Name:", strStrt, "Buliding Name:", strBldg); 
            dt.Rows.Add("Location:", strLoc, "Town:", strTown, "District:", strDist); 
            dt.Rows.Add("Post Office:", strPO, "Taluka:", strTan, "Municipality No:", strMun); 
            dt.Rows.Add("Phone no.:", strPho, "Telex no.:", strTele, "PIN No.:", strPIN); 
            dt.Rows.Add("Email Address:", strEmail,"","","","");
        }
        else
            dt = getTableFromHTML(tableNode);
        DataSet ds = new DataSet();
        ds.Merge(dt);
        // The XML copy is saved for every type, including ones that match none of the branches
        // below and so send nothing to the database.
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        // Only these types send the table XML. A typ not listed here or in the two checks below
        // produces no database call and an empty response.
        if (Request.QueryString["Typ"].ToString() == "GJVat_Bank" ||
            Request.QueryString["Typ"].ToString() == "GJVat_Commodity" ||
            Request.QueryString["Typ"].ToString() == "GJVat_dlrLegaladdr" || Request.QueryString["Typ"].ToString() == "GJVat_Activity" ||
            Request.QueryString["Typ"].ToString() == "GJVat_Activity" || Request.QueryString["Typ"].ToString() == "GJVat_dlrAddrdetail" ||
            Request.QueryString["Typ"].ToString() == "GJVat_partner_str" || Request.QueryString["Typ"].ToString() == "GJVat_BranchDetails")
        {
            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@xmlData~@AssYear",
                                     QryType, codeNo, ds.GetXml(), _AssYear);
            if (dataConnSql.LastError != null)
                Response.Write(dataConnSql.LastError.ToString());
            else
                Response.Write(recup);
        }
        // Sends only row 0's C1, trimmed, as @Constitute_Business. An empty table sends "".
        if (Request.QueryString["Typ"].ToString() == "GJVat_dlrName")
        {
            string strClass = "";
            if (dt.Rows.Count > 0)
                strClass = dt.Rows[0]["c1"].ToString().Trim();
            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@Constitute_Business~@AssYear",
                                     QryType, codeNo, strClass, _AssYear);
            if (dataConnSql.LastError != null)
                Response.Write(dataConnSql.LastError.ToString());
            else
                Response.Write(recup);
        }
        // Finds rows by their label in C0. Each value has colons removed and is trimmed, so ": X1
        // " becomes "X1". The reply is the two results joined by "~", such as "1~1", with error
        // text in place of a failed step's count.
        if (Request.QueryString["Typ"].ToString() == "GJVat_GST_Provisional")
        {
            string strPAN = "";
            string strID = "";
            string strPwd = "";
            DataView dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='PAN'";
            if (dvResult.Count > 0)
                strPAN = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='GST Provisional ID'";
            if (dvResult.Count > 0)
                strID = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='Temporary Password'";
            if (dvResult.Count > 0)
                strPwd = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            // The credentials are saved only when an ID was found; the PAN import below runs
            // regardless.
            if (strID.Trim() != "")
                recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, strID, strPwd);
            string strRecup = "";
            if (dcnM.LastError != null)
                strRecup = dcnM.LastError.ToString();
            else strRecup = recup.ToString();

            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@PAN~@AssYear",
                                 QryType, codeNo, strPAN.ToString(), _AssYear);
            if (dataConnSql.LastError != null)
                Response.Write(strRecup + "~" + dataConnSql.LastError.ToString());
            else Response.Write(strRecup + "~" + recup.ToString());
        }
    }
    /// <summary>
    /// Handles two shapes of input. For MHVat_Pdf it saves an uploaded PDF, pulls the provisional
    /// ID and token from its extracted text, stores them and replies with a URL to the saved PDF.
    /// Every other MHVat_ type takes the generic table import.
    /// </summary>
    private void saveMH_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        // Both sides are upper-cased, so the match ignores case.
        if (Request.QueryString["Typ"].ToString().ToUpper() == "MHVat_Pdf".ToUpper())
        {
            ReadingPostData(true);
            string strScrData = "";
            string provId = "";
            string provPassword = "";
            // Reads the .txt that readPdfFile wrote during ReadingPostData(true), so the two calls
            // must run in this order.
            strScrData = System.IO.File.ReadAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".txt"));
            // Cuts the text from after "GSTN Credentials for login:" up to the first "Date" after
            // it. The result is saved as _1.txt for inspection.
            strScrData = GetDataFromHTML(strScrData, "GSTN Credentials for login:", "Date");
            System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + "_1.txt"), strScrData);
            // From that cut, the ID lies between "Provisional ID" and "Access". For the token, the
            // end marker "Date" is no longer in the cut, so GetDataFromHTML returns everything
            // after "Access Token". For example, "Provisional ID 12 Access Token ab" gives "12"
            // and "ab".
            provId = GetDataFromHTML(strScrData, "Provisional ID", "Access").ToString().Trim();
            provPassword = GetDataFromHTML(strScrData, "Access Token", "Date").ToString().Trim();
            System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + "_2.txt"), "povisional id=" + provId);
            // With no ID found nothing is stored, but the URL is still returned.
            if (provId != "")
                recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, provId, provPassword);
            // The reply is "ajax~open~" followed by an http URL built from the request's server
            // name and port and the saved PDF's virtual path.
            Response.Write("ajax~open~http://" + Request.ServerVariables["SERVER_NAME"].ToString()
                  + ":"
                  + Request.ServerVariables["SERVER_PORT"].ToString()
                      + "/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".pdf");
            return;
        }
        // Non-PDF types follow the same steps as saveOdi_vat.
        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = getTableFromHTML(tableNode);
        DataSet ds = new DataSet();
        ds.Merge(dt);
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@xmlData~@AssYear", QryType, codeNo, ds.GetXml(), _AssYear);

        if (dataConnSql.LastError != null)
        {
            Response.Write(dataConnSql.LastError.ToString());
            return;
        }
        Response.Write(recup);
    }
    /// <summary>
    /// Generic table import with two reshaped types. For MPVat_GST_partnerDtls and
    /// MPVat_GST_branchDtls each row's hidden inputs carry the real fields, which are split into
    /// columns. Listed types go to Usp_GST_CTDImport_MP, and MPVat_GST_Provisional sends PAN and
    /// credentials the same way as the GJVat handler.
    /// </summary>
    private void saveMP_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        HtmlDocument HTMLDocument = new HtmlDocument();
        HTMLDocument.LoadHtml(strHTMLData);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = new DataTable();
        dt = getTableFromHTML(tableNode);

        if (Request.QueryString["Typ"].ToString() == "MPVat_GST_partnerDtls" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_branchDtls"
            )
        {
            // Rebuilds the table from hidden inputs: one value per row in C0, with rows that had
            // no input left as "".
            dt = getTableFromHTML_hdnInput(tableNode);
            DataTable Tbl1 = new DataTable();
            // Drops rows whose C0 is empty before the copy below. The first remaining row decides
            // the column count.
            dt.DefaultView.RowFilter = "C0 <> ''";
            Tbl1 = dt.DefaultView.ToTable();
            // Each value holds fields joined by "@@", and each field is "label****value". For
            // example, "Name****A@@Age****30" gives two columns.
            String[] split = Tbl1.Rows.Count > 0 ? Tbl1.Rows[0][0].ToString().Split(new string[] { "@@" }, StringSplitOptions.None) : new String[0];


            if (split.Length > 0)
            {
                dt = new DataTable();
                for (int i = 0; i < split.Length; i++)
                {
                    dt.Columns.Add(new DataColumn("C" + i));
                }
                for (int j = 0; j < Tbl1.Rows.Count; j++)
                {
                    String[] split1 = Tbl1.Rows[j][0].ToString().Split(new string[] { "@@" }, StringSplitOptions.None);
                    DataRow dr = dt.NewRow();
                    // Only the part after "****" is stored, so the example above fills C0 with "A"
                    // and C1 with "30". A field with no "****" leaves its column DBNull. A row
                    // with more fields than the first row would index past the columns and throw.
                    for (int k = 0; k < split1.Length; k++)
                    {

                        string[] split2 = split1[k].Split(new string[] { "****" }, StringSplitOptions.None);

                        if (split2.Length > 1)
                            dr[k] = split2[1];
                    }
                    dt.Rows.Add(dr);
                    // Renamed to "t" so the merged XML uses the same <t> element as the other
                    // paths.
                    dt.TableName = "t";
                }
            }
        }

        DataSet ds = new DataSet();
        ds.Merge(dt);
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        // Only these types are imported. Any other MPVat_ type except Provisional gets its XML
        // file saved but no database call and no response.
        if (Request.QueryString["Typ"].ToString() == "MPVat_GST_Bank" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_partnerDtls" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_MainAddressOfFirm" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_branchDtls" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_prin_bussactv_comd" ||
            Request.QueryString["Typ"].ToString() == "MPVat_GST_AcknowledgmentInformation")
        {
            // Partner details are sent with the year plus one, so AssYear "2017" is passed as
            // "2018". Every other listed type gets the year unchanged.
            if (Request.QueryString["Typ"].ToString() == "MPVat_GST_partnerDtls")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear",
                                        QryType, codeNo, ds.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString());
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear",
                                        QryType, codeNo, ds.GetXml(), _AssYear);



            if (dataConnSql.LastError != null)
                Response.Write(dataConnSql.LastError.ToString());
            else
                Response.Write(recup);
        }
        // Same PAN, ID and password lookup and "x~y" reply as in saveGJ_vat.
        if (Request.QueryString["Typ"].ToString() == "MPVat_GST_Provisional")
        {
            string strPAN = "";
            string strID = "";
            string strPwd = "";
            DataView dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='PAN'";
            if (dvResult.Count > 0)
                strPAN = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='GST Provisional ID'";
            if (dvResult.Count > 0)
                strID = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            dvResult = dt.DefaultView;
            dvResult.RowFilter = "C0='Temporary Password'";
            if (dvResult.Count > 0)
                strPwd = dvResult[0]["c1"].ToString().Replace(":", "").Trim();
            if (strID.Trim() != "")
                recup = dcnM.ExecNonQry("usp_co_gst_onlineinfo", "@QType~@codeno~@ProvisionalID~@ProvisionalPassword", "3", codeNo, strID, strPwd);
            string strRecup = "";
            if (dcnM.LastError != null)
                strRecup = dcnM.LastError.ToString();
            else strRecup = recup.ToString();

            recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport", "@QryType~@CodeNo~@PAN~@AssYear",
                                  QryType, codeNo, strPAN.ToString(), _AssYear);
            if (dataConnSql.LastError != null)
                Response.Write(strRecup + "~" + dataConnSql.LastError.ToString());
            else Response.Write(strRecup + "~" + recup.ToString());
        }
    }
    /// <summary>
    /// Generic table import in which three types have their multi-value "DETAILS" cells expanded
    /// into separate columns. The listed types are then sent to Usp_GST_CTDImport_MP, and
    /// directors' details are sent with the year plus one.
    /// </summary>
    private void saveWB_vat()
    {
        String codeNo = this.codeNo;
        _AssYear = Request.QueryString["AssYear"].ToString();

        ReadingPostData();

        string S = strHTMLData;
        S = S.Replace("\r", "");
        S = S.Replace("\n", "");
        S = S.Replace("\t", "");
        S = S.Replace("&nbsp;", " ");
        //added this code to replace & with "and" in data recieved from form
        S = S.Replace("&amp;", " and ");
        HtmlDocument HTMLDocument = new HtmlDocument();
        // Unlike the other save handlers, the cleaned copy S is what gets parsed here.
        HTMLDocument.LoadHtml(S);
        HtmlNode tableNode = null;
        for (int i = 0; i < HTMLDocument.DocumentNode.ChildNodes.Count; i++)
        {
            if (HTMLDocument.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                tableNode = HTMLDocument.DocumentNode.ChildNodes[i];
                break;
            }
        }

        DataTable dt = new DataTable();
        dt = getTableFromHTML(tableNode);
        // For these types getTableFromHTML builds a DETAILS cell from the child input values,
        // joined by the ###WBVat_GST_MainAddressOfFirm### marker (written M below), with
        // ###none### standing for an empty value.
        if (Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails")
        {
            DataTable dtNew = new DataTable("t");
            // The new table starts with eleven columns, C0 to C10, and grows if a row splits into
            // more pieces.
            for (int j = 0; j < 11; j++)
            {
                dtNew.Columns.Add("C" + j);
            }
            // Row 0 is skipped by starting at i = 1. A table with one row or none leaves dtNew
            // empty, and an empty table is what gets imported.
            if (dt.Rows.Count > 1)
            {
                string getColumn = "C4";
                if (Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails")
                    getColumn = "C6";
                for (int i = 1; i < dt.Rows.Count; i++)
                {
                    // Strips the leading "DETAILS###M###DETAILS###M###" and every ###none###, then
                    // splits on ###M###. For example,
                    // "DETAILS###M###DETAILS###M###A###M######none######M###B" becomes
                    // "A###M######M###B" and splits into "A", "" and "B", so an empty value keeps
                    // its place.
                    string[] split = dt.Rows[i][getColumn].ToString().Replace("DETAILS###WBVat_GST_MainAddressOfFirm###DETAILS###WBVat_GST_MainAddressOfFirm###", "").Replace("###none###", "").Split(new string[] { "###WBVat_GST_MainAddressOfFirm###" }, StringSplitOptions.None);
                    int colCount = dtNew.Columns.Count;
                    while (dtNew.Columns.Count < split.Length)
                        dtNew.Columns.Add("C" + colCount++);
                    DataRow dr = dtNew.NewRow();
                    // Pieces fill columns from C0 in order. Columns past the last piece stay
                    // DBNull and are left out of that row's XML.
                    for (int j = 0; j < split.Length; j++)
                        dr[j] = split[j].ToString();
                    dtNew.Rows.Add(dr);
                }
            }
            // ToTable keeps the name "t", so the XML matches the other imports.
            dt = dtNew.DefaultView.ToTable().Copy();
        }

        DataSet ds = new DataSet();
        ds.Merge(dt);
        System.IO.File.WriteAllText(Server.MapPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString() + ".xml"), ds.GetXml());
        string QryType = "XML_" + Request.QueryString["Typ"].ToString().ToUpper();
        // Types not listed here still get their XML file saved, but make no database call and
        // write nothing to the response.
        if (Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_Bank" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_GodownDetails" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_FactoryDetails" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_CommodityDetails" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_BusinessNature" ||
            Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails"
            )
        {
            // Directors' details use the year plus one, the same as MPVat_GST_partnerDtls.
            if (Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails")
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear",
                                         QryType, codeNo, ds.GetXml(), (Convert.ToInt32(_AssYear) + 1).ToString());
            else
                recup = dataConnSql.ExecNonQry("Usp_GST_CTDImport_MP", "@QryType~@CodeNo~@xmlData~@AssYear",
                                       QryType, codeNo, ds.GetXml(), _AssYear);
            if (dataConnSql.LastError != null)
            {
                Response.Write(dataConnSql.LastError.ToString());
                return;
            }
            Response.Write(recup);
        }
    }

    /// <summary>
    /// Shorthand for the HTML case, which stores the body as a .htm file and reloads it.
    /// </summary>
    private void ReadingPostData()
    {
        ReadingPostData(false);
    }
    /// <summary>
    /// Stores the request under ~/tempdata/BrineVik/&lt;AssYear&gt;/&lt;codeNo&gt;/ as
    /// ViewFrom_&lt;typ&gt;. For HTML the URL-decoded body is written to .htm and read back into
    /// strHTMLData. For a PDF the first uploaded file is saved as .pdf and its text extracted to
    /// .txt. Callers must set _AssYear first.
    /// </summary>
    private void ReadingPostData(bool isPdf)
    {
        String codeNo = this.codeNo;
        // Every path goes through MapDataPath, so a year, code or typ that resolves outside the
        // data root throws HTTP 400 before anything is written.
        string yearDir = MapDataPath("~/tempdata/BrineVik/" + _AssYear + "/");
        string codeDir = MapDataPath("~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/");
        string viewFile = "~/tempdata/BrineVik/" + _AssYear + "/" + codeNo + "/ViewFrom_" + Request.QueryString["Typ"].ToString();
        string htmFile = MapDataPath(viewFile + ".htm");
        string pdfFile = MapDataPath(viewFile + ".pdf");
        using (System.IO.TextReader r = new System.IO.StreamReader(Request.InputStream))
        {
            strHTMLData = "";
            // UrlDecode turns '+' into a space. This is why the Print handlers put '+' back before
            // base64 decoding.
            strHTMLData = Server.UrlDecode(r.ReadToEnd());
            if (!isPdf)
            {
                // Only in HTML mode. "A&amp;B" becomes "AandB" and &nbsp; a plain space, so the
                // parser and the stored XML never see those entities.
                strHTMLData = strHTMLData.Replace("&amp;", "and");
                strHTMLData = strHTMLData.Replace("&nbsp;", " ");
            }
            // The year folder is created before the code folder inside it.
            if (!Directory.Exists(yearDir))
                Directory.CreateDirectory(yearDir);

            if (!Directory.Exists(codeDir))
                Directory.CreateDirectory(codeDir);
            if(!isPdf)
            System.IO.File.WriteAllText(htmFile, strHTMLData);
            else
                Request.Files[0].SaveAs(pdfFile);
        }
        if (!isPdf)
        {
            // strHTMLData is reloaded from the file just written, so later steps read exactly what
            // was stored.
            strHTMLData = System.IO.File.ReadAllText(htmFile);
        }
        else
        {
            // The virtual path is passed, and readPdfFile maps and checks it again.
            readPdfFile(viewFile + ".pdf");
        }
    }

    /// <summary>
    /// Turns an HTML table into a DataTable named "t" with one row per tr and columns C0, C1 and so
    /// on. A cell's text has runs of spaces collapsed. An empty cell falls back to a child's value
    /// attribute. A cell with a select takes the selected option's label. For three WBVat_ types a
    /// DETAILS cell collects every child value. colspan moves later cells right.
    /// </summary>
    private DataTable getTableFromHTML(HtmlNode tableNode)
    {
        DataTable dt = new DataTable("t");
        // One unnamed column exists from the start so Rows.Add("") can fill it. Every new row
        // starts with C0 as "" and the rest DBNull.
        dt.Columns.Add();
        for (int i = 0; i < tableNode.ChildNodes.Count; i++)
        {
            HtmlNode HNode = tableNode.ChildNodes[i];
            if (HNode.Name.Contains("tbody"))
            {
                // Entering a tbody restarts the loop at its first child, since i = -1 becomes 0
                // after the increment. Nodes that follow the tbody inside the table are never
                // visited.
                tableNode = HNode;
                i = -1;
                continue;
            }
            else if (HNode.Name.Contains("tr"))
            {
                dt.Rows.Add("");
                int j = 0;
                for (int k = 0; k < HNode.ChildNodes.Count; k++)
                {
                    HtmlNode _Node = HNode.ChildNodes[k];

                    if (_Node.Name.Contains("td"))
                    {

                        // j counts columns from 1, and the cell is stored at index j - 1. Columns
                        // are added on demand, so rows may differ in width.
                        j++;
                        while (dt.Columns.Count < j)
                            dt.Columns.Add();
                        string strCell = _Node.InnerText.Replace("&nbsp;", " ");
                        // The loop is needed because one Replace pass can leave doubles behind: "a
                        // b" becomes "a  b" and then "a b".
                        while (strCell.Contains("  "))
                            strCell = strCell.Replace("  ", " ");
                        strCell = strCell.Trim();
                        // For a cell with no text, such as <td><input value="X"></td>, the first
                        // child's value supplies "X".
                        if (strCell == "")
                        {
                            if (_Node.FirstChild != null)
                            {
                                if (_Node.FirstChild.Attributes["value"] != null)
                                    strCell = _Node.FirstChild.Attributes["value"].Value;
                            }
                        }
                        // Appends "###WBVat_GST_MainAddressOfFirm###" plus each child's value, or
                        // ###none### when the value is empty, so saveWB_vat can split the values
                        // back out in order.
                        bool isDetails = false;
                        if ( Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
                            Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails")
                        {
                            if (strCell == "DETAILS")
                            {
                                for (int d = 0; d < _Node.ChildNodes.Count; d++)
                                {
                                    if (_Node.ChildNodes[d] != null)
                                        if (_Node.ChildNodes[d].Attributes["value"] != null)
                                            strCell += "###WBVat_GST_MainAddressOfFirm###" + (_Node.ChildNodes[d].Attributes["value"].Value == "" ? "###none###" : _Node.ChildNodes[d].Attributes["value"].Value);
                                }
                                isDetails = true;
                            }
                        }
                        // If still empty, every child with a value attribute is visited and the
                        // last one wins.
                        if (!isDetails && strCell == "")
                        {
                            for (int d = 0; d < _Node.ChildNodes.Count; d++)
                            {
                                if (_Node.ChildNodes[d] != null)
                                    if (_Node.ChildNodes[d].Attributes["value"] != null)
                                        strCell = _Node.ChildNodes[d].Attributes["value"].Value;
                            }
                        }
                        else if (!isDetails && strCell != "" && Request.QueryString["Typ"].ToString() != "GJVat_dlrLegalinfo")
                        {
                            for (int d = 0; d < _Node.ChildNodes.Count; d++)
                            {
                                if (_Node.ChildNodes[d].Name == "select")
                                {
                                    bool getBreak = false;
                                    for (int e = 0; e < _Node.ChildNodes[d].ChildNodes.Count; e++)
                                    {
                                        if (_Node.ChildNodes[d].ChildNodes[e].Name == "option")
                                        {
                                            for (int f = 0; f < _Node.ChildNodes[d].ChildNodes[e].Attributes.Count; f++)
                                            {
                                                if (_Node.ChildNodes[d].ChildNodes[e].Attributes[f].Name == "selected")
                                                {
                                                    strCell = _Node.ChildNodes[d].ChildNodes[e].Attributes["value"].Value;
                                                    strCell = _Node.ChildNodes[d].ChildNodes[e + 1].InnerText;
                                                    getBreak = true;
                                                    break;
                                                }
                                            }
                                            if (getBreak)
                                                break;
                                        }
                                    }

                                    // A select with no selected option leaves the cell as it was
                                    // and the search moves on to later children. The first
                                    // selected option found ends the search.
                                    if (!getBreak)
                                    {
                                        continue;
                                    }
                                    else
                                        break;
                                }
                            }
                        }
                        // With colspan="3" at j = 2, the cell goes to index 1, j becomes 4 and the
                        // next cell lands at index 4. Indexes 2 and 3 stay DBNull for that row.
                        dt.Rows[dt.Rows.Count - 1][j - 1] = strCell;
                        if (_Node.Attributes.Contains("colspan"))
                            j += Convert.ToInt16(_Node.Attributes["colspan"].Value) - 1;
                        while (dt.Columns.Count < j)
                            dt.Columns.Add();
                        continue;
                    }
                    else if (_Node.Name.Contains("tr"))
                    {
                        dt.Rows.Add("");
                        int l = 0;
                        for (int m = 0; m < _Node.ChildNodes.Count; m++)
                        {
                            HtmlNode td = _Node.ChildNodes[m];

                            if (td.Name.Contains("td"))
                            {

                                l++;
                                while (dt.Columns.Count < l)
                                    dt.Columns.Add();
                                string strCell = td.InnerText.Replace("&nbsp;", " ");
                                while (strCell.Contains("  "))
                                    strCell = strCell.Replace("  ", " ");
                                strCell = strCell.Trim();
                                if (strCell == "")
                                {
                                    if (_Node.FirstChild != null)
                                        if (_Node.FirstChild.Attributes["value"] != null)
                                            strCell = _Node.FirstChild.Attributes["value"].Value;
                                }
                                bool isDetails = false;
                                if (Request.QueryString["Typ"].ToString() == "WBVat_GST_MainAddressOfFirm" ||
                                    Request.QueryString["Typ"].ToString() == "WBVat_GST_BranchDetails" ||
                                    Request.QueryString["Typ"].ToString() == "WBVat_GST_DirectorsDetails")
                                {
                                    if (strCell == "DETAILS")
                                    {
                                        for (int d = 0; d < _Node.ChildNodes.Count; d++)
                                        {
                                            if (_Node.ChildNodes[d] != null)
                                                if (_Node.ChildNodes[d].Attributes["value"] != null)
                                                    strCell += "###WBVat_GST_MainAddressOfFirm###" + (_Node.ChildNodes[d].Attributes["value"].Value == "" ? "###none###" : _Node.ChildNodes[d].Attributes["value"].Value);
                                        }
                                        isDetails = true;
                                    }
                                }
                                if (!isDetails && strCell == "")
                                {
                                    for (int d = 0; d < _Node.ChildNodes.Count; d++)
                                    {
                                        if (_Node.ChildNodes[d] != null)
                                            if (_Node.ChildNodes[d].Attributes["value"] != null)
                                                strCell = _Node.ChildNodes[d].Attributes["value"].Value;
                                    }
                                }
                                else if (!isDetails && strCell != "")
                                {
                                    for (int d = 0; d < _Node.ChildNodes.Count; d++)
                                    {
                                        if (_Node.ChildNodes[d].Name == "select")
                                        {
                                            bool getBreak = false;
                                            for (int e = 0; e < _Node.ChildNodes[d].ChildNodes.Count; e++)
                                            {
                                                if (_Node.ChildNodes[d].ChildNodes[e].Name == "option")
                                                {
                                                    for (int f = 0; f < _Node.ChildNodes[d].ChildNodes[e].Attributes.Count; f++)
                                                    {
                                                        if (_Node.ChildNodes[d].ChildNodes[e].Attributes[f].Name == "selected")
                                                        {
                                                            strCell = _Node.ChildNodes[d].ChildNodes[e].Attributes["value"].Value;
                                                            strCell = _Node.ChildNodes[d].ChildNodes[e + 1].InnerText;
                                                            getBreak = true;
                                                            break;
                                                        }
                                                    }
                                                    if (getBreak)
                                                        break;
                                                }
                                            }

                                            if (!getBreak)
                                            {
                                                continue;
                                            }
                                            else
                                                break;
                                        }
                                    }
                                }
                                dt.Rows[dt.Rows.Count - 1][l - 1] = strCell;
                            }
                            if (td.Attributes.Contains("colspan"))
                                l += Convert.ToInt16(td.Attributes["colspan"].Value) - 1;
                            while (dt.Columns.Count < l)
                                dt.Columns.Add();
                        }
                    }

                }
            }
        }
        // Renaming after the walk gives the fixed names C0, C1 and so on that the handlers filter
        // and look up, such as C0='PAN'.
        for (int n = 0; n < dt.Columns.Count; n++)
            dt.Columns[n].ColumnName = "C" + n.ToString();
        return dt;
    }

    /// <summary>
    /// Reads only input elements that are direct children of each tr, storing the value in C0 of
    /// that row. Later inputs in the same row overwrite earlier ones, and a row with no input keeps
    /// C0 as "". That is why saveMP_vat filters C0 &lt;&gt; ''.
    /// </summary>
    private DataTable getTableFromHTML_hdnInput(HtmlNode tableNode)
    {
        DataTable dt = new DataTable("t");
        dt.Columns.Add();
        for (int i = 0; i < tableNode.ChildNodes.Count; i++)
        {
            HtmlNode HNode = tableNode.ChildNodes[i];
            if (HNode.Name.Contains("tbody"))
            {
                tableNode = HNode;
                i = -1;
                continue;
            }
            else if (HNode.Name.Contains("tr"))
            {
                // Each tr adds a row even without inputs, so row positions follow the tr elements.
                dt.Rows.Add("");
                for (int k = 0; k < HNode.ChildNodes.Count; k++)
                {
                    HtmlNode _Node = HNode.ChildNodes[k];
                    string strCell = string.Empty;
                    if (_Node.Name.Contains("input"))
                    {
                        for (int j = 0; j < _Node.Attributes.Count; j++)
                            if (_Node.Attributes["value"] != null)
                                strCell = _Node.Attributes["value"].Value;
                        dt.Rows[dt.Rows.Count - 1][0] = strCell;
                    }
                }
            }
        }
        // The table only ever has one column, so this names it C0.
        for (int n = 0; n < dt.Columns.Count; n++)
            dt.Columns[n].ColumnName = "C" + n.ToString();
        return dt;
    }

    /// <summary>
    /// Same walk as getTableFromHTML but without the DETAILS collection or the select lookup. Cells
    /// hold their collapsed text, or the first child's value attribute when the text is empty.
    /// </summary>
    public DataTable getTableFromHTML_New(HtmlNode tableNode)
    {
        DataTable dt = new DataTable("t");
        dt.Columns.Add();
        for (int i = 0; i < tableNode.ChildNodes.Count; i++)
        {
            HtmlNode HNode = tableNode.ChildNodes[i];
            if (HNode.Name.Contains("tbody"))
            {
                tableNode = HNode;
                i = -1;
                continue;
            }
            else if (HNode.Name.Contains("tr"))
            {
                dt.Rows.Add("");
                int j = 0;
                for (int k = 0; k < HNode.ChildNodes.Count; k++)
                {
                    HtmlNode _Node = HNode.ChildNodes[k];

                    if (_Node.Name.Contains("td"))
                    {

                        j++;
                        while (dt.Columns.Count < j)
                            dt.Columns.Add();
                        string strCell = _Node.InnerText.Replace("&nbsp;", " ");
                        while (strCell.Contains("  "))
                            strCell = strCell.Replace("  ", " ");
                        strCell = strCell.Trim();
                        if (strCell == "")
                        {
                            if (_Node.FirstChild != null)
                                if (_Node.FirstChild.Attributes["value"] != null)
                                    strCell = _Node.FirstChild.Attributes["value"].Value;
                        }
                        // Placement and colspan handling match getTableFromHTML: index j - 1, then
                        // skip colspan - 1 columns.
                        dt.Rows[dt.Rows.Count - 1][j - 1] = strCell;
                        if (_Node.Attributes.Contains("colspan"))
                            j += Convert.ToInt16(_Node.Attributes["colspan"].Value) - 1;
                        while (dt.Columns.Count < j)
                            dt.Columns.Add();
                        continue;
                    }
                    else if (_Node.Name.Contains("tr"))
                    {
                        dt.Rows.Add("");
                        int l = 0;
                        for (int m = 0; m < _Node.ChildNodes.Count; m++)
                        {
                            HtmlNode td = _Node.ChildNodes[m];

                            if (td.Name.Contains("td"))
                            {

                                l++;
                                while (dt.Columns.Count < l)
                                    dt.Columns.Add();
                                string strCell = td.InnerText.Replace("&nbsp;", " ");
                                while (strCell.Contains("  "))
                                    strCell = strCell.Replace("  ", " ");
                                strCell = strCell.Trim();
                                if (strCell == "")
                                {
                                    if (_Node.FirstChild != null)
                                        if (_Node.FirstChild.Attributes["value"] != null)
                                            strCell = _Node.FirstChild.Attributes["value"].Value;
                                }
                                dt.Rows[dt.Rows.Count - 1][l - 1] = strCell;
                            }
                            if (td.Attributes.Contains("colspan"))
                                l += Convert.ToInt16(td.Attributes["colspan"].Value) - 1;
                            while (dt.Columns.Count < l)
                                dt.Columns.Add();
                        }
                    }

                }
            }
        }
        for (int n = 0; n < dt.Columns.Count; n++)
            dt.Columns[n].ColumnName = "C" + n.ToString();
        return dt;
    }

    /// <summary>
    /// Returns the text between the first startStr and the next endStr after it. If endStr does not
    /// follow, it returns everything after startStr, and if startStr is absent it returns "". For
    /// example, ("x ID 12 End", "ID", "End") gives " 12 ", and callers trim it.
    /// </summary>
    public string GetDataFromHTML(string strHTML, string startStr, string endStr)
    {
        int startPos = strHTML.IndexOf(startStr);
        if (startPos > -1)
        {
            startPos += startStr.Length;
            // The search for endStr starts just after startStr, so an earlier copy of endStr does
            // not end the result.
            int endPos = strHTML.IndexOf(endStr, startPos);
            if (endPos > 0)
                return strHTML.Substring(startPos, endPos - startPos);
            else
                return strHTML.Substring(startPos);
        }
        return "";
    }
}
