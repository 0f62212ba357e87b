/*
 * Wraps the invoice database work of a GST return: reading, listing, deleting, cancelling and
 * updating invoices and their amendments, issuing automatic invoice numbers, and recording e-way
 * bill details on per-period invoice tables. Each working method resolves a connection string for
 * a database id and year through Function.GetDatabaseString and opens its own SqlConnection. Most
 * then build a command for usp_gst_Invoice, where a numeric @action picks the operation, and hand
 * it to a dataConnSQLGST helper to execute, read a scalar or fill a result. Reads that return a
 * DataSet share one per-instance field, and the list queries also take the reprate value and the
 * search filter set on the instance beforehand.
 */
using EvraNia.Function;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using EvraNia.CommFunctions;

/// <summary>
/// Methods that take CodeNo and Year as arguments use those. getLastCreationDate, AddInvoiceTo1A,
/// the automatic-number methods and the e-way bill updates read the code, year and period stored by
/// the three-argument constructor instead, so that constructor must be used before calling them.
/// </summary>
public class InvoiceHandler
{
    // @action numbers of usp_gst_Invoice that the ajax handler sends by name; chosen after the
    // 12004..12006 the code sends, the procedure not being in the repo.
    public enum Action { SP_AMEND_INVOICE = 12007, SP_GSTDB_AMEND_INVOICE = 12008, OPT_BRANCH_UPDATE = 12009, SP_AMEND_INVOICE_ITEM = 12010, SP_INVOICE_ITEM = 12011 }
    JObject JSearchObject;
    private SqlTransaction sqltransaction;
    /// <summary>
    /// One DataSet per instance: GetInvoiceTally, InvoicePageLoad, GetInvoice, GetAmendmentInvoice
    /// and the three list methods all pass this same object to Fill and return it, so several reads
    /// on one handler hand back the same DataSet object.
    /// </summary>
    private DataSet data = new DataSet();
    /// <summary>
    /// Null unless the three-argument constructor ran; read by getLastCreationDate, AddInvoiceTo1A,
    /// the automatic-number methods and the e-way bill update methods.
    /// </summary>
    private string _codeno;
    /// <summary>
    /// Database year for getLastCreationDate, AddInvoiceTo1A and the e-way bill updates; zero when
    /// the parameterless constructor was used.
    /// </summary>
    private int _year;
    /// <summary>
    /// Sent by getLastCreationDate and AddInvoiceTo1A; updateCEWBDetail also pads it to two digits
    /// to name the per-period invoice table.
    /// </summary>
    private int _period;
    /// <summary>
    /// Holds the last date getLastCreationDate found; it is only overwritten when the procedure
    /// returns a non-null date.
    /// </summary>
    private DateTime? _date = null;
    /// <summary>
    /// Created once per instance and used for the list fills and GetEWayBill; the other methods
    /// create a new dataConnSQLGST for each call.
    /// </summary>
    private dataConnSQLGST dcnGST;
    private decimal reprate = -1;
    public decimal setreprate
    {
        get { return reprate; }
        set { reprate = value; }
    }

    /// <summary>
    /// Leaves code, year and period at null and zero, which suits only the methods that take those
    /// values as arguments.
    /// </summary>
    public InvoiceHandler() {
        dcnGST = new dataConnSQLGST();
    }
    /// <summary>
    /// Chains to this() first so the shared dcnGST helper exists, then stores the keys the
    /// field-based methods read.
    /// </summary>
    public InvoiceHandler(string CodeNo, int Year, int Period)
        : this()
    {
        this._codeno = CodeNo;
        this._year = Year;
        this._period = Period;
    }
    public void SetFilter(JObject jSearch) {
        JSearchObject = jSearch;
    }
    //General Functions
    public DateTime? getLastCreationDate(string SupplyType)
    {   
        // Looks up the latest creation date through the @maxDate output of
        // dbo.getLastCreationDate, keyed by the stored code and period and the given supply type,
        // with @flag fixed to Invoice.
        string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
        using(SqlConnection con= new SqlConnection(DBConnection)) 
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("dbo.getLastCreationDate", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@flag", "Invoice"));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            cmd.Parameters.Add(new SqlParameter("@period", _period));
            SqlParameter Param_maxDate = new SqlParameter("@maxDate", SqlDbType.DateTime);
            Param_maxDate.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(Param_maxDate);
            cmd.ExecuteNonQuery();
            object _temp = cmd.Parameters["@maxDate"].Value;
            // A NULL output arrives as DBNull.Value; in that case _date keeps whatever it held
            // before, which is null on a fresh instance.
            if (_temp != null && _temp != DBNull.Value) {
                _date = Convert.ToDateTime(_temp);
            }
        }
        return _date;
    }
    public void DeleteAllInvoice(string CodeNo, int Year, int Period, string SupplyType)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 333));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            // The command is built on the connection opened above, then given to
            // dataConnSQLGST.ExecuteNonQuery together with the database id and Year.
            new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Year, cmd);
            } 
                   
        }
        catch (Exception ex) { throw ex; }
    }
    public void DeleteAllAmendmentInvoice(string CodeNo, int Year, int Period, string SupplyType)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using (SqlConnection con = new SqlConnection(DBConnection))
            {

                con.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", 1541));
                cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cmd.Parameters.Add(new SqlParameter("@period", Period));
                cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
    }
    /// <summary>
    /// Widens the int id with Convert.ToInt64, which cannot fail for an int, and delegates to the
    /// long overload.
    /// </summary>
    public string CancelInvoice(string CodeNo, int Year, int Period, int InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked)
    {
        return CancelInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplyType, ReturnFiled, IS1A_marked);
    }

    public string CancelInvoice(string CodeNo, int Year, int Period, long InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked)
    {
        string jsonItems = "";
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using (SqlConnection con = new SqlConnection(DBConnection))
            {

                con.Open();
                SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add(new SqlParameter("@action", 331));
                cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cmd.Parameters.Add(new SqlParameter("@period", Period));
                cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
                cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                jsonItems = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
        return jsonItems;
    }

    public string DeleteInvoice(string CodeNo, int Year, int Period, int InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked)
    {
        return DeleteInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplyType, ReturnFiled, IS1A_marked, "");
    }
    public string DeleteInvoice(string CodeNo, int Year, int Period, long InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked)
    {
        return DeleteInvoice (CodeNo, Year, Period, InvoiceId, SupplyType, ReturnFiled, IS1A_marked, "");
    }
    /// <summary>
    /// Int-id overload that keeps the caller's inum.
    /// </summary>
    public string DeleteInvoice(string CodeNo, int Year, int Period, int InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked, string inum)
    {
        return DeleteInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplyType, ReturnFiled, IS1A_marked, inum);  
    }
    public string DeleteInvoice(string CodeNo, int Year, int Period, long InvoiceId, string SupplyType, string ReturnFiled, bool IS1A_marked, string inum)
    {
        string json = "";
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 33));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            cmd.Parameters.Add(new SqlParameter("@returnfiled", ReturnFiled));
            cmd.Parameters.Add(new SqlParameter("@is1A_marked", IS1A_marked ? 1 : 0));
                
                // Only a non-empty inum adds @inum; for the empty string passed by the shorter
                // overloads the parameter is not sent at all.
                if (inum != "")
                cmd.Parameters.Add(new SqlParameter("@inum", inum));
                // An outward invoice whose return is filed and that is not 1A-marked is read as
                // rows: the procedure's result is filled into a DataTable and serialized. Any
                // other combination, such as SupplyType "in" or ReturnFiled "n", takes the
                // ExecuteScalar branch. The comparisons are exact, so "OUT" or "Y" also go to the
                // scalar branch.
                if (!IS1A_marked && SupplyType == "out" && ReturnFiled == "y")
                {
                    DataTable dtInvoice = new DataTable("invoice");
                    new dataConnSQLGST().Fill(cmd, dtInvoice);
                    JsonSerializerSettings setting = new JsonSerializerSettings();
                    setting.Formatting = Formatting.None;
                    setting.NullValueHandling = NullValueHandling.Include;
                    // Json.NET writes a DataTable as an array of row objects;
                    // NullValueHandling.Include keeps DBNull columns as explicit nulls, so every
                    // row object carries every column name.
                    json = JsonConvert.SerializeObject(dtInvoice, setting);                    
                }
                else
                    json =  new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
         return json;
    }
    /// <summary>
    /// Int-id overload for amended invoices.
    /// </summary>
    public string DeleteAmendmentInvoice(string CodeNo, int Year, int Period, int InvoiceId, string SupplyType)
    {
        return DeleteAmendmentInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplyType);
    }

    public string DeleteAmendmentInvoice(string CodeNo, int Year, int Period, long InvoiceId, string SupplyType)
    {
        string jsonItems = "";
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 3333));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            jsonItems = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
        return jsonItems;
    }



    public string DeleteInvoiceItem(string CodeNo, int Year, int Period, int InvoiceId, int ItemId, string SupplyType)
    {
        return DeleteInvoiceItem(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), ItemId, SupplyType);
    }
    public string DeleteInvoiceItem(string CodeNo, int Year, int Period, long InvoiceId, int ItemId, string SupplyType)
    {
        string jsonItems = "";
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {

            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 3));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@itemId", ItemId));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            jsonItems = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
        return jsonItems;
    }
    /// <summary>
    /// Int-id overload for deleting an amended invoice line.
    /// </summary>
    public string DeleteAmendmentInvoiceItem(string CodeNo, int Year, int Period, int InvoiceId, int ItemId, string SupplyType)
    {
        return DeleteAmendmentInvoiceItem(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), ItemId, SupplyType);
    }
    public string DeleteAmendmentInvoiceItem(string CodeNo, int Year, int Period, long InvoiceId, int ItemId, string SupplyType)
    {
        string jsonItems = "";
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {

            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 3003));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@itemId", ItemId));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            jsonItems = new dataConnSQLGST().ExecuteScalar(GSTExtLib.DB.ID, Year, cmd);
            }
        }
        catch (Exception ex) { throw ex; }
        return jsonItems;
    }
    public DataSet GetInvoiceTally(string CodeNo, int Year, int Period, int InvoiceId, int SupplierOrReceipentID)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 11));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@BranchId", ClientMaster.BranchId));
            new dataConnSQLGST().Fill(cmd, data);
            }
        }
        catch (Exception ex) { throw ex; }

        return data;
    }

    /// <summary>
    /// Defaults the supply type to "out".
    /// </summary>
    public DataTable CheckCILock(string CodeNo, int Period, int Year)
    {
        return CheckCILock(CodeNo, Period, Year, "out");
    }
    /// <summary>
    /// Resolves the connection with database id 21 rather than GSTExtLib.DB.ID and runs a
    /// two-statement text batch instead of a procedure.
    /// </summary>
    public DataTable CheckCILock(string CodeNo, int Period, int Year,string supply_type)
    {
        string DBConnection = new Function().GetDatabaseString(21, Year);
        DataTable dt = new DataTable();
        using (SqlConnection con = new SqlConnection(DBConnection))
        {
            con.Open();
            // The first statement loads the transfer status and date for code, period and supply
            // type into variables; CONVERT style 103 formats the date as dd/mm/yyyy. The second
            // returns the code's settings rows with those two values appended, turned into empty
            // strings by ISNULL when no transfer row matches. A code with no settings rows yields
            // an empty table.
            string query = @"DECLARE @TransferStatus VARCHAR(10),@Transferdt VARCHAR(20) 
                            SELECT @TransferStatus=TransferStatus,@Transferdt = CONVERT(VARCHAR,Transferdt,103) FROM tbl_CI_TransferToGst WHERE codeno=@codeNo AND Period=@period and supply_type=@supply_type;
                            SELECT *,ISNULL(@TransferStatus,'') AS TransferStatus,ISNULL(@Transferdt,'') AS Transferdt FROM syn_cd_tbl_CI_Settings WHERE codeno=@codeNo";
            SqlCommand cmd = new SqlCommand(query, con);
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
            new dataConnSQLGST().Fill(cmd, dt);
        }
        return dt;
    }
    /// <summary>
    /// Reads the automatic invoice pattern, prefix and flags for the code and supply type with
    /// invoiceFlag fixed to Invoice, from a table named by its three-part name in another database.
    /// </summary>
    public DataSet InvoicePageLoad(string CodeNo, int Year,string SupplyType)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using (SqlConnection con = new SqlConnection(DBConnection))
            {
                con.Open();
                // ISNULL turns a missing BillWary into T, so callers never see NULL in that
                // column.
                string strSql = "SELECT pattern,prefix,invoiceFlag,ISNULL(BillWary,'T') AS BillWary,repeatFlag,invoiceType FROM Ralvinia.dbo.tbl_co_autoInvoice WHERE Codeno=@CodeNo AND invoiceFlag='Invoice' AND supply_type=@supplytype";

                SqlCommand cmd = new SqlCommand(strSql, con);
                cmd.Parameters.Add(new SqlParameter("@CodeNo", CodeNo));
                cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                
                new dataConnSQLGST().Fill(cmd, data);
                // Renames the first table so callers can fetch it as AutoInvoiceNo.
                data.Tables[0].TableName = "AutoInvoiceNo";
            }
        }
        catch (Exception ex) { throw ex; }
        return data;
    }
    /// <summary>
    /// Widens the id and forwards every other argument unchanged.
    /// </summary>
    public DataSet GetInvoice(string CodeNo, int Year, int Period, int InvoiceId, int SupplierOrReceipentID, string SupplyType)
    {
        return GetInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplierOrReceipentID, SupplyType);
    }
    public DataSet GetInvoice(string CodeNo, int Year, int Period, long InvoiceId, int SupplierOrReceipentID, string SupplyType)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 1));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@supplytype" ,SupplyType));
            // Zero or a negative id leaves @SupplierOrReceipentID unsent; for example 0 reads the
            // invoice without that key and 57 sends it.
            if (SupplierOrReceipentID > 0)
                cmd.Parameters.Add(new SqlParameter("@SupplierOrReceipentID", SupplierOrReceipentID));
            new dataConnSQLGST().Fill(cmd, data);
            }        
        }
        catch (Exception ex) { throw ex; }

        return data;
    }
    public DataSet GetAmendmentInvoice(string CodeNo, int Year, int Period, int InvoiceId, int SupplierOrReceipentID, string SupplyType)
    {
        return GetAmendmentInvoice(CodeNo, Year, Period, InvoiceId, SupplierOrReceipentID,SupplyType,0);
    }

    /// <summary>
    /// Widens the id for the long overload.
    /// </summary>
    public DataSet GetAmendmentInvoice(string CodeNo, int Year, int Period, int InvoiceId, int SupplierOrReceipentID, string SupplyType, int SupplierOrReceipentDBYear)
    {
        return GetAmendmentInvoice(CodeNo, Year, Period, Convert.ToInt64(InvoiceId), SupplierOrReceipentID, SupplyType, SupplierOrReceipentDBYear);
    }
    public DataSet GetAmendmentInvoice(string CodeNo, int Year, int Period, long InvoiceId, int SupplierOrReceipentID, string SupplyType, int SupplierOrReceipentDBYear)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;            
            cmd.Parameters.Add(new SqlParameter("@action", 111));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@supplytype" , SupplyType));
            if (SupplierOrReceipentID > 0) {
                cmd.Parameters.Add(new SqlParameter("@SupplierOrReceipentID", SupplierOrReceipentID));
                // @yearOfMstTbl depends on the id check above: id 57 with year 2 sends both
                // parameters, while id 0 with year 2 sends neither.
                if( SupplierOrReceipentDBYear>0)
                {
                    cmd.Parameters.Add(new SqlParameter("@yearOfMstTbl", SupplierOrReceipentDBYear));
                }
            }
            
            new dataConnSQLGST().Fill(cmd, data);
            }
        }
        catch (Exception ex) { throw ex; }

        return data;
    }


    /// <summary>
    /// Resets taxsup to 0 in tbl_gst_CalclationHeads for one code, period and form. Every
    /// exception, including one from a null SupplyType, is caught and discarded, so callers cannot
    /// tell whether the update ran.
    /// </summary>
    public void MarkAsEdited(string CodeNo, int Year, int Period, string SupplyType)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using (SqlConnection con = new SqlConnection(DBConnection))
            {
                #region Set taxsup = 0
                con.Open();
                string updateQuery =
                    "UPDATE tbl_gst_CalclationHeads SET taxsup = 0 " +
                    "WHERE CodeNo = @CodeNo AND Period = @Period" +
                    " AND FormNo = @FormNo;";
                SqlCommand cmd = new SqlCommand(updateQuery, con) { CommandType = System.Data.CommandType.Text };
                cmd.Parameters.Add(new SqlParameter("@CodeNo", CodeNo));
                cmd.Parameters.Add(new SqlParameter("@Period", Period));
                // The supply type is lowercased and trimmed before the test: " OUT " becomes "out"
                // and maps to GSTR1, while any other value, "in" included, maps to GSTR2.
                cmd.Parameters.Add(new SqlParameter("@FormNo", (SupplyType.ToLower().Trim() == "out") ? "GSTR1" : "GSTR2"));
                cmd.ExecuteNonQuery();
                con.Close(); 
                #endregion
            }
        }
        catch { }
    }
    /// <summary>
    /// Requests page 1.
    /// </summary>
    public DataSet GetInvoiceList(string CodeNo, int Year, int Period, string SupplyType, int EntryFilter, int SupplyFilter)
    {
        return GetInvoiceList(CodeNo, Year, Period, SupplyType, EntryFilter, SupplyFilter, 1);
    }
    public DataSet GetInvoiceList(string CodeNo, int Year, int Period, string SupplyType, int EntryFilter, int SupplyFilter, int Page)
    {
        try
        {
            
            
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 2));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            cmd.Parameters.Add(new SqlParameter("@entryfilter", EntryFilter));
            cmd.Parameters.Add(new SqlParameter("@supplyfilter", SupplyFilter));
            cmd.Parameters.Add(new SqlParameter("@reprate", this.reprate));
            cmd.Parameters.Add(new SqlParameter("@PageNumber", Page));
                // When SetFilter was never called nothing extra is sent. The parameter name is
                // formed straight from the property name, e.g. inum becomes @filter_inum, so
                // property names must match parameters the procedure declares.
                if (this.JSearchObject != null) {
                    foreach (var x in JSearchObject.Properties()) {                        
                        if(!string.IsNullOrEmpty(x.Value.ToString())){
                            cmd.Parameters.Add(new SqlParameter("@filter_" + x.Name, x.Value.ToString()));
                       }
                    }
                
                }
            dcnGST.Fill(cmd, data);
            }
        }
        catch (Exception ex) { throw ex; }
        return data;
    }
    /// <summary>
    /// Requests page 1 of the rate-wise list.
    /// </summary>
    public DataSet GetInvoiceListRateWise(string CodeNo, int Year, int Period, string SupplyType, int EntryFilter, int SupplyFilter)
    {
        return GetInvoiceListRateWise(CodeNo, Year, Period, SupplyType, EntryFilter, SupplyFilter, 1);        
    }
    /// <summary>
    /// Same parameters as GetInvoiceList, including reprate, page and search filter, but sent to
    /// usp_gst_InvoiceRatewise.
    /// </summary>
    public DataSet GetInvoiceListRateWise(string CodeNo, int Year, int Period, string SupplyType, int EntryFilter, int SupplyFilter, int Page)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_InvoiceRatewise", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 2));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
            cmd.Parameters.Add(new SqlParameter("@entryfilter", EntryFilter));
            cmd.Parameters.Add(new SqlParameter("@supplyfilter", SupplyFilter));
            cmd.Parameters.Add(new SqlParameter("@reprate", this.reprate));
            cmd.Parameters.Add(new SqlParameter("@PageNumber", Page));
            if (this.JSearchObject != null)
            {
                foreach (var x in JSearchObject.Properties())
                {
                    if (!string.IsNullOrEmpty(x.Value.ToString()))
                    {
                        cmd.Parameters.Add(new SqlParameter("@filter_" + x.Name, x.Value.ToString()));
                    }
                }

            }
            dcnGST.Fill(cmd, data);
            }
        }
        catch (Exception ex) { throw ex; }
        return data;
    }
    public DataSet GetAmendmetInvoiceList(string CodeNo, int Year, int Period,string Supplytype, int EntryFilter, int SupplyFilter)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {            
            con.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@action", 22));
            cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
            cmd.Parameters.Add(new SqlParameter("@period", Period));
            cmd.Parameters.Add(new SqlParameter("@supplytype", Supplytype));
            cmd.Parameters.Add(new SqlParameter("@entryfilter", EntryFilter));
            cmd.Parameters.Add(new SqlParameter("@supplyfilter", SupplyFilter));
            dcnGST.Fill(cmd, data);
            }
        }
        catch (Exception ex) { throw ex; }
        return data;
    }
    /// <summary>
    /// Sends one of four action codes with the entry type, an id list string and the amendment flag
    /// as 1 or 0.
    /// </summary>
    public void UnmarkEntries(string CodeNo, int Period, int Year,string SupplyType,string Type, string EntryType, string IdList, bool Amendment)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
                con.Open();
                try
                {
                    // The match is exact and case-sensitive: invoice gives 8870, AT gives 8872,
                    // ATPD gives 8873, and anything else, such as Invoice or at, gives 8871.
                    int cmdAction = Type == "invoice" ? 8870 : Type=="AT" ? 8872 : Type == "ATPD" ? 8873 : 8871;
                    SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", cmdAction));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", Period));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                    cmd.Parameters.Add(new SqlParameter("@entryfilter", EntryType));
                    cmd.Parameters.Add(new SqlParameter("@List", IdList));
                    cmd.Parameters.Add(new SqlParameter("@Amendment", Amendment ? 1: 0));
                    
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Year, cmd);   
                }
                catch (Exception ex) { throw ex; }
                finally{ con.Close(); }
            }
        }
        catch (Exception ex) { throw ex; }
    }

    public void UpdatePayType(string CodeNo, int Period, int Year, int InvoiceId, string SupplyType, bool IsAmendment)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
                con.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", 8));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", Period));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                    cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
                    cmd.Parameters.Add(new SqlParameter("@newpos", DBNull.Value));
                    // The amendment flag goes out here as the string "1" or "0", while UpdatePOS
                    // sends the integers 1 or 0.
                    cmd.Parameters.Add(new SqlParameter("@Amendment", IsAmendment ? "1" : "0"));
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Year, cmd);   
                }
                catch (Exception ex) { throw ex; }
                finally{ con.Close(); }
            }
        }
        catch (Exception ex) { throw ex; }
    }
    public void UpdatePOS(string CodeNo, int Period, int Year, int InvoiceId, string SupplyType, string NewPos, bool Amendment)
    {
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, Year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {
                
                con.Open();
                try
                {
                    SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add(new SqlParameter("@action", 8));
                    cmd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cmd.Parameters.Add(new SqlParameter("@period", Period));
                    cmd.Parameters.Add(new SqlParameter("@supplytype", SupplyType));
                    cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
                    cmd.Parameters.Add(new SqlParameter("@newpos", NewPos));
                    cmd.Parameters.Add(new SqlParameter("@Amendment", Amendment ? 1 : 0));
                    new dataConnSQLGST().ExecuteNonQuery(GSTExtLib.DB.ID, Year, cmd);   
                }
                catch (Exception ex) { throw ex; }
                finally{ con.Close(); }
            }
        }
        catch (Exception ex) { throw ex; }
    }
    public int AddInvoiceTo1A(int InvoiceId)
    {
        int newInvId = 0;
        try
        {
            string DBConnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, _year);
            using(SqlConnection con = new SqlConnection(DBConnection))
            {                
                con.Open();           
                // This local transaction shadows the sqltransaction field, which is never set by
                // this method.
                using (SqlTransaction sqltransaction = con.BeginTransaction())
                {
                    try
                    {
                        SqlCommand cmd = new SqlCommand("usp_gst_Invoice", con, sqltransaction);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.Add(new SqlParameter("@action", 9));
                        cmd.Parameters.Add(new SqlParameter("@codeNo", _codeno));
                        cmd.Parameters.Add(new SqlParameter("@period", _period));
                        cmd.Parameters.Add(new SqlParameter("@invoiceId", InvoiceId));
                        SqlParameter Param_newInvId = new SqlParameter("@newInvId", SqlDbType.Int);
                        Param_newInvId.Direction = ParameterDirection.Output;
                        cmd.Parameters.Add(Param_newInvId);
                        cmd.ExecuteNonQuery();
                        object _temp = cmd.Parameters["@newInvId"].Value;
                        // The commit happens before the output value is parsed, so a parse failure
                        // cannot undo the committed work.
                        sqltransaction.Commit();              

                        // A NULL output arrives as DBNull, whose ToString is an empty string;
                        // TryParse then fails and newInvId stays 0.
                        int.TryParse(_temp.ToString(), out newInvId);
                    }
                    catch (Exception ex) { sqltransaction.Rollback(); throw ex; }

                    finally{ con.Close(); }
                }
            }
        }
        catch (Exception ex) { throw ex; }
        return newInvId;
    }
    public string GetNextAutomaticInvoiceNumberold(string supply_type, string invoiceFlag, string InvoiceDate)
    {
        object InvNum = null;
        // Convert.ToDateTime parses using the current culture, so the expected order of day and
        // month follows the server's culture settings.
        DateTime _InvoiceDate = Convert.ToDateTime(InvoiceDate);
        // The master database is resolved with year 0, not with the invoice's year.
        string master_DBConnection = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using(SqlConnection master_conn = new SqlConnection(master_DBConnection))
        {
            master_conn.Open();
            SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", master_conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@qrytype", 2));
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@year", _InvoiceDate.Year));
            // Month is sent as two-digit text, e.g. month 4 becomes "04" and month 11 stays "11".
            cmd.Parameters.Add(new SqlParameter("@month", _InvoiceDate.Month.ToString().PadLeft(2, '0')));
            cmd.Parameters.Add(new SqlParameter("@invoiceFlag", invoiceFlag));
            cmd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
            SqlParameter Param_InvNum = new SqlParameter("@newInvoiceNumber", SqlDbType.VarChar, 100);
            Param_InvNum.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(Param_InvNum);
            cmd.ExecuteNonQuery();
            InvNum = cmd.Parameters["@newInvoiceNumber"].Value;
            master_conn.Close();
        }
        return InvNum.ToString();
    }
    public string GetNextAutomaticInvoiceNumberV2(string supply_type, string invoiceFlag, string InvoiceDate, int InvId) {
        object InvNum = null;
        DateTime _InvoiceDate = Convert.ToDateTime(InvoiceDate);
        int invoice_year=_InvoiceDate.Year;
        // The database year runs April to March: an invoice in month 2 of year N uses database
        // year N-1, while one in month 4 of year N uses N. The same year goes out as
        // @invoice_db_year.
        if (_InvoiceDate.Month <= 3)
            invoice_year--;
        string dbconnection = new Function().GetDatabaseString(GSTExtLib.DB.ID, invoice_year);
        using (SqlConnection conn = new SqlConnection(dbconnection)) {
            conn.Open();
            SqlCommand cmd = new SqlCommand("usp_gst_Invoice", conn)
                {
                    CommandType = CommandType.StoredProcedure,
                    Parameters =
                    {
                        new SqlParameter("@action", 12004),
                        new SqlParameter("@codeNo", _codeno),
                        new SqlParameter("@invoice_db_year", invoice_year),                        
                        new SqlParameter("@period", _InvoiceDate.Month.ToString().PadLeft(2, '0')),
                        new SqlParameter("@supplytype", supply_type),
                        new SqlParameter("@invoiceId", InvId)
                    }
                };
            InvNum = cmd.ExecuteScalar();
            conn.Close();
        }
        return InvNum.ToString();
    }

    /// <summary>
    /// Asks usp_co_autoInvoice with qrytype 2 for the next number of the code's series for the
    /// invoice date's year and month, invoice flag and supply type, and returns the varchar(100)
    /// output as a string.
    /// </summary>
    public string GetNextAutomaticInvoiceNumber(string supply_type, string invoiceFlag, string InvoiceDate)
    {
        object InvNum = null;
        DateTime _InvoiceDate = Convert.ToDateTime(InvoiceDate);
        string master_DBConnection = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (SqlConnection master_conn = new SqlConnection(master_DBConnection))
        {
            master_conn.Open();
            SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", master_conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@qrytype", 2));
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@year", _InvoiceDate.Year));
            cmd.Parameters.Add(new SqlParameter("@month", _InvoiceDate.Month.ToString().PadLeft(2, '0')));
            cmd.Parameters.Add(new SqlParameter("@invoiceFlag", invoiceFlag));
            cmd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
            SqlParameter Param_InvNum = new SqlParameter("@newInvoiceNumber", SqlDbType.VarChar, 100);
            Param_InvNum.Direction = ParameterDirection.Output;
            cmd.Parameters.Add(Param_InvNum);
            cmd.ExecuteNonQuery();
            // A NULL output comes back as DBNull, whose ToString yields an empty string.
            InvNum = cmd.Parameters["@newInvoiceNumber"].Value;
            master_conn.Close();
        }
        return InvNum.ToString();
    }
    /// <summary>
    /// Sends the same code, year, two-digit month, flag and supply type as
    /// GetNextAutomaticInvoiceNumber but with qrytype 3, so it acts on the same numbering series.
    /// </summary>
    public void RemoveLastAutomaticInvoiceNumber(string supply_type, string invoiceFlag, string InvoiceDate)
    {
        DateTime _InvoiceDate = Convert.ToDateTime(InvoiceDate);
        string master_DBConnection = new Function().GetDatabaseString(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0);
        using (SqlConnection master_conn = new SqlConnection(master_DBConnection))
        {
            master_conn.Open();
            SqlCommand cmd = new SqlCommand("usp_co_autoInvoice", master_conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@qrytype", 3));
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@year", _InvoiceDate.Year));
            cmd.Parameters.Add(new SqlParameter("@month", _InvoiceDate.Month.ToString().PadLeft(2, '0')));
            cmd.Parameters.Add(new SqlParameter("@invoiceFlag", invoiceFlag));
            cmd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
            // The command built on master_conn is handed to the helper with the master software id
            // and year 0.
            new dataConnSQLGST().ExecuteNonQuery(sSoftwares.SOFTWARE_ID_PRO_QSYS, 0, cmd);
        }
    }
    /// <summary>
    /// Sets the reject date and status ER on one invoice in the period's table. The row must match
    /// code, invoice id, supply type and bill number, so a different bill number updates nothing.
    /// </summary>
    public void RejectEWayBill(int InvoiceId, int Period, int Year, string EwayBillNo, DateTime RejectDate, string SupplyType)
    {
        string DBConnection = new Function().GetDatabaseString(21, _year);
        using (SqlConnection conn = new SqlConnection(DBConnection))
        {
            conn.Open();
            // The table name is built from the period padded to two digits, e.g. period 4 gives
            // dbo.tbl_gst_Invoice_04; the values in the WHERE clause are parameters.
            string query = "UPDATE dbo.tbl_gst_Invoice_" + Period.ToString().PadLeft(2, '0') + " SET Ew_billRJDate = @ew_billRJDate,inv_status='ER' ";
            query += "WHERE codeno = @codeno AND invid = @invid AND supply_type = @supply_type AND Ew_billno = @ew_billno;";
            SqlCommand cmd = new SqlCommand(query, conn)
            {
                CommandType = CommandType.Text,
                Parameters =
                {
                    new SqlParameter("@codeno", _codeno),
                    new SqlParameter("@invid", InvoiceId),
                    new SqlParameter("@supply_type", SupplyType),
                    new SqlParameter("@ew_billRJDate", RejectDate.ToString("dd-MMM-yyyy hh:mm:ss ttt")),
                    new SqlParameter("@ew_billno", EwayBillNo)
                }
            };
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Marks one invoice's e-way bill as cancelled with status EC, its reason code and remark, then
    /// removes that bill's vehicle-change and multiple-vehicle rows, all in one batch over one
    /// connection.
    /// </summary>
    public void CancelEWayBill(int InvoiceId, int Period, int Year, string EwayBillNo, DateTime CancelDate, string CancelRsnCode, string CancelRmrk, string SupplyType)
    {
        string DBConnection = new Function().GetDatabaseString(21, _year);
        using (SqlConnection conn = new SqlConnection(DBConnection))
        {
            conn.Open();
            string query = "UPDATE dbo.tbl_gst_Invoice_" + Period.ToString().PadLeft(2, '0') + " SET Ew_billClDate = @ew_billClDate, Ew_ClReason = @Ew_ClReason, Ew_Remark = @Ew_Remark,inv_status='EC' ";
            query += " WHERE codeno = @codeno AND invid = @invid AND supply_type = @supply_type AND Ew_billno = @ew_billno;";
            // The two deletes match on code, invoice id, period and bill number but not on supply
            // type, unlike the update above.
            query += " Delete from tbl_Eway_VehicleChange WHERE codeno = @codeno AND invid = @invid AND period =@period AND billno = @ew_billno;";
            query += " Delete from tbl_eway_invoice_MultipleVehicles  WHERE codeno = @codeno AND invid = @invid  AND period =@period AND ewbillno = @ew_billno;";
            SqlCommand cmd = new SqlCommand(query, conn)
            {
                CommandType = CommandType.Text,
                Parameters =
                {
                    new SqlParameter("@codeno", _codeno),
                    new SqlParameter("@invid", InvoiceId),
                    new SqlParameter("@supply_type", SupplyType),
                    new SqlParameter("@Ew_ClReason", CancelRsnCode),
                    new SqlParameter("@Ew_Remark", CancelRmrk),
                    new SqlParameter("@period", Period),
                    new SqlParameter("@ew_billClDate", CancelDate.ToString("dd-MMM-yyyy hh:mm:ss ttt")),
                    new SqlParameter("@ew_billno", EwayBillNo)
                }
            };
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Records a new e-way bill on one invoice and sets status EA. The row is matched by code,
    /// invoice id and supply type only, so an existing bill number on that invoice is replaced.
    /// </summary>
    public void SaveEWayBill(int InvoiceId, int Period, int Year, string EwayBillNo, DateTime EwayBillDate, DateTime EwayBilValidUpto, string SupplyType)
    {
        string DBConnection = new Function().GetDatabaseString(21, _year);
        using (SqlConnection conn = new SqlConnection(DBConnection))
        {
            conn.Open();
            string query = "UPDATE dbo.tbl_gst_Invoice_" + Period.ToString().PadLeft(2, '0') + " SET Ew_billno = @ew_billno, Ew_billDate = @ew_billDate,";
            // Clears the cancel date, cancel reason, remark and consolidated bill fields, so an
            // invoice that had a cancelled or consolidated bill starts clean under the new one.
            query += "Ew_validUpto = @ew_validUpto,inv_status='EA', Ew_billClDate = NULL, Ew_ClReason = NULL, Ew_Remark = NULL, cEwbNo = NULL, cEwbDate = NULL";
            query += " WHERE codeno = @codeno AND invid = @invid AND supply_type = @supply_type;";
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@invid", InvoiceId));
            cmd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
            cmd.Parameters.Add(new SqlParameter("@ew_billno", EwayBillNo));
            cmd.Parameters.Add(new SqlParameter("@ew_billDate", EwayBillDate.ToString("dd-MMM-yyyy hh:mm:ss ttt")));
            // A year of 1900 in the valid-until date is stored as NULL instead of as that date.
            if(EwayBilValidUpto.Year==1900)
                cmd.Parameters.Add(new SqlParameter("@ew_validUpto", DBNull.Value));
            else
                cmd.Parameters.Add(new SqlParameter("@ew_validUpto", EwayBilValidUpto.ToString("dd-MMM-yyyy hh:mm:ss ttt")));
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Reads one invoice's e-way bill data through usp_Eway_InvoiceInfo with query type
    /// SingleInvoice, into a new DataSet rather than the shared data field.
    /// </summary>
    public DataSet GetEWayBill(string codeno, int year, int period, int invid)
    {
        DataSet ds = new DataSet();
        string DBConnection = new Function().GetDatabaseString(21, year);
        using(SqlConnection con=new SqlConnection(DBConnection))
        {
        con.Open();
        SqlCommand cmd = new SqlCommand("usp_Eway_InvoiceInfo", con);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.Add(new SqlParameter("@QryTyp", "SingleInvoice"));
        cmd.Parameters.Add(new SqlParameter("@codeNo", codeno));
        cmd.Parameters.Add(new SqlParameter("@period", period));
        cmd.Parameters.Add(new SqlParameter("@invid", invid));
        dcnGST.Fill(cmd, ds);
        // Names the first two result sets Invoice and InvoiceItem, so the procedure must return at
        // least two tables in that order.
        ds.Tables[0].TableName = "Invoice";
        ds.Tables[1].TableName = "InvoiceItem";
        }
        return ds;
    }
    /// <summary>
    /// Writes a consolidated e-way bill number and date onto every invoice row of the stored period
    /// that holds one of the given bill numbers, then logs the consolidation details through
    /// usp_eway_GENCEWB_entry on the same connection.
    /// </summary>
    public void updateCEWBDetail(bool IsRegenerated, string supplytype, long cEwbNo, DateTime cEwbDate, long[] ewbnc, string fromPlace, string fromState, string vehicleNo, string transMode, string transDocNo,
        DateTime transDocDate,  long cEwbNo_old, string reasonCode, string reasonRem)
    {
        string ewaybillList = string.Empty;
        foreach (var ewbn in ewbnc)
        {
            // Builds a quoted, comma-separated list: bill numbers 101 and 102 become '101','102',
            // which is placed straight into the IN clause.
            ewaybillList += (string.IsNullOrEmpty(ewaybillList) ? "" : ",") + "'" + ewbn + "'";
        }

        string query = "UPDATE [dbo].[tbl_gst_Invoice_" + _period.ToString().PadLeft(2, '0') + "] SET cEwbNo=@cEwbNo, cEwbDate=@cEwbDate";
        // Everything after -- on this line is an SQL comment, so the supply-type condition is not
        // applied and no @supply_type parameter is needed.
        query += " WHERE codeno=@codeno AND Ew_billno IN( " + ewaybillList + " ) --AND supply_type=@supply_type";

        string DBConnection = new Function().GetDatabaseString(21, _year);

        using(SqlConnection conn = new SqlConnection(DBConnection))
        {
        conn.Open();
        try
        {
            SqlCommand cmd = new SqlCommand(query, conn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            // Here the consolidated number is sent as text; the second command below sends it as a
            // long.
            cmd.Parameters.Add(new SqlParameter("@cEwbNo", cEwbNo.ToString()));
            cmd.Parameters.Add(new SqlParameter("@cEwbDate", cEwbDate));
            cmd.ExecuteNonQuery();

            // Runs only after the update succeeds; the two commands share the connection but no
            // transaction, so a failure here leaves the update in place.
            cmd = new SqlCommand("usp_eway_GENCEWB_entry", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.Add(new SqlParameter("@codeno", _codeno));
            cmd.Parameters.Add(new SqlParameter("@period", _period));
            cmd.Parameters.Add(new SqlParameter("@cEwbNo", cEwbNo));
            cmd.Parameters.Add(new SqlParameter("@cEwbDate", cEwbDate));
            cmd.Parameters.Add(new SqlParameter("@fromPlace", fromPlace));
            cmd.Parameters.Add(new SqlParameter("@fromState", fromState));
            cmd.Parameters.Add(new SqlParameter("@vehicleNo", vehicleNo));
            cmd.Parameters.Add(new SqlParameter("@transMode", transMode));
            cmd.Parameters.Add(new SqlParameter("@transDocNo", transDocNo));
            cmd.Parameters.Add(new SqlParameter("@transDocDate", transDocDate));
            cmd.Parameters.Add(new SqlParameter("@cEwbNo_old", cEwbNo_old));
            cmd.Parameters.Add(new SqlParameter("@reasonCode", reasonCode));
            cmd.Parameters.Add(new SqlParameter("@reasonRem", reasonRem));
            new dataConnSQLGST().ExecuteNonQuery(21, _year, cmd);
        }
        catch (Exception ex)
        {
            throw ex;

        }
        finally
        {
            // Closes the connection on every path; the using block then disposes it.
            conn.Close();
        }
        }

    }
}
