/*
 * Builds a GSTR-2A or GSTR-2B reconciliation report (chosen by ReportId) for one client code,
 * reading its options from QueryParams. The invoice and note datasets come from
 * Reconciliation_SummaryRecordWiseNew. They are written either into a two-sheet NativeExcel
 * workbook or, when either set reaches 60000 rows, into two CSV files. For 2B with consiflag "1",
 * the workbook is then post-processed: flagged rows are removed, subtotals are recomputed and
 * serial numbers are rewritten. The result is either written back to the caller as base64 text, or
 * zipped and attached to a mail object kept in Session before a redirect. The method shares the
 * page fields tempPath, isNewFormatPrint, maxitemxls, MaxRowINvv, maxRowCdn and InterPeriodOption
 * with the writer methods it calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Collections.Specialized;
using GstReporting;
using System.Text;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using NExcel = NativeExcel;
using Newtonsoft.Json;


public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    private void print_GSTR_2A_Recon_partywise_Format2ratewise()
    {
        // The nature defaults to "b2b". At the branch further down, any value other than "b2b" or
        // "cdn" (trimmed, case-insensitive) selects the amended sets "b2ba" and "cdna" instead.
        string sVal = "b2b";
        if (QueryParams["nature"] != null) sVal = QueryParams["nature"].ToString();
        Boolean isMail = false;
        // Mail mode turns on when the sendmail key is merely present; its value is never read.
        if (QueryParams["sendmail"] != null) isMail = true;

        EvraNia.Coffice clt = new EvraNia.Coffice();
        DataRow dtCltEdit = clt.GetClientDetailDro("Name", sCodeNo, 0);
        String cltName = dtCltEdit["Name"].ToString();

        // Both values go through int.Parse, so a missing key throws ArgumentNullException and a
        // non-numeric value throws FormatException.
        int icheckyear = int.Parse(QueryParams["year"]);
        int icheckport = int.Parse(QueryParams["period"]);

        NativeExcel.IWorkbook ObjBook = NativeExcel.Factory.CreateWorkbook();
        string msg = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") msg = "GSTR-2B Reconciliation Details";
        string filtername = "";
        // The filter is parsed again for each comparison. Codes 1 to 5 choose a suffix, and any
        // other code leaves filtername empty so the title stays unchanged. For example, filter=3
        // with ReportId "2B" gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        if (int.Parse(QueryParams["filter"]) == 1) filtername = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) filtername = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) filtername = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            filtername = "Not in GSTR-2A";
            if (ReportId == "2B") filtername = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) filtername = "Not in Records";
        if (filtername.Trim() != "") msg = msg + " (" + filtername + ")";





        int iishalfyear = 0; ;
        // isQQ only matters when period is 0, where it switches the label from "Month : All" to
        // "Quarter : All".
        if (QueryParams["isQQ"] != null) iishalfyear = int.Parse(QueryParams["isQQ"]);
        if (icheckport != 0)
        {
            GstReporting.clspcommon cc = new GstReporting.clspcommon();

            int pFrom = 0; int pTo = 0;
            // The literal "undefined" is treated like a missing key, which leaves the bound at 0.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pTo = int.Parse(QueryParams["pTo"]);

            // When neither bound is set, the label names the single month in period. Otherwise it
            // names the range, e.g. pFrom=4, pTo=6 gives "Quarter : " + Return_MonName(4) + "-" +
            // Return_MonName(6).
            if (pFrom == 0 && pTo == 0)

                msg = msg + "  Month : " + cc.Return_MonName(icheckport);
            else
                msg = msg + "  Quarter : " + cc.Return_MonName(pFrom) + "-" + cc.Return_MonName(pTo);

        }
        else
        {
            if (iishalfyear == 0)
                msg = msg + "  Month : All";
            else
                msg = msg + "  Quarter : All";
        }

        // ds2 holds the invoice data and ds2n the note data. Only Tables[1] of each is checked for
        // the size limit below.
        DataSet ds2 = null; DataSet ds2n = null;

        if (sVal.Trim().ToLower() == "b2b" || sVal.Trim().ToLower() == "cdn")
        {
            ds2 = (DataSet)Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
            ds2n = (DataSet)Reconciliation_SummaryRecordWiseNew("note", "cdn");
        }
        else
        {
            ds2 = (DataSet)Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
            ds2n = (DataSet)Reconciliation_SummaryRecordWiseNew("note", "cdna");
        }
        // i is the worksheet index. It is passed by reference to the workbook writers, so its
        // value after a call decides where the next sheet goes.
        int i = 1;

        if (ObjBook != null)
        {
            // This per-session .xls path in tempPath is the working file for the workbook branch.
            // Any leftover file from an earlier request is removed first.
            string path = System.IO.Path.Combine(this.tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + ".xls");
            string pathn = "";
            if (File.Exists(path)) File.Delete(path);

            // Either table reaching 60000 rows switches to CSV output. For example, 59999 invoices
            // with 10 notes stays .xls, while 60000 invoices switches to CSV.
            maxitemxls = 60000;
            if (ds2.Tables[1].Rows.Count < maxitemxls && ds2n.Tables[1].Rows.Count < maxitemxls) isNewFormatPrint = false;
            else isNewFormatPrint = true;


            if (isNewFormatPrint)
            {
                // tempPath is reassigned to a folder named from the client code and the remote
                // address. Both CSV paths below are built from this new value, and so is the "E01"
                // message.
                tempPath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);

                path = System.IO.Path.Combine(this.tempPath, sCodeNo + "_tmp_Invoice.csv");
                if (File.Exists(path)) File.Delete(path);
                // The invoice CSV is written to path, and the note CSV to pathn below. The mail
                // branch later reads both files back from these variables.
                print_GSTR_2A_Recon_partywise_Format2DetailNewRatewise(ds2, path);


                pathn = System.IO.Path.Combine(this.tempPath, sCodeNo + "_tmp_note.csv");
                if (File.Exists(pathn)) File.Delete(pathn);
                print_GSTR_2A_Recon_partywise_Format2DetailNew_Noteratewise(ds2n, pathn);

                // Without mail, only the invoice CSV is sent back, as base64 text prefixed with
                // "CSV ", and only when the file is under 10 MB. Larger files send an "E01" text
                // with the folder path instead.
                if (!isMail)
                {
                    decimal DocCnt = (Convert.ToDecimal(new FileInfo(path).Length));
                    string czipfilename = "";
                    // The size is converted from bytes to MB. For example, 5,242,880 bytes / 1024
                    // / 1024 = 5, which is under the limit.
                    decimal checksizemb = DocCnt / 1024 / 1024;
                    if (checksizemb < 10)
                    {
                        string strcontents = "CSV " + System.IO.File.ReadAllText(path);
                        // ASCII encoding turns every non-ASCII character in the CSV into '?'
                        // before the base64 step.
                        byte[] buffer = System.Text.Encoding.ASCII.GetBytes(strcontents);
                        czipfilename = System.Convert.ToBase64String(buffer);

                        string strprintval = System.IO.File.ReadAllText(pathn);
                        byte[] bufferprint = System.Text.Encoding.ASCII.GetBytes(strprintval);
                        string czipfilenameexcel = System.Convert.ToBase64String(bufferprint);

                    }
                    else czipfilename = "E01 Csv Path for Invoice and Note is " + tempPath.Replace("\\", "\\\\");
                    Response.Clear();
                    Response.Write(czipfilename);
                    // Response.End stops the request here, so none of the workbook or mail steps
                    // run for this case.
                    Response.End();

                    return;
                }
            }
            else
            {
                // The invoice sheet is written first into the in-memory workbook, then saved to
                // path and reopened. The note sheet is then added on top of the saved file. The
                // i++ in between moves the notes past whatever sheet index the invoice writer left
                // in i.
                i = 1;
                if (sVal.Trim().ToLower() == "b2b" || sVal.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2DetailRatewise(ref ObjBook, "invoice", ref i, path, "b2b", ds2);
                else
                    print_GSTR_2A_Recon_partywise_Format2DetailRatewise(ref ObjBook, "invoice", ref i, path, "b2ba", ds2);

                ObjBook.SaveAs(path, NativeExcel.XlFileFormat.xlWorkbookNormal);
                i++;
                ObjBook = NativeExcel.Factory.OpenWorkbook(path);

                if (sVal.Trim().ToLower() == "b2b" || sVal.Trim().ToLower() == "cdn")
                    print_GSTR_2A_Recon_partywise_Format2Detail_noteRatewise(ref ObjBook, "note", ref i, path, "cdn", ds2n);
                else
                    print_GSTR_2A_Recon_partywise_Format2Detail_noteRatewise(ref ObjBook, "note", ref i, path, "cdna", ds2n);

                // The workbook is reopened after the second save, so the post-processing and
                // output steps below work on the saved two-sheet file.
                ObjBook.SaveAs(path, NativeExcel.XlFileFormat.xlWorkbookNormal);
                ObjBook = NativeExcel.Factory.OpenWorkbook(path);
            }

            // This value is stored in the page field, where other members can read it.
            if (QueryParams["InterPeriodOption"] != null)
                InterPeriodOption = QueryParams["InterPeriodOption"].ToString();

            string conflag = "0";
            if (QueryParams["consiflag"] != null)
                conflag = QueryParams["consiflag"].ToString();


            string header; string cval; string cmpval; string keyval;
            int j;
            i = 1;

            // The post-processing runs only for 2B with consiflag "1". Sheet 1 holds invoices and
            // sheet 2 holds notes, and both are scanned from row 6.
            if (ReportId.ToUpper() == "2B" && conflag == "1")
            {

                j = 6; header = "B"; cval = ""; keyval = ""; cmpval = "";

                i = 1;

                // This is the marking pass over invoices. A row whose column B status is "Not in
                // 2B" or "Not in Rec" takes a compare value from column S ("Not in Rec") or column
                // D (otherwise). delete_flag2A3 is then given the rows from j+1 up to MaxRowINvv.
                // keyval stays empty on this sheet.
                for (j = 6; j < MaxRowINvv; j++)
                {
                    header = "B" + (j).ToString();
                    if (ObjBook.Worksheets[i].Cells[header].Value != null && ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() != "")
                    {
                        cval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        if (cval.ToUpper() == ("Not in Rec").ToUpper())
                        {
                            header = "S" + j.ToString();
                            cmpval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        }
                        else
                        {
                            header = "D" + j.ToString();
                            cmpval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        }

                        if (cval.ToUpper() == ("Not in 2B").ToUpper() || cval.ToUpper() == ("Not in Rec").ToUpper())
                            if (j < MaxRowINvv)
                                delete_flag2A3(ref ObjBook, i, j + 1, keyval, cmpval, cval, MaxRowINvv);
                    }

                }

                // only deleted flag to delete
                for (j = MaxRowINvv; j > 5; j--)
                {
                    // Rows whose B value is "deleted" are removed from the bottom up. This way a
                    // removal never shifts a row that is still to be checked; for example,
                    // deleting row 8 before row 7 leaves row 7 in place.
                    header = "B" + j.ToString();
                    if (ObjBook.Worksheets[i].Cells[header].Value != null && ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() != "")
                    {
                        cval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        if (cval.ToLower() == "deleted")
                        {
                            // The row is removed by selecting column 1 of row j and deleting its
                            // entire row.
                            ObjBook.Worksheets[i].Range[j, 1].Select();
                            ObjBook.Worksheets[i].Selection.EntireRow.Delete();
                        }
                    }
                }



                j = 6; header = "B"; cval = ""; keyval = ""; cmpval = "";

                i = 2;

                // The note sheet uses the same marking scheme with different columns. The key
                // comes from D, and the compare value from T for "Not in Rec" or from G otherwise.
                // Only rows with both B and D filled are considered.
                for (j = 6; j < maxRowCdn; j++)
                {
                    header = "B" + (j).ToString();
                    if (ObjBook.Worksheets[i].Cells[header].Value != null)
                    {
                        cval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        header = "D" + j.ToString();
                        if (ObjBook.Worksheets[i].Cells[header].Value != null)
                        {
                            keyval = ObjBook.Worksheets[i].Cells[header].Value.ToString();

                            if (cval.ToUpper() == ("Not in Rec").ToUpper())
                            {
                                header = "T" + j.ToString();
                                cmpval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                            }
                            else
                            {
                                header = "G" + j.ToString();
                                cmpval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                            }


                            if (cval.ToUpper() == ("Not in 2B").ToUpper() || cval.ToUpper() == ("Not in Rec").ToUpper())
                                if (j < maxRowCdn)
                                    delete_flag2A3(ref ObjBook, i, j + 1, keyval, cmpval, cval, maxRowCdn);
                        }
                    }

                }

                // only deleted flag to delete
                for (j = maxRowCdn; j > 5; j--)
                {
                    // This is the same bottom-up removal of "deleted" rows, applied to the note
                    // sheet up to maxRowCdn.
                    header = "B" + j.ToString();
                    if (ObjBook.Worksheets[i].Cells[header].Value != null)
                    {
                        cval = ObjBook.Worksheets[i].Cells[header].Value.ToString();
                        if (cval.ToLower() == "deleted")
                        {
                            ObjBook.Worksheets[i].Range[j, 1].Select();
                            ObjBook.Worksheets[i].Selection.EntireRow.Delete();
                        }
                    }
                }



                // delete flag done 

                i = 1;

                string gstincol = "A";

                // This is the subtotal pass. A row counts as a subtotal row when its column A is
                // empty and the row above has column A filled. The six cell addresses G, H, J, V,
                // W and Y of that row receive the sums.
                string line1 = ""; string line2 = ""; string line3 = ""; string line4 = ""; string line5 = ""; string line6 = "";
                decimal tds1 = 0; decimal tds2 = 0; decimal tds3 = 0; decimal tds4 = 0; decimal tds5 = 0; decimal tds6 = 0;
                string cols = "";
                j = 6;
                for (j = 6; j < MaxRowINvv; j++)
                {
                    header = "A" + j.ToString();
                    cols = "A" + Convert.ToString(j - 1);
                    if (ObjBook.Worksheets[i].Cells[header].Value == null && ObjBook.Worksheets[i].Cells[cols].Value != null)
                    {
                        header = "G" + j.ToString();
                        line1 = header;
                        header = "H" + j.ToString();
                        line2 = header;
                        header = "J" + j.ToString();
                        line3 = header;
                        header = "V" + j.ToString();
                        line4 = header;
                        header = "W" + j.ToString();
                        line5 = header;
                        header = "Y" + j.ToString();
                        line6 = header;


                        header = "G" + j.ToString();
                        line1 = header;

                        // The six sums are reset for each subtotal row, so each subtotal row
                        // covers only its own block.
                        tds1 = 0; tds2 = 0; tds3 = 0; tds4 = 0; tds5 = 0; tds6 = 0;

                        // The scan walks upward from the row above and adds each filled cell
                        // through CDec. It stops at the first header text it meets in any of the
                        // six columns, or at row 6. For example, if row 10 has "Invoice Value" in
                        // G and rows 11 and 12 hold 100 and 50, then G13 becomes 150.
                        for (int scanRow = j - 1; scanRow > 5; scanRow--)
                        {
                            header = "G" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                // Each break leaves the whole upward scan, not just this column.
                                // On the header row, the columns checked after the matching one
                                // are therefore never added.
                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "Invoice Value") break;
                                tds1 = tds1 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                            header = "H" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "Taxable Value") break;
                                tds2 = tds2 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                            header = "J" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "TAX") break;
                                tds3 = tds3 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                            header = "V" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "Invoice Value") break;
                                tds4 = tds4 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                            header = "W" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "Taxable Value") break;
                                tds5 = tds5 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                            header = "Y" + scanRow.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value != null)
                            {

                                if (ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim() == "TAX") break;
                                tds6 = tds6 + CDec(ObjBook.Worksheets[i].Cells[header].Value.ToString());
                            }
                        }

                        // The computed sums overwrite whatever the subtotal row held in these six
                        // cells.
                        ObjBook.Worksheets[i].Cells[line1].Value = tds1;
                        ObjBook.Worksheets[i].Cells[line2].Value = tds2;
                        ObjBook.Worksheets[i].Cells[line3].Value = tds3;
                        ObjBook.Worksheets[i].Cells[line4].Value = tds4;
                        ObjBook.Worksheets[i].Cells[line5].Value = tds5;
                        ObjBook.Worksheets[i].Cells[line6].Value = tds6;

                    }
                }

                // This is the renumbering pass. After each row whose column A reads "Sr" (any
                // case), the rows below get "1", "2", "3"… as text until column A is empty or the
                // next "Sr" row. This keeps the numbers consecutive after the removals above.
                int j1 = 0;
                int j2 = 0;
                i = 1;

                j = 6;

                for (j = 6; j < MaxRowINvv; j++)
                {
                    header = "A" + j.ToString();
                    if (ObjBook.Worksheets[i].Cells[header].Value != null && ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim().ToUpper() == "Sr".ToUpper())
                    {
                        j1 = 1; j2 = j + 1;
                        for (; j2 < MaxRowINvv; j2++)
                        {
                            header = "A" + j2.ToString();
                            if (ObjBook.Worksheets[i].Cells[header].Value == null || ObjBook.Worksheets[i].Cells[header].Value.ToString().Trim().ToUpper() == "Sr".ToUpper())
                            {
                                break;
                            }
                            ObjBook.Worksheets[i].Cells[header].Value = j1.ToString();
                            j1++;

                        }
                        // j jumps to the row where numbering stopped, so the outer scan does not
                        // renumber the same block again.
                        j = j2;
                    }

                }

            }


            // A year value Y produces the label "F.Y.:Y-(Y+1)". It is used only in the mail body.
            string period_period = "F.Y.:" + icheckyear.ToString() + "-" + Convert.ToString(icheckyear + 1);

            // In workbook mode without mail, the whole .xls is saved to memory and returned as
            // base64 text. The same bytes are also left in Session under "ExcelExcel" together
            // with the file name and type keys.
            if (!isMail && !isNewFormatPrint)
            {
                MemoryStream objmst = new MemoryStream();
                ObjBook.SaveAs(objmst, NativeExcel.XlFileFormat.xlWorkbookNormal);
                // The buffer is sized to the stream length, and the stream is rewound so Read
                // copies the file from its first byte.
                Byte[] buffer = new Byte[objmst.Length];
                objmst.Position = 0;
                objmst.Read(buffer, 0, (int)objmst.Length);
                objmst.Close();

                NameValueCollection objParameter = new NameValueCollection(Request.Params);
                hdnExcelData.Value = Convert.ToBase64String(buffer);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = buffer;

                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            if (isMail)
            {

                string RefreshPath1 = Server.MapPath("~/BrineVik");
                // A new GUID in the file name keeps each request's zip separate, even for the same
                // report type.
                string zipSuffix = "_" + Guid.NewGuid().ToString("N") + ".zip";
                string zipPath = System.IO.Path.Combine(RefreshPath1, "GSTR_2A_PARTYWISE" + zipSuffix);
                if (ReportId.ToUpper() == "2B") zipPath = System.IO.Path.Combine(RefreshPath1, "GSTR_2B_PARTYWISE" + zipSuffix);
                // The zip file gets a unique name per request and report type. It is written for
                // this send and removed once read back.
                if (File.Exists(zipPath)) File.Delete(zipPath);

                Byte[] buffer = null;
                MemoryStream objmst;

                // The first zip entry is the workbook bytes in .xls mode, or the invoice CSV read
                // back from path in CSV mode.
                if (!isNewFormatPrint)
                {
                    objmst = new MemoryStream();
                    ObjBook.SaveAs(objmst, NativeExcel.XlFileFormat.xlWorkbookNormal);
                    buffer = new Byte[objmst.Length];
                    objmst.Position = 0;
                    objmst.Read(buffer, 0, (int)objmst.Length);
                    objmst.Close();
                }
                else
                    buffer = System.IO.File.ReadAllBytes(path);

                Byte[] bufferOut = new Byte[4096];
                MemoryStream msOutputStream = new MemoryStream();
                ZipOutputStream osZip = new ZipOutputStream(msOutputStream);
                // Level 9 is the highest compression level the SharpZipLib deflater accepts.
                osZip.SetLevel(9);


                MemoryStream inMemStream = new MemoryStream(buffer);
                inMemStream.Position = 0;
                // The entry name follows both the report type and the format, so the mail
                // attachment shows whether it holds an .xls or a CSV.
                if (ReportId.ToUpper() == "2B")
                {
                    if (!isNewFormatPrint)
                        osZip.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE.xls"));
                    else
                        osZip.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE_INVOICE.csv"));
                }
                else
                {
                    if (!isNewFormatPrint)
                        osZip.PutNextEntry(new ZipEntry("GSTR_2A_PARTYWISE.xls"));
                    else
                        osZip.PutNextEntry(new ZipEntry("GSTR_2A_PARTYWISE_INVOICE.csv"));
                }
                // The entry data is streamed through the 4096-byte buffer into the zip.
                StreamUtils.Copy(inMemStream, osZip, bufferOut);


                // The note CSV becomes a second entry only in CSV mode. In .xls mode the notes are
                // already a sheet in the workbook.
                if (isNewFormatPrint && pathn != "")
                {
                    inMemStream = new MemoryStream(System.IO.File.ReadAllBytes(pathn));
                    inMemStream.Position = 0;
                    if (ReportId.ToUpper() == "2B")
                        osZip.PutNextEntry(new ZipEntry("GSTR_2B_PARTYWISE_NOTE.csv"));
                    else
                        osZip.PutNextEntry(new ZipEntry("GSTR_2A_PARTYWISE_NOTE.csv"));
                    StreamUtils.Copy(inMemStream, osZip, bufferOut);
                }


                osZip.CloseEntry();
                // Finish writes the zip's central directory but leaves msOutputStream open, so its
                // bytes can still be read below.
                osZip.Finish();
                // GetBuffer returns the whole backing array, which can be longer than the data.
                // Shrinking Capacity to Length first makes buffero exactly the zip bytes.
                msOutputStream.Capacity = (int)msOutputStream.Length;
                msOutputStream.Position = 0;

                byte[] buffero = msOutputStream.GetBuffer();

                // The zip makes a round trip through the unique file, and buffer is reloaded from
                // it. The file is then deleted, so nothing stays on disk.
                System.IO.File.WriteAllBytes(zipPath, buffero);
                buffer = System.IO.File.ReadAllBytes(zipPath);
                File.Delete(zipPath);


                // The mail takes its subject and attachment name from the report type. Its body
                // repeats the title built above (filter and period) plus the fiscal-year label.
                EvraNia.CoMailer.MailUtil mailObj = new EvraNia.CoMailer.MailUtil(sCodeNo);
                if (ReportId.ToUpper() == "2B")

                    mailObj.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise";
                else
                    mailObj.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary Partywise";
                mailObj.Header = "Dear Sir/Madam,";
                string body = " Please Check " + msg + " " + period_period;
                mailObj.Body = body;
                mailObj.Footer = "By BrineVik";
                if (ReportId.ToUpper() == "2B")
                    mailObj.AddFile(buffer, "GSTR2B_ReconciliationSummaryPartywise.zip");
                else
                    mailObj.AddFile(buffer, "GSTR2A_ReconciliationSummaryPartywise.zip");
                mailObj.MailFrom = "BrineVik";
                // The finished mail object is put in Session["Co_Mail"] before Redirect, which
                // receives the reconciliation page for both of its page arguments.
                Session["Co_Mail"] = mailObj; mailObj.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }
}
