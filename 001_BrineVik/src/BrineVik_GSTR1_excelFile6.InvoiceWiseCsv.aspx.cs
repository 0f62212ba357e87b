/*
 * Builds a CSV report that sets each invoice from the GSTR-2B side next to its GSTR-2A counterpart
 * and their difference, party by party, for the year, period and status taken from the query
 * string. The single method first writes four heading rows (client name line, report title,
 * section captions and column names), then walks the distinct party GSTINs of the first table and,
 * for each, the rows of the second table filtered to that GSTIN. One string array of cols entries
 * is reused as the row buffer: it is cleared, filled and passed to write_csvfile with the same
 * path for every line. When status is 3 the layout shrinks to the 2B block and the 2A, difference
 * and status columns are left out.
 */
using System;
using System.Data;
using NativeExcel;
using System.Web.Script.Serialization;
using System.Web;
using System.IO;

public partial class BrineVik_GSTR1_excelFile6 : System.Web.UI.Page
{
	/// <summary>
	/// Expects ds.Tables[0] to have a ctin column and ds.Tables[1] to have the paired 2A/2B columns
	/// read below; the query-string values year, period and status must parse as integers or
	/// int.Parse throws before any file is written.
	/// </summary>
	void print_GSTR_2A2B_Recon_partywise_Format22DetailCSV(DataSet ds, string mpath)
    {
        string sFlagValue = "";
        string cStatus = "";
        string cText = "";
        int lnyear = int.Parse(QueryParams["year"]);
        int lnperiod = int.Parse(QueryParams["period"]);
        string lcCtin="";
        string lcCname="";            
        string sHeader = "GSTR-2A vs GSTR-2B Reconciliation Partywise Summary";
        string lcStatus="";
        // Status codes 1 to 5 add a caption to the title; any other value leaves the title without
        // a status suffix.
        if (int.Parse(QueryParams["status"]) == 1)
            lcStatus = "Partly Matched";
        if (int.Parse(QueryParams["status"]) == 2)
            lcStatus = "Matched";
        if (int.Parse(QueryParams["status"]) == 5)
            lcStatus = "UnMatched";
        if (int.Parse(QueryParams["status"]) == 3)
            lcStatus = "Not in GSTR-2A";
        if (int.Parse(QueryParams["status"]) == 4)
            lcStatus = "Not in GSTR-2B";
        if (lcStatus.Trim()!="")
            sHeader = sHeader + " (" + lcStatus + ")";
        
        // A period of 0 means every month, so the title says All instead of a month name.
        if (lnperiod != 0)
        {

            GstReporting.clspcommon c = new GstReporting.clspcommon();
            sHeader = sHeader + "  Month : " + Return_MonName2A2B(lnperiod);
        }
        else
            sHeader += "  Month : " + "All";

        // Column layout: 0 to 15 hold the 2B block, 16 to 29 the 2A block and 30 to 40 the
        // 2A-minus-2B differences, giving 41; status 3 keeps only 17 entries, and index 16 stays
        // blank on every line.
        int cols = 41;
        if (int.Parse(QueryParams["status"]) == 3)
            cols = 17;
        decimal lnIgst = 0;
        decimal lnCgst = 0;
        decimal lnSgst = 0;
        decimal lnTaxable = 0;
        decimal lnInvoice = 0;
        decimal lnIgstW = 0;
        decimal lnCgstW = 0;
        decimal lnSgstW = 0;
        decimal lnTaxableW = 0;
        decimal lnInvoiceW = 0;
        decimal lnCess = 0;
        decimal lnCessW = 0;
        decimal lnCessC = 0;
        decimal lnInvoiceC = 0;
        decimal lnCgstC = 0;
        decimal lnIgstC = 0;
        decimal lnSgstC = 0;
        decimal lnTaxableC = 0;
        decimal lnTaxW = 0;
        decimal lnTaxC = 0;
        string gstrForMonth = string.Empty;
        EvraNia.Coffice c1 = new EvraNia.Coffice();
        DataRow Detail1 = c1.GetClientDetailDro("Name", sCodeNo, 0);
        string sname = Detail1["Name"].ToString();
        string sgstin = Detail1["GSTIN"].ToString();
        // For example year 2023 gives "F.Y.:2023-2024", appended with the GSTIN to the client name
        // on the first line.
        string sfy = "F.Y.:" + lnyear.ToString() + "-" + Convert.ToString(lnyear + 1);
        sname = sname + " (" + sgstin + ") (" + sfy + ")";

        // Creates or empties the file at mpath and closes the handle at once, because every later
        // row is written through the path rather than through this stream.
        FileStream fs = File.Create(mpath);
        fs.Close();

        // Shared row buffer; each write is preceded by resetting all cols entries to empty so no
        // value from the previous line leaks into the next.
        String[] invoice_details = new String[cols];
        
        int h1 = 0;
        for (h1 = 0; h1 < cols; h1++)
            invoice_details[h1] = "";
        invoice_details[0] = sname;
        write_csvfile(invoice_details, mpath);
        for (h1 = 0; h1 < cols; h1++)
            invoice_details[h1] = "";
        invoice_details[0] = sHeader;
        write_csvfile(invoice_details, mpath);
        for (h1 = 0; h1 < cols; h1++)
            invoice_details[h1] = "";
        invoice_details[0] = "As per GSTR-2B";
        // The section captions sit over the first column of each block, matching the column
        // numbers used in the data rows.
        if (int.Parse(QueryParams["status"]) != 3)
        {
            invoice_details[16] = "As per GSTR-2A";
            invoice_details[30] = "Difference";
        }
        write_csvfile(invoice_details, mpath);
        for (h1 = 0; h1 < cols; h1++)
            invoice_details[h1] = "";
        invoice_details[0] = "Sr";
        invoice_details[1] = "Status";
        invoice_details[2] = "Party";
        invoice_details[3] = "GSTIN";
        invoice_details[4] = "Period";
        invoice_details[5] = "Invoice No";
        invoice_details[6] = "Invoice Date";
        invoice_details[7] = "Invoice Value";
        invoice_details[8] = "Taxable Value";
        invoice_details[9] = "TAX";
        invoice_details[10] = "IGST";
        invoice_details[11] = "CGST";
        invoice_details[12] = "SGST";
        invoice_details[13] = "CESS";
        invoice_details[14] = "RC";
        invoice_details[15] = "Remark";
        if (int.Parse(QueryParams["status"]) != 3)
        {
            invoice_details[16] = "Period";
            invoice_details[17] = "Invoice No";
            invoice_details[18] = "Invoice Date";
            invoice_details[19] = "Invoice Value";
            invoice_details[20] = "Taxable Value";
            invoice_details[21] = "TAX";
            invoice_details[22] = "IGST";
            invoice_details[23] = "CGST";
            invoice_details[24] = "SGST";
            invoice_details[25] = "CESS";
            invoice_details[26] = "3B Status";
            invoice_details[27] = "R1 Date";
            invoice_details[28] = "RC";
            invoice_details[29] = "Remark";
            invoice_details[30] = "Period";
            invoice_details[31] = "Invoice No";
            invoice_details[32] = "Invoice Date";
            invoice_details[33] = "Invoice Value";
            invoice_details[34] = "Taxable Value";
            invoice_details[35] = "TAX";
            invoice_details[36] = "IGST";
            invoice_details[37] = "CGST";
            invoice_details[38] = "SGST";
            invoice_details[39] = "CESS";
            invoice_details[40] = "Remark/Matching Criteria";
        }
        write_csvfile(invoice_details, mpath);
        lnIgst = 0;
        lnCgst = 0;
        lnSgst = 0;
        lnTaxable = 0;
        lnInvoice = 0;
        lnIgstW = 0;
        lnCgstW = 0;
        lnSgstW = 0;
        lnTaxableW = 0;
        lnInvoiceW = 0;
        lnCess = 0;
        lnCessW = 0;

        lnCessC = 0;
        lnInvoiceC = 0;
        lnCgstC = 0;
        lnIgstC = 0;
        lnSgstC = 0;
        lnTaxableC = 0;


        // Serial number for column 0; it is declared outside the party loop so numbering runs on
        // across parties instead of restarting.
        int inin = 0;
        // ToTable with distinct set to true yields one row per ctin value, so each party is
        // processed once even when it has many invoices.
        DataTable dtCtins = ds.Tables[0].DefaultView.ToTable(true, new string[] { "ctin" });
        DataView dvm = ds.Tables[1].DefaultView;
        for (int jj = 0; jj < dtCtins.Rows.Count; jj++)
        {
            WriteLogCheck("Row no : " + jj.ToString());
            lcCtin = dtCtins.Rows[jj]["ctin"].ToString();
            // Single quotes in the GSTIN are doubled so the RowFilter expression stays valid; the
            // filter matches on ctin2A in the second table.
            dvm.RowFilter = "ctin2A='" + lcCtin.Replace("'", "''") + "'";
            // The party name comes from the first matching row; a GSTIN with no rows in the second
            // table gets an empty name and its loop below writes nothing.
            lcCname = dvm.Count>0 ? dvm[0]["cname2A"].ToString() : string.Empty;
            // The filtered rows are copied into a new table, and then copied again, so the loop
            // reads from a fixed set of rows independent of later changes to dvm's filter.
            DataTable znewDetail = dvm.ToTable();
            DataView v2 = znewDetail.DefaultView;
            DataView v = v2.ToTable().DefaultView;
            int wFound, cFound;
            wFound = cFound = 0;
            string cPeriod, cInvoiceNo, cInvoiceDate, cInvoiceNo2B, cInvoiceDate2B;
            cPeriod = cInvoiceNo = cInvoiceDate = cInvoiceNo2B = cInvoiceDate2B = String.Empty;
            int in1;
            for (in1 = 0; in1 < v.Count; in1++)
            {
                inin++;
                for (int h2 = 0; h2 < cols; h2++)
                    invoice_details[h2] = "";
                invoice_details[0] = inin.ToString();
                // All amounts start at zero for each row, so a row without 2A data keeps its 2A
                // amounts at zero and its differences become the negated 2B amounts, e.g. 2B
                // taxable 1000 gives a difference of -1000.
                decimal ccig = 0;
                decimal lnigst = ccig;
                lnCgst = ccig;
                lnSgst = ccig;
                lnCess = ccig;
                lnInvoice = ccig;
                lnCgstC = ccig;
                lnIgstC = ccig;
                lnSgstC = ccig;
                lnCessC = ccig;
                lnTaxableC = ccig;
                lnTaxableW = ccig;
                lnTaxable = ccig;
                lnCessW = ccig;
                lnInvoiceW = ccig;
                lnInvoiceC = ccig;
                lnCgstW = ccig;
                lnSgstW = ccig;
                lnIgstW = ccig;
                lnIgst = ccig;
                lnTaxW = ccig;
                lnTaxC = ccig;
                wFound = cFound = 0;
                sFlagValue = "";
                cInvoiceNo = "";
                System.Data.DataRow d = v[in1].Row;
                wFound = 1;
                // wFound marks that a 2B side exists; a blank or "0" period2B means no 2B entry,
                // which later suppresses the mismatch flags.
                if (d["period2B"].ToString().Trim() == "" || d["period2B"].ToString().Trim() == "0")
                    wFound = 0;
                gstrForMonth = d["period2B"].ToString();
                invoice_details[2] = lcCname;
                invoice_details[3] = lcCtin;
                if(gstrForMonth!="")
                    invoice_details[4] = Return_MonName2A2B(Convert.ToInt32(gstrForMonth)) + "," + d["source_year2B"].ToString();
                else
                    invoice_details[4] = "";
                invoice_details[5] = d["inum2B"].ToString();
                cInvoiceNo2B = d["inum2B"].ToString();
                cInvoiceDate = d["idt2B"].ToString();
                // A non-empty date is parsed with the current culture and shown as e.g. 05-Apr-23;
                // cInvoiceDate2B keeps this form for comparison with the 2A date.
                if (cInvoiceDate.Trim() != "")
                    cInvoiceDate = Convert.ToDateTime(cInvoiceDate).ToString("dd-MMM-yy");
                cInvoiceDate2B = cInvoiceDate;
                invoice_details[6] = cInvoiceDate;
                sFlagValue = d["val2B"].ToString();
                // The cell shows the raw column text while CDec supplies the numeric value used in
                // totals and differences.
                lnInvoice = CDec(d["val2B"].ToString());
                invoice_details[7] = sFlagValue;

                sFlagValue = d["txval2B"].ToString();
                lnTaxable = CDec(d["txval2B"].ToString());
                invoice_details[8] = sFlagValue;

                sFlagValue = d["iamt2B"].ToString();
                lnigst = CDec(d["iamt2B"].ToString());
                invoice_details[10] = sFlagValue;

                sFlagValue = d["camt2B"].ToString();
                lnCgst = CDec(d["camt2B"].ToString());
                invoice_details[11] = sFlagValue;

                sFlagValue = d["samt2B"].ToString();
                lnSgst = CDec(d["samt2B"].ToString());
                invoice_details[12] = sFlagValue;

                sFlagValue = d["csamt2B"].ToString();
                lnCess = CDec(d["csamt2B"].ToString());
                invoice_details[13] = sFlagValue;

                // lnIgst holds the 2B total tax, the sum of IGST, CGST, SGST and cess, while
                // lnigst holds the 2B IGST alone; the two are used apart in the differences below.
                lnIgst = lnigst + lnCgst + lnSgst + lnCess;
                sFlagValue = lnIgst.ToString();
                invoice_details[9] = sFlagValue;
                sFlagValue = getYesNo(d["rchrg2B"].ToString());
                invoice_details[14] = sFlagValue;
                sFlagValue = d["remark2B"].ToString();
                invoice_details[15] = sFlagValue;
                // These reads are followed by blanking both values, so cStatus and cText reach the
                // 2A block empty.
                cStatus = d["matchstatus2B"].ToString();
                cText = d["matchlevel2B"].ToString();
                cText = "";
                cStatus = "";
                // The 2A block is filled only outside status 3 and when period2A has text; cFound
                // then marks that a 2A side exists.
                if (int.Parse(QueryParams["status"]) != 3 && d["period2A"].ToString() != "")
                {
                    cFound = 1;
                    cPeriod = d["period2A"].ToString();

                    cInvoiceDate = d["idt2A"].ToString();
                    // Column 16, headed Period, gets the 2A invoice month name and two-digit year,
                    // e.g. April 2023 gives "<month name>, 23"; cInvoiceDate is then read again
                    // for the full date.
                    if (cInvoiceDate.Trim() != "")
                        cInvoiceDate = Return_MonName2A2B(Convert.ToDateTime(cInvoiceDate).Month) + ", " + Convert.ToDateTime(cInvoiceDate).Year.ToString().Substring(2);
                    invoice_details[16] = cInvoiceDate;

                    cInvoiceNo = d["inum2A"].ToString();
                    sFlagValue = cInvoiceNo;
                    // A blank 2A invoice number is written as a single space rather than an empty
                    // cell.
                    if (sFlagValue.Trim() == "")
                        sFlagValue = " ";
                    invoice_details[17] = sFlagValue;

                    cInvoiceDate = d["idt2A"].ToString();
                    if (cInvoiceDate.Trim() != "")
                        cInvoiceDate = Convert.ToDateTime(cInvoiceDate).ToString("dd-MMM-yy");
                    invoice_details[18] = cInvoiceDate;

                    sFlagValue = d["val2A"].ToString();
                    lnInvoiceW = CDec(d["val2A"].ToString());
                    invoice_details[19] = sFlagValue;

                    sFlagValue = d["txval2A"].ToString();
                    lnTaxableW = CDec(d["txval2A"].ToString());
                    invoice_details[20] = sFlagValue;

                    sFlagValue = d["iamt2A"].ToString();
                    lnIgstW = CDec(d["iamt2A"].ToString());
                    invoice_details[22] = sFlagValue;

                    sFlagValue = d["camt2A"].ToString();
                    lnCgstW = CDec(d["camt2A"].ToString());
                    invoice_details[23] = sFlagValue;

                    sFlagValue = d["samt2A"].ToString();
                    lnSgstW = CDec(d["samt2A"].ToString());
                    invoice_details[24] = sFlagValue;

                    sFlagValue = d["csamt2A"].ToString();
                    lnCessW = CDec(d["csamt2A"].ToString());
                    invoice_details[25] = sFlagValue;

                    lnTaxW = lnIgstW + lnCgstW + lnSgstW + lnCessW;
                    sFlagValue = lnTaxW.ToString();
                    invoice_details[21] = sFlagValue;

                    // The 3B filing status and reverse-charge flag are turned into display text by
                    // get3BSTATUS and getYesNo; the R1 date is copied as stored.
                    sFlagValue = get3BSTATUS(d["cfs3B2A"].ToString());
                    invoice_details[26] = sFlagValue;

                    sFlagValue = d["fldtr12A"].ToString();
                    invoice_details[27] = sFlagValue;

                    sFlagValue = getYesNo(d["rchrg2A"].ToString());
                    invoice_details[28] = sFlagValue;
                    sFlagValue = d["remark2A"].ToString();
                    invoice_details[29] = sFlagValue;
                    // Because cStatus was blanked for the 2B side, this branch always runs here
                    // and takes the match status and level from the 2A columns.
                    if (cStatus.Trim() == "")
                    {
                        cStatus = d["matchstatus2A"].ToString();
                        cText = d["matchlevel2A"].ToString();
                    }
                    sFlagValue = lcCname;
                    invoice_details[2] = sFlagValue;
                    sFlagValue = lcCtin;
                    invoice_details[3] = sFlagValue;

                }
                if (int.Parse(QueryParams["status"]) != 3)
                {

                    // Every difference is 2A minus 2B, e.g. 2A taxable 1050 against 2B 1000 gives
                    // 50; the tax-total difference uses lnIgst (2B total) and the IGST difference
                    // uses lnigst (2B IGST only).
                    lnTaxableC = lnTaxableW - lnTaxable;
                    sFlagValue = lnTaxableC.ToString();
                    invoice_details[34] = sFlagValue;

                    lnInvoiceC = lnInvoiceW - lnInvoice;
                    sFlagValue = lnInvoiceC.ToString();
                    invoice_details[33] = sFlagValue;

                    lnTaxC = lnTaxW - lnIgst;
                    sFlagValue = lnTaxC.ToString();
                    invoice_details[35] = sFlagValue;

                    lnIgstC = lnIgstW - lnigst;
                    sFlagValue = lnIgstC.ToString();
                    invoice_details[36] = sFlagValue;

                    lnCgstC = lnCgstW - lnCgst;
                    sFlagValue = lnCgstC.ToString();
                    invoice_details[37] = sFlagValue;

                    lnSgstC = lnSgstW - lnSgst;
                    sFlagValue = lnSgstC.ToString();
                    invoice_details[38] = sFlagValue;

                    lnCessC = lnCessW - lnCess;
                    sFlagValue = lnCessC.ToString();
                    invoice_details[39] = sFlagValue;

                    // Field-by-field mismatch flags are shown only when both sides exist and the
                    // status, trimmed and lowercased, is not fully; otherwise the three cells are
                    // blanked.
                    if (cFound > 0 && wFound > 0 && cStatus.Trim().Trim().ToLower() != "fully")
                    {
                        // Period compares the raw period2A and period2B texts, and the date
                        // compares both sides in dd-MMM-yy form, so any difference in text yields
                        // Mismatch.
                        sFlagValue = cPeriod == gstrForMonth ? "" : "Mismatch";
                        invoice_details[30] = sFlagValue;
                        sFlagValue = cInvoiceNo == cInvoiceNo2B ? "" : "Mismatch";
                        invoice_details[31] = sFlagValue;
                        sFlagValue = cInvoiceDate == cInvoiceDate2B ? "" : "Mismatch";
                        invoice_details[32] = sFlagValue;
                    }
                    else
                    {
                        sFlagValue = "";
                        invoice_details[30] = sFlagValue;
                        invoice_details[31] = sFlagValue;
                        invoice_details[32] = sFlagValue;
                    }

                    sFlagValue = "";
                    // The matching-criteria text appears under the same conditions as the mismatch
                    // flags, and only if a match level was read from the 2A side.
                    if (cFound > 0 && wFound > 0 && cStatus.Trim().Trim().ToLower() != "fully" && cText.Trim() != "")
                        sFlagValue = fnMatchLevelText(cText);
                    invoice_details[40] = sFlagValue;
                    // The status text in column 1 is derived from the 2A match status together
                    // with which sides were found, and is set only when status is not 3.
                    string s1 = GetStatusF(cStatus, cFound, wFound);
                    invoice_details[1] = s1;
                }
                // Every row is written, status 3 rows with their 2B columns only.
                write_csvfile(invoice_details, mpath);
            }

        }

}
}
