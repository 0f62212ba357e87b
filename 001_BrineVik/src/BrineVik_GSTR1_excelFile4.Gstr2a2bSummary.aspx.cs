/*
 * Builds a GSTR-2A versus GSTR-2B reconciliation summary as an .xls workbook, then either returns
 * it as Base64 text or hands it to a mailer. print_2a2bsummary reads the client code from session
 * and the year from the query string, and loads six summary tables, one per filter code. It copies
 * an .xls template to a per-session temp file and writes figures into fixed cells of the sheet at
 * index 1. The status query value decides which row groups are filled, and the presence of
 * sendmail decides the output path. Return_MonName2A2B turns the period code into the label that
 * is added to the mail subject.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Net.Mail;
using ICSharpCode.SharpZipLib.Zip;

using co_rtfpdf;

using System.Net.Mime;



using QRCodeEncoderLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Runs the whole report in one pass: load data, copy the template, fill cells, then produce
    /// output. The no-data path and the download path both clear and end the response. The mail
    /// path ends in the mailer's Redirect.
    /// </summary>
    private void print_2a2bsummary()
    {
        string errmsg = "";

        // Session["GstCodeNo"] must be set; the session indexer yields null for a missing key, and
        // ToString on it throws before any file work starts.
        string sCompName = Session["GstCodeNo"].ToString();
        // Convert.ToInt16 requires the year to be numeric and to fit in a short. Other values
        // throw a FormatException or an OverflowException, and a missing parameter throws on
        // ToString.
        int yr = Convert.ToInt16(Request.QueryString["year"].ToString());

        // Only Tables[0] of this set is used later, and only its row count. With no rows, the
        // method writes the E01 message instead of a workbook.
        DataSet ds = GetPinfoData(sCompName, yr);        

        // The code passed, not the variable name, decides what each table holds: dt2AOnly is
        // fetched with code 2 and feeds rows 5 and 12 under status 2, and dtBoth is fetched with
        // code 3 and feeds rows 8 and 15 under status 3.
        DataTable dtAll = Reconciliation_Summary2A2B("");
        DataTable dtFiling = Reconciliation_Summary2A2B("1");
        DataTable dtMatched = Reconciliation_Summary2A2B("5");
        DataTable dt2AOnly = Reconciliation_Summary2A2B("2");
        DataTable dt2BOnly = Reconciliation_Summary2A2B("4");
        DataTable dtBoth = Reconciliation_Summary2A2B("3");

        // With 0, every status block runs; with 1 to 5, each block runs only for its own value.
        // Any other number fills no cells, so the template goes out with its own contents.
        int status = 0;

        // int.Parse throws on a non-numeric value. An absent parameter leaves status at 0, which
        // fills every row group.
        if (queryParams["status"] != null) status = int.Parse(queryParams["status"]);

        string repTitle = "GSTR-2A vs GSTR-2B Reconciliation Summary ";
        // For year N the subtitle reads F.Y.:N-(N+1). It appears only in the mail body.
        string subTitle = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);

        bool sendmail = false;

        // Only the presence of the key is tested and its value is never read, so a request with
        // sendmail=0 still takes the mail path.
        if (queryParams["sendmail"] != null) sendmail = true;

        // This workbook is replaced by the OpenWorkbook result below; only the opened copy is
        // filled and saved.
        NativeExcel.IWorkbook excelbook = NativeExcel.Factory.CreateWorkbook();

        string sSrc = "";
        string sDest = "";
        // The template is resolved from the application root, so it must be deployed under this
        // path with the cell layout the writes below expect.
        sSrc = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/GSTR-2A2BSummary.xls");
        
        // The session ID in the name keeps concurrent sessions from sharing one temp file. A
        // repeat request in the same session reuses the same name, which is why any old file is
        // removed first.
        sDest = Path.Combine(tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_GSTR-2B Summary.xls"); ;

        if (File.Exists(sDest))
        {
            // File.Delete throws UnauthorizedAccessException on a read-only file, so the
            // attributes are reset to Normal before deleting.
            File.SetAttributes(sDest, FileAttributes.Normal);
            File.Delete(sDest);
        }

        // Filling a copy keeps the template itself unchanged for the next request.
        File.Copy(sSrc, sDest, true);

        // All cell writes below go to this opened copy. Output is later taken from a stream, not
        // from the file on disk.
        excelbook = NativeExcel.Factory.OpenWorkbook(sDest);

        // The gate looks only at the GetPinfoData rows. The six summary tables can still be empty;
        // then every Length check below fails and the template is returned unchanged.
        if (ds.Tables[0].Rows.Count > 0)
        {

            EvraNia.Coffice objOffice = new EvraNia.Coffice();
            // The row is read by its Name column, so GetClientDetailDro must return a row that has
            // that column; a null row would throw on the next line.
            DataRow dro = objOffice.GetClientDetailDro("Name", sCompName, 0);

            string comp_name = dro["Name"].ToString();

            // Select returns every row matching both source and nature, but each block below reads
            // only element 0. The summary tables are therefore expected to hold at most one row
            // per source and nature pair, and any extra rows are ignored.
            DataRow[] b2b_2a = dt2AOnly.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] b2b_2b = dt2AOnly.Select("source='2B' and nature = 'b2b'", "");

            // UR rows are selected from the code 1, 5, 4 and 3 tables. No UR array is taken from
            // the code 2 table, so rows 5 and 12 never get figures in columns L to P.
            DataRow[] b2b_fil_2a = dtFiling.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] b2b_fil_2b = dtFiling.Select("source='2B' and nature = 'b2b'", "");
            DataRow[] b2b_fil_ur = dtFiling.Select("source='UR' and nature = 'b2b'", "");

            DataRow[] b2b_m_2a = dtMatched.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] b2b_m_2b = dtMatched.Select("source='2B' and nature = 'b2b'", "");
            DataRow[] b2b_m_ur = dtMatched.Select("source='UR' and nature = 'b2b'", "");

            DataRow[] b2b_noin2a_2a = dt2BOnly.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] b2b_noin2a_2b = dt2BOnly.Select("source='2B' and nature = 'b2b'", "");
            DataRow[] b2b_noin2a_ur = dt2BOnly.Select("source='UR' and nature = 'b2b'", "");

            DataRow[] b2b_bothun_2a = dtBoth.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] b2b_bothun_2b = dtBoth.Select("source='2B' and nature = 'b2b'", "");
            DataRow[] b2b_bothun_ur = dtBoth.Select("source='UR' and nature = 'b2b'", "");

            // cdn

            DataRow[] cdn_2a = dt2AOnly.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] cdn_2b = dt2AOnly.Select("source='2B' and nature = 'cdn'", "");

            DataRow[] cdn_fil_2a = dtFiling.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] cdn_fil_2b = dtFiling.Select("source='2B' and nature = 'cdn'", "");
            DataRow[] cdn_fil_ur = dtFiling.Select("source='UR' and nature = 'cdn'", "");

            DataRow[] cdn_m_2a = dtMatched.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] cdn_m_2b = dtMatched.Select("source='2B' and nature = 'cdn'", "");
            DataRow[] cdn_m_ur = dtMatched.Select("source='UR' and nature = 'cdn'", "");

            DataRow[] cdn_noin2a_2a = dt2BOnly.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] cdn_noin2a_2b = dt2BOnly.Select("source='2B' and nature = 'cdn'", "");
            DataRow[] cdn_noin2a_ur = dt2BOnly.Select("source='UR' and nature = 'cdn'", "");

            DataRow[] cdn_bothun_2a = dtBoth.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] cdn_bothun_2b = dtBoth.Select("source='2B' and nature = 'cdn'", "");
            DataRow[] cdn_bothun_ur = dtBoth.Select("source='UR' and nature = 'cdn'", "");


            //TOTALS
            DataRow[] tot = dtAll.Select("source='2A' and nature = 'b2b'", "");
            DataRow[] tot1 = dtAll.Select("source='2B' and nature = 'b2b'", "");
            DataRow[] tot2 = dtAll.Select("source='UR' and nature = 'b2b'", "");

            DataRow[] ctot = dtAll.Select("source='2A' and nature = 'cdn'", "");
            DataRow[] ctot1 = dtAll.Select("source='2B' and nature = 'cdn'", "");
            DataRow[] ctot2 = dtAll.Select("source='UR' and nature = 'cdn'", "");


            // Each write sets colName to an A1-style address and then indexes Cells by it, so an
            // address typo silently writes to the wrong cell instead of failing.
            string colName = "B5";

            // Sheet layout: rows 5-9 hold b2b and rows 12-16 hold cdn. Columns B-F take the 2A
            // figures, G-K the 2B figures and L-P the UR figures. Each five-column group is count,
            // suppliers, val, txval, then the combined tax. A cell gets a value only when its
            // status block runs and its row array is non-empty. Otherwise it keeps whatever the
            // template has.
            if (status == 0 || status == 2) // 0 all, 2 matched
            {
                // Only row 0 of the match is written. An empty array skips the whole five-cell
                // group on its own, so a row can end up partly filled.
                if (b2b_2a.Length > 0)
                {
                    colName = "B5";
                    // Each value goes through its string form into CDec, so the cell receives
                    // CDec's result and not the raw column object.
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2a[0]["count"].ToString());

                    colName = "C5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2a[0]["suppliers"].ToString());

                    colName = "D5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2a[0]["val"].ToString());

                    colName = "E5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2a[0]["txval"].ToString());

                    colName = "F5";
                    // The tax cell is iamt + camt + samt + csamt. For example, 100 + 50 + 50 + 10
                    // puts 210 in F5.
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_2a[0]["iamt"].ToString()) + CDec(b2b_2a[0]["camt"].ToString()) + CDec(b2b_2a[0]["samt"].ToString()) + CDec(b2b_2a[0]["csamt"].ToString()));
                }


                // The 2B group for the same row sits five columns to the right of the 2A group, in
                // G5 to K5.
                if (b2b_2b.Length > 0)
                {
                    colName = "G5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2b[0]["count"].ToString());

                    colName = "H5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2b[0]["suppliers"].ToString());

                    colName = "I5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2b[0]["val"].ToString());

                    colName = "J5";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_2b[0]["txval"].ToString());

                    colName = "K5";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_2b[0]["iamt"].ToString()) + CDec(b2b_2b[0]["camt"].ToString()) + CDec(b2b_2b[0]["samt"].ToString()) + CDec(b2b_2b[0]["csamt"].ToString()));
                }
            }

            // b2b filing mismtach

            if (status == 0 || status == 1) // 0 all, 1 filining mismtach
            {
                // Row 6 gets all three sources from the code 1 table: 2A in B-F, 2B in G-K and UR
                // in L-P.
                if (b2b_fil_2a.Length > 0)
                {
                    colName = "B6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2a[0]["count"].ToString());

                    colName = "C6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2a[0]["suppliers"].ToString());

                    colName = "D6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2a[0]["val"].ToString());

                    colName = "E6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2a[0]["txval"].ToString());

                    colName = "F6";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_fil_2a[0]["iamt"].ToString()) + CDec(b2b_fil_2a[0]["camt"].ToString()) + CDec(b2b_fil_2a[0]["samt"].ToString()) + CDec(b2b_fil_2a[0]["csamt"].ToString()));
                }


                if (b2b_fil_2b.Length > 0)
                {
                    colName = "G6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2b[0]["count"].ToString());

                    colName = "H6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2b[0]["suppliers"].ToString());

                    colName = "I6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2b[0]["val"].ToString());

                    colName = "J6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_2b[0]["txval"].ToString());

                    colName = "K6";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_fil_2b[0]["iamt"].ToString()) + CDec(b2b_fil_2b[0]["camt"].ToString()) + CDec(b2b_fil_2b[0]["samt"].ToString()) + CDec(b2b_fil_2b[0]["csamt"].ToString()));
                }

                // UR figures take L to P, the third five-column group.
                if (b2b_fil_ur.Length > 0)
                {
                    colName = "L6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_ur[0]["count"].ToString());

                    colName = "M6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_ur[0]["suppliers"].ToString());

                    colName = "N6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_ur[0]["val"].ToString());

                    colName = "O6";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_fil_ur[0]["txval"].ToString());

                    colName = "P6";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_fil_ur[0]["iamt"].ToString()) + CDec(b2b_fil_ur[0]["camt"].ToString()) + CDec(b2b_fil_ur[0]["samt"].ToString()) + CDec(b2b_fil_ur[0]["csamt"].ToString()));
                }
            }

            // Status 4 fills row 7 for b2b and row 14 for cdn.
            if (status == 0 || status == 4) // 0 all, 4 not in 2B
            {
                // Row 7 is filled from dt2BOnly, the table fetched with code 4, which matches the
                // status 4 test.
                if (b2b_noin2a_2a.Length > 0)
                {
                    colName = "B7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2a[0]["count"].ToString());

                    colName = "C7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2a[0]["suppliers"].ToString());

                    colName = "D7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2a[0]["val"].ToString());

                    colName = "E7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2a[0]["txval"].ToString());

                    colName = "F7";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_noin2a_2a[0]["iamt"].ToString()) + CDec(b2b_noin2a_2a[0]["camt"].ToString()) + CDec(b2b_noin2a_2a[0]["samt"].ToString()) + CDec(b2b_noin2a_2a[0]["csamt"].ToString()));
                }


                // Each source group in row 7 depends only on its own array, so a missing 2A row
                // still lets 2B and UR be written.
                if (b2b_noin2a_2b.Length > 0)
                {
                    colName = "G7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2b[0]["count"].ToString());

                    colName = "H7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2b[0]["suppliers"].ToString());

                    colName = "I7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2b[0]["val"].ToString());

                    colName = "J7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_2b[0]["txval"].ToString());

                    colName = "K7";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_noin2a_2b[0]["iamt"].ToString()) + CDec(b2b_noin2a_2b[0]["camt"].ToString()) + CDec(b2b_noin2a_2b[0]["samt"].ToString()) + CDec(b2b_noin2a_2b[0]["csamt"].ToString()));
                }

                if (b2b_noin2a_ur.Length > 0)
                {
                    colName = "L7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_ur[0]["count"].ToString());

                    colName = "M7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_ur[0]["suppliers"].ToString());

                    colName = "N7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_ur[0]["val"].ToString());

                    colName = "O7";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_noin2a_ur[0]["txval"].ToString());

                    colName = "P7";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_noin2a_ur[0]["iamt"].ToString()) + CDec(b2b_noin2a_ur[0]["camt"].ToString()) + CDec(b2b_noin2a_ur[0]["samt"].ToString()) + CDec(b2b_noin2a_ur[0]["csamt"].ToString()));
                }
            }
            // Status 3 fills several row groups: row 8 for b2b and row 15 for cdn.
            if (status == 0 || status == 3)
            {
                // Under status 3, this block writes only the 2A part of row 8. Its 2B and UR parts
                // come from the second status 3 block further down; both blocks use the same test,
                // so they run together.
                if (b2b_bothun_2a.Length > 0)
                {
                    colName = "B8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2a[0]["count"].ToString());

                    colName = "C8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2a[0]["suppliers"].ToString());

                    colName = "D8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2a[0]["val"].ToString());

                    colName = "E8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2a[0]["txval"].ToString());

                    colName = "F8";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_bothun_2a[0]["iamt"].ToString()) + CDec(b2b_bothun_2a[0]["camt"].ToString()) + CDec(b2b_bothun_2a[0]["samt"].ToString()) + CDec(b2b_bothun_2a[0]["csamt"].ToString()));
                }
            }
            // Status 5 writes its 2B and UR figures into row 16 and, further down, into row 9,
            // the rows under the status 3 rows 15 and 8.
            if (status == 0 || status == 5)
            {
                // Row 16 takes only the 2B and UR figures from the code 5 table. Its B to F cells
                // are not written by this method.
                if (cdn_m_2b.Length > 0)
                {
                    colName = "G16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_2b[0]["count"].ToString());

                    colName = "H16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_2b[0]["suppliers"].ToString());

                    colName = "I16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_2b[0]["val"].ToString());

                    colName = "J16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_2b[0]["txval"].ToString());

                    colName = "K16";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_m_2b[0]["iamt"].ToString()) + CDec(cdn_m_2b[0]["camt"].ToString()) + CDec(cdn_m_2b[0]["samt"].ToString()) + CDec(cdn_m_2b[0]["csamt"].ToString()));
                }
                // The UR part of row 16 goes in L16 to P16 in the same column order as every other
                // group.
                if (cdn_m_ur.Length > 0)
                {
                    colName = "L16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_ur[0]["count"].ToString());

                    colName = "M16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_ur[0]["suppliers"].ToString());

                    colName = "N16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_ur[0]["val"].ToString());

                    colName = "O16";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_m_ur[0]["txval"].ToString());

                    colName = "P16";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_m_ur[0]["iamt"].ToString()) + CDec(cdn_m_ur[0]["camt"].ToString()) + CDec(cdn_m_ur[0]["samt"].ToString()) + CDec(cdn_m_ur[0]["csamt"].ToString()));
                }
            }

            // Second half of status 3: fills G8 to P8 for b2b, the part of row 8 the first block
            // leaves out. If this condition stops matching the earlier status 3 block, row 8 is
            // only half filled.
            if (status == 0 || status == 3)
            {
                if (b2b_bothun_2b.Length > 0)
                {
                    colName = "G8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2b[0]["count"].ToString());

                    colName = "H8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2b[0]["suppliers"].ToString());

                    colName = "I8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2b[0]["val"].ToString());

                    colName = "J8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_2b[0]["txval"].ToString());

                    colName = "K8";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_bothun_2b[0]["iamt"].ToString()) + CDec(b2b_bothun_2b[0]["camt"].ToString()) + CDec(b2b_bothun_2b[0]["samt"].ToString()) + CDec(b2b_bothun_2b[0]["csamt"].ToString()));
                }

                // The UR group of row 8 comes from the code 3 table, like the 2A and 2B groups.
                if (b2b_bothun_ur.Length > 0)
                {
                    colName = "L8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_ur[0]["count"].ToString());

                    colName = "M8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_ur[0]["suppliers"].ToString());

                    colName = "N8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_ur[0]["val"].ToString());

                    colName = "O8";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_bothun_ur[0]["txval"].ToString());

                    colName = "P8";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_bothun_ur[0]["iamt"].ToString()) + CDec(b2b_bothun_ur[0]["camt"].ToString()) + CDec(b2b_bothun_ur[0]["samt"].ToString()) + CDec(b2b_bothun_ur[0]["csamt"].ToString()));
                }

            }

            // Status 5 for b2b fills only the 2B and UR groups of row 9, in the same shape as row
            // 16 for cdn.
            if (status == 0 || status == 5)
            {
                if (b2b_m_2b.Length > 0)
                {
                    colName = "G9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_2b[0]["count"].ToString());

                    colName = "H9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_2b[0]["suppliers"].ToString());

                    colName = "I9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_2b[0]["val"].ToString());

                    colName = "J9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_2b[0]["txval"].ToString());

                    colName = "K9";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_m_2b[0]["iamt"].ToString()) + CDec(b2b_m_2b[0]["camt"].ToString()) + CDec(b2b_m_2b[0]["samt"].ToString()) + CDec(b2b_m_2b[0]["csamt"].ToString()));
                }

                // L9 to P9 take the UR figures from the code 5 table.
                if (b2b_m_ur.Length > 0)
                {
                    colName = "L9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_ur[0]["count"].ToString());

                    colName = "M9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_ur[0]["suppliers"].ToString());

                    colName = "N9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_ur[0]["val"].ToString());

                    colName = "O9";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(b2b_m_ur[0]["txval"].ToString());

                    colName = "P9";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(b2b_m_ur[0]["iamt"].ToString()) + CDec(b2b_m_ur[0]["camt"].ToString()) + CDec(b2b_m_ur[0]["samt"].ToString()) + CDec(b2b_m_ur[0]["csamt"].ToString()));
                }
            }

            // cdn rows sit seven rows below their b2b counterparts, so row 12 pairs with row 5.
            // Like row 5, row 12 has only 2A and 2B groups.
            if (status == 0 || status == 2)
            {
                if (cdn_2a.Length > 0)
                {
                    colName = "B12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2a[0]["count"].ToString());

                    colName = "C12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2a[0]["suppliers"].ToString());

                    colName = "D12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2a[0]["val"].ToString());

                    colName = "E12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2a[0]["txval"].ToString());

                    colName = "F12";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_2a[0]["iamt"].ToString()) + CDec(cdn_2a[0]["camt"].ToString()) + CDec(cdn_2a[0]["samt"].ToString()) + CDec(cdn_2a[0]["csamt"].ToString()));
                }

                if (cdn_2b.Length > 0)
                {
                    colName = "G12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2b[0]["count"].ToString());

                    colName = "H12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2b[0]["suppliers"].ToString());

                    colName = "I12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2b[0]["val"].ToString());

                    colName = "J12";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_2b[0]["txval"].ToString());

                    colName = "K12";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_2b[0]["iamt"].ToString()) + CDec(cdn_2b[0]["camt"].ToString()) + CDec(cdn_2b[0]["samt"].ToString()) + CDec(cdn_2b[0]["csamt"].ToString()));
                }
            }

            // Row 13 is the cdn counterpart of row 6, with all three sources from the code 1
            // table.
            if (status == 0 || status == 1)
            {
                if (cdn_fil_2a.Length > 0)
                {
                    colName = "B13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2a[0]["count"].ToString());

                    colName = "C13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2a[0]["suppliers"].ToString());

                    colName = "D13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2a[0]["val"].ToString());

                    colName = "E13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2a[0]["txval"].ToString());

                    colName = "F13";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_fil_2a[0]["iamt"].ToString()) + CDec(cdn_fil_2a[0]["camt"].ToString()) + CDec(cdn_fil_2a[0]["samt"].ToString()) + CDec(cdn_fil_2a[0]["csamt"].ToString()));
                }

                if (cdn_fil_2b.Length > 0)
                {
                    colName = "G13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2b[0]["count"].ToString());

                    colName = "H13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2b[0]["suppliers"].ToString());

                    colName = "I13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2b[0]["val"].ToString());

                    colName = "J13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_2b[0]["txval"].ToString());

                    colName = "K13";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_fil_2b[0]["iamt"].ToString()) + CDec(cdn_fil_2b[0]["camt"].ToString()) + CDec(cdn_fil_2b[0]["samt"].ToString()) + CDec(cdn_fil_2b[0]["csamt"].ToString()));
                }

                if (cdn_fil_ur.Length > 0)
                {
                    colName = "L13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_ur[0]["count"].ToString());

                    colName = "M13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_ur[0]["suppliers"].ToString());

                    colName = "N13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_ur[0]["val"].ToString());

                    colName = "O13";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_fil_ur[0]["txval"].ToString());

                    colName = "P13";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_fil_ur[0]["iamt"].ToString()) + CDec(cdn_fil_ur[0]["camt"].ToString()) + CDec(cdn_fil_ur[0]["samt"].ToString()) + CDec(cdn_fil_ur[0]["csamt"].ToString()));
                }
            }

            // Row 14 mirrors row 7 for cdn, using the code 4 table.
            if (status == 0 || status == 4)
            {
                if (cdn_noin2a_2a.Length > 0)
                {
                    colName = "B14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2a[0]["count"].ToString());

                    colName = "C14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2a[0]["suppliers"].ToString());

                    colName = "D14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2a[0]["val"].ToString());

                    colName = "E14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2a[0]["txval"].ToString());

                    colName = "F14";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_noin2a_2a[0]["iamt"].ToString()) + CDec(cdn_noin2a_2a[0]["camt"].ToString()) + CDec(cdn_noin2a_2a[0]["samt"].ToString()) + CDec(cdn_noin2a_2a[0]["csamt"].ToString()));
                }

                if (cdn_noin2a_2b.Length > 0)
                {
                    colName = "G14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2b[0]["count"].ToString());

                    colName = "H14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2b[0]["suppliers"].ToString());

                    colName = "I14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2b[0]["val"].ToString());

                    colName = "J14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_2b[0]["txval"].ToString());

                    colName = "K14";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_noin2a_2b[0]["iamt"].ToString()) + CDec(cdn_noin2a_2b[0]["camt"].ToString()) + CDec(cdn_noin2a_2b[0]["samt"].ToString()) + CDec(cdn_noin2a_2b[0]["csamt"].ToString()));
                }

                if (cdn_noin2a_ur.Length > 0)
                {
                    colName = "L14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_ur[0]["count"].ToString());

                    colName = "M14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_ur[0]["suppliers"].ToString());

                    colName = "N14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_ur[0]["val"].ToString());

                    colName = "O14";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_noin2a_ur[0]["txval"].ToString());

                    colName = "P14";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_noin2a_ur[0]["iamt"].ToString()) + CDec(cdn_noin2a_ur[0]["camt"].ToString()) + CDec(cdn_noin2a_ur[0]["samt"].ToString()) + CDec(cdn_noin2a_ur[0]["csamt"].ToString()));
                }
            }

            // Row 15 mirrors row 8 for cdn, but here 2A, 2B and UR are all written in one block.
            if (status == 0 || status == 3)
            {
                if (cdn_bothun_2a.Length > 0)
                {
                    colName = "B15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2a[0]["count"].ToString());

                    colName = "C15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2a[0]["suppliers"].ToString());

                    colName = "D15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2a[0]["val"].ToString());

                    colName = "E15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2a[0]["txval"].ToString());

                    colName = "F15";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_bothun_2a[0]["iamt"].ToString()) + CDec(cdn_bothun_2a[0]["camt"].ToString()) + CDec(cdn_bothun_2a[0]["samt"].ToString()) + CDec(cdn_bothun_2a[0]["csamt"].ToString()));
                }

                if (cdn_bothun_2b.Length > 0)
                {
                    colName = "G15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2b[0]["count"].ToString());

                    colName = "H15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2b[0]["suppliers"].ToString());

                    colName = "I15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2b[0]["val"].ToString());

                    colName = "J15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_2b[0]["txval"].ToString());

                    colName = "K15";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_bothun_2b[0]["iamt"].ToString()) + CDec(cdn_bothun_2b[0]["camt"].ToString()) + CDec(cdn_bothun_2b[0]["samt"].ToString()) + CDec(cdn_bothun_2b[0]["csamt"].ToString()));
                }

                if (cdn_bothun_ur.Length > 0)
                {
                    colName = "L15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_ur[0]["count"].ToString());

                    colName = "M15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_ur[0]["suppliers"].ToString());

                    colName = "N15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_ur[0]["val"].ToString());

                    colName = "O15";
                    excelbook.Worksheets[1].Cells[colName].Value = CDec(cdn_bothun_ur[0]["txval"].ToString());

                    colName = "P15";
                    excelbook.Worksheets[1].Cells[colName].Value = (CDec(cdn_bothun_ur[0]["iamt"].ToString()) + CDec(cdn_bothun_ur[0]["camt"].ToString()) + CDec(cdn_bothun_ur[0]["samt"].ToString()) + CDec(cdn_bothun_ur[0]["csamt"].ToString()));
                }
            }
        }
        else
        {           
            // The response body becomes this plain text instead of Base64 workbook data; a caller
            // can tell the two apart by the E01 prefix.
            errmsg = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(errmsg);
            // In classic ASP.NET, Response.End aborts the rest of the request, so nothing below
            // runs on this path.
            Response.End();
            return;
        }

        if (excelbook != null)
        {
            // Saving to a MemoryStream keeps the result off disk. xlExcel8 writes the Excel
            // 97-2003 binary format, which matches the .xls names used for the download and the
            // attachment.
            Stream fi1 = new MemoryStream();
            excelbook.SaveAs(fi1, NativeExcel.XlFileFormat.xlExcel8);

            // The buffer is sized to the stream length and filled by one Read after rewinding.
            // Without Position = 0 the Read would start at the end of the stream and copy nothing.
            System.Byte[] fileContent1 = new System.Byte[fi1.Length];
            fi1.Position = 0;
            fi1.Read(fileContent1, 0, (int)fi1.Length);
            fi1.Close();

            if (!sendmail)
            {
                // The workbook goes out as Base64 through the hidden field and the response body.
                // The raw bytes and a file name are also kept in Session under sFilename, sXLVal
                // and ExcelExcel.
                hdnExcelData.Value = Convert.ToBase64String(fileContent1);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = fileContent1;

                // Clear drops any page markup already buffered, so the body holds only the Base64
                // text.
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
                return;
            }
            else
            {
                /** Mail output file 16-9-2020**/
                EvraNia.CoMailer.MailUtil objmail1 = new EvraNia.CoMailer.MailUtil(sCodeNo);
                string sSubject1 = getCompname(sCodeNo) + " : Please find GSTR-2A vs GSTR-2B Reconciliation Summary";


                string sStatus = "";

                // Mail labels by status: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
                // GSTR-2A and 4 Not in GSTR-2B. These reread the raw query value, so in mail mode
                // status must be present and numeric; 0 or any other number adds no label.
                if (int.Parse(queryParams["status"]) == 1) sStatus = "Partly Matched";
                if (int.Parse(queryParams["status"]) == 2) sStatus = "Matched";
                if (int.Parse(queryParams["status"]) == 5) sStatus = "UnMatched";
                if (int.Parse(queryParams["status"]) == 3) sStatus = "Not in GSTR-2A";
                if (int.Parse(queryParams["status"]) == 4) sStatus = "Not in GSTR-2B";

                // For example, with status 2 the subject ends in " (Matched)".
                if (sStatus.Trim() != "") sSubject1 = sSubject1 + " (" + sStatus + ")";

                // In mail mode, period must be present and numeric. A value of 0 adds no month;
                // any other code is passed to Return_MonName2A2B, so 21 appends "  Month :
                // Apr-Jun".
                int mm = int.Parse(queryParams["period"]);
                if (mm != 0)
                {
                    GstReporting.clspcommon objCommon = new GstReporting.clspcommon();
                    sSubject1 = sSubject1 + "  Month : " + Return_MonName2A2B(mm);
                }

                objmail1.Subject = sSubject1;
                objmail1.Header = "Dear Sir/Madam,";
                string sBody1 = " Please Check " + repTitle + " " + subTitle;
                objmail1.Body = sBody1;
                objmail1.Footer = "By BrineVik";               
                // The attachment is the same byte array the download path would have returned as
                // Base64.
                objmail1.AddFile(fileContent1, "GSTR2A2B_ReconciliationSummary.xls");
                objmail1.MailFrom = "BrineVik";
                // Storing the mailer in Session before Redirect keeps it available to later
                // requests in the same session.
                Session["Co_Mail"] = objmail1;
                objmail1.Redirect("~/BrineVik/GSTR1/GSTR2A-2B.htm", "~/BrineVik/GSTR1/GSTR2A-2B.htm", -1, "");
                /** Mail output file **/
            }
        }
		   
	}

    /// <summary>
    /// Maps a period code to a label: 1 to 12 give three-letter month names, and 21 to 24 give
    /// quarters starting with Apr-Jun, so 23 gives "Oct-Dec". Any other code, such as 13, returns
    /// an empty string. In the subject, that leaves "Month : " with nothing after it.
    /// </summary>
    public string Return_MonName2A2B(int mm)
    {
        string strMonName = "";

        if (mm == 1) strMonName = "Jan";
        else if (mm == 2) strMonName = "Feb";
        else if (mm == 3) strMonName = "Mar";
        else if (mm == 4) strMonName = "Apr";
        else if (mm == 5) strMonName = "May";
        else if (mm == 6) strMonName = "Jun";
        else if (mm == 7) strMonName = "Jul";
        else if (mm == 8) strMonName = "Aug";
        else if (mm == 9) strMonName = "Sep";
        else if (mm == 10) strMonName = "Oct";
        else if (mm == 11) strMonName = "Nov";
        else if (mm == 12) strMonName = "Dec";
        else if (mm == 21) strMonName = "Apr-Jun";
        else if (mm == 22) strMonName = "Jul-Sep";
        else if (mm == 23) strMonName = "Oct-Dec";
        else if (mm == 24) strMonName = "Jan-Mar";

        return strMonName;
    }
}
