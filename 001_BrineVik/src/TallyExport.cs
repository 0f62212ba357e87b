/*
 * Writes a Tally import envelope that defines a round-off ledger, writes Tally GUIDs back to
 * invoice and debit/credit note rows, and reads invoice, note, goods item and recipient rows by
 * code number. It also loads the Tally master and day book XML files into DataSets, trying a
 * second parse when the first fails, and checks whether a Tally voucher has as many inventory
 * lines as the local transaction rows. compareItemTaxRate stores the matched voucher's id in
 * gvoucher_id, and getLEDGERENTRIES_LIST_ID reads that field, so the match has to run first. The
 * remaining helpers reformat dates, tax rate labels, state names, letter case and decimal amounts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Xml;

using System.IO;

using EvraNia.Function;

using GSTExtLib.Sql;

using GSTRJson;


public partial class TallyExport
{
    /// <summary>
    /// Set once by the constructor, but the query helpers below take their own code number and year
    /// arguments instead of reading these fields.
    /// </summary>
    string codeNo;
    int year;
    /// <summary>
    /// VOUCHER_ID of the last voucher that compareItemTaxRate found. It starts at 0 and is left
    /// unchanged when no voucher matches, so getLEDGERENTRIES_LIST_ID then sees the earlier value.
    /// </summary>
    int gvoucher_id;
    bool Ammed;
    int InvoiceFlag;

    public int setinvoiceflag
    {
        get { return InvoiceFlag; }
        set { InvoiceFlag = value; }
    }

    string nttyDC = "";
    string rsnDC = "";
    string invNature = "";

    public TallyExport(string CodeNo, int Year)
    {
        codeNo = CodeNo;
        year = Year;
    }

    /// <summary>
    /// Creates the folder if needed and appends one complete ENVELOPE to master_TaxableSupplies.xml
    /// inside it, then returns that file's full path. Because File.AppendText appends, calling this
    /// twice on the same folder leaves two envelopes in the file.
    /// </summary>
    private string makemasterxml(string spath, string CodeNo, string compname)
    {
        // The same literal fills the NAME attribute, the NAME.LIST entry and ADDITIONALNAME. It is
        // a fixed string without markup characters, so unlike compname it is not escaped.
        string roundofledger = "Round Off";
        string sxml = "";
        if (!Directory.Exists(spath))
            Directory.CreateDirectory(spath);
        // From here on spath holds the file path, not the folder, and that path is what the method
        // returns.
        spath = spath + "\\master_TaxableSupplies.xml";

        sxml = "";
        // Each line ends with a bare carriage return (char 13) and no line feed.
        sxml = sxml + "<ENVELOPE>" + System.Convert.ToChar(13);
        sxml = sxml + "<HEADER>" + System.Convert.ToChar(13);
        sxml = sxml + "<TALLYREQUEST>Import Data</TALLYREQUEST>" + System.Convert.ToChar(13);
        sxml = sxml + "</HEADER>" + System.Convert.ToChar(13);
        sxml = sxml + "<BODY>" + System.Convert.ToChar(13);
        sxml = sxml + "<IMPORTDATA>" + System.Convert.ToChar(13);
        sxml = sxml + "<REQUESTDESC>" + System.Convert.ToChar(13);
        sxml = sxml + "<REPORTNAME>All Masters</REPORTNAME>" + System.Convert.ToChar(13);
        sxml = sxml + "<STATICVARIABLES>" + System.Convert.ToChar(13);
        // SecurityElement.Escape turns markup characters in the company name into entities, for
        // example "A & B" becomes "A &amp; B", so the envelope stays well-formed.
        sxml = sxml + "<SVCURRENTCOMPANY>" + System.Security.SecurityElement.Escape(compname) + "</SVCURRENTCOMPANY>" + System.Convert.ToChar(13);
        sxml = sxml + "</STATICVARIABLES>" + System.Convert.ToChar(13);
        sxml = sxml + "</REQUESTDESC>" + System.Convert.ToChar(13);
        sxml = sxml + "<REQUESTDATA>" + System.Convert.ToChar(13);
        sxml = sxml + "<TALLYMESSAGE xmlns:UDF=\"TallyUDF\">" + System.Convert.ToChar(13);
        sxml = sxml + "<LEDGER NAME=\"" + roundofledger + "\" RESERVEDNAME=\"\">" + System.Convert.ToChar(13);
        sxml = sxml + "<NAME.LIST>" + System.Convert.ToChar(13);
        sxml = sxml + "<NAME>" + roundofledger + "</NAME>" + System.Convert.ToChar(13);
        sxml = sxml + "</NAME.LIST>" + System.Convert.ToChar(13);
        sxml = sxml + "<ADDITIONALNAME>" + roundofledger + "</ADDITIONALNAME>" + System.Convert.ToChar(13);
        sxml = sxml + "<ISINTERESTON>No</ISINTERESTON>" + System.Convert.ToChar(13);
        // The ampersand is written as an entity already because this literal is not passed through
        // Escape.
        sxml = sxml + "<PARENT>Duties &amp; Taxes</PARENT>" + System.Convert.ToChar(13);
        sxml = sxml + "<TAXTYPE>Others</TAXTYPE>" + System.Convert.ToChar(13);
        sxml = sxml + "<ISBILLWISEON>No</ISBILLWISEON>" + System.Convert.ToChar(13);
        sxml = sxml + "<ISCOSTCENTRESON>No</ISCOSTCENTRESON>" + System.Convert.ToChar(13);
        sxml = sxml + "<AFFECTSSTOCK>No</AFFECTSSTOCK>" + System.Convert.ToChar(13);
        sxml = sxml + "<ISCONDENSED>No</ISCONDENSED>" + System.Convert.ToChar(13);
        sxml = sxml + "<INTERESTONBILLWISE>No</INTERESTONBILLWISE>" + System.Convert.ToChar(13);
        sxml = sxml + "<OVERRIDEINTEREST>No</OVERRIDEINTEREST>" + System.Convert.ToChar(13);
        sxml = sxml + "<OVERRIDEADVINTEREST>No</OVERRIDEADVINTEREST>" + System.Convert.ToChar(13);
        sxml = sxml + "<FORPAYROLL>No</FORPAYROLL>" + System.Convert.ToChar(13);
        sxml = sxml + "<PAYTYPE/>" + System.Convert.ToChar(13);
        sxml = sxml + "<SHOWINPAYSLIP>No</SHOWINPAYSLIP>" + System.Convert.ToChar(13);
        sxml = sxml + "<ASSLABRATE>No</ASSLABRATE>" + System.Convert.ToChar(13);
        sxml = sxml + "<TDSDEDUCTEEISSPECIALRATE>No</TDSDEDUCTEEISSPECIALRATE>" + System.Convert.ToChar(13);
        sxml = sxml + "<TDSDEDUCTEEISCACERTIFIED>No</TDSDEDUCTEEISCACERTIFIED>" + System.Convert.ToChar(13);
        sxml = sxml + "<ISTDSAPPLICABLE>No</ISTDSAPPLICABLE>" + System.Convert.ToChar(13);
        sxml = sxml + "<USEFORVAT>No</USEFORVAT>" + System.Convert.ToChar(13);
        sxml = sxml + "<IGNORETDSEXEMPT>No</IGNORETDSEXEMPT>" + System.Convert.ToChar(13);
        sxml = sxml + "<TDSDEDUCTEETYPE/>" + System.Convert.ToChar(13);
        sxml = sxml + "<TAXTYPE/>" + System.Convert.ToChar(13);
        sxml = sxml + "<TAXCLASSIFICATIONNAME/>" + System.Convert.ToChar(13);
        sxml = sxml + "<TDSRATENAME/>" + System.Convert.ToChar(13);


        sxml = sxml + "</LEDGER>" + System.Convert.ToChar(13);
        sxml = sxml + "</TALLYMESSAGE>" + System.Convert.ToChar(13);

        sxml = sxml + "</REQUESTDATA>" + System.Convert.ToChar(13);
        sxml = sxml + "</IMPORTDATA>" + System.Convert.ToChar(13);
        sxml = sxml + "</BODY>" + System.Convert.ToChar(13);
        sxml = sxml + "</ENVELOPE>" + System.Convert.ToChar(13);
        // AppendText creates the file when it does not exist and otherwise writes after the
        // existing content.
        StreamWriter sw = File.AppendText(spath);
        sw.Write(sxml);
        sw.Close();
        sxml = "";
        return spath;

    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
    /// O'Neil becomes O''Neil. Null is returned as is, and string concatenation turns it into an
    /// empty string.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? value : value.Replace("'", "''");
    }

    /// <summary>
    /// Stores a Tally GUID on one invoice row. The period becomes a two-digit table suffix, so 3
    /// gives tbl_gst_Invoice_03 and 12 gives tbl_gst_Invoice_12, and year selects the database.
    /// invid goes in unquoted, so it must be numeric text.
    /// </summary>
    private void setGUIDsql(string codeno, int year, int periodid, string invid, string mgid)
    {
        string PeriodId = periodid.ToString();
        if (periodid < 10)
            PeriodId = "0" + periodid.ToString();
        string tblname = "tbl_gst_Invoice_" + PeriodId;
        SqlManager MySql = new SqlManager(GSTExtLib.DB.ID, year);
        string mysqy = "update " + tblname + " set guid ='" + SqlText(mgid) + "' where codeno = '" + SqlText(codeno) + "' and invid = " + invid + "";
        MySql.ExecuteNonQuery(mysqy, CommandType.Text, null, null);
    }

    /// <summary>
    /// Same update as setGUIDsql, but against the single note table keyed by noteid. periodid plays
    /// no part here.
    /// </summary>
    private void setGUIDsqlDCNOTE(string codeno, int year, int periodid, string invid, string mgid)
    {
        string tblname = "tbl_gst_InvoiceDCNote";
        SqlManager MySql = new SqlManager(GSTExtLib.DB.ID, year);
        string mysqy = "update " + tblname + " set guid ='" + SqlText(mgid) + "' where codeno = '" + SqlText(codeno) + "' and noteid = " + invid + "";
        MySql.ExecuteNonQuery(mysqy, CommandType.Text, null, null);
    }

    /// <summary>
    /// Returns invid and inum for the given numbers. inum is placed straight after "in", so the
    /// caller must pass a complete parenthesised list such as ('A1','A2'). Only codeno is a
    /// parameter, and a null codeno is sent as an empty string.
    /// </summary>
    private DataTable Getsql(string codeno, int year, int periodid, string inum)
    {
        DataTable dtdata = new DataTable("RF");
        string CompConnectString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        string PeriodId = periodid.ToString();
        using (SqlConnection dataconnection = new SqlConnection(CompConnectString))
        {
            dataconnection.Open();
            // Same two-digit padding rule as in setGUIDsql.
            if (periodid < 10)
                PeriodId = "0" + periodid.ToString();
            string tblname = "tbl_gst_Invoice_" + PeriodId;
            SqlDataAdapter myadapter = new SqlDataAdapter("select invid,inum from " + tblname + " where codeno = @codeno and inum in " + inum + "", dataconnection);
            myadapter.SelectCommand.Parameters.AddWithValue("@codeno", codeno ?? "");
            myadapter.Fill(dtdata);
            dataconnection.Close();
        }
        return dtdata;
    }

    /// <summary>
    /// Same contract as Getsql, but reads the note table matched on nt_num. It also returns note
    /// type, reason and invNature for each note.
    /// </summary>
    private DataTable GetsqlDCnote(string codeno, int year, int periodid, string inum)
    {
        DataTable dtdata = new DataTable("RF");
        string CompConnectString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection dataconnection = new SqlConnection(CompConnectString))
        {
            dataconnection.Open();
            string tblname = "tbl_gst_InvoiceDCNote";
            SqlDataAdapter myadapter = new SqlDataAdapter("select noteid,nt_num,ntty,rsn,invNature from " + tblname + " where codeno = @codeno and nt_num in " + inum + "", dataconnection);
            myadapter.SelectCommand.Parameters.AddWithValue("@codeno", codeno ?? "");
            myadapter.Fill(dtdata);
            dataconnection.Close();
        }
        return dtdata;
    }

    /// <summary>
    /// All goods item columns for one code number, from the database chosen by year.
    /// </summary>
    private DataTable GetsqlGoodsItem(string codeno, int year)
    {
        DataTable dtdata = new DataTable("RF");
        string CompConnectString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection dataconnection = new SqlConnection(CompConnectString))
        {
            dataconnection.Open();
            string tblname = "tbl_gst_GoodsItem";
            SqlDataAdapter myadapter = new SqlDataAdapter("select * from " + tblname + " where codeno = @codeno", dataconnection);
            myadapter.SelectCommand.Parameters.AddWithValue("@codeno", codeno ?? "");
            myadapter.Fill(dtdata);
            dataconnection.Close();
        }
        return dtdata;
    }

    /// <summary>
    /// All recipient detail columns for one code number, from the database chosen by year.
    /// </summary>
    private DataTable GetsqlRecipientsDtl(string codeno, int year)
    {
        DataTable dtdata = new DataTable("RF");
        string CompConnectString = new EvraNia.Function.Function().GetDatabaseString(GSTExtLib.DB.ID, year);
        using (SqlConnection dataconnection = new SqlConnection(CompConnectString))
        {
            dataconnection.Open();
            string tblname = "tbl_gst_RecipientsDtl";
            SqlDataAdapter myadapter = new SqlDataAdapter("select * from " + tblname + " where codeno = @codeno", dataconnection);
            myadapter.SelectCommand.Parameters.AddWithValue("@codeno", codeno ?? "");
            myadapter.Fill(dtdata);
            dataconnection.Close();
        }
        return dtdata;
    }
    /// <summary>
    /// Produces yyyyMMdd by slicing the dd/MM/yyyy text: characters 6 to 9 give the year, 3 to 4
    /// the month and 0 to 1 the day. The "/" in the format becomes the current culture's date
    /// separator, so the slicing relies on that separator being one character. Blank input returns
    /// an empty string, and unparseable text throws from Convert.ToDateTime.
    /// </summary>
    private string return_xmldate(string billdate)
    {
        string voucherdate = "";

        if (billdate.Trim() != "")
        {
            billdate = Convert.ToDateTime(billdate).ToString("dd/MM/yyyy");
            voucherdate = billdate.Substring(6, 4);//year
            voucherdate += billdate.Substring(3, 2); //month
            voucherdate += billdate.Substring(0, 2); //date
        }
        return voucherdate;
    }

    /// <summary>
    /// Walks every node in the list and all its descendants depth-first, clearing their attributes.
    /// Text and other non-element nodes have null Attributes, hence the check.
    /// </summary>
    void RemoveRecursive(XmlNodeList xmlNodeList)
    {
        foreach (XmlNode childNode in xmlNodeList)
        {
            if (childNode.Attributes != null) childNode.Attributes.RemoveAll();
            RemoveRecursive(childNode.ChildNodes);
        }
    }

    /// <summary>
    /// Loads the file with external resolution turned off and selects TagName relative to the
    /// document, so "ENVELOPE" matches the root element. It strips every attribute in that subtree
    /// and returns the resulting markup as a string, leaving the file unchanged.
    /// </summary>
    private String RemoveAttributes(String FilePath, String TagName)
    {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(FilePath);
        XmlNodeList selElements = xmlDoc.SelectNodes(TagName);
        RemoveRecursive(selElements);
        return xmlDoc.InnerXml;
    }

    /// <summary>
    /// Reads master.xml into a DataSet and returns null when the file is missing or both parse
    /// attempts fail. The fallback reads each LEDGER element on its own, then loads the whole file
    /// against MasterSchema.xsd and adds just its GROUP table. MapPath needs a current HttpContext,
    /// so outside a web request the fallback ends in the catch and returns null.
    /// </summary>
    private DataSet getTallyMaster(string Dirspath)
    {
        DataSet MasterDS = new DataSet();
        // A path under ModifyEntries is redirected to the matching TaxableSupplies folder, so both
        // flows read the same Tally export files.
        Dirspath = Dirspath.Replace("ModifyEntries", "TaxableSupplies");
        String masterXMLPath = Dirspath + "\\master.xml";
        XmlDocument xDocMaster = new XmlDocument();
        if (File.Exists(masterXMLPath))
        {
            try
            {
                // The file is read into memory first, so it is not held open while the XML is
                // parsed.
                byte[] fileBytes = File.ReadAllBytes(masterXMLPath);
                using (var stream = new MemoryStream(fileBytes))
                using (var reader = new XmlTextReader(stream)
                {
                    WhitespaceHandling = WhitespaceHandling.None,
                    XmlResolver = null
                })
                {
                    MasterDS.ReadXml(reader);
                }
            }
            catch
            {
                try
                {
                    string MasterSchemaPath = System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/TallyImport/MasterSchema.xsd");
                    MasterDS = new DataSet();
                    xDocMaster = new XmlDocument();
                    xDocMaster.XmlResolver = null;
                    xDocMaster.Load(masterXMLPath);
                    XmlNodeList xnl = xDocMaster.SelectNodes("//LEDGER");
                    // Each ledger is parsed separately and merged into MasterDS. One ledger that
                    // fails to parse throws to the outer catch, which discards everything and
                    // returns null.
                    for (int i = 0; i < xnl.Count; i++)
                    {
                        string str = xnl.Item(i).OuterXml;
                        byte[] array = Encoding.ASCII.GetBytes(str);
                        using (var stream = new MemoryStream(array))
                        using (var reader = new XmlTextReader(stream) { XmlResolver = null })
                        {
                            MasterDS.ReadXml(reader);
                        }
                    }
                    byte[] fileBytes = File.ReadAllBytes(masterXMLPath);
                    DataSet dstally = new DataSet();
                    using (var stream = new MemoryStream(fileBytes))
                    using (var reader = new XmlTextReader(stream)
                    {
                        WhitespaceHandling = WhitespaceHandling.None,
                        XmlResolver = null
                    })
                    {
                        // The schema is loaded before the data so ReadXml maps elements onto the
                        // schema's tables instead of inferring them.
                        dstally.ReadXmlSchema(MasterSchemaPath);
                        dstally.ReadXml(reader);

                    }
                    // Copy is required because a DataTable can belong to only one DataSet. If the
                    // schema has no GROUP table, Tables["GROUP"] is null, and the resulting
                    // exception makes the method return null.
                    MasterDS.Tables.Add(dstally.Tables["GROUP"].Copy());
                }
                catch (Exception)
                {
                    MasterDS = null;
                }

            }
        }
        else
        {
            MasterDS = null;
        }
        return MasterDS;

    }

    /// <summary>
    /// Reads DayBook.xml like getTallyMaster, returning null when the file is missing. If the first
    /// parse fails, it parses again after stripping all attributes under ENVELOPE. A failure in
    /// that second attempt is thrown to the caller, not turned into null.
    /// </summary>
    private DataSet getTallyLedgerV(string Dirspath)
    {
        DataSet dsTallyVoucher = new DataSet();
        Dirspath = Dirspath.Replace("ModifyEntries", "TaxableSupplies");
        string XmlPath = Dirspath + "\\DayBook.xml";
        if (File.Exists(XmlPath))
        {
            try
            {
                byte[] fileBytes = File.ReadAllBytes(XmlPath);
                using (var stream = new MemoryStream(fileBytes))
                using (var reader = new XmlTextReader(stream)
                {
                    WhitespaceHandling = WhitespaceHandling.None,
                    XmlResolver = null
                })
                {
                    dsTallyVoucher.ReadXml(reader);
                }

            }
            catch (Exception)
            {
                try
                {
                    dsTallyVoucher = new DataSet();
                    string xml = RemoveAttributes(XmlPath, "ENVELOPE");
                    byte[] array = Encoding.ASCII.GetBytes(xml);
                    using (var stream = new MemoryStream(array))
                    {
                        dsTallyVoucher.ReadXml(stream);
                    }
                }
                catch (Exception ex1)
                {
                    throw ex1;
                }

            }
        }
        else
        {
            dsTallyVoucher = null;
        }
        return dsTallyVoucher;

    }

    /// <summary>
    /// Finds the voucher whose guid equals mgid and records its VOUCHER_ID in gvoucher_id. It then
    /// compares only the number of inventory lines with the row count of dtTran, not rates or
    /// amounts. It returns false when the voucher is missing or when neither inventory table
    /// exists, and VOUCHERKEY plays no part.
    /// </summary>
    private bool compareItemTaxRate(DataSet dsTally, DataTable dtTran, string VOUCHERKEY, string mgid)
    {
        bool status = false;
        DataTable dtVoucher = dsTally.Tables["VOUCHER"];
        DataRow[] drvoucher = dtVoucher.Select("guid='" + mgid + "'", "");
        if (dsTally.Tables.Contains("ALLINVENTORYENTRIES.LIST"))
        {
            if (drvoucher.Length > 0)
            {
                // VOUCHER_ID is the key column ReadXml adds when it nests child elements, and it
                // links each child list row to its voucher.
                int voucherid = Convert.ToInt32(drvoucher[0]["VOUCHER_ID"].ToString());
                gvoucher_id = voucherid;
                DataTable dtLedger = dsTally.Tables["ALLINVENTORYENTRIES.LIST"];
                DataRow[] drledgers = dtLedger.Select("VOUCHER_ID='" + voucherid + "'", "");
                // Layout where inventory lines sit directly under the voucher. For example, 3
                // matching rows and 3 transaction rows give true, while 2 rows give false.
                if (drledgers.Length != dtTran.Rows.Count)
                    status = false;
                else
                    status = true;
            }
        }
        else if (dsTally.Tables.Contains("INVENTORYALLOCATIONS.LIST"))
        {
            if (drvoucher.Length > 0)
            {
                int voucherid = Convert.ToInt32(drvoucher[0]["VOUCHER_ID"].ToString());
                gvoucher_id = voucherid;
                DataTable dtLedger = dsTally.Tables["ALLLEDGERENTRIES.LIST"];
                // Layout where inventory allocations are nested under ledger entries. Only entries
                // with ISDEEMEDPOSITIVE = 'No' are considered, and each one counts once if it has
                // at least one allocation, however many it has.
                DataRow[] drledgers = dtLedger.Select("VOUCHER_ID='" + voucherid + "' and ISDEEMEDPOSITIVE = 'No' ", "");
                int ilen = 0;
                if (drledgers.Length > 0)
                {
                    for (int i = 0; i < drledgers.Length; i++)
                    {
                        string allled_list = drledgers[i]["ALLLEDGERENTRIES.LIST_ID"].ToString();
                        DataTable dtinvold = dsTally.Tables["INVENTORYALLOCATIONS.LIST"];
                        // The column name is bracketed because it contains a dot. The value is
                        // left unquoted because the generated key is numeric.
                        DataRow[] drinvoalloc = dtinvold.Select("[ALLLEDGERENTRIES.LIST_ID]=" + allled_list, "");
                        if (drinvoalloc.Length > 0)
                            ilen++;
                    }
                    // When the voucher has no matching ledger entries, this comparison is skipped
                    // and the result stays false even if dtTran is empty.
                    if (ilen != dtTran.Rows.Count)
                        status = false;
                    else
                        status = true;
                }
            }
        }
        return status;
    }

    /// <summary>
    /// Uses gvoucher_id from the last compareItemTaxRate call, not VOUCHERKEY. It returns the list
    /// id of the first entry with ISDEEMEDPOSITIVE = 'Yes', taken from LEDGERENTRIES.LIST when that
    /// table exists and otherwise from ALLLEDGERENTRIES.LIST. It returns an empty string when
    /// nothing matches.
    /// </summary>
    private string getLEDGERENTRIES_LIST_ID(DataSet dsTally, string VOUCHERKEY)
    {
        string ledentries_list = "";
        DataTable dtVoucher = dsTally.Tables["VOUCHER"];
        DataRow[] drvoucher = dtVoucher.Select("voucher_id='" + gvoucher_id + "'", "");
        if (drvoucher.Length > 0)
        {
            int voucherid = Convert.ToInt32(drvoucher[0]["VOUCHER_ID"].ToString());
            if (dsTally.Tables.Contains("LEDGERENTRIES.LIST"))
            {
                DataTable dtLedger = dsTally.Tables["LEDGERENTRIES.LIST"];
                DataRow[] drledgers = dtLedger.Select("voucher_id='" + gvoucher_id + "' and ISDEEMEDPOSITIVE='Yes'", "");
                if (drledgers.Length > 0)
                    ledentries_list = drledgers[0]["LEDGERENTRIES.LIST_ID"].ToString();
            }
            else if (dsTally.Tables.Contains("ALLLEDGERENTRIES.LIST"))
            {
                DataTable dtLedger = dsTally.Tables["ALLLEDGERENTRIES.LIST"];
                DataRow[] drledgers = dtLedger.Select("voucher_id='" + gvoucher_id + "' and ISDEEMEDPOSITIVE='Yes'", "");
                if (drledgers.Length > 0)
                    ledentries_list = drledgers[0]["ALLLEDGERENTRIES.LIST_ID"].ToString();
            }
        }
        return ledentries_list;
    }
    /// <summary>
    /// Case-insensitive name match in which only the requested name is trimmed. For example, "
    /// voucher " matches a table named VOUCHER, but a table name with its own spaces would not
    /// match.
    /// </summary>
    private bool find_table(DataSet ds, string tablename)
    {
        bool status = false;
        for (int i = 0; i < ds.Tables.Count; i++)
        {
            if (tablename.Trim().ToLower() == ds.Tables[i].TableName.ToLower())
            {
                status = true;
                break;
            }            
        }
        return status; ;
    }
    /// <summary>
    /// Strips the tax labels, percent and at signs, then parses what remains as a decimal. "CGST @
    /// 9%" gives "9", and "IGST 18.00%" gives "18.00" because decimal keeps its scale. The
    /// replacements are case-sensitive, so "cgst 9%" leaves "cgst 9", which fails to parse and
    /// returns an empty string.
    /// </summary>
    private string getCGSTIGSTSGST(string str)
    {
        string str1 = "";
        str = str.Replace("CGST", "");
        str = str.Replace("SGST", "");
        str = str.Replace("IGST", "");
        str = str.Replace("%", "");
        str = str.Replace("@", "");
        str1 = str.Trim();
        try
        {
            str1 = Convert.ToDecimal(str1).ToString();
        }
        catch
        {
            str1 = "";
        }
        return str1;
    }
    
    /// <summary>
    /// The state code is compared as quoted text against statecodenum. No match gives an empty
    /// string, and a match is proper-cased, so "ABC DEF" becomes "Abc def".
    /// </summary>
    private string gststatenamebygstcode(DataTable tblStateList,string statecode)
    {
        string stateName = "";
        DataRow[] drSelect = null;
        drSelect = tblStateList.Select("statecodenum='" + statecode + "'", "");
        if (drSelect.Length > 0)
            stateName = drSelect[0]["Statename"].ToString().Trim();
        return getProperCase(stateName);
    }
    /// <summary>
    /// Capitalises only the first character of the whole string and lowercases the rest, not each
    /// word. Blank input returns an empty string.
    /// </summary>
    private string getProperCase(string str)
    {
        string str1 = "";
        str = str.Trim();
        if (str.Trim() != "")
        {
            char[] ch = str.ToCharArray();
            for (int j = 0; j < ch.Length; j++)
            {
                if (j == 0)
                    str1 = ch[j].ToString().ToUpper();
                else
                    str1 += ch[j].ToString().ToLower();
            }
        }
        return str1;
    }

    /// <summary>
    /// Unparseable or null input leaves TryParse's 0. Formatting with "0.00" rounds midpoints away
    /// from zero, so "2.345" becomes 2.35 and "12.5" becomes 12.50.
    /// </summary>
    public static decimal CDec(object value)
    {
        decimal res = 0;
        decimal.TryParse(Convert.ToString(value), out res);
        return Convert.ToDecimal(res.ToString("0.00"));
    }
    /// <summary>
    /// Sums the discount column after rounding each value through CDec. For example, 1.005 and
    /// 2.004 become 1.01 and 2.00, giving 3.01. An empty array gives 0.
    /// </summary>
    private decimal GetisocuntAmount(DataRow[] _drtran)
    {
        decimal dTotInvTotDisc = 0;
        for (int i = 0; i < _drtran.Length; i++)
        {
            dTotInvTotDisc = dTotInvTotDisc + TallyExport.CDec(_drtran[i]["discount"].ToString());
        }
        return dTotInvTotDisc;
    }
}
