/*
 * Builds GSTR-2B reconciliation Excel exports for one client and one counterparty, and holds small
 * helpers for mail errors, logging and supplier lookups. The two record-wise sheet writers read
 * year, period, ctin, cname and filter from QueryParams and rows from
 * Reconciliation_SummaryRecordWise. Each writes a title block, a frozen header row, then one
 * numbered row per distinct invid/period pair, filled from the first matching row whose source is
 * 'gstn'. print_xlaxFormat takes another route: it loads a spreadsheet assembly from the site root
 * through reflection and writes two DataTables to a session-named .xlsx under tempPath. If that
 * assembly file is missing, getNativeExcel2 fetches it first.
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
using GSTExtLib;
using System.Data.SqlClient;
using GstHandler;
using System.IO;

using NativeExcel;
using System.Data.OleDb;
using Excel = NativeExcel;
using EvraNia;

using System.Web.Script.Serialization;
using System.Net;
using GSTRJson;
using System.Net.Mail;
 
using System.Runtime.Remoting;

using System.Net.Mime;
using System.Runtime.Serialization;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;


public partial class BrineVik_GSTR1_excelFile_2B : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Downloads a zip archive to the site root and extracts one named entry beside it. If the
    /// archive fails its test or lacks the entry, nothing is written, and print_xlaxFormat's second
    /// existence check then throws.
    /// </summary>
    private void getNativeExcel2()
    {
      string download = "https://downloads.vendor.example/NativeExcel2.zip";
      string download_saveas = Server.MapPath("~/NativeExcel2.zip");
      string extract_filePath = Server.MapPath("~/NativeExcel2.d__");
      string extract_FileName = "NativeExcel2.d__";
        
      

        // DownloadFile blocks until the file is saved and overwrites any earlier copy at
        // download_saveas. Network or HTTP failures surface as exceptions to the caller.
        WebClient client = new WebClient();
        client.DownloadFile(download,
                            download_saveas);

        // unzip
        ZipFile zipFile = new ZipFile(download_saveas);

        // TestArchive(true) checks the entries' data as well as the headers, so a truncated
        // download is treated as invalid and skipped rather than partly extracted.
        bool zipValid = zipFile.TestArchive(true);
        if (zipValid)
        {
            // The second argument makes the name match ignore case. FindEntry returns -1 when no
            // entry has that name.
            int index = zipFile.FindEntry(extract_FileName, true);
            if (index != -1)
            {
                // FileMode.Create replaces any existing file at extract_filePath, so a rerun
                // writes a fresh copy rather than appending to an old one.
                using (FileStream streamWriter = File.Open(extract_filePath, FileMode.Create)) { 
                        ZipEntry item = zipFile.GetEntry(extract_FileName);
                        using (System.IO.Stream zipStream = zipFile.GetInputStream(item))
                        {
                            // Copies the decompressed entry into the target file through a
                            // 4096-byte buffer.
                            StreamUtils.Copy(zipStream, streamWriter, new byte[4096]);
                        }
                    }
                
            }
        }
    }

    /// <summary>
    /// Writes dtPrint to one new worksheet and dtPrintnote to a second, then saves the workbook to
    /// a per-session .xlsx path stored in the xlsxFormatpath field. All library access goes through
    /// reflection against the loaded assembly, so the names used here must exist on its types at
    /// run time.
    /// </summary>
    private void print_xlaxFormat(DataTable dtPrint, DataTable dtPrintnote)
    {
        string codeBase = Server.MapPath("~");
        codeBase = Path.Combine(codeBase, "NativeExcel2.d__");

        // The assembly file is fetched only when it is absent, so later calls reuse the copy
        // already extracted to the site root.
        if (!File.Exists(Server.MapPath("~/NativeExcel2.d__")))
            this.getNativeExcel2();

        // This second check is what reports a failed download or extraction, because
        // getNativeExcel2 returns without error in those cases.
        if (!File.Exists(Server.MapPath("~/NativeExcel2.d__")))
            throw new Exception("NativeExcel2.d__ file not found !");

        Assembly asm = Assembly.LoadFrom(codeBase);
        Type type = asm.GetType("NativeExcel.Factory");
        // GetUninitializedObject creates the Factory instance without running any constructor.
        // CreateWorkbook is then invoked on that instance.
        object objfact = FormatterServices.GetUninitializedObject(type);

        MethodInfo methodInfo = type.GetMethod("CreateWorkbook", Type.EmptyTypes);
        object objcreateworkbook = methodInfo.Invoke(objfact, null);

        object objWorksheets = objcreateworkbook.GetType().GetProperty("Worksheets").GetValue(objcreateworkbook, null);
        // Add is looked up with no parameters, and each call appends a worksheet to the workbook's
        // collection.
        MethodInfo addws = objWorksheets.GetType().GetMethod("Add", Type.EmptyTypes );
        object objws = addws.Invoke(objWorksheets, null);

        object objrange = objws.GetType().GetProperty("Range").GetValue(objws,null);

        // SetDataTable is resolved by its exact signature (DataTable, Boolean) and invoked with
        // the table and true.
        MethodInfo addRange = objrange.GetType().GetMethod("SetDataTable",       new Type[] { typeof(System.Data.DataTable), typeof(Boolean) });

        addRange.Invoke(objrange, new object[] { dtPrint, true });

        // add second worksheet
        MethodInfo addws2 = objWorksheets.GetType().GetMethod("Add", Type.EmptyTypes);
        object objws2 = addws2.Invoke(objWorksheets, null);

        object objrange2 = objws2.GetType().GetProperty("Range").GetValue(objws2, null);

        MethodInfo addRange2 = objrange2.GetType().GetMethod("SetDataTable", new Type[] { typeof(System.Data.DataTable), typeof(Boolean) });

        addRange2.Invoke(objrange2, new object[] { dtPrintnote, true });

        Type type2 = objcreateworkbook.GetType();
        MethodInfo methodSaveAs = null;
        
        // SaveAs is found by scanning the public methods for a name containing "SaveAs" with
        // exactly two parameters named Filename and FileFormat. The first such method wins. If
        // none matches, methodSaveAs stays null and the GetParameters call below throws.
        MethodInfo [] methodSaveAsAlllist = type2.GetMethods();
        foreach (MethodInfo mim in methodSaveAsAlllist)
        {
            if (mim.Name.Contains("SaveAs") && mim.GetParameters().Length == 2 )
                if ( mim.GetParameters()[0].Name == "Filename" && mim.GetParameters()[1].Name == "FileFormat")
                {
                     methodSaveAs = mim;
                     break;
                }                
        }
        
        // The file name is "tmp_" plus the session ID plus ".xlsx". Different sessions write
        // different files, while repeated exports in one session overwrite the same file.
        xlsxFormatpath = Path.Combine(tempPath, "tmp_" + HttpContext.Current.Session.SessionID.ToString() + ".xlsx");
        ParameterInfo[] parametersSaveAs = methodSaveAs.GetParameters();
        // Enum.GetValues returns the FileFormat enum's values sorted by underlying value, and the
        // element at index 3 of that array is passed as the format.
        Array enumValueArray = Enum.GetValues(parametersSaveAs[1].ParameterType);
        methodSaveAs.Invoke(objcreateworkbook, new object[]{xlsxFormatpath , enumValueArray.GetValue(3)});



    }


    /// <summary>
    /// Returns true only when the error text stored in Session["sMailSendingErr"] contains one of
    /// the two SMTP messages below. A missing or empty session value returns false.
    /// </summary>
    private bool check_mailerror()
    {
        bool resp;
        resp = false;
        string sc = "The SMTP server requires a secure connection or the client was not authenticated.";
        string sc1 = "Unable to connect to the remote server";

        string sm;
        sm = "";

        if (Session["sMailSendingErr"] != null)
            sm = Session["sMailSendingErr"].ToString();

        if (sm != "")
        {
            // IndexOf does a culture-sensitive, case-sensitive search, so the stored text must
            // contain the exact wording of either message.
            if (((sm.IndexOf(sc) >= 0)) || ((sm.IndexOf(sc1) >= 0)))
                resp = true;

        }
        return resp;

    }
    /// <summary>
    /// Builds a daily log file path under BrineVik/gstMailer_Log in the application root and
    /// creates the folder on first use. It needs a live HttpContext, so it fails outside a request.
    /// </summary>
    public static string LogFilePath
    {
        get
        {
            String basePath = System.Web.HttpContext.Current.Server.MapPath("~/");
            String privatePath = Path.Combine(basePath, "BrineVik");
            privatePath = Path.Combine(privatePath, "gstMailer_Log");
            if (!Directory.Exists(privatePath))
                Directory.CreateDirectory(privatePath);

            // The date part follows dd_MMM_yyyy, so each calendar day gets its own MailSentLog
            // file and all entries for that day append to it.
            return privatePath + @"\MailSentLog" + DateTime.Now.ToString("dd_MMM_yyyy") + ".txt";

        }
    }



    /// <summary>
    /// Appends sValue to the day's log file, putting a line break before it so each entry starts on
    /// a new line. Any exception, including one from LogFilePath, is swallowed, so a logging
    /// failure never interrupts the caller.
    /// </summary>
    public void WriteLog(string sValue)
    {
        try
        {
            sValue = System.Environment.NewLine + sValue;
            string sPath = "";
            sPath = LogFilePath;
            System.IO.File.AppendAllText(sPath, sValue);
        }
        catch
        {
        }
    }



    /// <summary>
    /// Loads every tbl_gst_SuppliersDtl row for the current sCodeNo from the database for the
    /// AssYear query-string year, and returns the first table of the result.
    /// </summary>
    private DataTable get_suppdetail()
    {
        // A missing AssYear key throws on ToString. Convert.ToInt16 throws for non-numeric text or
        // values outside the Int16 range.
        int year = Convert.ToInt16(Request.QueryString["AssYear"].ToString());
        EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(DB.ID, year);


        String strqry;
        // Single quotes in sCodeNo are doubled so the value stays inside the SQL string literal,
        // and a null code becomes an empty string.
        strqry = "select * from tbl_gst_SuppliersDtl where codeno = '" + (sCodeNo ?? "").Replace("'", "''") + "' ";

        DataSet ds = dc.FillDataset(strqry, CommandType.Text);
        return ds.Tables[0];

    }


    /// <summary>
    /// Returns the name column of the first row in dt whose gstin_uid equals ctin, or an empty
    /// string when no row matches. It works on a table such as the one get_suppdetail returns.
    /// </summary>
    private string get_supp_partyname(DataTable dt, string ctin)
    {
        string sPartyName;
        sPartyName = "";
        // DataTable.Select uses the DataColumn expression syntax, where doubling a single quote
        // escapes it inside a string literal. A null ctin becomes an empty string.
        DataRow[] drRate = dt.Select("gstin_uid='" + (ctin ?? "").Replace("'", "''") + "'", "");
        if (drRate.Length > 0)
            sPartyName = drRate[0]["name"].ToString();
        return sPartyName;

    }


    /// <summary>
    /// Writes the invoice sheet of the record-wise reconciliation onto worksheet sheetno of book.
    /// Rows 1 to 3 hold titles, row 4 holds the frozen column header, and one row per distinct
    /// invid/period pair follows from row 5. Amounts come from the first 'gstn' row for that pair.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format22Detail(ref IWorkbook book, string stype, int sheetno, string nature)
    {

        // Each int.Parse throws if its query value is not an integer, so year, period and filter
        // must all be present and numeric.
        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = QueryParams["ctin"].ToString();
        string cname = QueryParams["cname"].ToString();



        string head_title = "GSTR-2B Reconciliation Summary";
        string sft = "";
        // filter values 1 to 5 each map to a label that is added in parentheses to the title. Any
        // other value leaves the title without a label.
        if (int.Parse(QueryParams["filter"]) == 1)
            sft = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            sft = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            sft = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            sft = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4)
            sft = "Not in Records";

        if (sft.Trim() != "")
            head_title = head_title + " (" + sft + ")";

        // A non-zero period adds the month name from Return_MonName; zero prints "All".
        if (period != 0)
        {
            GstReporting.clspcommon c = new GstReporting.clspcommon();
            head_title = head_title + "  Month : " + c.Return_MonName(period);
        }
        else
            head_title = head_title + "  Month : All";



        // 14 columns, A to N. Row 1 is merged across this span, and the header row is shaded and
        // bordered across it.
        int lpcolspan = 14;

        DataSet dsdt = this.Reconciliation_SummaryRecordWise(stype, nature);

        string cellValue;
        cellValue = "";

        book.Worksheets.Add();
        string pos = "A1";


        EvraNia.Coffice co1 = new EvraNia.Coffice();
        // The first two title rows need the client's Name and GSTIN from this lookup, keyed by
        // sCodeNo.
        DataRow dr = co1.GetClientDetailDro("Name", sCodeNo, 0);

        string sLegalNm = dr["Name"].ToString();
        string gstin = dr["GSTIN"].ToString();

        // The financial-year label joins year and year + 1, so a year value Y gives "F.Y.:Y-Y+1".
        // The label is then appended after the name and GSTIN.
        String fYear = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        sLegalNm = sLegalNm + " (" + gstin + ") (" + fYear + ")";


        // Everything from here on addresses Worksheets[sheetno], not the sheet Add returned. The
        // caller must pass the index where that new sheet sits.
        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = sLegalNm;
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lpcolspan].Merge();

        pos = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = head_title;
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        // Row 2 is split into two merged blocks: A to E holds the report title and F to N holds
        // the counterparty name and ctin.
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();


        pos = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 6, 2, 14].Merge();

        System.Drawing.Color ColHeadingGrid = this.ColHeadingGrid;
        System.Drawing.Color gsthd1 = System.Drawing.Color.FromArgb(242, 242,242);
        System.Drawing.Color gsthd2 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color gsthd3 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color gsthd4 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        System.Drawing.Color gsthd5 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color ColLightYellow = System.Drawing.Color.LightYellow;

        pos = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[3, 1, 3, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[3, 1, 3, 14].Merge();
        book.Worksheets[sheetno].Range[3, 1, 3, 14].Interior.Color = ColHeadingGrid;

        int rpos;
        rpos = 4;

        // Column widths are set through row-1 cells of each column.
        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(19);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(15);

        pos = "A" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Sr";

        pos = "B" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Period";

        pos = "C" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Invoice No";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        pos = "D" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "POS";



        pos = "E" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Invoice Date";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        pos = "F" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Invoice Value ";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "G" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "H" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "TAX";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "I" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "IGST";
        pos = "J" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "CGST";
        pos = "K" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "SGST";
        pos = "L" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "CESS";
        pos = "M" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "RC";

        pos = "N" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Remark/Matching Criteria";

        // Header row 4 is shaded with ColHeadingGrid, wrapped, and given continuous borders on all
        // four outer edges of A to N.
        book.Worksheets[sheetno].Range[rpos, 1, rpos, lpcolspan].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Range[rpos, 1, rpos, lpcolspan].WrapText = true;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


        // Splitting at row 4 with FreezePanes keeps the title and header rows in view while the
        // data rows scroll.
        book.Worksheets[sheetno].SplitRow = System.Convert.ToDouble(rpos);
        book.Worksheets[sheetno].FreezePanes = true;



        rpos = rpos + 1;


        // These hold one row's tax amounts. Each is overwritten for every row that finds a match,
        // so none of them accumulates across rows.
        decimal amtupg = 0;
        decimal amtsgstg = 0;
        decimal amtcgstg = 0;
        decimal amtcessg = 0;
        decimal amttotg = 0;

        int i1 = 0;
        int firstrow = 0;
        DataRow[] drarraycopy = null;
        int cnt2 = 0;


        // ToTable(true, ...) keeps one row per distinct invid and period combination. Each
        // combination becomes exactly one output row, whatever number of source rows share it.
        DataTable dtsumkey = dsdt.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });
        string sinvid;
        string speriod;
        string isreverse;
        sinvid = "";

        string swhere = "";
        for (i1 = 0; i1 < dtsumkey.Rows.Count; i1++)
        {



            sinvid = dtsumkey.Rows[i1]["invid"].ToString();
            speriod = dtsumkey.Rows[i1]["period"].ToString();


            // The serial number and row advance happen for every key, even when no 'gstn' row
            // matches. Such a row shows only its Sr value.
            cnt2++;
            pos = "A" + rpos.ToString();
            book.Worksheets[sheetno].Cells[pos].Value = cnt2.ToString();

            firstrow = 0;
            isreverse = "Y";

            // The filter text is built by concatenation. For invid 12 and period 3 it reads "invid
            // = 12 and period = 3 and source = 'gstn'". With a blank period the period condition
            // is left out.
            if (speriod.Trim() == "")
                swhere = "invid = " + sinvid + " and source = 'gstn'";
            else
                swhere = "invid = " + sinvid + " and period = " + speriod + " and source = 'gstn'";
              
  
            // Only element 0 of the matches is written. Further 'gstn' rows for the same key are
            // ignored.
            drarraycopy = dsdt.Tables[0].Select(swhere);
            if (drarraycopy.Length > 0)
            {
                firstrow = 0;


                isreverse = drarraycopy[firstrow]["period"].ToString();
                string speriod1 = drarraycopy[firstrow]["swperiod"].ToString();


                pos = "B" + rpos.ToString();
                // The Period cell joins the three-letter month from swperiod and the source_year
                // value with a comma.
                cellValue = this.getMonthshortFirstThree(speriod1);
                cellValue = cellValue + "," + drarraycopy[firstrow]["source_year"].ToString();

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);
                pos = "C" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "D" + rpos.ToString();
                cellValue = this.gststatenamebygstcode(drarraycopy[firstrow]["pos"].ToString());
                string p_pos;
                p_pos = drarraycopy[firstrow]["pos"].ToString();

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "E" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["idt"].ToString();
                // A non-blank idt is reformatted to dd-MMM-yy. Text that Convert.ToDateTime cannot
                // parse throws and ends the sheet.
                if (cellValue.Trim() != "")
                    cellValue = Convert.ToDateTime(cellValue).ToString("dd-MMM-yy");

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "F" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["val"].ToString();
                // Text columns pass 0 as the fourth argument to print_excelValueMultiplesheet and
                // amount columns pass 1.
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "G" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                pos = "I" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["iamt"].ToString();
                // CDec converts each tax amount so the four can be summed below.
                amtupg = CDec(drarraycopy[firstrow]["iamt"].ToString());

                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "J" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["camt"].ToString();
                amtsgstg = CDec(drarraycopy[firstrow]["camt"].ToString());


                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                pos = "K" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["samt"].ToString();
                amtcgstg = CDec(drarraycopy[firstrow]["samt"].ToString());

                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "L" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["csamt"].ToString();
                amtcessg = CDec(drarraycopy[firstrow]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                // add total amt
                amttotg =  amtupg + amtsgstg + amtcgstg + amtcessg;

                // Column H gets iamt + camt + samt + csamt from the amounts captured above. For
                // example, 0 + 90 + 90 + 0 prints 180.
                pos = "H" + rpos.ToString();
                cellValue = amttotg.ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "M" + rpos.ToString();
                // The reverse-charge flag in rchrg is passed through getYesNo before it is printed
                // in column M.
                cellValue = getYesNo(drarraycopy[firstrow]["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "N" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["remark"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);
            }

            // rpos moves down one row per key whether or not a match was found, keeping Sr numbers
            // and rows in step.
            rpos = rpos + 1;

        }


    }


    /// <summary>
    /// Writes the credit/debit note sheet with the same layout and data path as
    /// print_GSTR_2B_Recon_recordwise_Format22Detail. It adds a Note Type column at F, so every
    /// later column sits one place to the right.
    /// </summary>
    private void print_GSTR_2B_Recon_recordwise_Format22DetailNote(ref IWorkbook book, string stype, int sheetno, string nature)
    {

        int year = int.Parse(QueryParams["year"]);
        int period = int.Parse(QueryParams["period"]);
        string ctin = QueryParams["ctin"].ToString();
        string cname = QueryParams["cname"].ToString();



        string head_title = "GSTR-2B Reconciliation Summary";
        string sft = "";
        if (int.Parse(QueryParams["filter"]) == 1)
            sft = "Partly Matched";
        if (int.Parse(QueryParams["filter"]) == 2)
            sft = "Matched";
        if (int.Parse(QueryParams["filter"]) == 5)
            sft = "UnMatched";
        if (int.Parse(QueryParams["filter"]) == 3)
            sft = "Not in GSTR-2B";
        if (int.Parse(QueryParams["filter"]) == 4)
            sft = "Not in Records";

        if (sft.Trim() != "")
            head_title = head_title + " (" + sft + ")";

        if (period != 0)
        {
            GstReporting.clspcommon c = new GstReporting.clspcommon();
            head_title = head_title + "  Month : " + c.Return_MonName(period);
        }
        else
            head_title = head_title + "  Month : All";



        // 15 columns, A to O, because of the extra Note Type column. Row 1 and the header row span
        // all of them.
        int lpcolspan = 15;

        DataSet dsdt = this.Reconciliation_SummaryRecordWise(stype, nature);

        string cellValue;
        cellValue = "";

        book.Worksheets.Add();
        string pos = "A1";


        EvraNia.Coffice co1 = new EvraNia.Coffice();
        DataRow dr = co1.GetClientDetailDro("Name", sCodeNo, 0);

        string sLegalNm = dr["Name"].ToString();
        string gstin = dr["GSTIN"].ToString();

        String fYear = "F.Y.:" + year + "-" + Convert.ToString(year + 1);
        sLegalNm = sLegalNm + " (" + gstin + ") (" + fYear + ")";


        book.Worksheets[sheetno].Name = stype;
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = sLegalNm;
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[1, 1, 1, lpcolspan].Merge();

        pos = "A2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = head_title;
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[2, 1, 2, 5].Merge();


        pos = "F2";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = cname + " ( " + ctin + " )";
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        // The counterparty block in row 2 and the "As per GSTR-2B" band in row 3 still end at
        // column 14 (N), while the header row reaches O.
        book.Worksheets[sheetno].Range[2, 6, 2, 14].Merge();

        System.Drawing.Color ColHeadingGrid = this.ColHeadingGrid;
        System.Drawing.Color gsthd1 = System.Drawing.Color.FromArgb(242, 242,242);
        System.Drawing.Color gsthd2 = System.Drawing.ColorTranslator.FromHtml("#fce4d6");
        System.Drawing.Color gsthd3 = System.Drawing.Color.FromArgb(47, 117, 181);
        System.Drawing.Color gsthd4 = System.Drawing.ColorTranslator.FromHtml("#ddebf7");
        System.Drawing.Color gsthd5 = System.Drawing.Color.FromArgb(248, 203, 173);
        System.Drawing.Color ColLightYellow = System.Drawing.Color.LightYellow;

        pos = "A3";
        book.Worksheets[sheetno].Cells.Font.Name = "Arial";
        book.Worksheets[sheetno].Cells.Font.Size = (double)9;
        book.Worksheets[sheetno].Cells[pos].Value = "As per GSTR-2B";
        book.Worksheets[sheetno].Cells[pos].Font.Bold = true;
        book.Worksheets[sheetno].Range[3, 1, 3, 14].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        book.Worksheets[sheetno].Range[3, 1, 3, 14].Merge();
        book.Worksheets[sheetno].Range[3, 1, 3, 14].Interior.Color = ColHeadingGrid;

        int rpos;
        rpos = 4;

        book.Worksheets[sheetno].Cells["A1"].ColumnWidth = System.Convert.ToDouble(4);
        book.Worksheets[sheetno].Cells["B1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["C1"].ColumnWidth = System.Convert.ToDouble(19);
        book.Worksheets[sheetno].Cells["D1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["E1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["F1"].ColumnWidth = System.Convert.ToDouble(8);
        book.Worksheets[sheetno].Cells["G1"].ColumnWidth = System.Convert.ToDouble(12);
        book.Worksheets[sheetno].Cells["H1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["I1"].ColumnWidth = System.Convert.ToDouble(15);
        book.Worksheets[sheetno].Cells["J1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["K1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["L1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["M1"].ColumnWidth = System.Convert.ToDouble(0);
        book.Worksheets[sheetno].Cells["N1"].ColumnWidth = System.Convert.ToDouble(5);
        book.Worksheets[sheetno].Cells["O1"].ColumnWidth = System.Convert.ToDouble(15);

        pos = "A" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Sr";

        pos = "B" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Period";

        pos = "C" + rpos.ToString();
        // Columns C and E take their values from the same inum and idt fields as the invoice
        // sheet, here labelled as note number and date.
        book.Worksheets[sheetno].Cells[pos].Value = "Note No";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        pos = "D" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "POS";



        pos = "E" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Note Date";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;

        pos = "F" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Note Type";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;


        pos = "G" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Note Value ";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "H" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Taxable Value ";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "I" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "TAX";
        book.Worksheets[sheetno].Cells[pos].HorizontalAlignment = XlHAlign.xlHAlignCenter;
        pos = "J" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "IGST";
        pos = "K" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "CGST";
        pos = "L" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "SGST";
        pos = "M" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "CESS";
        pos = "N" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "RC";

        pos = "O" + rpos.ToString();
        book.Worksheets[sheetno].Cells[pos].Value = "Remark/Matching Criteria";

        book.Worksheets[sheetno].Range[rpos, 1, rpos, lpcolspan].Interior.Color = ColHeadingGrid;
        book.Worksheets[sheetno].Range[rpos, 1, rpos, lpcolspan].WrapText = true;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeBottom].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeRight].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeTop].LineStyle = XlLineStyle.xlContinuous;
        book.Worksheets[sheetno].Cells[rpos, 1, rpos, lpcolspan].Borders[XlBordersIndex.xlEdgeLeft].LineStyle = XlLineStyle.xlContinuous;


        book.Worksheets[sheetno].SplitRow = System.Convert.ToDouble(rpos);
        book.Worksheets[sheetno].FreezePanes = true;

        rpos = rpos + 1;


        decimal amtupg = 0;
        decimal amtsgstg = 0;
        decimal amtcgstg = 0;
        decimal amtcessg = 0;
        decimal amttotg = 0;

        int i1 = 0;
        int firstrow = 0;
        DataRow[] drarraycopy = null;
        int cnt2 = 0;


        // As in the invoice sheet, there is one output row per distinct invid/period pair, and
        // only the first 'gstn' match for each pair is printed.
        DataTable dtsumkey = dsdt.Tables[0].DefaultView.ToTable(true, new string[] { "invid", "period" });
        string sinvid;
        string speriod;
        string isreverse;
        sinvid = "";

        string swhere = "";
        for (i1 = 0; i1 < dtsumkey.Rows.Count; i1++)
        {



            sinvid = dtsumkey.Rows[i1]["invid"].ToString();
            speriod = dtsumkey.Rows[i1]["period"].ToString();


            cnt2++;
            pos = "A" + rpos.ToString();
            book.Worksheets[sheetno].Cells[pos].Value = cnt2.ToString();

            firstrow = 0;
            isreverse = "Y";

            if (speriod.Trim() == "")
                swhere = "invid = " + sinvid + " and source = 'gstn'";
            else
                swhere = "invid = " + sinvid + " and period = " + speriod + " and source = 'gstn'";
              
  
            drarraycopy = dsdt.Tables[0].Select(swhere);
            if (drarraycopy.Length > 0)
            {
                firstrow = 0;


                isreverse = drarraycopy[firstrow]["period"].ToString();
                string speriod1 = drarraycopy[firstrow]["swperiod"].ToString();


                pos = "B" + rpos.ToString();
                cellValue = this.getMonthshortFirstThree(speriod1);
                cellValue = cellValue + "," + drarraycopy[firstrow]["source_year"].ToString();

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);
                pos = "C" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["inum"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "D" + rpos.ToString();
                cellValue = this.gststatenamebygstcode(drarraycopy[firstrow]["pos"].ToString());
                string p_pos;
                p_pos = drarraycopy[firstrow]["pos"].ToString();

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "E" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["idt"].ToString();
                if (cellValue.Trim() != "")
                    cellValue = Convert.ToDateTime(cellValue).ToString("dd-MMM-yy");

                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "F" + rpos.ToString();
                // Note Type is the ntty value passed through GetDebitCredit.
                cellValue = this.GetDebitCredit(drarraycopy[firstrow]["ntty"].ToString());
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "G" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["val"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                
                pos = "H" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["txval"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "J" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["iamt"].ToString();
                amtupg = CDec(drarraycopy[firstrow]["iamt"].ToString());

                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "K" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["camt"].ToString();
                amtsgstg = CDec(drarraycopy[firstrow]["camt"].ToString());


                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                pos = "L" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["samt"].ToString();
                amtcgstg = CDec(drarraycopy[firstrow]["samt"].ToString());

                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "M" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["csamt"].ToString();
                amtcessg = CDec(drarraycopy[firstrow]["csamt"].ToString());
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);

                // add total amt
                amttotg =  amtupg + amtsgstg + amtcgstg + amtcessg;

                pos = "I" + rpos.ToString();
                cellValue = amttotg.ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 1, false, sheetno);


                pos = "N" + rpos.ToString();
                cellValue = getYesNo(drarraycopy[firstrow]["rchrg"].ToString());
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);


                pos = "O" + rpos.ToString();
                cellValue = drarraycopy[firstrow]["remark"].ToString();
                print_excelValueMultiplesheet(ref book, pos, cellValue, 0, false, sheetno);
            }

            // rpos advances for every key, so unmatched keys leave a row holding only the serial
            // number.
            rpos = rpos + 1;

        }


    }
}
