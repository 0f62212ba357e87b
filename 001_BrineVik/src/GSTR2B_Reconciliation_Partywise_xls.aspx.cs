/*
 * Builds GSTR-2B reconciliation reports for one client. Two of them are CSV-style files written
 * one line at a time through write_csvfile; the third is an Excel workbook that is either
 * downloaded or zipped and handed to the mailer. Each report reads the client name from Coffice
 * and takes its filter, year and month from QueryParams to build its title lines. The CSV methods
 * walk the first table of the DataSet party by party (ctin), then by distinct invid and period
 * pair, filling one reused string array per output line. The detail layout places the records
 * ('soft') row beside its GSTR-2B ('gstn') rows and a difference block; the other layout lists
 * GSTR-2B rows only.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using GstReporting;
using System.IO;
using System.Web.SessionState;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Writes the side-by-side detail report to the file at mpath. Each party gets a name line, a
    /// section caption line, a column-heading line, one or more lines per invoice, and a closing
    /// blank line. Columns 0–15 hold the records side, 16–29 the GSTR-2B side, and 30–41 the
    /// differences.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format2DetailNew(DataSet ds, string mpath)
    {
        bool vflag = false;
        // Filter 4 ('Not in Records') is handled entirely by the separate ...New4 method, so none
        // of the code below runs for it.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            print_GSTR_2B_Recon_partywise_Format2DetailNew4(ds, mpath);
            return;
        }
        string match_level = "";
        // int.Parse throws if year, period or filter is missing or not numeric, so the query
        // string must carry all three.
        int yr = int.Parse(QueryParams["year"]);

        int yr_of_Qtr = int.Parse(QueryParams["period"]);

        string ctin = "";
        string ctname = "";

        string Report_Desc = "GSTR-2B Reconciliation Details";

        // Filter codes map to title suffixes: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2B. Any other code leaves the title without a suffix.
        string strextra = "";
        if (int.Parse(QueryParams["filter"]) == 1) strextra = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) strextra = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) strextra = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) strextra = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) strextra = "Not in Records";
        if (strextra.Trim() != "") Report_Desc = Report_Desc + " (" + strextra + ")";
        // A period of 0 means every month; any other value is turned into a month name by
        // Return_MonName.
        if (yr_of_Qtr != 0)
        {
            clspcommon cc = new clspcommon();
            Report_Desc = Report_Desc + "  Month : " + cc.Return_MonName(yr_of_Qtr);
        }
        else Report_Desc += "  Month : All";

        // Filter 3 shows only the records side, so the line array is cut to 16 cells. Every write
        // to index 16 or above must therefore stay inside a filter != 3 test, or it would run past
        // the array.
        int no_of_cols = 42;
        if (int.Parse(QueryParams["filter"]) == 3) no_of_cols = 16;

        decimal tax = 0, totaltax = 0;
        int count = 1;

        // File.Create makes the file or empties an existing one, and Close releases the handle at
        // once. Only the path is then passed to write_csvfile for each line.
        FileStream fs = File.Create(mpath);
        fs.Close();

        int i;
        int ctr = 0;


        // One array is reused for every output line, so it is blanked before each line is filled;
        // otherwise cells from the previous line would leak into the next.
        string[] fcol = new string[no_of_cols];
        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        string txtYr = "";
        EvraNia.Coffice cn1 = new EvraNia.Coffice();
        DataRow dr1 = cn1.GetClientDetailDro("Name", sCodeNo, 0);
        string cliname = dr1["Name"].ToString();
        // For example, year 2023 gives "F.Y.:2023-2024", appended to the client name in brackets.
        string strfy = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
        cliname = cliname + " (" + strfy + ")";

        DataView dview = ds.Tables[0].DefaultView;
        // Sorting by party name and then invoice date fixes the order of parties and of invoices
        // within each party.
        dview.Sort = "cname,idt";
        // An salpha value other than ALL keeps only parties whose name starts with it. For
        // example, "A" gives cname like 'A*'. Single quotes are doubled so the filter expression
        // stays valid.
        if ((QueryParams["salpha"] != null) && (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")) dview.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // Distinct ctin values, taken in the view's sorted order, so parties appear
        // alphabetically.
        DataTable dct = dview.ToTable(true, new string[] { "ctin" });
        int nrow1 = 0, nrow2 = 0, nrow3 = 0;
        string quarter_dt = "";
        string invno = "";
        string mc_text = "";
        string filter = "";

        string Soft_period = "";
        string Soft_invno = "";
        string Soft_dt = "";
        string Soft_pos = "";
        string Gstn_period = "";
        string Gstn_invno = "";
        string Gstn_dt = "";
        string Gstn_pos = "";
        decimal Soft_inv_val = 0;
        decimal Soft_inv_taxvalue = 0;
        decimal Soft_inv_igst = 0;
        decimal Soft_inv_cgst = 0;
        decimal Soft_inv_sgst = 0;
        decimal Soft_inv_cess = 0;

        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        // The first two lines of the file are the client name with its financial year, then the
        // report title.
        fcol[0] = cliname;
        write_csvfile(fcol, mpath);

        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        fcol[0] = Report_Desc;
        write_csvfile(fcol, mpath);

        int tcnt = dct.Rows.Count;
        // DefaultView returns the same view object as dview, so the per-party filter below
        // replaces the salpha filter while keeping the sort. The party list was already copied
        // into dct before this.
        DataView dview2 = ds.Tables[0].DefaultView;
        for (nrow1 = 0; nrow1 < tcnt; nrow1++)
        {
            ctin = dct.Rows[nrow1]["ctin"].ToString();
            dview2.RowFilter = "ctin='" + ctin + "'";
            // if invoice is not in records and other columns are null hence cname is also null which causes errors on column index 16

            ctname = (dview2.Count > 0) ? dview2[0]["cname"].ToString() : string.Empty;

            for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
            // The party line puts the name and GSTIN in cell 5 and leaves every other cell empty.
            fcol[5] = ctname + " ( " + ctin + " )";
            write_csvfile(fcol, mpath);

            for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
            fcol[0] = "As per Records";
            // The section caption over the GSTR-2B and Difference blocks is written only when
            // those columns exist, that is, when filter is not 3.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if (int.Parse(QueryParams["filter"]) == 4) fcol[16] = ctname + " ( " + ctin + " )";
                else fcol[16] = "As per GSTR-2B";
                fcol[30] = "Difference";
            }
            write_csvfile(fcol, mpath);

            // Column headings for the three blocks. Records has Sr and Status, Difference has no
            // CFS or RC, and the differences block ends with Remark at 41.
            for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
            fcol[0] = "Sr";
            fcol[1] = "Status";
            fcol[2] = "Period";
            fcol[3] = "Invoice No";
            fcol[4] = "POS";
            fcol[5] = "Invoice Date";
            fcol[6] = "Invoice Value";
            fcol[7] = "Taxable Value";
            fcol[8] = "TAX";
            fcol[9] = "IGST";
            fcol[10] = "CGST";
            fcol[11] = "SGST";
            fcol[12] = "CESS";
            fcol[13] = "CFS";
            fcol[14] = "RC";
            fcol[15] = "Remark";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                fcol[16] = "Period";
                fcol[17] = "Invoice No";
                fcol[18] = "POS";
                fcol[19] = "Invoice Date";
                fcol[20] = "Invoice Value";
                fcol[21] = "Taxable Value";
                fcol[22] = "TAX";
                fcol[23] = "IGST";
                fcol[24] = "CGST";
                fcol[25] = "SGST";
                fcol[26] = "CESS";
                fcol[27] = "CFS";
                fcol[28] = "RC";
                fcol[29] = "Remark";

                fcol[30] = "Period";
                fcol[31] = "Invoice No";
                fcol[32] = "POS";
                fcol[33] = "Invoice Date";
                fcol[34] = "Invoice Value";
                fcol[35] = "Taxable Value";
                fcol[36] = "TAX";
                fcol[37] = "IGST";
                fcol[38] = "CGST";
                fcol[39] = "SGST";
                fcol[40] = "CESS";
                fcol[41] = "Remark";
            }
            write_csvfile(fcol, mpath);

            decimal GSTN_InvVal = 0, GSTN_Taxvalue = 0, GSTN_IGST = 0, GSTN_CGST = 0, GSTN_SGST = 0, GSTN_CESS = 0;
            decimal Diff_IGST = 0, Diff_CGST = 0, Diff_SGST = 0, Diff_CESS = 0;
            decimal Diff_Taxalue = 0, Diff_Tax = 0, Diff_InvVal = 0;
            // Serial numbers restart at 1 for each party.
            nrow2 = 0; nrow3 = 0; count = 0; invno = ""; quarter_dt = ""; mc_text = ""; match_level = "";

            // The party's rows are copied into a new table and split by source into two separate
            // copies. Each copy therefore keeps its own RowFilter when filtered per invoice below.
            DataView soview = dview2.ToTable().DefaultView;
            soview.RowFilter = "source = 'soft'";
            DataView soviewDtl = soview.ToTable().DefaultView;

            soview.RowFilter = "source = 'gstn'";
            DataView gstnviewDtl = soview.ToTable().DefaultView;

            DataView invnoview = dview2;
            // Distinct invid and period pairs are taken from both sources together, so an invoice
            // found on either side gets its own numbered line.
            DataTable invnodt = invnoview.ToTable(true, new string[] { "invid", "period" });

            int soft_Cnt = 0, gstn_cnt = 0;
            soft_Cnt = gstn_cnt = 0;
            Soft_period = Soft_invno = Soft_dt = Soft_pos = Gstn_period = Gstn_invno = Gstn_dt = Gstn_pos = ""; Soft_inv_val = Soft_inv_igst = Soft_inv_cgst = Soft_inv_sgst = Soft_inv_cess = Soft_inv_taxvalue = 0;
            int irowCnt = invnodt.Rows.Count;
            // One pass per invoice pair. Each pass writes at least one line, plus one extra line
            // for every GSTR-2B row after the first.
            for (i = 0; i < irowCnt; i++)
            {
                count++;
                for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
                invno = invnodt.Rows[i]["invid"].ToString();
                quarter_dt = invnodt.Rows[i]["period"].ToString();


                // invid and period are put into the filter without quotes, so both must be
                // numeric. When the period is blank, the period term is left out.
                filter = "invid = " + invno + (quarter_dt.Trim() != "" ? " and period = " + quarter_dt : "");
                // The records side is looked up by the same invid and period as the pair.
                soviewDtl.RowFilter = filter;



                fcol[0] = count.ToString();
                // All per-invoice amounts restart at zero, so a side with no row counts as 0 in
                // the differences. For example, an invoice with only a GSTR-2B row of value 500
                // shows a value difference of 500.
                GSTN_InvVal = GSTN_Taxvalue = GSTN_IGST = GSTN_CGST = GSTN_SGST = GSTN_CESS = 0;
                Diff_IGST = Diff_CGST = Diff_SGST = Diff_CESS = 0;
                Diff_InvVal = Diff_Taxalue = Diff_Tax = 0;
                tax = 0; totaltax = 0;
                Soft_inv_val = Soft_inv_igst = Soft_inv_cgst = Soft_inv_sgst = Soft_inv_cess = Soft_inv_taxvalue = 0;
                soft_Cnt = gstn_cnt = 0;   //soft and gstn records count




                // Only the first matching records row is printed; any further records rows for the
                // same pair are not shown.
                if (soviewDtl.Count > 0)
                {
                    DataRow drs_header = soviewDtl[0].Row;
                    soft_Cnt = 1; //variable to check if only GST data and no SOFT records are available
                    Soft_period = drs_header["period"].ToString();

                    // The period read into Soft_period is at once replaced by swperiod. That
                    // swperiod text is what gets compared with the GSTR-2B side's swperiod for the
                    // period mismatch flag.
                    Soft_period = drs_header["swperiod"].ToString();
                    txtYr = getMonthshortFirstThree(Soft_period) + "," + drs_header["source_year"].ToString();
                    fcol[2] = txtYr;

                    txtYr = drs_header["inum"].ToString();
                    Soft_invno = txtYr;
                    fcol[3] = txtYr;

                    // The cell shows the state name from gststatenamebygstcode, while Soft_pos
                    // keeps the raw code used in the POS comparison.
                    txtYr = gststatenamebygstcode(drs_header["pos"].ToString());
                    Soft_pos = drs_header["pos"].ToString();
                    fcol[4] = txtYr;

                    txtYr = drs_header["idt"].ToString();
                    // A non-empty date is reformatted as dd-MMM-yy before being stored. The date
                    // mismatch test therefore compares these formatted strings.
                    if (txtYr.Trim() != "") txtYr = Convert.ToDateTime(txtYr).ToString("dd-MMM-yy");
                    Soft_dt = txtYr;
                    fcol[5] = txtYr;

                    txtYr = drs_header["val"].ToString();
                    Soft_inv_val = CDec(drs_header["val"].ToString());
                    fcol[6] = txtYr;

                    txtYr = drs_header["txval"].ToString();
                    Soft_inv_taxvalue = CDec(drs_header["txval"].ToString());
                    fcol[7] = txtYr;

                    txtYr = drs_header["iamt"].ToString();
                    Soft_inv_igst = CDec(drs_header["iamt"].ToString());
                    fcol[9] = txtYr;

                    txtYr = drs_header["camt"].ToString();
                    Soft_inv_cgst = CDec(drs_header["camt"].ToString());
                    fcol[10] = txtYr;

                    txtYr = drs_header["samt"].ToString();
                    Soft_inv_sgst = CDec(drs_header["samt"].ToString());
                    fcol[11] = txtYr;

                    txtYr = drs_header["csamt"].ToString();
                    Soft_inv_cess = CDec(drs_header["csamt"].ToString());
                    fcol[12] = txtYr;

                    // Tax is the sum of the four tax heads. For example, IGST 0, CGST 90, SGST 90
                    // and CESS 0 give 180.
                    tax = Soft_inv_igst + Soft_inv_cgst + Soft_inv_sgst + Soft_inv_cess;
                    txtYr = tax.ToString();
                    fcol[8] = txtYr;


                    txtYr = getYesNo(drs_header["cfs"].ToString());
                    fcol[13] = txtYr;


                    txtYr = getYesNo(drs_header["rchrg"].ToString());
                    fcol[14] = txtYr;

                    txtYr = drs_header["remark"].ToString();
                    fcol[15] = txtYr;



                    // This description is cleared again before the GSTR-2B lookup whenever filter
                    // is not 3. Status and the 'ok' tests therefore read the GSTR-2B row's
                    // description.
                    mc_text = drs_header["matchlevel_desc"].ToString();
                }

                vflag = false;

                // The GSTR-2B side and the difference block are skipped entirely for filter 3, the
                // records-only layout.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    filter = "invid = " + invno + (quarter_dt.Trim() != "" ? " and period = " + quarter_dt : "");
                    gstnviewDtl.RowFilter = filter;
                    // match_level and mc_text are reset so values from the previous invoice cannot
                    // carry over when no GSTR-2B row matches.
                    match_level = "";
                    mc_text = "";
                    if (gstnviewDtl.Count > 0)
                    {
                        gstn_cnt = gstnviewDtl.Count;
                        nrow3 = 0;
                        // Each GSTR-2B row is written only when the next one starts, or after the
                        // loop. With three rows A, B and C: row A fills cells 16–29. At B, the
                        // differences against A are added and the records+A line is written; B is
                        // filled. At C, B is written alone and C is filled. The final write after
                        // the loop prints C.
                        for (nrow3 = 0; nrow3 < gstnviewDtl.Count; nrow3++)
                        {
                            DataRow drs_detail = gstnviewDtl[nrow3].Row;
                            // Reaching a second row sets vflag, so the no-difference path after
                            // the loop only writes the pending last row.
                            if (nrow3 > 0)
                            {
                                vflag = true;
                                //Print Total Row / Difference row
                                if (nrow3 == 1)
                                {
                                    // Differences are GSTR-2B minus records and use only the first
                                    // GSTR-2B row's amounts. For example, values 1180 against 1000
                                    // give 180.
                                    Diff_Tax = totaltax - tax;
                                    Diff_InvVal = GSTN_InvVal - Soft_inv_val;
                                    Diff_Taxalue = GSTN_Taxvalue - Soft_inv_taxvalue;
                                    Diff_IGST = GSTN_IGST - Soft_inv_igst;
                                    Diff_CGST = GSTN_CGST - Soft_inv_cgst;
                                    Diff_SGST = GSTN_SGST - Soft_inv_sgst;
                                    Diff_CESS = GSTN_CESS - Soft_inv_cess;
                                    if (int.Parse(QueryParams["filter"]) != 3)
                                    {
                                        // Field mismatch flags are shown only when both sides
                                        // exist and the match description is not 'ok'. The
                                        // comparison ignores case and surrounding spaces.
                                        if ((gstn_cnt > 0) && (soft_Cnt > 0) && (mc_text.Trim().Trim().ToLower() != "ok"))
                                        {
                                            txtYr = Gstn_period == Soft_period ? "" : "Mismatch";
                                            fcol[30] = txtYr;
                                            txtYr = Gstn_invno == Soft_invno ? "" : "Mismatch";
                                            fcol[31] = txtYr;
                                            txtYr = Gstn_pos == Soft_pos ? "" : "Mismatch";
                                            fcol[32] = txtYr;
                                            txtYr = Gstn_dt == Soft_dt ? "" : "Mismatch";
                                            fcol[33] = txtYr;
                                        }
                                        else
                                        {
                                            txtYr = "";
                                            fcol[30] = txtYr;
                                            fcol[31] = txtYr;
                                            fcol[32] = txtYr;
                                            fcol[33] = txtYr;
                                        }

                                        // Each amount difference is printed only when the match is
                                        // not 'ok' and the difference is non-zero; otherwise the
                                        // cell stays empty.
                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_InvVal != 0))
                                            txtYr = Diff_InvVal.ToString();
                                        else
                                            txtYr = "";
                                        fcol[34] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_Taxalue != 0))
                                            txtYr = Diff_Taxalue.ToString();
                                        else
                                            txtYr = "";
                                        fcol[35] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_Tax != 0))
                                            txtYr = Diff_Tax.ToString();
                                        else
                                            txtYr = "";
                                        fcol[36] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_IGST != 0))
                                            txtYr = Diff_IGST.ToString();
                                        else
                                            txtYr = "";
                                        fcol[37] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_CGST != 0))
                                            txtYr = Diff_CGST.ToString();
                                        else
                                            txtYr = "";
                                        fcol[38] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_SGST != 0))
                                            txtYr = Diff_SGST.ToString();
                                        else
                                            txtYr = "";
                                        fcol[39] = txtYr;

                                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_CESS != 0))
                                            txtYr = Diff_CESS.ToString();
                                        else
                                            txtYr = "";
                                        fcol[40] = txtYr;

                                        txtYr = "";
                                        // The match-level text needs both sides present, a
                                        // non-'ok' match and a non-empty matchlevel taken from the
                                        // first GSTR-2B row.
                                        if ((gstn_cnt > 0) && (soft_Cnt > 0) && (mc_text.Trim().Trim().ToLower() != "ok") && (match_level.Trim() != ""))
                                            txtYr = fnMatchLevelText(match_level);
                                        fcol[41] = txtYr;

                                        // Status is derived from the match description and from
                                        // whether each side had rows.
                                        txtYr = GetStatusF(mc_text, gstn_cnt, soft_Cnt);
                                        fcol[1] = txtYr;
                                    }
                                }

                                // Writes the line built so far: the records side, the first
                                // GSTR-2B row and the differences at row 1; a lone GSTR-2B row at
                                // later rows.
                                write_csvfile(fcol, mpath);

                                // Blanked so the next GSTR-2B row starts a line with empty records
                                // and difference cells.
                                for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
                            }
                            // The first GSTR-2B row supplies the period and the match level used
                            // for this invoice.
                            if (nrow3 == 0)
                            {
                                quarter_dt = drs_detail["period"].ToString();
                                match_level = drs_detail["matchlevel"].ToString();
                            }

                            // Gstn_period is reassigned on every row. The comparison at row 1 runs
                            // before this line, so it still sees the first row's value.
                            Gstn_period = drs_detail["swperiod"].ToString();
                            txtYr = getMonthshortFirstThree(Gstn_period) + "," + drs_detail["source_year"].ToString();
                            fcol[16] = txtYr;

                            txtYr = drs_detail["inum"].ToString();
                            // The invoice number, POS, date and amounts used in comparisons are
                            // captured from the first GSTR-2B row only; later rows are printed but
                            // not compared.
                            if (nrow3 == 0) Gstn_invno = txtYr;
                            fcol[17] = txtYr;

                            txtYr = gststatenamebygstcode(drs_detail["pos"].ToString());
                            if (nrow3 == 0) Gstn_pos = drs_detail["pos"].ToString();
                            fcol[18] = txtYr;

                            txtYr = drs_detail["idt"].ToString();
                            if (txtYr.Trim() != "") txtYr = Convert.ToDateTime(txtYr).ToString("dd-MMM-yy");
                            if (nrow3 == 0) Gstn_dt = txtYr;
                            fcol[19] = txtYr;

                            txtYr = drs_detail["val"].ToString();
                            if (nrow3 == 0) GSTN_InvVal = CDec(drs_detail["val"].ToString());
                            fcol[20] = txtYr;

                            txtYr = drs_detail["txval"].ToString();
                            if (nrow3 == 0) GSTN_Taxvalue = CDec(drs_detail["txval"].ToString());
                            fcol[21] = txtYr;

                            txtYr = drs_detail["iamt"].ToString();
                            if (nrow3 == 0) GSTN_IGST = CDec(drs_detail["iamt"].ToString());
                            fcol[23] = txtYr;

                            txtYr = drs_detail["camt"].ToString();
                            if (nrow3 == 0) GSTN_CGST = CDec(drs_detail["camt"].ToString());
                            fcol[24] = txtYr;

                            txtYr = drs_detail["samt"].ToString();
                            if (nrow3 == 0) GSTN_SGST = CDec(drs_detail["samt"].ToString());
                            fcol[25] = txtYr;

                            txtYr = drs_detail["csamt"].ToString();
                            if (nrow3 == 0) GSTN_CESS = CDec(drs_detail["csamt"].ToString());
                            fcol[26] = txtYr;

                            // totaltax is fixed by the first GSTR-2B row. Each line in the group
                            // prints its own tax sum.
                            if (nrow3 == 0) totaltax = GSTN_IGST + GSTN_CGST + GSTN_SGST + GSTN_CESS;
                            // Each GSTR-2B line prints the tax of its own row, while totaltax
                            // stays at the first row's sum for the difference.
                            txtYr = (CDec(drs_detail["iamt"].ToString()) + CDec(drs_detail["camt"].ToString()) + CDec(drs_detail["samt"].ToString()) + CDec(drs_detail["csamt"].ToString())).ToString();
                            fcol[22] = txtYr;

                            txtYr = getYesNo(drs_detail["cfs"].ToString());
                            fcol[27] = txtYr;


                            txtYr = getYesNo(drs_detail["rchrg"].ToString());
                            fcol[28] = txtYr;

                            txtYr = drs_detail["remark"].ToString();
                            fcol[29] = txtYr;

                            // The description is updated on every row, so the one used at row 1
                            // belongs to the first GSTR-2B row.
                            mc_text = drs_detail["matchlevel_desc"].ToString();

                        }
                    }
                }

                // Taken when there were zero or one GSTR-2B rows. The single line then carries the
                // records side, any GSTR-2B row and the differences together.
                if (!vflag)
                {
                    //Print Total Row / Difference row
                    Diff_Tax = totaltax - tax;
                    // With no GSTR-2B row, every GSTR-2B amount is 0, so each difference is the
                    // records amount negated. For example, a records value of 1000 gives -1000.
                    Diff_InvVal = GSTN_InvVal - Soft_inv_val;
                    Diff_Taxalue = GSTN_Taxvalue - Soft_inv_taxvalue;
                    Diff_IGST = GSTN_IGST - Soft_inv_igst;
                    Diff_CGST = GSTN_CGST - Soft_inv_cgst;
                    Diff_SGST = GSTN_SGST - Soft_inv_sgst;
                    Diff_CESS = GSTN_CESS - Soft_inv_cess;
                    // With filter 3 the differences are computed but not placed in any cell, since
                    // the array has no columns past 15.
                    if (int.Parse(QueryParams["filter"]) != 3)
                    {
                        // Same display rules as the row-1 block in the loop: flags need both sides
                        // and a non-'ok' match; amounts need a non-'ok' match and a non-zero
                        // difference.
                        if ((gstn_cnt > 0) && (soft_Cnt > 0) && (mc_text.Trim().Trim().ToLower() != "ok"))
                        {
                            txtYr = Gstn_period == Soft_period ? "" : "Mismatch";
                            fcol[30] = txtYr;
                            txtYr = Gstn_invno == Soft_invno ? "" : "Mismatch";
                            fcol[31] = txtYr;
                            txtYr = Gstn_pos == Soft_pos ? "" : "Mismatch";
                            fcol[32] = txtYr;
                            txtYr = Gstn_dt == Soft_dt ? "" : "Mismatch";
                            fcol[33] = txtYr;
                        }
                        else
                        {
                            txtYr = "";
                            fcol[30] = txtYr;
                            fcol[31] = txtYr;
                            fcol[32] = txtYr;
                            fcol[33] = txtYr;
                        }

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_InvVal != 0))
                            txtYr = Diff_InvVal.ToString();
                        else
                            txtYr = "";
                        fcol[34] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_Taxalue != 0))
                            txtYr = Diff_Taxalue.ToString();
                        else
                            txtYr = "";
                        fcol[35] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_Tax != 0))
                            txtYr = Diff_Tax.ToString();
                        else
                            txtYr = "";
                        fcol[36] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_IGST != 0))
                            txtYr = Diff_IGST.ToString();
                        else
                            txtYr = "";
                        fcol[37] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_CGST != 0))
                            txtYr = Diff_CGST.ToString();
                        else
                            txtYr = "";
                        fcol[38] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_SGST != 0))
                            txtYr = Diff_SGST.ToString();
                        else
                            txtYr = "";
                        fcol[39] = txtYr;

                        if ((mc_text.Trim().Trim().ToLower() != "ok") && (Diff_CESS != 0))
                            txtYr = Diff_CESS.ToString();
                        else
                            txtYr = "";
                        fcol[40] = txtYr;

                        txtYr = "";
                        if ((gstn_cnt > 0) && (soft_Cnt > 0) && (mc_text.Trim().Trim().ToLower() != "ok") && (match_level.Trim() != ""))
                            txtYr = fnMatchLevelText(match_level);
                        fcol[41] = txtYr;

                        txtYr = GetStatusF(mc_text, gstn_cnt, soft_Cnt);
                        fcol[1] = txtYr;
                    }

                    // Writes the invoice's single line.
                    write_csvfile(fcol, mpath);
                }

                else
                {
                    // When several GSTR-2B rows were found, this writes the last of them, which
                    // the loop filled but did not yet write.
                    write_csvfile(fcol, mpath);
                }

            }

            // A blank line separates one party's block from the next.
            for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
            write_csvfile(fcol, mpath);

        }
    }



    /// <summary>
    /// Writes a flat listing of GSTR-2B rows only, with 17 columns. Each line carries party name
    /// and GSTIN, and there are no records or difference columns. The title block matches the
    /// detail report.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format222DetailCSV(DataSet ds, string mpath)
    {
        // Like the detail report, this throws if year, period or filter is missing or not numeric.
        int yr = int.Parse(QueryParams["year"]);
        int yr_of_Qtr = int.Parse(QueryParams["period"]);

        string ctin = "";
        string ctname = "";

        string Report_Desc = "GSTR-2B Reconciliation Details";
        string strextra = "";
        if (int.Parse(QueryParams["filter"]) == 1) strextra = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) strextra = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) strextra = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) strextra = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) strextra = "Not in Records";
        if (strextra.Trim() != "") Report_Desc = Report_Desc + " (" + strextra + ")";
        if (yr_of_Qtr != 0)
        {
            clspcommon cc = new clspcommon();
            Report_Desc = Report_Desc + "  Month : " + cc.Return_MonName(yr_of_Qtr);
        }
        else Report_Desc += "  Month : All";


        // Columns: Sr, period, invoice no, POS, party, GSTIN, date, value, taxable value, tax,
        // four tax heads, CFS, RC and remark.
        int no_of_cols = 17;
        decimal tax = 0;
        string txtYr = "";
        int count = 0;


        EvraNia.Coffice cn1 = new EvraNia.Coffice();
        DataRow dr1 = cn1.GetClientDetailDro("Name", sCodeNo, 0);
        string cliname = dr1["Name"].ToString();
        string strfy = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);
        cliname = cliname + " (" + strfy + ")";

        // Creates or empties the target file before the first line is written.
        FileStream fs = File.Create(mpath);
        fs.Close();

        int ctr = 0;


        string[] fcol = new string[no_of_cols];
        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        fcol[0] = cliname;
        write_csvfile(fcol, mpath);

        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        fcol[0] = Report_Desc;
        write_csvfile(fcol, mpath);


        // A single caption line, since only the GSTR-2B side is listed.
        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        fcol[0] = "As per GSTR-2B";
        write_csvfile(fcol, mpath);

        for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
        fcol[0] = "Sr";
        fcol[1] = "Period";
        fcol[2] = "Invoice No";
        fcol[3] = "POS";
        fcol[4] = "Party";
        fcol[5] = "GSTIN";
        fcol[6] = "Invoice Date";
        fcol[7] = "Invoice Value";
        fcol[8] = "Taxable Value";
        fcol[9] = "TAX";
        fcol[10] = "IGST";
        fcol[11] = "CGST";
        fcol[12] = "SGST";
        fcol[13] = "CESS";
        fcol[14] = "CFS";
        fcol[15] = "RC";
        fcol[16] = "Remark/Matching Criteria";
        write_csvfile(fcol, mpath);

        decimal IGST = 0, CGST = 0, SGST = 0, CESS = 0;
        int nrow1 = 0, nrow2 = 0, nrow3 = 0;
        DataRow[] fd = null;
        string invno = "";
        invno = "";
        fd = null;
        DataView dview = ds.Tables[0].DefaultView;
        dview.Sort = "cname,idt";
        // The same party-name prefix filter as the detail report; "ALL" or a missing salpha keeps
        // every party.
        if ((QueryParams["salpha"] != null) && (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")) dview.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // Distinct parties in name order, taken before the view's filter is changed below.
        DataTable dct = dview.ToTable(true, new string[] { "ctin" }); ;
        DataRow[] dr_ctname = null;


        for (nrow1 = 0; nrow1 < dct.Rows.Count; nrow1++)
        {
            ctin = dct.Rows[nrow1]["ctin"].ToString();
            // Select runs against the table, not the view, so the party name lookup ignores the
            // view's current filter.
            dr_ctname = ds.Tables[0].Select("ctin='" + ctin + "'", "");
            if (dr_ctname.Length > 0)
                ctname = dr_ctname[0]["cname"].ToString();
            else
                ctname = "";
            // This is again the table's shared DefaultView; setting the GSTIN filter here replaces
            // the salpha filter, after dct has already been built.
            DataView dview2 = ds.Tables[0].DefaultView;
            dview2.RowFilter = "ctin='" + ctin + "'";

            // Pairs come from both sources, but only pairs with GSTR-2B rows produce lines.
            DataTable inv = dview2.ToTable(true, new string[] { "invid", "period" });

            string invno1 = "";
            string period1 = "";
            string swperiod1 = "";
            for (nrow2 = 0; nrow2 < inv.Rows.Count; nrow2++)
            {
                invno1 = inv.Rows[nrow2]["invid"].ToString();
                period1 = inv.Rows[nrow2]["period"].ToString();
                // The serial number runs across all parties and is advanced even when the pair has
                // no GSTR-2B row. Such a pair uses a number without writing a line.
                count++;
                for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
                fcol[0] = count.ToString();

                IGST = CGST = SGST = CESS = 0;
                tax = 0;
                invno = "";
                string filter = "";
                // The period term is dropped when the period is blank. invid and period are placed
                // without quotes, so both must be numeric.
                if (period1.Trim() != "") filter = "invid = " + invno1 + " and period = " + period1 + " and source = 'gstn' and ctin = '" + ctin + "'";
                else filter = "invid = " + invno1 + " and source = 'gstn' and ctin = '" + ctin + "'";

                // An empty sort string leaves the matching rows in the table's own order.
                fd = ds.Tables[0].Select(filter, "");
                if (fd.Length > 0)
                {
                    nrow3 = 0;
                    for (nrow3 = 0; nrow3 < fd.Length; nrow3++)
                    {
                        // Only the first row of a pair keeps its Sr cell; later rows of the same
                        // invoice start from a fully blank line.
                        if (nrow3 > 0)
                        {
                            for (ctr = 0; ctr < no_of_cols; ctr++) fcol[ctr] = "";
                        }

                        string period = fd[nrow3]["period"].ToString();
                        string match_level = fd[nrow3]["matchlevel"].ToString();

                        swperiod1 = fd[nrow3]["swperiod"].ToString();
                        txtYr = getMonthshortFirstThree(swperiod1) + "," + fd[nrow3]["source_year"].ToString();
                        fcol[1] = txtYr;



                        txtYr = fd[nrow3]["inum"].ToString();
                        // An empty invoice number is written as a single space rather than an
                        // empty cell.
                        if (txtYr.Trim() == "") txtYr = " ";
                        fcol[2] = txtYr;


                        // The cell shows the state name derived from the raw POS code.
                        txtYr = gststatenamebygstcode(fd[nrow3]["pos"].ToString());
                        string pos = fd[nrow3]["pos"].ToString();
                        fcol[3] = txtYr;


                        txtYr = ctname;
                        fcol[4] = txtYr;


                        txtYr = ctin;
                        fcol[5] = txtYr;


                        txtYr = fd[nrow3]["idt"].ToString();
                        // Non-empty dates are reformatted as dd-MMM-yy.
                        if (txtYr.Trim() != "") txtYr = Convert.ToDateTime(txtYr).ToString("dd-MMM-yy");
                        fcol[6] = txtYr;


                        txtYr = fd[nrow3]["val"].ToString();
                        decimal invval = CDec(fd[nrow3]["val"].ToString());
                        fcol[7] = txtYr;


                        txtYr = fd[nrow3]["txval"].ToString();
                        decimal invtaxval = CDec(fd[nrow3]["txval"].ToString());
                        fcol[8] = txtYr;


                        txtYr = fd[nrow3]["iamt"].ToString();
                        IGST = CDec(fd[nrow3]["iamt"].ToString());
                        fcol[10] = txtYr;


                        txtYr = fd[nrow3]["camt"].ToString();
                        CGST = CDec(fd[nrow3]["camt"].ToString());
                        fcol[11] = txtYr;


                        txtYr = fd[nrow3]["samt"].ToString();
                        SGST = CDec(fd[nrow3]["samt"].ToString());
                        fcol[12] = txtYr;


                        txtYr = fd[nrow3]["csamt"].ToString();
                        CESS = CDec(fd[nrow3]["csamt"].ToString());
                        fcol[13] = txtYr;


                        // The tax cell is the sum of the four heads of this row. For example, IGST
                        // 180 with no CGST, SGST or CESS gives 180.
                        tax = IGST + CGST + SGST + CESS;
                        txtYr = tax.ToString();
                        fcol[9] = txtYr;



                        txtYr = getYesNo(fd[nrow3]["cfs"].ToString());
                        fcol[14] = txtYr;

                        txtYr = getYesNo(fd[nrow3]["rchrg"].ToString());
                        fcol[15] = txtYr;

                        txtYr = fd[nrow3]["remark"].ToString();
                        fcol[16] = txtYr;

                        string mc_text = fd[nrow3]["matchlevel_desc"].ToString();

                        // One output line per GSTR-2B row.
                        write_csvfile(fcol, mpath);

                    }
                }
            }
        }
    }



    /// <summary>
    /// Builds the party-wise reconciliation workbook with two sheets, invoices and notes. It then
    /// either streams the workbook to the browser or zips it and passes it to the mailer through
    /// the session.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise()
    {
        string nature = "b2b";
        // Without a nature parameter the original B2B and CDN sections are used.
        if (QueryParams["nature"] != null) nature = QueryParams["nature"].ToString();

        EvraNia.Coffice cn1 = new EvraNia.Coffice();
        DataRow dr1 = cn1.GetClientDetailDro("Name", sCodeNo, 0);
        string cliname = dr1["Name"].ToString();


        bool sendmail = false;
        // Any sendmail value, even an empty one, switches to the mail path.
        if (QueryParams["sendmail"] != null) sendmail = true;

        int yr = int.Parse(QueryParams["year"]);

        int yr_of_Qtr = int.Parse(QueryParams["period"]);

        NativeExcel.IWorkbook wk;
        // The workbook is created here and filled by two calls to
        // print_GSTR_2B_Recon_partywise_Details, one per sheet.
        wk = NativeExcel.Factory.CreateWorkbook();
        string Report_Desc = "GSTR-2B Reconciliation Summary";
        string strextra = "";
        if (int.Parse(QueryParams["filter"]) == 1) strextra = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) strextra = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) strextra = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) strextra = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) strextra = "Not in Records";
        if (strextra.Trim() != "") Report_Desc = Report_Desc + " (" + strextra + ")";
        if (yr_of_Qtr != 0)
        {
            clspcommon cc = new clspcommon();
            Report_Desc = Report_Desc + "  Month : " + cc.Return_MonName(yr_of_Qtr);
        }
        else Report_Desc += "  Month : All";

        string strfy = "F.Y.:" + yr.ToString() + "-" + Convert.ToString(yr + 1);

        if (wk != null)
        {
            // b2b or cdn (any case, trimmed) selects the original invoice and note sections; every
            // other nature selects the amended b2ba and cdna sections.
            if (nature.Trim().ToLower() == "b2b" || nature.Trim().ToLower() == "cdn")
            {
                print_GSTR_2B_Recon_partywise_Details(ref wk, 1, "invoice", "b2b");
                print_GSTR_2B_Recon_partywise_Details(ref wk, 2, "note", "cdn");
            }
            else
            {
                print_GSTR_2B_Recon_partywise_Details(ref wk, 1, "invoice", "b2ba");
                print_GSTR_2B_Recon_partywise_Details(ref wk, 2, "note", "cdna");
            }

            if (!sendmail)
            {
                var xlstream11 = new MemoryStream();
                // xlExcel8 saves in the Excel 97–2003 .xls binary format. The stream is then
                // copied into a byte array of exactly its length.
                wk.SaveAs(xlstream11, NativeExcel.XlFileFormat.xlExcel8);
                byte[] documentbytesLat = new byte[xlstream11.Length];
                xlstream11.Position = 0;
                xlstream11.Read(documentbytesLat, 0, (int)xlstream11.Length);
                xlstream11.Close();


                NameValueCollection nvc = new NameValueCollection(Request.Params);
                // The whole workbook is kept as Base64 text in a hidden field.
                hdnExcelData.Value = Convert.ToBase64String(documentbytesLat);

                // When UtilInstal is "1", the response body is just that Base64 text. Response.End
                // stops any further page processing.
                if (UtilInstal == "1")
                {
                    Response.Clear();
                    Response.Write(hdnExcelData.Value);
                    Response.End();
                    return;
                }
                // Otherwise the workbook is saved again, directly to the output stream, as an
                // attachment named tmp1.xls; no file format is passed to this SaveAs.
                string tmpFile = "tmp1.xls";
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + tmpFile);
                wk.SaveAs(Response.OutputStream);
                Response.End();
                return;
            }
            else
            {
                // The temporary zip lives under the application's BrineVik folder, named with a
                // 32-digit GUID.
                string rpath = Server.MapPath("~/BrineVik"); ;
                string GST_zip = System.IO.Path.Combine(rpath, "GSTR_2B_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                // The zip path is unique under the application folder, so two mail requests running
                // at the same time do not share one file.
                if (File.Exists(GST_zip))
                    File.Delete(GST_zip);
                var xlstream11 = new MemoryStream();
                wk.SaveAs(xlstream11, NativeExcel.XlFileFormat.xlExcel8);
                byte[] documentbytesLat = new byte[xlstream11.Length];
                xlstream11.Position = 0;
                xlstream11.Read(documentbytesLat, 0, (int)xlstream11.Length);
                xlstream11.Close();
                // Copy buffer for moving the workbook bytes into the zip entry 4096 bytes at a
                // time.
                byte[] inBuf1 = new byte[4096];

                MemoryStream returnValue = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s;
                s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(returnValue);
                // Level 9 is the highest compression level for the zip stream.
                s.SetLevel(9);
                MemoryStream memoetr = new MemoryStream(documentbytesLat);
                memoetr.Position = 0;
                // The archive holds one entry, GSTR_2B_PARTYWISE.xls, with the Excel 97–2003
                // bytes.
                s.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_2B_PARTYWISE.xls"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(memoetr, s, inBuf1);
                s.CloseEntry();
                s.Finish();
                // GetBuffer returns the whole internal buffer, which can be longer than the data.
                // Trimming Capacity to Length first makes the buffer hold only the zip bytes.
                returnValue.Capacity = (int)returnValue.Length;
                returnValue.Position = 0;
                byte[] docbytes = returnValue.GetBuffer();
                File.WriteAllBytes(GST_zip, docbytes);

                // The zip is read back from disk and the file removed, so documentbytesLat now
                // holds the archive rather than the workbook.
                documentbytesLat = File.ReadAllBytes(GST_zip);
                File.Delete(GST_zip);

                // The mail subject uses the company name and the body repeats the report title and
                // financial year.
                EvraNia.CoMailer.MailUtil obm = new EvraNia.CoMailer.MailUtil(sCodeNo);
                obm.Subject = getCompname(sCodeNo) + " : Please find GSTR2B Reconciliation Summary Partywise";
                obm.Header = "Dear Sir/Madam,";

                string Body = " Please Check " + Report_Desc + " " + strfy;
                obm.Body = Body;

                obm.Footer = "By BrineVik";
                // The zip is attached as GSTR2B_ReconciliationSummaryPartywise.zip.
                obm.AddFile(documentbytesLat, "GSTR2B_ReconciliationSummaryPartywise.zip");
                obm.MailFrom = "BrineVik";


                // The mailer is stored in Session under Co_Mail before the redirect. The page
                // implements IRequiresSessionState, which gives it read and write access to
                // session state.
                Session["Co_Mail"] = obm;
                obm.Redirect("~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR2B_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }
}
