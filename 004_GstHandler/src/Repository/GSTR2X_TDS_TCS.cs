/*
 * Reads and revises one period's mismatch rows and builds a summary for form "2x" through stored
 * procedures for the current HandlerCommon.codeno. The period is fixed when the object is built
 * and every method sends it, so one instance serves one period. Mismatch, UpdateMismatch and
 * Displayform share one procedure and differ by @QryTyp, while Summary calls a separate summary
 * procedure keyed by @QType. Each call opens its own dataConnSQL for HandlerCommon.Finyear.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using EvraNia.CommFunctions;
using Handler;
using Newtonsoft.Json;

namespace GstHandler.Repository
{
    public class GSTR2X_TDS_TCS : CommanGSTR78
    {
        public GSTR2X_TDS_TCS(int _period)
        {
            this.period = _period;
        }

        public DataSet Mismatch(string Nature)
        {

            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@QryTyp", "Mismatch"));
            sqlParams.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            sqlParams.Add(new SqlParameter("@period", this.period));
            sqlParams.Add(new SqlParameter("@Nature", Nature));
            DataSet DT_Mismatch = mydataconsql.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, sqlParams.ToArray());

            // Names are assigned purely by result-set position, so the procedure must return at
            // least three tables in the order New, MODIFY, OK, or Tables[2] throws
            // IndexOutOfRangeException.
            DT_Mismatch.Tables[0].TableName = "New";
            DT_Mismatch.Tables[1].TableName = "MODIFY";
            DT_Mismatch.Tables[2].TableName = "OK";
            return DT_Mismatch;
        }
        /// <summary>
        /// Sends Nature, action and Sugestflag under QryTyp "UpdateMismatch"; the returned text is
        /// fixed and does not reflect how many rows the procedure changed.
        /// </summary>
        public string UpdateMismatch(string Nature, string Sugestflag, string action)
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@QryTyp", "UpdateMismatch"));
            sqlParams.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            sqlParams.Add(new SqlParameter("@period", this.period));
            sqlParams.Add(new SqlParameter("@Nature", Nature));
            sqlParams.Add(new SqlParameter("@action", action));
            sqlParams.Add(new SqlParameter("@Sugestflag", Sugestflag));
            mydataconsql.ExecuteNonQuery("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, sqlParams.ToArray());
            
            return "Succes";
        }
        public DataSet Displayform()
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@QryTyp", "Displayform"));
            sqlParams.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            sqlParams.Add(new SqlParameter("@period", this.period));
            DataSet DT_Mismatch = mydataconsql.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, sqlParams.ToArray());
            // Info, tcs and tcsa follow result order, so fewer than three result sets makes this
            // block throw.
            DT_Mismatch.Tables[0].TableName = "Info";
            DT_Mismatch.Tables[1].TableName = "tcs";
            DT_Mismatch.Tables[2].TableName = "tcsa";
            return DT_Mismatch;
        }
        public DataSet Summary(string QType, string gstjson)
        {
            dataConnSQL mydataconsql = new dataConnSQL(sSoftwares.SOFTWARE_ID_PRO_QSYS, HandlerCommon.Finyear);
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            sqlParams.Add(new SqlParameter("@QType", QType));
            sqlParams.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            sqlParams.Add(new SqlParameter("@year", HandlerCommon.Finyear));
            sqlParams.Add(new SqlParameter("@period", this.period));
            sqlParams.Add(new SqlParameter("@form", "2x"));
            sqlParams.Add(new SqlParameter("@gstjson", gstjson));
            DataSet DT_Mismatch = mydataconsql.FillDataset("usp_gst_GSTRSummery", CommandType.StoredProcedure, sqlParams.ToArray());            

            // Soft, API and APIinfo are assigned by position, so the procedure's result order must
            // stay in this sequence.
            DT_Mismatch.Tables[0].TableName = "Soft";
            DT_Mismatch.Tables[1].TableName = "API";
            DT_Mismatch.Tables[2].TableName = "APIinfo";

            return DT_Mismatch;
        }
    }
}
