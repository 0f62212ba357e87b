/*
 * Builds the GSTR-4A party-wise reconciliation export for one client (sCodeNo) and either sends it
 * back in the response or mails it as a zip. print_GSTR_4A_Recon_partywise_Format2 reads the
 * request parameters and loads an invoice dataset and a note dataset through
 * Reconciliation_SummaryRecordWise. It then picks the output by the invoice row count: a
 * NativeExcel .xls workbook below maxitemxls rows, or invoice and note CSV files at or above it.
 * The choice is stored in the isNewFormatPrint field, and every later step of the request branches
 * on that field. The two CSV writers shown here lay out one block per party GSTIN (ctin). The note
 * writer puts the "As per Records" values beside the GSTR-4A values and adds difference columns.
 * Both writers read queryParams and sCodeNo and call write_csvfile once per output line, so the
 * order of calls is the order of lines in the file.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;

using System.Data.SqlClient;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Script.Serialization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography;
using GstReporting;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime;
using NativeExcel;
using COfficeExt;

using GSTREFiling;
using System.Xml.Serialization;



using ICSharpCode.SharpZipLib.Zip;
using EvraNia;




using Ionic.Zlib;
using Ionic.Zip;
using GSTExtLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Request handler for the party-wise export. It takes the data through fetch, then file build
    /// (xls or CSV), then one of two exits: base64 text written to the response and the request
    /// ended, or a zipped mail attachment followed by a redirect through the mailer.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2()
    {
        #region parameter

        // Defaults to "b2b". Any value other than b2b or cdn, compared after trimming and in lower
        // case, selects the amended datasets (b2ba/cdna) further down.
        string nature = "b2b";
        if (queryParams["nature"] != null)
            nature = queryParams["nature"].ToString();
        // The flag becomes true whenever the key is present, whatever its value, so "sendmail=0"
        // still takes the mail branch.
        Boolean sendmail = false;
        if (queryParams["sendmail"] != null)
            sendmail = true;

        // Both keys must be present and numeric, or int.Parse throws and the request fails. A
        // period of 0 is treated as all months in the header.
        int sFY_SE_ID = int.Parse(queryParams["year"]);
        int mmonth = int.Parse(queryParams["period"]);

        #endregion




        #region Export Excel Coading

        #region workbook open

        NativeExcel.IWorkbook oBook = NativeExcel.Factory.CreateWorkbook();

        #endregion

        #region PageHeader for  print_GSTR_4A_Recon_partywise

        string sReportHeader = "GSTR-4A Reconciliation Details";

        // filter codes map to captions: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records. Any other number leaves sstatus empty, and the header then
        // gets no bracketed status. The key is parsed again for each test, so a missing filter
        // throws here.
        string sstatus = "";
        if (int.Parse(queryParams["filter"]) == 1)
            sstatus = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            sstatus = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            sstatus = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            sstatus = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            sstatus = "Not in Records";

        if (sstatus.Trim() != "")
            sReportHeader = sReportHeader + " (" + sstatus + ")";

        // Example: filter=2 and period=4 give "GSTR-4A Reconciliation Details (Matched)  Month : "
        // followed by whatever Return_MonName(4) returns. Period 0 ends with "Month : All".
        if (mmonth != 0)
        {
            clspcommon objm = new clspcommon();
            sReportHeader = sReportHeader + "  Month : " + objm.Return_MonName(mmonth);
        }

        else
        {
            sReportHeader = sReportHeader + "  Month : All";
        }

        #endregion

        DataSet dssEx = null;
        DataSet dssnote = null;

        // "cdn" is grouped with "b2b", so a request for either one fetches both the invoice and
        // the note data. One export always covers invoices and notes together.
        if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
        {
            dssEx = Reconciliation_SummaryRecordWise("invoice", "b2b");
            dssnote = Reconciliation_SummaryRecordWise("note", "cdn");
        }
        else
        {
            dssEx = Reconciliation_SummaryRecordWise("invoice", "b2ba");
            dssnote = Reconciliation_SummaryRecordWise("note", "cdna");
        }

        if (oBook != null)
        {



            #region SaveAs

            string sPath;

            // The file name is keyed by session ID so that concurrent sessions write separate temp
            // files. Any stale file from an earlier request is deleted first so that SaveAs starts
            // clean.
            sPath = System.IO.Path.Combine(tempPath, "tmp_" + Session.SessionID.ToString() + ".xls");

            String sNotePath = "";
            if (System.IO.File.Exists(sPath))
            {
                System.IO.File.Delete(sPath);
            }



            // Only the invoice table's row count decides the format, even though the note data is
            // exported too. For example, if maxitemxls were 1000, 999 invoice rows produce the
            // .xls workbook and 1000 rows switch both invoices and notes to CSV.
            if (dssEx.Tables[0].Rows.Count < maxitemxls)
            {
                isNewFormatPrint = false;
            }
            else
            {
                isNewFormatPrint = true;
            }


            if (isNewFormatPrint==true)
            {

                // sPath is reassigned to the invoice CSV. The mail branch later reads the
                // attachment bytes from this path when isNewFormatPrint is true.
                sPath = System.IO.Path.Combine(tempPath, "tmp_Invoice_" + Session.SessionID.ToString() + ".csv");
                if (System.IO.File.Exists(sPath))
                {
                    System.IO.File.Delete(sPath);
                }

                print_GSTR_4A_Recon_partywise_Format2DetailNew(dssEx, sPath);
                // The note CSV goes to the client's folder, where the printnote request reads it.
                sNotePath =  System.IO.Path.Combine(Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR()), sCodeNo + "_tmp_note.csv");
                // CreateDirectory does nothing if the per-client folder already exists. It is
                // needed on the first request, because otherwise writing the note CSV would fail
                // on a missing directory.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(sNotePath));
                if (System.IO.File.Exists(sNotePath))
                {
                    System.IO.File.Delete(sNotePath);
                }
                print_GSTR_4A_Recon_partywise_Format2DetailNew(dssnote, sNotePath);


                // Without mail, only the invoice CSV goes back to the caller. The payload is the
                // literal "CSV " followed by the file text, all base64 encoded. ASCII encoding
                // turns any non-ASCII character in party names or remarks into '?'.
                if (sendmail == false)
                {
                    string str1 =   "CSV " + File.ReadAllText(sPath);
                    byte[] bytes = System.Text.Encoding.ASCII.GetBytes(str1);
                    string base64 = System.Convert.ToBase64String(bytes);




                    var sBookinNote = File.ReadAllText(sNotePath);
                    Byte[] arrBytnot = System.Text.Encoding.ASCII.GetBytes(sBookinNote);
                    string sbook64nt = System.Convert.ToBase64String(arrBytnot);

                    #region Response

                    // Response.End ends the request by aborting the thread. The return after it
                    // only matters if execution ever gets past End.
                    Response.Clear();

                    Response.Write(base64);

                    Response.End();

                    #endregion

                    return;
                }
            }

            else
            {


                // Workbook path: the invoice sheet is built first as sheet 1 and the note sheet
                // second as sheet 2. After each writer the book is saved to sPath and reopened, so
                // the note writer works on the saved file that already holds the invoice sheet.
                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format2Detail(ref oBook, "invoice", 1, sPath, "b2b");
                else
                    print_GSTR_4A_Recon_partywise_Format2Detail(ref oBook, "invoice", 1, sPath, "b2ba");
                oBook.SaveAs(sPath, NativeExcel.XlFileFormat.exlWorkbookNormal);
                oBook = NativeExcel.Factory.OpenWorkbook(sPath);

                if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format2Detail_note(ref oBook, "note", 2, sPath, "cdn");
                else
                    print_GSTR_4A_Recon_partywise_Format2Detail_note(ref oBook, "note", 2, sPath, "cdna");

                oBook.SaveAs(sPath, NativeExcel.XlFileFormat.exlWorkbookNormal);
                oBook = NativeExcel.Factory.OpenWorkbook(sPath);
            }
            #endregion


            // Financial-year label built from the year number. For example, 17 gives "F.Y.:17-18".
            // It is used only in the mail body.
            string fcGSTR2ReconDetailPeriod = ("F.Y.:" + sFY_SE_ID.ToString() + "-" + Convert.ToString(sFY_SE_ID + 1));
            // Only the .xls download reaches this branch, because the CSV download has already
            // ended the response above.
            if ((sendmail == false) && (isNewFormatPrint==false))
            {
                #region Example Send Mail using upload.aspx

                MemoryStream oStream;
                oStream = new System.IO.MemoryStream();

                // The workbook is serialized to memory and copied into an array of the stream's
                // exact length. Position is reset to 0 first so that Read starts at the beginning
                // of the data.
                oBook.SaveAs(oStream, NativeExcel.XlFileFormat.exlWorkbookNormal);

                byte[] arrByt = new byte[oStream.Length];

                oStream.Position = 0;

                oStream.Read(arrByt, 0, int.Parse(oStream.Length.ToString()));
                oStream.Close();

                // The base64 workbook goes through the hidden field into the response body. The
                // Session keys keep the file name and the raw bytes for other pages of the
                // application.
                hdnExcelData.Value = Convert.ToBase64String(arrByt);

                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = arrByt;

                Response.Clear();

                Response.Write(hdnExcelData.Value);

                Response.End();

                #endregion
                return;
            }


            #region using mail utility

            // Mail branch, used for both formats. The attachment is always a zip named
            // GSTR4A_ReconciliationSummaryPartywise.zip.
            if (sendmail == true)
            {

                // IMPORTANT====SEND MAIL WITH Excel file".

                string sRootPath = Server.MapPath("~/BrineVik");
                // A GUID-based name keeps the temporary zip unique per request, so simultaneous
                // mails do not overwrite each other's file.
                string fcPath = Path.Combine(sRootPath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (System.IO.File.Exists(fcPath))
                {
                    System.IO.File.Delete(fcPath);
                }



                byte[] arrByr = null;

                MemoryStream oStream;
             

                if (isNewFormatPrint == false)
                {
                    oStream  = new System.IO.MemoryStream();
                    oBook.SaveAs(oStream, NativeExcel.XlFileFormat.exlWorkbookNormal);
                    arrByr = new byte[oStream.Length];
                    oStream.Position = 0;
                    oStream.Read(arrByr, 0, int.Parse(oStream.Length.ToString()));
                    oStream.Close();
                }
                else
                {
                    // In CSV mode sPath points at the invoice CSV written above, so its bytes
                    // become the first zip entry.
                    arrByr = File.ReadAllBytes(sPath);
                }




                byte[] buffer = new byte[4096];

                MemoryStream oMemoryStream = new MemoryStream();
                // The zip is built entirely in memory. SetLevel(9) requests maximum Deflate
                // compression.
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream oZipOutputStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(oMemoryStream);
                oZipOutputStream.SetLevel(9);

                MemoryStream inStream = new System.IO.MemoryStream(arrByr);


                inStream.Position = 0;

                // Entry names follow the format: a single GSTR_4A_PARTYWISE.xls, or the invoice
                // CSV here with the note CSV added as a second entry below.
                if (isNewFormatPrint == false)
                   oZipOutputStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE.xls"));
                else
                    oZipOutputStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE_INVOICE.csv"));


                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inStream, oZipOutputStream, buffer);

                // The note CSV is added only in CSV mode. Opening a new entry with PutNextEntry
                // closes the invoice entry first, so both entries are complete.
                if ((isNewFormatPrint == true) && (sNotePath != ""))
                {
                    inStream = new System.IO.MemoryStream(File.ReadAllBytes(sNotePath));
                    inStream.Position = 0;
                    oZipOutputStream.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE_NOTE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(inStream, oZipOutputStream, buffer);
                }

                oZipOutputStream.CloseEntry();

                // Finish writes the zip's central directory but leaves the MemoryStream open, so
                // its contents can still be read afterwards.
                oZipOutputStream.Finish();
                // Trimming Capacity to Length makes GetBuffer return an array exactly as long as
                // the zip. Without it, unused trailing buffer bytes would be written into the
                // attachment.
                oMemoryStream.Capacity = (int)oMemoryStream.Length;
                oMemoryStream.Position = 0;
                byte[] data = oMemoryStream.GetBuffer();


                // The zip goes through a temp file on disk and is read back into arrByr. The file
                // is deleted right away, so only the byte array is passed to the mailer.
                System.IO.File.WriteAllBytes(fcPath, data);

                arrByr = File.ReadAllBytes(fcPath);
                File.Delete(fcPath);

                // The mailer is bound to the client code, and the subject starts with the company
                // name looked up for that code. The body combines the report header (status and
                // month) with the financial-year label.
                EvraNia.CoMailer.MailUtil mu = new EvraNia.CoMailer.MailUtil(sCodeNo);

                mu.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                mu.Header = "Dear Sir/Madam,";
                String sBody = " Please Check " + sReportHeader + " " + fcGSTR2ReconDetailPeriod;


                mu.Body = sBody;
                mu.Footer = "By BrineVik";
                mu.AddFile(arrByr, "GSTR4A_ReconciliationSummaryPartywise.zip");
                mu.MailFrom = "BrineVik";

                // The mailer object is stored in Session before Redirect, under the key "Co_Mail",
                // so that the page reached by the redirect can pick it up.
                Session["Co_Mail"] = mu;
                mu.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");
            }
            #endregion

        }

        #endregion
    }

    /// <summary>
    /// Writes the "Not in Records" note listing as a 14-column CSV. It writes a company line and a
    /// header line, then one block per party: a caption row, a heading row, and one line for each
    /// GSTN-sourced row of each distinct invoice/period pair of that party.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailNew4Ratewise(DataSet ds, string mpath)
    {
        int sFY_SE_ID = int.Parse(queryParams["year"]);
        int mmonth = int.Parse(queryParams["period"]);
        string cctin = "";
        string ccname = "";

        string sReportHeader = "GSTR-4A Reconciliation Details";


        string sstatus = "";
        sstatus = "Not in Records";
        if (sstatus.Trim() != "")
            sReportHeader = sReportHeader + " (" + sstatus + ")";

        if (mmonth != 0)
        {
            clspcommon objm = new clspcommon();
            sReportHeader = sReportHeader + "  Month : " + objm.Return_MonName(mmonth);
        }

        else
        {
            sReportHeader = sReportHeader + "  Month : All";
        }


        // icol sets both the array length and the number of cells cleared before every line, so
        // each line has exactly 14 fields.
        int icol = 14;
        int id = 1;
        // File.Create makes an empty file (or truncates an existing one) and is closed at once.
        // Every later write_csvfile call therefore starts from an empty file.
        FileStream fs = File.Create(mpath);
        fs.Close();
        string[] sItem;
        sItem = new string[icol];

        int i = 0;


        EvraNia.Coffice objoffice = new EvraNia.Coffice();
        // The company name comes from the client detail row for sCodeNo, with the financial-year
        // label appended. For example, year 17 appends " (F.Y.:17-18)".
        DataRow draa = objoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string sCompName = draa["Name"].ToString();
        string fcGSTR2ReconDetailPeriod = ("F.Y.:" + sFY_SE_ID.ToString() + "-" + Convert.ToString(sFY_SE_ID + 1));

        sCompName = sCompName + " (" + fcGSTR2ReconDetailPeriod + ")";

        DataView dv = ds.Tables[1].DefaultView;

        // Party order comes from Tables[1], sorted by cname then idt. ToTable(true, "ctin") keeps
        // the first occurrence of each ctin in that order. The sort is set on the table's shared
        // DefaultView, so it stays on that view.
        dv.Sort = "cname,idt";

        DataTable dt = dv.ToTable(true, "ctin");



        DataRow[] drr = null;

        int irow = 0, ii = 0, iinvid = 0;
        string sname = "", sinvid = "", sperd = "", sctin = "", sqry = "", scharge = "";
        string sitem = "";

        DataRow[] dra = null;
        decimal Totaltax = 0;

        for (i = 0; i < icol; i++) sItem[i] = "";
        sItem[0] = sCompName;
        write_csvfile(sItem, mpath);//company

        for (i = 0; i < icol; i++) sItem[i] = "";
        sItem[0] = sReportHeader;
        write_csvfile(sItem, mpath);

        for (irow = 0; irow < dt.Rows.Count; irow++)
        {
            cctin = dt.Rows[irow]["ctin"].ToString();


            // The party name is looked up in Tables[0] rather than Tables[1]. If no row has this
            // ctin the name is left empty, and the caption becomes " ( ctin )".
            drr = ds.Tables[0].Select("ctin='" + cctin + "'", "");
            if (drr.Length > 0)
                ccname = drr[0]["cname"].ToString();
            else
                ccname = "";

            //Party Name - GSTIN
            for (i = 0; i < icol; i++) sItem[i] = "";
            sItem[5] = ccname + " ( " + cctin + " )";
            write_csvfile(sItem, mpath);


            for (i = 0; i < icol; i++) sItem[i] = "";
            sItem[0] = "Period";
            sItem[1] = "Invoice No";
            sItem[2] = "POS";
            sItem[3] = "Invoice Date";
            sItem[4] = "Invoice Value";
            sItem[5] = "Taxable Value";
            sItem[6] = "Rate";
            sItem[7] = "TAX";
            sItem[8] = "IGST";
            sItem[9] = "CGST";
            sItem[10] = "SGST";
            sItem[11] = "CESS";
            sItem[12] = "RC";
            sItem[13] = "Remark";
            write_csvfile(sItem, mpath);


            id = 0;
            iinvid = 0;
            sperd = "";
            scharge = "";
            sctin = "";
            dra = null;
            // The RowFilter is set on Tables[0]'s shared DefaultView and replaced for each party.
            // ToTable(true, "invid", "period") yields each invoice/period pair once, even when the
            // invoice has several rate rows.
            DataView dv3 = ds.Tables[0].DefaultView;
            dv3.RowFilter = "ctin='" + cctin + "'";


            DataTable dt2 = dv3.ToTable(true, "invid", "period");

            iinvid = 0;
            for (iinvid = 0; iinvid < dt2.Rows.Count; iinvid++)
            {
                for (i = 0; i < icol; i++) sItem[i] = "";

                sinvid = dt2.Rows[iinvid]["invid"].ToString();

                sperd = dt2.Rows[iinvid]["period"].ToString();


                // Only rows whose source is 'gstn' are selected. Each selected row, usually one
                // per tax rate of the invoice, becomes its own CSV line.
                sqry = "invid = " + sinvid + " and period = " + sperd + "and source = 'gstn' and ctin = '" + cctin + "'";
                dra = ds.Tables[0].Select(sqry, "");


                decimal ccsamt = 0, cceamt = 0, ccrmamt = 0, ccldamt = 0, ccivval = 0, ccitamt = 0;
                Totaltax = 0;
                if (dra.Length > 0)
                {
                    id = 0;
                    id = 0;
                    for (id = 0; id < dra.Length; id++)
                    {
                        //period
                        sperd = dra[id]["period"].ToString();
                        // The Period column joins the month text from getMonthshortFirstThree with
                        // source_year, separated by a comma.
                        String inMonth = getMonthshortFirstThree(dra[id]["swperiod"].ToString());
                        sitem = inMonth + "," + dra[id]["source_year"].ToString();

                        sItem[0] = sitem;


                        //invoice no
                        sitem = dra[id]["inum"].ToString();

                        sItem[1] = sitem;


                        //pos
                        sitem = gststatenamebygstcode(dra[id]["pos"].ToString());

                        sItem[2] = sitem;



                        //invoice date
                        sitem = dra[id]["idt"].ToString();

                        // Blank dates stay blank. Any other value is parsed and reformatted as
                        // dd-MMM-yy (for example "05-Apr-23"). A value that cannot be parsed makes
                        // Convert.ToDateTime throw.
                        if (sitem.Trim() != "")
                            sitem = Convert.ToDateTime(sitem).ToString("dd-MMM-yy");

                        sItem[3] = sitem;



                        sitem = dra[id]["val"].ToString();
                        //  *****invoice value
                        sItem[4] = sitem;

                        sitem = dra[id]["txval"].ToString();
                        //  *****txval value
                        sItem[5] = sitem;

                        sitem = dra[id]["rate"].ToString();
                        sItem[6] = sitem;

                        sitem = dra[id]["iamt"].ToString();
                        ccitamt = CDec(dra[id]["iamt"].ToString());
                        sItem[8] = sitem;

                        sitem = dra[id]["camt"].ToString();
                        ccivval = CDec(dra[id]["camt"].ToString());
                        sItem[9] = sitem;



                        sitem = dra[id]["samt"].ToString();
                        ccldamt = CDec(dra[id]["samt"].ToString());
                        sItem[10] = sitem;

                        sitem = dra[id]["csamt"].ToString();
                        ccrmamt = CDec(dra[id]["csamt"].ToString());

                        sItem[11] = sitem;

                        // TAX (column 7) is the sum of the four amounts, read through CDec:
                        // ccitamt holds iamt, ccivval camt, ccldamt samt and ccrmamt csamt. For
                        // example, 0 + 90 + 90 + 0 gives 180.
                        Totaltax = ccitamt + ccivval + ccldamt + ccrmamt;
                        sitem = Totaltax.ToString();

                        sItem[7] = sitem;

                        sitem = getYesNo(dra[id]["rchrg"].ToString());

                        sItem[12] = sitem;


                        sitem = dra[id]["remark"].ToString();
                        sItem[13] = sitem;

                        write_csvfile(sItem, mpath);

                    }//foreach
                }

            }//invoice


        }//ctin
    }

    /// <summary>
    /// Writes the note reconciliation CSV. For filter 4 it hands over to the "Not in Records"
    /// writer and returns. Otherwise each line has three blocks: the record side in columns 0–17,
    /// the GSTR-4A side in 18–33, and differences and mismatch flags in 34–45.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailNew_Noteratewise(DataSet ds, string mpath)
    {
        if (int.Parse(queryParams["filter"]) == 4)
        {
            print_GSTR_4A_Recon_partywise_Format2DetailNew4Ratewise(ds, mpath);
            return;
        }

        string stdm = "";

        int sFY_SE_ID = int.Parse(queryParams["year"]);
        int mmonth = int.Parse(queryParams["period"]);
        string cctin = "";
        string ccname = "";

        string sReportHeader = "GSTR-2A Reconciliation Details";


        string sstatus = "";
        if (int.Parse(queryParams["filter"]) == 1)
            sstatus = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            sstatus = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            sstatus = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            sstatus = "Not in GSTR-2A";
        if (int.Parse(queryParams["filter"]) == 4)
            sstatus = "Not in Records";

        if (sstatus.Trim() != "")
            sReportHeader = sReportHeader + " (" + sstatus + ")";

        if (mmonth != 0)
        {
            clspcommon objm = new clspcommon();
            sReportHeader = sReportHeader + "  Month : " + objm.Return_MonName(mmonth);
        }

        else
        {
            sReportHeader = sReportHeader + "  Month : All";
        }


        // With filter 3 there is no GSTR-4A counterpart, so only the 18 record-side columns are
        // written. The GSTN and difference blocks are skipped throughout.
        int icol = 46;
        if (int.Parse(queryParams["filter"]) == 3)
            icol = 18;
        decimal totTAX = 0;
        decimal totDTAX = 0;
        decimal totM = 0;
        int id = 1;

        // The output file is created empty before any line is written, so this report replaces any
        // earlier file at mpath.
        FileStream fs = File.Create(mpath);
        fs.Close();
        string[] sItem;
        sItem = new string[icol];

        int i = 0;
        for (i = 0; i < icol; i++) sItem[i] = "";


        string sitem = "";


        EvraNia.Coffice objoffice = new EvraNia.Coffice();
        DataRow draa = objoffice.GetClientDetailDro("Name", sCodeNo, 0);

        string sCompName = draa["Name"].ToString();
        string fcGSTR2ReconDetailPeriod = ("F.Y.:" + sFY_SE_ID.ToString() + "-" + Convert.ToString(sFY_SE_ID + 1));
        sCompName = sCompName + " (" + fcGSTR2ReconDetailPeriod + ")";


        // Distinct parties come from Tables[0] in its current view order. Their detail rows come
        // from Tables[1], filtered by ctin through dv1.
        DataView dv = ds.Tables[0].DefaultView;

        DataTable dt = dv.ToTable(true, "ctin");

        int irow = 0, ii = 0;
        for (i = 0; i < icol; i++) sItem[i] = "";
        sItem[0] = sCompName;
        write_csvfile(sItem, mpath);

        for (i = 0; i < icol; i++) sItem[i] = "";
        sItem[0] = sReportHeader;
        write_csvfile(sItem, mpath);

        int ddttrow = dt.Rows.Count;

        DataView dv1 = ds.Tables[1].DefaultView;



        for (irow = 0; irow < ddttrow; irow++)
        {
            cctin = dt.Rows[irow]["ctin"].ToString();


            dv1.RowFilter = "ctin='" + cctin + "'";

            // The party name is taken from the first filtered detail row, or left empty when the
            // party has no detail rows.
            ccname = dv1.Count > 0 ? dv1[0]["cname"].ToString() : string.Empty;


            //Party Name - GSTIN
            for (i = 0; i < icol; i++) sItem[i] = "";
            sItem[5] = ccname + " ( " + cctin + " )";
            write_csvfile(sItem, mpath);


            //blank ,as per records

            for (i = 0; i < icol; i++) sItem[i] = "";
            // Group caption row: "As per Records" over column 0, and the GSTR-4A and Difference
            // captions further right, except for filter 3.
            sItem[0] = "As per Records";

            if (int.Parse(queryParams["filter"]) != 3)
            {
                if (int.Parse(queryParams["filter"]) == 4)
                    sItem[17] = ccname + " ( " + cctin + " )";
                else
                    sItem[17] = "As per GSTR-4A";

                sItem[32] = "Difference";
            }



            write_csvfile(sItem, mpath);

            //column heading


            for (i = 0; i < icol; i++) sItem[i] = "";
            sItem[0] = "Sr";
            sItem[1] = "Status";
            sItem[2] = "Period";
            sItem[3] = "Note No";
            sItem[4] = "POS";
            sItem[5] = "Note Date";
            sItem[6] = "Note Type";
            sItem[7] = "Note Value";

            sItem[8] = "Taxable Value";
            sItem[9] = "Rate";
            sItem[10] = "TAX";
            sItem[11] = "IGST";
            sItem[12] = "CGST";
            sItem[13] = "SGST";
            sItem[14] = "CESS";

            sItem[15] = "CFS";
            sItem[16] = "RC";
            sItem[17] = "Remark";
            if (int.Parse(queryParams["filter"]) != 3)
            {
                sItem[18] = "Period";
                sItem[19] = "Note No";
                sItem[20] = "POS";
                sItem[21] = "Note Date";
                sItem[22] = "Note Type";
                sItem[23] = "Invoice Value";
                sItem[24] = "Taxable Value";

                sItem[25] = "RATE";
                sItem[26] = "TAX";
                sItem[27] = "IGST";
                sItem[28] = "CGST";
                sItem[29] = "SGST";
                sItem[30] = "CESS";

                sItem[31] = "CFS";
                sItem[32] = "RC";
                sItem[33] = "Remark";

                sItem[34] = "Period";
                sItem[35] = "Period No";
                sItem[36] = "POS";
                sItem[37] = "Note Date";
                sItem[38] = "Note Value";
                sItem[39] = "Taxable Value";
                sItem[40] = "TAX";

                sItem[41] = "IGST";
                sItem[42] = "CGST";
                sItem[43] = "SGST";
                sItem[44] = "CESS";
                sItem[45] = "Remark";
            }
            write_csvfile(sItem, mpath);

            decimal sigst = 0, scgst = 0, ssgst = 0, scess = 0, ttaz = 0, tval = 0;
            decimal sigstGSTN = 0, scgstGSTN = 0, ssgstGSTN = 0, scessGSTN = 0, ttazGSTN = 0, tvalGSTN = 0;
            decimal difIGST = 0, difCGST = 0, difSGST = 0, difCess = 0, diftaxable = 0, difval, diftax = 0;
            id = 0;
            string st1 = "", st2 = "", st3 = "", st4 = "", st5 = "";

            // The filtered rows are copied into a new table so that the sort on idt, then idtGSTN,
            // does not disturb dv1. Notes are listed by record date, with the GSTR-4A date
            // breaking ties.
            DataView dv2 = dv1.ToTable().DefaultView;

            DataView dv3 = dv2.ToTable().DefaultView;
            dv3.Sort = "idt,idtGSTN";



            int rtgst = 0, irtb = 0;

            string cstatus = "";
            String sMonthsMonth = "";
            String sMonthsMonthGSTN = "";
            String sYearMonth = "";
            string sitem1 = "";

            Int32 ifprel = 0;
            Int32 ifp = 0;

            st2 = "";
            st3 = "";
            st4 = "";

            for (irtb = 0; irtb < dv3.Count; irtb++)
            {
                for (i = 0; i < icol; i++) sItem[i] = "";
                id = id + 1;
                sItem[0] = id.ToString();

                // Every amount and both presence flags are reset for each row. For a row without a
                // GSTR-4A side, the GSTN values stay 0 and the differences become negative record
                // amounts. For example, a records value of 1000 gives difval -1000.
                sigst = 0;
                scgst = 0;
                ssgst = 0;
                scess = 0;
                sigstGSTN = 0;
                scgstGSTN = 0;
                ssgstGSTN = 0;
                scessGSTN = 0;
                ttazGSTN = 0;
                tvalGSTN = 0;
                difIGST = 0;
                difCGST = 0;
                difSGST = 0;
                difCess = 0;

                ttaz = 0;
                tval = 0;
                diftaxable = 0;
                diftax = 0;
                difval = 0;
                ifprel = 0;
                ifp = 0;
                totTAX = 0;
                totDTAX = 0;
                totM = 0;

                DataRow ddtrc = dv3[irtb].Row;


                sitem = ddtrc["period"].ToString();


                // ifprel marks that the record side exists, detected by a non-empty swperiod.
                if (ddtrc["swperiod"].ToString().Trim() != "") ifprel = 1;

                sMonthsMonth = ddtrc["swperiod"].ToString();
                sYearMonth = ddtrc["source_year"].ToString();
                sitem = getMonthshortFirstThree(sMonthsMonth) + "," + sYearMonth;
                sItem[2] = sitem;
                //Note No
                sitem = ddtrc["inum"].ToString();


                // sitem1 (note number), st2 (POS code) and st3 (formatted date) keep the
                // record-side values for the mismatch checks later.
                sitem1 = sitem;

                sItem[3] = sitem;

                sitem = gststatenamebygstcode(ddtrc["pos"].ToString());

                st2 = ddtrc["pos"].ToString();

                sItem[4] = sitem;

                sitem = ddtrc["idt"].ToString();

                if (sitem.Trim() != "")
                    sitem = Convert.ToDateTime(sitem).ToString("dd-MMM-yy");

                st3 = sitem;
                sItem[5] = sitem;

                sitem = GetDebitCredit(ddtrc["ntty"].ToString());

                sItem[6] = sitem;

                sitem = ddtrc["val"].ToString();

                tval = CDec(ddtrc["val"].ToString());

                sItem[7] = sitem;

                sitem = ddtrc["txval"].ToString();

                ttaz = CDec(ddtrc["txval"].ToString());

                sItem[8] = sitem;

                sitem = ddtrc["rate"].ToString();

                sItem[9] = sitem;

                sitem = ddtrc["iamt"].ToString();

                sigst = CDec(ddtrc["iamt"].ToString());

                sItem[11] = sitem;



                sitem = ddtrc["camt"].ToString();

                scgst = CDec(ddtrc["camt"].ToString());

                sItem[12] = sitem;



                sitem = ddtrc["samt"].ToString();

                ssgst = CDec(ddtrc["samt"].ToString());


                sItem[13] = sitem;

                sitem = ddtrc["csamt"].ToString();

                scess = CDec(ddtrc["csamt"].ToString());



                sItem[14] = sitem;



                // TAX (column 10) is IGST + CGST + SGST + CESS for the record side. For example,
                // 90 + 0 + 0 + 10 gives 100.
                totTAX = sigst + scgst + ssgst + scess;

                sitem = totTAX.ToString();

                sItem[10] = sitem;





                sitem = getYesNo(ddtrc["cfs"].ToString());

                sItem[15] = sitem;

                sitem = getYesNo(ddtrc["rchrg"].ToString());

                sItem[16] = sitem;


                sitem = ddtrc["remark"].ToString();


                sItem[17] = sitem;


                // The status starts from the record side. When a GSTR-4A side exists it is
                // replaced by matchlevel_descGSTN, and that value then drives the difference
                // columns and the Status text.
                cstatus = ddtrc["matchlevel_desc"].ToString();


                if (int.Parse(queryParams["filter"]) != 3)
                {

                    rtgst = 0;
                    // rtgst marks that the GSTR-4A side exists. Only then are columns 18–33 filled
                    // and st1, st4 and st5 refreshed for comparison.
                    if (ddtrc["swperiodGSTN"].ToString() != "")
                    {
                        rtgst = 1;

                        sMonthsMonthGSTN = ddtrc["swperiodGSTN"].ToString();
                        sYearMonth = ddtrc["source_yearGSTN"].ToString();
                        sitem = getMonthshortFirstThree(sMonthsMonthGSTN) + "," + sYearMonth;
                        sItem[18] = sitem;


                        sitem = ddtrc["inumGSTN"].ToString();

                        st4 = sitem;

                        sItem[19] = sitem;



                        sitem = gststatenamebygstcode(ddtrc["posGSTN"].ToString());

                        st1 = ddtrc["posGSTN"].ToString();


                        sItem[20] = sitem;


                        sitem = ddtrc["idtGSTN"].ToString();

                        if (sitem.Trim() != "")
                            sitem = Convert.ToDateTime(sitem).ToString("dd-MMM-yy");

                        st5 = sitem;
                        sItem[21] = sitem;

                        sitem = GetDebitCredit(ddtrc["nttyGSTN"].ToString());

                        sItem[22] = sitem;

                        sitem = ddtrc["valGSTN"].ToString();

                        tvalGSTN = CDec(ddtrc["valGSTN"].ToString());

                        sItem[23] = sitem;//valGSTN

                        sitem = ddtrc["txvalGSTN"].ToString();

                        ttazGSTN = CDec(ddtrc["txvalGSTN"].ToString());

                        sItem[24] = sitem;

                        sitem = ddtrc["rateGSTN"].ToString();

                        sItem[25] = sitem;

                        sitem = ddtrc["iamtGSTN"].ToString();

                        sigstGSTN = CDec(ddtrc["iamtGSTN"].ToString());

                        sItem[27] = sitem;



                        sitem = ddtrc["camtGSTN"].ToString();

                        scgstGSTN = CDec(ddtrc["camtGSTN"].ToString());

                        sItem[28] = sitem;



                        sitem = ddtrc["samtGSTN"].ToString();

                        ssgstGSTN = CDec(ddtrc["samtGSTN"].ToString());


                        sItem[29] = sitem;

                        sitem = ddtrc["csamtGSTN"].ToString();

                        scessGSTN = CDec(ddtrc["csamtGSTN"].ToString());



                        sItem[30] = sitem;



                        totDTAX = sigstGSTN + scgstGSTN + ssgstGSTN + scessGSTN;

                        sitem = totDTAX.ToString();

                        sItem[26] = sitem;



                        sitem = getYesNo(ddtrc["cfsGSTN"].ToString());

                        sItem[31] = sitem;

                        sitem = getYesNo(ddtrc["rchrgGSTN"].ToString());

                        sItem[32] = sitem;


                        sitem = ddtrc["remarkGSTN"].ToString();


                        sItem[33] = sitem;

                        cstatus = ddtrc["matchlevel_descGSTN"].ToString();
                    }
                }

                // All differences are taken as GSTR-4A minus records. For example, GSTN IGST 180
                // and records IGST 162 give difIGST 18.
                diftax = totDTAX - totTAX;
                difval = tvalGSTN - tval;
                diftaxable = ttazGSTN - ttaz;

                difIGST = sigstGSTN - sigst;
                difCGST = scgstGSTN - scgst;
                difSGST = ssgstGSTN - ssgst;
                difCess = scessGSTN - scess;

                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // Mismatch flags are set only when both sides exist and the status is not
                    // "ok". The checks compare the raw swperiod values, the note numbers, the POS
                    // codes and the formatted dates. Otherwise columns 34–37 stay blank.
                    if ((rtgst > 0) && (ifprel > 0) && (cstatus.Trim().Trim().ToLower() != "ok"))
                    {
                        if (sMonthsMonthGSTN != sMonthsMonth)
                            sitem = "Mismatch";
                        else
                            sitem = "";
                        sItem[34] = sitem;
                        if (st4 != sitem1)
                            sitem = "Mismatch";
                        else
                            sitem = "";
                        sItem[35] = sitem;
                        if (st1 != st2)
                            sitem = "Mismatch";
                        else
                            sitem = "";
                        sItem[36] = sitem;

                        if (st5 != st3)
                            sitem = "Mismatch";
                        else
                            sitem = "";
                        sItem[37] = sitem;
                    }
                    else
                    {
                        sitem = "";
                        sItem[34] = sitem;
                        sItem[35] = sitem;
                        sItem[36] = sitem;
                        sItem[37] = sitem;
                    }
                    // A difference is printed only when the status is not "ok" and the value is
                    // non-zero. A zero difference shows as a blank cell, not "0".
                    if (cstatus.Trim().Trim().ToLower() != "ok" && difval != 0)
                    {
                        sitem = difval.ToString();
                    }
                    else
                        sitem = "";
                    sItem[38] = sitem;
                    if (cstatus.Trim().Trim().ToLower() != "ok" && diftaxable != 0)
                    {
                        sitem = diftaxable.ToString();
                    }
                    else
                        sitem = "";
                    sItem[39] = sitem;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && diftax != 0)
                    {
                        sitem = diftax.ToString();
                    }
                    else
                        sitem = "";
                    sItem[40] = sitem;
                    if (cstatus.Trim().Trim().ToLower() != "ok" && difIGST != 0)
                    {
                        sitem = difIGST.ToString();
                    }
                    else
                        sitem = "";
                    sItem[41] = sitem;
                    if (cstatus.Trim().Trim().ToLower() != "ok" && difCGST != 0)
                    {
                        sitem = difCGST.ToString();
                    }
                    else
                        sitem = "";
                    sItem[42] = sitem;
                    if (cstatus.Trim().Trim().ToLower() != "ok" && difSGST != 0)
                    {
                        sitem = difSGST.ToString();
                    }
                    else
                        sitem = "";
                    sItem[43] = sitem;
                    if (cstatus.Trim().Trim().ToLower() != "ok" && difCess != 0)
                    {
                        sitem = difCess.ToString();
                    }
                    else
                        sitem = "";
                    sItem[44] = sitem;
                    sitem = "";
                    if ((rtgst > 0) && (ifprel > 0) && (cstatus.Trim().Trim().ToLower() != "ok") && (stdm.Trim() != ""))
                    {
                        sitem = fnMatchLevelText(stdm);
                    }
                    sItem[45] = sitem;
                    // The Status column is computed from the status text and the two presence
                    // flags by GetStatusF. It is filled only here, so with filter 3 the Status
                    // cell stays empty.
                    sitem = GetStatusF(cstatus, rtgst, ifprel);
                    sItem[1] = sitem;
                }
                // Exactly one CSV line is written per sorted detail row. The array is then cleared
                // so that no values carry over into the next row.
                write_csvfile(sItem, mpath);
                for (i = 0; i < icol; i++) sItem[i] = "";



            }//B2B


        } //--partywise customer : ends
    }
}
