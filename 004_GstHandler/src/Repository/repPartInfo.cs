/*
 * Reads and writes one client's registration, credential, address, bank and related records. The
 * client is always HandlerCommon.codeno, and HandlerCommon.Finyear scopes the year-bound calls.
 * Each read opens its own connection, runs either usp_gst_ginfo (with a @qrytype selector choosing
 * the branch) or an inline SELECT, and returns a DataTable or a single DataRow. SavePermanentInfo
 * is the main write path. It takes a RootPermanentInfo and saves each non-null section in a fixed
 * order across up to four connections, handing addresses to SaveAddresses. Every method reads the
 * client key from shared static state, so it must be set before any call.
 */
using Handler;
using GSTRJson;
using System.Data;
using System.Data.SqlClient;
using System;
using EvraNia;
using System.Collections.Generic;
using EvraNia.Function;
using EvraNia.ClientCreation;
using EvraNia.ClientCreation.ClientCreation;
using GSTExtLib.Sql;
using System.Web;
using Newtonsoft.Json;
using EvraNia.CommFunctions;

namespace GstHandler.Repository
{
    /// <summary>
    /// Inherits CtrlComman, which supplies the conn and CIconn connection strings used below;
    /// SaveAddresses also uses the inherited conn field directly.
    /// </summary>
    public class repPartInfo : CtrlComman
    {

        /// <summary>
        /// Returns the client's stored portal credentials from the usp_gst_ginfo branch GstUidPwd
        /// on the main connection.
        /// </summary>
        public static DataTable GetUidPwd()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();

                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_ginfo", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                {
                    new SqlParameter("@qrytype","GstUidPwd"),
                    new SqlParameter("@codeNo",HandlerCommon.codeno)
                }
                }));
                // SqlManager.GetDataTable hands back its own table, replacing the one made above,
                // so the name "record" is set again on the result.
                dt.TableName = "record";
            }

            return dt;
        }

        /// <summary>
        /// Reads e-way credentials from the CIconn database. A row comes back only when EWayUserId,
        /// EWayPassword and GSTIN are all non-blank, so an empty table means the client's
        /// credentials are incomplete rather than an error. The two ISNULL flags read as 0 when
        /// unset.
        /// </summary>
        public static DataTable GetEWUidPwd()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(
                    @"SELECT Codeno,
                                                             GSTIN,
                                                             EWayUserId,
                                                             EWayPassword,
                                                             ISNULL(IsEWayRegistred,0) as IsEWayRegistred,
                                                             ISNULL(EwaySamGstin,0) as EwaySamGstin,
                                                             EWApiUser,
                                                             EWApiPassword  
                                                      FROM syn_cd_tbl_gst_pinfo 
                                                            WHERE codeno=@codeno AND isnull(EWayUserId,'') <>'' 
                                                                   AND isnull([EWayPassword],'') <> '' 
                                                                   AND isnull(GSTIN,'') <> ''", conn)
                {
                    Parameters =
                {
                    new SqlParameter("@codeno",HandlerCommon.codeno)
                }
                }));
            }

            return dt;
        }

        /// <summary>
        /// Same pattern as GetEWUidPwd for the EI columns. Rows are returned only when EIUserId,
        /// EIPassword and GSTIN are all non-blank; otherwise the table is empty.
        /// </summary>
        public static DataTable GetEIUidPwd()
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.CIconn))
            {
                conn.Open();

                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand(
                    @"SELECT Codeno
                                                         ,GSTIN
                                                         ,EIUserId
                                                         ,EIPassword
                                                         ,EIApiUser
                                                         ,EIApiPassword
                                                  FROM syn_cd_tbl_gst_pinfo 
                                                        WHERE codeno=@codeno AND isnull(EIUserId,'') <>'' 
                                                                   AND isnull([EIPassword],'') <> ''
                                                                   AND isnull(GSTIN,'') <> ''", conn)
                {
                    Parameters =
                {
                    new SqlParameter("@codeno",HandlerCommon.codeno)
                }
                }));
            }

            return dt;
        }

        // Get Data For Display Form 

        public static DataTable GetDisplayform(int Period, string FormNo)
        {
            // Fetches display-form data for the client in the current financial year, filtered by
            // the caller's period and form number through the Displayform branch.
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_ginfo", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                {
                    new SqlParameter("@qrytype","Displayform"),
                    new SqlParameter("@codeNo",HandlerCommon.codeno),
                    new SqlParameter("@assYear",HandlerCommon.Finyear),
                    new SqlParameter("@Period",Period),
                    new SqlParameter("@FormNo",FormNo)
                }
                }));

                // The result table is renamed "Info", unlike the "record" name used by the
                // credential reads.
                dt.TableName = "Info";
            }

            return dt;
        }

        #region Update FilingMode




        /// <summary>
        /// Unlike most members here, this is an instance method. It sends the manual-registration
        /// flag, registration option, period-option flag and period to the UpdateRegistationType
        /// branch in one call.
        /// </summary>
        public void UpdateRegistationType(int RegManual, string RegOpt, int isOptPrd, string OptPrd)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_ginfo", conn) { CommandType = CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@qrytype", "UpdateRegistationType");
                    cmd.Parameters.AddWithValue("@CodeNo", HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@RegManual", RegManual);
                    cmd.Parameters.AddWithValue("@RegOpt", RegOpt);
                    cmd.Parameters.AddWithValue("@isOptPrd", isOptPrd);
                    cmd.Parameters.AddWithValue("@OptPrd", OptPrd);
                    SqlManager.ExecuteNonQuery(cmd);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Updates only isOptPrd in tbl_gst_ginfo with a direct UPDATE. The other registration
        /// fields that UpdateRegistationType writes are left untouched.
        /// </summary>
        public void UpdateFilingMode(int isOptPrd)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand com = new SqlCommand(@"UPDATE tbl_gst_ginfo SET isOptPrd=@isOptPrd WHERE Codeno=@codeno", conn);
                com.Parameters.AddWithValue("@CodeNo", HandlerCommon.codeno);
                com.Parameters.AddWithValue("@isOptPrd", isOptPrd);
                SqlManager.ExecuteNonQuery(com);
            }
        }

        #endregion
        /// <summary>
        /// Gets the client's name details through Coffice for the current code number, with 0 as
        /// the third argument.
        /// </summary>
        public static DataRow GetInfo()
        {
            DataRow row = new Coffice().GetClientDetailDro("Name", HandlerCommon.codeno, 0);
            return row;
        }

        /// <summary>
        /// Runs the GetInfo branch against a connection string chosen by the caller, so the same
        /// query can be pointed at another database.
        /// </summary>
        public static DataRow GetInfo(string connstr)
        {
            DataTable dt = new DataTable("record");
            using (SqlConnection conn = new SqlConnection(connstr))
            {
                conn.Open();

                dt = SqlManager.GetDataTable(new SqlDataAdapter(new SqlCommand("usp_gst_ginfo", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                {
                    new SqlParameter("@qrytype","GetInfo"),
                    new SqlParameter("@codeNo",HandlerCommon.codeno)
                }
                }));

                dt.TableName = "Info";

            }

            // Only the first row is returned; if the procedure yields no rows, Rows[0] throws
            // IndexOutOfRangeException.
            return dt.Rows[0];
        }

        /// <summary>
        /// Returns the client's address details row from Coffice for the current code number.
        /// </summary>
        public static DataRow GetAddress()
        {

            DataRow row = new Coffice().GetClientDetailAddressDro(HandlerCommon.codeno);
            return row;
        }

        public static DataTable GetBank()
        {
            DataTable dt = new DataTable();

            // The left join keeps master bank rows that have no enrollment row, and their
            // supportDocs and BankDocPath become empty strings. The filter keeps rows with no
            // change date, not deleted, and not excluded from enrollment. A bank with no joined
            // row passes that last test because IsNull turns the missing flag into 0.
            string selCmd = @"Select a.*
                                ,isnull(b.supportDocs,'') as supportDocs
                                ,isnull(b.BankDocPath,'') as BankDocPath
                            FROM EvraNia.dbo.pmbnk AS a
                                LEFT OUTER JOIN
                            syn_cd_tbl_gst_Pinfo_banks AS b
                                ON a.CodeNo=b.Codeno AND a.Bankid=b.Bankid
                        WHERE a.Codeno=@codeno and isnull(a.changedt,'')='' and isnull(a.isDeleted,0) = 0 And IsNull(b.NotIncludeInEnrollment, 0)  = 0";
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(selCmd, conn);
                cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                dt = SqlManager.GetDataTable(new SqlDataAdapter(cmd));
            }
            return dt;
        }

        #region Update With Addresses



        /// <summary>
        /// Saves each address in the list through ClientAddress, then writes its premises and
        /// activity details. The address type is chosen as follows. If the client has no active
        /// type-2 address, the address is saved as type 2. Otherwise an active existing row that
        /// matches it keeps that row's type and nothing new is saved, and a non-matching address is
        /// saved as type 9. SecTyp stays 0 throughout.
        /// </summary>
        public static void SaveAddresses(List<Addresses> ADD)
        {
            int AddTyp = 0;
            int SecTyp = 0;
            // The client's address list is read once, before the loop. Addresses saved by earlier
            // iterations are therefore not seen by the type-2 check or the matching scan for later
            // ones.
            DataTable dt = new ClientAddress(HandlerCommon.codeno, 0).GetAddressList();

            foreach (Addresses A in ADD)
            {
                // Uppercases the state name and looks up its code through StateMaster with the "c"
                // selector. A.state must not be null.
                A.statecode = StateMaster.GetValue("c", A.state.ToUpper());

                DataRow[] dr = dt.Select("addresstyp=2 and isnull(isdeleted,0)=0");

                // Serializes the address with nulls omitted. The JSON is later read into
                // ClientAddressDetail, so properties carry over by matching JSON names, and detail
                // fields with no counterpart keep their defaults.
                string data = HandlerCommon.SerializeObject(A, NullValueHandling.Ignore);

                if (dr.Length != 0)
                {
                    int Flg = 0;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A row is active only when it is not deleted and has no change date.
                        // isdeleted can read as "1" or "True" depending on whether the column is
                        // numeric or bit, so both spellings are excluded.
                        if (dt.Rows[i]["isdeleted"].ToString() != "1" && dt.Rows[i]["isdeleted"].ToString() != "True" && dt.Rows[i]["changedt"].ToString() == "")
                        {
                            // Matching is case-insensitive and tried in order: flat number, then
                            // building name, then street. A blank input field never matches. For
                            // example, input flatno "12A" against a row holding "12a" matches, and
                            // that row's address type is reused. These fields are dereferenced
                            // without null checks.
                            if (A.flatno.ToUpper() == dt.Rows[i]["flatno"].ToString().ToUpper() && A.flatno.Trim() != "")
                            {
                                Flg = 1;
                                AddTyp = Convert.ToInt32(dt.Rows[i]["addresstyp"].ToString());
                                break;
                            }
                            else if (A.bunm.ToUpper() == dt.Rows[i]["bunm"].ToString().ToUpper() && A.bunm.Trim() != "")
                            {
                                Flg = 1;
                                AddTyp = Convert.ToInt32(dt.Rows[i]["addresstyp"].ToString());
                                break;
                            }
                            else if (A.street.ToUpper() == dt.Rows[i]["street"].ToString().ToUpper() && A.street.Trim() != "")
                            {
                                Flg = 1;
                                AddTyp = Convert.ToInt32(dt.Rows[i]["addresstyp"].ToString());
                                break;
                            }
                        }
                    }

                    // No active row matched any of the three fields, so the address is saved as a
                    // new type-9 address.
                    if (Flg == 0)
                    {
                        AddTyp = 9;
                        ClientAddress C = new ClientAddress(HandlerCommon.codeno, SecTyp, AddTyp);
                        ClientAddress.ClientAddressDetail A1 = new ClientAddress.ClientAddressDetail();
                        A1 = (ClientAddress.ClientAddressDetail)JSon.GetObjectJson(data, typeof(ClientAddress.ClientAddressDetail));
                        C.AddressDetail = A1;
                        C.SaveUpdateAddress();
                    }
                }
                else
                {
                    // The client has no active type-2 address, so this one is saved as type 2.
                    AddTyp = 2;
                    ClientAddress C = new ClientAddress(HandlerCommon.codeno, SecTyp, AddTyp);
                    ClientAddress.ClientAddressDetail A1 = new ClientAddress.ClientAddressDetail();
                    A1 = (ClientAddress.ClientAddressDetail)JSon.GetObjectJson(data, typeof(ClientAddress.ClientAddressDetail));
                    C.AddressDetail = A1;
                    C.SaveUpdateAddress();
                }

                // Re-reads the address list after saving and takes the highest AddressId among
                // this client's rows of the chosen type. That id keys the detail write below.
                string AddId = System.Convert.ToString(new ClientAddress(HandlerCommon.codeno, 0).GetAddressList().Compute("max(AddressId)", "addresstyp=" + AddTyp + " and CodeNo='" + HandlerCommon.codeno + "'"));
                // Uses the inherited conn connection string, the same database as CtrlComman.conn.
                using (SqlConnection conn1 = new SqlConnection(conn))
                {
                    conn1.Open();
                    SqlCommand cmd = new SqlCommand("usp_gst_addressDetail", conn1);
                    cmd.CommandType = CommandType.StoredProcedure;

                    cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@AddressId", AddId);

                    cmd.Parameters.AddWithValue("@AddressType", AddTyp);

                    var tempPremiseData = A.NaturePremises;
                    var businessActivities = A.NatureBusActivity.ToUpper();

                    // The premises code is the position in this list: "OWN" gives 1 and "SHARED"
                    // gives 5. The lookup is exact and case-sensitive, unlike the activity string
                    // below, which is uppercased first.
                    string[] Premiselist = new string[] { "", "OWN", "LEASED", "RENTED", "CONSENT", "SHARED" };

                    int Premiseindex = Array.IndexOf(Premiselist, tempPremiseData);

                    // An empty value (index 0) or an unknown one (index -1) sends no
                    // @NaturePremises parameter at all.
                    if (Premiseindex > 0)
                    {
                        cmd.Parameters.AddWithValue("@NaturePremises", Premiseindex);
                    }

                    // The activity flags arrive as digits and are stored as letters. For example,
                    // "1010" is uppercased (no change) and becomes "YNYN". NatureBusActivity must
                    // not be null.
                    businessActivities = businessActivities.Replace('1', 'Y');
                    businessActivities = businessActivities.Replace('0', 'N');

                    cmd.Parameters.AddWithValue("@NatureBusActivity", businessActivities);
                    SqlManager.ExecuteNonQuery(cmd);
                    conn1.Close();
                }
            }
        }
        #endregion



        // New Registration Save Data

        #region Save ALL Detail
        public static void SavePermanentInfo(RootPermanentInfo RPI)
        {
            // The sections are written in this order: ARN, GSTIN, basic info, promoters,
            // signatories, goods and services, and final return, all on this connection. After it
            // closes come addresses, banks and DDO, each on its own connection. Any section that
            // is null is skipped without affecting the others.
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();

                #region Save Arn Detail
                // The ARN number, submission date and form number go to usp_gst_OnlineAct under
                // query type 6.
                if (RPI.A != null)
                {
                    SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_OnlineAct", conn)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters =
                    {
                        new SqlParameter("@QryTyp",6),
                         new SqlParameter("@CodeNo",HandlerCommon.codeno),
                        new SqlParameter("@arnno",RPI.A.arnno),
                        new SqlParameter("@arndate",RPI.A.subdt),
                        new SqlParameter("@ArnFormNo",RPI.A.frmno)
                    }
                    });
                }
                #endregion

                #region Update GstIn and UserId
                // The GSTIN is written through the signatory procedure's GSTIN branch.
                if (RPI.gstin != null)
                {
                    SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_OnlineadditionalSignatoryDtl", conn)
                    {
                        CommandType = CommandType.StoredProcedure,
                        Parameters =
                    {
                        new SqlParameter("@qrytype","GSTIN"),
                        new SqlParameter("@codeno",HandlerCommon.codeno),
                        new SqlParameter("@GSTIN",RPI.gstin)
                    }
                    });
                }
                #endregion

                #region Save Basicinfo
                if (RPI.PI != null)
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_pinfo", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@qrytype", "savedata2");
                    cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@assYear", HandlerCommon.Finyear);
                    // Adds the basic-info values to the command after the three fixed parameters;
                    // the date handling below depends on the parameter names this produces.
                    HandlerCommon.ClassToSQlParemeter(RPI.PI, ref cmd);

                    //To Set Date Value
                    if (cmd.Parameters.Contains("@GSTIN_Date")) { cmd.Parameters["@GSTIN_Date"].DbType = DbType.DateTime; }
                    // Only date parameters present in the collection are retyped; absent ones are
                    // skipped by the Contains checks. Setting DbType makes the provider send them
                    // as datetime instead of the type AddWithValue inferred from the value.
                    if (cmd.Parameters.Contains("@BusComDt")) { cmd.Parameters["@BusComDt"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@RegLiaDt")) { cmd.Parameters["@RegLiaDt"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@dtliabty")) { cmd.Parameters["@dtliabty"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@StateVatRegDate")) { cmd.Parameters["@StateVatRegDate"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@CstRegDate")) { cmd.Parameters["@CstRegDate"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@CentralExciseRegDate")) { cmd.Parameters["@CentralExciseRegDate"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@ServiceTaxRegDate")) { cmd.Parameters["@ServiceTaxRegDate"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@CinRegDate")) { cmd.Parameters["@CinRegDate"].DbType = DbType.DateTime; }
                    if (cmd.Parameters.Contains("@IecregDate")) { cmd.Parameters["@IecregDate"].DbType = DbType.DateTime; }

                    SqlManager.ExecuteNonQuery(cmd);
                }
                #endregion

                #region Save Promoters or Partner Detail
                if (RPI.PP != null)
                {
                    // One command is reused for every promoter row.
                    SqlCommand cmd = new SqlCommand("usp_gst_OnlineUpdatetblpr", conn); //To Insert New Record
                    cmd.CommandType = CommandType.StoredProcedure;

                    foreach (PromoterOrPartners tbl in RPI.PP)
                    {
                        // Parameters are cleared on each pass, so a row sends only the fixed
                        // values plus its own fields, with nothing carried over from the previous
                        // row. IsPropiter comes from the root object and is the same for every
                        // row.
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@qrytype", "savedata");
                        cmd.Parameters.AddWithValue("@ClientId", HandlerCommon.codeno);
                        cmd.Parameters.AddWithValue("@AssYear", HandlerCommon.Finyear);
                        cmd.Parameters.AddWithValue("@IsPropiter", RPI.IsPropiter);
                        HandlerCommon.ClassToSQlParemeter(tbl, ref cmd);
                        //To Set Date Value
                        if (cmd.Parameters.Contains("@prDob")) { cmd.Parameters["@prDob"].DbType = DbType.DateTime; }

                        SqlManager.ExecuteNonQuery(cmd);
                    }
                }
                #endregion

                #region Save Authorised Signatory Detail
                if (RPI.AUT != null)
                {
                    // One command is reused for all signatories, cleared per row for the same
                    // reason as the promoter loop, and @BirthDate is retyped as datetime when
                    // present.
                    SqlCommand cmd = new SqlCommand("usp_gst_OnlineadditionalSignatoryDtl", conn); //To Insert New Record
                    cmd.CommandType = CommandType.StoredProcedure;

                    foreach (AuthorizedSignatory tbl in RPI.AUT)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@qrytype", "savedata");
                        cmd.Parameters.AddWithValue("@CodeNo", HandlerCommon.codeno);
                        HandlerCommon.ClassToSQlParemeter(tbl, ref cmd);
                        //To Set Date Value
                        if (cmd.Parameters.Contains("@BirthDate")) { cmd.Parameters["@BirthDate"].DbType = DbType.DateTime; }

                        SqlManager.ExecuteNonQuery(cmd);
                    }

                }
                #endregion

                #region Save Goods and services detail
                if (RPI.GS != null)
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_OnlineadditionalSignatoryDtl", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    foreach (GoodsOrServices tbl in RPI.GS)
                    {
                        cmd.Parameters.Clear();
                        cmd.Parameters.AddWithValue("@CodeNo", HandlerCommon.codeno);
                        // The query-type selector comes from each item's Type, so each goods or
                        // services row can take a different branch of the procedure.
                        cmd.Parameters.AddWithValue("@qrytype", tbl.Type);
                        cmd.Parameters.AddWithValue("@HSNCode", tbl.HSNCode);
                        cmd.Parameters.AddWithValue("@HSNChapterCode", tbl.DescGoods);
                        cmd.Parameters.AddWithValue("@DescGoods", tbl.DescGoods);

                        SqlManager.ExecuteNonQuery(cmd);
                    }

                }
                #endregion

                #region Save Final Return Detail
                if (RPI.FR != null)
                {
                    // Writes the final-return dates straight to syn_cd_tbl_gst_pinfo. Only the
                    // cancellation date is retyped as datetime; the order and due dates go with
                    // the type AddWithValue infers.
                    SqlCommand cmd = new SqlCommand("UPDATE syn_cd_tbl_gst_pinfo SET GSTR10CancelOrderdt=@GSTR10CancelOrderdt,GSTIN_cnDate=@GSTIN_cnDate,GSTR10duedt=@GSTR10duedt WHERE codeno=@codeno", conn);
                    cmd.Parameters.AddWithValue("@GSTR10CancelOrderdt", RPI.FR.cal_odr_dt);
                    cmd.Parameters.AddWithValue("@GSTIN_cnDate", RPI.FR.cal_dt).DbType = DbType.DateTime;
                    cmd.Parameters.AddWithValue("@GSTR10duedt", RPI.FR.due_dt);
                    cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);

                    SqlManager.ExecuteNonQuery(cmd);
                }
                #endregion

                conn.Close();
            }

            #region Save Address Detail
            // Runs after the main connection is closed; SaveAddresses opens its own connections,
            // one per address for the detail write.
            if (RPI.ADD != null)
            {
                SaveAddresses(RPI.ADD);
            }
            #endregion

            #region Save Bank Detail for supply side
            if (RPI.Bank != null)
            {
                // Bank rows go to the database whose connection string GetDatabaseString returns
                // for sSoftwares.OfficeDB, not to CtrlComman.conn.
                using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString(sSoftwares.OfficeDB, 0)))
                {
                    conn.Open();
                    SqlCommand cmd = new SqlCommand("UspBank", conn);
                    cmd.CommandType = CommandType.StoredProcedure;

                    foreach (Banks bnk in RPI.Bank)
                    {
                        cmd.Parameters.Clear();
                        // Each bank is inserted through the OnlineInsert branch tagged GSTREG,
                        // with parameters cleared per bank before its fields are added.
                        cmd.Parameters.AddWithValue("@qrytype", "OnlineInsert");
                        cmd.Parameters.AddWithValue("@Type", "GSTREG");
                        cmd.Parameters.AddWithValue("@CodeNo", HandlerCommon.codeno);
                        HandlerCommon.ClassToSQlParemeter(bnk, ref cmd);

                        SqlManager.ExecuteNonQuery(cmd);
                    }
                    conn.Close();
                }
            }
            #endregion

            #region Save DDO Detail
            if (RPI.DDO != null)
            {
                // DDO details are saved to the database whose connection string GetDatabaseString
                // returns for SOFTWARE_ID_PRO_QSYS, keyed by code number and financial year, and
                // @DDODob is retyped as datetime when present.
                using (SqlConnection conn = new SqlConnection(new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0)))
                {
                    conn.Open();

                    SqlCommand cmd = new SqlCommand("usp_gst_DDO", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@qrytype", "savedata");
                    cmd.Parameters.AddWithValue("@codeno", HandlerCommon.codeno);
                    cmd.Parameters.AddWithValue("@assYear", HandlerCommon.Finyear);
                    HandlerCommon.ClassToSQlParemeter(RPI.DDO, ref cmd);
                    if (cmd.Parameters.Contains("@DDODob")) { cmd.Parameters["@DDODob"].DbType = DbType.DateTime; }

                    SqlManager.ExecuteNonQuery(cmd);
                    conn.Close();
                }
            }
            #endregion


        }

        /// <summary>
        /// Stores a new username and password through the UpdateUidPwd branch of the same procedure
        /// and connection that GetUidPwd reads from.
        /// </summary>
        public static void UpdateUidPwd(string Username, string Password)
        {
            using (SqlConnection conn = new SqlConnection(CtrlComman.conn))
            {
                conn.Open();

                SqlManager.ExecuteNonQuery(new SqlCommand("usp_gst_ginfo", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                {
                    new SqlParameter("@qrytype","UpdateUidPwd"),
                    new SqlParameter("@codeNo",HandlerCommon.codeno),
                    new SqlParameter("@Username",Username),
                    new SqlParameter("@Password",Password)
                }
                });
                conn.Close();
            }
        }
        #endregion
    }
}
