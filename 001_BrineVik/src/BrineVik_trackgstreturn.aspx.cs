/*
 * Serves a GST return-tracking page that answers a query-string request with either JSON or an
 * Excel workbook. Page_Load reads the year and the session user, then calls
 * usp_gst_ReturnStatusReport. When forExcel=1 it fetches six datasets (RegOpt 1, 2, 4, 7, 8 and 9)
 * and passes them to printExcelWorkbook; when RqType=getlist it fetches one dataset and returns
 * its year-filtered rows as JSON, with count headers. printExcelWorkbook sets the column lists for
 * each sheet and calls getExcelSheet, which marks each status cell F, P or N and colours it.
 * printExcel applies similar marking to a single sheet whose columns come from the query string.
 * iYear, q and UtilInstal are set in Page_Load before the export methods read them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Specialized;
using NativeExcel;
using System.Data.Sql;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing.Imaging;
using System.Drawing;
using EvraNia;
using GSTREFiling;
using Microsoft.Practices.EnterpriseLibrary.Data;
using EvraNia.CommFunctions;

public partial class BrineVik_trackgstreturn : System.Web.UI.Page
{
    /// <summary>
    /// Typed access to the current request's profile, cast from Context.Profile to DefaultProfile.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Exposes the HttpApplication that is handling the current request.
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Stays an empty JSON array unless getlist finds rows, so the client always receives valid
        // JSON.
        string ret = "[]";
        // Copies the query string into the shared field q, which the export methods read later.
        q = new NameValueCollection(Request.QueryString);
        // Takes the first four characters of Year as the start year, e.g. "2023-24" gives 2023. A
        // missing Year makes the Substring call throw.
        iYear = Convert.ToInt32((q["Year"] as string).Substring(0, 4));

        // The connection is scoped to the GST software and the selected year, and every later
        // FillDataset call goes through it.
        dataConnSQL dcs = new dataConnSQL(sSoftwares.SOFT_GST, iYear);

        // The user id and level come from the session, not the query string, and are passed to the
        // procedure as @userid and @usertype.
        int loginid = Convert.ToInt32(Session["UserId"]);
        int uType = Convert.ToInt32(Session["UserLavel"]);

        string recordCount = "0";

        // The Excel branch ignores RqType and returns before any JSON is written.
        if (q["forExcel"] == "1")
        {
            string RStatus = q["RStatus"] as string;
            // Builds the full year label, e.g. 2023 gives "2023-2024".
            string YearStr = iYear.ToString() + "-" + (iYear + 1).ToString();
            string VStatus = q["VStatus"] as string;

            // Each of the six calls differs only in the value passed as both @RegOpt and @FType:
            // 1, 2, 4, 7, 8 and 9, one per worksheet.
            DataSet dst1 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 1,  RStatus,
                                                YearStr,  1, VStatus,
                                                uType, loginid });

            DataSet dst2 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 2,  RStatus,
                                                YearStr,  2, VStatus,
                                                uType, loginid });

            DataSet dst4 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 4,  RStatus,
                                                YearStr,  4, VStatus,
                                                uType, loginid });

            DataSet dst7 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 7,  RStatus,
                                                YearStr,  7, VStatus,
                                                uType, loginid });
            
            DataSet dst8 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 8,  RStatus,
                                                YearStr,  8, VStatus,
                                                uType, loginid });
            DataSet dst9 = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], 9,  RStatus,
                                                YearStr, 9, VStatus,
                                                uType, loginid });

            // Must be set before printExcelWorkbook, which checks it to choose between base64 text
            // and a file download.
            UtilInstal = q["UtilInstal"] as string;
            printExcelWorkbook(dst1, dst2, dst4, dst7, dst8, dst9);
            return;
        }

        string retq = "";
        // A missing RqType makes ToLower throw. Any value other than getlist skips to the response
        // with "[]" and a count of "0".
        if (q["RqType"].ToLower() == "getlist".ToLower())
        {
            string RStatus = q["RStatus"] as string;
            string YearStr = iYear.ToString() + "-" + (iYear + 1).ToString();
            string VStatus = q["VStatus"] as string;

            // Unlike the Excel branch, RegOpt comes from the query string and fills both @RegOpt
            // and @FType.
            DataSet dst = dcs.FillDataset("usp_gst_ReturnStatusReport",
                                    "@Quarter~@RegOpt~@Filing~@YearStr~@FType~@VStatus~@usertype~@userid",
                                     new object[] { q["Quarter"], q["RegOpt"], RStatus, 
                                                YearStr, q["RegOpt"], VStatus,
                                                uType, loginid });

            string _f = q["fstatus"] as string;
            // A missing fstatus gives null, which is not "", so the block runs. Null matches none
            // of A, F or P, though, so no condition text is added.
            if (_f != "")
            {
                DateTime toYM = DateTime.Now;
                int tom = toYM.Month;
                int toy = toYM.Year;

                string pt = q["RegOpt"];
                int YY = Convert.ToInt16(YearStr.Substring(0, 4));
                // Moves January to March back one year, so toy holds the start year of the current
                // financial year. For example, February 2024 gives toy 2023.
                if (tom <= 3) toy--;

                int frm = 0;
                int to = 0;
                if (pt == "1" || pt == "2" || pt == "7" || pt == "8")
                {
                    // Columns 8 to 19 hold April to March. For the current year the last column is
                    // the month before today: August gives 8+3=11, the July column, and February
                    // gives 15+2=17, the January column.
                    frm = 8; to = 19;
                    if (YY == toy)
                        if (tom > 3) to = tom + 3;
                        else to = 15 + tom;
                }
                else if (pt == "4")
                {
                    // Quarterly columns 1 to 4. In the current year the upper bound is cut back by
                    // month: 3 before March, 1 after June, 2 after September.
                    frm = 1; to = 4;
                    if (YY == toy)
                    {
                        if (tom < 3) to = 3;

                        if (tom > 6) to = 1;

                        if (tom > 9) to = 2;
                    }
                }
                else if (pt == "7" || pt == "8")
                {
                    frm = 8; to = 19;
                    if (YY == toy)
                        if (tom > 3) to = tom + 3;
                        else to = 15 + tom;
                   
                }
                string _s = _f;
                retq = "";
                // Walks the month columns from latest to earliest. Each status letter adds a
                // clause: A adds "or … is null", F adds "and … = 1", P adds "and … is null". For
                // RegOpt 1, isoptqtr separates quarterly filers from monthly ones.
                for (int i = to; i >= frm; i--)
                {
                    string p1_s = _s;
                    // In 2017, columns below 10 for RegOpt 1 and 2, and below 11 for 7 and 8, have
                    // their status cleared, so no clause is added for them.
                    if (YY == 2017 && i < 10)
                        if (pt == "1" || pt == "2") p1_s = "";
                    if (YY == 2017 && i < 11)
                        if(pt =="7" || pt=="8") p1_s="";
                    if (p1_s == "A")
                        if (pt == "1")
                        {
                            // Columns 10, 13, 16 and 19 are the quarter-ending months (Jun, Sep,
                            // Dec, Mar). Only these get the quarterly-filer clause under status A.
                            if (i == 10 || i == 13 || i == 16 || i == 19)
                                retq += " or ([" + i.ToString() + "] is null and isoptqtr='Q') ";
                            retq += " or ([" + i.ToString() + "] is null and isoptqtr='M') ";
                        }
                        else
                            retq += " or [" + i.ToString() + "] is null ";
                    else if (p1_s == "F")
                        if (pt == "1")
                        {
                            retq += "and  ( ";
                            if (i == 10 || i == 13 || i == 16 || i == 19)
                                retq += " ([" + i.ToString() + "]=1 and  isoptqtr='Q') or ";
                            else
                                retq += " ([" + i.ToString() + "] is null and  isoptqtr='Q') or ";
                            retq += " ([" + i.ToString() + "]=1  and  isoptqtr='M') )";
                        }
                        else
                            retq += "and [" + i.ToString() + "]=1 ";
                    else if (p1_s == "P")
                        retq += "and [" + i.ToString() + "] is null ";
                }
                // Drops the leading three characters (" or" or "and") so the clause list starts
                // cleanly before it is wrapped in parentheses.
                if (retq.Length > 4) retq = "(" + retq.Substring(3) + ")";
            }

            // Writes an access-log entry for this listing before the rows are filtered.
            UserPermission.AddCodeAccessLog(25, 16);

            // retq is cleared here, so the clauses built above reach neither the row filter nor
            // the RecordQry header. Only the year condition below applies.
            retq = "";
            if(dst!=null && dst.Tables.Count >0 && dst.Tables[0].Rows.Count>0)
            {
                if (retq.Length > 1) retq += " and ";
                // Keeps rows whose gyr1 is null or not after the selected year, or falls in
                // January to March of the next year. With iYear 2023, this keeps gyr1 up to 2023,
                // or gyr1 2024 with gmn1 below 4.
                retq += " (gyr1 is null or gyr1<=" + iYear.ToString()
                            + " or (gmn1<4 and gyr1=" + (iYear + 1).ToString() +")) ";
                DataView dvdst = dst.Tables[0].DefaultView;
                dvdst.RowFilter = retq;
                // The distinct codeno values give the count, so a code that appears on several
                // rows is counted once.
                DataTable dt2 = dvdst.ToTable(true, "codeno");
                recordCount = dt2.Rows.Count.ToString();
                // Serialises every filtered row, duplicates included, so the JSON can hold more
                // rows than RecordCount.
                ret = JsonConvert.SerializeObject(dvdst.ToTable());
            }
        }
        // Clears any buffered page output so that only the JSON and the two headers are sent.
        Response.Clear();
        Response.AddHeader("RecordCount", recordCount);
        Response.AddHeader("RecordQry", retq);
        Response.Write(ret);
        Response.End();
    }
    /// <summary>
    /// Start year parsed in Page_Load. getExcelSheet uses it for its row filter, and
    /// printExcelWorkbook uses it to pick column layouts.
    /// </summary>
    int iYear;
    /// <summary>
    /// Set only in the Excel branch of Page_Load. "1" makes the exports write base64 text instead
    /// of an attachment.
    /// </summary>
    private string UtilInstal = "0";
    /// <summary>
    /// Shared copy of the query string, read again by the export methods for year and column lists.
    /// </summary>
    private NameValueCollection q;

    /// <summary>
    /// Adds six sheets, then fills them in order: GSTR-1, GSTR-3B, Composition, TDS, TCS and 9C.
    /// The sFlds, sClhd and sWidth lists are tilde-separated and run in parallel, one entry per
    /// column.
    /// </summary>
    private void printExcelWorkbook(DataSet dsdt1, DataSet dsdt2, DataSet dsdt4, DataSet dsdt7, DataSet dsdt8, DataSet dsdt9)
    {
        IWorkbook osheet = Factory.CreateWorkbook();
        osheet.Worksheets.Add();// GSTR1
        osheet.Worksheets.Add();// GSTR3B
        osheet.Worksheets.Add();// GSTR4
        osheet.Worksheets.Add();// GSTR7
        osheet.Worksheets.Add();// GSTR8
        osheet.Worksheets.Add();// GSTR9C
        // Fields 8 to 19 are the month columns April to March. Field 5 is the annual column,
        // headed GSTR-9.
        string sFlds = "codeno~name~gstin~isoptqtr~5~8~9~10~11~12~13~14~15~16~17~18~19";
        string sClhd = "CodeNo~Name~Gstin~IsOptQtr~GSTR-9~Apr~May~Jun~Jul~Aug~Sep~Oct~Nov~Dec~Jan~Feb~Mar";
        string sWidth = "20~36~25~7~8~8~8~8~8~8~8~8~8~8~7~7~7~7";
        string rgOpt = "1";
        // From 2021 the single isoptqtr column is dropped, and four per-quarter option columns are
        // added at the end.
        if (iYear >= 2021)
        {
            sFlds = "codeno~name~gstin~5~8~9~10~11~12~13~14~15~16~17~18~19";
            sClhd = "CodeNo~Name~Gstin~GSTR-9~Apr~May~Jun~Jul~Aug~Sep~Oct~Nov~Dec~Jan~Feb~Mar";
            sWidth = "20~36~25~8~8~8~8~8~8~8~8~8~8~7~7~7~7";
            sFlds += "~qtr1opt~qtr2opt~qtr3opt~qtr4opt";
            sClhd += "~1Q~2Q~3Q~4Q";
            sWidth += "~7~7~7~7";
        }
        // GSTR-1 and GSTR-3B share one column layout; only rgOpt changes, which switches the
        // quarterly-filer rules in getExcelSheet.
        getExcelSheet(osheet.Worksheets[1], dsdt1, sFlds, sClhd, sWidth, rgOpt, "GSTR-1");
        rgOpt = "2";
        getExcelSheet(osheet.Worksheets[2], dsdt2, sFlds, sClhd, sWidth, rgOpt, "GSTR-3B");
        // The composition sheet uses quarter fields 1 to 4. Its annual header reads GSTR-9A up to
        // 2018 and GSTR-4X after that.
        sFlds = "codeno~name~gstin~5~1~2~3~4";
        sClhd = "CodeNo~Name~Gstin~GSTR-9A~Apr-Jun~Jul-Sep~Oct-Dec~Jan-Mar";
        if(iYear>2018)
            sClhd = "CodeNo~Name~Gstin~GSTR-4X~Apr-Jun~Jul-Sep~Oct-Dec~Jan-Mar";
        sWidth = "20~36~25~20~20~20~20~19";
        rgOpt = "4";
        getExcelSheet(osheet.Worksheets[3], dsdt4, sFlds, sClhd, sWidth, rgOpt, "Composition");
        sFlds = "codeno~name~gstin~8~9~10~11~12~13~14~15~16~17~18~19";
        sClhd = "CodeNo~Name~Gstin~Apr~May~Jun~Jul~Aug~Sep~Oct~Nov~Dec~Jan~Feb~Mar";
        sWidth = "20~36~25~9~9~9~9~8~8~8~8~8~8~8~8~8";
        rgOpt = "7";
        getExcelSheet(osheet.Worksheets[4], dsdt7, sFlds, sClhd, sWidth, rgOpt, "TDS Return");
        rgOpt = "8";
        getExcelSheet(osheet.Worksheets[5], dsdt8, sFlds, sClhd, sWidth, rgOpt, "TCS Return");
        // The 9C sheet has only the annual column, so getExcelSheet never sets its column-E cell
        // for it.
        sFlds = "codeno~name~gstin~5";
        sClhd = "CodeNo~Name~Gstin~GSTR-9C";
        sWidth = "20~36~25~20";
        rgOpt = "9";
        getExcelSheet(osheet.Worksheets[6], dsdt9, sFlds, sClhd, sWidth, rgOpt, "9C Return");

        // Saves the workbook to memory first so the bytes can be base64-encoded for the UtilInstal
        // path.
        Stream str = new MemoryStream();
        osheet.SaveAs(str, XlFileFormat.xlWorkbookNormal);
        byte[] byt = new byte[str.Length];
        str.Position = 0;
        str.Read(byt, 0, (int)str.Length);
        str.Close();
        String str64 =  System.Convert.ToBase64String(byt);
        
        // With UtilInstal "1", the response body is the base64 text of the workbook rather than a
        // binary file.
        if (UtilInstal == "1")
        {
            Response.Clear();
            Response.Write(str64);
            Response.End();
            return;
        }

        string fileName = "tmp1.xls";

        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
        Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
        // The download path serialises the workbook a second time, straight into the response
        // stream.
        osheet.SaveAs(Response.OutputStream);

        Response.End();
    }

    /// <summary>
    /// Fills one sheet: header row 1, data from row 2. Columns are lettered A to Z, so at most 26
    /// fields fit. Each numeric field becomes F when stored as "1", N when outside the row's active
    /// period or off its filing pattern, and P otherwise.
    /// </summary>
    private void getExcelSheet(IWorksheet Worksheets, DataSet dsdt1,
                        string sFlds, string sClhd, string sWidth,string rgop, string sSheetName)
    {
        Worksheets.Name = sSheetName;
        int startRow = 7;
        int sYear = 2017;
        int idx = 2;
        string xlText = "A~B~C~D~E~F~G~H~I~J~K~L~M~N~O~P~Q~R~S~T~U~V~W~X~Y~Z";
        string[] xlc = xlText.Split('~');
        string[] xlflds = sFlds.Split('~');
        string[] xlchld = sClhd.Split('~');
        string[] xlwidth = sWidth.Split('~');

        bool foundP = false;
        string cc11 = "";

        DataView dv = dsdt1.Tables[0].DefaultView;
        // Applies the same year filter as the JSON list, so the sheets and the list show the same
        // rows.
        dv.RowFilter = " (gyr1 is null or gyr1<=" + iYear.ToString()
                            + " or (gmn1<4 and gyr1=" + (iYear + 1).ToString() + ")) ";
        DataTable dt = dv.ToTable();
        DataSet dsdt = new DataSet();
        dsdt.Tables.Add(dt);


        // Row i on the sheet maps to data row i-2, because row 1 holds the headers.
        for (int i = idx; i < dsdt.Tables[0].Rows.Count + idx; i++)
        {
            foundP = false;
            for (int j = 0; j < xlflds.Length; j++)
            {
                // Headers, widths and left alignment from column C onward are set once, on the
                // first data row.
                if (i == idx)
                {
                    Worksheets.Cells[xlc[j] + "1"].Font.Bold = true;
                    Worksheets.Cells[xlc[j] + "1"].ColumnWidth = Convert.ToDouble(xlwidth[j]);
                    Worksheets.Cells[xlc[j] + "1"].Value = xlchld[j];
                    if (j > 1)
                        Worksheets.Cells[xlc[j] + "1"].EntireColumn.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                }

                bool chkP = true;
                string curCell = xlc[j] + i.ToString();
                string curVal = dsdt.Tables[0].Rows[i - idx][xlflds[j]].ToString();
                DataRow dr = dsdt.Tables[0].Rows[i - idx];
                // Remembers the column-E cell. When the row ends with no F or P, it is overwritten
                // with N.
                if (j == 4) cc11 = curCell;
                // Names are wrapped in tildes on both sides so only whole field names match. Every
                // other field is parsed as a column number.
                if ("~sr1~cc~codeno~name~gstin~isoptqtr~qtr1opt~qtr2opt~qtr3opt~qtr4opt~".IndexOf("~"+xlflds[j]+"~")<0)
                {
                    int gj = Convert.ToInt16(xlflds[j]);
                    // A stored "1" means filed and becomes F, which also marks the row as having
                    // an F or P cell.
                    if (curVal == "1")
                    {
                        curVal = "F";
                        foundP = true;
                    }
                    else if (rgop == "4" && gj < 5)
                    {
                        chkP = true;
                        int gmn; 
                        int.TryParse(dr["gmn"].ToString(), out gmn) ;
                        int gyr;
                        int.TryParse(dr["gyr"].ToString(), out gyr) ;
                        int cmn; 
                        int.TryParse(dr["cmn"].ToString(), out cmn) ;
                        int cyr;
                        int.TryParse(dr["cyr"].ToString(), out cyr) ;
                        if (gmn < 4) gyr--;
                        int Yr= Convert.ToInt16(q["year"].Substring(0, 4));
                        // Quarter 4 (Jan–Mar) falls in the next calendar year, so the year it is
                        // compared against moves up by one.
                        if (gj == 4) Yr++;
                        bool optm = false;
                        int gfm = 0;
                        int gfm2 = 0;
                        if (dr["isoptprd"].ToString() == "1") optm = true;
                        // When isoptprd is "1", the end point comes from optm and opty instead of
                        // cmn and cyr.
                        if (optm)
                        { int.TryParse(dr["optm"].ToString(), out cmn); int.TryParse(dr["opty"].ToString(), out cyr); };
                        if (gmn >= 1 && gmn <= 3) gfm = 4;
                        if (gmn >= 4 && gmn <= 6) gfm = 1;
                        if (gmn >= 7 && gmn <= 9) gfm = 2;
                        if (gmn >= 10 && gmn <= 12) gfm = 3;
                        if (cmn >= 1 && cmn <= 3) gfm2 = 4;
                        if (cmn >= 4 && cmn <= 6) gfm2 = 1;
                        if (cmn >= 7 && cmn <= 9) gfm2 = 2;
                        if (cmn >= 10 && cmn <= 12) gfm2 = 3;
                        // Quarters before the start quarter in the start year, or any quarter in
                        // an earlier year, are N.
                        if ((gj < gfm && Yr == gyr) || (Yr < gyr))
                        {
                            curVal = "N";
                            chkP = false;
                        }
                        // Quarters after the end quarter in the end year, or in a later year, are
                        // also N. This check runs only when an end month and year exist.
                        if (cmn > 0 && cyr > 0 && gfm2 > 0)
                            if ((gj > gfm2 && Yr == cyr) || (Yr > cyr))
                            {
                                curVal = "N";
                                chkP = false;
                            }
                        if (chkP)
                        {
                            curVal = "P";
                            foundP = true;
                        }
                    }
                    else
                    {
                        // Converts the column number to a calendar month: 8 gives 4 (April), 16
                        // gives 12 (December), and 17 to 19 give 1 to 3 in the next year. Field 5
                        // has no month and falls straight through to P.
                        int gf = gj - 4;
                        if (gj > 16) gf = gj - 16;
                        int cyr = Convert.ToInt16(q["year"].Substring(0, 4));
                        if (gj > 16) cyr++;

                        if (gj > 5)
                        {
                            int gmn; int.TryParse(dr["gmn"].ToString(), out gmn);
                            int gyr; int.TryParse(dr["gyr"].ToString(), out gyr);
                            bool optQ = false;
                            bool optM = false;
                            if (dr["isoptqtr"].ToString() == "Q") optQ = true;
                            if (dr["isoptprd"].ToString() == "1") optM = true;
                            string qtrFld = "isoptqtr";
                            // Picks the per-quarter option column for this month's quarter:
                            // qtr4opt for January to March, qtr1opt for April to June, and so on.
                            if (gf < 4) qtrFld = "qtr4opt";
                            if (gf >= 4 && gf < 7) qtrFld = "qtr1opt";
                            if (gf >= 7 && gf < 10) qtrFld = "qtr2opt";
                            if (gf >= 10 && gf <= 12) qtrFld = "qtr3opt";
                            // From 2021 (and for the qtr4opt quarter in 2020), the per-quarter
                            // column overrides isoptqtr. Q sets quarterly, M sets monthly, and any
                            // other value keeps the isoptqtr result.
                            if (cyr > 2020 || (cyr == 2020 && qtrFld == "qtr4opt"))
                            {
                                if (dr[qtrFld].ToString() == "Q") optQ = true;
                                else if (dr[qtrFld].ToString() == "M") optQ = false;
                            }
                            int cmn; int.TryParse(dr["cmn"].ToString(), out cmn);
                            int cyr1; int.TryParse(dr["cyr"].ToString(), out cyr1);
                            if (optM)
                            {
                                int optm1 = 0;
                                int.TryParse(dr["optm"].ToString(), out optm1);
                                // For GSTR-1 and GSTR-3B rows with a positive optm, optm and opty
                                // replace gmn and gyr as the start point.
                                if (optm1 > 0)
                                    if (rgop == "1" || rgop == "2")
                                    {
                                        int.TryParse(dr["optm"].ToString(), out gmn);
                                        int.TryParse(dr["opty"].ToString(), out gyr);
                                    }
                            }
                            // For example, with gmn 9 and gyr 2023, the August 2023 column (gf 8)
                            // is N.
                            if ((gf < gmn && cyr == gyr) || (cyr < gyr))
                            {
                                curVal = "N";
                                chkP = false;
                            }
                            if (cmn > 0 && cyr1 > 0)
                                if ((gf > cmn && cyr == cyr1) || (cyr > cyr1))
                                {
                                    curVal = "N";
                                    chkP = false;
                                }

                            // GSTR-1 quarterly filers expect only the quarter-ending months 3, 6,
                            // 9 and 12, so every other month is N.
                            if (rgop == "1")
                            {
                                if (optQ && (gf != 3 && gf != 6 && gf != 9 && gf != 12))
                                {
                                    curVal = "N";
                                    chkP = false;
                                }
                            }
                            // GSTR-3B applies the same quarter-ending rule only after 2020.
                            if (cyr > 2020 && rgop == "2")
                            {
                                if (optQ && (gf != 3 && gf != 6 && gf != 9 && gf != 12))
                                {
                                    curVal = "N";
                                    chkP = false;
                                }
                            }
                            // Only month columns count toward foundP. A P in the annual column 5
                            // alone still leaves the row marked N at column E.
                            if (chkP)
                                foundP = true;
                        }
                        // Any cell not marked N by the checks above, and not filed, is pending.
                        if (chkP) curVal = "P";
                    }
                    // Filed cells are coloured green-yellow and N cells light grey. P cells keep
                    // the default fill.
                    if (curVal == "F")
                        Worksheets.Cells[curCell].Interior.Color = System.Drawing.Color.GreenYellow;
                    else if (curVal == "N")
                        Worksheets.Cells[curCell].Interior.Color = System.Drawing.Color.LightGray;
                }
                Worksheets.Cells[curCell].Value = curVal;
            }
            // When no month or quarter cell is F or P, column E is forced to N so the row reads as
            // not applicable.
            if (!foundP && cc11!="")
            {
                Worksheets.Cells[cc11].Value = "N";
                Worksheets.Cells[cc11].Interior.Color = System.Drawing.Color.LightGray;
            }
        }
    }
    /// <summary>
    /// Single-sheet export. Its field, header and width lists come from the query string with the
    /// leading serial columns removed. Unlike getExcelSheet, it applies no year row filter and no
    /// blank-row marking.
    /// </summary>
    private void printExcel(DataSet dsdt)
    {
        IWorkbook osheet = Factory.CreateWorkbook();

        // The Replace calls strip the "sr1~cc~", "SR~~" and "7~3~" prefixes so the three lists
        // stay aligned column for column.
        string sFlds = q["sFlds"].Replace("sr1~cc~", ""); ;
        string sClhd = q["sClhd"].Replace("SR~~", "");
        string sWidth = q["sWidth"].Replace("7~3~", "");
        string rgOpt = q["RegOpt"];

        if (osheet != null)
        {
            osheet.Worksheets.Add();
            int startRow = 7;
            int sYear = 2017;
            int idx = 2;
            string xlText = "A~B~C~D~E~F~G~H~I~J~K~L~M~N~O~P~Q~R~S~T~U~V~W~X~Y~Z";
            string[] xlc = xlText.Split('~');
            string[] xlflds = sFlds.Split('~');
            string[] xlchld = sClhd.Split('~');
            string[] xlwidth = sWidth.Split('~');
            // Same layout as getExcelSheet: header row 1, data from row 2, with row i reading data
            // row i-2.
            for (int i = idx; i < dsdt.Tables[0].Rows.Count + idx; i++)
            {

                for (int j = 0; j < xlflds.Length; j++)
                {
                    if (i == idx)
                    {
                        osheet.Worksheets[1].Cells[xlc[j] + "1"].Font.Bold = true;
                        osheet.Worksheets[1].Cells[xlc[j] + "1"].ColumnWidth = Convert.ToDouble(xlwidth[j]);
                        osheet.Worksheets[1].Cells[xlc[j] + "1"].Value = xlchld[j];
                        if (j > 1)
                            osheet.Worksheets[1].Cells[xlc[j] + "1"].EntireColumn.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    }

                    bool chkP = true;
                    string curCell = xlc[j] + i.ToString();
                    string curVal = dsdt.Tables[0].Rows[i - idx][xlflds[j]].ToString();
                    DataRow dr = dsdt.Tables[0].Rows[i - idx];
                    // This skip list does not include the qtr option fields, so every name not in
                    // it must parse as a column number.
                    if ("~sr1~cc~codeno~name~gstin~isoptqtr~".IndexOf("~" + xlflds[j] + "~") < 0)
                    {
                        int gj = Convert.ToInt16(xlflds[j]);
                        if (curVal == "1")
                            curVal = "F";
                        else if (rgOpt == "4" && gj < 5)
                        {
                            chkP = true;
                            int gmn;
                            int.TryParse(dr["gmn"].ToString(), out gmn);
                            int gyr;
                            int.TryParse(dr["gyr"].ToString(), out gyr);
                            int cmn;
                            int.TryParse(dr["cmn"].ToString(), out cmn);
                            int cyr;
                            int.TryParse(dr["cyr"].ToString(), out cyr);
                            int Yr = Convert.ToInt16(q["year"].Substring(0, 4));
                            if (gj == 4) Yr++;
                            bool optm = false;
                            int gfm = 0;
                            int gfm2 = 0;
                            if (dr["isoptprd"].ToString() == "1") optm = true;
                            if (optm)
                            {
                                int.TryParse(dr["optm"].ToString(), out cmn);
                                int.TryParse(dr["opty"].ToString(), out cyr);
                            };
                            if (gmn >= 1 && gmn <= 3) gfm = 4;
                            if (gmn >= 4 && gmn <= 6) gfm = 1;
                            if (gmn >= 7 && gmn <= 7) gfm = 2;
                            if (gmn >= 10 && gmn <= 12) gfm = 3;
                            if (cmn >= 1 && cmn <= 3) gfm2 = 4;
                            if (cmn >= 4 && cmn <= 6) gfm2 = 1;
                            if (cmn >= 7 && cmn <= 7) gfm2 = 2;
                            if (cmn >= 10 && cmn <= 12) gfm2 = 3;
                            if ((gj <= gfm && Yr == gyr) || (Yr < gyr))
                            {
                                dr[gj] = "N";
                                chkP = false;
                            }
                            if (cmn > 0 && cyr > 0 && gfm2>0)
                                if ((gj > gfm2 && Yr == cyr) || (Yr > cyr) )
                                {
                                    dr[gj] = "N";
                                    chkP = false;
                                }
                            if (chkP) dr[gj] = "P";
                        }
                        else
                        {
                            int gf = gj - 4;
                            if (gj > 16) gf = gj - 16;
                            int cyr = Convert.ToInt16(q["year"].Substring(0, 4));
                            if (gj > 16) cyr++;
                            if (gj > 5)
                            {
                                int gmn; int.TryParse(dr["gmn"].ToString(), out gmn);
                                int gyr; int.TryParse(dr["gyr"].ToString(), out gyr);
                                bool optQ = false;
                                bool optM = false;
                                if (dr["isoptqtr"].ToString() == "Q") optQ = true;
                                if (dr["isoptprd"].ToString() == "1") optM = true;
                                int cmn; int.TryParse(dr["cmn"].ToString(), out cmn);
                                int cyr1; int.TryParse(dr["cyr"].ToString(), out cyr1);
                                if (optM)
                                {
                                    int optm1 = 0;
                                    int.TryParse(dr["optm"].ToString(), out optm1);
                                    if (optm1 > 0)
                                        if (rgOpt == "1" || rgOpt == "2")
                                        {
                                            int.TryParse(dr["optm"].ToString(), out gmn);
                                            int.TryParse(dr["opty"].ToString(), out gmn);
                                        }
                                }
                                if ((gf < gmn && cyr == gyr) || (cyr < gyr))
                                {
                                    curVal = "N";
                                    chkP = false;
                                }
                                if (cmn > 0 && cyr1 > 0 )
                                    if ((gf > cmn && cyr == cyr1) || (cyr > cyr1))
                                    {
                                        curVal = "N";
                                        chkP = false;
                                    }

                                // Only the GSTR-1 quarterly rule applies here; there is no GSTR-3B
                                // rule after 2020.
                                if (rgOpt == "1")
                                {
                                    if (optQ && (gf != 3 && gf != 6 && gf != 9 && gf != 12))
                                    {
                                        curVal = "N";
                                        chkP = false;
                                    }
                                }
                            }
                            if (chkP) curVal = "P";
                        }
                        if (curVal == "F")
                            osheet.Worksheets[1].Cells[curCell].Interior.Color = System.Drawing.Color.GreenYellow;
                        else if (curVal == "N")
                            osheet.Worksheets[1].Cells[curCell].Interior.Color = System.Drawing.Color.LightGray;

                    }
                    osheet.Worksheets[1].Cells[curCell].Value = curVal;    
                }
            }
        }

        // Same output path as printExcelWorkbook: base64 text when UtilInstal is "1", otherwise an
        // .xls attachment.
        Stream str = new MemoryStream();
        osheet.SaveAs(str, XlFileFormat.xlWorkbookNormal);
        byte[] byt = new byte[str.Length];
        str.Position = 0;
        str.Read(byt, 0, (int)str.Length);
        str.Close();
        String str64 = System.Convert.ToBase64String(byt);

        if (UtilInstal == "1")
        {
            Response.Clear();
            Response.Write(str64);
            Response.End();
            return;
        }

        string fileName = "tmp1.xls";

        Response.Clear();
        Response.ContentType = "application/vnd.ms-excel";
        Response.AddHeader("Content-Type", "application/vnd.ms-excel");
        Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
        osheet.SaveAs(Response.OutputStream);

        Response.End();
    }
}
