/*
 * Builds a GSTR-2A or GSTR-2B reconciliation report as CSV and writes it row by row through
 * write_csvfile into the file at mpath. Both export methods follow the same flow: read year,
 * period and filter from QueryParams, compose a title, recreate the file, then write the company,
 * title, band and column-header rows. They then walk every distinct ctin in table 0 of the DataSet
 * and emit one numbered line for each table 1 row with that ctin. A line holds the own-records
 * values on the left, the GSTN-side values in the middle, and the differences and mismatch flags
 * on the right; with filter 3 only the left block is written. The rate-wise variant adds a Rate
 * column on each side, which shifts the later columns right by one, and builds its month text
 * differently when period is 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.SessionState;
using System.IO;

using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Common;


public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// Rate-wise layout: own-records columns 0-18 with Rate at 10, GSTN-side columns 19-34 with
    /// Rate at 25, and flag and difference columns 35-46. Year, period and filter go through
    /// int.Parse without a check, so a missing or non-numeric value throws before any file is
    /// touched.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22DetailCSVratewise(DataSet ds, string mpath)
    {
        int ifinyear = int.Parse(QueryParams["year"]);
        int iperiod = int.Parse(QueryParams["period"]);
        string gstnno = "";
        string cname = "";

        string tr1 = "GSTR-2A Reconciliation Details";
        // Only ReportId "2B" switches the wording; any other value keeps the 2A heading.
        if (ReportId == "2B") tr1 = "GSTR-2B Reconciliation Details";
        string tr3 = "";
        // Filter codes 1, 2, 5, 3 and 4 each add a bracketed qualifier, and any other code leaves
        // tr3 empty, so the title gets no brackets. Example: filter 3 with ReportId "2B" gives
        // "GSTR-2B Reconciliation Details (Not in GSTR-2B)".
        if (int.Parse(QueryParams["filter"]) == 1) tr3 = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) tr3 = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) tr3 = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            tr3 = "Not in GSTR-2A";
            if (ReportId == "2B") tr3 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) tr3 = "Not in Records";
        if (tr3.Trim() != "") tr1 = tr1 + " (" + tr3 + ")";

        // A non-zero period names one month unless pFrom or pTo is non-zero, in which case a
        // from-to range is used instead and a missing bound is passed as 0. The literal text
        // "undefined" counts as missing and leaves that bound at 0.
        if (iperiod != 0)
        {
            GstReporting.clspcommon obj = new GstReporting.clspcommon();
            int p_ifrom = 0;
            int p_ito = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                p_ifrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                p_ito = int.Parse(QueryParams["pTo"]);
            if (p_ifrom == 0 && p_ito == 0)
                tr1 = tr1 + "  Month : " + obj.Return_MonName(iperiod);
            else
                tr1 = tr1 + "  Month : " + obj.Return_MonName(p_ifrom) + "-" + obj.Return_MonName(p_ito);
        }
        else
        {
            // With period 0, the 2A report prints the pFrom-pTo range as short month names, or
            // "All" when both are 0; the 2B report always prints "All" here.
            int p_ifrom = 0, p_ito = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                p_ifrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                p_ito = int.Parse(QueryParams["pTo"]);
            if (ReportId != "2B")
            {
                if (p_ifrom == 0 && p_ito == 0)
                    tr1 = tr1 + "  Month : All";
                else
                    tr1 = tr1 + "  Month : " + getMonthshortFirstThree(p_ifrom.ToString()) + " - " + getMonthshortFirstThree(p_ito.ToString());
            }
            else
            {
                tr1 = tr1 + "  Month : All";
            }
        }

        // icol sizes every output row. 47 covers all three blocks, while filter 3 keeps only the
        // 19 own-records columns 0-18, so the GSTN and difference indices are never written in
        // that case.
        int icol = 47;
        if (int.Parse(QueryParams["filter"]) == 3) icol = 19;

        string txinvdate = "";
        string compare = "";

        // The company line comes from the client record for sCodeNo, and that DataRow must carry
        // Name and GSTIN columns or the indexer throws. For finyear Y the suffix reads
        // "F.Y.:Y-(Y+1)".
        EvraNia.Coffice objFunction = new EvraNia.Coffice();
        DataRow dr_comp = objFunction.GetClientDetailDro("Name", sCodeNo, 0);
        string companyname = dr_comp["Name"].ToString();
        string assessee_gst = dr_comp["GSTIN"].ToString();
        string str_year = "F.Y.:" + ifinyear.ToString() + "-" + Convert.ToString(ifinyear + 1);
        companyname = companyname + " (" + assessee_gst + ") (" + str_year + ")";
        // File.Create empties any earlier file at mpath, and the stream is closed at once so that
        // no handle stays open while write_csvfile writes the rows.
        FileStream fs = File.Create(mpath);
        fs.Close();

        // One array is reused for every line. Before each line all icol cells are reset to empty,
        // so no value from the previous line leaks into columns the next line leaves unset.
        string[] row = new string[icol];
        int r = 0;
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = companyname;
        this.write_csvfile(row, mpath);


        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = tr1;
        this.write_csvfile(row, mpath);

        // Band row above the headers that labels the blocks; with filter 3 only the own-records
        // label appears.
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = "As per Records";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            row[18] = getAsper2a2b();
            row[32] = "Difference";
        }
        this.write_csvfile(row, mpath);


        // Header order has to match the indices the data loop fills. The final block lists the
        // four field flags, then the differences for value, taxable value, total tax and the four
        // tax heads, then the matching-criteria text.
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = "Sr";
        row[1] = "Status";
        row[2] = "Party";
        row[3] = "GSTIN";
        row[4] = "Period";
        row[5] = "Invoice No";
        row[6] = "POS";
        row[7] = "Invoice Date";
        row[8] = "Invoice Value";
        row[9] = "Taxable Value";
        row[10] = "Rate";
        row[11] = "TAX";
        row[12] = "IGST";
        row[13] = "CGST";
        row[14] = "SGST";
        row[15] = "CESS";
        row[16] = "CFS";
        row[17] = "RC";
        row[18] = "Remark";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            row[19] = "Period";
            row[20] = "Invoice No";
            row[21] = "POS";
            row[22] = "Invoice Date";
            row[23] = "Invoice Value";
            row[24] = "Taxable Value";
            row[25] = "Rate";
            row[26] = "TAX";
            row[27] = "IGST";
            row[28] = "CGST";
            row[29] = "SGST";
            row[30] = "CESS";
            row[31] = "3B Status";
            row[32] = "R1 Date";
            row[33] = "RC";
            row[34] = "Remark";
            row[35] = "Period";
            row[36] = "Invoice No";
            row[37] = "POS";
            row[38] = "Invoice Date";
            row[39] = "Invoice Value";
            row[40] = "Taxable Value";
            row[41] = "TAX";
            row[42] = "IGST";
            row[43] = "CGST";
            row[44] = "SGST";
            row[45] = "CESS";
            row[46] = "Remark/Matching Criteria";
        }
        this.write_csvfile(row, mpath);

        int rowct = 0;

        // Table 0 only supplies the party list, reduced to distinct ctin values. Table 1 supplies
        // the party name and the detail rows. A ctin found only in table 1 is never reached, and
        // one found only in table 0 produces no lines.
        DataView vparty = ds.Tables[1].DefaultView;
        DataView view = ds.Tables[0].DefaultView;
        DataTable cctopd = view.ToTable(true, new string[] { "ctin" });
        int gstinrecords = 0;
        for (gstinrecords = 0; gstinrecords < cctopd.Rows.Count; gstinrecords++)
        {
            DataRow rec = cctopd.Rows[gstinrecords];
            gstnno = rec["ctin"].ToString();
            // Single quotes are doubled so that a quote inside the GSTIN stays part of the
            // RowFilter string literal instead of ending it.
            vparty.RowFilter = "ctin='" + gstnno.Replace("'", "''") + "'";
            // The party name comes from the first filtered row, or is empty when table 1 has no
            // row for this ctin.
            cname = vparty.Count > 0 ? vparty[0]["cname"].ToString() : string.Empty;   
            // ToTable copies the filtered rows into a new table, so the row loop reads a snapshot
            // that the next party's RowFilter change cannot alter.
            DataTable dttab = vparty.ToTable();
            DataView vp = dttab.DefaultView;
            DataView newview = vp.ToTable().DefaultView;
            // These holders live for the whole party, so the GSTN ones can still hold values from
            // an earlier row. They are only compared when tabslip is 1 for the current row, which
            // means they were just refilled.
            int tabslip = 0; int taboriginal = 0;
            string rem1 = "";
            string strperiod = "";
            string strperiodgstn = "";
            string strinum = "";
            string strinumgstn = "";
            string strpos = "";
            string strposgstn = "";
            string stridt = "";
            string stridtgstn = "";
            for (int i = 0; i < newview.Count; i++)
            {                
                // rowct is not reset per party, so the Sr numbers run continuously through the
                // whole file.
                rowct += 1;
                for (r = 0; r < icol; r++) { row[r] = ""; }
                row[0] = rowct.ToString();
                // All amounts restart at zero for each row. When the GSTN side is absent, its
                // figures stay zero and every difference becomes the negative of the own value.
                decimal totaldiff3b = 0.00m;
                decimal invdiffA = 0.00m;
                decimal invdiffT = 0.00m;
                decimal invdiffi = 0.00m;
                decimal invdiffc = 0.00m;
                decimal invdiffs = 0.00m;
                decimal invdiffcs = 0.00m;
                decimal ivaldiff = 0.00m;
                decimal txvaldiff = 0.00m;
                decimal totaltax = 0.00m;
                decimal totaltaxgstn = 0.00m;
                decimal iamt = 0.00m;
                decimal camt = 0.00m;
                decimal samt = 0.00m;
                decimal csamt = 0.00m;
                decimal ivaldiffgstn = 0.00m;
                decimal txvaldiffgstn = 0.00m;
                decimal iamtgstn = 0.00m;
                decimal camtgstn = 0.00m;
                decimal samtgstn = 0.00m;
                decimal csamtgstn = 0.00m;
                taboriginal = tabslip = 0;
                rem1 = "";
                compare = "";
                txinvdate = "";
                DataRow dr = newview[i].Row;
                // taboriginal marks that an own-records entry exists: it is 1 unless swperiod is
                // blank or "0".
                taboriginal = 1;
                if (dr["swperiod"].ToString().Trim() == "" || dr["swperiod"].ToString().Trim() == "0") taboriginal = 0;
                string period = dr["period"].ToString();
                strperiod = dr["swperiod"].ToString();
                // Party and GSTIN are set here so that rows without a GSTN side still show them;
                // the GSTN block writes the same values again.
                row[2] = cname;//overide later
                row[3] = gstnno;
                // Period is the short month of swperiod followed by a comma and source_year.
                row[4] = getMonthshortFirstThree(strperiod) + "," + dr["source_year"].ToString();
                row[5] = dr["inum"].ToString();
                strinum = dr["inum"].ToString();
                // POS is displayed as a state name, but the raw code is kept in strpos for the
                // mismatch test.
                row[6] = gststatenamebygstcode(dr["pos"].ToString());
                strpos = dr["pos"].ToString();
                txinvdate = dr["idt"].ToString();

                // The date is normalised to dd-MMM-yy before it is stored in stridt, so the later
                // comparison ignores time parts and source formatting. A non-empty value that
                // Convert.ToDateTime cannot parse throws and stops the export partway through the
                // file.
                if (txinvdate.Trim() != "")
                    txinvdate = Convert.ToDateTime(txinvdate).ToString("dd-MMM-yy");
                stridt = txinvdate;
                row[7] = txinvdate;//date
                txinvdate = dr["val"].ToString();
                // The cell shows the raw text, while CDec gives the decimal used for the totals
                // and differences.
                ivaldiff = CDec(dr["val"].ToString());
                row[8] = txinvdate;
                //value
                txinvdate = dr["txval"].ToString();
                txvaldiff = CDec(dr["txval"].ToString());
                row[9] = txinvdate;
                txinvdate = dr["rate"].ToString();
                row[10] = txinvdate;
                txinvdate = dr["iamt"].ToString();
                iamt = CDec(dr["iamt"].ToString());
                row[12] = txinvdate;
                txinvdate = dr["camt"].ToString();
                camt = CDec(dr["camt"].ToString());
                row[13] = txinvdate;
                txinvdate = dr["samt"].ToString();
                samt = CDec(dr["samt"].ToString());
                row[14] = txinvdate;
                txinvdate = dr["csamt"].ToString();
                csamt = CDec(dr["csamt"].ToString());
                row[15] = txinvdate;
                // TAX is the sum of the four heads, e.g. IGST 0 + CGST 90 + SGST 90 + CESS 0 gives
                // 180; it is written to column 11, ahead of the heads it sums.
                totaltax = iamt + camt + samt + csamt;
                txinvdate = totaltax.ToString();
                row[11] = txinvdate;
                txinvdate = getYesNo(dr["rchrg"].ToString());
                row[17] = txinvdate;
                txinvdate = getYesNo(dr["cfs"].ToString());
                row[16] = txinvdate;
                txinvdate = dr["remark"].ToString();
                row[18] = txinvdate;
                // compare and rem1 end up empty here, so only a row with a GSTN side supplies a
                // match description and level to the flag, remark and status logic.
                compare = dr["matchlevel_desc"].ToString();
                rem1 = "";
                compare = "";

                // Filter 3 skips the GSTN block, the differences and the flags, and leaves those
                // columns at their empty reset.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // tabslip becomes 1 only when swperiodGSTN has text, which marks that a
                    // GSTN-side entry exists for this row.
                    if (dr["swperiodGSTN"].ToString() != "")
                    {
                        tabslip = 1;
                        strperiodgstn = dr["swperiodGSTN"].ToString();
                        txinvdate = getMonthshortFirstThree(strperiodgstn) + "," + dr["source_year"].ToString();
                        row[19] = txinvdate;
                        txinvdate = dr["inumGSTN"].ToString();
                        // strinumgstn keeps the raw invoice number, captured before a blank cell
                        // is replaced by a single space for display, so the mismatch test compares
                        // the real values.
                        strinumgstn = txinvdate;
                        if (txinvdate.Trim() == "") txinvdate = " ";
                        row[20] = txinvdate;
                        txinvdate = gststatenamebygstcode(dr["posGSTN"].ToString());
                        strposgstn = dr["posGSTN"].ToString();
                        row[21] = txinvdate;
                        txinvdate = dr["idtGSTN"].ToString();

                        if (txinvdate.Trim() != "")
                            txinvdate = Convert.ToDateTime(txinvdate).ToString("dd-MMM-yy");
                        stridtgstn = txinvdate;
                        row[22] = txinvdate;//date
                        txinvdate = dr["valGSTN"].ToString();
                        ivaldiffgstn = CDec(dr["valGSTN"].ToString());
                        row[23] = txinvdate;
                        //value
                        txinvdate = dr["txvalGSTN"].ToString();
                        txvaldiffgstn = CDec(dr["txvalGSTN"].ToString());
                        row[24] = txinvdate;
                        txinvdate = dr["rateGSTN"].ToString();
                        row[25] = txinvdate;
                        txinvdate = dr["iamtGSTN"].ToString();
                        iamtgstn = CDec(dr["iamtGSTN"].ToString());
                        row[27] = txinvdate;
                        txinvdate = dr["camtGSTN"].ToString();
                        camtgstn = CDec(dr["camtGSTN"].ToString());
                        row[28] = txinvdate;
                        txinvdate = dr["samtGSTN"].ToString();
                        samtgstn = CDec(dr["samtGSTN"].ToString());
                        row[29] = txinvdate;
                        txinvdate = dr["csamtGSTN"].ToString();
                        csamtgstn = CDec(dr["csamtGSTN"].ToString());
                        row[30] = txinvdate;
                        totaltaxgstn = iamtgstn + camtgstn + samtgstn + csamtgstn;
                        txinvdate = totaltaxgstn.ToString();
                        row[26] = txinvdate;
                        //3B
                        txinvdate = get3BSTATUS(dr["cfs3BGSTN"].ToString());
                        row[31] = txinvdate;                        
                        txinvdate = dr["fldtr1GSTN"].ToString();
                        row[32] = txinvdate;
                        txinvdate = getYesNo(dr["rchrgGSTN"].ToString());
                        row[33] = txinvdate;
                        txinvdate = dr["remarkGSTN"].ToString();
                        row[34] = txinvdate;
                        // The GSTN-side match description and level drive the status column, the
                        // field flags and the matching-criteria text.
                        compare = dr["matchlevel_descGSTN"].ToString();                        
                        rem1 = dr["matchlevelGSTN"].ToString();
                        txinvdate = cname; //overide
                        row[2] = txinvdate;
                        txinvdate = gstnno; //overide
                        row[3] = txinvdate;

                    }

                    // Differences are GSTN minus own records. For example, val 1000 against
                    // valGSTN 1180 gives 180, and a row with no GSTN side and val 1000 gives
                    // -1000.
                    invdiffA = ivaldiffgstn - ivaldiff;
                    totaldiff3b = totaltaxgstn - totaltax;
                    invdiffT = txvaldiffgstn - txvaldiff;
                    invdiffi = iamtgstn - iamt;
                    invdiffc = camtgstn - camt;
                    invdiffs = samtgstn - samt;
                    invdiffcs = csamtgstn - csamt;

                    // Field flags are set only when both sides exist and the match description,
                    // trimmed and lower-cased, is not "ok", so a row matched as "OK" gets blank
                    // flags. Each flag is an exact string comparison: POS is judged on codes and
                    // dates on their dd-MMM-yy form.
                    if (tabslip > 0 && taboriginal > 0 && compare.Trim().Trim().ToLower() != "ok")
                    {
                        txinvdate = strperiodgstn == strperiod ? "" : "Mismatch";
                        row[35] = txinvdate;

                        txinvdate = strinumgstn == strinum ? "" : "Mismatch";
                        row[36] = txinvdate;

                        txinvdate = strposgstn == strpos ? "" : "Mismatch";
                        row[37] = txinvdate;

                        txinvdate = stridtgstn == stridt ? "" : "Mismatch";
                        row[38] = txinvdate;
                    }
                    else
                    {
                        // A row that is matched, or that lacks either side, gets empty flag cells.
                        txinvdate = "";
                        row[35] = txinvdate;
                        row[36] = txinvdate;
                        row[37] = txinvdate;
                        row[38] = txinvdate;
                    }

                    // The difference cells are filled even when one side is missing, so a
                    // one-sided row shows the full amounts as differences.
                    txinvdate = invdiffA.ToString();
                    row[39] = txinvdate;
                    txinvdate = invdiffT.ToString();
                    row[40] = txinvdate;
                    txinvdate = totaldiff3b.ToString();
                    row[41] = txinvdate;
                    txinvdate = invdiffi.ToString();
                    row[42] = txinvdate;
                    txinvdate = invdiffc.ToString();
                    row[43] = txinvdate;
                    txinvdate = invdiffs.ToString();
                    row[44] = txinvdate;
                    txinvdate = invdiffcs.ToString();
                    row[45] = txinvdate;

                    txinvdate = "";

                    // The matching-criteria text uses the same gate as the flags and also needs a
                    // non-blank GSTN match level before fnMatchLevelText is called.
                    if (tabslip > 0 && taboriginal > 0 && compare.Trim().Trim().ToLower() != "ok" && rem1.Trim() != "") txinvdate = fnMatchLevelText(rem1);
                    row[46] = txinvdate;
                }

                // Status is decided last so that it sees the compare value and both presence
                // markers as set above. For filter 3, compare is empty and tabslip is 0.
                txinvdate = GetStatusF(compare, tabslip, taboriginal);
                row[1] = txinvdate;
                // Each line is written as soon as it is built, so the file grows one detail row at
                // a time.
                this.write_csvfile(row, mpath);
            }
        }
    }

    /// <summary>
    /// Turns a filing code into text without regard to case: "y" gives Filed, "n" gives Not Filed,
    /// and any other value gives empty, including the empty text a DBNull cell yields through
    /// ToString.
    /// </summary>
    private string get3BSTATUS(string Rr)
    {
        string Resultz = Rr;
        if (Rr.ToUpper() == "Y")
            Resultz = "Filed";
        else if (Rr.ToUpper() == "N")
            Resultz = "Not Filed";
        else
            Resultz = "";
        return Resultz;
    }

    /// <summary>
    /// Layout without Rate: own-records columns 0-17, GSTN-side columns 18-32, and flag and
    /// difference columns 33-44. Every index from TAX onward is one lower than in the rate-wise
    /// method, so the header, band and data indices must change together.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format22DetailCSV(DataSet ds, string mpath)
    {
        int ifinyear = int.Parse(QueryParams["year"]);
        int iperiod = int.Parse(QueryParams["period"]);
        string gstnno = "";
        string cname = "";

        string tr1 = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B") tr1 = "GSTR-2B Reconciliation Details";
        string tr3 = "";
        if (int.Parse(QueryParams["filter"]) == 1) tr3 = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2) tr3 = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5) tr3 = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
        {
            tr3 = "Not in GSTR-2A";
            if (ReportId == "2B") tr3 = "Not in GSTR-2B";
        }
        if (int.Parse(QueryParams["filter"]) == 4) tr3 = "Not in Records";
        if (tr3.Trim() != "") tr1 = tr1 + " (" + tr3 + ")";

        // A non-zero period, with optional pFrom and pTo, is rendered exactly as in the rate-wise
        // method.
        if (iperiod != 0)
        {
            GstReporting.clspcommon obj = new GstReporting.clspcommon();
            int p_ifrom = 0;
            int p_ito = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                p_ifrom = int.Parse(QueryParams["pFrom"]);
            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                p_ito = int.Parse(QueryParams["pTo"]);
            if (p_ifrom == 0 && p_ito == 0)
                tr1 = tr1 + "  Month : " + obj.Return_MonName(iperiod);
            else
                tr1 = tr1 + "  Month : " + obj.Return_MonName(p_ifrom) + "-" + obj.Return_MonName(p_ito);
        }
        else tr1 = tr1 + "  Month : All";
        // 45 columns for the full layout, or 18 (columns 0-17) when filter is 3.
        int icol = 45;
        if (int.Parse(QueryParams["filter"]) == 3) icol = 18;
        string txinvdate = "";
        string compare = "";

        EvraNia.Coffice objFunction = new EvraNia.Coffice();
        DataRow dr_comp = objFunction.GetClientDetailDro("Name", sCodeNo, 0);
        string companyname = dr_comp["Name"].ToString();
        string assessee_gst = dr_comp["GSTIN"].ToString();
        string str_year = "F.Y.:" + ifinyear.ToString() + "-" + Convert.ToString(ifinyear + 1);
        companyname = companyname + " (" + assessee_gst + ") (" + str_year + ")";
        FileStream fs = File.Create(mpath);
        fs.Close();

        string[] row = new string[icol];
        int r = 0;
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = companyname;
        this.write_csvfile(row, mpath);


        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = tr1;
        this.write_csvfile(row, mpath);
        // The band row is built as in the rate-wise method, with the same label indices even
        // though the blocks here start one column earlier.
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = "As per Records";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            row[18] = getAsper2a2b();
            row[32] = "Difference";
        }
        this.write_csvfile(row, mpath);


        // Headers without Rate. TAX sits at 10 on the own side and at 24 on the GSTN side, and the
        // data loop fills the same positions.
        for (r = 0; r < icol; r++) { row[r] = ""; }
        row[0] = "Sr";
        row[1] = "Status";
        row[2] = "Party";
        row[3] = "GSTIN";
        row[4] = "Period";
        row[5] = "Invoice No";
        row[6] = "POS";
        row[7] = "Invoice Date";
        row[8] = "Invoice Value";
        row[9] = "Taxable Value";
        row[10] = "TAX";
        row[11] = "IGST";
        row[12] = "CGST";
        row[13] = "SGST";
        row[14] = "CESS";
        row[15] = "CFS";
        row[16] = "RC";
        row[17] = "Remark";
        if (int.Parse(QueryParams["filter"]) != 3)
        {
            row[18] = "Period";
            row[19] = "Invoice No";
            row[20] = "POS";
            row[21] = "Invoice Date";
            row[22] = "Invoice Value";
            row[23] = "Taxable Value";
            row[24] = "TAX";
            row[25] = "IGST";
            row[26] = "CGST";
            row[27] = "SGST";
            row[28] = "CESS";
            row[29] = "3B Status";
            row[30] = "R1 Date";
            row[31] = "RC";
            row[32] = "Remark";
            row[33] = "Period";
            row[34] = "Invoice No";
            row[35] = "POS";
            row[36] = "Invoice Date";
            row[37] = "Invoice Value";
            row[38] = "Taxable Value";
            row[39] = "TAX";
            row[40] = "IGST";
            row[41] = "CGST";
            row[42] = "SGST";
            row[43] = "CESS";
            row[44] = "Remark/Matching Criteria";
        }
        this.write_csvfile(row, mpath);

        int rowct = 0;

        // Party selection works as in the rate-wise method: distinct ctin values from table 0,
        // with detail rows and name from table 1 filtered by ctin.
        DataView vparty = ds.Tables[1].DefaultView;
        DataView view = ds.Tables[0].DefaultView;
        DataTable cctopd = view.ToTable(true, new string[] { "ctin" });

        int gstinrecords = 0;
        for (gstinrecords = 0; gstinrecords < cctopd.Rows.Count; gstinrecords++)
        {
            // Logs each party's zero-based position in the distinct-ctin list before its rows are
            // written.
            WriteLogCheck("Row no : "+ gstinrecords.ToString());
            DataRow rec = cctopd.Rows[gstinrecords];
            gstnno = rec["ctin"].ToString();
            vparty.RowFilter = "ctin='" + gstnno.Replace("'", "''") + "'";
            cname = vparty.Count > 0 ? vparty[0]["cname"].ToString() : string.Empty;   
            DataTable dttab = vparty.ToTable();
            DataView vp = dttab.DefaultView;
            DataView newview = vp.ToTable().DefaultView;
            // As in the rate-wise method, the GSTN holders can carry values from earlier rows, but
            // they are only read when the current row set tabslip.
            int tabslip = 0; int taboriginal = 0;            
            string rem1 = "";
            string strperiod = "";
            string strperiodgstn = "";
            string strinum = "";
            string strinumgstn = "";
            string strpos = "";
            string strposgstn = "";
            string stridt = "";
            string stridtgstn = "";
            for (int i = 0; i < newview.Count; i++)
            {
                // Sr numbering continues across parties, and every cell is cleared before the row
                // is filled.
                rowct += 1;
                for (r = 0; r < icol; r++) { row[r] = ""; }
                row[0] = rowct.ToString();
                decimal totaldiff3b = 0.00m;
                decimal invdiffA = 0.00m;
                decimal invdiffT = 0.00m;
                decimal invdiffi = 0.00m;
                decimal invdiffc = 0.00m;
                decimal invdiffs = 0.00m;
                decimal invdiffcs = 0.00m;
                decimal ivaldiff = 0.00m;
                decimal txvaldiff = 0.00m;
                decimal totaltax = 0.00m;
                decimal totaltaxgstn = 0.00m;
                decimal iamt = 0.00m;
                decimal camt = 0.00m;
                decimal samt = 0.00m;
                decimal csamt = 0.00m;
                decimal ivaldiffgstn = 0.00m;
                decimal txvaldiffgstn = 0.00m;
                decimal iamtgstn = 0.00m;
                decimal camtgstn = 0.00m;
                decimal samtgstn = 0.00m;
                decimal csamtgstn = 0.00m;
                taboriginal = tabslip = 0;
                rem1 = "";
                compare = "";
                txinvdate = "";
                DataRow dr = newview[i].Row;
                // An own entry exists unless swperiod is blank or "0".
                taboriginal = 1;
                if (dr["swperiod"].ToString().Trim() == "" || dr["swperiod"].ToString().Trim() == "0") taboriginal = 0;
                string period = dr["period"].ToString();
                strperiod = dr["swperiod"].ToString();
                row[2] = cname;//overide later
                row[3] = gstnno;
                row[4] = getMonthshortFirstThree(strperiod) + "," + dr["source_year"].ToString();
                row[5] = dr["inum"].ToString();
                strinum = dr["inum"].ToString();
                row[6] = gststatenamebygstcode(dr["pos"].ToString());
                strpos = dr["pos"].ToString();
                txinvdate = dr["idt"].ToString();

                // A non-empty date that cannot be parsed throws here; otherwise it is stored in
                // dd-MMM-yy form for both display and comparison.
                if (txinvdate.Trim() != "")
                    txinvdate = Convert.ToDateTime(txinvdate).ToString("dd-MMM-yy");
                stridt = txinvdate;
                row[7] = txinvdate;//date
                txinvdate = dr["val"].ToString();
                ivaldiff = CDec(dr["val"].ToString());
                row[8] = txinvdate;
                //value
                txinvdate = dr["txval"].ToString();
                txvaldiff = CDec(dr["txval"].ToString());
                row[9] = txinvdate;
                txinvdate = dr["iamt"].ToString();
                iamt = CDec(dr["iamt"].ToString());
                row[11] = txinvdate;
                txinvdate = dr["camt"].ToString();
                camt = CDec(dr["camt"].ToString());
                row[12] = txinvdate;
                txinvdate = dr["samt"].ToString();
                samt = CDec(dr["samt"].ToString());
                row[13] = txinvdate;
                txinvdate = dr["csamt"].ToString();
                csamt = CDec(dr["csamt"].ToString());
                row[14] = txinvdate;
                // The total of the four tax heads goes to column 10, the TAX column in this
                // layout.
                totaltax = iamt + camt + samt + csamt;
                txinvdate = totaltax.ToString();
                row[10] = txinvdate;
                txinvdate = getYesNo(dr["rchrg"].ToString());
                row[16] = txinvdate;
                txinvdate = getYesNo(dr["cfs"].ToString());
                row[15] = txinvdate;
                txinvdate = dr["remark"].ToString();
                row[17] = txinvdate;
                compare = dr["matchlevel_desc"].ToString();
                rem1 = "";
                // After this line compare and rem1 are empty unless the GSTN block below fills
                // them.
                compare = "";

                // With filter 3 only columns 0-17 carry data.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // An entry on the GSTN side exists when swperiodGSTN is non-empty; its fields
                    // fill columns 18-32.
                    if (dr["swperiodGSTN"].ToString() != "")
                    {
                        tabslip = 1;
                        strperiodgstn = dr["swperiodGSTN"].ToString();
                        txinvdate = getMonthshortFirstThree(strperiodgstn) + "," + dr["source_year"].ToString();
                        row[18] = txinvdate;
                        txinvdate = dr["inumGSTN"].ToString();
                        // The raw invoice number is kept for comparison before a blank cell is
                        // shown as a single space.
                        strinumgstn = txinvdate;
                        if (txinvdate.Trim() == "") txinvdate = " ";
                        row[19] = txinvdate;
                        txinvdate = gststatenamebygstcode(dr["posGSTN"].ToString());
                        strposgstn = dr["posGSTN"].ToString();
                        row[20] = txinvdate;
                        txinvdate = dr["idtGSTN"].ToString();

                        if (txinvdate.Trim() != "")
                            txinvdate = Convert.ToDateTime(txinvdate).ToString("dd-MMM-yy");
                        stridtgstn = txinvdate;
                        row[21] = txinvdate;//date
                        txinvdate = dr["valGSTN"].ToString();
                        ivaldiffgstn = CDec(dr["valGSTN"].ToString());
                        row[22] = txinvdate;
                        //value
                        txinvdate = dr["txvalGSTN"].ToString();
                        txvaldiffgstn = CDec(dr["txvalGSTN"].ToString());
                        row[23] = txinvdate;
                        txinvdate = dr["iamtGSTN"].ToString();
                        iamtgstn = CDec(dr["iamtGSTN"].ToString());
                        row[25] = txinvdate;
                        txinvdate = dr["camtGSTN"].ToString();
                        camtgstn = CDec(dr["camtGSTN"].ToString());
                        row[26] = txinvdate;
                        txinvdate = dr["samtGSTN"].ToString();
                        samtgstn = CDec(dr["samtGSTN"].ToString());
                        row[27] = txinvdate;
                        txinvdate = dr["csamtGSTN"].ToString();
                        csamtgstn = CDec(dr["csamtGSTN"].ToString());
                        row[28] = txinvdate;
                        totaltaxgstn = iamtgstn + camtgstn + samtgstn + csamtgstn;
                        txinvdate = totaltaxgstn.ToString();
                        row[24] = txinvdate;
                        //3B
                        txinvdate = get3BSTATUS(dr["cfs3BGSTN"].ToString());
                        row[29] = txinvdate;                        
                        txinvdate = dr["fldtr1GSTN"].ToString();
                        row[30] = txinvdate;
                        txinvdate = getYesNo(dr["rchrgGSTN"].ToString());
                        row[31] = txinvdate;
                        txinvdate = dr["remarkGSTN"].ToString();
                        row[32] = txinvdate;
                        compare = dr["matchlevel_descGSTN"].ToString();                        
                        rem1 = dr["matchlevelGSTN"].ToString();
                        txinvdate = cname; //overide
                        row[2] = txinvdate;
                        txinvdate = gstnno; //overide
                        row[3] = txinvdate;
                    }
                    // GSTN minus own records: txvalGSTN 500 against txval 450 gives 50 in column
                    // 38.
                    invdiffA = ivaldiffgstn - ivaldiff;
                    totaldiff3b = totaltaxgstn - totaltax;
                    invdiffT = txvaldiffgstn - txvaldiff;
                    invdiffi = iamtgstn - iamt;
                    invdiffc = camtgstn - camt;
                    invdiffs = samtgstn - samt;
                    invdiffcs = csamtgstn - csamt;

                    // Flags in 33-36 appear only when both sides exist and the match description
                    // is not "ok" in any case; the comparisons are exact string tests on codes and
                    // formatted dates.
                    if (tabslip > 0 && taboriginal > 0 && compare.Trim().Trim().ToLower() != "ok")
                    {
                        txinvdate = strperiodgstn == strperiod ? "" : "Mismatch";
                        row[33] = txinvdate;

                        txinvdate = strinumgstn == strinum ? "" : "Mismatch";
                        row[34] = txinvdate;

                        txinvdate = strposgstn == strpos ? "" : "Mismatch";
                        row[35] = txinvdate;

                        txinvdate = stridtgstn == stridt ? "" : "Mismatch";
                        row[36] = txinvdate;
                    }
                    else
                    {
                        // Matched or one-sided rows get blank flag cells.
                        txinvdate = "";
                        row[33] = txinvdate;
                        row[34] = txinvdate;
                        row[35] = txinvdate;
                        row[36] = txinvdate;
                    }
                    // The differences fill columns 37-43 in the same order as the headers: value,
                    // taxable value, total tax, IGST, CGST, SGST, CESS.
                    txinvdate = invdiffA.ToString();
                    row[37] = txinvdate;                    
                    txinvdate = invdiffT.ToString();
                    row[38] = txinvdate;                    
                    txinvdate = totaldiff3b.ToString();
                    row[39] = txinvdate;                    
                    txinvdate = invdiffi.ToString();
                    row[40] = txinvdate;                    
                    txinvdate = invdiffc.ToString();
                    row[41] = txinvdate;                    
                    txinvdate = invdiffs.ToString();
                    row[42] = txinvdate;                    
                    txinvdate = invdiffcs.ToString();
                    row[43] = txinvdate;                    

                    txinvdate = "";

                    // fnMatchLevelText runs only when both sides exist, the row is not "ok" and
                    // the GSTN match level is not blank; otherwise column 44 stays empty.
                    if (tabslip > 0 && taboriginal > 0 && compare.Trim().Trim().ToLower() != "ok" && rem1.Trim() != "") txinvdate = fnMatchLevelText(rem1);
                    row[44] = txinvdate;
                }

                // The status is computed after the GSTN block so that it sees that block's compare
                // value and presence markers.
                txinvdate = GetStatusF(compare, tabslip, taboriginal);
                row[1] = txinvdate;
                this.write_csvfile(row, mpath);
            }
        }
    }
}
