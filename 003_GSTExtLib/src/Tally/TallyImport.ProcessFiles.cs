/*
 * Loads one directory of exported accounting XML into SQL Server for the client, year, period and
 * branch held in _codeNo, _year, _period and _branchId. The files are Master.xml and DayBook.xml,
 * plus StockSummary.xml and GSTRate.xml when present. Each file is first cleaned on disk, then
 * read into DataSets, retrying after automatic repairs when ADO.NET rejects the XML. A HEADER
 * column in Master.xml selects TDL mode, in which most tables are bulk-copied as they are into
 * tempdb staging tables and numbered usp_gst_ImportExportDataHelper calls do the rest. Otherwise,
 * rows are reshaped in memory into buffers that copy the staging tables' schema, and those buffers
 * are bulk-copied near the end. Failures in service runs are reported through OnFailed and
 * OnComplete before returning, while software runs throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

using Microsoft.Practices.EnterpriseLibrary.Data;

using GSTExtLib.GST;
using GSTExtLib.Sql;
using GSTExtLib.Utility;

namespace GSTExtLib.Tally
{
    public partial class TallyImport : Util
    {
        /// <summary>
        /// XmlDirectory must hold the exported files, and every file in it is rewritten in place by
        /// the cleaning loop. RootPath is used only to find MasterSchema.xsd when Master.xml fails
        /// its first load. isvalidateHSN makes invalid ledger HSN codes stop the import, and that
        /// check exists only in TDL mode. Nothing is returned: results go to database tables and to
        /// instance tables such as tblStkSum, tblGSTRates and tblGSTTypeOfSupply.
        /// </summary>
        public void ProcessFiles(string XmlDirectory, string RootPath, bool isvalidateHSN)
        {
            #region "Define variables"

            //r_xml- string readed from xml file.
            bool isModificationTDL = false;
            // Name of the table currently being bulk-copied. It is updated before each copy so
            // that the [step 1] and [step 2] error messages can name the table that failed.
            string tableName = string.Empty;
            string r_xml = string.Empty;
            string MasterXml;
            // Repair-attempt counter. It is reset to 0 before each of the DayBook, StockSummary
            // and GSTRate retry loops, so each file has its own repair budget.
            int loopTryCount;
            string DayBookXml;
            string StockSummaryXml;
            string GSTRateMasterXml;
            // Becomes true only when GSTRate.xml uses the ITEM element form. It changes both how
            // rate fields are read from each node and whether the STOCKGROUP staging path can be
            // taken.
            bool isImportTaxInfo;
            string usp_PostProcess;
            SqlManager sql;
            bool isStockBook;
            string sql_cmdText;
            DataSet dsTmp;
            DataSet dsTally;
            // Maps a voucher id to its type name and persisted view. It is filled from VOUCHER
            // rows in the non-TDL path, and every ledger and inventory row built later looks up
            // its voucher type here by VOUCHER_id.
            Dictionary<int, Voucher> dicVoucher;
            SqlManager sql_VoucherType;
            DataSet dsOut;
            // Holds a group's GRPNATURE value during the group re-parenting loop below.
            string tmpStateName;
            // Holds the HelpId 5 result in TDL mode. Its numbered tables supply the column list
            // for each daybook bulk copy, and it stays null in the other mode.
            DataSet dsupdate;
            #endregion

            #region "Process file"

            // In some cases we get invalid xml that needs remove some charactors

            foreach (string file in Directory.GetFiles(XmlDirectory))
            {
                // Reset for each file, so a file that cannot be read leaves this empty and the
                // fallback in the catch writes nothing back.
                r_xml = string.Empty;

                try
                {
                    r_xml = File.ReadAllText(file);

                    // The regex and this map must list the same four keys, because the lambda
                    // indexes the map with each matched text: three numeric character references
                    // and the raw U+0005 character. Each maps to an empty string, so
                    // 'A&#13;&#10;B' becomes 'AB'.
                    Dictionary<string, string> xmlEntityReplacements = new Dictionary<string, string>();
                    xmlEntityReplacements.Add("&#13;", "");
                    xmlEntityReplacements.Add("&#10;", "");
                    xmlEntityReplacements.Add("&#4;", "");
                    xmlEntityReplacements.Add("\u0005", "");

                    r_xml = Regex.Replace(r_xml, @"&#13;|&#10;|&#4;|\u0005", m => xmlEntityReplacements[m.Value]);

                    // The file is written back before the parse check. As a result, every file in
                    // the directory is rewritten, even one that was already well-formed.
                    File.WriteAllText(file, r_xml);

                    // The load only tests well-formedness and the document is then discarded. A
                    // parse failure, like a read or write failure, sends control to the catch.
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file);
                }
                catch
                {
                    try
                    {
                        // The fallback runs only when the read at the top succeeded. A file that
                        // could not be read stays as it was.
                        if (!string.IsNullOrEmpty(r_xml))
                        {
                            // Keeps only printable ASCII from space through tilde. This also
                            // removes tabs, line breaks and every non-ASCII letter, so "Café\r\n"
                            // becomes "Caf". Any failure while writing the result is swallowed,
                            // and the later load of that file meets the problem instead.
                            r_xml = Regex.Replace(r_xml, @"[^\u0020-\u007E]", string.Empty);
                            File.WriteAllText(file, r_xml);
                        }
                    }
                    catch { }
                }
            }

            // No existence check is made: a missing Master.xml fails the first read and then fails
            // again inside the fallback, where it is reported like any other master error.
            MasterXml = Path.Combine(XmlDirectory, "Master.xml");

            try
            {
                // First attempt: datasetMaster infers its schema from the whole file, with
                // whitespace nodes skipped. Any exception, from file access or from schema
                // inference, leads to the rebuild below.
                using (FileStream mStream = File.OpenRead(MasterXml))
                using (XmlTextReader reader = new XmlTextReader(mStream))
                {
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    datasetMaster.ReadXml(reader);
                }
            }
            catch
            {
                // The rebuild reads ledgers one at a time and takes GROUP from a schema-driven
                // read. It also collects party registration numbers on the way. Every failure
                // inside it, including the software-mode throw for a missing schema, reaches the
                // masterEx handler.
                try
                {
                    string _tmprootpath = string.Empty;
                    // Software runs look for the schema under RootPath itself. Other runs look two
                    // folder levels up, so RootPath C:\a\b\c gives C:\a.
                    if (execSource == ExecutionSource.Software)
                    {
                        _tmprootpath = RootPath;
                    }
                    else
                    {
                        _tmprootpath = new DirectoryInfo(RootPath).Parent.Parent.FullName;
                    }

                    string msXsd = Path.Combine(_tmprootpath, "BrineVik\\TallyImport\\MasterSchema.xsd");

                    if (!File.Exists(msXsd))
                    {
                        // A service run reports the missing schema and returns. A software run
                        // throws, and the catch below rethrows that exception to the caller.
                        if (execSource == ExecutionSource.Service)
                        {
                            OnFailed(new Event.FailedEventArgs("error#masterschema.xsd is missing."));
                            OnComplete(new Event.CompleteEventArgs());
                        }
                        else
                        {
                            throw new Exception("masterschema.xsd is missing");
                        }
                        return;
                    }

                    // Starts a fresh DataSet, so any tables the failed first attempt had partly
                    // read are discarded.
                    datasetMaster = new DataSet();

                    XmlDocument woDoc = new XmlDocument();
                    woDoc.Load(MasterXml);

                    XmlNodeList ledgerNodes = woDoc.SelectNodes("//LEDGER");
                    // Each LEDGER element is parsed and merged on its own, so one odd ledger does
                    // not decide the schema for the whole file. Encoding.ASCII turns any non-ASCII
                    // character into '?' before parsing.
                    for (int i = 0; i < ledgerNodes.Count; i++)
                    {
                        string ldgXml = ledgerNodes.Item(i).OuterXml;

                        using (MemoryStream lstream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(ldgXml)))
                        using (XmlTextReader reader = new XmlTextReader(lstream))
                        {
                            datasetMaster.ReadXml(reader);
                        }

                        // Only ledgers whose XML contains PARENT text exactly equal to Sundry
                        // Debtors or Sundry Creditors feed dicRegistrationDetailOldTally. Ledgers
                        // under any other parent are merged but not recorded.
                        if (ldgXml.Contains("<PARENT>Sundry Debtors</PARENT>") || ldgXml.Contains("<PARENT>Sundry Creditors</PARENT>"))
                        {
                            XmlDocument xDoc = new XmlDocument();
                            xDoc.LoadXml(ldgXml);

                            string ledName = string.Empty;
                            string stateTaxNumber = string.Empty;
                            string vattinNumber = string.Empty;

                            // The NAME attribute is required here: a party ledger without one
                            // throws and ends the master load through the handler below.
                            ledName = xDoc.SelectSingleNode("//LEDGER").Attributes["NAME"].Value;
                            if(xDoc.SelectSingleNode("//SALESTAXNUMBER") != null)
                            {
                                stateTaxNumber = xDoc.SelectSingleNode("//SALESTAXNUMBER").InnerText;
                            }
                            if (xDoc.SelectSingleNode("//VATTINNUMBER") != null)
                            {
                                vattinNumber = xDoc.SelectSingleNode("//VATTINNUMBER").InnerText;
                            }
                            // The first ledger with a given name wins. SALESTAXNUMBER is
                            // preferred, and VATTINNUMBER is used only when the former is empty,
                            // so a ledger with neither stores an empty string. The voucher step
                            // reads this map only for vouchers that carry neither tax-number
                            // column.
                            if (!dicRegistrationDetailOldTally.ContainsKey(ledName))
                            {
                                dicRegistrationDetailOldTally.Add(ledName, (string.IsNullOrEmpty(stateTaxNumber) ? vattinNumber : stateTaxNumber));
                            }
                        }
                    }

                    // GROUP is taken from a separate read of the whole file with the schema loaded
                    // first. The schema then fixes the tables instead of inference, and only GROUP
                    // is kept from that read.
                    byte[] fileBytes = File.ReadAllBytes(MasterXml);
                    DataSet mff = new DataSet();

                    using (MemoryStream mauStream = new MemoryStream(fileBytes))
                    using (XmlTextReader mfReader = new XmlTextReader(mauStream))
                    {
                        mfReader.WhitespaceHandling = WhitespaceHandling.None;
                        mff.ReadXmlSchema(msXsd);
                        mff.ReadXml(mfReader);
                    }

                    // Copy() is needed because a DataTable can belong to only one DataSet. If mff
                    // has no GROUP table, the indexer returns null, and the call fails and is
                    // handled as a master error.
                    datasetMaster.Tables.Add(mff.Tables["GROUP"].Copy());
                }
                catch (Exception masterEx)
                {
                    // The same reporting pattern is used throughout: a service run raises OnFailed
                    // with an "error#" prefix and then OnComplete, and returns. Any other run
                    // rethrows the exception.
                    if (execSource == ExecutionSource.Service)
                    {
                        OnFailed(new Event.FailedEventArgs("error#" + masterEx.Message));
                        OnComplete(new Event.CompleteEventArgs());
                    }
                    else
                    {
                        throw masterEx;
                    }
                    return;
                }
            }

            #region "Daybook"

            // The loop ends only at the break below, or by a return or throw from the final
            // fallback. Each repair ends in continue and rereads the file.
            loopTryCount = 0;

            while (true)
            {
                DayBookXml = Path.Combine(XmlDirectory, "DayBook.xml");

                try
                {
                    // Each attempt reads into the same datasetDayBook field. Only the final
                    // fallback replaces it with a new DataSet.
                    using (FileStream dbStream = File.OpenRead(DayBookXml))
                    using (XmlTextReader reader = new XmlTextReader(dbStream))
                    {
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        datasetDayBook.ReadXml(reader);
                    }
                }
                catch (Exception dbEx)
                {
                    // Handles ADO.NET's duplicate-column error. The counter is shared with the
                    // nested-relation case below and is raised before it is tested, so at most
                    // nine repairs happen in total before the attribute-stripping fallback.
                    if (dbEx.Message.ToLower().Contains("a column named") && dbEx.Message.ToLower().Contains("already belongs to this datatable"))
                    {
                        loopTryCount++;
                        if (loopTryCount < 10)
                        {
                            // Takes the text between the two phrases. For "A column named
                            // 'ADDRESS' already belongs to this DataTable", that text is "
                            // 'ADDRESS' ", and removing the quotes and trimming leaves ADDRESS.
                            // The next line also strips the nested-table wording when the message
                            // has it.
                            int indexColName = dbEx.Message.ToLower().IndexOf("a column named");
                            indexColName += "a column named".Length;
                            int indexColNameEnd = dbEx.Message.ToLower().IndexOf("already belongs to this datatable", indexColName);
                            string columnName = dbEx.Message.Substring(indexColName, indexColNameEnd - indexColName).Replace("'", "").Trim();
                            columnName = columnName.Replace(@": a nested table with the same name", "");
                            // RemoveTableUsingColumnName is given the file path and the extracted
                            // name, and the loop then rereads DayBook.xml from disk.
                            RemoveTableUsingColumnName(DayBookXml, columnName);
                            continue;
                        }
                    }
                    if (dbEx.Message.ToLower().Contains("Cannot add constraint to DataTable".ToLower()) && dbEx.Message.ToLower().Contains("which is a child table in two nested relations".ToLower()))
                    {
                        loopTryCount++;
                        if (loopTryCount < 10)
                        {
                            // The table name is the text between the first two single quotes of
                            // the message, so "Cannot add constraint to DataTable 'X' ..." gives
                            // X.
                            int indexOfTableName = dbEx.Message.ToLower().IndexOf("'");
                            indexOfTableName += "'".Length;
                            int indexOfTableNameEnd = dbEx.Message.ToLower().IndexOf("'", indexOfTableName);
                            string nestedTableName = dbEx.Message.Substring(indexOfTableName, indexOfTableNameEnd - indexOfTableName).Replace("'", "").Trim();

                            RemoveTableUsingColumnName(DayBookXml, nestedTableName);
                            continue;
                        }
                    }
                    // The last resort is reached once no repair applies or the counter has run
                    // out. A new DataSet is read from the string that RemoveAttributes returns for
                    // the ENVELOPE element, encoded as ASCII. If this also fails, the import ends.
                    try
                    {
                        datasetDayBook = new DataSet();
                        string dbXmlAttributeRemoved = RemoveAttributes(DayBookXml, "ENVELOPE");
                        using (MemoryStream dbaStream = new MemoryStream(Encoding.ASCII.GetBytes(dbXmlAttributeRemoved)))
                        {
                            datasetDayBook.ReadXml(dbaStream);
                        }
                    }
                    catch (Exception daybook_ex)
                    {
                        if (execSource == ExecutionSource.Service)
                        {
                            OnFailed(new Event.FailedEventArgs("error#" + daybook_ex.Message));
                            OnComplete(new Event.CompleteEventArgs());
                        }
                        else
                        {
                            throw daybook_ex;
                        }
                        return;
                    }
                }

                // Reached after a successful read or after the fallback; a repair never reaches
                // it, because it continues the loop first.
                break;
            }

            #endregion "Daybook"

            #region "StockSummary"

            //Stock Summary table
            StockSummaryXml = Path.Combine(XmlDirectory, "StockSummary.xml");

            loopTryCount = 0;

            // StockSummary.xml is optional. Without it tblStkSum gets no columns or rows here, and
            // Stock_Book is later stored as 0.
            if (File.Exists(StockSummaryXml))
            {
                while (true)
                {
                    try
                    {
                        // The file is reread into memory on every attempt, so the repaired text
                        // written in the catch is what the next attempt parses.
                        using (MemoryStream stkStream = new MemoryStream(File.ReadAllBytes(StockSummaryXml)))
                        using (XmlTextReader reader = new XmlTextReader(stkStream))
                        {
                            reader.WhitespaceHandling = WhitespaceHandling.None;
                            datasetStockSummary.ReadXml(reader);
                        }
                    }
                    catch (Exception stk_ex)
                    {
                        // Here the limit is tested before the increment, so up to ten tag repairs
                        // are tried. An error of another kind while under the limit leaves the
                        // catch and reaches the break, so processing goes on with whatever rows
                        // were read. At the limit, any error is reported or rethrown.
                        if (loopTryCount < 10)
                        {
                            if (stk_ex.Message.ToLower().Contains("does not match the end tag of".ToLower()))
                            {
                                loopTryCount++;
                                // Repairs malformed closing tags. If the first quoted name in the
                                // message is DSPACCNAME, every "?/DSPACCNAME" in the file becomes
                                // "</DSPACCNAME>" and the file is saved before the retry.
                                int indexOfTableName = stk_ex.Message.ToLower().IndexOf("'");
                                indexOfTableName += "'".Length;
                                int indexOfTableNameEnd = stk_ex.Message.ToLower().IndexOf("'", indexOfTableName);
                                string tagName = stk_ex.Message.Substring(indexOfTableName, indexOfTableNameEnd - indexOfTableName).Replace("'", "").Trim();

                                string r_String = File.ReadAllText(StockSummaryXml);
                                r_String = r_String.Replace("?/" + tagName, "</" + tagName);
                                File.WriteAllText(StockSummaryXml, r_String);
                                continue;
                            }
                        }
                        else
                        {
                            if (execSource == ExecutionSource.Service)
                            {
                                OnFailed(new Event.FailedEventArgs("error#" + stk_ex.Message));
                                OnComplete(new Event.CompleteEventArgs());
                            }
                            else
                            {
                                throw stk_ex;
                            }
                            return;
                        }
                    }

                    break;
                }

                #region "Setup tblStkSum columns and add StockItems List"

                // Expects tblStkSum to lack these columns; adding a column name the table already
                // has throws.
                tblStkSum.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id", typeof(string)),
                                                              new DataColumn("FinYear", typeof(int)),
                                                              new DataColumn("Period", typeof(int)),
                                                              new DataColumn("BranchId", typeof(int)),
                                                              new DataColumn("AccountName", typeof(string)) });
                tblStkSum.AcceptChanges();

                // These defaults stamp each row added below with the client, year, period and
                // branch, so each row sets only AccountName.
                tblStkSum.Columns["Client_Id"].DefaultValue = _codeNo;
                tblStkSum.Columns["FinYear"].DefaultValue = _year;
                tblStkSum.Columns["Period"].DefaultValue = _period;
                tblStkSum.Columns["BranchId"].DefaultValue = _branchId;
                tblStkSum.AcceptChanges();

                // Adds one stock row for each DSPACCNAME element, using its DSPDISPNAME as the
                // account name. A file without that element gives a table with columns but no
                // rows.
                if (datasetStockSummary != null && datasetStockSummary.Tables.Contains("DSPACCNAME"))
                {
                    foreach (DataRow row in datasetStockSummary.Tables["DSPACCNAME"].Rows)
                    {
                        DataRow stkRow = tblStkSum.NewRow();
                        stkRow["AccountName"] = row["DSPDISPNAME"];
                        tblStkSum.Rows.Add(stkRow);
                    }

                    tblStkSum.AcceptChanges();
                }

                #endregion
            }

            // HttpContext.Current is null outside an ASP.NET request, so the session flag is set
            // only for software runs made within a web request.
            if (execSource == ExecutionSource.Software && System.Web.HttpContext.Current != null)
            {
                System.Web.HttpContext.Current.Session["importsource"] = "TALLY";
            }

            #endregion

            #region "GSTRate Master"

            // The columns are added even when GSTRate.xml is absent. Rows come only from the
            // per-node parsing below, and the STOCKGROUP path replaces this whole table with the
            // procedure's result.
            tblGSTRates.Columns.Add("CodeNo", typeof(string));
            tblGSTRates.Columns.Add("FinYear", typeof(int));
            tblGSTRates.Columns.Add("Period", typeof(int));
            tblGSTRates.Columns.Add("BranchId", typeof(int));
            tblGSTRates.Columns.Add("ITEMNAME", typeof(string));
            tblGSTRates.Columns.Add("GSTAPPLFROM", typeof(string));
            tblGSTRates.Columns.Add("GSTHSNCODE", typeof(string));
            tblGSTRates.Columns.Add("GSTTAXTYPE", typeof(string));
            tblGSTRates.Columns.Add("IGSTRATE", typeof(decimal));
            tblGSTRates.Columns.Add("CGSTRATE", typeof(decimal));
            tblGSTRates.Columns.Add("SGSTRATE", typeof(decimal));
            tblGSTRates.Columns.Add("CESSRATE", typeof(decimal));
            tblGSTRates.Columns.Add("CESSRATEVALUATIONTYPE", typeof(string));
            tblGSTRates.Columns.Add("CESSQTY", typeof(decimal));
            tblGSTRates.Columns.Add("ISREVERSECHARGEAPPLICABLE", typeof(string));
            tblGSTRates.AcceptChanges();

            // Defaults fill the four key columns of every parsed rate row, so the parsing code
            // never sets them.
            tblGSTRates.Columns["CodeNo"].DefaultValue = _codeNo;
            tblGSTRates.Columns["FinYear"].DefaultValue = _year;
            tblGSTRates.Columns["Period"].DefaultValue = _period;
            tblGSTRates.Columns["BranchId"].DefaultValue = _branchId;
            tblGSTRates.AcceptChanges();

            GSTRateMasterXml = System.IO.Path.Combine(XmlDirectory, "GSTRate.xml");
            loopTryCount = 0;

            if (File.Exists(GSTRateMasterXml))
            {
                while (true)
                {
                    // The bytes are reread at the top of every pass, so the parse after a repair
                    // sees the rewritten file.
                    byte[] gstRateFileBytes = File.ReadAllBytes(GSTRateMasterXml);
                    XmlDocument doc = new XmlDocument();

                    try
                    {
                        using (MemoryStream grStream = new MemoryStream(gstRateFileBytes))
                        {
                            doc.Load(grStream);
                        }
                    }
                    catch (Exception grxmlmatch_ex)
                    {
                        // A file that contains the text "Could not find Report" is treated as
                        // having no rate data. The loop ends at once, and neither HelpId 3 nor any
                        // row parsing runs.
                        if (File.ReadAllText(GSTRateMasterXml).Contains("Could not find Report"))
                        {
                            break;
                        }

                        // The retry rules match the stock summary loop: up to ten end-tag repairs,
                        // a fall-through for other errors while under the limit, and reporting or
                        // rethrowing once the limit is reached.
                        if (loopTryCount < 10)
                        {
                            if (grxmlmatch_ex.Message.ToLower().Contains("does not match the end tag of".ToLower()))
                            {
                                loopTryCount++;

                                #region "Fixed xml tag issue automatically"

                                // Same repair as for the stock summary: the first quoted tag name
                                // in the message is used to turn "?/NAME" into "</NAME>"
                                // throughout the file.
                                int indexOfTableName = grxmlmatch_ex.Message.ToLower().IndexOf("'");
                                indexOfTableName += "'".Length;
                                int indexOfTableNameEnd = grxmlmatch_ex.Message.ToLower().IndexOf("'", indexOfTableName);
                                string tagName = grxmlmatch_ex.Message.Substring(indexOfTableName, indexOfTableNameEnd - indexOfTableName).Replace("'", "").Trim();

                                string r_String = File.ReadAllText(GSTRateMasterXml);
                                r_String = r_String.Replace("?/" + tagName, "</" + tagName);
                                File.WriteAllText(GSTRateMasterXml, r_String);

                                continue;

                                #endregion
                            }
                        }
                        else
                        {
                            if (execSource == ExecutionSource.Service)
                            {
                                OnFailed(new Event.FailedEventArgs("error#" + grxmlmatch_ex.Message));
                                OnComplete(new Event.CompleteEventArgs());
                            }
                            else
                            {
                                throw grxmlmatch_ex;
                            }
                            return;
                        }
                    }

                    isImportTaxInfo = false;

                    // Uses the first element name that occurs: GSTMASTERITEMSRATE, then
                    // GSTMASTERSTKGRPDISPLAY, then ITEM. Only the ITEM form sets isImportTaxInfo.
                    // A document with none of the three yields an empty list, so no rows are
                    // added.
                    XmlNodeList nodeGSTRate = doc.GetElementsByTagName("GSTMASTERITEMSRATE");
                    if (nodeGSTRate.Count == 0)
                    {
                        nodeGSTRate = doc.GetElementsByTagName("GSTMASTERSTKGRPDISPLAY");
                        if (nodeGSTRate.Count == 0)
                        {
                            nodeGSTRate = doc.GetElementsByTagName("ITEM");

                            if (nodeGSTRate.Count > 0)
                            {
                                isImportTaxInfo = true;
                            }
                        }
                    }

                    // HelpId 3 runs once for every GSTRate.xml that gets past the "Could not find
                    // Report" check, before any rate staging. Its result is not read.
                    SqlManager smitemrate = new SqlManager(_year);
                    smitemrate.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 3, _codeNo, _period, _branchId, _year });

                    DataSet dsStockGroup;

                    // The table-by-table staging path is taken only when the ITEM form also has
                    // STOCKGROUP elements. Every other case parses the matched nodes into
                    // tblGSTRates below.
                    if (isImportTaxInfo && doc.GetElementsByTagName("STOCKGROUP").Count > 0)
                    {
                        dsStockGroup = new DataSet();
                        // The file is read again so that ReadXml infers one table per repeated
                        // element, together with the generated *_Id columns that link nested
                        // tables.
                        using (System.IO.StreamReader reader = new StreamReader(GSTRateMasterXml))
                        {
                            dsStockGroup.ReadXml(reader);
                        }

                        try
                        {
                            // Each inferred table gets a CODENO column defaulting to _codeNo. It
                            // is bulk-copied to a same-named GSTRATE_* table in tempdb, mapping
                            // only the columns that the XML actually produced, under their own
                            // names.
                            if (dsStockGroup.Tables.Contains("GSTCLASSIFICATION"))
                            {
                                // tableName is set before each copy so that the [step 1] message
                                // can name the table that failed.
                                tableName = "GSTRATE_GSTCLASSIFICATION";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["GSTCLASSIFICATION"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["GSTCLASSIFICATION"].Columns.Contains("NAME"))
                                {
                                    dicLedCol2.Add("NAME", "NAME");
                                }

                                if (dsStockGroup.Tables["GSTCLASSIFICATION"].Columns.Contains("GSTCLASSIFICATION_Id"))
                                {
                                    dicLedCol2.Add("GSTCLASSIFICATION_Id", "GSTCLASSIFICATION_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["GSTCLASSIFICATION"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("STOCKGROUP"))
                            {
                                tableName = "GSTRATE_STOCKGROUP";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["STOCKGROUP"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["STOCKGROUP"].Columns.Contains("NAME"))
                                {
                                    dicLedCol2.Add("NAME", "NAME");
                                }

                                if (dsStockGroup.Tables["STOCKGROUP"].Columns.Contains("STOCKGROUP_Id"))
                                {
                                    dicLedCol2.Add("STOCKGROUP_Id", "STOCKGROUP_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["STOCKGROUP"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("APPLICABILITY"))
                            {
                                tableName = "GSTRATE_APPLICABILITY";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["APPLICABILITY"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("GSTAPPLFROM"))
                                {
                                    dicLedCol2.Add("GSTAPPLFROM", "GSTAPPLFROM");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("HSNMASTERNAME"))
                                {
                                    dicLedCol2.Add("HSNMASTERNAME", "HSNMASTERNAME");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("GSTHSNCODE"))
                                {
                                    dicLedCol2.Add("GSTHSNCODE", "GSTHSNCODE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("GSTTAXTYPE"))
                                {
                                    dicLedCol2.Add("GSTTAXTYPE", "GSTTAXTYPE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("IGSTRATE"))
                                {
                                    dicLedCol2.Add("IGSTRATE", "IGSTRATE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("CGSTRATE"))
                                {
                                    dicLedCol2.Add("CGSTRATE", "CGSTRATE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("SGSTRATE"))
                                {
                                    dicLedCol2.Add("SGSTRATE", "SGSTRATE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("CESSRATE"))
                                {
                                    dicLedCol2.Add("CESSRATE", "CESSRATE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("GSTINELIGIBLEITC"))
                                {
                                    dicLedCol2.Add("GSTINELIGIBLEITC", "GSTINELIGIBLEITC");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("ISREVERSECHARGEAPPLICABLE"))
                                {
                                    dicLedCol2.Add("ISREVERSECHARGEAPPLICABLE", "ISREVERSECHARGEAPPLICABLE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("APPLICABILITY_Id"))
                                {
                                    dicLedCol2.Add("APPLICABILITY_Id", "APPLICABILITY_Id");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("STOCKGROUP_Id"))
                                {
                                    dicLedCol2.Add("STOCKGROUP_Id", "STOCKGROUP_Id");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("ITEM_Id"))
                                {
                                    dicLedCol2.Add("ITEM_Id", "ITEM_Id");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("GSTCLASSIFICATION_Id"))
                                {
                                    dicLedCol2.Add("GSTCLASSIFICATION_Id", "GSTCLASSIFICATION_Id");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("CESSRATEVALUATIONTYPE"))
                                {
                                    dicLedCol2.Add("CESSRATEVALUATIONTYPE", "CESSRATEVALUATIONTYPE");
                                }

                                if (dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("CESSQTY"))
                                {
                                    dicLedCol2.Add("CESSQTY", "CESSQTY");
                                }

                                // Blank CessQty strings are set to "0" before the bulk copy, so
                                // the destination does not have to convert an empty string to a
                                // number. The Select is case-insensitive for column names, and it
                                // runs only when the APPLICABILITY table has a CESSQTY column.
                                DataRow[] cessQtyIsBlanks = dsStockGroup.Tables["APPLICABILITY"].Columns.Contains("CESSQTY") ? dsStockGroup.Tables["APPLICABILITY"].Select("CessQty = ''") : new DataRow[0];

                                foreach (DataRow cessQtyIsBlank in cessQtyIsBlanks)
                                {
                                    cessQtyIsBlank["CessQty"] = "0";
                                }

                                // AcceptChanges commits the CessQty edits, so the rows go to the
                                // bulk copy as unchanged rows holding the new values.
                                dsStockGroup.Tables["APPLICABILITY"].AcceptChanges();

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["APPLICABILITY"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("STATENAME"))
                            {
                                tableName = "GSTRATE_STATENAME";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["STATENAME"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["STATENAME"].Columns.Contains("GSTTAXTYPE"))
                                {
                                    dicLedCol2.Add("GSTTAXTYPE", "GSTTAXTYPE");
                                }

                                // Both STATENAME_Id and STATENAME_Id_0 may be inferred when
                                // STATENAME is nested under more than one parent element, so each
                                // is mapped only if present.
                                if (dsStockGroup.Tables["STATENAME"].Columns.Contains("STATENAME_Id"))
                                {
                                    dicLedCol2.Add("STATENAME_Id", "STATENAME_Id");
                                }

                                if (dsStockGroup.Tables["STATENAME"].Columns.Contains("STATENAME_Id_0"))
                                {
                                    dicLedCol2.Add("STATENAME_Id_0", "STATENAME_Id_0");
                                }

                                if (dsStockGroup.Tables["STATENAME"].Columns.Contains("APPLICABILITY_Id"))
                                {
                                    dicLedCol2.Add("APPLICABILITY_Id", "APPLICABILITY_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["STATENAME"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("ITEM"))
                            {
                                tableName = "GSTRATE_ITEM";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["ITEM"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["ITEM"].Columns.Contains("NAME"))
                                {
                                    dicLedCol2.Add("NAME", "NAME");
                                }

                                if (dsStockGroup.Tables["ITEM"].Columns.Contains("STOCKGROUP"))
                                {
                                    dicLedCol2.Add("STOCKGROUP", "STOCKGROUP");
                                }

                                if (dsStockGroup.Tables["ITEM"].Columns.Contains("ITEM_Id"))
                                {
                                    dicLedCol2.Add("ITEM_Id", "ITEM_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["ITEM"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("GSTSLABRATES"))
                            {
                                tableName = "GSTRATE_GSTSLABRATES";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["GSTSLABRATES"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["GSTSLABRATES"].Columns.Contains("GSTSLABRATES_Id"))
                                {
                                    dicLedCol2.Add("GSTSLABRATES_Id", "GSTSLABRATES_Id");
                                }

                                if (dsStockGroup.Tables["GSTSLABRATES"].Columns.Contains("STATENAME_Id"))
                                {
                                    dicLedCol2.Add("STATENAME_Id", "STATENAME_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["GSTSLABRATES"]);
                                }
                            }

                            if (dsStockGroup.Tables.Contains("RATEDETAILS"))
                            {
                                tableName = "GSTRATE_RATEDETAILS";
                                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                                dcCodeNo.DefaultValue = _codeNo;
                                dsStockGroup.Tables["RATEDETAILS"].Columns.Add(dcCodeNo);

                                Dictionary<string, string> dicLedCol2 = new Dictionary<string, string>();
                                dicLedCol2.Add("CODENO", "CODENO");

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("GSTTAXTYPE"))
                                {
                                    dicLedCol2.Add("GSTTAXTYPE", "GSTTAXTYPE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("TOITEMRATE"))
                                {
                                    dicLedCol2.Add("TOITEMRATE", "TOITEMRATE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("CALCULATIONTYPE"))
                                {
                                    dicLedCol2.Add("CALCULATIONTYPE", "CALCULATIONTYPE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("IGSTRATE"))
                                {
                                    dicLedCol2.Add("IGSTRATE", "IGSTRATE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("CGSTRATE"))
                                {
                                    dicLedCol2.Add("CGSTRATE", "CGSTRATE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("SGSTRATE"))
                                {
                                    dicLedCol2.Add("SGSTRATE", "SGSTRATE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("CESSRATE"))
                                {
                                    dicLedCol2.Add("CESSRATE", "CESSRATE");
                                }

                                if (dsStockGroup.Tables["RATEDETAILS"].Columns.Contains("GSTSLABRATES_Id"))
                                {
                                    dicLedCol2.Add("GSTSLABRATES_Id", "GSTSLABRATES_Id");
                                }

                                if (dicLedCol2.Count > 0)
                                {
                                    smitemrate.BulkCopy(dicLedCol2, "tempdb.dbo." + tableName, dsStockGroup.Tables["RATEDETAILS"]);
                                }
                            }
                        }
                        catch (Exception dex)
                        {
                            // Any failure in the GSTRATE_* staging is rethrown as a new exception
                            // that carries the last table name and the original message.
                            throw new Exception("[step 1] Error occured while inserting bulk data in [" + tableName + "] table." + Environment.NewLine + Environment.NewLine + dex.Message);
                        }

                        // HelpId 4 builds the rates from the staged tables. Its first result table
                        // replaces tblGSTRates outright, so the column layout defined at the top
                        // of this region no longer applies, and the final copy checks each column
                        // before mapping it.
                        dsTmp = smitemrate.ExecuteDataSet("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 4, _codeNo, _period, _branchId, _year });

                        tblGSTRates = dsTmp.Tables[0];
                    }
                    else
                    {
                        foreach (XmlNode node in nodeGSTRate)
                        {
                            string ItemName = "";
                            string ApplicableFrom = "";
                            string GSTHSNCode = "";
                            string IGSTTaxType = "";
                            string IGSTRate = "";
                            string CGSTRate = "";
                            string SGSTRate = "";
                            string CESSRate = "";

                            // In the ITEM form the first child holds the item name, and each later
                            // child is one rate entry with seven fields in fixed positions:
                            // applicable-from, HSN, tax type, IGST, CGST, SGST and cess. One row
                            // is produced per entry.
                            if (isImportTaxInfo)
                            {
                                ItemName = node.ChildNodes[0].InnerText;

                                for (int i = 1; i < node.ChildNodes.Count; i++)
                                {
                                    // Parentheses are stripped from every field, and the percent
                                    // sign is also stripped from the four rates.
                                    ApplicableFrom = node.ChildNodes[i].ChildNodes[0].InnerText.Replace("(", "").Replace(")", "");
                                    GSTHSNCode = node.ChildNodes[i].ChildNodes[1].InnerText.Replace("(", "").Replace(")", "");
                                    IGSTTaxType = node.ChildNodes[i].ChildNodes[2].InnerText.Replace("(", "").Replace(")", "");
                                    IGSTRate = node.ChildNodes[i].ChildNodes[3].InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    CGSTRate = node.ChildNodes[i].ChildNodes[4].InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    SGSTRate = node.ChildNodes[i].ChildNodes[5].InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    CESSRate = node.ChildNodes[i].ChildNodes[6].InnerText.Replace("(", "").Replace(")", "").Replace("%", "");

                                    DataRow itemGST = tblGSTRates.NewRow();
                                    itemGST["ITEMNAME"] = ItemName;

                                    // A non-blank applicable-from is stored as text and converted
                                    // to a date only in the final staging step. A blank one gets
                                    // the fixed default below.
                                    if (!string.IsNullOrEmpty(ApplicableFrom))
                                    {
                                        itemGST["GSTAPPLFROM"] = ApplicableFrom;
                                    }
                                    else
                                    {
                                        itemGST["GSTAPPLFROM"] = new DateTime(2017, 7, 1); // GST Introduced Date
                                    }

                                    // Keeps digits only, so "(8471 30)" becomes "847130". The
                                    // length is capped at eight digits later, just before the bulk
                                    // copy.
                                    GSTHSNCode = System.Text.RegularExpressions.Regex.Replace(GSTHSNCode, "[^0-9]", "");
                                    itemGST["GSTHSNCODE"] = GSTHSNCode;

                                    // "Exempt" becomes "Exempted", and blank or "Unknown" becomes
                                    // "Non-Gst". Any other tax type, such as "Taxable", is kept as
                                    // read.
                                    switch (IGSTTaxType)
                                    {
                                        case "Exempt":
                                            IGSTTaxType = "Exempted";
                                            break;
                                        case "":
                                        case "Unknown":
                                            IGSTTaxType = "Non-Gst";
                                            break;
                                    }

                                    itemGST["GSTTAXTYPE"] = IGSTTaxType;

                                    // decimal.TryParse leaves 0 when it fails, and a rate above
                                    // 100 is also stored as 0. So "18%" becomes "18" and then 18,
                                    // "NIL" becomes 0, and "1800" becomes 0. The same variable is
                                    // reused for all four rates.
                                    decimal tmpGSTRate = 0;

                                    decimal.TryParse(IGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["IGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(CGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["CGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(SGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["SGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(CESSRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["CESSRATE"] = tmpGSTRate;

                                    tblGSTRates.Rows.Add(itemGST);
                                }
                            }
                            else
                            {
                                // In the other two forms the matched node holds the item name, and
                                // its next seven siblings hold the same seven fields in the same
                                // order. The catch drops a node whose sibling chain is too short,
                                // without adding a row.
                                try
                                {
                                    ItemName = node.InnerText;
                                    ApplicableFrom = node.NextSibling.InnerText.Replace("(", "").Replace(")", "");
                                    GSTHSNCode = node.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "");
                                    IGSTTaxType = node.NextSibling.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "");
                                    IGSTRate = node.NextSibling.NextSibling.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    CGSTRate = node.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    SGSTRate = node.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "").Replace("%", "");
                                    CESSRate = node.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.NextSibling.InnerText.Replace("(", "").Replace(")", "").Replace("%", "");

                                    DataRow itemGST = tblGSTRates.NewRow();
                                    itemGST["ITEMNAME"] = ItemName;

                                    if (!string.IsNullOrEmpty(ApplicableFrom))
                                    {
                                        itemGST["GSTAPPLFROM"] = ApplicableFrom;
                                    }
                                    else
                                    {
                                        itemGST["GSTAPPLFROM"] = new DateTime(2017, 7, 1); // GST Introduced Date
                                    }

                                    // The same digit-only HSN cleanup, tax-type mapping and rate
                                    // limits as the ITEM form apply to this form.
                                    GSTHSNCode = System.Text.RegularExpressions.Regex.Replace(GSTHSNCode, "[^0-9]", "");
                                    itemGST["GSTHSNCODE"] = GSTHSNCode;

                                    switch (IGSTTaxType)
                                    {
                                        case "Exempt":
                                            IGSTTaxType = "Exempted";
                                            break;
                                        case "":
                                        case "Unknown":
                                            IGSTTaxType = "Non-Gst";
                                            break;
                                    }

                                    itemGST["GSTTAXTYPE"] = IGSTTaxType;

                                    decimal tmpGSTRate = 0;

                                    decimal.TryParse(IGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["IGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(CGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["CGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(SGSTRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["SGSTRATE"] = tmpGSTRate;

                                    decimal.TryParse(CESSRate, out tmpGSTRate);

                                    if (tmpGSTRate > 100) tmpGSTRate = 0;

                                    itemGST["CESSRATE"] = tmpGSTRate;

                                    tblGSTRates.Rows.Add(itemGST);
                                }
                                catch { }
                            }
                        }
                    }

                    // One pass is enough once a document has parsed. Only repairs go round the
                    // loop again.
                    break;
                }
            }

            #endregion

            #region "Master file"

            // The only place isModificationTDL is set is here: TDL mode is on when Master.xml's
            // HEADER table has a TALLYREQUESTSRC column. The flag decides almost every branch from
            // here on.
            if (datasetMaster.Tables.Contains("HEADER"))
            {
                if (datasetMaster.Tables["HEADER"].Columns.Contains("TALLYREQUESTSRC"))
                {
                    isModificationTDL = true;
                }
            }

            // Records the mode on the client's pinfo row on every run, as "TDL" or as an empty
            // string. Unlike the later insert-or-update, this UPDATE changes nothing when no row
            // exists yet.
            string usp_1 = "UPDATE [dbo].[syn_cd_tbl_gst_pinfo] SET TLY_EXP_MOD = @mode WHERE CodeNo=@codeno";
            SqlManager sql1 = new SqlManager(_year);
            sql1.ExecuteNonQuery(usp_1, CommandType.Text, "@mode~@codeno", new object[] { isModificationTDL ? "TDL" : string.Empty, _codeNo });

            if (isModificationTDL)
            {
                SqlManager sqle = new SqlManager(_year);
                // HelpId 1 runs before any master table is copied into the TALLY_* staging tables.
                sqle.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 1, _codeNo, _period, _branchId, _year });

                if (datasetMaster.Tables.Contains("LEDGER"))
                {
                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetMaster.Tables["LEDGER"].Columns.Add(dcCodeNo);

                    // The ledger fields copied in TDL mode form a fixed list, and LEDGER_Id is
                    // added only when the XML produced it.
                    Dictionary<string, string> dicLedCol = new Dictionary<string, string>();
                    dicLedCol.Add("CODENO", "CODENO");
                    dicLedCol.Add("VOUCHERTYPENAME", "VOUCHERTYPENAME");
                    dicLedCol.Add("PARENT", "PARENT");
                    dicLedCol.Add("GSTAPPLICABLE", "GSTAPPLICABLE");
                    dicLedCol.Add("GSTTYPEOFSUPPLY", "GSTTYPEOFSUPPLY");
                    dicLedCol.Add("GSTDUTYHEAD", "GSTDUTYHEAD");
                    dicLedCol.Add("LEDSTATENAME", "LEDSTATENAME");
                    dicLedCol.Add("STATENAME", "STATENAME");
                    dicLedCol.Add("COUNTRYNAME", "COUNTRYNAME");
                    dicLedCol.Add("GSTREGISTRATIONTYPE", "GSTREGISTRATIONTYPE");
                    dicLedCol.Add("PARTYGSTIN", "PARTYGSTIN");
                    dicLedCol.Add("GSTNATUREOFSUPPLY", "GSTNATUREOFSUPPLY");
                    dicLedCol.Add("ISECOMMOPERATOR", "ISECOMMOPERATOR");
                    dicLedCol.Add("ECOMMMERCHANTID", "ECOMMMERCHANTID");
                    dicLedCol.Add("OPENINGBALANCE", "OPENINGBALANCE");
                    dicLedCol.Add("SHIPPINGBILLDATE", "SHIPPINGBILLDATE");
                    dicLedCol.Add("GSTAPPROPRIATETO", "GSTAPPROPRIATETO");
                    dicLedCol.Add("APPROPRIATEFOR", "APPROPRIATEFOR");
                    dicLedCol.Add("CLOSINGBALANCE", "CLOSINGBALANCE");
                    dicLedCol.Add("LEDGERTYPE", "LEDGERTYPE");

                    if (datasetMaster.Tables["LEDGER"].Columns.Contains("LEDGER_Id"))
                    {
                        dicLedCol.Add("LEDGER_Id", "LEDGER_Id");
                    }

                    // Any listed column that the XML did not produce is added empty, so every
                    // source column in the mapping exists on the table passed to the bulk copy.
                    foreach (string cname in dicLedCol.Keys)
                    {
                        if (!datasetMaster.Tables["LEDGER"].Columns.Contains(cname))
                        {
                            DataColumn dc = new DataColumn(cname);
                            datasetMaster.Tables["LEDGER"].Columns.Add(dc);
                            datasetMaster.Tables["LEDGER"].AcceptChanges();
                        }
                    }

                    sqle.BulkCopy(dicLedCol, "tempdb.dbo.TALLY_LEDGER", datasetMaster.Tables["LEDGER"]);
                }

                if (datasetMaster.Tables.Contains("GSTDETAILS"))
                {
                    DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetMaster.Tables["GSTDETAILS"].Columns.Add(dcCodeNo);

                    // APPLICABLEFROM through LEDGER_Id are mapped without a presence check.
                    // GSTDETAILS_Id, HSNMASTERNAME and NATUREOFTRANS are mapped only when present.
                    Dictionary<string, string> dicGST = new Dictionary<string, string>();
                    dicGST.Add("CODENO", "CODENO");
                    dicGST.Add("APPLICABLEFROM", "APPLICABLEFROM");
                    dicGST.Add("HSNCODE", "HSNCODE");
                    dicGST.Add("HSN", "HSN");
                    dicGST.Add("ISREVERSECHARGEAPPLICABLE", "ISREVERSECHARGEAPPLICABLE");
                    dicGST.Add("GSTINELIGIBLEITC", "GSTINELIGIBLEITC");
                    dicGST.Add("ISNONGSTGOODS", "ISNONGSTGOODS");
                    dicGST.Add("TAXABILITY", "TAXABILITY");
                    dicGST.Add("LEDGER_Id", "LEDGER_Id");

                    if (datasetMaster.Tables["GSTDETAILS"].Columns.Contains("GSTDETAILS_Id"))
                    {
                        dicGST.Add("GSTDETAILS_Id", "GSTDETAILS_Id");
                    }

                    if (datasetMaster.Tables["GSTDETAILS"].Columns.Contains("HSNMASTERNAME"))
                    {
                        dicGST.Add("HSNMASTERNAME", "HSNMASTERNAME");
                    }

                    if (datasetMaster.Tables["GSTDETAILS"].Columns.Contains("NATUREOFTRANS"))
                    {
                        dicGST.Add("NATUREOFTRANS", "NATUREOFTRANS");
                    }

                    sqle.BulkCopy(dicGST, "tempdb.dbo.TALLY_GSTDETAILS", datasetMaster.Tables["GSTDETAILS"]);

                    // HelpId 9 returns ledgers whose staged HSN codes the procedure rejects. When
                    // isvalidateHSN is true, any row stops the import and is shown to the user as
                    // an HTML table.
                    DataSet dsInvalidHSN = sqle.ExecuteDataSet("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 9, _codeNo, _period, _branchId, _year });

                    // dsInvalidHSN is fetched even when isvalidateHSN is false, and its rows are
                    // then ignored.
                    if (isvalidateHSN && dsInvalidHSN != null && dsInvalidHSN.Tables.Count > 0 && dsInvalidHSN.Tables[0].Rows.Count > 0)
                    {
                        string sHTML = string.Empty;

                        // The message is built as HTML. Each cell is HTML-encoded, so a ledger
                        // name containing < or & shows as text. The Export button calls
                        // exportHtmlToExcel on table0, a function the host page must provide.
                        sHTML += "<div style=\"padding: 10px\">";
                        sHTML += "<div style=\"padding: 10px\"><b>List of Invalid HSNCode(s) in Ledger Master.</b> &nbsp;<input type=\"button\" value=\"Export\" onclick=\"return exportHtmlToExcel( $('#table0').parent().html() );\"/></div>";
                        sHTML += "<table id=\"table0\" width=\"100%\" cellpadding=\"3px\" class=\"tdbor bc\">";
                        sHTML += "<thead>";
                        sHTML += "<tr>";
                        sHTML += "<th style=\"width: 35%\">Ledger Name</th>";
                        sHTML += "<th style=\"width: 30%\">Parent Name</th>";
                        sHTML += "<th style=\"width: 20%\">HSNCode</th>";
                        sHTML += "<th style=\"width: 15%\">Applicable From</th>";
                        sHTML += "</tr>";
                        sHTML += "</thead>";
                        sHTML += "<tbody>";

                        foreach (System.Data.DataRow dr in dsInvalidHSN.Tables[0].Rows)
                        {
                            sHTML += "<tr>";
                            sHTML += string.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(dr["NAME"].ToString()));
                            sHTML += string.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(dr["PARENT"].ToString()));
                            sHTML += string.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(dr["HSNCODE"].ToString()));
                            sHTML += string.Format("<td>{0}</td>", System.Web.HttpUtility.HtmlEncode(dr["APPLICABLEFROM"].ToString()));
                            sHTML += "</tr>";
                        }

                        sHTML += "</tbody>";
                        sHTML += "</table>";
                        sHTML += "</div>";

                        // Thrown only when isvalidateHSN is true.
                        throw new TinyBoxException(sHTML, true);
                    }
                }

                // State-wise details link to GSTDETAILS through GSTDETAILS_Id, and rate details
                // link to them through STATEWISEDETAILS_Id. These ids come from ReadXml's nesting
                // and are copied so that the server can rebuild the chain.
                if (datasetMaster.Tables.Contains("STATEWISEDETAILS"))
                {
                    DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetMaster.Tables["STATEWISEDETAILS"].Columns.Add(dcCodeNo);

                    Dictionary<string, string> dicSWD = new Dictionary<string, string>();
                    dicSWD.Add("CODENO", "CODENO");
                    dicSWD.Add("STATENAME", "STATENAME");
                    dicSWD.Add("STATEWISEDETAILS_Id", "STATEWISEDETAILS_Id");
                    dicSWD.Add("GSTDETAILS_Id", "GSTDETAILS_Id");

                    sqle.BulkCopy(dicSWD, "tempdb.dbo.TALLY_STATEWISEDETAILS", datasetMaster.Tables["STATEWISEDETAILS"]);
                }

                if (datasetMaster.Tables.Contains("RATEDETAILS"))
                {
                    DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetMaster.Tables["RATEDETAILS"].Columns.Add(dcCodeNo);

                    Dictionary<string, string> dicRD = new Dictionary<string, string>();
                    dicRD.Add("CODENO", "CODENO");
                    dicRD.Add("GSTRATEDUTYHEAD", "GSTRATEDUTYHEAD");
                    dicRD.Add("GSTRATEVALUATIONTYPE", "GSTRATEVALUATIONTYPE");
                    dicRD.Add("GSTRATE", "GSTRATE");
                    dicRD.Add("STATEWISEDETAILS_Id", "STATEWISEDETAILS_Id");

                    sqle.BulkCopy(dicRD, "tempdb.dbo.TALLY_RATEDETAILS", datasetMaster.Tables["RATEDETAILS"]);
                }
            }

            #region "Get Opening, Closing and GSTTypeofSupply from existing Ledger in DB"

            // Stays true unless TDL mode loads the lookup tables from the server. While true, the
            // type-of-supply and duty-head tables are built from the XML.
            bool isReadMaster = true;

            if (datasetMaster.Tables.Contains("LEDGER"))
            {
                // In TDL mode the three lookup tables come from HelpId 2, as tables 0, 1 and 2 in
                // that order, and the two XML-based sections guarded by isReadMaster are skipped.
                // Without a LEDGER table this swap does not happen, even in TDL mode.
                if (isModificationTDL)
                {
                    SqlManager sqlmaster1 = new SqlManager(_year);

                    DataSet dsMaster1 = sqlmaster1.ExecuteDataSet("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 2, _codeNo, _period, _branchId, _year });

                    tblOpeningClosingBalances = dsMaster1.Tables[0];
                    tblGSTTypeOfSupply = dsMaster1.Tables[1];
                    tblGSTDutyHead = dsMaster1.Tables[2];

                    isReadMaster = false;
                }
            }

            #endregion

            #region "GSTTypeOfSupply Info"

            if (isReadMaster && datasetMaster.Tables.Contains("LEDGER") && datasetMaster.Tables["LEDGER"].Columns.Contains("GSTTYPEOFSUPPLY"))
            {
                // Uses the LEDGER table's DefaultView, which the duty-head step below also uses.
                // Each step sets its own RowFilter, replacing the previous one, and ToTable keeps
                // only ledgers with a non-empty GSTTYPEOFSUPPLY.
                DataView dvGSTTypeOfSupply = datasetMaster.Tables["LEDGER"].DefaultView;
                dvGSTTypeOfSupply.RowFilter = "GSTTYPEOFSUPPLY <> ''";
                DataTable dtGSTTypeOfSupply = dvGSTTypeOfSupply.ToTable();

                // Assumes tblGSTTypeOfSupply starts with none of these columns. It receives one
                // row per ledger without GST details, or one row per GST detail of a ledger that
                // has them.
                tblGSTTypeOfSupply.Columns.AddRange(new DataColumn[] { new DataColumn("codeno", typeof(string)),
                                                                     new DataColumn("finyear", typeof(int)),
                                                                     new DataColumn("period", typeof(int)),
                                                                     new DataColumn("BranchId", typeof(int)),
                                                                     new DataColumn("NAME", typeof(string)),
                                                                     new DataColumn("GSTTYPEOFSUPPLY", typeof(string)),
                                                                     new DataColumn("PARENT", typeof(string)),
                                                                     new DataColumn("APPLICABLEFROM", typeof(DateTime)),
                                                                     new DataColumn("HSNCODE", typeof(string)),
                                                                     new DataColumn("HSNDESC", typeof(string)),
                                                                     new DataColumn("ISREVERSECHARGEAPPLICABLE", typeof(string)),
                                                                     new DataColumn("GSTINELIGIBLEITC", typeof(string)),
                                                                     new DataColumn("TAXABILITY", typeof(string)),
                                                                     new DataColumn("CGSTRATE", typeof(decimal)),
                                                                     new DataColumn("SGSTRATE", typeof(decimal)),
                                                                     new DataColumn("IGSTRATE", typeof(decimal)),
                                                                     new DataColumn("CESSRATE", typeof(decimal))
                });

                // read GSTTypeofSupply & GSTDetails         

                foreach (DataRow gstDetailRow in dtGSTTypeOfSupply.Rows)
                {
                    string ledgerName = gstDetailRow["NAME"].ToString();
                    string ledgerParent = gstDetailRow["PARENT"].ToString();
                    string ledgerGSTTypeOfSupply = gstDetailRow["GSTTYPEOFSUPPLY"].ToString();

                    int ledId = 0;

                    try
                    {
                        // An id that cannot be converted becomes 0, and 0 is then used as is in
                        // the detail lookup.
                        ledId = System.Convert.ToInt16(gstDetailRow["LEDGER_Id"]);
                    }
                    catch
                    {
                        ledId = 0;
                    }

                    DataRow[] foundDetailRows = new DataRow[0];

                    if (datasetMaster.Tables.Contains("GSTDETAILS"))
                    {
                        foundDetailRows = datasetMaster.Tables["GSTDETAILS"].Select("LEDGER_Id = " + ledId);
                    }

                    // A ledger with no GSTDETAILS rows still gets a row carrying its name, parent
                    // and type of supply, with every detail and rate column left DBNull.
                    if (foundDetailRows.Length == 0)
                    {
                        DataRow newTOSRow = tblGSTTypeOfSupply.NewRow();
                        newTOSRow["codeno"] = _codeNo;
                        newTOSRow["finyear"] = _year;
                        newTOSRow["period"] = _period;
                        newTOSRow["BranchId"] = _branchId;
                        newTOSRow["NAME"] = ledgerName;
                        newTOSRow["PARENT"] = ledgerParent;
                        newTOSRow["GSTTYPEOFSUPPLY"] = ledgerGSTTypeOfSupply;

                        tblGSTTypeOfSupply.Rows.Add(newTOSRow);
                    }
                    else
                    {
                        foreach (DataRow detailRow in foundDetailRows)
                        {
                            string gstDetailsApplFrom = detailRow["APPLICABLEFROM"].ToString();
                            string gstDetailsHSNCode = detailRow["HSNCODE"].ToString();
                            string gstDetailsHSNDesc = detailRow["HSN"].ToString();

                            // The regexHSNCode field decides which characters are stripped. The
                            // result is then cut to eight characters, so "1234567890" becomes
                            // "12345678".
                            gstDetailsHSNCode = System.Text.RegularExpressions.Regex.Replace(gstDetailsHSNCode, regexHSNCode, "");

                            if (gstDetailsHSNCode.Length > 8)
                            {
                                gstDetailsHSNCode = gstDetailsHSNCode.Substring(0, 8);
                            }

                            string gstDetailsIsReverseCharge = detailRow["ISREVERSECHARGEAPPLICABLE"].ToString();
                            string gstDetailsGSTIneligibleITC = detailRow["GSTINELIGIBLEITC"].ToString();
                            string gstDetailsIsNonGSTGoods = detailRow["ISNONGSTGOODS"].ToString();
                            string gstDetailsTaxabilityType = detailRow["TAXABILITY"].ToString();

                            // An ISNONGSTGOODS value of "Yes" overrides TAXABILITY with "Non-Gst".
                            // Any other value keeps the TAXABILITY that was read.
                            if (gstDetailsIsNonGSTGoods == "Yes")
                            {
                                gstDetailsTaxabilityType = "Non-Gst";
                            }

                            DataRow newTOSRow = tblGSTTypeOfSupply.NewRow();
                            newTOSRow["codeno"] = _codeNo;
                            newTOSRow["finyear"] = _year;
                            newTOSRow["period"] = _period;
                            newTOSRow["BranchId"] = _branchId;
                            newTOSRow["NAME"] = ledgerName;
                            newTOSRow["PARENT"] = ledgerParent;
                            newTOSRow["GSTTYPEOFSUPPLY"] = ledgerGSTTypeOfSupply;

                            // A blank date is stored as DBNull. Any other text is converted by the
                            // DateTime column on assignment, and text that the column cannot
                            // convert throws.
                            if (string.IsNullOrEmpty(gstDetailsApplFrom.Trim()))
                            {
                                newTOSRow["APPLICABLEFROM"] = DBNull.Value;
                            }
                            else
                            {
                                newTOSRow["APPLICABLEFROM"] = gstDetailsApplFrom;
                            }

                            newTOSRow["HSNCODE"] = gstDetailsHSNCode;
                            newTOSRow["HSNDESC"] = gstDetailsHSNDesc;
                            newTOSRow["ISREVERSECHARGEAPPLICABLE"] = gstDetailsIsReverseCharge;
                            newTOSRow["GSTINELIGIBLEITC"] = gstDetailsGSTIneligibleITC;
                            newTOSRow["TAXABILITY"] = gstDetailsTaxabilityType;

                            int detId = 0;

                            try
                            {
                                detId = System.Convert.ToInt16(detailRow["GSTDETAILS_Id"]);
                            }
                            catch
                            {
                                detId = 0;
                            }

                            // Rates are found through the ids that ReadXml generated: this
                            // detail's GSTDETAILS_Id selects its STATEWISEDETAILS rows, and each
                            // of their STATEWISEDETAILS_Id values selects RATEDETAILS rows.
                            DataRow[] swDetRows = new DataRow[0];

                            if (datasetMaster.Tables.Contains("STATEWISEDETAILS"))
                            {
                                swDetRows = datasetMaster.Tables["STATEWISEDETAILS"].Select("GSTDETAILS_Id = " + detId);
                            }

                            foreach (DataRow swDetRow in swDetRows)
                            {
                                int swId = System.Convert.ToInt16(swDetRow["STATEWISEDETAILS_Id"]);

                                DataRow[] rateDetRows = datasetMaster.Tables["RATEDETAILS"].Select("STATEWISEDETAILS_Id = " + swId);

                                foreach (DataRow rateDetRow in rateDetRows)
                                {
                                    decimal stsGSTRate = 0;
                                    // A GSTRATE that does not parse gives 0.
                                    decimal.TryParse(rateDetRow["GSTRATE"].ToString(), out stsGSTRate);

                                    string RateDutyHead = rateDetRow["GSTRATEDUTYHEAD"].ToString();

                                    // "Central Tax" fills CGST, "State Tax" and "UT Tax" both fill
                                    // SGST, "Integrated Tax" fills IGST, and "Cess" fills cess. A
                                    // later rate row for the same head overwrites an earlier one,
                                    // other heads are ignored, and rates never set stay DBNull.
                                    switch (RateDutyHead)
                                    {
                                        case "Central Tax":
                                            newTOSRow["CGSTRATE"] = stsGSTRate;
                                            break;
                                        case "UT Tax":
                                        case "State Tax":
                                            newTOSRow["SGSTRATE"] = stsGSTRate;
                                            break;
                                        case "Integrated Tax":
                                            newTOSRow["IGSTRATE"] = stsGSTRate;
                                            break;
                                        case "Cess":
                                            newTOSRow["CESSRATE"] = stsGSTRate;
                                            break;
                                    }
                                }
                            }

                            tblGSTTypeOfSupply.Rows.Add(newTOSRow);
                        }
                    }
                }

                tblGSTTypeOfSupply.AcceptChanges();
            }

            #endregion

            #endregion

            // These four server calls run before any daybook data is staged: the RenameCode
            // mapping action, clearImportDtl, ledger-mapping action 3, and XL import action 6 with
            // the supply type.
            sql = new SqlManager(_year);

            sql.ExecuteNonQuery("usp_gst_tally_MappingAction", CommandType.StoredProcedure, "@action~@codeno~@finyear~@period~@BranchId", new object[] { "RenameCode", _codeNo, _year, _period, _branchId });
            sql.ExecuteNonQuery("usp_gst_ImportExportData", CommandType.StoredProcedure, "@purposeNew~@codenoNew~@finyearNew~@periodNew~@BranchIdNew", new object[] { "clearImportDtl", _codeNo, _year, _period, _branchId });
            sql.ExecuteNonQuery("usp_gst_tally_LedgerMapping", CommandType.StoredProcedure, "@action_id~@client_Id~@finyear~@period~@BranchId", new object[] { 3, _codeNo, _year, _period, _branchId });

            // An empty _supplytype is sent as "out". Any other value is passed unchanged.
            if (_supplytype != "")
            {
                sql.ExecuteNonQuery("Usp_Gst_XL_Import", CommandType.StoredProcedure, "@action_id~@client_Id~@finyear~@period~@supplytype~@caller~@BranchId", new object[] { 6, _codeNo, _year, _period, _supplytype, "tally", _branchId });
            }
            else
            {
                sql.ExecuteNonQuery("Usp_Gst_XL_Import", CommandType.StoredProcedure, "@action_id~@client_Id~@finyear~@period~@supplytype~@caller~@BranchId", new object[] { 6, _codeNo, _year, _period, "out", "tally", _branchId });
            }

            // Stock_Book becomes 1 only when tblStkSum ends up with rows, which in this code means
            // StockSummary.xml supplied at least one DSPACCNAME row.
            isStockBook = (tblStkSum == null || tblStkSum.Rows.Count == 0) ? false : true;

            // Inserts the pinfo row when it is missing, then records the stock flag and the source
            // label: "tdl" in TDL mode, otherwise "tally".
            sql_cmdText = "IF NOT EXISTS(SELECT * FROM syn_cd_tbl_gst_pinfo WHERE CodeNo = @CodeNo)" +
                                    " BEGIN INSERT INTO syn_cd_tbl_gst_pinfo(CodeNo) VALUES(@CodeNo) END " +
                                    "UPDATE syn_cd_tbl_gst_pinfo SET Stock_Book = @StockBook, ImportDataSource = @ImportDataSource WHERE Codeno = @CodeNo;";

            sql.ExecuteNonQuery(sql_cmdText, CommandType.Text, "@CodeNo~@StockBook~@ImportDataSource", new object[] { _codeNo, isStockBook ? 1 : 0, isModificationTDL ? "tdl" : "tally" });

            // Loads state names with their numeric codes. The voucher step uses them to find a
            // state from the first two characters of a GSTIN.
            dsTally = sql.ExecuteDataSet("SELECT StateName, StateCodeNum FROM tbl_gst_tmp_stateMaster", CommandType.Text, null, null);

            #region "GSTDutyHead Info"

            if (isReadMaster && datasetMaster.Tables.Contains("LEDGER") && datasetMaster.Tables["LEDGER"].Columns.Contains("GSTDUTYHEAD"))
            {
                // The same DefaultView as the type-of-supply step, now with a new filter.
                // ToTable(true, …) keeps distinct PARENT, GSTDUTYHEAD and NAME combinations and
                // replaces tblGSTDutyHead with a new table.
                DataView dvGSTDutyHead = datasetMaster.Tables["LEDGER"].DefaultView;
                dvGSTDutyHead.RowFilter = "GSTDUTYHEAD <> ''";
                tblGSTDutyHead = dvGSTDutyHead.ToTable(true, new string[] { "PARENT", "GSTDUTYHEAD", "NAME" });
                tblGSTDutyHead.Columns.Add("codeno", typeof(string));
                tblGSTDutyHead.Columns.Add("finyear", typeof(int));
                tblGSTDutyHead.Columns.Add("period", typeof(int));
                tblGSTDutyHead.Columns.Add("BranchId", typeof(int));

                // The key columns are filled row by row because the columns are added after the
                // rows already exist, so a column default would not reach those rows.
                for (int i = 0; i < tblGSTDutyHead.Rows.Count; i++)
                {
                    tblGSTDutyHead.Rows[i]["codeno"] = _codeNo;
                    tblGSTDutyHead.Rows[i]["finyear"] = _year;
                    tblGSTDutyHead.Rows[i]["period"] = _period;
                    tblGSTDutyHead.Rows[i]["BranchId"] = _branchId;
                }

                tblGSTDutyHead.AcceptChanges();
            }

            #endregion

            // With FMTONLY ON the server returns column metadata only, so dsTmp receives five
            // empty tables shaped like the staging tables. The non-TDL path fills them as
            // in-memory buffers, and they are bulk-copied near the end.
            sql_cmdText = "SET FMTONLY ON;" +
                "SELECT * FROM tempdb.dbo.tbl_gst_tally_vouchers;" +
                "SELECT * FROM tempdb.dbo.tbl_gst_tally_ledgers;" +
                "SELECT * FROM tempdb.dbo.tbl_gst_tally_inventory;" +
                "SELECT * FROM tempdb.dbo.tbl_gst_XL_AdvPay;" +
                "SELECT * FROM tempdb.dbo.tbl_gst_tally_vouchertypes;" +
                "SET FMTONLY OFF;";

            dsTmp = sql.ExecuteDataSet(sql_cmdText, CommandType.Text, null, null);

            // The result tables are positional, so these names must follow the order of the
            // SELECTs above.
            dsTmp.Tables[0].TableName = "tbl_gst_tally_vouchers";
            dsTmp.Tables[1].TableName = "tbl_gst_tally_ledgers";
            dsTmp.Tables[2].TableName = "tbl_gst_tally_inventory";
            dsTmp.Tables[3].TableName = "tbl_gst_XL_AdvPay";
            dsTmp.Tables[4].TableName = "tbl_gst_tally_vouchertypes";

            // These defaults give every buffered row its client, year, period and branch, so the
            // row-building code below never sets those columns. Note the vouchertypes table spells
            // its columns Codeno and Finyear.
            dsTmp.Tables["tbl_gst_tally_vouchers"].Columns["Client_Id"].DefaultValue = _codeNo;
            dsTmp.Tables["tbl_gst_tally_ledgers"].Columns["Client_Id"].DefaultValue = _codeNo;
            dsTmp.Tables["tbl_gst_tally_inventory"].Columns["Client_Id"].DefaultValue = _codeNo;
            dsTmp.Tables["tbl_gst_XL_AdvPay"].Columns["Client_Id"].DefaultValue = _codeNo;
            dsTmp.Tables["tbl_gst_tally_vouchertypes"].Columns["Codeno"].DefaultValue = _codeNo;

            dsTmp.Tables["tbl_gst_tally_vouchers"].Columns["FinYear"].DefaultValue = _year;
            dsTmp.Tables["tbl_gst_tally_ledgers"].Columns["FinYear"].DefaultValue = _year;
            dsTmp.Tables["tbl_gst_tally_inventory"].Columns["FinYear"].DefaultValue = _year;
            dsTmp.Tables["tbl_gst_XL_AdvPay"].Columns["FinYear"].DefaultValue = _year;
            dsTmp.Tables["tbl_gst_tally_vouchertypes"].Columns["Finyear"].DefaultValue = _year;

            dsTmp.Tables["tbl_gst_tally_vouchers"].Columns["Period"].DefaultValue = _period;
            dsTmp.Tables["tbl_gst_tally_ledgers"].Columns["Period"].DefaultValue = _period;
            dsTmp.Tables["tbl_gst_tally_inventory"].Columns["Period"].DefaultValue = _period;
            dsTmp.Tables["tbl_gst_XL_AdvPay"].Columns["Period"].DefaultValue = _period;
            dsTmp.Tables["tbl_gst_tally_vouchertypes"].Columns["Period"].DefaultValue = _period;

            dsTmp.Tables["tbl_gst_tally_vouchers"].Columns["BranchId"].DefaultValue = _branchId;
            dsTmp.Tables["tbl_gst_tally_ledgers"].Columns["BranchId"].DefaultValue = _branchId;
            dsTmp.Tables["tbl_gst_tally_inventory"].Columns["BranchId"].DefaultValue = _branchId;
            dsTmp.Tables["tbl_gst_XL_AdvPay"].Columns["BranchId"].DefaultValue = _branchId;
            dsTmp.Tables["tbl_gst_tally_vouchertypes"].Columns["BranchId"].DefaultValue = _branchId;

            // Vouchers whose XML has no ISOPTIONAL column are staged with "No".
            dsTmp.Tables["tbl_gst_tally_vouchers"].Columns["ISOPTIONAL"].DefaultValue = "No";

            dicVoucher = new Dictionary<int, Voucher>();

            // Voucher types are buffered in both modes. They are bulk-copied at the start of [step
            // 2], even in TDL mode.
            if (datasetMaster.Tables.Contains("VOUCHERTYPE"))
            {
                foreach (DataRow vchRow in datasetMaster.Tables["VOUCHERTYPE"].Rows)
                {
                    DataRow newVchType = dsTmp.Tables["tbl_gst_tally_vouchertypes"].NewRow();
                    newVchType["Name"] = vchRow["Name"];
                    newVchType["Parent"] = vchRow["Parent"];
                    dsTmp.Tables["tbl_gst_tally_vouchertypes"].Rows.Add(newVchType);
                }
            }

            sql_VoucherType = new SqlManager(_year);
            // HelpId 11 runs before the unit master is copied to tempdb.
            sql_VoucherType.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 11, _codeNo, _period, _branchId, _year });

            if (datasetMaster.Tables.Contains("UNIT"))
            {
                DataColumn dcCodeNo = new DataColumn("CODENO", typeof(string));
                dcCodeNo.DefaultValue = _codeNo;
                datasetMaster.Tables["UNIT"].Columns.Add(dcCodeNo);

                Dictionary<string, string> dicUnit = new Dictionary<string, string>();
                dicUnit.Add("CODENO", "CODENO");
                dicUnit.Add("NAME", "NAME");
                dicUnit.Add("ORIGINALNAME", "ORIGINALNAME");
                dicUnit.Add("GSTREPUOM", "GSTREPUOM");

                sql_VoucherType.BulkCopy(dicUnit, "[tempdb].[dbo].[tbl_Gst_UnitMaster]", datasetMaster.Tables["UNIT"]);
            }

            // GROUP exists here either from the first Master.xml read or from the schema-driven
            // fallback.
            if (datasetMaster.Tables.Contains("GROUP"))
            {
                DataTable grpDataTable = datasetMaster.Tables["GROUP"];

                // Re-parenting happens only when groups carry GRPNATURE. Primary groups whose
                // nature is Expenses or Income and that are not built-in groups are moved under
                // the matching direct or indirect group.
                if (grpDataTable.Columns.Contains("GRPNATURE"))
                {
                    dsOut = sql.ExecuteDataSet("Select GroupName From [dbo].[tbl_gst_tmp_tallyBuiltinGroups] Order By GroupName", CommandType.Text, null, null);

                    DataView grpnames = dsOut.Tables[0].DefaultView;

                    DataRow[] rows = grpDataTable.Select("[PARENT] = 'Primary' And GRPNATURE in('Expenses','Income')");

                    if (rows.Length > 0)
                    {
                        foreach (DataRow dtRow in rows)
                        {
                            string grpName = dtRow["NAME"]?.ToString() ?? "";
                            // Single quotes are doubled for the RowFilter literal, so "Owner's
                            // Fund" becomes "Owner''s Fund".
                            grpName = grpName.Replace("'", "''");

                            grpnames.RowFilter = "GroupName = '" + grpName + "'";

                            // A name found among the built-in groups keeps its Primary parent.
                            if (grpnames.Count <= 0)
                            {
                                tmpStateName = dtRow["GRPNATURE"].ToString();

                                switch (tmpStateName)
                                {
                                    case "Expenses":
                                        // An AFFECTSGROSSPROFIT value of "No" gives the indirect
                                        // group, and any other value the direct one. For example,
                                        // nature Expenses with "Yes" gives Direct Expenses.
                                        dtRow["PARENT"] = dtRow["AFFECTSGROSSPROFIT"].ToString() == "No" ? "Indirect Expenses" : "Direct Expenses";
                                        break;
                                    case "Income":
                                        dtRow["PARENT"] = dtRow["AFFECTSGROSSPROFIT"].ToString() == "No" ? "Indirect Income" : "Direct Incomes";
                                        break;
                                }

                                // A custom group named exactly like its new parent, compared
                                // case-insensitively, would point at itself, so it goes back to
                                // Primary.
                                if (dtRow["NAME"].ToString().ToLower() == dtRow["PARENT"].ToString().ToLower())
                                {
                                    dtRow["PARENT"] = "Primary";
                                }
                            }

                        }

                        grpDataTable.AcceptChanges();
                    }
                }

                // Each group's TOPPARENT is found by walking up its PARENT chain from the group's
                // own name.
                grpDataTable.Columns.Add(new DataColumn("TOPPARENT", typeof(string)));

                foreach (DataRow grpRow in grpDataTable.Rows)
                {
                    string groupName = grpRow["NAME"]?.ToString() ?? "";

                    // Example: if A is under B and B is under Primary, the walk for A stops at B,
                    // so TOPPARENT is B. If a parent name has no GROUP row of its own, the walk
                    // ends there and that name becomes TOPPARENT.
                    while (true)
                    {
                        DataRow[] grpFound = grpDataTable.Select("NAME = '" + groupName.Replace("'", "''") + "'");

                        if (grpFound.Length == 0)
                        {
                            break;
                        }
                        else
                        {
                            string _parent = grpFound[0]["PARENT"].ToString();

                            // A group listed as its own parent, compared case-insensitively after
                            // trimming, stops the whole import with this error.
                            if (groupName.ToLower().Trim() == _parent.ToLower().Trim())
                            {
                                throw new Exception("Recursion error: Group Name : " + groupName + ", Parent Name: " + _parent);
                            }

                            if (_parent == "Primary" || _parent.Trim() == "")
                            {
                                grpRow["TOPPARENT"] = groupName;
                                break;
                            }
                            else if (groupName.ToString().ToLower().Trim() == "Sundry Debtors".ToLower())
                            {
                                grpRow["TOPPARENT"] = groupName;
                                break;
                            }

                            groupName = _parent;

                        }
                    }

                    // Writes the name at which the walk stopped. In both break cases above, this
                    // is the value already assigned.
                    grpRow["TOPPARENT"] = groupName;
                }

                grpDataTable.AcceptChanges();

                if (isModificationTDL)
                {
                    // HelpId 8 runs before the groups, with their key columns added, are copied to
                    // TALLY_GROUP.
                    sql.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 8, _codeNo, _period, _branchId, _year });

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    grpDataTable.Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    grpDataTable.Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    grpDataTable.Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    grpDataTable.Columns.Add(dcBranch);

                    Dictionary<string, string> dicGroup = new Dictionary<string, string>();

                    dicGroup.Add("CODENO", "CODENO");
                    dicGroup.Add("YEAR", "YEAR");
                    dicGroup.Add("PERIOD", "PERIOD");
                    dicGroup.Add("BRANCHID", "BRANCHID");
                    dicGroup.Add("NAME", "NAME");
                    dicGroup.Add("PARENT", "PARENT");
                    dicGroup.Add("TOPPARENT", "TOPPARENT");

                    sql.BulkCopy(dicGroup, "tempdb.dbo.TALLY_GROUP", grpDataTable);
                }
            }

            dsupdate = null;

            SqlManager sql_DayBook = new SqlManager(_year);

            if (isModificationTDL)
            {
                // HelpId 5 is called only in TDL mode. Later TDL branches index its tables 0 to 8
                // and 10, one per daybook table.
                dsupdate = sql_DayBook.ExecuteDataSet("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 5, _codeNo, _period, _branchId, _year });
            }

            if (datasetDayBook.Tables.Contains("VOUCHER"))
            {
                if (isModificationTDL)
                {
                    // Only columns present both in HelpId 5 table 0 and in the XML VOUCHER table
                    // are mapped, so the procedure's table decides which voucher fields are
                    // staged. CONSIGNEEGSTIN____ is left out even when both have it.
                    DataTable tblVouList = dsupdate.Tables[0];

                    Dictionary<string, string> dicVoucherCol = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["VOUCHER"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["VOUCHER"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["VOUCHER"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["VOUCHER"].Columns.Add(dcBranch);

                    foreach (DataColumn col in tblVouList.Columns)
                    {
                        if (datasetDayBook.Tables["VOUCHER"].Columns.Contains(col.ColumnName))
                        {
                            if (col.ColumnName == "CONSIGNEEGSTIN____") continue;

                            dicVoucherCol.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicVoucherCol, "tempdb.dbo.VOUCHERS_LIST", datasetDayBook.Tables["VOUCHER"]);
                }
                else
                {
                    // The loop reads from a copy, indexed up to the original row count; the two
                    // counts are equal.
                    DataTable tempTbl = datasetDayBook.Tables["VOUCHER"].Copy();
                    DataView dvlinfo = null;

                    int loopCount = datasetDayBook.Tables["VOUCHER"].Rows.Count;

                    for (int vIndex = 0; vIndex < loopCount; vIndex++)
                    {
                        DataRow vRow = tempTbl.Rows[vIndex];

                        // VOUCHER_Id must parse as an int, otherwise int.Parse throws and the
                        // import ends.
                        int vCount = int.Parse(vRow["VOUCHER_Id"].ToString());

                        // The first row seen for an id registers its type and view. A missing
                        // PERSISTEDVIEW column means "Accounting Voucher View", and later steps
                        // compare against that text to tell vouchers in that view from others.
                        if (!dicVoucher.ContainsKey(vCount))
                        {
                            Voucher v = new Voucher();
                            v.VOUCHERTYPENAME = vRow["VOUCHERTYPENAME"].ToString();

                            if (!vRow.Table.Columns.Contains("PERSISTEDVIEW"))
                            {
                                v.PERSISTEDVIEW = "Accounting Voucher View";
                            }
                            else
                            {
                                v.PERSISTEDVIEW = vRow["PERSISTEDVIEW"].ToString();
                            }

                            dicVoucher.Add(vCount, v);
                        }

                        DataRow newVchRow = dsTmp.Tables["tbl_gst_tally_vouchers"].NewRow();
                        newVchRow["VOUCHER_Id"] = vRow["VOUCHER_Id"];
                        newVchRow["DATE"] = Util.TallyToSqlDate(vRow["DATE"]?.ToString() ?? "");

                        // A voucher dated after _periodEndDate stops the whole import in an
                        // interactive run that is not a direct import. Otherwise it is skipped. It
                        // is already in dicVoucher, so its ledger rows still find a type and are
                        // still buffered.
                        if (System.Convert.ToDateTime(newVchRow["DATE"]) > _periodEndDate)
                        {
                            if (this.execSource != ExecutionSource.Service && !this.ImportedDirectly)
                            {
                                throw new Exception(string.Format("Some invoice(s) found after date of current period end date ({0}) or current financial year start date ({1}). Import terminated !!!", _periodEndDate.ToString("dd-MMM-yyyy"), _finyearStartDate.ToString("dd-MMM-yyyy")));
                            }
                            continue;
                        }

                        // The state comes from the voucher first. If it is blank, it comes from
                        // the party ledger in Master.xml, then from the GSTIN prefix, then from
                        // the ledger again, and finally "OVERSEAS" for a non-India country.
                        if (vRow.Table.Columns.Contains("STATENAME"))
                        {
                            newVchRow["STATENAME"] = vRow["STATENAME"];
                        }

                        if (!isModificationTDL)
                        {
                            // If State is blank then get from Ledger!!

                            if ((newVchRow["STATENAME"]?.ToString() ?? "").Trim() == "")
                            {
                                string ledgerState = GetLedgerStateName(MasterXml, vRow["PARTYLEDGERNAME"].ToString());

                                newVchRow["STATENAME"] = ledgerState;
                            }
                        }

                        newVchRow["VOUCHERTYPENAME"] = vRow["VOUCHERTYPENAME"];
                        newVchRow["VOUCHERTYPENAME_ORG"] = vRow["VOUCHERTYPENAME"];

                        if (vRow.Table.Columns.Contains("VOUCHERNUMBER"))
                        {
                            newVchRow["VOUCHERNUMBER"] = vRow["VOUCHERNUMBER"];
                        }

                        newVchRow["PARTYLEDGERNAME"] = vRow["PARTYLEDGERNAME"];

                        PartyLedgerNameDetail lednamedet = null;

                        if (!isModificationTDL)
                        {
                            // Fetched only outside TDL mode. It supplies the GSTIN, the e-commerce
                            // details and the party or registration type used below.
                            lednamedet = GetPartyLedgerNameDetail(newVchRow["PARTYLEDGERNAME"].ToString(), vRow);
                        }

                        if (!vRow.Table.Columns.Contains("PERSISTEDVIEW"))
                        {
                            newVchRow["PERSISTEDVIEW"] = "Accounting Voucher View";
                        }
                        else
                        {
                            newVchRow["PERSISTEDVIEW"] = vRow["PERSISTEDVIEW"];
                        }

                        if (!vRow.Table.Columns.Contains("VOUCHERKEY"))
                        {
                            newVchRow["VOUCHERKEY"] = string.Empty;
                        }
                        else
                        {
                            newVchRow["VOUCHERKEY"] = vRow["VOUCHERKEY"];
                        }

                        if (vRow.Table.Columns.Contains("REFERENCE"))
                        {
                            newVchRow["REFERENCE"] = vRow["REFERENCE"];

                            // A Purchase voucher with a blank REFERENCE uses its voucher number as
                            // the reference, and this is done only when the voucher XML has a
                            // REFERENCE column.
                            if (newVchRow["VOUCHERTYPENAME"].ToString() == "Purchase" && newVchRow["REFERENCE"].ToString().Trim() == string.Empty && newVchRow.Table.Columns.Contains("VOUCHERNUMBER"))
                            {
                                newVchRow["REFERENCE"] = newVchRow["VOUCHERNUMBER"];
                            }
                        }

                        if (vRow.Table.Columns.Contains("REFERENCEDATE"))
                        {
                            // A blank reference date is left unset. Any other value is converted
                            // by Util.TallyToSqlDate.
                            string tmpRefDate = vRow["REFERENCEDATE"]?.ToString() ?? "";

                            if (tmpRefDate.Trim() != string.Empty)
                            {
                                tmpRefDate = Util.TallyToSqlDate(tmpRefDate);
                                newVchRow["REFERENCEDATE"] = tmpRefDate;
                            }
                        }

                        // Tax-number order: BASICBUYERSSALESTAXNO from the voucher, then its
                        // VATTINNUMBER when that is blank. The party map collected from Master.xml
                        // is used only when the voucher XML has neither column.
                        if (vRow.Table.Columns.Contains("BASICBUYERSSALESTAXNO") || vRow.Table.Columns.Contains("VATTINNUMBER"))
                        {
                            if (vRow.Table.Columns.Contains("BASICBUYERSSALESTAXNO"))
                            {
                                newVchRow["BASICBUYERSSALESTAXNO"] = vRow["BASICBUYERSSALESTAXNO"];
                            }

                            if (vRow.Table.Columns.Contains("VATTINNUMBER"))
                            {
                                if ((newVchRow["BASICBUYERSSALESTAXNO"]?.ToString() ?? "").Trim() == string.Empty)
                                {
                                    newVchRow["BASICBUYERSSALESTAXNO"] = vRow["VATTINNUMBER"];
                                }
                            }
                        }
                        else if(dicRegistrationDetailOldTally.ContainsKey(newVchRow["PARTYLEDGERNAME"].ToString()))
                        {
                            newVchRow["BASICBUYERSSALESTAXNO"] = dicRegistrationDetailOldTally[newVchRow["PARTYLEDGERNAME"].ToString()];
                        }

                        if (lednamedet != null)
                        {
                            // A GSTIN is stored only when it has exactly 15 characters. An
                            // e-commerce operator also gets its GSTIN as GSTINecom, its merchant
                            // id, and the party type "E-Commerce Operator".
                            if (lednamedet.GSTIN != null && lednamedet.GSTIN.Length == 15)
                            {
                                newVchRow["GSTIN"] = lednamedet.GSTIN;
                            }

                            if (lednamedet.ISECOMMOPERATOR)
                            {
                                if (lednamedet.GSTIN != null && lednamedet.GSTIN.Length == 15)
                                {
                                    newVchRow["GSTINecom"] = lednamedet.GSTIN;
                                }

                                newVchRow["MerchantId"] = lednamedet.ECOMMMERCHANTID;
                                newVchRow["PARTYTYPE"] = "E-Commerce Operator";
                            }
                        }

                        if (lednamedet != null)
                        {
                            // Party type order: the e-commerce value, then the ledger's PARTYTYPE,
                            // then its REGISTRATIONTYPE, then "Regular".
                            if (newVchRow["PARTYTYPE"] == DBNull.Value || string.IsNullOrEmpty(newVchRow["PARTYTYPE"].ToString().Trim()))
                            {
                                newVchRow["PARTYTYPE"] = string.IsNullOrEmpty(lednamedet.PARTYTYPE) ? lednamedet.REGISTRATIONTYPE : lednamedet.PARTYTYPE;
                            }
                        }

                        if (newVchRow["PARTYTYPE"] == DBNull.Value || string.IsNullOrEmpty(newVchRow["PARTYTYPE"].ToString().Trim()))
                        {
                            newVchRow["PARTYTYPE"] = "Regular";
                        }

                        // "Unregistered" and "Consumer", in any letter case, are also stored as
                        // "Regular".
                        switch (newVchRow["PARTYTYPE"].ToString().Trim().ToLower())
                        {
                            case "unregistered":
                            case "consumer":
                                newVchRow["PARTYTYPE"] = "Regular";
                                break;
                        }

                        newVchRow["guid"] = vRow["GUID"];

                        // A voucher with no key uses its GUID as the key, so every buffered
                        // voucher has a VOUCHERKEY.
                        if (newVchRow["VOUCHERKEY"].ToString().Trim() == string.Empty)
                        {
                            newVchRow["VOUCHERKEY"] = newVchRow["guid"];
                        }

                        // Sales and every other non-Purchase type take BILLNO and BILLDATE from
                        // the shipping-bill fields. Purchase takes them from the bill-of-entry
                        // fields. An empty date is left unset.
                        if (vRow["VOUCHERTYPENAME"].ToString() == "Sales")
                        {
                            if (vRow.Table.Columns.Contains("SHIPPINGBILLNO"))
                            {
                                newVchRow["BILLNO"] = vRow["SHIPPINGBILLNO"];
                            }

                            if (vRow.Table.Columns.Contains("SHIPPINGBILLDATE"))
                            {
                                if (!string.IsNullOrEmpty(vRow["SHIPPINGBILLDATE"]?.ToString() ?? ""))
                                {
                                    newVchRow["BILLDATE"] = Util.TallyToSqlDate(vRow["SHIPPINGBILLDATE"]?.ToString() ?? "");
                                }
                            }
                        }
                        else if (vRow["VOUCHERTYPENAME"].ToString() == "Purchase")
                        {
                            if (vRow.Table.Columns.Contains("BILLOFENTRYNO"))
                            {
                                newVchRow["BILLNO"] = vRow["BILLOFENTRYNO"];
                            }

                            if (vRow.Table.Columns.Contains("BILLOFENTRYDATE"))
                            {
                                if (!string.IsNullOrEmpty(vRow["BILLOFENTRYDATE"]?.ToString() ?? ""))
                                {
                                    newVchRow["BILLDATE"] = Util.TallyToSqlDate(vRow["BILLOFENTRYDATE"]?.ToString() ?? "");
                                }
                            }
                        }
                        else
                        {
                            if (vRow.Table.Columns.Contains("SHIPPINGBILLNO"))
                            {
                                newVchRow["BILLNO"] = vRow["SHIPPINGBILLNO"];
                            }

                            if (vRow.Table.Columns.Contains("SHIPPINGBILLDATE"))
                            {
                                if (!string.IsNullOrEmpty(vRow["SHIPPINGBILLDATE"]?.ToString() ?? ""))
                                {
                                    newVchRow["BILLDATE"] = Util.TallyToSqlDate(vRow["SHIPPINGBILLDATE"]?.ToString() ?? "");
                                }
                            }
                        }

                        // Used only while the state is still blank. For a 15-character GSTIN
                        // starting "07", the state master is filtered on StateCodeNum '07', and
                        // the first match supplies the state name.
                        if (string.IsNullOrEmpty((newVchRow["STATENAME"]?.ToString() ?? "").Trim()))
                        {
                            if ((newVchRow["GSTIN"]?.ToString() ?? "").Trim().Length == 15)
                            {
                                string sttnum = (newVchRow["GSTIN"]?.ToString() ?? "").Trim().Substring(0, 2);

                                // The DataView is created on first use and reused for every later
                                // voucher, with a new RowFilter each time.
                                if (dvlinfo == null)
                                {
                                    dvlinfo = dsTally.Tables[0].DefaultView;
                                }

                                dvlinfo.RowFilter = "StateCodeNum = '" + sttnum + "'";

                                if (dvlinfo.Count > 0)
                                {
                                    newVchRow["STATENAME"] = dvlinfo[0]["StateName"];
                                }
                            }
                        }

                        // The return reason is copied only for "Credit Note" and "Debit Note"
                        // vouchers that carry GSTNATUREOFRETURN.
                        if (vRow["VOUCHERTYPENAME"].ToString() == "Credit Note" || vRow["VOUCHERTYPENAME"].ToString() == "Debit Note")
                        {
                            if (vRow.Table.Columns.Contains("GSTNATUREOFRETURN"))
                            {
                                newVchRow["RSN"] = vRow["GSTNATUREOFRETURN"];
                            }
                        }

                        // This second ledger lookup is reached only when the voucher's own state,
                        // the first lookup and the GSTIN prefix all left the state blank.
                        if (!isModificationTDL)
                        {
                            // If State is blank then get from Ledger!!

                            if ((newVchRow["STATENAME"]?.ToString() ?? "").Trim() == "")
                            {
                                string ledgerState = GetLedgerStateName(MasterXml, vRow["PARTYLEDGERNAME"].ToString());

                                newVchRow["STATENAME"] = ledgerState;
                            }
                        }

                        if (vRow.Table.Columns.Contains("COUNTRYNAME"))
                        {
                            // When the state is still empty and the voucher names a country other
                            // than INDIA, compared case-insensitively, the state becomes
                            // "OVERSEAS".
                            if ((newVchRow["STATENAME"]?.ToString() ?? "") + "".Trim() == "" && !string.IsNullOrEmpty(vRow["COUNTRYNAME"].ToString()) && vRow["COUNTRYNAME"].ToString().ToUpper() != "INDIA")
                            {
                                newVchRow["STATENAME"] = "OVERSEAS";
                            }
                        }

                        if (vRow.Table.Columns.Contains("ISOPTIONAL"))
                        {
                            newVchRow["ISOPTIONAL"] = vRow["ISOPTIONAL"];
                        }

                        // PLACEOFSUPPLY is buffered as POS, the column name that the final voucher
                        // copy maps.
                        if (vRow.Table.Columns.Contains("PLACEOFSUPPLY"))
                        {
                            newVchRow["POS"] = vRow["PLACEOFSUPPLY"];
                        }

                        if (vRow.Table.Columns.Contains("PORTCODE"))
                        {
                            newVchRow["PORTCODE"] = vRow["PORTCODE"];
                        }

                        dsTmp.Tables["tbl_gst_tally_vouchers"].Rows.Add(newVchRow);
                    }
                }
            }

            if (datasetDayBook.Tables.Contains("LEDGERENTRIES.LIST"))
            {
                if (isModificationTDL)
                {
                    // All three ledger-entry sources use HelpId 5 table 1 for their column list
                    // and go into the same LEDGERENTRIES_LIST staging table.
                    DataTable tblLedList = dsupdate.Tables[1];

                    Dictionary<string, string> dicLedger = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Add(dcBranch);

                    // SOURCETABLENAME tells the three sources apart in the shared staging table.
                    // The GSTR-2B insert further down takes only the rows tagged
                    // LEDGERENTRIES.LIST.
                    DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                    dcSourceTable.DefaultValue = "LEDGERENTRIES.LIST";
                    datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Add(dcSourceTable);

                    foreach (DataColumn col in tblLedList.Columns)
                    {
                        if (datasetDayBook.Tables["LEDGERENTRIES.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicLedger.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicLedger, "tempdb.dbo.LEDGERENTRIES_LIST", datasetDayBook.Tables["LEDGERENTRIES.LIST"]);
                }
                else
                {
                    int loopCount = datasetDayBook.Tables["LEDGERENTRIES.LIST"].Rows.Count;
                    DataTable tempTbl = datasetDayBook.Tables["LEDGERENTRIES.LIST"].Copy();

                    for (int index = 0; index < loopCount; index++)
                    {
                        // Rows are read from a copy of the table, while the AMOUNT cleanup below
                        // writes to the copy's rows.
                        DataRow dRow = tempTbl.Rows[index];
                        DataRow newLedRow = dsTmp.Tables["tbl_gst_tally_ledgers"].NewRow();

                        if (dRow.Table.Columns.Contains("LEDGERENTRIES.LIST_Id"))
                        {
                            newLedRow["LIST_Id"] = dRow["LEDGERENTRIES.LIST_Id"];
                        }
                        else
                        {
                            // Without an XML id, LIST_Id is the next number within the voucher:
                            // existing ids 1 and 2 give 3. With no rows yet, MAX is DBNull, its
                            // text is empty, TryParse gives 0, and the new id is 1.
                            object maxObj = dsTmp.Tables["tbl_gst_tally_ledgers"].Compute("MAX(LIST_Id)", "VOUCHER_id = " + dRow["VOUCHER_id"]?.ToString());
                            int lastId = 0;
                            int.TryParse(maxObj?.ToString() ?? "", out lastId);
                            lastId++;
                            newLedRow["LIST_Id"] = lastId;
                        }

                        newLedRow["LEDGERNAME"] = dRow["LEDGERNAME"];

                        if (dRow.Table.Columns.Contains("GSTCLASS"))
                        {
                            newLedRow["GSTCLASS"] = dRow["GSTCLASS"];
                        }

                        if (dRow.Table.Columns.Contains("ROUNDTYPE"))
                        {
                            newLedRow["ROUNDTYPE"] = dRow["ROUNDTYPE"];
                        }

                        if (dRow.Table.Columns.Contains("ROUNDINGLIMIT"))
                        {
                            newLedRow["ROUNDINGLIMIT"] = dRow["ROUNDINGLIMIT"];
                        }

                        decimal amt = 0;

                        // The regexAmount field decides which characters are removed before
                        // parsing. The cleaned text is written back to the source row.
                        dRow["AMOUNT"] = Regex.Replace(dRow["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                        // An amount that still does not parse is buffered as 0 and sets
                        // AmountConversionError. The import carries on.
                        if (!decimal.TryParse(dRow["AMOUNT"]?.ToString() ?? "", out amt))
                        {
                            this.AmountConversionError = "Could not convert Amount.";
                        }

                        newLedRow["AMOUNT"] = amt;

                        newLedRow["VOUCHER_id"] = dRow["VOUCHER_id"];
                        // The voucher type comes from dicVoucher. An id that was never added to
                        // the dictionary throws KeyNotFoundException.
                        newLedRow["VOUCHERTYPENAME"] = dicVoucher[System.Convert.ToInt32(dRow["VOUCHER_id"])].VOUCHERTYPENAME;

                        newLedRow["VOUCHERTYPENAME_ORG"] = newLedRow["VOUCHERTYPENAME"];

                        // GetLedgerGroup must return all six keys read below, because a missing
                        // key throws KeyNotFoundException.
                        Dictionary<string, string> dicLedGrp = GetLedgerGroup(dRow["LEDGERNAME"].ToString());
                        newLedRow["LEDGERGROUPNAME"] = dicLedGrp["LEDGERGROUPNAME"];
                        newLedRow["PARENTGROUPNAME"] = dicLedGrp["PARENTGROUPNAME"];
                        newLedRow["LEDSTATENAME"] = dicLedGrp["LEDSTATENAME"];
                        newLedRow["COUNTRYNAME"] = dicLedGrp["COUNTRYNAME"];
                        newLedRow["APPROPRIATEFOR"] = dicLedGrp["APPROPRIATEFOR"];
                        newLedRow["GSTAPPROPRIATETO"] = dicLedGrp["GSTAPPROPRIATETO"];

                        dsTmp.Tables["tbl_gst_tally_ledgers"].Rows.Add(newLedRow);
                    }
                }
            }

            if (datasetDayBook.Tables.Contains("ALLLEDGERENTRIES.LIST"))
            {
                if (isModificationTDL)
                {
                    DataTable tblLedList = dsupdate.Tables[1];

                    Dictionary<string, string> dicLedger = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcBranch);

                    DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                    dcSourceTable.DefaultValue = "ALLLEDGERENTRIES.LIST";
                    datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcSourceTable);

                    foreach (DataColumn col in tblLedList.Columns)
                    {
                        if (datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicLedger.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicLedger, "tempdb.dbo.LEDGERENTRIES_LIST", datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"]);
                }
                else
                {
                    // These rows follow the same LIST_Id, amount and group rules as
                    // LEDGERENTRIES.LIST, but without the rounding columns.
                    foreach (DataRow dRow in datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Rows)
                    {
                        DataRow newLedRow = dsTmp.Tables["tbl_gst_tally_ledgers"].NewRow();

                        if (dRow.Table.Columns.Contains("ALLLEDGERENTRIES.LIST_Id"))
                        {
                            newLedRow["LIST_Id"] = dRow["ALLLEDGERENTRIES.LIST_Id"];
                        }
                        else
                        {
                            object maxObj = dsTmp.Tables["tbl_gst_tally_ledgers"].Compute("MAX(LIST_Id)", "VOUCHER_id = " + dRow["VOUCHER_id"]?.ToString());
                            int lastId = 0;
                            int.TryParse(maxObj?.ToString() ?? "", out lastId);
                            lastId++;
                            newLedRow["LIST_Id"] = lastId;
                        }

                        newLedRow["LEDGERNAME"] = dRow["LEDGERNAME"];

                        if (dRow.Table.Columns.Contains("GSTCLASS"))
                        {
                            newLedRow["GSTCLASS"] = dRow["GSTCLASS"];
                        }

                        decimal amt = 0;

                        dRow["AMOUNT"] = Regex.Replace(dRow["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                        if (!decimal.TryParse(dRow["AMOUNT"]?.ToString() ?? "", out amt))
                        {
                            this.AmountConversionError = "Could not convert Amount.";
                        }

                        newLedRow["AMOUNT"] = amt;

                        newLedRow["VOUCHER_id"] = dRow["VOUCHER_id"];
                        newLedRow["VOUCHERTYPENAME"] = dicVoucher[System.Convert.ToInt32(dRow["VOUCHER_id"])].VOUCHERTYPENAME;
                        newLedRow["VOUCHERTYPENAME_ORG"] = newLedRow["VOUCHERTYPENAME"];

                        Dictionary<string, string> dicLedGrp = GetLedgerGroup(dRow["LEDGERNAME"].ToString());
                        newLedRow["LEDGERGROUPNAME"] = dicLedGrp["LEDGERGROUPNAME"];
                        newLedRow["PARENTGROUPNAME"] = dicLedGrp["PARENTGROUPNAME"];
                        newLedRow["LEDSTATENAME"] = dicLedGrp["LEDSTATENAME"];
                        newLedRow["COUNTRYNAME"] = dicLedGrp["COUNTRYNAME"];
                        newLedRow["APPROPRIATEFOR"] = dicLedGrp["APPROPRIATEFOR"];
                        newLedRow["GSTAPPROPRIATETO"] = dicLedGrp["GSTAPPROPRIATETO"];

                        dsTmp.Tables["tbl_gst_tally_ledgers"].Rows.Add(newLedRow);
                    }
                }
            }
            else if (datasetDayBook.Tables.Contains("ALLINVENTORYENTRIES.LIST") && datasetDayBook.Tables.Contains("ACCOUNTINGALLOCATIONS.LIST"))
            {
                // This branch is reached only when the daybook has no ALLLEDGERENTRIES.LIST table.
                // Accounting allocations under inventory entries then stand in for ledger entries.
                if (isModificationTDL)
                {
                    DataTable tblLedList = dsupdate.Tables[1];

                    Dictionary<string, string> dicLedger = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcBranch);

                    DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                    dcSourceTable.DefaultValue = "ACCOUNTINGALLOCATIONS.LIST";
                    datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcSourceTable);

                    foreach (DataColumn col in tblLedList.Columns)
                    {
                        if (datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicLedger.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicLedger, "tempdb.dbo.LEDGERENTRIES_LIST", datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"]);
                }
                else
                {
                    foreach (DataRow accRow in datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Rows)
                    {
                        // Each allocation finds its inventory entry and, through that entry, its
                        // voucher. A missing entry, a voucher that was not buffered, or a voucher
                        // not in "Invoice Voucher View" skips the allocation.
                        int inventoryEntryId = System.Convert.ToInt32(accRow["AllINVENTORYENTRIES.LIST_id"]);

                        DataRow[] foundAllInvRow = datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Select("AllINVENTORYENTRIES.LIST_Id = " + inventoryEntryId);

                        if (foundAllInvRow.Length > 0)
                        {
                            int voucherId = System.Convert.ToInt32(foundAllInvRow[0]["VOUCHER_id"]);

                            DataRow[] voucherRows = dsTmp.Tables["tbl_gst_tally_vouchers"].Select("VOUCHER_Id = " + voucherId);

                            if (voucherRows.Length > 0)
                            {
                                if (voucherRows[0]["PERSISTEDVIEW"].ToString() != "Invoice Voucher View")
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }

                            // ToInt32 of a MAX that has no rows gets DBNull, which throws
                            // InvalidCastException. This relies on the voucher already having at
                            // least one staged ledger row.
                            int ledgerListId = System.Convert.ToInt32(dsTmp.Tables["tbl_gst_tally_ledgers"].Compute("MAX(LIST_Id)", "VOUCHER_id = " + voucherId));
                            // The allocation gets the next LIST_Id after the voucher's existing
                            // ledger rows, so it sorts after them.
                            ledgerListId++;

                            DataRow newLedRow = dsTmp.Tables["tbl_gst_tally_ledgers"].NewRow();

                            // ISACCOUNTINGALLOCATIONS_row marks rows derived from allocations,
                            // which separates them in the staged ledgers from real ledger entries.
                            newLedRow["ISACCOUNTINGALLOCATIONS_row"] = true;
                            newLedRow["LIST_Id"] = ledgerListId;
                            newLedRow["LEDGERNAME"] = accRow["LEDGERNAME"];

                            if (accRow.Table.Columns.Contains("GSTCLASS"))
                            {
                                newLedRow["GSTCLASS"] = accRow["GSTCLASS"];
                            }

                            decimal amt = 0;

                            accRow["AMOUNT"] = Regex.Replace(accRow["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                            if (!decimal.TryParse(accRow["AMOUNT"]?.ToString() ?? "", out amt))
                            {
                                this.AmountConversionError = "Could not convert Amount.";
                            }

                            newLedRow["AMOUNT"] = amt;

                            newLedRow["VOUCHER_id"] = voucherId;
                            newLedRow["VOUCHERTYPENAME"] = dicVoucher[voucherId].VOUCHERTYPENAME;

                            newLedRow["VOUCHERTYPENAME_ORG"] = newLedRow["VOUCHERTYPENAME"];

                            Dictionary<string, string> dicLedGrp = GetLedgerGroup(accRow["LEDGERNAME"].ToString());
                            newLedRow["LEDGERGROUPNAME"] = dicLedGrp["LEDGERGROUPNAME"];
                            newLedRow["PARENTGROUPNAME"] = dicLedGrp["PARENTGROUPNAME"];
                            newLedRow["LEDSTATENAME"] = dicLedGrp["LEDSTATENAME"];
                            newLedRow["COUNTRYNAME"] = dicLedGrp["COUNTRYNAME"];
                            newLedRow["APPROPRIATEFOR"] = dicLedGrp["APPROPRIATEFOR"];
                            newLedRow["GSTAPPROPRIATETO"] = dicLedGrp["GSTAPPROPRIATETO"];

                            dsTmp.Tables["tbl_gst_tally_ledgers"].Rows.Add(newLedRow);
                        }
                    }
                }
            }

            if (datasetDayBook.Tables.Contains("ALLINVENTORYENTRIES.LIST"))
            {
                if (isModificationTDL)
                {
                    // Inventory entries use HelpId 5 table 2, and their accounting allocations use
                    // table 4.
                    DataTable tblAllInvList = dsupdate.Tables[2];

                    Dictionary<string, string> dicInventory = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Add(dcBranch);

                    DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                    dcSourceTable.DefaultValue = "ALLINVENTORYENTRIES.LIST";
                    datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Add(dcSourceTable);

                    foreach (DataColumn col in tblAllInvList.Columns)
                    {
                        if (datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicInventory.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicInventory, "tempdb.dbo.ALLINVENTORYENTRIES_LIST", datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"]);

                    if (datasetDayBook.Tables.Contains("ACCOUNTINGALLOCATIONS.LIST"))
                    {
                        DataTable tblAALList = dsupdate.Tables[4];

                        Dictionary<string, string> dicInv = new Dictionary<string, string>();

                        // The allocation table may already have these columns from the TDL branch
                        // above, which runs when ALLLEDGERENTRIES.LIST is absent. Each column is
                        // added only if missing, so it is not added twice.
                        if (!datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains("CODENO"))
                        {
                            dcCodeNo = new DataColumn("CODENO");
                            dcCodeNo.DefaultValue = _codeNo;
                            datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcCodeNo);
                        }

                        if (!datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains("YEAR"))
                        {
                            dcYear = new DataColumn("YEAR");
                            dcYear.DefaultValue = _year;
                            datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcYear);
                        }

                        if (!datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains("PERIOD"))
                        {
                            dcPeriod = new DataColumn("PERIOD");
                            dcPeriod.DefaultValue = _period;
                            datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcPeriod);
                        }

                        if (!datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains("BRANCHID"))
                        {
                            dcBranch = new DataColumn("BRANCHID");
                            dcBranch.DefaultValue = _branchId;
                            datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcBranch);
                        }

                        if (!datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains("SOURCETABLENAME"))
                        {
                            dcSourceTable = new DataColumn("SOURCETABLENAME");
                            dcSourceTable.DefaultValue = "ACCOUNTINGALLOCATIONS.LIST";
                            datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Add(dcSourceTable);
                        }

                        foreach (DataColumn col in tblAALList.Columns)
                        {
                            if (datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].Columns.Contains(col.ColumnName))
                            {
                                dicInv.Add(col.ColumnName, col.ColumnName);
                            }
                        }

                        sql_DayBook.BulkCopy(dicInv, "tempdb.dbo.ACCOUNTINGALLOCATIONS_LIST", datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"]);
                    }

                }
                else
                {
                    // Stays null when the daybook has no accounting allocations. Inventory rows
                    // then get no LedgerName.
                    DataView dvacc = null;

                    if (datasetDayBook.Tables.Contains("ACCOUNTINGALLOCATIONS.LIST"))
                    {
                        dvacc = datasetDayBook.Tables["ACCOUNTINGALLOCATIONS.LIST"].DefaultView;
                    }

                    foreach (DataRow alInvRow in datasetDayBook.Tables["ALLINVENTORYENTRIES.LIST"].Rows)
                    {
                        DataRow newInvRow = dsTmp.Tables["tbl_gst_tally_inventory"].NewRow();

                        // Entries with a blank stock item name are not buffered.
                        if (!string.IsNullOrEmpty(alInvRow["STOCKITEMNAME"].ToString().Trim()))
                        {
                            newInvRow["ItemName"] = alInvRow["STOCKITEMNAME"];
                            newInvRow["Voucher_id"] = alInvRow["VOUCHER_id"];

                            if (alInvRow.Table.Columns.Contains("RATE"))
                            {
                                newInvRow["Rate"] = alInvRow["RATE"];

                                // Quantity splits the rate text. Only its QuantityValue is kept,
                                // as RatePerItem.
                                Quantity qrate = new Quantity(alInvRow["RATE"].ToString());

                                newInvRow["RatePerItem"] = qrate.QuantityValue;
                            }

                            decimal amt = 0;

                            alInvRow["AMOUNT"] = Regex.Replace(alInvRow["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                            if (!decimal.TryParse(alInvRow["AMOUNT"]?.ToString() ?? "", out amt))
                            {
                                this.AmountConversionError = "Could not convert Amount.";
                            }

                            newInvRow["AMOUNT"] = amt;

                            if (alInvRow.Table.Columns.Contains("BILLEDQTY"))
                            {
                                // BILLEDQTY is kept as read in Quantity. Quantity's parse supplies
                                // the numeric QuantityValue and the QuantityUnit.
                                newInvRow["Quantity"] = alInvRow["BILLEDQTY"];

                                Quantity qty = new Quantity(alInvRow["BILLEDQTY"].ToString());

                                newInvRow["QuantityValue"] = qty.QuantityValue;
                                newInvRow["QuantityUnit"] = qty.QuantityUnit;
                            }

                            newInvRow["VoucherTypeName"] = dicVoucher[System.Convert.ToInt32(alInvRow["VOUCHER_id"])].VOUCHERTYPENAME;

                            newInvRow["VOUCHERTYPENAME_ORG"] = newInvRow["VoucherTypeName"];

                            if (alInvRow.Table.Columns.Contains("ALLINVENTORYENTRIES.LIST_Id"))
                            {
                                int inventoryEntryId = System.Convert.ToInt32(alInvRow["ALLINVENTORYENTRIES.LIST_Id"].ToString());

                                if (dvacc != null)
                                {
                                    // LedgerName comes from the first accounting allocation under
                                    // the same inventory entry.
                                    dvacc.RowFilter = "ALLINVENTORYENTRIES.LIST_Id = " + inventoryEntryId;

                                    if (dvacc.Count > 0)
                                    {
                                        newInvRow["LedgerName"] = dvacc[0]["LEDGERNAME"];
                                    }
                                }
                            }

                            dsTmp.Tables["tbl_gst_tally_inventory"].Rows.Add(newInvRow);
                        }
                    }
                }
            }

            if (datasetDayBook.Tables.Contains("INVENTORYALLOCATIONS.LIST"))
            {
                if (isModificationTDL)
                {
                    // Batch allocations use HelpId 5 table 3.
                    DataTable tblInvoiceBatch = dsupdate.Tables[3];

                    Dictionary<string, string> dicInvoice = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Add(dcBranch);

                    DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                    dcSourceTable.DefaultValue = "INVENTORYALLOCATIONS.LIST";
                    datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Add(dcSourceTable);

                    foreach (DataColumn col in tblInvoiceBatch.Columns)
                    {
                        if (datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicInvoice.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicInvoice, "tempdb.dbo.INVENTORYALLOCATIONS_LIST", datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"]);
                }
                else
                {
                    DataView dvlinfo = null;

                    if (datasetDayBook.Tables.Contains("ALLLEDGERENTRIES.LIST"))
                    {
                        dvlinfo = datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].DefaultView;
                    }

                    // Allocations are grouped by their parent ledger entry. The voucher id is
                    // found once per entry, from the first ALLLEDGERENTRIES.LIST row with that id.
                    foreach (DataRow ledgerEntryRow in datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].DefaultView.ToTable(true, new string[] { "ALLLEDGERENTRIES.LIST_Id" }).Rows)
                    {
                        int ledgerEntryId = int.Parse(ledgerEntryRow["ALLLEDGERENTRIES.LIST_Id"].ToString());

                        int invVCT = int.Parse(datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Select(@"ALLLEDGERENTRIES.LIST_Id = " + ledgerEntryId)[0]["VOUCHER_id"].ToString());

                        foreach (DataRow alInoRow in datasetDayBook.Tables["INVENTORYALLOCATIONS.LIST"].Select("ALLLEDGERENTRIES.LIST_Id = " + ledgerEntryId))
                        {
                            DataRow newInvRow = dsTmp.Tables["tbl_gst_tally_inventory"].NewRow();

                            newInvRow["ItemName"] = alInoRow["STOCKITEMNAME"];
                            newInvRow["Voucher_id"] = invVCT;

                            if (alInoRow.Table.Columns.Contains("RATE"))
                            {
                                newInvRow["Rate"] = alInoRow["RATE"];

                                Quantity qrateobj = new Quantity(alInoRow["RATE"]?.ToString() ?? "");

                                newInvRow["RatePerItem"] = qrateobj.QuantityValue;
                            }

                            decimal amt = 0;

                            alInoRow["AMOUNT"] = Regex.Replace(alInoRow["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                            if (!decimal.TryParse(alInoRow["AMOUNT"]?.ToString() ?? "", out amt))
                            {
                                this.AmountConversionError = "Could not convert Amount.";
                            }

                            newInvRow["Amount"] = amt;

                            if (alInoRow.Table.Columns.Contains("BILLEDQTY"))
                            {
                                newInvRow["Quantity"] = alInoRow["BILLEDQTY"];

                                Quantity qtyobj = new Quantity(alInoRow["BILLEDQTY"].ToString());

                                newInvRow["QuantityValue"] = qtyobj.QuantityValue;
                                newInvRow["QuantityUnit"] = qtyobj.QuantityUnit;
                            }

                            newInvRow["VoucherTypeName"] = dicVoucher[invVCT].VOUCHERTYPENAME;

                            newInvRow["VOUCHERTYPENAME_ORG"] = newInvRow["VoucherTypeName"];

                            // LedgerName is the name of the ledger entry that owns the allocation.
                            int llId = System.Convert.ToInt32(alInoRow["ALLLEDGERENTRIES.LIST_Id"].ToString());

                            if (dvlinfo != null)
                            {
                                dvlinfo.RowFilter = "ALLLEDGERENTRIES.LIST_Id = " + llId;

                                if (dvlinfo.Count > 0)
                                {
                                    newInvRow["LedgerName"] = dvlinfo[0]["LEDGERNAME"];
                                }
                            }

                            dsTmp.Tables["tbl_gst_tally_inventory"].Rows.Add(newInvRow);
                        }
                    }
                }
            }

            if ((datasetDayBook.Tables.Contains("ALLLEDGERENTRIES.LIST")) && (datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("ISPARTYLEDGER")))
            {
                if (isModificationTDL)
                {
                    // Party-ledger rows use HelpId 5 table 5. The key columns may already exist
                    // from the ALLLEDGERENTRIES branch above, so each one is added only if
                    // missing.
                    DataTable tblRefBillList = dsupdate.Tables[5];

                    Dictionary<string, string> dicAllLed = new Dictionary<string, string>();

                    if (!datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("CODENO"))
                    {
                        DataColumn dcCodeNo = new DataColumn("CODENO");
                        dcCodeNo.DefaultValue = _codeNo;
                        datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcCodeNo);
                    }

                    if (!datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("YEAR"))
                    {
                        DataColumn dcYear = new DataColumn("YEAR");
                        dcYear.DefaultValue = _year;
                        datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcYear);
                    }

                    if (!datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("PERIOD"))
                    {
                        DataColumn dcPeriod = new DataColumn("PERIOD");
                        dcPeriod.DefaultValue = _period;
                        datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcPeriod);
                    }

                    if (!datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("BRANCHID"))
                    {
                        DataColumn dcBranch = new DataColumn("BRANCHID");
                        dcBranch.DefaultValue = _branchId;
                        datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcBranch);
                    }

                    if (!datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains("SOURCETABLENAME"))
                    {
                        DataColumn dcSourceTable = new DataColumn("SOURCETABLENAME");
                        dcSourceTable.DefaultValue = "ALLLEDGERENTRIES.LIST";
                        datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Add(dcSourceTable);
                    }

                    foreach (DataColumn col in tblRefBillList.Columns)
                    {
                        if (datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Columns.Contains(col.ColumnName))
                        {
                            dicAllLed.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicAllLed, "tempdb.dbo.ALLLEDGERENTRIES_LIST", datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"]);
                }
                else
                {
                    // Only rows whose ISPARTYLEDGER is exactly "YES" are used.
                    foreach (DataRow alLedgerRow in datasetDayBook.Tables["ALLLEDGERENTRIES.LIST"].Select("ISPARTYLEDGER = 'YES'"))
                    {
                        int alId = 0;
                        int invId = 0;
                        bool isIdPresent = false;

                        if (alLedgerRow.Table.Columns.Contains("ALLLEDGERENTRIES.LIST_Id"))
                        {
                            isIdPresent = true;
                        }

                        if (isIdPresent)
                        {
                            alId = int.Parse(alLedgerRow["ALLLEDGERENTRIES.LIST_Id"].ToString());
                        }

                        invId = int.Parse(alLedgerRow["VOUCHER_id"].ToString());

                        // Only vouchers not in "Accounting Voucher View" qualify. The party line
                        // is then matched to a buffered Sales ledger row by LIST_Id and voucher,
                        // or by voucher alone when the XML has no entry id.
                        if (dicVoucher[invId].PERSISTEDVIEW != "Accounting Voucher View")
                        {

                            string tmpCriteria = string.Empty;

                            if (isIdPresent)
                            {
                                tmpCriteria = string.Format("VOUCHERTYPENAME = 'Sales' AND LIST_Id = {0} AND VOUCHER_id = {1}", alId, invId);
                            }
                            else
                            {
                                tmpCriteria = string.Format("VOUCHERTYPENAME = 'Sales' AND VOUCHER_id = {0}", invId);
                            }

                            DataRow[] ledRow = dsTmp.Tables["tbl_gst_tally_ledgers"].Select(tmpCriteria);

                            if (ledRow.Length > 0)
                            {
                                DataRow newInvRow = dsTmp.Tables["tbl_gst_tally_inventory"].NewRow();

                                // The ledger name is used as the item name and the ledger name,
                                // and the amount is taken from the matched ledger row.
                                newInvRow["ItemName"] = alLedgerRow["LEDGERNAME"];
                                newInvRow["Voucher_id"] = ledRow[0]["VOUCHER_id"];

                                if (ledRow[0].Table.Columns.Contains("RATE"))
                                {
                                    newInvRow["Rate"] = ledRow[0]["RATE"];

                                    Quantity qrateobj = new Quantity(ledRow[0]["RATE"]?.ToString() ?? "");

                                    newInvRow["RatePerItem"] = qrateobj.QuantityValue;
                                }

                                decimal amt = 0;

                                ledRow[0]["AMOUNT"] = Regex.Replace(ledRow[0]["AMOUNT"]?.ToString() ?? "", regexAmount, "");

                                if (!decimal.TryParse(ledRow[0]["AMOUNT"]?.ToString() ?? "", out amt))
                                {
                                    this.AmountConversionError = "Could not convert Amount.";
                                }

                                newInvRow["Amount"] = amt;

                                if (ledRow[0].Table.Columns.Contains("BILLEDQTY"))
                                {
                                    newInvRow["Quantity"] = ledRow[0]["BILLEDQTY"];

                                    Quantity qtyobj = new Quantity(ledRow[0]["BILLEDQTY"].ToString());

                                    newInvRow["QuantityValue"] = qtyobj.QuantityValue;
                                    newInvRow["QuantityUnit"] = qtyobj.QuantityUnit;
                                }

                                newInvRow["VoucherTypeName"] = dicVoucher[System.Convert.ToInt32(ledRow[0]["VOUCHER_id"])].VOUCHERTYPENAME;

                                newInvRow["VOUCHERTYPENAME_ORG"] = newInvRow["VoucherTypeName"];

                                newInvRow["LedgerName"] = newInvRow["ItemName"];

                                dsTmp.Tables["tbl_gst_tally_inventory"].Rows.Add(newInvRow);
                            }
                        }
                    }
                }
            }

            if (datasetDayBook.Tables.Contains("BILLALLOCATIONS"))
            {
                if (isModificationTDL)
                {
                    // Bill allocations are staged only in TDL mode, from HelpId 5 table 6. The
                    // other mode ignores this table.
                    DataTable tblRefBillList = dsupdate.Tables[6];

                    Dictionary<string, string> dicRefBill = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["BILLALLOCATIONS"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["BILLALLOCATIONS"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["BILLALLOCATIONS"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["BILLALLOCATIONS"].Columns.Add(dcBranch);

                    foreach (DataColumn col in tblRefBillList.Columns)
                    {
                        if (datasetDayBook.Tables["BILLALLOCATIONS"].Columns.Contains(col.ColumnName))
                        {
                            dicRefBill.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicRefBill, "tempdb.dbo.BILLALLOCATIONS", datasetDayBook.Tables["BILLALLOCATIONS"]);
                }
            }

            if (datasetDayBook.Tables.Contains("BILLDETAILS"))
            {
                if (isModificationTDL)
                {

                    // Bill details use HelpId 5 table 7. Unlike the other daybook tables, they go
                    // straight to a dbo table rather than tempdb.
                    DataTable tblRefBillList = dsupdate.Tables[7];

                    Dictionary<string, string> dicRefBill = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["BILLDETAILS"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["BILLDETAILS"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["BILLDETAILS"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["BILLDETAILS"].Columns.Add(dcBranch);

                    foreach (DataColumn col in tblRefBillList.Columns)
                    {
                        if (datasetDayBook.Tables["BILLDETAILS"].Columns.Contains(col.ColumnName))
                        {
                            dicRefBill.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicRefBill, "dbo.tbl_gst_tally_GSTR_BILLDETAILS", datasetDayBook.Tables["BILLDETAILS"]);
                }
            }

            #region - Eway Bill Details -

            // Despite its name, usp_PostProcess holds a daybook table name here: the full e-way
            // table if present, otherwise the MIN variant.
            usp_PostProcess = "EWAYBILLDETAILS.LIST";

            if (!datasetDayBook.Tables.Contains(usp_PostProcess))
            {
                usp_PostProcess = "EWAYBILLDETAILSMIN.LIST";
            }

            if (datasetDayBook.Tables.Contains(usp_PostProcess))
            {
                if (isModificationTDL)
                {
                    // E-way details use HelpId 5 table 8, whichever of the two source tables was
                    // found.
                    DataTable tblEwayList = dsupdate.Tables[8];

                    Dictionary<string, string> dicEway = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables[usp_PostProcess].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("YEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables[usp_PostProcess].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables[usp_PostProcess].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables[usp_PostProcess].Columns.Add(dcBranch);

                    foreach (DataColumn col in tblEwayList.Columns)
                    {
                        if (datasetDayBook.Tables[usp_PostProcess].Columns.Contains(col.ColumnName))
                        {
                            dicEway.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    // Empty bill and document dates become DBNull. This is done only when both
                    // columns exist.
                    if (datasetDayBook.Tables[usp_PostProcess].Columns.Contains("BILLDATE") && datasetDayBook.Tables[usp_PostProcess].Columns.Contains("DOCUMENTDATE"))
                    {
                        foreach (DataRow _dr in datasetDayBook.Tables[usp_PostProcess].Rows)
                        {
                            if (string.IsNullOrEmpty(_dr["BILLDATE"]?.ToString() ?? ""))
                            {
                                _dr["BILLDATE"] = DBNull.Value;
                            }
                            if (string.IsNullOrEmpty(_dr["DOCUMENTDATE"]?.ToString() ?? ""))
                            {
                                _dr["DOCUMENTDATE"] = DBNull.Value;
                            }
                        }
                    }

                    // DISTANCE becomes an int. "120" stays 120, while "120 km" or blank becomes 0
                    // because TryParse fails.
                    if (datasetDayBook.Tables[usp_PostProcess].Columns.Contains("DISTANCE"))
                    {
                        foreach (DataRow _dr in datasetDayBook.Tables[usp_PostProcess].Rows)
                        {
                            int _val = 0;
                            int.TryParse(_dr["DISTANCE"]?.ToString() ?? "", out _val);

                            _dr["DISTANCE"] = _val;
                        }
                    }

                    datasetDayBook.Tables[usp_PostProcess].AcceptChanges();

                    // A pincode longer than six characters is cleared to an empty string.
                    // "4000011" is blanked, and a six-character value is kept.
                    DataRow[] foundRows = datasetDayBook.Tables[usp_PostProcess].Select("LEN(ISNULL(CONSIGNEEPINCODE,'')) > 6 OR LEN(ISNULL(CONSIGNORPINCODE,'')) > 6");

                    foreach (DataRow dr_p in foundRows)
                    {
                        string strConsinee = dr_p["CONSIGNEEPINCODE"]?.ToString() ?? "";
                        string strConsinor = dr_p["CONSIGNORPINCODE"]?.ToString() ?? "";

                        if (strConsinee.Length > 6)
                        {
                            dr_p["CONSIGNEEPINCODE"] = string.Empty;
                        }
                        if (strConsinor.Length > 6)
                        {
                            dr_p["CONSIGNORPINCODE"] = string.Empty;
                        }
                    }

                    if (foundRows.Length > 0)
                    {
                        datasetDayBook.Tables[usp_PostProcess].AcceptChanges();
                    }

                    sql_DayBook.BulkCopy(dicEway, "tempdb.dbo.EWAYBILLDETAILS", datasetDayBook.Tables[usp_PostProcess]);
                }
            }

            #endregion - Eway Bill Details -

            #region - ITC Rules -

            if (datasetDayBook.Tables.Contains("ITCRULES"))
            {
                if (isModificationTDL)
                {
                    // ITC rules use HelpId 5 table 10, and their year column is named FINYEAR
                    // rather than YEAR.
                    DataTable tblITCList = dsupdate.Tables[10];

                    Dictionary<string, string> dicITC = new Dictionary<string, string>();

                    DataColumn dcCodeNo = new DataColumn("CODENO");
                    dcCodeNo.DefaultValue = _codeNo;
                    datasetDayBook.Tables["ITCRULES"].Columns.Add(dcCodeNo);

                    DataColumn dcYear = new DataColumn("FINYEAR");
                    dcYear.DefaultValue = _year;
                    datasetDayBook.Tables["ITCRULES"].Columns.Add(dcYear);

                    DataColumn dcPeriod = new DataColumn("PERIOD");
                    dcPeriod.DefaultValue = _period;
                    datasetDayBook.Tables["ITCRULES"].Columns.Add(dcPeriod);

                    DataColumn dcBranch = new DataColumn("BRANCHID");
                    dcBranch.DefaultValue = _branchId;
                    datasetDayBook.Tables["ITCRULES"].Columns.Add(dcBranch);

                    foreach (DataColumn col in tblITCList.Columns)
                    {
                        if (datasetDayBook.Tables["ITCRULES"].Columns.Contains(col.ColumnName))
                        {
                            dicITC.Add(col.ColumnName, col.ColumnName);
                        }
                    }

                    sql_DayBook.BulkCopy(dicITC, "tempdb.dbo.tbl_gst_tally_ReversalOfItc", datasetDayBook.Tables["ITCRULES"]);
                }
            }

            #endregion - ITC Rules -

            #region - Vouchers of Gst Tax Ledger -

            if (datasetDayBook.Tables.Contains("GSTTAXVCH") && datasetDayBook.Tables.Contains("TAXLEDGERS"))
            {
                if (isModificationTDL)
                {
                    // Both deletes filter on Codeno alone, so they clear this client's rows for
                    // every year and period before the new rows are copied in.
                    sql_DayBook.ExecuteNonQuery("DELETE FROM dbo.tbl_gst_tally_VouchersOfGstTaxLedger WHERE Codeno=@Codeno; DELETE FROM dbo.tbl_gst_tally_VouchersOfGstTaxLedgerItems WHERE Codeno=@Codeno;", CommandType.Text, "@Codeno", new object[] { _codeNo });
                    sql_DayBook.ExecuteNonQuery("DELETE FROM dbo.tbl_gst_tally_VouchersOfGstr2B WHERE Codeno=@Codeno; DELETE FROM dbo.tbl_gst_tally_VouchersOfGstr2BItems WHERE Codeno=@Codeno;", CommandType.Text, "@Codeno", new object[] { _codeNo });

                    DataColumn dcCodeNo = null;

                    dcCodeNo = new DataColumn("Codeno");
                    dcCodeNo.DefaultValue = this._codeNo;
                    datasetDayBook.Tables["GSTTAXVCH"].Columns.Add(dcCodeNo);

                    Dictionary<string, string> dicGSTList = new Dictionary<string, string>();
                    dicGSTList.Add("Codeno", "Codeno");
                    // The source column is on the left and the destination on the right, so
                    // GSTTAXVCH_Id lands in VoucherId and NO in VoucherNumber.
                    dicGSTList.Add("GSTTAXVCH_Id", "VoucherId");
                    dicGSTList.Add("TYPE", "VoucherType");
                    dicGSTList.Add("PARTY", "VoucherParty");
                    dicGSTList.Add("NO", "VoucherNumber");
                    dicGSTList.Add("DATE", "VoucherDate");
                    dicGSTList.Add("AMOUNT", "VoucherAmount");
                    dicGSTList.Add("GUID", "VoucherGuid");
                    sql_DayBook.BulkCopy(dicGSTList, "tbl_gst_tally_VouchersOfGstTaxLedger", datasetDayBook.Tables["GSTTAXVCH"]);

                    dcCodeNo = new DataColumn("Codeno");
                    dcCodeNo.DefaultValue = this._codeNo;
                    datasetDayBook.Tables["TAXLEDGERS"].Columns.Add(dcCodeNo);

                    dicGSTList = new Dictionary<string, string>();
                    dicGSTList.Add("Codeno", "Codeno");
                    dicGSTList.Add("GSTTAXVCH_Id", "VoucherId");
                    dicGSTList.Add("NAME", "LedgerName");
                    dicGSTList.Add("HEAD", "GstDutyHead");
                    dicGSTList.Add("AMOUNT", "Amount");
                    sql_DayBook.BulkCopy(dicGSTList, "tbl_gst_tally_VouchersOfGstTaxLedgerItems", datasetDayBook.Tables["TAXLEDGERS"]);

                    // Reads the VOUCHERS_LIST and LEDGERENTRIES_LIST rows staged earlier in this
                    // run, so it must run after those bulk copies. sqlText starts null, and
                    // concatenating a string onto null yields that string.
                    string sqlText = null;

                    sqlText += "Insert Into dbo.tbl_gst_tally_VouchersOfGstr2B( [Codeno] ,[VoucherId] ,[VoucherType] ,[VoucherParty] , [VoucherNumber] ,[VoucherDate] ,[VoucherAmount] ,[VoucherGuid] ) ";
                    sqlText += "Select c.CODENO, c.VOUCHER_Id, c.VOUCHERTYPENAME, c.PARTYLEDGERNAME, c.VOUCHERNUMBER, c.[DATE], Null, c.[GUID] From tempdb.dbo.VOUCHERS_LIST c Where c.CODENO=@Codeno And c.[YEAR]=@Year And c.[PERIOD]=@Period Order By c.VOUCHER_Id;";
                    sqlText += "Insert Into dbo.tbl_gst_tally_VouchersOfGstr2BItems( [Codeno] ,[VoucherId] ,[LedgerName] ,[Amount] )";
                    sqlText += "Select c.CODENO, c.VOUCHER_id, c.LEDGERNAME, c.AMOUNT From tempdb.dbo.LEDGERENTRIES_LIST c Where c.CODENO=@Codeno And c.[YEAR]=@Year And c.[PERIOD]=@Period And c.[SOURCETABLENAME]='LEDGERENTRIES.LIST' Order By c.VOUCHER_Id;";
                    sqlText += "Update t2 Set t2.VoucherGuid=t1.VoucherGuid From dbo.tbl_gst_tally_VouchersOfGstr2B t1 Join dbo.tbl_gst_tally_VouchersOfGstr2BItems t2 On t2.Codeno=t1.Codeno And t2.VoucherId=t1.VoucherId Where t1.Codeno=@Codeno;";

                    sql_DayBook.ExecuteNonQuery(sqlText, CommandType.Text, "@Codeno~@Year~@Period", new object[] { _codeNo, _year, _period });
                }
            }

            #endregion

            #region - BrineVik Post Processing -

            if (isModificationTDL)
            {
                // Set when the daybook used the EWAYBILLDETAILSMIN.LIST table. HelpId 6 receives
                // it as FlagUpdate.
                bool IsExportMoreThan1000 = false;

                if (datasetDayBook.Tables.Contains("EWAYBILLDETAILSMIN.LIST"))
                {
                    IsExportMoreThan1000 = true;
                }

                sql_DayBook.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year~FlagUpdate", new object[] { 6, _codeNo, _period, _branchId, _year, IsExportMoreThan1000 });

                // In TDL mode these buffers received no rows, and clearing them leaves all three
                // with none, so the voucher, ledger and inventory copies below are skipped.
                dsTmp.Tables["tbl_gst_tally_vouchers"].Clear();
                dsTmp.Tables["tbl_gst_tally_vouchers"].Dispose();

                dsTmp.Tables["tbl_gst_tally_ledgers"].Clear();
                dsTmp.Tables["tbl_gst_tally_ledgers"].Dispose();

                dsTmp.Tables["tbl_gst_tally_inventory"].Clear();
                dsTmp.Tables["tbl_gst_tally_inventory"].Dispose();
            }

            // Every failure from here to HelpId 10 is rethrown as a [step 2] error naming the last
            // table that was started.
            try
            {

                if (dsTmp.Tables["tbl_gst_tally_vouchertypes"].Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_vouchertypes";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("Codeno", "Codeno");
                    dicinserrecord.Add("Finyear", "Finyear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("Name", "Name");
                    dicinserrecord.Add("Parent", "Parent");

                    sql.BulkCopy(dicinserrecord, "tempdb.dbo.tbl_gst_tally_vouchertypes", dsTmp.Tables["tbl_gst_tally_vouchertypes"]);
                }

                // The source names in these mappings must match the buffer columns, which come
                // from the FMTONLY result, and each maps to the same name on the destination.
                if (dsTmp.Tables["tbl_gst_tally_vouchers"].Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_vouchers";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("Client_Id", "Client_Id");
                    dicinserrecord.Add("FinYear", "FinYear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("VOUCHER_Id", "VOUCHER_Id");
                    dicinserrecord.Add("DATE", "DATE");
                    dicinserrecord.Add("STATENAME", "STATENAME");
                    dicinserrecord.Add("POS", "POS");
                    dicinserrecord.Add("VOUCHERKEY", "VOUCHERKEY");
                    dicinserrecord.Add("VOUCHERTYPENAME", "VOUCHERTYPENAME");
                    dicinserrecord.Add("VOUCHERTYPENAME_ORG", "VOUCHERTYPENAME_ORG");
                    dicinserrecord.Add("VOUCHERNUMBER", "VOUCHERNUMBER");
                    dicinserrecord.Add("PARTYLEDGERNAME", "PARTYLEDGERNAME");
                    dicinserrecord.Add("PERSISTEDVIEW", "PERSISTEDVIEW");
                    dicinserrecord.Add("REFERENCEDATE", "REFERENCEDATE");
                    dicinserrecord.Add("REFERENCE", "REFERENCE");
                    dicinserrecord.Add("BASICBUYERSSALESTAXNO", "BASICBUYERSSALESTAXNO");
                    dicinserrecord.Add("GSTIN", "GSTIN");
                    dicinserrecord.Add("RSN", "RSN");
                    dicinserrecord.Add("GSTINecom", "GSTINecom");
                    dicinserrecord.Add("PARTYTYPE", "PARTYTYPE");
                    dicinserrecord.Add("guid", "guid");
                    dicinserrecord.Add("BillNo", "BillNo");
                    dicinserrecord.Add("BillDate", "BillDate");
                    dicinserrecord.Add("MerchantId", "MerchantId");
                    dicinserrecord.Add("ISOPTIONAL", "ISOPTIONAL");
                    dicinserrecord.Add("PORTCODE", "PORTCODE");

                    sql.BulkCopy(dicinserrecord, "tempdb.dbo.tbl_gst_tally_vouchers", dsTmp.Tables["tbl_gst_tally_vouchers"]);
                }

                if (dsTmp.Tables["tbl_gst_tally_ledgers"].Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_ledgers";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("Client_Id", "Client_Id");
                    dicinserrecord.Add("FinYear", "FinYear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("LIST_Id", "LIST_Id");
                    dicinserrecord.Add("LEDGERNAME", "LEDGERNAME");
                    dicinserrecord.Add("GSTCLASS", "GSTCLASS");
                    dicinserrecord.Add("ROUNDTYPE", "ROUNDTYPE");
                    dicinserrecord.Add("ROUNDINGLIMIT", "ROUNDINGLIMIT");
                    dicinserrecord.Add("AMOUNT", "AMOUNT");
                    dicinserrecord.Add("VOUCHER_id", "VOUCHER_id");
                    dicinserrecord.Add("VOUCHERTYPENAME", "VOUCHERTYPENAME");
                    dicinserrecord.Add("VOUCHERTYPENAME_ORG", "VOUCHERTYPENAME_ORG");
                    dicinserrecord.Add("LEDGERGROUPNAME", "LEDGERGROUPNAME");
                    dicinserrecord.Add("PARENTGROUPNAME", "PARENTGROUPNAME");
                    dicinserrecord.Add("LEDSTATENAME", "LEDSTATENAME");
                    dicinserrecord.Add("COUNTRYNAME", "COUNTRYNAME");
                    dicinserrecord.Add("APPROPRIATEFOR", "APPROPRIATEFOR");
                    dicinserrecord.Add("GSTAPPROPRIATETO", "GSTAPPROPRIATETO");
                    dicinserrecord.Add("ISACCOUNTINGALLOCATIONS_row", "ISACCOUNTINGALLOCATIONS_row");

                    sql.BulkCopy(dicinserrecord, "tempdb.dbo.tbl_gst_tally_ledgers", dsTmp.Tables["tbl_gst_tally_ledgers"]);
                }

                if (dsTmp.Tables["tbl_gst_tally_inventory"].Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_inventory";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("Client_Id", "Client_Id");
                    dicinserrecord.Add("FinYear", "FinYear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("ItemName", "ItemName");
                    dicinserrecord.Add("Voucher_Id", "Voucher_Id");
                    dicinserrecord.Add("Rate", "Rate");
                    dicinserrecord.Add("Amount", "Amount");
                    dicinserrecord.Add("Quantity", "Quantity");
                    dicinserrecord.Add("QuantityValue", "QuantityValue");
                    dicinserrecord.Add("QuantityUnit", "QuantityUnit");
                    dicinserrecord.Add("VoucherTypeName", "VoucherTypeName");
                    dicinserrecord.Add("VOUCHERTYPENAME_ORG", "VOUCHERTYPENAME_ORG");
                    dicinserrecord.Add("LedgerName", "LedgerName");
                    dicinserrecord.Add("RatePerItem", "RatePerItem");

                    sql.BulkCopy(dicinserrecord, "tempdb.dbo.tbl_gst_tally_inventory", dsTmp.Tables["tbl_gst_tally_inventory"]);
                }

                // import stock summary
                if (tblStkSum != null && tblStkSum.Rows.Count > 0)
                {
                    // Stock rows are copied straight to the dbo stock summary table, not to
                    // tempdb.
                    tableName = "tbl_gst_tally_stockSummary";

                    // A single account name longer than 255 characters fails the whole step before
                    // any stock row is copied.
                    if (tblStkSum.Select("LEN(AccountName) > 255").Length > 0)
                    {
                        throw new Exception("Length of Account Name in Stock Summary should be 1 to 255 characters");
                    }

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("Client_Id", "Client_Id");
                    dicinserrecord.Add("FinYear", "FinYear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("AccountName", "AccountName");

                    sql.BulkCopy(dicinserrecord, "tbl_gst_tally_stockSummary", tblStkSum);
                }

                // Adds every distinct buffered item name not already in the stock summary for the
                // same keys. Stock items are therefore recorded even without StockSummary.xml, and
                // after the copy above no duplicates are added.
                sql_cmdText = @"INSERT INTO tbl_gst_tally_stockSummary(Client_Id, FinYear, Period, BranchId, AccountName) ";
                sql_cmdText+=@"SELECT DISTINCT Client_Id, FinYear, Period, BranchId, ItemName FROM tempdb.dbo.tbl_gst_tally_inventory
                                WHERE Client_Id=@CodeNo AND FinYear=@FinYear AND Period=@Period AND BranchId=@BranchId
		                                AND ItemName NOT IN 
		                                (
			                                SELECT AccountName FROM tbl_gst_tally_stockSummary WHERE Client_Id=@CodeNo AND FinYear=@FinYear
                                            AND Period=@Period AND BranchId=@BranchId
		                                )";

                sql.ExecuteNonQuery(sql_cmdText, CommandType.Text, "CodeNo~FinYear~Period~BranchId", new object[] { _codeNo, _year, _period, _branchId });

                #region "Export GSTRateMaster details into new DB table"

                if (tblGSTRates != null && tblGSTRates.Rows.Count > 0)
                {
                    tableName = "tbl_gst_Tally_GSTRates";

                    // Each HSN code is trimmed and cut to eight characters, so "12345678901"
                    // becomes "12345678".
                    foreach(DataRow gstrow in tblGSTRates.Rows)
                    {
                        if (tblGSTRates.Columns.Contains("GSTHSNCODE"))
                        {
                            gstrow["GSTHSNCODE"] = (gstrow["GSTHSNCODE"]?.ToString() ?? "").Trim();

                            if (gstrow["GSTHSNCODE"].ToString().Length > 8)
                            {
                                gstrow["GSTHSNCODE"] = gstrow["GSTHSNCODE"].ToString().Substring(0, 8);
                            }
                        }

                        try
                        {
                            if (tblGSTRates.Columns.Contains("GSTAPPLFROM"))
                            {
                                // Dates are rewritten as text in dd-MMM-yyyy form. A value that
                                // Convert.ToDateTime cannot read, including DBNull, becomes
                                // DBNull.
                                gstrow["GSTAPPLFROM"] = System.Convert.ToDateTime(gstrow["GSTAPPLFROM"]).ToString("dd-MMM-yyyy");
                            }
                        }
                        catch
                        {
                            if (tblGSTRates.Columns.Contains("GSTAPPLFROM"))
                            {
                                gstrow["GSTAPPLFROM"] = DBNull.Value;
                            }
                        }
                    }

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("CodeNo", "CodeNo");
                    dicinserrecord.Add("FinYear", "FinYear");
                    dicinserrecord.Add("Period", "Period");
                    dicinserrecord.Add("BranchId", "BranchId");

                    // The columns are checked because after HelpId 4 the table has whatever
                    // columns the procedure returned. Only the four key columns are mapped without
                    // a check.
                    if (tblGSTRates.Columns.Contains("ITEMNAME"))
                    {
                        dicinserrecord.Add("ITEMNAME", "ITEMNAME");
                    }

                    if (tblGSTRates.Columns.Contains("GSTAPPLFROM"))
                    {
                        dicinserrecord.Add("GSTAPPLFROM", "GSTAPPLFROM");
                    }

                    if (tblGSTRates.Columns.Contains("GSTHSNCODE"))
                    {
                        dicinserrecord.Add("GSTHSNCODE", "GSTHSNCODE");
                    }

                    if (tblGSTRates.Columns.Contains("GSTTAXTYPE"))
                    {
                        dicinserrecord.Add("GSTTAXTYPE", "GSTTAXTYPE");
                    }

                    if (tblGSTRates.Columns.Contains("IGSTRATE"))
                    {
                        dicinserrecord.Add("IGSTRATE", "IGSTRATE");
                    }

                    if (tblGSTRates.Columns.Contains("CGSTRATE"))
                    {
                        dicinserrecord.Add("CGSTRATE", "CGSTRATE");
                    }

                    if (tblGSTRates.Columns.Contains("SGSTRATE"))
                    {
                        dicinserrecord.Add("SGSTRATE", "SGSTRATE");
                    }

                    if (tblGSTRates.Columns.Contains("CESSRATE"))
                    {
                        dicinserrecord.Add("CESSRATE", "CESSRATE");
                    }

                    if (tblGSTRates.Columns.Contains("ISREVERSECHARGEAPPLICABLE"))
                    {
                        dicinserrecord.Add("ISREVERSECHARGEAPPLICABLE", "ISREVERSECHARGEAPPLICABLE");
                    }

                    if (tblGSTRates.Columns.Contains("CESSRATEVALUATIONTYPE"))
                    {
                        dicinserrecord.Add("CESSRATEVALUATIONTYPE", "CESSRATEVALUATIONTYPE");
                    }

                    if (tblGSTRates.Columns.Contains("CESSQTY"))
                    {
                        dicinserrecord.Add("CESSQTY", "CESSQTY");
                    }

                    sql.BulkCopy(dicinserrecord, "tbl_gst_Tally_GSTRates", tblGSTRates);
                }

                #endregion

                #region "Fill GSTDutyHead"

                if (tblGSTDutyHead != null && tblGSTDutyHead.Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_GSTDutyHead";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("codeno", "codeno");
                    dicinserrecord.Add("finyear", "finyear");
                    dicinserrecord.Add("period", "period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("NAME", "NAME");
                    dicinserrecord.Add("GSTDUTYHEAD", "GSTDUTYHEAD");
                    dicinserrecord.Add("PARENT", "PARENT");

                    sql.BulkCopy(dicinserrecord, "tbl_gst_tally_GSTDutyHead", tblGSTDutyHead);
                }

                #endregion

                #region "Fill Opening/Closing Balance"

                // In this method the opening and closing balances are set only from HelpId 2 in
                // TDL mode. This table's columns are codeno, period, BranchId, LedgerName, OpBal
                // and ClBal, with no year column.
                if (tblOpeningClosingBalances != null && tblOpeningClosingBalances.Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_OpClBalances";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("codeno", "codeno");
                    dicinserrecord.Add("period", "period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("LedgerName", "LedgerName");
                    dicinserrecord.Add("OpBal", "OpBal");
                    dicinserrecord.Add("ClBal", "ClBal");

                    sql.BulkCopy(dicinserrecord, "tbl_gst_tally_OpClBalances", tblOpeningClosingBalances);
                }

                #endregion "Fill Opening/Closing Balance"

                #region "Fill GSTTypeofSupply"

                if (tblGSTTypeOfSupply != null && tblGSTTypeOfSupply.Rows.Count > 0)
                {
                    tableName = "tbl_gst_tally_GSTTypeOfSupply";

                    Dictionary<string, string> dicinserrecord = new Dictionary<string, string>();
                    dicinserrecord.Add("codeno", "codeno");
                    dicinserrecord.Add("finyear", "finyear");
                    dicinserrecord.Add("period", "period");
                    dicinserrecord.Add("BranchId", "BranchId");
                    dicinserrecord.Add("NAME", "NAME");
                    dicinserrecord.Add("GSTTYPEOFSUPPLY", "GSTTYPEOFSUPPLY");
                    dicinserrecord.Add("PARENT", "PARENT");
                    dicinserrecord.Add("APPLICABLEFROM", "APPLICABLEFROM");
                    dicinserrecord.Add("HSNCODE", "HSNCODE");
                    dicinserrecord.Add("HSNDESC", "HSNDESC");
                    dicinserrecord.Add("ISREVERSECHARGEAPPLICABLE", "ISREVERSECHARGEAPPLICABLE");
                    dicinserrecord.Add("GSTINELIGIBLEITC", "GSTINELIGIBLEITC");
                    dicinserrecord.Add("TAXABILITY", "TAXABILITY");
                    dicinserrecord.Add("CGSTRATE", "CGSTRATE");
                    dicinserrecord.Add("SGSTRATE", "SGSTRATE");
                    dicinserrecord.Add("IGSTRATE", "IGSTRATE");
                    dicinserrecord.Add("CESSRATE", "CESSRATE");

                    // HSNMASTERNAME is mapped only when present, which happens only when the table
                    // came from HelpId 2, because the XML-built table never has that column.
                    if (tblGSTTypeOfSupply.Columns.Contains("HSNMASTERNAME"))
                    {
                        dicinserrecord.Add("HSNMASTERNAME", "HSNMASTERNAME");
                    }

                    sql.BulkCopy(dicinserrecord, "tbl_gst_tally_GSTTypeOfSupply", tblGSTTypeOfSupply);

                }

                #endregion "Fill GSTTypeofSupply"

                // HelpId 10 runs last, after every staging copy above has finished.
                sql_DayBook.ExecuteNonQuery("usp_gst_ImportExportDataHelper", CommandType.StoredProcedure, "HelpId~CodeNo~Period~BranchId~Year", new object[] { 10, _codeNo, _period, _branchId, _year });

            }
            catch (Exception bulkEx)
            {
                throw new Exception("[step 2] Error occured while inserting bulk data in [" + tableName + "] table." + Environment.NewLine + Environment.NewLine + bulkEx.Message);
            }

            // Reads the client's registration option and optional start period. dtStart defaults
            // to now, but it matters only when the scheme check below passes.
            dsOut = sql.ExecuteDataSet("Select [RegOpt], [isOptPrd], [OptPrd] From dbo.tbl_gst_ginfo Where Codeno=@Codeno", CommandType.Text, "@Codeno", new object[] { _codeNo });

            string _tmpstr = null;
            int _ival = 0;
            DateTime dtStart = DateTime.Now;

            if (dsOut != null && dsOut.Tables.Count > 0 && dsOut.Tables[0].Rows.Count > 0)
            {
                // Composition-scheme data is looked at only when RegOpt is exactly
                // "Composition_Scheme" and isOptPrd parses to 1. OptPrd then supplies dtStart, or
                // the default stays if it does not parse.
                _tmpstr = (dsOut.Tables[0].Rows[0]["RegOpt"]?.ToString() ?? "");

                if (_tmpstr.ToString() == "Composition_Scheme")
                {
                    int.TryParse(dsOut.Tables[0].Rows[0]["isOptPrd"]?.ToString() ?? "", out _ival);

                    if (_ival == 1)
                    {
                        DateTime.TryParse(dsOut.Tables[0].Rows[0]["OptPrd"]?.ToString() ?? "", out dtStart);
                    }
                }
            }

            // Builds the first day of the import period. Months 1 to 3 belong to the next calendar
            // year, so year Y with period 2 gives the first of month 2 in Y+1, while period 7
            // gives the first of month 7 in Y.
            if (_period >= 1 && _period <= 12)
            {
                int _tmpYear = _year;
                int _tmpFin = (_period >= 1 && _period <= 3) ? 1 : 0;

                DateTime _tmpDate = new DateTime(_tmpYear + _tmpFin, _period, 1);

                // When the period starts before the composition start, the GSTR1 details just
                // imported for this period are deleted.
                if (_tmpstr == "Composition_Scheme" && _ival == 1 && _tmpDate < dtStart)
                {
                    // Delete GSTR1 details
                    sql.ExecuteNonQuery("usp_gst_ImportExportData", CommandType.StoredProcedure, "@codenoNew~@purposeNew~@finyearNew~@periodNew~@BranchIdNew", new object[] { _codeNo, "deleteGSTR1Dtl", _year, _period, _branchId });
                }
            }

            GSTExtLib.GST.Filing.FilingInfo finfo = new GSTExtLib.GST.Filing.FilingInfo(_codeNo);

            // When FilingInfo finds GSTR2 filing data for this year and period, the GSTR2 details
            // are deleted.
            if (finfo.GetFilingInfo("GSTR2", _year, _period) != null)
            {
                // Delete GSTR2 details
                sql.ExecuteNonQuery("usp_gst_ImportExportData", CommandType.StoredProcedure, "@codenoNew~@purposeNew~@finyearNew~@periodNew~@BranchIdNew", new object[] { _codeNo, "deleteGSTR2Dtl", _year, _period, _branchId });
            }

            // setInventoryFlags runs last on every import that got this far, in both modes.
            sql.ExecuteNonQuery("usp_gst_ImportExportData", CommandType.StoredProcedure, "@codenoNew~@purposeNew~@finyearNew~@periodNew~@BranchIdNew", new object[] { _codeNo, "setInventoryFlags", _year, _period, _branchId });

            #endregion - BrineVik Post Processing -

            #endregion "Process file"
        }
    }
}
