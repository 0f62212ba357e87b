/*
 * Serves the combined GSTR-7 views over TDS entries and their amendments: dashboard, side-by-side
 * lists, mismatch reports and the display form come from usp_gst_GSTR7_TDS_ReviseTDS, and the
 * summary from usp_gst_GSTRSummery. Every call is scoped by HandlerCommon.codeno and the period
 * set in the constructor. Multi-table results are renamed by position (for example info, tds,
 * tdsa), so the procedures must return their tables in that order. INVCheckGSTN alone queries the
 * two entry tables directly with parameterised SQL instead of a procedure.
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
    public class GSTR7_TDS_TDSA : CommanGSTR78
    {
        public GSTR7_TDS_TDSA(int _period)
        {
            this.period = _period;
        }
        public DataSet Dashboard()
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Dashbord"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@AssYear", HandlerCommon.Finyear));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDS_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "DB";
            return ds;
        }
        /// <summary>
        /// Expects at least three tables, named info, tds and tdsa in order; fewer tables make the
        /// renaming throw.
        /// </summary>
        public DataSet Select()
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "select"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDS_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "info";
            ds.Tables[1].TableName = "tds";
            ds.Tables[2].TableName = "tdsa";
            return ds;
        }
        /// <summary>
        /// Nature is passed through as the mismatch category; the three returned tables are named
        /// New, MODIFY and OK by position, so a change in the procedure's output order would
        /// mislabel them.
        /// </summary>
        public DataSet Mismatch(string Nature)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Mismatch"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@Nature", Nature));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDS_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "New";
            ds.Tables[1].TableName = "MODIFY";
            ds.Tables[2].TableName = "OK";
            return ds;
        }
        /// <summary>
        /// Reports whether a counted entry exists for a GSTIN in this codeno and period. By default
        /// it counts tbl_gst_GSTR7_TDS rows by gstin; when pagename is exactly "TDSA" it counts
        /// tbl_gst_GSTR7_ReviseTDS rows by org_gstin and ofp instead, and ofp is ignored otherwise.
        /// Rows with status 'UD' are excluded, while a null status becomes '' and is counted. For
        /// example, two matching rows with statuses 'UD' and NULL give a count of 1, so the result
        /// is true.
        /// </summary>
        public bool INVCheckGSTN(string pagename, string gstin, string ofp)
        {
            bool ret = false;
            using (SqlConnection myConnection = new SqlConnection(CtrlComman.conn))
            {
                myConnection.Open();

                string str_SQLQuery = "SELECT COUNT(autoid) FROM dbo.tbl_gst_GSTR7_TDS " +
                                            "WHERE codeno=@codeno AND period=@period " +
                                            "AND gstin = @gstin AND ISNULL(inv_status,'') <> 'UD'";
                if (pagename == "TDSA")
                {
                    str_SQLQuery = "SELECT COUNT(autoid) FROM dbo.tbl_gst_GSTR7_ReviseTDS " +
                                            "WHERE codeno=@codeno AND period=@period " +
                                            "AND org_gstin = @gstin AND ofp = @ofp AND ISNULL(inv_status,'') <> 'UD'";
                }
                SqlCommand myCommand1 = new SqlCommand(str_SQLQuery, myConnection);
                myCommand1.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                myCommand1.Parameters.AddWithValue("@period", period);
                myCommand1.Parameters.AddWithValue("@gstin", gstin);
                // @ofp is only added for the TDSA query, the only one whose text contains that
                // placeholder.
                if (pagename == "TDSA")
                {
                    myCommand1.Parameters.AddWithValue("@ofp", ofp);
                }
                if (Convert.ToInt32(myCommand1.ExecuteScalar()) > 0)
                {
                    ret = true;
                }
                myConnection.Close();
            }
            return ret;
        }
        /// <summary>
        /// Hands Nature, action and Sugestflag to the UpdateMismatch branch and returns "Succes"
        /// whenever no exception occurs; which rows change is decided by the procedure.
        /// </summary>
        public string UpdateMismatch(string Nature, string Sugestflag, string action)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "UpdateMismatch"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@Nature", Nature));
            list.Add(new SqlParameter("@action", action));
            list.Add(new SqlParameter("@Sugestflag", Sugestflag));
            conn.ExecuteNonQuery("usp_gst_GSTR7_TDS_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            return "Succes";
        }
        /// <summary>
        /// Same three-table layout as Select, except the first table is named "Info" here rather
        /// than "info".
        /// </summary>
        public DataSet Displayform()
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QryTyp", "Displayform"));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@period", period));
            DataSet ds = conn.FillDataset("usp_gst_GSTR7_TDS_ReviseTDS", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "Info";
            ds.Tables[1].TableName = "tds";
            ds.Tables[2].TableName = "tdsa";
            return ds;
        }
        public DataSet Summary(string QType,  string gstjson)
        {
            dataConnSQL conn = new dataConnSQL(sSoftwares.SOFT_GST, HandlerCommon.Finyear);
            List<SqlParameter> list = new List<SqlParameter>();
            list.Add(new SqlParameter("@QType", QType));
            list.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            list.Add(new SqlParameter("@year", HandlerCommon.Finyear));
            list.Add(new SqlParameter("@period", period));
            list.Add(new SqlParameter("@form", "7"));
            list.Add(new SqlParameter("@gstjson", gstjson));
            DataSet ds = conn.FillDataset("usp_gst_GSTRSummery", CommandType.StoredProcedure, list.ToArray());
            ds.Tables[0].TableName = "Soft";
            ds.Tables[1].TableName = "API";
            ds.Tables[2].TableName = "APIinfo";
            return ds;
        }
    }
}
