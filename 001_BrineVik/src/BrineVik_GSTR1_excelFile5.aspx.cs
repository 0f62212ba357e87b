/*
 * Serves spreadsheet and text exports for one client from query-string requests. Page_Load builds
 * a title-cased state list and a set of colours into fields, copies the query string into
 * QueryParams, then picks one export routine by the "action" parameter and returns after it. The
 * late-fee report shown here reads a '^'/'~' delimited request body and builds an .xls workbook in
 * memory. It writes the result back as base64 text and also stores it in Session. Small helpers
 * turn codes into display text (Yes/No, match levels, match status), look up a company name, and
 * append quoted CSV lines.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;


using System.Security.Cryptography;

using System.Net.Mail;
using System.Collections.Generic;
using NativeExcel;
using System.Globalization;
using GSTREFiling;

using System.Linq;
        
        
public partial class BrineVik_GSTR1_excelFile5 : System.Web.UI.Page
{
    /// <summary>
    /// Filled from Request.QueryString at the start of Page_Load before any export runs, so export
    /// routines such as gstr1latefessrep can read parameters like "year" from it.
    /// </summary>
    NameValueCollection QueryParams;
    Int32 GlobalIsoptQtr;

    Color ColHeadingBack, ColHeading, ColHeading3, ColHeadingGrid, ColGrossNet;
    decimal diff1Cumm_3, diff2Cumm_3, diff3Cumm_3, diff4Cumm_3, diff5Cumm_3;
    decimal diff1Cumm_4, diff2Cumm_4, diff3Cumm_4, diff4Cumm_4, diff5Cumm_4;
    bool printExFlag;
    decimal totalColumn1, totalColumn2, totalColumn3, totalColumn4, totalColumn5, totalColumn6, totalColumn7, totalColumn8, totalColumn9, totalColumn10;
    bool isNewFormatPrint, printxlsxFormat;
    DataTable tblStateList;
    int MaxRowINvv = 0, maxRowCdn = 0;
    DataView viewTableStateMaster;

    /// <summary>
    /// Client code kept in Session; it names the per-client temp folder and is passed to the
    /// party-name lookup. If the session entry is absent, the ToString call throws.
    /// </summary>
    string sCodeNo
    {
        get { return Session["gstCodeNo"].ToString(); }
    }
    private string get_REMOTE_ADDR()
    {
        string a = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();
        string ip = "";
        string[] array_ip=null;
        if (a.Contains("."))
        {
            array_ip = a.Split('.');
            ip = array_ip[array_ip.Length - 1].ToString();
        }
        else if (a.Contains(":"))
        {
            array_ip = a.Split(':');
            ip = array_ip[array_ip.Length - 1].ToString();
        }
        else
            ip = a;
        return ip;
    }

    /// <summary>
    /// Works on a copy of the state table and lowercases each name before ToTitleCase, because
    /// ToTitleCase leaves all-capital words unchanged; "MAHARASHTRA" becomes "Maharashtra". The
    /// AcceptChanges calls leave the rows with no pending changes.
    /// </summary>
    private DataTable GetStateList()
    {
        TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
        DataTable tbl = new GstComFun().GetGstStateList().Tables[0].Copy();
        tbl.AcceptChanges();
        foreach (DataRow row in tbl.Rows)
            row["StateName"] = myTI.ToTitleCase(row["StateName"].ToString().ToLower());
        tbl.AcceptChanges();
        return tbl;
    }
    protected HiddenField hdnExcelData;
    protected HtmlInputHidden hdnCheckAX;
    protected HtmlForm form1;
    /// <summary>
    /// Return 
    /// if value is "Y" return Yes
    /// else if value is "N" or empty return No
    /// else return original value
    /// </summary>
    string getYesNo(string Rr)
    {
        // The "Y"/"N" tests ignore case, and the blank test trims first, so "  " also gives "No".
        // A null argument throws on ToUpper.
        string NNN = Rr;
        if (Rr.ToUpper() == "Y")
            NNN = "Yes";
        else if (Rr.ToUpper() == "N" || Rr.Trim() == "")
            NNN = "No";
        else
            NNN = Rr;
        return NNN;
    }
    /// <summary>
    /// The order of tests decides the result. "modify" gives "Partly Mat" and "ok" gives "Matched",
    /// but either becomes "Not in Rec" when only the GSTN side has entries (gstnlen &gt; 0, softlen
    /// 0). For any other description with gstnlen 0 and softlen &gt; 0, "Not in 2A" is replaced by
    /// "Not in 2B" when ReportId is "2B". It is then replaced by "Not in GSTR1" when supply_type is
    /// "out"; that last test wins. Both lengths zero with another description returns "".
    /// </summary>
    string GetStatusF(string matchlevel_desc, int gstnlen, int softlen)
    {
        string mtchSts="";
        if (matchlevel_desc.ToLower() == "modify")
        {
            mtchSts = "Partly Mat";
            if (gstnlen > 0 && softlen == 0)
                mtchSts = "Not in Rec";
        }
        else if (matchlevel_desc.ToLower() == "ok")
        {
            mtchSts = "Matched";
            if (gstnlen > 0 && softlen == 0)
                mtchSts = "Not in Rec";
        }
        else if (matchlevel_desc.ToLower() == "new")
            mtchSts = "Not in Rec";
        else if (gstnlen == 0 && softlen > 0)
        {
            mtchSts = "Not in 2A";
            if (ReportId == "2B")
                mtchSts = "Not in 2B";
            if(supply_type=="out")
                mtchSts = "Not in GSTR1";
        }
        else if (gstnlen > 0 && softlen == 0)
            mtchSts = "Not in Rec";
        return mtchSts;
    }

    /// <summary>
    /// The codes are compared exactly and case-sensitively, each in its own test; an unknown code
    /// such as "1" returns an empty string.
    /// </summary>
    string fnMatchLevelText(string matchlevel)
    {
        string matchlevel_desc = "";
        if (matchlevel == "D")
            matchlevel_desc = "All Matched";
        if (matchlevel == "1A")
            matchlevel_desc = "Inv No, Taxable Value & Tax";
        if (matchlevel == "2")
            matchlevel_desc = "Inv Date, Taxable value & Tax";
        if (matchlevel == "3")
            matchlevel_desc = "Taxable value & Tax";
        if (matchlevel == "4")
            matchlevel_desc = "Tax";
        if (matchlevel == "5")
            matchlevel_desc = "Taxable Value";
        if (matchlevel == "6")
            matchlevel_desc = "Invoice Number";
        return matchlevel_desc;
    }

    /// <summary>
    /// Prefers the business name and falls back to the "Name" column only when businessnm is empty.
    /// </summary>
    string getCompname(string codeNo)
    {
        EvraNia.Coffice Glb = new EvraNia.Coffice();
        DataRow drClientDetail = Glb.GetClientDetailDro("Name", codeNo, 0);
        string Company = "";
        if (drClientDetail["businessnm"].ToString() != "")
            Company = drClientDetail["businessnm"].ToString();
        else
            Company = drClientDetail["Name"].ToString();
        return Company;
    }

    /// <summary>
    /// Wraps each value in double quotes (char 34) and puts a comma after every value, including
    /// the last. {"a","b"} appends "a","b", plus a newline. AppendAllText creates the file if it
    /// does not exist.
    /// </summary>
    private void write_csvfile(string[] xcol, string mpath)
    {
        string mydata = string.Empty;
        for (int i = 0; i < xcol.Length; i++)
            mydata += System.Convert.ToChar(34) + xcol[i].ToString() + System.Convert.ToChar(34) + ",";
        System.IO.File.AppendAllText(mpath, mydata + Environment.NewLine);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Set before the action dispatch so that every export routine sees the state list and
        // colours.
        tblStateList = GetStateList();
        ColHeading = Color.FromArgb(41, 117, 181);
        ColHeadingGrid = Color.FromArgb(181, 199, 231);
        ColGrossNet = Color.FromArgb(255, 217, 102);
        ColHeadingBack = Color.White;
        ColHeading3 = Color.FromArgb(212, 208, 200);

        QueryParams = new NameValueCollection(Request.QueryString);
        // ReportId defaults to "" and InterPeriodOption to "0" when the parameter is missing or
        // empty.
        ReportId = !string.IsNullOrEmpty(QueryParams["ReportId"]) ? QueryParams["ReportId"] : "";
        InterPeriodOption = !string.IsNullOrEmpty(QueryParams["InterPeriodOption"]) ? QueryParams["InterPeriodOption"] : "0";

        if (QueryParams["UtilInstal"] != null)
            UtilInstal = QueryParams["UtilInstal"].ToString();

        invtype = "";
        action = "";
        string tmptype = "0";
        if (QueryParams["tmptype"] != null)
            tmptype = QueryParams["tmptype"].ToString();

        // action and invtype are read only when a query string exists; otherwise both stay "", and
        // none of the branches below runs.
        if (Request.QueryString.Count > 0)
        {
            if (QueryParams["action"] != null)
                action = QueryParams["action"];
            if (QueryParams["invtype"] != null)
                invtype = QueryParams["invtype"];
        }
        // Each branch returns after its export, so one request produces at most one export. The
        // final late-fee branch simply reaches the end of the method.
        if (action == "GSTR_2B_Recon_IMPG")
        {
            print_GSTR_2B_Recon_IMPG();
            return;
        }
        if (action == "GSTR_2A_Recon_partywise")
        {
            string printnote = "0";
            if (QueryParams["printnote"] != null)
                printnote = QueryParams["printnote"].ToString();
            string ratewiseflag = "0";
            if (QueryParams["ratewiseflag"] != null)
                ratewiseflag = QueryParams["ratewiseflag"].ToString();

            // With printnote "0", the layout comes from tmptype and ratewiseflag; a tmptype other
            // than "0", "1" or "2" prints nothing.
            if (printnote == "0")
            {
                if (tmptype == "0")
                    print_GSTR_2A_Recon_partywise();
                else if (tmptype == "1")
                {
                    if (ratewiseflag == "1")
                        print_GSTR_2A_Recon_partywise_Format2ratewise();
                    else
                        print_GSTR_2A_Recon_partywise_Format2();
                }
                else if (tmptype == "2")
                {
                    WriteLogCheck(tmptype);
                    if (ratewiseflag == "1")
                        print_GSTR_2A_Recon_partywise_Format22ratewise();
                    else
                        print_GSTR_2A_Recon_partywise_Format22();
                }
            }
            else
            {
                // Any other printnote returns the saved note CSV from the client's temp folder.
                // The text is prefixed with "CSV ", ASCII-encoded, which turns non-ASCII
                // characters into '?', and then base64-encoded. A missing file yields an empty
                // response body.
                string res = "";
                string pathe = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/TMP_" + sCodeNo + "_" + get_REMOTE_ADDR());
                string fileNamee = Path.Combine(pathe, sCodeNo + "_tmp_note.csv");
                if (System.IO.File.Exists(fileNamee))
                {
                    string ill = "CSV " + System.IO.File.ReadAllText(fileNamee);
                    byte[] plainTextBytes = System.Text.Encoding.ASCII.GetBytes(ill);
                    res = System.Convert.ToBase64String(plainTextBytes);
                }
                else
                    res = "";
                // Response.End stops page processing after the text is written, so nothing else is
                // rendered into the body.
                Response.Clear();
                Response.Write(res);
                Response.End();
            }
            return;
        }
        if (action == "turnovercompositiondealer")
        {
            executeExport();
            return;
        }
        if (action == "PrintHSNWisetaxpaid")
        {
            PrintHSNWisetaxpaid();
            return;
        }
        if (action == "PrintGSTservicecodewise")
        {
            PrintGSTservicecodewise();
            return;
        }
        if (action == "PrintDetailsofZeroratedsupplies")
        {
            PrintDetailsofZeroratedsupplies();
            return;
        }
        if (action == "PrintHSN_service")
        {
            PrintHSNWisetaxpaid_Service();
            return;
        }
        if (action == "GSTR2BNewLayout")
        {
            print_GSTR2BNewLayout();
            return;
        }
        if (action == "BuLkDirect")
        {
            print_BuLkDirect();
            return;
        }
        if (action == "BulkAdhar")
        {
            print_BulkAdhar();
            return;
        }
        if (action == "BulkRegInfo")
        {
            print_BulkRegInfo();
            return;
        }
        if (action == "printeinvenable" || action == "printeinvenable_bulk")
        {
            printeinvenable();
            return;
        }
        if (action == "ledgerreport")
        {
            print_ledgerreport();
            return;
        }
        if (action == "gstr1latefessrep")
            gstr1latefessrep();
    }

    /// <summary>
    /// Draws the four outer edges and the inner vertical lines of the block but no inner horizontal
    /// lines. Callers therefore call it one row at a time to get a full grid.
    /// </summary>
    private void setXlBorderLine(ref IWorkbook book, Int32 sheetno, Int32 startRow, Int32 endrow, Int32 startcol, Int32 endcol)
    {
        book.Worksheets[sheetno].Cells[startRow, startcol, endrow, endcol].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startRow, startcol, endrow, endcol].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startRow, startcol, endrow, endcol].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startRow, startcol, endrow, endcol].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[startRow, startcol, endrow, endcol].Borders[XlBordersIndex.xlInsideVertical].LineStyle = XlLineStyle.xlContinuous;
    }
    /// <summary>
    /// Request body records are split on '^' and fields on '~'. Field 0 is a two-digit month code,
    /// 1 is CGST, 2 is SGST, 4 goes to Delay Days, 6 to Due date, 7 to Date of filing, and 8 is the
    /// amount deposited.
    /// </summary>
    private void gstr1latefessrep()
    {
        string body = string.Empty;
        int fYear = 0, sYear = 0;
        Dictionary<string, string> dict = new Dictionary<string, string>();

        using (var inputStream = new StreamReader(Request.InputStream))
        {
            body = inputStream.ReadToEnd();
        }

        // A missing "year" parameter throws on ToString; a non-numeric one leaves fYear at 0.
        int.TryParse(QueryParams["year"].ToString(), out fYear);
        sYear = fYear + 1;
        // Maps each month code to a label. Jan to Mar take the following year, so year=2023 gives
        // "04" → "Apr 2023" and "01" → "Jan 2024".
        string ss = "04,05,06,07,08,09,10,11,12,01,02,03";
        string[] monthDsp = ss.Split(',');

        string ss1 = "Apr,May,June,Jul,Aug,Sep,Oct,Nov,Dec,Jan,Feb,Mar";
        string[] monthName = ss1.Split(',');
        for (int i = 0; i < monthDsp.Length; i++)
        {
            if (monthDsp[i] == "01" || monthDsp[i] == "02" || monthDsp[i] == "03")
                dict.Add(monthDsp[i], monthName[i] + " " + sYear.ToString());
            else
                dict.Add(monthDsp[i], monthName[i] + " " + fYear.ToString());
        }
        string[] arr = body.Split('^');

        IWorkbook book = Factory.CreateWorkbook();
        if (book != null)
        {

            book.Worksheets.Add();
            string toprint = "A1";
            int sheetnuma = 1;
            book.Worksheets[sheetnuma].Name = "GSTR1 LateFess Report";
            string data2 = "";

            // Party name goes in row 1 and the title in row 2, each merged across the eight report
            // columns.
            string name = new GSTREFiling.GSTR9CComman().GetPrintablePartyName(sCodeNo, fYear);

            data2 = name;

            book.Worksheets[sheetnuma].Cells.Font.Name = "Arial";
            book.Worksheets[sheetnuma].Cells.Font.Size = 10;
            book.Worksheets[sheetnuma].Cells[toprint].Value = data2;
            book.Worksheets[sheetnuma].Cells[toprint].Font.Bold = true;
            Int32 Row = 1;
            Int32 MstForCol = 8;



            book.Worksheets[sheetnuma].Range[1, 1, 1, MstForCol].Merge();

            // sYear - 2000 gives the two-digit end year, so 2023 prints as "2023-24".
            data2 = "GSTR1 Late Fess Report for F.Y.= " + fYear.ToString() + "-" + (sYear - 2000).ToString();
            toprint = "A2";
            book.Worksheets[sheetnuma].Cells.Font.Name = "Arial";
            book.Worksheets[sheetnuma].Cells.Font.Size = 10;
            book.Worksheets[sheetnuma].Cells[toprint].Value = data2;
            book.Worksheets[sheetnuma].Cells[toprint].Font.Bold = true;
            book.Worksheets[sheetnuma].Range[2, 1, 2, MstForCol].Merge();

            book.Worksheets[sheetnuma].Cells[1, 1, 2, MstForCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // Rows 1 and 2 hold the titles, so the table headings start at row 3.
            Row++; Row++;
            Int32 disp_from = Row;
            // The heading spans two rows. On the first, "Late Fess" is merged over columns 5 and
            // 6. The second row names those columns CGST and SGST, and columns 1–4, 7 and 8 are
            // merged vertically so each label covers both rows.
            set_TableHeading2(ref book, ref Row, sheetnuma, "Month~Date of filing~Due date~Delay Days~Late Fess~Late Fess~Late Fess Deposited~Total Balance Due", "15~15~15~15~20~20~20~20");
            book.Worksheets[sheetnuma].Range[Row, 5, Row, 6].Merge();
            book.Worksheets[sheetnuma].Range[Row, 5, Row, 6].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            setXlBorderLine(ref book, sheetnuma, Row, Row, 1, MstForCol);
            Row++;
            set_TableHeading2(ref book, ref Row, sheetnuma, "Month~Date of filing~Due date~Delay Days~CGST~SGST~Late Fess Deposited~Total Balance Due", "15~15~15~15~20~20~20~20");
            book.Worksheets[sheetnuma].Range[Row - 1, 1, Row, 1].Merge();
            book.Worksheets[sheetnuma].Range[Row - 1, 2, Row, 2].Merge();
            book.Worksheets[sheetnuma].Range[Row - 1, 3, Row, 3].Merge();
            book.Worksheets[sheetnuma].Range[Row - 1, 4, Row, 4].Merge();
            book.Worksheets[sheetnuma].Range[Row - 1, 7, Row, 7].Merge();
            book.Worksheets[sheetnuma].Range[Row - 1, 8, Row, 8].Merge();
            book.Worksheets[sheetnuma].Cells[Row - 1, 1, Row, MstForCol].VerticalAlignment = XlVAlign.xlVAlignCenter;
            setXlBorderLine(ref book, sheetnuma, Row, Row, 1, MstForCol);
            book.Worksheets[sheetnuma].Cells[disp_from, 1, Row, MstForCol].HorizontalAlignment = XlHAlign.xlHAlignCenter;
            Row++;

            decimal totFess = 0, cgst = 0, sgst = 0, deposited = 0, totSgst = 0, totdeposited = 0, totbalance = 0, tff = 0;

            totFess = 0;
            cgst = 0;
            sgst = 0;
            totdeposited = 0; totbalance = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                // Each record needs at least nine fields; a shorter record throws when indexed.
                string[] arr1 = arr[i].Split('~');
                string Rr = arr1[0];
                string SS = arr1[1]; //CGST
                string TT = arr1[2]; // SGST
                string RR = arr1[4];
                string risk_classifications = arr1[6];
                string show_label = arr1[7];
                string last_updated_on = arr1[8];

                // An unparsable amount counts as 0 in the arithmetic, but the cells show the raw
                // strings SS, TT and last_updated_on, not the parsed values.
                decimal.TryParse(SS, out cgst);
                decimal.TryParse(TT, out sgst);
                decimal.TryParse(last_updated_on, out deposited);
                // Row balance: CGST 500 + SGST 500 − deposited 200 = 800.
                tff = cgst + sgst - deposited;

                totFess += cgst;
                totSgst += sgst;
                totdeposited += deposited;
                string month = "";
                // An unknown month code leaves month null, which concatenates as empty text in the
                // Month column.
                dict.TryGetValue(Rr, out month);
                set_TableData2(ref book, ref Row, sheetnuma, month + "~" + show_label + "~" + risk_classifications + "~" + RR + "~" + SS + "~" + TT + "~" + last_updated_on + "~" + tff.ToString(), "S~S~S~N~N~N~N~N", false);
                setXlBorderLine(ref book, sheetnuma, Row, Row, 1, MstForCol);
                Row++;
            }
            // Computed from the column totals, so it equals the sum of the row balances.
            totbalance = totFess + totSgst - totdeposited;
            // The total row leaves the first three columns blank, puts "Total" in column 4, and
            // passes true as the last argument, unlike the data rows.
            set_TableData2(ref book, ref Row, sheetnuma, "~~~Total~" + totFess.ToString() + "~" + totSgst.ToString() + "~" + totdeposited.ToString() + "~" + totbalance.ToString(), "S~S~S~N~N~N~N~N", true);
            setXlBorderLine(ref book, sheetnuma, Row, Row, 1, MstForCol);
        }
        // Saved in Excel 97-2003 (.xls) format to a memory stream, then copied into a byte array
        // of the stream's length.
        Stream MyStream1 = new MemoryStream();
        book.SaveAs(MyStream1, XlFileFormat.xlExcel8);
        Byte[] buffer = new byte[MyStream1.Length];
        MyStream1.Position = 0;
        MyStream1.Read(buffer, 0, (Int32)MyStream1.Length);
        MyStream1.Close();
        NameValueCollection qs = new NameValueCollection(Request.Params);
        // The same base64 text fills the hidden field, the Session entries and the response body.
        // Response.End sends only that text to the caller.
        hdnExcelData.Value = Convert.ToBase64String(buffer);
        Session["sFilename"] = "clt.xls";
        Session["sXLVal"] = "ExcelReport";
        Session["ExcelExcel"] = buffer;
        Session["sRtfVal"] = hdnExcelData.Value;
        Response.Clear();
        Response.Write(hdnExcelData.Value);
        Response.End();
    }
}
