/*
 * Sends a GSTR1 JSON payload to usp_gst_GSTR1GSTN under its "UPJSON" action, keyed by company,
 * period, form number and field name, over the CtrlComman.conn connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Handler;

namespace GstHandler.Repository
{
    public class repGSTR1JSON :CtrlComman
    {
        public void Insert(string FLD,string gstjson, string period,string Formno)
        {
            DataSet ds = new DataSet("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand objCmd = new SqlCommand("usp_gst_GSTR1GSTN", conn);
                objCmd.CommandType = CommandType.StoredProcedure;
                objCmd.Parameters.AddWithValue("@QType", "UPJSON");
                objCmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                // The period is padded to two characters, so "4" is sent as "04".
                objCmd.Parameters.AddWithValue("@period", period.ToString().PadLeft(2, '0'));
                objCmd.Parameters.AddWithValue("@FORMNO", Formno);
                // The field name is upper-cased before it is sent, so "b2b" is passed as "B2B".
                objCmd.Parameters.AddWithValue("@FLD", FLD.ToUpper());
                objCmd.Parameters.AddWithValue("@gstjson", gstjson);
                objCmd.ExecuteNonQuery();
                conn.Close();
            }
        }
        
    }
}
