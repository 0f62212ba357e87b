/*
 * Imports GSTR-1 amendment data for one client, financial year and period from a DataSet of
 * spreadsheet sheets, then has a stored procedure build mismatch records from it. The constructors
 * store the client code, year, period, supply type, file extension and amendment year and period
 * in fields, and read the branch from the web session. importfromXLtemplate passes the DataSet to
 * a separate ClsXLimport, picks an import routine by template type and keeps its error table. It
 * then takes the state code from the client's GSTIN and runs the mismatch procedure once for each
 * of four record types. matchmismatch is called on its own and compares Tally data instead.
 */
using System;
using System.Collections.Generic;
using GSTExtLib;
using Gst_XLimport;
using EvraNia;
using System.Data;
using GSTExtLib.Tally;

namespace GstAmd_XLimport
{
    public class ClsGSTR1AmdXL : Gst_XLimport.ClsXLimport
    {
        /// <summary>
        /// Error rows returned by the chosen import routine; stays as it was when the template type
        /// is not 0, 1 or 3.
        /// </summary>
        public DataTable tblError = new DataTable();
        private DataSet resultSet = new DataSet();
        /// <summary>
        /// Amendment year and period start empty; only the eight-argument constructor sets
        /// _AmdPeriod, and only the supply-type constructors set _fileExt.
        /// </summary>
        private string _CodeNo, _Year, _Period, _SupplyType, _XLfileNamewithPath,_fileExt, _AmdYear="",_AmdPeriod="";
        private bool _isdeleteolddata;
        /// <summary>
        /// Stays 0 when the session holds no BranchId; the value is parsed as a 16-bit number and
        /// then widened.
        /// </summary>
        public int _BranchId;
        private short _templatetype;

        /// <summary>
        /// Sets only the branch, so code number, year and period stay null until set some other
        /// way.
        /// </summary>
        public ClsGSTR1AmdXL()
        {
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
        }

        /// <summary>
        /// Supply type is fixed to "out" and the amendment year defaults to the return year.
        /// </summary>
        public ClsGSTR1AmdXL(string codeno, string Period, string Year, bool isdeleteolddata)
        {           
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _SupplyType = "out"; 
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = Year; 
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
        }

        public ClsGSTR1AmdXL(string codeno, string Period, string Year, bool isdeleteolddata, string AmdYear)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _SupplyType = "out";
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = AmdYear;
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
        }
        
        /// <summary>
        /// Lets the caller choose the supply type and file extension; the amendment year still
        /// defaults to Year.
        /// </summary>
        public ClsGSTR1AmdXL(string codeno, string Period, string Year, string SupplyType, string fileExt, bool isdeleteolddata)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _SupplyType = SupplyType;
            _fileExt = fileExt;
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = Year;
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
        }

        public ClsGSTR1AmdXL(string codeno, string Period, string Year, string SupplyType, string fileExt, bool isdeleteolddata, string AmdYear, string AmdPeriod)
        {
            _CodeNo = codeno;
            _Period = Period;
            _Year = Year;
            _SupplyType = SupplyType;
            _fileExt = fileExt;
            _isdeleteolddata = isdeleteolddata;
            _AmdYear = AmdYear;
            _AmdPeriod = AmdPeriod;
            if (System.Web.HttpContext.Current.Session["BranchId"] != null)
            {
                _BranchId = Convert.ToInt16(System.Web.HttpContext.Current.Session["BranchId"].ToString());
            }
        }

        /// <summary>
        /// Overloads pass false for the HSN, B2CS and old-invoice-number flags they leave out.
        /// </summary>
        public DataTable importfromXLtemplate(DataSet ds, short templatetype)
        {
            return importfromXLtemplate(ds, templatetype, false, false);
        }

        public DataTable importfromXLtemplate(DataSet ds, short templatetype, bool isimpHSN, bool isimpB2cs)
        {
            return importfromXLtemplate(ds, templatetype, isimpHSN, isimpB2cs,false);
        }

        public DataTable importfromXLtemplate(DataSet ds, short templatetype, bool isimpHSN, bool isimpB2cs,bool isOldinum)
        {
            resultSet = ds;
            _templatetype = templatetype;
            // The import runs on a new ClsXLimport built on the DataSet rather than on this
            // instance, so the delete-old-data flag has to be copied across before the call.
            Gst_XLimport.ClsXLimport _XLimport = new Gst_XLimport.ClsXLimport(resultSet);
            _XLimport.isdeleteolddata = this._isdeleteolddata;
            // Template 0 uses the government-format reader, 1 the reader that also takes the HSN,
            // B2CS and old-invoice flags, and 3 a third reader; every reader is passed "out" as
            // supply type and true as the sixth argument.
            if (templatetype == 0)
            {
                tblError = _XLimport.ImportXL_fromGovttemp(_CodeNo, _Year, _Period, _fileExt, "out", true, _AmdYear, _AmdPeriod);
            }
            else if (templatetype == 1)
            {
                tblError = _XLimport.ImportXL(_CodeNo, _Year, _Period, _fileExt, "out", isimpHSN, isimpB2cs, true, _AmdYear, isOldinum, _AmdPeriod);
            }
            else if (templatetype == 3)
            {
                tblError = _XLimport.ImportXL_fromMargTemp(_CodeNo, _Year, _Period, _fileExt, "out", true, _AmdYear, _AmdPeriod);
            }

            EvraNia.Coffice _oCoffice = new EvraNia.Coffice();
            // The first two characters of the client's GSTIN become the state code, so a GSTIN
            // starting "27" gives "27"; a GSTIN of two characters or fewer leaves it empty.
            string _sGstinCode = _oCoffice.GetClientDetailDro("Name", _CodeNo, 0)["GSTIN"].ToString();
            string _sStatecode = "";
            if (_sGstinCode.Length > 2)
            {
                _sStatecode = _sGstinCode.Substring(0, 2);
            }

            TallyImport oImport = new TallyImport(_CodeNo, Convert.ToInt16(_Year), Convert.ToInt16(_Period), GSTExtLib.GST.ExecutionSource.Software);
            // The four mismatch passes run after the import, each as its own stored-procedure call
            // with the same state code.
            createmismatchcall("Sales",_sStatecode);
            createmismatchcall("Credit Note", _sStatecode);
            createmismatchcall("MisMatchAdvance", _sStatecode);
            createmismatchcall("MisMatchAdvanceInv", _sStatecode);
            return tblError;
        }

        /// <summary>
        /// Uses the branch-aware TallyImport constructor, compares sales and then credit notes for
        /// outward supply, and finally writes the two advance-payment mismatch reports through the
        /// inherited CreateMismatchXL.
        /// </summary>
        public void matchmismatch()
        {
            TallyImport oImport = new TallyImport(_CodeNo, Convert.ToInt16(_Year), Convert.ToInt16(_Period), _BranchId, GSTExtLib.GST.ExecutionSource.Software);
            oImport.CompareTallyData("out","Sales", "08", "E");
            oImport.CompareTallyData("out", "CreditNote", "08", "E");
            CreateMismatchXL(_CodeNo, _Year, _Period, "out", "MisMatchAdvance", "0", "Advance payment invoice pending", "Excel",false);
            CreateMismatchXL(_CodeNo, _Year, _Period, "out", "MisMatchAdvanceInv", "0", "Advance payment invoice Issued", "Excel", false);
        }

        /// <summary>
        /// Calls usp_gst_XL_AmdCreateMismatch for one record type, using the fields set by the
        /// constructor and the template type recorded by the last import.
        /// </summary>
        private void createmismatchcall(string type,string statecode)
        {
            DataSet tblSales = new DataSet();

            string _sProcedure = "usp_gst_XL_AmdCreateMismatch";
            Dictionary<string, string> _dpara = new Dictionary<string, string>()
                {
                    {"@purpose","createXLMismatch"},
                        {"@codeno",_CodeNo.ToString()},
                        {"@finyear",_Year.ToString()},
                        {"@period",_Period.ToString()},
                        {"@supplytype",_SupplyType.ToString()},
                        {"@type",type.ToString()},
                        {"@gstStateCode",statecode.ToString()},
                        {"@BranchId",_BranchId.ToString()},
                        {"@AmdYear",_AmdYear.ToString()},
                        {"@templatetype",_templatetype.ToString()}
                    };

            // The procedure call takes parameter names as one "~"-joined string plus a value
            // array, e.g. "@purpose~@codeno~…" with values "createXLMismatch", the code number and
            // so on; each value is written at the index of its key so the two stay aligned.
            string _sParaKeys = ""; string[] _sParaVals = new string[_dpara.Count]; int _ival = 0;

            foreach (KeyValuePair<string, string> oItemObj in _dpara)
            {
                if (_sParaKeys == "")
                    _sParaKeys = oItemObj.Key.ToString();
                else
                    _sParaKeys = _sParaKeys + "~" + oItemObj.Key.ToString();
                _sParaVals[_ival] = oItemObj.Value;
                _ival = _ival + 1;
            }

            // The connection is chosen by the financial year as an integer, so a non-numeric _Year
            // makes Convert.ToInt32 throw before the procedure runs.
            dcngst = new EvraNia.CommFunctions.dataConnSQL(DB.ID, Convert.ToInt32(_Year));
            dcngst.FillDataset(_sProcedure, _sParaKeys, _sParaVals);
        }
    }
}
