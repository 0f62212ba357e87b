/*
 * Imports one client's zipped accounting export for a given code, financial year and period.
 * StartImport checks and extracts the zip, reads the XML files and applies the mapping file. It
 * then runs stored procedures that move invoices to tempdb and check earlier imports, compares
 * sales, credit notes, purchases and debit notes for mismatches, and calls FinaliseImport only
 * when every comparison is clean. Progress and errors go out through the OnStart,
 * OnStatusTextChanged, OnFailed, OnSuccess and OnComplete events, which are invoked without null
 * checks. ProcessPaymentVoucherFile separately stages payment voucher XML into tempdb tables
 * through bulk copy.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using GSTExtLib.GST;
using GSTExtLib.Event;
using GSTExtLib.Sql;
using GSTExtLib.GST.Client;
using System.Net.Mail;
namespace GSTExtLib.Tally
{
    public partial class TallyImport : Utility.Util
    {

        /// <summary>
        /// Client code. It is passed to every stored procedure here and becomes the default CODENO
        /// of the staged payment voucher rows.
        /// </summary>
        private string _codeNo;
        /// <summary>
        /// Name of the zip inside the period's extraction folder. Only the ZipFile constructor sets
        /// it, and StartImport combines it into a path, which throws when it is null.
        /// </summary>
        private string _zipFile;
        /// <summary>
        /// Calendar year in which the financial year starts. The same value picks the database
        /// through SqlManager(DB.ID, _year) and is the first folder of the extraction path.
        /// </summary>
        private int _year;
        /// <summary>
        /// 1 to 12 is a month, 13 is the whole financial year, and 21 to 24 are quarters. It is
        /// zero-padded to two digits in the folder name, so 4 becomes "04".
        /// </summary>
        private int _period;
        private int _branchId;
        /// <summary>
        /// Must be set before StartImport, because Path.Combine throws on a null first argument.
        /// </summary>
        public string RootDirectory;

        /// <summary>
        /// Full path of the zip, built from _extractPath and _zipFile in StartImport.
        /// </summary>
        private string _fullPath;
        /// <summary>
        /// Reads and writes the same backing field as _extractPath. StartImport overwrites whatever
        /// was set here with the path built from the year, code and period.
        /// </summary>
        public string XmlDirectory
        {
            get { return _extractPath; }
            set { _extractPath = value; }
        }
        private string _extractPath;

        /// <summary>
        /// Decides whether FinaliseImport and the bool CompareTallyData report through events
        /// (Service) or stay silent. In the silent case FinaliseImport rethrows errors and
        /// CompareTallyData only returns false.
        /// </summary>
        private ExecutionSource execSource;

        private DateTime _finyearStartDate;
        private DateTime _finyearEndDate;
        private DateTime _periodStartDate;
        private DateTime _periodEndDate;

        public string _supplytype = "";

        private DataView _viewLedger;
        private DataView _viewGroup;
        Dictionary<string, string> dicRegistrationDetailOldTally = new Dictionary<string, string>();


        /// <summary>
        /// Built in StartImport from MappingTally.xml after the XML files have been read, then
        /// applied at once.
        /// </summary>
        private MappingManager mapping;
        


        /// <summary>
        /// These events are called directly rather than through a null check, so a handler must be
        /// attached to each one that a path raises.
        /// </summary>
        public event Start OnStart;
        public event StatusTextChanged OnStatusTextChanged;
        public event Success OnSuccess;
        public event Failed OnFailed;
        public event Complete OnComplete;


        public bool ImportedDirectly = true;

        private DataSet datasetMaster = new DataSet();
        private DataSet datasetDayBook = new DataSet();
        private DataSet datasetGSTRates = new DataSet();
        DataSet datasetStockSummary = new DataSet();

        private DataTable tblStkSum = new DataTable();
        private DataTable tblGSTRates = new DataTable();
        private DataTable tblGSTDutyHead = new DataTable();
        private DataTable tblGSTTypeOfSupply = new DataTable();

        private DataTable tblOpeningClosingBalances = new DataTable();

        /// <summary>
        /// Matches every character other than a digit, minus sign or dot.
        /// </summary>
        private string regexAmount = "[^-0-9.]";
        /// <summary>
        /// Matches every character other than a digit.
        /// </summary>
        private string regexHSNCode = "[^0-9]";

        private string AmountConversionError;

        //Constructor
        public TallyImport(string CodeNo, int Year, int Period, ExecutionSource ExecSource)
        {
            //assigning params to fields
            _codeNo = CodeNo;
            _year = Year;
            _period = Period;
            execSource = ExecSource;


            //assigning global finyear start and end date
            _finyearStartDate = new DateTime(_year, 4, 1);
            // The financial year runs from 1 April of _year to 31 March of the next year. For
            // example, Year 2023 gives 2023-04-01 to 2024-03-31.
            _finyearEndDate = new DateTime(_year + 1, 3, 31);

            // Values above 12 are quarter codes or 13 for the whole year. Values from 1 to 12 are
            // months.
            if (Period > 12)
            {
                switch (_period)
                {
                    // 21 is April to June, 22 July to September, 23 October to December, and 24
                    // January to March of _year + 1. For 13 no case matches, so the start date
                    // keeps its default until the block below replaces both dates.
                    case 21: _periodStartDate = new DateTime(_year, 4, 1); break;
                    case 22: _periodStartDate = new DateTime(_year, 7, 1); break;
                    case 23: _periodStartDate = new DateTime(_year, 10, 1); break;
                    case 24: _periodStartDate = new DateTime(_year + 1, 1, 1); break;
                } //switch                

                // The end date is the start plus three months less one day. For example, 22 in
                // 2023 gives 2023-07-01 to 2023-09-30.
                _periodEndDate = _periodStartDate.AddMonths(3).AddDays(-1);

                if (Period == 13)
                {
                    _periodStartDate = _finyearStartDate;
                    _periodEndDate = _finyearEndDate;
                }

            } //if
            else
            {
                // April to December fall in _year, and January to March in _year + 1. A period of
                // 0 or below makes the DateTime constructor throw ArgumentOutOfRangeException.
                if (_period >= 4 && _period <= 12)
                {
                    _periodStartDate = new DateTime(_year, _period, 1);
                }
                else
                {
                    _periodStartDate = new DateTime(_year + 1, _period, 1);
                } //else

                // The last day of the month comes from the start plus one month less one day. For
                // example, Year 2023, Period 2 gives 2024-02-01 to 2024-02-29.
                _periodEndDate = _periodStartDate.AddMonths(1).AddDays(-1);

            } //else

        } //constructor

        /// <summary>
        /// Leaves _zipFile null, so an instance built this way can call FinaliseImport and
        /// CompareTallyData but not StartImport.
        /// </summary>
        public TallyImport(string CodeNo, int Year, int Period, int BranchId, ExecutionSource ExecSource)
            : this(CodeNo, Year, Period, ExecSource)
        {
            _branchId = BranchId;
        }

        public TallyImport(string CodeNo, int Year, int Period, string ZipFile, ExecutionSource ExecSource)
            : this(CodeNo, Year, Period, ExecSource)
        {
            _zipFile = ZipFile;
        } 
        public void StartImport()
        {
            #region start
            StartEventArgs startArgs = new StartEventArgs(_codeNo, _year, _period, _zipFile);
            // Raised before any file checks, so a listener receives Start even when the zip turns
            // out to be missing.
            OnStart(startArgs);
            #endregion


            // The folder layout is year\code\two-digit period\TaxableSupplies, with backslashes
            // hard-coded. For example, 2023, "ABC" and period 4 give 2023\ABC\04\TaxableSupplies
            // under RootDirectory.
            string extractPath = _year + @"\" + _codeNo + @"\" + _period.ToString().PadLeft(2, '0') + @"\TaxableSupplies";
            _extractPath = Path.Combine(RootDirectory, extractPath);
            _fullPath = Path.Combine(_extractPath, _zipFile);


            #region check for valid zip file
            // Every early exit in this method's checks raises OnFailed and then OnComplete before
            // returning, so listeners can treat Complete as the end of the run.
            if (!File.Exists(_fullPath))
            {
                OnFailed(new FailedEventArgs(@"file """ + _zipFile + @""" is missing."));
                OnComplete(new CompleteEventArgs());
                return;
            } //if

            // Only the zip's validity is checked here. Its contents are checked after extraction.
            if (!Utility.Util.IsvalidZipfile(_fullPath))
            {
                OnFailed(new FailedEventArgs("not a valid zip file."));
                OnComplete(new CompleteEventArgs());
                return;
            }
            #endregion


            #region extract zip file
            OnStatusTextChanged(new StatusTextChangedEventArgs("extracting file"));

            try
            {
                // Extracts into the same folder that holds the zip, which is where the XML files
                // are then looked for.
                Utility.Util.ExtractZip(_fullPath, _extractPath);
            }
            catch (Exception ex)
            {
                OnFailed(new FailedEventArgs("error while extracting zip"));
                // A second OnFailed carries the exception text after the generic message, and the
                // same two-step pattern repeats for each stage below.
                OnFailed(new FailedEventArgs(ex.Message));
                OnComplete(new CompleteEventArgs());
                return;
            } //try

            OnStatusTextChanged(new StatusTextChangedEventArgs("extracted successfully"));


            // All three files must exist after extraction. They are checked before any parsing or
            // database work, so an incomplete archive stops before the database is touched.
            if (!File.Exists(Path.Combine(_extractPath, "Master.xml")))
            {
                OnFailed(new FailedEventArgs("error#account master is missing"));
                OnComplete(new CompleteEventArgs());
                return;
            }

            if (!File.Exists(Path.Combine(_extractPath, "DayBook.xml")))
            {
                OnFailed(new FailedEventArgs("error#day book is missing"));
                OnComplete(new CompleteEventArgs());
                return;
            }

            if (!File.Exists(Path.Combine(_extractPath, "MappingTally.xml")))
            {
                OnFailed(new FailedEventArgs("error#mapping file is missing"));
                OnComplete(new CompleteEventArgs());
                return;
            }



            #endregion

            #region read xml
            try
            {
                OnStatusTextChanged(new StatusTextChangedEventArgs("reading xml files"));
                // Goes through the two-argument overload at the end of this class, which passes
                // true as the third argument.
                ProcessFiles(_extractPath, RootDirectory);
            }
            catch (Exception ex)
            {
                OnFailed(new FailedEventArgs("error while processing xml files"));
                OnFailed(new FailedEventArgs(ex.Message));
                OnComplete(new CompleteEventArgs());
                return;
            } //try

            #endregion

            #region mapping file
            try
            {
                OnStatusTextChanged(new StatusTextChangedEventArgs("reading mapping file"));
                string mapFile = Path.Combine(_extractPath, "MappingTally.xml");
                // The mapping is read only after ProcessFiles has succeeded, and Apply runs
                // straight after construction. A failure in either step stops the import before
                // any stored procedure runs.
                mapping = new MappingManager(mapFile, _codeNo, _year, _period);


                OnStatusTextChanged(new StatusTextChangedEventArgs("applying mapping"));
                mapping.Apply();
                OnStatusTextChanged(new StatusTextChangedEventArgs("mapping applied"));


            }
            catch (Exception ex)
            {
                OnFailed(new FailedEventArgs("error while loading mapping file"));
                OnFailed(new FailedEventArgs(ex.Message));
                OnComplete(new CompleteEventArgs());
                return;
            } //try


            #endregion

            // One manager, bound to the year's database, serves both preparatory procedures below.
            SqlManager manager = new SqlManager(DB.ID, _year);


            #region move invoices to tempdb

            try
            {
                // Runs before the earlier-import check. If this step fails, the run stops before
                // that check and before any comparison.
                manager.ExecuteNonQuery("usp_gst_MoveInvoiceToTempDB", CommandType.StoredProcedure,
                                                                "@codeNo~@year~@period",
                                                                _codeNo, _year, _period);
            }
            catch (Exception ex)
            {
                OnFailed(new FailedEventArgs("error while moving invoice(s) to tempdb"));
                OnFailed(new FailedEventArgs(ex.Message));
                OnComplete(new CompleteEventArgs());
                return;
            } //try
            #endregion

            #region check earlier records
            try
            {
                // The procedure takes the year as @finYear, while the previous one takes it as
                // @year. Both receive _year.
                manager.ExecuteNonQuery("usp_gst_CheckEarlierImport", CommandType.StoredProcedure,
                                                                "@codeNo~@finYear~@period",
                                                                _codeNo, _year, _period);
            }
            catch (Exception ex)
            {
                OnFailed(new FailedEventArgs("error while checking earlier import"));
                OnFailed(new FailedEventArgs(ex.Message));
                OnComplete(new CompleteEventArgs());
                return;
            } //try
            #endregion

            #region comparison

            ClientMaster client = new ClientMaster(_codeNo, _year);
            // The client's state code is read once and passed to all four comparisons as
            // GstStateCode.
            string gstStateCode = client.GetValue("state_code").ToString();

            // The comparisons run in a fixed order: sales, credit notes, purchases, then debit
            // notes. Each one runs only if the one before found no mismatch and raised no error.
            // A failure in any comparison, the last one included, returns before
            // FinaliseImport.
            bool comparisonStatus = true;
            if (comparisonStatus)
            {
                // Source "T" matches none of the names in CompareTallyData's first branch, so each
                // comparison here runs createTallyMismatch.
                comparisonStatus = CompareTallyData("out", "Sales", gstStateCode, "T");
            }
            else
            {
                return;
            }
            if (comparisonStatus)
            {
                comparisonStatus = CompareTallyData("out", "CreditNote", gstStateCode, "T");
            }
            else
            {
                return;
            }
            if (comparisonStatus)
            {
                comparisonStatus = CompareTallyData("in", "Purchase", gstStateCode, "T");
            }
            else
            {
                return;
            }
            if (comparisonStatus)
            {
                comparisonStatus = CompareTallyData("in", "DebitNote", gstStateCode, "T");
            }
            else
            {
                return;
            }
            if (!comparisonStatus)
            {
                return;
            }

            #endregion

            // Reached only when all four comparisons returned true. The parameterless overload
            // finalises with source "T".
            FinaliseImport();

        }//StartImport

        public void FinaliseImport()
        {
            FinaliseImport("T");
        }

        public void FinaliseImport(string Source)
        {
            // Writes a single space and flushes the HTTP response before and after the long
            // procedure call. This uses HttpContext.Current, so calling it outside a web request
            // throws NullReferenceException.
            System.Web.HttpContext.Current.Response.Write(" ");
            System.Web.HttpContext.Current.Response.Flush();

            SqlManager manager = new SqlManager(DB.ID, _year);
            // A dedicated connection is opened here so the command can carry its own 1800-second
            // timeout.
            using (SqlConnection cn = new SqlConnection(manager.ConnectionString))
            {
                cn.Open();
                try
                {
                    // The "hh" format gives a 12-hour time without AM or PM, for example
                    // "02:15:07". The line is appended to a log file resolved through
                    // Server.MapPath, so it also needs a request context.
                    string msg = DateTime.Now.ToString("hh:mm:ss") + ": exec usp_gst_ImportExportData: setImportDtl," + _codeNo + "," + _period.ToString() + "," + _year.ToString() + Environment.NewLine;
                    System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), msg);


                    SqlCommand command = new SqlCommand("usp_gst_ImportExportData", cn);
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    // 1800 seconds is 30 minutes.
                    command.CommandTimeout = 1800;
                    command.Parameters.Add(new SqlParameter("@purposeNew", "setImportDtl"));
                    command.Parameters.Add(new SqlParameter("@codenoNew", _codeNo));
                    command.Parameters.Add(new SqlParameter("@finyearNew", _year));
                    command.Parameters.Add(new SqlParameter("@periodNew", _period));
                    command.Parameters.Add(new SqlParameter("@BranchIdNew", _branchId));
                    command.Parameters.Add(new SqlParameter("@SrcNew", Source));
                    command.Parameters.Add(new SqlParameter("@run_import", 1));
                    // @supplytypeNew is only added when _supplytype is non-empty. Otherwise the
                    // parameter is left out of the call entirely.
                    if (_supplytype != "")
                    {
                        command.Parameters.Add(new SqlParameter("@supplytypeNew", _supplytype));
                    }
                    command.ExecuteNonQuery();

                    msg = DateTime.Now.ToString("hh:mm:ss") + ": completed" + Environment.NewLine;
                    System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), msg);

                    // Only Service runs raise Success and Complete. Other callers learn of success
                    // only because the method returns without throwing.
                    if (execSource == ExecutionSource.Service)
                    {
                        OnSuccess(new SuccessEventArgs("transferd successfully"));
                        OnComplete(new CompleteEventArgs());
                    }
                }
                catch (Exception ex)
                {
                    // Service runs turn the error into Failed and Complete events. Any other
                    // source rethrows, so the caller must handle it.
                    if (execSource == ExecutionSource.Service)
                    {
                        OnFailed(new FailedEventArgs("error while transfering vouchers/notes"));
                        OnFailed(new FailedEventArgs(ex.Message));
                        OnComplete(new CompleteEventArgs());
                    }
                    else
                    {
                        throw ex;
                    } //else
                }
                finally
                {
                    // Closes the connection before the using block disposes it. Close is safe to
                    // call again on an already closed connection.
                    cn.Close();
                }
            } //using

            System.Web.HttpContext.Current.Response.Write(" ");
            System.Web.HttpContext.Current.Response.Flush();

        } //FinaliseImport

        /// <summary>
        /// Produces the mismatch data set for one supply type and document type, choosing the
        /// stored procedure by Source. It sets data to null first, so if a call throws, data is
        /// still null.
        /// </summary>
        public void CompareTallyData(string SupplyType, string Type, string GstStateCode, string Source, out System.Data.DataSet data)
        {
            System.Web.HttpContext.Current.Response.Write(" ");
            System.Web.HttpContext.Current.Response.Flush();

            data = null;

            SqlManager manager = new SqlManager(DB.ID, _year);
            // "Busy" and "B" match case-sensitively, while "eway", "w" and "i" match in any case.
            // Every other source, including "T", takes the else branch and runs
            // createTallyMismatch.
            if (Source == "Busy" || Source == "B" || Source.ToLower() == "eway" || Source.ToLower()=="w" || Source.ToLower()=="I".ToLower())
            {
                string proc = "createVoucherMismatchRpt";
                // For notes, the supply type is forced and the type is renamed with a space, and
                // the report switches to createNoteMismatchRpt. For example, "debitnote" becomes
                // SupplyType "in" and Type "Debit Note". Any other Type keeps the caller's
                // SupplyType and createVoucherMismatchRpt.
                if (Type.ToLower() == "CreditNote".ToLower() || Type.ToLower() == "DebitNote".ToLower())
                {
                    if(Type.ToLower() == "CreditNote".ToLower())
                    {
                        SupplyType = "out";
                        Type = "Credit Note";
                    }
                    if (Type.ToLower() == "DebitNote".ToLower())
                    {
                        SupplyType = "in";
                        Type = "Debit Note";
                    }
                    proc = "createNoteMismatchRpt";
                }

                // Runs before the report, with the type already renamed for notes, so the report
                // reads the data after this update.
                manager.ExecuteNonQuery("usp_gst_updateInvoiceNature", CommandType.StoredProcedure,
                                                                          "@action~@codeno~@period~@type~@year",
                                                                          "22", _codeNo, _period, Type, _year);

                // The purpose parameter carries the chosen report procedure name, so one entry
                // procedure serves both the voucher and the note reports.
                data = manager.ExecuteDataSet("usp_gst_ImportExportData", CommandType.StoredProcedure,
                                                  "@purposeNew~@codenoNew~@periodNew~@finyearNew~@supplytypeNew~@typeNew~@gstStateCodeNew~@SrcNew~@BranchIdNew",
                                                                            proc, _codeNo, _period,_year, SupplyType, Type,
                                                                             GstStateCode, Source, _branchId);
            }
            else
            {
                // 1200 seconds is 20 minutes. It is set only on this branch's manager.
                manager.SqlCommandTimeOut = 1200;
                string msg = DateTime.Now.ToString("hh:mm:ss") + ": exec usp_gst_ImportExportData: createTallyMismatch," + _codeNo + "," + _period.ToString() + "," + _year.ToString() + "," + SupplyType + "," + Type + Environment.NewLine;
                System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), msg);


                // Logged before and after, so a start line without a "completed" line in the log
                // marks a call that threw or never returned.
                data = manager.ExecuteDataSet("usp_gst_ImportExportData", CommandType.StoredProcedure,
                         "@purposeNew~@codenoNew~@periodNew~@finyearNew~@supplytypeNew~@typeNew~@gstStateCodeNew~@SrcNew~@BranchIdNew",
                                                                           "createTallyMismatch", _codeNo, _period,
                                                                           _year, SupplyType, Type,
                                                                           GstStateCode, Source, _branchId);

                msg = DateTime.Now.ToString("hh:mm:ss") + ": completed" + Environment.NewLine;
                System.IO.File.AppendAllText(System.Web.HttpContext.Current.Server.MapPath("~/BrineVik/A_log.txt"), msg);
            }
            // Flushes the response again after the comparison, the same as FinaliseImport does
            // around its call.
            System.Web.HttpContext.Current.Response.Write(" ");
            System.Web.HttpContext.Current.Response.Flush();

        } //CompareTallyData
        /// <summary>
        /// Returns true only when the comparison ran without error and returned no rows in any
        /// table. Any row counts as a mismatch that needs user action.
        /// </summary>
        public bool CompareTallyData(string SupplyType, string Type, string GstStateCode, string Source)
        {
            if (execSource == ExecutionSource.Service)
            {
                OnStatusTextChanged(new StatusTextChangedEventArgs("creating mismatch for " + '"' + Type.ToLower() + '"'));
            }
            DataSet dataResult = new DataSet();
            try
            {
                CompareTallyData(SupplyType, Type, GstStateCode, Source, out dataResult);                
            }
            catch (Exception ex)
            {
                // Errors are turned into a false return. Non-service callers get no message, only
                // the false value.
                if (execSource == ExecutionSource.Service)
                {
                    OnFailed(new FailedEventArgs("error while creating mismatch for " + '"' +  Type.ToLower() + '"'));
                    OnFailed(new FailedEventArgs(ex.Message));
                    OnComplete(new CompleteEventArgs());
                }
                return false;
            }

            int rowCount = 0;
            // Counts rows across every returned table. For example, tables with 0 and 3 rows give
            // 3, which stops the import.
            foreach (DataTable tbl in dataResult.Tables)
            {
                rowCount += tbl.Rows.Count;
            }

            if (rowCount > 0)
            {
                if (execSource == ExecutionSource.Service)
                {                    
                    OnStatusTextChanged(new StatusTextChangedEventArgs("mismatch found"));
                    OnStatusTextChanged(new StatusTextChangedEventArgs("process stopped due user action required"));
                    // Complete is raised here, so StartImport's plain return after a false result
                    // needs no further event.
                    OnComplete(new CompleteEventArgs());
                } //if
                return false;
            } //if 

            if (execSource == ExecutionSource.Service)
            {
                OnStatusTextChanged(new StatusTextChangedEventArgs("no mismatch found"));
            }

            return true;
        }

        /// <summary>
        /// Loads the XML file at the given path, removes every element with the given tag name
        /// wherever it sits, and saves the result over the same file. It returns true whenever no
        /// exception is thrown.
        /// </summary>
        private bool RemoveTableUsingColumnName(string XML, string ColumnName)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XML);

            XmlNodeList nodeList = doc.GetElementsByTagName(ColumnName);

            // GetElementsByTagName returns a live list, so removing the first entry shrinks it and
            // the loop ends when the count reaches 0. Removing an outer match also drops any
            // nested matches from the list.
            while (nodeList.Count > 0)
            {
                nodeList[0].ParentNode.RemoveChild(nodeList[0]);
            }

            doc.Save(XML);
            return true;
        } //RemoveTableUsingColumnName

        /// <summary>
        /// Stages payment vouchers from the given XML files into three tempdb tables. Each table is
        /// created when missing, and this code's rows from an earlier run are deleted on every
        /// call, so they are always replaced while other codes' rows stay. Vouchers, ledger
        /// entries and bill allocations are linked by the VOUCHER_ID and LEDGER_ID counters, which
        /// run across all files.
        /// </summary>
        public void ProcessPaymentVoucherFile(string[] XmlFiles)
        {
            // Each column name equals a Tally XML element name, which lets the generic loops below
            // fill a column from the same-named child element.
            DataTable dtVoucher = new DataTable("PAYMENT_VOUCHERS");
            dtVoucher.Columns.AddRange(new DataColumn[]{
                new DataColumn("CODENO", typeof(string)),
                new DataColumn("VOUCHER_ID", typeof(int)),
                new DataColumn("DATE", typeof(DateTime)),
                new DataColumn("GUID", typeof(string)),
                new DataColumn("STATENAME", typeof(string)),
                new DataColumn("GSTREGISTRATIONTYPE", typeof(string)),
                new DataColumn("PARTYGSTIN", typeof(string)),
                new DataColumn("VOUCHERTYPENAME", typeof(string)),
                new DataColumn("VOUCHERNUMBER", typeof(string)),
                new DataColumn("REFERENCE", typeof(string)),
                new DataColumn("PARTYLEDGERNAME", typeof(string)),
                new DataColumn("PERSISTEDVIEW", typeof(string)),
                new DataColumn("PLACEOFSUPPLY", typeof(string)),
                new DataColumn("EFFECTIVEDATE", typeof(DateTime)),
                new DataColumn("VOUCHERKEY", typeof(string))
            });

            DataTable dtVoucherLedgerList = new DataTable("PAYMENT_VOUCHERS_ALLLEDGERENTRIES_LIST");
            dtVoucherLedgerList.Columns.AddRange(new DataColumn[]{
                new DataColumn("CODENO", typeof(string)),
                new DataColumn("VOUCHER_ID", typeof(int)),
                new DataColumn("LEDGER_ID", typeof(int)),
                new DataColumn("GUID", typeof(string)),
                new DataColumn("VOUCHERKEY", typeof(string)),
                new DataColumn("LEDGERNAME", typeof(string)),
                new DataColumn("ISDEEMEDPOSITIVE", typeof(string)),
                new DataColumn("ISPARTYLEDGER", typeof(string)),
                new DataColumn("AMOUNT", typeof(decimal))
            });

            DataTable dtBillAllocationList = new DataTable("PAYMENT_VOUCHERS_BILLALLOCATIONS_LIST");
            dtBillAllocationList.Columns.AddRange(new DataColumn[]{
                new DataColumn("CODENO", typeof(string)),
                new DataColumn("VOUCHER_ID", typeof(int)),
                new DataColumn("LEDGER_ID", typeof(int)),
                new DataColumn("LIST_ID", typeof(int)),
                new DataColumn("GUID", typeof(string)),
                new DataColumn("VOUCHERKEY", typeof(string)),
                new DataColumn("NAME", typeof(string)),
                new DataColumn("BILLCREDITPERIOD", typeof(string)),
                new DataColumn("BILLTYPE", typeof(string)),
                new DataColumn("AMOUNT", typeof(decimal))
            });

            DataTable[] tables = new DataTable[] { dtVoucher, dtVoucherLedgerList, dtBillAllocationList };
            foreach (DataTable tbl in tables)
            {
                // Setting the default stamps CODENO on every new row without assigning it row by
                // row.
                tbl.Columns["CODENO"].DefaultValue = _codeNo;

                tbl.AcceptChanges();

                // Builds the SQL column list from each .NET type: Int32 as INT, String as
                // VARCHAR(255), DateTime as DATETIME and Decimal as DECIMAL(20,2). For example, it
                // yields "[CODENO] VARCHAR(255) ,[VOUCHER_ID] INT ...".
                string columndefinition = string.Empty;
                foreach (DataColumn column in tbl.Columns)
                {
                    if (!string.IsNullOrEmpty(columndefinition)) columndefinition += ",";
                    columndefinition += "[" + column.ColumnName + "]";

                    switch (column.DataType.ToString().ToLower())
                    {
                        case "system.int32": columndefinition += " INT "; break;
                        case "system.string": columndefinition += " VARCHAR(255) "; break;
                        case "system.datetime": columndefinition += " DATETIME "; break;
                        case "system.decimal": columndefinition += " DECIMAL(20,2) "; break;
                    } //switch
                } //foreach column

                // Creates the table only when it is missing. An existing table keeps its columns
                // even if the definition here differs.
                string createStatement = "IF OBJECT_ID('" + tbl.TableName + "') IS NULL CREATE TABLE [" + tbl.TableName + "] ( " + columndefinition + " )";

                SqlManager manager = new SqlManager(DB.ID, _year);
                using (SqlConnection cn = new SqlConnection(manager.ConnectionString))
                {
                    cn.Open();
                    // The table names have no schema or database prefix, so the delete and the
                    // create run against tempdb after this switch. The tables are shared by all
                    // codes, so only this code's rows are deleted.
                    cn.ChangeDatabase("tempdb");

                    // Runs before the create. On the first run the table does not exist yet, so
                    // the delete is skipped and the create follows.
                    string deleteStatement = "IF OBJECT_ID('" + tbl.TableName + "') IS NOT NULL BEGIN DELETE FROM [" + tbl.TableName + "] WHERE [CODENO]=@CodeNo END";
                    SqlCommand command = new SqlCommand(deleteStatement, cn);
                    command.Parameters.Add(new SqlParameter("@CodeNo", _codeNo));
                    command.ExecuteNonQuery();


                    command = new SqlCommand(createStatement, cn);
                    command.ExecuteNonQuery();

                    cn.Close();
                } //using

            } //foreach table

            #region parse xml files

            // Counters start at -1, so the first id is 0. They are not reset per file, so two
            // files with two vouchers each give VOUCHER_ID 0, 1, 2 and 3.
            int voucherId = -1;

            int voucherLedgerListId = -1;
            int billAllocationListId = -1;

            foreach (string XmlFile in XmlFiles)
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(XmlFile);

                // Selects VOUCHER elements at any depth. Empty ones are skipped and take no id.
                XmlNodeList voucherList = doc.SelectNodes("//VOUCHER");
                foreach (XmlNode voucherNode in voucherList)
                {
                    if (voucherNode.HasChildNodes)
                    {
                        voucherId++;

                        DataRow dRow = dtVoucher.NewRow();
                        // Set before the column loop. The loop overwrites it only if the voucher
                        // has a child element named VOUCHER_ID.
                        dRow["VOUCHER_ID"] = voucherId;
                        foreach (DataColumn column in dtVoucher.Columns)
                        {
                            // The indexer returns the first child element with that name. A column
                            // without a matching child stays DBNull, except CODENO, which takes
                            // its default.
                            XmlElement element = voucherNode[column.ColumnName];
                            if (element != null)
                            {
                                if (column.DataType.ToString().ToLower() == "system.int32")
                                {
                                    // Convert.ToInt64 throws on text that is not a number. Any
                                    // parse error stops the whole staging run, after this code's
                                    // rows have already been deleted.
                                    if (!string.IsNullOrEmpty(element.InnerText)) dRow[column.ColumnName] = Convert.ToInt64(element.InnerText);
                                }
                                else if (column.DataType.ToString().ToLower() == "system.datetime")
                                {
                                    if (!string.IsNullOrEmpty(element.InnerText)) dRow[column.ColumnName] = TallyToSqlDate(element.InnerText);
                                }
                                else if (column.DataType.ToString().ToLower() == "system.decimal")
                                {
                                    if (!string.IsNullOrEmpty(element.InnerText)) dRow[column.ColumnName] = Convert.ToDecimal(element.InnerText);
                                }
                                else
                                {
                                    // String columns take the inner text even when it is empty, so
                                    // they hold "" rather than DBNull. Empty text on typed columns
                                    // is left as DBNull.
                                    dRow[column.ColumnName] = element.InnerText;
                                }
                            }
                        }
                        dtVoucher.Rows.Add(dRow);
                        // Accepting changes after each row leaves the row in the table, and the
                        // whole table is bulk-copied after parsing.
                        dtVoucher.AcceptChanges();

                        // Uses LEDGERENTRIES.LIST only when a voucher has no
                        // ALLLEDGERENTRIES.LIST, so entries are never taken from both. Both paths
                        // select direct children only.
                        XmlNodeList ledgerNodeList = voucherNode.SelectNodes("ALLLEDGERENTRIES.LIST");
                        if (ledgerNodeList.Count == 0)
                        {
                            ledgerNodeList = voucherNode.SelectNodes("LEDGERENTRIES.LIST");
                        }

                        foreach (XmlNode ledgerNode in ledgerNodeList)
                        {
                            if (ledgerNode.HasChildNodes)
                            {
                                // LEDGER_ID is a single counter across all vouchers and files, not
                                // a position within one voucher.
                                voucherLedgerListId++;

                                DataRow dRowVLList = dtVoucherLedgerList.NewRow();
                                dRowVLList["VOUCHER_ID"] = voucherId;
                                dRowVLList["LEDGER_ID"] = voucherLedgerListId;

                                // GUID and VOUCHERKEY are copied from the parent voucher row. The
                                // column loop overwrites them only if the ledger entry has its own
                                // elements of those names.
                                dRowVLList["GUID"] = dRow["GUID"];
                                dRowVLList["VOUCHERKEY"] = dRow["VOUCHERKEY"];

                                foreach (DataColumn column in dtVoucherLedgerList.Columns)
                                {
                                    XmlElement element = ledgerNode[column.ColumnName];
                                    if (element != null)
                                    {
                                        if (column.DataType.ToString().ToLower() == "system.int32")
                                        {
                                            if (!string.IsNullOrEmpty(element.InnerText)) dRowVLList[column.ColumnName] = Convert.ToInt64(element.InnerText);
                                        }
                                        else if (column.DataType.ToString().ToLower() == "system.datetime")
                                        {
                                            if (!string.IsNullOrEmpty(element.InnerText)) dRowVLList[column.ColumnName] = TallyToSqlDate(element.InnerText);
                                        }
                                        else if (column.DataType.ToString().ToLower() == "system.decimal")
                                        {
                                            if (!string.IsNullOrEmpty(element.InnerText)) dRowVLList[column.ColumnName] = Convert.ToDecimal(element.InnerText);
                                        }
                                        else
                                        {
                                            dRowVLList[column.ColumnName] = element.InnerText;
                                        }
                                    }
                                }

                                dtVoucherLedgerList.Rows.Add(dRowVLList);
                                dtVoucherLedgerList.AcceptChanges();

                                // Falls back to BILLALLOCATIONS/BILLDETAILS only when a ledger
                                // entry has no BILLALLOCATIONS.LIST children.
                                XmlNodeList balList = ledgerNode.SelectNodes("BILLALLOCATIONS.LIST");
                                if (balList.Count == 0)
                                {
                                    balList = ledgerNode.SelectNodes("BILLALLOCATIONS/BILLDETAILS");
                                }
                                foreach (XmlNode balNode in balList)
                                {
                                    if (balNode.HasChildNodes)
                                    {
                                        billAllocationListId++;

                                        DataRow dRowBalList = dtBillAllocationList.NewRow();
                                        dRowBalList["VOUCHER_ID"] = voucherId;
                                        // Links the allocation to the ledger entry just added,
                                        // through that entry's current LEDGER_ID.
                                        dRowBalList["LEDGER_ID"] = voucherLedgerListId;
                                        dRowBalList["LIST_ID"] = billAllocationListId;

                                        dRowBalList["GUID"] = dRow["GUID"];
                                        dRowBalList["VOUCHERKEY"] = dRow["VOUCHERKEY"];

                                        foreach (DataColumn column in dtBillAllocationList.Columns)
                                        {
                                            XmlElement element = balNode[column.ColumnName];
                                            if (element != null)
                                            {
                                                if (column.DataType.ToString().ToLower() == "system.int32")
                                                {
                                                    if (!string.IsNullOrEmpty(element.InnerText)) dRowBalList[column.ColumnName] = Convert.ToInt64(element.InnerText);
                                                }
                                                else if (column.DataType.ToString().ToLower() == "system.datetime")
                                                {
                                                    if (!string.IsNullOrEmpty(element.InnerText)) dRowBalList[column.ColumnName] = TallyToSqlDate(element.InnerText);
                                                }
                                                else if (column.DataType.ToString().ToLower() == "system.decimal")
                                                {
                                                    if (!string.IsNullOrEmpty(element.InnerText)) dRowBalList[column.ColumnName] = Convert.ToDecimal(element.InnerText);
                                                }
                                                else
                                                {
                                                    dRowBalList[column.ColumnName] = element.InnerText;
                                                }
                                            }
                                        }

                                        dtBillAllocationList.Rows.Add(dRowBalList);
                                        dtBillAllocationList.AcceptChanges();
                                    } //if
                                } //foreach
                            } //if
                        } //foreach
                    } //if
                } //foreach


            } //foreach

            #endregion

            #region bulkCopy tables to tempdb

            foreach (DataTable tbl in tables)
            {
                // Maps each column to the same-named SQL column. This local dictionary shadows the
                // mapping field inside the loop.
                Dictionary<string, string> mapping = new Dictionary<string, string>();

                foreach (DataColumn column in tbl.Columns)
                {
                    mapping.Add(column.ColumnName, column.ColumnName);
                } //foreach column

                SqlManager manager = new SqlManager(DB.ID, _year);
                // The three-part name targets tempdb directly, because the manager's connection is
                // bound to the year's database. The copy starts only after every file has been
                // parsed.
                manager.BulkCopy(mapping, "[tempdb].[dbo].[" + tbl.TableName + "]", tbl);

            } //foreach tbl

            #endregion
        } //ProcessPaymentVoucherFile

        /// <summary>
        /// Delegates to the three-argument overload, passing true.
        /// </summary>
        public void ProcessFiles(string XmlDirectory, string RootPath)
        {
            ProcessFiles(XmlDirectory, RootPath, true);
        }
    } //TallyImport

} //namespace
