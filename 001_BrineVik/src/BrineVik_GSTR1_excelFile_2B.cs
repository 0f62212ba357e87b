/*
 * Writes GSTR-2B reconciliation reports as CSV files from a DataSet whose first table mixes rows
 * with source 'soft' (own records) and 'gstn' (GSTR-2B); one method handles credit/debit notes and
 * the other invoices. Each method empties the target file and writes three heading rows plus a
 * column-heading row. It then walks parties by ctin and, within each party, each distinct invid
 * and period pair. For each pair it puts the records row on the left, the GSTR-2B row in the
 * middle and GSTR-2B minus records differences on the right. The request values year, period,
 * filter and salpha are read through QueryParams, and filter 3 drops the GSTR-2B and difference
 * blocks. A single string array, findline, is reused for every output line; it is blanked before
 * each new line is built and then passed to write_csvfile.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using NativeExcel;
using ICSharpCode.SharpZipLib.Zip;
using RTFDoc;
using EvraNia;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region "GSTR-2B Reconciliation"
    #region "CSV Format"
    /// <summary>
    /// Builds the notes layout with 46 columns: 0-18 from records (Note Type at 8), 19-33 from
    /// GSTR-2B and 34-45 for flags, differences and the match remark; with filter 3 only the first
    /// 19 exist. When a pair has several GSTR-2B rows, one line is written per GSTR-2B row, and
    /// only the first of those lines carries the serial number and the records columns.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format22DetailCSV_Note(DataSet ds, string mpath)
    {
        bool found = false;
        string mmatchlevel = "";
        // year, period and filter are parsed with int.Parse, so a non-numeric value throws before
        // the file is created.
        int myear = int.Parse(QueryParams["year"]);
        int mmonth = int.Parse(QueryParams["period"]);
        string m_ctin = "";
        string m_cname = "";
        string mtitle = "GSTR-2B Reconciliation Details";
        string mFilterOption = "";
        // The filter code picks the title suffix: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not
        // in GSTR-2B, 4 Not in Records; any other number leaves the title without a suffix.
        if (int.Parse(QueryParams["filter"]) == 1)
            mFilterOption = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            mFilterOption = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            mFilterOption = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            mFilterOption = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4)
            mFilterOption = "Not in Records";
        if (mFilterOption.Trim() != "")
            mtitle = mtitle + " (" + mFilterOption + ")";
        // Month 0 stands for the whole year and gives "Month : All"; any other number is turned
        // into text by Return_MonName.
        if (mmonth != 0)
        {
            GstReporting.clspcommon objgstrpt = new GstReporting.clspcommon();
            mtitle = mtitle + "  Month : " + objgstrpt.Return_MonName(mmonth);
        }
        else
            mtitle = mtitle + "  Month : All";
        // 19 records columns plus 27 GSTR-2B and difference columns. Every write to index 19 or
        // above sits under a filter != 3 test, so the shorter 19-slot array used for filter 3 is
        // never indexed past its end.
        int totalline = 19 + 27;
        if (int.Parse(QueryParams["filter"]) == 3)
            totalline = 19;
        // Tax totals of the line being built: records side, GSTR-2B side and their difference; all
        // three are reset for each invid/period pair.
        decimal gstr1amt15 = 0;
        decimal gstr_tottax15 = 0;
        decimal mdtottax = 0;

        string mstr = "";
        string mstr2 = "";

        // Holds matchlevel_desc, which drives the Mismatch flags, the remark and GetStatusF; for
        // filter != 3 it ends up as the GSTR-2B row's value, or blank when the pair has no GSTR-2B
        // row.
        string mmama = "";
        Coffice objcoffice = new Coffice();
        // The client name comes from the row returned for this.sCodeNo, and the year adds the
        // suffix, e.g. year 2023 gives "(F.Y.:2023-2024)".
        DataRow dr = objcoffice.GetClientDetailDro("Name", this.sCodeNo, 0);
        string mname = dr["Name"].ToString();

        string mtitle2 = "F.Y.:" + myear.ToString() + "-" + Convert.ToString((myear + 1));
        mname = mname + " (" + mtitle2 + ")";

        // File.Create creates mpath or truncates an existing file, and the stream is closed at
        // once, so the report starts from an empty file and every later write_csvfile call is
        // given only the path.
        FileStream fsi = File.Create(mpath);
        fsi.Close();

        string[] findline = new string[totalline];

        int cline = 0;
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";


        // First heading row is the client name with the financial year; the second is the title.
        findline[0] = mname;
        write_csvfile(findline, mpath);
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";
        findline[0] = mtitle;
        write_csvfile(findline, mpath);
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";
        // Banner row labelling the three blocks, each label on the first column of its block.
        findline[0] = "As per Records";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            findline[19] = "As per GSTR-2B";
            findline[34] = "Difference";
        }
        write_csvfile(findline, mpath);



        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";

        // Column headings. The difference block has no Note Type column, so 34-37 hold the period,
        // number, POS and date flags, 38-44 the amounts and 45 the remark.
        findline[0] = "Sr";
        findline[1] = "Status";
        findline[2] = "Party";
        findline[3] = "GSTIN";
        findline[4] = "Period";

        findline[5] = "Note No";
        findline[6] = "POS";
        findline[7] = "Note Date";
        findline[8] = "Note Type";
        findline[9] = "Note Value";

        findline[10] = "Taxable Value";
        findline[11] = "TAX";
        findline[12] = "IGST";
        findline[13] = "CGST";
        findline[14] = "SGST";

        findline[15] = "CESS";
        findline[16] = "CFS";
        findline[17] = "RC";
        findline[18] = "Remark";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            findline[19] = "Period";
            findline[20] = "Note No";
            findline[21] = "POS";
            findline[22] = "Note Date";
            findline[23] = "Note Type";

            findline[24] = "Note Value";
            findline[25] = "Taxable Value";
            findline[26] = "TAX";

            findline[27] = "IGST";
            findline[28] = "CGST";
            findline[29] = "SGST";


            findline[30] = "CESS";
            findline[31] = "CFS";
            findline[32] = "RC";
            findline[33] = "Remark";

            findline[34] = "Period";
            findline[35] = "Note No";
            findline[36] = "POS";
            findline[37] = "Note Date";
            findline[38] = "Note Value";

            findline[39] = "Taxable Value";
            findline[40] = "TAX";

            findline[41] = "IGST";
            findline[42] = "CGST";
            findline[43] = "SGST";


            findline[44] = "CESS";
            findline[45] = "Remark/Matching Criteria";

        }

        write_csvfile(findline, mpath);



        // mt* hold the records amounts, m2* the GSTR-2B amounts and md* the GSTR-2B minus records
        // differences of the line being built.
        decimal mtcess = 0, mtsamt = 0, mticamt = 0, mtcamt = 0, mttxval = 0, mtntval = 0;
        decimal m2cess = 0, m2samt = 0, m2icamt = 0, m2camt = 0, m2txval = 0, m2ntval = 0;
        decimal mdcess = 0, mdsamt = 0, mdicamt = 0, mdcamt = 0, mdtxval = 0, mdntval = 0;


        // serialno is declared outside the party loop, so numbering runs on across parties and
        // counts invid/period pairs, not output lines.
        int cc1 = 0, cc2 = 0, serialno = 0;
        string mfilter = "";
        mfilter = "";
        // Rows are ordered by party name then date. A salpha other than ALL keeps names starting
        // with it, e.g. "A" gives cname like 'A*', with quotes doubled inside the value.
        DataView dv = ds.Tables[0].DefaultView;
        dv.Sort = "cname,idt";
        if (QueryParams["salpha"] != null && QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        // The distinct ctin list is taken while the salpha filter is in place, so only parties
        // whose name matches the prefix are visited.
        DataTable dvctin = dv.ToTable(true, "ctin");

        // dv2 is the same DefaultView object as dv, so it keeps the cname,idt sort, and each ctin
        // filter set on it below replaces the salpha filter.
        DataView dv2 = ds.Tables[0].DefaultView;

        int cctin = 0;
        int nnctin = dvctin.Rows.Count;
        for (cctin = 0; cctin < nnctin; cctin++)
        {
            m_ctin = dvctin.Rows[cctin]["ctin"].ToString();
            dv2.RowFilter = "ctin='" + m_ctin.Replace("'", "''") + "'";

            // The party name comes from the party's first row in cname,idt order; a party with no
            // rows gets an empty name.
            m_cname = dv2.Count > 0 ? dv2[0]["cname"].ToString() : string.Empty;

            // DTC1 is a copy of the party's rows. Filtering its view by source and copying again
            // yields dvsoft and dvg, whose RowFilter can be changed for each pair without touching
            // each other or dv2.
            DataTable DTC1 = dv2.ToTable();
            DataView dvs = DTC1.DefaultView;
            dvs.RowFilter = "source = 'soft'";

            DataView dvsoft = dvs.ToTable().DefaultView;

            dvs.RowFilter = "source = 'gstn'";

            DataView dvg = dvs.ToTable().DefaultView;

            // Distinct invid and period pairs taken across both sources, so a pair found only in
            // records or only in GSTR-2B still gets a line.
            DataTable DTC = dv2.ToTable(true, new string[] { "invid", "period" });


            string m_invid = "", m_period = "";
            int m_softcount = 0, m_s2bcount = 0;

            // After both sides are read, period holds the GSTR-2B swperiod and period2 the records
            // swperiod; inum is the GSTR-2B number and inum2 the records number; fc_pos and
            // fc_date come from records, fc_pos2 and fc_date2 from GSTR-2B. These are declared per
            // party, but the flags are only set when both sides were found for the current pair.
            string period = "", fc_pos = "", fc_date = "", inum = "", inum2 = "";
            string period2 = "", fc_pos2 = "", fc_date2 = "";


            int count = DTC.Rows.Count;
            //find records
            for (cc2 = 0; cc2 < count; cc2++)
            {
                m_invid = DTC.Rows[cc2]["invid"].ToString();
                m_period = DTC.Rows[cc2]["period"].ToString();

                // invid and period are used unquoted, so both must be numeric columns. A blank
                // period is left out of the filter expression.
                mfilter = "invid = " + m_invid + (m_period.Trim() != "" ? " and period = " + m_period : "");
                // Selects the records rows of the current pair.
                dvsoft.RowFilter = mfilter;
                serialno = serialno + 1;

                for (cline = 0; cline < totalline; cline++)
                    findline[cline] = "";

                findline[0] = serialno.ToString();

                // Zeroing per pair means a missing side counts as zero. A pair with no records row
                // gets differences equal to the GSTR-2B amounts; a pair with no GSTR-2B row gets
                // the records amounts negated, e.g. records taxable 1000 gives -1000.
                mtcess = 0; mtsamt = 0; mticamt = 0; mtcamt = 0; mttxval = 0; mtntval = 0;
                m2cess = 0; m2samt = 0; m2icamt = 0; m2camt = 0; m2txval = 0; m2ntval = 0;
                mdcess = 0; mdsamt = 0; mdicamt = 0; mdcamt = 0; mdtxval = 0; mdntval = 0;
                gstr1amt15 = 0;
                gstr_tottax15 = 0;
                mdtottax = 0;

                cc1 = 0;
                m_softcount = 0;
                m_s2bcount = 0;


                mmatchlevel = "";
                mmama = "";

                // Only the first records row of the pair is used, and m_softcount is set to 1
                // however many rows match.
                if (dvsoft.Count > 0)
                {
                    DataRow dr1 = dvsoft[0].Row;

                    m_softcount = 1;

                    period = dr1["period"].ToString();
                    period2 = dr1["swperiod"].ToString();


                    findline[2] = m_cname;
                    findline[3] = m_ctin;
                    // The period column is swperiod passed through getMonthshortFirstThree,
                    // followed by a comma and source_year.
                    findline[4] = getMonthshortFirstThree(period2) + "," + dr1["source_year"].ToString() + "";

                    findline[5] = dr1["inum"].ToString();

                    inum2 = dr1["inum"].ToString();

                    findline[6] = gststatenamebygstcode(dr1["pos"].ToString());
                    fc_pos = dr1["pos"].ToString();
                    // A blank idt stays blank; otherwise it is formatted dd-MMM-yy, so 5 April
                    // 2023 becomes 05-Apr-23 in an English culture. This formatted text is what
                    // gets compared with the GSTR-2B date, and a non-blank value that
                    // Convert.ToDateTime cannot read throws.
                    mstr = dr1["idt"].ToString();
                    if (mstr.Trim() != "")
                        mstr = Convert.ToDateTime(mstr).ToString("dd-MMM-yy");
                    fc_date = mstr;
                    findline[7] = mstr;

                    mstr = GetDebitCredit(dr1["ntty"].ToString());
                    findline[8] = mstr;
                    // The raw column text goes into the CSV, while the CDec value feeds the
                    // differences.
                    mstr = dr1["val"].ToString();
                    mtntval = CDec(dr1["val"].ToString());
                    findline[9] = mstr;

                    mstr = dr1["txval"].ToString();
                    mttxval = CDec(dr1["txval"].ToString());
                    findline[10] = mstr;

                    mstr = dr1["iamt"].ToString();
                    mticamt = CDec(dr1["iamt"].ToString());
                    findline[12] = mstr;

                    mstr = dr1["camt"].ToString();
                    mtcamt = CDec(dr1["camt"].ToString());
                    findline[13] = mstr;

                    mstr = dr1["samt"].ToString();
                    mtsamt = CDec(dr1["samt"].ToString());
                    findline[14] = mstr;

                    mstr = dr1["csamt"].ToString();
                    mtcess = CDec(dr1["csamt"].ToString());
                    findline[15] = mstr;

                    // Tax is the sum of IGST, CGST, SGST and cess, e.g. 0 + 90 + 90 + 0 gives 180;
                    // it is filled after the four parts because it is computed from them.
                    gstr1amt15 = mticamt + mtcamt + mtsamt + mtcess;
                    mstr = gstr1amt15.ToString();
                    findline[11] = mstr;

                    // Reverse charge goes to column 17 and cfs to column 16, matching the heading
                    // order despite the order of these statements.
                    mstr = getYesNo(dr1["rchrg"].ToString());
                    findline[17] = mstr;

                    mstr = getYesNo(dr1["cfs"].ToString());
                    findline[16] = mstr;

                    mstr = dr1["remark"].ToString();
                    findline[18] = mstr;

                    // For filter != 3 this value is cleared below before the GSTR-2B rows are
                    // read, so the flags and status of those lines depend on the GSTR-2B
                    // description.
                    mmama = dr1["matchlevel_desc"].ToString();
                }

                found = false;

                // With filter 3 the records-only line is written as it stands, with the status
                // column left blank.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    mfilter = "invid = " + m_invid + (m_period.Trim() != "" ? " and period = " + m_period : "");
                    dvg.RowFilter = mfilter;
                    mmatchlevel = "";
                    mmama = "";

                    if (dvg.Count > 0)
                    {
                        // m_s2bcount counts every GSTR-2B row of the pair, while m_softcount is at
                        // most 1.
                        m_s2bcount = dvg.Count;

                        // Each GSTR-2B row fills columns 19-33, but its line is written only when
                        // the next row arrives (cc1 > 0) or after the loop. The cc1 > 0 block
                        // therefore finishes the previous row's line, using mmama, mmatchlevel,
                        // the m2* amounts, inum and period, which still hold that row's values
                        // because they are reassigned after the block.
                        for (cc1 = 0; cc1 < dvg.Count; cc1++)
                        {
                            DataRow dr1 = dvg[cc1].Row;

                            mstr = dr1["period"].ToString();


                            if (cc1 > 0)
                            {
                                found = true;
                                // Differences are GSTR-2B minus records: GSTR-2B taxable 1050
                                // against records 1000 gives 50. Every GSTR-2B row of the pair is
                                // measured against the same records amounts, since mt* are not
                                // cleared between those rows.
                                mdtottax = gstr_tottax15 - gstr1amt15;
                                mdntval = m2ntval - mtntval;
                                mdtxval = m2txval - mttxval;
                                mdicamt = m2icamt - mticamt;
                                mdcamt = m2camt - mtcamt;
                                mdsamt = m2samt - mtsamt;
                                mdcess = m2cess - mtcess;

                                // Flags are set only when both sides exist and the description is
                                // not "ok" (case and surrounding spaces ignored). Each is an exact
                                // text comparison, e.g. POS "27" against "27" leaves the cell
                                // blank, while dates 05-Apr-23 and 06-Apr-23 give Mismatch.
                                if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok")
                                {
                                    mstr2 = (period == period2) ? "" : "Mismatch";
                                    findline[34] = mstr2;

                                    mstr2 = (inum == inum2) ? "" : "Mismatch";
                                    findline[35] = mstr2;

                                    mstr2 = (fc_pos == fc_pos2) ? "" : "Mismatch";
                                    findline[36] = mstr2;

                                    mstr2 = (fc_date == fc_date2) ? "" : "Mismatch";
                                    findline[37] = mstr2;

                                }
                                else
                                {
                                    mstr2 = "";
                                    findline[34] = mstr2;
                                    findline[35] = mstr2;
                                    findline[36] = mstr2;
                                    findline[37] = mstr2;
                                }
                                mstr2 = (mdntval).ToString();
                                findline[38] = mstr2;

                                mstr2 = (mdtxval).ToString();
                                findline[39] = mstr2;

                                mstr2 = (mdtottax).ToString();
                                findline[40] = mstr2;


                                mstr2 = (mdicamt).ToString();
                                findline[41] = mstr2;

                                mstr2 = (mdcamt).ToString();
                                findline[42] = mstr2;

                                mstr2 = (mdsamt).ToString();
                                findline[43] = mstr2;

                                mstr2 = (mdcess).ToString();
                                findline[44] = mstr2;

                                mstr2 = "";// Remarks
                                // The remark text from fnMatchLevelText is added only when both
                                // sides exist, the description is not "ok" and the GSTR-2B row has
                                // a matchlevel.
                                if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok" && mmatchlevel.Trim() != "")
                                    mstr2 = fnMatchLevelText(mmatchlevel);
                                findline[45] = mstr2;

                                // Status is derived from the description and the counts of both
                                // sides.
                                mstr = GetStatusF(mmama, m_s2bcount, m_softcount);
                                findline[1] = mstr;

                                write_csvfile(findline, mpath);
                                // Clearing after the write means follow-on lines carry no serial
                                // number or records columns; party and GSTIN are put back at the
                                // end of the iteration.
                                for (cline = 0; cline < totalline; cline++)
                                    findline[cline] = "";
                            }
                            // Kept for the remark of this row's line, which is built on the next
                            // pass or after the loop.
                            mmatchlevel = dr1["matchlevel"].ToString();
                            period = dr1["swperiod"].ToString();
                            mstr = getMonthshortFirstThree(period) + "," + dr1["source_year"].ToString() + "";
                            findline[19] = mstr;

                            mstr = dr1["inum"].ToString();
                            inum = mstr;
                            // A blank GSTR-2B number is written as a single space, while inum
                            // keeps the blank text for the comparison with the records number.
                            if (mstr.Trim() == "")
                                mstr = " ";
                            findline[20] = mstr;

                            mstr = gststatenamebygstcode(dr1["pos"].ToString());
                            fc_pos2 = dr1["pos"].ToString();
                            findline[21] = mstr;

                            mstr = dr1["idt"].ToString();
                            if (mstr.Trim() != "")
                                mstr = Convert.ToDateTime(mstr).ToString("dd-MMM-yy");
                            fc_date2 = mstr;
                            findline[22] = mstr;

                            mstr = GetDebitCredit(dr1["ntty"].ToString());
                            findline[23] = mstr;

                            mstr = dr1["val"].ToString();
                            m2ntval = CDec(dr1["val"].ToString());
                            findline[24] = mstr;

                            mstr = dr1["txval"].ToString();
                            m2txval = CDec(dr1["txval"].ToString());
                            findline[25] = mstr;

                            mstr = dr1["iamt"].ToString();
                            m2icamt = CDec(dr1["iamt"].ToString());
                            findline[27] = mstr;

                            mstr = dr1["camt"].ToString();
                            m2camt = CDec(dr1["camt"].ToString());
                            findline[28] = mstr;

                            mstr = dr1["samt"].ToString();
                            m2samt = CDec(dr1["samt"].ToString());
                            findline[29] = mstr;

                            mstr = dr1["csamt"].ToString();
                            m2cess = CDec(dr1["csamt"].ToString());
                            findline[30] = mstr;

                            gstr_tottax15 = m2icamt + m2camt + m2samt + m2cess;
                            mstr = gstr_tottax15.ToString();
                            findline[26] = mstr;

                            mstr = getYesNo(dr1["cfs"].ToString());
                            findline[31] = mstr;

                            mstr = getYesNo(dr1["rchrg"].ToString());
                            findline[32] = mstr;

                            mstr = dr1["remark"].ToString();
                            findline[33] = mstr;

                            mmama = dr1["matchlevel_desc"].ToString();


                            // Party and GSTIN are filled from the GSTR-2B side as well, so a pair
                            // with no records row, or a follow-on line after a clear, still names
                            // the party.
                            mstr = m_cname;
                            findline[2] = mstr;

                            mstr = m_ctin;
                            findline[3] = mstr;



                        }
                    }


                    // The differences, flags and status of the last line still in findline are
                    // worked out here, whatever the number of GSTR-2B rows.
                    {
                        // With no GSTR-2B row, the m2* amounts and gstr_tottax15 are still zero,
                        // so each difference is the records amount negated, and the flags and
                        // remark stay blank because m_s2bcount is 0.
                        mdtottax = gstr_tottax15 - gstr1amt15;
                        mdntval = m2ntval - mtntval;
                        mdtxval = m2txval - mttxval;
                        mdicamt = m2icamt - mticamt;
                        mdcamt = m2camt - mtcamt;
                        mdsamt = m2samt - mtsamt;
                        mdcess = m2cess - mtcess;


                        if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok")
                        {
                            mstr2 = (period == period2) ? "" : "Mismatch";
                            findline[34] = mstr2;

                            mstr2 = (inum == inum2) ? "" : "Mismatch";
                            findline[35] = mstr2;

                            mstr2 = (fc_pos == fc_pos2) ? "" : "Mismatch";
                            findline[36] = mstr2;

                            mstr2 = (fc_date == fc_date2) ? "" : "Mismatch";
                            findline[37] = mstr2;

                        }
                        else
                        {
                            mstr2 = "";
                            findline[34] = mstr2;
                            findline[35] = mstr2;
                            findline[36] = mstr2;
                            findline[37] = mstr2;
                        }

                        mstr2 = (mdntval).ToString();
                        findline[38] = mstr2;

                        mstr2 = (mdtxval).ToString();
                        findline[39] = mstr2;

                        mstr2 = (mdtottax).ToString();
                        findline[40] = mstr2;


                        mstr2 = (mdicamt).ToString();
                        findline[41] = mstr2;

                        mstr2 = (mdcamt).ToString();
                        findline[42] = mstr2;

                        mstr2 = (mdsamt).ToString();
                        findline[43] = mstr2;

                        mstr2 = (mdcess).ToString();
                        findline[44] = mstr2;

                        mstr2 = "";
                        if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok" && mmatchlevel.Trim() != "")
                            mstr2 = fnMatchLevelText(mmatchlevel);
                        findline[45] = mstr2;

                        mstr = GetStatusF(mmama, m_s2bcount, m_softcount);
                        findline[1] = mstr;

                        write_csvfile(findline, mpath);
                    }
                }
                else
                    write_csvfile(findline, mpath);

            }
        }
    }

    /// <summary>
    /// Builds the invoice layout in the same way with 44 columns: 0-17 from records, 18-31 from
    /// GSTR-2B and 32-43 for flags, differences and remark. Neither side has a type column, so from
    /// Invoice Value onward the columns sit left of their places in the notes layout, and filter 3
    /// keeps only the first 18.
    /// </summary>
    private void print_GSTR_2B_Recon_partywise_Format22DetailCSV(DataSet ds, string mpath)
    {
        bool found = false;
        string mmatchlevel = "";
        // The three request values are parsed as integers here as well, and a non-numeric value
        // throws before the file is created.
        int myear = int.Parse(QueryParams["year"]);
        int mmonth = int.Parse(QueryParams["period"]);
        string m_ctin = "";
        string m_cname = "";
        string mtitle = "GSTR-2B Reconciliation Details";
        string mFilterOption = "";
        // Same filter codes and title suffixes as the notes report.
        if (int.Parse(QueryParams["filter"]) == 1)
            mFilterOption = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            mFilterOption = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            mFilterOption = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            mFilterOption = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4)
            mFilterOption = "Not in Records";
        if (mFilterOption.Trim() != "")
            mtitle = mtitle + " (" + mFilterOption + ")";
        // Month 0 reads as the whole year; other numbers go through Return_MonName.
        if (mmonth != 0)
        {
            GstReporting.clspcommon objgstrpt = new GstReporting.clspcommon();
            mtitle = mtitle + "  Month : " + objgstrpt.Return_MonName(mmonth);
        }
        else
            mtitle = mtitle + "  Month : All";
        // 18 records columns plus 26 GSTR-2B and difference columns. Only the guarded writes reach
        // index 18 or above, so the 18-slot array for filter 3 is enough.
        int totalline = 18 + 26;
        if (int.Parse(QueryParams["filter"]) == 3)
            totalline = 18;
        decimal gstr1amt15 = 0;
        decimal gstr_tottax15 = 0;
        decimal mdtottax = 0;

        string mstr = "";
        string mstr2 = "";

        string mmama = "";
        Coffice objcoffice = new Coffice();
        // Client name with the financial-year suffix built from the year, e.g. 2023 gives
        // F.Y.:2023-2024.
        DataRow dr = objcoffice.GetClientDetailDro("Name", this.sCodeNo, 0);
        string mname = dr["Name"].ToString();

        string mtitle2 = "F.Y.:" + myear.ToString() + "-" + Convert.ToString((myear + 1));
        mname = mname + " (" + mtitle2 + ")";

        // Creates or empties mpath before any row is written.
        FileStream fsi = File.Create(mpath);
        fsi.Close();

        string[] findline = new string[totalline];

        int cline = 0;
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";


        findline[0] = mname;
        write_csvfile(findline, mpath);
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";
        findline[0] = mtitle;
        write_csvfile(findline, mpath);
        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";
        findline[0] = "As per Records";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            // Banner positions follow this layout: GSTR-2B starts at 18 and the difference block
            // at 32.
            findline[18] = "As per GSTR-2B";
            findline[32] = "Difference";
        }
        write_csvfile(findline, mpath);



        for (cline = 0; cline < totalline; cline++)
            findline[cline] = "";

        // Column headings. In the difference block, 32-35 are the period, number, POS and date
        // flags, 36-42 the amounts and 43 the remark.
        findline[0] = "Sr";
        findline[1] = "Status";
        findline[2] = "Party";
        findline[3] = "GSTIN";
        findline[4] = "Period";

        findline[5] = "Invoice No";
        findline[6] = "POS";
        findline[7] = "Invoice Date";
        findline[8] = "Invoice Value";
        findline[9] = "Taxable Value";

        findline[10] = "TAX";
        findline[11] = "IGST";
        findline[12] = "CGST";
        findline[13] = "SGST";
        findline[14] = "CESS";

        findline[15] = "CFS";
        findline[16] = "RC";
        findline[17] = "Remark";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            findline[18] = "Period";
            findline[19] = "Invoice No";
            findline[20] = "POS";
            findline[21] = "Invoice Date";
            findline[22] = "Invoice Value";

            findline[23] = "Taxable Value";
            findline[24] = "TAX";

            findline[25] = "IGST";
            findline[26] = "CGST";
            findline[27] = "SGST";


            findline[28] = "CESS";
            findline[29] = "CFS";
            findline[30] = "RC";
            findline[31] = "Remark";

            findline[32] = "Period";
            findline[33] = "Invoice No";
            findline[34] = "POS";
            findline[35] = "Invoice Date";
            findline[36] = "Invoice Value";

            findline[37] = "Taxable Value";
            findline[38] = "TAX";

            findline[39] = "IGST";
            findline[40] = "CGST";
            findline[41] = "SGST";


            findline[42] = "CESS";
            findline[43] = "Remark/Matching Criteria";

        }

        write_csvfile(findline, mpath);



        // Amount holders for records (mt*), GSTR-2B (m2*) and their difference (md*), reset for
        // every pair.
        decimal mtcess = 0, mtsamt = 0, mticamt = 0, mtcamt = 0, mttxval = 0, mtntval = 0;
        decimal m2cess = 0, m2samt = 0, m2icamt = 0, m2camt = 0, m2txval = 0, m2ntval = 0;
        decimal mdcess = 0, mdsamt = 0, mdicamt = 0, mdcamt = 0, mdtxval = 0, mdntval = 0;


        // Serial numbers run on across parties and count pairs, not output lines.
        int cc1 = 0, cc2 = 0, serialno = 0;
        string mfilter = "";
        mfilter = "";
        // Same party-name ordering and salpha prefix filter as the notes report.
        DataView dv = ds.Tables[0].DefaultView;
        dv.Sort = "cname,idt";
        if (QueryParams["salpha"] != null && QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        DataTable dvctin = dv.ToTable(true, "ctin");

        // Shares the DefaultView with dv, so it keeps the sort, and its ctin filter replaces the
        // prefix filter once the ctin list has been taken.
        DataView dv2 = ds.Tables[0].DefaultView;

        int cctin = 0;
        int nnctin = dvctin.Rows.Count;
        for (cctin = 0; cctin < nnctin; cctin++)
        {
            m_ctin = dvctin.Rows[cctin]["ctin"].ToString();
            dv2.RowFilter = "ctin='" + m_ctin.Replace("'", "''") + "'";

            m_cname = dv2.Count > 0 ? dv2[0]["cname"].ToString() : string.Empty;

            // Two independent copies of the party's rows, one per source, so per-pair filters on
            // them do not disturb dv2.
            DataTable DTC1 = dv2.ToTable();
            DataView dvs = DTC1.DefaultView;
            dvs.RowFilter = "source = 'soft'";

            DataView dvsoft = dvs.ToTable().DefaultView;

            dvs.RowFilter = "source = 'gstn'";

            DataView dvg = dvs.ToTable().DefaultView;

            // Each distinct invid/period pair from either source gets its own serial number and at
            // least one line.
            DataTable DTC = dv2.ToTable(true, new string[] { "invid", "period" });


            string m_invid = "", m_period = "";
            int m_softcount = 0, m_s2bcount = 0;

            string period = "", fc_pos = "", fc_date = "", inum = "", inum2 = "";
            string period2 = "", fc_pos2 = "", fc_date2 = "";


            int count = DTC.Rows.Count;
            //find records
            for (cc2 = 0; cc2 < count; cc2++)
            {
                m_invid = DTC.Rows[cc2]["invid"].ToString();
                m_period = DTC.Rows[cc2]["period"].ToString();

                // Unquoted numeric filter on invid, with period added only when it is not blank.
                mfilter = "invid = " + m_invid + (m_period.Trim() != "" ? " and period = " + m_period : "");
                dvsoft.RowFilter = mfilter;
                serialno = serialno + 1;

                for (cline = 0; cline < totalline; cline++)
                    findline[cline] = "";

                findline[0] = serialno.ToString();

                // A side with no row stays at zero, so its differences equal the other side's
                // amounts, negated when GSTR-2B is the missing side.
                mtcess = 0; mtsamt = 0; mticamt = 0; mtcamt = 0; mttxval = 0; mtntval = 0;
                m2cess = 0; m2samt = 0; m2icamt = 0; m2camt = 0; m2txval = 0; m2ntval = 0;
                mdcess = 0; mdsamt = 0; mdicamt = 0; mdcamt = 0; mdtxval = 0; mdntval = 0;
                gstr1amt15 = 0;
                gstr_tottax15 = 0;
                mdtottax = 0;

                cc1 = 0;
                m_softcount = 0;
                m_s2bcount = 0;


                mmatchlevel = "";
                mmama = "";

                // Only the first records row is read, and it sets m_softcount to 1.
                if (dvsoft.Count > 0)
                {
                    DataRow dr1 = dvsoft[0].Row;

                    m_softcount = 1;

                    period = dr1["period"].ToString();
                    period2 = dr1["swperiod"].ToString();


                    findline[2] = m_cname;
                    findline[3] = m_ctin;
                    // Period text is the short month of swperiod with source_year after a comma.
                    findline[4] = getMonthshortFirstThree(period2) + "," + dr1["source_year"].ToString() + "";

                    findline[5] = dr1["inum"].ToString();

                    inum2 = dr1["inum"].ToString();

                    findline[6] = gststatenamebygstcode(dr1["pos"].ToString());
                    fc_pos = dr1["pos"].ToString();
                    // Blank dates stay blank; others become dd-MMM-yy text, which is what the date
                    // flag compares.
                    mstr = dr1["idt"].ToString();
                    if (mstr.Trim() != "")
                        mstr = Convert.ToDateTime(mstr).ToString("dd-MMM-yy");
                    fc_date = mstr;
                    findline[7] = mstr;

                    mstr = dr1["val"].ToString();
                    mtntval = CDec(dr1["val"].ToString());
                    findline[8] = mstr;

                    mstr = dr1["txval"].ToString();
                    mttxval = CDec(dr1["txval"].ToString());
                    findline[9] = mstr;

                    mstr = dr1["iamt"].ToString();
                    mticamt = CDec(dr1["iamt"].ToString());
                    findline[11] = mstr;

                    mstr = dr1["camt"].ToString();
                    mtcamt = CDec(dr1["camt"].ToString());
                    findline[12] = mstr;

                    mstr = dr1["samt"].ToString();
                    mtsamt = CDec(dr1["samt"].ToString());
                    findline[13] = mstr;

                    mstr = dr1["csamt"].ToString();
                    mtcess = CDec(dr1["csamt"].ToString());
                    findline[14] = mstr;

                    // Tax is the sum of IGST, CGST, SGST and cess, written to column 10 ahead of
                    // the four parts.
                    gstr1amt15 = mticamt + mtcamt + mtsamt + mtcess;
                    mstr = gstr1amt15.ToString();
                    findline[10] = mstr;

                    // Reverse charge goes to 16 and cfs to 15, in heading order.
                    mstr = getYesNo(dr1["rchrg"].ToString());
                    findline[16] = mstr;

                    mstr = getYesNo(dr1["cfs"].ToString());
                    findline[15] = mstr;

                    mstr = dr1["remark"].ToString();
                    findline[17] = mstr;

                    // Overwritten below when filter != 3, so flags and status then follow the
                    // GSTR-2B description.
                    mmama = dr1["matchlevel_desc"].ToString();
                }

                found = false;

                // Filter 3 writes the records-only line with no status.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    mfilter = "invid = " + m_invid + (m_period.Trim() != "" ? " and period = " + m_period : "");
                    dvg.RowFilter = mfilter;
                    mmatchlevel = "";
                    mmama = "";

                    if (dvg.Count > 0)
                    {
                        m_s2bcount = dvg.Count;

                        // The loop bound is the count taken once before the loop. Each row's line
                        // is finished and written only when the next row comes or after the loop,
                        // so the cc1 > 0 block uses the previous row's values.
                        for (cc1 = 0; cc1 < m_s2bcount; cc1++)
                        {
                            DataRow dr1 = dvg[cc1].Row;

                            mstr = dr1["period"].ToString();


                            if (cc1 > 0)
                            {
                                found = true;
                                // GSTR-2B minus records; each GSTR-2B row of the pair is compared
                                // with the same single records row.
                                mdtottax = gstr_tottax15 - gstr1amt15;
                                mdntval = m2ntval - mtntval;
                                mdtxval = m2txval - mttxval;
                                mdicamt = m2icamt - mticamt;
                                mdcamt = m2camt - mtcamt;
                                mdsamt = m2samt - mtsamt;
                                mdcess = m2cess - mtcess;

                                // Flags compare exact text and are set only when both sides exist
                                // and the description is not "ok".
                                if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok")
                                {
                                    mstr2 = (period == period2) ? "" : "Mismatch";
                                    findline[32] = mstr2;

                                    mstr2 = (inum == inum2) ? "" : "Mismatch";
                                    findline[33] = mstr2;

                                    mstr2 = (fc_pos == fc_pos2) ? "" : "Mismatch";
                                    findline[34] = mstr2;

                                    mstr2 = (fc_date == fc_date2) ? "" : "Mismatch";
                                    findline[35] = mstr2;

                                }
                                else
                                {
                                    mstr2 = "";
                                    findline[32] = mstr2;
                                    findline[33] = mstr2;
                                    findline[34] = mstr2;
                                    findline[35] = mstr2;
                                }
                
                                mstr2 = (mdntval).ToString();
                                findline[36] = mstr2;

                                mstr2 = (mdtxval).ToString();
                                findline[37] = mstr2;

                                mstr2 = (mdtottax).ToString();
                                findline[38] = mstr2;


                                mstr2 = (mdicamt).ToString();
                                findline[39] = mstr2;

                                mstr2 = (mdcamt).ToString();
                                findline[40] = mstr2;

                                mstr2 = (mdsamt).ToString();
                                findline[41] = mstr2;

                                mstr2 = (mdcess).ToString();
                                findline[42] = mstr2;

                                mstr2 = "";// Remarks
                                if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok" && mmatchlevel.Trim() != "")
                                    mstr2 = fnMatchLevelText(mmatchlevel);
                                findline[43] = mstr2;

                                mstr = GetStatusF(mmama, m_s2bcount, m_softcount);
                                findline[1] = mstr;

                                // After the write, the cleared array leaves follow-on lines
                                // without a serial number or records columns.
                                write_csvfile(findline, mpath);
                                for (cline = 0; cline < totalline; cline++)
                                    findline[cline] = "";
                            }
                            mmatchlevel = dr1["matchlevel"].ToString();
                            period = dr1["swperiod"].ToString();
                            mstr = getMonthshortFirstThree(period) + "," + dr1["source_year"].ToString() + "";
                            findline[18] = mstr;

                            mstr = dr1["inum"].ToString();
                            inum = mstr;
                            // A blank GSTR-2B invoice number is written as a single space, while
                            // the blank stays in inum for the comparison.
                            if (mstr.Trim() == "")
                                mstr = " ";
                            findline[19] = mstr;

                            mstr = gststatenamebygstcode(dr1["pos"].ToString());
                            fc_pos2 = dr1["pos"].ToString();
                            findline[20] = mstr;

                            mstr = dr1["idt"].ToString();
                            if (mstr.Trim() != "")
                                mstr = Convert.ToDateTime(mstr).ToString("dd-MMM-yy");
                            fc_date2 = mstr;
                            findline[21] = mstr;

                            mstr = dr1["val"].ToString();
                            m2ntval = CDec(dr1["val"].ToString());
                            findline[22] = mstr;

                            mstr = dr1["txval"].ToString();
                            m2txval = CDec(dr1["txval"].ToString());
                            findline[23] = mstr;

                            mstr = dr1["iamt"].ToString();
                            m2icamt = CDec(dr1["iamt"].ToString());
                            findline[25] = mstr;

                            mstr = dr1["camt"].ToString();
                            m2camt = CDec(dr1["camt"].ToString());
                            findline[26] = mstr;

                            mstr = dr1["samt"].ToString();
                            m2samt = CDec(dr1["samt"].ToString());
                            findline[27] = mstr;

                            mstr = dr1["csamt"].ToString();
                            m2cess = CDec(dr1["csamt"].ToString());
                            findline[28] = mstr;

                            gstr_tottax15 = m2icamt + m2camt + m2samt + m2cess;
                            mstr = gstr_tottax15.ToString();
                            findline[24] = mstr;

                            mstr = getYesNo(dr1["cfs"].ToString());
                            findline[29] = mstr;

                            mstr = getYesNo(dr1["rchrg"].ToString());
                            findline[30] = mstr;

                            mstr = dr1["remark"].ToString();
                            findline[31] = mstr;

                            mmama = dr1["matchlevel_desc"].ToString();


                            // Party and GSTIN come from the GSTR-2B side too, for pairs with no
                            // records row and for follow-on lines.
                            mstr = m_cname;
                            findline[2] = mstr;

                            mstr = m_ctin;
                            findline[3] = mstr;



                        }
                    }


                    // The last line still in findline gets its differences, flags and status
                    // here, whatever the number of GSTR-2B rows.
                    {
                        // Finishes the last line of the pair. With no GSTR-2B row, every
                        // difference is the records amount negated, e.g. records IGST 180 gives
                        // -180.
                        mdtottax = gstr_tottax15 - gstr1amt15;
                        mdntval = m2ntval - mtntval;
                        mdtxval = m2txval - mttxval;
                        mdicamt = m2icamt - mticamt;
                        mdcamt = m2camt - mtcamt;
                        mdsamt = m2samt - mtsamt;
                        mdcess = m2cess - mtcess;


                        // The same guard as in the loop, so a pair missing either side leaves all
                        // four flags blank.
                        if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok")
                        {
                            mstr2 = (period == period2) ? "" : "Mismatch";
                            findline[32] = mstr2;

                            mstr2 = (inum == inum2) ? "" : "Mismatch";
                            findline[33] = mstr2;

                            mstr2 = (fc_pos == fc_pos2) ? "" : "Mismatch";
                            findline[34] = mstr2;

                            mstr2 = (fc_date == fc_date2) ? "" : "Mismatch";
                            findline[35] = mstr2;

                        }
                        else
                        {
                            mstr2 = "";
                            findline[32] = mstr2;
                            findline[33] = mstr2;
                            findline[34] = mstr2;
                            findline[35] = mstr2;
                        }

                        mstr2 = (mdntval).ToString();
                        findline[36] = mstr2;

                        mstr2 = (mdtxval).ToString();
                        findline[37] = mstr2;

                        mstr2 = (mdtottax).ToString();
                        findline[38] = mstr2;


                        mstr2 = (mdicamt).ToString();
                        findline[39] = mstr2;

                        mstr2 = (mdcamt).ToString();
                        findline[40] = mstr2;

                        mstr2 = (mdsamt).ToString();
                        findline[41] = mstr2;

                        mstr2 = (mdcess).ToString();
                        findline[42] = mstr2;

                        mstr2 = "";
                        if (m_s2bcount > 0 && m_softcount > 0 && mmama.Trim().Trim().ToLower() != "ok" && mmatchlevel.Trim() != "")
                            mstr2 = fnMatchLevelText(mmatchlevel);
                        findline[43] = mstr2;

                        // Status is worked out from the last GSTR-2B description and the counts of
                        // both sides before the line is written.
                        mstr = GetStatusF(mmama, m_s2bcount, m_softcount);
                        findline[1] = mstr;

                        write_csvfile(findline, mpath);
                    }
                }
                else
                    write_csvfile(findline, mpath);

            }
        }
    }

    #endregion
    #endregion
}
