/*
 * Builds GSTR-9A annual return workbooks, plus a B2B SEZ state-rate workbook, and sends them back
 * in the response. print_GSTR9A copies a template workbook to a temporary file for the session,
 * opens it, and passes the same workbook and data set to five sheet writers in a fixed order. Each
 * writer fills a header block, then finds detail rows by their pdesc or mst_id code and writes
 * their amounts into fixed cells. The fields totalTurn13, totalCentralTax13 and totalStateTax13
 * are shared state: the 6C rows add to them on sheet 2, and the sheet 4 writer adjusts and prints
 * them. The finished workbook becomes bytes, which are kept in session and written out as Base64
 * text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NativeExcel;
using GstReporting;
using EvraNia;
using System.IO;

public partial class BrineVik_GSTR1_excelFile2 : System.Web.UI.Page
{
    /// <summary>
    /// Produces the GSTR-9A workbook for the client code held in Session["GstCodeNo"] and the year
    /// in the AssYear query string. If either value is missing, ToString on null throws before any
    /// file work starts. Convert.ToInt16 throws OverflowException for a year outside the short
    /// range. The method either ends the response with the Base64 workbook or ends it with the E01
    /// message.
    /// </summary>
    private void print_GSTR9A()
    {
        string userMsg = "";
        string codeNo = Session["GstCodeNo"].ToString();
        int assYear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());

        // The first table of dsGSTR9A is the header source that every sheet writer reads for
        // GSTIN, legal name and trade name. ds supplies the detail rows that the writers look up
        // by pdesc and mst_id.
        DataSet dsGSTR9A = GetPinfoData(codeNo, assYear);

        DataSet ds = GetDetailsGSTR9A(codeNo, assYear.ToString());
        // This empty workbook is replaced when the template copy is opened below. Only the
        // template's sheets, layout and fixed text reach the output.
        IWorkbook book = Factory.CreateWorkbook();


        string excelFilePath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/Format/GST9A_annual.xls");

        // The temporary name includes the session ID, so concurrent sessions each get their own
        // copy. The shared template at excelFilePath is never opened for writing.
        string TempFile = System.IO.Path.Combine(this.tempPath, "tmp_" + System.Web.HttpContext.Current.Session.SessionID.ToString() + "_GST9A_annual.xls");

        if (System.IO.File.Exists(TempFile))

        {

            // File.Delete refuses a read-only file, so the attributes are reset to Normal first.
            // The Copy below also passes overwrite true as a second guard.
            System.IO.File.SetAttributes(TempFile, System.IO.FileAttributes.Normal);

            System.IO.File.Delete(TempFile);

        }

        System.IO.File.Copy(excelFilePath, TempFile, true);



        // Every later cell write goes to this copy. The sheet indexes 1 to 5 used by the writers
        // refer to the template's own sheets.
        book = Factory.OpenWorkbook(TempFile);



        #region GSTR9
        // With no header row, no sheet is written and the response carries only the E01 message.
        if (dsGSTR9A.Tables[0].Rows.Count > 0 )
        {
            // print main part
            EvraNia.Coffice coffice = new EvraNia.Coffice();


            // The client is looked up by the "Name" column. The resulting name is passed to each
            // sheet writer as its extrapara argument.
            DataRow drClient = coffice.GetClientDetailDro("Name", codeNo, 0);
            string clientName = drClient["Name"].ToString();
         
            DataTable dt = ds.Tables[0];
            // A copy is required because a DataTable can belong to only one DataSet at a time. The
            // writers read Tables[0] as the header and Tables[1] as the detail table, so this step
            // relies on dsGSTR9A holding exactly one table before the add.
            dsGSTR9A.Tables.Add(dt.Copy());


            // The writers share the workbook and the running total fields, so their order matters.
            // POINT6 must run before POINT10: the 6C rows add to the totals that sheet 4 then
            // adjusts with 10A and 10C and prints in row 14.
            print_GSTR9APOINT1_xls(ref book, dsGSTR9A, assYear, clientName, codeNo);
            print_GSTR9APOINT6_xls(ref book, dsGSTR9A, assYear, clientName, codeNo);
            print_GSTR9APOINT9_xls(ref book, dsGSTR9A, assYear, clientName, codeNo);
            print_GSTR9APOINT10_xls(ref book, dsGSTR9A, assYear, clientName, codeNo);
            print_GSTR9APOINT15_xls(ref book, dsGSTR9A, assYear, clientName, codeNo);
        }
        else
        {
       
            userMsg = "E01 There is no record available to print";
            Response.Clear();
            Response.Write(userMsg);
            Response.End();
            return;

        }
        #endregion

        // book is always non-null at this point because OpenWorkbook assigned it above. This
        // branch is the normal exit path.
        if (book != null)

        {

            Stream fs = new MemoryStream();

            // The workbook is saved in Open XML format into memory. The stream is rewound before
            // the Read so the byte array is filled from the first byte.
            book.SaveAs(fs, XlFileFormat.xlOpenXMLWorkbook);



            byte[] by = new Byte[fs.Length];

            fs.Position = 0;

            fs.Read(by, 0, (int)fs.Length);

            fs.Close();

            // The same bytes are used three ways: as Base64 text in the hidden field, as that same
            // text in the response body, and as the raw array in Session["ExcelExcel"], stored
            // next to a file name and a report tag.
            hdnExcelData.Value = System.Convert.ToBase64String(by);



            Session["sFilename"] = "clt.xls";

            Session["sXLVal"] = "ExcelReport";

            Session["ExcelExcel"] = by;

            Response.Clear();

            Response.Write(hdnExcelData.Value);

            // Ending the response here keeps any page markup from being appended after the Base64
            // text.
            Response.End();

        }

    }

    /// <summary>
    /// Fills sheet index 3 with table 9. The header block gets GSTIN in B5, PAN name in D5, trade
    /// name in F5, the year range in B6 and today's date in F7. The 9A row then goes into column C
    /// and the 9B row into column E through print_GSTR9A_Point9.
    /// </summary>
    public void print_GSTR9APOINT9_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        int sheetno = 3;
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];

        string CLRCGst = "", CLRCPan = "", CLRCTradename = "";
        string clientName = "", networth = "";
        // For AssYear 2018 this gives "2018-2019".
        string fromPeriodId = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        // With no header row, the three identity cells are still written, as empty strings.
        if (dt.Rows.Count > 0)
        {
            CLRCGst = dt.Rows[0]["GSTIN"].ToString();
            CLRCPan = dt.Rows[0]["LegalNamePAN"].ToString();
            CLRCTradename = dt.Rows[0]["TradeName"].ToString();
        }
        string rrr = "B5";

        book.Worksheets[sheetno].Cells[rrr].Value = CLRCGst;
        rrr = "D5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCPan;
        rrr = "F5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCTradename;
        rrr = "B6"; book.Worksheets[sheetno].Cells[rrr].Value = fromPeriodId;
        // print filling date
        rrr = "F7";
        // The server's current date is used in dd/MM/yyyy form, not any date taken from the data.
        book.Worksheets[sheetno].Cells[rrr].Value = DateTime.Today.ToString("dd/MM/yyyy");


        // networth and clientName still hold empty strings here, so D7 and B7 are written as
        // empty.
        rrr = "D7"; book.Worksheets[sheetno].Cells[rrr].Value = networth;
        rrr = "B7"; book.Worksheets[sheetno].Cells[rrr].Value = clientName;
        // print_GSTR9A_Point9 chooses the column from pdesc alone: 9A goes to column C and any
        // other code to column E. Both calls therefore fill the same rows side by side.
        print_GSTR9A_Point9(ref book, 11, sheetno, dtGSTR9, "9A", "9", "Payable");
        print_GSTR9A_Point9(ref book, 11, sheetno, dtGSTR9, "9B", "9", "Paid");

    }

    /// <summary>
    /// Fills sheet index 4 with tables 10 and 14. Rows 10 to 13 take the entries stored under pdesc
    /// '10' to '13', and row 14 prints the running totals. Rows 18 to 22 take the 14A and 14B tax,
    /// cess and interest amounts in columns C and E.
    /// </summary>
    public void print_GSTR9APOINT10_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        int sheetno = 4;
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];

        string CLRCGst = "", CLRCPan = "", CLRCTradename = "";
        string clientName = "", networth = "";
        string fromPeriodId = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        if (dt.Rows.Count > 0)
        {
            CLRCGst = dt.Rows[0]["GSTIN"].ToString();
            CLRCPan = dt.Rows[0]["LegalNamePAN"].ToString();
            CLRCTradename = dt.Rows[0]["TradeName"].ToString();
        }
        string rrr = "B5";

        book.Worksheets[sheetno].Cells[rrr].Value = CLRCGst;
        rrr = "D5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCPan;
        rrr = "F5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCTradename;
        rrr = "B6"; book.Worksheets[sheetno].Cells[rrr].Value = fromPeriodId;
        // print filling date
        rrr = "F7";
        book.Worksheets[sheetno].Cells[rrr].Value = DateTime.Today.ToString("dd/MM/yyyy");


        rrr = "D7"; book.Worksheets[sheetno].Cells[rrr].Value = networth;
        rrr = "B7"; book.Worksheets[sheetno].Cells[rrr].Value = clientName;

        #region GSTR9A Point 10 & 15

        // These are scratch values. Each block reads only the first matching row, and a missing
        // row leaves that block's cells as the template has them.
        decimal turn = 0; decimal camt = 0; decimal samt = 0, iamt = 0, csamt = 0;
        decimal interest = 0;

        DataRow[] drGstr9a = null;
        //point 10A
        drGstr9a = dtGSTR9.Select("pdesc='10'", "");
        // k is the sheet row and each later block advances it by one. So pdesc '10' lands on row
        // 10, '11' on row 11, '12' on row 12 and '13' on row 13.
        int k = 10;

        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            turn = CDec(drGstr9a[0]["trnovr"].ToString());
            // Turnover, central tax and state tax from this row are added on top of whatever 6C
            // contributed on sheet 2.
            totalTurn13 += turn;
            book.Worksheets[sheetno].Cells[rrr].Value = turn;
            rrr = "D" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            totalCentralTax13 += camt;
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "E" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            totalStateTax13 += samt;
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
        }
        //point 10B
        drGstr9a = dtGSTR9.Select("pdesc='11'", "");
        // This entry fills five columns, C to G, and does not change the running totals.
        k++;

        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            turn = CDec(drGstr9a[0]["trnovr"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = turn;
            rrr = "D" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "E" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "F" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "G" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //point 10C
        drGstr9a = dtGSTR9.Select("pdesc='12'", "");
        k++;

        // This is the only entry that lowers the totals. Worked example: with the fields at zero
        // before the run, 6C turnover 1000, then 10A turnover 200, then 10C turnover 50, gives C14
        // = 1000 + 200 - 50 = 950. The tax columns follow the same steps.
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            turn = CDec(drGstr9a[0]["trnovr"].ToString());
            // total of turnover is diducted
            totalTurn13 -= turn;
            book.Worksheets[sheetno].Cells[rrr].Value = turn;
            rrr = "D" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            // total of CGST is diducted
            totalCentralTax13 -= camt;
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "E" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            // total of SGST is diducted 
            totalStateTax13 -= samt;
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
        }

        //point 10D
        drGstr9a = dtGSTR9.Select("pdesc='13'", "");
        k++;

        // Like pdesc '11', this row is printed across five columns but does not touch the totals.
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            turn = CDec(drGstr9a[0]["trnovr"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = turn;
            rrr = "D" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "E" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "F" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "G" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //total other variations for point 10

        rrr = "C14"; book.Worksheets[sheetno].Cells[rrr].Value = totalTurn13;
        rrr = "D14";
        if (drGstr9a.Length > 0)
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
        // Row 14 covers only turnover, central tax and state tax, since only these three have
        // running fields.
        book.Worksheets[sheetno].Cells[rrr].Value = totalCentralTax13;
        rrr = "E14";
        book.Worksheets[sheetno].Cells[rrr].Value = totalStateTax13;

        #endregion

        // point 14 A and B

        drGstr9a = dtGSTR9.Select("pdesc='14A'", "");
        // 14A goes down column C, one amount per row: integrated tax in row 18, central tax in 19,
        // state tax in 20, cess in 21 and interest in 22.
        if (drGstr9a.Length > 0)
        {
            rrr = "C18";
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "C19";
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "C20";
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "C21";
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
            rrr = "C22";
            interest = CDec(drGstr9a[0]["interest"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = interest;
        }

        #region GSTR9A Point 14B
        drGstr9a = dtGSTR9.Select("pdesc='14B'", "");
        // 14B uses the same rows in column E, so the two entries sit side by side.
        if (drGstr9a.Length > 0)
        {
            rrr = "E18";
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "E19";
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "E20";
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E21";
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
            rrr = "E22";
            interest = CDec(drGstr9a[0]["interest"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = interest;

        }
        #endregion
    }

    /// <summary>
    /// Fills sheet index 5 with tables 15, 16 and 17 using the same header block as the other
    /// sheets. Each entry is found by its pdesc code and only its first row is used. A missing
    /// entry writes nothing, so the template's content stays in those cells.
    /// </summary>
    public void print_GSTR9APOINT15_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        int sheetno = 5;
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];

        string CLRCGst = "", CLRCPan = "", CLRCTradename = "";
        string clientName = "", networth = "";
        string fromPeriodId = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        if (dt.Rows.Count > 0)
        {
            CLRCGst = dt.Rows[0]["GSTIN"].ToString();
            CLRCPan = dt.Rows[0]["LegalNamePAN"].ToString();
            CLRCTradename = dt.Rows[0]["TradeName"].ToString();
        }
        string rrr = "B5";

        book.Worksheets[sheetno].Cells[rrr].Value = CLRCGst;
        rrr = "D5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCPan;
        rrr = "F5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCTradename;
        rrr = "B6"; book.Worksheets[sheetno].Cells[rrr].Value = fromPeriodId;
        // print filling date
        rrr = "F7";
        book.Worksheets[sheetno].Cells[rrr].Value = DateTime.Today.ToString("dd/MM/yyyy");


        rrr = "D7"; book.Worksheets[sheetno].Cells[rrr].Value = networth;
        rrr = "B7"; book.Worksheets[sheetno].Cells[rrr].Value = clientName;

        #region GSTR9A Point 15
        decimal camt = 0; decimal samt = 0, iamt = 0, csamt = 0;
        decimal interest = 0; decimal latefees = 0, penalty = 0;

        DataRow[] drGstr9a = null;
        //point 15(A)
        drGstr9a = dtGSTR9.Select("pdesc='15A'", "");
        // 15A to 15G map to rows 11 to 17 in that order. k advances once per block whether or not
        // a row is found, so a missing entry never shifts the entries after it.
        int k = 11;

        if (drGstr9a.Length > 0)
        {

            // For 15A to 15D, only the four tax columns are filled: central in C, state in D,
            // integrated in E and cess in F.
            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //point 15(B)
        drGstr9a = dtGSTR9.Select("pdesc='15B'", "");
        k++;

        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //point 15(C)
        drGstr9a = dtGSTR9.Select("pdesc='15C'", "");
        k++;

        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //point 15(D)
        drGstr9a = dtGSTR9.Select("pdesc='15D'", "");
        k++;
        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
        }
        //point 15(E)
        drGstr9a = dtGSTR9.Select("pdesc='15E'", "");
        k++;
        // 15E to 15G also carry interest, penalty and late fees, in columns G, H and I.
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
            rrr = "G" + k.ToString();
            interest = CDec(drGstr9a[0]["interest"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = interest;
            rrr = "H" + k.ToString();
            penalty = CDec(drGstr9a[0]["penalty"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = penalty;
            rrr = "I" + k.ToString();
            latefees = CDec(drGstr9a[0]["latefees"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = latefees;
        }
        //point 15(F)
        drGstr9a = dtGSTR9.Select("pdesc='15F'", "");
        k++;
        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
            rrr = "G" + k.ToString();
            interest = CDec(drGstr9a[0]["interest"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = interest;
            rrr = "H" + k.ToString();
            penalty = CDec(drGstr9a[0]["penalty"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = penalty;
            rrr = "I" + k.ToString();
            latefees = CDec(drGstr9a[0]["latefees"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = latefees;

        }
        //point 15(G)
        drGstr9a = dtGSTR9.Select("pdesc='15G'", "");
        k++;
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;
            rrr = "G" + k.ToString();
            interest = CDec(drGstr9a[0]["interest"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = interest;
            rrr = "H" + k.ToString();
            penalty = CDec(drGstr9a[0]["penalty"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = penalty;
            rrr = "I" + k.ToString();
            latefees = CDec(drGstr9a[0]["latefees"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = latefees;
        }


        #region 16

        // *   Table 16 
        k = 21;
        // Table 16 restarts at row 21: 16A goes on row 21 and 16B on row 22, with the same four
        // tax columns as 15A.
        drGstr9a = dtGSTR9.Select("pdesc='16A'", "");
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;

        }

        //point 16(B)
        drGstr9a = dtGSTR9.Select("pdesc='16B'", "");
        k++;
        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;
            rrr = "E" + k.ToString();
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = iamt;
            rrr = "F" + k.ToString();
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = csamt;

        }
        #endregion
        #region 17
        //Table 17 
        drGstr9a = dtGSTR9.Select("pdesc='17A'", "");
        // Table 17 starts at row 26. 17A and 17B fill only central and state tax, in columns C and
        // D of rows 26 and 27.
        k = 26;
        if (drGstr9a.Length > 0)
        {
            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;


        }
        //17(B)
        drGstr9a = dtGSTR9.Select("pdesc='17B'", "");
        k++;
        if (drGstr9a.Length > 0)
        {

            rrr = "C" + k.ToString();
            camt = CDec(drGstr9a[0]["camt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = camt;
            rrr = "D" + k.ToString();
            samt = CDec(drGstr9a[0]["samt"].ToString());
            book.Worksheets[sheetno].Cells[rrr].Value = samt;

        }

        #endregion
        #endregion

    }


    /// <summary>
    /// Writes one table 9 entry as a single column, reading the first row that matches pdesc. Rows
    /// 10, 11, 12, 14, 15 and 16 receive integrated tax, central tax, state tax, interest, late
    /// fees and penalty; row 13 is not written. With no match every amount stays zero, and the
    /// zeros are still written.
    /// </summary>
    private void print_GSTR9A_Point9(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal turn = 0; decimal camt = 0; decimal samt = 0, iamt = 0, csamt = 0; decimal rt = 0;
        decimal interest = 0; decimal latefees = 0, penalty = 0;
        DataRow[] drGstr9a = null;
        drGstr9a = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
        if (drGstr9a.Length > 0)
        {
            turn = CDec(drGstr9a[0]["txval"].ToString());
            camt = CDec(drGstr9a[0]["camt"].ToString());
            samt = CDec(drGstr9a[0]["samt"].ToString());
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            turn = CDec(drGstr9a[0]["trnovr"].ToString());
            rt = CDec(drGstr9a[0]["rt"].ToString());
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
            interest = CDec(drGstr9a[0]["interest"].ToString());
            latefees = CDec(drGstr9a[0]["latefees"].ToString());
            penalty = CDec(drGstr9a[0]["penalty"].ToString());
        }
        string x1 = "";
        // Only the exact code 9A selects column C. 9B and any other code go to column E.
        if (pdesc == "9A")
            x1 = "C";
        else x1 = "E";
        string cell = x1 + "10";

        book.Worksheets[sheetno].Cells[cell].Value = iamt;

        cell = x1 + "11";
        book.Worksheets[sheetno].Cells[cell].Value = camt;

        cell = x1 + "12";
        book.Worksheets[sheetno].Cells[cell].Value = samt;

        cell = x1 + "14";
        book.Worksheets[sheetno].Cells[cell].Value = interest;

        cell = x1 + "15";
        book.Worksheets[sheetno].Cells[cell].Value = latefees;

        cell = x1 + "16";
        book.Worksheets[sheetno].Cells[cell].Value = penalty;

    }

    /// <summary>
    /// Fills sheet index 2 with tables 6, 7 and 8 using the shared header block. 6A starts at row
    /// 11, 6B at row 14 and 6C at row 15. 7A to 7D fill rows 19 to 22, and 8A and 8B fill rows 25
    /// and 26.
    /// </summary>
    public void print_GSTR9APOINT6_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        int sheetno = 2;
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];

        string CLRCGst = "", CLRCPan = "", CLRCTradename = "";
        string clientName = "", networth = "";
        string fromPeriodId = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);
        if (dt.Rows.Count > 0)
        {
            CLRCGst = dt.Rows[0]["GSTIN"].ToString();
            CLRCPan = dt.Rows[0]["LegalNamePAN"].ToString();
            CLRCTradename = dt.Rows[0]["TradeName"].ToString();
        }
        string rrr = "B5";

        book.Worksheets[sheetno].Cells[rrr].Value = CLRCGst;
        rrr = "D5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCPan;
        rrr = "F5"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCTradename;
        rrr = "B6"; book.Worksheets[sheetno].Cells[rrr].Value = fromPeriodId;
        // print filling date
        rrr = "F7";
        book.Worksheets[sheetno].Cells[rrr].Value = DateTime.Today.ToString("dd/MM/yyyy");


        rrr = "D7"; book.Worksheets[sheetno].Cells[rrr].Value = networth;
        rrr = "B7"; book.Worksheets[sheetno].Cells[rrr].Value = clientName;
        // print_GSTR9A_Point6 writes one sheet row per matching row, so 6A can spill downward. The
        // layout leaves room for three 6A rows, 11 to 13. A fourth would land on row 14 and be
        // overwritten when 6B is written.
        print_GSTR9A_Point6(ref book, 11, sheetno, dtGSTR9, "6A", "A", "Taxable");
        print_GSTR9A_Point6(ref book, 14, sheetno, dtGSTR9, "6B", "B", "Exempted, Nil-rated");
        // The 6C rows also feed the shared totals that sheet 4 prints, which is why this writer
        // runs before print_GSTR9APOINT10_xls.
        print_GSTR9A_Point6(ref book, 15, sheetno, dtGSTR9, "6C", "C", "Total");

        #region GSTR9-point 7
        print_GSTR9A_Point7(ref book, 19, sheetno, dtGSTR9, "7A", "A", "Inward supplies liable to reverse charge received from registered persons");
        print_GSTR9A_Point7(ref book, 20, sheetno, dtGSTR9, "7B", "B", "Inward supplies liable to reverse charge received from unregistered persons");
        print_GSTR9A_Point7(ref book, 21, sheetno, dtGSTR9, "7C", "C", "Import of services");
        print_GSTR9A_Point7(ref book, 22, sheetno, dtGSTR9, "7D", "D", "Net Tax Payable on (A), (B) and (C) above");
        #endregion
        print_GSTR9A_Point7(ref book, 25, sheetno, dtGSTR9, "8A", "A", "Inward supplies from registered persons (other than 7A above)");
        print_GSTR9A_Point7(ref book, 26, sheetno, dtGSTR9, "8B", "B", "Import of Goods");

    }

    /// <summary>
    /// Writes one table 7 or 8 entry on row rrr: taxable value in C, central and state tax in D and
    /// E, integrated tax in F and cess in G. Only the first matching row is read. With no match,
    /// zeros are written to every column the entry uses.
    /// </summary>
    private void print_GSTR9A_Point7(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        decimal turn = 0; decimal camt = 0; decimal samt = 0, iamt = 0, csamt = 0; decimal rt = 0;
        DataRow[] drGstr9a = null;
        drGstr9a = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
        if (drGstr9a.Length > 0)
        {
            turn = CDec(drGstr9a[0]["txval"].ToString());
            camt = CDec(drGstr9a[0]["camt"].ToString());
            samt = CDec(drGstr9a[0]["samt"].ToString());
            iamt = CDec(drGstr9a[0]["iamt"].ToString());
            CDec(drGstr9a[0]["trnovr"].ToString());
            rt = CDec(drGstr9a[0]["rt"].ToString());
            csamt = CDec(drGstr9a[0]["csamt"].ToString());
        }
        string x1 = "C";
        x1 = x1 + rrr;
        book.Worksheets[sheetno].Cells[x1].Value = turn;


        // 7C and 8B skip central and state tax, so D and E on those rows keep their template
        // content.
        if (pdesc != "7C" && pdesc != "8B") {
            x1 = "d";
            x1 = x1 + rrr;
            book.Worksheets[sheetno].Cells[x1].Value = camt;

            x1 = "e";
            x1 = x1 + rrr;
            book.Worksheets[sheetno].Cells[x1].Value = samt;
        }
        x1 = "f";
        x1 = x1 + rrr;
        book.Worksheets[sheetno].Cells[x1].Value = iamt;

        x1 = "g";
        x1 = x1 + rrr;
        book.Worksheets[sheetno].Cells[x1].Value = csamt;

    }
    /// <summary>
    /// Writes every row that matches pdesc, one sheet row each, starting at rrr: turnover in C,
    /// rate in D, central tax in E and state tax in F. With no match nothing is written, and the
    /// template rows stay as they were.
    /// </summary>
    private void print_GSTR9A_Point6(ref IWorkbook book, int rrr, int sheetno, DataTable dtGSTR9, string pdesc, string z1, string z2)
    {
        string x1 = "";
        GstReporting.clspcommon gstcomm = new GstReporting.clspcommon();
        decimal turn = 0; decimal camt = 0; decimal samt = 0, iamt = 0, csamt = 0; decimal rt = 0;
        DataRow[] drGstr9a = null;
        drGstr9a = dtGSTR9.Select("pdesc='" + pdesc + "'", "");
        if (drGstr9a.Length > 0)
        {
            for (int k = 0; k < drGstr9a.Length; k++)
            {
                turn = CDec(drGstr9a[k]["txval"].ToString());
                camt = CDec(drGstr9a[k]["camt"].ToString());
                samt = CDec(drGstr9a[k]["samt"].ToString());
                iamt = CDec(drGstr9a[k]["iamt"].ToString());
                turn = CDec(drGstr9a[k]["trnovr"].ToString());
                rt = CDec(drGstr9a[k]["rt"].ToString());
                csamt = CDec(drGstr9a[k]["csamt"].ToString());

                if (k > 0)
                {
                    z1 = "";
                    z2 = "";
                }
                x1 = "C";
                x1 = x1 + rrr;
                book.Worksheets[sheetno].Cells[x1].Value = turn;
                // For 6C, each row's turnover, central tax and state tax are added to the shared
                // fields that sheet 4 later adjusts and prints. Integrated tax and cess are not
                // accumulated.
                if (pdesc == "6C")
                {
                    totalTurn13 += turn;
                    totalCentralTax13 += camt;
                    totalStateTax13 += samt;
                }
                // The 6C total line leaves column D, the rate column, as the template has it.
                if (pdesc != "6C")
                {
                    x1 = "D";
                    x1 = x1 + rrr;
                    book.Worksheets[sheetno].Cells[x1].Value = rt;
                }
                x1 = "E";
                x1 = x1 + rrr;
                book.Worksheets[sheetno].Cells[x1].Value = camt;

                x1 = "F";
                x1 = x1 + rrr;
                book.Worksheets[sheetno].Cells[x1].Value = samt;
                // This advances to the next sheet row. The caller's start row does not move
                // because rrr is passed by value, which is why print_GSTR9APOINT6_xls gives each
                // call an explicit start row.
                rrr++;
            }
        }
    }

    /// <summary>
    /// Fills sheet index 1, whose header runs down column C rather than using the B5 to F7 block of
    /// the other sheets. The cells are year range C6, GSTIN C7, PAN name C8, trade name C9 and
    /// today's date C13. It then writes the invoice date range from the mst_id 4 row and the
    /// turnover from the mst_id 5 row.
    /// </summary>
    public void print_GSTR9APOINT1_xls(ref IWorkbook book, DataSet ds, int AssYear, string extrapara, string codeno)
    {
        int sheetno = 1;
        DataTable dt = ds.Tables[0];
        DataTable dtGSTR9 = ds.Tables[1];

        string CLRCGst = "", CLRCPan = "", CLRCTradename = "";
        string clientName = "", networth = "";
        string fromPeriodId = AssYear.ToString() + "-" + Convert.ToString(AssYear + 1);

      
        if (dt.Rows.Count > 0)
        {
            CLRCGst = dt.Rows[0]["GSTIN"].ToString();
            CLRCPan = dt.Rows[0]["LegalNamePAN"].ToString();
            CLRCTradename = dt.Rows[0]["TradeName"].ToString();
        }
        string rrr = "C7"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCGst;
        rrr = "C8"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCPan;
        rrr = "C9"; book.Worksheets[sheetno].Cells[rrr].Value = CLRCTradename;
        rrr = "C6"; book.Worksheets[sheetno].Cells[rrr].Value = fromPeriodId;
        rrr = "C10"; book.Worksheets[sheetno].Cells[rrr].Value =  networth;
        rrr = "C11"; book.Worksheets[sheetno].Cells[rrr].Value =  clientName;

        // print filling date
        rrr = "C13";
        book.Worksheets[sheetno].Cells[rrr].Value = DateTime.Today.ToString("dd/MM/yyyy");



        DataRow[] drGstr9a = null;

        // mst_id is matched as a number, unlike the quoted pdesc codes, and only the first
        // matching row is used.
        drGstr9a = dtGSTR9.Select("mst_id=4", "");
        string invDateFrom = "", invDateTo = "";
        if (drGstr9a.Length > 0)
        {
            invDateFrom = drGstr9a[0]["datefrom"].ToString();
            invDateTo = drGstr9a[0]["dateto"].ToString();

        }



        // Without an mst_id 4 row, D14 and F14 get empty strings. When the row exists, the dates
        // are written as their ToString text rather than as date values.
        rrr = "D14"; book.Worksheets[sheetno].Cells[rrr].Value = invDateFrom;
        rrr = "F14"; book.Worksheets[sheetno].Cells[rrr].Value = invDateTo;


        decimal total = 0;

        drGstr9a = dtGSTR9.Select("mst_id=5", "");

        if (drGstr9a.Length > 0)
            total = CDec(drGstr9a[0]["trnovr"].ToString());

        rrr = "C16"; book.Worksheets[sheetno].Cells[rrr].Value = total;


    }

    /// <summary>
    /// Takes the client code from session and forwards it to GstFun with the year, the period range
    /// and the nature. A missing session key throws before GstFun is reached.
    /// </summary>
    private DataSet GetInvoiceStateRatewiseyearSEZ(int AssYear, string periodidfrom, string periodidto, string nature)
    {

        string codeno = Session["GstCodeNo"].ToString();
        GstFun gstfun = new GstFun();
        return gstfun.GetStateRateWiseYearSEZ(codeno, AssYear, periodidfrom, periodidto, nature);
    }

    /// <summary>
    /// Same pattern as the year-range variant, but for a single periodid.
    /// </summary>
    private DataSet GetInvoiceStateRatewiseSEZ(int AssYear, string periodid, string nature)
    {

        string codeno = Session["GstCodeNo"].ToString();
        GstFun gstfun = new GstFun();
        return gstfun.GetStateRateWiseSEZ(codeno, AssYear, periodid, nature);
    }

    /// <summary>
    /// Builds a B2B state- and rate-wise SEZ workbook from the AssYear and periodid query strings.
    /// It returns either Base64 text or a file download, depending on UtilInstal.
    /// </summary>
    private void ShowExcelB2BDateStatewiseSEZ()
    {
        int assyear = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        string periodid = Request.QueryString["periodid"].ToString();
        // The nature "b2b" selects the B2B figures for this one period.
        DataSet ds = GetInvoiceStateRatewiseSEZ(assyear, periodid, "b2b");
        IWorkbook book = Factory.CreateWorkbook();
        // With a null data set nothing is written or sent, and the request ends as a normal page.
        if (book != null && ds != null)
        {
            // The data set is drawn into sheet index 1 of the fresh workbook, which is then saved
            // to memory in the same way print_GSTR9A saves its workbook.
            ShowBtBStateRatewiseSEZ(ds, ref book, 1);

            Stream fs = new MemoryStream();
            book.SaveAs(fs, XlFileFormat.xlOpenXMLWorkbook);

            byte[] by = new Byte[fs.Length];
            fs.Position = 0;
            fs.Read(by, 0, (int)fs.Length);
            fs.Close();
            this.hdnExcelData.Value = System.Convert.ToBase64String(by);



            Session["sFilename"] = "clt.xls";
            Session["sXLVal"] = "ExcelReport";
            Session["ExcelExcel"] = by;
            // When UtilInstal is "1", the client receives Base64 text just as from print_GSTR9A.
            // Any other value sends the workbook as a file attachment named tmp1.xls.
            if (this.UtilInstal == "1")
            {

                Response.Clear();
                Response.Write(this.hdnExcelData.Value);
                Response.End();

            }
            else
            {
                string filename = "tmp1.xls";
                Response.Clear();
                Response.ContentType = "application/vnd.ms-excel";
                Response.AddHeader("Content-Type", "application/vnd.ms-excel");
                Response.AddHeader("Content-Disposition", "attachment;filename=" + filename);
                // This second save writes the workbook directly to the response stream rather than
                // reusing the byte array saved above.
                book.SaveAs(Response.OutputStream);
                Response.End();
            }

        }

    }


}
