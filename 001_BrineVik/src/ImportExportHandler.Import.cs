using System;
using System.Data;
using System.IO;
using System.Web;
using GSTExtLib.Sql;
using GSTExtLib.Tally;

/// <summary>
/// The steps of ImportExportHandler that the import/export page runs over GSTExtLib's TallyImport
/// and the tables it stages: the Tally masters and day book read into tempdb, the payment vouchers
/// staged, the voucher types outside GST's four, the mismatch of a JSON import, the checks before
/// the transfer, the stored mappings cleared, and the stock items of the stock summary.
/// </summary>
public partial class ImportExportHandler
{
    /// <summary>The columns of tbl_gst_tally_stockSummary that the stock item screen edits.</summary>
    private const string StockColumns = "HSN_SA_Code, Goods_Service, IGST_Rate, CGST_Rate, SGST_Rate, CESS_Rate, txty, ApplicableFrom, itcint";

    /// <summary>ProcessInvoiceFiles with the HSN check, as TallyImport.ProcessFiles runs by default.</summary>
    public void ProcessInvoiceFiles(string Folder, bool Direct, out DataTable OtherVchTypes)
    {
        ProcessInvoiceFiles(Folder, Direct, out OtherVchTypes, true);
    }

    /// <summary>
    /// Reads the Tally files of the folder (Master.xml, DayBook.xml, StockSummary.xml, GSTRate.xml)
    /// into the tempdb staging tables, Direct when they came from the Tally tool; then gives the
    /// voucher types still to be mapped.
    /// </summary>
    public void ProcessInvoiceFiles(string Folder, bool Direct, out DataTable OtherVchTypes, bool CheckHsn)
    {
        TallyImport import = NewImport();
        import.ImportedDirectly = Direct;
        import.ProcessFiles(Folder, HttpContext.Current.Server.MapPath("~"), CheckHsn);
        OtherVchTypes = GetOtherVoucherTypes();
    }

    /// <summary>ValidateInvoiceImport with the HSN check.</summary>
    public void ValidateInvoiceImport(HttpPostedFile Master, HttpPostedFile DayBook, HttpPostedFile StockSummary, HttpPostedFile GstRates, out DataTable OtherVchTypes)
    {
        ValidateInvoiceImport(Master, DayBook, StockSummary, GstRates, out OtherVchTypes, true);
    }

    /// <summary>
    /// The uploaded Tally files saved into the period's Tally folder under the names ProcessFiles
    /// reads (uploads left empty skipped), then read as ProcessInvoiceFiles reads them.
    /// </summary>
    public void ValidateInvoiceImport(HttpPostedFile Master, HttpPostedFile DayBook, HttpPostedFile StockSummary, HttpPostedFile GstRates, out DataTable OtherVchTypes, bool CheckHsn)
    {
        string dir = CreateTallyDirectory();
        DeleteFiles(dir, "*.xml");
        HttpPostedFile[] files = { Master, DayBook, StockSummary, GstRates };
        string[] names = { "Master.xml", "DayBook.xml", "StockSummary.xml", "GSTRate.xml" };
        for (int i = 0; i < files.Length; i++)
            if (files[i] != null && files[i].ContentLength > 0)
                files[i].SaveAs(Path.Combine(dir, names[i]));
        ProcessInvoiceFiles(dir, false, out OtherVchTypes, CheckHsn);
    }

    /// <summary>
    /// The voucher types of the staged vouchers other than Sales, Purchase, Credit Note and Debit
    /// Note: Name (VOUCHERTYPENAME_ORG, the key the mapping update is sent back under) and its
    /// Parent in Tally's voucher types.
    /// </summary>
    public DataTable GetOtherVoucherTypes()
    {
        return new SqlManager(_year).ExecuteDataSet("SELECT DISTINCT v.VOUCHERTYPENAME_ORG AS Name, t.Parent FROM tempdb.dbo.tbl_gst_tally_vouchers v " +
            "LEFT JOIN tempdb.dbo.tbl_gst_tally_vouchertypes t ON t.Name=v.VOUCHERTYPENAME_ORG AND t.Codeno=v.Client_Id AND t.Finyear=v.FinYear " +
            "AND t.Period=v.Period AND t.BranchId=v.BranchId WHERE v.Client_Id=@codeNo AND v.FinYear=@finyear AND v.Period=@period " +
            "AND v.BranchId=@BranchId AND v.VOUCHERTYPENAME_ORG NOT IN ('Sales','Purchase','Credit Note','Debit Note')", CommandType.Text,
            "@codeNo~@finyear~@period~@BranchId", _codeNo, _year, _period, _branchId).Tables[0];
    }

    /// <summary>
    /// Places the payment voucher file uploaded (not Direct) in the period's Tally folder as
    /// payment_1.xml; Direct, the page has extracted the tool's payment_*.zip there already.
    /// ProcessPaymentVoucherFile stages them.
    /// </summary>
    public void ProcessPaymentVoucherImport(HttpPostedFile Upload, bool Direct)
    {
        if (Direct)
            return;
        string dir = CreateTallyDirectory();
        DeleteFiles(dir, "payment_*.xml");
        Upload.SaveAs(Path.Combine(dir, "payment_1.xml"));
    }

    /// <summary>Step 1 of the pending payments: the payment_*.xml of the Tally folder staged in tempdb; Msg "".</summary>
    public void ProcessPaymentVoucherFile(out string Msg)
    {
        NewImport().ProcessPaymentVoucherFile(Directory.GetFiles(CreateTallyDirectory(), "payment_*.xml"));
        Msg = "";
    }

    /// <summary>The mismatch of a JSON import (source J), built as CreateMismatch builds the others.</summary>
    public DataSet CreateMismatchjson(string SupplyType, string Type, string Source)
    {
        return CreateMismatch(SupplyType, Type, Source);
    }

    /// <summary>The checks before the transfer to GST (usp_gst_XL_ValidateXLDataBeforeTransfer, qtype 1), for every nature and type.</summary>
    public DataSet ValidateDataBeforeTransferToGST()
    {
        return new Gst_XLimport.ClsXLimport().ValidateResolveData_BeforeTransferToGST(_codeNo, _year, _period.ToString(), "", "", "1");
    }

    /// <summary>What those checks found, resolved (qtype 2).</summary>
    public void ResolveDataBeforeTransferToGST()
    {
        new Gst_XLimport.ClsXLimport().ValidateResolveData_BeforeTransferToGST(_codeNo, _year, _period.ToString(), "", "", "2");
    }

    /// <summary>Deletes the client's stored Tally mappings, as MappingManager does before it loads a mapping file.</summary>
    public void ClearTallyMapping()
    {
        new SqlManager(_year).ExecuteNonQuery("DELETE FROM tbl_gst_tally_VoucherMapping WHERE codeno=@codeNo;" +
            "DELETE FROM tbl_gst_tally_PartyMapping WHERE CodeNo=@codeNo;DELETE FROM tbl_gst_LedgerMapping WHERE codeno=@codeNo;" +
            "DELETE FROM tbl_gst_tally_ServiceMapping WHERE CODENO=@codeNo AND Period=@period;" +
            "DELETE FROM tbl_gst_tally_stockSummary WHERE Client_Id=@codeNo AND FinYear=@finyear AND Period=@period;", CommandType.Text,
            "@codeNo~@finyear~@period", _codeNo, _year, _period);
    }

    /// <summary>The stock items of the period's stock summary with the columns the screen edits, AutoId the row key.</summary>
    public DataTable StockItemMapping()
    {
        DataTable table = new SqlManager(_year).ExecuteDataSet("SELECT AutoId, AccountName, " + StockColumns + " FROM tbl_gst_tally_stockSummary " +
            "WHERE Client_Id=@codeNo AND FinYear=@finyear AND Period=@period AND BranchId=@BranchId ORDER BY AccountName", CommandType.Text,
            "@codeNo~@finyear~@period~@BranchId", _codeNo, _year, _period, _branchId).Tables[0];
        table.DataSet.Tables.Remove(table);
        return table;
    }

    /// <summary>Sets one column (of the page's fixed list) of the stock item; "" as NULL, as MappingManager stores empty rates.</summary>
    public string UpdateStockItemDetail(int AutoId, string Column, string Value)
    {
        new SqlManager(_year).ExecuteNonQuery("UPDATE tbl_gst_tally_stockSummary SET [" + Column + "]=@value WHERE AutoId=@autoId AND Client_Id=@codeNo",
            CommandType.Text, "@value~@autoId~@codeNo", Value == "" ? (object)DBNull.Value : Value, AutoId, _codeNo);
        return "done";
    }

    /// <summary>Copies the edited columns of stock item Source to the items whose AutoIds Destination lists (comma-separated).</summary>
    public void UpdateStockItemDetailBulk(string Source, string Destination)
    {
        string set = "";
        foreach (string column in StockColumns.Split(','))
            set += (set == "" ? "" : ", ") + column.Trim() + "=s." + column.Trim();
        new SqlManager(_year).ExecuteNonQuery("UPDATE d SET " + set + " FROM tbl_gst_tally_stockSummary d JOIN tbl_gst_tally_stockSummary s ON s.AutoId=@src " +
            "WHERE d.Client_Id=@codeNo AND ','+@dest+',' LIKE '%,'+CAST(d.AutoId AS varchar(20))+',%'", CommandType.Text,
            "@src~@codeNo~@dest", Source, _codeNo, Destination);
    }

    /// <summary>Blanks the edited columns of the stock items whose AutoIds Destination lists.</summary>
    public void ClearStockItemDetailBulk(string Destination)
    {
        new SqlManager(_year).ExecuteNonQuery("UPDATE tbl_gst_tally_stockSummary SET " + StockColumns.Replace(",", "=NULL,") + "=NULL " +
            "WHERE Client_Id=@codeNo AND ','+@dest+',' LIKE '%,'+CAST(AutoId AS varchar(20))+',%'", CommandType.Text,
            "@codeNo~@dest", _codeNo, Destination);
    }

    /// <summary>Whether the last Tally import held a stock summary (pinfo's Stock_Book, set by ProcessFiles).</summary>
    public bool IsStockBookExists()
    {
        object book = new SqlManager(_year).ExecuteScalar("SELECT Stock_Book FROM syn_cd_tbl_gst_pinfo WHERE CodeNo=@CodeNo", CommandType.Text, "@CodeNo", _codeNo);
        return book != null && book != DBNull.Value && Convert.ToBoolean(book);
    }
}
