/*
 * Cancels an invoice in its period's invoice table and reads the transfer status for a period.
 * CancelInvoice sets InvtblPeriod first, because the InvoiceTbl and InvoiceItemTbl properties turn
 * that field into two-digit-padded table names and must be read after it is set.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Handler;

namespace GstHandler.Repository
{
    public class repInvoice : CtrlComman
    {
        /// <summary>
        /// Period 7 gives tbl_gst_Invoice_07, and the item property likewise gives
        /// tbl_gst_InvoiceItem_07.
        /// </summary>
        private string InvoiceTbl
        {
            get { return "tbl_gst_Invoice_" + InvtblPeriod.ToString().PadLeft(2, '0'); }
        }

        private string InvoiceItemTbl
        {
            get { return "tbl_gst_InvoiceItem_" + InvtblPeriod.ToString().PadLeft(2, '0'); }
        }

        /// <summary>
        /// Holds the period used by the two table-name properties; only CancelInvoice writes it.
        /// </summary>
        private int InvtblPeriod;

        /// <summary>
        /// Returns "Cancel" when the invoice's status was null or empty and it has now been marked
        /// cancelled, and "NotCancel" otherwise. The connection comes from connAny with SoftId and
        /// the financial year.
        /// </summary>
        public string CancelInvoice(int Period, int invId, string supply_type)
        {
            string status = "NotCancel";
            using (SqlConnection conn = new SqlConnection(CtrlComman.connAny(SoftId, HandlerCommon.Finyear)))
            {
                conn.Open();
                this.InvtblPeriod = Period;
                // If no invoice matches, the subquery yields NULL, NULL = '' is not true, and the
                // else branch returns 'NotCancel' without changing anything. Item rows are marked
                // 'C' only where inv_type is 'B2'.
                string qryUpdt = @"if (select isnull(inv_status, '') from {0} where codeno=@codeno and invid=@invid and supply_type=@supply_type) = '' 
				                            begin 
					                            update dbo.{0} set inv_status = 'C' where codeno = @codeNo and invid = @invid and supply_type = @supply_type
					                            update dbo.{1} set itm_status = 'C' where codeno = @codeNo and invid = @invid and inv_type='B2'
					                            select 'Cancel'
				                            end
				                            else
					                            select 'NotCancel' ";
                // Slot {0} is filled with the invoice table name and {1} with the item table name
                // for the chosen period.
                SqlCommand cmd = new SqlCommand(string.Format(qryUpdt, (this.InvoiceTbl), (this.InvoiceItemTbl)), conn);
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@invid", invId);
                cmd.Parameters.AddWithValue("@supply_type", supply_type);
                status = Convert.ToString(cmd.ExecuteScalar());
                conn.Close();
            }
            return status;
        }

        /// <summary>
        /// Returns the first TransferStatus for the company, period and supply type. When no row
        /// exists or the value is NULL, the result is an empty string, because Convert.ToString
        /// turns both into "".
        /// </summary>
        public string CheckTransferStatus(int Period, string supply_type)
        {
            string _qryExst = "";
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                _qryExst = Convert.ToString(
                            new SqlCommand("SELECT top(1)TransferStatus FROM tbl_CI_TransferToGst WHERE codeno=@codeNo AND Period=@period and supply_type=@supply_type", conn)
                            { Parameters = { new SqlParameter("@codeNo", HandlerCommon.codeno), new SqlParameter("@period", Period), new SqlParameter("@supply_type", supply_type) } }
                            .ExecuteScalar());
                conn.Close();
            }
            return _qryExst;
        }
    }
}
