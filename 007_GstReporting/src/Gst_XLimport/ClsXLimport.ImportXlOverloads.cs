/*
 * Overloads of ImportXL that fill in default arguments and pass the call on, step by step, to the
 * overload taking fourteen arguments, which does the import and returns its DataTable. The shorter
 * overloads chain into one another, so each default is set in one place: for example, the
 * six-argument form goes through the seven-, ten-, eleven- and twelve-argument forms in turn. It
 * ends with ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, isOldinum and isimpExemp all false,
 * AmdYear equal to year, and AmdPeriod empty.
 */
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Security.Cryptography;


namespace Gst_XLimport
{
    public partial class ClsXLimport
    {
        #region Method ImportXL()
        /// <summary>
        /// Fixes the source to ExecutionSource.Software and turns off both ispprocessoledb and the
        /// exempt import. Note that AmdPeriod comes last here but sits after isimpExemp in the call
        /// it makes.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum,string AmdPeriod)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, false, isimpHSN, isimpB2cs, isAmmend, AmdYear, isOldinum, false, AmdPeriod);
        }

        /// <summary>
        /// The same as the overload above, except that the caller's isexempted flag is passed
        /// through as the exempt-import argument.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum,string AmdPeriod, bool isexempted)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, ExecutionSource.Software, false, isimpHSN, isimpB2cs, isAmmend, AmdYear, isOldinum, isexempted, AmdPeriod);
        }

        /// <summary>
        /// Takes the OLE DB processing flag as false and carries on down the chain.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, false);
        }

        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, false, false, false);
        }

        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, false);
        }

        /// <summary>
        /// Without an amendment year, the filing year itself is passed as AmdYear, so a return that
        /// is not amended still gets a year value.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, year);
        }

        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, AmdYear, false);
        }

        /// <summary>
        /// Sets isOldinum and the exempt import to false and passes AmdPeriod straight to the
        /// fourteen-argument overload.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear,string AmdPeriod)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, AmdYear, false, false, AmdPeriod);
        }

        /// <summary>
        /// AmdPeriod is an empty string here because this signature has no place for it.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, AmdYear, isOldinum, false,"");
        }

        /// <summary>
        /// Has the same defaults as the overload above, but lets the caller set the exempt-import
        /// flag.
        /// </summary>
        public DataTable ImportXL(string codeNo, string year, string Period, string fileExt, string SupplyType, ExecutionSource src, bool ispprocessoledb, bool isimpHSN, bool isimpB2cs, bool isAmmend, string AmdYear, bool isOldinum,bool isimpExemp)
        {
            return ImportXL(codeNo, year, Period, fileExt, SupplyType, src, ispprocessoledb, isimpHSN, isimpB2cs, isAmmend, AmdYear, isOldinum,isimpExemp, "");
        }
        #endregion
    }
}
