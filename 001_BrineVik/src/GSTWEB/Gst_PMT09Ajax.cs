/*
 * Serves AJAX calls for a PMT09 form. It dispatches on the ActionType query value to load data,
 * save the header amounts or save the grid rows, and each path writes a JSON reply and ends the
 * response. Page_Load resolves the client code once per request and stores it in codeNo, which all
 * three handlers use. Loading calls usp_gst_PMT09 twice and bundles those results with client
 * details into one DataSet serialized as JSON. Saving the header passes each posted column to the
 * same procedure as a decimal parameter, while saving the grid archives the raw JSON to a file and
 * then replaces the detail rows for the code and srno inside one transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;


using EvraNia.CommFunctions;
using EvraNia.Function;
using Newtonsoft.Json;
using System.Web.UI.Adapters;

namespace GSTWEB
{
    public partial class Gst_PMT09Ajax : System.Web.UI.Page
    {
        /// <summary>
        /// Client code shared by every handler, set in Page_Load before any of them runs; it stays
        /// empty when neither the session nor the codeno parameter supplies one.
        /// </summary>
        string codeNo = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Cache.SetCacheability(HttpCacheability.Server);


            // When the session has no GstCodeNo entry, the indexer returns null and ToString
            // throws, so the codeno value from Request.Params (query, form, cookies or server
            // variables) is used instead.
            try
            {
                codeNo = Session["GstCodeNo"].ToString();
            }
            catch
            {
                if (Request.Params["codeno"] != null)
                    codeNo = Request.Params["codeno"];
            }

            // ActionType is matched exactly and case-sensitively. Each handler writes its own JSON
            // and the response is ended so no page markup follows it. An absent or unknown
            // ActionType writes nothing here.
            if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "GetData")
            {
                GetPMT09Data();
                Response.End();
                return;

            }

            if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "SaveData")
            {
                SavePMT09Data();
                Response.End();
                return;

            }

            if (Request.QueryString["ActionType"] != null && Request.QueryString["ActionType"] == "SaveGridData")
            {
                SavePMT09GridData();
                Response.End();
                return;

            }


        }
        private void SavePMT09GridData()
        {
            string ccode = codeNo;
            // Convert.ToInt16 gives 0 for a missing AssYear but throws on non-numeric text, and
            // because this line sits before the try, no JSON status is written in that case.
            int assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
            // srno defaults to "1" and stays text: it becomes part of the archive file name and is
            // converted to Int16 only when the commands run.
            string srno = "1";
            if (Request.QueryString["srno"] != null)
                srno = Request.QueryString["srno"].ToString();


            string strJSONData = string.Empty;
            string strRetResponce = "";
            using (Stream body = Request.InputStream)
            {
                StreamReader reader = new StreamReader(body);
                strJSONData = reader.ReadToEnd();
            }

            try
            {
                if (!Directory.Exists(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik")))
                    Directory.CreateDirectory(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik"));

                // The replacement runs over the whole body text, keys and values alike, so
                // "CessAmt" becomes "CESSAmt" both in the archived file and in the data that is
                // deserialized.
                strJSONData = strJSONData.Replace("Cess", "CESS");

                string dataDir = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/tempdata/BrineVik"));
                string dataFile = Path.GetFullPath(Path.Combine(dataDir, "PMT09_" + ccode + "_" + srno + ".txt"));
                // Both paths are fully resolved, and the file's parent folder must equal the data
                // folder, compared case-insensitively with trailing separators trimmed. A codeno
                // or srno such as "..\x" moves the file out of the folder, and one holding a
                // separator moves it into a subfolder. Either case raises ArgumentException, which
                // the catch turns into a failed reply before the database is touched.
                if (!string.Equals(Path.GetDirectoryName(dataFile), dataDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Invalid codeno or srno.");

                // Overwrites any earlier archive for the same code and serial.
                File.WriteAllText(dataFile, strJSONData);

                // Newtonsoft reads a DataSet from an object whose properties are table names, each
                // holding an array of row objects; every table found is inserted below.
                DataSet Ds = JsonConvert.DeserializeObject<DataSet>(strJSONData);
                Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
                using (DbConnection conn = db.CreateConnection())
                {
                conn.Open();
                // The delete and all inserts share this transaction, and the commit comes only
                // after the last row. A failure in any row therefore commits nothing, and the
                // earlier detail rows remain.
                DbTransaction tran = conn.BeginTransaction();

                DbCommand delCmd = db.GetSqlStringCommand("delete from tbl_gst_PMT09_Details where srno=@srno and codeno=@codeno");
                db.AddInParameter(delCmd, "@srno", System.Data.DbType.Int16, srno);
                db.AddInParameter(delCmd, "@codeno", System.Data.DbType.String, ccode);
                db.ExecuteNonQuery(delCmd, tran);

                // RowIndex is j, the position within its own table, so when two tables are posted
                // the second one's indexes restart at 0.
                for (int i = 0; i < Ds.Tables.Count; i++)
                {
                    for (int j = 0; j < Ds.Tables[i].Rows.Count; j++)
                    {
                        string strIns = "";
                        string strInsCol = "";
                        string strInsVal = "";
                        // Each row gets a fresh command holding only the columns that row
                        // supplies.
                        DbCommand insCmd = db.GetSqlStringCommand("");
                        strInsCol = "insert into tbl_gst_PMT09_Details(SrNo,codeno,RowIndex";
                        strInsVal = " values(@srno,@codeno,@rowindex";
                        db.AddInParameter(insCmd, "@srno", System.Data.DbType.Int16, srno);
                        db.AddInParameter(insCmd, "@codeno", System.Data.DbType.String, ccode);
                        db.AddInParameter(insCmd, "@rowindex", System.Data.DbType.Int32, j);

                        // A column is skipped only when its text is exactly "undefined". A JSON
                        // null arrives as DBNull, whose ToString is "", so it is inserted as an
                        // empty string. All eight columns must exist in the posted table, or the
                        // indexer throws and the whole save fails. For example, a row with
                        // trsfr_to_taxamt set to "undefined" yields an insert of ten columns
                        // instead of eleven.
                        if (Ds.Tables[i].Rows[j]["trsfr_frm_majhead"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_frm_majhead";
                            strInsVal = strInsVal + ",@trsfr_frm_majhead";
                            db.AddInParameter(insCmd, "@trsfr_frm_majhead", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_frm_majhead"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_frm_minhead"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_frm_minhead";
                            strInsVal = strInsVal + ",@trsfr_frm_minhead";
                            db.AddInParameter(insCmd, "@trsfr_frm_minhead", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_frm_minhead"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_to_majhead"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_majhead";
                            strInsVal = strInsVal + ",@trsfr_to_majhead";
                            db.AddInParameter(insCmd, "@trsfr_to_majhead", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_majhead"].ToString());
                        }

                        // Amounts are bound as strings, so converting them to the column types is
                        // left to the database.
                        if (Ds.Tables[i].Rows[j]["trsfr_to_taxamt"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_taxamt";
                            strInsVal = strInsVal + ",@trsfr_to_taxamt";
                            db.AddInParameter(insCmd, "@trsfr_to_taxamt", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_taxamt"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_to_intamt"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_intamt";
                            strInsVal = strInsVal + ",@trsfr_to_intamt";
                            db.AddInParameter(insCmd, "@trsfr_to_intamt", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_intamt"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_to_panaltyamt"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_panaltyamt";
                            strInsVal = strInsVal + ",@trsfr_to_panaltyamt";
                            db.AddInParameter(insCmd, "@trsfr_to_panaltyamt", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_panaltyamt"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_to_feeamt"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_feeamt";
                            strInsVal = strInsVal + ",@trsfr_to_feeamt";
                            db.AddInParameter(insCmd, "@trsfr_to_feeamt", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_feeamt"].ToString());
                        }

                        if (Ds.Tables[i].Rows[j]["trsfr_to_othersamt"].ToString() != "undefined")
                        {
                            strInsCol = strInsCol + ",trsfr_to_othersamt";
                            strInsVal = strInsVal + ",@trsfr_to_othersamt";
                            db.AddInParameter(insCmd, "@trsfr_to_othersamt", System.Data.DbType.String, Ds.Tables[i].Rows[j]["trsfr_to_othersamt"].ToString());
                        }

                        // The column list and the value list grow in step, so each parameter lines
                        // up with its column, giving "insert into
                        // tbl_gst_PMT09_Details(SrNo,codeno,RowIndex,...)
                        // values(@srno,@codeno,@rowindex,...)".
                        strInsCol = strInsCol + ")";
                        strInsVal = strInsVal + ")";

                        strIns = strInsCol + strInsVal;
                        insCmd.CommandText = strIns;
                        db.ExecuteNonQuery(insCmd, tran);


                    }

                }
                tran.Commit();
                }

                strRetResponce = "{ \"status\":\"success\", \"data\":\"done\" }";
            }
            catch (Exception ex)
            {
                // The failure reply carries the exception message in its data field.
                strRetResponce = "{ \"status\":\"failed\", \"data\":\"" + ex.Message + "\" }";
            }


            Response.Write(strRetResponce);
        }

        private void SavePMT09Data()
        {
            int assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
            string srno = "1";
            if (Request.QueryString["srno"] != null)
                srno = Request.QueryString["srno"].ToString();

            string jsonData = string.Empty;

            // When api-version is present, the body is URL-decoded and a form-style
            // "tblgstginfo={...}" is rewritten into DataSet shape: for example,
            // tblgstginfo={"a":"5"} becomes {"tblgstginfo":[{"a":"5"}]}. Without it, the encoded
            // text of the whole form collection is decoded and must already be that JSON.
            if (Request.QueryString["api-version"] != null)
            {
                using (StreamReader reader = new StreamReader(Request.InputStream))
                {
                    jsonData = reader.ReadToEnd();
                    jsonData = HttpUtility.UrlDecode(jsonData);
                    jsonData = jsonData.Replace("tblgstginfo={", "{\"tblgstginfo\":[{");
                    jsonData = jsonData + "]}";
                }
            }
            else
            {
                jsonData = Request.Form.ToString();
                jsonData = HttpUtility.UrlDecode(jsonData);
            }
            var serializeSettings = new JsonSerializerSettings();
            serializeSettings.Formatting = Formatting.None;
            serializeSettings.NullValueHandling = NullValueHandling.Ignore;

            string clmname = "";
            string clmvalue = "";

            try
            {

                DataSet resultSet = JsonConvert.DeserializeObject<DataSet>(jsonData);

                Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);

                DbCommand cmd = db.GetStoredProcCommand("usp_gst_PMT09");
                db.AddInParameter(cmd, "@qrytype", System.Data.DbType.String, "update");
                db.AddInParameter(cmd, "@codeno", System.Data.DbType.String, codeNo);

                db.AddInParameter(cmd, "@assYear", System.Data.DbType.Int16, assyear);
                db.AddInParameter(cmd, "@srno", System.Data.DbType.Int16, srno);

                // Only the first row of the first table is read. Each non-empty value becomes a
                // decimal parameter named after its column, so a column X holding "120.50" gives
                // @X = 120.50, and empty values add no parameter. A non-numeric value throws
                // FormatException, which is returned as Error.
                for (int i = 0; i < resultSet.Tables[0].Columns.Count; i++)
                {
                    clmname = resultSet.Tables[0].Columns[i].ColumnName;
                    clmvalue = resultSet.Tables[0].Rows[0][clmname].ToString();
                    if (clmvalue != "")
                        db.AddInParameter(cmd, "@" + clmname, System.Data.DbType.Decimal, Convert.ToDecimal(clmvalue));
                }

                // Allows the update procedure up to 900 seconds.
                cmd.CommandTimeout = 900;

                dataConnSQLGST dConnSql = new dataConnSQLGST();
                dConnSql.ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
                Response.Write("{\"OK\":1}");
            }
            catch (Exception ex)
            {
                // CR and LF are stripped so the message stays on one line inside the JSON string.
                Response.Write("{\"Error\":\"" + ex.Message.Replace("\r", "").Replace("\n", "") + "\"}");
            }

            // This handler ends the response itself as well as in Page_Load.
            Response.End();
        }
        private void GetPMT09Data()
        {
            string ccode = codeNo;
            // Here AssYear is bound with DbType.String, while the update path binds it as Int16.
            short assyear = Convert.ToInt16(Request.QueryString["AssYear"]);
            short mlocationCode = 0;
            string srno = "1";
            if (Request.QueryString["srno"] != null)
                srno = Request.QueryString["srno"].ToString();

            EvraNia.Coffice cof = new EvraNia.Coffice();
            // Client details are fetched with location code 0. Each table is copied because a
            // DataTable that already belongs to a DataSet cannot be added to another one, and the
            // three tables are combined below.
            DataTable dtClient = cof.GetClientDetailDro("Name", ccode, mlocationCode).Table.Copy();
            dtClient.TableName = "pmnam";

            Database db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            DbCommand cmd = db.GetStoredProcCommand("usp_gst_PMT09");
            db.AddInParameter(cmd, "@QryType", System.Data.DbType.String, "select");
            db.AddInParameter(cmd, "@codeno", System.Data.DbType.String, ccode);

            db.AddInParameter(cmd, "@AssYear", System.Data.DbType.String, assyear);
            db.AddInParameter(cmd, "@srno", System.Data.DbType.Int16, srno.ToString());

            // Only the first result table is used. This method has no try, so an error here or in
            // the grid query writes no status reply.
            DataSet dsTaxInfo = new dataConnSQLGST().FillDataset(db, 99, 0, cmd);
            DataTable dtTaxInfo = dsTaxInfo.Tables[0].Copy();
            dtTaxInfo.TableName = "tblpmt09";


            //Grid Details 

            db = new Function().GetDatabaseConnection(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
            // Same procedure, switched by QryType to return the grid rows for the same code, year
            // and serial.
            cmd = db.GetStoredProcCommand("usp_gst_PMT09");
            db.AddInParameter(cmd, "@QryType", System.Data.DbType.String, "SelectGrid");
            db.AddInParameter(cmd, "@codeno", System.Data.DbType.String, ccode);

            db.AddInParameter(cmd, "@AssYear", System.Data.DbType.String, assyear);
            db.AddInParameter(cmd, "@srno", System.Data.DbType.Int16, srno.ToString());


            DataSet dsTaxInfo2 = new dataConnSQLGST().FillDataset(db, 99, 0, cmd);
            DataTable dtTaxInfo2 = dsTaxInfo2.Tables[0].Copy();
            dtTaxInfo2.TableName = "tblpmt09_detail";

            DataSet ds = new DataSet();

            // Table names become property names in the reply: data.pmnam, data.tblpmt09 and
            // data.tblpmt09_detail, each an array of row objects.
            ds.Tables.Add(dtClient);
            ds.Tables.Add(dtTaxInfo);
            ds.Tables.Add(dtTaxInfo2);

            ds.AcceptChanges();
            var serializeSettings = new JsonSerializerSettings();
            serializeSettings.Formatting = Formatting.None;
            // Nulls are kept, so every column appears in each row object even without a value.
            serializeSettings.NullValueHandling = NullValueHandling.Include;
            String strret = JsonConvert.SerializeObject(ds, serializeSettings);

            // Wraps the serialized DataSet in the same status envelope the grid save uses.
            strret = "{\"status\":\"success\", \"data\":" + strret + "}";


            Response.Write(strret);

        }



    }
}
