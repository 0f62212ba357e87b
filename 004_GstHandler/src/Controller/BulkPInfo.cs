/*
 * Handles bulk party actions for a web handler. The request's ActionType decides, inside Load or
 * LoadPartyOut, whether party rows are returned as JSON, a status is recorded, posted rows are
 * written back, or an Excel file is streamed out. Load and LoadPartyOut read request values from
 * HandlerCommon.nvc and put their results in HandlerCommon.Resp. The private export methods
 * instead take over the HTTP response and end it. The notice workbook is built cell by cell:
 * helper methods turn tilde-joined strings into headings, typed cells and column letters.
 */
using System;
using System.Web;
using System.Data.OleDb; 
using System.Data;
using COfficeExt.Function;
using Handler;
using GstHandler.Repository;
using NativeExcel;

namespace GstHandler.Controller
{
    /// <summary>
    /// Has no fields, so each call works only through HandlerCommon state and repository objects
    /// created for that call.
    /// </summary>
    public class BulkPInfo : CtrlComman, ICTRLHandler, ICTRLPartyOut
    {
        /// <summary>
        /// Dispatches on the lowercased ActionType. A value that matches no case runs nothing and
        /// leaves HandlerCommon.Resp as it was, whereas LoadPartyOut marks such a request as an
        /// error.
        /// </summary>
        public void Load()
        {
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "load":
                case "loadchallan":
                case "loadnotice":
                case "loadaadhar":
                case "loadeinven":

                    // Picks the status code passed to GetinfoAllParty: 16 by default, 22 for
                    // loadnotice, 24 for loadaadhar and 26 for loadeinven. The challan test alone
                    // compares the raw, unlowercased value, so loadChallan gives 18 while
                    // loadchallan keeps 16.
                    int withgststatus = 16;
                    if (HandlerCommon.nvc["ActionType"] == ("loadChallan"))
                        withgststatus = 18;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "loadnotice")
                        withgststatus = 22;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == ("loadAadhar".ToLower()))
                        withgststatus = 24;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == ("loadeinven".ToLower()))
                        withgststatus = 26;
                    // Only the single party table is serialized here, and null members are left
                    // out of the JSON.
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(new repBulkPartInfo().GetinfoAllParty(withgststatus, HandlerCommon.nvc["WithGSTIN"]), Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                // Puts the posted codeno into the shared HandlerCommon.codeno and into the session
                // key GstCodeNo, then records status 17. The challan variant below records 19 and
                // touches neither value.
                case "saveststus":
                    HandlerCommon.codeno = HandlerCommon.nvc["codeno"];
                    HttpContext.Current.Session["GstCodeNo"] = HandlerCommon.codeno;
                    new repBulkPartInfo().SaveGetStatus(17);
                    break;
                case "saveststuschallan":
                    new repBulkPartInfo().SaveGetStatus(19);
                    break;
                case "update":
                    Update();
                    break;

                case "export":
                case "exportfiling":
                    Export();
                    break;
                case "exportfilingnotice":
                    Exportnotice();
                    break;
                // Both notice workbook actions call the same method, which reads ActionType again
                // to choose between the single-party and the bulk layout.
                case "exportxl_notice":
                    exportxl_notice();
                    break;
                case "exportxl_notice_bulk":
                    exportxl_notice();
                    break;
            };

        }


        /// <summary>
        /// Each load case puts one or more tables into a DataSet in a fixed order and serializes
        /// the whole set, with nulls omitted. The order is groups then parties for most cases, with
        /// PANs added third for loadaadhar.
        /// </summary>
        public void LoadPartyOut()
        {

            repBulkPartInfo repProp = new repBulkPartInfo();
            DataSet DS = new DataSet();
            switch (HandlerCommon.nvc["ActionType"].ToString().ToLower())
            {
                case "saveststus":
                    new repBulkPartInfo().SaveGetStatus(17);
                    break;
                case "cancelpartys":
                    CancelPartys();
                    break;
                case "saveststusnotice":
                    new repBulkPartInfo().SaveGetStatus(23);
                    break;
                case "loadaadhar":
                    // repProp and DS are created again inside each case, so the instances made at
                    // the top of the method are simply replaced.
                    repProp = new repBulkPartInfo();
                    DS = new DataSet();

                    DS.Tables.Add(repProp.GetAllGroup());
                    DS.Tables.Add(repProp.GetinfoAllParty(24, HandlerCommon.nvc["WithGSTIN"]));
                    DS.Tables.Add(repProp.GetAllPan());
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                case "loadeinven":
                    repProp = new repBulkPartInfo();
                    DS = new DataSet();

                    DS.Tables.Add(repProp.GetAllGroup());
                    DS.Tables.Add(repProp.GetinfoAllParty(26, HandlerCommon.nvc["WithGSTIN"]));
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                case "loadsuppeinven":
                    repProp = new repBulkPartInfo();
                    DS = new DataSet();

                    DS.Tables.Add(repProp.GetAllGroup());
                    // Unlike the other loads, this call passes status 28 together with an empty
                    // string and the request codeno.
                    DS.Tables.Add(repProp.GetinfoAllParty(28, HandlerCommon.nvc["WithGSTIN"], "", HandlerCommon.nvc["codeno"].ToString()));
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;

                case "load":
                case "loadchallan":
                case "loadnotice":
                    repProp = new repBulkPartInfo();
                    DS = new DataSet();

                    // Uses the same status choice as in Load, except that aadhar and einven have
                    // their own cases here. The result is 16, 18 for the exact spelling
                    // loadChallan, or 22 for loadnotice.
                    int withgststatus = 16;
                    if (HandlerCommon.nvc["ActionType"] == ("loadChallan"))
                        withgststatus = 18;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "loadnotice")
                        withgststatus = 22;

                    DS.Tables.Add(repProp.GetAllGroup());
                    DS.Tables.Add(repProp.GetinfoAllParty(withgststatus, HandlerCommon.nvc["WithGSTIN"]));
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                case "loadgroup":

                    repProp = new repBulkPartInfo();
                    DS = new DataSet();
                    DS.Tables.Add(repProp.GetAllGroup());
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                case "loadpan":
                    repProp = new repBulkPartInfo();
                    DS = new DataSet();
                    DS.Tables.Add(repProp.GetAllPan());
                    HandlerCommon.Resp.data = HandlerCommon.SerializeObject(DS, Newtonsoft.Json.NullValueHandling.Ignore);
                    break;
                case "saveststusaadhar":
                    new repBulkPartInfo().SaveGetStatus(25);
                    break;
                // Unknown action types are reported back as an error with the message Invalid
                // Request.
                default:
                    HandlerCommon.Resp.status = enstatus.Error;
                    HandlerCommon.Resp.msg = "Invalid Request";
                    break;
            };
        }



        /// <summary>
        /// Reads the raw request body as a JSON array of row objects and writes each row back. The
        /// Filing request value decides the mode for every row. When it is absent, the registration
        /// type, manual flag and opt-out period are updated. When it is present, only the isOptPrd
        /// filing flag is updated.
        /// </summary>
        private void Update()
        {
            string body = "";
            using (System.IO.StreamReader rdr = new System.IO.StreamReader(HttpContext.Current.Request.InputStream))
            {
                body = rdr.ReadToEnd();
            }
            DataTable dt;
            // Each JSON property becomes a column. Every row therefore needs codeno and isOptPrd,
            // plus RegManual, Regtype and OptPrd when Filing is absent, because the DataRow
            // indexer throws on a missing column. An empty array leaves nothing to update.
            dt = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(body);
            foreach (DataRow i in dt.Rows)
            {
                if (HandlerCommon.nvc["Filing"] == null)
                {
                    // RegManual counts as set only for the text True or 1. A JSON true becomes the
                    // text True and gives 1; false, 0, empty or DBNull all give 0.
                    int manual = (i["RegManual"].ToString() == "True" || i["RegManual"].ToString() == "1") ? 1 : 0;
                    string type = i["Regtype"].ToString();
                    int chk = 0;
                    // If parsing fails, TryParse leaves chk at 0. For example, 1 gives 1, while a
                    // JSON true, seen as True, gives 0.
                    int.TryParse(i["isOptPrd"].ToString() ?? "", out chk);
                    string opt = i["OptPrd"].ToString();
                    // The row's code travels through the shared HandlerCommon.codeno, because the
                    // repPartInfo update calls take no code argument. The field is overwritten on
                    // each row and keeps the last row's value after the loop.
                    HandlerCommon.codeno = i["codeno"].ToString();
                    new repPartInfo().UpdateRegistationType(manual, type, chk, opt);
                }
                else
                {
                    int chk = 0;
                    int.TryParse(i["isOptPrd"].ToString() ?? "", out chk);
                    HandlerCommon.codeno = i["codeno"].ToString();
                    new repPartInfo().UpdateFilingMode(chk);
                }
            }
        }
        /// <summary>
        /// Fetches the status-16 party table and sends it as BulkRegustationStatus.xls in one of
        /// two layouts.
        /// </summary>
        private void Export()
        {
            DataTable dt = new repBulkPartInfo().GetinfoAllParty(16, HandlerCommon.nvc["WithGSTIN"]);

            ExcelWork WB = new ExcelWork();
            ExSheet ws = new ExSheet();
            ws.Name = "WorkBook";
            // Only the exact spelling Exportfiling selects the filing-mode layout. The lowercased
            // dispatch also lets exportfiling through, and that spelling gets the registration
            // layout below.
            if (HandlerCommon.nvc["ActionType"] == ("Exportfiling"))
            {
                DataView dv = dt.DefaultView;
                // Keeps only the rows whose Regtype is Regular_Taxpayer. ToTable copies them into
                // a new table, so the added column and the edits below leave dt unchanged.
                dv.RowFilter = "Regtype='Regular_Taxpayer'";
                DataTable dttofiltered = dv.ToTable();
                dttofiltered.Columns.Add("NewOptPrd");
                for (int i = 0; i < dttofiltered.Rows.Count; i++)
                {
                    // After the filter every Regtype is Regular_Taxpayer, so every row reads
                    // Regular Taxpayer. NewOptPrd is Monthly only when isOptPrd is exactly 0; 1,
                    // empty or null all read Quarterly.
                    dttofiltered.Rows[i]["Regtype"] = dttofiltered.Rows[i]["Regtype"].ToString() == "Regular_Taxpayer" ? "Regular Taxpayer" : dttofiltered.Rows[i]["Regtype"].ToString();
                    dttofiltered.Rows[i]["NewOptPrd"] = dttofiltered.Rows[i]["isOptPrd"].ToString() == "0" ? "Monthly" : "Quarterly";
                }

                ws.Title = new string[] { " Bulk Filing Mode" };
                // The third argument names the table column that fills each sheet column, so
                // NewOptPrd here must match the column added above.
                ws.Column.Add(new ExSheetColumn(20, "codeno", "codeno", "string"));
                ws.Column.Add(new ExSheetColumn(25, "GSTIN", "GSTIN", "string"));
                ws.Column.Add(new ExSheetColumn(45, "Dealer Name", "LegalName", "string"));
                ws.Column.Add(new ExSheetColumn(20, "Registration type", "Regtype", "string"));
                ws.Column.Add(new ExSheetColumn(25, "Opting out during the year", "NewOptPrd", "string"));
                ws.Table = dttofiltered;

            }
            else
            {
                // Uses the unfiltered table. Its RegManualstr and isOptPrdstr text columns have to
                // come from GetinfoAllParty, because nothing in this method adds them.
                ws.Title = new string[] { " Update Bulk Registration Status" };
                ws.Column.Add(new ExSheetColumn(20, "codeno", "codeno", "string"));
                ws.Column.Add(new ExSheetColumn(25, "GSTIN", "GSTIN", "string"));
                ws.Column.Add(new ExSheetColumn(40, "Dealer Name", "LegalName", "string"));
                ws.Column.Add(new ExSheetColumn(20, "Change Manually", "RegManualstr", "string"));
                ws.Column.Add(new ExSheetColumn(20, "Registration type", "Regtype", "string"));
                ws.Column.Add(new ExSheetColumn(20, "Opting out during the year", "isOptPrdstr", "string"));
                ws.Column.Add(new ExSheetColumn(20, "From", "OptPrd", "string"));
                ws.Table = dt;

            }
            WB.Sheet(ws);
            // Clears anything already buffered, sets the Excel content type and an attachment
            // header, writes the workbook to the output stream, then ends the response so nothing
            // else follows the file.
            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=BulkRegustationStatus.xls");
            WB.book.SaveAs(System.Web.HttpContext.Current.Response.OutputStream);
            System.Web.HttpContext.Current.Response.End();
        }


        /// <summary>
        /// Builds a two-sheet workbook and sends it as Notice.xls: sheet 1 comes from the Notice
        /// table and sheet 2 from AddNotice. The exportxl_notice action gets the single-party
        /// layout. The bulk action gets extra CodeNo, Party Name and GSTIN columns placed after
        /// Sr.No.
        /// </summary>
        private void exportxl_notice()
        {
            repNotices repProp = new repNotices();
            DataSet _DS = new DataSet();
            if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "exportxl_notice")
            {
                _DS = repProp.Getexportxl_notice();
            }
            else { _DS = repProp.Getexportxl_notice_bulk(); }

            IWorkbook workbook;
            workbook = Factory.CreateWorkbook();
            System.IO.Stream stream;
            byte[] data;
            if (workbook != null)
            {
                workbook.Worksheets.Add();

                // rrr is the current row number, shared by reference with the helpers. The heading
                // row is row 1, and each data row advances rrr before it is written, so data
                // starts on row 2.
                string colno = "A1";
                int sheetno = 1, rrr = 1;
                workbook.Worksheets[sheetno].Name = "Notice";
                string sHeading = "";
                sHeading = "Notices and Orders";
                workbook.Worksheets[sheetno].Cells.Font.Name = "Arial";
                workbook.Worksheets[sheetno].Cells.Font.Size = 10;
                workbook.Worksheets[sheetno].Cells[colno].Value = sHeading;
                workbook.Worksheets[sheetno].Cells[colno].Font.Bold = true;
                if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "exportxl_notice")
                {
                    // The headings and the widths are tilde-separated lists of equal length, one
                    // entry per column: nine in this layout and twelve in the bulk layout.
                    set_TableHeading(ref workbook, ref rrr, sheetno, "Sr.No.~Notice/ Demand Order Id~Issued By~Type~Notice / Order Description~Date of Issuance~Due Date~Amount of Demand~F.Y.", "6~30~25~15~60~20~20~25~10");
                }
                else
                {
                    set_TableHeading(ref workbook, ref rrr, sheetno, "Sr.No.~CodeNo~Party Name~GSTIN~Notice/ Demand Order Id~Issued By~Type~Notice / Order Description~Date of Issuance~Due Date~Amount of Demand~F.Y.", "6~15~37~18~18~18~6~45~11~11~25~10");
                }



                DataView dv;
                dv = _DS.Tables["Notice"].DefaultView;

                int i; int iii = 0;
                // Walks the default view in row order. iii is the serial number written in the
                // Sr.No. column, starting at 1.
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    iii = iii + 1; rrr = rrr + 1;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "exportxl_notice")
                    {
                        // Fields are joined with tildes and split again by set_TableData2, so a
                        // value that contains a tilde would push every later cell one column to
                        // the right. The type list marks only DemandAmount with N, so it is stored
                        // as a number and every other field as text.
                        set_TableData2(ref workbook, ref rrr, sheetno, iii + "~" + dv[i]["Order_Id"].ToString() + "~" + dv[i]["IssuedBy"].ToString() + "~" + dv[i]["Type"].ToString() + "~" + dv[i]["Description"].ToString() + "~" + dv[i]["IssuanceDate"].ToString() + "~" + dv[i]["DueDate"].ToString() + "~" + dv[i]["DemandAmount"].ToString() + "~" + dv[i]["Yr"].ToString(), "S~S~S~S~S~S~S~N~S", false);
                    }
                    else
                    {
                        set_TableData2(ref workbook, ref rrr, sheetno, iii + "~" + dv[i]["codeno"].ToString() + "~" + dv[i]["PartyName"].ToString() + "~" + dv[i]["GSTIN"].ToString() + "~" + dv[i]["Order_Id"].ToString() + "~" + dv[i]["IssuedBy"].ToString() + "~" + dv[i]["Type"].ToString() + "~" + dv[i]["Description"].ToString() + "~" + dv[i]["IssuanceDate"].ToString() + "~" + dv[i]["DueDate"].ToString() + "~" + dv[i]["DemandAmount"].ToString() + "~" + dv[i]["Yr"].ToString(), "S~S~S~S~S~S~S~S~S~S~N~S", false);
                    }

                }



                // The second sheet repeats the same steps at index 2. rrr and iii are reset so its
                // heading is again on row 1 and its serial numbers restart at 1.
                workbook.Worksheets.Add();
                sheetno = 2; rrr = 1;
                workbook.Worksheets[sheetno].Name = "Additional Notice";
                sHeading = "";
                sHeading = "Additional Notices and Orders";
                workbook.Worksheets[sheetno].Cells.Font.Name = "Arial";
                workbook.Worksheets[sheetno].Cells.Font.Size = 10;
                workbook.Worksheets[sheetno].Cells[colno].Value = sHeading;
                workbook.Worksheets[sheetno].Cells[colno].Font.Bold = true;
                if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "exportxl_notice")
                {
                    set_TableHeading(ref workbook, ref rrr, sheetno, "Sr.No.~ARN~Type of Notice/Order~Description~Ref ID~Date of Issuance~status~F.Y.", "6~20~25~60~25~20~35~10");
                }
                else
                {
                    set_TableHeading(ref workbook, ref rrr, sheetno, "Sr.No.~CodeNo~Party Name~GSTIN~ARN~Type of Notice/Order~Description~Ref ID~Date of Issuance~status~F.Y.", "6~15~37~18~20~25~60~18~11~35~10");
                }


                dv = _DS.Tables["AddNotice"].DefaultView;
                iii = 0;
                for (i = 0; i <= dv.Count - 1; i++)
                {
                    iii = iii + 1; rrr = rrr + 1;
                    if (HandlerCommon.nvc["ActionType"].ToString().ToLower() == "exportxl_notice")
                    {
                        set_TableData2(ref workbook, ref rrr, sheetno, iii + "~" + dv[i]["arn"].ToString() + "~" + dv[i]["caseTypeName"].ToString() + "~" + dv[i]["taskDesc"].ToString() + "~" + dv[i]["refId"].ToString() + "~" + dv[i]["assignmentDt"].ToString() + "~" + dv[i]["status"].ToString() + "~" + dv[i]["Yr"].ToString(), "S~S~S~S~S~S~S~S", false);
                    }
                    else
                    {
                        // Every field here, dates and status included, is written as text.
                        set_TableData2(ref workbook, ref rrr, sheetno, iii + "~" + dv[i]["codeno"].ToString() + "~" + dv[i]["PartyName"].ToString() + "~" + dv[i]["GSTIN"].ToString() + "~" + dv[i]["arn"].ToString() + "~" + dv[i]["caseTypeName"].ToString() + "~" + dv[i]["taskDesc"].ToString() + "~" + dv[i]["refId"].ToString() + "~" + dv[i]["assignmentDt"].ToString() + "~" + dv[i]["status"].ToString() + "~" + dv[i]["Yr"].ToString(), "S~S~S~S~S~S~S~S~S~S~S", false);
                    }

                }


            }

            // Renders the workbook into memory in Excel XML spreadsheet format and copies the
            // result into a byte array.
            stream = new System.IO.MemoryStream();
            workbook.SaveAs(stream, XlFileFormat.ExcelXmlSpreadsheet);
            data = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(data, 0, (int)stream.Length);
            stream.Close();

            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=Notice.xls");
            // The downloaded file comes from this second SaveAs call, which writes straight to the
            // output stream and names no format.
            workbook.SaveAs(System.Web.HttpContext.Current.Response.OutputStream);
            System.Web.HttpContext.Current.Response.End();

        }

        private void set_TableHeading(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sColw)
        {
            string colno = ""; string printstr = "";


            string[] sGetArr = sHead.Split('~');
            string[] sColwArr = sColw.Split('~');

            int i;
            for (i = 0; i <= sGetArr.Length - 1; i++)
            {
                colno = Return_excelcol(i + 1) + rrr;
                printstr = sGetArr[i].ToString();
                print_excelValueMultiplesheet(ref book, colno, printstr, 0, true, sheetno);

                // The width is set through the column's row-1 cell. ColumnWidth applies to the
                // whole column, so it does not matter which row is used.
                colno = Return_excelcol(i + 1) + "1";
                book.Worksheets[sheetno].Cells[colno].ColumnWidth = Convert.ToDouble(sColwArr[i]);

            }
            int max_colno = sGetArr.Length;
            book.Worksheets[sheetno].Range[rrr, 1, rrr, max_colno].WrapText = (true);
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, max_colno].Borders[XlBordersIndex.EdgeTop].LineStyle = XlLineStyle.Continuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, max_colno].Borders[XlBordersIndex.EdgeBottom].LineStyle = XlLineStyle.Continuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, max_colno].Borders[XlBordersIndex.EdgeLeft].LineStyle = XlLineStyle.Continuous;
            book.Worksheets[sheetno].Cells[rrr, 1, rrr, max_colno].Borders[XlBordersIndex.EdgeRight].LineStyle = XlLineStyle.Continuous;
            book.Worksheets[sheetno].SplitRow = rrr;
            book.Worksheets[sheetno].FreezePanes = (true);

        }

        /// <summary>
        /// Splits sHead and sType on tildes and writes field i to column i+1 of row rrr. sType
        /// needs one entry per field, or indexing into it throws.
        /// </summary>
        private void set_TableData2(ref IWorkbook book, ref int rrr, int sheetno, string sHead, string sType, bool bold)
        {
            string colno = ""; string printstr = "";


            string[] sGetArr = sHead.Split('~');
            string[] sTypeArr = sType.Split('~');

            int i; int mflag = 0;
            for (i = 0; i <= sGetArr.Length - 1; i++)
            {
                colno = Return_excelcol(i + 1) + rrr;
                printstr = sGetArr[i].ToString();
                // N maps to numeric mode 1 and S to text mode 0. Any other letter gives 2, which
                // the print method treats like 1 because it only tests for 0.
                if (sTypeArr[i] == "N")
                    mflag = 1;
                else if (sTypeArr[i] == "S")
                    mflag = 0;
                else
                    mflag = 2;
                print_excelValueMultiplesheet(ref book, colno, printstr, mflag, bold, sheetno);

            }

        }
        /// <summary>
        /// Turns a 1-based column number into its letter name. Return_excelcolBeforeadd returns a
        /// last-letter value from 1 to 26 and a prefix it has already converted by calling back
        /// into this method. The switch maps that value to a letter, and the prefix is put in front
        /// of it. A number below 1 matches no case and gives an empty string.
        /// </summary>
        private string Return_excelcol(int col)
        {
            string lastcol = "";
            string retcol = "";
            // *** process 26 area *** //
            string[] areaArr = Return_excelcolBeforeadd(col).Split('~');
            // Worked example: 28 comes back as 2~A, so the switch yields B and the result is AB.
            col = Convert.ToInt16(areaArr[0].ToString());
            retcol = areaArr[1].ToString();
            switch (col)
            {
                case 1: { lastcol = "A"; break; }
                case 2: { lastcol = "B"; break; }
                case 3: { lastcol = "C"; break; }
                case 4: { lastcol = "D"; break; }
                case 5: { lastcol = "E"; break; }
                case 6: { lastcol = "F"; break; }
                case 7: { lastcol = "G"; break; }
                case 8: { lastcol = "H"; break; }
                case 9: { lastcol = "I"; break; }
                case 10: { lastcol = "J"; break; }
                case 11: { lastcol = "K"; break; }
                case 12: { lastcol = "L"; break; }
                case 13: { lastcol = "M"; break; }
                case 14: { lastcol = "N"; break; }
                case 15: { lastcol = "O"; break; }
                case 16: { lastcol = "P"; break; }
                case 17: { lastcol = "Q"; break; }
                case 18: { lastcol = "R"; break; }
                case 19: { lastcol = "S"; break; }
                case 20: { lastcol = "T"; break; }
                case 21: { lastcol = "U"; break; }
                case 22: { lastcol = "V"; break; }
                case 23: { lastcol = "W"; break; }
                case 24: { lastcol = "X"; break; }
                case 25: { lastcol = "Y"; break; }
                case 26: { lastcol = "Z"; break; }
                case 27: { lastcol = "AA"; break; }
                case 28: { lastcol = "AB"; break; }
                case 29: { lastcol = "AC"; break; }
                case 30: { lastcol = "AD"; break; }
                case 31: { lastcol = "AE"; break; }
                case 32: { lastcol = "AF"; break; }
                case 33: { lastcol = "AG"; break; }
                case 34: { lastcol = "AH"; break; }
                case 35: { lastcol = "AI"; break; }
                case 36: { lastcol = "AJ"; break; }
                case 37: { lastcol = "AK"; break; }
                case 38: { lastcol = "AL"; break; }
                case 39: { lastcol = "AM"; break; }
                case 40: { lastcol = "AN"; break; }
                case 41: { lastcol = "AO"; break; }
                case 42: { lastcol = "AP"; break; }
                case 43: { lastcol = "AQ"; break; }
                case 44: { lastcol = "AR"; break; }
                case 45: { lastcol = "AS"; break; }
                case 46: { lastcol = "AT"; break; }
                case 47: { lastcol = "AU"; break; }
                case 48: { lastcol = "AV"; break; }
                case 49: { lastcol = "AW"; break; }
                case 50: { lastcol = "AX"; break; }
                case 51: { lastcol = "AY"; break; }
                case 52: { lastcol = "AZ"; break; }
                case 53: { lastcol = "BA"; break; }
                case 54: { lastcol = "BB"; break; }
                case 55: { lastcol = "BC"; break; }
                case 56: { lastcol = "BD"; break; }
                case 57: { lastcol = "BE"; break; }
                case 58: { lastcol = "BF"; break; }
                case 59: { lastcol = "BG"; break; }
                case 60: { lastcol = "BH"; break; }
                case 61: { lastcol = "BI"; break; }
                case 62: { lastcol = "BJ"; break; }
                case 63: { lastcol = "BK"; break; }
                case 64: { lastcol = "BL"; break; }
                case 65: { lastcol = "BM"; break; }
                case 66: { lastcol = "BN"; break; }
                case 67: { lastcol = "BO"; break; }
                case 68: { lastcol = "BP"; break; }
                case 69: { lastcol = "BQ"; break; }
                case 70: { lastcol = "BR"; break; }
                case 71: { lastcol = "BS"; break; }
                case 72: { lastcol = "BT"; break; }
                case 73: { lastcol = "BU"; break; }
                case 74: { lastcol = "BV"; break; }
                case 75: { lastcol = "BW"; break; }
                case 76: { lastcol = "BX"; break; }
                case 77: { lastcol = "BY"; break; }
                case 78: { lastcol = "BZ"; break; }
            }
            lastcol = retcol + lastcol;
            return lastcol;
        }

        /// <summary>
        /// Returns the text remainder~prefix, with an empty prefix up to 26. Above 26, caltransno
        /// is col/26 and the remainder is col minus 26 times caltransno. A remainder of 0 means the
        /// name ends in Z, so it becomes 26 and caltransno drops by one. Example: 52 gives 2 and 0,
        /// which becomes 26 and 1, so the prefix is A and the name AZ. 53 gives 2 and 1, so B and
        /// then BA. Convert.ToInt16 throws above 32767.
        /// </summary>
        private string Return_excelcolBeforeadd(int col)
        {
            string lastcol = "";
            int diff = 0;
            if (col <= 26)
                return col + "~" + lastcol;

            int caltransno = col / 26;
            diff = 26 * caltransno;
            if (col > diff)
                col = Convert.ToInt16(col - diff);
            else
            {
                col = 26; caltransno = caltransno - 1;
            }
            lastcol = Return_excelcol(Convert.ToInt16(caltransno));

            return col + "~" + lastcol;

        }
        /// Print Data to Excel
        private void print_excelValueMultiplesheet(ref IWorkbook book, string s, string printstr, int mflag, bool bold, int sheet)
        {
            // Writes printstr into the cell at address s on the given sheet. Mode 0 stores the
            // text as is. Any other mode tries to store a number with the format #,##0.00, so
            // 1500.5 shows as 1,500.50. Blank text in a numeric mode leaves the cell untouched.
            string newstr = printstr.ToString();
            decimal g;
            if (mflag == 0)
                book.Worksheets[sheet].Cells[s].Value = newstr;
            else
            {
                if (newstr.Trim() != "")
                {
                    // Convert.ToDecimal uses the current culture, so the accepted separators
                    // depend on the server's settings. If parsing fails, the text is stored
                    // instead, a lone dash becomes an empty cell, and the number format is applied
                    // anyway.
                    try
                    {
                        g = Convert.ToDecimal(newstr);
                        book.Worksheets[sheet].Cells[s].Value = g;
                        book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                    }
                    catch
                    {
                        if (s.Trim() != "")
                        {
                            if (newstr.Trim() == "-")
                                book.Worksheets[sheet].Cells[s].Value = "";
                            else
                                book.Worksheets[sheet].Cells[s].Value = newstr;
                            book.Worksheets[sheet].Cells[s].NumberFormat = "#,##0.00";
                        }
                    }
                }
            }
            // Bold is applied after the value in every mode. Headings pass true and data rows pass
            // false.
            if (bold)
            {
                book.Worksheets[sheet].Cells[s].Font.Bold = true;
            }
        }

        /// <summary>
        /// Exports the status-22 party table, filtered to Regular_Taxpayer rows, as BulkNotice.xls.
        /// Unlike Export, it has a single layout that includes the Last Get, Last Status and New
        /// Notice Found columns.
        /// </summary>
        private void Exportnotice()
        {

            DataTable dt = new repBulkPartInfo().GetinfoAllParty(22, HandlerCommon.nvc["WithGSTIN"]);
            DataView dv = dt.DefaultView;
            dv.RowFilter = "Regtype='Regular_Taxpayer'";
            DataTable dttofiltered = dv.ToTable();

            ExcelWork WB = new ExcelWork();
            ExSheet ws = new ExSheet();
            ws.Name = "WorkBook";

            ws.Title = new string[] { " Bulk Notice" };
            ws.Column.Add(new ExSheetColumn(20, "codeno", "codeno", "string"));
            ws.Column.Add(new ExSheetColumn(25, "GSTIN", "GSTIN", "string"));
            ws.Column.Add(new ExSheetColumn(45, "Dealer Name", "LegalName", "string"));
            ws.Column.Add(new ExSheetColumn(20, "Registration Date", "RegDate", "string"));
            ws.Column.Add(new ExSheetColumn(20, "Last Get", "lastGetTime", "string"));
            ws.Column.Add(new ExSheetColumn(15, "Last Status", "Status", "string"));
            ws.Column.Add(new ExSheetColumn(15, "New Notice Found", "changeInPdfNo", "string"));
            ws.Table = dttofiltered;
            WB.Sheet(ws);
            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.ContentType = "application/vnd.ms-excel";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=BulkNotice.xls");
            WB.book.SaveAs(System.Web.HttpContext.Current.Response.OutputStream);
            System.Web.HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Fetches the cancelled-party table and finishes by writing it to Resp.data as JSON with
        /// null members kept, unlike the other paths, which drop them. When Excel or isMail has a
        /// value, the report workbook is built first. isMail takes precedence and sends the
        /// workbook to the mailer; otherwise it is downloaded.
        /// </summary>
        private void CancelPartys()
        {
            DataTable dt = new repBulkPartInfo().GetCancelParty();
            if (!string.IsNullOrEmpty(HandlerCommon.nvc["Excel"]) || !string.IsNullOrEmpty(HandlerCommon.nvc["isMail"]))
            {
                ExcelWork WB = new ExcelWork();
                ExSheet ws = new ExSheet();
                ws.Name = "WorkBook";
                ws.Title = new string[] { "GSTR-10 Status Report" };
                ws.Column.Add(new ExSheetColumn(15, "Code No", "codeno", "string"));
                ws.Column.Add(new ExSheetColumn(20, "GSTIN", "GSTIN", "string"));
                ws.Column.Add(new ExSheetColumn(35, "Party Name", "LegalName", "string"));
                ws.Column.Add(new ExSheetColumn(15, "RC cancel on", "Canceldt", "string"));
                ws.Column.Add(new ExSheetColumn(15, "Cancel Order", "CancelOrderdt", "string"));
                ws.Column.Add(new ExSheetColumn(18, "GSTR-10 Due date", "duedt", "string"));
                ws.Column.Add(new ExSheetColumn(15, "GSTR-10 Status", "FileStatus", "string"));
                ws.Column.Add(new ExSheetColumn(18, "GSTR-10 Filed On", "Filedt", "string"));
                ws.Column.Add(new ExSheetColumn(15, "Dealy in days", "Dealyday", "string"));
                // Commits any pending row changes in the table before it becomes the sheet's
                // source.
                dt.AcceptChanges();
                ws.Table = dt;
                WB.Sheet(ws);
                // Renders the report into memory in Excel XML spreadsheet format and copies it to
                // a byte array, which the mail path attaches as GSTR10StatusReport.xls.
                System.IO.Stream stream = new System.IO.MemoryStream();
                WB.book.SaveAs(stream, XlFileFormat.ExcelXmlSpreadsheet);

                byte[] data = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(data, 0, (int)stream.Length);
                stream.Close();
                string filename = "GSTR10StatusReport.xls";
                if (!string.IsNullOrEmpty(HandlerCommon.nvc["isMail"]))
                {
                    if (data != null)
                    {
                        // The mailer is created with the shared codeno and stored in the session
                        // key Co_Mail. Redirect is then called with the report page as both of its
                        // arguments.
                        EvraNia.CoMailer.MailUtil util = new EvraNia.CoMailer.MailUtil(HandlerCommon.codeno);
                        util.Subject = "GSTR-10 Status Report";
                        util.Header = "Dear Sir/Madam,";
                        util.Body = "GSTR-10 Status Report";
                        util.Footer = "By BrineVik";
                        util.AddFile(data, filename);
                        util.MailFrom = "BrineVik";
                        HttpContext.Current.Session["Co_Mail"] = util;
                        util.Redirect("~/BrineVik/CancelPartyReport.htm", "~/BrineVik/CancelPartyReport.htm");
                    }
                }

                else
                    WB.Download(filename);

            }
            Newtonsoft.Json.JsonSerializerSettings jsonSettings2 = new Newtonsoft.Json.JsonSerializerSettings();
            jsonSettings2.Formatting = Newtonsoft.Json.Formatting.None;
            jsonSettings2.NullValueHandling = Newtonsoft.Json.NullValueHandling.Include;
            // With NullValueHandling set to Include, empty dates and statuses arrive as explicit
            // nulls, not as missing members.
            HandlerCommon.Resp.data = Newtonsoft.Json.JsonConvert.SerializeObject(dt, jsonSettings2);

        }
    }
}
