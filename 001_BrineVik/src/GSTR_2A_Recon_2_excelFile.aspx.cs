/*
 * Writes a GST note reconciliation report to a CSV file, setting the company's records beside the
 * GSTN-side data (GSTR-2A, or GSTR-2B when ReportId is "2B"). It reads year, period and filter
 * from QueryParams, plus the optional pFrom and pTo, and builds a title from them. It then
 * recreates the file at mpath and appends a company line, the title, a band header and the column
 * headers, all through write_csvfile. Table 0 of the DataSet gives the distinct party GSTINs
 * (ctin), and table 1 is filtered by each of them so that every matching row becomes one line.
 * Filter 3 keeps each line to the 19 record-side columns; every other filter writes 48 columns
 * covering records, the GSTN side and the differences.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.IO;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// The year, period and filter query values must parse as integers, or Int32.Parse throws
    /// before any file is written. ds must hold at least two tables, and table 1 must carry both
    /// the record-side and the GSTN-suffixed columns read below.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22DetailCSV_Noteratewise(DataSet ds, string mpath)
    {
        int myear = Int32.Parse(QueryParams["year"]);
        int period = Int32.Parse(QueryParams["period"]);
        string gst = "";
        string party = "";
        string monthcode = "";


        // The title follows ReportId and filter. For example, filter 3 with ReportId "2B" gives
        // "GSTR-2B Reconciliation Details (Not in GSTR-2B)". A filter value outside 1 to 5 leaves
        // tx empty, so no suffix in brackets is added.
        string t = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") t = "GSTR-2B Reconciliation Details";
        string tx = "";
        if (Int32.Parse(QueryParams["filter"]) == 1) tx = "Partly Matched";
        if (Int32.Parse(QueryParams["filter"]) == 2) tx = "Matched";
        if (Int32.Parse(QueryParams["filter"]) == 5) tx = "UnMatched";
        if (Int32.Parse(QueryParams["filter"]) == 3)
        {
            tx = "Not in GSTR-2A";
            if (ReportId == "2B") tx = "Not in GSTR-2B";
        }
        if (Int32.Parse(QueryParams["filter"]) == 4) tx = "Not in Records";
        if(tx.Trim()!="")t += " ("+tx+")";

        // A nonzero period names that single month, unless pFrom or pTo is given, in which case a
        // month range is shown. A missing or "undefined" pFrom or pTo counts as 0.
        if (period != 0)
        {
            var clspcommon = new GstReporting.clspcommon();
            int qfrom = 0, qto = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") qfrom = Int32.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") qto = Int32.Parse(QueryParams["pTo"]);

            if (qfrom == 0 && qto == 0) t += "  Month : " + clspcommon.Return_MonName(period);
            else t += "  Month : " + clspcommon.Return_MonName(qfrom) + "-" + clspcommon.Return_MonName(qto);
        }
        else
        {
            int qfrom = 0, qto = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined") qfrom = Int32.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined") qto = Int32.Parse(QueryParams["pTo"]);
            // Both else branches belong to the ReportId test, so for "2B" the title always reads
            // "Month : All", whatever pFrom and pTo hold. Only the other report shows a
            // first-three-letter month range.
            if (ReportId != "2B")
                if (qfrom == 0 && qto == 0) t += "  Month : All";
                else t += "  Month : " + getMonthshortFirstThree(qfrom.ToString()) + " - " + getMonthshortFirstThree(qto.ToString());
            else t += "  Month : All";
        }

        // The array length must cover the highest index written: 47 for 48 columns. With filter 3
        // the array has only 19 slots, so every write to index 19 or above sits behind a filter !=
        // 3 check.
        int colcount = 48;
        if (Int32.Parse(QueryParams["filter"]) == 3) colcount = 19;


        decimal cs, ty, diff;
        cs = 0;
        ty = 0;
        diff = 0;
        string tx2 = "";

        EvraNia.Coffice cof = new EvraNia.Coffice();
        // The company name line is built as "Name (GSTIN) (F.Y.:Y-Y+1)", where Y is the year query
        // value.
        DataRow cdro = cof.GetClientDetailDro("Name", sCodeNo, 0);
        string compname = cdro["Name"].ToString();
        string cgstnno = cdro["GSTIN"].ToString();
        string cperiod = "F.Y.:" + myear.ToString() + "-" + Convert.ToString(myear + 1);

        compname = compname + " (" + cgstnno + ") (" + cperiod + ")";
        // File.Create replaces any existing file at mpath with an empty one and is closed at once.
        // After that, every header and data line is written through write_csvfile using the same
        // path.
        FileStream fs = File.Create(mpath);
        fs.Close();


        string[] col;
        
        col = new string[colcount];
        // One col array is reused for every line, so it is blanked before each line is filled.
        // Without this, values would carry over from the line before.
        for (int i = 0; i < colcount; i++) col[i] = "";


        col[0] = compname;
        write_csvfile(col, mpath);
        for (int i = 0; i < colcount; i++) col[i] = "";
        col[0] = t;
        write_csvfile(col, mpath);

        for (int i = 0; i < colcount; i++) col[i] = "";
        col[0] = "As per Records";
        if (Int32.Parse(QueryParams["filter"]) != 3)
        {
            // The band header places the GSTN-side label at column 19, where that block starts,
            // and "Difference" at column 34.
            col[19] = getAsper2a2b();
            col[34] = "Difference";
        }
        write_csvfile(col, mpath);

        for (int i = 0; i < colcount; i++) col[i] = "";
        col[0] = "Sr";
        col[1] = "Status";
        col[2] = "Party";
        col[3] = "GSTIN";
        col[4] = "Period";
        col[5] = "Note No";
        col[6] = "POS";
        col[7] = "Note Date";
        col[8] = "Note Type";
        col[9] = "Note Value";
        col[10] = "Taxable Value";
        col[11] = "TAX";
        col[12] = "IGST";
        col[13] = "CGST";
        col[14] = "SGST";
        col[15] = "CESS";
        col[16] = "CFS";
        col[17] = "RC";
        col[18] = "Remark";

        if (Int32.Parse(QueryParams["filter"]) != 3)
        {

            col[19] = "Period";
            col[20] = "Note No";
            col[21] = "POS";
            col[22] = "Note Date";
            col[23] = "Note Type";
            col[24] = "Note Value";
            col[25] = "Taxable Value";
            col[26] = "Rate";
            col[27] = "TAX";
            col[28] = "IGST";
            col[29] = "CGST";
            col[30] = "SGST";
            col[31] = "CESS";
            col[32] = "3B Status";
            col[33] = "R1 Date";
            col[34] = "RC";
            col[35] = "Remark";

            col[36] = "Period";
            col[37] = "Note No";
            col[38] = "POS";
            col[39] = "Note Date";
            col[40] = "Note Value";
            col[41] = "Taxable Value";
            col[42] = "TAX";
            col[43] = "IGST";
            col[44] = "CGST";
            col[45] = "SGST";
            col[46] = "CESS";
            col[47] = "Remark/Matching Criteria";
        }

        write_csvfile(col, mpath);

        // These amounts belong to a single row and are reset at the top of each row, so they never
        // add up across rows.
        decimal amt, igst, cgst, sgst, cess, txval, txval_gstr2a, tax2b, igst2b, cgst2b, sgst2b, cess2b, taxdiff, igstdiff, cgstdiff, sgstdiff, cessdiff, txvaldiff;
        amt = 0;
        igst = 0;
        cgst = 0;
        sgst = 0;
        cess = 0;
        txval = 0;
        txval_gstr2a = 0;

        tax2b = 0;
        igst2b = 0;
        cgst2b = 0;
        sgst2b = 0;
        cess2b = 0;
        txvaldiff = 0;

        taxdiff = 0;
        igstdiff = 0;
        cgstdiff = 0;
        sgstdiff = 0;
        cessdiff = 0;


        int j = 0;

        DataView dvdist = null;
        dvdist = ds.Tables[0].DefaultView;
        DataView dv1_gstr2a = null;
        dv1_gstr2a = ds.Tables[1].DefaultView;

        // Table 0 supplies only the distinct GSTIN list. The note rows themselves come from table
        // 1, filtered by each GSTIN in turn.
        DataTable dtctin = dvdist.ToTable(true, new string[] { "ctin" });
        for (int ctincnt = 0; ctincnt < dtctin.Rows.Count; ctincnt++)
        {
            gst = dtctin.Rows[ctincnt]["ctin"].ToString();

            dv1_gstr2a.RowFilter = "ctin='" + gst + "'";

            // The party name is taken from the first matching row of table 1 and stays blank when
            // the GSTIN has no rows there.
            if (dv1_gstr2a.Count > 0) party = dv1_gstr2a[0]["cname"].ToString(); else party = "";

            DataTable x_Table = dv1_gstr2a.ToTable();
            DataView dvinvoice = x_Table.DefaultView;
            // dvinvoicedist is a plain copy of the filtered rows with no de-duplication, so every
            // row in table 1 for this GSTIN prints as its own line.
            DataView dvinvoicedist = dvinvoice.ToTable().DefaultView;

            int u = 0, changeval=0;
            // Despite the prev_ prefix, these hold values from the current row, kept so the record
            // side and the GSTN side can be compared field by field. prev_epos holds the GSTN note
            // number and prev_filing the GSTN POS code.
            string prev_fmon_2a  =  "", prev_filing = "", prev_invoiceno = "", prev_pos = "", prev_epos = "", prev_inv_dt = "", prev_finv_studt = "", prev_matchstatus = "";
            for (int invcnt = 0; invcnt < dvinvoicedist.Count; invcnt++)
            {
                // j numbers the lines continuously across all parties rather than restarting for
                // each GSTIN.
                j = j + 1;
                for (int i = 0; i < colcount; i++) col[i] = "";
                col[0] = j.ToString();
                changeval = 0;
                amt = 0;
                igst = 0;
                cgst = 0;
                sgst = 0;
                cess = 0;
                txval = 0;
                cs = 0;
                ty = 0;
                diff = 0;
                tax2b = 0;
                igst2b = 0;
                cgst2b = 0;
                sgst2b = 0;
                cess2b = 0;
                taxdiff = 0;
                igstdiff = 0;
                cgstdiff = 0;
                sgstdiff = 0;
                cessdiff = 0;
                txval_gstr2a = 0;
                txvaldiff = 0;
                u = 0;
                tx2 = "";
                DataRow dr = dvinvoicedist[invcnt].Row;

                u = 1;
                // u marks whether the record side exists: 1 only when swperiod is neither blank
                // nor "0".
                if (dr["swperiod"].ToString().Trim() == "" || dr["swperiod"].ToString().Trim() == "0") u = 0;

                monthcode = dr["swperiod"].ToString();

                col[2] = party;
                col[3] = gst;
                col[4] = getMonthshortFirstThree(monthcode) + "," + dr["source_year"].ToString();

                col[5] = dr["inum"].ToString();
                prev_invoiceno = dr["inum"].ToString();

                col[6] = gststatenamebygstcode(dr["pos"].ToString());
                prev_pos = dr["pos"].ToString();
                tx2 = dr["idt"].ToString();
                // Both dates are formatted the same way, dd-MMM-yy, and kept in that form. This is
                // why the later date comparison works on equal text.
                if (tx2.Trim() != "") tx2 = Convert.ToDateTime(tx2).ToString("dd-MMM-yy");
                prev_inv_dt = tx2;


                col[7] = tx2;
                tx2 = GetDebitCredit(dr["ntty"].ToString());
                col[8] = tx2;
                tx2 = dr["val"].ToString(); amt = CDec(dr["val"].ToString());
                col[9] = tx2;
                tx2 = dr["txval"].ToString();
                txval = CDec(dr["txval"].ToString());
                col[10] = tx2;
                tx2 = dr["iamt"].ToString();
                igst = CDec(dr["iamt"].ToString());
                col[12] = tx2;
                tx2 = dr["camt"].ToString();
                cgst = CDec(dr["camt"].ToString());
                col[13] = tx2;
                tx2 = dr["samt"].ToString();
                sgst = CDec(dr["samt"].ToString());
                col[14] = tx2;
                tx2 = dr["csamt"].ToString();
                cess = CDec(dr["csamt"].ToString());
                col[15] = tx2;
                // The TAX column is the sum of the four tax parts. For example, IGST 0, CGST 90,
                // SGST 90 and CESS 0 give 180.
                cs = igst + cgst + sgst + cess;
                tx2 = cs.ToString();
                col[11] = tx2;
                tx2 = getYesNo(dr["rchrg"].ToString());
                col[17] = tx2;
                col[16] = getYesNo(dr["cfs"].ToString());
                col[18] = dr["remark"].ToString();

                prev_matchstatus = dr["matchlevel_desc"].ToString();
                string matchlevel = "";
                // Both values are blanked on purpose. prev_matchstatus and matchlevel stay empty
                // unless the GSTN block sets them, so the criteria column (col 47) can be filled
                // only for a note found on both sides.
                matchlevel = ""; prev_matchstatus = "";
                if(int.Parse(QueryParams["filter"])!=3)
                    {
                    // A non-empty swperiodGSTN means the GSTN side has this note. changeval = 1
                    // records that fact for the mismatch checks and the status below.
                    if (dr["swperiodGSTN"].ToString() != "")
                    {
                        changeval = 1;
                        tx2 = dr["swperiodGSTN"].ToString();
                        prev_fmon_2a = tx2;
                        tx2 = getMonthshortFirstThree(tx2) + "," + dr["source_year"].ToString();
                        col[19] = tx2;

                        tx2 = dr["inumGSTN"].ToString();
                        prev_epos = tx2;
                        // A blank GSTN note number is written as a single space. prev_epos keeps
                        // the unpadded value for comparison.
                        if (tx2.Trim() == "") tx2 = " ";
                        col[20] = tx2;
                        tx2 = gststatenamebygstcode(dr["posGSTN"].ToString());
                        prev_filing = dr["posGSTN"].ToString();
                        col[21] = tx2;

                        tx2 = dr["idtGSTN"].ToString();
                        if (tx2.Trim() != "") tx2 = Convert.ToDateTime(tx2).ToString("dd-MMM-yy");
                        prev_finv_studt = tx2;

                        col[22] = tx2;
                        tx2 = GetDebitCredit(dr["nttyGSTN"].ToString());
                        col[23] = tx2;

                        // tax2b holds the GSTN note value (val), not a tax amount. It is set
                        // against the record-side amt to give the Note Value difference.
                        tx2 = dr["valGSTN"].ToString(); tax2b = CDec(dr["valGSTN"].ToString());

                        col[24] = tx2;
                        tx2 = dr["txvalGSTN"].ToString();
                        txval_gstr2a = CDec(dr["txvalGSTN"].ToString());
                        col[25] = tx2;
                        tx2 = dr["rateGSTN"].ToString();
                        col[26] = tx2;
                        tx2 = dr["iamtGSTN"].ToString();
                        igst2b = CDec(dr["iamtGSTN"].ToString());
                        col[28] = tx2;
                        tx2 = dr["camtGSTN"].ToString();
                        cgst2b = CDec(dr["camtGSTN"].ToString());
                        col[29] = tx2;
                        tx2 = dr["samtGSTN"].ToString();
                        sgst2b = CDec(dr["samtGSTN"].ToString());
                        col[30] = tx2;
                        tx2 = dr["csamtGSTN"].ToString();
                        cess2b = CDec(dr["csamtGSTN"].ToString());
                        col[31] = tx2;
                        ty = igst2b + cgst2b + sgst2b + cess2b;
                        tx2 = ty.ToString();
                        col[27] = tx2;
                        tx2 = get3BSTATUS(dr["cfs3BGSTN"].ToString());
                        col[32] = tx2;
                        tx2 =dr["fldtr1GSTN"].ToString();
                        col[33] = tx2;
                        tx2 = getYesNo(dr["rchrgGSTN"].ToString());
                        col[34] = tx2;

                        col[35] = dr["remarkGSTN"].ToString();
                        prev_matchstatus = dr["matchlevel_descGSTN"].ToString();
                        matchlevel = dr["matchlevelGSTN"].ToString();

                        tx2 = party; col[2] = tx2;
                        tx2 = gst; col[3] = tx2;

                    }
                }
                // For filter 3 only the 19 record-side columns are written.
                if (Int32.Parse(QueryParams["filter"]) != 3)
                {
                    // Each difference is the GSTN value minus the record value. For example, a
                    // taxable value of 1000 in records and 1200 on the GSTN side gives 200. When
                    // the GSTN side is absent, its values stay 0 and each difference is the record
                    // amount negated, so 1000 becomes -1000.
                    diff = ty - cs;
                    taxdiff = tax2b - amt;
                    txvaldiff = txval_gstr2a - txval;
                    igstdiff = igst2b - igst;
                    cgstdiff = cgst2b - cgst;
                    sgstdiff = sgst2b - sgst;
                    cessdiff = cess2b - cess;

                    // Field mismatch flags are set only when both sides exist and the GSTN match
                    // status is not "ok". The checks compare the period code, the note number, the
                    // POS code and the formatted date.
                    if (changeval > 0 && u > 0 && prev_matchstatus.Trim().Trim().ToLower() != "ok")
                    {
                        tx2 = prev_fmon_2a == monthcode ? "" : "Mismatch";
                        col[36] = tx2;
                        tx2 = prev_epos == prev_invoiceno ? "" : "Mismatch";
                        col[37] = tx2;
                        tx2 = prev_filing == prev_pos ? "" : "Mismatch";
                        col[38] = tx2;
                        tx2 = prev_finv_studt == prev_inv_dt ? "" : "Mismatch";
                        col[39] = tx2;
                    }
                    else
                    {
                        tx2 = ""; col[36] = tx2; col[37] = tx2; col[38] = tx2; col[39] = tx2;
                    }

                    tx2 = taxdiff.ToString(); col[40] = tx2;
                    tx2 = txvaldiff.ToString(); col[41] = tx2;
                    tx2 = diff.ToString(); col[42] = tx2;
                    tx2 = igstdiff.ToString(); col[43] = tx2;
                    tx2 = cgstdiff.ToString(); col[44] = tx2;
                    tx2 = sgstdiff.ToString(); col[45] = tx2;
                    tx2 = cessdiff.ToString(); col[46] = tx2;

                    if (changeval > 0 && u > 0 && prev_matchstatus.Trim().Trim().ToLower() != "ok")
                    {
                        tx2 = "";
                        // The matching-criteria text is filled only under the same condition, and
                        // only when matchlevelGSTN is not blank.
                        if (matchlevel.Trim() != "") tx2 = fnMatchLevelText(matchlevel);
                    }
                    else tx2 = "";

                    col[47] = tx2;
                }
                // The status comes from GetStatusF, using the match description, changeval and u.
                // Under filter 3 the GSTN block never runs, so it always receives an empty status
                // and changeval 0.
                col[1] = GetStatusF(prev_matchstatus, changeval, u);

                //PRINT ON FILE
                write_csvfile(col, mpath);
            }
        }
        
    }
}
