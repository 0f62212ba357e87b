using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Gst_XLimport;

namespace GstAannual_XLimport
{
    /// <summary>
    /// Runs the annual import of an Excel workbook for one client, year and period. It stages the
    /// import, delegates the sheet parsing to the base importer, generates mismatch data, and then
    /// adds duplicate-invoice and duplicate-note errors to the error table it returns.
    /// </summary>
    public class ClsGSTR1AnnualXL : Gst_XLimport.ClsXLimport
    {

        /// <summary>
        /// Client code. It is passed to every stored procedure and to the client-detail lookup that
        /// supplies the GSTIN.
        /// </summary>
        string _CodeNo;
        /// <summary>
        /// Financial year as text. Each database connection converts it with Convert.ToInt32, so it
        /// must be numeric text or connection setup throws.
        /// </summary>
        string _Year;
        string _Period;
        /// <summary>
        /// Either "out" or another value such as "in". "out" selects the outward sheets in the
        /// duplicate search and the "Sales" mismatch call; any other value selects "purchase".
        /// </summary>
        string _SupplyType;
        string _XLfileNamewithPath;
        string _fileExt;

        /// <summary>
        /// Only the last constructor sets this, so it is otherwise null. The import then parses it
        /// to 0 and passes null to the stored procedures.
        /// </summary>
        private string _annPeriod;
        private bool _isdeleteolddata;
        private bool _isNilToB2cs;
        public int _isGSTR4;
        public bool _chkmerge;
        public int branchid;
        //############## 0 : Govttemplate , 1 : maketemplate
        private short _templatetype;
        /// <summary>
        /// Result of the import. It holds the base importer's errors plus any duplicate messages
        /// added afterwards, in the columns Error_Sheet, Error, Error_Column and Error_Row.
        /// </summary>
        public DataTable tblError = new DataTable();

        /// <summary>
        /// Workbook sheets keyed by sheet name. The duplicate search looks up invoice and note
        /// numbers in these tables to find the rows to report.
        /// </summary>
        private DataSet resultSet = new DataSet();
        /// <summary>
        /// Amendment year. Constructors that take no separate value set it to the financial year.
        /// </summary>
        private string _AmdYear = "";
        /// <summary>
        /// When set to "Y", mismatch generation runs even if the base import reported errors.
        /// </summary>
        public string CallFromTallyAddon = "N";

        public ClsGSTR1AnnualXL()
        {

        }

        /// <summary>
        /// Import from XL Constructor.
        /// </summary>
        /// <param name="codeno"></param>
        /// <param name="Period"></param>
        /// <param name="Year"></param>
        /// <param name="isdeleteolddata"></param>
        /// <param name="isNilToB2cs"></param>
        public ClsGSTR1AnnualXL(string codeno, string Period, string Year, bool isdeleteolddata, bool isNilToB2cs)
        {
            this._CodeNo = codeno;
            this._Period = Period;
            this._Year = Year;
            this._SupplyType = "out";
            this._isdeleteolddata = isdeleteolddata;
            _AmdYear = Year;
            _isNilToB2cs = isNilToB2cs;
        }

        /// <summary>
        /// Same as the first constructor, except the amendment year is given separately instead of
        /// copied from Year.
        /// </summary>
        public ClsGSTR1AnnualXL(string codeno, string Period, string Year, bool isdeleteolddata, string AmdYear, bool isNilToB2cs)
        {
            this._CodeNo = codeno;
            this._Period = Period;
            this._Year = Year;
            this._SupplyType = "out";
            this._isdeleteolddata = isdeleteolddata;
            _AmdYear = AmdYear;
            _isNilToB2cs = isNilToB2cs;
        }

        /// <summary>
        /// Takes an explicit supply type and file extension. The amendment year defaults to Year,
        /// and the annual period stays unset.
        /// </summary>
        public ClsGSTR1AnnualXL(string codeno, string Period, string Year, string SupplyType, string fileExt, bool isdeleteolddata, bool isNilToB2cs)
        {
            this._CodeNo = codeno;
            this._Period = Period;
            this._Year = Year;
            this._SupplyType = SupplyType;
            this._fileExt = fileExt;
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = Year;
            _isNilToB2cs = isNilToB2cs;

        }

        /// <summary>
        /// The only constructor that sets the annual period. Without it, AnnPeriod parses to 0 in
        /// the import.
        /// </summary>
        public ClsGSTR1AnnualXL(string codeno, string Period, string Year, string SupplyType, string fileExt, bool isdeleteolddata, string AmdYear, string annPeriod, bool isNilToB2cs)
        {
            this._CodeNo = codeno;
            this._Period = Period;
            this._Year = Year;
            this._SupplyType = SupplyType;
            this._fileExt = fileExt;
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = AmdYear;
            _annPeriod = annPeriod;
            _isNilToB2cs = isNilToB2cs;
        }

        /// <summary>
        /// Convenience overloads chain down to the six-argument version. Every flag they omit
        /// defaults to false.
        /// </summary>
        public DataTable importfromXLtemplate(DataSet ds, short templatetype)
        {
            return importfromXLtemplate(ds, templatetype, false, false);
        }

        public DataTable importfromXLtemplate(DataSet ds, short templatetype, bool isimpHSN, bool isimpB2cs)
        {
            return importfromXLtemplate(ds, templatetype, isimpHSN, isimpB2cs, false);
        }

        public DataTable importfromXLtemplate(DataSet ds, short templatetype, bool isimpHSN, bool isimpB2cs, bool isOldinum)
        {
            return importfromXLtemplate(ds, templatetype, isimpHSN, isimpB2cs, isOldinum, false);
        }

        public DataTable importfromXLtemplate(DataSet ds, short templatetype, bool isimpHSN, bool isimpB2cs, bool isOldinum, bool isimpExemp)
        {

            // The dataset is kept so the duplicate search can later find matching rows in the same
            // sheets.
            resultSet = ds;
            _templatetype = templatetype;
            // Staging must run before the base importer is built and called, because the import
            // reads the staged state for this client and period.
            createtemptables();
            Gst_XLimport.ClsXLimport s = new Gst_XLimport.ClsXLimport(resultSet);
            s.isdeleteolddata = _isdeleteolddata;
            int AnnPeriod = 0;
            // TryParse leaves 0 for a null or non-numeric annual period, so an unset period is
            // passed on as 0.
            int.TryParse(_annPeriod, out AnnPeriod);
            s._isGSTR4 = this._isGSTR4;
            s._BranchId = this.branchid;
            s.chkmerge = _chkmerge;
            // Template 0 uses the government layout, 1 the own layout (with the HSN, B2CS,
            // old-invoice and exempt flags), and 3 the third layout. For any other value no import
            // runs, and tblError keeps its previous contents.
            if (templatetype == 0)
            {
                tblError = s.ImportXL_fromGovttemp(_CodeNo, _Year, _Period, _fileExt, _SupplyType, true, _AmdYear, "", AnnPeriod);
            }
            else if (templatetype == 1)
            {
                s._AnnPeriodXL = AnnPeriod;
                tblError = s.ImportXL(_CodeNo, _Year, _Period, _fileExt, _SupplyType, isimpHSN, isimpB2cs, true, _AmdYear, isOldinum, "", isimpExemp);
            }
            else if (templatetype == 3)
            {
                s._AnnPeriodXL = AnnPeriod;
                tblError = s.ImportXL_fromMargTemp(_CodeNo, _Year, _Period, _fileExt, _SupplyType, true, _AmdYear, "");
            }

            // Mismatch data is built only after a clean import, unless the flag forces it.
            if (tblError.Rows.Count == 0 || CallFromTallyAddon == "Y")
            {

                // The state code is the first two GSTIN characters: a GSTIN beginning "27" gives
                // "27". A GSTIN of two characters or fewer leaves it empty.
                string strGSTIN = new EvraNia.Coffice().GetClientDetailDro("Name", _CodeNo, 0)["GSTIN"].ToString();
                string statecode = "";
                if (strGSTIN.Length > 2)
                {
                    statecode = strGSTIN.Substring(0, 2);
                }

                // The first call depends on the supply type. The "Credit Note" and
                // "MisMatchAdvance" calls then run for either direction.
                if (_SupplyType == "out")
                {
                    createmismatchcall("Sales", statecode);

                }
                else
                {
                    createmismatchcall("purchase", statecode);

                }

                createmismatchcall("Credit Note", statecode);
                createmismatchcall("MisMatchAdvance", statecode);

            }
            // A table with no columns has no schema, as when no import branch ran. It is rebuilt
            // with the four error columns so the inserts below can fill them.
            if (tblError.Columns.Count == 0)
            {
                tblError = new DataTable();
                tblError.TableName = "XlError";
                tblError.Columns.Add(new DataColumn("Error_Sheet"));
                tblError.Columns.Add(new DataColumn("Error"));
                tblError.Columns.Add(new DataColumn("Error_Column"));
                tblError.Columns.Add(new DataColumn("Error_Row"));
            }


            // Each returned row is an existing voucher, with Nature, VOUCHERNUMBER, PrdName and
            // type columns. A non-empty Nature marks an invoice; an empty one marks a note.
            DataSet dsIn = checkDuplicate_Invoice();

            string stylename = "";
            int rowindex = 0;
            for (int i = 0; i < dsIn.Tables[0].Rows.Count; i++)
            {
                string strerror = "";
                string styles = "";
                string colname = "";

                stylename = "";
                styles = "b2b";
                DataTable ttt = new DataTable();
                DataView view = new DataView();
                // An invoice duplicate message goes in only if the same text is not already in
                // tblError. Quotes are doubled so the message works as a filter literal.
                if (dsIn.Tables[0].Rows[i]["Nature"].ToString() != "")
                {
                    styles = dsIn.Tables[0].Rows[i]["Nature"].ToString();
                    strerror = "Invoice no. (" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsIn.Tables[0].Rows[i]["PrdName"].ToString() + ")";
                    DataView vi = this.tblError.DefaultView;
                    vi.RowFilter = "Error='" + strerror.Replace("'", "''") + "'";
                    if (vi.Count == 0)
                    {

                        stylename = "";
                        colname = "";
                        rowindex = 0;
                        colname = "Invoice No.";
                        // Government outward layout. The search tries "b2b", or "b2b,sez,de" when
                        // both sheets exist, then falls back to "b2cl" and then "exp". The first
                        // sheet with a match names the error.
                        if (templatetype == 0 && _SupplyType == "out")
                        {
                            styles = "b2b";
                            if (resultSet.Tables.Contains("b2b"))
                            {
                                ttt = resultSet.Tables["b2b"];
                            }
                            if (resultSet.Tables.Contains("b2b,sez,de"))
                            {
                                ttt = resultSet.Tables["b2b,sez,de"];
                            }
                            view = ttt.DefaultView;
                            // The InvNo column is converted to string so numeric cells compare
                            // against the trimmed voucher number. A null cell becomes '' and never
                            // matches a non-empty number.
                            stylename = "Convert(isnull(InvNo,''),'System.String')='" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString().Trim().Replace("'", "''") + "'";
                            view.RowFilter = stylename;
                            if (view.Count == 0)
                            {
                                ttt = resultSet.Tables["b2cl"];
                                view = ttt.DefaultView;
                                view.RowFilter = stylename;
                                styles = "b2cl";
                            }
                            if (view.Count == 0)
                            {
                                ttt = resultSet.Tables["exp"];
                                view = ttt.DefaultView;
                                view.RowFilter = stylename;
                                styles = "exp";
                            }
                            if (view.Count > 0)
                            {
                                for (int j = 0; j < view.Count; j++)
                                {
                                    // Each match gets its own error row. The row number is the
                                    // table position plus 5, so table index 2 is reported as row
                                    // 7.
                                    rowindex = ttt.Rows.IndexOf(view[j].Row) + 5;
                                    this.insert_errorAnn(this.tblError, styles, strerror, colname, rowindex);
                                }
                            }
                            else
                            {
                                // With no match on any sheet, the error is still logged with row
                                // 0, which insert_errorAnn stores as an empty row.
                                this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);
                            }
                        }
                        else if (templatetype == 1 && _SupplyType == "out")
                        {
                            // The own layout keeps all outward invoices on the single "Outward
                            // Supply" sheet, so there is no fallback.
                            styles = "Outward Supply";
                            ttt = resultSet.Tables["Outward Supply"];
                            view = ttt.DefaultView;
                            stylename = "Convert(isnull(InvNo,''),'System.String')='" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString().Trim().Replace("'", "''") + "'";
                            view.RowFilter = stylename;
                            if (view.Count > 0)
                            {
                                for (int j = 0; j < view.Count; j++)
                                {
                                    rowindex = ttt.Rows.IndexOf(view[j].Row) + 5;
                                    this.insert_errorAnn(this.tblError, styles, strerror, colname, rowindex);
                                }
                            }
                            else
                            {
                                this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);
                            }
                        }
                        else
                        {
                            // Otherwise the sheet name is the Nature value, except that a
                            // government inward "b2cs" is reported on "b2bur". No row is located.
                            if (templatetype == 0 && _SupplyType == "in" && styles == "b2cs")
                            {
                                styles = "b2bur";
                            }
                            this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);

                        }
                    }
                }
                else
                {
                    // A note duplicate carries "Note No." as its column, with the same check
                    // against messages already logged.
                    styles = dsIn.Tables[0].Rows[i]["type"].ToString();
                    strerror = "Note no. (" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString() + ") already exist in Period (" + dsIn.Tables[0].Rows[i]["PrdName"].ToString() + ")";
                    colname = "Note No.";
                    DataView vin = this.tblError.DefaultView;
                    vin.RowFilter = "Error='" + strerror.Replace("'", "''") + "'";
                    if (vin.Count == 0)
                    {
                        // The search starts from "cdnur" and falls back to "cdnr" in the
                        // government outward layout. Any other template or supply type reports on
                        // "cdnur" without a row.
                        styles = "cdnur";
                        if (templatetype == 0 && _SupplyType == "out")
                        {
                            ttt = resultSet.Tables["cdnur"];
                            view = ttt.DefaultView;
                            // The same string-conversion filter as for invoices, applied to the
                            // NoteNo column.
                            stylename = "Convert(isnull(NoteNo,''),'System.String')='" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString().Trim().Replace("'", "''") + "'";
                            view.RowFilter = stylename;
                            if (view.Count == 0)
                            {
                                ttt = resultSet.Tables["cdnr"];
                                view = ttt.DefaultView;
                                view.RowFilter = stylename;
                                styles = "cdnr";
                            }
                            if (view.Count > 0)
                            {
                                for (int j = 0; j < view.Count; j++)
                                {
                                    rowindex = ttt.Rows.IndexOf(view[j].Row) + 5;
                                    this.insert_errorAnn(this.tblError, styles, strerror, colname, rowindex);
                                }
                            }
                            else
                            {
                                this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);
                            }
                        }
                        else if (templatetype == 1 && _SupplyType == "out")
                        {
                            // The own layout searches only the "CRDRNOTE" sheet.
                            styles = "CRDRNOTE";
                            ttt = resultSet.Tables["CRDRNOTE"];
                            view = ttt.DefaultView;
                            stylename = "Convert(isnull(NoteNo,''),'System.String')='" + dsIn.Tables[0].Rows[i]["VOUCHERNUMBER"].ToString().Trim().Replace("'", "''") + "'";
                            view.RowFilter = stylename;
                            if (view.Count > 0)
                            {
                                for (int j = 0; j < view.Count; j++)
                                {
                                    rowindex = ttt.Rows.IndexOf(view[j].Row) + 5;
                                    this.insert_errorAnn(this.tblError, styles, strerror, colname, rowindex);
                                }

                            }
                            else
                            {
                                this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);
                            }
                        }
                        else
                        {
                            this.insert_errorAnn(this.tblError, styles, strerror, colname, 0);
                        }
                    }
                }
            }

            return tblError;
        }

        /// <summary>
        /// Appends one error row to the given table. A row index of zero or less is stored as an
        /// empty string, so "no row found" shows a blank cell.
        /// </summary>
        private void insert_errorAnn(DataTable tblError, string errorsheet, string error, string colname, int rowindex)
        {
            DataRow dr;
            dr = tblError.NewRow();
            dr["Error_Sheet"] = errorsheet;
            dr["Error"] = error;
            dr["Error_Column"] = colname;
            if (rowindex > 0)
                dr["Error_Row"] = rowindex;
            else
                dr["Error_Row"] = "";

            tblError.Rows.Add(dr);
        }

        private void createtemptables()
        {
            //create temp tables for 
            EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(_Year));
            // The parameter names are '~'-separated and line up by position with the values array,
            // so both must change together. Action 6 is called with caller "annual".
            dc.ExecNonQry("Usp_Gst_XL_Import", "@action_id~@client_Id~@finyear~@period~@AnnPeriod~@supplytype~@isDocissueExists~@caller~@Branchid", new object[] { 6, _CodeNo, _Year, _Period, _annPeriod, _SupplyType, true, "annual", this.branchid.ToString() });
        }

        /// <summary>
        /// CREATE MISMATCH DATA.
        /// </summary>
        private void createmismatchcall(string type, string statecode)
        {
            DataSet ds = new DataSet();

            //Generate Mismatch.
            EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(_Year));
            // Passes the delete-old-data, nil-to-B2CS and GSTR4 settings, so the mismatch data
            // follows the same options as the import.
            dc.FillDataset("usp_gst_XL_AnnualMismatch", "@purpose~@codeno~@finyear~@period~@supplytype~@type~@gstStateCode~@BranchId~@AmdYear~@isDeleteOldData~@annPeriod~@isNilToB2cs~@isGSTR4", new object[] { "createXLMismatch", _CodeNo, _Year, _Period, _SupplyType, type, statecode, this.branchid.ToString(), _AmdYear, _isdeleteolddata, _annPeriod, _isNilToB2cs, _isGSTR4 });

        }

        /// <summary>
        /// Returns the procedure's result set, whose first table drives the duplicate loop in the
        /// import. An empty first table adds no duplicate errors.
        /// </summary>
        private DataSet checkDuplicate_Invoice()
        {
            DataSet ds = new DataSet();

            EvraNia.CommFunctions.dataConnSQL dc = new EvraNia.CommFunctions.dataConnSQL(GSTExtLib.DB.ID, System.Convert.ToInt32(_Year));
            ds = dc.FillDataset("usp_gst_XL_CheckDuplicate_Invoice_Annual", "@action_type~@codeno~@year~@period~@AnnPeriod~@BranchId~@Supply_Type", new object[] { "FindDuplicate", _CodeNo, _Year, _Period, _annPeriod, this.branchid.ToString(), _SupplyType });
            return ds;

        }

    }
}

namespace Gst_XLimport
{
    /// <summary>
    /// Carries a read-only success message. The message can only be set through the constructor.
    /// </summary>
    public class XLSuccessEventArgs : EventArgs
    {
        private string _message;

        #region Public Methods

        public string Message
        {
            get { return _message; }
        }

        /// <summary>Constructor to pass a custom processed and and message along with this event.</summary>
        /// <param name="Message">A human friendly message.</param>
        public XLSuccessEventArgs(string Message)
        {
            _message = Message;
        }
        #endregion
    }

    /// <summary>
    /// Carries a read-only failure message, set once at construction.
    /// </summary>
    public class XLFailedEventArgs : EventArgs
    {

        private string _message;

        #region Public Methods

        public string Message
        {
            get { return _message; }
        }

        /// <summary>Constructor to pass a custom processed and and message along with this event.</summary>
        /// <param name="Message">A human friendly message.</param>
        public XLFailedEventArgs(string Message)
        {
            _message = Message;
        }
        #endregion
    }

    /// <summary>
    /// Signals completion with no payload.
    /// </summary>
    public class XLCompleteEventArgs : EventArgs
    {
        public XLCompleteEventArgs() { }
    }

    /// <summary>
    /// Carries the new status text as a read-only message.
    /// </summary>
    public class XLStatusTextChangedEventArgs : EventArgs
    {
        private string _message;

        #region Public Methods

        public string Message
        {
            get { return _message; }
        }

        /// <summary>Constructor to pass a custom processed and and message along with this event.</summary>
        /// <param name="Message">A human friendly message.</param>
        public XLStatusTextChangedEventArgs(string Message)
        {
            _message = Message;
        }
        #endregion
    }

    /// <summary>
    /// Snapshot of an import's inputs: client code, year, period, file name, extension and supply
    /// type. All are fixed at construction and exposed read-only.
    /// </summary>
    public class XLStartEventArgs : EventArgs
    {
        private string _fileName;
        private string _partyCode;
        private string _year;
        private string _period;
        private string _fileExt;
        private string _SupplyType;

        public string SupplyType
        {
            get { return _SupplyType; }
        }
        public string fileExt
        {
            get { return _fileExt; }
        }
        public string PartyCode
        {
            get { return _partyCode; }
        }
        public string FileName
        {
            get { return _fileName; }
        }
        public string Year
        {
            get { return _year; }
        }
        public string Period
        {
            get { return _period; }
        }

        public XLStartEventArgs(string PartyCode, string Year, string Period, string FileName, string fileExt, string SupplyType)
        {
            _partyCode = PartyCode;
            _year = Year;
            _period = Period;
            _fileName = FileName;
            _fileExt = fileExt;
            _SupplyType = SupplyType;
        }
    }


    /// <summary>
    /// Mutable key/value string pair.
    /// </summary>
    public class Unit
    {
        private string _Key;

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        private string _Value;

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }


    /// <summary>
    /// Holds a list of Unit pairs. The public _Units field and the Units property read and write
    /// the same list, so either can be used, and it stays null until assigned.
    /// </summary>
    public class RootObject
    {
        public List<Unit> _Units;
        public List<Unit> Units
        {
            get { return _Units; }
            set { _Units = value; }
        }
    }
}
