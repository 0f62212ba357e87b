/*
 * Writes a party-wise reconciliation report of credit and debit notes for GSTR-2A or GSTR-2B into
 * a CSV file at mpath, one line per write_csvfile call. The two methods follow the same path.
 * Filter 4 goes to a separate writer. Otherwise a title is built from the filter, ReportId and the
 * period parameters, the file is recreated, and the client and title lines are written. Then, for
 * each distinct counterparty GSTIN in table 0, the matching rows of table 1 produce a party line,
 * a section line, a column header and one row per note. Each note row pairs the records side
 * (unsuffixed columns) with the portal side (GSTN-suffixed columns), then adds mismatch flags and
 * differences. The rate-wise method adds a rate column to each side, which moves every later
 * column, and filter 3 narrows both layouts to the records block.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Data.OleDb;
using Ionic.Zip;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;

public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Reads filter, year, period, pFrom and pTo from QueryParams. Table 0 of ds supplies the
    /// counterparty GSTINs and table 1 the note rows for both sides. For filter 3 only the 17
    /// records columns are filled, and no status, flags or differences are written.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNew_Note(DataSet ds, string mpath)
    {
       
        // Filter 4 rows are written by a separate routine with its own layout, and nothing below
        // runs for that filter.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            print_GSTR_2A_Recon_partywise_Format2DetailNew4(ds, mpath);
            return;
        }

      
        // int.Parse throws if year or period is missing or not numeric, before any file is
        // touched.
        int varYear = int.Parse(QueryParams["year"]); int varPeriod = int.Parse(QueryParams["period"]);

        string stand = "";

        string varGSTIN = ""; string varParty = ""; string varHead = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            varHead = "GSTR-2B Reconciliation Details";
        // The title joins the report head with the filter label. For example, filter 3 with
        // ReportId "2B" gives "GSTR-2B Reconciliation Details (Not in GSTR-2B)". A filter value
        // with no label leaves just the plain head.
        string varHead1 = ""; if (int.Parse(QueryParams["filter"]) == 1) varHead1 = "Partly Matched"; if (int.Parse(QueryParams["filter"]) == 2) varHead1 = "Matched"; if (int.Parse(QueryParams["filter"]) == 5) varHead1 = "UnMatched"; if (int.Parse(QueryParams["filter"]) == 3) { varHead1 = "Not in GSTR-2A"; if (ReportId == "2B") varHead1 = "Not in GSTR-2B"; } if (int.Parse(QueryParams["filter"]) == 4) varHead1 = "Not in Records"; if (varHead1.Trim() != "") varHead1 = varHead + " (" + varHead1 + ")"; else varHead1 = varHead;
        // With a nonzero period the month text comes from Return_MonName. It shows the single
        // period when pFrom and pTo both stay 0, and otherwise a from-to range built from those
        // two values.
        if (varPeriod != 0)
        {
            GstReporting.clspcommon varcom = new GstReporting.clspcommon();
            int varPFrom = 0; int varPTo = 0;
            // A missing key and the literal text "undefined" are treated alike, both leaving the
            // bound at 0.
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                varPFrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                varPTo = int.Parse(QueryParams["pTo"]);

            if (varPFrom == 0 && varPTo == 0)
                varHead1 = varHead1 + "  Month : " + varcom.Return_MonName(varPeriod);
            else
                varHead1 = varHead1 + "  Month : " + varcom.Return_MonName(varPFrom) + "-" + varcom.Return_MonName(varPTo);
        }
        else
        {
            // With period 0 the same two bounds are read again, because the branch above declared
            // its own locals.
            int varPFrom = 0; int varPTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                varPFrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                varPTo = int.Parse(QueryParams["pTo"]);

            // A 2B report always shows "All" here whatever the bounds hold. A 2A report shows a
            // range through getMonthshortFirstThree unless both bounds are 0.
            if(ReportId != "2B")
            {
                if (varPFrom == 0 && varPTo == 0)
                    varHead1 = varHead1 + "  Month : " + "All";
                else
                    varHead1 = varHead1 + "  Month : " + getMonthshortFirstThree(varPFrom.ToString()) + " - " + getMonthshortFirstThree(varPTo.ToString());
            } else
            {
                varHead1 = varHead1 + "  Month : " + "All";
            }

        }
        // The 45 columns are the records block (0 to 16), the portal block (17 to 32) and the
        // comparison block (33 to 44). Filter 3 keeps only the first 17.
        int varNoOfCols = 45;
        if (int.Parse(QueryParams["filter"]) == 3)
            varNoOfCols = 17;
        decimal varDifference = 0;
        int i = 1;
        // Create empties any existing file at mpath and the handle is closed at once, so every
        // line written below starts from an empty file on each call.
        System.IO.FileStream fs = System.IO.File.Create(mpath);
        fs.Close();
        // One array is reused for every line. Each line clears it before filling, so cells from
        // the previous line cannot leak into the next.
        string[] vararray = new string[varNoOfCols];
        for (int j = 0; j < varNoOfCols; j++)
            vararray[j] = "";
        string varMatchLevel = "";

        EvraNia.Coffice varoffice = new EvraNia.Coffice();

        // The client row is looked up by sCodeNo and must carry Name and GSTIN columns. For
        // example, year 2023 gives "F.Y.:2023-2024" appended after the GSTIN.
        DataRow varclientrow = varoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string varClientNm = varclientrow["Name"].ToString();
        string varClientGSTIN = varclientrow["GSTIN"].ToString();
        string varClientYear = "F.Y.:" + varYear.ToString() + "-" + Convert.ToString(varYear + 1);
        varClientNm = varClientNm + " (" + varClientGSTIN + ") (" + varClientYear + ")";

       
        // ToTable with distinct set to true yields each ctin once, in the order the values first
        // appear in table 0's default view.
        DataView tview = ds.Tables[0].DefaultView;
        DataTable partydt = tview.ToTable(true, "ctin");

        //add first two rows client name and year

        int k = 0; int l = 0;

        // The first two lines of the file hold only column 0: client name with GSTIN and year,
        // then the title.
        vararray[0] = varClientNm;
        write_csvfile(vararray, mpath);
        for (int j = 0; j < varNoOfCols; j++)
            vararray[j] = "";
        vararray[0] = varHead1;
        write_csvfile(vararray, mpath);
        int partyrec = partydt.Rows.Count;
        // One view over table 1 is shared by all parties, and its RowFilter is replaced for each
        // party in turn.
        DataView cview = ds.Tables[1].DefaultView;
        for (k = 0; k < partyrec; k++)
        {
            varGSTIN = partydt.Rows[k]["ctin"].ToString();
            // The filter narrows the view to this party's notes. The name is taken from the first
            // matching row and is empty when none match. A party with no notes still gets its
            // heading lines, but no note rows.
            cview.RowFilter = "ctin='" + varGSTIN + "'";
            varParty = cview.Count > 0 ? cview[0]["cname"].ToString() : string.Empty;


            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            // The party line carries the name and GSTIN in column 5 only.
            vararray[5] = varParty + " ( " + varGSTIN + " )";
            write_csvfile(vararray, mpath);

            ///add empty rows start here
            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            // The section line labels the blocks above the column headers: "As per Records" at 0,
            // the portal label at 17 and "Difference" at 32. Filter 3 gets only the first label.
            vararray[0] = "As per Records";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if(int.Parse(QueryParams["filter"]) == 4)
                    vararray[17] = varParty + " ( " + varGSTIN + " )";
                else
                    vararray[17] = getAsper2a2b();
                vararray[32] = "Difference";
            }
            write_csvfile(vararray, mpath);

            ///add empty rows ends here
            ///write column headers starts
            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            // Headers 0 to 16 describe the records block and line up with the cells each note row
            // fills below.
            vararray[0] = "Sr";
            vararray[1] = "Status";
            vararray[2] = "Period";
            vararray[3] = "Note No";
            vararray[4] = "POS";
            vararray[5] = "Note Date";
            vararray[6] = "Note Type";
            vararray[7] = "Note Value";
            vararray[8] = "Taxable Value";
            vararray[9] = "TAX";
            vararray[10] = "IGST";
            vararray[11] = "CGST";
            vararray[12] = "SGST";
            vararray[13] = "CESS";
            vararray[14] = "CFS";
            vararray[15] = "RC";
            vararray[16] = "Remark";
            // Headers 17 to 32 describe the portal block. Headers 33 to 36 sit over the four
            // mismatch flags and 37 to 43 over the amount differences, with 44 for the match-level
            // remark.
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                vararray[17] = "Period";
                vararray[18] = "Note No";
                vararray[19] = "POS";
                vararray[20] = "Note Date";
                vararray[21] = "Note Type";
                vararray[22] = "Invoice Value";
                vararray[23] = "Taxable Value";
                vararray[24] = "TAX";
                vararray[25] = "IGST";
                vararray[26] = "CGST";
                vararray[27] = "SGST";
                vararray[28] = "CESS";
                vararray[29] = "3B Status";
                vararray[30] = "R1 Date";
                vararray[31] = "RC";
                vararray[32] = "Remark";
                vararray[33] = "Period";
                vararray[34] = "Period No";
                vararray[35] = "POS";
                vararray[36] = "Note Date";
                vararray[37] = "Note Value";
                vararray[38] = "Taxable Value";
                vararray[39] = "TAX";
                vararray[40] = "IGST";
                vararray[41] = "CGST";
                vararray[42] = "SGST";
                vararray[43] = "CESS";
                vararray[44] = "Remark";
            }
            write_csvfile(vararray, mpath);
            // l restarts here, so the Sr column counts from 1 again for each party.
            i = 0; l = 0;
            // The filtered rows are copied to a new table before sorting, so the sort on dvPrint
            // leaves the shared view and its filter untouched. Notes are ordered by the records
            // date, then the portal date.
            DataTable dt = cview.ToTable();


            DataView qview = dt.DefaultView;


            DataView dvPrint = qview.ToTable().DefaultView;
            dvPrint.Sort = "idt,idtGSTN";
            ///add records row starts here
            int isPreExists = 0, isCurExists = 0;
            // These keys hold both sides' period, note number, POS and date for the flag
            // comparison. Portal values may remain from an earlier row, but they are read only
            // when the current row set isPreExists, which reassigns them first.
            string sGSTR1Period = "", sGSTR1InvNo = "", sGSTR1POS = "", sGSTR2BPeriod = "", sGSTR2BPOS = "", sGSTR2BInvoiceNo = "", sGSTR1Date = "", sGSTR2BDate = "";
            for (i = 0; i < dvPrint.Count; i++)
            {
                for (int j = 0; j < varNoOfCols; j++)
                    vararray[j] = "";
                l++;
                vararray[0] = l.ToString();
                // Amounts are reset per row. When a row has no portal side, the GSTN amounts stay
                // 0, so each difference becomes the negated records amount. For example, records
                // taxable value 1000 gives -1000.
                decimal varCess = 0, varSGST = 0, varCGST = 0, varIGST = 0, varTax = 0, varNoteVal = 0, varTotalTaxableVal = 0; decimal varCessGSTN = 0, varSGSTGSTN = 0, varCGSTGSTN = 0, varIGSTGSTN = 0, varTaxGSTN = 0, varNoteValGSTN = 0, varTotalTaxableValGSTN = 0; decimal varNoteValDiff = 0, varTaxableValDiff = 0, varIGSTDiff = 0, varCGSTDiff = 0, varSGSTDiff = 0, varCessDiff = 0;
                varCess = 0; varSGST = 0; varCGST = 0; varIGST = 0; varTax = 0; varCessGSTN = 0; varSGSTGSTN = 0; varCGSTGSTN = 0; varIGSTGSTN = 0; varTaxGSTN = 0;
                varTotalTaxableValGSTN = 0;
                varNoteVal = 0; varNoteValGSTN = 0;
                varDifference = 0; isPreExists = 0; isCurExists = 0;
                stand = ""; varMatchLevel = "";
                // isCurExists marks a records side and isPreExists a portal side. A blank or "0"
                // swperiod clears the records flag, which later affects the flags, remark and
                // status.
                isCurExists = 1;
                DataRow vrowss = dvPrint[i].Row;


                vrowss["period"].ToString();
                if (vrowss["swperiod"].ToString().Trim() == "" || vrowss["swperiod"].ToString().Trim() == "0")
                    isCurExists = 0;
                sGSTR1Period = vrowss["swperiod"].ToString();
                // The Period cell joins the month text for swperiod with source_year, separated by
                // a comma.
                vararray[2] = getMonthshortFirstThree(sGSTR1Period) + "," + vrowss["source_year"].ToString();
                String strVal;
                strVal = vrowss["inum"].ToString();
                sGSTR1InvNo = strVal;
                vararray[3] = strVal;
                strVal = gststatenamebygstcode(vrowss["pos"].ToString());
                sGSTR1POS = vrowss["pos"].ToString();
                vararray[4] = strVal;
                strVal = vrowss["idt"].ToString();
                // A blank date stays blank. Otherwise Convert.ToDateTime parses it under the
                // current culture and reformats it as dd-MMM-yy, for example 5 April 2023 as
                // "05-Apr-23". This formatted text is what the date flag compares, so dates
                // differing only in time compare equal.
                if (strVal.Trim() != "")
                    strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                sGSTR1Date = strVal;
                vararray[5] = strVal;
                strVal = GetDebitCredit(vrowss["ntty"].ToString());
                vararray[6] = strVal;
                strVal = vrowss["val"].ToString();
                // Each amount is written to its cell as the raw column text, while CDec's decimal
                // result is kept for the tax total and the differences.
                varNoteVal = CDec(vrowss["val"].ToString());
                vararray[7] = strVal;
                strVal = vrowss["txval"].ToString();
                varTotalTaxableVal = CDec(vrowss["txval"].ToString());
                vararray[8] = strVal;
                strVal = vrowss["iamt"].ToString();
                varIGST = CDec(vrowss["iamt"].ToString());
                vararray[10] = strVal;
                strVal = vrowss["camt"].ToString();
                varCGST = CDec(vrowss["camt"].ToString());
                vararray[11] = strVal;
                strVal = vrowss["samt"].ToString();
                varSGST = CDec(vrowss["samt"].ToString());
                vararray[12] = strVal;
                strVal = vrowss["csamt"].ToString();
                varCess = CDec(vrowss["csamt"].ToString());
                vararray[13] = strVal;
                // TAX is the sum of the four heads. For example, IGST 180, CGST 0, SGST 0 and CESS
                // 5 gives 185. It lands in column 9, ahead of the heads it is built from.
                varTax = varIGST + varCGST + varSGST + varCess;
                strVal = varTax.ToString();
                vararray[9] = strVal;



                strVal = getYesNo(vrowss["cfs"].ToString());
                vararray[14] = strVal;
                strVal = getYesNo(vrowss["rchrg"].ToString());
                vararray[15] = strVal;

                

                strVal = vrowss["remark"].ToString();
                vararray[16] = strVal;

                // The records-side match description is used unless a portal side is present, in
                // which case the portal description replaces it. The chosen value drives the
                // flags, differences, remark and status.
                varMatchLevel = vrowss["matchlevel_desc"].ToString();

                // Under filter 3 the portal block is skipped for every row, so isPreExists stays 0
                // even if the row carries GSTN columns.
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // The portal side counts as present for any non-empty swperiodGSTN. Unlike the
                    // records side, a "0" here still counts.
                    if (vrowss["swperiodGSTN"].ToString() != "")
                    {
                        isPreExists = 1;
                        sGSTR2BPeriod = vrowss["swperiodGSTN"].ToString();
                        
                        strVal = getMonthshortFirstThree(sGSTR2BPeriod) + "," + vrowss["source_yearGSTN"].ToString();
                        vararray[17] = strVal;
                        strVal = vrowss["inumGSTN"].ToString();
                        sGSTR2BInvoiceNo = strVal;
                        vararray[18] = strVal;
                        strVal = gststatenamebygstcode(vrowss["posGSTN"].ToString());
                        sGSTR2BPOS = vrowss["posGSTN"].ToString();
                        vararray[19] = strVal;
                        strVal = vrowss["idtGSTN"].ToString();
                        if (strVal.Trim() != "")
                            strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                        sGSTR2BDate = strVal;
                        vararray[20] = strVal;
                        strVal = GetDebitCredit(vrowss["nttyGSTN"].ToString());
                        vararray[21] = strVal;
                        strVal = vrowss["valGSTN"].ToString();
                        varNoteValGSTN = CDec(vrowss["valGSTN"].ToString());
                        vararray[22] = strVal;
                        strVal = vrowss["txvalGSTN"].ToString();

                        varTotalTaxableValGSTN = CDec(vrowss["txvalGSTN"].ToString());
                        vararray[23] = strVal;
                        strVal = vrowss["iamtGSTN"].ToString();
                        varIGSTGSTN = CDec(vrowss["iamtGSTN"].ToString());
                        vararray[25] = strVal;
                        strVal = vrowss["camtGSTN"].ToString();
                        varCGSTGSTN = CDec(vrowss["camtGSTN"].ToString());
                        vararray[26] = strVal;
                        strVal = vrowss["samtGSTN"].ToString();
                        varSGSTGSTN = CDec(vrowss["samtGSTN"].ToString());
                        vararray[27] = strVal;
                        strVal = vrowss["csamtGSTN"].ToString();
                        varCessGSTN = CDec(vrowss["csamtGSTN"].ToString());
                        vararray[28] = strVal;
                        varTaxGSTN = varIGSTGSTN + varCGSTGSTN + varSGSTGSTN + varCessGSTN;
                        strVal = varTaxGSTN.ToString();
                        vararray[24] = strVal;

                        // The 3B status cell maps cfs3BGSTN through get3BSTATUS, while the R1 date
                        // is written as raw text without date formatting.
                        strVal = get3BSTATUS(vrowss["cfs3BGSTN"].ToString());
                        vararray[29] = strVal;

                        strVal = vrowss["fldtr1GSTN"].ToString();
                        vararray[30] = strVal;

                        strVal = getYesNo(vrowss["rchrgGSTN"].ToString());
                        vararray[31] = strVal;

                        strVal = vrowss["remarkGSTN"].ToString();
                        vararray[32] = strVal;

                        // stand takes the portal match-level code, which later becomes the remark
                        // text through fnMatchLevelText.
                        varMatchLevel = vrowss["matchlevel_descGSTN"].ToString();
                        stand = vrowss["matchlevelGSTN"].ToString();
                    }
                }
                // Each difference is portal minus records. For example, portal tax 185 against
                // records tax 180 gives 5, and a negative value means the records side is higher.
                varDifference = varTaxGSTN - varTax;
                varNoteValDiff = varNoteValGSTN - varNoteVal;
                varTaxableValDiff = varTotalTaxableValGSTN - varTotalTaxableVal;
                varIGSTDiff = varIGSTGSTN - varIGST;
                varCGSTDiff = varCGSTGSTN - varCGST;
                varSGSTDiff = varSGSTGSTN - varSGST;
                varCessDiff = varCessGSTN - varCess;
                
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // Flags are set only when both sides exist and the trimmed, lowercased match
                    // level is not "ok". The raw period codes, note numbers and POS codes are
                    // compared, not the state names shown in the cells. For example, "CN/12"
                    // against "CN-12" puts "Mismatch" in column 34.
                    if (isPreExists > 0 && isCurExists > 0 && varMatchLevel.Trim().Trim().ToLower() != "ok")
                    {
                        strVal = "";
                        strVal = sGSTR2BPeriod == sGSTR1Period ? "" : "Mismatch";
                        vararray[33] = strVal;

                        strVal = sGSTR2BInvoiceNo == sGSTR1InvNo ? "" : "Mismatch";
                        vararray[34] = strVal;

                        strVal = sGSTR2BPOS == sGSTR1POS ? "" : "Mismatch";
                        vararray[35] = strVal;

                        strVal = sGSTR2BDate == sGSTR1Date ? "" : "Mismatch";
                        vararray[36] = strVal;
                    }
                    else
                    {
                        strVal = "";
                        vararray[33] = strVal;
                        vararray[34] = strVal;
                        vararray[35] = strVal;
                        vararray[36] = strVal;
                    }

                    //Diffference
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varNoteValDiff != 0)
                        strVal = varNoteValDiff.ToString();
                    else
                        strVal = "";
                    // Each difference cell stays blank when the match level is "ok" or the
                    // difference is zero, so a matched note shows an empty comparison block. A
                    // note value difference of -50 appears as "-50".
                    vararray[37] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varTaxableValDiff != 0)
                        strVal = varTaxableValDiff.ToString();
                    else
                        strVal = "";
                    vararray[38] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varDifference != 0)
                        strVal = varDifference.ToString();
                    else
                        strVal = "";
                    vararray[39] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varIGSTDiff != 0)
                        strVal = varIGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[40] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varCGSTDiff != 0)
                        strVal = varCGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[41] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varSGSTDiff != 0)
                        strVal = varSGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[42] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varCessDiff != 0)
                        strVal = varCessDiff.ToString();
                    else
                        strVal = "";
                    vararray[43] = strVal;
                    strVal = "";
                    // stand is cleared for each row and takes the portal side's match level, so
                    // this remark column names the matching criteria of a note on both sides.
                    if (isPreExists > 0 && isCurExists > 0)
                    {
                        if(varMatchLevel.Trim().Trim().ToLower() != "ok")
                        {
                            if (stand.Trim() != "")
                                strVal = fnMatchLevelText(stand);
                        } else
                        {
                            strVal = "";
                        }
                    }
                    // The remark is filled only when both sides exist, the level is not "ok" and
                    // stand is not blank. Otherwise it stays empty.
                    vararray[44] = strVal;

                    // Status is set last because GetStatusF needs the final match level and both
                    // presence flags. Under filter 3 column 1 stays blank.
                    strVal = GetStatusF(varMatchLevel, isPreExists, isCurExists);
                    vararray[1] = strVal;
                }
                // The finished row is written and the array cleared again, so the next party's
                // heading lines start empty.
                write_csvfile(vararray, mpath);

                for (int j = 0; j < varNoOfCols; j++)
                    vararray[j] = "";
            }

        } 
    }

    /// <summary>
    /// Same report as the method above, but each side also shows its rate, so the records block
    /// spans 0 to 17, the portal block 18 to 34 and the comparison block 35 to 46. The rate is
    /// displayed only and feeds no total or difference.
    /// </summary>
    private void print_GSTR_2A_Recon_partywise_Format2DetailNew_Noteratewise(DataSet ds, string mpath)
    {

        // Filter 4 goes to the rate-wise writer for that filter, and nothing below runs for it.
        if (int.Parse(QueryParams["filter"]) == 4)
        {
            print_GSTR_2A_Recon_partywise_Format2DetailNew4Ratewise(ds, mpath);
            return;
        }


        int varYear = int.Parse(QueryParams["year"]); int varPeriod = int.Parse(QueryParams["period"]);

        string stand = "";

        string varGSTIN = ""; string varParty = ""; string varHead = "GSTR-2A Reconciliation Details";
        if (ReportId == "2B")
            varHead = "GSTR-2B Reconciliation Details";
        // The title follows the same filter and ReportId rules as the note report above.
        string varHead1 = ""; if (int.Parse(QueryParams["filter"]) == 1) varHead1 = "Partly Matched"; if (int.Parse(QueryParams["filter"]) == 2) varHead1 = "Matched"; if (int.Parse(QueryParams["filter"]) == 5) varHead1 = "UnMatched"; if (int.Parse(QueryParams["filter"]) == 3) { varHead1 = "Not in GSTR-2A"; if (ReportId == "2B") varHead1 = "Not in GSTR-2B"; } if (int.Parse(QueryParams["filter"]) == 4) varHead1 = "Not in Records"; if (varHead1.Trim() != "") varHead1 = varHead + " (" + varHead1 + ")"; else varHead1 = varHead;
        // The month text follows the same rules as above: a single period or a range when period
        // is nonzero, and "All" or a range when it is 0.
        if (varPeriod != 0)
        {
            GstReporting.clspcommon varcom = new GstReporting.clspcommon();
            int varPFrom = 0; int varPTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                varPFrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                varPTo = int.Parse(QueryParams["pTo"]);

            if (varPFrom == 0 && varPTo == 0)
                varHead1 = varHead1 + "  Month : " + varcom.Return_MonName(varPeriod);
            else
                varHead1 = varHead1 + "  Month : " + varcom.Return_MonName(varPFrom) + "-" + varcom.Return_MonName(varPTo);
        }
        else
        {
            int varPFrom = 0; int varPTo = 0;
            if (QueryParams["pFrom"] != null && QueryParams["pFrom"].ToString() != "undefined")
                varPFrom = int.Parse(QueryParams["pFrom"]);

            if (QueryParams["pTo"] != null && QueryParams["pTo"].ToString() != "undefined")
                varPTo = int.Parse(QueryParams["pTo"]);

            if (ReportId != "2B")
            {
                if (varPFrom == 0 && varPTo == 0)
                    varHead1 = varHead1 + "  Month : " + "All";
                else
                    varHead1 = varHead1 + "  Month : " + getMonthshortFirstThree(varPFrom.ToString()) + " - " + getMonthshortFirstThree(varPTo.ToString());
            }
            else
            {
                varHead1 = varHead1 + "  Month : " + "All";
            }

        }
        // One more column per side than the plain layout gives 47 columns, and filter 3 keeps the
        // 18 records columns.
        int varNoOfCols = 47;
        if (int.Parse(QueryParams["filter"]) == 3)
            varNoOfCols = 18;
        decimal varDifference = 0;
        int i = 1;
        // The file at mpath is emptied before the client and title lines, as in the method above.
        System.IO.FileStream fs = System.IO.File.Create(mpath);
        fs.Close();
        string[] vararray = new string[varNoOfCols];
        for (int j = 0; j < varNoOfCols; j++)
            vararray[j] = "";
        string varMatchLevel = "";

        EvraNia.Coffice varoffice = new EvraNia.Coffice();

        DataRow varclientrow = varoffice.GetClientDetailDro("Name", sCodeNo, 0);
        string varClientNm = varclientrow["Name"].ToString();
        string varClientGSTIN = varclientrow["GSTIN"].ToString();
        string varClientYear = "F.Y.:" + varYear.ToString() + "-" + Convert.ToString(varYear + 1);
        varClientNm = varClientNm + " (" + varClientGSTIN + ") (" + varClientYear + ")";

       
        DataView tview = ds.Tables[0].DefaultView;
        // Parties are the distinct ctin values of table 0 in first-seen order, each filtered out
        // of table 1 in turn.
        DataTable partydt = tview.ToTable(true, "ctin");

        //add first two rows client name and year

        int k = 0; int l = 0;

        vararray[0] = varClientNm;
        write_csvfile(vararray, mpath);
        for (int j = 0; j < varNoOfCols; j++)
            vararray[j] = "";
        vararray[0] = varHead1;
        write_csvfile(vararray, mpath);
        int partyrec = partydt.Rows.Count;
        DataView cview = ds.Tables[1].DefaultView;
        for (k = 0; k < partyrec; k++)
        {
            varGSTIN = partydt.Rows[k]["ctin"].ToString();
            // An unmatched GSTIN leaves the party name empty but still writes the party's heading
            // lines.
            cview.RowFilter = "ctin='" + varGSTIN + "'";
            varParty = cview.Count > 0 ? cview[0]["cname"].ToString() : string.Empty;


            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            vararray[5] = varParty + " ( " + varGSTIN + " )";
            write_csvfile(vararray, mpath);

            ///add empty rows start here
            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            vararray[0] = "As per Records";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                if(int.Parse(QueryParams["filter"]) == 4)
                    vararray[17] = varParty + " ( " + varGSTIN + " )";
                else
                    vararray[17] = getAsper2a2b();
                // "Difference" sits at 35 here, the first column of the comparison block in this
                // layout.
                vararray[35] = "Difference";
            }
            write_csvfile(vararray, mpath);

            ///add empty rows ends here
            ///write column headers starts
            for (int j = 0; j < varNoOfCols; j++)
                vararray[j] = "";
            vararray[0] = "Sr";
            vararray[1] = "Status";
            vararray[2] = "Period";
            vararray[3] = "Note No";
            vararray[4] = "POS";
            vararray[5] = "Note Date";
            vararray[6] = "Note Type";
            vararray[7] = "Note Value";
            vararray[8] = "Taxable Value";
            // Inserting Rate at 9 moves TAX, the four heads, CFS, RC and Remark one place right,
            // to 10 through 17.
            vararray[9] = "Rate";
            vararray[10] = "TAX";
            vararray[11] = "IGST";
            vararray[12] = "CGST";
            vararray[13] = "SGST";
            vararray[14] = "CESS";
            vararray[15] = "CFS";
            vararray[16] = "RC";
            vararray[17] = "Remark";
            if (int.Parse(QueryParams["filter"]) != 3)
            {
                vararray[18] = "Period";
                vararray[19] = "Note No";
                vararray[20] = "POS";
                vararray[21] = "Note Date";
                vararray[22] = "Note Type";
                vararray[23] = "Invoice Value";
                vararray[24] = "Taxable Value";
                // The portal Rate at 25 moves portal TAX through Remark to 26 through 34, and the
                // comparison headers to 35 through 46.
                vararray[25] = "RATE";
                vararray[26] = "TAX";
                vararray[27] = "IGST";
                vararray[28] = "CGST";
                vararray[29] = "SGST";
                vararray[30] = "CESS";
                vararray[31] = "3B Status";
                vararray[32] = "R1 Date";
                vararray[33] = "RC";
                vararray[34] = "Remark";
                vararray[35] = "Period";
                vararray[36] = "Period No";
                vararray[37] = "POS";
                vararray[38] = "Note Date";
                vararray[39] = "Note Value";
                vararray[40] = "Taxable Value";
                vararray[41] = "TAX";
                vararray[42] = "IGST";
                vararray[43] = "CGST";
                vararray[44] = "SGST";
                vararray[45] = "CESS";
                vararray[46] = "Remark";
            }
            write_csvfile(vararray, mpath);
            // Sr numbering restarts at 1 for each party.
            i = 0; l = 0;
            DataTable dt = cview.ToTable();


            DataView qview = dt.DefaultView;


            DataView dvPrint = qview.ToTable().DefaultView;
            // Sorting a copied table keeps the shared view's filter intact while ordering notes by
            // records date, then portal date.
            dvPrint.Sort = "idt,idtGSTN";
            ///add records row starts here
            int isPreExists = 0, isCurExists = 0;
            // Portal keys are read only after being reassigned on a row that has a portal side, as
            // in the method above.
            string sGSTR1Period = "", sGSTR1InvNo = "", sGSTR1POS = "", sGSTR2BPeriod = "", sGSTR2BPOS = "", sGSTR2BInvoiceNo = "", sGSTR1Date = "", sGSTR2BDate = "";
            for (i = 0; i < dvPrint.Count; i++)
            {
                for (int j = 0; j < varNoOfCols; j++)
                    vararray[j] = "";
                l++;
                vararray[0] = l.ToString();
                decimal varCess = 0, varSGST = 0, varCGST = 0, varIGST = 0, varTax = 0, varNoteVal = 0, varTotalTaxableVal = 0; decimal varCessGSTN = 0, varSGSTGSTN = 0, varCGSTGSTN = 0, varIGSTGSTN = 0, varTaxGSTN = 0, varNoteValGSTN = 0, varTotalTaxableValGSTN = 0; decimal varNoteValDiff = 0, varTaxableValDiff = 0, varIGSTDiff = 0, varCGSTDiff = 0, varSGSTDiff = 0, varCessDiff = 0;
                varCess = 0; varSGST = 0; varCGST = 0; varIGST = 0; varTax = 0; varCessGSTN = 0; varSGSTGSTN = 0; varCGSTGSTN = 0; varIGSTGSTN = 0; varTaxGSTN = 0;
                varTotalTaxableValGSTN = 0;
                varNoteVal = 0; varNoteValGSTN = 0;
                varDifference = 0; isPreExists = 0; isCurExists = 0;
                stand = ""; varMatchLevel = "";
                isCurExists = 1;
                DataRow vrowss = dvPrint[i].Row;


                vrowss["period"].ToString();
                // A blank or "0" swperiod marks the row as having no records side.
                if (vrowss["swperiod"].ToString().Trim() == "" || vrowss["swperiod"].ToString().Trim() == "0")
                    isCurExists = 0;
                sGSTR1Period = vrowss["swperiod"].ToString();
                vararray[2] = getMonthshortFirstThree(sGSTR1Period) + "," + vrowss["source_year"].ToString();
                String strVal;
                strVal = vrowss["inum"].ToString();
                sGSTR1InvNo = strVal;
                vararray[3] = strVal;
                strVal = gststatenamebygstcode(vrowss["pos"].ToString());
                sGSTR1POS = vrowss["pos"].ToString();
                vararray[4] = strVal;
                strVal = vrowss["idt"].ToString();
                if (strVal.Trim() != "")
                    strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                sGSTR1Date = strVal;
                vararray[5] = strVal;
                strVal = GetDebitCredit(vrowss["ntty"].ToString());
                vararray[6] = strVal;
                strVal = vrowss["val"].ToString();
                varNoteVal = CDec(vrowss["val"].ToString());
                vararray[7] = strVal;
                strVal = vrowss["txval"].ToString();
                varTotalTaxableVal = CDec(vrowss["txval"].ToString());
                vararray[8] = strVal;

                // The rate is copied as text into column 9 and never converted, so rate
                // differences between the sides are not reported.
                strVal = vrowss["rate"].ToString();
                vararray[9] = strVal;
                strVal = vrowss["iamt"].ToString();
                varIGST = CDec(vrowss["iamt"].ToString());
                vararray[11] = strVal;
                strVal = vrowss["camt"].ToString();
                varCGST = CDec(vrowss["camt"].ToString());
                vararray[12] = strVal;
                strVal = vrowss["samt"].ToString();
                varSGST = CDec(vrowss["samt"].ToString());
                vararray[13] = strVal;
                strVal = vrowss["csamt"].ToString();
                varCess = CDec(vrowss["csamt"].ToString());
                vararray[14] = strVal;
                // The tax total of the four heads goes to column 10 in this layout.
                varTax = varIGST + varCGST + varSGST + varCess;
                strVal = varTax.ToString();
                vararray[10] = strVal;



                strVal = getYesNo(vrowss["cfs"].ToString());
                vararray[15] = strVal;
                strVal = getYesNo(vrowss["rchrg"].ToString());
                vararray[16] = strVal;

                

                strVal = vrowss["remark"].ToString();
                vararray[17] = strVal;

                varMatchLevel = vrowss["matchlevel_desc"].ToString();

                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    if (vrowss["swperiodGSTN"].ToString() != "")
                    {
                        isPreExists = 1;
                        sGSTR2BPeriod = vrowss["swperiodGSTN"].ToString();
                        
                        strVal = getMonthshortFirstThree(sGSTR2BPeriod) + "," + vrowss["source_yearGSTN"].ToString();
                        vararray[18] = strVal;
                        strVal = vrowss["inumGSTN"].ToString();
                        sGSTR2BInvoiceNo = strVal;
                        vararray[19] = strVal;
                        strVal = gststatenamebygstcode(vrowss["posGSTN"].ToString());
                        sGSTR2BPOS = vrowss["posGSTN"].ToString();
                        vararray[20] = strVal;
                        strVal = vrowss["idtGSTN"].ToString();
                        if (strVal.Trim() != "")
                            strVal = Convert.ToDateTime(strVal).ToString("dd-MMM-yy");
                        sGSTR2BDate = strVal;
                        vararray[21] = strVal;
                        strVal = GetDebitCredit(vrowss["nttyGSTN"].ToString());
                        vararray[22] = strVal;
                        strVal = vrowss["valGSTN"].ToString();
                        varNoteValGSTN = CDec(vrowss["valGSTN"].ToString());
                        vararray[23] = strVal;
                        strVal = vrowss["txvalGSTN"].ToString();

                        varTotalTaxableValGSTN = CDec(vrowss["txvalGSTN"].ToString());
                        vararray[24] = strVal;

                        // The portal rate is likewise shown as raw text in column 25.
                        strVal = vrowss["rateGSTN"].ToString();
                        vararray[25] = strVal;
                        strVal = vrowss["iamtGSTN"].ToString();
                        varIGSTGSTN = CDec(vrowss["iamtGSTN"].ToString());
                        vararray[27] = strVal;
                        strVal = vrowss["camtGSTN"].ToString();
                        varCGSTGSTN = CDec(vrowss["camtGSTN"].ToString());
                        vararray[28] = strVal;
                        strVal = vrowss["samtGSTN"].ToString();
                        varSGSTGSTN = CDec(vrowss["samtGSTN"].ToString());
                        vararray[29] = strVal;
                        strVal = vrowss["csamtGSTN"].ToString();
                        varCessGSTN = CDec(vrowss["csamtGSTN"].ToString());
                        vararray[30] = strVal;
                        varTaxGSTN = varIGSTGSTN + varCGSTGSTN + varSGSTGSTN + varCessGSTN;
                        strVal = varTaxGSTN.ToString();
                        vararray[26] = strVal;

                        strVal = get3BSTATUS(vrowss["cfs3BGSTN"].ToString());
                        vararray[31] = strVal;

                        strVal = vrowss["fldtr1GSTN"].ToString();
                        vararray[32] = strVal;

                        strVal = getYesNo(vrowss["rchrgGSTN"].ToString());
                        vararray[33] = strVal;

                        strVal = vrowss["remarkGSTN"].ToString();
                        vararray[34] = strVal;

                        // When a portal side exists, its match description and code replace the
                        // records-side values for this row.
                        varMatchLevel = vrowss["matchlevel_descGSTN"].ToString();
                        stand = vrowss["matchlevelGSTN"].ToString();
                    }
                }
                // Differences are portal minus records. With no portal side, they equal the
                // negated records amounts.
                varDifference = varTaxGSTN - varTax;
                varNoteValDiff = varNoteValGSTN - varNoteVal;
                varTaxableValDiff = varTotalTaxableValGSTN - varTotalTaxableVal;
                varIGSTDiff = varIGSTGSTN - varIGST;
                varCGSTDiff = varCGSTGSTN - varCGST;
                varSGSTDiff = varSGSTGSTN - varSGST;
                varCessDiff = varCessGSTN - varCess;
                
                if (int.Parse(QueryParams["filter"]) != 3)
                {
                    // The four flags go to 35 through 38 and compare raw period, note number, POS
                    // code and formatted date.
                    if (isPreExists > 0 && isCurExists > 0 && varMatchLevel.Trim().Trim().ToLower() != "ok")
                    {
                        strVal = "";
                        strVal = sGSTR2BPeriod == sGSTR1Period ? "" : "Mismatch";
                        vararray[35] = strVal;

                        strVal = sGSTR2BInvoiceNo == sGSTR1InvNo ? "" : "Mismatch";
                        vararray[36] = strVal;

                        strVal = sGSTR2BPOS == sGSTR1POS ? "" : "Mismatch";
                        vararray[37] = strVal;

                        strVal = sGSTR2BDate == sGSTR1Date ? "" : "Mismatch";
                        vararray[38] = strVal;
                    }
                    else
                    {
                        strVal = "";
                        vararray[35] = strVal;
                        vararray[36] = strVal;
                        vararray[37] = strVal;
                        vararray[38] = strVal;
                    }

                    //Diffference
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varNoteValDiff != 0)
                        strVal = varNoteValDiff.ToString();
                    else
                        strVal = "";
                    // Difference cells 39 through 45 stay blank for an "ok" match level or a zero
                    // difference.
                    vararray[39] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varTaxableValDiff != 0)
                        strVal = varTaxableValDiff.ToString();
                    else
                        strVal = "";
                    vararray[40] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varDifference != 0)
                        strVal = varDifference.ToString();
                    else
                        strVal = "";
                    vararray[41] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varIGSTDiff != 0)
                        strVal = varIGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[42] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varCGSTDiff != 0)
                        strVal = varCGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[43] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varSGSTDiff != 0)
                        strVal = varSGSTDiff.ToString();
                    else
                        strVal = "";
                    vararray[44] = strVal;
                    if (varMatchLevel.Trim().Trim().ToLower() != "ok" && varCessDiff != 0)
                        strVal = varCessDiff.ToString();
                    else
                        strVal = "";
                    vararray[45] = strVal;
                    strVal = "";
                    // stand holds the portal side's match level, which column 46 names.
                    if (isPreExists > 0 && isCurExists > 0)
                    {
                        if(varMatchLevel.Trim().Trim().ToLower() != "ok")
                        {
                            if (stand.Trim() != "")
                                strVal = fnMatchLevelText(stand);
                        } else
                        {
                            strVal = "";
                        }
                    }
                    vararray[46] = strVal;

                    // Status goes in column 1 last, after both presence flags and the final match
                    // level are known. Under filter 3 it stays blank.
                    strVal = GetStatusF(varMatchLevel, isPreExists, isCurExists);
                    vararray[1] = strVal;
                }
                // The row is written, then the array is cleared for the next line.
                write_csvfile(vararray, mpath);

                for (int j = 0; j < varNoOfCols; j++)
                    vararray[j] = "";
            }

        } 
    }
}
