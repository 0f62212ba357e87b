/*
 * Imports a dealer's registration details, posted as captured portal HTML in the "data" request
 * field, into staging tables for the code number held in session. Page_Load checks that session
 * value and dispatches on "typ" to one of two importers. Each importer removes a few ids, numbers
 * every table tag as table1, table2 and so on in document order, parses the result with
 * HtmlAgilityPack and reads cells through those generated ids. It then deletes the code number's
 * earlier rows and inserts banks, dealer info, persons, addresses and portal credentials inside
 * one SqlTransaction, writing "~true~" on success or an HTML error message otherwise. ToParameters
 * builds the named parameters that every statement uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using HtmlAgilityPack;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;

public partial class BrineVik_PostFile_ImportPortalData : System.Web.UI.Page
{
    /// <summary>
    /// Copy of Request.Params, so it merges query string, form, cookie and server values; the
    /// importers read "typ", "data", "year", "gstid" and "gstpwd" from it.
    /// </summary>
    NameValueCollection nvc;
    /// <summary>
    /// Parsed page, assigned by whichever importer runs; all XPath and id lookups go through it
    /// after the tables have been renumbered.
    /// </summary>
    HtmlDocument doc;
    /// <summary>
    /// Code number taken from session; it keys every delete, insert and upsert and forms the name
    /// of the uploaded PDF file.
    /// </summary>
    string CodeNo;
    /// <summary>
    /// Holds a SQL fragment for the current person during the UP import: a quoted date literal or
    /// the word Null.
    /// </summary>
    string dob;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Caches the response on the server only, not in the browser or proxies.
        Response.Cache.SetCacheability(HttpCacheability.Server);
        nvc = new NameValueCollection(Request.Params);
        try
        {
            // A missing "GstCodeNo" session entry makes ToString throw a NullReferenceException,
            // which the catch turns into a refusal.
            this.CodeNo = Session["GstCodeNo"].ToString();
        }
        catch
        {
            Response.Clear();
            Response.Write("Invalid use of url.");
            // Response.End aborts the request thread, so the switch below never runs without a
            // code number.
            Response.End();
        }
        // Only these two "typ" values start an import; any other value, including a missing one,
        // gets the same refusal text.
        switch (nvc["typ"])
        {
            case "BRVat_dlrInfo":
                this.ImportBRVatRegistrationDetail();
                break;
            case "UPVat_dlrInfo":
                this.ImportUPVatRegistrationDetail();
                break;
            default:
                Response.Clear();
                Response.Write("Invalid use of url.");
                Response.End();
                break;
        }
    }

    /// <summary>
    /// Returns true only when the resolved path's parent directory is the resolved folder, compared
    /// without case. Example: folder C:\app\Misc and path Misc\..\x_GSTDtl.pdf resolve to
    /// C:\app\x_GSTDtl.pdf, whose parent C:\app differs, so the result is false; a name containing
    /// a separator resolves to a subfolder and also fails. Trailing separators are trimmed from the
    /// folder because GetDirectoryName returns the parent without one.
    /// </summary>
    private static bool IsFileInFolder(string folder, string path)
    {
        string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string fullPath = Path.GetFullPath(path);
        return string.Equals(Path.GetDirectoryName(fullPath), baseDir, StringComparison.OrdinalIgnoreCase);
    }

    private static object[] ToParameters(SqlCommand command, string prefix, params object[] values)
    {
        object[] names = new object[values.Length];
        for (int n = 0; n < values.Length; n++)
        {
            string name = prefix + n;
            // AddWithValue infers the SQL type from the runtime value, so ints such as the row
            // counters go in as int and strings as nvarchar.
            command.Parameters.AddWithValue(name, values[n] ?? string.Empty);
            names[n] = name;
        }
        return names;
    }

    private void ImportUPVatRegistrationDetail()
    {
        string html =  nvc["data"];

        // Both stay empty unless the PDF step below finds its line, and empty values are still
        // written to the credentials table later.
        string txtUsername = string.Empty, txtPassword = string.Empty;

        if (Request.Files.Count > 0)
        {
            if (Request.Files["pdffile"] != null)
            {
                string test = Server.MapPath("~/BrineVik/PostFile/Misc");
                // The file name depends only on the code number, so a new upload for the same code
                // overwrites the earlier PDF.
                string cGstDetailPdf = Path.Combine(test, this.CodeNo + "_GSTDtl.pdf");
                // Runs before anything touches the disk, so a code number that would put the file
                // outside Misc is refused with HTTP 400.
                if (!IsFileInFolder(test, cGstDetailPdf)) throw new HttpException(400, "Invalid code number.");
                if (!Directory.Exists(test)) Directory.CreateDirectory(test);
                Request.Files["pdffile"].SaveAs(cGstDetailPdf);

                string pdfTextRd = Server.MapPath("~/Master/OfficeAssistance/co.pdfText.rd");
                if (File.Exists(pdfTextRd))
                {
                    // The text extractor is an assembly loaded by reflection from a file under the
                    // site. Its absence silently skips the credential step.
                    var asm = Assembly.LoadFile(pdfTextRd);
                    Type type = asm.GetType("co.pdfText.PDFTextStripper");
                    MethodInfo mInfo = type.GetMethod("DoWork");
                    string text = string.Empty;
                    bool succ = false;
                    try
                    {
                        // DoWork is invoked as a static method with the PDF path and an empty
                        // string. Any failure, including a missing type or method, leaves succ
                        // false and the credentials empty.
                        text = Convert.ToString(mInfo.Invoke(null, new object[] { cGstDetailPdf, string.Empty }));
                        succ = true;
                    }
                    catch {}
                    if (succ)
                    {
                        string cGstDetailTxt = Path.Combine(test, this.CodeNo + "_GSTDtl.pdf.txt");
                        // An older text file is made writable and removed first, so a read-only
                        // leftover cannot block the write.
                        if (File.Exists(cGstDetailTxt))
                        {
                            File.SetAttributes(cGstDetailTxt, System.IO.FileAttributes.Normal);
                            File.Delete(cGstDetailTxt);
                        }

                        // The text goes through a file so that File.ReadAllLines can split it on
                        // either line-ending style.
                        File.WriteAllText(cGstDetailTxt, text);

                        string[] txtLines = File.ReadAllLines(cGstDetailTxt);
                        foreach (string line in txtLines)
                        {
                            // Only the first line starting with "1." is used. Its third-last and
                            // second-last space-separated words become user name and password.
                            // Example: "1. Firm 7 USERX PASSY 2" splits into six words, giving
                            // words[3] "USERX" and words[4] "PASSY". The line needs at least three
                            // words.
                            if (line.StartsWith("1."))
                            {
                                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                txtUsername = words[words.Length - 3];
                                txtPassword = words[words.Length - 2];
                                break;
                            }
                        }
                        // The temporary text file is removed after parsing; the PDF itself stays
                        // in Misc.
                        File.SetAttributes(cGstDetailTxt, System.IO.FileAttributes.Normal);
                        File.Delete(cGstDetailTxt);
                    }
                }
            }
        }

        // These two tables lose their existing id so that, after numbering, they carry only the
        // generated one.
        html = html.Replace("id=\"Table1\"", "");
        html = html.Replace("id=\"grdbank\"", "");

        string sectag = "<table ";
        // Scans for the exact, case-sensitive text "<table " and inserts id="tableN" just after
        // it, counting from 1. Example: "<table class=a>…<table border=0>" becomes "<table
        // id="table1" class=a>…<table id="table2" border=0>". A tag written "<table>" or in upper
        // case is not counted. Every later lookup such as table8 or table19 depends on this count,
        // so any table added to or removed from the portal page shifts the numbers.
        for (int searchIndex = 0, tableNo = 1; (searchIndex = html.IndexOf(sectag, searchIndex)) >= 0;)
        {
            // Moving past the matched text before inserting keeps the scan going forward and stops
            // the same tag being matched again.
            searchIndex += sectag.Length;
            html = html.Insert(searchIndex, string.Format("id=\"table{0}\" ", tableNo));
            tableNo++;
        }

        try
        {
            this.doc = new HtmlDocument();
            this.doc.LoadHtml(html);
        }
        catch
        {
            // A parse failure writes the message and returns without "~true~", so the caller sees
            // failure.
            Response.Clear();

            Response.Write("<br/><br/><br/><center><h3>");
            Response.Write("Failed to import details from portal<br />");
            Response.Write("Unable to parse html document...<br />");
            Response.Write("</h3></center>");

            return;
        }

        // Discards anything already buffered so the response carries only the result of this
        // import.
        Response.Clear();

        // Set by the outer catch; "~true~" is written only when it stays false.
        bool isErr = false;

        try
        {
            Dictionary<string, BiharVatRegistrationDetails.BankAccountDetails> banks = new Dictionary<string, BiharVatRegistrationDetails.BankAccountDetails>();
            DataTable authorizedPersons = new DataTable();

            string[] businessAddresses = new string[0];
            string[] branchAddresses = new string[0];
            string[] factories = new string[0];
            string[] commodities = new string[0];
            string dealerSector = "";
            string dealerWard = "";
            string dealerCircle = "";
            string actualActivity = "";

            string officeAddress = "";
            string outOfficeAddress = "";
            string address = "";
            string dealerState = "";
            string dealerName = "";
            string dealerCity = "";
            string dealerPhonNo = "";
            string dealerEmail = "";
            string dealerFax = "";

            // Everything read from the page is gathered before the database is opened, so a page
            // that does not match leaves the stored rows untouched.
            try
            {
                try
                {
                    // Sector is optional: a missing lblSector leaves it empty. For every other
                    // label, GetElementbyId returns null when the id is absent, and the resulting
                    // exception aborts the import as a load error.
                    dealerSector = doc.GetElementbyId("lblSector").InnerText;
                }
                catch { }
                var gstin = doc.GetElementbyId("lblTinNo").InnerText;
                dealerName = doc.GetElementbyId("lblFirmName").InnerText.Trim();
                var fatherName = doc.GetElementbyId("lblFatName").InnerText.Trim();
                address = doc.GetElementbyId("lblResAddress").InnerText.Trim();
                dealerState = doc.GetElementbyId("lblStateBussiness").InnerText.Trim();
                // This read replaces the lblFirmName value above, so only lblDealerName is stored.
                dealerName = doc.GetElementbyId("lblDealerName").InnerText.Trim();
                officeAddress = doc.GetElementbyId("lblOfficeAddress").InnerText.Trim();
                dealerCity = doc.GetElementbyId("lblDealerCity").InnerText.Trim();
                dealerPhonNo = doc.GetElementbyId("lblDealerPhNo").InnerText.Trim();
                dealerEmail = doc.GetElementbyId("lblDealerEmail").InnerText.Trim();
                dealerFax = doc.GetElementbyId("lblDealerFax").InnerText.Trim();
                outOfficeAddress = doc.GetElementbyId("lblOutOfficeAddress").InnerText.Trim();
                var outOfficePhone = doc.GetElementbyId("lblOutOfficePhNo").InnerText.Trim();
                var outOfficeFax = doc.GetElementbyId("lblOutOfficeFax").InnerText.Trim();
                var outOfficeEmail = doc.GetElementbyId("lblOutOfficeEMail").InnerText.Trim();
                var stateRegDate = doc.GetElementbyId("lblDealRegState").InnerText.Trim();
                var cstRegDate = doc.GetElementbyId("lblDealRegCst").InnerText.Trim();

                // Extract business addresses
                int len = doc.DocumentNode.SelectNodes("//table[@id='table8']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    var name = doc.DocumentNode.SelectNodes("//table[@id='table8']/tbody/tr[" + i + "]/td[1]")[0].InnerText.Trim();
                    // Resizing by one per row keeps the array length equal to the number of data
                    // rows read so far.
                    Array.Resize(ref businessAddresses, businessAddresses.Length + 1);
                    businessAddresses[businessAddresses.Length - 1] = name;
                }

                // Extract branch addresses
                len = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    string name = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[1]")[0].InnerText.Trim();
                    Array.Resize(ref branchAddresses, branchAddresses.Length + 1);
                    branchAddresses[branchAddresses.Length - 1] = name;
                }

                // Extract factories information
                len = doc.DocumentNode.SelectNodes("//table[@id='table10']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    var name = doc.DocumentNode.SelectNodes("//table[@id='table10']/tbody/tr[" + i + "]/td[1]")[0].InnerText.Trim();
                    Array.Resize(ref factories, factories.Length + 1);
                    factories[factories.Length - 1] = name;
                }

                // Extract commodities information
                len = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr").Count;
                // Commodity names are taken from the second cell of each row, unlike the address
                // tables, which use the first.
                for (int i = 2; i <= len; i++)
                {
                    var name = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[2]")[0].InnerText.Trim();
                    Array.Resize(ref commodities, commodities.Length + 1);
                    commodities[commodities.Length - 1] = name;
                }

                // Activity is read only when the cell exists, so its absence leaves actualActivity
                // empty instead of failing the load.
                if (doc.DocumentNode.SelectNodes("//table[@id='table14']/tbody/tr[1]/td[1]") != null)
                if (doc.DocumentNode.SelectNodes("//table[@id='table14']/tbody/tr[1]/td[1]").Count > 0) actualActivity = doc.DocumentNode.SelectNodes("//table[@id='table14']/tbody/tr[1]/td[1]")[0].InnerText.Trim();

                // Extract banks information
                len = doc.DocumentNode.SelectNodes("//table[@id='table19']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    string branchName = null;
                    string acctNo = null;
                    string accType = null;
                    string bankName = null;

                    branchName = doc.DocumentNode.SelectNodes("//table[@id='table19']/tbody/tr[" + i + "]/td[1]")[0].InnerText.Trim();
                    acctNo = doc.DocumentNode.SelectNodes("//table[@id='table19']/tbody/tr[" + i + "]/td[2]")[0].InnerText.Trim();
                    accType = doc.DocumentNode.SelectNodes("//table[@id='table19']/tbody/tr[" + i + "]/td[3]")[0].InnerText.Trim();
                    bankName = doc.DocumentNode.SelectNodes("//table[@id='table19']/tbody/tr[" + i + "]/td[4]")[0].InnerText.Trim();

                    // Rows whose first cell holds the "&nbsp;" placeholder are skipped. Keys are
                    // the row number minus one, so skipped rows leave gaps, but banks are
                    // renumbered from 1 when inserted.
                    if (branchName != "&nbsp;") banks.Add((i - 1).ToString(), new BiharVatRegistrationDetails.BankAccountDetails(bankName, accType, branchName, acctNo));
                }

                string yearOfComm = null;
                if (doc.DocumentNode.SelectNodes("//table[@id='table30']/tbody/tr[13]/td[2]") != null)
                if (doc.DocumentNode.SelectNodes("//table[@id='table30']/tbody/tr[13]/td[2]").Count > 0) yearOfComm = doc.DocumentNode.SelectNodes("//table[@id='table30']/tbody/tr[13]/td[2]")[0].InnerText.Trim();

                // Values are later stored by position, so the column order must match both label
                // lists below, seven entries each.
                authorizedPersons.Columns.AddRange(new DataColumn[] {
                                                   new DataColumn("Name", typeof(string)),
                                                   new DataColumn("FHName", typeof(string)),
                                                   new DataColumn("DOB", typeof(string)),
                                                   new DataColumn("ResidentialAddress", typeof(string)),
                                                   new DataColumn("PermanentAddress", typeof(string)),
                                                   new DataColumn("Status", typeof(string)),
                                                   new DataColumn("PAN", typeof(string))
                                                   });

                var htmlDoc = doc;
                // Finds each strong element's text containing "Annexure I", which also matches
                // longer headings that begin with it. No match at all makes SelectNodes return
                // null, and the loop then fails the load.
                var items = htmlDoc.DocumentNode.SelectNodes("//strong//text()[contains(., 'Annexure I')]");
                foreach (var item in items)
                {
                    // Climbs five levels from the text node to the enclosing block and reparses
                    // its markup alone, so the "//td" searches below stay inside that one
                    // annexure.
                    var item1 = item.ParentNode.ParentNode.ParentNode.ParentNode.ParentNode;
                    var html1 = item1.OuterHtml;
                    var htmlDoc1 = new HtmlDocument();
                    htmlDoc1.LoadHtml(html1);

                    string key = string.Empty;
                    // The heading text picks which label set to use; a block with neither heading
                    // is ignored.
                    if (html1.Contains("Details of particulars of Proprietor/Partners/Members")) key = "Dealer Name";
                    else if (html1.Contains("Detail of Directors and Principal Officers")) key = "Name";

                    if (key != string.Empty)
                    {
                        string[] keys = new string[0];

                        if (key == "Dealer Name") keys = new string[] { "Dealer Name", "Father/Husband Name", "Date Of Birth", "Residential Address", "Permanent Address", "Status in Business", "PAN under Income Tax Act" };
                        else if (key == "Name") keys = new string[] { "1. Name", "Father/Husband Name", "Date of birth", "Present residential", "Residential address", "Status in business", "PAN under income tax" };
                
                        DataRow dr = authorizedPersons.NewRow();
                        int index = 0;
                        bool addRow = true;
                        foreach (string subKey in keys)
                        {
                            // Finds the cell text containing the label, then takes the text of the
                            // node two siblings after the label's element. The sibling between
                            // them is expected to be whitespace. A missing label makes
                            // SelectSingleNode return null and fails the load.
                            string result = htmlDoc1.DocumentNode.SelectSingleNode("//td//text()[contains(., '" + subKey + "')]").ParentNode.NextSibling.NextSibling.InnerText.Trim();
                            if (index == 0)
                            {
                                // The first value is the name; a name already in the table drops
                                // the whole row, so repeated annexures do not duplicate persons.
                                // Quotes are doubled for the Select filter, for example O'Neil
                                // becomes Name = 'O''Neil'.
                                if (authorizedPersons.Select(string.Format("Name = '{0}'", result.Replace("'", "''"))).Length > 0)
                                {
                                    addRow = false;
                                    break;
                                }
                            }
                            dr[index] = result.Trim();
                            index++;
                        }
                        if (addRow) authorizedPersons.Rows.Add(dr);
                    }
                }
                // Marks the rows as unchanged; they are then read only by the insert loop below.
                authorizedPersons.AcceptChanges();
            }
            catch (Exception exc)
            {
                // Any read failure, including a missing element, becomes one message prefixed for
                // the HTML error output.
                throw new Exception("Unable to load data from page<br />" + exc.Message);
            }

            SqlTransaction sqlTran = null;
            try
            {
                // Connection string comes from a shared helper; all commands below share this
                // connection and the single transaction.
                string cmpDbStr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                using (SqlConnection conn = new SqlConnection(cmpDbStr))
                {
                    conn.Open();
                    sqlTran = conn.BeginTransaction();
                    string sqlStr = string.Empty;

                    //delete old
                    SqlCommand command = new SqlCommand(string.Empty, conn, sqlTran);
                    // One parameter, @del0, serves all five deletes, since the same array is
                    // formatted into each statement.
                    object[] codeArg = ToParameters(command, "@del", this.CodeNo);
                    // Earlier imported rows for this code number are deleted first, so repeating
                    // the import replaces data instead of appending.
                    sqlStr += string.Format("DELETE FROM tbl_gst_bnkImport WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_dlrInfo_import WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_pr WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_addrImport WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_Commodity_Import WHERE CodeNo = {0};", codeArg);
                    command.CommandText = sqlStr;
                    command.ExecuteNonQuery();

                    //set banks
                    sqlStr = string.Empty;
                    int i = 0;
                    // With ANSI_WARNINGS OFF, SQL Server truncates over-long strings on insert
                    // instead of raising an error. The batches below start with it so long portal
                    // text still fits the columns.
                    sqlStr += "SET ANSI_WARNINGS OFF;";
                    SqlCommand cmd = new SqlCommand(string.Empty, conn, sqlTran);
                    foreach (string sKey in banks.Keys)
                    {
                        BiharVatRegistrationDetails.BankAccountDetails bank = banks[sKey];
                        i++;
                        sqlStr += "INSERT INTO tbl_gst_bnkImport(CodeNo, BankId, Bank, BankAd, BankNo, BankType, ecs, [primary]) ";
                        // Each bank gets prefix "@bank" + i + "_". Its six values map in order to
                        // CodeNo, BankId, Bank, BankAd, BankNo and BankType, and BankId is the
                        // running count from 1. The underscore keeps names unique: bank 1 gives
                        // @bank1_0…@bank1_5.
                        sqlStr += string.Format("VALUES({0}, {1}, {2}, {3}, {4}, {5}, 0, 0);" + Environment.NewLine, ToParameters(cmd, "@bank" + i + "_", this.CodeNo, i, bank.BankName, bank.BranchName, bank.AccountNo, bank.AccountType));
                    }
                    cmd.CommandText = sqlStr;
                    // Runs even when no bank was found; the batch then holds only the SET
                    // statement.
                    cmd.ExecuteNonQuery();

                    SqlCommand command2 = new SqlCommand(string.Empty, conn, sqlTran);
                    sqlStr = "SET ANSI_WARNINGS OFF;";
                    // Ward and Circle are never set on this path, so they are stored as empty
                    // strings.
                    sqlStr += string.Format("INSERT INTO tbl_gst_dlrInfo_import(CodeNo, Business_Activity1, Sector, Ward, Circle) VALUES({0}, {1}, {2}, {3}, {4})" + Environment.NewLine, ToParameters(command2, "@dlr", this.CodeNo, actualActivity, dealerSector, dealerWard, dealerCircle));
                    command2.CommandText = sqlStr;
                    command2.ExecuteNonQuery();

                    // Only the first 75 characters of the residential address are later split into
                    // the permanent-address words.
                    if (address.Length > 75) address = address.Substring(0, 75);

                    // Example: "year" 2017 gives 2018 as AssYear. A missing value converts to 0,
                    // giving 1; a non-numeric value throws and rolls the import back.
                    int yearAss = Convert.ToInt16(nvc["year"]) + 1;
                    int prNo = 1;
                    sqlStr = string.Empty;
                    sqlStr = "SET ANSI_WARNINGS OFF;";
                    SqlCommand comm2 = new SqlCommand(string.Empty, conn, sqlTran);
                    // One insert per person is added to a single batch, numbered from 1 in table
                    // order.
                    foreach (var dr in authorizedPersons.Rows)
                    {
                        var dataRow = (DataRow) dr;
                        string prAddress = dataRow["ResidentialAddress"].ToString();
                        if (prAddress.Length > 75) prAddress = prAddress.Substring(0, 75);

                        try
                        {
                            // Parses the portal's date text with the server's current culture and
                            // reformats it as day-month-year. An unparsable or empty date becomes
                            // SQL Null.
                            dob = Convert.ToDateTime(dataRow["DOB"].ToString()).ToString("dd-MMM-yyyy");
                            dob = "'" + dob + "'";
                        }
                        catch  {
                            dob = "Null";
                        }

                        // Prefix "@pr" + n + "_" carries nine values in order: CodeNo, PRid, name,
                        // PAN, address, the fixed 31 for PRState, AssYear and empty mobile and
                        // email. The date fragment is added to the statement text as the tenth
                        // value.
                        sqlStr += string.Format("INSERT INTO tbl_gst_pr(CodeNo, PRid, PRnm, PRPAN, PRAdd, PRState, AssYear, prMobile, prEmail, prDob) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, " + dob + ");" + Environment.NewLine, ToParameters(comm2, "@pr" + prNo + "_", this.CodeNo, prNo, dataRow["Name"], dataRow["PAN"], prAddress, 31, yearAss, string.Empty, string.Empty));
                        prNo++;
                    }
                    comm2.CommandText = sqlStr;
                    comm2.ExecuteNonQuery();

                    string officeLn11 = string.Empty;
                    string officeLn21 = string.Empty;
                    string officeLn31 = string.Empty;
                    string officeLn41 = string.Empty;
                    string officeLn51 = string.Empty;
                    string officeLnArea1 = string.Empty;
                    string officeLnCit1 = string.Empty;
                    string officeLnDis1 = string.Empty;
                    string officeLnPin1 = string.Empty;

                    // Every address insert below is appended to this one batch, with distinct
                    // prefixes @ho, @per, @reg and @coN_.
                    SqlCommand comm = new SqlCommand(string.Empty, conn, sqlTran);
                    sqlStr = "SET ANSI_WARNINGS OFF;";
                    // Officer Address
                    if (officeAddress.Trim().Length > 0)
                    {
                        // The address is split on spaces and only the first five words are kept,
                        // each into its own column. Example: "Plot 4 Main Road North Side" fills
                        // flatno "Plot", bunm "4", hno "Main", street "Road" and area "North", and
                        // "Side" is dropped. Missing words stay empty because each
                        // IndexOutOfRangeException is caught.
                        string[] linesLn1 = officeAddress.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        try { officeLn11 = linesLn1[0]; }
                        catch  {}
                        try { officeLn21 = linesLn1[1]; }
                        catch  {}
                        try { officeLn31 = linesLn1[2]; }
                        catch  {}
                        try { officeLn41 = linesLn1[3]; }
                        catch  {}
                        try { officeLn51 = linesLn1[4]; }
                        catch  {}

                        // After the five words come dealerCity for city, then four empty strings
                        // and the dealer email for mailid1, and "31" for statecode.
                        sqlStr += string.Format("INSERT INTO tbl_gst_addrImport(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, city, district, pin, state, mobile, mailid1, statecode, Is_SameReadd, Is_Eimport) VALUES({0}, 1, 2, 'Head Office/ principal place of Business', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 0, 0);" + Environment.NewLine, ToParameters(comm, "@ho", this.CodeNo, officeLn11, officeLn21, officeLn31, officeLn41, officeLn51, dealerCity, officeLnArea1, officeLnCit1, officeLnDis1, officeLnPin1, dealerEmail, "31"));
                    }

                    string perLn11 = string.Empty;
                    string perLn21 = string.Empty;
                    string perLn31 = string.Empty;
                    string perLn41 = string.Empty;
                    string perLn51 = string.Empty;
                    string perLnArea1 = string.Empty;
                    string perLnCit1 = string.Empty;
                    string perLnDis1 = string.Empty;
                    string perLnPin1 = string.Empty;

                    if (address.Trim().Length > 0)
                    {
                        // Built from the truncated residential address, in the same five-word
                        // layout as the head office row.
                        string[] perLnLn1 = address.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        try { perLn11 = perLnLn1[0]; }
                        catch  { }
                        try { perLn21 = perLnLn1[1]; }
                        catch  { }
                        try { perLn31 = perLnLn1[2]; }
                        catch  { }
                        try { perLn41 = perLnLn1[3]; }
                        catch  { }
                        try { perLn51 = perLnLn1[4]; }
                        catch  { }

                        sqlStr += string.Format("INSERT INTO tbl_gst_addrImport(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, city, district, pin, state, mobile, mailid1, statecode, Is_SameReadd, Is_Eimport) VALUES({0}, 1, 7, 'Permanent Residence Address', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 0, 0);" + Environment.NewLine, ToParameters(comm, "@per", this.CodeNo, perLn11, perLn21, perLn31, perLn41, perLn51, dealerCity, perLnArea1, perLnCit1, perLnDis1, perLnPin1, dealerEmail, "31"));
                    }

                    string outOffLn11 = string.Empty;
                    string outOffLn21 = string.Empty;
                    string outOffLn31 = string.Empty;
                    string outOffLn41 = string.Empty;
                    string outOffLn51 = string.Empty;
                    string outOffLnArea1 = string.Empty;
                    string outOffLnCit1 = string.Empty;
                    string outOffLnDis1 = string.Empty;
                    string outOffLnPin1 = string.Empty;

                    if (outOfficeAddress.Trim().Length > 0)
                    {
                        // The out-of-office address uses the same five-word split and is stored as
                        // the 'Registered Office' row.
                        string[] outOfflines = outOfficeAddress.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        try { outOffLn11 = outOfflines[0]; }
                        catch  { }
                        try { outOffLn21 = outOfflines[1]; }
                        catch  { }
                        try { outOffLn31 = outOfflines[2]; }
                        catch  { }
                        try { outOffLn41 = outOfflines[3]; }
                        catch  { }
                        try { outOffLn51 = outOfflines[4]; }
                        catch  { }

                        sqlStr += string.Format("INSERT INTO tbl_gst_addrImport(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, city, district, pin, state, mobile, mailid1, statecode, Is_SameReadd, Is_Eimport) VALUES({0}, 1, 1, 'Registered Office', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 0, 0);" + Environment.NewLine, ToParameters(comm, "@reg", this.CodeNo, outOffLn11, outOffLn21, outOffLn31, outOffLn41, outOffLn51, dealerCity, outOffLnArea1, outOffLnCit1, outOffLnDis1, outOffLnPin1, dealerEmail, "31"));
                    }

                    // Each key is also the addresstyp stored and selects the label: 3 for
                    // business, 8 for branch and 5 for factory addresses.
                    var co_addresses = new Dictionary<int, string[]>();
                    co_addresses.Add(3, businessAddresses);
                    co_addresses.Add(8, branchAddresses);
                    co_addresses.Add(5, factories);

                    int coNo = 0;
                    foreach (int key in co_addresses.Keys)
                    {
                        var addresses = co_addresses[key];
                        if (addresses.Length > 0)
                        {
                            // Only branch rows get "31" as statecode; the others store an empty
                            // string.
                            var add_siteId = key == 8 ? "31" : "";
                            foreach (string coAddress in addresses)
                            {
                                string ln1 = "";
                                string ln2 = "";
                                string ln3 = "";
                                string ln4 = "";
                                string ln5 = "";
                                string cty = "";
                                string district = "";
                                string pin = "";
                                string state = "";

                                // These addresses are split into up to nine space-separated words,
                                // filling five address columns, then city, district, pin and state
                                // in that order. Any words beyond the ninth are dropped.
                                string[] lines = coAddress.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                try { ln1 = lines[0]; }
                                catch  { }
                                try { ln2 = lines[1]; }
                                catch  { }
                                try { ln3 = lines[2]; }
                                catch  { }
                                try { ln4 = lines[3]; }
                                catch  { }
                                try { ln5 = lines[4]; }
                                catch  { }
                                try { cty = lines[5]; }
                                catch  { }
                                try { district = lines[6]; }
                                catch  { }
                                try { pin = lines[7]; }
                                catch  { }
                                try { state = lines[8]; }
                                catch  { }

                                string coAddrDesc = string.Empty;
                                switch (key)
                                {
                                    case 3:
                                        coAddrDesc = "Business";
                                        break;
                                    case 5:
                                        coAddrDesc = "Factory";
                                        break;
                                    case 8:
                                        coAddrDesc = "Branch Address";
                                        break;
                                }

                                // coNo counts across all three lists, so each row's prefix such as
                                // @co1_ or @co2_ is unique in this command.
                                coNo++;
                                // Only the key number and one of three fixed labels go into the
                                // statement text; every value comes from the parameters.
                                sqlStr += string.Format("INSERT INTO tbl_gst_addrImport(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, city, district, pin, state, mobile, mailid1, statecode, Is_SameReadd, Is_Eimport) VALUES({0}, 1, " + key + ", '" + coAddrDesc + "', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 0, 0);" + Environment.NewLine, ToParameters(comm, "@co" + coNo + "_", this.CodeNo, ln1, ln2, ln3, ln4, ln5, cty, district, pin, state, string.Empty, string.Empty, add_siteId));
                            }
                        }
                    }
                    comm.CommandText = sqlStr;
                    // Runs even when no address was present; the batch then contains only the SET
                    // statement.
                    comm.ExecuteNonQuery();

                    SqlCommand cmz = new SqlCommand(string.Empty, conn, sqlTran);
                    // Upserts the provisional user name and password into a table in another
                    // database, addressed by its three-part name. @info0 serves as the code number
                    // in all three places where it appears. Without a readable PDF both values are
                    // empty.
                    sqlStr = string.Format("IF NOT EXISTS(SELECT * FROM EvraNia.dbo.tbl_co_gst_onlineinfo WHERE CodeNo = {0}) BEGIN INSERT INTO EvraNia.dbo.tbl_co_gst_onlineinfo(CodeNo, ProvisionalID, ProvisionalPassword) VALUES({0}, {1}, {2}) END ELSE BEGIN UPDATE EvraNia.dbo.tbl_co_gst_onlineinfo SET ProvisionalID = {1}, ProvisionalPassword = {2} WHERE CodeNo = {0} END", ToParameters(cmz, "@info", this.CodeNo, txtUsername, txtPassword));
                    cmz.CommandText = sqlStr;
                    cmz.ExecuteNonQuery();

                    //Commodity
                    sqlStr = string.Empty;
                    sqlStr = "SET ANSI_WARNINGS OFF;";
                    SqlCommand cmd1 = new SqlCommand(string.Empty, conn, sqlTran);
                    int commNo = 0;
                    foreach (string comm1 in commodities)
                    {
                        commNo++;
                        // One insert per commodity row, each with its own @cmN_ prefix.
                        sqlStr += string.Format("INSERT INTO tbl_gst_Commodity_Import(CodeNo, CommodityName) VALUES({0}, {1})", ToParameters(cmd1, "@cm" + commNo + "_", this.CodeNo, comm1));
                    }
                    if (sqlStr != string.Empty)
                    {
                        cmd1.CommandText = sqlStr;
                        cmd1.ExecuteNonQuery();
                    }

                    // All deletes and inserts become visible together only at this commit.
                    sqlTran.Commit();
                }
            }
            catch (Exception exc)
            {
                // A failed rollback is absorbed, including when sqlTran is still null because the
                // connection could not be opened.
                try { sqlTran.Rollback(); }
                catch { }
                throw new Exception("Unable to import data<br />" + exc.Message);
            }
        }
        catch (Exception exc)
        {
            // Single quotes are removed from the message before it goes into the HTML error
            // heading.
            string str = exc.Message.Replace("'", "");
            Response.Write("<br/><br/><br/><center><h3>Failed to import details from portal<br />");
            Response.Write(str);
            Response.Write("</h3></center>");

            isErr = true;
        }

        // "~true~" is written only when both the page read and the database work succeeded.
        if (!isErr) Response.Write("~true~");

        Response.End();
    }

    /// <summary>
    /// Handles the "BRVat_dlrInfo" request. Fields come from fixed cells of the numbered tables,
    /// and credentials come from the "gstid" and "gstpwd" request values. The same staging tables
    /// are written, except the commodity table, and no PDF is involved.
    /// </summary>
    private void ImportBRVatRegistrationDetail()
    {
        string html = nvc["data"];

        // These three tables lose their existing ids so that they carry only the generated ids
        // after numbering.
        html = html.Replace("id=\"tabbasic\"", "");
        html = html.Replace("id=\"tabbasic1\"", "");
        html = html.Replace("id=\"tabRegistration1\"", "");

        string sectag = "<table ";
        // Uses the same numbering as the UP import: each "<table " tag receives id="tableN" in
        // document order.
        for (int searchIndex = 0, tableNo = 1; (searchIndex = html.IndexOf(sectag, searchIndex)) >= 0;)
        {
            searchIndex += sectag.Length;
            html = html.Insert(searchIndex, string.Format("id=\"table{0}\" ", tableNo));
            tableNo++;
        }

        try
        {
            this.doc = new HtmlDocument();
            this.doc.LoadHtml(html);
        }
        catch
        {
            // Parse failure writes the message and returns; "~true~" is never written on this
            // path.
            Response.Clear();

            Response.Write("<br/><br/><br/><center><h3>");
            Response.Write("Failed to import details from portal<br />");
            Response.Write("Unable to parse html document...<br />");
            Response.Write("</h3></center>");

            return;
        }

        try
        {
            string permanentAddress = string.Empty;
            string dealerName = string.Empty;
            string mobileNo = string.Empty;
            string locality = string.Empty;
            string codeLocality = string.Empty;
            string tin_gst = string.Empty;
            string emailId = string.Empty;

            Dictionary<string, BiharVatRegistrationDetails.BankAccountDetails> banks = new Dictionary<string, BiharVatRegistrationDetails.BankAccountDetails>();
            Dictionary<int, BiharVatRegistrationDetails.RegistrationDetails> activities = new Dictionary<int, BiharVatRegistrationDetails.RegistrationDetails>();

            try
            {
                // Cells are read untrimmed, except the TIN, which is trimmed when stored. A
                // missing table or cell gives a null node list and fails the whole load.
                var fatherName = doc.DocumentNode.SelectNodes("//table[@id='table1']/tbody/tr[1]/td[2]")[0].InnerText;
                var dateOfCommencement = doc.DocumentNode.SelectNodes("//table[@id='table2']/tbody/tr[1]/td[2]")[0].InnerText;
                permanentAddress = doc.DocumentNode.SelectNodes("//table[@id='table3']/tbody/tr[1]/td[2]")[0].InnerText;
                dealerName = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[1]/td[2]")[0].InnerText;
                mobileNo = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[1]/td[4]")[0].InnerText;
                locality = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[2]/td[2]")[0].InnerText;
                codeLocality = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[2]/td[4]")[0].InnerText;
                tin_gst = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[3]/td[4]")[0].InnerText;
                emailId = doc.DocumentNode.SelectNodes("//table[@id='table6']/tbody/tr[4]/td[2]")[0].InnerText;

                // The bank table starts at row 2 to skip its header. Its second cell is never
                // read.
                int len = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    var branchName = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[1]")[0].InnerText;
                    var acctNo = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[3]")[0].InnerText;
                    var accType = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[4]")[0].InnerText;
                    var bankName = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[5]")[0].InnerText;
                    var longName = doc.DocumentNode.SelectNodes("//table[@id='table9']/tbody/tr[" + i + "]/td[6]")[0].InnerText;

                    banks.Add((i - 1).ToString(), new BiharVatRegistrationDetails.BankAccountDetails(acctNo, accType, bankName, longName));
                }

                // Each registration row supplies eight cells, keyed by row number minus one; only
                // the activity cell is used later.
                len = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr").Count;
                for (int i = 2; i <= len; i++)
                {
                    var newTin = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[1]")[0].InnerText;
                    var oldTin = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[2]")[0].InnerText;
                    var pan = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[3]")[0].InnerText;
                    var tan = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[4]")[0].InnerText;
                    var activity = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[5]")[0].InnerText;
                    var commodity = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[6]")[0].InnerText;
                    var address1 = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[7]")[0].InnerText;
                    var registrationDate = doc.DocumentNode.SelectNodes("//table[@id='table11']/tbody/tr[" + i + "]/td[8]")[0].InnerText;

                    activities.Add(i - 1, new BiharVatRegistrationDetails.RegistrationDetails(newTin, oldTin, pan, tan, activity, commodity, address1, registrationDate));
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Unable to load data from page<br />" + exc.Message);
            }
            
            // The database steps below run in one transaction, just as the UP import does.
            System.Data.SqlClient.SqlTransaction sqlTran = null;
            try
            {
                string cmpDbStr = new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(cmpDbStr))
                {
                    conn.Open();
                    sqlTran = conn.BeginTransaction();
                    string sqlStr = string.Empty;

                    //delete old
                    System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                    // The same single-parameter delete is used here, for four tables; this path
                    // leaves the commodity table untouched.
                    object[] codeArg = ToParameters(command, "@del", this.CodeNo);
                    sqlStr += string.Format("DELETE FROM tbl_gst_bnkImport WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_dlrInfo_import WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_pr WHERE CodeNo = {0};", codeArg);
                    sqlStr += string.Format("DELETE FROM tbl_gst_addrImport WHERE CodeNo = {0};", codeArg);
                    command.CommandText = sqlStr;
                    command.ExecuteNonQuery();

                    //set banks
                    sqlStr = string.Empty;
                    int i = 0;
                    System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                    foreach (string sKey in banks.Keys)
                    {
                        BiharVatRegistrationDetails.BankAccountDetails bank = banks[sKey];
                        i++;
                        sqlStr += "INSERT INTO tbl_gst_bnkImport(CodeNo, BankId, Bank, BankAd, BankNo, BankType, ecs, [primary]) ";
                        sqlStr += string.Format("VALUES({0}, {1}, {2}, {3}, {4}, {5}, 0, 0);", ToParameters(cmd, "@bank" + i + "_", this.CodeNo, i, bank.BankName, bank.BranchName, bank.AccountNo, bank.AccountType));
                    }
                    // Without SET ANSI_WARNINGS, an empty bank list leaves sqlStr empty, and the
                    // command is skipped.
                    if (!string.IsNullOrEmpty(sqlStr))
                    {
                        cmd.CommandText = sqlStr;
                        cmd.ExecuteNonQuery();
                    }

                    sqlStr = string.Empty;
                    string commpList = string.Empty;
                    string[] done = new string[0];
                    // Builds a comma list of distinct activities in key order, using exact,
                    // case-sensitive matching. Example: Trader, Maker, Trader gives
                    // ",Trader,Maker", and Substring(1) then removes the leading comma.
                    foreach (int key in activities.Keys)
                    {
                        var activity = activities[key];
                        if (Array.IndexOf(done, activity.Activity) < 0)
                        {
                            commpList += "," + activity.Activity;
                            Array.Resize(ref done, done.Length + 1);
                            done[done.Length - 1] = activity.Activity;
                        }
                    }
                    // Dealer info is written only when at least one activity was found; locality
                    // goes to Ward and its code to Circle.
                    if (commpList != string.Empty)
                    {
                        commpList = commpList.Substring(1);
                        System.Data.SqlClient.SqlCommand cmd2 = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                        sqlStr = string.Format("INSERT INTO tbl_gst_dlrInfo_import(CodeNo, Business_Activity1, Ward, Circle) VALUES({0}, {1}, {2}, {3})", ToParameters(cmd2, "@dlr", this.CodeNo, commpList, locality, codeLocality));
                        cmd2.CommandText = sqlStr;
                        cmd2.ExecuteNonQuery();
                    }

                    // The split happens before the 75-character cut, so address parts come from
                    // the full text, while PRAdd stores the truncated text.
                    string[] addrs = permanentAddress.Split(new char[] { ',' });
                    if (permanentAddress.Length > 75) permanentAddress = permanentAddress.Substring(0, 75);

                    int yearAss = Convert.ToInt16(nvc["year"]) + 1;
                    System.Data.SqlClient.SqlCommand comm = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                    // A single person row: the dealer, PRid 1, the trimmed TIN in the PAN column,
                    // the fixed 5 for PRState, then AssYear, mobile and email.
                    sqlStr = string.Format("INSERT INTO tbl_gst_pr(CodeNo, PRid, PRnm, PRPAN, PRAdd, PRState, AssYear, prMobile, prEmail) VALUES({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8})", ToParameters(comm, "@pr", this.CodeNo, 1, dealerName, tin_gst.Trim(), permanentAddress, 5, yearAss, mobileNo, emailId));
                    comm.CommandText = sqlStr;
                    comm.ExecuteNonQuery();

                    string ln1 = "";
                    string ln2 = "";
                    string ln3 = "";
                    string ln4 = "";
                    string ln5 = "";
                    string ln6 = "";
                    string ln7 = "";
                    string state = "5";
                    // Parts keep any spaces around the commas and empty parts, because the split
                    // neither trims nor removes empties. Parts beyond the seventh are dropped.
                    try { ln1 = addrs[0]; }
                    catch  { }
                    try { ln2 = addrs[1]; }
                    catch  { }
                    try { ln3 = addrs[2]; }
                    catch  { }
                    try { ln4 = addrs[3]; }
                    catch  { }
                    try { ln5 = addrs[4]; }
                    catch  { }
                    try { ln6 = addrs[5]; }
                    catch  { }
                    try { ln7 = addrs[6]; }
                    catch  { }

                    System.Data.SqlClient.SqlCommand comm1 = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                    // Placement differs from the UP rows. hno and pin stay empty, parts three to
                    // six fill street, area, city and district, the seventh fills state, and
                    // statecode is "5".
                    sqlStr = string.Format("INSERT INTO tbl_gst_addrImport(CodeNo, addressid, addresstyp, addressof, flatno, bunm, hno, street, area, city, district, pin, state, mobile, mailid1, statecode, Is_SameReadd, Is_Eimport) VALUES({0}, 1, 2, 'Head Office/ principal place of Business', {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 0, 0)", ToParameters(comm1, "@ho", this.CodeNo, ln1, ln2, string.Empty, ln3, ln4, ln5, ln6, string.Empty, ln7, mobileNo, emailId, state));
                    comm1.CommandText = sqlStr;
                    comm1.ExecuteNonQuery();

                    System.Data.SqlClient.SqlCommand cmz = new System.Data.SqlClient.SqlCommand(string.Empty, conn, sqlTran);
                    // The credentials come straight from the request, and a missing value is
                    // stored as an empty string by ToParameters.
                    sqlStr = string.Format("IF NOT EXISTS(SELECT * FROM EvraNia.dbo.tbl_co_gst_onlineinfo WHERE CodeNo = {0}) BEGIN INSERT INTO EvraNia.dbo.tbl_co_gst_onlineinfo(CodeNo, ProvisionalID, ProvisionalPassword) VALUES({0}, {1}, {2}) END ELSE BEGIN UPDATE EvraNia.dbo.tbl_co_gst_onlineinfo SET ProvisionalID = {1}, ProvisionalPassword = {2} WHERE CodeNo = {0} END", ToParameters(cmz, "@info", this.CodeNo, nvc["gstid"], nvc["gstpwd"]));
                    cmz.CommandText = sqlStr;
                    cmz.ExecuteNonQuery();


                    sqlTran.Commit();

                    // The buffer is cleared only after commit, so "~true~" is the sole output on
                    // success.
                    Response.Clear();

                    Response.Write("~true~");
                }
            }
            catch (Exception exc)
            {
                try { sqlTran.Rollback(); }
                catch  { }
                // Every database failure is rolled back and rethrown with a prefix for the error
                // output below.
                throw new Exception("Unable to import data<br />" + exc.Message);
            }
        }
        catch (Exception exc)
        {
            string str = exc.Message.Replace("'", "");
            // The buffer is cleared here too, so the error heading replaces any earlier output.
            Response.Clear();
            Response.Write("<br/><br/><br/><center><h3>Failed to import details from portal<br />");
            Response.Write(str);
            Response.Write("</h3></center>");
        }
    }
}
