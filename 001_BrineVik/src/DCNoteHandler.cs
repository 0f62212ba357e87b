/*
 * Wraps the stored procedure usp_gst_DCNote, plus a few report procedures, with one method per
 * operation. Each method opens a connection from the per-year database string, builds a SqlCommand
 * with @QryTyp and named parameters, and hands it to dataConnSQLGST, which either fills a DataSet
 * or returns a scalar that becomes a saved row id or a status text. Header rows and item rows are
 * saved by separate methods, and each save returns the procedure's scalar as the id. Instance
 * fields carry state between calls: reprate and the two paging fields feed list queries, while
 * data and dcn are overwritten by many methods. The GSTR report loaders name result tables by
 * position and link header tables to item tables with DataRelations, and the filing helpers turn
 * period numbers into month or quarter labels to pick a filing row.
 */
using EvraNia.CommFunctions;
using EvraNia.Function;
using GSTExtLib;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>
/// Keeps state across calls: the dcn and data fields are replaced by many methods, and reprate and
/// the two paging fields are read by list queries. Anything set on one instance therefore carries
/// into every later call on it until it is changed again.
/// </summary>
public class DCNoteHandler
    {
    /// <summary>
    /// Connection helper held as a field. GetInvoiceHSNCode, GetDCNoteList and the five-argument
    /// GetFilingInfo each overwrite it with a new dataConnSQL, so it only reflects the latest of
    /// those calls.
    /// </summary>
    private dataConnSQL dcn;
    /// <summary>
    /// Result holder shared by most readers. A method either reassigns it to a fresh DataSet before
    /// filling or replaces it with the helper's result, then returns it. A caller keeps the object
    /// it was handed, but the field itself points at whatever the latest call produced.
    /// </summary>
    private DataSet data = new DataSet();
    /// <summary>
    /// Read only in the catch block of GetInvoiceHSNCode, which attempts a rollback inside its own
    /// empty catch.
    /// </summary>
    private SqlTransaction sqlTransaction;
    private decimal reprate = -1;
    public int _RowStartFrom;
    public int _RecordPerPage;
    /// <summary>
    /// Read/write access to reprate. Set it before calling a list method; the value stays on the
    /// instance for all later calls.
    /// </summary>
    public decimal setreprate
    {
        set { reprate = value;}
        get { return reprate; }
    }

    public DataSet GetInvoiceHSNCode(string CodeNo, int Year, long DCNoteID, bool amendment)
        {
        try
            {
            // A new dataConnSQL for DB.ID and Year is created on each call and replaces the dcn
            // field.
            dcn = new dataConnSQL(DB.ID, Year);
            if (amendment)
                data = dcn.FillDataset("usp_gst_DCNote", "@QryTyp~@codeNo~@DCNoteID~@period~@amendment", new object[5] { 53, CodeNo, DCNoteID, 1, 1 });
            else
                data = dcn.FillDataset("usp_gst_DCNote", "@QryTyp~@codeNo~@DCNoteID~@period", new object[4] { 53, CodeNo, DCNoteID, 1 });
            // When the procedure returns exactly one table, a copy named Table1 is appended so
            // callers that read a second table still find one. With two or more tables nothing is
            // added, and with zero tables the set is returned as it came.
            if (data.Tables.Count == 1)
                {
                // The table has to be copied and renamed before it is added. A DataTable already
                // owned by a DataSet cannot be added to the set again, and a second table with the
                // same name would throw DuplicateNameException.
                DataTable idt = data.Tables[0].Copy();
                idt.TableName = "Table1";
                data.Tables.Add(idt);
                }
            }
        catch (Exception ex)
            {
            // The rollback attempt has its own empty catch, so a failure there cannot replace the
            // original exception, which is rethrown after it.
            try
                {
                sqlTransaction.Rollback();
                }
            catch { }
            throw ex;
            }

        return data;
        }

    #region -- Delivery Note ---

    /// <summary>
    /// Builds the '~'-joined parameter names and the value array side by side. Every optional item
    /// extends both in the same order, because FillDataset pairs names and values by position.
    /// </summary>
    public DataSet GetDCNoteList(string CodeNo, int Year, int Period, string Out_Inw, bool Amendment, string entryfilter, string supplyfilter)
        {
        try
            {
            // The base list has seven names and seven values. Amendment becomes 1 or 0, and
            // reprate is always sent, even when it is still -1.
            string query = "@QryTyp~@codeNo~@period~@Out_Inw~@Amendment~@entryfilter~@reprate";
            object[] value = { 1, CodeNo, Period, Out_Inw, (Amendment ? 1 : 0), entryfilter, reprate };

            // Only a non-empty supplyfilter is sent. Example: supplyfilter "X", _RowStartFrom 0
            // and _RecordPerPage 25 give names ending "~@supplyfilter~@RecordPerPage" and a
            // nine-element value array, with "X" and 25 in its last two slots.
            if (supplyfilter != "")
                {
                query = query + "~@supplyfilter";
                // Array.Resize allocates a longer array and copies the existing values. The new
                // last slot then receives the value that belongs to the name just appended.
                Array.Resize(ref value, value.Length + 1);
                value[value.Length - 1] = supplyfilter;
                }
                
            if (_RowStartFrom > 0)
                {
                query = query + "~@RowStart";
                Array.Resize(ref value, value.Length + 1);
                value[value.Length - 1] = _RowStartFrom;
                }

            if (_RecordPerPage > 0)
                {
                query = query + "~@RecordPerPage";
                Array.Resize(ref value, value.Length + 1);
                value[value.Length - 1] = _RecordPerPage;
                }

            dcn = new dataConnSQL(DB.ID, Year);
            // The helper's result replaces the data field rather than filling it, so nothing from
            // an earlier call is carried into this result.
            data = dcn.FillDataset("usp_gst_DCNote", query, value);
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	public long SaveUpdateDCNote(int Year, string CodeNo, string Period, string Supply_Type, long DcNoteId, string cgstin,
            string cname, string ntty, string nt_num, string nt_dt, string rsn, string rchrg, string etin,
            bool Amendment, string org_nt_num, string org_nt_dt, string state_cd, string pos, string inum, string idt,
            string pregst, decimal NoteValue, int ManualNtVl, string typ, string invNature, decimal OthChr, string remarks,
            string pos_flat, string pos_building, string pos_road, string pos_area, string pos_city, string pos_pincode, string pos_country,
            string pos_officephone, string pos_otherphone, string pos_name, string pos_gstin, string pos_state_cd,
            string Ew_TranporterDocNo, string Ew_TranporterDocDate, string Ew_DOCUMENTTYPE, string EWanyHow, string EWNotanyHow, string EWGSTIN, string TradeName,
            string EWAddress1, string EWAddress2, string EWstate, string EWplace, string EWPincode, string Ew_SubType, string Ew_TransporterName,
            string Ew_TransporterId, string Ew_Mode, string Ew_AppDistance, string Ew_VehicleNo, string Ew_VehicleType, string crncyCode, string isRefundClm, string CountryCode, int Sec9_5= 0)
        {
        try
            {
            // The connection string is resolved on each call from DB.ID and the Year argument, so
            // Year decides which database is used. Every method below repeats this step.
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            // The using block disposes the connection once the scalar call returns or throws. cMd
            // is bound to cn, and the helper receives the command together with DB.ID and Year.
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 2));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                // Supply_Type is upper-cased and trimmed here and in the item save, while most
                // other methods pass the supply type unchanged. A null Supply_Type throws
                // NullReferenceException before any call is made.
                cMd.Parameters.Add(new SqlParameter("@supply_type", Supply_Type.ToUpper().Trim()));

                cMd.Parameters.Add(new SqlParameter("@DcNoteId", DcNoteId));
                cMd.Parameters.Add(new SqlParameter("@cgstin", cgstin));
                cMd.Parameters.Add(new SqlParameter("@cname", cname));
                cMd.Parameters.Add(new SqlParameter("@ntty", ntty));
                // All spaces are removed from nt_num, not only leading or trailing ones, so "AB
                // 12" is sent as "AB12". inum gets the same treatment below, and a null value in
                // either throws here.
                cMd.Parameters.Add(new SqlParameter("@nt_num", nt_num.Replace(" ","")));
                cMd.Parameters.Add(new SqlParameter("@nt_dt", nt_dt));
                cMd.Parameters.Add(new SqlParameter("@rsn", rsn));
                cMd.Parameters.Add(new SqlParameter("@rchrg", rchrg));
                cMd.Parameters.Add(new SqlParameter("@etin", etin));
                cMd.Parameters.Add(new SqlParameter("@state_cd", state_cd));
                cMd.Parameters.Add(new SqlParameter("@pos", pos));
                // The amendment flag, original note number and original date are sent only for
                // amendments. Otherwise none of the three parameters is added to the command.
                if (Amendment)
                {
                    cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                    cMd.Parameters.Add(new SqlParameter("@org_nt_num", org_nt_num));
                    cMd.Parameters.Add(new SqlParameter("@org_nt_dt", org_nt_dt));
                    }

                cMd.Parameters.Add(new SqlParameter("@inum", inum.Replace(" ","")));
                cMd.Parameters.Add(new SqlParameter("@idt", idt));
                // Only the exact string "Y" maps to 1. "y", "N", an empty string and null all
                // become 0.
                cMd.Parameters.Add(new SqlParameter("@pregst", (pregst =="Y" ? 1: 0)));

                cMd.Parameters.Add(new SqlParameter("@NoteValue", NoteValue));
                cMd.Parameters.Add(new SqlParameter("@OthChr", OthChr));
                cMd.Parameters.Add(new SqlParameter("@ManualNtVl", ManualNtVl));

                cMd.Parameters.Add(new SqlParameter("@typ", typ));
                cMd.Parameters.Add(new SqlParameter("@invNature", invNature));
                cMd.Parameters.Add(new SqlParameter("@remark", remarks));
                cMd.Parameters.Add(new SqlParameter("@pos_flat", pos_flat));
                cMd.Parameters.Add(new SqlParameter("@pos_building", pos_building));
                cMd.Parameters.Add(new SqlParameter("@pos_road", pos_road));
                cMd.Parameters.Add(new SqlParameter("@pos_area", pos_area));
                cMd.Parameters.Add(new SqlParameter("@pos_city", pos_city));
                cMd.Parameters.Add(new SqlParameter("@pos_pincode", pos_pincode));
                cMd.Parameters.Add(new SqlParameter("@pos_country", pos_country));
                cMd.Parameters.Add(new SqlParameter("@pos_officephone", pos_officephone));
                cMd.Parameters.Add(new SqlParameter("@pos_otherphone", pos_otherphone));
                cMd.Parameters.Add(new SqlParameter("@pos_name", pos_name));
                cMd.Parameters.Add(new SqlParameter("@pos_gstin", pos_gstin));
                cMd.Parameters.Add(new SqlParameter("@pos_state_cd", pos_state_cd));

                cMd.Parameters.Add(new SqlParameter("@Ew_TranporterDocNo", Ew_TranporterDocNo));
                cMd.Parameters.Add(new SqlParameter("@Ew_TranporterDocDate", Ew_TranporterDocDate));
                cMd.Parameters.Add(new SqlParameter("@Ew_DOCUMENTTYPE", Ew_DOCUMENTTYPE));
                cMd.Parameters.Add(new SqlParameter("@EWanyHow", EWanyHow));
                cMd.Parameters.Add(new SqlParameter("@EWNotanyHow", EWNotanyHow));
                cMd.Parameters.Add(new SqlParameter("@EWGSTIN", EWGSTIN));
                cMd.Parameters.Add(new SqlParameter("@TradeName", TradeName));
                cMd.Parameters.Add(new SqlParameter("@EWAddress1", EWAddress1));
                cMd.Parameters.Add(new SqlParameter("@EWAddress2", EWAddress2));
                cMd.Parameters.Add(new SqlParameter("@EWstate", EWstate));
                cMd.Parameters.Add(new SqlParameter("@EWplace", EWplace));
                cMd.Parameters.Add(new SqlParameter("@EWPincode", EWPincode));

                cMd.Parameters.Add(new SqlParameter("@Ew_SubType", Ew_SubType));
                cMd.Parameters.Add(new SqlParameter("@Ew_TransporterName", Ew_TransporterName));
                cMd.Parameters.Add(new SqlParameter("@Ew_TransporterId", Ew_TransporterId));
                cMd.Parameters.Add(new SqlParameter("@Ew_Mode", Ew_Mode));
                cMd.Parameters.Add(new SqlParameter("@Ew_AppDistance", Ew_AppDistance));
                cMd.Parameters.Add(new SqlParameter("@Ew_VehicleNo", Ew_VehicleNo));
                cMd.Parameters.Add(new SqlParameter("@Ew_VehicleType", Ew_VehicleType));
                cMd.Parameters.Add(new SqlParameter("@crncyCode", crncyCode));
                cMd.Parameters.Add(new SqlParameter("@isRefundClm", isRefundClm));
                cMd.Parameters.Add(new SqlParameter("@CountryCode", CountryCode));
                
                // Sec9_5 defaults to 0 when a caller omits it, so this parameter is sent on every
                // call.
                cMd.Parameters.Add(new SqlParameter("@Sec9_5", Sec9_5));

                // The scalar is narrowed to Int32 even though the method returns long, so the
                // returned id must fit in Int32 or Convert.ToInt32 throws OverflowException.
                DcNoteId = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return DcNoteId;
        }

	public int SaveUpdateDCNoteItem(int Year, string CodeNo, string Period, string Supply_Type, int DcNoteId, int ItemAutoID, string inum, string idt,
            string hsn_sc, string desc, decimal Qty, string itemUnit, decimal val, decimal irt, decimal iamt, decimal crt, decimal camt, decimal srt, decimal samt,
            decimal igstavbl, decimal cgstavbl, decimal sgstavbl, decimal igstused, decimal cgstused, decimal sgstused, string eligibilitytype, bool Amendment
            , decimal csrt, decimal csamt, decimal cessavbl, decimal cessused, string goodservice, decimal rate, decimal total, decimal discount)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 3));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", Supply_Type.ToUpper().Trim()));

                cMd.Parameters.Add(new SqlParameter("@DcNoteId", DcNoteId));
                cMd.Parameters.Add(new SqlParameter("@autoid", ItemAutoID));
                cMd.Parameters.Add(new SqlParameter("@inum", inum));
                cMd.Parameters.Add(new SqlParameter("@idt", idt));
                cMd.Parameters.Add(new SqlParameter("@hsn_sc", hsn_sc));
                cMd.Parameters.Add(new SqlParameter("@desc", desc));
                cMd.Parameters.Add(new SqlParameter("@Qty", Qty));
                cMd.Parameters.Add(new SqlParameter("@itemUnit", itemUnit));
                cMd.Parameters.Add(new SqlParameter("@val", val));
                cMd.Parameters.Add(new SqlParameter("@irt", irt));
                cMd.Parameters.Add(new SqlParameter("@iamt", iamt));
                cMd.Parameters.Add(new SqlParameter("@crt", crt));
                cMd.Parameters.Add(new SqlParameter("@camt", camt));
                cMd.Parameters.Add(new SqlParameter("@srt", srt));
                cMd.Parameters.Add(new SqlParameter("@samt", samt));
                cMd.Parameters.Add(new SqlParameter("@csrt", csrt));
                cMd.Parameters.Add(new SqlParameter("@csamt", csamt));
                cMd.Parameters.Add(new SqlParameter("@igstavbl", igstavbl));
                cMd.Parameters.Add(new SqlParameter("@cgstavbl", cgstavbl));
                cMd.Parameters.Add(new SqlParameter("@sgstavbl", sgstavbl));
                cMd.Parameters.Add(new SqlParameter("@igstused", igstused));
                cMd.Parameters.Add(new SqlParameter("@cgstused", cgstused));
                cMd.Parameters.Add(new SqlParameter("@sgstused", sgstused));
                cMd.Parameters.Add(new SqlParameter("@cessavbl", cessavbl));
                cMd.Parameters.Add(new SqlParameter("@cessused", cessused));

                cMd.Parameters.Add(new SqlParameter("@goodservice", goodservice));
                cMd.Parameters.Add(new SqlParameter("@eligibilitytype", eligibilitytype));
                cMd.Parameters.Add(new SqlParameter("@Amendment", (Amendment ? 1 : 0)));
                cMd.Parameters.Add(new SqlParameter("@rate", rate));
                cMd.Parameters.Add(new SqlParameter("@total", total));
                cMd.Parameters.Add(new SqlParameter("@discount", discount));
                // A null scalar becomes 0 through Convert.ToInt32, and non-numeric text throws
                // FormatException; the value returned is whatever the procedure reported.
                ItemAutoID = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return ItemAutoID;
        }

	public DataSet GetDCNote(string CodeNo, int Year, int Period, long DCNoteId, string SupplyType, int AmendMent, string recSupId)
        {
        // A new DataSet is created first so tables from an earlier call on this instance are not
        // mixed into this result.
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 4));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@dcnoteId", DCNoteId));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@AmendMent", AmendMent));
                if (recSupId != "") cMd.Parameters.Add(new SqlParameter("@recSupId", recSupId));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

    public DataSet GetDCNote(string CodeNo, int Year, int Period, long DCNoteId, string SupplyType, int AmendMent)
        {
        return GetDCNote( CodeNo,  Year,  Period,  DCNoteId,  SupplyType,  AmendMent, "-1");
        }

	/// <summary>
	/// Deletes a note with query type 5 and returns the procedure's scalar as text. The bool
	/// Amendment is passed as is, so ADO.NET infers a bit parameter rather than the 1/0 integer
	/// that other methods send.
	/// </summary>
	public string DeleteDCNote(string CodeNo, int Year, int Period, int DCNoteId, string SupplyType, bool Amendment)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 5));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@dcnoteId", DCNoteId));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@Amendment", Amendment));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

	public bool CheckDuplicationNoteNo(string CodeNo, int YearID, int NoteID, string SupplyType, string cgstin, string NoteNo, string Amendment)
        {
        dataConnSQL dc = new dataConnSQL(DB.ID, YearID);
        string cnt = dc.ExecSclrQry("usp_gst_DCNote", "@QryTyp~@codeno~@noteid~@supply_type~@cgstin~@nt_num~@Period~@Amendment",
                                        new object[8] { 56, CodeNo, NoteID, SupplyType, cgstin, NoteNo, 1, Amendment == "Y" ? 1 : 0 });
        if (Convert.ToInt32(cnt) > 0)
            {
            return true;
            }
        return false;
        }

	public string DelNoteItem(string CodeNo, int Year, int Period, int DCNoteId, string SupplyType, int NoteItemID, bool isAmend)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 6));
                if (isAmend)
                    cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@dcnoteId", DCNoteId));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@NoteItemID", NoteItemID));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

    #endregion -- Delivery Note ---

    #region -- NilTaxableSupplies ---

	/// <summary>
	/// Reads with query type 7 for the given period and supply type into a fresh DataSet.
	/// GetNillCreditableSupplies below is the same call with query type 9.
	/// </summary>
	public DataSet GetNillTaxableSupplies(string CodeNo, int Year, int Period, string SupplyType)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 7));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	/// <summary>
	/// Same shape as GetNillTaxableSupplies, differing only in query type 9. It also resets the
	/// shared data field before filling.
	/// </summary>
	public DataSet GetNillCreditableSupplies(string CodeNo, int Year, int Period, string SupplyType)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 9));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	public int SaveUpdateNilTaxSupp(string codeno, int Year, int monthid, string itm_ty, string sply_ty,
            decimal nil_amt, decimal expt_amt, decimal ngsup_amt, string inv_status, decimal nil_amt_mn, decimal expt_amt_mn, decimal ngsup_amt_mn,
            string supp_typ, int NilTaxSuppid)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 8));
                cMd.Parameters.Add(new SqlParameter("@codeno", codeno));
                cMd.Parameters.Add(new SqlParameter("@Period", monthid));
                cMd.Parameters.Add(new SqlParameter("@itm_ty", itm_ty));
                cMd.Parameters.Add(new SqlParameter("@sply_ty", sply_ty));
                cMd.Parameters.Add(new SqlParameter("@nil_amt", nil_amt));
                cMd.Parameters.Add(new SqlParameter("@expt_amt", expt_amt));
                cMd.Parameters.Add(new SqlParameter("@ngsup_amt", ngsup_amt));
                // The literal four-character text "null" becomes an empty string; an actual null
                // reference is passed on unchanged.
                cMd.Parameters.Add(new SqlParameter("@inv_status", (inv_status == "null" ? "" : inv_status)));
                cMd.Parameters.Add(new SqlParameter("@nil_amt_mn", nil_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@expt_amt_mn", expt_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@ngsup_amt_mn", ngsup_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@supply_type", supp_typ));
                cMd.Parameters.Add(new SqlParameter("@NilTaxSupp", NilTaxSuppid));
                NilTaxSuppid = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return NilTaxSuppid;
        }

	/// <summary>
	/// Deletes one row by autoid with query type 10 and returns the procedure's scalar as text.
	/// </summary>
	public string DelNilCreditSupply(string CodeNo, int Year, int Period, int autoid, string SupplyType)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 10));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoid));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }
    #endregion -- NilTaxableSupplies ---

    #region -- CreditableSupplies ---

	public int SaveCreditSupply(int Year, string CodeNo, string Period, string Supply_Type, int autoID, string itm_status, string nature, string hsn_sac
                        , decimal cmp_amt, decimal cmp_amt_mn, decimal unreg_amt, decimal unreg_amt_mn, decimal exmpt_amt, decimal exmpt_amt_mn
                        , decimal nilrate_amt, decimal nilrate_amt_mn, decimal nongst_amt, decimal nongst_amt_mn)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 11));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoID));
                cMd.Parameters.Add(new SqlParameter("@codeno", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", Supply_Type));
                
                cMd.Parameters.Add(new SqlParameter("@itm_status", itm_status));
                cMd.Parameters.Add(new SqlParameter("@nature", nature));
                cMd.Parameters.Add(new SqlParameter("@hsn_sac", hsn_sac));
                cMd.Parameters.Add(new SqlParameter("@cmp_amt", cmp_amt));
                cMd.Parameters.Add(new SqlParameter("@cmp_amt_mn", cmp_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@unreg_amt", unreg_amt));
                cMd.Parameters.Add(new SqlParameter("@unreg_amt_mn", unreg_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@exmpt_amt", exmpt_amt));
                cMd.Parameters.Add(new SqlParameter("@exmpt_amt_mn", exmpt_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@nilrate_amt", nilrate_amt));
                cMd.Parameters.Add(new SqlParameter("@nilrate_amt_mn", nilrate_amt_mn));
                cMd.Parameters.Add(new SqlParameter("@nongst_amt", nongst_amt));
                cMd.Parameters.Add(new SqlParameter("@nongst_amt_mn", nongst_amt_mn));

                autoID = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return autoID;
        }

    #endregion -- CreditableSupplies ---

    #region  -- Sales Without Invoice ---

	/// <summary>
	/// Forwards to SaveInItemTable with entry type "SWOI". The empty doc_num and doc_dt it passes
	/// are never sent, because SaveInItemTable adds those only for "SIIE".
	/// </summary>
	public int SaveUpdateSWOIItem(int Year, string Period, string CodeNo, int ItemAutoID, int invId,
                string itm_status, string ty, string hsn_sc, decimal txval, decimal irt,
                decimal iamt, decimal crt, decimal camt, decimal srt, decimal samt, string desc,
                decimal qty, string inv_type, string ItemUnit, decimal CessRate, decimal CessAmt, decimal rate, decimal total, decimal discount, bool amendment)
        {
        return SaveInItemTable("SWOI", Year, Period, CodeNo, ItemAutoID, invId,
                 itm_status, ty, hsn_sc, txval, irt, iamt, crt, camt, srt, samt,
                 desc, qty, inv_type, ItemUnit, CessRate, CessAmt, "", "",
                 rate, total, discount, amendment);
        }

	/// <summary>
	/// Runs query type 54 with the current and previous period, the invoice id and supp_type, and
	/// returns the scalar as the resulting id. MoveSIIEDtl below is the same call with query type
	/// 55.
	/// </summary>
	public int MoveSWOIDtl(int Year, string CodeNo, string supply_type, int Period, int pre_period, int invId,
                         string supp_type)
        {
        string connectionString = new Function().GetDatabaseString(DB.ID, Year);
        try
            {
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 54));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@supp_type", supp_type));
                cMd.Parameters.Add(new SqlParameter("@pre_period", pre_period));
                invId = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return invId;
        }

	/// <summary>
	/// Identical to MoveSWOIDtl apart from query type 55. invId is sent and then replaced by the
	/// procedure's scalar.
	/// </summary>
	public int MoveSIIEDtl(int Year, string CodeNo, string supply_type, int Period, int pre_period, int invId,
        string supp_type)
        {
        string connectionString = new Function().GetDatabaseString(DB.ID, Year);
        try
            {
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 55));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@supp_type", supp_type));
                cMd.Parameters.Add(new SqlParameter("@pre_period", pre_period));
                invId = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return invId;
        }

	public int SaveUpdateSWOIDtl(int Year, string CodeNo, string Period, string Supply_Type, string ctin,
                                string cname, string supst_cd, string doc_num, string inv_status, int invId, 
                                string typ, string doc_dt, bool Amendment, string org_doc_num, string org_doc_dt, string POS, string Category, string remark)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 12));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ctin", ctin));
                cMd.Parameters.Add(new SqlParameter("@cname", cname));
                cMd.Parameters.Add(new SqlParameter("@Category", Category));
                cMd.Parameters.Add(new SqlParameter("@supst_cd", supst_cd));
                cMd.Parameters.Add(new SqlParameter("@doc_num", doc_num));
                cMd.Parameters.Add(new SqlParameter("@inv_status", inv_status));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@typ", typ));
                cMd.Parameters.Add(new SqlParameter("@supp_type", Supply_Type));
                cMd.Parameters.Add(new SqlParameter("@doc_dt", doc_dt));
                cMd.Parameters.Add(new SqlParameter("@pos", POS));
                cMd.Parameters.Add(new SqlParameter("@remark", remark));

                if (Amendment)
                    {
                    cMd.Parameters.Add(new SqlParameter("@Amendment", (Amendment ? 1 : 0)));
                    cMd.Parameters.Add(new SqlParameter("@org_doc_num", org_doc_num));
                    cMd.Parameters.Add(new SqlParameter("@org_doc_dt", org_doc_dt));
                    }

                invId = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return invId;
        }
        
	public DataSet GetSWOIItemList(string CodeNo, int Year, int Period, int invId, string Amendment)
        {
        return GetItemList("SWOI", CodeNo, Year, Period, invId,Amendment);
        }

	public DataSet GetSWOIMain(string CodeNo, int Year, int Period, string supply_type, bool Amendment, int entryfilter)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                if (Period < 21)
                    {
                    cn.Open();
                    // Example: Period 13 gives per 1, and i then runs from 1 to 12. Period 7 gives
                    // per 7, and a single pass with i 7 ends at the break below.
                    int per = (Period == 13 ? 1 : Period);
                    for (int i = per; i <= 12; i++)
                        {
                        SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                        cMd.CommandType = CommandType.StoredProcedure;

                        cMd.Parameters.Add(new SqlParameter("@QryTyp", 15));
                        cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                        cMd.Parameters.Add(new SqlParameter("@Period", i));
                        cMd.Parameters.Add(new SqlParameter("@supp_type", supply_type));
                        cMd.Parameters.Add(new SqlParameter("@Amendment", (Amendment ? 1 : 0)));
                        cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                        cMd.Parameters.Add(new SqlParameter("@reprate", reprate));
                        new dataConnSQLGST().Fill(cMd, data);
                        // Only Period 13 keeps looping; every other value leaves after its first
                        // Fill.
                        if (Period != 13)
                            {
                            break;
                            }
                        }
                    }
                // Values below 21 never reach this branch, so the two branches never both run.
                // This branch sends the period unchanged and leaves out @reprate.
                if (Period >= 21)
                    {
                    SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                    cMd.CommandType = CommandType.StoredProcedure;

                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 15));
                    cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cMd.Parameters.Add(new SqlParameter("@Period", Period));
                    cMd.Parameters.Add(new SqlParameter("@supp_type", supply_type));
                    cMd.Parameters.Add(new SqlParameter("@Amendment", (Amendment ? 1 : 0)));
                    cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                    new dataConnSQLGST().Fill(cMd, data);
                    }
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	/// <summary>
	/// Routes to DeleteItem with entry type "SWOI", which sends query type 16.
	/// </summary>
	public string DeleteSwoiItem(string CodeNo, int Year, int Period, int autoid, string SupplyType, bool Amendment)
        {
        return DeleteItem("SWOI", CodeNo, Year, Period, autoid, SupplyType, Amendment);
        }

	/// <summary>
	/// Deletes a header with query type 17. Amendment is passed as a bool, so it is sent as a bit,
	/// and the procedure's scalar comes back as text.
	/// </summary>
	public string DeleteSwoiMain(string CodeNo, int Year, int Period, int invId, string SupplyType, bool Amendment)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 17));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@Amendment", Amendment));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

    #endregion  -- Sales Without Invoice ---

    #region -- Sales Invoice To Export Entity / FS---
	
    public DataSet GetSIIEItemList(string CodeNo, int Year, int Period, int invId, bool isAmended)
        {
        return GetItemList("SIIE", CodeNo, Year, Period, invId, (isAmended ? "Y" : "N"));
        }

	/// <summary>
	/// Routes to DeleteItem with entry type "SIIE"; the same query type 16 is sent as for SWOI
	/// items.
	/// </summary>
	public string DeleteSiieItem(string CodeNo, int Year, int Period, int autoid, string SupplyType, bool isAmend)
        {
        return DeleteItem("SIIE", CodeNo, Year, Period, autoid, SupplyType,isAmend);
        }

	public string DeleteSiieMain(string CodeNo, int Year, int Period, int invId, string SupplyType, bool isAmend)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 21));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                if (isAmend) cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

	public DataSet GetSIIEMain(string CodeNo, int Year, int Period, string supply_type, int entryfilter, bool Amendment)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                if (Period < 21)
                    {
                    cn.Open();
                    int per = (Period == 13 ? 1 : Period);
                    for (int i = per; i <= 12; i++)
                        {
                        SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                        cMd.CommandType = CommandType.StoredProcedure;

                        cMd.Parameters.Add(new SqlParameter("@QryTyp", 18));
                        cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                        cMd.Parameters.Add(new SqlParameter("@period", i));
                        cMd.Parameters.Add(new SqlParameter("@supp_type", supply_type));
                        cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                        cMd.Parameters.Add(new SqlParameter("@reprate", reprate));
                        if (Amendment) cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                        new dataConnSQLGST().Fill(cMd, data);
                        if (Period != 13)
                            {
                            break;
                            }
                        }
                    }
                else if (Period >= 21)
                    {
                    cn.Open();
                    SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                    cMd.CommandType = CommandType.StoredProcedure;

                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 18));
                    cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cMd.Parameters.Add(new SqlParameter("@period", Period));
                    cMd.Parameters.Add(new SqlParameter("@supp_type", supply_type));
                    cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                    if (Amendment) cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                    new dataConnSQLGST().Fill(cMd, data);
                    }
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	public int SaveUpdateSIIEDetail(int Year, string CodeNo, string Period, string Supply_Type, string ctin,
                                    string cname, string supst_cd, 
                                    string inv_status, int invId, string typ, string idt, string inum, string pos, bool amendment, string remark)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 19));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ctin", ctin));
                cMd.Parameters.Add(new SqlParameter("@cname", cname));
                cMd.Parameters.Add(new SqlParameter("@supst_cd", supst_cd));
                cMd.Parameters.Add(new SqlParameter("@inv_status", inv_status));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@typ", typ));
                cMd.Parameters.Add(new SqlParameter("@supp_type", Supply_Type));
                cMd.Parameters.Add(new SqlParameter("@idt", idt));
                cMd.Parameters.Add(new SqlParameter("@inum", inum));
                cMd.Parameters.Add(new SqlParameter("@pos", pos));
                cMd.Parameters.Add(new SqlParameter("@remark", remark));
                if (amendment) cMd.Parameters.Add(new SqlParameter("@amendment", 1));
                invId = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return invId;
        }

	/// <summary>
	/// Forwards to SaveInItemTable with entry type "SIIE", which makes doc_num and doc_dt part of
	/// the command.
	/// </summary>
	public int SaveUpdateSIIEItem(int Year, string Period, string CodeNo, int ItemAutoID, int invId,
                string itm_status, string ty, string hsn_sc, decimal txval, decimal irt,
                decimal iamt, decimal crt, decimal camt, decimal srt, decimal samt, 
                string desc,decimal qty, string inv_type, string ItemUnit
                , decimal CessRate, decimal CessAmt, string doc_num, string doc_dt
                , decimal rate, decimal total, decimal discount,bool AmendMent)
        {
            return SaveInItemTable("SIIE", Year, Period, CodeNo, ItemAutoID, invId,itm_status, ty
                , hsn_sc, txval, irt, iamt, crt, camt, srt,samt, desc,qty,inv_type,ItemUnit
                , CessRate, CessAmt, doc_num, doc_dt, rate, total, discount,AmendMent);
        }

    /// <summary>
    /// Shared item writer for both entry types, always with query type 13. The procedure's scalar
    /// becomes the returned item id. EntryType only decides whether the document number and date
    /// are sent.
    /// </summary>
    private int SaveInItemTable(string EntryType, int Year, string Period, string CodeNo, int ItemAutoID, int invId,
                string itm_status, string ty, string hsn_sc, decimal txval, decimal irt,
                decimal iamt, decimal crt, decimal camt, decimal srt, decimal samt, 
                string desc,decimal qty, string inv_type, string ItemUnit
                , decimal CessRate, decimal CessAmt, string doc_num, string doc_dt
                , decimal rate,decimal total , decimal discount,bool amendment)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 13));

                // A positive ItemAutoID is sent as @autoid, while zero or a negative value leaves
                // it out. In both cases the returned scalar becomes the result.
                if (ItemAutoID > 0)
                    cMd.Parameters.Add(new SqlParameter("@autoid", ItemAutoID));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@invId", invId));
                cMd.Parameters.Add(new SqlParameter("@hsn_sc", hsn_sc));
                cMd.Parameters.Add(new SqlParameter("@desc", desc));
                cMd.Parameters.Add(new SqlParameter("@qty", qty));
                cMd.Parameters.Add(new SqlParameter("@ItemUnit", ItemUnit));
                cMd.Parameters.Add(new SqlParameter("@txval", txval));
                cMd.Parameters.Add(new SqlParameter("@irt", irt));
                cMd.Parameters.Add(new SqlParameter("@iamt", iamt));
                cMd.Parameters.Add(new SqlParameter("@crt", crt));
                cMd.Parameters.Add(new SqlParameter("@camt", camt));
                cMd.Parameters.Add(new SqlParameter("@srt", srt));
                cMd.Parameters.Add(new SqlParameter("@samt", samt));
                cMd.Parameters.Add(new SqlParameter("@CessRate", CessRate));
                cMd.Parameters.Add(new SqlParameter("@CessAmt", CessAmt));
                cMd.Parameters.Add(new SqlParameter("@itm_status", itm_status));
                cMd.Parameters.Add(new SqlParameter("@inv_type", inv_type));
                cMd.Parameters.Add(new SqlParameter("@ty", ty));
                cMd.Parameters.Add(new SqlParameter("@rate", rate));
                cMd.Parameters.Add(new SqlParameter("@total", total));
                cMd.Parameters.Add(new SqlParameter("@discount", discount));

                // Only an exact "SIIE" sends @doc_num and @doc_dt, so any other text, including
                // "siie", skips them.
                if (EntryType == "SIIE")
                    {
                    cMd.Parameters.Add(new SqlParameter("@doc_num", doc_num));
                    cMd.Parameters.Add(new SqlParameter("@doc_dt", doc_dt));
                    }

                // @Amendment is sent as 1 only when true; false leaves it unsent rather than
                // sending 0.
                if (amendment)
                    cMd.Parameters.Add(new SqlParameter("@Amendment", 1));

                ItemAutoID = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return ItemAutoID;
        }


    #endregion -- Sales Invoice To Export Entity / FS---

    #region -- ITC Reversal ---

	/// <summary>
	/// Lists entries with query type 22, filtered by ent_type and entryfilter, into a fresh
	/// DataSet.
	/// </summary>
	public DataSet GetCrdtRecISDList(string CodeNo, int Year, int Period, string ent_type, int entryfilter)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 22));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	/// <summary>
	/// Reads the items of one entry, selected by crdrecid, with query type 23.
	/// </summary>
	public DataSet GetCrdtRecISDItem(string CodeNo, int Year, int Period, string ent_type, int crdrecid)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 23));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                cMd.Parameters.Add(new SqlParameter("@crdrecid", crdrecid));
                new dataConnSQLGST().Fill(cMd, data);

                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

	/// <summary>
	/// Saves a header with query type 24. crdrecid is sent and then replaced by the returned
	/// scalar, which the caller receives as the id.
	/// </summary>
	public int SaveUpdateCrdtRecISDMain(int Year, string CodeNo, int Period, string ent_type, string cgstin, string cname, string state_cd,
                                        int crdrecid, string mrcntid)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 24));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                cMd.Parameters.Add(new SqlParameter("@cgstin", cgstin));
                cMd.Parameters.Add(new SqlParameter("@cname", cname));
                cMd.Parameters.Add(new SqlParameter("@state_cd", state_cd));
                cMd.Parameters.Add(new SqlParameter("@crdrecid", crdrecid));
                cMd.Parameters.Add(new SqlParameter("@mrcntid", mrcntid));
                crdrecid = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return crdrecid;
        }

	/// <summary>
	/// Saves one item with query type 25 under crdrecid. autoid is sent and then replaced by the
	/// returned scalar. Tax amounts, rates and the available amounts are sent as separate
	/// parameters.
	/// </summary>
	public int SaveUpdateCrdtRecISDItem(int Year, string CodeNo, int Period, string ent_type, int crdrecid, int autoid
                                        , string inv_dt, string inv_no, decimal iamt, decimal camt, decimal samt, decimal cessamt, string itm_status
                                        , decimal inv_val, decimal irt, decimal crt, decimal srt, string txpddt, decimal valtxpaid
                                        , decimal igstavbl, decimal cgstavbl, decimal sgstavbl, decimal cessavbl)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 25));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                cMd.Parameters.Add(new SqlParameter("@crdrecid", crdrecid));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoid));

                cMd.Parameters.Add(new SqlParameter("@inv_dt", inv_dt));
                cMd.Parameters.Add(new SqlParameter("@inv_no", inv_no));
                cMd.Parameters.Add(new SqlParameter("@iamt", iamt));
                cMd.Parameters.Add(new SqlParameter("@camt", camt));
                cMd.Parameters.Add(new SqlParameter("@samt", samt));
                cMd.Parameters.Add(new SqlParameter("@cessamt", cessamt));
                cMd.Parameters.Add(new SqlParameter("@itm_status", itm_status));
                cMd.Parameters.Add(new SqlParameter("@inv_val", inv_val));
                cMd.Parameters.Add(new SqlParameter("@irt", irt));
                cMd.Parameters.Add(new SqlParameter("@crt", crt));
                cMd.Parameters.Add(new SqlParameter("@srt", srt));
                cMd.Parameters.Add(new SqlParameter("@txpddt", txpddt));
                cMd.Parameters.Add(new SqlParameter("@valtxpaid", valtxpaid));
                
                cMd.Parameters.Add(new SqlParameter("@igstavbl", igstavbl));
                cMd.Parameters.Add(new SqlParameter("@cgstavbl", cgstavbl));
                cMd.Parameters.Add(new SqlParameter("@sgstavbl", sgstavbl));
                cMd.Parameters.Add(new SqlParameter("@cessavbl", cessavbl));
                autoid = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return autoid;
        }

	/// <summary>
	/// Deletes a header by crdrecid and ent_type with query type 26 and returns the scalar as text.
	/// </summary>
	public string DeleteCrdtRecISDMain(int Year, string CodeNo, int Period, int crdrecid, string ent_type)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 26));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@crdrecid", crdrecid));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

	/// <summary>
	/// Deletes one item by autoid and ent_type with query type 27 and returns the scalar as text.
	/// </summary>
	public string DeleteCrdtRecISDItem(int Year, string CodeNo, int Period, int autoid, string ent_type)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 27));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoid));
                cMd.Parameters.Add(new SqlParameter("@ent_type", ent_type));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }
    #endregion -- ITC Reversal ---
    #region -- Partial ITC Reversal/Recover ---
    /// <summary>
    /// Lists entries with query type 28 for a period and entryfilter, into a fresh DataSet.
    /// </summary>
    public DataSet GetPartialITCRecList(string CodeNo, int Year, int Period, int entryfilter)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;
                cMd.Parameters.Add(new SqlParameter("@QryTyp", 28));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@entryfilter", entryfilter));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch(Exception ex)
            {
            throw ex;
            }
        return data;
        }
	/// <summary>
	/// Reads the items of one entry, selected by PartRecId, with query type 29.
	/// </summary>
	public DataSet GetPartialITCRecItem(string CodeNo, int Year, int Period, int PartRecId)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;
                cMd.Parameters.Add(new SqlParameter("@QryTyp", 29));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@PartRecId", PartRecId));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch(Exception ex)
            {
            throw ex;
            }
        return data;
        }
	/// <summary>
	/// Saves a header with query type 30. paritcrec is sent and then replaced by the returned
	/// scalar.
	/// </summary>
	public int SaveUpdatePartialITCRecMain(int Year, string CodeNo, int Period, string stin, string cname, string state_cd, int paritcrec)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                    {
                    cn.Open();
                    SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                    cMd.CommandType = CommandType.StoredProcedure;
                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 30));
                    cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cMd.Parameters.Add(new SqlParameter("@period", Period));
                    cMd.Parameters.Add(new SqlParameter("@stin", stin));
                    cMd.Parameters.Add(new SqlParameter("@cname", cname));
                    cMd.Parameters.Add(new SqlParameter("@state_cd", state_cd));
                    cMd.Parameters.Add(new SqlParameter("@paritcrec", paritcrec));
                    paritcrec = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                    }
                }
            catch(Exception ex)
            {
                throw ex;
            }
            return paritcrec;
         }
	/// <summary>
	/// Saves one item with query type 31 under partrecid. Each tax amount is sent alongside its
	/// itc_ counterpart, and the returned scalar replaces autoid.
	/// </summary>
	public int SaveUpdatePartialITCRecItem(int Year, string CodeNo, int Period, int partrecid, int autoid, string doc_typ, string inv_dt, string inv_num, decimal iamt, decimal camt, decimal samt, decimal cessamt, decimal itc_iamt, decimal itc_camt, decimal itc_samt, decimal itc_cessamt, string itm_status)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;
                cMd.Parameters.Add(new SqlParameter("@QryTyp", 31));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@partrecid", partrecid));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoid));
                cMd.Parameters.Add(new SqlParameter("@doc_typ", doc_typ));
                cMd.Parameters.Add(new SqlParameter("@inv_dt", inv_dt));
                cMd.Parameters.Add(new SqlParameter("@inv_num", inv_num));
                cMd.Parameters.Add(new SqlParameter("@iamt", iamt));
                cMd.Parameters.Add(new SqlParameter("@camt", camt));
                cMd.Parameters.Add(new SqlParameter("@samt", samt));
                cMd.Parameters.Add(new SqlParameter("@cessamt", cessamt));
                cMd.Parameters.Add(new SqlParameter("@itc_iamt", itc_iamt));
                cMd.Parameters.Add(new SqlParameter("@itc_camt", itc_camt));
                cMd.Parameters.Add(new SqlParameter("@itc_samt", itc_samt));
                cMd.Parameters.Add(new SqlParameter("@itc_cessamt", itc_cessamt));
                cMd.Parameters.Add(new SqlParameter("@itm_status", itm_status));
                autoid = Convert.ToInt32(new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd));
                }
            }
        catch(Exception ex)
            {
            throw ex;
            }
        return autoid;
        }
	/// <summary>
	/// Deletes one item with query type 32. Both PartRecId and AutoId are sent.
	/// </summary>
	public string DeletePartialITCRecItem(string CodeNo, int Year, int Period, int PartRecId, int AutoId)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;
                cMd.Parameters.Add(new SqlParameter("@QryTyp", 32));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@PartRecId", PartRecId));
                cMd.Parameters.Add(new SqlParameter("@autoid", AutoId));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch(Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }
	/// <summary>
	/// Deletes a header by PartRecId with query type 33 and returns the scalar as text.
	/// </summary>
	public string DeletePartialITCRecMain(string CodeNo, int Year, int Period, int PartRecId)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;
                cMd.Parameters.Add(new SqlParameter("@QryTyp", 33));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@PartRecId", PartRecId));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch(Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

    #endregion -- Partial ITC Reversal/Recover ---

    /// <summary>
    /// Reads with query type 48. isAmendment and isReturnFiled are sent as the integers given, so
    /// callers pass 1 or 0 themselves.
    /// </summary>
    public DataSet GetPrvPndngTrnsfr(string CodeNo, int Year, int Period, string supply_type, int isAmendment, int isReturnFiled)
        {
        data = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 48));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", supply_type));
                cMd.Parameters.Add(new SqlParameter("@amendment", isAmendment));
                cMd.Parameters.Add(new SqlParameter("@isReturnFiled", isReturnFiled));
                new dataConnSQLGST().Fill(cMd, data);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return data;
        }

    /// <summary>
    /// Turns a day-first date string into dd-MMM-yyyy text. Example: "05-03-YYYY" becomes
    /// "05/03/YYYY", then DateTime(YYYY, 3, 5), and prints as "05-Mar-YYYY" under an English
    /// culture.
    /// </summary>
    public string C2D_ddMMMyyyy(string DateDDMMYYYY)
        {
        try
            {
            DateDDMMYYYY = DateDDMMYYYY.Replace("-", "/");
            // Input made only of separators, or empty input, is returned after the dash swap, so
            // "" stays "" and "--" comes back as "//".
            if (DateDDMMYYYY.Replace("/", "") == "")
                return DateDDMMYYYY;
            string[] dateParts = DateDDMMYYYY.Split('/');
            // Fewer than three parts, non-numeric parts or an impossible day or month throw here
            // and fall into the catch.
            DateTime date = new DateTime(Convert.ToInt32(dateParts[2]), Convert.ToInt32(dateParts[1]), Convert.ToInt32(dateParts[0]));
            // MMM uses the current culture's abbreviated month names, so the output text varies
            // with the thread culture.
            string formatted = date.ToString("dd-MMM-yyyy");
            return formatted;
            }
        catch
            {
            // The fallback parses with Convert.ToDateTime under the current culture; if that also
            // fails, its exception leaves the method. A null input throws in Replace above and
            // reaches here, where Convert.ToDateTime gives DateTime.MinValue.
            return Convert.ToDateTime(DateDDMMYYYY).ToString("dd-MMM-yyyy");
            }
        }

    private DataSet GetItemList(string EntryTyp, string CodeNo, int Year, int Period, int invId)
        {
        return GetItemList(EntryTyp, CodeNo, Year, Period, invId, "N");

        }
    private DataSet GetItemList(string EntryTyp, string CodeNo, int Year, int Period, int invId, string Amendment)
            {
            data = new DataSet();
            try
                {
                string connectionString = new Function().GetDatabaseString(DB.ID, Year);
                using (SqlConnection cn = new SqlConnection(connectionString))
                    {
                    cn.Open();
                    SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                    cMd.CommandType = CommandType.StoredProcedure;

                    if (EntryTyp == "SWOI")
                        {
						if (Amendment == "Y") cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                        cMd.Parameters.Add(new SqlParameter("@QryTyp", 14));
                        }
                    else if (EntryTyp == "SIIE")
                        {
						if (Amendment == "Y") cMd.Parameters.Add(new SqlParameter("@Amendment", 1));
                        cMd.Parameters.Add(new SqlParameter("@QryTyp", 20));
                        }

                    cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cMd.Parameters.Add(new SqlParameter("@period", Period));
                    cMd.Parameters.Add(new SqlParameter("@invId", invId));
                    new dataConnSQLGST().Fill(cMd, data);
                    }
                }
            catch (Exception ex)
                {
                throw ex;
                }
            return data;
            }


    private string DeleteItem(string EntryTyp, string CodeNo, int Year, int Period, int autoid, string SupplyType)
        {
        return DeleteItem(EntryTyp, CodeNo, Year, Period, autoid, SupplyType, false);
        }
    private string DeleteItem(string EntryTyp, string CodeNo, int Year, int Period, int autoid, string SupplyType, bool Amendment)
        {
        string returnvalue = "";
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@QryTyp", 16));
                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@autoid", autoid));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@Amendment", (Amendment ? 1 : 0)));
                returnvalue = new dataConnSQLGST().ExecuteScalar(DB.ID, Year, cMd);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return returnvalue;
        }

    /// <summary>
    /// Values above 20 map 21 to 24 to "1st" through "4th", and any other value above 20 to "".
    /// Values up to 20 build a date in month period of a fixed year and print its full name, so 3
    /// gives "March" under an English culture. 0, negative values and 13 to 20 throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string GetMonthName(int period)
        {
        string month = "";
        if (period > 20)
            switch (period)
                {
                case 21:
                    month = "1st";
                    break;
                case 22:
                    month = "2nd";
                    break;
                case 23:
                    month = "3rd";
                    break;
                case 24:
                    month = "4th";
                    break;
                default:
                    break;
                }
        else
            {
            DateTime thisMonth = new DateTime(1900, period, 1);
            month = thisMonth.ToString("MMMM");
            }
        return month;
        }

    /// <summary>
    /// Returns a small JSON-shaped string for the filing row whose Quarter equals
    /// GetMonthName(period) and whose FormNo matches. supply_type "out" selects GSTR1, and anything
    /// else selects GSTR2. Example: period 22 filters on Quarter '2nd' and yields the first
    /// matching row's FilingDate and SNo. Period 13 to 20 throws inside GetMonthName.
    /// </summary>
    public string GetFilingInfo(string supply_type, string codeNo, int year, int period)
        {
        string formNo = (supply_type == "out" ? "GSTR1" : "GSTR2");
        DataTable dtFilingInfo = GetFilingInfo(supply_type, codeNo, year, period, formNo);
        DataView dView = dtFilingInfo.DefaultView;
        dView.RowFilter = string.Format("[Quarter] = '{0}' And FormNo = '{1}'", GetMonthName(period), formNo);
        string filingInfo = "null";
        // The default is the text null, returned when no row passes the filter; only the first
        // matching row is used when several match.
        if (dView.Count > 0)
            filingInfo = " {\"date\": \"" + dView[0]["FilingDate"] + "\", \"sno\": \"" + dView[0]["SNo"] + "\" }";
        return filingInfo;
        }

	/// <summary>
	/// Loads filing rows from uspGetFilingDetail through a dataConnSQL on sSoftwares.OfficeDB with
	/// year argument 0. SoftwareId is fixed at 16, and the year label is year, "-" and year + 1, so
	/// 7 becomes "7-8". Tables[0] throws if the procedure returns no table.
	/// </summary>
	public DataTable GetFilingInfo(string supply_type, string codeNo, int year, int period, string formNo)
        {
        DataTable fDetail = new DataTable("filingEntry");
        dcn = new dataConnSQL(sSoftwares.OfficeDB, 0);
        fDetail = (dcn.FillDataset("uspGetFilingDetail",
                                        "@CodeNo~@FormNo~@SoftwareId~@Yr",
                                        new object[] { codeNo, formNo, 16, year + "-" + (year + 1) }).Tables[0]);
        fDetail.TableName = "filingEntry";
        // Adds an Int32 Period column so the rows can be ordered by month, filled in the loop
        // below.
        fDetail.Columns.Add("Period", typeof(Int32));
        for (int i = 0; i < fDetail.Rows.Count; i++)
            {
            DataRow row = fDetail.Rows[i];
            try
                {
                // Parses "01-" + Quarter + "-" + year after deleting "nd" and "rd" and keeps the
                // month, so Quarter "March" gives 3. Text that cannot be parsed, such as a quarter
                // still carrying "st" or "th", is skipped by the empty catch and keeps DBNull.
                row["Period"] = Convert.ToDateTime("01-" + row["Quarter"].ToString().Replace("nd", "").Replace("rd", "") + "-" + year).Month;
                }
            catch { }
            }
        DataView dView = fDetail.DefaultView;
        // Sorting the default view by Period and calling ToTable returns a new table in that
        // order.
        dView.Sort = "Period";
        return dView.ToTable();
        }


    /// <summary>
    /// Calls usp_gst_GetGSTR2Data for the period into a local DataSet, so the shared data field is
    /// left alone, then passes it to SetDsTableNameRel4 for naming and relations.
    /// </summary>
    public DataSet GetDataGSTR4(string CodeNo, int Year, int Period)
        {
            DataSet ds = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_GetGSTR2Data", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                new dataConnSQLGST().Fill(cMd, ds);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return SetDsTableNameRel4(ds);
        }

	/// <summary>
	/// A result table whose first column name starts with "tbl", in any case, is named after that
	/// column, wherever it sits. Any other table takes the list name at its position. Example: a
	/// table at position 1 whose first column is invId becomes TblB2B. The header and item tables
	/// named here are then linked by relations.
	/// </summary>
	public DataSet SetDsTableNameRel4(DataSet data)
        {
        #region -- Set DataSet Name ---
        string tblLst = "PINFO~TblB2B~TblB2BItem~Tblb2ba~Tblb2baItem~Tblimp_g~Tblimp_gItem~Tblimp_ga~Tblimp_gaItem~Tblimp_s~Tblimp_sItem~Tblimp_sa~Tblimp_saItem~Tblcdn~TblcdnItem~Tblcdna~TblcdnaItem~Tblnil_supplies~Tblitc_rcd~Tblitc_rcdItem~Tbltxi~TbltxiItem~Tblatxi~TblatxiItem~Tbltxpd~TbltxpdItem~Tblhsnsum~Tblb2bur~Tblb2burItem~Tblb2bura~Tblb2buraItem~Tblcdnur~TblcdnurItem~Tblitc_rvsl~TblMisMatch~TblCrdtRec~TblCrdtRecItem~Tblcdnura~TblcdnuraItem~Tbltxpda~TbltxpdaItem";

        string[] tblLstAry = tblLst.Split('~');
        for (int i = 0; i < data.Tables.Count; i++)
            {
            string tableName = data.Tables[i].Columns[0].ColumnName;
            // Positions beyond the 41 list names keep the first column's name when that column
            // does not start with tbl.
            if (!tableName.ToLower().StartsWith("tbl") && tblLstAry.Length > i)
                tableName = tblLstAry[i];
            data.Tables[i].TableName = tableName;
            }
        #endregion -- Set DataSet Name ---

        #region -- Set Table Relation ---
        // Each DataRelation links a header table to its item table on invId or noteid. This
        // constructor also creates constraints, so Add throws if a header key repeats or an item
        // row has no matching header. A missing table or column makes the indexer return null and
        // the constructor fail.
        DataRelation em = new DataRelation("RelB2B", data.Tables["TblB2B"].Columns["invId"],
                                                    data.Tables["TblB2BItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relb2ba", data.Tables["Tblb2ba"].Columns["invId"],
                (data.Tables["Tblb2baItem"].Columns["invId"]));
        data.Relations.Add(em);

        em = new DataRelation("Relimp_g", data.Tables["Tblimp_g"].Columns["invId"],
                                                    data.Tables["Tblimp_gItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relimp_s", data.Tables["Tblimp_s"].Columns["invId"],
                                                    data.Tables["Tblimp_sItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relimp_sa", data.Tables["Tblimp_sa"].Columns["invId"],
                                                    data.Tables["Tblimp_saItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdn", data.Tables["Tblcdn"].Columns["noteid"],
                                                            data.Tables["TblcdnItem"].Columns["noteid"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdna", data.Tables["Tblcdna"].Columns["noteid"],
                                                            data.Tables["TblcdnaItem"].Columns["noteid"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdnura", data.Tables["Tblcdnura"].Columns["noteid"],
                                                            data.Tables["TblcdnuraItem"].Columns["noteid"]);
        data.Relations.Add(em);

        // Column lookups fall back to a case-insensitive match, so invid finds an invId column.
        em = new DataRelation("Reltxpda", data.Tables["Tbltxpda"].Columns["invid"],
                                                            data.Tables["TbltxpdaItem"].Columns["invid"]);
        data.Relations.Add(em);


        em = new DataRelation("Relb2bur", data.Tables["Tblb2bur"].Columns["invId"],
                                                    data.Tables["Tblb2burItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relb2bura", data.Tables["Tblb2bura"].Columns["invId"],
                                                    data.Tables["Tblb2buraItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdnur", data.Tables["Tblcdnur"].Columns["noteid"],
                                 data.Tables["TblcdnurItem"].Columns["noteid"]);
        data.Relations.Add(em);
        #endregion -- Set Table Relation ---

        return data;
        }
		
    /// <summary>
    /// Calls usp_gst_GetGSTR2DataN for the period into a local DataSet and passes it to
    /// SetDsTableNameRel.
    /// </summary>
    public DataSet GetDataGSTR2(string CodeNo, int Year, int Period)
        {
        DataSet ds = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_GetGSTR2DataN", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                new dataConnSQLGST().Fill(cMd, ds);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return SetDsTableNameRel(ds);
        }

	/// <summary>
	/// Names result tables strictly by position from a 28-name list, ignoring column names. The
	/// loop stops at whichever count is shorter, so extra result tables keep the names they had and
	/// unused list names are skipped.
	/// </summary>
	public DataSet SetDsTableNameRel(DataSet data)
        {
        #region -- Set DataSet Name ---
        string tblLst = "PINFO~TblB2B~TblB2BItem~TblImp_g~TblImp_gItem~TblImp_s~TblImp_sItem~Tblcdn~TblcdnItem~Tblnil_supplies~TblAT~TblATPD~Tblhsnsum~Tblcdnur~TblcdnurItem~Tblitc_rvsl~TblB2BUR~TblB2BURItem~TblB2BDel~TblcdnDel~TblATDel~TblATPDDel~TblMarkDInv~TblMarkDCDN~TblAmd1~TblAmd2~TblAmd3~TblAmd4";

        string[] tblLstAry = tblLst.Split('~');
        for (int i = 0; i < data.Tables.Count && i < tblLstAry.Length; i++)
            data.Tables[i].TableName = tblLstAry[i];
        #endregion -- Set DataSet Name ---

        #region -- Set Table Relation ---
        // These relations create the same unique and foreign-key constraints as in
        // SetDsTableNameRel4, so duplicate header keys or orphan items throw on Add.
        DataRelation em = new DataRelation("RelB2B", data.Tables["TblB2B"].Columns["invId"],
                                                    data.Tables["TblB2BItem"].Columns["invId"]);
        data.Relations.Add(em);

        // The list spells TblImp_g and TblB2BUR, while these lookups use Tblimp_g and Tblb2bur.
        // DataTableCollection falls back to a case-insensitive match when only one table fits, so
        // the names still resolve.
        em = new DataRelation("Relimp_g", data.Tables["Tblimp_g"].Columns["invId"],
                                                    data.Tables["Tblimp_gItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relimp_s", data.Tables["Tblimp_s"].Columns["invId"],
                                                    data.Tables["Tblimp_sItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdn", data.Tables["Tblcdn"].Columns["noteid"],
                                                            data.Tables["TblcdnItem"].Columns["noteid"]);
        data.Relations.Add(em);

        em = new DataRelation("Relb2bur", data.Tables["Tblb2bur"].Columns["invId"],
                                                    data.Tables["Tblb2burItem"].Columns["invId"]);
        data.Relations.Add(em);

        em = new DataRelation("Relcdnur", data.Tables["Tblcdnur"].Columns["noteid"],
                                 data.Tables["TblcdnurItem"].Columns["noteid"]);
        data.Relations.Add(em);
        #endregion -- Set Table Relation ---

        return data;
        }

    /// <summary>
    /// Same shape as GetDataGSTR2, but with usp_gst_GetGSTR2DataN_ForCmpRpt, and it also returns
    /// through SetDsTableNameRel.
    /// </summary>
    public DataSet GetDataGSTR2_CmpRpt(string CodeNo, int Year, int Period)
        {
        DataSet ds = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_GetGSTR2DataN_ForCmpRpt", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                new dataConnSQLGST().Fill(cMd, ds);
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return SetDsTableNameRel(ds);
        }
    
    /// <summary>
    /// reportType 1 loads GetDataGSTR2 and 2 loads GetDataGSTR2_CmpRpt; any other value leaves ds
    /// as an empty DataSet. The extra report tables are then added to whichever set was chosen.
    /// </summary>
    public DataSet GetDataGSTR2_ForRpt(string CodeNo, int Year, int Period, int reportType)
        {
        DataSet ds = new DataSet();
        if (reportType == 1)
            ds = GetDataGSTR2(CodeNo, Year, Period);
        else if (reportType == 2)
            ds = GetDataGSTR2_CmpRpt(CodeNo, Year, Period);
        
        DataSet ds2 = new DataSet();
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                SqlCommand cMd = new SqlCommand("usp_gst_GetGSTR2DataN_ForRpt", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                new dataConnSQLGST().Fill(cMd, ds2);
                }
                if(ds2.Tables.Count>0)
                {
                    // The name list has two entries, so at most two result tables are expected; a
                    // third would make tblLstAry[i] throw IndexOutOfRangeException.
                    string tblName = "TblMisMatch~TblCrdtRec";

                    string[] tblLstAry = tblName.Split('~');
                    for (int i = 0; i < ds2.Tables.Count; i++)
                        {
                        ds2.Tables[i].TableName = tblLstAry[i];
                        // A copy is added because a table still owned by ds2 cannot join ds. If ds
                        // already holds a table with the same name, Add throws
                        // DuplicateNameException.
                        ds.Tables.Add(ds2.Tables[i].Copy());
                        }
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        return ds;
        }

    public void UpdatePOS(string CodeNo, int Period, int Year, int InvoiceId, string SupplyType, string NewPos,string PageID,int amendment)
        {
        //-- QryTyp 49 - SWOI POS update
        //-- QryTyp 51 - DCNOTE POS update
        //-- QryTyp 52 - SIIE POS update
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                try
					{
                SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                cMd.CommandType = CommandType.StoredProcedure;

                if (PageID == "SWOI")
                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 49));
                else if (PageID == "SIIE")
                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 52));
                else if (PageID == "DCNOTE")
                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 51));

                cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                cMd.Parameters.Add(new SqlParameter("@period", Period));
                cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                cMd.Parameters.Add(new SqlParameter("@invId", InvoiceId));
                cMd.Parameters.Add(new SqlParameter("@newpos", NewPos));
				cMd.Parameters.Add(new SqlParameter("@amendment", amendment));

                // ExecuteNonQuery reads nothing back, so the method reports success only by
                // returning without an exception.
                new dataConnSQLGST().ExecuteNonQuery(DB.ID, Year, cMd);
				}
					catch (Exception ex)
				{
					throw ex;
				}
				finally
				{
					// Close runs whether or not the call throws, and the enclosing using still
					// disposes the connection afterwards.
					cn.Close();
				}
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        }

    /// <summary>
    /// Runs query type 64 for a period and supply type with ExecuteNonQuery. It uses the same
    /// close-in-finally pattern as UpdatePOS, and returns nothing.
    /// </summary>
    public void UpdateLineItemTotal(string CodeNo, int Period, int Year, string SupplyType)
        {
        try
            {
            string connectionString = new Function().GetDatabaseString(DB.ID, Year);
            using (SqlConnection cn = new SqlConnection(connectionString))
                {
                cn.Open();
                try
                    {
                    SqlCommand cMd = new SqlCommand("usp_gst_DCNote", cn);
                    cMd.CommandType = CommandType.StoredProcedure;
                    cMd.Parameters.Add(new SqlParameter("@QryTyp", 64));
                    cMd.Parameters.Add(new SqlParameter("@codeNo", CodeNo));
                    cMd.Parameters.Add(new SqlParameter("@period", Period));
                    cMd.Parameters.Add(new SqlParameter("@supply_type", SupplyType));
                    new dataConnSQLGST().ExecuteNonQuery(DB.ID, Year, cMd);
                    }
                catch (Exception ex)
                    {
                    throw ex;
                    }
                finally
                    {
                    cn.Close();
                    }
                }
            }
        catch (Exception ex)
            {
            throw ex;
            }
        }
    }
