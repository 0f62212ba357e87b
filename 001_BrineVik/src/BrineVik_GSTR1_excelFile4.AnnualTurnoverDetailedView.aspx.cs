/*
 * Builds a turnover report for one client and financial year as an Excel workbook and sends it
 * back base64-encoded in the HTTP response. The main method picks a monthly or quarterly template,
 * copies it to a per-session temp file and writes header cells. It then fetches one DataTable per
 * GST section and passes each to a section writer that fills a fixed block of the first sheet. It
 * finishes with rate-wise writes for every period. The twelve Netgstrval and twelve NetBooks
 * fields are zeroed before the section writers and the net-turnover writer run, so each report
 * starts its totals from zero. The finished workbook is saved to memory, written to the response
 * and kept in session.
 */
using System;
using System.IO;
using EvraNia;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{
    /// <summary>
    /// Drives the whole export: template choice, header, section blocks, net turnover, rate-wise
    /// sheets, then output. If queryParams["year"] is missing or not an integer, int.Parse throws
    /// here, before any file is copied. Response.End at the end means nothing after this call runs
    /// in the page.
    /// </summary>
    private void print_AnnualTurnOverViewNew()
    {
        // Zero selects the monthly layout and any other value selects the quarterly one. The same
        // field is checked again later to pick the monthly or quarterly period loops.
        GlobalIsoptQtr = getIsoptQtr();
        int year = int.Parse(queryParams["year"]);
        String sTPath;
        String exactPath;
        String formatFile;
        // Both branches set key to the same value, so the temp file name varies only by session
        // id.
        string key = string.Empty;
        if (GlobalIsoptQtr == 0)
        {
            // Monthly template. For 2017 it is replaced by a separate template, because the
            // monthly loops below skip months 4 to 6 for that year.
            formatFile = "AnnualTurnOvernew.xls";
            // Makes sure the excelFiles folder exists under the app root. The report itself is
            // built from a temp copy elsewhere.
            if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));
            if (year == 2017)
                formatFile = "AnnualTurnOver2017new.xls";
            key = "AnnualTurnOver.xls";
        }
        else
        {
            // Quarterly template, again with a 2017 variant, matching the quarterly loops that
            // skip q1 for 2017.
            formatFile = "AnnualTurnOverQTRnew.xls";
            if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));
            if (year == 2017)
                formatFile = "AnnualTurnOverQTR2017new.xls";
            key = "AnnualTurnOver.xls";
        }
        // Resolves the template under ~/BrineVik/Format. If that file is missing, File.Copy below
        // throws FileNotFoundException.
        sTPath = Server.MapPath("~/BrineVik/Format/" + formatFile);
        // Per-session temp name, so concurrent users do not overwrite each other; two requests
        // from one session share the same file. Because key already ends in ".xls", the name ends
        // in ".xls.xls", e.g. tmp_<sessionid>_AnnualTurnOver.xls.xls.
        exactPath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID + "_" + key + ".xls");
        // A stale copy from an earlier run is removed first.
        if (File.Exists(exactPath))
        {
            // The attribute is reset to Normal because File.Delete throws
            // UnauthorizedAccessException on a read-only file.
            File.SetAttributes(exactPath, FileAttributes.Normal);
            File.Delete(exactPath);
        }
        // The workbook is opened from this copy, so the template under Format is never modified.
        File.Copy(sTPath, exactPath, true);
        string myDate = "";
        DateTime parsedDate;
        // All edits happen on this in-memory workbook. It is saved to a MemoryStream at the end,
        // not back to exactPath.
        NativeExcel.IWorkbook book = NativeExcel.Factory.OpenWorkbook(exactPath);
        // Index 1 is the sheet every section writer fills; indexes 2 to 13 receive month dates in
        // the block below.
        int sheetno = 1;
        Coffice objCoffice = new Coffice();
        // Looks up the client by sCodeNo. The returned row must have Name and GSTIN columns; a
        // null row throws on the indexer below.
        DataRow dr1 = objCoffice.GetClientDetailDro("Name", sCodeNo, 0);
        String ClientName = dr1["Name"].ToString();
        String Clientgstn = dr1["GSTIN"].ToString();
        // Label spans the April–March financial year, e.g. year 2018 gives "Financial
        // Year:2018-2019".
        String FinYear = "Financial Year:" + year.ToString() + "-" + Convert.ToString(year + 1);
        String PartyName = "Party Name : " + ClientName;
        String PartyGSTN = "GSTIN: " + Clientgstn;
        // A1 to A3 receive the party name, GSTIN and financial year, each set bold.
        string excel_cell = "A1";
        book.Worksheets[sheetno].Cells[excel_cell].Value = PartyName;
        book.Worksheets[sheetno].Cells[excel_cell].Font.Bold = true;
        excel_cell = "A2";
        book.Worksheets[sheetno].Cells[excel_cell].Value = PartyGSTN;
        book.Worksheets[sheetno].Cells[excel_cell].Font.Bold = true;
        excel_cell = "A3";
        book.Worksheets[sheetno].Cells[excel_cell].Value = FinYear;
        book.Worksheets[sheetno].Cells[excel_cell].Font.Bold = true;
        // Only monthly reports for years after 2017 get these month setups and sheet dates. For
        // 2017, or in quarterly mode, the template's own values stand.
        if (year > 2017 && GlobalIsoptQtr == 0)
        {
            // The third argument runs 4 to 15 and the fourth is the calendar month. April to
            // December use year; January to March use year + 1. For example, position 13 is month
            // 1 of year + 1.
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 4, 4, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 5, 5, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 6, 6, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 7, 7, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 8, 8, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 9, 9, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 10, 10, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 11, 11, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 12, 12, year);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 13, 1, year + 1);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 14, 2, year + 1);
            set_dtAnnualTurnOverViewnew(ref book, sheetno, 15, 3, year + 1);

            excel_cell = "C2";
            // Builds "01-<abbr>-<year>" and parses it with Convert.ToDateTime, which uses the
            // current culture. It throws FormatException if getMonthshortFirstThree returns text
            // that culture cannot read. April goes to worksheet 2.
            myDate = "01-" + getMonthshortFirstThree("4") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[2].Cells[excel_cell].Value = parsedDate;

            // Each block repeats the April pattern for the next month. Sheet index is month minus
            // 2 for April to December, so May lands on sheet 3 and December on sheet 10.
            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("5") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[3].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("6") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[4].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("7") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[5].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("8") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[6].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("9") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[7].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("10") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[8].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("11") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[9].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("12") + "-" + year.ToString();
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[10].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            // January to March belong to the next calendar year. For year 2018 this writes 1 Jan
            // 2019 to sheet 11, and March 2019 ends on sheet 13.
            myDate = "01-" + getMonthshortFirstThree("1") + "-" + Convert.ToString(year + 1);
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[11].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("2") + "-" + Convert.ToString(year + 1);
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[12].Cells[excel_cell].Value = parsedDate;

            excel_cell = "C2";
            myDate = "01-" + getMonthshortFirstThree("3") + "-" + Convert.ToString(year + 1);
            parsedDate = Convert.ToDateTime(myDate);

            book.Worksheets[13].Cells[excel_cell].Value = parsedDate;
        }

        // Each table is fetched by category and subtype before any section is written. b2cl, b2cs
        // and at pass an empty subtype.
        DataTable dtb2b = getAnnualTurnOverDataNew("b2b", "b2b-only");
        DataTable dtb2brcm = getAnnualTurnOverDataNew("b2b", "b2b-rcm");
        DataTable dtb2cl = getAnnualTurnOverDataNew("b2cl", "");
        DataTable dtb2cs = getAnnualTurnOverDataNew("b2cs", "");
        DataTable dtexpwpt = getAnnualTurnOverDataNew("exp", "exp-wpt");
        DataTable dtexpwopt = getAnnualTurnOverDataNew("exp", "exp-wopt");

        // SEZ and EOU rows come from the b2b category and are told apart only by subtype.
        DataTable dtsezwpt = getAnnualTurnOverDataNew("b2b", "sez-wpt");
        DataTable dtsezwopt = getAnnualTurnOverDataNew("b2b", "sez-wopt");
        DataTable dtsezeou = getAnnualTurnOverDataNew("b2b", "eou");

        // The three nil-category tables feed the short three-row blocks, which use the Exempt
        // net-turnover routine.
        DataTable dtexempt = getAnnualTurnOverDataNew("nil", "exempt");
        DataTable dtnil = getAnnualTurnOverDataNew("nil", "nil");
        DataTable dtngst = getAnnualTurnOverDataNew("nil", "nongst");

        // Credit/debit note tables: cdnr has one subtype, and cdnur is split into three.
        DataTable dtcdnr = getAnnualTurnOverDataNew("cdnr", "cdnr");
        DataTable dtcdnurb2cl = getAnnualTurnOverDataNew("cdnur", "cdnur-b2cl");
        DataTable dtcdnurexpwpt = getAnnualTurnOverDataNew("cdnur", "cdnur-exp-wpt");
        DataTable dtcdnurexpwopt = getAnnualTurnOverDataNew("cdnur", "cdnur-exp-wopt");
        DataTable dtat = getAnnualTurnOverDataNew("at", "");

        // Zeroed here, after the data fetch and before any section writer, so totals from an
        // earlier run in this instance cannot leak into this report.
        Netgstrval1 = Netgstrval2 = Netgstrval3 = Netgstrval4 = Netgstrval5 = Netgstrval6 = Netgstrval7 = Netgstrval8 = Netgstrval9 = Netgstrval10 = Netgstrval11 = Netgstrval12 = new decimal(0);
        NetBooks1 = NetBooks2 = NetBooks3 = NetBooks4 = NetBooks5 = NetBooks6 = NetBooks7 = NetBooks8 = NetBooks9 = NetBooks10 = NetBooks11 = NetBooks12 = new decimal(0);

        // Order matters only in that the net-turnover writer runs last. It takes no DataTable, so
        // whatever it writes comes from instance state set by the calls above it.
        print_AnnualTurnOverViewB2BNEW(ref book, sheetno, dtb2b, year);
        print_AnnualTurnOverViewB2BNEW_RCM(ref book, sheetno, dtb2brcm, year);
        print_AnnualTurnOverViewB2CLnew(ref book, sheetno, dtb2cl, year);
        print_AnnualTurnOverViewB2CSnew(ref book, sheetno, dtb2cs, year);
        print_AnnualTurnOverViewexpwpt(ref book, sheetno, dtexpwpt, year);
        print_AnnualTurnOverViewexpwopt(ref book, sheetno, dtexpwopt, year);
        print_AnnualTurnOverViewsezwpt(ref book, sheetno, dtsezwpt, year);
        print_AnnualTurnOverViewsezwopt(ref book, sheetno, dtsezwopt, year);
        print_AnnualTurnOverViewsezeou(ref book, sheetno, dtsezeou, year);
        print_AnnualTurnOverViewnilexempt(ref book, sheetno, dtexempt, year);
        print_AnnualTurnOverViewnilnil(ref book, sheetno, dtnil, year);
        print_AnnualTurnOverViewnilnongst(ref book, sheetno, dtngst, year);
        print_AnnualTurnOverViewcdnrcdnr(ref book, sheetno, dtcdnr, year);
        print_AnnualTurnOverViewcdnurb2cl(ref book, sheetno, dtcdnurb2cl, year);
        print_AnnualTurnOverViewcdnurexpwpt(ref book, sheetno, dtcdnurexpwpt, year);
        print_AnnualTurnOverViewcdnurexpwopt(ref book, sheetno, dtcdnurexpwopt, year);
        print_AnnualTurnOverViewAtNew(ref book, sheetno, dtat, year);
        // Runs after all seventeen section writers so every section's data has been passed on
        // first.
        print_AnnualTurnOverViewNetTurnover(ref book, sheetno, year);

        // Rate-wise pass: one call per category/subtype per period. Period codes are "01" to "12"
        // in monthly mode and "q1" to "q4" in quarterly mode.
        int i = 0;
        string s = "";
        if (GlobalIsoptQtr == 0)
        {
            // For 2017, months 4, 5 and 6 are skipped. For any year before 2017 the condition is
            // false for every i, so no rate-wise calls are made at all.
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    // Zero-pads single-digit months, e.g. i = 3 gives "03" while i = 11 stays
                    // "11".
                    s = i < 10 ? "0" + i : i.ToString();
                    // Each loop finishes all months for one subtype before the next loop starts.
                    // Calls therefore go category by category, not month by month.
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "b2b-only");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "b2b-rcm");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2cs", s, year, "");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2cl", s, year, "");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "exp", s, year, "exp-wpt");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "exp", s, year, "exp-wopt");
                }

            // SEZ with and without payment and EOU again go through the b2b category,
            // distinguished by subtype, as in the data fetch.
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "sez-wpt");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "sez-wopt");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "eou");
                }

            // Credit/debit note loops, one per subtype, with the same 2017 month skip.
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnr", s, year, "cdnr");
                }

            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-b2cl");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-exp-wpt");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-exp-wopt");
                }

            // The at category passes an empty subtype, as in its data fetch.
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "at", s, year, "");
                }

            // The nil category runs three times, for exempt, nil and nongst subtypes.
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "exempt");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "nil");
                }
                    
            for (i = 1; i <= 12; i++)
                if ((year == 2017 && i != 4 && i != 5 && i != 6) || year > 2017)
                {
                    s = i < 10 ? "0" + i : i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "nongst");
                }
        }
        else
        {
            // Quarterly mode uses codes "q1" to "q4". For 2017, q1 is skipped, and years before
            // 2017 produce no calls.
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    // Quarter codes are not padded: i = 2 gives "q2".
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "b2b-only");
                }
             
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "b2b-rcm");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2cs", s, year, "");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2cl", s, year, "");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "exp", s, year, "exp-wpt");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "exp", s, year, "exp-wopt");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "sez-wpt");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "sez-wopt");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "b2b", s, year, "eou");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnr", s, year, "cdnr");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-b2cl");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-exp-wpt");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "cdnur", s, year, "cdnur-exp-wopt");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "at", s, year, "");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "exempt");
                }
                    
            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "nil");
                }

            for (i = 1; i <= 4; i++)
                if ((year == 2017 && i != 1) || year > 2017)
                {
                    s = "q" + i.ToString();
                    print_AnnualTurnOverView_RatewiseNEw(ref book, "nil", s, year, "nongst");
                }
        }
        // Saves the workbook as Excel 97–2003 (.xls) into memory; the temp file on disk keeps the
        // unedited template copy.
        Stream xlStream1 = new MemoryStream();
        book.SaveAs(xlStream1, NativeExcel.XlFileFormat.xlExcel8);
        // The byte count is cast to Int32, so the whole workbook must fit in one array. A
        // MemoryStream returns all requested bytes in a single Read.
        byte[] xlByteArray = new byte[xlStream1.Length];
        xlStream1.Position = 0;
        xlStream1.Read(xlByteArray, 0, (Int32)xlStream1.Length);
        xlStream1.Close();
        // The same base64 text goes into the hidden field and into the response body written
        // below.
        hdnExcelData.Value = Convert.ToBase64String(xlByteArray);
        // Session keeps the raw bytes under "ExcelExcel", along with a fixed file name and a
        // marker value.
        Session["sFilename"] = "clt.xls";
        Session["sXLVal"] = "ExcelReport";
        Session["ExcelExcel"] = xlByteArray;
        // Clear discards page output buffered so far, so the response body is only the base64
        // text. In ASP.NET on .NET Framework, Response.End aborts the thread, so the rest of the
        // page lifecycle does not run.
        Response.Clear();
        Response.Write(hdnExcelData.Value);
        Response.End();
    }

    /// <summary>
    /// Writes thirteen keyed values with the last argument running 65 to 77, one per key in fixed
    /// order. It then passes the same table to set_netTurnoverDataV. The full-size section blocks
    /// are spaced 16 apart: 65, 81, 97, 113, 129.
    /// </summary>
    private void print_AnnualTurnOverViewexpwpt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 65);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 66);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 67);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 68);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 69);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 70);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 71);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 72);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 73);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 74);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 75);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 76);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 77);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Same thirteen keys as the exp-wpt block, starting at 81. For example, "gstrval" lands at 81
    /// + 10 = 91.
    /// </summary>
    private void print_AnnualTurnOverViewexpwopt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 81);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 82);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 83);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 84);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 85);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 86);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 87);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 88);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 89);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 90);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 91);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 92);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 93);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Same pattern starting at 97, so "differ", the last key, lands at 109.
    /// </summary>
    private void print_AnnualTurnOverViewsezwpt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 97);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 98);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 99);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 100);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 101);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 102);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 103);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 104);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 105);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 106);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 107);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 108);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 109);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Same pattern starting at 113, ending at 125.
    /// </summary>
    private void print_AnnualTurnOverViewsezwopt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 113);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 114);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 115);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 116);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 117);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 118);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 119);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 120);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 121);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 122);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 123);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 124);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 125);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Same pattern starting at 129, ending at 141. It is the last thirteen-key block before the
    /// three-key nil blocks.
    /// </summary>
    private void print_AnnualTurnOverViewsezeou(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 129);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-cy", 130);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "total", 131);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "preprd-py", 132);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmcy", 133);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-pd", 134);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffcy-nd", 135);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "cpdmny", 136);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-pd", 137);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "amddiffny-nd", 138);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "gstrval", 139);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 140);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 141);
        set_netTurnoverDataV(dt);
    }

    /// <summary>
    /// Nil-category blocks write only the filed, books and differ keys, spaced 6 apart: 145, 151,
    /// 157. They call set_netTurnoverDataVExempt instead of set_netTurnoverDataV.
    /// </summary>
    private void print_AnnualTurnOverViewnilexempt(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 145);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 146);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 147);
        set_netTurnoverDataVExempt(dt);
    }

    /// <summary>
    /// Same three keys at 151 to 153, followed by the Exempt net-turnover call.
    /// </summary>
    private void print_AnnualTurnOverViewnilnil(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 151);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 152);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 153);
        set_netTurnoverDataVExempt(dt);
    }

    /// <summary>
    /// Same three keys at 157 to 159; it is the last block written to the first sheet before the at
    /// section and net turnover.
    /// </summary>
    private void print_AnnualTurnOverViewnilnongst(ref NativeExcel.IWorkbook book, int sheetno, DataTable dt, int year)
    {
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "filed", 157);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "books", 158);
        print_AnnualTurnOverView_Detailsnew(ref book, sheetno, dt, year, "differ", 159);
        set_netTurnoverDataVExempt(dt);
    }
}
