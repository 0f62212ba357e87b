/*
 * Builds Excel workbooks for GST reporting. One set of helpers places a single return-table line
 * of tax amounts on a sheet. The other set lays out a yearly and a month-wise HSN summary for
 * outward or inward supplies. The two HSN entry methods read the year, period and option flags
 * from the query and renumber months 1–3 as 13–15 so the range runs April to March. They then
 * fetch a yearly table and a per-month table and pass both to the sheet writers. The finished
 * workbook is either returned base64-encoded in the response or zipped and handed to a mail helper
 * kept in session. Row position is threaded through rrr, often by ref, so callers see where
 * writing stopped.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.UI;
using NativeExcel;
using GstReporting;
using System.Web;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Web.UI.WebControls;


public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    /// <summary>
    /// Looks up the first row whose pdesc matches, narrowed by rinfo when rinfo is not blank, and
    /// appends one seven-column line: z1, z2, sType, then the central, state, integrated and cess
    /// amounts. With no matching row all four amounts print as zero. rrr is advanced by one before
    /// writing and returned through ref, so the caller's counter points at the new line.
    /// </summary>
    private void print_GSTR9_Point678(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, System.Data.DataTable dtGSTR9, string pdesc, string rinfo, string sType, string z1, string z2, int mflag) {
        decimal Central_Tax78 = 0;
        decimal state_tax78 = 0;
        decimal Integrated_Tax78 = 0;
        decimal Cess78 = 0;

        // The filter is a DataTable expression, so pdesc and rinfo are quoted as string literals.
        // When several rows share the key, only the first match is used.
        string selectcondition = "pdesc='" + pdesc + "'";
        if (rinfo.Trim() != "") selectcondition = selectcondition + " and rinfo = '" + rinfo + "'";
        System.Data.DataRow[] dtrw = dtGSTR9.Select(selectcondition, "");
        if (dtrw.Length > 0) {
            Central_Tax78 = CDec(dtrw[0]["camt"].ToString());
            state_tax78 = CDec(dtrw[0]["samt"].ToString());
            Integrated_Tax78 = CDec(dtrw[0]["iamt"].ToString());
            Cess78 = CDec(dtrw[0]["csamt"].ToString());

            // For 7H the third column shows the row's Remark in parentheses instead of the passed
            // sType, but only when Remark is not blank; a Remark of "abc" gives "( abc )".
            if (pdesc.Trim().ToUpper() == "7H") {
                mflag = 1;
                if (dtrw[0]["Remark"].ToString().Trim() != "") sType = "( " + dtrw[0]["Remark"].ToString() + " )";
            }
        }

        clspcommon cls = new clspcommon();
        rrr = rrr + 1;
        // Fields are joined with "~" and paired with a "~"-joined type string of seven codes. That
        // string lines up with z1, z2, sType and the four formatted amounts, in that order.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + sType + "~" + cls.FormatAmount(Central_Tax78, true, "") + "~" + cls.FormatAmount(state_tax78, true, "") + "~" + cls.FormatAmount(Integrated_Tax78, true, "") + "~" + cls.FormatAmount(Cess78, true, ""), "S~S~S~N~N~N~N", false);
        // Column 2 holds z2, which can be long text, so it is wrapped.
        book.Worksheets[sheetno].Cells[rrr, 2].WrapText = true;            
    }

    /// <summary>
    /// Uses the same lookup as print_GSTR9_Point678 but writes the four raw decimal amounts into
    /// fixed cells on row rrr instead of appending a formatted line. rrr is passed by value and
    /// never moved, so the caller chooses the row and keeps its own counter. For point 7 or 8 the
    /// amounts go to columns D, E, F and G; for any other value they go to E, F, G and H. Each of
    /// the four cells gets a continuous border on all four edges.
    /// </summary>
    private void print_GSTR9_Point678New(ref NativeExcel.IWorkbook book, int rrr, int sheetno, System.Data.DataTable dtGSTR9, string pdesc, string rinfo, string sType, string z1, string z2, int mflag, int point) {
        decimal Central_Tax78 = 0;
        decimal state_tax78 = 0;
        decimal Integrated_Tax78 = 0;
        decimal Cess78 = 0;

        string selectcondition = "pdesc='" + pdesc + "'";
        if (rinfo.Trim() != "") selectcondition = selectcondition + " and rinfo = '" + rinfo + "'";
        System.Data.DataRow[] dtrw = dtGSTR9.Select(selectcondition, "");
        if (dtrw.Length > 0) {
            Central_Tax78 = CDec(dtrw[0]["camt"].ToString());
            state_tax78 = CDec(dtrw[0]["samt"].ToString());
            Integrated_Tax78 = CDec(dtrw[0]["iamt"].ToString());
            Cess78 = CDec(dtrw[0]["csamt"].ToString());

            if (pdesc.Trim().ToUpper() == "7H") {
                mflag = 1;
                if (dtrw[0]["Remark"].ToString().Trim() != "") sType = "( " + dtrw[0]["Remark"].ToString() + " )";
            }
        }

        clspcommon cls = new clspcommon();
        // With rrr 12, point 7 starts at cell D12 and point 6 starts at E12.
        string refcol = "E" + rrr.ToString();
        if (point == 7 || point == 8) refcol = "D" + rrr.ToString();

        // The decimal is stored as a number rather than passed through FormatAmount, so the cell
        // stays numeric in the sheet.
        book.Worksheets[sheetno].Cells[refcol].Value = Central_Tax78;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        // Each later amount moves one column right, staying within whichever column set was chosen
        // above.
        refcol = "F" + rrr.ToString();
        if (point == 7 || point == 8) refcol = "E" + rrr.ToString();
        book.Worksheets[sheetno].Cells[refcol].Value = state_tax78;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        refcol = "G" + rrr.ToString();
        if (point == 7 || point == 8) refcol = "F" + rrr.ToString();
        book.Worksheets[sheetno].Cells[refcol].Value = Integrated_Tax78;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;

        refcol = "H" + rrr.ToString();
        if (point == 7 || point == 8) refcol = "G" + rrr.ToString();
        book.Worksheets[sheetno].Cells[refcol].Value = Cess78;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeBottom].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeLeft].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeRight].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[refcol].Borders[NativeExcel.XlBordersIndex.xlEdgeTop].LineStyle = NativeExcel.XlLineStyle.xlContinuous;
    }

    /// <summary>
    /// Appends one line for a pdesc key: z1 and z2, then taxable value, central, state, integrated
    /// and cess amounts, all zero when no row matches. rrr is advanced and returned by ref, as in
    /// print_GSTR9_Point678.
    /// </summary>
    private void print_GSTR9_Point4(ref NativeExcel.IWorkbook book, ref int rrr, int sheetno, System.Data.DataTable dtGSTR9, string pdesc, string z1, string z2) {
        decimal Central_Tax5 = 0;
        decimal state_tax5 = 0;
        decimal Integrated_Tax5 = 0;
        decimal Cess5 = 0;
        decimal Taxable_Value5 = 0;

        System.Data.DataRow[] dtrw = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
        if (dtrw.Length > 0) {
            Taxable_Value5 = CDec(dtrw[0]["txval"].ToString());
            Central_Tax5 = CDec(dtrw[0]["camt"].ToString());
            state_tax5 = CDec(dtrw[0]["samt"].ToString());
            Integrated_Tax5 = CDec(dtrw[0]["iamt"].ToString());
            Cess5 = CDec(dtrw[0]["csamt"].ToString());

            // Only the 5N row is also added into the class-level *13 totals. These fields persist
            // across calls on the same page instance, so each 5N call adds again: two calls with a
            // taxable value of 100 raise Taxable_Value13 by 200.
            if (pdesc == "5N") {
                Taxable_Value13 += Taxable_Value5;
                Central_Tax13 += Central_Tax5;
                state_tax13 += state_tax5;
                Integrated_Tax13 += Integrated_Tax5;
                Cess13 += Cess5;
            }
        }
        clspcommon cls = new clspcommon();
        rrr = rrr + 1;
        // The seven type codes cover two text fields followed by five amounts.
        set_TableData2(ref book, ref rrr, sheetno, z1 + "~" + z2 + "~" + cls.FormatAmount(Taxable_Value5, true, "") + "~" + cls.FormatAmount(Central_Tax5, true, "") + "~" + cls.FormatAmount(state_tax5, true, "") + "~" + cls.FormatAmount(Integrated_Tax5, true, "") + "~" + cls.FormatAmount(Cess5, true, ""), "S~S~N~N~N~N~N", false);
        book.Worksheets[sheetno].Cells[rrr, 2].WrapText = true;
    }

    /// <summary>
    /// Entry point for the outward HSN summary. Either option is turned on by the mere presence of
    /// monthwise or sendmail in the query, whatever its value. Yearly mode writes one sheet.
    /// Month-wise mode writes the month-wise sheet as sheet 1 and then the yearly sheet as sheet 2.
    /// When the yearly table has no rows, the response carries only the error text.
    /// </summary>
    private void print_HSNsummaryOutward() {
        bool ismonthwise = false;
        if (queryParams["monthwise"] != null) ismonthwise = true;

        bool isSendmail = false;
        if (queryParams["sendmail"] != null) isSendmail = true;

        string strErr = "";
        // GstCodeNo must be in session; calling ToString on a missing entry throws.
        string codeNo = Session["GstCodeNo"].ToString();
        // Convert.ToInt16 throws above 32767, and the int.Parse calls throw on missing or
        // non-numeric values.
        int AssYear = System.Convert.ToInt16(queryParams["AssYear"].ToString());
        int strFrom = int.Parse(queryParams["periodfrom"]);
        int strTo = int.Parse(queryParams["periodto"]);

        // January to March are renumbered 13–15 so the range follows the financial year from
        // April. Periodfrom 4 and periodto 3 give a range of 4 to 15; periodfrom 2 and periodto 3
        // give 14 to 15. Months 4–12 pass through unchanged.
        int iPeriodTo = strTo;
        int iPeriodFrom = strFrom;
        if (strFrom == 1) iPeriodFrom = 13;
        if (strFrom == 2) iPeriodFrom = 14;
        if (strFrom == 3) iPeriodFrom = 15;

        if (strTo == 1) iPeriodTo = 13;
        if (strTo == 2) iPeriodTo = 14;
        if (strTo == 3) iPeriodTo = 15;

        // Table 0 is the yearly HSN summary and table 1 holds per-month rows with a month column;
        // the sheet writers read them in that order.
        DataSet ds_final = new DataSet();
        DataSet ds = GetHsnWisSmry_New(AssYear, codeNo, "out", iPeriodFrom, iPeriodTo);

        System.Data.DataTable dt = ds.Tables[0];
        dt.TableName = "tbl1";
        // Copies are added because a DataTable already owned by one DataSet cannot be added to
        // another. ds_final ends up with tbl1 at index 0 and tblmonth at index 1.
        ds_final.Tables.Add(dt.Copy());
        System.Data.DataTable dtmonth = ds.Tables[1];
        dtmonth.TableName = "tblmonth";
        ds_final.Tables.Add(dtmonth.Copy());

        
        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        // Only the yearly table is checked for rows. The client record supplies the company name
        // and GSTIN used in the headings.
        if (ds_final.Tables[0].Rows.Count > 0) {
            EvraNia.Coffice mcoffice = new EvraNia.Coffice();
            System.Data.DataRow dtrw = mcoffice.GetClientDetailDro("Name", codeNo, 0);
            string cmpname = dtrw["Name"].ToString();
            string gstinno = dtrw["GSTIN"].ToString();

            if (book != null) {
                if (!ismonthwise) {
                    print_HSNsummaryOutward_Detail(ref book, AssYear, cmpname, gstinno, codeNo, ds_final,1);
                } else {
                    // The month-wise writer runs first because it always writes sheet 1, so the
                    // yearly writer is given sheet 2.
                    print_HSNsummaryOutward_DetailMonthWise(ref book, AssYear, cmpname, gstinno, codeNo, ds_final);
                    print_HSNsummaryOutward_Detail(ref book, AssYear, cmpname, gstinno, codeNo, ds_final,2);
                }
            }
        } else {
            strErr = "E01 There is no record available to print";
            // Clearing drops anything already buffered so the body is only the error text.
            // Response.End stops the request, so nothing below runs.
            Response.Clear();
            Response.Write(strErr);
            Response.End();
            return;
        }

        if (book != null) {
            if (!isSendmail) {
                Stream fs = new MemoryStream();
                // xlWorkbookNormal saves the binary .xls format, matching the .xls file names used
                // here.
                book.SaveAs(fs, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] buffer = new byte[fs.Length];
                // The stream is rewound before reading, since saving leaves its position at the
                // end.
                fs.Position = 0;                
                fs.Read(buffer, 0, (int)fs.Length);
                fs.Close();
                // The workbook goes back as base64 text in the response body. The same bytes are
                // also kept in session under ExcelExcel, along with a file name and a report tag.
                hdnExcelData.Value = Convert.ToBase64String(buffer);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buffer;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            } else {
                string mpath = Server.MapPath("~/BrineVik");
                string nfile = Path.Combine(mpath, "HSNsummaryoutword_" + Guid.NewGuid().ToString("N") + ".zip");
                // The zip has a name of its own under ~/BrineVik and is removed after it is read
                // back.
                if (File.Exists(nfile)) File.Delete(nfile);

                Stream fs = new MemoryStream();
                book.SaveAs(fs, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] dbuffer = new byte[fs.Length];
                fs.Position = 0;
                fs.Read(dbuffer, 0, (int)fs.Length);
                fs.Close();

                // 4 KB scratch buffer used by StreamUtils.Copy to move the workbook into the zip
                // entry.
                byte[] buffer = new byte[4096];
                MemoryStream rs = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream sOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(rs);
                sOut.SetLevel(9); // 0 - store only to 9 - means best compression

                MemoryStream sFile = new MemoryStream(dbuffer);
                sFile.Position = 0;
                // A single entry named HSNsummaryoutword.xls holds the whole workbook.
                sOut.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("HSNsummaryoutword.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(sFile, sOut, buffer);
                sOut.CloseEntry();
                // Finish writes the zip's closing records without closing rs, which is still read
                // below.
                sOut.Finish();

                // GetBuffer returns the whole backing array, including unused capacity. Shrinking
                // Capacity to Length first makes that array exactly the zip bytes; otherwise, for
                // example, 5,000 written bytes in an 8,192-byte buffer would carry trailing zeros.
                rs.Capacity = (int)rs.Length;
                rs.Position = 0;

                byte[] myarray = rs.GetBuffer();
                File.WriteAllBytes(nfile, myarray);
                // dbuffer now holds the zip bytes read back from the file, replacing the workbook
                // bytes it held before.
                dbuffer = File.ReadAllBytes(nfile);
                File.Delete(nfile);

                // The mailer and its subject are built from the sCodeNo field.
                EvraNia.CoMailer.MailUtil _mailutil = new EvraNia.CoMailer.MailUtil(sCodeNo);
                _mailutil.Subject = getCompname(sCodeNo) + " : Please find HSN Summary outward";
                _mailutil.Header = "Dear Sir/Madam,";
                string body = " Please Check ";
                _mailutil.Body = body;
                _mailutil.Footer = "By BrineVik";
                // The attachment is the zip, not the bare .xls.
                _mailutil.AddFile(dbuffer, "HSNsummaryoutword.zip");
                _mailutil.MailFrom = "BrineVik";
                Session["Co_Mail"] = _mailutil;
                _mailutil.Redirect("~/BrineVik/Report_Utilities.html", "~/BrineVik/Report_Utilities.html", -1, "");
            }
        }
    }

    /// <summary>
    /// Inward counterpart of print_HSNsummaryOutward, with the same query handling, period mapping,
    /// sheet order and output paths. It fetches with "in", calls the inward sheet writers, and
    /// names the zip, the entry and the subject for inward.
    /// </summary>
    private void print_HSNsummaryInward() {
        bool isSendmail = false;
        if (queryParams["sendmail"] != null) isSendmail = true;

        bool ismonthwise = false;
        if (queryParams["monthwise"] != null) ismonthwise = true;

        string strErr = "";
        string codeNo = Session["GstCodeNo"].ToString();
        int AssYear = System.Convert.ToInt16(queryParams["AssYear"].ToString());
        int strFrom = int.Parse(queryParams["periodfrom"]);
        int strTo = int.Parse(queryParams["periodto"]);

        int iPeriodTo = strTo;
        int iPeriodFrom = strFrom;
        // Same 1–3 to 13–15 renumbering as the outward entry, so the range runs April to March.
        if (strFrom == 1) iPeriodFrom = 13;
        if (strFrom == 2) iPeriodFrom = 14;
        if (strFrom == 3) iPeriodFrom = 15;

        if (strTo == 1) iPeriodTo = 13;
        if (strTo == 2) iPeriodTo = 14;
        if (strTo == 3) iPeriodTo = 15;

        DataSet ds_final = new DataSet();
        DataSet ds = GetHsnWisSmry_New(AssYear, codeNo, "in", iPeriodFrom, iPeriodTo);

        System.Data.DataTable dt = ds.Tables[0];
        dt.TableName = "tbl1";
        ds_final.Tables.Add(dt.Copy());
        System.Data.DataTable dtmonth = ds.Tables[1];
        dtmonth.TableName = "tblmonth";
        // ds_final holds tbl1 at index 0 and tblmonth at index 1, the indexes the inward writers
        // expect.
        ds_final.Tables.Add(dtmonth.Copy());


        NativeExcel.IWorkbook book = NativeExcel.Factory.CreateWorkbook();
        if (ds_final.Tables[0].Rows.Count > 0) {
            EvraNia.Coffice mcoffice = new EvraNia.Coffice();
            System.Data.DataRow dtrw = mcoffice.GetClientDetailDro("Name", codeNo, 0);
            string cmpname = dtrw["Name"].ToString();
            string gstinno = dtrw["GSTIN"].ToString();

            if (book != null) {
                if (!ismonthwise) {
                    print_HSNsummaryInward_Detail(ref book, AssYear, cmpname, gstinno, codeNo, ds_final, 1);
                } else {
                    // The month-wise sheet is written as sheet 1, then the yearly sheet as sheet
                    // 2.
                    print_HSNsummaryInward_DetailMonthwise(ref book, AssYear, cmpname, gstinno, codeNo, ds_final);
                    print_HSNsummaryInward_Detail(ref book, AssYear, cmpname, gstinno, codeNo, ds_final,2);
                }
            }
        } else {
            strErr = "E01 There is no record available to print";
            // Only the error text is sent, and Response.End stops the request before any workbook
            // is saved.
            Response.Clear();
            Response.Write(strErr);
            Response.End();
            return;
        }

        if (book != null) {
            if (!isSendmail) {
                Stream fs = new MemoryStream();
                book.SaveAs(fs, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] buffer = new byte[fs.Length];
                fs.Position = 0;
                fs.Read(buffer, 0, (int)fs.Length);
                fs.Close();
                // Base64 text in the response body; the raw bytes are also kept in session under
                // ExcelExcel.
                hdnExcelData.Value = Convert.ToBase64String(buffer);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buffer;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            } else {
                string mpath = Server.MapPath("~/BrineVik");
                string nfile = Path.Combine(mpath, "HSNsummaryinword_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(nfile)) File.Delete(nfile);

                Stream fs = new MemoryStream();
                book.SaveAs(fs, NativeExcel.XlFileFormat.xlWorkbookNormal);
                byte[] dbuffer = new byte[fs.Length];
                fs.Position = 0;
                fs.Read(dbuffer, 0, (int)fs.Length);
                fs.Close();

                byte[] buffer = new byte[4096];
                MemoryStream rs = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream sOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(rs);
                sOut.SetLevel(9); // 0 - store only to 9 - means best compression

                MemoryStream sFile = new MemoryStream(dbuffer);
                sFile.Position = 0;
                sOut.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("HSNsummaryinword.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(sFile, sOut, buffer);
                sOut.CloseEntry();
                // Finish completes the archive while leaving rs open for the reads below.
                sOut.Finish();

                // Same trim as the outward path, so GetBuffer yields only the zip bytes with no
                // spare capacity.
                rs.Capacity = (int)rs.Length;
                rs.Position = 0;

                byte[] myarray = rs.GetBuffer();
                File.WriteAllBytes(nfile, myarray);
                dbuffer = File.ReadAllBytes(nfile);
                File.Delete(nfile);

                EvraNia.CoMailer.MailUtil _mailutil = new EvraNia.CoMailer.MailUtil(sCodeNo);
                _mailutil.Subject = getCompname(sCodeNo) + " : Please find HSN Summary inward";
                _mailutil.Header = "Dear Sir/Madam,";
                string body = " Please Check ";
                _mailutil.Body = body;
                _mailutil.Footer = "By BrineVik";
                _mailutil.AddFile(dbuffer, "HSNsummaryinword.zip");
                _mailutil.MailFrom = "BrineVik";
                Session["Co_Mail"] = _mailutil;
                _mailutil.Redirect("~/BrineVik/Report_Utilities.html", "~/BrineVik/Report_Utilities.html", -1, "");
            }
        }
    }

    /// <summary>
    /// Adds a worksheet and fills sheet sheetno with the yearly HSN table from ds.Tables[0]. It
    /// writes a centred title, a company, GSTIN and financial-year line, a period line, a header
    /// row and one row per HSN entry, numbered from 1. The period is read again from the query
    /// rather than passed in. The layout is fixed at twelve columns, A to L.
    /// </summary>
    private void print_HSNsummaryOutward_Detail(ref NativeExcel.IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, System.Data.DataSet ds, int sheetno) {
        string optionstr = "";
        int cc = 0;
        int rrr = 1;
        int colmax = 12;

        // A sheet is added before sheetno is indexed, so callers pass 1 or 2 in the order sheets
        // are added.
        book.Worksheets.Add(); //ADD SHEET IMPLICIT
        book.Worksheets[sheetno].Name = "HSNsummary Yearly";
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(18);

        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[optionstr].Value = "HSN Summary outward";
        book.Worksheets[sheetno].Cells[optionstr].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        // Each heading row is merged across columns 1 to colmax, so its text spans A to L.
        book.Worksheets[sheetno].Range[1, 1, 1, colmax].Merge();
        rrr = rrr + 1;

        // For AssYear Y the text reads "F.Y.:Y-Y+1".
        string monthtext = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        string heading = cmpname + " (" + gstinno + ") " + monthtext;
        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[optionstr].Value = heading;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, colmax].Merge();

        int strFrom = int.Parse(queryParams["periodfrom"]);
        int strTo = int.Parse(queryParams["periodto"]);
        rrr = rrr + 1;
        // Months 4–12 belong to AssYear and months 1–3 to the following year. With AssYear Y,
        // periodfrom 1 prints Y+1 after its month text and periodfrom 4 prints Y. The raw query
        // values are used here, not the 13–15 forms.
        heading = "Period Between (" + getMonthshortFirstThree(strFrom.ToString()) + ", ";
        if (strFrom >= 4 && strFrom <= 12) heading += AssYear.ToString(); else heading += Convert.ToString(AssYear + 1);
        heading = heading + "  To " + getMonthshortFirstThree(strTo.ToString()) + ", ";
        if (strTo >= 4 && strTo <= 12) heading += AssYear.ToString(); else heading += Convert.ToString(AssYear + 1);
        heading += ")";
        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[optionstr].Value = heading;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, colmax].Merge();

        int iSno = 1;
        // Unit table passed to GetUqcByValue, which turns each row's ItemUnit into the text shown
        // in the UQC column.
        System.Data.DataSet pblankds = getUQC2();
        clspcommon cls = new clspcommon();
        int finaltableindex = 0;
        System.Data.DataTable dtfinal = null;
        System.Data.DataRow[] dr1 = null;                       

        rrr = rrr + 1;
        dtfinal = ds.Tables[finaltableindex];
        dr1 = dtfinal.Select("", "");
        // The header goes on row 4. Its twelve labels match colmax and the twelve type codes used
        // for the data rows.
        set_TableHeading2(ref book, ref rrr, sheetno, "sno~HSN~Description~UQC~Quantity~Total Value~Taxable Value~Rate~IGST~CGST~SGST~CESS", false);
        rrr = rrr + 1;

        for (cc = 0; cc < dr1.Length; cc++) {
            // Tildes are stripped from the description because fields are joined by "~". Quantity
            // uses the "####" format, which rounds away decimals and prints nothing for zero: 12.6
            // becomes "13" and 0 leaves the cell empty.
            set_TableData2(ref book, ref rrr, sheetno, iSno.ToString() + "~" + dr1[cc]["hsn_sc"].ToString() + "~" + dr1[cc]["desc"].ToString().Replace("~", "") + "~" + GetUqcByValue(dr1[cc]["ItemUnit"].ToString(), pblankds) + "~" + GstPrintReport.CDec(dr1[cc]["qty"].ToString()).ToString("####") + "~" + cls.FormatAmount(dr1[cc]["Val"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["rate"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["cessamt"].ToString(), true, ""), "S~S~S~S~N~N~N~N~N~N~N~N", false);
            iSno++;
            // rrr moves down one row after each entry, so data starts on row 5.
            rrr = rrr + 1;
        }
    }

    /// <summary>
    /// Month-wise outward writer; it always uses sheet 1 and reads ds.Tables[1]. After the same
    /// three heading rows it groups rows by distinct month. Each month gets a coloured label row, a
    /// header row and its entries numbered from 1, followed by a gap before the next month.
    /// </summary>
    private void print_HSNsummaryOutward_DetailMonthWise(ref NativeExcel.IWorkbook book, int AssYear, string cmpname, string gstinno, string codeno, System.Data.DataSet ds) {
        string optionstr = "";
        int cc = 0;
        int sheetno= 1;
        int rrr = 1;
        int colmax = 12;

        book.Worksheets.Add(); //ADD SHEET IMPLICIT
        book.Worksheets[sheetno].Name = "HSNsummary Month wise";
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = Convert.ToDouble(25);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = Convert.ToDouble(40);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = Convert.ToDouble(10);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = Convert.ToDouble(18);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = Convert.ToDouble(18);

        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 10;
        book.Worksheets[sheetno].Cells[optionstr].Value = "HSN Summary outward";
        book.Worksheets[sheetno].Cells[optionstr].HorizontalAlignment = NativeExcel.XlHAlign.xlHAlignCenter;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, colmax].Merge();
        rrr = rrr + 1;

        string monthtext = "F.Y.:" + AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        string heading = cmpname + " (" + gstinno + ") " + monthtext;
        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[optionstr].Value = heading;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, colmax].Merge();

        int strFrom = int.Parse(queryParams["periodfrom"]);
        int strTo = int.Parse(queryParams["periodto"]);
        rrr = rrr + 1;
        heading = "Period Between (" + getMonthshortFirstThree(strFrom.ToString()) + ", ";
        if (strFrom >= 4 && strFrom <= 12) heading += AssYear.ToString(); else heading += Convert.ToString(AssYear + 1);
        heading = heading + "  To " + getMonthshortFirstThree(strTo.ToString()) + ", ";
        if (strTo >= 4 && strTo <= 12) heading += AssYear.ToString(); else heading += Convert.ToString(AssYear + 1);
        heading += ")";
        optionstr = "A" + rrr.ToString();
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = 9;
        book.Worksheets[sheetno].Cells[optionstr].Value = heading;
        book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
        book.Worksheets[sheetno].Range[rrr, 1, rrr, colmax].Merge();

        int iSno = 1;
        System.Data.DataSet pblankds = getUQC2();
        clspcommon cls = new clspcommon();
        int finaltableindex = 1;
        System.Data.DataRow[] dr1 = null;
                        
        rrr = rrr + 1;
        System.Data.DataView DataView1 = ds.Tables[finaltableindex].DefaultView;
        // ToTable(true, ...) keeps only distinct month values. Sorting by month puts 4 to 12 ahead
        // of 13 to 15, giving April to March order when month is numeric.
        System.Data.DataRow[] foundrows = DataView1.ToTable(true, new string[] { "month" }).Select("", "month");

        int cm = 0;
        string monthnm = "";
        string strm = "";
        int m = 0;
        for (cm = 0; cm < foundrows.Length; cm++) {
            m = Convert.ToInt16(foundrows[cm]["month"].ToString());
            // Builds two-digit month text, with 13, 14 and 15 mapped back to 01, 02 and 03 for the
            // month name: 4 gives "04" and 14 gives "02".
            strm = m < 10 ? "0" + m.ToString() : m.ToString();

            if (m==13) strm = "01";
            if (m == 14) strm = "02";
            if (m == 15) strm = "03";

            monthnm = "Month : " + getMonthshort(strm);
            optionstr = "A" + rrr.ToString();
            book.Worksheets[sheetno].Cells.Font.Name = "Arial";
            book.Worksheets[sheetno].Cells.Font.Size = 9;
            book.Worksheets[sheetno].Cells[optionstr].Value = monthnm;
            book.Worksheets[sheetno].Cells[optionstr].Font.Bold = true;
            // White bold text on the ColHeading fill marks the month label in column A.
            book.Worksheets[sheetno].Cells[optionstr].Font.Color = System.Drawing.Color.White;
            book.Worksheets[sheetno].Cells[optionstr].Interior.Color = ColHeading;

            // The numeric filter runs on the same table the months came from, so each month yields
            // at least one row.
            dr1 = ds.Tables[finaltableindex].Select("month="+ foundrows[cm]["month"].ToString(), "");
            rrr = rrr + 1;
            set_TableHeading2(ref book, ref rrr, sheetno, "sno~HSN~Description~UQC~Quantity~Total Value~Taxable Value~Rate~IGST~CGST~SGST~CESS", false);

            // The serial number restarts for each month. rrr advances before each row, so entries
            // follow the header directly.
            iSno = 0;
            for (cc = 0; cc < dr1.Length; cc++) {
                rrr = rrr + 1;
                iSno = iSno + 1;
                set_TableData2(ref book, ref rrr, sheetno, iSno.ToString() + "~" + dr1[cc]["hsn_sc"].ToString() + "~" + dr1[cc]["desc"].ToString().Replace("~", "") + "~" + GetUqcByValue(dr1[cc]["ItemUnit"].ToString(), pblankds) + "~" + GstPrintReport.CDec(dr1[cc]["qty"].ToString()).ToString("####") + "~" + cls.FormatAmount(dr1[cc]["Val"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["TxVal"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["rate"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["iamt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["camt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["samt"].ToString(), true, "") + "~" + cls.FormatAmount(dr1[cc]["cessamt"].ToString(), true, ""), "S~S~S~S~N~N~N~N~N~N~N~N", false);
            }
            // The two steps leave one blank row before the next month's label.
            rrr = rrr + 1;
            rrr = rrr + 1;
        }
    }
}
