/*
 * Builds the GSTR-2A/2B reconciliation detail output for one client, one line per matched pair of
 * a records-side entry and a GSTN-side entry. The output takes two forms: an invoice-wise
 * DataTable and a note-wise CSV written straight to disk. Both methods read the distinct party ids
 * (ctin) from the first table of the DataSet and pull that party's detail rows from the second
 * table. Each method then puts the records-side values, the GSTN-side values and their differences
 * into one line. Both depend on the page's QueryParams, ReportId and sCodeNo, and on class helpers
 * such as CDec, getYesNo, gststatenamebygstcode and GetStatusF. The table method also runs a
 * second pass over its own rows, using a "delete" marker column to drop flagged rows before it
 * returns.
 */
using System;
using System.Linq;
using System.Data;
using System.IO;
using NativeExcel;
using System.Net.NetworkInformation;
using System.Web.SessionState;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, IRequiresSessionState
{
    #region "get dt csv"
    /// <summary>
    /// Returns an invoice-wise reconciliation table with one row per detail row of ds.Tables[1],
    /// grouped by party in the order parties first appear in ds.Tables[0]. When ratewiseflag is
    /// set, it also adds a rate column on each side. When filter is 3, only the records-side
    /// columns exist, and Status and the diff columns are never filled.
    /// </summary>
    private System.Data.DataTable get_GSTR_2A_Recon_partywise_Format22DetailCSV(DataSet ds, bool ratewiseflag)
    {
        // year, period and filter must be integer strings, because int.Parse throws on null or
        // non-numeric input before any output is built.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = "",
            cname = "";

        // The title's subtitle comes from filter: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not
        // in GSTR-2A (or 2B when ReportId is "2B"), 4 Not in Records, and any other value adds no
        // subtitle.
        string filetitle = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            filetitle = "GSTR-2B Reconciliation Details";
        string subTitle = "";
        if (int.Parse(QueryParams["filter"]) == 1) subTitle = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) subTitle = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) subTitle = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            subTitle = "Not in GSTR-2A";
            if (ReportId == "2B")
                subTitle = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) subTitle = "Not in Records";
        if (subTitle.Trim() != "")
            filetitle = filetitle + " (" + subTitle + ")";
        // A nonzero period adds a month label. If pFrom or pTo is supplied and not "undefined", it
        // adds a range such as "Apr-Jun" instead. A missing pTo stays 0 and is still passed to
        // Return_MonName. Period 0 gives "All".
        if (period != 0)
        {
            GstReporting.clspcommon comm = new GstReporting.clspcommon();
            int pFrom = 0, pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                filetitle = filetitle + "  Month : " + comm.Return_MonName(period);
            else
                filetitle = filetitle + "  Month : " + comm.Return_MonName(pFrom) + "-" + comm.Return_MonName(pTo);
        }
        else
            filetitle = filetitle + "  Month : " + "All";

        int filter = int.Parse(QueryParams["filter"]);
        decimal txtaxtot = 0,
            txtaxnettot = 0,
            diffTaxTot = 0;
        string remark = "";
        string ccol = "";
        int row = 1;
        string acol = "A" + row;
        string newstatus = "";



        // Looks up the client's Name and GSTIN for sCodeNo and builds a label such as "Name
        // (GSTIN) (F.Y.:N-N+1)" for year N.
        EvraNia.Coffice cof = new EvraNia.Coffice();
        DataRow dr = cof.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = dr["Name"].ToString();
        string GSTIN = dr["GSTIN"].ToString();
        string stFYPeriod = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);

        Name += " (" + GSTIN + ") (" + stFYPeriod + ")";


        // Column names are the keys every later dr1[...] assignment uses. A name added here must
        // match those strings exactly, or the assignment throws.
        System.Data.DataTable dtcsv = new System.Data.DataTable();

        dtcsv.Columns.Add("Sr");
        dtcsv.Columns.Add("Status");
        dtcsv.Columns.Add("Party");
        dtcsv.Columns.Add("GSTIN");
        dtcsv.Columns.Add("Period");
        dtcsv.Columns.Add("Invoice No");
        dtcsv.Columns.Add("POS");
        dtcsv.Columns.Add("Invoice Date");
        dtcsv.Columns.Add("Invoice Value");
        dtcsv.Columns.Add("Taxable Value");
        if (ratewiseflag) dtcsv.Columns.Add("rate");
        dtcsv.Columns.Add("TAX");
        dtcsv.Columns.Add("IGST");
        dtcsv.Columns.Add("CGST");
        dtcsv.Columns.Add("SGST");
        dtcsv.Columns.Add("CESS");
        dtcsv.Columns.Add("CFS");
        dtcsv.Columns.Add("RC");
        dtcsv.Columns.Add("Remark");
        // The GSTN-side and Diff column groups exist only when filter is not 3. Every write to
        // them below sits behind the same filter check, so changing one condition without the
        // other would throw on a missing column.
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            dtcsv.Columns.Add("PeriodGSTN");
            dtcsv.Columns.Add("Invoice NoGSTN");
            dtcsv.Columns.Add("POSGSTN");
            dtcsv.Columns.Add("Invoice DateGSTN");
            dtcsv.Columns.Add("Invoice ValueGSTN");
            dtcsv.Columns.Add("Taxable ValueGSTN");
            if (ratewiseflag) dtcsv.Columns.Add("rateGSTN");
            dtcsv.Columns.Add("TAXGSTN");
            dtcsv.Columns.Add("IGSTGSTN");
            dtcsv.Columns.Add("CGSTGSTN");
            dtcsv.Columns.Add("SGSTGSTN");
            dtcsv.Columns.Add("CESSGSTN");
            dtcsv.Columns.Add("R1 DateGSTN");
            dtcsv.Columns.Add("RCGSTN");
            dtcsv.Columns.Add("RemarkGSTN");


            // The Diff group has no rate column, so the rate-wise layout still has exactly twelve
            // difference columns.
            dtcsv.Columns.Add("PeriodDiff");
            dtcsv.Columns.Add("Invoice NoDiff");
            dtcsv.Columns.Add("POSDiff");
            dtcsv.Columns.Add("Invoice DateDiff");
            dtcsv.Columns.Add("Invoice ValueDiff");
            dtcsv.Columns.Add("Taxable ValueDiff");
            dtcsv.Columns.Add("TAXDiff");
            dtcsv.Columns.Add("IGSTDiff");
            dtcsv.Columns.Add("CGSTDiff");
            dtcsv.Columns.Add("SGSTDiff");
            dtcsv.Columns.Add("CESSDiff");
            dtcsv.Columns.Add("RemarkMatch");

        }

        // Marker column: "0" on every row built below. The clean-up pass at the end removes rows
        // whose value is "1".
        dtcsv.Columns.Add("delete");



        // These accumulators hold the amounts of a single detail row, not running totals. They are
        // zeroed at the start of each row, so a row with no GSTN side compares against zeros.
        decimal tin = 0, tic = 0, tis = 0, ttv = 0, tiv = 0;
        decimal tcn = 0, ttn = 0, tsn = 0, tiv_a = 0;
        decimal tcv = 0, ttv_a = 0, tsv = 0, twv = 0;

        decimal tci = 0, ttx = 0, tsx = 0, tix = 0;
        decimal tcs = 0, tcs_a = 0;
        int sr = 0;
        string len = "";

        DataRow dr1 = null;

        sr = 0;
        len = "";
        // Tables[0] supplies the party ids. Tables[1] holds the detail rows, which are selected
        // per party through RowFilter.
        DataView dv2A_ctin = ds.Tables[0].DefaultView;
        DataView dv2A_ctinCname = ds.Tables[1].DefaultView;

        int iCtin = 0;
        // ToTable(true, "ctin") returns one row per distinct ctin, in order of first appearance.
        // This count bounds the outer loop.
        int iCtinCount = dv2A_ctin.ToTable(true, "ctin").Rows.Count;
        for (iCtin = 0; iCtin < iCtinCount; iCtin++)
        {
            WriteLogCheck("Row no : " + iCtin.ToString());
            // The distinct table is rebuilt on each pass. Because its order is stable, index iCtin
            // always names the same party.
            ctin = dv2A_ctin.ToTable(true, "ctin").Rows[iCtin]["ctin"].ToString();
            // The filter is a quoted string comparison, so only rows whose ctin equals this
            // party's id exactly are visible through the view.
            dv2A_ctinCname.RowFilter = "ctin='" + ctin + "'";
            // The party name comes from the first matching detail row. If the party has no detail
            // rows the name is empty, and the inner loop below does not run.
            cname = dv2A_ctinCname.Count > 0 ? dv2A_ctinCname[0]["cname"].ToString() : string.Empty;

            // Copies the filtered rows into a new table. The inner loop then walks a snapshot that
            // does not change when RowFilter is reassigned for the next party.
            DataTable dt2 = dv2A_ctinCname.ToTable();
            DataView dv2 = dt2.DefaultView;
            DataView dv3 = dv2.ToTable().DefaultView;
            int withGSTR1 = 0, withGSTR2A = 0;

            string GSTR2Dour = "";
            string GSTR1prd = "";
            string GSTR2Aprd = "";
            string GSTR2Ainum = "";
            string GSTR2Apos = "";
            string GSTR1pos = "";
            string GSTR2Aidt = "";
            string GSTR1idt = "";
            dr1 = dtcsv.NewRow();
            for (int i = 0; i < dv3.Count; i++)
            {
                // sr is declared outside the party loop, so serial numbers run continuously across
                // all parties instead of restarting per party.
                sr += 1;

                dr1 = dtcsv.NewRow();
                dr1["Sr"] = sr.ToString();
                txtaxtot = 0;
                diffTaxTot = 0;
                tin = 0; tic = 0; tis = 0; ttv = 0; tiv = 0;
                tcn = 0; ttn = 0; tsn = 0; tiv_a = 0;
                tcv = 0; ttv_a = 0; tsv = 0; twv = 0;

                tci = 0; ttx = 0; tsx = 0; tix = 0;
                tcs = 0; tcs_a = 0;
                txtaxnettot = 0;
                withGSTR1 = 0; withGSTR2A = 0;
                remark = "";

                ccol = "";


                DataRow dr2B = dv3[i].Row;

                // withGSTR1 marks that the row has a records-side period: it becomes 0 when
                // swperiod is blank or "0". It is one of the two flags that gate the mismatch and
                // match-text logic.
                withGSTR1 = 1;
                if (dr2B["swperiod"].ToString().Trim() == "" || dr2B["swperiod"].ToString().Trim() == "0")
                    withGSTR1 = 0;
                // GSTR1prd starts as the row's period. It is replaced by swperiodGSTN whenever a
                // GSTN side exists, and only that case is ever compared.
                GSTR1prd = dr2B["period"].ToString();

                ccol = dr2B["swperiod"].ToString();
                GSTR2Aprd = dr2B["swperiod"].ToString();

                ccol = dr2B["inum"].ToString();
                GSTR2Ainum = dr2B["inum"].ToString();


                dr1["Party"] = cname;
                dr1["GSTIN"] = ctin;
                // Period label is the short month name from getMonthshortFirstThree followed by a
                // comma and source_year.
                ccol = getMonthshortFirstThree(GSTR2Aprd) + "," + dr2B["source_year"].ToString();
                dr1["Period"] = ccol;
                dr1["Invoice No"] = dr2B["inum"].ToString();

                // POS shows a state name from the code, but GSTR2Apos keeps the raw code, so the
                // POS comparison later is done on codes.
                ccol = gststatenamebygstcode(dr2B["pos"].ToString());
                dr1["POS"] = ccol;
                GSTR2Apos = dr2B["pos"].ToString();

                // A non-empty date is reformatted to dd-MMM-yy, and Convert.ToDateTime throws if
                // the text is not a date. An empty date stays empty. The formatted string is what
                // the date comparison later uses.
                ccol = dr2B["idt"].ToString();
                if (ccol.Trim() != "")
                    ccol = System.Convert.ToDateTime(ccol).ToString("dd-MMM-yy");
                GSTR2Aidt = ccol;

                dr1["Invoice Date"] = ccol;
                ccol = dr2B["val"].ToString();
                // Each amount is kept twice: as the raw text shown in the cell, and as a decimal
                // through CDec for the difference arithmetic.
                tiv = CDec(dr2B["val"].ToString());
                dr1["Invoice Value"] = ccol;


                ccol = dr2B["txval"].ToString();
                tsv = CDec(dr2B["txval"].ToString());
                dr1["Taxable Value"] = ccol;

                if (ratewiseflag)
                {
                    ccol = dr2B["rate"].ToString();
                    dr1["rate"] = ccol;
                }
                ccol = dr2B["iamt"].ToString();
                tic = CDec(dr2B["iamt"].ToString());
                dr1["IGST"] = ccol;

                ccol = dr2B["camt"].ToString();
                tcs = CDec(dr2B["camt"].ToString());
                dr1["CGST"] = ccol;


                ccol = dr2B["samt"].ToString();
                tsn = CDec(dr2B["samt"].ToString());
                dr1["SGST"] = ccol;

                ccol = dr2B["csamt"].ToString();
                tcn = CDec(dr2B["csamt"].ToString());
                dr1["CESS"] = ccol;

                // TAX is the sum of the four components. For example, IGST 180, CGST 0, SGST 0 and
                // CESS 0 give 180.
                txtaxtot = tic + tcs + tsn + tcn;
                ccol = txtaxtot.ToString();
                dr1["TAX"] = ccol;




                // getYesNo turns the raw reverse-charge and CFS flags into display text.
                ccol = getYesNo(dr2B["rchrg"].ToString());
                dr1["RC"] = ccol;

                ccol = getYesNo(dr2B["cfs"].ToString()); 
                dr1["CFS"] = ccol;

                ccol = dr2B["remark"].ToString();
                dr1["Remark"] = ccol;
                string matchCriteria = dr2B["matchlevel_desc"].ToString();

                // matchCriteria is cleared right after it is read. It ends up non-empty only when
                // the GSTN block below sets it from matchlevel_descGSTN.
                matchCriteria = "";

                // The GSTN side is filled only when the filter allows those columns and the row
                // has a non-empty swperiodGSTN. That second condition is what sets withGSTR2A.
                if (int.Parse(QueryParams["filter"]) != 3 && dr2B["swperiodGSTN"].ToString() != "")
                {
                    withGSTR2A = 1;
                   
                    GSTR1prd = dr2B["swperiodGSTN"].ToString();
                    ccol = getMonthshortFirstThree(GSTR1prd) + "," + dr2B["source_yearGSTN"].ToString();
                    dr1["PeriodGSTN"] = ccol;

                    ccol = dr2B["inumGSTN"].ToString();
                    GSTR2Dour = ccol;
                    // A blank GSTN invoice number is written as a single space. GSTR2Dour keeps
                    // the original text, so the comparison still sees the empty string.
                    if (ccol.Trim() == "")
                        ccol = " ";
                    dr1["Invoice NoGSTN"] = ccol;

                    ccol = gststatenamebygstcode(dr2B["posGSTN"].ToString());
                    GSTR1pos = dr2B["posGSTN"].ToString();
                    dr1["POSGSTN"] = ccol;


                    ccol = dr2B["idtGSTN"].ToString();
                    if (ccol.Trim() != "")
                        ccol = System.Convert.ToDateTime(ccol).ToString("dd-MMM-yy");
                    GSTR1idt = ccol;
                    dr1["Invoice DateGSTN"] = ccol;

                    ccol = dr2B["valGSTN"].ToString();
                    twv = CDec(dr2B["valGSTN"].ToString());
                    dr1["Invoice ValueGSTN"] = ccol;


                    ccol = dr2B["txvalGSTN"].ToString();
                    tsx = CDec(dr2B["txvalGSTN"].ToString());
                    dr1["Taxable ValueGSTN"] = ccol;

                    if (ratewiseflag)
                    {
                        ccol = dr2B["rateGSTN"].ToString();
                        dr1["rateGSTN"] = ccol;
                    }

                    ccol = dr2B["iamtGSTN"].ToString();
                    tci = CDec(dr2B["iamtGSTN"].ToString());
                    dr1["IGSTGSTN"] = ccol;

                    ccol = dr2B["camtGSTN"].ToString();
                    tcv = CDec(dr2B["camtGSTN"].ToString());
                    dr1["CGSTGSTN"] = ccol;



                    ccol = dr2B["samtGSTN"].ToString();
                    ttv_a = CDec(dr2B["samtGSTN"].ToString());
                    dr1["SGSTGSTN"] = ccol;

                    ccol = dr2B["csamtGSTN"].ToString();
                    tcs_a = CDec(dr2B["csamtGSTN"].ToString());
                    dr1["CESSGSTN"] = ccol;


                    // GSTN-side TAX is built the same way as the records-side total, so TAXDiff
                    // compares like with like.
                    txtaxnettot = tci + tcv + ttv_a + tcs_a;
                    ccol = txtaxnettot.ToString();
                    dr1["TAXGSTN"] = ccol;

                    ccol = dr2B["fldtr1GSTN"].ToString();
                    dr1["R1 DateGSTN"] = ccol;

                    ccol = getYesNo(dr2B["rchrgGSTN"].ToString());
                    dr1["RCGSTN"] = ccol;


                    ccol = dr2B["remarkGSTN"].ToString();
                    dr1["RemarkGSTN"] = ccol;
                    // matchCriteria decides whether field mismatches are reported. remark holds
                    // the match level code later turned into text by fnMatchLevelText.
                    matchCriteria = dr2B["matchlevel_descGSTN"].ToString();
                    remark = dr2B["matchlevelGSTN"].ToString();

                    ccol = cname;
                    dr1["Party"] = ccol;
                    ccol = ctin;
                    dr1["GSTIN"] = ccol;

                }

                // Each difference is GSTN side minus records side. For example, valGSTN 1180 and
                // val 1000 give an Invoice ValueDiff of 180.
                if (int.Parse(QueryParams["filter"]) != 3)
                {

                    diffTaxTot = txtaxnettot - txtaxtot;
                    ttx = twv - tiv;
                    // tsx is reused: it holds txvalGSTN, then the difference. With no GSTN side it
                    // is 0, so a taxable value of 1000 gives -1000.
                    tsx = tsx - tsv;

                    tin = tci - tic;
                    tis = tcv - tcs;
                    tiv_a = ttv_a - tsn;
                    ttn = tcs_a - tcn;

                    // Field-level "Mismatch" flags appear only when both sides exist and the match
                    // criteria text is not "ok" (case-insensitive). In every other case the four
                    // flags are written as empty strings.
                    if (withGSTR2A > 0 && withGSTR1 > 0 && matchCriteria.Trim().Trim().ToLower() != "ok")
                    {
                        // Compares the GSTN period code, invoice number, raw POS code and
                        // formatted date against the records-side values captured earlier in this
                        // row.
                        ccol = GSTR1prd == GSTR2Aprd ? "" : "Mismatch";
                        dr1["PeriodDiff"] = ccol;
                        ccol = GSTR2Dour == GSTR2Ainum ? "" : "Mismatch";
                        dr1["Invoice NoDiff"] = ccol;
                        ccol = GSTR1pos == GSTR2Apos ? "" : "Mismatch";
                        dr1["POSDiff"] = ccol;
                        ccol = GSTR1idt == GSTR2Aidt ? "" : "Mismatch";
                        dr1["Invoice DateDiff"] = ccol;
                    }
                    else
                    {
                        ccol = "";
                        dr1["PeriodDiff"] = ccol;
                        dr1["Invoice NoDiff"] = ccol;
                        dr1["POSDiff"] = ccol;
                        dr1["Invoice DateDiff"] = ccol;
                    }
                    ccol = ttx.ToString();
                    dr1["Invoice ValueDiff"] = ccol;
                    ccol = tsx.ToString();
                    dr1["Taxable ValueDiff"] = ccol;
                    ccol = diffTaxTot.ToString();
                    dr1["TAXDiff"] = ccol;

                    ccol = tin.ToString();
                    dr1["IGSTDiff"] = ccol;
                    ccol = tis.ToString();
                    dr1["CGSTDiff"] = ccol;

                    ccol = tiv_a.ToString();
                    dr1["SGSTDiff"] = ccol;
                    ccol = ttn.ToString();
                    dr1["CESSDiff"] = ccol;



                    string ac2 = "AP" + row;

                    // RemarkMatch uses the same gate as the mismatch flags, plus a non-empty match
                    // level code. Otherwise it stays empty.
                    newstatus = "";
                    if (withGSTR2A > 0 && withGSTR1 > 0 && matchCriteria.Trim().Trim().ToLower() != "ok" && remark.Trim() != "")
                        newstatus = fnMatchLevelText(remark);

                    dr1["RemarkMatch"] = newstatus;

                    // Status comes from GetStatusF, using the criteria text and the two presence
                    // flags. The clean-up pass below matches this text against "Not in 2B" and
                    // "Not in Rec".
                    newstatus = GetStatusF(matchCriteria, withGSTR2A, withGSTR1);
                    dr1["Status"] = newstatus;
                }

                dr1["delete"] = "0";



                // The row is added only after every column is set, so a parse exception partway
                // through leaves no half-filled row in the table.
                dtcsv.Rows.Add(dr1);

            }

        }



        // Second pass: for each row whose status is one of the two "not in" values, it passes the
        // row's GSTIN, invoice number and date to delete_flag2A_csv, together with the index of
        // the following row.
        int i2 = 0;
        string statstr = "";
        ctin = "";
        len = "";
        string docdt = "";
        for (i2 = 0; i2 < dtcsv.Rows.Count; i2++)
        {
            statstr = dtcsv.Rows[i2]["Status"].ToString();
            ctin = dtcsv.Rows[i2]["GSTIN"].ToString();
            len = dtcsv.Rows[i2]["Invoice No"].ToString();
            docdt = dtcsv.Rows[i2]["Invoice Date"].ToString();
            // For "Not in Rec" rows, the key switches to the GSTN-side invoice number and date.
            // The records-side values of that row are not used for it.
            if (statstr.ToUpper() == "Not in Rec".ToUpper())
            {
                len = dtcsv.Rows[i2]["Invoice NoGSTN"].ToString();
                docdt = dtcsv.Rows[i2]["Invoice DateGSTN"].ToString();
            }
            // The status comparison ignores case. The last row is skipped because it has no
            // following row to pass as the start index.
            if (statstr.ToUpper() == "Not in 2B".ToUpper() || statstr.ToUpper() == "Not in Rec".ToUpper())
                if (i2 < dtcsv.Rows.Count - 1)
                    delete_flag2A_csv(i2 + 1, ctin, len, statstr, dtcsv.Rows.Count, docdt, ref dtcsv);
        }
        // Walks backwards, so deleting a row does not shift rows still to be visited. The loop
        // stops at index 2, so the first two rows are never removed by it.
        for (i2 = dtcsv.Rows.Count - 1; i2 > 1; i2--)
            if (dtcsv.Rows[i2]["delete"].ToString().Trim() == "1")
            {
                dtcsv.Rows[i2].Delete();
                // AcceptChanges after each Delete commits the removal, so Rows.Count and the
                // indexes match the rows that remain.
                dtcsv.AcceptChanges();
            }

        return dtcsv;
    }
    #endregion "get dt excel"

    #region "csv"

    /// <summary>
    /// Writes the note-wise reconciliation to a CSV file at mpath. Each output line is built in a
    /// reused string array and handed to write_csvfile: first the client label, the title, a
    /// section banner and the column headers, then one line per detail row.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22DetailCSV_Note(DataSet ds, string mpath)
    {
        // Uses the same query-parameter preconditions and title rules as the invoice-wise table
        // method.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = "",
            cname = "";

        string filetitle = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            filetitle = "GSTR-2B Reconciliation Details";
        string subTitle = "";
        if (int.Parse(QueryParams["filter"]) == 1) subTitle = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) subTitle = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) subTitle = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            subTitle = "Not in GSTR-2A";
            if (ReportId == "2B")
                subTitle = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) subTitle = "Not in Records";
        if (subTitle.Trim() != "")
            filetitle = filetitle + " (" + subTitle + ")";
        if (period != 0)
        {
            GstReporting.clspcommon comm = new GstReporting.clspcommon();
            int pFrom = 0, pTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                pFrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                pTo = int.Parse(QueryParams["pTo"]);
            if (pFrom == 0 && pTo == 0)
                filetitle = filetitle + "  Month : " + comm.Return_MonName(period);
            else
                filetitle = filetitle + "  Month : " + comm.Return_MonName(pFrom) + "-" + comm.Return_MonName(pTo);
        }
        else
            filetitle = filetitle + "  Month : " + "All";



        // A full line has 47 cells: 19 records-side, 16 GSTN-side and 12 difference cells. Filter
        // 3 uses only the 19 records-side cells, so any write to index 19 or above must stay
        // inside a filter-not-3 check, or it throws IndexOutOfRange.
        int colCount = 47;
        if (int.Parse(QueryParams["filter"]) == 3) colCount = 19;

        decimal txtaxtot = 0,
            txtaxnettot = 0,
            diffTaxTot = 0;



        string remark = "";
        string ccol = "";
        int row = 1;
        string acol = "A" + row;



        EvraNia.Coffice cof = new EvraNia.Coffice();
        DataRow dr = cof.GetClientDetailDro("Name", sCodeNo, 0);
        string Name = dr["Name"].ToString();
        string GSTIN = dr["GSTIN"].ToString();
        string stFYPeriod = "F.Y.:" + year.ToString() + "-" + System.Convert.ToString(year + 1);

        Name += " (" + GSTIN + ") (" + stFYPeriod + ")";

        string[] cols = new string[colCount];
        // Creates the file, or truncates an existing one, and closes the handle before any line is
        // written.
        System.IO.FileStream fs = System.IO.File.Create(mpath);
        fs.Close();
        int i = 0;
        // The shared array is blanked before each line, so no cell of an earlier line leaks into
        // the next one.
        for (i = 0; i < colCount; i++)
            cols[i] = "";
        cols[0] = Name;
        write_csvfile(cols, mpath);
        for (i = 0; i < colCount; i++)
            cols[i] = "";
        cols[0] = filetitle;
        write_csvfile(cols, mpath);
        for (i = 0; i < colCount; i++)
            cols[i] = "";
        // Banner line: "As per Records" over the first group. When the GSTN group exists,
        // getAsper2a2b's text goes at cell 19 and "Difference" at cell 34.
        cols[0] = "As per Records";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cols[19] = getAsper2a2b();
            cols[34] = "Difference";
        }
        write_csvfile(cols, mpath);

        for (i = 0; i < colCount; i++)
            cols[i] = "";
        // Header cells match the data positions filled below. Note Type sits at 8 and shifts the
        // amounts one place to the right of the invoice-wise layout.
        cols[0] = "Sr";
        cols[1] = "Status";
        cols[2] = "Party";
        cols[3] = "GSTIN";
        cols[4] = "Period";
        cols[5] = "Note No";
        cols[6] = "POS";
        cols[7] = "Note Date";
        cols[8] = "Note Type";
        cols[9] = "Note Value";
        cols[10] = "Taxable Value";
        cols[11] = "TAX";
        cols[12] = "IGST";
        cols[13] = "CGST";
        cols[14] = "SGST";
        cols[15] = "CESS";
        cols[16] = "CFS";
        cols[17] = "RC";
        cols[18] = "Remark";

        if (int.Parse(QueryParams["filter"]) != 3)
        {
            cols[19] = "Period";
            cols[20] = "Note No";
            cols[21] = "POS";
            cols[22] = "Note Date";
            cols[23] = "Note Type";
            cols[24] = "Note Value";
            cols[25] = "Taxable Value";
            cols[26] = "TAX";
            cols[27] = "IGST";
            cols[28] = "CGST";
            cols[29] = "SGST";
            cols[30] = "CESS";
            cols[31] = "3B Status";
            cols[32] = "R1 Date";
            cols[33] = "RC";
            cols[34] = "Remark";


            // The difference headers have no Note Type, 3B Status or R1 Date columns, so their
            // positions (35 to 46) do not mirror the GSTN group's.
            cols[35] = "Period";
            cols[36] = "Note No";
            cols[37] = "POS";
            cols[38] = "Note Date";
            cols[39] = "Note Value";
            cols[40] = "Taxable Value";
            cols[41] = "TAX";
            cols[42] = "IGST";
            cols[43] = "CGST";
            cols[44] = "SGST";
            cols[45] = "CESS";
            cols[46] = "Remark/Matching Criteria";
        }
        write_csvfile(cols, mpath);


        decimal tin = 0, tic = 0, tis = 0, ttv = 0, tiv = 0;
        decimal tcn = 0, ttn = 0, tsn = 0, tiv_a = 0;
        decimal tcv = 0, ttv_a = 0, tsv = 0, twv = 0;

        decimal tci = 0, ttx = 0, tsx = 0, tix = 0;
        decimal tcs = 0, tcs_a = 0;
        int sr = 0;

        // Party iteration, name lookup and snapshot copying follow the same scheme as the table
        // method, so serial numbers again run across all parties.
        DataView dv2A_ctin = ds.Tables[0].DefaultView;
        DataView dv2A_ctinCname = ds.Tables[1].DefaultView;
        int iCtin = 0;
        int iCtinCount = dv2A_ctin.ToTable(true, "ctin").Rows.Count;
        for (iCtin = 0; iCtin < iCtinCount; iCtin++)
        {
            ctin = dv2A_ctin.ToTable(true, "ctin").Rows[iCtin]["ctin"].ToString();
            dv2A_ctinCname.RowFilter = "ctin='" + ctin + "'";
            cname = dv2A_ctinCname.Count > 0 ? dv2A_ctinCname[0]["cname"].ToString() : string.Empty;

            DataTable dt2 = dv2A_ctinCname.ToTable();
            DataView dv2 = dt2.DefaultView;
            DataView dv3 = dv2.ToTable().DefaultView;
            int withGSTR1 = 0, withGSTR2A = 0;

            string GSTR2Dor = "";
            string GSTR1prd = "";
            string GSTR2Aprd = "";
            string GSTR2Ainum = "";
            string GSTR1pos = "";
            string GSTR2Apos = "";
            string GSTR1idt = "";
            string GSTR2Aidt = "";
            for (int iRow = 0; iRow < dv3.Count; iRow++)
            {
                sr += 1;
                // Resets every cell for this detail row. That is why cells 35 to 38 end up empty
                // when either side is missing.
                for (i = 0; i < colCount; i++)
                    cols[i] = "";
                cols[0] = sr.ToString();
                txtaxtot = 0;
                diffTaxTot = 0;
                tin = 0; tic = 0; tis = 0; ttv = 0; tiv = 0;
                tcn = 0; ttn = 0; tsn = 0; tiv_a = 0;
                tcv = 0; ttv_a = 0; tsv = 0; twv = 0;

                tci = 0; ttx = 0; tsx = 0; tix = 0;
                tcs = 0; tcs_a = 0;
                txtaxnettot = 0;
                withGSTR1 = 0; withGSTR2A = 0;
                remark = "";

                ccol = "";

                DataRow dr2B = dv3[iRow].Row;

                withGSTR1 = 1;
                if (dr2B["swperiod"].ToString().Trim() == "" || dr2B["swperiod"].ToString().Trim() == "0")
                    withGSTR1 = 0;
                GSTR1prd = dr2B["period"].ToString();

                ccol = dr2B["swperiod"].ToString();
                GSTR2Aprd = dr2B["swperiod"].ToString();

                cols[2] = cname;
                cols[3] = ctin;
                ccol = getMonthshortFirstThree(GSTR2Aprd) + "," + dr2B["source_year"].ToString();
                cols[4] = ccol;
                cols[5] = dr2B["inum"].ToString();
                GSTR2Ainum = dr2B["inum"].ToString();

                cols[6] = gststatenamebygstcode(dr2B["pos"].ToString());
                GSTR2Apos = dr2B["pos"].ToString();

                ccol = dr2B["idt"].ToString();
                if (ccol.Trim() != "")
                    ccol = System.Convert.ToDateTime(ccol).ToString("dd-MMM-yy");
                GSTR2Aidt = ccol;
                cols[7] = ccol;

                // GetDebitCredit turns the note type code into the text shown in Note Type.
                ccol = GetDebitCredit(dr2B["ntty"].ToString());

                cols[8] = ccol;

                ccol = dr2B["val"].ToString();
                tiv = CDec(dr2B["val"].ToString());
                cols[9] = ccol;

                ccol = dr2B["txval"].ToString();
                tsv = CDec(dr2B["txval"].ToString());
                cols[10] = ccol;



                ccol = dr2B["iamt"].ToString();
                tic = CDec(dr2B["iamt"].ToString());
                cols[12] = ccol;

                ccol = dr2B["camt"].ToString();
                tcs = CDec(dr2B["camt"].ToString());
                cols[13] = ccol;



                ccol = dr2B["samt"].ToString();
                tsn = CDec(dr2B["samt"].ToString());
                cols[14] = ccol;

                ccol = dr2B["csamt"].ToString();
                tcn = CDec(dr2B["csamt"].ToString());
                cols[15] = ccol;


                // TAX is filled into cell 11 after its four components are read, since it is their
                // sum. For example, 90 + 90 + 0 + 0 gives 180.
                txtaxtot = tic + tcs + tsn + tcn;
                ccol = txtaxtot.ToString();
                cols[11] = ccol;



                // RC goes to cell 17 and CFS to cell 16, matching the header order even though
                // they are read in the reverse order.
                ccol = getYesNo(dr2B["rchrg"].ToString());
                cols[17] = ccol;

                ccol = getYesNo(dr2B["cfs"].ToString()); 
                cols[16] = ccol;

                ccol = dr2B["remark"].ToString();
                cols[18] = ccol;
                string matchCriteria = dr2B["matchlevel_desc"].ToString();

                // Cleared so that only the GSTN block can supply match criteria. Rows without a
                // GSTN side are treated as not "ok".
                matchCriteria = "";

                // The GSTN cells are filled only when filter is not 3 and swperiodGSTN is
                // non-empty. This is also the only place where withGSTR2A becomes 1.
                if (int.Parse(QueryParams["filter"]) != 3 && dr2B["swperiodGSTN"].ToString() != "")
                {
                    withGSTR2A = 1;
                    GSTR1prd = dr2B["swperiodGSTN"].ToString();
                    ccol = getMonthshortFirstThree(GSTR1prd) + "," + dr2B["source_year"].ToString();
                    cols[19] = ccol;

                    ccol = dr2B["inumGSTN"].ToString();
                    GSTR2Dor = ccol;
                    if (ccol.Trim() == "")
                        ccol = " ";
                    cols[20] = ccol;

                    ccol = gststatenamebygstcode(dr2B["posGSTN"].ToString());
                    GSTR1pos = dr2B["posGSTN"].ToString();
                    cols[21] = ccol;


                    ccol = dr2B["idtGSTN"].ToString();
                    if (ccol.Trim() != "")
                        ccol = System.Convert.ToDateTime(ccol).ToString("dd-MMM-yy");
                    GSTR1idt = ccol;
                    cols[22] = ccol;


                    ccol = GetDebitCredit(dr2B["nttyGSTN"].ToString());

                    cols[23] = ccol;

                    ccol = dr2B["valGSTN"].ToString();
                    twv = CDec(dr2B["valGSTN"].ToString());
                    cols[24] = ccol;

                    ccol = dr2B["txvalGSTN"].ToString();
                    tsx = CDec(dr2B["txvalGSTN"].ToString());
                    cols[25] = ccol;


                    ccol = dr2B["iamtGSTN"].ToString();
                    tci = CDec(dr2B["iamtGSTN"].ToString());
                    cols[27] = ccol;

                    ccol = dr2B["camtGSTN"].ToString();
                    tcv = CDec(dr2B["camtGSTN"].ToString());
                    cols[28] = ccol;



                    ccol = dr2B["samtGSTN"].ToString();
                    ttv_a = CDec(dr2B["samtGSTN"].ToString());
                    cols[29] = ccol;

                    ccol = dr2B["csamtGSTN"].ToString();
                    tcs_a = CDec(dr2B["csamtGSTN"].ToString());
                    cols[30] = ccol;


                    txtaxnettot = tci + tcv + ttv_a + tcs_a;
                    ccol = txtaxnettot.ToString();
                    cols[26] = ccol;

                    // get3BSTATUS turns the GSTN-side 3B filing flag into the 3B Status text at
                    // cell 31.
                    ccol = get3BSTATUS(dr2B["cfs3BGSTN"].ToString());

                    cols[31] = ccol;



                    ccol = dr2B["fldtr1GSTN"].ToString();
                    cols[32] = ccol;

                    ccol = getYesNo(dr2B["rchrgGSTN"].ToString());
                    cols[33] = ccol;


                    ccol = dr2B["remarkGSTN"].ToString();
                    cols[34] = ccol;
                    matchCriteria = dr2B["matchlevel_descGSTN"].ToString();
                    remark = dr2B["matchlevelGSTN"].ToString();

                    ccol = cname;
                    cols[2] = ccol;
                    ccol = ctin;
                    cols[3] = ccol;


                }

                if (int.Parse(QueryParams["filter"]) != 3)
                {


                    // tix holds the tax difference here, GSTN total minus records total. Every
                    // other difference follows the same GSTN-minus-records sign.
                    tix = txtaxnettot - txtaxtot;
                    ttx = twv - tiv;
                    tsx = tsx - tsv;

                    tin = tci - tic;
                    tis = tcv - tcs;
                    tiv_a = ttv_a - tsn;
                    ttn = tcs_a - tcn;

                    // Mismatch flags need both sides present and criteria other than "ok". When
                    // either side is missing, nothing is written and cells 35 to 38 keep their
                    // blank reset values.
                    if (withGSTR2A > 0 && withGSTR1 > 0)
                    {
                        if (matchCriteria.Trim().Trim().ToLower() != "ok")
                        {
                            ccol = GSTR1prd == GSTR2Aprd ? "" : "Mismatch";
                            cols[35] = ccol;
                            ccol = GSTR2Dor == GSTR2Ainum ? "" : "Mismatch";
                            cols[36] = ccol;
                            ccol = GSTR1pos == GSTR2Apos ? "" : "Mismatch";
                            cols[37] = ccol;
                            ccol = GSTR1idt == GSTR2Aidt ? "" : "Mismatch";
                            cols[38] = ccol;
                        }
                        else
                        {
                            ccol = "";
                            cols[35] = ccol;
                            cols[36] = ccol;
                            cols[37] = ccol;
                            cols[38] = ccol;
                        }
                    }
                    ccol = ttx.ToString();
                    cols[39] = ccol;
                    ccol = tsx.ToString();
                    cols[40] = ccol;
                    ccol = tix.ToString();
                    cols[41] = ccol;

                    ccol = tin.ToString();
                    cols[42] = ccol;
                    ccol = tis.ToString();
                    cols[43] = ccol;

                    ccol = tiv_a.ToString();
                    cols[44] = ccol;
                    ccol = ttn.ToString();
                    cols[45] = ccol;





                    // The matching-criteria text at cell 46 uses the same gate as the mismatch
                    // flags, plus a non-empty match level code.
                    ccol = "";
                    if (withGSTR2A > 0 && withGSTR1 > 0 && matchCriteria.Trim().Trim().ToLower() != "ok" && remark.Trim() != "")
                        ccol = fnMatchLevelText(remark);
                    cols[46] = ccol;

                    ccol = GetStatusF(matchCriteria, withGSTR2A, withGSTR1);
                    cols[1] = ccol;
                }
                // One CSV line per detail row. Under filter 3 the Status cell stays blank, because
                // it is only set inside the check above.
                write_csvfile(cols, mpath);






            }

        }


    }
    #endregion "csv"
}
