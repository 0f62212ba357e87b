/*
 * Serves lookup data for GST screens: the state list from a SQL table, a unit list read from a
 * JSON file under the web root, and supplier records for the current HandlerCommon.codeno.
 * GetState opens its own connection from Function().GetDatabaseString, while Supplier builds its
 * connections from conn. Each Unit method rereads the file through GetList. GetValue and GetText
 * translate in opposite directions between the "Key" and "Value" properties of the first matching
 * unit object.
 */
using EvraNia.Function;
using GSTExtLib.Sql;
using Handler;
using GstHandler.Repository;
using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    public class repMaster : CtrlComman
    {

        public static DataTable GetState()
        {
            DataTable dt = new DataTable("State");
              using (SqlConnection con = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
              {
                  con.Open();
                  // StateCode is only an alias of StateCodeNum, so both columns carry the same
                  // number; rows come back sorted by state name.
                  SqlDataAdapter adp = new SqlDataAdapter(new SqlCommand("SELECT StateName, StateCodeNum AS StateCode, StateCodeNum FROM dbo.tbl_gst_tmp_statemaster ORDER BY STATENAME", con));
                  adp.Fill(dt);
                  con.Close();
              }
            return dt;
        }


        public static class Unit { 
        

            /// <summary>
            /// Resolves the app-relative path with MapPath and returns null when the file is
            /// absent. Otherwise the file must hold a top-level object whose "Units" property is an
            /// array: a missing property makes Property return null and the .Value access throw,
            /// and a non-array value fails the cast.
            /// </summary>
            public static JArray GetList()
            {
                var FilePath = HttpContext.Current.Server.MapPath(@"~/BrineVik/Format/units.json");
                if (System.IO.File.Exists(FilePath))
                {
                    var JsonData = System.IO.File.ReadAllText(FilePath);
                    var Setting = new JsonSerializerSettings();
                    Setting.Formatting = Newtonsoft.Json.Formatting.None;
                    Setting.NullValueHandling = NullValueHandling.Ignore;
                    return (JArray)JsonConvert.DeserializeObject<JObject>(JsonData).Property("Units").Value;
                }
                return null;
            }

            /// <summary>
            /// Returns null when the file is missing; otherwise returns the unit array as JSON text
            /// with null values kept.
            /// </summary>
            public static string GetListstring() {
            JArray B2CSam = GetList();
            if (B2CSam != null)
            {
                return HandlerCommon.SerializeObject(B2CSam, NullValueHandling.Include);
            }
            return null;
        }

            /// <summary>
            /// Maps a key to its value through the first object whose "Key" equals the input. With
            /// a unit {"Key":"a","Value":"b"}, GetValue("a") gives "b". Null or empty input, or no
            /// match, comes back unchanged.
            /// </summary>
            public static string GetValue(string Value) {
                if (!string.IsNullOrEmpty(Value))
                {
                    var HSN = HandlerCommon.SearchListFristObject(GetList(), "Key", Value);
                    if (HSN != null)
                    {
                        Value = HSN.Property("Value").Value.ToString();
                    }
                }
                return Value;
            }

            /// <summary>
            /// The reverse lookup of GetValue: with the same {"Key":"a","Value":"b"}, GetText("b")
            /// gives "a". Null or empty input, or no match, comes back unchanged.
            /// </summary>
            public static string GetText(string text)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    var HSN = HandlerCommon.SearchListFristObject(GetList(), "Value", text);
                    if (HSN != null)
                    {
                        text = HSN.Property("Key").Value.ToString();
                    }
                }
                return text;
            }
        }


        /// <summary>
        /// Instance methods scoped to HandlerCommon.codeno.
        /// </summary>
        public class Supplier
        {
            public DataTable Get()
            {
                var dt = new DataTable();
                using (SqlConnection con = new SqlConnection(conn))
                {
                    // Style 103 formats ApplyFrom as dd/mm/yyyy in Reg_dt. The left join keeps
                    // suppliers with no matching state row, leaving GstStateName null. Rows
                    // flagged is_deleted are excluded.
                    SqlCommand cmd = new SqlCommand("SELECT a.*,CONVERT(VARCHAR,ApplyFrom,103) Reg_dt,b.GstStateName\r\n" +
                    "                                    FROM  dbo.tbl_gst_SuppliersDtl AS a\r\n" +
                    "                                    LEFT OUTER JOIN \r\n" +
                    "                                    EvraNia.dbo.tblStateMaster AS b ON a.[state] = b.StateCode_Gst\r\n" +
                    "                                    WHERE codeno=@codeno AND is_deleted=0 ORDER by AutoId", con);
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                }
                return dt;
            }

            /// <summary>
            /// Calls usp_gst_RecipientsDtl with action 6 and dtlType "S" for the current codeno.
            /// ExecuteNonQuery's row count is discarded, so the caller gets no result back.
            /// </summary>
            public void CreateSupplierfromOnlineData()
            {
                using (SqlConnection con = new SqlConnection(conn))
                {
                    SqlCommand cmd = new SqlCommand(@"usp_gst_RecipientsDtl", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@action", 6);
                    cmd.Parameters.AddWithValue("@codeNo", HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@dtlType", "S");
                    con.Open();
                    cmd.ExecuteNonQuery();
                    con.Close();
                }
            }
        }



    }
}
