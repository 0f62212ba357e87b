/*
 * Turns a GSTR-4A reconciliation dataset into a party-wise CSV report, and fetches that dataset
 * from a stored procedure. Reconciliation_SummaryPartyWise runs the procedure with the year,
 * period, filter and supply-type query values, and returns a DataSet whose first table is named
 * GSTR4A, or null on any exception. print_GSTR_4A_Recon_partywise_Format2DetailNew writes the
 * company and title rows. Then, for each party (ctin), it writes a heading, column headers and one
 * block per distinct invid and period, placing the records row ('soft'), the GSTR-4A rows ('gstn')
 * and their differences side by side. Filter 4 is handed to the 13-column Format2DetailNew4, which
 * prints only gstn rows. Both printers change the table's shared DefaultView filter and sort, and
 * send every row through write_csvfile in one reused string array.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using NativeExcel;
using EvraNia;
using GSTRJson;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Writes the 'Not in Records' report in 13 columns, printing only rows whose source is gstn,
    /// so it has no records-side or difference columns. Parties come from the filtered, sorted
    /// default view. For each party it writes a name heading and a header row, then one row per
    /// gstn row of every distinct invid and period pair.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailNew4(DataSet ds, string mpath)
    {
        // int.Parse throws if year or period is missing or not numeric. Year feeds the F.Y. label;
        // period 0 means all months, and any other value puts that month's name in the title.
        int iyr = int.Parse(queryParams["year"]);
        int iper = int.Parse(queryParams["period"]);
        int cnt = 0, invcnt = 0;
        string ictin = "";
        string iname = "";
        string str = "";
        string s;
        string period = "";
        string srpt_title = "GSTR-4A Reconciliation Details";
        string matchtype = "";
        // matchtype is fixed here, so the title always gets the ' (Not in Records)' suffix.
        matchtype = "Not in Records";
        if (matchtype.Trim() != "")
            srpt_title = srpt_title + " (" + matchtype + ")";

        if (iper != 0)
        {
            GstReporting.clspcommon clPC = new GstReporting.clspcommon();
            srpt_title = srpt_title + "  Month : " + clPC.Return_MonName(iper);
        }
        else
            srpt_title += "  Month : All";

        // icolscnt fixes the width of every row, and strArr1 is sized to it, so every column index
        // used below stays under 13.
        int icolscnt = 13, scnt = 1;
        FileStream filecreate = default(FileStream);
        // File.Create truncates any existing file at mpath, so the report starts empty. The handle
        // is closed at once, leaving the path free for write_csvfile.
        filecreate = System.IO.File.Create(mpath);
        filecreate.Close();
        string[] strArr1;
        int k = 0;
        strArr1 = new string[icolscnt];

        string compname_fy = "";
        EvraNia.Coffice dft = new Coffice();
        // The company name comes from the client row for sCodeNo. The first heading row is that
        // name plus 'F.Y.:' with the year and the year plus one; for example, year N gives 'Name
        // (F.Y.:N-N+1)'.
        DataRow drc = dft.GetClientDetailDro("Name", sCodeNo, 0);
        compname_fy = drc["Name"].ToString();
        string strinner = "F.Y.:" + iyr + "-" + Convert.ToString(iyr + 1);
        compname_fy = compname_fy + " (" + strinner + ")";

        DataView dview4 = default(DataView);
        // DefaultView returns the table's own view, not a copy. So the Sort and RowFilter set here
        // stay on the table and are also seen through dview9 later.
        dview4 = ds.Tables[0].DefaultView;
        dview4.Sort = "cname,idt";

        // The optional salpha prefix keeps only parties whose cname starts with it, using LIKE
        // with a trailing * wildcard. Single quotes are doubled, as the filter syntax needs for a
        // quote inside a literal. A missing value, or 'ALL' in any case, keeps every party.
        if (!object.ReferenceEquals(queryParams["salpha"], null) && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dview4.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        // Distinct ctin values of the filtered, sorted view give one entry per party, in order of
        // first appearance by cname, then idt.
        DataTable dt = dview4.ToTable(true, "ctin");

        for (k = 0; k < icolscnt; k++)
            strArr1[k] = "";

        // Heading rows put their text in column 0 and leave the other 12 cells empty.
        strArr1[0] = compname_fy;
        write_csvfile(strArr1, mpath);

        for (k = 0; k < icolscnt; k++)
            strArr1[k] = "";
        strArr1[0] = srpt_title;
        write_csvfile(strArr1, mpath);

        for (cnt = 0; cnt <= dt.Rows.Count - 1; cnt++)
        {
            ictin = dt.Rows[cnt]["ctin"].ToString();

            DataRow[] drr = null;
            // DataTable.Select ignores the view filter and searches the whole table. The party
            // name is taken from the first row with this ctin, or left empty if none matches.
            drr = ds.Tables[0].Select("ctin='" + ictin + "'", "");
            if (drr.Length > 0)
                iname = drr[0]["cname"].ToString();
            else
                iname = "";


            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";
            // The party heading goes in column 5 as 'name ( ctin )'.
            strArr1[5] = iname + " ( " + ictin + " )";
            write_csvfile(strArr1, mpath);



            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";
            // The header order must match the data row below: Period at 0 through Remark at 12,
            // with TAX at 6 ahead of the four tax heads.
            strArr1[0] = "Period";

            strArr1[1] = "Invoice No";
            strArr1[2] = "POS";
            strArr1[3] = "Invoice Date";
            strArr1[4] = "Invoice Value";
            strArr1[5] = "Taxable Value";
            strArr1[6] = "TAX";
            strArr1[7] = "IGST";
            strArr1[8] = "CGST";
            strArr1[9] = "SGST";
            strArr1[10] = "CESS";
            strArr1[11] = "RCM";
            strArr1[12] = "Remark";
            write_csvfile(strArr1, mpath);


            scnt = 0;
            decimal amt = 0;
            decimal asamt = 0, acamt = 0, aiamt = 0, acsamt = 0;
            string invno = "", invcdt = "", inv_id = "", inv_period = "";
            drr = null;
            DataView dview9 = ds.Tables[0].DefaultView;
            // Reassigning RowFilter on the same DefaultView replaces the salpha filter with this
            // party's ctin. dt was already copied out, so the party loop is unaffected, and the
            // cname,idt sort still applies.
            dview9.RowFilter = "ctin='" + ictin + "'";
            // Each distinct invid and period pair becomes one invoice block, so an invoice that
            // appears in two periods yields two blocks.
            DataTable dtinv = dview9.ToTable(true, "invid", "period");


            for (invcnt = 0; invcnt <= dtinv.Rows.Count - 1; invcnt++)
            {


                for (k = 0; k < icolscnt; k++)
                    strArr1[k] = "";

                inv_id = dtinv.Rows[invcnt]["invid"].ToString();
                inv_period = dtinv.Rows[invcnt]["period"].ToString();


                // Only GSTN-side rows for this invoice and period are printed. invid and period go
                // into the expression unquoted.
                str = "invid = " + inv_id + " and period = " + inv_period + "and source = 'gstn'";
                drr = ds.Tables[0].Select(str, "");
                // Totals restart for each invoice, so no amounts carry over from the previous
                // block.
                amt = 0; asamt = 0; acamt = 0; aiamt = 0; acsamt = 0;
                if (drr.Length > 0)
                {
                    scnt = 0;
                    // Each gstn row becomes its own CSV row. All 13 cells are overwritten every
                    // time, so nothing needs clearing between these rows.
                    for (scnt = 0; scnt < drr.Length; scnt++)
                    {
                        period = drr[scnt]["swperiod"].ToString();
                        // The Period cell is the month label for swperiod, a comma, then
                        // source_year.
                        s = getMonthshortFirstThree(period) + "," + drr[scnt]["source_year"].ToString();
                        strArr1[0] = s;

                        invno = drr[scnt]["inum"].ToString();
                        strArr1[1] = invno;

                        // POS is printed as a state name looked up from the pos code. invno just
                        // carries each cell's text.
                        invno = gststatenamebygstcode(drr[scnt]["pos"].ToString());
                        strArr1[2] = invno;

                        invcdt = (drr[scnt]["idt"].ToString());
                        // An empty date stays empty. Any other value is parsed with
                        // Convert.ToDateTime and reformatted as dd-MMM-yy, which throws if the
                        // text is not a date.
                        if (invcdt.Trim() != "")
                            invcdt = System.Convert.ToDateTime(invcdt).ToString("dd-MMM-yy");
                        strArr1[3] = invcdt;

                        invno = drr[scnt]["val"].ToString();
                        strArr1[4] = invno;

                        invno = drr[scnt]["txval"].ToString();
                        strArr1[5] = invno;

                        invno = drr[scnt]["iamt"].ToString();
                        // CDec gives the decimal used for the TAX sum, while the raw text is what
                        // gets printed.
                        aiamt = CDec(drr[scnt]["iamt"].ToString());
                        strArr1[7] = invno;

                        invno = drr[scnt]["camt"].ToString();
                        acamt = CDec(drr[scnt]["camt"].ToString());
                        strArr1[8] = invno;

                        invno = drr[scnt]["samt"].ToString();
                        asamt = CDec(drr[scnt]["samt"].ToString());
                        strArr1[9] = invno;

                        invno = drr[scnt]["csamt"].ToString();
                        acsamt = CDec(drr[scnt]["csamt"].ToString());
                        strArr1[10] = invno;


                        // TAX is IGST + CGST + SGST + CESS for this row; for example, 90 + 0 + 0 +
                        // 10 gives 100. Taxable and invoice values are not part of it.
                        amt = aiamt + acamt + asamt + acsamt;
                        invno = amt.ToString();
                        strArr1[6] = invno;

                        // The RCM cell is the yes/no text that getYesNo gives for rchrg.
                        invno = getYesNo(drr[scnt]["rchrg"].ToString());
                        strArr1[11] = invno;

                        invno = drr[scnt]["remark"].ToString();
                        strArr1[12] = invno;

                        write_csvfile(strArr1, mpath);

                    }
                }



            }

        }

    }

    /// <summary>
    /// Writes the side-by-side reconciliation report and passes filter 4 to the 13-column variant.
    /// Rows have 40 columns: 0–14 for the records side (Sr, Status and the invoice fields), 15–27
    /// for the GSTR-4A side and 28–39 for the differences. Filter 3 keeps only the first 15. Per
    /// party it writes a name heading, a group heading, a header row, one block per invid and
    /// period pair, and a closing blank row.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailNew(DataSet ds, string mpath)
    {
        // Set once an invoice has more than one gstn row. It tells the code after the gstn loop
        // that the combined row was already written inside the loop, so only the last pending
        // GSTR-4A row remains.
        bool blnColsMatch = false;



        // For filter 4, all output comes from the 13-column method, and nothing below runs.
        if (int.Parse(queryParams["filter"]) == 4)
        {
            print_GSTR_4A_Recon_partywise_Format2DetailNew4(ds, mpath);
            return;
        }

        string se = "";
        int iyr = int.Parse(queryParams["year"]);
        int iper = int.Parse(queryParams["period"]);
        int cnt = 0, invcnt = 0, period_wise_invoice_cnt;
        string ictin = "";
        string iname = "";
        string str = "";
        string srpt_title = "GSTR-4A Reconciliation Details";
        string matchtype = "";
        // Filter codes give the title suffix: 1 Partly Matched, 2 Matched, 3 Not in GSTR-4A, 5
        // UnMatched. Other values get no suffix. For example, filter 2 with period 0 gives
        // 'GSTR-4A Reconciliation Details (Matched)  Month : All'.
        if (int.Parse(queryParams["filter"]) == 1)
            matchtype = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            matchtype = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            matchtype = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            matchtype = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            matchtype = "Not in Records";


        if (matchtype.Trim() != "")
            srpt_title = srpt_title + " (" + matchtype + ")";

        if (iper != 0)
        {
            GstReporting.clspcommon clPC = new GstReporting.clspcommon();
            srpt_title = srpt_title + "  Month : " + clPC.Return_MonName(iper);
        }
        else
            srpt_title += "  Month : All";

        // Filter 3 shrinks rows to 15 columns. Every write above index 14 sits behind a filter !=
        // 3 check, which keeps it inside the smaller array.
        int icolscnt = 40, scnt = 1;

        if (int.Parse(queryParams["filter"]) == 3)
            icolscnt = 15;

        // amt is the records-side tax total and inv_total the first gstn row's tax total. taxdiff
        // is inv_total minus amt.
        decimal amt = 0, inv_total = 0, taxdiff = 0;

        FileStream filecreate = default(FileStream);
        filecreate = System.IO.File.Create(mpath);
        filecreate.Close();
        string[] strArr1;
        int k = 0;
        strArr1 = new string[icolscnt];

        for (k = 0; k < icolscnt; k++)
            strArr1[k] = "";

        string matchlevel_desc = "";

        string compname_fy = "";
        EvraNia.Coffice dft = new Coffice();
        DataRow drc = dft.GetClientDetailDro("Name", sCodeNo, 0);
        compname_fy = drc["Name"].ToString();
        string strinner = "F.Y.:" + iyr + "-" + Convert.ToString(iyr + 1);
        compname_fy = compname_fy + " (" + strinner + ")";


        DataView dview4 = default(DataView);
        dview4 = ds.Tables[0].DefaultView;
        dview4.Sort = "cname,idt";

        if (!object.ReferenceEquals(queryParams["salpha"], null) && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
            dview4.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        DataTable dt = dview4.ToTable(true, "ctin");

        string invno = "";
        // inv_* hold the records row's period, number, raw POS code and formatted date. inv_inv_*
        // hold the same from the first gstn row. They feed the Mismatch flags in columns 28–31.
        string inv_swperiod = "", inv_invno = "", inv_pos = "", inv_invdt = "";
        string inv_inv_swperiod = "", inv_inv_invno = "", inv_inv_pos = "", inv_inv_invdt = "";

        for (k = 0; k < icolscnt; k++)
            strArr1[k] = "";

        strArr1[0] = compname_fy;
        write_csvfile(strArr1, mpath);

        for (k = 0; k < icolscnt; k++)
            strArr1[k] = "";
        strArr1[0] = srpt_title;
        write_csvfile(strArr1, mpath);



        for (cnt = 0; cnt <= dt.Rows.Count - 1; cnt++)
        {
            ictin = dt.Rows[cnt]["ctin"].ToString();

            DataRow[] drr = null;
            drr = ds.Tables[0].Select("ctin='" + ictin + "'", "");
            if (drr.Length > 0)
                iname = drr[0]["cname"].ToString();
            else
                iname = "";

            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";

            strArr1[5] = iname + " ( " + ictin + " )";
            write_csvfile(strArr1, mpath);





            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";

            // The group heading row puts 'As per Records' over column 0, the GSTR-4A heading over
            // column 15 and 'Difference' over column 28.
            strArr1[0] = "As per Records";
            if (int.Parse(queryParams["filter"]) != 3)
            {
                if (int.Parse(queryParams["filter"]) == 4)
                    strArr1[15] = iname + " ( " + ictin + " )";
                else
                    strArr1[15] = "As per GSTR-4A";

                strArr1[28] = "Difference";
            }
            write_csvfile(strArr1, mpath);

            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";

            // Each data cell written below must land at the same index as its header here.
            strArr1[0] = "Sr";
            strArr1[1] = "Status";
            strArr1[2] = "Period";
            strArr1[3] = "Invoice No";
            strArr1[4] = "POS";
            strArr1[5] = "Invoice Date";
            strArr1[6] = "Invoice Value";
            strArr1[7] = "Taxable Value";
            strArr1[8] = "TAX";
            strArr1[9] = "IGST";
            strArr1[10] = "CGST";
            strArr1[11] = "SGST";
            strArr1[12] = "CESS";
            strArr1[13] = "RCM";
            strArr1[14] = "Remark";
            if (int.Parse(queryParams["filter"]) != 3)
            {
                strArr1[15] = "Period";
                strArr1[16] = "Invoice No";
                strArr1[17] = "POS";
                strArr1[18] = "Invoice Date";
                strArr1[19] = "Invoice Value";
                strArr1[20] = "Taxable Value";
                strArr1[21] = "TAX";
                strArr1[22] = "IGST";
                strArr1[23] = "CGST";
                strArr1[24] = "SGST";
                strArr1[25] = "CESS";
                strArr1[26] = "RCM";
                strArr1[27] = "Remark";
                strArr1[28] = "Period";
                strArr1[29] = "Invoice No";
                strArr1[30] = "POS";
                strArr1[31] = "Invoice Date";
                strArr1[32] = "Invoice Value";
                strArr1[33] = "Taxable Value";
                strArr1[34] = "TAX";
                strArr1[35] = "IGST";
                strArr1[36] = "CGST";
                strArr1[37] = "SGST";
                strArr1[38] = "CESS";
                // The difference block has no RCM column, so its Remark sits at 39 and is filled
                // from the gstn match-level code.
                strArr1[39] = "Remark";
            }

            write_csvfile(strArr1, mpath);


            // a* hold the records amounts and b* the first gstn row's amounts. c* hold the
            // differences, b minus a.
            decimal atxval = 0, asamt = 0, acamt = 0, aiamt = 0, acsamt = 0, aval = 0;
            decimal btxval = 0, bsamt = 0, bcamt = 0, biamt = 0, bcsamt = 0, bval = 0;
            decimal ctxval = 0, csamt = 0, ccamt = 0, ciamt = 0, ccsamt = 0, cval = 0;
            scnt = 0;
            // The Sr serial restarts at 1 for every party.
            period_wise_invoice_cnt = 0;
            string inv_id = "", inv_period = "";
            drr = null;
            DataView dview9 = ds.Tables[0].DefaultView;
            // This narrows the shared DefaultView to the party and drops the salpha filter. dt is
            // already materialised, and the cname,idt sort still orders the invoice pairs.
            dview9.RowFilter = "ctin='" + ictin + "'";
            DataTable dtinv = dview9.ToTable(true, "invid", "period");
            int drrlen = 0, dr2len = 0;
            // These are only compared when both sides exist for the current invoice. Both are then
            // freshly set, so values left from an earlier invoice never reach a comparison.
            inv_swperiod = ""; inv_invno = ""; inv_pos = ""; inv_invdt = "";
            inv_inv_swperiod = ""; inv_inv_invno = ""; inv_inv_pos = ""; inv_inv_invdt = "";
            for (invcnt = 0; invcnt <= dtinv.Rows.Count - 1; invcnt++)
            {


                for (k = 0; k < icolscnt; k++)
                    strArr1[k] = "";

                inv_id = dtinv.Rows[invcnt]["invid"].ToString();
                inv_period = dtinv.Rows[invcnt]["period"].ToString();


                // The records side is the 'soft' rows. Only the first is read because scnt stays
                // 0, so extra records rows for the same invoice and period are not shown.
                str = "invid = " + inv_id + " and period = " + inv_period + " and source = 'soft'";

                drr = ds.Tables[0].Select(str, "");
                // Every invoice block gets the next serial in column 0, even one with only GSTR-4A
                // rows.
                period_wise_invoice_cnt++;
                strArr1[0] = period_wise_invoice_cnt.ToString();


                // All amounts reset for each invoice, so a side with no rows counts as zero in the
                // differences.
                atxval = 0; asamt = 0; acamt = 0; aiamt = 0; acsamt = 0; aval = 0;
                btxval = 0; bsamt = 0; bcamt = 0; biamt = 0; bcsamt = 0; bval = 0;
                ctxval = 0; csamt = 0; ccamt = 0; ciamt = 0; ccsamt = 0; cval = 0;
                amt = 0; inv_total = 0; taxdiff = 0;

                scnt = 0;
                drrlen = 0; dr2len = 0;
                se = "";
                matchlevel_desc = "";
                if (drr.Length > 0)
                {
                    // drrlen only flags that a records row exists; it is 1 however many rows
                    // matched.
                    drrlen = 1;

                    inv_swperiod = drr[scnt]["swperiod"].ToString();
                    strArr1[2] = getMonthshortFirstThree(inv_swperiod) + "," + drr[scnt]["source_year"].ToString();

                    invno = drr[scnt]["inum"].ToString();
                    inv_invno = invno;
                    strArr1[3] = invno;

                    invno = gststatenamebygstcode(drr[scnt]["pos"].ToString());
                    // The raw pos code is kept for comparison, while the printed cell shows the
                    // state name.
                    inv_pos = drr[scnt]["pos"].ToString();
                    strArr1[4] = invno;


                    invno = (drr[scnt]["idt"].ToString());
                    if (invno.Trim() != "")
                        invno = System.Convert.ToDateTime(invno).ToString("dd-MMM-yy");
                    // The stored records date is already formatted as dd-MMM-yy, like the gstn
                    // date, so the Mismatch test compares those strings.
                    inv_invdt = invno;
                    strArr1[5] = invno;



                    invno = drr[scnt]["val"].ToString();
                    aval = CDec(drr[scnt]["val"].ToString());
                    strArr1[6] = invno;


                    invno = drr[scnt]["txval"].ToString();
                    atxval = CDec(drr[scnt]["txval"].ToString());
                    strArr1[7] = invno;

                    invno = drr[scnt]["iamt"].ToString();
                    aiamt = CDec(drr[scnt]["iamt"].ToString());
                    strArr1[9] = invno;

                    invno = drr[scnt]["camt"].ToString();
                    acamt = CDec(drr[scnt]["camt"].ToString());
                    strArr1[10] = invno;

                    invno = drr[scnt]["samt"].ToString();
                    asamt = CDec(drr[scnt]["samt"].ToString());
                    strArr1[11] = invno;

                    invno = drr[scnt]["csamt"].ToString();
                    acsamt = CDec(drr[scnt]["csamt"].ToString());
                    strArr1[12] = invno;

                    // The records TAX is the sum of the four heads; for example, IGST 180 with the
                    // others at 0 gives 180.
                    amt = aiamt + acamt + asamt + acsamt;
                    invno = amt.ToString();
                    strArr1[8] = invno;

                    invno = getYesNo(drr[scnt]["rchrg"].ToString());
                    strArr1[13] = invno;

                    invno = drr[scnt]["remark"].ToString();
                    strArr1[14] = invno;
                    matchlevel_desc = drr[scnt]["matchlevel_desc"].ToString();
                }

                blnColsMatch = false;

                if (int.Parse(queryParams["filter"]) != 3)
                {
                    // The GSTR-4A side is every gstn row for the same invid and period.
                    // matchlevel_desc and se are cleared first, so the status and difference tests
                    // use gstn values only.
                    str = "invid = " + inv_id + " and period = " + inv_period + "and source = 'gstn'";
                    drr = ds.Tables[0].Select(str, "");
                    se = "";
                    matchlevel_desc = "";
                    if (drr.Length > 0)
                    {
                        // dr2len is the gstn row count. With drrlen, it tells GetStatusF and the
                        // Mismatch tests which sides exist.
                        dr2len = drr.Length;
                        scnt = 0;
                        for (scnt = 0; scnt < drr.Length; scnt++)
                        {
                            // From the second gstn row on, the pending row is written before the
                            // array is refilled. At scnt 1 it holds the records side, the first
                            // gstn row, the differences and the status; at later steps it holds
                            // only the previous gstn row's columns 15–27.
                            if (scnt > 0)
                            {
                                blnColsMatch = true;

                                if (scnt == 1)
                                {
                                    // These differences use b values taken from the first gstn row
                                    // only. matchlevel_desc and se are still that row's values,
                                    // because this runs before the current row is read.
                                    taxdiff = inv_total - amt;
                                    cval = bval - aval;
                                    ctxval = btxval - atxval;
                                    ciamt = biamt - aiamt;
                                    ccamt = bcamt - acamt;
                                    csamt = bsamt - asamt;
                                    ccsamt = bcsamt - acsamt;
                                    if ((int.Parse(queryParams["filter"]) != 3))
                                    {
                                        // Mismatch flags appear only when both sides exist and the
                                        // match level, trimmed and in any case, is not 'ok'.
                                        // Otherwise the four cells stay blank.
                                        if (dr2len > 0 && drrlen > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                                        {
                                            invno = inv_inv_swperiod == inv_swperiod ? "" : "Mismatch";
                                            strArr1[28] = invno;

                                            invno = inv_inv_invno == inv_invno ? "" : "Mismatch";
                                            strArr1[29] = invno;

                                            invno = inv_inv_pos == inv_pos ? "" : "Mismatch";
                                            strArr1[30] = invno;

                                            invno = inv_inv_invdt == inv_invdt ? "" : "Mismatch";
                                            strArr1[31] = invno;

                                        }
                                        else
                                        {
                                            invno = "";
                                            strArr1[28] = invno;
                                            strArr1[29] = invno;
                                            strArr1[30] = invno;
                                            strArr1[31] = invno;
                                        }

                                        // An amount difference shows only when it is non-zero and
                                        // the level is not 'ok'. For example, records IGST 180
                                        // against GSTR-4A IGST 162 gives ciamt = 162 - 180 = -18
                                        // in column 35, while equal taxable values leave column 33
                                        // blank.
                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && cval != 0) invno = cval.ToString(); else invno = "";
                                        strArr1[32] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ctxval != 0) invno = ctxval.ToString(); else invno = "";
                                        strArr1[33] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && taxdiff != 0) invno = taxdiff.ToString(); else invno = "";
                                        strArr1[34] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ciamt != 0) invno = ciamt.ToString(); else invno = "";
                                        strArr1[35] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ccamt != 0) invno = ccamt.ToString(); else invno = "";
                                        strArr1[36] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && csamt != 0) invno = csamt.ToString(); else invno = "";
                                        strArr1[37] = invno;

                                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ccsamt != 0) invno = ccsamt.ToString(); else invno = "";
                                        strArr1[38] = invno;

                                        invno = "";
                                        // Column 39 gets fnMatchLevelText for the first gstn row's
                                        // code only when both sides exist, the level is not 'ok'
                                        // and the code is non-empty.
                                        if (dr2len > 0 && drrlen > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok" && se.Trim() != "")
                                            invno = fnMatchLevelText(se);
                                        strArr1[39] = invno;

                                        // The Status cell comes from GetStatusF, using the match
                                        // level and whether each side has rows.
                                        invno = GetStatusF(matchlevel_desc, dr2len, drrlen);
                                        strArr1[1] = invno;
                                    }
                                }


                                write_csvfile(strArr1, mpath);

                                // The array is cleared after writing, so rows from the third gstn
                                // row on carry only GSTR-4A cells.
                                for (k = 0; k < icolscnt; k++)
                                    strArr1[k] = "";
                            }


                            if (scnt == 0)
                            {
                                // se keeps the first gstn row's match-level code for column 39.
                                se = drr[scnt]["matchlevel"].ToString();
                            }

                            inv_inv_swperiod = drr[scnt]["swperiod"].ToString();

                            invno = getMonthshortFirstThree(inv_inv_swperiod) + "," + drr[scnt]["source_year"].ToString();
                            strArr1[15] = invno;

                            invno = drr[scnt]["inum"].ToString();
                            // Only the first gstn row's number, POS, date and amounts are kept for
                            // comparison. Later rows are printed but do not change the
                            // differences.
                            if (scnt == 0)
                                inv_inv_invno = invno;
                            strArr1[16] = invno;

                            invno = gststatenamebygstcode(drr[scnt]["pos"].ToString());
                            if (scnt == 0)
                                inv_inv_pos = drr[scnt]["pos"].ToString();
                            strArr1[17] = invno;
                            invno = (drr[scnt]["idt"].ToString());
                            if (invno.Trim() != "")
                                invno = System.Convert.ToDateTime(invno).ToString("dd-MMM-yy");
                            if (scnt == 0)
                                inv_inv_invdt = invno;
                            strArr1[18] = invno;

                            invno = drr[scnt]["val"].ToString();
                            if (scnt == 0)
                                bval = CDec(drr[scnt]["val"].ToString());
                            strArr1[19] = invno;
                            invno = drr[scnt]["txval"].ToString();
                            if (scnt == 0)
                                btxval = CDec(drr[scnt]["txval"].ToString());
                            strArr1[20] = invno;
                            invno = drr[scnt]["iamt"].ToString();
                            if (scnt == 0)
                                biamt = CDec(drr[scnt]["iamt"].ToString());
                            strArr1[22] = invno;

                            invno = drr[scnt]["camt"].ToString();
                            if (scnt == 0)
                                bcamt = CDec(drr[scnt]["camt"].ToString());
                            strArr1[23] = invno;

                            invno = drr[scnt]["samt"].ToString();
                            if (scnt == 0)
                                bsamt = CDec(drr[scnt]["samt"].ToString());
                            strArr1[24] = invno;

                            invno = drr[scnt]["csamt"].ToString();
                            if (scnt == 0)
                                bcsamt = CDec(drr[scnt]["csamt"].ToString());
                            strArr1[25] = invno;

                            // inv_total is computed once, from the first gstn row, so column 21
                            // repeats that total on every later gstn row of the invoice.
                            if (scnt == 0)
                                inv_total = biamt + bcamt + bsamt + bcsamt;

                            invno = inv_total.ToString();
                            strArr1[21] = invno;

                            invno = getYesNo(drr[scnt]["rchrg"].ToString());
                            strArr1[26] = invno;

                            invno = drr[scnt]["remark"].ToString();
                            strArr1[27] = invno;
                            // This is read for every gstn row, but the difference block sees only
                            // the first row's value. With a single row, that value is what the
                            // block after the loop uses.
                            matchlevel_desc = drr[scnt]["matchlevel_desc"].ToString();


                        }
                    }



                }


                // No row was written inside the gstn loop, because there were zero or one gstn
                // rows or the filter is 3, so the full row is finished here. With no gstn rows, b*
                // are zero and the level is empty; for example, records value 1180 gives cval =
                // -1180 in column 32.
                if (!blnColsMatch)
                {
                    taxdiff = inv_total - amt;
                    cval = bval - aval;
                    ctxval = btxval - atxval;
                    ciamt = biamt - aiamt;
                    ccamt = bcamt - acamt;
                    csamt = bsamt - asamt;
                    ccsamt = bcsamt - acsamt;
                    // For filter 3 the differences are computed but not printed, and the row
                    // carries only the records columns.
                    if (int.Parse(queryParams["filter"]) != 3)
                    {
                        if (dr2len > 0 && drrlen > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok")
                        {
                            invno = inv_inv_swperiod == inv_swperiod ? "" : "Mismatch";
                            strArr1[28] = invno;

                            invno = inv_inv_invno == inv_invno ? "" : "Mismatch";
                            strArr1[29] = invno;

                            invno = inv_inv_pos == inv_pos ? "" : "Mismatch";
                            strArr1[30] = invno;

                            invno = inv_inv_invdt == inv_invdt ? "" : "Mismatch";
                            strArr1[31] = invno;

                        }
                        else
                        {
                            invno = "";
                            strArr1[28] = invno;
                            strArr1[29] = invno;
                            strArr1[30] = invno;
                            strArr1[31] = invno;
                        }
                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && cval != 0) invno = cval.ToString(); else invno = "";
                        strArr1[32] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ctxval != 0) invno = ctxval.ToString(); else invno = "";
                        strArr1[33] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && taxdiff != 0) invno = taxdiff.ToString(); else invno = "";
                        strArr1[34] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ciamt != 0) invno = ciamt.ToString(); else invno = "";
                        strArr1[35] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ccamt != 0) invno = ccamt.ToString(); else invno = "";
                        strArr1[36] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && csamt != 0) invno = csamt.ToString(); else invno = "";
                        strArr1[37] = invno;

                        if (matchlevel_desc.Trim().Trim().ToLower() != "ok" && ccsamt != 0) invno = ccsamt.ToString(); else invno = "";
                        strArr1[38] = invno;

                        invno = "";
                        if (dr2len > 0 && drrlen > 0 && matchlevel_desc.Trim().Trim().ToLower() != "ok" && se.Trim() != "")
                            invno = fnMatchLevelText(se);
                        strArr1[39] = invno;

                        invno = GetStatusF(matchlevel_desc, dr2len, drrlen);
                        strArr1[1] = invno;
                    }
                    write_csvfile(strArr1, mpath);
                }
                else
                    write_csvfile(strArr1, mpath);

            }
            // A blank row closes each party's block.
            for (k = 0; k < icolscnt; k++)
                strArr1[k] = "";

            write_csvfile(strArr1, mpath);
        }


    }

    /// <summary>
    /// Runs usp_Gst_GSTR4A_Reconciliation_Summary_Partywise for the client and year. It returns a
    /// DataSet named Resultset whose first table is named GSTR4A. stype, nature and AllInvoiceGSTN
    /// are passed straight through. Any exception, including a result with no table, yields null,
    /// so callers must check for it.
    /// </summary>
    private DataSet Reconciliation_SummaryPartyWise(string stype, int AllInvoiceGSTN, string nature)
    {
        DataSet ds = new DataSet();
        try
        {
            int iyr = int.Parse(queryParams["year"]);
            int iper = int.Parse(queryParams["period"]);
            // supp_type is 'out' whenever a supply_type query value is present at all, whatever it
            // holds, and 'in' otherwise.
            string strsuptype = "in";
            if (!object.ReferenceEquals(queryParams["supply_type"], null))
                strsuptype = "out";
            // The connection is chosen by GSTExtLib.DB.ID and the financial year.
            EvraNia.CommFunctions.dataConnSQL dacc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, iyr);
            // Parameter names are joined with '~' and matched by position to the object array, so
            // both lists must keep the same order. @action is fixed to 'period'.
            ds = dacc.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@filter~@nature~@supp_type~@AllInvoiceGSTN", new object[] { "period", sCodeNo, iper, stype, queryParams["filter"].ToString(), nature, strsuptype, AllInvoiceGSTN });
            ds.DataSetName = "Resultset";
            ds.Tables[0].TableName = "GSTR4A";
        }
        catch (Exception)
        {
            // A failed call returns null rather than an empty DataSet.
            ds = null;
        }
        return ds;
    }
}
