/*
 * Turns a list of JSON bill objects into three DataTables (bills, their items and their vehicle
 * entries) and writes them to the database one calendar month at a time. Each row carries
 * docDate_new, the bill's docDate parsed to DateTime, which is used only to filter rows by month.
 * The month loop walks two April-to-March years, ending with the year set in the constructor. For
 * each month that has bills, saveToTempDB bulk-copies that month's rows into tempdb tables, and
 * copyToDatabase then runs a stored procedure for the month. The loop moves the shared _year
 * field, and both helpers read it to open their SqlManager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using GSTExtLib.Sql;
using GSTExtLib;

public class EWInvoice
{
    private string _codeno;
    private string _supplytype;
    private string _apiaction;
    private int _year;
    private int _period;
    private List<JObject> _bills;
    /// <summary>
    /// The three tables start without columns and InsertResponseBill adds their schemas, so it can
    /// run only once per instance: adding the same column names again throws
    /// DuplicateNameException.
    /// </summary>
    DataTable table = new DataTable("bill");
    DataTable tableItem = new DataTable("item");
    DataTable tableVehicle = new DataTable("vehicle");

    public EWInvoice(string CodeNo, int Year, int Period, string SupplyType,string APIAction)
	{
        _codeno = CodeNo;
        _period = Period;
        // Periods 1 to 3 count in the previous year, so Year 2019 with Period 2 gives _year 2018,
        // while Period 5 gives 2019.
        if (_period < 4) _year = Year - 1; else _year = Year;
        _supplytype = SupplyType;
        _apiaction = APIAction;
	}

    /// <summary>
    /// All rows are built before any month is written, so a parse failure on any bill stops the run
    /// before anything reaches the database.
    /// </summary>
    public void InsertResponseBill(List<JObject> bills)
    {
         
        _bills = bills;
        //Create Table Schema
        table.Columns.AddRange(new DataColumn[]{
            new DataColumn("ewbNo", typeof(string)),
            new DataColumn("ewayBillDate", typeof(string)),
            new DataColumn("genMode", typeof(string)),
            new DataColumn("userGstin", typeof(string)),
            new DataColumn("supplyType", typeof(string)),
            new DataColumn("subSupplyType", typeof(string)),
            new DataColumn("docType", typeof(string)),
            new DataColumn("docNo", typeof(string)),
            new DataColumn("docDate", typeof(string)),
            new DataColumn("docDate_new", typeof(DateTime)),
            new DataColumn("fromGstin", typeof(string)),
            new DataColumn("fromTrdName", typeof(string)),
            new DataColumn("fromAddr1", typeof(string)),
            new DataColumn("fromAddr2", typeof(string)),
            new DataColumn("fromPlace", typeof(string)),
            new DataColumn("fromPincode", typeof(string)),
            new DataColumn("fromStateCode", typeof(string)),
            new DataColumn("toGstin", typeof(string)),
            new DataColumn("toTrdName", typeof(string)),
            new DataColumn("toAddr1", typeof(string)),
            new DataColumn("toAddr2", typeof(string)),
            new DataColumn("toPlace", typeof(string)),
            new DataColumn("toPincode", typeof(string)),
            new DataColumn("toStateCode", typeof(string)),
            new DataColumn("totalValue", typeof(string)),
            new DataColumn("totInvValue", typeof(string)),
            new DataColumn("cgstValue", typeof(string)),
            new DataColumn("sgstValue", typeof(string)),
            new DataColumn("igstValue", typeof(string)),
            new DataColumn("cessValue", typeof(string)),
            new DataColumn("transporterId", typeof(string)),
            new DataColumn("transporterName", typeof(string)),
            new DataColumn("status", typeof(string)),
            new DataColumn("actualDist", typeof(string)),
            new DataColumn("noValidDays", typeof(string)),
            new DataColumn("validUpto", typeof(string)),
            new DataColumn("extendedTimes", typeof(string)),
            new DataColumn("rejectStatus", typeof(string)),
            new DataColumn("vehicleType", typeof(string)),
            new DataColumn("actFromStateCode", typeof(string)),
            new DataColumn("actToStateCode", typeof(string)),
            new DataColumn("transactionType", typeof(int)),
        });

        // Item and vehicle rows repeat the parent bill's ewbNo and docDate_new, so the month
        // filter keeps them together with their bill.
        tableItem.Columns.AddRange(new DataColumn[]{
            new DataColumn("ewbNo", typeof(string)),
            new DataColumn("itemNo", typeof(string)),
            new DataColumn("productId",typeof(string)),
            new DataColumn("productName",typeof(string)),
            new DataColumn("productDesc",typeof(string)),
            new DataColumn("hsnCode",typeof(string)),
            new DataColumn("quantity",typeof(string)),
            new DataColumn("qtyUnit", typeof(string)),
            new DataColumn("cgstRate", typeof(string)),
            new DataColumn("sgstRate", typeof(string)),
            new DataColumn("igstRate", typeof(string)),
            new DataColumn("cessRate", typeof(string)),
            new DataColumn("cessAdvol", typeof(string)),
            new DataColumn("taxableAmount",typeof(string)),
            new DataColumn("docDate_new",typeof(DateTime)),
        });

        tableVehicle.Columns.AddRange(new DataColumn[]{
            new DataColumn("ewbNo", typeof(string)),
            new DataColumn("updMode", typeof(string)),
            new DataColumn("vehicleNo", typeof(string)),
            new DataColumn("fromPlace", typeof(string)),
            new DataColumn("fromState", typeof(string)),
            new DataColumn("tripshtNo", typeof(string)),
            new DataColumn("userGSTINTransin", typeof(string)),
            new DataColumn("enteredDate", typeof(string)),
            new DataColumn("transMode", typeof(string)),
            new DataColumn("transDocNo", typeof(string)),
            new DataColumn("transDocDate", typeof(string)),
            new DataColumn("docDate_new", typeof(DateTime)),
        });

        foreach (JObject eBill in bills)
        {
            DataRow drBill = table.NewRow();
            foreach (DataColumn column in table.Columns)
            {
                // Only JSON properties whose names match a column exactly are copied, as trimmed
                // text; missing ones stay DBNull and extra properties are ignored. For the int
                // column transactionType the text must parse as an integer, or the assignment
                // throws.
                if(eBill.Property(column.ColumnName) != null)
                    drBill[column.ColumnName] = eBill.Property(column.ColumnName).Value.ToString().Trim();
            }
            // docDate is required on every bill: without it Property returns null and this line
            // throws, and text that Convert.ToDateTime cannot parse throws FormatException.
            drBill["docDate_new"] = Convert.ToDateTime(eBill.Property("docDate").Value.ToString().Trim());
            table.Rows.Add(drBill);

            if (eBill.Property("itemList") != null)
            {
                // A non-array itemList fails this cast, and each element must be a JObject for the
                // foreach cast.
                JArray AarItemList = (JArray)eBill.Property("itemList").Value;
                foreach (JObject eBillItem in AarItemList)
                {
                    DataRow drBillItem = tableItem.NewRow();
                    // ewbNo comes from the parent bill first; if the item JSON has its own ewbNo,
                    // the column loop overwrites it.
                    drBillItem["ewbNo"] = eBill.Property("ewbNo").Value.ToString();
                    foreach (DataColumn column in tableItem.Columns)
                    {
                        if (eBillItem.Property(column.ColumnName) != null)
                            drBillItem[column.ColumnName] = eBillItem.Property(column.ColumnName).Value.ToString().Trim();
                    }
                    drBillItem["docDate_new"] = Convert.ToDateTime(eBill.Property("docDate").Value.ToString().Trim());
                    tableItem.Rows.Add(drBillItem);
                }
            }

            // The key is matched exactly as spelled here.
            if (eBill.Property("VehiclListDetails") != null)
            {
                JArray AarItemList = (JArray)eBill.Property("VehiclListDetails").Value;
                foreach (JObject eBillVehicle in AarItemList)
                {
                    DataRow drBillVehicle = tableVehicle.NewRow();
                    drBillVehicle["ewbNo"] = eBill.Property("ewbNo").Value.ToString();
                    foreach (DataColumn column in tableVehicle.Columns)
                    {
                        if (eBillVehicle.Property(column.ColumnName) != null)
                            drBillVehicle[column.ColumnName] = eBillVehicle.Property(column.ColumnName).Value.ToString().Trim();
                    }
                    drBillVehicle["docDate_new"] = Convert.ToDateTime(eBill.Property("docDate").Value.ToString().Trim());
                    tableVehicle.Rows.Add(drBillVehicle);
                }
            }
        }

        DataView viewTableBill = table.DefaultView;
        DataView viewTableItem = tableItem.DefaultView;
        DataView viewTableVehicle = tableVehicle.DefaultView;

        // Decrementing first means the pass with y = 0 uses the earlier year and the pass with y =
        // 1 restores the constructor's value. For example, _year 2019 covers Apr 2018 to Mar 2019
        // and then Apr 2019 to Mar 2020.
        _year--;
        
        for (int y = 0; y <= 1; y++)
        {
            
            _year += y;
            // dt is the first day of each month, and every pass starts at 1 April.
            DateTime dt = new DateTime(_year, 4, 01);
            for (int m = 1; m <= 12; m++)
            {
                DateTime db = dt.AddMonths(1);
                // de is the last day of dt's month: dt 1-Feb-2020 gives db 1-Mar-2020 and de
                // 29-Feb-2020.
                DateTime de = db.AddDays(-1);
                string s = dt.ToString("dd-MMM-yyyy");
                string e = de.ToString("dd-MMM-yyyy");
                // All three views get the same inclusive window, so items and vehicles stay with
                // their bills.
                viewTableBill.RowFilter = "docDate_new >= '" + s + "' And docDate_new <= '" + e + "'";
                viewTableItem.RowFilter = "docDate_new >= '" + s + "' And docDate_new <= '" + e + "'";
                viewTableVehicle.RowFilter = "docDate_new >= '" + s + "' And docDate_new <= '" + e + "'";

                if (viewTableBill.Count > 0)
                {
                    // ToTable builds new tables holding only the filtered rows, so the column
                    // changes in saveToTempDB leave the source tables intact for later months.
                    saveToTempDB(viewTableBill.ToTable().Copy(), viewTableItem.ToTable().Copy(), viewTableVehicle.ToTable().Copy());
                    // Runs after the same month's bulk copy, with the month number as period, for
                    // example 4 for April and 1 for January.
                    copyToDatabase(dt.Month);
                }
                dt = dt.AddMonths(1);
            }
        }
        
    }

    private void copyToDatabase(int period)
    {
        // _year here is the April year of the current pass, for example 2018 while January 2019 is
        // processed in the trace above.
        SqlManager sql = new SqlManager(DB.ID, _year);

        // Parameter names are separated by '~' and pair by position with the object array.
        sql.ExecuteNonQuery("usp_eway_copyGSTNData", CommandType.StoredProcedure, "@action~@codeno~@year~@period~@supplytype",
            new object[] { "insert_ewbill", _codeno, _year, period, _supplytype});
    }

    private void saveToTempDB(DataTable tableBills, DataTable tableBillsItem, DataTable tableBillsVehicle)
    {
        // A month without bills returns before anything reaches the database.
        if (tableBills.Rows.Count == 0)return ;

        // docDate_new is removed so it is not part of the bulk-copy column mappings built below.
        tableBills.Columns.Remove("docDate_new");
        tableBillsItem.Columns.Remove("docDate_new");
        tableBillsVehicle.Columns.Remove("docDate_new");

        tableBills.AcceptChanges();
        tableBillsItem.AcceptChanges();
        tableBillsVehicle.AcceptChanges();

        // Adding a column with a DefaultValue fills rows already in the table with that value, so
        // every row is stamped with _codeno. Only the bill table also gets apiaction.
        DataColumn column = new DataColumn("codeno");
        column.DefaultValue = _codeno;
        tableBills.Columns.Add(column);

        DataColumn columnApiAction = new DataColumn("apiaction");
        columnApiAction.DefaultValue = _apiaction;
        tableBills.Columns.Add(columnApiAction);

        column = new DataColumn("codeno");
        column.DefaultValue = _codeno;
        tableBillsItem.Columns.Add(column);

        column = new DataColumn("codeno");
        column.DefaultValue = _codeno;
        tableBillsVehicle.Columns.Add(column);

        SqlManager sql = new SqlManager(DB.ID, _year);

        // Runs before the three bulk copies, with action stru_ewbills and the current codeno.
        sql.ExecuteNonQuery("usp_eway_createTempDbTable", CommandType.StoredProcedure, "@action~@codeno",
           new object[] { "stru_ewbills", _codeno});

        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Each column maps to a destination column of the same name, so the tempdb tables need
        // matching column names.
        foreach (DataColumn columnBill in tableBills.Columns) dic.Add(columnBill.ColumnName, columnBill.ColumnName);
        sql.BulkCopy(dic, "tempdb.dbo.trans_bill", tableBills);

        dic = new Dictionary<string, string>();
        foreach (DataColumn columnBillItem in tableBillsItem.Columns) dic.Add(columnBillItem.ColumnName, columnBillItem.ColumnName);
        sql.BulkCopy(dic, "tempdb.dbo.trans_bill_item", tableBillsItem);

        dic = new Dictionary<string, string>();
        foreach (DataColumn columnBillVehicle in tableBillsVehicle.Columns) dic.Add(columnBillVehicle.ColumnName, columnBillVehicle.ColumnName);
        sql.BulkCopy(dic, "tempdb.dbo.trans_bill_vehicle", tableBillsVehicle);

    }
}
