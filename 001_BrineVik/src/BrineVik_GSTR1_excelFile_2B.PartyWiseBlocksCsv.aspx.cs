/*
 * Writes a GSTR-2B reconciliation report as CSV to the path mpath, one row array at a time through
 * write_csvfile. The file is created empty first, then gets a client and fiscal-year row, a title
 * row, and one block per party (ctin), taken in party-name order. For most filter values,
 * print_GSTR_2B_Recon_partywise_Format2DetailNew_Note pairs each "soft" (records) note with its
 * "gstn" (GSTR-2B) rows side by side and adds difference columns. For filter 4 it hands off to
 * print_GSTR_2B_Recon_partywise_Format2DetailNew4, which lists only GSTR-2B rows in a 13-column
 * layout. Both methods set and reuse the table's shared DefaultView, so the order of filter
 * changes matters.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page
{
    /// <summary>
    /// Builds the "Not in Records" layout, which has 13 columns. For each party it lists only the
    /// source = 'gstn' rows of each distinct invid/period pair, one CSV line per row. The records
    /// side is never printed here.
    /// </summary>
    void print_GSTR_2B_Recon_partywise_Format2DetailNew4(DataSet ds, string mpath)
    {
        // int.Parse throws if year or period is missing or not a number. A period of 0 puts "Month
        // : All" in the title.
        int year = int.Parse(QueryParams["year"]); int mon = int.Parse(QueryParams["period"]);

        string ctin = ""; string vname = ""; string s_nly = "";
        string titleName = "GSTR-2B Reconciliation Details";

        string report_type = "";
        // This layout always carries the "Not in Records" suffix, so the check below always
        // appends it.
        report_type = "Not in Records";
        if (report_type.Trim() != "") titleName = titleName + " (" + report_type + ")";

        if (mon != 0)
        {
            GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();
            titleName = titleName + "  Month : " + clspcommon.Return_MonName(mon);
        }
        else titleName += "  Month : All";

            // colcount fixes the width of every row written, so header, party and data lines all
            // have 13 cells.
            int colcount = 13; int sn = 1;

            // File.Create creates the file or cuts an existing one to zero length. The stream is
            // closed at once so that write_csvfile can open the same path.
            FileStream fs = System.IO.File.Create(mpath);    fs.Close();

            string[] rows = new string[colcount]; int kk = 0; kk = 0;
            string taxprdt = "";

                EvraNia.Coffice coffice = new EvraNia.Coffice();
                DataRow clientrow = coffice.GetClientDetailDro("Name", sCodeNo, 0);
                string cln = clientrow["Name"].ToString();

                // The fiscal year label is the year, a hyphen, then year + 1, both written in
                // full.
                string fy_string = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
                cln = cln + " (" + fy_string + ")";

            // This is the table's shared DefaultView, not a copy. The sort stays on it for the
            // rest of the method, so the party list and the invoice lists below follow cname then
            // idt order.
            DataView dv = ds.Tables[0].DefaultView; dv.Sort = "cname,idt";

            // Unless salpha is "ALL" in any case, only parties whose cname starts with salpha are
            // kept. Single quotes are doubled so the text stays inside the filter literal.
            if (QueryParams["salpha"] != null)
                if (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";


            // Distinct ctin values in the view's order. The list must be taken here, because the
            // loop later puts a ctin filter on the same view and drops the salpha filter.
            DataView v1 = dv; bool v2 = true; string[] v3 = new string[1]; v3[0] = "ctin"; DataTable dtlist = v1.ToTable(v2, v3);
            DataRow[] drl = null;
            int irow = 0; int irow1 = 0;

            string query = "";
            string invid = ""; string period = "";
            // rows is reused for every line, so each line first blanks all 13 cells; otherwise
            // values from the previous line would be written again.
            for (kk = 0; kk < colcount; kk++) rows[kk] = "";
            rows[0] = cln;

                    write_csvfile(rows, mpath);

            for (kk =0; kk < colcount; kk++) rows[kk] = ""; rows[0] = titleName;

                    write_csvfile(rows, mpath);

            for (irow = 0; irow < dtlist.Rows.Count; irow++)
            {
                ctin = dtlist.Rows[irow]["ctin"].ToString();
                // The display name comes from the first table row with this ctin, in table order
                // rather than view order, and is empty if none matches.
                drl = ds.Tables[0].Select("ctin='" + ctin + "'", ""); if (drl.Length > 0) vname = drl[0]["cname"].ToString(); else vname = string.Empty;

                    // The party heading goes in column 5 only.
                    for (kk = 0; kk < colcount; kk++) rows[kk] = ""; rows[5] = vname + " ( " + ctin + " )";
                    write_csvfile(rows, mpath);

                    for (kk = 0; kk < colcount; kk++) rows[kk] = "";
                    rows[0] = "Period";
                    rows[1] = "Invoice No";
                    rows[2] = "POS";
                    rows[3] = "Invoice Date";
                    rows[4] = "Invoice Value";
                    rows[5] = "Taxable Value";
                    rows[6] = "TAX";
                    rows[7] = "IGST";
                    rows[8] = "CGST";
                    rows[9] = "SGST";
                    rows[10] = "CESS";
                    rows[11] = "RC";
                    rows[12] = "Remark";

                        write_csvfile(rows, mpath);

                sn = 0;
                    irow1 = 0;
                    invid = string.Empty; period = string.Empty; query = string.Empty;
                    drl = null;

                    // Setting this filter replaces the salpha filter on the shared view, while the
                    // cname,idt sort is kept.
                    dv = ds.Tables[0].DefaultView; dv.RowFilter = "ctin='" + ctin + "'";
                    // Distinct invid/period pairs for the party, taken from both sources.
                    DataTable invoicelist = dv.ToTable(true, "invid", "period");
                    irow1 = 0;
                    for (; irow1 < invoicelist.Rows.Count; irow1++)
                    {
                        for (kk = 0; kk < colcount; kk++) rows[kk] = "";
                        invid = invoicelist.Rows[irow1]["invid"].ToString();
                        period = invoicelist.Rows[irow1]["period"].ToString();

                        // For invid 12 and period 3 this gives "invid = 12 and period = 3 and
                        // source = 'gstn' and ctin = '…'". A blank period leaves out the period
                        // clause. A pair that has only soft rows matches nothing and prints no
                        // line.
                        query = "invid = " + invid + (period.Trim() != "" ? " and period = " + period : "")
                               + " and source = 'gstn' and ctin = '" + ctin + "'";

                        drl = ds.Tables[0].Select(query, "");
                        Decimal hh = 0; Decimal iio = hh; Decimal stot = hh;
                        Decimal etot = hh; Decimal iout = hh; Decimal totCT = 0;

                        if (drl.Length > 0)
                        {
                            sn = 0;
                            // One line per matching GSTR-2B row. All 13 cells are set on each
                            // pass, so nothing from an earlier row carries over.
                            for (sn = 0; sn < drl.Length; sn++)
                            {
                                drl[sn]["period"].ToString();
                                taxprdt = drl[sn]["swperiod"].ToString();
                                // Period column: the result of getMonthshortFirstThree for
                                // swperiod, a comma, then source_year.
                                s_nly = getMonthshortFirstThree(taxprdt) + "," + drl[sn]["source_year"].ToString();
                                rows[0] = s_nly;


                                s_nly = drl[sn]["inum"].ToString();
                                rows[1] = s_nly;

                                s_nly = gststatenamebygstcode(drl[sn]["pos"].ToString());
                                rows[2] = s_nly;

                                // A non-blank idt is reformatted as dd-MMM-yy. Convert.ToDateTime
                                // throws if the text cannot be read as a date, and a blank idt
                                // stays blank.
                                s_nly = drl[sn]["idt"].ToString(); if (s_nly.Trim() != "") s_nly = Convert.ToDateTime(s_nly).ToString("dd-MMM-yy");
                                rows[3] = s_nly;

                                s_nly = drl[sn]["val"].ToString();
                                rows[4] = s_nly;

                                s_nly = drl[sn]["txval"].ToString();
                                rows[5] = s_nly;

                                s_nly = drl[sn]["iamt"].ToString();  iout = CDec(drl[sn]["iamt"].ToString());
                                rows[7] = s_nly;

                                s_nly = drl[sn]["camt"].ToString(); iio = CDec(drl[sn]["camt"].ToString());
                                rows[8] = s_nly;

                                s_nly = drl[sn]["samt"].ToString(); stot = CDec(drl[sn]["samt"].ToString());
                                rows[9] = s_nly;

                                s_nly = drl[sn]["csamt"].ToString(); etot = CDec(drl[sn]["csamt"].ToString());
                                rows[10] = s_nly;

                                // TAX is the sum of the four amounts. For IGST 0, CGST 45, SGST 45
                                // and CESS 10 it shows 100.
                                totCT = iout + iio + stot + etot;
                                s_nly = totCT.ToString();
                                rows[6] = s_nly;

                                s_nly = getYesNo(drl[sn]["rchrg"].ToString());
                                rows[11] = s_nly;

                                s_nly = drl[sn]["remark"].ToString();
                                rows[12] = s_nly;

                                write_csvfile(rows, mpath);
                            }

                        }
                    }


            }
    }

    /// <summary>
    /// Builds the side-by-side note report. Columns 0–16 hold the records note, 17–31 the GSTR-2B
    /// note and 32–43 the differences. For each party, every distinct invid/period pair becomes a
    /// numbered line, with extra lines when GSTR-2B has several rows for the pair.
    /// </summary>
    void print_GSTR_2B_Recon_partywise_Format2DetailNew_Note(DataSet ds, string mpath)
    {
        bool voucher_combination = false;

        // Filter 4 goes to the 13-column GSTR-2B-only layout, and nothing below runs.
        if (int.Parse(QueryParams["filter"]) == 4)
        {

            print_GSTR_2B_Recon_partywise_Format2DetailNew4(ds, mpath);
            return;

        }

        string matchlevel = "";

        int year = int.Parse(QueryParams["year"]); int mon = int.Parse(QueryParams["period"]);

        string ctin = ""; string vname = "";
        string titleName = "GSTR-2B Reconciliation Details";

        string report_type = "";
        // Filter codes map to title suffixes: 1 Partly Matched, 2 Matched, 5 UnMatched, 3 Not in
        // GSTR-2B. Any other code leaves the bare title.
        if (int.Parse(QueryParams["filter"]) == 1) report_type = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) report_type = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) report_type = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3) report_type = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4) report_type = "Not in Records";
        if (report_type.Trim() != "") titleName = titleName + " (" + report_type + ")";
        if (mon != 0)
        {
            GstReporting.clspcommon clspcommon = new GstReporting.clspcommon();
            titleName = titleName + "  Month : " + clspcommon.Return_MonName(mon);
        }
        else titleName += "  Month : All";

        // Filter 3 shows only the records side, so the row has 17 cells. Every write to index 17
        // or above is therefore guarded by filter != 3, since it would run past the array.
        int colcount = 44;

        if (int.Parse(QueryParams["filter"]) == 3) colcount = 17;

        decimal recTax = 0; decimal gstnTax = 0; decimal taxDiff = 0; int j = 1;
        // Creates or empties the output file before any row is written.
        FileStream fs = System.IO.File.Create(mpath);
        fs.Close();
        string[] rows = new string[colcount]; int kk = 0; kk = 0;
        for (kk = 0; kk < colcount; kk++) rows[kk] = "";
        string remark = "";

        EvraNia.Coffice coffice = new EvraNia.Coffice();
        DataRow clientrow = coffice.GetClientDetailDro("Name", sCodeNo, 0);
        string cln = clientrow["Name"].ToString();

        string fy_string = "F.Y.:" + year.ToString() + "-" + Convert.ToString(year + 1);
        cln = cln + " (" + fy_string + ")";

        // Sorts the shared DefaultView by cname then idt, and keeps only names starting with
        // salpha unless it is "ALL".
        DataView dvv = ds.Tables[0].DefaultView; dvv.Sort = "cname,idt";
        if (QueryParams["salpha"] != null)  if (QueryParams["salpha"].ToString().Trim().ToUpper() != "ALL") dvv.RowFilter = "cname like '" + QueryParams["salpha"].ToString().Replace("'", "''") + "*' ";

        // The party list has to be taken before the loop, because dv below is the same DefaultView
        // and its ctin filter replaces the salpha filter.
        DataTable dtlist = dvv.ToTable(true, "ctin");

        // dv and dvv refer to one view object; changing either one's RowFilter changes both.
        DataView dv = ds.Tables[0].DefaultView; int sr = 0; int irow1 = 0; int sn = 0;
        string invoiceFilter = ""; string invid = ""; string period = ""; string s_nly = "";
        string recPeriod = ""; string gstnPeriod = ""; string recDate = ""; string gstnDate = "";
        string recPos = ""; string gstnPos = ""; string recInum = ""; string gstnInum = "";

        for (kk = 0; kk < colcount; kk++) rows[kk] = "";
        rows[0] = cln;

        write_csvfile(rows, mpath);

        for (kk = 0; kk < colcount; kk++) rows[kk] = "";
        rows[0] = titleName;

        write_csvfile(rows, mpath);

        int rowtoal = dtlist.Rows.Count;
        for (sr = 0; sr < rowtoal; sr++)
        {
            ctin = dtlist.Rows[sr]["ctin"].ToString();
            // The ctin filter drops the salpha filter. vname is taken from the first row in
            // cname,idt order.
            dv.RowFilter = "ctin='" + ctin + "'";
            if (dv.Count > 0) vname = dv[0]["cname"].ToString(); else vname = string.Empty;
            // Copies the party's rows into separate tables for soft and gstn. Their RowFilter can
            // then change per invoice without touching dv.
            DataTable list = dv.ToTable();
            DataView listview = list.DefaultView;
            listview.RowFilter = "source = 'soft'";
            DataView list1 = listview.ToTable().DefaultView;
            listview.RowFilter = "source = 'gstn'";
            DataView list2 = listview.ToTable().DefaultView;
            for (kk = 0; kk < colcount; kk++) rows[kk] = "";
            // Party heading in column 5, then a row of section headings at columns 0, 17 and 32.
            rows[5] = vname + " ( " + ctin + " )";
            write_csvfile(rows, mpath);


            for (kk = 0; kk < colcount; kk++) rows[kk] = "";
            rows[0] = "As per Records";

            if (int.Parse(QueryParams["filter"]) != 3)
            { if (int.Parse(QueryParams["filter"]) == 4) rows[17] = vname + " ( " + ctin + " )"; else rows[17] = "As per GSTR-2B"; rows[32] = "Difference"; }
            write_csvfile(rows, mpath);


            for (kk = 0; kk < colcount; kk++) rows[kk] = "";

            // Column header row. The GSTR-2B and difference headings are only set when those
            // columns exist.
            rows[0] = "Sr";
            rows[1] = "Status";

            rows[2] = "Period";
            rows[3] = "Note No";
            rows[4] = "POS";
            rows[5] = "Note Date";
            rows[6] = "Note Type";
            rows[7] = "Note Value";
            rows[8] = "Taxable Value";
            rows[9] = "TAX";
            rows[10] = "IGST";
            rows[11] = "CGST";
            rows[12] = "SGST";
            rows[13] = "CESS";
            rows[14] = "CFS";
            rows[15] = "RC";
            rows[16] = "Remark";

            if (int.Parse(QueryParams["filter"]) != 3)
            {

                rows[17] = "Period";
                rows[18] = "Note No";
                rows[19] = "POS";
                rows[20] = "Note Date";
                rows[21] = "Note Type";
                rows[22] = "Invoice Value";
                rows[23] = "Taxable Value";
                rows[24] = "TAX";
                rows[25] = "IGST";
                rows[26] = "CGST";
                rows[27] = "SGST";
                rows[28] = "CESS";
                rows[29] = "CFS";
                rows[30] = "RC";
                rows[31] = "Remark";

                rows[32] = "Period";
                rows[33] = "Period No";
                rows[34] = "POS";
                rows[35] = "Note Date";
                rows[36] = "Note Value";
                rows[37] = "Taxable Value";
                rows[38] = "TAX";
                rows[39] = "IGST";
                rows[40] = "CGST";
                rows[41] = "SGST";
                rows[42] = "CESS";
                rows[43] = "Remark";
            }

            write_csvfile(rows, mpath);

            // These totals hold one invoice's values and are reset at the start of each invoice
            // pair.
            decimal recCESS = 0; decimal recSGST = 0; decimal recCGST = 0; decimal recIGST = 0;
            decimal recTaxableValue = 0; decimal recInvoiceValue = 0;

            decimal gstnCESS = 0; decimal gstnSGST = 0; decimal gstnCGST = 0; decimal gstnIGST = 0;
            decimal gstnTaxableValue = 0; decimal gstnInvoiceValue = 0;

            decimal cessDiff = 0; decimal sgstDiff = 0; decimal cgstDiff = 0; decimal igstDiff = 0;
            decimal taxableValDiff = 0; decimal invValDiff = 0;

            // sn restarts for each party, so Sr numbering starts again at 1 in every block.
            sn = 0;
            j = 0;
            irow1 = 0;
            period = string.Empty; invoiceFilter = string.Empty; invid = string.Empty;
            // Pairs come from both sources in date order. A pair may have only a records row, only
            // GSTR-2B rows, or both.
            DataTable invoicelist = dv.ToTable(true, "invid", "period");
            int qa; int flag = qa = 0;
            recPeriod = gstnPeriod = recDate = gstnDate = recPos = gstnPos = recInum = gstnInum = string.Empty;
            int irow11 = invoicelist.Rows.Count;
            for (irow1 = 0; irow1 < irow11; irow1++)
            {
                for (kk = 0; kk < colcount; kk = kk + 1) rows[kk] = "";

                invid = invoicelist.Rows[irow1]["invid"].ToString();
                period = invoicelist.Rows[irow1]["period"].ToString();
                // invid 12 and period 3 give "invid = 12 and period = 3". With a blank period the
                // match is on invid alone.
                invoiceFilter = "invid = " + invid + (period.Trim() != "" ? " and period = " + period : "");
                list1.RowFilter = invoiceFilter;

                // Only the first line of each pair gets a Sr number; the extra lines of a
                // combination start from a cleared row.
                sn = sn + 1;
                rows[0] = sn.ToString();

                recCESS = recSGST = recCGST = recIGST = recTaxableValue = recInvoiceValue = 0;
                gstnCESS = gstnSGST = gstnCGST = gstnIGST = gstnTaxableValue = gstnInvoiceValue = 0;
                cessDiff = sgstDiff = cgstDiff = igstDiff = taxableValDiff = invValDiff = 0;
                recTax = 0; gstnTax = 0; taxDiff = 0;
                j = 0;
                // flag becomes 1 when a records row is found and qa holds the GSTR-2B row count.
                // Both drive the mismatch and status columns.
                flag = qa = 0;
                matchlevel = "";
                remark = "";

                // If several soft rows match the pair, only the first is shown and compared.
                if (list1.Count > 0)
                {
                    DataRow dr0 = list1[0].Row;
                    flag = 1;

                    dr0["period"].ToString();
                    recPeriod = dr0["swperiod"].ToString();
                    rows[2] = getMonthshortFirstThree(recPeriod) + "," + dr0["source_year"].ToString();

                    s_nly = dr0["inum"].ToString();
                    recInum = s_nly;
                    rows[3] = s_nly;

                    s_nly = gststatenamebygstcode(dr0["pos"].ToString());
                    // recPos keeps the raw pos code for comparison, while the cell shows the state
                    // name.
                    recPos = dr0["pos"].ToString();
                    rows[4] = s_nly;

                    s_nly = dr0["idt"].ToString(); if (s_nly.Trim() != "") s_nly = Convert.ToDateTime(s_nly).ToString("dd-MMM-yy");
                    // The compared date is the dd-MMM-yy text, so two times on the same day
                    // compare equal.
                    recDate = s_nly;
                    rows[5] = s_nly;

                    s_nly = GetDebitCredit(dr0["ntty"].ToString());
                    rows[6] = s_nly;

                    s_nly = dr0["val"].ToString(); recInvoiceValue = CDec(dr0["val"].ToString());
                    rows[7] = s_nly;

                    s_nly = dr0["txval"].ToString(); recTaxableValue = CDec(dr0["txval"].ToString());
                    rows[8] = s_nly;

                    s_nly = dr0["iamt"].ToString(); recIGST = CDec(dr0["iamt"].ToString());
                    rows[10] = s_nly;

                    s_nly = dr0["camt"].ToString(); recCGST = CDec(dr0["camt"].ToString());
                    rows[11] = s_nly;

                    s_nly = dr0["samt"].ToString(); recSGST = CDec(dr0["samt"].ToString());
                    rows[12] = s_nly;

                    s_nly = dr0["csamt"].ToString(); recCESS = CDec(dr0["csamt"].ToString());
                    rows[13] = s_nly;

                    // Records TAX is the sum of IGST, CGST, SGST and CESS. It is compared with the
                    // first GSTR-2B row's sum.
                    recTax = recIGST + recCGST + recSGST + recCESS;
                    s_nly = recTax.ToString();
                    rows[9] = s_nly;

                    s_nly = getYesNo(dr0["cfs"].ToString());
                    rows[14] = s_nly;

                    s_nly = getYesNo(dr0["rchrg"].ToString());
                    rows[15] = s_nly;

                    s_nly = dr0["remark"].ToString();
                    rows[16] = s_nly;

                    // When filter is not 3, this value is cleared below, and status and difference
                    // checks use the GSTR-2B row's matchlevel_desc instead.
                    remark = dr0["matchlevel_desc"].ToString();
                }

                // This becomes true once a second GSTR-2B row is seen for the pair. That changes
                // how and when the line is written.
                voucher_combination = false;

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    invoiceFilter = "invid = " + invid + (period.Trim() != "" ? " and period = " + period : "");
                    list2.RowFilter = invoiceFilter;
                    matchlevel = "";
                    // matchlevel and remark are reset so that they only carry values read from
                    // GSTR-2B rows of this pair.
                    remark = "";

                    if (list2.Count > 0)
                    {
                        qa = list2.Count;
                        // Each pass after the first writes the line built on the previous pass and
                        // then starts a new one. With three GSTR-2B rows the output is: records,
                        // row 0 and differences; then row 1 alone; then row 2 alone, written after
                        // the loop.
                        for (j = 0; j < qa; j = j + 1)
                        {
                            DataRow dr1 = list2[j].Row;

                            if (j > 0)
                            {
                                voucher_combination = true;

                                // Differences are worked out once, at j == 1, from the first
                                // GSTR-2B row's totals against the records row. Later rows never
                                // enter them.
                                if (j == 1)
                                {
                                    taxDiff = gstnTax - recTax;
                                    invValDiff = gstnInvoiceValue - recInvoiceValue;
                                    taxableValDiff = gstnTaxableValue - recTaxableValue;
                                    igstDiff = gstnIGST - recIGST;
                                    cgstDiff = gstnCGST - recCGST;
                                    sgstDiff = gstnSGST - recSGST;
                                    cessDiff = gstnCESS - recCESS;

                                    if (int.Parse(QueryParams["filter"]) != 3)
                                    {
                                        // At this point remark is the first GSTR-2B row's
                                        // matchlevel_desc. Mismatch flags need both sides present
                                        // and a description other than "ok".
                                        if (qa > 0 && flag > 0 && remark.Trim().Trim().ToLower() != "ok")
                                        {
                                            // Period compares raw swperiod values, POS compares
                                            // raw codes, and date compares the formatted text.
                                            if (gstnPeriod == recPeriod) s_nly = ""; else s_nly = "Mismatch";
                                            rows[32] = s_nly;
                                            if (gstnInum == recInum) s_nly = ""; else s_nly = "Mismatch";
                                            rows[33] = s_nly;
                                            if (gstnPos == recPos) s_nly = ""; else s_nly = "Mismatch";
                                            rows[34] = s_nly;
                                            if (gstnDate == recDate) s_nly = ""; else s_nly = "Mismatch";
                                            rows[35] = s_nly;
                                        }
                                        else
                                        {
                                            s_nly = "";
                                            rows[32] = s_nly;
                                            rows[33] = s_nly;
                                            rows[34] = s_nly;
                                            rows[35] = s_nly;
                                        }

                                        // Only non-zero differences are printed. GSTR-2B value
                                        // 1180 against records 1000 shows 180; equal values leave
                                        // the cell empty.
                                        if (remark.Trim().Trim().ToLower() != "ok" && invValDiff != 0) s_nly = invValDiff.ToString(); else s_nly = "";
                                        rows[36] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && taxableValDiff != 0) s_nly = taxableValDiff.ToString(); else s_nly = "";
                                        rows[37] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && taxDiff != 0) s_nly = taxDiff.ToString(); else s_nly = "";
                                        rows[38] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && igstDiff != 0) s_nly = igstDiff.ToString(); else s_nly = "";
                                        rows[39] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && cgstDiff != 0) s_nly = cgstDiff.ToString(); else s_nly = "";
                                        rows[40] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && sgstDiff != 0) s_nly = sgstDiff.ToString(); else s_nly = "";
                                        rows[41] = s_nly;

                                        if (remark.Trim().Trim().ToLower() != "ok" && cessDiff != 0) s_nly = cessDiff.ToString(); else s_nly = "";
                                        rows[42] = s_nly;

                                        s_nly = "";
                                        // matchlevel was read from the first GSTR-2B row only.
                                        if (qa > 0 && flag > 0 && remark.Trim().Trim().ToLower() != "ok" && matchlevel.Trim() != "")
                                            s_nly = fnMatchLevelText(matchlevel);
                                        rows[43] = s_nly;

                                        s_nly = GetStatusF(remark, qa, flag);
                                        rows[1] = s_nly;
                                    }
                                }

                                // Writes the line of the previous pass: the combined first line at
                                // j == 1, or a GSTR-2B-only line for later rows.
                                write_csvfile(rows, mpath);

                                // Cleared so that the next line carries only the current GSTR-2B
                                // row's cells.
                                for (kk = 0; kk < colcount; kk = kk + 1) rows[kk] = "";
                            }

                            if (j == 0)
                            {
                                dr1["period"].ToString();
                                matchlevel = dr1["matchlevel"].ToString();
                            }

                            gstnPeriod = dr1["swperiod"].ToString();
                            s_nly = getMonthshortFirstThree(gstnPeriod) + "," + dr1["source_year"].ToString();
                            rows[17] = s_nly;

                            s_nly = dr1["inum"].ToString();
                            // Only the first GSTR-2B row feeds the compared values and totals;
                            // later rows are display only.
                            if (j == 0) gstnInum = s_nly;
                            rows[18] = s_nly;

                            s_nly = gststatenamebygstcode(dr1["pos"].ToString());
                            if (j == 0) gstnPos = dr1["pos"].ToString();
                            rows[19] = s_nly;

                            s_nly = dr1["idt"].ToString(); if (s_nly.Trim() != "") s_nly = Convert.ToDateTime(s_nly).ToString("dd-MMM-yy");
                            if (j == 0) gstnDate = s_nly;
                            rows[20] = s_nly;

                            s_nly = GetDebitCredit(dr1["ntty"].ToString());
                            rows[21] = s_nly;

                            s_nly = dr1["val"].ToString();
                            if (j == 0) gstnInvoiceValue = CDec(dr1["val"].ToString());
                            rows[22] = s_nly;

                            s_nly = dr1["txval"].ToString();
                            if (j == 0) gstnTaxableValue = CDec(dr1["txval"].ToString());
                            rows[23] = s_nly;

                            s_nly = dr1["iamt"].ToString();
                            if (j == 0) gstnIGST = CDec(dr1["iamt"].ToString());
                            rows[25] = s_nly;

                            s_nly = dr1["camt"].ToString();
                            if (j == 0) gstnCGST = CDec(dr1["camt"].ToString());
                            rows[26] = s_nly;

                            s_nly = dr1["samt"].ToString();
                            if (j == 0) gstnSGST = CDec(dr1["samt"].ToString());
                            rows[27] = s_nly;

                            s_nly = dr1["csamt"].ToString();
                            if (j == 0) gstnCESS = CDec(dr1["csamt"].ToString());
                            rows[28] = s_nly;

                            // gstnTax keeps the first row's total; each line shows its own tax in
                            // column 24.
                            if (j == 0) gstnTax = gstnIGST + gstnCGST + gstnSGST + gstnCESS;
                            s_nly = (CDec(dr1["iamt"].ToString()) + CDec(dr1["camt"].ToString()) + CDec(dr1["samt"].ToString()) + CDec(dr1["csamt"].ToString())).ToString();
                            rows[24] = s_nly;

                            s_nly = getYesNo(dr1["cfs"].ToString());
                            rows[29] = s_nly;

                            s_nly = getYesNo(dr1["rchrg"].ToString());
                            rows[30] = s_nly;

                            s_nly = dr1["remark"].ToString();
                            rows[31] = s_nly;

                            // Overwritten on each pass. After the loop it holds the last GSTR-2B
                            // row's description, which is the only row when there is no
                            // combination.
                            remark = dr1["matchlevel_desc"].ToString();
                        }
                    }
                }

                // With zero or one GSTR-2B rows, records, GSTR-2B and differences all go on one
                // line. With no GSTR-2B row, qa is 0 and the GSTR-2B totals are 0, so records
                // taxable 1000 shows as a difference of -1000.
                if (!voucher_combination)
                {
                    taxDiff = gstnTax - recTax;
                    invValDiff = gstnInvoiceValue - recInvoiceValue;
                    taxableValDiff = gstnTaxableValue - recTaxableValue;
                    igstDiff = gstnIGST - recIGST;
                    cgstDiff = gstnCGST - recCGST;
                    sgstDiff = gstnSGST - recSGST;
                    cessDiff = gstnCESS - recCESS;

                    // For filter 3 no difference or status cells are filled, so column 1 stays
                    // empty.
                    if (int.Parse(QueryParams["filter"]) != 3)
                    {
                        if (qa > 0 && flag > 0 && remark.Trim().Trim().ToLower() != "ok")
                        {
                            if (gstnPeriod == recPeriod) s_nly = ""; else s_nly = "Mismatch";
                            rows[32] = s_nly;
                            if (gstnInum == recInum) s_nly = ""; else s_nly = "Mismatch";
                            rows[33] = s_nly;
                            if (gstnPos == recPos) s_nly = ""; else s_nly = "Mismatch";
                            rows[34] = s_nly;
                            if (gstnDate == recDate) s_nly = ""; else s_nly = "Mismatch";
                            rows[35] = s_nly;
                        }
                        else
                        {
                            s_nly = "";
                            rows[32] = s_nly;
                            rows[33] = s_nly;
                            rows[34] = s_nly;
                            rows[35] = s_nly;
                        }

                        if (remark.Trim().Trim().ToLower() != "ok" && invValDiff != 0) s_nly = invValDiff.ToString(); else s_nly = "";
                        rows[36] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && taxableValDiff != 0) s_nly = taxableValDiff.ToString(); else s_nly = "";
                        rows[37] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && taxDiff != 0) s_nly = taxDiff.ToString(); else s_nly = "";
                        rows[38] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && igstDiff != 0) s_nly = igstDiff.ToString(); else s_nly = "";
                        rows[39] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && cgstDiff != 0) s_nly = cgstDiff.ToString(); else s_nly = "";
                        rows[40] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && sgstDiff != 0) s_nly = sgstDiff.ToString(); else s_nly = "";
                        rows[41] = s_nly;

                        if (remark.Trim().Trim().ToLower() != "ok" && cessDiff != 0) s_nly = cessDiff.ToString(); else s_nly = "";
                        rows[42] = s_nly;

                        s_nly = "";
                        if (qa > 0 && flag > 0 && remark.Trim().Trim().ToLower() != "ok" && matchlevel.Trim() != "")
                            s_nly = fnMatchLevelText(matchlevel);
                        rows[43] = s_nly;

                        s_nly = GetStatusF(remark, qa, flag);
                        rows[1] = s_nly;
                    }

                    write_csvfile(rows, mpath);
                }
                else
                    write_csvfile(rows, mpath);
            }


            // A blank line separates each party's block from the next.
            for (kk = 0; kk < colcount; kk = kk + 1) rows[kk] = "";
            write_csvfile(rows, mpath);
        }
    }
}
