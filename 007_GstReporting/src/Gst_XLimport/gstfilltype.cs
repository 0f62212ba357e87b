namespace Gst_XLimport
{
    /// <summary>
    /// How fillinvoucher_ledger_inventory_marg fills its tables; the value goes in as the row
    /// offset added to each error's row number. createtable: the tables are made from the sheet
    /// itself, with no heading rows cut off above the data, so the offset is 0.
    /// </summary>
    public static class gstfilltype
    {
        public const int createtable = 0;
    }
}
