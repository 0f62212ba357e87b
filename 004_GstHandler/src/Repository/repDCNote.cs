/*
 * Reads and updates the status of debit and credit notes for the current code number in SQL
 * Server. CancelInvoice marks a note and its items as cancelled in one batch against the year
 * database. CheckTransferStatus reads a transfer status over a separate connection. Each method
 * opens and disposes its own connection, so the two share no state beyond the static values in
 * HandlerCommon.
 */
namespace GstHandler.Repository
{
    using System;
    using System.Data.SqlClient;


    public class repDCNote : CtrlComman
    {
        /// <summary>
        /// Mark the selected debit credit note as cancel
        /// </summary>
        /// <param name="Period">Return period (not used)</param>
        /// <param name="noteid">Noteid of select debit credit note</param>
        /// <returns>Cancel = note and its items marked as cancel, NotCancel = note already has a status</returns>
        public string CancelInvoice(int Period, int noteid)
        {
            string stVal = "NotCancel";
            using (SqlConnection sqlCon = new SqlConnection(CtrlComman.connAny(SoftId,Handler.HandlerCommon.Finyear)))
            {
                sqlCon.Open();
                // The batch cancels only when the note's status is null or empty. If no row
                // matches, the subquery yields NULL, the comparison is not true, and 'NotCancel'
                // is returned without any update.
                SqlCommand cmd = new SqlCommand(@"if (select isnull(nt_status, '') from tbl_gst_InvoiceDCNote where codeno=@codeno AND noteid=@noteid) = '' 
                               begin 
                                    update dbo.tbl_gst_InvoiceDCNote set nt_status = 'C' WHERE codeno=@codeno AND noteid=@noteid
                                    update dbo.tbl_gst_InvoiceDCNoteItem set itm_status = 'C' WHERE codeno=@codeno AND noteid=@noteid
                                    select 'Cancel'
                               end
                               else
	                                select 'NotCancel'", sqlCon);
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@noteid", noteid);
                stVal = Convert.ToString(cmd.ExecuteScalar());
                sqlCon.Close();
            }
            return stVal;
        }

        public string CheckTransferStatus(int Period, string supply_type)
        {
            string TransferStatus = "";
            using (SqlConnection sqlCon = new SqlConnection(CtrlComman.CIconn))
            {
                sqlCon.Open();
                // Returns an empty string when no row matches or the column is NULL, because
                // Convert.ToString turns both null and DBNull into an empty string.
                TransferStatus = Convert.ToString(new SqlCommand("SELECT top(1)TransferStatus FROM tbl_CI_TransferToGst WHERE codeno=@codeNo AND Period=@period and supply_type=@supply_type", sqlCon)
                { Parameters = { new SqlParameter("@codeNo", Handler.HandlerCommon.codeno), new SqlParameter("@period", Period), new SqlParameter("@supply_type", supply_type) } }.ExecuteScalar());
                sqlCon.Close();
            }        
            return TransferStatus;
        }
    }
}
