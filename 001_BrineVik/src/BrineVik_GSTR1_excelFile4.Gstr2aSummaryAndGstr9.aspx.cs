/*
 * Builds two downloadable Excel reports, a GSTR-2A or GSTR-2B reconciliation summary and a GSTR-9
 * annual return, by copying an .xls template into a per-session file under tempPath and filling
 * its cells. Both report methods follow the same path: take the client code from session and the
 * year from the query string, stop with an E01 message when GetPinfoData returns no rows, fill the
 * workbook, then save it to memory in Excel 97-2003 format. The summary writes cells directly from
 * six Reconciliation_Summary tables. GSTR-9 gathers detail and annexure tables into one DataSet
 * and hands it, with the workbook, to a chain of section printers. The finished bytes go out as
 * base64 text in the response and are also kept in session; only the summary can instead mail them
 * when a sendmail parameter is present.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.IO.Compression;
using System.IO;
using System.Web;
using GSTRJson;
using System.Web.UI.WebControls;
using EvraNia;
using System.Web.UI;
using NativeExcel;
using Excel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Reconciliation Summary
    /// <summary>
    /// Fills the GSTR-2A or GSTR-2B summary template and either returns it or mails it. ReportId
    /// chooses the title, the template and the attachment names. Any value other than "2B",
    /// compared without case, gives the 2A variant. The template is copied and opened before the
    /// data check, so on the no-data path the request ends with only the message text.
    /// </summary>
    private void print_2asummary()
    {
        string sMsg = "";
        // Session["GstCodeNo"] must be set; a missing key makes ToString throw before anything is
        // written.
        string codeno = Session["GstCodeNo"].ToString();
        // Convert.ToInt16 caps the year at 32767 and throws on a missing or non-numeric "year"
        // parameter. The same value feeds GetPinfoData and the F.Y. label.
        int year = Convert.ToInt16(Request.QueryString["year"].ToString());
        // Only Tables[0] of this set is used here, as the gate between filling the sheet and
        // returning the E01 message.
        DataSet dspinfo = GetPinfoData(codeno, year);

        // Each call returns one summary table for a different code. The code decides which row
        // block of the sheet the table fills: "2" goes to rows 5 and 12, "1" to rows 6 and 13, "4"
        // to rows 7 and 14, and "3" to rows 8 and 15. "" writes to rows 9 and 16, in the
        // supplier columns only.
        DataTable dt_D = Reconciliation_Summary("");
        DataTable dt_E = Reconciliation_Summary("1");
        DataTable dt_0 = Reconciliation_Summary("5");
        DataTable dt_F = Reconciliation_Summary("2");
        DataTable dt_G = Reconciliation_Summary("4");
        DataTable dt_H = Reconciliation_Summary("3");

        // The title appears only in the mail body; the download path does not write it to the
        // sheet.
        string sTitle = "GSTR-2A Reconciliation Summary";
        if (ReportId.ToUpper() == "2B")
            sTitle = "GSTR-2B Reconciliation Summary";


        // For year 2023 this gives "F.Y.:2023-2024"; like the title, it is used only in the mail
        // body.
        string sFY = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        // Only the presence of "sendmail" counts. Any value, even an empty one, switches the
        // output from download to mail.
        bool checksendmail = false;
        if (queryParams["sendmail"] != null)
        {
            checksendmail = true;
        }

        NativeExcel.IWorkbook newWorkbook = NativeExcel.Factory.CreateWorkbook();

        string tmpfilename = "";
        string fileName = "";

        // The same 2B test picks both the template and the name of its temp copy.
        if (ReportId.ToUpper() == "2B")
        {
            tmpfilename = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2B Summary.xls");
            // The temp name includes the session ID, so each session works on its own copy, while
            // repeated requests in one session reuse and replace it.
            fileName = System.IO.Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + "_" + "GSTR-2B Summary.xls");
        }
        else
        {
            tmpfilename = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2A Summary.xls");
            fileName = System.IO.Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + "_" + "GSTR-2A Summary.xls");
        }

        if (System.IO.File.Exists(fileName))
        {
            // Attributes are reset to Normal first because File.Delete fails on a read-only file.
            System.IO.File.SetAttributes(fileName, System.IO.FileAttributes.Normal);
            System.IO.File.Delete(fileName);
        }
        // The template under Format is only read; every edit happens on this copy, opened on the
        // next line.
        System.IO.File.Copy(tmpfilename, fileName, true);
        // The filled workbook is later saved to a memory stream, not back to this file.
        newWorkbook = NativeExcel.Factory.OpenWorkbook(fileName);

        // With no rows in the first info table, the else branch answers with the E01 message and
        // no workbook is sent.
        if (dspinfo.Tables[0].Rows.Count > 0)
        {
            Coffice co = new Coffice();
            DataRow cl_dr = co.GetClientDetailDro("Name", codeno, 0);
            string sClientName = cl_dr["Name"].ToString();

            #region DataTable Split

            // Each Select filters on source ('soft', 'gstn' or 'unmatch') and type ('invoice' or
            // 'note'), and the empty sort string keeps table order. Only the first matching row of
            // each selection is read below, so extra matches are ignored. The code "2" table is
            // split into soft and gstn only, which leaves columns L to P of rows 5 and 12
            // unwritten.
            DataRow[] obj_dt_D11 = dt_F.Select("source='soft' and type = 'invoice'", ""); //invoice
            DataRow[] obj_dt_D12 = dt_F.Select("source='gstn' and type = 'invoice'", ""); //invoice

            DataRow[] obj_dt_E11 = dt_E.Select("source='soft' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_E12 = dt_E.Select("source='gstn' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_E13 = dt_E.Select("source='unmatch' and type = 'invoice'", "");//invoice

            DataRow[] obj_dt_E11A = dt_G.Select("source='soft' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_E12A = dt_G.Select("source='gstn' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_E13A = dt_G.Select("source='unmatch' and type = 'invoice'", "");//invoice

            DataRow[] obj_dt_ECN11 = dt_H.Select("source='soft' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_ECN12 = dt_H.Select("source='gstn' and type = 'invoice'", "");//invoice
            DataRow[] obj_dt_ECN13 = dt_H.Select("source='unmatch' and type = 'invoice'", "");//invoice






            DataRow[] obj_dt_D211 = dt_F.Select("source='soft' and type = 'note'", "");
            DataRow[] obj_dt_D212 = dt_F.Select("source='gstn' and type = 'note'", "");

            DataRow[] obj_dt_E321 = dt_E.Select("source='soft' and type = 'note'", "");
            DataRow[] obj_dt_E322 = dt_E.Select("source='gstn' and type = 'note'", "");
            DataRow[] obj_dt_E323 = dt_E.Select("source='unmatch' and type = 'note'", "");

            DataRow[] obj_dt_E3211A = dt_G.Select("source='soft' and type = 'note'", "");
            DataRow[] obj_dt_E3212A = dt_G.Select("source='gstn' and type = 'note'", "");
            DataRow[] obj_dt_E3213A = dt_G.Select("source='unmatch' and type = 'note'", "");

            DataRow[] obj_dt_ECN321 = dt_H.Select("source='soft' and type = 'note'", "");
            DataRow[] obj_dt_ECN322 = dt_H.Select("source='gstn' and type = 'note'", "");
            DataRow[] obj_dt_ECN323 = dt_H.Select("source='unmatch' and type = 'note'", "");





            // The empty-code table is split by all three sources, but only its suppliers column is
            // used.
            DataRow[] obj_dt_D112 = dt_D.Select("source='soft' and type = 'invoice'", ""); //invoice
            DataRow[] obj_dt_D122 = dt_D.Select("source='gstn' and type = 'invoice'", ""); //invoice
            DataRow[] obj_dt_D132 = dt_D.Select("source='unmatch' and type = 'invoice'", ""); //invoice

            DataRow[] obj_dt_D2112 = dt_D.Select("source='soft' and type = 'note'", "");
            DataRow[] obj_dt_D2122 = dt_D.Select("source='gstn' and type = 'note'", "");
            DataRow[] obj_dt_D2132 = dt_D.Select("source='unmatch' and type = 'note'", "");


            string cel1 = "B5";


            // Empty selections leave the cell untouched. They do not write zero. The overall supplier
            // counts go to the row under each block: row 9 under the invoice rows 5 to 8 and row 16
            // under the note rows 12 to 15.
            if (obj_dt_D112.Length > 0)
            {
                // Columns C, H and M are the supplier columns of the soft, gstn and unmatch
                // groups.
                cel1 = "C9";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D112[0]["suppliers"].ToString());
            }

            if (obj_dt_D122.Length > 0)
            {
                cel1 = "H9";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D122[0]["suppliers"].ToString());
            }

            if (obj_dt_D132.Length > 0)
            {
                cel1 = "M9";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D132[0]["suppliers"].ToString());
            }



            if (obj_dt_D2112.Length > 0)
            {
                cel1 = "C16";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D2112[0]["suppliers"].ToString());
            }

            if (obj_dt_D2122.Length > 0)
            {
                cel1 = "H16";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D2122[0]["suppliers"].ToString());
            }

            if (obj_dt_D2132.Length > 0)
            {
                cel1 = "M16";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D2132[0]["suppliers"].ToString());
            }



            // Each block row has five columns per source: soft in B to F, gstn in G to K and
            // unmatch in L to P. Within each group the order is count, suppliers, val, txval, then
            // the tax total.
            if (obj_dt_D11.Length > 0)
            {
                cel1 = "B5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D11[0]["count"].ToString());

                cel1 = "C5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D11[0]["suppliers"].ToString());

                cel1 = "D5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D11[0]["val"].ToString());

                cel1 = "E5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D11[0]["txval"].ToString());

                cel1 = "F5";
                // The tax cell is the sum of iamt, camt, samt and csamt, each passed through CDec
                // from its string form before adding. For 100, 0, 0 and 10 it holds 110.
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D11[0]["iamt"].ToString()) + CDec(obj_dt_D11[0]["camt"].ToString()) + CDec(obj_dt_D11[0]["samt"].ToString()) + CDec(obj_dt_D11[0]["csamt"].ToString());
            }

            if (obj_dt_D12.Length > 0)
            {
                cel1 = "G5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D12[0]["count"].ToString());

                cel1 = "H5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D12[0]["suppliers"].ToString());

                cel1 = "I5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D12[0]["val"].ToString());

                cel1 = "J5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D12[0]["txval"].ToString());

                cel1 = "K5";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D12[0]["iamt"].ToString()) + CDec(obj_dt_D12[0]["camt"].ToString()) + CDec(obj_dt_D12[0]["samt"].ToString()) + CDec(obj_dt_D12[0]["csamt"].ToString());
            }

            if (obj_dt_E11.Length > 0)
            {
                cel1 = "B6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11[0]["count"].ToString());

                cel1 = "C6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11[0]["suppliers"].ToString());

                cel1 = "D6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11[0]["val"].ToString());

                cel1 = "E6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11[0]["txval"].ToString());

                cel1 = "F6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11[0]["iamt"].ToString()) + CDec(obj_dt_E11[0]["camt"].ToString()) + CDec(obj_dt_E11[0]["samt"].ToString()) + CDec(obj_dt_E11[0]["csamt"].ToString());
            }

            if (obj_dt_E12.Length > 0)
            {
                cel1 = "G6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12[0]["count"].ToString());

                cel1 = "H6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12[0]["suppliers"].ToString());

                cel1 = "I6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12[0]["val"].ToString());

                cel1 = "J6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12[0]["txval"].ToString());

                cel1 = "K6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12[0]["iamt"].ToString()) + CDec(obj_dt_E12[0]["camt"].ToString()) + CDec(obj_dt_E12[0]["samt"].ToString()) + CDec(obj_dt_E12[0]["csamt"].ToString());
            }

            // The unmatch group L to P is filled from row 6 on, because the code "1", "4" and "3"
            // tables are split three ways.
            if (obj_dt_E13.Length > 0)
            {
                cel1 = "L6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13[0]["count"].ToString());

                cel1 = "M6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13[0]["suppliers"].ToString());

                cel1 = "N6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13[0]["val"].ToString());

                cel1 = "O6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13[0]["txval"].ToString());

                cel1 = "P6";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13[0]["iamt"].ToString()) + CDec(obj_dt_E13[0]["camt"].ToString()) + CDec(obj_dt_E13[0]["samt"].ToString()) + CDec(obj_dt_E13[0]["csamt"].ToString());
            }



            if (obj_dt_E11A.Length > 0)
            {
                cel1 = "B7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11A[0]["count"].ToString());

                cel1 = "C7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11A[0]["suppliers"].ToString());

                cel1 = "D7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11A[0]["val"].ToString());

                cel1 = "E7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11A[0]["txval"].ToString());

                cel1 = "F7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E11A[0]["iamt"].ToString()) + CDec(obj_dt_E11A[0]["camt"].ToString()) + CDec(obj_dt_E11A[0]["samt"].ToString()) + CDec(obj_dt_E11A[0]["csamt"].ToString());
            }

            if (obj_dt_E12A.Length > 0)
            {
                cel1 = "G7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12A[0]["count"].ToString());

                cel1 = "H7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12A[0]["suppliers"].ToString());

                cel1 = "I7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12A[0]["val"].ToString());

                cel1 = "J7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12A[0]["txval"].ToString());

                cel1 = "K7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E12A[0]["iamt"].ToString()) + CDec(obj_dt_E12A[0]["camt"].ToString()) + CDec(obj_dt_E12A[0]["samt"].ToString()) + CDec(obj_dt_E12A[0]["csamt"].ToString());
            }

            if (obj_dt_E13A.Length > 0)
            {
                cel1 = "L7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13A[0]["count"].ToString());

                cel1 = "M7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13A[0]["suppliers"].ToString());

                cel1 = "N7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13A[0]["val"].ToString());

                cel1 = "O7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13A[0]["txval"].ToString());

                cel1 = "P7";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E13A[0]["iamt"].ToString()) + CDec(obj_dt_E13A[0]["camt"].ToString()) + CDec(obj_dt_E13A[0]["samt"].ToString()) + CDec(obj_dt_E13A[0]["csamt"].ToString());
            }


            if (obj_dt_ECN11.Length > 0)
            {
                cel1 = "B8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN11[0]["count"].ToString());

                cel1 = "C8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN11[0]["suppliers"].ToString());

                cel1 = "D8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN11[0]["val"].ToString());

                cel1 = "E8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN11[0]["txval"].ToString());

                cel1 = "F8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN11[0]["iamt"].ToString()) + CDec(obj_dt_ECN11[0]["camt"].ToString()) + CDec(obj_dt_ECN11[0]["samt"].ToString()) + CDec(obj_dt_ECN11[0]["csamt"].ToString());
            }

            if (obj_dt_ECN12.Length > 0)
            {
                cel1 = "G8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN12[0]["count"].ToString());

                cel1 = "H8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN12[0]["suppliers"].ToString());

                cel1 = "I8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN12[0]["val"].ToString());

                cel1 = "J8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN12[0]["txval"].ToString());

                cel1 = "K8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN12[0]["iamt"].ToString()) + CDec(obj_dt_ECN12[0]["camt"].ToString()) + CDec(obj_dt_ECN12[0]["samt"].ToString()) + CDec(obj_dt_ECN12[0]["csamt"].ToString());
            }

            if (obj_dt_ECN13.Length > 0)
            {
                cel1 = "L8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN13[0]["count"].ToString());

                cel1 = "M8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN13[0]["suppliers"].ToString());

                cel1 = "N8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN13[0]["val"].ToString());

                cel1 = "O8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN13[0]["txval"].ToString());

                cel1 = "P8";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN13[0]["iamt"].ToString()) + CDec(obj_dt_ECN13[0]["camt"].ToString()) + CDec(obj_dt_ECN13[0]["samt"].ToString()) + CDec(obj_dt_ECN13[0]["csamt"].ToString());
            }











            // The note rows 12 to 15 repeat the invoice layout of rows 5 to 8, with the same
            // column groups, but read the type = 'note' selections.
            if (obj_dt_D211.Length > 0)
            {
                cel1 = "B12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D211[0]["count"].ToString());

                cel1 = "C12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D211[0]["suppliers"].ToString());

                cel1 = "D12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D211[0]["val"].ToString());

                cel1 = "E12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D211[0]["txval"].ToString());

                cel1 = "F12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D211[0]["iamt"].ToString()) + CDec(obj_dt_D211[0]["camt"].ToString()) + CDec(obj_dt_D211[0]["samt"].ToString()) + CDec(obj_dt_D211[0]["csamt"].ToString());
            }

            if (obj_dt_D212.Length > 0)
            {
                cel1 = "G12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D212[0]["count"].ToString());

                cel1 = "H12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D212[0]["suppliers"].ToString());

                cel1 = "I12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D212[0]["val"].ToString());

                cel1 = "J12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D212[0]["txval"].ToString());

                cel1 = "K12";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_D212[0]["iamt"].ToString()) + CDec(obj_dt_D212[0]["camt"].ToString()) + CDec(obj_dt_D212[0]["samt"].ToString()) + CDec(obj_dt_D212[0]["csamt"].ToString());
            }

            if (obj_dt_E321.Length > 0)
            {
                cel1 = "B13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E321[0]["count"].ToString());

                cel1 = "C13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E321[0]["suppliers"].ToString());

                cel1 = "D13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E321[0]["val"].ToString());

                cel1 = "E13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E321[0]["txval"].ToString());

                cel1 = "F13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E321[0]["iamt"].ToString()) + CDec(obj_dt_E321[0]["camt"].ToString()) + CDec(obj_dt_E321[0]["samt"].ToString()) + CDec(obj_dt_E321[0]["csamt"].ToString());
            }

            if (obj_dt_E322.Length > 0)
            {
                cel1 = "G13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E322[0]["count"].ToString());

                cel1 = "H13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E322[0]["suppliers"].ToString());

                cel1 = "I13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E322[0]["val"].ToString());

                cel1 = "J13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E322[0]["txval"].ToString());

                cel1 = "K13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E322[0]["iamt"].ToString()) + CDec(obj_dt_E322[0]["camt"].ToString()) + CDec(obj_dt_E322[0]["samt"].ToString()) + CDec(obj_dt_E322[0]["csamt"].ToString());
            }

            if (obj_dt_E323.Length > 0)
            {
                cel1 = "L13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E323[0]["count"].ToString());

                cel1 = "M13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E323[0]["suppliers"].ToString());

                cel1 = "N13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E323[0]["val"].ToString());

                cel1 = "O13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E323[0]["txval"].ToString());

                cel1 = "P13";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E323[0]["iamt"].ToString()) + CDec(obj_dt_E323[0]["camt"].ToString()) + CDec(obj_dt_E323[0]["samt"].ToString()) + CDec(obj_dt_E323[0]["csamt"].ToString());
            }
            if (obj_dt_E3211A.Length > 0)
            {
                cel1 = "B14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3211A[0]["count"].ToString());

                cel1 = "C14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3211A[0]["suppliers"].ToString());

                cel1 = "D14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3211A[0]["val"].ToString());

                cel1 = "E14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3211A[0]["txval"].ToString());

                cel1 = "F14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3211A[0]["iamt"].ToString()) + CDec(obj_dt_E3211A[0]["camt"].ToString()) + CDec(obj_dt_E3211A[0]["samt"].ToString()) + CDec(obj_dt_E3211A[0]["csamt"].ToString());
            }

            if (obj_dt_E3212A.Length > 0)
            {
                cel1 = "G14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3212A[0]["count"].ToString());

                cel1 = "H14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3212A[0]["suppliers"].ToString());

                cel1 = "I14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3212A[0]["val"].ToString());

                cel1 = "J14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3212A[0]["txval"].ToString());

                cel1 = "K14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3212A[0]["iamt"].ToString()) + CDec(obj_dt_E3212A[0]["camt"].ToString()) + CDec(obj_dt_E3212A[0]["samt"].ToString()) + CDec(obj_dt_E3212A[0]["csamt"].ToString());
            }

            if (obj_dt_E3213A.Length > 0)
            {
                cel1 = "L14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3213A[0]["count"].ToString());

                cel1 = "M14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3213A[0]["suppliers"].ToString());

                cel1 = "N14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3213A[0]["val"].ToString());

                cel1 = "O14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3213A[0]["txval"].ToString());

                cel1 = "P14";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_E3213A[0]["iamt"].ToString()) + CDec(obj_dt_E3213A[0]["camt"].ToString()) + CDec(obj_dt_E3213A[0]["samt"].ToString()) + CDec(obj_dt_E3213A[0]["csamt"].ToString());
            }


            if (obj_dt_ECN321.Length > 0)
            {
                cel1 = "B15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN321[0]["count"].ToString());

                cel1 = "C15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN321[0]["suppliers"].ToString());

                cel1 = "D15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN321[0]["val"].ToString());

                cel1 = "E15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN321[0]["txval"].ToString());

                cel1 = "F15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN321[0]["iamt"].ToString()) + CDec(obj_dt_ECN321[0]["camt"].ToString()) + CDec(obj_dt_ECN321[0]["samt"].ToString()) + CDec(obj_dt_ECN321[0]["csamt"].ToString());
            }

            if (obj_dt_ECN322.Length > 0)
            {
                cel1 = "G15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN322[0]["count"].ToString());

                cel1 = "H15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN322[0]["suppliers"].ToString());

                cel1 = "I15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN322[0]["val"].ToString());

                cel1 = "J15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN322[0]["txval"].ToString());

                cel1 = "K15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN322[0]["iamt"].ToString()) + CDec(obj_dt_ECN322[0]["camt"].ToString()) + CDec(obj_dt_ECN322[0]["samt"].ToString()) + CDec(obj_dt_ECN322[0]["csamt"].ToString());
            }

            if (obj_dt_ECN323.Length > 0)
            {
                cel1 = "L15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN323[0]["count"].ToString());

                cel1 = "M15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN323[0]["suppliers"].ToString());

                cel1 = "N15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN323[0]["val"].ToString());

                cel1 = "O15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN323[0]["txval"].ToString());

                cel1 = "P15";
                newWorkbook.Worksheets[1].Cells[cel1].Value = CDec(obj_dt_ECN323[0]["iamt"].ToString()) + CDec(obj_dt_ECN323[0]["camt"].ToString()) + CDec(obj_dt_ECN323[0]["samt"].ToString()) + CDec(obj_dt_ECN323[0]["csamt"].ToString());
            }
            #endregion
        }
        else
        {
            // On this path the reply body starts with "E01" instead of base64 workbook text.
            sMsg = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(sMsg);
            // Response.End ends the request here. The return also keeps the save and output code
            // below from running.
            Response.End();
            return;

        }

        if (newWorkbook != null)
        {
            // Saving to memory in xlExcel8, the .xls 97-2003 format, yields bytes that can be sent
            // or attached without writing a second file.
            System.IO.Stream stream = new System.IO.MemoryStream();
            newWorkbook.SaveAs(stream, NativeExcel.XlFileFormat.xlExcel8);
            byte[] binaryData = new byte[stream.Length];
            // Position is set to 0 so that Read starts at the first byte, whatever position SaveAs
            // left the stream at.
            stream.Position = 0;
            stream.Read(binaryData, 0, (int)stream.Length);
            stream.Close();
            if (!checksendmail)
            {
                #region xls Bind

                // The same bytes are kept in two forms: base64 in the hidden field, which also
                // becomes the response body, and raw in Session["ExcelExcel"], with fixed
                // file-name and type keys beside them.
                hdnExcelData.Value = Convert.ToBase64String(binaryData);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = binaryData;
                Response.Clear();
                // The base64 text is the whole response, and Response.End stops page markup from
                // following it.
                Response.Write(hdnExcelData.Value);
                Response.End();
                #endregion
            }
            else
            {
                // Mail path: the workbook is attached rather than returned, and nothing is written
                // to the response here.
                EvraNia.CoMailer.MailUtil mailCtrl = new EvraNia.CoMailer.MailUtil(sCodeNo);
                if (ReportId.ToUpper() == "2B")
                    mailCtrl.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary";
                else
                    mailCtrl.Subject = getCompname(sCodeNo) + " : Please find GSTR2A Reconciliation Summary";

                mailCtrl.Header = "Dear Sir/Madam,";

                // With ReportId "2B" and year 2023 the body reads " Please Check GSTR-2B
                // Reconciliation Summary F.Y.:2023-2024".
                string sBody = " Please Check " + sTitle + " " + sFY;

                mailCtrl.Body = sBody;
                mailCtrl.Footer = "By BrineVik";
                if (ReportId.ToUpper() == "2B")
                    mailCtrl.AddFile(binaryData, "GSTR2B_ReconciliationSummary.xls");
                else
                    mailCtrl.AddFile(binaryData, "GSTR2A_ReconciliationSummary.xls");
                mailCtrl.MailFrom = "BrineVik";
                // The mailer is stored in session before Redirect, so it is kept after this
                // request ends.
                Session["Co_Mail"] = mailCtrl;
                // Both page arguments name the same summary page, which is used for 2B reports as
                // well.
                mailCtrl.Redirect("~/BrineVik/GSTR1/GSTR2A_Reconciliation_Summary.htm", "~/BrineVik/GSTR1/GSTR2A_Reconciliation_Summary.htm", -1, "");
            }
        }

    }
    #endregion

    #region Start GSTR9
    private System.Data.DataSet GetDetailsGSTR9(string codeno, string Year)
    {
        EvraNia.CommFunctions.dataConnSQL dtCon1 = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, Convert.ToInt32(Year));

        DataSet ds;
        ds = dtCon1.FillDataset("usp_Gst_GSTR9",
                                    "@QryTyp~@codenoNew~@recalc",
                                    new object[] { 1, codeno, 0 });
        ds.Tables[0].TableName = "GSTR9";
        return ds;
    }
    /// <summary>
    /// Builds the GSTR-9 annual workbook. It loads the GSTR9 detail rows and annexures 17 and 18,
    /// appends them to the info DataSet and runs the section printers over the template copy.
    /// Unlike the summary, it has no mail branch; output only goes back as base64 text.
    /// </summary>
    private void print_GSTR9()
    {
        string sMsg = "";
        string codeno = Session["GstCodeNo"].ToString();
        // Here the year comes from "AssYear", not "year" as in the summary. It goes to
        // GetDetailsGSTR9 as a string and to the other calls as a number.
        int year = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        DataSet dspinfo = GetPinfoData(codeno, year);
        // Both queries run before the info check, so a client with no info rows still triggers the
        // GSTR9 query.
        DataSet ds = GetDetailsGSTR9(codeno, year.ToString());

        NativeExcel.IWorkbook newWorkbook = NativeExcel.Factory.CreateWorkbook();

        string tmpfilename = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GST9_annual.xls");
        // Uses the same per-session temp copy scheme as the summary, with its own file name, so
        // the two reports do not overwrite each other.
        string fileName = System.IO.Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + "_" + "GST9_annual.xls");
        if (System.IO.File.Exists(fileName))
        {
            System.IO.File.SetAttributes(fileName, System.IO.FileAttributes.Normal);
            System.IO.File.Delete(fileName);
        }
        System.IO.File.Copy(tmpfilename, fileName, true);
        newWorkbook = NativeExcel.Factory.OpenWorkbook(fileName);

        if (dspinfo.Tables[0].Rows.Count > 0)
        {
            Coffice co = new Coffice();
            DataRow cl_dr = co.GetClientDetailDro("Name", codeno, 0);
            string sClientName = cl_dr["Name"].ToString();

            DataTable dt17 = ds.Tables[0];


            // LoadAnnexure is called for tables 17 and 18 with otherwise identical arguments. Each
            // result is used only if it holds a table named "annexdb"; otherwise its slot stays
            // null.
            GSTR9 GSTR9Obj = new GSTR9(GSTExtLib.DB.ID, year, codeno);
            DataSet ds17 = GSTR9Obj.LoadAnnexure(codeno, 17, "1", "", "9");
            DataSet ds18 = GSTR9Obj.LoadAnnexure(codeno, 18, "1", "", "9");
            DataTable dtAnnex17 = null;
            DataTable dtAnnex18 = null;
            if (ds17.Tables.Contains("annexdb"))
            {
                dtAnnex17 = ds17.Tables["annexdb"];
                // The rename is applied to the table inside ds17, so the copy added later carries
                // the name tbl17.
                dtAnnex17.TableName = "tbl17";
            }
            if (ds18.Tables.Contains("annexdb"))
            {
                dtAnnex18 = ds18.Tables["annexdb"];
                dtAnnex18.TableName = "tbl18";
            }

            // Non-blank text is split on '~', and parts 0, 1 and 2 go to gstr9filed, gstr9arndata
            // and gstr9arn. A value with fewer than three parts makes the index throw. Blank or
            // whitespace-only text leaves the three fields as they were.
            string gstrj9 = get_gstr9filed();
            if (gstrj9.Trim() != "")
            {
                gstr9filed = gstrj9.Split('~')[0].ToString();
                gstr9arndata = gstrj9.Split('~')[1].ToString();
                gstr9arn = gstrj9.Split('~')[2].ToString();
            }

            // Copies are added because a DataTable can belong to only one DataSet at a time, and
            // dt17 is still owned by ds. After these adds, the GSTR9 detail sits right after
            // dspinfo's own tables, followed by tbl17 and tbl18.
            dspinfo.Tables.Add(dt17.Copy());
            // A missing annexure table is added empty, so the printers, which take the tables by
            // position, still find each one in its place.
            dspinfo.Tables.Add(dtAnnex17 != null ? dtAnnex17.Copy() : new DataTable("tbl17"));
            dspinfo.Tables.Add(dtAnnex18 != null ? dtAnnex18.Copy() : new DataTable("tbl18"));
            // Each printer gets the workbook by ref together with the combined DataSet. They run
            // in section order, 4 to 10 and then 14 to 19, and only after all three tables are in
            // place.
            print_GSTR9POINT4_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);

            print_GSTR9POINT5_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT6_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT7_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT8_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT9_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT10_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT14_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT15_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT16_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT17_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT18_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);
            print_GSTR9POINT19_xls(ref newWorkbook, dspinfo, year, sClientName, codeno);

        }
        else
        {
            // The reply body starts with "E01" in place of workbook text, as in the summary.
            sMsg = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(sMsg);
            Response.End();
            return;
        }

        if (newWorkbook != null)
        {
            // Saving and output repeat the summary download path: xls bytes from a memory stream,
            // base64 in the hidden field and the response, and the raw bytes and file keys in
            // session.
            System.IO.Stream stream = new System.IO.MemoryStream();
            newWorkbook.SaveAs(stream, NativeExcel.XlFileFormat.xlExcel8);
            byte[] binaryData = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(binaryData, 0, (int)stream.Length);
            stream.Close();
            hdnExcelData.Value = Convert.ToBase64String(binaryData);
            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = binaryData;
            Response.Clear();
            Response.Write(hdnExcelData.Value);
            Response.End();
        }
    }
    #endregion
}
