/*
 * Two overloads supply default flags and forward to a longer overload of the same name, passing
 * every table and string through unchanged. Calls without flags end up with both trailing booleans
 * false.
 */
using System.Data;

namespace Gst_XLimport
{
	public partial class ClsXLimport
	{
		public void fillinvoucher_ledger_inv(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory, string VOUCHERTYPENAME,
		string tbltype, string codeNo, string year, string Period, string SupplyType, string partygstin)
		{
			// Adds false for onlyImpb2cs, reaching the next overload.
			fillinvoucher_ledger_inv(tbl1b2b, tblvoucher, tblledger, tblinventory, VOUCHERTYPENAME,
				tbltype, codeNo, year, Period, SupplyType, partygstin, false);
		}

		public void fillinvoucher_ledger_inv(DataTable tbl1b2b, DataTable tblvoucher, DataTable tblledger, DataTable tblinventory, string VOUCHERTYPENAME,
		string tbltype, string codeNo, string year, string Period, string SupplyType, string partygstin, bool onlyImpb2cs)
		{
			// Keeps the caller's onlyImpb2cs and appends false for the final flag.
			fillinvoucher_ledger_inv(tbl1b2b, tblvoucher, tblledger, tblinventory, VOUCHERTYPENAME,
				tbltype, codeNo, year, Period, SupplyType, partygstin, onlyImpb2cs, false);
		}
	}
}
