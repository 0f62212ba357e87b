/*
 * Serves requests for an input tax credit calculation screen by picking one of four handlers from
 * the ActionType request value. Three of them call the stored procedure usp_Gst_ITC_Calc with
 * different @action values, scoped to HandlerCommon.codeno. loadData returns two named result
 * tables as indented JSON in Resp.data, and CurrPeriodStatus puts a single flag in Resp.msg. save
 * takes a JSON body keyed by identifier, applies the user-entered amounts to that period's rows of
 * tbl_Gst_ITCCalculation, and writes the edited rows back through a data adapter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SqlClient;
using Handler;
using GSTExtLib.Sql;
using System.IO;
using System.Web;

namespace GstHandler.Controller.GSTR2
{
    public class ITCCal : CtrlComman, ICTRLHandler
    {
        public void Load()
        {
            // An ActionType matching none of the four strings does nothing and leaves Resp
            // untouched.
            if (HandlerCommon.nvc["ActionType"] == "load") loadData();
            else if (HandlerCommon.nvc["ActionType"] == "CurrPeriodStatus") CurrPeriodStatus();
            else if (HandlerCommon.nvc["ActionType"] == "save") save();
            else if (HandlerCommon.nvc["ActionType"] == "ImportfromMonth") ImportfromMonth();
        }



        private void CurrPeriodStatus()
        {

            DataSet ds = new DataSet();

            using (SqlConnection cn = new SqlConnection(conn))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_Gst_ITC_Calc", cn) { CommandType = CommandType.StoredProcedure };

                cmd.Parameters.AddWithValue("@action", "GetCurrPeriodSaleStatus");
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"].ToString());
                cmd.Parameters.AddWithValue("@year", HandlerCommon.Finyear);
                ds = new SqlDataAdapter(cmd).GetDataSet();

                cn.Close();
            }
            // Resp.msg starts as "0" and is replaced by the FlagITC value of the first row of the
            // first result table whenever the dataset has a first table.
            HandlerCommon.Resp.msg = "0";

            if (ds != null && ds.Tables[0] != null) HandlerCommon.Resp.msg = ds.Tables[0].Rows[0]["FlagITC"].ToString();
        }

        private void loadData()
        {
            // Convert returns 0 for a missing (null) request value and throws FormatException for
            // non-numeric text.
            int FlagITC = System.Convert.ToInt32(HandlerCommon.nvc["FlagITC"]);
            decimal TotalTurnover = System.Convert.ToDecimal(HandlerCommon.nvc["TotalTurnover"]);
            decimal ExemptedSupply = System.Convert.ToDecimal(HandlerCommon.nvc["ExemptedSupply"]);

            DataSet ds = new DataSet();

            using (SqlConnection cn = new SqlConnection(conn))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_Gst_ITC_Calc", cn) { CommandType = CommandType.StoredProcedure };

                cmd.Parameters.Add(new SqlParameter("@action", "initv2"));
                cmd.Parameters.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
                cmd.Parameters.Add(new SqlParameter("@period", HandlerCommon.nvc["period"].ToString()));
                cmd.Parameters.Add(new SqlParameter("@year", HandlerCommon.Finyear));
                cmd.Parameters.Add(new SqlParameter("@FlagITC", FlagITC));
                cmd.Parameters.Add(new SqlParameter("@TotalTurnover", TotalTurnover));
                cmd.Parameters.Add(new SqlParameter("@ExemptedSupply", ExemptedSupply));

                ds = new SqlDataAdapter(cmd).GetDataSet();

                cn.Close();
            }
            // The procedure must return at least two result sets. Naming them makes the serialized
            // DataSet a JSON object with "smry" and "extra" keys, each holding an array of row
            // objects.
            ds.Tables[0].TableName = "smry";
            ds.Tables[1].TableName = "extra";
            var settings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                NullValueHandling = NullValueHandling.Include,
            };
            HandlerCommon.Resp.data = JsonConvert.SerializeObject(ds, settings);
        }

        private void save()
        {
            string body = "";
            using (StreamReader reader = new StreamReader(HttpContext.Current.Request.InputStream))
            {
                body = reader.ReadToEnd();
            }

            DataSet ds = new DataSet();
            using (SqlConnection cn = new SqlConnection(conn))
            {
                cn.Open();
                // Loads every row for this codeno and period, so the values the client edits start
                // from what is currently stored.
                SqlCommand cmd = new SqlCommand("SELECT codeno, period, identifier, user_camt, user_samt, user_iamt, user_csamt FROM tbl_Gst_ITCCalculation WHERE codeno = @codeno AND period = @period", cn);
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@period", HandlerCommon.nvc["period"].ToString());

                SqlDataAdapter da = new SqlDataAdapter(cmd);
                ds = da.GetDataSet();
                ds.Tables[0].TableName = "tbl_Gst_ITCCalculation";

                DataView dv = ds.Tables[0].DefaultView;

                // The body is expected to look like {"someId": {"user_camt": 12.5, "user_samt":
                // null}}. Outer keys are identifiers, and inner keys are column names taken as
                // they stand.
                JObject objValues = JsonConvert.DeserializeObject<JObject>(body);

                foreach (JProperty item in objValues.Properties())
                {
                    // Apostrophes are doubled so the name stays a literal in the filter
                    // expression. For example, an identifier a'b becomes the filter identifier =
                    // 'a''b'.
                    dv.RowFilter = "identifier = '" + item.Name.Replace("'", "''") + "'";

                    foreach (JProperty value in ((JObject)item.Value).Properties())
                    {
                        // Only the first row matching the identifier is edited. A JSON null clears
                        // the column to DBNull, and any other value must convert to decimal.
                        if (value.Value.Type == JTokenType.Null) dv[0][value.Name] = System.DBNull.Value;
                        else dv[0][value.Name] = value.Value.ToObject<decimal>();
                    }
                }

                // The amount parameters take each row's current (edited) values. The key
                // parameters read the Original version, so the WHERE clause matches the row as it
                // was loaded.
                da.UpdateCommand = new SqlCommand("UPDATE tbl_Gst_ITCCalculation SET user_camt=@user_camt, user_samt=@user_samt, user_iamt=@user_iamt, user_csamt=@user_csamt WHERE codeno=@codeno AND period=@period AND identifier=@identifier", cn);

                da.UpdateCommand.Parameters.Add("@user_camt", SqlDbType.Decimal, 20, "user_camt");
                da.UpdateCommand.Parameters.Add("@user_samt", SqlDbType.Decimal, 20, "user_samt");
                da.UpdateCommand.Parameters.Add("@user_iamt", SqlDbType.Decimal, 20, "user_iamt");
                da.UpdateCommand.Parameters.Add("@user_csamt", SqlDbType.Decimal, 20, "user_csamt");
                da.UpdateCommand.Parameters.Add("@codeno", SqlDbType.VarChar, 10, "codeno").SourceVersion = DataRowVersion.Original;
                da.UpdateCommand.Parameters.Add("@period", SqlDbType.Int, int.MaxValue, "period").SourceVersion = DataRowVersion.Original;
                da.UpdateCommand.Parameters.Add("@identifier", SqlDbType.VarChar, 20, "identifier").SourceVersion = DataRowVersion.Original;

                // Only rows whose state the loop set to Modified produce an UPDATE. Rows the body
                // did not mention are skipped.
                da.Update(ds, "tbl_Gst_ITCCalculation");


                cn.Close();
            }
        }

        private void ImportfromMonth()
        {
            using (SqlConnection cn = new SqlConnection(conn))
            {
                cn.Open();
                SqlCommand cmd = new SqlCommand("usp_Gst_ITC_Calc", cn) { CommandType = CommandType.StoredProcedure };

                // Unlike the other procedure calls, no period or year is passed here, only the
                // action and codeno. Nothing is written back to Resp.
                cmd.Parameters.AddWithValue("@action", "ImportfromMonth");
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                SqlManager.ExecuteNonQuery(cmd);

                cn.Close();
            }
        }

    }
}
