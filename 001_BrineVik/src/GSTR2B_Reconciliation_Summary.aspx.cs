/*
 * Builds a GSTR-2B reconciliation summary workbook for the client code held in session and the
 * year given in the query string, then sends it to the browser or hands it to a mailer.
 * print_2bsummary fetches one summary table across all categories and one table for each category
 * code. It picks rows out of those tables by source ('soft', 'gstn', 'unmatch') and by type
 * ('invoice', 'note'), and writes their figures into fixed cells of a per-session copy of an .xls
 * template. Invoice figures fill rows 5 to 9 and note figures fill rows 12 to 16, with soft
 * figures in columns B to F, gstn in G to K and unmatch in L to P. The saved bytes go into session
 * and a hidden field before being streamed or attached to mail.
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
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    
    /// <summary>
    /// Runs in a fixed order: gather the data, copy and open the template, fill cells only when
    /// client info exists, then serialise and deliver. Every cell address is a literal, so a change
    /// to the template's row or column layout needs the same change to the addresses here.
    /// </summary>
    private void print_2bsummary()
    {
        #region variable_declare
        // Holds the message sent back when there is no client info; it is only set on that path.
        String error = "";
        // Throws a NullReferenceException when the session has no "GstCodeNo" entry, so the page
        // relies on that key having been set earlier in the session.
        string ClientCode = Session["GstCodeNo"].ToString();

        // Convert.ToInt16 limits the year to the short range (up to 32767), and a missing "year"
        // query key makes ToString throw. The value feeds both the client-info lookup and the
        // period label.
        int year = Convert.ToInt16(Request.QueryString["year"].ToString());
        // Only the row count of the first table is checked later; it decides whether the workbook
        // is filled or an error text is returned.
        DataSet pinfo = GetPinfoData(ClientCode, year);

        // The empty first argument requests the table across all categories, used only for the
        // supplier totals in rows 9 and 16; the other calls pass a single category code, and all
        // of them pass "2B" as the second argument.
        DataTable RecoTable_All = Reconciliation_Summary("", "2B");
        // Each category table goes to its own row, and the variable name decides the row: IOS
        // fills rows 6 and 13, BI fills rows 5 and 12, BlP fills rows 7 and 14, and Others fills
        // rows 8 and 15.
        DataTable RecoTable_IOS = Reconciliation_Summary("1", "2B");
        DataTable RecoTable_IED = Reconciliation_Summary("5", "2B");
        DataTable RecoTable_BI = Reconciliation_Summary("2", "2B");
        DataTable RecoTable_BlP = Reconciliation_Summary("4", "2B");
        DataTable RecoTable_Others = Reconciliation_Summary("3", "2B");



        // Used only in the mail body, together with fyear.
        string ReportName = "GSTR-2B Reconciliation Summary";
        // Builds a two-year label from the start year, for example year 2023 gives
        // "F.Y.:2023-2024".
        string fyear = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);

        bool sendmail = false;
        // Only the presence of the "sendmail" key counts; any value, including an empty one,
        // switches delivery from download to mail.
        if (queryParams["sendmail"] != null) sendmail = true;
        #endregion
        
        
        //excel file 
        NativeExcel.IWorkbook workbook = NativeExcel.Factory.CreateWorkbook();
        // The template is resolved under the application root and is only read, never written,
        // because all edits go to the copy below.
        string excelTemplate = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2B Summary.xls");
        // The session ID in the name gives each session its own working copy, so two users running
        // the report at once do not overwrite each other's file.
        string filename = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_GSTR-2B Summary.xls");
        // An earlier run in the same session can leave this copy behind, and it is removed before
        // the new copy is made.
        if ((System.IO.File.Exists(filename)))
        {
            // Resetting the attributes to Normal first clears a read-only flag that would
            // otherwise make File.Delete fail.
            System.IO.File.SetAttributes(filename, System.IO.FileAttributes.Normal);
            System.IO.File.Delete(filename);
        }
        // The overwrite flag lets the copy succeed even if the file reappears between the delete
        // and this call.
        System.IO.File.Copy(excelTemplate, filename, true);
        // Replaces the empty workbook created above, so every later cell write lands on the
        // template's layout and formatting.
        workbook = NativeExcel.Factory.OpenWorkbook(filename);

        // The client-info check gates all cell writing; with no rows the request ends with the E01
        // message and no workbook is delivered.
        if (pinfo.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice comp = new EvraNia.Coffice();
            DataRow thisComp = comp.GetClientDetailDro("Name", ClientCode, 0);
            
            
            // Each Select applies a DataTable filter expression with an empty sort string, and the
            // blocks below read only element [0]. If a table has several rows for the same source
            // and type, only the first one reaches the sheet.
            DataRow[] B2B_soft = RecoTable_BI.Select("source='soft' and type = 'invoice'", "");
            DataRow[] B2B_gstn = RecoTable_BI.Select("source='gstn' and type = 'invoice'", "");
            // Rows 6, 7 and 8 (and 13, 14, 15 for notes) also get an 'unmatch' selection; rows 5
            // and 12 from the BI table are only filled for 'soft' and 'gstn'.
            DataRow[] Unipaid_soft = RecoTable_IOS.Select("source='soft' and type = 'invoice'", "");
            DataRow[] Unipaid_gstn = RecoTable_IOS.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] Unipaid_unmatch = RecoTable_IOS.Select("source='unmatch' and type = 'invoice'", "");
            DataRow[] BLP_soft = RecoTable_BlP.Select("source='soft' and type = 'invoice'", "");
            DataRow[] BLP_gstn = RecoTable_BlP.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] BLP_unmatch = RecoTable_BlP.Select("source='unmatch' and type = 'invoice'", "");
            DataRow[] others_soft = RecoTable_Others.Select("source='soft' and type = 'invoice'", "");
            DataRow[] others_gstn = RecoTable_Others.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] others_unmatch = RecoTable_Others.Select("source='unmatch' and type = 'invoice'", "");
            // Notes use the same tables as invoices but with type = 'note', and they fill the
            // second block of rows (12 to 15) in the same column order as the invoice rows.
            DataRow[] cd_soft = RecoTable_BI.Select("source='soft' and type = 'note'", "");
            DataRow[] cd_gstn = RecoTable_BI.Select("source='gstn' and type = 'note'", "");
            DataRow[] cdu_soft = RecoTable_IOS.Select("source='soft' and type = 'note'", "");
            DataRow[] cdu_gstn = RecoTable_IOS.Select("source='gstn' and type = 'note'", "");
            DataRow[] cdu_unmatch = RecoTable_IOS.Select("source='unmatch' and type = 'note'", "");
            DataRow[] cdu_blp_soft = RecoTable_BlP.Select("source='soft' and type = 'note'", "");
            DataRow[] cdu_blp_gstn = RecoTable_BlP.Select("source='gstn' and type = 'note'", "");
            DataRow[] cdu_blp_unmatch = RecoTable_BlP.Select("source='unmatch' and type = 'note'", "");
            DataRow[] cdu_it_soft = RecoTable_Others.Select("source='soft' and type = 'note'", "");
            DataRow[] cdu_it_gstn = RecoTable_Others.Select("source='gstn' and type = 'note'", "");
            DataRow[] cdu_it_unmatch = RecoTable_Others.Select("source='unmatch' and type = 'note'", "");
            // These six selections come from the all-categories table and supply only the
            // "suppliers" column, written into the total rows 9 and 16.
            DataRow[] src_soft = RecoTable_All.Select("source='soft' and type = 'invoice'", "");
            DataRow[] src_gstn = RecoTable_All.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] src_unmatch = RecoTable_All.Select("source='unmatch' and type = 'invoice'", "");
            DataRow[] srcct_soft = RecoTable_All.Select("source='soft' and type = 'note'", "");
            DataRow[] srcct_gstn = RecoTable_All.Select("source='gstn' and type = 'note'", "");
            DataRow[] srcct_unmatch = RecoTable_All.Select("source='unmatch' and type = 'note'", "");

            
            
            
            // Holds the address of the cell being written; each block sets it just before the
            // write, so this first value is replaced before any cell is touched.
            string ColumnNo="B5";
            
            #region data_to_excel
            // Each block writes only when its Select found a row. A missing category leaves the
            // template cells untouched rather than writing zero.
            // The overall supplier counts go to the row under each block: row 9 under the invoice
            // rows 5 to 8 and row 16 under the note rows 12 to 15.
            if (src_soft.Length > 0)
            {
                // Column C, H and M are the supplier columns of the soft, gstn and unmatch groups,
                // matching the per-category supplier cells in rows 5 to 8.
                ColumnNo="C9";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(src_soft[0]["suppliers"].ToString());
            }
            
            
            if (src_gstn.Length > 0)
            {
                ColumnNo="H9";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(src_gstn[0]["suppliers"].ToString());
            }
            if (src_unmatch.Length > 0)
            {
                ColumnNo="M9";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(src_unmatch[0]["suppliers"].ToString());
            }
            // Same pattern for notes: C16, H16 and M16 sit under the note rows 12 to 15.
            if (srcct_soft.Length > 0)
            {
                ColumnNo="C16";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(srcct_soft[0]["suppliers"].ToString());
            }
            if (srcct_gstn.Length > 0)
            {
                ColumnNo="H16";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(srcct_gstn[0]["suppliers"].ToString());
            }
            if (srcct_unmatch.Length > 0)
            {
                ColumnNo="M16";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(srcct_unmatch[0]["suppliers"].ToString());
            }


            //B2B_soft
            if (B2B_soft.Length > 0)
            {
                // Each soft block fills five cells from left to right: count, suppliers, val,
                // txval, then the combined tax total. The gstn blocks use the same order shifted
                // five columns right, and the unmatch blocks shift it ten columns right.
                ColumnNo="B5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_soft[0]["count"].ToString());
                ColumnNo="C5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_soft[0]["suppliers"].ToString());
                ColumnNo="D5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_soft[0]["val"].ToString());
                ColumnNo="E5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_soft[0]["txval"].ToString());
                ColumnNo="F5";
                // The tax cell is the sum of the four amount columns after each passes through
                // CDec; for example iamt 100, camt 0, samt 0 and csamt 18 give 118 in F5.
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(B2B_soft[0]["iamt"].ToString()) + CDec(B2B_soft[0]["camt"].ToString()) + CDec(B2B_soft[0]["samt"].ToString()) + CDec(B2B_soft[0]["csamt"].ToString()));
            }


            //B2B_gstn
            if (B2B_gstn.Length > 0)
            {
                // Columns G to K repeat the soft layout for the gstn figures of the same category.
                ColumnNo="G5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_gstn[0]["count"].ToString());
                ColumnNo="H5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_gstn[0]["suppliers"].ToString());
                ColumnNo="I5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_gstn[0]["val"].ToString());
                ColumnNo="J5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(B2B_gstn[0]["txval"].ToString());
                ColumnNo="K5";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(B2B_gstn[0]["iamt"].ToString()) + CDec(B2B_gstn[0]["camt"].ToString()) + CDec(B2B_gstn[0]["samt"].ToString()) + CDec(B2B_gstn[0]["csamt"].ToString()));
            }

            //Unpaid_soft
            if (Unipaid_soft.Length > 0)
            {
                // Row 6 takes the IOS table, filled from its soft, gstn and unmatch selections
                // across all three column groups.
                ColumnNo="B6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_soft[0]["count"].ToString());
                ColumnNo="C6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_soft[0]["suppliers"].ToString());
                ColumnNo="D6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_soft[0]["val"].ToString());
                ColumnNo="E6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_soft[0]["txval"].ToString());
                ColumnNo="F6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(Unipaid_soft[0]["iamt"].ToString()) + CDec(Unipaid_soft[0]["camt"].ToString()) + CDec(Unipaid_soft[0]["samt"].ToString()) + CDec(Unipaid_soft[0]["csamt"].ToString()));
            }

            //Unpaid_gstn
            if (Unipaid_gstn.Length > 0)
            {
                ColumnNo="G6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_gstn[0]["count"].ToString());
                ColumnNo="H6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_gstn[0]["suppliers"].ToString());
                ColumnNo="I6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_gstn[0]["val"].ToString());
                ColumnNo="J6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_gstn[0]["txval"].ToString());
                ColumnNo="K6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(Unipaid_gstn[0]["iamt"].ToString()) + CDec(Unipaid_gstn[0]["camt"].ToString()) + CDec(Unipaid_gstn[0]["samt"].ToString()) + CDec(Unipaid_gstn[0]["csamt"].ToString()));
            }

            //Unpaid_unmatch
            if (Unipaid_unmatch.Length > 0)
            {
                // Columns L to P take the 'unmatch' figures; only rows 6 to 8 and 13 to 15 ever
                // write here.
                ColumnNo="L6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_unmatch[0]["count"].ToString());
                ColumnNo="M6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_unmatch[0]["suppliers"].ToString());
                ColumnNo="N6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_unmatch[0]["val"].ToString());
                ColumnNo="O6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(Unipaid_unmatch[0]["txval"].ToString());
                ColumnNo="P6";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(Unipaid_unmatch[0]["iamt"].ToString()) + CDec(Unipaid_unmatch[0]["camt"].ToString()) + CDec(Unipaid_unmatch[0]["samt"].ToString()) + CDec(Unipaid_unmatch[0]["csamt"].ToString()));
            }
            //BLP_soft
            if (BLP_soft.Length > 0)
            {
                // Row 7 takes the BlP table, with the same three groups as row 6.
                ColumnNo="B7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_soft[0]["count"].ToString());
                ColumnNo="C7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_soft[0]["suppliers"].ToString());
                ColumnNo="D7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_soft[0]["val"].ToString());
                ColumnNo="E7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_soft[0]["txval"].ToString());
                ColumnNo="F7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(BLP_soft[0]["iamt"].ToString()) + CDec(BLP_soft[0]["camt"].ToString()) + CDec(BLP_soft[0]["samt"].ToString()) + CDec(BLP_soft[0]["csamt"].ToString()));
            }

            //BLP_gstn
            if (BLP_gstn.Length > 0)
            {
                ColumnNo="G7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_gstn[0]["count"].ToString());
                ColumnNo="H7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_gstn[0]["suppliers"].ToString());
                ColumnNo="I7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_gstn[0]["val"].ToString());
                ColumnNo="J7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_gstn[0]["txval"].ToString());
                ColumnNo="K7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(BLP_gstn[0]["iamt"].ToString()) + CDec(BLP_gstn[0]["camt"].ToString()) + CDec(BLP_gstn[0]["samt"].ToString()) + CDec(BLP_gstn[0]["csamt"].ToString()));
            }

            //BLP_unmatch
            if (BLP_unmatch.Length > 0)
            {
                ColumnNo="L7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_unmatch[0]["count"].ToString());
                ColumnNo="M7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_unmatch[0]["suppliers"].ToString());
                ColumnNo="N7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_unmatch[0]["val"].ToString());
                ColumnNo="O7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(BLP_unmatch[0]["txval"].ToString());
                ColumnNo="P7";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(BLP_unmatch[0]["iamt"].ToString()) + CDec(BLP_unmatch[0]["camt"].ToString()) + CDec(BLP_unmatch[0]["samt"].ToString()) + CDec(BLP_unmatch[0]["csamt"].ToString()));
            }

            //others_soft
            #region others
            if (others_soft.Length > 0)
            {
                // Row 8 takes the Others table, the last invoice row before the total in row 9.
                ColumnNo="B8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_soft[0]["count"].ToString());
                ColumnNo="C8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_soft[0]["suppliers"].ToString());
                ColumnNo="D8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_soft[0]["val"].ToString());
                ColumnNo="E8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_soft[0]["txval"].ToString());
                ColumnNo="F8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(others_soft[0]["iamt"].ToString()) + CDec(others_soft[0]["camt"].ToString()) + CDec(others_soft[0]["samt"].ToString()) + CDec(others_soft[0]["csamt"].ToString()));
            }

            //Others_GSTN
            if (others_gstn.Length > 0)
            {
                ColumnNo="G8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_gstn[0]["count"].ToString());
                ColumnNo="H8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_gstn[0]["suppliers"].ToString());
                ColumnNo="I8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_gstn[0]["val"].ToString());
                ColumnNo="J8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_gstn[0]["txval"].ToString());
                ColumnNo="K8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(others_gstn[0]["iamt"].ToString()) + CDec(others_gstn[0]["camt"].ToString()) + CDec(others_gstn[0]["samt"].ToString()) + CDec(others_gstn[0]["csamt"].ToString()));
            }

            //Other_unmatch
            if (others_unmatch.Length > 0)
            {
                ColumnNo="L8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_unmatch[0]["count"].ToString());
                ColumnNo="M8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_unmatch[0]["suppliers"].ToString());
                ColumnNo="N8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_unmatch[0]["val"].ToString());
                ColumnNo="O8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(others_unmatch[0]["txval"].ToString());
                ColumnNo="P8";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(others_unmatch[0]["iamt"].ToString()) + CDec(others_unmatch[0]["camt"].ToString()) + CDec(others_unmatch[0]["samt"].ToString()) + CDec(others_unmatch[0]["csamt"].ToString()));
            }
            #endregion


            //cd_soft
            if (cd_soft.Length > 0)
            {
                // Row 12 starts the note section with BI figures, written only for soft (B to F)
                // and gstn (G to K).
                ColumnNo="B12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_soft[0]["count"].ToString());
                ColumnNo="C12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_soft[0]["suppliers"].ToString());
                ColumnNo="D12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_soft[0]["val"].ToString());
                ColumnNo="E12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_soft[0]["txval"].ToString());
                ColumnNo="F12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cd_soft[0]["iamt"].ToString()) + CDec(cd_soft[0]["camt"].ToString()) + CDec(cd_soft[0]["samt"].ToString()) + CDec(cd_soft[0]["csamt"].ToString()));
            }

            //cd_gstn
            if (cd_gstn.Length > 0)
            {
                ColumnNo="G12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_gstn[0]["count"].ToString());
                ColumnNo="H12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_gstn[0]["suppliers"].ToString());
                ColumnNo="I12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_gstn[0]["val"].ToString());
                ColumnNo="J12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cd_gstn[0]["txval"].ToString());
                ColumnNo="K12";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cd_gstn[0]["iamt"].ToString()) + CDec(cd_gstn[0]["camt"].ToString()) + CDec(cd_gstn[0]["samt"].ToString()) + CDec(cd_gstn[0]["csamt"].ToString()));
            }

            //cdu_soft
            if (cdu_soft.Length > 0)
            {
                // Row 13 takes the IOS note figures, the note counterpart of row 6.
                ColumnNo="B13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_soft[0]["count"].ToString());
                ColumnNo="C13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_soft[0]["suppliers"].ToString());
                ColumnNo="D13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_soft[0]["val"].ToString());
                ColumnNo="E13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_soft[0]["txval"].ToString());
                ColumnNo="F13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_soft[0]["iamt"].ToString()) + CDec(cdu_soft[0]["camt"].ToString()) + CDec(cdu_soft[0]["samt"].ToString()) + CDec(cdu_soft[0]["csamt"].ToString()));
            }

            //CDU_GSTN
            if (cdu_gstn.Length > 0)
            {
                ColumnNo="G13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_gstn[0]["count"].ToString());
                ColumnNo="H13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_gstn[0]["suppliers"].ToString());
                ColumnNo="I13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_gstn[0]["val"].ToString());
                ColumnNo="J13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_gstn[0]["txval"].ToString());
                ColumnNo="K13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_gstn[0]["iamt"].ToString()) + CDec(cdu_gstn[0]["camt"].ToString()) + CDec(cdu_gstn[0]["samt"].ToString()) + CDec(cdu_gstn[0]["csamt"].ToString()));
            }

            //cdu_unmatch
            if (cdu_unmatch.Length > 0)
            {
                // Unmatched IOS notes fill L13 to P13, mirroring the invoice unmatch block in row
                // 6.
                ColumnNo="L13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_unmatch[0]["count"].ToString());
                ColumnNo="M13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_unmatch[0]["suppliers"].ToString());
                ColumnNo="N13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_unmatch[0]["val"].ToString());
                ColumnNo="O13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_unmatch[0]["txval"].ToString());
                ColumnNo="P13";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_unmatch[0]["iamt"].ToString()) + CDec(cdu_unmatch[0]["camt"].ToString()) + CDec(cdu_unmatch[0]["samt"].ToString()) + CDec(cdu_unmatch[0]["csamt"].ToString()));
            }

            //cdu_blp_soft
            if (cdu_blp_soft.Length > 0)
            {
                // Row 14 takes the BlP note figures, the note counterpart of row 7.
                ColumnNo="B14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_soft[0]["count"].ToString());
                ColumnNo="C14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_soft[0]["suppliers"].ToString());
                ColumnNo="D14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_soft[0]["val"].ToString());
                ColumnNo="E14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_soft[0]["txval"].ToString());
                ColumnNo="F14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_blp_soft[0]["iamt"].ToString()) + CDec(cdu_blp_soft[0]["camt"].ToString()) + CDec(cdu_blp_soft[0]["samt"].ToString()) + CDec(cdu_blp_soft[0]["csamt"].ToString()));
            }

            //CDU_BLP_GSTN
            if (cdu_blp_gstn.Length > 0)
            {
                ColumnNo="G14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_gstn[0]["count"].ToString());
                ColumnNo="H14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_gstn[0]["suppliers"].ToString());
                ColumnNo="I14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_gstn[0]["val"].ToString());
                ColumnNo="J14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_gstn[0]["txval"].ToString());
                ColumnNo="K14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_blp_gstn[0]["iamt"].ToString()) + CDec(cdu_blp_gstn[0]["camt"].ToString()) + CDec(cdu_blp_gstn[0]["samt"].ToString()) + CDec(cdu_blp_gstn[0]["csamt"].ToString()));
            }

            //cdu_blp_unmatch
            if (cdu_blp_unmatch.Length > 0)
            {
                ColumnNo="L14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_unmatch[0]["count"].ToString());
                ColumnNo="M14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_unmatch[0]["suppliers"].ToString());
                ColumnNo="N14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_unmatch[0]["val"].ToString());
                ColumnNo="O14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_blp_unmatch[0]["txval"].ToString());
                ColumnNo="P14";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_blp_unmatch[0]["iamt"].ToString()) + CDec(cdu_blp_unmatch[0]["camt"].ToString()) + CDec(cdu_blp_unmatch[0]["samt"].ToString()) + CDec(cdu_blp_unmatch[0]["csamt"].ToString()));
            }

            //cdu_it_soft
            if (cdu_it_soft.Length > 0)
            {
                // Row 15 takes the Others note figures, the note counterpart of row 8 and the last
                // row before the note total in row 16.
                ColumnNo="B15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_soft[0]["count"].ToString());
                ColumnNo="C15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_soft[0]["suppliers"].ToString());
                ColumnNo="D15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_soft[0]["val"].ToString());
                ColumnNo="E15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_soft[0]["txval"].ToString());
                ColumnNo="F15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_it_soft[0]["iamt"].ToString()) + CDec(cdu_it_soft[0]["camt"].ToString()) + CDec(cdu_it_soft[0]["samt"].ToString()) + CDec(cdu_it_soft[0]["csamt"].ToString()));
            }

            //CDU_IT_GSTN
            if (cdu_it_gstn.Length > 0)
            {
                ColumnNo="G15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_gstn[0]["count"].ToString());
                ColumnNo="H15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_gstn[0]["suppliers"].ToString());
                ColumnNo="I15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_gstn[0]["val"].ToString());
                ColumnNo="J15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_gstn[0]["txval"].ToString());
                ColumnNo="K15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_it_gstn[0]["iamt"].ToString()) + CDec(cdu_it_gstn[0]["camt"].ToString()) + CDec(cdu_it_gstn[0]["samt"].ToString()) + CDec(cdu_it_gstn[0]["csamt"].ToString()));
            }

            //cdu_it_unmatch
            if (cdu_it_unmatch.Length > 0)
            {
                // Last cell block; after it the workbook holds every figure that the selections
                // produced.
                ColumnNo="L15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_unmatch[0]["count"].ToString());
                ColumnNo="M15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_unmatch[0]["suppliers"].ToString());
                ColumnNo="N15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_unmatch[0]["val"].ToString());
                ColumnNo="O15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = CDec(cdu_it_unmatch[0]["txval"].ToString());
                ColumnNo="P15";
                workbook.Worksheets[1].Cells[ColumnNo].Value = (CDec(cdu_it_unmatch[0]["iamt"].ToString()) + CDec(cdu_it_unmatch[0]["camt"].ToString()) + CDec(cdu_it_unmatch[0]["samt"].ToString()) + CDec(cdu_it_unmatch[0]["csamt"].ToString()));
            }
            #endregion

        }
        else
        {
            // Reached when the client-info lookup returns no rows; the text is written as the
            // whole response, so no file and no mail is produced.
            error = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(error);
            Response.End();
            return;
        }

        // The bytes built below feed every delivery path: the hidden field, the session and the
        // mail attachment.
        if (workbook != null)
        {
            // The workbook is first saved to memory so the same bytes can be reused for session
            // storage, the base64 field and the mail attachment.
            Stream myStream = new MemoryStream();
            // xlExcel8 is the Excel 97-2003 binary format, which matches the .xls extension used
            // for the template and attachment names.
            workbook.SaveAs(myStream, NativeExcel.XlFileFormat.xlExcel8);

            // The buffer size and the count passed to Read both come from the stream length, so
            // the cast to int limits this step to workbooks under 2 GB.
            byte[] bc = new byte[myStream.Length];
            // Rewinding to position 0 is needed because SaveAs leaves the stream at its end, where
            // Read would return no bytes.
            myStream.Position = 0;
            myStream.Read(bc, 0, ((int)myStream.Length));
            myStream.Close();
            // Without "sendmail" the file goes back in this response; with it, the bytes are
            // passed to the mailer instead.
            if (!sendmail)
            {


                // The base64 text in the hidden field is also the exact body returned when
                // UtilInstal is "1".
                hdnExcelData.Value = System.Convert.ToBase64String(bc);
                // These three session entries hold a file name, a marker value and the raw
                // workbook bytes, set before the response is ended.
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = bc;

                // When UtilInstal is "1" the client receives base64 text rather than a binary
                // file, and has to decode it itself.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                }
                else
                {
                    // The response is cleared first so that no page markup is mixed into the
                    // spreadsheet bytes.
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    // The attachment header makes browsers offer a download; the file name is
                    // built from sCodeNo followed by "-gstr9.xls".
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + sCodeNo + "-gstr9.xls");
                    // The download is saved from the workbook again straight into the output
                    // stream, rather than being written from the bc buffer.
                    workbook.SaveAs(Response.OutputStream);
                    Response.End();
                }
            }
            else
            {
                // The mailer is built for sCodeNo and receives the bytes saved above, so the
                // attachment matches what the download path would serve.
                EvraNia.CoMailer.MailUtil mu = new EvraNia.CoMailer.MailUtil(sCodeNo);
                // The subject starts with the name returned by getCompname for sCodeNo, followed
                // by a fixed report phrase.
                mu.Subject = getCompname(sCodeNo) + " : Please find " + "GSTR2B Reconciliation Summary";
                mu.Header = "Dear Sir/Madam,";
                // The body joins the report name and the financial-year label, for example "Please
                // Check GSTR-2B Reconciliation Summary F.Y.:2023-2024".
                string strbody = " Please Check " + ReportName + " " + fyear;
                mu.Body = strbody;
                mu.Footer = "By BrineVik";
                // The attachment uses a fixed file name, so every mailed copy has the same name
                // whatever the client or year.
                mu.AddFile(bc, "GSTR2B_ReconciliationSummary.xls");
                mu.MailFrom = "BrineVik";
                // The configured mailer is kept in session so the page reached by the redirect can
                // read it back.
                Session["Co_Mail"] = mu;
                // Passes the same page path as both of its first two arguments, followed by -1 and
                // an empty string.
                mu.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm", -1, "");
            }

        }



    }
    
}
