/*
 * Turns marketplace reports received as CSV lines into GST sale, purchase and credit-note rows,
 * with an SAP-style layout and a JioMart layout handled by separate import methods. Each import
 * maps the header line to internal column names through a "Header^Column" list. It then splits the
 * rows by their Type value into invoice, return and cancel tables held in the instance fields
 * dtsale, dtcr and dtcancel, and replaces place-of-supply and state names with the text after '~'
 * in getgststatebyName's result. The prepared tables go to fillinvoucher_ledger_inv. With
 * isAmazonEcom_Multi set they go into the shared tables under common; otherwise they go into local
 * voucher, ledger and inventory tables that are bulk-inserted into tempdb tables before
 * getdupdataofecom runs. The DataTable-based mappers apply the same header matching to sheets
 * whose headings may sit in a data row or span two rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using EvraNia;
using Gst_XLimport;
using GSTExtLib;
using Excel;


namespace XLimportEcom
{
    public partial class ClsXLimportEcom : Gst_XLimport.ClsXLimport
    {
        /// <summary>
        /// Imports an SAP-style report where arr[0] is the header line and each later element is
        /// one data row; supplyType "out" treats the file as sales and any other value as
        /// purchases. tblError is returned both on the early GSTIN-mismatch exit and at the normal
        /// end.
        /// </summary>
        public DataTable importSAPdata(string[] arr, string supplyType)
        {
            dtsale = new DataTable();
            dtcr = new DataTable();
            consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
            int colmax = arr[0].Length;
            string[] allcolname = arr[0].Split(',');
            string colnames = "";
            // The sales and purchase mappings differ only in the two GSTIN headers. For sales,
            // "GSTIN/UIN" lands in PartyGSTIN and the recipient GSTIN in GSTIN; for purchases they
            // swap, so PartyGSTIN is the column compared with the client's own GSTIN in both
            // cases.
            if (supplyType == "out")//sale
            {
                colnames = "Order ID^OrderID" +
                    ",Transactions^Type" +
                    ",Invoice No^InvNo" +
                    ",Invoice Date^InvDate" +
                    ",GSTIN of Recipient^GSTIN" +
                    ",Outlet Name^recname" +
                    ",Place of Supply^Pos" +
                    ",Debit/Credit No^NoteNo" +
                    ",Debit/Credit Date^NoteDate" +
                    ",GSTIN/UIN^PartyGSTIN";
            }
            else // purchase
            {
                colnames = "Order ID^OrderID" +
                    ",Transactions^Type" +
                    ",Invoice No^InvNo" +
                    ",Invoice Date^InvDate" +
                    ",GSTIN of Recipient^PartyGSTIN" +
                    ",Outlet Name^recname" +
                    ",Place of Supply^Pos" +
                    ",Debit/Credit No^NoteNo" +
                    ",Debit/Credit Date^NoteDate" +
                    ",GSTIN/UIN^GSTIN";
            }

            // These item and tax headers are shared by both directions. The CSV mapper creates
            // only InvValue, InvTaxValue and the *_Amt columns as decimal, so the *_Rate columns
            // mapped from the file stay string columns; only rate columns missing from the file
            // are added as decimal.
            colnames = colnames +
                ",Product Description^HSNServ_Name" +
                ",UOM^Unit" +
                ",HSN^HSN" +
                ",Total Quantity^Qty" +
                ",Invoice Value^InvValue" +
                ",Taxable^InvTaxValue" +
                ",Debit/Credit Value^NoteValue" +
                ",Tax - Integrated Tax^IGST_Rate" +
                ",Tax - Central Tax^CGST_Rate" +
                ",Tax - State/UT Tax^SGST_Rate" +
                ",Amount - Central Tax^CGST_Amt" +
                ",Amount - State/UT Tax^SGST_Amt" +
                ",Amount - Integrated Tax^IGST_Amt" +
                ",Amount - Cess^Cess_Amt";
            DataTable dtTbl = new DataTable();

            // The ',' argument splits this mapping list, not the data, so no header text in the
            // list may contain a comma; the header line of arr is split on commas regardless.
            createTblstru_FillData_CSV(arr, colnames, ref dtTbl, ',');

            //check Party gstin(SAP)
            Coffice cf = new Coffice();
            // Reads the client's own GSTIN for Codeno; it is checked against the file below and
            // passed to every fillinvoucher_ledger_inv call.
            string GSTIN = cf.GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();

            string partystatecode = (GSTIN.Length > 2 ? GSTIN.ToString().Substring(0, 2) : "");
            // Only the first data row's PartyGSTIN is compared, as an exact, case-sensitive string
            // match. A file with no data rows, or with no header mapped to PartyGSTIN, skips the
            // check entirely.
            if (dtTbl.Rows.Count > 0 && dtTbl.Columns.Contains("PartyGSTIN"))
            {
                if (GSTIN != dtTbl.Rows[0]["PartyGSTIN"].ToString())
                {
                    // On a mismatch the method returns before splitting rows, so dtsale and dtcr
                    // stay the empty tables created at the top and nothing is filled or inserted.
                    inserterror("SAP", "Party GSTIN not matched", "Party GSTIN", 0);
                    return tblError;
                }
            }
            //check Party gstin(SAP)
            if (dtTbl.Rows.Count > 0)
            {
                // DefaultView is one shared view object, so each RowFilter assignment replaces the
                // previous one and ToTable copies only the rows matching the filter in force at
                // that moment. DataView string comparisons follow the table's CaseSensitive
                // setting, which defaults to false, so "Secondary Billing" also matches 'SECONDARY
                // BILLING'.
                DataView dwview = dtTbl.DefaultView;
                string rowfilter = "";
                string rowfilteron = "";
                // If supplyType is neither "out" nor "in", both filters stay empty. An empty
                // RowFilter selects every row, so the same rows land in both dtsale and dtcr.
                if (supplyType == "out")//sale
                {
                    rowfilter = @"type in ('SECONDARY BILLING','CLAIMS SERVICE')";
                    rowfilteron = "type in ('SALES RETURN')";
                }
                else if (supplyType == "in")// purchase
                {
                    rowfilter = @"type in ('PRIMARY BILLING(PURCHASE)')";
                    rowfilteron = "type in ('PURCHASE RETURN')";
                }

                dwview.RowFilter = rowfilter;
                dtsale = dwview.ToTable();
                dwview = dtTbl.DefaultView;
                dwview.RowFilter = rowfilteron;
                dtcr = dwview.ToTable();
                // NoteNo and NoteDate normally already exist from the Debit/Credit headers, and
                // adding an existing name would throw, hence the Contains guards. NoteType never
                // comes from the mapping.
                if (!dtcr.Columns.Contains("NoteType"))
                    dtcr.Columns.Add("NoteType");
                if (!dtcr.Columns.Contains("NoteNo"))
                    dtcr.Columns.Add("NoteNo");
                if (!dtcr.Columns.Contains("NoteDate"))
                    dtcr.Columns.Add("NoteDate");
                dwview = dtTbl.DefaultView;
                // Cancelled rows are kept in dtcancel; this method does not read them again.
                dwview.RowFilter = "type='cancel'";
                dtcancel = dwview.ToTable();

                //sale entry and credit note entry
                foreach (DataRow dr in dtsale.Rows)
                {
                    // Writing and flushing a single space per row sends output to the client while
                    // the loop runs. The call needs a live HttpContext.Current, so the method can
                    // only run inside a web request.
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    // A non-empty lookup result is taken as "x~y", and the part after the first
                    // '~' replaces the name. An empty result leaves the original text, and a
                    // non-empty result without '~' would throw at index 1.
                    string pos = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    // No SAP header maps to StateName, so this column is the blank one the CSV
                    // mapper adds, and the lookup receives an empty name.
                    string state = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (pos.Length > 0)
                        dr["pos"] = pos.Split('~')[1];
                    if (state.Length > 0)
                        dr["StateName"] = state.Split('~')[1];

                    // Blank recipient names default to "URD". The indexer finds the mapped
                    // "recname" column under "RecName" because DataTable column lookup ignores
                    // case when the name is unique.
                    if (dr["RecName"].ToString() == "")
                        dr["RecName"] = "URD";

                    // In multi-source mode each prepared row is also copied into the shared common
                    // tables, tagged with the "SAP" source name.
                    if (isAmazonEcom_Multi)
                        common.fillincommon_table("sale", "SAP", dr, ref dtsale_common, ref dtcr_common);
                }
                foreach (DataRow dr in dtcr.Rows)
                {
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    // Every return row becomes a credit note ("Cr"); its NoteNo and NoteDate are
                    // the values read from the file's Debit/Credit columns.
                    dr["NoteType"] = "Cr";
                    dr["NoteNo"] = dr["NoteNo"];
                    dr["NoteDate"] = dr["NoteDate"];
                    string pos = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    string state = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (pos.Length > 0)
                        dr["pos"] = pos.Split('~')[1];
                    if (state.Length > 0)
                        dr["StateName"] = state.Split('~')[1];
                    // Unlike sales rows, returns always get "URD" as recipient name, replacing any
                    // Outlet Name value.
                    dr["RecName"] = "URD";
                    if (isAmazonEcom_Multi)
                        common.fillincommon_table("note", "SAP", dr, ref dtsale_common, ref dtcr_common);
                }
                //sale entry and credit note entry
            }
            // The three tables carry the names of the tempdb tables that the non-multi branch
            // bulk-inserts them into; createVoucherLedgerInventoryTable receives them by ref
            // before any filling.
            DataTable dtvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable dtLedger = new DataTable("tbl_gst_tally_ledgers");
            DataTable dtInventory = new DataTable("tbl_gst_tally_inventory");
            createVoucherLedgerInventoryTable(ref dtvoucher, ref dtLedger, ref dtInventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
            getendstartdate(Convert.ToInt32(Period), FinYear);
            startMxRow = 1;
            notcaltax = 1;
            // Sales or purchases are filled under "b2cs", and returns under "cdnur" with voucher
            // type "Credit Note", even for purchases. The multi branch only appends to the common
            // tables under the "SAP" sheet name. The other branch fills the local tables,
            // bulk-inserts them into tempdb and then calls getdupdataofecom, so the fill calls
            // must come before the inserts.
            if (isAmazonEcom_Multi)
            {
                EcomSheetName = "SAP";
                fillinvoucher_ledger_inv(dtsale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                fillinvoucher_ledger_inv(dtsale, dtvoucher, dtLedger, dtInventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, dtvoucher, dtLedger, dtInventory, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                // EcomSheetName is not assigned in this branch, so remveinvalidenteries receives
                // whatever value the field already holds.
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
                consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
                bulkinsertdatainvoucherledgerinv(consString, dtvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, dtLedger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, dtInventory, "tempdb.dbo.tbl_gst_tally_inventory");
                getdupdataofecom();
            }
            return tblError;
        }

        /// <summary>
        /// Imports a JioMart report in the same array layout as importSAPdata. There is no
        /// supplyType parameter: the instance field supplyType picks Sales or Purchase, and rows
        /// are split by Type 'shipment', 'return' and 'cancel'. The client's GSTIN is read but,
        /// unlike in the SAP import, never compared with the file.
        /// </summary>
        public DataTable importJioMartdata(string[] arr)
        {
            dtsale = new DataTable();
            dtcr = new DataTable();
            consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
            int colmax = arr[0].Length;
            string[] allcolname = arr[0].Split(',');
            // JioMart supplies the billing state directly (Customer's Billing State to StateName)
            // and has no Debit/Credit headers, so note fields are derived from invoice fields
            // further down.
            string colnames = "Order ID^OrderID" +
                ",Type^Type" +
                ",Buyer Invoice ID^InvNo" +
                ",Buyer Invoice Date^InvDate" +
                ",Customer/Supplier GSTIN^GSTIN" +
                ",Customer/Supplier Name^recname" +
                ",Customer's Delivery State^Pos" +
                ",Customer's Billing State^StateName";

            colnames = colnames +
                ",Product Title/Description^HSNServ_Name" +
                ",Unit^Unit" +
                ",HSN Code^HSN" +
                ",Item Quantity^Qty" +
                ",Final Invoice Amount^InvValue" +
                ",Taxable Value (Final Invoice Amount -Taxes)^InvTaxValue" +
                ",IGST Rate^IGST_Rate" +
                ",CGST Rate^CGST_Rate" +
                ",SGST Rate (or UTGST as applicable)^SGST_Rate" +
                ",CGST Amount^CGST_Amt" +
                ",SGST Amount (Or UTGST as applicable)^SGST_Amt" +
                ",IGST Amount^IGST_Amt" +
                ",Line CESS Amount^Cess_Amt";
            DataTable dtTbl = new DataTable();

            createTblstru_FillData_CSV(arr, colnames, ref dtTbl, ',');

            //check Party gstin(SAP)
            Coffice cf = new Coffice();
            string GSTIN = cf.GetClientDetailDro("Name", Codeno, 0)["GSTIN"].ToString();
            string partystatecode = (GSTIN.Length > 2 ? GSTIN.ToString().Substring(0, 2) : "");
           
            if (dtTbl.Rows.Count > 0)
            {
                DataView dwview = dtTbl.DefaultView;
                
                    // The filters are literal values, so rows whose Type is none of shipment,
                    // return or cancel end up in no table at all.
                    dwview.RowFilter = "type='shipment'";
                    dtsale = dwview.ToTable();
                    dwview = dtTbl.DefaultView;
                    dwview.RowFilter = "type='return'";
                    dtcr = dwview.ToTable();
                    // These columns are added without Contains guards; this is safe because no
                    // JioMart header maps to these names, and a duplicate would throw
                    // DuplicateNameException. They exist only when the file had data rows;
                    // otherwise dtcr stays a table with no columns.
                    dtcr.Columns.Add("NoteType");
                    dtcr.Columns.Add("NoteNo");
                    dtcr.Columns.Add("NoteDate");
                
                dwview = dtTbl.DefaultView;
                dwview.RowFilter = "type='cancel'";
                dtcancel = dwview.ToTable();

                //sale entry and credit note entry
                foreach (DataRow dr in dtsale.Rows)
                {
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    string pos = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    string state = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (pos.Length > 0)
                        dr["pos"] = pos.Split('~')[1];
                    if (state.Length > 0)
                        dr["StateName"] = state.Split('~')[1];
                    // Every JioMart sale is recorded under "URD", replacing the Customer/Supplier
                    // Name value read from the file.
                    dr["RecName"] = "URD";
                        if (isAmazonEcom_Multi)
                            common.fillincommon_table("sale", "JIOMART", dr, ref dtsale_common, ref dtcr_common);
                }
                foreach (DataRow dr in dtcr.Rows)
                {
                    HttpContext.Current.Response.Write(" ");
                    HttpContext.Current.Response.Flush();
                    dr["NoteType"] = "Cr";
                    // A return row has no separate note number, so the buyer invoice ID and date
                    // become the note's number and date. Example: a return with InvNo "R1" and
                    // InvDate "05-04" gets NoteNo "R1" and NoteDate "05-04".
                    dr["NoteNo"] = dr["InvNo"];
                    dr["NoteDate"] = dr["InvDate"];
                    string pos = getgststatebyName(dr["pos"].ToString(), FinYear.ToString());
                    string state = getgststatebyName(dr["StateName"].ToString(), FinYear.ToString());
                    if (pos.Length > 0)
                        dr["pos"] = pos.Split('~')[1];
                    if (state.Length > 0)
                        dr["StateName"] = state.Split('~')[1];
                    dr["RecName"] = "URD";
                        if (isAmazonEcom_Multi)
                            common.fillincommon_table("note", "JIOMART", dr, ref dtsale_common, ref dtcr_common);
                }
                //sale entry and credit note entry
            }
            // When the file has data rows, the credit table holds InvNo and InvDate from the Buyer
            // Invoice ID and Buyer Invoice Date headers. They are dropped so
            // the note is built only from the note fields.
            if (dtcr.Columns.Contains("InvNo"))
                dtcr.Columns.Remove("InvNo");
            if (dtcr.Columns.Contains("InvDate"))
                dtcr.Columns.Remove("InvDate");

            DataTable dtvoucher = new DataTable("tbl_gst_tally_vouchers");
            DataTable dtLedger = new DataTable("tbl_gst_tally_ledgers");
            DataTable dtInventory = new DataTable("tbl_gst_tally_inventory");
            createVoucherLedgerInventoryTable(ref dtvoucher, ref dtLedger, ref dtInventory, FinYear.ToString(), Codeno, Period, supplyType, false, true, Gst_XLimport.ClsXLimport.ExecutionSource.Software, consString, false);
            getendstartdate(Convert.ToInt32(Period), FinYear);
            startMxRow = 1;
            notcaltax = 1;
            // The routing matches the SAP import, with "JIOMART" as the sheet name in multi-source
            // mode and the same bulk insert and duplicate check otherwise.
            if (isAmazonEcom_Multi)
            {
                EcomSheetName = "JIOMART";
                fillinvoucher_ledger_inv(dtsale, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, common.tblvoucher_multi, common.tblledger_multi, common.tblinventory_multi, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
            }
            else
            {
                fillinvoucher_ledger_inv(dtsale, dtvoucher, dtLedger, dtInventory, supplyType == "out" ? "Sales" : "Purchase", "b2cs", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                fillinvoucher_ledger_inv(dtcr, dtvoucher, dtLedger, dtInventory, "Credit Note", "cdnur", Codeno, FinYear.ToString(), Period, supplyType, GSTIN, false, true);
                remveinvalidenteries(ref dtsale, EcomSheetName, supplyType, Codeno, Period, FinYear.ToString());
                consString = new EvraNia.Function.Function().GetDatabaseString(DB.ID, FinYear);
                bulkinsertdatainvoucherledgerinv(consString, dtvoucher, "tempdb.dbo.tbl_gst_tally_vouchers");
                bulkinsertdatainvoucherledgerinv(consString, dtLedger, "tempdb.dbo.tbl_gst_tally_ledgers");
                bulkinsertdatainvoucherledgerinv(consString, dtInventory, "tempdb.dbo.tbl_gst_tally_inventory");
                getdupdataofecom();
            }

            return tblError;
        }

        /// <summary>
        /// Builds the target table from CSV lines. Element 0 is the header row, always split on
        /// commas; seprator only splits the mapping list. Header cells are normalised by stripping
        /// quotes, trimming, lowercasing and removing newlines and spaces, then compared with the
        /// left side of each "Header^Column" entry with spaces removed, and the first match wins.
        /// Example: header "\"Invoice No\"" becomes "invoiceno", which matches "Invoice No^InvNo",
        /// so the column is InvNo. Headers with no match get no column.
        /// </summary>
        private void createTblstru_FillData_CSV(string[] dtTbl, string colnames, ref DataTable dtsale, char seprator)
        {
            int rows = 0;
            int totalrows = dtTbl.Length;
            string[] allcolname = dtTbl[rows].Split(',');
            int colmax = allcolname.Length;
            string[] allcols = colnames.Split(seprator);
            string[] Columns = allcols;
            if (colmax > 0)
            {
                for (int i = 0; i < colmax; i++)
                {
                    string colstring = "";
                    string colname1 = "";
                    colname1 = allcolname[i].ToString().Replace("\"", "").Trim().ToLower();
                    colname1 = colname1.Replace("\n", "");
                    colname1 = colname1.Replace(" ", "");
                    //now compare that each col to array in which col name we want
                    for (int j = 0; j < Columns.Length; j++)
                    {
                        string[] coleq = Columns[j].Split('^');
                        string colValue = coleq[1].ToString().ToLower();
                        if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                        {
                            colstring = coleq[1];
                            break;
                        }
                    }
                    colstring = colstring.Replace(" ", "");
                    if (colstring != "")
                    {
                        // DiffValue is in the decimal list although neither mapping here produces
                        // it. Two headers mapping to the same column name make Add throw, because
                        // this version adds without a Contains check.
                        if (colstring == "CGST_Amt" || colstring == "SGST_Amt" || colstring == "IGST_Amt"
                            || colstring == "DiffValue" || colstring == "InvValue" || colstring == "InvTaxValue" || colstring == "Cess_Amt")
                        {
                            dtsale.Columns.Add(colstring, typeof(decimal));
                        }
                        else
                        {
                            dtsale.Columns.Add(colstring);
                        }
                    }
                }
            }
            //add common col
            dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error"), new DataColumn("RowIndex") });
            dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
            // Columns that later steps index by name are added when the file lacked them. Rows
            // from either layout therefore expose the same tax, GSTIN, RecName, StateName, Pos and
            // HSN columns; the tax ones are decimal and the rest are string.
            if (!dtsale.Columns.Contains("Cess_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Cess_Amt", typeof(decimal)) });
            }
            if(!dtsale.Columns.Contains("IGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("IGST_Rate", typeof(decimal)) });
            }
            if(!dtsale.Columns.Contains("CGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Rate", typeof(decimal)) });
            }
            if(!dtsale.Columns.Contains("SGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("SGST_Rate", typeof(decimal)) });
            }
            if(!dtsale.Columns.Contains("IGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("IGST_Amt", typeof(decimal)) });
            }
            if (!dtsale.Columns.Contains("CGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Amt", typeof(decimal)) });
            }
            if (!dtsale.Columns.Contains("SGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("SGST_Amt", typeof(decimal)) });
            }
            if (!dtsale.Columns.Contains("GSTIN"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTIN") });
            }
            if (!dtsale.Columns.Contains("RecName"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("RecName") });
            }
            if (!dtsale.Columns.Contains("StateName"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("StateName") });
            }
            if (!dtsale.Columns.Contains("Pos"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Pos") });
            }
            if (!dtsale.Columns.Contains("HSN"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("HSN") });
            }
            if (!dtsale.Columns.Contains("HSNServ_Name"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("HSNServ_Name") });
            }
            //maximum col count 60 if greater than
            if (colmax > 100)
                colmax = 60;

            // colmax, the header cell count, is cut to 60 just above when it exceeds 100, so only
            // the first 60 cells of such rows are read; counts from 61 to 100 are kept whole. Data
            // lines start at index 1, and RowIndex stores that index, so the first data row has
            // RowIndex 1.
            for (int i = 1; i < totalrows; i++)
            {
                string current = "";
                // Values must not contain '~', since it serves as the field separator. A line
                // without quotes is split at every comma. A quoted line is split only where '",'
                // ends a quoted field, and parts still holding several fields are split again
                // below.
                if (!dtTbl[i].Contains("\""))
                {
                    current = dtTbl[i].Replace(",", "~");
                }
                else
                {
                    current = dtTbl[i].Replace("\",", "~");
                }
                string[] rowvalue = current.Split('~');
                string tmp = "";
                // The line is re-split when the first pass gave fewer parts than header cells.
                // Example with four headers and A,B,"C,D",E: the first pass gives [A,B,"C,D] and
                // [E]. The quoted part has ',"' turned into '~', giving A,B and C,D; the leading
                // A,B becomes A~B, and the part becomes A~B~C,D. Joined with E, it splits into A,
                // B, C,D and E.
                if (rowvalue.Length < colmax)
                {
                    for (int r = 0; r < rowvalue.Length; r++)
                    {
                        if (!rowvalue[r].Contains("\""))
                        {
                            rowvalue[r] = rowvalue[r].Replace(",", "~");
                        }
                        else
                        {
                            string[] tmpa1 = rowvalue[r].Replace(",\"", "~").Split('~');
                            string ab1 = tmpa1[0].Replace(",", "~");
                            string b1 = "";
                            if (tmpa1.Length > 1)
                            {
                                b1 = tmpa1[1];
                                rowvalue[r] = ab1 + "~" + b1;
                            }
                            else
                            {
                                ab1 = ab1.Replace("\"", "");
                                rowvalue[r] = ab1;
                            }
                        }
                        if (tmp == "")
                        {
                            tmp = rowvalue[r];
                        }
                        else
                        {
                            tmp = tmp + "~" + rowvalue[r];
                        }
                    }
                    current = tmp;
                    rowvalue = current.Split('~');
                }
                // Each row is stamped with the client, year, period and supply type, the
                // marketplace GSTIN and name from the instance fields ecomtin and ecomname, and
                // its line index.
                DataRow dr = null;
                dr = dtsale.NewRow();
                dr["Client_Id"] = Codeno;
                dr["FinYear"] = FinYear.ToString();
                dr["Period"] = Period;
                dr["supplytype"] = supplyType;
                dr["RowIndex"] = i;
                dr["GSTINecom"] = ecomtin;
                dr["NameOfecom"] = ecomname;
                // Header matching is repeated for every row and gives the same result as the
                // structure pass, so cell j always goes to the column chosen for header j. Every
                // mapped position j needs a value: a line that still yields fewer than j+1 parts
                // after re-splitting throws IndexOutOfRangeException.
                for (int j = 0; j < colmax; j++)
                {
                    string colstring = "";
                    string colname1 = "";
                    colname1 = allcolname[j].ToString().Replace("\"", "").Trim().ToLower();
                    colname1 = colname1.Replace("\n", "");
                    colname1 = colname1.Replace(" ", "");

                    //now compare that each col to array in which col name we want
                    for (int k = 0; k < Columns.Length; k++)
                    {
                        String[] coleq = Columns[k].Split('^');
                        string colValue = coleq[1].ToString().ToLower();

                        if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                        {
                            colstring = coleq[1];
                            break;
                        }
                    }
                    colstring = colstring.Replace(" ", "");
                    if (colstring != "")
                    {
                        // Quotes are stripped from the value. Decimal columns get 0 when TryParse
                        // fails under the current culture, so blank or text cells such as "" or
                        // "NA" become 0; other columns keep the text as read.
                        string tmpvalue = rowvalue[j].Replace("\"", "");
                        tmpvalue = tmpvalue.Replace("\"\"", "").Replace("\"\"", "");
                        if (colstring == "CGST_Amt" || colstring == "SGST_Amt" || colstring == "IGST_Amt"
                            || colstring == "DiffValue" || colstring == "InvValue" || colstring == "InvTaxValue" || colstring == "Cess_Amt")
                        {
                            decimal tcd = 0;
                            decimal.TryParse(tmpvalue, out tcd);
                            dr[colstring] = tcd;
                        }
                        else
                        {
                            dr[colstring] = tmpvalue;
                        }
                    }
                }
                dtsale.Rows.Add(dr);
            }
        }
        
        /// <summary>
        /// Maps a DataTable whose own column names serve as the headings (headingrow -1), reading
        /// data from its first row.
        /// </summary>
        private void createTblstru_FillData(DataTable dtTbl, string colnames, ref DataTable dtsale)
        {
            createTblstru_FillData(dtTbl, colnames, ref dtsale, -1, 0);
        }
        /// <summary>
        /// Takes headings from row headingrow, or from the column names when it is -1, and reads
        /// data from row datastrtrow; headingrow1 of 0 means no second heading row.
        /// </summary>
        private void createTblstru_FillData(DataTable dtTbl, string colnames, ref DataTable dtsale, int headingrow, int datastrtrow)
        {
            createTblstru_FillData(dtTbl, colnames, ref dtsale, headingrow, datastrtrow, 0, ',');
        }
        /// <summary>
        /// Builds or extends dtsale from a DataTable in two passes: the first chooses target
        /// columns from headings, the second copies each data row. A heading is read from
        /// headingrow, or from the column names at -1. When nothing matches and headingrow1 is
        /// above 0, the cell in that second heading row is tried, so row 0 can never act as the
        /// second heading row. Columns created here are untyped strings, and values are stored as
        /// trimmed text.
        /// </summary>
        private void createTblstru_FillData(DataTable dtTbl, string colnames, ref DataTable dtsale, int headingrow, int datastrtrow, int headingrow1, char seprator = ',')
        {
            int rows = dtTbl.Rows.Count;
            int cols = dtTbl.Columns.Count;

            string[] Columns = colnames.Split(seprator);
            //make table structure from table data
            if (dtTbl.Columns.Count > 0)
            {
                for (int i = 0; i < cols; i++)
                {
                    string colstring = "";
                    string colname1 = "";
                    if (headingrow == -1)
                    {
                        colname1 = dtTbl.Columns[i].ToString().Trim().ToLower();
                    }
                    else
                    {
                        colname1 = dtTbl.Rows[headingrow][i].ToString().Trim().ToLower();
                    }
                    colname1 = colname1.Replace("\n", "");
                    colname1 = colname1.Replace(" ", "");
                    //now compare that each col to array in which col name we want
                    for (int j = 0; j < Columns.Length; j++)
                    {
                        String[] coleq = Columns[j].Split('^');
                        string colValue = coleq[1].ToString().Trim().ToLower();
                        // An entry whose target contains '#' lets several source columns share one
                        // heading. The part before '#' is chosen only while dtsale lacks that
                        // column; otherwise the search moves on to later entries. Example: entries
                        // "Rate^A#1" and "Rate^B#2" with two Rate headings give column A to the
                        // first and, since A now exists, column B to the second. Names chosen this
                        // way are lowercase because colValue was lowercased.
                        if (colValue.Contains("#"))
                        {
                            if (colname1 == coleq[0].ToString().ToLower().Replace(" ", "").Trim())
                            {
                                string[] arrcol = colValue.Split('#');
                                if (!dtsale.Columns.Contains(arrcol[0].ToString()))
                                {
                                    colstring = arrcol[0].ToString();
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (colname1 == coleq[0].ToString().ToLower().Replace(" ", "").Trim())
                            {
                                colstring = coleq[1].Trim();
                                break;
                            }
                        }
                    }
                    if (colstring == "" && headingrow1 > 0)
                    {
                        colname1 = dtTbl.Rows[headingrow1][i].ToString().Trim().ToLower();
                        colname1 = colname1.Replace("\n", "");
                        colname1 = colname1.Replace(" ", "");
                        //now compare that each col to array in which col name we want
                        for (int j = 0; j < Columns.Length; j++)
                        {
                            String[] coleq = Columns[j].Split('^');
                            string colValue = coleq[1].ToString().ToLower().Trim();
                            if (colValue.Contains("#"))
                            {
                                if (colname1 == coleq[0].ToString().ToLower().Replace(" ", "").Trim())
                                {
                                    string[] arrcol = colValue.Split('#');
                                    if (!dtsale.Columns.Contains(arrcol[0].ToString()))
                                    {
                                        colstring = arrcol[0].ToString().Trim();
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                                {
                                    colstring = coleq[1].Trim();
                                    break;
                                }
                            }
                        }
                    }
                    colstring = colstring.Replace(" ", "");
                    // The Contains check lets a heading repeated without '#' reuse one column
                    // instead of throwing, and lets a table built by an earlier call be passed in
                    // again.
                    if (colstring != "" && !dtsale.Columns.Contains(colstring))
                    {
                        dtsale.Columns.Add(colstring);
                    }
                }
            }
            // Fixed columns are added only when absent, so an already built table keeps its
            // structure. Unlike in the CSV mapper, the tax columns added here are untyped.
            if (!dtsale.Columns.Contains("Client_Id"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Client_Id"), new DataColumn("FinYear"), new DataColumn("Period"), new DataColumn("supplytype"), new DataColumn("isNotValid"), new DataColumn("Error"), new DataColumn("RowIndex") });
            }
            if (!dtsale.Columns.Contains("GSTINecom"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTINecom"), new DataColumn("NameOfecom") });
            }
            if (!dtsale.Columns.Contains("Cess_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Cess_Amt") });
            }
            if (!dtsale.Columns.Contains("IGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("IGST_Rate") });
            }
            if (!dtsale.Columns.Contains("CGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Rate") });
            }
            if (!dtsale.Columns.Contains("SGST_Rate"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("SGST_Rate") });
            }
            if (!dtsale.Columns.Contains("IGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("IGST_Amt") });
            }
            if (!dtsale.Columns.Contains("CGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("CGST_Amt") });
            }
            if (!dtsale.Columns.Contains("SGST_Amt"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("SGST_Amt") });
            }
            if (!dtsale.Columns.Contains("GSTIN"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("GSTIN") });
            }
            if (!dtsale.Columns.Contains("RecName"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("RecName") });
            }
            if (!dtsale.Columns.Contains("StateName"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("StateName") });
            }
            if (!dtsale.Columns.Contains("Pos"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("Pos") });
            }
            if (!dtsale.Columns.Contains("HSN"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("HSN") });
            }
            if (!dtsale.Columns.Contains("HSNServ_Name"))
            {
                dtsale.Columns.AddRange(new DataColumn[] { new DataColumn("HSNServ_Name") });
            }

            // Sheets wider than 100 columns are cut to their first 60 columns just below; widths
            // from 61 to 100 are read in full.
            rows = dtTbl.Rows.Count;
            cols = dtTbl.Columns.Count;
            //maximum col count 60 if greater than
            if (cols > 100)
                cols = 60;
            // Rows before datastrtrow are skipped. With datastrtrow 0 every row is read, including
            // a heading row that sits inside the data, so callers using headingrow >= 0 need
            // datastrtrow past the headings.
            int startrow = 0;
            if (datastrtrow > 0)
                startrow = datastrtrow;
            for (int i = startrow; i < rows; i++)
            {
                // This is the same per-row space-and-flush as in the imports and likewise needs
                // HttpContext.Current.
                HttpContext.Current.Response.Write(" ");
                HttpContext.Current.Response.Flush();
                DataRow drTbl = dtTbl.Rows[i];
                DataRow dr = null;
                dr = dtsale.NewRow();
                dr["Client_Id"] = Codeno;
                dr["FinYear"] = FinYear.ToString();
                dr["Period"] = Period;
                dr["supplytype"] = supplyType;
                dr["RowIndex"] = i;
                dr["GSTINecom"] = ecomtin;
                dr["NameOfecom"] = ecomname;
                for (int j = 0; j < cols; j++)
                {
                    string colstring = "";
                    string colname1 = "";
                    if (headingrow == -1)
                    {
                        colname1 = dtTbl.Columns[j].ToString().Trim().ToLower();
                    }
                    else
                    {
                        colname1 = dtTbl.Rows[headingrow][j].ToString().Trim().ToLower();
                    }
                    colname1 = colname1.Replace("\n", "");
                    colname1 = colname1.Replace(" ", "");

                    //now compare that each col to array in which col name we want
                    for (int k = 0; k < Columns.Length; k++)
                    {
                        String[] coleq = Columns[k].Split('^');
                        string colValue = coleq[1].ToString().ToLower();
                        // In the data pass, a '#' entry is taken when this row's cell in that
                        // column is still empty; if it is filled, the search continues. If no
                        // later entry matches, colstring keeps the filled column and the new value
                        // overwrites it. In the Rate example, the first Rate cell lands in A, and
                        // the second finds A filled and moves on to B.
                        if (colValue.Contains("#"))
                        {
                            if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                            {
                                string[] arrcol = colValue.Split('#');
                                colstring = arrcol[0].ToString();
                                if (dr[colstring].ToString() == "")
                                    break;
                            }
                        }
                        else
                        {
                            if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                            {
                                colstring = coleq[1];
                                break;
                            }
                        }
                    }
                    if (colstring == "" && headingrow1 > 0)
                    {
                        colname1 = dtTbl.Rows[headingrow1][j].ToString().Trim().ToLower();
                        colname1 = colname1.Replace("\n", "");
                        colname1 = colname1.Replace(" ", "");

                        //now compare that each col to array in which col name we want
                        for (int k = 0; k < Columns.Length; k++)
                        {
                            String[] coleq = Columns[k].Split('^');
                            string colValue = coleq[1].ToString().ToLower();
                            if (colValue.Contains("#"))
                            {
                                if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                                {
                                    string[] arrcol = colValue.Split('#');
                                    colstring = arrcol[0].ToString();
                                    if (dr[colstring].ToString() == "")
                                        break;
                                }
                            }
                            else
                            {
                                if (colname1 == coleq[0].ToString().ToLower().Replace(" ", ""))
                                {
                                    colstring = coleq[1];
                                    break;
                                }
                            }
                        }
                    }
                    colstring = colstring.Replace(" ", "");
                    if (colstring != "")
                    {
                        string tmpvalue = dtTbl.Rows[i][j].ToString().Trim();
                        tmpvalue = tmpvalue.Replace("\"\"", "").Replace("\"\"", "");
                        dr[colstring] = tmpvalue;
                    }
                }
                dtsale.Rows.Add(dr);
            }

        }
    }
}
