/*
 * Builds GST return reports and small JSON answers for requests, keyed by the GST code held in
 * session under "gstcodeno" and, in most handlers, by finyear or assYear and period read from
 * requestParams. The two 3B-versus-2B handlers call usp_gst_Gstr_3B_cmpr2b with identical
 * parameters. One serialises the resulting dataset to JSON. The other lays the first three tables
 * out as an .xls workbook, then either mails it or writes it back as base64. The 2B handlers pick
 * between quarterly ("Q") and monthly ("M") data, delete a period's 2B data, or derive the mode
 * from the two preceding periods and save it as a remark row. GetBillAmount returns an outstanding
 * bill figure when a setup flag allows it.
 */
using System;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.Drawing;
using System.Xml;
using GSTREFiling;
using Newtonsoft.Json;
using NativeExcel;
using EvraNia;
using EvraNia.CommFunctions;

public partial class BrineVik_servicepage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{

	/// <summary>
	/// Handlers index this collection directly for finyear, period, assYear and action, so it must
	/// be filled before any handler runs.
	/// </summary>
	NameValueCollection requestParams;
	string action;
    /// <summary>
    /// Each comparison handler replaces this with a fresh instance before calling it, so no state
    /// carries over between calls.
    /// </summary>
    ClsComnFunAll CommonFunctions;

    //new on 28 12 2018 to mail gst 3b print
    void Gstr_3bcmpr2b_mailPrint()
    {
        // Only the catch block leaves failure JSON here for writeToEnd; the download branch ends
        // the response itself and returns early.
        String data = "";
        // These reads sit outside the try block, so a missing session entry throws to the caller
        // instead of producing failed JSON. Convert.ToInt32 on a missing parameter yields 0, while
        // non-numeric text throws a FormatException.
        string m_Codeno = Session["gstcodeno"].ToString();

        int finyear = Convert.ToInt32(requestParams["finyear"]);
        int period = Convert.ToInt32(requestParams["period"]);

        try
        {
            //Data 3B data pick here 
            CommonFunctions = new ClsComnFunAll();

            // Rows of name/value pairs for the procedure. Gstr_3bcmpr2b builds exactly the same
            // pairs, so the spreadsheet and the JSON view come from the same result set.
            object[,] parameters = new object[4, 2] { 
                                    { "action", "get_totsumm_g3b_g2b_tillmnth_QRMP" }, 
                                    { "codeno", m_Codeno },{ "period", period.ToString() }, {  "year",finyear.ToString() }};

            // The layout below reads Tables[0] through Tables[2], one per section, so the dataset
            // must return at least three tables or the indexing throws.
            var myDs = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmpr2b", GSTExtLib.DB.ID, finyear, parameters);

            // Fill colour for the two header rows of each section.
            System.Drawing.Color BlueShadeLite = System.Drawing.Color.FromArgb(181, 199, 231);

            IWorkbook workbook = Factory.CreateWorkbook();
            string cellname = "";
            // 17 columns, A to Q: a period label plus four groups of four tax heads (3B, 2B,
            // difference, cumulative difference).
            int totalcolumnsize = 17;
            int rowindex = 6;
            // Every cell write targets worksheet index 1, the sheet added below.
            int sheetnumber = 1;
            int rowNo = 1;

            // ToString here throws for a missing finyear, which Convert.ToInt32 above had mapped
            // to 0. The catch turns that into failed JSON.
            string f_y = requestParams["finyear"].ToString();
            string hyp = "-";
            int f_yr = Convert.ToInt32(requestParams["finyear"].ToString()) + 1;
            // A finyear of N gives the label "N-(N+1)".
            string fnn = f_y + hyp + f_yr.ToString();


            // The sheet is filled only when the first table has rows. Otherwise an empty workbook
            // is still saved, stored in session and sent or mailed.
            if (myDs.Tables[0].Rows.Count > 0)
            {
                #region

                workbook.Worksheets.Add();
                workbook.Worksheets[sheetnumber].Name = "3B Compare 2B";


                Coffice obj = new Coffice();
                // Client details supply the business name shown in the second title row; the row
                // must carry a businessnm column.
                DataRow dr1 = obj.GetClientDetailDro("Name", m_Codeno, 0);
                string businessname = Convert.ToString(dr1["businessnm"]);
                // The variable gstin is reused as a general label holder: first the report title,
                // then the client line, then each section heading.
                string gstin = "Compare 3B with 2B Report For F.Y. " +fnn;

                cellname = "A1";
                workbook.Worksheets[sheetnumber].Cells.Font.Name = "Arial";
                workbook.Worksheets[sheetnumber].Cells.Font.Size = 10;
                workbook.Worksheets[sheetnumber].Cells[cellname].Value = gstin;
                workbook.Worksheets[sheetnumber].Cells[cellname].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[sheetnumber].Cells[cellname].Font.Bold = true;
                // The title is merged across all 17 columns so it centres over the whole table.
                workbook.Worksheets[sheetnumber].Range[1, 1, 1, totalcolumnsize].Merge();

                gstin = businessname + "(" + m_Codeno + ")";

                cellname = "A2";
                workbook.Worksheets[sheetnumber].Cells.Font.Name = "Arial";
                workbook.Worksheets[sheetnumber].Cells.Font.Size = 10;
                workbook.Worksheets[sheetnumber].Cells[cellname].Value = gstin;
                workbook.Worksheets[sheetnumber].Cells[cellname].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                workbook.Worksheets[sheetnumber].Cells[cellname].Font.Bold = true;
                workbook.Worksheets[sheetnumber].Range[2, 1, 2, totalcolumnsize].Merge();


                int headrow = 0;

                // Three fixed blocks 18 rows apart. Headings sit at rows 3, 21 and 39, and data
                // starts three rows later at 6, 24 and 42. The first two tables must therefore fit
                // in 15 rows each to stay clear of the next block's heading.
                for (int k = 0; k < 3; k++)
                {
                    if (k == 0)
                    {
                        headrow = 3; gstin = "Total"; rowindex = 6;
                    }
                    else if (k == 1)
                    {
                        headrow = 21; gstin = "Excluding Reverse Charge"; rowindex = 24;
                    }
                    else if (k == 2)
                    {
                        headrow = 39; gstin = "Reverse Charge"; rowindex = 42;
                    }

                    cellname = "A" + headrow.ToString();
                    workbook.Worksheets[sheetnumber].Cells.Font.Name = "Arial";
                    workbook.Worksheets[sheetnumber].Cells.Font.Size = 10;
                    workbook.Worksheets[sheetnumber].Cells[cellname].Font.Bold = true;
                    workbook.Worksheets[sheetnumber].Cells[cellname].Value = gstin;

                    // The first header row holds the group captions, repeated in each of the four
                    // cells that the merges below join into one.
                    headrow = headrow + 1;

                    workbook.Worksheets[sheetnumber].Cells["A" + headrow.ToString()].Value = "Eligible ITC";
                    workbook.Worksheets[sheetnumber].Cells["B" + headrow.ToString()].Value = "As per GSTR-3B";
                    workbook.Worksheets[sheetnumber].Cells["C" + headrow.ToString()].Value = "As per GSTR-3B";
                    workbook.Worksheets[sheetnumber].Cells["D" + headrow.ToString()].Value = "As per GSTR-3B";
                    workbook.Worksheets[sheetnumber].Cells["E" + headrow.ToString()].Value = "As per GSTR-3B";
                    workbook.Worksheets[sheetnumber].Cells["F" + headrow.ToString()].Value = "As per GSTR-2B";
                    workbook.Worksheets[sheetnumber].Cells["G" + headrow.ToString()].Value = "As per GSTR-2B";
                    workbook.Worksheets[sheetnumber].Cells["H" + headrow.ToString()].Value = "As per GSTR-2B";
                    workbook.Worksheets[sheetnumber].Cells["I" + headrow.ToString()].Value = "As per GSTR-2B";
                    workbook.Worksheets[sheetnumber].Cells["J" + headrow.ToString()].Value = "Difference";
                    workbook.Worksheets[sheetnumber].Cells["K" + headrow.ToString()].Value = "Difference";
                    workbook.Worksheets[sheetnumber].Cells["L" + headrow.ToString()].Value = "Difference";
                    workbook.Worksheets[sheetnumber].Cells["M" + headrow.ToString()].Value = "Difference";
                    workbook.Worksheets[sheetnumber].Cells["N" + headrow.ToString()].Value = "Cumulative Difference";
                    workbook.Worksheets[sheetnumber].Cells["O" + headrow.ToString()].Value = "Cumulative Difference";
                    workbook.Worksheets[sheetnumber].Cells["P" + headrow.ToString()].Value = "Cumulative Difference";
                    workbook.Worksheets[sheetnumber].Cells["Q" + headrow.ToString()].Value = "Cumulative Difference";

                    // Merges B–E, F–I, J–M and N–Q so each caption spans its own four tax-head
                    // columns.
                    workbook.Worksheets[sheetnumber].Range[headrow, 2, headrow, 5].Merge();
                    workbook.Worksheets[sheetnumber].Range[headrow, 6, headrow, 9].Merge();
                    workbook.Worksheets[sheetnumber].Range[headrow, 10, headrow, 13].Merge();
                    workbook.Worksheets[sheetnumber].Range[headrow, 14, headrow, 17].Merge();


                    // The second header row names the four tax heads under each group, in the same
                    // order the data columns are written.
                    headrow = headrow + 1;

                    workbook.Worksheets[sheetnumber].Cells["A" + headrow.ToString()].Value = "Period";
                    workbook.Worksheets[sheetnumber].Cells["B" + headrow.ToString()].Value = "IGST";
                    workbook.Worksheets[sheetnumber].Cells["C" + headrow.ToString()].Value = "CGST";
                    workbook.Worksheets[sheetnumber].Cells["D" + headrow.ToString()].Value = "SGST";
                    workbook.Worksheets[sheetnumber].Cells["E" + headrow.ToString()].Value = "CESS";
                    workbook.Worksheets[sheetnumber].Cells["F" + headrow.ToString()].Value = "IGST";
                    workbook.Worksheets[sheetnumber].Cells["G" + headrow.ToString()].Value = "CGST";
                    workbook.Worksheets[sheetnumber].Cells["H" + headrow.ToString()].Value = "SGST";
                    workbook.Worksheets[sheetnumber].Cells["I" + headrow.ToString()].Value = "CESS";
                    workbook.Worksheets[sheetnumber].Cells["J" + headrow.ToString()].Value = "IGST";
                    workbook.Worksheets[sheetnumber].Cells["K" + headrow.ToString()].Value = "CGST";
                    workbook.Worksheets[sheetnumber].Cells["L" + headrow.ToString()].Value = "SGST";
                    workbook.Worksheets[sheetnumber].Cells["M" + headrow.ToString()].Value = "CESS";
                    workbook.Worksheets[sheetnumber].Cells["N" + headrow.ToString()].Value = "IGST";
                    workbook.Worksheets[sheetnumber].Cells["O" + headrow.ToString()].Value = "CGST";
                    workbook.Worksheets[sheetnumber].Cells["P" + headrow.ToString()].Value = "SGST";
                    workbook.Worksheets[sheetnumber].Cells["Q" + headrow.ToString()].Value = "CESS";
                    // Ranges from headrow - 1 to headrow cover both header rows, so wrapping,
                    // bolding, centring, fill and borders apply to the pair.
                    workbook.Worksheets[sheetnumber].Range[headrow - 1, 1, headrow, 17].WrapText = true;
                    workbook.Worksheets[sheetnumber].Range[headrow - 1, 1, headrow, 17].Autofit();
                    workbook.Worksheets[sheetnumber].Range[headrow - 1, 1, headrow, 17].Font.Bold = true;
                    workbook.Worksheets[sheetnumber].Range[headrow - 1, 1, headrow, totalcolumnsize].HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    // With the split at row 5, the titles and the first section's header rows stay
                    // on screen while scrolling. The freeze is turned on only on the first pass,
                    // because the same split serves all sections.
                    workbook.Worksheets[sheetnumber].SplitRow = 5;

                    if (k == 0)
                    {
                        workbook.Worksheets[sheetnumber].FreezePanes = true;
                    }

                    workbook.Worksheets[sheetnumber].Range[headrow - 1, 1, headrow, 17].Interior.Color = BlueShadeLite;

                    workbook.Worksheets[sheetnumber].Cells[headrow - 1, 1, headrow, 17].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
                    workbook.Worksheets[sheetnumber].Cells[headrow - 1, 1, headrow, 17].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
                    workbook.Worksheets[sheetnumber].Cells[headrow - 1, 1, headrow, 17].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
                    workbook.Worksheets[sheetnumber].Cells[headrow - 1, 1, headrow, 17].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;


                    // Widths belong to whole columns, so each pass sets the same values again: 13
                    // for the period column and 14 for each amount column.
                    workbook.Worksheets[sheetnumber].Cells["A" + headrow.ToString()].ColumnWidth = Convert.ToDouble(13);
                    workbook.Worksheets[sheetnumber].Cells["B" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["C" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["D" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["E" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["F" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["G" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["H" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["I" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["J" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["K" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["L" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["M" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["N" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["O" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["P" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);
                    workbook.Worksheets[sheetnumber].Cells["Q" + headrow.ToString()].ColumnWidth = Convert.ToDouble(14);


                    // Row i of table k lands at rowindex + i; for example, k = 1 and i = 2 gives
                    // row 26.
                    for (int i = 0; i < myDs.Tables[k].Rows.Count; i++)
                    {
                        DataRow detailsView = myDs.Tables[k].Rows[i];

                        rowNo = rowindex + i;

                        workbook.Worksheets[sheetnumber].Cells["A" + rowNo].Value = detailsView["PeriodName"].ToString();
                        // A null field converts to an empty string and is skipped, so its cell
                        // stays blank rather than showing zero. Non-empty text goes to
                        // print_excelValueCommasep for the named cell.
                        if (!string.IsNullOrEmpty(detailsView["igst"].ToString())) print_excelValueCommasep(ref workbook, "B" + rowNo, detailsView["igst"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cgst"].ToString())) print_excelValueCommasep(ref workbook, "C" + rowNo, detailsView["cgst"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["sgst"].ToString())) print_excelValueCommasep(ref workbook, "D" + rowNo, detailsView["sgst"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cess"].ToString())) print_excelValueCommasep(ref workbook, "E" + rowNo, detailsView["cess"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["igst_2b"].ToString())) print_excelValueCommasep(ref workbook, "F" + rowNo, detailsView["igst_2b"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cgst_2b"].ToString())) print_excelValueCommasep(ref workbook, "G" + rowNo, detailsView["cgst_2b"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["sgst_2b"].ToString())) print_excelValueCommasep(ref workbook, "H" + rowNo, detailsView["sgst_2b"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cess_2b"].ToString())) print_excelValueCommasep(ref workbook, "I" + rowNo, detailsView["cess_2b"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["igst_diff"].ToString())) print_excelValueCommasep(ref workbook, "J" + rowNo, detailsView["igst_diff"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cgst_diff"].ToString())) print_excelValueCommasep(ref workbook, "K" + rowNo, detailsView["cgst_diff"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["sgst_diff"].ToString())) print_excelValueCommasep(ref workbook, "L" + rowNo, detailsView["sgst_diff"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cess_diff"].ToString())) print_excelValueCommasep(ref workbook, "M" + rowNo, detailsView["cess_diff"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["igst_cum"].ToString())) print_excelValueCommasep(ref workbook, "N" + rowNo, detailsView["igst_cum"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cgst_cum"].ToString())) print_excelValueCommasep(ref workbook, "O" + rowNo, detailsView["cgst_cum"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["sgst_cum"].ToString())) print_excelValueCommasep(ref workbook, "P" + rowNo, detailsView["sgst_cum"].ToString(), sheetnumber);
                        if (!string.IsNullOrEmpty(detailsView["cess_cum"].ToString())) print_excelValueCommasep(ref workbook, "Q" + rowNo, detailsView["cess_cum"].ToString(), sheetnumber);


                        // Amount columns B to Q are right-aligned; the period label in column A
                        // keeps its default alignment.
                        workbook.Worksheets[sheetnumber].Range[rowNo, 2, rowNo, totalcolumnsize].HorizontalAlignment = XlHAlign.xlHAlignRight;
                        // A row whose PeriodName is exactly "Total" is bolded across the full
                        // width.
                        if (detailsView["PeriodName"].ToString() == "Total") workbook.Worksheets[sheetnumber].Range[rowNo, 1, rowNo, totalcolumnsize].Font.Bold = true;
                    }
                }
                #endregion
            }

            int idx = 0;
            byte[] buffer = null;

            if (workbook != null)
            {
                Stream stream = new MemoryStream();
                // xlExcel8 is the binary .xls format, matching the file name used for the session
                // and the mail attachment.
                workbook.SaveAs(stream, XlFileFormat.xlExcel8);
                buffer = new byte[stream.Length];
                // The stream is rewound after SaveAs so Read copies the workbook from its first
                // byte into the buffer.
                stream.Position = 0;
                stream.Read(buffer, idx, (int)stream.Length);
                stream.Close();
                data = System.Convert.ToBase64String(buffer);
            }

            // The bytes and file name go into session before the action check, so they are set in
            // both the mail and download branches.
            Session["ExcelExcel"] = buffer;
            Session["sFilename"] = "GST3Bcmpr2B.xls";

            // Only the exact action "Gstr_3bcmpr2b_mail" sends mail; any other action returns the
            // workbook as base64 text.
            if (requestParams["action"].ToString() == "Gstr_3bcmpr2b_mail")
            {
                EvraNia.CoMailer.MailUtil co_mail = new EvraNia.CoMailer.MailUtil(m_Codeno);

                int secoundyear = 0;
                // finyear already passed the ToString call above, so the parse sees numeric text.
                // F + 1 - 2000 then leaves the two-digit following year for F from 1999 to 2098.
                int.TryParse(requestParams["finyear"].ToString(), out secoundyear);
                secoundyear = secoundyear + 1 - 2000;
                // The body starts with the client name and GSTIN from getCompnameWithGSTN,
                // followed by the same year range as the subject.
                string mailBody = getCompnameWithGSTN(m_Codeno) + " : Kindly find attachment of GST 3B comprasion with 2B sheet for the period of " + requestParams["finyear"].ToString()
                    + "-" + secoundyear.ToString();
                string subject = "GST 3B comprasion with 2B sheet for the period of " + requestParams["finyear"].ToString()
                    + "-" + secoundyear.ToString();

                co_mail.Subject = subject;
                co_mail.Header = "Dear Sir/Madam,";
                co_mail.Body = mailBody;
                co_mail.Footer = "By BrineVik";
                // The attachment reuses the in-memory buffer, so no file is written to disk.
                co_mail.AddFile(buffer, "GST3Bcmpr2B.xls");
                co_mail.MailFrom = "BrineVik";
                // The configured mailer is placed in session before Redirect is called on it.
                Session["Co_Mail"] = co_mail;
                co_mail.Redirect("~/BrineVik/Gstr3B_Compr_2B.htm", "~/BrineVik/Gstr3B_Compr_2B.htm", -1, "");
            }
            else
            {
                // Clear drops anything already buffered, so the body holds only the base64
                // workbook. End stops further page output.
                Response.Clear();
                Response.Write(System.Convert.ToBase64String(buffer));
                Response.End();
                return;
            }

        }

        catch (Exception ex)
        {
            // Any failure in building, saving or mailing is reported with the exception message
            // under a failed status.
            data = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        writeToEnd(data);
    }

    //new on 27 12 2018 to mail gst 3b
    void Gstr_3bcmpr2b()
    {
        // Unlike the mail/print handler, this path returns a JSON envelope on both success and
        // failure.
        String data = "";
        // As in the print handler, the session and number reads fall outside the try, so their
        // failures are not turned into failed JSON.
        string m_Codeno = Session["gstcodeno"].ToString();

        int finyear = Convert.ToInt32(requestParams["finyear"]);
        int period = Convert.ToInt32(requestParams["period"]);

        try
        {
            //Data 3B data pick here 
            CommonFunctions = new ClsComnFunAll();

            object[,] parameters = new object[4, 2] { 
                                    { "action", "get_totsumm_g3b_g2b_tillmnth_QRMP" }, 
                                    { "codeno", m_Codeno },{ "period", period.ToString() }, {  "year",finyear.ToString() }};

            var myDs = CommonFunctions.FillDataset_Comm("usp_gst_Gstr_3B_cmpr2b", GSTExtLib.DB.ID, finyear, parameters);

            // Renaming the first table sets its key in the JSON object; the other tables keep
            // whatever names the dataset gave them.
            myDs.Tables[0].TableName = "tbl3b2b";

            JsonSerializerSettings jss = new JsonSerializerSettings();
            jss.Formatting = Newtonsoft.Json.Formatting.None;
            // Including nulls keeps every column on every serialised row, so the client sees null
            // fields rather than missing ones.
            jss.NullValueHandling = NullValueHandling.Include;

            // Json.NET writes a DataSet as an object keyed by table name, each holding an array of
            // row objects.
            data = JsonConvert.SerializeObject(myDs, jss);
            // The serialised dataset is inserted raw as the data value, not as a quoted string.
            data = "{\"status\":\"success\",\"data\":" + data + "}";

        }

        catch (Exception ex)
        {
            data = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        writeToEnd(data);
    }
    private void GetBillAmt()
    {
        // The number is written straight to the response, with no JSON envelope and no call to
        // writeToEnd.
        int billAmt = GetBillAmount();
        Response.Write(billAmt);
    }

    public int GetBillAmount()
    {
        // The bill lookup runs only when this setup value reads "true" in any letter case;
        // otherwise the method returns 0.
        string isOutMessage = new EvraNia.Function.GF(99).ExecuteScalerQuery("SELECT IsNull(OutMessage,0) FROM tbl_gst_MasterSetup");
        // The session read comes before the flag check, so a missing code throws even when the
        // lookup would be skipped.
        string gstin = Session["gstcodeno"].ToString();

        if (isOutMessage.ToLower() != "true")
            return 0;
        int BillAmt = 0;
        EvraNia.CommFunctions.dataConnSQL obj2 = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.OfficeDB);
        // Parameter names are joined with "~" and matched by position to the values that follow.
        // The first table's first cell holds the amount.
        DataTable dt = obj2.FillDataset("UspBillOutStading_Rep", "@SoftType~@ReportType~@CodeNo~@FORTAX", "OFFLINE", "outbillpartyone", gstin, 1).Tables[0];
        // No rows or a blank first cell leave 0. Text that is not a whole number, such as a
        // decimal amount, makes Convert.ToInt32 throw, and nothing here catches it.
        if (dt.Rows.Count > 0 && dt.Rows[0][0].ToString().Trim() != "")
            BillAmt = Convert.ToInt32(dt.Rows[0][0].ToString());
        return BillAmt;
    }

    void get_mode_2b()
    {
        String data = "";
        string m_Codeno = Session["gstcodeno"].ToString();

        // The year comes from assYear here, not finyear as in the other handlers.
        int finyear = Convert.ToInt32(requestParams["assYear"]);
        int period = Convert.ToInt32(requestParams["period"]);
        int eprd = 0;

        // The first two months of each quarter map to the quarter's last month: 1 or 2 gives 3, 4
        // or 5 gives 6, and so on. Quarter-end months and any other value leave eprd at 0.
        if ((period == 1) || (period == 2))
            eprd = 3;
        else if ((period == 4) || (period == 5))
            eprd = 6;
        else if ((period == 7) || (period == 8))
            eprd = 9;
        else if ((period == 10) || (period == 11))
            eprd = 12;

        try
        {
            EvraNia.CommFunctions.dataConnSQL objdataconn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);

            string result = objdataconn.ExecSclrQry("usp_gst_gstr2B", "@action~@codeno~@period", "get_mode_2b", m_Codeno, eprd.ToString());
            // Only a "Q" result blocks the request; any other value, including empty, is reported
            // as allowed. The raw result is echoed in mode_2b either way.
            if (result == "Q")
                data = "{\"mode_2b\":\"" + result + "\",\"status\":\"notget\", \"data\":\"You cannot get data for this period because you have already get data quarterly\" }";
            else
                data = "{\"mode_2b\":\"" + result + "\",\"status\":\"get\", \"data\":\"You can get data for this period\" }";

        }

        catch (Exception ex)
        {
            data = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        writeToEnd(data);
    }

    void delete2bdata()
    {
        String result = "";
        string m_Codeno = Session["gstcodeno"].ToString();

        int finyear = Convert.ToInt32(requestParams["finyear"]);
        int period = Convert.ToInt32(requestParams["period"]);

        try
        {
            EvraNia.CommFunctions.dataConnSQL objdataconn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);

            // The success message is set only when the delete call returns without throwing.
            objdataconn.ExecNonQry("usp_gst_gstr2B", "@action~@codeno~@period", "delete2bdata", m_Codeno, period.ToString());

            result = "{ \"status\":\"success\", \"data\":\"Data deleted successfully\" }";

        }
        catch (Exception ex)
        {
            result = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }

        writeToEnd(result);
    }

    void checklast2prd_data2b()
    {
        string data = "";
        string m_Codeno = Session["gstcodeno"].ToString();

        int finyear = Convert.ToInt32(requestParams["finyear"]);
        int period = Convert.ToInt32(requestParams["period"]);

        try
        {
            EvraNia.CommFunctions.dataConnSQL objdataconn = new EvraNia.CommFunctions.dataConnSQL(sSoftwares.SOFT_GST, finyear);

            // Single quotes are doubled because the code is placed inside quoted SQL literals
            // below.
            string codeNoSql = m_Codeno.Replace("'", "''");

            string query = "";

            int p1, p2;
            // The two preceding periods are checked; period 6, for example, checks 5 and 4.
            p1 = period - 1;
            p2 = period - 2;

            // The query selects 1 only when neither the b2b nor the cdnr 2B table has any row for
            // this code in those two periods. Otherwise it selects 0.
            query = "if not exists(select * from tbl_gst_gstr2B_b2b where codeno='" + codeNoSql + "' and period in (" + p1.ToString() + "," + p2.ToString() + ")) and " +
                    "not exists(select * from tbl_gst_gstr2B_cdnr where codeno='" + codeNoSql + "' and period in (" + p1.ToString() + "," + p2.ToString() + "))";
            query += "select 1";
            query += " else ";
            query += "select 0";

            DataSet ds1 = objdataconn.FillDataset(query, CommandType.Text); ;

            // "M" is the default mode and is kept when the check returns 0 or no row.
            string mode_2b = "M";

            if (ds1.Tables[0].Rows.Count > 0)
            {
                // A result of 1, meaning no 2B rows in the two prior periods, sets the mode to
                // "Q".
                if (ds1.Tables[0].Rows[0][0].ToString() == "1")
                {
                    mode_2b = "Q";
                    data = "{ \"status\":\"success\", \"data\":\"Q\" }";
                }
                else
                {
                    data = "{ \"status\":\"success\", \"data\":\"M\" }";
                }
            }
            else
            {
                data = "{ \"status\":\"success\", \"data\":\"M\" }";
            }

            query = "";
            // This upserts one remark row keyed by code, period and mst_id 'mode_2b', inserting it
            // when absent and overwriting its remark otherwise. It runs after the response text is
            // chosen, so a failure here replaces that text with failed JSON.
            query = "if not exists(select * from tbl_gst_3BUserRemark where codeno = '" + codeNoSql + "' and period = '" + period.ToString() + "' and mst_id = 'mode_2b')";
            query += " begin ";
            query += " insert into tbl_gst_3BUserRemark(codeno, period, mst_id, remark, suppy_type) ";
            query += " select '" + codeNoSql + "', '" + period.ToString() + "','mode_2b','" + mode_2b.ToString() + "','in' ";
            query += " end ";
            query += " else ";
            query += " begin ";
            query += " update tbl_gst_3BUserRemark set remark = '" + mode_2b.ToString() + "' ";
            query += " where codeno = '" + codeNoSql + "' and period = '" + period.ToString() + "' and mst_id = 'mode_2b' ";
            query += " end ";

            // The check and the upsert run as two separate commands; the remark always reflects
            // the mode just computed.
            objdataconn.ExecNonQryText(query);
        }
        catch (Exception ex)
        {
            data = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
        }
        writeToEnd(data);
    }
}
