using System;
using System.Data;
using System.Linq;
using GSTExtLib.Sql;

/// <summary>
/// The Tally steps of ImportExportHandler on which the code names no procedure or table of their
/// own: the selection of the mismatch screen, the payment steps 2 to 5, and the party, service,
/// journal, ledger and group mappings. Each runs usp_gst_ImportExportData, as the page runs it for
/// its other Tally steps, with a purpose named after the step and its arguments as parameters.
/// </summary>
public partial class ImportExportHandler
{
    /// <summary>
    /// usp_gst_ImportExportData for the purpose with the client, year, period and branch, and the
    /// further parameters ("~@name..." with their values).
    /// </summary>
    private DataSet ImportExportData(string Purpose, string Parameters, params object[] Values)
    {
        return new SqlManager(_year).ExecuteDataSet("usp_gst_ImportExportData", CommandType.StoredProcedure,
            "@codenoNew~@purposeNew~@finyearNew~@periodNew~@BranchIdNew" + Parameters,
            new object[] { _codeNo, Purpose, _year, _period, _branchId }.Concat(Values).ToArray());
    }

    /// <summary>Table 0 of the purpose's answer, out of its set and named after the purpose.</summary>
    private DataTable ImportExportTable(string Purpose, string Parameters, params object[] Values)
    {
        DataTable table = ImportExportData(Purpose, Parameters, Values).Tables[0];
        table.DataSet.Tables.Remove(table);
        table.TableName = Purpose;
        return table;
    }

    /// <summary>The first cell of the purpose's answer; "" when it gives none.</summary>
    private string ImportExportMessage(string Purpose, string Parameters, params object[] Values)
    {
        DataSet data = ImportExportData(Purpose, Parameters, Values);
        return data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0 ? data.Tables[0].Rows[0][0].ToString() : "";
    }

    /// <summary>The invids of the table's rows, comma-separated.</summary>
    private static string InvoiceIds(DataTable Table)
    {
        return string.Join(",", Table.Rows.Cast<DataRow>().Select(r => r["invid"].ToString()));
    }

    /// <summary>Stores the rows chosen on the mismatch screen (their invids per table), which the transfer then moves.</summary>
    public void MarkTransfer(DataTable NewInvoice, DataTable EditedInvoice, DataTable MissingInvoice, DataTable AmendedInvoice,
        DataTable AmendMissingInvoice, DataTable GstnMismatch, string SupplyType, string Type, string ImpFor)
    {
        ImportExportData("markTransfer", "~@newInvoiceNew~@editedInvoiceNew~@missingInvoiceNew~@amendedInvoiceNew~@amendMissingInvoiceNew~@gstnMismatchNew~@supplytypeNew~@typeNew~@impForNew",
            InvoiceIds(NewInvoice), InvoiceIds(EditedInvoice), InvoiceIds(MissingInvoice), InvoiceIds(AmendedInvoice),
            InvoiceIds(AmendMissingInvoice), InvoiceIds(GstnMismatch), SupplyType, Type, ImpFor);
    }

    /// <summary>Payment step 2: the staged payments matched with the purchase vouchers dated From to Upto.</summary>
    public void ProcessPurchaseVouchers(DateTime From, DateTime Upto, out string Msg)
    {
        Msg = ImportExportMessage("processPurchaseVouchers", "~@fromDateNew~@uptoDateNew", From, Upto);
    }

    /// <summary>Payment step 3: the same for the notes dated From to Upto.</summary>
    public void ProcessNotes(DateTime From, DateTime Upto, out string Msg)
    {
        Msg = ImportExportMessage("processNotes", "~@fromDateNew~@uptoDateNew", From, Upto);
    }

    /// <summary>Payment step 4: the amendment entries.</summary>
    public void ProcessAmendmentEntries(out string Msg)
    {
        Msg = ImportExportMessage("processAmendmentEntries", "");
    }

    /// <summary>Payment step 5: the payments still pending.</summary>
    public void ProcessPendingPayments(out string Msg)
    {
        Msg = ImportExportMessage("processPendingPayments", "");
    }

    /// <summary>The party list of the staged vouchers updated after the voucher types are mapped.</summary>
    public void UpdatePartyList()
    {
        ImportExportData("updatePartyList", "");
    }

    /// <summary>The stored party mappings applied to the staged vouchers.</summary>
    public void ApplyPartyMapping()
    {
        ImportExportData("applyPartyMapping", "");
    }

    /// <summary>The services of the staged vouchers for the service mapping screen.</summary>
    public DataTable GetServiceList()
    {
        return ImportExportTable("getServiceList", "");
    }

    /// <summary>The journals of the staged vouchers for the journal mapping screen.</summary>
    public DataTable GetJournalList()
    {
        return ImportExportTable("getJournalList", "");
    }

    /// <summary>One service or journal row of the mapping screen (its tick, name and type) stored.</summary>
    public void UpdateUnmappedService(string Tick, string Name, string Dispatch2, string Type)
    {
        ImportExportData("updateUnmappedService", "~@tickNew~@nameNew~@dispatch2New~@typeNew", Tick, Name, Dispatch2, Type);
    }

    /// <summary>The stored service (or journal, as Dispatch2 says) mappings applied to the staged vouchers.</summary>
    public void ApplyServiceMapping(string Dispatch2)
    {
        ImportExportData("applyServiceMapping", "~@dispatch2New", Dispatch2);
    }

    /// <summary>The ledgers of the staged vouchers for the ledger mapping screen.</summary>
    public DataTable LedgerItemMapping()
    {
        return ImportExportTable("ledgerItemMapping", "");
    }

    /// <summary>The return fields a ledger can be mapped to.</summary>
    public DataTable GetReturnFields()
    {
        return ImportExportTable("getReturnFields", "");
    }

    /// <summary>The ledger mapping of the screen saved.</summary>
    public void SaveLedgerItems()
    {
        ImportExportData("saveLedgerItems", "");
    }

    /// <summary>One ledger mapped to the return field Id.</summary>
    public void UpdateLedgerMapping(string Ledger, int Id)
    {
        ImportExportData("updateLedgerMapping", "~@ledgerNew~@IdNew", Ledger, Id);
    }

    /// <summary>The staged ledgers mapped by their primary groups.</summary>
    public void PrimaryGroupMapping()
    {
        ImportExportData("primaryGroupMapping", "");
    }
}
