/*
 * Reads and writes e-invoice records for the current company, whose code
 * Handler.HandlerCommon.codeno is passed as @codeno to the statements and procedures here. Most
 * methods open a short-lived connection from CtrlComman.CIconn and run either one SQL statement or
 * a usp_EInvoice_Detail call, where @QryTyp picks the action. They return a DataTable, a DataSet
 * or an affected-row count. The auto-invoice methods use a second database through
 * usp_co_autoInvoice, where a numeric @qrytype picks the action. Import flows first stage rows in
 * tempdb tables with SqlBulkCopy and then run a step that works on the staged rows, so the copy
 * must finish first. tempdbBulkInsert retries once after trimming over-long varchar values, and
 * otherwise reports which column was too long.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Data;
using System.Data.SqlClient;
using GSTExtLib;
using System.Web;
using Newtonsoft.Json.Linq;
using GstHandler.Controller.EInvoice;
using Handler;
using EvraNia.CommFunctions;
using Sql = GSTExtLib.Sql;

namespace GstHandler.Repository 
{
    /// <summary>
    /// Each method builds its own connection inside a using block, so no connection or command is
    /// kept between calls. The company code is read from the shared Handler.HandlerCommon.codeno at
    /// the time of each call.
    /// </summary>
    public class repEInvoice : EICommon
    {
        public DataSet EIDashboard()
        {
            DataSet ds = new DataSet();
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Dashboard", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };
                
                // The procedure's "load" mode returns the dashboard data for this company.
                cmd.Parameters.AddWithValue("@QryTyp", "load");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                ds = Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                // The first result set is renamed so callers can find it by name; if the procedure
                // returns no result set, Tables[0] throws.
                ds.Tables[0].TableName = "ddlYear";
            }

            return ds;
        }

        /// <summary>
        /// Inserts one e-invoice record built from obj and returns the count from the last
        /// statement run. That is the insert count, or, for types CRN and DBN, the count from the
        /// note update that follows.
        /// </summary>
        public int InsertEinvoice(GDObject obj)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"Insert into tbl_EInvoice_Detail(codeno,inum,period,supply_type,Typ,Irn,AckNo,AckDt,SignedInvoice,SignedQRCode,Status)
                                                        values(@codeno,@inum,@period,@supply_type,@Typ,@Irn,@AckNo,@AckDt,@SignedInvoice,@SignedQRCode,@Status)", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@inum", obj.inum);
                cmd.Parameters.AddWithValue("@period", obj.period);
                cmd.Parameters.AddWithValue("@supply_type", obj.supply_type);
                cmd.Parameters.AddWithValue("@Typ", obj.Typ);
                cmd.Parameters.AddWithValue("@Irn", obj.Irn);
                cmd.Parameters.AddWithValue("@AckNo", obj.AckNo);
                cmd.Parameters.AddWithValue("@AckDt", obj.AckDt);
                cmd.Parameters.AddWithValue("@SignedInvoice", obj.SignedInvoice);
                cmd.Parameters.AddWithValue("@SignedQRCode", obj.SignedQRCode);
                cmd.Parameters.AddWithValue("@Status", obj.Status);
                result = Sql.SqlManager.ExecuteNonQuery(cmd);
                conn.Close();

                // For CRN and DBN, the matching row in tbl_gst_invoicedcnote is set to nt_status
                // 'I' only when a joined detail row with Status 'ACT' exists. The insert above
                // supplies that row when obj.Status is 'ACT'. The join matches on note number,
                // codeno and period, so the insert must run first.
                if (obj.Typ == "CRN" || obj.Typ == "DBN")
                {
                    // The same SqlConnection is reopened after the Close above; the using block
                    // disposes of it once both statements are done.
                    conn.Open();

                    SqlCommand cmd1 = new SqlCommand(@"update A set nt_status='I' from tbl_gst_invoicedcnote  A inner join tbl_EInvoice_Detail B on (a.nt_num=b.inum and a.codeno=b.codeno and a.period=b.period) " +
                                                    @" where A.codeno=@codeno and A.period=@period and A.supply_type=@supply_type and B.status='ACT' and A.Nt_num=@inum ", conn);

                    cmd1.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                    cmd1.Parameters.AddWithValue("@inum", obj.inum);
                    cmd1.Parameters.AddWithValue("@period", obj.period);
                    cmd1.Parameters.AddWithValue("@supply_type", obj.supply_type);

                    result = Sql.SqlManager.ExecuteNonQuery(cmd1);
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Marks this company's rows with the given IRN as cancelled (Status 'CNL') and records the
        /// cancel date, reason code and remark. Returns the number of rows changed, so 0 means no
        /// IRN matched.
        /// </summary>
        public int CancelEinvoice(CDObject obj)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"Update tbl_EInvoice_Detail 
                                        set CancelDate=@CancelDate
                                            ,CnlRsn=@CnlRsn
                                            ,CnlRem=@CnlRem
                                            ,Status='CNL'
                                Where codeno=@codeno and Irn=@Irn", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Irn", obj.EICancel.Irn);
                cmd.Parameters.AddWithValue("@CnlRsn", obj.EICancel.CnlRsn);
                cmd.Parameters.AddWithValue("@CnlRem", obj.EICancel.CnlRem);
                cmd.Parameters.AddWithValue("@CancelDate", obj.CancelDate);

                result = Sql.SqlManager.ExecuteNonQuery(cmd);
                conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Sets isPrint=1 on this company's rows with the given IRN and returns the affected-row
        /// count.
        /// </summary>
        public int UpdatePrintFlag(string Irn)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"Update tbl_EInvoice_Detail set isPrint=1 Where codeno=@codeno and Irn=@Irn", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Irn", Irn);

                result = Sql.SqlManager.ExecuteNonQuery(cmd);
                conn.Close();
            }

            return result;
        }

        /// <summary>
        /// Copies the values under the keys UserID, Password, APIUserID and APIPassword from JO
        /// into the company's row of syn_cd_tbl_gst_pinfo. Returns the number of rows updated,
        /// which is 0 when the company has no row.
        /// </summary>
        public int SaveIDPass(JObject JO)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("UPDATE syn_cd_tbl_gst_pinfo SET EIUserId=@EIUserId,EIPassword=@EIPassword,EIApiUser=@EIApiUser,EIApiPassword=@EIApiPassword " +
                                                        "WHERE Codeno=@codeno", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@EIUserId", Handler.HandlerCommon.JOVal(JO, "UserID", false));
                cmd.Parameters.AddWithValue("@EIPassword", Handler.HandlerCommon.JOVal(JO, "Password", false));
                cmd.Parameters.AddWithValue("@EIApiUser", Handler.HandlerCommon.JOVal(JO, "APIUserID", false));
                cmd.Parameters.AddWithValue("@EIApiPassword", Handler.HandlerCommon.JOVal(JO, "APIPassword", false));

                result = Sql.SqlManager.ExecuteNonQuery(cmd);
                conn.Close();
            }

            return result;
        }

        public void SetSetting(string Field, string value)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                // A column name can't be sent as a SQL parameter, so it is wrapped in brackets
                // with each ']' doubled to keep it a single identifier: "a]b" becomes "[a]]b]". A
                // null Field is treated as an empty string.
                string safeField = "[" + (Field ?? "").Replace("]", "]]") + "]";

                // Only the column name is built into the text; the value itself goes in as @value
                // and the company as @codeno.
                Sql.SqlManager.ExecuteNonQuery(new SqlCommand("Update syn_cd_tbl_CI_Settings set " + safeField + " =@value Where  codeno=@codeno", conn)
                {
                    CommandType = CommandType.Text,
                    Parameters = { new SqlParameter("@value", value), new SqlParameter("@codeno", Handler.HandlerCommon.codeno) }
                });

                conn.Close();
            }
        }

        /// <summary>
        /// Returns how many of this company's rows already carry the given IRN or the given AckNo,
        /// so any result above 0 means one of them is taken.
        /// </summary>
        public int CheckDuplicateIRN(string IRN, string AckNo)
        {
            int i = 0;
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand(@"SELECT COUNT(Id) FROM tbl_EInvoice_Detail 
                                WHERE Codeno=@codeno and (Irn=@Irn OR AckNo=@AckNo) ", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Irn", IRN);
                cmd.Parameters.AddWithValue("@AckNo", AckNo);
                // COUNT always yields one row, so ExecuteScalar returns a number that
                // Convert.ToInt32 turns into the int result.
                i = Convert.ToInt32(cmd.ExecuteScalar());
            }

            return i;
        }

        /// <summary>
        /// Lists documents from vw_EInvoice_Generate that have no detail row, or one with an empty
        /// Status, and whose idt is more than 48 hours before the server's current time. SNo
        /// numbers the rows in Typ, invid order.
        /// </summary>
        public DataTable GetBillOldNotGenerate()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                // set dateformat dmy makes the session read date strings as day-month-year for the
                // rest of this batch. A missing detail row gives a NULL Status, which ISNULL turns
                // into '' so it passes the same test as an empty status. DATEDIFF(HOUR) counts
                // hour boundaries crossed, so a result of 49 is included and 48 is not.
                SqlCommand cmd = new SqlCommand(@"set dateformat dmy;SELECT ROW_NUMBER() OVER(order BY a.Typ,a.invid) AS SNo,a.* 
                                    FROM [dbo].[vw_EInvoice_Generate] AS a 
                                    LEFT OUTER JOIN
                                    tbl_EInvoice_Detail AS b
                                    ON b.codeno = a.Codeno AND b.inum = a.No AND b.Typ = a.Typ
                                    WHERE a.Codeno=@codeno AND ISNULL(b.Status,'') = '' 
                                        AND DATEDIFF(HOUR, a.idt,GETDATE()) > 48 
                                order BY a.Typ,a.invid", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                // Allows 180 seconds instead of the default 30, since this join scans the whole
                // view for the company.
                cmd.CommandTimeout = 180;

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }
            return dt;
        }

        /// <summary>
        /// Returns one document as two result sets in a single round trip. Table 0 holds the header
        /// rows from vw_EInvoice_Generate and table 1 holds the items from
        /// vw_EInvoice_GenerateItems, both filtered by the same four parameters.
        /// </summary>
        public DataSet GetSingelBill(int invid, int period, string Typ)
        {
            DataSet ds = new DataSet();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                string query = @"set dateformat dmy;SELECT ROW_NUMBER() OVER(order BY Typ,invid) AS SNo,* 
                                    FROM [dbo].[vw_EInvoice_Generate] 
                                    WHERE codeno=@codeno and invid=@invid and period=@period and Typ=@Typ
                                order BY Typ,invid;";

                string query1 = @"SELECT ROW_NUMBER() OVER(order BY Typ,invid) AS SNo,* 
                                    FROM [dbo].[vw_EInvoice_GenerateItems] 
                                    WHERE codeno=@codeno and invid=@invid and period=@period and Typ=@Typ
                                order BY Typ,invid";

                // The first query ends with a semicolon, so joining the two strings makes a valid
                // two-statement batch. The set dateformat at its start applies to both statements.
                SqlCommand cmd = new SqlCommand(query + query1, conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@invid", invid);
                cmd.Parameters.AddWithValue("@period", period);
                cmd.Parameters.AddWithValue("@Typ", Typ);

                ds = Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
            }
            return ds;
        }

        /// <summary>
        /// Runs the Report mode of usp_EInvoice_Detail. The dates are passed as strings, so the
        /// procedure decides how they are parsed.
        /// </summary>
        public DataTable GetReport(string fromDate , string toDate , string isfor)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                    {
                        CommandType = CommandType.StoredProcedure                        
                    };
                
                cmd.Parameters.AddWithValue("@QryTyp", "Report");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@fromDate", fromDate);
                cmd.Parameters.AddWithValue("@toDate", toDate);
                cmd.Parameters.AddWithValue("@isfor", isfor);
                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }
            return dt;
        }

        /// <summary>
        /// Fetches the stored e-invoice rows for one document number, period and type, limited to
        /// supply_type 'out'; an empty table means none has been recorded.
        /// </summary>
        public DataTable GetEInvoiceDetail(string inum, int period, string Typ)
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand(@"SELECT * FROM tbl_EInvoice_Detail WHERE codeno=@codeno AND inum=@inum AND period=@period AND supply_type='out' AND Typ=@Typ", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@inum", inum);
                cmd.Parameters.AddWithValue("@period", period);
                cmd.Parameters.AddWithValue("@Typ", Typ);

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        /// <summary>
        /// The tempstru mode returns the import template as a DataSet, with tables left under their
        /// default names.
        /// </summary>
        public DataSet GetImportStru()
        {
            DataSet ds = new DataSet();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure                        
                };
                
                cmd.Parameters.AddWithValue("@QryTyp", "tempstru");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                ds = Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
            }

            return ds;
        }

        public DataSet GetImportMisMatch()
        {
            DataSet ds = new DataSet();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@QryTyp", "Mismatch");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                ds = Sql.SqlManager.GetDataSet(new SqlDataAdapter(cmd));
                // The procedure must return at least three result sets, which are named New,
                // Edited and Missing in that order; with fewer sets the indexer throws.
                ds.Tables[0].TableName = "New";
                ds.Tables[1].TableName = "Edited";
                ds.Tables[2].TableName = "Missing";
            }

            return ds;
        }

        /// <summary>
        /// Stages the caller's flagged rows in tempdb.dbo.trans_EI_bill_Flag_tmp and then runs the
        /// UpdateFlag mode, which must come after the copy. dt is changed in place and must not
        /// already have a codeno column, or AddRange throws. It must also contain period, Typ, No,
        /// Dt, ctin and Sugestflag for the mappings below.
        /// </summary>
        public void UpdateMisMatchFlag(DataTable dt)
        {
            dt.Columns.AddRange(new DataColumn[] { new DataColumn("codeno") });
            dt.AcceptChanges();
            // An expression column holding a quoted literal gives every row the same value: for
            // company 42 the expression is '42' and each row reads "42".
            dt.Columns["codeno"].Expression = "'" + Handler.HandlerCommon.codeno.ToString() + "'";
            dt.AcceptChanges();

            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CtrlComman.CIconn))
            {
                bulkCopy.ColumnMappings.Add("codeno", "codeno");
                bulkCopy.ColumnMappings.Add("period", "period");
                bulkCopy.ColumnMappings.Add("Typ", "Typ");
                bulkCopy.ColumnMappings.Add("No", "No");
                bulkCopy.ColumnMappings.Add("Dt", "Dt");
                bulkCopy.ColumnMappings.Add("ctin", "ctin");
                bulkCopy.ColumnMappings.Add("Sugestflag", "Sugestflag");
                // Only the seven mapped columns are copied, and any other columns in dt are
                // ignored. The 1000-second timeout covers large imports.
                bulkCopy.DestinationTableName = "tempdb.dbo.trans_EI_bill_Flag_tmp";
                bulkCopy.BulkCopyTimeout = 1000;
                bulkCopy.WriteToServer(dt);
                bulkCopy.Close();
            }

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();
                Sql.SqlManager.ExecuteNonQuery(new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "UpdateFlag"),new SqlParameter("@codeno", Handler.HandlerCommon.codeno) }
                });
            }
                

        }

        /// <summary>
        /// Runs the SetMismatch mode for this company; nothing is returned.
        /// </summary>
        public void Setmismatch()
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                Sql.SqlManager.ExecuteNonQuery(new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters = { new SqlParameter("@QryTyp", "SetMismatch"), new SqlParameter("@codeno", Handler.HandlerCommon.codeno) }
                });
            }
        }


        public DataTable GetImportIrnStru()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The tempEIstru mode returns the IRN import template as a single table.
                cmd.Parameters.AddWithValue("@QryTyp", "tempEIstru");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        public DataTable GetImportIrnSet()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The SetEIIRN mode returns its first result set as a table.
                cmd.Parameters.AddWithValue("@QryTyp", "SetEIIRN");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        /// <summary>
        /// Lists documents whose inv_status is 'IME', together with any IRN, acknowledgement number
        /// and date from the matching detail row. The left join keeps documents that have no detail
        /// row and leaves those three columns null.
        /// </summary>
        public DataTable GetEIChangedList()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand(@"set dateformat dmy;SELECT ROW_NUMBER() OVER(ORDER BY a.Typ,a.invid) AS sr,a.invid,a.Typ,a.NO,a.Dt,a.ctin,a.cname,b.Irn,b.AckNo,b.AckDt,a.period  
                                    FROM [dbo].[vw_EInvoice_Generate] AS a 
                                    LEFT OUTER JOIN
                                    tbl_EInvoice_Detail AS b
                                    ON b.codeno = a.Codeno AND b.inum = a.No AND b.Typ = a.Typ
                                    WHERE  ISNULL(a.inv_status,'')='IME' AND a.Codeno=@codeno                                 
                                order BY a.Typ,a.invid", conn);

                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        /// <summary>
        /// Runs whichever usp_EInvoice_Detail mode QryTyp names and returns its first table.
        /// </summary>
        public DataTable GetSPDetail(string QryTyp)
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@QryTyp", QryTyp);
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);

                // @logoprint is sent, as 1, only when BrineVik/logoprint.txt exists under the web
                // application's root; otherwise the parameter is left out. MapPath goes through
                // HttpContext.Current, so this method must run inside a web request.
                if (File.Exists(HttpContext.Current.Server.MapPath("~/BrineVik/logoprint.txt")))
                {
                    cmd.Parameters.AddWithValue("@logoprint", 1);
                }

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        public DataTable GetSPDetailV2(string QryTyp)
        {
            DataTable dt = new DataTable();

            EvraNia.Function.GF gf = new EvraNia.Function.GF();
            DataSet ds = (DataSet)gf.ExecuteSP(EvraNia.Function.GF.RetType.DataSet
                , "usp_EInvoice_Detail"
                , "@QryTyp~@codeno"
                , new object[] { System.Data.DbType.String, QryTyp, 0, System.Data.DbType.String, Handler.HandlerCommon.codeno, 0 }
            );

            dt = ds.Tables[0];

            return dt;
        }

        /// <summary>
        /// Reads auto-invoice rows from a separate database, using mode 0 of usp_co_autoInvoice.
        /// That database's connection string comes from GetDatabaseString for SOFTWARE_ID_PRO_QSYS.
        /// </summary>
        public DataTable LoadAutoInvoice()
        {            
            DataTable dt = new DataTable();

            using ( SqlConnection conn =  new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS)))
            {
                DataSet ds = new DataSet();
                SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@qrytype", 0);
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);                
                // invoiceFlag, supplytype and BillWary are read from Handler.HandlerCommon.nvc.
                // Each key must be present with a value, or this ToString call throws.
                cmd.Parameters.AddWithValue("@invoiceFlag", Handler.HandlerCommon.nvc["invoiceFlag"].ToString());
                cmd.Parameters.AddWithValue("@supply_type",Handler.HandlerCommon.nvc["supplytype"].ToString());
                cmd.Parameters.AddWithValue("@BillWary", Handler.HandlerCommon.nvc["BillWary"].ToString());

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        public DataTable GetPortalMismatch()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                DataSet ds = new DataSet();
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn) { CommandType = CommandType.StoredProcedure };
                // The PortalMismatch mode returns the rows to show as a single table.
                cmd.Parameters.AddWithValue("@QryTyp", "PortalMismatch");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        /// <summary>
        /// Passes the current Finyear along with codeno to the DeleteOtherYearBill mode; nothing is
        /// returned.
        /// </summary>
        public void SetDeleteOtherYearBill()
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@QryTyp", "DeleteOtherYearBill");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Finyear", Handler.HandlerCommon.Finyear);

                cmd.ExecuteNonQuery();
               
                conn.Close();
            }
        }

        public void SetPortalMismatch()
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn) { CommandType = CommandType.StoredProcedure };
                // Runs the PortalSetMismatch mode for this company with no result read back.
                cmd.Parameters.AddWithValue("@QryTyp", "PortalSetMismatch");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);

                cmd.ExecuteNonQuery();

                conn.Close();
            }
        }

        /// <summary>
        /// Saves auto-invoice numbering settings through mode 1 of usp_co_autoInvoice. Every
        /// property read from jo must exist: jo.Property returns null for a missing name, and
        /// reading .Value then throws.
        /// </summary>
        public void SaveAutoInvoice(JObject jo)
        {
            using (SqlConnection conn = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS)))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@qrytype", 1);
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);                
                cmd.Parameters.AddWithValue("@invoiceFlag", jo.Property("invoiceFlag").Value.ToString());
                cmd.Parameters.AddWithValue("@includedept", jo.Property("includedept").Value.ToString());
                cmd.Parameters.AddWithValue("@sepSeriesdept", jo.Property("sepSeriesdept").Value.ToString());
                cmd.Parameters.AddWithValue("@departments", jo.Property("departments").Value.ToString());
                cmd.Parameters.AddWithValue("@deptShort", jo.Property("deptShort").Value.ToString());
                cmd.Parameters.AddWithValue("@includeyear", jo.Property("includeyear").Value.ToString());
                cmd.Parameters.AddWithValue("@includemonth", jo.Property("includemonth").Value.ToString());
                cmd.Parameters.AddWithValue("@repeatFlag", jo.Property("repeatFlag").Value.ToString());
                // An empty startBillNo is passed as null rather than "". A SqlParameter whose
                // Value is null (not DBNull) is not sent, so the procedure treats @startBillNo as
                // not supplied.
                cmd.Parameters.AddWithValue("@startBillNo", jo.Property("startBillNo").Value.ToString() == "" ? null : jo.Property("startBillNo").Value.ToString());
                cmd.Parameters.AddWithValue("@separator", jo.Property("separator").Value.ToString());
                cmd.Parameters.AddWithValue("@invoiceType", jo.Property("invoiceType").Value.ToString());
                cmd.Parameters.AddWithValue("@supply_type", jo.Property("supply_type").Value.ToString());
                cmd.Parameters.AddWithValue("@prefix", jo.Property("prefix").Value.ToString());
                cmd.Parameters.AddWithValue("@BillWary", jo.Property("BillWary").Value.ToString());

                cmd.ExecuteNonQuery();
            }
                
        }

        /// <summary>
        /// Mode 4 returns one value. The first column of the first row becomes the string, and no
        /// row or a NULL gives "" through Convert.ToString.
        /// </summary>
        public string LoadAutoSetting()
        {
            string result = "";

            using (SqlConnection conn = new SqlConnection(new EvraNia.Function.Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS)))
            {
                conn.Open();

                SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", conn) { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@qrytype", 4);
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                cmd.Parameters.AddWithValue("@Year", Handler.HandlerCommon.Finyear);                
                // Here the invoice flag comes from the nvc key "type" and the year from Finyear; a
                // missing key makes ToString throw.
                cmd.Parameters.AddWithValue("@invoiceFlag", Handler.HandlerCommon.nvc["type"].ToString());
                cmd.Parameters.AddWithValue("@supply_type", Handler.HandlerCommon.nvc["supplytype"].ToString());

                result = Convert.ToString(cmd.ExecuteScalar());
            }

            return result;
        }

        public DataTable deltempEIdata()
        {
            DataTable dt = new DataTable();

            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                SqlCommand cmd = new SqlCommand("usp_EInvoice_Detail", conn)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // The deltempEIdata mode runs for this company, and its first result set is
                // returned as a table.
                cmd.Parameters.AddWithValue("@QryTyp", "deltempEIdata");
                cmd.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);

                dt = Sql.SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }

            return dt;
        }

        /// <summary>
        /// Stages an import in tempdb. Bill rows go to trans_EI_bill and item rows to
        /// trans_EI_bill_item, and then each staged header's totals are overwritten with the sums
        /// of its items. Nothing happens unless both tables have rows. The loop normally runs once;
        /// on the first "invalid column length" error it trims over-long varchar values and runs
        /// again, and on a second such error it throws with the column name.
        /// </summary>
        public void tempdbBulkInsert(DataTable bill, DataTable billitem)
        {
            // Flag records that the single trim-and-retry has been used. billDone stops the bill
            // rows being copied a second time when the retry follows a failure in the item copy or
            // the update.
            bool Flag = false;
            bool billDone = false;
            // TableName, dtTemp and ColumnMapping are set before each step so the catch block
            // knows which table and columns were being copied.
            string TableName = "";
            DataTable dtTemp = new DataTable();
            Dictionary<string, string> ColumnMapping = new Dictionary<string, string>();

            while (true)
            {
                try
                {
                    if (bill.Rows.Count > 0 && billitem.Rows.Count > 0)
                    {
                        TableName = "tempdb.dbo.trans_EI_bill";
                        dtTemp = bill;
                        ColumnMapping = new Dictionary<string, string>();

                        #region Copying Data to Temp Table
                        // The using statement is the body of this if, so after a successful bill
                        // copy a retry skips straight to the items.
                        if (!billDone)
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CtrlComman.CIconn))
                        {
                            foreach (DataColumn dc in bill.Columns)
                            {
                                // Columns are mapped by identical name, so the destination needs a
                                // column for each column of bill. ColumnMapping keeps the same
                                // names for the colid lookup in the catch block.
                                ColumnMapping.Add(dc.ColumnName, dc.ColumnName);
                                bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                            }
                            bulkCopy.DestinationTableName = "tempdb.dbo.trans_EI_bill";
                            bulkCopy.BulkCopyTimeout = 1000;
                            bulkCopy.WriteToServer(bill);
                            billDone = true;
                            bulkCopy.Close();
                        }
                        #endregion

                        // From here on, errors are attributed to the item table, including errors
                        // raised by the update below.
                        TableName = "tempdb.dbo.trans_EI_bill_item";
                        dtTemp = billitem;
                        ColumnMapping = new Dictionary<string, string>();

                        #region Copying Data to Temp Table
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(CtrlComman.CIconn))
                        {
                            foreach (DataColumn dc in billitem.Columns)
                            {
                                ColumnMapping.Add(dc.ColumnName, dc.ColumnName);
                                bulkCopy.ColumnMappings.Add(dc.ColumnName, dc.ColumnName);
                            }
                            bulkCopy.DestinationTableName = "tempdb.dbo.trans_EI_bill_item";
                            bulkCopy.BulkCopyTimeout = 1000;
                            bulkCopy.WriteToServer(billitem);
                            bulkCopy.Close();
                        }
                        #endregion

                        using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
                        {
                            conn.Open();
                            // For each codeno, invid and typ, the item amounts AssAmt, IgstAmt,
                            // CgstAmt, SgstAmt and CesAmt are summed into the header's txval,
                            // iamt, camt, samt and csamt. The '--' before inv.val starts a SQL
                            // line comment that the \r\n ends, so val is not updated even though
                            // the subquery computes it. For example, two items with AssAmt 100 and
                            // 50 set that invoice's txval to 150.
                            SqlCommand cmdST1 = new SqlCommand("UPDATE inv SET inv.txval = itm.txval, inv.iamt = itm.iamt, inv.camt = itm.camt, inv.samt = itm.samt, inv.csamt = itm.csamt--, inv.val = itm.val\r\n" +
                                                    "	                                FROM " +
                                                    "	                                (" +
                                                    "	                                    SELECT i.codeno, i.invid,typ, SUM(AssAmt) as txval,sum(IgstAmt) as iamt,sum(CgstAmt) as camt,sum(SgstAmt) as samt,sum(CesAmt) as csamt,sum(TotItemVal) AS val" +
                                                    "		                                    FROM tempdb.dbo.trans_EI_bill_item i " +
                                                    "		                                    WHERE i.codeno=@codeno" +
                                                    "		                                    GROUP BY i.codeno, i.invid, i.typ" +                        
                                                    "			                                " +
                                                    "	                                ) as itm" +
                                                    "	                                JOIN " +
                                                    "	                                tempdb.dbo.trans_EI_bill inv ON itm.codeno = inv.codeno AND itm.invId = inv.invid AND itm.typ = inv.typ" +
                                                    "                                    WHERE inv.codeno=@codeno ", conn);
                            cmdST1.Parameters.AddWithValue("@codeno", Handler.HandlerCommon.codeno);
                            cmdST1.ExecuteNonQuery();
                            conn.Close();
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                    // Only the first column-length error gets a trim and retry, because Flag stays
                    // false until then.
                    if (ex.Message.Contains("Received an invalid column length") && !Flag)
                    {
                        #region Get Database and Table name from Table name parameter
                        string DatabaseName = null;
                        string strTable = null;
                        // A three-part name such as tempdb.dbo.trans_EI_bill splits into database
                        // "tempdb" and table "trans_EI_bill", and "tempdb..x" also leaves the
                        // table at index 2. A bare name uses the connection's current database.
                        if (TableName.ToLower().Contains(".dbo.") || TableName.ToLower().Contains(".."))
                        {
                            string[] Split = TableName.Split('.');
                            DatabaseName = Split[0];
                            strTable = Split[2];
                        }
                        else
                        {
                            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
                            {
                                conn.Open();
                                DatabaseName = conn.Database;
                                conn.Close();
                            }
                            strTable = TableName;
                        }
                        #endregion

                        #region Get user table's columns maximum size in Database
                        DataTable dtInformationSchema = new DataTable("INFORMATION_SCHEMA");

                        using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
                        {
                            conn.Open();
                            // INFORMATION_SCHEMA is per database, so the connection switches to
                            // the staging table's database before reading declared lengths. Only
                            // columns of type varchar are fetched, so other types are never
                            // trimmed.
                            conn.ChangeDatabase(DatabaseName);
                            SqlDataAdapter da = new SqlDataAdapter("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS Where TABLE_NAME=@TableName And DATA_TYPE='varchar'", conn);
                            da.SelectCommand.Parameters.AddWithValue("@TableName", strTable);
                            da.Fill(dtInformationSchema);
                            conn.Close();
                        }
                        #endregion

                        #region Fix row that error in datatable
                        //Loop all columns that exist in user's temporary table
                        DataView dv = dtTemp.DefaultView;
                        foreach (DataRow dr in dtInformationSchema.Rows)
                        {
                            string strColumnName = dr["COLUMN_NAME"]?.ToString() ?? "";
                            // Only columns that exist in the DataTable being copied are trimmed.
                            if (dtTemp.Columns.Contains(strColumnName))
                            {
                                int ColumnMaxLen = Convert.ToInt16(dr["CHARACTER_MAXIMUM_LENGTH"]);
                                // The filter keeps rows whose value is longer than the column
                                // allows; for a varchar(10) column named Name it becomes
                                // "LEN(Name) > 10".
                                dv.RowFilter = string.Format("LEN({0}) > {1}", strColumnName, ColumnMaxLen);

                                //Update rows that cause error.
                                while (dv.Count > 0)
                                {
                                    string strValue = dv[0][strColumnName]?.ToString() ?? ""; ;
                                    // A trimmed row no longer matches the filter and drops out of
                                    // the view, so dv[0] moves on to the next long row until none
                                    // are left. For example, a 14-character value in a
                                    // 10-character column keeps its first 10 characters.
                                    strValue = strValue.Substring(0, ColumnMaxLen);
                                    dv[0][strColumnName] = strValue;
                                }
                            }
                        }
                        // Commits the trimmed values as the rows' current state before the copy is
                        // tried again.
                        dtTemp.AcceptChanges();
                        #endregion

                        #region Reborn again
                        // continue restarts the while loop with the same bill and billitem tables,
                        // which now hold the trimmed values.
                        Flag = true;
                        continue;
                        #endregion
                    }
                    else
                    {
                        //If exception is for incorrect length in column, then get column name using ID number
                        if (ex.Message.Contains("Received an invalid column length"))
                        {
                            // SQL Server names the failing column by position after "for colid ",
                            // and the digits up to the next '.' are parsed, so "for colid 3."
                            // gives 3.
                            string strPre1 = "for colid ";
                            int index1 = ex.Message.IndexOf(strPre1);
                            if (index1 != -1)
                            {
                                index1 += strPre1.Length;
                                int index2 = ex.Message.IndexOf(".", index1);
                                string strColumnId = ex.Message.Substring(index1, index2 - index1);
                                int iColumnId = 0;
                                // A failed parse leaves iColumnId at 0, which skips the lookup and
                                // rethrows the original exception.
                                Int32.TryParse(strColumnId, out iColumnId);
                                if (iColumnId > 0)
                                {
                                    string strColumnName = string.Empty;
                                    int iCount = 0;
                                    // The position, counted from 1, is matched against the keys of
                                    // ColumnMapping for the current table; if no key reaches it,
                                    // the column name stays empty.
                                    foreach (string key in ColumnMapping.Keys)
                                    {
                                        iCount++;
                                        if (iCount == iColumnId)
                                        {
                                            strColumnName = key;
                                            break;
                                        }
                                    }
                                    // The new message puts the table and the column on separate
                                    // lines so the caller can see which value is too long.
                                    ex = new Exception(string.Format("Unable to copy data in table using BulkCopy-{0}TableName: {1}{0}ColumnName: {2}.{0}Your data has exceeds maximum allowed length, please correct it and try again.", Environment.NewLine, TableName, strColumnName));
                                }
                            }
                        }
                        // Any other exception, and a column-length error whose column can't be
                        // resolved, is thrown again with its original message.
                        throw ex;
                    }
                }
                // Reached only when the try block finishes without error, since the catch block
                // either continues or throws.
                break;
            }
        }

    }
    
}
