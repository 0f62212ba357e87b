/*
 * Writes GSTR-4A reconciliation detail reports as CSV files. One method covers credit and debit
 * notes and the other covers invoices. Each puts the taxpayer's own record of a document beside
 * the GSTN-side record and their differences. Both read year, period and filter from queryParams,
 * write four heading rows, then take each distinct party ctin from the first table and write every
 * row of the second table with that ctin. Every row is built in one reused string array whose size
 * depends on the filter: filter 3 keeps only the records columns, and any other filter adds the
 * GSTN and difference sections. The file is reset with File.Create before any write_csvfile call,
 * and the serial number runs across all parties.
 */
using System;
using System.IO;
using System.Data;
using NativeExcel;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page {
    /// <summary>
    /// Builds the note-wise report with 47 columns: 0 to 18 hold the records side, 19 to 34 the
    /// GSTN side and 35 to 46 the differences. ds must have at least two tables with a ctin column,
    /// and Table[1] must also have every column read below.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22DetailCSV_Noteratewise(DataSet ds, string mpath) {

        string k_user = "";

        // Int32.Parse throws on a missing or non-numeric value, so year, period and filter must
        // all be integers before anything is written. A period of 0 means all months.
        int myyear = Int32.Parse(queryParams["year"]);
        int myperiod = Int32.Parse(queryParams["period"]);
        string ctin = "";
        string cname = "";
        string r_title = "GSTR-4A Reconciliation Details";
        string r_subtitle = "";
        // The subtitle comes from the filter: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-4A, 4 Not in Records. Any other value leaves it empty, and the title then has no
        // brackets.
        if (Int32.Parse(queryParams["filter"]) == 1) r_subtitle = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) r_subtitle = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) r_subtitle = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) r_subtitle = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) r_subtitle = "Not in Records";
        // For example, filter 2 with period 0 gives "GSTR-4A Reconciliation Details (Matched)
        // Month : All", and the two spaces before Month are part of the text.
        if (r_subtitle.Trim() != "") r_title = r_title + " (" + r_subtitle + ")";
        if (myperiod != 0) {
            GstReporting.clspcommon clsgstr = new GstReporting.clspcommon();
            r_title += "  Month : " + clsgstr.Return_MonName(myperiod);
        }
        else r_title += "  Month : All";

        // Filter 3 lists documents found only in the records, so only the 19 records columns (0 to
        // 18) are allocated. Indexes from 19 up are written only under other filters, which keeps
        // them inside the smaller array.
        int colcnt = 47;
        if (Int32.Parse(queryParams["filter"]) == 3) colcnt = 19;

        decimal trn_tax = 0;
        decimal gstr2_tax = 0;
        decimal dif_tax = 0;
        string tmpstr = "";



        EvraNia.Coffice cc = new EvraNia.Coffice();

        // The client row gives the name for the first heading line, and sCodeNo selects the
        // client.
        DataRow drclient = cc.GetClientDetailDro("Name", sCodeNo, 0);
        string arn = drclient["Name"].ToString();
        // For year 2023 this gives "F.Y.:2023-2024", so the first line reads as the client name
        // followed by " (F.Y.:2023-2024)".
        string arn1 = "F.Y.:" + myyear.ToString() + "-" + System.Convert.ToString(myyear + 1);
        arn = arn + " (" + arn1 + ")";


        // File.Create makes the file or truncates an existing one, and the stream is closed at
        // once. Every row written below through write_csvfile therefore starts from an empty file
        // at mpath.
        FileStream fsb = File.Create(mpath);
        fsb.Close();
        string[] strarray = new string[colcnt];
        int i;
        // Each row blanks every cell before filling the ones it needs. The same array serves all
        // rows, so text left over from the previous row would otherwise show up in this one.
        for (i = 0; i < colcnt; i++) strarray[i] = "";

        strarray[0] = arn;

        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";
        strarray[0] = r_title;
        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";
        strarray[0] = "As per Records";
        // The GSTN and difference labels are written only when those columns exist.
        if (Int32.Parse(queryParams["filter"]) != 3) {
            strarray[19] = "As per GSTR-2A";
            strarray[34] = "Difference";
        }
        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";

        // Records-side headings. Cell 11 holds the total of the four tax heads, which is filled
        // only after them.
        strarray[0] = "Sr";
        strarray[1] = "Status";
        strarray[2] = "Party";
        strarray[3] = "GSTIN";
        strarray[4] = "Period";
        strarray[5] = "Note No";
        strarray[6] = "POS";
        strarray[7] = "Note Date";
        strarray[8] = "Note Type";
        strarray[9] = "Note Value";
        strarray[10] = "Taxable Value";
        strarray[11] = "TAX";
        strarray[12] = "IGST";
        strarray[13] = "CGST";
        strarray[14] = "SGST";
        strarray[15] = "CESS";
        strarray[16] = "CFS";
        strarray[17] = "RC";
        strarray[18] = "Remark";
        // The GSTN side has a Rate column (26) that the records side lacks. The difference section
        // (35 to 46) has no note type, rate, CFS or RC columns.
        if (Int32.Parse(queryParams["filter"]) != 3) {
            strarray[19] = "Period";
            strarray[20] = "Note No";
            strarray[21] = "POS";
            strarray[22] = "Note Date";
            strarray[23] = "Note Type";
            strarray[24] = "Note Value";
            strarray[25] = "Taxable Value";
            strarray[26] = "Rate";
            strarray[27] = "TAX";
            strarray[28] = "IGST";
            strarray[29] = "CGST";
            strarray[30] = "SGST";
            strarray[31] = "CESS";
            strarray[32] = "CFS";
            strarray[33] = "RC";
            strarray[34] = "Remark";
            strarray[35] = "Period";
            strarray[36] = "Note No";
            strarray[37] = "POS";
            strarray[38] = "Note Date";
            strarray[39] = "Note Value";
            strarray[40] = "Taxable Value";
            strarray[41] = "TAX";
            strarray[42] = "IGST";
            strarray[43] = "CGST";
            strarray[44] = "SGST";
            strarray[45] = "CESS";
            strarray[46] = "Remark/Matching Criteria";
        }

        write_csvfile(strarray, mpath);

        // The first six locals take the GSTN-side amounts, the next six the records amounts and
        // the last six their differences, each for CGST, cess, SGST, IGST, taxable value and
        // document value.
        decimal gsacamt = 0;
        decimal gscsamt = 0;
        decimal grsamt = 0;
        decimal gricamt = 0;
        decimal getxvl = 0;
        decimal genval = 0;

        decimal asacamt = 0;
        decimal ascsamt = 0;
        decimal arsamt = 0;
        decimal aricamt = 0;
        decimal aetxvl = 0;
        decimal aenval = 0;

        decimal atsacamt = 0;
        decimal atscsamt = 0;
        decimal atrsamt = 0;
        decimal atricamt = 0;
        decimal atetxvl = 0;
        decimal atenval = 0;

        // srno is set once for the whole report, so numbering continues from one party to the
        // next.
        int srno = 0;
        DataView dv;
        DataView dv1;
        DataTable dtdistinct;

        dv = ds.Tables[0].DefaultView;
        // ToTable(true, "ctin") keeps one row per distinct ctin of Table[0], in first-seen order.
        // Parties come from Table[0], while the documents come from Table[1].
        dtdistinct = dv.ToTable(true, "ctin");

        dv1 = ds.Tables[1].DefaultView;
        int k;
        for (k = 0; k < dtdistinct.Rows.Count; k++) {
            ctin = dtdistinct.Rows[k]["ctin"].ToString();
            // The ctin is placed in single quotes inside the filter expression. A ctin with no
            // rows in Table[1] gets an empty party name and an empty inner loop, so that party
            // writes no rows.
            dv1.RowFilter = "ctin='" + ctin + "'";
            cname = dv1.Count > 0 ? dv1[0]["cname"].ToString() : string.Empty;
            DataTable dt1 = dv1.ToTable();

            DataView dv_inv = dt1.DefaultView;
            // The party's filtered rows are copied to a table and then to a view, so the inner
            // loop goes over a fixed set in Table[1] order.
            DataView dv_invprd = dv_inv.ToTable().DefaultView;
            int j;
            int igstr2 = 0;
            int igstr1 = 0;
            string GSTR1swperiod = "";
            string tmpperiod = GSTR1swperiod;
            string tmpperiod2 = tmpperiod;
            string tmpperiod3 = tmpperiod;

            string tmpperiod4 = tmpperiod;
            string tmpperiod5 = tmpperiod;
            string tmpperiod6 = tmpperiod;
            string tmpperiod7 = tmpperiod;
            string strswperiod = tmpperiod;

            string strinvmatch = "";

            // One CSV row is written per document row. Every amount and flag is reset first, so a
            // row without GSTN data does not carry the previous row's GSTN amounts into its
            // differences.
            for (j = 0; j < dv_invprd.Count; j++) {
                srno++;
                for (i = 0; i < colcnt; i++) strarray[i] = "";
                strarray[0] = srno.ToString();
                gsacamt = 0;
                gscsamt = 0;
                grsamt = 0;
                gricamt = 0;
                getxvl = 0;
                genval = 0;

                asacamt = 0;
                ascsamt = 0;
                arsamt = 0;
                aricamt = 0;
                aetxvl = 0;
                aenval = 0;

                atsacamt = 0;
                atscsamt = 0;
                atrsamt = 0;
                atricamt = 0;
                atetxvl = 0;
                atenval = 0;



                trn_tax = 0;
                gstr2_tax = 0;
                dif_tax = 0;

                igstr2 = 0;
                igstr1 = 0;
                k_user = "";
                strinvmatch = "";
                DataRow dr1 = dv_invprd[j].Row;
                // igstr1 marks a records-side entry: it is 1 unless swperiod is blank after
                // trimming.
                igstr1 = 1;
                if (dr1["swperiod"].ToString().Trim() == "") igstr1 = 0;
                GSTR1swperiod = dr1["period"].ToString();
                tmpperiod = dr1["swperiod"].ToString();

                strarray[2] = cname;
                strarray[3] = ctin;
                tmpstr = dr1["swperiod"].ToString();
                // The period cell joins the short month of swperiod with source_year. The raw
                // swperiod is kept in tmpperiod for the later period check.
                tmpstr = getMonthshortFirstThree(tmpstr) + "," + dr1["source_year"].ToString();
                strarray[4] = tmpstr;
                tmpstr = dr1["inum"].ToString();
                strarray[5] = tmpstr;
                tmpperiod4 = dr1["inum"].ToString();
                // The POS cell shows the state name, while tmpperiod5 keeps the raw code, so the
                // later POS check compares codes, not names.
                tmpstr = gststatenamebygstcode(dr1["pos"].ToString());
                tmpperiod5 = dr1["pos"].ToString();
                strarray[6] = tmpstr;
                tmpstr = dr1["idt"].ToString();
                // A non-blank date is parsed with Convert.ToDateTime under the current culture and
                // shown as dd-MMM-yy. For example, 5 April 2023 becomes 05-Apr-23 under an English
                // culture. Text that cannot be parsed throws and stops the report.
                if (tmpstr.Trim() != "") tmpstr = System.Convert.ToDateTime(tmpstr).ToString("dd-MMM-yy");
                tmpperiod3 = tmpstr;
                strarray[7] = tmpstr;

                tmpstr = GetDebitCredit(dr1["ntty"].ToString());
                strarray[8] = tmpstr;

                tmpstr = dr1["val"].ToString();
                // CDec gives the decimal used in the difference columns, while the cell keeps the
                // raw text.
                aenval = CDec(dr1["val"].ToString());
                strarray[9] = tmpstr;

                tmpstr = dr1["txval"].ToString();
                aetxvl = CDec(dr1["txval"].ToString());
                strarray[10] = tmpstr;

                tmpstr = dr1["iamt"].ToString();
                aricamt = CDec(dr1["iamt"].ToString());
                strarray[12] = tmpstr;

                tmpstr = dr1["camt"].ToString();
                asacamt = CDec(dr1["camt"].ToString());
                strarray[13] = tmpstr;

                tmpstr = dr1["samt"].ToString();
                arsamt = CDec(dr1["samt"].ToString());
                strarray[14] = tmpstr;

                tmpstr = dr1["csamt"].ToString();
                ascsamt = CDec(dr1["csamt"].ToString());
                strarray[15] = tmpstr;

                // The TAX cell totals the four heads, e.g. IGST 0, CGST 90, SGST 90 and cess 0
                // give 180. It is set after the heads because it needs all four.
                trn_tax = aricamt + asacamt + arsamt + ascsamt;
                tmpstr = trn_tax.ToString();
                strarray[11] = tmpstr;

                //YesNo(@STRCFS)
                tmpstr = getYesNo(dr1["cfs"].ToString());
                strarray[16] = tmpstr;
                //YesNo(@STRRCHRG)
                tmpstr = getYesNo(dr1["rchrg"].ToString());
                strarray[17] = tmpstr;

                tmpstr = dr1["remark"].ToString();
                strarray[18] = tmpstr;

                strinvmatch = dr1["matchlevel_desc"].ToString();

                k_user = "";
                strinvmatch = "";

                // The GSTN section is read only when the report has those columns and swperiodGSTN
                // is non-empty. Unlike the swperiod check, this one does not trim, so a value made
                // only of spaces still counts as present.
                if (Int32.Parse(queryParams["filter"]) != 3) {
                    if (dr1["swperiodGSTN"].ToString() != "") {
                        igstr2 = 1;
                        tmpperiod2 = dr1["swperiodGSTN"].ToString();

                        tmpstr = getMonthshortFirstThree(tmpperiod2) + "," + dr1["source_year"].ToString();
                        strarray[19] = tmpstr;
                        tmpstr = dr1["inumGSTN"].ToString();
                        tmpperiod6 = tmpstr;
                        // A blank GSTN note number is written as a single space, but tmpperiod6
                        // keeps the original value for the number check.
                        if (tmpstr.Trim() == "") tmpstr = " ";
                        strarray[20] = tmpstr;
                        tmpstr = gststatenamebygstcode(dr1["posGSTN"].ToString());
                        tmpperiod7 = dr1["posGSTN"].ToString();
                        strarray[21] = tmpstr;
                        tmpstr = dr1["idtGSTN"].ToString();
                        if (tmpstr.Trim() != "") tmpstr = System.Convert.ToDateTime(tmpstr).ToString("dd-MMM-yy");
                        strswperiod = tmpstr;
                        strarray[22] = tmpstr;

                        tmpstr = GetDebitCredit(dr1["nttyGSTN"].ToString());
                        strarray[23] = tmpstr;

                        tmpstr = dr1["valGSTN"].ToString();
                        genval = CDec(dr1["valGSTN"].ToString());
                        strarray[24] = tmpstr;

                        tmpstr = dr1["txvalGSTN"].ToString();
                        getxvl = CDec(dr1["txvalGSTN"].ToString());
                        strarray[25] = tmpstr;

                        // Rate is copied as text only and is not used in any total or difference.
                        tmpstr = dr1["rateGSTN"].ToString();
                        strarray[26] = tmpstr;

                        tmpstr = dr1["iamtGSTN"].ToString();
                        gricamt = CDec(dr1["iamtGSTN"].ToString());
                        strarray[28] = tmpstr;

                        tmpstr = dr1["camtGSTN"].ToString();
                        gsacamt = CDec(dr1["camtGSTN"].ToString());
                        strarray[29] = tmpstr;

                        tmpstr = dr1["samtGSTN"].ToString();
                        grsamt = CDec(dr1["samtGSTN"].ToString());
                        strarray[30] = tmpstr;

                        tmpstr = dr1["csamtGSTN"].ToString();
                        gscsamt = CDec(dr1["csamtGSTN"].ToString());
                        strarray[31] = tmpstr;

                        // This is the same four-head total as on the records side, placed in cell
                        // 27 after the heads are read.
                        gstr2_tax = gricamt + gsacamt + grsamt + gscsamt;
                        tmpstr = gstr2_tax.ToString();
                        strarray[27] = tmpstr;

                        //YesNo(@STRCFS)
                        tmpstr = getYesNo(dr1["cfsGSTN"].ToString());
                        strarray[32] = tmpstr;
                        //YesNo(@STRRCHRG)
                        tmpstr = getYesNo(dr1["rchrgGSTN"].ToString());
                        strarray[33] = tmpstr;

                        tmpstr = dr1["remarkGSTN"].ToString();
                        strarray[34] = tmpstr;

                        // The GSTN-side match description drives both the mismatch checks and the
                        // status cell.
                        strinvmatch = dr1["matchlevel_descGSTN"].ToString();

                        tmpstr = cname;
                        strarray[2] = tmpstr;
                        tmpstr = ctin;
                        strarray[3] = tmpstr;
                    }
                }
                if (Int32.Parse(queryParams["filter"]) != 3) {
                    // Every difference is GSTN minus records: IGST 180 in GSTN and 150 in records
                    // gives 30. With no GSTN data the GSTN side stays 0, so a records IGST of 150
                    // shows as -150.
                    dif_tax = gstr2_tax - trn_tax;

                    atsacamt = gsacamt - asacamt;
                    atscsamt = gscsamt - ascsamt;
                    atrsamt = grsamt - arsamt;
                    atricamt = gricamt - aricamt;
                    atetxvl = getxvl - aetxvl;
                    atenval = genval - aenval;

                    // The four Mismatch flags are set only when both sides exist and the trimmed,
                    // lower-cased description is not ok. They compare raw periods, raw note
                    // numbers, raw POS codes and formatted dates, and a cell stays empty when the
                    // pair is equal.
                    if (igstr2 > 0 && igstr1 > 0 && strinvmatch.Trim().Trim().ToLower() != "ok") {
                        tmpstr = "";
                        if (tmpperiod2 != tmpperiod) tmpstr = "Mismatch";
                        strarray[35] = tmpstr;
                        tmpstr = "";
                        if (tmpperiod6 != tmpperiod4) tmpstr = "Mismatch";
                        strarray[36] = tmpstr;
                        tmpstr = "";
                        if (tmpperiod7 != tmpperiod5) tmpstr = "Mismatch";
                        strarray[37] = tmpstr;
                        tmpstr = "";
                        if (strswperiod != tmpperiod3) tmpstr = "Mismatch";
                        strarray[38] = tmpstr;
                    }
                    else {
                        // Otherwise all four flag cells stay empty, including every row whose
                        // match is ok.
                        tmpstr = "";
                        strarray[35] = tmpstr;
                        strarray[36] = tmpstr;
                        strarray[37] = tmpstr;
                        strarray[38] = tmpstr;
                    }

                    // Difference amounts fill cells 39 to 45 in the order value, taxable value,
                    // total tax, IGST, CGST, SGST and cess, which matches the heading row.
                    tmpstr = atenval.ToString();
                    strarray[39] = tmpstr;
                    tmpstr = atetxvl.ToString();
                    strarray[40] = tmpstr;
                    tmpstr = dif_tax.ToString();
                    strarray[41] = tmpstr;
                    tmpstr = atricamt.ToString();
                    strarray[42] = tmpstr;
                    tmpstr = atsacamt.ToString();
                    strarray[43] = tmpstr;
                    tmpstr = atrsamt.ToString();
                    strarray[44] = tmpstr;
                    tmpstr = atscsamt.ToString();
                    strarray[45] = tmpstr;
                    tmpstr = "";
                    if (igstr1 > 0 && igstr2 > 0 && strinvmatch.Trim().Trim().ToLower() != "ok" && k_user.Trim() != "") {
                        tmpstr = fnMatchLevelText(k_user);
                    }
                    strarray[46] = tmpstr;
                }
                // Status is set last because it depends on the match description and both presence
                // flags, which the GSTN block may have changed. Under filter 3, igstr2 stays 0.
                tmpstr = GetStatusF(strinvmatch, igstr2, igstr1);
                strarray[1] = tmpstr;

                // The row is written before the next iteration blanks the shared array.
                write_csvfile(strarray, mpath);

            }

        }

    }

    /// <summary>
    /// Builds the invoice-wise report the same way but with 45 columns: records in 0 to 17, GSTN in
    /// 18 to 32 and differences in 33 to 44. There is no note type column, so every later index is
    /// one lower than in the note-wise method.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format22DetailCSVratewise(DataSet ds, string mpath) {

        string k_user = "";

        // As in the note-wise method, all three query values must parse as integers.
        int myyear = Int32.Parse(queryParams["year"]);
        int myperiod = Int32.Parse(queryParams["period"]);
        string ctin = "";
        string cname = "";
        string r_title = "GSTR-4A Reconciliation Details";
        string r_subtitle = "";
        // The filters map to the same subtitles. For example, filter 4 with period 0 gives
        // "GSTR-4A Reconciliation Details (Not in Records)  Month : All".
        if (Int32.Parse(queryParams["filter"]) == 1) r_subtitle = "Partly Matched";
        if (Int32.Parse(queryParams["filter"]) == 2) r_subtitle = "Matched";
        if (Int32.Parse(queryParams["filter"]) == 5) r_subtitle = "UnMatched";
        if (Int32.Parse(queryParams["filter"]) == 3) r_subtitle = "Not in GSTR-4A";
        if (Int32.Parse(queryParams["filter"]) == 4) r_subtitle = "Not in Records";
        if (r_subtitle.Trim() != "") r_title = r_title + " (" + r_subtitle + ")";
        if (myperiod != 0) {
            GstReporting.clspcommon clsgstr = new GstReporting.clspcommon();
            r_title += "  Month : " + clsgstr.Return_MonName(myperiod);
        }
        else r_title += "  Month : All";

        // Filter 3 keeps only the 18 records columns, and indexes from 18 up are written only
        // under other filters.
        int colcnt = 45;
        if (Int32.Parse(queryParams["filter"]) == 3) colcnt = 18;

        decimal trn_tax = 0;
        decimal gstr2_tax = 0;
        decimal dif_tax = 0;
        string tmpstr = "";



        EvraNia.Coffice cc = new EvraNia.Coffice();

        DataRow drclient = cc.GetClientDetailDro("Name", sCodeNo, 0);
        string arn = drclient["Name"].ToString();
        // For year 2024 the heading suffix is "F.Y.:2024-2025".
        string arn1 = "F.Y.:" + myyear.ToString() + "-" + System.Convert.ToString(myyear + 1);
        arn = arn + " (" + arn1 + ")";


        // The file is created or truncated before any row is written, then closed so that
        // write_csvfile can work with it by path.
        FileStream fsb = File.Create(mpath);
        fsb.Close();
        string[] strarray = new string[colcnt];
        int i;
        for (i = 0; i < colcnt; i++) strarray[i] = "";

        strarray[0] = arn;

        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";
        strarray[0] = r_title;
        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";
        strarray[0] = "As per Records";
        // The GSTN label moves to cell 18 and the difference label to 32.
        if (Int32.Parse(queryParams["filter"]) != 3) {
            strarray[18] = "As per GSTR-2A";
            strarray[32] = "Difference";
        }
        write_csvfile(strarray, mpath);
        for (i = 0; i < colcnt; i++) strarray[i] = "";

        // Invoice headings: TAX at 10 again comes before the heads it totals, with IGST to cess at
        // 11 to 14.
        strarray[0] = "Sr";
        strarray[1] = "Status";
        strarray[2] = "Party";
        strarray[3] = "GSTIN";
        strarray[4] = "Period";
        strarray[5] = "Invoice No";
        strarray[6] = "POS";
        strarray[7] = "Invoice Date";
        strarray[8] = "Invoice Value";
        strarray[9] = "Taxable Value";
        strarray[10] = "TAX";
        strarray[11] = "IGST";
        strarray[12] = "CGST";
        strarray[13] = "SGST";
        strarray[14] = "CESS";
        strarray[15] = "CFS";
        strarray[16] = "RC";
        strarray[17] = "Remark";
        // The GSTN headings include Rate at 24, and the difference section starts at 33.
        if (Int32.Parse(queryParams["filter"]) != 3) {
            strarray[18] = "Period";
            strarray[19] = "Invoice No";
            strarray[20] = "POS";
            strarray[21] = "Invoice Date";
            strarray[22] = "Invoice Value";
            strarray[23] = "Taxable Value";
            strarray[24] = "Rate";
            strarray[25] = "TAX";
            strarray[26] = "IGST";
            strarray[27] = "CGST";
            strarray[28] = "SGST";
            strarray[29] = "CESS";
            strarray[30] = "CFS";
            strarray[31] = "RC";
            strarray[32] = "Remark";
            strarray[33] = "Period";
            strarray[34] = "Invoice No";
            strarray[35] = "POS";
            strarray[36] = "Invoice Date";
            strarray[37] = "Invoice Value";
            strarray[38] = "Taxable Value";
            strarray[39] = "TAX";
            strarray[40] = "IGST";
            strarray[41] = "CGST";
            strarray[42] = "SGST";
            strarray[43] = "CESS";
            strarray[44] = "Remark/Matching Criteria";
        }

        write_csvfile(strarray, mpath);

        decimal gsacamt = 0;
        decimal gscsamt = 0;
        decimal grsamt = 0;
        decimal gricamt = 0;
        decimal getxvl = 0;
        decimal genval = 0;

        decimal asacamt = 0;
        decimal ascsamt = 0;
        decimal arsamt = 0;
        decimal aricamt = 0;
        decimal aetxvl = 0;
        decimal aenval = 0;

        decimal atsacamt = 0;
        decimal atscsamt = 0;
        decimal atrsamt = 0;
        decimal atricamt = 0;
        decimal atetxvl = 0;
        decimal atenval = 0;

        // The serial number spans all parties here as well.
        int srno = 0;
        DataView dv;
        DataView dv1;
        DataTable dtdistinct;

        dv = ds.Tables[0].DefaultView;
        // Distinct ctin values of Table[0] drive the party loop, and Table[1] supplies the invoice
        // rows.
        dtdistinct = dv.ToTable(true, "ctin");

        dv1 = ds.Tables[1].DefaultView;
        int k;
        for (k = 0; k < dtdistinct.Rows.Count; k++) {
            ctin = dtdistinct.Rows[k]["ctin"].ToString();
            // Table[1] is narrowed to the current party, and a party with no rows there writes
            // nothing.
            dv1.RowFilter = "ctin='" + ctin + "'";
            cname = dv1.Count > 0 ? dv1[0]["cname"].ToString() : string.Empty;
            DataTable dt1 = dv1.ToTable();

            DataView dv_inv = dt1.DefaultView;
            DataView dv_invprd = dv_inv.ToTable().DefaultView;
            int j;
            int igstr2 = 0;
            int igstr1 = 0;
            string GSTR1swperiod = "";
            string tmpperiod = GSTR1swperiod;
            string tmpperiod2 = tmpperiod;
            string tmpperiod3 = tmpperiod;

            string tmpperiod4 = tmpperiod;
            string tmpperiod5 = tmpperiod;
            string tmpperiod6 = tmpperiod;
            string tmpperiod7 = tmpperiod;
            string strswperiod = tmpperiod;

            string strinvmatch = "";

            // Amounts and flags are reset per invoice, so GSTN values from one invoice never reach
            // the next invoice's differences.
            for (j = 0; j < dv_invprd.Count; j++) {
                srno++;
                for (i = 0; i < colcnt; i++) strarray[i] = "";
                strarray[0] = srno.ToString();
                gsacamt = 0;
                gscsamt = 0;
                grsamt = 0;
                gricamt = 0;
                getxvl = 0;
                genval = 0;

                asacamt = 0;
                ascsamt = 0;
                arsamt = 0;
                aricamt = 0;
                aetxvl = 0;
                aenval = 0;

                atsacamt = 0;
                atscsamt = 0;
                atrsamt = 0;
                atricamt = 0;
                atetxvl = 0;
                atenval = 0;



                trn_tax = 0;
                gstr2_tax = 0;
                dif_tax = 0;

                igstr2 = 0;
                igstr1 = 0;
                k_user = "";
                strinvmatch = "";
                DataRow dr1 = dv_invprd[j].Row;
                // An invoice counts as present in the records when swperiod is not blank after
                // trimming.
                igstr1 = 1;
                if (dr1["swperiod"].ToString().Trim() == "") igstr1 = 0;
                GSTR1swperiod = dr1["period"].ToString();
                tmpperiod = dr1["swperiod"].ToString();

                strarray[2] = cname;
                strarray[3] = ctin;
                tmpstr = dr1["swperiod"].ToString();
                tmpstr = getMonthshortFirstThree(tmpstr) + "," + dr1["source_year"].ToString();
                strarray[4] = tmpstr;
                tmpstr = dr1["inum"].ToString();
                strarray[5] = tmpstr;
                tmpperiod4 = dr1["inum"].ToString();
                tmpstr = gststatenamebygstcode(dr1["pos"].ToString());
                // The raw POS code and invoice number are kept for comparison, while the cells
                // show the state name and the number.
                tmpperiod5 = dr1["pos"].ToString();
                strarray[6] = tmpstr;
                tmpstr = dr1["idt"].ToString();
                // Date parsing uses the current culture and throws on text it cannot read.
                if (tmpstr.Trim() != "") tmpstr = System.Convert.ToDateTime(tmpstr).ToString("dd-MMM-yy");
                tmpperiod3 = tmpstr;
                strarray[7] = tmpstr;

                tmpstr = dr1["val"].ToString();
                aenval = CDec(dr1["val"].ToString());
                strarray[8] = tmpstr;

                tmpstr = dr1["txval"].ToString();
                aetxvl = CDec(dr1["txval"].ToString());
                strarray[9] = tmpstr;

                tmpstr = dr1["iamt"].ToString();
                aricamt = CDec(dr1["iamt"].ToString());
                strarray[11] = tmpstr;

                tmpstr = dr1["camt"].ToString();
                asacamt = CDec(dr1["camt"].ToString());
                strarray[12] = tmpstr;

                tmpstr = dr1["samt"].ToString();
                arsamt = CDec(dr1["samt"].ToString());
                strarray[13] = tmpstr;

                tmpstr = dr1["csamt"].ToString();
                ascsamt = CDec(dr1["csamt"].ToString());
                strarray[14] = tmpstr;

                // Total tax in cell 10 adds IGST, CGST, SGST and cess, e.g. 270 + 0 + 0 + 10 =
                // 280.
                trn_tax = aricamt + asacamt + arsamt + ascsamt;
                tmpstr = trn_tax.ToString();
                strarray[10] = tmpstr;

                //YesNo(@STRCFS)
                tmpstr = getYesNo(dr1["cfs"].ToString());
                strarray[15] = tmpstr;
                //YesNo(@STRRCHRG)
                tmpstr = getYesNo(dr1["rchrg"].ToString());
                strarray[16] = tmpstr;

                tmpstr = dr1["remark"].ToString();
                strarray[17] = tmpstr;

                strinvmatch = dr1["matchlevel_desc"].ToString();

                k_user = "";
                strinvmatch = "";

                if (Int32.Parse(queryParams["filter"]) != 3) {
                    // Only a non-empty swperiodGSTN, checked without trimming, sets igstr2 and
                    // fills GSTN cells 18 to 32.
                    if (dr1["swperiodGSTN"].ToString() != "") {
                        igstr2 = 1;
                        tmpperiod2 = dr1["swperiodGSTN"].ToString();

                        tmpstr = getMonthshortFirstThree(tmpperiod2) + "," + dr1["source_year"].ToString();
                        strarray[18] = tmpstr;
                        tmpstr = dr1["inumGSTN"].ToString();
                        tmpperiod6 = tmpstr;
                        // A blank GSTN invoice number becomes one space in the cell, and the raw
                        // value stays in tmpperiod6.
                        if (tmpstr.Trim() == "") tmpstr = " ";
                        strarray[19] = tmpstr;
                        tmpstr = gststatenamebygstcode(dr1["posGSTN"].ToString());
                        tmpperiod7 = dr1["posGSTN"].ToString();
                        strarray[20] = tmpstr;
                        tmpstr = dr1["idtGSTN"].ToString();
                        if (tmpstr.Trim() != "") tmpstr = System.Convert.ToDateTime(tmpstr).ToString("dd-MMM-yy");
                        strswperiod = tmpstr;
                        strarray[21] = tmpstr;

                        tmpstr = dr1["valGSTN"].ToString();
                        genval = CDec(dr1["valGSTN"].ToString());
                        strarray[22] = tmpstr;

                        tmpstr = dr1["txvalGSTN"].ToString();
                        getxvl = CDec(dr1["txvalGSTN"].ToString());
                        strarray[23] = tmpstr;

                        tmpstr = dr1["rateGSTN"].ToString();
                        strarray[24] = tmpstr;

                        tmpstr = dr1["iamtGSTN"].ToString();
                        gricamt = CDec(dr1["iamtGSTN"].ToString());
                        strarray[26] = tmpstr;

                        tmpstr = dr1["camtGSTN"].ToString();
                        gsacamt = CDec(dr1["camtGSTN"].ToString());
                        strarray[27] = tmpstr;

                        tmpstr = dr1["samtGSTN"].ToString();
                        grsamt = CDec(dr1["samtGSTN"].ToString());
                        strarray[28] = tmpstr;

                        tmpstr = dr1["csamtGSTN"].ToString();
                        gscsamt = CDec(dr1["csamtGSTN"].ToString());
                        strarray[29] = tmpstr;

                        // The GSTN total tax goes to cell 25 after its four heads are read.
                        gstr2_tax = gricamt + gsacamt + grsamt + gscsamt;
                        tmpstr = gstr2_tax.ToString();
                        strarray[25] = tmpstr;

                        //YesNo(@STRCFS)
                        tmpstr = getYesNo(dr1["cfsGSTN"].ToString());
                        strarray[30] = tmpstr;
                        //YesNo(@STRRCHRG)
                        tmpstr = getYesNo(dr1["rchrgGSTN"].ToString());
                        strarray[31] = tmpstr;

                        tmpstr = dr1["remarkGSTN"].ToString();
                        strarray[32] = tmpstr;

                        strinvmatch = dr1["matchlevel_descGSTN"].ToString();

                        tmpstr = cname;
                        strarray[2] = tmpstr;
                        tmpstr = ctin;
                        strarray[3] = tmpstr;
                    }
                }
                if (Int32.Parse(queryParams["filter"]) != 3) {
                    // Differences are again GSTN minus records, e.g. taxable value 1000 in GSTN
                    // and 1200 in records gives -200.
                    dif_tax = gstr2_tax - trn_tax;

                    atsacamt = gsacamt - asacamt;
                    atscsamt = gscsamt - ascsamt;
                    atrsamt = grsamt - arsamt;
                    atricamt = gricamt - aricamt;
                    atetxvl = getxvl - aetxvl;
                    atenval = genval - aenval;

                    // Mismatch cells 33 to 36 are checked only when both sides exist and the
                    // description is not ok.
                    if (igstr2 > 0 && igstr1 > 0 && strinvmatch.Trim().Trim().ToLower() != "ok") {
                        tmpstr = "";
                        if (tmpperiod2 != tmpperiod) tmpstr = "Mismatch";
                        strarray[33] = tmpstr;
                        tmpstr = "";
                        if (tmpperiod6 != tmpperiod4) tmpstr = "Mismatch";
                        strarray[34] = tmpstr;
                        tmpstr = "";
                        if (tmpperiod7 != tmpperiod5) tmpstr = "Mismatch";
                        strarray[35] = tmpstr;
                        tmpstr = "";
                        if (strswperiod != tmpperiod3) tmpstr = "Mismatch";
                        strarray[36] = tmpstr;
                    }
                    else {
                        tmpstr = "";
                        strarray[33] = tmpstr;
                        strarray[34] = tmpstr;
                        strarray[35] = tmpstr;
                        strarray[36] = tmpstr;
                    }

                    // Difference cells 37 to 43 follow the heading order: value, taxable value,
                    // tax, IGST, CGST, SGST and cess.
                    tmpstr = atenval.ToString();
                    strarray[37] = tmpstr;
                    tmpstr = atetxvl.ToString();
                    strarray[38] = tmpstr;
                    tmpstr = dif_tax.ToString();
                    strarray[39] = tmpstr;
                    tmpstr = atricamt.ToString();
                    strarray[40] = tmpstr;
                    tmpstr = atsacamt.ToString();
                    strarray[41] = tmpstr;
                    tmpstr = atrsamt.ToString();
                    strarray[42] = tmpstr;
                    tmpstr = atscsamt.ToString();
                    strarray[43] = tmpstr;
                    tmpstr = "";
                    if (igstr1 > 0 && igstr2 > 0 && strinvmatch.Trim().Trim().ToLower() != "ok" && k_user.Trim() != "") {
                        tmpstr = fnMatchLevelText(k_user);
                    }
                    strarray[44] = tmpstr;
                }
                // Status uses the final description and both flags, so it must come after the GSTN
                // block.
                tmpstr = GetStatusF(strinvmatch, igstr2, igstr1);
                strarray[1] = tmpstr;

                // One CSV line is written per invoice row, before the array is blanked for the
                // next one.
                write_csvfile(strarray, mpath);

            }

        }

    }
}
