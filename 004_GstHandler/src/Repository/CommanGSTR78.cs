/*
 * Moves GST TDS and TCS return data between in-memory tables and SQL Server, and runs the
 * matching, comparison and clearing steps through stored procedures. Each procedure call picks its
 * operation with a query-type string (@QryTyp), and most calls also pass the shared
 * HandlerCommon.codeno and HandlerCommon.Finyear. Two values are set when the object is built and
 * reused by every call: the period, and the form number that the page-name constructor derives.
 * The main upload, tempBulkInsert, runs in a fixed order. It deletes the old rows, stamps and
 * bulk-copies the new rows, writes a log entry, runs the after-insert procedure and, if asked, the
 * bulk step. The mismatch methods bulk-copy rows into tempdb staging tables, and separate
 * procedure calls then read or apply them.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ICSharpCode.SharpZipLib.Zip;
using GSTExtLib.Sql;
using Handler;
using EvraNia.CommFunctions;


namespace GstHandler.Repository
{
    /// <summary>
    /// Repository class whose instance state (period, Formno) scopes every query it issues, so one
    /// instance serves one period and one form.
    /// </summary>
    public class CommanGSTR78 : CtrlComman
    {

        protected int period; protected string Formno;
        public CommanGSTR78()
        {

        }
        public CommanGSTR78(int _period)
        {

            period = _period;
        }

        /// <summary>
        /// Maps the page name to a form number without regard to case: "tdsa" becomes "7", "TCS"
        /// becomes "8" and "TDSTCS" becomes "2X". Any other name leaves Formno null, and a null
        /// pagename throws at ToUpper.
        /// </summary>
        public CommanGSTR78(int _period, string pagename)
        {

            period = _period;
            switch (pagename.ToUpper())
            {
                case "TDS":
                case "TDSA":
                    Formno = "7";
                    break;
                case "TCS":
                case "TCSA":
                    Formno = "8";
                    break;
                case "TDSTCS":
                    Formno = "2X";
                    break;
            }
        }
        /// <summary>
        /// Stamps the caller's rows with key columns, bulk-copies them into tbl_gst_TDS_TCS_json,
        /// and then runs the post-insert procedures. dt is changed in place: the columns added here
        /// make a second call with the same table fail on duplicate column names. Formno must be
        /// set, because Formno.ToString() is called further down.
        /// </summary>
        public void tempBulkInsert(DataTable dt, string Nature, string CallType,string Callproess)
        {

            using (SqlConnection con1 = new SqlConnection(conn))
            {
                con1.Open();
                // Clears the earlier rows for this codeno, period, Nature and CallType first, so a
                // repeated upload replaces the data instead of adding to it.
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_TDS_TCS_json", con1)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                                        new SqlParameter("@QryTyp", "DeleteOld"),
                                        new SqlParameter("@codeno", HandlerCommon.codeno),
                                        new SqlParameter("@period", period),
                                        new SqlParameter("@Nature", Nature),
                                        new SqlParameter("@CallType", CallType)
                                    }
                });
            }

            dt.Columns.AddRange(
                 new DataColumn[] {
                    new DataColumn("codeno"),
                    new DataColumn("period"),
                    new DataColumn("Nature"),
                    new DataColumn("CallType"),
                    new DataColumn("Formno")
                 }
            );

            dt.AcceptChanges();
            // Each stamped column gets a constant expression, so every row, including rows added
            // later, shows the same codeno, period, Nature, CallType and Formno. The string values
            // are wrapped in single quotes because the expression syntax needs quoted literals.
            dt.Columns["codeno"].Expression = "'" + HandlerCommon.codeno + "'";
            dt.Columns["period"].Expression = period.ToString();
            dt.Columns["Nature"].Expression = "'" + Nature + "'";
            dt.Columns["CallType"].Expression = "'" + CallType + "'";
            dt.Columns["Formno"].Expression = "'" + Formno + "'";

            dt.AcceptChanges();
            // A month column from the caller is kept as it is. Only when it is missing is one
            // computed from period and Finyear.
            if (!dt.Columns.Contains("month"))
            {
                dt.Columns.Add("month");
                dt.AcceptChanges();
                string monthnumber = period.ToString().PadLeft(2, '0') + HandlerCommon.Finyear;
                if (period < 4) monthnumber = period.ToString().PadLeft(2, '0') + (HandlerCommon.Finyear + 1);
                dt.Columns["month"].Expression = "'" + monthnumber.ToString() + "'";
                dt.AcceptChanges();
            }


            // Every mapped source column must exist in dt, so ctin, cname, Amount, the tax and
            // supply amounts, chksum, flag and the three org_ columns must come from the caller.
            // WriteToServer throws when a mapping names a source column that is missing.
            using (SqlBulkCopy sbc = new SqlBulkCopy(conn))
            {
                sbc.ColumnMappings.Add("codeno", "codeno");
                sbc.ColumnMappings.Add("period", "period");
                sbc.ColumnMappings.Add("ctin", "ctin");
                sbc.ColumnMappings.Add("cname", "cname");
                sbc.ColumnMappings.Add("Amount", "Amount");
                sbc.ColumnMappings.Add("iamt", "iamt");
                sbc.ColumnMappings.Add("camt", "camt");
                sbc.ColumnMappings.Add("samt", "samt");
                sbc.ColumnMappings.Add("supU", "supU");
                sbc.ColumnMappings.Add("retsupU", "retsupU");
                sbc.ColumnMappings.Add("supR", "supR");
                sbc.ColumnMappings.Add("retsupR", "retsupR");
                sbc.ColumnMappings.Add("Nature", "Nature");
                sbc.ColumnMappings.Add("CallType", "CallType");
                sbc.ColumnMappings.Add("Formno", "Formno");
                sbc.ColumnMappings.Add("chksum", "chksum");
                // The computed or supplied month is stored in the fp column, and the lower-case
                // flag column goes to Flag.
                sbc.ColumnMappings.Add("month", "fp");
                sbc.ColumnMappings.Add("flag", "Flag");
                sbc.ColumnMappings.Add("org_ctin", "org_ctin");
                sbc.ColumnMappings.Add("org_Amount", "org_Amount");
                sbc.ColumnMappings.Add("org_fp", "org_fp");
                sbc.DestinationTableName = "tbl_gst_TDS_TCS_json";
                // The timeout is in seconds, which allows up to 1000 seconds for large uploads.
                sbc.BulkCopyTimeout = 1000;
                sbc.WriteToServer(dt);
                sbc.Close();
            }
            // Records the upload through ApiLog with the "logSet" query type and throws the
            // returned table away.
            ApiLog("logSet", CallType);
            string callProcess;
            callProcess = "AfterBulkInsert";
            using (SqlConnection con1 = new SqlConnection(conn))
            {
                con1.Open();
                // Runs the after-insert processing on the rows just copied, passing the form
                // number and year as strings in addition to the keys used for the delete.
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_TDS_TCS_json", con1)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                                        new SqlParameter("@QryTyp",callProcess),
                                        new SqlParameter("@codeno", HandlerCommon.codeno),
                                        new SqlParameter("@period", period),
                                        new SqlParameter("@Nature", Nature),
                                        new SqlParameter("@CallType", CallType),
                                          new SqlParameter("@Formno", Formno.ToString()),
                                  new SqlParameter("@year", HandlerCommon.Finyear.ToString())
                                    }
                });
            }

            // Only the exact, case-sensitive value "Bulk" triggers the extra proceedBulk step. Any
            // other value stops after AfterBulkInsert.
            if (Callproess == "Bulk")
            {

                using (SqlConnection con1 = new SqlConnection(conn))
                {
                    con1.Open();
                    SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_TDS_TCS_json", con1)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters = {
                                        new SqlParameter("@QryTyp", "proceedBulk"),
                                        new SqlParameter("@codeno", HandlerCommon.codeno),
                                        new SqlParameter("@period", period),
                                        new SqlParameter("@Nature", Nature),
                                        new SqlParameter("@CallType", CallType),
                                           new SqlParameter("@Formno", Formno.ToString()),
                                  new SqlParameter("@year", HandlerCommon.Finyear.ToString())
                                    }
                    });
                }
            }
        }

        /// <summary>
        /// Loads rows for mismatch handling into tempdb.dbo.tblTDSTCSjson, stamping each one with
        /// codeno, period, Nature and the suggestion flag. dt must have ctin and Amount columns and
        /// must not already contain the four stamped columns.
        /// </summary>
        public void tempBulkmismatch(DataTable dt, string Nature, string Sugestflag)
        {

            using (SqlConnection con1 = new SqlConnection(conn))
            {
                con1.Open();
                // The tempMismatch call passes only codeno, so any clearing it does is not limited
                // to one period or Nature.
                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_TDS_TCS_json", con1)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = {
                                        new SqlParameter("@QryTyp", "tempMismatch"),
                                        new SqlParameter("@codeno", HandlerCommon.codeno),
                                    }
                });
            }
            dt.Columns.AddRange(
                 new DataColumn[] {
                    new DataColumn("codeno"),
                    new DataColumn("period"), 
                    new DataColumn("Nature"),
                     new DataColumn("Sugestflag")
                    
                 }
            );

            dt.AcceptChanges();
            dt.Columns["codeno"].Expression = "'" + HandlerCommon.codeno + "'";
            dt.Columns["period"].Expression = period.ToString();
            dt.Columns["Nature"].Expression = "'" + Nature + "'";
            dt.Columns["Sugestflag"].Expression = "'" + Sugestflag + "'";
            dt.AcceptChanges();


            using (SqlBulkCopy sbc = new SqlBulkCopy(conn))
            {
                sbc.ColumnMappings.Add("codeno", "codeno");
                sbc.ColumnMappings.Add("period", "period");
                sbc.ColumnMappings.Add("ctin", "ctin");
                sbc.ColumnMappings.Add("Amount", "Amount");
                sbc.ColumnMappings.Add("Nature", "Nature");
                sbc.ColumnMappings.Add("Sugestflag", "Sugestflag");

                // A three-part name puts the rows in tempdb, where the procedures can read them
                // without a permanent table.
                sbc.DestinationTableName = "tempdb.dbo.tblTDSTCSjson";
                sbc.BulkCopyTimeout = 1000;
                sbc.WriteToServer(dt);
                sbc.Close();
            }
        }

        /// <summary>
        /// Runs a logging or lookup query type on the TDS/TCS procedure for the current period and
        /// form and returns its first result set. A call that yields no tables throws at Tables[0].
        /// </summary>
        public DataTable ApiLog(string QryTyp, string CallType)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@QryTyp", QryTyp));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
            param.Add(new SqlParameter("@CallType", CallType));

            return data.FillDataset("usp_gst_TDS_TCS_json", CommandType.StoredProcedure, param.ToArray()).Tables[0];
        }
        /// <summary>
        /// Reads import mismatches from usp_gst_TDS_TCS_Import and names the first two result sets
        /// "New" and "MODIFY" so callers can fetch them by name. The procedure must return at least
        /// two tables.
        /// </summary>
        public DataSet ImportMismatch( string Nature)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@QryTyp", "Mismatch"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Nature", Nature));

            DataSet dsinsert = data.FillDataset("usp_gst_TDS_TCS_Import", CommandType.StoredProcedure, param.ToArray());
            dsinsert.Tables[0].TableName = "New";
            dsinsert.Tables[1].TableName = "MODIFY";
            return dsinsert;
        }

        /// <summary>
        /// Stamps codeno, period and Nature onto the caller's rows and bulk-copies them into
        /// tempdb.dbo.tblTDSTCSImport. No delete runs first. dt must supply ctin and Sugestflag.
        /// </summary>
        public void ImportBulkmismatch(DataTable dt, string Nature)
        {
             dt.Columns.AddRange(
             new DataColumn[] {
                new DataColumn("codeno"),
                new DataColumn("period"), new DataColumn("Nature") }            
                 );

            dt.AcceptChanges();
            dt.Columns["codeno"].Expression = "'" + HandlerCommon.codeno + "'";
            dt.Columns["period"].Expression = period.ToString();
            dt.Columns["Nature"].Expression = "'" + Nature + "'";
            dt.AcceptChanges();

            using (SqlBulkCopy sbc = new SqlBulkCopy(conn))
            {
                sbc.ColumnMappings.Add("codeno", "codeno");
                sbc.ColumnMappings.Add("period", "period");
                sbc.ColumnMappings.Add("ctin", "ctin");
                sbc.ColumnMappings.Add("Nature", "Nature");
                sbc.ColumnMappings.Add("Sugestflag", "Sugestflag");
                sbc.DestinationTableName = "tempdb.dbo.tblTDSTCSImport";
                sbc.BulkCopyTimeout = 1000;
                sbc.WriteToServer(dt);
                sbc.Close();
            }
        }

        /// <summary>
        /// Applies the import mismatch choices for this period and Nature through the setMismatch
        /// query type. It returns nothing, so failures show up only as exceptions.
        /// </summary>
        public void ImportSetmismatch(string Nature)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@QryTyp", "setMismatch"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Nature", Nature));

            data.ExecuteNonQuery("usp_gst_TDS_TCS_Import", CommandType.StoredProcedure, param.ToArray());
        }

        /// <summary>
        /// Returns every result set of the comparison for this period and form without renaming, so
        /// callers must index tables by position.
        /// </summary>
        public DataSet Compare()
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "compare"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
           
            return data.FillDataset("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());
        }
        /// <summary>
        /// Clears the stored GSTR data for the current codeno, period and form through the
        /// ClearGSTR query type.
        /// </summary>
        public void ClearGSTR()
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "ClearGSTR"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
            
            data.ExecuteNonQuery("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());

        }




        /// <summary>
        /// Fetches the period's data for this form and names the first result set "info". Any
        /// further tables keep their default names.
        /// </summary>
        public DataSet CM_Select()
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "select"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
          
            DataSet dsinfo = data.FillDataset("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());
            dsinfo.Tables[0].TableName = "info";
            return dsinfo;
        }

        /// <summary>
        /// Same query type as ImportMismatch but on usp_gst_TCS_TDS and limited by Formno as well.
        /// It expects three result sets, named "New", "MODIFY" and "OK".
        /// </summary>
        public DataSet CM_Mismatch(string Nature)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "Mismatch"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
            param.Add(new SqlParameter("@Nature", Nature));

            DataSet dsinsert = data.FillDataset("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());
            dsinsert.Tables[0].TableName = "New";
            dsinsert.Tables[1].TableName = "MODIFY";
            dsinsert.Tables[2].TableName = "OK";
            return dsinsert;
        }
        /// <summary>
        /// Sends the chosen action and suggestion flag for one Nature to the UpdateMismatch query
        /// type. It returns the fixed text "Succes" whenever no exception is raised, so the result
        /// says nothing about what the procedure changed.
        /// </summary>
        public string CM_UpdateMismatch(string Nature, string Sugestflag, string action)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "UpdateMismatch"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
            param.Add(new SqlParameter("@Nature", Nature));
            param.Add(new SqlParameter("@action", action));
            param.Add(new SqlParameter("@Sugestflag", Sugestflag));
            data.ExecuteNonQuery("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());
            return "Succes";
        }
        /// <summary>
        /// Unlike the other mismatch calls, takes Nature from HandlerCommon.nvc["Nature"] instead
        /// of a parameter, so that entry must be present. The fixed "Succes" is returned whenever
        /// the call does not throw.
        /// </summary>
        public string CM_DirectAccept()
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST,HandlerCommon.Finyear);

            List<SqlParameter> param = new List<SqlParameter>();

            param.Add(new SqlParameter("@QryTyp", "DirectAccept"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@period", period));
            param.Add(new SqlParameter("@Formno", Formno));
            param.Add(new SqlParameter("@Nature", HandlerCommon.nvc["Nature"].ToString()));
            data.ExecuteNonQuery("usp_gst_TCS_TDS", CommandType.StoredProcedure, param.ToArray());
            return "Succes";
        }

        /// <summary>
        /// Uses the form number passed in instead of the instance's Formno and sends no period, so
        /// the Perpare_Bulk step works on codeno and form alone.
        /// </summary>
        public DataSet Perpare_Bulk(string _Formno)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);
            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@QryTyp", "Perpare_Bulk"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno)); 
            param.Add(new SqlParameter("@Formno", _Formno));
            return data.FillDataset("usp_gst_TDS_TCS_json", CommandType.StoredProcedure, param.ToArray());

        }

        /// <summary>
        /// Companion to Perpare_Bulk with the same parameters, sending the After_Bulk query type
        /// and returning every result set the procedure yields.
        /// </summary>
        public DataSet After_Bulk(string _Formno)
        {
            dataConnSQL data = new dataConnSQL(sSoftwares.SOFTWARE_GST, HandlerCommon.Finyear);
            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@QryTyp", "After_Bulk"));
            param.Add(new SqlParameter("@codeno", HandlerCommon.codeno));
            param.Add(new SqlParameter("@Formno", _Formno));
            return data.FillDataset("usp_gst_TDS_TCS_json", CommandType.StoredProcedure, param.ToArray());

        }

        /// <summary>
        /// The empty "record" table only stands until the procedure result is assigned over it. The
        /// Annul query type is keyed by codeno and Finyear, with no period or form.
        /// </summary>
        public DataTable G2XAload()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection cn = new SqlConnection(conn))
            {
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_GSTR2XAnnul", cn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                        {
                            new SqlParameter("@codeno", HandlerCommon.codeno),
                            new SqlParameter("@qrytyp", "Annul"),
                            new SqlParameter("@Year", HandlerCommon.Finyear)
                        }
                }));
            }
            return dt;
        }

        /// <summary>
        /// Same call as G2XAload but with the Consolidate query type, returning the procedure's
        /// table for codeno and Finyear.
        /// </summary>
        public DataTable G2XConsolidate()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection cn = new SqlConnection(conn))
            {
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_GSTR2XAnnul", cn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                        {
                            new SqlParameter("@codeno", HandlerCommon.codeno),
                            new SqlParameter("@qrytyp", "Consolidate"),
                            new SqlParameter("@Year", HandlerCommon.Finyear)
                        }
                }));
            }
            return dt;
        }


        /// <summary>
        /// Nested plain data holder with public fields: party and amount values, tax split (iamt,
        /// camt, samt), supply and return figures, plus the o-prefixed fields, fp and source/status
        /// text. No method in this class reads or fills it.
        /// </summary>
        public class baseObject
        {

            public int autoid;
            public int period;
            public string ctin;
            public string cname;
            public string cstate;
            public string dddate;
            public string ddno;
            /// <summary>
            /// True when the tax amounts were entered by hand rather than computed.
            /// </summary>
            public bool tax_manually;
            public decimal amt;
            public decimal supR;
            public decimal retsupR;
            public decimal supU;
            public decimal retsupU;

            public decimal rate;
            public decimal iamt;
            public decimal camt;
            public decimal samt;

            public int operiod;
            public string octin;
            public decimal oamt;
            public string fp;
            public string ofp;
            public string inv_src;
            public string inv_status;

        }
    }
}
