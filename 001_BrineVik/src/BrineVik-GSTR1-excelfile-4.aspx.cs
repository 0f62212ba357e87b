/*
 * Builds the GSTR-2B reconciliation summary workbook for IMPG and hands it back either as a
 * download or as a mail attachment. Reconciliation totals are fetched once per status, and a
 * per-session copy of an .xls template is opened. Fixed cells on the first worksheet are then
 * filled with count, taxable value and tax figures, split into columns by source. The filled
 * workbook is saved to memory. If the sendmail query key is absent, the bytes go back as a Base64
 * response body; otherwise they are attached to a MailUtil object kept in session before a
 * redirect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using EvraNia;
using EvraNia.CoMailer;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NativeExcel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Data.OleDb;
using EWayBillSystem;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    private void print_2bsummaryIMPG()
    {
        string msg = "";
        // The session must already hold GstCodeNo; if it is missing, ToString on the null value
        // throws before any work starts.
        string sCode = Session["GstCodeNo"].ToString();
        // The year must be present and fit in a 16-bit integer, or the conversion throws.
        int fyr = Convert.ToInt16(Request.QueryString["year"].ToString());
        DataSet ds = GetPinfoData(sCode, fyr);
        // Each call returns totals for one reconciliation status. Every table is later filtered by
        // its source and type columns, and only the first matching row is used.
        DataTable dt_allrecord = Reconciliation_SummaryIMPG("ALL");
        DataTable dt_partlymatch = Reconciliation_SummaryIMPG("PARTLY");
        DataTable dt_unmatch = Reconciliation_SummaryIMPG("UNMATCH");
        DataTable dt_match = Reconciliation_SummaryIMPG("MATCH");
        DataTable dt_notrec = Reconciliation_SummaryIMPG("NOTREC");
        DataTable dt_notg2b = Reconciliation_SummaryIMPG("NOTG2B");
        string title = "GSTR-2B Reconciliation Summary (IMPG)";
        // For example, year 2023 gives "F.Y.:2023-2024". The text is used only in the mail body.
        string strfromto = "F.Y.:" + fyr.ToString() + "-" + Convert.ToString(fyr + 1);

        bool w_sendmail = false;
        // Only the presence of the key is checked, so any value, even an empty one, switches to
        // mail mode.
        if (queryParams["sendmail"] != null)
        {
            w_sendmail = true;
        }
        NativeExcel.IWorkbook unitsManageinvWorkbook = Factory.CreateWorkbook();

        string strTemplatePath = HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2B IMPGSummary.xls");
        // Putting the session ID in the file name gives each session its own working copy, so
        // requests from different sessions do not overwrite one another's temp file.
        string strTempExcelFile = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + "_GSTR-2B IMPGSummary.xls");
        if (File.Exists(strTempExcelFile))
        {
            // Attributes are reset to Normal first because File.Delete fails on a read-only file.
            File.SetAttributes(strTempExcelFile, FileAttributes.Normal);
            File.Delete(strTempExcelFile);
        }
        // The template is copied and the copy is opened below, so cell writes never touch the
        // shared template. The output is saved to a stream, not back to disk.
        File.Copy(strTemplatePath, strTempExcelFile, true);

        unitsManageinvWorkbook = Factory.OpenWorkbook(strTempExcelFile);
        // When the first table has no rows, the report is refused and the else branch writes an
        // error message instead of a workbook.
        if (ds.Tables[0].Rows.Count > 0)
        {

            EvraNia.Coffice G1 = new EvraNia.Coffice();
            DataRow dr = G1.GetClientDetailDro("Name", sCode, 0);
            string strcompname = dr["Name"].ToString();

            // Each filter picks one status table, one source (soft, gstn or unmatch) and one type
            // (invoice or note). The resulting arrays decide which template cells get values.
            DataRow[] result_invallrecmatchsoft = dt_match.Select("source='soft' and type = 'invoice'");
            DataRow[] result_invallrecmatchsgst = dt_match.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_invpartlymatchsoft = dt_partlymatch.Select("source='soft' and type = 'invoice'");
            DataRow[] result_invpartlymatchsgst = dt_partlymatch.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_invpartlymatchunmatch = dt_partlymatch.Select("source='unmatch' and type = 'invoice'");
            DataRow[] result_invunmatchsoft = dt_unmatch.Select("source='soft' and type = 'invoice'");
            DataRow[] result_invunmatchsgst = dt_unmatch.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_invunmatchunmatch = dt_unmatch.Select("source='unmatch' and type = 'invoice'");
            DataRow[] result_invnotrecsoft = dt_notrec.Select("source='soft' and type = 'invoice'");
            DataRow[] result_invnotrecsgst = dt_notrec.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_invnotrecunmatch = dt_notrec.Select("source='unmatch' and type = 'invoice'");
            DataRow[] result_invnotg2bsoft = dt_notg2b.Select("source='soft' and type = 'invoice'");
            DataRow[] result_invnotg2bsgst = dt_notg2b.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_invnotg2bnotrec = dt_notg2b.Select("source='unmatch' and type = 'invoice'");

            DataRow[] result_noteallrecmatchsoft = dt_match.Select("source='soft' and type = 'note'");
            DataRow[] result_noteallrecmatchsgst = dt_match.Select("source='gstn' and type = 'note'");
            DataRow[] result_notepartlymatchsoft = dt_partlymatch.Select("source='soft' and type = 'note'");
            DataRow[] result_notepartlymatchsgst = dt_partlymatch.Select("source='gstn' and type = 'note'");
            DataRow[] result_notepartlymatchunmatch = dt_partlymatch.Select("source='unmatch' and type = 'note'");
            DataRow[] result_noteunmatchsoft = dt_unmatch.Select("source='soft' and type = 'note'");
            DataRow[] result_noteunmatchsgst = dt_unmatch.Select("source='gstn' and type = 'note'");
            DataRow[] result_noteunmatchunmatch = dt_unmatch.Select("source='unmatch' and type = 'note'");

            DataRow[] result_noteall_allrec = dt_allrecord.Select("source='soft' and type = 'invoice'");
            DataRow[] result_noteall_allrecsgst = dt_allrecord.Select("source='gstn' and type = 'invoice'");
            DataRow[] result_noteall_allrecnote = dt_allrecord.Select("source='unmatch' and type = 'invoice'");



            // The fixed layout uses one row per status: 5 for match, 6 for partly, 7 for not in
            // record and 8 for not in GSTR-2B. Columns B–D take the soft source, E–G the gstn
            // source and H–J the unmatch source.
            string wRange = "B5";

            // When a status has no row for a source, its cells are skipped and keep whatever the
            // template holds.
            if (result_invallrecmatchsoft.Length > 0)
            {
                wRange = "B5";
                // Each triple of cells holds the row count, then the taxable value, then the tax
                // amount.
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsoft[0]["count"].ToString());
                wRange = "C5";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsoft[0]["txval"].ToString());
                wRange = "D5";
                // The third cell adds IGST and cess amounts. For example, iamt 180 and csamt 20
                // put 200 in D5.
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsoft[0]["iamt"].ToString()) + CDec(result_invallrecmatchsoft[0]["csamt"].ToString());
            }

            if (result_invallrecmatchsgst.Length > 0)
            {
                wRange = "E5";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsgst[0]["count"].ToString());
                wRange = "F5";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsgst[0]["txval"].ToString());
                wRange = "G5";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invallrecmatchsgst[0]["iamt"].ToString()) + CDec(result_invallrecmatchsgst[0]["csamt"].ToString());
            }

            if (result_invpartlymatchsoft.Length > 0)
            {
                wRange = "B6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsoft[0]["count"].ToString());
                wRange = "C6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsoft[0]["txval"].ToString());
                wRange = "D6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsoft[0]["iamt"].ToString()) + CDec(result_invpartlymatchsoft[0]["csamt"].ToString());
            }
            if (result_invpartlymatchsgst.Length > 0)
            {
                wRange = "E6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsgst[0]["count"].ToString());
                wRange = "F6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsgst[0]["txval"].ToString());
                wRange = "G6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchsgst[0]["iamt"].ToString()) + CDec(result_invpartlymatchsgst[0]["csamt"].ToString());
            }
            if (result_invpartlymatchunmatch.Length > 0)
            {
                // Only rows 6 to 8 fill the H–J columns; the match row has no unmatch block.
                wRange = "H6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchunmatch[0]["count"].ToString());
                wRange = "I6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchunmatch[0]["txval"].ToString());
                wRange = "J6";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invpartlymatchunmatch[0]["iamt"].ToString()) + CDec(result_invpartlymatchunmatch[0]["csamt"].ToString());
            }

            ///NOT IN RECORD
            if (result_invnotrecsoft.Length > 0)
            {
                wRange = "B7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsoft[0]["count"].ToString());
                wRange = "C7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsoft[0]["txval"].ToString());
                wRange = "D7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsoft[0]["iamt"].ToString()) + CDec(result_invnotrecsoft[0]["csamt"].ToString());
            }
            if (result_invnotrecsgst.Length > 0)
            {
                wRange = "E7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsgst[0]["count"].ToString());
                wRange = "F7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsgst[0]["txval"].ToString());
                wRange = "G7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecsgst[0]["iamt"].ToString()) + CDec(result_invnotrecsgst[0]["csamt"].ToString());
            }

            if (result_invnotrecunmatch.Length > 0)
            {
                wRange = "H7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecunmatch[0]["count"].ToString());
                wRange = "I7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecunmatch[0]["txval"].ToString());
                wRange = "J7";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotrecunmatch[0]["iamt"].ToString()) + CDec(result_invnotrecunmatch[0]["csamt"].ToString());
            }

            ///NOT IN GSTR-2B
            if (result_invnotg2bsoft.Length > 0)
            {
                // The not-in-GSTR-2B row follows the same three-column pattern as the rows above.
                wRange = "B8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsoft[0]["count"].ToString());
                wRange = "C8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsoft[0]["txval"].ToString());
                wRange = "D8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsoft[0]["iamt"].ToString()) + CDec(result_invnotg2bsoft[0]["csamt"].ToString());
            }
            if (result_invnotg2bsgst.Length > 0)
            {
                wRange = "E8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsgst[0]["count"].ToString());
                wRange = "F8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsgst[0]["txval"].ToString());
                wRange = "G8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bsgst[0]["iamt"].ToString()) + CDec(result_invnotg2bsgst[0]["csamt"].ToString());
            }

            if (result_invnotg2bnotrec.Length > 0)
            {
                // This block reads the array built from the unmatch source of the NOTG2B table.
                wRange = "H8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bnotrec[0]["count"].ToString());
                wRange = "I8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bnotrec[0]["txval"].ToString());
                wRange = "J8";
                unitsManageinvWorkbook.Worksheets[1].Cells[wRange].Value = CDec(result_invnotg2bnotrec[0]["iamt"].ToString()) + CDec(result_invnotg2bnotrec[0]["csamt"].ToString());
            }

        }
        else
        {
            // Only this plain-text message is sent to the client. Response.End stops the request,
            // so no workbook is produced.
            msg = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(msg);
            Response.End();
            return;
        }


        if (unitsManageinvWorkbook != null)
        {
            System.IO.Stream myStream = new System.IO.MemoryStream();
            // xlWorkbookNormal writes the classic binary .xls format, matching the template's
            // extension.
            unitsManageinvWorkbook.SaveAs(myStream, XlFileFormat.xlWorkbookNormal);
            Byte[] bytArr = new Byte[myStream.Length];
            // SaveAs leaves the stream positioned at its end, so it is rewound before the bytes
            // are read out.
            myStream.Position = 0;
            // One Read call is enough here because a MemoryStream returns all requested bytes that
            // it holds.
            myStream.Read(bytArr, 0, Convert.ToInt32(myStream.Length));
            myStream.Close();
            if (!w_sendmail)
            {
                // The Base64 text is also kept in the hidden field, and the raw bytes and
                // file-name keys go into session for use by a later request.
                hdnExcelData.Value = System.Convert.ToBase64String(bytArr);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bytArr;
                Response.Clear();
                // The response body is the Base64 workbook alone. Response.End ends the request,
                // so nothing after this line runs in download mode.
                Response.Write(hdnExcelData.Value);
                Response.End();
            }


            //send mail

            if (w_sendmail)
            {
                // The company name is looked up only to build the mail subject line.
                string CompName = getCompname(sCodeNo);
                EvraNia.CoMailer.MailUtil mailobj = new MailUtil(sCodeNo);
                mailobj.Subject = CompName + " : Please find GSTR2B Reconciliation Summary (IMPG)";
                mailobj.Header = "Dear Sir/Madam,";
                string strBody = " Please Check " + title + " " + strfromto;
                mailobj.Body = strBody;
                mailobj.Footer = "By BrineVik";

                // The attachment uses the same in-memory bytes that the download path would have
                // returned.
                mailobj.AddFile(bytArr, "GSTR2B_ReconciliationSummaryIMPG.xls");
                mailobj.MailFrom = "BrineVik";
                // The mail object is stored in session before Redirect is called, so it is still
                // available after this request finishes.
                Session["Co_Mail"] = mailobj;

                mailobj.Redirect("~/BrineVik/GSTR1/GSTR2BImpgReconSmry.htm", "~/BrineVik/GSTR1/GSTR2BImpgReconSmry.htm", -1, "");
            }
        }
    }



}
