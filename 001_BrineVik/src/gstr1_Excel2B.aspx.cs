/*
 * Builds a GSTR-2B reconciliation summary workbook for the GST code held in session and the year
 * given in the query string. It then either returns the workbook to the browser or hands it to a
 * mailer. print_2bsummary fetches six summary tables through Reconciliation_Summary and filters
 * each one by source (soft, gstn, unmatch) and type (invoice, note). It writes the first row of
 * each filtered result into fixed cells of a per-session copy of an .xls template. Invoice figures
 * fill rows 5 to 8 and note figures fill rows 12 to 15, with columns B to F for soft, G to K for
 * gstn and L to P for unmatch. The finished workbook is turned into bytes once, and the sendmail
 * query parameter decides between sending those bytes as Base64 or a download, or attaching them
 * to a mail stored in session before a redirect.
 */
using System;
using System.Data;
using System.IO;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Takes no arguments and reads all of its input from Session, the query string and page
    /// members such as tempPath, UtilInstal, sCodeNo and QueryParams, so those must be set before
    /// it runs. It finishes with an error text when GetPinfoData returns no rows, and otherwise
    /// with the workbook written to the response or a call to the mailer's Redirect.
    /// </summary>
    private void print_2bsummary()
    {
        string ret = "";
        // Calling ToString on a missing session entry throws a NullReferenceException, so a GST
        // code must already be in session.
        string ccode = Session["GstCodeNo"].ToString();
        // For "2023" this gives 2023. A missing parameter throws on ToString, text that is not a
        // number throws FormatException, and a value above 32767 throws OverflowException from
        // Convert.ToInt16.
        int year = Convert.ToInt16(Request.QueryString["year"].ToString());
        // Only the row count of the first table in this set is used below, and it decides between
        // building the workbook and returning the E01 message.
        DataSet ds = GetPinfoData(ccode, year);
        // Every call passes "2B" as the second argument, and the first argument picks the summary.
        // The table fetched with "" feeds only the supplier counts in rows 9 and 16. The others
        // feed whole rows: "2" feeds rows 5 and 12, "1" feeds rows 6 and 13, "4" feeds rows 7 and
        // 14, and "3" feeds rows 8 and 15.
        DataTable uploadedReconSumryTbl = Reconciliation_Summary("", "2B");
        DataTable uploadedInvcReconSumryTbl = Reconciliation_Summary("1", "2B");
        DataTable uploadedCdnReconSumryTbl = Reconciliation_Summary("5", "2B");
        DataTable uploadedEcmReconSumryTbl = Reconciliation_Summary("2", "2B");
        DataTable uploadedIsdInvcReconSumryTbl = Reconciliation_Summary("4", "2B");
        DataTable uploadedIsdCdnReconSumryTbl = Reconciliation_Summary("3", "2B");
        // This text and fin_year are used only in the mail body near the end.
        string reconType = "GSTR-2B Reconciliation Summary";
        // For year 2023 this gives "F.Y.:2023-2024".
        String fin_year = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        Boolean sendMail = false;
        // Only the presence of the parameter is tested, so any non-null value, even sendmail=0,
        // switches the output to the mail path.
        if (QueryParams["sendmail"] != null)
            sendMail = true;
        NativeExcel.IWorkbook wb = NativeExcel.Factory.CreateWorkbook();
        
        // The template supplies the sheet layout and labels. The code below only writes numbers
        // into fixed addresses, so moving a row or column in the template means changing every
        // address here.
        string sDefaultFilepath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2B Summary.xls");

        // The session id in the name gives each session its own copy, so two users exporting at
        // once do not write into the same file. Repeated exports in one session reuse the same
        // name.
        string tempFilePath = System.IO.Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_" + "GSTR-2B Summary.xls");
        if (File.Exists(tempFilePath))
        {
            // File.Delete throws UnauthorizedAccessException on a read-only file, so the
            // attributes are reset to Normal first.
            File.SetAttributes(tempFilePath, FileAttributes.Normal);
            File.Delete(tempFilePath);
        }
        // Copying with overwrite set to true leaves the template itself untouched. Every cell
        // write goes only to the temporary copy.
        File.Copy(sDefaultFilepath, tempFilePath, true);
        // From here on, wb is the workbook opened from the temporary copy, and all later cell
        // writes and saves use it.
        wb = NativeExcel.Factory.OpenWorkbook(tempFilePath);

        // This is the only data check. Any of the six summary tables can still be empty, and then
        // the matching cells simply keep whatever the template holds.
        if (ds.Tables[0].Rows.Count > 0)
        {
            EvraNia.Coffice l_retobj = new EvraNia.Coffice();
            DataRow ClientRow = l_retobj.GetClientDetailDro("Name", ccode, 0);
            string ClientName = ClientRow["Name"].ToString();

            // Row 5 invoice figures come from the table fetched with "2", the same table that
            // feeds the row 12 note figures. Only the soft and gstn sources are selected for it,
            // so L5 to P5 are never written.
            DataRow[] uploadedInvcReconSumry = uploadedEcmReconSumryTbl.Select("source='soft' and type = 'invoice'", "");
            DataRow[] uploadedInvcReconSumryGstn = uploadedEcmReconSumryTbl.Select("source='gstn' and type = 'invoice'", "");

            // The table fetched with "1" feeds row 6 for invoices and row 13 for notes, using all
            // three sources.
            DataRow[] uploadedInvcReconSumry100pertMatchSoft = uploadedInvcReconSumryTbl.Select("source='soft' and type = 'invoice'", "");
            DataRow[] uploadedInvcReconSumry100pertMatchGstn = uploadedInvcReconSumryTbl.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] uploadedInvcReconSumryPartialMathch = uploadedInvcReconSumryTbl.Select("source='unmatch' and type = 'invoice'", "");

            // The table fetched with "4" feeds row 7 for invoices and row 14 for notes, with soft,
            // gstn and unmatch each getting their own column group.
            DataRow[] uploadedIsdInvcReconSumry100pertMatchSoft = uploadedIsdInvcReconSumryTbl.Select("source='soft' and type = 'invoice'", "");
            DataRow[] uploadedIsdInvcReconSumry100pertMatchGstn = uploadedIsdInvcReconSumryTbl.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] uploadedIsdInvcReconSumryPartialMathch = uploadedIsdInvcReconSumryTbl.Select("source='unmatch' and type = 'invoice'", "");

            // The table fetched with "3" feeds row 8 for invoices and row 15 for notes, using the
            // same three-source split.
            DataRow[] uploadedIsdCdnReconSumry100pertMatchSoft = uploadedIsdCdnReconSumryTbl.Select("source='soft' and type = 'invoice'", "");
            DataRow[] uploadedIsdCdnReconSumry100pertMatchGstn = uploadedIsdCdnReconSumryTbl.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] uploadedIsdCdnReconSumryPartialMathch = uploadedIsdCdnReconSumryTbl.Select("source='unmatch' and type = 'invoice'", "");



            // These are the note counterparts of the row 5 selects and fill row 12. Like row 5,
            // row 12 has no unmatch select, so L12 to P12 stay as in the template.
            DataRow[] uploadedInvcEcmReconSumry = uploadedEcmReconSumryTbl.Select("source='soft' and type = 'note'", "");
            DataRow[] uploadedInvcEcmReconSumrygstn = uploadedEcmReconSumryTbl.Select("source='gstn' and type = 'note'", "");

            DataRow[] uploadedInvceCmReconSumry100pertMatchSoft = uploadedInvcReconSumryTbl.Select("source='soft' and type = 'note'", "");
            DataRow[] uploadedInvceCmReconSumry100pertMatchGstn = uploadedInvcReconSumryTbl.Select("source='gstn' and type = 'note'", "");
            DataRow[] uploadedInvceCmReconSumryPartialMathch = uploadedInvcReconSumryTbl.Select("source='unmatch' and type = 'note'", "");

            DataRow[] uploadedIsdInvceCmReconSumry100pertMatchSoft = uploadedIsdInvcReconSumryTbl.Select("source='soft' and type = 'note'", "");
            DataRow[] uploadedIsdInvceCmReconSumry100pertMatchGstn = uploadedIsdInvcReconSumryTbl.Select("source='gstn' and type = 'note'", "");
            DataRow[] uploadedIsdInvceCmReconSumryPartialMathch = uploadedIsdInvcReconSumryTbl.Select("source='unmatch' and type = 'note'", "");

            DataRow[] uploadedIsdCdneCmReconSumry100pertMatchSoft = uploadedIsdCdnReconSumryTbl.Select("source='soft' and type = 'note'", "");
            DataRow[] uploadedIsdCdneCmReconSumry100pertMatchGstn = uploadedIsdCdnReconSumryTbl.Select("source='gstn' and type = 'note'", "");
            DataRow[] uploadedIsdCdneCmReconSumryPartialMathch = uploadedIsdCdnReconSumryTbl.Select("source='unmatch' and type = 'note'", "");

            // The overall table fills only the supplier counts in columns C, H and M of rows 9 and
            // 16.
            DataRow[] uploadedReconSumrySoft = uploadedReconSumryTbl.Select("source='soft' and type = 'invoice'", "");
            DataRow[] uploadedReconSumryGstn = uploadedReconSumryTbl.Select("source='gstn' and type = 'invoice'", "");
            DataRow[] uploadedReconSumryUnmatch = uploadedReconSumryTbl.Select("source='unmatch' and type = 'invoice'", "");
            DataRow[] uploadedNoteReconSumrySoft = uploadedReconSumryTbl.Select("source='soft' and type = 'note'", "");
            DataRow[] uploadedNoteReconSumryGstn = uploadedReconSumryTbl.Select("source='gstn' and type = 'note'", "");
            DataRow[] uploadedNoteReconSumryUnmatch = uploadedReconSumryTbl.Select("source='unmatch' and type = 'note'", "");

            // cell only holds the address being written next. Its starting value is always
            // replaced before any write.
            String cell = "B5";

            // The overall supplier counts go to the row under each block: row 9 under the invoice
            // rows 5 to 8 and row 16 under the note rows 12 to 15.
            if (uploadedReconSumrySoft.Length > 0)
            {
                // Only the first matching row is read, and any further rows from the select are
                // ignored. If the suppliers column is absent, the DataRow indexer throws
                // ArgumentException.
                cell = "C9";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedReconSumrySoft[0]["suppliers"].ToString());
            }
            if (uploadedReconSumryGstn.Length > 0)
            {
                cell = "H9";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedReconSumryGstn[0]["suppliers"].ToString());
            }
            if (uploadedReconSumryUnmatch.Length > 0)
            {
                cell = "M9";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedReconSumryUnmatch[0]["suppliers"].ToString());
            }

            if (uploadedNoteReconSumrySoft.Length > 0)
            {
                cell = "C16";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedNoteReconSumrySoft[0]["suppliers"].ToString());
            }
            if (uploadedNoteReconSumryGstn.Length > 0)
            {
                cell = "H16";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedNoteReconSumryGstn[0]["suppliers"].ToString());
            }
            if (uploadedNoteReconSumryUnmatch.Length > 0)
            {
                cell = "M16";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedNoteReconSumryUnmatch[0]["suppliers"].ToString());
            }
            #region Main Invoice Summary

            // Each source block writes five cells in the same column order: count, suppliers, val,
            // txval, and then the sum of the four tax amounts.
            if (uploadedInvcReconSumry.Length > 0)
            {
                cell = "B5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry[0]["count"].ToString());
                cell = "C5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry[0]["suppliers"].ToString());
                cell = "D5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry[0]["val"].ToString());
                cell = "E5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry[0]["txval"].ToString());
                cell = "F5";
                // The four tax fields are converted separately and then added. For example, iamt
                // 180, camt 0, samt 0 and csamt 20 put 200 in F5.
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcReconSumry[0]["iamt"].ToString()) + CDec(uploadedInvcReconSumry[0]["camt"].ToString()) + CDec(uploadedInvcReconSumry[0]["samt"].ToString()) + CDec(uploadedInvcReconSumry[0]["csamt"].ToString()));
            }

            // The gstn block for row 5 writes G to K in the same field order as the soft block
            // writes B to F.
            if (uploadedInvcReconSumryGstn.Length > 0)
            {

                cell = "G5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryGstn[0]["count"].ToString());
                cell = "H5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryGstn[0]["suppliers"].ToString());
                cell = "I5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryGstn[0]["val"].ToString());
                cell = "J5";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryGstn[0]["txval"].ToString());
                cell = "K5";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcReconSumryGstn[0]["iamt"].ToString()) + CDec(uploadedInvcReconSumryGstn[0]["camt"].ToString()) + CDec(uploadedInvcReconSumryGstn[0]["samt"].ToString()) + CDec(uploadedInvcReconSumryGstn[0]["csamt"].ToString()));

                
            }
            // Row 6 is built from the table fetched with "1" and, unlike row 5, fills all three
            // column groups.
            if (uploadedInvcReconSumry100pertMatchSoft.Length > 0)
            {

                cell = "B6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F6";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchSoft[0]["csamt"].ToString()));
            }
            // GSTN side of row 6 goes to G to K, using the same five fields and the same four-part
            // tax sum.
            if (uploadedInvcReconSumry100pertMatchGstn.Length > 0)
            {

                cell = "G6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K6";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedInvcReconSumry100pertMatchGstn[0]["csamt"].ToString()));


                
            }
            // The unmatch group L to P first appears in row 6, because row 5 has no unmatch select
            // to fill it.
            if (uploadedInvcReconSumryPartialMathch.Length > 0)
            {

                cell = "L6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryPartialMathch[0]["count"].ToString());
                cell = "M6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryPartialMathch[0]["val"].ToString());
                cell = "O6";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P6";
                // P6 uses the same four-field tax sum as F6 and K6, so the three groups on a row
                // stay comparable.
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedInvcReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedInvcReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedInvcReconSumryPartialMathch[0]["csamt"].ToString()));
            }


            #endregion
            #region Main Invoice ISD Summary
            // Row 7 repeats the row 6 pattern with the table fetched with "4", writing soft into B
            // to F.
            if (uploadedIsdInvcReconSumry100pertMatchSoft.Length > 0)
            {
                cell = "B7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F7";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchSoft[0]["csamt"].ToString()));
            }
            // ISD GSTN Data
            if (uploadedIsdInvcReconSumry100pertMatchGstn.Length > 0)
            {
                cell = "G7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K7";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedIsdInvcReconSumry100pertMatchGstn[0]["csamt"].ToString()));

            }                                                    
            // Unmatch figures for row 7 go to L to P. If the select is empty, those cells keep the
            // template content.
            if (uploadedIsdInvcReconSumryPartialMathch.Length > 0)
            {
                cell = "L7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumryPartialMathch[0]["count"].ToString());
                cell = "M7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumryPartialMathch[0]["val"].ToString());
                cell = "O7";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvcReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P7";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvcReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedIsdInvcReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedIsdInvcReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedIsdInvcReconSumryPartialMathch[0]["csamt"].ToString()));
            }
            #endregion
            #region ISD Cdn Invoice Summary
            // Row 8 uses the table fetched with "3" and is the last invoice row. The supplier
            // totals written earlier sit in row 9, directly beneath it.
            if (uploadedIsdCdnReconSumry100pertMatchSoft.Length > 0)
            {
                cell = "B8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F8";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchSoft[0]["csamt"].ToString()));

            }
            // GSTN side of row 8 goes to G to K.
            if (uploadedIsdCdnReconSumry100pertMatchGstn.Length > 0)
            {

                cell = "G8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K8";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedIsdCdnReconSumry100pertMatchGstn[0]["csamt"].ToString()));

            }
            
            // Unmatch side of row 8 goes to L to P, following the same five-field order as the
            // other groups.
            if (uploadedIsdCdnReconSumryPartialMathch.Length > 0)
            {
                cell = "L8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumryPartialMathch[0]["count"].ToString());
                cell = "M8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumryPartialMathch[0]["val"].ToString());
                cell = "O8";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdnReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P8";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdnReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedIsdCdnReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedIsdCdnReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedIsdCdnReconSumryPartialMathch[0]["csamt"].ToString()));

            }
            #endregion
            #region Main Ecm Summary
            // The note block starts at row 12 with type 'note' rows from the table fetched with
            // "2". It fills only the soft and gstn groups, as row 5 does for invoices.
            if (uploadedInvcEcmReconSumry.Length > 0)
            {
                cell = "B12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumry[0]["count"].ToString());
                cell = "C12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumry[0]["suppliers"].ToString());
                cell = "D12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumry[0]["val"].ToString());
                cell = "E12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumry[0]["txval"].ToString());
                cell = "F12";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcEcmReconSumry[0]["iamt"].ToString()) + CDec(uploadedInvcEcmReconSumry[0]["camt"].ToString()) + CDec(uploadedInvcEcmReconSumry[0]["samt"].ToString()) + CDec(uploadedInvcEcmReconSumry[0]["csamt"].ToString()));


            }

            // GSTN note figures for row 12 go to G to K.
            if (uploadedInvcEcmReconSumrygstn.Length > 0)
            {
                cell = "G12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumrygstn[0]["count"].ToString());
                cell = "H12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumrygstn[0]["suppliers"].ToString());
                cell = "I12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumrygstn[0]["val"].ToString());
                cell = "J12";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvcEcmReconSumrygstn[0]["txval"].ToString());
                cell = "K12";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvcEcmReconSumrygstn[0]["iamt"].ToString()) + CDec(uploadedInvcEcmReconSumrygstn[0]["camt"].ToString()) + CDec(uploadedInvcEcmReconSumrygstn[0]["samt"].ToString()) + CDec(uploadedInvcEcmReconSumrygstn[0]["csamt"].ToString()));
            }

            // Row 13 takes the note rows of the table fetched with "1" and fills all three column
            // groups.
            if (uploadedInvceCmReconSumry100pertMatchSoft.Length > 0)
            {
                cell = "B13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F13";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchSoft[0]["csamt"].ToString()));

            }

            if (uploadedInvceCmReconSumry100pertMatchGstn.Length > 0)
            {
                cell = "G13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K13";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedInvceCmReconSumry100pertMatchGstn[0]["csamt"].ToString()));
            }

            // Unmatch note figures for row 13 go to L to P.
            if (uploadedInvceCmReconSumryPartialMathch.Length > 0)
            {
                cell = "L13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumryPartialMathch[0]["count"].ToString());
                cell = "M13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumryPartialMathch[0]["val"].ToString());
                cell = "O13";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedInvceCmReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P13";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedInvceCmReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedInvceCmReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedInvceCmReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedInvceCmReconSumryPartialMathch[0]["csamt"].ToString()));
            }
            #endregion
            #region ISD Ecm Sumary
            // Row 14 takes the note rows of the table fetched with "4".
            if (uploadedIsdInvceCmReconSumry100pertMatchSoft.Length > 0)
            {
                cell = "B14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F14";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchSoft[0]["csamt"].ToString()));

            }

            if (uploadedIsdInvceCmReconSumry100pertMatchGstn.Length > 0)
            {
                cell = "G14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K14";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedIsdInvceCmReconSumry100pertMatchGstn[0]["csamt"].ToString()));

            }

            // Unmatch note figures for row 14 go to L to P.
            if (uploadedIsdInvceCmReconSumryPartialMathch.Length > 0)
            {
                cell = "L14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["count"].ToString());
                cell = "M14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["val"].ToString());
                cell = "O14";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P14";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedIsdInvceCmReconSumryPartialMathch[0]["csamt"].ToString()));
            }
            #endregion
            #region ISD Cdn Note Summary
            // Row 15 takes the note rows of the table fetched with "3" and is the last data row.
            // Row 16 beneath it holds the note supplier totals written earlier.
            if (uploadedIsdCdneCmReconSumry100pertMatchSoft.Length > 0)
            {
                cell = "B15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["count"].ToString());
                cell = "C15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["suppliers"].ToString());
                cell = "D15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["val"].ToString());
                cell = "E15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["txval"].ToString());
                cell = "F15";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["iamt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["camt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["samt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchSoft[0]["csamt"].ToString()));

            }

            if (uploadedIsdCdneCmReconSumry100pertMatchGstn.Length > 0)
            {

                cell = "G15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["count"].ToString());
                cell = "H15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["suppliers"].ToString());
                cell = "I15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["val"].ToString());
                cell = "J15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["txval"].ToString());
                cell = "K15";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["iamt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["camt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["samt"].ToString()) + CDec(uploadedIsdCdneCmReconSumry100pertMatchGstn[0]["csamt"].ToString()));
            }

            // Unmatch note figures for row 15 go to L to P, which completes the sheet before it is
            // saved.
            if (uploadedIsdCdneCmReconSumryPartialMathch.Length > 0)
            {
                cell = "L15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["count"].ToString());
                cell = "M15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["suppliers"].ToString());
                cell = "N15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["val"].ToString());
                cell = "O15";
                wb.Worksheets[1].Cells[cell].Value = CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["txval"].ToString());
                cell = "P15";
                wb.Worksheets[1].Cells[cell].Value = (CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["iamt"].ToString()) + CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["camt"].ToString()) + CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["samt"].ToString()) + CDec(uploadedIsdCdneCmReconSumryPartialMathch[0]["csamt"].ToString()));
            }
            #endregion

        }
        else // No Data 
        {
            // The caller gets plain text starting with the code E01 instead of a workbook. The
            // temporary copy already made stays on disk until the next export in the same session
            // deletes it.
            ret = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(ret);
            // Response.End stops the page at this point, and the return also keeps the method from
            // going on to save and send the workbook.
            Response.End();
            return;
        }

        // wb here is the workbook opened from the temporary copy, and it holds all the values
        // written above.
        if (wb != null)
        {
            System.IO.Stream stream = new MemoryStream();
            // Saving in xlWorkbookNormal format to memory produces the .xls bytes used both for
            // the Base64 field and for the mail attachment.
            wb.SaveAs(stream, NativeExcel.XlFileFormat.xlWorkbookNormal);
            // The buffer is sized from the stream length. The int cast below limits this to files
            // under 2 GB.
            byte[] byteArray = new byte[stream.Length];
            // The position is reset so that Read starts from the first byte rather than from
            // wherever the save left it.
            stream.Position = 0;
            stream.Read(byteArray, 0, ((int)stream.Length));
            stream.Close();
            if (!sendMail)
            {
                // The hidden field is set in both non-mail branches. Base64 turns every 3 bytes
                // into 4 characters, so a 30,000-byte workbook becomes 40,000 characters.
                hdnExcelData.Value = Convert.ToBase64String(byteArray);
                // When UtilInstal is "1", the response body is the Base64 text itself. Any other
                // value sends the binary file as a download.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.ContentType = "application/vnd.ms-excel";
                    Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                    // The download name is built from sCodeNo, not from the session code read at
                    // the start. For example, sCodeNo "ABC" gives "ABC-gstr9.xls".
                    Response.AddHeader("Content-Disposition", "attachment;filename=" + sCodeNo + "-gstr9.xls");
                    // The workbook is saved a second time, straight into the output stream, rather
                    // than writing out byteArray.
                    wb.SaveAs(Response.OutputStream);
                    Response.End();
                }
            }
            else
            {
                // The mailer is built from sCodeNo, and the subject starts with the name that
                // getCompname returns for that code.
                EvraNia.CoMailer.MailUtil mu = new EvraNia.CoMailer.MailUtil(sCodeNo);
                mu.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary";
                mu.Header = "Dear Sir/Madam,";
                // For year 2023 the body reads " Please Check GSTR-2B Reconciliation Summary
                // F.Y.:2023-2024", including the leading space.
                string msgBody = " Please Check " + reconType + " " + fin_year;
                mu.Body = msgBody;
                mu.Footer = "By BrineVik";
                // The attachment is the same byte array that the Base64 field is built from, under
                // a fixed file name.
                mu.AddFile(byteArray, "GSTR2B_ReconciliationSummary.xls");
                mu.MailFrom = "BrineVik";
                // The mailer is stored in session before Redirect is called, so it is still
                // available to later requests of the same session. Both redirect targets passed
                // here are the same page.
                Session["Co_Mail"] = mu;
                mu.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Summary.htm");
            }
        }
    }
}
