/*
 * Writes GSTR-2A/2B reconciliation detail reports as CSV files, grouped by supplier GSTIN (the
 * ctin column). Each method builds a title from query-string values and creates the file at mpath.
 * Then, for each distinct ctin in ds.Tables[0], it filters ds.Tables[1] to that party and writes a
 * name line, a section line, a column header line and one line per invoice row. An invoice line
 * holds the records side, the portal side (the GSTN-suffixed columns) and per-field differences,
 * each placed by fixed index in a reused string array passed to write_csvfile. The ratewise method
 * follows the same path with an extra rate column per side and an added srno sort key, and both
 * hand filter 4 to separate methods before any file work.
 */
using System;
using System.Data;
using System.Web.UI;
using System.IO;
using System.Web.Configuration;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    #region function print_GSTR_2A_Recon_partywise_Format2DetailNew(DataSet ds, string mpath)

    /// <summary>
    /// Builds the per-invoice detail CSV without rate columns. It reads filter, year, period, pFrom
    /// and pTo from QueryParams, and int.Parse throws if filter, year or period is missing or not
    /// numeric, before the file is created. With filter 3 only the 16 records-side columns exist.
    /// Otherwise there are 43: records side 0-15, portal side 16-30 and differences 31-42.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNew(DataSet ds, string mpath)
    {
        // Filter 4 returns at once after the other method runs, so everything below only ever sees
        // other filter values.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            print_GSTR_2A_Recon_partywise_Format2DetailNew4(ds, mpath);
            return;
        }

        string newKindofMatch = "";
        int mnuYearId = int.Parse(QueryParams["year"]);
        int mperiod = int.Parse(QueryParams["period"]);
        string ctin = "", cname = "";

        // The title starts from the report type, with ReportId "2B" switching the wording. A
        // non-empty ph2 is then appended in brackets, e.g. filter 2 under 2B gives "GSTR-2B
        // Reconciliation Details (Matched)".
        string pHead = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") pHead = "GSTR-2B Reconciliation Details";
        string ph2 = "";

        if (int.Parse(QueryParams["filter"]) == 1) ph2 = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) ph2 = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) ph2 = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            ph2 = "Not in GSTR-2A";
            if (ReportId == "2B") ph2 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) ph2 = "Not in Records";

        if (ph2.Trim() != "") pHead = pHead + " (" + ph2 + ")";

        // A non-zero period names one month via Return_MonName unless pFrom or pTo is given, in
        // which case the range is shown. The literal string "undefined" is treated like a missing
        // parameter, so it is never passed to int.Parse. E.g. pFrom=4 and pTo=6 give two month
        // names joined by "-".
        if (mperiod != 0)
        {
            GstReporting.clspcommon cmn = new GstReporting.clspcommon();

            int m1 = 0, m2 = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") m1 = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") m2 = int.Parse(QueryParams["pTo"]);

            if (m1 == 0 && m2 == 0) pHead = pHead + "  Month : " + cmn.Return_MonName(mperiod);
            else pHead = pHead + "  Month : " + cmn.Return_MonName(m1) + "-" + cmn.Return_MonName(m2);
        }
        else
        {
            // With period 0 a range is only shown for non-2B reports. The second else belongs to
            // the outer ReportId test, so 2B always reads "Month : All". Both m1 and m2 must be 0
            // for "All"; if only one is set, a range is printed and 0 is passed to
            // getMonthshortFirstThree for the other.
            int m1 = 0, m2 = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") m1 = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") m2 = int.Parse(QueryParams["pTo"]);

            if (ReportId != "2B")
                if (m1 == 0 && m2 == 0) pHead = pHead + "  Month : All";
                else pHead = pHead + "  Month : " + getMonthshortFirstThree(m1.ToString()) + " - " + getMonthshortFirstThree(m2.ToString());
            else pHead = pHead + "  Month : All";
        }

        // The column count fixes the size of the reused row array. The array is blanked before
        // every row, so unset positions are empty strings rather than null.
        int cols = 43;
        if (int.Parse(QueryParams["filter"]) == 3) cols = 16;

        decimal ttax = 0, taxrecords = 0, taxgstn = 0;

        int oddeven = 1;

        // File.Create creates or overwrites the file at mpath and the stream is closed at once.
        // write_csvfile only receives the path, so each run starts from an emptied file.
        FileStream fs = File.Create(mpath);
        fs.Close();

        string[] strar = new string[cols];
        int i = 0;
        for (i = 0; i < cols; i++) strar[i] = "";

        string kindofMatch = "";

        // The company line combines the client row's Name and GSTIN for sCodeNo with a financial
        // year built from the year parameter, e.g. year 2023 gives "F.Y.:2023-2024". Indexing a
        // column the returned row does not have throws here.
        EvraNia.Coffice Coffice = new EvraNia.Coffice();
        DataRow dr = Coffice.GetClientDetailDro("Name", sCodeNo, 0);
        string compname = dr["Name"].ToString();
        string compgstin = dr["GSTIN"].ToString();

        string fy1 = "F.Y.:" + mnuYearId.ToString() + "-" + System.Convert.ToString(mnuYearId + 1);

        compname = compname + " (" + compgstin + ") (" + fy1 + ")";

        DataView dv = ds.Tables[0].DefaultView;

        // ToTable(true, "ctin") keeps only distinct ctin values, so each party gets one block
        // however many rows Tables[0] holds for it.
        DataTable dtctin = dv.ToTable(true, "ctin");

        int x = 0, counter = 0;

        string idate = "", invdate = "", posgstn = "";
        string iperiod = "", period = "", iseries = "";
        string idesc = "", desc = "", inum = "";

        string cstatus = "";

        for (i = 0; i < cols; i++) strar[i] = "";

        strar[0] = compname;
        write_csvfile(strar, mpath);
        for (i = 0; i < cols; i++) strar[i] = "";
        strar[0] = pHead;
        write_csvfile(strar, mpath);

        int ctinRows = dtctin.Rows.Count;
        // One view over Tables[1] serves every party; its RowFilter is replaced on each pass of
        // the loop below.
        DataView dtc = ds.Tables[1].DefaultView;

        for (x = 0; x < ctinRows; x++)
        {
            ctin = dtctin.Rows[x]["ctin"].ToString();
            // Single quotes in the ctin are doubled so the filter expression stays valid, e.g.
            // AB'C becomes ctin='AB''C'. The party name comes from the first matching row. With no
            // match the name is empty, and the party still gets its three heading lines but no
            // invoice lines.
            dtc.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";
            cname = dtc.Count > 0 ? dtc[0]["cname"].ToString() : string.Empty;

            for (i = 0; i < cols; i++) strar[i] = "";
            // The party line puts "name ( ctin )" in column 5, under the Invoice Date column of
            // the header row that follows.
            strar[5] = cname + " ( " + ctin + " )";
            write_csvfile(strar, mpath);

            for (i = 0; i < cols; i++) strar[i] = "";
            // The section line puts "As per Records" in column 0, the portal heading from
            // getAsper2a2b in column 17 and "Difference" in column 32. With filter 3 only the
            // first label is set.
            strar[0] = "As per Records";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (int.Parse(QueryParams["filter"]) == 4) strar[17] = cname + " ( " + ctin + " )";
                else strar[17] = getAsper2a2b();
                strar[32] = "Difference";
            }
            write_csvfile(strar, mpath);

            for (i = 0; i < cols; i++) strar[i] = "";
            // Header labels must stay in step with the indexes the row loop writes. For example,
            // TAX sits at 8 although the loop fills it after the four tax amounts.
            strar[0] = "Sr";
            strar[1] = "Status";
            strar[2] = "Period";
            strar[3] = "Invoice No";
            strar[4] = "POS";
            strar[5] = "Invoice Date";
            strar[6] = "Invoice Value";
            strar[7] = "Taxable Value";
            strar[8] = "TAX";
            strar[9] = "IGST";
            strar[10] = "CGST";
            strar[11] = "SGST";
            strar[12] = "CESS";
            strar[13] = "CFS";
            strar[14] = "RC";
            strar[15] = "Remark";

            // The portal block (16-30) and difference block (31-42) reuse labels, so the header
            // repeats names such as "Period" three times.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                strar[16] = "Period";
                strar[17] = "Invoice No";
                strar[18] = "POS";
                strar[19] = "Invoice Date";
                strar[20] = "Invoice Value";
                strar[21] = "Taxable Value";
                strar[22] = "TAX";
                strar[23] = "IGST";
                strar[24] = "CGST";
                strar[25] = "SGST";
                strar[26] = "CESS";
                strar[27] = "3B Status";
                strar[28] = "R1 Date";
                strar[29] = "RC";
                strar[30] = "Remark";

                strar[31] = "Period";
                strar[32] = "Invoice No";
                strar[33] = "POS";
                strar[34] = "Invoice Date";
                strar[35] = "Invoice Value";
                strar[36] = "Taxable Value";
                strar[37] = "TAX";
                strar[38] = "IGST";
                strar[39] = "CGST";
                strar[40] = "SGST";
                strar[41] = "CESS";
                strar[42] = "Remark";

            }
            write_csvfile(strar, mpath);


            // These per-row totals are zeroed again at the top of every row, so nothing
            // accumulates across invoices.
            decimal tcess = 0, tsgst = 0, tcgst = 0, tigst = 0, tinvval = 0, ttxval = 0;
            decimal tcessGSTN = 0, tsgstGSTN = 0, tcgstGSTN = 0, tigstGSTN = 0, tinvvalGSTN = 0, ttxvalGSTN = 0;
            decimal tigsts = 0, tigstsp = 0, tcgstsp = 0, tsgstsp = 0, tcesssp = 0, tinvvalsp = 0, ttxvalsp = 0;

            // Serial numbers restart at 1 for each party.
            counter = 0;

            // The filtered view is copied to a table and copied again into the view that gets
            // sorted, so sorting never touches dtc, whose RowFilter is reused. Rows are ordered by
            // records date, then portal date.
            DataTable dtd = dtc.ToTable();
            DataView dtdges = dtd.DefaultView;
            DataView dts = dtdges.ToTable().DefaultView;

            dts.Sort = "idt,idtGSTN";

            int nhavRecords = 0, nhavGSTNRecords = 0;

            // Comparison strings are cleared per party, not per row. The portal-side ones are only
            // read when the current row has a portal side, and in that case they were just set
            // from that row.
            string strd1 = "";
            idate = strd1; invdate = strd1; posgstn = strd1; iperiod = strd1; period = strd1;
            iseries = strd1; idesc = strd1; desc = strd1; inum = strd1;

            // Each sorted row becomes one CSV line; oddeven serves here only as the loop index.
            for (oddeven = 0; oddeven < dts.Count; oddeven++)
            {
                for (i = 0; i < cols; i++) strar[i] = "";
                counter++;
                strar[0] = counter.ToString();

                tcess = 0; tsgst = 0; tcgst = 0; tigst = 0; tinvval = 0; ttxval = 0;
                tcessGSTN = 0; tsgstGSTN = 0; tcgstGSTN = 0; tigstGSTN = 0; tinvvalGSTN = 0; ttxvalGSTN = 0;
                tigsts = 0; tigstsp = 0; tcgstsp = 0; tsgstsp = 0; tcesssp = 0; tinvvalsp = 0; ttxvalsp = 0;

                ttax = 0; taxrecords = 0; taxgstn = 0;

                nhavRecords = nhavGSTNRecords = 0;
                kindofMatch = "";
                cstatus = "";

                // nhavRecords marks whether the records side exists. It starts at 1 and drops to 0
                // when swperiod is blank or "0". The line is written either way, with whatever the
                // records columns hold.
                nhavRecords = 1;
                DataRow dr1 = dts[oddeven].Row;
                string inmatch = dr1["period"].ToString(); ;
                if (dr1["swperiod"].ToString().Trim() == "" || dr1["swperiod"].ToString().Trim() == "0") nhavRecords = 0;
                iperiod = dr1["swperiod"].ToString();
                // The period cell is the short month name and source_year joined by a comma.
                strar[2] = getMonthshortFirstThree(iperiod) + "," + dr1["source_year"].ToString();

                idesc = dr1["inum"].ToString();
                desc = idesc;

                strar[3] = idesc;

                // POS is displayed as a state name, but the raw pos code is kept in iseries. The
                // later mismatch test therefore compares codes, not names.
                idesc = gststatenamebygstcode(dr1["pos"].ToString());
                iseries = dr1["pos"].ToString();
                strar[4] = idesc;

                // Non-empty dates are parsed with Convert.ToDateTime and reformatted, e.g.
                // 2023-04-05 becomes 05-Apr-23. The formatted text is also what the date
                // comparison uses, so a time part never causes a mismatch. An unparseable value
                // throws.
                idesc = dr1["idt"].ToString();
                if (idesc.Trim() != "") idesc = System.Convert.ToDateTime(idesc).ToString("dd-MMM-yy");
                idate = idesc;
                strar[5] = idesc;

                // Each amount is written as its raw text, while CDec of the same value supplies
                // the decimal used for the tax total and the differences.
                idesc = dr1["val"].ToString();
                tinvval = CDec(dr1["val"].ToString());
                strar[6] = idesc;

                idesc = dr1["txval"].ToString();
                ttxval = CDec(dr1["txval"].ToString());
                strar[7] = idesc;

                idesc = dr1["iamt"].ToString();
                tigst = CDec(dr1["iamt"].ToString());
                strar[9] = idesc;

                idesc = dr1["camt"].ToString();
                tcgst = CDec(dr1["camt"].ToString());
                strar[10] = idesc;

                idesc = dr1["samt"].ToString();
                tsgst = CDec(dr1["samt"].ToString());
                strar[11] = idesc;

                idesc = dr1["csamt"].ToString();
                tcess = CDec(dr1["csamt"].ToString());
                strar[12] = idesc;

                // TAX is the sum of the four tax heads, e.g. IGST 0, CGST 90, SGST 90 and CESS 0
                // give 180.
                ttax = tigst + tcgst + tsgst + tcess;
                idesc = ttax.ToString();
                strar[8] = idesc;

                idesc = getYesNo(dr1["cfs"].ToString());
                strar[13] = idesc;

                idesc = getYesNo(dr1["rchrg"].ToString());
                strar[14] = idesc;

                idesc = dr1["remark"].ToString();
                strar[15] = idesc;

                // Status starts from the records side's match description and is replaced by the
                // portal side's when a portal side exists.
                cstatus = dr1["matchlevel_desc"].ToString();

                // The portal side is read only when filter is not 3 and swperiodGSTN is non-empty.
                // A DBNull value converts to an empty string and so counts as no portal side. In
                // that case the portal totals stay 0 for this row.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    nhavGSTNRecords = 0;
                    if (dr1["swperiodGSTN"].ToString() != "")
                    {
                        nhavGSTNRecords = 1;
                        period = dr1["swperiodGSTN"].ToString();
                        // Portal cells mirror the records cells shifted by 14 (Period 2→16,
                        // Invoice No 3→17, up to CESS 12→26). 3B Status, R1 Date, RC and Remark
                        // follow at 27-30.
                        idesc = getMonthshortFirstThree(period) + "," + dr1["source_yearGSTN"].ToString();
                        strar[16] = idesc;

                        idesc = dr1["inumGSTN"].ToString();
                        inum = idesc;
                        strar[17] = idesc;

                        idesc = gststatenamebygstcode(dr1["posGSTN"].ToString());
                        posgstn = dr1["posGSTN"].ToString();
                        strar[18] = idesc;

                        idesc = dr1["idtGSTN"].ToString();
                        if (idesc.Trim() != "") idesc = System.Convert.ToDateTime(idesc).ToString("dd-MMM-yy");
                        invdate = idesc;
                        strar[19] = idesc;

                        idesc = dr1["valGSTN"].ToString();
                        tinvvalGSTN = CDec(dr1["valGSTN"].ToString());
                        strar[20] = idesc;

                        idesc = dr1["txvalGSTN"].ToString();
                        ttxvalGSTN = CDec(dr1["txvalGSTN"].ToString());
                        strar[21] = idesc;

                        idesc = dr1["iamtGSTN"].ToString();
                        tigstGSTN = CDec(dr1["iamtGSTN"].ToString());
                        strar[23] = idesc;

                        idesc = dr1["camtGSTN"].ToString();
                        tcgstGSTN = CDec(dr1["camtGSTN"].ToString());
                        strar[24] = idesc;

                        idesc = dr1["samtGSTN"].ToString();
                        tsgstGSTN = CDec(dr1["samtGSTN"].ToString());
                        strar[25] = idesc;

                        idesc = dr1["csamtGSTN"].ToString();
                        tcessGSTN = CDec(dr1["csamtGSTN"].ToString());
                        strar[26] = idesc;

                        // This is the same four-head sum as the records-side TAX, built from the
                        // portal amounts.
                        taxgstn = tigstGSTN + tcgstGSTN + tsgstGSTN + tcessGSTN;
                        idesc = taxgstn.ToString();
                        strar[22] = idesc;

                        // 3B Status text comes from get3BSTATUS applied to cfs3BGSTN. The R1 date
                        // is written as stored, without the date reformatting used above.
                        idesc = get3BSTATUS(dr1["cfs3BGSTN"].ToString());
                        strar[27] = idesc;

                        idesc = dr1["fldtr1GSTN"].ToString();
                        strar[28] = idesc;

                        idesc = getYesNo(dr1["rchrgGSTN"].ToString());
                        strar[29] = idesc;

                        idesc = dr1["remarkGSTN"].ToString();
                        strar[30] = idesc;

                        // From here on, the status and match level are the portal side's, and the
                        // difference and remark logic below read these.
                        cstatus = dr1["matchlevel_descGSTN"].ToString();
                        kindofMatch = dr1["matchlevelGSTN"].ToString();
                    }
                }

                // Differences are always portal minus records, e.g. a portal value of 1180 against
                // a records value of 1000 gives 180. A row with no portal side gives the negated
                // records amounts, such as -1000.
                tigsts = taxgstn - ttax;
                tinvvalsp = tinvvalGSTN - tinvval;
                ttxvalsp = ttxvalGSTN - ttxval;
                tigstsp = tigstGSTN - tigst;
                tcgstsp = tcgstGSTN - tcgst;
                tsgstsp = tsgstGSTN - tsgst;
                tcesssp = tcessGSTN - tcess;

                // The difference block exists only when filter is not 3. With filter 3 the Status
                // column (1) is also left blank.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // Field mismatches are flagged only when both sides exist and the status,
                    // trimmed and lower-cased, is not "ok". Each flag compares the text kept
                    // earlier: period code, invoice number, POS code and formatted date.
                    if (nhavGSTNRecords > 0 && nhavRecords > 0 && cstatus.Trim().Trim().ToLower() != "ok")
                    {
                        idesc = period == iperiod ? "" : "Mismatch";
                        strar[31] = idesc;

                        idesc = inum == desc ? "" : "Mismatch";
                        strar[32] = idesc;

                        idesc = posgstn == iseries ? "" : "Mismatch";
                        strar[33] = idesc;

                        idesc = invdate == idate ? "" : "Mismatch";
                        strar[34] = idesc;
                    }
                    else
                    {
                        // Otherwise all four flag cells are blank, which includes every "OK" row
                        // whatever its values.
                        idesc = "";
                        strar[31] = idesc;
                        strar[32] = idesc;
                        strar[33] = idesc;
                        strar[34] = idesc;
                    }

                    // Each amount difference is shown only when the status is not "ok" and the
                    // difference is non-zero. A matching amount leaves the cell empty rather than
                    // writing 0.
                    if (cstatus.Trim().Trim().ToLower() != "ok" && tinvvalsp != 0) idesc = tinvvalsp.ToString(); else idesc = "";
                    strar[35] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && ttxvalsp != 0) idesc = ttxvalsp.ToString(); else idesc = "";
                    strar[36] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tigsts != 0) idesc = tigsts.ToString(); else idesc = "";
                    strar[37] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tigstsp != 0) idesc = tigstsp.ToString(); else idesc = "";
                    strar[38] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tcgstsp != 0) idesc = tcgstsp.ToString(); else idesc = "";
                    strar[39] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tsgstsp != 0) idesc = tsgstsp.ToString(); else idesc = "";
                    strar[40] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tcesssp != 0) idesc = tcesssp.ToString(); else idesc = "";
                    strar[41] = idesc;

                    idesc = "";
                    // The remark column is filled only when both sides exist, the status is not
                    // "ok" and kindofMatch is non-empty. kindofMatch is reset to empty for each
                    // row and takes the portal side's match level.
                    if (nhavGSTNRecords > 0 && nhavRecords > 0 && cstatus.Trim().Trim().ToLower() != "ok" && kindofMatch.Trim() != "")
                        idesc = fnMatchLevelText(kindofMatch);
                    strar[42] = idesc;

                    // Column 1's status text comes from GetStatusF, given the status and both
                    // presence flags. It is filled last because it depends on everything read
                    // above.
                    idesc = GetStatusF(cstatus, nhavGSTNRecords, nhavRecords);
                    strar[1] = idesc;
                }

                // The row is written and the array blanked, so the next party's heading lines
                // start from empty cells.
                write_csvfile(strar, mpath);
                for (i = 0; i < cols; i++) strar[i] = "";
            }
        }
    }
    #endregion

    #region function print_GSTR_2A_Recon_partywise_Format2DetailNewRatewise(DataSet ds, string mpath)

    /// <summary>
    /// Builds the same report with rate columns. Each side gains a rate cell (8 and 23) and later
    /// cells shift, giving 45 columns, or 17 for filter 3. Differences cover the same fields as the
    /// plain layout, and no rate difference is written.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNewRatewise(DataSet ds, string mpath)
    {
        // Filter 4 goes to the ratewise counterpart before any file work, so the code below never
        // sees it.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            print_GSTR_2A_Recon_partywise_Format2DetailNew4Ratewise(ds, mpath);
            return;
        }

        string newKindofMatch = "";
        int mnuYearId = int.Parse(QueryParams["year"]);
        int mperiod = int.Parse(QueryParams["period"]);
        string ctin = "", cname = "";

        // Title and month text are built exactly as in the plain method, with the same
        // query-string rules.
        string pHead = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") pHead = "GSTR-2B Reconciliation Details";
        string ph2 = "";

        if (int.Parse(QueryParams["filter"]) == 1) ph2 = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) ph2 = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) ph2 = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            ph2 = "Not in GSTR-2A";
            if (ReportId == "2B") ph2 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) ph2 = "Not in Records";

        if (ph2.Trim() != "") pHead = pHead + " (" + ph2 + ")";

        if (mperiod != 0)
        {
            GstReporting.clspcommon cmn = new GstReporting.clspcommon();

            int m1 = 0, m2 = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") m1 = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") m2 = int.Parse(QueryParams["pTo"]);

            if (m1 == 0 && m2 == 0) pHead = pHead + "  Month : " + cmn.Return_MonName(mperiod);
            else pHead = pHead + "  Month : " + cmn.Return_MonName(m1) + "-" + cmn.Return_MonName(m2);
        }
        else
        {
            int m1 = 0, m2 = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") m1 = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") m2 = int.Parse(QueryParams["pTo"]);

            if (ReportId != "2B")
                if (m1 == 0 && m2 == 0) pHead = pHead + "  Month : All";
                else pHead = pHead + "  Month : " + getMonthshortFirstThree(m1.ToString()) + " - " + getMonthshortFirstThree(m2.ToString());
            else pHead = pHead + "  Month : All";
        }

        // The ratewise layout has two more columns than the plain one. Its blocks are records
        // 0-16, portal 17-32 and differences 33-44.
        int cols = 45;
        if (int.Parse(QueryParams["filter"]) == 3) cols = 17;

        decimal ttax = 0, taxrecords = 0, taxgstn = 0;

        int oddeven = 1;

        // As in the plain method, the file is created or overwritten and closed so later writes
        // start from an empty file.
        FileStream fs = File.Create(mpath);
        fs.Close();

        string[] strar = new string[cols];
        int i = 0;
        for (i = 0; i < cols; i++) strar[i] = "";

        string kindofMatch = "";

        EvraNia.Coffice Coffice = new EvraNia.Coffice();
        DataRow dr = Coffice.GetClientDetailDro("Name", sCodeNo, 0);
        string compname = dr["Name"].ToString();
        string compgstin = dr["GSTIN"].ToString();

        string fy1 = "F.Y.:" + mnuYearId.ToString() + "-" + System.Convert.ToString(mnuYearId + 1);

        compname = compname + " (" + compgstin + ") (" + fy1 + ")";

        DataView dv = ds.Tables[0].DefaultView;

        DataTable dtctin = dv.ToTable(true, "ctin");

        int x = 0, counter = 0;

        string idate = "", invdate = "", posgstn = "";
        string iperiod = "", period = "", iseries = "";
        string idesc = "", desc = "", inum = "";

        string cstatus = "";

        for (i = 0; i < cols; i++) strar[i] = "";

        strar[0] = compname;
        write_csvfile(strar, mpath);
        for (i = 0; i < cols; i++) strar[i] = "";
        strar[0] = pHead;
        write_csvfile(strar, mpath);

        int ctinRows = dtctin.Rows.Count;
        DataView dtc = ds.Tables[1].DefaultView;

        for (x = 0; x < ctinRows; x++)
        {
            ctin = dtctin.Rows[x]["ctin"].ToString();
            // The same quote doubling and first-row name lookup apply as in the plain method.
            dtc.RowFilter = "ctin='" + ctin.Replace("'", "''") + "'";
            cname = dtc.Count > 0 ? dtc[0]["cname"].ToString() : string.Empty;

            for (i = 0; i < cols; i++) strar[i] = "";
            strar[5] = cname + " ( " + ctin + " )";
            write_csvfile(strar, mpath);

            for (i = 0; i < cols; i++) strar[i] = "";
            // Here column 17 is the portal Period column, and "Difference" sits over column 33,
            // the first cell of this layout's difference block.
            strar[0] = "As per Records";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (int.Parse(QueryParams["filter"]) == 4) strar[17] = cname + " ( " + ctin + " )";
                else strar[17] = getAsper2a2b();
                strar[33] = "Difference";
            }
            write_csvfile(strar, mpath);

            for (i = 0; i < cols; i++) strar[i] = "";
            strar[0] = "Sr";
            strar[1] = "Status";
            strar[2] = "Period";
            strar[3] = "Invoice No";
            strar[4] = "POS";
            strar[5] = "Invoice Date";
            strar[6] = "Invoice Value";
            strar[7] = "Taxable Value";
            // RATE is inserted at 8, so TAX and the tax heads sit one place to the right of the
            // plain layout. The row loop below writes these shifted indexes.
            strar[8] = "RATE";
            strar[9] = "TAX";
            strar[10] = "IGST";
            strar[11] = "CGST";
            strar[12] = "SGST";
            strar[13] = "CESS";
            strar[14] = "CFS";
            strar[15] = "RC";
            strar[16] = "Remark";

            if (int.Parse(QueryParams["filter"]) != 3)
            {
                strar[17] = "Period";
                strar[18] = "Invoice No";
                strar[19] = "POS";
                strar[20] = "Invoice Date";
                strar[21] = "Invoice Value";
                strar[22] = "Taxable Value";
                strar[23] = "Rate";
                strar[24] = "TAX";
                strar[25] = "IGST";
                strar[26] = "CGST";
                strar[27] = "SGST";
                strar[28] = "CESS";
                strar[29] = "3B Status";
                strar[30] = "R1 Date";
                strar[31] = "RC";
                strar[32] = "Remark";

                strar[33] = "Period";
                strar[34] = "Invoice No";
                strar[35] = "POS";
                strar[36] = "Invoice Date";
                strar[37] = "Invoice Value";
                strar[38] = "Taxable Value";
                strar[39] = "TAX";
                strar[40] = "IGST";
                strar[41] = "CGST";
                strar[42] = "SGST";
                strar[43] = "CESS";
                strar[44] = "Remark";

            }
            write_csvfile(strar, mpath);


            decimal tcess = 0, tsgst = 0, tcgst = 0, tigst = 0, tinvval = 0, ttxval = 0;
            decimal tcessGSTN = 0, tsgstGSTN = 0, tcgstGSTN = 0, tigstGSTN = 0, tinvvalGSTN = 0, ttxvalGSTN = 0;
            decimal tigsts = 0, tigstsp = 0, tcgstsp = 0, tsgstsp = 0, tcesssp = 0, tinvvalsp = 0, ttxvalsp = 0;

            counter = 0;

            // The filtered rows are copied twice before sorting, as in the plain method. srno is
            // an added sort key, so rows sharing both dates are ordered by it.
            DataTable dtd = dtc.ToTable();
            DataView dtdges = dtd.DefaultView;
            DataView dts = dtdges.ToTable().DefaultView;

            dts.Sort = "idt,idtGSTN,srno";

            int nhavRecords = 0, nhavGSTNRecords = 0;

            string strd1 = "";
            idate = strd1; invdate = strd1; posgstn = strd1; iperiod = strd1; period = strd1;
            iseries = strd1; idesc = strd1; desc = strd1; inum = strd1;

            // Every per-row reset, presence flag and status rule matches the plain method; only
            // cell positions and the rate cells differ.
            for (oddeven = 0; oddeven < dts.Count; oddeven++)
            {
                for (i = 0; i < cols; i++) strar[i] = "";
                counter++;
                strar[0] = counter.ToString();

                tcess = 0; tsgst = 0; tcgst = 0; tigst = 0; tinvval = 0; ttxval = 0;
                tcessGSTN = 0; tsgstGSTN = 0; tcgstGSTN = 0; tigstGSTN = 0; tinvvalGSTN = 0; ttxvalGSTN = 0;
                tigsts = 0; tigstsp = 0; tcgstsp = 0; tsgstsp = 0; tcesssp = 0; tinvvalsp = 0; ttxvalsp = 0;

                ttax = 0; taxrecords = 0; taxgstn = 0;

                nhavRecords = nhavGSTNRecords = 0;
                kindofMatch = "";
                cstatus = "";

                nhavRecords = 1;
                DataRow dr1 = dts[oddeven].Row;
                string inmatch = dr1["period"].ToString(); ;
                if (dr1["swperiod"].ToString().Trim() == "" || dr1["swperiod"].ToString().Trim() == "0") nhavRecords = 0;
                iperiod = dr1["swperiod"].ToString();
                strar[2] = getMonthshortFirstThree(iperiod) + "," + dr1["source_year"].ToString();

                idesc = dr1["inum"].ToString();
                desc = idesc;

                strar[3] = idesc;

                idesc = gststatenamebygstcode(dr1["pos"].ToString());
                iseries = dr1["pos"].ToString();
                strar[4] = idesc;

                idesc = dr1["idt"].ToString();
                if (idesc.Trim() != "") idesc = System.Convert.ToDateTime(idesc).ToString("dd-MMM-yy");
                idate = idesc;
                strar[5] = idesc;

                idesc = dr1["val"].ToString();
                tinvval = CDec(dr1["val"].ToString());
                strar[6] = idesc;

                idesc = dr1["txval"].ToString();
                ttxval = CDec(dr1["txval"].ToString());
                strar[7] = idesc;

                // The rate is copied as text only and takes no part in totals or differences.
                idesc = dr1["rate"].ToString();
                strar[8] = idesc;

                idesc = dr1["iamt"].ToString();
                tigst = CDec(dr1["iamt"].ToString());
                strar[10] = idesc;

                idesc = dr1["camt"].ToString();
                tcgst = CDec(dr1["camt"].ToString());
                strar[11] = idesc;

                idesc = dr1["samt"].ToString();
                tsgst = CDec(dr1["samt"].ToString());
                strar[12] = idesc;

                idesc = dr1["csamt"].ToString();
                tcess = CDec(dr1["csamt"].ToString());
                strar[13] = idesc;

                ttax = tigst + tcgst + tsgst + tcess;
                idesc = ttax.ToString();
                strar[9] = idesc;

                idesc = getYesNo(dr1["cfs"].ToString());
                strar[14] = idesc;

                idesc = getYesNo(dr1["rchrg"].ToString());
                strar[15] = idesc;

                idesc = dr1["remark"].ToString();
                strar[16] = idesc;

                cstatus = dr1["matchlevel_desc"].ToString();

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    nhavGSTNRecords = 0;
                    // Portal cells shift by 15 from the records cells here (Period 2→17, up to
                    // CESS 13→28), with rateGSTN at 23. 3B Status, R1 Date, RC and Remark follow
                    // at 29-32.
                    if (dr1["swperiodGSTN"].ToString() != "")
                    {
                        nhavGSTNRecords = 1;
                        period = dr1["swperiodGSTN"].ToString();
                        idesc = getMonthshortFirstThree(period) + "," + dr1["source_yearGSTN"].ToString();
                        strar[17] = idesc;

                        idesc = dr1["inumGSTN"].ToString();
                        inum = idesc;
                        strar[18] = idesc;

                        idesc = gststatenamebygstcode(dr1["posGSTN"].ToString());
                        posgstn = dr1["posGSTN"].ToString();
                        strar[19] = idesc;

                        idesc = dr1["idtGSTN"].ToString();
                        if (idesc.Trim() != "") idesc = System.Convert.ToDateTime(idesc).ToString("dd-MMM-yy");
                        invdate = idesc;
                        strar[20] = idesc;

                        idesc = dr1["valGSTN"].ToString();
                        tinvvalGSTN = CDec(dr1["valGSTN"].ToString());
                        strar[21] = idesc;

                        idesc = dr1["txvalGSTN"].ToString();
                        ttxvalGSTN = CDec(dr1["txvalGSTN"].ToString());
                        strar[22] = idesc;

                        idesc = dr1["rateGSTN"].ToString();
                        strar[23] = idesc;

                        idesc = dr1["iamtGSTN"].ToString();
                        tigstGSTN = CDec(dr1["iamtGSTN"].ToString());
                        strar[25] = idesc;

                        idesc = dr1["camtGSTN"].ToString();
                        tcgstGSTN = CDec(dr1["camtGSTN"].ToString());
                        strar[26] = idesc;

                        idesc = dr1["samtGSTN"].ToString();
                        tsgstGSTN = CDec(dr1["samtGSTN"].ToString());
                        strar[27] = idesc;

                        idesc = dr1["csamtGSTN"].ToString();
                        tcessGSTN = CDec(dr1["csamtGSTN"].ToString());
                        strar[28] = idesc;

                        taxgstn = tigstGSTN + tcgstGSTN + tsgstGSTN + tcessGSTN;
                        idesc = taxgstn.ToString();
                        strar[24] = idesc;

                        idesc = get3BSTATUS(dr1["cfs3BGSTN"].ToString());
                        strar[29] = idesc;

                        idesc = dr1["fldtr1GSTN"].ToString();
                        strar[30] = idesc;

                        idesc = getYesNo(dr1["rchrgGSTN"].ToString());
                        strar[31] = idesc;

                        idesc = dr1["remarkGSTN"].ToString();
                        strar[32] = idesc;

                        cstatus = dr1["matchlevel_descGSTN"].ToString();
                        kindofMatch = dr1["matchlevelGSTN"].ToString();
                    }
                }

                // Differences are portal minus records, as in the plain layout. The four text
                // flags go to 33-36, the amount differences to 37-43 and the remark to 44.
                tigsts = taxgstn - ttax;
                tinvvalsp = tinvvalGSTN - tinvval;
                ttxvalsp = ttxvalGSTN - ttxval;
                tigstsp = tigstGSTN - tigst;
                tcgstsp = tcgstGSTN - tcgst;
                tsgstsp = tsgstGSTN - tsgst;
                tcesssp = tcessGSTN - tcess;

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    if (nhavGSTNRecords > 0 && nhavRecords > 0 && cstatus.Trim().Trim().ToLower() != "ok")
                    {
                        idesc = period == iperiod ? "" : "Mismatch";
                        strar[33] = idesc;

                        idesc = inum == desc ? "" : "Mismatch";
                        strar[34] = idesc;

                        idesc = posgstn == iseries ? "" : "Mismatch";
                        strar[35] = idesc;

                        idesc = invdate == idate ? "" : "Mismatch";
                        strar[36] = idesc;
                    }
                    else
                    {
                        idesc = "";
                        strar[33] = idesc;
                        strar[34] = idesc;
                        strar[35] = idesc;
                        strar[36] = idesc;
                    }

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tinvvalsp != 0) idesc = tinvvalsp.ToString(); else idesc = "";
                    strar[37] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && ttxvalsp != 0) idesc = ttxvalsp.ToString(); else idesc = "";
                    strar[38] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tigsts != 0) idesc = tigsts.ToString(); else idesc = "";
                    strar[39] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tigstsp != 0) idesc = tigstsp.ToString(); else idesc = "";
                    strar[40] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tcgstsp != 0) idesc = tcgstsp.ToString(); else idesc = "";
                    strar[41] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tsgstsp != 0) idesc = tsgstsp.ToString(); else idesc = "";
                    strar[42] = idesc;

                    if (cstatus.Trim().Trim().ToLower() != "ok" && tcesssp != 0) idesc = tcesssp.ToString(); else idesc = "";
                    strar[43] = idesc;

                    idesc = "";
                    // The remark follows the plain layout's rule: both sides present, status not
                    // "ok", and a non-empty portal match level passed to fnMatchLevelText.
                    if (nhavGSTNRecords > 0 && nhavRecords > 0 && cstatus.Trim().Trim().ToLower() != "ok" && kindofMatch.Trim() != "")
                        idesc = fnMatchLevelText(kindofMatch);
                    strar[44] = idesc;

                    idesc = GetStatusF(cstatus, nhavGSTNRecords, nhavRecords);
                    strar[1] = idesc;
                }

                write_csvfile(strar, mpath);
                for (i = 0; i < cols; i++) strar[i] = "";
            }
        }
    }
    #endregion
}
