/*
 * Wraps the stored procedure usp_gst_GSTR7_TDSV2 for GSTR-7 TDS entries, choosing the operation by
 * @QryTyp and scoping every call by HandlerCommon.codeno and the period passed to the constructor.
 * Insert opens its own connection from CtrlComman.conn; the other methods use dataConnSQL, bound
 * to HandlerCommon.Finyear except in SelectById, where the caller supplies the year. Select and
 * SelectByGSTIN rename their first table to "record" so callers can look it up by that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using EvraNia.CommFunctions;
using Handler;


namespace GstHandler.Repository
{
    public class GSTR7_TDS : CommanGSTR78
    {
        public GSTR7_TDS(int _period)
        {
            this.period = _period;
        }
        /// <summary>
        /// Writes one entry through the Insert branch and returns the fixed text "Succes" rather
        /// than an id, unlike GSTR7_ReviseTDS.Insert; the parameters match that insert minus the
        /// original-entry fields.
        /// </summary>
        public string Insert(baseObject obj)
        {
            try
            {
                using (SqlConnection myConnection = new SqlConnection(CtrlComman.conn))
                {
                    myConnection.Open();
                    SqlCommand myDBB2BCommand = new SqlCommand("usp_gst_GSTR7_TDSV2", myConnection);
                    myDBB2BCommand.CommandType = CommandType.StoredProcedure;
                    myDBB2BCommand.Parameters.AddWithValue("@QryTyp", "Insert");
                    myDBB2BCommand.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                    myDBB2BCommand.Parameters.AddWithValue("@period", period);
                    
                    myDBB2BCommand.Parameters.AddWithValue("@fp",obj.fp);
                    myDBB2BCommand.Parameters.AddWithValue("@autoid", obj.autoid);
                    myDBB2BCommand.Parameters.AddWithValue("@gstin", obj.ctin);
                    myDBB2BCommand.Parameters.AddWithValue("@gname", obj.cname);
                    myDBB2BCommand.Parameters.AddWithValue("@gstate", obj.cstate);
                    myDBB2BCommand.Parameters.AddWithValue("@ddno", obj.ddno);
                    myDBB2BCommand.Parameters.AddWithValue("@tax_manually", obj.tax_manually);

                    // amt is sent as @ddval and rate as @pdval; iamt, camt and samt fill the IGST,
                    // CGST and SGST TDS parameters.
                    myDBB2BCommand.Parameters.AddWithValue("@ddval", obj.amt);
                    myDBB2BCommand.Parameters.AddWithValue("@pdval", obj.rate);
                    myDBB2BCommand.Parameters.AddWithValue("@igst_tds", obj.iamt);
                    myDBB2BCommand.Parameters.AddWithValue("@cgst_tds", obj.camt);
                    myDBB2BCommand.Parameters.AddWithValue("@sgst_tds", obj.samt);
                    myDBB2BCommand.Parameters.AddWithValue("@inv_src", obj.inv_src);
                    myDBB2BCommand.Parameters.AddWithValue("@Formno", "7");
                    myDBB2BCommand.Parameters.AddWithValue("@inv_status", obj.inv_status);

                    myDBB2BCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }


            return "Succes";
        }
        /// <summary>
        /// Removes by autoid within codeno and period; "Succes" is returned whenever no exception
        /// is thrown.
        /// </summary>
        public string Delete(int autoid)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Delete"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@autoid", autoid));
            conn.ExecuteNonQuery("usp_gst_GSTR7_TDSV2", CommandType.StoredProcedure, list.ToArray());
            return "Succes";
        }
        /// <summary>
        /// Passes the given inv_status and the autoid to the Unmark branch, scoped by codeno and
        /// period.
        /// </summary>
        public string Unmark(int autoid, string inv_status)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Unmark"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@inv_status", inv_status));
            list.Add(new SqlParameter("@autoid", autoid));
            conn.ExecuteNonQuery("usp_gst_GSTR7_TDSV2", CommandType.StoredProcedure, list.ToArray());
            return "Succes";
        }
        public DataSet Select(string status)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "select"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            if (status != "")
            {
                list.Add(new SqlParameter("@inv_status", status));
            }
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDSV2", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "record";
            return ds;
        }
        /// <summary>
        /// The year is handed to dataConnSQL in place of HandlerCommon.Finyear, while codeno and
        /// period still come from this instance; the first table is returned without renaming.
        /// </summary>
        public DataTable SelectById(int autoid, int year)
        {
            DataTable dt = new DataTable("record");
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, year);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "selectbyId"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@autoid", autoid));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDSV2", CommandType.StoredProcedure, list.ToArray());
            return ds.Tables[0];
        }
        public DataSet SelectByGSTIN(string GSTIN,int dbyear)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "selectbygstin"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@gstin", GSTIN));
            list.Add(new SqlParameter("@fyear", HandlerCommon.Finyear));
            list.Add(new SqlParameter("@dbyear", dbyear));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDSV2", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "record";
            return ds;
        }
    }
}
