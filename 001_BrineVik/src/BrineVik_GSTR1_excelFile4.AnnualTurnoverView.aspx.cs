/*
 * Builds a downloadable Excel turnover workbook, and separately gathers a twelve-period party-wise
 * reconciliation dataset. print_AnnualTurnOverView reads the year from the query string and picks
 * a template. It copies the template to a per-session temp file and writes a party/GSTIN/year
 * header on sheet 1. It fills the sheets through the set_dtAnnualTurnOverView,
 * getAnnualTurnOverData, print_AnnualTurnOverView* and print_AnnualTurnOverView_Ratewise helpers,
 * then sends the result as Base64 text or as an .xls attachment.
 * Reconciliation_SummaryPartyWiseAllPeriod calls Reconciliation_SummaryPartyWiseALL once per
 * period, stamps each row with a period number, and merges the rows into one table.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using GSTExtLib;
using NativeExcel;
using Excel;
using Newtonsoft.Json;
using GSTRJson;
using Ionic.Zip;
using EvraNia;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography;
using EvraNia.CommFunctions;
using System.Data;
public partial class BrineVik_GSTR1_excelFile4 : System.Web.UI.Page
{

     /// <summary>
     /// Produces the turnover workbook for the year in queryParams["year"] and ends the response.
     /// It writes sheets in a fixed sequence: header, monthly dates, section tables, then rate-wise
     /// blocks. The workbook object is passed by ref to every helper, so all of them write into the
     /// same open temp copy. GlobalIsoptQtr and the year together decide which template is used and
     /// which period codes are printed.
     /// </summary>
     void print_AnnualTurnOverView()
    {
        // Stored in a field, so helpers called later can read the same value; 0 picks the plain
        // templates and the month codes "01".."12", and any other value picks the QTR templates
        // and "q1".."q4".
        GlobalIsoptQtr = getIsoptQtr();
        // Int32.Parse throws if the year key is missing or not numeric; nothing in this method
        // catches that, so the request fails before any file is touched.
        int finyr = Int32.Parse(queryParams["year"]);
        string excelPath = String.Empty;
        string tempfilename = String.Empty;
        string filename = String.Empty;
        string tmpfilename = String.Empty;
        // Four templates are possible: AnnualTurnOver.xls, AnnualTurnOver2017.xls,
        // AnnualTurnOverQTR.xls and AnnualTurnOverQTR2017.xls. Only the year 2017 gets its own
        // file; every other year uses the general one.
        if (GlobalIsoptQtr == 0)
        {
            filename = "AnnualTurnOver.xls";
            if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));
            if (finyr == 2017)
                filename = "AnnualTurnOver2017.xls";
            // The temp base name is the same in both branches, so one session always reuses a
            // single temp file whichever template is chosen.
            tmpfilename = "AnnualTurnOver.xls";
        }
        else
        {
            filename = "AnnualTurnOverQTR.xls";
            if (!Directory.Exists(Server.MapPath("~/BrineVik/excelFiles")))
                Directory.CreateDirectory(Server.MapPath("~/BrineVik/excelFiles"));
            if (finyr == 2017)
                filename = "AnnualTurnOverQTR2017.xls";
            tmpfilename = "AnnualTurnOver.xls";
        }

        
        // Server.MapPath resolves the application-relative template path to a physical path;
        // File.Copy below throws if the chosen template file does not exist.
        excelPath = Server.MapPath("~/BrineVik/Format/" +filename);
        // Keying the name on the session ID keeps concurrent sessions apart. Example: session
        // "abc" gives "tmp_abc_AnnualTurnOver.xls.xls" inside tempPath, because ".xls" is appended
        // to a name that already ends in ".xls".
        tempfilename = Path.Combine(this.tempPath, "tmp_" + Session.SessionID.ToString() + "_" + tmpfilename + ".xls");
        // A leftover copy from an earlier request in the same session is removed first.
        if (File.Exists(tempfilename))
        {
            // File.Delete throws UnauthorizedAccessException on a read-only file, so the
            // attributes are reset to Normal before deleting.
            File.SetAttributes(tempfilename, FileAttributes.Normal);
            File.Delete(tempfilename);
        }
        // The template is copied and the copy is opened, so the template on disk is never modified
        // by the cell writes that follow.
        File.Copy(excelPath, tempfilename, true);
        string fdate = "";
        IWorkbook workbook1 = Factory.OpenWorkbook(tempfilename);
        // Sheet 1 receives the header and the section tables; the monthly date cells below go to
        // sheets 2 to 13.
        int shtCount = 1;
        Coffice cof = new Coffice();
        // GetClientDetailDro is called with sCodeNo, and the Name and GSTIN columns are read from
        // the row it returns; a null row would throw here, before anything is written.
        DataRow dr3 = cof.GetClientDetailDro("Name", sCodeNo, 0);
        string str_name = dr3["Name"].ToString();
        string str_state = dr3["GSTIN"].ToString();
        // Example: finyr 2018 gives "Financial Year:2018-2019".
        string repo = "Financial Year:" + finyr.ToString() + "-" + Convert.ToString(finyr + 1);
        string partyname = "Party Name : " + str_name;
        string gstin = "GSTIN: " + str_state;
        string celladdress = "A1";
        // Cells A1, A2 and A3 of sheet 1 receive party name, GSTIN and year, each in bold.
        workbook1.Worksheets[shtCount].Cells[celladdress].Value = partyname;
        workbook1.Worksheets[shtCount].Cells[celladdress].Font.Bold = true;
        celladdress = "A2";
        workbook1.Worksheets[shtCount].Cells[celladdress].Value = gstin;
        workbook1.Worksheets[shtCount].Cells[celladdress].Font.Bold = true;
        celladdress = "A3";
        workbook1.Worksheets[shtCount].Cells[celladdress].Value = repo;
        workbook1.Worksheets[shtCount].Cells[celladdress].Font.Bold = true;
        // Monthly sheet setup runs only for years after 2017 and only when GlobalIsoptQtr is 0;
        // 2017 and QTR workbooks skip it and go straight to the section data.
        if (finyr > 2017)
        {
            if (GlobalIsoptQtr == 0)
            {
                // Sheet index n gets month n+2 of finyr for n = 2..10 (sheet 2 gets month 4, sheet
                // 10 gets month 12). Sheets 11 to 13 get months 01 to 03 with finyr + 1, so a 2018
                // workbook ends with March 2019 on sheet 13.
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 2, 4, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 3, 5, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 4, 6, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 5, 7, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 6, 8, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 7, 9, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 8, 10, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 9, 11, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 10, 12, finyr);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 11, 01, finyr+1);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 12, 02, finyr + 1);
                set_dtAnnualTurnOverView(ref workbook1, shtCount, 13, 03, finyr + 1);


                // Each sheet 2 to 13 gets the first day of its month in cell C2, using the same
                // sheet-to-month mapping as the calls above.
                celladdress = "C2";
                // The date is built as a string, "01-" + getMonthshortFirstThree(month) + "-" +
                // year, and then parsed. Whether Convert.ToDateTime accepts it depends on the
                // returned text and the thread culture; a string it cannot parse throws
                // FormatException.
                fdate = "01-" + getMonthshortFirstThree("4") + "-" + finyr.ToString();

                DateTime dt = Convert.ToDateTime(fdate);
                // A DateTime, not the string, is stored, so the cell holds a real date value.
                workbook1.Worksheets[2].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("5") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[3].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("6") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[4].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("7") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[5].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("8") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[6].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("9") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[7].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("10") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[8].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("11") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[9].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("12") + "-" + finyr.ToString();

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[10].Cells[celladdress].Value = dt;
                celladdress = "C2";
                // From January onward the year is finyr + 1, matching the sheets 11 to 13 set up
                // by the calls above.
                fdate = "01-" + getMonthshortFirstThree("1") + "-" + Convert.ToString(finyr + 1);

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[11].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("2") + "-" + Convert.ToString(finyr + 1);

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[12].Cells[celladdress].Value = dt;
                celladdress = "C2";
                fdate = "01-" + getMonthshortFirstThree("3") + "-" + Convert.ToString(finyr + 1);

                dt = Convert.ToDateTime(fdate);
                workbook1.Worksheets[13].Cells[celladdress].Value = dt;
            }
            

        }


        // Eight tables are fetched, one per code string: b2b, b2cl, b2cs, exp, nil, cdnr, cdnur
        // and at. They are all fetched before any of them is printed.
        DataTable dt_b2b = getAnnualTurnOverData("b2b");


        DataTable dt_b2cl = getAnnualTurnOverData("b2cl");


        DataTable dt_b2cs = getAnnualTurnOverData("b2cs");
        DataTable dt_exp = getAnnualTurnOverData("exp");
        DataTable dt_nil = getAnnualTurnOverData("nil");
        DataTable dt_cdnr = getAnnualTurnOverData("cdnr");
        

        DataTable dt_cdnur = getAnnualTurnOverData("cdnur");

        DataTable dt_at = getAnnualTurnOverData("at");
       
        // Each table goes to its own print helper, together with the sheet 1 index and the year,
        // so each helper receives only its own section's data.
        print_AnnualTurnOverViewB2B(ref workbook1, shtCount, dt_b2b,finyr);
        print_AnnualTurnOverViewB2CL(ref workbook1, shtCount, dt_b2cl,finyr);
        print_AnnualTurnOverViewB2CS(ref workbook1,  shtCount,dt_b2cs,finyr);
        print_AnnualTurnOverViewEXP(ref workbook1, shtCount, dt_exp, finyr);
        print_AnnualTurnOverViewNIL(ref workbook1,  shtCount, dt_nil,finyr);
        print_AnnualTurnOverViewcdnr(ref workbook1,  shtCount, dt_cdnr,finyr);
        print_AnnualTurnOverViewcdnur(ref workbook1,  shtCount, dt_cdnur,finyr);
        print_AnnualTurnOverViewAT(ref workbook1,  shtCount, dt_at,finyr);

        // Rate-wise blocks are written for the same eight codes. Monthly and non-2017 gives 12
        // months "04".."03" (96 calls); monthly 2017 gives only "07".."03" (72 calls); QTR 2017
        // gives q2..q4 (24 calls); QTR otherwise gives q1..q4 (32 calls).
        if (GlobalIsoptQtr == 0)
        {
            if (finyr == 2017)
            {
                // Unlike the set_dtAnnualTurnOverView calls above, finyr is passed unchanged here
                // even for months "01".."03".
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "03", finyr);
            }
            else
            {
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "03", finyr);

                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "04", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "05", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "06", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "07", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "08", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "09", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "10", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "11", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "12", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "01", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "02", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "03", finyr);
            }
        }
        else
        {
            if (finyr == 2017)
            {
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q4", finyr);
            }
            else
            {
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2b", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cs", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "b2cl", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "exp", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnr", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "cdnur", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "at", "q4", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q1", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q2", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q3", finyr);
                print_AnnualTurnOverView_Ratewise(ref workbook1, "nil", "q4", finyr);
            }


        }
        // The workbook is serialized as the Excel 97-2003 binary format (xlExcel8) into memory, so
        // its bytes can be stored and Base64-encoded.
        System.IO.Stream spreadsheetStream = new MemoryStream();
        workbook1.SaveAs(spreadsheetStream, XlFileFormat.xlExcel8);
        byte[] spreadsheetData = new Byte[spreadsheetStream.Length];
        // The stream must be rewound to 0 after SaveAs, or Read would start at the end and copy
        // nothing.
        spreadsheetStream.Position = 0;
        // A single Read is enough for a MemoryStream, which returns all remaining bytes at once;
        // the length cast to int limits this to under 2 GB.
        spreadsheetStream.Read(spreadsheetData, 0, (int)spreadsheetStream.Length);
        spreadsheetStream.Close();
        // The Base64 text is kept in the hidden field and is also what the UtilInstal branch sends
        // back as the response body.
        hdnExcelData.Value = Convert.ToBase64String(spreadsheetData);

        // These session entries keep the same bytes under the name "clt.xls" for use after this
        // request, whichever response branch runs below.
        Session["sFilename"] = "clt.xls";
        Session["sXLVal"] = "ExcelReport";
        Session["ExcelExcel"] = spreadsheetData;

        // UtilInstal "1" sends the Base64 text as the response body. Any other value sends a
        // binary attachment named tmp1.xls, written by a second SaveAs straight into the output
        // stream.
        if (UtilInstal == "1")
        {
            Response.Clear();

            Response.Write(hdnExcelData.Value);
            // Response.End stops page processing by raising ThreadAbortException, so no further
            // page output is appended after the data.
            Response.End();
        }
        else
        {
            string filename1 = "tmp1.xls";
            Response.Clear();
            // The content type is set through the property and again as an explicit header; the
            // Content-Disposition attachment header makes the browser download the file as
            // tmp1.xls.
            Response.ContentType = "application/vnd.ms-excel";
            Response.AddHeader("Content-Type", "application/vnd.ms-excel");
            Response.AddHeader("Content-Disposition", "attachment;filename=" + filename1);
            workbook1.SaveAs(Response.OutputStream);
            Response.End();
        }



    }
     /// <summary>
     /// Runs the party-wise reconciliation procedure for one period and returns its result set. It
     /// returns null when any step throws, for example when the "filter" key is missing (ToString
     /// on null) or when no table comes back.
     /// </summary>
     DataSet Reconciliation_SummaryPartyWiseALL(string stype, int AllInvoiceGSTN,int period)
     {
         DataSet oResult = new DataSet();
         try
         {
             // The year from the query string is passed to the dataConnSQL constructor together
             // with DB.ID; a bad year is caught below and yields null.
             int finyr = Int32.Parse(queryParams["year"]);
             // The query string value of supply_type is not read: any value, even an empty one,
             // switches suppType from "in" to "out".
             string suppType = "in";
             if (queryParams["supply_type"] != null)
                 suppType = "out";
             dataConnSQL objCls = new dataConnSQL(DB.ID, finyr);
             string nature = "";
             // nature stays "" when the key is absent, so the procedure always receives a string
             // rather than null.
             if (queryParams["nature"] != null)
                 nature = queryParams["nature"].ToString();

              // Parameter names are joined with "~" and must line up position by position with the
              // object array. The order is action "period", sCodeNo, period, stype, filter,
              // nature, suppType, AllInvoiceGSTN, and reordering one without the other misassigns
              // values.
              oResult = objCls.FillDataset("usp_Gst_GSTR4A_Reconciliation_Summary_Partywise", "@action~@codeno~@period~@type~@filter~@nature~@supp_type~@AllInvoiceGSTN",
                                          new object[] { "period", sCodeNo, period, stype, queryParams["filter"].ToString(), nature, suppType,AllInvoiceGSTN});

             // Tables[0] throws IndexOutOfRangeException if the procedure returns no result set;
             // that is caught and turned into null.
             oResult.DataSetName = "Resultset";
             oResult.Tables[0].TableName = "GSTR4A";
         }
         catch (Exception)
         {
             oResult = null;
         }
         return oResult;

     }  DataSet Reconciliation_SummaryPartyWiseAllPeriod(string stype)
     {
         // Reconciliation_SummaryPartyWiseAllPeriod calls the single-period method for periods 1
         // to 12 with AllInvoiceGSTN 0 and stacks every returned row into one table. It returns
         // null only when all twelve calls fail.
         int i = 0;
         // This starts null and becomes the first successfully returned table itself, not a copy;
         // later periods are merged into it.
         DataTable partyWiseNonMatch = null;
         DataSet oResult = new DataSet();
         DataSet tmp = null;
         int[] periods ={ 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };
         int calcPeriod = 0;
         foreach (int period in periods)
         {
             tmp = Reconciliation_SummaryPartyWiseALL(stype, 0, period);
             // A failed period comes back as null from Reconciliation_SummaryPartyWiseALL and is
             // skipped, so the other periods are still returned.
             if (tmp == null)
                 continue;
             DataTable nomatch = tmp.Tables[0];
             // A column added with only a name is typed string, so the period is stored as text
             // such as "13", not as a number.
             nomatch.Columns.Add("period");
             for (i = 0; i < nomatch.Rows.Count; i++)
             {
                 // Periods 1, 2 and 3 are stored as 13, 14 and 15; periods 4 to 12 keep their own
                 // number. Example: period 2 rows get "14". The value depends only on the period,
                 // so every row of one table gets the same number.
                 calcPeriod = period;
                 if (period == 1)
                     calcPeriod = 13;
                 else if (period == 2)
                     calcPeriod = 14;
                 else if (period == 3)
                     calcPeriod = 15;

                 nomatch.Rows[i]["period"] = calcPeriod;
             }
             // AcceptChanges marks the stamped rows as Unchanged, so the merged result carries no
             // pending Modified states from the stamping.
             nomatch.AcceptChanges();
             if (partyWiseNonMatch == null)
                 partyWiseNonMatch = nomatch;
             else
                 partyWiseNonMatch.Merge(nomatch);

         }

         // Every period failed, so there is nothing to return and the caller gets null, not an
         // empty DataSet.
         if (partyWiseNonMatch == null)
             return null;
         // A DataTable can belong to only one DataSet. The accumulator still belongs to the first
         // period's DataSet, so adding it directly would throw; Copy gives an unowned table with
         // the same schema and rows.
         oResult.Tables.Add(partyWiseNonMatch.Copy());
         return oResult;

     }

}
