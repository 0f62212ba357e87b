/*
 * Answers HTTP requests for a GST workflow. Page_Load reads the dispatch value from the merged
 * request values and routes to one handler, and most handlers end the response themselves through
 * WriteToEnd or a direct Response.End. Some handlers build a legacy .xls workbook with NativeExcel
 * and send it back base64-encoded. Others return JSON, assembled by string concatenation or by
 * Newtonsoft DataSet serialization, and several run stored procedures or SQL text through
 * dataConnSQL. Page_Load sets the shared fields nvc (request values) and codeNo (client code from
 * the session) before any handler runs. Handlers that call stored procedures also reuse dicParam,
 * strParm and lpi to flatten parameters into the tilde-joined name list and parallel value array
 * that FillDataset and ExecNonQry take.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using EvraNia;
using EvraNia.CommFunctions;
using EvraNia.Function;
using System.Runtime.InteropServices;
using Excel;
using ImportExportLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EWayBillSystem;
using GSTExtLib;


public partial class BrineVik_XLimport_ImportExportXL : System.Web.UI.Page
{
    #region Global Variables

    /// <summary>
    /// Copy of Request.Params, which merges query string, form, cookies and server variables, taken
    /// in Page_Load; every handler reads its inputs from here, so it must be filled before
    /// dispatch.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// source defaults to "Excel" and may be replaced by isFor or, for the ledger mismatch types,
    /// by "GSTIN"; json holds the reply body a handler builds; codeNo is the client code read from
    /// the session; strParm is the tilde-joined parameter-name list built before a stored procedure
    /// call.
    /// </summary>
    string source = "", json, codeNo, strParm = "";
    /// <summary>
    /// Ordered name/value pairs for a stored procedure call; each handler that uses it creates a
    /// fresh dictionary first so entries from another call are not carried into it.
    /// </summary>
    Dictionary<string, string> dicParam = new Dictionary<string, string>();
    /// <summary>
    /// Connection helper; every handler here that queries assigns a new instance with the database
    /// selector and year it needs before using it.
    /// </summary>
    EvraNia.CommFunctions.dataConnSQL dcngst = new EvraNia.CommFunctions.dataConnSQL();
    /// <summary>
    /// Running index into the value array while the dicParam loop fills it; reset to 0 before each
    /// loop so values line up with their names.
    /// </summary>
    int lpi = 0;
    #endregion
    #region Class Methods

    #region  Protected Methods

    /// <summary>
    /// Typed access to the request's profile, cast from Context.Profile; the cast throws if the
    /// configured profile is of a different type.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    /// <summary>
    /// Exposes the HttpApplication instance that is serving the current request.
    /// </summary>
    protected global::System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return (this.Context.ApplicationInstance);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Server cacheability lets ASP.NET cache the output on the server only, while clients and
        // proxies are told not to cache it.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        // Default source; an isFor value overrides it, and "XLImp" is folded back to "Excel" so
        // both spellings mean the same to the handlers.
        source = "Excel";
        if (!string.IsNullOrEmpty(nvc["isFor"]))
        {
            source = nvc["isFor"].ToString();
            if (source == "XLImp") source = "Excel";
        }
        // A missing dispatch ends the request here: WriteToEnd calls Response.End, which aborts
        // the thread, so the switch below never sees a null dispatch.
        if (string.IsNullOrEmpty(nvc["dispatch"]))
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // The client code must already be in the session; a missing key makes ToString throw on
        // null, and the catch turns that into the same failure reply and ends the request.
        try
        {
            codeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
            WriteToEnd(json);
        }
        // Dispatch is matched lower-cased and trimmed, so "ExportErr " still routes to exporterr;
        // export3bintrst_mail shares the export3bintrst handler, which reads the raw dispatch
        // again to choose between download and mail.
        switch (nvc["dispatch"].ToLower().Trim())
        {
            case "createmismatch":
                createMismatch();
                break;
            case "detailmismatchadvance":
                DetailMisMatchAdvance();
                break;
            case "setselection":
                setSelectionToTransfer();
                break;
            case "mappingmarg":
                mappingmarg();
                break;
            case "savemargcrdr":
                savemargcrdr();
                break;
            case "getcrdrdata":
                getcrdrdata();
                break;
            case "exportbooktogstr9":
                exportBookToGSTR9();
                break;
            case "export3bintrst":
            case "export3bintrst_mail":
                export3bintrst();
                break;
            case "exportdwnchallan":
                ExportDwnChallan();
                break;
            case "get_gstnpaidchallanbulkfile":
                get_gstnPaidChallanBulkFile();
                break;
            case "cmprbooks_g1_3b":
                cmprbooks_g1_3b();
                break;
            case "exporterr":
                exporterr();
                break;
            default:
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url !\"}";
                WriteToEnd(json);
                break;
        }
    }
    /// <summary>
    /// Turns an HTML error table posted by the client into a two-column .xls sheet, a serial number
    /// and the text of each row's first cell, and writes it back as base64 text.
    /// </summary>
    private void exporterr()
    {
        #region Export Error List


        string htmlstring = "";
        // ReadingPostData URL-decodes the body, which turns every '+' into a space; putting '+'
        // back for each space restores the base64 characters before they are decoded.
        htmlstring = ReadingPostData();
        htmlstring = htmlstring.Replace(" ", "+");
        // The client sends URL-safe base64 where '_' stands for '/' and '-' for '+', so a payload
        // such as ab_c-d becomes ab/c+d before Convert.FromBase64String reads it as UTF-8 bytes.
        htmlstring = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(htmlstring.Replace("_", "/").Replace("-", "+")));
        HtmlAgilityPack.HtmlDocument htmldoc = new HtmlAgilityPack.HtmlDocument();
        htmldoc.LoadHtml(htmlstring);
        HtmlAgilityPack.HtmlNode htmltbl = null;

        // Only direct children of the document root are scanned, so the table has to sit at the
        // top level of the posted HTML; the first table found is used and the rest are ignored.
        for (int i = 0; i < htmldoc.DocumentNode.ChildNodes.Count; i++)
        {
            if (htmldoc.DocumentNode.ChildNodes[i].Name.ToString() == "table")
            {
                htmltbl = htmldoc.DocumentNode.ChildNodes[i];
                break;
            }
        }

        System.Data.DataTable dt = new DataTable();

        dt = getTableFromHTML(htmltbl);
        System.Data.DataSet ds = new System.Data.DataSet();
        ds.Merge(dt);
        // The parsed table is also written as XML to test.xml, resolved by Server.MapPath relative
        // to the page, and each call overwrites the previous copy.
        System.IO.File.WriteAllText(Server.MapPath("test.xml"), ds.GetXml());
        System.Drawing.Color blue = System.Drawing.Color.FromArgb(41, 117, 181);
        System.Drawing.Color skyblue = System.Drawing.Color.FromArgb(181, 199, 231);
        System.Drawing.Color orange = System.Drawing.Color.FromArgb(255, 217, 102);
        System.Drawing.Color white = System.Drawing.Color.White;
        System.Drawing.Color grey = System.Drawing.Color.FromArgb(212, 208, 200);
        // colcount is the number of styled columns (A and B); dc is the first data row, so parsed
        // row i lands on sheet row dc + i, putting row 0 on row 2 just under the header.
        int colcount = 2;
        int dc = 2;

        // irRow is passed to Worksheets[] as the sheet index, not used as a row number.
        int irRow = 1;


        int icnt = 0;

        NativeExcel.IWorkbook BR = NativeExcel.Factory.CreateWorkbook();

        BR.Worksheets.Add();
        BR.Worksheets[irRow].Cells["A1"].ColumnWidth = Convert.ToDouble(10);
        BR.Worksheets[irRow].Cells["B1"].ColumnWidth = Convert.ToDouble(115);

        BR.Worksheets[irRow].Cells["A1"].Value = "S.No.";
        BR.Worksheets[irRow].Cells["B1"].Value = "Error List";

        // Header row: bold, centred, shaded and boxed on every edge across columns A and B.
        BR.Worksheets[irRow].Range[1, 1, 1, colcount].Font.Bold = true;
        BR.Worksheets[irRow].Range[1, 1, 1, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        BR.Worksheets[irRow].Range[1, 1, 1, colcount].Interior.Color = skyblue;
        BR.Worksheets[irRow].Cells[1, 1, 1, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        BR.Worksheets[irRow].Cells[1, 1, 1, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        BR.Worksheets[irRow].Cells[1, 1, 1, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        BR.Worksheets[irRow].Cells[1, 1, 1, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Freezing below row 1 keeps the header visible while scrolling through a long error list.
        BR.Worksheets[irRow].SplitRow = 1;
        BR.Worksheets[irRow].FreezePanes = true;

        // Only the first column of each parsed row is written; any further columns
        // getTableFromHTML produced are ignored, and each data row gets borders and wrapped text
        // so long messages fit the wide column B.
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            System.Data.DataRow dr = dt.Rows[i];
            icnt = dc + i;

            BR.Worksheets[irRow].Cells["A" + icnt.ToString()].Value = (i + 1).ToString();
            BR.Worksheets[irRow].Cells["B" + icnt.ToString()].Value = dr[0].ToString();


            BR.Worksheets[irRow].Cells[icnt, 1, icnt, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            BR.Worksheets[irRow].Cells[icnt, 1, icnt, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            BR.Worksheets[irRow].Cells[icnt, 1, icnt, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            BR.Worksheets[irRow].Cells[icnt, 1, icnt, colcount].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
            BR.Worksheets[irRow].Range[icnt, 1, icnt, colcount].WrapText = true;
        }

        // The workbook is saved in the binary xlWorkbookNormal format into memory, copied into a
        // byte array and sent as base64 text; the caller has to decode it before saving it as a
        // file.
        if ((BR) != null)
        {
            System.IO.Stream sm = new MemoryStream();


            BR.SaveAs(sm, NativeExcel.XlFileFormat.xlWorkbookNormal);
            byte[] bt = new byte[sm.Length];
            sm.Position = 0;
            // A single Read fills the whole array because a MemoryStream returns all remaining
            // bytes at once when asked for its full length.
            sm.Read(bt, 0, (int)sm.Length);
            sm.Close();

            string str = Convert.ToBase64String(bt);

            Response.Clear();
            Response.Write(str);
            Response.End();

        }
        #endregion
    }
    /// <summary>
    /// Reads the whole request body as text and URL-decodes it, then rewrites the entity
    /// "&amp;amp;" as the word "and" and "&amp;nbsp;" as a space. Decoding runs first, so an
    /// encoded %26amp; also ends up as "and", and every '+' in the body becomes a space.
    /// </summary>
    private string ReadingPostData()
    {
        string result = "";
        using (System.IO.TextReader reader = new System.IO.StreamReader(Request.InputStream))
        {
            result = "";
            result = Server.UrlDecode(reader.ReadToEnd());
            result = result.Replace("&amp;", "and");
            result = result.Replace("&nbsp;", " ");
        }
        return result;
    }
    /// <summary>
    /// Flattens an HtmlAgilityPack table node into a DataTable named t. A tbody child restarts the
    /// scan inside it, each tr adds one row, and each td fills the next column, adding columns on
    /// demand. Cell text has &amp;nbsp; turned into spaces, runs of spaces collapsed and the ends
    /// trimmed. If that leaves nothing, a value attribute from a child element is used instead,
    /// which picks up input fields.
    /// </summary>
    DataTable getTableFromHTML(HtmlAgilityPack.HtmlNode tableNode)
    {
        DataTable dt = new DataTable("t");
        // One column exists from the start; more are added only when a wider row appears, so the
        // table ends as wide as its widest row.
        dt.Columns.Add();
        for (int i = 0; i < tableNode.ChildNodes.Count; i++)
        {
            HtmlAgilityPack.HtmlNode row = tableNode.ChildNodes[i];
            // On reaching tbody, tableNode is replaced by it and i is set to -1 so the loop's
            // increment restarts at the tbody's first child; rows after the tbody at the outer
            // level are then not visited.
            if (row.Name.Contains("tbody"))
            {
                tableNode = row;
                i = -1;
            }
            else if (row.Name.Contains("tr"))
            {
                // Each tr starts a new row with an empty first cell; its cell values are then
                // written into the last row of the table.
                dt.Rows.Add("");
                int tcolCount = 0;
                for (int j = 0; j < row.ChildNodes.Count; j++)
                {
                    HtmlAgilityPack.HtmlNode cell = row.ChildNodes[j];
                    if (cell.Name.Contains("td"))
                    {
                        tcolCount++;
                        while (dt.Columns.Count < tcolCount)
                            dt.Columns.Add();
                        var celldata = cell.InnerText.Replace("&nbsp;", " ");
                        // Repeats the replacement until no double space remains, so "a    b"
                        // shrinks to "a b".
                        while (celldata.Contains("  "))
                        {
                            celldata = celldata.Replace("  ", " ");
                        }
                        celldata = celldata.Trim();
                        // Empty text falls back to the first child's value attribute; if that is
                        // absent too, the loop below takes the value of the last child that has
                        // one.
                        if (celldata == "" && cell.FirstChild != null && cell.FirstChild.Attributes["value"] != null)
                            celldata = cell.FirstChild.Attributes["value"].Value;
                        if (celldata == "")
                        {
                            for (int k = 0; k < cell.ChildNodes.Count; k++)
                                if (cell.ChildNodes[k] != null && cell.ChildNodes[k].Attributes["value"] != null)
                                    celldata = cell.ChildNodes[k].Attributes["value"].Value;
                        }
                        dt.Rows[dt.Rows.Count - 1][tcolCount - 1] = celldata;

                        // A colspan moves the column counter on by span minus one so later cells
                        // keep their visual column: with <td colspan=3>a</td><td>b</td>, "a" goes
                        // to column 0, the counter reaches 3 and "b" lands in column 3, leaving
                        // columns 1 and 2 empty.
                        if (cell.Attributes.Contains("colspan"))
                        {
                            tcolCount += Convert.ToInt16(cell.Attributes["colspan"].Value) - 1;
                            while (dt.Columns.Count < tcolCount)
                                dt.Columns.Add();
                        }

                    }
                    else if (cell.Name.Contains("tr"))
                    {
                        // A tr found directly inside another tr becomes a row of its own, with its
                        // own column counter starting again at zero.
                        dt.Rows.Add("");

                        int tcolCount1 = 0;
                        for (int j1 = 0; j1 < cell.ChildNodes.Count; j1++)
                        {
                            HtmlAgilityPack.HtmlNode cell1 = cell.ChildNodes[j1];
                            if (cell1.Name.Contains("td"))
                            {
                                tcolCount1++;
                                while (dt.Columns.Count < tcolCount1)
                                    dt.Columns.Add();
                                var celldata = cell1.InnerText.Replace("&nbsp;", " ");
                                while (celldata.Contains("  "))
                                {
                                    celldata = celldata.Replace("  ", " ");
                                }
                                celldata = celldata.Trim();
                                if (celldata == "" && cell.FirstChild != null && cell.FirstChild.Attributes["value"] != null)
                                    celldata = cell.FirstChild.Attributes["value"].Value;
                                if (celldata == "")
                                {
                                    for (int k = 0; k < cell.ChildNodes.Count; k++)
                                        if (cell.ChildNodes[k] != null && cell.ChildNodes[k].Attributes["value"] != null)
                                            celldata = cell.ChildNodes[k].Attributes["value"].Value;
                                }
                                else if (celldata != "")
                                {
                                    // When the cell already has text, the children of this nested
                                    // row are searched for a select; inside it, the option that
                                    // carries a selected attribute is found and the inner text of
                                    // the node right after that option replaces the cell text. cek
                                    // stops each enclosing loop once a match is found.
                                    int k = 0; bool cek = false;
                                    while (k < cell.ChildNodes.Count)
                                    {
                                        if (cell.ChildNodes[k].Name == "select")
                                        {
                                            for (int c = 0; c < cell.ChildNodes[k].ChildNodes.Count; c++)
                                                if (cell.ChildNodes[k].ChildNodes[c].Name == "option")
                                                {
                                                    for (int a = 0; a < cell.ChildNodes[k].ChildNodes[c].Attributes.Count; a++)
                                                    {
                                                        if (cell.ChildNodes[k].ChildNodes[c].Attributes[a].Name == "selected")
                                                        {
                                                            celldata = cell.ChildNodes[k].ChildNodes[c].Attributes["value"].Value;
                                                            celldata = cell.ChildNodes[k].ChildNodes[c + 1].InnerText;
                                                            cek = true;
                                                            break;
                                                        }
                                                    }
                                                    if (cek) { break; }
                                                }
                                            if (cek) { break; }
                                        }
                                        k++;

                                    }

                                }

                                // The value goes into the last row at the position given by this
                                // nested row's own counter, tcolCount1 minus one.
                                dt.Rows[dt.Rows.Count - 1][tcolCount1 - 1] = celldata;
                            }

                            if (cell1.Attributes.Contains("colspan"))
                            {
                                tcolCount1 += Convert.ToInt16(cell1.Attributes["colspan"].Value) - 1;
                                while (dt.Columns.Count < tcolCount1)
                                    dt.Columns.Add();
                            }

                        }
                    }

                }
            }
        }

        // Columns are renamed C0, C1 and so on so callers read them by position; exporterr reads
        // only C0.
        for (int i = 0; i < dt.Columns.Count; i++)
            dt.Columns[i].ColumnName = "C" + i.ToString();
        return dt;
    }
    /// <summary>
    /// Builds a one-sheet .xls comparing, for each month or quarter of a financial year, three sets
    /// of outward-supply totals (Books, GSTR1, GSTR3B) for taxable value, IGST, CGST and SGST, then
    /// adds year totals. The bytes are stored in the session and sent back as base64.
    /// </summary>
    private void cmprbooks_g1_3b()
    {
        json = "";
        try
        {
            DataSet dsCond = new DataSet();
            // This procedure's result supplies the GSTR3B figures, filtered later by pointnm,
            // mst_id and month; the period "3", form "2A" and supply type "out" values are fixed
            // regardless of the request.
            string spcon = "usp_gst_Gstr_3B_cmprG1";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action", "get_totsumm_g3b_g1_tillmnth_QRMP");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@year", nvc["finyear"].ToString());
            dicParam.Add("@period", "3");
            dicParam.Add("@frmno", "2A");
            dicParam.Add("@supply_type", "out");

            //Prepare Parameter and data
            strParm = "";
            // Flattens dicParam into the tilde-joined name list and a parallel value array: here
            // strParm becomes "@action~@codeno~@year~@period~@frmno~@supply_type" and strData[i]
            // holds the value for the i-th name.
            string[] strData = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> kv in dicParam)
            {
                if (strParm == "") strParm = kv.Key.ToString(); else strParm = strParm + "~" + kv.Key.ToString();
                strData[lpi] = kv.Value;
                lpi++;
            }
            //execute procedure
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(nvc["finyear"].ToString()));
            // finyear selects the year of the connection; a non-numeric finyear throws before this
            // call and ends in the generic E01 reply from the catch.
            dsCond = dcngst.FillDataset(spcon, strParm, strData);

            System.Drawing.Color blue = System.Drawing.Color.FromArgb(41, 117, 181);
            System.Drawing.Color skyblue = System.Drawing.Color.FromArgb(181, 199, 231);
            System.Drawing.Color orange = System.Drawing.Color.FromArgb(255, 217, 102);
            System.Drawing.Color white = System.Drawing.Color.White;
            System.Drawing.Color grey = System.Drawing.Color.FromArgb(212, 208, 200);

            string nar;
            // Six columns: period, form label, taxable value and the three tax heads, matching the
            // headings written on row 5.
            int colcount = 6;
            int frmno = 1;
            int dc = 1;
            NativeExcel.IWorkbook BR = NativeExcel.Factory.CreateWorkbook();

            BR.Worksheets.Add();
            BR.Worksheets[frmno].Name = "Month wise sales";

            //Query for Client
            Coffice org = new Coffice();
            // The client row supplies businessnm, which is shown together with the code in row 3
            // as name(code).
            DataRow rr = org.GetClientDetailDro("Name", codeNo, 0);
            string cName = Convert.ToString(rr["businessnm"]);
            string hdrname = "";
            hdrname = "SALES/ OUTWARD SUPPLIES";
            nar = "A1";
            BR.Worksheets[frmno].Cells.Font.Name = "Arial";
            BR.Worksheets[frmno].Cells.Font.Size = 10;
            BR.Worksheets[frmno].Cells[nar].Value = hdrname;
            BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
            BR.Worksheets[frmno].Range[1, 1, 1, colcount].Merge();

            // Row 2 shows the year span, so finyear 2023 gives "Financial Year :-2023-2024".
            hdrname = "Financial Year :-" + nvc["finyear"].ToString() + "-" + (Convert.ToInt32(nvc["finyear"].ToString()) + 1);
            nar = "A2";
            BR.Worksheets[frmno].Cells.Font.Name = "Arial";
            BR.Worksheets[frmno].Cells.Font.Size = 10;
            BR.Worksheets[frmno].Cells[nar].Value = hdrname;
            BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
            BR.Worksheets[frmno].Range[2, 1, 2, colcount].Merge();

            hdrname = cName + "(" + codeNo + ")";
            nar = "A3";
            BR.Worksheets[frmno].Cells.Font.Name = "Arial";
            BR.Worksheets[frmno].Cells.Font.Size = 10;
            BR.Worksheets[frmno].Cells[nar].Value = hdrname;
            BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
            BR.Worksheets[frmno].Range[3, 1, 3, colcount].Merge();

            BR.Worksheets[frmno].Cells["A5"].ColumnWidth = Convert.ToDouble(25);
            BR.Worksheets[frmno].Cells["B5"].ColumnWidth = Convert.ToDouble(15);
            BR.Worksheets[frmno].Cells["C5"].ColumnWidth = Convert.ToDouble(18);
            BR.Worksheets[frmno].Cells["D5"].ColumnWidth = Convert.ToDouble(18);
            BR.Worksheets[frmno].Cells["E5"].ColumnWidth = Convert.ToDouble(18);
            BR.Worksheets[frmno].Cells["F5"].ColumnWidth = Convert.ToDouble(18);

            BR.Worksheets[frmno].Cells["A5"].Value = "Period";
            BR.Worksheets[frmno].Cells["B5"].Value = "Form";
            BR.Worksheets[frmno].Cells["C5"].Value = "Taxable supplies";
            BR.Worksheets[frmno].Cells["D5"].Value = "IGST";
            BR.Worksheets[frmno].Cells["E5"].Value = "CGST";
            BR.Worksheets[frmno].Cells["F5"].Value = "SGST";
            BR.Worksheets[frmno].Range[5, 1, 5, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
            BR.Worksheets[frmno].Range[5, 1, 5, colcount].Font.Bold = true;
            BR.Worksheets[frmno].Range[5, 1, 5, colcount].Interior.Color = skyblue;


            // Rows 1 to 5, the titles and column headings, stay frozen while scrolling.
            BR.Worksheets[frmno].SplitRow = 5;
            BR.Worksheets[frmno].FreezePanes = true;

            // Periods run in financial-year order from April (4) to March (03); mnths is aligned
            // index for index with periods, and the leading zero in "01" does no harm because each
            // entry is parsed with TryParse.
            string[] periods = "4,5,6,7,8,9,10,11,12,01,02,03".Split(',');
            string[] mnths = "April,May,June,July,August,September,October,November,December,January,Feburary,March".Split(',');
            // tot1 to tot4 accumulate the Books line, tot5 to tot8 the GSTR1 line and tot9 to
            // tot12 the GSTR3B line over the whole year, each ordered taxable, IGST, CGST, SGST.
            decimal tot1 = 0, tot2 = 0, tot3 = 0, tot4 = 0, tot5 = 0, tot6 = 0, tot7 = 0, tot8 = 0, tot9 = 0, tot10 = 0, tot11 = 0, tot12 = 0;
            Int32 fy = Convert.ToInt32(nvc["finyear"].ToString());
            dataConnSQL dobj = new dataConnSQL(DB.ID, fy);

            //get frequency
            string q1 = "M", q2 = "M", q3 = "M", q4 = "M";
            // Each quarter counts as monthly ('M') unless tbl_gst_ginfo marks it 'Q'; isnull
            // treats a missing setting as monthly, and without a row all four stay 'M'. codeNo
            // passes through SqlQuote before it is placed in the text.
            DataSet dsf = dobj.FillDataset("select isnull(Qtr1Opt,'M') as Qtr1Opt,isnull(Qtr2Opt,'M') as Qtr2Opt,isnull(Qtr3Opt,'M') as Qtr3Opt,isnull(Qtr4Opt,'M') as Qtr4Opt from tbl_gst_ginfo where codeno='" + SqlQuote(codeNo) + "'", CommandType.Text);
            if (dsf.Tables[0].Rows.Count > 0)
            {
                q1 = dsf.Tables[0].Rows[0]["Qtr1Opt"].ToString();
                q2 = dsf.Tables[0].Rows[0]["Qtr2Opt"].ToString();
                q3 = dsf.Tables[0].Rows[0]["Qtr3Opt"].ToString();
                q4 = dsf.Tables[0].Rows[0]["Qtr4Opt"].ToString();
            }
            // Period blocks start on row 6, one below the column headings.
            dc = 6;
            for (Int32 pi = 0; pi < periods.Length; pi++)
            {
                Int32 per = 0;
                Int32.TryParse(periods[pi].ToString(), out per);
                string monthName = mnths[pi].ToString();
                // pd is the number of months summed into this block: 1 for a monthly period, or 3
                // for a quarter, in which case the label becomes the quarter's month range.
                Int32 pd = 1;
                if (per >= 4 && per <= 6 && q1 == "Q")
                {
                    pd = 3;
                    monthName = "April-June";
                }
                if (per >= 7 && per <= 9 && q2 == "Q")
                {
                    pd = 3;
                    monthName = "July-September";
                }
                if (per >= 10 && per <= 12 && q3 == "Q")
                {
                    pd = 3;
                    monthName = "October-December";
                }
                if (per >= 1 && per <= 3 && q4 == "Q")
                {
                    pd = 3;
                    monthName = "January-March";
                }
                //Gstr 1 Books
                dobj.FillDataset("usp_gst_XL_AnnualGSTR1", "@QType~@codeno~@period~@FORMNO~@gstjson~@showopt~@supply_type~@finyear~@ReportFlag", new object[] { "", codeNo, "13", "1", "", "ShowCP", "out", nvc["finyear"].ToString(), 0 });
                decimal bk_tot1 = new decimal(0),
                    bk_tot2 = new decimal(0),
                    bk_tot3 = new decimal(0),
                    bk_tot4 = new decimal(0),
                    bk_tot5 = new decimal(0),
                    bk_tot6 = new decimal(0),
                    bk_tot7 = new decimal(0),
                    bk_tot8 = new decimal(0),
                    g1_tot1 = new decimal(0),
                    g1_tot2 = new decimal(0),
                    g1_tot3 = new decimal(0),
                    g1_tot4 = new decimal(0);
                // Sums the months of the block. For a quarterly April-June, pi is 0 and mi runs 0
                // to 2, reading periods[0..2] = 4, 5, 6; each month calls the procedure with
                // @filterPrd set to that month and adds up its saletot row.
                for (Int32 mi = 0; mi < pd; mi++)
                {
                    Int32.TryParse(periods[pi + mi].ToString(), out per);
                    DataSet dsPeriod = dobj.FillDataset("usp_gst_XL_AnnualGSTR1", "@QType~@codeno~@period~@FORMNO~@gstjson~@showopt~@supply_type~@finyear~@ReportFlag~@filterPrd", new object[] { "", codeNo, "13", "1", "", "ShowCP", "out", nvc["finyear"].ToString(), 1, per.ToString() });
                    DataView dv = dsPeriod.Tables[0].DefaultView;
                    // Only the saletot row is read: the us_ columns feed the Books line and the
                    // db_ttl_ columns the GSTR1 line. A value that does not parse counts as 0
                    // because TryParse leaves tempnum at zero.
                    dv.RowFilter = "sec_nm='saletot'";
                    if (dv.Count > 0)
                    {
                        decimal tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["us_tax"].ToString(), out tempnum);
                        bk_tot1 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["us_igst"].ToString(), out tempnum);
                        bk_tot2 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["us_cgst"].ToString(), out tempnum);
                        bk_tot3 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["us_sgst"].ToString(), out tempnum);
                        bk_tot4 += tempnum;

                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["db_ttl_tax"].ToString(), out tempnum);
                        g1_tot1 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["db_ttl_igst"].ToString(), out tempnum);
                        g1_tot2 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["db_ttl_cgst"].ToString(), out tempnum);
                        g1_tot3 += tempnum;
                        tempnum = new decimal(0);
                        decimal.TryParse(dv[0]["db_ttl_sgst"].ToString(), out tempnum);
                        g1_tot4 += tempnum;

                        //GSTR3B
                        dv = dsCond.Tables[0].DefaultView;
                        // GSTR3B amounts come from the dataset fetched at the start, filtered to
                        // the 3B3_1 rows of the current month; this lookup sits inside the saletot
                        // branch, so a month without a saletot row adds no GSTR3B amounts either.
                        dv.RowFilter = "pointnm='GSTR3B' and mst_id='3B3_1' and period=" + per.ToString();
                        if (dv.Count > 0)
                        {
                            tempnum = new decimal(0);
                            decimal.TryParse(dv[0]["tot_txval"].ToString(), out tempnum);
                            bk_tot5 += tempnum;
                            tempnum = new decimal(0);
                            decimal.TryParse(dv[0]["igst"].ToString(), out tempnum);
                            bk_tot6 += tempnum;
                            tempnum = new decimal(0);
                            decimal.TryParse(dv[0]["cgst"].ToString(), out tempnum);
                            bk_tot7 += tempnum;
                            tempnum = new decimal(0);
                            decimal.TryParse(dv[0]["sgst"].ToString(), out tempnum);
                            bk_tot8 += tempnum;
                        }
                    }
                }
                // After a quarter, pi moves on two more so the loop's own increment lands on the
                // next quarter's first month: April-June at index 0 continues at index 3, July.
                if (pd == 3) { pi++; pi++; }
                // Each block fills three rows (Books, GSTR1, GSTR3B) and the period name appears
                // only on the Books row.
                BR.Worksheets[frmno].Cells["A" + dc.ToString()].Value = monthName;
                BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "Books";
                BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = bk_tot1.ToString();
                BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = bk_tot2.ToString();
                BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = bk_tot3.ToString();
                BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = bk_tot4.ToString();

                dc++;
                BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "GSTR1";
                BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = g1_tot1.ToString();
                BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = g1_tot2.ToString();
                BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = g1_tot3.ToString();
                BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = g1_tot4.ToString();
                dc++;
                BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "GSTR3B";
                BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = bk_tot5.ToString();
                BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = bk_tot6.ToString();
                BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = bk_tot7.ToString();
                BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = bk_tot8.ToString();

                // Adds this block into the year totals; copying through temp does not change the
                // result.
                decimal temp = new decimal(0); temp = bk_tot1; tot1 += temp;
                temp = new decimal(0); temp = bk_tot2; tot2 += temp;
                temp = new decimal(0); temp = bk_tot3; tot3 += temp;
                temp = new decimal(0); temp = bk_tot4; tot4 += temp;
                temp = new decimal(0); temp = g1_tot1; tot5 += temp;
                temp = new decimal(0); temp = g1_tot2; tot6 += temp;
                temp = new decimal(0); temp = g1_tot3; tot7 += temp;
                temp = new decimal(0); temp = g1_tot4; tot8 += temp;
                temp = new decimal(0); temp = bk_tot5; tot9 += temp;
                temp = new decimal(0); temp = bk_tot6; tot10 += temp;
                temp = new decimal(0); temp = bk_tot7; tot11 += temp;
                temp = new decimal(0); temp = bk_tot8; tot12 += temp;
                // Two increments: one past the GSTR3B row and one for a blank separator row. With
                // all twelve months monthly, the blocks fill rows 6 to 53 and dc ends at 54, where
                // the totals start.
                dc++;
                dc++;
            }
            // sl_nt keeps the first totals row so the three total rows can be bolded together.
            int sl_nt = dc;
            BR.Worksheets[frmno].Cells["A" + dc.ToString()].Value = "Net reportable Turnover";
            BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "Books";
            BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = tot1.ToString();
            BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = tot2.ToString();
            BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = tot3.ToString();
            BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = tot4.ToString();

            dc++;
            BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "GSTR1";
            BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = tot5.ToString();
            BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = tot6.ToString();
            BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = tot7.ToString();
            BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = tot8.ToString();
            dc++;
            BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = "GSTR3B";
            BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = tot9.ToString();
            BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = tot10.ToString();
            BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = tot11.ToString();
            BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = tot12.ToString();

            BR.Worksheets[frmno].Range[sl_nt, 1, dc, colcount].Font.Bold = true;
            // Amounts from row 6 down in columns C to F are right-aligned; they are written as
            // strings from decimal.ToString.
            BR.Worksheets[frmno].Range[6, 3, dc, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
            byte[] bt = null;
            if ((BR) != null)
            {
                System.IO.Stream sm = new MemoryStream();
                BR.SaveAs(sm, NativeExcel.XlFileFormat.xlWorkbookNormal);
                bt = new byte[sm.Length];
                sm.Position = 0;
                sm.Read(bt, 0, (int)sm.Length);
                sm.Close();

                string str = Convert.ToBase64String(bt);
                // The same bytes are also stored in the session under sFilename, sXLVal and
                // ExcelExcel before the base64 text is sent.
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bt;
                Response.Clear();
                Response.Write(str);
                Response.End();

            }
        }
        catch (Exception)
        {
            // Any failure is reported as the plain text E01 message, not JSON. Response.End inside
            // the try raises a thread abort that this catch also receives, but the runtime raises
            // it again when the catch ends, so a reply already written stands.
            json = "E01 There is no record available to print";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Returns the stored paid-challan JSON of the current client from
    /// ~/tempdata/ChallanRegister/GST/{codeNo}/ChallanPaidJSON.json, creating each folder of that
    /// chain first if it is missing.
    /// </summary>
    private void get_gstnPaidChallanBulkFile()
    {
        string data = "File Not Exists";
        try
        {
            if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister")))
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister"));
            if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST")))
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST"));
            if (!System.IO.Directory.Exists(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST/" + codeNo)))
                System.IO.Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST/" + codeNo));
            if (File.Exists(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST/" + codeNo + "/ChallanPaidJSON.json")))
            {
                data = File.ReadAllText(HttpContext.Current.Server.MapPath("~/tempdata/ChallanRegister/GST/" + codeNo + "/ChallanPaidJSON.json"));
                // An empty file is sent as an empty string value. Otherwise the file content is
                // placed raw as the data value, so the file must itself hold valid JSON for the
                // reply to parse.
                if (data.Length == 0)
                    json = "{ \"status\":\"success\", \"data\":\"" + data + "\" }";
                else
                    json = "{\"status\":\"success\",\"data\":" + data + "}";
            }
            else
                json = "{\"status\":\"NoFile\",\"data\":\"" + data + "\" }";
        }
        catch (Exception er)
        {
            json = "{\"status\":\"failed\",\"data\":\"" + er.Message.ToString() + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Builds a "Challan Report" sheet from challan rows posted as a JSON DataSet in the request
    /// body, then either returns it as base64 or hands control to the mailer.
    /// </summary>
    private void ExportDwnChallan()
    {
        json = "";
        try
        {
            // With retpath bulkChallanImp.htm and no session code, the code is taken from the
            // codeno request value and saved in the session; codeNo is then refreshed from the
            // session.
            if (!string.IsNullOrEmpty(nvc["retpath"]))
            {
                if (nvc["retpath"].ToString() == "bulkChallanImp.htm" && Session["GstCodeNo"] == null)
                    Session["GstCodeNo"] = nvc["codeno"];
                codeNo = Session["GstCodeNo"].ToString();
            }
            string xvalue = "";
            using (Stream receiveStream = Request.InputStream)             //to get jsondata and parse
            {
                using (var reader = new StreamReader(receiveStream))
                {
                    xvalue = reader.ReadToEnd();
                }
            }
            DataSet jdata = new DataSet();
            // The body must be a JSON object whose first table holds the challans with columns
            // cpin, total_amt, payment_mod, chln_exp_dt, payment_dt, TaxPeriod and TaxYear; a
            // missing column makes the row indexer throw, and the reply is a failed JSON.
            jdata = JsonConvert.DeserializeObject<DataSet>(xvalue);
            System.Drawing.Color blue = System.Drawing.Color.FromArgb(41, 117, 181);
            System.Drawing.Color skyblue = System.Drawing.Color.FromArgb(181, 199, 231);
            System.Drawing.Color orange = System.Drawing.Color.FromArgb(255, 217, 102);
            System.Drawing.Color white = System.Drawing.Color.White;
            System.Drawing.Color grey = System.Drawing.Color.FromArgb(212, 208, 200);

            //creating excel

            NativeExcel.IWorkbook BR = NativeExcel.Factory.CreateWorkbook();
            // Eight columns, from serial number to tax year; dr is the first data row, directly
            // under the heading on row 3.
            int colcount = 8;
            int dr = 4;
            int frmno = 1;
            int dc = 1;
            // With no rows, no sheet is added, yet the workbook is still saved and returned.
            if (jdata.Tables[0].Rows.Count > 0)
            {
                BR.Worksheets.Add();
                BR.Worksheets[frmno].Name = "Challan Report";

                //Query for Client
                Coffice org = new Coffice();
                DataRow fr = org.GetClientDetailDro("Name", codeNo, 0);
                string cName = Convert.ToString(fr["businessnm"]);
                string hdrname = "", nar;
                hdrname = "Challan Report";
                nar = "A1";
                BR.Worksheets[frmno].Cells.Font.Name = "Arial";
                BR.Worksheets[frmno].Cells.Font.Size = 10;
                BR.Worksheets[frmno].Cells[nar].Value = hdrname;
                BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
                BR.Worksheets[frmno].Range[1, 1, 1, 8].Merge();

                hdrname = cName + "(" + codeNo + ")";
                nar = "A2";
                BR.Worksheets[frmno].Cells.Font.Name = "Arial";
                BR.Worksheets[frmno].Cells.Font.Size = 10;
                BR.Worksheets[frmno].Cells[nar].Value = hdrname;
                BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
                BR.Worksheets[frmno].Range[2, 1, 2, 8].Merge();

                BR.Worksheets[frmno].Cells["A3"].ColumnWidth = Convert.ToDouble(10);
                BR.Worksheets[frmno].Cells["B3"].ColumnWidth = Convert.ToDouble(15);
                BR.Worksheets[frmno].Cells["C3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["D3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["E3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["F3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["G3"].ColumnWidth = Convert.ToDouble(15);
                BR.Worksheets[frmno].Cells["H3"].ColumnWidth = Convert.ToDouble(15);


                BR.Worksheets[frmno].Cells["A3"].Value = "SNo";
                BR.Worksheets[frmno].Cells["B3"].Value = "Cpin";
                BR.Worksheets[frmno].Cells["C3"].Value = "Total Amount";
                BR.Worksheets[frmno].Cells["D3"].Value = "Payment Mode";
                BR.Worksheets[frmno].Cells["E3"].Value = "Challan Expiry Date";
                BR.Worksheets[frmno].Cells["F3"].Value = "Payment Date";
                BR.Worksheets[frmno].Cells["G3"].Value = "Tax Period";
                BR.Worksheets[frmno].Cells["H3"].Value = "Tax Year";
                BR.Worksheets[frmno].Range[3, 1, 3, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Range[3, 1, 3, colcount].Font.Bold = true;
                BR.Worksheets[frmno].Range[3, 1, 3, colcount].Interior.Color = skyblue;

                BR.Worksheets[frmno].SplitRow = 3;
                BR.Worksheets[frmno].FreezePanes = true;
                for (int i = 0; i < jdata.Tables[0].Rows.Count; i++)
                {
                    DataRow drr = jdata.Tables[0].Rows[i];
                    // Challan i goes to sheet row 4 + i, so the first challan sits on row 4.
                    dc = dr + i;

                    BR.Worksheets[frmno].Cells["A" + dc.ToString()].Value = (i + 1).ToString();
                    if (drr["cpin"] != null)
                        BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = drr["cpin"].ToString();

                    // total_amt is formatted with the hi-IN culture, giving Indian digit grouping:
                    // 1234567.5 becomes "12,34,567.50". An empty value leaves the cell blank.
                    if (!string.IsNullOrEmpty(drr["total_amt"].ToString()))
                        BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = Convert.ToDecimal(drr["total_amt"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));

                    if (drr["payment_mod"] != null)
                        BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = drr["payment_mod"].ToString();

                    if (drr["chln_exp_dt"] != null)
                        BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = drr["chln_exp_dt"].ToString();

                    if (drr["payment_dt"] != null)
                        BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = drr["payment_dt"].ToString();

                    if (drr["TaxPeriod"] != null)
                        BR.Worksheets[frmno].Cells["G" + dc.ToString()].Value = drr["TaxPeriod"].ToString();

                    if (drr["TaxYear"] != null)
                        BR.Worksheets[frmno].Cells["H" + dc.ToString()].Value = drr["TaxYear"].ToString();

                    // Only column C, the amount, is right-aligned on each data row.
                    BR.Worksheets[frmno].Range[dc, 3, dc, 3].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                }
            }
            byte[] bt = null;
            if ((BR) != null)
            {
                System.IO.Stream sm = new MemoryStream();
                BR.SaveAs(sm, NativeExcel.XlFileFormat.xlWorkbookNormal);
                bt = new byte[sm.Length];
                sm.Position = 0;
                sm.Read(bt, 0, (int)sm.Length);
                sm.Close();
                json = Convert.ToBase64String(bt);
            }
            // The raw dispatch value is compared as sent, case included. On the mail path, the
            // MailUtil is stored in Session["Co_Mail"] before Redirect is called with the retpath
            // page, or UserCredentials.htm when there is none.
            if (nvc["dispatch"].ToString() == "exportdwnchallan_mail")
            {
                EvraNia.CoMailer.MailUtil MU = new EvraNia.CoMailer.MailUtil(codeNo);
                string emailBody = getCompnameWithGSTN(codeNo) + " : Kindly find attachment of GST Challan";
                string subject = "GST Challan downloaded";
                MU.Subject = subject;
                MU.Header = "Dear Sir/Madam,";
                MU.Body = emailBody;
                MU.Footer = "By BrineVik";
                MU.MailFrom = "BrineVik";
                Session["Co_Mail"] = MU;
                if (!string.IsNullOrEmpty(nvc["retpath"]))
                    MU.Redirect("~/BrineVik/" + nvc["retpath"].ToString(), "~/BrineVik/" + nvc["retpath"].ToString(), -1, "");
                else
                    MU.Redirect("~/BrineVik/UserCredentials.htm", "~/BrineVik/UserCredentials.htm", -1, "");
            }
            else
            {
                // Download path: the base64 text is written and Response.End stops the request
                // here.
                Response.Clear();
                Response.Write(Convert.ToBase64String(bt));
                Response.End();
            }
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Builds an interest calculation sheet from usp_gst_g3bIntrst_reports, whose first table holds
    /// one row per return period and whose second holds a totals row. It returns the sheet as
    /// base64, or passes control to the mailer when dispatch is export3bintrst_mail.
    /// </summary>
    private void export3bintrst()
    {
        // finyear, FormNo and isonNet must all be present; a missing one ends the request before
        // any query runs.
        checkMendatoryValues("finyear", "FormNo", "isonNet");

        json = "";
        try
        {
            DataSet dsCond = new DataSet();
            string spcon = "usp_gst_g3bIntrst_reports";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action", "get_ConsointrstXL");
            dicParam.Add("@codeno", codeNo.ToString());
            dicParam.Add("@year", nvc["finyear"].ToString());
            dicParam.Add("@isonNet", nvc["isonNet"].ToString());
            dicParam.Add("@FormNo", nvc["FormNo"].ToString());

            //Prepare Parameter and data
            strParm = "";
            // Flattened the same way as in cmprbooks_g1_3b: strParm becomes
            // "@action~@codeno~@year~@isonNet~@FormNo", with strData in the same order.
            string[] strData = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> kv in dicParam)
            {
                if (strParm == "") strParm = kv.Key.ToString(); else strParm = strParm + "~" + kv.Key.ToString();
                strData[lpi] = kv.Value;
                lpi++;
            }
            //execute procedure
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(nvc["finyear"].ToString()));
            dsCond = dcngst.FillDataset(spcon, strParm, strData);
            System.Drawing.Color blue = System.Drawing.Color.FromArgb(41, 117, 181);
            System.Drawing.Color skyblue = System.Drawing.Color.FromArgb(181, 199, 231);
            System.Drawing.Color orange = System.Drawing.Color.FromArgb(255, 217, 102);
            System.Drawing.Color white = System.Drawing.Color.White;
            System.Drawing.Color grey = System.Drawing.Color.FromArgb(212, 208, 200);

            //creating excel

            NativeExcel.IWorkbook BR = NativeExcel.Factory.CreateWorkbook();
            // Thirteen columns: period, due date, filing date, days, four tax-due columns, the
            // rate and four interest columns; dr is the first data row, under the two heading
            // rows.
            int colcount = 13;
            int dr = 5;
            int frmno = 1;
            int dc = 1;
            string fy = nvc["finyear"].ToString();
            string y1 = "-";
            // fy1 spells the full year span for the title, so finyear 2023 gives "2023-2024".
            int k = Convert.ToInt32(nvc["finyear"].ToString()) + 1;
            string fy1 = fy + y1 + k;
            // With an empty first table, no sheet is added, yet the workbook is still saved and
            // sent.
            if (dsCond.Tables[0].Rows.Count > 0)
            {
                BR.Worksheets.Add();
                BR.Worksheets[frmno].Name = "Interest Report";

                //Query for Client
                Coffice org = new Coffice();
                DataRow fr = org.GetClientDetailDro("Name", codeNo, 0);
                string cName = Convert.ToString(fr["businessnm"]);
                string hdrname = "", nar;
                hdrname = "Interest Calculation Report For F.Y. " + fy1;
                nar = "A1";
                BR.Worksheets[frmno].Cells.Font.Name = "Arial";
                BR.Worksheets[frmno].Cells.Font.Size = 10;
                BR.Worksheets[frmno].Cells[nar].Value = hdrname;
                BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
                BR.Worksheets[frmno].Range[1, 1, 1, 13].Merge();

                hdrname = cName + "(" + codeNo + ")";
                nar = "A2";
                BR.Worksheets[frmno].Cells.Font.Name = "Arial";
                BR.Worksheets[frmno].Cells.Font.Size = 10;
                BR.Worksheets[frmno].Cells[nar].Value = hdrname;
                BR.Worksheets[frmno].Cells[nar].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
                BR.Worksheets[frmno].Range[2, 1, 2, 13].Merge();

                BR.Worksheets[frmno].Cells["A3"].ColumnWidth = Convert.ToDouble(15);
                BR.Worksheets[frmno].Cells["B3"].ColumnWidth = Convert.ToDouble(15);
                BR.Worksheets[frmno].Cells["C3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["D3"].ColumnWidth = Convert.ToDouble(10);
                BR.Worksheets[frmno].Cells["E3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["F3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["G3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["H3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["I3"].ColumnWidth = Convert.ToDouble(15);
                BR.Worksheets[frmno].Cells["J3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["K3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["L3"].ColumnWidth = Convert.ToDouble(18);
                BR.Worksheets[frmno].Cells["M3"].ColumnWidth = Convert.ToDouble(18);


                BR.Worksheets[frmno].Cells["A3"].Value = "Period";
                BR.Worksheets[frmno].Cells["B3"].Value = "Due Date";
                BR.Worksheets[frmno].Cells["C3"].Value = "Return Filing Date";
                BR.Worksheets[frmno].Cells["D3"].Value = "No. of Days";
                BR.Worksheets[frmno].Cells["E3"].Value = "Tax due (Gross / Net tax liability)";
                BR.Worksheets[frmno].Cells["F3"].Value = "Tax due (Gross / Net tax liability)";
                BR.Worksheets[frmno].Cells["G3"].Value = "Tax due (Gross / Net tax liability)";
                BR.Worksheets[frmno].Cells["H3"].Value = "Tax due (Gross / Net tax liability)";
                BR.Worksheets[frmno].Cells["I3"].Value = "Interest rate";
                BR.Worksheets[frmno].Cells["J3"].Value = "Interest";
                BR.Worksheets[frmno].Cells["K3"].Value = "Interest";
                BR.Worksheets[frmno].Cells["L3"].Value = "Interest";
                BR.Worksheets[frmno].Cells["M3"].Value = "Interest";
                // E3:H3 and J3:M3 are merged into group headings over their four tax columns. The
                // merged cell shows its top-left value, so E3 and J3 are set again after merging.
                BR.Worksheets[frmno].Range[3, 5, 3, 8].Merge();
                BR.Worksheets[frmno].Range[3, 5, 3, 8].WrapText = true;
                BR.Worksheets[frmno].Range[3, 5, 3, 8].Autofit();
                BR.Worksheets[frmno].Range[3, 5, 3, 8].Font.Bold = true;
                BR.Worksheets[frmno].Cells["E3"].Value = "Tax due (Gross / Net tax liability)";
                BR.Worksheets[frmno].Range[3, 10, 3, 13].Merge();
                BR.Worksheets[frmno].Range[3, 10, 3, 13].WrapText = true;
                BR.Worksheets[frmno].Range[3, 10, 3, 13].Autofit();
                BR.Worksheets[frmno].Range[3, 10, 3, 13].Font.Bold = true;
                BR.Worksheets[frmno].Cells["J3"].Value = "Interest";

                BR.Worksheets[frmno].Range[3, 1, 3, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
                BR.Worksheets[frmno].Cells["A4"].Value = "";
                BR.Worksheets[frmno].Cells["B4"].Value = "";
                BR.Worksheets[frmno].Cells["C4"].Value = "";
                BR.Worksheets[frmno].Cells["D4"].Value = "";
                BR.Worksheets[frmno].Cells["E4"].Value = "IGST";
                BR.Worksheets[frmno].Cells["F4"].Value = "CGST";
                BR.Worksheets[frmno].Cells["G4"].Value = "SGST";
                BR.Worksheets[frmno].Cells["H4"].Value = "Total";
                BR.Worksheets[frmno].Cells["I4"].Value = "";
                BR.Worksheets[frmno].Cells["J4"].Value = "IGST";
                BR.Worksheets[frmno].Cells["K4"].Value = "CGST";
                BR.Worksheets[frmno].Cells["L4"].Value = "SGST";
                BR.Worksheets[frmno].Cells["M4"].Value = "Total";
                BR.Worksheets[frmno].Cells[nar].Font.Bold = true;
                BR.Worksheets[frmno].Range[3, 1, 4, colcount].Font.Bold = true;
                // Rows 1 to 4, the titles and both heading rows, stay frozen.
                BR.Worksheets[frmno].SplitRow = 4;
                BR.Worksheets[frmno].FreezePanes = true;
                for (int i = 0; i < dsCond.Tables[0].Rows.Count; i++)
                {
                    DataRow eg = dsCond.Tables[0].Rows[i];
                    // Period rows start on row 5: row i of the first table goes to sheet row 5 +
                    // i.
                    dc = dr + i;
                    BR.Worksheets[frmno].Cells["A" + dc.ToString()].Value = eg["period_nm"].ToString();
                    if (eg["dueDate"] != null)
                        BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = eg["dueDate"].ToString();
                    if (eg["FilingDate"] != null)
                        BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = eg["FilingDate"].ToString();
                    if (eg["noofdays"] != null)
                        BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = eg["noofdays"].ToString();
                    // Amounts are written only when not empty, formatted with hi-IN grouping
                    // (250000 gives "2,50,000.00"); a value that is not a decimal throws, and the
                    // whole export is reported as failed.
                    if (!string.IsNullOrEmpty(eg["igst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = Convert.ToDecimal(eg["igst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["cgst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = Convert.ToDecimal(eg["cgst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["sgst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["G" + dc.ToString()].Value = Convert.ToDecimal(eg["sgst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["total_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["H" + dc.ToString()].Value = Convert.ToDecimal(eg["total_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (eg["intrate"] != null)
                        BR.Worksheets[frmno].Cells["I" + dc.ToString()].Value = eg["intrate"].ToString();
                    if (!string.IsNullOrEmpty(eg["igst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["J" + dc.ToString()].Value = Convert.ToDecimal(eg["igst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["cgst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["K" + dc.ToString()].Value = Convert.ToDecimal(eg["cgst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["sgst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["L" + dc.ToString()].Value = Convert.ToDecimal(eg["sgst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(eg["total_int"].ToString()))
                        BR.Worksheets[frmno].Cells["M" + dc.ToString()].Value = Convert.ToDecimal(eg["total_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    BR.Worksheets[frmno].Range[dc, 5, dc, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                }
                // The second table's first row is the totals line, placed right after the last
                // period row: with 12 periods on rows 5 to 16 it lands on row 17.
                if (dsCond.Tables[1].Rows.Count > 0)
                {
                    DataRow reg = dsCond.Tables[1].Rows[0];
                    dc = dr + dsCond.Tables[0].Rows.Count;
                    if (reg["period_nm"] != null)
                        BR.Worksheets[frmno].Cells["A" + dc.ToString()].Value = reg["period_nm"].ToString();
                    if (reg["dueDate"] != null)
                        BR.Worksheets[frmno].Cells["B" + dc.ToString()].Value = reg["dueDate"].ToString();
                    if (reg["FilingDate"] != null)
                        BR.Worksheets[frmno].Cells["C" + dc.ToString()].Value = reg["FilingDate"].ToString();
                    if (reg["noofdays"] != null)
                        BR.Worksheets[frmno].Cells["D" + dc.ToString()].Value = reg["noofdays"].ToString();
                    if (!string.IsNullOrEmpty(reg["igst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["E" + dc.ToString()].Value = Convert.ToDecimal(reg["igst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["cgst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["F" + dc.ToString()].Value = Convert.ToDecimal(reg["cgst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["sgst_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["G" + dc.ToString()].Value = Convert.ToDecimal(reg["sgst_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["total_lib"].ToString()))
                        BR.Worksheets[frmno].Cells["H" + dc.ToString()].Value = Convert.ToDecimal(reg["total_lib"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["intrate"].ToString()))
                        BR.Worksheets[frmno].Cells["I" + dc.ToString()].Value = reg["intrate"].ToString();
                    if (!string.IsNullOrEmpty(reg["igst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["J" + dc.ToString()].Value = Convert.ToDecimal(reg["igst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["cgst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["K" + dc.ToString()].Value = Convert.ToDecimal(reg["cgst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["sgst_int"].ToString()))
                        BR.Worksheets[frmno].Cells["L" + dc.ToString()].Value = Convert.ToDecimal(reg["sgst_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    if (!string.IsNullOrEmpty(reg["total_int"].ToString()))
                        BR.Worksheets[frmno].Cells["M" + dc.ToString()].Value = Convert.ToDecimal(reg["total_int"]).ToString("#,#0.00", CultureInfo.CreateSpecificCulture("hi-IN"));
                    // The totals row is right-aligned from column F and bolded from column D
                    // onward.
                    BR.Worksheets[frmno].Range[dc, 6, dc, colcount].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignRight;
                    BR.Worksheets[frmno].Range[dc, 4, dc, colcount].Font.Bold = true;
                }
            }
            byte[] bt = null;
            if ((BR) != null)
            {
                System.IO.Stream sm = new MemoryStream();
                BR.SaveAs(sm, NativeExcel.XlFileFormat.xlWorkbookNormal);
                bt = new byte[sm.Length];
                sm.Position = 0;
                sm.Read(bt, 0, (int)sm.Length);
                sm.Close();
                json = Convert.ToBase64String(bt);
            }
            // Mail path: the subject's year suffix is the following year in two digits, so finyear
            // 2023 gives 2023 + 1 - 2000 = 24 and the text reads "...period of 2023-24". The
            // MailUtil goes into Session["Co_Mail"] before Redirect is called with the interest
            // report page.
            if (nvc["dispatch"].ToString() == "export3bintrst_mail")
            {
                EvraNia.CoMailer.MailUtil MU = new EvraNia.CoMailer.MailUtil(codeNo);
                int eyear = 0, lyear = 0;
                Int32.TryParse(nvc["finyear"].ToString(), out eyear);
                lyear = eyear + 1 - 2000;
                string emailBody = getCompnameWithGSTN(codeNo) + " : Kindly find attachment of GST Interest calculation sheet for the period of " + nvc["finyear"].ToString() + "-" + lyear;
                string subject = "GST Interest calculation sheet for the period of " + nvc["finyear"].ToString() + "-" + lyear;
                MU.Subject = subject;
                MU.Header = "Dear Sir/Madam,";
                MU.Body = emailBody;
                MU.Footer = "By BrineVik";
                MU.MailFrom = "BrineVik";
                Session["Co_Mail"] = MU;
                MU.Redirect("~/BrineVik/Gstr3bInterestrpt.htm", "~/BrineVik/Gstr3bInterestrpt.htm", -1, "");
            }
            else
            {
                // Download path: the base64 text is written and the request ends here.
                Response.Clear();
                Response.Write(Convert.ToBase64String(bt));
                Response.End();
            }
        }

        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Builds the label used in mail bodies: the business name, or the Name column when businessnm
    /// is empty, followed by the GSTIN in brackets when both exist. A name X with GSTIN G gives "X
    /// (G)"; without a GSTIN it is just "X", and with no name the result is empty even if a GSTIN
    /// exists.
    /// </summary>
    private string getCompnameWithGSTN(string codeNo)
    {
        Coffice org = new Coffice();
        DataRow rr = org.GetClientDetailDro("Name", codeNo, 0);
        string cName = "";
        if (rr["businessnm"].ToString() != "")
            cName = rr["businessnm"].ToString();
        else
            cName = rr["Name"].ToString();
        string GSTIN = "";
        if (rr["GSTIN"].ToString() != "")
            GSTIN = rr["GSTIN"].ToString();
        if (cName != "" && GSTIN != "")
            cName = cName + " (" + GSTIN + ")";
        return cName;
    }
    /// <summary>
    /// Runs Usp_Gst_XL_ExportLatest with action 5 for the client, year and supply type, and replies
    /// with a fixed success JSON. The period is always sent as "13", although the request still has
    /// to carry one to pass the required-parameter check.
    /// </summary>
    private void exportBookToGSTR9()
    {
        checkMendatoryValues("year", "period", "supply_type");
        try
        {
            string spcon = "Usp_Gst_XL_ExportLatest";
            dicParam = new Dictionary<string, string>();
            dicParam.Add("@action_id", "5");
            dicParam.Add("@client_Id", codeNo.ToString());
            dicParam.Add("@finyear", nvc["year"].ToString());
            dicParam.Add("@period", "13");
            dicParam.Add("@supplytype", nvc["supply_type"].ToString());

            //Prepare Parameter and data
            strParm = "";
            string[] strData = new string[dicParam.Count];
            lpi = 0;
            foreach (KeyValuePair<string, string> kv in dicParam)
            {
                if (strParm == "") strParm = kv.Key.ToString(); else strParm = strParm + "~" + kv.Key.ToString();
                strData[lpi] = kv.Value;
                lpi++;
            }
            //execute procedure
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(Convert.ToInt32(nvc["year"].ToString())));
            // The year must be numeric; otherwise the conversion throws and its message comes back
            // as a failed JSON.
            dcngst.ExecNonQry(spcon, strParm, strData);
            json = "{ \"status\":\"success\", \"data\":\"done\" }";
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);

    }
    /// <summary>
    /// Lists the credit and debit note vouchers stored in tempdb.dbo.tbl_gst_tally_vouchers for the
    /// client, period, year and supply type. They are numbered in voucher_id order and returned as
    /// {"status":"success","data":{"tbl_vouchers":[...]}}.
    /// </summary>
    private void getcrdrdata()
    {
        checkMendatoryValues("year", "period", "supplytype");
        try
        {
            DataSet ds = new DataSet();
            // Period and year pass through Convert.ToInt32 before they are spliced in, and text
            // values through SqlQuote, which doubles quotes. Style 103 formats the date as
            // dd/mm/yyyy.
            string sql = "SELECT row_number() over (order by voucher_id) as SrNo,CONVERT(VARCHAR(10), [Date], 103) as DATE,VOUCHERNUMBER,PARTYLEDGERNAME,GSTIN,DN_invNo,DN_invDate,VOUCHER_Id FROM tempdb.dbo.tbl_gst_tally_vouchers where " +
                         " client_id='" + SqlQuote(Session["gstCodeNo"].ToString()) + "' and Period=" + Convert.ToInt32(nvc["period"].ToString()) +
                         " and FinYear=" + Convert.ToInt32(nvc["year"].ToString()) +
                         " and VOUCHERTYPENAME in ('Credit Note','Debit Note') and Supply_Type='" + SqlQuote(nvc["supplytype"].ToString()) + "'";
            // Uses the SOFTWARE_ID_PRO_QSYS selector with year 0, the same target that
            // savemargcrdr later updates.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            ds = dcngst.FillDataset(sql, CommandType.Text);
            // Naming the table sets the key under which the rows appear in the serialized JSON.
            ds.Tables[0].TableName = "tbl_vouchers";
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            // Nulls are kept as explicit null properties, so every row in the JSON carries all
            // eight columns.
            jsonsetting.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, jsonsetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Reads a JObject property as trimmed text. A missing property makes Property return null, so
    /// reading Value throws and the catch returns null. A value whose text is "null" in any case
    /// becomes an empty string. For {"a":" x "}, property a gives "x" and property b gives null.
    /// </summary>
    private string GetJObjectProperty(JObject jobject, string Property)
    {
        string temp = null;
        try
        {
            temp = jobject.Property(Property).Value.ToString().Trim();
        }
        catch
        {
            temp = null;
        }
        if (temp != null && temp.ToString().ToLower() == "null")
            temp = "";
        return temp;
    }
    /// <summary>
    /// Saves the user's edits to the credit and debit note vouchers that getcrdrdata listed, then
    /// deletes those that still lack a referenced invoice number or date.
    /// </summary>
    private void savemargcrdr()
    {
        string myJson = string.Empty;
        using (Stream receiveStream = Request.InputStream)             //to get jsondata and parse
        {
            using (var reader = new StreamReader(receiveStream))
            {
                myJson = reader.ReadToEnd();
            }
        }
        // The body must be a JSON array of voucher objects carrying VOUCHERNUMBER, DATE, DN_invNo,
        // DN_invDate and VOUCHER_Id, as returned by getcrdrdata.
        JArray dsdata = JArray.Parse(myJson);

        checkMendatoryValues("year", "period", "supplytype");
        try
        {
            EvraNia.Function.Function gstfunction = new EvraNia.Function.Function();
            string strconnection = gstfunction.GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DataSet ds = new DataSet();
            string sql = "";
            // One UPDATE per array element is appended to a single batch separated by semicolons,
            // and the whole batch runs in one ExecNonQryText call.
            foreach (JToken k in dsdata)
            {
                sql = sql + "update tempdb.dbo.tbl_gst_tally_vouchers set VOUCHERNUMBER='" + SqlQuote(k["VOUCHERNUMBER"].ToString()) + "'";
                // The text is lower-cased and "null" removed, so a JSON null or the string "null"
                // clears the column. Any other value is parsed with Convert.ToDateTime under the
                // current culture and rewritten as dd-MMM-yyyy, so 2023-04-05 becomes 05-Apr-2023
                // under an English culture.
                string S = k["DATE"].ToString().ToLower().Replace("null", "");
                string s = "";
                if (S != "")
                    sql = sql + ",DATE='" + Convert.ToDateTime(S).ToString("dd-MMM-yyyy") + "'";
                else
                    sql = sql + ",DATE=Null";
                // DN_invNo keeps its case; only a value equal to "null" in any case becomes an
                // empty string.
                s = k["DN_invNo"].ToString();
                if (s.ToLower() == "null")
                    s = "";
                sql = sql + ",DN_invNo='" + SqlQuote(s) + "'";
                S = "";
                S = k["DN_invDate"].ToString().ToLower().Replace("null", "");
                if (S != "")
                    sql = sql + ",DN_invDate='" + Convert.ToDateTime(S).ToString("dd-MMM-yyyy") + "'";
                else
                    sql = sql + ",DN_invDate=Null";
                string temp;
                temp = sql;
                // Each UPDATE is limited to the same client, period, year, voucher types and
                // supply type as the listing, plus the element's VOUCHER_Id parsed as Int64.
                sql = temp +
                             " where  client_id='" + SqlQuote(Session["gstCodeNo"].ToString()) + "' and Period=" + Convert.ToInt32(nvc["period"].ToString()) +
                             " and FinYear=" + Convert.ToInt32(nvc["year"].ToString()) +
                             " and VOUCHERTYPENAME in ('Credit Note','Debit Note') and Supply_Type='" + SqlQuote(nvc["supplytype"].ToString()) + "' and VOUCHER_id=" + Convert.ToInt64(k["VOUCHER_Id"].ToString());
                sql = sql + ";";
            }
            dcngst = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dcngst.ExecNonQryText(sql);
            // After the updates, rows of this scope with no DN_invNo or with a null DN_invDate are
            // deleted, so vouchers left without a referenced invoice drop out of the table.
            sql = "delete from tempdb.dbo.tbl_gst_tally_vouchers ";
            string temp1;
            temp1 = sql;
            sql = temp1 +
                         " where  client_id='" + SqlQuote(Session["gstCodeNo"].ToString()) + "' and Period=" + Convert.ToInt32(nvc["period"].ToString()) +
                         " and FinYear=" + Convert.ToInt32(nvc["year"].ToString()) +
                         " and VOUCHERTYPENAME in ('Credit Note','Debit Note') and Supply_Type='" + SqlQuote(nvc["supplytype"].ToString()) + "' and isnull(DN_invNo,'')='';";
            sql = sql + "delete from tempdb.dbo.tbl_gst_tally_vouchers ";
            string temp2;
            temp2 = sql;
            sql = temp2 +
                         " where  client_id='" + SqlQuote(Session["gstCodeNo"].ToString()) + "' and Period=" + Convert.ToInt32(nvc["period"].ToString()) +
                         " and FinYear=" + Convert.ToInt32(nvc["year"].ToString()) +
                         " and VOUCHERTYPENAME in ('Credit Note','Debit Note') and Supply_Type='" + SqlQuote(nvc["supplytype"].ToString()) + "' and DN_invDate is Null";
            // Both deletes run as one batch, only after the update batch has finished.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            dcngst.ExecNonQryText(sql);
            json = "{ \"status\":\"success\"}";
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    private void mappingmarg()
    {

    }
    /// <summary>
    /// Returns the detail rows of one mismatch entry, chosen by invoiceid, as JSON. mismatch_type
    /// picks the label passed to CreateMismatchXL, and the three ledger types switch the source to
    /// GSTIN.
    /// </summary>
    private void DetailMisMatchAdvance()
    {
        checkMendatoryValues("year", "period", "supplytype", "mismatch_type");
        try
        {
            string type = "";
            // Comparisons ignore case; a type not listed here leaves the label empty.
            if (nvc["mismatch_type"].ToString().ToLower() == "MisMatchAdvanceAmd".ToLower())
                type = "Amendment Advance payment invoice pending";
            else if (nvc["mismatch_type"].ToString().ToLower() == "MisMatchAdvanceInv".ToLower())
                type = "Advance payment invoice Issued";
            else if (nvc["mismatch_type"].ToString().ToLower() == "CashLedgerMismatch".ToLower())
            {
                type = "Cash";
                source = "GSTIN";
            }
            else if (nvc["mismatch_type"].ToString().ToLower() == "taxliabilityledgermismatch".ToLower())
            {
                type = "Liability";
                source = "GSTIN";
            }
            else if (nvc["mismatch_type"].ToString().ToLower() == "itcledgermismatch".ToLower())
            {
                type = "Credit";
                source = "GSTIN";
            }
            else if (nvc["mismatch_type"].ToString().ToLower() == "MisMatchSale_Amd".ToLower())
                type = "Sales_amd";
            else if (nvc["mismatch_type"].ToString().ToLower() == "MisMatchCr_Amd".ToLower())
                type = "Credit_amd";
            Gst_XLimport.ClsXLimport I = new Gst_XLimport.ClsXLimport();
            // invoiceid and flag are not among the required parameters; if one is absent, ToString
            // throws and the reply is a failed JSON carrying the exception message.
            DataSet ds = I.CreateMismatchXL(Session["gstCodeNo"].ToString(),
                 nvc["year"].ToString(),
                 nvc["period"].ToString(),
                 nvc["supplytype"].ToString(),
                 nvc["dispatch"].ToString(), nvc["invoiceid"].ToString(), type, source);
            // Flag 2 splits the first table by its source column: rows for the current source go
            // to detailInvoice1 and rows marked Software to detailInvoice. ToTable takes a
            // snapshot, so changing the filter afterwards leaves the first copy intact. The
            // original table is then removed and both copies are merged in.
            if (nvc["flag"].ToString() == "2")
            {
                DataView dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "source='" + source + "'";
                DataTable dt = dv.ToTable();
                dt.TableName = "detailInvoice1";
                dv = ds.Tables[0].DefaultView;
                dv.RowFilter = "source='Software'";
                DataTable dt1 = dv.ToTable();
                dt1.TableName = "detailInvoice";
                ds.Tables.RemoveAt(0);
                ds.Merge(dt);
                ds.Merge(dt1);
            }
            else
                ds.Tables[0].TableName = "detailInvoice";
            // Nulls are kept as explicit null properties in the JSON.
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = NullValueHandling.Include;
            json = JsonConvert.SerializeObject(ds, jsonsetting);
            json = "{ \"status\":\"success\", \"data\": " + json + " }";
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Produces the mismatch lists for one step of the transfer flow, or, when there is nothing to
    /// show, tells the client which step to open next.
    /// </summary>
    private void createMismatch()
    {
        checkMendatoryValues("year", "period", "supplytype", "type");
        string type = "";
        // Comparisons ignore case; the three ledger types also switch the source to GSTIN, and a
        // type not listed leaves the label empty.
        if (nvc["type"].ToString().ToLower() == "MisMatchAdvanceAmd".ToLower())
            type = "Amendment Advance payment invoice pending";
        else if (nvc["type"].ToString().ToLower() == "MisMatchAdvanceInv".ToLower())
            type = "Advance payment invoice Issued";
        else if (nvc["type"].ToString().ToLower() == "MisMatchAdvanceInvAmd".ToLower())
            type = "Amendment Advance payment invoice";
        else if (nvc["type"].ToString().ToLower() == "CashLedgerMismatch".ToLower())
        {
            type = "Cash";
            source = "GSTIN";
        }
        else if (nvc["type"].ToString().ToLower() == "taxliabilityledgermismatch".ToLower())
        {
            type = "Liability";
            source = "GSTIN";
        }
        else if (nvc["type"].ToString().ToLower() == "itcledgermismatch".ToLower())
        {
            type = "Credit";
            source = "GSTIN";
        }
        else if (nvc["type"].ToString().ToLower() == "MisMatchSale_Amd".ToLower())
            type = "Sales_amd";
        else if (nvc["type"].ToString().ToLower() == "MisMatchCr_Amd".ToLower())
            type = "Credit_amd";
        try
        {
            Gst_XLimport.ClsXLimport I = new Gst_XLimport.ClsXLimport();
            // Only the value "1" turns import mismatch mode on; an absent or different value means
            // false.
            string isImportMisMatch = "0";
            if (nvc["isImportMisMatch"] != null)
                isImportMisMatch = nvc["isImportMisMatch"].ToString();
            bool IsImportMisMatch = false;
            if (isImportMisMatch == "1") //1 = TRUE
                IsImportMisMatch = true;
            DataSet ds = I.CreateMismatchXL(Session["gstCodeNo"].ToString(),
                nvc["year"].ToString(),
                nvc["period"].ToString(),
                nvc["supplytype"].ToString(),
                nvc["type"].ToString(), IsImportMisMatch, type, source);
            // Rows are counted across every returned table; a total of zero means this step has
            // nothing to review.
            int count = 0;
            foreach (DataTable k in ds.Tables)
                count += k.Rows.Count;
            if (count == 0)
            {
                string transferUrl = string.Empty;
                // The steps form a chain: mismatchadvance, mismatchadvanceamd, MisMatchAdvanceInv,
                // MisMatchAdvanceInvAmd, MisMatchSale_Amd, mismatchcr_amd, and then the finalise
                // page under TallyImport with isFor=XLImp1. cashledgermismatch goes to
                // default.html, and any other type gets an empty url with status continue.
                switch (nvc["type"].ToLower())
                {
                    case "mismatchadvance":
                        transferUrl = "transfer.htm?type=mismatchadvanceamd&isFor=" + source;
                        break;
                    case "mismatchadvanceamd":
                        transferUrl = "transfer.htm?type=MisMatchAdvanceInv&isFor=" + source;
                        break;
                    case "mismatchadvanceinv":
                        transferUrl = "transfer.htm?type=MisMatchAdvanceInvAmd&isFor=" + source;
                        break;
                    case "mismatchadvanceinvamd":
                        transferUrl = "transfer.htm?type=MisMatchSale_Amd&isFor=" + source;
                        break;
                    case "mismatchsale_amd":
                        transferUrl = "transfer.htm?type=mismatchcr_amd&isFor=" + source;
                        break;
                    case "mismatchcr_amd":
                        transferUrl = "../TallyImport/invoice/transfer.htm?type=finalise&isFor=XLImp1";
                        break;
                    case "cashledgermismatch":
                        transferUrl = "default.html";
                        break;
                }
                json = "{ \"status\":\"continue\", \"url\":\"" + transferUrl + "\" }";
            }
            else
            {
                // The first three tables become newInvoice, missingInvoice and editedInvoice, and
                // a fourth, if present, detailInvoice; fewer than three tables makes the indexer
                // throw and the reply becomes failed.
                ds.Tables[0].TableName = "newInvoice";
                ds.Tables[1].TableName = "missingInvoice";
                ds.Tables[2].TableName = "editedInvoice";
                if (ds.Tables.Count > 3)
                    ds.Tables[3].TableName = "detailInvoice";
                JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
                jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
                jsonsetting.NullValueHandling = NullValueHandling.Include;
                json = JsonConvert.SerializeObject(ds, jsonsetting);
                json = "{ \"status\":\"success\", \"data\": " + json + " }";
            }

        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Returns the physical folder ~/BrineVik/tallyFiles/{year}/{codeNo}/{period}/ModifyEntries and
    /// creates it when missing. The period is zero-padded to two digits, so year 2023 and period 4
    /// map to tallyFiles/2023/&lt;code&gt;/04/ModifyEntries.
    /// </summary>
    private string CreateTallyExDir()
    {
        string period = nvc["period"].ToString().PadLeft(2, '0');
        string m_Dir = string.Format("~/BrineVik/tallyFiles/{0}/{1}/{2}/ModifyEntries", nvc["year"].ToString(), codeNo, period);
        string MapPath = System.Web.HttpContext.Current.Server.MapPath(m_Dir);
        if (!System.IO.Directory.Exists(MapPath)) System.IO.Directory.CreateDirectory(MapPath);
        return MapPath;
    }
    /// <summary>
    /// Applies the user's chosen mismatch rows through TransferSelectedRecords. For Tally sources
    /// it can also write a Tally XML file into the client's ModifyEntries folder and record that
    /// folder in the session.
    /// </summary>
    private void setSelectionToTransfer()
    {
        checkMendatoryValues("year", "period", "supplytype", "type");
        string xvalue = string.Empty;
        using (Stream receiveStream = Request.InputStream)             //to get jsondata and parse
        {
            using (var reader = new StreamReader(receiveStream))
            {
                xvalue = reader.ReadToEnd();
            }
        }
        try
        {
            DataSet jdata = new DataSet();
            // The body is a JSON DataSet of the selected rows; TransferSelectedRecords receives it
            // along with the client, year, period, supply type, type and source.
            jdata = JsonConvert.DeserializeObject<DataSet>(xvalue);
            Gst_XLimport.ClsXLimport I = new Gst_XLimport.ClsXLimport();
            I.TransferSelectedRecords(jdata, Session["gstCodeNo"].ToString(), nvc["year"].ToString(),
                nvc["period"].ToString(),
                nvc["supplytype"].ToString(), nvc["type"].ToString(), source);
            // For a Tally source, compared without regard to case, the body must also hold
            // editedInvoice1 and missingInvoice1 tables; if either is absent, reading its Rows
            // throws and the reply is failed.
            if (source.ToUpper() == "TALLY")
            {
                if ((jdata.Tables["editedInvoice1"].Rows.Count + jdata.Tables["missingInvoice1"].Rows.Count) > 0)
                {
                    TallyExport TOBJ = new TallyExport(Session["gstCodeNo"].ToString(), int.Parse(nvc["year"]));
                    DataSet ds = new DataSet();
                    string path = this.CreateTallyExDir();
                    GstFun OBJ1 = new GstFun();
                    DataSet resds = OBJ1.GetOnlineActData(System.Convert.ToInt16(nvc["year"]), codeNo);
                    // company holds the party name and GSTIN from the online activation data; both
                    // stay null when no row comes back.
                    string[] company = new string[2];
                    if (resds.Tables[0].Rows.Count > 0)
                    {
                        company[0] = resds.Tables[0].Rows[0]["partyname"].ToString();
                        company[1] = resds.Tables[0].Rows[0]["gstin"].ToString();
                    }
                    string pushPath = "";
                    // Only MisMatchAdvance and MisMatchAdvanceInv produce a Tally XML file; other
                    // types write nothing to the folder.
                    if (nvc["type"].ToString().Trim().ToUpper() == "MisMatchAdvance".ToUpper())
                        pushPath = TOBJ.CreateAdvRcv_XmlReturn(path, codeNo, company, jdata.Tables["editedInvoice1"], jdata.Tables["missingInvoice1"], int.Parse(nvc["year"]), int.Parse(nvc["period"]), nvc["supplytype"]);
                    else if (nvc["type"].ToString().Trim().ToUpper() == "MisMatchAdvanceInv".ToUpper())
                        pushPath = TOBJ.CreateAdvAdj_XmlReturn(path, codeNo, company, jdata.Tables["editedInvoice1"], jdata.Tables["missingInvoice1"], int.Parse(nvc["year"]), int.Parse(nvc["period"]), nvc["supplytype"]);
                    // The path returned by the XML builder is replaced by a message naming the
                    // folder, and backslashes are doubled, so C:\x\y is stored as C:\\x\\y.
                    pushPath = "Push file path at " + path;
                    Session["pushfpath"] = pushPath.Replace("\\", "\\\\");
                }
            }
            json = "{ \"status\":\"success\", \"data\":\"done\" }";
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\" }";
        }
        WriteToEnd(json);
    }
    /// <summary>
    /// Imports an uploaded Excel workbook saved under a GSTR1Data_ (supply_type out) or GSTR2Data_
    /// (in) name. It reads all sheets, checks the sheet count and the optional GSTIN header sheet,
    /// then validates through ImportXL. It replies invalid with the failing rows, or valid after
    /// ProcessEarlierPeriodInvoices has run.
    /// </summary>
    private void processGSTExcelImport()
    {
        // The request ends when no file is posted; only the first uploaded file is used.
        if (Request.Files.Count == 0)
        {
            json = "{ \"status\":\"failed\", \"data\":\"No file(s) received to import !\"}";
            WriteToEnd(json);
        }
        checkMendatoryValues("year", "period", "supply_type");
        try
        {
            ImportExportLibrary.ExcelLib IOEL = new ImportExportLibrary.ExcelLib();
            string excel_type = ".xlsx";
            string excelFiles_Path = Server.MapPath("~/BrineVik/excelFiles");
            if (!Directory.Exists(excelFiles_Path))
                Directory.CreateDirectory(excelFiles_Path);
            string fileName = "";
            // A supply_type other than out or in leaves the name prefix empty.
            if (nvc["supply_type"].ToString() == "out")
                fileName = "GSTR1Data_";
            else if (nvc["supply_type"].ToString() == "in")
                fileName = "GSTR2Data_";
            string filePath = "";
            // The saved name is fixed per client, period and year, such as
            // GSTR1Data_<code>_4_2023.xlsx, so a new upload replaces the earlier one. The
            // extension depends on whether the uploaded name contains ".xlsx"; anything else is
            // treated as .xls.
            if (Request.Files[0].FileName.Contains(".xlsx"))
                filePath = Path.Combine(excelFiles_Path, fileName + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xlsx");
            else
            {
                filePath = Path.Combine(excelFiles_Path, fileName + codeNo.ToString() + "_" + nvc["period"].ToString() + "_" + nvc["year"].ToString() + ".xls");
                excel_type = ".xls";
            }
            Request.Files[0].SaveAs(filePath);

            DataSet dataSet = new DataSet();
            // .xlsx files are read through the Open XML reader over a file stream; other files are
            // loaded into memory and passed to ExcelLib.FillExcelInDs.
            if (Request.Files[0].FileName.Contains(".xlsx"))
            {
                FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
                Excel.IExcelDataReader excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(fileStream);
                dataSet = excelReader.AsDataSet();
            }
            else
            {
                Byte[] bytes = File.ReadAllBytes(filePath);
                MemoryStream fileStream = new MemoryStream(bytes);
                dataSet = IOEL.FillExcelInDs(fileStream);
            }
            // Fewer than eight sheets means the wrong workbook. More than eight requires the first
            // sheet to be named GSTIN, which is taken out as a header sheet so only data sheets
            // remain; with exactly eight, the header checks are skipped.
            if (dataSet.Tables.Count < 8)
            {
                json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                WriteToEnd(json);
            }
            DataTable dt = new DataTable();
            if (dataSet.Tables.Count > 8)
            {
                if (dataSet.Tables[0].TableName == "GSTIN")
                {
                    dt = dataSet.Tables[0];
                    dataSet.Tables.Remove("GSTIN");
                }
                else
                {
                    json = "{ \"status\":\"failed\", \"data\":\"Please choose correct excel file for import !\"}";
                    WriteToEnd(json);
                }
            }

            if (dt.Rows.Count > 0)
            {
                string checkgstr2aimport = "";
                // Column B of the header sheet holds the values, with the GSTIN in row 1 and the
                // year in row 2. Messages are joined with a literal backslash-n so the JSON string
                // carries a newline escape.
                if (dt.Rows[0][1].ToString() == "") checkgstr2aimport = "Please enter GSTIN before import data \\n";
                if (dt.Rows[1][1].ToString() == "") checkgstr2aimport += "Please enter financial year before import data \\n";
                if (dt.Rows[1][1].ToString() == "") checkgstr2aimport += "Please enter Period before import data \\n";
                if (checkgstr2aimport != "")
                {
                    json = "{ \"status\":\"failed\", \"data\":\"" + checkgstr2aimport + "\"}";
                    WriteToEnd(json);
                }
            }
            DataTable dataTable = new DataTable();
            Gst_XLimport.ClsXLimport realobj = new Gst_XLimport.ClsXLimport(dataSet);
            // ImportXL returns the rows that failed validation; an empty table means the import
            // passed.
            dataTable = realobj.ImportXL(codeNo.ToString(), nvc["year"].ToString(), nvc["period"].ToString(), excel_type, nvc["supply_type"].ToString());
            JsonSerializerSettings jsonsetting = new JsonSerializerSettings();
            jsonsetting.Formatting = Newtonsoft.Json.Formatting.None;
            jsonsetting.NullValueHandling = NullValueHandling.Include;
            if (dataTable.Rows.Count > 0)
            {
                DataSet cs = new DataSet();
                cs.Tables.Add(dataTable);
                json = JsonConvert.SerializeObject(cs, jsonsetting);
                json = "{\"status\":\"invalid\", \"data\": " + json + "}";
            }
            else
            {
                // After a clean import, earlier-period invoices are processed for the same client,
                // year and period; year and period must parse as integers here.
                ImportExportHandler IEH = new ImportExportHandler(codeNo, int.Parse(nvc["year"]), int.Parse(nvc["period"]));
                IEH.ProcessEarlierPeriodInvoices();
                json = "{\"status\":\"valid\"}";
            }
        }
        catch (Exception er)
        {
            json = "{ \"status\":\"failed\", \"data\":\"" + er.Message + "\"}";
        }
        WriteToEnd(json);
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Ends the request with a failure naming the first listed parameter that is absent or empty in
    /// nvc, so a missing year gives "...Required parameter [year] is missing !". WriteToEnd ends
    /// the request, so later names are not checked and the caller does not continue.
    /// </summary>
    private void checkMendatoryValues(params string[] List)
    {
        foreach (string param in List)
            if (string.IsNullOrEmpty(nvc[param]))
            {
                json = "{ \"status\":\"failed\", \"data\":\"Invalid use of Url. Required parameter [" + param + "] is missing !\"}";
                WriteToEnd(json);
            }
    }

    /// <summary>
    /// Makes a value usable inside a single-quoted SQL literal by doubling each quote, so a'b
    /// becomes a''b; null becomes an empty string.
    /// </summary>
    private static string SqlQuote(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    /// <summary>
    /// Replaces any buffered output with Content and calls Response.End, which aborts the current
    /// thread so nothing after the call runs. Inside a try, catch (Exception) blocks still receive
    /// the abort, but it is raised again when they finish.
    /// </summary>
    private void WriteToEnd(string Content)
    {
        Response.Clear();
        Response.Write(Content);
        Response.End();
    }
    #endregion
    #endregion
}
