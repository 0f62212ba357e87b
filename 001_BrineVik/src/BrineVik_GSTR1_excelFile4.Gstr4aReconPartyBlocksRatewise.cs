/*
 * Builds a GSTR-4A reconciliation export for one client and financial year, driven entirely by
 * query parameters. The entry method reads nature, filter, year, period and sendmail, then loads
 * an invoice dataset and a note dataset through Reconciliation_SummaryRecordWiseNew. If both
 * detail tables stay under 60000 rows, it fills an Excel workbook through the rate-wise sheet
 * writers. Otherwise it writes two CSV files, and the invoice CSV comes from the writer in this
 * file. That writer groups rows by party and puts the record side, the GSTN side and their
 * differences side by side. The result is sent back in the response as base64, or zipped and
 * attached to a mail object kept in session.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvraNia;
using GstReporting;
using System.IO;
using System.Text;
using NativeExcel;
using Microsoft.Practices.EnterpriseLibrary.Data;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {

    /// <summary>
    /// Writes the invoice reconciliation in ds to the CSV file at mpath, one write_csvfile call per
    /// row. Table 0 of ds supplies the parties as distinct ctin values, and Table 1 supplies the
    /// detail rows for those parties.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2DetailNewRatewise(DataSet ds, string mpath) {
        // Filter 4 goes to its own writer before any file is created, so the rest of this method
        // runs for the other filter values.
        if (int.Parse(queryParams["filter"]) == 4) {
            print_GSTR_4A_Recon_partywise_Format2DetailNew4Ratewise(ds, mpath);
            return;
        }

        string matchlevel = "";
        int syear = int.Parse(queryParams["year"]);
        int iTaxperiod = int.Parse(queryParams["period"]);

        string ctin = "";
        string compName = "";
        string hDesc = "GSTR-2A Reconciliation Details";
        string statuscap = "";
        if (int.Parse(queryParams["filter"]) == 1)
            statuscap = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            statuscap = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            statuscap = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            statuscap = "Not in GSTR-2A";
        if (int.Parse(queryParams["filter"]) == 4)
            statuscap = "Not in Records";
        if (statuscap.Trim() != "")
            hDesc += " (" + statuscap + ")";
        if (iTaxperiod != 0) {
            GstReporting.clspcommon cmt = new GstReporting.clspcommon();
            hDesc += "  Month : " + cmt.Return_MonName(iTaxperiod);
        }
        else
            hDesc += "  Month : All";

        // smcell is the column count of every row written. The 44 columns are the record block
        // (0–16), the GSTN block (17–31) and the difference block (32–43). Filter 3 keeps only the
        // 17 record columns.
        int smcell = 44;
        if (int.Parse(queryParams["filter"]) == 3)
            smcell = 17;
        decimal TotalTax = 0;
        decimal iTtx = 0;
        decimal iDtx = 0;
        int j = 1;
        // File.Create makes a new file or empties an existing one, and closing it at once frees
        // the path so the row writes that follow can open it.
        System.IO.FileStream fs = System.IO.File.Create(mpath);
        fs.Close();
        string[] vals = new string[smcell];
        int s = 0;
        for (s = 0; s <= smcell - 1; s++) {
            vals[s] = "";
        }

        string status = "";

        EvraNia.Coffice cmn = new EvraNia.Coffice();
        DataRow drcomp = cmn.GetClientDetailDro("Name", sCodeNo, 0);
        string compNamec = drcomp["Name"].ToString();
        // Worked example: syear 2023 gives "F.Y.:2023-2024", which is appended to the client name
        // for the first row.
        string fp = "F.Y.:" + syear.ToString() + "-" + Convert.ToString(syear + 1);
        compNamec = compNamec + " (" + fp + ")";

        DataView dvm = ds.Tables[0].DefaultView;
        // Passing true to ToTable keeps only distinct ctin values, so each party gets a single
        // block.
        DataTable dtctin = dvm.ToTable(true, new string[] {"ctin"});
        int i = 0;
        int igrpsrno = 0;
        string svaln = "";
        string sblank = "";
        string speriod = sblank;
        string siperiod = sblank;
        string stime = sblank;
        string stimei = sblank;
        string stimein = sblank;
        string stimeri = sblank;
        string stimeri3 = sblank;
        string stime3 = sblank;
        for (s = 0; s <= smcell - 1; s++) {
            vals[s] = "";
        }

        vals[0] = compNamec;
        write_csvfile(vals, mpath);
        for (s = 0; s <= smcell - 1; s++) {
            vals[s] = "";
        }

        vals[0] = hDesc;
        write_csvfile(vals, mpath);

        int totalATa = dtctin.Rows.Count;

        DataView dvd = ds.Tables[1].DefaultView;
        for (i = 0; i <= totalATa - 1; i++) {
            ctin = dtctin.Rows[i]["ctin"].ToString();
            // The filter narrows dvd to the current party. That one view then serves both the
            // party name lookup and the detail rows, and an empty match leaves the name blank.
            dvd.RowFilter = "ctin='" + ctin + "'";

            compName = (dvd.Count > 0) ? dvd[0]["cname"].ToString() : string.Empty;

            for (s = 0; s <= smcell - 1; s++) {
                vals[s] = "";
            }

            // The party title goes in column 5 with every other cell empty, so it stands as a
            // heading row above the party's block.
            vals[5] = compName + " ( " + ctin + " )";
            write_csvfile(vals, mpath);

            for (s = 0; s <= smcell - 1; s++) {
                vals[s] = "";
            }

            // The section row labels each block at its first column. Filter 4 would show the party
            // there instead of "As per GSTR-4A", and filter 3 labels only the record side because
            // its rows have no other columns.
            vals[0] = "As per Records";
            if (int.Parse(queryParams["filter"]) != 3) {
                if (int.Parse(queryParams["filter"]) == 4)
                    vals[17] = compName + " ( " + ctin + " )";
                else
                    vals[17] = "As per GSTR-4A";
                vals[32] = "Difference";
            }

            write_csvfile(vals, mpath);
            for (s = 0; s <= smcell - 1; s++) {
                vals[s] = "";
            }

            // The record and GSTN blocks share the same 15 fields. The 12-column difference block
            // has no Rate, CFS or RC columns, so its columns do not line up one-to-one with the
            // blocks before it.
            vals[0] = "Sr";
            vals[1] = "Status";
            vals[2] = "Period";
            vals[3] = "Invoice No";
            vals[4] = "POS";
            vals[5] = "Invoice Date";
            vals[6] = "Invoice Value";
            vals[7] = "Taxable Value";
            vals[8] = "RATE";
            vals[9] = "TAX";
            vals[10] = "IGST";
            vals[11] = "CGST";
            vals[12] = "SGST";
            vals[13] = "CESS";
            vals[14] = "CFS";
            vals[15] = "RC";
            vals[16] = "Remark";
            if (int.Parse(queryParams["filter"]) != 3) {
                vals[17] = "Period";
                vals[18] = "Invoice No";
                vals[19] = "POS";
                vals[20] = "Invoice Date";
                vals[21] = "Invoice Value";
                vals[22] = "Taxable Value";
                vals[23] = "Rate";
                vals[24] = "TAX";
                vals[25] = "IGST";
                vals[26] = "CGST";
                vals[27] = "SGST";
                vals[28] = "CESS";
                vals[29] = "CFS";
                vals[30] = "RC";
                vals[31] = "Remark";
                vals[32] = "Period";
                vals[33] = "Invoice No";
                vals[34] = "POS";
                vals[35] = "Invoice Date";
                vals[36] = "Invoice Value";
                vals[37] = "Taxable Value";
                vals[38] = "TAX";
                vals[39] = "IGST";
                vals[40] = "CGST";
                vals[41] = "SGST";
                vals[42] = "CESS";
                vals[43] = "Remark";
            }
            write_csvfile(vals, mpath);

            // The amount names follow three groups: record side (s…), GSTN side (s…i) and
            // difference (d_…). All of them are zeroed again for every row, so a row with no GSTN
            // data is compared against zero.
            decimal srate = 0;
            decimal scsamt = srate;
            decimal ssamt = srate;
            decimal scamt = srate;
            decimal siamt = srate;
            decimal stxval = srate;
            decimal sval = srate;
            decimal scsamti = srate;
            decimal ssamti = srate;
            decimal scamti = srate;
            decimal siamti = srate;
            decimal stxvali = srate;
            decimal svali = srate;
            decimal d_scsamt = srate;
            decimal d_ssamt = srate;
            decimal d_scamt = srate;
            decimal d_siamt = srate;
            decimal d_stxval = srate;
            decimal d_sval = srate;

            igrpsrno = 0;
            j = 0;
            // The filtered rows are copied into a fresh table before sorting by invoice date, GSTN
            // invoice date and srno. This way, sorting never disturbs the filter on dvd.
            DataTable dt1 = dvd.ToTable();
            DataView dvm1 = dt1.DefaultView;
            DataView dv = dvm1.ToTable().DefaultView;
            dv.Sort = "idt,idtGSTN,srno";
            int subRec;
            int stcheck = subRec = 0;
            string statusc = "";
            speriod = statusc;
            siperiod = statusc;
            stime = statusc;
            stimei = statusc;
            stimein = statusc;
            stimeri = statusc;
            stimeri3 = statusc;
            stime3 = statusc;

            j = 0;
            // One CSV row per detail record. igrpsrno numbers the rows from 1 within each party
            // because it is reset before this loop.
            for (; j < dv.Count; j++) {
                for (s = 0; s <= smcell - 1; s++) {
                    vals[s] = "";
                }

                igrpsrno += 1;
                vals[0] = igrpsrno.ToString();
                srate = 0;

                scsamt = srate;
                ssamt = srate;
                scamt = srate;
                siamt = srate;
                stxval = srate;
                sval = srate;

                scsamti = srate;
                ssamti = srate;
                scamti = srate;
                siamti = srate;
                stxvali = srate;
                svali = srate;

                d_scsamt = srate;
                d_ssamt = srate;
                d_scamt = srate;
                d_siamt = srate;
                d_stxval = srate;
                d_sval = srate;

                TotalTax = srate;
                iTtx = srate;
                iDtx = srate;
                // stcheck stays 1 only when the record side has a period. subRec becomes 1 only
                // when the GSTN side has one. Both must be set before the field-by-field Mismatch
                // flags are worked out.
                stcheck = subRec = 0;
                matchlevel = "";
                status = "";
                stcheck = 1;

                DataRow dr = dv[j].Row;
                if (dr["swperiod"].ToString().Trim() == "")
                    stcheck = 0;

                // speriod, stime, stimein and stimei keep the raw comparison keys: the period, the
                // invoice number, the POS code rather than the state name, and the formatted date.
                speriod = dr["swperiod"].ToString();
                // The period cell is the short month name from getMonthshortFirstThree, a comma,
                // then source_year.
                vals[2] = getMonthshortFirstThree(speriod) + "," + dr["source_year"].ToString();

                svaln = dr["inum"].ToString();
                stime = svaln;

                vals[3] = svaln;

                svaln = gststatenamebygstcode(dr["pos"].ToString());
                stimein = dr["pos"].ToString();
                vals[4] = svaln;

                svaln = dr["idt"].ToString();
                // A blank date stays blank. Otherwise it is parsed with the current culture and
                // shown as, for example, "05-Apr-23".
                if (svaln.Trim() != "")
                    svaln = Convert.ToDateTime(svaln).ToString("dd-MMM-yy");
                stimei = svaln;
                vals[5] = svaln;

                svaln = dr["val"].ToString();
                sval = CDec(dr["val"].ToString());
                vals[6] = svaln;

                svaln = dr["txval"].ToString();
                stxval = CDec(dr["txval"].ToString());
                vals[7] = svaln;

                svaln = dr["rate"].ToString();
                vals[8] = svaln;

                svaln = dr["iamt"].ToString();
                siamt = CDec(dr["iamt"].ToString());
                vals[10] = svaln;

                svaln = dr["camt"].ToString();
                scamt = CDec(dr["camt"].ToString());
                vals[11] = svaln;

                svaln = dr["samt"].ToString();
                ssamt = CDec(dr["samt"].ToString());
                vals[12] = svaln;

                svaln = dr["csamt"].ToString();
                scsamt = CDec(dr["csamt"].ToString());
                vals[13] = svaln;
                // The TAX column is the sum of the four tax parts, for example 90 + 0 + 0 + 10 =
                // 100. That is why column 9 is filled after columns 10–13.
                TotalTax = siamt + scamt + ssamt + scsamt;
                svaln = TotalTax.ToString();
                vals[9] = svaln;

                svaln = getYesNo(dr["cfs"].ToString());
                vals[14] = svaln;

                svaln = getYesNo(dr["rchrg"].ToString());
                vals[15] = svaln;

                svaln = dr["remark"].ToString();
                vals[16] = svaln;

                // status starts as the record-side description. When GSTN data exists, the
                // GSTN-side description replaces it, and the "ok" checks and the status column
                // below then use that GSTN value.
                status = dr["matchlevel_desc"].ToString();

                if (int.Parse(queryParams["filter"]) != 3) {
                    subRec = 0;
                    // Convert.ToString turns a database null into "", so a null GSTN period also
                    // skips the whole GSTN block, leaving its amounts at zero.
                    if (Convert.ToString(dr["swperiodGSTN"]) != "") {
                        subRec = 1;
                        siperiod = Convert.ToString(dr["swperiodGSTN"]);
                        svaln = getMonthshortFirstThree(siperiod) + "," + dr["source_yearGSTN"].ToString();
                        vals[17] = svaln;

                        svaln = dr["inumGSTN"].ToString();
                        stimeri = svaln;
                        vals[18] = svaln;

                        svaln = gststatenamebygstcode(dr["posGSTN"].ToString());
                        stimeri3 = dr["posGSTN"].ToString();
                        vals[19] = svaln;

                        svaln = dr["idtGSTN"].ToString();
                        if (svaln.Trim() != "")
                            svaln = Convert.ToDateTime(svaln).ToString("dd-MMM-yy");
                        stime3 = svaln;
                        vals[20] = svaln;

                        svaln = dr["valGSTN"].ToString();
                        svali = CDec(dr["valGSTN"].ToString());
                        vals[21] = svaln;

                        svaln = dr["txvalGSTN"].ToString();
                        stxvali = CDec(dr["txvalGSTN"].ToString());
                        vals[22] = svaln;

                        svaln = dr["rateGSTN"].ToString();
                        vals[23] = svaln;

                        svaln = dr["iamtGSTN"].ToString();
                        siamti = CDec(dr["iamtGSTN"].ToString());
                        vals[25] = svaln;

                        svaln = dr["camtGSTN"].ToString();
                        scamti = CDec(dr["camtGSTN"].ToString());
                        vals[26] = svaln;

                        svaln = dr["samtGSTN"].ToString();
                        ssamti = CDec(dr["samtGSTN"].ToString());
                        vals[27] = svaln;

                        svaln = dr["csamtGSTN"].ToString();
                        scsamti = CDec(dr["csamtGSTN"].ToString());
                        vals[28] = svaln;
                        iTtx = siamti + scamti + ssamti + scsamti;

                        svaln = iTtx.ToString();
                        vals[24] = svaln;

                        svaln = getYesNo(dr["cfsGSTN"].ToString());
                        vals[29] = svaln;

                        svaln = getYesNo(dr["rchrgGSTN"].ToString());
                        vals[30] = svaln;

                        svaln = dr["remarkGSTN"].ToString();
                        vals[31] = svaln;

                        status = dr["matchlevel_descGSTN"].ToString();
                    }
                }

                // Each difference is GSTN minus records. For example, GSTN taxable 1000 against
                // records 900 gives 100. With no GSTN row, the difference is the negative of the
                // record amount. Filter 3 computes these but never writes them.
                iDtx = iTtx - TotalTax;
                d_sval = svali - sval;
                d_stxval = stxvali - stxval;
                d_siamt = siamti - siamt;
                d_scamt = scamti - scamt;
                d_ssamt = ssamti - ssamt;
                d_scsamt = scsamti - scsamt;

                if (int.Parse(queryParams["filter"]) != 3) {
                    // The flags compare the raw keys, so POS is compared as codes and dates as the
                    // "dd-MMM-yy" text. They appear only when both sides exist and the trimmed,
                    // lower-cased status is not "ok".
                    if (subRec > 0 && stcheck > 0 && status.Trim().Trim().ToLower() != "ok") {
                        svaln = (siperiod == speriod) ? "" : "Mismatch";
                        vals[32] = svaln;
                        svaln = (stimeri == stime) ? "" : "Mismatch";
                        vals[33] = svaln;
                        svaln = (stimeri3 == stimein) ? "" : "Mismatch";
                        vals[34] = svaln;
                        svaln = (stime3 == stimei) ? "" : "Mismatch";
                        vals[35] = svaln;
                    }
                    else {
                        svaln = "";
                        vals[32] = svaln;
                        vals[33] = svaln;
                        vals[34] = svaln;
                        vals[35] = svaln;
                    }

                    // Each difference cell shows a number only when the status is not "ok" and the
                    // difference is nonzero. So an "ok" row, or a row where the amounts are equal,
                    // has a blank difference block.
                    if (status.Trim().Trim().ToLower() != "ok" && d_sval != 0)
                        svaln = d_sval.ToString();
                    else
                        svaln = "";
                    vals[36] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && d_stxval != 0)
                        svaln = d_stxval.ToString();
                    else
                        svaln = "";
                    vals[37] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && iDtx != 0)
                        svaln = iDtx.ToString();
                    else
                        svaln = "";
                    vals[38] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && d_siamt != 0)
                        svaln = d_siamt.ToString();
                    else
                        svaln = "";
                    vals[39] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && d_scamt != 0)
                        svaln = d_scamt.ToString();
                    else
                        svaln = "";
                    vals[40] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && d_ssamt != 0)
                        svaln = d_ssamt.ToString();
                    else
                        svaln = "";
                    vals[41] = svaln;
                    if (status.Trim().Trim().ToLower() != "ok" && d_scsamt != 0)
                        svaln = d_scsamt.ToString();
                    else
                        svaln = "";
                    vals[42] = svaln;

                    svaln = "";
                    // The remark text comes from fnMatchLevelText, but only when both sides exist,
                    // the status is not "ok" and matchlevel is non-blank.
                    if (subRec > 0 && stcheck > 0 && status.Trim().Trim().ToLower() != "ok" && matchlevel.Trim() != "") {
                        svaln = fnMatchLevelText(matchlevel);
                    }

                    vals[43] = svaln;
                    // GetStatusF receives the status text together with subRec and stcheck, so the
                    // status cell can depend on which sides of the row exist.
                    svaln = GetStatusF(status, subRec, stcheck);
                    vals[1] = svaln;
                }

                // The row is written, then every cell is cleared so no value carries over into the
                // next record or the next party's heading.
                write_csvfile(vals, mpath);
                for (s = 0; s <= smcell - 1; s++) {
                    vals[s] = "";
                }
            }
        }
    }

    /// <summary>
    /// Entry point for the partywise rate-wise report. It loads both datasets, picks the Excel or
    /// CSV route by row count, then either answers the request directly or prepares a mail.
    /// </summary>
    private void print_GSTR_4A_Recon_partywise_Format2ratewise() {
        // nature defaults to b2b. Both b2b and cdn load the original invoice and note sets, and
        // any other value loads the amended b2ba and cdna sets.
        string sNature = "b2b";
        if (queryParams["nature"] != null)
            sNature = queryParams["nature"].ToString();
        bool IsSendMail = false;
        // The mere presence of a sendmail key turns on mailing, whatever its value.
        if (queryParams["sendmail"] != null)
            IsSendMail = true;
        int s = 1;
        int syear = int.Parse(queryParams["year"]);
        int iTaxperiod = int.Parse(queryParams["period"]);
        IWorkbook xls = Factory.CreateWorkbook();
        string hDesc = "GSTR-4A Reconciliation Details";
        string statuscap = "";
        if (int.Parse(queryParams["filter"]) == 1)
            statuscap = "Partly Matched";
        if (int.Parse(queryParams["filter"]) == 2)
            statuscap = "Matched";
        if (int.Parse(queryParams["filter"]) == 5)
            statuscap = "UnMatched";
        if (int.Parse(queryParams["filter"]) == 3)
            statuscap = "Not in GSTR-4A";
        if (int.Parse(queryParams["filter"]) == 4)
            statuscap = "Not in Records";
        if (statuscap.Trim() != "")
            hDesc += " (" + statuscap + ")";
        if (iTaxperiod != 0) {
            GstReporting.clspcommon cmt = new GstReporting.clspcommon();
            // The period label comes from Return_QuarterNameSalesSum, and period 0 is shown as
            // "All".
            hDesc += "  Month : " + Return_QuarterNameSalesSum(iTaxperiod);
        }
        else
            hDesc += "  Month : All";
        DataSet ds = null;
        DataSet dsnote = null;
        if (sNature.Trim().ToLower() == "b2b" || sNature.Trim().ToLower() == "cdn") {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2b");
            dsnote = Reconciliation_SummaryRecordWiseNew("note", "cdn");
        }
        else {
            ds = Reconciliation_SummaryRecordWiseNew("invoice", "b2ba");
            dsnote = Reconciliation_SummaryRecordWiseNew("note", "cdna");
        }

        if (xls != null) {
            string sfilename = "tmp_" + Session.SessionID.ToString() + ".xls";
            string saveName = Path.Combine(tempPath, sfilename);
            string strtxtfile = "";
            if (File.Exists(saveName))
                File.Delete(saveName);
            // If either detail table reaches 60000 rows, the CSV route is used. For example, 59999
            // invoice rows with 60000 note rows gives CSV.
            maxitemxls = 60000;
            if (ds.Tables[1].Rows.Count < maxitemxls && dsnote.Tables[1].Rows.Count < maxitemxls)
                isNewFormatPrint = false;
            else
                isNewFormatPrint = true;
            if (isNewFormatPrint) {
                // The CSV route replaces the tempPath field with a folder named from the client
                // code and the caller's address. Both CSV files are named from the client code, so
                // a repeat run overwrites them after deleting the old ones.
                tempPath = Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                saveName = Path.Combine(tempPath, sCodeNo + "_" + "tmp_Invoice" + ".csv");

                if (File.Exists(saveName))
                    File.Delete(saveName);
                print_GSTR_4A_Recon_partywise_Format2DetailNewRatewise(ds, saveName);

                strtxtfile = Path.Combine(tempPath, sCodeNo + "_" + "tmp_note" + ".csv");

                if (File.Exists(strtxtfile))
                    File.Delete(strtxtfile);
                print_GSTR_4A_Recon_partywise_Format2DetailNew_Noteratewise(dsnote, strtxtfile);
                if (IsSendMail == false) {
                    // Only the invoice CSV size is checked. Under 10 MB (for example 5,242,880
                    // bytes is 5 MB), the reply is base64 of "CSV " plus the file text. ASCII
                    // encoding turns any non-ASCII character into '?'. Otherwise the reply is
                    // "E01" with the folder path, its backslashes doubled.
                    decimal i_size = Convert.ToDecimal(new System.IO.FileInfo(saveName).Length);
                    string returnstr = "";
                    decimal imb = i_size / (1024) / (1024);
                    if (imb < 10) {
                        string strtxt = "CSV " + System.IO.File.ReadAllText(saveName);
                        byte[] aBuffer = System.Text.Encoding.ASCII.GetBytes(strtxt);
                        returnstr = Convert.ToBase64String(aBuffer);
                        string strtxt1 = System.IO.File.ReadAllText(strtxtfile);
                        byte[] aBuffer1 = System.Text.Encoding.ASCII.GetBytes(strtxt1);
                        Convert.ToBase64String(aBuffer1);
                    }
                    else
                        returnstr = "E01 Csv Path for Invoice and Note is " + tempPath.Replace(@"\", @"\\");
                    // Response.End stops the request, so nothing after this point runs on the CSV
                    // download route.
                    Response.Clear();
                    Response.Write(returnstr);
                    Response.End();
                    return;
                }
            }
            // The Excel route writes the invoice sheet and then the note sheet. The counter s is
            // passed by reference and bumped between them. The workbook is saved and reopened
            // after each writer, so the note writer and the final save work on the stored file.
            if (!isNewFormatPrint) {
                s = 1;
                if (sNature.Trim().ToLower() == "b2b" || sNature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format2DetailRatewise(ref xls, "invoice", ref s, saveName, "b2b", ds);
                else
                    print_GSTR_4A_Recon_partywise_Format2DetailRatewise(ref xls, "invoice", ref s, saveName, "b2ba", ds);
                xls.SaveAs(saveName, XlFileFormat.xlOpenXMLWorkbook);
                s += 1;
                xls = Factory.OpenWorkbook(saveName);
                if (sNature.Trim().ToLower() == "b2b" || sNature.Trim().ToLower() == "cdn")
                    print_GSTR_4A_Recon_partywise_Format2Detail_noteRatewise(ref xls, "note", ref s, saveName, "cdn", dsnote);
                else
                    print_GSTR_4A_Recon_partywise_Format2Detail_noteRatewise(ref xls, "note", ref s, saveName, "cdna", dsnote);
                xls.SaveAs(saveName, XlFileFormat.xlOpenXMLWorkbook);
                xls = Factory.OpenWorkbook(saveName);
            }
            string fp = "F.Y.:" + syear.ToString() + "-" + Convert.ToString(syear + 1);

            // Download reply: the saved workbook bytes go out as base64 through hdnExcelData and
            // the response, and are also kept in session under the three keys set here.
            if (IsSendMail == false && !isNewFormatPrint) {
                Stream s1 = new MemoryStream();
                xls.SaveAs(s1, XlFileFormat.xlOpenXMLWorkbook);
                byte[] b1 = new byte[s1.Length];
                s1.Position = 0;
                s1.Read(b1, 0, (int)s1.Length);
                s1.Close();

                hdnExcelData.Value = Convert.ToBase64String(b1);
                Session["sFilename"] = "clt.xls";
                Session["sXLVal"] = "ExcelReport";
                Session["ExcelExcel"] = b1;
                Response.Clear();
                Response.Write(hdnExcelData.Value);
                Response.End();
            }
            else if (IsSendMail) {
                string comPath = Server.MapPath("~/BrineVik");
                string filename = Path.Combine(comPath, "GSTR_4A_PARTYWISE_" + Guid.NewGuid().ToString("N") + ".zip");
                if (File.Exists(filename))
                    File.Delete(filename);
                byte[] b1 = null;
                if (isNewFormatPrint == false) {
                    Stream s1 = new MemoryStream();
                    xls.SaveAs(s1, XlFileFormat.xlOpenXMLWorkbook);

                    b1 = new byte[s1.Length];
                    s1.Position = 0;
                    s1.Read(b1, 0, (int)s1.Length);
                    s1.Close();
                }
                else
                    b1 = System.IO.File.ReadAllBytes(saveName);
                byte[] data = new byte[4096];

                MemoryStream ms = new MemoryStream();
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipOut = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(ms);
                zipOut.SetLevel(9);
                MemoryStream Inputstream = new MemoryStream(b1);
                Inputstream.Position = 0;
                if (isNewFormatPrint == false)
                    zipOut.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE.xls"));
                else
                    zipOut.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE_INVOICE.csv"));
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(Inputstream, zipOut, data);
                if (isNewFormatPrint && strtxtfile != "") {
                    Inputstream = new MemoryStream(System.IO.File.ReadAllBytes(strtxtfile));
                    Inputstream.Position = 0;
                    zipOut.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("GSTR_4A_PARTYWISE_NOTE.csv"));
                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(Inputstream, zipOut, data);
                }

                zipOut.CloseEntry();
                zipOut.Finish();
                // Finish writes the zip directory first. Shrinking Capacity to Length then makes
                // GetBuffer return exactly the zip bytes, with no unused buffer space on the end.
                ms.Capacity = (int)ms.Length;
                ms.Position = 0;
                byte[] bData = ms.GetBuffer();
                // The zip makes a round trip through a GUID-named file under ~/BrineVik, which is
                // deleted once its bytes are read back.
                System.IO.File.WriteAllBytes(filename, bData);
                b1 = System.IO.File.ReadAllBytes(filename);
                File.Delete(filename);
                // The mail object is filled in and stored in Session["Co_Mail"] before Redirect,
                // so the page it redirects to can pick up the subject, body and zip attachment.
                EvraNia.CoMailer.MailUtil ce = new EvraNia.CoMailer.MailUtil(sCodeNo);
                ce.Subject = getCompname(sCodeNo) + " : Please find GSTR4A Reconciliation Summary Partywise";
                ce.Header = "Dear Sir/Madam,";
                string strhtmlbody = " Please Check " + hDesc + " " + fp;
                ce.Body = strhtmlbody;
                ce.Footer = "By BrineVik";
                ce.AddFile(b1, "GSTR4A_ReconciliationSummaryPartywise.zip");
                ce.MailFrom = "BrineVik";
                Session["Co_Mail"] = ce;

                ce.Redirect("~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", "~/BrineVik/GSTR1/GSTR4A_Reconciliation_Partywise.htm", -1, "");
            }
        }
    }
}
