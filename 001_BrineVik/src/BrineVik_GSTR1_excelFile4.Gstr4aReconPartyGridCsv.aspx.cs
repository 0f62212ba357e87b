/*
 * Builds a party-wise GSTR-4A reconciliation CSV at mpath from ds.Tables[0]. Each row in that
 * table is tagged by source as 'soft' (the records side) or 'gstn' (the GSTR-4A side), and rows
 * are tied together by invid and period. The method first writes four heading rows. It then walks
 * the parties (distinct ctin) in name and date order, and each invoice pair inside each party. For
 * each invoice it puts the records values, each GSTR-4A row, and the differences between them side
 * by side. The query-string filter picks the caption and decides whether the GSTR-4A and
 * Difference blocks exist at all.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GstHandler;
using GSTExtLib;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    //gstr-4A reconciliation partywise detail csv
    private void print_GSTR_4A_Recon_partywise_Format22DetailCSV(DataSet ds, string mpath)
    {

        Boolean bFlag = false;
        // The year gives the financial-year label, and period picks the month caption; a period of
        // 0 means all months.
        int year = int.Parse(queryParams["year"]);
        int period = int.Parse(queryParams["period"]);
        string ctin = "";
        string cname = "";

        string strSql;

        string caption = "GSTR-4A Reconciliation Details";
        string ftype = "";
        // Filter codes map to the caption suffix, so filter 2 gives "GSTR-4A Reconciliation
        // Details (Matched)". A code outside 1 to 5 leaves ftype empty, and the caption then has
        // no bracketed part.
        if (int.Parse(queryParams["filter"]) == 1)
            ftype = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            ftype = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            ftype = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            ftype = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            ftype = "Not in Records";
        if (ftype.Trim() != "")
            caption = caption + " (" + ftype + ")";

        // Return_MonName turns the period number into the month name for the caption; a period of
        // 0 skips it and prints "All".
        if (period != 0)
        {
            GstReporting.clspcommon objc = new GstReporting.clspcommon();

            caption = caption + "  Month : " + objc.Return_MonName(period);
        }
        else
            caption += "  Month : All";


        // The 42 cells are 17 records columns (0 to 16), 13 GSTR-4A columns (17 to 29) and 12
        // difference columns (30 to 41). Filter 3 keeps only the records block, so every row it
        // writes has 17 cells.
        int reccount = 42;
        if (int.Parse(queryParams["filter"]) == 3)
            reccount = 17;


        decimal dtaxg = 0, dtaxs = 0, dtaxdiff = 0;
        // strRow is the one data-row buffer, reused for every invoice line; it is cleared before
        // each invoice and after each write.
        string[] strRow = new string[reccount];

        string dtmp = "";
        string remark = "", sel_str = "";

        EvraNia.Coffice objco = new EvraNia.Coffice();

        DataRow dr = objco.GetClientDetailDro("Name", sCodeNo, 0);
        // A year value Y gives the label "F.Y.:Y-(Y+1)", which is appended to the client name on
        // the first heading row.
        string sFYear = "F.Y.:" + year.ToString() + "-" + Convert.ToString((year + 1));
        string clientname = dr["Name"].ToString();
        clientname = clientname + " (" + sFYear + ")";

        // File.Create makes an empty file at mpath, replacing any existing one, and closes it at
        // once so the path is free for the write_csvfile calls that follow.
        FileStream fs = File.Create(mpath);
        fs.Close();

        // rowout is the buffer for the four heading rows, and each one is blanked before it is
        // filled. The client line and the caption line use only cell 0.
        string[] rowout = new string[reccount];

        for (int j = 0; j < reccount; j++)
            rowout[j] = "";

        rowout[0] = clientname;

        write_csvfile(rowout, mpath);

        for (int j = 0; j < reccount; j++)
            rowout[j] = "";
        rowout[0] = caption;

        write_csvfile(rowout, mpath);


        for (int j = 0; j < reccount; j++)
            rowout[j] = "";
        // Each group heading sits in the first cell of its block: 0 for records, 17 for GSTR-4A
        // and 30 for Difference.
        rowout[0] = "As per Records";
        if (int.Parse(queryParams["filter"]) != 3)
        {
            rowout[17] = "As per GSTR-4A";
            rowout[30] = "Difference";
        }




        write_csvfile(rowout, mpath);

        for (int j = 0; j < reccount; j++)
            rowout[j] = "";

        rowout[0] = "Sr";
        rowout[1] = "Status";
        rowout[2] = "Party";
        rowout[3] = "GSTIN";
        rowout[4] = "Period";
        rowout[5] = "Invoice No";
        rowout[6] = "POS";
        rowout[7] = "Invoice Date";
        rowout[8] = "Invoice Value";
        rowout[9] = "Taxable Value";
        rowout[10] = "TAX";
        rowout[11] = "IGST";
        rowout[12] = "CGST";
        rowout[13] = "SGST";
        rowout[14] = "CESS";
        rowout[15] = "RC";
        rowout[16] = "Remark";

        // Under Difference, cells 30 to 33 later hold "Mismatch" flags for period, invoice number,
        // POS and date, and cells 34 to 40 hold the amount differences.
        if (int.Parse(queryParams["filter"]) != 3)
        {
            rowout[17] = "Period";
            rowout[18] = "Invoice No";
            rowout[19] = "POS";
            rowout[20] = "Invoice Date";
            rowout[21] = "Invoice Value";
            rowout[22] = "Taxable Value";
            rowout[23] = "TAX";
            rowout[24] = "IGST";
            rowout[25] = "CGST";
            rowout[26] = "SGST";
            rowout[27] = "CESS";
            rowout[28] = "RC";
            rowout[29] = "Remark";
            rowout[30] = "Period";
            rowout[31] = "Invoice No";
            rowout[32] = "POS";
            rowout[33] = "Invoice Date";
            rowout[34] = "Invoice Value";
            rowout[35] = "Taxable Value";
            rowout[36] = "TAX";
            rowout[37] = "IGST";
            rowout[38] = "CGST";
            rowout[39] = "SGST";
            rowout[40] = "CESS";
            rowout[41] = "Remark/Matching Criteria";
        }

        write_csvfile(rowout, mpath);


        // Names ending in g hold the amounts from the 'soft' (records) row, and names ending in s
        // hold the amounts from the 'gstn' (GSTR-4A) row.
        decimal dcessg = 0;
        decimal diamtg = 0;
        decimal dsamtg = 0;
        decimal dcamtg = 0;
        decimal dvalg = 0;
        decimal dtxvalg = 0;

        decimal diamts = 0;
        decimal dcamts = 0;
        decimal dsamts = 0;
        decimal dcesss = 0;
        decimal dtxvals = 0;
        decimal dvals = 0;

        // Each difference is the GSTR-4A amount minus the records amount. Taxable values of 10000
        // in records and 10500 in GSTR-4A give 500.
        decimal dcessdiff = 0, diamtdiff = 0, dsamtdiff = 0, dcamtdiff = 0, dvaldiff = 0, dtxvaldiff = 0;

        int flagMainRecordExists = 0;
        // gstnRecords is the Sr number. It is never reset per party, so numbering runs on through
        // the whole file.
        int gstnRecords = 0;
        DataRow[] foundRows = null;
        int iRecord = 0;
        string mPeriod = "";
        mPeriod = "";
        foundRows = null;

        // The Sort stays on the shared DefaultView, so the later per-party views keep the cname,
        // idt order.
        DataView dv = ds.Tables[0].DefaultView;

        dv.Sort = "cname,idt";
        // An salpha of "A" gives the filter cname like 'A*'. Single quotes are doubled so the
        // filter expression stays valid. A missing value or "ALL" lists every party.
        if (queryParams["salpha"] != null && queryParams["salpha"].ToString().Trim().ToUpper() != "ALL")
        {
            dv.RowFilter = "cname like '" + queryParams["salpha"].ToString().Replace("'", "''") + "*' ";
        }

        // The distinct ctin list is taken here, before the loop overwrites RowFilter, so the
        // alphabet filter decides which parties appear in the file.
        DataTable dt = dv.ToTable(true, "ctin");
        DataRow[] foundRowsI = null;
        for (int m = 0; m < dt.Rows.Count; m++)
        {
            ctin = dt.Rows[m]["ctin"].ToString();

            // The party name comes from the first row that Select returns for this GSTIN, or is
            // empty when no row matches.
            foundRowsI = ds.Tables[0].Select("ctin='" + ctin + "'", "");
            if (foundRowsI.Length > 0)
                cname = foundRowsI[0]["cname"].ToString();
            else
                cname = "";

            // Setting RowFilter on the same DefaultView replaces the alphabet filter. Each
            // distinct invid and period pair becomes one invoice group, which may produce one or
            // more CSV lines.
            dv = ds.Tables[0].DefaultView;
            dv.RowFilter = "ctin='" + ctin + "'";
            DataTable dti = dv.ToTable(true, "invid", "period");

            string invoiceid = "";
            string invoiceperiod = "";
            int gstrFlag = 0;
            string swidt = "";
            string swinum = "";
            string swperiod = "";
            string swpos = "";
            string getidt = "";
            string geidt = "";
            string getinum = "";


            for (int j = 0; j < dti.Rows.Count; j++)
            { //In Records

                invoiceid = dti.Rows[j]["invid"].ToString();
                invoiceperiod = dti.Rows[j]["period"].ToString();

                // invid and period go into the filter without quotes, so they are compared as
                // values in the expression rather than as strings.
                strSql = "invid = " + invoiceid + " and period = " + invoiceperiod + " and source = 'soft'";

                mPeriod = strSql;
                foundRows = ds.Tables[0].Select(mPeriod, "");


                // Every amount, flag and remark is reset for each invoice. A side with no row
                // therefore counts as zero in the differences and as absent in GetStatusF.
                gstnRecords++;
                for (int j1 = 0; j1 < reccount; j1++) strRow[j1] = "";
                strRow[0] = gstnRecords.ToString();
                dtaxg = dtaxs = dtaxdiff = 0;
                dcessg = 0;
                diamtg = 0;
                dsamtg = 0;
                dcamtg = 0;
                dvalg = 0;
                dtxvalg = 0;

                diamts = 0;
                dcamts = 0;
                dsamts = 0;
                dcesss = 0;
                dtxvals = 0;
                dvals = 0;

                dcessdiff = diamtdiff = dsamtdiff = dcamtdiff = dvaldiff = dtxvaldiff = 0;

                iRecord = 0;
                flagMainRecordExists = gstrFlag = 0;
                remark = sel_str = "";

                // Only the first records row (iRecord 0) is used, and any further 'soft' rows for
                // the same invid and period are ignored. getinum, geidt (the raw POS code) and
                // getidt (the formatted date) are kept for the mismatch checks later.
                if (foundRows.Length > 0)
                {
                    flagMainRecordExists = 1;
                    mPeriod = foundRows[iRecord]["period"].ToString();
                    strRow[2] = cname;
                    strRow[3] = ctin;
                    strRow[4] = getMonthshortFirstThree(invoiceperiod) + "," + foundRows[iRecord]["source_year"].ToString();

                    strRow[5] = foundRows[iRecord]["inum"].ToString();
                    getinum = foundRows[iRecord]["inum"].ToString();
                    strRow[6] = gststatenamebygstcode(foundRows[iRecord]["pos"].ToString());
                    geidt = foundRows[iRecord]["pos"].ToString();
                    dtmp = foundRows[iRecord]["idt"].ToString();
                    // An empty date stays empty instead of being converted, so two empty dates
                    // still compare equal later.
                    if (dtmp.Trim() != "")
                        dtmp = Convert.ToDateTime(dtmp).ToString("dd-MMM-yy");
                    getidt = dtmp;
                    strRow[7] = dtmp;

                    dtmp = foundRows[iRecord]["val"].ToString();
                    dvalg = CDec(foundRows[iRecord]["val"].ToString());
                    strRow[8] = dtmp;

                    dtmp = foundRows[iRecord]["txval"].ToString();
                    dtxvalg = CDec(foundRows[iRecord]["txval"].ToString());
                    strRow[9] = dtmp;

                    dtmp = foundRows[iRecord]["iamt"].ToString();
                    diamtg = CDec(foundRows[iRecord]["iamt"].ToString());
                    strRow[11] = dtmp;

                    dtmp = foundRows[iRecord]["camt"].ToString();
                    dcamtg = CDec(foundRows[iRecord]["camt"].ToString());
                    strRow[12] = dtmp;

                    dtmp = foundRows[iRecord]["samt"].ToString();
                    dsamtg = CDec(foundRows[iRecord]["samt"].ToString());
                    strRow[13] = dtmp;

                    dtmp = foundRows[iRecord]["csamt"].ToString();
                    dcessg = CDec(foundRows[iRecord]["csamt"].ToString());
                    strRow[14] = dtmp;

                    // TAX is the sum of IGST, CGST, SGST and cess. For example, CGST 900 plus SGST
                    // 900 with no IGST or cess gives 1800.
                    dtaxg = diamtg + dcamtg + dsamtg + dcessg;
                    dtmp = dtaxg.ToString();
                    strRow[10] = dtmp;

                    dtmp = getYesNo(foundRows[iRecord]["rchrg"].ToString());
                    strRow[15] = dtmp;

                    dtmp = foundRows[iRecord]["remark"].ToString();
                    strRow[16] = dtmp;

                    remark = foundRows[iRecord]["matchlevel_desc"].ToString();
                }

                bFlag = false;

                // Filter 3 skips the GSTR-4A lookup entirely and writes only the records columns
                // in the else branch below.
                if (int.Parse(queryParams["filter"]) != 3)
                {
                    strSql = "invid = " + invoiceid + " and period = " + invoiceperiod + " and source = 'gstn'";

                    mPeriod = strSql;
                    foundRows = ds.Tables[0].Select(mPeriod, "");
                    //In GSTR-4A
                    sel_str = "";
                    remark = "";
                    if (foundRows.Length > 0)
                    {
                        // gstrFlag holds the number of GSTR-4A rows found for this invoice; any
                        // value above 0 means that side exists.
                        gstrFlag = foundRows.Length;

                        // Each GSTR-4A row fills cells 17 to 29 in its own pass but is written
                        // only in the next pass (j1 > 0) or by the final block, so writing lags
                        // one row behind. With two rows A and B, row A is written when j1 is 1 and
                        // row B by the final block.
                        for (int j1 = 0; j1 < foundRows.Length; j1++)
                        {
                            string mchangeCase = foundRows[j1]["period"].ToString();
                            sel_str = foundRows[j1]["matchlevel"].ToString();

                            swperiod = foundRows[j1]["swperiod"].ToString();

                            if (j1 > 0)
                            {
                                bFlag = true;
                                // The records amounts stay fixed across all GSTR-4A rows, so every
                                // line for this invoice is measured against the same records
                                // values.
                                dtaxdiff = dtaxs - dtaxg;
                                dvaldiff = dvals - dvalg;
                                dtxvaldiff = dtxvals - dtxvalg;
                                diamtdiff = diamts - diamtg;
                                dcamtdiff = dcamts - dcamtg;
                                dsamtdiff = dsamts - dsamtg;
                                dcessdiff = dcesss - dcessg;

                                // The mismatch flags are filled only when both sides exist and the
                                // match description is not "ok", ignoring case and surrounding
                                // spaces. POS is compared as the raw code and dates as dd-MMM-yy
                                // strings.
                                if (gstrFlag > 0 && flagMainRecordExists > 0 && remark.Trim().Trim().ToLower() != "ok")
                                {
                                    strRow[30] = (swperiod == invoiceperiod ? "" : "Mismatch");
                                    strRow[31] = (swinum == getinum ? "" : "Mismatch");
                                    strRow[32] = (swpos == geidt ? "" : "Mismatch");
                                    strRow[33] = (swidt == getidt ? "" : "Mismatch");
                                }
                                else
                                {
                                    strRow[30] = "";
                                    strRow[31] = "";
                                    strRow[32] = "";
                                    strRow[33] = "";
                                }

                                dtmp = dvaldiff.ToString();
                                strRow[34] = dtmp;
                                dtmp = dtxvaldiff.ToString();
                                strRow[35] = dtmp;
                                dtmp = dtaxdiff.ToString();
                                strRow[36] = dtmp;
                                dtmp = diamtdiff.ToString();
                                strRow[37] = dtmp;
                                dtmp = dcamtdiff.ToString();
                                strRow[38] = dtmp;
                                dtmp = dsamtdiff.ToString();
                                strRow[39] = dtmp;
                                dtmp = dcessdiff.ToString();
                                strRow[40] = dtmp;
                                dtmp = "";
                                // The matching-criteria text needs the same conditions as the
                                // flags above, plus a non-empty matchlevel code.
                                if (gstrFlag > 0 && flagMainRecordExists > 0 && remark.Trim().Trim().ToLower() != "ok" && sel_str.Trim() != "")
                                    dtmp = fnMatchLevelText(sel_str);
                                strRow[41] = dtmp;




                                // The status cell comes from GetStatusF, using the match
                                // description, the GSTR-4A row count and the records-present flag.
                                dtmp = GetStatusF(remark, gstrFlag, flagMainRecordExists);


                                strRow[1] = dtmp;

                                write_csvfile(strRow, mpath);

                                // Clearing the buffer after each write means only the first line
                                // of an invoice carries the Sr number and the records columns.
                                for (int j2 = 0; j2 < reccount; j2++) strRow[j2] = "";
                            }

                            dtmp = getMonthshortFirstThree(swperiod) + "," + foundRows[j1]["source_year"].ToString();
                            strRow[17] = dtmp;

                            dtmp = foundRows[j1]["inum"].ToString();
                            swinum = dtmp;
                            // A blank invoice number is shown as a single space in the cell, while
                            // swinum keeps the original value for the comparison.
                            if (dtmp.Trim() == "")
                                dtmp = " ";
                            strRow[18] = dtmp;

                            dtmp = gststatenamebygstcode(foundRows[j1]["pos"].ToString());
                            swpos = foundRows[j1]["pos"].ToString();
                            strRow[19] = dtmp;

                            dtmp = foundRows[j1]["idt"].ToString();
                            if (dtmp.Trim() != "")
                                dtmp = Convert.ToDateTime(dtmp).ToString("dd-MMM-yy");
                            swidt = dtmp;
                            strRow[20] = dtmp;

                            dtmp = foundRows[j1]["val"].ToString();
                            dvals = CDec(foundRows[j1]["val"].ToString());

                            strRow[21] = dtmp;

                            dtmp = foundRows[j1]["txval"].ToString();
                            dtxvals = CDec(foundRows[j1]["txval"].ToString());
                            strRow[22] = dtmp;

                            dtmp = foundRows[j1]["iamt"].ToString();
                            diamts = CDec(foundRows[j1]["iamt"].ToString());

                            strRow[24] = dtmp;

                            dtmp = foundRows[j1]["camt"].ToString();
                            dcamts = CDec(foundRows[j1]["camt"].ToString());

                            strRow[25] = dtmp;

                            dtmp = foundRows[j1]["samt"].ToString();
                            dsamts = CDec(foundRows[j1]["samt"].ToString());

                            strRow[26] = dtmp;

                            dtmp = foundRows[j1]["csamt"].ToString();
                            dcesss = CDec(foundRows[j1]["csamt"].ToString());

                            strRow[27] = dtmp;

                            // The GSTR-4A TAX is the same four-part sum as on the records side.
                            dtaxs = diamts + dcamts + dsamts + dcesss;
                            dtmp = dtaxs.ToString();
                            strRow[23] = dtmp;

                            dtmp = getYesNo(foundRows[j1]["rchrg"].ToString());
                            strRow[28] = dtmp;

                            dtmp = foundRows[j1]["remark"].ToString();
                            strRow[29] = dtmp;

                            remark = foundRows[j1]["matchlevel_desc"].ToString();
                            // Party and GSTIN are set again on every pass because the buffer was
                            // cleared after the previous write. This also fills them when no
                            // records row exists.
                            strRow[2] = cname;
                            strRow[3] = ctin;
                        }

                    }


                    // This path writes the last line of each invoice. With no GSTR-4A row, the
                    // GSTR-4A amounts are 0, so each difference is minus the records amount. For
                    // example, a records value of 11800 gives -11800.
                    {
                        // With a GSTR-4A row but no records row, flagMainRecordExists is 0. Each
                        // difference then equals the GSTR-4A amount, and the mismatch and criteria
                        // cells stay blank.
                        dtaxdiff = dtaxs - dtaxg;
                        dvaldiff = dvals - dvalg;
                        dtxvaldiff = dtxvals - dtxvalg;
                        diamtdiff = diamts - diamtg;
                        dcamtdiff = dcamts - dcamtg;
                        dsamtdiff = dsamts - dsamtg;
                        dcessdiff = dcesss - dcessg;


                        if (gstrFlag > 0 && flagMainRecordExists > 0 && remark.Trim().Trim().ToLower() != "ok")
                        {
                            strRow[30] = (swperiod == invoiceperiod ? "" : "Mismatch");
                            strRow[31] = (swinum == getinum ? "" : "Mismatch");
                            strRow[32] = (swpos == geidt ? "" : "Mismatch");
                            strRow[33] = (swidt == getidt ? "" : "Mismatch");

                        }
                        else
                        {

                            strRow[30] = "";
                            strRow[31] = "";
                            strRow[32] = "";
                            strRow[33] = "";
                        }

                        dtmp = dvaldiff.ToString();
                        strRow[34] = dtmp;
                        dtmp = dtxvaldiff.ToString();
                        strRow[35] = dtmp;
                        dtmp = dtaxdiff.ToString();
                        strRow[36] = dtmp;
                        dtmp = diamtdiff.ToString();
                        strRow[37] = dtmp;
                        dtmp = dcamtdiff.ToString();
                        strRow[38] = dtmp;
                        dtmp = dsamtdiff.ToString();
                        strRow[39] = dtmp;
                        dtmp = dcessdiff.ToString();
                        strRow[40] = dtmp;
                        dtmp = "";
                        if (gstrFlag > 0 && flagMainRecordExists > 0 && remark.Trim().Trim().ToLower() != "ok" && sel_str.Trim() != "")
                            dtmp = fnMatchLevelText(sel_str);
                        strRow[41] = dtmp;




                        // The status for this last line comes from the remark and counts left by
                        // the loop above.
                        dtmp = GetStatusF(remark, gstrFlag, flagMainRecordExists);
                        strRow[1] = dtmp;

                        write_csvfile(strRow, mpath);
                    }
                }
                else
                {
                    // In the filter 3 path gstrFlag is still 0 and the remark is empty, so the
                    // status depends only on whether a records row was found.
                    strRow[1] = GetStatusF("", gstrFlag, flagMainRecordExists);
                    write_csvfile(strRow, mpath);
                }
            }

        }

    }

}
