/*
 * Plain classes that Newtonsoft.Json fills from the import payload: a RootObject holds billLists,
 * and each BillList carries its header fields plus an itemList of ItemList lines. Property names
 * must match the JSON keys. Numeric properties default to 0 when a key is absent, and Import
 * treats that 0 as missing for fields such as subSupplyType, pincodes and amounts.
 */
using System.Collections.Generic;

namespace GSTRJson.EWBImport.JSClass
{
    /// <summary>
    /// One goods line of a bill. Each accepted line becomes an item row under its bill's InvId.
    /// </summary>
    public class ItemList
    {
        public int itemNo { get; set; }
        public string productName { get; set; }
        public string productDesc { get; set; }
        /// <summary>
        /// Text, so a leading zero from the source is kept for the digit-count check.
        /// </summary>
        public string hsnCode { get; set; }
        public double quantity { get; set; }
        /// <summary>
        /// Compared upper-cased against Import's Unit list; null or empty skips the check.
        /// </summary>
        public string qtyUnit { get; set; }
        public double taxableAmount { get; set; }
        /// <summary>
        /// All four rate fields are checked by exact membership in Import's rate tables.
        /// </summary>
        public double sgstRate { get; set; }
        public double cgstRate { get; set; }
        public double igstRate { get; set; }
        public double cessRate { get; set; }
        public double cessNonAdvol { get; set; }
    }

    /// <summary>
    /// Header of one e-way bill, validated as a whole before any of its items.
    /// </summary>
    public class BillList
    {
        public string userGstin { get; set; }
        /// <summary>
        /// Expected to be "I" or "O"; it chooses which subSupplyType list applies.
        /// </summary>
        public string supplyType { get; set; }
        /// <summary>
        /// Zero means not supplied.
        /// </summary>
        public int subSupplyType { get; set; }
        public string docType { get; set; }
        public string docNo { get; set; }
        public string docDate { get; set; }
        public int transType { get; set; }
        public string fromGstin { get; set; }
        public string fromTrdName { get; set; }
        public string fromAddr1 { get; set; }
        public string fromAddr2 { get; set; }
        public string fromPlace { get; set; }
        /// <summary>
        /// Held as a number, so the 6-digit rule counts the characters of its decimal text.
        /// </summary>
        public int fromPincode { get; set; }
        public int fromStateCode { get; set; }
        public int actualFromStateCode { get; set; }
        public string toGstin { get; set; }
        public string toTrdName { get; set; }
        public string toAddr1 { get; set; }
        public string toAddr2 { get; set; }
        public string toPlace { get; set; }
        public int toPincode { get; set; }
        public int toStateCode { get; set; }
        public int actualToStateCode { get; set; }
        public double totalValue { get; set; }
        public double cgstValue { get; set; }
        public double sgstValue { get; set; }
        public double igstValue { get; set; }
        public double cessValue { get; set; }
        public double TotNonAdvolVal { get; set; }
        public double OthValue { get; set; }
        public double totInvValue { get; set; }
        /// <summary>
        /// Import accepts 0–4, each with its own required transport fields.
        /// </summary>
        public int transMode { get; set; }
        public int transDistance { get; set; }
        public string transporterName { get; set; }
        public string transporterId { get; set; }
        public string transDocNo { get; set; }
        public string transDocDate { get; set; }
        public string vehicleNo { get; set; }
        public string vehicleType { get; set; }
        public int mainHsnCode { get; set; }
        /// <summary>
        /// Each entry is checked in order until the first failing item.
        /// </summary>
        public List<ItemList> itemList { get; set; }
    }

    public class RootObject
    {
        /// <summary>
        /// Not read by Import.Process.
        /// </summary>
        public string version { get; set; }
        /// <summary>
        /// Process throws when this is null.
        /// </summary>
        public List<BillList> billLists { get; set; }
    }
}
