/*
 * Serves combined TCS and revised-TCS views for one period. Summary calls usp_gst_GSTRSummery with
 * @QType, and the other methods call usp_gst_GSTR8_TCS_ReviseTCS with @QryTyp. Each method opens a
 * dataConnSQL on sSoftwares.OfficeDB for Handler.HandlerCommon.Finyear and sends codeno and the
 * constructor's period. The read methods name result tables by position, so the procedure has to
 * return them in the order each method assumes, and UpdateMismatch writes and returns a fixed
 * string.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class GSTR8_TCS_TCSA : CommanGSTR78
    {
        public GSTR8_TCS_TCSA(int _period)
        {
            period = _period;
        }

        public DataSet Dashboard()
        {
            DataSet oDS = new DataSet();
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Dashbord"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@AssYear", Handler.HandlerCommon.Finyear));

            oDS = con.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            oDS.Tables[0].TableName = "DB";
            return oDS;
        }
        /// <summary>
        /// Needs at least three result tables, named info, tcs and tcsa by position. With fewer,
        /// Tables[n] throws IndexOutOfRangeException.
        /// </summary>
        public DataSet Select()
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "select"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            
            oDS.Tables[0].TableName = "info";
            oDS.Tables[1].TableName = "tcs";
            oDS.Tables[2].TableName = "tcsa";
            return oDS;
        }

        /// <summary>
        /// Nature is passed through unchanged, and the first three result tables are named New,
        /// MODIFY and OK in that order.
        /// </summary>
        public DataSet Mismatch(string Nature)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Mismatch"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@Nature", Nature));
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());
            oDS.Tables[0].TableName = "New";
            oDS.Tables[1].TableName = "MODIFY";
            oDS.Tables[2].TableName = "OK";
            return oDS;
        }
        /// <summary>
        /// The parameters are added as action then Sugestflag, although the signature lists
        /// Sugestflag first. Stored-procedure parameters are matched by name, so this order has no
        /// effect.
        /// </summary>
        public string UpdateMismatch(string Nature,string Sugestflag,string action)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "UpdateMismatch"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@Nature", Nature));
            _params.Add(new SqlParameter("@action", action));
            _params.Add(new SqlParameter("@Sugestflag", Sugestflag));


            con.ExecuteNonQuery("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());



            return "Succes";
        }

        /// <summary>
        /// Uses the same three-table layout as Select, but the first table is named "Info" here.
        /// </summary>
        public DataSet Displayform()
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QryTyp", "Displayform"));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@period", period));
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTR8_TCS_ReviseTCS", CommandType.StoredProcedure, _params.ToArray());

            oDS.Tables[0].TableName = "Info";
            oDS.Tables[1].TableName = "tcs";
            oDS.Tables[2].TableName = "tcsa";
            return oDS;
        }
        public DataSet Summary(string QType, string gstjson)
        {
            dataConnSQL con = new dataConnSQL(sSoftwares.OfficeDB, Handler.HandlerCommon.Finyear);
            List<SqlParameter> _params = new List<SqlParameter>();
            _params.Add(new SqlParameter("@QType", QType));
            _params.Add(new SqlParameter("@codeno", Handler.HandlerCommon.codeno));
            _params.Add(new SqlParameter("@year", Handler.HandlerCommon.Finyear));
            _params.Add(new SqlParameter("@period", period));
            _params.Add(new SqlParameter("@form", "8"));
            _params.Add(new SqlParameter("@gstjson", gstjson));
            DataSet oDS = new DataSet();
            oDS = con.FillDataset("usp_gst_GSTRSummery", CommandType.StoredProcedure, _params.ToArray());

            oDS.Tables[0].TableName = "Soft";
            oDS.Tables[1].TableName = "API";
            oDS.Tables[2].TableName = "APIinfo";
            return oDS;
        }
    }
}
